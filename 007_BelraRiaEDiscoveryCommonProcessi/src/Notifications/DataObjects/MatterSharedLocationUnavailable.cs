/*
 * Notification payload identifying a matter by id and name.
 */
namespace BelraRia.EDiscovery.Common.Processing.Notifications.DataObjects
{
	public class MatterSharedLocationUnavailable : NotificationDataBase
	{
		public long MatterId { get; set; }
		public string MatterName { get; set; }
	}
}
