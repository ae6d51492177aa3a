/// <summary>
/// Game stream event; Player publishes WAKE_ANIM_END once its wake animation timer runs out.
/// </summary>
public struct PlayerEvent : IGameStreamEvent
{
	public enum EventType
	{
		SLEPT,
		WAKE_ANIM_END,
		OPENED_SKILL_UI,
		CLOSED_SKILL_UI,
		OPENED_INVENTORY,
		CLOSED_INVENTORY,
		OPENED_SYSTEM_MENU,
		CLOSED_SYSTEM_MENU,
		OPENED_MINIMAP,
		CLOSED_MINIMAP,
	}

	public EventType type;
}
