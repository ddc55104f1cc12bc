/// <summary>
/// Implements Swrve's message listener with empty show, showing and dismiss callbacks, so these
/// events cause nothing.
/// </summary>
public class SwrveEventListener : Swrve.Messaging.ISwrveMessageListener {
    public void OnShow(Swrve.Messaging.SwrveMessageFormat format) {
    }

    public void OnShowing(Swrve.Messaging.SwrveMessageFormat format) {
    }

    public void OnDismiss(Swrve.Messaging.SwrveMessageFormat format) {
    }
}
