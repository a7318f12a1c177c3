using UnityEngine;

/// <summary>
/// A sound played through SoundManager on an AudioSource of this object.
/// </summary>
public class SoundEffect : MonoBehaviour
{
	public AudioClip mSound;
	public bool mLoop;

	public void Play()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source == null)
			source = gameObject.AddComponent<AudioSource>();
		SoundManager.Play(source, mSound, mLoop);
	}
}
