/*
 * A row of a Grid. On creation it gets one empty GridCell per column the grid has at that moment,
 * a zero height and its index. Grid keeps RowIndex and the cell list in step afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal sealed class GridRow
    {
        private readonly Grid _parent;

        public GridRow(Grid parent, int index)
        {
            _parent = parent;

            Cells = Enumerable.Range(0, parent.ColumnCount)
                .Select(_ => new GridCell(this)).ToList();

            Height = new Length("0pt");
            RowIndex = index;
        }

        public bool IsHeader { get; set; }

        public bool PageBreakBefore { get; set; }

        public bool PageBreakAfter { get; set; }

        public Length Height { get; set; }

        public List<GridCell> Cells { get; private set; }

        public Grid Grid => _parent;

        public int RowIndex { get; set; }
    }
}
