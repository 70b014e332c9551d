/*
 * A layout cell placed by a TxColumn and a TxRow. Its width, height and start indices are read
 * live from those two objects, and its end indices add the spans. It can hold a member, body-cell
 * or corner-cell designer and the cell contents. Through the designer host it resolves the
 * designer of the report item inside those contents.
 */
using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal class TxCell
    {
        readonly IDesignerHost _designerHost;

        public TxColumn Column { get; set; }
        public TxRow Row { get; set; }
        /// <summary>
        /// Column and Row must be set before these are read, since each getter dereferences them
        /// without a null check.
        /// </summary>
        public Length Width { get { return Column.Width; } }
        public Length Height { get { return Row.Height; } }
        public int ColSpan { get; set; }
        public int RowSpan { get; set; }
        public int StartColumnIndex { get { return Column.Index; } }
        public int StartRowIndex { get { return Row.Index; } }
        /// <summary>
        /// End indices are inclusive: a cell at column 2 with ColSpan 3 covers columns 2 to 4, and
        /// ColSpan 1 gives an end equal to the start.
        /// </summary>
        public int EndColumnIndex { get { return Column.Index + ColSpan - 1; } }
        public int EndRowIndex { get { return Row.Index + RowSpan - 1; } }
        public Areas Area { get; set; }

        public TxMemberDesigner Member { get; set; }
        public TxBodyCellDesigner BodyCell { get; set; }
        public TxCornerCellDesigner CornerCell { get; set; }

        /// <summary>
        /// Returns null unless the contents hold a report item that already has a site; only then
        /// is the host asked for its designer, and a designer of any other type also yields null.
        /// </summary>
        public ReportItemDesigner ReportItemDesigner
        {
            get
            {
                if (Contents?.ReportItem != null && Contents.ReportItem.Site != null)
                {
                    return _designerHost.GetDesigner(Contents.ReportItem) as ReportItemDesigner;
                }
                return null;
            }
        }
        public ReportItem ReportItem => Contents?.ReportItem;
        public CellContents Contents { get; set; }

        public TxCell(TxColumn column, TxRow row, IDesignerHost designerHost)
        {
            Column = column;
            Row = row;
            _designerHost = designerHost;
        }
    }
}
