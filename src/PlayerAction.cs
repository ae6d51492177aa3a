/// <summary>
/// An input action, published by InputHandler for the current input state.
/// </summary>
public struct PlayerAction : IGameStreamEvent
{
	public enum ActionType
	{
		UI_LEFT,
		UI_RIGHT,
		UI_UP,
		UI_DOWN,
		UI_NEXT,
		UI_CLOSE,
		UI_SYSTEM_UP,
		UI_SYSTEM_DOWN,
		UI_SYSTEM_ENTER,
		UI_SYSTEM_PAUSE,
		OPEN_INVENTORY,
		OPEN_MINIMAP,
		CLOSE_MINIMAP,
	}

	public ActionType type;
}
