/// <summary>
/// One entry of Database/Towns.
/// </summary>
public class StaticTownData
{
	public string id;
	public string name;
}
