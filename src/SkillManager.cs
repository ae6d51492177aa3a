/*
 * LoadSkillData rebuilds the world's skill table, wrapping each database entry in a new Skill.
 * ResetSkills then zeroes the levels of those same Skill objects and empties the player's obtained
 * list and equipped slots. Equip and Unequip change one slot in place and publish a SkillEvent
 * that carries only its type.
 */
using UnityEngine;

/// <summary>
/// Keeps the world's skills (Database/Skills), and the player's obtained and equipped ones.
/// </summary>
public class SkillManager : MonoBehaviour
{
	public void LoadSkillData ()
	{
		var skills = Game.instance.gameData.world.skills;

		// Clearing first means a second call replaces the table rather than adding to it.
		skills.Clear ();

		foreach (StaticSkillData data in XMLUtils.LoadDatabase<StaticSkillData> ("Database/Skills").Values)
		{
			skills.Add (data.id, new Skill (data));
		}
	}

	public void Initialize ()
	{
		ResetSkills ();
	}

	public Skill GetSkill (string id)
	{
		Skill skill;

		if (Game.instance.gameData.world.skills.TryGetValue (id, out skill))
		{
			return skill;
		}

		Debug.LogErrorFormat ("SkillManager::GetSkill - no skill found for id: {0}", id);
		return null;
	}

	public void Equip (Skill skill, int slot)
	{
		Game.instance.gameData.player.skills.equipped [slot] = skill;
		Game.gameStream.Publish (new SkillEvent () { type = SkillEvent.EventType.EQUIPPED });
	}

	public void Unequip (Skill skill)
	{
		var equipped = Game.instance.gameData.player.skills.equipped;
		// Only the first slot holding the skill is cleared; a skill that is not equipped changes
		// nothing and publishes no event.
		int slot = equipped.IndexOf (skill);

		if (slot != -1)
		{
			equipped [slot] = null;
			Game.gameStream.Publish (new SkillEvent () { type = SkillEvent.EventType.UNEQUIPPED });
		}
	}

	/// <summary>
	/// No skill obtained or equipped, every skill back to level 0.
	/// </summary>
	public void ResetSkills ()
	{
		var skills = Game.instance.gameData.player.skills;

		foreach (Skill skill in Game.instance.gameData.world.skills.Values)
		{
			skill.level = 0;
		}

		skills.obtained.Clear ();

		// Slots are set to null rather than removed, so the number of slots stays the same.
		for (int i = 0; i < skills.equipped.Count; i++)
		{
			skills.equipped [i] = null;
		}
	}

	public int GetSkillUpgradeCost (Skill skill)
	{
		return Formula.GetSkillUpgradeCost (skill.data.upgradeCostBase, skill.data.upgradeCostGrowth, skill.level);
	}

	public Sprite GetSkillIcon (string iconId)
	{
		return SpriteLoader.GetSprite (iconId);
	}
}
