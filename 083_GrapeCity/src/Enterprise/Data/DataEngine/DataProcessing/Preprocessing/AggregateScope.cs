/*
 * Models one node in a tree of aggregate scopes, built from a report region, a group or a plain
 * name, each optionally linked to a parent and a column scope. Each scope collects distinct
 * aggregates and turns them into field expressions. It also looks up aggregate functions through a
 * provider factory found by walking up the parent chain. Only the region constructor takes a
 * provider directly; a group scope copies its parent's factory, and a name-only scope has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using Def = GrapeCity.Enterprise.Data.DataEngine.Def;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing.Preprocessing
{
    internal sealed class AggregateScope : IAggregateDataProvider
    {
        /// <summary>
        /// Distinct aggregates in insertion order; a position in this list is the index returned by
        /// InsertAggregate and the order MakeFields yields.
        /// </summary>
        readonly List<AggregateInfo> _aggregates = new List<AggregateInfo>();
        /// <summary>
        /// May be null; the factory is invoked again on every lookup, not once at construction.
        /// </summary>
        private Func<IAggregateDataProvider> _aggregateDataProvider;

        public readonly Def.Region Region;
        public readonly string Name;
        public readonly int Index;
        public readonly AggregateScope Parent;
        /// <summary>
        /// Child region scopes, searched by name in ResolveRegionScope, which reports a match's
        /// position in this list.
        /// </summary>
        public readonly List<AggregateScope> Regions = new List<AggregateScope>();
        public readonly AggregateScope Column;
        /// <summary>
        /// Set only by the group constructor; region and name-only scopes leave it null.
        /// </summary>
        public readonly Def.Group Group;

        public bool IsDetail => Group.IsDetail();

        public AggregateScope(Def.Region region, AggregateScope parent = null, int index = 0,
            Func<IAggregateDataProvider> adp = null)
        {
            if (region is null) throw new ArgumentNullException(nameof(region));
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
        /// A null group yields an empty name, not a null one.
        /// </summary>
        public AggregateScope(Def.Group grp, AggregateScope parent = null) : this(grp != null ? grp.Name : string.Empty, parent)
        {
            Group = grp;

            // Copies only the immediate parent's factory, so a group under a parent without one
            // also gets none.
            if (parent != null)
                _aggregateDataProvider = parent._aggregateDataProvider;
        }
        /// <summary>
        /// Duplicates are detected by AggregateInfo equality, so inserting A, B, A returns 0, 1, 0
        /// and stores two entries.
        /// </summary>
        public int InsertAggregate(AggregateInfo agg)
        {
            var index = _aggregates.IndexOf(agg);
            if (index >= 0)
                return index;
            index = _aggregates.Count;
            _aggregates.Add(agg);
            return index;
        }
        
        /// <summary>
        /// Each aggregate's string form is cast to an expression, one field per stored aggregate.
        /// </summary>
        public IEnumerable<Expressions.ExpressionInfo> MakeFields() => _aggregates.Select(a => (Expressions.ExpressionInfo) a.ToString());
        public AggregateFunction GetAggregateFunction(string fieldName)
        {
            IAggregateDataProvider adp = null;
            // The search starts at the parent, so this scope's own provider is used only as a
            // fallback checked inside the loop and, with no parent, after it.
            for (var ctx = Parent; ctx != null; ctx = ctx.Parent)
            {
                // Example: with parent P1 lacking a factory and grandparent P2 having one, the
                // first pass finds nothing at P1, tries this scope's own factory, and stops if
                // that returns non-null; only otherwise is P2 reached.
                if (ctx._aggregateDataProvider != null)
                    adp = ctx._aggregateDataProvider();
                if (adp == null && _aggregateDataProvider != null)
                    adp = _aggregateDataProvider();
                if (adp != null)
                    break;
            }
            // Reached when there is no parent, or when every ancestor's factory was missing or
            // returned null.
            if (adp == null && _aggregateDataProvider != null)
                adp = _aggregateDataProvider();
            
            if (adp != null)
                return adp.GetAggregateFunction(fieldName);
            
            // Sentinel result when no provider could be obtained.
            return AggregateDataProviderExtension.NoAggregate;
        }
    }
}
