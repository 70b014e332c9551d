using System;
namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps an engine interior and shifts only the colour-index members to one-based; every other
    /// member is passed through unchanged.
    /// </summary>
    internal sealed class InteriorBase1 : IInterior
    {
        public InteriorBase1(IInterior interior)
        {
            _interior = interior;
        }

        private IInterior _interior;

        public Color Color { get => _interior.Color; set => _interior.Color = value; }

        public Color PatternColor { get => _interior.PatternColor; set => _interior.PatternColor = value; }

        public GrapeCity.Core.ThemeColors ThemeColor { get => _interior.ThemeColor; set => _interior.ThemeColor = value; }

        public GrapeCity.Core.ThemeColors PatternThemeColor { get => _interior.PatternThemeColor; set => _interior.PatternThemeColor = value; }

        /// <summary>
        /// The engine's colour index is zero-based, so one is added on read and taken off on write.
        /// Engine 0 is shown as 1, and writing 1 stores 0.
        /// </summary>
        public int ColorIndex { get => _interior.ColorIndex + 1; set => _interior.ColorIndex = value - 1; }

        /// <summary>
        /// Same one-based shift as ColorIndex.
        /// </summary>
        public int PatternColorIndex { get => _interior.PatternColorIndex + 1; set => _interior.PatternColorIndex = value - 1; }

        public PatternType Pattern { get => _interior.Pattern; set => _interior.Pattern = value; }

        public double TintAndShade { get => _interior.TintAndShade; set => _interior.TintAndShade = value; }

        /// <summary>
        /// A new gradient wrapper is made on each read, so two reads do not give the same instance.
        /// </summary>
        public IGradient Gradient => new GradientBase1(_interior.Gradient);

        public double PatternTintAndShade { get => _interior.PatternTintAndShade; set => _interior.PatternTintAndShade = value; }

        public void ApplyInterior(Fill fill) => _interior.ApplyInterior(fill);
    }

    /// <summary>
    /// Wraps an engine font; only ColorIndex is shifted.
    /// </summary>
    internal sealed class FontBase1 : IFont
    {
        public FontBase1(IFont font)
        {
            _font = font;
        }

        private IFont _font;

        public bool Bold { get => _font.Bold; set => _font.Bold = value; }

        public Color Color { get => _font.Color; set => _font.Color = value; }

        /// <summary>
        /// One-based shift: engine index 0 is read as 1, and writing 1 stores 0.
        /// </summary>
        public int ColorIndex { get => _font.ColorIndex + 1; set => _font.ColorIndex = value - 1; }

        public FontStyle FontStyle { get => _font.FontStyle; set => _font.FontStyle = value; }

        public bool Italic { get => _font.Italic; set => _font.Italic = value; }

        public string Name { get => _font.Name; set => _font.Name = value; }

        public double Size { get => _font.Size; set => _font.Size = value; }

        public double SizeInPixels { get => _font.SizeInPixels; set => _font.SizeInPixels = value; }

        public bool Strikethrough { get => _font.Strikethrough; set => _font.Strikethrough = value; }

        public bool Subscript { get => _font.Subscript; set => _font.Subscript = value; }

        public bool Superscript { get => _font.Superscript; set => _font.Superscript = value; }

        public UnderlineStyle Underline { get => _font.Underline; set => _font.Underline = value; }

        public ThemeFont ThemeFont { get => _font.ThemeFont; set => _font.ThemeFont = value; }

        public void ApplyFont(Font font) => _font.ApplyFont(font);
    }

    internal sealed class AreasBase1 : IAreas
    {
        public AreasBase1(IAreas areas)
        {
            _areas = areas;
        }

        private IAreas _areas;

        /// <summary>
        /// A one-based area number is shifted before the lookup, so area 1 is engine area 0; the
        /// result is wrapped so that its own indexes stay one-based.
        /// </summary>
        public IRange this[int index] => new RangeBase1(_areas[index - 1]);

        /// <summary>
        /// The count needs no shift; valid area numbers run from 1 to Count.
        /// </summary>
        public int Count => _areas.Count;
    }

    /// <summary>
    /// One-based view over a zero-based engine range. Each range it returns is wrapped again so
    /// that callers never see zero-based numbers, except for members that return the engine result
    /// unwrapped.
    /// </summary>
    internal sealed class RangeBase1 : IRange
    {
        public RangeBase1(IRange range)
        {
            _range = range;
        }

        private IRange _range;

        /// <summary>
        /// Gives the unwrapped zero-based engine range.
        /// </summary>
        public IRange OriginalRange { get => _range; }

        public IHyperlinks Hyperlinks
        {
            get
            {
                // This cast throws unless the wrapped range is the engine's Range type.
                var range = (Range)_range;
                return new HyperlinksImpl(range._worksheet, range.GetAccessibleRangeRef(), 1);
            }
        }

        object IRange.Tag
        {
            get => _range.Tag;
            set => _range.Tag = value;
        }

        public PageBreak PageBreak { get => _range.PageBreak; set => _range.PageBreak = value; }

        public sealed override string ToString() => _range.ToString();

        public ITable Table => _range.Table;

        /// <summary>
        /// Always returns null here and does not read the wrapped range.
        /// </summary>
        public GrapeCity.Spreadsheet.PivotTables.IPivotTable PivotTable => null;

        /// <summary>
        /// Reference strings have no numeric offset, so only the result is wrapped.
        /// </summary>
        public IRange this[string reference] => new RangeBase1(_range[reference]);

        /// <summary>
        /// A one-based linear cell number; item 1 is engine item 0.
        /// </summary>
        public IRange this[int index] => new RangeBase1(_range[index - 1]);

        /// <summary>
        /// (1,1) reaches the engine as (0,0).
        /// </summary>
        public IRange this[int row, int column] => new RangeBase1(_range[row - 1, column - 1]);

        /// <summary>
        /// The Reference fields go through the one-based indexer and are shifted down there, so a
        /// Reference given to this overload must already hold one-based numbers.
        /// </summary>
        public IRange this[Reference range] => this[range.Row, range.Column, range.Row2, range.Column2];

        /// <summary>
        /// The four-index indexer treats -1 in row or column as a whole-axis marker and passes it
        /// through unshifted; only row and column are tested, so row2 and column2 follow them. For
        /// example (2, 3, 5, 4) reaches the engine as (1, 2, 4, 3), while (-1, 3, 7, 4) reaches it
        /// as (-1, 2, -1, 3).
        /// </summary>
        public IRange this[int row, int column, int row2, int column2]
            => new RangeBase1(_range[
                row == -1 ? -1 : row - 1,
                column == -1 ? -1 : column - 1,
                row == -1 ? -1 : row2 - 1,
                column == -1 ? -1 : column2 - 1]);

        public bool Summary => _range.Summary;

        public IRange MergeArea => new RangeBase1(_range.MergeArea);

        public bool? HasFormula => _range.HasFormula;

        public bool? HasSpill => _range.HasSpill;

        public bool HasArray => _range.HasArray;

        public IRange EntireColumn => new RangeBase1(_range.EntireColumn);

        public IRange EntireRow => new RangeBase1(_range.EntireRow);

        public DisplayFormat DisplayFormat => _range.DisplayFormat;

        public IRange CurrentArray
        {
            get
            {
                var array = _range.CurrentArray;
                // A missing array stays null rather than becoming a wrapper around null.
                return array == null ? null : new RangeBase1(array);
            }
        }

        public IRange CurrentRegion => new RangeBase1(_range.CurrentRegion);

        public long Count => _range.Count;

        public IAreas Areas => new AreasBase1(_range.Areas);

        public IRange Cells => new RangeBase1(_range.Cells);

        public bool AllowEdit => _range.AllowEdit;

        /// <summary>
        /// Gets the <see cref="IWorksheet"/> in which this <see cref="IRange"/> is defined.
        /// </summary>
        public IWorksheet Worksheet => _range.Worksheet;

        /// <summary>
        /// Gets the 1-based index of the left-most column in the range reference.
        /// </summary>
        public int Column => _range.Column + 1;

        /// <summary>
        /// Gets the 1-based index of the top row in the range reference.
        /// </summary>
        public int Row => _range.Row + 1;

        /// <summary>
        /// Gets the 1-based index of the right-most column in the range reference.
        /// </summary>
        public int Column2 => _range.Column2 + 1;

        /// <summary>
        /// Gets the 1-based index of the bottom row in the range reference.
        /// </summary>
        public int Row2 => _range.Row2 + 1;

        /// <summary>
        /// Gets the number of columns in specified <see cref="IRange"/>.
        /// </summary>
        public int ColumnCount => _range.ColumnCount;

        /// <summary>
        /// Gets the number of rows in specified <see cref="IRange"/>.
        /// </summary>
        public int RowCount => _range.RowCount;

        public IRange Rows => new RangeBase1(_range.Rows);

        public IRange Columns => new RangeBase1(_range.Columns);

        public bool Hidden { get => _range.Hidden; set => _range.Hidden = value; }

        public int RowHeight { get => _range.RowHeight; set => _range.RowHeight = value; }

        public int ColumnWidth { get => _range.ColumnWidth; set => _range.ColumnWidth = value; }

        public MergePolicy MergePolicy { get => _range.MergePolicy; set => _range.MergePolicy = value; }

        public bool Resizable { get => _range.Resizable; set => _range.Resizable = value; }

        public bool MergeCells { get => _range.MergeCells; set => _range.MergeCells = value; }

        /// <summary>
        /// Gets or sets the formula in A1-style notation following US locale format for formula, e.g. for Range "D20:E21",
        /// <c>myRange.Formula = "=SUM(D2:D3)";</c> results in "=SUM(D2:D3)" inserted in D20 cell.
        /// SetValue(string) determines the data type of the text and handles any resulting operations appropriately.
        /// For example, Range("C1").SetValue("1.1E3") is handled as C1.Value2 = 1100.0.
        /// </summary>
        public string Formula { get => _range.Formula; set => _range.Formula = value; }

        public string FormulaR1C1 { get => _range.FormulaR1C1; set => _range.FormulaR1C1 = value; }

        public string Formula2R1C1 { get => _range.Formula2R1C1; set => _range.Formula2R1C1 = value; }

        public string FormulaArray { get => _range.FormulaArray; set => _range.FormulaArray = value; }

        /// <summary>
        /// Gets or sets the value.
        /// The value property returns the value displayed on screen in string format.
        /// If the Value and Formula are set at the same time, Formula wins, only writing to Formula.
        /// If Value and Formatted Value are set at the same time, then Formatted Value is ignored.
        /// Value and Value2 are basically the same.
        /// When the assignment includes a formula, Formula takes precedence over setting value.
        /// </summary>
        public object Value { get => _range.Value; set => _range.Value = value; }

        public object FormattedValue { get => _range.FormattedValue; set => _range.FormattedValue = value; }

        public string Text { get => _range.Text; set => _range.Text = value; }

        public IStyle Style { get => _range.Style; set => _range.Style = value; }

        public HorizontalAlignment HorizontalAlignment { get => _range.HorizontalAlignment; set => _range.HorizontalAlignment = value; }

        public int IndentLevel { get => _range.IndentLevel; set => _range.IndentLevel = value; }

        public void InsertIndent(int insertAmount) => _range.InsertIndent(insertAmount);

        public IInterior Interior => new InteriorBase1(_range.Interior);

        public IBorders Borders => _range.Borders;

        public IFont Font => new FontBase1(_range.Font);

        public bool Locked { get => _range.Locked; set => _range.Locked = value; }

        public string NumberFormat { get => _range.NumberFormat; set => _range.NumberFormat = value; }

        public ICellType CellType { get => _range.CellType; set => _range.CellType = value; }

        public int Orientation { get => _range.Orientation; set => _range.Orientation = value; }

        public bool ShrinkToFit { get => _range.ShrinkToFit; set => _range.ShrinkToFit = value; }

        public VerticalAlignment VerticalAlignment { get => _range.VerticalAlignment; set => _range.VerticalAlignment = value; }

        public bool WrapText { get => _range.WrapText; set => _range.WrapText = value; }

        public IFormatConditions FormatConditions => new FormatConditionsBase1(_range.FormatConditions);

        public IValidation Validation => _range.Validation;

        public bool? ShowDetail { get => _range.ShowDetail; set => _range.ShowDetail = value; }

        public int OutlineLevel { get => _range.OutlineLevel; set => _range.OutlineLevel = value; }

        public IRange Dependents => new RangeBase1(_range.Dependents);

        public IRange DirectDependents => new RangeBase1(_range.DirectDependents);

        /// <summary>
        /// Each dependent range is wrapped separately; an empty engine result gives an empty array.
        /// </summary>
        public IRange[] GetFullDependents()
        {
            var deps = _range.GetFullDependents();
            int length = deps.Length;
            var list = new RangeBase1[length];
            for (int i = 0; i < length; i++)
            {
                list[i] = new RangeBase1(deps[i]);
            }

            return list;
        }

        public IRange Precedents => new RangeBase1(_range.Precedents);

        public IRange DirectPrecedents => new RangeBase1(_range.DirectPrecedents);

        /// <summary>
        /// Wraps each precedent in the same way as GetFullDependents.
        /// </summary>
        public IRange[] GetFullPrecedents(bool excludeUnlinkedWorksheet = true)
        {
            var prec = _range.GetFullPrecedents(excludeUnlinkedWorksheet);
            int length = prec.Length;
            var list = new RangeBase1[length];
            for (int i = 0; i < length; i++)
            {
                list[i] = new RangeBase1(prec[i]);
            }

            return list;
        }

        IWorksheet IRange.Worksheet => _range.Worksheet;

        public string Formula2 { get => _range.Formula2; set => _range.Formula2 = value; }

        public ISparklineGroups SparklineGroups => new Base1Index.SparklineGroupsImpl1(_range.SparklineGroups);

        public IComment Comment
        {
            get
            {
                var comment = _range.Comment;
                // The getter gives null when the cell has no comment, and never a wrapper around
                // null.
                return comment == null ? null : new CommentBase1(comment);
            }
        }

        public ICommentThreaded CommentThreaded
        {
            get
            {
                var comment = _range.CommentThreaded;
                // Null passes through as in Comment.
                return comment == null ? null : new CommentThreadedBase1(comment);
            }
        }
        public bool? HasRichDataType => _range.HasRichDataType;

        /// <summary>
        /// The result is wrapped, so its Row and Column are one-based.
        /// </summary>
        public IRange Resize(int rowSize, int columnSize) => new RangeBase1(_range.Resize(rowSize, columnSize));

        public long Top => _range.Top;

        public long Left => _range.Left;

        public long Width => _range.Width;

        public long Height => _range.Height;

        public bool? UseStandardWidth { get => _range.UseStandardWidth; set => _range.UseStandardWidth = value; }

        public bool? UseStandardHeight { get => _range.UseStandardHeight; set => _range.UseStandardHeight = value; }

        public void ShowCard() => _range.ShowCard();

        public void Show() => _range.Show();

        public IRange Next
        {
            get
            {
                var next = _range.Next;
                // Null at the end of the sequence is passed through.
                return next == null ? null : new RangeBase1(next);
            }
        }

        public IRange Previous
        {
            get
            {
                var previous = _range.Previous;
                // Null at the start of the sequence is passed through.
                return previous == null ? null : new RangeBase1(previous);
            }
        }

        public GrapeCity.Spreadsheet.PivotTables.IPivotField PivotField => _range.PivotField;

        public GrapeCity.Spreadsheet.PivotTables.IPivotItem PivotItem => _range.PivotItem;

        public API.PivotTables.IPivotCell PivotCell => _range.PivotCell;

        /// <summary>
        /// Fills a range by copying the data to the adjoining cells down. You can choose to add cell formatting in addition to the data when the source range is an Array.
        /// </summary>
        public void FillDown() => _range.FillDown();

        /// <summary>
        /// Fills a range by copying the data to the adjoining cells up. You can choose to add cell formatting in addition to the data when the source range is an Array.
        /// </summary>
        public void FillUp() => _range.FillUp();

        /// <summary>
        /// Fills a range by copying the data to the adjoining cells to the left. You can choose to add cell formatting in addition to the data when the source range is an Array.
        /// </summary>
        public void FillLeft() => _range.FillLeft();

        /// <summary>
        /// Fills a range by copying the data to the adjoining cells to the right. You can choose to add cell formatting in addition to the data when the source range is an Array.
        /// </summary>
        public void FillRight() => _range.FillRight();

        /// <summary>
        /// Sets the saved dirty state of a range. If the range is already in the dirty state, this method will not be effective.
        /// </summary>
        public void Dirty() => _range.Dirty();

        /// <summary>
        /// Add cell border style, such as Range("A1":"B8").BorderAround(BorderLineStyle.Thick).
        /// </summary>
        /// <param name="borderLine">Border line style.</param>
        /// <param name="color">Border color.</param>
        public void BorderAround(BorderLineStyle borderLine, Color color) => _range.BorderAround(borderLine, color);

        /// <summary>
        /// Sets the border style for all Range of cells and will not change the color of the border. For example, Range("A1":"B8").BorderAround(CellBorderLine.Thick).
        /// </summary>
        /// <param name="borderLine">Border line style.</param>
        public void BorderAround(BorderLineStyle borderLine) => _range.BorderAround(borderLine);

        /// <summary>
        /// Represents a specific character or range of characters in a rich text string.
        /// </summary>
        /// <param name="start">The index of where the starting point of the characters to retrieve is.</param>
        /// <param name="length">The length of the characters to retrieve.</param>
        /// <returns></returns>
        public ICharacters Characters(int start, int length)
            => new CharactersImpl(_range, start - 1, length, false);

        /// <summary>
        /// Rebuilds a zero-based engine Range from a one-based IRange by reading its one-based
        /// Row/Column/Row2/Column2 and taking one from each. A RangeBase1 over engine cell (0,0)
        /// reports Row 1 and is rebuilt as (0,0). A null range gives null, so optional range
        /// arguments stay optional.
        /// </summary>
        internal static IRange Base1To0(IRange range)
        {
            // The worksheet cast throws if the range's Worksheet is not the engine's Worksheet
            // type.
            return range == null ? null : new Range(
                (Worksheet)range.Worksheet,
                range.Row - 1, range.Column - 1, range.Row2 - 1, range.Column2 - 1, true);
        }

        /// <summary>
        /// Shifts each one-based index down by one into a new array and leaves the caller's array
        /// unchanged. {1, 3} becomes {0, 2}; an empty array gives an empty array and null gives
        /// null, so "all columns" still reaches the engine.
        /// </summary>
        internal static int[] Base1To0(int[] indexes)
        {
            if (indexes != null)
            {
                int length = indexes.Length;
                int[] result = new int[length];
                for (int i = 0; i < length; i++)
                {
                    result[i] = indexes[i] - 1;
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// Activate the <see cref="IRange"/>, usually used together with Worksheet.Select()
        /// </summary>
        public void Activate() => _range.Activate();

        /// <summary>
        /// Returns the address of the range.
        /// </summary>
        /// <param name="rowAbsolute">True means to convert the row reference as an absolute reference.</param>
        /// <param name="columnAbsolute">True means to convert the column reference as an absolute reference.</param>
        /// <param name="refStyle">Type of reference value: <see cref="ReferenceStyle"/>.</param>
        /// <param name="external">If true, returns an external reference.</param>
        /// <param name="relativeTo">Specific reference to calculate relative reference.</param>
        /// <param name="skipWorkbook">If true, workbook name will not be included in the output string.</param>
        /// <returns>Returns the address of the range.</returns>
        public string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle, bool external, CellReference relativeTo, bool skipWorkbook)
            => _range.Address(rowAbsolute, columnAbsolute, refStyle, external, relativeTo, skipWorkbook);

        /// <summary>
        /// Returns the address of the range.
        /// </summary>
        /// <param name="rowAbsolute">True means to convert the row reference as an absolute reference.</param>
        /// <param name="columnAbsolute">True means to convert the column reference as an absolute reference.</param>
        /// <param name="refStyle">Type of reference value: <see cref="ReferenceStyle"/>.</param>
        /// <param name="external">If true, returns an external reference.</param>
        /// <param name="relativeTo">Specific reference to calculate relative reference.</param>
        /// <returns>Returns the address of the range.</returns>
        public string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle, bool external, string relativeTo)
            => _range.Address(rowAbsolute, columnAbsolute, refStyle, external, relativeTo);

        /// <summary>
        /// Returns the address of the range.
        /// </summary>
        /// <param name="rowAbsolute">True means to convert the row reference as an absolute reference.</param>
        /// <param name="columnAbsolute">True means to convert the column reference as an absolute reference.</param>
        /// <param name="refStyle">Type of reference value: <see cref="ReferenceStyle"/>.</param>
        /// <param name="external">If true, returns an external reference.</param>
        /// <param name="relativeTo">The specified cell address is used to calculate the relative reference.</param>
        /// <returns>Returns the address of the range.</returns>
        public string Address(
            bool rowAbsolute = true,
            bool columnAbsolute = true,
            ReferenceStyle refStyle = ReferenceStyle.A1,
            bool external = false,
            IRange relativeTo = null)
            => _range.Address(rowAbsolute, columnAbsolute, refStyle, external, Base1To0(relativeTo));

        /// <summary>
        /// Apply the specific number format to the cells of the specified <see cref="IRange"/>.
        /// </summary>
        /// <param name="numFmt">The number format.</param>
        public void ApplyNumberFormat(NumberFormat numFmt) => _range.ApplyNumberFormat(numFmt);

        /// <summary>
        /// Applies the specific style format to the cells of the specified <see cref="IRange"/>.
        /// </summary>
        /// <param name="styleFormat">The style format.</param>
        public void ApplyStyleFormat(ref StyleFormat styleFormat) => _range.ApplyStyleFormat(ref styleFormat);

        /// <summary>
        /// Applies the specific style to the cells of the specified <see cref="IRange"/>.
        /// </summary>
        /// <param name="styleName">The custom style name.</param>
        /// <returns>Returns whether the style conversion was successful.</returns>
        public bool ApplyStyle(string styleName) => _range.ApplyStyle(styleName);

        /// <summary>
        /// Applies the specific style to the cells of the specified <see cref="IRange"/>.
        /// </summary>
        /// <param name="style">A built-in style.</param>
        /// <returns>Returns whether the style conversion was successful.</returns>
        public bool ApplyStyle(BuiltInStyle style) => _range.ApplyStyle(style);

        /// <summary>
        /// Filters or copies a list based on criteria you specify.
        /// </summary>
        /// <param name="columnFilter">Specifies if the range is a row (false) or column(true) of criteria within the worksheet.</param>
        /// <param name="initColumns">If true, initialize the column filter.</param>
        /// <returns>Returns whether auto-filtering was successfully enabled based on the filters you specify.</returns>
        public bool AutoFilter(bool columnFilter, bool initColumns = true)
        {
            return _range.AutoFilter(columnFilter, initColumns);
        }

        /// <summary>
        /// Filters or copies a list based on criteria you specify.
        /// </summary>
        /// <param name="columnIndex">The 1-based index of the field to filter in the specified list or range.</param>
        /// <param name="fillColor">The fill color criteria.</param>
        /// <returns>
        /// The return value indicates whether autofiltering was successfully enabled based on the
        /// filters you specify in this method call.
        /// It is true if autofiltering was successful, false if it was not.
        /// </returns>
        public bool AutoFilter(int columnIndex, Fill fillColor)
        {
            // The field number counts within the list, so field 1 is engine field 0.
            return _range.AutoFilter(columnIndex - 1, fillColor);
        }

        /// <summary>
        /// Filters or copies a list based on criteria you specify.
        /// </summary>
        /// <param name="columnIndex">The 1-based index of the field to filter in the specified list or range.</param>
        /// <param name="color">The cell or font color to filter upon.</param>
        /// <returns>
        /// The return value indicates whether autofiltering was successfully enabled based on the
        /// filters you specify in this method call.
        /// It is true if autofiltering was successful, false if it was not.
        /// </returns>
        public bool AutoFilter(int columnIndex, Color color)
        {
            return _range.AutoFilter(columnIndex - 1, color);
        }

        /// <summary>
        /// Filters or copies a list based on criteria you specify.
        /// </summary>
        /// <param name="columnIndex">The 1-based index of the field to filter in the specified list or range.</param>
        /// <param name="dynamicType">The dynamic type criteria.</param>
        /// <returns>
        /// The return value indicates whether autofiltering was successfully enabled based on the
        /// filters you specify in this method call.
        /// It is true if autofiltering was successful, false if it was not.
        /// </returns>
        public bool AutoFilter(int columnIndex, DynamicFilterType dynamicType)
        {
            return _range.AutoFilter(columnIndex - 1, dynamicType);
        }

        /// <summary>
        /// Filters or copies a list based on criteria you specify. Criteria can include wildcard characters.
        /// </summary>
        /// <param name="columnIndex">The 1-based index of the field to filter in the specified list or range.</param>
        /// <param name="icon">The icon criteria.</param>
        /// <returns>
        /// The return value indicates whether autofiltering was successfully enabled based on the
        /// filters you specify in this method call.
        /// It is true if autofiltering was successful, false if it was not.
        /// </returns>
        public bool AutoFilter(int columnIndex, CfIcon icon)
        {
            return _range.AutoFilter(columnIndex - 1, icon);
        }

        /// <summary>
        /// Filters or copies a list based on criteria you specify. Criteria can include wildcard characters.
        /// </summary>
        /// <param name="columnIndex">The 1-based index of the field to filter in the specified list or range.</param>
        /// <param name="criteria1">
        /// The first criteria.
        /// Used with criteria2 and operator to construct compound criteria.
        /// Can be a string, number, or a string array.
        /// Can include wildcard characters.
        /// If this argument is omitted, the filter pertains to all values in the column.</param>
        /// <param name="filterOperator">Used with criteria1 and criteria2 to construct compound criteria.</param>
        /// <param name="criteria2">
        /// The second criteria.
        /// Used with criteria1 and operator to construct compound criteria.
        /// Can be a string, number, or a string array.
        /// Can include wildcard characters, unless you are using a filter in conjunction with autofilter dropdown menus.
        /// </param>
        /// <returns>
        /// The return value indicates whether autofiltering was successfully enabled based on the
        /// filters you specify in this method call.
        /// It is true if autofiltering was successful, false if it was not.
        /// </returns>
        public bool AutoFilter(int columnIndex, object criteria1 = null, AutoFilterOperator filterOperator = AutoFilterOperator.And, object criteria2 = null)
        {
            return _range.AutoFilter(columnIndex - 1, criteria1, filterOperator, criteria2);
        }

        /// <summary>
        /// Automatically adjusts the column width or row height based on how the column and row contents change.
        /// </summary>
        /// <param name="includeCustomSize">Whether to include the specified custom value.</param>
        /// <param name="includeHidden">This parameter is not implemented.</param>
        public void AutoFit(bool includeCustomSize, bool includeHidden) => _range.AutoFit(includeCustomSize, includeHidden);

        /// <summary>
        /// Calculates the cells in the specified area.
        /// </summary>
        public void Calculate() => _range.Calculate();

        /// <summary>
        /// Clear cell formatting, styles, formulas, comments, etc.
        /// </summary>
        /// <param name="options">Clear cell range operation options.</param>
        /// <returns>Return whether the clear operation are successful.</returns>
        public bool Clear(ManipulationOptions options = ManipulationOptions.All) => _range.Clear(options);

        /// <summary>
        /// Copies a range of cells.
        /// </summary>
        /// <param name="toRow">The 1-based row index of a single cell at the top-left corner of the destination range where you want to copy the source range.</param>
        /// <param name="toColumn">The 1-based column index of a single cell at the top-left corner of the destination range where you want to copy the source range.</param>
        /// <param name="options">Options for copying.</param>
        /// <returns>True if copying is successful; false if copying fails.</returns>
        public bool Copy(int toRow, int toColumn, ManipulationOptions options = ManipulationOptions.All)
            => _range.Copy(toRow - 1, toColumn - 1, options);

        /// <summary>
        /// Copies a range of cells.
        /// </summary>
        /// <param name="destination">The destination range where the source range is to be copied.</param>
        /// <param name="options">Options for copying.</param>
        /// <returns>True if copying is successful; false if copying fails.</returns>
        public bool Copy(IRange destination, ManipulationOptions options = ManipulationOptions.All)
            => _range.Copy(Base1To0(destination), options);

        /// <summary>
        /// Copies an Range to the Clipboard.
        /// </summary>
        /// <param name="showUI">If true, specifies to show the copy dialog.</param>
        /// <param name="excludeHidden">If true, excludes the hidden columns from Copying.</param>
        /// <returns>True if copying is successful; false if copying fails.</returns>
        public bool Copy(bool showUI = false, bool excludeHidden = false) => _range.Copy(showUI, excludeHidden);

        /// <summary>
        /// Cuts a range of cells and moves the cut data to the destination.
        /// </summary>
        /// <param name="showUI">If true, specifies to show the cut dialog.</param>
        /// <returns>True if copying is successful; false if copying fails.</returns>
        public bool Cut(bool showUI = false) => _range.Cut(showUI);

        /// <summary>
        /// Copies a range of cells to the specified destination.
        /// </summary>
        /// <param name="destination">Copy to where, e.g. "A1", or "Sheet2!B2:B3".</param>
        /// <param name="options">Options for copying.</param>
        /// <returns>True if copying is successful; false if copying fails.</returns>
        public bool Copy(string destination = null, ManipulationOptions options = ManipulationOptions.All)
            => _range.Copy(destination, options);

        /// <summary>
        /// Converts a range into a table so that operations such as filtering, totaling, or formatting the range can be done separately from the data outside the table.
        /// A table name must be unique within a workbook. The name must begin with a letter or underscore (_).
        /// The rest of the characters in the name can be letters, numbers, and underscore characters.
        /// Spaces aren't valid as part of the name.
        /// If the name isn't valid, an exception will be thrown.
        /// </summary>
        /// <param name="includeHeaders">Indicates whether the range has headers. If true, headers will not be created.</param>
        /// <param name="name">The name of the table.</param>
        /// <param name="tableStyle">The style to use for the table. Case In-sensitive. For example, "TableStyleLight1" or "TableStyleMedium2" or "TableStyleDark1".</param>
        /// <returns>The instance of <see cref="ITable"/> created.</returns>
        public ITable CreateTable(bool includeHeaders, string name = null, string tableStyle = null)
            => _range.CreateTable(includeHeaders, name, tableStyle);

        /// <summary>
        /// Creates data table with relative specified reference addresses by A1 style.
        /// </summary>
        /// <param name="rowInput">Data table row specified reference address.</param>
        /// <param name="columnInput">Data table column specified reference address.</param>
        /// <returns>Returns true if the data is multiplied out successfully, otherwise false.</returns>
        public bool DataTable(string rowInput, string columnInput)
        {
            return _range.DataTable(rowInput, columnInput);
        }

        /// <summary>
        /// Creates data table with specified reference addresses.
        /// </summary>
        /// <param name="rowInput">Data table row specified reference address.</param>
        /// <param name="columnInput">Data table column specified reference address.</param>
        /// <returns>Returns true if the data is multiplied out successfully, otherwise false.</returns>
        public bool DataTable(CellReference rowInput, CellReference columnInput)
        {
            return _range.DataTable(rowInput, columnInput);
        }

        /// <summary>
        /// Creates data table with specified reference addresses.
        /// </summary>
        /// <param name="rowInput">Data table row specified reference address.</param>
        /// <param name="columnInput">Data table column specified reference address.</param>
        /// <returns>Returns true if the data is multiplied out successfully, otherwise false.</returns>
        public bool DataTable(IRange rowInput, IRange columnInput)
        {
            return _range.DataTable(Base1To0(rowInput), Base1To0(columnInput));
        }

        /// <summary>
        /// The changing cell is rebuilt as zero-based; the string and CellReference overloads pass
        /// it unchanged.
        /// </summary>
        public bool GoalSeek(double goal, IRange changingCell, bool changeIfFound = false)
        {
            return _range.GoalSeek(goal, Base1To0(changingCell), changeIfFound);
        }

        public bool GoalSeek(double goal, string changingCell, bool changeIfFound = false)
        {
            return _range.GoalSeek(goal, changingCell, changeIfFound);
        }

        public bool GoalSeek(double goal, CellReference changingCell, bool changeIfFound = false)
        {
            return _range.GoalSeek(goal, changingCell, changeIfFound);
        }

        /// <summary>
        /// Creates a group that includes the specified cells when the range is row or column range.
        /// Refers to the group created by the Group command on Excel's Data tab.
        /// Adds a plus or minus button on the left or top of worksheet.
        /// If you click the button, you can hide or expand the content to group.
        /// </summary>
        /// <returns>True if group is successful; false if group fails.</returns>
        public bool Group() => _range.Group();

        /// <summary>
        /// Combines the specified Range of cells into a single cell. 
        /// The merged cell is based on the upper left cell in the original specified Range.
        /// The content of the other cells in the specified range is discarded.
        /// </summary>
        /// <param name="across">Only merges the cells across The specified range. Only effective when the vertical parameter is true.</param>
        /// <param name="vertical">If true, merges the specified cells in each row of Range into a single cell in that row.</param>
        /// <param name="replace">If true, keeps the contents in the upper-left cell of the range to be merged as the content of the following merged cell.
        /// Otherwise content in the upper-left cell is cleared.</param>
        /// <returns>True if merge is successful; false if merge fails.</returns>
        public bool Merge(bool across = false, bool vertical = true, bool replace = false)
            => _range.Merge(across, vertical, replace);

        /// <summary>
        /// Moves a range of cells.
        /// </summary>
        /// <param name="toRow">The 1-based row index of a single cell at the top-left corner of the destination range where you want to move the source range.</param>
        /// <param name="toColumn">The 1-based column index of a single cell at the top-left corner of the destination range where you want to move the source range.</param>
        /// <param name="options">Options for moving.</param>
        /// <returns>True if moving is successful; false if moving fails.</returns>
        public bool Move(int toRow, int toColumn, ManipulationOptions options = ManipulationOptions.All)
            => _range.Move(toRow - 1, toColumn - 1, options);

        /// <summary>
        /// Moves a range of cells.
        /// </summary>
        /// <param name="destination">The destination range where the source range is to be moved.</param>
        /// <param name="options">Options for moving.</param>
        /// <returns>True if moving is successful; false if moving fails.</returns>
        public bool Move(IRange destination = null, ManipulationOptions options = ManipulationOptions.All)
            => _range.Move(Base1To0(destination), options);

        /// <summary>
        /// Moves a range of cells to the specified destination.
        /// </summary>
        /// <param name="destination">Move to where, e.g. "A1", or "Sheet2!B2:B3".</param>
        /// <param name="options">Options for moving.</param>
        /// <returns>True if moving is successful; false if moving fails.</returns>
        public bool Move(string destination = null, ManipulationOptions options = ManipulationOptions.All)
            => _range.Move(destination, options);

        /// <summary>
        /// Returns a relative range of the specified offset cell
        /// </summary>
        /// <param name="rowOffset">Row Offset</param>
        /// <param name="columnOffset">Column Offset</param>
        /// <returns>Returns a relative range of the specified offset cell</returns>
        public IRange Offset(int rowOffset = 0, int columnOffset = 0) => new RangeBase1(_range.Offset(rowOffset, columnOffset));

        /// <summary>
        /// Returns a new single-cell or multiple-cell range, expressed in the format A1.
        /// </summary>
        /// <param name="cell1">The first cell to include in the range.</param>
        /// <param name="cell2">A second cell that defines the end of the range (the rectangular intersection of the first and last cell in the range).</param>
        /// <returns>Returns the range of cells.</returns>
        public IRange Range(string cell1, string cell2 = null) => new RangeBase1(_range.Range(cell1, cell2));

        /// <summary>
        /// Selects a specified cell or range of cells in the spreadsheet.
        /// </summary>
        public void Select() => _range.Select();

        /// <summary>
        /// Cancels the group on the specified range when the range is row or column range
        /// </summary>
        /// <returns>True if ungrouping is successful, false otherwise.</returns>
        public bool Ungroup() => _range.Ungroup();

        /// <summary>
        /// Separate a range that has been merged into a single cell into some uncombined range.
        /// </summary>
        public void UnMerge() => _range.UnMerge();

        /// <summary>
        /// Searching function.
        /// </summary>
        /// <param name="what">It can be number, string, TimeSpan, DateTime, UnitValue, or all other types which could be used as cell value.</param>
        /// <param name="after">The search result starts from leftToRight cell of this specified cell.</param>
        /// <param name="lookIn">Search scope: formulas, values, comments.</param>
        /// <param name="lookAt">LookAt search. Complete cell value.</param>
        /// <param name="searchOrder">Searching order.</param>
        /// <param name="searchDirection">Searching direction.</param>
        /// <param name="matchCase">true if search is case-sensitive.</param>
        /// <returns>Returns the found cell; if not found, Returns null.</returns>
        public IRange Find(object what, object after = null, FindLookIn lookIn = FindLookIn.Values,
            LookAt lookAt = LookAt.Part, SearchOrder searchOrder = SearchOrder.Rows,
            SearchDirection searchDirection = SearchDirection.Next, bool matchCase = false)
        {
            var found = _range.Find(what, after is RangeBase1 range ? range._range : after, lookIn, lookAt, searchOrder, searchDirection, matchCase);
            return found == null ? null : new RangeBase1(found);
        }

        /// <summary>
        /// A wrapped after argument is unwrapped, and the result is wrapped.
        /// </summary>
        public IRange FindNext(object? after = null)
        {
            var found = _range.FindNext(after is RangeBase1 range ? range._range : after);
            return found == null ? null : new RangeBase1(found);
        }

        public IRange FindPrevious(object? before = null)
        {
            var found = _range.FindPrevious(before is RangeBase1 range ? range._range : before);
            return found == null ? null : new RangeBase1(found);
        }

        /// <summary>
        /// Removes all hyperlink objects within the specified range.
        /// </summary>
        public void ClearHyperlinks() => _range.ClearHyperlinks();

        /// <summary>
        /// Inserts a range of cells into the worksheet or macro sheet, and shifts other cells away to make space.
        /// </summary>
        /// <param name="shift">Specifies which direction to shift the cells.</param>
        /// <param name="origin">Specifies cell origin The formatting of the inserted cells.</param>
        public void Insert(InsertShiftDirection shift = InsertShiftDirection.ShiftToRight, InsertFormatOrigin origin = InsertFormatOrigin.LeftOrAbove)
            => _range.Insert(shift, origin);

        /// <summary>
        /// Adds comment to specific cell range.
        /// </summary>
        /// <param name="text">The comment text.</param>
        /// <returns>The added comment.</returns>
        public IComment AddComment(string text)
        {
            var comment = _range.AddComment(text);
            return comment == null ? null : new CommentBase1(comment);
        }

        /// <summary>
        /// Adds comment to specific cell range.
        /// </summary>
        /// <param name="text">The comment text.</param>
        /// <returns>The added comment.</returns>
        public IComment AddComment(RichText text)
        {
            var comment = _range.AddComment(text);
            return comment == null ? null : new CommentBase1(comment);
        }

        /// <summary>
        /// Adds threaded comment to specific cell range.
        /// </summary>
        /// <param name="text">The comment text.</param>
        /// <returns>The added threaded comment.</returns>
        public ICommentThreaded AddCommentThreaded(string text)
        {
            var comment = _range.AddCommentThreaded(text);
            return comment == null ? null : new CommentThreadedBase1(comment);
        }

        /// <summary>
        /// Fills the specified destination range based on this range.
        /// </summary>
        /// <param name="destination">The range to be filled.Formatted as "A1" or "Sheet2!$A$1:$A$2" or "B2:B7".</param>
        /// <param name="type">Method for filling.</param>
        public void AutoFill(string destination, AutoFillType type)
            => _range.AutoFill(destination, type);

        /// <summary>
        /// Fills the specified destination range based on this range.
        /// </summary>
        /// <param name="row">The starting row of range to be filled.</param>
        /// <param name="column">The starting column of range to be filled.</param>
        /// <param name="row2">The ending row of the range to be filled.</param>
        /// <param name="column2">The ending column of the range to be filled.</param>
        /// <param name="type">Filling method.</param>
        public void AutoFill(int row, int column, int row2, int column2, AutoFillType type)
            => _range.AutoFill(row - 1, column - 1, row2 - 1, column2 - 1, type);

        /// <summary>
        /// Returned unwrapped.
        /// </summary>
        public IRange SpecialCells(SpecialCellType type, SpecialCellsValue value)
            => _range.SpecialCells(type, value);

        public GrapeCity.Spreadsheet.Drawing.ICamera CreateCamera() => _range.CreateCamera();

        /// <summary>
        /// Splits text in one cell into multiple cells.
        /// </summary>
        /// <param name="row">The 1-based row index of the destination when converting. -1 indicate conversion fail.</param>
        /// <param name="column">The 1-based column index of the destination when converting. -1 indicate conversion fail.</param>
        /// <param name="dataType">Specifies whether the Range is delimited or of fixed width. The default is delimited.</param>
        /// <param name="textQualifier">Specifies the text qualifier convention for the specified Range. This is the equivalent of the text delimiter used in Excel for text to columns.</param>
        /// <param name="consecutiveDelimiter">Use consecutive delimiters rather than one delimiter. If an exclamation mark is passed, then guess at the value.</param>
        /// <param name="tab">If the data is delimited, this specifies the tab character as a semicolon-delimiter.</param>
        /// <param name="semicolon">If the data is delimited, this specifies the semicolon character as a semicolon-delimiter.</param>
        /// <param name="comma">If the data is delimited, this specifies the comma character as a comma-delimiter.</param>
        /// <param name="space">If the data is delimited, this specifies the space character as a semicolon-delimiter.</param>
        /// <param name="other">Specifies whether the dataTypeOtherDelimChar argument is used as the semicolon.</param>
        /// <param name="otherChar">Specifies text as the other semicolon character. Set other to true to use othereChar.</param>
        /// <param name="fieldInfo">The column data type and location If the dataType parameter is xlFixedWidth.</param>
        /// <param name="decimalSeparator">The decimal separator.</param>
        /// <param name="thousandsSeparator">The thousands seperator.</param>
        /// <param name="trailingMinusNumbers">The text with a minus sign at the right end of the string is of the numeric type.</param>
        /// <returns>null if no converting,otherwise an array list is returned, which contains the left,
        /// top, width and height of the converted range.</returns>
        public ActionResult<object> TextToColumns(int row = -1, int column = -1, TextParsingType dataType = TextParsingType.Delimited,
                TextQualifier textQualifier = TextQualifier.None, bool consecutiveDelimiter = false,
                bool tab = false, bool semicolon = false, bool comma = false, bool space = false,
                bool other = false, char otherChar = '\0', Tuple<int, ColumnDataType>[] fieldInfo = null,
                char decimalSeparator = '\0', char thousandsSeparator = '\0', bool trailingMinusNumbers = false)
            => _range.TextToColumns(row <= 0 ? -1 : row - 1, column <= 0 ? -1 : column - 1,
                                    dataType, textQualifier, consecutiveDelimiter, tab, semicolon, comma,
                                    space, other, otherChar, fieldInfo, decimalSeparator, thousandsSeparator,
                                    trailingMinusNumbers);

        /// <summary>
        /// Converts the text of the range to a column in Excel. See convert-text-to-columns-wizard.
        /// </summary>
        /// <param name="destination">The starting point for the converted text.</param>
        /// <param name="dataType">Specifies whether the Range is delimited or of fixed width. The default is delimited.</param>
        /// <param name="textQualifier">Specifies the text qualifier convention for the specified Range. This is the equivalent of the text delimiter used in Excel for text to columns.</param>
        /// <param name="consecutiveDelimiter">Use consecutive delimiters rather than one delimiter. If an exclamation mark is passed, then guess at the value.</param>
        /// <param name="tab">If the data is delimited, this specifies the tab character as a semicolon-delimiter.</param>
        /// <param name="semicolon">If the data is delimited, this specifies the semicolon character as a semicolon-delimiter.</param>
        /// <param name="comma">If the data is delimited, this specifies the comma character as a comma-delimiter.</param>
        /// <param name="space">If the data is delimited, this specifies the space character as a semicolon-delimiter.</param>
        /// <param name="other">Specifies whether the dataTypeOtherDelimChar argument is used as the semicolon.</param>
        /// <param name="otherChar">Specifies text as the other semicolon character. Set other to true to use othereChar.</param>
        /// <param name="fieldInfo">The column data type and location If the dataType parameter is xlFixedWidth.</param>
        /// <param name="decimalSeparator">The decimal separator.</param>
        /// <param name="thousandsSeparator">The thousands seperator.</param>
        /// <param name="trailingMinusNumbers">The text with a minus sign at the right end of the string is of the numeric type.</param>
        /// <returns>null if no converting, otherwise an array list is returned, which contains the left, top, width and height of the converted range.</returns>
        public ActionResult<object> TextToColumns(IRange destination, TextParsingType dataType = TextParsingType.Delimited,
                TextQualifier textQualifier = TextQualifier.None, bool consecutiveDelimiter = false,
                bool tab = false, bool semicolon = false, bool comma = false, bool space = false,
                bool other = false, char otherChar = '\0', Tuple<int, ColumnDataType>[] fieldInfo = null,
                char decimalSeparator = '\0', char thousandsSeparator = '\0', bool trailingMinusNumbers = false)
            => _range.TextToColumns(Base1To0(destination), dataType, textQualifier, consecutiveDelimiter,
                                    tab, semicolon, comma, space, other, otherChar,
                                    fieldInfo, decimalSeparator, thousandsSeparator, trailingMinusNumbers);

        /// <summary>
        /// Converts the text of the range to a column in Excel. See convert-text-to-columns-wizard.
        /// </summary>
        /// <param name="destination">The starting point for the converted text.</param>
        /// <param name="dataType">Specifies whether the Range is delimited or of fixed width. The default is delimited.</param>
        /// <param name="textQualifier">Specifies the text qualifier convention for the specified Range. This is the equivalent of the text delimiter used in Excel for text to columns.</param>
        /// <param name="consecutiveDelimiter">Use consecutive delimiters rather than one delimiter. If an exclamation mark is passed, then guess at the value.</param>
        /// <param name="tab">If the data is delimited, this specifies the tab character as a semicolon-delimiter.</param>
        /// <param name="semicolon">If the data is delimited, this specifies the semicolon character as a semicolon-delimiter.</param>
        /// <param name="comma">If the data is delimited, this specifies the comma character as a comma-delimiter.</param>
        /// <param name="space">If the data is delimited, this specifies the space character as a semicolon-delimiter.</param>
        /// <param name="other">Specifies whether the dataTypeOtherDelimChar argument is used as the semicolon.</param>
        /// <param name="otherChar">Specifies text as the other semicolon character. Set other to true to use othereChar.</param>
        /// <param name="fieldInfo">The column data type and location If the dataType parameter is xlFixedWidth.</param>
        /// <param name="decimalSeparator">The decimal separator.</param>
        /// <param name="thousandsSeparator">The thousands seperator.</param>
        /// <param name="trailingMinusNumbers">The text with a minus sign at the right end of the string is of the numeric type.</param>
        /// <returns>null if no converting, otherwise an array list is returned, which contains the left, top, width and height of the converted range.</returns>
        public ActionResult<object> TextToColumns(string destination, TextParsingType dataType = TextParsingType.Delimited,
                TextQualifier textQualifier = TextQualifier.None, bool consecutiveDelimiter = false,
                bool tab = false, bool semicolon = false, bool comma = false, bool space = false,
                bool other = false, char otherChar = '\0', Tuple<int, ColumnDataType>[] fieldInfo = null,
                char decimalSeparator = '\0', char thousandsSeparator = '\0', bool trailingMinusNumbers = false)
            => _range.TextToColumns(destination, dataType, textQualifier, consecutiveDelimiter, tab, semicolon,
                                    comma, space, other, otherChar, fieldInfo, decimalSeparator, thousandsSeparator,
                                    trailingMinusNumbers);

        /// <summary>
        /// Removes duplicated rows from a range.
        /// </summary>
        /// <param name="columns">Columns where to check duplicates, 1-based. Empty means all columns.</param>
        /// <param name="header">Indicates if header is present in selection.</param>
        /// <returns>Returns the number of duplicates removed.</returns>
        public int RemoveDuplicates(int[] columns = null, YesNoGuess header = YesNoGuess.No)
            => _range.RemoveDuplicates(Base1To0(columns), header);

        /// <summary>
        /// Returned wrapped, so its Row and Column are one-based.
        /// </summary>
        public IRange End(Direction direction, bool includeHidden)
            => new RangeBase1(_range.End(direction, includeHidden));

        public void Delete(DeleteShiftDirection shift = DeleteShiftDirection.ShiftToLeft)
            => _range.Delete(shift);


        /// <summary>
        /// Directly paste specific functions from the clipboard.
        /// </summary>
        public void PasteSpecial(PasteType paste, PasteSpecialOperation operation, bool skipBlanks, bool transpose)
            => _range.PasteSpecial(paste, operation, skipBlanks, transpose);

        /// <summary>
        /// Inserts pictures into the cell. The supported formats are PNG, JPEG, GIF and BMP.
        /// </summary>
        /// <returns><see cref="CalcEngine.CellImage"/></returns>        
        public GrapeCity.CalcEngine.CellImage InsertPictureInCell(string imagePath) => _range.InsertPictureInCell(imagePath);

        /// <summary>
        /// Inserts pictures into the cell. The supported formats are PNG, JPEG, GIF and BMP.
        /// </summary>
        /// <returns><see cref="CalcEngine.CellImage"/></returns>        
        public GrapeCity.CalcEngine.CellImage InsertPictureInCell(System.IO.Stream imageStream) => _range.InsertPictureInCell(imageStream);

        /// <summary>
        /// Pastes the picture in the clipboard into the cell.
        /// </summary>
        public void PastePictureInCell()
        {
            _range.PastePictureInCell();
        }

        /// <summary>
        /// These are pivot grouping values rather than positions, so they are passed unshifted.
        /// </summary>
        bool IRange.Group(double? start,
            double? end,
            double? by,
            GrapeCity.Spreadsheet.PivotTables.PivotGroupPeriods[] periods)
        {
            return _range.Group(start, end, by, periods);
        }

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
                SortMethod sortMethod = SortMethod.PinYin,
                SortDataOption dataOption1 = SortDataOption.Normal,
                SortDataOption dataOption2 = SortDataOption.Normal,
                SortDataOption dataOption3 = SortDataOption.Normal)
        {
            // Sorting is not offered through this adapter, and every call throws
            // NotSupportedException.
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// One-based wrapper for a cell comment; linked comments are wrapped as well.
    /// </summary>
    internal sealed class CommentBase1 : IComment
    {
        public CommentBase1(IComment comment)
        {
            _comment = comment;
        }

        private IComment _comment;

        public string Author => _comment.Author;

        /// <summary>
        /// A new shape wrapper is made on each read.
        /// </summary>
        public GrapeCity.Spreadsheet.Drawing.IShape Shape => new ShapeBase1(_comment.Shape);

        public bool Visible { get => _comment.Visible; set => _comment.Visible = value; }

        public IComment Next
        {
            get
            {
                var next = _comment.Next;
                return next == null ? null : new CommentBase1(next);
            }
        }

        public IComment Previous
        {
            get
            {
                var previous = _comment.Previous;
                return previous == null ? null : new CommentBase1(previous);
            }
        }

        public void Delete() => _comment.Delete();

        /// <summary>
        /// Start is shifted before the call, so the default of -1 reaches the engine as -2 and
        /// start 1 reaches it as 0.
        /// </summary>
        public string Text(string text, int start = -1, bool? overwrite = null)
            => _comment.Text(text, start - 1, overwrite);

        public void Text(RichText text) => _comment.Text(text);

        public RichText RichText => _comment.RichText;
    }

    /// <summary>
    /// Wraps a threaded comment; its parent, replies and neighbours are wrapped so that indexes
    /// stay one-based.
    /// </summary>
    internal sealed class CommentThreadedBase1 : ICommentThreaded
    {
        public CommentThreadedBase1(ICommentThreaded comment)
        {
            _comment = comment;
        }

        private ICommentThreaded _comment;

        public IAuthor Author => _comment.Author;

        public DateTime? Date => _comment.Date;

        public bool Resolved { get => _comment.Resolved; set => _comment.Resolved = value; }

        public ICommentThreaded Parent
        {
            get
            {
                var parent = _comment.Parent;
                return parent == null ? null : new CommentThreadedBase1(parent);
            }
        }

        public ICommentsThreaded Replies
        {
            get
            {
                var replies = _comment.Replies;
                return replies == null ? null : new CommentsThreadedBase1(replies);
            }
        }

        public ICommentThreaded Next
        {
            get
            {
                var next = _comment.Next;
                return next == null ? null : new CommentThreadedBase1(next);
            }
        }

        public ICommentThreaded Previous
        {
            get
            {
                var previous = _comment.Previous;
                return previous == null ? null : new CommentThreadedBase1(previous);
            }
        }

        public ICommentThreaded AddReply(string text)
        {
            var reply = _comment.AddReply(text);
            // Null from the engine is passed through, as for the other comment links.
            return reply == null ? null : new CommentThreadedBase1(reply);
        }

        public void Delete() => _comment.Delete();

        /// <summary>
        /// Shifted the same way as the plain comment's Text: the default -1 arrives as -2 and start
        /// 1 as 0.
        /// </summary>
        public string Text(string text, int start = -1, bool? overwrite = null)
            => _comment.Text(text, start - 1, overwrite);
    }

    /// <summary>
    /// One-based view of the replies of a threaded comment.
    /// </summary>
    internal sealed class CommentsThreadedBase1 : ICommentsThreaded
    {
        public CommentsThreadedBase1(ICommentsThreaded comments)
        {
            _comments = comments;
        }

        private ICommentsThreaded _comments;

        /// <summary>
        /// Reply 1 is engine reply 0; the reply is returned wrapped.
        /// </summary>
        public ICommentThreaded this[int index] => new CommentThreadedBase1(_comments[index - 1]);

        public int Count => _comments.Count;
    }

    /// <summary>
    /// One-based view of the sparkline groups of a range.
    /// </summary>
    internal sealed class SparklineGroupsImpl1 : ISparklineGroups
    {
        private ISparklineGroups _sparklineGroups;

        public SparklineGroupsImpl1(ISparklineGroups sparklineGroups)
        {
            _sparklineGroups = sparklineGroups;
        }

        /// <summary>
        /// Group 1 is engine group 0; the group is returned unwrapped.
        /// </summary>
        public ISparklineGroup this[int index] => _sparklineGroups[index - 1];

        public int Count => _sparklineGroups.Count;

        public ISparklineGroup Add(SparkType type, string sourceData)
            => _sparklineGroups.Add(type, sourceData);

        public void Clear() => _sparklineGroups.Clear();

        public void ClearGroups() => _sparklineGroups.ClearGroups();

        public bool Group(string location) => _sparklineGroups.Group(location);

        /// <summary>
        /// Row and column are one-based, so (1,1) groups engine cell (0,0); the string overload
        /// passes its location unchanged.
        /// </summary>
        public bool Group(int row, int column) => _sparklineGroups.Group(row - 1, column - 1);

        public void Ungroup() => _sparklineGroups.Ungroup();
    }
}
