/*
 * Serves translated text for string keys from a lazily loaded dictionary of the language saved in
 * PlayerPrefs under UsedLanguage. Lookups check web-synced strings first, then fall back to the
 * default language, then to the key itself. The first load picks the system language when the game
 * offers it, otherwise the default, and may ask for the language popup. It also counts HINT_n
 * keys, picks hints without immediate repeats and maps the saved name to a two-letter code.
 */
using UnityEngine;
using System.Collections.Generic;

public class NeoLanguageManager
{
    private static Dictionary<string,string> mCurrentLanguage = null;
	
	private static Dictionary<string,string> mDefaultLanguage;
	
	private static string[] mKeys;
	
	private static int mLastHint;
	
	private static string mLanguageName;
	
	public static string[] Keys
	{
		get
		{
			if(mCurrentLanguage == null){
				Load();
			}
			if(mCurrentLanguage == null){
				return new string[]{"NoDictionary"};
			}
			if(mKeys == null){
				CreateKeyArray();
			}
			return mKeys;
		}
	}
    //-------Static Properties

    public static string UsedLanguage
    {
        get
        {
            if (mCurrentLanguage == null)
            {
                Load();
            }
            return mLanguageName;
        }
    }
	
	/// <summary>
	/// Halves from 32 until some HINT_n exists, then counts up until one is missing. With HINT_0 to
	/// HINT_9, 32 and 16 are missing, 8 exists, and counting stops at the missing HINT_10, giving
	/// 10. This assumes the hints are numbered from 0 without gaps.
	/// </summary>
	private static int GetNumOfHints(){
		int numOfHints = 32;

		string keyToTry = "HINT_"+numOfHints;
		while((!HasKey(keyToTry)) && (numOfHints > 1)){
			numOfHints/=2;
			keyToTry = "HINT_"+numOfHints;
		}

		// When halving reaches 1 and HINT_1 is missing, HINT_0 alone gives a count of 1 and no
		// hints give 0.
		if(numOfHints == 1 && (!HasKey(keyToTry))){
			if(HasKey("HINT_1")){
				numOfHints = 2;
			}else if(HasKey("HINT_0")){
				numOfHints = 1;
			}else{
				numOfHints = 0;
			}
		}else{
			while(HasKey(keyToTry)){
				numOfHints++;
				keyToTry = "HINT_"+numOfHints;
			}
		}
		
		return numOfHints;
	}
	
	public static string GetRandomHint(){
		int num = GetNumOfHints();
		// With more than one hint, it redraws until the index differs from the previous one. For
		// example, with num 10 and a last hint of 3, any of 0 to 9 except 3. The integer Range
		// excludes num.
		int i = num > 1 ? mLastHint : 0;
		if(num > 1){
			while(mLastHint == i){
				i = UnityEngine.Random.Range(0,num);
			}
			mLastHint = i;
		}
		return Get("HINT_"+i);
	}
	
	//-------Static Public Methods
	/// <summary>
	/// GetThe specified key.
	/// </summary>
	/// <param name='key'>
	/// Key.
	/// </param>
	public static string Get(string key){
		// A null key, such as an unset tag, yields the text NULLKEY.
		if(key == null){ return "NULLKEY"; }
		
        if ( SyncedWebLanguageRequester.HasKey( key ) )
        {
            return SyncedWebLanguageRequester.Get( key );
        }

        if ( mCurrentLanguage == null ) {
			Load();
		}
		
		if (mCurrentLanguage == null) {
			return "LanguageFileMissing";
		}

		// A missing key is logged and looked up in the default language, which returns the key
		// itself when that lookup also fails.
		if (!mCurrentLanguage.ContainsKey(key)) {
            DebugManager.Log("NeoLang", "Key not found: " + (key == null ? "NULL" : key));
			return DefaultGet(key);
		}
		
		return mCurrentLanguage[key];
	}
	
	public static string DefaultGet(string key){
		if(key == null){ return "NULLKEY"; }

        if (SyncedWebLanguageRequester.DefaultHasKey(key))
        {
            return SyncedWebLanguageRequester.DefaultGet(key);
        }

        if ( mDefaultLanguage == null ) {
			LoadDefaultLanguage();
		}
		
		if (mDefaultLanguage == null) {
			return "LanguageFileMissing";
		}
		
		if (!mDefaultLanguage.ContainsKey(key)) {
            DebugManager.Log("NeoLang", "Default Key not found: " + (key == null ? "NULL" : key));
			return key;
		}
		
		return mDefaultLanguage[key];
	}

	/// <summary>
	/// Because Get falls back, a key found only in the default language counts as present, while a
	/// key whose text equals the key itself counts as absent.
	/// </summary>
	public static bool HasKey(string key){
		return Get(key) != key;
	}

	private static bool GameHasLanguage(string Language)
	{
		string[] lang = TeamCentralControl.AvailableLanguages;
		for(int i=0; i < lang.Length;i++){
			if(lang[i] == Language){
				return true;
			}
		}
		return false;
	}
	
	private static void Load(){
        // This branch runs only while nothing is saved yet, and the choice is stored so later
        // loads reuse it.
        if (!PlayerPrefs.HasKey("UsedLanguage"))
        {
			bool found = GameHasLanguage(Application.systemLanguage.ToString());
			
			if(found){
				PlayerPrefs.SetString("UsedLanguage",Application.systemLanguage.ToString());
			}else{
				PlayerPrefs.SetString("UsedLanguage",CSVParser.DefaultLanguage);
				
				if(TeamCentralControl.NumberOfAvailableLanguages > 1){
					LanguageChoicePopup.ShowLanguageSelect();
				}
			}
			
			
		}
		
        string language = PlayerPrefs.GetString("UsedLanguage");

        DebugManager.Log("NeoLang", "PleyerPrefs[UsedLanguage]:" + language);

        mCurrentLanguage = CSVParser.Load(language);
        mKeys = null;
        // Uses the name CSVParser actually loaded, which is the default language when the saved
        // one has no resource.
        mLanguageName = mCurrentLanguage["LanguageInUse"];
    }

    private static void LoadDefaultLanguage()
    {
		string language = CSVParser.DefaultLanguage;

        DebugManager.Log("NeoLang", "DefaultLanguage:" + language);

        mDefaultLanguage = CSVParser.Load(language);
    }
	
	/// <summary>
	/// Saves the new language, reloads the dictionary, clears the key cache and makes challenges
	/// update on their next check.
	/// </summary>
	public static void Load(string language){
		PlayerPrefs.SetString("UsedLanguage",language);
		Load();
		ChallengeUpdater.ForceUpdateAllOnNextCheck();
	}
	
	private static void CreateKeyArray(){
		mKeys = new string[mCurrentLanguage.Keys.Count];
		int i = 0;
		foreach(string key in mCurrentLanguage.Keys){
			mKeys[i++] = key;
		}
		System.Array.Sort(mKeys, System.StringComparer.Ordinal);
	}
	
	public static string GetLanguageCode(){
		if (!PlayerPrefs.HasKey("UsedLanguage"))
            Load();
		// Only the part before the first underscore is mapped, so a saved value like French_Canada
		// gives fr. Unlisted names give en.
		string base_language = PlayerPrefs.GetString("UsedLanguage").Split("_"[0])[0];
		switch (base_language) {
		case "English":
			return "en";
		case "French":
			return "fr";
		case "Portuguese":
			return "pt";
		case "Spanish":
			return "es";
		case "Catalan":
			return "ca";
		case "Italian":
			return "it";
		default:
			return "en";
		}
	}
}
