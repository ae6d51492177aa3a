/*
 * Language code strings that LocalizationManager uses as supported-language entries, in string CSV
 * file names and as CSV column names.
 */
using UnityEngine;

public class LanguageCode
{
	public static string English = "en";
	public static string French = "fr";
	public static string Italian = "it";
	public static string German = "de";
	public static string Spanish = "es";
	public static string ChineseSimplified = "zh-Hans";
	public static string ChineseTraditional = "zh-Hant";
	public static string Japanese = "jp";
	public static string Thai = "th";
}
