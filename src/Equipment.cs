using UniRx;

public class Equipment
{
	public int id;
	public IntReactiveProperty level;

	public Equipment (int id, int level)
	{
		this.id = id;
		this.level = new IntReactiveProperty (level);
	}
}
