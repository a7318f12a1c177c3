using UnityEngine;

/// <summary>
/// One language button of the language choice popup; a press chooses its language.
/// </summary>
public class LanguageSettingButton : ButtonAction
{
	public SpriteText mLabel;
	public GameObject mSelected;

	LanguageSettingsManager mManager;
	int mIndex;

	public void SetLanguage(string language)
	{
		gameObject.name = language;
		mLabel.Text = language;
	}

	public void UpdateState(bool selected)
	{
		mSelected.SetActive(selected);
	}

	public void Initiate(LanguageSettingsManager manager, int index, bool selected)
	{
		mManager = manager;
		mIndex = index;
		UpdateState(selected);
	}

	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
			mManager.ChooseLanguage(TeamCentralControl.AvailableLanguages[mIndex]);
	}
}
