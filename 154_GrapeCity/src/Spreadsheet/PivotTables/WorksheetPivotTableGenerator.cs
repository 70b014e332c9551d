/*
 * Writes a laid-out pivot table into worksheet cells. The overridden Generate*Cell and Fill* hooks
 * turn each PivotValue into a cell value and apply number format, alignment, indent and wrap. When
 * a target cell lies outside the sheet they set CannotSpill on the layout instead of writing.
 * After the base pass, Generate records the table's location, header and data offsets and
 * page-field counts on the SpreadsheetPivotTable, or draws a bordered placeholder when the table
 * has no fields. When MergeLabels is on, it then merges label, subtotal, blank-row and grand-total
 * cells through MergeLabel and MergeSummationNode. The static and instance FormatValue helpers
 * produce display text from the field's number format and the workbook culture.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.PivotTables;

internal class WorksheetPivotTableGenerator : PivotTableGenerator
{
    private Worksheet _worksheet;
    /// <summary>
    /// Copied from the workbook once in the constructor, so ToNumber keeps using the value read at
    /// that moment.
    /// </summary>
    private bool _isDate1904;

    public WorksheetPivotTableGenerator(Worksheet worksheet, PivotTable pivotTable)
        : base(pivotTable)
    {
        _worksheet = worksheet;
        var workbook = worksheet.Workbook;
        _isDate1904 = workbook.Date1904;
    }

    private protected override double ToNumber(DateTime dateTime)
    {
        // Converts a date to a serial number using the workbook's 1904 setting captured above.
        return CalcHelper.ToNumber(dateTime, _isDate1904, true);
    }

    /// <summary>
    /// Writes one row label at (row, column) and gives it the indent, alignments and wrap of the
    /// cell at (topRow, column). All four formats are read before anything is written, then copied
    /// onto the new cell, so filled cells look like the label above them.
    /// </summary>
    protected override void FillRowLabels(int topRow, int column, int row, PivotField field, int itemIndex)
    {
        var currentRange = _worksheet.Range(topRow, column, true);
        int indent = currentRange.IndentLevel;
        HorizontalAlignment horizontalAlignment = currentRange.HorizontalAlignment;
        VerticalAlignment verticalAlignment = currentRange.VerticalAlignment;
        bool wrapText = currentRange.WrapText;
        // Errors and logicals go through GetDisplayPivotValue, so they land as text rather than as
        // typed error or boolean cells.
        SetPivotValue(row, column, field, GetDisplayPivotValue(field.GetCaption(itemIndex)));
        var range = _worksheet.Range(row, column);
        range.IndentLevel = indent;
        range.HorizontalAlignment = horizontalAlignment;
        range.VerticalAlignment = verticalAlignment;
        range.WrapText = wrapText;
    }

    /// <summary>
    /// Same as FillRowLabels but for a whole rectangle. SetFieldItem writes the caption into every
    /// cell of range, then the formats read from (row, column) are applied across the rectangle.
    /// </summary>
    protected override void FillLabels(int row, int column, Reference range, PivotField field, int itemIndex)
    {
        var currentRange = _worksheet.Range(row, column, true);
        int indent = currentRange.IndentLevel;
        HorizontalAlignment horizontalAlignment = currentRange.HorizontalAlignment;
        VerticalAlignment verticalAlignment = currentRange.VerticalAlignment;
        bool wrapText = currentRange.WrapText;
        SetFieldItem(range.Row, range.Column, range.Row2, range.Column2, GetDisplayPivotValue(field.GetCaption(itemIndex)));
        var newRange = _worksheet.Range(range.Row, range.Column, range.Row2, range.Column2);
        newRange.IndentLevel = indent;
        newRange.HorizontalAlignment = horizontalAlignment;
        newRange.VerticalAlignment = verticalAlignment;
        newRange.WrapText = wrapText;
    }

    protected override void GenerateColumnFieldCell(PivotLayout pivotLayout, int row, int column, PivotField field,
        int itemIndex, bool showItemValue, bool showCollapse, int indent, bool isFieldCaption)
    {
        // Nothing is written when the item value is hidden, so the cell keeps whatever the base
        // pass left there.
        if (showItemValue)
        {
            GenerateHeaderCell(pivotLayout, row, column, field, field.GetCaption(itemIndex), indent, isFieldCaption);
        }
    }

    /// <summary>
    /// Replaces an error with its formula text and a logical with "TRUE" or "FALSE"; every other
    /// type is returned unchanged. For example, a Logical true becomes a Text value "TRUE".
    /// </summary>
    private static PivotValue GetDisplayPivotValue(PivotValue value)
    {
        switch (value.Type)
        {
            case PivotValueType.Error:
                value = new PivotValue(FormulaEngine.UnparseError(value.Error));
                break;
            case PivotValueType.Logical:
                value = new PivotValue(value.Logical ? "TRUE" : "FALSE");
                break;
        }

        return value;
    }
    
    protected override void GenerateHeaderCell(PivotLayout pivotLayout, int row, int column, PivotField field,
        PivotValue value, int indent, bool isFieldCaption = false)
    {
        // A cell outside the sheet is not written; CannotSpill makes Generate stop right after the
        // base pass, so no location or merges are recorded.
        if (!_worksheet.IsValid(row, column))
        {
            pivotLayout.CannotSpill = true;
            return;
        }

        SetPivotValue(row, column, field, GetDisplayPivotValue(value));
        
        var range = _worksheet.Range(row, column);
        // With a field, orientation-based rules apply; a cell with no field is only centred, and
        // only when labels are merged.
        if (field != null)
        {
            SetAlignmentAndWrapText(pivotLayout, range, field, isFieldCaption);
        }
        else if (PivotTable.MergeLabels)
        {
            range.HorizontalAlignment = HorizontalAlignment.Center;
        }

        // An indent of 0 leaves the cell's current indent as it is rather than resetting it.
        if (indent != 0)
        {
            range.IndentLevel = indent;
        }
    }

    /// <summary>
    /// Row fields: when every row field uses the tabular layout, merged labels are centred both
    /// ways and wrapped. Otherwise the compact layout aligns left, and merged labels are centred
    /// horizontally. Column fields with merged labels are centred horizontally; vertical centring
    /// and wrap are added only for item cells, not field captions. Page fields and other
    /// orientations keep their formatting.
    /// </summary>
    private void SetAlignmentAndWrapText(PivotLayout pivotLayout, GrapeCity.Spreadsheet.API.Range range, PivotField field, bool isFieldCaption = false)
    {
        if (field.Orientation == PivotFieldOrientation.Row)
        {
            if (pivotLayout.IsAllTabularLayoutRowField)
            {
                if (PivotTable.MergeLabels)
                {
                    range.HorizontalAlignment = HorizontalAlignment.Center;
                    range.VerticalAlignment = VerticalAlignment.Center;
                    range.WrapText = true;
                }
            }
            else
            {
                if (pivotLayout.IsCompactLayout)
                {
                    range.HorizontalAlignment = HorizontalAlignment.Left;
                }
                else if (PivotTable.MergeLabels)
                {
                    range.HorizontalAlignment = HorizontalAlignment.Center;
                }
            }
        }
        else if (field.Orientation == PivotFieldOrientation.Column)
        {
            if (PivotTable.MergeLabels)
            {
                range.HorizontalAlignment = HorizontalAlignment.Center;
                if (!isFieldCaption)
                {
                    range.VerticalAlignment = VerticalAlignment.Center;
                    range.WrapText = true;
                }
            }
        }
    }

    protected override void GenerateRowFieldCell(PivotLayout pivotLayout, int row, int column, PivotField field,
        int fieldItemIndex, bool showItemValue, bool showCollapse, int indent)
    {
        // Same rule as the column-field hook: no write when the item value is hidden.
        if (showItemValue)
        {
            GenerateHeaderCell(pivotLayout, row, column, field, field.GetCaption(fieldItemIndex), indent);
        }
    }

    protected override void GeneratePageFieldCell(PivotLayout pivotLayout, int row, int column, PivotField field,
        PivotValue value)
    {
        // Page field values get no indent and never count as field captions.
        GenerateHeaderCell(pivotLayout, row, column, field, value, 0);
        // Numbers and dates are left-aligned afterwards so they line up with text filter values.
        if (value.Type == PivotValueType.Number || value.Type == PivotValueType.DateTime)
        {
            _worksheet.Range(row, column).HorizontalAlignment = HorizontalAlignment.Left;
        }
    }

    protected override void GenerateRowLabelsCell(int row, int column)
    {
        var pivotTable = (SpreadsheetPivotTable)PivotTable;
        // Caption text is written as is; centring is added only when labels are merged.
        _worksheet.SetValue(row, column, pivotTable.DisplayCompactRowHeaderCaption);
        if (PivotTable.MergeLabels)
        {
            _worksheet.Range(row, column, true).HorizontalAlignment = HorizontalAlignment.Center;
        }
    }

    protected override void GenerateValueCell(int row, int column)
    {
        var pivotTable = (SpreadsheetPivotTable)PivotTable;
        _worksheet.SetValue(row, column, pivotTable.GetSummationCaption());
        if (PivotTable.MergeLabels)
        {
            _worksheet.Range(row, column, true).HorizontalAlignment = HorizontalAlignment.Center;
        }
    }

    protected override void GenerateColumnLabelsCell(int row, int column)
    {
        var pivotTable = (SpreadsheetPivotTable)PivotTable;
        _worksheet.SetValue(row, column, pivotTable.DisplayCompactColumnHeaderCaption);
        if (PivotTable.MergeLabels)
        {
            _worksheet.Range(row, column, true).HorizontalAlignment = HorizontalAlignment.Center;
        }
    }

    protected override void GenerateTotalHeaderCell(PivotLayout pivotLayout, int row, int column, bool isTotalColumn,
        PivotDataField dataField)
    {
        var pivotTable = (SpreadsheetPivotTable)PivotTable;
        // A null data field marks the grand total.
        if (dataField == null)
        {
            _worksheet.SetValue(row, column, pivotTable.DisplayGrandTotalCaption);
        }
        else
        {
            // When the values field lies on the same axis as this total (column axis for total
            // columns, row axis for total rows), the name is placed into the localized
            // "DataFieldTotal" template. Otherwise the bare data field name is used.
            _worksheet.SetValue(row, column,
                pivotTable.SummationValuesPivotField.Orientation == (isTotalColumn ? PivotFieldOrientation.Column : PivotFieldOrientation.Row)
                    ? string.Format(
                        Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.DataFieldTotal"),
                        dataField.Name)
                    : dataField.Name);
        }

        // Compact-layout row totals keep their alignment. Other totals are centred horizontally
        // when merging, and also vertically for total columns or all-tabular row fields.
        if (isTotalColumn || !pivotLayout.IsCompactLayout)
        {
            if (PivotTable.MergeLabels)
            {
                var range = _worksheet.Range(row, column, true);
                range.HorizontalAlignment = HorizontalAlignment.Center;
                if (isTotalColumn || pivotLayout.IsAllTabularLayoutRowField)
                {
                    range.VerticalAlignment = VerticalAlignment.Center;
                }
            }
        }
    }

    protected override void GenerateValueFieldCell(PivotLayout pivotLayout, int row, int column, double value, int numFmtId)
    {
        // Uses the same out-of-sheet check as GenerateHeaderCell.
        if (!_worksheet.IsValid(row, column))
        {
            pivotLayout.CannotSpill = true;
            return;
        }

        _worksheet.SetValue(row, column, value);
        // A format id of 0 or below leaves the cell's existing number format.
        if (numFmtId > 0)
        {
            _worksheet.Range(row, column).ApplyNumberFormat(numFmtId);
        }
    }

    protected override void GenerateValueFieldCell(int row, int column, string text)
    {
        // A null text leaves the cell untouched.
        if (text != null)
            _worksheet.SetValue(row, column, text);
    }

    protected override void GenerateValueFieldCell(int row, int column, CalcError error)
    {
        _worksheet.SetValue(row, column, error, false, out _, false, 131072);
    }

    protected override void GenerateRowFieldLabel(int row, int column, PivotField field)
    {
        // Writes the field caption; only row fields are centred, and only when labels are merged.
        _worksheet.SetValue(row, column, field.Caption);
        if (field.Orientation == PivotFieldOrientation.Row && PivotTable.MergeLabels)
        {
            var range = _worksheet.Range(row, column);
            range.HorizontalAlignment = HorizontalAlignment.Center;
        }
    }

    /// <summary>
    /// Writes a subtotal label and formats it like a non-caption header cell. field must be
    /// non-null, because SetAlignmentAndWrapText reads its orientation.
    /// </summary>
    protected override void GenerateHeaderSubtotalCell(PivotLayout pivotLayout, PivotField field, int row, int column, int indent,
        string label)
    {
        _worksheet.SetValue(row, column, label);
        var range = _worksheet.Range(row, column);
        SetAlignmentAndWrapText(pivotLayout, range, field);
        if (indent != 0)
        {
            range.IndentLevel = indent;
        }
    }

    /// <summary>
    /// Turns a value into display text. Errors and logicals become their formula text, and empty or
    /// null text and Empty values become EMPTY_VALUE_STRING. Numbers and dates use the field's
    /// display format and the workbook culture, falling back to ToString when there is no field or
    /// formatting fails. Any other type returns null.
    /// </summary>
    internal static string FormatValue(Worksheet worksheet, PivotField field, PivotValue value)
    {
        switch (value.Type)
        {
            case PivotValueType.Error:
                return FormulaEngine.UnparseError(value.Error);
            case PivotValueType.Logical:
                return value.Logical ? "TRUE" : "FALSE";
            case PivotValueType.Text:
                string text = value.Text;
                return string.IsNullOrEmpty(text) ? PivotTableCustomFilter.EMPTY_VALUE_STRING : text;
            case PivotValueType.Empty:
                return PivotTableCustomFilter.EMPTY_VALUE_STRING;
            case PivotValueType.Number:
                if (field != null)
                {
                    // Negative format ids are clamped to 0 before the formatter is looked up.
                    int numFmtId = Math.Max(0, field.DisplayNumberFormatId);
                    var workbook = worksheet._workbook;
                    var result = workbook._styles.GetFormatter(numFmtId, workbook._workbookSet.Culture)
                        .Format(value.Number, workbook.FormatOptions);
                    if (result.Success)
                        return result.Text;
                }

                return value.Number.ToString();
            case PivotValueType.DateTime:
                if (field != null)
                {
                    int numFmtId = Math.Max(0, field.DisplayNumberFormatId);
                    var workbook = worksheet._workbook;
                    // The date is formatted as its OLE Automation serial. When the field has no
                    // format, a serial below 1 is a time-only value and gets the time format;
                    // anything larger gets the date format. For example, a time of noon on the
                    // base day gives 0.5 and therefore format 19.
                    double date = value.DateTime.ToOADate();
                    if (numFmtId == 0)
                        numFmtId = date < 1 ? /*hh:mm:ss*/ 19 : /*d/m/yyyy*/ 14;
                    var result = workbook._styles.GetFormatter(numFmtId, workbook._workbookSet.Culture)
                        .Format(date, workbook.FormatOptions);
                    if (result.Success)
                        return result.Text;
                }

                return value.DateTime.ToString();
        }

        return null;
    }

    /// <summary>
    /// Instance entry point that uses this generator's worksheet.
    /// </summary>
    protected override string FormatValue(PivotField field, PivotValue value)
    {
        return FormatValue(_worksheet, field, value);
    }

    /// <summary>
    /// Number formatting for display items; unlike the static overload it dereferences field
    /// without a null check.
    /// </summary>
    private string FormatValue(PivotField field, double number)
    {
        int numFmtId = Math.Max(0, field.DisplayNumberFormatId);
        var workbook = _worksheet._workbook;
        var result = workbook._styles.GetFormatter(numFmtId, workbook._workbookSet.Culture)
            .Format(number, workbook.FormatOptions);
        return result.Success ? result.Text : number.ToString();
    }

    /// <summary>
    /// Passes the DateTime itself to the formatter, with no serial conversion and no default date
    /// or time format when the id is 0.
    /// </summary>
    private string FormatValue(PivotField field, DateTime date)
    {
        int numFmtId = Math.Max(0, field.DisplayNumberFormatId);
        var workbook = _worksheet._workbook;
        var result = workbook._styles.GetFormatter(numFmtId, workbook._workbookSet.Culture)
            .Format(date, workbook.FormatOptions);
        return result.Success ? result.Text : date.ToString();
    }

    /// <summary>
    /// Display text for a layout node's value. Numbers and dates use the node's field format. Empty
    /// text and every unlisted type fall through to EMPTY_VALUE_STRING, and SharedIndex throws.
    /// </summary>
    protected override string GetDisplayFieldItemCore(PivotLayoutNode layoutNode)
    {
        var value = layoutNode.Value;

        switch (value.Type)
        {
            case PivotValueType.Error:
                return FormulaEngine.UnparseError(value.Error);
            case PivotValueType.Logical:
                return value.Logical ? "TRUE" : "FALSE";
            case PivotValueType.Number:
                return FormatValue(layoutNode.Field, value.Number);
            case PivotValueType.DateTime:
                return FormatValue(layoutNode.Field, value.DateTime);
            case PivotValueType.SharedIndex:
                throw new NotImplementedException();
            case PivotValueType.Text:
                var text = value.Text;
                return string.IsNullOrEmpty(text) ? PivotTableCustomFilter.EMPTY_VALUE_STRING : text;
        }

        return PivotTableCustomFilter.EMPTY_VALUE_STRING;
    }

    /// <summary>
    /// Writes a typed value and its number format into one cell. The Number and DateTime branches
    /// read field.DisplayNumberFormatId, so field must be non-null for those types.
    /// </summary>
    private void SetPivotValue(int row, int column, PivotField field, PivotValue value, bool errorAsText = false)
    {
        switch (value.Type)
        {
            case PivotValueType.Error:
                _worksheet.SetValue(row, column, value.Error, false, false, true);
                break;
            case PivotValueType.Logical:
                _worksheet.SetValue(row, column, value.Logical, false, false, true);
                break;
            case PivotValueType.Number:
                _worksheet.SetValue(row, column, value.Number);
                // Unlike the DateTime branch, a number without a positive format id keeps the
                // cell's current format.
                int numFmtId = field.DisplayNumberFormatId;
                if (numFmtId > 0)
                    _worksheet.Range(row, column).ApplyNumberFormat(numFmtId);
                break;
            case PivotValueType.DateTime:
                // The format is chosen and applied before the value is written. It is the field's
                // own format when set; otherwise it is the culture's built-in time format for
                // serials under 1, or the date format.
                double dateTime = value.DateTime.ToOADate();
                numFmtId = field.DisplayNumberFormatId;
                var workbook = _worksheet._workbook;
                var numberFormat = numFmtId > 0 ? workbook._styles.GetNumberFormat(numFmtId) :
                    BuiltInNumberFormats.GetBuiltInNumberFormat(dateTime < 1 ? 19 : 14, workbook.WorkbookSet.Culture);
                _worksheet.Range(row, column).ApplyNumberFormat(numberFormat);
                // For a negative serial shown with a time-only format, only the fraction is kept.
                // For example, -1.25 has floor -2, and -1.25 + 2 gives 0.75, which displays as a
                // time.
                if (dateTime < 0)
                {
                    var formatter = numberFormat.GetFormatter(workbook, null);
                    if (formatter != null && !formatter.ContainsDateFormat() && formatter.ContainsTimeFormat())
                    {
                        dateTime = dateTime + -Math.Floor(dateTime);
                    }
                }
                _worksheet.SetValue(row, column, dateTime);
                break;
            case PivotValueType.Text:
            case PivotValueType.Empty:
                // Only a null text is replaced by EMPTY_VALUE_STRING here; an empty string is
                // written as it is.
                string text = value.Type == PivotValueType.Text ? value.Text : null;
                if (text == null)
                {
                    text = PivotTableCustomFilter.EMPTY_VALUE_STRING;
                }

                _worksheet.SetValue(row, column, text);
                // Group fields store their items as text, so their number format is applied to the
                // text cell as well.
                if (field != null && field.CacheField != null && field.CacheField.IsGroupField)
                {
                    numFmtId = field.DisplayNumberFormatId;
                    if (numFmtId > 0)
                    {
                        _worksheet.Range(row, column).ApplyNumberFormat(numFmtId);
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Writes the raw typed value with no number format and no substitution for empty text;
    /// SharedIndex throws.
    /// </summary>
    private void SetValue(int row, int column, PivotValue value)
    {
        switch (value.Type)
        {
            case PivotValueType.Error:
                _worksheet.SetValue(row, column, value.Error, false, false, true);
                break;
            case PivotValueType.Logical:
                _worksheet.SetValue(row, column, value.Logical, false, false, true);
                break;
            case PivotValueType.Number:
                _worksheet.SetValue(row, column, value.Number);
                break;
            case PivotValueType.DateTime:
                _worksheet.SetValue(row, column, value.DateTime);
                break;
            case PivotValueType.SharedIndex:
                throw new NotImplementedException();
            default:
                _worksheet.SetValue(row, column, value.Text);
                break;
        }
    }

    /// <summary>
    /// Writes one value into every cell of the rectangle. Null or empty text becomes
    /// EMPTY_VALUE_STRING, and SharedIndex throws.
    /// </summary>
    private void SetFieldItem(int row, int column, int row2, int column2, PivotValue value)
    {
        switch (value.Type)
        {
            case PivotValueType.Error:
                _worksheet.SetValue(row, column, row2, column2, value.Error);
                break;
            case PivotValueType.Logical:
                _worksheet.SetValue(row, column, row2, column2, value.Logical);
                break;
            case PivotValueType.Number:
                _worksheet.SetValue(row, column, row2, column2, value.Number);
                break;
            case PivotValueType.DateTime:
                _worksheet.SetValue(row, column, row2, column2, value.DateTime);
                break;
            case PivotValueType.SharedIndex:
                throw new NotImplementedException();
            default:
                var text = value.Text;
                if (string.IsNullOrEmpty(text))
                    text = PivotTableCustomFilter.EMPTY_VALUE_STRING;
                _worksheet.SetValue(row, column, row2, column2, text);
                break;
        }
    }

    /// <summary>
    /// Rectangle form of SetValue: raw typed value, text written as is.
    /// </summary>
    private void SetValue(int row, int column, int row2, int column2, PivotValue value)
    {
        switch (value.Type)
        {
            case PivotValueType.Error:
                _worksheet.SetValue(row, column, row2, column2, value.Error);
                break;
            case PivotValueType.Logical:
                _worksheet.SetValue(row, column, row2, column2, value.Logical);
                break;
            case PivotValueType.Number:
                _worksheet.SetValue(row, column, row2, column2, value.Number);
                break;
            case PivotValueType.DateTime:
                _worksheet.SetValue(row, column, row2, column2, value.DateTime);
                break;
            case PivotValueType.SharedIndex:
                throw new NotImplementedException();
            default:
                _worksheet.SetValue(row, column, row2, column2, value.Text);
                break;
        }
    }

    /// <summary>
    /// Merges the label cells beside collapsed nodes that have summation children. Each pass takes
    /// a one-cell-wide slice at offset count2ndRow past the node's start: a column for row nodes
    /// (isRow) or a row for column nodes. Slices of consecutive qualifying nodes are joined, and a
    /// non-qualifying node or the end of the list merges what has been gathered. Passes repeat
    /// while a node's field still has label levels before the values field.
    /// </summary>
    private void MergeSummationNode(PivotLayout pivotLayout, PivotLayoutNode[] layoutNodes, int count, bool isRow)
    {
        Reference currentRange = Reference.Empty;
        int count2ndRow = 1;

        while (true)
        {
            bool mergeNextRow = false;

            for (int i = 0; i < count; i++)
            {
                PivotLayoutNode node = layoutNodes[i];
                if (node.IsCollapsed() && node.SummationNodeCount > 0 && ShouldMergePivotField(pivotLayout, node.Field))
                {
                    if (!node.Field.IsSummationValuesPivotFieldAfter(true))
                    {
                        // Decides whether another pass at the next offset is needed. For example,
                        // a field at Position 0 with the values field at Position 3 gives 0+1 < 2,
                        // so pass 2 runs; then 0+2 < 2 fails, and passes stop after offsets 1 and
                        // 2.
                        if (!mergeNextRow && node.Field.Position + count2ndRow < PivotTable.SummationValuesPivotField.Position - 1)
                        {
                            mergeNextRow = true;
                        }

                        Reference nodeRange = node.Range;

                        if (currentRange.IsEmpty())
                        {
                            currentRange = new Reference(isRow ? nodeRange.Row : nodeRange.Row + count2ndRow,
                                isRow ? nodeRange.Column + count2ndRow : nodeRange.Column,
                                isRow ? nodeRange.Row2 : nodeRange.Row + count2ndRow,
                                isRow ? nodeRange.Column + count2ndRow : nodeRange.Column2);
                        }
                        else
                        {
                            nodeRange = new Reference(isRow ? nodeRange.Row : nodeRange.Row + count2ndRow,
                                isRow ? nodeRange.Column + count2ndRow : nodeRange.Column,
                                isRow ? nodeRange.Row2 : nodeRange.Row + count2ndRow,
                                isRow ? nodeRange.Column + count2ndRow : nodeRange.Column2);

                            Reference newRange;
                            // A slice that cannot be joined to the current range is dropped, and
                            // the current range stays as it was.
                            if (currentRange.TryMerge(ref nodeRange, out newRange))
                            {
                                currentRange = newRange;
                            }
                        }
                    }
                    else
                    {
                        // When the values field comes after this field, each summation child is
                        // merged on its own. Its range is extended to the last column of the row
                        // fields (rows) or the last row of the column fields (columns).
                        for (int childIndex = 0, childCount = node.SummationNodeCount; childIndex < childCount; childIndex++)
                        {
                            var summationNode = node.GetSummationNode(childIndex);
                            var newRange = summationNode.Range;
                            if (isRow)
                            {
                                newRange.Column2 = pivotLayout.RowFieldsRange.Column2;
                            }
                            else
                            {
                                newRange.Row2 = pivotLayout.ColumnFieldsRange.Row2;
                            }
                            Merge(newRange.Row, newRange.Column, newRange.Row2, newRange.Column2);
                        }
                    }
                }
                else if (!currentRange.IsEmpty())
                {
                    Merge(currentRange.Row, currentRange.Column, currentRange.Row2, currentRange.Column2);
                    currentRange = Reference.Empty;
                }
            }

            // Flushes the run still open at the end of the node list.
            if (!currentRange.IsEmpty())
            {
                Merge(currentRange.Row, currentRange.Column, currentRange.Row2, currentRange.Column2);
                currentRange = Reference.Empty;
            }

            if (!mergeNextRow)
                break;
            
            count2ndRow++;
            mergeNextRow = false;
        }
    }

    public override void Generate(int row, int column, PivotLayout pivotLayout)
    {
        // CannotSpill is set by GenerateHeaderCell and GenerateValueFieldCell when a cell falls
        // outside the sheet. It is checked after the base pass, so a table that does not fit gets
        // no location, offsets or merges.
        base.Generate(row, column, pivotLayout);
        if (pivotLayout.CannotSpill)
        {
            return;
        }

        var pivotTable = PivotTable;
        var sheetPivotTable = (SpreadsheetPivotTable)pivotTable;
        // A table with no fields of any kind becomes an 18-row by 3-column placeholder, clamped to
        // the sheet's last row and column, outlined by ApplyEmptyStyleBorder.
        if (sheetPivotTable.PageFieldCount == 0 && sheetPivotTable.ColumnFieldCount == 0 && sheetPivotTable.RowFieldCount == 0 && sheetPivotTable.DataFieldCount == 0)
        {
            int maxRow = Math.Min(row + 18 - 1, _worksheet.RowCount - 1);
            int maxCol = Math.Min(column + 3 - 1, _worksheet.ColumnCount - 1);
            sheetPivotTable._location = new RangeReference(row, column, CellRelation.Absolute, maxRow, maxCol, CellRelation.Absolute);
            ApplyEmptyStyleBorder(sheetPivotTable._location);
            return;
        }

        var range = pivotLayout.Range;
        sheetPivotTable._location = (RangeReference)range;
        var table = (IPivotTable)sheetPivotTable;
        // _firstHeaderRow is an offset from the table's top row. It depends on where the values
        // field sits and on whether field captions are displayed.
        if (pivotLayout.IsSummationValuesPivotFieldInColumn)
        {
            if (pivotTable.ColumnFieldCount == 1)
            {
                sheetPivotTable._firstHeaderRow = table.DisplayFieldCaptions ? (pivotTable.ShowValuesRow ? 1 : 0) : 0;
            }
            else
            {
                sheetPivotTable._firstHeaderRow = table.DisplayFieldCaptions ? 1 : 0;
            }
        }
        else if (pivotLayout.IsSummationValuesPivotFieldInRow)
        {
            sheetPivotTable._firstHeaderRow = table.DisplayFieldCaptions ? 1 : 0;
        }
        else
        {
            // && binds tighter than ||, so this is 1 when there are data fields with row fields
            // (or with no column fields), or when captions are shown and any row or column field
            // exists. For example, no data fields, one column field and captions shown gives 1.
            sheetPivotTable._firstHeaderRow = pivotTable.DataFieldCount > 0 && (pivotTable.RowFieldCount > 0 || pivotTable.ColumnFieldCount == 0) || table.DisplayFieldCaptions && (pivotTable.RowFieldCount > 0 || pivotTable.ColumnFieldCount > 0) ? 1 : 0;
        }

        var pageFilterRange = pivotLayout.FilterRange;
        if (pageFilterRange.IsEmpty())
        {
            sheetPivotTable._rowPageCount = sheetPivotTable._colPageCount = 0;
        }
        else
        {
            sheetPivotTable._rowPageCount = pageFilterRange.RowCount;
            // Column page count from the filter area's width. For example, a 5-column filter range
            // gives (5 + 1) / 3 = 2.
            sheetPivotTable._colPageCount = (pageFilterRange.ColumnCount + 1) / 3;
        }

        var dataRange = pivotLayout.DataRange;
        // Data offsets are relative to the table's top-left cell. With no data area, the first
        // data column is the table's width and the first data row is 1.
        sheetPivotTable._firstDataCol = dataRange.IsEmpty() ? range.ColumnCount : dataRange.Column - range.Column;
        sheetPivotTable._firstDataRow = dataRange.IsEmpty() ? 1 : dataRange.Row - range.Row;

        // Merge cells
        if (pivotTable.MergeLabels)
        {
            // Only the first _size entries of the inner array are visited.
            var rowLayoutNodes = pivotLayout.ColumnLayoutNodes;
            int count = rowLayoutNodes._size;
            PivotLayoutNode[] nodes = rowLayoutNodes._innerArray;
            for (int i = 0; i < count; i++)
            {
                MergeLabel(nodes[i], pivotLayout);
            }

            // The RowLayoutNodes list is the one passed with isRow true to MergeSummationNode
            // below.
            var colLayoutNodes = pivotLayout.RowLayoutNodes;
            nodes = colLayoutNodes._innerArray;
            count = colLayoutNodes._size;
            for (int i = 0; i < count; i++)
            {
                MergeLabel(nodes[i], pivotLayout);
            }

            // Summation merges run after the recursive label merges.
            MergeSummationNode(pivotLayout, colLayoutNodes._innerArray, colLayoutNodes._size, true);
            MergeSummationNode(pivotLayout, rowLayoutNodes._innerArray, rowLayoutNodes._size, false);

            // In an all-tabular layout, each grand total row is merged from its first column up to
            // the column just before the column-fields range. Each row is merged separately, so
            // rows stay distinct.
            if (!pivotLayout.GrandTotalRowRange.IsEmpty() && pivotLayout.IsAllTabularLayoutRowField)
            {
                var grandTotalRange = pivotLayout.GrandTotalRowRange;
                grandTotalRange.Column2 = pivotLayout.ColumnFieldsRange.Column - 1;
                for (var r = grandTotalRange.Row; r <= grandTotalRange.Row2; r++)
                    Merge(r, grandTotalRange.Column, r, grandTotalRange.Column2);
            }

            if (pivotTable.ShowHeaders)
            {
                // When headers are shown, each grand total column is merged on its own, from the
                // grand total's first row down to the last column-header row.
                if (!pivotLayout.GrandTotalColumnRange.IsEmpty())
                {
                    var grandTotalRange = pivotLayout.GrandTotalColumnRange;
                    grandTotalRange.Row2 = pivotLayout.ColumnHeaderRowRange.Row2;
                    for (var c = grandTotalRange.Column; c <= grandTotalRange.Column2; c++)
                        Merge(grandTotalRange.Row, c, grandTotalRange.Row2, c);
                }
            }
        }
    }

    /// <summary>
    /// Outlines a placeholder rectangle with thin borders in two colours, filling one Border value
    /// per block. It covers the top-left cell, the left column, a middle column, the right column
    /// and the bottom row. Interior rows are drawn only when there are more than 2 rows. The middle
    /// column is drawn only when the rectangle is exactly 3 columns wide, which is not the case
    /// when it was clamped at the sheet's right edge.
    /// </summary>
    private void ApplyEmptyStyleBorder(RangeReference reference)
    {
        var sheet = _worksheet;
        int row = reference.Row;
        int column = reference.Column;
        int toRow = reference.Row2;
        int toColumn = reference.Column2;
        int rowCount = reference.RowCount;
        int columnCount = reference.ColumnCount;
        BorderLine indexedBorderLine = new BorderLine(BorderLineStyle.Thin, Color.FromArgb(-6710887));
        Border indexedBorder = Border.NoBorder;
        indexedBorder.Top = indexedBorderLine;
        indexedBorder.Left = indexedBorderLine;
        BorderLine indexedBorderLine2 = new BorderLine(BorderLineStyle.Thin, Color.FromIndexedColor(57));
        sheet.Cells[row, column].Borders.ApplyBorder(indexedBorder);
        if (rowCount > 2)
        {
            indexedBorder = Border.NoBorder;
            indexedBorder.Left = new BorderLine(BorderLineStyle.Thin, Color.FromArgb(-6710887));
            indexedBorder.Top = indexedBorderLine2;
            sheet.Cells[row + 1, column, toRow - 1, column].Borders.ApplyBorder(indexedBorder);
        }

        if (columnCount == 3)
        {
            int num42 = column + 1;
            indexedBorder = Border.NoBorder;
            indexedBorder.Left = new BorderLine(BorderLineStyle.Thin, Color.FromIndexedColor(57));
            indexedBorder.Top = new BorderLine(BorderLineStyle.Thin, Color.FromArgb(-6710887));
            sheet.Cells[row, num42].Borders.ApplyBorder(indexedBorder);
            if (rowCount > 2)
            {
                indexedBorder = Border.NoBorder;
                indexedBorderLine = new BorderLine(BorderLineStyle.Thin, Color.FromIndexedColor(57));
                indexedBorder.Top = indexedBorderLine;
                indexedBorder.Left = indexedBorderLine;
                sheet.Cells[row + 1, num42, toRow - 1, num42].Borders.ApplyBorder(indexedBorder);
            }
        }

        indexedBorder = Border.NoBorder;
        indexedBorder.Left = new BorderLine(BorderLineStyle.Thin, Color.FromIndexedColor(57));
        indexedBorderLine = new BorderLine(BorderLineStyle.Thin, Color.FromArgb(-6710887));
        indexedBorder.Right = indexedBorderLine;
        indexedBorder.Top = indexedBorderLine;
        sheet.Cells[row, toColumn].Borders.ApplyBorder(indexedBorder);
        if (rowCount > 2)
        {
            indexedBorder = Border.NoBorder;
            indexedBorderLine = new BorderLine(BorderLineStyle.Thin, Color.FromIndexedColor(57));
            indexedBorder.Top = indexedBorderLine;
            indexedBorder.Left = indexedBorderLine;
            indexedBorder.Right = new BorderLine(BorderLineStyle.Thin, Color.FromArgb(-6710887));
            sheet.Cells[row + 1, toColumn, toRow - 1, toColumn].Borders.ApplyBorder(indexedBorder);
        }

        indexedBorder = Border.NoBorder;
        indexedBorderLine = new BorderLine(BorderLineStyle.Thin, Color.FromArgb(-6710887));
        indexedBorder.Bottom = indexedBorderLine;
        indexedBorder.Left = indexedBorderLine;
        indexedBorder.Top = new BorderLine(BorderLineStyle.Thin, Color.FromIndexedColor(57));
        // Bottom-left corner, drawn after the left column so its bottom line completes the
        // outline.
        sheet.Cells[toRow, column].Borders.ApplyBorder(indexedBorder);
        if (columnCount == 3)
        {
            indexedBorder = Border.NoBorder;
            indexedBorderLine = new BorderLine(BorderLineStyle.Thin, Color.FromIndexedColor(57));
            indexedBorder.Top = indexedBorderLine;
            indexedBorder.Left = indexedBorderLine;
            indexedBorder.Bottom = new BorderLine(BorderLineStyle.Thin, Color.FromArgb(-6710887));
            sheet.Cells[toRow, column + 1].Borders.ApplyBorder(indexedBorder);
        }

        indexedBorder = Border.NoBorder;
        indexedBorderLine = new BorderLine(BorderLineStyle.Thin, Color.FromIndexedColor(57));
        indexedBorder.Top = indexedBorderLine;
        indexedBorder.Left = indexedBorderLine;
        indexedBorderLine = new BorderLine(BorderLineStyle.Thin, Color.FromArgb(-6710887));
        indexedBorder.Right = indexedBorderLine;
        indexedBorder.Bottom = indexedBorderLine;
        // Bottom-right corner: top and left lines in one colour, right and bottom lines in the
        // other.
        sheet.Cells[toRow, toColumn].Borders.ApplyBorder(indexedBorder);
    }

    /// <summary>
    /// Column fields are always merged and page fields never are. Row fields are merged only when
    /// neither the Compact nor the Outline option bit is set and all row fields use the tabular
    /// layout.
    /// </summary>
    private bool ShouldMergePivotField(PivotLayout pivotLayout, PivotField field)
    {
        if (field.Orientation == PivotFieldOrientation.Column)
        {
            return true;
        }
        else if (field.Orientation == PivotFieldOrientation.Page)
        {
            return false;
        }
        else
        {
            // True when both option bits are clear, despite the variable's name.
            bool isOutline = (PivotTable.Options & (PivotTableOptions.Compact | PivotTableOptions.Outline)) == 0;
            return isOutline && pivotLayout.IsAllTabularLayoutRowField;
        }
    }

    /// <summary>
    /// Recursively merges a node's label cells, then its children, blank row and subtotal cells.
    /// The blank row and subtotal steps run even when the node's own range is empty.
    /// </summary>
    protected void MergeLabel(PivotLayoutNode layoutNode, PivotLayout pivotLayout)
    {
        Reference landedRange = layoutNode.Range;
        var field = layoutNode.Field;
        if (!landedRange.IsEmpty())
        {
            if (ShouldMergePivotField(pivotLayout, layoutNode.Field))
            {
                int row = landedRange.Row;
                int col = landedRange.Column;
                int row2 = landedRange.Row2;
                int col2 = landedRange.Column2;
                switch (field.Orientation)
                {
                    case PivotFieldOrientation.Row:
                        if (!landedRange.IsOneCell())
                        {
                            // A collapsed row node with summation children merges only its first
                            // column; MergeSummationNode merges the columns beside it.
                            if (layoutNode.IsCollapsed() && layoutNode.SummationNodeCount > 0)
                            {
                                Merge(row, col, row2, col);
                            }
                            else
                            {
                                Merge(row, col, row2, col2);
                            }
                        }

                        break;
                    case PivotFieldOrientation.Column:
                        // A hidden-detail column item is cut to a single row when the values field
                        // follows it. Otherwise it reaches down to the last column-header row.
                        if (field.GetFieldItem(layoutNode.ItemIndex).HideDetail)
                        {
                            row2 = field.IsSummationValuesPivotFieldAfter(false) ? row : pivotLayout.ColumnHeaderRowRange.Row2;
                        }

                        // With captions hidden and no data field at the corner, the labels sit one
                        // row lower. Both rows are moved down, clamped to the last column-header
                        // row.
                        if (!field.PivotTable.DisplayFieldCaptions && !pivotLayout.ShowDataFieldAtCorner)
                        {
                            int totalRows = pivotLayout.ColumnHeaderRowRange.Row2;
                            row = Math.Min(row + 1, totalRows);
                            row2 = Math.Min(row2 + 1, totalRows);
                        }

                        // A single-cell range is not merged.
                        if (row != row2 || col != col2)
                        {
                            Merge(row, col, row2, col2);
                        }

                        break;
                }
            }

            // Children are visited whether or not this node itself was merged.
            bool isLeaf = layoutNode.IsLeaf();
            if (!isLeaf)
            {
                for (int i = 0, childCount = layoutNode.Count; i < childCount; i++)
                {
                    var childNode = layoutNode[i];
                    MergeLabel(childNode, pivotLayout);
                }
            }
        }

        // In an all-tabular layout the blank row after a node is merged from the node's column to
        // the last row-field column.
        if (layoutNode.BlankRow >= 0 && pivotLayout.IsAllTabularLayoutRowField)
        {
            int totalCol = pivotLayout.RowFieldsRange.Column2;
            int blankRow = layoutNode.BlankRow;
            Merge(blankRow, layoutNode.Range.Column, blankRow, totalCol);
        }

        if (!layoutNode.SubtotalRange.IsEmpty())
        {
            landedRange = layoutNode.SubtotalRange;
            bool isVertical = layoutNode.Field.Orientation == PivotFieldOrientation.Column;
            // Subtotals of group fields start one row lower when field captions are hidden.
            int row = layoutNode.Field.CacheField != null && layoutNode.Field.CacheField.IsGroupField
                ? (PivotTable.DisplayFieldCaptions ? landedRange.Row : landedRange.Row + 1)
                : landedRange.Row;
            int col = landedRange.Column;
            // Column subtotals are merged per column down to the last header row; tabular row
            // subtotals are merged per row up to the column before the column fields.
            if (isVertical)
            {
                int totalRow = pivotLayout.ColumnHeaderRowRange.Row2;
                for (int c = col, totalCol = landedRange.Column2; c <= totalCol; c++)
                {
                    Merge(row, c, totalRow, c);
                }
            }
            else if (pivotLayout.IsAllTabularLayoutRowField)
            {
                int totalCol = pivotLayout.ColumnFieldsRange.Column - 1;
                for (int r = landedRange.Row; r <= landedRange.Row2; r++)
                {
                    Merge(r, col, r, totalCol);
                }
            }
        }
    }

    private void Merge(int row, int column, int row2, int column2)
    {
        // Only a successful merge is centred both ways and wrapped; a failed merge leaves the
        // cells as they were, without any error.
        var range = _worksheet._layoutManager.Merge(row, column, row2, column2, false, true, false, false, true, false);
        if (range.Success)
        {
            var r = _worksheet.Range(row, column, row2, column2, true);
            r.HorizontalAlignment = HorizontalAlignment.Center;
            r.VerticalAlignment = VerticalAlignment.Center;
            r.WrapText = true;
        }
    }
}
