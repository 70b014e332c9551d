/*
 * Keeps a custom autofilter for one worksheet column. It holds up to two comparison criteria
 * joined by AND or OR, and it marks the rows in a range that fail them. ApplyInternal clears the
 * range in the filter-out bitmap. It then walks the column's runs of equally typed data through
 * ColumnDataJumper and sets a bit for each row to hide. An equal or not-equal text criterion
 * without wildcards is tested against each cell's formatted text. In that case the walk also
 * tracks the column's and the sheet's row style intervals, and the local MoveToNextRow ends each
 * segment at a style boundary so a new formatter is chosen. IsMatchedEmpty decides whether empty
 * cells pass. The import methods fill the criteria from BIFF12 records or OpenXML customFilter
 * elements, and ExportExcel writes them back as OpenXML.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Xml;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.CalcEngine;
using System.ComponentModel;
using GrapeCity.Spreadsheet.IO.Biff12;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CustomFilter : Filter
    {
        /// <summary>
        /// First criterion. An operator of CriteriaOperatorType.None marks it as unset; it starts
        /// as CustomFilterCriteria.None.
        /// </summary>
        internal CustomFilterCriteria _firstCriteria = CustomFilterCriteria.None;
        /// <summary>
        /// Second criterion. When its operator is None, ApplyInternal tests only the first
        /// criterion and ExportExcel writes a single customFilter element.
        /// </summary>
        internal CustomFilterCriteria _secondCriteria = CustomFilterCriteria.None;
        /// <summary>
        /// True joins the two criteria with AND, false with OR. It defaults to OR, and with only
        /// one criterion set it has no effect on which rows are hidden.
        /// </summary>
        internal bool _isAndRelationship = false;

        /// <summary>
        /// Leaves both criteria unset so that ImportBiff12 or ImportExcel can fill them.
        /// </summary>
        internal CustomFilter()
        {
        }

        /// <summary>
        /// Used by Clone; takes over both criteria and the AND flag from the source filter.
        /// </summary>
        internal CustomFilter(CustomFilter originFilter)
        {
            this._firstCriteria = originFilter._firstCriteria;
            this._secondCriteria = originFilter._secondCriteria;
            this._isAndRelationship = originFilter._isAndRelationship;
        }

        /// <summary>
        /// Builds a single-criterion OR filter. Unlike the three-argument constructor, it does not
        /// reject a criterion whose operator is None.
        /// </summary>
        public CustomFilter(CustomFilterCriteria criteria)
        {
            this._firstCriteria = criteria;
        }

        /// <summary>
        /// Throws ArgumentNullException when the first criterion has no operator. The second
        /// criterion may be None, which gives a one-criterion filter.
        /// </summary>
        public CustomFilter(CustomFilterCriteria firstCriteria, CustomFilterCriteria secondCriteria, bool and)
        {
            if (firstCriteria._criteria.Operator == CriteriaOperatorType.None)
                throw new ArgumentNullException();
            this._firstCriteria = firstCriteria;
            this._secondCriteria = secondCriteria;
            this._isAndRelationship = and;
        }

        /// <summary>
        /// The setter ignores a value whose operator is None, so the first criterion can be
        /// replaced but never cleared through this property.
        /// </summary>
        public CustomFilterCriteria Criteria1
        {
            get 
            {
                return this._firstCriteria;
            }
            set
            {
                if (value._criteria.Operator != CriteriaOperatorType.None)
                    this._firstCriteria = value;
            }
        }

        /// <summary>
        /// Reads a BIFF12 custom-filters block. A leading int gives the relationship, then child
        /// records are read until BrtEndCustomFilters. The first BrtCustomFilter or
        /// BrtCustomFilter14 record becomes criterion 1, and every later one overwrites criterion
        /// 2. Other record types are skipped.
        /// </summary>
        internal void ImportBiff12(Biff12RecordVisitor record)
        {
            // A stored 0 means AND; any other value means OR.
            this._isAndRelationship = record.ReadInt32() == 0;

            bool first = true;
            while (record.MoveNextRecord())
            {
                switch (record.Type)
                {
                    case RecordType.BrtEndCustomFilters:
                        return;
                    case RecordType.BrtCustomFilter:
                    case RecordType.BrtCustomFilter14:
                        CustomFilterCriteria criteria;
                        // The first byte selects how the value is laid out, and the second byte is
                        // cast directly to CustomFilterOperator.
                        var vt = record.ReadByte();
                        CustomFilterOperator oper = (CustomFilterOperator)record.ReadByte();
                        switch (vt)
                        {
                            // Code 4 reads an XNum as the numeric operand. Code 8 reads one byte
                            // as a boolean (1 is true) and then skips 7 more bytes. Code 6 skips 8
                            // bytes before a wide string.
                            case 4:
                                criteria = new CustomFilterCriteria(oper, record.ReadXNum());
                                break;
                            case 8:
                                criteria = new CustomFilterCriteria(oper, record.ReadByte() == 1);
                                record.Skip(7);
                                break;
                            case 6:
                                record.Skip(8);
                                criteria = new CustomFilterCriteria(oper, record.ReadXLWideString());
                                break;
                            // For code 12 the operator byte that was read is ignored and the
                            // criterion becomes equals " ". Any code not listed becomes
                            // does-not-equal " ", the pattern that the String branch of
                            // ApplyInternal handles specially.
                            case 12:
                                criteria = new CustomFilterCriteria(CustomFilterOperator.Equals, " ");
                                break;
                            default:
                                criteria = new CustomFilterCriteria(CustomFilterOperator.DoesNotEquals, " ");
                                break;
                        }
                        // The first accepted record fills criterion 1; later records fill
                        // criterion 2.
                        if (first)
                        {
                            first = false;
                            this._firstCriteria = criteria;
                        }
                        else
                        {
                            this._secondCriteria = criteria;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Criteria2 getter and setter.
        /// </summary>
        public CustomFilterCriteria Criteria2
        {
            get
            {
                return this._secondCriteria;
            }
            set
            {
                // Setting a value with operator None clears the stored second criterion in place
                // by resetting its operator and value, which turns the filter into a one-criterion
                // filter. Any other value replaces it.
                if (value._criteria.Operator == CriteriaOperatorType.None)
                {
                    this._secondCriteria._criteria.Operator = CriteriaOperatorType.None;
                    this._secondCriteria._criteria.Value = null;
                }
                else
                {
                    this._secondCriteria = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the AND/OR relationship that ApplyInternal, IsMatchedEmpty and ExportExcel
        /// read.
        /// </summary>
        public bool And
        {
            get
            {
                return this._isAndRelationship;
            }
            set
            {
                this._isAndRelationship = value;
            }
        }

        /// <summary>
        /// Returns null for a criterion without an operator. For a text criterion flagged
        /// _useTextAsNumeric, it returns a new PrimitiveValue built from _dStringValue instead of
        /// the stored text. Otherwise it returns the criterion's own value.
        /// </summary>
        private IPrimitiveValue GetPrimitiveValue(CustomFilterCriteria criteria)
        {
            if (criteria.Operator != CustomFilterOperator.None)
            {
                IPrimitiveValue value = criteria.Value;
                PrimitiveValueType type = value.ValueType;
                if (type == PrimitiveValueType.Text && criteria._criteria._useTextAsNumeric)
                {
                    return new PrimitiveValue(criteria._criteria._dStringValue);
                }
                return value;
            }
            return null;
        }

        /// <summary>
        /// Base-class hook that exposes criterion 1's operand via GetPrimitiveValue.
        /// </summary>
        internal override IPrimitiveValue GetPrimitiveValue1()
        {            
            return this.GetPrimitiveValue(this._firstCriteria);
        }

        /// <summary>
        /// Base-class hook that exposes criterion 2's operand; it is null when the second criterion
        /// is unset.
        /// </summary>
        internal override IPrimitiveValue GetPrimitiveValue2()
        {
            return this.GetPrimitiveValue(this._secondCriteria);
        }

        /// <summary>
        /// This filter needs no setup from its owner, so the override is empty.
        /// </summary>
        protected internal override void Initialize(IAutoFilterOwner container)
        {
        }

        /// <summary>
        /// Marks hidden rows from row to row2 in filterOutList using absolute sheet row indices; a
        /// set bit means filtered out. When Init yields no column data, every row counts as empty.
        /// Otherwise each run from the jumper is handled by data type, either through the
        /// formatted-text path or through the direct-value path further down.
        /// </summary>
        internal virtual void ApplyInternal(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
            // Starts the range fully visible, so that later code only has to set bits for failing
            // rows.
            filterOutList.Clear(row, row2);

            Workbook book = worksheet._workbook;
            WorkbookSet bookSet = book._workbookSet;
            SpreadEvaluationContext context = bookSet._calcEngine._evaluationContext;

            ColumnDataJumper jumper = default(ColumnDataJumper);
            ColumnData columnData = jumper.Init(worksheet, column, column, row, row2, false, true);
            // With no column data at all, the whole range either stays visible (empty cells
            // satisfy the filter) or is hidden at once. This return comes before AllocValue, so
            // nothing needs releasing.
            if (columnData == null)
            {
                if (this.IsMatchedEmpty())
                    return;

                filterOutList.Fill(row, row2);
                return;
            }

            Styles styles = book._styles;
            WorkbookStyleStorage workbookStyleStorage = styles._workbookStyleStorage;
            StyleDataStorage styleStorage = workbookStyleStorage._styleDatas;
            StyleData[] styleStorageValueLookup = styleStorage._valueLookup;
            WorksheetStyleStorage worksheetStyleStorage = worksheet._styleStorage;
            SharedStringTable stringTable = book._sharedStrings;

            StyleData data;
            data = StyleData.Empty;
            // Resolves the column's composite style to get its number format. int.MinValue means
            // no format is set, and then the Normal style's format is used.
            worksheetStyleStorage.GetCompositeInfo(styles._compositors, -1, column, ref data, false);
            int defaultFormat = data._numberFormatID;
            if (defaultFormat == int.MinValue) defaultFormat = workbookStyleStorage._normalStyleData._numberFormatID;
            if (defaultFormat == int.MinValue) defaultFormat = workbookStyleStorage._normalStyleData._numberFormatID;

            IFormatter formatter;
            bool isGeneralFormatter;
            // Format ID 0 or an unresolved ID uses the culture's General formatter. Otherwise the
            // formatter is looked up, and IsGeneral reports whether it still behaves as General,
            // which the String branch uses to skip reformatting.
            if (defaultFormat == 0 || defaultFormat == int.MinValue)
            {
                isGeneralFormatter = true;
                formatter = Formatter.GetGeneral(bookSet.Culture, bookSet.LanguagePackage, bookSet);
            }
            else
            {
                formatter = styles.GetFormatter(defaultFormat, bookSet.Culture);
                isGeneralFormatter = formatter.IsGeneral();
            }

            IFormatter formatter2;
            bool isGeneralFormatter2;

            // When true, only criterion 1 is evaluated in every branch below.
            bool isSecondEmptyCriteria = this._secondCriteria._criteria.Operator == CriteriaOperatorType.None;

            // A pooled Value reused for every non-primitive cell. It must be returned through
            // DeallocValue at the end of the method.
            Value value = context.AllocValue();
            // True when criterion 1 is an equal or not-equal comparison against wildcard-free
            // text. For such a criterion, numbers and other values are tested as the text their
            // number format produces rather than as raw values.
            bool isFirstTextWildcard = this._firstCriteria._criteria.FilterValueType == ValueType.Text
                && !this._firstCriteria._criteria.StringContainWildCard && (
                this._firstCriteria._criteria.Operator == CriteriaOperatorType.EqualTo ||
                this._firstCriteria._criteria.Operator == CriteriaOperatorType.NotEqualTo);
            // The same test for criterion 2, which is false whenever the second criterion is
            // unset.
            bool isSecondTextWildcard = !isSecondEmptyCriteria && this._secondCriteria._criteria.FilterValueType == ValueType.Text 
                && !this._secondCriteria._criteria.StringContainWildCard && (
                this._secondCriteria._criteria.Operator == CriteriaOperatorType.EqualTo || 
                this._secondCriteria._criteria.Operator == CriteriaOperatorType.NotEqualTo);
            // When either criterion works on formatted text, a formatter is needed for each row,
            // so column and row style intervals are tracked during the walk.
            bool isTextWildcard = isFirstTextWildcard || isSecondTextWildcard;

            IntervalArray<int> columnStyles;            
            bool hasColumnStyle;
            int columnStartRow, columnEndRow, columnFormatter;
            int arrayIndex;
            // Finds the first style interval of this column that has a number format, searching
            // from row - 1. It returns -1 when there is none, and otherwise gives the interval's
            // start row, end row and format ID.
            if (isTextWildcard && ((columnStyles = worksheetStyleStorage._cellStyles[column]) != null))
            {
                arrayIndex = FirstNonEmptyFormatterBlock(worksheetStyleStorage, styleStorageValueLookup, columnStyles, row - 1, out columnStartRow, out columnEndRow, out columnFormatter);
                hasColumnStyle = arrayIndex != -1;
            }
            else
            {
                // Without style tracking, int.MaxValue sentinels make the coverage checks (start
                // <= currentRow) always fail, so the default formatter is used.
                columnStyles = null;
                columnFormatter = int.MinValue;
                columnEndRow = columnStartRow = int.MaxValue;
                arrayIndex = -1;
                hasColumnStyle = false;
            }

            IntervalArray<int> rowStyles;
            bool hasRowStyle;
            int rowStartRow, rowEndRow, rowFormatter;
            int rowArrayIndex;
            // Sheet-wide row styles are tracked as a second cursor in parallel with the column's
            // intervals.
            if (isTextWildcard)
            {
                rowStyles = worksheetStyleStorage._rowStyles;

                rowArrayIndex = FirstNonEmptyFormatterBlock(worksheetStyleStorage, styleStorageValueLookup, rowStyles, row - 1, out rowStartRow, out rowEndRow, out rowFormatter);
                hasRowStyle = rowArrayIndex != -1;
            }
            else
            {
                rowStyles = null;
                rowFormatter = int.MinValue;
                rowStartRow = rowEndRow = int.MaxValue;
                rowArrayIndex = -1;
                hasRowStyle = false;
            }
            
            bool isAnd = (this._isAndRelationship);
            // When the view hides zeros, numeric zero is treated as an empty cell. The flag is
            // also passed to both criteria through _processZerosAsNull.
            bool processDisplayZeros = !worksheet._view.DisplayZeros;
            // True when empty cells fail the filter, so empty runs and hidden zeros must be
            // marked.
            bool needFilterOutEmptyRows = !this.IsMatchedEmpty();
            Criteria criteria1 = this._firstCriteria._criteria;
            criteria1._processZerosAsNull = processDisplayZeros;
            Criteria criteria2 = this._secondCriteria._criteria;
            criteria2._processZerosAsNull = processDisplayZeros;

            // Takes the entry table from the first Init result; the text-path default branch
            // indexes it with jumper.EntryIndex.
            ColumnData.DataEntry[] dataEntries = columnData._dataBlock.Values;

            // Restarts the walk at row. Each MoveNextBlock yields one run of equally typed cells:
            // RowIndex..RowIndex2 are its sheet rows, and ArrayIndex with Length locate its values
            // in the block's arrays.
            columnData = jumper.Init(worksheet, column, column, row, row2, false, true);

            int currentRow;
            bool checkColumnStyle;

            while (jumper.MoveNextBlock())
            {
                // An empty run is hidden as a whole when empty cells fail the filter.
                if (jumper.DataType == ColumnData.DataType.Empty)
                {
                    if (needFilterOutEmptyRows)
                    {
                        filterOutList.Fill(jumper.RowIndex, jumper.RowIndex2);
                    }
                    // In text mode the style cursors are moved past every interval that ends
                    // inside the empty run, so they match the rows of the next data run.
                    if (isTextWildcard)
                    {
                        if (hasColumnStyle)
                        {
                            while (columnEndRow <= jumper.RowIndex2)
                            {
                                hasColumnStyle = ((arrayIndex = NextNonEmptyFormatterBlock(worksheetStyleStorage, styleStorageValueLookup, columnStyles, arrayIndex, out columnStartRow, out columnEndRow, out columnFormatter)) != -1);
                                if (!hasColumnStyle)
                                    break;
                            }
                        }

                        if (hasRowStyle)
                        {
                            while (rowEndRow <= jumper.RowIndex2)
                            {
                                hasRowStyle = ((rowArrayIndex = NextNonEmptyFormatterBlock(worksheetStyleStorage, styleStorageValueLookup, rowStyles, rowArrayIndex, out rowStartRow, out rowEndRow, out rowFormatter)) != -1);
                                if (!hasRowStyle)
                                    break;
                            }
                        }
                    }
                    continue;
                }

                // Converts an array index to a sheet row as shift + ir. For example, RowIndex 10
                // and ArrayIndex 3 give shift 7, so ir 3 maps to row 10.
                int shift = jumper.RowIndex - jumper.ArrayIndex;

                // Text mode handles the run in segments that share one formatter. The inner loop
                // breaks when MoveToNextRow reports a style boundary, and this loop then resumes
                // at currentRow with a newly chosen formatter.
                if (isTextWildcard)
                {
                    currentRow = jumper.RowIndex;
                    checkColumnStyle = true;
                    int arrayEnd = jumper.ArrayIndex + jumper.Length;

                    while (currentRow - shift < arrayEnd)
                    {
                        int numberFormat;
                        // A column interval covering currentRow wins when checkColumnStyle allows
                        // it. Otherwise a row interval covering it is used, and otherwise the
                        // column default formatter. MoveToNextRow sets checkColumnStyle according
                        // to which kind of boundary was just crossed.
                        if (checkColumnStyle && hasColumnStyle && columnStartRow <= currentRow)
                        {
                            numberFormat = columnFormatter;
                            // A format ID of 0 or int.MinValue is General, so no lookup is needed.
                            isGeneralFormatter2 = numberFormat == int.MinValue || numberFormat == 0;
                            if (isGeneralFormatter2)
                            {
                                formatter2 = Formatter.GetGeneral(bookSet.Culture, bookSet.LanguagePackage, bookSet);
                            }
                            else
                            {
                                // The column format is looked up together with a second format ID:
                                // the covering row interval's format, or the column default when
                                // no row interval covers the row.
                                formatter2 = styles.GetFormatter(numberFormat, hasRowStyle && rowStartRow <= currentRow ? rowFormatter : defaultFormat, bookSet.Culture);
                                isGeneralFormatter2 = formatter2.IsGeneral();
                            }
                        }
                        else if (hasRowStyle && rowStartRow <= currentRow)
                        {
                            numberFormat = rowFormatter;
                            isGeneralFormatter2 = numberFormat == int.MinValue || numberFormat == 0;
                            if (isGeneralFormatter2)
                            {
                                formatter2 = Formatter.GetGeneral(bookSet.Culture, bookSet.LanguagePackage, bookSet);
                            }
                            else
                            {
                                formatter2 = styles.GetFormatter(numberFormat, bookSet.Culture);
                                isGeneralFormatter2 = formatter2.IsGeneral();
                            }
                        }
                        else
                        {
                            formatter2 = formatter;
                            isGeneralFormatter2 = isGeneralFormatter;
                        }

                        switch (jumper.DataType)
                        {
                            // Int32 run in text mode. A zero under hidden zeros counts as empty.
                            // Otherwise each criterion tests either the formatted text or the raw
                            // integer, depending on its own text flag.
                            case ColumnData.DataType.Int32:
                                int[] textInts = jumper.GetInt32Array();
                                for (int ir = currentRow - shift; ir < arrayEnd; ++ir)
                                {
                                    int i = textInts[ir];
                                    if (processDisplayZeros && i == 0)
                                    {
                                        if (needFilterOutEmptyRows)
                                            filterOutList.Set(shift + ir);
                                    }
                                    else if (isSecondEmptyCriteria)
                                    {
                                        if (isFirstTextWildcard)
                                        {
                                            if (!criteria1.IsMatched(worksheet.GetFormattedText(i, formatter2), context))
                                                filterOutList.Set(shift + ir);
                                        }
                                        else if (!criteria1.IsMatched(i, context))
                                        {
                                            filterOutList.Set(shift + ir);
                                        }
                                    }
                                    else
                                    {
                                        // The formatted text is kept so that criterion 2 can reuse
                                        // it instead of formatting the value twice.
                                        string text = null;
                                        bool matched;
                                        if (isFirstTextWildcard)
                                        {
                                            text = worksheet.GetFormattedText(i, formatter2);
                                            matched = criteria1.IsMatched(text, context);
                                        }
                                        else
                                        {
                                            matched = criteria1.IsMatched(i, context);
                                        }

                                        // The second criterion only matters when matched equals
                                        // isAnd. With AND, a true first result still needs the
                                        // second; with OR, a false first result still needs the
                                        // second. For example, under OR a first match keeps the
                                        // row without calling criterion 2.
                                        if (matched == isAnd)
                                        {
                                            if (isSecondTextWildcard)
                                            {
                                                // Reuses the text when criterion 1 already produced
                                                // it; otherwise formats the value now.
                                                if (!isFirstTextWildcard)
                                                    text = worksheet.GetFormattedText(i, formatter2);

                                                matched = this._secondCriteria._criteria.IsMatched(text, context);
                                            }
                                            else
                                            {
                                                matched = this._secondCriteria._criteria.IsMatched(i, context);
                                            }
                                        }

                                        if (!matched)
                                            filterOutList.Set(shift + ir);
                                    }

                                    // Advances currentRow. A true result means a style boundary
                                    // was reached, so the segment ends and the outer loop picks a
                                    // new formatter.
                                    if (MoveToNextRow())
                                        break;
                                }
                                break;
                            // Double run in text mode, handled exactly like the Int32 case but
                            // with double values.
                            case ColumnData.DataType.Double:
                                double[] textDoubles = jumper.GetDoubleArray();
                                for (int ir = currentRow - shift; ir < arrayEnd; ++ir)
                                {
                                    double d = textDoubles[ir];
                                    if (processDisplayZeros && d == 0d)
                                    {
                                        if (needFilterOutEmptyRows)
                                            filterOutList.Set(shift + ir);
                                    }
                                    else if (isSecondEmptyCriteria)
                                    {
                                        if (isFirstTextWildcard)
                                        {
                                            if (!criteria1.IsMatched(worksheet.GetFormattedText(d, formatter2), context))
                                                filterOutList.Set(shift + ir);
                                        }
                                        else if (!criteria1.IsMatched(d, context))
                                        {
                                            filterOutList.Set(shift + ir);
                                        }
                                    }
                                    else
                                    {
                                        string text = null;
                                        bool matched;
                                        if (isFirstTextWildcard)
                                        {
                                            text = worksheet.GetFormattedText(d, formatter2);
                                            matched = criteria1.IsMatched(text, context);
                                        }
                                        else
                                        {
                                            matched = criteria1.IsMatched(d, context);
                                        }

                                        if (matched == isAnd)
                                        {
                                            if (isSecondTextWildcard)
                                            {
                                                if (!isFirstTextWildcard)
                                                    text = worksheet.GetFormattedText(d, formatter2);

                                                matched = this._secondCriteria._criteria.IsMatched(text, context);
                                            }
                                            else
                                            {
                                                matched = this._secondCriteria._criteria.IsMatched(d, context);
                                            }
                                        }

                                        if (!matched)
                                            filterOutList.Set(shift + ir);
                                    }

                                    if (MoveToNextRow())
                                        break;
                                }
                                break;
                            // String run in text mode. An index of 0 or more selects a plain
                            // shared string, and a negative index selects a rich text by its
                            // bitwise complement; for example, -1 gives ~(-1) = 0.
                            case ColumnData.DataType.String:
                                int[] textLookups = jumper.GetInt32Array();
                                string[] stringLookup = stringTable._stringStorage._valueLookup;
                                RichText[] richTextLookup = stringTable._richTextStorage._valueLookup;
                                for (int ir = currentRow - shift; ir < arrayEnd; ++ir)
                                {
                                    int lookup = textLookups[ir];
                                    string text = lookup >= 0 ? stringLookup[lookup] : richTextLookup[~lookup].Text;

                                    if (isSecondEmptyCriteria)
                                    {
                                        if (isFirstTextWildcard)
                                        {
                                            // Text is only run through the formatter when that
                                            // formatter is not General.
                                            if (!isGeneralFormatter2)
                                                text = worksheet.GetFormattedText(text, formatter2);

                                            if (!criteria1.IsMatched(text, context))
                                            {
                                                // When a test fails, it is retried once on the text
                                                // with breakable spaces trimmed. If
                                                // TrimBreakableSpace returns the same instance, the
                                                // retry is skipped and the row is hidden.
                                                string trimmed = CoreRT.TrimBreakableSpace(text);
                                                if (object.ReferenceEquals(trimmed, text) || !criteria1.IsMatched(trimmed, context))
                                                    filterOutList.Set(shift + ir);
                                            }
                                        }
                                        else if (!criteria1.IsMatched(text, context))
                                        {
                                            filterOutList.Set(shift + ir);
                                        }
                                    }
                                    else
                                    {
                                        if (isFirstTextWildcard && !isGeneralFormatter2)
                                            text = worksheet.GetFormattedText(text, formatter2);

                                        bool matched = criteria1.IsMatched(text, context);
                                        if (!matched)
                                        {
                                            string trimmed = CoreRT.TrimBreakableSpace(text);
                                            matched = !object.ReferenceEquals(trimmed, text) && criteria1.IsMatched(trimmed, context);
                                        }

                                        if (matched == isAnd)
                                        {
                                            // In this branch criterion 2 always tests text. The
                                            // text is formatted here only if criterion 1 did not
                                            // already format it.
                                            if (isSecondTextWildcard && !isFirstTextWildcard && !isGeneralFormatter2)
                                                text = worksheet.GetFormattedText(text, formatter2);

                                            matched = this._secondCriteria._criteria.IsMatched(text, context);
                                            if (!matched)
                                            {
                                                string trimmed = CoreRT.TrimBreakableSpace(text);
                                                matched = !object.ReferenceEquals(trimmed, text) && this._secondCriteria._criteria.IsMatched(trimmed, context);
                                            }
                                        }

                                        if (!matched)
                                            filterOutList.Set(shift + ir);
                                    }

                                    if (MoveToNextRow())
                                        break;
                                }
                                break;
                            // Any other data type is read through its DataEntry into the pooled
                            // Value.
                            default:
                                SpreadEvaluationContext bookContext = book.EvaluationContext;
                                ColumnData.DataEntry textEntry = dataEntries[jumper.EntryIndex];
                                for (int ir = currentRow - shift; ir < arrayEnd; ++ir)
                                {
                                    int r = shift + ir;
                                    textEntry.GetValue(bookContext, columnData, r, value, isSecondEmptyCriteria);
                                    if (processDisplayZeros
                                        && value._valueType == ValueType.Number
                                        && value._number == 0d)
                                    {
                                        if (needFilterOutEmptyRows)
                                            filterOutList.Set(r);
                                    }
                                    else if (isSecondEmptyCriteria)
                                    {
                                        // For a formatted-text criterion, the Value is replaced by
                                        // the cell's formatted text before the test.
                                        if (isFirstTextWildcard)
                                            value.SetValue(worksheet.GetFormattedText(value, formatter2));

                                        if (!criteria1.IsMatched(value, context))
                                            filterOutList.Set(r);
                                    }
                                    else
                                    {
                                        string text = null;
                                        bool matched;
                                        // With two criteria, formatted text comes from
                                        // ColumnData.GetText, and raw values are read again with
                                        // the sheet evaluation context.
                                        if (isFirstTextWildcard)
                                        {
                                            text = jumper.ColumnData.GetText(r, formatter2);
                                            matched = criteria1.IsMatched(text, context);
                                        }
                                        else
                                        {
                                            dataEntries[jumper.EntryIndex].GetValue(context, columnData, r, value, false);
                                            matched = criteria1.IsMatched(value, context);
                                        }

                                        if (matched == isAnd)
                                        {
                                            if (isSecondTextWildcard)
                                            {
                                                if (!isFirstTextWildcard)
                                                    text = jumper.ColumnData.GetText(r, formatter2);

                                                matched = this._secondCriteria._criteria.IsMatched(text, context);
                                            }
                                            else
                                            {
                                                // When criterion 1 used formatted text, the raw
                                                // value is reloaded into the Value before criterion
                                                // 2 compares against it.
                                                if (isFirstTextWildcard)
                                                    dataEntries[jumper.EntryIndex].GetValue(context, columnData, r, value, false);

                                                matched = this._secondCriteria._criteria.IsMatched(value, context);
                                            }
                                        }

                                        if (!matched)
                                            filterOutList.Set(r);
                                    }

                                    if (MoveToNextRow())
                                        break;
                                }
                                break;
                        }
                    }
                    continue;
                }

                // Direct path with no text criterion: raw values are compared and no per-row
                // formatter is needed.
                switch (jumper.DataType)
                {
                    case ColumnData.DataType.Int32:
                        int[] ints = jumper.GetInt32Array();

                        if (isSecondEmptyCriteria)
                        {
                            for (int ir = jumper.ArrayIndex, end = ir + jumper.Length; ir < end; ++ir)
                            {
                                int i = ints[ir];
                                if (processDisplayZeros && i == 0)
                                {
                                    if (needFilterOutEmptyRows)
                                        filterOutList.Set(shift + ir);
                                }
                                else if (!criteria1.IsMatched(i, context))
                                {
                                    filterOutList.Set(shift + ir);
                                }
                            }
                        }
                        else
                        {
                            for (int ir = jumper.ArrayIndex, end = ir + jumper.Length; ir < end; ++ir)
                            {
                                int i = ints[ir];
                                bool matched;
                                // A hidden zero counts as empty. It is skipped when empty cells
                                // pass. Otherwise it starts as a failed first match: under AND it
                                // is hidden, while under OR criterion 2 still tests the zero.
                                if (processDisplayZeros && i == 0)
                                {
                                    if (!needFilterOutEmptyRows)
                                        continue;
                                    matched = false;
                                }
                                else
                                {
                                    matched = criteria1.IsMatched(i, context);
                                }

                                // The same AND/OR short-circuit as above: criterion 2 decides only
                                // when criterion 1 did not settle the result.
                                if (matched == isAnd)
                                    matched = criteria2.IsMatched(i, context);

                                if (!matched)
                                    filterOutList.Set(shift + ir);
                            }
                        }
                        break;
                    case ColumnData.DataType.Double:
                        double[] doubles = jumper.GetDoubleArray();

                        if (isSecondEmptyCriteria)
                        {
                            for (int ir = jumper.ArrayIndex, end = ir + jumper.Length; ir < end; ++ir)
                            {
                                double d = doubles[ir];
                                if (processDisplayZeros && d == 0d)
                                {
                                    if (needFilterOutEmptyRows)
                                        filterOutList.Set(shift + ir);
                                }
                                else if (!criteria1.IsMatched(d, context))
                                {
                                    filterOutList.Set(shift + ir);
                                }
                            }
                        }
                        else
                        {
                            for (int ir = jumper.ArrayIndex, end = ir + jumper.Length; ir < end; ++ir)
                            {
                                double d = doubles[ir];
                                bool matched;
                                if (processDisplayZeros && d == 0d)
                                {
                                    if (!needFilterOutEmptyRows)
                                        continue;
                                    matched = false;
                                }
                                else
                                {
                                    matched = criteria1.IsMatched(d, context);
                                }

                                if (matched == isAnd)
                                    matched = criteria2.IsMatched(d, context);

                                if (!matched)
                                    filterOutList.Set(shift + ir);
                            }
                        }
                        break;
                    // Shared-string run on the direct path, using the same non-negative/complement
                    // indexing into the plain and rich text tables.
                    case ColumnData.DataType.String:
                        int[] lookups = jumper.GetInt32Array();

                        GenericStorage<string> strings = stringTable._stringStorage;
                        GenericStorage<RichText> richTexts = stringTable._richTextStorage;
                        

                        if (isSecondEmptyCriteria)
                        {
                            for (int ir = jumper.ArrayIndex, end = ir + jumper.Length; ir < end; ++ir)
                            {
                                int lookup = lookups[ir];
                                string value2 = lookup >= 0 ? strings.Get(lookup) : richTexts.Get(~lookup).Text;

                                // A first criterion of not-equal text " " hides blank or
                                // whitespace-only strings without calling IsMatched. For example,
                                // "   " is hidden. This is the shape ImportBiff12 builds for
                                // unknown value codes.
                                if (this._firstCriteria._criteria.Operator == CriteriaOperatorType.NotEqualTo 
                                    && this._firstCriteria._criteria.FilterValueType == ValueType.Text
                                    && this._firstCriteria._criteria.Value._text == " "
                                    && string.IsNullOrWhiteSpace(value2))
                                {
                                    filterOutList.Set(shift + ir);
                                }
                                else if (!criteria1.IsMatched(value2, context))
                                {
                                    filterOutList.Set(shift + ir);
                                }
                            }
                        }
                        else
                        {
                            for (int ir = jumper.ArrayIndex, end = ir + jumper.Length; ir < end; ++ir)
                            {
                                int lookup = lookups[ir];
                                string value2 = lookup >= 0 ? strings.Get(lookup) : richTexts.Get(~lookup).Text;

                                // With two criteria, the whitespace case hides the row regardless
                                // of criterion 2.
                                if (this._firstCriteria._criteria.Operator == CriteriaOperatorType.NotEqualTo
                                    && this._firstCriteria._criteria.FilterValueType == ValueType.Text
                                    && this._firstCriteria._criteria.Value._text == " "
                                    && string.IsNullOrWhiteSpace(value2))
                                {
                                    filterOutList.Set(shift + ir);
                                }
                                else if (criteria1.IsMatched(value2, context))
                                {
                                    if (isAnd && !this._secondCriteria._criteria.IsMatched(value2, context))
                                    {
                                        filterOutList.Set(shift + ir);
                                    }
                                }
                                else if (isAnd || !this._secondCriteria._criteria.IsMatched(value2, context))
                                {
                                    filterOutList.Set(shift + ir);
                                }
                            }
                        }
                        break;
                    // Other entry types are evaluated row by row over RowIndex..RowIndex2 through
                    // the pooled Value.
                    default:
                        ColumnData.DataEntry entry = columnData._dataBlock.Values[jumper.EntryIndex];
                        if (isSecondEmptyCriteria)
                        {
                            for (int r = jumper.RowIndex, end = jumper.RowIndex2; r <= end; ++r)
                            {
                                entry.GetValue(context, columnData, r, value, false);
                                switch (value._valueType)
                                {
                                    // An empty result follows the empty-cell rule instead of being
                                    // passed to the criterion.
                                    case ValueType.Empty:
                                        if (needFilterOutEmptyRows)
                                            filterOutList.Set(r);
                                        break;
                                    // A zero counts as empty while zeros are hidden; any other
                                    // number is tested normally.
                                    case ValueType.Number:
                                        if (processDisplayZeros && value._number == 0d)
                                        {
                                            if (needFilterOutEmptyRows)
                                                filterOutList.Set(r);
                                        }
                                        else if (!criteria1.IsMatched(value, context))
                                        {
                                            filterOutList.Set(r);
                                        }
                                        break;
                                    default:
                                        if (!criteria1.IsMatched(value, context))
                                        {
                                            filterOutList.Set(r);
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // The two-criterion version uses the same zero handling and AND/OR
                            // short-circuit as the Int32 and Double cases.
                            for (int r = jumper.RowIndex, end = jumper.RowIndex2; r <= end; ++r)
                            {
                                entry.GetValue(context, columnData, r, value, false);
                                bool matched;
                                if (processDisplayZeros
                                    && value._valueType == ValueType.Number
                                    && value._number == 0d)
                                {
                                    if (!needFilterOutEmptyRows)
                                        continue;
                                    matched = false;
                                }
                                else
                                {
                                    matched = criteria1.IsMatched(value, context);
                                }

                                if (matched == isAnd)
                                    matched = criteria2.IsMatched(value, context);

                                if (!matched)
                                    filterOutList.Set(r);
                            }
                        }
                        break;
                }
            }

            // When the jumper used data binding, the interned strings of that column data are
            // released. After that the pooled Value is handed back, as every path past AllocValue
            // must do.
            if (jumper._isUsedDataBinding)
                jumper.ColumnData.ReleaseInternedStrings();
            context.DeallocValue();

            // Captures currentRow and both style cursors, and is only called in text mode. It
            // always advances currentRow, and returns true when the step crosses a style boundary.
            // For example, with a column interval over rows 5–8, at row 8 it moves the column
            // cursor to the next interval, sets currentRow to 9 and returns true.
            bool MoveToNextRow()
            {
                // At the end of a column interval, the row cursor is also advanced if a row
                // interval ends on the same row, and the column style is considered again for the
                // next segment.
                if (currentRow == columnEndRow)
                {
                    hasColumnStyle = ((arrayIndex = NextNonEmptyFormatterBlock(worksheetStyleStorage, styleStorageValueLookup, columnStyles, arrayIndex, out columnStartRow, out columnEndRow, out columnFormatter)) != -1);
                    if (currentRow == rowEndRow)
                        hasRowStyle = ((rowArrayIndex = NextNonEmptyFormatterBlock(worksheetStyleStorage, styleStorageValueLookup, rowStyles, rowArrayIndex, out rowStartRow, out rowEndRow, out rowFormatter)) != -1);
                    ++currentRow;
                    checkColumnStyle = true;
                    return true;
                }

                // At the end of only a row interval, the column style is not considered for the
                // next segment.
                if (currentRow == rowEndRow)
                {
                    hasRowStyle = ((rowArrayIndex = NextNonEmptyFormatterBlock(worksheetStyleStorage, styleStorageValueLookup, rowStyles, rowArrayIndex, out rowStartRow, out rowEndRow, out rowFormatter)) != -1);
                    ++currentRow;
                    checkColumnStyle = false;
                    return true;
                }

                ++currentRow;

                // Reaching the start of the next column interval or row interval also ends the
                // segment, so the new interval's formatter is used from that row onward.
                if (currentRow == columnStartRow)
                {
                    checkColumnStyle = true;
                    return true;
                }

                if (currentRow == rowStartRow)
                {
                    checkColumnStyle = false;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sealed entry point; subclasses change behaviour by overriding ApplyInternal instead.
        /// </summary>
        protected internal sealed override void Apply(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
            this.ApplyInternal(worksheet, column, row, row2, filterOutList);
        }

        /// <summary>
        /// Builds an EqualTo criterion against a default PrimitiveValue. IsMatchedEmpty evaluates
        /// it in place of any NotEqualTo criterion whose value type is Empty.
        /// </summary>
        private static Criteria CreateEqualToEmptyCriteria()
        {
            Criteria criteria = Criteria.Default;
            criteria.Value = new PrimitiveValue();
            criteria.Operator = CriteriaOperatorType.EqualTo;
            return criteria;
        }

        /// <summary>
        /// Reports whether an empty cell passes the whole filter. If criterion 1 passes, a second
        /// criterion under AND must pass too. If it fails, the result is true only under OR with a
        /// second criterion that passes. For example, a failing first criterion with an unset
        /// second gives false.
        /// </summary>
        private bool IsMatchedEmpty()
        {
            bool isEmptyCriteria;
            if (this._firstCriteria._criteria.Operator == CriteriaOperatorType.NotEqualTo && this._firstCriteria._criteria.FilterValueType == ValueType.Empty)
                isEmptyCriteria = CustomFilterCriteria.IsMatchedEmpty(CreateEqualToEmptyCriteria());
            else
                isEmptyCriteria = CustomFilterCriteria.IsMatchedEmpty(this._firstCriteria._criteria);

            if (isEmptyCriteria)
            {
                if (this._secondCriteria._criteria.Operator != CriteriaOperatorType.None
                    && this._isAndRelationship)
                {
                    bool isMatchedEmptyCriteria;
                    if (this._secondCriteria._criteria.Operator == CriteriaOperatorType.NotEqualTo && this._secondCriteria._criteria.FilterValueType == ValueType.Empty)
                        isMatchedEmptyCriteria = CustomFilterCriteria.IsMatchedEmpty(CreateEqualToEmptyCriteria());
                    else
                        isMatchedEmptyCriteria = CustomFilterCriteria.IsMatchedEmpty(this._secondCriteria._criteria);
                    if (!isMatchedEmptyCriteria)
                        return false;
                }
            }
            else
            {
                if (this._secondCriteria._criteria.Operator == CriteriaOperatorType.None
                    || this._isAndRelationship)
                    return false;

                bool isMatchedEmptyCriteria;
                if (this._secondCriteria._criteria.Operator == CriteriaOperatorType.NotEqualTo && this._secondCriteria._criteria.FilterValueType == ValueType.Empty)
                    isMatchedEmptyCriteria = CustomFilterCriteria.IsMatchedEmpty(CreateEqualToEmptyCriteria());
                else
                    isMatchedEmptyCriteria = CustomFilterCriteria.IsMatchedEmpty(this._secondCriteria._criteria);
                if (!isMatchedEmptyCriteria)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Every custom filter can be written to OpenXML.
        /// </summary>
        internal override bool CanExportToExcel(AutoFilter autoFilter)
        {
            return true;
        }

        /// <summary>
        /// Writes a customFilters element with and="1" only under AND. It always writes a
        /// customFilter for criterion 1, and one for criterion 2 only when that criterion has an
        /// operator.
        /// </summary>
        internal sealed override void ExportExcel(XmlWriter writer, ExportContext context)
        {
            writer.WriteStartElement("customFilters");

            if (this._isAndRelationship)
                writer.WriteAttributeString("and", "1");

            writer.WriteStartElement("customFilter");
            // The operator text is found by the operator's byte value in OPERATOR_ATTRIBUTE_MAP,
            // whose index 0 holds null.
            writer.WriteAttributeString("operator", OPERATOR_ATTRIBUTE_MAP[(byte)this._firstCriteria.Operator]);

            PrimitiveValue value = this._firstCriteria._criteria.Value;
            string value2;
            // The val text depends on the value type. Errors use the engine's error text map,
            // booleans use TRUE/FALSE, and numbers are written in the invariant culture. Dates and
            // time spans become serial numbers, and any other type becomes the empty string.
            switch (value._valueType)
            {
                case ValueType.Error:
                    value2 = FormulaEngine.ERROR_2_STRING_MAP[(int)value._error];
                    break;
                case ValueType.Boolean:
                    value2 = value._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE;
                    break;
                case ValueType.Text:
                    value2 = value._text;
                    break;
                case ValueType.Number:
                    value2 = value._number.ToString(SpreadsheetHelper.InvariantCultureInfo);
                    break;
                case ValueType.Date:
                    // The date is converted to its serial number according to the workbook's 1904
                    // date system and date-time compatibility settings.
                    value2 = CalcHelper.ToNumber(value._date, context.Workbook.EvaluationContext.Date1904, context.Workbook.EvaluationContext.ExcelDateTimeCompatible).ToString(SpreadsheetHelper.InvariantCultureInfo);
                    break;
                case ValueType.TimeSpan:
                    value2 = CalcHelper.ToNumber(value._timeSpan).ToString(SpreadsheetHelper.InvariantCultureInfo);
                    break;
                default:
                    value2 = "";
                    break;
            }

            writer.WriteAttributeString("val", value2);
            writer.WriteEndElement();

            // The second criterion is converted in exactly the same way as the first.
            if (this._secondCriteria.Operator != CustomFilterOperator.None)
            {
                writer.WriteStartElement("customFilter");
                writer.WriteAttributeString("operator", OPERATOR_ATTRIBUTE_MAP[(byte)this._secondCriteria.Operator]);
                value = this._secondCriteria._criteria.Value;
                switch (value._valueType)
                {
                    case ValueType.Error:
                        value2 = FormulaEngine.ERROR_2_STRING_MAP[(int)value._error];
                        break;
                    case ValueType.Boolean:
                        value2 = value._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE;
                        break;
                    case ValueType.Text:
                        value2 = value._text;
                        break;
                    case ValueType.Number:
                        value2 = value._number.ToString(SpreadsheetHelper.InvariantCultureInfo);
                        break;
                    case ValueType.Date:
                        value2 = CalcHelper.ToNumber(value._date, context.Workbook.EvaluationContext.Date1904, context.Workbook.EvaluationContext.ExcelDateTimeCompatible).ToString(SpreadsheetHelper.InvariantCultureInfo);
                        break;
                    case ValueType.TimeSpan:
                        value2 = CalcHelper.ToNumber(value._timeSpan).ToString(SpreadsheetHelper.InvariantCultureInfo);
                        break;
                    default:
                        value2 = "";
                        break;
                }

                writer.WriteAttributeString("val", value2);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Built on first read and cached in s_operators. The array is indexed by the
        /// CustomFilterOperator byte value.
        /// </summary>
        private static string[] OPERATOR_ATTRIBUTE_MAP
        {
            get
            {
                if (CustomFilter.s_operators == null)
                    CustomFilter.s_operators = new string[] { null, "lessThan", "equal", "lessThanOrEqual", "greaterThan", "notEqual", "greaterThanOrEqual" };
                return CustomFilter.s_operators;
            }
        }

        /// <summary>
        /// Expects the reader on a customFilters element; an empty element leaves the defaults
        /// unchanged. Only the first attribute is read, as a boolean for the AND flag. Each
        /// following child element is then read, the first into criterion 1 and every later one
        /// into criterion 2. Reading stops at the first node that is not an element.
        /// </summary>
        internal void ImportExcel(XmlReader reader, ImportContext context)
        {
            if (!reader.IsEmptyElement)
            {
                bool first = true;
                if (reader.MoveToFirstAttribute())
                {
                    this._isAndRelationship = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                }
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                {
                    if (first)
                    {
                        this.ReadCriteria(reader, ref this._firstCriteria, context);
                        first = false;
                    }
                    else
                    {
                        this.ReadCriteria(reader, ref this._secondCriteria, context);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one customFilter element. When the element has attributes, the operator defaults
        /// to EqualTo until an operator attribute is seen. Attributes are recognised by the first
        /// letter of their local name: 'o' for the operator and 'v' for the value, which
        /// ImportValue converts. For a non-empty element one extra Read is done.
        /// </summary>
        private void ReadCriteria(XmlReader reader, ref CustomFilterCriteria filter, ImportContext context)
        {
            bool isEmpty = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                filter._criteria.Operator = CriteriaOperatorType.EqualTo;
                do
                {
                    switch (reader.LocalName[0])
                    {
                        case 'o':
                            string text = reader.Value;
                            switch (text[0])
                            {
                                case 'e':
                                    filter._criteria.Operator = CriteriaOperatorType.EqualTo;
                                    break;
                                case 'l':
                                    // Operator text is recognised by its first letter and its
                                    // length: "lessThan" has 8 characters, so any other 'l' value
                                    // is read as LessThanOrEqual. In the same way, the
                                    // 11-character "greaterThan" is told apart from
                                    // "greaterThanOrEqual".
                                    filter._criteria.Operator = text.Length == 8 ? CriteriaOperatorType.LessThan : CriteriaOperatorType.LessThanOrEqual;
                                    break;
                                case 'n':
                                    filter._criteria.Operator = CriteriaOperatorType.NotEqualTo;
                                    break;
                                case 'g':
                                    filter._criteria.Operator = text.Length == 11 ? CriteriaOperatorType.GreaterThan : CriteriaOperatorType.GreaterThanOrEqual;
                                    break;
                            }
                            break;
                        case 'v':
                            filter.ImportValue(reader.Value, context);
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }
            if (!isEmpty)
                reader.Read();
        }

        /// <summary>
        /// Cache for OPERATOR_ATTRIBUTE_MAP; it stays null until the map is first read.
        /// </summary>
        private static string[] s_operators;

        /// <summary>
        /// Returns a new filter built by the copy constructor with the same criteria and
        /// relationship.
        /// </summary>
        public override Filter Clone()
        {
            return new CustomFilter(this);
        }
    }
}
