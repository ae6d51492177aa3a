public struct EquipmentEvent : IGameStreamEvent
{
	public enum EventType
	{
		Obtained,
		Upgraded,
		Equipped,
		Unequipped,
	}

	public EventType type;
}
