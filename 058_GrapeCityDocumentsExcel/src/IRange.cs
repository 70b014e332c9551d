using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a cell, a row, a column, a selection of cells in a worksheet 
/// or a selection of 2D, 3D or 4D ranges.
/// </summary>
public interface IRange
{
    /// <summary>
    /// Returns the range reference as a string.
    /// </summary>
    string Address { get; }

    /// <summary>
    /// Returns a string that represents the address of this range.
    /// 
    /// For example, a range representing B2 would have the address "B2" when relativeTo is null.
    /// If relativeTo is a range representing B1, the address of this range would instead be 
    /// "R1C1" when referenceStyle is A1 and "R[1]C[0]" when referenceStyle is R1C1.
    /// </summary>
    string GetAddress(
        bool rowAbsolute = true,
        bool columnAbsolute = true,
        ReferenceStyle referenceStyle = ReferenceStyle.A1,
        IRange relativeTo = null);

    /// <summary>
    /// Returns the rows in this range.
    /// </summary>
    IRange Rows { get; }

    /// <summary>
    /// Returns the cell’s columns.
    /// </summary>
    IRange Columns { get; }

    /// <summary>
    /// Returns the cell’s cell object.
    /// </summary>
    IRange Cells { get; }

    /// <summary>
    /// Returns the first row index of the specified range.
    /// </summary>
    int Row { get; }

    /// <summary>
    /// Returns the last row index of the specified range.
    /// </summary>
    int LastRow { get; }

    /// <summary>
    /// Returns the number of rows in this range.
    /// includes the blank rows.
    /// </summary>
    int RowCount { get; }

    /// <summary>
    /// Returns the first column's index of the specified range.
    /// </summary>
    int Column { get; }

    /// <summary>
    /// Returns the last column's index of the specified range.
    /// </summary>
    int LastColumn { get; }

    /// <summary>
    /// Returns the number of columns in this range.
    /// includes the blank columns.
    /// </summary>
    int ColumnCount { get; }

    /// <summary>
    /// Returns the number of cells in this range.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Gets the font information of the cell.
    /// </summary>
    IFont Font { get; }

    /// <summary>
    /// Gets the borders of the cell.
    /// </summary>
    IBorders Borders { get; }

    /// <summary>
    /// Gets the interior of the cell.
    /// </summary>
    IInterior Interior { get; }

    /// <summary>
    /// Gets or sets the number format of the cell.
    /// </summary>
    string NumberFormat { get; set; }

    /// <summary>
    /// The indent setting.
    /// </summary>
    bool AddIndent { get; set; }

    /// <summary>
    /// Gets or sets the indent level of the cell.
    /// </summary>
    int IndentLevel { get; set; }

    /// <summary>
    /// Gets or sets whether the cell is hidden.
    /// </summary>
    bool Hidden { get; set; }

    /// <summary>
    /// Gets or sets whether the cell is locked or not.
    /// </summary>
    bool Locked { get; set; }

    /// <summary>
    /// Gets or sets the orientation of the cell.
    /// </summary>
    int Orientation { get; set; }

    /// <summary>
    /// Gets or sets whether the text should be displayed at the same size as the 
    /// column width.
    /// </summary>
    bool ShrinkToFit { get; set; }

    /// <summary>
    /// Gets or sets to enable the line break function.
    /// </summary>
    bool WrapText { get; set; }

    /// <summary>
    /// Set the horizontal alignment.
    /// </summary>
    HorizontalAlignment HorizontalAlignment { get; set; }

    /// <summary>
    ///  Set the vertical alignment.
    /// </summary>
    VerticalAlignment VerticalAlignment { get; set; }

    /// <summary>
    /// Display Format
    /// </summary>
    IDisplayFormat DisplayFormat { get; }

    /// <summary>
    /// Gets or sets whether to hide formulas when the sheet is protected.<br/>
    /// In Excel this can only be applied to a single cell at a time.
    /// </summary>
    bool FormulaHidden { get; set; }

    /// <summary>
    /// Gets or sets the reading order for the range.
    /// </summary>
    ReadingOrder ReadingOrder { get; set; }

    /// <summary>
    /// Gets or sets the style of the range
    /// </summary>
    IStyle Style { get; set; }

    /// <summary>
    /// Gets the rule settings of the data validation that has been set for the cell.<br/>
    /// If no validation is set, a ValidationSetup object with default parameters is returned.<br/>
    /// It is not recommended to use this ValidationSetup object with the modified parameters 
    /// to check values that do not exist in the cell by the AddList method, for example.
    /// </summary>
    IValidation Validation { get; }

    /// <summary>
    /// Gets the collection object of Hyperlink.
    /// </summary>
    IHyperlinks Hyperlinks { get; }

    /// <summary>
    /// Gets the Comment object associated with the upper left cell of the range.
    /// </summary>
    IComment Comment { get; }

    /// <summary>
    /// Gets the Threaded Comment object associated with the upper left cell of the range.
    /// </summary>
    ICommentThreaded CommentThreaded { get; }

    /// <summary>
    /// Gets the sparkline groups associated with the range.
    /// </summary>
    ISparklineGroups SparklineGroups { get; }

    /// <summary>
    /// Get worksheet instance that range belong to.
    /// </summary>
    IWorksheet Worksheet { get; }

    /// <summary>
    /// Returns the entire rows in the specifiedrange.
    /// </summary>
    IRange EntireRow { get; }

    /// <summary>
    /// Returns the entire columns in the specified range.
    /// </summary>
    IRange EntireColumn { get; }

    /// <summary>
    /// Gets the mergedcell area in a range.
    /// </summary>
    IRange EntireMergeArea { get; }

    /// <summary>
    /// Gets the merged cell range of a range object.
    /// Should use MergeArea because other methods and properties 
    /// did not properly interpret the merged cell area.
    /// </summary>
    IRange MergeArea { get; }

    /// <summary>
    /// Gets or sets the formula in A1-style notation.
    /// Setting a Formula also set Formula2.
    /// </summary>
    string Formula { get; set; }

    /// <summary>
    /// Gets or sets the formula in A1-style notation in the language of the client.
    /// Setting a FormulaLocal also set Formula2Local.
    /// </summary>
    string FormulaLocal { get; set; }

    /// <summary>
    /// Gets or sets the formula in R1C1-style notation.
    /// Setting a FormulaR1C1 also set Formula2R1C1.
    /// </summary>
    string FormulaR1C1 { get; set; }

    /// <summary>
    /// Gets or sets the formula in R1C1-style notation in the language of the client.
    /// Setting a FormulaR1C1Local also set Formula2R1C1Local.
    /// </summary>
    string FormulaR1C1Local { get; set; }

    /// <summary>
    /// Gets or sets the formula in A1-style notation using dynamic array behavior. 
    /// A dynamic array formula can return a value to multiple cells. 
    /// Those cells do not need to be contiguous or within the same range of arrays.
    /// </summary>
    string Formula2 { get; set; }

    /// <summary>
    /// Gets or sets the array formula which the formula spills onto the current range.
    /// Writing arrays here is equivalent to writing an array to the topmost, left-hand cell. 
    /// Other cells will be dependent values.
    /// </summary>
    string Formula2Local { get; set; }

    /// <summary>
    /// Gets or sets the array formula that the formula spills onto the current range 
    /// (for example, writing arrays here is equivalent to writing an array to the 
    /// topmost, left-most cell. Other cells will be dependent values).<br/>
    /// In A1-style notation, spill ranges (such as Formula2 values) are represented 
    /// what looks like a relative range reference i.e. "A1#".
    /// </summary>
    string Formula2R1C1 { get; set; }

    /// <summary>
    /// Gets or sets the array formula that the formula spills onto the current range 
    /// in the language of the user (for example, writing arrays here is equivalent 
    /// to writing an array to the topmost, left-most cell. Other cells will be 
    /// dependent values).<br />
    /// In A1-style notation, spill ranges (such as Formula2 values) are represented 
    /// what looks like a relative range reference i.e. "A1#".
    /// </summary>
    string Formula2R1C1Local { get; set; }

    /// <summary>
    /// Gets or sets the array formula. 
    /// Use an empty string or "false" to determine whether the cell 
    /// contains an array formula (if so, set the FormulaArray 
    /// property to the array formula for the first cell in the array).<br/>
    /// The array formula must use valid syntax, including having curly brackets 
    /// around "mem" functions like SUM(). For valid syntax see the Example below.
    /// <example>
    /// {=SUM(B1:B9)}
    /// {=A1:A2*B1:B2}
    /// </example>
    /// Setting this property will also set Formula2 value.
    /// </summary>
    string FormulaArray { get; set; }

    /// <summary>
    /// Gets or sets the array formula. 
    /// Should use false or an empty string to determine whether the cell contains an array.
    /// </summary>
    string FormulaArrayR1C1 { get; set; }

    /// <summary>
    /// Gets a cell range which an array formula is assigned, 
    /// or an error if current formula is not an array formula.
    /// </summary>
    IRange CurrentArray { get; }

    /// <summary>
    /// Checks whether this cell has a formula.
    /// </summary>
    bool HasFormula { get; }

    /// <summary>
    /// Checks whether this cell has an array.
    /// </summary>
    bool HasArray { get; }

    /// <summary>
    /// Gets or sets the Value of the range.
    /// </summary>
    object Value { get; set; }

    /// <summary>
    /// Gets or sets the default value of the range.
    /// </summary>
    object DefaultValue { get; set; }

    /// <summary>
    /// Searching the formula result goal value by changing Changing cell.<br/>
    /// If Goal Seek finds a solution, it retains it in the changing Range.<br/>
    /// If no solution is found, an exception will be thrown.
    /// </summary>
    bool GoalSeek(double goal, IRange changingCell);

    /// <summary>
    /// Gets or sets value associated with the object.
    /// </summary>
    object Tag { get; set; }

    /// <summary>
    /// Gets or sets the background image of cell.
    /// </summary>
    byte[] BackgroundImage { get; set; }

    /// <summary>
    /// Gets or sets the background image layout of cell.
    /// </summary>
    BackgroundImageLayout BackgroundImageLayout { get; set; }

    /// <summary>
    /// Gets or sets the Type of the cell.<br/>
    /// The Type is used to explain the meaning of range.<br/>
    /// If the Type is Totals, the background color of the header row will be changed.
    /// </summary>
    BaseCellType CellType { get; set; }

    /// <summary>
    /// Gets and sets the cell's padding distance.<br/>
    /// Available when the cell is not merged.<br/>
    /// </summary>
    ICellPadding CellPadding { get; set; }

    /// <summary>
    /// Gets or sets the watermark text.
    /// </summary>
    string Watermark { get; set; }

    /// <summary>
    /// The label controller. To cancel the label display, 
    /// use Padding to add margins to the cell.
    /// </summary>
    ILabelOptions LabelOptions { get; }

    /// <summary>
    /// Binding data source.
    /// </summary>
    string BindingPath { get; set; }

    /// <summary>
    /// Gate the value to String form.
    /// Essentially the same with RenderText.
    /// </summary>
    string Text { get; }

    /// <summary>
    /// Returns a collection that represents a collection of multiple independent ranges.<br/>
    /// Areas[i] will be null if i is outside the range [0, AreaCount).
    /// </summary>
    IAreas Areas { get; }

    /// <summary>
    /// Returns a Range object that represents the range of UsedRange.
    /// </summary>
    IRange UsedRange { get; }

    /// <summary>
    /// Returns a cell offset from the base cell. The 0 based offset.
    /// </summary>
    IRange this[int rowOffset, int columnOffset] { get; }

    /// <summary>
    /// Returns a range offset from this cell.
    /// </summary>
    IRange this[int index] { get; }

    /// <summary>
    /// Gets or sets whether to merge the cell.
    /// </summary>
    bool MergeCells { get; set; }

    /// <summary>
    /// Returns the range of occupied cells in the sheet.
    /// </summary>
    IRange GetUsedRange(UsedRangeType type = UsedRangeType.All);

    /// <summary>
    /// The cell is merged.
    /// </summary>
    void Merge(bool isAcross = false);

    /// <summary>
    /// Unmerge the cell
    /// </summary>
    void UnMerge();

    /// <summary>
    /// Insert a range at row index.
    /// </summary>
    void Insert(InsertShiftDirection shiftDirection = InsertShiftDirection.Auto);

    /// <summary>
    /// Delete the specified range.
    /// </summary>
    void Delete(DeleteShiftDirection shiftDirection = DeleteShiftDirection.Auto);

    /// <summary>
    /// Clear the specified range.
    /// </summary>
    void Clear();

    /// <summary>
    /// Clear the content of the specified range.
    /// </summary>
    void ClearContents();

    /// <summary>
    /// Clear the format/style of the specified range.
    /// </summary>
    void ClearFormats();

    /// <summary>
    /// Clear hyperlinks within the range.
    /// </summary>
    void ClearHyperlinks();

    /// <summary>
    /// Clears Comment associated with the upper left cell of the range.
    /// </summary>
    void ClearComments();

    /// <summary>
    /// Gets or adds a Comment object associated with the upper left cell of the range.
    /// </summary>
    IComment AddComment(string text);

    /// <summary>
    /// Clears Threaded Comment associated with the upper left cell of the range.
    /// </summary>
    void ClearCommentsThreaded();

    /// <summary>
    /// Adds Threaded CommentItem to the Comment associated with the upper left
    /// cell of the range.
    /// </summary>
    ICommentThreaded AddCommentThreaded(string text, string author = null);

    /// <summary>
    /// Sorts the specified range of cells.<br/>
    /// The columns of the cell range are used as sort keys 
    /// (that is, all sorting is implemented by row) 
    /// if the parameter orientation = SortOrientation.Columns.<br/>
    /// The columns and rows are swapped in the sorting procedure, 
    /// i.e., all sorting is performed by columns, 
    /// if the parameter orientation = SortOrientation.Rows.
    /// Multiple rows or columns can be sorted at one time.<br/>
    /// The specified numbers (of type int) will be sorted as type string when sorting.<br/>
    /// When sorting by rows, the string "10" is sorted before "2".<br/>
    /// When sorting by columns, "2" or "10" have the same effect.
    /// </summary>
    void Sort(
        SortOrientation orientation = SortOrientation.Columns,
        bool caseSensitive = false,
        params IValueSortField[] keys);

    /// <summary>
    /// Sorts the specified range of cells using the specified key.<br/>
    /// The columns of the cell range are used as sort keys 
    /// (that is, all sorting is implemented by row) 
    /// if the parameter orientation = SortOrientation.Columns.<br/>
    /// The columns and rows are swapped in the sorting procedure, 
    /// i.e., all sorting is performed by columns, 
    /// if the parameter orientation = SortOrientation.Rows.
    /// Multiple rows or columns can be sorted at one time.<br/>
    /// The specified numbers (of type int) will be sorted as type string when sorting.<br/>
    /// When sorting by rows, the string "10" is sorted before "2".<br/>
    /// When sorting by columns, "2" or "10" have the same effect.
    /// </summary>
    void Sort(
        IRange key,
        SortOrder order = SortOrder.Ascending,
        SortOrientation orientation = SortOrientation.Columns,
        bool caseSensitive = false);

    /// <summary>
    /// Applies an AutoFilter to a range of cells.
    /// </summary>
    void AutoFilter(
        bool isFirstRowData,
        int field = 0,
        object criteria1 = null,
        AutoFilterOperator op = AutoFilterOperator.And,
        object criteria2 = null,
        bool visibleDropDown = true);

    /// <summary>
    /// Applies an AutoFilter to a filtered list. 
    /// Use only with a range of cells. 
    /// If the range doesn't contain a filtered list, Excel displays an error message. 
    /// Use the IsAutoFiltered property to determine whether a filtered list exists.
    /// </summary>
    void AutoFilter(
        int field = 0,
        object criteria1 = null,
        AutoFilterOperator op = AutoFilterOperator.And,
        object criteria2 = null,
        bool visibleDropDown = true);

    /// <summary>
    /// Returns width considering the whole merged cell area.
    /// Same unit as ColumnWidth.
    /// </summary>
    double Width { get; }

    /// <summary>
    /// Returns width in pixel (not point). 
    /// Considered the whole merged cell area.
    /// </summary>
    double WidthInPixel { get; }

    /// <summary>
    /// Return the width of all the columns which the range contains.<br/>
    /// The column unit is the index width which is 1/256 of the font width.<br/>
    /// It is the same as Columns.Width in Excel.<br/>
    /// Invisible columns are not counted.
    /// </summary>
    double ColumnWidth { get; set; }

    /// <summary>
    /// Return the width of all the columns which in pixel.<br/>
    /// Invisible columns are not counted.
    /// </summary>
    double ColumnWidthInPixel { get; set; }

    /// <summary>
    /// Returns height considering the whole merged cell area.
    /// </summary>
    double Height { get; }

    /// <summary>
    /// Returns height in pixel (not point).
    /// Considered the whole merged cell area.
    /// </summary>
    double HeightInPixel { get; }

    /// <summary>
    /// Returns the height of all the rows in a range.
    /// Invisible rows are not counted.
    /// </summary>
    double RowHeight { get; set; }

    /// <summary>
    /// Returns the height in pixels (not in point size) of all the rows in a range.
    /// Invisible rows are not counted.
    /// </summary>
    double RowHeightInPixel { get; set; }

    /// <summary>
    /// Returns the format conditions' collection contained in this range.
    /// </summary>
    IFormatConditions FormatConditions { get; }

    /// <summary>
    /// Returns a range that represents a sequential series of characters within 
    /// the value of this range.
    /// </summary>
    /// <param name="startIndex">
    /// The index of the first character in the excel cell text list.
    /// </param>
    /// <param name="length">
    /// The number of characters in the returned range.
    /// </param>
    /// <returns>
    ///  A ITextRun object representing the specified substring of the excel cell text.
    /// </returns>
    ITextRun Characters(int startIndex, int length);

    /// <summary>
    /// Gets whether the value in this range is rich text.
    /// </summary>
    bool IsRichText { get; }

    /// <summary>
    /// The RichText view of the value data of this range.
    /// </summary>
    IRichText RichText { get; }

    /// <summary>
    /// Removes the outline for range
    /// </summary>
    void ClearOutline();

    /// <summary>
    /// Groups the specified rows or columns.
    /// </summary>
    void Group();

    /// <summary>
    /// Removes a level of grouping from the specified
    /// rows or columns in the summary
    /// </summary>
    void Ungroup();

    /// <summary>
    /// This method subtotals the given range with the given totals along the given group.
    /// </summary>
    /// <param name="groupBy">
    /// The row or column containing the subtotals to return. 
    /// It is an absolute row/column number and is in the range of the specified range.
    /// </param>
    /// <param name="subtotalFunction">
    /// Function used to generate summary formulas.
    /// </param>
    /// <param name="totalList">
    /// Non outline column numbers to summarize.
    /// Column numbers are absolute column numbers, therefore, 
    /// they must be inclusively between the two numbers specified in and columns, if the grouping is done in rows, and
    /// and rows if the grouping is done in the columns.
    /// </param>
    /// <param name="replace">
    /// True to replace any already existing subtotals outline symbols.
    /// </param>
    /// <param name="pageBreaks">
    /// True to insert page breaks between the groups.
    /// </param>
    /// <param name="summaryRowLocation">
    /// To determine row location of the summary.
    /// </param>
    void Subtotal(
        int groupBy,
        ConsolidationFunction subtotalFunction,
        IEnumerable<int> totalList,
        bool replace = true,
        bool pageBreaks = false,
        SummaryRow summaryRowLocation = SummaryRow.Below);

    /// <summary>
    /// Removes all the outline of the specified range.
    /// </summary>
    void RemoveSubtotal();

    /// <summary>
    /// Returns or sets the outline level of the specified rows or columns.
    /// </summary>
    int OutlineLevel { get; set; }

    /// <summary>
    /// Shows or hides detail for a summary column or row.
    /// </summary>
    bool ShowDetail { get; set; }

    /// <summary>
    /// Returns whether the row or column contains the summary expressions.
    /// </summary>
    bool Summary { get; }

    /// <summary>
    /// Activates a single cell or one of the cells in the selection on worksheet.
    /// </summary>
    void Activate();

    /// <summary>
    /// Selects a range of cells or shape object.
    /// </summary>
    void Select();

    /// <summary>
    /// Copies the range to the specified destination.
    /// </summary>
    [Obsolete("Please use the PasteOption overload instead.")]
    void Copy(IRange destination, PasteType pasteType = PasteType.Default);

    /// <summary>
    /// Copies the range to the specified destination.
    /// </summary>
    void Copy(IRange destination, PasteOption pasteOption);

    /// <summary>
    ///  Copies the range to the specified destination.
    /// </summary>
    void Copy(IRange destination);

    /// <summary>
    /// Moves the range.
    /// </summary>
    void Cut(IRange destination);

    /// <summary>
    /// Gets whether there is a data validation rule.
    /// </summary>
    bool HasValidation { get; }

    /// <summary>
    /// Checks whether the ValidationSetup parameters of all cells in the range 
    /// are consistent. If it is not consistent, the ValidationSetup returned 
    /// by the Validation property is the default, and does not represent the 
    /// settings of the existing ValidationSetup.
    /// </summary>
    bool ValidationIsSame { get; }

    /// <summary>
    /// Returns or sets standard row height.
    /// </summary>
    bool UseStandardHeight { get; set; }

    /// <summary>
    /// Returns or sets standard column width.
    /// </summary>
    bool UseStandardWidth { get; set; }

    /// <summary>
    /// Calculates a range of cells on a worksheet.
    /// </summary>
    void Calculate();

    /// <summary>
    /// Dirties a range of cells on a worksheet.
    /// </summary>
    void Dirty();

    /// <summary>
    /// Finds specific information in a range of cells.
    /// </summary>
    IRange Find(object what, IRange after = null, FindOptions options = null);

    /// <summary>
    /// Replaces specific information in a range of cells and returns a count of total number of replacements made.
    /// </summary>
    int Replace(object what, object replacement, ReplaceOptions options = null);

    /// <summary>
    /// Gets a custom width to all columns used in the range.<br/>
    /// Cells will not be considered when they are within a merge cell 
    /// and are not the first cell.
    /// </summary>
    void AutoFit();

    /// <summary>
    /// Gets a custom width to all columns used in the range.
    /// <param name="considerMergedCell">
    /// Specifies whether to include cells that are merged in one or more columns.
    /// </param>
    /// </summary>
    void AutoFit(bool considerMergedCell);

    /// <summary>
    /// Locates all ranges throughout the workbook that the current range refers to.
    /// E.g. if range A refers to range B, range B is a precedent of range A.
    /// </summary>
    IReadOnlyList<IRange> GetPrecedents();

    /// <summary>
    /// Locates all ranges throughout the workbook that the current range refers to.
    /// E.g. if range A refers to range B, range B is a precedent of range A.
    /// </summary>
    /// <param name="includeIndirect">
    /// Whether to include indirect precedents. 
    /// For example, if range A refers to range B, and range B refers to range C, 
    /// range C is an indirect precedent of range A and is only included when this is true.
    /// </param>
    IReadOnlyList<IRange> GetPrecedents(bool includeIndirect);

    /// <summary>
    /// Locates all ranges throughout the workbook that refer to the current range.
    /// E.g. if range A refers to range B, range A is a dependent of range B.
    /// </summary>
    IReadOnlyList<IRange> GetDependents();

    /// <summary>
    /// Locates all ranges throughout the workbook that refer to the current range.
    /// E.g. if range A refers to range B, range A is a dependent of range B.
    /// </summary>
    /// <param name="includeIndirect">
    /// Whether to include indirect dependents. 
    /// For example, if range B refers to range A, and range C refers to range B, 
    /// range C is an indirect dependent of range A and is only included when this is true.
    /// </param>
    IReadOnlyList<IRange> GetDependents(bool includeIndirect);

    /// <summary>
    /// Export the range to image file. The image file path.
    /// </summary>
    void ToImage(string imageFile);

    /// <summary>
    /// Export the range to image file. The image file.
    /// </summary>
    void ToImage(string imageFile, ImageSaveOptions options);

    /// <summary>
    /// Export the range to image, save as a stream. The image stream.
    /// </summary>
    void ToImage(Stream stream, ImageType imageType);

    /// <summary>
    /// Export the range to image, save as a stream.
    /// </summary>
    void ToImage(Stream stream, ImageType imageType, ImageSaveOptions options);

    /// <summary>
    /// Returns a Range object that represents the cells that match the specified type 
    /// and value within the range.
    /// </summary>
    IRange SpecialCells(
        SpecialCellType type,
        SpecialCellsValue? value = null);

    /// <summary>
    /// Gets or sets the ignored errors of this range.
    /// </summary>
    IgnoredErrorType IgnoredError { get; set; }

    /// <summary>
    /// Load range data from JSON data.
    /// </summary>
    void FromJson(string json);

    /// <summary>
    /// Save range data to JSON data.
    /// </summary>
    string ToJson();

    /// <summary>
    /// Generates a string containing the Excel TableGetPivotData Function that equals 
    /// the given destination cell.
    /// </summary>
    /// <param name="destination">
    /// A range with the one cell indicating the cell for which to generate the function.
    /// If destination is null, this range's first cell is assumed to be the destination.
    /// If the destination is a range of more than one cell, 
    /// the function will be generated for the first cell in the range.
    /// </param>
    /// <returns>
    /// A string with the TableGetPivotData function if the cell is a Pivot table cell.
    /// Empty string otherwise.
    /// </returns>
    string GenerateGetPivotDataFunction(IRange destination = null);

    /// <summary>
    /// Return the range which is the intersection of this range and range2.
    /// The result range is the overlap area of the two ranges.
    /// Returns null if there is no intersection.
    /// </summary>
    IRange Intersect(IRange range2);

    /// <summary>
    /// Return the range which is the intersection of this range and ranges in ranges.
    /// The result range is the overlap area of the two ranges.
    /// Returns null if there is no intersection.
    /// </summary>
    IRange Intersect(params IRange[] ranges);

    /// <summary>
    /// Returns the union of 2 ranges as a new range.
    /// </summary>
    IRange Union(IRange range2);

    /// <summary>
    /// Returns the union of 2 ranges as a new range.
    /// </summary>
    IRange Union(params IRange[] ranges);

    /// <summary>
    /// Returns a range object, the target cell offset from the base cell of a range object.
    /// Returns a range object, offset is a positive integer to represent the cell below current range.
    /// Returns a negative integer to represent the cell above current range.
    /// The 0 based offset.
    /// </summary>
    IRange Offset(int rowOffset, int columnOffset);
}
