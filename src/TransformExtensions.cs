/*
 * Copies localPosition, changes only z, then writes it back, so x and y stay.
 */
using UnityEngine;

public static class TransformExtensions
{
	public static void SetLocalZ (this Transform transform, float z)
	{
		Vector3 position = transform.localPosition;
		position.z = z;
		transform.localPosition = position;
	}
}
