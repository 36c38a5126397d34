/*
 * String keys naming each notification kind; each key equals the name of its payload class.
 */
namespace BelraRia.EDiscovery.Common.Processing.Notifications
{
	public static class NotificationTypes
	{
		public static readonly string MatterLackOfSpace = "MatterLackOfSpace";
		public static readonly string NodeLackOfSpace = "NodeLackOfSpace";
		public static readonly string MatterSharedLocationUnavailable = "MatterSharedLocationUnavailable";
	}
}
