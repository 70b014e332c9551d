/*
 * Represents one grid cell holding a report item. Its start indices and size come from shared
 * Column and Row objects, and ColSpan and RowSpan extend its inclusive end indices. Its designer
 * is fetched from the designer host each time it is read.
 */
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models
{
    internal class Cell
    {
        private ReportItem _reportItem;
        private readonly IDesignerHost _designerHost;

        public Column Column { get; set; }

        public Row Row { get; set; }

        /// <summary>
        /// Size is read through the shared column and row, so resizing one changes every cell
        /// placed on it.
        /// </summary>
        public Length Width => Column.Width;

        public Length Height => Row.Height;

        public int ColSpan { get; set; }

        public int RowSpan { get; set; }

        public int StartColumnIndex => Column.Index;

        public int StartRowIndex => Row.Index;

        /// <summary>
        /// Inclusive end: index 2 with ColSpan 3 gives 4. The constructor leaves ColSpan at 0.
        /// </summary>
        public int EndColumnIndex => Column.Index + ColSpan - 1;

        public int EndRowIndex => Row.Index + RowSpan - 1;

        public ReportItemDesigner ReportItemDesigner
        {
            get
            {
                var item = ReportItem;
                // Only a sited item is looked up in the designer host; otherwise null is returned.
                if (item != null && ReportItem.Site != null)
                {
                    return _designerHost.GetDesigner(ReportItem) as ReportItemDesigner;
                }
                return null;
            }
        }

        public ReportItem ReportItem
        {
            get { return _reportItem; }
            set { _reportItem = value; }
        }

        public Cell(Column column, Row row, IDesignerHost designerHost, ReportItem item)
        {
            Column = column;
            Row = row;
            _designerHost = designerHost;
            _reportItem = item;
        }
    }
}
