/*
 * Plays matches of the game's arrow-swipe football scene, frame by frame through Host with
 * simulated touches. Build wires the scene for the data sets given. It creates eight arrow
 * prefabs, the arrow handler and game logic, and the power bar, time bar, feedback text, timing
 * cue, swipe trail, football and avatar that the tests read. Swipe waits for an arrow's timer,
 * draws one straight touch and returns the feedback shown. Tests compare that feedback with arrow
 * results, the ball's position and the avatar's pose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static ArrowDirection;

public class MatchTests : GameTest
{
	ArrowHandler mHandler;
	UIProgressBar mPower, mTime;
	SpriteText mText;
	Transform mBall, mGoal, mMiss, mTrail;
	SoundEffect mCue;
	Renderer mPose;
	ParticleSystem mBoom;

	/// <summary>
	/// A data set with the given arrow directions; the non-random tests expect the arrows to appear
	/// in this order.
	/// </summary>
	static GameDataSet Set(bool random, params ArrowDirection[] d)
	{
		GameDataSet s = ScriptableObject.CreateInstance<GameDataSet>();
		s.mDirections = d;
		s.mRandomArrowDispersal = random;
		return s;
	}

	/// <summary>The match scene: one arrow prefab per direction, the handlers and what they show.</summary>
	void Build(params GameDataSet[] sets)
	{
		// Spin and vanish particle prefabs, one pair shared by all eight arrows.
		ParticleSystem Fx(string n) { GameObject g = Host.New(n); ParticleSystem p = g.AddComponent<ParticleSystem>(); Host.Prefab(g); return p; }
		ParticleSystem spin = Fx("Spin"), vanish = Fx("Vanish");
		Arrow[] prefabs = new Arrow[8];
		// Prefab i gets direction value i, and each prefab has graphics, ghost and rotation
		// children.
		for (int i = 0; i < 8; i++)
		{
			GameObject g = Host.New("Arrow" + (ArrowDirection)i);
			Arrow a = prefabs[i] = g.AddComponent<Arrow>();
			a.mDirection = (ArrowDirection)i;
			a.mGraphics = Host.New("Graphics", g).AddComponent<Renderer>();
			a.mGhost = Host.New("Ghost", g).AddComponent<Renderer>();
			a.mRotationTransform = Host.New("Rotation", g).transform;
			a.mSpinnParticles = spin;
			a.mVanishParticles = vanish;
			Host.Prefab(g);
		}
		GameObject m = Host.New("Match");
		// Children of the match object placed at (x, y): arrow Start, End and Perfect at x -4, 4
		// and 0, and ball start, kick, goal and miss points at (0,-3), (0,-2), (0,6) and (8,6).
		Transform T(string n, float x = 0, float y = 0) { Transform t = Host.New(n, m).transform; t.position = new Vector3(x, y, 0); return t; }
		C Add<C>() where C : Component => Host.New(typeof(C).Name, m).AddComponent<C>();
		mHandler = m.AddComponent<ArrowHandler>();
		mHandler.mStart = T("Start", -4);
		mHandler.mEnd = T("End", 4);
		mHandler.mPerfect = T("Perfect");
		mHandler.mArrowPrefabs = prefabs;
		GameLogic logic = m.AddComponent<GameLogic>();
		logic.mSets = sets;
		logic.mMenuScene = "Menu";
		m.AddComponent<PowerBar>().mBar = mPower = Add<UIProgressBar>();
		m.AddComponent<GameplayBackground>().mBar = mTime = Add<UIProgressBar>();
		m.AddComponent<FeedbackHandler>().mText = mText = Add<SpriteText>();
		m.AddComponent<TimingFeedback>().mCue = mCue = Add<SoundEffect>();
		// The cue needs a clip; ResultsRateDirectionAndTiming expects its AudioSource to appear
		// and play only on a perfect hit.
		mCue.mSound = new AudioClip();
		SwipeFeedbackHandler swipe = m.AddComponent<SwipeFeedbackHandler>();
		swipe.mTrail = mTrail = T("Trail");
		swipe.mSpeedBoom = mBoom = Add<ParticleSystem>();
		FootballHandler ball = m.AddComponent<FootballHandler>();
		ball.mBall = mBall = T("Ball");
		ball.mStart = T("BallStart", 0, -3);
		ball.mKickPoint = T("Kick", 0, -2);
		ball.mGoalPoint = mGoal = T("Goal", 0, 6);
		ball.mMissPoint = mMiss = T("Miss", 8, 6);
		ball.mFlightTime = .5f;
		Avatar avatar = m.AddComponent<Avatar>();
		avatar.mFinalPoseGoalNames = new[] { "PoseGoal" };
		avatar.mFinalPoseFailNames = new[] { "PoseFail" };
		AvatarHandler ah = m.AddComponent<AvatarHandler>();
		ah.mAvatar = avatar;
		ah.mRenderer = mPose = Add<Renderer>();
		m.SetActive(true);
	}

	Arrow[] Arrows() => mHandler.GetComponentsInChildren<Arrow>();

	/// <summary>Swipes arrow a when its timer reaches at, turned by turn eighths, len of the screen long; the feedback shown.</summary>
	string Swipe(Arrow a, float at = 1.5f, int turn = 0, float len = .15f, bool flick = false)
	{
		while (a.Timer < at - 1e-3f) Host.Frame();
		// The 1e-3 margin stops waiting a hair below at despite float steps. Direction value plus
		// turn counts eighths of a turn clockwise from straight up: sin gives x and cos gives y,
		// so value 0 moves along +y, value 2 along +x, and turn 4 swipes the opposite way.
		double r = ((int)a.mDirection + turn) * Math.PI / 4;
		// The touch starts at (512, 384) and moves len times 1024 across and 768 up. The default
		// .15 from value 0 ends at (512, 499.2), the trail position
		// FireModeAfterThreeStrongResults checks.
		Host.TouchDown(512, 384);
		Host.Frame();
		Host.TouchMove(512 + (float)Math.Sin(r) * len * 1024, 384 + (float)Math.Cos(r) * len * 768);
		// A flick lifts the finger in the same frame as the move.
		if (!flick) Host.Frame();
		Host.TouchUp();
		// Gives the feedback text time to update before it is read.
		Host.Run(.3f);
		return mText.Text;
	}

	[Fact]
	public void SwipedSetScoresThenUntouchedSetMisses()
	{
		bool menu = false;
		Host.Scene("LoadingScene", () => menu = true);
		// Two sets: five arrows all swiped perfectly, the first as a flick, then two arrows left
		// untouched.
		Build(Set(false, Up, UpRight, Right, DownLeft, Left), Set(false, Down, UpLeft));
		Host.Frame();
		Arrow[] first = Arrows();
		Assert.Equal(5, first.Length);
		foreach (Arrow a in first) Assert.Equal("Perfect!", Swipe(a, flick: a == first[0]));
		Assert.All(first, a => Assert.Equal(1, a.Result, 2));
		Assert.All(first, a => Assert.False(float.IsNaN(a.mRotationTransform.rotation.w)));
		// The time bar is expected to fill linearly over 13 seconds.
		Assert.Equal(Time.time / 13, mTime.Value, 3);
		// Around 13.7 s the first set is scored: full power, the goal pose and the ball at the
		// goal point. By 14.1 s the goal counts, power is back to 0 and the second set is out in
		// order.
		Host.Run(13.7f - Time.time);
		Assert.True(mPower.Value >= 1);
		Assert.Equal("PoseGoal", mPose.material.mainTexture.name);
		Assert.Equal(mGoal.position, mBall.position);
		Host.Run(14.1f - Time.time);
		Assert.Equal(1, FeedbackHandler.Goals);
		Assert.Equal("Goal!", mText.Text);
		Assert.Equal(0, mPower.Value);
		Arrow[] second = Arrows();
		Assert.Equal(new[] { Down, UpLeft }, second.Select(a => a.mDirection));

		// Nine seconds with no touch: both arrows score 0 and the ball ends at the miss point. The
		// match then ends by loading LoadingScene, whose registered builder sets menu.
		Host.Run(9);
		Assert.All(second, a => Assert.Equal(0, a.Result));
		Assert.Equal("PoseFail", mPose.material.mainTexture.name);
		Assert.Equal(mMiss.position, mBall.position);
		Assert.Equal(1, FeedbackHandler.Goals);
		Assert.Equal("No goal", mText.Text);
		Assert.True(menu);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Down means values DownRight through DownLeft.
	/// </summary>
	static bool IsDown(ArrowDirection d) => d >= DownRight && d <= DownLeft;

	[Fact]
	public void RandomDispersalSpreadsDownArrows()
	{
		// Seven directions, three of them down.
		GameDataSet set = Set(true, Up, Down, Right, DownLeft, Left, UpLeft, DownRight);
		Build(set);
		Host.Frame();
		// Six dispersals, the first one from Build. Each is recorded in the order its arrows'
		// timers start within 420 frames. It must hold the same directions, end on a non-down
		// arrow and never put two down arrows next to each other.
		for (int n = 0; n < 6; n++)
		{
			if (n > 0) ArrowHandler.CreateNewSet(set);
			Arrow[] all = Arrows();
			List<Arrow> order = new List<Arrow>();
			for (int f = 0; f < 420; f++)
			{
				Host.Frame();
				order.AddRange(all.Where(a => a.Timer > 0 && !order.Contains(a)));
			}
			ArrowDirection[] d = order.Select(a => a.mDirection).ToArray();
			Assert.Equal(set.mDirections.OrderBy(x => x), d.OrderBy(x => x));
			Assert.False(IsDown(d[^1]));
			for (int i = 1; i < d.Length; i++) Assert.False(IsDown(d[i - 1]) && IsDown(d[i]));
		}
		Assert.Empty(Host.Errors);

		// Sets that are expected to be rejected give no arrows and one error each: all down, then
		// two of four down.
		ArrowHandler.CreateNewSet(Set(true, Down, DownLeft));
		Assert.Empty(Arrows());
		ArrowHandler.CreateNewSet(Set(true, Up, Right, Down, DownRight));
		Assert.Empty(Arrows());
		Assert.Contains("no non-down", Host.Errors[0]);
		Assert.Contains("majority", Host.Errors[1]);
	}

	[Fact]
	public void ResultsRateDirectionAndTiming()
	{
		// Lifetime and dispatch delay of 1.2 set the timing given in the comment below.
		GameDataSet set = Set(false, Up, Right, DownLeft, Left, UpRight);
		set.mArrowLifetime = set.mArrowDispatchDelay = 1.2f;
		Build(set);
		Host.Frame();
		Arrow[] a = Arrows();
		// Perfect time .9, grace period .3: both from this set's lifetime.
		Assert.Equal("Good!", Swipe(a[0], .4f));
		// There is no AudioSource until the first perfect hit plays the cue.
		Assert.Null(mCue.GetComponent<AudioSource>());
		Assert.Equal("Perfect!", Swipe(a[1], 1));
		Assert.True(mCue.GetComponent<AudioSource>().isPlaying);
		// Turn 4 is the opposite direction and len 0 is no movement; both miss.
		Assert.Equal("Miss", Swipe(a[2], .9f, 4));
		Assert.Equal("Good!", Swipe(a[3], .9f, 1));
		Assert.Equal("Miss", Swipe(a[4], .9f, 0, 0));
		// The timing results match 1 − |t − .9| / .9, so .4 gives .44 and 1 gives .89. The
		// one-eighth turn at the perfect time gives cos 45°, about .71.
		double[] want = { .44, .89, 0, .71, 0 };
		for (int i = 0; i < 5; i++) Assert.Equal(want[i], a[i].Result, 2);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FireModeAfterThreeStrongResults()
	{
		Build(Set(false, Up, Right, Left, UpLeft, Down));
		Host.Frame();
		// Two perfect default swipes and then a long .3 one turn fire mode on. The boom particles
		// are expected to play only on the next long swipe, and a swipe one eighth off ends fire
		// mode.
		Arrow[] a = Arrows();
		Swipe(a[0]);
		Assert.Equal(new Vector3(512, 499.2f, 0), mTrail.position);
		Swipe(a[1]);
		Swipe(a[2], 1.5f, 0, .3f);
		Assert.False(mBoom.isPlaying);
		Assert.True(PowerBar.IsFireMode());
		Swipe(a[3], 1.5f, 0, .3f);
		Assert.True(mBoom.isPlaying);
		Swipe(a[4], 1.5f, 1);
		Assert.False(PowerBar.IsFireMode());
		Assert.Empty(Host.Errors);
	}
}
