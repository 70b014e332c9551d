/*
 * Builds a tree of named aggregate scopes. Each scope links to a Parent and may link to a Column
 * scope that forms a second axis. A scope stores each distinct aggregate once, and MakeFields
 * turns the stored aggregates into fields in the same order. Region and group scopes carry a
 * delegate that yields an IAggregateDataProvider, and group scopes inherit it from their parent.
 * The extension methods walk Parent links and report how many steps up a match was found.
 */
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing.Preprocessing
{
    internal sealed class AggregateScope : IAggregateDataProvider
    {
        public readonly Definitions.Region Region;
        public readonly string Name;
        public readonly int Index;
        public readonly AggregateScope Parent;
        public readonly AggregateScope Column;
        public readonly Definitions.Group Group;
        public bool IsDetail => Group.IsDetail();
        private readonly Func<IAggregateDataProvider> _aggregateDataProvider;
        private readonly List<AggregateInfo> _aggregates = new List<AggregateInfo>();
        /// <summary>
        /// Child region scopes. ResolveRegionScope searches this list by name and reports where the
        /// match sits in it.
        /// </summary>
        public readonly List<AggregateScope> Regions = new List<AggregateScope>();

        public AggregateScope(Definitions.Region region, AggregateScope parent = null, int index = 0, Func<IAggregateDataProvider> adp = null)
        {
            if (region == null)
            {
                throw new ArgumentNullException(nameof(region));
            }
            Region = region;
            Name = region.Name;
            Parent = parent;
            Index = index;
            _aggregateDataProvider = adp;
        }
        public AggregateScope(string name, AggregateScope parent = null, AggregateScope column = null)
        {
            Name = name;
            Parent = parent;
            Column = column;
        }

        /// <summary>
        /// A null group gives an empty name. Copying the parent's delegate lets nested groups reach
        /// the provider of the scope they sit in.
        /// </summary>
        public AggregateScope(Definitions.Group grp, AggregateScope parent = null) : this(grp?.Name ?? string.Empty, parent)
        {
            Group = grp;
            if (parent != null)
            {
                _aggregateDataProvider = parent._aggregateDataProvider;
            }
        }

        /// <summary>
        /// Equal aggregates share one slot: inserting A, B, then A again returns 0, 1, 0 and leaves
        /// two entries. The returned index therefore stays valid for MakeFields.
        /// </summary>
        public int InsertAggregate(AggregateInfo agg)
        {
            var ind = _aggregates.IndexOf(agg);
            if (ind >= 0)
            {
                return ind;
            }
            ind = _aggregates.Count;
            _aggregates.Add(agg);
            return ind;
        }

        /// <summary>
        /// Fields come out in insertion order, so the field at position n belongs to the aggregate
        /// for which InsertAggregate returned n.
        /// </summary>
        public IEnumerable<ExpressionInfo> MakeFields()
        {
            return _aggregates.Select(a => (ExpressionInfo)a.ToString());
        }

        /// <summary>
        /// The search starts at Parent. On each step the nearest ancestor provider wins, with this
        /// scope's own delegate as the fallback; with no ancestors, the own delegate is asked after
        /// the loop. When every provider returns null, the result is NoAggregate.
        /// </summary>
        public AggregateFunction GetAggregateFunction(string fieldName)
        {
            IAggregateDataProvider prov = null;
            for (AggregateScope a = Parent; a != null; a = a.Parent)
            {
                if (a._aggregateDataProvider != null)
                {
                    prov = a._aggregateDataProvider();
                }
                if (prov == null && _aggregateDataProvider != null)
                {
                    prov = _aggregateDataProvider();
                }

                if (prov != null)
                {
                    break;
                }
            }
            if (prov == null && _aggregateDataProvider != null)
            {
                prov = _aggregateDataProvider();
            }
            // A missing provider yields NoAggregate rather than null.
            return prov != null ? prov.GetAggregateFunction(fieldName) : AggregateDataProviderExtension.NoAggregate;
        }
    }

    internal static class AggregateScopeExt
    {
        public static TR ResolveScope<TR>(this AggregateScope current, string name, Func<AggregateScope, int, int, TR> makeResult)
            where TR : class
        {
            // Searches the scope's own chain as axis 0, then the Column chain as axis 1, comparing
            // names case-insensitively. Select is lazy, so the Column chain is searched only when
            // the first search gives null. A null Column skips the loop below and also gives null.
            return new[] { current, current.Column }.Select((from, axis) => from.ResolveScope(t => StringComparer.InvariantCultureIgnoreCase.Equals(t.Name, name), (scope, steps) => makeResult(scope, steps, axis))).FirstOrDefault(t => t != null);
        }

        public static TR ResolveScope<TR>(this AggregateScope scope, Predicate<AggregateScope> predicate, Func<AggregateScope, int, TR> makeResult)
        {
            // up counts Parent hops: a match on the scope itself gives 0, and a match on its
            // grandparent gives 2.
            var up = 0;
            while (scope != null)
            {
                if (predicate(scope))
                {
                    return makeResult(scope, up);
                }
                scope = scope.Parent;
                up += 1;
            }

            return default(TR);
        }
        public static TR ResolveRegionScope<TR>(this AggregateScope scope, string name, Func<AggregateScope, int, int, TR> makeResult)
        {
            // The nearest ancestor whose Regions contain the name wins. makeResult gets the
            // region, the hops taken and the region's index in that list.
            var up = 0;
            while (scope != null)
            {
                var index = scope.Regions.FindIndex(t => StringComparer.InvariantCultureIgnoreCase.Equals(t.Name, name));
                if (index >= 0)
                {
                    return makeResult(scope.Regions[index], up, index);
                }
                scope = scope.Parent;
                up += 1;
            }
            return default(TR);
        }

        public static IEnumerable<AggregateScope> SelfAndAncestors(this AggregateScope scope)
        {
            for (var s = scope; s != null; s = s.Parent)
            {
                yield return s;
            }
        }
    }
}
