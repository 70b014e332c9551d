/*
 * Filters a column down to its top or bottom N numbers, or N percent of them. CalculateThreshold
 * collects the numbers of the row range in the calc engine's evaluation context and takes the
 * count-th largest or smallest as the cut value. ApplyInternal walks the column block by block and
 * sets a bit in filterOutList for each row to hide: non-numeric rows are always hidden, and
 * numbers past the threshold are hidden unless every number passes. The computed threshold is kept
 * in _filterValue, written as filterVal on export and read back by both import paths.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents the settings of a number filter that passes only the top or bottom N numbers.
    /// </summary>
    /// <example>
    /// <para>The following example shows using a Top10Filter.</para>
    /// <code language="C#">
    /// workbook.ActiveSheet.AutoFilter2(1, new Top10Filter(true, 3, false));
    /// </code>
    /// </example>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Top10Filter : Filter
    {
        /// <summary>
        /// The threshold from the last successful ApplyInternal or from import; ImportBiff12 sets
        /// it to NaN when the record carries none.
        /// </summary>
        internal double _filterValue;
        internal bool _filterByPercent;
        internal bool _topOrder;
        /// <summary>
        /// N, or the percentage when _filterByPercent is set; the Value setter clamps it to at
        /// least 1, but the constructors and imports store it unclamped.
        /// </summary>
        internal int _value;

        /// <summary>
        /// Defaults to top order with _value 0 and _filterValue 0.
        /// </summary>
        internal Top10Filter()
        {
            _topOrder = true;
        }

        /// <summary>
        /// Copies the four settings; Clone relies on it.
        /// </summary>
        internal Top10Filter(Top10Filter originFilter)
        {
            _topOrder = originFilter._topOrder;
            _value = originFilter._value;
            _filterByPercent = originFilter._filterByPercent;
            _filterValue = originFilter._filterValue;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Top10Filter"/> class using a specified value.
        /// </summary>
        /// <param name="topOrder">A value of true to show the top N items; otherwise false.</param>
        /// <param name="value"> A value to filter data by.</param>
        /// <param name="isPercentage"> A value of true to filter by the percentage value; otherwise false.</param>
        public Top10Filter(bool topOrder, int value, bool isPercentage)
        {
            _topOrder = topOrder;
            _value = value;
            _filterByPercent = isPercentage;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the items have to be filtered by the percentage value.
        /// </summary>
        public bool FilterByPercent
        {
            get { return _filterByPercent; }
            set { _filterByPercent = value; }
        }

        internal void ImportBiff12(Biff12RecordVisitor record)
        {
            // Bit 0 is top order, bit 1 is percent, bit 2 says a threshold follows; e.g. flags 5
            // means top order, count not percent, threshold present.
            byte flags = record.ReadByte();
            _topOrder = (flags & 1) != 0;
            _filterByPercent = (flags & 2) != 0;
            // N is stored as a double in the record and truncated, so 10.9 becomes 10.
            _value = (int)record.ReadXNum();
            if ((flags & 4) != 0)
                _filterValue = record.ReadXNum();
            else
                _filterValue = double.NaN;
        }
        /// <summary>
        /// Gets or sets a value indicating whether the displayed items are the highest value or the lowest.
        /// </summary>
        public bool TopOrder
        {
            get { return _topOrder; }
            set { _topOrder = value; }
        }

        /// <summary>
        /// Gets or sets the value to filter data by.
        /// </summary>
        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Values below 1 become 1, e.g. 0 or -5 both store 1.
                _value = Math.Max(1, value);
            }
        }

        internal override IPrimitiveValue GetPrimitiveValue1()
        {
            // Exposes N as the filter's first criterion value.
            return new PrimitiveValue(Value);
        }

        /// <summary>
        /// Gets the threshold value.
        /// </summary>
        public double FilterValue => _filterValue;


        /// <summary>
        /// To calculate the threshold from the column on the worksheet.
        /// </summary>
        /// <param name="worksheet"> A Worksheet object.</param>
        /// <param name="column"> The column no.</param>
        /// <param name="row"> The start row no.</param>
        /// <param name="row2"> The end row no.</param>
        /// <param name="top10Threshold"> A output value of the calculated threshold.</param>
        /// <param name="getAllNumber"> A output value indicating whether all the numbers pass the filter.</param>
        /// <returns> Whether the calculation worked.</returns>
        internal virtual bool CalculateThreshold(Worksheet worksheet, int column, int row, int row2, out double top10Threshold, out bool getAllNumber)
        {
            // A value slot and a new segment of the shared double array are taken here and must be
            // given back in reverse, Restore then DeallocValue, before returning.
            var evaluationContext = worksheet._workbookSet._calcEngine._evaluationContext;
            var arrayArg = evaluationContext.AllocValue();
            arrayArg.SetReference(new RangeReference(row, column, row2, column), worksheet);
            var arrayState = evaluationContext._doubleArray.StartNewSegment();

            // The two options that would treat text, logical or empty cells as errors are cleared
            // before the range's numbers are collected.
            var gettingNumberOptions = GettingNumberOptions.Default;
            gettingNumberOptions.DirectTextAndLogicalAsError = false;
            gettingNumberOptions.DirectEmptyAsError = false;
            evaluationContext.AddNumbers(arrayArg, ref gettingNumberOptions);

            // In percent mode count is floor(max(p/100 × n, 1)): 10% of 25 numbers gives
            // floor(2.5) = 2, and 1% of 25 gives floor(max(0.25, 1)) = 1.
            int count = _filterByPercent ? (int)Math.Floor(Math.Max(Value / 100.0 * evaluationContext._doubleArray.UsedCount, 1)) : Value;

            // When N covers every number, no number is hidden; e.g. top 10 of 7 numbers gives
            // getAllNumber true and count 7. With no numbers at all, 0 ≥ 0 also sets it.
            getAllNumber = count >= evaluationContext._doubleArray.UsedCount;
            count = Math.Min(count, evaluationContext._doubleArray.UsedCount);

            // Top order takes the count-th largest, bottom order the count-th smallest; for 5, 9,
            // 3, 7 and top 2 the threshold is 7.
            if (_topOrder)
                top10Threshold = LargeFunctionExpression.Calculate(evaluationContext, count);
            else
                top10Threshold = SmallFunctionExpression.Calculate(evaluationContext, count);
            evaluationContext._doubleArray.Restore(ref arrayState);
            evaluationContext.DeallocValue();
            // A calc error is cleared from the shared context before returning false, so the next
            // evaluation starts clean; the caller then leaves filterOutList and _filterValue
            // untouched.
            if (evaluationContext.Error != CalcError.Null)
            {
                evaluationContext.SetErrorDirect(CalcError.Null);
                return false;
            }
            return true;
        }

        protected internal override void Initialize(IAutoFilterOwner container)
        {
        }

        /// <summary>
        /// A set bit in filterOutList means the row is hidden; bits outside row..row2 are not
        /// touched.
        /// </summary>
        internal virtual void ApplyInternal(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
            ColumnDataJumper columnJumper = new ColumnDataJumper();
            // With no column data the whole range is cleared, so no row is hidden.
            ColumnData columnData = columnJumper.Init(worksheet, column, column, row, row2, false, true);
            if (columnData != null)
            {
                if (CalculateThreshold(worksheet, column, row, row2, out double threshold, out bool getAllNumber))
                {
                    _filterValue = threshold;

                    var evalutionContext = worksheet._workbookSet._calcEngine._evaluationContext;
                    // The range is cleared first, so only the bits set below survive.
                    filterOutList.Clear(row, row2);

                    if (_topOrder)
                    {
                        while (columnJumper.MoveNextBlock())
                        {
                            var dataType = columnJumper.DataType;
                            switch (dataType)
                            {
                                case ColumnData.DataType.Object:
                                case ColumnData.DataType.Char:
                                case ColumnData.DataType.String:
                                case ColumnData.DataType.Empty:
                                    // Whole non-numeric blocks are hidden in one fill.
                                    filterOutList.Fill(columnJumper.RowIndex, columnJumper.RowIndex2);
                                    break;
                                case ColumnData.DataType.Int32:
                                    // Only values strictly below the threshold are hidden, so ties
                                    // are kept: for 9, 7, 7, 3 with top 2 the threshold is 7 and
                                    // three rows stay visible.
                                    if (!getAllNumber)
                                    {
                                        var int32Array = columnJumper.GetInt32Array();
                                        int i = columnJumper.ArrayIndex;
                                        // An array slot maps to its row as RowIndex + (i -
                                        // ArrayIndex), the block's first row plus the offset into
                                        // the block.
                                        for (int i2 = i + columnJumper.Length; i < i2; i++)
                                        {
                                            if (int32Array[i] < threshold)
                                                filterOutList.Set(columnJumper.RowIndex + i - columnJumper.ArrayIndex);
                                        }
                                    }
                                    break;
                                case ColumnData.DataType.Double:
                                    var doubleArray = columnJumper.GetDoubleArray();
                                    if (getAllNumber)
                                        break;
                                    int j = columnJumper.ArrayIndex;
                                    for (int j2 = j + columnJumper.Length; j < j2; j++)
                                    {
                                        if (doubleArray[j] < threshold)
                                            filterOutList.Set(columnJumper.RowIndex + j - columnJumper.ArrayIndex);
                                    }
                                    break;
                                case ColumnData.DataType.DateTime:
                                    var int64array = columnJumper.GetInt64Array();
                                    if (!getAllNumber)
                                    {
                                        bool excelDateTimeCompatible = worksheet._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible;
                                        var date1904 = worksheet._workbook._date1904;

                                        int i = columnJumper.ArrayIndex;
                                        for (int i2 = i + columnJumper.Length; i < i2; i++)
                                        {
                                            // Stored dates are Int64 binary values and are turned
                                            // into serial numbers so they compare on the same
                                            // scale as the threshold.
                                            var dateNumber2 = CalcHelper.ToNumber(DateTime.FromBinary(int64array[i]), date1904, excelDateTimeCompatible);
                                            if (dateNumber2 < threshold)
                                                filterOutList.Set(columnJumper.RowIndex + i - columnJumper.ArrayIndex);
                                        }
                                    }
                                    break;
                                default:
                                    {
                                        // Other blocks are read row by row; a non-number is always
                                        // hidden, and a number only when it is past the threshold.
                                        var value = new Value();
                                        ColumnData.DataEntry dataEntry = columnData._dataBlock.Values[(int)columnJumper.EntryIndex];
                                        for (int i = columnJumper.RowIndex; i <= columnJumper.RowIndex2; i++)
                                        {
                                            dataEntry.GetValue(evalutionContext, columnData, i, (PrimitiveValue)value, false);
                                            if (((PrimitiveValue)value)._valueType != GrapeCity.CalcEngine.ValueType.Number || (!getAllNumber && ((PrimitiveValue)value)._number < threshold))
                                                filterOutList.Set(i);
                                        }
                                    }
                                    break;
                            }
                        }
                        if (columnJumper._isUsedDataBinding)
                            columnJumper.ColumnData.ReleaseInternedStrings();
                    }
                    else
                    {
                        // Mirror of the top-order walk: here values strictly above the threshold
                        // are hidden.
                        while (columnJumper.MoveNextBlock())
                        {
                            var dataType = columnJumper.DataType;
                            switch (dataType)
                            {
                                case ColumnData.DataType.Empty:
                                case ColumnData.DataType.Object:
                                case ColumnData.DataType.Char:
                                case ColumnData.DataType.String:
                                    filterOutList.Fill(columnJumper.RowIndex, columnJumper.RowIndex2);
                                    break;
                                case ColumnData.DataType.Int32:
                                    if (!getAllNumber)
                                    {
                                        var int32Array = columnJumper.GetInt32Array();
                                        int i = columnJumper.ArrayIndex;
                                        int i2 = i + columnJumper.Length;
                                        while (i < i2)
                                        {
                                            if (int32Array[i] > threshold)
                                                filterOutList.Set(columnJumper.RowIndex + i - columnJumper.ArrayIndex);
                                            i++;
                                        }
                                    }

                                    break;
                                case ColumnData.DataType.Double:
                                    if (!getAllNumber)
                                    {
                                        var doubleArray = columnJumper.GetDoubleArray();
                                        int j = columnJumper.ArrayIndex;
                                        int j2 = j + columnJumper.Length;
                                        while (j < j2)
                                        {
                                            if (doubleArray[j] > threshold)
                                                filterOutList.Set(columnJumper.RowIndex + j - columnJumper.ArrayIndex);
                                            j++;
                                        }
                                    }
                                    break;
                                case ColumnData.DataType.DateTime:
                                    if (!getAllNumber)
                                    {
                                        bool excelDateTimeCompatible = worksheet._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible;
                                        bool isDate1904 = worksheet._workbookSet._calcEngine._evaluationContext._date1904;
                                        var int64array = columnJumper.GetInt64Array();
                                        int i = columnJumper.ArrayIndex;
                                        int i2 = i + columnJumper.Length;
                                        while (i < i2)
                                        {
                                            var dateNumber2 = CalcHelper.ToNumber(DateTime.FromBinary(int64array[i]), isDate1904, excelDateTimeCompatible);
                                            if (dateNumber2 > threshold)
                                                filterOutList.Set(columnJumper.RowIndex + i - columnJumper.ArrayIndex);
                                            i++;
                                        }
                                    }
                                    break;
                                default:
                                    {
                                        var value = new Value();
                                        ColumnData.DataEntry dataEntry = columnData._dataBlock.Values[(int)columnJumper.EntryIndex];
                                        for (int i = columnJumper.RowIndex; i <= columnJumper.RowIndex2; i++)
                                        {
                                            dataEntry.GetValue(evalutionContext, columnData, i, (PrimitiveValue)value, false);
                                            if (((PrimitiveValue)value)._valueType != GrapeCity.CalcEngine.ValueType.Number || (!getAllNumber && ((PrimitiveValue)value)._number > threshold))
                                                filterOutList.Set(i);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            else
                filterOutList.Clear(row, row2);
        }

        /// <summary>
        /// Sealed, so derived types change the behavior through the virtual ApplyInternal and
        /// CalculateThreshold.
        /// </summary>
        protected internal sealed override void Apply(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
            ApplyInternal(worksheet, column, row, row2, filterOutList);
        }


        internal override bool CanExportToExcel(AutoFilter autoFilter)
        {
            return true;
        }

        /// <summary>
        /// Attributes are written only when they differ from the defaults: percent="1" for percent
        /// mode and top="0" for bottom order. A NaN or negative threshold is left out because the ≥
        /// 0 test fails.
        /// </summary>
        internal sealed override void ExportExcel(XmlWriter writer, ExportContext context)
        {
            writer.WriteStartElement("top10");
            if (_filterByPercent)
            {
                writer.WriteAttributeString("percent", "1");
            }
            if (!_topOrder)
            {
                writer.WriteAttributeString("top", "0");
            }
            if (_value >= 0)
            {
                writer.WriteAttributeString("val", _value.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            if (_filterValue >= 0)
            {
                writer.WriteAttributeString("filterVal", _filterValue.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Attributes are told apart by their first letter only: f for filterVal, p for percent, t
        /// for top, v for val. Others are skipped, and absent ones keep their current values.
        /// </summary>
        internal void ImportExcel(XmlReader reader)
        {
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName[0])
                    {
                        case 'f':
                            _filterValue = double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        case 'p':
                            _filterByPercent = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case 't':
                            _topOrder = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case 'v':
                            // val is parsed as a double and truncated, so "10.7" stores 10.
                            _value = (int)double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }
        }

        public override Filter Clone()
        {
            return new Top10Filter(this);
        }
    }
}
