using System;
using UnityEngine;

/// <summary>
/// The game's tuning values, an asset that the Game object refers to.
/// </summary>
public class GameValues : ScriptableObject
{
	[Serializable]
	public class CameraConfig
	{
		public Vector3 rotation;
		public float fieldOfView = 60f;
		public Vector2 offset;
		public float uiScale = 1f;
	}

	[Serializable]
	public class PlayerStats
	{
		public int baseHealth;
		public int baseMana;
		public int startingGold;
	}

	[Serializable]
	public class Typography
	{
		public Color goldTextColor;
		public Color lightBrownTextColor;
	}

	[Serializable]
	public class PanelSystem
	{
		public float messagePanelShowTime;
		public float messagePanelHideTime;
		public float messagePanelDisplayTime;
	}

	[Serializable]
	public class Materials
	{
		public Material enemyBodySpriteMaterial;
	}

	public bool cameraForceSmallDevice;
	public CameraConfig smallMobileCamera;
	public CameraConfig pcCamera;
	public PlayerStats playerStats;
	public Typography typography;
	public PanelSystem panelSystem;
	public Materials materials;
}
