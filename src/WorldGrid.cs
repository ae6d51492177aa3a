/// <summary>
/// The world map's cell grid: columns, rows and the size of a cell.
/// </summary>
public class WorldGrid
{
	public int columns;
	public int rows;
	public float cellWidth;
	public float cellHeight;

	public WorldGrid (int columns, int rows, float cellWidth, float cellHeight)
	{
		this.columns = columns;
		this.rows = rows;
		this.cellWidth = cellWidth;
		this.cellHeight = cellHeight;
	}
}
