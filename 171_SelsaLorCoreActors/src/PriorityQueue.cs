using System;
using System.Collections.Generic;
using System.Linq;

namespace SelsaLor.Core.Actors
{
    /// <summary>
    /// Groups values by priority in a sorted dictionary kept from the highest key down, so scans
    /// take the most urgent work first. Within one priority the order is FIFO unless a value is
    /// enqueued at the front.
    /// </summary>
    internal class PriorityQueue<TValue, TPriority>
        where TValue : class
        where TPriority : IComparable
    {
        readonly SortedDictionary<TPriority, LinkedList<TValue>> _queues = 
            new SortedDictionary<TPriority, LinkedList<TValue>>(Comparer<TPriority>.Create((x, y) => y.CompareTo(x)));

        public void Enqueue (TValue value, TPriority priority, bool atStart = false)
        {
            LinkedList<TValue> queue;
            // Buckets are created on first use and never removed, so an emptied bucket stays and
            // callers check Count.
            if (!_queues.TryGetValue (priority, out queue)) {
                queue = new LinkedList<TValue> ();
                _queues [priority] = queue;
            }
            if (atStart)
                queue.AddFirst (value);
            else
                queue.AddLast (value);
        }

        /// <summary>
        /// Scans buckets from the highest key down to minPriority and removes and returns the first
        /// match, or null when nothing matches.
        /// </summary>
        public TValue Dequeue (TPriority minPriority, Func<TValue, bool> filter = null)
        {
            return _queues
                .Where (p => p.Key.CompareTo (minPriority) >= 0 && p.Value.Count > 0)
                .Select (p => Dequeue (p.Value, filter ?? (value => true)))
                .FirstOrDefault (value => value != null);
        }

        public TValue[] DequeueAll (Func<TValue, bool> filter)
        {
            if (filter == null) {
                throw new ArgumentNullException ("filter");
            }

            var result = new List<TValue> ();
            foreach (var queue in _queues.Values.Where (x => x.Count > 0)) {
                var node = queue.First;
                while (node != null) {
                    if (filter (node.Value)) {
                        // Next is read before Remove, because a removed node is detached and its
                        // Next becomes null.
                        var toRemove = node;
                        node = node.Next;
                        queue.Remove (toRemove);
                        result.Add (toRemove.Value);
                    } else {
                        node = node.Next;
                    }
                }
            }
            return result.ToArray ();
        }

        private static TValue Dequeue (LinkedList<TValue> queue, Func<TValue, bool> filter)
        {
            for (var node = queue.First; node != null; node = node.Next) {
                var value = node.Value;
                if (filter (value)) {
                    queue.Remove (node);
                    return value;
                }
            }
            return default(TValue);
        }

        public TValue Peek ()
        {
            // Ignores any priority limit and returns null when every bucket is empty.
            var queue = _queues.Values.FirstOrDefault (q => q.Count > 0);
            return queue == null ? default(TValue) : queue.First.Value;
        }

        public bool HasValues (TPriority minPriority = default(TPriority)) {
            return _queues.Any ((pair) => pair.Key.CompareTo (minPriority) >= 0 && pair.Value.Count > 0);
        }
    }
}
