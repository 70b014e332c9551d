using System;
using System.Xml;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Styles;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using System.Runtime.CompilerServices;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.Charts.Data
{
    /// <summary>
    /// A chart series value source bound to cell ranges. It caches the evaluated numbers together
    /// with whether the cells hold text or date formatting.
    /// </summary>
    internal sealed class NumberReference : CellRangeDataSource<NumberValue>
    {
        private ChartObject _chartObj;
        private NumberData _numCache;
        private WorksheetReference[] _wsRefs;
        private bool _containsText;
        private bool? _isFormattedWithDate;

        public NumberReference()
        {
        }

        public NumberReference(string refersTo)
        {
            _refersTo = refersTo;
        }

        internal ChartObject ChartObject => _chartObj;

        internal override PrecedentFlags GetPrecedentFlags()
        {
            return base.GetPrecedentFlags() | PrecedentFlags.Chart;
        }

        private protected override bool AllowMultiRanges => true;

        internal override Expression AutoCorrectExpression(IReferenceSource activeSheet, WorksheetBase ownerWorksheet, FormulaEngine formulaEngine, Expression expr)
        {
            // A single pair of enclosing parentheses, as GetFormula writes around unions, is
            // removed before the base correction runs.
            if (expr._exprType == ExpressionTypes.Parentheses && expr.ExpressionCount == 1)
            {
                expr = expr.GetExpression(0);
            }
            return base.AutoCorrectExpression(activeSheet, ownerWorksheet, formulaEngine, expr);
        }

        internal bool ContainsText()
        {
            EnsureCacheData();
            return _containsText;
        }

        /// <summary>
        /// The result is computed lazily and kept until it is set again. It is true only when every
        /// collected range is date-formatted, and false when no ranges were collected.
        /// </summary>
        internal bool IsFormattedWithDate()
        {
            if (!_isFormattedWithDate.HasValue)
            {
                if (_wsRefs == null)
                {
                    _isFormattedWithDate = false;
                    return false;
                }
                bool ok = false;
                foreach (var wsRef in _wsRefs)
                {
                    var isFormattedWithDate = SpreadsheetHelper.IsFormattedWithDate(
                        wsRef.WorksheetInternal, wsRef.Row, wsRef.Column, wsRef.Row2, wsRef.Column2);
                    if (isFormattedWithDate)
                    {
                        ok = true;
                        continue;
                    }
                    else
                    {
                        // One range without date formatting makes the whole answer false.
                        _isFormattedWithDate = false;
                        return false;
                    }
                }
                _isFormattedWithDate = ok;
                return ok;
            }
            return _isFormattedWithDate.Value;
        }

        private void EnsureCacheData()
        {
            // The cache is rebuilt from Values only after it has been reset; null Values leaves it
            // null.
            if (_numCache == null)
            {
                var values = Values;
                if (values != null)
                {
                    _numCache = new NumberData(Double.NaN);
                    _numCache.Cache(values);
                }
            }
        }

        internal NumberData Data
        {
            get
            {
                EnsureCacheData();
                return _numCache;
            }
        }

        internal override void DumpData(CellRangeDataSource<NumberValue> other)
        {
            base.DumpData(other);
            var result = other as NumberReference;
            // The target receives these cached values without copying, so both objects point to
            // the same cache.
            result._numCache = _numCache;
            result._isFormattedWithDate = _isFormattedWithDate;
        }

        private protected override void ResetCache()
        {
            _numCache = null;
        }

        internal void SetOwner(ChartObject chartObj, ICellRangeDataSourceOwner<NumberValue> owner)
        {
            _chartObj = chartObj;
            // When no separate owner is given, the chart itself becomes the owner.
            SetOwner(owner ?? chartObj);
            ResetCache();
        }

        protected internal override void OnDirtied()
        {
            // The cache is cleared before the base notification, so anything called from it sees
            // no stale numbers.
            ResetCache();
            base.OnDirtied();
        }

        private protected override bool DisplayHidden => _chartObj.DisplayHidden;

        private protected override DisplayBlanksAs DisplayBlanksAs => _chartObj.DisplayBlanksAs;

        /// <summary>
        /// Blank cells become 0 only in Zero mode; otherwise they become NaN, so the point is not
        /// plotted. The index -1 marks the value as having no position.
        /// </summary>
        internal override NumberValue EmptyValue => new NumberValue(DisplayBlanksAs != DisplayBlanksAs.Zero ? Double.NaN : 0, -1);

        private protected override NumberValue[] OnCollectValues(EvaluationContext evaluationContext, Value value, NumberValue emptyValue, bool skipHiddenCells)
        {
            int index = 0;
            // A running index counts points across every range of a union, so indexes stay
            // continuous.
            var (result, wsRefs) = OnCollectValues(
                evaluationContext, value, emptyValue, skipHiddenCells, ref index, out _containsText, out bool isFormattedWithDate);
            _isFormattedWithDate = isFormattedWithDate;
            _wsRefs = wsRefs;
            return result;
        }

        /// <summary>
        /// Turns an evaluated formula value into chart points and the worksheet ranges they came
        /// from. It also reports whether any text was met and whether every value looks like a
        /// date.
        /// </summary>
        private (NumberValue[], WorksheetReference[]) OnCollectValues(
            EvaluationContext evaluationContext, Value value, NumberValue emptyValue, bool skipHiddenCells, ref int index, out bool containsText, out bool isFormattedWithDate)
        {
            containsText = false;
            isFormattedWithDate = false;
            bool isDateTypePresent = false;
            bool isNonDateTypePresent = false;
            DynamicArray<NumberValue> results = new DynamicArray<NumberValue>(0);
            DynamicArray<WorksheetReference> wsRefs = new DynamicArray<WorksheetReference>(0);
            bool showNaAsEmpty = _chartObj.ShowNaAsEmpty;
            switch (((PrimitiveValue)value)._valueType)
            {
                case ValueType.Cell:
                case ValueType.CellArray:
                    {
                        CellValue cellValue2 = default(CellValue);
                        var reference = (Reference)value.GetAccessibleReference(evaluationContext);
                        // A value without its own source falls back to the evaluation context's
                        // sheet.
                        var refSource = value.ReferenceSource ?? evaluationContext._contextRefSource;
                        // The range is calculated first so that the cell reads below see current
                        // results.
                        refSource.EnsureCalculated(evaluationContext,
                            reference.Row, reference.Column, reference.Row2, reference.Column2);
                        var refWorksheetBase = refSource as WorksheetBase;
                        Worksheet refWorksheet = null;
                        IndexBitmap rowVisibilities, columnVisibilities;
                        if (refWorksheetBase != null)
                        {
                            if (refWorksheetBase is Worksheet ws)
                            {
                                refWorksheet = ws;
                            }
                            else if (refWorksheetBase is ExternalWorksheet exws)
                            {
                                // An external sheet is read through its associated worksheet, when
                                // one exists.
                                refWorksheet = exws._associatedWorksheet;
                            }
                            if (refWorksheet != null)
                            {
                                wsRefs.Add(new WorksheetReference(refWorksheet, reference));
                                var layoutManager = refWorksheetBase._layoutManager;
                                rowVisibilities = layoutManager.GetRowAxisVisibility();
                                columnVisibilities = layoutManager.GetColumnAxisVisibility();
                            }
                            else
                            {
                                // Without a worksheet there is no visibility data, so hidden-cell
                                // skipping is turned off to avoid reading null bitmaps.
                                skipHiddenCells = false;
                                columnVisibilities = rowVisibilities = null;
                            }
                        }
                        else
                        {
                            skipHiddenCells = false;
                            columnVisibilities = rowVisibilities = null;
                        }
                        int row1 = reference.Row, row2 = reference.Row2;
                        int column1 = reference.Column, column2 = reference.Column2;
                        bool validRefSheet = refWorksheetBase != null;
                        var numFormat = default(NumberFormat);
                        for (int row = row1; row <= row2; row++)
                        {
                            // A set bit means hidden. Skipped cells do not advance the index, so
                            // the following visible points get consecutive indexes.
                            if (skipHiddenCells && rowVisibilities.Get(row))
                            {
                                continue;
                            }
                            for (int column = column1; column <= column2; column++)
                            {
                                if (skipHiddenCells && columnVisibilities.Get(column))
                                {
                                    continue;
                                }
                                if (validRefSheet && refWorksheet != null)
                                {
                                    var srcNumFormat = refWorksheet.GetNumberFormat(row, column);
                                    numFormat = new NumberFormat(srcNumFormat.FormatCode);
                                }
                                refSource.GetValue(evaluationContext, row, column, ref cellValue2);
                                bool checkFormat = false;
                                switch (cellValue2.Type2)
                                {
                                    case ValueType.Error:
                                        // Errors other than #N/A plot as 0. #N/A plots as the
                                        // blank value when ShowNaAsEmpty is set, and otherwise
                                        // stays not-available.
                                        if (cellValue2._error != CalcError.NotAvailable)
                                        {
                                            results.Add(new NumberValue(0, numFormat, index));
                                        }
                                        else if (showNaAsEmpty)
                                        {
                                            results.Add(new NumberValue(emptyValue._value, numFormat, index));
                                        }
                                        else
                                        {
                                            results.Add(NumberValue.GetNotAvailable(index));
                                        }
                                        break;
                                    case ValueType.Number:
                                        results.Add(new NumberValue(cellValue2.Number, numFormat, index));
                                        checkFormat = true;
                                        break;
                                    case ValueType.DateTime:
                                        results.Add(new NumberValue(CalcHelper.ToNumber(cellValue2.DateTime, evaluationContext.Date1904, evaluationContext.ExcelDateTimeCompatible), numFormat, index));
                                        isDateTypePresent = true;
                                        checkFormat = true;
                                        break;
                                    case ValueType.TimeSpan:
                                        results.Add(new NumberValue(CalcHelper.ToNumber(cellValue2.TimeSpan), numFormat, index));
                                        isDateTypePresent = true;
                                        checkFormat = true;
                                        break;
                                    case ValueType.Logical:
                                        results.Add(new NumberValue(cellValue2.Logical ? 1 : 0, numFormat, index));
                                        break;
                                    case ValueType.String:
                                        results.Add(new NumberValue(0, numFormat, index));
                                        containsText = true;
                                        // Text sets both flags, so the range can never count as
                                        // date-formatted and later format checks are skipped.
                                        isDateTypePresent = true;
                                        isNonDateTypePresent = true;
                                        break;
                                    case ValueType.Empty:
                                        NumberValue newValue = new NumberValue(emptyValue._value, numFormat, index);
                                        results.Add(newValue);
                                        break;
                                }

                                // Cell formats are checked only until the range is known to be
                                // mixed; after that the result cannot change.
                                if (checkFormat && validRefSheet && refWorksheet != null && !(isDateTypePresent && isNonDateTypePresent))
                                {
                                    var format = numFormat.GetFormatter(refWorksheetBase._workbook, refWorksheetBase._workbookSet.Culture);
                                    if (format.ContainsDateFormat())
                                    {
                                        isDateTypePresent = true;
                                    }
                                    else
                                    {
                                        isNonDateTypePresent = true;
                                    }
                                }
                                ++index;
                            }
                        }
                        // For example, cells formatted as dates alongside one cell with a
                        // General-format number make this false.
                        isFormattedWithDate = isDateTypePresent && !isNonDateTypePresent;
                        break;
                    }
                case ValueType.ExpressionArray:
                    {
                        var tempValue = evaluationContext.AllocValue();
                        bool? isDate = null;
                        // Each range of a union is collected separately, sharing the running
                        // index.
                        for (int i = 0, count = value.ReferenceCount; i < count; i++)
                        {
                            var reference = value.GetReference(evaluationContext, i);
                            // Every range is resolved against the first reference source.
                            tempValue.SetReference(reference, value.GetReferenceSource(evaluationContext, 0));
                            var (results2, wsRefs2) = OnCollectValues(
                                evaluationContext, tempValue, emptyValue, skipHiddenCells, ref index, out var containsText1, out var containsDate);
                            containsText |= containsText1;
                            if (isDate.HasValue)
                            {
                                // A union counts as dates only when every one of its ranges does.
                                isDate = containsDate && isDate.Value;
                            }
                            else
                            {
                                isDate = containsDate;
                            }
                            results.AddRange(results2);
                            wsRefs.AddRange(wsRefs2);
                        }
                        isFormattedWithDate = isDate.HasValue && isDate.Value;

                        evaluationContext.DeallocValue();
                        break;
                    }
                case ValueType.Array:
                    {
                        // Here the flag starts true and is cleared by any element that is not a
                        // DateTime, so it ends true only when all elements are DateTime values.
                        bool containsNonDateType = true;
                        var arrValue = value.GetValuesArray();
                        int rows = arrValue.RowCount;
                        int cols = arrValue.ColumnCount;
                        for (int row = 0; row < rows; row++)
                        {
                            for (int col = 0; col < cols; col++)
                            {
                                var pValue = arrValue[row, col];
                                switch (pValue.ValueType)
                                {
                                    case PrimitiveValueType.Error:
                                        {
                                            if (showNaAsEmpty && pValue.GetError(null) == CalcError.NotAvailable)
                                            {
                                                // In an array, #N/A shown as empty becomes 0 rather
                                                // than the blank value.
                                                results.Add(new NumberValue(0, index));
                                            }
                                            else
                                            {
                                                results.Add(NumberValue.GetNotAvailable(index));
                                            }
                                            containsNonDateType = false;
                                            break;
                                        }
                                    case PrimitiveValueType.Number:
                                        {
                                            double num = pValue.GetNumber(evaluationContext, true);
                                            containsNonDateType = false;
                                            results.Add(new NumberValue(num, index));
                                            break;
                                        }
                                    case PrimitiveValueType.DateTime:
                                        {
                                            var date = pValue.GetDate(evaluationContext, true);
                                            double num = CalcHelper.ToNumber(date, evaluationContext.Date1904, evaluationContext.ExcelDateTimeCompatible);
                                            results.Add(new NumberValue(num, index));
                                            break;
                                        }
                                    case PrimitiveValueType.TimeSpan:
                                        {
                                            var date = pValue.GetTime(evaluationContext, true);
                                            double num = CalcHelper.ToNumber(date);
                                            containsNonDateType = false;
                                            results.Add(new NumberValue(num, index));
                                            break;
                                        }
                                    case PrimitiveValueType.Logical:
                                        {
                                            bool logical = pValue.GetLogical(evaluationContext, true);
                                            results.Add(new NumberValue(logical ? 1 : 0, index));
                                            containsNonDateType = false;
                                            break;
                                        }
                                    default:
                                        {
                                            results.Add(new NumberValue(0, index));
                                            containsText = true;
                                            containsNonDateType = false;
                                            break;
                                        }
                                }
                                ++index;
                            }
                        }
                        isFormattedWithDate = containsNonDateType;
                        break;
                    }
                case ValueType.DateTime:
                    {
                        isFormattedWithDate = true;
                        break;
                    }
                case ValueType.String:
                    {
                        containsText = true;
                        break;
                    }
                // A value of any other type yields the single point 1 with no ranges.
                default:
                    {
                        isFormattedWithDate = false;
                        results.Add(new NumberValue(1, 0));
                        return (results.ToArray(), null);
                    }
            }
            // The ranges are returned as null when none were collected, which IsFormattedWithDate
            // reads as false.
            return (results.ToArray(), wsRefs._size == 0 ? null : wsRefs.ToArray());
        }

        internal void Import(XmlReader reader)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "f":
                                _refersTo = reader.ReadContentText();
                                break;
                            case "numCache":
                                _numCache = new NumberData(Double.NaN);
                                _numCache.Import(reader);
                                break;
                            default:
                                reader.IgnoreReadingElement();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // f, numRef
                        return;
                }
            }
        }

        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string prefix = "c")
        {
            string refersTo = GetRefersTo(0, 0, context);
            // With no formula, the element is still written when a non-empty cache exists, so
            // cached values survive export.
            bool hasData = !String.IsNullOrEmpty(refersTo);
            if (!hasData)
            {
                var numCache = _numCache;
                if (numCache == null)
                {
                    return;
                }
                if (numCache.IsEmpty())
                {
                    return;
                }
            }
            writer.WriteStartElement(prefix, "numRef", null);
            if (!String.IsNullOrEmpty(refersTo))
            {
                writer.WriteStartElement(prefix, "f", null);
                writer.WriteString(refersTo);
                writer.WriteEndElement();
            }
            // A formula with no cache still gets an empty numCache element.
            if (_numCache == null)
            {
                OpenXmlHelper.WriteSelfCloseElement(writer, prefix, "numCache");
            }
            else
            {
                _numCache.Export(writer, packagePart, context, parent, prefix, "numCache");
            }
            writer.WriteEndElement();
        }

        internal bool LoadFormulaBindings(Workbook workbook, ChartObject chartObj, bool isA1, ICellRangeDataSourceOwner<NumberValue> owner = null)
        {
            // Ownership and engine attachment happen only when the formula registers; on failure
            // the object is left unbound and false is returned.
            if (workbook._names.AddExternalVariable(null, this, _refersTo, isA1))
            {
                SetOwner(chartObj, owner);
                AttachToCalcEngine();
                return true;
            }
            return false;
        }

        private protected override CellRangeDataSource<NumberValue> CreateInstance() => new NumberReference();
    }
}
