/// <summary>
/// A skill of the world's table and the level the player has it at (0 when not obtained).
/// </summary>
public class Skill
{
	public StaticSkillData data;
	public int level;

	public Skill (StaticSkillData data)
	{
		this.data = data;
	}
}
