/*
 * Converts notification payloads to and from JSON text through the shared serialization helper;
 * deserializing needs the concrete payload type.
 */
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Common.Processing.Notifications
{
	public static class NotificationDataSerializer
	{
		public static string Serialize(this INotificationData data)
		{
			return SerializationHelper.SerializeToJsonString(data);
		}

		public static T Deserialize<T>(string serializedData) where T : INotificationData
		{
			return SerializationHelper.DeserializeFromJsonString<T>(serializedData);
		}
	}
}
