/*
 * Gives static Play and Stop calls for a scene's ambience sound, routed through the most recently
 * awakened instance.
 */
using UnityEngine;

public class AmbiencePlayer : MonoBehaviour
{
	public static void Play()
	{
		if(Local.mSound != null)
			Local.mSound.Play();
	}

	public static void Stop()
	{
		if(Local.mSound != null)
			SoundManager.StopLoop(Local.mSound.mSound);
	}

	public SoundEffect mSound;

	static AmbiencePlayer Local;

	void Awake()
	{
		Local = this;
	}
}
