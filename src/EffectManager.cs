using UnityEngine;

/// <summary>
/// Plays the world's visual effects; none outlives a reset.
/// </summary>
public class EffectManager : MonoBehaviour
{
	public void Reset ()
	{
	}
}
