using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes, reports the load's progress, then publishes SCENE_ACTIVATED with the info it was
/// given. A changed scene replaces the stack; a pushed one loads over the current scene. The game
/// is shown on Overworld scenes and hidden on the others.
/// </summary>
public class SceneStackManager : MonoBehaviour
{
	[Serializable]
	public class SceneEntry
	{
		public string name;
		public SceneType type;
	}

	[SerializeField]
	private SceneEntry[] scenes;

	private List<SceneEntry> stack = new List<SceneEntry> ();
	private AsyncOperation loading;
	private bool loadingReplaces;
	private Action<float> onProgress;
	private SystemEvent.EventInfo loadingInfo;

	public SceneEntry currentScene
	{
		get { return stack.Count > 0 ? stack [stack.Count - 1] : null; }
	}

	public void ChangeScene (string name, Color? fade, Action<float> progress, SystemEvent.EventInfo info = null)
	{
		stack.Clear ();
		Load (name, LoadSceneMode.Single, progress, info);
	}

	public void PushScene (string name, Color? fade, SystemEvent.EventInfo info)
	{
		Load (name, LoadSceneMode.Additive, null, info);
	}

	private void Load (string name, LoadSceneMode mode, Action<float> progress, SystemEvent.EventInfo info)
	{
		SceneEntry entry = Array.Find (scenes, s => s.name == name) ?? new SceneEntry () { name = name, type = SceneType.Menu };

		stack.Add (entry);
		loadingReplaces = mode == LoadSceneMode.Single;
		onProgress = progress;
		loadingInfo = info ?? new SystemEvent.EventInfo ();
		loading = SceneManager.LoadSceneAsync (name, mode);

		if (onProgress != null) onProgress (0f);
	}

	void Update ()
	{
		if (loading == null)
		{
			return;
		}

		if (!loading.isDone)
		{
			if (onProgress != null) onProgress (loading.progress);
			return;
		}

		loading = null;

		if (onProgress != null) onProgress (1f);

		if (loadingReplaces)
		{
			if (currentScene.type == SceneType.Overworld)
			{
				Game.instance.Activate ();
			}
			else
			{
				Game.instance.Deactivate ();
			}
		}

		Game.gameStream.Publish (new SystemEvent () { type = SystemEvent.EventType.SCENE_ACTIVATED, info = loadingInfo });
	}
}
