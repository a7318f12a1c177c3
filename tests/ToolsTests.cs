/*
 * Tests the tool components: the debug log window, the font kerning generator, string encryption,
 * number grouping, the mail link, recursive activation, platform exclusion and camera registration
 * with UIManager. Each test instance points Application.dataPath at a new temporary directory and
 * deletes it with all its contents in Dispose. Files the tools write under dataPath are therefore
 * kept apart per test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ToolsTests : GameTest, IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for each test, so every test gets its own directory.
	/// </summary>
	string mDir = Directory.CreateTempSubdirectory().FullName;
	public ToolsTests() { Application.dataPath = mDir; }
	public void Dispose() { Directory.Delete(mDir, true); }

	/// <summary>
	/// set may be null; when given, it runs before the object is switched on.
	/// </summary>
	static T Make<T>(Action<T> set = null) where T : Component
	{
		GameObject g = Host.New(typeof(T).Name);
		T c = g.AddComponent<T>();
		set?.Invoke(c);
		g.SetActive(true);
		return c;
	}

	/// <summary>
	/// Runs a frame after the click so the click takes effect and the GUI is drawn again.
	/// </summary>
	static void Gui(string text) { Host.ClickGui(text); Host.Frame(); }

	[Fact]
	public void DebugManagerGroupsByTagAndShowsWindow()
	{
		// This error is logged before any DebugManager exists and is expected not to appear in
		// Host.Errors.
		DebugManager.Error("Z", "early");
		// The second manager is destroyed, leaving one instance.
		DebugManager d = Make<DebugManager>(), d2 = Make<DebugManager>();
		DebugManager.Log("A", "x"); DebugManager.Log("A", "x"); DebugManager.Error("B", "e");
		DebugManager.Log("A", "y"); DebugManager.Error("B", "e"); DebugManager.Log("m");
		Host.Frame();
		Assert.True(d2 == null && d != null);
		Assert.Equal(new[] { "DBG" }, Host.Drawn);
		Assert.Equal(new[] { "0: e", "0: e" }, Host.Errors);
		// Opening the window draws one button per tag (A, B, and Default for the untagged message)
		// and then the first tag's text. Repeats are drawn once with their count, as in x (2).
		Gui("DBG");
		Assert.Equal(new[] { "DBG", "", "A", "B", "Default", "LOG(1): x (2)\nLOG(4): y (1)\n" }, Host.Drawn);
		Gui("B");
		Assert.Equal("ERROR(5): e (2)\n", Host.Drawn[^1]);
		// Clicking DBG again closes the window, leaving only its button.
		Gui("DBG");
		Assert.Equal(new[] { "DBG" }, Host.Drawn);
	}

	[Fact]
	public void FontKerningFixerWritesKerningFile()
	{
		// The font file lists three chars, and the generator is expected to pair the chosen id
		// with each other id.
		File.WriteAllText(mDir + "/f.txt", "chars count=3\nchar id=32 x=0\nchar id=23 x=1\nchar id=237 x=2\n");
		FontKerningFixer f = Make<FontKerningFixer>(k => { k.mFontFilePath = "/f.txt"; k.mKerning = 0; });
		string o = mDir + "/fGeneratedKerning.txt";
		// A zero kerning, and then an empty char id, each write no file.
		Gui("GENERATE");
		f.mKerning = 5; f.mCharID = ""; Gui("GENERATE");
		Assert.False(File.Exists(o));
		f.mCharID = "23"; Gui("GENERATE");
		// Id 23 pairs with 32 and 237 at amount 5, and the file ends with the line count.
		Assert.Equal("kerning first=23 second=32  amount=5\nkerning first=23 second=237  amount=5\nTotal lines: 2", File.ReadAllText(o));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StringEncryptionEncryptsFieldAndAppends()
	{
		string t = "Meet at the gate at nine", e = StringEncryption.Encrypt(t);
		Assert.NotEqual(t, e);
		// Applying Encrypt twice gives back the original text, so the same call also decrypts.
		Assert.Equal(t, StringEncryption.Encrypt(e));
		Make<StringEncryption>();
		Host.TypeGui(t); Gui("Encrypt");
		Host.Frame();
		Assert.Contains(e, Host.Drawn);
		Gui("Encrypt");
		// After the second click Encryption.txt holds the encrypted text followed by the original,
		// each ending in a newline.
		Assert.Equal(e + "\n" + t + "\n", File.ReadAllText(mDir + "/Encryption.txt"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NumberStringFormatGroupsInThrees()
	{
		// Digits are grouped in threes from the right and joined by spaces, a minus sign stays in
		// front, and both strings and integers are accepted.
		Assert.Equal("123", NumberStringFormat.Format("123"));
		Assert.Equal("1 234", NumberStringFormat.Format("1234"));
		Assert.Equal("123 456", NumberStringFormat.Format(123456));
		Assert.Equal("1 234 567 890", NumberStringFormat.Format(1234567890));
		Assert.Equal("-123 456", NumberStringFormat.Format(-123456));
	}

	[Fact]
	public void ICMailerOpensEscapedMailto()
	{
		ICMailer.Send("a@b.c", "Hi there", "a+b & c");
		// Spaces become %20 rather than +, and + and & are escaped so they cannot be read as
		// separators.
		Assert.Equal(new[] { "mailto:a@b.c?subject=Hi%20there&body=a%2Bb%20%26%20c" }, Host.OpenedUrls);
	}

	[Fact]
	public void ActiveRecursivelySetsHierarchy()
	{
		GameObject r = Host.New("r"), k = Host.New("k", r), g = Host.New("g", k);
		k.SetActive(false); g.SetActive(false);
		ActiveRecursively a = r.AddComponent<ActiveRecursively>();
		r.SetActive(true);
		a.SetActiveRecursively(true);
		Assert.True(k.activeSelf && g.activeSelf);
		// n is added after the first call and is untouched by SetActiveRecursively(false), but the
		// static Set reaches it.
		GameObject n = Host.New("n", g);
		a.SetActiveRecursively(false);
		Assert.False(r.activeSelf || k.activeSelf || g.activeSelf);
		Assert.True(n.activeSelf);
		ActiveRecursively.Set(r, false);
		Assert.False(n.activeSelf);
		ActiveRecursively.Set(r, true);
		Assert.True(r.activeSelf && k.activeSelf && g.activeSelf && n.activeSelf);
	}

	[Fact]
	public void ExcludeFromPlatformOnlyOnListed()
	{
		Application.platform = RuntimePlatform.Android;
		// Only the object whose list includes the current platform is switched off.
		ExcludeFromPlatform a = Make<ExcludeFromPlatform>(e => e.PlatformsToExclude = new[] { RuntimePlatform.IPhonePlayer, RuntimePlatform.Android });
		ExcludeFromPlatform b = Make<ExcludeFromPlatform>(e => e.PlatformsToExclude = new[] { RuntimePlatform.IPhonePlayer });
		Assert.False(a.gameObject.activeSelf);
		Assert.True(b.gameObject.activeSelf);
	}

	[Fact]
	public void AddCameraToUIManagerAddsOnceAfterStartAndLoads()
	{
		Make<UIManager>();
		// Two AddCameraToUIManager components sit on one camera kept across loads. Each pass
		// checks that the camera is added once, between 0.1 and 0.3 s, in the first scene and
		// again with the loaded scene's new UIManager.
		Camera cam = Make<Camera>(c => { c.gameObject.AddComponent<AddCameraToUIManager>(); c.gameObject.AddComponent<AddCameraToUIManager>(); UnityEngine.Object.DontDestroyOnLoad(c); });
		Host.Scene("L", () => Make<UIManager>());
		for (int i = 0; i < 2; i++)
		{
			Host.Run(0.1f);
			Assert.Empty(UIManager.instance.uiCameras);
			Host.Run(0.2f);
			Assert.Same(cam, Assert.Single(UIManager.instance.uiCameras).camera);
			Application.LoadLevel("L"); Host.Frame();
		}
		Assert.Empty(Host.Errors);
	}
}
