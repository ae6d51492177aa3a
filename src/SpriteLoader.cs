using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the sprites of the loaded sprite sheets by name.
/// </summary>
public static class SpriteLoader
{
	static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite> ();

	public static void LoadSpriteSheet (string path)
	{
		foreach (Sprite sprite in Resources.LoadAll<Sprite> (path))
		{
			sprites [sprite.name] = sprite;
		}
	}

	public static Sprite GetSprite (string name)
	{
		Sprite sprite;

		if (sprites.TryGetValue (name, out sprite))
		{
			return sprite;
		}

		Debug.LogWarningFormat ("SpriteLoader::GetSprite - no sprite named {0}", name);
		return null;
	}
}
