public enum ChestPool
{
	Common,
}
