/*
 * Keeps items in a binary search tree ordered by a caller-supplied comparer, balanced by red and
 * black node coloring. Callers get Node objects directly and can walk them in order with Min, Max,
 * GetNextNode and GetPreviousNode. A caller can also change a node's Value and call Resort to move
 * the node to its new place. After linking or unlinking a node, Add and Remove restore the
 * coloring rules through RotateLeft and RotateRight, which relink parents and children and update
 * the root without touching colors. Remove may detach a different node object than the one that
 * held the item, so callers must use the node it returns.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.CalcEngine.Data
{
    /// <summary>
    /// Implementation of red-black tree algorithm in C#
    /// </summary>
    internal sealed class RedBlackTree<T>
    {
        private IComparer<T> _comparer;
        private Node _root;
        /// <summary>
        /// When false, adding an item that compares equal overwrites the stored value instead of
        /// inserting a second node.
        /// </summary>
        private bool _allowDuplicates;

        /// <summary>
        /// Create a new instance of <see cref="RedBlackTree{T}" /> class.
        /// </summary>
        /// <param name="comparer"></param>
        /// <param name="allowDuplicates"></param>
        public RedBlackTree(IComparer<T> comparer, bool allowDuplicates)
        {
            _comparer = comparer;
            _allowDuplicates = allowDuplicates;
        }

        /// <summary>
        /// Only the root reference is dropped, so nodes held by callers keep their old links.
        /// </summary>
        public void Clear()
        {
            _root = null;
        }

        /// <summary>
        /// Returns the new node in every case. When duplicates are not allowed and an equal item
        /// already exists, the existing node takes the value and the returned node is not linked
        /// into the tree.
        /// </summary>
        public Node Add(T item)
        {
            Node newNode = new Node(item);
            Add(newNode);
            return newNode;
        }

        private void Add(Node item)
        {
            T key = item.Value;

            // Get the root of our tree and store it in a temp node
            Node currentNode = _root;

            // Start by assuming our node will be red and have 2 black
            // children. We won't know the parent at this point because
            // we don't know where it will go in the tree, so set it to
            // null.
            item.Color = Color.Red;
            item.Parent = null;
            item.Left = null;
            item.Right = null;

            // If there's no root node, that means the tree is empty, so
            // our new node goes there. It also needs to follow the rule
            // of having a black parent, so set it to black and return.
            if (currentNode == null)
            {
                _root = item;
                item.Color = Color.Black;
                return;
            }

            // If we found a root node, loop through the tree starting at the
            // root node and doing comparisons until the correct parent is
            // found for our new node and it is added.
            while (true)
            {
                int result = _comparer.Compare(key, currentNode.Value);

                if (!_allowDuplicates && result == 0)
                {
                    currentNode.Value = item.Value;
                    return;
                }

                // Equal keys go left, so a newly added item is placed before any equal items it
                // meets on the way down.
                if (result <= 0)
                {
                    if (currentNode.Left == null)
                    {
                        currentNode.Left = item;
                        item.Parent = currentNode;
                        break;
                    }

                    currentNode = currentNode.Left;
                }
                else
                {
                    if (currentNode.Right == null)
                    {
                        currentNode.Right = item;
                        item.Parent = currentNode;
                        break;
                    }

                    currentNode = currentNode.Right;
                }
            }

            // Once we find the parent, we have to check our rules to make sure
            // we don't have a red node followed by a red child and that all
            // our nodes are the correct colors.
            while (item.Parent.Color == Color.Red)
            {
                // Here item is the red node being repaired and currentNode is its red parent.
                // Because the root is kept black, a red parent has a parent of its own, so the
                // grandparent exists. The uncle is the grandparent's other child, and a null uncle
                // counts as black.
                Node uncle = (currentNode == currentNode.Parent.Left) ? currentNode.Parent.Right : currentNode.Parent.Left;

                if (uncle != null && uncle.Color == Color.Red)
                {
                    // Red uncle: the parent and uncle turn black, the grandparent turns red, and
                    // the repair continues two levels up. When the grandparent is the root, it is
                    // left black and the loop ends.
                    currentNode.Color = uncle.Color = Color.Black;
                    item = currentNode.Parent;
                    currentNode = item.Parent;

                    if (currentNode == null)
                    {
                        break;
                    }

                    item.Color = Color.Red;
                }
                else
                {
                    // Black or missing uncle with item on the inner side: a rotation at the parent
                    // turns the zig-zag into a straight line. Then item and currentNode swap
                    // roles, so the old parent becomes the child.
                    if ((item == currentNode.Right) && (currentNode == currentNode.Parent.Left))
                    {
                        RotateLeft(currentNode);
                        currentNode = item;
                        item = item.Left;
                    }
                    else if ((item == currentNode.Left) && (currentNode == currentNode.Parent.Right))
                    {
                        RotateRight(currentNode);
                        currentNode = item;
                        item = item.Right;
                    }

                    // Straight line: the parent turns black and the grandparent red, and rotating
                    // the grandparent puts the black parent on top, which ends the repair.
                    currentNode.Color = Color.Black;
                    currentNode.Parent.Color = Color.Red;

                    if ((item == currentNode.Left) && (currentNode == currentNode.Parent.Left))
                    {
                        RotateRight(currentNode.Parent);
                    }
                    else if ((item == currentNode.Right) && (currentNode == currentNode.Parent.Right))
                    {
                        RotateLeft(currentNode.Parent);
                    }

                    //Break the loop, we're done
                    break;
                }
            }
        }

        /// <summary>
        /// Returns null when no equal item exists. With duplicates, Find returns the first equal
        /// node on its search path.
        /// </summary>
        public Node Remove(T item)
        {
            Node node = Find(item);
            if (node == null)
            {
                return null;
            }
            return Remove(node);
        }

        /// <summary>
        /// Unlinks one node and returns the node object actually detached, carrying the removed
        /// value. With two children, the in-order predecessor's value is copied into node and the
        /// predecessor is unlinked instead. In that case the returned object differs from the
        /// argument, which stays in the tree holding the predecessor's value.
        /// </summary>
        private Node Remove(Node node)
        {
            T value = node.Value;

            Node child;
            if (node.Left != null && node.Right != null)
            {
                Node replace = node.Left;
                while (replace.Right != null)
                {
                    replace = replace.Right;
                }

                node.Value = replace.Value;
                node = replace;
            }

            // At this point node has at most one child, which takes its place.
            child = (node.Left != null) ? node.Left : node.Right;
            if (node.Parent != null)
            {
                if (node.Parent.Right == node)
                {
                    node.Parent.Right = child;
                }
                else
                {
                    node.Parent.Left = child;
                }
            }
            else
            {
                _root = child;
            }

            Node parent = node.Parent;
            if (child != null)
            {
                child.Parent = parent;
            }

            // Removing a red node leaves black counts unchanged. A black node replaced by a red
            // child is repaired by painting the child black. Otherwise the child's side is one
            // black short, and the loop below repairs that while moving upward.
            if (node.Color == Color.Black)
            {
                if (child != null && child.Color == Color.Red)
                {
                    child.Color = Color.Black;
                }
                else
                {
                    Node sibling = null;

                    while (parent != null)
                    {
                        sibling = (child == parent.Left) ? parent.Right : parent.Left;

                        // Red sibling: recolor and rotate the parent so that the new sibling is
                        // black, which reduces to the remaining cases.
                        if (sibling.Color == Color.Red)
                        {
                            parent.Color = Color.Red;
                            sibling.Color = Color.Black;

                            if (child == parent.Left)
                            {
                                RotateLeft(parent);
                            }
                            else
                            {
                                RotateRight(parent);
                            }

                            sibling = (child == parent.Left) ? parent.Right : parent.Left;
                        }

                        // Black parent, sibling and nephews: painting the sibling red balances
                        // this subtree but shortens it, so the missing black moves up to the
                        // parent.
                        if (parent.Color == Color.Black && sibling.Color == Color.Black &&
                            (sibling.Left == null || sibling.Left.Color == Color.Black) &&
                            (sibling.Right == null || sibling.Right.Color == Color.Black))
                        {
                            if (sibling != null)
                            {
                                sibling.Color = Color.Red;
                            }

                            child = parent;
                            parent = child.Parent;
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (parent != null)
                    {
                        // Red parent with a black sibling and black nephews: swapping the colors
                        // of parent and sibling restores the count with no further work.
                        if (parent.Color == Color.Red && sibling.Color == Color.Black &&
                            (sibling.Left == null || sibling.Left.Color == Color.Black) &&
                            (sibling.Right == null || sibling.Right.Color == Color.Black))
                        {
                            if (sibling != null)
                            {
                                sibling.Color = Color.Red;
                            }

                            parent.Color = Color.Black;
                        }
                        else
                        {
                            // Near nephew red and far nephew black: rotate the sibling so that the
                            // red nephew becomes the far one.
                            if (child == parent.Left && sibling.Color == Color.Black &&
                                sibling.Left != null && sibling.Left.Color == Color.Red &&
                                (sibling.Right == null || sibling.Right.Color == Color.Black))
                            {

                                sibling.Color = Color.Red;
                                sibling.Left.Color = Color.Black;

                                RotateRight(sibling);

                                sibling = (child == parent.Left) ? parent.Right : parent.Left;
                            }
                            else if (child == parent.Right && sibling.Color == Color.Black &&
                                sibling.Right != null && sibling.Right.Color == Color.Red &&
                                (sibling.Left == null || sibling.Left.Color == Color.Black))
                            {
                                sibling.Color = Color.Red;
                                sibling.Right.Color = Color.Black;

                                RotateLeft(sibling);

                                sibling = (child == parent.Left) ? parent.Right : parent.Left;
                            }

                            // Far nephew red: the sibling takes the parent's color, and the parent
                            // and far nephew turn black. Rotating the parent then moves the extra
                            // black onto the short side.
                            sibling.Color = parent.Color;
                            parent.Color = Color.Black;

                            if (child == parent.Left)
                            {
                                sibling.Right.Color = Color.Black;
                                RotateLeft(parent);
                            }
                            else
                            {
                                sibling.Left.Color = Color.Black;
                                RotateRight(parent);
                            }
                        }
                    }
                }
            }

            // The detached node gets back the removed value, which matters when it is the
            // predecessor whose value was copied away.
            node.Value = value;
            return node;
        }

        /// <summary>
        /// Binary search by comparer; returns null when nothing compares equal.
        /// </summary>
        public Node Find(T element)
        {
            Node current = _root;
            while (current != null)
            {
                int result = _comparer.Compare(element, current.Value);
                if (result == 0)
                {
                    return current;
                }

                current = result < 0 ? current.Left : current.Right;
            }
            return null;
        }

        /// <summary>
        /// Leftmost node, or null for an empty tree; Max below mirrors this.
        /// </summary>
        public Node Min()
        {
            Node n = _root;
            while ((n != null) && (n.Left != null))
            {
                n = n.Left;
            }
            return n;
        }

        public Node Max()
        {
            Node n = _root;
            while ((n != null) && (n.Right != null))
            {
                n = n.Right;
            }
            return n;
        }

        /// <summary>
        /// In-order successor: the leftmost node of the right subtree, or else the first ancestor
        /// reached by coming up from a left child. Returns null after the maximum.
        /// </summary>
        public Node GetNextNode(Node node)
        {
            if (node == null)
            {
                return null;
            }

            if (node.Right == null)
            {
                Node child;
                do
                {
                    child = node;
                    node = node.Parent;
                    if (node == null)
                    {
                        break;
                    }
                } while (child == node.Right);
            }
            else
            {
                node = node.Right;
                while (node.Left != null)
                {
                    node = node.Left;
                }
            }
            return node;
        }

        /// <summary>
        /// In-order predecessor, mirroring GetNextNode; returns null before the minimum.
        /// </summary>
        public Node GetPreviousNode(Node node)
        {
            if (node == null)
            {
                return null;
            }

            if (node.Left == null)
            {
                Node child;
                do
                {
                    child = node;
                    node = node.Parent;
                    if (node == null)
                    {
                        break;
                    }
                } while (child == node.Left);
            }
            else
            {
                node = node.Left;
                while (node.Right != null)
                {
                    node = node.Right;
                }
            }
            return node;
        }

        /// <summary>
        /// Repositions a node whose Value the caller has changed. Remove returns the detached node,
        /// which holds the changed value, and Add inserts it again as a fresh red leaf. The
        /// returned node may be a different object from the argument.
        /// </summary>
        public Node Resort(Node node)
        {
            node = Remove(node);
            Add(node);
            return node;
        }

        /// <summary>
        /// Left rotation: the right child moves up into leftNode's place and leftNode becomes its
        /// left child, taking over the right child's former left subtree. Colors are not changed.
        /// </summary>
        private void RotateLeft(Node leftNode)
        {
            Node rightNode = leftNode.Right;
            
            leftNode.Right = rightNode.Left;
            rightNode.Left = leftNode;

            if (leftNode.Parent != null)
            {
                if (leftNode == leftNode.Parent.Left)
                {
                    leftNode.Parent.Left = rightNode;
                }
                else
                {
                    leftNode.Parent.Right = rightNode;
                }
            }
            else
            {
                _root = rightNode;
            }

            rightNode.Parent = leftNode.Parent;
            leftNode.Parent = rightNode;

            if (leftNode.Right != null)
            {
                leftNode.Right.Parent = leftNode;
            }
        }

        /// <summary>
        /// Mirror of RotateLeft: the left child moves up and rightNode takes over its former right
        /// subtree.
        /// </summary>
        private void RotateRight(Node rightNode)
        {
            Node leftNode = rightNode.Left;

            rightNode.Left = leftNode.Right;
            leftNode.Right = rightNode;

            if (rightNode.Parent != null)
            {
                if (rightNode == rightNode.Parent.Left)
                {
                    rightNode.Parent.Left = leftNode;
                }
                else
                {
                    rightNode.Parent.Right = leftNode;
                }
            }
            else
            {
                _root = leftNode;
            }

            leftNode.Parent = rightNode.Parent;
            rightNode.Parent = leftNode;

            if (rightNode.Left != null)
            {
                rightNode.Left.Parent = rightNode;
            }
        }

        /// <summary>
        /// Build-in nodes in <see cref="RedBlackTree{T}" />.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed class Node
        {
            /// <summary>
            /// The tree links these public fields directly, so changing Left, Right or Parent from
            /// outside breaks its structure; to change Value, follow up with Resort.
            /// </summary>
            public Node Left;
            public Node Right;
            public Node Parent;
            public Color Color;
            public T Value;

            /// <summary>
            /// Create a new instance of <see cref="Node" /> class.
            /// </summary>
            /// <param name="value"></param>
            public Node(T value)
            {
                Value = value;
            }
        }

        /// <summary>
        /// Red is 0, so a Node created without an explicit color starts red.
        /// </summary>
        internal enum Color : byte
        {
            Red = 0,
            Black = 1
        }
    }
}
