/*
 * Empty common base for notification payload classes.
 */
using System.Runtime.Serialization.Json;

namespace BelraRia.EDiscovery.Common.Processing.Notifications
{
	public abstract class NotificationDataBase : INotificationData
	{
	}
}
