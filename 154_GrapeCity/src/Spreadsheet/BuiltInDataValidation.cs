/*
 * Implements the built-in spreadsheet data-validation rule. A rule has a type (whole number,
 * decimal, list, date, time, text length, custom or input-only), a comparison operator and up to
 * two operands. Each operand is held either as a constant value or as a formula expression.
 * Operand text is parsed by SetFormulas, which calls the static ParseInputInternal. That method
 * parses and checks the text and folds constant formulas into values. For literal lists it also
 * splits the text into suggestion items plus string and number lookup sets. Checking runs through
 * Execute, IsValid and ValidateCore, which read the cell value from MatchData and compare it with
 * operands evaluated per range through lazily created expression views; list rules are checked by
 * IsValidListValue. The same operand fields also feed GetFormula, Export, Import and the clone
 * methods, so a change to how one path fills them must be matched in the others.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class BuiltInDataValidation : DataValidation, IOpenXml<DataValidation>
    {
        /// <summary>
        /// Rule kind. The Type setter clears whichever operands the new kind does not use, and most
        /// other methods branch on this value first.
        /// </summary>
        private DataValidationType _type;
        /// <summary>
        /// Comparison operator. It only matters for the number-comparing types. The Operator setter
        /// does not store changes while the type is InputOnly, List or Custom.
        /// </summary>
        private DataValidationOperator _operator;
        /// <summary>
        /// Raw formula1 text as Import read it from a formula1 element, kept unparsed.
        /// CloneInstance copies it only when operand 1 has neither an expression nor a constant
        /// value.
        /// </summary>
        internal string _formula1;
        /// <summary>
        /// Raw formula2 text from Import. Like _formula1, CloneInstance falls back to it only when
        /// operand 2 has no expression and no value.
        /// </summary>
        internal string _formula2;
        /// <summary>
        /// Parsed formula for operand 1, or null when the operand is a constant or absent.
        /// GetExpressionView, EnsureExpressionViews4Splitting and EvaluateListValue replace it with
        /// the expression instance held by each view they create.
        /// </summary>
        internal Expression _expression1;
        internal Expression _expression2;
        /// <summary>
        /// Per-range cache of views that evaluate _expression1 relative to each range in _refs,
        /// indexed by range position. It starts as the shared empty array and grows on demand, so
        /// any slot can be null.
        /// </summary>
        internal ConditionalExpressionView[] _expressionViewArray1;
        internal ConditionalExpressionView[] _expressionViewArray2;
        /// <summary>
        /// Constant operand 1. When it is set, evaluation, display and export use it directly, and
        /// no view is created for that operand.
        /// </summary>
        internal PrimitiveValue _value1;
        internal PrimitiveValue _value2;
        /// <summary>
        /// Literal list items, plus the formatted text of numeric items, for fast membership tests.
        /// The comparer ignores case using the current culture. It is non-null only for literal
        /// text lists, and IsValidListValue uses its null state to choose a path.
        /// </summary>
        internal HashSet<string> _delimitedHashSet;
        /// <summary>
        /// Numeric values of literal list items. It is null when the list has no numeric item,
        /// which tells IsValidListValue to skip the numeric matching path.
        /// </summary>
        internal HashSet<double> _doubleHashSet;
        /// <summary>
        /// Parsed literal list items, each with the start and length of its span inside _value1's
        /// text. GetFormula and Export rebuild list text from those spans.
        /// </summary>
        internal DataValidationSuggestionItem[] _suggestionList;

        /// <summary>
        /// Constructor used with the owning collection. Both view arrays start as the shared empty
        /// instance, so the Length checks elsewhere work before any view exists.
        /// </summary>
        internal BuiltInDataValidation(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult> dataValidations)
            : base(dataValidations)
        {
            _expressionViewArray1 = _expressionViewArray2 = EmptyArray<ConditionalExpressionView>.Instance;
            _actAsCombinedItems = true;
        }

        /// <summary>
        /// Parameterless form called only by CreateInstance, to make blank rules that CloneInstance
        /// then fills. It sets the same view-array defaults as the collection constructor.
        /// </summary>
        private BuiltInDataValidation()
        {
            _expressionViewArray1 = _expressionViewArray2 = EmptyArray<ConditionalExpressionView>.Instance;
            _actAsCombinedItems = true;
        }

        /// <summary>
        /// Fixes type, error style and operator up front. Operands stay unset until Formula1,
        /// Formula2 or SetFormulas parses text into them.
        /// </summary>
        public BuiltInDataValidation(DataValidations dataValidations, DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator)
            : this(dataValidations)
        {
            _type = type;
            _errorStyle = errorStyle;
            _operator = @operator;
        }

        /// <summary>
        /// Builds a List rule from literal items. The items are joined with commas and parsed
        /// through the Formula1 setter, so {"a","b"} becomes the text a,b. The Between operator
        /// passed here plays no part in list checks.
        /// </summary>
        public BuiltInDataValidation(DataValidations dataValidations, string[] items)
            : this(dataValidations, DataValidationType.List, DataValidationErrorStyle.Stop, DataValidationOperator.Between)
        {
            Formula1 = string.Join(",", items);
        }
        #region DataValidation

        public DataValidationType Type
        {
            get
            {
                return _type;
            }
            set
            {
                // Re-assigning the current type does nothing, so existing operands and their views
                // survive.
                if (_type != value)
                {
                    // The new type is stored before the switch. Each case then drops the operands
                    // that type no longer uses. SetExpression with null also deletes that
                    // operand's cached views.
                    switch (_type = value)
                    {
                        // Input-only rules compare nothing, so both operand expressions and both
                        // constants are cleared.
                        case DataValidationType.InputOnly:
                            SetExpression(0, null);
                            SetExpression(1, null);
                            _value1 = _value2 = null;
                            break;
                        // List and Custom rules use only operand 1, so operand 2 and its views go.
                        case DataValidationType.List:
                        case DataValidationType.Custom:
                            SetExpression(1, null);
                            _value2 = null;
                            break;
                        // Number-comparing types keep operand 2 only for Between and NotBetween.
                        // For example, switching to Decimal while the operator is GreaterThan
                        // drops operand 2; with Between it is kept.
                        default:
                            switch (_operator)
                            {
                                case DataValidationOperator.Equal:
                                case DataValidationOperator.NotEqual:
                                case DataValidationOperator.GreaterThan:
                                case DataValidationOperator.LessThan:
                                case DataValidationOperator.GreaterThanOrEqual:
                                case DataValidationOperator.LessThanOrEqual:
                                    SetExpression(1, null);
                                    _value2 = null;
                                    break;
                            }
                            break;
                    }
                }
            }
        }


        public DataValidationOperator Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                // Re-assigning the current operator is a no-op.
                if (_operator != value)
                {
                    // For InputOnly, List and Custom the new operator is never written, so
                    // _operator keeps its old value and later type changes still see it.
                    switch (_type)
                    {
                        case DataValidationType.InputOnly:
                        case DataValidationType.List:
                        case DataValidationType.Custom:
                            break;
                        default:
                            // Stores the new operator first. Moving to a one-operand comparison
                            // drops operand 2 and its views. Moving to Between or NotBetween keeps
                            // whatever operand 2 already exists, or leaves it empty.
                            switch (_operator = value)
                            {
                                case DataValidationOperator.Equal:
                                case DataValidationOperator.NotEqual:
                                case DataValidationOperator.GreaterThan:
                                case DataValidationOperator.LessThan:
                                case DataValidationOperator.GreaterThanOrEqual:
                                case DataValidationOperator.LessThanOrEqual:
                                    SetExpression(1, null);
                                    _value2 = null;
                                    break;
                            }
                            break;
                    }
                }
            }
        }




        public string Formula1
        {
            get
            {
                int top, left;
                // Relative references are rendered against the top-left cell of all ranges.
                // SetFormulas uses the same anchor when parsing, so getting and then setting the
                // text keeps references pointing at the same cells.
                ArrayHelper.FindTopLeft(_refs, out top, out left);
                return GetFormula(true, top, left);
            }
            set
            {
                // Formula2 is passed as null, so the parse also clears operand 2. An empty or null
                // value returns early from SetFormulas and leaves every operand as it was.
                SetFormulas(value, null, ParseInputMode.Auto);
            }
        }

        public string Formula2
        {
            get
            {
                int top, left;
                ArrayHelper.FindTopLeft(_refs, out top, out left);
                // Returns an empty string when the type or operator uses a single operand; see
                // GetFormula.
                return GetFormula(false, top, left);
            }
            set
            {
                SetFormulas(null, value, ParseInputMode.Auto);
            }
        }

        /// <summary>
        /// Equality is decided by rule settings and operands, not by ranges. Type, error style,
        /// operator, flag bits, IME mode and the four message strings must all match before the
        /// operands are compared.
        /// </summary>
        public override bool Equals(DataValidation other)
        {
            if (!(other is BuiltInDataValidation other2))
            {
                return false;
            }

            if (_type != other2._type ||
                _errorStyle != other2._errorStyle ||
                _operator != other2._operator ||
                _boolProps != other2._boolProps ||
                _imeMode != other2._imeMode ||
                _errorMessage != other2._errorMessage ||
                _errorTitle != other2._errorTitle ||
                _promptMessage != other2._promptMessage ||
                _promptTitle != other2._promptTitle)
            {
                return false;
            }

            // An operand compares by expression when this side has one. Otherwise both sides must
            // lack an expression and hold equal constants, or both hold none. The constant is
            // ignored whenever an expression is present.
            if (_expression1 == null)
            {
                if (other2._expression1 != null)
                {
                    return false;
                }
                if (_value1 == null)
                {
                    if (other2._value1 != null)
                    {
                        return false;
                    }
                }
                else if (other2._value1 == null || !_value1.Equals(other2._value1))
                {
                    return false;
                }
            }
            else if (other2._expression1 == null || !_expression1.Equals(other2._expression1))
            {
                return false;
            }

            // Operand 2 follows the same rule: expression first, then the constant value, with
            // null matching only null.
            if (_expression2 == null)
            {
                if (other2._expression2 != null)
                {
                    return false;
                }
                if (_value2 == null)
                {
                    if (other2._value2 != null)
                    {
                        return false;
                    }
                }
                else if (other2._value2 == null || !_value2.Equals(other2._value2))
                {
                    return false;
                }
            }
            else if (other2._expression2 == null || !_expression2.Equals(other2._expression2))
            {
                return false;
            }

            return true;
        }

        internal sealed override void Execute(ref MatchData matchingData, ref DataValidationExecutedResult result)
        {
            // The check runs only when bit 1 of _boolProps (the showErrorMessage flag in Import
            // and Export) is set, or when the match data carries a nonzero filtering mask.
            // Otherwise result is left untouched.
            if (((_boolProps & 1) | matchingData._filteringMask) != 0)
            {
                // With exactly one item, that item must match the cell, and it is applied to the
                // result first. A non-matching item returns without writing validity. With any
                // other item count, validity is computed directly.
                if (_itemLength == 1)
                {
                    if (_items[0].IsMatchedInternal(ref matchingData))
                    {
                        _items[0].Apply(ref matchingData, ref result);
                    }
                    else
                    {
                        return;
                    }
                }
                // Validity is computed with IsValid, which handles injected evaluation, and the
                // rule records itself as the one behind the result.
                result._isValid = IsValid(ref matchingData);
                result.DataValidation = this;
            }
        }

        /// <summary>
        /// Returns a blank rule for CloneInstance to fill. It has no owning collection until Clone
        /// sets _rangeItems.
        /// </summary>
        internal override DataValidation CreateInstance()
        {
            return new BuiltInDataValidation();
        }

        #endregion




        /// <summary>
        /// Returns the view for one range and operand, creating it on first use. valueIndex 0
        /// selects operand 1 and any other value selects operand 2. itemIndex is only passed
        /// through to the new view.
        /// </summary>
        internal sealed override ConditionalExpressionView GetExpressionView(int rangeIndex, int itemIndex, int valueIndex)
        {
            if (valueIndex == 0)
            {
                // Grows the cache to the current range count because ranges may have been added
                // since the array was sized. Array.Resize keeps existing views in place.
                if (_expressionViewArray1.Length < _refs.Length)
                {
                    Array.Resize<ConditionalExpressionView>(ref _expressionViewArray1, _refs.Length);
                }
                if (_expressionViewArray1[rangeIndex] == null)
                {
                    // Views built here set PreferEvaluatedReference. The views built by
                    // EnsureExpressionViews4Splitting and EvaluateListValue do not.
                    ConditionalExpressionView conditionalExpressionView = new ConditionalExpressionView(this, rangeIndex, itemIndex, valueIndex, _expression1, false)
                    {
                        PreferEvaluatedReference = true
                    };
                    _expressionViewArray1[rangeIndex] = conditionalExpressionView;
                    // Adopts the expression instance the new view holds. The field and every later
                    // view created from it then share that instance.
                    _expression1 = conditionalExpressionView._expression;
                }
                return _expressionViewArray1[rangeIndex];
            }
            else
            {
                if (_expressionViewArray2.Length < _refs.Length)
                {
                    Array.Resize<ConditionalExpressionView>(ref _expressionViewArray2, _refs.Length);
                }
                if (_expressionViewArray2[rangeIndex] == null)
                {
                    // Same lazy creation for operand 2, kept in its own array and written back to
                    // _expression2.
                    ConditionalExpressionView conditionalExpressionView2 = new ConditionalExpressionView(this, rangeIndex, itemIndex, valueIndex, _expression2, false)
                    {
                        PreferEvaluatedReference = true
                    };
                    _expressionViewArray2[rangeIndex] = conditionalExpressionView2;
                    _expression2 = conditionalExpressionView2._expression;
                }
                return _expressionViewArray2[rangeIndex];
            }
        }

        /// <summary>
        /// Read-only lookup. It returns null when no slot exists for rangeIndex and never creates a
        /// view, unlike GetExpressionView; an existing slot may also hold null.
        /// </summary>
        internal sealed override ConditionalExpressionView GetExpressionViewDirect(int rangeIndex, int itemIndex, int valueIndex)
        {
            if (valueIndex == 0)
            {
                if (_expressionViewArray1.Length <= rangeIndex)
                {
                    return null;
                }
                return _expressionViewArray1[rangeIndex];
            }
            else
            {
                if (_expressionViewArray2.Length <= rangeIndex)
                {
                    return null;
                }
                return _expressionViewArray2[rangeIndex];
            }
        }

        /// <summary>
        /// Empties one cache slot without calling Delete on the view held there. There is no bounds
        /// check, so rangeIndex must already be inside the array.
        /// </summary>
        internal sealed override void ClearExpressionViewDirect(int rangeIndex, int itemIndex, int valueIndex)
        {
            if (valueIndex == 0)
            {
                _expressionViewArray1[rangeIndex] = null;
            }
            else
            {
                _expressionViewArray2[rangeIndex] = null;
            }
        }

        /// <summary>
        /// Wraps this whole rule in one validator item. itemIndex is ignored because GetItemLength
        /// reports exactly one item.
        /// </summary>
        internal sealed override ConditionalItem GetSplitableItem(int itemIndex)
        {
            return new BuiltInDataValidationWrapperDataValidatior(this);
        }

        internal sealed override int GetItemLength()
        {
            return 1;
        }

        /// <summary>
        /// Creates views for every range in one pass, rather than lazily as GetExpressionView does.
        /// Only operands that are expressions containing references get views. Constants need none,
        /// and neither does operand 1 of a literal list with a suggestion list.
        /// </summary>
        internal sealed override void EnsureExpressionViews4Splitting()
        {
            int refCount = _refs.Length;
            if (_value1 == null && _suggestionList == null && _expression1 != null && _expression1.ContainsReference())
            {
                // Grows the cache to cover every range; existing views are kept and only empty
                // slots are filled.
                if (_expressionViewArray1.Length < refCount)
                {
                    Array.Resize<ConditionalExpressionView>(ref _expressionViewArray1, refCount);
                }
                for (int rangeIndex = 0; rangeIndex < refCount; rangeIndex++)
                {
                    if (_expressionViewArray1[rangeIndex] == null)
                    {
                        // The views built here use operand indexes 0 and 1 and item index 0,
                        // matching the single item reported by GetItemLength.
                        var cev = new ConditionalExpressionView(this, rangeIndex, 0, 0, _expression1, false);
                        _expressionViewArray1[rangeIndex] = cev;
                        // After each creation the field switches to the view's expression, so the
                        // next range's view is built from that same instance.
                        _expression1 = cev._expression;
                    }
                }
            }
            if (_value2 == null && _expression2 != null && _expression2.ContainsReference())
            {
                if (_expressionViewArray2.Length < refCount)
                {
                    Array.Resize<ConditionalExpressionView>(ref _expressionViewArray2, refCount);
                }
                for (int rangeIndex = 0; rangeIndex < refCount; rangeIndex++)
                {
                    if (_expressionViewArray2[rangeIndex] == null)
                    {
                        var cev = new ConditionalExpressionView(this, rangeIndex, 0, 1, _expression2, false);
                        _expressionViewArray2[rangeIndex] = cev;
                        _expression2 = cev._expression;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an operand's value for the cell being validated. A constant is returned as is;
        /// otherwise the value comes from the view for the cell's range, created if missing.
        /// </summary>
        internal PrimitiveValue GetLightweightValue(ref MatchData matchData, int valueIndex)
        {
            if (valueIndex == 0)
            {
                if (_value1 != null)
                {
                    return _value1;
                }
            }
            else
            {
                if (_value2 != null)
                {
                    return _value2;
                }
            }

            // Lazily builds the view through GetExpressionView, so PreferEvaluatedReference
            // applies here.
            ConditionalExpressionView cev = GetExpressionView(matchData._rangeIndex, 0, valueIndex);
            // A view is anchored at its own origin, so the cell is passed as an offset from the
            // view's _row and _column. For example, a view at row 5 evaluating for row 8 gets a
            // row offset of 3.
            return cev.GetLightweightCellInternal(matchData._contextRow - cev._row, matchData._contextColumn - cev._column,
                matchData._injectingEvaluation).Value;
        }

        /// <summary>
        /// Computes the list source for one cell. It returns the constant list when there is one,
        /// and an empty value when operand 1 is missing. Otherwise it evaluates the expression at
        /// the cell through the view for range refIndex.
        /// </summary>
        internal PrimitiveValue EvaluateListValue(int refIndex, int row, int column)
        {
            if (_value1 != null)
            {
                return _value1;
            }

            if (_expression1 == null)
            {
                return Value.Empty;
            }

            // This path grows the cache only to refIndex + 1, not to the full range count as the
            // other view factories do.
            if (_expressionViewArray1.Length <= refIndex)
            {
                Array.Resize<ConditionalExpressionView>(ref _expressionViewArray1, refIndex + 1);
            }

            ConditionalExpressionView cev = _expressionViewArray1[refIndex];
            if (cev == null)
            {
                // Views created here do not set PreferEvaluatedReference, unlike those from
                // GetExpressionView.
                _expressionViewArray1[refIndex] = cev = new ConditionalExpressionView(this, refIndex, 0, 0, _expression1, false);
                _expression1 = cev._expression;
            }

            var val = new Value();
            // Evaluates into a fresh Value rather than a lightweight cell, so the caller can keep
            // and inspect reference results.
            cev.CalculateCell(row - cev._row, column - cev._column, val);
            GrapeCity.CalcEngine.ValueType valueType = ((PrimitiveValue)val)._valueType;
            // A reference result with no source sheet is bound to this rule's worksheet. A
            // reference whose row or column is -1 is then passed through ApplyAccessibleReference
            // against that source.
            if (valueType == GrapeCity.CalcEngine.ValueType.Reference || valueType == GrapeCity.CalcEngine.ValueType.MultipleReference)
            {
                IReferenceSource referenceSource = val.ReferenceSource;
                if (referenceSource == null)
                {
                    Worksheet worksheet = GetWorksheet();
                    referenceSource = worksheet;
                    val.SetReferenceSource(worksheet);
                }
                if (val._row == -1 || val._column == -1)
                {
                    val.ApplyAccessibleReference(referenceSource);
                }
            }

            return val;
        }

        /// <summary>
        /// Deletes all cached views and resets the arrays to the shared empty instance, so later
        /// lookups rebuild views lazily. Operand 1's views are left alone when it has a constant or
        /// a suggestion list, and operand 2's when it has a constant.
        /// </summary>
        internal override void RemoveExpressionViews()
        {
            if (_value1 == null && _suggestionList == null)
            {
                for (int i = 0; i < _expressionViewArray1.Length; i++)
                {
                    if (_expressionViewArray1[i] != null)
                    {
                        _expressionViewArray1[i].Delete();
                    }
                }
                _expressionViewArray1 = EmptyArray<ConditionalExpressionView>.Instance;
            }
            if (_value2 == null)
            {
                for (int i = 0; i < _expressionViewArray2.Length; i++)
                {
                    if (_expressionViewArray2[i] != null)
                    {
                        _expressionViewArray2[i].Delete();
                    }
                }
                _expressionViewArray2 = EmptyArray<ConditionalExpressionView>.Instance;
            }
        }

        #region Textual Info for UI

        /// <summary>
        /// Produces display text for one operand, evaluated at the given context cell. An
        /// expression is unparsed with a leading '='. A constant is formatted by its kind and the
        /// rule type. An absent operand gives "".
        /// </summary>
        public string GetFormula(bool first, int contextRow, int contextColumn)
        {
            Expression expression;
            PrimitiveValue value;
            if (first)
            {
                expression = _expression1;
                value = _value1;
            }
            else
            {
                // A second operand exists only for number-comparing types, so InputOnly, List and
                // Custom give "".
                switch (_type)
                {
                    case DataValidationType.InputOnly:
                    case DataValidationType.List:
                    case DataValidationType.Custom:
                        return "";
                }
                // Single-operand comparisons have no second formula either, so only Between and
                // NotBetween reach the unparse below for operand 2.
                switch (_operator)
                {
                    case DataValidationOperator.Equal:
                    case DataValidationOperator.NotEqual:
                    case DataValidationOperator.GreaterThan:
                    case DataValidationOperator.LessThan:
                    case DataValidationOperator.GreaterThanOrEqual:
                    case DataValidationOperator.LessThanOrEqual:
                        return "";
                }
                expression = _expression2;
                value = _value2;
            }
            // The worksheet is read from the owning collection, so the rule must already belong to
            // a sheet before text is requested.
            Worksheet worksheet = _rangeItems._worksheet;
            if (expression != null)
            {
                FormulaEngine formulaEngine = worksheet._workbook._formulaEngine;
                // Entering the formula engine at the context cell makes relative references render
                // relative to it. IndexesWrappingEnabled is forced on for the unparse and restored
                // before ExitContext.
                formulaEngine.EnterContext(worksheet, contextRow, contextColumn);
                bool indexesWrappingEnabled = formulaEngine.IndexesWrappingEnabled;
                formulaEngine.IndexesWrappingEnabled = true;
                string formulaStr = formulaEngine.Unparse(expression);
                formulaEngine.IndexesWrappingEnabled = indexesWrappingEnabled;
                formulaEngine.ExitContext();
                return "=" + formulaStr;
            }

            // Whole-day values show only the culture's short date, and anything with a time part
            // appends the long time pattern. 864000000000 is the number of .NET ticks in a day, so
            // a midnight date takes the short form.
            string FormatDate(DateTime date)
            {
                System.Globalization.CultureInfo culture = worksheet._workbookSet.Culture;
                return date.ToString(date.Ticks % 864000000000L == 0L ? culture.DateTimeFormat.ShortDatePattern : culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.LongTimePattern, culture);
            }

            // The span is added to DateTime.MinValue so it can be formatted as a time of day. A
            // fixed h:mm:ss tt pattern is used when the tick count shares no bits with 600000000;
            // otherwise the culture's long time pattern is used.
            string FormatTime(TimeSpan time)
            {
                System.Globalization.CultureInfo culture = worksheet._workbookSet.Culture;
                return DateTime.MinValue.Add(time).ToString((time.Ticks & 600000000L) == 0L ? "h:mm:ss tt" : culture.DateTimeFormat.LongTimePattern, culture);
            }

            if (value != null)
            {
                switch (value._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Error:
                        // Errors display as the formula engine's text for that error, looked up by
                        // error code.
                        return FormulaEngine.ERROR_2_STRING_MAP[(byte)value._error];
                    case GrapeCity.CalcEngine.ValueType.Boolean:
                        return value._boolean ? "TRUE" : "FALSE";
                    case GrapeCity.CalcEngine.ValueType.String:
                        // List text is rebuilt from the stored item spans only when the culture
                        // list separator is not a comma. Each span is copied from the raw text and
                        // joined by that separator; for example, items a and b with separator ';'
                        // give a;b. Otherwise the raw text is returned.
                        if (_type == DataValidationType.List && _suggestionList != null && _suggestionList.Length != 0)
                        {
                            char listSep = worksheet._workbookSet.Culture.TextInfo.ListSeparator[0];
                            if (listSep != ',')
                            {
                                string str = value._text;
                                System.Text.StringBuilder sb = StringBuilderCache.Acquire(str.Length);
                                var sl = _suggestionList;
                                sb.Append(str, sl[0]._startIndex, sl[0]._length);
                                for (int i = 1; i < sl.Length; i++)
                                {
                                    sb.Append(listSep);
                                    sb.Append(str, sl[i]._startIndex, sl[i]._length);
                                }
                                return StringBuilderCache.GetStringAndRelease(sb);
                            }
                        }

                        return value._text;
                    case GrapeCity.CalcEngine.ValueType.Number:
                        // A plain number displays as a date for Date rules and as a time for Time
                        // rules. It is rounded to whole seconds first for Time, and for other
                        // types it is a culture-formatted number.
                        switch (_type)
                        {
                            case DataValidationType.Date:
                                return FormatDate(CalcHelper.ToDate(value._number, worksheet.Date1904, worksheet.LotusCompatible));
                            case DataValidationType.Time:
                                return FormatTime(TimeSpan.FromTicks(CalcHelper.RoundSecond(value._number)));
                            default:
                                return value._number.ToString(worksheet._workbookSet.Culture);
                        }
                    // Stored dates display as dates only for Date rules. Other types show the
                    // date's serial number, computed with the worksheet's date-system flags.
                    case GrapeCity.CalcEngine.ValueType.Date:
                        switch (_type)
                        {
                            case DataValidationType.Date:
                                return FormatDate(value._date);
                            default:
                                return CalcHelper.ToNumber(value._date, worksheet.Date1904, worksheet.LotusCompatible).ToString(worksheet._workbookSet.Culture);
                        }
                    // Stored spans display as times only for Time rules. Other types show the
                    // span's serial number in the workbook culture.
                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        switch (_type)
                        {
                            case DataValidationType.Time:
                                return FormatTime(value._timeSpan);
                            default:
                                return CalcHelper.ToNumber(value._timeSpan).ToString(worksheet._workbookSet.Culture);
                        }
                    default:
                        return "";
                }
            }
            return "";
        }

        #endregion

        #region IOpenXml

        /// <summary>
        /// Always reports true; whether the ranges can actually be written is decided inside
        /// Export.
        /// </summary>
        bool IOpenXml<DataValidation>.CanExport(ExportContext context)
        {
            return true;
        }


        /// <summary>
        /// When the match data asks for injected evaluation, the candidate cell value is injected
        /// into the worksheet at the cell before checking and rejected afterwards. Operand formulas
        /// that read the cell then see the candidate value. Without injection the worksheet is not
        /// touched.
        /// </summary>
        internal bool IsValid(ref MatchData matchingData)
        {
            var injecting = matchingData._injectingEvaluation;
            InjectedValue injectedValue = injecting ? matchingData.Worksheet.Inject(matchingData._contextRow, matchingData._contextColumn) : null;
            if (injecting)
            {
                injectedValue.SetValue(matchingData.CellValueInternal);
            }
            bool result2 = ValidateCore(ref matchingData);
            if (injecting)
            {
                matchingData.Worksheet.Reject(injectedValue);
            }
            return result2;
        }

        /// <summary>
        /// Works in two phases. The first switch turns the cell value into a number num according
        /// to the rule type, or decides the result at once. The second part compares num with the
        /// operands using the operator.
        /// </summary>
        private bool ValidateCore(ref MatchData matchingData)
        {
            double num;
            PrimitiveValue cellValue;
            switch (_type)
            {
                case DataValidationType.WholeNumber:
                    // The cell value is refreshed before reading, so the check uses the current
                    // value and not one cached in the match data.
                    matchingData.RefreshCellValue();
                    cellValue = matchingData._cellValue;
                    switch (cellValue._valueType)
                    {
                        // A blank cell passes when blanks are ignored. Otherwise it counts as 0
                        // and is still compared, so under GreaterThan 5 a blank fails.
                        case GrapeCity.CalcEngine.ValueType.Empty:
                            if (IgnoreBlank)
                            {
                                return true;
                            }
                            num = 0.0;
                            break;
                        case GrapeCity.CalcEngine.ValueType.Number:
                            num = cellValue._number;
                            // A whole-number cell must have no fractional part, so 2.5 fails
                            // immediately while 3 goes on to the comparison. Text, booleans and
                            // errors fail.
                            if (Math.Floor(num) != num)
                            {
                                return false;
                            }
                            break;
                        default:
                            return false;
                    }
                    break;
                // Date and time cells arrive here as plain numbers, so they compare as serial
                // numbers. Any non-number kind fails.
                case DataValidationType.Decimal:
                case DataValidationType.Date:
                case DataValidationType.Time:
                    matchingData.RefreshCellValue();
                    cellValue = matchingData._cellValue;
                    switch (cellValue._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Empty:
                            if (IgnoreBlank)
                            {
                                return true;
                            }
                            num = 0.0;
                            break;
                        case GrapeCity.CalcEngine.ValueType.Number:
                            num = cellValue._number;
                            break;
                        default:
                            return false;
                    }
                    break;
                // Text length measures the value as text. Strings count characters; booleans count
                // 4 or 5, the lengths of TRUE and FALSE; numbers count the length of their culture
                // string, so 12.5 gives 4.
                case DataValidationType.TextLength:
                    matchingData.RefreshCellValue();
                    cellValue = matchingData._cellValue;
                    switch (cellValue._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Empty:
                            if (IgnoreBlank)
                            {
                                return true;
                            }
                            num = 0.0;
                            break;
                        case GrapeCity.CalcEngine.ValueType.Boolean:
                            num = cellValue._boolean ? 4.0 : 5.0;
                            break;
                        case GrapeCity.CalcEngine.ValueType.String:
                            num = cellValue._text.Length;
                            break;
                        case GrapeCity.CalcEngine.ValueType.Number:
                            num = CalcHelper.ConvertToString(cellValue._number, matchingData._evaluationContext.Culture).Length;
                            break;
                        default:
                            return false;
                    }
                    break;
                // Custom rules are decided by the truth of operand 1. A constant is converted with
                // GetLogical. A formula is evaluated for this cell, and an empty result passes
                // only when blanks are ignored.
                case DataValidationType.Custom:
                    {
                        if (_value1 != null)
                        {
                            return _value1.GetLogical(_rangeItems._worksheet._workbookSet._calcEngine._evaluationContext, true);
                        }
                        PrimitiveValue lightweightValue = GetLightweightValue(ref matchingData, 0);
                        if (lightweightValue._valueType == GrapeCity.CalcEngine.ValueType.Empty)
                        {
                            return IgnoreBlank;
                        }
                        return SpreadsheetHelper.GetLogical(lightweightValue, _rangeItems._worksheet);
                    }
                // List rules bypass the operator phase entirely.
                case DataValidationType.List:
                    return IsValidListValue(ref matchingData);
                // Any other type, InputOnly among them, accepts every value.
                default:
                    return true;
            }

            double num3;
            // GetOperand returns true when operand 1 is blank with IgnoreBlank set, or is a
            // reference containing the validated cell on this sheet. In that case the inclusive
            // operators pass and the strict ones fail without comparing, while Between and
            // NotBetween continue.
            if (GetOperand(ref matchingData, 0, out num3))
            {
                switch (_operator)
                {
                    case DataValidationOperator.Equal:
                    case DataValidationOperator.GreaterThanOrEqual:
                    case DataValidationOperator.LessThanOrEqual:
                        return true;
                    case DataValidationOperator.NotEqual:
                    case DataValidationOperator.GreaterThan:
                    case DataValidationOperator.LessThan:
                        return false;
                }
            }
            // A non-numeric operand 1, such as text, a boolean or an error, makes every comparison
            // fail.
            if (double.IsNaN(num3))
            {
                return false;
            }
            double num2;
            switch (_operator)
            {
                case DataValidationOperator.Between:
                    // Between passes at once when operand 2 also reports true from GetOperand.
                    // Otherwise it fails if operand 2 is not numeric or num lies outside
                    // operand1..operand2 inclusive. With bounds 1 and 10, 10 passes and 11 fails;
                    // with bounds 10 and 1, every number fails.
                    if (!GetOperand(ref matchingData, 1, out num2) && (double.IsNaN(num2) || !(num3 <= num) || !(num <= num2)))
                    {
                        return false;
                    }
                    break;
                case DataValidationOperator.NotBetween:
                    // NotBetween fails when operand 2 reports true or is not numeric, and when num
                    // lies inside ordered bounds inclusive. With bounds 1 and 10, 5 and 10 fail
                    // while 11 passes. With reversed bounds such as 10 and 1, every number passes.
                    if (GetOperand(ref matchingData, 1, out num2) || double.IsNaN(num2) || (!(num3 > num2) && !(num3 > num) && !(num > num2)))
                    {
                        return false;
                    }
                    break;
                // The remaining operators compare num with operand 1 only; operand 2 is not read.
                case DataValidationOperator.Equal:
                    if (num != num3)
                    {
                        return false;
                    }
                    break;
                case DataValidationOperator.NotEqual:
                    if (num == num3)
                    {
                        return false;
                    }
                    break;
                case DataValidationOperator.LessThan:
                    if (!(num < num3))
                    {
                        return false;
                    }
                    break;
                case DataValidationOperator.LessThanOrEqual:
                    if (!(num <= num3))
                    {
                        return false;
                    }
                    break;
                case DataValidationOperator.GreaterThan:
                    if (!(num > num3))
                    {
                        return false;
                    }
                    break;
                case DataValidationOperator.GreaterThanOrEqual:
                    if (!(num >= num3))
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Uses three strategies. A literal list with numeric items matches by number or by
        /// formatted text. A literal list of text matches by formatted text. A formula list
        /// evaluates its source and compares against the single result or the referenced cells.
        /// </summary>
        private bool IsValidListValue(ref MatchData matchingData)
        {
            matchingData.RefreshCellValue();
            PrimitiveValue cellValue = matchingData._cellValue;
            // Only literal lists from ProcessInputValue have this set; formula lists and constant
            // numbers or dates fall through to the evaluation path below.
            if (_delimitedHashSet != null)
            {
                string key;
                // The number set exists only when at least one item parsed as a number, date or
                // span.
                if (_doubleHashSet != null)
                {
                    Worksheet worksheet = _rangeItems._worksheet;
                    double num2;
                    switch (cellValue._valueType)
                    {
                        // Error cells never match a literal list, and blank cells follow
                        // IgnoreBlank.
                        case GrapeCity.CalcEngine.ValueType.Error:
                            return false;
                        case GrapeCity.CalcEngine.ValueType.Empty:
                            return IgnoreBlank;
                        case GrapeCity.CalcEngine.ValueType.String:
                            // Text equal to an item, ignoring case, passes at once. Otherwise the
                            // text is tried as a number and only integral text continues. "3"
                            // continues as 3; "3.5" that is not an item fails.
                            if (_delimitedHashSet.Contains(cellValue._text))
                            {
                                return true;
                            }
                            if (!double.TryParse(cellValue._text, out num2) || Math.Floor(num2) != num2)
                            {
                                return false;
                            }
                            break;
                        // Spans and dates become serial numbers, dates using the evaluation
                        // context's date system, so they can be looked up in the number set.
                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                            num2 = CalcHelper.ToNumber(cellValue._timeSpan);
                            break;
                        case GrapeCity.CalcEngine.ValueType.Date:
                            num2 = CalcHelper.ToNumber(cellValue._date, matchingData._evaluationContext._date1904, matchingData._evaluationContext.ExcelDateTimeCompatible);
                            break;
                        case GrapeCity.CalcEngine.ValueType.Number:
                            num2 = cellValue._number;
                            break;
                        // Any other kind is formatted with the cell's own formatter and looked up
                        // as text only.
                        default:
                            {
                                IFormatter cellFormatter = _rangeItems._worksheet.GetCellFormatter(matchingData._contextRow, matchingData._contextColumn);
                                return _delimitedHashSet.Contains(worksheet.GetFormattedText(cellValue, cellFormatter));
                            }
                    }
                    WorkbookSet workbookSet = worksheet._workbookSet;
                    StyleData empty = StyleData.Empty;
                    WorksheetStyleStorage styleStorage = worksheet._styleStorage;
                    // Resolves the cell's effective style to read its number-format id. Both
                    // int.MinValue and 0 are treated as having no explicit format.
                    styleStorage.GetCompositeInfo(styleStorage._workbookStyleStorage._styles._compositors, matchingData._contextRow, matchingData._contextColumn, ref empty, false);
                    int numberFormatID = empty._numberFormatID;
                    if (numberFormatID != int.MinValue && numberFormatID != 0)
                    {
                        IFormatter formatter = worksheet._workbook._styles.GetFormatter(numberFormatID, workbookSet.Culture);
                        // When the format shows the number numerically or contains a date or time
                        // part, membership is tested by value. Otherwise the number is formatted
                        // with that format and the resulting text is looked up.
                        if (formatter.IsFormattedAsNumeric(num2) || formatter.ContainsDateTimeFormat())
                        {
                            return _doubleHashSet.Contains(num2);
                        }
                        key = worksheet.GetFormattedText(num2, formatter);
                    }
                    else
                    {
                        // Without an explicit format, a value originally typed as a number, date
                        // or span may match by value. Text such as "3" only matches through its
                        // General-formatted form.
                        switch (matchingData._originalValueType)
                        {
                            case GrapeCity.CalcEngine.ValueType.Number:
                            case GrapeCity.CalcEngine.ValueType.Date:
                            case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                if (_doubleHashSet.Contains(num2))
                                {
                                    return true;
                                }
                                break;
                        }
                        key = worksheet.GetFormattedText(num2, Formatter.GetGeneral(workbookSet.Culture, workbookSet.LanguagePackage, workbookSet));
                    }
                }
                else
                {
                    // A text-only literal list compares the cell's displayed text, so a number
                    // cell matches an item equal to how it is shown.
                    if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Empty)
                    {
                        return IgnoreBlank;
                    }
                    IFormatter cellFormatter2 = _rangeItems._worksheet.GetCellFormatter(matchingData._contextRow, matchingData._contextColumn);
                    key = _rangeItems._worksheet.GetFormattedText(cellValue, cellFormatter2);
                }
                // All literal-list paths that do not return early end with a text lookup of the
                // key built above.
                return _delimitedHashSet.Contains(key);
            }

            // For formula lists a blank cell is decided by IgnoreBlank before the source is
            // evaluated.
            if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Empty)
            {
                return IgnoreBlank;
            }
            // The source is evaluated at this cell using the view for the cell's range, so
            // relative references move with the cell.
            PrimitiveValue primitiveValue = EvaluateListValue(matchingData._rangeIndex, matchingData._contextRow, matchingData._contextColumn);
            switch (primitiveValue._valueType)
            {
                // A source that yields an error, a boolean or a number cannot act as a list, so
                // validation fails.
                case GrapeCity.CalcEngine.ValueType.Error:
                case GrapeCity.CalcEngine.ValueType.Boolean:
                case GrapeCity.CalcEngine.ValueType.Number:
                    return false;
                // With an empty source, only a cell whose formatted text is empty passes.
                case GrapeCity.CalcEngine.ValueType.Empty:
                    {
                        IFormatter cellFormatter3 = _rangeItems._worksheet.GetCellFormatter(matchingData._contextRow, matchingData._contextColumn);
                        return string.IsNullOrEmpty(_rangeItems._worksheet.GetFormattedText(cellValue, cellFormatter3));
                    }
                // A single text result must equal the cell's displayed text exactly, with case
                // mattering.
                case GrapeCity.CalcEngine.ValueType.String:
                    return _rangeItems._worksheet.GetText(matchingData._contextRow, matchingData._contextColumn) == primitiveValue._text;
                case GrapeCity.CalcEngine.ValueType.Reference:
                case GrapeCity.CalcEngine.ValueType.MultipleReference:
                    break;
                default:
                    return false;
            }
            // For a reference result the sheet comes from the reference itself. A cell that lies
            // inside its own list range counts as valid without scanning.
            Value value = (Value)primitiveValue;
            WorksheetBase worksheet2 = (WorksheetBase)value.ReferenceSource;
            if (worksheet2 == matchingData.Worksheet && value.ContainsCell(matchingData._contextRow, matchingData._contextColumn))
            {
                return true;
            }
            // Multi-row ranges are scanned by ColumnDataJumper column by column and block by
            // block, comparing the cell value only with stored values of a compatible kind.
            if (value._row != value._row2)
            {
                ColumnDataJumper columnDataJumper = default(ColumnDataJumper);
                ColumnData columnData = columnDataJumper.Init(worksheet2, value._column, value._column2, value._row, value._row2, false, true);
                // When Init finds no column data in the range, only a blank cell passes.
                if (columnData == null)
                {
                    return cellValue._valueType == GrapeCity.CalcEngine.ValueType.Empty;
                }
                while (true)
                {
                    // Each block has one storage type. The cell value is compared only when its
                    // kind fits that type; otherwise the block is skipped and the scan continues.
                    if (columnDataJumper.MoveNextBlock())
                    {
                        switch (columnDataJumper.DataType)
                        {
                            // Object entries are compared by their string form, ordinal and
                            // ignoring case, and only against text cells.
                            case ColumnData.DataType.Object:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.String)
                                {
                                    object[] values = columnData._objectHeap.Values;
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (string.Equals(cellValue._text, values[arrayIndex].ToString(), StringComparison.OrdinalIgnoreCase))
                                        {
                                            // Every successful match releases interned strings
                                            // when the jumper used data binding, before returning
                                            // true. Any new storage-type branch needs the same
                                            // step.
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.Boolean:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Boolean)
                                {
                                    byte[] values2 = columnData._byteHeap.Values;
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        // Boolean blocks store 255 for true, so a byte of 255
                                        // equals true and any other byte equals false.
                                        if ((values2[arrayIndex] == byte.MaxValue) == cellValue._boolean)
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.Error:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Error)
                                {
                                    CalcError error = cellValue._error;
                                    CalcError[] calcErrorArray = columnDataJumper.GetCalcErrorArray();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (error == calcErrorArray[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            // Integer and floating storage types are all compared with the cell's
                            // double by value after widening. A stored Int16 3 matches a cell
                            // value of 3.0.
                            case ColumnData.DataType.SByte:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number = cellValue._number;
                                    sbyte[] sbyteArray = columnDataJumper.GetSByteArray();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (number == sbyteArray[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.Byte:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number = cellValue._number;
                                    byte[] byteArray = columnDataJumper.GetByteArray();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (number == byteArray[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.Int16:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number = cellValue._number;
                                    short[] int16Array = columnDataJumper.GetInt16Array();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (number == int16Array[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.UInt16:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number = cellValue._number;
                                    ushort[] uint16Array = columnDataJumper.GetUInt16Array();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (number == uint16Array[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.Int32:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number = cellValue._number;
                                    int[] int32Array = columnDataJumper.GetInt32Array();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (number == int32Array[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.UInt32:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number = cellValue._number;
                                    uint[] uint32Array = columnDataJumper.GetUInt32Array();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (number == uint32Array[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.Single:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number = cellValue._number;
                                    float[] floatArray = columnDataJumper.GetFloatArray();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (number == floatArray[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.Double:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number = cellValue._number;
                                    double[] doubleArray = columnDataJumper.GetDoubleArray();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (number == doubleArray[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.Int64:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number = cellValue._number;
                                    long[] int64Array = columnDataJumper.GetInt64Array();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (number == int64Array[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.UInt64:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number = cellValue._number;
                                    ulong[] uint64Array = columnDataJumper.GetUInt64Array();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (number == uint64Array[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.Decimal:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number = cellValue._number;
                                    decimal[] decimalArray = columnDataJumper.GetDecimalArray();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        // Decimal entries are converted to double before the
                                        // equality test.
                                        if (number == (double)decimalArray[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            // Span blocks keep ticks in 64-bit arrays. Each value is turned into a
                            // serial number with SpreadsheetHelper.ToTimeSpanNumber before
                            // comparing with the cell number.
                            case ColumnData.DataType.TimeSpan:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    double number5 = cellValue._number;
                                    long[] int64Array2 = columnDataJumper.GetInt64Array();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (number5 == SpreadsheetHelper.ToTimeSpanNumber(int64Array2[arrayIndex]))
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            // For date blocks the cell number is turned into a DateTime using the
                            // evaluation context's date system. It is compared by its ToBinary
                            // form with the stored 64-bit values, so the time part must match
                            // exactly.
                            case ColumnData.DataType.DateTime:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number)
                                {
                                    DateTime dateTime = CalcHelper.ToDate(cellValue._number, matchingData._evaluationContext.Date1904, matchingData._evaluationContext.ExcelDateTimeCompatible);
                                    long item = dateTime.ToBinary();
                                    long[] int64Array3 = columnDataJumper.GetInt64Array();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (item == int64Array3[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            // Char blocks match only one-character text, compared exactly with
                            // case mattering.
                            case ColumnData.DataType.Char:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.String && cellValue._text.Length == 1)
                                {
                                    char c = cellValue._text[0];
                                    char[] charArray = columnDataJumper.GetCharArray();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        if (c == charArray[arrayIndex])
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            // String blocks hold shared-string indexes. Non-negative ones point
                            // into plain string storage and negative ones into rich-text storage,
                            // whose plain Text is used. The comparison is ordinal and ignores
                            // case.
                            case ColumnData.DataType.String:
                                if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.String)
                                {
                                    string text = cellValue._text;
                                    int[] int32Array2 = columnDataJumper.GetInt32Array();
                                    int arrayIndex = columnDataJumper.ArrayIndex;
                                    int num4 = arrayIndex + columnDataJumper.Length;
                                    for (; arrayIndex < num4; arrayIndex++)
                                    {
                                        int num6 = int32Array2[arrayIndex];
                                        string stored = num6 >= 0
                                            ? columnData._worksheet._workbook._sharedStrings._stringStorage.Get(num6)
                                            : columnData._worksheet._workbook._sharedStrings._richTextStorage.Get(num6).Text;
                                        if (string.Equals(text, stored, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                }
                                break;
                            // Formula blocks are evaluated row by row over the block's row span,
                            // and each result is compared with PrimitiveValue.Equals.
                            case ColumnData.DataType.Formula:
                                {
                                    PrimitiveValue primitiveValue2 = new PrimitiveValue();
                                    SpreadEvaluationContext evaluationContext = matchingData._evaluationContext;
                                    for (int j = columnDataJumper.RowIndex; j <= columnDataJumper.RowIndex2; j++)
                                    {
                                        columnData.GetValue(evaluationContext, j, primitiveValue2, false);
                                        if (cellValue.Equals(primitiveValue2))
                                        {
                                            if (columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return true;
                                        }
                                    }
                                    break;
                                }
                            // Empty blocks never match, but the scan continues to the next block.
                            case ColumnData.DataType.Empty:
                                break;
                            // Any storage type not listed ends the search as invalid, after
                            // releasing interned strings when data binding was used.
                            default:
                                if (columnDataJumper._isUsedDataBinding)
                                {
                                    columnDataJumper.ColumnData.ReleaseInternedStrings();
                                }
                                return false;
                        }
                        continue;
                    }
                    // When a column's blocks run out, the scan moves to the next non-empty column.
                    int previousColumn = columnDataJumper._column;
                    columnData = columnDataJumper.MoveNextNonEmptyColumn();
                    if (columnData == null)
                    {
                        // With no column left, a blank cell passes only if the last visited column
                        // was not the range's last column. Columns after it can then only be
                        // empty.
                        return previousColumn != columnDataJumper._column2 && cellValue._valueType == GrapeCity.CalcEngine.ValueType.Empty;
                    }
                    // A column skipped between two visited ones holds no data, so a blank cell
                    // passes.
                    if (previousColumn + 1 < columnDataJumper._column && cellValue._valueType == GrapeCity.CalcEngine.ValueType.Empty)
                    {
                        return true;
                    }
                }
            }
            else
            {
                // A single-row reference is matched cell by cell: each non-empty column of that
                // row is read and tested with matchingData.Match. A reference without a source
                // falls back to this worksheet.
                SpreadEvaluationContext evaluationContext2 = matchingData._evaluationContext;
                int row = value._row;
                PrimitiveValue primitiveValue3 = new PrimitiveValue();
                IReferenceSource referenceSource = value.ReferenceSource ?? _rangeItems._worksheet;
                ColumnDataJumper columnDataJumper2 = default(ColumnDataJumper);
                ColumnData columnData2 = columnDataJumper2.Init((WorksheetBase)referenceSource, value._column, value._column2, row, row, false, true);
                while (columnData2 != null)
                {
                    if (columnDataJumper2.MoveNextBlock())
                    {
                        columnData2.GetValue(evaluationContext2, row, primitiveValue3, false);
                        if (matchingData.Match(primitiveValue3))
                        {
                            return true;
                        }
                    }
                    columnData2 = columnDataJumper2.MoveNextNonEmptyColumn();
                }
                return false;
            }
        }

        /// <summary>
        /// A literal list hands over its parsed items. A formula list passes this rule, so the
        /// suggestion list can evaluate the source at the given cell.
        /// </summary>
        public sealed override DataValidationSuggestionList GetSuggestionList(int row, int column)
        {
            if (_suggestionList != null)
            {
                return new DataValidationSuggestionList(GetWorksheet(), _suggestionList, row, column);
            }
            else
            {
                return new DataValidationSuggestionList(GetWorksheet(), this, row, column);
            }
        }

        /// <summary>
        /// Blank counts as 0, and dates and spans become serial numbers. Text, booleans and errors
        /// become NaN, which ValidateCore treats as failure.
        /// </summary>
        private double ToOperandNumber(IEvaluationContext context, PrimitiveValue value)
        {
            switch (value._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Empty:
                    return 0.0;
                case GrapeCity.CalcEngine.ValueType.Number:
                    return value._number;
                case GrapeCity.CalcEngine.ValueType.Date:
                    return CalcHelper.ToNumber(value._date, context.Date1904, context.ExcelDateTimeCompatible);
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    return CalcHelper.ToNumber(value._timeSpan);
                default:
                    return double.NaN;
            }
        }

        /// <summary>
        /// Sets number to operand valueIndex as a double for the current cell. It returns a flag
        /// that ValidateCore uses to short-circuit. The flag is IgnoreBlank for a blank operand,
        /// true for a reference containing the validated cell on this sheet, and false otherwise.
        /// </summary>
        private bool GetOperand(ref MatchData matchData, int valueIndex, out double number)
        {
            if (valueIndex == 0)
            {
                if (_value1 != null)
                {
                    // A blank constant yields 0 and reports IgnoreBlank, matching the blank-result
                    // case for formulas below.
                    if (_value1.ValueType == GrapeCity.CalcEngine.ValueType.Empty)
                    {
                        number = 0.0;
                        return IgnoreBlank;
                    }
                    // Constants never report self-containment, so the flag is false for any
                    // non-blank constant.
                    number = ToOperandNumber(matchData._evaluationContext, _value1);
                    return false;
                }
                bool flag = false;
                PrimitiveValue lightweightValue = GetLightweightValue(ref matchData, 0);
                // Loops so that a reference can be replaced by the value it points to and then
                // examined again. For example, operand =A1 on a rule covering A1 returns true
                // together with A1's number.
                while (true)
                {
                    switch (lightweightValue._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Empty:
                            number = 0.0;
                            return IgnoreBlank;
                        case GrapeCity.CalcEngine.ValueType.Number:
                            number = lightweightValue._number;
                            return flag;
                        case GrapeCity.CalcEngine.ValueType.Date:
                            number = CalcHelper.ToNumber(lightweightValue._date, matchData._evaluationContext._date1904, matchData._evaluationContext.ExcelDateTimeCompatible);
                            return flag;
                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                            number = CalcHelper.ToNumber(lightweightValue._timeSpan);
                            return flag;
                        case GrapeCity.CalcEngine.ValueType.Reference:
                        case GrapeCity.CalcEngine.ValueType.MultipleReference:
                            {
                                Worksheet worksheet = GetWorksheet();
                                Value value = (Value)lightweightValue;
                                // Containment counts only when the reference's sheet is this
                                // worksheet; the value read next replaces the reference in place.
                                flag = worksheet == value.ReferenceSource && value.ContainsCell(matchData._contextRow, matchData._contextColumn);
                                value.ReadValueFromNonPrimitiveWithoutRefChecking(worksheet._workbookSet._calcEngine._evaluationContext);
                                break;
                            }
                        default:
                            // Text, boolean and error results give NaN; the flag from an earlier
                            // reference pass is still returned.
                            number = double.NaN;
                            return flag;
                    }
                }
            }
            // Operand 2 follows exactly the same rules as operand 1, using _value2 and views with
            // valueIndex 1.
            if (_value2 != null)
            {
                if (_value2.ValueType == GrapeCity.CalcEngine.ValueType.Empty)
                {
                    number = 0.0;
                    return IgnoreBlank;
                }
                number = ToOperandNumber(matchData._evaluationContext, _value2);
                return false;
            }
            bool flag2 = false;
            PrimitiveValue lightweightValue2 = GetLightweightValue(ref matchData, 1);
            while (true)
            {
                switch (lightweightValue2._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Empty:
                        number = 0.0;
                        return IgnoreBlank;
                    case GrapeCity.CalcEngine.ValueType.Number:
                        number = lightweightValue2._number;
                        return flag2;
                    case GrapeCity.CalcEngine.ValueType.Date:
                        number = CalcHelper.ToNumber(lightweightValue2._date, matchData._evaluationContext._date1904, matchData._evaluationContext.ExcelDateTimeCompatible);
                        return flag2;
                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        number = CalcHelper.ToNumber(lightweightValue2._timeSpan);
                        return flag2;
                    case GrapeCity.CalcEngine.ValueType.Reference:
                    case GrapeCity.CalcEngine.ValueType.MultipleReference:
                        {
                            Value value2 = (Value)lightweightValue2;
                            // As for operand 1, containment counts only when the reference's sheet
                            // is this worksheet.
                            flag2 = GetWorksheet() == value2.ReferenceSource && value2.ContainsCell(matchData._contextRow, matchData._contextColumn);
                            value2.ReadValueFromNonPrimitiveWithoutRefChecking(GetWorksheet()._workbookSet._calcEngine._evaluationContext);
                            break;
                        }
                    default:
                        number = double.NaN;
                        return flag2;
                }
            }
        }

        /// <summary>
        /// Only expression operands count. An operand whose constant value is set is skipped even
        /// if an expression is also present.
        /// </summary>
        internal override bool ContainsRelativeExpressions()
        {
            return (_value1 == null && _expression1 != null && _expression1.ContainsRelativeReference())
                || (_value2 == null && _expression2 != null && _expression2.ContainsRelativeReference());
        }

        /// <summary>
        /// Checks both expressions against this worksheet whether or not constant values are also
        /// set.
        /// </summary>
        internal override bool ContainsOtherSheetReference()
        {
            Worksheet worksheet = GetWorksheet();
            return (_expression1 != null && _expression1.ContainsOtherSheetReference(worksheet))
                || (_expression2 != null && _expression2.ContainsOtherSheetReference(worksheet));
        }

        /// <summary>
        /// Writes the rule as an Open XML dataValidation element. With no namespace in the context
        /// it writes the main-sheet form: an sqref attribute and formula text directly in formula1
        /// and formula2. With a namespace it writes the extension form, with formulas wrapped in
        /// xm:f and ranges in a trailing xm:sqref element.
        /// </summary>
        void IOpenXml<DataValidation>.Export(XmlWriter writer, ExportContext context)
        {
            string text;
            Worksheet worksheet = _rangeItems._worksheet;
            // Header counts shift every written reference when the export includes headers. The
            // first local name counts column-header rows despite its name.
            int rowHeaderRowCount = (context.Options & ExportOptions.ColumnHeader) != 0 ? worksheet.ColumnHeader.RowCount : 0;
            int rowHeaderColumnCount = (context.Options & ExportOptions.RowHeader) != 0 ? worksheet.RowHeader.ColumnCount : 0;
            Reference[] refs = _refs;
            int range = refs.Length;
            // The rule is written only when no header shift applies and the sheet size is
            // compatible, or when OpenXmlHelper reports all ranges exportable with the shift.
            // Otherwise nothing is written at all.
            if (((rowHeaderRowCount == 0 && rowHeaderColumnCount == 0 && worksheet.IsSizeCompatibleWithExcel()) || OpenXmlHelper.IsExportable(refs, rowHeaderRowCount, rowHeaderColumnCount)))
            {
                // A null context also means no namespace, so the main-sheet form is written.
                text = ((context != null) ? context._namespace : null);
                bool flag = text == null;
                writer.WriteStartElement(text, "dataValidation", null);
                // InputOnly has no case, so no type attribute is written for it.
                switch (_type)
                {
                    case DataValidationType.WholeNumber:
                        writer.WriteAttributeString("type", "whole");
                        break;
                    case DataValidationType.Decimal:
                        writer.WriteAttributeString("type", "decimal");
                        break;
                    case DataValidationType.List:
                        writer.WriteAttributeString("type", "list");
                        break;
                    case DataValidationType.Date:
                        writer.WriteAttributeString("type", "date");
                        break;
                    case DataValidationType.Time:
                        writer.WriteAttributeString("type", "time");
                        break;
                    case DataValidationType.TextLength:
                        writer.WriteAttributeString("type", "textLength");
                        break;
                    case DataValidationType.Custom:
                        writer.WriteAttributeString("type", "custom");
                        break;
                }
                // List and Custom never write an operator. Between has no case and is left out as
                // the default.
                if (_type != DataValidationType.List && _type != DataValidationType.Custom)
                {
                    switch (_operator)
                    {
                        case DataValidationOperator.NotBetween:
                            writer.WriteAttributeString("operator", "notBetween");
                            break;
                        case DataValidationOperator.Equal:
                            writer.WriteAttributeString("operator", "equal");
                            break;
                        case DataValidationOperator.NotEqual:
                            writer.WriteAttributeString("operator", "notEqual");
                            break;
                        case DataValidationOperator.LessThan:
                            writer.WriteAttributeString("operator", "lessThan");
                            break;
                        case DataValidationOperator.LessThanOrEqual:
                            writer.WriteAttributeString("operator", "lessThanOrEqual");
                            break;
                        case DataValidationOperator.GreaterThan:
                            writer.WriteAttributeString("operator", "greaterThan");
                            break;
                        case DataValidationOperator.GreaterThanOrEqual:
                            writer.WriteAttributeString("operator", "greaterThanOrEqual");
                            break;
                    }
                }
                // Stop has no case and is not written.
                switch (_errorStyle)
                {
                    case DataValidationErrorStyle.Warning:
                        writer.WriteAttributeString("errorStyle", "warning");
                        break;
                    case DataValidationErrorStyle.Information:
                        writer.WriteAttributeString("errorStyle", "information");
                        break;
                }
                switch (_imeMode)
                {
                    case ImeMode.Off:
                        writer.WriteAttributeString("imeMode", "off");
                        break;
                    case ImeMode.On:
                        writer.WriteAttributeString("imeMode", "on");
                        break;
                    case ImeMode.Disabled:
                        writer.WriteAttributeString("imeMode", "disabled");
                        break;
                    case ImeMode.Hiragana:
                        writer.WriteAttributeString("imeMode", "hiragana");
                        break;
                    case ImeMode.FullKatakana:
                        writer.WriteAttributeString("imeMode", "fullKatakana");
                        break;
                    case ImeMode.HalfKatakana:
                        writer.WriteAttributeString("imeMode", "halfKatakana");
                        break;
                    case ImeMode.FullAlpha:
                        writer.WriteAttributeString("imeMode", "fullAlpha");
                        break;
                    case ImeMode.HalfAlpha:
                        writer.WriteAttributeString("imeMode", "halfAlpha");
                        break;
                    case ImeMode.FullHangul:
                        writer.WriteAttributeString("imeMode", "fullHangul");
                        break;
                    case ImeMode.HalfHangul:
                        writer.WriteAttributeString("imeMode", "halfHangul");
                        break;
                }
                // The _boolProps bits map to attributes: 4 to allowBlank, 8 to showDropDown, 2 to
                // showInputMessage and 1 to showErrorMessage. Import sets the same bits from the
                // same names.
                if ((_boolProps & 4) != 0)
                {
                    writer.WriteAttributeString("allowBlank", "1");
                }
                if ((_boolProps & 8) != 0)
                {
                    writer.WriteAttributeString("showDropDown", "1");
                }
                if ((_boolProps & 2) != 0)
                {
                    writer.WriteAttributeString("showInputMessage", "1");
                }
                if ((_boolProps & 1) != 0)
                {
                    writer.WriteAttributeString("showErrorMessage", "1");
                }
                // Null or empty message strings are not written.
                if (!string.IsNullOrEmpty(_errorTitle))
                {
                    writer.WriteAttributeString("errorTitle", _errorTitle);
                }
                if (!string.IsNullOrEmpty(_errorMessage))
                {
                    writer.WriteAttributeString("error", _errorMessage);
                }
                if (!string.IsNullOrEmpty(_promptTitle))
                {
                    writer.WriteAttributeString("promptTitle", _promptTitle);
                }
                if (!string.IsNullOrEmpty(_promptMessage))
                {
                    writer.WriteAttributeString("prompt", _promptMessage);
                }
                // In the main-sheet form the ranges go into the sqref attribute. XmlWriter
                // requires attributes before any child element is started.
                if (flag)
                {
                    writer.WriteStartAttribute("sqref");
                    OpenXmlHelper.WriteSequenceReferences(writer, refs, range, rowHeaderRowCount, rowHeaderColumnCount, true);
                    writer.WriteEndAttribute();
                }

                Expression expression = _expression1;
                Expression expression2 = _expression2;
                // When either operand has an expression, both are unparsed in a context at the
                // ranges' top-left cell shifted by the header counts. An operand without an
                // expression falls back to its constant.
                bool flag2 = expression != null || expression2 != null;
                if (flag2)
                {
                    int refTop, refLeft;
                    ArrayHelper.FindTopLeft(refs, out refTop, out refLeft);
                    SpreadsheetFormulaEngine formulaEngine = worksheet._workbook._formulaEngine;
                    formulaEngine.EnterContext(worksheet, refTop + rowHeaderRowCount, refLeft + rowHeaderColumnCount, true);
                    if (expression != null)
                    {
                        if (flag)
                        {
                            // The main-sheet form holds the formula text directly, while the
                            // extension form nests it in an xm:f element.
                            writer.WriteElementString(text, "formula1", null, formulaEngine.Unparse(expression));
                        }
                        else
                        {
                            writer.WriteStartElement(text, "formula1", null);
                            writer.WriteElementString("xm", "f", null, formulaEngine.Unparse(expression));
                            writer.WriteEndElement();
                        }
                    }
                    else if (_value1 != null)
                    {
                        // WritePrimitiveAsFormula writes the constant as formula text; its last
                        // argument is false here even for list rules.
                        OpenXmlHelper.WritePrimitiveAsFormula(writer, text, "formula1", _value1, false);
                    }
                    if (expression2 != null)
                    {
                        if (flag)
                        {
                            writer.WriteElementString(text, "formula2", null, formulaEngine.Unparse(expression2));
                        }
                        else
                        {
                            writer.WriteStartElement(text, "formula2", null);
                            writer.WriteElementString("xm", "f", null, formulaEngine.Unparse(expression2));
                            writer.WriteEndElement();
                        }
                    }
                    else if (_value2 != null)
                    {
                        OpenXmlHelper.WritePrimitiveAsFormula(writer, text, "formula2", _value2, false);
                    }
                    // The formula context entered above is closed once both operands are written.
                    formulaEngine.ExitContext();
                }
                else
                {
                    // With constants only, a text literal list with parsed items is rewritten from
                    // its spans. Any other non-empty constant goes through
                    // WritePrimitiveAsFormula.
                    if (_value1 != null)
                    {
                        if (this._type == DataValidationType.List && _suggestionList != null && _suggestionList.Length != 0 && _value1._valueType == GrapeCity.CalcEngine.ValueType.String)
                        {
                            string text2 = _value1._text;
                            int length = text2.Length;
                            var sl = _suggestionList;
                            var sb = StringBuilderCache.Acquire(length + 2);

                            // If the raw text has no comma, the items are joined with commas and
                            // wrapped in quotes. For example, a;b;c with ';' as the separator
                            // becomes "a,b,c".
                            if (CoreRT.IndexOf(text2, ',', 0, length) == -1)
                            {
                                sb.Append('"');
                                sb.Append(text2, sl[0]._startIndex, sl[0]._length);
                                for (int i = 1; i < sl.Length; i++)
                                {
                                    sb.Append(',');
                                    sb.Append(text2, sl[i]._startIndex, sl[i]._length);
                                }
                                sb.Append('"');
                                writer.WriteElementString(text, "formula1", null, StringBuilderCache.GetStringAndRelease(sb));
                            }
                            else
                            {
                                // Otherwise the raw text already holds commas, so it is copied
                                // piece by piece. Gaps before and between items are kept and each
                                // separator becomes a comma. Any item containing a comma or a
                                // quote goes through AppendFormula and sets flag3.
                                bool flag3 = false;
                                var s0 = sl[0];
                                int cursor = s0._startIndex;
                                int length2 = s0._length;
                                // Text before the first item's span is copied as is.
                                if (cursor != 0)
                                {
                                    sb.Append(text2, 0, cursor);
                                }
                                if (CoreRT.IndexOf(text2, ',', cursor, length2) != -1 || CoreRT.IndexOf(text2, '"', cursor, length2) != -1)
                                {
                                    OpenXmlHelper.AppendFormula(sb, text2, cursor, length2);
                                    flag3 = true;
                                }
                                else
                                {
                                    sb.Append(text2, cursor, length2);
                                }
                                for (int i = 1; i < sl.Length; i++)
                                {
                                    // next is the position just after the previous item's
                                    // separator. Characters from there up to the next item's start
                                    // are copied verbatim.
                                    int next = cursor + length2 + 1;
                                    var s = sl[i];
                                    cursor = s._startIndex;
                                    length2 = s._length;
                                    if (cursor != next)
                                    {
                                        sb.Append(text2, next, cursor - next);
                                    }
                                    sb.Append(',');
                                    if (CoreRT.IndexOf(text2, ',', cursor, length2) != -1 || CoreRT.IndexOf(text2, '"', cursor, length2) != -1)
                                    {
                                        OpenXmlHelper.AppendFormula(sb, text2, cursor, length2);
                                        flag3 = true;
                                    }
                                    else
                                    {
                                        sb.Append(text2, cursor, length2);
                                    }
                                }
                                // Anything after the last item's span is copied too, so no
                                // characters of the raw text are lost.
                                cursor += length2;
                                if (cursor < text2.Length)
                                {
                                    sb.Append(text2, cursor, text2.Length - cursor);
                                }

                                // With special items and a result of at most 255 characters, an
                                // AlternateContent block is written. Its x12ac:list choice carries
                                // the rebuilt list, and its fallback formula1 holds the whole raw
                                // text in quotes with inner quotes doubled.
                                if (flag3 && sb.Length <= 255)
                                {
                                    string sstr = StringBuilderCache.GetStringAndRelease(sb);

                                    OpenXmlHelper.WriteAlternateContent(writer, "x12ac", "http://schemas.microsoft.com/office/spreadsheetml/2011/1/ac", () =>
                                     {
                                         writer.WriteElementString("x12ac", "list", null, sstr);
                                     }, () =>
                                     {
                                         writer.WriteElementString("formula1", "\"" + text2.Replace("\"", "\"\"") + "\"");
                                     });
                                }
                                else
                                {
                                    // Otherwise the rebuilt text is wrapped in quotes and written
                                    // as an ordinary formula1.
                                    sb.Insert(0, '"');
                                    sb.Append('"');
                                    writer.WriteElementString(text, "formula1", null, StringBuilderCache.GetStringAndRelease(sb));
                                }
                            }
                            // This path closes the dataValidation element itself and returns, so
                            // none of the later writes for operand 2 or ranges run.
                            writer.WriteEndElement();
                            return;
                        }
                        else if (_value1._valueType != GrapeCity.CalcEngine.ValueType.Empty)
                        {
                            // The last argument flags list rules for WritePrimitiveAsFormula,
                            // unlike the formula2 call below.
                            OpenXmlHelper.WritePrimitiveAsFormula(writer, text, "formula1", _value1, this._type == DataValidationType.List);
                        }
                    }
                    if (_value2 != null)
                    {
                        OpenXmlHelper.WritePrimitiveAsFormula(writer, text, "formula2", _value2, false);
                    }
                }
                // The extension form places the ranges after the formulas, as an xm:sqref child.
                if (!flag)
                {
                    writer.WriteStartElement("xm", "sqref", null);
                    OpenXmlHelper.WriteSequenceReferences(writer, refs, range, rowHeaderRowCount, rowHeaderColumnCount, true);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        DataValidation IOpenXml<DataValidation>.Import(XmlReader reader, ImportContext context)
        {
            Import(reader);
            return this;
        }

        /// <summary>
        /// Reads one dataValidation element. Attributes set the rule fields, and child elements
        /// supply ranges and formula texts. Formula text is stored unparsed in _formula1 and
        /// _formula2, while a list from an AlternateContent choice is parsed here into _value1.
        /// </summary>
        internal void Import(XmlReader reader)
        {
            // Whether the element is self-closing must be read before moving onto attributes; the
            // flag decides below whether any child element follows.
            bool isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string localName = reader.LocalName;
                    string text;
                    switch (localName)
                    {
                        case "allowBlank":
                            // Flags are only ever set by import, never cleared, so bits already
                            // present on the rule stay.
                            if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            {
                                _boolProps |= 4;
                            }
                            break;
                        case "error":
                            // Error and prompt texts are unescaped, while titles are taken as
                            // read.
                            _errorMessage = OpenXmlHelper.UnescapeXml(reader.Value);
                            break;
                        case "errorStyle":
                            // Only the first letter is checked: 'i' means information and 'w'
                            // means warning. Anything else keeps the current style, and an empty
                            // value would throw.
                            switch (reader.Value[0])
                            {
                                case 'i':
                                    _errorStyle = DataValidationErrorStyle.Information;
                                    break;
                                case 'w':
                                    _errorStyle = DataValidationErrorStyle.Warning;
                                    break;
                            }
                            break;
                        case "errorTitle":
                            _errorTitle = reader.Value;
                            break;
                        case "imeMode":
                            text = reader.Value;
                            switch (text)
                            {
                                case "off":
                                    _imeMode = ImeMode.Off;
                                    break;
                                case "on":
                                    _imeMode = ImeMode.On;
                                    break;
                                case "disabled":
                                    _imeMode = ImeMode.Disabled;
                                    break;
                                case "hiragana":
                                    _imeMode = ImeMode.Hiragana;
                                    break;
                                case "fullKatakana":
                                    _imeMode = ImeMode.FullKatakana;
                                    break;
                                case "halfKatakana":
                                    _imeMode = ImeMode.HalfKatakana;
                                    break;
                                case "fullAlpha":
                                    _imeMode = ImeMode.FullAlpha;
                                    break;
                                case "halfAlpha":
                                    _imeMode = ImeMode.HalfAlpha;
                                    break;
                                case "fullHangul":
                                    _imeMode = ImeMode.FullHangul;
                                    break;
                                case "halfHangul":
                                    _imeMode = ImeMode.HalfHangul;
                                    break;
                            }
                            break;
                        case "operator":
                            // Operators are told apart by length: equal 5, notEqual and lessThan 8
                            // split by the first letter, notBetween 10, greaterThan 11,
                            // lessThanOrEqual 15, greaterThanOrEqual 18. between (7) and any other
                            // length keep the current operator.
                            text = reader.Value;
                            switch (text.Length)
                            {
                                case 5:
                                    _operator = DataValidationOperator.Equal;
                                    break;
                                case 8:
                                    _operator = ((text[0] != 'n') ? DataValidationOperator.LessThan : DataValidationOperator.NotEqual);
                                    break;
                                case 10:
                                    _operator = DataValidationOperator.NotBetween;
                                    break;
                                case 11:
                                    _operator = DataValidationOperator.GreaterThan;
                                    break;
                                case 15:
                                    _operator = DataValidationOperator.LessThanOrEqual;
                                    break;
                                case 18:
                                    _operator = DataValidationOperator.GreaterThanOrEqual;
                                    break;
                            }
                            break;
                        case "prompt":
                            _promptMessage = OpenXmlHelper.UnescapeXml(reader.Value);
                            break;
                        case "promptTitle":
                            _promptTitle = reader.Value;
                            break;
                        case "showDropDown":
                            if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            {
                                _boolProps |= 8;
                            }
                            break;
                        case "showErrorMessage":
                            if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            {
                                _boolProps |= 1;
                            }
                            break;
                        case "showInputMessage":
                            if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            {
                                _boolProps |= 2;
                            }
                            break;
                        case "sqref":
                            // sqref holds a space-separated range list, which replaces the rule's
                            // ranges.
                            _refs = OpenXmlHelper.ParseSequenceReferences(reader.Value, ' ', true, false);
                            break;
                        case "type":
                            // Types are told apart by their third letter: whole 'o', decimal 'c',
                            // date 't', time 'm', textLength 'x'. list and custom share 's' and
                            // are split by length 4. Unknown names keep the current type; fewer
                            // than three characters would throw.
                            text = reader.Value;
                            switch (text[2])
                            {
                                case 'o':
                                    _type = DataValidationType.WholeNumber;
                                    break;
                                case 'c':
                                    _type = DataValidationType.Decimal;
                                    break;
                                case 's':
                                    _type = ((text.Length == 4) ? DataValidationType.List : DataValidationType.Custom);
                                    break;
                                case 't':
                                    _type = DataValidationType.Date;
                                    break;
                                case 'm':
                                    _type = DataValidationType.Time;
                                    break;
                                case 'x':
                                    _type = DataValidationType.TextLength;
                                    break;
                            }
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            // A self-closing element has no formulas, so operand 1 becomes an empty Value and no
            // children are read.
            if (isEmptyElement)
            {
                _value1 = new Value();
                return;
            }
            // Children are read until the first non-element node, normally the element's end tag.
            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                switch (localName)
                {
                    case "sqref":
                        _refs = OpenXmlHelper.ParseSequenceReferences(reader.ReadString(), ' ', true, false);
                        break;
                    // Only Choice branches are read, and inside them only list elements; other
                    // elements are skipped whole.
                    case "AlternateContent":
                        while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.LocalName == "Choice")
                            {
                                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                {
                                    if (reader.LocalName != "list")
                                    {
                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                        continue;
                                    }
                                    // Quoted items may contain commas and doubled quotes, unquoted
                                    // items end at commas, and items are rejoined with the culture
                                    // list separator. "a,b",c gives the items a,b and c, so with
                                    // separator ';' the result is a,b;c.
                                    string text2 = reader.ReadString();
                                    int num = text2.Length - 1;
                                    int cursor = 0;
                                    int prev = 0;
                                    bool flag2 = false;
                                    // flag2 marks being inside quotes, and flag3 marks that no
                                    // item has been written yet, so the first item gets no
                                    // separator.
                                    bool flag3 = true;
                                    var sb = StringBuilderCache.Acquire(num);
                                    char listSep = _rangeItems._worksheet._workbookSet.Culture.TextInfo.ListSeparator[0];
                                    do
                                    {
                                        char c = text2[cursor];
                                        if (c != ',')
                                        {
                                            switch (c)
                                            {
                                                case '"':
                                                    if (!flag2)
                                                    {
                                                        flag2 = true;
                                                        prev = cursor + 1;
                                                    }
                                                    else if (cursor < num && text2[cursor + 1] == '"')
                                                    {
                                                        cursor++;
                                                    }
                                                    else
                                                    {
                                                        // At a closing quote the quoted item is appended.
                                                        // The cursor then skips the next character, which is
                                                        // taken to be the comma after the item.
                                                        flag2 = false;
                                                        if (flag3)
                                                        {
                                                            flag3 = false;
                                                        }
                                                        else
                                                        {
                                                            sb.Append(listSep);
                                                        }
                                                        sb.Append(text2.Substring(prev, cursor - prev).Replace("\"\"", "\""));
                                                        prev = cursor + 2;
                                                        cursor++;
                                                    }
                                                    break;
                                            }
                                        }
                                        else if (!flag2)
                                        {
                                            // An unquoted comma ends an unquoted item, which is
                                            // copied without trimming.
                                            if (flag3)
                                            {
                                                flag3 = false;
                                            }
                                            else
                                            {
                                                sb.Append(listSep);
                                            }
                                            sb.Append(text2, prev, cursor - prev);
                                            prev = cursor + 1;
                                        }
                                    }
                                    while (++cursor <= num);
                                    // An unquoted item after the last comma is appended unless the
                                    // text ended inside quotes.
                                    if (!flag2 && prev <= num)
                                    {
                                        if (!flag3)
                                        {
                                            sb.Append(listSep);
                                        }
                                        sb.Append(text2, prev, num + 1 - prev);
                                    }

                                    // The parsed list replaces operand 1 as a string constant; no
                                    // suggestion list or lookup sets are built here.
                                    _value1 = new Value();
                                    _value1.SetValue(StringBuilderCache.GetStringAndRelease(sb));
                                }
                            }
                            else
                            {
                                OpenXmlHelper.IgnoreReadingElement(reader);
                            }
                        }
                        break;
                    default:
                        // Other children are treated as formula1 or formula2, and the eighth
                        // character of the name picks the operand. Empty elements leave the
                        // operand unset.
                        if (reader.IsEmptyElement)
                        {
                            break;
                        }
                        reader.Read();
                        // The text sits either in an inner element, such as xm:f in the extension
                        // form, or directly in the element.
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (localName[7] == '1')
                            {
                                _formula1 = reader.ReadString();
                            }
                            else
                            {
                                _formula2 = reader.ReadString();
                            }
                        }
                        else
                        {
                            if (localName[7] == '1')
                            {
                                _formula1 = reader.Value;
                            }
                            else
                            {
                                _formula2 = reader.Value;
                            }
                        }
                        // Moves past the closing tag so the outer loop resumes at the next
                        // sibling.
                        reader.Read();
                        break;
                }
            }
        }
        #endregion
        #region Method

        /// <summary>
        /// Parses new operand text into all operand and list fields at once. It returns true when
        /// no restriction was found. An empty formula1 changes nothing and returns true only for
        /// InputOnly rules.
        /// </summary>
        internal bool SetFormulas(string formula1, string formula2, ParseInputMode mode, int top = -1, int left = -1)
        {
            DataValidationType type = _type;
            if (string.IsNullOrEmpty(formula1))
            {
                return type == DataValidationType.InputOnly;
            }
            // Without an explicit anchor, relative references are parsed against the ranges'
            // top-left cell, or against row 0, column 0 when there are no ranges.
            if (top < 0)
            {
                if (_refs.Length != 0)
                {
                    ArrayHelper.FindTopLeft(_refs, out top, out left);
                }
                else
                {
                    top = (left = 0);
                }
            }
            Worksheet worksheet = _rangeItems._worksheet;
            // The out arguments write straight into the fields, so they are overwritten even when
            // a restriction is reported. Views cached for the old expressions are not touched
            // here.
            return ParseInputInternal(worksheet, formula1, formula2, top, left, _type, _operator, mode, false, out _value1, out _expression1, out _value2, out _expression2, out _suggestionList, out _delimitedHashSet, out _doubleHashSet) == DataRestrictions.None;
        }

        #endregion

        /// <summary>
        /// Public entry point for checking input. It parses in Auto mode for UI use, returns the
        /// first restriction found, and discards list lookup data.
        /// </summary>
        public static DataRestrictions ParseInput(Worksheet worksheet, string formula1, string formula2, int contextRow, int contextColumn, DataValidationType dvType, DataValidationOperator @operator, out IPrimitiveValue primitiveValue1, out Expression expression1, out IPrimitiveValue primitiveValue2, out Expression expression2)
        {
            var result = ParseInputInternal(worksheet, formula1, formula2, contextRow, contextColumn, dvType, @operator, ParseInputMode.Auto, true, out var pv1, out expression1, out var pv2, out expression2, out _, out _, out _);
            primitiveValue1 = pv1;
            primitiveValue2 = pv2;
            return result;
        }

        /// <summary>
        /// Parses both operands, folds constants, builds list data and checks restrictions. It
        /// returns the first DataRestrictions value other than None. When formula1 cannot be
        /// parsed, every operand output is null.
        /// </summary>
        internal static DataRestrictions ParseInputInternal(Worksheet worksheet, string formula1, string formula2, int contextRow, int contextColumn, DataValidationType dvType, DataValidationOperator @operator, ParseInputMode mode, bool forUI, out PrimitiveValue primitiveValue1, out Expression expression1, out PrimitiveValue primitiveValue2, out Expression expression2, out DataValidationSuggestionItem[] suggestionList, out HashSet<string> delimitedHashSet, out HashSet<double> doubleHashSet)
        {
            suggestionList = null;
            delimitedHashSet = null;
            doubleHashSet = null;

            DataRestrictions num2 = ParseFormula(dvType, formula1, contextRow, contextColumn, worksheet, out var primitiveValue1to, out expression1, out var numberFormat1, mode, forUI);
            if (num2 == DataRestrictions.None)
            {
                primitiveValue1 = primitiveValue1to;
                // An absent formula2 leaves operand 2 null.
                bool IsFormula2NullOrEmpty = string.IsNullOrEmpty(formula2);
                PrimitiveValue primitiveValue2o;
                int numberFormat2;
                if (IsFormula2NullOrEmpty)
                {
                    primitiveValue2o = null;
                    primitiveValue2 = null;
                    expression2 = null;
                    numberFormat2 = 0;
                    // It is rejected only when the type compares numbers and the operator needs
                    // two bounds. Other types and one-operand comparisons accept it.
                    switch (dvType)
                    {
                        case DataValidationType.WholeNumber:
                        case DataValidationType.Decimal:
                        case DataValidationType.TextLength:
                        case DataValidationType.Date:
                        case DataValidationType.Time:
                            {
                                switch (@operator)
                                {
                                    case DataValidationOperator.Between:
                                    case DataValidationOperator.NotBetween:
                                        return DataRestrictions.MissingBetween;
                                }
                                break;
                            }
                    }
                }
                else
                {
                    // A formula2 error nulls operand 2's outputs but leaves operand 1's as already
                    // set.
                    num2 = ParseFormula(dvType, formula2, contextRow, contextColumn, worksheet, out primitiveValue2o, out expression2, out numberFormat2, mode, forUI);
                    if (num2 == DataRestrictions.None)
                    {
                        primitiveValue2 = primitiveValue2o;
                    }
                    else
                    {
                        primitiveValue2 = null;
                        expression2 = null;
                        return num2;
                    }
                }
                // ProcessInputValue may turn a constant expression into a value and, for lists,
                // build the suggestion list and lookup sets that become the method's outputs.
                ProcessInputValue(dvType, worksheet, contextRow, contextColumn, ref expression1, ref primitiveValue1to, numberFormat1, mode, out suggestionList, out delimitedHashSet, out doubleHashSet);
                // For a constant operand 1 the restriction check is skipped while the workbook is
                // importing. An error constant is then stored as an ErrorExpression rather than as
                // a value.
                if (expression1 == null)
                {
                    if (!worksheet._workbook.IsImporting)
                    {
                        num2 = DataValidations.GetDataRestriction(primitiveValue1to, dvType);
                        if (num2 != DataRestrictions.None)
                        {
                            primitiveValue1 = null;
                            return num2;
                        }
                    }
                    if (primitiveValue1to._valueType == GrapeCity.CalcEngine.ValueType.Error)
                    {
                        expression1 = GrapeCity.CalcEngine.ErrorExpression.Get(primitiveValue1to._error);
                        primitiveValue1to = null;
                    }
                    primitiveValue1 = primitiveValue1to;
                }
                if (!IsFormula2NullOrEmpty)
                {
                    // Operand 2 is post-processed the same way, but its list outputs are discarded
                    // because only operand 1 can be a list.
                    ProcessInputValue(dvType, worksheet, contextRow, contextColumn, ref expression2, ref primitiveValue2o, numberFormat2, mode, out _, out _, out _);
                    if (expression2 == null)
                    {
                        if (!worksheet._workbook.IsImporting)
                        {
                            num2 = DataValidations.GetDataRestriction(primitiveValue2o, dvType);
                            if (num2 != DataRestrictions.None)
                            {
                                primitiveValue2 = null;
                                return num2;
                            }
                        }
                        // In Auto mode, two numeric-like constants must be in order, so formula1
                        // 10 with formula2 5 gives InvalidBetween. The operator is not consulted,
                        // and non-numeric values skip the check.
                        if (mode == ParseInputMode.Auto && primitiveValue1to != null)
                        {
                            double d;
                            switch (primitiveValue1to._valueType)
                            {
                                case GrapeCity.CalcEngine.ValueType.Number:
                                    d = primitiveValue1to._number;
                                    break;
                                case GrapeCity.CalcEngine.ValueType.Date:
                                    d = CalcHelper.ToNumber(primitiveValue1to._date, worksheet.Date1904, worksheet.LotusCompatible);
                                    break;
                                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                    d = CalcHelper.ToNumber(primitiveValue1to._timeSpan);
                                    break;
                                default:
                                    primitiveValue2 = primitiveValue2o;
                                    return DataRestrictions.None;
                            }
                            double d2;
                            switch (primitiveValue2o._valueType)
                            {
                                case GrapeCity.CalcEngine.ValueType.Number:
                                    d2 = primitiveValue2o._number;
                                    break;
                                case GrapeCity.CalcEngine.ValueType.Date:
                                    d2 = CalcHelper.ToNumber(primitiveValue2o._date, worksheet.Date1904, worksheet.LotusCompatible);
                                    break;
                                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                    d2 = CalcHelper.ToNumber(primitiveValue2o._timeSpan);
                                    break;
                                default:
                                    primitiveValue2 = primitiveValue2o;
                                    return DataRestrictions.None;
                            }
                            if (d > d2)
                            {
                                return DataRestrictions.InvalidBetween;
                            }
                        }
                        primitiveValue2 = primitiveValue2o;
                    }
                }
                return DataRestrictions.None;
            }
            // Reached only when formula1 failed to parse; every operand output is cleared before
            // the error is returned.
            primitiveValue1 = (primitiveValue2 = null);
            expression1 = (expression2 = null);
            return num2;
        }

        /// <summary>
        /// Parses one operand with UIHelper.ParseInput, which yields either an expression or a
        /// constant plus the number-format id detected from the text. The constant is then checked
        /// against the rule type and converted where the type requires.
        /// </summary>
        private static DataRestrictions ParseFormula(DataValidationType type, string formula, int row, int column, Worksheet worksheet, out PrimitiveValue value, out Expression expression, out int numberFormat, ParseInputMode mode, bool forUI)
        {
            value = null;

            if (!UIHelper.ParseInput(worksheet, formula, null, row, column, ref value, out expression, out numberFormat, mode, true, '\0', '\0', false))
            {
                return DataRestrictions.InvalidFormula;
            }
            // An expression is checked for restrictions unless importing. A plain string constant
            // expression is turned into a string value, so text operands are always held as
            // constants.
            if (expression != null)
            {
                if (!worksheet._workbook.IsImporting)
                {
                    DataRestrictions dataRestriction = DataValidations.GetDataRestriction(worksheet, expression, type, forUI);
                    if (dataRestriction != DataRestrictions.None)
                    {
                        return dataRestriction;
                    }
                }
                if (expression._exprType == ExpressionTypes.String)
                {
                    value = new PrimitiveValue();
                    value.SetValue(((ConstantExpression<string>)expression).ConstantValue);
                    expression = null;
                }
                return DataRestrictions.None;
            }
            // A list rule without an expression keeps the raw input text as a string value,
            // whatever it parsed as, and its format id is reset to 0.
            if (type == DataValidationType.List)
            {
                if (value == null)
                {
                    value = new PrimitiveValue();
                }
                value.SetValue(formula);
                numberFormat = 0;
                return DataRestrictions.None;
            }
            // A negative number whose input contains a parenthesis is accepted only for Custom
            // rules and for integral whole-number values; other types get NumericOnly. Any
            // non-integral number fails whole-number rules.
            if (value._valueType == GrapeCity.CalcEngine.ValueType.Number)
            {
                double number = value._number;
                if (number < 0.0 && CoreRT.IndexOf(formula, '(', 0, formula.Length) != -1)
                {
                    switch (type)
                    {
                        case DataValidationType.Custom:
                            break;
                        case DataValidationType.WholeNumber:
                            if (number != Math.Floor(number))
                            {
                                return DataRestrictions.IntegerOnly;
                            }
                            break;
                        default:
                            return DataRestrictions.NumericOnly;
                    }
                }
                else if (type == DataValidationType.WholeNumber && number != Math.Floor(number))
                {
                    return DataRestrictions.IntegerOnly;
                }
            }
            bool roundSecond;
            // The detected format id decides the conversions below. Ids not listed give
            // InvalidValue.
            switch (numberFormat)
            {
                // No detected format: the constant is accepted as parsed.
                case 0:
                    return DataRestrictions.None;
                // These ids convert the constant to a date only for Date rules. A span becomes the
                // current local date and time plus the span, taken from DateTime.Now.
                case 11:
                case 12:
                case 13:
                    if (type != DataValidationType.Date)
                    {
                        return DataRestrictions.None;
                    }
                    switch (value._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Number:
                            value.SetValue(CalcHelper.ToDate(value._number, worksheet.Date1904, worksheet.LotusCompatible));
                            break;
                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                            value.SetValue(DateTime.Now + value._timeSpan);
                            break;
                    }
                    numberFormat = 0;
                    return DataRestrictions.None;
                // These ids convert only for Custom rules. Other types accept the value unchanged
                // and keep the format id.
                case 14:
                case 15:
                case 16:
                case 17:
                case 22:
                case 56:
                    if (type != DataValidationType.Custom)
                    {
                        return DataRestrictions.None;
                    }
                    switch (value._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Number:
                            value.SetValue(CalcHelper.ToDate(value._number, worksheet.Date1904, worksheet.LotusCompatible));
                            break;
                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                            value.SetValue(DateTime.Now + value._timeSpan);
                            break;
                    }
                    numberFormat = 0;
                    return DataRestrictions.None;
                // These ids continue below as time input. roundSecond decides whether a number
                // converted to a span is rounded to whole seconds.
                case 47:
                    roundSecond = false;
                    break;
                case 18:
                case 19:
                case 20:
                case 21:
                case 45:
                case 46:
                    roundSecond = true;
                    break;
                // Whole-number and text-length rules need an integral value, Custom clears the
                // format, and other types get NumericOnly.
                case 6:
                case 8:
                    switch (type)
                    {
                        case DataValidationType.WholeNumber:
                        case DataValidationType.TextLength:
                            return GetIntegerRestriction(value, worksheet);
                        case DataValidationType.Custom:
                            numberFormat = 0;
                            return DataRestrictions.None;
                        default:
                            return DataRestrictions.NumericOnly;
                    }
                // Whole-number rules need an integral value, Time rules reject the input, Custom
                // clears the format, and other types accept it.
                case 9:
                case 10:
                    switch (type)
                    {
                        case DataValidationType.WholeNumber:
                            return GetIntegerRestriction(value, worksheet);
                        case DataValidationType.Time:
                            return DataRestrictions.InvalidValue;
                        case DataValidationType.Custom:
                            numberFormat = 0;
                            return DataRestrictions.None;
                        default:
                            return DataRestrictions.None;
                    }
                default:
                    return DataRestrictions.InvalidValue;
            }

            // For time input, Time rules store a TimeSpan, using a date's time of day, and Custom
            // stores one too and clears the format. Date rejects the input, whole number and text
            // length need an integral value, and other types get NumericOnly.
            switch (type)
            {
                case DataValidationType.Time:
                    switch (value._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Number:
                            value.SetValue(roundSecond ? TimeSpan.FromTicks(CalcHelper.RoundSecond(value._number)) : CalcHelper.ToTimeSpan(value._number));
                            break;
                        case GrapeCity.CalcEngine.ValueType.Date:
                            value.SetValue(value._date.TimeOfDay);
                            break;
                    }
                    return DataRestrictions.None;
                case DataValidationType.Custom:
                    switch (value._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Number:
                            value.SetValue(CalcHelper.ToTimeSpan(value._number));
                            break;
                        case GrapeCity.CalcEngine.ValueType.Date:
                            value.SetValue(value._date.TimeOfDay);
                            break;
                    }
                    numberFormat = 0;
                    return DataRestrictions.None;
                case DataValidationType.Date:
                    return DataRestrictions.InvalidValue;
                case DataValidationType.WholeNumber:
                case DataValidationType.TextLength:
                    return GetIntegerRestriction(value, worksheet);
                default:
                    return DataRestrictions.NumericOnly;
            }
        }

        /// <summary>
        /// Accepts numbers, dates and spans whose serial value is integral within a tiny tolerance,
        /// so 3 passes and 3.5 gives IntegerOnly. Text and other kinds give IntegerOnly.
        /// </summary>
        private static DataRestrictions GetIntegerRestriction(PrimitiveValue value, Worksheet worksheet)
        {
            double d;
            switch (value._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Number:
                    d = value._number;
                    break;
                case GrapeCity.CalcEngine.ValueType.Date:
                    d = CalcHelper.ToNumber(value._date, worksheet.Date1904, worksheet.LotusCompatible);
                    break;
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    d = CalcHelper.ToNumber(value._timeSpan);
                    break;
                default:
                    return DataRestrictions.IntegerOnly;
            }

            double num2 = Math.Floor(d);
            if (Math.Abs(d - num2) > 4.082745675286583E-266)
            {
                return DataRestrictions.IntegerOnly;
            }
            return DataRestrictions.None;
        }

        /// <summary>
        /// Post-processes a parsed operand. For list rules with a constant it splits the text into
        /// items and fills the suggestion list and lookup sets. For other rules it evaluates a
        /// constant-only expression once where the type allows, and turns date and span constants
        /// of number-comparing types into serial numbers.
        /// </summary>
        internal static void ProcessInputValue(DataValidationType dvType, Worksheet worksheet, int top, int left, ref Expression expression, ref PrimitiveValue value, int numberFormat, ParseInputMode mode, out DataValidationSuggestionItem[] suggestionList, out HashSet<string> delimitedHashSet, out HashSet<double> doubleHashSet)
        {
            suggestionList = null;
            delimitedHashSet = null;
            doubleHashSet = null;

            if (dvType == DataValidationType.List)
            {
                // A list with a formula source, or with no value, gets no items and no sets.
                if (expression != null || value == null)
                {
                    return;
                }
                System.Globalization.CultureInfo culture = worksheet._workbookSet.Culture;
                // Formula mode always splits on commas; other modes use the culture list
                // separator.
                char listSep = mode == ParseInputMode.Formula ? ',' : culture.TextInfo.ListSeparator[0];
                PrimitiveValue wpv = value;
                switch (wpv._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.String:
                        {
                            PrimitiveValue value2 = null;
                            DynamicArray<DataValidationSuggestionItem> dynamicArray = new DynamicArray<DataValidationSuggestionItem>(0);
                            string text = wpv._text;
                            int length = text.Length;
                            int cursor = -1;
                            // Leading spaces are skipped. All-space text gives an empty suggestion
                            // list and no sets, so IsValidListValue takes its non-literal path.
                            do cursor++; while (cursor < length && text[cursor] == ' ');
                            if (cursor == length)
                            {
                                suggestionList = new DataValidationSuggestionItem[0];

                                delimitedHashSet = null;
                                doubleHashSet = null;
                                return;
                            }

                            // Text lookups ignore case using the current culture; the number set
                            // is dropped later if it stays empty.
                            delimitedHashSet = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
                            doubleHashSet = new HashSet<double>();
                            int padding = CoreRT.IndexOf(text, listSep, cursor, length - cursor);
                            // With no separator, the whole untrimmed text is one item. It is
                            // parsed in Formula mode to learn whether it is a number, date, span,
                            // error, boolean or text.
                            if (padding == -1)
                            {
                                delimitedHashSet.Add(text);
                                UIHelper.ParseInput(worksheet, text, null, 0, 0, ref value2, out _, out numberFormat, ParseInputMode.Formula, false, '\0', '\0', false);
                                bool isNumeric = false;
                                double num2 = 0.0;
                                DataValidationSuggestionItem dvsi = default;
                                switch (value2._valueType)
                                {
                                    case GrapeCity.CalcEngine.ValueType.Number:
                                        num2 = value2._number;
                                        isNumeric = true;
                                        break;
                                    case GrapeCity.CalcEngine.ValueType.Date:
                                        num2 = CalcHelper.ToNumber(value2._date, worksheet._workbookSet._calcEngine._evaluationContext._date1904, worksheet._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible);
                                        isNumeric = true;
                                        break;
                                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                        num2 = CalcHelper.ToNumber(value2._timeSpan);
                                        isNumeric = true;
                                        break;
                                    case GrapeCity.CalcEngine.ValueType.Error:
                                        dvsi = new DataValidationSuggestionItem(text.Trim(), value2._error);
                                        break;
                                    case GrapeCity.CalcEngine.ValueType.Boolean:
                                        dvsi = new DataValidationSuggestionItem(text.Trim(), value2._boolean);
                                        break;
                                    default:
                                        {
                                            string str = text.Trim();
                                            if (str.Length != 0)
                                            {
                                                // When the text ends in whitespace, the raw form
                                                // keeps the trailing space but drops leading space.
                                                var raw = char.IsWhiteSpace(text[text.Length - 1]) ? text.TrimStart() : str;
                                                dvsi = new DataValidationSuggestionItem(str, raw);
                                            }
                                            break;
                                        }
                                }
                                // For a numeric item with no format, the value enters the number
                                // set and its culture string enters the text set. With a built-in
                                // format string, the formatted text is used instead. Any form that
                                // differs from the input is added, so both typed and formatted
                                // forms match.
                                if (isNumeric)
                                {
                                    string str3;
                                    if (numberFormat == 0)
                                    {
                                        doubleHashSet.Add(num2);
                                        str3 = num2.ToString(culture);
                                    }
                                    else
                                    {
                                        NumberFormat nf = BuiltInNumberFormats.GetBuiltInNumberFormat(numberFormat, null);
                                        if (!string.IsNullOrEmpty(nf._formatString))
                                        {
                                            str3 = BuiltInNumberFormats._builtInNumberFormats[numberFormat].GetFormatterInternal(worksheet._workbook._styles._workbookStyleStorage._numberFormats, worksheet._workbookSet.Culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.None).Format(num2, FormatOptions.None).Text;
                                        }
                                        else
                                        {
                                            str3 = text;
                                        }
                                    }
                                    if (!text.Equals(str3, StringComparison.CurrentCulture))
                                    {
                                        delimitedHashSet.Add(str3);
                                    }
                                    dvsi = new DataValidationSuggestionItem(text, num2, numberFormat);
                                }
                                // Items that parsed to nothing usable are not added. A kept item's
                                // span covers the whole text.
                                if (dvsi._valueType != PrimitiveValueType.Empty)
                                {
                                    dvsi.SetExtractedInfo(0, length);
                                    dynamicArray.Add(dvsi);
                                }
                            }
                            else
                            {
                                // For several items, each segment between separators is trimmed.
                                // prev marks where the segment began, leading spaces included, so
                                // the stored span runs from there to the separator. For "1, 2,abc"
                                // with ',' the spans are (0,1), (2,2) and (5,3); 1 and 2 enter the
                                // number set and abc the text set.
                                int prev = 0;
                                while (true)
                                {
                                    string str = text.Substring(cursor, padding - cursor).Trim();
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        delimitedHashSet.Add(str);
                                        UIHelper.ParseInput(worksheet, str, null, 0, 0, ref value2, out _, out numberFormat, ParseInputMode.Formula, false, '\0', '\0', false);
                                        // A format of 0 is stored in the item as int.MinValue.
                                        // Both values count as no format in the <= 0 test below.
                                        if (numberFormat == 0)
                                        {
                                            numberFormat = int.MinValue;
                                        }
                                        bool isNumeric = false;
                                        double num2 = 0.0;
                                        DataValidationSuggestionItem dvsi = default;
                                        switch (value2._valueType)
                                        {
                                            case GrapeCity.CalcEngine.ValueType.Number:
                                                num2 = value2._number;
                                                isNumeric = true;
                                                break;
                                            case GrapeCity.CalcEngine.ValueType.Date:
                                                num2 = CalcHelper.ToNumber(value2._date, worksheet.Date1904, worksheet.LotusCompatible);
                                                isNumeric = true;
                                                break;
                                            case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                                num2 = CalcHelper.ToNumber(value2._timeSpan);
                                                isNumeric = true;
                                                break;
                                            case GrapeCity.CalcEngine.ValueType.Error:
                                                dvsi = new DataValidationSuggestionItem(str.Trim(), value2._error);
                                                break;
                                            case GrapeCity.CalcEngine.ValueType.Boolean:
                                                dvsi = new DataValidationSuggestionItem(str.Trim(), value2._boolean);
                                                break;
                                            default:
                                                {
                                                    string str2 = str.Trim();
                                                    if (str2.Length != 0)
                                                    {
                                                        var raw = char.IsWhiteSpace(str[str.Length - 1]) ? str.TrimStart() : str;
                                                        dvsi = new DataValidationSuggestionItem(str2, raw);
                                                    }
                                                    break;
                                                }
                                        }
                                        if (isNumeric)
                                        {
                                            string str3;
                                            if (numberFormat <= 0)
                                            {
                                                doubleHashSet.Add(num2);
                                                str3 = num2.ToString(culture);
                                            }
                                            else if (!string.IsNullOrEmpty(BuiltInNumberFormats.GetBuiltInNumberFormat(numberFormat, null)._formatString))
                                            {
                                                IFormatter formatterInternal = BuiltInNumberFormats._builtInNumberFormats[numberFormat].GetFormatterInternal(worksheet._workbook._styles._workbookStyleStorage._numberFormats, worksheet._workbookSet.Culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.None);
                                                // With a date or time built-in format, only date and
                                                // span values enter the number set. Plain numbers
                                                // typed with such a format match only by their
                                                // formatted text.
                                                if (formatterInternal.ContainsDateTimeFormat())
                                                {
                                                    switch (value2._valueType)
                                                    {
                                                        case GrapeCity.CalcEngine.ValueType.Date:
                                                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                                            doubleHashSet.Add(num2);
                                                            break;
                                                    }
                                                }
                                                str3 = formatterInternal.Format(num2, FormatOptions.None).Text;
                                            }
                                            else
                                            {
                                                str3 = text;
                                            }
                                            if (!str.Equals(str3, StringComparison.CurrentCulture))
                                            {
                                                delimitedHashSet.Add(str3);
                                            }
                                            dvsi = new DataValidationSuggestionItem(str, num2, numberFormat);
                                        }
                                        if (dvsi._valueType != PrimitiveValueType.Empty)
                                        {
                                            dvsi.SetExtractedInfo(prev, padding - prev);
                                            dynamicArray.Add(dvsi);
                                        }
                                    }
                                    // The loop ends after the last segment, or when only spaces
                                    // remain after a separator.
                                    if (padding == length)
                                    {
                                        break;
                                    }
                                    prev = padding + 1;
                                    cursor = padding;
                                    do cursor++; while (cursor < length && text[cursor] == ' ');
                                    if (cursor == length)
                                    {
                                        break;
                                    }
                                    // When no further separator exists, the last segment runs to
                                    // the end of the text.
                                    padding = CoreRT.IndexOf(text, listSep, cursor, length - cursor);
                                    if (padding == -1)
                                    {
                                        padding = length;
                                    }
                                }
                            }

                            // An empty number set is dropped, so IsValidListValue can test it for
                            // null.
                            if (doubleHashSet.Count == 0)
                            {
                                doubleHashSet = null;
                            }
                            suggestionList = dynamicArray.ToArray();
                            break;
                        }
                    // A numeric constant becomes one item with its invariant-culture text. No
                    // lookup sets are built for it.
                    case GrapeCity.CalcEngine.ValueType.Number:
                        {
                            string str = value._number.ToString(SpreadsheetHelper.InvariantCultureInfo);
                            suggestionList = new DataValidationSuggestionItem[1]
                            {
                            new DataValidationSuggestionItem(str, value._number, numberFormat)
                            };

                            break;
                        }
                    // A date constant becomes one item whose text comes from the built-in
                    // formatter for its format id, with its serial number as the value.
                    case GrapeCity.CalcEngine.ValueType.Date:
                        {
                            IFormatter entry = BuiltInNumberFormats.GetBuiltInFormatter(worksheet._workbook, numberFormat, null);
                            DateTime date = value._date;
                            string str = entry.Format(date, worksheet._workbook.FormatOptions).Text;
                            double raw = CalcHelper.ToNumber(date, worksheet.Date1904, worksheet.LotusCompatible);
                            suggestionList = new DataValidationSuggestionItem[1]
                            {
                            new DataValidationSuggestionItem(str, raw, numberFormat)
                            };


                            break;
                        }
                }
            }
            else
            {
                delimitedHashSet = null;
                doubleHashSet = null;
                if (expression != null)
                {
                    // Only expressions with no sub-expressions that can be reduced to a primitive
                    // constant, and are not array constants, are evaluated here. Everything else
                    // stays an expression and is evaluated per cell.
                    if (expression.ExpressionCount == 0 && expression.CanOptimizeAsPrimitiveConstant() && expression._exprType != ExpressionTypes.ArrayConstant)
                    {
                        SpreadEvaluationContext evaluationContext = worksheet._workbook._workbookSet._calcEngine._evaluationContext;
                        // Evaluated once at the anchor cell. The context must be exited and the
                        // value deallocated afterwards, which happens below on every path.
                        evaluationContext.EnterContext(worksheet, top, left, true);
                        Value value2 = evaluationContext.AllocValue();
                        expression.EvaluateCore(evaluationContext, value2, true);
                        // An evaluation error is stored as an error value except for Time rules.
                        // The context's error is reset so it does not carry into later
                        // evaluations.
                        if (evaluationContext.Error != CalcError.NoError)
                        {
                            if (dvType != DataValidationType.Time)
                            {
                                value ??= new PrimitiveValue();
                                value.SetValue(evaluationContext.Error);
                            }
                            evaluationContext.SetErrorDirect(CalcError.NoError);
                        }
                        else if (dvType == DataValidationType.Custom)
                        {
                            switch (((PrimitiveValue)value2)._valueType)
                            {
                                case GrapeCity.CalcEngine.ValueType.Error:
                                    value ??= new PrimitiveValue();
                                    value.SetValue(((PrimitiveValue)value2)._error);
                                    break;
                                case GrapeCity.CalcEngine.ValueType.Boolean:
                                    value ??= new PrimitiveValue();
                                    value.SetValue(((PrimitiveValue)value2)._boolean);
                                    break;
                                case GrapeCity.CalcEngine.ValueType.String:
                                    value ??= new PrimitiveValue();
                                    value.SetValue(((PrimitiveValue)value2)._text);
                                    break;
                                case GrapeCity.CalcEngine.ValueType.Number:
                                    value ??= new PrimitiveValue();
                                    value.SetValue(((PrimitiveValue)value2)._number);
                                    break;
                                case GrapeCity.CalcEngine.ValueType.Date:
                                    value ??= new PrimitiveValue();
                                    value.SetValue(((PrimitiveValue)value2)._date);
                                    break;
                                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                    value ??= new PrimitiveValue();
                                    value.SetValue(((PrimitiveValue)value2)._timeSpan);
                                    break;
                                default:
                                    value = null;
                                    break;
                            }
                        }
                        else
                        {
                            // Other types always keep numbers, keep dates only for Date rules and
                            // spans only for Time rules. Anything else leaves value null with the
                            // expression in place.
                            switch (((PrimitiveValue)value2)._valueType)
                            {
                                case GrapeCity.CalcEngine.ValueType.Number:
                                    value ??= new PrimitiveValue();
                                    value.SetValue(((PrimitiveValue)value2)._number);
                                    break;
                                case GrapeCity.CalcEngine.ValueType.Date:
                                    if (dvType == DataValidationType.Date)
                                    {
                                        value ??= new PrimitiveValue();
                                        value.SetValue(((PrimitiveValue)value2)._date);
                                    }
                                    else
                                    {
                                        value = null;
                                    }
                                    break;
                                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                    if (dvType == DataValidationType.Time)
                                    {
                                        value ??= new PrimitiveValue();
                                        value.SetValue(((PrimitiveValue)value2)._timeSpan);
                                    }
                                    else
                                    {
                                        value = null;
                                    }
                                    break;
                                default:
                                    value = null;
                                    break;
                            }
                        }

                        // A folded value replaces the expression, so the operand is then treated
                        // as a constant everywhere.
                        if (value != null)
                        {
                            expression = null;
                        }

                        evaluationContext.DeallocValue();
                        evaluationContext.ExitContext(true);
                    }
                }
                else if (dvType == DataValidationType.WholeNumber || dvType == DataValidationType.Decimal || dvType == DataValidationType.TextLength || dvType == DataValidationType.Custom)
                {
                    switch (value._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Date:
                            value.SetValue(CalcHelper.ToNumber(value._date, worksheet.Date1904, worksheet.LotusCompatible));
                            break;
                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                            value.SetValue(CalcHelper.ToNumber(value._timeSpan));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the rule for another collection. When a target is given, its formula engine is
        /// used, and expressions are cloned deeply only when the engines differ. The copy gets its
        /// own range array.
        /// </summary>
        internal override DataValidation Clone(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult> targetConditionalObjects)
        {
            FormulaEngine originEngine = GetFormulaEngine();
            FormulaEngine targetEngine = targetConditionalObjects == null ? originEngine : targetConditionalObjects._worksheet._workbook._formulaEngine;
            BuiltInDataValidation result = (BuiltInDataValidation)CloneInstance(targetConditionalObjects, originEngine, targetEngine);
            result._rangeItems = targetConditionalObjects;
            result._refs = GrapeCity.CalcEngine.ArrayHelper.Clone(_refs);
            return result;
        }

        /// <summary>
        /// Copies type, operator, operands and list data on top of the base copy. For each operand
        /// only the first present of expression, value and raw formula is copied, and values go
        /// into a new Value. The hash sets are rebuilt, while view arrays are not copied here.
        /// </summary>
        internal override DataValidation CloneInstance(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult> conditionalObjects, FormulaEngine originEngine, FormulaEngine targetEngine)
        {
            BuiltInDataValidation result = (BuiltInDataValidation)base.CloneInstance(conditionalObjects, originEngine, targetEngine);
            result._operator = _operator;
            result._type = _type;
            if (_expression1 != null)
            {
                // With one shared engine the expression instance itself is shared between the two
                // rules.
                if (originEngine == targetEngine)
                {
                    result._expression1 = _expression1;
                }
                else
                {
                    result._expression1 = _expression1.CloneDeeply(targetEngine);
                }
            }
            else if (_value1 != null)
            {
                Value value = new Value();
                _value1.AssignValue(value);
                result._value1 = value;
            }
            else if (_formula1 != null)
            {
                result._formula1 = _formula1;
            }
            if (_expression2 != null)
            {
                if (originEngine == targetEngine)
                {
                    result._expression2 = _expression2;
                }
                else
                {
                    result._expression2 = _expression2.CloneDeeply(targetEngine);
                }
            }
            else if (_value2 != null)
            {
                Value value2 = new Value();
                _value2.AssignValue(value2);
                result._value2 = value2;
            }
            else if (_formula2 != null)
            {
                result._formula2 = _formula2;
            }
            // The string set is rebuilt with the current-culture, case-ignoring comparer, matching
            // the one ProcessInputValue uses.
            if (_delimitedHashSet != null)
            {
                result._delimitedHashSet = new HashSet<string>(_delimitedHashSet, StringComparer.CurrentCultureIgnoreCase);
            }
            if (_doubleHashSet != null)
            {
                result._doubleHashSet = new HashSet<double>(_doubleHashSet);
            }
            if (_suggestionList != null)
            {
                result._suggestionList = GrapeCity.CalcEngine.ArrayHelper.Clone(_suggestionList);
            }
            return result;
        }

        /// <summary>
        /// valueIndex 0 returns operand 1's expression and any other value returns operand 2's.
        /// Null means that operand is a constant or absent.
        /// </summary>
        internal Expression GetExpression(int valueIndex)
        {
            if (valueIndex != 0)
            {
                return _expression2;
            }
            return _expression1;
        }

        /// <summary>
        /// Replacing an operand deletes every existing view. A null expression empties the
        /// whole array. A new expression clears all range slots and keeps the array size.
        /// </summary>
        internal void SetExpression(int valueIndex, Expression expression)
        {
            if (valueIndex == 0)
            {
                if (_expressionViewArray1.Length != 0)
                {
                    for (int i = 0; i < _expressionViewArray1.Length; i++)
                    {
                        if (_expressionViewArray1[i] != null)
                        {
                            _expressionViewArray1[i].Delete();
                            _expressionViewArray1[i] = null;
                        }
                    }
                    if (expression == null)
                    {
                        _expressionViewArray1 = EmptyArray<ConditionalExpressionView>.Instance;
                    }
                }
                // No new view is created here; GetExpressionView and the other view factories
                // build them lazily from the new expression.
                _expression1 = expression;
            }
            else
            {
                if (_expressionViewArray2.Length != 0)
                {
                    for (int i = 0; i < _expressionViewArray2.Length; i++)
                    {
                        if (_expressionViewArray2[i] != null)
                        {
                            _expressionViewArray2[i].Delete();
                            _expressionViewArray2[i] = null;
                        }
                    }
                    if (expression == null)
                    {
                        _expressionViewArray2 = EmptyArray<ConditionalExpressionView>.Instance;
                    }
                }
                _expression2 = expression;
            }
        }
    }
}
