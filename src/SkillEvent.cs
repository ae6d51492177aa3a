/// <summary>
/// Published by SkillManager on equip and unequip; it names neither the skill nor the slot.
/// </summary>
public struct SkillEvent : IGameStreamEvent
{
	public enum EventType
	{
		OBTAINED,
		UPGRADED,
		EQUIPPED,
		UNEQUIPPED,
	}

	public EventType type;
}
