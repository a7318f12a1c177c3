using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game server's calls: each posts a form to ServerURL + its name; the WebResult completes on a
/// later frame, polled by a runner object of its own kept across loads.
/// </summary>
public class WebServices : MonoBehaviour
{
	static WebServices Local;
	List<WebResult> mPending = new List<WebResult>();

	public static WebResult GetUserID() { return Post("GetUserID", "FacebookToken", SocialManager.GetFBAccessToken()); }
	public static WebResult UpdateFacebookInfo() { return Post("UpdateFacebookInfo", "FacebookToken", SocialManager.GetFBAccessToken()); }
	public static WebResult GetPrices() { return Post("GetPrices", null, null); }
	public static WebResult GetTitleScore() { return Post("GetTitleScore", "UserId", WebServiceParameters.UserID); }
	public static WebResult GetCredits() { return Post("GetCredits", "UserId", WebServiceParameters.UserID); }
	public static WebResult GetLanguage(string language) { return Post("GetLanguage", "Language", language); }

	static WebResult Post(string name, string field, string value)
	{
		if (Local == null)
		{
			GameObject runner = new GameObject("WebServices");
			DontDestroyOnLoad(runner);
			Local = runner.AddComponent<WebServices>();
		}
		WWWForm form = new WWWForm();
		if (field != null)
		{
			form.AddField(field, value);
		}
		WebResult result = new WebResult();
		result.mRequest = new WWW(WebServiceParameters.ServerURL + name, form);
		Local.mPending.Add(result);
		return result;
	}

	void Update()
	{
		for (int i = 0; i < mPending.Count; )
		{
			WebResult result = mPending[i];
			if (!result.mRequest.isDone)
			{
				++i;
				continue;
			}
			mPending.RemoveAt(i);
			result.Complete();
		}
	}
}
