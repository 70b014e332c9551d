/*
 * Stores values in per-priority linked lists held in a SortedDictionary, so every scan runs from
 * the lowest priority key upward and, within one priority, from the front of its list. Enqueue
 * adds at either end of a list; Dequeue, DequeueAll, Peek and HasValues read or remove across the
 * lists, and lists left empty stay in the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelsaLor.Core.Actors
{
    internal class PriorityQueue<TValue, TPriority> 
        where TValue : class 
        where TPriority : IComparable
    {
        private readonly SortedDictionary<TPriority, LinkedList<TValue>> _queues =
            new SortedDictionary<TPriority, LinkedList<TValue>>();

        /// <summary>
        /// A list is created the first time a priority is seen; atStart puts the value ahead of
        /// everything already waiting at that priority.
        /// </summary>
        public void Enqueue(TValue value, TPriority priority, bool atStart = false)
        {
            LinkedList<TValue> queue;

            if (!_queues.TryGetValue(priority, out queue))
            {
                queue = new LinkedList<TValue>();
                _queues[priority] = queue;
            }
            if (atStart)
            {
                queue.AddFirst(value);
            }
            else
            {
                queue.AddLast(value);
            }
        }

        public TValue Dequeue(TPriority minPriority, Func<TValue, bool> filter = null)
        {
            // Lists are visited lazily in ascending key order, so FirstOrDefault stops at the
            // first list that yields a match and at most one value is removed. With keys Low and
            // High and minPriority Low, Low's list is tried before High's. A null filter accepts
            // any value.
            return _queues
                       .Where(p => p.Key.CompareTo(minPriority) >= 0 && p.Value.Count > 0)
                       .Select(
                           p =>
                           (filter != null)
                               ? Dequeue(p.Value, filter)
                               : Dequeue(p.Value, _ => true)
                           )
                       .FirstOrDefault(value => value != null);
        }

        /// <summary>
        /// Removes every matching value from all lists, in ascending priority and then list order;
        /// the next node is read before removal so the walk can continue.
        /// </summary>
        public TValue[] DequeueAll(Func<TValue, bool> filter)
        {
            if (filter == null)
                throw new ArgumentNullException("filter");
            List<TValue> found = new List<TValue>();
            foreach (var queue in _queues.Values.Where(x => x.Count > 0))
            {
                var node = queue.First;
                while (node != null)
                {
                    if (filter(node.Value))
                    {
                        var toRemove = node;
                        node = node.Next;
                        queue.Remove(toRemove);
                        found.Add(toRemove.Value);
                    }
                    else
                    {
                        node = node.Next;
                    }
                }
            }

            return found.ToArray();
        }

        public TValue Peek()
        {
            // Ignores any minimum priority and returns null when every list is empty.
            var notEmptyQueue = _queues.Values.FirstOrDefault(q => q.Count > 0);
            return notEmptyQueue == null ? null : notEmptyQueue.First.Value;
        }

        /// <summary>
        /// With the default argument and an enum such as WorkPriority, the minimum is the zero
        /// value, so any non-empty list counts.
        /// </summary>
        public bool HasValues(TPriority minPriority = default(TPriority))
        {
            return _queues.Any(pair => pair.Key.CompareTo(minPriority) >= 0 && pair.Value.Count > 0);
        }

        private static TValue Dequeue(LinkedList<TValue> queue, Func<TValue, bool> filter)
        {
            for (var node = queue.First; node != null; node = node.Next)
            {
                if (filter(node.Value))
                {
                    queue.Remove(node);
                    return node.Value;
                }
            }
            return null;
        }
    }
}
