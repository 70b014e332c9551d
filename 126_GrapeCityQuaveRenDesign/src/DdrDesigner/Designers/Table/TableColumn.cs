/*
 * Wraps one column of a table report model so the designer can edit it as a component. It finds
 * the owning TableDesigner through the table's site and exposes width, auto width and visibility
 * as designer properties. It also reports which cell report items start in this column. Its
 * position is looked up in the model's column list on each use, so it stays -1 until Initialize
 * supplies the table and column. Width edits run inside a table transaction: the grid control
 * resizes the columns, using a minimum from GetMinWidth that weighs the cells covering this
 * column.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
    internal sealed class TableColumn : GridRowColumn
    {
        private TableDesigner designer;
        private PageReportModel.Table table;
        private PageReportModel.TableColumn column;

        /// <summary>
        /// Gathers report items only from cells whose first column is this one, so a cell spanning
        /// several columns is counted once, under its leftmost column. Cells without a designer or
        /// report item are skipped, and an empty collection comes back when the designer is not an
        /// ExcludedComponentDesigner.
        /// </summary>
        public override ReportItemCollection GetReportItems()
        {
            var result = new ReportItemCollection();

            var grid =  Designer as ExcludedComponentDesigner;
            if (grid == null)
                return result;

            foreach (var cell in grid.Cells)
            {
                if (cell.FirstColumn != this.Index)
                    continue;
                if (cell.Designer == null)
                    continue;
                if (cell.Designer.ReportItem == null)
                    continue;
                result.Add(cell.Designer.ReportItem);
            }
            return result;
        }

        /// <summary>
        /// Starts from the culture's minimum grid cell width and raises it to the largest need
        /// among cells covering this column. A single-column cell needs its own minimal width. A
        /// spanning cell needs its minimal width minus the current widths of the other columns it
        /// spans. For example, a 3in cell over columns 1 to 3, with columns 1 and 3 at 1in each,
        /// asks 1in of column 2.
        /// </summary>
        public Length GetMinWidth()
        {
            var grid = Designer as ExcludedComponentDesigner;
            if (grid == null)
                return Length.Zero;

            var width = ((TableDesigner)Designer).DesignerCultureService.GridUIMinCellSize.Width;

            foreach (var cell in grid.Cells)
            {
                if (cell.Designer == null)
                    continue;

                if (((cell.NumberOfColumns == 1) && (cell.FirstColumn == this.Index)) ||
                    ((cell.NumberOfColumns > 1) && (cell.FirstColumn <= this.Index) && (cell.LastColumn >= this.Index)))
                {
                    var minCellWidth = cell.NumberOfColumns == 1 
                        ? cell.Designer.MinimalSize.Width
                        : ((TableDesigner) Designer).DesignerCultureService.GridUIMinCellSize.Width;

                    if (cell.NumberOfColumns > 1)
                    {
                        var last = cell.LastColumn;
                        var first = cell.FirstColumn;
                        var spannedAreaWidth = table.TableColumns
                            .Where(c =>
                            {
                                var ind = table.TableColumns.IndexOf(c);
                                return (ind != this.Index) && (ind >= first) && (ind <= last);
                            })
                            .Aggregate(new Length(0, cell.Designer.MinimalSize.Width.OriginalUnit),
                                (current, clmn) => current + clmn.Width);
                        var calculatedCellWidth = cell.Designer.MinimalSize.Width - spannedAreaWidth;

                        // A negative remainder means the other spanned columns already cover the
                        // cell, so the grid minimum chosen above is kept.
                        if (calculatedCellWidth.ToTwips() >= 0)
                        {
                            minCellWidth = calculatedCellWidth;
                        }
                    }

                    if (minCellWidth > width)
                        width = minCellWidth;
                }
            }

            return width;
        }

        /// <summary>
        /// Caches the TableDesigner from the table site's IDesignerHost. Only a non-null result is
        /// cached, so an unsited table is looked up again on the next call.
        /// </summary>
        public override System.Windows.Forms.Control Designer
        {
            get
            {
                if (designer != null)
                    return designer;
                if (table != null &&
                    table.Site != null &&
                    table.Site.GetService(typeof (IDesignerHost)) is
                        IDesignerHost host)
                    designer = host.GetDesigner(table) as TableDesigner;

                if (designer != null)
                    return designer;

                return null;
            }
        }

        [System.ComponentModel.Category("Layout"), ShadowProperty("PropertyColumnWidth", "PropertyColumnWidthDescription")]
        public Length Width
        {
            get 
            {
                if (column == null)
                    return new Length();

                return column.Width;
            }
            set
            {
                if (column == null)
                    return;

                // An unchanged width returns before any transaction is opened.
                if(column.Width == value)
                    return;

                var grid = Designer as ExcludedComponentDesigner;
                if (grid == null)
                    return;

                // Index is -1 when the column is no longer in the table's column list.
                if (Index < 0)
                    return;

                // The designer field used here was filled by the Designer getter called just
                // above.
                designer.StartTableTransaction();
                try
                {
                    // Passes the change in width rather than the target, together with the value
                    // from GetMinWidth.
                    grid.IncreaseColumnsWidth(new[] {this.Index}, value - column.Width, this.GetMinWidth());

                    GridControl.AdjustGridSizeForColumns(designer);
                    // Records the grid's new width and the unchanged height as the component size.
                    designer.SetShadowProperty("ComponentSize",
                        new DesignSize(grid.GridUI.OriginalWidth, designer.ComponentHeight));
                }
                finally
                {
                    // The transaction is closed even if resizing throws.
                    designer.EndTransaction();
                }
            }
        }

        [LocalizedCategory("Layout"), ShadowProperty("ColumnAutoWidth", "ColumnAutoWidthDescription")]
        internal AutoWidth AutoWidth
        {
            // Reads and writes the model column directly, without a table transaction.
            get { return column.AutoWidth; }
            set { column.AutoWidth = value; }
        }

        [System.ComponentModel.Category("Appearance"), ShadowProperty("PropertyVisibility", "PropertyVisibilityDescription"), System.ComponentModel.DisplayName("Visibility")]
        public DesignVisibility ComponentVisibility
        {
            // Returns a new snapshot, so editing it changes nothing until it is assigned back.
            get {return new DesignVisibility(column.Visibility.Hidden, column.Visibility.ToggleItem); }
            set
            {
                var tableDesigner = Designer as TableDesigner;
                // With no designer the values are still written, just outside a transaction.
                tableDesigner?.StartTableTransaction();
                try
                {
                    column.Visibility.Hidden = value.Hidden;
                    column.Visibility.ToggleItem = value.ToggleItem;
                }
                finally
                {
                    tableDesigner?.EndTransaction();
                }
            }
        }

        public override ReportItem Parent
        {
            get { return table; }
        }

        public override string GetComponentName()
        {
            // Names are 1-based: Index 0 gives "TableColumn1", and a detached column gives
            // "TableColumn0".
            return "TableColumn" + (Index + 1);
        }

        public override string GetClassName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Visibility is edited on the model column; every other property is edited on this
        /// wrapper.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            if (pd != null &&
                pd.Name == "Visibility")
            {
                return column;
            }
            return this;
        }

        public PageReportModel.TableColumn Column
        {
            get { return column; }
        }

        public int Index
        {
            get
            {
                if (table == null)
                    return -1;

                return table.TableColumns.IndexOf(column);
            }
        }

        public void Initialize(PageReportModel.Table table, PageReportModel.TableColumn column)
        {
            // Fields are set before the action list and base Initialize run, so both can already
            // see the table and column.
            this.table = table;
            this.column = column;
            ActionLists.Add(new TableColumnActionList(this));
            Initialize();
        }

        /// <summary>
        /// Writes the model width directly, skipping the grid resizing, minimum width and
        /// transaction that the Width setter applies.
        /// </summary>
        public void SetWidth(Length value)
        {
            if (this.column == null)
                return;

            this.column.Width = value;
        }
    }
}
