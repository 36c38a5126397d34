using System.Collections.Concurrent;

namespace BelraRia.EDiscovery.Common.Tools
{
	/// <summary>
	/// Concurrent queue that keeps at most the latest maxCount items; enumerating takes a
	/// snapshot, so it is safe while another thread enqueues.
	/// </summary>
	public class ConcurrentQueueLimited<T> : ConcurrentQueue<T>
	{
		private readonly int maxCount;

		public ConcurrentQueueLimited(int maxCount)
		{
			this.maxCount = maxCount;
		}

		/// <summary>
		/// Adds the item and drops the oldest items beyond maxCount.
		/// </summary>
		public new void Enqueue(T item)
		{
			base.Enqueue(item);

			while (Count > maxCount && TryDequeue(out _))
			{
			}
		}
	}
}
