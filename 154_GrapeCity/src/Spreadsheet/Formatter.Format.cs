/*
 * Turns cell values into display text by choosing one section of a parsed number format and
 * formatting the value with it. Typed values are dispatched to overloads for logical, text, rich
 * text, number and time values. The number and time overloads pick a section in a fixed order:
 * section 0, then 1, then 2, each tested with its compare operator. If none matches, they fall
 * back to a default positive or negative section or to plain culture text. The `Contains*` queries
 * read the section type flags. `SectionFormatter` and `Segment` hold each section's condition,
 * colour and segment ranges within `_stringFormat`. The DBNum helpers pick digit and unit tables
 * by culture language.
 */
using System;
using System.Globalization;
using System.Numerics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    internal partial class Formatter : IFormatter, IEquatable<Formatter>, IEquatable<IFormatter>
    {
        /// <summary>
        /// Routes a read-only value to the overload for its stored kind, fetching each payload with
        /// a null argument. Errors are formatted without the options. Empty and unknown values give
        /// `FormatResult.Default`, while a kind not listed falls out of the switch to a plain new
        /// result.
        /// </summary>
        private FormatResult Format(IReadonlyPrimitiveValue value, FormatOptions options = FormatOptions.None)
        {
            switch (value.ValueType)
            {
                case PrimitiveValueType.Empty:
                case PrimitiveValueType.Unknown:
                    return FormatResult.Default;
                case PrimitiveValueType.Error:
                    return Format(value.GetError(null));
                case PrimitiveValueType.Logical:
                    return Format(value.GetLogical(null), options);
                case PrimitiveValueType.Text:
                    return Format(value.GetText(null), options);
                case PrimitiveValueType.Number:
                    return Format(value.GetNumber(null), options);
                case PrimitiveValueType.Date:
                    return Format(value.GetDate(null), options);
                case PrimitiveValueType.Time:
                    return Format(value.GetTime(null), options);
                case PrimitiveValueType.Object:
                    return Format(value.GetObject(null), options);
                default:
                    break;
            }

            return new FormatResult();
        }

        /// <summary>
        /// Static twin of the dispatcher above that reads the value's fields directly and calls
        /// through the `IFormatter` interface, so any implementation can be driven. Here an
        /// unlisted kind yields `default(FormatResult)`, not `FormatResult.Default`.
        /// </summary>
        internal static FormatResult Format(IFormatter formatter, PrimitiveValue value, FormatOptions options = FormatOptions.None)
        {
            switch (value._valueType)
            {
                case ValueType.Empty:
                case ValueType.Unknown:
                    return FormatResult.Default;
                case ValueType.Error:
                    return formatter.Format(value._error);
                case ValueType.Logical:
                    return formatter.Format(value._boolean, options);
                case ValueType.Text:
                    return formatter.Format(value._text,options);
                case ValueType.Number:
                    return formatter.Format(value._number, options);
                case ValueType.Date:
                    return formatter.Format(value._date, options);
                case ValueType.Time:
                    return formatter.Format(value._timeSpan, options);
                case ValueType.Object:
                    return formatter.Format(value._obj, options);
                default:
                    break;
            }

            return default(FormatResult);
        }


        public virtual FormatResult Format(bool value, FormatOptions options = FormatOptions.None)
        {
            FormatResult result;
            // The field is read once into a local so the null test and the alias reads use the
            // same package.
            var languagePackage = _languagePackage;
            // A Japanese package, or no package at all, falls back to the built-in TRUE/FALSE
            // words. Any other package supplies its own aliases.
            if(languagePackage != null && !languagePackage.IsJapanese)
            {
                // The logical word goes through the text overload, so a text section of the format
                // can still wrap or colour it.
                result = Format(value ? languagePackage._trueAlias : languagePackage._falseAlias, options);
            }
            else
            {
                result = Format(value ? BuiltInDatas.TRUE : BuiltInDatas.FALSE, options);
            }
            
            // Whatever style the text path chose is overridden, so callers see logical results as
            // constants rather than text.
            result._displayStyle = DisplayValueStyle.Constant;
            return result;
        }


        /// <summary>
        /// The first section, in order, whose condition accepts the number decides the answer: true
        /// when that section carries the Number flag. If no section accepts it, the result is
        /// false.
        /// </summary>
        public virtual bool IsFormattedAsNumeric(double number)
        {
            for (int i = 0, l = _sectionLength; i < l; i++)
            {
                if (_sections[i].IsMatch(number))
                {
                    return (_sections[i].Type & SectionType.Number) != 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same section-selection order as `Format(double)`, but only reports whether the
        /// chosen section is a text section instead of producing output.
        /// </summary>
        public virtual bool IsFormattedAsText(double number)
        {
            if (_sectionLength > 0)
            {
                var inb = _sections;
                // `conditionLength` is the highest section index that takes part in numeric
                // matching. With four sections (index 3), or when the last section is a text
                // section, that last section is dropped. For example, two sections where the
                // second is text gives 1, reduced to 0, so only section 0 is tested.
                var conditionLength = _sectionLength - 1;
                if (conditionLength == 3 || (conditionLength != 0 && inb[conditionLength].Type == SectionType.Text))
                {
                    conditionLength--;
                }

                if (inb[0].IsMatch(number))
                {
                    return inb[0].Type == SectionType.Text;
                }
                // Records whether the last tested section had an explicit `[op value]` condition.
                // Section 1's answer overwrites section 0's, and the default-section fallback
                // below is skipped when it is true.
                bool hasAllCoveredCondition = inb[0].HasCustomCondition();
                if (conditionLength > 0)
                {
                    if (inb[1].IsMatch(number))
                    {
                        return inb[1].Type == SectionType.Text;
                    }
                    hasAllCoveredCondition = inb[1].HasCustomCondition();
                    if (conditionLength > 1)
                    {
                        if (inb[2].IsMatch(number))
                        {
                            return inb[2].Type == SectionType.Text;
                        }
                    }
                }
                // No section's condition accepted the number, so a default positive section 0, or
                // a default negative section 1, is used as the fallback.
                if (!hasAllCoveredCondition && conditionLength >= 0)
                {
                    if (inb[0]._operator == GroupCompareOperator.DefaultPositive)
                    {
                        return inb[0].Type == SectionType.Text;
                    }
                    else if (conditionLength > 0 && inb[1]._operator == GroupCompareOperator.DefaultNegative)
                    {
                        return inb[1].Type == SectionType.Text;
                    }
                }
            }

            return false;
        }


        public virtual bool IsFormattedAsText(Object value)
        {
            // `AnyValue` is compared by reference as a sentinel. For it, only a format made of
            // exactly one text section counts as text. Any other value is actually formatted and
            // its display style inspected.
            if (value == FormatResult.AnyValue)
            {
                return _sectionLength == 1 && _sections[0].Type == SectionType.Text;
            }

            return Format(value).DisplayStyle == DisplayValueStyle.Text;
        }

        public virtual FormatResult Format(TimeSpan timeSpan, FormatOptions options = FormatOptions.None)
        {
            // Editing mode ignores the sections and shows the time as the culture's long time
            // pattern, so the user edits a plain time string.
            if ((options & FormatOptions.Editing) != 0)
            {
                // A null `_cultureInfo` falls back to the current thread culture here, while the
                // section paths below pass `_cultureInfo` through unchanged.
                var cultureInfo = _cultureInfo ?? CultureInfo.CurrentCulture;
                int millisecond = timeSpan.Milliseconds;
                // Rounds to the nearest whole second by adding the missing milliseconds. For
                // example, 1.600 s has 600 ms, so 400 ms are added, giving 2.000 s. With 499 ms
                // nothing is added.
                if (millisecond >= 500)
                {
                    timeSpan = timeSpan.Add(new TimeSpan(0, 0, 0, 0, 1000 - millisecond));
                }
                var res = new FormatResult();
                res._success = true;
                // The span is added to a fixed base date so that `DateTime` formatting can apply
                // the long time pattern. Only the parts that pattern names appear in the text.
                DateTime baseTime = new DateTime(1900, 01, 01);
                baseTime = baseTime.Add(timeSpan);
                res._unformattedText = baseTime.ToString(cultureInfo.DateTimeFormat.LongTimePattern, cultureInfo);
                res._repeatIndex = -1;
                res._displayStyle = DisplayValueStyle.Number;
                return res;
            }
            if (_isGeneralFormatter)
            {
                // A general formatter shows the span with `TimeSpan.ToString()`, the constant
                // format such as 01:02:03.
                return new FormatResult { _success = true, _unformattedText = timeSpan.ToString(), _repeatIndex = -1, _displayStyle = DisplayValueStyle.Number };
            }
            if (_sectionLength > 0)
            {
                var res = FormatResult.DefaultNumber;
                var inb = _sections;
                var conditionLength = _sectionLength - 1;
                // Drops the text or fourth section from numeric matching, exactly as in
                // `IsFormattedAsText(double)`.
                if (conditionLength == 3 || (conditionLength != 0 && inb[conditionLength].Type == SectionType.Text))
                {
                    conditionLength--;
                }
                // The span is converted to a number so the section conditions, which compare
                // doubles, can be tested against it.
                double number = timeSpan.ToNumber();
                if (inb[0].IsMatch(number))
                {
                    // A General section keeps the `TimeSpan.ToString()` text but takes that
                    // section's colour.
                    if (inb[0].IsGeneral())
                    {
                        return new FormatResult { _success = true, _unformattedText = timeSpan.ToString(), _color = inb[0]._color, _repeatIndex = -1 };
                    }
                    if (inb[0].Type == SectionType.DateTime)
                    {
                        // Date/time sections format through `FormatDate`, and the section colour
                        // is copied onto the result afterwards. Other sections go through the
                        // numeric `Format`.
                        inb[0].FormatDate(ref number, (options & FormatOptions.ExcelCompatible) != 0, ref res, _stringFormat, options, _cultureInfo);
                        res._color = inb[0]._color;
                    }
                    else
                        inb[0].Format(number, (options & FormatOptions.ExcelCompatible) != 0, inb[0].IsCoverOnlyNegativeValues(), ref res, _stringFormat, options, _cultureInfo);
                    return res;
                }
                bool hasAllCoveredCondition = inb[0].HasCustomCondition();
                if (conditionLength > 0)
                {
                    if (inb[1].IsMatch(number))
                    {
                        if (inb[1].IsGeneral())
                        {
                            return new FormatResult { _success = true, _unformattedText = timeSpan.ToString(), _color = inb[1]._color, _repeatIndex = -1 };
                        }
                        if (inb[1].Type == SectionType.DateTime)
                        {
                            inb[1].FormatDate(ref number, (options & FormatOptions.ExcelCompatible) != 0, ref res, _stringFormat, options, _cultureInfo);
                            res._color = inb[1]._color;
                        }
                        else
                        {
                            // The flag passed to the second section is derived from the
                            // conditions. When section 1 is the default negative section, it is
                            // true exactly when section 0 accepts every positive value, for
                            // example the default positive operator or `[>=-5]`. Otherwise it is
                            // also true when section 1 itself accepts only negatives, such as
                            // `[<0]`.
                            bool showNegativeSign;
                            if (inb[1]._operator == GroupCompareOperator.DefaultNegative)
                            {
                                showNegativeSign = inb[0].IsCoverAllPositiveValues();
                            }
                            else
                            {
                                showNegativeSign = inb[1].IsCoverOnlyNegativeValues() || inb[0].IsCoverAllPositiveValues();
                            }
                            inb[1].Format(number, (options & FormatOptions.ExcelCompatible) != 0, showNegativeSign, ref res, _stringFormat, options, _cultureInfo);
                        }
                        return res;
                    }
                    hasAllCoveredCondition = inb[1].HasCustomCondition();
                    if (conditionLength > 1)
                    {
                        if (inb[2].IsMatch(number))
                        {
                            if (inb[2].IsGeneral())
                            {
                                return new FormatResult { _success = true, _unformattedText = timeSpan.ToString(), _color = inb[2]._color, _repeatIndex = -1 };
                            }
                            if (inb[2].Type == SectionType.DateTime)
                            {
                                inb[2].FormatDate(ref number, (options & FormatOptions.ExcelCompatible) != 0, ref res, _stringFormat, options, _cultureInfo);
                                res._color = inb[2]._color;
                            }
                            else
                                inb[2].Format(number, (options & FormatOptions.ExcelCompatible) != 0, false, ref res, _stringFormat, options, _cultureInfo);
                            return res;
                        }
                    }
                }
                // When the last tested section had an explicit condition and nothing matched, the
                // value is reported as not formattable rather than falling back to a default
                // section.
                if (hasAllCoveredCondition)
                {
                    res._success = false;
                    return res;
                }
                // The fallback only reuses a section that carries a default operator. Otherwise
                // the number's culture text is shown.
                if (conditionLength >= 0)
                {
                    if (inb[0]._operator == GroupCompareOperator.DefaultPositive)
                    {
                        if (inb[0].IsGeneral())
                        {
                            return new FormatResult { _success = true, _unformattedText = timeSpan.ToString(), _color = inb[0]._color, _repeatIndex = -1 };
                        }
                        if (inb[0].Type == SectionType.DateTime)
                        {
                            inb[0].FormatDate(ref number, (options & FormatOptions.ExcelCompatible) != 0, ref res, _stringFormat, options, _cultureInfo);
                            res._color = inb[0]._color;
                        }
                        else
                            inb[0].Format(number, (options & FormatOptions.ExcelCompatible) != 0, false, ref res, _stringFormat, options, _cultureInfo);
                    }
                    else if (conditionLength > 0 && inb[1]._operator == GroupCompareOperator.DefaultNegative)
                    {
                        if (inb[1].IsGeneral())
                        {
                            return new FormatResult { _success = true, _unformattedText = timeSpan.ToString(), _color = inb[1]._color, _repeatIndex = -1 };
                        }
                        if (inb[1].Type == SectionType.DateTime)
                        {
                            inb[1].FormatDate(ref number, (options & FormatOptions.ExcelCompatible) != 0, ref res, _stringFormat, options, _cultureInfo);
                            res._color = inb[1]._color;
                        }
                        else
                            inb[1].Format(number, (options & FormatOptions.ExcelCompatible) != 0, false, ref res, _stringFormat, options, _cultureInfo);
                    }
                    else
                    {
                        res._unformattedText = number.ToString(_cultureInfo);
                    }
                }
                else
                {
                    res._unformattedText = number.ToString(_cultureInfo);
                }
                return res;
            }
            return FormatResult.DefaultNumber;
        }

        /// <summary>
        /// Builds the text shown while a number is being edited: whole numbers without a fraction,
        /// others with up to 16 fraction digits. Both calls in this file pass `isPercentage` as
        /// false.
        /// </summary>
        private static string FormatEditing(double number, bool isPercentage, CultureInfo cultureInfo)
        {
            double r = Math.Truncate(number);
            // The truncation test treats the value as whole only when truncating changes nothing,
            // e.g. 42.0 but not 42.5.
            if (number == r)
            {
                if (isPercentage)
                {
                    // The scaled number is used only for the size test and the scientific branch.
                    // Those branches escape the percent sign, so .NET does not multiply by 100 a
                    // second time.
                    number *= 100;
                }

                // Whole values of 1E+21 or more switch to scientific notation with up to 16
                // mantissa digits, e.g. 1E+22.
                if (Math.Abs(number) >= 1E+21)
                {
                    return number.ToString(isPercentage ? "0.################E+0\\%" : "0.################E+0", cultureInfo);
                }
                else
                {
                    // Formats the truncated unscaled value. In the percent case the `%` in the
                    // pattern multiplies by 100 itself, so 3 becomes "300%".
                    return r.ToString(isPercentage ? "0%" : "0", cultureInfo);
                }
            }

            // Fractional values keep up to 16 decimals. In the percent case .NET multiplies by
            // 100, so 0.255 becomes "25.5%".
            return number.ToString(isPercentage ? "0.################%" : "0.################", cultureInfo);
        }

        public virtual FormatResult Format(double number, FormatOptions options = FormatOptions.None)
        {
            // Values with no finite form, infinity or NaN, are displayed as the divide-by-zero
            // error instead of being formatted.
            if (double.IsInfinity(number) || double.IsNaN(number))
            {
                return this.Format(CalcError.DivideByZero);
            }
            FormatResult res = FormatResult.DefaultNumber;
            if (_sectionLength > 0)
            {
                var inb = _sections;
                var conditionLength = _sectionLength - 1;
                // Same exclusion of a text or fourth section from numeric matching as in the time
                // overload.
                if (conditionLength == 3 || (conditionLength != 0 && inb[conditionLength].Type == SectionType.Text))
                {
                    conditionLength--;
                }

                if (inb[0].IsMatch(number))
                {
                    // A matching first section gets a true flag when its own condition accepts
                    // only negative values, e.g. `[<0]` or `[=-2]`, but not `[<=0]`.
                    inb[0].Format(number, (options & FormatOptions.ExcelCompatible) != 0, inb[0].IsCoverOnlyNegativeValues(), ref res, _stringFormat, options,
                        _cultureInfo);
                    return res;
                }
                bool hasAllCoveredCondition = inb[0].HasCustomCondition();
                if (conditionLength > 0)
                {
                    if (inb[1].IsMatch(number))
                    {
                        // Same flag derivation for section 1 as in the time overload.
                        bool showNegativeSign;
                        if (inb[1]._operator == GroupCompareOperator.DefaultNegative)
                        {
                            showNegativeSign = inb[0].IsCoverAllPositiveValues();
                        }
                        else
                        {
                            showNegativeSign = inb[1].IsCoverOnlyNegativeValues() || inb[0].IsCoverAllPositiveValues();
                        }
                        inb[1].Format(number, (options & FormatOptions.ExcelCompatible) != 0, showNegativeSign, ref res, _stringFormat, options,
                            _cultureInfo);
                        return res;
                    }
                    // Only section 1's explicit condition is remembered once two sections take
                    // part, so a conditional section 0 followed by a default section 1 still
                    // allows the fallback.
                    hasAllCoveredCondition = inb[1].HasCustomCondition();
                    if (conditionLength > 1)
                    {
                        if (inb[2].IsMatch(number))
                        {
                            inb[2].Format(number, (options & FormatOptions.ExcelCompatible) != 0, false, ref res, _stringFormat, options, _cultureInfo);
                            return res;
                        }
                    }
                }
                // The last tested section had an explicit condition and nothing matched, so
                // `_success` is cleared while the default number result is kept.
                if (hasAllCoveredCondition)
                {
                    res._success = false;
                    return res;
                }
                if (conditionLength >= 0)
                {
                    if (inb[0]._operator == GroupCompareOperator.DefaultPositive)
                    {
                        inb[0].Format(number, (options & FormatOptions.ExcelCompatible) != 0, false, ref res, _stringFormat, options, _cultureInfo);
                    }
                    else if (conditionLength > 0 && inb[1]._operator == GroupCompareOperator.DefaultNegative)
                    {
                        inb[1].Format(number, (options & FormatOptions.ExcelCompatible) != 0, false, ref res, _stringFormat, options, _cultureInfo);
                    }
                    else if ((options & FormatOptions.Editing) != 0)
                    {
                        res._unformattedText = FormatEditing(number, false, _cultureInfo);
                    }
                    else
                    {
                        res._unformattedText = number.ToString(_cultureInfo);
                    }
                }
                else if ((options & FormatOptions.Editing) != 0)
                {
                    res._unformattedText = FormatEditing(number, false, _cultureInfo);
                }
                else
                {
                    res._unformattedText = number.ToString(_cultureInfo);
                }
            }

            return res;
        }


        public virtual FormatResult Format(RichText richText, FormatOptions options = FormatOptions.None)
        {
            FormatResult result;
            // A non-general format is tried on the plain text first. If it fails or changes the
            // text, the formatted plain text wins and the rich runs are dropped.
            if (!IsGeneral())
            {
                result = this.Format(richText.Text, options);
                if (!result._success || result._unformattedText != richText.Text)
                {
                    return result;
                }
            }

            // Starts again from the default result, so any colour found by the text pass above is
            // not carried onto the rich-text result.
            result = FormatResult.Default;
            result._richText = richText;
            return result;
        }


        public virtual FormatResult Format(string text, FormatOptions options = FormatOptions.None)
        {
            var result = FormatResult.Default;
            // With no sections, or while editing, text is returned unchanged.
            if (_sectionLength == 0 || (options & FormatOptions.Editing) != 0)
            {
                result._unformattedText = text;
                return result;
            }
            // Text is formatted by the last section, and only that section.
            var c = _sectionLength - 1;
            var sections = _sections;
            // The last section lacks the Text flag, so the text is handled according to how many
            // sections there are.
            if ((sections[c].Type & SectionType.Text) != SectionType.Text)
            {
                // With fewer than four sections, text passes through unchanged. Only an Empty
                // first section lends its colour.
                if (c != 3)
                {
                    result._unformattedText = text;
                    if (sections[0].Type == SectionType.Empty)
                    {
                        result._color = sections[0]._color;
                    }
                }
                else
                {
                    var type = sections[c].Type;
                    // A fourth section that is not marked as text can still format text when it is
                    // empty or only literals. Any other fourth section makes the text
                    // unformattable.
                    if (type == SectionType.Empty || type == SectionType.Literals)
                    {
                        sections[c].Format(text, ref result, _stringFormat, options);
                        result._color = sections[c]._color;
                    }
                    else
                    {
                        result._success = false;
                    }
                }
            }
            else
            {
                sections[c].Format(text, ref result, _stringFormat, options);
                result._color = sections[c]._color;
            }
            return result;
        }

        public override int GetHashCode()
        {
            // All general formatters hash alike, matching `Equals`, which compares only the
            // general flag and the format string.
            if (_isGeneralFormatter)
            {
                return 0;
            }
            // A null format string hashes to a fixed constant, so formatters without a string
            // still hash consistently.
            return _stringFormat != null ? _stringFormat.GetHashCode() : 371857150;
        }

        public bool Equals(Formatter other)
        {
            // Format strings are compared by value with string `==`, so two formatters parsed from
            // the same text are equal.
            return _isGeneralFormatter == other._isGeneralFormatter && _stringFormat == other._stringFormat;
        }

        public bool Equals(IFormatter other)
        {
            // Returns false for null and for any `IFormatter` that is not a `Formatter`.
            return other is Formatter formatter && Equals(formatter);
        }

        /// <summary>
        /// Chooses the unit-character table for DBNum 1 to 4 by the culture's two-letter language
        /// code and sets two out flags. `requireFullUnits` depends on the DBNum level and on
        /// whether a date is being formatted. `fill0ForMissing` is set by the language: false for
        /// ja and ko, true otherwise. A null table means no units apply.
        /// </summary>
        private static char[] GetDBNumUnits(CultureInfo cultureInfo, int dbNum, out bool requireFullUnits,
            out bool fill0ForMissing, double number, bool date)
        {
            if (dbNum > 0 && dbNum < 5)
            {
                switch (cultureInfo.TwoLetterISOLanguageName)
                {
                    case "ja":
                        fill0ForMissing = false;
                        switch (dbNum)
                        {
                            case 1:
                                requireFullUnits = false;
                                return JAPANESE_DBNUM1_UNITS;
                            case 2:
                                requireFullUnits = true;
                                return JAPANESE_DBNUM2_UNITS;
                            case 3:
                                requireFullUnits = false;
                                // For dates, DBNum3 uses no units at all, while numbers reuse the
                                // DBNum1 table.
                                return date ? null : JAPANESE_DBNUM1_UNITS;
                        }

                        // An unhandled DBNum level breaks out to the shared tail, which clears
                        // `requireFullUnits` and returns null but keeps this language's
                        // `fill0ForMissing`.
                        break;
                    case "zh":
                        fill0ForMissing = true;
                        switch (dbNum)
                        {
                            case 1:
                                requireFullUnits = !date;
                                return CHINESE_DBNUM1_UNITS;
                            case 2:
                                requireFullUnits = true;
                                return CHINESE_DBNUM2_UNITS;
                            case 3:
                                requireFullUnits = true;
                                return date ? null : CHINESE_DBNUM1_UNITS;
                        }

                        break;
                    case "ko":
                        fill0ForMissing = false;
                        switch (dbNum)
                        {
                            case 1:
                                requireFullUnits = !date;
                                return JAPANESE_DBNUM1_UNITS;
                            case 2:
                                requireFullUnits = true;
                                return KOREAN_DBNUM2_UNITS;
                            case 3:
                                requireFullUnits = false;
                                return date ? null : JAPANESE_DBNUM1_UNITS;
                            case 4:
                                requireFullUnits = !date;
                                return KOREAN_DBNUM4_UNITS;
                        }

                        break;
                    default:
                        // Other languages, and DBNum values outside 1 to 4, get no units and
                        // `fill0ForMissing` set to true.
                        fill0ForMissing = true;
                        break;
                }
            }
            else
            {
                fill0ForMissing = true;
            }
            requireFullUnits = false;
            return null;
        }


        /// <summary>
        /// Chooses the digit-character table for DBNum 1 to 4 by language, with zh-TW using its own
        /// DBNum2 table. `generalWithScientific` stays true except for languages outside ja, zh and
        /// ko when DBNum is in range. A null result means the ordinary digits are kept.
        /// </summary>
        private static char[] GetDBNumDigits(CultureInfo cultureInfo, int dbNum, out bool generalWithScientific)
        {
            generalWithScientific = true;

            if (dbNum > 0 && dbNum < 5)
            {
                switch (cultureInfo.TwoLetterISOLanguageName)
                {
                    case "ja":
                        switch (dbNum)
                        {
                            case 1:
                                return JAPANESE_CHINESE_DBNUM1_DIGITS;
                            case 2:
                                return JAPANESE_DBNUM2_DIGITS;
                            case 3:
                                return FULL_WIDTH_DIGITS;
                        }

                        break;
                    case "zh":
                        // Chinese tables are chosen by full culture name, so only zh-TW differs
                        // from other Chinese cultures at DBNum2.
                        switch (cultureInfo.Name)
                        {
                            case "zh-TW":
                                switch (dbNum)
                                {
                                    case 1:
                                        return CHINESE_DBNUM1_DIGITS;
                                    case 2:
                                        return TAIWAN_DBNUM2_DIGITS;
                                    case 3:
                                        return FULL_WIDTH_DIGITS;
                                }

                                break;
                            default:
                                switch (dbNum)
                                {
                                    case 1:
                                        return CHINESE_DBNUM1_DIGITS;
                                    case 2:
                                        return CHINESE_DBNUM2_DIGITS;
                                    case 3:
                                        return FULL_WIDTH_DIGITS;
                                }

                                break;
                        }

                        break;
                    case "ko":
                        switch (dbNum)
                        {
                            case 1:
                                return KOREAN_DBNUM1_DIGITS;
                            case 2:
                                return KOREAN_DBNUM2_DIGITS;
                            case 3:
                                return FULL_WIDTH_DIGITS;
                            case 4:
                                return KOREAN_DBNUM4_DIGITS;
                        }

                        break;
                    default:
                        generalWithScientific = false;
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// Explicit interface form that discards the accounting flag.
        /// </summary>
        bool IFormatter.ContainsCurrencyFormat(int section)
        {
            bool accounting;
            return ContainsCurrencyFormat(out accounting, section);
        }

        /// <summary>
        /// With index -1, scans sections in order and stops at the first one that has the currency
        /// flag, or a Number section with a currency symbol or currency string segment.
        /// `accounting` reports whether that section also has the repeat flag. With an explicit
        /// index, only the currency flag of that section is checked, not its segments.
        /// </summary>
        public bool ContainsCurrencyFormat(out bool accounting, int index = -1)
        {
            var sections = _sections;
            if (index == -1)
            {
                for (int i = 0, l = _sectionLength; i != l; i++)
                {
                    var type = sections[i].Type;
                    if ((type & SectionType.HasCurrency) != 0)
                    {
                        accounting = (type & SectionType.HasRepeat) != 0;
                        return true;
                    }

                    if ((type & SectionType.Number) != 0)
                    {
                        var segments = sections[i]._segments;
                        for (int j = 0; j < segments.Length; j++)
                        {
                            var segmentType = segments[j].Type;
                            if (segmentType == SegmentType.CurrencySymbol || segmentType == SegmentType.CurrencyString)
                            {
                                accounting = (type & SectionType.HasRepeat) != 0;
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                var type = sections[index].Type;
                accounting = (type & SectionType.HasRepeat) != 0;
                return (sections[index].Type & SectionType.HasCurrency) != 0;
            }

            accounting = false;
            return false;
        }

        /// <summary>
        /// Numeric here means any of the fraction, number, percent, scientific or currency flags.
        /// Index -1 checks all sections, and any other index checks that one.
        /// </summary>
        public bool ContainsNumericFormat(int index = -1)
        {
            var sections = _sections;
            if (index == -1)
            {
                for (int i = 0, l = _sectionLength; i != l; i++)
                {
                    if ((sections[i].Type & (SectionType.Fraction | SectionType.Number | SectionType.HasPercent |
                                             SectionType.HasScientific | SectionType.HasCurrency)) != 0)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return (sections[index].Type & (SectionType.Fraction | SectionType.Number | SectionType.HasPercent |
                                                SectionType.HasScientific | SectionType.HasCurrency)) != 0;
            }

            return false;
        }

        /// <summary>
        /// Only the Number flag counts here, unlike `ContainsNumericFormat`.
        /// </summary>
        public bool ContainsNumberFormat(int index = -1)
        {
            var sections = _sections;
            if (index == -1)
            {
                for (int i = 0, l = _sectionLength; i != l; i++)
                {
                    if ((sections[i].Type & SectionType.Number) != 0)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return (sections[index].Type & SectionType.Number) != 0;
            }

            return false;
        }

        public bool ContainsScientificFormat(int index = -1)
        {
            var sections = _sections;
            if (index == -1)
            {
                for (int i = 0, l = _sectionLength; i != l; i++)
                {
                    if ((sections[i].Type & SectionType.HasScientific) != 0)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return (sections[index].Type & SectionType.HasScientific) != 0;
            }

            return false;
        }

        /// <summary>
        /// Group separators come from the section's own segment check, not from a type flag.
        /// </summary>
        public bool ContainsGroupSeparator(int index = -1)
        {
            var sections = _sections;
            if (index == -1)
            {
                for (int i = 0, l = _sectionLength; i != l; i++)
                {
                    if (sections[i].HasGroupSepartor())
                    {
                        return true;
                    }
                }
            }
            else
            {
                return sections[index].HasGroupSepartor();
            }

            return false;
        }

        /// <summary>
        /// The index is not range-checked here, so it must be a valid section index.
        /// </summary>
        public int GetDecimalPartLength(int index)
        {
            return _sections[index].GetDecimalPartLength();
        }


        public bool ContainsFraction()
        {
            var sections = _sections;
            for (int i = 0, l = _sectionLength; i != l; i++)
            {
                if ((sections[i].Type & SectionType.Fraction) != 0)
                {
                    return true;
                }
            }

            return false;
        }

        public bool ContainsPercentage(int index = -1)
        {
            var sections = _sections;
            if (index == -1)
            {
                for (int i = 0, l = _sectionLength; i != l; i++)
                {
                    if ((sections[i].Type & SectionType.HasPercent) != 0)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return (sections[index].Type & SectionType.HasPercent) != 0;
            }

            return false;
        }


        /// <summary>
        /// Checks that the segments from `index` to `index2`, inclusive, could be dropped from a
        /// fraction's output. Align and Integer segments pass. Literal segments pass only if every
        /// character is a digit, so "16" passes but "/" fails. Number-format segments pass only if
        /// they hold nothing but spaces and `#`. An empty range returns true.
        /// </summary>
        private bool IsCollapsableFraction(ref SectionFormatter sectionFormatter, int index, int index2)
        {
            var format = _stringFormat;
            var segments = sectionFormatter._segments;
            for (int i = index; i <= index2; i++)
            {
                var type = segments[i].Type;
                switch (type)
                {
                    case SegmentType.Align:
                    case SegmentType.Integer:
                        break;
                    case SegmentType.LiteralString:
                        for (int k = segments[i].Index, l = segments[i].EndIndex; k <= l; k++)
                        {
                            if (!char.IsDigit(format[k]))
                            {
                                return false;
                            }
                        }

                        break;
                    case SegmentType.NumberStringFormat:
                        for (int k = segments[i].Index, l = segments[i].EndIndex; k <= l; k++)
                        {
                            switch (format[k])
                            {
                                case ' ':
                                case '#':
                                    continue;
                                default:
                                    return false;
                            }
                        }

                        break;
                    default:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Parses the text the way user input is parsed in formatter mode and returns the resulting
        /// value, or null when parsing fails.
        /// </summary>
        public object ParseText(string text)
        {
            PrimitiveValue value = null;
            if (UIHelper.ParseInput(null, text, null, 0, 0, ref value, out _, out _, ParseInputMode.Formatter))
            {
                return value.GetValue();
            }

            return null;
        }

        /// <summary>
        /// Explicit layout lets `EndIndex` and `CharAt` share the same four bytes, so writing one
        /// overwrites the other. A segment uses whichever meaning fits its type.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        struct Segment
        {
            [FieldOffset(0)] public int Index;
            [FieldOffset(4)] public int EndIndex;
            [FieldOffset(4)] public int CharAt;
            [FieldOffset(8)] public SegmentType Type;

            /// <summary>
            /// Both ends are inclusive: Index 2 and EndIndex 5 give a length of 4.
            /// </summary>
            public int Length => EndIndex - Index + 1;

            internal bool ContainNumberFormat()
            {
                switch (Type)
                {
                    case SegmentType.NumberStringFormat:
                    case SegmentType.Align:
                    case SegmentType.Integer:
                        return true;
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Unlike `IsCollapsableFraction`, a literal qualifies here if it contains at least one
            /// digit anywhere in its range of the format string.
            /// </summary>
            internal bool CanBeNumeratorOrDenominator(string format)
            {
                switch (Type)
                {
                    case SegmentType.NumberStringFormat:
                    case SegmentType.Align:
                    case SegmentType.Integer:
                        return true;
                    case SegmentType.LiteralString:
                        for (int i = Index; i <= EndIndex; i++)
                        {
                            if (char.IsDigit(format[i]))
                            {
                                return true;
                            }
                        }

                        break;
                }

                return false;
            }
        }

        partial struct SectionFormatter
        {
            private const uint GENERAL_RANGE = 1;
            internal const int JAPANESE_LCID = 1041;
            private const int KOREAN_LCID = 1042;
            internal const int TAIWAN_LCID = 1028;

            static int ERAS_LENGTH;
            static char[] JapaneseSingleRomanEmperorNames;
            static char[][] JapaneseKanjiEmperorNames;
            static char[] JapaneseKanjiEmperorShortNames;

            /// <summary>
            /// Start and end positions of each piece of this section, as ranges into the owning
            /// formatter's format string.
            /// </summary>
            internal Segment[] _segments;
            internal CultureInfo _cultureInfo;
            internal FormatColorEnum _color;
            internal GroupCompareOperator _operator;
            /// <summary>
            /// Comparison value for `_operator`, used only by the explicit conditions.
            /// </summary>
            internal double _dValue;
            internal SectionType Type;
            internal int _dbNum;
            internal bool _containsElapsedTimeOnly;

            internal Formatter _formatter;

            /// <summary>
            /// Builds the Japanese era tables once per process from `JapaneseCalendar`. Era numbers
            /// start at 1, so index i holds era i + 1.
            /// </summary>
            static SectionFormatter()
            {
                var japaneseCalendar = new JapaneseCalendar();
                // A newly constructed culture is writable, which is why its calendar can be
                // switched to the Japanese one here.
                var ci = new CultureInfo("ja-JP");
                var dateTimeFormatInfo = ci.DateTimeFormat;
                dateTimeFormatInfo.Calendar = japaneseCalendar;
                ERAS_LENGTH = japaneseCalendar.Eras.Length;
                JapaneseKanjiEmperorNames = new char[ERAS_LENGTH][];
                JapaneseKanjiEmperorShortNames = new char[ERAS_LENGTH];
                for (int i = 0; i < ERAS_LENGTH; i++)
                {
                    JapaneseKanjiEmperorNames[i] = dateTimeFormatInfo.GetEraName(i + 1).ToCharArray();
                    JapaneseKanjiEmperorShortNames[i] = dateTimeFormatInfo.GetAbbreviatedEraName(i + 1)[0];
                }

                // Looks up a non-public static method of `JapaneseCalendar` by reflection to get
                // the Latin-letter era names, taking the first letter of each.
                var methodInfo =
                    typeof(JapaneseCalendar).GetMethod("EnglishEraNames",
                        BindingFlags.Static | BindingFlags.NonPublic);

                if (methodInfo != null)
                {
                    try
                    {
                        if (methodInfo.Invoke(japaneseCalendar, null) is string[] englishEraNames)
                        {
                            JapaneseSingleRomanEmperorNames = new char[ERAS_LENGTH];
                            for (int i = 0; i < ERAS_LENGTH; i++)
                            {
                                JapaneseSingleRomanEmperorNames[i] = englishEraNames[i][0];
                            }

                            // Success returns early. A missing method, a non-array result or any
                            // exception falls through to the fixed letters below.
                            return;
                        }
                    }
                    catch
                    {
                    }
                }

                JapaneseSingleRomanEmperorNames = new[] {'M', 'T', 'S', 'H', 'R'};
            }

            public bool IsMatch(double value)
            {
                // The default operators exclude zero: positive means > 0 and negative means < 0.
                // An operator not listed matches every value, which is how a plain third section
                // catches 0.
                switch (_operator)
                {
                    case GroupCompareOperator.DefaultPositive:
                        return value > 0;
                    case GroupCompareOperator.DefaultNegative:
                        return value < 0;
                    case GroupCompareOperator.LessThan:
                        return value < _dValue;
                    case GroupCompareOperator.LessThanOrEquals:
                        return value <= _dValue;
                    case GroupCompareOperator.Equals:
                        return value == _dValue;
                    case GroupCompareOperator.Difference:
                        return value != _dValue;
                    case GroupCompareOperator.GreaterThanOrEquals:
                        return value >= _dValue;
                    case GroupCompareOperator.GreaterThan:
                        return value > _dValue;
                    default:
                        return true;
                }
            }

            public bool HasCustomCondition()
            {
                // Relies on the enum's declaration order, where `LessThan` and every operator
                // after it are explicit bracketed conditions and the default operators come before
                // it.
                return _operator >= GroupCompareOperator.LessThan;
            }

            public bool IsCoverAllPositiveValues()
            {
                // True when every value above zero is accepted: the default positive operator, or
                // `>=`/`>` with a bound of zero or below. `[>-3]` qualifies, `[>5]` does not.
                switch (_operator)
                {
                    case GroupCompareOperator.DefaultPositive:
                        return true;
                    case GroupCompareOperator.GreaterThanOrEquals:
                    case GroupCompareOperator.GreaterThan:
                        return _dValue <= 0;
                    default:
                        return false;
                }
            }

            public bool IsCoverAllNegativeValues()
            {
                // Mirror of the positive check: `[<0]`, `[<=5]` and the default negative operator
                // qualify, `[<-2]` does not.
                switch (_operator)
                {
                    case GroupCompareOperator.DefaultNegative:
                        return true;
                    case GroupCompareOperator.LessThan:
                    case GroupCompareOperator.LessThanOrEquals:
                        return _dValue >= 0;
                    default:
                        return false;
                }
            }

            public bool IsCoverOnlyNegativeValues()
            {
                // True when no value at or above zero can match. `[<0]` and `[=-2]` qualify, but
                // `[<=0]` fails because it admits zero.
                switch (_operator)
                {
                    case GroupCompareOperator.LessThan:
                        return _dValue <= 0;
                    case GroupCompareOperator.LessThanOrEquals:
                    case GroupCompareOperator.Equals:
                        return _dValue < 0;
                    default:
                        return false;
                }
            }
        }
    }
}
