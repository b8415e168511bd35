// Stand-in for the OneSignal push client: keeps the app id, the opened handler and the in-focus option it
// is given; there is no server and nothing leaves the machine.

public class OSNotificationOpenedResult {
}

public static class OneSignal {
	public delegate void NotificationOpened (OSNotificationOpenedResult result);

	public enum OSInFocusDisplayOption { None, Notification }

	public static OSInFocusDisplayOption inFocusDisplayType;
	public static string appId;
	public static NotificationOpened notificationOpened;

	public static Builder StartInit (string appId) {
		return new Builder { appId = appId };
	}

	public class Builder {
		internal string appId;
		private NotificationOpened opened;

		public Builder HandleNotificationOpened (NotificationOpened handler) {
			opened = handler;
			return this;
		}

		public void EndInit () {
			OneSignal.appId = appId;
			notificationOpened = opened;
		}
	}
}
