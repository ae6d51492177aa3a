public enum ChestType
{
	Wooden,
}
