using UnityEngine;

/// <summary>
/// Keeps the world's chest triggers; the chests collected are kept in the save.
/// </summary>
public class ChestManager : MonoBehaviour
{
	public void LoadData ()
	{
	}

	public void Initialize ()
	{
		Game.instance.gameData.world.chestTriggers.Clear ();
	}
}
