/*
 * Scene singleton that loads per-language strings from CSV, hands them out by id, and keeps
 * registered TextMeshPro texts and their fonts in step with the chosen language. Enabled flags,
 * glyphs, title sprites and fonts are parallel lists, indexed by a code's position in
 * m_SupportedLanguages. Awake restores the saved language, and SetLanguage switches and saves it.
 * Bind registers texts, and UpdateBoundStrings refreshes them on every switch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class LocalizationManager : MonoBehaviour
{
	public static LocalizationManager instance;

	[SerializeField]
	private TMP_FontAsset primaryFontAsset;
	[SerializeField]
	private TMP_FontAsset secondaryFontAsset;
	[SerializeField]
	private List<string> m_SupportedLanguages;
	[SerializeField]
	private List<bool> m_EnabledLanguages;
	[SerializeField]
	private List<Sprite> m_LanguageGlyphs;

	[SerializeField]
	private List<Sprite> m_TitleSprites;

	[SerializeField]
	private List<TMP_FontAsset> m_PrimaryFonts;
	[SerializeField]
	private List<TMP_FontAsset> m_SecondaryFonts;

	private Localization.LocaleInfo currentLocaleInfo;

	/// <summary>
	/// Single-element lists reused as fallback font lists. SetLanguage overwrites element 0 with
	/// the current language's fonts.
	/// </summary>
	private List<TMP_FontAsset> primaryFallback = new List<TMP_FontAsset> () { null };
	private List<TMP_FontAsset> secondaryFallback = new List<TMP_FontAsset> () { null };

	Dictionary<string, string> strings = new Dictionary<string, string>();
	List<Dictionary<string, string>> languageSelectStrings = new List<Dictionary<string, string>>();

	List<TMPBinding> bindings = new List<TMPBinding> ();
	List<TMPBinding> invalidBindings = new List<TMPBinding> ();

	private string selectedLanguage;

	public List<string> SupportedLanguages
	{
		get { return m_SupportedLanguages; }
	}

	public string currentLanguage
	{
		get { return selectedLanguage; }
	}

	public Sprite currentLanguageGlyph
	{
		get { return GetLanguageSprite (selectedLanguage); }
	}

	void Awake()
	{
		instance = this;

		// An empty or missing preference selects English.
		selectedLanguage = PlayerPrefs.GetString ("Language");

		if (!string.IsNullOrEmpty (selectedLanguage))
		{
			LoadStrings (selectedLanguage);
		}
		else
		{
			selectedLanguage = LanguageCode.English;

			LoadStrings (selectedLanguage);
		}
	}

	private void LoadStrings (string languageCode)
	{
		// The dictionary is cleared first so strings from the previous language never linger for
		// ids the new file lacks.
		strings.Clear ();

		// The file path ends in the language code, and LoadStringsFromFile reads the column with
		// the same name.
		LoadStringsFromFile ("Data/CSV/strings." + languageCode, languageCode);
	}

	private void LoadStringsFromFile (string path, string languageCode)
	{
		List<Dictionary<string, object>> stringData = CSVReader.Read (path);

		string id;

		for (int i = 0, count = stringData.Count; i < count; i++)
		{
			id = (string)stringData [i] ["id"];

			// A duplicate id makes Add throw, and a missing column or non-string value makes the
			// lookup or cast throw. Either way the error is logged, the row is skipped and loading
			// continues.
			try
			{
				strings.Add (id, (string)stringData [i] [languageCode]);
			}
			catch (System.Exception e)
			{
				Debug.LogErrorFormat ("LocalizationManager::LoadStringsFromFile id: {0}, msg: {1}", stringData [i] ["id"], e.ToString ());
			}
		}
	}

	public string GetString (string id)
	{
		string str;

		if (strings.TryGetValue (id, out str))
		{
			return str;
		}

		// Unknown ids give null, which Bind and UpdateBoundStrings pass straight into the text.
		return null;
	}

	public void SetLanguage (string languageCode)
	{
		if (m_SupportedLanguages.Contains (languageCode))
		{
			// Strings reload and bound texts refresh only on a real change. The choice is still
			// saved and the fallback fonts reset when the code is already selected.
			if (selectedLanguage != languageCode)
			{
				selectedLanguage = languageCode;

				LoadStrings (selectedLanguage);

				UpdateBoundStrings ();
			}

			PlayerPrefs.SetString ("Language", selectedLanguage);
			PlayerPrefs.Save ();

			int languageIndex = m_SupportedLanguages.IndexOf(selectedLanguage);

			primaryFallback[0] = m_PrimaryFonts [languageIndex];
			primaryFontAsset.fallbackFontAssets = primaryFallback;

			secondaryFallback[0] = m_SecondaryFonts [languageIndex];
			secondaryFontAsset.fallbackFontAssets = secondaryFallback;
		}
		else
		{
			Debug.LogWarningFormat ("LocalizationManager::SetLanguage language with code {0} is not supported", languageCode);
		}
	}

	public bool GetLanguageEnabled (string languageCode)
	{
		// languageCode must be in SupportedLanguages, since otherwise IndexOf gives -1 and the
		// list indexer throws.
		return m_EnabledLanguages [m_SupportedLanguages.IndexOf (languageCode)];
	}

	public TMP_FontAsset GetPrimaryFont (string languageCode)
	{
		int languageIndex = m_SupportedLanguages.IndexOf (languageCode);

		if (languageIndex != -1)
		{
			return m_PrimaryFonts [languageIndex];
		}

		return null;
	}

	public TMP_FontAsset GetSecondaryFont (string languageCode)
	{
		int languageIndex = m_SupportedLanguages.IndexOf (languageCode);

		if (languageIndex != -1)
		{
			return m_SecondaryFonts [languageIndex];
		}

		return null;
	}

	public Sprite GetLanguageSprite (string languageCode)
	{
		return m_LanguageGlyphs [m_SupportedLanguages.IndexOf (languageCode)];
	}

	public Sprite GetTitleSprite (string languageCode)
	{
		return m_TitleSprites[m_SupportedLanguages.IndexOf(languageCode)];
	}

	public void Bind (TMP_Text tmp, string id, FontType fontType)
	{
		bindings.Add (new TMPBinding () { tmp = tmp, id = id, fontType = fontType });
		tmp.text = GetString (id);//	Initial load of current language.

		// Any FontType value other than Primary or Secondary leaves the font unchanged.
		if (fontType == FontType.Primary)
		{
			tmp.font = GetPrimaryFont (selectedLanguage);
		}

		if (fontType == FontType.Secondary)
		{
			tmp.font = GetSecondaryFont (selectedLanguage);
		}
	}

	public void Unbind (TMP_Text tmp)
	{
		int index = -1;

		// Only the first binding for this text is removed, so a text bound twice keeps one
		// binding.
		for (int count = bindings.Count, i = 0; i < count; i++)
		{
			if (bindings[i].tmp == tmp)
			{
				index = i;

				break;
			}
		}

		if (index != -1)
		{
			bindings.RemoveAt(index);
		}
	}

	private void UpdateBoundStrings ()
	{
		int count;
		TMPBinding binding;

		count = bindings.Count;

		for (int i = 0; i < count; i++)
		{
			binding = bindings [i];

			// Destroyed Unity objects compare equal to null. Bindings to destroyed texts are
			// therefore gathered and removed after the loop, so the list is not changed while it
			// is being indexed.
			if (binding.tmp != null)
			{
				binding.tmp.text = GetString (binding.id);

				if (binding.fontType == FontType.Primary)
				{
					binding.tmp.font = GetPrimaryFont (selectedLanguage);
				}

				if (binding.fontType == FontType.Secondary)
				{
					binding.tmp.font = GetSecondaryFont (selectedLanguage);
				}
			}
			else
			{
				invalidBindings.Add (binding);
			}
		}

		count = invalidBindings.Count;

		for (int i = 0; i < count; i++)
		{
			bindings.Remove (invalidBindings [i]);
		}

		invalidBindings.Clear ();
	}

	private class TMPBinding
	{
		public TMP_Text tmp;
		public string id;
		public FontType fontType;
	}
}
