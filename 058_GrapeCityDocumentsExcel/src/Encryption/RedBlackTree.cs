/*
 * Converts a node tree between two forms: Parent references with ordered Children lists, and a
 * flat list where each node's Child, Left and Right are indices into that list. Build flattens the
 * tree: each storage's children are sorted and arranged as a balanced binary tree of siblings, and
 * the middle element becomes the parent's Child. RebuildLinks reverses this, turning those indices
 * back into Parent and Children references. Both rely on the Visited flags.
 */
namespace GrapeCity.Documents.Excel.Encryption
{
    using System.Collections.Generic;
    using System.Linq;

    internal class RedBlackTree
    {
        /// <summary>
        /// The root is always at index 0, and each sibling group is appended as a block before any
        /// of its descendants; the returned order is the order the entries are written in.
        /// </summary>
        public static List<TNode> Build<TNode>(TNode root) where TNode : RedBlackTreeNode<TNode>
        {
            List<TNode> list = new List<TNode>();
            RedBlackTree.ResetNode(root);
            list.Add(root);
            root.Child = RedBlackTree.AssignLinks<TNode>(root, list);
            return list;
        }

        /// <summary>
        /// A left sibling is inserted just before node in its parent's Children and a right sibling
        /// just after, so Children comes out in the in-order sequence of the sibling tree. Index 0
        /// is the root, so only links greater than 0 are followed.
        /// </summary>
        public static void RebuildLinks<TNode>(TNode node, List<TNode> nodes) where TNode : RedBlackTreeNode<TNode>
        {
            if (node.Visited)
            {
                return;
            }

            node.Visited = true;
            if (node.Child > 0)
            {
                TNode child = nodes[node.Child];
                child.Parent = node;
                node.Children.Add(child);
                RedBlackTree.RebuildLinks(child, nodes);
            }

            if (node.Left > 0)
            {
                TNode left = nodes[node.Left];
                left.Parent = node.Parent;
                int index = node.Parent.Children.IndexOf(node);
                left.Parent.Children.Insert(index, left);
                RedBlackTree.RebuildLinks(left, nodes);
            }

            if (node.Right > 0)
            {
                TNode right = nodes[node.Right];
                right.Parent = node.Parent;
                int index2 = node.Parent.Children.IndexOf(node) + 1;
                node.Parent.Children.Insert(index2, right);
                RedBlackTree.RebuildLinks(right, nodes);
            }
        }

        private static void ResetNode(RedBlackNodeData node)
        {
            node.Left = -1;
            node.Right = -1;
            node.Visited = false;
        }

        /// <summary>
        /// Returns the list index of the subtree root for node's children, or -1 when there are
        /// none. offset is nodes.Count because the sorted children are appended right after.
        /// Example: a root with children A, B and C at indices 1 to 3 gets Child 2, with B.Left 1
        /// and B.Right 3.
        /// </summary>
        private static int AssignLinks<TNode>(TNode node, List<TNode> nodes) where TNode : RedBlackTreeNode<TNode>
        {
            int rootIndex = -1;
            node.Color = NodeColor.Black;
            List<TNode> list = node.Children;
            bool flag = list.Count == 0;
            int result;
            if (flag)
            {
                result = rootIndex;
            }
            else
            {
                foreach (TNode child in list)
                {
                    RedBlackTree.ResetNode(child);
                }

                list.Sort();
                rootIndex = RedBlackTree.BuildSubtree<TNode>(list, nodes.Count, -1, 0, list.Count - 1);
                nodes.AddRange(list);
                foreach (TNode child in list)
                {
                    child.Child = RedBlackTree.AssignLinks<TNode>(child, nodes);
                }

                result = rootIndex;
            }

            return result;
        }

        /// <summary>
        /// Returns the list index for the range [low, high] of siblings: its middle element, linked
        /// to the middles of both halves. Values are positions in siblings plus offset.
        /// </summary>
        private static int BuildSubtree<TNode>(List<TNode> siblings, int offset, int current, int low, int high) where TNode : RedBlackTreeNode<TNode>
        {
            int middle = RedBlackTree.Middle(low, high);
            TNode node = siblings[middle];
            // An empty left range lands back on an already placed node. For two siblings,
            // Middle(0, -1) is 0, the node itself, so its Left keeps current, -1, and only Right
            // is linked.
            bool flag = node.Visited;
            int result;
            if (flag)
            {
                result = current;
            }
            else
            {
                node.Visited = true;
                bool flag2 = low == high;
                if (flag2)
                {
                    result = low + offset;
                }
                else
                {
                    int half = middle / 2;
                    bool flag3 = half <= 0;
                    if (flag3)
                    {
                        half = 1;
                    }

                    int leftMiddle = RedBlackTree.Middle(low, middle - 1);
                    int rightMiddle = RedBlackTree.Middle(middle + 1, high);
                    bool flag4 = half == 1 && siblings[leftMiddle].Visited && siblings[rightMiddle].Visited;
                    if (flag4)
                    {
                        result = middle + offset;
                    }
                    else
                    {
                        bool flag5 = leftMiddle > -1 && leftMiddle >= low;
                        if (flag5)
                        {
                            node.Left = RedBlackTree.BuildSubtree<TNode>(siblings, offset, node.Left, low, middle - 1);
                        }

                        bool flag6 = rightMiddle < siblings.Count && rightMiddle <= high;
                        if (flag6)
                        {
                            node.Right = RedBlackTree.BuildSubtree<TNode>(siblings, offset, node.Right, middle + 1, high);
                        }

                        result = middle + offset;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Midpoint rounded toward low; (high - low) / 2 truncates toward zero, so Middle(0, -1) is
        /// 0.
        /// </summary>
        private static int Middle(int low, int high)
        {
            int half = (high - low) / 2;
            return low + half;
        }
    }
}
