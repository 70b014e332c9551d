/*
 * Adapts one sheet model, held in the core field, to the public worksheet API and to the drawing,
 * pivot and image-export interfaces. Most members forward to core; wrapper objects such as
 * comments, tables, panes and page setup are built lazily on first use and cached in fields. Edits
 * that change cells are bracketed by BeginChange and EndChange so that Changed reaches sheet and
 * workbook handlers, and only when NeedsChangeEvents finds a listener. FromJson swaps core for a
 * freshly loaded copy and then clears the cached wrappers so they are rebuilt over the new model.
 * Save, image, HTML and print output run through the exporters registered on Workbook; PDF and
 * image output does nothing when no PdfExporter is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Core.Style;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Forms;
using GrapeCity.Documents.Excel.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel;

internal class Worksheet2 : IWorksheet, IPivotValueAccessor, GrapeCity.Documents.Excel.Drawing.IExcelSheet, GrapeCity.Documents.Excel.Drawing.IShapeInfo, IImageExporter
{
    /// <summary>
    /// Sheet model that nearly every member forwards to; the constructor links it back through
    /// core.Loader, and FromJson replaces it.
    /// </summary>
    private IWorksheet2 core;

    private NameCollection names;

    private IOutline outline;

    private IAutoFilter autoFilter;

    private IHyperlinks hyperlinks;

    private IComments comments;

    private ICommentsThreaded commentsThreaded;

    private IPivotTables pivotTables;

    private ITables tables;

    private ISort sort;

    private RangeProvider rangeProvider;

    private IWorksheetView sheetView;

    private IProtectionSettings protectionSettings;

    private IPageSetup pageSetup;

    private IPanes panes;

    private IHPageBreaks hPageBreaks;

    private IVPageBreaks vPageBreaks;

    private IOutlineColumn outlineColumn;

    private BaseCellType cellType;

    private GrapeCity.Documents.Excel.Forms.FormControlCollection controls;

    public event EventHandler Activated;

    public event EventHandler BeforeDelete;

    public event EventHandler<RangeEventArgs> Changed;

    public event EventHandler Deactivated;

    public event EventHandler<RangeEventArgs> SelectionChange;

    /// <summary>
    /// Raises only the sheet-level Activated event; no workbook-level event is raised from here.
    /// </summary>
    internal void RaiseActivated()
    {
        Activated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Sheet handlers run first, then the workbook's sheet-level handler; Book is null-checked so a
    /// detached sheet still raises its own event.
    /// </summary>
    private void RaiseBeforeDelete()
    {
        BeforeDelete?.Invoke(this, EventArgs.Empty);
        Book?.RaiseSheetBeforeDelete(new SheetEventArgs(this));
    }

    /// <summary>
    /// Sheet handlers are invoked before the workbook's SheetChange handlers, with the same
    /// arguments object.
    /// </summary>
    internal void RaiseChanged(RangeEventArgs a)
    {
        Changed?.Invoke(this, a);
        Book?.RaiseSheetChange(a);
    }

    internal void RaiseDeactivated()
    {
        Deactivated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Selection changes are reported to the sheet's handlers and then to the workbook.
    /// </summary>
    private void RaiseSelectionChange(RangeEventArgs a)
    {
        SelectionChange?.Invoke(this, a);
        Book?.RaiseSheetSelectionChange(a);
    }

    /// <summary>
    /// True only once the cached filter wrapper exists, built by the AutoFilter getter or
    /// ApplyAutoFilter, not whenever the model holds a filter.
    /// </summary>
    public bool HasAutoFilter => autoFilter != null;

    /// <summary>
    /// Stored in, and read from, the CenterOnPage flag of the core page setup.
    /// </summary>
    public bool FixedPageBreaks
    {
        get
        {
            return core.PageSetup.CenterOnPage;
        }
        set
        {
            core.PageSetup.CenterOnPage = value;
        }
    }

    /// <summary>
    /// Built on first access and reused afterwards, like the other lazily created wrappers in this
    /// class.
    /// </summary>
    public IHPageBreaks HPageBreaks
    {
        get
        {
            if (hPageBreaks == null)
            {
                hPageBreaks = new HPageBreakCollection(this);
            }
            return hPageBreaks;
        }
    }

    public IVPageBreaks VPageBreaks
    {
        get
        {
            if (vPageBreaks == null)
            {
                vPageBreaks = new VPageBreakCollection(this);
            }
            return vPageBreaks;
        }
    }

    public byte[] BackgroundPicture
    {
        get
        {
            return core.GetBackgroundPicture();
        }
        set
        {
            core.SetBackgroundPicture(value);
        }
    }

    public IWorksheetView SheetView
    {
        get
        {
            if (sheetView == null)
            {
                sheetView = new WorksheetViewSettings(core);
            }
            return sheetView;
        }
    }

    /// <summary>
    /// Hiding a sheet first keeps the workbook consistent: it refuses to hide the last visible
    /// sheet and moves the first shown tab and the active sheet off this one before the flag
    /// changes.
    /// </summary>
    public Visibility Visible
    {
        get
        {
            return core.Visible;
        }
        set
        {
            if (value != Visibility.Visible)
            {
                // The list holds the indexes of all visible sheets; with this sheet removed, an
                // empty list means hiding would leave nothing visible.
                List<int> list = Book.WorkbookModel.VisibleSheetIndexes();
                list.Remove(core.Index);
                if (list.Count == 0)
                {
                    throw new InvalidOperationException(ResourceStrings.ExceptionNoVisibleSheet2);
                }
                // Only when this sheet is the first shown tab or the active tab does a replacement
                // have to be found.
                if ((long)Book.WorkbookModel.CurrentSheetView.FirstSheet == core.Index || Book.WorkbookModel.CurrentSheetView.ActiveTab == core.Index)
                {
                    int num = -1;
                    // Picks the next visible sheet after this one, or else the last one before it.
                    // Example: visible [0,2,3,5], this index 3, list [0,2,5]; 0 and 2 set num,
                    // then 5 is greater, so num is 5 and the loop stops.
                    foreach (int item in list)
                    {
                        if (item < core.Index)
                        {
                            num = item;
                        }
                        if (item > core.Index)
                        {
                            num = item;
                            break;
                        }
                    }
                    num = ((num != -1) ? num : list.First());
                    if ((long)Book.WorkbookModel.CurrentSheetView.FirstSheet == core.Index)
                    {
                        // FirstSheet is an unsigned field, so the chosen index is cast.
                        Book.WorkbookModel.CurrentSheetView.FirstSheet = (uint)num;
                    }
                    if (Book.WorkbookModel.CurrentSheetView.ActiveTab == core.Index)
                    {
                        Book.WorkbookModel.ActiveSheet = Book.WorkbookModel.Worksheets[num];
                    }
                }
            }
            // The new visibility is stored last, after any tab and active-sheet moves.
            core.Visible = value;
        }
    }

    IWorkbook IWorksheet.Workbook => Book;

    public string Name
    {
        get
        {
            return core.Name;
        }
        set
        {
            // Assigning the same name is skipped, so core.Name is only set for a real change.
            if (value != core.Name)
            {
                core.Name = value;
            }
        }
    }

    /// <summary>
    /// A 1x1 range at the selection's active cell, where Region.First is the row and Region.Second
    /// the column; null when the model has no selection.
    /// </summary>
    public IRange ActiveCell
    {
        get
        {
            if (core.Selection == null)
            {
                return null;
            }
            return new CellRange(this, core.Selection.Region.First, core.Selection.Region.Second, 1, 1, false);
        }
    }

    /// <summary>
    /// Position of the active area within the selection; 0 when there is no selection.
    /// </summary>
    public int SelectionIndex
    {
        get
        {
            if (core.Selection == null)
            {
                return 0;
            }
            return core.Selection.Index;
        }
    }

    public IRange Selection
    {
        get
        {
            if (core.Selection == null)
            {
                return null;
            }
            return new CellRange(this, core.Selection.Cells, ResizeUnit.Cell);
        }
    }

    /// <summary>
    /// Combines data, style, axis, comment and merge extents; GetUsedRange returns null instead of
    /// a range when the result is empty.
    /// </summary>
    public IRange UsedRange => GetUsedRange(UsedRangeType.Data | UsedRangeType.Style | UsedRangeType.Axis | UsedRangeType.Comment | UsedRangeType.Merge);

    public double StandardWidth
    {
        get
        {
            return core.RowMinSize;
        }
        set
        {
            // Writes and the workbook update notification happen only when the value really
            // changes.
            if (core.RowMinSize != value)
            {
                core.RowMinSize = value;
                Book.RaiseUpdated();
            }
        }
    }

    public double StandardWidthInPixel
    {
        get
        {
            return core.RowPadding;
        }
        set
        {
            // Negative values are rejected before any comparison.
            if (value < 0.0)
            {
                throw new ArgumentException("StandardWidthInPixel");
            }
            if (core.RowPadding != value)
            {
                core.RowPadding = value;
                Book.RaiseUpdated();
            }
        }
    }

    public double StandardHeight
    {
        get
        {
            return core.ColumnSize;
        }
        set
        {
            if (core.ColumnSize != value)
            {
                core.ColumnSize = value;
                // Changing this value also sets ColumnsAutoFit on the model.
                core.ColumnsAutoFit = true;
                Book.RaiseUpdated();
            }
        }
    }

    /// <summary>
    /// Converts between the stored point value and pixels at 72 points to 96 pixels. Example: 15
    /// stored gives 15 * 96 / 72 = 20 pixels; setting 20 pixels stores 15.
    /// </summary>
    public double StandardHeightInPixel
    {
        get
        {
            return StandardHeight * 96.0 / 72.0;
        }
        set
        {
            if (value < 0.0)
            {
                throw new ArgumentException("StandardHeightInPixel");
            }
            StandardHeight = value * 72.0 / 96.0;
        }
    }

    public int Index
    {
        get
        {
            return Core.Index;
        }
        set
        {
            Core.Index = value;
        }
    }

    /// <summary>
    /// An explicit MaxRowCount wins; otherwise the count is computed from content by GetDimension
    /// and is at least 1.
    /// </summary>
    public int RowCount
    {
        get
        {
            if (Core.MaxRowCount.HasValue)
            {
                return Core.MaxRowCount.Value;
            }
            return GetDimension(a: true);
        }
        set
        {
            Core.MaxRowCount = value;
        }
    }

    public int ColumnCount
    {
        get
        {
            if (Core.MaxColumnCount.HasValue)
            {
                return Core.MaxColumnCount.Value;
            }
            return GetDimension(a: false);
        }
        set
        {
            Core.MaxColumnCount = value;
        }
    }

    /// <summary>
    /// Built once over this sheet and cached.
    /// </summary>
    public IOutline Outline
    {
        get
        {
            if (outline == null)
            {
                outline = new OutlineOptions(this);
            }
            return outline;
        }
    }

    public bool ShowRowOutline
    {
        get
        {
            return core.ShowRowOutline;
        }
        set
        {
            core.ShowRowOutline = value;
        }
    }

    public bool ShowColumnOutline
    {
        get
        {
            return core.ShowColumnOutline;
        }
        set
        {
            core.ShowColumnOutline = value;
        }
    }

    /// <summary>
    /// Wraps the model's shape holder in one ShapeCollection3 stored in the holder's Extension, so
    /// repeated calls return the same wrapper; null when the model has no shape holder.
    /// </summary>
    public GrapeCity.Documents.Excel.Drawing.IShapes Shapes
    {
        get
        {
            if (Core.Shapes == null)
            {
                return null;
            }
            if (((GrapeCity.Documents.Excel.Drawing.ChartObjectHolder)Core.Shapes).Extension == null)
            {
                GrapeCity.Documents.Excel.Drawing.ShapeCollection3 collection = new GrapeCity.Documents.Excel.Drawing.ShapeCollection3();
                collection.owner = Core.Shapes;
                ((GrapeCity.Documents.Excel.Drawing.ChartObjectHolder)Core.Shapes).Extension = collection;
            }
            return ((GrapeCity.Documents.Excel.Drawing.ChartObjectHolder)Core.Shapes).Extension as GrapeCity.Documents.Excel.Drawing.IShapes;
        }
    }

    /// <summary>
    /// Same lazy wrapping as Shapes, but over the background-picture holder.
    /// </summary>
    public GrapeCity.Documents.Excel.Drawing.IBackgroundPictures BackgroundPictures
    {
        get
        {
            if (Core.BackgroundPictures == null)
            {
                return null;
            }
            if (((GrapeCity.Documents.Excel.Drawing.ChartObjectHolder)Core.BackgroundPictures).Extension == null)
            {
                GrapeCity.Documents.Excel.Drawing.ShapeCollection3 collection = new GrapeCity.Documents.Excel.Drawing.ShapeCollection3();
                collection.owner = Core.BackgroundPictures;
                ((GrapeCity.Documents.Excel.Drawing.ChartObjectHolder)Core.BackgroundPictures).Extension = collection;
            }
            return ((GrapeCity.Documents.Excel.Drawing.ChartObjectHolder)Core.BackgroundPictures).Extension as GrapeCity.Documents.Excel.Drawing.IBackgroundPictures;
        }
    }

    public ISort Sort
    {
        get
        {
            if (sort == null)
            {
                sort = new RangeSort(this);
            }
            return sort;
        }
    }

    public Color TabColor
    {
        get
        {
            // Converts between the model's Color2 and System.Drawing.Color through explicit casts
            // in both directions.
            return (Color)core.TabColor;
        }
        set
        {
            core.TabColor = (Color2)value;
        }
    }

    /// <summary>
    /// Spans all 16384 columns and int.MaxValue rows, sized by whole columns.
    /// </summary>
    public IRange Columns => new CellRange(this, new CellRange4(0, 0, int.MaxValue, 16384), ResizeUnit.Column);

    /// <summary>
    /// Spans 1048576 rows and int.MaxValue columns, sized by whole rows.
    /// </summary>
    public IRange Rows => new CellRange(this, new CellRange4(0, 0, 1048576, int.MaxValue), ResizeUnit.Row);

    public IRange Cells => new CellRange(this, new CellRange4(0, 0, int.MaxValue, 16384), ResizeUnit.Cell);

    /// <summary>
    /// The owning Workbook, or null when the model is not attached to a workbook or its wrapper is
    /// not a Workbook.
    /// </summary>
    internal Workbook Book
    {
        get
        {
            IWorkbook2 workbook = core.Workbook;
            if (workbook == null)
            {
                return null;
            }
            return workbook.Workbook as Workbook;
        }
    }

    internal object GetRawValue(int a, int b)
    {
        return core.GetCellValue(a, b);
    }

    internal ValueTypeFlags GetRawCell(int a, int b)
    {
        return core.GetCellInfo(a, b);
    }

    internal bool CanMerge(IEnumerable<CellRange4> a)
    {
        return core.ContainsAll(a);
    }

    /// <summary>
    /// Merges the given ranges through core.MergeCells and removes plain and threaded comments
    /// inside them, all between BeginChange and EndChange so one Changed event covers the edit.
    /// </summary>
    internal void ResetRanges(IEnumerable<CellRange4> a, bool b = false)
    {
        BeginChange();
        core.MergeCells(a, b);
        ((CommentCollection)Comments).DeleteInRanges(a);
        ((CommentThreadCollection)CommentsThreaded).DeleteInRanges(a);
        EndChange();
    }

    internal void ClearRangeData(IEnumerable<CellRange4> a)
    {
        core.UnmergeCells(a);
    }

    /// <summary>
    /// Returns the row count (argument true) or column count (false) needed to cover everything on
    /// the sheet: the widest of the used range end, the cell-style, pivot and sparkline extents,
    /// and 1. Example: used range Row 0 RowCount 10 with a style extent of 12 rows gives 12.
    /// </summary>
    internal int GetDimension(bool a)
    {
        CellRange4 usedRange = Core.GetUsedRange(UsedRangeType.Data | UsedRangeType.Style | UsedRangeType.Axis | UsedRangeType.Comment | UsedRangeType.ConditionalFormatting | UsedRangeType.DataValidation | UsedRangeType.Shape | UsedRangeType.Sparkline | UsedRangeType.Table, null);
        Tuple<int, int> item = Core.CellStyles.GetExtent();
        Tuple<int, int> item2 = Core.Pivots.GetExtent();
        Tuple<int, int> item3 = Core.Sparklines.GetExtent();
        if (a)
        {
            return Math.Max(Math.Max(Math.Max(Math.Max(1, usedRange.Row + usedRange.RowCount), item.Item1), item2.Item1), item3.Item1);
        }
        return Math.Max(Math.Max(Math.Max(Math.Max(1, usedRange.Column + usedRange.ColumnCount), item.Item2), item2.Item2), item3.Item2);
    }

    internal CellRange4 NormalizeRange(CellRange4 a)
    {
        return core.GetMergeRange(a);
    }

    internal bool IsRangeInSheet(IEnumerable<CellRange4> a)
    {
        return core.RemoveMerges(a);
    }

    /// <summary>
    /// Applies the format to one cell and raises Changed for that cell only when a listener exists.
    /// </summary>
    internal void SetCellStyle(int a, int b, CellFormat3 c, bool d = true)
    {
        core.ApplyCellUpdate(a, b, c, d);
        // When the workbook recalculates on open and the format carries a border, the border is
        // also written through SetCellValue.
        if (core.Workbook.RecalcOnOpen && (c.AppliedFlags & StyleParts.Border) == StyleParts.Border)
        {
            core.SetCellValue(a, b, c.Border);
        }
        if (NeedsChangeEvents)
        {
            this.RaiseChanged(new RangeEventArgs(new CellRange(this, a, b, 1, 1, false)));
        }
    }

    /// <summary>
    /// Borders are written separately from the other style parts; the border flag is cleared during
    /// the update and put back afterwards so the caller's format keeps its AppliedFlags.
    /// </summary>
    internal void SetRangeStyle(IEnumerable<CellRange4> a, CellFormat3 b, bool c = true)
    {
        if ((b.AppliedFlags & StyleParts.Border) == StyleParts.Border)
        {
            b.AppliedFlags &= ~StyleParts.Border;
            // If the border was the only part, ApplyRangeUpdate is skipped and only the border
            // write runs.
            if (b.AppliedFlags != 0)
            {
                core.ApplyRangeUpdate(a, b, c);
            }
            core.SetRangeValue(a, b.Border, true);
            b.AppliedFlags |= StyleParts.Border;
        }
        else
        {
            core.ApplyRangeUpdate(a, b, c);
        }
        if (NeedsChangeEvents)
        {
            this.RaiseChanged(new RangeEventArgs(new CellRange(this, a, ResizeUnit.Cell)));
        }
    }

    /// <summary>
    /// A sheet with no workbook is left alone. BeforeDelete fires before removal; when this is the
    /// active sheet, its view is deactivated first and the workbook's new active sheet, if any, is
    /// activated after removal. Sheet indexes are renumbered in every case.
    /// </summary>
    public void Delete()
    {
        if (Book == null)
        {
            return;
        }
        this.RaiseBeforeDelete();
        Workbook workbook = Book;
        if (workbook.ActiveSheet == this)
        {
            workbook.DeactivateSheetView(this);
            workbook.RemoveSheet(((WorksheetCollection)workbook.Worksheets).IndexOf(this));
            if (workbook.ActiveSheet != null)
            {
                workbook.ActivateSheetView(workbook.ActiveSheet as Worksheet2);
            }
        }
        else
        {
            workbook.RemoveSheet(((WorksheetCollection)Book.Worksheets).IndexOf(this));
        }
        workbook.WorkbookModel.UpdateSheetIndex();
    }

    public void Activate()
    {
        Book.ActiveSheet = this;
    }

    internal bool IsActiveSheet => Book.ActiveSheet == this;

    /// <summary>
    /// Replaces the whole selection: the range is widened to whole merge areas, and the active cell
    /// becomes the top-left cell of the first area.
    /// </summary>
    internal void SelectRange(IRange a)
    {
        List<CellRange4> list = new List<CellRange4>();
        AddAreas(list, a.EntireMergeArea);
        // A range that yields no areas cannot be selected and throws ArgumentException.
        if (list.Count == 0)
        {
            throw new ArgumentException(ResourceStrings.ExceptionRangeEmpty2);
        }
        core.Selection.Region = new IntPair
        {
            First = list[0].Row,
            Second = list[0].Column
        };
        core.Selection.Cells = list;
        RaiseSelectionChange(new RangeEventArgs(a));
    }

    /// <summary>
    /// The cell is first widened to its merge area. If an existing selection area already contains
    /// it, only the active cell and area index move; otherwise the selection is replaced through
    /// SelectRange.
    /// </summary>
    internal void SelectCell(IRange a)
    {
        CellRange4 range = new CellRange4(a.Row, a.Column, 1, 1);
        range = NormalizeRange(range);
        List<CellRange4> list = core.Selection.Cells;
        bool flag = false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Contains(range))
            {
                core.Selection.Region = new IntPair
                {
                    First = range.Row,
                    Second = range.Column
                };
                core.Selection.Index = i;
                // In this branch the event, and with it the workbook-level event, is raised only
                // if the sheet's own SelectionChange has handlers.
                if (SelectionChange != null)
                {
                    RaiseSelectionChange(new RangeEventArgs(new CellRange(this, core.Selection.Cells, ResizeUnit.Cell)));
                }
                flag = true;
                break;
            }
        }
        if (!flag)
        {
            SelectRange(a);
        }
    }

    /// <summary>
    /// Sets areas, active cell and area index directly from the arguments; the index is not checked
    /// against the number of areas.
    /// </summary>
    internal void SetSelection(IRange a, IRange b, int c, bool d = false)
    {
        List<CellRange4> list = new List<CellRange4>();
        AddAreas(list, a);
        core.Selection.Region = new IntPair
        {
            First = b.Row,
            Second = b.Column
        };
        core.Selection.Index = c;
        core.Selection.Cells = list;
        RaiseSelectionChange(new RangeEventArgs(a));
    }

    /// <summary>
    /// Appends the new areas to the current selection; with the third argument true the last
    /// existing area is dropped first, so the new one replaces it. The active area index ends on
    /// the last area.
    /// </summary>
    internal void AddSelection(IRange a, IRange b, bool c = false)
    {
        List<CellRange4> list = new List<CellRange4>();
        AddAreas(list, Selection);
        if (c && list.Count > 0)
        {
            list.RemoveAt(list.Count - 1);
        }
        AddAreas(list, a);
        core.Selection.Region = new IntPair
        {
            First = b.Row,
            Second = b.Column
        };
        core.Selection.Index = list.Count - 1;
        core.Selection.Cells = list;
        RaiseSelectionChange(new RangeEventArgs(a));
    }

    /// <summary>
    /// Flattens a range into single-area rectangles: multi-area ranges recurse per area; a
    /// CellRange contributes its first stored rectangle, any other IRange a rectangle from its Row,
    /// Column and row and column counts.
    /// </summary>
    private void AddAreas(IList<CellRange4> a, IRange b)
    {
        if (b.Areas.Count > 1)
        {
            foreach (IRange area in b.Areas)
            {
                AddAreas(a, area);
            }
            return;
        }
        if (!(b is CellRange cellRange))
        {
            CellRange4 item = default(CellRange4);
            item.Row = b.Row;
            item.Column = b.Column;
            item.RowCount = b.Rows.Count;
            item.ColumnCount = b.Columns.Count;
            a.Add(item);
        }
        else
        {
            a.Add(cellRange.CellRanges[0]);
        }
    }

    /// <summary>
    /// A single leading "=" is removed before the model sees the formula. Example: "=SUM(A1:A3)"
    /// becomes "SUM(A1:A3)", while "==1" becomes "=1".
    /// </summary>
    internal void SetFormula(int a, int b, string c, bool d, bool e)
    {
        if (c != null && c.StartsWith("=", StringComparison.Ordinal))
        {
            c = c.Substring(1);
        }
        BeginChange();
        core.SetFormula(a, b, c, d, e);
        EndChange();
    }

    /// <summary>
    /// Same "=" handling and change bracketing as SetFormula, but for a set of rectangles through
    /// core.SetFormulaRange.
    /// </summary>
    internal void SetArrayFormula(IList<CellRange4> a, string b, bool c, bool d, bool e)
    {
        if (b != null && b.StartsWith("=", StringComparison.Ordinal))
        {
            b = b.Substring(1);
        }
        BeginChange();
        core.SetFormulaRange(a, b, c, d, e);
        EndChange();
    }

    /// <summary>
    /// Same pattern, forwarding to core.SetArrayFormula for the given rectangles.
    /// </summary>
    internal void SetDynamicFormula(IList<CellRange4> a, string b, bool c, bool d, bool e)
    {
        if (b != null && b.StartsWith("=", StringComparison.Ordinal))
        {
            b = b.Substring(1);
        }
        BeginChange();
        core.SetArrayFormula(a, b, c, d, e);
        EndChange();
    }

    /// <summary>
    /// Same pattern for one rectangle, forwarding to core.SetFormulaCell.
    /// </summary>
    internal void SetFormulaRange(CellRange4 a, string b, bool c, bool d)
    {
        if (b != null && b.StartsWith("=", StringComparison.Ordinal))
        {
            b = b.Substring(1);
        }
        BeginChange();
        core.SetFormulaCell(a, b, c, d);
        EndChange();
    }

    internal bool ContainsValues(IEnumerable<CellRange4> a)
    {
        return core.HasAnyRange(a);
    }

    internal bool ContainsFormulas(IEnumerable<CellRange4> a)
    {
        return core.HasAnyRange2(a);
    }

    internal CellRange4 GetMergeArea(int a, int b)
    {
        return core.FindCellRange(a, b);
    }

    /// <summary>
    /// Adds back the leading "=" the setters strip; an empty or null text from the model yields an
    /// empty string, not "=".
    /// </summary>
    internal string GetFormula(int a, int b, bool? c, bool d = false, bool e = false)
    {
        string text = core.GetDisplayText(a, b, c, d, e);
        if (!string.IsNullOrEmpty(text))
        {
            return "=" + text;
        }
        return string.Empty;
    }

    public object Evaluate(string a)
    {
        return Evaluate(a, null);
    }

    /// <summary>
    /// Evaluates a formula against this sheet at row 0, column 0, through the resolver when one is
    /// given. Values are returned as objects; references become a CellRange on the referenced
    /// sheet, a CalcError if resolving the ranges fails, or null if the ranges span more than one
    /// sheet.
    /// </summary>
    public object Evaluate(string a, IFormulaResolver b)
    {
        if (string.IsNullOrEmpty(a))
        {
            // Null or empty input throws before any evaluation.
            throw new InvalidFormulaException("Formula cannot be null!");
        }
        if (a.StartsWith("=", StringComparison.Ordinal))
        {
            a = a.Remove(0, 1);
        }
        CalcReferenceBase result = null;
        result = ((b != null) ? ((IFormulaValues)core.CalculationOptions).EvaluateFormulaWithResolver(a, 0, 0, b, false) : ((IFormulaValues)core.CalculationOptions).EvaluateFormula(a, 0, 0, FormulaContext3.General));
        if (result.RefKind != ReferenceKind2.Reference)
        {
            // A range result that carries a boxed value returns that value directly instead of
            // converting through ToObject.
            if (result is CalcRange { BoxedValue: not null } calcRange)
            {
                return calcRange.BoxedValue;
            }
            return result.ToObject();
        }
        // The first range decides the target sheet; references without a sheet name count as this
        // sheet.
        string sheetName = GetSheetName(result.Ranges.First());
        List<CellRange4> list = new List<CellRange4>();
        CalcError error = CalcError.None;
        IEnumerable<CellReference> references = result.GetRanges(Name, ref error);
        if (error != CalcError.None)
        {
            return error;
        }
        foreach (CellReference item in references)
        {
            if (GetSheetName(item) != sheetName)
            {
                return null;
            }
            CellRange4 item2 = default(CellRange4);
            item2.Row = item.Row;
            item2.Column = item.Column;
            // Reference bounds are inclusive, hence the +1. Example: Row 2 and LastRow 4 give
            // RowCount 3.
            item2.RowCount = item.LastRow - item.Row + 1;
            item2.ColumnCount = item.LastColumn - item.Column + 1;
            list.Add(item2);
        }
        return new CellRange(Book.Worksheets[sheetName] as Worksheet2, list, ResizeUnit.Cell);
    }

    private string GetSheetName(CellReference a)
    {
        if (string.IsNullOrEmpty(a.SheetName))
        {
            return Name;
        }
        return a.SheetName;
    }

    internal string GetFormattedText(IList<CellRange4> a)
    {
        return core.GetFormat(a);
    }

    internal void SetRangeText(IList<CellRange4> a, string b)
    {
        core.SetFormat(a, b);
    }

    /// <summary>
    /// Reads the cell's value through core.GetValue with the flags false and true; GetCellValueRaw
    /// passes its own flag in place of false.
    /// </summary>
    public object GetValue(int a, int b)
    {
        return core.GetValue(a, b, false, true);
    }

    public object GetValueOrEmpty(int a, int b)
    {
        return core.GetCellFormulaValue(a, b, false);
    }

    public object[,] GetValues2D(int a, int b, int c, int d)
    {
        return core.GetValues(a, b, c, d, false);
    }

    public object GetCellValueRaw(int a, int b, bool c = true)
    {
        return core.GetValue(a, b, c, true);
    }

    internal string GetText(int a, int b, int c, int d)
    {
        return core.GetDisplayString(a, b, c, d);
    }

    /// <summary>
    /// Goes straight to the model; no BeginChange or EndChange runs, so no Changed event is raised
    /// here.
    /// </summary>
    internal void SetValue(int a, int b, object c)
    {
        core.NotifyCellChanged(a, b, c);
    }

    internal void SetRangeValues(IList<CellRange4> a, object b, bool c)
    {
        BeginChange();
        core.SetValues(a, b, c, true);
        EndChange();
    }

    internal void SetRangeObjects(IList<CellRange4> a, object b, bool c)
    {
        BeginChange();
        core.SetValuesInRange(a, b, c, true);
        EndChange();
    }

    internal void ClearRangeBlock(int a, int b, int c, int d)
    {
        BeginChange();
        core.AddRangeRegion(a, b, c, d, true);
        EndChange();
    }

    /// <summary>
    /// Clears the model's span cache and then tells the workbook it was updated.
    /// </summary>
    public void Recalculate()
    {
        core.ClearSpanCache();
        Book.RaiseUpdated();
    }

    /// <summary>
    /// Unlike SetFormula, the text is passed unchanged, with no "=" stripping and no change event.
    /// </summary>
    public void SetFormulaAt(int a, int b, string c)
    {
        core.SetFormula(a, b, c, false, true);
    }

    internal void SetRangeFormula(IList<CellRange4> a, string b)
    {
        core.SetFormulaRange(a, b, false, true);
    }

    public IHyperlinks Hyperlinks
    {
        get
        {
            if (hyperlinks == null)
            {
                hyperlinks = new HyperlinksImpl(this, null);
            }
            return hyperlinks;
        }
    }

    public IComments Comments
    {
        get
        {
            if (comments == null)
            {
                comments = new CommentCollection(this);
            }
            return comments;
        }
    }

    public ICommentsThreaded CommentsThreaded
    {
        get
        {
            if (commentsThreaded == null)
            {
                commentsThreaded = new CommentThreadCollection(this);
            }
            return commentsThreaded;
        }
    }

    /// <summary>
    /// Every read commits pending cell data in the model, not only the first one that builds the
    /// wrapper.
    /// </summary>
    public ITables Tables
    {
        get
        {
            if (tables == null)
            {
                tables = new ExcelTables(this, Core.Tables);
            }
            ((Worksheet3)Core).CellData.CommitPending();
            return tables;
        }
    }

    public IPageSetup PageSetup
    {
        get
        {
            if (pageSetup == null)
            {
                pageSetup = new PageSetupAdapter(core);
            }
            return pageSetup;
        }
    }

    /// <summary>
    /// Built over the workbook's calculation options and engine, so it reaches names held by the
    /// workbook.
    /// </summary>
    public INames Names
    {
        get
        {
            if (names == null)
            {
                names = new NameCollection(core.CalculationOptions.Workbook, core.Workbook.CalculationEngine);
            }
            return names;
        }
    }

    /// <summary>
    /// Null options are replaced by default CsvOpenOptions before loading.
    /// </summary>
    internal void LoadCsv(Stream a, CsvOpenOptions b = null)
    {
        if (b == null)
        {
            b = new CsvOpenOptions();
        }
        core.LoadCsv(a, b.b);
    }

    /// <summary>
    /// The format comes from the extension after the last dot, lowercased: "xlsm", "csv" and "pdf"
    /// select their formats, anything else stays Xlsx. The dot must be neither the first nor the
    /// last character, so ".csv" or "book." keep Xlsx.
    /// </summary>
    public void Save(string a)
    {
        // The path has to pass StringHelper.IsValidSheetName, or ArgumentException is thrown with
        // the path in the message.
        if (!StringHelper.IsValidSheetName(a))
        {
            throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + a);
        }
        int num = a.LastIndexOf('.');
        SaveFileFormat saveFormat = SaveFileFormat.Xlsx;
        if (num > 0 && num < a.Length - 1)
        {
            string text = a.Substring(a.LastIndexOf('.') + 1).ToLowerInvariant();
            if (string.Equals(text, "xlsm"))
            {
                saveFormat = SaveFileFormat.Xlsm;
            }
            else if (string.Equals(text, "csv"))
            {
                saveFormat = SaveFileFormat.Csv;
            }
            else if (string.Equals(text, "pdf"))
            {
                saveFormat = SaveFileFormat.Pdf;
            }
        }
        Save(a, saveFormat);
    }

    public void Save(string a, SaveFileFormat b)
    {
        if (!StringHelper.IsValidSheetName(a))
        {
            throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + a);
        }
        using Stream stream = File.Create(a);
        Save(stream, b);
    }

    /// <summary>
    /// Only CSV and PDF can be written from a single sheet; Xlsx and Xlsm throw
    /// NotSupportedException and other formats throw ArgumentException.
    /// </summary>
    public void Save(Stream a, SaveFileFormat b)
    {
        if (b == SaveFileFormat.Xlsx || b == SaveFileFormat.Xlsm)
        {
            throw new NotSupportedException();
        }
        if (b == SaveFileFormat.Csv)
        {
            SaveCsv(a);
        }
        else if (b == SaveFileFormat.Pdf)
        {
            SavePdf(a);
        }
        else
        {
            throw new ArgumentException("saveFormat");
        }
    }

    public void Save(string a, SaveOptionsBase b)
    {
        if (!StringHelper.IsValidSheetName(a))
        {
            throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + a);
        }
        using Stream stream = File.Create(a);
        Save(stream, b);
    }

    /// <summary>
    /// Same dispatch as the format overload, driven by the options' FileFormat; options of the
    /// wrong type reach the writers as null through the "as" casts.
    /// </summary>
    public void Save(Stream a, SaveOptionsBase b)
    {
        if (b.FileFormat == SaveFileFormat.Xlsx || b.FileFormat == SaveFileFormat.Xlsm)
        {
            throw new NotSupportedException();
        }
        if (b.FileFormat == SaveFileFormat.Csv)
        {
            SaveCsv(a, b as CsvSaveOptions);
        }
        else if (b.FileFormat == SaveFileFormat.Pdf)
        {
            SavePdf(a, b as PdfSaveOptions);
        }
        else
        {
            throw new ArgumentException("options");
        }
    }

    /// <summary>
    /// Null options fall back to default CsvSaveOptions.
    /// </summary>
    private void SaveCsv(Stream a, CsvSaveOptions b = null)
    {
        if (b == null)
        {
            b = new CsvSaveOptions();
        }
        core.SaveCsv(a, b.b);
    }

    /// <summary>
    /// Nothing is written when no PdfExporter is registered; otherwise the whole workbook is passed
    /// with this sheet's index.
    /// </summary>
    private void SavePdf(Stream a, PdfSaveOptions b = null)
    {
        if (Workbook.PdfExporter != null)
        {
            Workbook.PdfExporter.SaveToPdf(a, Book, b, Index);
        }
    }

    /// <summary>
    /// Lets callers skip building RangeEventArgs when no sheet Changed handler and no workbook
    /// sheet-change handler is attached.
    /// </summary>
    internal bool NeedsChangeEvents
    {
        get
        {
            if (Changed == null)
            {
                return Book.HasSheetChangeHandlers;
            }
            return true;
        }
    }

    /// <summary>
    /// Registers this wrapper as the model's Loader, so the model can reach back to it.
    /// </summary>
    internal Worksheet2(IWorksheet2 a)
    {
        core = a;
        core.Loader = this;
    }

    internal IWorksheet2 Core => core;

    /// <summary>
    /// Stored in the First half of the sheet view's Margins pair; the setter rebuilds the pair and
    /// keeps the Second half.
    /// </summary>
    internal int SelectionRow
    {
        get => core.SheetView.Margins.First;
        set => core.SheetView.Margins = new IntPair()
        {
            First = value,
            Second = core.SheetView.Margins.Second
        }
        ;
    }

    /// <summary>
    /// Stored in the Second half of the same Margins pair; the setter keeps the First half.
    /// </summary>
    internal int SelectionColumn
    {
        get => core.SheetView.Margins.Second;
        set => core.SheetView.Margins = new IntPair()
        {
            First = core.SheetView.Margins.First,
            Second = value
        }
        ;
    }

    internal RunList<int> GetIndexedRange(int a, int b, int c, int d)
    {
        return core.GetColorIndices(a, b, c, d);
    }

    internal CellRecord[,] GetStyleGrid(int a, int b, int c, int d)
    {
        return core.BuildCells(a, b, c, d);
    }

    internal SheetData GetCellRange(CellRange4 a, bool b, bool c, bool d, bool e = false)
    {
        return core.GetRenderData(a, b, c, d, e);
    }

    internal PageLayout GetSheetLayout()
    {
        return core.PageSetup as PageLayout;
    }

    internal IEnumerable<CellRange4> GetCellsInRange(CellRange4 a)
    {
        return core.EnumerateOverlapping(a);
    }

    internal object[,] GetDisplayValues(int a, int b, int c, int d)
    {
        return core.GetValues(a, b, c, d, true);
    }

    internal object[,] GetFormattedValues(int a, int b, int c, int d)
    {
        return core.GetValuesByAxis(a, b, c, d, false);
    }

    internal RangeMap<double> GetNumericValues(ExportFormat a)
    {
        return core.GetColumnSizes(a);
    }

    internal double GetColumnWidth2(int a)
    {
        return core.GetColumnWidth(a, false);
    }

    internal double GetRowHeight(ExportFormat a, int b)
    {
        return core.GetRowHeight2(a, b, false);
    }

    /// <summary>
    /// Forwards to core.SetRowHeight with a start, count and size, then reports a change covering
    /// columns a to a+b-1 over int.MaxValue rows.
    /// </summary>
    internal void SetColumnWidth(int a, int b, double c)
    {
        core.SetRowHeight(a, b, c);
        if (NeedsChangeEvents)
        {
            this.RaiseChanged(new RangeEventArgs(new CellRange(this, new CellRange4
            {
                Row = 0,
                Column = a,
                RowCount = int.MaxValue,
                ColumnCount = b
            }, ResizeUnit.Cell)));
        }
    }

    /// <summary>
    /// A rectangle with a negative Column counts as the whole sheet: the size is applied to
    /// 0..16384 and the loop stops there.
    /// </summary>
    internal void SetRangeWidth(IEnumerable<CellRange4> a, double b)
    {
        foreach (CellRange4 item in a)
        {
            if (item.Column < 0)
            {
                core.SetRowHeight(0, 16384, b);
                break;
            }
            core.SetRowHeight(item.Column, item.ColumnCount, b);
        }
        if (NeedsChangeEvents)
        {
            this.RaiseChanged(new RangeEventArgs(new CellRange(this, a, ResizeUnit.Cell)));
        }
    }

    /// <summary>
    /// Same negative-Column rule as SetRangeWidth, applied through core.SetColumnWidth.
    /// </summary>
    internal void SetRangeHeight(IEnumerable<CellRange4> a, double b)
    {
        foreach (CellRange4 item in a)
        {
            if (item.Column < 0)
            {
                core.SetColumnWidth(0, 16384, b);
                break;
            }
            core.SetColumnWidth(item.Column, item.ColumnCount, b);
        }
        if (NeedsChangeEvents)
        {
            this.RaiseChanged(new RangeEventArgs(new CellRange(this, a, ResizeUnit.Cell)));
        }
    }

    internal double GetRangeHeight(ExportFormat a, int b)
    {
        return core.GetRowHeight(a, b, false);
    }

    /// <summary>
    /// Forwards to core.SetRowHidden2, then reports a change over rows a to a+b-1 across
    /// int.MaxValue columns.
    /// </summary>
    internal void SetRowHeight(int a, int b, double c)
    {
        core.SetRowHidden2(a, b, c);
        if (NeedsChangeEvents)
        {
            this.RaiseChanged(new RangeEventArgs(new CellRange(this, new CellRange4
            {
                Row = a,
                Column = 0,
                RowCount = b,
                ColumnCount = int.MaxValue
            }, ResizeUnit.Cell)));
        }
    }

    /// <summary>
    /// A negative Row counts as every row, 0 to 1048576. Rectangles whose size becomes zero or
    /// less, or that are currently hidden and get a positive size, are gathered so that formulas
    /// over them can be told to update.
    /// </summary>
    internal void SetRangeRowHeight(IEnumerable<CellRange4> a, double b)
    {
        IntervalList intervals = new IntervalList();
        foreach (CellRange4 item in a)
        {
            int num = ((item.Row >= 0) ? item.Row : 0);
            int num2 = ((item.Row >= 0) ? item.RowCount : 1048576);
            if (b <= 0.0)
            {
                intervals.AddRegion(item);
            }
            else
            {
                bool? flag = core.ColumnAxis.GetHiddenState(num, num2);
                if (flag.HasValue && flag.Value)
                {
                    intervals.AddRegion(item);
                }
            }
            core.SetRowHidden2(num, num2, b);
        }
        if (!intervals.IsEmpty)
        {
            core.CalculationOptions.NotifyRangesChanged(intervals, false);
        }
        if (NeedsChangeEvents)
        {
            this.RaiseChanged(new RangeEventArgs(new CellRange(this, a, ResizeUnit.Cell)));
        }
    }

    /// <summary>
    /// Only whole columns or whole rows can be hidden; a rectangle that is neither throws
    /// InvalidOperationException, after earlier rectangles have already been applied and before any
    /// notification.
    /// </summary>
    internal void SetHidden(IEnumerable<CellRange4> a, bool b)
    {
        IntervalList intervals = new IntervalList();
        foreach (CellRange4 item in a)
        {
            if (item.IsEntireColumn)
            {
                // A rectangle that is both whole rows and whole columns covers the sheet, so all
                // three hidden setters run over their full spans.
                if (item.IsEntireRow)
                {
                    core.SetRowHidden(0, 16384, b);
                    core.SetColumnHidden(0, 1048576, b);
                    core.SetHidden(0, 1048576, b);
                }
                else
                {
                    core.SetRowHidden(item.Column, item.ColumnCount, b);
                }
                intervals.AddRegion(new CellRange4(0, item.Column, 1048576, item.ColumnCount));
                continue;
            }
            if (item.IsEntireRow)
            {
                core.SetColumnHidden(item.Row, item.RowCount, b);
                core.SetHidden(item.Row, item.RowCount, b);
                intervals.AddRegion(new CellRange4(item.Row, 0, item.RowCount, 16384));
                continue;
            }
            throw new InvalidOperationException(ResourceStrings.ExceptionAxisNotEntireLine2);
        }
        // Unlike SetRangeRowHeight, the collected regions are always sent, even when empty.
        core.CalculationOptions.NotifyRangesChanged(intervals);
        if (NeedsChangeEvents)
        {
            this.RaiseChanged(new RangeEventArgs(new CellRange(this, a, ResizeUnit.Cell)));
        }
    }

    /// <summary>
    /// Only the first rectangle is examined; an empty sequence gives null. When both rows and
    /// columns are involved, null means their hidden states differ or one is unknown.
    /// </summary>
    internal bool? GetHiddenState(IEnumerable<CellRange4> a)
    {
        foreach (CellRange4 item in a)
        {
            if (item.IsEntireColumn)
            {
                if (item.IsEntireRow)
                {
                    bool? rowsHidden = core.GetRowHiddenState(0, 1048576);
                    bool? columnsHidden = core.GetColumnHiddenState(0, 16384);
                    if (rowsHidden.HasValue && columnsHidden.HasValue && rowsHidden.Value == columnsHidden.Value)
                    {
                        return rowsHidden;
                    }
                    return null;
                }
                return core.GetColumnHiddenState(item.Column, item.ColumnCount);
            }
            if (item.IsEntireRow)
            {
                return core.GetRowHiddenState(item.Row, item.RowCount);
            }
            bool? rowState = core.GetRowHiddenState(item.Row, item.RowCount);
            bool? columnState = core.GetColumnHiddenState(item.Column, item.ColumnCount);
            if (rowState.HasValue && columnState.HasValue && rowState.Value == columnState.Value)
            {
                return rowState;
            }
            return null;
        }
        return null;
    }

    public IRangeProvider Range
    {
        get
        {
            if (rangeProvider == null)
            {
                rangeProvider = new RangeProvider(this);
            }
            return rangeProvider;
        }
    }

    /// <summary>
    /// Returns core.GetRangeFormat for the ranges; the Copy, Raw and Buffer variants below go to
    /// the model's other format readers.
    /// </summary>
    public CellFormat3 GetCells(IEnumerable<CellRange4> a)
    {
        return core.GetRangeFormat(a);
    }

    public CellFormat3 GetCellsCopy(IEnumerable<CellRange4> a)
    {
        return core.GetRangeFormatBuffer(a);
    }

    public CellFormat3 GetCellsRaw(IEnumerable<CellRange4> a)
    {
        return core.GetRangeStyleBuffer(a);
    }

    internal CellFormat3 GetCellsBuffer(IEnumerable<CellRange4> a)
    {
        return core.GetCommonFormat(a);
    }

    public CellFormat3 GetCellBuffer(int a, int b)
    {
        return core.GetCellFormat(a, b);
    }

    /// <summary>
    /// EndChange, and with it the Changed event, runs only when core.Insert reports success.
    /// </summary>
    internal void InsertCells(IEnumerable<CellRange4> a, InsertShiftDirection b = InsertShiftDirection.Auto)
    {
        BeginChange();
        if (core.Insert(a, b))
        {
            EndChange();
        }
    }

    /// <summary>
    /// As with InsertCells, the event is raised only when core.Delete returns true.
    /// </summary>
    internal void DeleteCells(IEnumerable<CellRange4> a, DeleteShiftDirection b = DeleteShiftDirection.Auto)
    {
        BeginChange();
        if (core.Delete(a, b))
        {
            EndChange();
        }
    }

    /// <summary>
    /// Pastes the source rectangle into the first area of the destination range inside one
    /// calculation scope. BuildPasteTargets splits the source into pieces and gives each its
    /// destination rectangles, and each pair is copied by PasteCell.
    /// </summary>
    internal void PasteRange(CellRange4 a, IRange b, bool c, PasteType d = PasteType.Default)
    {
        using var scope = Book.WorkbookModel.CalculationEngine.CreateCalcScope(true, true);
        BeginChange();
        CellRange4 target = ((CellRange)b).AreaRanges[0];
        // Whether the destination belongs to this workbook; it is passed to PasteCell, which
        // raises Changed only when it is true.
        bool arg = Book == b.Worksheet.Workbook;
        List<Tuple<CellRange4, List<CellRange4>>> list = new List<Tuple<CellRange4, List<CellRange4>>>();
        BuildPasteTargets(a, target, list, c);
        foreach (Tuple<CellRange4, List<CellRange4>> item in list)
        {
            foreach (CellRange4 item2 in item.Item2)
            {
                PasteCell(item.Item1, item2, arg, d, (Worksheet2)b.Worksheet);
            }
        }
    }

    internal void PasteCell(CellRange4 a, CellRange4 b, bool c, PasteType d, Worksheet2 e)
    {
        using var scope = Book.WorkbookModel.CalculationEngine.CreateCalcScope(true, true);
        core.Copy(a, b, e.Core as Worksheet3, d);
        if (c)
        {
            EndChange();
        }
    }

    /// <summary>
    /// With the fourth argument true, the whole source maps once onto the destination. Otherwise
    /// the source rows and columns are combined with the hidden runs, the remaining row and column
    /// spans form a grid of pieces, and the block of those pieces is tiled over the destination
    /// when the destination is an exact multiple of the block, else placed once at its top-left.
    /// </summary>
    private void BuildPasteTargets(CellRange4 a, CellRange4 b, List<Tuple<CellRange4, List<CellRange4>>> c, bool d)
    {
        if (d)
        {
            c.Add(new Tuple<CellRange4, List<CellRange4>>(a, new List<CellRange4> { b }));
            return;
        }
        RangeSet rowSpans = new RangeSet();
        rowSpans.AddSegment(new IndexSpan
        {
            Start = a.Row,
            Length = a.RowCount
        }, true);
        RangeSet columnSpans = new RangeSet();
        columnSpans.AddSegment(new IndexSpan
        {
            Start = a.Column,
            Length = a.ColumnCount
        }, true);
        rowSpans.SymmetricExceptWith(core.ColumnAxis.HiddenRuns);
        columnSpans.SymmetricExceptWith((Core as Worksheet3).ColumnAxis2.HiddenRuns);
        List<CellRange4> list = new List<CellRange4>();
        int num = 0;
        int num2 = 0;
        foreach (IndexSpan item in rowSpans)
        {
            num += item.Length;
            foreach (IndexSpan item2 in columnSpans)
            {
                CellRange4 item3 = new CellRange4(item.Start, item2.Start, item.Length, item2.Length);
                list.Add(item3);
            }
        }
        foreach (IndexSpan item4 in columnSpans)
        {
            num2 += item4.Length;
        }
        // No rows or no columns left means nothing to paste; this also keeps list[0] below from
        // being read on an empty list.
        if (num == 0 || num2 == 0)
        {
            return;
        }
        List<CellRange4> list2 = new List<CellRange4>();
        // Example: a 3x2 block and a 6x4 destination at (10,0) give 2x2 tiles at (10,0), (10,2),
        // (13,0) and (13,2); with a 5x4 destination, 5 % 3 != 0, so one 3x2 block at (10,0).
        if (b.RowCount % num == 0 && b.ColumnCount % num2 == 0)
        {
            int num3 = b.RowCount / num;
            int num4 = b.ColumnCount / num2;
            for (int i = 0; i < num3; i++)
            {
                for (int j = 0; j < num4; j++)
                {
                    list2.Add(new CellRange4(b.Row + i * num, b.Column + j * num2, num, num2));
                }
            }
        }
        else
        {
            list2.Add(new CellRange4(b.Row, b.Column, num, num2));
        }
        // Offsets place each piece next to the previous one inside the block. A new row of pieces
        // adds the previous piece's RowCount and resets the column offset; a new piece in the same
        // row adds the previous ColumnCount. The first piece compares with itself and keeps
        // offsets of 0.
        CellRange4 previous = list[0];
        int num5 = 0;
        int num6 = 0;
        foreach (CellRange4 item5 in list)
        {
            List<CellRange4> list3 = new List<CellRange4>();
            if (previous.Row != item5.Row)
            {
                num5 += previous.RowCount;
                num6 = 0;
            }
            if (previous.Row == item5.Row && previous.Column != item5.Column)
            {
                num6 += previous.ColumnCount;
            }
            foreach (CellRange4 item6 in list2)
            {
                list3.Add(new CellRange4(item6.Row + num5, item6.Column + num6, item5.RowCount, item5.ColumnCount));
            }
            previous = item5;
            c.Add(new Tuple<CellRange4, List<CellRange4>>(item5, list3));
        }
    }

    /// <summary>
    /// Within one workbook the model pastes in one call and raises Changed only on success. Across
    /// workbooks the source maps as a single block through PasteRange, then CopyContent runs over
    /// the source rectangle with content, style, span and floating-object parts.
    /// </summary>
    internal void PasteValues(CellRange4 a, IRange b)
    {
        using var scope = Book.WorkbookModel.CalculationEngine.CreateCalcScope(true, true);
        BeginChange();
        if (Book == b.Worksheet.Workbook)
        {
            if (core.PasteRange(a, b.Row, b.Column, ((Worksheet2)b.Worksheet).Core as Worksheet3, PasteType.Default))
            {
                EndChange();
            }
            return;
        }
        PasteRange(a, b, c: true);
        CopyContent(new List<CellRange4> { a }, WorksheetUpdateParts.Content | WorksheetUpdateParts.Style | WorksheetUpdateParts.Span | WorksheetUpdateParts.FloatingObjects);
    }

    /// <summary>
    /// Without a target workbook the copy goes into this sheet's own workbook; -1 is passed as the
    /// position.
    /// </summary>
    public IWorksheet Copy(IWorkbook a = null)
    {
        return CopySheet((a == null) ? Book : ((Workbook)a), -1);
    }

    public IWorksheet CopyBefore(IWorksheet a)
    {
        return CopySheet((Workbook)a.Workbook, a.Index);
    }

    public IWorksheet CopyAfter(IWorksheet a)
    {
        return CopySheet((Workbook)a.Workbook, a.Index + 1);
    }

    /// <summary>
    /// Copies the model into the target workbook at the given position, wraps the result in a new
    /// Worksheet2 and rebuilds its form controls; calculation work runs inside one scope.
    /// </summary>
    private Worksheet2 CopySheet(Workbook a, int b)
    {
        using var scope = Book.WorkbookModel.CalculationEngine.CreateCalcScope(true, true);
        KeepShapesAlive();
        Worksheet2 worksheet = new Worksheet2(Core.CopyTo(a.WorkbookModel, b));
        worksheet.RestoreFormControls();
        return worksheet;
    }

    /// <summary>
    /// Enumerates every shape through the Shapes wrapper and passes each to GC.KeepAlive.
    /// </summary>
    private void KeepShapesAlive()
    {
        foreach (GrapeCity.Documents.Excel.Drawing.IShape shape in Shapes)
        {
            GC.KeepAlive(shape);
        }
    }

    /// <summary>
    /// Every PlaceholderShape in the copied shape list is replaced by a real form control, created
    /// through Controls from the control stored in the placeholder. CreateAt's new shape is removed
    /// from wherever it was added (searched from the end) and put back at the placeholder's slot,
    /// so shape order is kept. The original name is reused only if no control already has it.
    /// </summary>
    private void RestoreFormControls()
    {
        List<GrapeCity.Documents.Excel.Drawing.ShapeBase> shapes = ((Worksheet3)core).Shapes.ShapeList;
        for (int i = 0; i < shapes.Count; i++)
        {
            GrapeCity.Documents.Excel.Drawing.ShapeBase shape = shapes[i];
            if (!(shape is GrapeCity.Documents.Excel.Drawing.PlaceholderShape placeholder))
            {
                continue;
            }
            GrapeCity.Documents.Excel.Forms.BaseFormControl control = (GrapeCity.Documents.Excel.Forms.BaseFormControl)placeholder.Extension;
            GrapeCity.Documents.Excel.Forms.FormControlCollection forms = (GrapeCity.Documents.Excel.Forms.FormControlCollection)Controls;
            GrapeCity.Documents.Excel.Forms.BaseFormControl copy = control.CreateAt(forms, control.Left, control.Top, placeholder.Index, placeholder.Formula);
            for (int num = shapes.Count - 1; num >= 0; num--)
            {
                if ((object)shapes[num] == copy.Shape)
                {
                    shapes.RemoveAt(num);
                    break;
                }
            }
            GrapeCity.Documents.Excel.Drawing.FormControlShape createdShape = copy.Shape;
            string name = control.Name;
            if (forms[name] == null)
            {
                copy.Name = name;
            }
            shapes[i] = (GrapeCity.Documents.Excel.Drawing.ShapeBase)createdShape;
        }
    }

    /// <summary>
    /// Within the same workbook, moving sets the index to the sheet count and renumbers. To another
    /// workbook it copies there and deletes this sheet, returning the copy rather than this object.
    /// </summary>
    public IWorksheet Move(IWorkbook a = null)
    {
        if (a == null || a == Book)
        {
            Index = Book.Worksheets.Count;
            Book.WorkbookModel.UpdateSheetIndex();
            return this;
        }
        Worksheet2 result = CopySheet((Workbook)a, -1);
        Delete();
        return result;
    }

    /// <summary>
    /// Example: this sheet at 1 and the target at 4 gives index 3, because removing this sheet
    /// shifts the target down; at 5 with target 2 the index becomes 2. Equal indexes change
    /// nothing.
    /// </summary>
    public IWorksheet MoveBefore(IWorksheet a)
    {
        if (a.Workbook == Book)
        {
            int index = Index;
            int index2 = a.Index;
            if (index < index2)
            {
                Index = index2 - 1;
            }
            else if (index > index2)
            {
                Index = index2;
            }
            Book.WorkbookModel.UpdateSheetIndex();
            return this;
        }
        Worksheet2 worksheet = CopySheet((Workbook)a.Workbook, a.Index);
        Delete();
        return worksheet;
    }

    /// <summary>
    /// Example: this sheet at 1 and target at 4 gives 4; at 5 with target 2 gives 3. Other
    /// workbooks get a copy placed after the target, and this sheet is deleted.
    /// </summary>
    public IWorksheet MoveAfter(IWorksheet a)
    {
        if (a.Workbook == Book)
        {
            int index = Index;
            int index2 = a.Index;
            if (index < index2)
            {
                Index = index2;
            }
            else if (index > index2)
            {
                Index = index2 + 1;
            }
            Book.WorkbookModel.UpdateSheetIndex();
            return this;
        }
        Worksheet2 worksheet = CopySheet((Workbook)a.Workbook, a.Index + 1);
        Delete();
        return worksheet;
    }

    /// <summary>
    /// Turns each record from the model into a range on the sheet named by its Text, using its
    /// Index, Start, End and Flags as the Range indexer arguments.
    /// </summary>
    internal IReadOnlyList<IRange> GetRangesForCells(IEnumerable<CellRange4> a, bool b)
    {
        List<IRange> list = new List<IRange>();
        foreach (SpanKey item in Core.GetRangeRecords(a, b))
        {
            list.Add(Book.Worksheets[item.Text].Range[item.Index, item.Start, item.End, item.Flags]);
        }
        return list.AsReadOnly();
    }

    internal IReadOnlyList<IRange> GetRangesAround(IEnumerable<CellRange4> a, bool b)
    {
        List<IRange> list = new List<IRange>();
        foreach (SpanKey item in Core.GetRangeRecordsNoFormat(a, b))
        {
            list.Add(Book.Worksheets[item.Text].Range[item.Index, item.Start, item.End, item.Flags]);
        }
        return list.AsReadOnly();
    }

    /// <summary>
    /// Protection is turned on first; a non-empty password is then stored with UsePasswordHash set,
    /// which Unprotect checks.
    /// </summary>
    public void Protect(string a = null)
    {
        Protection = true;
        if (!string.IsNullOrEmpty(a))
        {
            core.Protection.SetPassword(a);
            core.Protection.UsePasswordHash = true;
        }
    }

    public void Unprotect(string a = null)
    {
        // With a password set (UsePasswordHash), an empty or wrong password throws. Without one, any value
        // unprotects.
        if (core.Protection.UsePasswordHash && (string.IsNullOrEmpty(a) || !core.Protection.Verify(a)))
        {
            throw new ArgumentException(ResourceStrings.ExceptionEncryptInvalidPassword2);
        }
        core.Protection.Reset();
    }

    /// <summary>
    /// If a table's range contains the active cell, that table's filter is returned. Otherwise the
    /// sheet filter wrapper is created only while the model has filter mode on; without it the
    /// cached wrapper, possibly null, is returned.
    /// </summary>
    public IAutoFilter AutoFilter
    {
        get
        {
            foreach (ITable table in Tables)
            {
                if (((CellRange)table.Range).CellRanges[0].Contains(((CellRange)ActiveCell).CellRanges[0]))
                {
                    return table.AutoFilter;
                }
            }
            if (autoFilter == null && core.AutoFilterMode)
            {
                autoFilter = new SheetAutoFilter(this);
            }
            return autoFilter;
        }
    }

    public bool AutoFilterMode
    {
        get
        {
            return core.AutoFilterMode;
        }
        // Only turning the filter off is supported; true throws NotSupportedException. The table
        // containing the active cell is switched off first, after a refresh of its model; if no
        // table contains it, the sheet-level mode is cleared.
        set
        {
            if (value)
            {
                throw new NotSupportedException(ResourceStrings.ExceptionFilterInvalidTrue2);
            }
            bool flag = false;
            foreach (ITable table in Tables)
            {
                if (((CellRange)table.Range).CellRanges[0].Contains(((CellRange)ActiveCell).CellRanges[0]))
                {
                    TableModel tableModel = ((ExcelTable)table).CoreTable;
                    Core.RefreshTable(tableModel);
                    tableModel.AutoFilter.AutoFilterMode = false;
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                core.AutoFilterMode = false;
            }
        }
    }

    public bool FilterMode => core.NamedRanges.FilterMode;

    public void ShowAllData()
    {
        core.ClearAutoFilter();
    }

    /// <summary>
    /// Range must either avoid tables or lie inside the first table found; a partial overlap throws
    /// before anything changes. The wrapper is created so HasAutoFilter becomes true.
    /// </summary>
    internal void ApplyAutoFilter(CellRange4 a, int b, IPivotFilter2 c, bool d, bool e)
    {
        if (autoFilter == null)
        {
            autoFilter = new SheetAutoFilter(this);
        }
        IList<TableModel> list = Core.Tables.FindTables(new List<CellRange4> { a });
        if (list.Count > 0 && !list[0].Range.Contains(a))
        {
            throw new InvalidOperationException(ResourceStrings.ExceptionFilterIntersectWithTable2);
        }
        BeginChange();
        core.ApplyAutoFilterField(GetRangeFromCellRange(a), b, c, d, e);
        EndChange();
    }

    internal void ApplyFilter(CellRange4 a, int b)
    {
        core.ClearAutoFilterField(a, b);
    }

    internal IPivotFilter2 CreateFilterCriteria(object a, AutoFilterOperator b, object c)
    {
        return core.NamedRanges.AutoFilter.CreateFilter(a, b, c);
    }

    internal CellRange4 GetRangeFromInts(int a, int b, int c, int d)
    {
        return core.BuildUsedRange(a, b, c, d);
    }

    internal CellRange4 GetRangeFromCellRange(CellRange4 a)
    {
        return core.BuildUsedRange(a.Row, a.Column, a.RowCount, a.ColumnCount);
    }

    internal void AddValidation(ValidationType a, ErrorStyle b, ValidationOperator2 c, object d, object e, IEnumerable<CellRange4> f)
    {
        core.Shapes2.AddRule(a, b, c, d, e, f);
    }

    internal void ModifyValidation(ValidationType a, ErrorStyle b, ValidationOperator2 c, object d, object e, IEnumerable<CellRange4> f)
    {
        core.Shapes2.SetRule(a, b, c, d, e, f);
    }

    internal void RemoveValidation(IEnumerable<CellRange4> a)
    {
        core.Shapes2.RemoveRanges(a);
    }

    internal DataValidation3 GetValidation(IEnumerable<CellRange4> a)
    {
        return core.Shapes2.FindExactRule(a);
    }

    internal DataValidation3 GetValidationInfo(IEnumerable<CellRange4> a)
    {
        return core.Shapes2.FindRuleContaining(a);
    }

    internal IList<DataValidation3> GetValidations()
    {
        return core.Shapes2.Rules;
    }

    internal void ResizeColumn(int a, int b)
    {
        core.ClearAxes(a, b);
    }

    /// <summary>
    /// The IShapeInfo members resolve colors, theme font names and theme info through the owning
    /// workbook.
    /// </summary>
    Color2 GrapeCity.Documents.Excel.Drawing.IShapeInfo.CreateHandle(ExcelColor a)
    {
        return Book.GetFontInfo(a);
    }

    string GrapeCity.Documents.Excel.Drawing.IShapeInfo.GetThemeFontName(ThemeFont a)
    {
        return Book.WorkbookModel.RenderContext.Styles.ThemeSettings.FontScheme[a, Book];
    }

    ActiveHost GrapeCity.Documents.Excel.Drawing.IShapeInfo.GetThemeInfo()
    {
        return Workbook.ExportHelper;
    }

    /// <summary>
    /// Reading Kind from a worksheet always throws InvalidOperationException.
    /// </summary>
    GrapeCity.Documents.Excel.Drawing.ShapeKind GrapeCity.Documents.Excel.Drawing.IShapeInfo.Kind => throw new InvalidOperationException();

    GrapeCity.Documents.Excel.Drawing.IExcelSheet GrapeCity.Documents.Excel.Drawing.IExcelSheet.GetSheet(string a)
    {
        return Book.Worksheets[a] as Worksheet2;
    }

    public CellFormat3[,] GetRange(int a, int b, int c, int d)
    {
        return Core.GetCellStyles(a, b, c, d);
    }

    CellFormat3 GrapeCity.Documents.Excel.Drawing.IExcelSheet.GetCell(int a, int b)
    {
        return Core.GetCellFormat(a, b);
    }

    CellFormat3[,] GrapeCity.Documents.Excel.Drawing.IExcelSheet.GetRangeValues(int a, int b, int c, int d)
    {
        return Core.GetCellFormatGrid(a, b, c, d);
    }

    public object[,] GetValues(int a, int b, int c, int d, bool e)
    {
        return Core.GetValues(a, b, c, d, e);
    }

    public object[,] GetFormulas(int a, int b, int c, int d, bool e)
    {
        return Core.GetValuesByAxis(a, b, c, d, e);
    }

    CellFormat3 GrapeCity.Documents.Excel.Drawing.IExcelSheet.GetCellsFromAddresses(IEnumerable<CellRange4> a)
    {
        return GetCells(a);
    }

    object GrapeCity.Documents.Excel.Drawing.IExcelSheet.GetValue(int a, int b, bool c)
    {
        return GetCellValueRaw(a, b, c);
    }

    public ITableBinding ResolveRange(string a, int b, int c, bool d, bool e)
    {
        return ((IFormulaValues)Core.CalculationOptions).CreateWatch(a, b, c, d, e);
    }

    public void SetRange(ITableBinding a)
    {
        Core.CalculationOptions.RemoveWatch(a);
    }

    public object GetFormulaValue(string a, int b, int c, bool? d, bool e)
    {
        return ((IFormulaValues)Core.CalculationOptions).CompileFormula(a, b, c, d, e, FormulaContext3.General, true);
    }

    public string FormatValue(object a, int b, int c, bool? d)
    {
        return ((IFormulaValues)Core.CalculationOptions).GetFormattedObjectText(a, b, c, d, FormulaFormat.General, true, false, false);
    }

    public CellReference TryParseReference(string a, TableRegion2 b, string c, string d, out int e, out int f)
    {
        return core.Workbook.CalculationEngine.Workbook3.ResolveRange(a, b, c, d, out e, out f);
    }

    public string GetDisplayText(int a, int b)
    {
        return core.GetDisplayString(a, b, 1, 1);
    }

    double GrapeCity.Documents.Excel.Drawing.IExcelSheet.GetSize(int a)
    {
        return GetRowHeight(ExportFormat.Screen, a);
    }

    public double GetColumnWidth(int a)
    {
        return GetRangeHeight(ExportFormat.Pdf, a);
    }

    GrapeCity.Documents.Excel.Drawing.IShapes GrapeCity.Documents.Excel.Drawing.IExcelSheet.Shapes => Shapes;

    public GrapeCity.Documents.Excel.Drawing.IDrawingSession Drawing => Core.DrawingObjects;

    public RangeSet GetSelection(bool a)
    {
        return Core.GetAxis(a);
    }

    /// <summary>
    /// Returns a result value, or a list of referenced ranges; a null evaluation yields an empty
    /// list.
    /// </summary>
    public object Evaluate(string a, bool b)
    {
        CalcReferenceBase result = ((IFormulaValues)core.CalculationOptions).EvaluateCell(a, 0, 0, b);
        if (result == null)
        {
            return new List<CellReference>();
        }
        if (result.RefKind != ReferenceKind2.Reference)
        {
            return result.ToObject();
        }
        return new List<CellReference>(result.Ranges);
    }

    public IPivotTables PivotTables
    {
        get
        {
            if (pivotTables == null)
            {
                pivotTables = new PivotTableCollection(this, core.DataTables);
            }
            return pivotTables;
        }
    }

    public IProtectionSettings ProtectionSettings
    {
        get
        {
            if (protectionSettings == null)
            {
                protectionSettings = new SheetProtectionSettings(core.Protection);
            }
            return protectionSettings;
        }
    }

    /// <summary>
    /// Reads AllowSelectLockedCells from the model's protection; Protect and Unprotect depend on
    /// this flag.
    /// </summary>
    public bool Protection
    {
        get
        {
            return core.Protection.AllowSelectLockedCells;
        }
        set
        {
            core.Protection.AllowSelectLockedCells = value;
            // The second flag (PasswordHashed) follows the protection flag only for worksheets, not for chart
            // sheets.
            if (Type == SheetType.Worksheet)
            {
                core.Protection.PasswordHashed = value;
            }
        }
    }

    public IPanes Panes
    {
        get
        {
            if (panes == null)
            {
                panes = new Panes(core);
            }
            return panes;
        }
    }

    /// <summary>
    /// Maps the pane corner to a pane index: BottomRight 3, BottomLeft 2, TopRight 1; no pane state
    /// or any other corner gives 0. A new Pane object is returned on each read.
    /// </summary>
    public IPane ActivePane
    {
        get
        {
            int a = 0;
            if (core.SheetView.PaneState != null)
            {
                switch (core.SheetView.PaneState.Corner)
                {
                    case PaneRegion.BottomRight:
                        {
                            a = 3;
                            break;
                        }
                    case PaneRegion.BottomLeft:
                        {
                            a = 2;
                            break;
                        }
                    case PaneRegion.TopRight:
                        {
                            a = 1;
                            break;
                        }
                }
            }
            return new Pane(core, a);
        }
    }

    public int FreezeRow => core.FreezeRow;

    public int FreezeColumn => core.FreezeColumn;

    public void FreezePanes(int a, int b)
    {
        core.FreezePanes(a, b);
    }

    public void FreezeTrailingPanes(int a, int b)
    {
        core.FreezeTrailingPanes(a, b);
    }

    public void UnfreezePanes()
    {
        core.UnfreezePanes();
    }

    public void UnfreezeTrailingPanes()
    {
        core.UnfreezeTrailingPanes();
    }

    public int SplitRow => core.SplitRow;

    public int SplitColumn => core.SplitColumn;

    public void SplitPanes(int a, int b)
    {
        core.SplitPanes(a, b);
    }

    public void UnsplitPanes()
    {
        core.UnsplitPanes();
    }

    internal bool IsLocked3(IEnumerable<CellRange4> a, bool b)
    {
        return core.AllLineFlagsSet(a, b);
    }

    internal void SetLocked(IEnumerable<CellRange4> a, bool b)
    {
        core.SetLineFlags(a, b);
    }

    /// <summary>
    /// Updates the selected parts of the rectangles. Only when every part is requested are plain
    /// and threaded comments removed; when floating objects are included, each shape is asked to
    /// delete itself if it overlaps the rectangles.
    /// </summary>
    internal void CopyContent(IEnumerable<CellRange4> a, WorksheetUpdateParts b, bool c = true)
    {
        BeginChange();
        core.UpdateRangeParts(a, b, c);
        if (b == WorksheetUpdateParts.All)
        {
            ((CommentCollection)Comments).DeleteRanges(a);
            ((CommentThreadCollection)CommentsThreaded).DeleteRanges(a);
        }
        if ((b & WorksheetUpdateParts.FloatingObjects) == WorksheetUpdateParts.FloatingObjects)
        {
            foreach (GrapeCity.Documents.Excel.Drawing.IShape shape in Shapes)
            {
                ((GrapeCity.Documents.Excel.Drawing.ShapeBase2)shape).ShapeData.DeleteIfOverlaps(a);
            }
        }
        EndChange();
    }

    /// <summary>
    /// The sort box is first narrowed to the used range of data, styles, axis, comments,
    /// hyperlinks, merges, pivots and tables within it, and each sort field is converted to its
    /// criteria before core.ShiftRange runs.
    /// </summary>
    internal void SortRange(int a, int b, int c, int d, SortOrientation e, bool f, ISortField[] g, bool h = false)
    {
        BeginChange();
        UsedRangeType types = UsedRangeType.Data | UsedRangeType.Style | UsedRangeType.Axis | UsedRangeType.Comment | UsedRangeType.Hyperlink | UsedRangeType.Merge | UsedRangeType.PivotTable | UsedRangeType.Table;
        CellRange4 range = ComputeUsedRange(new CellRange4(a, b, c, d), types);
        core.ShiftRange(range.Row, range.Column, range.RowCount, range.ColumnCount, (RowOrColumn)e, f, g.Select((ISortField field) => ((SortFieldBase)field).ToCriteria()).ToArray(), h);
        EndChange();
    }

    internal RangeMap<double> GetColumnWidths(ExportFormat a)
    {
        return core.GetRowHeights(a);
    }

    internal bool RecalcPending
    {
        get
        {
            return core.IsLocked5;
        }
        set
        {
            core.IsLocked5 = value;
        }
    }

    ICommentCollection GrapeCity.Documents.Excel.Drawing.IExcelSheet.Objects => Core.Pictures;

    INoteCollection GrapeCity.Documents.Excel.Drawing.IExcelSheet.Names2 => Core.Groups;

    IHyperlinkCollection GrapeCity.Documents.Excel.Drawing.IExcelSheet.Charts => Core.CellData2;

    IList<CellRange4> GrapeCity.Documents.Excel.Drawing.IExcelSheet.GetCellAddresses(IRange a)
    {
        return ((CellRange)a).CellRanges;
    }

    IRange GrapeCity.Documents.Excel.Drawing.IExcelSheet.GetRangeOf(IEnumerable<CellRange4> a)
    {
        return new CellRange(this, a, ResizeUnit.Cell);
    }

    IRange GrapeCity.Documents.Excel.Drawing.IExcelSheet.GetRangeOf(CellRange4 a)
    {
        return new CellRange(this, a, ResizeUnit.Cell);
    }

    IWorkbook GrapeCity.Documents.Excel.Drawing.IExcelSheet.Workbook => Book;

    public SheetType Type
    {
        get
        {
            if (!Core.IsChartSheet)
            {
                return SheetType.Worksheet;
            }
            return SheetType.Chart;
        }
    }

    public object Tag
    {
        get
        {
            return Core.Tag;
        }
        set
        {
            Core.Tag = value;
        }
    }

    public BaseCellType CellType
    {
        // Wrapper is cached after the first read; the model's type Identifier selects it: "5"
        // checkbox, "6" button, "7" combo box, "8" hyperlink, "12" checkbox list, "16" range
        // template, any other SerializedCellType.
        get
        {
            if (cellType != null)
            {
                return cellType;
            }
            if (Core.CellType == null)
            {
                return null;
            }
            switch (Core.CellType.Identifier)
            {
                case "5":
                    cellType = new CheckBoxCellType(Core.CellType);
                    break;
                case "6":
                    cellType = new ButtonCellType(Core.CellType);
                    break;
                case "7":
                    cellType = new ComboBoxCellType(Core.CellType);
                    break;
                case "8":
                    cellType = new HyperLinkCellType(Core.CellType);
                    break;
                case "12":
                    cellType = new CheckBoxListCellType(Core.CellType);
                    break;
                case "16":
                    cellType = new RangeTemplateCellType(Core.CellType);
                    break;
                default:
                    cellType = new SerializedCellType(Core.CellType);
                    break;
            }
            return cellType;
        }
        // Stores the wrapper and writes its style data to the model; a null value or a type not in
        // this list writes null.
        set
        {
            cellType = value;
            ColumnSpec spec = null;
            if (cellType is CheckBoxCellType)
            {
                spec = ((CheckBoxCellType)cellType).StyleData;
            }
            else if (cellType is ButtonCellType)
            {
                spec = ((ButtonCellType)cellType).StyleData;
            }
            else if (cellType is HyperLinkCellType)
            {
                spec = ((HyperLinkCellType)cellType).StyleData;
            }
            else if (cellType is ComboBoxCellType)
            {
                spec = ((ComboBoxCellType)cellType).StyleData;
            }
            else if (cellType is SerializedCellType)
            {
                spec = ((SerializedCellType)cellType).StyleData;
            }
            else if (cellType is RangeTemplateCellType)
            {
                spec = ((RangeTemplateCellType)cellType).TemplateStyle;
            }
            else if (cellType is CheckBoxListCellType)
            {
                spec = ((CheckBoxListCellType)cellType).Style;
            }
            Core.CellType = spec;
        }
    }

    public bool IsLocked => false;

    public object DataSource
    {
        get
        {
            return Core.DataSource;
        }
        // A JObject is turned into compact JSON text inside a JsonDataSource, then any
        // IDataProvider is replaced by its GetData result, in that order, before the value reaches
        // the model.
        set
        {
            if (value is JObject)
            {
                value = new JsonDataSource(((JToken)(value as JObject)).ToString(Formatting.None));
            }
            if (value is IDataProvider)
            {
                value = (value as IDataProvider).GetData();
            }
            Core.DataSource = value;
        }
    }

    public bool AutoGenerateColumns
    {
        get
        {
            return Core.AutoGenerateColumns;
        }
        set
        {
            Core.AutoGenerateColumns = value;
        }
    }

    public IOutlineColumn OutlineColumn
    {
        get
        {
            if (outlineColumn == null)
            {
                outlineColumn = new OutlineColumnOptions(this);
            }
            return outlineColumn;
        }
    }

    public int FreezeTrailingRow => core.FreezeTrailingRow;

    public int FreezeTrailingColumn => core.FreezeTrailingColumn;

    public Color FrozenLineColor
    {
        get
        {
            return core.FrozenLineColor;
        }
        set
        {
            core.FrozenLineColor = value;
        }
    }

    /// <summary>
    /// Built on first use over the model's Events container; RestoreFormControls depends on it when
    /// copying sheets.
    /// </summary>
    public IControlCollection Controls
    {
        get
        {
            if (controls == null)
            {
                IShapeContainer container = ((Worksheet3)Core).Events;
                controls = new GrapeCity.Documents.Excel.Forms.FormControlCollection(this, container);
            }
            return controls;
        }
    }

    /// <summary>
    /// Setting this on a worksheet always throws InvalidOperationException.
    /// </summary>
    public bool IsHidden
    {
        set
        {
            throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Clears Selection2 on every sheet of the workbook before an edit; EndChange reads this
    /// sheet's Selection2.Bounds after the model call as the changed area.
    /// </summary>
    private void BeginChange()
    {
        foreach (IWorksheet worksheet in Book.Worksheets)
        {
            ((Worksheet2)worksheet).Core.Selection2 = null;
        }
        KeepShapesAlive();
    }

    /// <summary>
    /// Raises Changed over the bounds the model recorded during the edit, only when a listener
    /// exists.
    /// </summary>
    private void EndChange()
    {
        if (NeedsChangeEvents)
        {
            this.RaiseChanged(new RangeEventArgs(new CellRange(this, Core.Selection2.Bounds, ResizeUnit.Cell)));
        }
    }

    /// <summary>
    /// The sheet is added to or removed from the selected sheet names; only selecting also makes it
    /// active.
    /// </summary>
    public void Select(bool a = true)
    {
        Book.SetSelectedSheetNames(a, new string[] { Name });
        if (a)
        {
            Book.ActiveSheet = this;
        }
    }

    public int ConvertToUnit(double a, ExportFormat b, out double c)
    {
        return core.FindRowAtOffset(a, b, out c);
    }

    public int ConvertFromUnit(double a, ExportFormat b, out double c)
    {
        return core.FindColumnAtOffset(a, b, out c);
    }

    public double GetSize(int a, int b)
    {
        return core.GetRowsHeight(ExportFormat.Screen, a, b, false);
    }

    public double GetDistance(int a, int b)
    {
        return core.SumRowHeights(a, b, false);
    }

    public IRange GetUsedRange(UsedRangeType a = UsedRangeType.All)
    {
        CellRange4 range = ComputeUsedRange(null, a);
        if (!range.IsEmpty)
        {
            return new CellRange(this, range, ResizeUnit.Cell);
        }
        return null;
    }

    /// <summary>
    /// Builds the used extent from the model. If only columns are used, rows fall back to row 0
    /// with count 1, and likewise for columns. Example: FirstRow 2, EndRow 5, FirstColumn 1,
    /// EndColumn 4 give Row 2, RowCount 3, Column 1, ColumnCount 3; nothing used leaves
    /// CellRange4.Empty.
    /// </summary>
    internal CellRange4 ComputeUsedRange(CellRange4? a, UsedRangeType b = UsedRangeType.All, UsedRangeOptions c = UsedRangeOptions.Default)
    {
        CellRange4 result = CellRange4.Empty;
        int num = int.MaxValue;
        int num2 = int.MinValue;
        int num3 = int.MaxValue;
        int num4 = int.MinValue;
        CellRange4 usedRange = core.GetUsedRange(b, a, c);
        if (usedRange.RowCount > 0)
        {
            num = Math.Min(num, usedRange.FirstRow);
            num2 = Math.Max(num2, usedRange.EndRow);
        }
        if (usedRange.ColumnCount > 0)
        {
            num3 = Math.Min(num3, usedRange.FirstColumn);
            num4 = Math.Max(num4, usedRange.EndColumn);
        }
        if (num == int.MaxValue && num2 == int.MinValue && num3 != int.MaxValue && num4 != int.MinValue)
        {
            result.Row = 0;
            result.RowCount = 1;
        }
        else if (num != int.MaxValue && num2 != int.MinValue)
        {
            result.Row = num;
            result.RowCount = num2 - num;
        }
        if (num3 == int.MaxValue && num4 == int.MinValue && num != int.MaxValue && num2 != int.MinValue)
        {
            result.Column = 0;
            result.ColumnCount = 1;
        }
        else if (num3 != int.MaxValue && num4 != int.MinValue)
        {
            result.Column = num3;
            result.ColumnCount = num4 - num3;
        }
        return result;
    }

    /// <summary>
    /// Headers and footers come from the first-page set only when that option is on and the first
    /// page is asked for, from the even-page set likewise, and otherwise from the default ones.
    /// Paper sizes are scaled by 72 and swapped in landscape: 8.5 by 11 becomes 792 wide and 612
    /// high.
    /// </summary>
    public PageSettings BuildPageSettings(PageType a)
    {
        PageSettings pageSettings = new PageSettings();
        IPageSetup pageSetup = PageSetup;
        if (pageSetup.DifferentFirstPageHeaderFooter && a == PageType.FirstPage)
        {
            pageSettings.CenterFooter = pageSetup.FirstPage.CenterFooter.Text;
            pageSettings.LeftFooter = pageSetup.FirstPage.LeftFooter.Text;
            pageSettings.RightFooter = pageSetup.FirstPage.RightFooter.Text;
            pageSettings.CenterFooterPicture = pageSetup.FirstPage.CenterFooter.Picture;
            pageSettings.LeftFooterPicture = pageSetup.FirstPage.LeftFooter.Picture;
            pageSettings.RightFooterPicture = pageSetup.FirstPage.RightFooter.Picture;
            pageSettings.CenterHeader = pageSetup.FirstPage.CenterHeader.Text;
            pageSettings.LeftHeader = pageSetup.FirstPage.LeftHeader.Text;
            pageSettings.RightHeader = pageSetup.FirstPage.RightHeader.Text;
            pageSettings.CenterHeaderPicture = pageSetup.FirstPage.CenterHeader.Picture;
            pageSettings.LeftHeaderPicture = pageSetup.FirstPage.LeftHeader.Picture;
            pageSettings.RightHeaderPicture = pageSetup.FirstPage.RightHeader.Picture;
        }
        else if (pageSetup.OddAndEvenPagesHeaderFooter && a == PageType.EvenPage)
        {
            pageSettings.CenterFooter = pageSetup.EvenPage.CenterFooter.Text;
            pageSettings.LeftFooter = pageSetup.EvenPage.LeftFooter.Text;
            pageSettings.RightFooter = pageSetup.EvenPage.RightFooter.Text;
            pageSettings.CenterFooterPicture = pageSetup.EvenPage.CenterFooter.Picture;
            pageSettings.LeftFooterPicture = pageSetup.EvenPage.LeftFooter.Picture;
            pageSettings.RightFooterPicture = pageSetup.EvenPage.RightFooter.Picture;
            pageSettings.CenterHeader = pageSetup.EvenPage.CenterHeader.Text;
            pageSettings.LeftHeader = pageSetup.EvenPage.LeftHeader.Text;
            pageSettings.RightHeader = pageSetup.EvenPage.RightHeader.Text;
            pageSettings.CenterHeaderPicture = pageSetup.EvenPage.CenterHeader.Picture;
            pageSettings.LeftHeaderPicture = pageSetup.EvenPage.LeftHeader.Picture;
            pageSettings.RightHeaderPicture = pageSetup.EvenPage.RightHeader.Picture;
        }
        else
        {
            pageSettings.CenterFooter = pageSetup.CenterFooter;
            pageSettings.LeftFooter = pageSetup.LeftFooter;
            pageSettings.RightFooter = pageSetup.RightFooter;
            pageSettings.CenterFooterPicture = pageSetup.CenterFooterPicture;
            pageSettings.LeftFooterPicture = pageSetup.LeftFooterPicture;
            pageSettings.RightFooterPicture = pageSetup.RightFooterPicture;
            pageSettings.CenterHeader = pageSetup.CenterHeader;
            pageSettings.LeftHeader = pageSetup.LeftHeader;
            pageSettings.RightHeader = pageSetup.RightHeader;
            pageSettings.CenterHeaderPicture = pageSetup.CenterHeaderPicture;
            pageSettings.LeftHeaderPicture = pageSetup.LeftHeaderPicture;
            pageSettings.RightHeaderPicture = pageSetup.RightHeaderPicture;
        }
        pageSettings.ScaleWithDocHeaderFooter = pageSetup.ScaleWithDocHeaderFooter;
        pageSettings.BlackAndWhite = pageSetup.BlackAndWhite;
        pageSettings.Draft = pageSetup.Draft;
        pageSettings.PrintGridlines = pageSetup.PrintGridlines;
        pageSettings.PrintErrors = pageSetup.PrintErrors;
        pageSettings.AlignMarginsHeaderFooter = pageSetup.AlignMarginsHeaderFooter;
        pageSettings.CenterHorizontally = pageSetup.CenterHorizontally;
        pageSettings.CenterVertically = pageSetup.CenterVertically;
        pageSettings.LeftMargin = pageSetup.LeftMargin;
        pageSettings.TopMargin = pageSetup.TopMargin;
        pageSettings.RightMargin = pageSetup.RightMargin;
        pageSettings.BottomMargin = pageSetup.BottomMargin;
        pageSettings.HeaderMargin = pageSetup.HeaderMargin;
        pageSettings.FooterMargin = pageSetup.FooterMargin;
        if (pageSetup.Orientation == PageOrientation.Landscape)
        {
            pageSettings.PaperWidth = pageSetup.PaperHeight * 72.0;
            pageSettings.PaperHeight = pageSetup.PaperWidth * 72.0;
        }
        else
        {
            pageSettings.PaperWidth = pageSetup.PaperWidth * 72.0;
            pageSettings.PaperHeight = pageSetup.PaperHeight * 72.0;
        }
        return pageSettings;
    }

    public void ToImage(string a)
    {
        ToImage(a, null);
    }

    public void ToImage(string a, ImageSaveOptions b)
    {
        SaveImage(a, null, b);
    }

    /// <summary>
    /// Without a PdfExporter nothing happens and no file is created; EMF and WMF, taken from the
    /// extension, are rejected before the file is opened.
    /// </summary>
    public void SaveImage(string a, CellRange b, ImageSaveOptions c)
    {
        if (Workbook.PdfExporter != null)
        {
            GrapeCity.Documents.Excel.Drawing.ImageType imageType = GetImageTypeFromPath(a);
            if (imageType == GrapeCity.Documents.Excel.Drawing.ImageType.EMF || imageType == GrapeCity.Documents.Excel.Drawing.ImageType.WMF)
            {
                throw new ArgumentException(ResourceStrings.ExceptionUnsupportedImageType2);
            }
            using (Stream stream = File.Create(a))
            {
                WriteImage(stream, imageType, b, c);
            }
        }
    }

    public void ToImage(Stream a, GrapeCity.Documents.Excel.Drawing.ImageType b, ImageSaveOptions c)
    {
        WriteImage(a, b, null, c);
    }

    /// <summary>
    /// Compares the text after the last dot, ignoring case; with no dot the whole string is
    /// compared. Unknown extensions fall back to PNG. Example: "chart.SVG" gives SVG.
    /// </summary>
    public GrapeCity.Documents.Excel.Drawing.ImageType GetImageTypeFromPath(string a)
    {
        string value = a.Substring(a.LastIndexOf(".", StringComparison.Ordinal) + 1);
        if (string.Equals(value, "png", StringComparison.OrdinalIgnoreCase))
        {
            return GrapeCity.Documents.Excel.Drawing.ImageType.PNG;
        }
        if (string.Equals(value, "jpg", StringComparison.OrdinalIgnoreCase))
        {
            return GrapeCity.Documents.Excel.Drawing.ImageType.JPG;
        }
        if (string.Equals(value, "jpeg", StringComparison.OrdinalIgnoreCase))
        {
            return GrapeCity.Documents.Excel.Drawing.ImageType.JPEG;
        }
        if (string.Equals(value, "gif", StringComparison.OrdinalIgnoreCase))
        {
            return GrapeCity.Documents.Excel.Drawing.ImageType.GIF;
        }
        if (string.Equals(value, "emf", StringComparison.OrdinalIgnoreCase))
        {
            return GrapeCity.Documents.Excel.Drawing.ImageType.EMF;
        }
        if (string.Equals(value, "wmf", StringComparison.OrdinalIgnoreCase))
        {
            return GrapeCity.Documents.Excel.Drawing.ImageType.WMF;
        }
        if (string.Equals(value, "svg", StringComparison.OrdinalIgnoreCase))
        {
            return GrapeCity.Documents.Excel.Drawing.ImageType.SVG;
        }
        return GrapeCity.Documents.Excel.Drawing.ImageType.PNG;
    }

    public void ToImage(Stream a, GrapeCity.Documents.Excel.Drawing.ImageType b)
    {
        WriteImage(a, b, null, null);
    }

    /// <summary>
    /// The type check comes before the exporter check, so EMF or WMF throws even when no exporter
    /// is registered.
    /// </summary>
    public void WriteImage(Stream a, GrapeCity.Documents.Excel.Drawing.ImageType b, CellRange c, ImageSaveOptions d)
    {
        if (b == GrapeCity.Documents.Excel.Drawing.ImageType.EMF || b == GrapeCity.Documents.Excel.Drawing.ImageType.WMF)
        {
            throw new ArgumentException(ResourceStrings.ExceptionUnsupportedImageType2);
        }
        if (Workbook.PdfExporter != null)
        {
            Workbook.PdfExporter.SaveRangeAsImage(a, this, b, c, false, true, d);
        }
    }

    public void ToImage(string a, object b, object c)
    {
        if (Workbook.PdfExporter != null)
        {
            GrapeCity.Documents.Excel.Drawing.ImageType imageType = GetImageTypeFromPath(a);
            if (imageType == GrapeCity.Documents.Excel.Drawing.ImageType.EMF || imageType == GrapeCity.Documents.Excel.Drawing.ImageType.WMF)
            {
                throw new ArgumentException(ResourceStrings.ExceptionUnsupportedImageType2);
            }
            using (Stream stream = File.Create(a))
            {
                ToImage(stream, imageType, b, c);
            }
        }
    }

    /// <summary>
    /// Second argument is cast to the image type and the third is used as the shape to render; its
    /// options come from the fourth.
    /// </summary>
    public void ToImage(Stream a, object b, object c, object d)
    {
        GrapeCity.Documents.Excel.Drawing.ImageType imageType = (GrapeCity.Documents.Excel.Drawing.ImageType)b;
        if (imageType == GrapeCity.Documents.Excel.Drawing.ImageType.EMF || imageType == GrapeCity.Documents.Excel.Drawing.ImageType.WMF)
        {
            throw new ArgumentException(ResourceStrings.ExceptionUnsupportedImageType2);
        }
        if (Workbook.PdfExporter != null)
        {
            Workbook.PdfExporter.SaveShapeAsImage(a, c as GrapeCity.Documents.Excel.Drawing.ShapeBase, imageType, d as ImageSaveOptions);
        }
    }

    public void SaveRangeToImage(Stream a, string b, CellRange4 c, bool d)
    {
        if (Workbook.PdfExporter != null)
        {
            Workbook.PdfExporter.SaveRangeAsImage(a, this, GrapeCity.Documents.Excel.Drawing.ImageType.PNG, new CellRange(Book.Worksheets[b] as Worksheet2, c, ResizeUnit.Cell), d, false, null);
        }
    }

    /// <summary>
    /// UTF-8 output is written without a byte order mark; other encodings are used as given.
    /// AutoFlush pushes the text to the stream on Write. Nothing is written when no HtmlExporter is
    /// set.
    /// </summary>
    public void WriteHtml(Stream a, string b, Dictionary<string, GrapeCity.Documents.Excel.Drawing.ShapeBase> c, HtmlSaveOptions d)
    {
        if (Workbook.HtmlExporter == null)
        {
            return;
        }
        StreamWriter streamWriter = null;
        streamWriter = ((d.Encoding != Encoding.UTF8) ? new StreamWriter(a, d.Encoding) : new StreamWriter(a, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false)));
        streamWriter.AutoFlush = true;
        string value = Workbook.HtmlExporter.FormatShapeText(Core as Worksheet3, b, c, d.Options);
        streamWriter.Write(value);
    }

    public string ToJson(SerializationOptions a = null)
    {
        JsonStreamWriter2 writer = new StringJsonWriter();
        IWorksheet2 sheet = Core;
        SheetSerializer2 serializer = new SheetSerializer2();
        ApplySerializationOptions(a, serializer);
        serializer.WriteSheet((Worksheet3)sheet, writer);
        return writer.ToString();
    }

    public void ToJson(Stream a, SerializationOptions b = null)
    {
        JsonStreamWriter2 json = JsonWriterFactory.Create(a);
        IWorksheet2 sheet = Core;
        SheetSerializer2 serializer = new SheetSerializer2();
        ApplySerializationOptions(b, serializer);
        serializer.WriteSheet((Worksheet3)sheet, json);
    }

    /// <summary>
    /// Options are cloned before ClipToBounds is forced on, so the caller's settings stay
    /// unchanged; without options a fresh RenderOptions with only that flag is used.
    /// </summary>
    private static void ApplySerializationOptions(SerializationOptions a, SheetSerializer2 b)
    {
        if (a != null)
        {
            RenderOptions options = a.CoreOptions.Clone();
            options.ClipToBounds = true;
            b.ExportState = options;
        }
        else
        {
            b.ExportState = new RenderOptions
            {
                ClipToBounds = true
            };
        }
    }

    /// <summary>
    /// Loads the JSON into a temporary workbook as its only sheet, wrapped under "jsonSheet", with
    /// calculation off and recalculation deferred. This sheet's content is cleared, the loaded
    /// model is copied in just after this one and the old model removed, so the new one lands at
    /// the same index; core is then repointed and the wrappers are reset.
    /// </summary>
    public void FromJson(string a, DeserializationOptions b = null)
    {
        Workbook workbook = new Workbook(new DefaultViewProvider());
        workbook.AllowDynamicArray = Book.AllowDynamicArray;
        string json = "{\"sheets\":{\"jsonSheet\":" + a + "}}";
        workbook.EnableCalculation = false;
        // The caller's DoNotRecalculateAfterLoad is kept aside; the temporary load always skips
        // recalculation and is only marked dirty at the end when the caller did not opt out.
        bool doNotRecalculateAfterLoad = b != null && b.DoNotRecalculateAfterLoad;
        DeserializationOptions deserializationOptions = new DeserializationOptions();
        deserializationOptions.DoNotRecalculateAfterLoad = true;
        if (b != null)
        {
            deserializationOptions.IgnoreFormula = b.IgnoreFormula;
            deserializationOptions.IgnoreStyle = b.IgnoreStyle;
        }
        workbook.FromJson(json, deserializationOptions);
        RelinkPivotCaches(workbook.WorkbookModel);
        Worksheet2 worksheet = (Worksheet2)workbook.Worksheets[0];
        string name = Name;
        string name2 = worksheet.Name;
        CellRange usedRange = (CellRange)GetUsedRange();
        if (usedRange != null)
        {
            CopyContent(usedRange.AreaRanges, WorksheetUpdateParts.All, c: false);
        }
        AddNormalStyle(workbook);
        bool num = IsActiveSheet;
        IWorkbook2 model = Book.WorkbookModel;
        int index = Index;
        // The copy goes in at index + 1 so that removing the model at index afterwards leaves it
        // in the original position; Loader must be set again for the new model.
        core = worksheet.Core.CopyTo(model, index + 1, false);
        core.Loader = this;
        model.CalculationEngine.Workbook.ClearCache();
        model.Worksheets.RemoveAt(index);
        // Only when this is the first sheet does the loaded workbook's theme replace this
        // workbook's theme.
        if (index == 0)
        {
            model.RenderContext.Styles.ThemeSettings = workbook.WorkbookModel.RenderContext.Styles.ThemeSettings;
        }
        if (num)
        {
            model.ActiveSheet = core;
        }
        else
        {
            model.UpdateSheetIndex();
        }
        // When the loaded name equals the current name, core.RenameSheet is called with the old name and
        // the loaded name. Otherwise the loaded name is assigned through the Name setter.
        if (name2.Equals(Name))
        {
            core.RenameSheet(name, name2);
        }
        else
        {
            Name = name2;
        }
        Book.RaiseUpdated();
        ResetCachedObjects();
        if (!doNotRecalculateAfterLoad)
        {
            Book.Dirty();
        }
    }

    /// <summary>
    /// The stream is rewound to 0 before reading, so it must be seekable; the text is read as
    /// UTF-8.
    /// </summary>
    public void FromJson(Stream a, DeserializationOptions b = null)
    {
        a.Position = 0L;
        using StreamReader streamReader = new StreamReader(a, Encoding.UTF8);
        string text = streamReader.ReadToEnd();
        FromJson(text, b);
    }

    /// <summary>
    /// When the loaded style sheet's LastColumn is above 0, a "Normal" named style is registered
    /// from its first cell format record, with number format 0.
    /// </summary>
    private void AddNormalStyle(Workbook a)
    {
        ISheetCore styles = a.WorkbookModel.RenderContext.Layout;
        if (styles.LastColumn <= 0)
        {
            return;
        }
        CellStyleKey cellStyle = styles.CellXfs[0];
        FormatRecord record = new FormatRecord();
        record.Name = "Normal";
        record.NumberFormatId = 0;
        record.Format = cellStyle.ToCellRecord(styles as StyleSheet);
        styles.NamedStyleMap["Normal"] = record;
    }

    /// <summary>
    /// Each pivot table in the loaded workbook that has no cache definition gets this workbook's
    /// tracked cache whose Position equals its CachedIndex.
    /// </summary>
    private void RelinkPivotCaches(IWorkbook2 a)
    {
        foreach (PivotCache2 cache in Book.WorkbookModel.ObjectHelper.TrackedRanges)
        {
            int position = cache.Position;
            foreach (IWorksheet2 worksheet in a.Worksheets)
            {
                foreach (PivotTable2 item in worksheet.DataTables.Tables)
                {
                    if (item.CacheDefinition == null && position == item.CachedIndex)
                    {
                        item.CacheDefinition = cache;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The print writer is taken from the application services and disposed after printing; null
    /// options become PrintOutOptions.Default.
    /// </summary>
    public void PrintOut(PrintOutOptions a = null)
    {
        IExcelServices services = ApplicationContext.Services;
        using IPrintWriter printWriter = (IPrintWriter)services.Styles;
        printWriter.PrintToPdf(Book, (IWorkbookExporter)services.PartSource, GetPrintOptions(a), Index);
    }

    /// <summary>
    /// Scans formula runs in every column for values of type BarcodeOptions2 and places a picture
    /// of each over its merge area, inset by one unit on each side. Example: bounds at (10,5) sized
    /// 100x20 give a picture at (11,6) sized 98x18, named from the sheet name, the column name, the
    /// 1-based row and "_Barcode".
    /// </summary>
    public void AddBarcodes(GrapeCity.Documents.Excel.Drawing.ImageType a)
    {
        List<CellRange4> list = new List<CellRange4>();
        foreach (CellRunStore item in Core.CellData.Columns)
        {
            for (int i = 0; i < item.RunCount; i++)
            {
                RangeShift run = item.Runs[i];
                if (run.Target != ValueTypeFlags.Formula)
                {
                    continue;
                }
                for (int j = run.OldStart; j < run.OldEnd; j++)
                {
                    object value = item.GetValue(j);
                    if (!(value is BarcodeOptions2))
                    {
                        continue;
                    }
                    int column = item.Index;
                    int num = j;
                    CellRange4 range = Core.GetMergeRange(new CellRange4(num, column, 1, 1));
                    RectangleF bounds = Core.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
                    bounds.Offset(1f, 1f);
                    bounds.Size = new SizeF(bounds.Width - 2f, bounds.Height - 2f);
                    MemoryStream memoryStream = new MemoryStream();
                    try
                    {
                        Workbook.PdfExporter.SaveImageWithSize(memoryStream, a, value, this, bounds.Width, bounds.Height);
                        GrapeCity.Documents.Excel.Drawing.IShape picture = Shapes.AddPicture(Name + "_" + CellAddressing.ToColumnName(column) + (num + 1) + "_Barcode", memoryStream, a, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
                        picture.Placement = GrapeCity.Documents.Excel.Placement.MoveAndSize;
                        // A failure while rendering or adding a picture is swallowed, and that
                        // cell is then left out of the content update at the end.
                        list.Add(range);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        Core.UpdateRangeParts(list, WorksheetUpdateParts.Content, true);
    }

    private static PrintOutOptions GetPrintOptions(PrintOutOptions a)
    {
        if (a == null)
        {
            a = PrintOutOptions.Default;
        }
        return a;
    }

    /// <summary>
    /// Drops the lazily built wrappers so they are rebuilt over the new core, then clears the
    /// workbook's calculation state and sheet caches.
    /// </summary>
    private void ResetCachedObjects()
    {
        names = null;
        outline = null;
        autoFilter = null;
        hyperlinks = null;
        comments = null;
        commentsThreaded = null;
        pivotTables = null;
        tables = null;
        sort = null;
        sheetView = null;
        protectionSettings = null;
        pageSetup = null;
        panes = null;
        hPageBreaks = null;
        vPageBreaks = null;
        IWorkbook2 model = Book.WorkbookModel;
        model.ClearCalcState();
        model.ClearSheets();
    }

    public object GetRenderData()
    {
        return Workbook.PdfExporter.GetPrintPreviewModel(this);
    }

    /// <summary>
    /// Reads a shape's JSON back into an existing shape, choosing the reader by shape type: auto
    /// shapes and groups share one reader, charts also resolve their anchor against this sheet, and
    /// pictures without a picture reference are rebuilt through PictureConverter. Form controls
    /// throw NotSupportedException.
    /// </summary>
    public void FromJson(GrapeCity.Documents.Excel.Drawing.ShapeBase a, string b)
    {
        using MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(b));
        Newtonsoft.Json.JsonTextReader jReader = new Newtonsoft.Json.JsonTextReader(new StreamReader(stream));
        PropertyBag2 properties = new PropertyBag2();
        switch (a.Type)
        {
            case GrapeCity.Documents.Excel.Drawing.ShapeType.AutoShape:
            case GrapeCity.Documents.Excel.Drawing.ShapeType.Group:
                {
                    AnchoredShape shapeModel = ShapeJsonConverter.ReadShape(jReader, properties);
                    a.Apply(shapeModel, Book);
                    break;
                }
            case GrapeCity.Documents.Excel.Drawing.ShapeType.Chart:
                {
                    AnchoredShape chartModel = UserShapeWriter.ReadAnchorFromJson(b, properties);
                    properties.Properties.Add(new Tuple<string, object>("sheet", Core as Worksheet3));
                    WorkbookJsonSerializer.ApplyShapeAnchor(properties, true);
                    a.Apply(chartModel, Book);
                    break;
                }
            case GrapeCity.Documents.Excel.Drawing.ShapeType.Picture:
                {
                    if (a.HasPictureReference)
                    {
                        AnchoredShape pictureShape = ShapeJsonConverter.ReadShape(jReader, properties);
                        a.Apply(pictureShape, Book);
                        break;
                    }
                    Dictionary<string, object> values = new Dictionary<string, object>();
                    StyleWriter.ReadObjectProperties(values, jReader);
                    PictureModel pictureModel = PictureConverter.CreatePictureModel(Core as Worksheet3, values);
                    RangeMap<double> width = new RangeMap<double>();
                    RangeMap<double> height = new RangeMap<double>();
                    StyleWriter.ApplyChartSizes(Core as Worksheet3, width, height);
                    PictureConverter.AddPicture(Book.WorkbookModel as WorkbookDocument, width, height, pictureModel, a);
                    break;
                }
            case GrapeCity.Documents.Excel.Drawing.ShapeType.FormControl:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Mirrors FromJson for shapes: one writer per shape type, with form controls rejected; other
    /// types produce whatever the empty writer holds.
    /// </summary>
    public string ToJson(GrapeCity.Documents.Excel.Drawing.ShapeBase a)
    {
        JsonStreamWriter2 writer = JsonWriterFactory.CreateString();
        switch (a.Type)
        {
            case GrapeCity.Documents.Excel.Drawing.ShapeType.AutoShape:
            case GrapeCity.Documents.Excel.Drawing.ShapeType.Group:
                ShapeJsonConverter.WriteShape(a, writer);
                break;
            case GrapeCity.Documents.Excel.Drawing.ShapeType.Chart:
                UserShapeWriter.WriteChartShape(a, writer, null, null);
                break;
            case GrapeCity.Documents.Excel.Drawing.ShapeType.Picture:
                if (a.HasPictureReference)
                {
                    ShapeJsonConverter.WriteShape(a, writer);
                }
                else
                {
                    PictureConverter.WritePicture(a as GrapeCity.Documents.Excel.Drawing.PictureShape, writer, null, null);
                }
                break;
            case GrapeCity.Documents.Excel.Drawing.ShapeType.FormControl:
                throw new NotSupportedException();
        }
        return writer.ToString();
    }

    /// <summary>
    /// Both MeasureImage overloads return the image size from the PdfExporter.
    /// </summary>
    public Tuple<double, double> MeasureImage(string a)
    {
        return Workbook.PdfExporter.GetImageSizeFromFile(a);
    }

    public Tuple<double, double> MeasureImage(Stream a)
    {
        return Workbook.PdfExporter.GetImageSizeFromStream(a);
    }
}
