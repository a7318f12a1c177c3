using UnityEngine;

/// <summary>
/// The player's credits, kept in PlayerPrefs and read again from the server on request.
/// </summary>
public static class Wallet
{
	public static int Credits
	{
		get { return PlayerPrefs.GetInt("Credits"); }
		set { PlayerPrefs.SetInt("Credits", value); }
	}

	public static WebResult UpdateRequest()
	{
		WebResult result = WebServices.GetCredits();
		result.OnCompleteEvent += UpdateDone;
		return result;
	}

	static void UpdateDone(WebResult result)
	{
		if (result.Success && result.Data.ContainsKey("Credits"))
		{
			Credits = int.Parse(result.Data["Credits"].ToString());
		}
	}
}
