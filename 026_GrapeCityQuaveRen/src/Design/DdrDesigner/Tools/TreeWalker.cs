/*
 * Lazily yields a tree in pre-order: the root first, then each child's subtree, in the order next
 * returns the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal static class TreeWalker
    {
        public static IEnumerable<T> Walk<T>(T root, Func<T, IEnumerable<T>> next)
        {
            var allChildren = next(root).SelectMany(n => Walk(n, next));
            return Enumerable.Repeat(root, 1).Concat(allChildren);
        }
    }
}
