/*
 * Parses spreadsheet-style criteria (a value, a string such as ">=10", "<>abc" or "a*", or a cell
 * reference) into an operator, a comparison value and a string mode, and then tests candidate
 * values against it. Parse must run first, or the value must be set through Value or NotNullValue,
 * because most branches of the IsMatched overloads read _value with no null check. Three IsMatched
 * overloads cover typed values, raw strings and plain doubles, and IsEmptyMatched covers empty
 * cells. The static Filtering, None and Default instances are starting templates that differ in
 * _isFiltering, Operator and the preset value. In filter mode, text is trimmed, blanks count as
 * empty, and wildcards stay active with relational operators.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Auto layout lets the runtime order the fields freely, so no code may rely on their memory
  /// order.
  /// </summary>
  [StructLayout(LayoutKind.Auto)]
  internal struct Criteria
  {
    /// <summary>
    /// Zero is also the default of a fresh struct, so Default and Filtering keep this operator
    /// until Parse assigns one.
    /// </summary>
    internal const CriteriaOperatorType FILTER_OPERATOR_TYPE_NONE = 0;
    /// <summary>
    /// Mode 0 compares the stored value directly.
    /// </summary>
    internal const int STRING_MODE_NORMAL = 0;
    /// <summary>
    /// Mode 1 matches through wilcardTokens instead of the stored value.
    /// </summary>
    internal const int STRING_MODE_WILDCARD = 1;
    /// <summary>
    /// Mode 2 compiles _value._text as a regular expression on each match call. Parse in this
    /// struct only ever assigns modes 0 and 1.
    /// </summary>
    internal const int STRING_MODE_REGEX = 2;

    /// <summary>
    /// Copied as starting states. Filtering turns on filter semantics. None has the no-operator
    /// type and an explicit value. Default only fixes the string comparison.
    /// </summary>
    internal static Criteria Filtering;
    internal static Criteria None;
    internal static Criteria Default;

    /// <summary>
    /// Each template gets CurrentCultureIgnoreCase. Without it, the field's default of 0 is
    /// StringComparison.CurrentCulture, which is case-sensitive. Filtering._value stays null, so
    /// Parse allocates a fresh value for each copy.
    /// </summary>
    static Criteria()
    {
      Filtering._isFiltering = true;
      Filtering._stringComparison = StringComparison.CurrentCultureIgnoreCase;
      None.Operator = FILTER_OPERATOR_TYPE_NONE;
      None._value = new PrimitiveValue();
      None._stringComparison = StringComparison.CurrentCultureIgnoreCase;
      Default._stringComparison = StringComparison.CurrentCultureIgnoreCase;
    }

    /// <summary>
    /// Stays null until Parse, the Value setter or NotNullValue assigns it.
    /// </summary>
    private PrimitiveValue _value;

    internal CriteriaOperatorType Operator;
    /// <summary>
    /// Filled only in wildcard mode. Equals compares it by reference, so two criteria parsed
    /// separately from the same pattern are not equal.
    /// </summary>
    internal WildcardToken[] wilcardTokens;
    internal int stringMode;
    /// <summary>
    /// Drives wildcard and text comparisons. For regex, only CurrentCultureIgnoreCase maps to
    /// RegexOptions.IgnoreCase, and every other value, OrdinalIgnoreCase included, gives a
    /// case-sensitive regex.
    /// </summary>
    internal StringComparison _stringComparison;
    /// <summary>
    /// Assigned only in the static constructor, so an instance has filter behaviour only when it
    /// starts as a copy of Filtering.
    /// </summary>
    private bool _isFiltering;
    /// <summary>
    /// When set, an Equals criterion with an Empty value, or with an Error value in the double
    /// overload, matches a numeric zero.
    /// </summary>
    internal bool _processZerosAsNull;
    /// <summary>
    /// Not read by any matching code here; it only takes part in Equals.
    /// </summary>
    internal bool _requiresReEvaluating;
    /// <summary>
    /// When the criterion value is Text, relational comparisons against numbers, dates and time
    /// spans use _dStringValue only if this is set. Otherwise they return false. Parse sets neither
    /// field.
    /// </summary>
    internal bool _useTextAsNumeric;
    internal double _dStringValue;

    internal PrimitiveValue Value
    {
      get
      {
        return this._value;
      }
      set
      {
        this._value = value;
      }
    }

    /// <summary>
    /// Allocates on first use. Because the getter writes to the struct, calling it on a copy leaves
    /// the original's _value null.
    /// </summary>
    internal PrimitiveValue NotNullValue
    {
      get
      {
        if (this._value == null)
          return this._value = new PrimitiveValue();
        return this._value;
      }
    }

    /// <summary>
    /// Wraps text in '*' so that a wildcard match finds it anywhere. Codes 42, 63 and 126 are '*',
    /// '?' and '~'.
    /// </summary>
    internal static string BuildContainsWildcard(string text)
    {
      int length = text.Length;
      switch (length)
      {
        // An empty search becomes "*", which matches any text.
        case 0:
          return "*";
        // A lone wildcard or tilde also collapses to "*". Any other single character x becomes
        // "*x*".
        case 1:
          char ch = text[0];
          if (ch == 42 || ch == 63 || ch == 126)
            return "*";
          return "*" + text + "*";
        // A leading '*' is kept instead of doubled, so "*ab" becomes "*ab*".
        default:
          if (text[0] != 42)
          {
            // '~' escapes the character after it, so each hit skips two characters. A tilde in
            // last place escapes nothing and is dropped: "ab~" becomes "*ab*". In "a~~" the second
            // tilde is escaped, so it is kept as "*a~~*".
            for (int index = text.IndexOf('~', 0, length); index != -1; index = text.IndexOf('~', index, length - index))
            {
              if (index + 1 == length)
                return "*" + text.Substring(0, length - 1) + "*";
              if ((index += 2) == length)
                return "*" + text + "*";
            }
            return "*" + text + "*";
          }
          // Same tilde scan, with no extra leading '*'. "*a~" becomes "*a*".
          for (int index = text.IndexOf('~', 0, length); index != -1; index = text.IndexOf('~', index, length - index))
          {
            if (index + 1 == length)
              return text.Substring(0, length - 1) + "*";
            if ((index += 2) == length)
              return text + "*";
          }
          return text + "*";
      }
    }

    /// <summary>
    /// True only for wildcard mode, not for regex mode.
    /// </summary>
    internal bool StringContainWildCard
    {
      get
      {
        return this.stringMode == 1;
      }
    }

    /// <summary>
    /// Reads a leading &lt;, &lt;=, &lt;&gt;, =, &gt; or &gt;= and sets i to its length. For
    /// example, "&lt;&gt;x" gives DoesNotEquals with i = 2, and "&lt;" alone gives LessThan with i
    /// = 1. It returns false, leaving operatorType untouched, for any other first character. It
    /// indexes [0] without checking, so the caller must pass a non-empty string.
    /// </summary>
    private static bool ParseOperator(string conditionString, ref CriteriaOperatorType operatorType, out int i)
    {
      i = 0;
      // Only one '=' is consumed, so "==5" yields Equals with the remainder "=5".
      switch (conditionString[i])
      {
        case '<':
          ++i;
          if (i < conditionString.Length)
          {
            switch (conditionString[i])
            {
              case '=':
                operatorType = CriteriaOperatorType.LessThanOrEqual;
                ++i;
                break;
              case '>':
                operatorType = CriteriaOperatorType.DoesNotEquals;
                ++i;
                break;
              default:
                operatorType = CriteriaOperatorType.LessThan;
                break;
            }
          }
          else
          {
            operatorType = CriteriaOperatorType.LessThan;
            break;
          }
          break;
        // A bare '=' never combines with a following character, so "=>3" is Equals with the
        // remainder ">3".
        case '=':
          operatorType = CriteriaOperatorType.Equals;
          ++i;
          break;
        case '>':
          ++i;
          if (i < conditionString.Length && conditionString[i] == '=')
          {
            operatorType = CriteriaOperatorType.GreaterThanOrEqual;
            ++i;
            break;
          }
          operatorType = CriteriaOperatorType.GreaterThan;
          break;
        default:
          return false;
      }
      return true;
    }

    /// <summary>
    /// Reads through _value, so it needs a parsed or assigned value.
    /// </summary>
    public ValueType FilterValueType
    {
      get
      {
        return this._value._valueType;
      }
    }

    /// <summary>
    /// Dispatches on the condition's type. Non-text primitives become Equals against the value
    /// itself. Text goes to the string parser. References are resolved and then dispatched again.
    /// These branches set only Operator and the value, and stringMode and wilcardTokens keep
    /// whatever they held.
    /// </summary>
    internal void Parse(Value conditionValue, EvaluationContext context, DefaultOperator defaultOperator = DefaultOperator.Equals)
    {
      if (this._value == null)
        this._value = new PrimitiveValue();
      while (true)
      {
        switch (conditionValue._valueType)
        {
          // An error criterion matches only the same error code.
          case ValueType.Error:
            this.Operator = CriteriaOperatorType.Equals;
            this._value.SetValue(conditionValue._error);
            return;
          // The stored value is left as it was; only the operator changes.
          case ValueType.Empty:
            this.Operator = FILTER_OPERATOR_TYPE_NONE;
            return;
          case ValueType.Logical:
            this.Operator = CriteriaOperatorType.Equals;
            this._value.SetValue(conditionValue._boolean);
            return;
          // Numbers, dates and time spans all end up as a Number value.
          case ValueType.Number:
            this.Operator = CriteriaOperatorType.Equals;
            this._value.SetValue(conditionValue._number);
            return;
          // A date is stored as its serial number under the context's Date1904 and
          // ExcelDateTimeCompatible settings, so later comparisons are numeric.
          case ValueType.DateTime:
            this.Operator = CriteriaOperatorType.Equals;
            this._value.SetValue(conditionValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible));
            return;
          case ValueType.TimeSpan:
            this.Operator = CriteriaOperatorType.Equals;
            this._value.SetValue(conditionValue._timeSpan.ToNumber());
            return;
          case ValueType.Text:
            this.Parse(context, conditionValue._text, defaultOperator);
            return;
          // The referenced value is read into conditionValue, and the loop dispatches again on the
          // resulting type.
          case ValueType.ValuesArray:
          case ValueType.Reference:
          case ValueType.AdjustableReference:
            conditionValue.ReadValueFromNonPrimitive(context, false);
            continue;
          // Only a 3D reference whose start and end indexes are equal can be read as one value;
          // any other sets #VALUE on the context.
          case ValueType.Reference3D:
            if (conditionValue.Start3DReferenceIndex != conditionValue.End3DReferenceIndex)
            {
              context.Error = CalcError.Value;
              return;
            }
            conditionValue.ReadValueFromNonPrimitive(context, false);
            continue;
          // Multi-area and array references cannot become a single criterion and set #VALUE.
          case ValueType.ArrayReference:
          case ValueType.MultiReference:
          default:
            context.Error = CalcError.Value;
            return;
        }
      }
    }

    /// <summary>
    /// Tells whether an empty cell satisfies the criterion. For example, criteria "" parse to
    /// Equals with text "", and since that text is empty the check returns true. With no value at
    /// all, only Equals matches.
    /// </summary>
    public bool IsEmptyMatched()
    {
      if (this._value != null)
      {
        switch (this._value._valueType)
        {
          // An empty value in a non-normal string mode matches only through DoesNotEquals.
          case ValueType.Empty:
            if (this.stringMode != 0)
              return this.Operator == CriteriaOperatorType.DoesNotEquals;
            return this.Operator == CriteriaOperatorType.Equals;
          // "<>abc" matches an empty cell because its text is non-empty, and "=" with empty text
          // matches it. Relational text operators never do.
          case ValueType.Text:
            switch (this.Operator)
            {
              case CriteriaOperatorType.Equals:
                return string.IsNullOrEmpty(this._value._text);
              case CriteriaOperatorType.DoesNotEquals:
                return !string.IsNullOrEmpty(this._value._text);
              default:
                return false;
            }
          // Numbers, logicals, errors and dates never equal an empty cell, so only DoesNotEquals
          // matches.
          default:
            return this.Operator == CriteriaOperatorType.DoesNotEquals;
        }
      }
      else
        return this.Operator == CriteriaOperatorType.Equals;
    }

    /// <summary>
    /// Matches a typed value. For the four relational operators, a numeric-like checking value
    /// (Number, DateTime or TimeSpan) is converted to a double on both sides. Other checking types
    /// match only when their type equals the criterion's and CompareTo agrees. For example,
    /// checking Number 5 against "&gt;3" is 5 &gt; 3, so true, while checking text "5" against the
    /// Number 3 is false because the types differ.
    /// </summary>
    internal bool IsMatched(PrimitiveValue checkingValue, EvaluationContext context)
    {
      switch (this.Operator)
      {
        // With no operator, only a zero number, date or time span matches.
        case FILTER_OPERATOR_TYPE_NONE:
          switch (checkingValue._valueType)
          {
            case ValueType.Number:
              return checkingValue._number == 0.0;
            case ValueType.DateTime:
              return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) == 0.0;
            case ValueType.TimeSpan:
              return checkingValue._timeSpan.ToNumber() == 0.0;
            default:
              return false;
          }
        // Dates convert through the context's date settings and time spans through ToNumber, so
        // all three kinds compare on one numeric scale.
        case CriteriaOperatorType.GreaterThan:
          switch (checkingValue._valueType)
          {
            // In filter mode, a ">" with a wildcard means the text does not match the pattern. In
            // regex mode it falls through to the same-type comparison.
            case ValueType.Text:
              if (this._isFiltering && this.stringMode == 1)
                return !Wildcard.IsMatch(this.wilcardTokens, checkingValue._text, false, 0, this._stringComparison);
              break;
            // A text criterion takes part only when _useTextAsNumeric supplies _dStringValue.
            // Logicals, errors and empty criteria never match a numeric value.
            case ValueType.Number:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._number > this._value._number;
                case ValueType.DateTime:
                  return checkingValue._number > this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._number > this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._number > this._dStringValue;
                  return false;
                default:
                  return false;
              }
            case ValueType.DateTime:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) > this._value._number;
                case ValueType.DateTime:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) > this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) > this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) > this._dStringValue;
                  return false;
                default:
                  return false;
              }
            case ValueType.TimeSpan:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._timeSpan.ToNumber() > this._value._number;
                case ValueType.DateTime:
                  return checkingValue._timeSpan.ToNumber() > this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._timeSpan.ToNumber() > this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._timeSpan.ToNumber() > this._dStringValue;
                  return false;
                default:
                  return false;
              }
          }
          // Reached by text, logical, error and empty checking values. Different types never
          // match.
          if (checkingValue._valueType == this._value._valueType)
            return checkingValue.CompareTo(context, this._value) > 0;
          return false;
        // Same conversions as ">", with >=.
        case CriteriaOperatorType.GreaterThanOrEqual:
          switch (checkingValue._valueType)
          {
            case ValueType.Text:
              // In filter mode, any wildcard or regex criterion makes ">=" match every text.
              if (this._isFiltering && this.stringMode != 0)
                return true;
              break;
            case ValueType.Number:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._number >= this._value._number;
                case ValueType.DateTime:
                  return checkingValue._number >= this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._number >= this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._number >= this._dStringValue;
                  return false;
                default:
                  return false;
              }
            case ValueType.DateTime:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) >= this._value._number;
                case ValueType.DateTime:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) >= this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) >= this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) >= this._dStringValue;
                  return false;
                default:
                  return false;
              }
            case ValueType.TimeSpan:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._timeSpan.ToNumber() >= this._value._number;
                case ValueType.DateTime:
                  return checkingValue._timeSpan.ToNumber() >= this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._timeSpan.ToNumber() >= this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._timeSpan.ToNumber() >= this._dStringValue;
                  return false;
                default:
                  return false;
              }
          }
          if (checkingValue._valueType == this._value._valueType)
            return checkingValue.CompareTo(context, this._value) >= 0;
          return false;
        // Same conversions as ">", with <.
        case CriteriaOperatorType.LessThan:
          switch (checkingValue._valueType)
          {
            case ValueType.Text:
              // In filter mode, any wildcard or regex criterion makes "<" match no text.
              if (this._isFiltering && this.stringMode != 0)
                return false;
              break;
            case ValueType.Number:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._number < this._value._number;
                case ValueType.DateTime:
                  return checkingValue._number < this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._number < this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._number < this._dStringValue;
                  return false;
                default:
                  return false;
              }
            case ValueType.DateTime:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) < this._value._number;
                case ValueType.DateTime:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) < this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) < this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) < this._dStringValue;
                  return false;
                default:
                  return false;
              }
            case ValueType.TimeSpan:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._timeSpan.ToNumber() < this._value._number;
                case ValueType.DateTime:
                  return checkingValue._timeSpan.ToNumber() < this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._timeSpan.ToNumber() < this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._timeSpan.ToNumber() < this._dStringValue;
                  return false;
                default:
                  return false;
              }
          }
          if (checkingValue._valueType == this._value._valueType)
            return checkingValue.CompareTo(context, this._value) < 0;
          return false;
        // Same conversions as ">", with <=.
        case CriteriaOperatorType.LessThanOrEqual:
          switch (checkingValue._valueType)
          {
            case ValueType.Text:
              // In filter mode, "<=" with a wildcard behaves as a plain pattern match, which
              // mirrors the negated match for ">".
              if (this._isFiltering && this.stringMode == 1)
                return Wildcard.IsMatch(this.wilcardTokens, checkingValue._text, false, 0, this._stringComparison);
              break;
            case ValueType.Number:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._number <= this._value._number;
                case ValueType.DateTime:
                  return checkingValue._number <= this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._number <= this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._number <= this._dStringValue;
                  return false;
                default:
                  return false;
              }
            case ValueType.DateTime:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) <= this._value._number;
                case ValueType.DateTime:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) <= this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) <= this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) <= this._dStringValue;
                  return false;
                default:
                  return false;
              }
            case ValueType.TimeSpan:
              switch (this._value._valueType)
              {
                case ValueType.Number:
                  return checkingValue._timeSpan.ToNumber() <= this._value._number;
                case ValueType.DateTime:
                  return checkingValue._timeSpan.ToNumber() <= this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                case ValueType.TimeSpan:
                  return checkingValue._timeSpan.ToNumber() <= this._value._timeSpan.ToNumber();
                case ValueType.Text:
                  if (this._useTextAsNumeric)
                    return checkingValue._timeSpan.ToNumber() <= this._dStringValue;
                  return false;
                default:
                  return false;
              }
          }
          if (checkingValue._valueType == this._value._valueType)
            return checkingValue.CompareTo(context, this._value) <= 0;
          return false;
        // In normal mode, the branch is chosen by the criterion's value type, and anything not
        // settled there falls to CompareTo equal to zero.
        case CriteriaOperatorType.Equals:
          switch (this.stringMode)
          {
            // Wildcards only ever match text values.
            case STRING_MODE_WILDCARD:
              if (checkingValue._valueType == ValueType.Text)
                return Wildcard.IsMatch(this.wilcardTokens, checkingValue._text, false, 0, this._stringComparison);
              return false;
            // The pattern comes from _value._text and is rebuilt on each call. Non-text values
            // never match.
            case STRING_MODE_REGEX:
              var regex = new System.Text.RegularExpressions.Regex(this._value._text, this._stringComparison == StringComparison.CurrentCultureIgnoreCase ? System.Text.RegularExpressions.RegexOptions.IgnoreCase : System.Text.RegularExpressions.RegexOptions.None);
              if (checkingValue._valueType == ValueType.Text)
                return regex.IsMatch(checkingValue._text);
              return false;
            // Normal mode: the type of the criterion value decides how the checking value is
            // compared.
            default:
              switch (this._value._valueType)
              {
                // An empty criterion matches zero only with _processZerosAsNull. Errors, dates and
                // time spans never match it, and other types fall to CompareTo.
                case ValueType.Empty:
                  switch (checkingValue._valueType)
                  {
                    case ValueType.Number:
                      if (this._processZerosAsNull)
                        return checkingValue._number == 0.0;
                      return false;
                    case ValueType.Error:
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                      return false;
                  }
                  break;
                // Errors match only the identical error code.
                case ValueType.Error:
                  if (checkingValue._valueType != ValueType.Error)
                    return false;
                  return checkingValue._error == this._value._error;
                // Text is converted as a number first and then as a date. For example, criterion 5
                // matches text "5". Empty text, empty cells and errors never match.
                case ValueType.Number:
                  switch (checkingValue._valueType)
                  {
                    case ValueType.Empty:
                    case ValueType.Error:
                      return false;
                    // The empty-text check runs before conversion, so "" never equals any number.
                    case ValueType.Text:
                      double result = 0.0;
                      if (checkingValue._text.Length != 0 && (context.TryConvertToDouble(checkingValue._text, ref result) || context.TryConvertToDateTime(checkingValue._text, ref result)))
                        return this._value._number == result;
                      return false;
                  }
                  break;
                case ValueType.DateTime:
                  switch (checkingValue._valueType)
                  {
                    case ValueType.Empty:
                    case ValueType.Error:
                      return false;
                    case ValueType.Text:
                      double result = 0.0;
                      if (checkingValue._text.Length != 0 && (context.TryConvertToDouble(checkingValue._text, ref result) || context.TryConvertToDateTime(checkingValue._text, ref result)))
                        return this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) == result;
                      return false;
                  }
                  break;
                case ValueType.TimeSpan:
                  switch (checkingValue._valueType)
                  {
                    case ValueType.Empty:
                    case ValueType.Error:
                      return false;
                    case ValueType.Text:
                      double result = 0.0;
                      if (checkingValue._text.Length != 0 && (context.TryConvertToDouble(checkingValue._text, ref result) || context.TryConvertToDateTime(checkingValue._text, ref result)))
                        return this._value._timeSpan.ToNumber() == result;
                      return false;
                  }
                  break;
                // Text, logical and other criteria reject errors, then use CompareTo.
                default:
                  if (checkingValue._valueType == ValueType.Error)
                    return false;
                  break;
              }
              return checkingValue.CompareTo(context, this._value) == 0;
          }
        // Returns the negation of the matching logic, with its own rules for blanks and non-text.
        case CriteriaOperatorType.DoesNotEquals:
          switch (this.stringMode)
          {
            // A non-text value always differs from a wildcard pattern.
            case STRING_MODE_WILDCARD:
              if (checkingValue._valueType != ValueType.Text)
                return true;
              return !Wildcard.IsMatch(this.wilcardTokens, checkingValue._text, false, 0, this._stringComparison);
            case STRING_MODE_REGEX:
              var regex = new System.Text.RegularExpressions.Regex(this._value._text, this._stringComparison == StringComparison.CurrentCultureIgnoreCase ? System.Text.RegularExpressions.RegexOptions.IgnoreCase : System.Text.RegularExpressions.RegexOptions.None);
              if (checkingValue._valueType == ValueType.Text)
                return !regex.IsMatch(checkingValue._text);
              return true;
            // The " " text comes from Parse for a filter "<>" with nothing after it.
            default:
              switch (this._value._valueType)
              {
                // In filter mode it matches any text that is not blank.
                case ValueType.Text:
                  if (this._isFiltering && this._value._text.Equals(" ") && checkingValue._valueType == ValueType.Text)
                  {
                    return !string.IsNullOrWhiteSpace(checkingValue._text);
                  }
                  break;
                // In filter mode it returns whether the value compares equal to the empty value.
                // Otherwise it matches every checking type whose enum value is above
                // ValueType.Empty.
                case ValueType.Empty:
                  if (this._isFiltering)
                    return checkingValue.CompareTo(context, this._value) == 0;
                  return checkingValue._valueType > ValueType.Empty;
                // It matches any non-error, or an error with a different code.
                case ValueType.Error:
                  if (checkingValue._valueType != ValueType.Error)
                    return true;
                  return this._value._error != checkingValue._error;
              }
              // Empty checking values and errors always count as different.
              if (checkingValue._valueType <= ValueType.Empty || checkingValue._valueType == ValueType.Error)
                return true;
              return checkingValue.CompareTo(context, this._value) != 0;
          }
        default:
          return false;
      }
    }

    /// <summary>
    /// Matches a raw string, such as cell text. In filter mode, the checking text is passed through
    /// TrimBreakableSpace before most comparisons. Relational operators need a Text criterion and
    /// use string.Compare with _stringComparison, so criterion "&gt;5", parsed as the Number 5,
    /// never matches the text "7", while "&gt;b" matches "c".
    /// </summary>
    internal bool IsMatched(string checkingValue, EvaluationContext context)
    {
      switch (this.Operator)
      {
        case FILTER_OPERATOR_TYPE_NONE:
          return false;
        case CriteriaOperatorType.GreaterThan:
          // In filter mode, ">" with a wildcard means no pattern match, and ">" with a regex never
          // matches.
          if (this._isFiltering)
          {
            switch (this.stringMode)
            {
              case STRING_MODE_WILDCARD:
                return !Wildcard.IsMatch(this.wilcardTokens, checkingValue.TrimBreakableSpace(), false, 0, this._stringComparison);
              case STRING_MODE_REGEX:
                return false;
            }
          }
          // The operands are the checking text first, so the result must be above zero.
          return ValueType.Text == this._value._valueType && string.Compare(this._isFiltering ? checkingValue.TrimBreakableSpace() : checkingValue, this._value._text, this._stringComparison) > 0;
        case CriteriaOperatorType.GreaterThanOrEqual:
          // The filter wildcard and regex rules match the typed overload: ">=" always matches, and
          // "<" never does.
          if (this._isFiltering && this.stringMode != 0)
            return true;
          return ValueType.Text == this._value._valueType && string.Compare(this._isFiltering ? checkingValue.TrimBreakableSpace() : checkingValue, this._value._text, this._stringComparison) >= 0;
        case CriteriaOperatorType.LessThan:
          if (this._isFiltering && this.stringMode != 0)
            return false;
          return ValueType.Text == this._value._valueType && string.Compare(this._isFiltering ? checkingValue.TrimBreakableSpace() : checkingValue, this._value._text, this._stringComparison) < 0;
        case CriteriaOperatorType.LessThanOrEqual:
          if (this._isFiltering)
          {
            switch (this.stringMode)
            {
              case STRING_MODE_WILDCARD:
                return Wildcard.IsMatch(this.wilcardTokens, checkingValue.TrimBreakableSpace(), false, 0, this._stringComparison);
              case STRING_MODE_REGEX:
                return false;
            }
          }
          return ValueType.Text == this._value._valueType && string.Compare(this._isFiltering ? checkingValue.TrimBreakableSpace() : checkingValue, this._value._text, this._stringComparison) <= 0;
        // The wildcard branch trims in filter mode. The regex branch always tests the untrimmed
        // string.
        case CriteriaOperatorType.Equals:
          switch (this.stringMode)
          {
            case STRING_MODE_WILDCARD:
              return Wildcard.IsMatch(this.wilcardTokens, this._isFiltering ? checkingValue.TrimBreakableSpace() : checkingValue, false, 0, this._stringComparison);
            case STRING_MODE_REGEX:
              var regex = new System.Text.RegularExpressions.Regex(this._value._text, this._stringComparison == StringComparison.CurrentCultureIgnoreCase ? System.Text.RegularExpressions.RegexOptions.IgnoreCase : System.Text.RegularExpressions.RegexOptions.None);
              return regex.IsMatch(checkingValue);
            default:
              // Normal mode: the branch is chosen by the type of the criterion value.
              switch (this._value._valueType)
              {
                // An empty criterion matches null or empty text, and in filter mode
                // whitespace-only text as well.
                case ValueType.Empty:
                  if (!this._isFiltering)
                    return string.IsNullOrEmpty(checkingValue);
                  return string.IsNullOrWhiteSpace(checkingValue);
                case ValueType.Text:
                  // Filter mode trims only the checking text, not the criterion.
                  return string.Equals(this._isFiltering ? checkingValue.TrimBreakableSpace() : checkingValue, this._value._text, this._stringComparison);
                // Number, date and time criteria convert the text as a number first and then as a
                // date, so "5" equals criterion 5.
                case ValueType.Number:
                  double result1 = 0.0;
                  if ((context.TryConvertToDouble(checkingValue, ref result1) || context.TryConvertToDateTime(checkingValue, ref result1)) && this._value._number == result1)
                    return true;
                  return false;
                case ValueType.DateTime:
                  double result2 = 0.0;
                  return (context.TryConvertToDouble(checkingValue, ref result2) || context.TryConvertToDateTime(checkingValue, ref result2)) && this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) == result2;
                case ValueType.TimeSpan:
                  double result3 = 0.0;
                  return (context.TryConvertToDouble(checkingValue, ref result3) || context.TryConvertToDateTime(checkingValue, ref result3)) && this._value._timeSpan.ToNumber() == result3;
                default:
                  return false;
              }
          }
        // Negated pattern and regex matches, with special rules for blank, error and filter cases.
        case CriteriaOperatorType.DoesNotEquals:
          switch (this.stringMode)
          {
            case STRING_MODE_WILDCARD:
              return !Wildcard.IsMatch(this.wilcardTokens, this._isFiltering ? checkingValue.TrimBreakableSpace() : checkingValue, false, 0, this._stringComparison);
            case STRING_MODE_REGEX:
              var regex = new System.Text.RegularExpressions.Regex(this._value._text, this._stringComparison == StringComparison.CurrentCultureIgnoreCase ? System.Text.RegularExpressions.RegexOptions.IgnoreCase : System.Text.RegularExpressions.RegexOptions.None);
              return !regex.IsMatch(checkingValue);
            default:
              // An empty criterion in filter mode matches blank text; outside filter mode, every
              // string differs. An error criterion always differs from text.
              switch (this._value._valueType)
              {
                case ValueType.Empty:
                  if (this._isFiltering)
                    return string.IsNullOrWhiteSpace(checkingValue);
                  return true;
                case ValueType.Error:
                  return true;
                // In filter mode, a blank criterion text, such as the " " Parse stores for "<>",
                // matches any non-blank string. Otherwise the trimmed text must differ from the
                // criterion.
                default:
                  if (this._isFiltering)
                  {
                    if (string.IsNullOrWhiteSpace(this._value._text))
                      return !string.IsNullOrWhiteSpace(checkingValue);
                    return !string.Equals(checkingValue.TrimBreakableSpace(), this._value._text, this._stringComparison);
                  }
                  return !string.Equals(checkingValue, this._value._text, this._stringComparison);
              }
          }
        default:
          return false;
      }
    }

    /// <summary>
    /// Matches a plain double. Comparisons are written with the criterion on the left, so "&gt;"
    /// tests value &lt; checkingValue. For "&gt;3", checking 4 gives 3 &lt; 4, so true. Dates
    /// convert through the context's date settings and time spans through ToNumber.
    /// </summary>
    internal bool IsMatched(double checkingValue, EvaluationContext context)
    {
      switch (this.Operator)
      {
        case FILTER_OPERATOR_TYPE_NONE:
          return checkingValue == 0.0;
        // Text criteria compare only through _dStringValue when _useTextAsNumeric is set. Logical,
        // error and empty criteria never satisfy a relational operator here.
        case CriteriaOperatorType.GreaterThan:
          switch (this._value._valueType)
          {
            case ValueType.Number:
              return this._value._number < checkingValue;
            case ValueType.DateTime:
              return this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) < checkingValue;
            case ValueType.TimeSpan:
              return this._value._timeSpan.ToNumber() < checkingValue;
            case ValueType.Text:
              if (this._useTextAsNumeric)
                return this._dStringValue < checkingValue;
              return false;
            default:
              return false;
          }
        case CriteriaOperatorType.GreaterThanOrEqual:
          switch (this._value._valueType)
          {
            case ValueType.Number:
              return this._value._number <= checkingValue;
            case ValueType.DateTime:
              return this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) <= checkingValue;
            case ValueType.TimeSpan:
              return this._value._timeSpan.ToNumber() <= checkingValue;
            case ValueType.Text:
              if (this._useTextAsNumeric)
                return this._dStringValue <= checkingValue;
              return false;
            default:
              return false;
          }
        case CriteriaOperatorType.LessThan:
          switch (this._value._valueType)
          {
            case ValueType.Number:
              return this._value._number > checkingValue;
            case ValueType.DateTime:
              return this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) > checkingValue;
            case ValueType.TimeSpan:
              return this._value._timeSpan.ToNumber() > checkingValue;
            case ValueType.Text:
              if (this._useTextAsNumeric)
                return this._dStringValue > checkingValue;
              return false;
            default:
              return false;
          }
        case CriteriaOperatorType.LessThanOrEqual:
          switch (this._value._valueType)
          {
            case ValueType.Number:
              return this._value._number >= checkingValue;
            case ValueType.DateTime:
              return this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) >= checkingValue;
            case ValueType.TimeSpan:
              return this._value._timeSpan.ToNumber() >= checkingValue;
            case ValueType.Text:
              if (this._useTextAsNumeric)
                return this._dStringValue >= checkingValue;
              return false;
            default:
              return false;
          }
        // Any wildcard or regex criterion rejects a number.
        case CriteriaOperatorType.Equals:
          if (this.stringMode != 0)
            return false;
          switch (this._value._valueType)
          {
            case ValueType.Empty:
            case ValueType.Error:
              // Empty and error criteria match zero only when _processZerosAsNull is set.
              if (this._processZerosAsNull)
                return checkingValue == 0.0;
              return false;
            case ValueType.Number:
              return checkingValue == this._value._number;
            case ValueType.DateTime:
              return this._value._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) == checkingValue;
            case ValueType.TimeSpan:
              return this._value._timeSpan.ToNumber() == checkingValue;
            // The number is formatted by the context and compared ordinally and case-sensitively
            // with the criterion text.
            case ValueType.Text:
              return string.Equals(this._value._text, context.ConvertToString(checkingValue));
            // Logical and other criteria go through PrimitiveValue.Compare.
            default:
              return PrimitiveValue.Compare(context, checkingValue, this._value) == 0;
          }
        // Any wildcard or regex criterion counts a number as different.
        case CriteriaOperatorType.DoesNotEquals:
          if (this.stringMode != 0)
            return true;
          switch (this._value._valueType)
          {
            // In filter mode, it returns whether the number compares equal to the empty value.
            // Otherwise every number differs.
            case ValueType.Empty:
              if (this._isFiltering)
                return PrimitiveValue.Compare(context, checkingValue, this._value) == 0;
              return true;
            case ValueType.Error:
              return true;
            default:
              return PrimitiveValue.Compare(context, checkingValue, this._value) != 0;
          }
        default:
          return false;
      }
    }

    /// <summary>
    /// Maps a three-way comparison result to the operator's outcome. For example, under
    /// LessThanOrEqual, 0 is valid and 1 is not.
    /// </summary>
    private bool IsValid(int compareResult)
    {
      switch (this.Operator)
      {
        case CriteriaOperatorType.Equals:
          if (compareResult != 0)
            return false;
          break;
        case CriteriaOperatorType.GreaterThanOrEqual:
          if (compareResult < 0)
            return false;
          break;
        case CriteriaOperatorType.LessThan:
          if (compareResult >= 0)
            return false;
          break;
        case CriteriaOperatorType.LessThanOrEqual:
          if (compareResult > 0)
            return false;
          break;
        case CriteriaOperatorType.DoesNotEquals:
          if (compareResult == 0)
            return false;
          break;
        // GreaterThan, the no-operator value and any other operator all need a positive result.
        default:
          if (compareResult <= 0)
            return false;
          break;
      }
      return true;
    }

    /// <summary>
    /// Parses condition text into an operator, a value and a string mode. For example, "&gt;=10"
    /// gives GreaterThanOrEqual with the Number 10, "&lt;&gt;abc" gives DoesNotEquals with the Text
    /// "abc", and "5" gives Equals with the Number 5.
    /// </summary>
    internal void Parse(EvaluationContext context, string condition, DefaultOperator defaultOperator)
    {
      if (this._value == null)
        this._value = new PrimitiveValue();
      // An empty condition matches empty text by equality.
      if (string.IsNullOrEmpty(condition))
      {
        this.Operator = CriteriaOperatorType.Equals;
        this._value.SetValue("");
        return;
      }
      // TRUE and FALSE are checked before the operator, so a bare "true" becomes a logical value.
      // The text must match exactly apart from case.
      if (string.Equals(condition, BuiltInDatas.TRUE, StringComparison.OrdinalIgnoreCase))
      {
        this.Operator = CriteriaOperatorType.Equals;
        this._value.SetValue(true);
        return;
      }
      if (string.Equals(condition, BuiltInDatas.FALSE, StringComparison.OrdinalIgnoreCase))
      {
        this.Operator = CriteriaOperatorType.Equals;
        this._value.SetValue(false);
        return;
      }
      // The whole condition, operator included, is tested for wildcard characters.
      this.stringMode = Wildcard.IsWildcardPattern(condition) ? STRING_MODE_WILDCARD : STRING_MODE_NORMAL;
      int operatorLength = 0;
      // ParseOperator can index [0] here because empty input has already returned.
      bool hasOperator = ParseOperator(condition, ref this.Operator, out operatorLength);
      if (hasOperator)
      {
        condition = condition.Substring(operatorLength);
        // Outside filter mode, wildcards apply only to "=" and "<>". Thus "<a*" compares as plain
        // text, while filter mode keeps the wildcard for IsMatched.
        if (this.stringMode == STRING_MODE_WILDCARD && !this._isFiltering && this.Operator != CriteriaOperatorType.Equals && this.Operator != CriteriaOperatorType.DoesNotEquals)
          this.stringMode = STRING_MODE_NORMAL;
        // With nothing after the operator, only filter "<>" stores a value, " ". Other cases keep
        // the operator and leave the value as it was.
        if (string.IsNullOrEmpty(condition))
        {
          if (this.Operator == CriteriaOperatorType.DoesNotEquals && this._isFiltering)
            this._value.SetValue(" ");
          return;
        }
        // In filter mode, "<>" followed only by spaces also becomes " ", which IsMatched treats as
        // "not blank".
        if (string.IsNullOrWhiteSpace(condition) && this._isFiltering && this.Operator == CriteriaOperatorType.DoesNotEquals)
        {
          this._value.SetValue(" ");
          return;
        }
      }
      // Wildcard patterns keep the raw text, escapes included, as the value. With no operator, the
      // default operator decides: Equals gives Equals, and any other gives DoesNotEquals.
      if (this.stringMode == STRING_MODE_WILDCARD)
      {
        this.wilcardTokens = Wildcard.ParseTokens(condition, false);
        if (!hasOperator)
          this.Operator = defaultOperator == DefaultOperator.Equals ? CriteriaOperatorType.Equals : CriteriaOperatorType.DoesNotEquals;
        this._value.SetValue(condition);
        return;
      }
      // Escapes are removed only for non-wildcard text, so "~*" becomes a literal "*".
      condition = Wildcard.RemoveEscapeCharacter(condition);
      // With an operator, the remainder is tried as an error literal, and then, outside a filter
      // "=", as a number or date, then TRUE or FALSE, then text. Thus "=TRUE" yields a logical,
      // but in filter mode it stays the text "TRUE".
      if (hasOperator)
      {
        // Error literals are recognised through the context's language package.
        CalcError error = FormulaEngine.ParseCalcError(condition, (_ICalcEngineLanguagePackage)context.LanguagePackage);
        if (error != 0)
        {
          this._value.SetValue(error);
        }
        else if (this._isFiltering && this.Operator == CriteriaOperatorType.Equals)
        {
          this._value.SetValue(condition);
        }
        else
        {
          // A number is tried first, then a date. Both store a Number.
          double number = 0.0;
          if (context.TryConvertToDouble(condition, ref number) || context.TryConvertToDateTime(condition, ref number))
            this._value.SetValue(number);
          else if (string.Equals(condition, BuiltInDatas.TRUE, StringComparison.OrdinalIgnoreCase))
            this._value.SetValue(true);
          else if (string.Equals(condition, BuiltInDatas.FALSE, StringComparison.OrdinalIgnoreCase))
            this._value.SetValue(false);
          else
            this._value.SetValue(condition);
        }
      }
      else
      {
        // A StartWiths default turns the bare text into an Equals wildcard match. The tokens are
        // parsed with the second argument true, and the stored value is not changed.
        if (defaultOperator == DefaultOperator.StartWiths)
        {
          this.Operator = CriteriaOperatorType.Equals;
          this.stringMode = STRING_MODE_WILDCARD;
          this.wilcardTokens = Wildcard.ParseTokens(condition, true);
          return;
        }
        // A bare condition without an operator is always Equals.
        this.Operator = CriteriaOperatorType.Equals;
        CalcError error = FormulaEngine.ParseCalcError(condition, (_ICalcEngineLanguagePackage)context.LanguagePackage);
        // After the error check, the text is tried as a number using the context's shared
        // _dblValue scratch field. Date conversion is tried only outside filter mode, and any
        // other text stays text.
        if (error != 0)
          this._value.SetValue(error);
        else if (context.TryConvertToDouble(condition, ref context._dblValue) || !this._isFiltering && context.TryConvertToDateTime(condition, ref context._dblValue))
          this._value.SetValue(context._dblValue);
        else
          this._value.SetValue(condition);
      }
      // Clears tokens left from an earlier parse of the same struct on every non-wildcard path
      // that reaches here.
      this.wilcardTokens = null;
    }

    /// <summary>
    /// Compares operator, string mode, token array reference, comparison, filtering and flag
    /// fields, and then the values. Two null values are equal, and one null value is not.
    /// _useTextAsNumeric and _dStringValue take no part.
    /// </summary>
    public bool Equals(ref Criteria other)
    {
      if (this.Operator == other.Operator && this.stringMode == other.stringMode && this.wilcardTokens == other.wilcardTokens && this._stringComparison == other._stringComparison && this._isFiltering == other._isFiltering && (this._processZerosAsNull == other._processZerosAsNull && this._requiresReEvaluating == other._requiresReEvaluating))
      {
        if (this._value == null)
          return other._value == null;
        if (other._value != null)
          return this._value.Equals(other._value);
        return false;
      }
      return false;
    }

    /// <summary>
    /// Chooses how a condition without an operator is read by the string parser: as an equality, or
    /// with StartWiths as a wildcard match. And has the same underlying value, so tests against
    /// StartWiths accept it.
    /// </summary>
    public enum DefaultOperator
    {
      Equals,
      StartWiths,
      // The database functions' (DSUM, ...) name for it: their text criteria match the values that begin with them.
      And = StartWiths,
    }
  }
}
