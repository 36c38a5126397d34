/*
 * Pairs an item count with a capacity; both are set only in the constructor and are read-only
 * outside the class.
 */
using System.Collections.Concurrent;

namespace BelraRia.EDiscovery.Common.Tools
{
	public class QueueItemsCounter
	{
		public int ItemsCount { get; private set; }
		public int Capacity { get; private set; }

		public QueueItemsCounter(int itemsCounter, int capacity)
		{
			this.ItemsCount = itemsCounter;
			this.Capacity = capacity;
		}
	}
}
