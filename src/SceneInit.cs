/*
 * Unity component whose Awake method has an empty body.
 */
using UnityEngine;

public class SceneInit : MonoBehaviour 
{

	private void Awake () 
	{
	}
}
