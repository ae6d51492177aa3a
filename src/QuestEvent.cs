/// <summary>
/// Game stream event whose only field is its QUEST_COMPLETE or QUESTLINE_COMPLETE type.
/// </summary>
public struct QuestEvent : IGameStreamEvent
{
	public enum EventType
	{
		QUEST_COMPLETE,
		QUESTLINE_COMPLETE,
	}

	public EventType type;
}
