/*
 * Reshapes a tree of tablix member layout nodes, where each INode has a Size and a position is the
 * running sum of sizes from the root. Insert methods add a node beside, above or below a target.
 * They then wrap the other branches at the same position in generated satellite nodes and grow the
 * nodes that cross that position, so every branch keeps the same total extent. The remove, cut,
 * merge and split methods undo or reshape such structures. Child lists are changed by assigning a
 * new collection, not by editing the existing one, and callers supply the factories for new nodes.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations
{
    internal static class TreeOperations
    {
        public static void AddOutsideCrosswise(INode target, INode main, Func<INode> generateSatellite)
        {
            if (target.Parent == null)
                throw new InvalidOperationException("Cannot insert parent node for root node.");
            // The distance is the target's start position; level nodes are those whose running
            // size sum from the root is within a twip of it, and the satellites added later sit at
            // exactly those places.
            var root = target.FindRoot();
            var distance = target.StartPos();
            var closestNonZeroAncestorsOfLevelNodes = new[] { root }.Traverse<INode, Length>(
                n => n.Children,
                false,
                (a, aggr) => AlmostEquals(aggr, distance),
                (a, aggr) => aggr >= distance,
                (aggr, node) => node.Size + aggr).ToList();
            var previous = target;
            // Nodes that span past the distance grow by main.Size, so their branches stay as long
            // as the target's branch after main is inserted above it; the target itself is
            // excluded. A grouped member at position zero skips this step.
            if (closestNonZeroAncestorsOfLevelNodes.Any() && target.Item is TablixMember)
            {
                if (((TablixMember)target.Item).Grouping == null || distance > Length.Zero)
                {
                    foreach (var satellite in new[] { root }.Traverse<INode, Length>(n => n.Children, false,
                        (node, aggr) => !node.Equals(root) && node.Equals(target) == false && aggr > distance,
                        (node, aggr) => aggr >= distance,
                        (aggr, node) => node.Size + aggr).ToList())
                    {
                        satellite.Size += main.Size;
                    }
                }
            }

            // The aggregator is used for its side effect while walking upward from the target's
            // parent. On the first step the target is wrapped in main and each sibling in a fresh
            // satellite; on later steps the child on the path just climbed (previous) is kept as
            // is and its siblings are wrapped. The walk yields the first level node reached, or
            // root if none.
            var parent = new[] { target.Parent }.Traverse<INode, Length>(
                          i => i != null ? new[] { i.Parent } : null,
                          true,
                          (i, __) => closestNonZeroAncestorsOfLevelNodes.Contains(i),
                          (i, __) => closestNonZeroAncestorsOfLevelNodes.Contains(i),
                          (a, i) =>
                          {
                              var isPreviousTarget = previous.Equals(target);

                              var newSubtree = new List<INode>();
                              foreach (var child in i.Children)
                              {
                                  var isPrevious = child.Equals(previous);
                                  var wrapper = isPreviousTarget && isPrevious ? main : generateSatellite();
                                  if (!isPreviousTarget && isPrevious)
                                  {
                                      newSubtree.Add(child);
                                      continue;
                                  }
                                  wrapper.Children = new List<INode> { child };
                                  newSubtree.Add(wrapper);
                              }
                              i.Children = newSubtree;

                              previous = i;
                              return i.Size;
                          }).FirstOrDefault() ?? root;
            // Every other level node gets one satellite per child, so branches that the upward
            // walk did not touch also gain one level at this position.
            foreach (var level in closestNonZeroAncestorsOfLevelNodes.Except(new[] { parent }))
            {
                var children = new List<INode>();
                foreach (var child in level.Children)
                {
                    var tablixMember = generateSatellite();
                    tablixMember.Children = new List<INode> { child };
                    children.Add(tablixMember);
                }
                level.Children = children;
            }
        }

        /// <summary>
        /// Inserts main as the only child of target, taking over all of target's former children.
        /// The same level-alignment steps as AddOutsideCrosswise follow, measured from target's end
        /// position, and the root is excluded from the level set unless the distance is zero.
        /// </summary>
        public static void AddChildCrosswise(INode target, INode main, Func<INode> generateSatellite)
        {
            var root = target.FindRoot();
            var distance = target.EndPos();
            var closestNonZeroAncestorsOfLevelNodes = new[] { root }.Traverse<INode, Length>(
                n => n.Children,
                false,
                (node, aggr) => (!node.Equals(root) && AlmostEquals(aggr, distance)) || (distance.IsZero && aggr.IsZero),
                (node, aggr) => !node.Equals(root) && aggr >= distance,
                (aggr, node) => node.Size + aggr).ToList();
            // Must run before the upward walk: previous starts as main, so the first step keeps
            // main under target and wraps no extra satellite around it.
            main.Children = target.Children.ToList();
            target.Children = new List<INode> { main };
            var previous = main;
            if (closestNonZeroAncestorsOfLevelNodes.Any() && target.Item is TablixMember)
            {
                if (((TablixMember)target.Item).Grouping == null || distance > Length.Zero)
                {
                    foreach (var satellite in new[] { root }.Traverse<INode, Length>(n => n.Children, false,
                        (node, aggr) => !node.Equals(root) && node.Equals(target) == false && aggr > distance,
                        (node, aggr) => !node.Equals(root) && aggr >= distance,
                        (aggr, node) => node.Size + aggr).ToList())
                    {
                        satellite.Size += main.Size;
                    }
                }
            }
            var parent = new[] { target }.Traverse<INode, Length>(
                          i => i != null ? new[] { i.Parent } : null,
                          true,
                          (i, __) => closestNonZeroAncestorsOfLevelNodes.Contains(i),
                          (i, __) => closestNonZeroAncestorsOfLevelNodes.Contains(i),
                          (a, i) =>
                          {
                              var newSubtree = new List<INode>();
                              foreach (var child in i.Children)
                              {
                                  if (child.Equals(previous))
                                  {
                                      newSubtree.Add(child);
                                  }
                                  else
                                  {
                                      var tablixMember = generateSatellite();
                                      tablixMember.Children = new List<INode> { child };
                                      newSubtree.Add(tablixMember);
                                  }
                              }
                              i.Children = newSubtree;
                              previous = i;
                              return i.Size;
                          }).FirstOrDefault() ?? root;
            // Unlike AddOutsideCrosswise, each remaining level node gets a single satellite
            // holding all of its children, not one satellite per child.
            foreach (var level in closestNonZeroAncestorsOfLevelNodes.Except(new[] { parent }))
            {
                var tablixMember = generateSatellite();
                tablixMember.Children = level.Children.ToList();
                level.Children = new List<INode> { tablixMember };
            }
        }

        /// <summary>
        /// Inserts a new sibling from generateMain next to target and gives it a chain of
        /// satellites copied along target's first-child path, skipping levels without size, so the
        /// new branch reaches the same depth. Example: parent children [A, T, B] with before false
        /// gives index 2 and the result [A, T, main, B].
        /// </summary>
        public static void AddAdjacent(INode target, Func<INode, INode> generateMain, Func<INode, INode> generateSatellite, bool before)
        {
            var parent = target.Parent;
            if (parent == null)
                throw new InvalidOperationException("Cannot insert adjacent node for root node.");
            var index = parent.Children.IndexOf(target) + (before ? 0 : 1);
            var main = generateMain(target);
            var newParent = main;
            var nextLevel = target;
            // Each sized level on the first-child path yields one satellite built from that
            // level's node and nested under the previous one; unsized levels add nothing.
            while (nextLevel.Children.Any())
            {
                nextLevel = nextLevel.Children.First();
                if (!nextLevel.HasSize())
                    continue;

                var satellite = generateSatellite(nextLevel);
                newParent.Children = new[] { satellite };
                newParent = satellite;
            }
            var trueChildren = parent.Children.ToArray();
            parent.Children = trueChildren.Take(index).Concat(new[] { main }).Concat(trueChildren.Skip(index));
        }

        /// <summary>
        /// Inserts a new level at target's start (before) or end (after) position across every
        /// branch that has a boundary there. It grows nodes that cross that position by the new
        /// node's size.
        /// </summary>
        public static void AddInsideCrosswise(INode target, Func<INode> generateNode, bool before)
        {
            var root = target.FindRoot();
            // Wraps one node in a generated node and moves the node's color onto the wrapper, so
            // the colored span stays on the outermost node of that position.
            var add = new Func<INode, INode>(node =>
            {
                var newNode = generateNode();
                newNode.Color = node.Color;
                node.Color = null;
                newNode.Children = new[] { node };
                return newNode;
            });
            if (before)
            {
                var distance = target.StartPos();
                var line = new[] { root }.Traverse<INode, Length>(i => i.Children, false,
                    (node, aggr) => !node.Equals(root) && AlmostEquals(aggr, distance),
                    (node, aggr) => !node.Equals(root) && aggr >= distance,
                    (aggr, node) => (node.Parent != null ? node.Parent.Size : node.Size) + aggr)
                    .ToList();

                if (line.Any() && target.Item is TablixMember && (((TablixMember)target.Item).Grouping == null || distance > Length.Zero))
                {
                    foreach (var satellite in new[] { root }.Traverse<INode, Length>(i => i.Children, false,
                        (node, aggr) => !node.Equals(root) && aggr > distance,
                        (node, aggr) => aggr >= distance,
                        (aggr, node) => node.Size + aggr).ToList())
                    {
                        satellite.Size += generateNode().Size;
                    }
                }
                // Each parent of a line node has its child list replaced by the wrapped nodes.
                line.ProcessWithParentUpdate(add);
            }
            else
            {
                var distance = target.EndPos();
                var children = new[] { root }.Traverse<INode, Length>(
                    i => i.Children,
                    false,
                    (node, aggr) => !node.Equals(root) && AlmostEquals(aggr, distance),
                    (node, aggr) => !node.Equals(root) && aggr >= distance,
                    (aggr, node) => node.Size + aggr).ToList();

                // Crossing nodes are grown only while handling the first level node, so their size
                // increases by one new node's size and not once per level.
                bool isFirst = true;
                foreach (var level in children)
                {
                    var temp = level.Children.ToArray();
                    var treeNodes = generateNode();
                    treeNodes.Children = temp;
                    level.Children = new[] { treeNodes };

                    if (!isFirst)
                        continue;
                    foreach (var x in new[] { root }.Traverse<INode, Length>(i => i.Children, false, (node, aggr) => !node.Equals(root) && aggr > distance,
                        (node, aggr) => !node.Equals(root) && aggr >= distance,
                        (aggr, node) => node.Size + aggr).ToList())
                    {
                        x.Size += treeNodes.Size;
                    }
                    isFirst = false;
                }
            }
        }

        /// <summary>
        /// Compares two lengths to within one twip, to absorb rounding in summed sizes: 100 and 101
        /// twips are equal, 100 and 102 are not.
        /// </summary>
        public static bool AlmostEquals(Length l1, Length l2)
        {
            return Math.Abs(l1.ToTwips() - l2.ToTwips()) <= 1;
        }

        /// <summary>
        /// Replaces target in its parent's list with target's own children, keeping their order:
        /// parent [A, T, B] with T holding [x, y] becomes [A, x, y, B].
        /// </summary>
        public static void RemoveNode(INode target)
        {
            var parent = target.Parent;
            if (parent == null)
                throw new InvalidOperationException("Cannot remove root node.");
            var children = parent.Children.ToList();
            int idx = children.IndexOf(target);
            children.InsertRange(idx + 1, target.Children.ToList());
            children.RemoveAt(idx);
            parent.Children = children;
        }

        /// <summary>
        /// Removes the branch that holds target. The removal point is the highest ancestor,
        /// starting at target, that is still a single child, stopping below the root's children.
        /// The method returns the removed node and its descendants so the caller can dispose of
        /// them.
        /// </summary>
        public static IEnumerable<INode> RemoveAdjacent(INode target)
        {
            var parent = target.Parent;
            if (parent == null)
                throw new InvalidOperationException("Cannot remove root node.");
            var nodeToDelete = new[] { target }.Traverse(i => new[] { i.Parent }, i => i.Parent.Parent == null || i.Parent.Children.Count() > 1).First();
            var grandParent = nodeToDelete.Parent;
            var grandParentChildren = grandParent.Children.ToList();
            grandParentChildren.Remove(nodeToDelete);
            grandParent.Children = grandParentChildren;
            var result = new List<INode>();
            result.AddRange(new[] { nodeToDelete }.Traverse(i => i.Children.ToArray(), true, x => true));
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
        /// Removes the span from startPos to endPos from every node that overlaps it, shrinking
        /// sizes. Nodes that reach zero size give up their Value, which is collected and returned,
        /// and lose their place in the tree unless they still hold a color or have no children.
        /// </summary>
        public static IEnumerable<object> CutOutCrosswise(INode treeRoot, Length startPos, Length endPos, bool removeColorNodes)
        {
            if (treeRoot == null)
                throw new ArgumentException("treeRoot");
            if (endPos <= startPos)
                throw new InvalidOperationException("The end position must be greater than the start position.");
            // Start and end positions are read before any size changes, since shrinking a node
            // would shift the positions computed for nodes below it. Nodes are processed
            // deepest-ending first.
            var nodes = new[] { treeRoot }.
                Traverse<INode, Length>(i => i.Children, false,
                (node, aggr) => !node.Equals(treeRoot) &&
                    (((aggr > startPos) && aggr - node.Size < endPos) || (!node.HasSize() && AlmostEquals(aggr, startPos))),
                (node, aggr) => !node.Equals(treeRoot) && aggr - node.Size >= endPos, (aggr, node) => node.Size + aggr).
                ToList().
                Select(n => new { Node = n, StartPos = n.StartPos(), EndPos = n.EndPos() }).
                OrderByDescending(n => n.EndPos);
            var values = new List<object>();
            foreach (var stored in nodes)
            {
                var node = stored.Node;
                var nodeStartPos = stored.StartPos;
                var nodeEndPos = stored.EndPos;
                // The overlap of node and cut: a node from 1in to 3in cut from 2in to 4in loses
                // min(4,3) minus max(2,1), which is 1in.
                var nodeSize = Min(endPos, nodeEndPos) - Max(startPos, nodeStartPos);
                if (node.HasSize())
                {
                    node.Size -= nodeSize;
                    if (!node.HasSize())
                    {
                        values.Add(node.Value);
                        node.Value = null;
                    }
                }

                if (node.Size < Length.Zero) throw new Exception("The node size is negative");
                if (node.HasSize())
                {
                    continue;
                }
                // With removeColorNodes, a color on an emptied node is dropped, so the node can
                // then be spliced out like an uncolored one.
                if (node.Color != null && removeColorNodes)
                {
                    node.Color = null;
                }
                if (node.Color == null && node.Children.Any())
                {
                    RemoveNode(node);
                }
            }
            return values;
        }

        /// <summary>
        /// Merges a vertical chain of nodes into its first element. The list must hold exactly one
        /// top node (its parent is outside the list) and one bottom node (not followed by a single
        /// in-list child), with at most one colored node. The first node takes the bottom's
        /// children and the top's place, and its size becomes start plus all sizes: start 0 with
        /// sizes 1, 1 and 0.5 gives 2.5.
        /// </summary>
        public static IEnumerable<INode> MergeAdjacent(IEnumerable<INode> mergingNodes, Length start)
        {
            var mergingList = mergingNodes.ToList();
            INode rotateNode = mergingList[0];
            var parents = mergingList.Where(node => !mergingList.Contains(node.Parent)).ToList();
            var children = mergingList.Where(node => node.Children.Count() != 1 || !mergingList.Contains(node.Children.First())).ToList();
            if (parents.Count != 1 || children.Count != 1 || mergingList.Count(node => node.Color != null) > 1)
                throw new InvalidOperationException("Incorrect merging nodes!");
            var parent = parents[0];
            var child = children[0];
            if (!rotateNode.Equals(child))
                rotateNode.Children = child.Children;
            if (!rotateNode.Equals(parent))
            {
                var parentParent = parent.Parent;
                var parentParentChildren = parentParent.Children.ToList();
                int idx = parentParentChildren.IndexOf(parent);
                parentParentChildren.Insert(idx + 1, rotateNode);
                parentParentChildren.RemoveAt(idx);
                parentParent.Children = parentParentChildren;
            }
            // The returned nodes are the others, now detached, for the caller to discard.
            rotateNode.Size = mergingList.Aggregate(start, (length, node) => node.Size + length);
            mergingList.Remove(rotateNode);
            return mergingList;
        }

        /// <summary>
        /// Merges sibling nodes into the first one. Its children become all merged siblings'
        /// children in parent order, and a sibling with no children contributes one generated
        /// zero-size leaf, so every merged sibling still fills one slot. The parent keeps the
        /// unmerged children and the survivor in their original order.
        /// </summary>
        public static IEnumerable<INode> MergeCrosswise(IEnumerable<INode> mergingNodes, Func<INode> generateZeroSizeLeaf)
        {
            var mergingList = mergingNodes.ToList();
            var rotateNode = mergingList[0];
            if (mergingList.Any(node => !node.Parent.Equals(rotateNode.Parent)))
                throw new InvalidOperationException("Incorrect method arguments!");
            var parent = rotateNode.Parent;
            var children = parent.Children as IEnumerable<INode>;
            var mergingNodesChildren = new List<INode>();
            var parentNodesChildren = new List<INode>();
            foreach (var child in children)
            {
                if (mergingList.Contains(child))
                {
                    if (child.Children.Any())
                        mergingNodesChildren.AddRange(child.Children);
                    else
                        mergingNodesChildren.Add(generateZeroSizeLeaf());
                }
                if (!mergingList.Contains(child) || child.Equals(rotateNode))
                    parentNodesChildren.Add(child);
            }
            rotateNode.Children = mergingNodesChildren;
            parent.Children = parentNodesChildren;
            mergingList.Remove(rotateNode);
            return mergingList;
        }

        /// <summary>
        /// Splits target so that each of its children gets its own node: target keeps the first
        /// child and new satellites hold the rest, inserted right after target. Example: children
        /// [a, b, c] become target[a], s1[b], s2[c]. A target with no children is left as is, and
        /// the returned list starts with target.
        /// </summary>
        public static IEnumerable<INode> SplitCrosswise(INode target, Func<INode> generateZeroSizeLeaf, Func<INode> generateSatellite)
        {
            var parent = target.Parent;
            if (parent == null)
                throw new InvalidOperationException("Cannot split the root node.");
            var nodesForInsert = new List<INode> { target };
            // A colored target is first wrapped in a zero-size node that takes the color, and the
            // pieces are inserted under that node. The color then still covers all the pieces as
            // one span.
            if (target.IsColored())
            {
                var colorNode = generateZeroSizeLeaf();
                colorNode.Color = target.Color;
                colorNode.Children = new[] { target };
                target.Color = null;
                var parentNodeChildren = parent.Children.ToArray();
                parentNodeChildren[parentNodeChildren.IndexOf(target)] = colorNode;
                parent.Children = parentNodeChildren;
                parent = colorNode;
            }
            var targetChildren = target.Children.ToArray();
            for (int idx = 1; idx < targetChildren.Length; idx++)
            {
                nodesForInsert.Add(generateSatellite());
            }
            for (int idx = 0; idx < targetChildren.Length; idx++)
            {
                nodesForInsert[idx].Children = new[] { targetChildren[idx] };
            }
            var parentChildren = parent.Children.ToList();
            int indexOfTarget = parentChildren.IndexOf(target);
            parentChildren.InsertRange(indexOfTarget + 1, nodesForInsert.Where(x => x != target));
            parent.Children = parentChildren;
            return nodesForInsert;
        }

        /// <summary>
        /// Cuts target's size at each level boundary inside its span and stacks the pieces as a
        /// chain below it. Example: target from 0 to 3in with boundaries at 1in, 2in and 3in keeps
        /// 1in and gets two 1in satellites, the last holding the old children. At least one
        /// boundary in the range after the start, up to and including the end, is needed.
        /// </summary>
        public static void SplitAdjacent(INode target, Func<Length, INode> generateSatellite)
        {
            var parent = target.Parent;
            if (parent == null)
                throw new InvalidOperationException("Cannot split the root node.");
            var root = target.FindRoot();
            var startDistance = target.StartPos();
            var endDistance = target.EndPos();
            var lvlBounds = root.LevelsBounds().
                Where(x => x > startDistance && x <= endDistance).
                Select(x => x - startDistance).ToArray();
            var subNodesSizes = new List<Length> { lvlBounds[0] };
            for (int i = 1; i < lvlBounds.Length; i++)
            {
                subNodesSizes.Add(lvlBounds[i] - lvlBounds[i - 1]);
            }
            target.Size = subNodesSizes[0];
            subNodesSizes.RemoveAt(0);
            var mainChild = GetMainNodeChildren(subNodesSizes, generateSatellite, target.Children.ToArray());
            if (mainChild != null)
                target.Children = new[] { mainChild };
        }

        /// <summary>
        /// Recursively consumes sizes from the front of the shared list, building one satellite per
        /// size nested in order. The deepest satellite receives the original children, and an empty
        /// list yields null.
        /// </summary>
        private static INode GetMainNodeChildren(IList<Length> sizes, Func<Length, INode> generateSatellite, INode[] oldChildrenNode)
        {
            if (!sizes.Any())
                return null;
            if (sizes[0] == null)
                return null;
            var size = sizes[0];
            var newNode = generateSatellite(size);
            var res = newNode;
            sizes.RemoveAt(0);
            var nextLevel = GetMainNodeChildren(sizes, generateSatellite, oldChildrenNode);
            if (nextLevel != null)
                newNode.Children = new[] { nextLevel };
            else if (oldChildrenNode.Length != 0)
                newNode.Children = oldChildrenNode;
            return res;
        }

        /// <summary>
        /// Adds a total by cloning the path from target up to its color boundary, together with
        /// target's subtree. The path stops at a colored sized node or at a node whose parent is a
        /// zero-size color node. The clone is inserted next to the top of that path, or next to the
        /// zero-size color parent, before or after it, and the cloned top node is returned.
        /// </summary>
        public static INode AddTotal(INode target, bool before, Func<INode, INode> cloneNode)
        {
            var nodeForClone = new[] { target }.Traverse(
                node => node != null ? new[] { node.Parent } : null,
                true,
                _ => true,
                node =>
                {
                    return (node.Color != null && node.HasSize()) ||
                        (node.Parent != null && node.Parent.Color != null && !node.Parent.HasSize());
                }).ToList();

            if (nodeForClone.Count == 0)
                throw new InvalidOperationException("Color node not found");

            var inNode = nodeForClone.Last();
            var colorNode = cloneNode(inNode);
            var lastNode = colorNode;
            // The path list runs from target upward, so it is cloned in reverse so that the clones
            // nest top-down, ending at the clone of target.
            for (int j = nodeForClone.Count - 2; j >= 0; j--)
            {
                var clonedNode = cloneNode(nodeForClone[j]);
                lastNode.Children = new[] { clonedNode };
                lastNode = clonedNode;
            }
            foreach (var child in nodeForClone.First().Children)
            {
                CloneTree(child, lastNode, cloneNode);
            }
            // When the top node sits inside a zero-size color wrapper, the clone goes beside the
            // wrapper, so the new total stays outside that color span.
            bool useColorParent = inNode.Parent.Color != null && !inNode.Parent.HasSize();
            var inParent = useColorParent ? inNode.Parent.Parent : inNode.Parent;
            var pos = inParent.Children.IndexOf(useColorParent ? inNode.Parent : inNode);
            var children = inParent.Children.ToList();
            if (before)
                children.Insert(pos, colorNode);
            else
                children.Insert(pos + 1, colorNode);
            inParent.Children = children;
            return colorNode;
        }


        /// <summary>
        /// Wraps each node through getNode and groups the results by the original parent. Each
        /// parent's child list is then replaced wholesale by its group, so any child of that parent
        /// missing from nodes drops out of the list.
        /// </summary>
        private static void ProcessWithParentUpdate(this IEnumerable<INode> nodes, Func<INode, INode> getNode)
        {
            var children = new Dictionary<INode, List<INode>>();
            foreach (var node in nodes)
            {
                var node1 = node;
                var parent = node.Parent;
                var clone = getNode(node1);
                List<INode> list;
                if (!children.TryGetValue(parent, out list))
                {
                    list = new List<INode>();
                    children.Add(parent, list);
                }
                list.Add(clone);
            }
            foreach (var pair in children)
            {
                pair.Key.Children = pair.Value;
            }
        }

        /// <summary>
        /// Clones a subtree under clonedParent. Zero-size color nodes are not copied: their
        /// children are cloned straight under clonedParent, so the copy carries no empty color
        /// wrappers.
        /// </summary>
        private static void CloneTree(INode node, INode clonedParent, Func<INode, INode> cloneNode)
        {
            if (node.Color == null || node.HasSize())
            {
                var children = clonedParent.Children.ToList();
                var clonedNode = cloneNode(node);
                children.Add(clonedNode);
                clonedParent.Children = children;

                foreach (var child in node.Children)
                {
                    CloneTree(child, clonedNode, cloneNode);
                }
            }
            else
            {
                foreach (var child in node.Children)
                {
                    CloneTree(child, clonedParent, cloneNode);
                }
            }
        }
    }
}
