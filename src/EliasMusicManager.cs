/*
 * Keeps one persistent manager that plays looping music tracks by resource name, each on an
 * AudioSource borrowed from a LolPool. Static calls only change a LolMusic record: its target
 * volume, target pitch, speeds or fade-out flag. Update then moves each source toward those
 * targets every frame. Once a faded-out track reaches zero volume, Update stops it, returns its
 * object to the pool and drops the record. A PlayerPrefs setting enables or mutes music through
 * each track's baseVolume, which scales both the volume target and the fade step. Track calls do
 * nothing until the first instance has awakened.
 */
using UnityEngine;

/// <summary>
/// One started track: its resource id, its pooled AudioSource and the targets that Update fades
/// toward.
/// </summary>
public class LolMusic
{
	public string soundID;
	public AudioSource source;
	/// <summary>
	/// 1 when music is enabled and 0 when muted; Update multiplies the volume target and the fade
	/// step by it, so a muted track's volume does not move.
	/// </summary>
	public float baseVolume;
	/// <summary>
	/// When set, Update ignores fadeToVolume and lowers the volume to 0, after which the track is
	/// stopped and removed.
	/// </summary>
	public bool fadeOutAndStop;
	/// <summary>
	/// Target before scaling by baseVolume; MuteMusic copies it straight into the source volume
	/// when music is enabled again.
	/// </summary>
	public float fadeToVolume = 1.0f;
	/// <summary>
	/// Volume units per second; zero or negative falls back to one unit per second, times
	/// baseVolume.
	/// </summary>
	public float fadeVolumeSpeed = 1.0f;
	public float fadeToPitch = 1.0f;
	/// <summary>
	/// Pitch units per second; zero or negative falls back to 1.
	/// </summary>
	public float fadePitchSpeed = 1.0f;
}

public class EliasMusicManager : MonoBehaviour
{
	/// <summary>
	/// Supplies the objects that play music; each must carry an AudioSource or the play calls hand
	/// it back and give up.
	/// </summary>
	public LolPool mAudioSourcePool;
	
	/// <summary>
	/// Every track started and not yet removed, in start order; MusicPlaying returns the first with
	/// a matching id.
	/// </summary>
	LolMusic[] mMusicSources;
	
	static EliasMusicManager Local;

	public static bool MusicEnabled
	{	
		get
		{
			// Defaults to enabled when the key has never been saved.
			return PlayerPrefs.GetInt ("MusicEnabled", 1) > 0;
		}
		set
		{
			PlayerPrefs.SetInt ("MusicEnabled", value ? 1 : 0);
		}
	}

	void Awake()
	{
		// The first instance keeps itself and its pool across scene loads; any later copy destroys
		// its own pool and itself, so only one manager drives the music.
		if (Local == null)
		{
			Local = this;
			mMusicSources = new LolMusic[0];
			DontDestroyOnLoad(Local.gameObject);
			
			Local.mAudioSourcePool.StayAlive();
		}
		else
		{
			mAudioSourcePool.Vanish();
			Destroy (gameObject);
		}
	}
	
	void Start()
	{
		// Stops the pool's ReleaseAll from deactivating sources that are still playing; music
		// sources go back to the pool one at a time through ReleaseObj.
		mAudioSourcePool.resistReleaseAll = true;
	}

	//Just plays the music with the default volume
	public static void PlayMusic(string id)
	{
		if (Local == null)
		{
			return;
		}
	
		// A track already present, even one fading out, is revived instead of duplicated: its
		// fade-out flag is cleared and its targets reset to full volume and normal pitch, reached
		// at one unit per second.
		LolMusic m = MusicPlaying(id);
		if (m != null)
		{
			m.fadeOutAndStop = false;
			m.fadeToVolume = 1;
			m.fadeVolumeSpeed = 1;
			
			m.fadeToPitch = 1;
			m.fadePitchSpeed = 1;
			return;
		}
		
		// The id is a Resources path; an unknown id or a non-audio asset plays nothing.
		AudioClip audioClp = Resources.Load(id) as AudioClip;
		
		if(audioClp == null)
		{
			return;
		}
		
		// A pooled object without an AudioSource is handed back at once.
		GameObject obj = Local.mAudioSourcePool.GetObj();
		AudioSource src = obj.GetComponent<AudioSource>();
		if(src == null)
		{
			Local.mAudioSourcePool.ReleaseObj(obj);
			return;
		}
		
		src.clip = audioClp;
		src.loop = true;
		
		LolMusic track = new LolMusic();
		track.soundID = id;
		track.source = src;
		track.source.volume = 1;
		track.baseVolume = 1;
		
		track.source.pitch = 1;

		track.source.gameObject.SetActive(true);
		
		// With music disabled the track still starts, silently, so that unmuting later makes it
		// audible.
		if(!MusicEnabled)
		{
			track.source.volume = 0;
			track.baseVolume = 0;
		}
		track.source.Play();
		
		// Appending registers the track with Update, which handles all further fading and its
		// eventual release.
		ArrayHelper.AddObjectToArray(track, Local.mMusicSources, out Local.mMusicSources);
	}
	
	//Plays the audio clip with a specific volume and pitch. It's the same as PlayMusic, but with more params :D
	public static void PlayMusicWithVolumeAndPitch(string id, float volume, float pitch)
	{
		if (Local == null)
		{
			return;
		}
		
		LolMusic m = MusicPlaying(id);
		if (m != null)
		{
			m.fadeOutAndStop = false;
			// For an existing track, volume and pitch are set at once and kept as the fade targets.
			m.source.volume = volume * m.baseVolume;
			m.source.pitch = pitch;
			m.fadeToVolume = volume;
			m.fadeToPitch = pitch;
			return;
		}
		
		AudioClip audioClp = Resources.Load(id) as AudioClip;
		
		if(audioClp == null)
		{
			return;
		}

		GameObject obj = Local.mAudioSourcePool.GetObj();
		AudioSource src = obj.GetComponent<AudioSource>();
		if(src == null)
		{
			Local.mAudioSourcePool.ReleaseObj(obj);
			return;
		}
	
		src.clip = audioClp;
		src.loop = true;
		
		LolMusic track = new LolMusic();
		track.soundID = id;
		track.source = src;
		// New tracks start at the requested volume and pitch at once, with no fade in.
		track.source.volume = volume;
		// baseVolume stays 1, so the requested volume lives in the fade target.
		track.baseVolume = 1;
		track.source.pitch = pitch;
		track.fadeToVolume = volume;
		track.fadeToPitch = pitch;

		track.source.gameObject.SetActive(true);
		
		if(!MusicEnabled)
		{
			track.source.volume = 0;
			track.baseVolume = 0;
		}
		track.source.Play();
		
		ArrayHelper.AddObjectToArray(track, Local.mMusicSources, out Local.mMusicSources);
	}
	
	//Plays the song with a 0 volume, and once it's playing it fades it to a given volume at a speed.
	public static void FadeInMusic(string id, float tovolume, float fadespeed)
	{
		if (Local == null)
		{
			return;
		}
		
		// An existing track keeps its current volume and pitch and only gets a new target and
		// speed, so it fades from wherever it is.
		LolMusic m = MusicPlaying(id);
		if (m != null)
		{
			m.fadeOutAndStop = false;
			m.fadeToVolume = tovolume;
			m.fadeVolumeSpeed = fadespeed;
			return;
		}
		
		AudioClip audioClp = Resources.Load(id) as AudioClip;
		
		if(audioClp == null)
		{
			return;
		}

		GameObject obj = Local.mAudioSourcePool.GetObj();
		AudioSource src = obj.GetComponent<AudioSource>();
		if(src == null)
		{
			Local.mAudioSourcePool.ReleaseObj(obj);
			return;
		}
	
		src.clip = audioClp;
		src.loop = true;
		
		LolMusic track = new LolMusic();
		track.soundID = id;
		track.source = src;
		// Starting at 0 makes Update raise the volume toward tovolume; e.g. tovolume 0.8 with
		// fadespeed 0.4 takes two seconds.
		track.source.volume = 0;
		track.baseVolume = 1;
		track.source.pitch = 1;
		track.fadeToVolume = tovolume;
		track.fadeVolumeSpeed = fadespeed;
		track.fadeToPitch = 1;

		track.source.gameObject.SetActive(true);
		
		if(!MusicEnabled)
		{
			track.source.volume = 0;
			track.baseVolume = 0;
		}
		track.source.Play();
		
		ArrayHelper.AddObjectToArray(track, Local.mMusicSources, out Local.mMusicSources);
	}
	
	//Plays the audio clip, and makes fadeOut to all the currently playing songs
	public static void PlayMusicAndFadeOutOthers(string id)
	{
		// Order matters: FadeOutAllMusic flags every track, including one with this id, and
		// PlayMusic then finds that track and clears its flag, so it keeps playing rather than
		// restarting.
		FadeOutAllMusic();
		PlayMusic(id);
	}
	
	public static void PlayMusicAndFadeOutOthersWithSpeed(string id, float fadespeed)
	{
		FadeOutAllMusicWithSpeed(fadespeed);
		PlayMusic(id);
	}
	
	//Just like the PlayMusicAndFadeOutOthers, but it takes extra params for the volume and the FadeIn speed
	public static void FadeInMusicAndFadeOutOthers(string id, float tovolume, float fadespeed)
	{
		// As above, a track already playing under this id is flagged and then revived by
		// FadeInMusic, so it continues from its current volume.
		FadeOutAllMusic();
		FadeInMusic(id, tovolume, fadespeed);
	}
	
	public static void FadeInMusicAndFadeOutOthersWithSpeed(string id, float tovolume, float fadespeed, float othersfadespeed)
	{
		FadeOutAllMusicWithSpeed(othersfadespeed);
		FadeInMusic(id, tovolume, fadespeed);
	}
	
	//Fades the specified song out and removes it afterwards
	public static void FadeOutMusic(string id)
	{
		if (Local == null)
		{
			return;
		}
		
		// Flags every record with this id; the fade uses the track's existing speed, and Update
		// removes the track at zero volume.
		for(int i = 0; i < Local.mMusicSources.Length; i++)
		{
			if(Local.mMusicSources[i].soundID == id)
			{
				Local.mMusicSources[i].fadeOutAndStop = true;
			}
		}
	}
	
	public static void FadeOutMusicWithSpeed(string id, float fadeSpeed)
	{
		if (Local == null)
		{
			return;
		}
		
		for(int i = 0; i < Local.mMusicSources.Length; i++)
		{
			if(Local.mMusicSources[i].soundID == id)
			{
				Local.mMusicSources[i].fadeOutAndStop = true;
				Local.mMusicSources[i].fadeVolumeSpeed = fadeSpeed;
			}
		}
	}

	//Makes all the music faded out and removed
	public static void FadeOutAllMusic()
	{
		if (Local == null)
		{
			return;
		}
		
		for(int i = 0; i < Local.mMusicSources.Length; i++)
		{
			Local.mMusicSources[i].fadeOutAndStop = true;
		}
	}
	
	//Makes all the music faded out and removed
	public static void FadeOutAllMusicWithSpeed(float fadeSpeed)
	{
		if (Local == null)
		{
			return;
		}
		
		for(int i = 0; i < Local.mMusicSources.Length; i++)
		{
			Local.mMusicSources[i].fadeOutAndStop = true;
			Local.mMusicSources[i].fadeVolumeSpeed = fadeSpeed;
		}
	}

	//Changes the pitch of all the currently playing songs at a given speed
	public static void PitchAllMusic(float pitch, float pitchspeed)
	{
		if (Local == null)
		{
			return;
		}
		
		for(int i = 0; i < Local.mMusicSources.Length; i++)
		{
			Local.mMusicSources[i].fadeToPitch = pitch;
			Local.mMusicSources[i].fadePitchSpeed = pitchspeed;
		}
	}
	
	//Changes the pitch of a song at a givenspeed
	public static void PitchMusic(string id, float pitch, float pitchspeed)
	{
		if (Local == null)
		{
			return;
		}
		
		for(int i = 0; i < Local.mMusicSources.Length; i++)
		{
			if(Local.mMusicSources[i].soundID == id)
			{
				Local.mMusicSources[i].fadeToPitch = pitch;
				Local.mMusicSources[i].fadePitchSpeed = pitchspeed;
			}
		}
	}
	
	//Makes a music fade out and, as soon as it reaches 0, it's removed.
	public static void StopMusic(string id)
	{
		if (Local == null)
		{
			return;
		}
		
		// A speed of 10000 per second gives a step far above full volume at ordinary frame times,
		// e.g. 160 at 0.016 seconds, so the track is normally stopped and removed on the next
		// Update.
		for(int i = 0; i < Local.mMusicSources.Length; i++)
		{
			if(Local.mMusicSources[i].soundID == id)
			{ 
				Local.mMusicSources[i].fadeOutAndStop = true;
				Local.mMusicSources[i].fadeVolumeSpeed = 10000;
			}
		}
	}
	
	public static void StopAllMusic()
	{
		if (Local == null)
		{
			return;
		}
		
		for(int i = 0; i < Local.mMusicSources.Length; i++)
		{ 
			Local.mMusicSources[i].fadeOutAndStop = true;
			Local.mMusicSources[i].fadeVolumeSpeed = 10000;
		}
	}
	
	public static void MuteMusic(bool mute)
	{
		// The setting is saved before the volumes change. Muting zeroes baseVolume and keeps each
		// track's fade target, which unmuting restores.
		MusicEnabled = !mute;
		
		if (Local != null && Local.mMusicSources != null)
		{
			if (MusicEnabled)
			{
				for (int i = 0; i < Local.mMusicSources.Length; i++)
				{
					if (Local.mMusicSources[i] != null)
					{
						// Unmuting sets the volume straight to the target with no fade; a track
						// that was fading out keeps its flag and resumes fading from there.
						Local.mMusicSources[i].baseVolume = 1;
						Local.mMusicSources[i].source.volume = Local.mMusicSources[i].fadeToVolume;
					}
				}
			
			}
			else
			{
				for (int i = 0; i < Local.mMusicSources.Length; i++)
				{
					if (Local.mMusicSources[i] != null)
					{
						Local.mMusicSources[i].source.volume = 0;
						Local.mMusicSources[i].baseVolume = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first record with this id, including one flagged for fade-out, or null when
	/// there is none or no manager yet.
	/// </summary>
	public static LolMusic MusicPlaying(string id)
	{
		if (Local == null)
		{
			return null;
		}
		
		if (Local.mMusicSources != null)
		{
			for (int i = 0; i < Local.mMusicSources.Length; i++)
			{
				if (Local.mMusicSources[i] != null && Local.mMusicSources[i].soundID == id)
				{
					return Local.mMusicSources[i];
				}
			}
		}
		return null;
	}
	
	 /***************************
     *                         *
     *                         *
     *   Music Update Function *************************************************
     *                         *
     *                         *
     **************************/
	void Update()
	{
		// Each frame moves a track's volume by at most speed × baseVolume × deltaTime; e.g.
		// fadeVolumeSpeed 0.5, baseVolume 1 and deltaTime 0.02 give a step of 0.01, so fading out
		// from 1 takes 100 frames, about two seconds.
		int index = 0;
		while(index < mMusicSources.Length)
		{
			bool fromStart = false;
			if(mMusicSources[index] != null)
			{
				if(mMusicSources[index].fadeOutAndStop)
				{
					mMusicSources[index].source.volume = Mathf.MoveTowards(mMusicSources[index].source.volume, 
																		   0, 
																			(mMusicSources[index].fadeVolumeSpeed > 0 ? 
																			 mMusicSources[index].fadeVolumeSpeed * mMusicSources[index].baseVolume :
																			 mMusicSources[index].baseVolume) * Time.deltaTime);
				
					// Once silent, the source is stopped, its object returned to the pool and the
					// record removed; fromStart keeps index in place so that the entry now at this
					// position is checked in the same frame.
					if(mMusicSources[index].source.volume <= 0)
					{
						mMusicSources[index].source.Stop();
						mAudioSourcePool.ReleaseObj(mMusicSources[index].source.gameObject);
						ArrayHelper.RemoveIndexFromArray(index, mMusicSources, out mMusicSources);
						fromStart = true;
					}
				}
				else
				{
					// Fading in moves toward fadeToVolume scaled by baseVolume; with music
					// disabled both the target and the step are 0, so the volume stays at 0.
					if(mMusicSources[index].source.volume != mMusicSources[index].fadeToVolume)
					{
						mMusicSources[index].source.volume = 
							Mathf.MoveTowards(mMusicSources[index].source.volume, 
											  mMusicSources[index].fadeToVolume * mMusicSources[index].baseVolume,
											 (mMusicSources[index].fadeVolumeSpeed > 0 ? 
												mMusicSources[index].fadeVolumeSpeed * mMusicSources[index].baseVolume :
												mMusicSources[index].baseVolume) * Time.deltaTime);
					}
					
					// Pitch is not scaled by baseVolume and falls back to one unit per second when
					// fadePitchSpeed is not positive.
					if(mMusicSources[index].source.pitch != mMusicSources[index].fadeToPitch)
					{
						mMusicSources[index].source.pitch = 
							Mathf.MoveTowards(mMusicSources[index].source.pitch, 
											  mMusicSources[index].fadeToPitch,
											 (mMusicSources[index].fadePitchSpeed > 0 ? 
												mMusicSources[index].fadePitchSpeed :
												1) * Time.deltaTime);
					}
				}
			}
			if(!fromStart)
			{
				index++;
			}
		}
	} //End Music Update Function

}
