/*
 * Presents a worksheet, its chart objects, custom properties, form controls and conditional
 * formats through a one-based index view over collections that count from zero. Each wrapper
 * stores one underlying object and forwards every call to it, subtracting one from positions
 * passed in and adding one to positions passed out, such as sheet index and pinned rows. Sizes,
 * counts, coordinates, names and address strings pass through unchanged. Results that can hold
 * indexes of their own, such as ranges, tables or charts, are wrapped again in their Base1
 * counterpart so the one-based view carries through; other results are returned as the wrapped
 * object gives them. No wrapper caches anything, so each property read builds a fresh wrapper.
 */
using System;
using System.Data;
using System.IO;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Implements the worksheet, hyperlink, comment and threaded comment interfaces on one object,
    /// so the Hyperlinks, Comments and CommentsThreaded properties return this instance and their
    /// indexers shift the position before forwarding.
    /// </summary>
    internal sealed class WorksheetBase1 : SheetBase1, IWorksheet, IHyperlinks, IComments, ICommentsThreaded
    {
        public WorksheetBase1(Worksheet worksheet)
            : base(worksheet)
        {
        }
        public WorksheetOptions Options => _worksheet.Options;

        public IProtection Protection => _worksheet;

        public override bool ProtectDrawingObjects => ((ISheet)_worksheet).ProtectDrawingObjects;

        public override string Name { get => _worksheet.Name; set => _worksheet.Name = value; }
        public Color TabColor { get => _worksheet.TabColor; set => _worksheet.TabColor = value; }

        public override WorksheetType Type => (WorksheetType)_worksheet.Type;

        public Behaviors Behaviors { get => _worksheet.Behaviors; set => _worksheet.Behaviors = value; }

        /// <summary>
        /// Each read builds a new RangeBase1 around the wrapped range, so two reads of Cells,
        /// Columns or Rows give distinct objects and reference equality between them does not hold.
        /// </summary>
        public IRange Cells => new RangeBase1(_worksheet.Cells);

        public IRange Columns => new RangeBase1(_worksheet.Columns);

        public IRange Rows => new RangeBase1(_worksheet.Rows);


        public override IWorkbook Workbook => new WorkbookBase1(_worksheet.Workbook);

        public override SheetVisibility Visible { get => _worksheet.Visible; set => _worksheet.Visible = value; }
        /// <summary>
        /// The pattern match keeps a null result null instead of wrapping it; only a non-null range
        /// gets the one-based wrapper.
        /// </summary>
        public IRange CircularReference => ((IWorksheet)_worksheet).CircularReference is IRange range ? new RangeBase1(range) : null;

        IRange IWorksheet.CircularReferences => ((IWorksheet)_worksheet).CircularReferences is IRange range ? new RangeBase1(range) : null;

        public ITables Tables => new TablesBase1(_worksheet.Tables);
        /// <summary>
        /// Slicers is returned without a Base1 wrapper, so this class applies no index shift to it;
        /// the same holds for Outline, DataManager, PageSetup and View.
        /// </summary>
        public ISlicers Slicers => ((IWorksheet)_worksheet).Slicers;
        public ISort Sort => new SortBase1(_worksheet.Sort);
        public IAutoFilter AutoFilter => new AutoFilterBase1(_worksheet.AutoFilter);

        public bool AutoFilterMode { get => _worksheet.AutoFilterMode; set => _worksheet.AutoFilterMode = value; }

        public int RowCount { get => _worksheet.RowCount; set => _worksheet.RowCount = value; }
        public int ColumnCount { get => _worksheet.ColumnCount; set => _worksheet.ColumnCount = value; }

        /// <summary>
        /// The wrapped sheet counts from zero, so the first sheet, reported there as 0, reads here
        /// as 1.
        /// </summary>
        public override int Index => _worksheet.Index + 1;

        public IOutline Outline => ((IWorksheet)_worksheet).Outline;
        public INames Names => new NamesBase1(_worksheet.Names);

        public override ProtectionMode ProtectionMode => _worksheet.ProtectionMode;

        public IRowHeader RowHeader => new RowHeaderBase1(_worksheet.RowHeader);

        public IColumnHeader ColumnHeader => new ColumnHeaderBase1(_worksheet.ColumnHeader);

        public IColumnFooter ColumnFooter => new ColumnFooterBase1(_worksheet.ColumnFooter);

        public IWorksheetStyles Styles => new WorksheetStylesBase1(_worksheet._styles);

        public IDataManager DataManager => _worksheet.DataManager;

        /// <summary>
        /// Shapes and Pictures each build a separate WorksheetDrawingBase1 over the same Drawing
        /// object, so both see the same underlying drawing.
        /// </summary>
        public IShapes Shapes => new WorksheetDrawingBase1(_worksheet.Drawing);

        public IPictures Pictures => new WorksheetDrawingBase1(_worksheet.Drawing);

        public IRange Selection => new RangeBase1(_worksheet.Selection);

        public IRange ActiveCell => new RangeBase1(_worksheet.ActiveCell);

        public override IPageSetup PageSetup => _worksheet.PageSetup;

        /// <summary>
        /// The add and remove accessors are empty, so a handler attached through this wrapper is
        /// not stored and is never called from here; the same holds for SelectionChange and
        /// BeforeDoubleClick.
        /// </summary>
        event EventHandler<CellClickEventArgs> IWorksheet.CellClick { add { } remove { } }

        IHyperlinks IWorksheet.Hyperlinks => this;

        /// <summary>
        /// Counts are sizes, not positions, so they are forwarded without adjustment for
        /// hyperlinks, comments and threaded comments alike.
        /// </summary>
        int IHyperlinks.Count => ((IHyperlinks)_worksheet).Count;

        event EventHandler<SelectionChangeEventArgs> IWorksheet.SelectionChange { add { } remove { } }

        public WorksheetSubType SubType => _worksheet.SubType;

        /// <summary>
        /// The owner is cast to Worksheet and wrapped again so it keeps the one-based view; a null
        /// owner yields null.
        /// </summary>
        public IWorksheet Owner => _worksheet.Owner is IWorksheet owner ? new WorksheetBase1((Worksheet)owner) : null;

        public ICommentsThreaded CommentsThreaded => this;

        public IComments Comments => this;

        int IComments.Count => ((IComments)_worksheet).Count;

        int ICommentsThreaded.Count => ((ICommentsThreaded)_worksheet).Count;

        event EventHandler<BeforeDoubleClickEventArgs> IWorksheet.BeforeDoubleClick { add { } remove { } }

        /// <summary>
        /// Position 1 maps to the wrapped collection's position 0; the comment and hyperlink
        /// indexers below follow the same rule.
        /// </summary>
        ICommentThreaded ICommentsThreaded.this[int index] => ((ICommentsThreaded)_worksheet)[index - 1];

        IComment IComments.this[int index] => ((IComments)_worksheet)[index - 1];

        IHyperlink IHyperlinks.this[int index] => ((IHyperlinks)_worksheet)[index - 1];

        public override void Activate() => _worksheet.Activate();

        /// <summary>
        /// Forwards to the wrapped sheet's Select with false as its argument.
        /// </summary>
        public void Select() => ((ISheet)_worksheet).Select(false);

        public void Calculate() => _worksheet.Calculate();

        public void CircleInvalid() => ((IWorksheet)_worksheet).CircleInvalid();

        /// <summary>
        /// The returned cell references come straight from the wrapped sheet, with no index
        /// conversion in this method.
        /// </summary>
        public CellReference[] CircleInvalid(int maximumCells) => ((IWorksheet)_worksheet).CircleInvalid(maximumCells);

        public void ClearCircles() => ((IWorksheet)_worksheet).ClearCircles();

        /// <summary>
        /// The target position is shifted by one, so Copy(1) asks the wrapped sheet for position 0;
        /// Move below does the same and forwards true as its second argument.
        /// </summary>
        public override void Copy(int position) => _worksheet.Copy(position - 1);

        public override bool Delete() => _worksheet.Delete(true);

        /// <summary>
        /// Row and column both drop by one, so GetValue(1, 1) reads the wrapped sheet's cell (0,
        /// 0).
        /// </summary>
        public object GetValue(int row, int column) => _worksheet.GetValue(row - 1, column - 1);

        /// <summary>
        /// Only the starting column moves to zero-based form; count is a number of columns and is
        /// passed as given, so InsertColumns(3, 2) forwards (2, 2).
        /// </summary>
        public ActionResult<object> InsertColumns(int column, int count) => _worksheet.InsertColumns(column - 1, count);

        public ActionResult<object> InsertRows(int row, int count) => _worksheet.InsertRows(row - 1, count);

        public override void Move(int position) => _worksheet.Move(position - 1, true);

        /// <summary>
        /// A RangeBase1 is unwrapped to its OriginalRange so the wrapped sheet receives the range
        /// it created rather than the one-based view; any other IRange is passed as given.
        /// </summary>
        public void Paste(IRange destination, bool link)
        {
            if (destination is RangeBase1 range)
                destination = range.OriginalRange;
            ((IWorksheet)_worksheet).Paste(destination, link);
        }

        /// <summary>
        /// The destination is an address string, not a numeric index, so no shift applies.
        /// </summary>
        public void Paste(string destination, bool link) => ((IWorksheet)_worksheet).Paste(destination, link);

        public bool Protect(WorksheetLocks locks, string? password = null) => _worksheet.Protect(locks, password);

        public EnableSelection EnableSelection { get => _worksheet.EnableSelection; set => _worksheet.EnableSelection = value; }

        /// <summary>
        /// Cell addresses are text and are forwarded unchanged; only the resulting range is
        /// wrapped.
        /// </summary>
        public IRange Range(string cell1, string? cell2 = null) => new RangeBase1(_worksheet.Range(cell1, cell2));

        /// <summary>
        /// The references are handed to the wrapped sheet as given, with no shift in this method.
        /// </summary>
        public IRange Range(params Reference[] references) => new RangeBase1(_worksheet.Range(references));

        /// <summary>
        /// As with inserts, only the starting position is shifted; count and the trailing true are
        /// forwarded as given, and RemoveRows below works the same way.
        /// </summary>
        public ActionResult<object> RemoveColumns(int column, int count) => _worksheet.RemoveColumns(column - 1, count, true);

        public ActionResult<object> RemoveRows(int row, int count) => _worksheet.RemoveRows(row - 1, count, true);

        public void SetBackgroundPicture(string filename, string? contentType)
            => _worksheet.SetBackgroundPicture(filename, contentType);

        public void SetBackgroundPicture(Stream imageStream, string? contentType)
            => _worksheet.SetBackgroundPicture(imageStream, contentType);

        /// <summary>
        /// Every SetValue overload shifts row and column by one before forwarding, so SetValue(2,
        /// 3, true) writes the wrapped sheet's cell (1, 2).
        /// </summary>
        public bool SetValue(int row, int column, bool value) => _worksheet.SetValue(row - 1, column - 1, value);

        public bool SetValue(int row, int column, byte value) => _worksheet.SetValue(row - 1, column - 1, value);

        public bool SetValue(int row, int column, CalcError value) => _worksheet.SetValue(row - 1, column - 1, value);

        public bool SetValue(int row, int column, DateTime value) => _worksheet.SetValue(row - 1, column - 1, value);

        public bool SetValue(int row, int column, decimal value) => _worksheet.SetValue(row - 1, column - 1, value);

        public bool SetValue(int row, int column, double value) => _worksheet.SetValue(row - 1, column - 1, value);

        public bool SetValue(int row, int column, float value) => _worksheet.SetValue(row - 1, column - 1, value);

        public bool SetValue(int row, int column, int value) => _worksheet.SetValue(row - 1, column - 1, value);

        public bool SetValue(int row, int column, long value) => _worksheet.SetValue(row - 1, column - 1, value);

        public bool SetValue(int row, int column, object value) => _worksheet.SetValue(row - 1, column - 1, value);

        /// <summary>
        /// Only the starting cell is shifted; the array's own elements keep C#'s zero-based
        /// indexing and are passed untouched, as is the vertical flag in the overloads that take
        /// it.
        /// </summary>
        public bool SetValue(int row, int column, object[,] values) => _worksheet.SetValue(row - 1, column - 1, values);

        public bool SetValue(int row, int column, object[,] values, bool vertical) => _worksheet.SetValue(row - 1, column - 1, values, vertical);

        public void SetValue(int row, int column, ref CellValue cellValue) => _worksheet.SetValue(row - 1, column - 1, ref cellValue);

        public bool SetValue(int row, int column, short value) => _worksheet.SetValue(row - 1, column - 1, value);

        public bool SetValue(int row, int column, string value) => _worksheet.SetValue(row - 1, column - 1, value);

        public bool SetValue<T>(int row, int column, T[,] values) => _worksheet.SetValue(row - 1, column - 1, values);

        public bool SetValue<T>(int row, int column, T[,] values, bool vertical) => _worksheet.SetValue(row - 1, column - 1, values, vertical);

        /// <summary>
        /// Both corners of the block are shifted, so (2, 3, 4, 5) becomes (1, 2, 3, 4) on the
        /// wrapped sheet.
        /// </summary>
        public bool SetValue(int row, int column, int row2, int column2, bool value) => _worksheet.SetValue(row - 1, column - 1, row2 - 1, column2 - 1, value);

        public bool SetValue(int row, int column, int row2, int column2, CalcError value) => _worksheet.SetValue(row - 1, column - 1, row2 - 1, column2 - 1, value);

        public bool SetValue(int row, int column, int row2, int column2, DateTime value) => _worksheet.SetValue(row - 1, column - 1, row2 - 1, column2 - 1, value);

        public bool SetValue(int row, int column, int row2, int column2, double value) => _worksheet.SetValue(row - 1, column - 1, row2 - 1, column2 - 1, value);

        public bool SetValue(int row, int column, int row2, int column2, int value) => _worksheet.SetValue(row - 1, column - 1, row2 - 1, column2 - 1, value);

        public bool SetValue(int row, int column, int row2, int column2, object value) => _worksheet.SetValue(row - 1, column - 1, row2 - 1, column2 - 1, value);

        public bool SetValue(int row, int column, int row2, int column2, string value) => _worksheet.SetValue(row - 1, column - 1, row2 - 1, column2 - 1, value);

        public override bool Unprotect(string? password) => _worksheet.Unprotect(password);

        /// <summary>
        /// Row and column are shifted like cell reads; the address, sub-address, screen tip and
        /// display text are forwarded unchanged.
        /// </summary>
        IHyperlink IHyperlinks.Add(int row, int column, string address, string? subAddress, string? screenTip, string? display) => ((IHyperlinks)_worksheet).Add(row - 1, column - 1, address, subAddress, screenTip, display);

        /// <summary>
        /// A shape or an anchor string carries no numeric position, so these Add overloads forward
        /// their arguments as given.
        /// </summary>
        IHyperlink IHyperlinks.Add(IShape shape, string address, string? subAddress, string? screenTip) => ((IHyperlinks)_worksheet).Add(shape, address, subAddress, screenTip);

        IHyperlink IHyperlinks.Add(int row, int column, int row2, int column2, string address, string? subAddress, string? screenTip, string? display) => ((IHyperlinks)_worksheet).Add(row - 1, column - 1, row2 - 1, column2 - 1, address, subAddress, screenTip, display);

        IHyperlink IHyperlinks.Add(string anchor, string address, string? subAddress, string? screenTip, string? display) => ((IHyperlinks)_worksheet).Add(anchor, address, subAddress, screenTip, display);

        void IHyperlinks.Delete() => ((IHyperlinks)_worksheet).Delete();

        /// <summary>
        /// The one-based row numbers are turned into zero-based form by Helper.CreateBase0Indexes
        /// before the wrapped sheet toggles them; TogglePinnedColumns does the same for columns.
        /// </summary>
        public void TogglePinnedRows(params int[] rows) => ((IWorksheet)_worksheet).TogglePinnedRows(Helper.CreateBase0Indexes(rows));
        /// <summary>
        /// Each zero-based row from the wrapped sheet gains one, so pinned rows [0, 4] read here as
        /// [1, 5]; GetPinnedColumns maps columns the same way.
        /// </summary>
        int[] IWorksheet.GetPinnedRows() => Array.ConvertAll(((IWorksheet)_worksheet).GetPinnedRows(), i => i + 1);

        int[] IWorksheet.GetPinnedColumns() => Array.ConvertAll(((IWorksheet)_worksheet).GetPinnedColumns(), i => i + 1);

        public void TogglePinnedColumns(params int[] columns) => ((IWorksheet)_worksheet).TogglePinnedColumns(Helper.CreateBase0Indexes(columns));

        /// <summary>
        /// A null used range stays null; otherwise it is wrapped so its indexes stay one-based.
        /// </summary>
        public IRange UsedRange => ((IWorksheet)_worksheet).UsedRange is IRange range ? new RangeBase1(range) : null;

        public int StandardWidth { get => ((IWorksheet)_worksheet).StandardWidth; set => ((IWorksheet)_worksheet).StandardWidth = value; }
        public int StandardHeight { get => ((IWorksheet)_worksheet).StandardHeight; set => ((IWorksheet)_worksheet).StandardHeight = value; }

        /// <summary>
        /// The neighbouring sheet is cast to Worksheet and wrapped again, so walking Next or
        /// Previous keeps the one-based view; at either end the result is null.
        /// </summary>
        public override ISheet Next => ((ISheet)_worksheet).Next is ISheet next ? new WorksheetBase1((Worksheet)next) : null;
        public override ISheet Previous => ((ISheet)_worksheet).Previous is ISheet previous ? new WorksheetBase1((Worksheet)previous) : null;

        /// <summary>
        /// The sheet's Drawing is handed to ChartObjectsBase1, which shifts chart positions and
        /// wraps each chart object it returns.
        /// </summary>
        IChartObjects IWorksheet.ChartObjects => new ChartObjectsBase1(_worksheet.Drawing);

        IWorksheetView IWorksheet.View => _worksheet.View;

        public bool DisplayPageBreaks { get => ((IWorksheet)_worksheet).DisplayPageBreaks; set => ((IWorksheet)_worksheet).DisplayPageBreaks = value; }

        public bool AutoUpdateFilter { get => _worksheet.AutoUpdateFilter; set => _worksheet.AutoUpdateFilter = value; }

        /// <summary>
        /// A new CustomPropertiesBase1 is built on each read around the wrapped sheet's custom
        /// properties.
        /// </summary>
        public ICustomProperties CustomProperties => new CustomPropertiesBase1(((IWorksheet)_worksheet).CustomProperties);

        /// <summary>
        /// Both PivotTables and Panes throw NotSupportedException on every read, so callers get no
        /// object from either property.
        /// </summary>
        public IPivotTables PivotTables => throw new NotSupportedException();

        public IPanes Panes => throw new NotSupportedException();
    }

    /// <summary>
    /// Shifts only the numeric indexer; lookups by name, Count and Add forward unchanged, and the
    /// properties returned are not wrapped.
    /// </summary>
    internal sealed class CustomPropertiesBase1 : ICustomProperties
    {
        private ICustomProperties _customProperties;
        public CustomPropertiesBase1(ICustomProperties customProperties)
        {
            _customProperties = customProperties;
        }
        /// <summary>
        /// Index 1 reads the wrapped collection's item 0.
        /// </summary>
        public ICustomProperty this[int index] => _customProperties[index - 1];

        public ICustomProperty this[string name] => _customProperties[name];

        public int Count => _customProperties.Count;

        /// <summary>
        /// The added property is returned as the wrapped collection gives it, with no Base1
        /// wrapper.
        /// </summary>
        public ICustomProperty Add(string name, object value) => _customProperties.Add(name, value);
    }

    /// <summary>
    /// Each chart object it returns is wrapped in a new ChartObjectBase1, for lookups by position
    /// and by name alike.
    /// </summary>
    internal sealed class ChartObjectsBase1 : IChartObjects
    {
        IChartObjects _chartObjects;
        public ChartObjectsBase1(IChartObjects chartObjects)
        {
            _chartObjects = chartObjects;
        }
        /// <summary>
        /// Position 1 maps to the wrapped collection's position 0 before the result is wrapped.
        /// </summary>
        public IChartObject this[int index] => new ChartObjectBase1(_chartObjects[index - 1]);
        public IChartObject this[string name] => new ChartObjectBase1(_chartObjects[name]);

        public int Count => _chartObjects.Count;
    }

    /// <summary>
    /// Forwards position, size, visibility, naming and ordering calls to one chart object; Index is
    /// returned exactly as the wrapped object reports it, while the chart itself is wrapped in
    /// ChartBase1.
    /// </summary>
    internal sealed class ChartObjectBase1 : IChartObject
    {
        IChartObject _chartObj;
        public ChartObjectBase1(IChartObject chartObject)
        {
            _chartObj = chartObject;
        }
        public int Index => _chartObj.Index;

        public IShapeRange ShapeRange => _chartObj.ShapeRange;

        /// <summary>
        /// Both corner cells are returned as the wrapped object gives them, without a RangeBase1
        /// wrapper.
        /// </summary>
        public IRange BottomRightCell => _chartObj.BottomRightCell;

        public IRange TopLeftCell => _chartObj.TopLeftCell;

        public double Top { get => _chartObj.Top; set => _chartObj.Top = value; }
        public double Left { get => _chartObj.Left; set => _chartObj.Left = value; }
        public double Width { get => _chartObj.Width; set => _chartObj.Width = value; }
        public double Height { get => _chartObj.Height; set => _chartObj.Height = value; }
        public bool Visible { get => _chartObj.Visible; set => _chartObj.Visible = value; }
        public bool Locked { get => _chartObj.Locked; set => _chartObj.Locked = value; }

        public bool PrintObject { get => _chartObj.PrintObject; set => _chartObj.PrintObject = value; }

        public Placement Placement { get => _chartObj.Placement; set => _chartObj.Placement = value; }

        /// <summary>
        /// ZOrderPosition is the wrapped value plus one, so a wrapped value of 0 reads as 1 here.
        /// </summary>
        public int ZOrderPosition => _chartObj.ZOrderPosition + 1;
        public string Name { get => _chartObj.Name; set => _chartObj.Name = value; }

        public void Activate() => _chartObj.Activate();

        public void BringToFront() => _chartObj.BringToFront();

        public void Copy() => _chartObj.Copy();

        /// <summary>
        /// The default appearance and format are forwarded explicitly, so omitting them here passes
        /// Screen and Picture to the wrapped object.
        /// </summary>
        public void CopyPicture(PictureAppearance appearance = PictureAppearance.Screen, CopyPictureFormat format = CopyPictureFormat.Picture) => _chartObj.CopyPicture(appearance, format);

        public void Cut() => _chartObj.Cut();

        public void Delete() => _chartObj.Delete();

        public void Duplicate() => _chartObj.Duplicate();

        public void Select(bool replace = true) => _chartObj.Select(replace);

        public void SendToBack() => _chartObj.SendToBack();

        /// <summary>
        /// A new ChartBase1 is built on each read, so two reads give distinct wrapper objects.
        /// </summary>
        public IChart Chart => new ChartBase1(_chartObj.Chart);

        public bool Selected => _chartObj.Selected;
    }

    /// <summary>
    /// Serves nine form-control collection interfaces from one object; each explicit member casts
    /// the stored drawing to the matching interface and forwards, shifting indexer positions by one
    /// and nothing else.
    /// </summary>
    internal sealed class FormControlsBase1 : GrapeCity.Spreadsheet.FormControls.IButtons, GrapeCity.Spreadsheet.FormControls.IDropDowns,
        GrapeCity.Spreadsheet.FormControls.ICheckBoxes, GrapeCity.Spreadsheet.FormControls.ISpinners,
        GrapeCity.Spreadsheet.FormControls.IListBoxes, GrapeCity.Spreadsheet.FormControls.IOptionButtons,
        GrapeCity.Spreadsheet.FormControls.IGroupBoxes, GrapeCity.Spreadsheet.FormControls.ILabels,
        GrapeCity.Spreadsheet.FormControls.IScrollBars
    {

        /// <summary>
        /// The single drawing every control collection forwards to; each cast in the members below
        /// requires it to implement the matching interface, or the cast throws
        /// InvalidCastException.
        /// </summary>
        WorksheetDrawing _drawing;
        public FormControlsBase1(WorksheetDrawing drawing)
        {
            _drawing = drawing;
        }

        /// <summary>
        /// Position 1 reads the drawing's scroll bar 0; every control indexer in this class applies
        /// the same shift.
        /// </summary>
        GrapeCity.Spreadsheet.FormControls.IScrollBar IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IScrollBar>.this[int index] => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IScrollBar>)_drawing)[index - 1];

        /// <summary>
        /// Length is a size and is forwarded unchanged, for every control type.
        /// </summary>
        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IScrollBar>.Length => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IScrollBar>)_drawing).Length;

        /// <summary>
        /// Position and size are coordinates, not indexes, so every Add in this class forwards them
        /// as given and returns the drawing's control unwrapped.
        /// </summary>
        GrapeCity.Spreadsheet.FormControls.IScrollBar GrapeCity.Spreadsheet.FormControls.IScrollBars.Add(double x, double y, double width, double height) => ((GrapeCity.Spreadsheet.FormControls.IScrollBars)_drawing).Add(x, y, width, height);

        GrapeCity.Spreadsheet.FormControls.ILabel IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ILabel>.this[int index] => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ILabel>)_drawing)[index - 1];

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ILabel>.Length => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ILabel>)_drawing).Length;

        GrapeCity.Spreadsheet.FormControls.ILabel GrapeCity.Spreadsheet.FormControls.ILabels.Add(double x, double y, double width, double height) => ((GrapeCity.Spreadsheet.FormControls.ILabels)_drawing).Add(x, y, width, height);

        GrapeCity.Spreadsheet.FormControls.IGroupBox IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IGroupBox>.this[int index] => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IGroupBox>)_drawing)[index - 1];

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IGroupBox>.Length => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IGroupBox>)_drawing).Length;

        GrapeCity.Spreadsheet.FormControls.IGroupBox GrapeCity.Spreadsheet.FormControls.IGroupBoxes.Add(double x, double y, double width, double height) => ((GrapeCity.Spreadsheet.FormControls.IGroupBoxes)_drawing).Add(x, y, width, height);

        GrapeCity.Spreadsheet.FormControls.IOptionButton IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IOptionButton>.this[int index] => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IOptionButton>)_drawing)[index - 1];

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IOptionButton>.Length => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IOptionButton>)_drawing).Length;

        GrapeCity.Spreadsheet.FormControls.IOptionButton GrapeCity.Spreadsheet.FormControls.IOptionButtons.Add(double x, double y, double width, double height) => ((GrapeCity.Spreadsheet.FormControls.IOptionButtons)_drawing).Add(x, y, width, height);

        GrapeCity.Spreadsheet.FormControls.IListBox IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IListBox>.this[int index] => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IListBox>)_drawing)[index - 1];

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IListBox>.Length => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IListBox>)_drawing).Length;

        GrapeCity.Spreadsheet.FormControls.IListBox GrapeCity.Spreadsheet.FormControls.IListBoxes.Add(double x, double y, double width, double height) => ((GrapeCity.Spreadsheet.FormControls.IListBoxes)_drawing).Add(x, y, width, height);

        GrapeCity.Spreadsheet.FormControls.ISpinner IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ISpinner>.this[int index] => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ISpinner>)_drawing)[index - 1];

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ISpinner>.Length => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ISpinner>)_drawing).Length;

        GrapeCity.Spreadsheet.FormControls.ISpinner GrapeCity.Spreadsheet.FormControls.ISpinners.Add(double x, double y, double width, double height) => ((GrapeCity.Spreadsheet.FormControls.ISpinners)_drawing).Add(x, y, width, height);

        GrapeCity.Spreadsheet.FormControls.ICheckBox IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ICheckBox>.this[int index] => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ICheckBox>)_drawing)[index - 1];

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ICheckBox>.Length => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ICheckBox>)_drawing).Length;

        GrapeCity.Spreadsheet.FormControls.ICheckBox GrapeCity.Spreadsheet.FormControls.ICheckBoxes.Add(double x, double y, double width, double height) => ((GrapeCity.Spreadsheet.FormControls.ICheckBoxes)_drawing).Add(x, y, width, height);

        GrapeCity.Spreadsheet.FormControls.IDropDown IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IDropDown>.this[int index] => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IDropDown>)_drawing)[index - 1];

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IDropDown>.Length => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IDropDown>)_drawing).Length;

        GrapeCity.Spreadsheet.FormControls.IDropDown GrapeCity.Spreadsheet.FormControls.IDropDowns.Add(double x, double y, double width, double height) => ((GrapeCity.Spreadsheet.FormControls.IDropDowns)_drawing).Add(x, y, width, height);

        GrapeCity.Spreadsheet.FormControls.IButton IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IButton>.this[int index] => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IButton>)_drawing)[index - 1];

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IButton>.Length => ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IButton>)_drawing).Length;

        GrapeCity.Spreadsheet.FormControls.IButton GrapeCity.Spreadsheet.FormControls.IButtons.Add(double x, double y, double width, double height) => ((GrapeCity.Spreadsheet.FormControls.IButtons)_drawing).Add(x, y, width, height);
    }

    /// <summary>
    /// Shifts only the indexer; the color scale and icon set results are wrapped in their Base1
    /// counterparts, while the other Add methods return what the wrapped collection gives.
    /// </summary>
    internal sealed class FormatConditionsBase1 : IFormatConditions
    {
        private IFormatConditions _formatConditions;

        public FormatConditionsBase1(IFormatConditions formatConditions)
        {
            _formatConditions = formatConditions;
        }
        /// <summary>
        /// Index 1 reads the wrapped collection's condition 0.
        /// </summary>
        public IFormatCondition this[int index] => _formatConditions[index - 1];

        public int Count => _formatConditions.Count;

        /// <summary>
        /// All optional arguments, including their defaults, are forwarded explicitly to the
        /// wrapped Add.
        /// </summary>
        public IFormatCondition Add(FormatConditionType type, FormatConditionOperator @operator = FormatConditionOperator.Equal, string? formula1 = null, string? formula2 = null, ContainsOperator textOperator = ContainsOperator.Contains, TimePeriods dateOperator = TimePeriods.Today) => _formatConditions.Add(type, @operator, formula1, formula2, textOperator, dateOperator);

        public IFormatCondition Add(ContainsOperator @operator, string text) => _formatConditions.Add(@operator, text);

        public IFormatCondition Add(TimePeriods dateOperator) => _formatConditions.Add(dateOperator);

        public IAboveAverage AddAboveAverage() => _formatConditions.AddAboveAverage();

        /// <summary>
        /// The color scale count is a number of colors, not a position, so it is forwarded
        /// unchanged before the result is wrapped.
        /// </summary>
        public IColorScale AddColorScale(int colorScales) => new ColorScaleBase1(_formatConditions.AddColorScale(colorScales));

        public IDatabar AddDatabar() => _formatConditions.AddDatabar();

        public IIconSetCondition AddIconSetCondition() => new IconSetConditionBase1(_formatConditions.AddIconSetCondition());

        public ITop10 AddTop10() => _formatConditions.AddTop10();

        public IUniqueValues AddUniqueValues() => _formatConditions.AddUniqueValues();

        /// <summary>
        /// Delete forwards to the wrapped collection with no arguments, so this wrapper adds no
        /// filtering of its own.
        /// </summary>
        public void Delete() => _formatConditions.Delete();
    }
}
