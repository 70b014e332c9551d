using System.Collections;
using System.Collections.Generic;

namespace System.Linq
{
	internal static class FunctionalProgramming
	{
        /// <summary>
        /// Breadth-first traversal through the tree, using BFS algorithm:        /// http://en.wikipedia.org/wiki/Breadth-first_search
        /// </summary>
        /// <typeparam name="T">Tree nodes type.</typeparam>
        /// <param name="initialNode">Initial node of the tree.</param>
        /// <param name="getChildNodes">Should return sub-nodes for the given node.</param>
        /// <param name="traversePredicate">Is used to determinate if specified node should be returned from IEnumerable.</param>
        /// <returns>IEnumerable of the BFS-traversed nodes.</returns>        
        internal static IEnumerable<T> TraverseBreadthFirst<T>(T initialNode, Func<T, IEnumerable<T>> getChildNodes, Func<T, bool> traversePredicate)
        {
            // Iteration is lazy: nothing is visited until the result is enumerated, and nodes then
            // come out level by level.
            var q = new Queue<T>();
            q.Enqueue(initialNode);
            do { 
                var qElem = q.Dequeue();                
                // The predicate only filters the output; children of a rejected node are still
                // enqueued and visited.
                if (traversePredicate(qElem))
	                yield return qElem;

                // getChildNodes must return a sequence, never null, for every node.
                foreach (var subNode in getChildNodes(qElem))
                    q.Enqueue(subNode); 
            } while (q.Count > 0);
        }
    
	}
}
