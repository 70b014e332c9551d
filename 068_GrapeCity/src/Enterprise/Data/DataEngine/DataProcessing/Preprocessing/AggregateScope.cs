/*
 * Models report scopes as a tree linked through Parent, used to resolve scope names in aggregate
 * paths and to gather each scope's aggregates. Scopes are built from a region, a group or a bare
 * name, and group scopes share the parent's provider factory. Name lookups climb from a scope
 * through its ancestors, counting hops, with a second pass from the Column scope.
 */
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing.Preprocessing
{
	/// <summary>
	/// Represents a scope in the hierarchy of Report elements.
	/// </summary>
	/// <remarks>
	/// It is used to build a tree of Report elements, to construct paths like,
	/// Sum(Fields!Price.Value, "R1")
	/// Sum(Fields!Price.Value, "R1/G3")
	/// Sum(Fields!Price.Value, "R1/R2/G3")
	/// Sum(Fields!Price.Value, "R1/[1:G3]")
	/// Sum(Fields!Price.Value, "R1/[1:G3]/Columns")
	/// </remarks>
	internal sealed class AggregateScope : IAggregateDataProvider
	{
		public readonly DataDefinitions.Region Region;
		public readonly string Name;
		public readonly int Index;
		public readonly AggregateScope Parent;
		public readonly AggregateScope Column;
		public readonly DataDefinitions.Group Group;

		/// <summary>
		/// May be null; GetAggregateFunction then falls back to the factories of ancestors.
		/// </summary>
		readonly Func<IAggregateDataProvider> _aggregateDataProvider;
		readonly List<AggregateInfo> _aggregates = new List<AggregateInfo>();
		/// <summary>
		/// ResolveRegionScope matches names against this list and reports the list position as the
		/// index.
		/// </summary>
		public readonly List<AggregateScope> Regions = new List<AggregateScope>();

		/// <summary>
		/// Constructs a root-level scope.
		/// </summary>
		public AggregateScope(
			DataDefinitions.Region region,
			AggregateScope parent = null, int index = 0,
			Func<IAggregateDataProvider> adp = null
			)
		{
			if (region == null)
				throw new ArgumentNullException(nameof(region));
			Region = region;
			Name = region.Name;
			Parent = parent;
			Index = index;
			_aggregateDataProvider = adp;
		}

		public AggregateScope(
			string name,
			AggregateScope parent = null,
			AggregateScope column = null)
		{
			Name = name;
			Parent = parent;
			Column = column;
		}

		public AggregateScope(
			DataDefinitions.Group grp,
			AggregateScope parent = null)
			: this(grp != null ? grp.Name : string.Empty, parent)
		{
			Group = grp;
			// Only the factory delegate is shared, not a provider, so the group resolves functions
			// through whatever its parent's factory returns.
			if (parent != null)
				_aggregateDataProvider = parent._aggregateDataProvider;
		}

		public int InsertAggregate(AggregateInfo agg)
		{
			// IndexOf uses AggregateInfo equality, so inserting A, B, A returns 0, 1, 0; each
			// index matches the field's position in MakeFields.
			var index = _aggregates.IndexOf(agg);
			if (index >= 0)
				return index;

			index = _aggregates.Count;
			_aggregates.Add(agg);
			return index;
		}

		public bool IsDetail => Group.IsDetail();

		public IEnumerable<ExpressionInfo> MakeFields() =>
			_aggregates.Select(a => (ExpressionInfo)a.ToString());

		public AggregateFunction GetAggregateFunction(string fieldName)
		{
			// A root scope consults only its own factory, and the loop below does not run.
			IAggregateDataProvider adp = Parent == null
				? _aggregateDataProvider?.Invoke()
				: null;
			// For a child, the nearest ancestor whose factory yields a provider wins; the scope's
			// own factory is tried only while that search has found none. NoAggregate is returned
			// if nothing yields a provider.
			for (var scope = Parent; scope != null; scope = scope.Parent)
			{
				if (scope._aggregateDataProvider != null)
					adp = scope._aggregateDataProvider();
				if ((adp == null) && (_aggregateDataProvider != null))
					adp = _aggregateDataProvider();
				if (adp != null)
					break;
			}

			return adp == null
				? AggregateDataProviderExtension.NoAggregate
				: adp.GetAggregateFunction(fieldName);
		}
	}

	/// <summary>
	/// Names are matched case-insensitively with the invariant culture. Axis is 0 for a match on
	/// the current chain and 1 on the Column chain; a null Column ends its walk at once. Example:
	/// from G3 under R1, "r1" gives steps 1, axis 0.
	/// </summary>
	internal static class AggregateScopeExt
	{
		/// <summary>
		/// Finds a scope with given name starting with <paramref name="current"/>.
		/// If no scope found, searches with <see cref="AggregateScope.Column"/>.
		/// </summary>
		public static TR ResolveScope<TR>(
			this AggregateScope current,
			string name,
			Func<AggregateScope, int, int, TR> makeResult)
			where TR : class =>
			new[] { current, current.Column }
				.Select((from, axis) => from.ResolveScope(
					t => StringComparer.InvariantCultureIgnoreCase.Equals(t.Name, name),
					(scope, steps) => makeResult(scope, steps, axis)))
				.FirstOrDefault(t => t != null);

		public static TR ResolveScope<TR>(
			this AggregateScope scope,
			Predicate<AggregateScope> predicate,
			Func<AggregateScope, int, TR> makeResult)
		{
			// steps counts Parent hops to the match; default(TR) is returned if the root is passed
			// without one.
			var steps = 0;
			while (scope != null)
			{
				if (predicate(scope))
					return makeResult(scope, steps);
				scope = scope.Parent;
				steps++;
			}

			return default(TR);
		}

		public static TR ResolveRegionScope<TR>(
			this AggregateScope scope,
			string name,
			Func<AggregateScope, int, int, TR> makeResult)
		{
			var steps = 0;
			while (scope != null)
			{
				// Only each scope's child Regions are searched, not the scope itself; steps counts
				// hops to the scope owning the list.
				var index = scope.Regions.FindIndex(t => StringComparer.InvariantCultureIgnoreCase.Equals(t.Name, name));
				if (index >= 0)
					return makeResult(scope.Regions[index], steps, index);

				scope = scope.Parent;
				steps++;
			}

			return default(TR);
		}

		/// <summary>
		/// Lazy: the starting scope comes first, then each parent up to the root.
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
