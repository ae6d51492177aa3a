/*
 * Extension methods that let world-space TextMeshPro and UI TextMeshProUGUI texts bind or unbind
 * themselves through LocalizationManager.instance, which is set only once that manager's Awake has
 * run.
 */
using UnityEngine;
using TMPro;

public static class LocalizationTMPExtensions
{
	public static void BindText (this TextMeshPro tmp, string id, FontType fontType)
	{
		LocalizationManager.instance.Bind (tmp, id, fontType);
	}

	public static void BindText (this TextMeshProUGUI tmp, string id, FontType fontType)
	{
		LocalizationManager.instance.Bind (tmp, id, fontType);
	}

	public static void UnbindText (this TextMeshPro tmp)
	{
		LocalizationManager.instance.Unbind (tmp);
	}

	public static void UnbindText (this TextMeshProUGUI tmp)
	{
		LocalizationManager.instance.Unbind (tmp);
	}
}
