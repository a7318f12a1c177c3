using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects unless muted, and keeps the looping ones so that mute and StopLoop reach them.
/// </summary>
public static class SoundManager
{
	static List<AudioSource> mLoops = new List<AudioSource>();

	public static bool Mute
	{
		get { return PlayerPrefs.GetInt("SoundMute", 0) == 1; }
		set
		{
			PlayerPrefs.SetInt("SoundMute", value ? 1 : 0);
			mLoops.RemoveAll(s => s == null);
			foreach (AudioSource source in mLoops)
			{
				if (value)
					source.Stop();
				else if (!source.isPlaying)
					source.Play();
			}
		}
	}

	public static void Play(AudioSource source, AudioClip clip, bool loop)
	{
		source.clip = clip;
		source.loop = loop;
		mLoops.Remove(source);
		if (loop)
			mLoops.Add(source);
		if (!Mute)
			source.Play();
	}

	public static void StopLoop(AudioClip clip)
	{
		mLoops.RemoveAll(s => s == null);
		foreach (AudioSource source in mLoops)
		{
			if (source.clip == clip)
				source.Stop();
		}
		mLoops.RemoveAll(s => s.clip == clip);
	}
}
