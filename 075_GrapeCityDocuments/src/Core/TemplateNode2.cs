/*
 * Records a template node's expression and depth together with the chain of nodes that enclose it.
 * This lets it produce a path of (name, depth) pairs running from the outermost node down to
 * itself. Depth is virtual, so a subclass may compute it instead of storing it.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Represents a node of the template together with the nodes that enclose it.
    /// </summary>
    internal class TemplateNode2
    {
        private List<(string identifier, int index)> path;
        /// <summary>
        /// Holds the enclosing nodes, outermost first, copied from the parent at construction. For
        /// C created under B under A it is [A, B]; for a node without a parent it stays null.
        /// </summary>
        protected List<TemplateNode2> children;
        private string name;
        private int depth;

        public TemplateNode2(TemplateNode node, TemplateNode2 parent)
        {
            this.path = new List<(string identifier, int index)>();
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            this.Name = node.Expression;
            if (parent == null)
                return;
            this.children = new List<TemplateNode2>();
            parent.AddTo(this.children);
        }

        /// <summary>
        /// Specifies the expression of the node.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            private set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Specifies the current index of the repeating section
        /// </summary>
        public virtual int Depth
        {
            get
            {
                return this.depth;
            }
            protected set
            {
                this.depth = value;
            }
        }

        /// <summary>
        /// Depths are read at call time, so the path reflects the ancestors' current indexes. The
        /// same list is cleared and returned on every call, so an earlier result changes with the
        /// next call.
        /// </summary>
        public List<(string identifier, int index)> GetPath(bool includeSelf = true)
        {
            this.path.Clear();

            if (this.HasChildren)
                foreach (TemplateNode2 child in this.children)
                    this.path.Add((child.Name, child.Depth));

            if (includeSelf)
                this.path.Add((this.Name, this.Depth));

            return this.path;
        }

        public virtual void ResetDepth()
        {
            this.SetDepth(0);
        }

        /// <summary>
        /// Goes through the virtual Depth setter, so an override may ignore the value.
        /// </summary>
        public void SetDepth(int index)
        {
            this.Depth = index;
        }

        private void AddTo(List<TemplateNode2> templateNodes)
        {
            if (this.HasChildren)
                templateNodes.AddRange(this.children);
            templateNodes.Add(this);
        }

        private bool HasChildren => this.children != null;
    }
}
