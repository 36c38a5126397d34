namespace BelraRia.EDiscovery.Common.Processing.Notifications.DataObjects
{
	/// <summary>
	/// Payload sent when a processing node is short of disk space, identified by service id and
	/// machine name.
	/// </summary>
	public class NodeLackOfSpace : NotificationDataBase
	{
		public long ProcessingServiceId { get; set; }
		public string MachineName { get; set; }
		/// <summary>
		/// Warning if required space is close to the actual free space. Not warning if free space is bigger than required space.
		/// </summary>
		public bool IsWarning { get; set; }
	}
}
