/*
 * Edits a tree of INode objects whose Size values add up along each path from the root, so a
 * node's start and end positions are running sums of sizes. Crosswise operations act on a whole
 * level: every node whose summed size lands within one twip of a position. They wrap or unwrap
 * that level across all branches using caller-supplied factories for main, satellite and zero-size
 * nodes. Adjacent operations insert, remove, merge or split nodes along a single path. Every
 * change is made by assigning a freshly built Children collection to the affected node, never by
 * editing a list in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations
{
	internal static class TreeOperations
	{
		/// <summary>
		/// Inserts main as a new level just above target's start position and wraps the other
		/// branches at that level in new satellites. Throws if target is the root.
		/// </summary>
		public static void AddOutsideCrosswise(INode target, INode main, Func<INode> generateSatellite)
		{
			if (target.Parent == null)
			{
				throw new InvalidOperationException("Cannot insert parent node for root node.");
			}
			var root = target.FindRoot();
			var distance = target.StartPos();
			// Finds the level nodes. The last lambda adds each node's Size to the running sum, and
			// a node is picked when that sum is within one twip of target's start position.
			var closestNonZeroAncestorsOfLevelNodes = new[] { root }.Traverse<INode, Length>(node => node.Children, false,
				(node, aggr) => AlmostEquals(aggr, distance),
				(node, aggr) => aggr >= distance,
				(aggr, node) => node.Size + aggr).ToList();
			var previous = target;
			// Sizes are only widened when a level exists and target holds a TablixMember that
			// either has no Grouping or starts past zero.
			if (closestNonZeroAncestorsOfLevelNodes.Any() && target.Item is TablixMember && (((TablixMember)target.Item).Grouping == null || distance > Length.Zero))
			{
				// Adds main.Size to every node other than root and target whose running sum lies
				// beyond the start position, making room for the new level.
				foreach (var node in new[] { root }.Traverse<INode, Length>(node => node.Children, false,
					(node, aggr) => !node.Equals(root) && !node.Equals(target) && aggr > distance,
					(node, aggr) => aggr >= distance,
					(aggr, node) => node.Size + aggr).ToList())
				{
					node.Size += main.Size;
				}
			}
			// Walks upward from target's parent through level nodes only. At each one, the child
			// on the path just climbed is wrapped by main on the first step and kept as-is on
			// later steps. Every other child gets a new satellite. The first node visited becomes
			// mamaOfTarget, or root if none is visited.
			var mamaOfTarget = new[] { target.Parent }.Traverse<INode, Length>(node => node.IfNotNull(n => new[] { n.Parent }), true,
				(node, aggr) => closestNonZeroAncestorsOfLevelNodes.Contains(node),
				(node, aggr) => closestNonZeroAncestorsOfLevelNodes.Contains(node),
				(aggr, node) =>
				{
					var previousIsTarget = previous.Equals(target);
					var children = new List<INode>();
					foreach (var child in node.Children)
					{
						var isPrevious = child.Equals(previous);
						// generateSatellite is still called for the kept child on later steps, but
						// that result is not used.
						var satellite = previousIsTarget && isPrevious ? main : generateSatellite();
						if (!previousIsTarget && isPrevious)
						{
							children.Add(child);
						}
						else
						{
							satellite.Children = new List<INode> { child };
							children.Add(satellite);
						}
					}
					node.Children = children;
					previous = node;
					return node.Size;
				}).FirstOrDefault() ?? root;
			// Every remaining level node gets each of its children wrapped in its own new
			// satellite, so all branches gain the level.
			foreach (var node in closestNonZeroAncestorsOfLevelNodes.Except(new List<INode>
				{
					mamaOfTarget //exclude parent of current node, because we already added main part for it
				}))
			{
				var list = new List<INode>();

				foreach (var child in node.Children)
				{
					var satellite = generateSatellite();
					satellite.Children = new List<INode> { child };
					list.Add(satellite);
				}
				node.Children = list;
			}
		}

		/// <summary>
		/// Inserts main directly under target, taking over target's children, and adds a matching
		/// satellite level under the other nodes that end at the same position.
		/// </summary>
		public static void AddChildCrosswise(INode target, INode main, Func<INode> generateSatellite)
		{
			var root = target.FindRoot();
			var distance = target.EndPos();
			// Unlike the outside variant, root is never picked. When target ends at zero, any node
			// whose running sum is zero also counts as part of the level.
			var closestNonZeroAncestorsOfLevelNodes = new[] { root }.Traverse<INode, Length>(node => node.Children, false,
				(node, aggr) => !node.Equals(root) && AlmostEquals(aggr, distance) || distance.IsZero && aggr.IsZero,
				(node, aggr) => !node.Equals(root) && aggr >= distance,
				(aggr, node) => node.Size + aggr).ToList();
			// main's children must be copied before target.Children is replaced; otherwise
			// target's original children would be lost.
			main.Children = target.Children.ToList();
			target.Children = new List<INode>{ main };
			var previous = main;
			if (closestNonZeroAncestorsOfLevelNodes.Any() && target.Item is TablixMember && (((TablixMember)target.Item).Grouping == null || distance > Length.Zero))
			{
				foreach (var node in new[] { root }.Traverse<INode, Length>(node => node.Children, false,
					(node, aggr) => !node.Equals(root) && !node.Equals(target) && aggr > distance,
					(node, aggr) => !node.Equals(root) && aggr >= distance,
					(aggr, node) => node.Size + aggr).ToList())
				{
					node.Size += main.Size;
				}
			}
			// The upward walk starts at target itself with previous set to main, so main stays
			// under target while target's siblings and higher branches get satellites.
			var mamaOfTarget = new[] { target }.Traverse<INode, Length>(node => node.IfNotNull(n => new[] { n.Parent }), true,
				(node, aggr) => closestNonZeroAncestorsOfLevelNodes.Contains(node),
				(node, aggr) => closestNonZeroAncestorsOfLevelNodes.Contains(node),
				(aggr, node) =>
				{
					var children = new List<INode>();
					foreach (var child in node.Children)
					{
						if (child.Equals(previous))
						{
							children.Add(child);
						}
						else
						{
							var satellite = generateSatellite();
							satellite.Children = new List<INode> { child };
							children.Add(satellite);
						}
					}
					node.Children = children;
					previous = node;
					return node.Size;
				}).FirstOrDefault() ?? root;
			// Each other level node gets one satellite between itself and all its children.
			foreach (var node in closestNonZeroAncestorsOfLevelNodes.Except(new List<INode> { mamaOfTarget }))
			{
				var satellite = generateSatellite();
				satellite.Children = node.Children.ToList();
				node.Children = new List<INode> {satellite};
			}
		}

		/// <summary>
		/// Inserts a sibling of target built by generateMain. Below it hangs a chain of satellites,
		/// one for each sized node on target's first-child path.
		/// </summary>
		public static void AddAdjacent(INode target, Func<INode, INode> generateMain, Func<INode, INode> generateSatellite, bool before)
		{
			var parent = target.Parent;
			if (parent == null)
			{
				throw new InvalidOperationException("Cannot insert adjacent node for root node.");
			}
			// For example, with parent children [A, T, B] and before false, index is 2 and the
			// result is [A, T, main, B].
			var index = GrapeCity.QuaveRen.FunctionalExtensions.IndexOf(parent.Children, target) + (before ? 0 : 1);
			var main = generateMain(target);
			var current = target;
			var currentCopy = main;
			// Follows only the first child at each step. Nodes for which Node.HasSize is false get
			// no copy, so the chain mirrors only the sized nodes.
			while (current.Children.Any())
			{
				current = current.Children.First();
				if(Node.HasSize(current))
				{
					var nextCopy = generateSatellite(current); 
					currentCopy.Children = new INode[] { nextCopy };
					currentCopy = nextCopy;
				}
			}
			var oldChildren = parent.Children.ToArray();
			parent.Children = oldChildren.Take(index).Concat(new INode[] {main}).Concat(oldChildren.Skip(index));
		}

		/// <summary>
		/// Adds a new level inside the tree at target's end position (after) or start position
		/// (before), wrapping every node found at that level.
		/// </summary>
		public static void AddInsideCrosswise(INode target, Func<INode> generateNode, bool before)
		{
			var root = target.FindRoot();
			if (!before)
			{
				var distance = target.EndPos();
				var nodes = new[] { root }.Traverse<INode, Length>(node => node.Children, false,
					(node, aggr) => !node.Equals(root) && AlmostEquals(aggr, distance),
					(node, aggr) => !node.Equals(root) && aggr >= distance,
					(aggr, node) => node.Size + aggr).ToList();
				// Sizes are widened only once, using the first generated node's Size, while every
				// level node still gets its own wrapper.
				var first = true;
				foreach (var node in nodes)
				{
					var copy = node.Children.ToArray();
					var n = generateNode();
					n.Children = copy;
					node.Children = new[] { n};
					if (first)
					{
						foreach (var node1 in new[]{root}.Traverse<INode, Length>(node1 => node1.Children,
							false,
							(node1, aggr) => !node1.Equals(root) && aggr > distance,
							(node1, aggr) => !node1.Equals(root) && aggr >= distance,
							(aggr, node1) => node1.Size + aggr).ToList())
						{
							node1.Size += n.Size;
						}
						first = false;
					}
				}
			}
			else
			{
				var distance = target.StartPos();
				// In the before branch the running sum adds the parent's Size where a parent
				// exists, instead of the node's own Size.
				var nodes = new[] { root }.Traverse<INode, Length>(node => node.Children, false,
					(node, aggr) => !node.Equals(root) && AlmostEquals(aggr, distance),
					(node, aggr) => !node.Equals(root) && aggr >= distance,
					(aggr, node) => (node.Parent != null ? node.Parent.Size : node.Size) + aggr).ToList();
				if (nodes.Any() && target.Item is TablixMember && (((TablixMember)target.Item).Grouping == null || distance > Length.Zero))
				{
					foreach (var node in new[] { root }.Traverse<INode, Length>(node => node.Children, false,
						(node, aggr) => !node.Equals(root) && aggr > distance,
						(node, aggr) => aggr >= distance,
						(aggr, node) => node.Size + aggr).ToList())
					{
						// A fresh node is generated here only to read its Size for the widening.
						// That node is not inserted.
						node.Size += generateNode().Size;
					}
				}
				// Each selected node is wrapped by a new node that takes over its Color, and the
				// original node's Color is cleared.
				ProcessWithParentUpdate(nodes, node =>
				{
					var newNode = generateNode();
					newNode.Color = node.Color;
					node.Color = null;
					newNode.Children = new[] { node };
					return newNode;
				});
			}
		}

		/// <summary>
		/// Compares two lengths in twips with a tolerance of one twip. For example, 1440 and 1441
		/// twips count as equal, but 1440 and 1442 do not.
		/// </summary>
		public static bool AlmostEquals(this Length l1, Length l2)
		{
			return Math.Abs(l1.ToTwips() - l2.ToTwips()) <= 1f;
		}

		/// <summary>
		/// removes node except root from tree
		/// </summary>
		/// <param name="target">node for removing</param>
		/// <exception cref="InvalidOperationException"></exception>
		public static void RemoveNode(INode target)
		{
			var parent = target.Parent;
			if (parent == null)
			{
				throw new InvalidOperationException("Cannot remove root node.");
			}
			var list = parent.Children.ToList();
			var index = list.IndexOf(target);
			// Children are inserted after target before target is removed, so index stays valid.
			// For example, [A, T, B] with T holding [x, y] becomes [A, T, x, y, B] and then [A, x,
			// y, B].
			list.InsertRange(index + 1, target.Children.ToList());
			list.RemoveAt(index);
			parent.Children = list;
		}

		/// <summary>
		/// Removes adjacent node from tree except root node
		/// </summary>
		/// <param name="target">the node for remove</param>
		/// <returns>affected nodes</returns>
		public static IEnumerable<INode> RemoveAdjacent(INode target)
		{
			if (target.Parent == null)
			{
				throw new InvalidOperationException("Cannot remove root node.");
			}
			// Climbs from target to the first node whose parent is the root or has more than one
			// child, so a single-child chain is removed as a whole.
			var selectedNode = new[]{target}.Traverse(i => new []{i.Parent}, i => i.Parent.Parent == null || i.Parent.Children.Count() > 1).First();
			var parent = selectedNode.Parent;
			var list = parent.Children.ToList();
			list.Remove(selectedNode);
			parent.Children = list;
			var result = new List<INode>();
			// The result lists the removed node and all of its descendants.
			result.AddRange(new[] {selectedNode}.Traverse(i => i.Children.ToArray(), true, x => true));
			return result;
		}

		private static Length Min(Length value1, Length value2)
		{
			return value1 < value2 ? value1 : value2;
		}

		private static Length Max(Length value1, Length value2)
		{
			return value1 > value2 ? value1 : value2;
		}

		/// <summary>
		/// Cuts out part of the nodes between the start and end positions
		/// </summary>
		/// <param name="treeRoot">Root node</param>
		/// <param name="startPos">Start position</param>
		/// <param name="endPos">End position</param>
		/// <param name="removeColorNodes">Flag for removing nodes with color property</param>
		/// <exception cref="ArgumentException"></exception>
		/// <returns>IEnumerable of values of removed nodes.</returns>
		public static IEnumerable<object> CutOutCrosswise(INode treeRoot, Length startPos, Length endPos, bool removeColorNodes)
		{
			if (treeRoot == null)
			{
				throw new ArgumentException("treeRoot");
			}
			if (endPos <= startPos)
			{
				throw new InvalidOperationException("The end position must be greater than the start position.");
			}
			// Picks non-root nodes whose span (sum minus Size, sum) overlaps (startPos, endPos),
			// plus zero-size nodes sitting at startPos. Each node's positions are captured before
			// any Size in the tree is changed.
			var sourceList = new[] { treeRoot }.Traverse<INode, Length>(i => i.Children,
				false,
				(node,aggr) =>
					!node.Equals(treeRoot) &&
					((aggr > startPos && aggr - node.Size < endPos) || (!Node.HasSize(node) && AlmostEquals(aggr, startPos))),
				(node, aggr) => !node.Equals(treeRoot) && aggr-node.Size >= endPos,
				(aggr, node) => node.Size + aggr).ToList().Select(n => new
				{
					Node = n,
					StartPos = n.StartPos(),
					EndPos = n.EndPos()
				}).OrderByDescending(e => e.EndPos).ToList();
			var removedValues = new List<object>();
			// Nodes are handled in order of descending end position.
			foreach (var e in sourceList)
			{
				var startDepth = e.StartPos;
				var endDepth = e.EndPos;
				var node = e.Node;

				// The overlap of the node's span with the cut. For example, a node spanning
				// 100..300 cut at 200..400 gives min(400, 300) - max(200, 100) = 100, so its Size
				// drops from 200 to 100.
				var intersection = Min(endPos, endDepth) - Max(startPos, startDepth);

				if (Node.HasSize(node))
				{
					node.Size = node.Size - intersection;
					if(!Node.HasSize(node))
					{
						// A node that shrinks to no size gives up its Value to the returned list,
						// and its Value is then cleared.
						removedValues.Add(node.Value);
						node.Value = null;
					}
				}

				if (node.Size < Length.Zero)
				{
					throw new Exception("The node size is negative");
				}

				// A sizeless node loses its Color if removeColorNodes is set. It is spliced out
				// only when it is colorless and has children; colored nodes and childless leaves
				// stay.
				if (!Node.HasSize(node))
				{
					if(node.Color != null && removeColorNodes)
					{
						node.Color = null;
					}
					if (node.Color == null && node.Children.Any())
					{
						RemoveNode(node);
					}
				}
			} 
			return removedValues;
		}

		/// <summary>
		/// Presenting several nodes adjacent in one. Nodes must be children one for another and they should be found one by one and adjacent.
		/// <param name="mergingNodes">merging nodes</param> 
		/// </summary>
		/// <exception cref="InvalidOperationException"></exception>
		public static IEnumerable<INode> MergeAdjacent(IEnumerable<INode> mergingNodes, Length start)
		{
			var mergingList = mergingNodes.ToList();
			var node = mergingList[0];
			var roots = mergingList.Where(i => !mergingList.Contains(i.Parent)).ToList();
			var ends = mergingList.Where(i => i.Children.Count() != 1 || !mergingList.Contains(i.Children.First())).ToList();

			// The nodes must form one parent-to-child chain: exactly one member whose parent is
			// outside the set, exactly one member that does not lead to a single child inside the
			// set, and at most one colored node. An empty input fails earlier at mergingList[0].
			if (roots.Count != 1 ||
				ends.Count != 1 ||
				mergingList.Count(i => i.Color != null) > 1)
			{
				throw new InvalidOperationException("Incorrect merging nodes!");
			}

			var root = roots[0];
			var last = ends[0];

			// The first node in the input survives. It takes the children of the chain's bottom
			// node.
			if (!node.Equals(last))
			{
				node.Children = last.Children;
			}

			// The survivor takes the chain top's slot among its parent's children, at the same
			// index.
			if (!node.Equals(root))
			{
				var rootParent = root.Parent;
				var list = rootParent.Children.ToList();
				var index = list.IndexOf(root);
				list.Insert(index + 1, node);
				list.RemoveAt(index);
				rootParent.Children = list;
			}

			// The survivor's Size is start plus the sizes of every merged node. The other nodes
			// are returned as removed.
			node.Size = mergingList.Aggregate(start, (length, n) => n.Size + length);
			mergingList.Remove(node);
			return mergingList;
		}

		/// <summary>
		/// Presenting several nodes crosswise in one.
		/// <param name="mergingNodes">merging nodes</param>
		/// <param name="generateZeroSizeLeaf">function for creating satellite nodes</param>
		/// </summary>
		public static IEnumerable<INode> MergeCrosswise(IEnumerable<INode> mergingNodes, Func<INode> generateZeroSizeLeaf)
		{
			var mergingList = mergingNodes.ToList();
			var target = mergingList[0];
			// All nodes must share the first node's parent. The first node survives and absorbs
			// the others.
			if (mergingList.Any(node => !node.Parent.Equals(target.Parent)))
			{
				throw new InvalidOperationException("Incorrect method arguments!");
			}
			var parent = target.Parent;
			var children = parent.Children;
			var newChildren = new List<INode>();
			var newTargetChildren = new List<INode>();
			// For example, parent [A, B, C] merging [B, C], where B has [b1] and C is childless,
			// gives B children [b1, leaf] and parent [A, B].
			foreach (var child in children)
			{
				if (mergingList.Contains(child))
				{
					if (child.Children.Any())
					{
						newTargetChildren.AddRange(child.Children);
					}
					else
					{
						newTargetChildren.Add(generateZeroSizeLeaf());
					}
				}

				// Merged siblings are dropped from the parent, while the survivor keeps its
				// original position.
				if (!mergingList.Contains(child) || child.Equals(target))
				{
					newChildren.Add(child);
				}
			}
			target.Children = newTargetChildren;
			parent.Children = newChildren;
			mergingList.Remove(target);
			return mergingList;
		}

		public static IEnumerable<INode> SplitCrosswise(INode target, Func<INode> generateZeroSizeLeaf, Func<INode> generateSatellite)
		{
			var parent = target.Parent;
			if (parent == null)
			{
				throw new InvalidOperationException("Cannot split the root node.");
			}

			var splitList = new List<INode> {target};

			// A colored target hands its color to a new zero-size node that takes target's slot
			// and wraps it. New siblings are then placed inside that node.
			if (Node.IsColored(target))
			{
				var colorNode = generateZeroSizeLeaf();
				colorNode.Color = target.Color;
				colorNode.Children = new[] {target};
				target.Color = null;
				var children = parent.Children.ToArray();
				children[GrapeCity.QuaveRen.FunctionalExtensions.IndexOf(children, target)] = colorNode;
				parent.Children = children;
				parent = colorNode;
			}

			var currentNodeChildren = target.Children.ToArray();
			// One satellite per extra child. For example, target with [a, b, c] keeps [a], and two
			// satellites get [b] and [c].
			for (var i = 1; i < currentNodeChildren.Length; ++i)
			{
				splitList.Add(generateSatellite());
			}
			for (var i = 0; i < currentNodeChildren.Length; ++i)
			{
				splitList[i].Children = new [] { currentNodeChildren[i] };
			}

			var newParentsChildren = parent.Children.ToList();
			var index = newParentsChildren.IndexOf(target);
			// The satellites follow target in order, right after it among the parent's children.
			newParentsChildren.InsertRange(index + 1, splitList.Where(x => x != target));
			parent.Children = newParentsChildren;
			return splitList;
		}

		public static void SplitAdjacent(INode target, Func<Length, INode> generateSatellite)
		{
			if (target.Parent == null)
			{
				throw new InvalidOperationException("Cannot split the root node.");
			}

			var root = target.FindRoot();
			var startDistance = target.StartPos();
			var endDistance = target.EndPos();
			// Level bounds strictly after the start and up to the end, measured from the start.
			// For example, start 100, end 400 and bounds 50, 200, 300, 400, 500 give [100, 200,
			// 300] and sizes [100, 100, 100].
			var selected = root.LevelsBounds()
				.Where(x => x > startDistance && x <= endDistance)
				.Select(x => x - startDistance)
				.ToArray();

			var sizes = new List<Length>{selected[0]};
			for (var i = 1; i < selected.Length; ++i)
			{
				sizes.Add(selected[i] - selected[i-1]);
			}

			// target keeps the first slice. The remaining slices become a chain of satellites
			// under it, and the last satellite inherits target's old children.
			target.Size = sizes[0];
			sizes.RemoveAt(0);			
			var mainChild = GetMainNodeChildren(sizes, generateSatellite, target.Children.ToArray());
			if (mainChild != null)
				target.Children = new[] { mainChild };
		}

		/// <summary>
		/// Adds node with empty child to the tree
		/// </summary>
		/// <param name="target">Target node</param>
		/// <param name="before">Flag insert total before or after target node</param>
		/// <param name="cloneNode"></param>
		public static INode AddTotal(INode target, bool before, Func<INode, INode> cloneNode)
		{
			// Walks upward from target and stops at a node that is colored and sized, or whose
			// parent is colored and sizeless. That node is the last in the list, and the walk's
			// start is the first.
			var tree =
				 new[] { target }.Traverse(
					node =>
					{
						if (node != null)
						{
							return new[] { node.Parent };
						}
						return null;
					}, true, _ => true,
					node => 
						(node.Color != null && Node.HasSize(node)) || 
						(node.Parent != null && (node.Parent.Color != null && !Node.HasSize(node.Parent)))).ToList();
			if(tree.Count == 0)
			{
				throw new InvalidOperationException("Color node not found");
			}
			var parent = tree.Last();
			var current  = cloneNode(parent);
			var current2 = current;
			// Clones the path top-down, so current is the clone of the top node and current2 ends
			// as the clone of the walk's start.
			for (var i = tree.Count - 2; i >= 0; --i)
			{
				var newNode = cloneNode(tree[i]);
				current2.Children = new[] { newNode };
				current2 = newNode;
			}

			// The subtrees below the walk's start are cloned under the deepest clone.
			foreach (var node in tree.First().Children)
			{
				CloneTree(node, current2, cloneNode);
			}

			// When the top node sits inside a colored zero-size wrapper, the new total goes next
			// to that wrapper instead of inside it.
			var inPlaceOfParent = parent.Parent.Color != null && !Node.HasSize(parent.Parent);
			var placeParent = inPlaceOfParent ? parent.Parent.Parent : parent.Parent;
			var index = GrapeCity.QuaveRen.FunctionalExtensions.IndexOf(placeParent.Children, inPlaceOfParent ? parent.Parent : parent);
			var list = placeParent.Children.ToList();
			if (before)
			{
				list.Insert(index, current);
			}
			else
			{
				list.Insert(index + 1, current);
			}
			placeParent.Children = list;
			return current;
		}

		private static void ProcessWithParentUpdate(this IEnumerable<INode> nodes, Func<INode, INode> getNode)
		{
			// Groups the new nodes by the original parent. Each parent's Children is then replaced
			// by exactly its collected new nodes, in enumeration order.
			var affectedRows = new Dictionary<INode, List<INode>>();

			foreach (var node in nodes)
			{
				var parent = node.Parent;
				var newNode = getNode(node);
				List<INode> newChildren;
				if (!affectedRows.TryGetValue(parent, out newChildren))
				{
					newChildren = new List<INode>();
					affectedRows.Add(parent, newChildren);
				}
				newChildren.Add(newNode);
			}

			foreach (var affectedRow in affectedRows.ToArray())
			{
				affectedRow.Key.Children = affectedRow.Value;
			}
		}

		private static void CloneTree(INode node, INode clonedParent, Func<INode, INode> cloneNode)
		{
			// Nodes without color, or colored with a size, are cloned and appended. A colored
			// zero-size node is skipped, and its children attach straight to clonedParent.
			if (node.Color == null || (node.Color != null && Node.HasSize(node)))
			{
				var children = clonedParent.Children.ToList();
				var newNode = cloneNode(node);
				children.Add(newNode);
				clonedParent.Children = children;
				foreach (var cn in node.Children)
				{
					CloneTree(cn, newNode, cloneNode);
				}
			}
			else
			{
				foreach (var cn in node.Children)
				{
					CloneTree(cn, clonedParent, cloneNode);
				}
			}
		}

		private static INode GetMainNodeChildren(IList<Length> sizes, Func<Length, INode> generateSatellite, INode [] oldChildrenNode)
		{
			// Builds a chain with one satellite per size by removing sizes from the front of the
			// caller's list. It returns null on an empty list or a null first size.
			if(!sizes.Any() || sizes[0] == null)
			{
				return null;
			}

			var size = sizes[0];
			var root = generateSatellite(size);
			var result = root;
			sizes.RemoveAt(0);
			var children = GetMainNodeChildren(sizes, generateSatellite, oldChildrenNode);
			if(children != null)
			{
				root.Children = new[] { children };
			}
			else if(oldChildrenNode.Length != 0)
			{
				root.Children = oldChildrenNode;
			}
			return result;
		}
	}
}
