/*
 * Provides a depth-first traversal that carries a running aggregate from parent to child, and
 * INode helpers built on it. The helpers walk upward through a one-element Parent sequence or
 * downward through Children. Distances are sums of Size along a path, so a node's end position
 * adds its own size to the sizes of all its ancestors, root included. A node's start position is
 * its parent's end. Level bounds are the set of all end positions plus zero, sorted; Node.Level
 * and FindNodesAtLevel index into it.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations
{
	static class TreeExtensions
	{
		public static IEnumerable<TR> Traverse<TR> (this IEnumerable<TR> items,
			Func<TR, IEnumerable<TR>> getNext,
			Func<TR, bool> predicate)
		{
			return Traverse (items, getNext, false, predicate);
		}

		public static IEnumerable<TR> Traverse<TR> (this IEnumerable<TR> items,
			Func<TR, IEnumerable<TR>> getNext,
			bool forceTraverse,
			Func<TR, bool> predicate)
		{
			return Traverse (items, getNext, forceTraverse, predicate, _ => false);
		}

		public static IEnumerable<TR> Traverse<TR> (this IEnumerable<TR> items,
			Func<TR, IEnumerable<TR>> getNext,
			bool forceTraverse,
			Func<TR, bool> predicate,
			Func<TR, bool> stop)
		{
			return TraverseImpl (items, getNext, forceTraverse,
				(item, _) => predicate (item),
				(item, _) => stop (item),
				0, (i, r) => i);
		}

		public static IEnumerable<TR> Traverse<TR, TAggregate> (this IEnumerable<TR> items,
			Func<TR, IEnumerable<TR>> getNext,
			bool forceTraverse,
			Func<TR, TAggregate, bool> predicate,
			Func<TR, TAggregate, bool> stop,
			Func<TAggregate, TR, TAggregate> aggregate)
		{
			// When TAggregate is Length the seed is Length.Zero rather than the default, so size
			// sums start from zero.
			return TraverseImpl (items, getNext, forceTraverse, predicate, stop,
				typeof (Length) == typeof (TAggregate) ? (TAggregate)Convert.ChangeType (Length.Zero, typeof (TAggregate)) : default (TAggregate),
				aggregate);
		}

		public static IEnumerable<TR> Traverse<TR, TAggregate> (this IEnumerable<TR> items,
			Func<TR, IEnumerable<TR>> getNext,
			bool forceTraverse,
			Func<TR, TAggregate, bool> predicate,
			Func<TR, TAggregate, bool> stop,
			TAggregate seed,
			Func<TAggregate, TR, TAggregate> aggregate)
		{
			return TraverseImpl (items, getNext, forceTraverse, predicate, stop, seed, aggregate);
		}

		/// <summary>
		/// Each item's aggregate is process(seed, item), where seed is its parent's aggregate;
		/// siblings share one seed. Being an iterator, it does no work, including the null checks,
		/// until it is enumerated.
		/// </summary>
		static IEnumerable<TR> TraverseImpl<TR, TAggregate> (this IEnumerable<TR> items,
			Func<TR, IEnumerable<TR>> getNext,
			bool forceTraverse,
			Func<TR, TAggregate, bool> predicate,
			Func<TR, TAggregate, bool> stop,
			TAggregate seed,
			Func<TAggregate, TR, TAggregate> process)
		{
			if (stop == null) {
				throw new ArgumentNullException (nameof (stop));
			}

			if (process == null) {
				throw new ArgumentNullException (nameof (process));
			}

			foreach (var item in items) {
				var aggregation = process (seed, item);
				if (predicate (item, aggregation)) {
					yield return item;

					// The recursive call always passes true, so forceTraverse only controls
					// whether a match among the top-level items skips its descendants; deeper
					// matches still descend unless stop holds.
					if (!forceTraverse) {
						continue;
					}
				}

				if (!stop (item, aggregation)) {
					foreach (var entry in getNext (item).TraverseImpl (getNext, true, predicate, stop, aggregation, process)) {
						yield return entry;
					}
				}
			}
		}

		static IEnumerable<INode> TraverseUp<TAggregate> (INode target, Func<TAggregate, INode, TAggregate> aggregate)
		{
			// The walk yields the target and each ancestor up to the root; the walk ends once a
			// node without a parent has been processed.
			return new INode [] { target }.Traverse (
				i => new [] { i?.Parent },
				true,
				(_, __) => true,
				(i, __) => i is null || i.Parent is null,
				aggregate
			);
		}

		public static IEnumerable<INode> FindClosestAncestorOrSelf (this INode node, Func<INode, bool> predicate)
		{
			// The walk yields at most one node: the first on the path to the root, the root itself
			// included, that matches. Deeper levels run with forceTraverse true, so the predicate
			// inside stop is what ends the climb after a match.
			return new INode [] { node }.Traverse (
				i => new [] { i?.Parent },
				false,
				predicate,
				i => i is null || i.Parent is null || predicate (i)
			);
		}

		public static bool IsOutermostDescendant (this INode node, INode ancestor)
		{
			return
				node.IsOutermostDescendant (ancestor, left: true) ||
				node.IsOutermostDescendant (ancestor, left: false);
		}

		public static bool IsOutermostDescendant (this INode node, INode ancestor, bool left)
		{
			var isOutermost = true;
			// Nothing is yielded because the predicate is always false; ToArray only drives the
			// walk, and the result leaves through the captured isOutermost. The aggregate stays
			// true while each node up to a child of ancestor is the first or last child of its
			// parent, and the walk stops at the first false.
			new INode [] { node }.Traverse (
					i => new [] { i?.Parent },
					false,
					(_, __) => false,
					(i, outermost) => i is null || i.Parent.Equals (ancestor) || !outermost,
					true,
					(i, r) =>
					{
						var result = i ? (left ? r.Parent.Children.First () : r.Parent.Children.Last ()).Equals (r) : false;
						isOutermost = result;
						return result;
					}
				).ToArray ();

			return isOutermost;
		}

		public static IEnumerable<INode> FindNodesInBounds (this INode root, Length startDistance, Length endDistance)
		{
			// A one-twip margin on each side tolerates rounding. Example with root size 0 and
			// bounds 10 to 15: child A spans 0 to 10 and is skipped, but its child B, spanning 10
			// to 15, is yielded.
			var start = startDistance - Length.FromTwips (1, startDistance.OriginalUnit);
			var end = endDistance + Length.FromTwips (1, endDistance.OriginalUnit);

			return new [] { root }.Traverse<INode, Length> (
					i => i.Children,
					false,
					(node, aggr) => !node.Equals (root) && (aggr - node.Size) >= start && aggr <= end,
					(node, aggr) => !node.Equals (root) && aggr > end,
					(aggr, node) => aggr + node.Size
				);
		}

		static IEnumerable<INode> FindNodesAtDistance (this INode root, Length distance, Func<INode, bool> predicate)
		{
			// Matching nodes start at the given distance within AlmostEquals. Branches whose end
			// passes that distance are not descended.
			return new [] { root }.Traverse<INode, Length> (
					i => i.Children,
					true,
					(node, aggr) => !node.Equals (root) && (aggr - node.Size).AlmostEquals (distance) && predicate (node),
					(node, aggr) => !node.Equals (root) && aggr > distance,
					(aggr, node) => aggr + node.Size
				);
		}

		public static INode FindRoot (this INode node)
		{
			return new [] { node }.Traverse (
					n => new [] { n.Parent },
					false,
					n => n.IsRootNode (),
					n => n.IsRootNode ()
				).Single ();
		}

		public static IEnumerable<INode> FindLeafs (this INode root)
		{
			// A leaf has no children, so skipping below a match loses nothing.
			return new [] { root }.Traverse (c => c.Children, c => !c.Children.Any ());
		}

		public static IEnumerable<Length> LevelsBounds (this INode root)
		{
			return CollectNodesBounds (root).OrderBy (b => b);
		}

		static IEnumerable<Length> CollectNodesBounds (this INode root)
		{
			var nodeStartDistances = new HashSet<Length> { Length.Zero };
			// The HashSet keeps equal bounds that arise in different branches only once.
			CollectNodeEndDistances (root, Length.Zero, nodeStartDistances);
			return nodeStartDistances;
		}

		static void CollectNodeEndDistances (INode node, Length nodeStartDistance, HashSet<Length> nodeStartDistances)
		{
			// Each node adds its end distance; its children start from that end.
			nodeStartDistances.Add (node.Size + nodeStartDistance);
			foreach (var child in node.Children) {
				CollectNodeEndDistances (child, node.Size + nodeStartDistance, nodeStartDistances);
			}
		}

		public static IEnumerable<INode> FindNodesAtLevel (this INode root, int level, Func<INode, bool> predicate)
		{
			// The List indexer throws for a level outside the bounds.
			var distance = root.LevelsBounds ().ToList () [level];
			return FindNodesAtDistance (root, distance, predicate);
		}

		public static Length StartPos (this INode node)
		{
			// The node must have a parent, because the distance of a null node cannot be computed.
			return node.Parent.GetDistance ();
		}

		public static Length EndPos (this INode node)
		{
			return node.GetDistance ();
		}

		static Length GetDistance (this INode target)
		{
			Length size = Length.Zero;
			// The last aggregate, the sum of sizes from the target up to the root, is kept through
			// the closure; LastOrDefault only forces the walk.
			TraverseUp<Length> (target, (aggr, node) =>
			{
				var length = aggr + node.Size;
				size = length;
				return length;
			}).LastOrDefault ();

			return size;
		}
	}
}
