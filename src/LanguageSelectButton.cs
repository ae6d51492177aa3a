/*
 * Shows a given sprite through its serialized countryImage field.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectButton : MonoBehaviour
{
	[SerializeField]
	private Image countryImage;

	public void SetCountrySprite (Sprite sprite)
	{
		countryImage.sprite = sprite;
	}
}
