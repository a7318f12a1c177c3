// Stand-in for the Unity engine: the built-in components the scripts use (silent, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object { public Texture mainTexture; }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour { }

	public struct LayerMask { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1, pitch = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying here stays true until Stop even for a clip that does not loop; Unity clears it
		/// once such a clip reaches its end.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		internal List<AnimationEvent> mEvents = new List<AnimationEvent>();
		/// <summary>Settable: host side.</summary>
		public float length { get; set; }
		public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }
	}

	/// <summary>A playing clip advances each frame while its object is active, sends its events as it passes them and stops at its length.</summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationClip> mClips = new Dictionary<string, AnimationClip>();
		AnimationClip mPlaying;
		float mTime;

		public bool isPlaying { get { return mPlaying != null; } }
		public void AddClip(AnimationClip clip, string newName) { mClips[newName] = clip; }
		public void Play(string name)
		{
			if (!mClips.TryGetValue(name, out AnimationClip clip) || clip == mPlaying) return;
			mPlaying = clip;
			mTime = -1e-4f;
		}
		public void Rewind(string name)
		{
			if (mPlaying != null && mClips.TryGetValue(name, out AnimationClip clip) && clip == mPlaying) mTime = -1e-4f;
		}

		internal void Advance(float deltaTime)
		{
			if (mPlaying == null || !enabled) return;
			AnimationClip clip = mPlaying;
			float from = mTime;
			mTime += deltaTime;
			if (mTime >= clip.length) mPlaying = null;
			foreach (AnimationEvent e in clip.mEvents.ToArray())
				if (e.time > from && e.time <= mTime) gameObject.SendMessage(e.functionName);
		}
	}
}
