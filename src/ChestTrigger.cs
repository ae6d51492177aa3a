using UnityEngine;

public class ChestTrigger : MonoBehaviour
{
	public ChestData data;
}
