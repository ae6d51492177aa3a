/// <summary>
/// Game stream event whose only field is its ENTER or EXIT type.
/// </summary>
public struct WorldMapTriggerEvent : IGameStreamEvent
{
	public enum EventType
	{
		ENTER,
		EXIT,
	}

	public EventType type;
}
