/// <summary>
/// The lines that MessagePanel shows one after the other.
/// </summary>
public class MessageBlock
{
	public string[] lines;
}
