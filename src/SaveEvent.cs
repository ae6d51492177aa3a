/// <summary>
/// Asks SaveManager to write the parts of the save that changed.
/// </summary>
public struct SaveEvent : IGameStreamEvent
{
	public enum EventType
	{
		FORCE,
		QUEST_STARTED,
		QUEST_ABANDONED,
		QUEST_ITEM_REWARDED,
		CAVE_COMPLETED,
		CHEST_COLLECTED,
		MONUMENT_VISITED,
		LEVELED_UP,
		GOLD_CHANGED,
		EXP_CHANGED,
	}

	public EventType type;
}
