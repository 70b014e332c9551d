/*
 * ExternalRange presents a rectangular block of cells on an ExternalWorksheet through the IRange
 * and IAreas interfaces, but holds nothing beyond the block's four bounds and its owning
 * worksheet. The constructor orders the corners so the first row and column never exceed the
 * second. The bounds, the row and column counts, the Worksheet property and a one-area IAreas view
 * are the only members that report real data. Nearly every other member returns null, false, zero,
 * -1, an empty string or a fixed enum value, and property setters throw the assigned value away.
 * TextToColumns reports ActionResult.Failed, and Sort throws NotSupportedException.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API.PivotTables;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.PivotTables;
using CalcEngineRange = GrapeCity.CalcEngine.RangeReference;

namespace GrapeCity.Spreadsheet.API
{
    /// <summary>
    /// In the debugger a range shows as the associated worksheet's name, an exclamation mark and an
    /// A1 address built from the four bounds as relative references; nq drops the surrounding
    /// quotes.
    /// </summary>
    [DebuggerDisplay("{Worksheet.Name, nq}!{GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(new GrapeCity.CalcEngine.RangeReference(_row, _column, GrapeCity.CalcEngine.CellRelation.Relative, _row2, _column2, GrapeCity.CalcEngine.CellRelation.Relative)), nq}")]
    internal class ExternalRange : IRange, IAreas
    {
        /// <summary>
        /// Top row of the block. A value of -1 makes RowCount fall back to the worksheet's row
        /// count instead of using the bounds.
        /// </summary>
        internal int _row;
        /// <summary>
        /// Bottom row; the constructor keeps it at least _row, but the field is internal, so later
        /// writes from other code are not re-ordered.
        /// </summary>
        internal int _row2;
        /// <summary>
        /// Left column; -1 makes ColumnCount fall back to the worksheet's column count.
        /// </summary>
        internal int _column;
        internal int _column2;
        /// <summary>
        /// Owning external sheet. Worksheet reads _associatedWorksheet from it, and the count
        /// properties read its RowCount and ColumnCount.
        /// </summary>
        internal ExternalWorksheet _worksheet;

        /// <summary>
        /// Corners may be given in either order. For example (row 5, column 3, row2 2, column2 7)
        /// stores rows 2 to 5 and columns 3 to 7. If either row is -1, the swap leaves -1 in _row,
        /// so RowCount then reports the whole worksheet.
        /// </summary>
        internal ExternalRange(ExternalWorksheet worksheet, int row, int column, int row2, int column2)
        {
            _worksheet = worksheet;
            _row = row;
            _column = column;
            // Only a strictly larger first row triggers the swap; equal rows leave a one-row block
            // as given.
            if (_row > row2)
            {
                _row = row2;
                _row2 = row;
            }
            else
            {
                _row2 = row2;
            }
            // Columns are ordered independently of rows, so a block given as bottom-left to
            // top-right is also normalized.
            if (_column > column2)
            {
                _column = column2;
                _column2 = column;
            }
            else
            {
                _column2 = column2;
            }
        }

        /// <summary>
        /// Each indexer returns null rather than a sub-range, so any caller that indexes into this
        /// range must handle null.
        /// </summary>
        public IRange this[string reference] => null;

        public IRange this[int index] => null;

        public IRange this[int row, int column] => null;

        public IRange this[Reference range] => null;

        public IRange this[int row, int column, int row2, int column2] => null;

        public IHyperlinks Hyperlinks => null;

        public bool Summary => false;

        public IRange MergeArea => null;

        public bool? HasFormula => null;

        public bool? HasSpill => null;

        public bool HasArray => false;

        public IRange EntireColumn => null;

        public IRange EntireRow => null;

        public DisplayFormat DisplayFormat => null;

        public IRange CurrentArray => null;

        public IRange CurrentRegion => null;

        /// <summary>
        /// The public Count reports 0 cells, while the explicit IAreas.Count reports one area. The
        /// two counts answer different questions and do not agree.
        /// </summary>
        public long Count => 0;

        /// <summary>
        /// Areas is this same object, so Areas.Count is 1 and Areas[0] gives back this range.
        /// </summary>
        public IAreas Areas => this;

        /// <summary>
        /// Cells also returns this range itself, not a separate cell collection.
        /// </summary>
        public IRange Cells => this;

        public bool AllowEdit => false;

        /// <summary>
        /// Returns the worksheet associated with the external sheet, not the ExternalWorksheet, so
        /// callers see an IWorksheet and never the external wrapper.
        /// </summary>
        public IWorksheet Worksheet => _worksheet._associatedWorksheet;

        public int Column => _column;

        public int Row => _row;

        public int Column2 => _column2;

        public int Row2 => _row2;

        /// <summary>
        /// Width in columns, inclusive of both ends. For example columns 2 to 5 give 5 - 2 + 1 = 4,
        /// and a one-column block gives 1.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                if (_column != -1)
                {
                    return _column2 - _column + 1;
                }
                // Reached only when _column is -1, which is taken to mean the block spans every
                // column of the sheet.
                return _worksheet.ColumnCount;
            }
        }

        /// <summary>
        /// Height in rows, counted the same way as ColumnCount. For example rows 0 to 9 give 10.
        /// </summary>
        public int RowCount
        {
            get
            {
                if (_row != -1)
                {
                    return _row2 - _row + 1;
                }
                return _worksheet.RowCount;
            }
        }

        public IRange Rows => null;

        public IRange Columns => null;

        /// <summary>
        /// Property setters from here on accept a value and discard it, so a read after a write
        /// still gives the fixed value.
        /// </summary>
        public bool Hidden { get => false; set { } }

        public int RowHeight { get => 0; set { } }

        public int ColumnWidth { get => 0; set { } }

        public MergePolicy MergePolicy { get => MergePolicy.None; set { } }

        /// <summary>
        /// Resizable reports true even though RowHeight and ColumnWidth writes have no effect.
        /// </summary>
        public bool Resizable { get => true; set { } }

        public bool MergeCells { get => false; set { } }

        /// <summary>
        /// All formula and value properties read as null, so a formula lookup on this range finds
        /// nothing rather than failing.
        /// </summary>
        public string Formula { get => null; set { } }

        public string Formula2 { get => null; set { } }

        public string FormulaR1C1 { get => null; set { } }

        public string Formula2R1C1 { get => null; set { } }

        public string FormulaArray { get => null; set { } }

        public object Value { get => null; set { } }

        public object FormattedValue { get => null; set { } }

        public string Text { get => null; set { } }

        public IStyle Style { get => null; set { } }

        public HorizontalAlignment HorizontalAlignment { get => HorizontalAlignment.General; set { } }

        public int IndentLevel { get => 0; set { } }

        public void InsertIndent(int insertAmount)
        {
        }

        public IInterior Interior => null;

        public IBorders Borders => null;

        public IFont Font => null;

        public bool Locked { get => false; set { } }

        /// <summary>
        /// NumberFormat reads as an empty string, not null, unlike the other text properties here.
        /// </summary>
        public string NumberFormat { get => string.Empty; set { } }

        public int Orientation { get => 0; set { } }

        public bool ShrinkToFit { get => false; set { } }

        /// <summary>
        /// Alignment reads as Top; HorizontalAlignment above reads as General.
        /// </summary>
        public VerticalAlignment VerticalAlignment { get => VerticalAlignment.Top; set { } }

        public bool WrapText { get => false; set { } }

        public IFormatConditions FormatConditions => null;

        public IValidation Validation => null;

        public bool? ShowDetail { get => null; set { } }

        public int OutlineLevel { get => 0; set { } }

        public IRange Dependents => null;

        public IRange DirectDependents => null;

        /// <summary>
        /// The dependents and precedents members return null, not empty arrays or ranges, so
        /// callers must test for null before iterating.
        /// </summary>
        public IRange[] GetFullDependents()
        {
            return null;
        }

        public IRange Precedents => null;

        public IRange[] GetFullPrecedents(bool excludeUnlinkedWorksheet = true)
        {
            return null;
        }

        public IRange DirectPrecedents => null;

        public PageBreak PageBreak { get => PageBreak.None; set { } }

        public ITable Table => null;

        public IPivotTable PivotTable => null;

        public ICellType CellType { get => null; set { } }

        /// <summary>
        /// Explicit IAreas member. Together with the IAreas indexer it makes the range act as a
        /// collection holding exactly itself.
        /// </summary>
        int IAreas.Count => 1;

        public ISparklineGroups SparklineGroups => null;

        public IComment Comment => null;

        public ICommentThreaded CommentThreaded => null;

        /// <summary>
        /// Index 0 yields this range. Any other index, including a negative one, yields null rather
        /// than throwing.
        /// </summary>
        IRange IAreas.this[int index]
        {
            get
            {
                if (index != 0)
                {
                    return null;
                }
                return this;
            }
        }

        public void Activate()
        {
        }

        /// <summary>
        /// Every Address overload returns null, so no address text is available through IRange; the
        /// debugger display builds its text separately.
        /// </summary>
        public string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle, bool external, CellReference relativeTo, bool skipWorkbook)
        {
            return null;
        }

        public string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle, bool external, string relativeTo)
        {
            return null;
        }

        public string Address(bool rowAbsolute = true, bool columnAbsolute = true, ReferenceStyle refStyle = ReferenceStyle.A1, bool external = false, IRange relativeTo = null)
        {
            return null;
        }

        public void ApplyNumberFormat(NumberFormat numFmt)
        {
        }

        /// <summary>
        /// Both ApplyStyle overloads return default, which is false, so callers see the style as
        /// not applied.
        /// </summary>
        public bool ApplyStyle(string styleName)
        {
            return default;
        }

        public bool ApplyStyle(BuiltInStyle style)
        {
            return default;
        }

        public void ApplyStyleFormat(ref StyleFormat styleFormat)
        {
        }

        /// <summary>
        /// Every AutoFilter overload returns false whatever the criteria.
        /// </summary>
        public bool AutoFilter(bool columnFilter = false, bool initColumns = true)
        {
            return default;
        }

        public bool AutoFilter(int columnIndex, Fill fillColor)
        {
            return default;
        }

        public bool AutoFilter(int columnIndex, Color color)
        {
            return default;
        }

        public bool AutoFilter(int columnIndex, DynamicFilterType dynamicType)
        {
            return default;
        }

        public bool AutoFilter(int columnIndex, CfIcon icon)
        {
            return default;
        }

        public bool AutoFilter(int columnIndex, object criteria1 = null, AutoFilterOperator filterOperator = AutoFilterOperator.And, object criteria2 = null)
        {
            return default;
        }

        public void AutoFit(bool includeCustomSize = true, bool includeHidden = true)
        {
        }

        public void Calculate()
        {
        }

        /// <summary>
        /// The editing operations below (Clear, Copy, Cut, Merge, Move, Group and similar) return
        /// false and change nothing.
        /// </summary>
        public bool Clear(ManipulationOptions options = ManipulationOptions.All)
        {
            return default;
        }

        public void ClearHyperlinks()
        {
        }

        public bool Copy(int toRow, int toColumn, ManipulationOptions options = ManipulationOptions.All)
        {
            return default;
        }

        public bool Copy(IRange destination, ManipulationOptions options = ManipulationOptions.All)
        {
            return default;
        }

        public bool Copy(string destination, ManipulationOptions options = ManipulationOptions.All)
        {
            return default;
        }

        public bool Copy(bool showUI = false, bool excludeHidden = false)
        {
            return default;
        }

        /// <summary>
        /// CreateTable returns default, which is null for the ITable interface.
        /// </summary>
        public ITable CreateTable(bool includeHeaders, string name = null, string tableStyle = null)
        {
            return default;
        }

        public bool DataTable(string rowInput, string columnInput)
        {
            return default;
        }

        public bool DataTable(CellReference rowInput, CellReference columnInput)
        {
            return default;
        }

        public bool DataTable(IRange rowInput, IRange columnInput)
        {
            return default;
        }

        public bool Cut(bool showUI = false)
        {
            return default;
        }

        /// <summary>
        /// Find, FindNext and FindPrevious return null, so a search never finds a match here.
        /// </summary>
        public IRange Find(object what, object after = null, FindLookIn lookIn = FindLookIn.Values, LookAt lookAt = LookAt.Part, SearchOrder searchOrder = SearchOrder.Rows, SearchDirection searchDirection = SearchDirection.Next, bool matchCase = false)
        {
            return default;
        }

        public IRange FindNext(object after = null)
        {
            return default;
        }

        public IRange FindPrevious(object before = null)
        {
            return default;
        }

        public bool GoalSeek(double goal, IRange changingCell, bool changeIfFound = false)
        {
            return default;
        }

        public bool GoalSeek(double goal, string changingCell, bool changeIfFound = false)
        {
            return default;
        }

        public bool GoalSeek(double goal, CellReference changingCell, bool changeIfFound = false)
        {
            return default;
        }

        public bool Group()
        {
            return default;
        }

        public bool Merge(bool across = false, bool vertical = true, bool replace = false)
        {
            return default;
        }

        public bool Move(int toRow, int toColumn, ManipulationOptions options = ManipulationOptions.All)
        {
            return default;
        }

        public bool Move(IRange destination = null, ManipulationOptions options = ManipulationOptions.All)
        {
            return default;
        }

        public bool Move(string destination = null, ManipulationOptions options = ManipulationOptions.All)
        {
            return default;
        }

        /// <summary>
        /// Offset, Range, Resize, End and SpecialCells return null instead of a derived range.
        /// </summary>
        public IRange Offset(int rowOffset = 0, int columnOffset = 0)
        {
            return default;
        }

        public IRange Range(string cell1, string cell2 = null)
        {
            return default;
        }

        public void Select()
        {
        }

        public bool Ungroup()
        {
            return default;
        }

        public void UnMerge()
        {
        }

        /// <summary>
        /// Insert, Delete, the fill methods and the border methods have empty bodies and leave the
        /// range as it is.
        /// </summary>
        public void Insert(InsertShiftDirection shift = InsertShiftDirection.Default, InsertFormatOrigin origin = InsertFormatOrigin.LeftOrAbove)
        {
        }

        public IComment AddComment(string text)
        {
            return null;
        }

        public IComment AddComment(RichText text)
        {
            return null;
        }

        public void ClearComments()
        {
        }

        public ICommentThreaded AddCommentThreaded(string text)
        {
            return null;
        }

        public void AutoFill(string destination, AutoFillType type)
        {
        }

        public void AutoFill(int row, int column, int row2, int column2, AutoFillType type)
        {
        }

        /// <summary>
        /// HasRichDataType returns false, not null, even though the type allows null.
        /// </summary>
        public bool? HasRichDataType => false;

        /// <summary>
        /// Top, Left, Width and Height each read as -1, so no on-screen position or size is
        /// available.
        /// </summary>
        public long Top => -1;

        public long Left => -1;

        public long Width => -1;

        public long Height => -1;

        public bool? UseStandardHeight { get => null; set { } }
        public bool? UseStandardWidth { get => null; set { } }

        public void ShowCard()
        {
        }

        public void Show()
        {
        }

        public IRange Next => null;

        public IRange Previous => null;

        public void FillDown()
        {
        }

        public void FillUp()
        {
        }

        public void FillLeft()
        {
        }

        public void FillRight()
        {
        }

        public void Dirty()
        {
        }

        public void BorderAround(BorderLineStyle borderLine, Color color)
        {
        }

        public void BorderAround(BorderLineStyle borderLine)
        {
        }

        public IRange Resize(int rowSize, int columnSize)
        {
            return default;
        }

        public ICharacters Characters(int start, int length)
        {
            return default;
        }

        public IRange SpecialCells(SpecialCellType type, SpecialCellsValue value)
        {
            return default;
        }

        public ICamera CreateCamera()
        {
            return default;
        }

        /// <summary>
        /// All three TextToColumns overloads return ActionResult&lt;object&gt;.Failed without
        /// reading their arguments.
        /// </summary>
        public ActionResult<object> TextToColumns(
            int row = -1, int column = -1,
            TextParsingType dataType = TextParsingType.Delimited,
            TextQualifier textQualifier = TextQualifier.None,
            bool consecutiveDelimiter = false, bool tab = false, bool semicolon = false, bool comma = false, bool space = false, bool other = false, char otherChar = '\0',
            Tuple<int, ColumnDataType>[] fieldInfo = null,
            char decimalSeparator = '\0', char thousandsSeparator = '\0',
            bool trailingMinusNumbers = false)
        {
            return ActionResult<object>.Failed;
        }

        public ActionResult<object> TextToColumns(
            IRange destination,
            TextParsingType dataType = TextParsingType.Delimited,
            TextQualifier textQualifier = TextQualifier.None,
            bool consecutiveDelimiter = false, bool tab = false, bool semicolon = false, bool comma = false, bool space = false, bool other = false, char otherChar = '\0',
            Tuple<int, ColumnDataType>[] fieldInfo = null,
            char decimalSeparator = '\0', char thousandsSeparator = '\0',
            bool trailingMinusNumbers = false)
        {
            return ActionResult<object>.Failed;
        }

        public ActionResult<object> TextToColumns(
            string destination,
            TextParsingType dataType = TextParsingType.Delimited,
            TextQualifier textQualifier = TextQualifier.None,
            bool consecutiveDelimiter = false, bool tab = false, bool semicolon = false, bool comma = false, bool space = false, bool other = false, char otherChar = '\0',
            Tuple<int, ColumnDataType>[] fieldInfo = null,
            char decimalSeparator = '\0', char thousandsSeparator = '\0',
            bool trailingMinusNumbers = false)
        {
            return ActionResult<object>.Failed;
        }

        /// <summary>
        /// RemoveDuplicates reports 0 rows removed.
        /// </summary>
        public int RemoveDuplicates(int[] columns = null, YesNoGuess header = YesNoGuess.No)
        {
            return default;
        }

        public IRange End(Direction direction, bool includeHidden)
        {
            return default;
        }

        public void Delete(DeleteShiftDirection shift = DeleteShiftDirection.Default)
        {
        }

        public void PasteSpecial(PasteType paste, PasteSpecialOperation operation, bool skipBlanks, bool transpose)
        {
        }

        /// <summary>
        /// Both InsertPictureInCell overloads return default, which is null for the reference type
        /// CellImage.
        /// </summary>
        public CellImage InsertPictureInCell(string imagePath)
        {
            return default;
        }

        public CellImage InsertPictureInCell(System.IO.Stream imageStream)
        {
            return default;
        }

        public void PastePictureInCell()
        {

        }

        /// <summary>
        /// Explicit IRange.Group overload for pivot grouping returns false whatever the periods or
        /// bounds.
        /// </summary>
        bool IRange.Group(double? start, double? end, double? by, PivotGroupPeriods[] periods)
        {
            return false;
        }

        /// <summary>
        /// Sort is the one member in this class that throws. Its parameters are never read, so any
        /// call raises NotSupportedException.
        /// </summary>
        public void Sort(
            string key1 = null,
            SortOrder order1 = SortOrder.Ascending,
            string key2 = null,
            SortType type = SortType.SortLabels,
            SortOrder order2 = SortOrder.Ascending,
            string key3 = null,
            SortOrder order3 = SortOrder.Ascending,
            YesNoGuess header = YesNoGuess.No,
            bool matchCase = false,
            SortMethod sortMethod = SortMethod.Stroke,
            SortDataOption dataOption1 = SortDataOption.Normal,
            SortDataOption dataOption2 = SortDataOption.Normal,
            SortDataOption dataOption3 = SortDataOption.Normal)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Tag is implemented explicitly; a value assigned to it is dropped and reads return null.
        /// </summary>
        object IRange.Tag { get => null; set { } }

        /// <summary>
        /// The pivot members return default, which is null for these interface types, so this range
        /// never reports a pivot field, item or cell.
        /// </summary>
        public IPivotField PivotField => default;

        public IPivotItem PivotItem => default;

        public IPivotCell PivotCell => default;
    }
}
