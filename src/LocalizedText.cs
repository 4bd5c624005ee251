/*
 * Replaces its Text component's text with the localized string for key each time Localization
 * reports a language change.
 */
using PrinoDex.Localization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : LocalizedBehaviour
{
	public string key = "subKey.key";
	private Text text_ui;

	public override void OnLanguageChanged()
	{
		text_ui = GetComponent<Text>();
		text_ui.text = Localization.GetText(key);
	}
}
