/*
 * Holds the row, column and cell layout that a list designer uses in grid mode, and keeps each
 * cell's report item sized and placed to match that layout. Rows and Columns store sizes as Length
 * values; cell positions come from summing the sizes of the rows and columns before them, in
 * design units for the report items and in display units for the designer bounds. Edits are meant
 * to run through PerformOperation, which wraps them in a ComponentUpdate, synchronizes the
 * designer and then calls Update so that the row and column descriptor components match the
 * current row and column counts. Size changes of the designer reach Resize through the SizeChanged
 * handler, which rescales every row and column to the new size unless a grid operation is under
 * way. Selection changes decide whether the header and cell selection adorners are shown. The
 * constructor subscribes to designer events and Dispose unsubscribes them, so each instance must
 * be disposed once it is no longer used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Adorners;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Descriptors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Rectangle = System.Drawing.Rectangle;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid
{
    /// <summary>
    /// Each Cell refers to its anchor Column and Row objects, and the Index of those objects is
    /// used as a position in the Columns, Rows and descriptor lists, so the lists must stay ordered
    /// by Index for the lookups below to work.
    /// </summary>
    internal class GridViewModel : IDisposable
    {
        #region Variables

        /// <summary>
        /// Created in the constructor, enabled the first time Update runs while the designer sits
        /// inside a parent grid, and disposed first in Dispose.
        /// </summary>
        private GridSynchronizer _gridSync;

        #endregion

        /// <summary>
        /// Set for the length of PerformOperation and of the gap filling in ConvertToGrid; while it
        /// is true Resize returns at once and selection changes do not refresh the adorners.
        /// </summary>
        public bool IsGridOperationInProgress { get; set; }

        public Rectangle LastResizeBounds { get; set; }

        public ListDesigner Designer { get; private set; }

        /// <summary>
        /// Null when the designer's ControlGlyph is not a ListBodyGlyph, and in that case
        /// CanSizeColumn and CanSizeRow both return false.
        /// </summary>
        public ListDesigner.ListBodyGlyph Glyph { get; private set; }

        public GridBehavior Behavior { get; private set; }

        #region Standart properties

        /// <summary>
        /// A cell covers ColSpan columns and RowSpan rows, counted from its anchor Column.Index and
        /// Row.Index.
        /// </summary>
        public List<Cell> Cells { get; private set; } = new List<Cell>();

        public List<Column> Columns { get; private set; } = new List<Column>();

        public List<Row> Rows { get; private set; } = new List<Row>();

        /// <summary>
        /// Kept at one descriptor per column by UpdateRowColumnDescriptors; SelectedColumns reads
        /// the selection state of ColumnDescriptors[column.Index].
        /// </summary>
        public List<GridColumnDescriptor> ColumnDescriptors { get; private set; }

        public List<GridRowDescriptor> RowDescriptors { get; private set; }

        #endregion

        #region Adornmets

        /// <summary>
        /// Both adorners are inserted at position 0 of the behavior service's adorner collection
        /// when shown and removed when hidden.
        /// </summary>
        private CellSelectionAdorner DecorationAdorner { get; set; }
        private GridHeaderAdorner HeaderAdorner { get; set; }

        #endregion

        /// <summary>
        /// Used as the starting cell size in CreateDefaultGrid, except when the designer sits
        /// inside a parent grid, in which case the parent cell size replaces both values.
        /// </summary>
        public Length DefaultCellWidth => Designer.DesignerCultureService.MatrixCellDefaultWidth;
        public Length DefaultCellHeight => Designer.DesignerCultureService.MatrixCellDefaultHeight;

        #region Constructors
        /// <summary>
        /// The adorners and the synchronizer receive this instance, so the view model's properties
        /// must be set before any of them is used. SelectionChanged is only subscribed when a
        /// notification service exists, and Dispose checks the same condition before unsubscribing.
        /// </summary>
        public GridViewModel(ListDesigner designer)
        {
            this.Designer = designer;
            Glyph = designer.ControlGlyph as ListDesigner.ListBodyGlyph;
            Behavior = new GridBehavior(this);

            DecorationAdorner = new CellSelectionAdorner(this);
            HeaderAdorner = new GridHeaderAdorner(this);

            ColumnDescriptors = new List<GridColumnDescriptor>();
            RowDescriptors = new List<GridRowDescriptor>();

            _gridSync = new GridSynchronizer(this);

            this.Designer.SizeChanged += new EventHandler(DesignerSizeChangedHandler);

            if (this.Designer.NotificationService != null)
                this.Designer.NotificationService.SelectionChanged += new EventHandler(SelectionChangedCallback);
        }

        #endregion

        #region Grid methods
        /// <summary>
        /// Matches cells only by their anchor Row, so a cell anchored above a listed row that spans
        /// into it is not returned. Results follow the order of the rows passed in, a row listed
        /// twice yields its cells twice, and the query runs over Cells only when it is enumerated.
        /// </summary>
        public IEnumerable<Cell> GetCellsForRows(List<Row> rows)
        {
            return rows.Aggregate(Enumerable.Empty<Cell>(), (current, row) => current.Concat(Cells.Where(cell => cell.Row == row)));
        }

        /// <summary>
        /// Same as GetCellsForRows, matching each cell by its anchor Column only.
        /// </summary>
        public IEnumerable<Cell> GetCellsForColumns(List<Column> columns)
        {
            return columns.Aggregate(Enumerable.Empty<Cell>(), (current, column) => current.Concat(Cells.Where(cell => cell.Column == column)));
        }

        /// <summary>
        /// Finds the cell that currently holds oldReportItem; when no cell holds it the cell is
        /// null and the overload below returns false without changing anything.
        /// </summary>
        public bool AssignReportItemToCell(ReportItem newReportItem, ReportItem oldReportItem)
        {
            return newReportItem != null && AssignReportItemToCell(newReportItem, Cells.FirstOrDefault(x => x.ReportItem == oldReportItem));
        }

        /// <summary>
        /// Replaces the cell's report item with reportItem, carrying over the old item's position
        /// and size, then removes and destroys the old item and sites, parents and adds the new one
        /// to the list's ReportItems. Returns false, with nothing changed, when either argument is
        /// missing, the cell has no designer, or the cell holds no item.
        /// </summary>
        public bool AssignReportItemToCell(ReportItem reportItem, Cell cell)
        {
            if (reportItem == null)
            {
                return false;
            }

            var cellDesigner = cell?.ReportItemDesigner;
            if (cellDesigner == null)
            {
                return false;
            }

            // During an undo no ComponentUpdate is opened, so the replacement is not recorded as a
            // new undo step; using accepts a null resource and then disposes nothing.
            var undoUpdate = Designer.UndoService.UndoInProgress ? null : new ComponentUpdate(Designer.ReportItem);
            using (undoUpdate)
            {
                var oldReportItem = cell.ReportItem;
                if (oldReportItem == null)
                {
                    return false;
                }

                // cell.ReportItem is still oldReportItem at this point, so the position and size
                // all come from the item being replaced.
                reportItem.Left = cell.ReportItem.Left;
                reportItem.Top = cell.ReportItem.Top;

                reportItem.Width = oldReportItem.Width;
                reportItem.Height = oldReportItem.Height;

                // The old item leaves the parent's ReportItems and is destroyed together with its
                // children before the new item is sited, so the container holds only one item for
                // the cell at a time.
                Designer.ReportItem.ReportItems.Remove(cell.ReportItem);
                DesignerHelpers.DestroyRecursively(Designer.Host, cell.ReportItem);
                cell.ReportItem = null;
                DesignerHelpers.SiteReportComponent(Designer.Host, reportItem);
                cell.ReportItem = reportItem;
                reportItem.Parent = Designer.ReportItem;
                Designer.ReportItem.ReportItems.Add(cell.ReportItem);

                // Clears the cached property descriptions of the new item, so property views read
                // its properties again after the swap.
                TypeDescriptor.Refresh(reportItem);
            }

            return true;
        }

        /// <summary>
        /// Binds a field dragged from the report data tree to a text or image cell. Returns false
        /// for a null cell, a designer that is neither text nor image, a null navigator or a
        /// navigator outside the ReportData category; otherwise it always returns true after the
        /// edits.
        /// </summary>
        public bool AssignDataToCell(DataObjectNavigator dataNavigator, Cell cell)
        {
            if (cell == null)
                return false;

            ReportItemDesigner rid = cell.ReportItemDesigner;
            TextItemDesigner textReportItem = rid as TextItemDesigner;
            ImageDesigner imageReportItem = rid as ImageDesigner;
            if ((textReportItem == null && imageReportItem == null) || dataNavigator == null ||
                dataNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
                return false;

            // When the cell designer is an image designer it takes precedence; otherwise the text
            // designer is used through its ReportItemDesigner base.
            var ri = imageReportItem ?? textReportItem as ReportItemDesigner;

            // The field expression and the name of its data set come from the same lookup; the
            // format output is not used below.
            ExpressionInfo expression = DesignerHelpers.GetFieldValue(Designer.ReportItem, dataNavigator, false, false,
                out var format, out var dataSetName, out _);

            using (var undoUpdate = new ComponentUpdate(Designer.Component))
            {
                // The list takes the field's data set name only when it has none yet, so a second
                // dragged field never rebinds the list to another data set.
                if (String.IsNullOrEmpty(Designer.ReportItem.DataSetName))
                {
                    Designer.SetShadowProperty("DataSetName", dataSetName);
                }
                ri.SetShadowProperty("Value", expression);

                // Reads the object of the first navigator node, so the navigator must have at
                // least one node; the result is null when that object is not a DataFieldInfo.
                var df = dataNavigator.Nodes[0].GetObject() as DataFieldInfo;
                // Numeric and date fields are right-aligned, but only in text cells whose style
                // designer exposes a TextAlign property.
                if (df != null && textReportItem != null && DesignerHelpers.IsNumericOrDateField(df) &&
                    textReportItem.StyleDesigner.TextAlignProperty != null)
                {
                    textReportItem.StyleDesigner.TextAlignProperty.SetValue(textReportItem.StyleDesigner,
                        ExpressionInfo.FromString("Right"));
                }
                if (ri is ImageDesigner)
                {
                    // An image bound to a field whose type is an array, for example byte[], or to
                    // a navigator without a DataFieldInfo, reads from the database; any other
                    // field gives Embedded.
                    ImageSource imgSource = df == null || df.DataType.IsArray ? ImageSource.Database : ImageSource.Embedded;
                    ri.SetShadowProperty("Source", imgSource);
                    ri.SetShadowProperty("MIMEType", ExpressionInfo.FromString("image/bmp"));
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a report item of the given type through the designer host, placed at zero
        /// offset. With a cell its size is the sum of the spanned column widths and row heights, so
        /// a cell over columns 1 to 2 of 1in and 1.5in gets a width of 2.5in; without a cell the
        /// item designer's preferred size is used. Returns null when there is no host, the item
        /// cannot be created or it has no ReportItemDesigner.
        /// </summary>
        public ReportItem CreateCellItem(Type type, Cell cell)
        {
            var host = Designer.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host == null)
            {
                return null;
            }

            var reportItem = DesignerHelpers.CreateReportItem(host, type);

            if (reportItem == null)
            {
                return null;
            }

            reportItem.Left = Designer.DesignerCultureService.ZeroLength;
            reportItem.Top = Designer.DesignerCultureService.ZeroLength;

            var reportItemDesig = host.GetDesigner(reportItem) as ReportItemDesigner;

            if (reportItemDesig == null)
            {
                return null;
            }

            var size = cell != null
                ? new DesignSize(GetColumnIntervalLength(cell.StartColumnIndex, cell.EndColumnIndex), GetRowIntervalLength(cell.StartRowIndex, cell.EndRowIndex))
                : reportItemDesig.GetPreferableComponentSize();

            reportItem.Width = size.Width;
            reportItem.Height = size.Height;

            reportItemDesig.InitializeComponentDefaults();
            return reportItem;
        }

        #endregion

        #region Common methods

        /// <summary>
        /// Runs a grid edit inside a ComponentUpdate on the list. On success the designer is
        /// synchronized with its component, a component change is raised and the grid is updated
        /// after the flag is cleared. An ActionNotConfirmedException rolls the update back and
        /// skips Update; any other exception leaves this method.
        /// </summary>
        public void PerformOperation(Action operation, bool keepMainAdorners = false)
        {
            IsGridOperationInProgress = true;

            var isNeedUpdateGrid = false;

            using (var update = new ComponentUpdate(Designer.Component))
            {
                try
                {
                    // While the flag is set, size changes raised by the operation or by
                    // SynchronizeWithComponent do not rescale rows and columns, because Resize
                    // returns early.
                    operation();
                    Designer.SynchronizeWithComponent();
                    (Designer.Host.GetService(typeof(IComponentChangeService)) as
                        IComponentChangeService)?.OnComponentChanged(Designer.Component, null,
                        null, null);
                    isNeedUpdateGrid = true;
                }
                catch (ActionNotConfirmedException)
                {
                    update.Rollback();
                }
            }

            IsGridOperationInProgress = false;

            // keepMainAdorners is passed to Update as its only argument.
            if (isNeedUpdateGrid)
                Update(keepMainAdorners);
        }

        #endregion

        #region Click helper methods

        /// <summary>
        /// Returns every cell whose column span covers columnIndex, ordered by anchor row; a cell
        /// at column 0 with ColSpan 2 is returned for columnIndex 1.
        /// </summary>
        public IEnumerable<Cell> GetCellsPlasedInColumn(int columnIndex)
        {
            return Cells.Where(cell => cell.StartColumnIndex <= columnIndex && cell.EndColumnIndex >= columnIndex).OrderBy(cell => cell.Row.Index);
        }

        /// <summary>
        /// Same as GetCellsPlasedInColumn for rows, ordered by anchor column.
        /// </summary>
        public IEnumerable<Cell> GetCellsPlasedInRow(int rowIndex)
        {
            return Cells.Where(cell => cell.StartRowIndex <= rowIndex && cell.EndRowIndex >= rowIndex).OrderBy(cell => cell.Column.Index);
        }
        /// <summary>
        /// Adds a cell anchored at the given row and column with a new default text box and puts
        /// that text box into the list's ReportItems; Rows, Columns and descriptors are left
        /// unchanged.
        /// </summary>
        public void AddCell(int colSpan, int rowSpan, Row row, Column column)
        {
            var cell = new Cell(column, row, Designer.Host, DefaultReportItem()) { ColSpan = colSpan, RowSpan = rowSpan };
            Cells.Add(cell);
            Designer.ReportItem.ReportItems.Add(cell.ReportItem);
        }

        /// <summary>
        /// Builds a 2 by 2 grid of text box cells and sizes the designer to twice the cell size, so
        /// a 1in default width gives a 2in wide list. Update then creates two row and two column
        /// descriptors, and FixDesignerBounds places the four cell designers.
        /// </summary>
        public void CreateDefaultGrid()
        {
            var defHeight = DefaultCellHeight;
            var defWidth = DefaultCellWidth;


            // Inside a parent grid the new cells take the size of the parent cell instead of the
            // culture defaults.
            if (Designer.IsParentGrid)
            {
                Length parentWidth;
                Length parentHeight;
                Designer.GetParentCellSize(out parentWidth, out parentHeight);
                defWidth = parentWidth;
                defHeight = parentHeight;
            }

            Rows.Add(new Row { Index = 0, Height = defHeight });
            Rows.Add(new Row { Index = 1, Height = defHeight });

            Columns.Add(new Column { Index = 0, Width = defWidth });
            Columns.Add(new Column { Index = 1, Width = defWidth });

            Cells.Add(new Cell(Columns[0], Rows[0], Designer.Host, DefaultReportItem()) { ColSpan = 1, RowSpan = 1 });
            Cells.Add(new Cell(Columns[1], Rows[0], Designer.Host, DefaultReportItem()) { ColSpan = 1, RowSpan = 1 });
            Cells.Add(new Cell(Columns[0], Rows[1], Designer.Host, DefaultReportItem()) { ColSpan = 1, RowSpan = 1 });
            Cells.Add(new Cell(Columns[1], Rows[1], Designer.Host, DefaultReportItem()) { ColSpan = 1, RowSpan = 1 });

            Designer.SetWidth(Length.Multiply(defWidth, 2));
            Designer.SetHeight(Length.Multiply(defHeight, 2));
            Update();

            FixDesignerBounds();
        }

        private void ConvertToViewModel()
        {

        }

        public void SyncWithGridModel()
        {

        }

        /// <summary>
        /// Refreshes the descriptors and repaints so the row and column headers appear.
        /// </summary>
        public void OpenGrid()
        {
            ConvertToViewModel();

            Update();

            // show all the descriptors
            Invalidate();

        }

        /// <summary>
        /// Prepares an existing list for grid mode: fills uncovered slots with default cells, fits
        /// rows and columns to the designer's current size, places every cell, rebuilds all
        /// descriptors and repaints. The flag is cleared before Resize because Resize does nothing
        /// while it is set.
        /// </summary>
        public void ConvertToGrid()
        {
            IsGridOperationInProgress = true;

            ConvertToViewModel();

            AddCellsIfEmptySpaceExist();

            IsGridOperationInProgress = false;
            // The designer's display width and height are converted to twips and then back to
            // Lengths in the units the report item already uses.
            Resize(new DesignSize(Length.FromTwips(Designer.ConversionService.XToDesignTwips(Designer.Width), ((ReportItem)Designer.ReportItem).Width.OriginalUnit), Length.FromTwips(Designer.ConversionService.YToDesignTwips(Designer.Height), ((ReportItem)Designer.ReportItem).Height.OriginalUnit)));
            FixDesignerBounds();

            ReinitializeGrid();

            Update();

            // show all the descriptors
            Invalidate();
        }

        /// <summary>
        /// Marks every slot covered by an existing cell and adds a 1 by 1 default cell for each
        /// slot left empty. In a 2 by 2 grid holding only a cell at row 0, column 0 with ColSpan 2,
        /// cells are added at row 1, columns 0 and 1.
        /// </summary>
        private void AddCellsIfEmptySpaceExist()
        {
            // The matrix is indexed [row, column], so i walks rows and j walks columns below.
            GridCellDimensions[,] emptySpaceCells = GetGridCellDimensions(Cells);

            var rowsCount = emptySpaceCells.GetLength(0);
            var columnsCount = emptySpaceCells.GetLength(1);

            for (int i = 0; i < rowsCount; i++)
            {
                for (int j = 0; j < columnsCount; j++)
                {
                    if (emptySpaceCells[i, j] == null)
                    {
                        var cell = new Cell(Columns[j], Rows[i], Designer.Host, DefaultReportItem()) { ColSpan = 1, RowSpan = 1 };
                        Cells.Add(cell);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null without a host. The text box is created through the host, so it is sited
        /// and has a designer, and that designer's defaults are applied after position, layer and
        /// parent are set.
        /// </summary>
        internal ReportItem DefaultReportItem()
        {
            if (Designer.Host == null)
            {
                return null;
            }

            var textBoxReport = (TextBox)Designer.Host.CreateComponent(typeof(TextBox));
            InitializeNewItem(textBoxReport);

            if (Designer.Host.GetDesigner(textBoxReport) is ReportItemDesigner textReportDesigner)
            {
                textReportDesigner.InitializeComponentDefaults();
            }

            return textBoxReport;
        }

        private void InitializeNewItem(ReportItem reportItem)
        {
            reportItem.Left = reportItem.Top = Designer.DesignerCultureService.ZeroLength;
            reportItem.LayerName = Designer.LayerName;
            reportItem.Parent = Designer.ReportItem;
        }

        /// <summary>
        /// Unlike DefaultReportItem the text box is constructed directly with a cloned style, then
        /// added to the host's container, and no designer defaults are applied. The clone keeps
        /// later changes to the returned item's style from reaching the source style.
        /// </summary>
        internal ReportItem StyledReportItem(Style style)
        {
            if (Designer.Host == null)
            {
                return null;
            }

            var textBoxReport = new TextBox { Style = (Style)((ICloneable)style).Clone() };
            InitializeNewItem(textBoxReport);
            Designer.Host.Container.Add(textBoxReport);

            return textBoxReport;
        }

        /// <summary>
        /// Repositions the designer and report item of every cell; called after any change to row
        /// heights or column widths.
        /// </summary>
        public void FixDesignerBounds()
        {
            foreach (var cell in Cells)
            {
                FixCellDesignerBounds(cell);
            }
        }

        /// <summary>
        /// Sets the cell designer's bounds in display units, then sets the report item's size from
        /// GetParentCellSize on that designer and its offset from the rows and columns before the
        /// cell. Null cells and cells without a designer are skipped.
        /// </summary>
        internal void FixCellDesignerBounds(Cell cell)
        {
            if (cell == null)
                return;

            var designer = cell.ReportItemDesigner;
            if (designer == null)
                return;

            designer.Bounds = GetCellBounds(cell);

            if (designer.Component is ReportItem reportItem)
            {
                designer.GetParentCellSize(out var parentWidth, out var parentHeight);
                reportItem.Width = parentWidth;
                reportItem.Height = parentHeight;

                reportItem.Top = GetCellTop(cell);
                reportItem.Left = GetCellLeft(cell);
                EnsureChildrenSize(reportItem);
            }
        }

        /// <summary>
        /// Sums the heights of the rows before the cell's anchor row; a cell in row 2 below rows of
        /// 0.25in and 0.5in gets a top of 0.75in. Rows[i] must be the row with Index i.
        /// </summary>
        private Length GetCellTop(Cell cell)
        {
            var top = Length.Empty;
            if (cell.Row.Index > 0)
            {
                for (var i = 0; i < cell.Row.Index; i++)
                {
                    top += Rows[i].Height;
                }
            }
            return top;
        }

        /// <summary>
        /// Sums the widths of the columns before the cell's anchor column, in the same way as
        /// GetCellTop.
        /// </summary>
        private Length GetCellLeft(Cell cell)
        {
            var left = Length.Empty;
            if (cell.Column.Index > 0)
            {
                for (var i = 0; i < cell.Column.Index; i++)
                {
                    left += Columns[i].Width;
                }
            }
            return left;
        }

        /// <summary>
        /// X and Y come from the columns and rows before the anchor, width and height from the
        /// spanned ones. For column 0 the range 0 to -1 is out of bounds and yields 0, and a null
        /// cell gives an empty rectangle. A cell at column 1 with ColSpan 2 starts after column 0
        /// and is as wide as columns 1 and 2.
        /// </summary>
        public Rectangle GetCellBounds(Cell cell)
        {
            return new Rectangle(
                    cell == null ? 0 : GetColumnIntervalWidth(0, cell.Column.Index - 1),
                    cell == null ? 0 : GetRowIntervalHeight(0, cell.Row.Index - 1),
                    cell == null ? 0 : GetColumnIntervalWidth(cell.Column.Index, cell.Column.Index + cell.ColSpan - 1),
                    cell == null ? 0 : GetRowIntervalHeight(cell.Row.Index, cell.Row.Index + cell.RowSpan - 1)
                );
        }

        /// <summary>
        /// Sums an inclusive range of column widths in display units. Any endpoint outside Columns
        /// gives 0, and from greater than to also gives 0 because the loop does not run. Each width
        /// is converted on its own before summing, so rounding happens per column.
        /// </summary>
        public int GetColumnIntervalWidth(int from, int to)
        {
            var res = 0;
            if (from >= 0 && from < Columns.Count && to >= 0 && to < Columns.Count)
            {
                for (var i = from; i <= to; i++)
                    res += Designer.ConversionService.HorizontalLengthToDisplayUnits(Columns[i].Width);
                return res >= 0 ? res : 0;
            }

            return 0;
        }

        /// <summary>
        /// Design-unit counterpart of GetColumnIntervalWidth, summing Lengths without conversion; a
        /// negative total and any out-of-range endpoint both give the culture's zero length.
        /// </summary>
        public Length GetColumnIntervalLength(int from, int to)
        {
            var res = Designer.DesignerCultureService.ZeroLength;
            if (from >= 0 && from < Columns.Count && to >= 0 && to < Columns.Count)
            {
                for (var i = from; i <= to; i++)
                    res += Columns[i].Width;
                return res >= Length.Zero ? res : Designer.DesignerCultureService.ZeroLength;
            }

            return Designer.DesignerCultureService.ZeroLength;
        }

        /// <summary>
        /// Row counterpart of GetColumnIntervalWidth, with the same bounds rules.
        /// </summary>
        public int GetRowIntervalHeight(int from, int to)
        {
            var res = 0;
            if (from >= 0 && from < Rows.Count && to >= 0 && to < Rows.Count)
            {
                for (var i = from; i <= to; i++)
                    res += Designer.ConversionService.VerticalLengthToDisplayUnits(Rows[i].Height);
                return res >= 0 ? res : 0;
            }

            return 0;
        }

        /// <summary>
        /// Row counterpart of GetColumnIntervalLength, with the same bounds rules.
        /// </summary>
        public Length GetRowIntervalLength(int from, int to)
        {
            var res = Designer.DesignerCultureService.ZeroLength;

            if (from >= 0 && from < Rows.Count && to >= 0 && to < Rows.Count)
            {
                for (var i = from; i <= to; i++)
                    res += Rows[i].Height;
                return res >= Length.Zero ? res : Designer.DesignerCultureService.ZeroLength;
            }

            return Designer.DesignerCultureService.ZeroLength;
        }

        /// <summary>
        /// Walks the child controls of an item's designer and resynchronizes any child designer
        /// that shows a zero width or height while its report item has a non-zero value, then
        /// recurses into that child. The walk stops at items without a site or host, and at
        /// designers that are not controls.
        /// </summary>
        private static void EnsureChildrenSize(ReportItem reportItem)
        {
            if (reportItem == null)
            {
                return;
            }
            if (reportItem.Site == null || !(reportItem.Site.GetService(typeof(IDesignerHost)) is IDesignerHost designerHost))
            {
                return;
            }
            if (designerHost.GetDesigner(reportItem) is Control control)
            {
                var controls = control.Controls;
                foreach (var obj in controls)
                {
                    var childReportItemDesigner = obj as ReportItemDesigner;
                    if (childReportItemDesigner != null && childReportItemDesigner.ReportItem != null)
                    {
                        // && binds tighter than ||, so the test is true when the width is zero
                        // against a non-zero item width or the height is zero against a non-zero
                        // item height.
                        if (childReportItemDesigner.Width == 0 && childReportItemDesigner.ReportItem.Width != Length.Zero ||
                                                (childReportItemDesigner.Height == 0 && childReportItemDesigner.ReportItem.Height != Length.Zero))
                        {
                            childReportItemDesigner.SynchronizeWithComponent();
                        }
                        EnsureChildrenSize(childReportItemDesigner.ReportItem);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first cell whose control glyph contains the point, or null when none does;
        /// cells without a designer or glyph are skipped.
        /// </summary>
        public Cell GetCellFromPoint(Point point)
        {
            return Cells.FirstOrDefault(cell => cell != null && cell.ReportItemDesigner != null && cell.ReportItemDesigner.ControlGlyph != null && cell.ReportItemDesigner.ControlGlyph.Bounds.Contains(point));
        }

        #endregion

        #region Adorners methods

        /// <summary>
        /// Calling it again while the adorner is already present changes nothing and does not
        /// repaint.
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
        /// When the adorner is already shown, only the header strips are repainted, and only when
        /// something is selected or the glyph still reports a selection, so an outdated highlight
        /// is cleared after deselection. Otherwise the adorner is inserted.
        /// </summary>
        private void ShowHeaderAdorner()
        {
            if (Designer.BehaviorService.Adorners.Contains(HeaderAdorner.Adorner))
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
                return;
            }

            Designer.BehaviorService.Adorners.Insert(0, HeaderAdorner.Adorner);
            Invalidate();
        }

        /// <summary>
        /// invalidateGrid controls whether the whole behavior service is repainted after removal.
        /// </summary>
        private void HideHeaderAdorner(bool invalidateGrid)
        {
            if (!Designer.BehaviorService.Adorners.Contains(HeaderAdorner.Adorner))
                return;

            Designer.BehaviorService.Adorners.Remove(HeaderAdorner.Adorner);
            if (invalidateGrid)
            {
                Invalidate();
            }
        }

        private void HideAllAdorners()
        {
            HideHeaderAdorner(true);
            HideDecorationAdorner();
        }

        internal void Invalidate()
        {
            Designer.BehaviorService.Invalidate();
        }
        #endregion

        /// <summary>
        /// Empties the layout lists and destroys every descriptor component through the host before
        /// emptying the descriptor lists.
        /// </summary>
        public void Reset()
        {
            Cells.Clear();
            Columns.Clear();
            Rows.Clear();

            for (int i = 0; i < RowDescriptors.Count; i++)
                Designer.Host.DestroyComponent(RowDescriptors[i]);

            for (int i = 0; i < ColumnDescriptors.Count; i++)
                Designer.Host.DestroyComponent(ColumnDescriptors[i]);

            RowDescriptors.Clear();
            ColumnDescriptors.Clear();
        }

        #region IDisposable implementation

        /// <summary>
        /// Tears down in a fixed order: synchronizer, layout and descriptors, adorners, then event
        /// handlers. Unsubscribing with a new delegate works because delegates compare equal when
        /// they have the same target and method.
        /// </summary>
        public void Dispose()
        {
            _gridSync.Dispose();
            Reset();
            HideAllAdorners();

            this.Designer.SizeChanged -= new EventHandler(DesignerSizeChangedHandler);

            if (Designer.NotificationService != null)
                this.Designer.NotificationService.SelectionChanged -= new EventHandler(SelectionChangedCallback);

            Invalidate();
        }

        #endregion

        #region Sizing

        /// <summary>
        /// The result depends only on whether the list glyph's behavior lets the glyph move; the
        /// column passed in is not consulted.
        /// </summary>
        internal bool CanSizeColumn(Column column)
        {
            if (Glyph != null)
            {
                if (Glyph.Behavior != null)
                {
                    return Glyph.Behavior.CanMoveGlyph(Glyph);
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as CanSizeColumn; the row passed in is not consulted.
        /// </summary>
        internal bool CanSizeRow(Row row)
        {
            if (Glyph != null)
            {
                if (Glyph.Behavior != null)
                {
                    return Glyph.Behavior.CanMoveGlyph(Glyph);
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the change with a floor equal to the larger of minRowSize and the UI minimum
        /// cell height. With a 0.1in UI minimum, a 0.05in minRowSize, a 0.3in row and -0.25in, the
        /// result of 0.05in is raised to 0.1in.
        /// </summary>
        public void ResizeRow(Row row, Length heightIncrease, Length minRowSize)
        {
            var minSize = minRowSize > Designer.DesignerCultureService.GridUIMinCellSize.Height
                ? minRowSize
                : Designer.DesignerCultureService.GridUIMinCellSize.Height;

            var newHeight = row.Height + heightIncrease;
            row.Height = newHeight < minSize ? minSize : newHeight;
        }

        /// <summary>
        /// Column counterpart of ResizeRow, using the UI minimum cell width.
        /// </summary>
        public void ResizeColumn(Column column, Length widthIncrease, Length minColumnSize)
        {
            var minSize = minColumnSize > Designer.DesignerCultureService.GridUIMinCellSize.Width
                ? minColumnSize
                : Designer.DesignerCultureService.GridUIMinCellSize.Width;

            var newWidth = column.Width + widthIncrease;
            column.Width = newWidth < minSize ? minSize : newWidth;
        }

        /// <summary>
        /// A standalone list lets each selected row grow or shrink and resizes the designer to the
        /// new total height. Inside a parent grid the total height stays fixed: the change to the
        /// selected rows is balanced by the rows after the last selected one, and nothing happens
        /// when no row is selected or the last selected row is the last row.
        /// </summary>
        public void ResizeRows(Length heightIncrease, Length minRowSize)
        {
            var threshold = minRowSize > Designer.DesignerCultureService.GridUIMinCellSize.Height
                ? minRowSize
                : Designer.DesignerCultureService.GridUIMinCellSize.Height;
            if (!Designer.IsParentGrid)
            {
                foreach (var row in SelectedRows)
                {
                    var newHeight = row.Height + heightIncrease;
                    row.Height = newHeight < threshold ? threshold : newHeight;
                }

                // Only the standalone path returns here, without Invalidate or FixDesignerBounds.
                Designer.Size = Designer.ConversionService.ToDisplaySize(Designer.ComponentWidth,
                    Rows.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, row) => Length.Add(row.Height, current)));
                return;
            }

            int currentIndex = SelectedRows.Any() ? SelectedRows.Max(row => row.Index) : -1;

            if (currentIndex == -1 || currentIndex == Rows.Count - 1)
                return;

            // Negative means the selected rows shrink and the height they give up goes to the
            // following rows.
            var decreaseHeightBy = heightIncrease.ToTwips();

            // Decrease current row and increase all other
            if (decreaseHeightBy < 0) // decrease - price is fixed
            {
                // decrease selected rows
                Length sum = Designer.DesignerCultureService.ZeroLength;
                // sum collects the height given up: a row that would fall below the floor gives up
                // only what it had above the floor, any other row gives up the full decrease. A
                // 1in row with a 0.25in floor and -0.5in gives 0.5in, while a 0.4in row gives only
                // 0.15in.
                foreach (var row in SelectedRows)
                {
                    var newHeight = row.Height + heightIncrease;

                    if (newHeight < threshold)
                    {
                        sum += row.Height - threshold;
                        row.Height = threshold;
                    }
                    else
                    {
                        sum -= heightIncrease;
                        row.Height = newHeight;
                    }
                }

                // The freed height is split equally among the rows after the last selected row;
                // 0.5in over two rows adds 0.25in to each. At least one such row exists because
                // the last selected row is not the last row.
                var nextRows = Rows.Where(row => row.Index > currentIndex).ToList();
                var nextHeightIncrease = Length.FromTwips(sum.ToTwips() / nextRows.Count, heightIncrease.OriginalUnit);
                foreach (var row in nextRows)
                {
                    row.Height += nextHeightIncrease;
                }
            }
            else // increase - price can be different
            {
                var nextRows = Rows.Where(row => row.Index > currentIndex).ToList();
                if (!nextRows.Any())
                    return;

                // sum for all rows
                Length sum = nextRows.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, row) => Length.Add(row.Height - threshold, current));

                if (sum.ToTwips() < decreaseHeightBy)
                    return;

                // Each selected row grows by the full increase before the following rows are
                // reduced.
                foreach (var row in SelectedRows)
                {
                    row.Height += heightIncrease;
                }

                // Takes slack from the following rows top to bottom until the increase is covered.
                // For +0.3in with following rows of 0.5in and 0.4in and a 0.25in floor, the first
                // gives 0.25in and becomes 0.25in, and the second gives 0.05in and becomes 0.35in.
                foreach (var row in nextRows)
                {
                    if (decreaseHeightBy <= 0)
                        break;

                    sum = row.Height - threshold;

                    var rh = sum.ToTwips();

                    if (rh >= decreaseHeightBy)
                    {
                        row.Height -= Length.FromTwips(decreaseHeightBy, heightIncrease.OriginalUnit);
                        decreaseHeightBy = 0;
                    }
                    else
                    {
                        row.Height -= Length.FromTwips(rh, heightIncrease.OriginalUnit);
                        decreaseHeightBy -= rh;
                    }
                }
            }

            Invalidate();

            FixDesignerBounds();
        }

        /// <summary>
        /// Column counterpart of ResizeRows: inside a parent grid the columns after the last
        /// selected one absorb the change, so the total width stays fixed.
        /// </summary>
        public void ResizeColumns(Length widthIncrease, Length minColumnSize)
        {
            var threshold = minColumnSize > Designer.DesignerCultureService.GridUIMinCellSize.Width
                ? minColumnSize
                : Designer.DesignerCultureService.GridUIMinCellSize.Width;

            if (!Designer.IsParentGrid)
            {
                foreach (var column in SelectedColumns)
                {
                    var newWidth = column.Width + widthIncrease;
                    column.Width = newWidth < threshold ? threshold : newWidth;
                }

                Designer.Size = Designer.ConversionService.ToDisplaySize(Columns.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, column) => Length.Add(column.Width, current)), Designer.ComponentHeight);
                return;
            }

            int currentIndex = SelectedColumns.Any() ? SelectedColumns.Max(row => row.Index) : -1;

            if (currentIndex == -1 || currentIndex == Columns.Count - 1)
                return;

            var decreaseWidthBy = widthIncrease.ToTwips();

            // Decrease current column and increase all other
            if (decreaseWidthBy < 0) // decrease - price is fixed
            {
                // decrease selected columns
                Length sum = Designer.DesignerCultureService.ZeroLength;
                foreach (var col in SelectedColumns)
                {
                    var newWidth = col.Width + widthIncrease;

                    if (newWidth < threshold)
                    {
                        sum += col.Width - threshold;
                        col.Width = threshold;
                    }
                    else
                    {
                        sum -= widthIncrease;
                        col.Width = newWidth;
                    }
                }

                var nextColumns = Columns.Where(col => col.Index > currentIndex).ToList();
                var nextWidthIncrease = Length.FromTwips(sum.ToTwips() / nextColumns.Count, widthIncrease.OriginalUnit);
                foreach (var col in nextColumns)
                {
                    col.Width += nextWidthIncrease;
                }
            }
            else // increase - price can be different
            {
                var nextColumns = Columns.Where(col => col.Index > currentIndex).ToList();
                if (!nextColumns.Any())
                    return;

                Length sum = nextColumns.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, col) => Length.Add(col.Width - threshold, current));

                if (sum.ToTwips() < decreaseWidthBy)
                    return;

                foreach (var col in SelectedColumns)
                {
                    col.Width += widthIncrease;
                }

                foreach (var col in nextColumns)
                {
                    if (decreaseWidthBy <= 0)
                        break;

                    sum = col.Width - threshold;

                    var cw = sum.ToTwips();

                    if (cw >= decreaseWidthBy)
                    {
                        col.Width -= Length.FromTwips(decreaseWidthBy, widthIncrease.OriginalUnit);
                        decreaseWidthBy = 0;
                    }
                    else
                    {
                        col.Width -= Length.FromTwips(cw, widthIncrease.OriginalUnit);
                        decreaseWidthBy -= cw;
                    }
                }
            }

            Invalidate();

            FixDesignerBounds();
        }


        /// <summary>
        /// A standalone list rescales its rows and columns to the designer's new display size,
        /// except during an undo. Inside a parent grid the list takes the parent cell size instead,
        /// returns without repainting when that size is zero in both directions, and rescales with
        /// the report designer's sizing increment before replacing the cells.
        /// </summary>
        private void DesignerSizeChangedHandler(object sender, EventArgs e)
        {
            if (Designer.IsParentGrid == false)
            {
                if (Designer.UndoService.UndoInProgress == false)
                    Resize(new DesignSize(Length.FromTwips(Designer.ConversionService.XToDesignTwips(Designer.Width), ((ReportItem)Designer.ReportItem).Width.OriginalUnit), Length.FromTwips(Designer.ConversionService.YToDesignTwips(Designer.Height), ((ReportItem)Designer.ReportItem).Height.OriginalUnit)));
            }
            else
            {
                Length width;
                Length height;
                Designer.GetParentCellSize(out width, out height);

                if (width.IsZero && height.IsZero)
                {
                    return;
                }

                ((ReportItem)Designer.ReportItem).Width = width;
                ((ReportItem)Designer.ReportItem).Height = height;

                Resize(new DesignSize(width, height), Designer.ReportDesigner.MinimalSizingIncrement);

                FixDesignerBounds();

                SyncWithGridModel();
            }

            Invalidate();
        }

        /// <summary>
        /// Rescales without snapping to a sizing increment.
        /// </summary>
        public void Resize(DesignSize size)
        {
            Resize(size, Length.Zero);
        }

        /// <summary>
        /// Scales all columns and then all rows to the target size. Column scaling runs only with
        /// more than one column and a total that differs from the target by at least half a display
        /// unit; a single column takes the target width directly, and no columns leave the width
        /// untouched. Rows follow the same rules.
        /// </summary>
        internal void Resize(DesignSize size, Length minIncrement)
        {
            if (IsGridOperationInProgress)
                return;

            // horisontal resize
            var totalWidth = Columns.Select(c => c.Width).Aggregate(Designer.DesignerCultureService.ZeroLength, (length, w) => length + w);

            // vertical resize
            var totalHeight = Rows.Select(r => r.Height).Aggregate(Designer.DesignerCultureService.ZeroLength, (length, h) => length + h);

            if (Columns.Count > 1 && Math.Abs(Designer.ConversionService.ToDisplayWidth(totalWidth - size.Width)) >= 0.5)
            {
                Func<Length, Length> newWidthF;
                // With a zero total every column gets an equal share; otherwise each width is
                // multiplied by target over total, so columns of 1in and 3in fitted to 2in become
                // 0.5in and 1.5in.
                if (DesignerHelpers.ApproxEquals(totalWidth, Length.Zero))
                {
                    var width = Length.Multiply(size.Width, 1f / Columns.Count);
                    newWidthF = length => width;
                }
                else
                {
                    var scaleWidth = size.Width.ToTwips() / totalWidth.ToTwips();
                    newWidthF = w =>
                    {
                        var newWidth = Length.Multiply(w, scaleWidth);

                        //Round to next lower snapping grid value:
                        if (DesignerHelpers.ApproxGreater(minIncrement, Length.Zero))
                        {
                            // Snapping rounds the scaled width down to a whole number of
                            // increments, but only when at least one increment fits; a width below
                            // one increment keeps its scaled value.
                            var floor = (int)Math.Floor(newWidth.ToTwips() / minIncrement.ToTwips());
                            if (floor > 0)
                            {
                                newWidth = Length.FromTwips(minIncrement.ToTwips() * floor, w.OriginalUnit);
                            }
                        }

                        return newWidth;
                    };
                }

                foreach (var column in Columns)
                {
                    var newWidth = newWidthF(column.Width);
                    column.Width = newWidth;
                }

                // Scaling and rounding can leave the sum off target, so each pass adds the
                // remaining difference to a single column until the sum matches. With snapping and
                // a positive gap of at least one increment, one increment is added per pass;
                // otherwise the whole gap, including any negative one, goes in one step. The loop
                // stops after at most twice the column count plus one passes.
                for (var iter = 0; ; iter++)
                {
                    totalWidth = Columns.Select(c => c.Width).Aggregate(Designer.DesignerCultureService.ZeroLength, (length, w) => length + w);
                    var delta = size.Width - totalWidth;
                    if (DesignerHelpers.ApproxEquals(delta, Length.Zero))
                        break;

                    var minWidth = totalWidth;

                    // The predicate also writes the width it tests into minWidth, and '|| true'
                    // keeps the result true after that assignment, so which column is chosen
                    // depends on the order in which Last tests the columns.
                    var last = Columns.Last(c => DesignerHelpers.ApproxLessOrEquals(c.Width, minWidth) && ((minWidth = c.Width) > Length.Empty || true));
                    if (DesignerHelpers.ApproxGreater(minIncrement, Length.Zero) && DesignerHelpers.ApproxGreaterOrEquals(delta, minIncrement))
                        last.Width += minIncrement;
                    else
                        last.Width += delta;

                    if (iter >= Columns.Count * 2)
                        break;
                }
            }
            else if (Columns.Count == 1)
            {
                Columns[0].Width = size.Width;
            }

            // Row counterpart of the column scaling above, using the same threshold, snapping and
            // correction loop.
            if (Rows.Count > 1 && Math.Abs(Designer.ConversionService.ToDisplayHeight(totalHeight - size.Height)) >= 0.5)
            {
                Func<Length, Length> newHeightF;
                if (DesignerHelpers.ApproxEquals(totalHeight, Length.Zero))
                {
                    var height = Length.Multiply(size.Height, 1f / Rows.Count);
                    newHeightF = length => height;
                }
                else
                {
                    var scaleHeight = size.Height.ToTwips() / totalHeight.ToTwips();
                    newHeightF = h =>
                    {
                        var newHeight = Length.Multiply(h, scaleHeight);

                        //Round to next lower snapping grid value:
                        if (DesignerHelpers.ApproxGreater(minIncrement, Length.Zero))
                        {
                            var floor = (int)Math.Floor(newHeight.ToTwips() / minIncrement.ToTwips());
                            if (floor > 0)
                            {
                                newHeight = Length.FromTwips(minIncrement.ToTwips() * floor, h.OriginalUnit);
                            }
                        }

                        return newHeight;
                    };
                }

                foreach (var row in Rows)
                {
                    var newHeight = newHeightF(row.Height);
                    row.Height = newHeight;
                }

                for (var iter = 0; ; iter++)
                {
                    totalHeight = Rows.Select(r => r.Height).Aggregate(Designer.DesignerCultureService.ZeroLength, (length, h) => length + h);
                    var delta = size.Height - totalHeight;
                    if (DesignerHelpers.ApproxEquals(delta, Length.Zero))
                        break;

                    var minHeight = totalHeight;
                    var last = Rows.Last(r => DesignerHelpers.ApproxLessOrEquals(r.Height, minHeight) && ((minHeight = r.Height) > Length.Empty || true));
                    if (DesignerHelpers.ApproxGreater(minIncrement, Length.Zero) && DesignerHelpers.ApproxGreaterOrEquals(delta, minIncrement))
                        last.Height += minIncrement;
                    else
                        last.Height += delta;

                    if (iter >= Rows.Count * 2)
                        break;
                }
            }
            else if (Rows.Count == 1)
            {
                Rows[0].Height = size.Height;
            }
        }

        #endregion

        /// <summary>
        /// Reads from the selection service even though it is subscribed through the notification
        /// service. When the list itself is selected together with one of its cells' items, the
        /// selection is replaced by that cell item. Adorners are refreshed only outside a grid
        /// operation.
        /// </summary>
        private void SelectionChangedCallback(object sender, EventArgs e)
        {
            var notificationService = Designer.SelectionService;

            if (notificationService != null)
            {
                if (notificationService.GetComponentSelected(Designer.ReportItem))
                {
                    foreach (var cell in Cells)
                    {
                        if (notificationService.GetComponentSelected(cell.ReportItem))
                        {
                            notificationService.SetSelectedComponents(new object[] { cell.ReportItem });
                        }
                    }
                }
            }

            if (IsGridOperationInProgress == false)
                UpdateSelection();
        }

        /// <summary>
        /// Both adorners are shown when any cell, column or row is selected, and both are hidden
        /// otherwise.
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

        /// <summary>
        /// Returns a [row, column] matrix in which every slot covered by one of the given cells
        /// holds a new GridCellDimensions for that slot and uncovered slots stay null. Every cell's
        /// span must lie within Rows.Count by Columns.Count, or the array index goes out of range.
        /// </summary>
        public GridCellDimensions[,] GetGridCellDimensions(List<Cell> selectedCells)
        {
            GridCellDimensions[,] cells = new GridCellDimensions[Rows.Count, Columns.Count];

            foreach (var selectedCell in selectedCells)
            {
                for (int i = 0; i < selectedCell.ColSpan; i++)
                {
                    for (int j = 0; j < selectedCell.RowSpan; j++)
                    {
                        cells[selectedCell.Row.Index + j, selectedCell.Column.Index + i] = new GridCellDimensions(this, selectedCell.Column.Index + i, selectedCell.Row.Index + j);
                    }
                }
            }

            return cells;
        }

        /// <summary>
        /// Recomputed on every read; cells or items that are null are skipped.
        /// </summary>
        public List<Cell> SelectedCells
        {
            get { return Cells.Where(cell => cell != null && cell.ReportItem != null).Where(cell => Designer.SelectionService.GetComponentSelected(cell.ReportItem)).ToList(); }
        }

        public List<Column> SelectedColumns
        {
            // Empty when there are no columns or no descriptors. Otherwise every column's Index
            // must be a valid position in ColumnDescriptors.
            get { return Columns.Count > 0 && ColumnDescriptors.Count > 0 ? Columns.Where(column => Designer.SelectionService.GetComponentSelected(ColumnDescriptors[column.Index])).ToList() : new List<Column>(); }
        }

        public List<Row> SelectedRows
        {
            // Same rule as SelectedColumns, with RowDescriptors indexed by row.Index.
            get { return Rows.Count > 0 && RowDescriptors.Count > 0 ? Rows.Where(row => Designer.SelectionService.GetComponentSelected(RowDescriptors[row.Index])).ToList() : new List<Row>(); }
        }

        /// <summary>
        /// Inside a parent grid, column synchronization with the parent is switched on once and the
        /// column header glyph is hidden at that time; in both cases the descriptors are then
        /// brought to one per row and one per column.
        /// </summary>
        public void Update(bool clearControls = true)
        {
            if (Designer.IsParentGrid)
            {
                if (!_gridSync.IsEnabled)
                {
                    _gridSync.EnabledSynchronizationColumnWithParent();
                    HeaderAdorner.HideColumnHeaderGlyph();
                }
                SyncWithGridModel();
            }
            else
            {
                SyncWithGridModel();
            }

            // add/remove column/row descriptors
            UpdateRowColumnDescriptors();
        }

        /// <summary>
        /// Creates missing descriptors through the host, or drops surplus ones from the front of
        /// each list, then renumbers all descriptors to their positions and clears every
        /// KeepSelected flag. A new descriptor is inserted at the Index of the first descriptor
        /// marked KeepSelected, so that descriptor moves down. With two row descriptors, the second
        /// marked, and three rows, the new one goes to position 1 and the marked one ends with
        /// Index 2.
        /// </summary>
        private void UpdateRowColumnDescriptors()
        {
            var rowsAdd = Rows.Count - RowDescriptors.Count;
            var colsAdd = Columns.Count - ColumnDescriptors.Count;

            while (rowsAdd > 0)
            {
                var d = Designer.Host.CreateComponent(typeof(GridRowDescriptor)) as GridRowDescriptor;
                d.Initialize(this);

                // locate a descriptor to be selected after inserting a new descriptor
                var desToKeepSelected = RowDescriptors.FirstOrDefault(r => r.KeepSelected);
                if (desToKeepSelected != null)
                {
                    RowDescriptors.Insert(desToKeepSelected.Index, d);
                }
                else
                {
                    RowDescriptors.Add(d);
                }

                rowsAdd--;
            }

            if (rowsAdd < 0)
            {
                RowDescriptors.RemoveRange(0, Math.Abs(rowsAdd));
            }

            if (colsAdd > 0)
            {
                for (; colsAdd > 0; colsAdd--)
                {
                    var col = Designer.Host.CreateComponent(typeof(GridColumnDescriptor)) as GridColumnDescriptor;
                    col.Initialize(this);

                    var idxToKeepSelected = ColumnDescriptors.FirstOrDefault(r => r.KeepSelected);
                    if (idxToKeepSelected != null)
                    {
                        ColumnDescriptors.Insert(idxToKeepSelected.Index, col);
                    }
                    else
                    {
                        ColumnDescriptors.Add(col);
                    }
                }
            }
            else if (colsAdd < 0)
            {
                ColumnDescriptors.RemoveRange(0, Math.Abs(colsAdd));
            }

            for (int i = 0; i < RowDescriptors.Count; i++)
            {
                RowDescriptors[i].Index = i;
                if (RowDescriptors[i].KeepSelected)
                    RowDescriptors[i].KeepSelected = false;
            }

            for (int i = 0; i < ColumnDescriptors.Count; i++)
            {
                ColumnDescriptors[i].Index = i;
                if (ColumnDescriptors[i].KeepSelected)
                    ColumnDescriptors[i].KeepSelected = false;
            }
        }

        /// <summary>
        /// Moves the selection away from the components about to be destroyed before destroying
        /// them. If nothing else stays selected, the first cell whose item survives is selected, or
        /// the list itself when there is none. Report items are destroyed together with their
        /// children, and descriptors are removed from their lists before the host destroys them.
        /// </summary>
        public void DestroyComponents(IEnumerable<IComponent> components)
        {
            // Set selection non-decorated component
            var notDecoratedComponent = Designer.SelectionService.GetSelectedComponents().Cast<object>().ToList()
                .Where(obj => components.All(component => component != obj)).ToList();

            if (notDecoratedComponent.Count == 0)
            {
                var cell = Cells.FirstOrDefault(c => components.All(component => component != c.ReportItem));

                notDecoratedComponent.Add(cell == null ? Designer.Component : (IComponent)cell.ReportItem);
            }

            Designer.SelectionService.SetSelectedComponents(notDecoratedComponent, SelectionTypes.Replace);

            // Iterates over a copy, because ReinitializeGrid passes the descriptor lists
            // themselves and the loop removes descriptors from them; removing from a List while
            // enumerating it throws.
            foreach (var c in components.ToList())
            {
                if (c is ReportItem)
                {
                    DesignerHelpers.DestroyRecursively(Designer.Host, c as ReportItem, DesignerHelpers.GetFplDesigner(Designer));
                }
                else
                {
                    if (c is GridColumnDescriptor)
                        ColumnDescriptors.Remove(c as GridColumnDescriptor);
                    else if (c is GridRowDescriptor)
                        RowDescriptors.Remove(c as GridRowDescriptor);
                    Designer.Host.DestroyComponent(c);
                }
            }
        }

        /// <summary>
        /// Destroys every row and column descriptor, lets the designer rebuild its report items,
        /// and then creates fresh descriptors, one per row and one per column.
        /// </summary>
        public void ReinitializeGrid()
        {
            // colDescriptors refers to the same list as ColumnDescriptors, which DestroyComponents
            // empties.
            List<GridColumnDescriptor> colDescriptors = ColumnDescriptors;
            DestroyComponents(colDescriptors);
            DestroyComponents(RowDescriptors);
            Designer.ReinitializeReportItems();
            UpdateRowColumnDescriptors();
        }
    }
}
