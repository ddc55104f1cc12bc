// Stands in for the Swrve SDK's in-app messaging types (namespace Swrve.Messaging): the listener interfaces the game
// implements and the message format they receive.
namespace Swrve.Messaging
{
	public interface ISwrveCustomButtonListener
	{
		void OnAction(string customAction);
	}

	public interface ISwrveMessageListener
	{
		void OnShow(SwrveMessageFormat format);
		void OnShowing(SwrveMessageFormat format);
		void OnDismiss(SwrveMessageFormat format);
	}

	public class SwrveMessageFormat
	{
	}
}
