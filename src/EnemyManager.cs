using UnityEngine;

public class EnemyManager : MonoBehaviour
{
	public void Reset ()
	{
		Game.instance.gameData.world.enemies.Clear ();
	}
}
