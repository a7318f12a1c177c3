/*
 * Checks the game's menu screens, popups, notifications, loading scene and animation events in
 * scenes assembled by reflection. Make builds a component on a new object and fills each public
 * object field left null, so a test sets by hand only the fields it cares about. Pop makes popups
 * that close through a 0.2-second animation with an end event, so tests advance time past it. The
 * tests press buttons and keys, advance frames through Host, and read active states, texts and
 * positions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// A clip of length len with one event at its end, calling the method named f, which is also
	/// the clip's name.
	/// </summary>
	static AnimationClip Clip(string f, float len)
	{
		var c = new AnimationClip { name = f, length = len };
		c.AddEvent(new AnimationEvent { functionName = f, time = len });
		return c;
	}

	// A popup that closes through its deactivate animation.
	static Popup Pop()
	{
		GameObject go = Host.New("pop");
		AnimationClip c = Clip("PopupDisappears", .2f);
		go.AddComponent<Animation>().AddClip(c, c.name);
		Popup p = go.AddComponent<Popup>();
		// Closing goes through this clip, so tests run .3 s after Deactivate, past the event at .2
		// s.
		p.mDeactivateAnimation = c;
		go.AddComponent<PopupDisappear>().mPopup = p;
		go.SetActive(true);
		return p;
	}

	// The component on a new object, its unset object fields filled with new children (popups apart); a root is activated.
	static Component Make(Type t, GameObject parent = null)
	{
		GameObject go = Host.New(t.Name, parent);
		Component c = go.AddComponent(t);
		// GetFields without flags gives only public instance fields. A value-type field is boxed
		// and never null, so it is left alone. A popup field gets a new root from Pop rather than
		// a child, and a null field of any other non-object type, such as a string or an array, is
		// set to null again.
		foreach (var f in t.GetFields())
			if (f.GetValue(c) == null)
				f.SetValue(c, f.FieldType == typeof(GameObject) ? Host.New(f.Name, go)
					: f.FieldType == typeof(Popup) ? Pop()
					: f.FieldType == typeof(Transform) ? go.transform
					: f.FieldType.IsSubclassOf(typeof(Component)) ? Make(f.FieldType, go) : null);
		// Only the root is activated, once the whole tree is built.
		if (parent == null) go.SetActive(true);
		return c;
	}

	static T M<T>() where T : Component => (T)Make(typeof(T));

	static PopupManager PM()
	{
		var m = M<PopupManager>();
		// The background starts hidden, so tests can see it turn on with the first popup.
		m.PopupBackground.SetActive(false);
		return m;
	}

	static bool On(Popup p) => p.mGO.activeSelf;

	/// <summary>
	/// The key press is read on the next frame.
	/// </summary>
	static void Esc() { Host.PressKey(KeyCode.Escape); Host.Frame(); }

	/// <summary>
	/// Z names no screen, so with it no screen is shown at start.
	/// </summary>
	[Theory, InlineData("B"), InlineData("Z")]
	public void MenuScreensAndBack(string def)
	{
		var m = M<MenuManager>();
		GameObject a = Host.New("a", m.gameObject), b = Host.New("b", m.gameObject);
		m.mScreens = new[] { new MenuScreen { screenID = "A", screenObject = a }, new MenuScreen { screenID = "B", screenObject = b } };
		m.mDefaultScreen = def;
		M<BackToMenu>().mMenuScreenID = "A";
		var s = M<SpinningFootballManager>();
		Host.Frame();
		Assert.True(!a.activeSelf && b.activeSelf == (def == "B") && MenuManager.IsScreenActive("B") == (def == "B"));
		// An unknown id such as X leaves the current screen as it is.
		MenuManager.GoToMenuScreen("A");
		MenuManager.GoToMenuScreen("X");
		Assert.True(a.activeSelf && !b.activeSelf && MenuManager.IsScreenActive("A"));
		MenuManager.ShowOnLoadScreen("B");
		Assert.True(b.activeSelf && !a.activeSelf);
		// A screen set with GoToMenuScreenOnLoad is expected to win over the one ShowOnLoadScreen
		// asks for.
		MenuManager.GoToMenuScreenOnLoad("A");
		MenuManager.ShowOnLoadScreen("B");
		Assert.True(a.activeSelf && !b.activeSelf);

		MenuManager.GoToMenuScreen("B");
		SpinningFootballManager.IncreaseSpinningFootball();
		var block = M<BlockBackToMenu>();
		// Escape does nothing while an enabled BlockBackToMenu exists. Once it is disabled, Escape
		// returns to BackToMenu's screen A and hides the spinning football.
		Esc();
		Assert.True(b.activeSelf && s.mFootball.activeSelf);
		block.enabled = false;
		Esc();
		Assert.True(a.activeSelf && !b.activeSelf && !s.mFootball.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PopupsShowLayOutAndClose()
	{
		var m = PM();
		Popup a = Pop(), b = Pop(), c = Pop(), d = Pop();
		// Makes a close on Escape.
		a.gameObject.AddComponent<BackDismissPopup>();
		var v = M<ButtonViewPopup>();
		v.mPopup = a;
		var w = M<ButtonViewPopup>();
		w.mPopup = b;
		w.mPolite = true;
		// b is polite with importance 20, like c; d has 10.
		w.mImportance = 20;
		Host.Frame();
		Press(v.mButton);
		Assert.True(On(a) && !On(b) && m.PopupBackground.activeSelf);
		Press(w.mButton);
		PopupManager.PolitePopup(c, 20);
		PopupManager.PolitePopup(d, 10);
		// Expected z: b at 30, c at 60 above it, d at 0. After b closes, c drops to 30.
		Assert.Equal(new float[] { 30, 60, 0 }, new[] { b, c, d }.Select(p => p.transform.position.z));
		b.Deactivate();
		Host.Run(.3f);
		Assert.True(!On(b) && On(c) && c.transform.position.z == 30);
		// Escape closes only a. The background stays while other popups remain and goes after the
		// last one.
		Esc();
		Host.Run(.3f);
		Assert.True(!On(a) && m.PopupBackground.activeSelf);
		c.Deactivate();
		d.Deactivate();
		Host.Run(.3f);
		Assert.True(!On(c) && !On(d) && !m.PopupBackground.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ChoicePopupsOneAtATime()
	{
		PM();
		var cp = M<ChoicePopups>();
		cp.mSymbols = new[] { Host.New("s", cp.gameObject) };
		cp.mTexts = new[] { Host.New("t", cp.gameObject) };
		int got = 0;
		// Tags turn BUTTON_OK and BUTTON_NO into OK and No thanks. With symbols on, the symbols
		// show and the texts hide.
		ChoicePopups.RequestPopup(new ChoicePopups.ChoicePopupRequest { Title = "BUTTON_OK", Text = "x", A_ButtonText = "BUTTON_NO", UseTags = true, UseSymbols = true, Error = true, A_Choice = () => got++ });
		// A buy confirmation requested while the big popup is open must wait for it, even a second
		// later.
		ChoicePopups.LaunchBuyConfirmPopup(() => got += 10, "Hat");
		Host.Frame();
		Assert.True(On(cp.mPopup) && cp.mError.activeSelf && cp.mSymbols[0].activeSelf && !cp.mTexts[0].activeSelf);
		Assert.Equal("OK x No thanks", cp.mTitle.Text + " " + cp.mText.Text + " " + cp.mA_ButtonText.Text);
		Host.Run(1);
		Assert.False(On(cp.mSmallPopup));
		ChoicePopups.ChooseA();
		Host.Run(.5f);
		// A on the big popup ran its callback. The buy popup then shows texts instead of symbols,
		// and no error.
		Assert.True(got == 1 && !On(cp.mPopup) && On(cp.mSmallPopup) && !cp.mSmallError.activeSelf && cp.mTexts[0].activeSelf);
		Assert.Equal("Unlock Hat? No thanks Yes", cp.mSmallText.Text + " " + cp.mA_SmallButtonText.Text + " " + cp.mB_SmallButtonText.Text);
		// A declines the buy. A new request shows the popup again, and B on it runs the purchase
		// callback, adding 10.
		ChoicePopups.ChooseA();
		ChoicePopups.LaunchBuyConfirmPopup(() => got += 10, "Hat");
		Host.Run(.5f);
		Assert.True(got == 1 && On(cp.mSmallPopup));
		ChoicePopups.ChooseB();
		Host.Run(.5f);
		Assert.True(got == 11 && !On(cp.mSmallPopup));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TextScrollPopupsListsAndImage()
	{
		PM();
		var t = M<TextScrollPopups>();
		t.mScrollTextTemplate.AddComponent<SpriteText>();
		t.mScrollTextTemplate.AddComponent<UIListItemContainer>();
		t.mScrollImageContainer.AddComponent<UIListItemContainer>();
		// An existing temporary file, so the image loads; its texture is named after the URL.
		string url = "file://" + Path.GetTempFileName();
		var b = M<ButtonViewTextScrollPopup>();
		// 30 lines of 99 x's. The three text items of 1100, 1100 and 800 characters equal 11, 11
		// and 8 lines at 100 characters each, 99 x's plus a line break.
		b.mRequest.Text = string.Join("\n", Enumerable.Repeat(new string('x', 99), 30));
		b.mRequest.ImageURL = url;
		var e = M<ButtonViewTextAssetScrollPopup>();
		e.mAsset = (TextAsset)Resources.Load("English");
		e.mI18NAssets = new[] { new I18NTextAsset { LanguageCode = "es", Asset = (TextAsset)Resources.Load("Spanish") } };
		e.mRequest = new TextScrollPopups.ScrollTextPopupRequest { Title = "BUTTON_OK", UseTag = true, Small = true };
		Host.Frame();
		Press(b.mButton);
		Host.Frame();
		Assert.True(On(t.mPopup));
		Assert.Equal(new[] { 1100, 1100, 800 }, Enumerable.Range(0, 3).Select(i => t.mScroll.GetItem(i).gameObject.GetComponent<SpriteText>().Text.Length));
		Host.Frame();
		// One frame later, the loaded image sits in item 0, ahead of the texts.
		Assert.True(t.mScroll.Count == 4 && t.mScroll.GetItem(0).gameObject.GetComponent<SpriteText>() == null);
		Assert.Equal(url, t.mScrollImage.material.mainTexture.name);
		PopupManager.PopupDisappeared(t.mPopup);
		Press(b.mButton);
		// The second request waits for the first popup. Shown alone, its missing image adds no
		// item, leaving only the item holding y.
		TextScrollPopups.RequestPopup(new TextScrollPopups.ScrollTextPopupRequest { Text = "y", ImageURL = url + "x" });
		Host.Frame();
		PopupManager.PopupDisappeared(t.mPopup);
		Host.Run(.5f);
		Assert.Equal(1, t.mScroll.Count);
		PopupManager.PopupDisappeared(t.mPopup);
		// Closed one frame after opening, the popup keeps only its three text items and no image
		// item.
		Press(b.mButton);
		Host.Frame();
		PopupManager.PopupDisappeared(t.mPopup);
		Host.Run(.5f);
		Assert.Equal(3, t.mScroll.Count);

		// A small popup with a tagged title and the English asset. With UsedLanguage set to
		// Spanish, the es asset is chosen instead.
		Press(e.mButton);
		Host.Frame();
		Assert.True(On(t.mSmallPopup));
		Assert.Equal("OK " + e.mAsset.text, t.mSmallTitle.Text + " " + t.mSmallText.Text);
		PopupManager.PopupDisappeared(t.mSmallPopup);
		PlayerPrefs.SetString("UsedLanguage", "Spanish");
		Press(e.mButton);
		Host.Frame();
		Assert.Equal("OK " + e.mI18NAssets[0].Asset.text, t.mSmallTitle.Text + " " + t.mSmallText.Text);
		PopupManager.PopupDisappeared(t.mSmallPopup);
		// With false, the small error object is expected to stay hidden, and the tag comes out as
		// No thanks.
		TextScrollPopups.LaunchSmallPopup("BUTTON_NO", false);
		Host.Frame();
		Assert.True(On(t.mSmallPopup) && !t.mSmallError.activeSelf && t.mSmallText.Text == "No thanks");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NotificationsOneAfterAnother()
	{
		var n = PM().NotifiBar;
		GameObject p = n.mPanel.gameObject;
		p.SetActive(false);
		// Notification a shows for its one second, then the toast appears as title and text on two
		// lines. The panel is still up at 3.9 s and hidden by 4.2 s.
		PopupManager.SendNotification("a", 1);
		ToastManager.QueueToast("T", "x");
		Host.Run(.9f);
		Assert.True(p.activeSelf && n.mText.Text == "a");
		Host.Run(.2f);
		Assert.True(p.activeSelf && n.mText.Text == "T\nx");
		Host.Run(2.8f);
		Assert.True(p.activeSelf);
		Host.Run(.3f);
		Assert.False(p.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LoadingSceneLeadsToTheScene()
	{
		var m = PM();
		LoadingController lc = null;
		SpinningFootballManager s = null, menuS = null;
		GameObject menu = null;
		// The loading scene holds a polite popup of importance 5. The loading bar popup is
		// expected to show despite it.
		Host.Scene("LoadingScene", () => { lc = M<LoadingController>(); s = M<SpinningFootballManager>(); PopupManager.PolitePopup(Pop(), 5); });
		Host.Scene("Menu", () => { menu = Host.New("menu"); menuS = M<SpinningFootballManager>(); });
		LoadingController.Load("Menu");
		Host.Frame();
		Host.Frame();
		Assert.True(s.mFootball.activeSelf && On(lc.mBarPopup) && m.PopupBackground.activeSelf);
		var v = new List<float>();
		// lc turns false once the loading scene is gone. The bar is expected to start at 0 and
		// only rise, never repeating a value.
		for (; lc; Host.Frame())
			v.Add(lc.mBar.Value);
		Assert.True(v.Count > 2 && v[0] == 0);
		Assert.Equal(v.Distinct().Order(), v);
		// The Menu scene is built, the background is hidden and the menu's football is not
		// spinning.
		Assert.True(menu && !m.PopupBackground.activeSelf && !menuS.mFootball.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PlayAnimationOnEvent()
	{
		GameObject go = Host.New("x");
		var an = go.AddComponent<Animation>();
		AnimationClip a = Clip("PlayAnimClip", .1f), b = Clip("b", 1);
		an.AddClip(a, a.name);
		an.AddClip(b, b.name);
		var pa = go.AddComponent<PlayAnimation>();
		pa.mAnim = an;
		pa.mClip = b;
		go.SetActive(true);
		// a's event at .1 s is expected to make PlayAnimation play b, which lasts 1 s, so the
		// animation is still playing at .5 s.
		an.Play(a.name);
		Host.Run(.5f);
		Assert.True(an.isPlaying);
		Assert.Empty(Host.Errors);
	}
}
