using System;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Represents a repeating section that takes its depth from its end node.
    /// </summary>
    internal class SectionNode : TemplateNode2
    {
        private TemplateNode2 endNode;
        private ScopeMode mode;
        private int index;

        public SectionNode(TemplateNode node, TemplateNode2 parent, TemplateNode2 endNode, ScopeMode mode = ScopeMode.Document) : base(node, parent)
        {
            if (endNode == null)
            {
                throw new System.ArgumentException(ErrorMessages.ForText(node.Text.Value, LocalizedMessages.Label046));
            }
            this.endNode = endNode;
            this.mode = mode;
        }

        /// <summary>
        /// Gets the depth of the end node.
        /// </summary>
        public override int Depth
        {
            // Depth always follows the end node, so setting or resetting it on this node has no
            // effect.
            get { return this.endNode.Depth; }
            protected set { }
        }

        /// <summary>
        /// Stores the given index and compares it with the current depth.
        /// </summary>
        public SpanMode Compare(int index)
        {
            this.index = index;
            // Example: in Document mode with end depth 2, indexes 0 to 2 give Single and 3 gives
            // Multiple; any other mode always gives Multiple.
            if (this.mode == ScopeMode.Document && this.index <= this.Depth)
            {
                return SpanMode.Single;
            }
            else
            {
                return SpanMode.Multiple;
            }
        }

        /// <summary>
        /// Left empty because the depth belongs to the end node.
        /// </summary>
        public override void ResetDepth()
        {
        }
    }
}
