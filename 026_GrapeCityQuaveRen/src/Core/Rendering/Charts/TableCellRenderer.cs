using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// RDL TableCell class.
    /// </summary>
    internal sealed class TableCellRenderer : RenderComponentBase, ITableCell, IReportItemContainer
    {
        /// <summary>
        /// Holds the owning row so the cell's items are created in that row's data scope and table
        /// program.
        /// </summary>
        private readonly TableRowRenderer row;
        private readonly global::GrapeCity.QuaveRen.PageReportModel.TableCell cell;

        /// <summary>
        /// Both arguments are required; a null row or cell is rejected before any field is set.
        /// </summary>
        internal TableCellRenderer(TableRowRenderer parentRow, global::GrapeCity.QuaveRen.PageReportModel.TableCell rdlCell, int startColumn)
        {
            if (parentRow == null)
                throw new global::System.ArgumentException(nameof(parentRow));
            if (rdlCell == null)
                throw new global::System.ArgumentNullException(nameof(rdlCell));
            row = parentRow;
            cell = rdlCell;
            StartColumn = startColumn;

        }

        /// <summary>
        /// Gets the AutoMerge option this cell uses.
        /// </summary>
        public MergePolicy AutoMerge => cell.AutoMergeMode;

        /// <summary>
        /// Gets the number of columns this cell spans.
        /// </summary>
        public int ColSpan => cell.ColSpan;

        /// <summary>
        /// Gets the index of the first column this cell covers: the column spans of the cells
        /// before it in the row, added up.
        /// </summary>
        public int StartColumn { get; }

        public ITableRow ParentRow => row;

        public ITable ParentTable => row.ParentTable;

        /// <summary>
        /// Gets the height of the row this cell is in.
        /// </summary>
        public Length Height => row.Height;

        /// <summary>
        /// Gets the width, in twips, of the columns this cell spans.
        /// </summary>
        public float SpanWidth => row.ParentTable.Columns.Skip(StartColumn).Take(ColSpan).Sum(c => c.Width.ToTwips());

        /// <summary>
        /// Gets the number of rows this cell spans.
        /// </summary>
        public int RowSpan => cell.RowSpan;

        /// <summary>
        /// Gets the report item in this cell.
        /// </summary>
        public IReportItem ReportItem
        {
            get
            {
                // Only the first report item is exposed here; a cell without items yields null
                // rather than an empty item.
                var item = cell.ReportItems.FirstOrDefault();
                if (item == null)
                    return null;
                var dataScope = row.DataScope;
                return row.ParentTable.Program.RenderingContext.CreateReportItem(item, dataScope);
            }
        }
        /// <summary>
        /// Every report item in the cell, each created in the row's data scope, unlike ReportItem
        /// which takes only the first.
        /// </summary>
        public IEnumerable<IReportItem> ReportItems
        {
            get
            {
                var dataScope = row.DataScope;
                return row.ParentTable.Program.RenderingContext.CreateReportItems(cell.ReportItems, dataScope);
            }
        }
        /// <summary>
        /// The cell's render components are exactly its report items, so the two always list the
        /// same things.
        /// </summary>
        public override IEnumerable<IRenderComponent> RenderComponents => ReportItems.Cast<IRenderComponent>();
    }
}
