public enum FontType
{
	Primary,
	Secondary,
}
