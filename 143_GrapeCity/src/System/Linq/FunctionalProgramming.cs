/*
 * Lazily yields nodes in breadth-first order from a start node, skipping each node the predicate
 * rejects together with everything beneath it.
 */
using System.Collections.Generic;

namespace System.Linq
{
    internal static class FunctionalProgramming
    {
        internal static IEnumerable<T> TraverseBreadthFirst<T>(T initialNode, Func<T, IEnumerable<T>> getChildNodes, Func<T, bool> traversePredicate)
        {
            var nodesQueue = new Queue<T>();
            nodesQueue.Enqueue(initialNode);

            while (nodesQueue.Count > 0)
            {
                T node = nodesQueue.Dequeue();

                // No visited set is kept, so a node reachable through two parents is yielded
                // twice.
                if (traversePredicate(node))
                {
                    yield return node;

                    foreach (T child in getChildNodes(node))
                        nodesQueue.Enqueue(child);
                }
            }
        }
    }
}
