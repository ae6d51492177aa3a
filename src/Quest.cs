/// <summary>
/// One entry of Database/Quests, with the player's progress through it: index is the current
/// step and subIndex the step inside it (-1 for none).
/// </summary>
public class Quest
{
	public string id;
	public string name;
	public bool isComplete;
	public bool isStarted;
	public int index;
	public int subIndex = -1;

	public void SetIsComplete (bool isComplete)
	{
		this.isComplete = isComplete;
	}

	public void SetIndex (int index, int subIndex)
	{
		this.index = index;
		this.subIndex = subIndex;
	}

	/// <summary>
	/// Begins the quest at its current index; the save listens for QUEST_STARTED.
	/// </summary>
	public void Start ()
	{
		isStarted = true;
		Game.gameStream.Publish (new SaveEvent { type = SaveEvent.EventType.QUEST_STARTED });
	}
}
