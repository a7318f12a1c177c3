// Stand-in for the Prime31 Facebook plugin: FacebookManager, the plugin's events.
using System;

namespace Prime31
{
	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;

		internal static void Fire(bool login, P31Error error)
		{
			if (login && error == null) sessionOpenedEvent?.Invoke();
			else if (login) loginFailedEvent?.Invoke(error);
			else if (error == null) reauthorizationSucceededEvent?.Invoke();
			else reauthorizationFailedEvent?.Invoke(error);
		}

		internal static void Clear()
		{
			sessionOpenedEvent = null;
			loginFailedEvent = null;
			reauthorizationSucceededEvent = null;
			reauthorizationFailedEvent = null;
		}
	}
}
