/// <summary>
/// A node of an enemy behaviour tree.
/// </summary>
public interface IBTNode
{
}
