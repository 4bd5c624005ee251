/*
 * Sets its Image's sprite to the selected language pack's icon whenever Localization reports a
 * language change.
 */
using PrinoDex.Localization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LocalizedIcon : LocalizedBehaviour
{
	private Image image;

	public override void OnLanguageChanged()
	{
		image = GetComponent<Image>();
		image.sprite = Localization.GetIcon();
	}
}
