/// <summary>
/// The kind of a scene in SceneStackManager's table; the game is shown on Overworld scenes.
/// </summary>
public enum SceneType
{
	Menu,
	Overworld,
}
