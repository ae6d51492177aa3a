/// <summary>
/// One entry of Database/Skills.
/// </summary>
public class StaticSkillData
{
	public string id;
	public string iconId;
	public int rageCost;
	public int upgradeCostBase;
	public int upgradeCostGrowth;
}
