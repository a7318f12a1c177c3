using System.Collections.Generic;

/// <summary>
/// Texts the game server holds for a language. Each language is requested once a run, when first
/// asked for online; until its answer has come it has no keys.
/// </summary>
public static class SyncedWebLanguageRequester
{
	static Dictionary<string, Dictionary<string, object>> mTexts = new Dictionary<string, Dictionary<string, object>>();

	public static bool HasKey(string key) { return Has(NeoLanguageManager.UsedLanguage, key); }
	public static string Get(string key) { return (string)mTexts[NeoLanguageManager.UsedLanguage][key]; }
	public static bool DefaultHasKey(string key) { return Has("English", key); }
	public static string DefaultGet(string key) { return (string)mTexts["English"][key]; }

	static bool Has(string language, string key)
	{
		if (!mTexts.ContainsKey(language))
		{
			if (!WebServiceParameters.Online)
			{
				return false;
			}
			mTexts[language] = null;
			WebServices.GetLanguage(language).OnCompleteEvent += delegate(WebResult result)
			{
				if (result.Success && result.Data.ContainsKey("Texts"))
				{
					mTexts[language] = result.Data["Texts"] as Dictionary<string, object>;
					TextGetTag.UpdateAllTexts();
				}
			};
		}
		return mTexts[language] != null && mTexts[language].ContainsKey(key);
	}
}
