using System;
using System.Collections.Generic;
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;

public class FacebookTests : GameTest
{
	SocialManager sm;
	ChoicePopups cp;
	NotificationBar bar;
	WebServer web = new WebServer();
	/// <summary>
	/// Counts runs of the callback that Act hands to OpenGraphAction.
	/// </summary>
	int n;


	/// <summary>
	/// Adds a T to a new child of p, named after the type, so each part of Scene sits on its own
	/// object.
	/// </summary>
	static T C<T>(GameObject p) where T : Component { return Host.New(typeof(T).Name, p).AddComponent<T>(); }

	void Scene()
	{
		// A fresh temporary folder per test, ending in a slash so that a share id can be appended
		// as a file name.
		string dir = Directory.CreateTempSubdirectory().FullName + "/";
		// Share STH_N keyed by language code: en has every field, with placeholders in Message and
		// Link, while es has only Message and ExplanationToUser.
		File.WriteAllText(dir + "STH_N", "{\"en\":{\"Message\":\"<team name> <supporter title> <supporter title index>\",\"Link\":\"http://<team domain>/\",\"LinkName\":\"N\",\"ImagePath\":\"P\",\"ShareCaption\":\"C\",\"ExplanationToUser\":\"E\"},\"es\":{\"Message\":\"M\",\"ExplanationToUser\":\"Es\"}}");
		web.Register();
		GameObject r = Host.New("r");
		PopupManager pm = r.AddComponent<PopupManager>();
		pm.PopupViewPosition = r.transform;
		pm.PopupBackground = Host.New("bg", r);
		bar = pm.NotifiBar = C<NotificationBar>(r);
		bar.mPanel = C<UIPanel>(r);
		bar.mText = C<SpriteText>(r);
		sm = r.AddComponent<SocialManager>();
		sm.mFacebookShareArrays = new[] { new FeedShareArray { mShares = new[] { new FeedShare { id = "STH_N" } } } };
		sm.mBaseURLs = new[] { "file://" + dir };
		sm.mPopup = C<Popup>(r);
		sm.mExplanation = C<SpriteText>(r);
		sm.mDesiredPublishPermissions = new[] { "publish_actions" };
		cp = r.AddComponent<ChoicePopups>();
		cp.mPopup = C<Popup>(r);
		cp.mSmallPopup = C<Popup>(r);
		cp.mSmallError = Host.New("e", r);
		cp.mSmallTitle = C<SpriteText>(r);
		cp.mSmallText = cp.mA_SmallButtonText = cp.mB_SmallButtonText = C<SpriteText>(r);
		r.SetActive(true);
		// Lets startup run; a WWW request, such as the read of the share file, finishes only on a
		// later frame.
		Host.Run(0.5f);
	}

	void SignIn(params string[] perms)
	{
		// Logs in, then asks for perms a frame later. With no perms there is only the plain login,
		// which OpenGraphAsksForPublishPermissionsOnce relies on.
		FacebookCombo.login();
		Host.Frame();
		FacebookCombo.loginWithPublishPermissions(perms);
		Host.Frame();
	}

	void Share()
	{
		// Only the title and its index are supplied; the tests expect the team name to be filled
		// in by the game as Team A.
		SocialManager.ShareOnFacebook("STH_N", new Dictionary<string, string> { { "<supporter title>", "Fan" }, { "<supporter title index>", "3" } });
		Host.Run(0.2f);
	}

	Dictionary<string, string> Feed()
	{
		// The latest request, which must be a feed post carrying the current session token.
		var p = web.Posts[web.Posts.Count - 1];
		Assert.Equal("https://graph.facebook.com/me/feed", p.url);
		Assert.Equal(FacebookCombo.getAccessToken(), p.fields["access_token"]);
		return p.fields;
	}

	string OG(string obj) { return "https://graph.facebook.com/me/supportergame:gain?title=" + obj + "&access_token=" + FacebookCombo.getAccessToken(); }

	/// <summary>
	/// Returns OpenGraphAction's answer; n++ is the callback it is given.
	/// </summary>
	bool Act() { return SocialManager.OpenGraphAction("gain", "title", "T", "", () => n++); }

	[Fact]
	public void ShareSignedInPostsTheLanguagesEntry()
	{
		Scene();
		SignIn();
		// French has no entry in the share file, so the English one is expected: explanation E,
		// then name N, picture P and caption C.
		PlayerPrefs.SetString("UsedLanguage", "French");
		Share();
		Assert.True(sm.mPopup.gameObject.activeSelf);
		Assert.Equal("E", sm.mExplanation.Text);
		sm.ShowSharePrompt();
		Host.Frame();
		var f = Feed();
		// Team A comes from the game, while Fan and 3 come from the dictionary that Share passes.
		Assert.Equal("Team A Fan 3", f["message"]);
		Assert.Equal("http://teama.example.com/", f["link"]);
		Assert.Equal("N P C", f["name"] + " " + f["picture"] + " " + f["caption"]);
		// Spanish maps to es, so its Message M and explanation Es are expected.
		PlayerPrefs.SetString("UsedLanguage", "Spanish");
		Share();
		Assert.Equal("Es", sm.mExplanation.Text);
		sm.ShowSharePrompt();
		Host.Frame();
		Assert.Equal("M", Feed()["message"]);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ShareSignedOutLogsInFirst()
	{
		Scene();
		// Signed out, accepting the prompt is expected to log in first and then post.
		Share();
		sm.ShowSharePrompt();
		Host.Run(0.2f);
		Assert.True(FacebookCombo.isSessionValid());
		Assert.Equal("Team A Fan 3", Feed()["message"]);
		FacebookCombo.logout();
		Share();
		// After DontShare, the prompt brings no login and the session stays invalid.
		sm.DontShare();
		sm.ShowSharePrompt();
		Host.Run(0.2f);
		Assert.False(FacebookCombo.isSessionValid());
		// With the login refused nothing is posted. A later login must not post the pending share
		// either, so only the first post exists.
		FacebookCombo.hostRefuses = true;
		Share();
		sm.ShowSharePrompt();
		Host.Run(0.2f);
		FacebookCombo.hostRefuses = false;
		FacebookCombo.login();
		Host.Run(0.2f);
		Assert.Single(web.Posts);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ShareOfflineOffersRetryOrGiveUp()
	{
		Scene();
		// With sharing turned off, Share shows nothing.
		SocialManager.SharingActivated = false;
		Share();
		Assert.False(sm.mPopup.gameObject.activeSelf);
		SocialManager.SharingActivated = true;
		Application.internetReachability = NetworkReachability.NotReachable;
		Share();
		// Offline, the small choice popup titled No connection appears. A gives up, so the next
		// Share shows that popup again instead of the share popup.
		Assert.Equal("No connection", cp.mSmallTitle.Text);
		ChoicePopups.ChooseA();
		PopupManager.PopupDisappeared(cp.mSmallPopup);
		Share();
		Assert.False(sm.mPopup.gameObject.activeSelf);
		Assert.True(cp.mSmallPopup.gameObject.activeSelf);
		// Back online, B retries, and the share popup opens with the English explanation.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		ChoicePopups.ChooseB();
		Host.Run(0.2f);
		Assert.True(sm.mPopup.gameObject.activeSelf);
		Assert.Equal("E", sm.mExplanation.Text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OpenGraphAsksForPublishPermissionsOnce()
	{
		Scene();
		SignIn();
		// Without publish permission, Act returns false and the callback runs one frame later,
		// with the Open Graph post a frame after that. Once the permission is held, Act returns
		// true at once.
		Assert.False(Act());
		Assert.Equal(0, n);
		Host.Frame();
		Assert.Equal(1, n);
		Host.Frame();
		Assert.Equal(OG("T"), web.Posts[0].url);
		Assert.True(Act());
		Assert.Equal(2, n);
		// After a refused request for permission x, the next Act still returns true. Offline or
		// logged out, Act returns false. Yet n reaches 6 after the six calls, and only three posts
		// reach the Graph API.
		FacebookCombo.hostRefuses = true;
		sm.mDesiredPublishPermissions = new[] { "x" };
		Assert.False(Act());
		Host.Run(0.2f);
		Assert.Equal(3, n);
		Assert.True(Act());
		Host.Frame();
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.False(Act());
		FacebookCombo.logout();
		Assert.False(Act());
		Assert.Equal(6, n);
		Host.Run(0.2f);
		Assert.Equal(3, web.Posts.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PromotionActsOnTitleThenToastsAndShares()
	{
		Scene();
		SignIn("publish_actions");
		// At 600 points a promotion is expected to the title with index 2. It brings an Open Graph
		// action on that title's object, a toast ending with the title, and a share whose message
		// holds both the title and the index.
		SupporterTitleHandler.UpdateScore(600);
		Host.Run(0.2f);
		string t = SupporterTitleHandler.GetTitle();
		Assert.Equal(OG("http://teama.example.com/title/2"), web.Posts[0].url);
		Assert.EndsWith(" " + t + "!", bar.mText.Text);
		sm.ShowSharePrompt();
		Host.Frame();
		Assert.Equal("Team A " + t + " 2", Feed()["message"]);
		// With sharing off, the promotion at 2000 points still toasts the new title but adds
		// neither an action nor a feed post.
		SocialManager.SharingActivated = false;
		Host.Run(4);
		SupporterTitleHandler.UpdateScore(2000);
		Host.Run(0.2f);
		Assert.EndsWith(" " + SupporterTitleHandler.GetTitle() + "!", bar.mText.Text);
		Assert.Equal(2, web.Posts.Count);
		Assert.Empty(Host.Errors);
	}
}
