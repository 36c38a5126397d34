/*
 * Collects single items into batches and hands each batch, as a read-only list, to a bounded
 * BlockingCollection that consumers take whole batches from. A batch moves into the queue when it
 * reaches batchSize, when the periodic timer fires with items pending, or when adding is
 * completed. The timer callback, both add methods and CompleteAdding all run under
 * timerLockObject, and each pushes the timer out by Int32.MaxValue milliseconds while moving a
 * batch so it does not fire mid-push, then restarts it. After CompleteAdding, adds throw and
 * consumers finish once the queue is drained.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;

namespace BelraRia.EDiscovery.Common.Tools
{
    /// <summary>
    /// Organizes BlockingCollection storage with time out and batch size, to minimise
    /// count of add/delete operations of BlockingCollection.
    /// </summary>
    /// <typeparam name="T">The type to store in the collection.</typeparam>
    public class TimeOutCollection<T>
    {
        /// <summary>
        /// One logger name per element type, for example "TimeOutCollection&lt;String&gt;".
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("TimeOutCollection<" + typeof (T).Name + ">");

        /// <summary>
        /// Capacity of the queue counted in batches, not items.
        /// </summary>
        private int boundedCapacity;
        private int batchSize;
        /// <summary>
        /// Timer due time and period in milliseconds.
        /// </summary>
        private long timeOut;

        private CancellationToken cancellationToken;
        private BlockingCollection<ReadOnlyCollection<T>> blockingCollection;
        private Timer timer;
        private object timerLockObject = new object();
        private List<T> items = new List<T>();
        /// <summary>
        /// Handed out by TryConsume when nothing was taken, so callers never get null.
        /// </summary>
        private readonly ReadOnlyCollection<T> emptyCollection = new ReadOnlyCollection<T>(new List<T>());

        public TimeOutCollection (int boundedCapacity, int batchSize, long timeOut, CancellationToken cancellationToken)
        {
            this.boundedCapacity = boundedCapacity;
            this.batchSize = batchSize;
            this.timeOut = timeOut;
            this.cancellationToken = cancellationToken;
            this.blockingCollection = new BlockingCollection<ReadOnlyCollection<T>>(this.boundedCapacity);
            // First firing comes after timeOut milliseconds and then every timeOut milliseconds.
            this.timer = new Timer(this.TimerFires, null, this.timeOut, this.timeOut);
        }

        public bool IsAddingCompleted
        {
            get { return blockingCollection.IsAddingCompleted; }
        }

        /// <summary>
        /// Gives up immediately instead of waiting when another add, the timer or completion holds
        /// the lock.
        /// </summary>
        public bool TryAdd (T item)
        {
            bool result;

            if (!Monitor.TryEnter(this.timerLockObject))
            {
                return false;
            }
            
            try
            {
                if (IsAddingCompleted)
                {
                    throw new System.InvalidOperationException("Addition failed: timeout collection was completed.");
                }
                // The batch is only pushed on the add after it fills: with batchSize 3, the fourth
                // TryAdd pushes the three pending items and keeps the fourth as the start of a new
                // batch.
                if (this.items.Count < this.batchSize)
                {
                    this.items.Add(item);
                    result = true;
                }
                else
                {
                    // Non-blocking push; if the queue is full, the pending batch stays and this
                    // item is not added, so the caller sees false.
                    result = TryAddItems();
                    if (result)
                    {
                        this.items.Add(item);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this.timerLockObject);
            }
            return result;
        }

        public void Add(T item)
        {
            lock (this.timerLockObject)
            {
                if (IsAddingCompleted)
                {
                    throw new System.InvalidOperationException("Addition failed: timeout collection was completed.");
                }
                this.items.Add(item);
                // Unlike TryAdd, a full batch is pushed at once and the push blocks while the
                // queue is full, holding the lock so other adders and the timer wait too.
                if (this.items.Count >= this.batchSize)
                {
                    this.timer.Change(Int32.MaxValue, Int32.MaxValue);
                    AddItemsToBlockingCollection();
                    this.timer.Change(this.timeOut, this.timeOut);
                }
            }
        }

        private void AddItemsToBlockingCollection()
        {
            try
            {
                log.DebugFormat("Add {0} items to blocking collection", items.Count);
                // The current list is published and replaced by a new one before the queue add, so
                // a published batch is never changed by later adds.
                ReadOnlyCollection<T> originals = items.AsReadOnly();
                items = new List<T>();
                // On cancellation the batch has already been detached from items, so its items are
                // not kept in the collection.
                blockingCollection.Add(originals, cancellationToken);
                log.DebugFormat("Added items");
            }
            catch (System.OperationCanceledException)
            {
                log.Info(@"No items added because of cancellation");
            }
        }

        public IEnumerable<ReadOnlyCollection<T>> Consume()
        {
            // Blocks until batches arrive and ends after CompleteAdding once the queue is empty;
            // cancelling the token ends it with OperationCanceledException.
            return blockingCollection.GetConsumingEnumerable(cancellationToken);
        }

        public bool TryConsume(out ReadOnlyCollection<T> consumedItems, int timeout)
        {
            // Waits up to timeout milliseconds; cancellation throws rather than returning false.
            bool result = blockingCollection.TryTake(out consumedItems, timeout, cancellationToken);

            consumedItems = result ? consumedItems : emptyCollection;

            return result;
        }

        ///<summary>
        /// Tries to add existing items to BlockingCollection 
        /// without exceptions when queue is full.
        ///</summary>
        public bool TryAddItems()
        {
            var itemsList = items.AsReadOnly();
            if (blockingCollection.TryAdd(itemsList))
            {
                items = new List<T>();
                return true;
            }
            return false;
        }

        public void CompleteAdding()
        {
            lock (this.timerLockObject)
            {
                if (IsAddingCompleted)
                {
                    return;
                }

                // Flushes remaining items, even an empty list, before closing the queue so nothing
                // pending is lost, then releases the timer; repeated calls do nothing.
                this.timer.Change(Int32.MaxValue, Int32.MaxValue);
                AddItemsToBlockingCollection();
                this.blockingCollection.CompleteAdding();
                this.timer.Dispose();
            }
        }

        private void TimerFires(object o)
        {
            lock (this.timerLockObject)
            {
                // A callback that waited for the lock while adding was completed leaves the
                // released timer alone.
                if (IsAddingCompleted)
                {
                    return;
                }
                this.timer.Change(Int32.MaxValue, Int32.MaxValue);
                // Only non-empty batches are pushed on a timer tick, so idle periods do not queue
                // empty lists.
                if (items.Any())
                {
                    AddItemsToBlockingCollection();
                }
                this.timer.Change(this.timeOut, this.timeOut);
            }
        }

        public QueueItemsCounter ItemsCount
        {
            get
            {
                int allItemsCount = this.items.Count;

                // Counts the queued batches plus the one being filled, each at full size; capacity
                // 4 and batchSize 100 give (4 + 1) * 100 = 500.
                int capacity = (blockingCollection.BoundedCapacity + 1) * this.batchSize;

                // Sums the items in the batches currently queued, on top of the pending items
                // counted above.
                int queueItemsCount = blockingCollection.Sum(ts => ts.Count);

                return new QueueItemsCounter(allItemsCount + queueItemsCount, capacity);
            }
        }
    }
}
