using UnityEngine;

/// <summary>
/// Settings of the game server's web services and the player's id on it.
/// </summary>
public static class WebServiceParameters
{
	public static string ServerURL = "http://localhost:8080/";
	public static string FacebookNamespace = "supportergame";

	public static string UserID
	{
		get { return PlayerPrefs.GetString("UserID"); }
		set { PlayerPrefs.SetString("UserID", value); }
	}

	public static bool Online
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}
}
