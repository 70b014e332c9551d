/*
 * Wraps one column of a matrix report item so it can be selected and edited in the designer grid.
 * The column is backed by a matrix column model entry, by a row grouping, or by neither. Which one
 * is chosen by the `Initialize` overload used. The matrix designer is resolved lazily from the
 * matrix's site. The cells whose first column equals `globalIndex` supply the column's report
 * items and its minimum width. Setting `Width` resizes the column through the grid UI inside a
 * matrix transaction.
 */
using System;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using PageReportModel_Matrix = GrapeCity.QuaveRen.PageReportModel.Matrix;
using MatrixColumnType = GrapeCity.QuaveRen.PageReportModel.MatrixColumn;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix
{
    internal sealed class MatrixColumn: GridRowColumn
    {
        /// <summary>
        /// Cached after the first successful lookup in `Designer`; the `Width` setter uses this
        /// field directly once `Designer` has filled it.
        /// </summary>
        private MatrixDesigner designer;
        /// <summary>
        /// Zero-based position of this column across the whole designer grid; cells are matched to
        /// the column by comparing their `FirstColumn` with it.
        /// </summary>
        private int globalIndex;
        private PageReportModel_Matrix matrix;
        /// <summary>
        /// At most one of `column` and `rowGrouping` is non-null; each `Initialize` overload sets
        /// one or neither and clears the other.
        /// </summary>
        private MatrixColumnType column;
        private RowGrouping rowGrouping;

        /// <summary>
        /// Collects the report item of each grid cell that starts in this column; cells without a
        /// designer or report item are skipped.
        /// </summary>
        public override ReportItemCollection GetReportItems()
        {
            var ret = new ReportItemCollection();
            var gridUI = this.Designer as IGridUIAdapter;
            // An unsited matrix, or a designer that is not a grid adapter, yields an empty
            // collection rather than null.
            if (gridUI == null)
                return ret;
            // get report items
            foreach (var cell in gridUI.Cells)
            {
                if (cell.FirstColumn == globalIndex && cell.Designer != null && cell.Designer.ReportItem != null)
                    ret.Add(cell.Designer.ReportItem);
            }

            return ret;
        }

        /// <summary>
        /// Returns the largest minimal width among this column's cell designers, but never less
        /// than the culture's minimum grid cell width.
        /// </summary>
        public Length GetMinWidth()
        {
            var gridUI = this.Designer as IGridUIAdapter;
            if (gridUI == null)
                return Length.Zero;

            Length minSize = ((MatrixDesigner) this.Designer).DesignerCultureService.GridUIMinCellSize.Width;
            foreach (var cell in gridUI.Cells)
            {
                if (cell.FirstColumn == globalIndex && cell.Designer != null)
                {
                    Length cellWidth = cell.Designer.MinimalSize.Width;
                    if (cellWidth > minSize)
                        minSize = cellWidth;
                }
            }

            return minSize;
        }

        /// <summary>
        /// Resolved through the `IDesignerHost` service of the matrix's site.
        /// </summary>
        public override Control Designer {
            get
            {
                if (designer == null)
                {
                    // A null result is not cached, so a later call retries the lookup once the
                    // matrix is sited.
                    if (this.matrix == null || this.matrix.Site == null)
                        return null;
                    var host = this.matrix.Site.GetService(typeof (System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
                    if (host == null)
                        return null;
                    this.designer = host.GetDesigner(this.matrix) as MatrixDesigner;
                }
                return this.designer;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="MatrixColumn">MatrixColumn's</see> width.
        /// </summary>
        [Category("Layout")]
        [ShadowProperty(ResourceKey.PropertyColumnWidth, ResourceKey.PropertyColumnWidthDescription)]
        public Length Width
        {
            // Reads the width from whichever model object backs the column.
            get
            {
                if (column != null) 
                    return column.Width;
                if (rowGrouping != null)
                    return rowGrouping.Width;
                // With no backing object, the width is the sum of all matrix column widths; for
                // example, columns of 1in and 1.5in give 2.5in.
                return matrix.MatrixColumns.Cast<MatrixColumnType>().Aggregate(Length.Zero, 
                                                                               (current, dataColumn) => 
                                                                                    current + dataColumn.Width);
            }
            set
            {
                var gridUi = this.Designer as IGridUIAdapter;
                // The setter does nothing when there is no grid designer or the index is negative.
                if (gridUi == null || globalIndex < 0)
                    return;
                designer.StartMatrixTransaction();
                try
                {
                    // Only the difference is passed on; for example, going from 2in to 3in widens
                    // the column by 1in, clamped by the column's minimum width.
                    gridUi.IncreaseColumnsWidth(new int[] {globalIndex}, (value - this.Width), GetMinWidth());
                    GridUI.AdjustGridSizeForColumns(designer);
                    // The component's stored size is refreshed from the grid's new width so the
                    // matrix outline matches the resized columns.
                    designer.SetShadowProperty(
                        "ComponentSize", 
                        new DesignSize(gridUi.GridUI.OriginalWidth, designer.ComponentHeight));
                }
                finally
                {
                    // The transaction is ended even when resizing throws.
                    designer.EndTransaction();
                }
                
            }
        }

        public override ReportItem Parent {
            get
            {
                return this.matrix;
            }
        }

        /// <summary>
        /// The displayed name is one-based, so `globalIndex` 0 gives "MatrixColumn1".
        /// </summary>
        public override string GetComponentName()
        {
            return "MatrixColumn" + (globalIndex + 1);
        }

        public override string GetClassName()
        {
            return String.Empty;
        }

        public MatrixColumnType Column {
            get
            {
                return this.column;
            }
        }

        public RowGrouping Grouping
        {
            get
            {
                return this.rowGrouping;
            }
        }

        public void Initialize(PageReportModel_Matrix matrix, MatrixColumnType column, int globalIndex)
        {
            this.matrix = matrix;
            this.rowGrouping = null;
            this.column = column;
            this.globalIndex = globalIndex;
            // Each call adds another action list, so each instance is expected to be initialized
            // once.
            this.ActionLists.Add(new ColumnsRowsActionList(this));
            this.Initialize();
        }

        public void Initialize(PageReportModel_Matrix matrix, RowGrouping rowGrouping, int globalIndex)
        {
            this.matrix = matrix;
            this.column = null;
            this.rowGrouping = rowGrouping;
            this.globalIndex = globalIndex;
            this.ActionLists.Add(new ColumnsRowsActionList(this));
            this.Initialize();
        }

        public void Initialize(PageReportModel_Matrix matrix, int globalIndex)
        {
            this.matrix = matrix;
            this.column = null;
            this.rowGrouping = null;
            this.globalIndex = globalIndex;
            this.ActionLists.Add(new ColumnsRowsActionList(this));
            this.Initialize();
        }

        /// <summary>
        /// Writes the model width directly, without the grid adjustment or transaction used by the
        /// `Width` setter; with no backing object, only a trace warning is written.
        /// </summary>
        public void SetWidth(Length value)
        {
            if(column != null)
                column.Width = value;
            else if(rowGrouping != null)
                rowGrouping.Width = value;
            else
                System.Diagnostics.Trace.TraceWarning("Ignoring an attempt to set subtotal column width");
        }
    }
}
