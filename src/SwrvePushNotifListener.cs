/// <summary>
/// Receives Swrve push notification callbacks, both on arrival and when the app is opened from one,
/// and ignores both.
/// </summary>
public class SwrvePushNotifListener : Swrve.ISwrvePushNotificationListener {
	public void OnNotificationReceived(System.Collections.Generic.Dictionary<string, object> notificationJson) {
	}

	public void OnOpenedFromPushNotification(System.Collections.Generic.Dictionary<string, object> notificationJson) {
	}

	private string GetTag() {
		return "[SwrcePushNotifListener] ";
	}
}
