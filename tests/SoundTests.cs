/*
 * Exercises the game's audio through the Host harness: the Elias music manager playing, fading,
 * pitching, stopping and muting tracks on AudioSource objects taken from a LolPool, and the pool
 * itself. It also covers sound effects, ambience and the global SoundManager mute, the starter
 * components, and two toggle buttons. Manager builds a pool whose template is a prefab with an
 * AudioSource, then a manager bound to that pool. Most tests read the pool's children back with On
 * to see which sources the manager took.
 */
using UnityEngine;
using Xunit;
using E = EliasMusicManager;

public class SoundTests : GameTest
{
	// the one blank clip under a second id, for a second track
	const string M = "Music", N = "./Music";

	/// <summary>
	/// Settings are applied before SetActive(true), so they are already in place when the object is
	/// switched on.
	/// </summary>
	static T Make<T>(System.Action<T> set) where T : Component
	{
		GameObject g = Host.New(typeof(T).Name);
		T c = g.AddComponent<T>();
		set(c);
		g.SetActive(true);
		return c;
	}

	static (E, LolPool) Manager()
	{
		// The template is made a prefab before the pool gets it, and one frame lets the pool and
		// manager start; the scene-load check later compares this pair against a second call.
		GameObject t = Host.New("Source");
		t.AddComponent<AudioSource>();
		Host.Prefab(t);
		LolPool p = Make<LolPool>(l => l.mObjectTemplate = t);
		E m = Make<E>(e => e.mAudioSourcePool = p);
		Host.Frame();
		return (m, p);
	}

	/// <summary>
	/// Returns sources in child order, so index 0 is the first source the manager took and index 1
	/// the second.
	/// </summary>
	static AudioSource[] On(LolPool p) { return p.GetComponentsInChildren<AudioSource>(); }

	/// <summary>
	/// Each effect gets its own new blank clip; loop decides whether it is meant to repeat.
	/// </summary>
	static SoundEffect Fx(bool loop = false) { return Make<SoundEffect>(e => { e.mSound = new AudioClip(); e.mLoop = loop; }); }

	[Fact]
	public void MusicPlaysFadesPitchesStopsAndIsKept()
	{
		var (m, p) = Manager();
		E.PlayMusic(M);
		AudioSource a = Assert.Single(On(p));
		Assert.True(a.isPlaying && a.loop && a.volume == 1);
		Assert.Equal(M, a.clip.name);
		// The fade rises at 1 per second toward the 0.5 target, and the other track falls at the
		// same rate. After 0.25 s the old source is at 1 - 0.25 = 0.75 and the new one at 0.25.
		// One more second caps the new one at 0.5 and takes the old one to zero, after which it is
		// stopped and its object switched off.
		E.FadeInMusicAndFadeOutOthers(N, .5f, 1);
		AudioSource b = On(p)[1];
		Host.Frame(.25f);
		Assert.Equal(.75f, a.volume, 3);
		Assert.Equal(.25f, b.volume, 3);
		Host.Frame(1);
		Assert.Equal(.5f, b.volume, 3);
		Assert.False(a.isPlaying || a.gameObject.activeSelf);
		// Playing M again reuses the released first source instead of adding one, so it is back at
		// index 0.
		E.PlayMusic(M);
		Assert.Same(a, On(p)[0]);
		// Pitch moves like volume, from 1 toward 2 at 1 per second, so it reaches 1.5 after half a
		// second; only the named track's source changes.
		E.PitchMusic(N, 2, 1);
		Host.Frame(.5f);
		Assert.Equal(1.5f, b.pitch, 3);
		Assert.Equal(1, a.pitch);
		E.StopMusic(N);
		Host.Frame();
		Assert.False(b.isPlaying || b.gameObject.activeSelf);

		// After a scene load the first manager, pool and playing source must survive. A second
		// pair built there is destroyed, which Unity's == reports as null, so only one manager
		// exists.
		Host.Scene("Next", () => { });
		Application.LoadLevel("Next");
		Host.Frame();
		var (m2, p2) = Manager();
		Assert.True(m2 == null && p2 == null && m != null && a != null);
		Assert.True(a.isPlaying);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MuteSilencesRestoresAndIsKept()
	{
		LolPool p = Manager().Item2;
		E.PlayMusic(M);
		// Muting before N starts and M is replayed: both sources must still come up at volume 0,
		// and the choice is stored as MusicEnabled 0.
		E.MuteMusic(true);
		E.FadeInMusic(N, 1, 1);
		E.PlayMusic(M);
		Host.Run(1);
		AudioSource[] on = On(p);
		Assert.Equal(2, on.Length);
		Assert.True(on[1].isPlaying);
		Assert.True(on[0].volume == 0 && on[1].volume == 0);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled"));
		// Unmuting restores full volume at once, without any frame running in between.
		E.MuteMusic(false);
		Assert.True(on[0].volume == 1 && on[1].volume == 1);
		Assert.Equal(1, PlayerPrefs.GetInt("MusicEnabled"));
		Assert.Empty(Host.Errors);
	}

	static StartTeamMusic.TeamMusic Track(Team t, float v, bool awake)
	{
		// Each entry plays clip M at fade speed 9, and half a second of running is enough for the
		// volumes checked here to settle.
		return new StartTeamMusic.TeamMusic { SelectedTeam = t, MusicTrack = M, Volume = v, FadeSpeed = 9, PlayOnAwake = awake };
	}

	static void Teams(params StartTeamMusic.TeamMusic[] t)
	{
		// The default entry is TeamB at 0.3 and never plays on awake; each call builds a new
		// starter.
		Make<StartTeamMusic>(x => { x.DefaultMusicTrack = Track(Team.TeamB, .3f, false); x.TeamMusicTracks = t; });
		Host.Run(.5f);
	}

	[Fact]
	public void StartersPlayTheirTrackOnce()
	{
		LolPool p = Manager().Item2;
		StartMusic s = Make<StartMusic>(x => { x.MusicTrack = new[] { M }; x.Volume = .5f; x.FadeSpeed = 9; x.PlayOnAwake = true; });
		Host.Run(.5f);
		AudioSource a = Assert.Single(On(p));
		Assert.Equal(.5f, a.volume);
		// A starter plays only once, so raising Volume and calling PlayMusic again leaves the
		// source at 0.5.
		s.Volume = 1;
		s.PlayMusic();
		Host.Run(.5f);
		Assert.Equal(.5f, a.volume);
		// The expected 0.3 is the default entry's volume, not either listed one's; the next call,
		// whose only entry is TeamA playing on awake, expects 0.7.
		Teams(Track(Team.TeamA, .7f, false), Track(Team.TeamB, .9f, true));
		Assert.Equal(.3f, a.volume);
		Teams(Track(Team.TeamA, .7f, true));
		Assert.Equal(.7f, a.volume);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PoolGrowsShrinksAndReleasesAll()
	{
		GameObject t = Host.New("T");
		Host.Prefab(t);
		// The pool starts with two objects cloned from the template; a third GetObj grows it to
		// three children.
		LolPool p = Make<LolPool>(l => { l.mObjectTemplate = t; l.defaultAmount = 2; });
		Host.Frame();
		GameObject a = p.GetObj(), b = p.GetObj(), c = p.GetObj();
		Assert.Equal(3, p.transform.childCount);
		// Releasing the object beyond the default amount destroys it by the next frame, shrinking
		// the pool back to two.
		p.ReleaseObj(c);
		Host.Frame();
		Assert.True(c == null);
		Assert.Equal(2, p.transform.childCount);
		// ReleaseAll hands the same objects back in their first order.
		p.ReleaseAll();
		Assert.Same(a, p.GetObj());
		Assert.Same(b, p.GetObj());
		// With resistReleaseAll set, ReleaseAll keeps both objects taken, so the next GetObj must
		// make a third.
		p.resistReleaseAll = true;
		p.ReleaseAll();
		p.GetObj();
		Assert.Equal(3, p.transform.childCount);
	}

	[Fact]
	public void EffectsAmbienceAndArray()
	{
		SoundEffect e = Fx(), l = Fx(true);
		Make<AmbiencePlayer>(x => x.mSound = l);
		SFXArray x = Make<SFXArray>(s => s.mSFXs = new[] { null, e });
		// Index 0 holds null, and 2 and -1 are out of range, so none of these plays anything and e
		// gets no AudioSource.
		x.PlaySFX(0);
		x.PlaySFX(2);
		x.PlaySFX(-1);
		Assert.Null(e.GetComponent<AudioSource>());
		x.PlaySFX(1);
		AudioSource es = e.GetComponent<AudioSource>();
		Assert.True(es.isPlaying && es.clip == e.mSound);
		AmbiencePlayer.Play();
		AudioSource ls = l.GetComponent<AudioSource>();
		Assert.True(ls.isPlaying && ls.loop);
		// The global mute stops the looping ambience, and an effect played while muted does not
		// start.
		SoundManager.Mute = true;
		Assert.False(ls.isPlaying);
		es.Stop();
		e.Play();
		Assert.False(es.isPlaying);
		// Unmuting resumes the ambience only while it is meant to play; after AmbiencePlayer.Stop,
		// a mute and unmute cycle leaves it silent.
		SoundManager.Mute = false;
		Assert.True(ls.isPlaying);
		AmbiencePlayer.Stop();
		Assert.False(ls.isPlaying);
		SoundManager.Mute = true;
		SoundManager.Mute = false;
		Assert.False(ls.isPlaying);
		Assert.Empty(Host.Errors);
	}

	static T Button<T>(GameObject x, System.Action<T> set) where T : ButtonAction
	{
		// x is switched on first, so the later assertions show the button itself switching it off
		// at start.
		x.SetActive(true);
		T b = Make<T>(c => { c.gameObject.AddComponent<UIButton>(); set(c); });
		Host.Frame();
		return b;
	}

	[Fact]
	public void ToggleSoundMutesMusicAndSound()
	{
		LolPool p = Manager().Item2;
		E.PlayMusic(M);
		AudioSource a = On(p)[0];
		GameObject x = Host.New("XXX");
		SoundEffect on = Fx();
		ButtonToggleSound b = Button<ButtonToggleSound>(x, c => { c.XXX = x; c.mON = on; });
		Assert.False(x.activeSelf);
		// The first press mutes music and sound together: x is shown, the music source drops to 0
		// and mON does not play.
		Press(b.mButton);
		Host.Frame();
		Assert.True(SoundManager.Mute && x.activeSelf && a.volume == 0);
		Assert.Null(on.GetComponent<AudioSource>());
		// The second press reverses all three, and mON then plays.
		Press(b.mButton);
		Host.Frame();
		Assert.False(SoundManager.Mute || x.activeSelf || a.volume != 1);
		Assert.True(on.GetComponent<AudioSource>().isPlaying);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The arrow's two particle fields point at separate prefab objects, not at children of the
	/// arrow.
	/// </summary>
	static Arrow Prefab()
	{
		ParticleSystem Part() { GameObject g = Host.New("P"); Host.Prefab(g); return g.AddComponent<ParticleSystem>(); }
		GameObject g = Host.New("Arrow");
		Arrow a = g.AddComponent<Arrow>();
		a.mSpinnParticles = Part();
		a.mVanishParticles = Part();
		Host.Prefab(g);
		return a;
	}

	[Fact]
	public void ToggleQualityAndArrowEffects()
	{
		Arrow prefab = Prefab();
		GameObject x = Host.New("XXX");
		SoundEffect lo = Fx(), hi = Fx();
		ButtonToggleResolutionQuality b = Button<ButtonToggleResolutionQuality>(x, c => { c.XXX = x; c.mLOW = lo; c.mHIGH = hi; });
		Assert.False(x.activeSelf);
		// This arrow is made before any press, at the starting quality; it is expected to own its
		// particle objects as children.
		Arrow high = (Arrow)Object.Instantiate(prefab);
		Press(b.mButton);
		Host.Frame();
		// The first press switches to low: ResolutionQuality becomes 0, x is shown and mLOW plays.
		Assert.Equal(0, PlayerPrefs.GetInt("ResolutionQuality"));
		Assert.True(x.activeSelf && lo.GetComponent<AudioSource>().isPlaying);
		Assert.Null(hi.GetComponent<AudioSource>());
		// An arrow made at low quality keeps the prefab references and gets no children.
		Arrow low = (Arrow)Object.Instantiate(prefab);
		Assert.True(low.mSpinnParticles == prefab.mSpinnParticles && low.mVanishParticles == prefab.mVanishParticles);
		Assert.Equal(0, low.transform.childCount);
		Assert.True(high.mSpinnParticles.transform.parent == high.transform && high.mVanishParticles.transform.parent == high.transform);
		// The second press returns ResolutionQuality to 1, hides x and plays mHIGH.
		Press(b.mButton);
		Host.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("ResolutionQuality"));
		Assert.True(!x.activeSelf && hi.GetComponent<AudioSource>().isPlaying);
		Assert.Empty(Host.Errors);
	}
}
