/*
 * Pairs a table with the template cells inside it and keeps the table's range at construction as
 * Span, the size before expansion. Anchor is set only when a parent cell encloses the whole table.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Core.Table;

namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Core;

    internal class TableRegion
    {
        private TableModel listObj;
        private CellRange4 originRange;

        public TableModel Table
        {
            get { return listObj; }
            set { this.listObj = value; }
        }

        private readonly List<TemplateCell> anchors;
        public List<TemplateCell> Cells
        {
            get { return this.anchors; }
        }

        public TemplateCell Anchor;

        public CellRange4 Span
        {
            get { return this.originRange; }
        }

        public TableRegion(TableModel l, List<TemplateCell> anchors)
        {
            this.listObj = l;
            this.anchors = anchors;
            this.originRange = l.Range;
        }

        /// <summary>
        /// Copies the table through TableModel.Clone and makes a new list holding the same cells,
        /// keeping Span and Anchor.
        /// </summary>
        public TableRegion Clone()
        {
            List<TemplateCell> t = new List<TemplateCell>();
            t.AddRange(anchors);
            return new TableRegion(
                this.listObj.Clone(), t)
            {
                originRange = this.originRange,
                Anchor = this.Anchor,
            };
        }

        /// <summary>
        /// Same as Clone, but the new region refers to the same TableModel.
        /// </summary>
        public TableRegion CloneSharingTable()
        {
            List<TemplateCell> t = new List<TemplateCell>();
            t.AddRange(anchors);
            return new TableRegion(
                this.listObj, t)
            {
                originRange = this.originRange,
                Anchor = this.Anchor,
            };
        }
    }
}
