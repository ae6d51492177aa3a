/// <summary>
/// PanelSystem counts MESSAGE_SHOWN as shown and any other type as hidden.
/// </summary>
public struct PanelSystemEvent : IGameStreamEvent
{
	public enum EventType
	{
		MESSAGE_SHOWN,
		MESSAGE_HIDDEN,
	}

	public EventType type;
}
