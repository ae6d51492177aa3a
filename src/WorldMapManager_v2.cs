/*
 * Reset sets the game data's current world id to null.
 */
using UnityEngine;

public class WorldMapManager_v2 : MonoBehaviour
{
	public void Reset ()
	{
		Game.instance.gameData.world.currentWorldId = null;
	}
}
