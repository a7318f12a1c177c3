// Stand-in for the Prime31 Facebook plugin: FacebookAndroid, the Android side of the one session.
using System.Collections.Generic;

namespace Prime31
{
	public enum FacebookSessionLoginBehavior { SSO_ONLY }

	public static class FacebookAndroid
	{
		public static void setSessionLoginBehavior(FacebookSessionLoginBehavior behavior) { }

		public static bool isSessionValid() { return FacebookCombo.isSessionValid(); }

		public static List<object> getSessionPermissions() { return new List<object>(FacebookCombo.sPermissions); }
	}
}
