// Stand-in for the Unity engine: time, input, settings, saved prefs, resources, logging and GUI.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>Settable: host side.</summary>
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static int touchCount { get { return Host.mFinger ? 1 : 0; } }
		public static Touch GetTouch(int index) { return new Touch { position = Host.mFingerPos }; }
		public static Vector3 mousePosition { get { return Host.mFingerPos; } }
		public static bool GetKeyDown(KeyCode key) { return Host.mKeys.Contains(key); }
	}

	public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, French, Spanish }

	public class AsyncOperation
	{
		string mLevel;
		internal AsyncOperation(string level) { mLevel = level; }
		public float progress { get; private set; }
		public bool isDone { get; private set; }
		internal void Advance()
		{
			if (progress < 0.9f) { progress = Math.Min(0.9f, progress + 0.3f); return; }
			isDone = true;
			Engine.Loads.Remove(this);
			Engine.PendingLevel = mLevel;
		}
	}

	/// <summary>Settings are settable: host side.</summary>
	public static class Application
	{
		public static RuntimePlatform platform { get; set; }
		public static string dataPath { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		internal static void Reset()
		{
			platform = RuntimePlatform.LinuxPlayer;
			// Here this is the program's own folder; in Unity it points at the player's data
			// folder.
			dataPath = AppContext.BaseDirectory.TrimEnd('/');
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			systemLanguage = SystemLanguage.English;
		}
		static Application() { Reset(); }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); Host.OpenedUrls.Add(url); }
		public static void LoadLevel(string name) { Engine.PendingLevel = name; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation(name);
			Engine.Loads.Add(op);
			return op;
		}
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> mPrefs = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { return mPrefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return mPrefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return mPrefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { mPrefs[key] = value; }
		public static void SetFloat(string key, float value) { mPrefs[key] = value; }
		public static void SetString(string key, string value) { mPrefs[key] = value; }
		public static bool HasKey(string key) { return mPrefs.ContainsKey(key); }
		public static void DeleteAll() { mPrefs.Clear(); }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public class AudioClip : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }

	/// <summary>Loads from the Resources folder beside the program.</summary>
	public static class Resources
	{
		internal static Dictionary<string, Object> mCache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (mCache.TryGetValue(path, out Object found)) return found;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			Object asset = null;
			foreach (string ext in new[] { ".txt", ".bytes", ".wav", ".ogg", ".png", ".jpg" })
			{
				if (!File.Exists(file + ext)) continue;
				if (ext == ".txt" || ext == ".bytes") asset = new TextAsset { bytes = File.ReadAllBytes(file + ext) };
				else if (ext == ".wav" || ext == ".ogg") asset = new AudioClip();
				else asset = new Texture2D();
				asset.name = Path.GetFileName(path);
				break;
			}
			return mCache[path] = asset;
		}

		/// <summary>
		/// Frees nothing here: loaded assets stay in the cache until Host.Reset.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		public static void Log(object message) { if (!Host.Quiet) Console.WriteLine(message); }
		public static void LogWarning(object message) { if (!Host.Quiet) Console.WriteLine("Warning: " + message); }
		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
			Host.Errors.Add(message?.ToString());
		}
	}

	public class WaitForSeconds
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public enum TextAnchor { UpperLeft }
	public class GUIStyle { public bool wordWrap; public TextAnchor alignment; }
	public class GUISkin { public GUIStyle box = new GUIStyle(); }

	/// <summary>Draws nothing: what a pass draws is kept for the host, and a button is true after the host clicked its text.</summary>
	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static bool Button(Rect position, string text) { Host.Drawn.Add(text); return Host.mClicks.Contains(text); }
		public static void Box(Rect position, string text) { Host.Drawn.Add(text); }
		public static string TextField(Rect position, string text)
		{
			if (Host.mTyped != null) text = Host.mTyped;
			Host.Drawn.Add(text);
			return text;
		}
	}
}
