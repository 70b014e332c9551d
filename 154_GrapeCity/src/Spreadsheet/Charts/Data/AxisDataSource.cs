/*
 * Holds the category data for a chart axis. The data can come from a single-range string
 * reference, a multi-level string reference, an inline string literal array, or the numeric
 * reference or literal kept by the NumberDataSource base. Most members check these sources in a
 * fixed order (string reference, multi-level reference, string literal, then the base numeric
 * data) and answer from the first one present. Setters, conversions and SetFormula call CleanData
 * before assigning a new source. SetFormula chooses text or numeric storage by parsing the formula
 * and checking whether the referenced cells hold text. Import and Export move the sources to and
 * from OpenXML chart elements. CategoryTreeNode builds a tree of category ranges whose sums are
 * computed, sorted and flattened into index arrays.
 */
using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.IO.OpenXml;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.Charts.Data
{
#pragma warning disable 1591
    /// <summary>
    /// Acts as owner for both numeric and string cell-range sources, so dirty and delete
    /// notifications from either kind of binding reach this object before they go on to the chart
    /// object.
    /// </summary>
    internal sealed class AxisDataSource : NumberDataSource, IAxisDataSource, INumberDataSource,
        ICellRangeDataSourceOwner<NumberValue>, ICellRangeDataSourceOwner<StringValue>
    {
        /// <summary>
        /// Multi-level category reference, used when the categories span a two-dimensional range or
        /// a filtered source.
        /// </summary>
        private MultipleStringData _multiLvlStrRef;
        /// <summary>
        /// Inline category strings; each item carries its own point Index, so items may skip
        /// indexes.
        /// </summary>
        private DynamicArray<StringValue> _strLit;
        /// <summary>
        /// Single row or column string reference.
        /// </summary>
        private StringDataSource _strRef;
        /// <summary>
        /// The string reference's filter level is read and written along the reference's direction:
        /// Row when the range is one row high, Column otherwise. With no string source the getter
        /// returns -1 and the setter does nothing.
        /// </summary>
        [JSonProperty]
        public int FilterLevel
        {
            get
            {
                if (_strRef != null)
                {
                    return _strRef.GetFilterLevel(_strRef.Reference.Range.RowCount == 1 ? FormulaDirection.Row : FormulaDirection.Column);
                }
                if (_multiLvlStrRef != null)
                {
                    return _multiLvlStrRef.FilterLevel;
                }
                return -1;
            }
            set
            {
                if (_strRef != null)
                {
                    _strRef.SetFilterLevel(value, _strRef.Reference.Range.RowCount == 1 ? FormulaDirection.Row : FormulaDirection.Column);
                }
                if (_multiLvlStrRef != null)
                {
                    _multiLvlStrRef.FilterLevel = value;
                }
            }
        }

        /// <summary>
        /// Only this constructor allocates the literal array; the other constructors set just one
        /// reference source.
        /// </summary>
        public AxisDataSource()
        {
            this._strLit = new DynamicArray<StringValue>();
        }

        internal AxisDataSource(StringDataSource strRef)
        {
            this._strRef = strRef;
        }

        internal AxisDataSource(MultipleStringData multiLvlStrRef)
        {
            this._multiLvlStrRef = multiLvlStrRef;
        }

        public AxisDataSource(NumberReference numRef) : base(numRef) { }

        /// <summary>
        /// True when the string reference has no cached values, or the multi-level source has no
        /// levels; numeric and literal data never make the axis hidden.
        /// </summary>
        public bool Hidden
        {
            get
            {
                return _strRef != null && (_strRef.Values == null || _strRef.Values.Length == 0)
                    || (_multiLvlStrRef != null && _multiLvlStrRef.LevelCount == 0);
            }
        }

        /// <summary>
        /// Point count. For string sources it is the last item's Index plus one, not the item
        /// count, because items may skip indexes: cached items with indexes 0, 2 and 5 give a count
        /// of 6.
        /// </summary>
        public int Count
        {
            get
            {
                NumberData literal;
                if (_strRef != null)
                {
                    var values = _strRef.Values;
                    int len = values == null ? 0 : values.Length;
                    return len <= 0 ? 0 : values[len - 1].Index + 1;
                }
                else if (_multiLvlStrRef != null)
                    return _multiLvlStrRef.PointCount;
                else if (_strLit._size > 0)
                    return _strLit._innerArray[_strLit._size - 1].Index + 1;
                else if ((literal = this.Data) != null)
                    return literal.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// For a string reference, the number format is that of the top-left cell of the referenced
        /// range; an empty reference falls back to the base lookup.
        /// </summary>
        public override NumberFormat GetLinkedNumberFormat()
        {
            if (_strRef != null)
            {
                var r = _strRef.Reference;
                if (!r.IsEmpty)
                    return r.WorksheetInternal.GetNumberFormat(r.Row, r.Column);
            }
            return base.GetLinkedNumberFormat();
        }

        /// <summary>
        /// A category scale turns numeric data into a string reference and a time scale does the
        /// reverse; any other type leaves the source unchanged.
        /// </summary>
        public void SetCategoryType(ChartObject chartObject, CategoryType type)
        {
            switch (type)
            {
                case CategoryType.CategoryScale:
                    ConvertToText();
                    break;
                case CategoryType.TimeScale:
                    ConvertToNumber();
                    break;
            }
        }

        /// <summary>
        /// The chart object and reference text are read before CleanData, since CleanData may
        /// release the numeric reference they come from. The new string reference is bound with
        /// this object as owner.
        /// </summary>
        internal void ConvertToText()
        {
            var numRef = _numRef;
            if (numRef != null)
            {
                var chartObj = numRef.ChartObject;
                var refersTo = numRef.GetRefersTo(0, 0);
                CleanData();
                _strRef = new StringDataSource(refersTo);
                _strRef.LoadFormulaBindings(chartObj.Worksheet.Workbook, chartObj, true, this);
            }
        }

        /// <summary>
        /// The switch happens only if the new numeric reference binds; when binding fails, the
        /// string reference is kept and nothing is cleared.
        /// </summary>
        internal void ConvertToNumber()
        {
            if (_strRef != null)
            {
                var chartObject = _strRef.ChartObject;
                var refersTo = _strRef.GetRefersTo(0, 0);
                var numRef = new NumberReference(refersTo);
                if (numRef.LoadFormulaBindings(chartObject.Worksheet.Workbook, chartObject, true, this))
                {
                    CleanData();
                    _numRef = numRef;
                }
            }
        }

        /// <summary>
        /// Replaces all sources with literal strings numbered 0 to n-1 in array order.
        /// </summary>
        internal void SetSeriesValues(string[] texts)
        {
            CleanData();
            var count = texts.Length;
            StringValue[] values = new StringValue[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = new StringValue(i, texts[i]);
            }

            _strLit = new DynamicArray<StringValue>(values);
        }

        /// <summary>
        /// Assigning any of the three source properties clears every current source first.
        /// </summary>
        internal StringDataSource StringSource
        {
            get
            {
                return _strRef;
            }
            set
            {
                CleanData();
                _strRef = value;
            }
        }

        internal NumberReference NumericSource
        {
            get
            {
                return _numRef;
            }
            set
            {
                CleanData();
                _numRef = value;
            }
        }
        internal MultipleStringData MultiLevelStringSource
        {
            get
            {
                return _multiLvlStrRef;
            }
            set
            {
                CleanData();
                _multiLvlStrRef = value;
            }
        }

        /// <summary>
        /// A single-level source counts as one level.
        /// </summary>
        public int LevelCount
        {
            get { return _multiLvlStrRef?.LevelCount ?? 1; }
        }

        /// <summary>
        /// The level argument is used only by the multi-level source. Numeric data is checked
        /// before the multi-level source, and literal strings are found by BinarySearch on their
        /// point Index, so a skipped index returns null. Any index with no matching data also
        /// yields null.
        /// </summary>
        public object GetValue(int index, int level = 0)
        {
            if (_strRef != null)
                return _strRef.GetValue(index).Text;

            if (_strLit._size > 0)
            {
                index = _strLit.BinarySearch(index);
                return index < 0 ? null : _strLit._innerArray[index].Text;
            }
            else
            {
                var literal = this.Data;
                if (literal != null && index < literal.Count)
                    return literal.GetValue(index);
                else if (_multiLvlStrRef != null)
                {
                    var value = _multiLvlStrRef.GetValue(level, index);
                    return value != null ? ((StringValue)value).Text : null;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Out-of-range indexes and missing numeric data return the fallback NumberValue(0, -1)
        /// instead of throwing.
        /// </summary>
        public NumberValue GetNumberValue(int index)
        {
            var literal = this.Data;
            return literal != null && index < literal.Count ? literal.GetValue(index) : new NumberValue(0, -1);
        }

        /// <summary>
        /// Prefers the string reference's expression, then the multi-level one, then the base
        /// numeric expression.
        /// </summary>
        internal override Expression GetSourceExpression()
        {
            var expr = _strRef?.Expression;
            if (expr == null)
                expr = _multiLvlStrRef?.Expression;
            return expr ?? base.GetSourceExpression();
        }

        private bool IsShownAsText()
        {
            return _strRef != null || _multiLvlStrRef != null || _strLit._size > 0;
        }

        /// <summary>
        /// Any text source rules out a date axis. A numeric reference qualifies only if its cells
        /// hold no text, its format is a date when checkNumFmt is set, and every non-NaN value is a
        /// valid date for the given 1904 and compatibility flags; NaN values are skipped. For
        /// example, cached values [NaN, 45000] pass when 45000 is a valid date. A numeric literal
        /// defers to showNumberAsDate.
        /// </summary>
        public bool CanShowAsDateAxis(bool checkNumFmt, bool showNumberAsDate, bool isDate1904, bool excelDateTimeCompatible)
        {
            if (IsShownAsText())
                return false;

            var numRef = _numRef;
            if (numRef != null)
            {
                if (!numRef.ContainsText() && (!checkNumFmt || numRef.IsFormattedWithDate()))
                {
                    var numData = numRef.Data;
                    for (int i = 0, count = numData.Count; i < count; i++)
                    {
                        var value = numData.GetDoubleValue(i);
                        if (!double.IsNaN(value) && !CalcHelper.IsDateValid(value, isDate1904, excelDateTimeCompatible))
                            return false;
                    }

                    return true;
                }

                return false;
            }

            if (_numLit != null)
                return showNumberAsDate;

            return false;
        }

        /// <summary>
        /// Reads the child elements of the category element. A strRef that carries a filter source
        /// reference is stored as a multi-level source built from its reference and filter text.
        /// The loop returns at the first end tag it reaches, which is the container's own as long
        /// as each child reader consumes its element through its end tag.
        /// </summary>
        internal override void Import(XmlReader reader, PackagePart packagePart, IO.OpenXml.ImportContext context)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "multiLvlStrRef":
                                this._multiLvlStrRef = new MultipleStringData();
                                this._multiLvlStrRef.Import(reader, packagePart, context);
                                break;
                            case "numLit":
                                (this._numLit = new NumberData(double.NaN)).Import(reader);
                                break;
                            case "numRef":
                                (this._numRef = new NumberReference()).Import(reader);
                                break;
                            case "strLit":
                                this._strLit = reader.ReadStringData();
                                break;
                            case "strRef":
                                var strRef = new StringDataSource();
                                strRef.Import(reader, packagePart, context, false);
                                if (string.IsNullOrEmpty(strRef.FilterSourceReference))
                                    this._strRef = strRef;
                                else
                                    this._multiLvlStrRef = new MultipleStringData(strRef._refersTo, strRef.FilterSourceReference);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// Writes each present source inside one container element; the literal array is written
        /// only when it holds items, and only its used size is passed to the writer.
        /// </summary>
        internal override void Export(XmlWriter writer, PackagePart packagePart, IO.OpenXml.ExportContext context,
            GraphicFrame parent, string elementName, string prefix = "c")
        {
            writer.WriteStartElement(prefix, elementName);

            _multiLvlStrRef?.Export(writer, packagePart, context, parent, prefix);
            _numRef?.Export(writer, packagePart, context, parent, prefix);
            _strRef?.Export(writer, packagePart, context, parent, prefix, "strRef", "strCache");
            _numLit?.Export(writer, packagePart, context, parent, prefix, "numLit");

            var len = _strLit._size;
            if (len > 0)
            {
                writer.WriteStartElement(prefix, "strLit");
                IO.OpenXml.Writers.ChartWriter.WriteArrayValue(writer, _strLit._innerArray, len, true, prefix);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Only one reference source is deleted: the string reference if present, otherwise the
        /// multi-level one. The literal array is emptied and the base numeric data is cleared after
        /// that.
        /// </summary>
        internal override void CleanData()
        {
            if (_strRef != null)
            {
                _strRef.DeleteInternal(false);
                _strRef = null;
            }
            else if (_multiLvlStrRef != null)
            {
                _multiLvlStrRef.DeleteInternal(false);
                _multiLvlStrRef = null;
            }

            _strLit.Clear();
            base.CleanData();
        }

        /// <summary>
        /// Compares by reference: another series counts only if its category source is this same
        /// instance, and the current series is skipped.
        /// </summary>
        internal bool IsUsedByOther(Chart chart, Series currentSeries)
        {
            var count = chart.Count;
            for (int i = 0; i < count; i++)
            {
                var series = chart[i];
                if (!ReferenceEquals(series, currentSeries) && ReferenceEquals(series.GetCategoryAxisSource(null, false, false, true), this))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Releases the string bindings before the base deletes the numeric ones.
        /// </summary>
        public override void Delete()
        {
            _strRef?.DeleteInternal(false);
            _multiLvlStrRef?.DeleteInternal(false);
            base.Delete();
        }

        /// <summary>
        /// Detaching and attaching both walk the string sources first, then the base numeric
        /// source.
        /// </summary>
        internal override void DetachFormula()
        {
            _strRef?.DetachFromCalcEngine();
            _multiLvlStrRef?.DetachFromCalcEngine();
            base.DetachFormula();
        }

        internal override void AttachToCalcEngine()
        {
            _strRef?.AttachToCalcEngine();
            _multiLvlStrRef?.AttachToCalcEngine();
            base.AttachToCalcEngine();
        }

        /// <summary>
        /// Returns the A1 or R1C1 text of the string source; with none, it falls back to the base
        /// numeric formula.
        /// </summary>
        string IAxisDataSource.GetFormula(bool isA1, bool formulaOnly)
        {
            if (_strRef != null)
                return isA1 ? _strRef.GetRefersTo(0, 0) : _strRef.RefersToR1C1;
            else if (_multiLvlStrRef != null)
                return isA1 ? _multiLvlStrRef.GetRefersTo(0, 0) : _multiLvlStrRef.RefersToR1C1;
            else
                return base.GetFormula(isA1, formulaOnly);
        }

        /// <summary>
        /// The steps run in order. First, clear all sources and stop on an empty formula. Next, try
        /// an array constant. Then parse the text as one range or a reference list to decide
        /// between numeric, string and multi-level storage. A numeric result goes to the base
        /// SetFormula. If the multi-level binding fails, a plain string reference is tried. If that
        /// also fails, no source is left.
        /// </summary>
        public void SetFormula(bool isA1, string formula, ChartObject chartObject)
        {
            CleanData();
            if (string.IsNullOrEmpty(formula))
                return;

            Worksheet worksheet = chartObject.Worksheet;
            Workbook book = worksheet.Workbook;
            bool multiLevel = false;
            if (formula.IndexOf('{') >= 0)
            {
                // arrayconstant
                bool succeeded = false;
                var fe = book.FormulaEngine;
                fe.EnterContext(worksheet, 0, 0, isA1);
                // The formula engine context is entered before parsing and exited after it,
                // whether or not parsing succeeds. A formula that contains '{' but does not parse
                // to an array constant goes on to reference parsing.
                if (fe.Parse(formula, out var expr, false)
                    && expr._exprType == ExpressionTypes.ArrayConst)
                {
                    var cv = ((ConstantExpression<ArrayConstants>)(object)expr).ConstantValue;
                    var values = cv.GetArrayItems();
                    int len = values.Length;
                    // One non-number item makes the whole array text. Numbers are converted with
                    // ToString and other value types become empty strings, so {1,"a",TRUE} gives
                    // "1", "a" and "".
                    bool isString = false;
                    for (int i = 0; i < len; i++)
                    {
                        if (values[i]._valueType != ValueType.Number)
                        {
                            isString = true;
                            break;
                        }
                    }

                    if (isString)
                    {
                        StringValue[] texts = new StringValue[len];
                        for (int i = 0; i < len; i++)
                        {
                            var v = values[i];
                            switch (v._valueType)
                            {
                                case ValueType.Text:
                                    texts[i] = new StringValue(i, v._text);
                                    break;
                                case ValueType.Number:
                                    texts[i] = new StringValue(i, v._number.ToString());
                                    break;
                                default:
                                    texts[i] = new StringValue(i, "");
                                    break;
                            }
                        }
                        _strLit = new DynamicArray<StringValue>(texts);
                        succeeded = true;
                    }
                    else
                    {
                        // All-number arrays become a numeric literal whose values are indexed 0 to
                        // n-1.
                        var numbers = new NumberValue[len];
                        for (int i = 0; i < len; i++)
                        {
                            numbers[i] = new NumberValue(values[i]._number, i);
                        }
                        _numLit = new NumberData(double.NaN);
                        _numLit.Cache(numbers);
                        succeeded = true;
                    }
                }
                fe.ExitContext();
                if (succeeded)
                    return;
            }

            bool convertToStrRef = false;
            if (UIHelper.ParseRangeReference(worksheet, 0, 0, formula, isA1, true,
                    out RangeReference range, out Worksheet sheet))
            {
                // A single row or column stays a string reference only if it holds text; any
                // two-dimensional range is treated as multi-level categories.
                worksheet.RefineAccessibleRangeReference(ref range);
                if (range.ColumnCount == 1 || range.RowCount == 1)
                {
                    // convert to strref when the range holds text
                    convertToStrRef = sheet.ContainsText(range.Row, range.Column, range.Row2, range.Column2);
                }
                else
                {
                    multiLevel = true;
                    convertToStrRef = true;
                }
            }
            else
            {
                // The formula did not parse as one range. If it does not parse as a reference list
                // either, it is stored as a string reference. Otherwise the first area that is
                // two-dimensional or holds text decides the result.
                var worksheetReferences = UIHelper.ParseReferences(worksheet, 0, 0, formula, isA1);
                if (worksheetReferences == null)
                {
                    convertToStrRef = true;
                }
                else
                {
                    for (int i = 0; i < worksheetReferences.Length; i++)
                    {
                        var reference = worksheetReferences[i];
                        var rg = reference.Range;
                        if (rg.RowCount > 1 && rg.ColumnCount > 1)
                        {
                            multiLevel = true;
                            convertToStrRef = true;
                            break;
                        }
                        else
                        {
                            if (reference.WorksheetInternal.ContainsText(rg.Row, rg.Column, rg.Row2, rg.Column2))
                            {
                                convertToStrRef = true;
                                break;
                            }
                        }
                    }
                }
            }

            // Ranges with no text are kept as a numeric reference.
            if (!convertToStrRef)
            {
                SetFormula(chartObject, null, formula, isA1);
                return;
            }

            if (multiLevel)
            {
                var multiLvlStrRef = new MultipleStringData(formula, null);
                if (multiLvlStrRef.LoadFormulaBindings(book, chartObject, isA1, this))
                {
                    // The multi-level direction follows the first series' data range: a one-row
                    // data range gives Column, anything else, including no chart or no series,
                    // gives Row.
                    var chart = chartObject.PlotArea.ChartCount > 0 ? chartObject.PlotArea.GetChart(0) : null;
                    var dataRange = chart == null || chart.Count == 0 ? Spreadsheet.Reference.Empty : chart[0].GetDataRange();
                    multiLvlStrRef.FormulaDirection = dataRange.RowCount == 1 ? FormulaDirection.Column : FormulaDirection.Row;
                    _multiLvlStrRef = multiLvlStrRef;
                    return;
                }
            }

            var strRef = new StringDataSource(formula);
            if (strRef.LoadFormulaBindings(book, chartObject, isA1, this))
            {
                _strRef = strRef;
            }
        }

        /// <summary>
        /// Delegates to the numeric data's sort order, so it applies only when numeric data is
        /// present.
        /// </summary>
        public int GetDateSortedIndex(int index)
        {
            return this.Data.GetSortedIndex(index);
        }

        /// <summary>
        /// This object is passed as owner to every binding, so dirty and delete events route
        /// through its ICellRangeDataSourceOwner implementations.
        /// </summary>
        internal override void LoadFormulaBindings(Workbook workbook, ChartObject chartObj, ICellRangeDataSourceOwner<NumberValue> owner = null)
        {
            base.LoadFormulaBindings(workbook, chartObj, this);
            _strRef?.LoadFormulaBindings(workbook, chartObj, true, this);
            _multiLvlStrRef?.LoadFormulaBindings(workbook, chartObj, true, this);
        }

        private protected override NumberDataSource CreateInstance()
        {
            return new AxisDataSource();
        }

        /// <summary>
        /// Copies only the first source found, in the same precedence order as GetValue; numeric
        /// data is cloned by the base.
        /// </summary>
        public override NumberDataSource Clone(bool cloneAsFormula)
        {
            if (_strRef != null)
                return new AxisDataSource((StringDataSource)_strRef.Clone(cloneAsFormula));
            else if (_multiLvlStrRef != null)
                return new AxisDataSource { _multiLvlStrRef = (MultipleStringData)_multiLvlStrRef.Clone(cloneAsFormula) };
            else if (_strLit._size > 0)
                return new AxisDataSource { _strLit = _strLit.Clone() };
            else
                return base.Clone(cloneAsFormula);
        }

        /// <summary>
        /// Copies cached data into a clone of the same shape. The other object is expected to be an
        /// AxisDataSource with the same kind of string source, because its fields are used without
        /// null checks.
        /// </summary>
        internal override void DumpData(NumberDataSource other)
        {
            base.DumpData(other);
            var obj = other as AxisDataSource;
            if (_multiLvlStrRef != null)
            {
                obj._multiLvlStrRef._multiLvlStrCache = _multiLvlStrRef._multiLvlStrCache;
            }
            if (_strRef != null)
            {
                _strRef.DumpData(obj._strRef);
            }
            obj._strLit = _strLit;
        }

        /// <summary>
        /// Clears all sources, then appends literal strings numbered 0 to n-1.
        /// </summary>
        void IAxisDataSource.SetSeriesValues(string[] values)
        {
            this.CleanData();
            for (int i = 0; i < values.Length; i++)
            {
                _strLit.Add(new StringValue(i, values[i]));
            }
        }

        /// <summary>
        /// Literal strings are returned in stored order with skipped indexes left out, and numeric
        /// data is converted with double ToString. The result is null when no source is present.
        /// </summary>
        string[] IAxisDataSource.GetStringSeriesValues()
        {
            if (_strRef != null)
            {
                return _strRef.AsStringArray();
            }
            var len = _strLit._size;
            if (len > 0)
            {
                var strs = new string[len];
                for (int i = 0; i < strs.Length; i++)
                {
                    strs[i] = _strLit._innerArray[i].Text;
                }
                return strs;
            }
            else
            {
                var data = this.Data;
                if (data != null)
                {
                    var strs = new string[data.Count];
                    for (int i = 0; i < strs.Length; i++)
                    {
                        strs[i] = data.GetDoubleValue(i).ToString();
                    }
                    return strs;
                }
            }
            return null;
        }

        /// <summary>
        /// Reference formulas are wrapped in parentheses when the source expression is a reference.
        /// With formulaOnly false, literal strings become an array constant.
        /// </summary>
        internal override string GetFormula(bool isA1, bool formulaOnly = false,
            bool asOneParam = false)
        {
            if (_strRef != null || _multiLvlStrRef != null)
            {
                var formula = _strRef != null ? (isA1 ? _strRef.GetRefersTo(0, 0) : _strRef.RefersToR1C1) :
                    (isA1 ? _multiLvlStrRef.GetRefersTo(0, 0) : _multiLvlStrRef.RefersToR1C1);
                var expr = GetSourceExpression();
                return expr != null && expr._exprType == ExpressionTypes.Reference ? "(" + formula + ")" : formula;
            }

            if (!formulaOnly)
            {
                var len = _strLit._size;
                if (len > 0)
                {
                    // Skipped indexes are filled with empty strings and embedded quotes are
                    // doubled. Items (0,"a") and (2,"b\"c") trace to {"a","","b""c"}: index 1 is
                    // missing, so one "" is written before the second item.
                    int index = 0;
                    var join = false;
                    var array = _strLit._innerArray;
                    var builder = StringBuilderCache.Acquire();
                    builder.Append('{');
                    for (int i = 0; i < len; i++)
                    {
                        var strIndex = array[i].Index;
                        for (; strIndex != index; index++)
                        {
                            if (join)
                                builder.Append(',');
                            else
                                join = true;
                            builder.Append('"', 2);
                        }

                        if (join)
                            builder.Append(',');
                        else
                            join = true;
                        var s = array[i].Text;
                        if (string.IsNullOrEmpty(s))
                            builder.Append('"', 2);
                        else
                        {
                            builder.Append('"');
                            builder.Append(s.Replace("\"", "\"\""));
                            builder.Append('"');
                        }
                        index = strIndex + 1;
                    }
                    builder.Append('}');
                    return StringBuilderCache.GetStringAndRelease(builder);
                }
            }
            return base.GetFormula(isA1, formulaOnly);
        }

        /// <summary>
        /// The worksheet comes from whichever source has a chart object, numeric first; with none,
        /// the result is null.
        /// </summary>
        public Worksheet GetWorksheet()
        {
            return (_numRef?.ChartObject ?? _strRef?.ChartObject ?? _multiLvlStrRef?.ChartObject)?.GetWorksheet();
        }

        /// <summary>
        /// The chart object is read before ConvertToText, which replaces the numeric reference. A
        /// numeric range that now contains text is turned into a string reference before the chart
        /// is told it is dirty.
        /// </summary>
        void ICellRangeDataSourceOwner<NumberValue>.OnDirtied()
        {
            var chartObject = _numRef.ChartObject;
            if (_numRef.ContainsText())
            {
                ConvertToText();
            }
            ((ICellRangeDataSourceOwner<NumberValue>)chartObject).OnDirtied();
        }

        void ICellRangeDataSourceOwner<NumberValue>.OnDeleted(bool notifyUI)
        {
            ((ICellRangeDataSourceOwner<NumberValue>)_numRef.ChartObject).OnDeleted(notifyUI);
        }

        /// <summary>
        /// Calculated values need no handling here.
        /// </summary>
        void ICellRangeDataSourceOwner<NumberValue>.OnCalculated(NumberValue[] values)
        {
        }

        /// <summary>
        /// Uses the string reference's chart object, or the multi-level one's when there is no
        /// string reference.
        /// </summary>
        void ICellRangeDataSourceOwner<StringValue>.OnDirtied()
        {
            ((ICellRangeDataSourceOwner<StringValue>)(_strRef?.ChartObject ?? _multiLvlStrRef.ChartObject)).OnDirtied();
        }

        void ICellRangeDataSourceOwner<StringValue>.OnDeleted(bool notifyUI)
        {
            ((ICellRangeDataSourceOwner<StringValue>)(_strRef?.ChartObject ?? _multiLvlStrRef.ChartObject)).OnDeleted(notifyUI);
        }

        void ICellRangeDataSourceOwner<StringValue>.OnCalculated(StringValue[] values)
        {
        }

        /// <summary>
        /// Writes an extension element holding a filteredCategoryTitle child that records only the
        /// reference text of the string or multi-level source. The uri and namespace are written as
        /// fixed values.
        /// </summary>
        internal void ExportExt(XmlWriter writer, PackagePart packagePart, ExportContext exportContext,
            GraphicFrame parent, string prefix, string elementName)
        {
            string xmlns_c16 = "c15";
            writer.WriteStartElement(prefix, "ext");
            writer.WriteAttributeString("uri", "{02D57815-91ED-43cb-92C2-25804820EDAC}");
            writer.WriteAttributeString("xmlns", xmlns_c16, null, "http://schemas.microsoft.com/office/drawing/2012/chart");
            writer.WriteStartElement(xmlns_c16, "filteredCategoryTitle");
            {
                writer.WriteStartElement(xmlns_c16, elementName);
                if (_strRef != null)
                {
                    StringDataSource.ExportSourceExt(writer, _strRef.GetRefersTo(0, 0), "strRef", "c");
                }
                else if (_multiLvlStrRef != null)
                {
                    StringDataSource.ExportSourceExt(writer, _multiLvlStrRef.GetRefersTo(0, 0), "multiLvlStrRef", "c");
                }

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Node of a category tree. Start and End give an inclusive range of point indexes, Index is 0
    /// or more when the node stands for one point (-1 otherwise), Level is the category level, and
    /// Value holds the sum set by CalculateSum.
    /// </summary>
    internal class CategoryTreeNode : IComparable<CategoryTreeNode>
    {
        internal int Start {get;set;}
        internal int End {get;set;}
        internal int Index {get;set;}
        internal double Value {get;set;}
        internal string Category {get;set;}
        internal int Level {get;set;}
        internal DynamicArray<CategoryTreeNode> _children;

        internal CategoryTreeNode(int start, int end, string category, int level)
        {
            this.Start = start;
            this.End = end;
            this.Category = category;
            this.Index = -1;
            this.Level = level;
            this._children = new DynamicArray<CategoryTreeNode>();
        }

        internal void Add(CategoryTreeNode node)
        {
            this._children.Add(node);
        }

        /// <summary>
        /// Leaf nodes add the values in Start..End, counting negative, infinite and NaN values as
        /// 0; values [3, -1, NaN, 2] over 0..3 sum to 5. Inner nodes first compute each child and
        /// then add the children's sums.
        /// </summary>
        internal void CalculateSum(double[] values)
        {
            double sum = 0;
            int len = this._children._size;
            if (len == 0)
            {
                for (int i = this.Start; i <= this.End; i++)
                {
                    var value = values[i];
                    sum = sum + (CoreRT.IsInfinityOrNaN(value) || value < 0 ? 0 : value);
                }
            }
            else
            {
                for (int i = 0; i < this._children._size; i++)
                {
                    this._children._innerArray[i].CalculateSum(values);
                    sum += this._children._innerArray[i].Value;
                }
            }
            this.Value = sum;
        }

        /// <summary>
        /// Sorts the children by CompareTo, then sorts each child's subtree the same way.
        /// </summary>
        internal void Sort()
        {
            _children.Sort();
            for (int i = 0, len = _children._size; i < len; i++)
                _children._innerArray[i].Sort();
        }

        /// <summary>
        /// Empty nodes sort after non-empty ones and keep their Start order among themselves;
        /// non-empty nodes sort by ascending Value.
        /// </summary>
        public int CompareTo(CategoryTreeNode other)
        {
            if (IsEmpty)
            {
                return other.IsEmpty ? Start - other.Start : 1;
            }
            
            if(other.IsEmpty)
            {
                return -1;
            }

            return Value.CompareTo(other.Value);
        }

        /// <summary>
        /// A node is empty when it has no category and every child is empty as well.
        /// </summary>
        internal bool IsEmpty
        {
            get
            {
                var empty = Category == null;
                for (int i = 0, len = _children._size; empty && i < len; i++)
                {
                    empty = empty && _children._innerArray[i].IsEmpty;
                }
                return empty;
            }
        }

        /// <summary>
        /// The result has End - Start + 1 slots and is filled depth-first, so the tree must cover
        /// exactly that many points. A single-point node writes its Index, a leaf range writes
        /// Start..End in order, and other nodes recurse into their children.
        /// </summary>
        internal int[] GetSortedIndexes()
        {
            var sortedIndexes = new int[End - Start + 1];
            var index = 0;
            GetSortedIndexes(sortedIndexes, ref index);
            return sortedIndexes;
        }

        private void GetSortedIndexes(int[] indexes, ref int index)
        {
            if (Index >= 0)
            {
                indexes[index++] = Index;
                return;
            }

            int len = _children._size;
            if (len == 0)
            {
                for (int i = Start; i <= End; i++)
                {
                    indexes[index++] = i;
                }
            }
            else
            {
                for (int i = 0; i < _children._size; i++)
                {
                    _children._innerArray[i].GetSortedIndexes(indexes, ref index);
                }
            }
        }

        /// <summary>
        /// Fills a flat array indexed by point * levelCount + level with each labelled node's
        /// depth-first sequence number. With levelCount 2, a level-1 node covering points 0..1 that
        /// is numbered 3 sets entries 1 and 3 to 3. Nodes without a category are not numbered, but
        /// their children are still visited.
        /// </summary>
        internal int[] GetCategoryIndexes(int categoryCount, int levelCount)
        {
            int[] categoryIndexes = new int[categoryCount];
            int index = 0;
            GetCategoryIndexes(categoryIndexes, levelCount, ref index);
            return categoryIndexes;
        }

        private void GetCategoryIndexes(int[] categoryIndexes, int levelCount, ref int index)
        {
            if (Category != null)
            {
                var single = Index >= 0;
                if (single)
                {
                    categoryIndexes[Index * levelCount + Level] = index;
                }
                else
                {
                    for (int i = Start; i <= End; i++)
                    {
                        categoryIndexes[i * levelCount + Level] = index;
                    }
                }
                index++;
            }
            for (int i = 0; i < _children._size; i++)
            {
                _children._innerArray[i].GetCategoryIndexes(categoryIndexes, levelCount, ref index);
            }
        }
    }
#pragma warning restore 1591
}
