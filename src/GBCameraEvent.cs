/*
 * Event payload for the game stream that carries a camera move or shake request.
 */
using UnityEngine;

public struct GBCameraEvent : IGameStreamEvent
{
	public enum EventType
	{
		Move,
		Shake,
	}

	public class EventInfo
	{
		public Vector3 position;
		public string strength;
	}

	public EventType type;
	public EventInfo info;
}
