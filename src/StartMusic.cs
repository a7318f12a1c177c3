/*
 * Fades in one randomly chosen listed track and fades out other music, at most once, optionally
 * 0.1 seconds after Awake.
 */
using UnityEngine;

public class StartMusic : MonoBehaviour 
{
	public string[] MusicTrack;
	public float Volume;
	public float FadeSpeed;
	public float FadeOutSpeed;
	public bool PlayOnAwake;
	
	private bool mStarted;
	
	void Awake()
	{
		if(PlayOnAwake)
		{
			Invoke("PlayMusic", 0.1f);
		}
	}
	
	public void PlayMusic()
	{
		if(!mStarted)
		{
			EliasMusicManager.FadeInMusicAndFadeOutOthersWithSpeed(MusicTrack[Random.Range(0, MusicTrack.Length)], Volume, FadeSpeed, FadeOutSpeed);
			mStarted = true;
		}
	}
}
