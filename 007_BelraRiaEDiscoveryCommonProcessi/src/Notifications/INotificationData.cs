namespace BelraRia.EDiscovery.Common.Processing.Notifications
{
	/// <summary>
	/// Marks a notification payload that NotificationDataSerializer can write to and read from JSON.
	/// </summary>
	public interface INotificationData
	{
	}
}
