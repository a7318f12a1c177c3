using UnityEngine;

/// <summary>
/// Switches the game's language for the language buttons.
/// </summary>
public class LanguageSettingsManager : MonoBehaviour
{
	public static LanguageSettingsManager Local;

	void Awake()
	{
		Local = this;
	}

	public void ChooseLanguage(string language)
	{
		NeoLanguageManager.Load(language);
		TextGetTag.UpdateAllTexts();
		LanguageChoicePopup.Chose();
	}
}
