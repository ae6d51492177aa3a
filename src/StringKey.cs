/// <summary>
/// Ids of the strings tables (Data/CSV/strings.&lt;code&gt;) that code reads.
/// </summary>
public static class StringKey
{
	public const string SYS_FULLSCREEN = "SYS_FULLSCREEN";
	public const string SYS_WINDOWED = "SYS_WINDOWED";
}
