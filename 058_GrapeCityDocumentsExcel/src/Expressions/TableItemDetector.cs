/*
 * Records whether a syntax tree contains any TableItemNode. The check is made once, in the
 * constructor, by a lazy pre-order walk that Any stops at the first match. HasTableItems reflects
 * only the root given to the constructor; assigning Node later does not recompute it.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Expressions
{
    /// <summary>
    /// SyntaxNodeの遍歴を行うクラスです。
    /// </summary>
    internal class TableItemDetector
    {
        private SyntaxNode node;

        public SyntaxNode Node
        {
            get { return this.node; }
            set { this.node = value; }
        }

        private bool hasTableItems;

        public bool HasTableItems
        {
            get { return this.hasTableItems; }
            private set { this.hasTableItems = value; }
        }

        public TableItemDetector(SyntaxNode root)
        {
            this.Node = root;
            this.HasTableItems = Enumerable.Any(this.GetDescendants<TableItemNode>(this.Node));
        }

        /// <summary>
        /// Yields the node itself if it is a T, then recurses into each non-null child in order. A
        /// null node yields nothing.
        /// </summary>
        private IEnumerable<T> GetDescendants<T>(SyntaxNode node) where T : SyntaxNode
        {
            if (node != null)
            {
                if (node is T)
                    yield return (node as T);
                foreach (var item in from child in node.Children
                                     where child != null
                                     from i in this.GetDescendants<T>(child)
                                     select i)
                    yield return item;
            }
        }
    }
}
