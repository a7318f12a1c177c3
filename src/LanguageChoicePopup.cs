/*
 * Builds a single language-selection popup with one button per available language, in rows of up
 * to four, and marks the button whose name matches the language in use. ShowLanguageSelect asks
 * the popup manager to show it; with no instance yet, it remembers the request for the next
 * OnEnable. Chose refreshes each button's selected state.
 */
using UnityEngine;

public class LanguageChoicePopup : Popup
{
    private static LanguageChoicePopup Local = null;
	
	public LanguageSettingButton mLanguageButtonPrefab = null;
	private LanguageSettingButton[] mButtons = null;

	public float mMaxHorizontal;
	public float mVerticalSpacing;
	
	public Transform mPopUpTrans = null;

    /// <summary>
    /// Set when a show is requested before any instance exists; the next instance's OnEnable clears
    /// it and shows the popup.
    /// </summary>
    private static bool wantsLanguageSelect = false;

    public override void Awake()
    {
        base.Awake();

        if (Local == null)
        {
            Local = this;

            Configure();
			
			string used_language = NeoLanguageManager.UsedLanguage;
			
			if (mButtons != null) {
	            for (int i = 0; i < mButtons.Length; i++)
	            {
					 mButtons[i].Initiate(LanguageSettingsManager.Local,i,(mButtons[i].name == used_language));
	            }
			}

        }
        else
        {
            // A second instance destroys its own game object and builds no buttons.
            Destroy(gameObject);
        }
    }

    void OnEnable()
    {
        if (wantsLanguageSelect && Local != null)
        {
            wantsLanguageSelect = false;
            ShowLanguageSelect();
        }
    }

    public static void Chose()
    {
        string used_language = NeoLanguageManager.UsedLanguage;
        if (Local.mButtons != null)
        {
            for (int i = 0; i < Local.mButtons.Length; i++)
            {
                Local.mButtons[i].Initiate(LanguageSettingsManager.Local, i, (Local.mButtons[i].name == used_language));
            }
        }
	}

    public static void ShowLanguageSelect()
    {
        if ( Local == null )
        {
            wantsLanguageSelect = true;
            return;
        }
        if (!Local.gameObject.activeInHierarchy)
        {
            PopupManager.PolitePopup(LanguageChoicePopup.Local, -999999);
        }
    }
	
	private static void Configure()
	{
		if(Local == null){ return; }
		
		string[] availableLanguages = TeamCentralControl.AvailableLanguages;
		
		Local.mButtons = new LanguageSettingButton[availableLanguages.Length];
		
		for(int i=0; i < Local.mButtons.Length; i++){
			// lineNum is the number of buttons in this row. With 6 languages, indices 0 to 3 use
			// lineNum 4 and get horz -0.375, -0.125, 0.125 and 0.375. Indices 4 and 5 use min(4,
			// 6-4) = 2 and get -0.25 and 0.25, so each row is centred across mMaxHorizontal. vert
			// uses integer division, so it is the row index.
			float lineNum = Mathf.Min(4, Local.mButtons.Length-(i/4)*4);//line number
			float horz = ((i%4)+0.5f)*(1/lineNum)-0.5f; //normalised horizontal position in line
			float vert = i/4;
			
			Vector3 position = Local.transform.position;
			position.x += Local.mMaxHorizontal*horz;
			position.y -= Local.mVerticalSpacing*vert;
			position.z = -1.1f;
			
			// Setting localPosition on the unparented clone places it at the computed world
			// position, and assigning the parent afterwards keeps that world position.
			Local.mButtons[i] = Instantiate(Local.mLanguageButtonPrefab) as LanguageSettingButton;
			Local.mButtons[i].transform.localPosition = position;
			Local.mButtons[i].transform.parent = Local.mPopUpTrans;
			Local.mButtons[i].SetLanguage(availableLanguages[i]);
			Local.mButtons[i].UpdateState(Local.mButtons[i].name == NeoLanguageManager.UsedLanguage);
		}
		
	}

    public override void Deactivate()
    {
        base.Deactivate();
    }

}
