/*
 * Drives the online features against the WebServer object that Server registers: prices, the
 * supporter title, video availability and wallet reads, account buttons, failed answers and server
 * texts. Server wraps Host.WebHandler so each request is recorded in Asked and then passed to the
 * previous handler. Tests compare Asked to see which requests were sent and in what order. Login
 * and Online set the sign-in and reachability conditions that the requests depend on.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using Xunit;

public class WebTests : GameTest
{
	/// <summary>
	/// A is expected to have a built-in price of 59; B gets its points price only from PlayerPrefs.
	/// </summary>
	const string A = "7a393b14fabb4b0987f6e7e8f08377a8", B = "2b081e1bcb144d80b35f7687b7055170";
	List<string> Asked = new List<string>();


	WebServer Server()
	{
		WebServer s = new WebServer { UserId = "u", Credits = 5, TitleScore = 7000 };
		s.Register();
		var h = Host.WebHandler;
		// Records the last path segment followed by the form values joined with spaces, so a
		// request with no fields records as "GetPrices " with a trailing space.
		Host.WebHandler = (u, f) => { Asked.Add(u.Substring(u.LastIndexOf('/') + 1) + " " + string.Join(" ", f.Fields.Values)); return h(u, f); };
		return s;
	}

	static void Login() { FacebookCombo.login(); Host.Frame(); }

	static void Online(bool on) { Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }

	static T Make<T>() where T : Component
	{
		GameObject go = Host.New(typeof(T).Name);
		T c = go.AddComponent<T>();
		go.SetActive(true);
		return c;
	}

	[Fact]
	public void PricesComeBuiltInThenFromTheServer()
	{
		WebServer s = Server();
		s.Prices["n"] = 5; s.PointsPrices["p"] = 7;
		Make<DebugManager>();
		// A stored PCost_ entry supplies a points price before any server answer arrives.
		PlayerPrefs.SetInt("PCost_" + B, 11);
		Assert.Equal(59, PriceManager.Get(A));
		Assert.Equal(11, PriceManager.GetPoints(B));
		// Unknown ids cost 0 and report the missing GUID in the debug window.
		Assert.Equal(0, PriceManager.Get("x"));
		Host.ClickGui("DBG"); Host.Frame();
		Assert.Contains(Host.Drawn, d => d.Contains("Could not find GUID: x"));
		// Not logged in yet, so no request is sent.
		PriceManager.UpdatePrices(); Host.Frame();
		Assert.Empty(Asked);
		Login();
		PriceManager.UpdatePrices(); Host.Frame();
		Assert.Equal(new[] { "GetPrices " }, Asked);
		// The server's lists replace the built-in prices as a whole (A drops to 0), and each price
		// is stored under Cost_ or PCost_.
		Assert.Equal(5, PriceManager.Get("n"));
		Assert.Equal(0, PriceManager.Get(A));
		Assert.Equal(7, PriceManager.GetPoints("p"));
		Assert.Equal(0, PriceManager.GetPoints(B));
		Assert.Equal(5, PlayerPrefs.GetInt("Cost_n"));
		Assert.Equal(7, PlayerPrefs.GetInt("PCost_p"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TitleScoreIsAskedSignedInAndOnline()
	{
		Server();
		WebServiceParameters.UserID = "u";
		SocialManager.SharingActivated = false;
		PlayerPrefs.SetInt("TitleIndex", 6);
		NotificationBar bar = Make<NotificationBar>();
		bar.mText = bar.gameObject.AddComponent<SpriteText>();
		bar.mPanel = bar.gameObject.AddComponent<UIPanel>();
		Make<PopupManager>().NotifiBar = bar;
		// Neither call sends a request: the first runs before login, the second while offline.
		// Reachability is judged when UpdateRequest is called, since going online before the frame
		// still sends nothing.
		SupporterTitleHandler.UpdateRequest(); Host.Frame();
		Login();
		Online(false);
		SupporterTitleHandler.UpdateRequest();
		Online(true);
		Host.Frame();
		Assert.Empty(Asked);
		Assert.Equal(6, SupporterTitleHandler.CurrentTitle);
		SupporterTitleHandler.UpdateRequest(); Host.Frame();
		Assert.Equal(new[] { "GetTitleScore u" }, Asked);
		// A score of 7000 from the server gives title 4, and the score is stored as
		// SupporterTitle.
		Assert.Equal(4, SupporterTitleHandler.CurrentTitle);
		Assert.Equal("Die-hard Fan", SupporterTitleHandler.GetTitle());
		Assert.Equal(7000f, PlayerPrefs.GetFloat("SupporterTitle"));
		Assert.Empty(bar.mText.Text);
		Assert.Empty(Host.Errors);
	}

	static void Ads(string zone)
	{
		TeamCentralControl.ApplifierGameID = "g";
		TeamCentralControl.ApplifierZoneID = zone;
		Make<ICApplifier>();
	}

	[Fact]
	public void VideosTellTheFirstReasonInTheirOrder()
	{
		// Reasons come in a fixed order: not initialized until a frame has run, then no internet,
		// then not logged in, then the empty zone id.
		Ads("");
		Online(false);
		Assert.Equal("Not initialized", ICApplifier.GetUnavailableCode());
		Host.Frame();
		Assert.StartsWith("No internet", ICApplifier.GetUnavailableCode());
		Online(true);
		Assert.Equal("User not logged in", ICApplifier.GetUnavailableCode());
		Login();
		Assert.Equal("Faulty Zone ID", ICApplifier.GetUnavailableCode());
		Assert.False(ICApplifier.Available());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FinishedVideoReadsTheWallet()
	{
		WebServer s = Server();
		Ads("z");
		Host.Frame();
		Assert.False(ICApplifier.Available());
		Login();
		Assert.Equal("", ICApplifier.GetUnavailableCode());
		Assert.True(ICApplifier.Available());
		ICApplifier.Launch();
		Host.Frame(); Host.Frame();
		Assert.Equal("u", WebServiceParameters.UserID);
		Host.Run(2.9f);
		Assert.Equal(new[] { "GetUserID " + FacebookCombo.getAccessToken() }, Asked);
		Host.Run(0.2f);
		Assert.Equal(5, Wallet.Credits);
		Host.Run(6);
		Assert.Equal(2, Asked.Count);
		ICApplifier.Launch();
		Host.Run(3.2f);
		// Credits changed 3.2 s into the second video show up only after 8.2 s, not at 8 s.
		s.Credits = 8;
		Host.Run(4.8f);
		Assert.Equal(5, Wallet.Credits);
		Host.Run(0.2f);
		Assert.Equal(8, Wallet.Credits);
		Assert.Equal(4, Asked.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AccountButtonsAndLionDrive()
	{
		Server();
		GameObject go = Host.New("b");
		UIButton b = go.AddComponent<UIButton>();
		go.AddComponent<ButtonUpdateFacebookSettings>();
		LionDrive ld = go.AddComponent<LionDrive>();
		go.SetActive(true);
		Login();
		// The account button sends the access token and keeps UserID u; Log Out then clears both
		// the login and UserID.
		Press(b); Host.Frame();
		Assert.Equal(new[] { "UpdateFacebookInfo " + FacebookCombo.getAccessToken() }, Asked);
		Assert.Equal("u", WebServiceParameters.UserID);
		Host.ClickGui("Log Out"); Host.Frame();
		Assert.False(AccountHandler.IsLoggedIn);
		Assert.Equal("", WebServiceParameters.UserID);
		PlayerPrefs.SetInt("k", 1);
		Host.ClickGui("Clear Prefs"); Host.Frame();
		Assert.False(PlayerPrefs.HasKey("k"));
		PlayerPrefs.SetInt("k", 1);
		// LionDrive clears all prefs on the next frame when the flag is set, and resets the flag
		// afterward.
		ld.mResetAllPrefs = true; Host.Frame();
		Assert.False(PlayerPrefs.HasKey("k") || ld.mResetAllPrefs);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FailedAnswersChangeNothing()
	{
		Server();
		WebServiceParameters.UserID = "x";
		Wallet.Credits = 3;
		// The two requests made before Login are recorded, but their answers change nothing; the
		// offline price update sends no request at all.
		AccountHandler.UpdateFacebookInfo();
		Wallet.UpdateRequest();
		Login();
		Online(false);
		PriceManager.UpdatePrices(); Host.Frame();
		Assert.Equal(2, Asked.Count);
		Assert.Equal("x", WebServiceParameters.UserID);
		Assert.Equal(3, Wallet.Credits);
		Assert.Equal(59, PriceManager.Get(A));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ServerTextsWinOnceTheyCome()
	{
		WebServer s = Server();
		s.Texts["English"] = new Dictionary<string, string> { { "BUTTON_OK", "Okay" } };
		s.Texts["Spanish"] = new Dictionary<string, string> { { "BUTTON_OK", "Vale" } };
		GameObject go = Host.New("t");
		SpriteText t = go.AddComponent<SpriteText>();
		go.AddComponent<TextGetTag>().mTag = "BUTTON_OK";
		go.SetActive(true);
		// The first frame shows the built-in OK and the next shows the server's Okay; a key the
		// server lacks keeps its local text.
		Host.Frame();
		Assert.Equal("OK", t.Text);
		Host.Frame();
		Assert.Equal("Okay", t.Text);
		Assert.Equal("No thanks", NeoLanguageManager.Get("BUTTON_NO"));
		Online(false);
		// Loaded offline, Spanish shows its built-in Aceptar; only an update run once back online
		// asks the server and shows Vale, so each language is asked for once.
		NeoLanguageManager.Load("Spanish");
		TextGetTag.UpdateAllTexts();
		Online(true);
		Host.Frame();
		Assert.Equal("Aceptar", t.Text);
		TextGetTag.UpdateAllTexts(); Host.Frame();
		Assert.Equal("Vale", t.Text);
		Assert.Equal(new[] { "GetLanguage English", "GetLanguage Spanish" }, Asked);
		Assert.Empty(Host.Errors);
	}
}
