/*
 * Walks a tree lazily, level by level, using a queue. A node that fails the predicate is neither
 * yielded nor expanded, so its whole subtree is skipped.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal static class BreadthFirstTraversal
	{
		internal static IEnumerable<T> TraverseBreadthFirst<T>(
			T initialNode,
			Func<T, IEnumerable<T>> getChildNodes,
			Func<T, bool> traversePredicate)
		{
			var queue = new Queue<T>();
			queue.Enqueue(initialNode);

			while (queue.Count > 0)
			{
				var node = queue.Dequeue();
				if (traversePredicate(node))
				{
					yield return node;

					foreach (var child in getChildNodes(node))
					{
						queue.Enqueue(child);
					}
				}
			}
		}
	}
}
