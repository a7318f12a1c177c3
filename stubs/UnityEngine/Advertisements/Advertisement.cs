// Stand-in for Unity Ads (UnityEngine.Advertisements): every video plays to its end on a later frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public string gamerSid;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool sInitialized;

		public static void Initialize(string gameId, bool testMode) { sInitialized = true; }

		public static bool IsReady(string zone) { return sInitialized; }

		public static void Show(string zone, ShowOptions options)
		{
			Host.Later(() => options?.resultCallback?.Invoke(ShowResult.Finished));
		}

		internal static void HostReset() { sInitialized = false; }
	}
}
