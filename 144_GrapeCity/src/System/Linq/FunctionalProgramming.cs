/*
 * Provides a lazy breadth-first walk that yields nodes level by level, starting from one node.
 */
using System.Collections.Generic;

namespace System.Linq
{
    internal static class FunctionalProgramming
    {
        internal static IEnumerable<T> TraverseBreadthFirst<T>(T initialNode, Func<T, IEnumerable<T>> getChildNodes, Func<T, bool> traversePredicate)
        {
            var queue = new Queue<T>();
            queue.Enqueue(initialNode);
            while (queue.Count > 0) {
                var currentNode = queue.Dequeue();
                // A node failing the predicate is neither yielded nor expanded, which prunes its
                // subtree; no visited set is kept, so a node reachable twice is visited twice.
                if (traversePredicate(currentNode)) {
                    yield return currentNode;
                    foreach (var childNode in getChildNodes(currentNode)) {
                        queue.Enqueue(childNode);
                    }
                }
            }
        }
    }
}
