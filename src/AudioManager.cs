using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the clips of its list by name: music and ambience loop on their own sources, effects
/// play once.
/// </summary>
public class AudioManager : MonoBehaviour
{
	[Serializable]
	public class AudioHandle
	{
		public string name;
	}

	[SerializeField]
	private List<AudioClip> clips;

	private AudioSource musicSource;
	private AudioSource ambienceSource;
	private AudioSource effectSource;

	void Awake ()
	{
		musicSource = gameObject.AddComponent<AudioSource> ();
		ambienceSource = gameObject.AddComponent<AudioSource> ();
		effectSource = gameObject.AddComponent<AudioSource> ();
	}

	public void PlayMusic (string name)
	{
		if (Play (musicSource, name))
		{
			Game.instance.gameData.system.currentMusic = new AudioHandle () { name = name };
			UpdateVolume ();
		}
	}

	public void PlayAmbience (string name)
	{
		Play (ambienceSource, name);
	}

	/// <summary>
	/// The sources have no volume ramp here, so the music stops at once whatever the fade time.
	/// </summary>
	public void StopMusic (float fade)
	{
		musicSource.Stop ();
		Game.instance.gameData.system.currentMusic = null;
	}

	public void PlayEffect (string name)
	{
		AudioClip clip = GetClip (name);

		if (clip != null)
		{
			effectSource.PlayOneShot (clip);
		}
	}

	public void PlayButtonSelect ()
	{
		PlayEffect (SoundEffect.ButtonSelect);
	}

	public void PlayButtonPress (bool positive)
	{
		PlayEffect (positive ? SoundEffect.ButtonPressPositive : SoundEffect.ButtonPress);
	}

	public void UpdateVolume ()
	{
		musicSource.mute = Game.instance.settings.IsMusicMuted;
	}

	public void LateReset ()
	{
		StopMusic (0f);
		ambienceSource.Stop ();
	}

	private bool Play (AudioSource source, string name)
	{
		AudioClip clip = GetClip (name);

		if (clip == null)
		{
			return false;
		}

		source.clip = clip;
		source.loop = true;
		source.Play ();
		return true;
	}

	private AudioClip GetClip (string name)
	{
		AudioClip clip = clips.Find (c => c.name == name);

		if (clip == null)
		{
			Debug.LogWarningFormat ("AudioManager - no clip named {0}", name);
		}

		return clip;
	}
}
