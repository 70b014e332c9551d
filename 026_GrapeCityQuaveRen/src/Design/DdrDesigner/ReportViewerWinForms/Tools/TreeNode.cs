/*
 * A named tree node with a child list, a parent link and an optional value, ordered by name and
 * searchable by name in depth-first order.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools
{
    internal sealed class TreeNode : IComparable
    {
        internal TreeNode(string name) : this(name, null, null)
        {
        }

        /// <summary>
        /// The parent link is only recorded; this node is not added to the parent's Nodes, so
        /// callers must add it separately.
        /// </summary>
        internal TreeNode(string name, TreeNode parentNode, object value)
        {
            Name = name;
            Nodes = new List<TreeNode>();
            Parent = parentNode;
            Value = value;
        }

        internal IList<TreeNode> Nodes { get; private set; }

        internal string Name { get; private set; }

        internal TreeNode Parent { get; private set; }

        internal object Value { get; private set; }

        /// <summary>
        /// Anything that is not a TreeNode, null included, makes this node compare greater. Names
        /// use culture-sensitive string comparison.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is TreeNode))
            {
                return 1;
            }

            return Name.CompareTo(((TreeNode) obj).Name);
        }

        /// <summary>
        /// Checks this node first, then searches children in list order, descending into each child
        /// before moving to the next sibling. If root has child A, with its own child X, and a
        /// later child also named X, A's X is returned. Returns null when nothing matches.
        /// </summary>
        internal TreeNode Search(string name)
        {
            return Name == name ? this : Search(name, this);
        }

        private static TreeNode Search(string name, TreeNode node)
        {
            if (node == null)
            {
                return null;
            }

            foreach (var childNode in node.Nodes)
            {
                if (childNode.Name == name)
                {
                    return childNode;
                }

                var result = Search(name, childNode);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
    }
}
