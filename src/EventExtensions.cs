/*
 * Calls a parameterless delegate only when it has subscribers, skipping null.
 */
namespace EventExtensions
{
	public delegate void EventDelegate();

	public static class EventExtensions
	{
		public static void Fire(EventDelegate eventDelegate)
		{
			if (eventDelegate != null)
			{
				eventDelegate();
			}
		}
	}
}
