/*
 * Checks language handling: the first-run choice between the system language and English,
 * NeoLanguageManager's fallbacks, random hints, per-language child objects, and the popup whose
 * buttons relabel tagged texts. Popup builds a PopupManager with a hidden background and a
 * LanguageSettingsManager, then a popup holding a prefab language button. It stores the background
 * in mBackground so tests can see whether it was shown.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TranslationTests : GameTest
{

	/// <summary>
	/// The object is named after its key, and TextGetTag tells the SpriteText which key to show.
	/// </summary>
	static SpriteText Label(string tag)
	{
		GameObject go = Host.New(tag);
		SpriteText t = go.AddComponent<SpriteText>();
		go.AddComponent<TextGetTag>().mTag = tag;
		go.SetActive(true);
		return t;
	}

	/// <summary>
	/// Static and overwritten by each Popup call, so it refers to the latest popup's background.
	/// </summary>
	static GameObject mBackground;

	static LanguageChoicePopup Popup()
	{
		GameObject pm = Host.New("PM");
		PopupManager m = pm.AddComponent<PopupManager>();
		m.PopupViewPosition = pm.transform;
		m.PopupBackground = mBackground = Host.New("BG", pm);
		mBackground.SetActive(false);
		pm.AddComponent<LanguageSettingsManager>();
		pm.SetActive(true);
		GameObject b = Host.New("B");
		b.AddComponent<UIButton>();
		LanguageSettingButton lb = b.AddComponent<LanguageSettingButton>();
		lb.mLabel = b.AddComponent<SpriteText>();
		lb.mSelected = Host.New("Mark", b);
		Host.Prefab(b);
		GameObject p = Host.New("Popup");
		LanguageChoicePopup l = p.AddComponent<LanguageChoicePopup>();
		l.mLanguageButtonPrefab = lb;
		l.mMaxHorizontal = 400;
		l.mVerticalSpacing = 100;
		l.mPopUpTrans = p.transform;
		p.SetActive(true);
		return l;
	}

	/// <summary>
	/// Buttons are read in child order, which the tests expect to match AvailableLanguages.
	/// </summary>
	static LanguageSettingButton[] Buttons(LanguageChoicePopup p) =>
		Enumerable.Range(0, p.transform.childCount).Select(i => p.transform.GetChild(i).GetComponent<LanguageSettingButton>()).ToArray();

	[Theory]
	[InlineData(SystemLanguage.Spanish, 2, "Spanish", false)]
	[InlineData(SystemLanguage.French, 2, "English", true)]
	[InlineData(SystemLanguage.French, 1, "English", false)]
	public void FirstRunTakesSystemLanguageElseEnglishAndAsks(SystemLanguage sys, int n, string used, bool asked)
	{
		// With Spanish on offer it is taken silently. French is not on offer, so English is used,
		// and the popup and background open only when more than one language is available.
		Application.systemLanguage = sys;
		TeamCentralControl.AvailableLanguages = TeamCentralControl.AvailableLanguages.Take(n).ToArray();
		LanguageChoicePopup p = Popup();
		Assert.Equal(used, NeoLanguageManager.UsedLanguage);
		Assert.Equal(used, PlayerPrefs.GetString("UsedLanguage"));
		Assert.Equal(asked, p.gameObject.activeSelf);
		Assert.Equal(asked, mBackground.activeSelf);
		// Exactly one button carries the selected mark: the one named after the language in use.
		Assert.Equal(used, Buttons(p).Single(b => b.mSelected.activeSelf).name);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GetFallsBackToEnglishThenToTheKey()
	{
		// The language file sits under Resources beside the test binaries, with one KEY;text pair
		// per line.
		File.WriteAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Pirate.txt"), "ZZ;z\nBUTTON_YES;Aye\n");
		Application.systemLanguage = SystemLanguage.French;
		Assert.Equal("en", NeoLanguageManager.GetLanguageCode());
		NeoLanguageManager.Load("Pirate");
		Assert.Equal("Pirate", NeoLanguageManager.UsedLanguage);
		// A key missing from the loaded file falls back to its English text, and an unknown key to
		// the key itself.
		Assert.Equal("Aye", NeoLanguageManager.Get("BUTTON_YES"));
		Assert.Equal("No thanks", NeoLanguageManager.Get("BUTTON_NO"));
		Assert.Equal("NOPE", NeoLanguageManager.Get("NOPE"));
		Assert.True(NeoLanguageManager.HasKey("BUTTON_NO"));
		Assert.False(NeoLanguageManager.HasKey("NOPE"));
		// Keys lists only the loaded file's keys plus LanguageInUse, in sorted order.
		Assert.Equal(new[] { "BUTTON_YES", "LanguageInUse", "ZZ" }, NeoLanguageManager.Keys);
		Assert.Equal("en", NeoLanguageManager.GetLanguageCode());
		// An unknown language falls back to English as a whole.
		NeoLanguageManager.Load("Klingon");
		Assert.Equal("English", NeoLanguageManager.UsedLanguage);
		Assert.Equal("Yes", NeoLanguageManager.Get("BUTTON_YES"));
	}

	[Fact]
	public void RandomHintDrawsAllHintsNeverTwiceInARow()
	{
		string[] h = Enumerable.Range(0, 60).Select(i => NeoLanguageManager.GetRandomHint()).ToArray();
		Assert.Equal(5, h.Distinct().Count());
		// Zip pairs each draw with the one before it, so any equal pair would be a repeat in a
		// row.
		Assert.DoesNotContain(h.Skip(1).Zip(h), x => x.First == x.Second);
		Assert.InRange(h.Count(x => x == NeoLanguageManager.Get("HINT_0")), 1, 20);
	}

	[Fact]
	public void LanguageObjectShowsOnlyTheLanguagesChild()
	{
		Application.systemLanguage = SystemLanguage.Spanish;
		GameObject go = Host.New("L");
		GameObject[] c = { Host.New("en", go), Host.New("es", go), Host.New("fr", go) };
		go.AddComponent<LanguageObject>();
		go.SetActive(true);
		Assert.True(go.activeSelf);
		// With Spanish as the system language, only the child named es stays on, and the parent
		// stays on too.
		Assert.Equal(new[] { false, true, false }, c.Select(x => x.activeSelf));
	}

	[Fact]
	public void PressingALanguageButtonChangesLabelsAndMarks()
	{
		string[] langs = TeamCentralControl.AvailableLanguages = new[] { "English", "Spanish", "French", "Italian", "Portuguese", "Catalan" };
		SpriteText a = Label("BUTTON_YES"), b = Label("HINT_1");
		LanguageChoicePopup p = Popup();
		Assert.False(p.gameObject.activeSelf);
		LanguageChoicePopup.ShowLanguageSelect();
		Assert.True(p.gameObject.activeSelf && mBackground.activeSelf);
		Host.Frame();
		LanguageSettingButton[] l = Buttons(p);
		Assert.Equal(langs, l.Select(x => x.name));
		Assert.Equal(langs, l.Select(x => x.mLabel.Text));
		// Rows are 400 wide with 100 per button, so four fit at -150, -50, 50 and 150; the other
		// two are centred at -100 and 100, one row of 100 lower.
		Assert.Equal(new float[] { -150, -50, 50, 150, -100, 100 }, l.Select(x => x.transform.localPosition.x));
		Assert.Equal(new float[] { 0, 0, 0, 0, -100, -100 }, l.Select(x => x.transform.localPosition.y));
		Assert.Equal(new[] { "Yes", "Swipe when the arrow is three quarters of the way along for a perfect score." }, new[] { a.Text, b.Text });
		UIButton es = l[1].GetComponent<UIButton>();
		// A PRESS event alone does not change the language; the full press does, and it relabels
		// both texts.
		Press(es, POINTER_INFO.INPUT_EVENT.PRESS);
		Assert.Equal("English", NeoLanguageManager.UsedLanguage);
		Press(es);
		Assert.Equal("Spanish", NeoLanguageManager.UsedLanguage);
		Assert.Equal(new[] { "Sí", "Desliza cuando la flecha lleve tres cuartos de su recorrido para lograr un perfecto." }, new[] { a.Text, b.Text });
		Assert.Equal(new[] { false, true, false, false, false, false }, l.Select(x => x.mSelected.activeSelf));
		Assert.Empty(Host.Errors);
	}
}
