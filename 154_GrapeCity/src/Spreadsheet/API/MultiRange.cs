/*
 * Represents a selection made of several rectangular areas on one worksheet, kept as an array of
 * Range objects, and answers the IRange, IAreas and IValidation contracts over that array. Most
 * setters and actions loop over the areas in array order and forward the call to each Range.
 * Getters do one of three things: take the first area's value, combine all areas (minimum or
 * maximum bounds, an AND of flags, a sum of counts), or return a fixed default. The base Range is
 * built from the first area's bounds, so any inherited code that reads those base fields sees only
 * that area unless a member here overrides it. Selection, UI refresh, validation and delete paths
 * first turn the areas into Reference values, through GetAccessibleRangeRef or the Row/Column
 * properties, and then drive the worksheet view, the UI manager or row and column removal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;

using Codes = System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Spreadsheet.API
{
    internal sealed class MultiRange : Range, IRange, IAreas, IValidation
    {
        #region fields

        /// <summary>
        /// The areas in the order given. Index 0 supplies the base bounds and the value for many
        /// single-area getters, and the last area supplies the active cell in Select. Many members
        /// index [0] directly, so those members need at least one area.
        /// </summary>
        internal Range[] _ranges;

        #endregion

        #region constructors

        /// <summary>
        /// Stores the caller's array itself rather than a copy, so later changes to that array show
        /// through here. The base call reads ranges[0], so the array must not be empty. The base
        /// rectangle is the first area, not the union of all areas.
        /// </summary>
        public MultiRange(Worksheet worksheet, Range[] ranges)
            : base(worksheet, ranges[0].Row, ranges[0].Column, ranges[0].Row2, ranges[0].Column2, true)
        {
            _ranges = ranges;
        }

        /// <summary>
        /// Builds the areas from references shifted by (row, column). Each reference is offset,
        /// checked against the sheet size and wrapped in a new Range. An area that lands outside
        /// the sheet sets IsInvalid for the whole object but is still kept. The base bounds come
        /// from references[0] as passed in, because the base call runs before the loop applies any
        /// offset.
        /// </summary>
        public MultiRange(Worksheet worksheet, Reference[] references, int row, int column)
            : base(worksheet, references[0].Row, references[0].Column, references[0].Row2, references[0].Column2, true)
        {
            // Sheet limits are read once. The checks below use >= because a valid index must be
            // below these counts.
            int columnCount = worksheet._columnCount;
            int rowCount = worksheet._rowCount;
            int count = references.Length;
            Range[] ranges = new Range[count];

            for (int i = 0; i < count; i++)
            {
                Reference reference = references[i];
                // The shift is applied before the bounds checks, so each check sees the final
                // position of the area.
                reference.Offset(row, column);

                // A negative Row marks a whole-column reference, so only its column edges are
                // checked. For example, on a sheet of 100 columns, Column2 = 100 fails the check
                // and Column2 = 99 passes.
                if (reference.Row < 0)
                {
                    if (reference.Column >= columnCount || reference.Column2 >= columnCount)
                        this.IsInvalid = true;
                }
                else if (reference.Column < 0)
                {
                    // A negative Column marks a whole-row reference, so only its row edges are
                    // checked.
                    if (reference.Row >= rowCount || reference.Row2 >= rowCount)
                        this.IsInvalid = true;
                }
                else
                {
                    // An ordinary block of cells, so all four edges must lie inside the sheet.
                    if (reference.Column >= columnCount || reference.Column2 >= columnCount || reference.Row >= rowCount || reference.Row2 >= rowCount)
                        this.IsInvalid = true;
                }

                // Out-of-range areas are still wrapped, which keeps the area count equal to
                // references.Length.
                ranges[i] = new Range(worksheet, reference);
            }

            _ranges = ranges;
        }

        #endregion

        #region methods

        #region explicit methods

        /// <summary>
        /// Pastes into each area in turn with the same options. There is no combined paste over all
        /// areas.
        /// </summary>
        void IRange.PasteSpecial(PasteType paste, PasteSpecialOperation operation, bool skipBlanks, bool transpose)
        {
            foreach (Range range in _ranges)
                range.PasteSpecial(paste, operation, skipBlanks, transpose);
        }

        #endregion

        /// <summary>
        /// Overrides the single-rectangle notification so the calc engine is told about each area
        /// separately, rather than only about the first area held in the base fields.
        /// </summary>
        internal override void NotifyPaintingChange2CalcEngine(bool layout)
        {
            foreach (Range range in _ranges)
            {
                Worksheet.NotifyPaintingChange2CalcEngine(range._row, range._column, range._row2, range._column2, layout);
            }
        }

        /// <summary>
        /// Sends one style UI notification per area, with the same invalidate category for each.
        /// </summary>
        internal override void NotifyStyleUIChanged(ActionCategory invalidateCategory = ActionCategory.General)
        {
            foreach (Range range in _ranges)
            {
                NotifyStyleUIChanged(range._row, range._column, range._row2, range._column2, invalidateCategory);
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Set only by the reference-based constructor, when a shifted area falls outside the
        /// sheet. It stays false for the array constructor.
        /// </summary>
        public bool IsInvalid { get; private set; }

        #region <IRange> members

        /// <summary>
        /// A multi-area range reports no merge area.
        /// </summary>
        IRange IRange.MergeArea => null;

        /// <summary>
        /// A three-state AND over the areas that stops at the first area whose answer is not true.
        /// A null there gives null and a false gives false, and true needs every area to be true.
        /// Because it stops early, order matters: areas answering (false, null) give false, while
        /// (null, false) give null.
        /// </summary>
        bool? IRange.HasFormula
        {
            get
            {
                foreach (Range range in _ranges)
                {
                    bool? hasFormula = range.HasFormula;
                    if (hasFormula == null)
                        return null;
                    else if (hasFormula == false)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// True as soon as any one area contains an array formula.
        /// </summary>
        bool IRange.HasArray
        {
            get
            {
                foreach (Range range in _ranges)
                {
                    if (range.HasArray)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Widens each area to its whole columns and wraps the results in a new MultiRange, keeping
        /// the area order. The cast expects each area's EntireColumn to be a Range.
        /// </summary>
        IRange IRange.EntireColumn
        {
            get
            {
                Range[] ranges = _ranges;
                int count = ranges.Length;
                Range[] newRanges = new Range[count];
                for (int i = 0; i != count; i++)
                    newRanges[i] = (Range)ranges[i].EntireColumn;
                return new MultiRange(_worksheet, newRanges);
            }
        }

        /// <summary>
        /// Widens each area to its whole rows, in the same way as EntireColumn.
        /// </summary>
        IRange IRange.EntireRow
        {
            get
            {
                Range[] ranges = _ranges;
                int count = ranges.Length;
                Range[] newRanges = new Range[count];
                for (int i = 0; i != count; i++)
                    newRanges[i] = (Range)ranges[i].EntireRow;
                return new MultiRange(_worksheet, newRanges);
            }
        }

        /// <summary>
        /// No display format is offered for several areas at once.
        /// </summary>
        DisplayFormat IRange.DisplayFormat => null;

        IRange IRange.CurrentArray => null;

        /// <summary>
        /// Sums the cell counts of the areas through IRange. Cells shared by overlapping areas are
        /// counted once per area; for example, A1:B2 and B2:C3 give 4 + 4 = 8.
        /// </summary>
        long IRange.Count
        {
            get
            {
                long count = 0;
                foreach (IRange range in _ranges)
                    count += range.Count;
                return count;
            }
        }

        #region IAreas

        /// <summary>
        /// The number of areas, unlike IRange.Count, which counts cells.
        /// </summary>
        int IAreas.Count => _ranges.Length;

        /// <summary>
        /// Returns the stored Range object itself. A bad index fails on the array's own bounds
        /// check.
        /// </summary>
        IRange IAreas.this[int index] => _ranges[index];

        /// <summary>
        /// Editable only if every area is editable. The first area that is not editable gives
        /// false.
        /// </summary>
        bool IRange.AllowEdit
        {
            get
            {
                foreach (Range r in _ranges)
                {
                    if (!r.AllowEdit)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The smallest Column among the areas, starting from int.MaxValue, so it is the left edge
        /// of the box that bounds all areas.
        /// </summary>
        int IRange.Column
        {
            get
            {
                Range[] ranges = _ranges;
                int column = int.MaxValue;
                for (int i = 0; i < ranges.Length; i++)
                    column = Math.Min(column, ranges[i].Column);
                return column;
            }
        }

        /// <summary>
        /// The smallest Row among the areas, which is the top edge of the bounding box.
        /// </summary>
        int IRange.Row
        {
            get
            {
                Range[] ranges = _ranges;
                int row = int.MaxValue;
                for (int i = 0; i < ranges.Length; i++)
                    row = Math.Min(row, ranges[i].Row);
                return row;
            }
        }

        /// <summary>
        /// The largest Column2 among the areas, starting from int.MinValue, which is the right edge
        /// of the bounding box.
        /// </summary>
        int IRange.Column2
        {
            get
            {
                Range[] ranges = _ranges;
                int column = int.MinValue;
                for (int i = 0; i < ranges.Length; i++)
                    column = Math.Max(column, ranges[i].Column2);
                return column;
            }
        }

        /// <summary>
        /// The largest Row2 among the areas, which is the bottom edge of the bounding box.
        /// </summary>
        int IRange.Row2
        {
            get
            {
                Range[] ranges = _ranges;
                int row = int.MinValue;
                for (int i = 0; i < ranges.Length; i++)
                    row = Math.Max(row, ranges[i].Row2);
                return row;
            }
        }

        /// <summary>
        /// The width of the bounding box, not a sum of area widths. Areas spanning columns 1–2 and
        /// 5–6 give 6 − 1 + 1 = 6, which includes the gap columns 3 and 4.
        /// </summary>
        int IRange.ColumnCount
        {
            get
            {
                Range[] ranges = _ranges;
                int column = int.MaxValue, column2 = int.MinValue;
                for (int i = 0; i < ranges.Length; i++)
                {
                    column = Math.Min(column, ranges[i].Column);
                    column2 = Math.Max(column2, ranges[i].Column2);
                }
                return column2 - column + 1;
            }
        }

        /// <summary>
        /// The height of the bounding box, found the same way: areas spanning rows 0–0 and 9–9 give
        /// 9 − 0 + 1 = 10.
        /// </summary>
        int IRange.RowCount
        {
            get
            {
                Range[] ranges = _ranges;
                int row = int.MaxValue, row2 = int.MinValue;
                for (int i = 0; i < ranges.Length; i++)
                {
                    row = Math.Min(row, ranges[i].Row);
                    row2 = Math.Max(row2, ranges[i].Row2);
                }
                return row2 - row + 1;
            }
        }

        /// <summary>
        /// Reading looks at the first area only, while writing applies the value to every area.
        /// RowHeight, ColumnWidth, MergePolicy and Resizable below follow the same pattern.
        /// </summary>
        bool IRange.Hidden
        {
            get { return _ranges[0].Hidden; }
            set
            {
                foreach (Range range in _ranges)
                    range.Hidden = value;
            }
        }

        int IRange.RowHeight
        {
            get { return _ranges[0].RowHeight; }
            set
            {
                foreach (Range range in _ranges)
                    range.RowHeight = value;
            }
        }

        int IRange.ColumnWidth
        {
            get { return _ranges[0].ColumnWidth; }
            set
            {
                foreach (Range range in _ranges)
                    range.ColumnWidth = value;
            }
        }

        MergePolicy IRange.MergePolicy
        {
            get { return _ranges[0].MergePolicy; }
            set
            {
                foreach (Range range in _ranges)
                    range.MergePolicy = value;
            }
        }

        bool IRange.Resizable
        {
            get { return _ranges[0].Resizable; }
            set
            {
                foreach (Range range in _ranges)
                    range.Resizable = value;
            }
        }

        /// <summary>
        /// Grows the first area's accessible reference by a Union with each later one, giving one
        /// rectangle that covers every area. The UI refresh methods use it as their repaint target.
        /// </summary>
        internal Reference Boundary
        {
            get
            {
                Range[] ranges = _ranges;
                var refs = ranges[0].GetAccessibleRangeRef();
                for (int i = 1; i < ranges.Length; i++)
                {
                    var rref = ranges[i].GetAccessibleRangeRef();
                    refs.Union(ref rref);
                }

                return refs;
            }
        }

        /// <summary>
        /// Tests each area against every later area, which takes n·(n−1)/2 calls; four areas cost
        /// six IsIntersected checks. It returns at the first overlap found.
        /// </summary>
        internal bool IsIntersectedRanges()
        {
            var ranges = _ranges;
            int count = ranges.Length;

            for (int i = 0; i < count - 1; i++)
            {
                for (int k = i + 1; k < count; k++)
                {
                    if (ranges[i].IsIntersected(ranges[k]))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gives false without merging anything when any two areas overlap. Otherwise each area
        /// that is larger than one cell is merged on its own through MergeInternal, with the
        /// caller's across, vertical and replace flags.
        /// </summary>
        bool IRange.Merge(bool across, bool vertical, bool replace)
        {
            if (this.IsIntersectedRanges())
                return false;

            Range[] ranges = _ranges;
            int count = ranges.Length;
            bool result = false;

            for (int i = 0; i < count; i++)
            {
                Range range = ranges[i];
                // A one-cell area has nothing to merge, so it is skipped.
                if (!range.GetAccessibleRangeRef().IsOneCell())
                {
                    result |= Range.MergeInternal(
                        range._worksheet,
                        range.GetAccessibleRangeRef(),
                        across, vertical, replace,
                        true, true, true, false);
                }
            }

            return true;
        }

        /// <summary>
        /// Makes the first area's top-left cell the active cell. If that cell already lies inside
        /// an existing selection, only the active cell moves, and the new and old cells are
        /// repainted. Otherwise the current selection is replaced by all the areas.
        /// </summary>
        void IRange.Activate()
        {
            Range[] ranges = _ranges;
            int count = ranges.Length;
            if (count > 0)
            {
                var view = _worksheet.View;
                int selectionCount = view.SelectionCount;
                bool found = false;

                // The active-cell target is the top-left of the first area, not of the bounding
                // box.
                Reference rngRef = ranges[0].GetAccessibleRangeRef();
                int row = rngRef.Row, column = rngRef.Column;
                int i;
                if (selectionCount > 0)
                {
                    for (i = 0; i < selectionCount; i++)
                    {
                        Reference sel = view.GetSelection(i);
                        if (sel.Contains(row, column))
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if (found)
                {
                    // The old active cell is read before it moves so that it can be repainted
                    // afterwards.
                    view.GetActiveCell(out int oldRow, out int oldColumn);
                    view.SetActiveCell(row, column, false, false);
                    var aitem = new Reference(row, column, row, column);
                    base.RefreshUI(ref aitem, ActionCategory.Selection);

                    aitem = new Reference(oldRow, oldColumn, oldRow, oldColumn);
                    base.RefreshUI(ref aitem, ActionCategory.Selection);
                }
                else
                {
                    // Captures the old selection before clearing it, so that its cells can be
                    // repainted once the new selection is in place.
                    Reference[] refs = GetAllSelections();

                    view.ClearSelections(false);
                    for (i = 0; i < count; i++)
                    {
                        Range r = ranges[i];
                        view.AddSelection(
                            r.Row, r.Column,
                            r.Row2, r.Column2,
                            false, false);
                    }

                    // The selection-change event fires once, after all areas have been added.
                    _worksheet.FireSelectionChange();

                    view.SetActiveCell(row, column, false, false);
                    // Repaints the old selection first, then the new one read back from the view.
                    base.RefreshUI(ref refs, ActionCategory.Selection);
                    Reference[] refs2 = GetAllSelections();
                    base.RefreshUI(ref refs2, ActionCategory.Selection);
                }
            }
        }

        /// <summary>
        /// Replaces the selection with all the areas and makes the last area's top-left cell the
        /// active cell. Any selected drawing objects are then deselected, and the selection-change
        /// event is raised.
        /// </summary>
        void IRange.Select()
        {
            Range[] ranges = _ranges;
            int count = ranges.Length;
            if (count > 0)
            {
                var lastRef = ranges[count - 1].GetAccessibleRangeRef();
                int r = lastRef.Row, c = lastRef.Column;

                WorksheetView view = _worksheet.View;
                Reference[] refs = GetAllSelections();


                view.GetActiveCell(out int oldRow, out int oldColumn);
                // The old active cell is invalidated only when a UI manager is attached to the
                // workbook set.
                if (_worksheet.WorkbookSet._isUIManagerAttached)
                    _worksheet.WorkbookSet._uiManager.Invalidate(_worksheet, oldRow, oldColumn, oldRow, oldColumn, ActionCategory.Selection);

                view.ClearSelections(false);

                for (int i = 0; i < count; i++)
                {
                    Range range = ranges[i];
                    // Uses the raw _row/_column fields of each area as the selection bounds.
                    view.AddSelection(range._row, range._column, range._row2, range._column2, false, false);
                }

                view.SetActiveCell(r, c, false, true);
                // Deselects drawing objects only when the sheet has a Drawing that reports
                // selected objects.
                if (_worksheet.Drawing is {ContainsSelectedDrawingObjects: true} drawing)
                    drawing.DeselectAll(true, true, true);
                _worksheet.FireSelectionChange();

                Reference aitem = this.Boundary;
                // Repaints the old selection, then the new one, in the same way as Activate.
                base.RefreshUI(ref refs, ActionCategory.Selection);
                Reference[] refs2 = GetAllSelections();
                base.RefreshUI(ref refs2, ActionCategory.Selection);
            }
        }

        void IRange.UnMerge()
        {
            // Unmerges every area and notifies the UI.
            UnMerge(true);
        }

        /// <summary>
        /// True when any area holds merged cells.
        /// </summary>
        bool IRange.MergeCells
        {
            get
            {
                foreach (Range r in _ranges)
                {
                    if (r.MergeCells)
                        return true;
                }

                return false;
            }
            // Setting true merges each area with across and replace turned off, but does nothing
            // at all if any areas overlap. Setting false unmerges each area in turn.
            set
            {
                Range[] ranges = this._ranges;
                int count = ranges.Length;

                if (value)
                {
                    if (IsIntersectedRanges())
                        return;

                    for (int i = 0; i < count; i++)
                    {
                        ranges[i].Merge(false, true, false);
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        ranges[i].UnMerge();
                    }
                }
            }
        }

        /// <summary>
        /// Reading gives an empty string rather than any area's formula. Writing puts the same
        /// formula text into every area. Formula2 below works the same way.
        /// </summary>
        string IRange.Formula
        {
            get { return ""; }
            set
            {
                foreach (Range r in _ranges)
                    r.Formula = value;
            }
        }

        string IRange.Formula2
        {
            get { return ""; }
            set
            {
                foreach (Range r in _ranges)
                    r.Formula2 = value;
            }
        }

        /// <summary>
        /// Reading gives null. Writing sets the same R1C1 formula on every area, and Formula2R1C1
        /// and FormulaArray below do the same.
        /// </summary>
        string IRange.FormulaR1C1
        {
            get { return null; }
            set
            {
                foreach (Range r in _ranges)
                    r.FormulaR1C1 = value;
            }
        }

        string IRange.Formula2R1C1
        {
            get { return null; }
            set
            {
                foreach (Range r in _ranges)
                    r.Formula2R1C1 = value;
            }
        }

        string IRange.FormulaArray
        {
            get { return null; }
            set
            {
                foreach (Range r in _ranges)
                    r.FormulaArray = value;
            }
        }

        /// <summary>
        /// Reading returns the first area's value only. Writing assigns the same value to every
        /// area.
        /// </summary>
        object IRange.Value
        {
            get { return _ranges[0].Value; }
            set
            {
                foreach (Range r in _ranges)
                    r.Value = value;
            }
        }

        /// <summary>
        /// Reading gives an empty string. Writing sets the text of every area.
        /// </summary>
        string IRange.Text
        {
            get { return ""; }
            set
            {
                foreach (Range r in _ranges)
                    r.Text = value;
            }
        }

        /// <summary>
        /// Reading gives null, as there is no single style for several areas. Writing applies the
        /// style to each area.
        /// </summary>
        IStyle IRange.Style
        {
            get { return null; }
            set
            {
                foreach (Range r in _ranges)
                    r.Style = value;
            }
        }

        /// <summary>
        /// Reading reports the first area's alignment. Writing applies to all areas.
        /// </summary>
        HorizontalAlignment IRange.HorizontalAlignment
        {
            get { return _ranges[0].HorizontalAlignment; }
            set
            {
                foreach (Range r in _ranges)
                    r.HorizontalAlignment = value;
            }
        }

        /// <summary>
        /// Reading gives 0. Writing sets the indent of every area.
        /// </summary>
        int IRange.IndentLevel
        {
            get { return 0; }
            set
            {
                foreach (Range r in _ranges)
                    r.IndentLevel = value;
            }
        }

        void IRange.InsertIndent(int insertAmount)
        {
            foreach (Range r in _ranges)
                r.InsertIndent(insertAmount);
        }

        /// <summary>
        /// The fill, border and font wrappers are created new on each access and bound to this
        /// object, so they see all the areas.
        /// </summary>
        IInterior IRange.Interior => new FillImpl(this);

        IBorders IRange.Borders => new BordersImpl(this);

        IFont IRange.Font => new FontImpl(this);

        /// <summary>
        /// Reading gives false whatever the cells hold. Writing sets the lock flag on each area.
        /// </summary>
        bool IRange.Locked
        {
            get { return false; }
            set
            {
                foreach (Range r in _ranges)
                    r.Locked = value;
            }
        }

        string IRange.NumberFormat
        {
            // Reading gives the fixed format name "General". Writing sets the format of every
            // area.
            get { return "General"; }
            set
            {
                foreach (Range r in _ranges)
                    r.NumberFormat = value;
            }
        }

        ICellType IRange.CellType
        {
            // Reading gives null. Writing sets the cell type of every area.
            get { return null; }
            set
            {
                foreach (Range r in _ranges)
                    r.CellType = value;
            }
        }

        /// <summary>
        /// Reading gives 0. Writing sets the orientation of every area.
        /// </summary>
        int IRange.Orientation
        {
            get { return 0; }
            set
            {
                foreach (Range r in _ranges)
                    r.Orientation = value;
            }
        }

        /// <summary>
        /// Reading gives false. Writing sets shrink-to-fit on every area.
        /// </summary>
        bool IRange.ShrinkToFit
        {
            get { return false; }
            set
            {
                foreach (Range r in _ranges)
                    r.ShrinkToFit = value;
            }
        }

        VerticalAlignment IRange.VerticalAlignment
        {
            // Reading reports the first area's alignment. Writing applies to all areas.
            get { return _ranges[0].VerticalAlignment; }
            set
            {
                foreach (Range r in _ranges)
                    r.VerticalAlignment = value;
            }
        }

        bool IRange.WrapText
        {
            // Reading reports the first area's wrap setting. Writing applies to all areas.
            get { return _ranges[0].WrapText; }
            set
            {
                foreach (Range r in _ranges)
                    r.WrapText = value;
            }
        }

        /// <summary>
        /// Conditional formats are scoped to the accessible reference of each area, in area order.
        /// </summary>
        IFormatConditions IRange.FormatConditions => new FormatConditionsImpl(
            _worksheet.FormatConditions,
            this._workbookStyleStorage,
            GetReferences());

        /// <summary>
        /// This object serves as its own IValidation, so validation calls act on every area.
        /// </summary>
        IValidation IRange.Validation => this;

        bool? IRange.ShowDetail
        {
            // Reading gives null. Writing sets ShowDetail on each area.
            get { return null; }
            set
            {
                foreach (Range r in _ranges)
                    r.ShowDetail = value;
            }
        }

        int IRange.OutlineLevel
        {
            // Reading gives 0. Writing sets the outline level of each area.
            get { return 0; }
            set
            {
                foreach (Range r in _ranges)
                    r.OutlineLevel = value;
            }
        }

        void IRange.Calculate()
        {
            // Recalculates each area separately.
            foreach (Range r in _ranges)
                r.Calculate();
        }

        /// <summary>
        /// Joins the areas' addresses with a fixed comma; two areas give text shaped like A1:B2,D4.
        /// The StringBuilder override further down uses the workbook's list separator instead.
        /// </summary>
        string IRange.Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle, bool external, CellReference relativeTo, bool skipWorkbook)
        {
            // The builder comes from a cache and is handed back by GetStringAndRelease on return.
            StringBuilder sb = StringBuilderCache.Acquire();
            Range[] ranges = this._ranges;
            ranges[0].Address(sb, rowAbsolute, columnAbsolute, refStyle, external, relativeTo, skipWorkbook);

            for (int i = 1; i < ranges.Length; i++)
            {
                sb.Append(',');
                ranges[i].Address(sb, rowAbsolute, columnAbsolute, refStyle, external, relativeTo, skipWorkbook);
            }

            return StringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// An empty or null relativeTo anchors the address at (0, 0). Text that does not parse as
        /// an A1 reference, or that names a whole row or column, gives null instead of an address.
        /// </summary>
        string IRange.Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle, bool external, string relativeTo)
        {
            RangeReference relativeToRef;
            if (string.IsNullOrEmpty(relativeTo))
                relativeToRef = new RangeReference(0, 0, default(CellRelation));
            else
            {
                relativeToRef = default(RangeReference);
                if (!FormulaEngine.TryParseA1ReferenceInternal(
                    relativeTo,
                    0, 0,
                    ref relativeToRef) || relativeToRef.IsWholeRow || relativeToRef.IsWholeColumn)
                {
                    return null;
                }
            }

            // Only the top-left cell of the parsed reference is used as the anchor.
            return ((IRange)this).Address(rowAbsolute, columnAbsolute, refStyle, external, relativeToRef._topLeft, false);
        }

        string IRange.Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle, bool external, IRange relativeTo)
        {
            // A null range anchors at (0, 0). Otherwise its Row and Column are used, and for a
            // MultiRange those are the minimum over its areas.
            return ((IRange)this).Address(rowAbsolute, columnAbsolute, refStyle, external, relativeTo == null ? new CellReference(0, 0) : new CellReference(relativeTo.Row, relativeTo.Column), false);
        }

        bool IRange.ApplyStyle(string styleName)
        {
            // Every area is tried even after one fails, because &= does not short-circuit. The
            // result is true only if all areas succeeded.
            bool success = true;
            foreach (Range r in _ranges)
                success &= r.ApplyStyle(styleName);
            return success;
        }

        bool IRange.ApplyStyle(BuiltInStyle style)
        {
            // Same pattern as above: every area is styled, and true is returned only if all areas
            // succeeded.
            bool success = true;
            foreach (Range r in _ranges)
                success &= r.ApplyStyle(style);
            return success;
        }

        /// <summary>
        /// Auto filter is not offered on several areas. Every AutoFilter overload returns false
        /// without acting.
        /// </summary>
        bool IRange.AutoFilter(bool columnFilter, bool initColumns) => false;

        bool IRange.AutoFilter(int columnIndex, Fill fillColor) => false;

        bool IRange.AutoFilter(int columnIndex, Color color) => false;

        bool IRange.AutoFilter(int columnIndex, DynamicFilterType dynamicType) => false;

        bool IRange.AutoFilter(int columnIndex, CfIcon icon) => false;

        bool IRange.AutoFilter(int columnIndex, object criteria1, AutoFilterOperator filterOperator, object criteria2) => false;

        void IRange.AutoFit(bool includeCustomSize, bool includeHidden)
        {
            // Auto-fits each area separately with the same flags.
            foreach (Range r in _ranges)
                r.AutoFit(includeCustomSize, includeHidden);
        }

        bool IRange.Clear(ManipulationOptions options)
        {
            // Clears every area, even after a failure. The result is true only when every Clear
            // succeeded.
            bool success = true;
            foreach (Range r in _ranges)
                success &= r.Clear(options);
            return success;
        }

        /// <summary>
        /// Keeps the layout of the areas relative to each other. The offset runs from the first
        /// area's top-left to the destination and is applied to every area. For example, areas at
        /// (2,3) and (5,3) copied to (10,0) give an offset of (8,−3), so they land at (10,0) and
        /// (13,0).
        /// </summary>
        bool IRange.Copy(int toRow, int toColumn, ManipulationOptions options)
        {
            Range[] ranges = this._ranges;
            Reference r = ranges[0].GetAccessibleRangeRef();
            int rowOff = toRow - r.Row;
            int colOff = toColumn - r.Column;

            bool success = true;

            for (int i = 0; i < ranges.Length; i++)
            {
                r = ranges[i].GetAccessibleRangeRef();
                success &= ranges[i].Copy(r.Row + rowOff, r.Column + colOff, options);
            }
            return success;
        }

        bool IRange.Group()
        {
            // Passes four nulls to the inherited Group method.
            return Group(null, null, null, null);
        }

        /// <summary>
        /// Uses the same offset rule as Copy, so the areas move together and keep their spacing.
        /// Success is the AND over all moves.
        /// </summary>
        bool IRange.Move(int toRow, int toColumn, ManipulationOptions options)
        {
            Range[] ranges = this._ranges;
            Reference r = ranges[0].GetAccessibleRangeRef();
            int rowOff = toRow - r.Row;
            int colOff = toColumn - r.Column;

            bool success = true;

            for (int i = 0; i < ranges.Length; i++)
            {
                r = ranges[i].GetAccessibleRangeRef();
                success &= ranges[i].Move(r.Row + rowOff, r.Column + colOff, options);
            }
            return success;
        }

        /// <summary>
        /// Shifts each area by the same amounts and wraps the results in a new MultiRange, in the
        /// same order.
        /// </summary>
        IRange IRange.Offset(int rowOffset, int columnOffset)
        {
            Range[] ranges = this._ranges;
            int count = ranges.Length;
            Range[] newRanges = new Range[count];
            for (int i = 0; i < count; i++)
                newRanges[i] = (Range)ranges[i].Offset(rowOffset, columnOffset);

            return new MultiRange(_worksheet, newRanges);
        }

        /// <summary>
        /// Sub-ranges by cell text are not offered here and give null.
        /// </summary>
        IRange IRange.Range(string cell1, string cell2) => null;

        bool IRange.Ungroup() => false;


        #endregion

        #region <IValidation> members

        /// <summary>
        /// Collects each area's accessible reference, in area order. The validation, conditional
        /// format and sparkline members use this list.
        /// </summary>
        private Reference[] GetReferences()
        {
            Range[] ranges = this._ranges;
            int count = ranges.Length;
            Reference[] references = new Reference[count];
            for (int i = 0; i < count; i++)
                references[i] = ranges[i].GetAccessibleRangeRef();
            return references;
        }

        /// <summary>
        /// Adds one data validation that covers every area's reference, with the given type, error
        /// style, operator and formulas.
        /// </summary>
        IValidation IValidation.Add(DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, string formula1, string formula2)
        {
            return AddDataValidation(
                GetReferences(),
                type,
                errorStyle,
                @operator,
                formula1,
                formula2,
                false);
        }

        /// <summary>
        /// Modifies the validation over the same per-area references that Add uses.
        /// </summary>
        IValidation IValidation.Modify(DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, string formula1, string formula2)
        {
            return ModifyDataValidation(
                GetReferences(),
                type,
                errorStyle,
                @operator,
                formula1,
                formula2);
        }

        /// <summary>
        /// Does nothing when the sheet has no DataValidations collection. Otherwise it clears
        /// validation from each area's rectangle in turn.
        /// </summary>
        void IValidation.Delete()
        {
            if (_worksheet._dataValidations is DataValidations validations)
            {
                Reference[] refs = GetReferences();
                for (int i = 0, count = refs.Length; i < count; i++)
                {
                    var reference = refs[i];
                    validations.Clear(reference.Row, reference.Column, reference.Row2, reference.Column2);
                }
            }
        }
        #endregion

        /// <summary>
        /// The factory overrides here and below bind borders, cell style, font and fill helpers to
        /// this object rather than to the base rectangle.
        /// </summary>
        protected internal override IBorders CreateBorders(BordersIndex bordersIndex)
        {
            return new BordersImpl(this, bordersIndex);
        }

        protected override CellStyleImpl CreateCellStyle()
        {
            return new CellStyleImpl(this);
        }

        protected override IFont CreateFonts()
        {
            return new FontImpl(this);
        }

        protected override IInterior CreateInterior()
        {
            return new FillImpl(this);
        }

        /// <summary>
        /// Repaints the bounding rectangle of all areas, which can include gap cells between them.
        /// </summary>
        internal override void RefreshUI()
        {
            var refs = this.Boundary;
            _worksheet.RefreshUI(ref refs, ActionCategory.General);
        }

        /// <summary>
        /// Refreshes the bounding rectangle with the caller's category and context data.
        /// </summary>
        internal override void RefreshUI(ActionCategory category, object contextData)
        {
            var refs = this.Boundary;
            RefreshUI(ref refs, category, contextData);
        }

        /// <summary>
        /// Gives null when any area gives null or when the areas disagree; otherwise it gives the
        /// value they share. The loop starts at index 0, so the first area is compared with itself
        /// and always matches.
        /// </summary>
        bool? IRange.HasRichDataType
        {
            get
            {
                Range[] ranges = _ranges;
                bool? first = ranges[0].HasRichDataType;
                if (first == null)
                    return null;

                for (int i = 0; i < ranges.Length; i++)
                {
                    bool? hasRichDataType = ranges[i].HasRichDataType;
                    if (hasRichDataType == null || hasRichDataType != first.Value)
                        return null;
                }

                return first;
            }
        }

        /// <summary>
        /// Resizing several areas is not offered and gives null.
        /// </summary>
        IRange IRange.Resize(int rowSize, int columnSize)
        {
            return null;
        }

        /// <summary>
        /// Position and size come from the first area only, not from the bounding box.
        /// </summary>
        long IRange.Top => this._ranges[0].Top;
        long IRange.Left => this._ranges[0].Left;
        long IRange.Width => this._ranges[0].Width;
        long IRange.Height => this._ranges[0].Height;
        /// <summary>
        /// Gives null if any area gives null or the areas differ; otherwise it gives the common
        /// value. Writing sets the flag on each area. UseStandardHeight below works the same way.
        /// </summary>
        bool? IRange.UseStandardWidth
        {
            get
            {
                Range[] ranges = _ranges;
                bool? first = ranges[0].UseStandardWidth;
                if (first == null)
                    return null;

                for (int i = 0; i < ranges.Length; i++)
                {
                    bool? us = ranges[i].UseStandardWidth;
                    if (us == null || us != first.Value)
                        return null;
                }

                return first;
            }
            set
            {
                foreach (Range r in _ranges)
                    r.UseStandardWidth = value;
            }
        }
        bool? IRange.UseStandardHeight
        {
            get
            {
                Range[] ranges = _ranges;
                bool? first = ranges[0].UseStandardHeight;
                if (first == null)
                    return null;

                for (int i = 0; i < ranges.Length; i++)
                {
                    bool? us = ranges[i].UseStandardHeight;
                    if (us == null || us != first.Value)
                        return null;
                }

                return first;
            }
            set
            {
                foreach (Range r in _ranges)
                    r.UseStandardHeight = value;
            }
        }

        /// <summary>
        /// ShowCard and Show do nothing for a multi-area range.
        /// </summary>
        void IRange.ShowCard()
        {

        }

        void IRange.Show()
        {

        }


        /// <summary>
        /// Next and Previous are taken from the first area.
        /// </summary>
        IRange IRange.Next => this._ranges[0].Next;

        IRange IRange.Previous => this._ranges[0].Previous;

        void IRange.FillDown()
        {
            // Fills each area separately. FillUp, FillLeft and FillRight below follow the same
            // pattern.
            foreach (Range r in _ranges)
                r.FillDown();
        }

        void IRange.FillUp()
        {
            foreach (Range r in _ranges)
                r.FillUp();
        }

        void IRange.FillLeft()
        {
            foreach (Range r in _ranges)
                r.FillLeft();
        }

        void IRange.FillRight()
        {
            foreach (Range r in _ranges)
                r.FillRight();
        }

        /// <summary>
        /// Dirties every area with false, then, only if a UI manager is attached, calls
        /// ResumeDataChanged once for the whole set rather than once per area.
        /// </summary>
        void IRange.Dirty()
        {
            foreach (Range r in _ranges)
                r.Dirty(false);
            if (_worksheet._workbookSet._isUIManagerAttached)
                _worksheet._workbookSet._uiManager.ResumeDataChanged(false, true);
        }

        /// <summary>
        /// Draws a border around each area separately, not around the bounding box, then signals
        /// the UI manager once.
        /// </summary>
        void IRange.BorderAround(BorderLineStyle borderLine, Color color)
        {
            foreach (Range r in _ranges)
                r.BorderAround(borderLine, color);
            if (_worksheet._workbookSet._isUIManagerAttached)
                _worksheet._workbookSet._uiManager.ResumeDataChanged(false, true);
        }

        void IRange.BorderAround(BorderLineStyle borderLine)
        {
            foreach (Range r in _ranges)
                r.BorderAround(borderLine);
            if (_worksheet._workbookSet._isUIManagerAttached)
                _worksheet._workbookSet._uiManager.ResumeDataChanged(false, true);
        }

        /// <summary>
        /// The characters wrapper is bound to this object with the given start and length.
        /// </summary>
        ICharacters IRange.Characters(int start, int length)
        {
            return new CharactersImpl(this, start, length, false);
        }

        /// <summary>
        /// For the listed types, each area is searched separately and the hits are flattened. A
        /// MultiRange hit adds its areas, a plain Range hit is added as one area, and a null hit
        /// matches neither pattern and is dropped. Any other type goes to the inherited
        /// SpecialCells.
        /// </summary>
        IRange IRange.SpecialCells(SpecialCellType type, SpecialCellsValue value)
        {
            switch (type)
            {
                case SpecialCellType.AllValidation:
                case SpecialCellType.AllFormatConditions:
                case SpecialCellType.Constants:
                case SpecialCellType.Formulas:
                case SpecialCellType.Blanks:
                case SpecialCellType.Comments:
                case SpecialCellType.Visible:
                    {
                        var ranges = new List<Range>();
                        for (int i = 0, count = _ranges.Length; i < count; i++)
                        {
                            // MultiRange is tested before Range because MultiRange derives from
                            // Range; the other order would add a multi-area hit as one area.
                            switch (_ranges[i].SpecialCells(type, value))
                            {
                                case MultiRange multiRange:
                                    ranges.AddRange(multiRange._ranges);
                                    break;

                                case Range range:
                                    ranges.Add(range);
                                    break;
                            }
                        }

                        // No hits give null, one hit gives that Range itself, and two or more give
                        // a new MultiRange over this worksheet.
                        switch (ranges.Count)
                        {
                            case 0:
                                return null;

                            case 1:
                                return ranges[0];

                            default:
                                return new MultiRange(_worksheet, ranges.ToArray());
                        }
                    }

                default:
                    return SpecialCells(type, value);
            }
        }

        /// <summary>
        /// Unmerges each area in turn, passing the notifyUI flag through.
        /// </summary>
        internal override void UnMerge(bool notifyUI)
        {
            Range[] ranges = this._ranges;
            for (int i = 0, count = ranges.Length; i < count; i++)
                ranges[i].UnMerge(notifyUI);
        }

        internal override void Address(StringBuilder sb, bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle, bool external, CellReference relativeTo, bool skipWorkbook)
        {
            // The separator is the formula engine's list separator, unlike the public Address
            // overload, which uses a comma.
            char sep = _worksheet._workbook._formulaEngine._listSeparator;
            Range[] ranges = this._ranges;
            for (int i = 0; i < ranges.Length; i++)
            {
                if (i != 0)
                    sb.Append(sep);
                ranges[i].Address(sb, rowAbsolute, columnAbsolute, refStyle, external, relativeTo, skipWorkbook);
            }
        }

        /// <summary>
        /// Every area must pass CanCopy, which may change its bounds through the ref parameters.
        /// The first area that fails ends the method with Failed before any clipboard work. The
        /// checked references then go to one clipboard copy command, with cut chosen when
        /// cutCopyMode is Cut.
        /// </summary>
        private protected override CommandResult ProcessCopy(CutCopyMode cutCopyMode, bool excludeHidden)
        {
            Worksheet worksheet = this._worksheet;
            Range[] ranges = this._ranges;
            int count = ranges.Length;
            Reference[] references = new Reference[count];
            for (int i = 0; i < count; i++)
            {
                int row = ranges[i].Row;
                int column = ranges[i].Column;
                int row2 = ranges[i].Row2;
                int column2 = ranges[i].Column2;
                if (CanCopy(worksheet, ref row, ref column, ref row2, ref column2, cutCopyMode))
                {
                    references[i] = new Reference(row, column, row2, column2);
                }
                else
                {
                    return CommandResult.Failed;
                }
            }

            CommandResult result = new CommandResult(true, Commands.CommandActions.None, worksheet);
            Commands.ClipboardCopyCommand.ExecuteClipboardCopy(ref result, references, worksheet, cutCopyMode == CutCopyMode.Cut, excludeHidden);
            return result;
        }

        /// <summary>
        /// Whole-row and whole-column deletes remove the areas from the highest start downward, so
        /// an earlier removal never moves the position of an area still to be handled. rowCount or
        /// columnCount caps each removal at the start of the area removed just before. For example,
        /// areas spanning rows 2–5 and 4–8 remove five rows at 4, then rows 2–3 only.
        /// </summary>
        void IRange.Delete(DeleteShiftDirection shift)
        {
            Worksheet worksheet = this._worksheet;
            Reference[] references;
            switch (shift)
            {
                case DeleteShiftDirection.EntireRow:
                    references = GetSortedRanges();
                    int rowCount = worksheet.RowCount;
                    for (int i = references.Length - 1; i >= 0; i--)
                    {
                        Reference reference = references[i];
                        // The area lies fully below the cap, so all of its rows are removed.
                        if (reference.Row2 < rowCount)
                        {
                            worksheet.RemoveRows(reference.Row, reference.RowCount, true);
                            rowCount = reference.Row;
                        }
                        else if (reference.Row < rowCount)
                        {
                            worksheet.RemoveRows(reference.Row, rowCount - reference.Row, true);
                            rowCount = reference.Row;
                        }
                    }
                    break;

                case DeleteShiftDirection.EntireColumn:
                    references = GetSortedRanges();
                    // GetSortedRanges orders by row, so the areas are sorted again by start column
                    // before going right to left.
                    Array.Sort(references, (a, b) => a.Column.CompareTo(b.Column));
                    int columnCount = worksheet.ColumnCount;
                    for (int i = references.Length - 1; i >= 0; i--)
                    {
                        Reference reference = references[i];
                        if (reference.Column2 < columnCount)
                        {
                            worksheet.RemoveColumns(reference.Column, reference.ColumnCount, true);
                            columnCount = reference.Column;
                        }
                        else if (reference.Column < columnCount)
                        {
                            worksheet.RemoveColumns(reference.Column, columnCount - reference.Column, true);
                            columnCount = reference.Column;
                        }
                    }
                    break;

                default:
                    // Other shift directions are passed on unchanged to Delete, without any
                    // per-area processing here.
                    Delete(shift);
                    break;
            }
        }

        /// <summary>
        /// Copies each area's bounds into plain references and sorts them by start row. The
        /// bottom-up row delete loop depends on this order; the column loop sorts by column.
        /// </summary>
        private Reference[] GetSortedRanges()
        {
            Range[] ranges = this._ranges;
            int count = ranges.Length;
            Reference[] references = new Reference[count];
            for (int i = 0; i < count; i++)
            {
                int row = ranges[i].Row;
                int column = ranges[i].Column;
                int row2 = ranges[i].Row2;
                int column2 = ranges[i].Column2;
                references[i] = new Reference(row, column, row2, column2);
            }

            Array.Sort(references, (a, b) => a.Row.CompareTo(b.Row));
            return references;
        }

        /// <summary>
        /// Font size shown for the selection. If the active cell lies in any area, that cell's font
        /// size is used; otherwise the first area's font size is used.
        /// </summary>
        internal override double GetProcessedFontSize()
        {
            bool found = false;
            this._worksheet.View.GetActiveCell(out int row, out int column);
            for (int i = 0, count = this._ranges.Length; i < count; i++)
            {
                if (this._ranges[i].Contains(row, column))
                {
                    found = true;
                    break;
                }
            }
            if (found)
                return new FontImpl(new Range(this._worksheet, row, column, true)).Size;

            return new FontImpl(this._ranges[0]).Size;
        }

        /// <summary>
        /// Applies only when the areas overlap a pivot table. It finds the header node that the
        /// area references intersect and, unless that node is the values field, returns its field
        /// with the intersected item indexes. Every other case gives null with
        /// DynamicArray&lt;int&gt;.Invalid.
        /// </summary>
        internal override (PivotField, DynamicArray<int>) GetGroupFieldItems()
        {
            var ranges = _ranges;
            var pivotTable = Range.GetOverlapsPivotTable(ranges);
            if (pivotTable != null)
            {
                var references = new Reference[ranges.Length];
                for (int i = 0; i < references.Length; i++)
                    references[i] = ranges[i].GetAccessibleRangeRef();

                PivotLayoutNode node = pivotTable.Layout.FindIntersectHeaderNode(out var isRow, references);
                if (node != null && !node.Field.IsSummationValuesField)
                    return (node.Field, pivotTable.Layout.FindIntersectHeaderFieldItems(isRow, node, references));
            }

            return (null, DynamicArray<int>.Invalid);
        }

        /// <summary>
        /// For a pivot header selection, a database field is ungrouped as a whole with default
        /// items. A group field without mapping indexes whose data type is Number or Date ungroups
        /// its base field instead. Any other field ungroups just the intersected items. With no
        /// pivot table or no suitable field, the inherited Ungroup is used.
        /// </summary>
        public override bool Ungroup()
        {
            var ranges = this._ranges;
            var pivotTable = GetOverlapsPivotTable(ranges);
            if (pivotTable != null)
            {
                var references = new Reference[ranges.Length];
                for (int i = 0; i < references.Length; i++)
                    references[i] = ranges[i].GetAccessibleRangeRef();

                var node = pivotTable.Layout.FindIntersectHeaderNode(out var isRow, references);
                var field = node?.Field;
                if (field != null&& !field.IsSummationValuesField)
                {
                    var cacheField = field.CacheField;
                    if (cacheField.IsDatabaseField)
                    {
                        return pivotTable.Ungroup(field, default);
                    }
                    else if (cacheField.IsGroupField && cacheField.GetMappingIndexes() == null)
                    {
                        var baseType = Spreadsheet.PivotTables.API.PivotFieldImpl.GetDataType(field, true);
                        if (baseType == PivotFieldDataType.Number ||
                            baseType == PivotFieldDataType.Date)
                        {
                            var baseField = pivotTable.GetField(cacheField.BaseField);
                            return pivotTable.Ungroup(baseField, default);
                        }
                    }

                    return pivotTable.Ungroup(field, pivotTable.Layout.FindIntersectHeaderFieldItems(isRow, node, references));
                }
            }

            return base.Ungroup();
        }

        /// <summary>
        /// Sparkline groups are scoped to the accessible reference of each area.
        /// </summary>
        ISparklineGroups IRange.SparklineGroups
        {
            get
            {
                Reference[] references = this.GetReferences();
                return new SparklineGroupsImpl(_worksheet, references);
            }
        }

        void IRange.ClearHyperlinks()
        {
            // Clears hyperlinks area by area.
            foreach (var r in _ranges)
                r.ClearHyperlinks();
        }

        /// <summary>
        /// No single hyperlink collection is offered for several areas.
        /// </summary>
        IHyperlinks IRange.Hyperlinks => null;

        /// <summary>
        /// Reading gives null. Writing sets the same tag on each area through IRange.
        /// </summary>
        object IRange.Tag
        {
            get => null;
            set
            {
                foreach (IRange r in _ranges)
                    r.Tag = value;
            }
        }

        #endregion

        #endregion
    }
}
