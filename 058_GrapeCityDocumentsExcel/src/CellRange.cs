/*
 * Implements the worksheet range object. A CellRange holds one or more rectangular areas of one
 * sheet and turns every property read or write into calls on the owning Worksheet2, its Core model
 * or a style target. The constructors normalise the requested areas into two parallel lists, the
 * areas as given and clipped cell rectangles, and every later member reads from those lists, so
 * BuildCellRanges has to run before anything else. Formula, value and format members forward to
 * the sheet and may recalculate the workbook. Search, replace, goal seek and subtotal are built by
 * walking cell offsets over a bounding box, and nested helpers format addresses, turn values into
 * text, step through offsets and collect special cells from the sheet's stores.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
    using GrapeCity.Documents.Excel.Core.Table;
    using GrapeCity.Documents.Excel.Resources;

    /// <summary>
    /// Row, Column, RowCount, ColumnCount and most single-cell members read only the first area,
    /// while Count, Areas, Clear and the style setters cover all of them. Members that return
    /// ranges build new CellRange objects over the same sheet, so edits made through them change
    /// the sheet and never this object's area lists.
    /// </summary>
    internal class CellRange : IRange, IAreas, IEnumerable<IRange>, IEnumerable
    {
        /// <summary>
        /// Sheet limits: row indexes run from 0 to MaxRows - 1 and column indexes from 0 to
        /// MaxColumns - 1. BuildCellRanges clips whole-axis areas to these sizes and throws for any
        /// other area that would cross them.
        /// </summary>
        private const int MaxRows = 1048576;
        private const int MaxColumns = 16384;

        /// <summary>
        /// Built from this range in every constructor. Every format getter below reads the current
        /// format through GetFormat, and every format setter sends a partial CellFormat3 through
        /// ApplyFormat with only the changed part flagged.
        /// </summary>
        private readonly IPivotCellSource _styleTarget;
        /// <summary>
        /// The areas as the caller gave them, except that BuildCellRanges rewrites an entry with a
        /// negative start or count to start 0 with count int.MaxValue on that axis. Address text,
        /// styles, insert, delete, clear and outline members use this list.
        /// </summary>
        private readonly IList<CellRange4> _areaRanges;
        /// <summary>
        /// One entry per entry of _areaRanges, in the same order, with counts clipped to the sheet
        /// limits. Value, formula, merge, comment and search members use this list. BuildCellRanges
        /// refills it in place rather than replacing it.
        /// </summary>
        private IList<CellRange4> _cellRanges;
        /// <summary>
        /// Cache of one single-area CellRange per area, filled on the first IAreas index read when
        /// there is more than one area and reused after that.
        /// </summary>
        private IList<CellRange> _areaList;
        /// <summary>
        /// Format wrappers created on first access and kept for the life of this object. They hold
        /// the style target or this range, not a snapshot, so they always show the format currently
        /// stored on the sheet.
        /// </summary>
        private InteriorFormat _interior;
        private FontFormat _font;
        private Borders _borders;
        private DataValidation2 _validation;
        private IHyperlinks _hyperlinks;
        /// <summary>
        /// Set only by the list constructor. It decides how Count and the int indexer step, which
        /// areas Hidden widens, which reader GetStyle uses, how AutoFit measures, and whether the
        /// per-area stores use their row, column or cell branch.
        /// </summary>
        private readonly ResizeUnit _kind;
        /// <summary>
        /// When _single is true these hold the one cell's position, which lets Value read and write
        /// that cell directly instead of going through the first area.
        /// </summary>
        private int _singleRow;
        private int _singleColumn;
        private bool _single;
        /// <summary>
        /// Rich text wrapper for the first cell, created on first access and then reused.
        /// </summary>
        private RichTextRuns _richText;
        /// <summary>
        /// Optional hook. Every formula setter passes the new text and an R1C1 flag to it after the
        /// sheet has been updated.
        /// </summary>
        private IFilterValueApplier _formulaListener;
        /// <summary>
        /// Holds the wrapper last built by the CellType getter or last given to its setter. The
        /// getter builds a fresh wrapper on every read.
        /// </summary>
        private BaseCellType _cellType;
        /// <summary>
        /// Working copy filled by LoadCellStyle and written back by SaveCellStyle. Every member
        /// that edits it calls LoadCellStyle first, so a stale copy from an earlier call is never
        /// saved.
        /// </summary>
        private StyleOverride _cellStyle;
        private Worksheet2 _sheet;

        /// <summary>
        /// Signature shared by the Find match functions, so FindCore and FindNextCore can choose
        /// one per search and call it for each candidate cell. whatString is the text form of what
        /// and stays null in Values mode.
        /// </summary>
        private delegate bool FindPredicate(IRange range, object what, string whatString, bool isPart, bool matchCase, bool matchByte, IDisplayFormat format);

        /// <summary>
        /// GetAddress with its defaults written out: absolute rows and columns, A1 style, relative
        /// to the sheet's $A$1 cell.
        /// </summary>
        public string Address
        {
            get
            {
                return RangeAddressFormatter.FormatAddress(this, true, true, ReferenceStyle.A1, OwnerSheet.Range["$A$1"]);
            }
        }

        /// <summary>
        /// relativeTo defaults to $A$1 because the R1C1 formatter reads its Row and Column as the
        /// base for relative parts. In R1C1 form with rowAbsolute false and base row 0, row index 4
        /// prints as R[4], while an absolute row 4 prints as R5.
        /// </summary>
        public string GetAddress(bool rowAbsolute = true, bool columnAbsolute = true,
            ReferenceStyle referenceStyle = ReferenceStyle.A1, IRange relativeTo = null)
        {
            if (relativeTo == null)
            {
                relativeTo = OwnerSheet.Range["$A$1"];
            }
            return RangeAddressFormatter.FormatAddress(this, rowAbsolute, columnAbsolute, referenceStyle, relativeTo);
        }

        /// <summary>
        /// A sheet prefix is added only when a different worksheet is passed. If that worksheet
        /// also belongs to another workbook and this book has a path, the path is written in
        /// brackets before the name. The name is always quoted, giving 'Name'!$A$1 or
        /// '[path]Name'!$A$1.
        /// </summary>
        public string GetAddressWithSheet(bool rowAbsolute = true, bool columnAbsolute = true,
            ReferenceStyle referenceStyle = ReferenceStyle.A1, IRange relativeTo = null, IWorksheet worksheet = null)
        {
            string prefix = string.Empty;
            Worksheet2 wsImpl = OwnerSheet;
            if (worksheet != null && !ReferenceEquals(worksheet, wsImpl))
            {
                if (!ReferenceEquals(worksheet.Workbook, wsImpl.Book))
                {
                    string path = wsImpl.Book.Path;
                    if (path != null)
                    {
                        prefix = "[" + path + "]";
                    }
                }
                prefix = "'" + prefix + wsImpl.Name + "'!";
            }
            return prefix + GetAddress(rowAbsolute, columnAbsolute, referenceStyle, relativeTo);
        }

        public IFilterValueApplier FormulaListener
        {
            get
            {
                return _formulaListener;
            }
            set
            {
                _formulaListener = value;
            }
        }

        /// <summary>
        /// The unclipped areas, exposed so Union, Hidden and other CellRange instances can read
        /// another range's raw areas.
        /// </summary>
        internal IList<CellRange4> AreaRanges
        {
            get
            {
                return _areaRanges;
            }
        }

        /// <summary>
        /// The clipped areas, exposed so search helpers, finders and formula writers can work on
        /// the exact cell rectangles.
        /// </summary>
        internal IList<CellRange4> CellRanges
        {
            get
            {
                return _cellRanges;
            }
        }

        /// <summary>
        /// Covers only the first area and is tagged Row, so its Count returns that area's row count
        /// and its int indexer steps one row at a time.
        /// </summary>
        public IRange Rows
        {
            get
            {
                return new CellRange(OwnerSheet, _areaRanges[0], ResizeUnit.Row);
            }
        }

        /// <summary>
        /// Covers only the first area and is tagged Column, so its Count returns the column count
        /// and its int indexer steps one column at a time.
        /// </summary>
        public IRange Columns
        {
            get
            {
                return new CellRange(OwnerSheet, _areaRanges[0], ResizeUnit.Column);
            }
        }

        /// <summary>
        /// Covers every area and is tagged Cell, so its Count adds up the cells of all areas.
        /// </summary>
        public IRange Cells
        {
            get
            {
                return new CellRange(OwnerSheet, (IEnumerable<CellRange4>)_areaRanges, ResizeUnit.Cell);
            }
        }

        /// <summary>
        /// A negative start marks a whole-axis area and is reported as 0. Column below follows the
        /// same rule.
        /// </summary>
        public int Row
        {
            get
            {
                int row = _cellRanges[0].Row;
                return (row >= 0) ? row : 0;
            }
        }

        public int Column
        {
            get
            {
                int column = _cellRanges[0].Column;
                return (column >= 0) ? column : 0;
            }
        }

        /// <summary>
        /// Returns MaxRows when the first clipped area has a negative start or count.
        /// BuildCellRanges has already clipped positive counts, so a whole-column area built from
        /// an address reports 1048576 here. ColumnCount follows the same rule with MaxColumns.
        /// </summary>
        public int RowCount
        {
            get
            {
                int rowCount = _cellRanges[0].RowCount;
                int row = _cellRanges[0].Row;
                return (rowCount >= 0 && row >= 0) ? rowCount : MaxRows;
            }
        }

        /// <summary>
        /// Zero-based index of the last row: Row 2 with RowCount 3 gives 4. LastColumn works the
        /// same way.
        /// </summary>
        public int LastRow
        {
            get
            {
                return Row + RowCount - 1;
            }
        }

        public int ColumnCount
        {
            get
            {
                int columnCount = _cellRanges[0].ColumnCount;
                int column = _cellRanges[0].Column;
                return (columnCount >= 0 && column >= 0) ? columnCount : MaxColumns;
            }
        }

        public int LastColumn
        {
            get
            {
                return Column + ColumnCount - 1;
            }
        }

        /// <summary>
        /// Row and Column kinds count only the rows or columns of the first area. Otherwise the
        /// cells of every area are summed inside one checked expression, so the multiply and the
        /// add both throw on overflow, and that is reported as -1. A 10 by 20 area gives 200; the
        /// whole sheet, 1048576 × 16384, passes int.MaxValue and gives -1.
        /// </summary>
        public int Count
        {
            get
            {
                if (_kind == ResizeUnit.Row)
                {
                    return _cellRanges[0].RowCount;
                }
                if (_kind == ResizeUnit.Column)
                {
                    return _cellRanges[0].ColumnCount;
                }
                int count = 0;
                try
                {
                    foreach (CellRange4 range in _cellRanges)
                    {
                        count = checked(count + range.RowCount * range.ColumnCount);
                    }
                }
                catch (OverflowException)
                {
                    return -1;
                }
                return count;
            }
        }

        /// <summary>
        /// Same rule as RowCount but read from the unclipped first area. A positive unclipped count
        /// such as int.MaxValue is returned as it is; only a negative start or count maps to
        /// MaxRows. AreaColumnCount does the same for columns.
        /// </summary>
        internal int AreaRowCount
        {
            get
            {
                int rowCount = _areaRanges[0].RowCount;
                int row = _areaRanges[0].Row;
                return (rowCount >= 0 && row >= 0) ? rowCount : MaxRows;
            }
        }

        internal int AreaColumnCount
        {
            get
            {
                int columnCount = _areaRanges[0].ColumnCount;
                int column = _areaRanges[0].Column;
                return (columnCount >= 0 && column >= 0) ? columnCount : MaxColumns;
            }
        }

        /// <summary>
        /// The sheet returns one style name for the areas. A null or empty name yields null without
        /// a lookup; otherwise the name is looked up in the workbook's style collection.
        /// </summary>
        public IStyle Style
        {
            get
            {
                string styleName = OwnerSheet.GetFormattedText(_areaRanges);
                if (string.IsNullOrEmpty(styleName))
                {
                    return null;
                }
                return OwnerSheet.Book.Styles[styleName];
            }
            set
            {
                // Only styles already registered by name in the workbook's collection are
                // accepted. A null style or an unknown name throws before anything is written.
                if (value == null || !((StyleCollection)(object)OwnerSheet.Book.Styles).Contains(value.Name))
                {
                    throw new ArgumentException(ResourceStrings.ExceptionInvalidValue2);
                }
                if (value != null)
                {
                    OwnerSheet.SetRangeText(_areaRanges, value.Name);
                }
            }
        }

        /// <summary>
        /// With dynamic arrays enabled, all four classic formula properties hand off to their
        /// Formula2 counterparts. Otherwise the getter reads only the first cell. For GetFormula,
        /// every variant in this file sets the first flag for R1C1 forms, the second for non-local
        /// forms and the third for Formula2 forms.
        /// </summary>
        public string Formula
        {
            get
            {
                if (OwnerSheet.Book.dynamicArraysEnabled)
                {
                    return Formula2;
                }
                return OwnerSheet.GetFormula(Row, Column, false, true, false);
            }
            set
            {
                if (OwnerSheet.Book.dynamicArraysEnabled)
                {
                    Formula2 = value;
                    return;
                }
                // The same text goes to every clipped area. The listener is notified after the
                // write, and with iterative calculation on the whole workbook is recalculated.
                OwnerSheet.SetArrayFormula(CellRanges, value, false, true, false);
                if (_formulaListener != null)
                {
                    _formulaListener.ApplyFilterValue(value, false);
                }
                if (OwnerSheet.Core.Workbook.CalculationEngine.IterativeCalculations)
                {
                    OwnerSheet.Book.Calculate();
                }
            }
        }

        /// <summary>
        /// Reads the non-local text and converts it with the culture's to-local table. The setter
        /// converts local text back and assigns Formula, so the listener and recalculation steps
        /// run there.
        /// </summary>
        public string FormulaLocal
        {
            get
            {
                if (OwnerSheet.Book.dynamicArraysEnabled)
                {
                    return Formula2Local;
                }
                string formula = OwnerSheet.GetFormula(Row, Column, false, false, false);
                return ConvertToLocal(formula, ReferenceStyle.A1, false);
            }
            set
            {
                if (OwnerSheet.Book.dynamicArraysEnabled)
                {
                    Formula2Local = value;
                    return;
                }
                Formula = ConvertFromLocal(value, ReferenceStyle.A1, false);
            }
        }

        /// <summary>
        /// R1C1 counterpart of Formula. The setter writes the text to every clipped area and
        /// notifies the listener with the R1C1 flag set.
        /// </summary>
        public string FormulaR1C1
        {
            get
            {
                if (OwnerSheet.Book.dynamicArraysEnabled)
                {
                    return Formula2R1C1;
                }
                return OwnerSheet.GetFormula(Row, Column, true, true, false);
            }
            set
            {
                if (OwnerSheet.Book.dynamicArraysEnabled)
                {
                    Formula2R1C1 = value;
                    return;
                }
                OwnerSheet.SetArrayFormula(CellRanges, value, true, true, false);
                if (_formulaListener != null)
                {
                    _formulaListener.ApplyFilterValue(value, true);
                }
            }
        }

        public string FormulaR1C1Local
        {
            get
            {
                if (OwnerSheet.Book.dynamicArraysEnabled)
                {
                    return Formula2R1C1Local;
                }
                string formula = OwnerSheet.GetFormula(Row, Column, true, false, false);
                return ConvertToLocal(formula, ReferenceStyle.R1C1, false);
            }
            set
            {
                if (OwnerSheet.Book.dynamicArraysEnabled)
                {
                    Formula2R1C1Local = value;
                    return;
                }
                FormulaR1C1 = ConvertFromLocal(value, ReferenceStyle.R1C1, false);
            }
        }

        /// <summary>
        /// Dynamic-array form, used whether or not dynamic arrays are enabled. The setter writes
        /// every clipped area, notifies the listener and recalculates the workbook when iterative
        /// calculation is on.
        /// </summary>
        public string Formula2
        {
            get
            {
                return OwnerSheet.GetFormula(Row, Column, false, true, true);
            }
            set
            {
                OwnerSheet.SetArrayFormula(CellRanges, value, false, true, true);
                if (_formulaListener != null)
                {
                    _formulaListener.ApplyFilterValue(value, false);
                }
                if (OwnerSheet.Core.Workbook.CalculationEngine.IterativeCalculations)
                {
                    OwnerSheet.Book.Calculate();
                }
            }
        }

        /// <summary>
        /// Local A1 text for the dynamic-array form. Conversion runs with canBeArray true in both
        /// directions.
        /// </summary>
        public string Formula2Local
        {
            get
            {
                string formula = OwnerSheet.GetFormula(Row, Column, false, false, true);
                return ConvertToLocal(formula, ReferenceStyle.A1, true);
            }
            set
            {
                Formula2 = ConvertFromLocal(value, ReferenceStyle.A1, true);
            }
        }

        /// <summary>
        /// R1C1 dynamic-array form; the setter follows the same write, notify and recalculate order
        /// as Formula2.
        /// </summary>
        public string Formula2R1C1
        {
            get
            {
                return OwnerSheet.GetFormula(Row, Column, true, true, true);
            }
            set
            {
                OwnerSheet.SetArrayFormula(CellRanges, value, true, true, true);
                if (_formulaListener != null)
                {
                    _formulaListener.ApplyFilterValue(value, true);
                }
                if (OwnerSheet.Core.Workbook.CalculationEngine.IterativeCalculations)
                {
                    OwnerSheet.Book.Calculate();
                }
            }
        }

        /// <summary>
        /// Local R1C1 text for the dynamic-array form, converted in both directions through
        /// ConvertFormula.
        /// </summary>
        public string Formula2R1C1Local
        {
            get
            {
                string formula = OwnerSheet.GetFormula(Row, Column, true, false, true);
                return ConvertToLocal(formula, ReferenceStyle.R1C1, true);
            }
            set
            {
                Formula2R1C1 = ConvertFromLocal(value, ReferenceStyle.R1C1, true);
            }
        }

        /// <summary>
        /// Walks sheet, then book, then model, and returns null at the first link that is absent,
        /// so ConvertFormula can hand the text back unchanged instead of throwing.
        /// </summary>
        private IWorkbook2 GetWorkbookModel()
        {
            Worksheet2 wsImpl = OwnerSheet;
            if (wsImpl == null)
            {
                return null;
            }
            Workbook wb = wsImpl.Book;
            if (wb == null)
            {
                return null;
            }
            return wb.WorkbookModel;
        }

        private string ConvertToLocal(string formula, ReferenceStyle referenceStyle, bool canBeArray)
        {
            return ConvertFormula(formula, referenceStyle, true, canBeArray);
        }

        private string ConvertFromLocal(string formula, ReferenceStyle referenceStyle, bool canBeArray)
        {
            return ConvertFormula(formula, referenceStyle, false, canBeArray);
        }

        /// <summary>
        /// Empty text, an absent model, a null culture, or a culture whose o flag is false all
        /// return the input unchanged. Otherwise the calculation engine rewrites the formula using
        /// the culture's m table when converting to local and its n table otherwise, with the R1C1
        /// and array options passed through.
        /// </summary>
        private string ConvertFormula(string formula, ReferenceStyle referenceStyle, bool toLocal, bool canBeArray)
        {
            if (string.IsNullOrEmpty(formula))
            {
                return formula;
            }
            IWorkbook2 model = GetWorkbookModel();
            if (model == null)
            {
                return formula;
            }
            InvariantFormats culture = model.Culture;
            if (culture == null || !culture.o)
            {
                return formula;
            }
            IReadOnlyDictionary<string, string> names = toLocal ? culture.m : culture.n;
            bool r1C1 = referenceStyle == ReferenceStyle.R1C1;
            try
            {
                return model.CalculationEngine.ReplaceFormulaText(formula, names, r1C1, canBeArray);
            }
            catch (InvalidFormulaException ex)
            {
                // A parse failure is rethrown with the first cell's address added to the message,
                // so the caller learns which cell's formula was rejected.
                throw new InvalidFormulaException("The formula in " + new CellRange4(Row, Column, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// The getter reads the first cell with the same flags as the classic A1 Formula getter.
        /// The setter writes only the first clipped area through SetFormulaRange, so any other
        /// areas of a multi-area range are left as they were.
        /// </summary>
        public string FormulaArray
        {
            get
            {
                return OwnerSheet.GetFormula(Row, Column, false, true, false);
            }
            set
            {
                // CellRanges.First() throws if the area list is empty.
                OwnerSheet.SetFormulaRange(CellRanges.First(), value, false, true);
            }
        }

        public string FormulaArrayR1C1
        {
            get
            {
                return OwnerSheet.GetFormula(Row, Column, true, true, false);
            }
            set
            {
                OwnerSheet.SetFormulaRange(CellRanges.First(), value, true, true);
            }
        }

        /// <summary>
        /// Answers from the sheet over all clipped areas. Find, Replace and GetFormulaOrText branch
        /// on this flag to choose between formula text and formatted value.
        /// </summary>
        public bool HasFormula
        {
            get
            {
                return OwnerSheet.ContainsValues(CellRanges);
            }
        }

        /// <summary>
        /// Answers from the sheet over all clipped areas.
        /// </summary>
        public bool HasArray
        {
            get
            {
                return OwnerSheet.ContainsFormulas(CellRanges);
            }
        }

        /// <summary>
        /// Looks up the block that holds the first cell through GetMergeArea. An empty result
        /// yields null, so callers must check before using it.
        /// </summary>
        public IRange CurrentArray
        {
            get
            {
                CellRange4 arrayRange = OwnerSheet.GetMergeArea(Row, Column);
                if (arrayRange.IsEmpty)
                {
                    return null;
                }
                return new CellRange(OwnerSheet, arrayRange, ResizeUnit.Cell);
            }
        }

        /// <summary>
        /// Copies each clipped area with the column start and count set to -1. CellRange4 is a
        /// struct, so the copy leaves _cellRanges untouched. The constructor's BuildCellRanges
        /// turns -1 into column 0 with count int.MaxValue, so each area then spans every column of
        /// its rows, and the Row kind makes Count report rows.
        /// </summary>
        public IRange EntireRow
        {
            get
            {
                var rangeList = new List<CellRange4>();
                for (int index = 0; index < _cellRanges.Count; index++)
                {
                    CellRange4 r = _cellRanges[index];
                    r.Column = -1;
                    r.ColumnCount = -1;
                    rangeList.Add(r);
                }
                return new CellRange(OwnerSheet, (IEnumerable<CellRange4>)rangeList, ResizeUnit.Row);
            }
        }

        /// <summary>
        /// Mirror of EntireRow: rows are set to -1 so each area covers every row of its columns,
        /// and the Column kind makes Count report columns.
        /// </summary>
        public IRange EntireColumn
        {
            get
            {
                var rangeList = new List<CellRange4>();
                for (int index = 0; index < _cellRanges.Count; index++)
                {
                    CellRange4 r = _cellRanges[index];
                    r.Row = -1;
                    r.RowCount = -1;
                    rangeList.Add(r);
                }
                return new CellRange(OwnerSheet, (IEnumerable<CellRange4>)rangeList, ResizeUnit.Column);
            }
        }

        /// <summary>
        /// Runs every clipped area through the sheet's NormalizeRange. If none of them changes,
        /// this same instance is returned; otherwise a new Cell-kind range over the widened areas
        /// is built.
        /// </summary>
        public IRange EntireMergeArea
        {
            get
            {
                bool identical = true;
                var mergeAreaList = new List<CellRange4>();
                foreach (CellRange4 range in _cellRanges)
                {
                    CellRange4 mergeArea = OwnerSheet.NormalizeRange(range);
                    mergeAreaList.Add(mergeArea);
                    if (!mergeArea.Equals(range))
                    {
                        identical = false;
                    }
                }
                if (identical)
                {
                    return this;
                }
                return new CellRange(OwnerSheet, (IEnumerable<CellRange4>)mergeAreaList, ResizeUnit.Cell);
            }
        }

        /// <summary>
        /// Uses only the first cell. This instance is returned when it already consists of exactly
        /// that normalised area.
        /// </summary>
        public IRange MergeArea
        {
            get
            {
                CellRange4 mergeArea = OwnerSheet.NormalizeRange(new CellRange4(Row, Column, 1, 1));
                if (_cellRanges.Count == 1 && mergeArea.Equals(_cellRanges[0]))
                {
                    return this;
                }
                return new CellRange(OwnerSheet, mergeArea, ResizeUnit.Cell);
            }
        }

        /// <summary>
        /// Passes a fixed set of five kinds instead of the UsedRangeType.All default that
        /// GetUsedRange applies when called directly.
        /// </summary>
        public IRange UsedRange
        {
            get
            {
                return GetUsedRange(
                    UsedRangeType.Data |
                    UsedRangeType.Style |
                    UsedRangeType.Axis |
                    UsedRangeType.Comment |
                    UsedRangeType.Merge
                    );
            }
        }

        /// <summary>
        /// Computed only within the first clipped area. An empty result yields null, so callers
        /// must check.
        /// </summary>
        public IRange GetUsedRange(UsedRangeType usedRangeType = UsedRangeType.All)
        {
            CellRange4 usedRange = OwnerSheet.ComputeUsedRange(CellRanges[0], usedRangeType, UsedRangeOptions.Default);
            if (!usedRange.IsEmpty)
            {
                return new CellRange(OwnerSheet, usedRange, ResizeUnit.Cell);
            }
            return null;
        }

        /// <summary>
        /// The getter takes one of three paths: a single-cell instance reads its stored position, a
        /// one-by-one first area reads Row and Column, and anything larger returns a
        /// two-dimensional array of the first area's display values. Doubles are rounded to 15
        /// significant digits when AutoRoundValue is set, and barcode and sparkline payloads are
        /// replaced by wrapper objects.
        /// </summary>
        public object Value
        {
            get
            {
                object value;
                if (_single)
                {
                    value = OwnerSheet.GetCellValueRaw(_singleRow, _singleColumn, true);
                    if (value is double && OwnerSheet.Book.AutoRoundValue)
                    {
                        value = NumericHelper.RoundTo15Digits((double)value);
                    }
                    else if (value is BarcodeOptions2)
                    {
                        value = ConvertBarcode((BarcodeOptions2)value, _singleRow, _singleColumn);
                    }
                    else if (value is SparklineExValueInfo)
                    {
                        value = ConvertSparkline((SparklineExValueInfo)value);
                    }
                    else if (value is RangeKey)
                    {
                        // Only the single-cell path turns a stored RangeKey into CalcError.Value;
                        // the other two paths return such a value unchanged.
                        value = CalcError.Value;
                    }
                    return value;
                }

                if (RowCount == 1 && ColumnCount == 1)
                {
                    value = OwnerSheet.GetCellValueRaw(Row, Column, true);
                    if (value is double && OwnerSheet.Book.AutoRoundValue)
                    {
                        value = NumericHelper.RoundTo15Digits((double)value);
                    }
                    else if (value is BarcodeOptions2)
                    {
                        value = ConvertBarcode((BarcodeOptions2)value, Row, Column);
                    }
                    else if (value is SparklineExValueInfo)
                    {
                        value = ConvertSparkline((SparklineExValueInfo)value);
                    }
                    return value;
                }

                // Only the first area is read. For B2:C3 the result is a 2 by 2 array whose
                // element [0,0] is B2 and [1,1] is C3.
                int row = RowCount;
                int column = ColumnCount;
                object[,] valArray = OwnerSheet.GetDisplayValues(Row, Column, row, column);
                ConvertValueArray(Row, Column, row, column, valArray);
                return valArray;
            }
            // With iterative calculation on, values go to every area and then the whole workbook
            // is recalculated.
            set
            {
                if (OwnerSheet.Core.Workbook.CalculationEngine.IterativeCalculations)
                {
                    OwnerSheet.SetRangeValues(CellRanges, value, OwnerSheet.Book.AutoParse);
                    OwnerSheet.Book.Calculate();
                    return;
                }
                // A single cell on a sheet that needs no change events, in a workbook with no
                // formulas, is written through SetValue, which is called without the AutoParse
                // flag. Every other case writes all areas through SetRangeValues with AutoParse.
                if (_single && !OwnerSheet.NeedsChangeEvents && !OwnerSheet.Core.Workbook.HasFormulas)
                {
                    OwnerSheet.SetValue(_singleRow, _singleColumn, value);
                    return;
                }
                OwnerSheet.SetRangeValues(CellRanges, value, OwnerSheet.Book.AutoParse);
            }
        }

        /// <summary>
        /// Read from the top-left cell of the first clipped area; an empty or null area list reads
        /// as None. Setting None removes the stored flags from every area, and any other value
        /// stores the enum's integer for every area.
        /// </summary>
        public IgnoredErrorType IgnoredError
        {
            get
            {
                if (CellRanges != null && CellRanges.Count > 0)
                {
                    return (IgnoredErrorType)OwnerSheet.Core.Borders.Cells.GetValueAt(CellRanges[0].Row, CellRanges[0].Column);
                }
                return IgnoredErrorType.None;
            }
            set
            {
                if (value == IgnoredErrorType.None)
                {
                    OwnerSheet.Core.Borders.Cells.RemoveRects(CellRanges);
                    return;
                }
                OwnerSheet.Core.Borders.Cells.Add((IEnumerable<CellRange4>)CellRanges, (int)value);
            }
        }

        /// <summary>
        /// Reads the first cell through GetValueOrEmpty, with the same rounding and wrapper
        /// conversion as Value but no RangeKey mapping.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                object value = OwnerSheet.GetValueOrEmpty(Row, Column);
                if (value is double && OwnerSheet.Book.AutoRoundValue)
                {
                    value = NumericHelper.RoundTo15Digits((double)value);
                }
                else
                {
                    var barcode = value as BarcodeOptions2;
                    if (barcode != null)
                    {
                        value = ConvertBarcode(barcode, Row, Column);
                    }
                    else
                    {
                        var sparkline = value as SparklineExValueInfo;
                        if (sparkline != null)
                        {
                            value = ConvertSparkline(sparkline);
                        }
                    }
                }
                return value;
            }
            set
            {
                // Ranges as tall as the sheet or as wide as the sheet are refused, so whole rows
                // and whole columns cannot take a default value.
                if (RowCount >= MaxRows || ColumnCount >= MaxColumns)
                {
                    throw new ArgumentException(CellMessages.InvalidDefaultValueRangeFor(OwnerSheet.Book.Culture));
                }
                // Text starting with "=" is stored as a dynamic formula through SetFormulaCore.
                // Everything else, including null, goes to SetValueCore.
                var str = value as string;
                if (str != null && str.StartsWith("=", StringComparison.OrdinalIgnoreCase))
                {
                    SetFormulaCore(str);
                    return;
                }
                SetValueCore(value);
            }
        }

        /// <summary>
        /// Searches for a number in changingCell that makes this cell's numeric value reach goal.
        /// It first tries a straight-line fit; failing that, it scores seed inputs to pick a start
        /// point and runs RootFinder.FindRoot. On failure the old value is put back and false is
        /// returned. Every trial writes changingCell, so the sheet is changed during the search.
        /// </summary>
        public bool GoalSeek(double goal, IRange changingCell)
        {
            _ = Value;
            // A cell inside a spilled result has no formula of its own. The spill owner's text
            // lets such a cell pass the formula check below.
            string spillFormula = OwnerSheet.Core.CellData.SpillManager.GetOwnerText(Row, Column);
            // Cells.Count covers every area, so both sides must be exactly one cell. A multi-area
            // range also fails here.
            if (Cells.Count > 1 || changingCell.Cells.Count > 1)
            {
                throw new ArgumentException(CellMessages.MustBeASingleCell);
            }
            if (string.IsNullOrEmpty(Formula) && string.IsNullOrEmpty(spillFormula))
            {
                throw new ArgumentException(CellMessages.CellMustContainAFormula);
            }
            // The changing cell must hold a plain value. A formula there would be overwritten by
            // every trial.
            if (!string.IsNullOrEmpty(changingCell.Formula))
            {
                throw new ArgumentException(CellMessages.ChangingCellMustContainAValue);
            }

            // The fixed seed makes the random substitutes below repeat from run to run.
            var random = new Random(10086);
            object oldValue = changingCell.Value;
            bool hasError = true;
            // Date mode applies when the changing cell held a DateTime. Trial inputs must then be
            // valid date serials, and the derivative step becomes one whole unit.
            bool isDateTime = changingCell.Value is DateTime;

            // Writes x into the changing cell and returns (true, result) when this cell evaluates
            // to a double. In date mode an invalid serial is replaced by a random integer from a
            // fixed range. A result that is not a number returns false with a large random value,
            // so any distance measured from it is large.
            Func<double, Tuple<bool, double>> objective = x =>
            {
                if (isDateTime && !DateSerial.IsValidSerial(x))
                {
                    changingCell.Value = random.Next(-657435, 2958466);
                }
                else
                {
                    changingCell.Value = x;
                }
                object result = Value;
                if (result is double)
                {
                    return new Tuple<bool, double>(true, (double)result);
                }
                return new Tuple<bool, double>(false, random.NextDouble() * double.MaxValue / 2d);
            };

            // If slope and intercept come back from a line fit, goal is solved directly. For f(x)
            // = 2x + 1 and goal 7 the guess is (7 - 1) / 2 = 3. That guess is kept only if
            // evaluating it lands within MaximumChange of goal.
            bool fitted;
            double slope;
            double intercept;
            (fitted, slope, intercept) = RootFinder.TryLinearFit(objective);
            if (fitted)
            {
                double guess = (goal - intercept) / slope;
                bool correct;
                double guessValue;
                (correct, guessValue) = objective(guess);
                if (correct && Math.Abs(guessValue - goal) < OwnerSheet.Book.Options.Formulas.MaximumChange)
                {
                    changingCell.Value = guess;
                    return true;
                }
            }

            // Returns a step size rather than a slope. It evaluates f at x and at x + step, takes
            // diff = f - goal at both points, and returns diff divided by the slope estimate (diff
            // - diffStep) / step. With step 1e-5, diff 4 and diffStep 4.00002 the slope is -2, so
            // it returns -2. findBestGuess then tries that returned number as an input.
            Func<double, double> derivative = x =>
            {
                try
                {
                    double step = 1e-05;
                    if (isDateTime)
                    {
                        step = 1d;
                    }
                    object saved = changingCell.Value;
                    changingCell.Value = x;
                    object fx = Value;
                    changingCell.Value = x + step;
                    object fxStep = Value;
                    double diff = 0d;
                    double diffStep = 0d;
                    // Both evaluations numeric: the differences are kept and hasError is cleared.
                    // If neither is numeric, both differences stay 0 and 0 / 0 gives NaN, which
                    // findBestGuess skips. Any exception yields 0.
                    if (fx is double && fxStep is double)
                    {
                        diff = (double)fx - goal;
                        diffStep = (double)fxStep - goal;
                        hasError = false;
                    }
                    else if (fx is double || fxStep is double)
                    {
                        hasError = false;
                        return 0d;
                    }
                    changingCell.Value = saved;
                    return diff / ((diff - diffStep) / step);
                }
                catch (Exception)
                {
                    return 0d;
                }
            };

            // For each seed, scores both the number from derivative and the seed itself by |f -
            // goal| and keeps the input with the smallest distance. Candidates that are zero,
            // infinite, NaN or non-numeric, or invalid serials in date mode, are skipped. If
            // nothing scores, 0 is returned.
            Func<double[], double> findBestGuess = guesses =>
            {
                double bestDistance = double.MaxValue;
                double best = 0d;
                foreach (double guess in guesses)
                {
                    double next = derivative(guess);
                    if (next != 0d && !double.IsInfinity(next) && !double.IsNaN(next))
                    {
                        Tuple<bool, double> nextResult = objective(next);
                        if (isDateTime && !DateSerial.IsValidSerial(next))
                        {
                            nextResult = new Tuple<bool, double>(false, nextResult.Item2);
                        }
                        if (nextResult.Item1)
                        {
                            double distance = Math.Abs(nextResult.Item2 - goal);
                            if (distance < bestDistance)
                            {
                                best = next;
                                bestDistance = distance;
                            }
                        }
                    }
                    Tuple<bool, double> guessResult = objective(guess);
                    if (guessResult.Item1)
                    {
                        double distance = Math.Abs(guessResult.Item2 - goal);
                        if (distance < bestDistance)
                        {
                            best = guess;
                            bestDistance = distance;
                        }
                    }
                }
                return best;
            };

            // In date mode the library seeds are replaced by three fixed serial numbers.
            double[] guessesOfX = RootFinder.SeedValues;
            if (isDateTime)
            {
                guessesOfX = new double[] { 36526d, 25569d, 73051d };
            }
            double start = findBestGuess(guessesOfX);
            // hasError is cleared only inside derivative, when at least one of its two evaluations
            // gave a number. Still being true here means the formula never produced a number at
            // any seed.
            if (hasError)
            {
                throw new ArgumentException(CellMessages.FormulaInCellMustResultInANumber);
            }
            // The root tolerance is MaximumChange capped at 1e-5: a setting of 0.001 gives 1e-5,
            // and a setting of 1e-7 stays 1e-7.
            double tolerance = OwnerSheet.Book.Options.Formulas.MaximumChange > 1e-05 ? 1e-05 : OwnerSheet.Book.Options.Formulas.MaximumChange;
            double solution = RootFinder.FindRoot(objective, goal, start, tolerance, OwnerSheet.Book.Options.Formulas.MaximumIterations);
            // The final answer only has to come within MaximumChange of goal, not within the
            // tighter tolerance used during the search.
            if (Math.Abs(objective(solution).Item2 - goal) <= OwnerSheet.Book.Options.Formulas.MaximumChange)
            {
                changingCell.Value = solution;
                return true;
            }
            // On failure the value read before the search is written back, so the trial writes
            // leave no lasting change.
            changingCell.Value = oldValue;
            return false;
        }

        /// <summary>
        /// Writes every clipped area through SetRangeObjects with the workbook's AutoParse flag,
        /// then recalculates the whole book only when iterative calculation is on.
        /// </summary>
        private void SetValueCore(object value)
        {
            OwnerSheet.SetRangeObjects(CellRanges, value, OwnerSheet.Book.AutoParse);
            if (OwnerSheet.Core.Workbook.CalculationEngine.IterativeCalculations)
            {
                OwnerSheet.Book.Calculate();
            }
        }

        /// <summary>
        /// Writes the text as a dynamic formula to every clipped area, then notifies the listener
        /// and recalculates under the same conditions as the Formula setters.
        /// </summary>
        private void SetFormulaCore(string formula)
        {
            OwnerSheet.SetDynamicFormula(CellRanges, formula, false, true, false);
            if (_formulaListener != null)
            {
                _formulaListener.ApplyFilterValue(formula, false);
            }
            if (OwnerSheet.Core.Workbook.CalculationEngine.IterativeCalculations)
            {
                OwnerSheet.Book.Calculate();
            }
        }

        /// <summary>
        /// Text of the first area, fetched in one call that covers its full row and column count.
        /// </summary>
        public string Text
        {
            get
            {
                return OwnerSheet.GetText(Row, Column, RowCount, ColumnCount);
            }
        }

        /// <summary>
        /// Does nothing while calculation is disabled. With iterative calculation on, the whole
        /// workbook is recalculated instead of only these cells.
        /// </summary>
        public void Calculate()
        {
            if (OwnerSheet.Book.EnableCalculation)
            {
                if (OwnerSheet.Core.Workbook.CalculationEngine.IterativeCalculations)
                {
                    OwnerSheet.Book.Calculate();
                    return;
                }
                OwnerSheet.Core.CalculationOptions.RecalcCells(_cellRanges, true);
            }
        }

        /// <summary>
        /// Marks every clipped area for recalculation in the core model.
        /// </summary>
        public void Dirty()
        {
            OwnerSheet.Core.Dirty(_cellRanges);
        }

        /// <summary>
        /// Created once from the style target, so reads always show the format now stored for the
        /// areas, including changes made elsewhere.
        /// </summary>
        public IFont Font
        {
            get
            {
                if (_font == null)
                {
                    _font = new FontFormat(_styleTarget, OwnerSheet.Book);
                }
                return _font;
            }
        }

        /// <summary>
        /// Built over the style target and this range. ApplyBorders goes through this wrapper when
        /// it clears every edge.
        /// </summary>
        public IBorders Borders
        {
            get
            {
                if (_borders == null)
                {
                    _borders = new Borders(_styleTarget, this);
                }
                return _borders;
            }
        }

        /// <summary>
        /// Created once over the style target with the default colour source passed in.
        /// </summary>
        public IInterior Interior
        {
            get
            {
                if (_interior == null)
                {
                    _interior = new InteriorFormat(_styleTarget, DefaultColorSource.a);
                }
                return _interior;
            }
        }

        /// <summary>
        /// A null format code reads as "General".
        /// </summary>
        public string NumberFormat
        {
            get
            {
                CellFormat3 fmt = _styleTarget.GetFormat();
                if (fmt.FormatCode != null)
                {
                    return fmt.FormatCode;
                }
                return "General";
            }
            set
            {
                // The format cache is asked for a formatter for the new code before the style
                // change is applied. Only FormatCode is flagged as applied, so the fonts, fills
                // and other parts of the cells' formats stay as they are.
                OwnerSheet.Book.WorkbookModel.RenderContext.FormatCache.GetFormatter(value, ((WorkbookContext3)OwnerSheet.Book).Culture);
                var ss = new CellFormat3();
                ss.FormatCode = value;
                ss.AppliedFlags = StyleParts.FormatCode;
                _styleTarget.ApplyFormat(ss, true);
            }
        }

        /// <summary>
        /// Stored in the alignment's JustifyLastLine field. A format with no alignment reads as
        /// false, and the setter flags only JustifyLastLine.
        /// </summary>
        public bool AddIndent
        {
            get
            {
                CellFormat3 fmt = _styleTarget.GetFormat();
                if (fmt.Alignment == null)
                {
                    return false;
                }
                return fmt.Alignment.JustifyLastLine;
            }
            set
            {
                var ss = new CellFormat3();
                ss.Alignment = new CellAlignment2();
                ss.Alignment.JustifyLastLine = value;
                ss.Alignment.AppliedFlags |= CellAlignmentParts.JustifyLastLine;
                _styleTarget.ApplyFormat(ss, true);
            }
        }

        /// <summary>
        /// Reads 0 when the format has no alignment. The setter may also change orientation and
        /// alignment, as described below.
        /// </summary>
        public int IndentLevel
        {
            get
            {
                CellFormat3 fmt = _styleTarget.GetFormat();
                if (fmt.Alignment == null)
                {
                    return 0;
                }
                return fmt.Alignment.IndentLevel;
            }
            set
            {
                var ss = new CellFormat3();
                ss.Alignment = new CellAlignment2();
                ss.Alignment.IndentLevel = value;
                // A positive level adjusts other settings first. An orientation of 90 or -90 is
                // reset to 0 through its own setter, which applies at once. Then orientation 255
                // forces Bottom vertical alignment unless the current one is Top, Bottom or
                // Distributed, while any other orientation forces Left horizontal alignment unless
                // it is Right or Distributed. Example: orientation 90, Center alignment, level 2
                // ends with orientation 0, Left and indent 2.
                if (value > 0)
                {
                    if (Orientation == 90 || Orientation == -90)
                    {
                        Orientation = 0;
                    }
                    if (Orientation == 255)
                    {
                        if (VerticalAlignment != VerticalAlignment.Top
                            && VerticalAlignment != VerticalAlignment.Bottom
                            && VerticalAlignment != VerticalAlignment.Distributed)
                        {
                            ss.Alignment.VerticalAlign = VerticalAlignment.Bottom;
                            ss.Alignment.AppliedFlags |= CellAlignmentParts.VAlignment;
                        }
                    }
                    else
                    {
                        if (HorizontalAlignment != HorizontalAlignment.Right
                            && HorizontalAlignment != HorizontalAlignment.Distributed)
                        {
                            ss.Alignment.HorizontalAlign = HorizontalAlignment.Left;
                            ss.Alignment.AppliedFlags |= CellAlignmentParts.HAlignment;
                        }
                    }
                }
                // Assigned after the branches, so Alignment is the only applied style part. The
                // alignment's own flags then gain Indent on top of any set above.
                ss.AppliedFlags = StyleParts.Alignment;
                ss.Alignment.AppliedFlags |= CellAlignmentParts.Indent;
                _styleTarget.ApplyFormat(ss, true);
            }
        }

        /// <summary>
        /// Stored rotations from 0 to 90 read as they are, 255 reads as 255, and other stored
        /// values above 90 read as negative: 135 reads as -45.
        /// </summary>
        public int Orientation
        {
            get
            {
                CellFormat3 fmt = _styleTarget.GetFormat();
                if (fmt.Alignment == null)
                {
                    return 0;
                }
                int orientation = (int)fmt.Alignment.TextRotation;
                if (orientation > 90 && orientation != 255)
                {
                    orientation = -(orientation - 90);
                }
                return orientation;
            }
            set
            {
                // Accepts -90 through 90, or 255. Negative angles are stored as 90 plus the
                // magnitude, so -45 is stored as 135, the inverse of the getter's mapping.
                if ((value > 90 && value != 255) || value < -90)
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (value < 0)
                {
                    value = -value + 90;
                }
                var ss = new CellFormat3();
                ss.Alignment = new CellAlignment2();
                ss.Alignment.TextRotation = value;
                ss.Alignment.AppliedFlags = CellAlignmentParts.TextRotation;
                _styleTarget.ApplyFormat(ss, true);
            }
        }

        /// <summary>
        /// Reads false when the format has no alignment; the setter flags only ShrinkToFit.
        /// </summary>
        public bool ShrinkToFit
        {
            get
            {
                CellFormat3 fmt = _styleTarget.GetFormat();
                if (fmt.Alignment == null)
                {
                    return false;
                }
                return fmt.Alignment.ShrinkToFit;
            }
            set
            {
                var ss = new CellFormat3();
                ss.Alignment = new CellAlignment2();
                ss.Alignment.ShrinkToFit = value;
                ss.Alignment.AppliedFlags = CellAlignmentParts.ShrinkToFit;
                _styleTarget.ApplyFormat(ss, true);
            }
        }

        /// <summary>
        /// Reads false when the format has no alignment; the setter flags only WrapText.
        /// </summary>
        public bool WrapText
        {
            get
            {
                CellFormat3 fmt = _styleTarget.GetFormat();
                if (fmt.Alignment == null)
                {
                    return false;
                }
                return fmt.Alignment.WrapText;
            }
            set
            {
                var ss = new CellFormat3();
                ss.Alignment = new CellAlignment2();
                ss.Alignment.WrapText = value;
                ss.Alignment.AppliedFlags = CellAlignmentParts.WrapText;
                _styleTarget.ApplyFormat(ss, true);

                // Turning wrap on for text at orientation 0 also updates a per-row flag on the
                // sheet's column axis for this range's rows. The flag is set to true unless
                // CheckRange reports true for those rows.
                if (value && Orientation == 0)
                {
                    var sheet = (Worksheet3)OwnerSheet.Core;
                    bool? autoFit = sheet.ColumnAxis.WrapRuns.CheckRange(Row, RowCount);
                    sheet.ColumnAxis.SetFontFlag(Row, RowCount, !autoFit.HasValue || !autoFit.Value);
                }
            }
        }

        /// <summary>
        /// Reads General when the format has no alignment.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                CellFormat3 fmt = _styleTarget.GetFormat();
                if (fmt.Alignment == null)
                {
                    return HorizontalAlignment.General;
                }
                return fmt.Alignment.HorizontalAlign;
            }
            set
            {
                var ss = new CellFormat3();
                ss.Alignment = new CellAlignment2();

                HorizontalAlignment alignment;
                // On merged ranges CenterContinuous is stored as Center.
                if (value == HorizontalAlignment.CenterContinuous && MergeCells)
                {
                    alignment = HorizontalAlignment.Center;
                }
                else
                {
                    alignment = value;
                }

                ss.Alignment.HorizontalAlign = alignment;
                ss.Alignment.AppliedFlags = CellAlignmentParts.HAlignment;
                // The switch tests the requested value, not the stored one. Anything other than
                // Left, Right and Distributed, including CenterContinuous, also resets the indent
                // to 0 and flags Alignment as applied.
                switch (value)
                {
                    case HorizontalAlignment.Left:
                    case HorizontalAlignment.Right:
                    case HorizontalAlignment.Distributed:
                        break;
                    default:
                        ss.Alignment.IndentLevel = 0;
                        ss.AppliedFlags = StyleParts.Alignment;
                        ss.Alignment.AppliedFlags |= CellAlignmentParts.Indent;
                        break;
                }
                _styleTarget.ApplyFormat(ss, true);
            }
        }

        /// <summary>
        /// Reads Bottom when the format has no alignment; the setter flags only the vertical part.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get
            {
                CellFormat3 fmt = _styleTarget.GetFormat();
                if (fmt.Alignment == null)
                {
                    return VerticalAlignment.Bottom;
                }
                return fmt.Alignment.VerticalAlign;
            }
            set
            {
                var ss = new CellFormat3();
                ss.Alignment = new CellAlignment2();
                ss.Alignment.VerticalAlign = value;
                ss.Alignment.AppliedFlags = CellAlignmentParts.VAlignment;
                _styleTarget.ApplyFormat(ss, true);
            }
        }

        /// <summary>
        /// Row-kind and Column-kind ranges widen to entire rows or columns before asking the sheet,
        /// while Cell-kind ranges pass their areas as they are. The setter uses the same choice.
        /// </summary>
        public bool Hidden
        {
            get
            {
                IList<CellRange4> tempRangeList = _areaRanges;
                switch (_kind)
                {
                    case ResizeUnit.Row:
                        tempRangeList = ((CellRange)EntireRow).AreaRanges;
                        break;
                    case ResizeUnit.Column:
                        tempRangeList = ((CellRange)EntireColumn).AreaRanges;
                        break;
                }
                // A null answer from the sheet reads as false, just like an explicit false.
                bool? hidden = OwnerSheet.GetHiddenState(tempRangeList);
                return hidden.HasValue && hidden.Value;
            }
            set
            {
                IList<CellRange4> tempRangeList = _areaRanges;
                switch (_kind)
                {
                    case ResizeUnit.Row:
                        tempRangeList = ((CellRange)EntireRow).AreaRanges;
                        break;
                    case ResizeUnit.Column:
                        tempRangeList = ((CellRange)EntireColumn).AreaRanges;
                        break;
                }
                OwnerSheet.SetHidden(tempRangeList, value);
            }
        }

        /// <summary>
        /// The setter marks only Locked as modified in the protection part. FormulaHidden below
        /// marks only Hidden, so setting one never changes the other.
        /// </summary>
        public bool Locked
        {
            get
            {
                return _styleTarget.GetFormat().Protection.IsLocked;
            }
            set
            {
                var format = new CellFormat3();
                format.Protection.IsLocked = value;
                format.Protection.Modified = ProtectionState.Locked;
                _styleTarget.ApplyFormat(format, true);
            }
        }

        /// <summary>
        /// A new CellFormat2 wrapper on every read. Find and Replace compare these through
        /// DisplayFormatEquals.
        /// </summary>
        public IDisplayFormat DisplayFormat
        {
            get
            {
                return new CellFormat2(this);
            }
        }

        /// <summary>
        /// Reads and writes the protection part's IsHidden flag, marked through Modified = Hidden.
        /// </summary>
        public bool FormulaHidden
        {
            get
            {
                return _styleTarget.GetFormat().Protection.IsHidden;
            }
            set
            {
                var format = new CellFormat3();
                format.Protection.IsHidden = value;
                format.Protection.Modified = ProtectionState.Hidden;
                _styleTarget.ApplyFormat(format, true);
            }
        }

        /// <summary>
        /// Reads the enum's default value when the format has no alignment.
        /// </summary>
        public ReadingOrder ReadingOrder
        {
            get
            {
                CellFormat3 fmt = _styleTarget.GetFormat();
                if (fmt.Alignment == null)
                {
                    return default(ReadingOrder);
                }
                return fmt.Alignment.TextReadingOrder;
            }
            set
            {
                var format = new CellFormat3();
                format.Alignment = new CellAlignment2();
                format.Alignment.TextReadingOrder = value;
                format.Alignment.AppliedFlags = CellAlignmentParts.ReadingOrder;
                _styleTarget.ApplyFormat(format, true);
            }
        }

        /// <summary>
        /// The IAreas view is this object itself. Areas.Count is the number of areas, while the
        /// class's own Count is a number of cells.
        /// </summary>
        public IAreas Areas
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Number of clipped areas, which always equals the number of unclipped ones.
        /// </summary>
        int IAreas.Count
        {
            get { return _cellRanges.Count; }
        }

        /// <summary>
        /// A range with one area returns itself. With more, wrappers built from _areaRanges are
        /// created once and reused on later reads.
        /// </summary>
        IRange IAreas.this[int index]
        {
            get
            {
                if (index < 0 || index >= Areas.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (Areas.Count == 1)
                {
                    return this;
                }
                if (_areaList == null)
                {
                    _areaList = new List<CellRange>();
                    foreach (CellRange4 subRange in _areaRanges)
                    {
                        _areaList.Add(new CellRange(OwnerSheet, subRange, ResizeUnit.Cell));
                    }
                }
                return _areaList[index];
            }
        }

        /// <summary>
        /// Yields each area in order through the IAreas indexer, so a one-area range yields itself
        /// once.
        /// </summary>
        IEnumerator<IRange> IEnumerable<IRange>.GetEnumerator()
        {
            for (int index = 0; index < Areas.Count; index++)
            {
                yield return ((IAreas)this)[index];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<IRange>)this).GetEnumerator();
        }

        /// <summary>
        /// Padding lives in the per-cell style override as text. It is parsed back on read, and
        /// absent text reads as padding 0. The setter casts value to CellPadding, so it only
        /// accepts that implementation.
        /// </summary>
        public ICellPadding CellPadding
        {
            get
            {
                LoadCellStyle();
                if (_cellStyle.CellPadding == null)
                {
                    return new CellPadding(0);
                }
                return new CellPadding(PaddingValues.Parse(_cellStyle.CellPadding));
            }
            set
            {
                LoadCellStyle();
                _cellStyle.CellPadding = ((CellPadding)(object)value).Padding.ToString();
                SaveCellStyle();
            }
        }

        /// <summary>
        /// Stored in the per-cell style override; null means none was set.
        /// </summary>
        public string Watermark
        {
            get
            {
                LoadCellStyle();
                if (_cellStyle.WaterMark == null)
                {
                    return null;
                }
                return _cellStyle.WaterMark;
            }
            set
            {
                LoadCellStyle();
                _cellStyle.WaterMark = value;
                SaveCellStyle();
            }
        }

        /// <summary>
        /// Creates a default 11-point label font when none exists. The override is saved on every
        /// read, so even calling the getter writes an override to all areas.
        /// </summary>
        public ILabelOptions LabelOptions
        {
            get
            {
                LoadCellStyle();
                if (_cellStyle.LabelData == null)
                {
                    var effect = new NamedEffect();
                    var font = new FontKey();
                    font.Size = 11d;
                    font.FontNames = new string[] { "Calibri" };
                    effect.Fill = font;
                    _cellStyle.LabelData = effect;
                }
                SaveCellStyle();
                return new LabelOptions(_cellStyle.LabelData, this);
            }
        }

        /// <summary>
        /// Whole-row ranges read the row store, whole-column ranges read the column store, and
        /// anything else reads the value resolved at the first cell.
        /// </summary>
        internal void LoadCellStyle()
        {
            StyleOverride style;
            if (_kind == ResizeUnit.Row && ColumnCount == MaxColumns)
            {
                style = OwnerSheet.Core.CellFills.Rows.GetFirstValue(CellRanges);
            }
            else if (_kind == ResizeUnit.Column && RowCount == MaxRows)
            {
                style = OwnerSheet.Core.CellFills.Columns.GetFirstValue(CellRanges);
            }
            else
            {
                style = OwnerSheet.Core.CellFills.ResolveValue(Row, Column, true);
            }
            // With nothing stored, a fresh empty override is used. Otherwise the stored one is
            // cloned, so edits to _cellStyle reach the store only through SaveCellStyle.
            if (style == null)
            {
                _cellStyle = new StyleOverride();
                return;
            }
            _cellStyle = (StyleOverride)style.Clone();
        }

        /// <summary>
        /// Mirrors LoadCellStyle. Whole rows are stored as a one-column strip per area keyed by row
        /// span, for example rows 3 to 5 as region (3, 0, 3, 1). Whole columns become a one-row
        /// strip keyed by column span, and other ranges are stored per cell. Each store gets its
        /// own clone, so later edits to _cellStyle need another save.
        /// </summary>
        internal void SaveCellStyle()
        {
            if (_kind == ResizeUnit.Row && ColumnCount == MaxColumns)
            {
                var newRange = new IntervalList();
                foreach (CellRange4 range in CellRanges)
                {
                    newRange.AddRegion(new CellRange4(range.Row, 0, range.RowCount, 1));
                }
                OwnerSheet.Core.CellFills.Rows.Add(newRange, (StyleOverride)_cellStyle.Clone());
                return;
            }
            if (_kind == ResizeUnit.Column && RowCount == MaxRows)
            {
                var newRange = new IntervalList();
                foreach (CellRange4 range in CellRanges)
                {
                    newRange.AddRegion(new CellRange4(0, range.Column, 1, range.ColumnCount));
                }
                OwnerSheet.Core.CellFills.Columns.Add(newRange, (StyleOverride)_cellStyle.Clone());
                return;
            }
            OwnerSheet.Core.CellFills.Cells.Add((IEnumerable<CellRange4>)CellRanges, (StyleOverride)_cellStyle.Clone());
        }

        /// <summary>
        /// Created once per range with this range passed in.
        /// </summary>
        public IValidation Validation
        {
            get
            {
                if (_validation == null)
                {
                    _validation = new DataValidation2(this);
                }
                return _validation;
            }
        }

        /// <summary>
        /// Asks the sheet's validation store whether any rule overlaps the clipped areas.
        /// </summary>
        public bool HasValidation
        {
            get
            {
                return OwnerSheet.Core.Shapes2.Overlaps(_cellRanges);
            }
        }

        /// <summary>
        /// Asks the same validation store, through IsSingleRule, about all clipped areas.
        /// </summary>
        public bool ValidationIsSame
        {
            get
            {
                return OwnerSheet.Core.Shapes2.IsSingleRule(_cellRanges);
            }
        }

        /// <summary>
        /// The wrapper is created on first access with the clipped area list, and it keeps that
        /// list from then on.
        /// </summary>
        public IHyperlinks Hyperlinks
        {
            get
            {
                if (_hyperlinks == null)
                {
                    _hyperlinks = new HyperlinksImpl(OwnerSheet, CellRanges);
                }
                return _hyperlinks;
            }
        }

        /// <summary>
        /// Only the top-left cell of the first area is looked up; the result is null when that cell
        /// has no comment.
        /// </summary>
        public IComment Comment
        {
            get
            {
                var range = new CellRange4(CellRanges[0].Row, CellRanges[0].Column, 1, 1);
                return ((CommentCollection)OwnerSheet.Comments).FindComment(range);
            }
        }

        /// <summary>
        /// Same top-left lookup as Comment, against the threaded comment collection.
        /// </summary>
        public ICommentThreaded CommentThreaded
        {
            get
            {
                var range = new CellRange4(CellRanges[0].Row, CellRanges[0].Column, 1, 1);
                return ((CommentThreadCollection)OwnerSheet.CommentsThreaded).FindThread(range);
            }
        }

        IWorksheet IRange.Worksheet
        {
            get
            {
                return OwnerSheet;
            }
        }

        /// <summary>
        /// Set once by each constructor, before BuildCellRanges, which needs the sheet's book.
        /// </summary>
        internal Worksheet2 OwnerSheet
        {
            get
            {
                return _sheet;
            }
            private set
            {
                _sheet = value;
            }
        }

        /// <summary>
        /// Offsets are taken from the first area's top-left cell. The result is one cell that may
        /// lie outside this range, and a position outside the sheet throws from the constructor's
        /// single-cell bounds check.
        /// </summary>
        public IRange this[int rowOffset, int columnOffset]
        {
            get
            {
                return new CellRange(OwnerSheet, Row + rowOffset, Column + columnOffset, 1, 1, false);
            }
        }

        /// <summary>
        /// Row kind counts rows from Row and Column kind counts columns from Column. Cell kind
        /// walks the first area row by row: with 3 columns, index 4 is one row down and one column
        /// right. Indexes past the area are not rejected here and address cells beyond it.
        /// </summary>
        public IRange this[int index]
        {
            get
            {
                if (_kind == ResizeUnit.Row)
                {
                    CellRange4 rowRange = _areaRanges[0];
                    rowRange.Row = Row + index;
                    rowRange.RowCount = 1;
                    return new CellRange(OwnerSheet, rowRange, ResizeUnit.Row);
                }
                if (_kind == ResizeUnit.Column)
                {
                    CellRange4 columnRange = _areaRanges[0];
                    columnRange.Column = Column + index;
                    columnRange.ColumnCount = 1;
                    return new CellRange(OwnerSheet, columnRange, ResizeUnit.Column);
                }
                CellRange4 cell = _cellRanges[0];
                cell.Row += index / cell.ColumnCount;
                cell.Column += index % cell.ColumnCount;
                cell.RowCount = 1;
                cell.ColumnCount = 1;
                return new CellRange(OwnerSheet, cell, ResizeUnit.Cell);
            }
        }

        public override string ToString()
        {
            return ToAddressString(true);
        }

        /// <summary>
        /// An empty area list gives an empty string. Otherwise the sheet name is added, wrapped in
        /// quotes with apostrophes doubled when CellReference.IsValidName returns true for it,
        /// followed by "!" and every unclipped area's ToAddress joined by commas.
        /// </summary>
        public string ToAddressString(bool isCalcAddr)
        {
            if (_areaRanges == null || _areaRanges.Count == 0)
            {
                return "";
            }
            string sheetName = OwnerSheet.Name;
            if (CellReference.IsValidName(sheetName))
            {
                sheetName = "'" + sheetName.Replace("'", "''") + "'";
            }
            return sheetName + "!" + string.Join(",", _areaRanges.Select(r => r.ToAddress(isCalcAddr)).ToArray());
        }

        /// <summary>
        /// One area, wrapped in a list and passed to the list constructor.
        /// </summary>
        public CellRange(Worksheet2 sheet, CellRange4 range, ResizeUnit type = ResizeUnit.Cell)
            : this(sheet, (IEnumerable<CellRange4>)new List<CellRange4>() { range }, type)
        {
        }

        /// <summary>
        /// Parses an address on this sheet. The sheet is asked to read the address first; if that
        /// yields null, the text is evaluated as a formula that must give a reference, and the
        /// reference's ranges are used. A part naming another sheet throws. EnsureLicensed runs
        /// before any parsing.
        /// </summary>
        public CellRange(Worksheet2 sheet, string address)
        {
            EnsureLicensed(sheet);
            IEnumerable<CellReference> probableRanges = sheet.Core.GetSheetItems(address);
            if (probableRanges == null)
            {
                CalcReferenceBase value = ((IFormulaValues)sheet.Core.CalculationOptions).EvaluateFormula(address, 0, 0, FormulaContext3.General);
                if (value == null || value.RefKind != ReferenceKind2.Reference)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionRangeInvalid2);
                }
                CalcError error = CalcError.None;
                probableRanges = value.GetRanges(sheet.Name, ref error);
                if (error != CalcError.None)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionRangeInvalid2);
                }
            }

            _areaRanges = new List<CellRange4>();
            foreach (CellReference probableRange in probableRanges)
            {
                if (!string.IsNullOrEmpty(probableRange.SheetName) && probableRange.SheetName != sheet.Name)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionRangeInvalid2);
                }

                CellRange4 range = default(CellRange4);
                // A reference from row 0 to the last row becomes a whole-axis area, row 0 with
                // count int.MaxValue. Anything else keeps its span, so B2:C5 gives row 1 with
                // count 4. Columns are handled the same way below.
                if (HasRow(probableRange))
                {
                    range.Row = probableRange.Row;
                    range.RowCount = probableRange.LastRow - probableRange.Row + 1;
                }
                else
                {
                    range.Row = 0;
                    range.RowCount = int.MaxValue;
                }

                if (HasColumn(probableRange))
                {
                    range.Column = probableRange.Column;
                    range.ColumnCount = probableRange.LastColumn - probableRange.Column + 1;
                }
                else
                {
                    range.Column = 0;
                    range.ColumnCount = int.MaxValue;
                }

                _areaRanges.Add(range);
            }
            OwnerSheet = sheet;
            BuildCellRanges(false);
            _styleTarget = new RangeStyleTarget(this);
        }

        /// <summary>
        /// False only for a reference from column 0 through at least MaxColumns - 1, which is a
        /// full row; any other start or an earlier end counts as a column span.
        /// </summary>
        private static bool HasColumn(CellReference probableRange)
        {
            return probableRange.Column != 0 || probableRange.LastColumn < MaxColumns - 1;
        }

        /// <summary>
        /// False only for a reference from row 0 through at least MaxRows - 1, which is a full
        /// column.
        /// </summary>
        private static bool HasRow(CellReference probableRange)
        {
            return probableRange.Row != 0 || probableRange.LastRow < MaxRows - 1;
        }

        /// <summary>
        /// A single-cell request is bounds-checked here and skips BuildCellRanges, putting the same
        /// rectangle in both lists and marking _single. allowOutRange true skips EnsureLicensed and
        /// lets BuildCellRanges keep the areas even when IsPrinting is set. _kind is not assigned,
        /// so it keeps the enum's default value.
        /// </summary>
        public CellRange(Worksheet2 sheet, int row, int column, int rowCount, int columnCount, bool allowOutRange = false)
        {
            if (!allowOutRange)
            {
                EnsureLicensed(sheet);
            }
            OwnerSheet = sheet;
            var range = new CellRange4(row, column, rowCount, columnCount);
            _areaRanges = new List<CellRange4>() { range };
            if (rowCount == 1 && columnCount == 1)
            {
                if (row < 0 || row >= MaxRows)
                {
                    throw new ArgumentOutOfRangeException("row", ResourceStrings.ExceptionRangeInvalid2);
                }
                if (column < 0 || column >= MaxColumns)
                {
                    throw new ArgumentOutOfRangeException("column", ResourceStrings.ExceptionRangeInvalid2);
                }
                _cellRanges = new List<CellRange4>() { range };
                _singleRow = row;
                _singleColumn = column;
                _single = true;
            }
            else
            {
                BuildCellRanges(allowOutRange);
            }
            _styleTarget = new RangeStyleTarget(this);
        }

        /// <summary>
        /// The areas are copied into a new list, so later changes to the caller's sequence have no
        /// effect on this range. _kind is assigned after BuildCellRanges, which does not read it.
        /// </summary>
        public CellRange(Worksheet2 sheet, IEnumerable<CellRange4> ranges, ResizeUnit kind = ResizeUnit.Cell)
        {
            EnsureLicensed(sheet);
            OwnerSheet = sheet;
            _areaRanges = new List<CellRange4>();
            foreach (CellRange4 item in ranges)
            {
                _areaRanges.Add(item);
            }
            BuildCellRanges(false);
            _styleTarget = new RangeStyleTarget(this);
            _kind = kind;
        }

        /// <summary>
        /// Throws only when the workbook model's IsPrinting flag is set. SheetCount then chooses
        /// the message: zero, a negative count and a positive count each pick a different resource
        /// string.
        /// </summary>
        private void EnsureLicensed(Worksheet2 sheet)
        {
            IWorkbook2 model = sheet.Book.WorkbookModel;
            if (model.IsPrinting)
            {
                if (model.SheetCount == 0)
                {
                    throw new InvalidOperationException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseCreateWorkbookNoLicense2));
                }
                if (model.SheetCount < 0)
                {
                    throw new InvalidOperationException(ResourceFormatter.Format(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseCreateWorkbookEvaluationLicense2)));
                }
                throw new InvalidOperationException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseCreateWorkbookProductLicense2));
            }
        }

        /// <summary>
        /// Rebuilds _cellRanges from _areaRanges. It clears the list first, so a second call leaves
        /// no stale entries.
        /// </summary>
        private void BuildCellRanges(bool isOutRange = false)
        {
            if (_cellRanges == null)
            {
                _cellRanges = new List<CellRange4>();
            }
            else
            {
                _cellRanges.Clear();
            }
            // When the model's IsPrinting flag is set and out-of-range mode is off, every area is
            // dropped, which leaves both lists empty.
            if (!isOutRange && OwnerSheet.Book.WorkbookModel.IsPrinting)
            {
                _areaRanges.Clear();
            }
            for (int index = 0; index < _areaRanges.Count; index++)
            {
                CellRange4 range = _areaRanges[index];
                int row = range.Row;
                int column = range.Column;
                int rowCount = range.RowCount;
                int columnCount = range.ColumnCount;

                // A negative start or count on an axis is rewritten, in _areaRanges itself, to
                // start 0 with count int.MaxValue for that axis only. An area at row 2 with column
                // -1 becomes row 2, column 0, column count int.MaxValue.
                if (row < 0 || rowCount < 0 || column < 0 || columnCount < 0)
                {
                    if (row < 0 || rowCount < 0)
                    {
                        row = 0;
                        rowCount = int.MaxValue;
                    }
                    if (column < 0 || columnCount < 0)
                    {
                        column = 0;
                        columnCount = int.MaxValue;
                    }
                    _areaRanges[index] = new CellRange4 { Row = row, Column = column, RowCount = rowCount, ColumnCount = columnCount };
                }
                // Only a whole-axis area (start 0, count int.MaxValue) skips this check. Any other
                // area needs a non-zero count and must end within the sheet: row 1048570 with
                // count 10 ends past MaxRows and throws. _cellRanges is cleared before the throw.
                if (row != 0 || rowCount != int.MaxValue)
                {
                    if (rowCount == 0 || row + rowCount > MaxRows)
                    {
                        _cellRanges.Clear();
                        throw new ArgumentOutOfRangeException("rowCount", ResourceStrings.ExceptionRangeInvalid2);
                    }
                }
                if (column != 0 || columnCount != int.MaxValue)
                {
                    if (columnCount == 0 || column + columnCount > MaxColumns)
                    {
                        _cellRanges.Clear();
                        throw new ArgumentOutOfRangeException("columnCount", ResourceStrings.ExceptionRangeInvalid2);
                    }
                }

                // The area is read again because it may have been rewritten above. Its end is
                // clamped at the sheet limit, so an area at row 0 with count int.MaxValue gets a
                // clipped count of 1048576.
                range = _areaRanges[index];
                int endRow = Math.Min(range.EndRow, MaxRows);
                rowCount = endRow - range.FirstRow;
                int endColumn = Math.Min(range.EndColumn, MaxColumns);
                columnCount = endColumn - range.FirstColumn;
                _cellRanges.Add(new CellRange4(range.Row, range.Column, rowCount, columnCount));
            }

            // Exactly one one-by-one area marks the range as single, so Value can use the stored
            // position.
            if (_areaRanges.Count == 1)
            {
                CellRange4 first = _areaRanges[0];
                if (first.RowCount == 1 && first.ColumnCount == 1)
                {
                    _singleRow = first.Row;
                    _singleColumn = first.Column;
                    _single = true;
                }
            }
        }

        /// <summary>
        /// A single one-cell area goes through the per-cell path. Anything else sends all unclipped
        /// areas to SetRangeStyle.
        /// </summary>
        internal void ApplyStyle(CellFormat3 format, bool overwrite = true)
        {
            if (CellRanges.Count == 1)
            {
                CellRange4 range = CellRanges[0];
                if (range.RowCount == 1 && range.ColumnCount == 1)
                {
                    OwnerSheet.SetCellStyle(range.Row, range.Column, format, overwrite);
                    return;
                }
            }
            OwnerSheet.SetRangeStyle(_areaRanges, format, overwrite);
        }

        /// <summary>
        /// Row, Column and Cell kinds each use a different sheet reader over the unclipped areas.
        /// </summary>
        internal CellFormat3 GetStyle()
        {
            IList<CellRange4> ranges = _areaRanges;
            if (_kind == ResizeUnit.Row)
            {
                return OwnerSheet.GetCellsCopy(ranges);
            }
            if (_kind == ResizeUnit.Column)
            {
                return OwnerSheet.GetCellsRaw(ranges);
            }
            return OwnerSheet.GetCells(ranges);
        }

        /// <summary>
        /// BorderEdges.All clears every edge through the Borders wrapper and returns.
        /// </summary>
        internal void ApplyBorders(BorderEdges direction)
        {
            if (direction == BorderEdges.All)
            {
                Borders.LineStyle = BorderLineStyle.None;
                return;
            }
            var x = new CellFormat3();
            x.Border = new CellBorders();
            x.AppliedFlags = StyleParts.Border;
            // Every other request builds one format with a None line style for each edge bit that
            // is set. Each edge gets its own Clone and is also flagged in EdgeFlags. With both
            // diagonal bits set, both write the single diagonal slot and set their own direction
            // flag.
            BorderEdge border = default(BorderEdge);
            border.LineStyle = BorderLineStyle.None;
            border.SetAllFeatures();
            if ((direction & BorderEdges.Top) == BorderEdges.Top)
            {
                x.Border.TopBorder = border.Clone();
                x.Border.EdgeFlags |= BorderEdges.Top;
            }
            if ((direction & BorderEdges.Bottom) == BorderEdges.Bottom)
            {
                x.Border.BottomBorder = border.Clone();
                x.Border.EdgeFlags |= BorderEdges.Bottom;
            }
            if ((direction & BorderEdges.Left) == BorderEdges.Left)
            {
                x.Border.LeftBorder = border.Clone();
                x.Border.EdgeFlags |= BorderEdges.Left;
            }
            if ((direction & BorderEdges.Right) == BorderEdges.Right)
            {
                x.Border.RightBorder = border.Clone();
                x.Border.EdgeFlags |= BorderEdges.Right;
            }
            if ((direction & BorderEdges.Horizontal) == BorderEdges.Horizontal)
            {
                x.Border.HorizontalBorder = border.Clone();
                x.Border.EdgeFlags |= BorderEdges.Horizontal;
            }
            if ((direction & BorderEdges.Vertical) == BorderEdges.Vertical)
            {
                x.Border.VerticalBorder = border.Clone();
                x.Border.EdgeFlags |= BorderEdges.Vertical;
            }
            if ((direction & BorderEdges.DiagonalUp) == BorderEdges.DiagonalUp)
            {
                x.Border.DiagonalBorder = border.Clone();
                x.Border.DiagonalUp = true;
                x.Border.EdgeFlags |= BorderEdges.DiagonalUp;
            }
            if ((direction & BorderEdges.DiagonalDown) == BorderEdges.DiagonalDown)
            {
                x.Border.DiagonalBorder = border.Clone();
                x.Border.DiagonalDown = true;
                x.Border.EdgeFlags |= BorderEdges.DiagonalDown;
            }
            ApplyStyle(x, true);
        }

        /// <summary>
        /// The getter asks the sheet's IsRangeInSheet about the clipped areas.
        /// </summary>
        public bool MergeCells
        {
            get
            {
                return OwnerSheet.IsRangeInSheet(_cellRanges);
            }
            set
            {
                // Setting true merges only when CanMerge allows it and otherwise changes nothing
                // without an error. Setting false clears the merge data.
                if (value)
                {
                    if (OwnerSheet.CanMerge(_cellRanges))
                    {
                        OwnerSheet.ResetRanges(_cellRanges, false);
                    }
                }
                else
                {
                    OwnerSheet.ClearRangeData(_cellRanges);
                }
            }
        }

        /// <summary>
        /// Calls ResetRanges without the CanMerge check that the MergeCells setter applies, passing
        /// across through.
        /// </summary>
        public void Merge(bool across = false)
        {
            OwnerSheet.ResetRanges(_cellRanges, across);
        }

        public void UnMerge()
        {
            OwnerSheet.ClearRangeData(_cellRanges);
        }

        /// <summary>
        /// Insert and Delete both pass the unclipped areas and the shift direction to the sheet.
        /// </summary>
        public void Insert(InsertShiftDirection shiftDirection = InsertShiftDirection.Auto)
        {
            OwnerSheet.InsertCells(_areaRanges, shiftDirection);
        }

        public void Delete(DeleteShiftDirection shiftDirection = DeleteShiftDirection.Auto)
        {
            OwnerSheet.DeleteCells(_areaRanges, shiftDirection);
        }

        /// <summary>
        /// Covers the columns of the first area only. WidthInPixel returns the raw GetSize sum,
        /// while Width passes that sum through PointsToPixels.
        /// </summary>
        public double Width
        {
            get
            {
                return FormulaUtil.PointsToPixels(OwnerSheet.GetSize(Column, ColumnCount), -1);
            }
        }

        public double WidthInPixel
        {
            get
            {
                return OwnerSheet.GetSize(Column, ColumnCount);
            }
        }

        /// <summary>
        /// Reads the first column only. The setter accepts 0 to 255 and applies the width to every
        /// clipped area.
        /// </summary>
        public double ColumnWidth
        {
            get
            {
                return OwnerSheet.GetColumnWidth2(Column);
            }
            set
            {
                if (value < 0d || value > 255d)
                {
                    throw new ArgumentOutOfRangeException("value", ResourceStrings.ExceptionOutOfRangeColumnWidth2);
                }
                OwnerSheet.SetRangeWidth(_cellRanges, value);
            }
        }

        public double ColumnWidthInPixel
        {
            get
            {
                return OwnerSheet.GetRowHeight(ExportFormat.Screen, Column);
            }
            set
            {
                OwnerSheet.SetRangeHeight(_cellRanges, value);
            }
        }

        /// <summary>
        /// Distance over the first area's rows. HeightInPixel converts this value with
        /// PixelsToPoints.
        /// </summary>
        public double Height
        {
            get
            {
                return OwnerSheet.GetDistance(Row, RowCount);
            }
        }

        public double HeightInPixel
        {
            get
            {
                return FormulaUtil.PixelsToPoints(Height);
            }
        }

        /// <summary>
        /// Reads the first row with the Pdf measure, while RowHeightInPixel uses the Screen
        /// measure. The setter writes every clipped area.
        /// </summary>
        public double RowHeight
        {
            get
            {
                return OwnerSheet.GetRangeHeight(ExportFormat.Pdf, Row);
            }
            set
            {
                OwnerSheet.SetRangeRowHeight(_cellRanges, value);
            }
        }

        /// <summary>
        /// Negative values throw. Others are rounded with Math.Round's default half-to-even rule,
        /// so 20.6 becomes 21 and 20.5 becomes 20, then passed through PointsToPixels and stored
        /// through the same call RowHeight uses.
        /// </summary>
        public double RowHeightInPixel
        {
            get
            {
                return OwnerSheet.GetRangeHeight(ExportFormat.Screen, Row);
            }
            set
            {
                if (value < 0d)
                {
                    throw new ArgumentException();
                }
                value = Math.Round(value);
                OwnerSheet.SetRangeRowHeight(_cellRanges, FormulaUtil.PointsToPixels(value, -1));
            }
        }

        /// <summary>
        /// Looks up the first cell's text id and asks the workbook's shared format table whether
        /// that id has runs.
        /// </summary>
        public bool IsRichText
        {
            get
            {
                int textId = ((Worksheet3)OwnerSheet.Core).CellData.GetTextId(Row, Column);
                return ((WorkbookDocument)OwnerSheet.Book.WorkbookModel).CellFormats.HasRuns(textId);
            }
        }

        /// <summary>
        /// Created for the first cell on first access and reused; Characters slices this same
        /// object.
        /// </summary>
        public IRichText RichText
        {
            get
            {
                if (_richText == null)
                {
                    _richText = new RichTextRuns(OwnerSheet, Row, Column);
                }
                return _richText;
            }
        }

        /// <summary>
        /// Only the top-left cell of the first area gets the comment.
        /// </summary>
        public IComment AddComment(string text)
        {
            var range = new CellRange4(CellRanges[0].Row, CellRanges[0].Column, 1, 1);
            return ((CommentCollection)OwnerSheet.Comments).AddComment(range, text);
        }

        /// <summary>
        /// Same top-left rule as AddComment. personName is passed through and may be null.
        /// </summary>
        public ICommentThreaded AddCommentThreaded(string text, string personName = null)
        {
            var range = new CellRange4(CellRanges[0].Row, CellRanges[0].Column, 1, 1);
            return ((CommentThreadCollection)OwnerSheet.CommentsThreaded).AddThread(range, text, personName);
        }

        /// <summary>
        /// Only cells whose info is exactly Text are allowed; anything else throws before the slice
        /// is taken.
        /// </summary>
        public ITextRun Characters(int start, int length)
        {
            if (OwnerSheet.Core.GetCellInfo(Row, Column) != ValueTypeFlags.Text)
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionDataCanNotCharacters2);
            }
            return ((RichTextRuns)RichText).Slice(start, length);
        }

        /// <summary>
        /// Clear, ClearContents and ClearFormats all pass the unclipped areas with a different
        /// WorksheetUpdateParts mask.
        /// </summary>
        public void Clear()
        {
            OwnerSheet.CopyContent(_areaRanges, WorksheetUpdateParts.All, true);
        }

        public void ClearContents()
        {
            OwnerSheet.CopyContent(_areaRanges, WorksheetUpdateParts.Content, true);
        }

        public void ClearFormats()
        {
            OwnerSheet.CopyContent(_areaRanges, WorksheetUpdateParts.Format, true);
        }

        public void DeleteHyperlinks()
        {
            Hyperlinks.Delete();
        }

        /// <summary>
        /// Deletes comments area by area over the clipped areas.
        /// </summary>
        public void ClearComments()
        {
            foreach (CellRange4 range in CellRanges)
            {
                ((CommentCollection)OwnerSheet.Comments).DeleteAt(range);
            }
        }

        /// <summary>
        /// Deletes threaded comments area by area over the clipped areas.
        /// </summary>
        public void ClearCommentsThreaded()
        {
            foreach (CellRange4 range in CellRanges)
            {
                ((CommentThreadCollection)OwnerSheet.CommentsThreaded).DeleteAt(range);
            }
        }

        /// <summary>
        /// Sorts only the first area, with the ascending flag passed through.
        /// </summary>
        internal void SortCore(SortOrientation orientation, bool matchCase, bool ascending, params ISortField[] fields)
        {
            OwnerSheet.SortRange(Row, Column, RowCount, ColumnCount, orientation, matchCase, fields, ascending);
        }

        /// <summary>
        /// The sheet's saved sort fields are cleared first. Then the first area is sorted with the
        /// given fields and the ascending flag false.
        /// </summary>
        public void Sort(SortOrientation orientation, bool matchCase, params IValueSortField[] fields)
        {
            OwnerSheet.Sort.SortFields.Clear();
            OwnerSheet.SortRange(Row, Column, RowCount, ColumnCount, orientation, matchCase, fields, false);
        }

        /// <summary>
        /// Sorts with a single value field keyed on key1, through the overload above.
        /// </summary>
        public void Sort(IRange key1, SortOrder order = SortOrder.Ascending, SortOrientation orientation = SortOrientation.Columns, bool matchCase = false)
        {
            IValueSortField[] condition = new ValueSortField[] { new ValueSortField(key1, order) };
            Sort(orientation, matchCase, condition);
        }

        /// <summary>
        /// Forwards to the full overload with isTable false.
        /// </summary>
        public void AutoFilter(int field = 0, object criteria1 = null,
            AutoFilterOperator @operator = AutoFilterOperator.And,
            object criteria2 = null, bool visibleDropDown = true)
        {
            AutoFilter(false, field, criteria1, @operator, criteria2, visibleDropDown);
        }

        /// <summary>
        /// field must be zero or more. Only the first clipped area is used.
        /// </summary>
        public void AutoFilter(bool isTable, int field = 0, object criteria1 = null,
            AutoFilterOperator @operator = AutoFilterOperator.And,
            object criteria2 = null, bool visibleDropDown = true)
        {
            if (field < 0)
            {
                throw new ArgumentOutOfRangeException("field", ResourceStrings.ExceptionFilterColumnIsOutOfRange2);
            }

            // With no criteria, the And operator and a visible drop-down, the call only turns
            // filtering on. An existing filter at the area gets the field applied; otherwise a new
            // filter with no criteria is created.
            if (criteria1 == null && @operator == AutoFilterOperator.And && criteria2 == null && visibleDropDown)
            {
                if (HasAutoFilterAt(_cellRanges[0]))
                {
                    OwnerSheet.ApplyFilter(_cellRanges[0], field);
                    return;
                }
                OwnerSheet.ApplyAutoFilter(_cellRanges[0], field, null, visibleDropDown, isTable);
                return;
            }

            // A System.Drawing.Color is first converted to Color2, so the branch below handles
            // both colour types.
            if (criteria1 is System.Drawing.Color)
            {
                criteria1 = (Color2)(System.Drawing.Color)criteria1;
            }

            IPivotFilter2 newCriteria1;
            // An icon becomes an IconSetSelection, which requires the IconItem implementation. A
            // colour becomes an RGB ExcelColor with all parts applied, and an interior becomes its
            // fill; other criteria pass unchanged.
            if (criteria1 is IIcon)
            {
                var icon = (IconItem)criteria1;
                criteria1 = new IconSetSelection { IconIndex = icon.Index, IconSet = icon.SetType };
            }
            else if (criteria1 is Color2)
            {
                criteria1 = new ExcelColor
                {
                    Kind = ColorKind.RGB,
                    Value = ((Color2)criteria1).fl,
                    Flags = ColorParts.All
                };
            }
            else if (criteria1 is IInterior)
            {
                criteria1 = ((InteriorFormat)criteria1).GetFill();
            }

            newCriteria1 = OwnerSheet.CreateFilterCriteria(criteria1, @operator, criteria2);
            // When the sheet returns no criteria object, no filter is applied.
            if (newCriteria1 != null)
            {
                OwnerSheet.ApplyAutoFilter(_cellRanges[0], field, newCriteria1, visibleDropDown, isTable);
            }
        }

        /// <summary>
        /// The first table whose range contains the area decides the answer: true only when that
        /// table has an AutoFilter and its core model's mode flag is set.
        /// </summary>
        private bool HasAutoFilterAt(CellRange4 range)
        {
            foreach (ITable table in OwnerSheet.Tables)
            {
                if (((CellRange)table.Range).CellRanges[0].Contains(range))
                {
                    TableModel savedTable = ((ExcelTable)table).CoreTable;
                    return table.AutoFilter != null && savedTable.AutoFilter.AutoFilterMode;
                }
            }
            // Without a containing table, the sheet-level filter's mode is used, or false when the
            // sheet has no filter.
            if (OwnerSheet.HasAutoFilter)
            {
                return OwnerSheet.AutoFilterMode;
            }
            return false;
        }

        /// <summary>
        /// A new collection on every read, built over this range.
        /// </summary>
        public IFormatConditions FormatConditions
        {
            get
            {
                return new FormatConditionCollection(this);
            }
        }

        public void ClearOutline()
        {
            OwnerSheet.Core.ClearRanges(_areaRanges);
        }

        /// <summary>
        /// Group and Ungroup accept only single-area ranges and pass that area to the core.
        /// </summary>
        public void Group()
        {
            if (_areaRanges.Count != 1)
            {
                throw new NotSupportedException(ResourceStrings.ExceptionRangeMultiSelection2);
            }
            OwnerSheet.Core.ClearRow(_areaRanges[0]);
        }

        public void Ungroup()
        {
            if (_areaRanges.Count != 1)
            {
                throw new NotSupportedException(ResourceStrings.ExceptionRangeMultiSelection2);
            }
            OwnerSheet.Core.ClearColumn(_areaRanges[0]);
        }

        public void ClearHyperlinks()
        {
            ((HyperlinksImpl)Hyperlinks).a();
        }

        /// <summary>
        /// Needs one area that is a whole row or a whole column. The level reported is the stored
        /// axis value plus one, and the setter stores value - 1, so level 1 is stored as 0.
        /// </summary>
        public int OutlineLevel
        {
            get
            {
                if (_areaRanges.Count != 1 || (!_areaRanges[0].IsEntireRow && !_areaRanges[0].IsEntireColumn))
                {
                    throw new NotSupportedException(ResourceStrings.ExceptionRangeSingleRowOrColumn2);
                }
                return OwnerSheet.Core.GetAxisSize(_areaRanges[0]) + 1;
            }
            set
            {
                if (_areaRanges.Count != 1 || (!_areaRanges[0].IsEntireRow && !_areaRanges[0].IsEntireColumn))
                {
                    throw new NotSupportedException(ResourceStrings.ExceptionRangeSingleRowOrColumn2);
                }
                OwnerSheet.Core.SetAxisSize(_areaRanges[0], value - 1);
            }
        }

        /// <summary>
        /// Needs one single-row or single-column area. The result is true unless the row or column
        /// is a summary and the core reports it collapsed, so a row or column that is not entire
        /// always reads true.
        /// </summary>
        public bool ShowDetail
        {
            get
            {
                if (_areaRanges.Count != 1 || (!_areaRanges[0].IsSingleRow && !_areaRanges[0].IsSingleColumn))
                {
                    throw new NotSupportedException(ResourceStrings.ExceptionRangeSingleRowOrColumn2);
                }
                bool showDetail = true;
                CellRange4 range = _areaRanges[0];
                if (Summary)
                {
                    if (range.IsEntireRow)
                    {
                        showDetail = !OwnerSheet.Core.IsRowCollapsed(range.Row);
                    }
                    else if (range.IsEntireColumn)
                    {
                        showDetail = !OwnerSheet.Core.IsColumnCollapsed(range.Column);
                    }
                }
                return showDetail;
            }
            set
            {
                if (_areaRanges.Count != 1 || (!_areaRanges[0].IsSingleRow && !_areaRanges[0].IsSingleColumn))
                {
                    throw new NotSupportedException(ResourceStrings.ExceptionRangeSingleRowOrColumn2);
                }
                OwnerSheet.Core.SetAxisFlag(_areaRanges[0], value);
            }
        }

        /// <summary>
        /// Returns false instead of throwing for unsuitable ranges, so ShowDetail can call it after
        /// its own check.
        /// </summary>
        public bool Summary
        {
            get
            {
                if (_areaRanges.Count != 1 || (!_areaRanges[0].IsSingleRow && !_areaRanges[0].IsSingleColumn))
                {
                    return false;
                }
                CellRange4 range = _areaRanges[0];
                bool summary = false;
                if (range.IsEntireRow)
                {
                    summary = OwnerSheet.Core.GetAxisFlag(true, range.Row);
                }
                else if (range.IsEntireColumn)
                {
                    summary = OwnerSheet.Core.GetAxisFlag(false, range.Column);
                }
                return summary;
            }
        }

        /// <summary>
        /// A new collection on every read, built over this range.
        /// </summary>
        public ISparklineGroups SparklineGroups
        {
            get
            {
                return new SparklineGroupCollection(this);
            }
        }

        /// <summary>
        /// Activate selects through SelectCell and Select through SelectRange, both with this
        /// range.
        /// </summary>
        public void Activate()
        {
            OwnerSheet.SelectCell(this);
        }

        public void Select()
        {
            OwnerSheet.SelectRange(this);
        }

        /// <summary>
        /// A multi-area source throws. The first area is pasted with true in the position where the
        /// PasteOption overload passes AllowPasteHiddenRange.
        /// </summary>
        public void Copy(IRange destination)
        {
            if (CellRanges.Count > 1)
            {
                throw new NotSupportedException(ResourceStrings.ExceptionRangeMultiSelection2);
            }
            OwnerSheet.PasteRange(_areaRanges[0], destination, true, PasteType.Default);
        }

        public void Copy(IRange destination, PasteType pasteType = PasteType.Default)
        {
            if (CellRanges.Count > 1)
            {
                throw new NotSupportedException(ResourceStrings.ExceptionRangeMultiSelection2);
            }
            OwnerSheet.PasteRange(_areaRanges[0], destination, true, pasteType);
        }

        /// <summary>
        /// Same single-area rule, with the hidden-range flag and paste type both taken from option.
        /// </summary>
        public void Copy(IRange destination, PasteOption option)
        {
            if (CellRanges.Count > 1)
            {
                throw new NotSupportedException(ResourceStrings.ExceptionRangeMultiSelection2);
            }
            OwnerSheet.PasteRange(_areaRanges[0], destination, option.AllowPasteHiddenRange, option.PasteType);
        }

        /// <summary>
        /// Same single-area rule; the first area goes to PasteValues.
        /// </summary>
        public void Cut(IRange destination)
        {
            if (CellRanges.Count > 1)
            {
                throw new NotSupportedException(ResourceStrings.ExceptionRangeMultiSelection2);
            }
            OwnerSheet.PasteValues(_areaRanges[0], destination);
        }

        /// <summary>
        /// Only true is forwarded to the sheet; setting false does nothing. UseStandardWidth works
        /// the same way with the column flag.
        /// </summary>
        public bool UseStandardHeight
        {
            get
            {
                return OwnerSheet.IsLocked3(_cellRanges, true);
            }
            set
            {
                if (value)
                {
                    OwnerSheet.SetLocked(_cellRanges, true);
                }
            }
        }

        public bool UseStandardWidth
        {
            get
            {
                return OwnerSheet.IsLocked3(_cellRanges, false);
            }
            set
            {
                if (value)
                {
                    OwnerSheet.SetLocked(_cellRanges, false);
                }
            }
        }

        /// <summary>
        /// Stored in the per-cell style override. The setter creates the image holder if needed,
        /// stores the bytes and saves the override back to all areas.
        /// </summary>
        public byte[] BackgroundImage
        {
            get
            {
                LoadCellStyle();
                if (_cellStyle.BackgroundImage == null)
                {
                    return null;
                }
                return _cellStyle.BackgroundImage.Bytes;
            }
            set
            {
                LoadCellStyle();
                if (_cellStyle.BackgroundImage == null)
                {
                    _cellStyle.BackgroundImage = new ImageSource2();
                }
                _cellStyle.BackgroundImage.Bytes = value;
                SaveCellStyle();
            }
        }

        /// <summary>
        /// Read from and written to the per-cell style override, with a load before and a save
        /// after each write.
        /// </summary>
        public BackgroundImageLayout BackgroundImageLayout
        {
            get
            {
                LoadCellStyle();
                return _cellStyle.ImageLayout;
            }
            set
            {
                LoadCellStyle();
                _cellStyle.ImageLayout = value;
                SaveCellStyle();
            }
        }

        /// <summary>
        /// Uses the same whole-row, whole-column or first-cell choice as LoadCellStyle, but against
        /// the Pivots store. TagCellsFinder reads the cell spans of this same store.
        /// </summary>
        public object Tag
        {
            get
            {
                if (_kind == ResizeUnit.Row && ColumnCount == MaxColumns)
                {
                    return OwnerSheet.Core.Pivots.Rows.GetFirstValue(CellRanges);
                }
                if (_kind == ResizeUnit.Column && RowCount == MaxRows)
                {
                    return OwnerSheet.Core.Pivots.Columns.GetFirstValue(CellRanges);
                }
                return OwnerSheet.Core.Pivots.ResolveValue(Row, Column, false);
            }
            set
            {
                // Whole rows are stored as a one-column strip per area and whole columns as a
                // one-row strip; any other range is stored per cell.
                if (_kind == ResizeUnit.Row && ColumnCount == MaxColumns)
                {
                    var newRange = new IntervalList();
                    foreach (CellRange4 range in CellRanges)
                    {
                        newRange.AddRegion(new CellRange4(range.Row, 0, range.RowCount, 1));
                    }
                    OwnerSheet.Core.Pivots.Rows.Add(newRange, value);
                    return;
                }
                if (_kind == ResizeUnit.Column && RowCount == MaxRows)
                {
                    var newRange = new IntervalList();
                    foreach (CellRange4 range in CellRanges)
                    {
                        newRange.AddRegion(new CellRange4(0, range.Column, 1, range.ColumnCount));
                    }
                    OwnerSheet.Core.Pivots.Columns.Add(newRange, value);
                    return;
                }
                OwnerSheet.Core.Pivots.Cells.Add((IEnumerable<CellRange4>)CellRanges, value);
            }
        }

        /// <summary>
        /// Resolves the stored spec with the same row, column or cell choice and wraps it in a type
        /// chosen by its Identifier. Unlisted identifiers get SerializedCellType. A new wrapper is
        /// built on every read and also kept in _cellType.
        /// </summary>
        public BaseCellType CellType
        {
            get
            {
                ColumnSpec cellTypeInfo;
                if (_kind == ResizeUnit.Row && ColumnCount == MaxColumns)
                {
                    cellTypeInfo = OwnerSheet.Core.CellStyles.Rows.GetFirstValue(CellRanges);
                }
                else if (_kind == ResizeUnit.Column && RowCount == MaxRows)
                {
                    cellTypeInfo = OwnerSheet.Core.CellStyles.Columns.GetFirstValue(CellRanges);
                }
                else
                {
                    cellTypeInfo = OwnerSheet.Core.CellStyles.ResolveValue(Row, Column, false);
                }

                if (cellTypeInfo == null)
                {
                    return null;
                }
                switch (cellTypeInfo.Identifier)
                {
                    case "5":
                        _cellType = new CheckBoxCellType(cellTypeInfo);
                        break;
                    case "6":
                        _cellType = new ButtonCellType(cellTypeInfo);
                        break;
                    case "7":
                        _cellType = new ComboBoxCellType(cellTypeInfo);
                        break;
                    case "8":
                        _cellType = new HyperLinkCellType(cellTypeInfo);
                        break;
                    case "11":
                        _cellType = new RadioButtonListCellType(cellTypeInfo);
                        break;
                    case "12":
                        _cellType = new CheckBoxListCellType(cellTypeInfo);
                        break;
                    case "16":
                        _cellType = new RangeTemplateCellType(cellTypeInfo);
                        break;
                    default:
                        _cellType = new SerializedCellType(cellTypeInfo);
                        break;
                }
                return _cellType;
            }
            // The spec is taken from whichever listed wrapper type value is. Any other type, or
            // null, stores null. The store is then chosen with the same strip shapes as Tag.
            set
            {
                _cellType = value;
                ColumnSpec info = null;
                if (_cellType is CheckBoxCellType)
                {
                    info = ((CheckBoxCellType)_cellType).StyleData;
                }
                else if (_cellType is ComboBoxCellType)
                {
                    info = ((ComboBoxCellType)_cellType).StyleData;
                }
                else if (_cellType is ButtonCellType)
                {
                    info = ((ButtonCellType)_cellType).StyleData;
                }
                else if (_cellType is HyperLinkCellType)
                {
                    info = ((HyperLinkCellType)_cellType).StyleData;
                }
                else if (_cellType is SerializedCellType)
                {
                    info = ((SerializedCellType)_cellType).StyleData;
                }
                else if (_cellType is RangeTemplateCellType)
                {
                    info = ((RangeTemplateCellType)_cellType).TemplateStyle;
                }
                else if (_cellType is CheckBoxListCellType)
                {
                    info = ((CheckBoxListCellType)_cellType).Style;
                }
                else if (_cellType is RadioButtonListCellType)
                {
                    info = ((RadioButtonListCellType)_cellType).Style;
                }
                if (_kind == ResizeUnit.Row && ColumnCount == MaxColumns)
                {
                    var newRange = new IntervalList();
                    foreach (CellRange4 range in CellRanges)
                    {
                        newRange.AddRegion(new CellRange4(range.Row, 0, range.RowCount, 1));
                    }
                    OwnerSheet.Core.CellStyles.Rows.Add(newRange, info);
                    return;
                }
                if (_kind == ResizeUnit.Column && RowCount == MaxRows)
                {
                    var newRange = new IntervalList();
                    foreach (CellRange4 range in CellRanges)
                    {
                        newRange.AddRegion(new CellRange4(0, range.Column, 1, range.ColumnCount));
                    }
                    OwnerSheet.Core.CellStyles.Columns.Add(newRange, info);
                    return;
                }
                OwnerSheet.Core.CellStyles.Cells.Add((IEnumerable<CellRange4>)CellRanges, info);
            }
        }

        /// <summary>
        /// Same row, column or cell pattern as CellType, against the CellLinks store, with the
        /// value stored as it is.
        /// </summary>
        public ElementStyle CellElementStyle
        {
            get
            {
                ElementStyle style;
                if (_kind == ResizeUnit.Row && ColumnCount == MaxColumns)
                {
                    style = OwnerSheet.Core.CellLinks.Rows.GetFirstValue(CellRanges);
                }
                else if (_kind == ResizeUnit.Column && RowCount == MaxRows)
                {
                    style = OwnerSheet.Core.CellLinks.Columns.GetFirstValue(CellRanges);
                }
                else
                {
                    style = OwnerSheet.Core.CellLinks.ResolveValue(Row, Column, false);
                }
                return style;
            }
            set
            {
                if (_kind == ResizeUnit.Row && ColumnCount == MaxColumns)
                {
                    var newRange = new IntervalList();
                    foreach (CellRange4 range in CellRanges)
                    {
                        newRange.AddRegion(new CellRange4(range.Row, 0, range.RowCount, 1));
                    }
                    OwnerSheet.Core.CellLinks.Rows.Add(newRange, value);
                    return;
                }
                if (_kind == ResizeUnit.Column && RowCount == MaxRows)
                {
                    var newRange = new IntervalList();
                    foreach (CellRange4 range in CellRanges)
                    {
                        newRange.AddRegion(new CellRange4(0, range.Column, 1, range.ColumnCount));
                    }
                    OwnerSheet.Core.CellLinks.Columns.Add(newRange, value);
                    return;
                }
                OwnerSheet.Core.CellLinks.Cells.Add((IEnumerable<CellRange4>)CellRanges, value);
            }
        }

        /// <summary>
        /// Whole-row ranges neither read nor store a path. Whole-column ranges keep the path in a
        /// per-column settings object's Format; other ranges read it from the first cell's Tags2
        /// entry.
        /// </summary>
        public string BindingPath
        {
            get
            {
                if (_kind == ResizeUnit.Row && ColumnCount == MaxColumns)
                {
                    return null;
                }
                if (_kind == ResizeUnit.Column && RowCount == MaxRows)
                {
                    TextStyleSettings bindingPath = OwnerSheet.Core.Bindings.Columns.GetFirstValue(CellRanges);
                    return bindingPath == null ? null : bindingPath.Format;
                }
                return OwnerSheet.Core.Tags2.ResolveValue(Row, Column, false);
            }
            set
            {
                if (_kind == ResizeUnit.Row && ColumnCount == MaxColumns)
                {
                    return;
                }
                // For whole columns the existing settings object is reused or created, stored for
                // every clipped area, and the first column is bound by name.
                if (_kind == ResizeUnit.Column && RowCount == MaxRows)
                {
                    TextStyleSettings bindingPath = OwnerSheet.Core.Bindings.Columns.GetFirstValue(CellRanges);
                    if (bindingPath == null)
                    {
                        bindingPath = new TextStyleSettings();
                    }
                    bindingPath.Format = value;
                    OwnerSheet.Core.Bindings.Columns.Add((IEnumerable<CellRange4>)CellRanges, bindingPath);
                    OwnerSheet.Core.BindColumnByName(CellRanges[0].Column, bindingPath.Format);
                    return;
                }
                // Other ranges store the path only at the first cell and bind that cell.
                OwnerSheet.Core.Tags2.Cells.Add(Row, Column, value);
                OwnerSheet.Core.BindValueAt(Row, Column, value);
            }
        }

        public void AutoFit()
        {
            AutoFit(false);
        }

        /// <summary>
        /// ResizeUnit maps to the matching RangeKind, with Cell as the fallback. The unclipped
        /// areas go to the core's AutoFitRanges.
        /// </summary>
        public void AutoFit(bool includeMergedCells)
        {
            RangeKind autoFitType;
            switch (_kind)
            {
                case ResizeUnit.Column:
                    autoFitType = RangeKind.Column;
                    break;
                case ResizeUnit.Row:
                    autoFitType = RangeKind.Row;
                    break;
                case ResizeUnit.Cell:
                    autoFitType = RangeKind.Cell;
                    break;
                default:
                    autoFitType = RangeKind.Cell;
                    break;
            }
            ((Worksheet3)OwnerSheet.Core).AutoFitRanges(AreaRanges, autoFitType, includeMergedCells);
        }

        /// <summary>
        /// The parameterless GetPrecedents and GetDependents use only the first cell without
        /// recursion. The bool overloads use every clipped area.
        /// </summary>
        public IReadOnlyList<IRange> GetPrecedents()
        {
            var cell = new CellRange4(Row, Column, 1, 1);
            return OwnerSheet.GetRangesForCells(new CellRange4[] { cell }, false);
        }

        public IReadOnlyList<IRange> GetPrecedents(bool isRecursive)
        {
            return OwnerSheet.GetRangesForCells(_cellRanges, isRecursive);
        }

        public IReadOnlyList<IRange> GetDependents()
        {
            var cell = new CellRange4(Row, Column, 1, 1);
            return OwnerSheet.GetRangesAround(new CellRange4[] { cell }, false);
        }

        public IReadOnlyList<IRange> GetDependents(bool isRecursive)
        {
            return OwnerSheet.GetRangesAround(_cellRanges, isRecursive);
        }

        /// <summary>
        /// All ToImage overloads pass this range to the sheet, with null options when none are
        /// given.
        /// </summary>
        public void ToImage(string path)
        {
            OwnerSheet.SaveImage(path, this, null);
        }

        public void ToImage(string path, ImageSaveOptions options)
        {
            OwnerSheet.SaveImage(path, this, options);
        }

        public void ToImage(Stream stream, GrapeCity.Documents.Excel.Drawing.ImageType imageType)
        {
            OwnerSheet.WriteImage(stream, imageType, this, null);
        }

        public void ToImage(Stream stream, GrapeCity.Documents.Excel.Drawing.ImageType imageType, ImageSaveOptions options)
        {
            OwnerSheet.WriteImage(stream, imageType, this, options);
        }

        /// <summary>
        /// Turns stored barcode options into the wrapper for their type. The enum's default type
        /// gives a QR code wrapper, the only one that also records the cell position. A type not
        /// listed gives null.
        /// </summary>
        private object ConvertBarcode(BarcodeOptions2 options, int row, int column)
        {
            BarcodeType type = options.Type;
            if (type == default(BarcodeType))
            {
                return new QrCodeBarcode((QrCodeOptions)(object)options, OwnerSheet, row, column);
            }
            if (type == BarcodeType.DataMatrix)
            {
                return new DataMatrixBarcode((EccBarcodeOptions)(object)options, OwnerSheet);
            }
            if (type == BarcodeType.PDF417)
            {
                return new Pdf417Barcode((BarcodeSizeOptions)(object)options, OwnerSheet);
            }
            if (type == BarcodeType.Code39)
            {
                return new Code39Barcode((BarcodeLayoutOptions)(object)options, OwnerSheet);
            }
            if (type == BarcodeType.Code93)
            {
                return new Code93Barcode((BarcodeQuietZoneOptions)(object)options, OwnerSheet);
            }
            if (type == BarcodeType.Code49)
            {
                return new Code49Barcode((BarcodeBorderOptions)(object)options, OwnerSheet);
            }
            if (type == BarcodeType.Code128)
            {
                return new Code128Barcode((BarcodeImageOptions)(object)options, OwnerSheet);
            }
            if (type == BarcodeType.Codabar)
            {
                return new CodabarBarcode((BarcodeCaptionOptions)(object)options, OwnerSheet);
            }
            if (type == BarcodeType.GS1_128)
            {
                return new Gs1128Barcode((BarcodeFontOptions)(object)options, OwnerSheet);
            }
            if (type == BarcodeType.EAN8)
            {
                return new Ean8Barcode((BarcodeFooterOptions)(object)options, OwnerSheet);
            }
            if (type == BarcodeType.EAN13)
            {
                return new Ean13Barcode((BarcodeLabelOptions)(object)options, OwnerSheet);
            }
            return null;
        }

        /// <summary>
        /// The enum's default owner type gives a series view, types 1 to 3 give a SparklineObject,
        /// and any other gives null.
        /// </summary>
        private object ConvertSparkline(SparklineExValueInfo info)
        {
            SparklineType type = info.Owner;
            if (type == default(SparklineType))
            {
                return new SparklineSeriesDataView((CascadeSparkline)(object)info);
            }
            if ((int)type >= 1 && (int)type <= 3)
            {
                return new SparklineObject((Sparkline3)(object)info);
            }
            return null;
        }

        /// <summary>
        /// Rewrites the array in place, and each check runs on the result of the previous one.
        /// Positions given to ConvertBarcode are absolute: element [1,2] of an array starting at
        /// row 5, column 3 is cell (6, 5).
        /// </summary>
        private void ConvertValueArray(int startRow, int startColumn, int rowCount, int columnCount, object[,] valArray)
        {
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    if (OwnerSheet.Book.AutoRoundValue && valArray[rowIndex, columnIndex] is double)
                    {
                        valArray[rowIndex, columnIndex] = NumericHelper.RoundTo15Digits((double)valArray[rowIndex, columnIndex]);
                    }
                    if (valArray[rowIndex, columnIndex] is BarcodeOptions2)
                    {
                        valArray[rowIndex, columnIndex] = ConvertBarcode((BarcodeOptions2)valArray[rowIndex, columnIndex],
                            startRow + rowIndex, startColumn + columnIndex);
                    }
                    if (valArray[rowIndex, columnIndex] is SparklineExValueInfo)
                    {
                        valArray[rowIndex, columnIndex] = ConvertSparkline((SparklineExValueInfo)valArray[rowIndex, columnIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// Only one clipped area is accepted, and an empty range returns without reading. The
        /// serializer writes data into the area while collecting styles, named styles and name
        /// runs, which ApplyJsonStyles then applies.
        /// </summary>
        public void FromJson(string jsonStr)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonStr)))
            {
                var reader = new Newtonsoft.Json.JsonTextReader(new StreamReader(stream));
                if (CellRanges.Count == 0)
                {
                    return;
                }
                if (CellRanges.Count > 1)
                {
                    throw new NotSupportedException(ResourceStrings.ExceptionRangeJsonMultiRects2);
                }
                var styles = new List<StyleDefinition2>();
                var namedStyles = new Dictionary<string, NamedStyle>();
                var names = new RunList<string>();
                var cellSets = new Dictionary<string, CellSet>();
                var pendingChanges = new List<PendingChange>();
                // OwnerSheet.Core is converted with an as-cast after boxing to object, so a core
                // of another type reaches the serializer as null.
                new SheetSerializer2().ReadDataTableRows(CellRanges[0], (object)OwnerSheet.Core as Worksheet3, reader, styles, namedStyles, cellSets, names, pendingChanges);
                ApplyJsonStyles(styles, namedStyles, names);
            }
        }

        /// <summary>
        /// Runs in two passes. First, every named style with a base merges the base format into its
        /// result and registers any validation stored as user data. Then each style definition is
        /// applied to its target ranges.
        /// </summary>
        private void ApplyJsonStyles(List<StyleDefinition2> styles, Dictionary<string, NamedStyle> namedStyles, RunList<string> names)
        {
            // The collected name runs go to the cell values store before any style is applied.
            OwnerSheet.Core.CellValues.SetNames(names, true);
            foreach (KeyValuePair<string, NamedStyle> pair in namedStyles)
            {
                if (pair.Value.basedOnName != null)
                {
                    CellFormat3 baseFormat = OwnerSheet.Book.GetNamedEntry(pair.Value.basedOnName).Format;
                    if (baseFormat != null)
                    {
                        pair.Value.styleResult.Merge(baseFormat, false);
                    }
                    if (pair.Value != null && pair.Value.userData != null)
                    {
                        OwnerSheet.Core.Shapes2.Rules.Add((DataValidation3)pair.Value.userData);
                    }
                }
            }

            foreach (StyleDefinition2 style in styles)
            {
                IntervalList ranges = style.GetStyleTargets(StyleScope.CellStyle);
                // Definitions flagged as name styles set the cell style name, unless their display
                // name starts with "__b". A name the render context does not know falls back to
                // "Normal".
                if ((style.ApplyTo & StyleScope.NameStyle) == StyleScope.NameStyle && !style.DisplayName.StartsWith("__b", StringComparison.Ordinal))
                {
                    FormatRecord record = OwnerSheet.Book.WorkbookModel.RenderContext.GetStyleByName(style.DisplayName);
                    OwnerSheet.Core.CellValues.SetCellText(ranges, record == null ? "Normal" : style.DisplayName);
                }
                else
                {
                    NamedStyle namedStyle;
                    // Any other definition applies only when a named style with the same display
                    // name was read. A base style index above 0 from the layout replaces the
                    // result's StyleId before the format, number format and overrides are stored.
                    if (namedStyles.TryGetValue(style.DisplayName, out namedStyle))
                    {
                        int styleId = OwnerSheet.Book.WorkbookModel.RenderContext.Layout.FindStyleFormatIndex(namedStyle.basedOnName);
                        if (styleId > 0)
                        {
                            namedStyle.styleResult.StyleId = styleId;
                        }
                        StyleWriter.EnsureFormatCode(namedStyle.styleResult);
                        OwnerSheet.Core.CellValues.SetCellFormat(ranges, namedStyle.styleResult);
                        if (namedStyle.numberFormat != null)
                        {
                            OwnerSheet.Core.CellStyles.Cells.Add(ranges, namedStyle.numberFormat);
                        }
                        if (namedStyle.overrides != null)
                        {
                            OwnerSheet.Core.CellFills.Cells.Add(ranges, namedStyle.overrides);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the details of every clipped area into a string-backed JSON writer and returns
        /// its text.
        /// </summary>
        public string ToJson()
        {
            JsonStreamWriter2 jsonWriter = JsonWriterFactory.CreateString();
            SheetSerializer2.WriteCellDetails((object)OwnerSheet.Core as Worksheet3, CellRanges, jsonWriter);
            return jsonWriter.ToString();
        }

        /// <summary>
        /// Works only for a single cell; any other size returns null. useWorksheet becomes false
        /// when the given pivot range is on a sheet with a different index.
        /// </summary>
        public string GenerateGetPivotDataFunction(IRange pivotTable = null)
        {
            if (RowCount != 1 || ColumnCount != 1)
            {
                return null;
            }
            bool useWorksheet = true;
            if (pivotTable != null)
            {
                useWorksheet = pivotTable.Worksheet.Index == OwnerSheet.Index;
            }
            return OwnerSheet.Core.DataTables.GetTableValueText(new CellRange4(Row, Column, 1, 1), useWorksheet);
        }

        /// <summary>
        /// Both sides are turned into interval sets of their areas. The intersection, sorted and
        /// with horizontally adjacent pieces joined, becomes a new Cell-kind range. Ranges on
        /// different sheets throw, and no overlap returns null. Example: A1:C3 with B2:D4 gives
        /// B2:C3.
        /// </summary>
        public IRange Intersect(IRange intersect)
        {
            if (intersect == null)
            {
                throw new ArgumentNullException("range2");
            }
            if (!ReferenceEquals(OwnerSheet, intersect.Worksheet))
            {
                throw new InvalidOperationException(ResourceStrings.CurrentRangeAndRange2MustInSameSheet2);
            }

            var cg1 = new IntervalList();
            foreach (IRange r in Areas)
            {
                cg1.AddRegion(new CellRange4(r.Row, r.Column, r.RowCount, r.ColumnCount));
            }
            var cg2 = new IntervalList();
            foreach (IRange r in intersect.Areas)
            {
                cg2.AddRegion(new CellRange4(r.Row, r.Column, r.RowCount, r.ColumnCount));
            }
            cg1.IntersectWith(cg2);
            if (cg1.IsEmpty)
            {
                return null;
            }
            return new CellRange(OwnerSheet, SpecialCellsFinder.NormalizeRanges(cg1.EnumerateRegions()), ResizeUnit.Cell);
        }

        /// <summary>
        /// Validates every argument before any work. Then the running set is intersected with each
        /// range in turn, so the result is what all of them share.
        /// </summary>
        public IRange Intersect(params IRange[] ranges)
        {
            if (ranges == null)
            {
                throw new ArgumentNullException("ranges");
            }
            if (ranges.Length < 1)
            {
                throw new ArgumentException("ranges");
            }
            foreach (IRange r in ranges)
            {
                if (r == null)
                {
                    throw new ArgumentNullException("ranges");
                }
                if (!ReferenceEquals(OwnerSheet, r.Worksheet))
                {
                    throw new InvalidOperationException(ResourceStrings.CurrentRangeAndRange2MustInSameSheet2);
                }
            }

            var cg1 = new IntervalList();
            foreach (IRange r in Areas)
            {
                cg1.AddRegion(new CellRange4(r.Row, r.Column, r.RowCount, r.ColumnCount));
            }
            foreach (IRange r in ranges)
            {
                var cg2 = new IntervalList();
                foreach (IRange r1 in r.Areas)
                {
                    cg2.AddRegion(new CellRange4(r1.Row, r1.Column, r1.RowCount, r1.ColumnCount));
                }
                cg1.IntersectWith(cg2);
            }
            if (cg1.IsEmpty)
            {
                return null;
            }
            return new CellRange(OwnerSheet, SpecialCellsFinder.NormalizeRanges(cg1.EnumerateRegions()), ResizeUnit.Cell);
        }

        /// <summary>
        /// Builds a union that keeps whole rows and whole columns as strips. An area that is both a
        /// whole row and a whole column is the full sheet and is returned at once.
        /// </summary>
        private static CellRange CreateUnion(Worksheet2 sheet, IEnumerable<CellRange4> ranges)
        {
            var rowSegs = new RangeSet();
            var columnSegs = new RangeSet();
            var cells = new IntervalList();
            var fullRowRanges = new List<Tuple<int, int>>();
            var fullColumnRanges = new List<Tuple<int, int>>();

            foreach (CellRange4 r in ranges)
            {
                // An area counts as a whole column when its start is negative, or when it starts
                // at row 0 and covers at least MaxRows rows. Whole rows use the same test on
                // columns.
                bool isColumn = r.Row < 0 || (r.Row == 0 && !(r.RowCount < MaxRows));
                bool isRow = r.Column < 0 || (r.Column == 0 && !(r.ColumnCount < MaxColumns));
                if (isRow && isColumn)
                {
                    return new CellRange(sheet, r, ResizeUnit.Cell);
                }
                if (isRow)
                {
                    fullRowRanges.Add(Tuple.Create(r.Row, r.Row + r.RowCount - 1));
                }
                else if (isColumn)
                {
                    fullColumnRanges.Add(Tuple.Create(r.Column, r.Column + r.ColumnCount - 1));
                }
                else
                {
                    cells.AddRegion(r);
                }
            }

            // Spans are sorted by start and then trimmed against the end of the last stored
            // segment, so overlaps are added once. Rows 0 to 4 and 2 to 7 give segments (0, length
            // 5) and (5, length 3), and a span wholly inside an earlier one is dropped.
            fullRowRanges.Sort();
            fullColumnRanges.Sort();

            foreach (Tuple<int, int> span in fullRowRanges)
            {
                int left = span.Item1;
                if (rowSegs.Count > 0)
                {
                    left = Math.Max(left, rowSegs[rowSegs.Count - 1].End);
                }
                if (left <= span.Item2)
                {
                    rowSegs.Add(left, span.Item2 - left + 1, true);
                }
            }

            foreach (Tuple<int, int> span in fullColumnRanges)
            {
                int left = span.Item1;
                if (columnSegs.Count > 0)
                {
                    left = Math.Max(left, columnSegs[columnSegs.Count - 1].End);
                }
                if (left <= span.Item2)
                {
                    columnSegs.Add(left, span.Item2 - left + 1, true);
                }
            }

            var list = new List<CellRange4>();
            foreach (IndexSpan seg in (IEnumerable<IndexSpan>)rowSegs)
            {
                list.Add(new CellRange4(seg.Start, 0, seg.Length, int.MaxValue));
            }
            foreach (IndexSpan seg in (IEnumerable<IndexSpan>)columnSegs)
            {
                list.Add(new CellRange4(0, seg.Start, int.MaxValue, seg.Length));
            }
            // Plain areas are normalised first. The whole-row and whole-column strips are appended
            // after them, with count int.MaxValue on the open axis.
            return new CellRange(sheet, SpecialCellsFinder.NormalizeRanges(cells.EnumerateRegions()).Concat(list), ResizeUnit.Cell);
        }

        /// <summary>
        /// The other range is cast to CellRange to read its unclipped areas, so it must be that
        /// implementation.
        /// </summary>
        public IRange Union(IRange union)
        {
            if (union == null)
            {
                throw new ArgumentNullException("range2");
            }
            if (!ReferenceEquals(OwnerSheet, union.Worksheet))
            {
                throw new InvalidOperationException(ResourceStrings.CurrentRangeAndRange2MustInSameSheet2);
            }
            return CreateUnion(OwnerSheet, AreaRanges.Concat(((CellRange)union).AreaRanges));
        }

        /// <summary>
        /// Validates every argument first, then unions this range's areas with every argument's
        /// unclipped areas in one pass.
        /// </summary>
        public IRange Union(params IRange[] ranges)
        {
            if (ranges == null)
            {
                throw new ArgumentNullException("ranges");
            }
            if (ranges.Length < 1)
            {
                throw new ArgumentException("ranges");
            }
            foreach (IRange r in ranges)
            {
                if (r == null)
                {
                    throw new ArgumentNullException("ranges");
                }
                if (!ReferenceEquals(OwnerSheet, r.Worksheet))
                {
                    throw new InvalidOperationException(ResourceStrings.CurrentRangeAndRange2MustInSameSheet2);
                }
            }
            return CreateUnion(OwnerSheet, AreaRanges.Concat(ranges.Select(r => ((CellRange)r).AreaRanges).SelectMany(r => r)));
        }

        /// <summary>
        /// Every area is checked before any result is built, so a failing area leaves nothing half
        /// made. For example, B2:C3 offset by (1, 1) becomes C3:D4.
        /// </summary>
        public IRange Offset(int rowOffset, int columnOffset)
        {
            foreach (IRange r in Areas)
            {
                if (r.Row + rowOffset < 0 || r.Row + r.RowCount + rowOffset - 1 >= MaxRows)
                {
                    throw new ArgumentOutOfRangeException("rowOffset", ResourceStrings.TheOffsetedRangeExceedOutOfTheWorksheetBoundary2);
                }
                if (r.Column + columnOffset < 0 || r.Column + r.ColumnCount + columnOffset - 1 >= MaxColumns)
                {
                    throw new ArgumentOutOfRangeException("columnOffset", ResourceStrings.TheOffsetedRangeExceedOutOfTheWorksheetBoundary2);
                }
            }
            // Whole-row areas keep the full width and whole-column areas keep the full height. For
            // a whole-row area any non-zero column offset has already failed the check above, so
            // only its rows move; whole columns move only sideways.
            var list = new List<CellRange4>();
            foreach (IRange r in Areas)
            {
                bool fullRow = r.Row < 0 || (r.Row == 0 && !(r.RowCount < MaxRows));
                if (r.Column < 0 || (r.Column == 0 && !(r.ColumnCount < MaxColumns)))
                {
                    list.Add(new CellRange4(r.Row + rowOffset, columnOffset, r.RowCount, int.MaxValue));
                }
                else if (fullRow)
                {
                    list.Add(new CellRange4(rowOffset, r.Column + columnOffset, int.MaxValue, r.ColumnCount));
                }
                else
                {
                    list.Add(new CellRange4(r.Row + rowOffset, r.Column + columnOffset, r.RowCount, r.ColumnCount));
                }
            }
            return new CellRange(OwnerSheet, (IEnumerable<CellRange4>)list, ResizeUnit.Cell);
        }

        /// <summary>
        /// Null options fall back to a shared default. When the culture's cb flag is false, byte
        /// matching is forced on. The search goes through FindNextCore, which stops at the end of
        /// the range instead of wrapping.
        /// </summary>
        public IRange Find(object what, IRange after = null, FindOptions options = null)
        {
            if (options == null)
            {
                options = FindOptions.i;
            }
            bool matchByte = options.MatchByte;
            if (!GetContext(OwnerSheet).Culture.cb)
            {
                matchByte = true;
            }
            return FindNextCore(what, after, options.LookIn, options.LookAt, options.SearchOrder, options.SearchDirection, options.MatchCase, matchByte, options.SearchFormat);
        }

        /// <summary>
        /// Wrapping search. It starts one step after the after cell, or after the first cell when
        /// after is null, and walks the box until it comes back to that first step. Every cell is
        /// tested once, and the start cell is tested last.
        /// </summary>
        internal IRange FindCore(object what, IRange after = null, FindLookIn lookIn = FindLookIn.Formulas, LookAt lookAt = LookAt.Part, SearchOrder searchOrder = SearchOrder.ByRows, SearchDirection searchDirection = SearchDirection.Next, bool matchCase = false, bool matchByte = false, IDisplayFormat searchFormat = null)
        {
            IList<CellRange4> currentRanges = CellRanges;
            // Several areas are searched over their bounding box, and positions outside every area
            // are skipped in the loop.
            bool usesWholeWorksheet = currentRanges.Count > 1;
            int wholeRow, wholeColumn, wholeRowCount, wholeColumnCount;
            if (usesWholeWorksheet)
            {
                GetBoundingRange(this, out wholeRow, out wholeColumn, out wholeRowCount, out wholeColumnCount);
            }
            else
            {
                wholeRow = Row;
                wholeColumn = Column;
                wholeRowCount = Rows.Count;
                wholeColumnCount = Columns.Count;
            }
            CellOffset afterOffset = GetAfterOffset(after, wholeRow, wholeColumn, wholeRowCount, wholeColumnCount);
            string whatString = null;
            // Values mode compares raw values, so only the other modes need what converted to
            // text.
            if (lookIn != FindLookIn.Values)
            {
                whatString = ToSearchString(what);
            }
            FindPredicate isMatching;
            switch (lookIn)
            {
                case FindLookIn.Formulas:
                    isMatching = MatchesFormula;
                    break;
                case FindLookIn.Texts:
                    isMatching = MatchesText;
                    break;
                case FindLookIn.Values:
                    isMatching = MatchesCell;
                    break;
                case FindLookIn.Comments:
                    isMatching = MatchesComment;
                    break;
                default:
                    throw new ArgumentException("lookIn");
            }
            // The loop ends when stepping returns to this first tested offset, which is what stops
            // the wrap-around.
            CellOffset firstStep = CellOffsetStepper.NextOffset(afterOffset, wholeRowCount, wholeColumnCount, searchDirection == SearchDirection.Previous, searchOrder == SearchOrder.ByRows);
            CellOffset step = firstStep;
            bool isFinished = false;
            while (!isFinished)
            {
                var candidateRange = new CellRange(OwnerSheet, step.RowOffset + wholeRow, step.ColumnOffset + wholeColumn, 1, 1, false);
                bool skip = false;
                if (usesWholeWorksheet && !CellOffset.ContainsCell(currentRanges, step.RowOffset + wholeRow, step.ColumnOffset + wholeColumn))
                {
                    skip = true;
                }
                if (!skip && isMatching(candidateRange, what, whatString, lookAt == LookAt.Part, matchCase, matchByte, searchFormat))
                {
                    return candidateRange;
                }
                step = CellOffsetStepper.NextOffset(step, wholeRowCount, wholeColumnCount, searchDirection == SearchDirection.Previous, searchOrder == SearchOrder.ByRows);
                isFinished = step == firstStep;
            }
            return null;
        }

        /// <summary>
        /// Non-wrapping search. With no after cell it starts inclusively at the first cell, or at
        /// the last cell when searching backwards; with an after cell it starts one step past it.
        /// It returns null once the last cell in the search direction has been tested. Two lookIn
        /// modes exist only here.
        /// </summary>
        internal IRange FindNextCore(object what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool matchCase, bool matchByte, IDisplayFormat searchFormat)
        {
            IList<CellRange4> currentRanges = CellRanges;
            bool usesWholeWorksheet = currentRanges.Count > 1;
            int wholeRow, wholeColumn, wholeRowCount, wholeColumnCount;
            if (usesWholeWorksheet)
            {
                GetBoundingRange(this, out wholeRow, out wholeColumn, out wholeRowCount, out wholeColumnCount);
            }
            else
            {
                wholeRow = Row;
                wholeColumn = Column;
                wholeRowCount = Rows.Count;
                wholeColumnCount = Columns.Count;
            }
            CellOffset start = after == null
                ? GetInitialOffset(searchDirection, wholeRowCount, wholeColumnCount)
                : GetAfterOffset(after, wholeRow, wholeColumn, wholeRowCount, wholeColumnCount);
            string whatString = null;
            if (lookIn != FindLookIn.Values)
            {
                whatString = ToSearchString(what);
            }
            FindPredicate isMatching;
            switch (lookIn)
            {
                case FindLookIn.Formulas:
                    isMatching = MatchesFormula;
                    break;
                case FindLookIn.Texts:
                    isMatching = MatchesText;
                    break;
                case FindLookIn.Values:
                    isMatching = MatchesCell;
                    break;
                case FindLookIn.Comments:
                    isMatching = MatchesComment;
                    break;
                case FindLookIn.OnlyFormulas:
                    isMatching = MatchesFormulaCell;
                    break;
                case FindLookIn.TextsExcludeFormulaCell:
                    isMatching = MatchesTextExceptFormulaCell;
                    break;
                default:
                    throw new ArgumentException("lookIn");
            }
            // current becomes null after the last cell, which ends the loop without wrapping.
            CellOffset? current = after == null
                ? start
                : CellOffsetIterator.NextOrNull(start, wholeRowCount, wholeColumnCount, searchDirection == SearchDirection.Previous, searchOrder == SearchOrder.ByRows);
            while (current.HasValue)
            {
                CellOffset step = current.Value;
                var candidateRange = new CellRange(OwnerSheet, step.RowOffset + wholeRow, step.ColumnOffset + wholeColumn, 1, 1, false);
                bool skip = false;
                if (usesWholeWorksheet && !CellOffset.ContainsCell(currentRanges, step.RowOffset + wholeRow, step.ColumnOffset + wholeColumn))
                {
                    skip = true;
                }
                if (!skip && isMatching(candidateRange, what, whatString, lookAt == LookAt.Part, matchCase, matchByte, searchFormat))
                {
                    return candidateRange;
                }
                current = CellOffsetIterator.NextOrNull(step, wholeRowCount, wholeColumnCount, searchDirection == SearchDirection.Previous, searchOrder == SearchOrder.ByRows);
            }
            return null;
        }

        /// <summary>
        /// For a multi-area CellRange this is the smallest box around all clipped areas. A1:B2 and
        /// D4:D5 give row 0, column 0, 5 rows and 4 columns. Any other range uses its own
        /// first-area size.
        /// </summary>
        private static void GetBoundingRange(IRange range, out int wholeRow, out int wholeColumn, out int wholeRowCount, out int wholeColumnCount)
        {
            var rangeImpl = range as CellRange;
            if (rangeImpl != null)
            {
                IList<CellRange4> cellRangeList = rangeImpl.CellRanges;
                if (cellRangeList.Count > 1)
                {
                    int minimumColumn = int.MaxValue;
                    int minimumRow = int.MaxValue;
                    int maximumColumn = 0;
                    int maximumRow = 0;
                    foreach (CellRange4 currentRange in cellRangeList)
                    {
                        if (currentRange.FirstColumn < minimumColumn)
                        {
                            minimumColumn = currentRange.FirstColumn;
                        }
                        if (currentRange.FirstRow < minimumRow)
                        {
                            minimumRow = currentRange.FirstRow;
                        }
                        if (currentRange.EndColumn > maximumColumn)
                        {
                            maximumColumn = currentRange.EndColumn;
                        }
                        if (currentRange.EndRow > maximumRow)
                        {
                            maximumRow = currentRange.EndRow;
                        }
                    }
                    wholeRow = minimumRow;
                    wholeColumn = minimumColumn;
                    wholeRowCount = maximumRow - minimumRow;
                    wholeColumnCount = maximumColumn - minimumColumn;
                    return;
                }
            }
            wholeRow = range.Row;
            wholeColumn = range.Column;
            wholeRowCount = range.Rows.Count;
            wholeColumnCount = range.Columns.Count;
        }

        /// <summary>
        /// Strings pass through and null stays null. Other values are formatted as cells show them
        /// in General format, and an unformattable type becomes an ArgumentException naming 'what'.
        /// </summary>
        private string ToSearchString(object obj)
        {
            var str = obj as string;
            if (obj != null && str == null)
            {
                InvariantFormats culture = GetContext(OwnerSheet).Culture;
                IFormatCache formatCache = GetFormatCache(OwnerSheet);
                try
                {
                    bool success;
                    str = CellValueFormatter.TryFormatValue(obj, formatCache, culture, out success);
                    if (!success)
                    {
                        throw new InvalidCastException();
                    }
                }
                catch (InvalidCastException ex)
                {
                    throw new ArgumentException(ex.Message, "what", ex);
                }
            }
            return str;
        }

        /// <summary>
        /// Values search: the stored content must match, and when a search format is given the
        /// cell's display format must also equal it.
        /// </summary>
        private static bool MatchesCell(IRange range, object what, string whatString, bool isPart, bool matchCase, bool matchByte, IDisplayFormat format)
        {
            if (MatchesContent(range, what, isPart, matchCase, matchByte))
            {
                if (format == null)
                {
                    return true;
                }
                return DisplayFormatEquals(range.DisplayFormat, format);
            }
            return false;
        }

        /// <summary>
        /// Compares according to the type stored in the cell. A number cell never matches text: 5
        /// against "5" fails, because a string does not pass CanConvertToDouble.
        /// </summary>
        private static bool MatchesContent(IRange range, object what, bool isPart, bool matchCase, bool matchByte)
        {
            object value = ((Worksheet2)range.Worksheet).GetCellValueRaw(range.Row, range.Column, true);
            // A null search value matches empty cells and cells holding empty text.
            if (what == null)
            {
                return value == null || string.IsNullOrEmpty(value as string);
            }
            object whatValue = what;
            // Numbers match any numeric search value within an absolute 1e-14, so 0.1 + 0.2
            // against 0.3 matches.
            if (value is double)
            {
                return CanConvertToDouble(whatValue) && Math.Abs((double)value - Convert.ToDouble(whatValue)) <= 1e-14;
            }
            // Empty and text cells compare only against text, either by position search when
            // isPart is set or by whole-text comparison otherwise. Dates, booleans, errors and
            // time spans below need the same type and equal values.
            if (value == null || value is string)
            {
                if (whatValue is string)
                {
                    InvariantFormats culture = GetContext(range.Worksheet).Culture;
                    if (isPart)
                    {
                        return TextSearch.IndexOfMatch((string)value, (string)whatValue, 0, matchCase, matchByte, culture, -1) >= 0;
                    }
                    return PlainSearch.a((string)value, (string)whatValue, matchCase, matchByte, culture) == 0;
                }
                return false;
            }
            if (value is DateTime)
            {
                return whatValue is DateTime && (DateTime)value == (DateTime)whatValue;
            }
            if (value is bool)
            {
                return whatValue is bool && (bool)value == (bool)whatValue;
            }
            if (value is CalcError)
            {
                return whatValue is CalcError && (CalcError)value == (CalcError)whatValue;
            }
            return value is TimeSpan && whatValue is TimeSpan && (TimeSpan)value == (TimeSpan)whatValue;
        }

        /// <summary>
        /// Only numeric TypeCodes from SByte through Decimal pass. Strings, booleans, chars and
        /// CalcError do not.
        /// </summary>
        private static bool CanConvertToDouble(object what)
        {
            if (what is CalcError)
            {
                return false;
            }
            var convertible = what as IConvertible;
            if (convertible == null)
            {
                return false;
            }
            TypeCode typeCode = convertible.GetTypeCode();
            return typeCode >= TypeCode.SByte && typeCode <= TypeCode.Decimal;
        }

        /// <summary>
        /// Texts mode compares against the cell's shown text.
        /// </summary>
        private static bool MatchesText(IRange range, object what, string whatString, bool isPart, bool matchCase, bool matchByte, IDisplayFormat format)
        {
            string textOfRange = range.Text;
            return MatchesTextCore(range, whatString, isPart, matchCase, matchByte, format, textOfRange);
        }

        /// <summary>
        /// Same as MatchesText but never matches a formula cell.
        /// </summary>
        private static bool MatchesTextExceptFormulaCell(IRange range, object what, string whatString, bool isPart, bool matchCase, bool matchByte, IDisplayFormat format)
        {
            if (range.HasFormula)
            {
                return false;
            }
            string textOfRange = range.Text;
            return MatchesTextCore(range, whatString, isPart, matchCase, matchByte, format, textOfRange);
        }

        /// <summary>
        /// Formulas mode compares the formula text, or the General-formatted value for cells
        /// without a formula.
        /// </summary>
        private static bool MatchesFormula(IRange range, object what, string whatString, bool isPart, bool matchCase, bool matchByte, IDisplayFormat format)
        {
            string formula = GetFormulaOrText(range);
            return MatchesTextCore(range, whatString, isPart, matchCase, matchByte, format, formula);
        }

        /// <summary>
        /// Only formula cells can match, and then by their formula text.
        /// </summary>
        private static bool MatchesFormulaCell(IRange range, object what, string whatString, bool isPart, bool matchCase, bool matchByte, IDisplayFormat format)
        {
            if (range.HasFormula)
            {
                string formula = range.Formula;
                return MatchesTextCore(range, whatString, isPart, matchCase, matchByte, format, formula);
            }
            return false;
        }

        /// <summary>
        /// Formula cells give their formula; other cells give their value formatted as General
        /// text, or "#VALUE!" when it cannot be formatted. ReplaceCore rewrites this same text.
        /// </summary>
        private static string GetFormulaOrText(IRange range)
        {
            string textOfRange;
            if (range.HasFormula)
            {
                textOfRange = range.Formula;
            }
            else
            {
                InvariantFormats culture = GetContext(range.Worksheet).Culture;
                IFormatCache formatCache = GetFormatCache(range.Worksheet);
                bool success;
                textOfRange = CellValueFormatter.TryFormatValue(range.Value, formatCache, culture, out success);
                if (!success)
                {
                    textOfRange = "#VALUE!";
                }
            }
            return textOfRange;
        }

        /// <summary>
        /// Text that does not start with "=", including null, clears the formula and is stored as a
        /// value. Text starting with "=" is assigned as a formula.
        /// </summary>
        private static void SetFormulaOrValue(IRange range, bool allowDifferentFormula, string formulaOrValue)
        {
            if (string.IsNullOrEmpty(formulaOrValue) || !formulaOrValue.StartsWith("=", StringComparison.Ordinal))
            {
                range.Formula = null;
                SetValueAllowingFormula(range, allowDifferentFormula, formulaOrValue);
                return;
            }
            if (formulaOrValue.StartsWith("{=", StringComparison.Ordinal))
            {
                range.FormulaArray = formulaOrValue;
                return;
            }
            range.Formula = formulaOrValue;
        }

        /// <summary>
        /// Non-string values clear the formula and are stored as they are.
        /// </summary>
        private static void SetFormulaOrValue(IRange range, bool allowDifferentFormula, object formulaOrValue)
        {
            if (formulaOrValue is string || formulaOrValue == null)
            {
                SetFormulaOrValue(range, allowDifferentFormula, (string)formulaOrValue);
                return;
            }
            range.Formula = null;
            SetValueAllowingFormula(range, allowDifferentFormula, formulaOrValue);
        }

        /// <summary>
        /// The number format is cleared first. A CellRange on a Worksheet2 is written straight to
        /// the core with allowDifferentFormula; any other range is written through Value.
        /// </summary>
        private static void SetValueAllowingFormula(IRange range, bool allowDifferentFormula, object value)
        {
            range.NumberFormat = null;
            var sheet = range.Worksheet as Worksheet2;
            if (sheet != null)
            {
                var rangeImpl = range as CellRange;
                if (rangeImpl != null)
                {
                    sheet.Core.SetValues(rangeImpl.CellRanges, value, allowDifferentFormula, false);
                    return;
                }
            }
            range.Value = value;
        }

        /// <summary>
        /// The text test is passed the part, case and byte options. The display-format check runs
        /// only after it passes, and only when a format was given.
        /// </summary>
        private static bool MatchesTextCore(IRange range, string whatString, bool isPart, bool matchCase, bool matchByte, IDisplayFormat format, string textOfRange)
        {
            bool matches = false;
            InvariantFormats culture = GetContext(range.Worksheet).Culture;
            if (PlainSearch.b(textOfRange, whatString, matchCase, matchByte, isPart, culture))
            {
                if (format == null)
                {
                    matches = true;
                }
                else
                {
                    matches = DisplayFormatEquals(range.DisplayFormat, format);
                }
            }
            return matches;
        }

        /// <summary>
        /// A cell without a comment is tested against null text.
        /// </summary>
        private static bool MatchesComment(IRange range, object what, string whatString, bool isPart, bool matchCase, bool matchByte, IDisplayFormat format)
        {
            IComment comment = range.Comment;
            return MatchesTextCore(range, whatString, isPart, matchCase, matchByte, format, comment != null ? comment.Text : null);
        }

        /// <summary>
        /// Next, and the enum's default value, start at the top-left offset; Previous starts at the
        /// bottom-right.
        /// </summary>
        private CellOffset GetInitialOffset(SearchDirection direction, int wholeRowCount, int wholeColumnCount)
        {
            if (direction == default(SearchDirection))
            {
                return new CellOffset(0, 0);
            }
            switch (direction)
            {
                case SearchDirection.Next:
                    return new CellOffset(0, 0);
                case SearchDirection.Previous:
                    return new CellOffset(wholeRowCount - 1, wholeColumnCount - 1);
                default:
                    throw new ArgumentOutOfRangeException("direction");
            }
        }

        /// <summary>
        /// after must be a single cell inside the box. The result is its offset from the box's
        /// corner: a box at B2 with after at D5 gives (3, 2).
        /// </summary>
        private CellOffset GetAfterOffset(IRange after, int wholeRow, int wholeColumn, int wholeRowCount, int wholeColumnCount)
        {
            if (after == null)
            {
                return new CellOffset(0, 0);
            }
            if (after.Count != 1)
            {
                throw new ArgumentException(ResourceStrings.ExceptionShellRangeShouldBeCell2, "after");
            }
            int lastRow = wholeRow + wholeRowCount - 1;
            int lastColumn = wholeColumn + wholeColumnCount - 1;
            int afterRow = after.Row;
            int afterColumn = after.Column;
            if (afterRow < wholeRow || afterColumn < wholeColumn || afterRow > lastRow || afterColumn > lastColumn)
            {
                throw new ArgumentException(ResourceStrings.ExceptionShellFindAfterOutOfRange2, "after");
            }
            return new CellOffset(afterRow - wholeRow, afterColumn - wholeColumn);
        }

        /// <summary>
        /// Falls back to a new NumberFormatProvider when any link from the sheet to its format
        /// cache is absent.
        /// </summary>
        private static IFormatCache GetFormatCache(IWorksheet worksheet)
        {
            var sheet = worksheet as Worksheet2;
            if (sheet != null)
            {
                Workbook book = sheet.Book;
                if (book != null)
                {
                    IWorkbook2 model = book.WorkbookModel;
                    if (model != null)
                    {
                        IWorksheetModel renderContext = model.RenderContext;
                        if (renderContext != null)
                        {
                            IFormatCache cache = renderContext.FormatCache;
                            if (cache != null)
                            {
                                return cache;
                            }
                        }
                    }
                }
            }
            return new NumberFormatProvider();
        }

        /// <summary>
        /// Falls back to CultureProviders.Alternate when the sheet, book or model is absent.
        /// </summary>
        private static WorkbookContext3 GetContext(IWorksheet worksheet)
        {
            var sheet = worksheet as Worksheet2;
            if (sheet != null)
            {
                Workbook book = sheet.Book;
                if (book != null)
                {
                    IWorkbook2 model = book.WorkbookModel;
                    if (model != null)
                    {
                        return model;
                    }
                }
            }
            return CultureProviders.Alternate;
        }

        /// <summary>
        /// Null options fall back to a shared default, and byte matching is forced on under the
        /// same culture check as Find.
        /// </summary>
        public int Replace(object old, object replacement, ReplaceOptions options = null)
        {
            if (options == null)
            {
                options = ReplaceOptions.h;
            }
            bool matchByte = options.MatchByte;
            if (!GetContext(OwnerSheet).Culture.cb)
            {
                matchByte = true;
            }
            return ReplaceCore(old, replacement, options.LookAt, options.SearchOrder, options.MatchCase, matchByte, options.SearchFormat, options.ReplaceFormat);
        }

        /// <summary>
        /// Walks every cell of the box once, by rows or by columns, and rewrites each cell that
        /// matches under Formulas rules. One change event covering all replaced cells is raised at
        /// the end, and the number of replacements is returned.
        /// </summary>
        internal int ReplaceCore(object old, object replacement, LookAt lookAt = LookAt.Part, SearchOrder searchOrder = SearchOrder.ByRows, bool matchCase = false, bool matchByte = false, IDisplayFormat searchFormat = null, IDisplayFormat replaceFormat = null)
        {
            // Both old and replacement are turned into text before the walk, so an unformattable
            // argument fails before any cell is changed.
            string oldString = ToSearchString(old);
            InvariantFormats culture = GetContext(OwnerSheet).Culture;
            IFormatCache formatCache = GetFormatCache(OwnerSheet);

            string replacementString;
            try
            {
                bool success;
                replacementString = CellValueFormatter.TryFormatValue(replacement, formatCache, culture, out success);
                if (!success)
                {
                    throw new InvalidCastException();
                }
            }
            catch (InvalidCastException ex)
            {
                throw new ArgumentException(ex.Message, "replacement", ex);
            }

            int numberOfReplacements = 0;
            // The walk starts at offset (0,0) and ends when stepping wraps back to it, so the
            // top-left is tested first and every cell exactly once.
            var shouldEnd = new CellOffset(0, 0);
            CellOffset step = shouldEnd;
            bool finished = false;
            IList<CellRange4> currentRanges = CellRanges;
            bool usesWholeWorksheet = currentRanges.Count > 1;
            int wholeRow, wholeColumn, wholeRowCount, wholeColumnCount;
            if (usesWholeWorksheet)
            {
                GetBoundingRange(this, out wholeRow, out wholeColumn, out wholeRowCount, out wholeColumnCount);
            }
            else
            {
                wholeRow = Row;
                wholeColumn = Column;
                wholeRowCount = Rows.Count;
                wholeColumnCount = Columns.Count;
            }

            List<CellRange4> replacedRange = null;
            while (!finished)
            {
                var currentRange = new CellRange(OwnerSheet, step.RowOffset + wholeRow, step.ColumnOffset + wholeColumn, 1, 1, false);
                bool skip = false;
                if (usesWholeWorksheet && !CellOffset.ContainsCell(currentRanges, step.RowOffset + wholeRow, step.ColumnOffset + wholeColumn))
                {
                    skip = true;
                }
                if (!skip && MatchesFormula(currentRange, old, oldString, lookAt == LookAt.Part, matchCase, matchByte, searchFormat))
                {
                    if (replacedRange == null)
                    {
                        replacedRange = new List<CellRange4>();
                    }
                    replacedRange.Add(currentRange.CellRanges[0]);

                    string originalText = GetFormulaOrText(currentRange);
                    // allowDifferentFormula is true for formula cells and for cells whose value is
                    // not text, and it is passed on to the core write.
                    bool allowDifferentFormula = currentRange.HasFormula || !(currentRange.Value is string);
                    // When lookAt is the enum's default value, only the matched text inside the
                    // formula or formatted value is replaced. Otherwise the whole cell takes
                    // replacement as given.
                    if (lookAt == default(LookAt))
                    {
                        string newText = TextSearch.ReplaceLiteral(originalText, oldString, replacementString, matchCase, matchByte, true, culture);
                        SetFormulaOrValue(currentRange, allowDifferentFormula, newText);
                    }
                    else
                    {
                        SetFormulaOrValue(currentRange, allowDifferentFormula, replacement);
                    }
                    // The replace format is applied after the content, once per replaced cell.
                    CopyDisplayFormat(currentRange, replaceFormat);
                    numberOfReplacements++;
                }
                step = CellOffsetStepper.NextOffset(step, wholeRowCount, wholeColumnCount, false, searchOrder == SearchOrder.ByRows);
                finished = step == shouldEnd;
            }
            if (replacedRange != null)
            {
                OwnerSheet.RaiseChanged(new RangeEventArgs(new CellRange(OwnerSheet, (IEnumerable<CellRange4>)replacedRange, ResizeUnit.Cell)));
            }
            return numberOfReplacements;
        }

        /// <summary>
        /// Copies each property through the normal setters, so each assignment is its own style
        /// change with its own side effects. For example, WrapText may update row flags.
        /// </summary>
        private void CopyDisplayFormat(IRange to, IDisplayFormat from)
        {
            if (to == null || from == null)
            {
                return;
            }
            to.AddIndent = from.AddIndent;
            to.FormulaHidden = from.FormulaHidden;
            // HorizontalAlignment is set before IndentLevel, so the indent reset done by the
            // alignment setter is overwritten by the level assigned next.
            to.HorizontalAlignment = from.HorizontalAlignment;
            to.IndentLevel = from.IndentLevel;
            to.Locked = from.Locked;
            to.NumberFormat = from.NumberFormat;
            to.Orientation = from.Orientation;
            to.ShrinkToFit = from.ShrinkToFit;
            to.VerticalAlignment = from.VerticalAlignment;
            to.WrapText = from.WrapText;

            // Borders, font and interior are copied only when both sides expose them.
            if (from.Borders != null && to.Borders != null)
            {
                to.Borders.ThemeColor = from.Borders.ThemeColor;
                to.Borders.Color = from.Borders.Color;
                to.Borders.ColorIndex = from.Borders.ColorIndex;
                to.Borders.TintAndShade = from.Borders.TintAndShade;
                to.Borders.LineStyle = from.Borders.LineStyle;
            }

            if (from.Font != null && to.Font != null)
            {
                to.Font.ThemeFont = from.Font.ThemeFont;
                to.Font.ThemeColor = from.Font.ThemeColor;
                to.Font.Bold = from.Font.Bold;
                to.Font.Italic = from.Font.Italic;
                to.Font.Name = from.Font.Name;
                to.Font.Size = from.Font.Size;
                to.Font.Strikethrough = from.Font.Strikethrough;
                to.Font.Subscript = from.Font.Subscript;
                to.Font.Superscript = from.Font.Superscript;
                to.Font.TintAndShade = from.Font.TintAndShade;
                to.Font.Underline = from.Font.Underline;
                to.Font.Color = from.Font.Color;
                CopyFontColorIndex(to, from);
            }

            if (from.Interior != null && to.Interior != null)
            {
                to.Interior.ThemeColor = from.Interior.ThemeColor;
                to.Interior.Color = from.Interior.Color;
                to.Interior.ColorIndex = from.Interior.ColorIndex;
                to.Interior.TintAndShade = from.Interior.TintAndShade;
                to.Interior.Pattern = from.Interior.Pattern;
                to.Interior.PatternColor = from.Interior.PatternColor;
                to.Interior.PatternColorIndex = from.Interior.PatternColorIndex;
                to.Interior.PatternThemeColor = from.Interior.PatternThemeColor;
                to.Interior.PatternTintAndShade = from.Interior.PatternTintAndShade;
            }
        }

        /// <summary>
        /// Only colour indexes from -1 to 56, or -4105, are copied; any other index leaves the
        /// target's colour index unchanged.
        /// </summary>
        private static void CopyFontColorIndex(IRange to, IDisplayFormat from)
        {
            int colorIndex = from.Font.ColorIndex;
            if ((colorIndex >= -1 && colorIndex <= 56) || colorIndex == -4105)
            {
                to.Font.ColorIndex = from.Font.ColorIndex;
            }
        }

        /// <summary>
        /// Two CellFormat2 wrappers compare their underlying formats directly. Any other
        /// implementation is compared property by property, going into fonts, borders and
        /// interiors.
        /// </summary>
        private static bool DisplayFormatEquals(IDisplayFormat left, IDisplayFormat right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            if (left == null)
            {
                return right == null;
            }
            var leftFormat = left as CellFormat2;
            var rightFormat = right as CellFormat2;
            if (leftFormat != null && rightFormat != null)
            {
                CellFormat3 lFormat = leftFormat.GetFormat();
                CellFormat3 rFormat = rightFormat.GetFormat();
                if (lFormat == null)
                {
                    return rFormat == null;
                }
                return lFormat.MatchesFormat(rFormat, false);
            }
            if (!string.Equals(right.NumberFormat, left.NumberFormat, StringComparison.Ordinal))
            {
                return false;
            }
            if (right.HorizontalAlignment != left.HorizontalAlignment)
            {
                return false;
            }
            if (right.VerticalAlignment != left.VerticalAlignment)
            {
                return false;
            }
            if (right.IndentLevel != left.IndentLevel)
            {
                return false;
            }
            if (right.Orientation != left.Orientation)
            {
                return false;
            }
            if (right.WrapText != left.WrapText)
            {
                return false;
            }
            if (right.ShrinkToFit != left.ShrinkToFit)
            {
                return false;
            }
            if (right.MergeCells != left.MergeCells)
            {
                return false;
            }
            if (!FontEquals(right.Font, left.Font))
            {
                return false;
            }
            if (!BordersEquals(right.Borders, left.Borders))
            {
                return false;
            }
            if (!InteriorEquals(right.Interior, left.Interior))
            {
                return false;
            }
            if (right.Locked != left.Locked)
            {
                return false;
            }
            if (right.FormulaHidden != left.FormulaHidden)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares colours, patterns and gradient in turn and stops at the first difference.
        /// </summary>
        private static bool InteriorEquals(IInterior a, IInterior b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a == null)
            {
                return b == null;
            }
            if (a.Color != b.Color)
            {
                return false;
            }
            if (a.ColorIndex != b.ColorIndex)
            {
                return false;
            }
            if (a.ThemeColor != b.ThemeColor)
            {
                return false;
            }
            if (a.TintAndShade != b.TintAndShade)
            {
                return false;
            }
            if (a.Pattern != b.Pattern)
            {
                return false;
            }
            if (a.PatternColor != b.PatternColor)
            {
                return false;
            }
            if (a.PatternColorIndex != b.PatternColorIndex)
            {
                return false;
            }
            if (a.PatternThemeColor != b.PatternThemeColor)
            {
                return false;
            }
            if (a.PatternTintAndShade != b.PatternTintAndShade)
            {
                return false;
            }
            if (!GradientEquals(a.Gradient, b.Gradient))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dispatches on the kind of a's gradient. A gradient of any other kind equals only the
        /// same reference.
        /// </summary>
        private static bool GradientEquals(object a, object b)
        {
            if (a == b)
            {
                return true;
            }
            if (a == null)
            {
                return b == null;
            }
            var linear = a as ILinearGradient;
            if (linear != null)
            {
                return LinearGradientEquals(linear, b as ILinearGradient);
            }
            var rectangular = a as IRectangularGradient;
            if (rectangular != null)
            {
                return RectangularGradientEquals(rectangular, b as IRectangularGradient);
            }
            return false;
        }

        private static bool RectangularGradientEquals(IRectangularGradient a, IRectangularGradient b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (b == null)
            {
                return false;
            }
            if (!ColorStopsEquals(a.ColorStops, b.ColorStops))
            {
                return false;
            }
            if (a.Bottom != b.Bottom)
            {
                return false;
            }
            if (a.Left != b.Left)
            {
                return false;
            }
            if (a.Right != b.Right)
            {
                return false;
            }
            if (a.Top != b.Top)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null b never equals, even when a is null.
        /// </summary>
        private static bool LinearGradientEquals(ILinearGradient a, ILinearGradient b)
        {
            if (b == null)
            {
                return false;
            }
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a.Degree != b.Degree)
            {
                return false;
            }
            return ColorStopsEquals(a.ColorStops, b.ColorStops);
        }

        /// <summary>
        /// Stops must match in count and pairwise in order, so the same stops in a different order
        /// differ.
        /// </summary>
        private static bool ColorStopsEquals(IColorStops a, IColorStops b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a == null)
            {
                return b == null;
            }
            if (a.Count != b.Count)
            {
                return false;
            }
            for (int index = 0; index < a.Count; index++)
            {
                IColorStop colorStopLeft = a[index];
                IColorStop colorStopRight = b[index];
                if (!ColorStopEquals(colorStopLeft, colorStopRight))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool ColorStopEquals(IColorStop a, IColorStop b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a == null)
            {
                return b == null;
            }
            if (a.Color != b.Color)
            {
                return false;
            }
            if (a.Position != b.Position)
            {
                return false;
            }
            if (a.ThemeColor != b.ThemeColor)
            {
                return false;
            }
            if (a.TintAndShade != b.TintAndShade)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the shared properties and the count first, then each of the eight indexed
        /// borders.
        /// </summary>
        private static bool BordersEquals(IBorders a, IBorders b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a == null)
            {
                return b == null;
            }
            if (a.Color != b.Color)
            {
                return false;
            }
            if (a.ColorIndex != b.ColorIndex)
            {
                return false;
            }
            if (a.ThemeColor != b.ThemeColor)
            {
                return false;
            }
            if (a.TintAndShade != b.TintAndShade)
            {
                return false;
            }
            if (a.LineStyle != b.LineStyle)
            {
                return false;
            }
            if (a.Count != b.Count)
            {
                return false;
            }
            if (!BorderEquals(a[BordersIndex.DiagonalDown], b[BordersIndex.DiagonalDown]))
            {
                return false;
            }
            if (!BorderEquals(a[BordersIndex.DiagonalUp], b[BordersIndex.DiagonalUp]))
            {
                return false;
            }
            if (!BorderEquals(a[BordersIndex.EdgeBottom], b[BordersIndex.EdgeBottom]))
            {
                return false;
            }
            if (!BorderEquals(a[BordersIndex.EdgeLeft], b[BordersIndex.EdgeLeft]))
            {
                return false;
            }
            if (!BorderEquals(a[BordersIndex.EdgeRight], b[BordersIndex.EdgeRight]))
            {
                return false;
            }
            if (!BorderEquals(a[BordersIndex.EdgeTop], b[BordersIndex.EdgeTop]))
            {
                return false;
            }
            if (!BorderEquals(a[BordersIndex.InsideHorizontal], b[BordersIndex.InsideHorizontal]))
            {
                return false;
            }
            if (!BorderEquals(a[BordersIndex.InsideVertical], b[BordersIndex.InsideVertical]))
            {
                return false;
            }
            return true;
        }

        private static bool BorderEquals(IBorder a, IBorder b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a == null)
            {
                return b == null;
            }
            if (a.Color != b.Color)
            {
                return false;
            }
            if (a.ColorIndex != b.ColorIndex)
            {
                return false;
            }
            if (a.ThemeColor != b.ThemeColor)
            {
                return false;
            }
            if (a.TintAndShade != b.TintAndShade)
            {
                return false;
            }
            if (a.LineStyle != b.LineStyle)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares every font property with ordinal name comparison, ending with ThemeFont.
        /// </summary>
        private static bool FontEquals(IFont a, IFont b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a == null)
            {
                return b == null;
            }
            if (a.Bold != b.Bold)
            {
                return false;
            }
            if (a.Color != b.Color)
            {
                return false;
            }
            if (a.ColorIndex != b.ColorIndex)
            {
                return false;
            }
            if (a.Italic != b.Italic)
            {
                return false;
            }
            if (!string.Equals(a.Name, b.Name, StringComparison.Ordinal))
            {
                return false;
            }
            if (a.Size != b.Size)
            {
                return false;
            }
            if (a.Strikethrough != b.Strikethrough)
            {
                return false;
            }
            if (a.Subscript != b.Subscript)
            {
                return false;
            }
            if (a.Superscript != b.Superscript)
            {
                return false;
            }
            if (a.ThemeColor != b.ThemeColor)
            {
                return false;
            }
            if (a.TintAndShade != b.TintAndShade)
            {
                return false;
            }
            if (a.Underline != b.Underline)
            {
                return false;
            }
            if (a.ThemeFont != b.ThemeFont)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Picks a shared finder by type and runs it on this range.
        /// </summary>
        public IRange SpecialCells(SpecialCellType type, SpecialCellsValue? value = null)
        {
            return SpecialCellsFinder.GetFinder(type).FindCells(this, value);
        }

        /// <summary>
        /// Picks a shared format-based finder; result, when given, also receives per-group ranges.
        /// </summary>
        public CellRange GetCellsByType(PivotCacheKind type, ValueHolder parameter = null, RangeIndex result = null)
        {
            return SpecialCellsFinder.GetSpecialCellsFinder(type).FindCellsByType(this, parameter, result);
        }

        /// <summary>
        /// Validates, optionally removes old subtotal rows, trims trailing empty rows from the data
        /// height, moves the label column if it is also a total column, and then writes group and
        /// grand totals. groupBy and totalList entries are 1-based column numbers within the range.
        /// </summary>
        public void Subtotal(int groupBy, ConsolidationFunction subtotalFunction, IEnumerable<int> totalList, bool replaceCurrentTotals = true, bool pageBreaksBetweenGroups = false, SummaryRow summaryRow = SummaryRow.Below)
        {
            if (Rows.Count < 2)
            {
                throw new InvalidOperationException("Subtotal can't be applied to the selected range.");
            }
            if (groupBy < 1 || groupBy > Columns.Count)
            {
                throw new ArgumentOutOfRangeException("groupBy");
            }
            if (totalList == null)
            {
                throw new ArgumentNullException("totalList");
            }
            if (IntersectsTable())
            {
                throw new NotSupportedException("Subtotal can't be used with Table.");
            }

            // groupingRows ends as the count of data rows from Row downward. For example, 10 rows
            // with 2 removed subtotal rows and 1 blank row at the bottom give 7.
            int groupingRows = RowCount;
            if (replaceCurrentTotals)
            {
                int removedRows = RemoveSubtotalRows();
                groupingRows -= removedRows;
            }
            groupingRows -= CountTrailingEmptyRows(groupingRows);

            // lastColumnIndex starts at groupBy and may be moved left by AdjustForTotalColumns.
            // labelColumn is the zero-based offset of the column that receives labels.
            int insertedColumn = 0;
            int lastColumnIndex = groupBy;
            AdjustForTotalColumns(totalList, ref insertedColumn, ref lastColumnIndex);
            int labelColumn = lastColumnIndex - 1;
            // Absolute index of the column whose text defines the groups.
            int groupColumn = Column + groupBy - 1;

            string functionCode;
            string subtotalLabel;
            string grandTotalLabel;
            GetFunctionStrings(subtotalFunction, out functionCode, out subtotalLabel, out grandTotalLabel);
            InsertSubtotals(insertedColumn, groupColumn, functionCode, grandTotalLabel, totalList, pageBreaksBetweenGroups, summaryRow, labelColumn, subtotalLabel, groupingRows);
        }

        /// <summary>
        /// Walks upward from the last grouping row, counting rows whose display values are all
        /// null, and stops at the first row holding any value or after row 0.
        /// </summary>
        private int CountTrailingEmptyRows(int groupingRows)
        {
            int numberOfEmptyRows = 0;
            int rowToTest = Row + groupingRows - 1;
            while (true)
            {
                object[,] rowValues = OwnerSheet.GetDisplayValues(rowToTest, Column, 1, ColumnCount);
                bool hasValue = false;
                for (int index = 0; index < ColumnCount; index++)
                {
                    if (rowValues[0, index] != null)
                    {
                        hasValue = true;
                        break;
                    }
                }
                if (hasValue)
                {
                    break;
                }
                rowToTest--;
                if (rowToTest < 0)
                {
                    break;
                }
                numberOfEmptyRows++;
            }
            return numberOfEmptyRows;
        }

        /// <summary>
        /// Walks the total columns from highest to lowest. Each one equal to the current label
        /// column moves the label one column left. If that column is already column 1, this range
        /// is inserted with a shift to the right and insertedColumn becomes 1, moving every later
        /// column number by one. Example: groupBy 2 with totals {2, 1} inserts.
        /// </summary>
        private void AdjustForTotalColumns(IEnumerable<int> totalList, ref int insertedColumn, ref int columnIndex)
        {
            foreach (int index in SortDescending(totalList))
            {
                if (index == columnIndex)
                {
                    if (columnIndex == 1)
                    {
                        Insert(InsertShiftDirection.Right);
                        insertedColumn = 1;
                        return;
                    }
                    columnIndex = columnIndex - 1;
                }
            }
        }

        /// <summary>
        /// Groups are read from the row after the first row down to the end of the range, in the
        /// grouping column, which includes any inserted shift.
        /// </summary>
        private void InsertSubtotals(int insertedColumn, int groupColumn, string functionCode, string grandTotalLabel, IEnumerable<int> totalList, bool pageBreaks, SummaryRow summaryRow, int labelColumn, string subtotalLabel, int groupingRows)
        {
            int startRow = Row + 1;
            int column = groupColumn + insertedColumn;
            int count = Rows.Count - 1;
            IReadOnlyList<SubtotalGroup> groups = FindGroups(startRow, count, column, summaryRow == SummaryRow.Below);
            WriteSubtotals(insertedColumn, groups, functionCode, grandTotalLabel, totalList, pageBreaks, summaryRow, labelColumn, subtotalLabel, groupingRows);
        }

        /// <summary>
        /// When summaryRow is the enum's default, the outline is set to Below, groups are written
        /// top to bottom and the grand total follows them. Otherwise groups are written bottom to
        /// top, so inserting a summary row above one group does not move the rows of groups not yet
        /// written, and the grand total goes on top.
        /// </summary>
        private void WriteSubtotals(int insertedColumn, IReadOnlyList<SubtotalGroup> groups, string functionCode, string grandTotalLabel, IEnumerable<int> totalList, bool pageBreaks, SummaryRow summaryRow, int labelColumn, string subtotalLabel, int groupingRows)
        {
            if (summaryRow == default(SummaryRow))
            {
                OwnerSheet.Outline.SummaryRow = SummaryRow.Below;
                for (int index = 0; index < groups.Count; index++)
                {
                    WriteGroupSubtotalBelow(insertedColumn, groups, functionCode, totalList, pageBreaks, index, labelColumn, subtotalLabel);
                }
                WriteGrandTotalBelow(insertedColumn, groups, functionCode, grandTotalLabel, totalList, labelColumn, groupingRows);
                return;
            }
            OwnerSheet.Outline.SummaryRow = SummaryRow.Above;
            for (int index = groups.Count - 1; index >= 0; index--)
            {
                WriteGroupSubtotalAbove(insertedColumn, groups, functionCode, totalList, pageBreaks, index, labelColumn, subtotalLabel);
            }
            WriteGrandTotalAbove(insertedColumn, groups, functionCode, grandTotalLabel, totalList, labelColumn, groupingRows);
        }

        /// <summary>
        /// Inserts one row just below the first row and puts the bold label there. Each total
        /// column gets SUBTOTAL over the rows beneath, in R1C1 terms: the block starts 1 row down
        /// with no groups and 2 rows down otherwise, and ends groupingRows + groups.Count - 1 rows
        /// down. With 6 data rows in 2 groups that is R[2]C:R[7]C.
        /// </summary>
        private void WriteGrandTotalAbove(int insertedColumn, IReadOnlyList<SubtotalGroup> groups, string functionCode, string label, IEnumerable<int> totalList, int labelColumn, int groupingRows)
        {
            int row = Row + 1;
            OwnerSheet.Rows[row].Insert(InsertShiftDirection.Down);
            IRange labelCell = OwnerSheet.Range[row, Column + labelColumn];
            labelCell.Value = label;
            labelCell.Font.Bold = true;
            foreach (int total in totalList)
            {
                IRange cell = OwnerSheet.Range[row, Column + total - 1 + insertedColumn];
                string start = groups.Count == 0 ? "1" : "2";
                string formula = "=SUBTOTAL(" + functionCode + ",R[" + start + "]C:R[" + (groupingRows + groups.Count - 1).ToString() + "]C)";
                cell.FormulaR1C1 = formula;
            }
            // The outline group covers the 1-based rows from Row + 3 through Row + 1 +
            // groupingRows + groups.Count.
            OwnerSheet.Range[(Row + 1 + 1 + 1).ToString() + ":" + (Row + 1 + groupingRows + groups.Count).ToString()].Group();
        }

        /// <summary>
        /// Inserts a row at the group's first row, which pushes the group down by one. The label
        /// cell gets the group text, a space and the label, in bold, and each total column sums
        /// R[1]C:R[RowSpan]C, the rows now directly beneath.
        /// </summary>
        private void WriteGroupSubtotalAbove(int insertedColumn, IReadOnlyList<SubtotalGroup> groups, string functionCode, IEnumerable<int> totalList, bool pageBreaks, int index, int labelColumn, string label)
        {
            SubtotalGroup group = groups[index];
            int row = group.StartRow;
            OwnerSheet.Rows[row].Insert(InsertShiftDirection.Down);
            IRange labelCell = OwnerSheet.Range[row, Column + labelColumn];
            labelCell.Value = group.Label + " " + label;
            labelCell.Font.Bold = true;
            foreach (int total in totalList)
            {
                IRange cell = OwnerSheet.Range[row, Column + total - 1 + insertedColumn];
                string formula = "=SUBTOTAL(" + functionCode + ",R[1]C:R[" + group.RowSpan.ToString() + "]C)";
                cell.FormulaR1C1 = formula;
            }
            // 1-based row numbers of the shifted detail rows, from just under the summary row to
            // the group's new end.
            string groupAddress = (row + 1 + 1).ToString() + ":" + (group.StartRow + group.RowSpan + 1).ToString();
            OwnerSheet.Range[groupAddress].Group();
            // With page breaks, every group except the first gets a break at the 1-based row row +
            // 1, which is the inserted summary row.
            if (pageBreaks)
            {
                int breakRow = row + 1;
                if (index != 0)
                {
                    OwnerSheet.HPageBreaks.Add(OwnerSheet.Range[breakRow.ToString() + ":" + breakRow.ToString()]);
                }
            }
        }

        /// <summary>
        /// Puts the grand total on the row after the last group subtotal. It first counts the
        /// consecutive rows above that hold a SUBTOTAL formula.
        /// </summary>
        private void WriteGrandTotalBelow(int insertedColumn, IReadOnlyList<SubtotalGroup> groups, string functionCode, string label, IEnumerable<int> totalList, int labelColumn, int groupingRows)
        {
            int row = Row + groupingRows + groups.Count;
            int endOffset = groups.Count == 0 ? -1 : -2;
            int subtotalLines = 0;
            int rowToTest = row - 1;
            bool hasSubtotal;
            do
            {
                hasSubtotal = false;
                for (int column = Column; column < Column + ColumnCount; column++)
                {
                    string formula = OwnerSheet.GetFormula(rowToTest, column, false, false, false);
                    if (formula != null && formula.StartsWith("=SUBTOTAL(", StringComparison.Ordinal))
                    {
                        hasSubtotal = true;
                        break;
                    }
                }
                if (hasSubtotal)
                {
                    subtotalLines++;
                    rowToTest--;
                }
            } while (hasSubtotal);

            // More than two such rows shrink the end offset by the excess: with groups and 4 such
            // rows, endOffset goes from -2 to -4.
            if (subtotalLines > 2)
            {
                endOffset -= subtotalLines - 2;
            }
            // If any total column already holds exactly the formula built here, the method returns
            // without writing anything.
            foreach (int total in totalList)
            {
                IRange cell = OwnerSheet.Range[row - 1, Column + total - 1 + insertedColumn];
                string formula = "=SUBTOTAL(" + functionCode + ",R[-" + (groupingRows + groups.Count - 2).ToString() + "]C:R[" + endOffset.ToString() + "]C)";
                if (cell.FormulaR1C1 == formula)
                {
                    return;
                }
            }
            // With more than two such rows, the target row and the grouping height shrink by the
            // same excess before the row is inserted.
            if (subtotalLines > 2)
            {
                row -= subtotalLines - 2;
                groupingRows -= subtotalLines - 2;
            }
            OwnerSheet.Rows[row].Insert(InsertShiftDirection.Down);
            IRange labelCell = OwnerSheet.Range[row, Column + labelColumn];
            labelCell.Value = label;
            labelCell.Font.Bold = true;
            foreach (int total in totalList)
            {
                IRange cell = OwnerSheet.Range[row, Column + total - 1 + insertedColumn];
                string formula = "=SUBTOTAL(" + functionCode + ",R[-" + (groupingRows + groups.Count - 1).ToString() + "]C:R[" + endOffset.ToString() + "]C)";
                cell.FormulaR1C1 = formula;
            }
            // The outline group covers the 1-based rows from Row + 2 through Row + groupingRows +
            // groups.Count.
            OwnerSheet.Range[(Row + 2).ToString() + ":" + (Row + groupingRows + groups.Count).ToString()].Group();
        }

        /// <summary>
        /// Each earlier group already added one row above, so the group's end moves down by index,
        /// and the summary row goes right after it and sums R[-RowSpan]C:R[-1]C. For the second
        /// group (index 1) starting at row 10 with 3 rows, the summary row is 14.
        /// </summary>
        private void WriteGroupSubtotalBelow(int insertedColumn, IReadOnlyList<SubtotalGroup> groups, string functionCode, IEnumerable<int> totalList, bool pageBreaks, int index, int labelColumn, string label)
        {
            SubtotalGroup group = groups[index];
            int row = group.StartRow + group.RowSpan + index;
            OwnerSheet.Rows[row].Insert(InsertShiftDirection.Down);
            IRange labelCell = OwnerSheet.Range[row, Column + labelColumn];
            labelCell.Value = group.Label + " " + label;
            labelCell.Font.Bold = true;
            foreach (int total in totalList)
            {
                IRange cell = OwnerSheet.Range[row, Column + total - 1 + insertedColumn];
                string formula = "=SUBTOTAL(" + functionCode + ",R[-" + group.RowSpan.ToString() + "]C:R[-1]C)";
                cell.FormulaR1C1 = formula;
            }
            // 1-based numbers of the group's detail rows after the shift, ending at the row just
            // above the summary.
            OwnerSheet.Range[(group.StartRow + index + 1).ToString() + ":" + row.ToString()].Group();
            if (pageBreaks)
            {
                int breakRow = row + 1;
                // With page breaks, every group gets a break at the row after its summary row.
                OwnerSheet.HPageBreaks.Add(OwnerSheet.Rows[breakRow]);
            }
        }

        /// <summary>
        /// Scans the display text of one column, and a new group starts whenever the text changes.
        /// In Below mode an empty cell closes the current group and gives it the last text seen. A
        /// repeated text after such a close starts a group with no label: A, A, empty, A gives
        /// group A for rows 0 to 1 and an unlabeled group at row 3.
        /// </summary>
        private IReadOnlyList<SubtotalGroup> FindGroups(int startRow, int count, int column, bool summaryBelow)
        {
            var groups = new List<SubtotalGroup>();
            SubtotalGroup current = null;
            string previous = null;
            for (int row = startRow; row < count + startRow; row++)
            {
                string text = OwnerSheet.GetDisplayText(row, column);
                if (text == string.Empty && summaryBelow)
                {
                    if (current != null)
                    {
                        current.Label = previous;
                        groups.Add(current);
                        current = null;
                    }
                }
                else if (text != previous)
                {
                    if (current != null)
                    {
                        groups.Add(current);
                    }
                    current = new SubtotalGroup { Label = text, StartRow = row, RowSpan = 1 };
                    previous = text;
                }
                else if (current == null)
                {
                    current = new SubtotalGroup { StartRow = row, RowSpan = 1 };
                }
                else
                {
                    current.RowSpan++;
                }
            }
            if (current != null)
            {
                groups.Add(current);
            }
            return groups;
        }

        /// <summary>
        /// Maps each consolidation function to its SUBTOTAL code and to labels read from the
        /// resources with the culture's cc value; an unlisted function throws.
        /// </summary>
        private void GetFunctionStrings(ConsolidationFunction function, out string functionCode, out string subtotalLabel, out string grandTotalLabel)
        {
            InvariantFormats culture = OwnerSheet.Book.WorkbookModel.Culture;
            switch (function)
            {
                case ConsolidationFunction.Sum:
                    subtotalLabel = ResourceStrings.OutlineSubtotalSum(culture.cc);
                    grandTotalLabel = ResourceStrings.OutlineGrandTotalSum(culture.cc);
                    functionCode = "9";
                    return;
                case ConsolidationFunction.Count:
                    subtotalLabel = ResourceStrings.OutlineSubtotalCount(culture.cc);
                    grandTotalLabel = ResourceStrings.OutlineGrandTotalCount(culture.cc);
                    functionCode = "3";
                    return;
                case ConsolidationFunction.Average:
                    subtotalLabel = ResourceStrings.OutlineSubtotalAverage(culture.cc);
                    grandTotalLabel = ResourceStrings.OutlineGrandTotalAverage(culture.cc);
                    functionCode = "1";
                    return;
                case ConsolidationFunction.Max:
                    subtotalLabel = ResourceStrings.OutlineSubtotalMax(culture.cc);
                    grandTotalLabel = ResourceStrings.OutlineGrandTotalMax(culture.cc);
                    functionCode = "4";
                    return;
                case ConsolidationFunction.Min:
                    subtotalLabel = ResourceStrings.OutlineSubtotalMin(culture.cc);
                    grandTotalLabel = ResourceStrings.OutlineGrandTotalMin(culture.cc);
                    functionCode = "5";
                    return;
                case ConsolidationFunction.Product:
                    subtotalLabel = ResourceStrings.OutlineSubtotalProduct(culture.cc);
                    grandTotalLabel = ResourceStrings.OutlineGrandTotalProduct(culture.cc);
                    functionCode = "6";
                    return;
                case ConsolidationFunction.CountNums:
                    subtotalLabel = ResourceStrings.OutlineSubtotalCountNums(culture.cc);
                    grandTotalLabel = ResourceStrings.OutlineGrandTotalCountNums(culture.cc);
                    functionCode = "2";
                    return;
                case ConsolidationFunction.StdDev:
                    subtotalLabel = ResourceStrings.OutlineSubtotalStdDev(culture.cc);
                    grandTotalLabel = ResourceStrings.OutlineGrandTotalStdDev(culture.cc);
                    functionCode = "7";
                    return;
                case ConsolidationFunction.StdDevp:
                    subtotalLabel = ResourceStrings.OutlineSubtotalStdDevp(culture.cc);
                    grandTotalLabel = ResourceStrings.OutlineGrandTotalStdDevp(culture.cc);
                    functionCode = "8";
                    return;
                case ConsolidationFunction.Var:
                    subtotalLabel = ResourceStrings.OutlineSubtotalVar(culture.cc);
                    grandTotalLabel = ResourceStrings.OutlineGrandTotalVar(culture.cc);
                    functionCode = "10";
                    return;
                case ConsolidationFunction.Varp:
                    subtotalLabel = ResourceStrings.OutlineSubtotalVarp(culture.cc);
                    grandTotalLabel = ResourceStrings.OutlineGrandTotalVarp(culture.cc);
                    functionCode = "11";
                    return;
                default:
                    throw new ArgumentException("subtotalFunction");
            }
        }

        /// <summary>
        /// True when any clipped area touches any clipped area of any table on the sheet.
        /// </summary>
        private bool IntersectsTable()
        {
            IList<CellRange4> ranges = CellRanges;
            foreach (object table in OwnerSheet.Tables)
            {
                foreach (CellRange4 tableRange in ((CellRange)((ITable)table).Range).CellRanges)
                {
                    foreach (CellRange4 range in ranges)
                    {
                        if (range.Intersects(tableRange))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same as RemoveSubtotalRows, with the count discarded.
        /// </summary>
        public void RemoveSubtotal()
        {
            RemoveSubtotalRows();
        }

        /// <summary>
        /// Resets the outline level of this range's rows to 0, collects every row listed in the
        /// spans that the calculator's GetFormulaCellsIn returns for each area, and deletes those
        /// rows. Returns how many rows were deleted.
        /// </summary>
        public int RemoveSubtotalRows()
        {
            OwnerSheet.Core.SetAxisSize(new CellRange4(Row, 0, RowCount, int.MaxValue), 0);
            IList<CellRange4> ranges = CellRanges;
            var outlineRows = new List<int>();
            foreach (CellRange4 range in ranges)
            {
                foreach (TextSpan span in ((IWorksheet3)((Worksheet3)OwnerSheet.Core).Calculator).GetFormulaCellsIn(range))
                {
                    foreach (IndexSpan rowSpan in (IEnumerable<IndexSpan>)span.Formats)
                    {
                        for (int row = rowSpan.Start; row < rowSpan.End; row++)
                        {
                            outlineRows.Add(row);
                        }
                    }
                }
            }
            // Duplicates are removed so no row is deleted twice. Deleting from the bottom up keeps
            // the rows still to be deleted at their original indexes.
            IEnumerable<int> rowsToDelete = SortDescending(UniqueOnly(outlineRows));
            int count = 0;
            foreach (int row in rowsToDelete)
            {
                OwnerSheet.Rows[row].Delete(DeleteShiftDirection.Auto);
                count++;
            }
            return count;
        }

        private IEnumerable<int> UniqueOnly(List<int> rows)
        {
            return rows.Distinct();
        }

        private IEnumerable<int> SortDescending(IEnumerable<int> rows)
        {
            return rows.OrderByDescending(i => i);
        }

        /// <summary>
        /// Formats the unclipped areas of a range as A1 or R1C1 text joined by commas. An empty
        /// area list gives an empty string.
        /// </summary>
        private class RangeAddressFormatter
        {
            public static string FormatAddress(CellRange range, bool rowAbsolute, bool columnAbsolute, ReferenceStyle referenceStyle, IRange relativeTo)
            {
                IList<CellRange4> ranges = range._areaRanges;
                if (ranges == null || ranges.Count == 0)
                {
                    return string.Empty;
                }
                if (ranges.Count == 1)
                {
                    return FormatArea(ranges[0], rowAbsolute, columnAbsolute, referenceStyle, relativeTo);
                }
                var parts = new string[ranges.Count];
                for (int index = 0; index < ranges.Count; index++)
                {
                    parts[index] = FormatArea(ranges[index], rowAbsolute, columnAbsolute, referenceStyle, relativeTo);
                }
                return string.Join(",", parts);
            }

            /// <summary>
            /// An empty area gives empty text. The enum's default reference style produces A1 text;
            /// any other style produces R1C1 text relative to relativeTo's Row and Column.
            /// </summary>
            private static string FormatArea(CellRange4 range, bool rowAbsolute, bool columnAbsolute, ReferenceStyle referenceStyle, IRange relativeTo)
            {
                if (range.IsEmpty)
                {
                    return string.Empty;
                }
                if (referenceStyle == default(ReferenceStyle))
                {
                    return FormatA1(range, rowAbsolute, columnAbsolute);
                }
                return FormatR1C1(range, rowAbsolute, columnAbsolute, relativeTo.Row, relativeTo.Column);
            }

            /// <summary>
            /// Absolute parts use base -1, so zero-based index 4 prints as R5. Relative parts
            /// subtract the base and print R[2] for two rows below or a bare R for the same row.
            /// Counts are capped at the sheet size.
            /// </summary>
            private static string FormatR1C1(CellRange4 range, bool rowAbsolute, bool columnAbsolute, int baseRow, int baseColumn)
            {
                if (rowAbsolute)
                {
                    baseRow = -1;
                }
                if (columnAbsolute)
                {
                    baseColumn = -1;
                }
                int firstRow = range.Row - baseRow;
                int rowCount = Math.Min(MaxRows, range.RowCount);
                int lastRow = firstRow + rowCount - 1;
                int firstColumn = range.Column - baseColumn;
                int columnCount = Math.Min(MaxColumns, range.ColumnCount);
                int lastColumn = firstColumn + columnCount - 1;
                bool singleCell = range.RowCount == 1 && range.ColumnCount == 1;
                bool rowsOnly = false;
                bool columnsOnly = false;
                // A full-width area prints rows only, as R2:R4, or as R2 for a single row; a
                // full-height area prints columns only. The full-width test comes first, so a
                // full-sheet area prints in row form.
                if (columnCount == MaxColumns)
                {
                    rowsOnly = true;
                    if (range.RowCount == 1)
                    {
                        singleCell = true;
                    }
                }
                else if (rowCount == MaxRows)
                {
                    columnsOnly = true;
                    if (range.ColumnCount == 1)
                    {
                        singleCell = true;
                    }
                }
                string startRow = null;
                string startColumn = null;
                if (!columnsOnly)
                {
                    startRow = FormatR1C1Row(rowAbsolute, firstRow);
                }
                if (!rowsOnly)
                {
                    startColumn = FormatR1C1Column(columnAbsolute, firstColumn);
                }
                if (singleCell)
                {
                    return string.Concat(startRow, startColumn);
                }
                string endRow = null;
                string endColumn = null;
                if (!columnsOnly)
                {
                    endRow = FormatR1C1Row(rowAbsolute, lastRow);
                }
                if (!rowsOnly)
                {
                    endColumn = FormatR1C1Column(columnAbsolute, lastColumn);
                }
                return string.Concat(new string[] { startRow, startColumn, ":", endRow, endColumn });
            }

            /// <summary>
            /// Absolute prints the number; relative prints a bracketed offset, or nothing for 0.
            /// This gives C7, C[3], C[-1] and C. FormatR1C1Row works the same way with R.
            /// </summary>
            private static string FormatR1C1Column(bool absolute, int value)
            {
                string text;
                if (absolute)
                {
                    text = value.ToString();
                }
                else if (value != 0)
                {
                    text = "[" + value.ToString() + "]";
                }
                else
                {
                    text = string.Empty;
                }
                return "C" + text;
            }

            private static string FormatR1C1Row(bool absolute, int value)
            {
                string text;
                if (absolute)
                {
                    text = value.ToString();
                }
                else if (value != 0)
                {
                    text = "[" + value.ToString() + "]";
                }
                else
                {
                    text = string.Empty;
                }
                return "R" + text;
            }

            /// <summary>
            /// Whole rows print as $2:$5, whole columns as $B:$D, multi-cell areas as $B$2:$D$5 and
            /// a single cell as $B$2. The end of a whole-axis area is clamped to the sheet's last
            /// row or column.
            /// </summary>
            private static string FormatA1(CellRange4 range, bool rowAbsolute, bool columnAbsolute)
            {
                string columnPrefix = columnAbsolute ? "$" : string.Empty;
                string rowPrefix = rowAbsolute ? "$" : string.Empty;
                string firstColumn = string.Concat(columnPrefix, CellAddressing.ToColumnName(range.Column));
                string lastColumn = string.Concat(columnPrefix, CellAddressing.ToColumnName(Math.Min(range.EndColumn, MaxColumns) - 1));
                string firstRow = string.Concat(rowPrefix, (range.Row + 1).ToString());
                string lastRow = string.Concat(rowPrefix, Math.Min(range.EndRow, MaxRows).ToString());
                // The whole-row test is checked first, so an area that covers the whole sheet
                // prints as $1:$1048576.
                bool entireRow = range.Column == 0 && !(range.ColumnCount < MaxColumns);
                bool entireColumn = range.Row == 0 && !(range.RowCount < MaxRows);
                if (entireRow)
                {
                    return string.Concat(firstRow, ":", lastRow);
                }
                if (entireColumn)
                {
                    return string.Concat(firstColumn, ":", lastColumn);
                }
                if (range.ColumnCount > 1 || range.RowCount > 1)
                {
                    return string.Concat(new string[] { firstColumn, firstRow, ":", lastColumn, lastRow });
                }
                return string.Concat(firstColumn, firstRow);
            }
        }

        /// <summary>
        /// Turns values into the text that Find, Replace and the search helpers compare against.
        /// </summary>
        internal static class CellValueFormatter
        {
            private static readonly string TrueText = "TRUE";
            private static readonly string FalseText = "FALSE";

            /// <summary>
            /// Accepts every numeric TypeCode, including Decimal and Single, as a double. Boolean,
            /// Char, DateTime, String and any other type return false with 0.
            /// </summary>
            public static bool TryGetDouble(IConvertible value, out double result)
            {
                if (value is double)
                {
                    result = (double)value;
                    return true;
                }
                switch (value.GetTypeCode())
                {
                    case TypeCode.SByte:
                        result = (sbyte)value;
                        break;
                    case TypeCode.Byte:
                        result = (byte)value;
                        break;
                    case TypeCode.Int16:
                        result = (short)value;
                        break;
                    case TypeCode.UInt16:
                        result = (ushort)value;
                        break;
                    case TypeCode.Int32:
                        result = (int)value;
                        break;
                    case TypeCode.UInt32:
                        result = (uint)value;
                        break;
                    case TypeCode.Int64:
                        result = (long)value;
                        break;
                    case TypeCode.UInt64:
                        result = (ulong)value;
                        break;
                    case TypeCode.Decimal:
                        result = value.ToDouble(null);
                        break;
                    case TypeCode.Single:
                        result = (float)value;
                        break;
                    default:
                        result = 0d;
                        return false;
                }
                return true;
            }

            public static string FormatValue(object value, IFormatCache formatCache, InvariantFormats culture)
            {
                bool success;
                string text = TryFormatValue(value, formatCache, culture, out success);
                if (!success)
                {
                    throw new InvalidCastException();
                }
                return text;
            }

            /// <summary>
            /// Null gives null with success still true. A type none of the branches handles returns
            /// null with success false, which callers turn into an exception or "#VALUE!".
            /// </summary>
            public static string TryFormatValue(object value, IFormatCache formatCache, InvariantFormats culture, out bool success)
            {
                success = true;
                if (value == null)
                {
                    return null;
                }
                // Errors are handled before the IConvertible branch and use the General formatter.
                if (value is CalcError)
                {
                    return formatCache.GetFormatter("General", culture).FormatText(value);
                }
                var text = value as string;
                if (text != null)
                {
                    return text;
                }
                var convertible = value as IConvertible;
                if (convertible != null)
                {
                    double number;
                    // Any numeric type goes through GeneralNumberFormatter with culture.i's
                    // CurrencyDecimalSeparator and CurrencyGroupSeparator. If that returns null,
                    // the General section formatter is used.
                    if (TryGetDouble(convertible, out number))
                    {
                        NumberFormatProvider2 info = culture.i;
                        string formatted = GeneralNumberFormatter.FormatDouble(number, info.CurrencyDecimalSeparator, info.CurrencyGroupSeparator);
                        if (formatted == null)
                        {
                            formatted = formatCache.GetFormatter("General", culture).GetSectionInfo().FormatText(number);
                        }
                        return formatted;
                    }
                    switch (convertible.GetTypeCode())
                    {
                        case TypeCode.Boolean:
                            return (bool)convertible ? TrueText : FalseText;
                        case TypeCode.Char:
                            return new string((char)convertible, 1);
                        // A date with no time part uses the short date format. Otherwise the
                        // format is the short date, two spaces and the 12-hour long time, applied
                        // to the rounded date serial.
                        case TypeCode.DateTime:
                            var dateTime = (DateTime)convertible;
                            string dateFormat;
                            if (dateTime == dateTime.Date)
                            {
                                dateFormat = culture.ci[(int)InvariantFormats.SpecialNumberFormatId.ShortDateFormat];
                            }
                            else
                            {
                                dateFormat = culture.ci[(int)InvariantFormats.SpecialNumberFormatId.ShortDateFormat];
                                dateFormat = dateFormat + "  " + culture.ci[(int)InvariantFormats.SpecialNumberFormatId.LongTime12HoursFormat];
                            }
                            INumberFormatter dateFormatter = formatCache.GetFormatterOrDefault(dateFormat, culture).GetSectionInfo();
                            double serial = DateSerial.DateTimeToSerialRounded(dateTime);
                            return dateFormatter.FormatWithFlagText(serial, false);
                        case TypeCode.String:
                            return convertible.ToString(null);
                        default:
                            success = false;
                            return null;
                    }
                }
                // Time spans are formatted as a fraction of a day with the 24-hour long time
                // format, so 6 hours is formatted from 0.25.
                if (value is TimeSpan)
                {
                    var timeSpan = (TimeSpan)value;
                    string timeFormat = culture.ci[(int)InvariantFormats.SpecialNumberFormatId.LongTime24HoursFormat];
                    INumberFormatter timeFormatter = formatCache.GetFormatterOrDefault(timeFormat, culture).GetSectionInfo();
                    return timeFormatter.FormatWithFlagText(timeSpan.TotalDays, false);
                }
                var chars = value as char[];
                if (chars != null)
                {
                    return new string(chars);
                }
                success = false;
                return null;
            }
        }

        /// <summary>
        /// A zero-based position inside a search box. Equality compares both parts, so the stepping
        /// loops can detect when they return to their start.
        /// </summary>
        private struct CellOffset
        {
            private int _rowOffset;
            private int _columnOffset;

            public int RowOffset
            {
                get
                {
                    return _rowOffset;
                }
                private set
                {
                    _rowOffset = value;
                }
            }

            public int ColumnOffset
            {
                get
                {
                    return _columnOffset;
                }
                private set
                {
                    _columnOffset = value;
                }
            }

            public CellOffset(int rowOffset, int columnOffset)
            {
                _rowOffset = rowOffset;
                _columnOffset = columnOffset;
            }

            public override string ToString()
            {
                return string.Format("RowOffset={0}, ColumnOffset={1}", RowOffset, ColumnOffset);
            }

            public static bool operator ==(CellOffset left, CellOffset right)
            {
                return left.RowOffset == right.RowOffset && left.ColumnOffset == right.ColumnOffset;
            }

            public static bool operator !=(CellOffset left, CellOffset right)
            {
                return left.RowOffset != right.RowOffset || left.ColumnOffset != right.ColumnOffset;
            }

            public override bool Equals(object obj)
            {
                if (obj is CellOffset)
                {
                    return this == (CellOffset)obj;
                }
                return false;
            }

            /// <summary>
            /// The column is shifted left 18 bits before the XOR, because shift binds tighter than
            /// ^.
            /// </summary>
            public override int GetHashCode()
            {
                return RowOffset ^ ColumnOffset << 18;
            }

            /// <summary>
            /// True when any area covers the cell. FindCore, FindNextCore and ReplaceCore use it to
            /// skip gaps in a bounding box.
            /// </summary>
            internal static bool ContainsCell(IList<CellRange4> ranges, int row, int column)
            {
                var cell = new CellRange4(row, column, 1, 1);
                foreach (CellRange4 range in ranges)
                {
                    if (range.Intersects(cell))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Moves one cell through a box, wrapping at both ends.
        /// </summary>
        private static class CellOffsetStepper
        {
            /// <summary>
            /// One-row and one-column boxes simply cycle along their line, and a 1 by 1 box always
            /// gives (0,0). With 1 row of 4 columns, stepping back from column 0 gives (0 - 1 + 4)
            /// % 4 = 3.
            /// </summary>
            public static CellOffset NextOffset(CellOffset current, int rowCount, int columnCount, bool previous, bool byRows)
            {
                if (rowCount == 1)
                {
                    if (columnCount == 1)
                    {
                        return new CellOffset(0, 0);
                    }
                    int nextColumn = (!previous ? current.ColumnOffset + 1 : current.ColumnOffset - 1 + columnCount) % columnCount;
                    return new CellOffset(0, nextColumn);
                }
                if (columnCount == 1)
                {
                    return new CellOffset((!previous ? current.RowOffset + 1 : current.RowOffset - 1 + rowCount) % rowCount, 0);
                }
                int column = 0;
                int row = 0;
                if (previous)
                {
                    if (byRows)
                    {
                        PreviousByRows(rowCount, columnCount, current, ref column, ref row);
                    }
                    else
                    {
                        PreviousByColumns(rowCount, columnCount, current, ref column, ref row);
                    }
                }
                else if (byRows)
                {
                    NextByRows(rowCount, columnCount, current, ref column, ref row);
                }
                else
                {
                    NextByColumns(rowCount, columnCount, current, ref column, ref row);
                }
                return new CellOffset(row, column);
            }

            /// <summary>
            /// Moves down the column, then to the top of the next column, and wraps to (0,0) past
            /// the last column. In a 3 by 2 box, (2,0) goes to (0,1) and (2,1) goes to (0,0).
            /// </summary>
            private static void NextByColumns(int rowCount, int columnCount, CellOffset current, ref int column, ref int row)
            {
                int nextRow = current.RowOffset + 1;
                int nextColumn = current.ColumnOffset;
                if (nextRow >= rowCount)
                {
                    row = 0;
                    nextColumn++;
                    if (nextColumn >= columnCount)
                    {
                        column = 0;
                        return;
                    }
                    column = nextColumn;
                    return;
                }
                column = nextColumn;
                row = nextRow;
            }

            /// <summary>
            /// Moves across the row, then to the start of the next row. In a 2 by 3 box, (0,2) goes
            /// to (1,0) and (1,2) wraps to (0,0).
            /// </summary>
            private static void NextByRows(int rowCount, int columnCount, CellOffset current, ref int column, ref int row)
            {
                int nextColumn = current.ColumnOffset + 1;
                int nextRow = current.RowOffset;
                if (nextColumn >= columnCount)
                {
                    column = 0;
                    nextRow++;
                    if (nextRow >= rowCount)
                    {
                        row = 0;
                        return;
                    }
                    row = nextRow;
                    return;
                }
                column = nextColumn;
                row = nextRow;
            }

            /// <summary>
            /// Reverse of NextByColumns: up the column, then to the bottom of the previous column,
            /// with (0,0) wrapping to the bottom-right.
            /// </summary>
            private static void PreviousByColumns(int rowCount, int columnCount, CellOffset current, ref int column, ref int row)
            {
                int nextRow = current.RowOffset - 1;
                int nextColumn = current.ColumnOffset;
                if (nextRow < 0)
                {
                    row = rowCount - 1;
                    nextColumn--;
                    if (nextColumn < 0)
                    {
                        column = columnCount - 1;
                        return;
                    }
                    column = nextColumn;
                    return;
                }
                row = nextRow;
                column = nextColumn;
            }

            /// <summary>
            /// Reverse of NextByRows: leftwards along the row, then to the end of the previous row,
            /// with (0,0) wrapping to the bottom-right.
            /// </summary>
            private static void PreviousByRows(int rowCount, int columnCount, CellOffset current, ref int column, ref int row)
            {
                int nextColumn = current.ColumnOffset - 1;
                int nextRow = current.RowOffset;
                if (nextColumn < 0)
                {
                    column = columnCount - 1;
                    nextRow--;
                    if (nextRow < 0)
                    {
                        row = rowCount - 1;
                        return;
                    }
                    row = nextRow;
                    return;
                }
                column = nextColumn;
                row = nextRow;
            }
        }

        /// <summary>
        /// Stops instead of wrapping. It returns null after the top-left when going backwards, and
        /// after the bottom-right when going forwards, which is the last cell in both row and
        /// column order.
        /// </summary>
        private static class CellOffsetIterator
        {
            public static CellOffset? NextOrNull(CellOffset current, int rowCount, int columnCount, bool previous, bool byRows)
            {
                if (previous)
                {
                    if (current == new CellOffset(0, 0))
                    {
                        return null;
                    }
                }
                else if (current == new CellOffset(rowCount - 1, columnCount - 1))
                {
                    return null;
                }
                return CellOffsetStepper.NextOffset(current, rowCount, columnCount, previous, byRows);
            }
        }

        /// <summary>
        /// Base for SpecialCells and GetCellsByType. Each finder collects an interval set of
        /// matching cells, and CreateResult turns it into a normalised range clipped to the sheet.
        /// Finders hold no per-call state and are created once and shared through static
        /// properties.
        /// </summary>
        private abstract class SpecialCellsFinder
        {
            /// <summary>
            /// Full sheet bounds, used to drop anything outside the sheet from a result.
            /// </summary>
            private static readonly CellRange4 WholeSheet = new CellRange4(0, 0, MaxRows, MaxColumns);

            private static SpecialCellsFinder _mergedCells;
            private static SpecialCellsFinder _allFormatConditions;
            private static SpecialCellsFinder _allValidation;
            private static SpecialCellsFinder _blankCells;
            private static SpecialCellsFinder _commentCells;
            private static SpecialCellsFinder _tagCells;
            private static SpecialCellsFinder _constantCells;
            private static SpecialCellsFinder _formulaCells;
            private static SpecialCellsFinder _lastCell;
            private static SpecialCellsFinder _sameFormatConditions;
            private static SpecialCellsFinder _sameValidation;
            private static SpecialCellsFinder _visibleCells;
            private static SpecialCellsFinder _displayFormatOverrides;
            private static SpecialCellsFinder _cellFormats;
            private static SpecialCellsFinder _sparklines;
            private static SpecialCellsFinder _rowHeight;
            private static SpecialCellsFinder _columnWidth;

            public abstract IRange FindCells(CellRange range, SpecialCellsValue? value);

            /// <summary>
            /// Maps SpecialCellType to its shared finder. The format-based finders are reached only
            /// through GetSpecialCellsFinder.
            /// </summary>
            public static SpecialCellsFinder GetFinder(SpecialCellType type)
            {
                switch (type)
                {
                    case SpecialCellType.AllFormatConditions:
                        return AllFormatConditionsInstance;
                    case SpecialCellType.AllValidation:
                        return AllValidationInstance;
                    case SpecialCellType.Blanks:
                        return BlankCellsInstance;
                    case SpecialCellType.Comments:
                        return CommentCellsInstance;
                    case SpecialCellType.Constants:
                        return ConstantCellsInstance;
                    case SpecialCellType.Formulas:
                        return FormulaCellsInstance;
                    case SpecialCellType.LastCell:
                        return LastCellInstance;
                    case SpecialCellType.SameFormatConditions:
                        return SameFormatConditionsInstance;
                    case SpecialCellType.SameValidation:
                        return SameValidationInstance;
                    case SpecialCellType.Visible:
                        return VisibleCellsInstance;
                    case SpecialCellType.MergedCells:
                        return MergedCellsInstance;
                    case SpecialCellType.Tags:
                        return TagCellsInstance;
                    default:
                        throw new ArgumentException("type");
                }
            }

            /// <summary>
            /// Each Instance property creates its finder on first use and returns the same object
            /// afterwards.
            /// </summary>
            public static SpecialCellsFinder MergedCellsInstance
            {
                get
                {
                    if (_mergedCells == null)
                    {
                        _mergedCells = new MergedCellsFinder();
                    }
                    return _mergedCells;
                }
            }

            public static SpecialCellsFinder AllFormatConditionsInstance
            {
                get
                {
                    if (_allFormatConditions == null)
                    {
                        _allFormatConditions = new AllFormatConditionsFinder();
                    }
                    return _allFormatConditions;
                }
            }

            public static SpecialCellsFinder AllValidationInstance
            {
                get
                {
                    if (_allValidation == null)
                    {
                        _allValidation = new AllValidationFinder();
                    }
                    return _allValidation;
                }
            }

            public static SpecialCellsFinder BlankCellsInstance
            {
                get
                {
                    if (_blankCells == null)
                    {
                        _blankCells = new BlankCellsFinder();
                    }
                    return _blankCells;
                }
            }

            public static SpecialCellsFinder CommentCellsInstance
            {
                get
                {
                    if (_commentCells == null)
                    {
                        _commentCells = new CommentCellsFinder();
                    }
                    return _commentCells;
                }
            }

            public static SpecialCellsFinder TagCellsInstance
            {
                get
                {
                    if (_tagCells == null)
                    {
                        _tagCells = new TagCellsFinder();
                    }
                    return _tagCells;
                }
            }

            public static SpecialCellsFinder ConstantCellsInstance
            {
                get
                {
                    if (_constantCells == null)
                    {
                        _constantCells = new ConstantCellsFinder();
                    }
                    return _constantCells;
                }
            }

            public static SpecialCellsFinder FormulaCellsInstance
            {
                get
                {
                    if (_formulaCells == null)
                    {
                        _formulaCells = new FormulaCellsFinder();
                    }
                    return _formulaCells;
                }
            }

            public static SpecialCellsFinder LastCellInstance
            {
                get
                {
                    if (_lastCell == null)
                    {
                        _lastCell = new LastCellFinder();
                    }
                    return _lastCell;
                }
            }

            public static SpecialCellsFinder SameFormatConditionsInstance
            {
                get
                {
                    if (_sameFormatConditions == null)
                    {
                        _sameFormatConditions = new SameFormatConditionsFinder();
                    }
                    return _sameFormatConditions;
                }
            }

            public static SpecialCellsFinder SameValidationInstance
            {
                get
                {
                    if (_sameValidation == null)
                    {
                        _sameValidation = new SameValidationFinder();
                    }
                    return _sameValidation;
                }
            }

            public static SpecialCellsFinder VisibleCellsInstance
            {
                get
                {
                    if (_visibleCells == null)
                    {
                        _visibleCells = new VisibleCellsFinder();
                    }
                    return _visibleCells;
                }
            }

            public static SpecialCellsFinder DisplayFormatOverridesInstance
            {
                get
                {
                    if (_displayFormatOverrides == null)
                    {
                        _displayFormatOverrides = new DisplayFormatOverridesFinder();
                    }
                    return _displayFormatOverrides;
                }
            }

            public static SpecialCellsFinder CellFormatsInstance
            {
                get
                {
                    if (_cellFormats == null)
                    {
                        _cellFormats = new CellFormatsFinder();
                    }
                    return _cellFormats;
                }
            }

            public static SpecialCellsFinder SparklinesInstance
            {
                get
                {
                    if (_sparklines == null)
                    {
                        _sparklines = new SparklinesFinder();
                    }
                    return _sparklines;
                }
            }

            public static SpecialCellsFinder RowHeightInstance
            {
                get
                {
                    if (_rowHeight == null)
                    {
                        _rowHeight = new RowHeightFinder();
                    }
                    return _rowHeight;
                }
            }

            public static SpecialCellsFinder ColumnWidthInstance
            {
                get
                {
                    if (_columnWidth == null)
                    {
                        _columnWidth = new ColumnWidthFinder();
                    }
                    return _columnWidth;
                }
            }

            /// <summary>
            /// Clips the found cells to the search range's clipped areas. A single-area search (one
            /// cell, or one area exactly matching a RangeManager range) and a search with a
            /// whole-sheet area return without clipping, so their results cover the whole sheet.
            /// </summary>
            protected static void AddExcludedRanges(CellRange range, IntervalList ranges)
            {
                if (IsSingleArea(range) || IsWholeSheet(range))
                {
                    return;
                }
                IList<CellRange4> cellRanges = range.CellRanges;
                var area = new IntervalList();
                for (int index = 0; index < cellRanges.Count; index++)
                {
                    area.AddRegion(cellRanges[index]);
                }
                ranges.IntersectWith(area);
            }

            /// <summary>
            /// Null or empty sets give null. The AdjustResult step runs first when requested, then
            /// anything outside the sheet is dropped, which can empty the set and also give null.
            /// Otherwise the regions are normalised into a Cell-kind range.
            /// </summary>
            protected CellRange CreateResult(Worksheet2 sheet, IntervalList ranges, bool adjust = true)
            {
                if (ranges == null || ranges.IsEmpty)
                {
                    return null;
                }
                if (adjust)
                {
                    AdjustResult(ranges, sheet);
                }
                ranges.KeepOnly(WholeSheet);
                if (ranges.IsEmpty)
                {
                    return null;
                }
                IEnumerable<CellRange4> normalized = NormalizeRanges(ranges.EnumerateRegions());
                return new CellRange(sheet, normalized, ResizeUnit.Cell);
            }

            /// <summary>
            /// By default, RangeManager ranges touching the result are added in full, so a hit on
            /// part of such a range returns the whole range.
            /// </summary>
            protected virtual void AdjustResult(IntervalList ranges, Worksheet2 sheet)
            {
                RemoveFormatRanges(ranges, sheet, true);
            }

            /// <summary>
            /// Each RangeManager range that intersects the set is added when include is true and
            /// cleared when it is false. An index check first skips the loop when none of them
            /// touches the set.
            /// </summary>
            protected static void RemoveFormatRanges(IntervalList ranges, Worksheet2 sheet, bool include)
            {
                IRangeEditor mergeRanges = ((Worksheet3)sheet.Core).CellData.RangeManager;
                if (!mergeRanges.Index.IntersectsAny(ranges))
                {
                    return;
                }
                foreach (CellRange4 merge in mergeRanges.Ranges)
                {
                    if (ranges.Intersects(merge))
                    {
                        if (include)
                        {
                            ranges.AddRegion(merge);
                        }
                        else
                        {
                            ranges.TryClearRegion(merge);
                        }
                    }
                }
            }

            /// <summary>
            /// Sorts by row, then by column, and joins each area with the next one when both share
            /// row and height and touch horizontally: A1:B2 and C1:C2 become A1:C2. Vertical
            /// neighbours are never joined.
            /// </summary>
            public static IEnumerable<CellRange4> NormalizeRanges(IEnumerable<CellRange4> ranges)
            {
                var list = new List<CellRange4>(ranges);
                SortRanges(list);
                MergeAdjacent(list);
                return list;
            }

            private static void SortRanges(List<CellRange4> ranges)
            {
                ranges.Sort((x, y) =>
                {
                    if (x.Row > y.Row)
                    {
                        return 1;
                    }
                    if (x.Row == y.Row)
                    {
                        if (x.Column > y.Column)
                        {
                            return 1;
                        }
                        if (x.Column == y.Column)
                        {
                            return 0;
                        }
                    }
                    return -1;
                });
            }

            /// <summary>
            /// After a join the index steps back, so the widened area is tried again against its
            /// new neighbour.
            /// </summary>
            private static void MergeAdjacent(List<CellRange4> ranges)
            {
                for (int index = 0; index < ranges.Count - 1; index++)
                {
                    CellRange4 current = ranges[index];
                    int nextIndex = index + 1;
                    CellRange4 next = ranges[nextIndex];
                    if (TryMergeRight(ref current, next))
                    {
                        ranges[index] = current;
                        ranges.RemoveAt(nextIndex);
                        index--;
                    }
                }
            }

            /// <summary>
            /// Joins only when next starts exactly at current's end column and both have the same
            /// row and row count.
            /// </summary>
            private static bool TryMergeRight(ref CellRange4 current, CellRange4 next)
            {
                if (current.Row != next.Row)
                {
                    return false;
                }
                if (current.EndColumn != next.Column)
                {
                    return false;
                }
                if (current.RowCount != next.RowCount)
                {
                    return false;
                }
                current = new CellRange4(current.Row, current.Column, current.RowCount, current.ColumnCount + next.ColumnCount);
                return true;
            }

            /// <summary>
            /// True when any clipped area is exactly the full sheet.
            /// </summary>
            protected static bool IsWholeSheet(CellRange range)
            {
                foreach (CellRange4 cellRange in range.CellRanges)
                {
                    if (cellRange.Column == 0 && cellRange.Row == 0 && cellRange.ColumnCount == MaxColumns && cellRange.RowCount == MaxRows)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// A single-area search is one clipped area that is either one cell or exactly one
            /// RangeManager range.
            /// </summary>
            protected static bool IsSingleArea(CellRange range)
            {
                if (range.CellRanges.Count > 1)
                {
                    return false;
                }
                if (range.RowCount == 1 && range.ColumnCount == 1)
                {
                    return true;
                }
                IRangeEditor mergeRanges = ((Worksheet3)range.OwnerSheet.Core).CellData.RangeManager;
                int row = range.Row;
                int column = range.Column;
                int rowCount = range.RowCount;
                int columnCount = range.ColumnCount;
                foreach (CellRange4 merge in mergeRanges.Ranges)
                {
                    if (merge.Row == row && merge.Column == column && merge.RowCount == rowCount && merge.ColumnCount == columnCount)
                    {
                        return true;
                    }
                }
                return false;
            }

            private static bool IsSingleCell(CellRange range)
            {
                if (range.CellRanges.Count > 1)
                {
                    return false;
                }
                return range.RowCount == 1 && range.ColumnCount == 1;
            }

            /// <summary>
            /// The top-left cell of the first area; a single-cell range is returned as it is.
            /// </summary>
            protected static CellRange GetFirstCell(CellRange range)
            {
                if (IsSingleCell(range))
                {
                    return range;
                }
                CellRange4 first = range.CellRanges[0];
                var cell = new CellRange4(first.Row, first.Column, 1, 1);
                return new CellRange(range.OwnerSheet, cell, ResizeUnit.Cell);
            }

            /// <summary>
            /// Returns null for no clipping, that is for single-area or whole-sheet searches.
            /// Otherwise it returns the union of the clipped areas.
            /// </summary>
            protected static IntervalList GetRangeSet(CellRange range)
            {
                if (IsSingleArea(range) || IsWholeSheet(range))
                {
                    return null;
                }
                IList<CellRange4> cellRanges = range.CellRanges;
                var result = new IntervalList();
                for (int index = 0; index < cellRanges.Count; index++)
                {
                    result.AddRegion(cellRanges[index]);
                }
                return result;
            }

            /// <summary>
            /// Maps the format-based kinds to their shared finders; any other kind throws.
            /// </summary>
            public static SpecialCellsFinder GetSpecialCellsFinder(PivotCacheKind type)
            {
                switch (type)
                {
                    case PivotCacheKind.DisplayFormatOverrides:
                        return DisplayFormatOverridesInstance;
                    case PivotCacheKind.CellFormats:
                        return CellFormatsInstance;
                    case PivotCacheKind.Sparklines:
                        return SparklinesInstance;
                    case PivotCacheKind.RowHeight:
                        return RowHeightInstance;
                    case PivotCacheKind.ColumnWidthInPixel:
                        return ColumnWidthInstance;
                    default:
                        throw new ArgumentException("type");
                }
            }

            /// <summary>
            /// Only the format-based finders override this; every other finder throws.
            /// </summary>
            public virtual CellRange FindCellsByType(CellRange range, ValueHolder parameter, RangeIndex result)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Reads the sheet's conditional-format rules from Core.Cells2, lets the subclass fill the
        /// set, and builds the result with the RangeManager expansion.
        /// </summary>
        private abstract class FormatConditionsFinder : SpecialCellsFinder
        {
            protected abstract void CollectFormatConditions(IntervalList ranges, IList<ConditionalFormatRule2> rules, CellRange range);

            public override IRange FindCells(CellRange range, SpecialCellsValue? value)
            {
                Worksheet2 sheet = range.OwnerSheet;
                IFormatConditions2 conditions = sheet.Core.Cells2;
                var ranges = new IntervalList();
                IList<ConditionalFormatRule2> rules = conditions.Rules;
                CollectFormatConditions(ranges, rules, range);
                return CreateResult(sheet, ranges, true);
            }
        }

        /// <summary>
        /// Unions every rule's range, then clips the union to the search range.
        /// </summary>
        private class AllFormatConditionsFinder : FormatConditionsFinder
        {
            protected override void CollectFormatConditions(IntervalList ranges, IList<ConditionalFormatRule2> rules, CellRange range)
            {
                foreach (ConditionalFormatRule2 rule in rules)
                {
                    ranges.UnionWith(rule.Range);
                }
                AddExcludedRanges(range, ranges);
            }
        }

        /// <summary>
        /// Takes the last condition on the first cell and, when that same rule object is found in
        /// the sheet's list, returns its whole range. No clipping to the search range is applied.
        /// </summary>
        private class SameFormatConditionsFinder : FormatConditionsFinder
        {
            protected override void CollectFormatConditions(IntervalList ranges, IList<ConditionalFormatRule2> rules, CellRange range)
            {
                IFormatConditions conditions = GetFirstCell(range).FormatConditions;
                if (conditions == null || conditions.Count == 0)
                {
                    return;
                }
                ConditionalFormatRule2 last = ((FormatCondition)conditions[conditions.Count - 1]).Rule;
                foreach (ConditionalFormatRule2 rule in rules)
                {
                    if (ReferenceEquals(rule, last))
                    {
                        ranges.UnionWith(rule.Range);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Lets the subclass collect rule areas, clips them to the search range and builds the
        /// result with the RangeManager expansion.
        /// </summary>
        private abstract class ValidationFinder : SpecialCellsFinder
        {
            protected abstract void CollectValidations(IntervalList ranges, IList<DataValidation3> rules, CellRange range);

            public override IRange FindCells(CellRange range, SpecialCellsValue? value)
            {
                Worksheet2 sheet = range.OwnerSheet;
                DataValidationCollection validations = sheet.Core.Shapes2;
                var ranges = new IntervalList();
                IList<DataValidation3> rules = validations.Rules;
                CollectValidations(ranges, rules, range);
                AddExcludedRanges(range, ranges);
                return CreateResult(sheet, ranges, true);
            }

            /// <summary>
            /// Adds every area of the rule's Range2 list.
            /// </summary>
            protected static void AddValidationRanges(IntervalList ranges, DataValidation3 rule)
            {
                RangeList ruleRanges = rule.Range2;
                for (int count = ruleRanges.Count, index = 0; index < count; index++)
                {
                    ranges.AddRegion(ruleRanges[index]);
                }
            }
        }

        /// <summary>
        /// Collects the areas of every validation rule on the sheet.
        /// </summary>
        private class AllValidationFinder : ValidationFinder
        {
            protected override void CollectValidations(IntervalList ranges, IList<DataValidation3> rules, CellRange range)
            {
                for (int count = rules.Count, index = 0; index < count; index++)
                {
                    AddValidationRanges(ranges, rules[index]);
                }
            }
        }

        /// <summary>
        /// Finds the first cell's rule and collects every rule equal to it by AreSame, which
        /// compares settings, messages and formula text instead of object identity. A first cell
        /// without validation gives an empty set.
        /// </summary>
        private class SameValidationFinder : ValidationFinder
        {
            protected override void CollectValidations(IntervalList ranges, IList<DataValidation3> rules, CellRange range)
            {
                CellRange first = GetFirstCell(range);
                if (!first.HasValidation)
                {
                    return;
                }
                DataValidation3 target = range.OwnerSheet.GetValidation(first.CellRanges);
                for (int count = rules.Count, index = 0; index < count; index++)
                {
                    DataValidation3 rule = rules[index];
                    if (AreSame(target, rule))
                    {
                        AddValidationRanges(ranges, rule);
                    }
                }
                AddExcludedRanges(range, ranges);
            }

            private static bool AreSame(DataValidation3 a, DataValidation3 b)
            {
                if (ReferenceEquals(a, b))
                {
                    return true;
                }
                if (!InfoEquals(a.ValidationData, b.ValidationData))
                {
                    return false;
                }
                if (!FormulasEqual(a.Formula1Internal, b.Formula1Internal))
                {
                    return false;
                }
                if (!FormulasEqual(a.Formula2Internal, b.Formula2Internal))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Compares the display values as text, so 5 and "5" are equal.
            /// </summary>
            private static bool FormulasEqual(ValidationCell a, ValidationCell b)
            {
                return string.Equals(Convert.ToString(a.DisplayValue), Convert.ToString(b.DisplayValue), StringComparison.Ordinal);
            }

            /// <summary>
            /// Every setting and message must match; the strings are compared ordinally.
            /// </summary>
            private static bool InfoEquals(DataValidationInfo a, DataValidationInfo b)
            {
                if (a.Kind != b.Kind)
                {
                    return false;
                }
                if (a.Operator != b.Operator)
                {
                    return false;
                }
                if (a.ImeMode != b.ImeMode)
                {
                    return false;
                }
                if (a.IgnoreBlank != b.IgnoreBlank)
                {
                    return false;
                }
                if (a.ShowDropdown != b.ShowDropdown)
                {
                    return false;
                }
                if (a.ShowInputMessage != b.ShowInputMessage)
                {
                    return false;
                }
                if (a.ShowErrorAlert != b.ShowErrorAlert)
                {
                    return false;
                }
                if (a.ErrorStyle != b.ErrorStyle)
                {
                    return false;
                }
                if (!string.Equals(a.InputTitle, b.InputTitle, StringComparison.Ordinal))
                {
                    return false;
                }
                if (!string.Equals(a.InputMessage, b.InputMessage, StringComparison.Ordinal))
                {
                    return false;
                }
                if (!string.Equals(a.ErrorTitle, b.ErrorTitle, StringComparison.Ordinal))
                {
                    return false;
                }
                if (!string.Equals(a.ErrorMessage, b.ErrorMessage, StringComparison.Ordinal))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Starts from the area up to the used range's far corner and removes every run the cell
        /// store holds, spilled blocks included. With no used range the result is null.
        /// </summary>
        private class BlankCellsFinder : SpecialCellsFinder
        {
            public override IRange FindCells(CellRange range, SpecialCellsValue? value)
            {
                Worksheet2 sheet = range.OwnerSheet;
                IRange usedRange = sheet.UsedRange;
                if (usedRange == null)
                {
                    return null;
                }
                IntervalList area = GetSearchArea(range, usedRange);
                Worksheet5 cellData = ((Worksheet3)sheet.Core).CellData;
                var valueRanges = new List<CellRange4>();
                CollectValueRanges(cellData, valueRanges);
                for (int index = 0; index < valueRanges.Count; index++)
                {
                    area.TryClearRegion(valueRanges[index]);
                }
                return CreateResult(sheet, area, true);
            }

            /// <summary>
            /// The area runs from A1, not from the used range's start: a used range of C3:D4 gives
            /// A1:D4. A multi-area search keeps only its own areas inside that box.
            /// </summary>
            private static IntervalList GetSearchArea(CellRange range, IRange usedRange)
            {
                var usedArea = new CellRange4(0, 0, usedRange.Row + usedRange.RowCount, usedRange.Column + usedRange.ColumnCount);
                var area = new IntervalList();
                if (IsSingleArea(range))
                {
                    area.AddRegion(usedArea);
                }
                else
                {
                    foreach (CellRange4 cellRange in range.CellRanges)
                    {
                        area.AddRegion(cellRange);
                    }
                    area.KeepOnly(usedArea);
                }
                return area;
            }

            /// <summary>
            /// Every run in every column store counts as occupied. A run flagged SpillValue is
            /// replaced by the blocks its array values cover.
            /// </summary>
            private static void CollectValueRanges(Worksheet5 cellData, List<CellRange4> ranges)
            {
                for (int column = 0; column < cellData.GetColumnCount(true); column++)
                {
                    CellRunStore store = cellData.GetColumn(column, true);
                    if (store != null)
                    {
                        for (int index = 0; index < store.RunCount; index++)
                        {
                            RangeShift run = store.Runs[index];
                            if (run.Target.HasFlag(ValueTypeFlags.SpillValue))
                            {
                                (int, CalcValue[])[] spills = store.GetArrayValues(run.OldStart, run.Length, true);
                                if (spills != null)
                                {
                                    foreach ((int, CalcValue[]) spill in spills)
                                    {
                                        ranges.Add(new CellRange4(spill.Item1, column, spill.Item2.Length, 1));
                                    }
                                }
                            }
                            else
                            {
                                ranges.Add(new CellRange4(run.OldStart, column, run.Length, 1));
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// RangeManager ranges are removed from the blank set instead of being added.
            /// </summary>
            protected override void AdjustResult(IntervalList ranges, Worksheet2 sheet)
            {
                RemoveFormatRanges(ranges, sheet, false);
            }
        }

        /// <summary>
        /// Collects each comment's range, clips it to the search range and builds the result with
        /// the RangeManager expansion.
        /// </summary>
        private class CommentCellsFinder : SpecialCellsFinder
        {
            public override IRange FindCells(CellRange range, SpecialCellsValue? value)
            {
                Worksheet2 sheet = range.OwnerSheet;
                IList<Comment2> comments = sheet.Core.Pictures.Comments.Comments;
                var ranges = new IntervalList();
                for (int index = 0; index < comments.Count; index++)
                {
                    ranges.AddRegion(comments[index].Range);
                }
                AddExcludedRanges(range, ranges);
                return CreateResult(sheet, ranges, true);
            }
        }

        /// <summary>
        /// Reads the cell spans of the Pivots store, the store the Tag setter writes, and builds
        /// the result without the RangeManager expansion.
        /// </summary>
        private class TagCellsFinder : SpecialCellsFinder
        {
            public override IRange FindCells(CellRange range, SpecialCellsValue? value)
            {
                Worksheet2 sheet = range.OwnerSheet;
                IntervalList ranges = sheet.Core.Pivots.Cells.Spans.ToRanges();
                AddExcludedRanges(range, ranges);
                return CreateResult(sheet, ranges, false);
            }
        }

        private abstract class ConstantsFinder : SpecialCellsFinder
        {
            /// <summary>
            /// With no filter the flags are number, text, logical and error, and allTypes is true.
            /// Otherwise each requested SpecialCellsValue flag adds its ValueTypeFlags bit, and
            /// allTypes is true only when all four are requested.
            /// </summary>
            protected static ValueTypeFlags GetValueFlags(SpecialCellsValue? value, ref bool allTypes)
            {
                ValueTypeFlags flags = ValueTypeFlags.None;
                if (value.HasValue)
                {
                    flags = AddValueFlags(flags, value.Value, ref allTypes);
                }
                else
                {
                    flags = ValueTypeFlags.Number | ValueTypeFlags.Text | ValueTypeFlags.Logical | ValueTypeFlags.Error;
                    allTypes = true;
                }
                return flags;
            }

            private static ValueTypeFlags AddValueFlags(ValueTypeFlags flags, SpecialCellsValue value, ref bool allTypes)
            {
                int count = 0;
                if (value.HasFlag(SpecialCellsValue.Errors))
                {
                    flags |= ValueTypeFlags.Error;
                    count++;
                }
                if (value.HasFlag(SpecialCellsValue.Logical))
                {
                    flags |= ValueTypeFlags.Logical;
                    count++;
                }
                if (value.HasFlag(SpecialCellsValue.Numbers))
                {
                    flags |= ValueTypeFlags.Number;
                    count++;
                }
                if (value.HasFlag(SpecialCellsValue.TextValues))
                {
                    flags |= ValueTypeFlags.Text;
                    count++;
                }
                if (count >= 4)
                {
                    allTypes = true;
                }
                return flags;
            }
        }

        private class ConstantCellsFinder : ConstantsFinder
        {
            public override IRange FindCells(CellRange range, SpecialCellsValue? value)
            {
                Worksheet2 sheet = range.OwnerSheet;
                IntervalList ranges = CollectConstants(((Worksheet3)sheet.Core).CellData, value);
                AddExcludedRanges(range, ranges);
                return CreateResult(sheet, ranges, true);
            }

            /// <summary>
            /// Each run whose target flag is contained in the requested flags is added as a
            /// one-column block.
            /// </summary>
            private static IntervalList CollectConstants(Worksheet5 cellData, SpecialCellsValue? value)
            {
                var ranges = new IntervalList();
                bool allTypes = false;
                ValueTypeFlags flags = GetValueFlags(value, ref allTypes);
                for (int column = 0; column < cellData.ColumnCount; column++)
                {
                    CellRunStore store = cellData.Columns[column];
                    if (store != null)
                    {
                        for (int index = 0; index < store.RunCount; index++)
                        {
                            RangeShift run = store.Runs[index];
                            ValueTypeFlags target = run.Target;
                            if (flags.HasFlag(target))
                            {
                                ranges.AddRegion(new CellRange4(run.OldStart, column, run.Length, 1));
                            }
                        }
                    }
                }
                return ranges;
            }
        }

        /// <summary>
        /// With every type requested, each Formula run is added whole. With a filter, each formula
        /// cell is evaluated and kept only when its result kind was requested.
        /// </summary>
        private class FormulaCellsFinder : ConstantsFinder
        {
            public override IRange FindCells(CellRange range, SpecialCellsValue? value)
            {
                Worksheet2 sheet = range.OwnerSheet;
                Worksheet5 cellData = ((Worksheet3)sheet.Core).CellData;
                IntervalList area = GetRangeSet(range);
                IntervalList ranges = CollectFormulaCells(cellData, value, area);
                AddExcludedRanges(range, ranges);
                return CreateResult(sheet, ranges, true);
            }

            private static IntervalList CollectFormulaCells(Worksheet5 cellData, SpecialCellsValue? value, IntervalList area)
            {
                var ranges = new IntervalList();
                bool allTypes = false;
                ValueTypeFlags flags = GetValueFlags(value, ref allTypes);
                // Columns and runs that lie outside the search set are skipped before any
                // evaluation, but only when filtering by type and clipping applies.
                bool clip = !allTypes && area != null;
                for (int column = 0; column < cellData.ColumnCount; column++)
                {
                    CellRunStore store = cellData.Columns[column];
                    if (store != null)
                    {
                        if (clip)
                        {
                            var columnRange = new CellRange4(0, column, int.MaxValue, 1);
                            if (!area.Intersects(columnRange))
                            {
                                continue;
                            }
                        }
                        CollectColumnFormulas(cellData, ranges, column, store, flags, allTypes, area, clip);
                    }
                }
                return ranges;
            }

            private static void CollectColumnFormulas(Worksheet5 cellData, IntervalList ranges, int column, CellRunStore store, ValueTypeFlags flags, bool allTypes, IntervalList area, bool clip)
            {
                for (int index = 0; index < store.RunCount; index++)
                {
                    RangeShift run = store.Runs[index];
                    if (run.Target == ValueTypeFlags.Formula)
                    {
                        int startRow = run.OldStart;
                        int length = run.Length;
                        var runRange = new CellRange4(startRow, column, length, 1);
                        if (allTypes)
                        {
                            ranges.AddRegion(runRange);
                        }
                        else
                        {
                            int originalStart = startRow;
                            if (clip)
                            {
                                if (!area.Intersects(runRange))
                                {
                                    continue;
                                }
                                ClipToArea(area, runRange, ref startRow, ref length);
                            }
                            int formulaStart = run.NewStart;
                            AddMatchingCells(cellData, ranges, column, store, flags, startRow, length, formulaStart, originalStart);
                        }
                    }
                }
            }

            /// <summary>
            /// Narrows the run to the span from the first to the last searched row inside it, and
            /// any gaps between searched blocks stay inside that span. A run over rows 0 to 9 with
            /// searched rows 2 to 3 and 6 to 7 gives start 2 and length 6. Single-row runs are left
            /// as they are.
            /// </summary>
            private static void ClipToArea(IntervalList area, CellRange4 runRange, ref int startRow, ref int length)
            {
                if (runRange.RowCount <= 1)
                {
                    return;
                }
                IntervalList clipped = area.Clone();
                clipped.KeepOnly(runRange);
                IEnumerable<CellRange4> regions = clipped.EnumerateRegions();
                int minRow = GetMinRow(regions);
                int maxEnd = GetMaxEnd(regions);
                startRow = minRow;
                length = maxEnd - minRow;
            }

            private static int GetMaxEnd(IEnumerable<CellRange4> ranges)
            {
                return ranges.Max(r => r.Row + r.RowCount);
            }

            private static int GetMinRow(IEnumerable<CellRange4> ranges)
            {
                return ranges.Min(r => r.Row);
            }

            /// <summary>
            /// formulaIndex keeps the run's mapping from rows to formula slots after clipping: for
            /// a run starting at row 5 with NewStart 20, row 7 uses formula 22.
            /// </summary>
            private static void AddMatchingCells(Worksheet5 cellData, IntervalList ranges, int column, CellRunStore store, ValueTypeFlags flags, int startRow, int length, int formulaStart, int originalStart)
            {
                for (int end = startRow + length, row = startRow; row < end; row++)
                {
                    int formulaIndex = row - originalStart + formulaStart;
                    ValueTypeFlags kind = GetResultKind(cellData, store, row, formulaIndex);
                    if (flags.HasFlag(kind))
                    {
                        ranges.AddRegion(new CellRange4(row, column, 1, 1));
                    }
                }
            }

            /// <summary>
            /// Recalculates dirty formulas, then evaluates this formula if its state is the default
            /// value. An array formula takes the cell's own result, and if that is still an array
            /// it is classified by the matrix's first element.
            /// </summary>
            private static ValueTypeFlags GetResultKind(Worksheet5 cellData, CellRunStore store, int row, int formulaIndex)
            {
                cellData.FormulaStore.CalculateDirty(true);
                CellValue4 formula = store.Formulas[formulaIndex];
                if (formula.State == default(CalcState))
                {
                    var sheetRange = new SheetRange { Sheet = cellData, Row = row, Column = store.Index, FormulaIndex = formulaIndex };
                    cellData.FormulaStore.CalculateCell(sheetRange);
                    formula = store.Formulas[formulaIndex];
                }
                ValueKind2 kind = formula.Kind;
                if (kind == ValueKind2.Array)
                {
                    kind = store.GetFormulaResult(row, formulaIndex, false, false, false).Kind;
                }
                switch (kind)
                {
                    case ValueKind2.Empty:
                        return ValueTypeFlags.None;
                    case ValueKind2.Number:
                        return ValueTypeFlags.Number;
                    case ValueKind2.Text:
                        return ValueTypeFlags.Text;
                    case ValueKind2.Logical:
                        return ValueTypeFlags.Logical;
                    case ValueKind2.Error:
                        return ValueTypeFlags.Error;
                    case ValueKind2.UserDefined:
                        return ValueTypeFlags.UserDefined;
                    case ValueKind2.Array:
                        CellMatrix matrix = formula.Array;
                        if (matrix == null || matrix.IsEmpty)
                        {
                            return ValueTypeFlags.None;
                        }
                        switch (matrix.First().RawType)
                        {
                            case ValueKind2.Empty:
                                return ValueTypeFlags.None;
                            case ValueKind2.Number:
                                return ValueTypeFlags.Number;
                            case ValueKind2.Text:
                                return ValueTypeFlags.Text;
                            case ValueKind2.Logical:
                                return ValueTypeFlags.Logical;
                            case ValueKind2.Error:
                            case ValueKind2.Array:
                                return ValueTypeFlags.Error;
                            case ValueKind2.UserDefined:
                                return ValueTypeFlags.UserDefined;
                            default:
                                return ValueTypeFlags.Mixed;
                        }
                    default:
                        return ValueTypeFlags.Mixed;
                }
            }
        }

        /// <summary>
        /// Bottom-right cell of the used range, or A1 when there is none, moved off hidden rows and
        /// columns and widened to its merge area.
        /// </summary>
        private class LastCellFinder : SpecialCellsFinder
        {
            public override IRange FindCells(CellRange range, SpecialCellsValue? value)
            {
                IRange usedRange = range.OwnerSheet.UsedRange;
                if (usedRange == null)
                {
                    usedRange = range.OwnerSheet.Range["A1"];
                }
                IWorksheet2 core = range.OwnerSheet.Core;
                int lastRow = usedRange.Row + usedRange.RowCount - 1;
                lastRow = GetLastRow(lastRow, core);
                int lastColumn = usedRange.Column + usedRange.ColumnCount - 1;
                lastColumn = GetLastColumn(lastColumn, core);
                return new CellRange(range.OwnerSheet, lastRow, lastColumn, 1, 1, false).MergeArea;
            }

            private static int GetLastRow(int row, IWorksheet2 core)
            {
                RangeSet hidden = core.GetAxis(true);
                return SkipHidden(row, hidden, MaxRows - 1);
            }

            private static int GetLastColumn(int column, IWorksheet2 core)
            {
                RangeSet hidden = core.GetAxis(false);
                return SkipHidden(column, hidden, MaxColumns - 1);
            }

            /// <summary>
            /// A visible index is returned as it is. A hidden one moves to the index just before
            /// its hidden segment, or to the first index after it when the segment starts at 0;
            /// past maxIndex, maxIndex itself is used. Hidden rows 8 to 12 with index 10 give 7.
            /// </summary>
            private static int SkipHidden(int index, RangeSet hidden, int maxIndex)
            {
                int segment = hidden.FindSegmentIndex(index);
                if (segment < 0)
                {
                    return index;
                }
                if (index > 0)
                {
                    int previous = index;
                    if (TryFindPreviousVisible(ref previous, segment, hidden))
                    {
                        return previous;
                    }
                }
                if (index < maxIndex)
                {
                    int next = index;
                    if (TryFindNextVisible(ref next, hidden, maxIndex))
                    {
                        return next;
                    }
                }
                return maxIndex;
            }

            private static bool TryFindNextVisible(ref int index, RangeSet hidden, int maxIndex)
            {
                index = index + 1;
                int segment = hidden.FindSegmentIndex(index);
                if (segment < 0)
                {
                    return true;
                }
                IndexSpan span = hidden[segment];
                index = span.End;
                if (index > maxIndex)
                {
                    return false;
                }
                return true;
            }

            private static bool TryFindPreviousVisible(ref int index, int segment, RangeSet hidden)
            {
                int start = hidden[segment].Start;
                index = start - 1;
                return index >= 0;
            }
        }

        /// <summary>
        /// A single-area search starts from all of the sheet's cells, and every hidden column and
        /// row span is then cleared.
        /// </summary>
        private class VisibleCellsFinder : SpecialCellsFinder
        {
            public override IRange FindCells(CellRange range, SpecialCellsValue? value)
            {
                bool singleArea = IsSingleArea(range);
                Worksheet2 sheet = range.OwnerSheet;
                IntervalList ranges = CreateArea(range, singleArea, sheet);
                IWorksheet2 core = sheet.Core;
                RangeSet hiddenColumns = core.GetAxis(false);
                RangeSet hiddenRows = core.GetAxis(true);
                // With nothing hidden, the original range is returned unchanged.
                if (hiddenColumns.Count == 0 && hiddenRows.Count == 0)
                {
                    return range;
                }
                for (int index = 0; index < hiddenColumns.Count; index++)
                {
                    IndexSpan span = hiddenColumns[index];
                    RemoveHiddenColumns(ranges, span.Start, span.Length);
                }
                for (int index = 0; index < hiddenRows.Count; index++)
                {
                    IndexSpan span = hiddenRows[index];
                    RemoveHiddenRows(ranges, span.Start, span.Length);
                }
                return CreateResult(sheet, ranges, true);
            }

            private static IntervalList CreateArea(CellRange range, bool singleArea, Worksheet2 sheet)
            {
                CellRange source = singleArea ? (CellRange)(object)sheet.Cells : range;
                var area = new IntervalList();
                foreach (CellRange4 cellRange in source.CellRanges)
                {
                    area.AddRegion(cellRange);
                }
                return area;
            }

            private void RemoveHiddenColumns(IntervalList ranges, int start, int length)
            {
                var hidden = new CellRange4(0, start, int.MaxValue, length);
                ranges.TryClearRegion(hidden);
            }

            private void RemoveHiddenRows(IntervalList ranges, int start, int length)
            {
                var hidden = new CellRange4(start, 0, length, int.MaxValue);
                ranges.TryClearRegion(hidden);
            }

            /// <summary>
            /// Visible cells are returned without the RangeManager expansion.
            /// </summary>
            protected override void AdjustResult(IntervalList ranges, Worksheet2 sheet)
            {
            }
        }

        /// <summary>
        /// Returns the RangeManager ranges that touch the search set, or all of them when there is
        /// no clipping, and null when none exist. The range is built directly rather than through
        /// CreateResult.
        /// </summary>
        private class MergedCellsFinder : SpecialCellsFinder
        {
            public override IRange FindCells(CellRange range, SpecialCellsValue? value)
            {
                IntervalList area = GetRangeSet(range);
                IRangeEditor mergeRanges = ((Worksheet3)range.OwnerSheet.Core).CellData.RangeManager;
                List<CellRange4> merges;
                if (area == null)
                {
                    merges = mergeRanges.Ranges;
                }
                else
                {
                    merges = new List<CellRange4>();
                    foreach (CellRange4 merge in mergeRanges.Ranges)
                    {
                        if (area.Intersects(merge))
                        {
                            merges.Add(merge);
                        }
                    }
                }
                if (merges == null || merges.Count == 0)
                {
                    return null;
                }
                return new CellRange(range.OwnerSheet, (IEnumerable<CellRange4>)merges, ResizeUnit.Cell);
            }

            protected override void AdjustResult(IntervalList ranges, Worksheet2 sheet)
            {
            }
        }

        /// <summary>
        /// Finders used only through GetCellsByType. FindCells throws, and their results skip the
        /// RangeManager expansion.
        /// </summary>
        private abstract class DisplayFormatFinderBase : SpecialCellsFinder
        {
            public abstract override CellRange FindCellsByType(CellRange range, ValueHolder parameter, RangeIndex result);

            public override IRange FindCells(CellRange range, SpecialCellsValue? value)
            {
                throw new NotSupportedException();
            }

            protected override void AdjustResult(IntervalList ranges, Worksheet2 sheet)
            {
            }
        }

        private abstract class StyleCellsFinder : DisplayFormatFinderBase
        {
            /// <summary>
            /// With no filter, returns true when style matches the sheet default. With a filter,
            /// returns true only when every filtered part is flagged as applied on style and
            /// differs from the default. A Font | Fill filter with a changed font but the default
            /// fill gives false.
            /// </summary>
            protected bool StyleEquals(CellFormat3 style, CellFormat3 defaultStyle, StyleParts filter)
            {
                if (filter == default(StyleParts))
                {
                    return defaultStyle.MatchesFormat(style, false);
                }
                StyleParts applied = style.AppliedFlags;
                if (!applied.HasFlag(filter))
                {
                    return false;
                }
                if (filter.HasFlag(StyleParts.Font) && FontEquals(style.Font, defaultStyle.Font))
                {
                    return false;
                }
                if (filter.HasFlag(StyleParts.Fill) && FillEquals(style.Fill, defaultStyle.Fill))
                {
                    return false;
                }
                if (filter.HasFlag(StyleParts.Border) && BorderEquals(style.Border, defaultStyle.Border))
                {
                    return false;
                }
                if (filter.HasFlag(StyleParts.Alignment) && AlignmentEquals(style.Alignment, defaultStyle.Alignment))
                {
                    return false;
                }
                if (filter.HasFlag(StyleParts.Protection) && ProtectionEquals(style.Protection, defaultStyle.Protection))
                {
                    return false;
                }
                if (filter.HasFlag(StyleParts.FormatCode) && string.Equals(style.FormatCode, defaultStyle.FormatCode, StringComparison.Ordinal))
                {
                    return false;
                }
                if (filter.HasFlag(StyleParts.QuotePrefix) && style.QuotePrefix == defaultStyle.QuotePrefix)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// When a's IsApplicable is set, the result is just b's IsApplicable.
            /// </summary>
            private bool ProtectionEquals(CellProtection a, CellProtection b)
            {
                if (a.IsApplicable)
                {
                    return b.IsApplicable;
                }
                return a.Equals(b);
            }

            /// <summary>
            /// A null alignment, or one where AppliedValuesMatch is true, counts as equal to
            /// another null or matching one. BorderEquals treats null and empty borders the same
            /// way.
            /// </summary>
            private bool AlignmentEquals(CellAlignment2 a, CellAlignment2 b)
            {
                if (a == null || a.AppliedValuesMatch)
                {
                    return b == null || b.AppliedValuesMatch;
                }
                return a.Equals(b);
            }

            private bool BorderEquals(CellBorders a, CellBorders b)
            {
                if (a == null || a.IsEmpty)
                {
                    return b == null || b.IsEmpty;
                }
                return a.Equals(b);
            }

            private bool FillEquals(StyleBase a, StyleBase b)
            {
                if (a == null)
                {
                    return b == null;
                }
                return a.Equals(b);
            }

            private bool FontEquals(FontStyle2 a, FontStyle2 b)
            {
                if (a == null)
                {
                    return b == null;
                }
                return a.Equals(b);
            }

            /// <summary>
            /// Buckets ranges by style equality on the filtered parts only. The first list added
            /// becomes the bucket and later lists are unioned into it. The dictionary is keyed by
            /// the first style seen in each bucket.
            /// </summary>
            protected class StyleRangeGroups
            {
                private readonly Dictionary<StyleKey, IntervalList> _groups = new Dictionary<StyleKey, IntervalList>();

                public Dictionary<CellFormat3, IRange> ToDictionary(Func<IntervalList, CellRange> createRange)
                {
                    return _groups.ToDictionary(pair => pair.Key.Style, pair => (IRange)createRange(pair.Value));
                }

                public void Add(StyleParts styleFilter, CellFormat3 style, IntervalList range)
                {
                    var key = new StyleKey(styleFilter, style);
                    IntervalList existing;
                    if (_groups.TryGetValue(key, out existing))
                    {
                        existing.UnionWith(range);
                        return;
                    }
                    _groups[key] = range;
                }
            }

            /// <summary>
            /// Equality and hash use only the parts in the filter, and keys with different filters
            /// never match. The hash starts from the type's hash code and folds in each part as
            /// hash * 31 + value.
            /// </summary>
            private class StyleKey : IEquatable<StyleKey>
            {
                private static readonly int TypeSeed = typeof(StyleKey).GetHashCode();

                private readonly StyleParts _filter;
                private readonly CellFormat3 _style;

                public CellFormat3 Style
                {
                    get
                    {
                        return _style;
                    }
                }

                public StyleKey(StyleParts filter, CellFormat3 style)
                {
                    _filter = filter;
                    _style = style;
                }

                public bool Equals(StyleKey other)
                {
                    if (other == null)
                    {
                        return false;
                    }
                    CellFormat3 otherStyle = other._style;
                    if (_filter != other._filter)
                    {
                        return false;
                    }
                    if (_filter.HasFlag(StyleParts.Font) && !EqualityComparer<FontStyle2>.Default.Equals(_style.Font, otherStyle.Font))
                    {
                        return false;
                    }
                    if (_filter.HasFlag(StyleParts.Fill) && !EqualityComparer<StyleBase>.Default.Equals(_style.Fill, otherStyle.Fill))
                    {
                        return false;
                    }
                    if (_filter.HasFlag(StyleParts.Border) && !EqualityComparer<CellBorders>.Default.Equals(_style.Border, otherStyle.Border))
                    {
                        return false;
                    }
                    if (_filter.HasFlag(StyleParts.Alignment) && !EqualityComparer<CellAlignment2>.Default.Equals(_style.Alignment, otherStyle.Alignment))
                    {
                        return false;
                    }
                    if (_filter.HasFlag(StyleParts.Protection) && !EqualityComparer<CellProtection>.Default.Equals(_style.Protection, otherStyle.Protection))
                    {
                        return false;
                    }
                    if (_filter.HasFlag(StyleParts.FormatCode) && _style.FormatCode != otherStyle.FormatCode)
                    {
                        return false;
                    }
                    if (_filter.HasFlag(StyleParts.QuotePrefix) && _style.QuotePrefix != otherStyle.QuotePrefix)
                    {
                        return false;
                    }
                    return true;
                }

                public override bool Equals(object obj)
                {
                    return obj is StyleKey && Equals((StyleKey)obj);
                }

                public override int GetHashCode()
                {
                    int hash = TypeSeed;
                    if (_filter.HasFlag(StyleParts.Font))
                    {
                        hash = Combine(hash, HashOf(_style.Font));
                    }
                    if (_filter.HasFlag(StyleParts.Fill))
                    {
                        hash = Combine(hash, HashOf(_style.Fill));
                    }
                    if (_filter.HasFlag(StyleParts.Border))
                    {
                        hash = Combine(hash, HashOf(_style.Border));
                    }
                    if (_filter.HasFlag(StyleParts.Alignment))
                    {
                        hash = Combine(hash, HashOf(_style.Alignment));
                    }
                    if (_filter.HasFlag(StyleParts.Protection))
                    {
                        hash = Combine(hash, HashOf(_style.Protection));
                    }
                    if (_filter.HasFlag(StyleParts.FormatCode))
                    {
                        hash = Combine(hash, StringComparer.Ordinal.GetHashCode(_style.FormatCode));
                    }
                    if (_filter.HasFlag(StyleParts.QuotePrefix))
                    {
                        hash = Combine(hash, Convert.ToInt32(_style.QuotePrefix));
                    }
                    return hash;
                }

                /// <summary>
                /// Example: hash 7 combined with 3 gives 7 * 31 + 3 = 220.
                /// </summary>
                private int Combine(int hash, int value)
                {
                    return hash * 31 + value;
                }

                /// <summary>
                /// Null parts hash to 0, so two null fonts land in the same bucket.
                /// </summary>
                private int HashOf<T>(T value)
                {
                    if ((object)value == null)
                    {
                        return 0;
                    }
                    return value.GetHashCode();
                }
            }
        }

        /// <summary>
        /// parameter.Value is the StyleParts filter and is required. Without clipping, the whole
        /// sheet is searched.
        /// </summary>
        private class DisplayFormatOverridesFinder : StyleCellsFinder
        {
            public override CellRange FindCellsByType(CellRange range, ValueHolder parameter, RangeIndex result)
            {
                if (parameter == null)
                {
                    throw new ArgumentNullException("parameter");
                }
                IntervalList area = GetRangeSet(range);
                if (area == null)
                {
                    area = new IntervalList();
                    area.AddRegion(new CellRange4(0, 0, MaxRows, MaxColumns));
                }
                var sheet = (Worksheet3)range.OwnerSheet.Core;
                _ = sheet.CellValues;
                // The sheet computes effective formats for the area. Each distinct format is
                // tested against sheet format 0 by StyleEquals, and the matches are unioned; when
                // result is given, it also receives one range per matching style group.
                RangeMap3<CellFormat3> styles = sheet.CalculateRanges(area, true, true, true, true, true, true);
                StyleParts filter = parameter.Value;
                CellFormat3 defaultStyle = sheet.Workbook2.GetSheetFormat(0);
                var matches = new IntervalList();
                var groups = new StyleRangeGroups();
                foreach (KeyValuePair<CellFormat3, IntervalList> pair in styles.ToDictionary())
                {
                    CellFormat3 style = pair.Key;
                    if (StyleEquals(style, defaultStyle, filter))
                    {
                        matches.UnionWith(pair.Value);
                        if (result != null)
                        {
                            groups.Add(filter, style, pair.Value);
                        }
                    }
                }
                if (result != null)
                {
                    result.BufRanges = groups.ToDictionary(ranges => CreateResult(range.OwnerSheet, ranges, true));
                }
                return CreateResult(range.OwnerSheet, matches, true);
            }
        }

        /// <summary>
        /// Works from the stored style index of each cell instead of computed formats. Each index's
        /// style gets every feature set before the test, and its cells are clipped to the search
        /// set; an index with no cells inside is skipped.
        /// </summary>
        private class CellFormatsFinder : StyleCellsFinder
        {
            public override CellRange FindCellsByType(CellRange range, ValueHolder parameter, RangeIndex result)
            {
                if (parameter == null)
                {
                    throw new ArgumentNullException("parameter");
                }
                IntervalList area = GetRangeSet(range);
                var sheet = (Worksheet3)range.OwnerSheet.Core;
                IWorksheetRange cellValues = sheet.CellValues;
                StyleSheet formats = cellValues.Formats;
                RunList<int> styleIndexes = cellValues.CloneSpans();
                StyleParts filter = parameter.Value;
                CellFormat3 defaultStyle = sheet.Workbook2.GetSheetFormat(0);
                var matches = new IntervalList();
                var groups = new StyleRangeGroups();
                foreach (KeyValuePair<int, IntervalList> pair in styleIndexes.GroupByValue())
                {
                    CellFormat3 style = formats.GetCellStyle(pair.Key);
                    style.SetAllFeatures();
                    IntervalList styleRanges = pair.Value;
                    if (area != null)
                    {
                        styleRanges.IntersectWith(area);
                        if (styleRanges.IsEmpty)
                        {
                            continue;
                        }
                    }
                    if (StyleEquals(style, defaultStyle, filter))
                    {
                        matches.UnionWith(styleRanges);
                        if (result != null)
                        {
                            groups.Add(filter, style, styleRanges);
                        }
                    }
                }
                if (result != null)
                {
                    result.BufRanges = groups.ToDictionary(ranges => CreateResult(range.OwnerSheet, ranges, true));
                }
                return CreateResult(range.OwnerSheet, matches, true);
            }
        }

        /// <summary>
        /// Collects every sparkline location. When result is given, each group's locations, clipped
        /// to the search set, become that group's own range; groups with nothing inside are left
        /// out.
        /// </summary>
        private class SparklinesFinder : DisplayFormatFinderBase
        {
            public override CellRange FindCellsByType(CellRange range, ValueHolder parameter, RangeIndex result)
            {
                IntervalList area = GetRangeSet(range);
                ISparklineCollection sparklines = ((Worksheet3)range.OwnerSheet.Core).Errors;
                var allRanges = new IntervalList();
                Dictionary<SparklineGroup2, IRange> groupRanges = null;
                if (result != null)
                {
                    groupRanges = new Dictionary<SparklineGroup2, IRange>();
                }
                var groupArea = new IntervalList();
                foreach (SparklineGroup2 group in sparklines.Groups)
                {
                    foreach (SparklineItem item in group.Items)
                    {
                        CellRange4 location = item.Location;
                        if (result != null)
                        {
                            groupArea.AddRegion(location);
                        }
                        allRanges.AddRegion(location);
                    }
                    if (result != null)
                    {
                        if (area != null)
                        {
                            groupArea.IntersectWith(area);
                        }
                        if (!groupArea.IsEmpty)
                        {
                            CellRange groupRange = CreateResult(range.OwnerSheet, groupArea, true);
                            groupRanges.Add(group, groupRange);
                            // The per-group set is cleared only after it is used, so the next
                            // group starts empty.
                            groupArea.Clear();
                        }
                    }
                }
                if (area != null)
                {
                    allRanges.IntersectWith(area);
                }
                if (groupRanges != null)
                {
                    result.BgRanges = groupRanges;
                }
                return CreateResult(range.OwnerSheet, allRanges, true);
            }
        }

        /// <summary>
        /// Finds rows or columns whose size differs from the default. Stored size runs are tested
        /// first, then spans from OwnerSheet.GetSelection are fed in with size 0, so they count
        /// unless the default is 0. When result is given, cells are also grouped by size.
        /// </summary>
        private abstract class SizeCellsFinder : DisplayFormatFinderBase
        {
            protected abstract RangeMap<double> GetSizeSeries(Worksheet2 sheet);

            protected abstract CellRange4 GetSizeRange(int start, int length);

            protected abstract double GetSizeDefault(Worksheet3 sheet);

            public override CellRange FindCellsByType(CellRange range, ValueHolder parameter, RangeIndex result)
            {
                IntervalList area = GetRangeSet(range);
                var matches = new IntervalList();
                Dictionary<double, IntervalList> sizeRanges = null;
                if (result != null)
                {
                    sizeRanges = new Dictionary<double, IntervalList>();
                }
                RangeMap<double> sizes = GetSizeSeries(range.OwnerSheet);
                RangeSet hidden = range.OwnerSheet.GetSelection(!(this is ColumnWidthFinder));
                double defaultSize = GetSizeDefault((Worksheet3)range.OwnerSheet.Core);
                foreach (TaggedSpan<double> span in EnumerateSizeRuns(sizes, hidden))
                {
                    if (defaultSize != span.Tag)
                    {
                        CellRange4 sizeRange = GetSizeRange(span.Start, span.Length);
                        matches.AddRegion(sizeRange);
                        if (sizeRanges != null)
                        {
                            IntervalList ranges;
                            if (!sizeRanges.TryGetValue(span.Tag, out ranges))
                            {
                                ranges = new IntervalList();
                                sizeRanges.Add(span.Tag, ranges);
                            }
                            ranges.AddRegion(sizeRange);
                        }
                    }
                }
                if (area != null)
                {
                    matches.IntersectWith(area);
                }
                if (sizeRanges != null && sizeRanges.Count > 0)
                {
                    result.DoubleRanges = sizeRanges.ToDictionary(pair => pair.Key, pair => (IRange)CreateResult(range.OwnerSheet, pair.Value, true));
                }
                return CreateResult(range.OwnerSheet, matches, true);
            }

            /// <summary>
            /// Yields the non-empty stored runs first, then each non-empty span of the second set
            /// tagged with size 0. A position in both is yielded twice, once with each size.
            /// </summary>
            private IEnumerable<TaggedSpan<double>> EnumerateSizeRuns(RangeMap<double> sizes, RangeSet hidden)
            {
                foreach (TaggedSpan<double> segment in sizes.Segments)
                {
                    if (segment.Length > 0)
                    {
                        yield return segment;
                    }
                }
                foreach (IndexSpan span in (IEnumerable<IndexSpan>)hidden)
                {
                    if (span.Length > 0)
                    {
                        var hiddenSpan = default(TaggedSpan<double>);
                        hiddenSpan.Start = span.Start;
                        hiddenSpan.End = span.End;
                        hiddenSpan.Tag = 0d;
                        yield return hiddenSpan;
                    }
                }
            }
        }

        /// <summary>
        /// Each match covers whole rows (start, 0, length, MaxColumns), tested against the column
        /// axis's SizeValue.
        /// </summary>
        private class RowHeightFinder : SizeCellsFinder
        {
            protected override double GetSizeDefault(Worksheet3 sheet)
            {
                return sheet.ColumnAxis.SizeValue;
            }

            protected override CellRange4 GetSizeRange(int start, int length)
            {
                return new CellRange4(start, 0, length, MaxColumns);
            }

            protected override RangeMap<double> GetSizeSeries(Worksheet2 sheet)
            {
                return sheet.GetColumnWidths(ExportFormat.Pdf);
            }
        }

        /// <summary>
        /// Each match covers whole columns (0, start, MaxRows, length), tested against the second
        /// axis's SizeInPoints.
        /// </summary>
        private class ColumnWidthFinder : SizeCellsFinder
        {
            protected override double GetSizeDefault(Worksheet3 sheet)
            {
                return ((SheetAxis)(object)sheet.ColumnAxis2).SizeInPoints;
            }

            protected override CellRange4 GetSizeRange(int start, int length)
            {
                return new CellRange4(0, start, MaxRows, length);
            }

            protected override RangeMap<double> GetSizeSeries(Worksheet2 sheet)
            {
                return sheet.GetNumericValues(ExportFormat.Screen);
            }
        }

        /// <summary>
        /// StartRow is zero-based and RowSpan counts rows. Label is null for a group started by
        /// repeated text after an empty cell.
        /// </summary>
        private class SubtotalGroup
        {
            public int StartRow { get; set; }

            public int RowSpan { get; set; }

            public string Label { get; set; }

            /// <summary>
            /// Shows the inclusive span and label: StartRow 4 with RowSpan 3 and label East gives
            /// 4:6=East.
            /// </summary>
            public override string ToString()
            {
                return StartRow.ToString() + ":" + (StartRow + RowSpan - 1).ToString() + "=" + Label;
            }
        }
    }
}
