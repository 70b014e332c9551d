/*
 * Walks trees of ITreeNode items. It offers depth-first pre-order, breadth-first level by level, a
 * grouping walk that passes each callback's result down as the parent for the next level, and a
 * depth-first search for the first match. Levels count from 0 at the list passed in.
 */
using System;
using System.Collections.Generic;

using Object = System.Object;

using System.Text.Json;
using System.Text.Json.Serialization;

using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.Chart._ViewUtility;

namespace GrapeCity.DataVisualization.Chart
{

    public class _TreeNodeUtility
    {
        /// <summary>
        /// Pre-order: each node's callback runs before its children are visited one level deeper.
        /// </summary>
        public static void _traverseDFS<T>(List<T> nodes, _TreeNodeTraverseCallback<T> callback, int level = 0) where T : ITreeNode<T>
        {
            foreach (var node in nodes)
            {
                callback(node, level);
                _traverseDFS(node._getChildren(), callback, level + 1);
            }
        }

        public static void _traverseBFS<T>(List<T> nodes, _TreeNodeTraverseCallback<T> callback) where T : ITreeNode<T>
        {
            // The roots are copied into a separate queue, so the caller's list is not consumed.
            var nodesCache = new List<T>();
            foreach (var node in nodes)
            {
                nodesCache.push(node);
            }
            var level = 0;
            while (nodesCache.Count > 0)
            {
                // l is fixed to the queue length at the start of a level, so children pushed
                // during this loop wait for the next pass. For example, 2 roots with 3 children
                // run as level 0 twice, then level 1 three times.
                for (int i = 0, l = nodesCache.Count; i < l; i++)
                {
                    var node = nodesCache.shift();
                    callback(node, level);
                    foreach (var child in node._getChildren())
                    {
                        nodesCache.push(child);
                    }
                }
                level++;
            }
        }

        public static void _traverseGrouping<N, T>(List<T> groups, N node, int level, _TreeNodeGroupingTraverseCallback<N, T> callback) where T : ITreeNode<T>
        {
            foreach (var group in groups)
            {
                // The callback's return value becomes the parent node passed along with this
                // group's children, which builds a parallel tree.
                var childNode = callback(node, group, level);
                _traverseGrouping(group._getChildren(), childNode, level + 1, callback);
            }
        }

        /// <summary>
        /// Returns the first match in pre-order, checking a node before searching its children, or
        /// default(T) when nothing matches.
        /// </summary>
        public static T _find<T>(List<T> nodes, _TreeNodePredicateCallback<T> callback, int level = 0) where T : ITreeNode<T>
        {
            foreach (var node in nodes)
            {
                if (callback(node, level))
                {
                    return node;
                }
                else
                {
                    var result = _TreeNodeUtility._find(node._getChildren(), callback, level + 1);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return default(T);
        }
    }
}
