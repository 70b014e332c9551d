/*
 * Keeps a grid model of rows, columns and cells for a list designer, where each cell owns one
 * report item that is also a child of the list's report item. Row heights and column widths are
 * summed into display-unit bounds for cell designers and into Length positions for their report
 * items, so any size change is followed by FixDesignerBounds to push the layout back out. Each row
 * and column has a descriptor component in the designer host; selecting descriptor i means row or
 * column i is selected, and the selection service drives the header and decoration adorners. Edits
 * go through PerformOperation, which wraps them in a ComponentUpdate and then calls Update to
 * rebuild descriptors. When the list sits inside a parent grid (IsParentGrid), its size comes from
 * the parent cell, and resizing moves space between neighbouring rows or columns instead of
 * changing the total.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Adorners;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Descriptors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Action = System.Action;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid
{
    internal class GridViewModel : IDisposable
    {
        /// <summary>
        /// Column synchronizer used by Update on nested grids; it is disposed first in Dispose.
        /// </summary>
        private GridSynchronizer _gridSync;

        #region Properties

        /// <summary>
        /// While true, Resize returns without changing anything and selection changes do not
        /// refresh the adorners; PerformOperation and ConvertToGrid set it around their bulk edits.
        /// </summary>
        public bool IsGridOperationInProgress { get; set; }

        public Rectangle LastResizeBounds { get; set; }

        /// <summary>
        /// List designer that owns this model and supplies the host, selection, conversion and
        /// culture services used throughout.
        /// </summary>
        public ListDesigner Designer { get; private set; }

        /// <summary>
        /// Null when the designer's ControlGlyph is not a ListBodyGlyph, because it is read with an
        /// "as" cast; CanSizeColumn and CanSizeRow then return false.
        /// </summary>
        public ListDesigner.ListBodyGlyph Glyph { get; private set; }

        public GridBehavior Behavior { get; private set; }

        /// <summary>
        /// Every cell holds a Row and a Column as its top-left position plus ColSpan and RowSpan;
        /// layout code indexes Rows and Columns by those Index values, so indexes are expected to
        /// run 0..Count-1 in list order.
        /// </summary>
        public List<Cell> Cells { get; private set; }

        public List<Column> Columns { get; private set; }

        public List<Row> Rows { get; private set; }

        /// <summary>
        /// Kept at the same count as Columns by UpdateRowColumnDescriptors, because SelectedColumns
        /// reads ColumnDescriptors[column.Index] directly.
        /// </summary>
        public List<GridColumnDescriptor> ColumnDescriptors { get; private set; }

        /// <summary>
        /// Kept at the same count as Rows by UpdateRowColumnDescriptors, because SelectedRows reads
        /// RowDescriptors[row.Index] directly.
        /// </summary>
        public List<GridRowDescriptor> RowDescriptors { get; private set; }

        private CellSelectionAdorner DecorationAdorner { get; set; }

        private GridHeaderAdorner HeaderAdorner { get; set; }

        /// <summary>
        /// Width that CreateDefaultGrid gives to new columns unless the grid is nested, in which
        /// case the parent cell size is used instead.
        /// </summary>
        public Length DefaultCellWidth
        {
            get
            {
                return Designer.DesignerCultureService.MatrixCellDefaultWidth;
            }
        }

        public Length DefaultCellHeight
        {
            get
            {
                return Designer.DesignerCultureService.MatrixCellDefaultHeight;
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The lists and helpers are all created before the handlers are hooked up, because the
        /// helpers receive this instance and the handlers read these lists. The notification
        /// service is optional, so the selection handler is attached only when one exists; Dispose
        /// detaches both handlers under the same condition.
        /// </summary>
        public GridViewModel(ListDesigner designer)
        {
            Cells = new List<Cell>();
            Columns = new List<Column>();
            Rows = new List<Row>();
            Designer = designer;
            Glyph = designer.ControlGlyph as ListDesigner.ListBodyGlyph;
            Behavior = new GridBehavior(this);
            DecorationAdorner = new CellSelectionAdorner(this);
            HeaderAdorner = new GridHeaderAdorner(this);
            ColumnDescriptors = new List<GridColumnDescriptor>();
            RowDescriptors = new List<GridRowDescriptor>();
            _gridSync = new GridSynchronizer(this);
            Designer.SizeChanged += DesignerSizeChangedHandler;
            if (Designer.NotificationService != null)
            {
                Designer.NotificationService.SelectionChanged += SelectionChangedCallback;
            }
        }
        /// <summary>
        /// Matches on the cell's own Row (its top row), not on the rows it spans. Results follow
        /// the order of the given rows, and a row listed twice returns its cells twice.
        /// </summary>
        public IEnumerable<Cell> GetCellsForRows(List<Row> rows)
        {
            return rows.Aggregate(Enumerable.Empty<Cell>(), (current, row) => current.Concat(Cells.Where(cell => cell.Row == row)));
        }
        /// <summary>
        /// Matches on the cell's own Column (its leftmost column), not on spanned columns; results
        /// follow the order of the given columns.
        /// </summary>
        public IEnumerable<Cell> GetCellsForColumns(List<Column> columns)
        {
            return columns.Aggregate(Enumerable.Empty<Cell>(), (current, column) => current.Concat(Cells.Where(cell => cell.Column == column)));
        }

        /// <summary>
        /// Finds the first cell currently holding oldReportItem; if none does, the cell is null and
        /// the other overload returns false.
        /// </summary>
        public bool AssignReportItemToCell(ReportItem newReportItem, ReportItem oldReportItem)
        {
          return AssignReportItemToCell(newReportItem, Cells.FirstOrDefault(x => x.ReportItem == oldReportItem));
        }
        /// <summary>
        /// Puts reportItem in the cell at the old item's position and size, then removes and
        /// destroys the old item and sites the new one under the list. The work is wrapped in a
        /// ComponentUpdate only when no undo is running; a using over null is legal in C# and
        /// simply disposes nothing.
        /// </summary>
        public bool AssignReportItemToCell(ReportItem reportItem, Cell cell)
        {
          if (reportItem == null || cell?.ReportItemDesigner == null) 
            return false;

          using (!Designer.UndoService.UndoInProgress? new ComponentUpdate(Designer.ReportItem) : null)
          {
            // Checked inside the using block, so a cell without an item still opens and closes the
            // update before returning false.
            if (cell.ReportItem == null)
              return false;

            // The geometry is copied before the old item is destroyed, because it is read from
            // that item.
            reportItem.Left = cell.ReportItem.Left;
            reportItem.Top = cell.ReportItem.Top;
            reportItem.Width = cell.ReportItem.Width;
            reportItem.Height = cell.ReportItem.Height;
            Designer.ReportItem.ReportItems.Remove(cell.ReportItem);
            Utils.DestroyRecursively(Designer.Host, cell.ReportItem);
            // The cell is cleared before siting so it never points at a destroyed component while
            // the new one is added to the host.
            cell.ReportItem = null;

            Utils.SiteReportComponent(Designer.Host, reportItem);

            cell.ReportItem = reportItem;
            reportItem.Parent = Designer.ReportItem;
            Designer.ReportItem.ReportItems.Add(cell.ReportItem);
            // Refreshes cached property descriptors so property grids pick up the newly sited
            // item.
            TypeDescriptor.Refresh(reportItem);
          }
          return true;
        }

        /// <summary>
        /// Binds a dragged data field to a cell, but only when the cell holds a text item or an
        /// image and the navigator's category is ReportData; every other combination returns false
        /// with no changes. The field expression comes from Utils.GetFieldValue and is written as
        /// the item's Value inside a ComponentUpdate on the list.
        /// </summary>
        public bool AssignDataToCell(DataObjectNavigator dataNavigator, Cell cell)
        {
            if (cell == null)
                return false;
            var controlDesigner = cell.ReportItemDesigner;
            var textItemDesigner = controlDesigner as TextItemDesigner;
            var imageDesigner = controlDesigner as ImageDesigner;
            if (imageDesigner == null && textItemDesigner == null)
                return false;
            if (dataNavigator == null || dataNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
                return false;

            ReportItemDesigner reportItemDesigner = (textItemDesigner ?? (ReportItemDesigner)imageDesigner);
            string errMsg;
            ExpressionInfo datasetName;
            var fieldValue = Utils.GetFieldValue(Designer.ReportItem, dataNavigator, false, false, out datasetName, out errMsg);

            using (new ComponentUpdate(Designer.Component))
            {
                if (string.IsNullOrEmpty(Designer.ReportItem.DataSetName))
                {
                    Designer.SetShadowProperty("DataSetName", errMsg);
                }
                reportItemDesigner.SetShadowProperty("Value", fieldValue);
                // The first navigator node is taken as the field; when it is not an ISchemaField,
                // the right-alignment and the image source choice below treat it as unknown.
                var fieldInfo = dataNavigator.Nodes[0].GetObject() as ISchemaField;
                if (fieldInfo != null
                    && textItemDesigner != null
                    && Utils.IsNumericOrDateField(fieldInfo)
                    && textItemDesigner.StyleDesigner.TextAlignProperty != null)
                {
                    // Numeric and date fields in text items are right-aligned, and only when the
                    // style exposes a TextAlign property.
                    textItemDesigner.StyleDesigner.TextAlignProperty.SetValue(textItemDesigner.StyleDesigner,
                        ExpressionInfo.FromString("Right"));
                }

                if (reportItemDesigner is ImageDesigner)
                {
                    // An array-typed field, or no field info at all, selects Database as the image
                    // source; any other field selects External.
                    var imageSource = (fieldInfo == null || fieldInfo.DataType.IsArray)
                        ? ImageSource.Database
                        : ImageSource.External;
                    reportItemDesigner.SetShadowProperty("Source", imageSource);
                    reportItemDesigner.SetShadowProperty("MIMEType", ExpressionInfo.FromString("image/bmp"));
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a report item of the given type through the host and returns it unsized to
        /// nothing: with a cell, the size covers the cell's column and row span (two columns of 1in
        /// and a row of 0.25in give 2in by 0.25in); without a cell, the designer's preferable size
        /// is used. Returns null when there is no host, the item cannot be created or it has no
        /// ReportItemDesigner.
        /// </summary>
        public ReportItem CreateCellItem(Type type, Cell cell)
        {
            var designerHost = Designer.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (designerHost == null)
                return null;

            var reportItem = Utils.CreateReportItem(designerHost, type);

            if (reportItem == null)
                return null;

            reportItem.Left = Designer.DesignerCultureService.ZeroLength;
            reportItem.Top = Designer.DesignerCultureService.ZeroLength;

            var designer = designerHost.GetDesigner(reportItem) as ReportItemDesigner;
            if (designer == null)
                return null;

            var preferableSize = cell != null
                ? new DesignSize(GetColumnIntervalLength(cell.StartColumnIndex, cell.EndColumnIndex), GetRowIntervalLength(cell.StartRowIndex, cell.EndRowIndex))
                : designer.GetPreferableComponentSize();

            reportItem.Width = preferableSize.Width;
            reportItem.Height = preferableSize.Height;

            // Defaults are applied after the size is set, so they run on the final geometry.
            designer.InitializeComponentDefaults();

            return reportItem;
        }
        #endregion

        ///<summary>Execute some cell operation for grid</summary>
        ///<param name="operation">Action that need to be performed</param>
        ///<param name="keepMainAdorners">Parameter for preventing send grid to back after performing operation</param>
        public void PerformOperation(Action operation, bool keepMainAdorners = false)
        {
            // Only a successful operation leads to Update; after a rollback the model is left as
            // it is.
            var needToUpdateGrid = false;
            // Set before the operation so Resize calls and selection callbacks triggered by it do
            // nothing until the edit is finished.
            IsGridOperationInProgress = true;
            using (var tran = new ComponentUpdate(Designer.Component))
            {
                try
                {
                    operation();
                    // Pulls the designer's size and state back from the component before the
                    // change notification is sent.
                    Designer.SynchronizeWithComponent();
                    var changeService = Designer.Host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                    if (changeService != null)
                        changeService.OnComponentChanged(Designer.Component, null, null, null);
                    needToUpdateGrid = true;
                }
                catch (ActionNotConfirmedException)
                {
                    tran.Rollback();
                }
            }
            IsGridOperationInProgress = false;
            if (needToUpdateGrid)
                Update(keepMainAdorners);
        }

        /// <summary>
        /// Return cells placed in a column, ordered by row.
        /// </summary>
        public IEnumerable<Cell> GetCellsPlasedInColumn(int columnIndex)
        {
            // Unlike GetCellsForColumns, this matches by span: a cell counts when columnIndex
            // falls between its start and end columns inclusive, so a cell spanning columns 1 to 3
            // is returned for 1, 2 or 3.
            return Cells
                .Where(cell => cell.StartColumnIndex <= columnIndex && cell.EndColumnIndex >= columnIndex)
                .OrderBy(cell => cell.Row.Index);
        }

        /// <summary>
        /// Matches any cell whose row span includes rowIndex and orders the result by the cell's
        /// own column index.
        /// </summary>
        public IEnumerable<Cell> GetCellsPlasedInRow(int rowIndex)
        {
            return Cells
                .Where(cell => cell.StartRowIndex <= rowIndex && cell.EndRowIndex >= rowIndex)
                .OrderBy(cell => cell.Column.Index);
        }

        /// <summary>
        /// Creates a cell with a fresh default TextBox and adds that item to the list's report
        /// items as well as to Cells; descriptors and bounds are not refreshed here.
        /// </summary>
        public void AddCell(int colSpan, int rowSpan, Row row, Column column)
        {
            var newGridCell = new Cell(column, row, Designer.Host, DefaultReportItem())
            {
                ColSpan = colSpan,
                RowSpan = rowSpan
            };
            Cells.Add(newGridCell);
            Designer.ReportItem.ReportItems.Add(newGridCell.ReportItem);
        }

        #region Methods

        /// <summary>
        /// Builds a 2×2 grid of single-span cells, each with its own default TextBox, and sizes the
        /// designer to twice the cell width and height. Update(true) then creates the four
        /// descriptors and FixDesignerBounds places each cell; these calls come last because both
        /// read the rows, columns and cells added here.
        /// </summary>
        public void CreateDefaultGrid()
    {
        Length defaultRowHeight = DefaultCellHeight;
        Length defaultColumnWidth = DefaultCellWidth;

        if (Designer.IsParentGrid)
        {
          // A nested grid starts from its parent cell's size rather than the culture defaults.
          Designer.GetParentCellSize(out defaultColumnWidth, out defaultRowHeight);
        }

        Rows.Add(new Row { Index = 0, Height = defaultRowHeight });
        Rows.Add(new Row { Index = 1, Height = defaultRowHeight });
        Columns.Add(new Column { Index = 0, Width = defaultColumnWidth });
        Columns.Add(new Column { Index = 1, Width = defaultColumnWidth });
        Cells.Add(new Cell(Columns[0], Rows[0], Designer.Host, DefaultReportItem()) { ColSpan = 1, RowSpan = 1 });
        Cells.Add(new Cell(Columns[1], Rows[0], Designer.Host, DefaultReportItem()) { ColSpan = 1, RowSpan = 1 });
        Cells.Add(new Cell(Columns[0], Rows[1], Designer.Host, DefaultReportItem()) { ColSpan = 1, RowSpan = 1 });
        Cells.Add(new Cell(Columns[1], Rows[1], Designer.Host, DefaultReportItem()) { ColSpan = 1, RowSpan = 1 });
        Designer.SetWidth(Length.Multiply(defaultColumnWidth, 2));
        Designer.SetHeight(Length.Multiply(defaultRowHeight, 2));
        Update(true);
        FixDesignerBounds();
    }

    private void ConvertToViewModel()
    {
    }

        public void SyncWithGridModel()
        {
        }

        /// <summary>
        /// Rebuilds descriptors through Update and repaints the whole grid.
        /// </summary>
        public void OpenGrid()
        {
            ConvertToViewModel();
            Update(true);
            Invalidate();
        }

        /// <summary>
        /// Fills gaps with default cells, then fits rows and columns to the designer's current
        /// display size and rebuilds descriptors and report items.
        /// </summary>
        public void ConvertToGrid()
        {
            IsGridOperationInProgress = true;
            ConvertToViewModel();
            AddCellsIfEmptySpaceExist();
            // Cleared before Resize, because Resize returns immediately while the flag is set.
            IsGridOperationInProgress = false;
            // The designer's pixel size is converted to twips and expressed in the report item's
            // original units, so the grid keeps the units the item already uses.
            Resize(new DesignSize(
                Length.FromTwips(Designer.ConversionService.XToDesignTwips(Designer.Width), Designer.ReportItem.Width.OriginalUnit),
                Length.FromTwips(Designer.ConversionService.YToDesignTwips(Designer.Height), Designer.ReportItem.Height.OriginalUnit)));
            FixDesignerBounds();
            ReinitializeGrid();
            Update(true);
            Invalidate();
        }

        /// <summary>
        /// Every grid position not covered by any cell's span gets a new 1×1 cell with a default
        /// TextBox. For example, in a 2×2 grid holding one cell that spans the first row, the
        /// positions (1,0) and (1,1) are null in the map and receive new cells.
        /// </summary>
        private void AddCellsIfEmptySpaceExist()
        {
            var cells = GetGridCellDimensions(Cells);
            var rowCount = cells.GetLength(0);
            var colCount = cells.GetLength(1);
            for (var row = 0; row < rowCount; row++)
            {
                for (var col = 0; col < colCount; col++)
                {
                    if (cells[row, col] == null)
                    {
                        var gridCell = new Cell(Columns[col], Rows[row], Designer.Host, DefaultReportItem())
                        {
                            ColSpan = 1,
                            RowSpan = 1
                        };
                        Cells.Add(gridCell);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the designer has no host. The TextBox is created through the host, so
        /// it is sited, placed at the origin, given the list's layer and parent, and then receives
        /// its designer's defaults.
        /// </summary>
        internal ReportItem DefaultReportItem()
        {
            if (Designer.Host == null)
                return null;

            var reportItem = (TextBox) Designer.Host.CreateComponent(typeof (TextBox));

            InitializeNewItem(reportItem);

            var designer = Designer.Host.GetDesigner(reportItem) as ReportItemDesigner;
            if (designer != null)
                designer.InitializeComponentDefaults();

            return reportItem;
        }

        /// <summary>
        /// Top and Left are set to zero because real placement happens later in
        /// FixCellDesignerBounds.
        /// </summary>
        private void InitializeNewItem(ReportItem reportItem)
        {
            reportItem.Top = reportItem.Left = Designer.DesignerCultureService.ZeroLength;
            reportItem.LayerName = Designer.LayerName;
            reportItem.Parent = Designer.ReportItem;
        }

        /// <summary>
        /// Creates a TextBox that gets its own clone of the given style, attaches it to the list
        /// and adds it to the host container. No designer defaults are applied here, unlike in
        /// DefaultReportItem.
        /// </summary>
        internal ReportItem StyledReportItem(Style style)
        {
            if (Designer.Host == null)
                return null;

            var textBox = new TextBox { Style = (Style)style.Clone()};
            InitializeNewItem(textBox);
            Designer.Host.Container.Add(textBox);
            return textBox;
        }

        /// <summary>
        /// Applies the grid layout to every cell; call this after any change to row heights or
        /// column widths.
        /// </summary>
        public void FixDesignerBounds()
        {
            foreach (var cell in Cells)
            {
                FixCellDesignerBounds(cell);
            }
        }

        /// <summary>
        /// Sets the designer's display bounds from the grid, then sets the report item's size from
        /// the cell size its designer reports and its Top and Left from the heights and widths of
        /// the rows and columns before it. Null cells or cells without a designer are skipped.
        /// </summary>
        internal void FixCellDesignerBounds(Cell cell)
        {
            if (cell == null)
                return;
            var controlDesigner = cell.ReportItemDesigner;
            if (controlDesigner == null)
                return;

            controlDesigner.Bounds = GetCellBounds(cell);

            var reportItem = controlDesigner.Component as ReportItem;
            if (reportItem != null)
            {
                Length parentWidth;
                Length parentHeight;
                controlDesigner.GetParentCellSize(out parentWidth, out parentHeight);
                reportItem.Width = parentWidth;
                reportItem.Height = parentHeight;

                reportItem.Top = GetCellTop(cell);
                reportItem.Left = GetCellLeft(cell);

                // Child designers that stayed at zero display size while their model size is not
                // zero are resynchronized after the size change.
                EnsureChildrenSize(reportItem);
            }
        }

    /// <summary>
    /// Sums the heights of all rows above the cell's own row; for row index 2 with heights 0.25in
    /// and 0.5in above it, Top is 0.75in, and for the first row it stays Length.Empty.
    /// </summary>
    private Length GetCellTop(Cell cell)
    {
      var top = Length.Empty;

      if (cell.Row.Index > 0)
      {
        for (var i = 0; i < cell.Row.Index; ++i)
        {
          top += Rows[i].Height;
        }
      }

      return top;
    }

    /// <summary>
    /// Sums the widths of all columns left of the cell's own column, the horizontal counterpart of
    /// GetCellTop.
    /// </summary>
    private Length GetCellLeft(Cell cell)
    {
      var left = Length.Empty;
      
      if (cell.Column.Index > 0)
      {
        for (int i = 0; i < cell.Column.Index; ++i)
        {
          left += Columns[i].Width;
        }
      }

      return left;
    }

        /// <summary>
        /// X and Y are the display sizes of the columns and rows before the cell, and width and
        /// height cover its span. For columns of 100, 80 and 60 px, a cell at column 1 with ColSpan
        /// 2 gets X=100 and width 140. For the first column GetColumnIntervalWidth(0, -1) returns 0
        /// through its range check. A null cell gives an empty rectangle.
        /// </summary>
        public Rectangle GetCellBounds(Cell cell)
        {
            return new Rectangle(
                cell == null ? 0 : GetColumnIntervalWidth(0, cell.Column.Index - 1),
                cell == null ? 0 : GetRowIntervalHeight(0, cell.Row.Index - 1),
                cell == null ? 0 : GetColumnIntervalWidth(cell.Column.Index, cell.Column.Index + cell.ColSpan - 1),
                cell == null ? 0 : GetRowIntervalHeight(cell.Row.Index, cell.Row.Index + cell.RowSpan - 1));
        }

        /// <summary>
        /// Sums the display widths of columns from..to inclusive. Any out-of-range or reversed
        /// interval returns 0 instead of throwing, and a negative sum is logged and replaced by 0.
        /// </summary>
        public int GetColumnIntervalWidth(int from, int to)
        {
            if (from < 0 || from >= Columns.Count || from > to || to < 0 || to >= Columns.Count)
            {
                return 0;
            }
            var res = 0;
            for (var i = from; i <= to; i++)
            {
                res += Designer.ConversionService.HorizontalLengthToDisplayUnits(Columns[i].Width);
            }
            if (res >= 0)
            {
                return res;
            }
            Trace.TraceWarning("Adjusting calculated cell width");
            return 0;
        }

        /// <summary>
        /// Same interval rules as GetColumnIntervalWidth, but sums Length values in model units;
        /// invalid or negative results become the culture service's zero length.
        /// </summary>
        public Length GetColumnIntervalLength(int from, int to)
        {
            if (from < 0 || from >= Columns.Count || from > to || to < 0 || to >= Columns.Count)
            {
                return Designer.DesignerCultureService.ZeroLength;
            }
            var res = Designer.DesignerCultureService.ZeroLength;
            for (var i = from; i <= to; i++)
            {
                res += Columns[i].Width;
            }
            if (res >= Length.Zero)
            {
                return res;
            }
            Trace.TraceWarning("Adjusting calculated cell width");
            return Designer.DesignerCultureService.ZeroLength;
        }

        /// <summary>
        /// Sums the display heights of rows from..to inclusive; invalid intervals return 0, and a
        /// negative sum is logged and returns 0.
        /// </summary>
        public int GetRowIntervalHeight(int from, int to)
        {
            if (from < 0 || from >= Rows.Count || from > to || to < 0 || to >= Rows.Count)
            {
                return 0;
            }
            var res = 0;
            for (var i = from; i <= to; i++)
            {
                res += Designer.ConversionService.VerticalLengthToDisplayUnits(Rows[i].Height);
            }
            if (res >= 0)
            {
                return res;
            }
            Trace.TraceWarning("Adjusting calculated cell height");
            return 0;
        }

        /// <summary>
        /// Length version of GetRowIntervalHeight; invalid ranges and negative sums give the
        /// culture service's zero length.
        /// </summary>
        public Length GetRowIntervalLength(int from, int to)
        {
            if (from < 0 || from >= Rows.Count || from > to || to < 0 || to >= Rows.Count)
            {
                return Designer.DesignerCultureService.ZeroLength;
            }
            var res = Designer.DesignerCultureService.ZeroLength;
            for (var i = from; i <= to; i++)
            {
                res += Rows[i].Height;
            }
            if (res >= Length.Zero)
            {
                return res;
            }
            Trace.TraceWarning("Adjusting calculated cell height");
            return Designer.DesignerCultureService.ZeroLength;
        }

        /// <summary>
        /// Walks the item's designer control and its child controls recursively. A child whose
        /// display width or height is 0 while the matching model size is not zero is resynchronized
        /// from its component. The walk stops quietly wherever the site, host or designer control
        /// is missing.
        /// </summary>
        private static void EnsureChildrenSize(ReportItem reportItem)
        {
            if (reportItem == null || reportItem.Site == null)
                return;
            var host = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host == null)
                return;

            var designer = host.GetDesigner(reportItem) as System.Windows.Forms.Control;
            if (designer == null)
                return;
            foreach (var child in designer.Controls)
            {
                var childDesigner = child as ReportItemDesigner;
                if (childDesigner == null || childDesigner.ReportItem == null) continue;
                if ((childDesigner.Width == 0 && childDesigner.ReportItem.Width != Length.Zero) ||
                    (childDesigner.Height == 0 && childDesigner.ReportItem.Height != Length.Zero))
                {
                    childDesigner.SynchronizeWithComponent();
                }
                EnsureChildrenSize(childDesigner.ReportItem);
            }
        }

        /// <summary>
        /// Returns the first cell whose designer glyph bounds contain the point, or null; cells
        /// without a designer or glyph are never hit.
        /// </summary>
        public Cell GetCellFromPoint(Point point)
        {
            return Cells.FirstOrDefault(cell =>
                cell != null && cell.ReportItemDesigner != null && cell.ReportItemDesigner.ControlGlyph != null &&
                cell.ReportItemDesigner.ControlGlyph.Bounds.Contains(point));
        }

        /// <summary>
        /// Inserted at position 0 of the adorner collection; the Contains check makes repeated
        /// calls harmless.
        /// </summary>
        public void ShowDecorationAdorner()
        {
            if (Designer.BehaviorService.Adorners.Contains(DecorationAdorner.Adorner))
                return;
            Designer.BehaviorService.Adorners.Insert(0, DecorationAdorner.Adorner);
            Invalidate();
        }

        public void HideDecorationAdorner()
        {
            if (!Designer.BehaviorService.Adorners.Contains(DecorationAdorner.Adorner))
                return;
            Designer.BehaviorService.Adorners.Remove(DecorationAdorner.Adorner);
            Invalidate();
        }

        /// <summary>
        /// When the adorner is already shown, the column or row header area is repainted only if
        /// something is selected now or the glyph still reports a selection, which also clears a
        /// highlight that is no longer current.
        /// </summary>
        private void ShowHeaderAdorner()
        {
            if (!Designer.BehaviorService.Adorners.Contains(HeaderAdorner.Adorner))
            {
                Designer.BehaviorService.Adorners.Insert(0, HeaderAdorner.Adorner);
                Invalidate();
            }
            else
            {
                if (SelectedColumns.Any() || HeaderAdorner.ColumnsGlyph.HasSelectedColumns)
                {
                    Designer.BehaviorService.Invalidate(HeaderAdorner.ColumnsGlyph.Bounds);
                    Invalidate();
                }
                if (SelectedRows.Any() || HeaderAdorner.RowsGlyph.HasSelectedRows)
                {
                    Designer.BehaviorService.Invalidate(HeaderAdorner.RowsGlyph.Bounds);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// invalidateGrid lets callers skip the full repaint when they repaint afterwards
        /// themselves.
        /// </summary>
        private void HideHeaderAdorner(bool invalidateGrid)
        {
            if (!Designer.BehaviorService.Adorners.Contains(HeaderAdorner.Adorner))
                return;
            Designer.BehaviorService.Adorners.Remove(HeaderAdorner.Adorner);
            if (invalidateGrid)
                Invalidate();
        }

        private void HideAllAdorners()
        {
            HideHeaderAdorner(true);
            HideDecorationAdorner();
        }

        /// <summary>Invalidates all grid area</summary>
        internal void Invalidate()
        {
            Designer.BehaviorService.Invalidate();
        }

        /// <summary>
        /// Clears cells, rows and columns and destroys the row and column descriptors
        /// </summary>
        public void Reset()
        {
            Cells.Clear();
            Columns.Clear();
            Rows.Clear();
            for (var i = 0; i < RowDescriptors.Count; i++)
            {
                Designer.Host.DestroyComponent(RowDescriptors[i]);
            }
            for (var i = 0; i < ColumnDescriptors.Count; i++)
            {
                Designer.Host.DestroyComponent(ColumnDescriptors[i]);
            }
            RowDescriptors.Clear();
            ColumnDescriptors.Clear();
        }

        /// <summary>
        /// Free rescoures
        /// </summary>
        public void Dispose()
        {
            _gridSync.Dispose();
            Reset();
            HideAllAdorners();
            Designer.SizeChanged -= DesignerSizeChangedHandler;
            if (Designer.NotificationService != null)
            {
                Designer.NotificationService.SelectionChanged -= SelectionChangedCallback;
            }
            Invalidate();
        }

        /// <summary>
        /// Allowed only when the list body glyph exists and its behavior lets the glyph be moved.
        /// </summary>
        internal bool CanSizeColumn(Column column)
        {
            return Glyph != null && Glyph.Behavior != null && Glyph.Behavior.CanMoveGlyph(Glyph);
        }

        internal bool CanSizeRow(Row row)
        {
            return Glyph != null && Glyph.Behavior != null && Glyph.Behavior.CanMoveGlyph(Glyph);
        }

        /// <summary>
        /// Mutate row's height
        /// </summary>
        /// <param name="row">Goal row</param>
        /// <param name="heightIncrease">How much height need increase</param>
        /// <param name="minRowSize">Minimal row height</param>
        public void ResizeRow(Row row, Length heightIncrease, Length minRowSize)
        {
            var min = minRowSize > Designer.DesignerCultureService.GridUIMinCellSize.Height
                ? minRowSize
                : Designer.DesignerCultureService.GridUIMinCellSize.Height;
            var newHeight = row.Height + heightIncrease;
            row.Height = newHeight < min ? min : newHeight;
        }

        /// <summary>
        /// Mutate column's width
        /// </summary>
        /// <param name="column">Goal column</param>
        /// <param name="widthIncrease">How many width need increase</param>
        /// <param name="minColumnSize">Minimal column width</param>
        public void ResizeColumn(Column column, Length widthIncrease, Length minColumnSize)
        {
            var min = minColumnSize > Designer.DesignerCultureService.GridUIMinCellSize.Width
                ? minColumnSize
                : Designer.DesignerCultureService.GridUIMinCellSize.Width;
            var newWidth = column.Width + widthIncrease;
            column.Width = newWidth < min ? min : newWidth;
        }

        /// <summary>
        /// In a standalone list, each selected row grows or shrinks (clamped at the threshold) and
        /// the designer height is set to the new total. In a nested grid the total must stay the
        /// same, so space is moved between the selected rows and the rows after the last selected
        /// one; nothing happens when no row is selected or the last row is selected.
        /// </summary>
        public void ResizeRows(Length heightIncrease, Length minRowSize)
        {
            var threshold = minRowSize <= Designer.DesignerCultureService.GridUIMinCellSize.Height
                ? Designer.DesignerCultureService.GridUIMinCellSize.Height
                : minRowSize;

            if (Designer.IsParentGrid)
            {
                var currentIndex = SelectedRows.Any() ? SelectedRows.Max(row => row.Index) : -1;
                if (currentIndex == -1 || currentIndex == Rows.Count - 1)
                    return;
                var heightIncreaseInTwips = heightIncrease.ToTwips();
                // Shrink case: each selected row gives up what it can down to the threshold, and
                // the freed total is shared equally by the following rows. For example, with four
                // 1in rows, rows 0 and 1 selected, a threshold of 0.25in and -0.5in, each selected
                // row drops to 0.5in, the freed 1in is counted, and rows 2 and 3 grow by 0.5in
                // each.
                if (heightIncreaseInTwips < 0) // Resize smaller
                {
                    var overflow = Designer.DesignerCultureService.ZeroLength;
                    foreach (var row in SelectedRows)
                    {
                        var newHeight = row.Height + heightIncrease;
                        if (newHeight < threshold)
                        {
                            // A row that would fall below the threshold contributes only its
                            // height above the threshold.
                            overflow += (row.Height - threshold);
                            row.Height = threshold;
                        }
                        else
                        {
                            overflow -= heightIncrease;
                            row.Height = newHeight;
                        }
                    }
                    // Not empty here, because the last row was ruled out above and rows are
                    // indexed in order.
                    var nextRows = Rows.Where(row => row.Index > currentIndex).ToList();
                    Length overflowCounter = GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(overflow.ToTwips() / nextRows.Count, heightIncrease.OriginalUnit);
                    foreach (var nextRow in nextRows)
                    {
                        nextRow.Height += overflowCounter;
                    }
                }
                else // Resize bigger
                {
                    var nextRows = Rows.Where(row => row.Index > currentIndex).ToList();
                    if (!nextRows.Any())
                        return;
                    // Grow case: the room available is the sum of each following row's height
                    // above the threshold; if that room is smaller than the increase, nothing
                    // changes.
                    var nextRowsSize = nextRows.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, row) => Length.Add(row.Height - threshold, current)).ToTwips();
                    if (nextRowsSize < heightIncreaseInTwips) // Extend grid height
                        return;
                    foreach (var row in SelectedRows)
                    {
                        row.Height += heightIncrease;
                    }
                    foreach (var nextRow in nextRows)
                    {
                        // The increase is taken from the following rows in order, each down to at
                        // most the threshold. With an increase of 0.5in, following rows of 0.5in
                        // and 1in and a threshold of 0.25in, the first gives 0.25in and the second
                        // gives the remaining 0.25in, ending at 0.25in and 0.75in.
                        if (heightIncreaseInTwips <= 0) break;
                        var colDifference = (float)((nextRow.Height - threshold).ToTwips());
                        if (colDifference >= heightIncreaseInTwips)
                        {
                            nextRow.Height -= GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(heightIncreaseInTwips, heightIncrease.OriginalUnit);
                            heightIncreaseInTwips = 0;
                        }
                        else
                        {
                            nextRow.Height -= GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(colDifference, heightIncrease.OriginalUnit);
                            heightIncreaseInTwips -= colDifference;
                        }
                    }
                }
                Invalidate();
                FixDesignerBounds();
            }
            else
            {
                foreach (var row in SelectedRows)
                {
                    var newHeight = row.Height + heightIncrease;
                    row.Height = newHeight < threshold ? threshold : newHeight;
                }
                Designer.Size = Designer.ConversionService.ToDisplaySize(Designer.ComponentWidth, Rows.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, row) => Length.Add(row.Height, current)));
            }
        }

        /// <summary>
        /// Column version of ResizeRows: standalone lists grow or shrink the selected columns and
        /// set the designer width to the new total, while nested grids move width between the
        /// selected columns and the columns after the last selected one, keeping the total fixed.
        /// </summary>
        public void ResizeColumns(Length widthIncrease, Length minColumnSize)
        {
            var threshold = minColumnSize <= Designer.DesignerCultureService.GridUIMinCellSize.Width
                ? Designer.DesignerCultureService.GridUIMinCellSize.Width
                : minColumnSize;

            if (Designer.IsParentGrid)
            {
                var currentIndex = SelectedColumns.Any() ? SelectedColumns.Max(row => row.Index) : -1;
                if (currentIndex == -1 || currentIndex == Columns.Count - 1)
                    return;
                var widthIncreaseInTwips = widthIncrease.ToTwips();
                if (widthIncreaseInTwips < 0) // Resize smaller
                {
                    // Shrink case: each selected column shrinks to at most the threshold, and the
                    // freed total is split equally among the following columns.
                    var overflow = Designer.DesignerCultureService.ZeroLength;
                    foreach (var column in SelectedColumns)
                    {
                        var newWidth = column.Width + widthIncrease;
                        if (newWidth < threshold)
                        {
                            overflow += (column.Width - threshold);
                            column.Width = threshold;
                        }
                        else
                        {
                            overflow -= widthIncrease;
                            column.Width = newWidth;
                        }
                    }

                    var nextColumns = Columns.Where(col => col.Index > currentIndex).ToList();
                    Length overflowCounter = GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(overflow.ToTwips() / nextColumns.Count, widthIncrease.OriginalUnit);
                    foreach (var nextColumn in nextColumns)
                    {
                        nextColumn.Width += overflowCounter;
                    }
                }
                else // Resize bigger
                {
                    var nextColumns = Columns.Where(col => col.Index > currentIndex).ToList();
                    if (!nextColumns.Any())
                        return;
                    // Grow case: proceeds only when the following columns together have at least
                    // the increase in width above the threshold.
                    var nextColumnsSize = nextColumns.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, col) => Length.Add(col.Width - threshold, current)).ToTwips();
                    if (nextColumnsSize < widthIncreaseInTwips) // Extend grid width
                        return;
                    foreach (var column in SelectedColumns)
                    {
                        column.Width += widthIncrease;
                    }
                    // Takes the increase from the following columns in order, reducing each at
                    // most to the threshold, until the increase is used up.
                    foreach (var nextColumn in nextColumns)
                    {
                        if (widthIncreaseInTwips <= 0) break;
                        var colDifference = (float)((nextColumn.Width - threshold).ToTwips());
                        if (colDifference >= widthIncreaseInTwips)
                        {
                            nextColumn.Width -= GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(widthIncreaseInTwips, widthIncrease.OriginalUnit);
                            widthIncreaseInTwips = 0;
                        }
                        else
                        {
                            nextColumn.Width -= GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(colDifference, widthIncrease.OriginalUnit);
                            widthIncreaseInTwips -= colDifference;
                        }
                    }
                }
                Invalidate();
                FixDesignerBounds();
            }
            else
            {
                foreach (var column in SelectedColumns)
                {
                    var newWidth = column.Width + widthIncrease;
                    column.Width = newWidth < threshold ? threshold : newWidth;
                }
                Designer.Size = Designer.ConversionService.ToDisplaySize(Columns.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, column) => Length.Add(column.Width, current)), Designer.ComponentHeight);
            }
        }

        /// <summary>
        /// For a standalone list outside an undo, the rows and columns are rescaled to the
        /// designer's new size. For a nested grid, the list takes its parent cell's size, rescales
        /// with the report designer's minimal sizing increment and relays out its cells; if the
        /// parent reports zero width and height, it returns without repainting. During undo on a
        /// standalone list, only a repaint happens.
        /// </summary>
        private void DesignerSizeChangedHandler(object sender, EventArgs e)
        {
            if (!Designer.IsParentGrid && !Designer.UndoService.UndoInProgress)
            {
                Resize(new DesignSize(
                    Length.FromTwips(Designer.ConversionService.XToDesignTwips(Designer.Width), Designer.ReportItem.Width.OriginalUnit),
                    Length.FromTwips(Designer.ConversionService.YToDesignTwips(Designer.Height), Designer.ReportItem.Height.OriginalUnit)));
            }
            else if (Designer.IsParentGrid)
            {
                Length width;
                Length height;
                Designer.GetParentCellSize(out width, out height);
                if (width.IsZero && height.IsZero)
                    return;
                Designer.ReportItem.Width = width;
                Designer.ReportItem.Height = height;
                Resize(new DesignSize(width, height), Designer.ReportDesigner.MinimalSizingIncrement);
                FixDesignerBounds();
                SyncWithGridModel();
            }
            Invalidate();
        }

        public void Resize(DesignSize size)
        {
            Resize(size, Length.Zero);
        }

        /// <summary>
        /// Scales column widths and row heights so their totals match size; with minIncrement above
        /// zero, each scaled value is snapped down to a whole number of increments. A correction
        /// loop then removes the leftover rounding error. Nothing happens while a grid operation is
        /// in progress.
        /// </summary>
        internal void Resize(DesignSize size, Length minIncrement)
        {
            if (IsGridOperationInProgress)
            {
                return;
            }
            var currentWidth = Columns.Select(c => c.Width).Aggregate(Designer.DesignerCultureService.ZeroLength, (c, w) => c + w);
            var currentHeight = Rows.Select(r => r.Height).Aggregate(Designer.DesignerCultureService.ZeroLength, (c, h) => c + h);
            // A width difference under half a display unit is ignored. A single column just takes
            // the full width.
            if (Columns.Count > 1 && Math.Abs(Designer.ConversionService.ToDisplayWidth(currentWidth - size.Width)) >= 0.5)
            {
                Func<Length, Length> getNewWidth;
                // When the columns currently add up to nothing, the new width is split equally:
                // 3in across three columns gives 1in each.
                if (Utils.ApproxEquals(currentWidth, Length.Zero))
                {
                    var width = Length.Multiply(size.Width, 1f / Columns.Count);
                    getNewWidth = length => width;
                }
                else
                {
                    // Otherwise each width is multiplied by the ratio of the new and old totals.
                    // For example, 2in to 3in gives a scale of 1.5; with a 0.25in increment a
                    // scaled 1.5in stays at 6 increments, and 1.4in would snap to 1.25in.
                    var scaleWidth = size.Width.ToTwips() / currentWidth.ToTwips();
                    getNewWidth = w =>
                    {
                        var newW = Length.Multiply(w, scaleWidth);
                        if (Utils.ApproxGreater(minIncrement, Length.Zero))
                        {
                            var mul = (int)(newW.ToTwips() / minIncrement.ToTwips());
                            // A value smaller than one increment keeps its unsnapped scaled width
                            // instead of becoming zero.
                            if (mul > 0)
                            {
                                newW = GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(minIncrement.ToTwips() * mul, w.OriginalUnit);
                            }
                        }
                        return newW;
                    };
                }
                foreach (var column in Columns)
                {
                    var newWidth = getNewWidth(column.Width);
                    column.Width = newWidth;
                }
                // The do/while runs at most 2·Count+1 passes. Each pass stops once the total
                // matches; otherwise one column, picked through the running minimum kept by the
                // Last predicate, gets one increment if the remaining difference is at least that
                // large, or else the whole remaining difference, which may be negative.
                var iter = 0;
                do
                {
                    currentWidth = Columns.Select(c => c.Width).Aggregate(Designer.DesignerCultureService.ZeroLength, (c, w) => c + w);
                    var diffWidth = size.Width - currentWidth;
                    if (Utils.ApproxEquals(diffWidth, Length.Zero))
                        break;
                    var minWidth = currentWidth;
                    var lastElement = Columns.Last(c =>
                        {
                            var cond = Utils.ApproxLessOrEquals(c.Width, minWidth);
                            if (cond)
                                minWidth = c.Width;
                            return cond;
                        });
                    if (Utils.ApproxGreater(minIncrement, Length.Zero) && Utils.ApproxGreaterOrEquals(diffWidth, minIncrement))
                    {
                        lastElement.Width += minIncrement;
                    }
                    else
                    {
                        lastElement.Width += diffWidth;
                    }
                } while (iter++ < Columns.Count*2);
            }
            else if (Columns.Count == 1)
            {
                Columns[0].Width = size.Width;
            }
            // The same scaling, snapping and correction steps applied to row heights, using the
            // total height computed before the columns changed.
            if (Rows.Count > 1 && Math.Abs(Designer.ConversionService.ToDisplayHeight(currentHeight - size.Height)) >= 0.5)
            {
                Func<Length, Length> getNewHeight;
                if (Utils.ApproxEquals(currentHeight, Length.Zero))
                {
                    var height = Length.Multiply(size.Height, 1f/Rows.Count);
                    getNewHeight = length => height;
                }
                else
                {
                    var scaleHeight = size.Height.ToTwips() / currentHeight.ToTwips();
                    getNewHeight = h =>
                    {
                        var newH = Length.Multiply(h, scaleHeight);
                        if (Utils.ApproxGreater(minIncrement, Length.Zero))
                        {
                            var mul = (int)(newH.ToTwips() / minIncrement.ToTwips());
                            if (mul > 0)
                            {
                                newH = Length.FromTwips(minIncrement.ToTwips() * mul, h.OriginalUnit);
                            }
                        }
                        return newH;
                    };
                }
                foreach (var row in Rows)
                {
                    var newHeight = getNewHeight(row.Height);
                    row.Height = newHeight;
                }
                var iter = 0;
                do
                {
                    currentHeight = Rows.Select(r => r.Height).Aggregate(Designer.DesignerCultureService.ZeroLength, (c, h) => c + h);
                    var diffHeight = size.Height - currentHeight;
                    if (Utils.ApproxEquals(diffHeight, Length.Zero))
                        break;
                    var minHeight = currentHeight;
                    var lastElement = Rows.Last(r =>
                        {
                            var cond = Utils.ApproxLessOrEquals(r.Height, minHeight);
                            if (cond)
                                minHeight = r.Height;
                            return cond;
                        });
                    if (Utils.ApproxGreater(minIncrement, Length.Zero) && Utils.ApproxGreaterOrEquals(diffHeight, minIncrement))
                    {
                        lastElement.Height += minIncrement;
                    }
                    else
                    {
                        lastElement.Height += diffHeight;
                    }
                } while (iter++ < Rows.Count * 2);
            }
            else if (Rows.Count == 1)
            {
                Rows[0].Height = size.Height;
            }
        }

        #endregion

        #region Callbacks and utility methods

        /// <summary>
        /// When the list itself is selected together with one of its cells' items, the selection is
        /// replaced by just that cell item. Adorners are refreshed afterwards unless a grid
        /// operation is running.
        /// </summary>
        private void SelectionChangedCallback(object sender, EventArgs e)
        {
            var selection = Designer.SelectionService;
            if (selection.GetComponentSelected(Designer.ReportItem))
            {
                foreach (var cell in Cells)
                {
                    if (!selection.GetComponentSelected(cell.ReportItem))
                        continue;
                    selection.SetSelectedComponents(
                        new object[] {cell.ReportItem});
                }
            }
            if (!IsGridOperationInProgress)
                UpdateSelection();
        }

        /// <summary>
        /// Headers and the cell decoration are shown while any cell, column or row is selected, and
        /// both are removed otherwise.
        /// </summary>
        private void UpdateSelection()
        {
            if (SelectedCells.Any() || SelectedColumns.Any() || SelectedRows.Any())
            {
                ShowHeaderAdorner();
                ShowDecorationAdorner();
            }
            else
            {
                HideAllAdorners();
            }
        }

        ///<summary>Returns a row by column map of the grid positions covered by the given cells.</summary>
        public GridCellDimensions[,] GetGridCellDimensions(List<Cell> selectedCells)
        {
            // Grid positions covered by none of the given cells stay null, which
            // AddCellsIfEmptySpaceExist uses to find gaps. Spans must stay within Rows.Count ×
            // Columns.Count, since writing past the array bounds throws IndexOutOfRangeException.
            var result = new GridCellDimensions[Rows.Count, Columns.Count];
            foreach (var cell in selectedCells)
            {
                for (var i = 0; i < cell.ColSpan; i++)
                {
                    for (var j = 0; j < cell.RowSpan; j++)
                    {
                        result[cell.Row.Index + j, cell.Column.Index + i] =
                            new GridCellDimensions(this, cell.Column.Index + i, cell.Row.Index + j);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Recomputed on every read: the cells whose report item is currently selected in the
        /// selection service.
        /// </summary>
        public List<Cell> SelectedCells
        {
            get { return Cells.Where(cell => cell != null && cell.ReportItem != null).Where(cell => Designer.SelectionService.GetComponentSelected(cell.ReportItem)).ToList(); }
        }

        /// <summary>
        /// A column counts as selected when its descriptor, found by the column's Index, is
        /// selected; with no columns or no descriptors the list is empty.
        /// </summary>
        public List<Column> SelectedColumns
        {
            get
            {
                return Columns.Count > 0 && ColumnDescriptors.Count > 0
                    ? Columns.Where(column => Designer.SelectionService.GetComponentSelected(ColumnDescriptors[column.Index])).ToList()
                    : new List<Column>();
            }
        }

        public List<Row> SelectedRows
        {
            get
            {
                return Rows.Count > 0 && RowDescriptors.Count > 0
                    ? Rows.Where(row => Designer.SelectionService.GetComponentSelected(RowDescriptors[row.Index])).ToList()
                    : new List<Row>();
            }
        }
        #endregion

        /// <summary>
        /// On a nested grid, column synchronization with the parent is turned on once and the
        /// column header glyph is hidden. Descriptors are then brought in line with the current row
        /// and column counts.
        /// </summary>
        public void Update(bool clearControls = true)
        {
            if (Designer.IsParentGrid && !_gridSync.IsEnabled)
            {
                _gridSync.EnabledSynchronizationColumnWithParent();
                HeaderAdorner.HideColumnHeaderGlyph();
            }
            SyncWithGridModel();
            UpdateRowColumnDescriptors();
        }

        /// <summary>
        /// Creates or removes descriptors until their counts match Rows and Columns, then renumbers
        /// them 0..Count-1 and clears every KeepSelected flag. New descriptors are created through
        /// the host and inserted at the index of a KeepSelected descriptor, if there is one, or
        /// appended. For example, with three rows and two descriptors where descriptor 1 is
        /// KeepSelected, the new one goes in at 1 and the kept one becomes index 2.
        /// </summary>
        private void UpdateRowColumnDescriptors()
        {
            var rowCountDifference = Rows.Count - RowDescriptors.Count;
            var colCountDifference = Columns.Count - ColumnDescriptors.Count;
            if (rowCountDifference > 0)
            {
                for (; rowCountDifference > 0; rowCountDifference--)
                {
                    var newRowDescriptor = (GridRowDescriptor)Designer.Host.CreateComponent(typeof(GridRowDescriptor));
                    newRowDescriptor.Initialize(this);
                    var keepSelectedRowDescriptor = RowDescriptors.FirstOrDefault(r => r.KeepSelected);
                    if (keepSelectedRowDescriptor != null)
                    {
                        RowDescriptors.Insert(keepSelectedRowDescriptor.Index, newRowDescriptor);
                    }
                    else
                    {
                        RowDescriptors.Add(newRowDescriptor);
                    }
                }
            }
            else if (rowCountDifference < 0)
            {
                // Surplus descriptors are taken from the start of the list, and the renumbering
                // below fixes the indexes.
                RowDescriptors.RemoveRange(0, Math.Abs(rowCountDifference));
            }
            if (colCountDifference > 0)
            {
                for (; colCountDifference > 0; colCountDifference--)
                {
                    var newColDescriptor = (GridColumnDescriptor)Designer.Host.CreateComponent(typeof(GridColumnDescriptor));
                    newColDescriptor.Initialize(this);
                    var keepSelectedColDescriptor = ColumnDescriptors.FirstOrDefault(r => r.KeepSelected);
                    if (keepSelectedColDescriptor != null)
                    {
                        ColumnDescriptors.Insert(keepSelectedColDescriptor.Index, newColDescriptor);
                    }
                    else
                    {
                        ColumnDescriptors.Add(newColDescriptor);
                    }
                }
            }
            else if (colCountDifference < 0)
            {
                ColumnDescriptors.RemoveRange(0, Math.Abs(colCountDifference));
            }
            for (var i = 0; i < RowDescriptors.Count; i++)
            {
                RowDescriptors[i].Index = i;
                if (RowDescriptors[i].KeepSelected)
                {
                    RowDescriptors[i].KeepSelected = false;
                }
            }
            for (var i = 0; i < ColumnDescriptors.Count; i++)
            {
                ColumnDescriptors[i].Index = i;
                if (ColumnDescriptors[i].KeepSelected)
                {
                    ColumnDescriptors[i].KeepSelected = false;
                }
            }
        }

        /// <summary>
        /// Selection is moved away from the components first: other selected objects stay selected;
        /// if none remain, the first cell whose item is not being destroyed is selected, or the
        /// list itself. Report items are then destroyed recursively, while descriptors are taken
        /// out of their list before the host destroys them.
        /// </summary>
        public void DestroyComponents(IEnumerable<IComponent> components)
        {
            var selectedObjects =
                Designer.SelectionService.GetSelectedComponents().Cast<object>()
                    .ToList()
                    .Where(obj => components.All(component => component != obj))
                    .ToList();
            if (selectedObjects.Count == 0)
            {
                var cell = Cells.FirstOrDefault(cellCont => components.All(component => component != cellCont.ReportItem));
                selectedObjects.Add(cell == null ? Designer.Component : cell.ReportItem);
            }
            Designer.SelectionService.SetSelectedComponents(selectedObjects, SelectionTypes.Replace);
            // ToList takes a snapshot, so the loop works even when components is ColumnDescriptors
            // or RowDescriptors itself, as in ReinitializeGrid, which the Remove calls below
            // change.
            foreach (var component in components.ToList())
            {
                if (component is ReportItem)
                {
                    Utils.DestroyRecursively(Designer.Host, component as ReportItem, Utils.GetFplDesigner(Designer));
                }
                else
                {
                    if (component is GridColumnDescriptor)
                    {
                        ColumnDescriptors.Remove(component as GridColumnDescriptor);
                    }
                    else if (component is GridRowDescriptor)
                    {
                        RowDescriptors.Remove(component as GridRowDescriptor);
                    }
                    Designer.Host.DestroyComponent(component);
                }
            }
        }

        /// <summary>
        /// Destroys every descriptor, lets the designer rebuild its report items, and then creates
        /// a new descriptor for each row and column, since both descriptor lists are empty at that
        /// point.
        /// </summary>
        public void ReinitializeGrid()
        {
            DestroyComponents(ColumnDescriptors);
            DestroyComponents(RowDescriptors);
            Designer.ReinitializeReportItems();
            UpdateRowColumnDescriptors();
        }
    }
}
