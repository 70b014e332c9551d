/*
 * Node of the RangeTree containment tree. Range is the TemplateCell whose Extent the node covers,
 * or null for the root, and Children holds nodes whose ranges lie inside it. The child list is
 * created the first time Children is read.
 */
using GrapeCity.Documents.Excel;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class RangeNode
    {
        public System.Collections.Generic.IList<GrapeCity.Documents.Excel.RangeNode> Children
        {
            get
            {
                if (children == null)
                {
                    children = new System.Collections.Generic.List<GrapeCity.Documents.Excel.RangeNode>();
                }
                return children;
            }
        }

        public RangeNode(GrapeCity.Documents.Excel.TemplateCell range)
        {
            this.Range = range;
        }

        private System.Collections.Generic.List<GrapeCity.Documents.Excel.RangeNode> children;

        public GrapeCity.Documents.Excel.TemplateCell Range;
    }
}
