/*
 * Resolves scope names and predicates by walking up parent links, and reports how many steps up
 * the match was found. Name matching ignores case using the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing.Preprocessing
{
    internal static class AggregateScopeExt
    {
        /// <summary>
        /// Searches the current scope's chain first (passed as axis 0), then the column scope's
        /// chain (axis 1). A null Column yields default at once, and a makeResult returning null
        /// counts as no match.
        /// </summary>
        public static TR ResolveScope<TR>(this AggregateScope current, string name, Func<AggregateScope, int, int, TR> makeResult) where TR : class
            => new[] {current, current.Column}
                .Select((from, axis) => ResolveScope(from,
                    t => string.Equals(t.Name, name, StringComparison.InvariantCultureIgnoreCase),
                    (scope, steps) => makeResult(scope, steps, axis)))
                .FirstOrDefault(t => t != null);

        public static TR ResolveScope<TR>(this AggregateScope scope, Predicate<AggregateScope> predicate, Func<AggregateScope, int, TR> makeResult)
        {
            var axis = 0;
            // Here "axis" counts steps: 0 for the starting scope, 1 for its parent, and so on.
            for (; scope != null; scope = scope.Parent, ++axis)
                if (predicate(scope))
                    return makeResult(scope, axis);
            return default;
        }

        /// <summary>
        /// Checks each scope's Regions rather than the scope itself, passing both the step count
        /// and the matching region's index.
        /// </summary>
        public static TR ResolveRegionScope<TR>(this AggregateScope scope, string name, Func<AggregateScope, int, int, TR> makeResult)
        {
            var axis = 0;
            while (scope != null)
            {
                var i = scope.Regions.FindIndex(t => string.Equals(t.Name, name, StringComparison.InvariantCultureIgnoreCase));
                if (i >= 0)
                    return makeResult(scope.Regions[i], axis, i);
                scope = scope.Parent;
                ++axis;
            }
            return default;
        }

        /// <summary>
        /// Lazy; yields the scope first, then each parent up to the root.
        /// </summary>
        public static IEnumerable<AggregateScope> SelfAndAncestors(this AggregateScope scope)
        {
            while (scope != null)
            {
                yield return scope;
                scope = scope.Parent;
            }
        }
    }
}
