/// <summary>
/// Marks the events that GameStream carries.
/// </summary>
public interface IGameStreamEvent
{
}
