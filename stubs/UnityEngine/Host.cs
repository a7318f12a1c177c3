// Stand-in for the Unity engine: the host's side, which Unity itself lacks (building scenes, running
// frames, feeding touches, keys and GUI clicks, registering scenes, resetting between runs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<(string, Action)> mScenes = new List<(string, Action)>();
		internal static bool mFinger;
		internal static Vector2 mFingerPos;
		internal static HashSet<KeyCode> mKeysNext = new HashSet<KeyCode>(), mKeys = new HashSet<KeyCode>();
		internal static HashSet<string> mClicks = new HashSet<string>(), mClicksNext = new HashSet<string>();
		internal static string mTyped;

		/// <summary>Errors logged (Debug.LogError and exceptions thrown in messages).</summary>
		public static List<string> Errors = new List<string>();
		/// <summary>Texts drawn by the last OnGUI pass.</summary>
		public static List<string> Drawn = new List<string>();
		public static List<string> OpenedUrls = new List<string>();
		/// <summary>The one handler of WWW requests that are not file:// URLs.</summary>
		public static Func<string, WWWForm, (string text, string error)> WebHandler;
		/// <summary>When set, Debug.Log and LogWarning print nothing.</summary>
		public static bool Quiet;

		public static void Reset()
		{
			foreach (GameObject go in Engine.Objects)
			{
				go.mGone = go.mDestroyed = true;
				foreach (Component c in go.mComponents) c.mGone = c.mDestroyed = true;
			}
			Engine.Objects.Clear(); Engine.Invokes.Clear(); Engine.Routines.Clear(); Engine.Later.Clear();
			Engine.Dying.Clear(); Engine.Loads.Clear(); Engine.PendingLevel = null;
			mScenes.Clear(); Errors.Clear(); Drawn.Clear(); OpenedUrls.Clear();
			mFinger = false; mFingerPos = Vector2.zero; mKeys.Clear(); mKeysNext.Clear(); mClicks.Clear(); mClicksNext.Clear(); mTyped = null;
			Time.deltaTime = Time.time = 0; Time.frameCount = 0;
			PlayerPrefs.DeleteAll();
			Resources.mCache.Clear();
			Screen.width = 1024; Screen.height = 768;
			Application.Reset();
			GUI.skin = new GUISkin();
			Random.mRandom = new System.Random(1);
			WebHandler = null;
			Advertisements.Advertisement.HostReset();
			Prime31.FacebookCombo.HostReset();
		}

		/// <summary>A new GameObject: inactive without a parent (activate it once built), active under one.</summary>
		public static GameObject New(string name, GameObject parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent == null) go.mActive = false;
			else go.transform.parent = parent.transform;
			return go;
		}

		/// <summary>Marks go and its children as a prefab: out of the scene; Instantiate gives an active copy.</summary>
		public static void Prefab(GameObject go)
		{
			Mark(go);
			go.mActive = true;
			Engine.Refresh(go);
		}

		static void Mark(GameObject go)
		{
			go.mPrefab = true;
			foreach (Transform t in go.transform.mChildren) Mark(t.gameObject);
		}

		public static void Scene(string name, Action build) { mScenes.Add((name, build)); }
		public static void Later(Action action) { Engine.Later.Add(action); }

		public static void TouchDown(float x, float y) { mFinger = true; mFingerPos = new Vector2(x, y); }
		public static void TouchMove(float x, float y) { mFingerPos = new Vector2(x, y); }
		public static void TouchUp() { mFinger = false; }
		public static void PressKey(KeyCode key) { mKeysNext.Add(key); }
		public static void ClickGui(string text) { mClicksNext.Add(text); }
		public static void TypeGui(string text) { mTyped = text; }

		public static void Run(float seconds, float deltaTime = 1 / 30f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += deltaTime) Frame(deltaTime);
		}

		public static void Frame(float deltaTime = 1 / 30f)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			mKeys = mKeysNext; mKeysNext = new HashSet<KeyCode>();
			mClicks = mClicksNext; mClicksNext = new HashSet<string>();

			Action[] later = Engine.Later.ToArray();
			Engine.Later.Clear();
			foreach (Action a in later) Engine.Safe(a);

			foreach (MonoBehaviour b in Engine.Live())
				if (!b.mStarted && b.mOn) { b.mStarted = true; Engine.Send(b, "Start"); }
			// Only Start and Update are sent in this loop; Unity also sends LateUpdate and
			// FixedUpdate, which never go out here.
			foreach (MonoBehaviour b in Engine.Live())
				if (b.mStarted && b.mOn) Engine.Send(b, "Update");

			float now = Time.time + 1e-4f;
			foreach (Engine.Call c in Engine.Invokes.ToArray())
			{
				if (c.mAt > now) continue;
				Engine.Invokes.Remove(c);
				if (!c.mTarget.mDestroyed) Engine.Send(c.mTarget, c.mMethod);
			}
			foreach (Engine.Routine r in Engine.Routines.ToArray())
			{
				if (r.mOwner.mDestroyed || !r.mOwner.gameObject.activeInHierarchy) Engine.Routines.Remove(r);
				else if (r.mFrame < Time.frameCount && r.mAt <= now) Engine.Step(r);
			}
			foreach (AsyncOperation op in Engine.Loads.ToArray()) op.Advance();

			foreach (GameObject go in Engine.Objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.mComponents.ToArray())
						if (c is Animation anim) anim.Advance(deltaTime);

			// Sent every frame here; Unity calls OnDrawGizmos only to draw in the editor, not in a
			// running player.
			foreach (MonoBehaviour b in Engine.Live()) Engine.Send(b, "OnDrawGizmos");
			Drawn.Clear();
			// OnGUI runs once a frame here; Unity calls it once per GUI event, at least a layout
			// and a repaint pass each frame.
			foreach (MonoBehaviour b in Engine.Live()) Engine.Send(b, "OnGUI");
			mTyped = null;

			Engine.Bury();
			if (Engine.PendingLevel != null)
			{
				string level = Engine.PendingLevel;
				Engine.PendingLevel = null;
				Engine.LoadLevel(level);
			}
		}
	}
}
