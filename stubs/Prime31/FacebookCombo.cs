// Stand-in for the Prime31 Facebook plugin: FacebookCombo, a sign-in that succeeds on a later frame.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class FacebookCombo
	{
		/// <summary>Host side: while set, login and publish-permission requests are refused.</summary>
		public static bool hostRefuses;

		static string sToken;
		internal static List<object> sPermissions = new List<object>();

		public static void init() { }

		public static void login()
		{
			bool refused = hostRefuses;
			Host.Later(() =>
			{
				if (refused)
				{
					FacebookManager.Fire(true, new P31Error("The user refused to log in"));
					return;
				}
				sToken = System.Guid.NewGuid().ToString("N");
				sPermissions = new List<object> { "basic_info" };
				FacebookManager.Fire(true, null);
			});
		}

		public static void logout()
		{
			sToken = null;
			sPermissions = new List<object>();
		}

		public static bool isSessionValid() { return sToken != null; }

		public static string getAccessToken() { return sToken ?? string.Empty; }

		public static void loginWithPublishPermissions(string[] permissions)
		{
			P31Error error = !isSessionValid() ? new P31Error("No open session")
				: hostRefuses ? new P31Error("The user refused the permissions") : null;
			Host.Later(() =>
			{
				if (error == null) sPermissions.AddRange(permissions);
				FacebookManager.Fire(false, error);
			});
		}

		/// <summary>Host side: closes the session and clears every event and setting.</summary>
		internal static void HostReset()
		{
			logout();
			hostRefuses = false;
			FacebookManager.Clear();
		}
	}
}
