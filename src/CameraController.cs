using UnityEngine;

/// <summary>
/// The world camera's rig; the camera itself follows the player through ProCamera2D.
/// </summary>
public class CameraController : MonoBehaviour
{
	public void Initialize ()
	{
	}
}
