using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Rendering.Components.Table
{
    /// <summary>
    /// Represents rendering report table cell.
    /// </summary>
    internal sealed class TableCell : RenderComponent, ITableCell
    {
        #region Fields

        private readonly TableRow _parentRow;
        private readonly PageReportModel.TableCell   _rdlCell;

        #endregion

        internal TableCell(TableRow parentRow, PageReportModel.TableCell rdlCell)
        {
            // A null row raises ArgumentException, not ArgumentNullException, so callers catching
            // only the latter will miss it.
            if (parentRow == null)
            {
                throw new ArgumentException("parentRow");
            }
            if (rdlCell == null)
            {
                throw new ArgumentNullException("rdlCell");
            }

            _parentRow = parentRow;
            _rdlCell = rdlCell;
        }

        /// <summary>
        /// Gets auto merge policy.
        /// </summary>
        /// <remarks>
        /// This property returns <see cref="MergePolicy"/> value from original cell definition.
        /// </remarks>
        public MergePolicy AutoMerge { get { return _rdlCell.AutoMergeMode; } }

        /// <summary>
        /// Gets number of column to span.
        /// </summary>
        public int ColSpan { get { return _rdlCell.ColSpan; } }

        /// <summary>
        /// Gets number of row to span.
        /// </summary>
        public int RowSpan { get { return _rdlCell.RowSpan; } }

        /// <summary>
        /// Gets rendering report item inside a table cell.
        /// </summary>
        public IReportItem ReportItem
        {
            // Only the first report item of the cell is built; any others are reachable through
            // ReportItems. An empty cell yields null rather than throwing.
            get
            {
                var reportItem = _rdlCell.ReportItems.FirstOrDefault();
                if (reportItem == null)
                {
                    return null;
                }

                // Items are bound to the parent row's data scope, so every call builds fresh
                // rendering objects for that row instance.
                var data = _parentRow.DataScope;
                return _parentRow.Table.Program.RenderingContext.CreateReportItem(reportItem, data);
            }
        }

        /// <summary>
        /// Gets rendering report items inside a table cell.
        /// </summary>
        public IEnumerable<IReportItem> ReportItems
        {
            // Each enumeration creates new report item objects; RenderComponents goes through this
            // getter and repeats that work.
            get
            {
                var data = _parentRow.DataScope;
                return _parentRow.Table.Program.RenderingContext.CreateReportItems(_rdlCell.ReportItems, data);
            }
        }

        /// <inheritdoc />
        public override IEnumerable<IRenderComponent> RenderComponents => ReportItems.Cast<IRenderComponent>();
    }
}
