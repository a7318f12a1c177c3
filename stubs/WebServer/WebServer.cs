// Stand-in for the web servers the game talks to (its game server and the Facebook Graph API), for one player.
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class WebServer
{
	public string UserId = "";
	public Dictionary<string, int> Prices = new Dictionary<string, int>();
	public Dictionary<string, int> PointsPrices = new Dictionary<string, int>();
	public double TitleScore;
	public int Credits;
	/// <summary>Texts by language name ("English"), then by key.</summary>
	public Dictionary<string, Dictionary<string, string>> Texts = new Dictionary<string, Dictionary<string, string>>();
	/// <summary>Every request made to https://graph.facebook.com/.</summary>
	public List<(string url, Dictionary<string, string> fields)> Posts = new List<(string url, Dictionary<string, string> fields)>();

	public void Register() { Host.WebHandler = Answer; }

	(string text, string error) Answer(string url, WWWForm form)
	{
		Dictionary<string, string> f = form.Fields;
		if (url.StartsWith("https://graph.facebook.com/"))
		{
			Posts.Add((url, f));
			// Every Graph API request is recorded and answered with an empty object, whatever its
			// token; Facebook's real API checks the access token and returns data such as the new
			// post's id.
			return ("{}", null);
		}
		string v;
		object answer = null;
		switch (url.Substring(url.LastIndexOf('/') + 1))
		{
			case "GetUserID":
			case "UpdateFacebookInfo":
				if (f.TryGetValue("FacebookToken", out v) && !string.IsNullOrEmpty(v)) answer = One("UserId", UserId);
				break;
			case "GetPrices":
				answer = new Dictionary<string, object> { { "Prices", Prices }, { "PointsPrices", PointsPrices } };
				break;
			case "GetTitleScore":
				if (f.TryGetValue("UserId", out v) && v == UserId) answer = One("TitleScore", TitleScore);
				break;
			case "GetCredits":
				if (f.TryGetValue("UserId", out v) && v == UserId) answer = One("Credits", Credits);
				break;
			case "GetLanguage":
				Dictionary<string, string> texts;
				if (f.TryGetValue("Language", out v)) answer = One("Texts", Texts.TryGetValue(v, out texts) ? texts : new Dictionary<string, string>());
				break;
			default:
				return ("", "404 Not Found");
		}
		return answer == null ? ("", "400 Bad Request") : (Json.Serialize(answer), null);
	}

	static Dictionary<string, object> One(string key, object value) { return new Dictionary<string, object> { { key, value } }; }
}
