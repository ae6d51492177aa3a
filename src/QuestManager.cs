using UnityEngine;

/// <summary>
/// Keeps the world's quests (Database/Quests) and the player's current ones.
/// </summary>
public class QuestManager : MonoBehaviour
{
	public void LoadData ()
	{
		Game.instance.gameData.world.quests = XMLUtils.LoadDatabase<Quest> ("Database/Quests");
	}

	public void Initialize ()
	{
		Reset ();
		ResetQuest ();
	}

	public Quest GetQuest (string id)
	{
		Quest quest;

		if (Game.instance.gameData.world.quests.TryGetValue (id, out quest))
		{
			return quest;
		}

		Debug.LogErrorFormat ("QuestManager::GetQuest - no quest found for id: {0}", id);
		return null;
	}

	/// <summary>
	/// Every quest back to not complete and not started, at index 0.
	/// </summary>
	public void Reset ()
	{
		foreach (Quest quest in Game.instance.gameData.world.quests.Values)
		{
			quest.SetIsComplete (false);
			quest.SetIndex (0, -1);
			quest.isStarted = false;
		}
	}

	/// <summary>
	/// No current quests.
	/// </summary>
	public void ResetQuest ()
	{
		QuestData data = Game.instance.gameData.player.quest;

		data.currentMainQuest = null;
		data.currentSideQuest = null;
		data.isOnSideQuest.Value = false;
	}

	/// <summary>
	/// Takes the current quests again from the world's table.
	/// </summary>
	public void ReloadQuest ()
	{
		QuestData data = Game.instance.gameData.player.quest;

		if (data.currentMainQuest != null) data.currentMainQuest = GetQuest (data.currentMainQuest.id);
		if (data.currentSideQuest != null) data.currentSideQuest = GetQuest (data.currentSideQuest.id);
		data.isOnSideQuest.Value = data.currentSideQuest != null;
	}

	/// <summary>
	/// Starts the current quests again at their saved index.
	/// </summary>
	public void RestartQuest ()
	{
		QuestData data = Game.instance.gameData.player.quest;

		if (data.currentMainQuest != null) data.currentMainQuest.Start ();
		if (data.currentSideQuest != null) data.currentSideQuest.Start ();
	}
}
