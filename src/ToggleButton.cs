/// <summary>
/// An IconButton whose enabled flag shows whether the option is on.
/// </summary>
public class ToggleButton : IconButton
{
}
