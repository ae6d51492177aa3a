using System;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// Lists the enabled languages, each under its own name (string LANG_&lt;code&gt;). Choosing one sets
/// it, hides the panel, then raises OnLanguageSelected.
/// </summary>
public class LanguageSelectPanel : MonoBehaviour
{
	public event Action<string> OnLanguageSelected;

	[SerializeField]
	private TextMeshProUGUI entryPrefab;

	[SerializeField]
	private Transform entryContainer;

	[SerializeField]
	private IconButton closeButton;

	void Start ()
	{
		// The close button goes through the close action, as the keys do.
		closeButton.OnButtonPress += () => Game.gameStream.Publish (new PlayerAction () { type = PlayerAction.ActionType.UI_CLOSE });

		foreach (string code in LocalizationManager.instance.SupportedLanguages)
		{
			if (!LocalizationManager.instance.GetLanguageEnabled (code))
			{
				continue;
			}

			TextMeshProUGUI entry = Instantiate (entryPrefab, entryContainer);
			entry.gameObject.SetActive (true);
			entry.text = LocalizationManager.instance.GetString ("LANG_" + code);
			entry.OnPointerClickAsObservable ().Subscribe (e => Select (code)).AddTo (this);
		}
	}

	/// <summary>
	/// Input goes to the window while the panel is open, as for the credits page.
	/// </summary>
	public void Show ()
	{
		gameObject.SetActive (true);
		Game.instance.input.SetInputState (InputHandler.InputState.Window);
	}

	public void ShowCloseButton (bool show)
	{
		closeButton.gameObject.SetActive (show);
	}

	private void Select (string code)
	{
		LocalizationManager.instance.SetLanguage (code);
		gameObject.SetActive (false);

		if (OnLanguageSelected != null)
		{
			OnLanguageSelected (code);
		}
	}
}
