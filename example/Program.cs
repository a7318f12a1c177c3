// The start: does the engine's part for one match (scenes, frames, the player's touches read from
// standard input) and prints each arrow's feedback, each set's outcome and the goals scored.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

Host.Quiet = true;
GameObject particles = Host.New("Particles");
particles.AddComponent<ParticleSystem>();
Host.Prefab(particles);
GameObject voice = Host.New("Voice");
voice.AddComponent<AudioSource>();
Host.Prefab(voice);
// One prefab per ArrowDirection value, built in enum order so that index d matches the direction
// ArrowHandler looks up.
Arrow[] arrows = new Arrow[8];
for (int d = 0; d < 8; d++)
{
	Arrow a = arrows[d] = Host.New("Arrow" + (ArrowDirection)d).AddComponent<Arrow>();
	a.mDirection = (ArrowDirection)d;
	a.mGraphics = a.gameObject.AddComponent<Renderer>();
	a.mGhost = Host.New("Ghost", a.gameObject).AddComponent<Renderer>();
	a.mRotationTransform = Host.New("Rotation", a.gameObject).transform;
	// The spin and vanish effects share the single ParticleSystem on the particles object.
	a.mSpinnParticles = a.mVanishParticles = particles.GetComponent<ParticleSystem>();
	Host.Prefab(a.gameObject);
}

// Set only when the Match scene is built; until then it stays null, which the main loop's
// null-conditional check allows for.
SpriteText text = null;
Host.Scene("Match", () =>
{
	Managers(true);
	GameObject g = Host.New("Game");
	ArrowHandler h = g.AddComponent<ArrowHandler>();
	h.mStart = Point(g); h.mEnd = Point(g); h.mPerfect = Point(g);
	h.mArrowPrefabs = arrows;
	GameLogic l = g.AddComponent<GameLogic>();
	// Two sets of three arrows; after the second set, GameLogic has LoadingController load the
	// Menu scene named in mMenuScene.
	l.mSets = new[] { Set(ArrowDirection.Up, ArrowDirection.Right, ArrowDirection.UpLeft), Set(ArrowDirection.Up, ArrowDirection.Right, ArrowDirection.Left) };
	l.mMenuScene = "Menu";
	g.AddComponent<PowerBar>();
	// The same SpriteText is FeedbackHandler's label and the loop's text, so the loop reads every
	// message FeedbackHandler shows.
	text = g.AddComponent<FeedbackHandler>().mText = g.AddComponent<SpriteText>();
	FootballHandler f = g.AddComponent<FootballHandler>();
	f.mBall = Point(g); f.mStart = Point(g); f.mKickPoint = Point(g); f.mGoalPoint = Point(g); f.mMissPoint = Point(g);
	AvatarHandler av = g.AddComponent<AvatarHandler>();
	av.mAvatar = g.AddComponent<Avatar>();
	av.mAvatar.mFinalPoseGoalNames = new[] { "PoseGoal" };
	av.mAvatar.mFinalPoseFailNames = new[] { "PoseFail" };
	av.mRenderer = g.AddComponent<Renderer>();
	g.SetActive(true);
});
Host.Scene("LoadingScene", () =>
{
	Managers(false);
	Host.New("Loading").AddComponent<LoadingController>().gameObject.SetActive(true);
});
Host.Scene("Menu", () =>
{
	Managers(true);
	MenuManager m = Host.New("Menu").AddComponent<MenuManager>();
	m.mDefaultScreen = "Main";
	m.mScreens = new[] { new MenuScreen { screenID = "Main", screenObject = Host.New("Main", m.gameObject) } };
	m.mScreens[0].screenObject.SetActive(false);
	m.gameObject.SetActive(true);
});

Queue<string[]> touches = new Queue<string[]>();
// Each kept line holds a time, an action, and x and y as fractions of the screen; blank lines and
// lines starting with # are skipped.
for (string line; (line = System.Console.ReadLine()) != null;)
	if (line.Trim().Length > 0 && !line.StartsWith("#")) touches.Enqueue(line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries));

Application.LoadLevel("Match");
int set = 1, arrow = 0;
// Ends when the Main menu screen is active or after 600 seconds of game time, whichever comes
// first.
while (!MenuManager.IsScreenActive("Main") && Time.time < 600)
{
	// Sends every touch due before the end of the next frame, taken as 1/30 s plus a small margin
	// for rounding: at Time.time 2.0, a touch stamped 2.033 goes now.
	while (touches.Count > 0 && F(touches.Peek()[0]) <= Time.time + 1 / 30f + 1e-4f)
	{
		string[] t = touches.Dequeue();
		float x = F(t[2]) * Screen.width, y = F(t[3]) * Screen.height;
		if (t[1] == "down") Host.TouchDown(x, y);
		else Host.TouchMove(x, y);
		// An up line first moves the touch to its point, then lifts it there.
		if (t[1] == "up") Host.TouchUp();
	}
	Host.Frame();
	if (string.IsNullOrEmpty(text?.Text)) continue;
	// A set's end is recognised by the localized goal texts; the arrow count then restarts for the
	// next set.
	if (text.Text == NeoLanguageManager.Get("FEEDBACK_GOAL") || text.Text == NeoLanguageManager.Get("FEEDBACK_NO_GOAL"))
	{
		System.Console.WriteLine("Set " + set++ + ": " + text.Text);
		arrow = 0;
	}
	else System.Console.WriteLine("  arrow " + ++arrow + ": " + text.Text);
	// Cleared so that each message prints once and the same text written again still counts as
	// new.
	text.Text = null;
}
System.Console.WriteLine("Goals scored: " + FeedbackHandler.Goals);

// Invariant culture, so a dot is the decimal sign whatever the machine's locale.
static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

static Transform Point(GameObject parent) => Host.New("Point", parent).transform;

static GameDataSet Set(params ArrowDirection[] directions)
{
	GameDataSet s = ScriptableObject.CreateInstance<GameDataSet>();
	s.mDirections = directions;
	return s;
}

// Builds the manager objects each scene here creates; only the loading scene passes false and so
// gets no StartMusic.
void Managers(bool music)
{
	GameObject p = Host.New("PopupManager");
	p.AddComponent<PopupManager>().PopupBackground = Host.New("Background", p);
	p.SetActive(true);
	GameObject s = Host.New("SpinningFootballManager");
	s.AddComponent<SpinningFootballManager>().mFootball = Host.New("Football", s);
	s.SetActive(true);
	GameObject e = Host.New("EliasMusicManager");
	LolPool pool = e.AddComponent<LolPool>();
	pool.mObjectTemplate = voice;
	e.AddComponent<EliasMusicManager>().mAudioSourcePool = pool;
	e.SetActive(true);
	if (!music) return;
	StartMusic m = Host.New("StartMusic").AddComponent<StartMusic>();
	m.MusicTrack = new[] { "Music" };
	m.Volume = m.FadeSpeed = m.FadeOutSpeed = 1;
	m.PlayOnAwake = true;
	m.gameObject.SetActive(true);
}
