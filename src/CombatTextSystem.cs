using UnityEngine;

/// <summary>
/// Shows the floating combat texts, one child object each.
/// </summary>
public class CombatTextSystem : MonoBehaviour
{
	public static CombatTextSystem current;

	void Awake ()
	{
		current = this;
	}

	public void Reset ()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive (false);
		}
	}
}
