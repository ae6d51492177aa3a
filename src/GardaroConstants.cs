/*
 * Holds store and social links plus app identifiers as public static fields, not const or
 * readonly, so any code can read them and can also reassign them while the game runs.
 */
using UnityEngine;

public static class GardaroConstants
{
	public static string SteamStoreURL = "http://store.steampowered.com/app/STEAM_APP_ID/";
	public static string FacebookURL = "https://www.facebook.com/examplegame";
	public static string TwitterURL = "https://twitter.com/examplestudio";

	public static uint SteamAppId = 0;
	public static uint SteamDemoAppId = 0;
	public static uint AppStoreAppId = 0;
	public static string AppStoreURL = "itms-apps://itunes.apple.com/app/idAPP_STORE_APP_ID?action=write-review";

	public static string GooglePlayBundleId = "com.example.game";
	public static string GooglePlayURL = "https://play.google.com/store/apps/details?id=com.example.game";
}
