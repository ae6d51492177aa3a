public struct SystemEvent : IGameStreamEvent
{
	public enum EventType
	{
		SCENE_ACTIVATED,
		MODAL_WINDOW_OPENED,
		MODAL_WINDOW_CLOSED,
		RESET,
	}

	/// <summary>
	/// Handed on by SceneStackManager with SCENE_ACTIVATED.
	/// </summary>
	public class EventInfo
	{
		public string questId;
	}

	public EventType type;
	public EventInfo info;
}
