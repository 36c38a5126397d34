/*
 * Numeric severity levels for notifications, rising from information to error.
 */
namespace BelraRia.EDiscovery.Common.Processing.Notifications
{
	public static class NotificationSeverities
	{
		public static readonly int Information = 1;
		public static readonly int Warning = 2;
		public static readonly int Error = 3;
	}
}
