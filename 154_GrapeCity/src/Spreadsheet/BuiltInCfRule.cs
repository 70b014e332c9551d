/*
 * Holds the state shared by the built-in conditional format rule kinds: two condition values, an
 * operator, a time period, a rank or standard-deviation count, several flags and a differential
 * format. ImportExcel fills these fields from a cfRule element's attributes and stores formula
 * text unparsed, so ParseCfValueFormulas must run afterwards with a formula engine to turn that
 * text into numbers or expressions. Value changes go through SetValueDirect, which drops cached
 * calc results for the old value when the rule is attached. GetBackwardCompatibleFormula rebuilds
 * a worksheet formula equivalent to the rule's condition for a given cell, and the copy
 * constructor moves a rule between engines, cloning values only when the engines differ.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class BuiltInCfRule : CfRule
    {
        /// <summary>
        /// Differential format applied on a match; null when the rule has none, and deleted and
        /// cleared by CleanupDataAfterRemoved.
        /// </summary>
        internal DifferentialFormat _formatting;
        /// <summary>
        /// First and second condition values, both CfValue.Default after the type constructor; only
        /// indexes 0 and 1 map to storage here, and every other index reads as Undefined.
        /// </summary>
        internal CfValue _value1;
        internal CfValue _value2;
        /// <summary>
        /// Filled from the stdDev attribute on import; the rank attribute goes through SetTop10Rank
        /// instead. For Average rules ValuesCount reports 1 when this is 0 and 2 otherwise.
        /// </summary>
        internal int _rank_Or_stdDev;
        internal Operator _operator;
        internal TimePeriods _dateOperator;
        /// <summary>
        /// Shared by the aboveAverage and bottom attributes during import, so whichever of the two
        /// is read last sets it.
        /// </summary>
        internal bool _bottom_aboveAverage;
        internal bool _equalsIncluded;
        internal bool _isPercent;
        /// <summary>
        /// Rule type names as they appear in the type attribute of an Open XML cfRule element.
        /// </summary>
        internal static string[] CF_RULE_TYPES = new string[]
        {
            "aboveAverage",
            "beginsWith",
            "containsBlanks",
            "notContainsBlanks",
            "cellIs",
            "containsErrors",
            "containsText",
            "duplicateValues",
            "endsWith",
            "expression",
            "timePeriod",
            "notContainsErrors",
            "notContainsText",
            "top10",
            "uniqueValues",
            "colorScale",
            "dataBar",
            "iconSet"
        };
        internal abstract void Export(System.Xml.XmlWriter writer, IO.OpenXml.ExportContext exportContext, IO.Exchangeable.IExtensibleObject<Worksheet> extensibleObject, string id = null);
        /// <summary>
        /// Stylish goes to the base constructor, which sets the rule type to Custom; the type is
        /// overwritten here, so IsBuiltInRule returns true unless Custom is passed in.
        /// </summary>
        internal BuiltInCfRule(BaseFormatConditionType ruleType, bool stylish) : base(stylish)
        {
            // Both values start as Default, so GetValue never hands back an unset value for index
            // 0 or 1.
            this._value2 = (this._value1 = CfValue.Default);
            this._ruleType = ruleType;
        }
        /// <summary>
        /// Duplicates a rule, possibly for another workbook. When both engines are the same
        /// instance the values are assigned directly; otherwise each value is cloned with both
        /// engines. With ignoreFormatting set, or no source formatting, _formatting stays null.
        /// </summary>
        internal BuiltInCfRule(BuiltInCfRule originRule, ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine, bool ignoreFormatting = false) : base(originRule, originEngine, targetEngine)
        {
            bool flag = originEngine == targetEngine;
            if (flag)
            {
                this._value1 = originRule._value1;
                this._value2 = originRule._value2;
            }
            else
            {
                this._value1 = originRule._value1.Clone(originEngine, targetEngine);
                this._value2 = originRule._value2.Clone(originEngine, targetEngine);
            }
            this._rank_Or_stdDev = originRule._rank_Or_stdDev;
            this._operator = originRule._operator;
            this._dateOperator = originRule._dateOperator;
            this._bottom_aboveAverage = originRule._bottom_aboveAverage;
            this._equalsIncluded = originRule._equalsIncluded;
            this._isPercent = originRule._isPercent;
            bool flag2 = !ignoreFormatting && originRule._formatting != null;
            if (flag2)
            {
                // The clone is placed in the target workbook's differential format storage when a
                // target object with range items is given; otherwise Clone receives null.
                ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult> rangeItems = (targetConditionalObject != null) ? targetConditionalObject._rangeItems : null;
                this._formatting = originRule._formatting.Clone((rangeItems == null) ? null : rangeItems._worksheet._workbook._styles._workbookStyleStorage._differentialFormats);
            }
        }
        /// <summary>
        /// Fixes the base class capacity at two, matching _value1 and _value2; the base constructor
        /// reads it to set _valueLength.
        /// </summary>
        protected override int MaxValuesCount
        {
            get
            {
                return 2;
            }
        }
        /// <summary>
        /// Replaces the array-backed lookup of the base: index 0 and 1 read the two fields, and any
        /// other index, negatives included, gives Undefined.
        /// </summary>
        public override CfValue GetValue(int index)
        {
            bool flag = index == 0;
            CfValue result;
            if (flag)
            {
                result = this._value1;
            }
            else
            {
                bool flag2 = index == 1;
                if (flag2)
                {
                    result = this._value2;
                }
                else
                {
                    result = CfValue.Undefined;
                }
            }
            return result;
        }
        /// <summary>
        /// A value that reports itself invalid for this rule is rejected with false before any
        /// state changes; otherwise SetValueDirect stores it.
        /// </summary>
        public override bool SetValue(int index, CfValue value)
        {
            return !value.IsInvalid(this) && this.SetValueDirect(index, value);
        }
        /// <summary>
        /// Stores without the IsInvalid check that SetValue applies; import uses it directly.
        /// Returns false for any index other than 0 and 1, leaving both values untouched.
        /// </summary>
        internal virtual bool SetValueDirect(int index, CfValue value)
        {
            bool flag = index == 0;
            bool result;
            if (flag)
            {
                // If the value being replaced goes through the calc engine and the rule is
                // attached, the cached results for this index are removed first, so data computed
                // for the old value is not reused after the swap.
                bool flag2 = this._value1.RequiresUsingCalcEngine() && this._conditionalObj != null;
                if (flag2)
                {
                    this._conditionalObj.RemoveCachedData(this, index);
                }
                this._value1 = value;
                result = true;
            }
            else
            {
                bool flag3 = index == 1;
                if (flag3)
                {
                    bool flag4 = this._value2.RequiresUsingCalcEngine() && this._conditionalObj != null;
                    if (flag4)
                    {
                        this._conditionalObj.RemoveCachedData(this, index);
                    }
                    this._value2 = value;
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Imports the given style format into the workbook's differential format storage and
        /// points _formatting at the resulting entry, replacing any earlier reference.
        /// </summary>
        internal void Import(Worksheet worksheet, ref StyleFormat dxf)
        {
            DifferentialFormatStorage differentialFormats = worksheet.Workbook._styles._workbookStyleStorage._differentialFormats;
            this._formatting = new DifferentialFormat(differentialFormats, differentialFormats.Import(ref dxf));
        }
        /// <summary>
        /// Second pass after ImportExcel: for each value up to ValuesCount, converts the text kept
        /// in _importingFormula into a number or a parsed expression, then clears the text, so
        /// calling it again changes nothing.
        /// </summary>
        internal void ParseCfValueFormulas(FormulaEngine engine)
        {
            int valuesCount = this.ValuesCount;
            for (int i = 0; i < valuesCount; i++)
            {
                CfValue value = this.GetValue(i);
                string importingFormula = value._importingFormula;
                bool flag = !string.IsNullOrEmpty(importingFormula);
                if (flag)
                {
                    bool isParsedAsNumber = false;
                    // For Numeric, Percent and Percentile values the text is first tried as an
                    // invariant-culture number; "1,000.5" parses to 1000.5 because thousands
                    // separators are allowed, while "A1*2" fails and falls through to the formula
                    // parser.
                    bool flag2 = value._type == CfValueType.Numeric || value._type == CfValueType.Percent || value._type == CfValueType.Percentile;
                    bool flag3 = flag2;
                    if (flag3)
                    {
                        double num;
                        bool flag4 = double.TryParse(importingFormula, NumberStyles.Float | NumberStyles.AllowThousands, SpreadsheetHelper.InvariantCultureInfo, out num);
                        if (flag4)
                        {
                            // FromPrimitiveValue builds a fresh value, so the greaterThanOrEqual
                            // flag is saved beforehand and copied onto it.
                            bool greaterThanOrEqual = value._greaterThanOrEqual;
                            value = CfValue.FromPrimitiveValue(num, value._type);
                            value._greaterThanOrEqual = greaterThanOrEqual;
                            isParsedAsNumber = true;
                        }
                    }
                    if (!isParsedAsNumber)
                    {
                        // Text the engine cannot parse becomes a Name error expression, so the
                        // value still carries an expression.
                        bool flag5 = !engine.Parse(importingFormula, out value._expression, false);
                        if (flag5)
                        {
                            value._expression = ErrorExpression.Get(CalcError.Name);
                        }
                    }
                    value._importingFormula = null;
                    // SetValueDirect also drops cached data when the previous value used the calc
                    // engine.
                    this.SetValueDirect(i, value);
                }
            }
        }
        /// <summary>
        /// Builds worksheet formula text equivalent to the rule's condition, relative to the cell
        /// whose A1 reference comes from contextRow and contextColumn. Text rules, and CellIs with
        /// a text operator, pick an operator and go on to the second switch; blank, error and
        /// time-period rules return at once; any other kind returns the text as a quoted string
        /// literal with embedded quotes doubled.
        /// </summary>
        internal string GetBackwardCompatibleFormula(string text, int contextRow, int contextColumn)
        {
            string cellRangeReferenceString = FormulaEngine.UnparseA1Reference(contextRow, contextColumn);
            Operator textOperator;
            switch (this._ruleType)
            {
                // CellIs uses its own operator, so comparison operators such as Equal reach the
                // second switch's default and come back as a quoted literal.
                case BaseFormatConditionType.CellIs:
                    textOperator = this._operator;
                    break;
                case BaseFormatConditionType.ContainsText:
                    textOperator = Operator.ContainsText;
                    break;
                case BaseFormatConditionType.DoesNotContainsText:
                    textOperator = Operator.DoesNotContainsText;
                    break;
                case BaseFormatConditionType.BeginsWith:
                    textOperator = Operator.BeginsWith;
                    break;
                case BaseFormatConditionType.EndsWith:
                    textOperator = Operator.EndsWith;
                    break;
                // TRIM makes a cell holding only spaces count as blank, because the trimmed text
                // has length 0.
                case BaseFormatConditionType.ContainsBlank:
                    return "LEN(TRIM(" + cellRangeReferenceString + "))=0";
                case BaseFormatConditionType.ContainsNoBlank:
                    return "LEN(TRIM(" + cellRangeReferenceString + "))>0";
                case BaseFormatConditionType.ContainsErrors:
                    return "ISERROR(" + cellRangeReferenceString + ")";
                case BaseFormatConditionType.ContainsNoErrors:
                    return "NOT(ISERROR(" + cellRangeReferenceString + "))";
                case BaseFormatConditionType.TimePeriod:
                    switch (this._dateOperator)
                    {
                        // FLOOR(ref,1) drops the time of day. The cell matches when its date is 0
                        // to 6 days before today, the last seven days including today.
                        case TimePeriods.Last7Days:
                            return string.Concat(new string[]
                            {
                                "AND(TODAY()-FLOOR(",
                                cellRangeReferenceString,
                                ",1)<=6,FLOOR(",
                                cellRangeReferenceString,
                                ",1)<=TODAY())"
                            });
                        // EDATE(TODAY(),0-1) is the same day one month earlier; comparing both
                        // month and year lets a December date match last month when today is in
                        // January.
                        case TimePeriods.LastMonth:
                            return string.Concat(new string[]
                            {
                                "AND(MONTH(",
                                cellRangeReferenceString,
                                ")=MONTH(EDATE(TODAY(),0-1)),YEAR(",
                                cellRangeReferenceString,
                                ")=YEAR(EDATE(TODAY(),0-1)))"
                            });
                        // WEEKDAY returns 1 for Sunday. The date must lie WEEKDAY(TODAY()) to
                        // WEEKDAY(TODAY())+6 days back; if today is Wednesday (4), that is 4 to 10
                        // days ago, the Sunday-to-Saturday week before the current one.
                        case TimePeriods.LastWeek:
                            return string.Concat(new string[]
                            {
                                "AND(TODAY()-ROUNDDOWN(",
                                cellRangeReferenceString,
                                ",0)>=(WEEKDAY(TODAY())),TODAY()-ROUNDDOWN(",
                                cellRangeReferenceString,
                                ",0)<(WEEKDAY(TODAY())+7))"
                            });
                        case TimePeriods.NextMonth:
                            return string.Concat(new string[]
                            {
                                "AND(MONTH(",
                                cellRangeReferenceString,
                                ")=MONTH(EDATE(TODAY(),0+1)),YEAR(",
                                cellRangeReferenceString,
                                ")=YEAR(EDATE(TODAY(),0+1)))"
                            });
                        // Days ahead must be over 7-WEEKDAY and under 15-WEEKDAY; on a Wednesday
                        // (4) that is 4 to 10 days ahead, next Sunday through next Saturday.
                        case TimePeriods.NextWeek:
                            return string.Concat(new string[]
                            {
                                "AND(ROUNDDOWN(",
                                cellRangeReferenceString,
                                ",0)-TODAY()>(7-WEEKDAY(TODAY())),ROUNDDOWN(",
                                cellRangeReferenceString,
                                ",0)-TODAY()<(15-WEEKDAY(TODAY())))"
                            });
                        case TimePeriods.ThisMonth:
                            return string.Concat(new string[]
                            {
                                "AND(MONTH(",
                                cellRangeReferenceString,
                                ")=MONTH(TODAY()),YEAR(",
                                cellRangeReferenceString,
                                ")=YEAR(TODAY()))"
                            });
                        // Allows up to WEEKDAY-1 days back and 7-WEEKDAY days ahead; on a
                        // Wednesday (4) that spans 3 days back to 3 days ahead, this Sunday to
                        // this Saturday.
                        case TimePeriods.ThisWeek:
                            return string.Concat(new string[]
                            {
                                "AND(TODAY()-ROUNDDOWN(",
                                cellRangeReferenceString,
                                ",0)<=WEEKDAY(TODAY())-1,ROUNDDOWN(",
                                cellRangeReferenceString,
                                ",0)-TODAY()<=7-WEEKDAY(TODAY()))"
                            });
                        case TimePeriods.Today:
                            return "FLOOR(" + cellRangeReferenceString + ",1)=TODAY()";
                        case TimePeriods.Tomorrow:
                            return "FLOOR(" + cellRangeReferenceString + ",1)=TODAY()+1";
                        case TimePeriods.Yesterday:
                            return "FLOOR(" + cellRangeReferenceString + ",1)=TODAY()-1";
                        // An unlisted time period returns the text as a quoted literal with
                        // embedded quotes doubled.
                        default:
                            return "\"" + text.Replace("\"", "\"\"") + "\"";
                    }
                default:
                    return "\"" + text.Replace("\"", "\"\"") + "\"";
            }
            string result;
            switch (textOperator)
            {
                case Operator.ContainsText:
                    // Quotes in the search text are doubled so it stays a valid string literal;
                    // for text a"b and reference A1 this yields NOT(ISERROR(SEARCH("a""b",A1))).
                    // SEARCH returns an error when the text is not found.
                    text = (string.IsNullOrEmpty(text) ? "" : text.Replace("\"", "\"\""));
                    result = "NOT(ISERROR(SEARCH(\"" + text + "\"," + cellRangeReferenceString + ")))";
                    return result;
                case Operator.DoesNotContainsText:
                    text = (string.IsNullOrEmpty(text) ? "" : text.Replace("\"", "\"\""));
                    result = "ISERROR(SEARCH(\"" + text + "\"," + cellRangeReferenceString + "))";
                    return result;
                case Operator.BeginsWith:
                    text = (string.IsNullOrEmpty(text) ? "" : text.Replace("\"", "\"\""));
                    // Compares the leftmost LEN(text) characters with the text; for ab and A1 this
                    // gives LEFT(A1,LEN("ab"))="ab". EndsWith below does the same with RIGHT.
                    result = "LEFT(" + cellRangeReferenceString + ",LEN(\"" + text + "\"))=\"" + text + "\"";
                    return result;
                case Operator.EndsWith:
                    text = (string.IsNullOrEmpty(text) ? "" : text.Replace("\"", "\"\""));
                    result = "RIGHT(" + cellRangeReferenceString + ",LEN(\"" + text + "\"))=\"" + text + "\"";
                    return result;
                default:
                    result = "\"" + text.Replace("\"", "\"\"") + "\"";
                    return result;
            }
        }
        /// <summary>
        /// Reads a cfRule element: attributes are dispatched by first letter and, where names share
        /// a letter, by length, then child elements fill the formula values and any kind-specific
        /// data. The reader must be on the element's start tag, and ParseCfValueFormulas must run
        /// afterwards to parse the stored formula text.
        /// </summary>
        internal void ImportExcel(XmlReader reader, Worksheet worksheet, ImportContext context)
        {
            // Captured before moving onto the attributes, because IsEmptyElement reports on the
            // current node and an attribute node never counts as an empty element.
            bool isEmptyElement = reader.IsEmptyElement;
            reader.MoveToFirstAttribute();
            // The rank is held here and applied only after every attribute is read, and only for
            // Top10 rules.
            int top10Rank = 0;
            do
            {
                string localName = reader.LocalName;
                switch (localName[0])
                {
                    case 'a':
                        // Twelve letters matches aboveAverage; any other attribute starting with a
                        // is ignored.
                        if (localName.Length == 12)
                        {
                            this._bottom_aboveAverage = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        }
                        break;
                    case 'b':
                        this._bottom_aboveAverage = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;
                    case 'd':
                        // The dxfId is parsed with the invariant culture and stored on a new
                        // DifferentialFormat tied to the workbook's storage; a malformed number
                        // throws FormatException.
                        this._formatting = new DifferentialFormat(worksheet._workbook._styles._workbookStyleStorage._differentialFormats, int.MinValue)
                        {
                            _dxfId = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)
                        };
                        break;
                    case 'e':
                        this._equalsIncluded = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;
                    case 'o':
                        {
                            string value = reader.Value;
                            // Operator names are told apart by first letter and length: beginsWith
                            // has 10 letters against between, endsWith and lessThan have 8,
                            // greaterThan has 11, and under n notBetween is 10, notContains is 11
                            // and any other length is DoesNotEqual. A first letter not listed
                            // leaves _operator unchanged.
                            switch (value[0])
                            {
                                case 'b':
                                    this._operator = ((value.Length == 10) ? Operator.BeginsWith : Operator.Between);
                                    break;
                                case 'c':
                                    this._operator = Operator.ContainsText;
                                    break;
                                case 'e':
                                    this._operator = ((value.Length == 8) ? Operator.EndsWith : Operator.Equal);
                                    break;
                                case 'g':
                                    this._operator = ((value.Length == 11) ? Operator.GreaterThan : Operator.GreaterThanOrEqual);
                                    break;
                                case 'l':
                                    this._operator = ((value.Length == 8) ? Operator.LessThan : Operator.LessThanOrEqual);
                                    break;
                                case 'n':
                                    switch (value.Length)
                                    {
                                        case 10:
                                            this._operator = Operator.NotBetween;
                                            break;
                                        case 11:
                                            this._operator = Operator.DoesNotContainsText;
                                            break;
                                        default:
                                            this._operator = Operator.DoesNotEqual;
                                            break;
                                    }
                                    break;
                            }
                            break;
                        }
                    case 'p':
                        // percent has 7 letters; any other attribute starting with p is read as
                        // priority.
                        if (localName.Length == 7)
                        {
                            this._isPercent = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        }
                        else
                        {
                            this._priority = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                        }
                        break;
                    case 'r':
                        top10Rank = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                        break;
                    case 's':
                        // stdDev has 6 letters; any other attribute starting with s is read as
                        // stopIfTrue.
                        if (localName.Length == 6)
                        {
                            this._rank_Or_stdDev = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                        }
                        else
                        {
                            this._stopIfTrue = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        }
                        break;
                    case 't':
                        // Four letters with e second is text, which becomes value 1 as a
                        // primitive; type, with y second, is skipped here, since the rule type was
                        // fixed by the constructor.
                        if (localName.Length == 4)
                        {
                            if (localName[1] == 'e')
                            {
                                this._value1 = CfValue.FromPrimitiveValue(reader.Value);
                            }
                        }
                        else
                        {
                            // Any other attribute starting with t is read as timePeriod: the fifth
                            // character separates last7Days, lastMonth and lastWeek, and
                            // thisMonth, thisWeek, today and tomorrow; nextMonth has 9 letters
                            // against nextWeek; any other first letter gives Yesterday.
                            string timePeriod = reader.Value;
                            switch (timePeriod[0])
                            {
                                case 'l':
                                    {
                                        char c4 = timePeriod[4];
                                        if (c4 == '7')
                                        {
                                            this._dateOperator = TimePeriods.Last7Days;
                                        }
                                        else if (c4 == 'M')
                                        {
                                            this._dateOperator = TimePeriods.LastMonth;
                                        }
                                        else
                                        {
                                            this._dateOperator = TimePeriods.LastWeek;
                                        }
                                        break;
                                    }
                                case 'n':
                                    this._dateOperator = ((timePeriod.Length == 9) ? TimePeriods.NextMonth : TimePeriods.NextWeek);
                                    break;
                                case 't':
                                    {
                                        char c4 = timePeriod[4];
                                        if (c4 == 'M')
                                        {
                                            this._dateOperator = TimePeriods.ThisMonth;
                                        }
                                        else if (c4 == 'W')
                                        {
                                            this._dateOperator = TimePeriods.ThisWeek;
                                        }
                                        else if (c4 == 'y')
                                        {
                                            this._dateOperator = TimePeriods.Today;
                                        }
                                        else
                                        {
                                            this._dateOperator = TimePeriods.Tomorrow;
                                        }
                                        break;
                                    }
                                default:
                                    this._dateOperator = TimePeriods.Yesterday;
                                    break;
                            }
                        }
                        break;
                }
            }
            while (reader.MoveToNextAttribute());
            // The cast requires every Top10 rule to be a ClassicCfRule; a rule of another class
            // with that type would throw InvalidCastException here.
            bool flag2 = this._ruleType == BaseFormatConditionType.Top10;
            if (flag2)
            {
                ((ClassicCfRule)this).SetTop10Rank(top10Rank);
            }
            bool flag3 = !isEmptyElement;
            if (flag3)
            {
                // Counts formula elements seen: the first fills value 1 and later ones value 2. It
                // only advances when ValuesCount is not 1, so a one-value rule sends each formula
                // to value 1 and the last one read stays.
                int num = 0;
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    char c = reader.LocalName[0];
                    switch (c)
                    {
                        // Child elements by first letter: c, d and i go to ImportExtraData, e to
                        // ImportExtensionList, f fills the value slots, and any other element is
                        // skipped whole.
                        case 'c':
                        case 'd':
                        case 'i':
                            {
                                this.ImportExtraData(reader, context);
                                continue;
                            }
                        case 'e':
                            {
                                this.ImportExtensionList(reader, context);
                                continue;
                            }
                        case 'f':
                            {
                                bool flag4 = num == 0;
                                if (flag4)
                                {
                                    bool skipFormula;
                                    switch (this._ruleType)
                                    {
                                        case BaseFormatConditionType.BeginsWith:
                                        case BaseFormatConditionType.ContainsText:
                                        case BaseFormatConditionType.EndsWith:
                                        case BaseFormatConditionType.DoesNotContainsText:
                                            // When the text attribute already set value 1 to
                                            // something other than the shared ZERO instance, the
                                            // formula is stepped over; otherwise the formula text
                                            // replaces value 1.
                                            skipFormula = this._value1._primitiveValue is not null && !object.ReferenceEquals(this._value1._primitiveValue, PrimitiveValue.ZERO);
                                            break;
                                        case BaseFormatConditionType.ContainsBlank:
                                        case BaseFormatConditionType.ContainsNoBlank:
                                        case BaseFormatConditionType.ContainsErrors:
                                        case BaseFormatConditionType.TimePeriod:
                                        case BaseFormatConditionType.ContainsNoErrors:
                                            // These kinds carry their condition in attributes, so
                                            // their formula is stepped over.
                                            skipFormula = true;
                                            break;
                                        default:
                                            skipFormula = false;
                                            break;
                                    }
                                    if (skipFormula)
                                    {
                                        // Two reads move past the formula's text and onto its end
                                        // tag, so the loop's next Read lands on the following
                                        // sibling.
                                        reader.Read();
                                        reader.Read();
                                    }
                                    else
                                    {
                                        // The text is kept unparsed with type Formula and no
                                        // primitive value; ParseCfValueFormulas parses it later
                                        // with the engine.
                                        this._value1._importingFormula = reader.ReadString();
                                        this._value1._primitiveValue = null;
                                        this._value1._type = CfValueType.Formula;
                                    }
                                    bool flag5 = this.ValuesCount != 1;
                                    if (flag5)
                                    {
                                        num++;
                                    }
                                    continue;
                                }
                                else
                                {
                                    bool skipFormula;
                                    switch (this._ruleType)
                                    {
                                        case BaseFormatConditionType.BeginsWith:
                                        case BaseFormatConditionType.ContainsText:
                                        case BaseFormatConditionType.EndsWith:
                                        case BaseFormatConditionType.DoesNotContainsText:
                                            // For text rules, value 2's formula is stepped over
                                            // whenever value 2 holds any primitive value.
                                            skipFormula = this._value2._primitiveValue is not null;
                                            break;
                                        case BaseFormatConditionType.ContainsBlank:
                                        case BaseFormatConditionType.ContainsNoBlank:
                                        case BaseFormatConditionType.ContainsErrors:
                                        case BaseFormatConditionType.TimePeriod:
                                        case BaseFormatConditionType.ContainsNoErrors:
                                            skipFormula = true;
                                            break;
                                        default:
                                            skipFormula = false;
                                            break;
                                    }
                                    if (skipFormula)
                                    {
                                        reader.Read();
                                        reader.Read();
                                        continue;
                                    }
                                    this._value2._importingFormula = reader.ReadString();
                                    this._value2._primitiveValue = null;
                                    this._value2._type = CfValueType.Formula;
                                    continue;
                                }
                            }
                        default:
                            {
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                continue;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Checks only the two value fields, not the base class array.
        /// </summary>
        internal override bool RequiresUsingCalcEngine()
        {
            return this._value1.RequiresUsingCalcEngine() || this._value2.RequiresUsingCalcEngine();
        }
        /// <summary>
        /// Creates an expression view at slot 0 or 1 for each value that needs the calc engine. A
        /// value that already had an expression is pointed at the expression held by the new view,
        /// so the rule and the view refer to the same one.
        /// </summary>
        internal override void AttachFormulas(ref ConditionalExpressionViewArray expressionViewArray)
        {
            bool flag = this._value1.RequiresUsingCalcEngine();
            if (flag)
            {
                expressionViewArray.CreateExpressionView(0, this._value1.GetCalcEngineExpression(this.ConditionalFormatting), this._value1.IsDuplicatedResult());
                bool flag2 = this._value1._expression != null;
                if (flag2)
                {
                    this._value1._expression = expressionViewArray._expressionViews[0]._expression;
                }
            }
            bool flag3 = this._value2.RequiresUsingCalcEngine();
            if (flag3)
            {
                expressionViewArray.CreateExpressionView(1, this._value2.GetCalcEngineExpression(this.ConditionalFormatting), this._value2.IsDuplicatedResult());
                bool flag4 = this._value2._expression != null;
                if (flag4)
                {
                    this._value2._expression = expressionViewArray._expressionViews[1]._expression;
                }
            }
        }
        /// <summary>
        /// Reports whether an empty cell still goes through this rule: false for the listed kinds
        /// and for CellIs with a contains, begins-with or ends-with operator, true for every other
        /// kind, such as ContainsBlank or Expression.
        /// </summary>
        protected internal override bool CanProcessEmptyValue()
        {
            switch (this._ruleType)
            {
                case BaseFormatConditionType.Average:
                case BaseFormatConditionType.BeginsWith:
                case BaseFormatConditionType.ContainsNoBlank:
                case BaseFormatConditionType.ContainsErrors:
                case BaseFormatConditionType.ContainsText:
                case BaseFormatConditionType.DuplicateValues:
                case BaseFormatConditionType.EndsWith:
                case BaseFormatConditionType.TimePeriod:
                case BaseFormatConditionType.Top10:
                case BaseFormatConditionType.UniqueValues:
                case BaseFormatConditionType.ColorScale:
                case BaseFormatConditionType.Databar:
                case BaseFormatConditionType.IconSet:
                    return false;
                case BaseFormatConditionType.CellIs:
                    {
                        Operator @operator = this._operator;
                        if (@operator == Operator.ContainsText || @operator == Operator.BeginsWith || @operator == Operator.EndsWith)
                        {
                            return false;
                        }
                        break;
                    }
            }
            return true;
        }
        internal virtual void CopyFromBiff12(BuiltInCfRule existedRule)
        {
        }
        /// <summary>
        /// Deletes the differential format before the base cleanup, which resets priority to 0, and
        /// nulls it so a second call skips the delete.
        /// </summary>
        internal override void CleanupDataAfterRemoved()
        {
            bool flag = this._formatting != null;
            if (flag)
            {
                this._formatting.Delete();
                this._formatting = null;
            }
            base.CleanupDataAfterRemoved();
        }
        internal virtual void ImportExtraData(XmlReader reader, ImportContext context)
        {
        }
        internal virtual void ExportExtension(XmlWriter writer, ExportContext exportContext, Guid id)
        {
        }
        internal virtual bool CanExportExtension()
        {
            return true;
        }
        /// <summary>
        /// The default skips the whole extension element so the import loop carries on at the next
        /// sibling.
        /// </summary>
        internal virtual void ImportExtensionList(XmlReader reader, ImportContext context)
        {
            OpenXmlHelper.IgnoreReadingElement(reader);
        }
        internal virtual bool CanExportDirectly()
        {
            return true;
        }
        /// <summary>
        /// Sealed: returns false for every input, and no subclass can replace it.
        /// </summary>
        protected internal override sealed bool IsMatched(MatchData matchingData)
        {
            return false;
        }
        /// <summary>
        /// Derived from rule type and operator rather than stored, and the setter ignores writes.
        /// Average gives 1 when _rank_Or_stdDev is 0 and 2 otherwise, CellIs Between gives 2,
        /// CellIs ContainsText gives 0, Databar gives 2, and an unlisted type such as ContainsBlank
        /// gives 0. ParseCfValueFormulas and the formula counter in ImportExcel both depend on it.
        /// </summary>
        public override int ValuesCount
        {
            get
            {
                switch (this._ruleType)
                {
                    case BaseFormatConditionType.Average:
                        {
                            bool flag = this._rank_Or_stdDev == 0;
                            if (flag)
                            {
                                return 1;
                            }
                            return 2;
                        }
                    case BaseFormatConditionType.BeginsWith:
                    case BaseFormatConditionType.ContainsText:
                    case BaseFormatConditionType.EndsWith:
                    case BaseFormatConditionType.Expression:
                    case BaseFormatConditionType.DoesNotContainsText:
                    case BaseFormatConditionType.Top10:
                        return 1;
                    case BaseFormatConditionType.CellIs:
                        switch (this._operator)
                        {
                            case Operator.GreaterThan:
                            case Operator.GreaterThanOrEqual:
                            case Operator.Equal:
                            case Operator.DoesNotEqual:
                            case Operator.LessThan:
                            case Operator.LessThanOrEqual:
                            case Operator.BeginsWith:
                            case Operator.EndsWith:
                            case Operator.DuplicateValues:
                            case Operator.UniqueValues:
                                return 1;
                            case Operator.Between:
                            case Operator.NotBetween:
                                return 2;
                            default:
                                return 0;
                        }
                    case BaseFormatConditionType.Databar:
                        return 2;
                    default:
                        return 0;
                }
            }
            internal set
            {
            }
        }
        internal virtual void ImportX14DefaultValues()
        {
        }
    }
}
