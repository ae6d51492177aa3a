/*
 * Holds one locale's code string in the Localization namespace.
 */
namespace Localization
{
	public class LocaleInfo
	{
		public string code;
	}
}
