public class EquipData
{
	/// <summary>
	/// The equipped slots, 0 to 2.
	/// </summary>
	public enum PartType
	{
		Weapon,
		Head,
		Body,
	}
}
