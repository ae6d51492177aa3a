using UnityEngine;

/// <summary>
/// Holds the enemies' behaviour trees, which no reset changes.
/// </summary>
public class AIBehaviourManager : MonoBehaviour
{
	public void Reset ()
	{
	}
}
