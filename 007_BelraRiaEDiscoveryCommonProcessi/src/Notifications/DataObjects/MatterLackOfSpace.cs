namespace BelraRia.EDiscovery.Common.Processing.Notifications.DataObjects
{
	/// <summary>
	/// Payload sent when a matter's storage is short of disk space.
	/// </summary>
	public class MatterLackOfSpace : NotificationDataBase
	{
		public long MatterId { get; set; }
		public string MatterName { get; set; }
		/// <summary>
		/// Warning if required space is close to the actual free space. Not warning if free space is bigger than required space.
		/// </summary>
		public bool IsWarning { get; set; }
	}
}
