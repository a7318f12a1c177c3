/*
 * Signed-in state comes straight from the Facebook session; the server user id is cleared on
 * sign-out and set again from UpdateFacebookInfo's answer.
 */
using Prime31;

/// <summary>
/// The player's account: players sign in with Facebook.
/// </summary>
public static class AccountHandler
{
	public static bool IsLoggedIn
	{
		get { return FacebookCombo.isSessionValid(); }
	}

	public static void SignOut()
	{
		FacebookCombo.logout();
		WebServiceParameters.UserID = string.Empty;
	}

	public static void UpdateFacebookInfo()
	{
		WebServices.UpdateFacebookInfo().OnCompleteEvent += UpdateDone;
	}

	static void UpdateDone(WebResult result)
	{
		// A failed call, or an answer without UserId, leaves the stored id as it was.
		if (result.Success && result.Data.ContainsKey("UserId"))
		{
			WebServiceParameters.UserID = result.Data["UserId"].ToString();
		}
	}
}
