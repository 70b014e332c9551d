/*
 * Formatter holds a spreadsheet number-format code split into up to four section formatters, and
 * answers questions about it: whether it is General, uses DBNum digits, colors negatives, puts
 * parentheses on positives, or has date and time parts. The flags and section array are the shared
 * state behind all these queries. IncreaseDecimal walks the parsed segments against the raw code
 * in _stringFormat and builds a new format code with one more or one fewer decimal place.
 * GetGeneral keeps a per-thread cached "General" formatter. Lazily built static character tables
 * hold CJK and full-width digits and unit characters for DBNum rendering.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

namespace GrapeCity.Spreadsheet
{
    [SuppressMessage("Globalization", "CA1304:指定 CultureInfo。", Justification = "<保留>")]
    [SuppressMessage("Globalization", "CA1310:正確指定 StringComparison，以確保正確的字串作業。", Justification = "<保留>")]
    [SuppressMessage("Design", "CA1031:請勿一般性地攔截例外狀況類型", Justification = "<保留>")]
    [SuppressMessage("Design", "CA1305:如果可行，除非結果固定不變，否則請指定 IFormatProvider", Justification = "<保留>")]
    internal partial class Formatter : IFormatter, IEquatable<Formatter>, IEquatable<IFormatter>
    {
        /// <summary>
        /// Per-thread cache for GetGeneral; because it is thread-static, each thread builds and
        /// keeps its own instance and no locking is needed to read it.
        /// </summary>
        [ThreadStatic]
        private static Formatter _general;

        private const char START_OF_TEXT = '\x0001';

        /// <summary>
        /// Always reports false, so callers never treat this formatter's export as customizable.
        /// </summary>
        bool IFormatter.IsExportCustomizable()
        {
            return false;
        }
        public virtual bool IsGeneral()
        {
            return _isGeneralFormatter;
        }

        /// <summary>
        /// Returns true when at least one active section resolves to a DBNum digit table; a
        /// section's own culture takes precedence over the formatter's culture.
        /// </summary>
        public bool IsFormattedWithDBNum()
        {
            var senctions = _sections;
            for (int i = 0, len = _sectionLength; i != len; i++)
            {
                bool notUsed;
                if (GetDBNumDigits(senctions[i]._cultureInfo ?? _cultureInfo, senctions[i]._dbNum, out notUsed) != null)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True only for the plain built-in General: the general flag must be set and section 0
        /// must carry no type, color, condition operator, positive DBNum or culture override.
        /// </summary>
        internal bool IsBuiltInGeneral()
        {
            if (_isGeneralFormatter)
            {
                ref SectionFormatter section = ref _sections[0];
                return section.Type == 0
                    && section._color == 0
                    && section._operator == 0
                    && section._dbNum <= 0
                    && section._cultureInfo == null;
            }

            return false;
        }

        /// <summary>
        /// Looks only at the first section that covers all negative values and reports whether it
        /// has a color; later sections are not checked once one matches.
        /// </summary>
        public virtual bool IsFormattedColorForNegativeValues()
        {
            var senctions = _sections;
            for (int i = 0, len = _sectionLength; i != len; i++)
            {
                if (senctions[i].IsCoverAllNegativeValues())
                    return senctions[i]._color != 0;
            }
            return false;
        }

        /// <summary>
        /// Finds the first section covering all positive values and reports whether any of its
        /// segments is a '(' literal, either as a constant char or as a one-character literal
        /// string.
        /// </summary>
        public virtual bool IsFormattedWithParenthesesForPositiveValues()
        {
            var senctions = _sections;
            for (int i = 0, len = _sectionLength; i != len; i++)
            {
                if (senctions[i].IsCoverAllPositiveValues())
                {
                    var segs = senctions[i]._segments;
                    // The loop variable i is reused here; this is harmless only because the break
                    // below leaves the outer loop as soon as this scan ends.
                    for (i = 0; i < segs.Length; ++i)
                    {
                        var seg = segs[i];
                        // For ConstantChar segments the character code is stored in Index; for a
                        // LiteralString, Index equals EndIndex only when the literal is one
                        // character long, and that character is then read from the raw format
                        // code.
                        if (seg.Type == Formatter.SegmentType.ConstantChar && (UInt16)seg.Index == '(' || seg.Type == Formatter.SegmentType.LiteralString && seg.EndIndex == seg.Index && _stringFormat[seg.Index] == '(')
                            return true;
                    }
                    break;
                }
            }
            return false;
        }

        public virtual bool ContainsDateTimeFormat()
        {
            return _containsDateOrTimeFormat;
        }

        public virtual bool ContainsDateFormat()
        {
            return _containsDateFormat;
        }

        public bool ContainsTimeFormat()
        {
            return _containsTimeFormat;
        }

        /// <summary>
        /// Returns the same flag as IsGeneral.
        /// </summary>
        public virtual bool IsDateGeneral()
        {
            return _isGeneralFormatter;
        }

        /// <summary>
        /// Returns a new format code with count decimal places added or removed in every numeric
        /// section, or null when there is no number format to change. Edits are first recorded per
        /// section as packed ints in locations and then applied in one pass over _stringFormat, so
        /// the rest of the code, such as literals, colors and conditions, is copied through
        /// unchanged.
        /// </summary>
        internal string IncreaseDecimal(bool increase, int count = 1)
        {
            // General has no digit placeholders to edit, so the predefined Number format is
            // returned instead, with 1 decimal when increasing and 0 when decreasing.
            if (IsGeneral())
                return BuiltInNumberFormats.GetPredefinedNumberFormat(PredefinedNumberFormats.Number, _cultureInfo, increase ? 1 : 0).FormatCode;

            if (!ContainsNumberFormat(-1))
                return null;

            // One packed entry per section. The low 24 bits hold a character index. Bit 29 means
            // insert digits, and bits 29 and 28 together mean insert '.' plus digits. Bit 31 means
            // delete count characters. Bits 31 and 30 together mean delete the decimal point as
            // well.
            int[]? locations = null;
            string stringFormat = _stringFormat;
            var senctions = _sections;
            bool noDecimal = true;
            // Iterates the whole four-entry array rather than _sectionLength; unused sections are
            // skipped by the Type check and by the null-segments break.
            for (int i = 0; i != senctions.Length; i++)
            {
                var section = senctions[i];
                if (section.Type != 0)
                {
                    var segments = section._segments;
                    if (segments == null)
                        break;
                    bool hasDecimal = false;
                    int numberFormatIndex = -1;
                    int length = segments.Length;
                    // Index of the last segment. When the scan reaches it without finding a
                    // decimal point, the digits end there and the new decimals go after
                    // numberFormatIndex.
                    int numberDigitIndex = length - 1;
                    for (int start = 0; start < length; start++)
                    {
                        int index = -1;
                        bool located = false;
                        switch (segments[start].Type)
                        {
                            // Anchor on the decimal point. If the next segment is a run of zeros
                            // it is lengthened or shortened below; otherwise index points at the
                            // last segment.
                            case Formatter.SegmentType.DecimalPoint:
                                hasDecimal = true;
                                noDecimal = false;
                                index = numberDigitIndex;
                                located = true;
                                break;
                            // A percent sign ends the integer digits, so new decimals go right
                            // after the segment before it, e.g. "0%" becomes "0.0%". It is ignored
                            // once any edit has been recorded.
                            case Formatter.SegmentType.Percent:
                                if (locations != null)
                                    continue;
                                index = start - 1;
                                located = true;
                                break;
                            case Formatter.SegmentType.NumberStringFormat:
                            case Formatter.SegmentType.Align:
                                numberFormatIndex = start;
                                break;
                            // For a mantissa without a decimal point, the scan jumps to the end so
                            // the exponent digits are not taken for the fraction, and the
                            // insertion anchors on the last digit run before the exponent: "0E+00"
                            // becomes "0.0E+00".
                            case Formatter.SegmentType.ScientificPositive:
                            case Formatter.SegmentType.ScientificNegative:
                                if (hasDecimal || locations != null)
                                    continue;
                                start = numberDigitIndex;
                                index = numberFormatIndex;
                                located = true;
                                break;
                        }

                        // When no segment type matched, this case only applies at the last
                        // segment, with no decimal point seen, and while this section has no
                        // recorded edit.
                        if (!located)
                        {
                            if (start != numberDigitIndex || hasDecimal || (locations != null && locations[i] != 0))
                                continue;
                            index = numberFormatIndex;
                        }

                        // Moves to the segment after the anchor; the fraction digits must directly
                        // follow a decimal point to be edited in place.
                        start++;
                        if ((start < length) && (segments[start].Type == Formatter.SegmentType.NumberStringFormat))
                        {
                            // Only fractions made entirely of '0' are edited. For "0.##" nothing
                            // is recorded, but the scan still stops for this section.
                            bool onlyZeros = true;
                            for (int index2 = segments[start].Index; index2 <= segments[start].EndIndex; index2++)
                            {
                                if (stringFormat[index2] != '0')
                                {
                                    onlyZeros = false;
                                    break;
                                }
                            }

                            if (onlyZeros)
                            {
                                if (locations == null)
                                    locations = new int[4];

                                if (increase)
                                {
                                    // Increase: insert after the last fraction digit. For "0.00"
                                    // this is index 4 with bit 29, and the apply step repeats the
                                    // '0' at index 3, giving "0.000".
                                    locations[i] = segments[start].EndIndex + 1 | 536870912;
                                }
                                else
                                {
                                    // Decrease: the new end of the kept digits. For "0.00" with
                                    // count 1 it is 3-1+1 = 3, so index 3 is dropped and "0.0"
                                    // remains.
                                    int endIndex = segments[start].EndIndex - count + 1;
                                    // When the cut would remove every fraction digit, as in "0.0"
                                    // (endIndex 2 equals Index 2), the entry instead points at the
                                    // decimal point (index 1) and sets bit 30, so the '.' goes too
                                    // and "0" remains.
                                    locations[i] = endIndex != segments[start].Index ? endIndex | -2147483648 : (segments[start].Index - 1 | -2147483648 | 1073741824);
                                }
                            }
                            break;
                        }

                        // Past the last segment with a usable anchor, only an increase records an
                        // insertion; a decrease leaves a section with no zero-only fraction
                        // untouched.
                        if ((start != length) || (index < 0) || !increase)
                            continue;

                        if (locations == null)
                            locations = new int[4];
                        // With no decimal point yet, bit 28 also adds '.'. For "0", index 0 gives
                        // location 1 plus bits 29 and 28, so the result is "0" + "." + "0" =
                        // "0.0".
                        locations[i] = segments[index].EndIndex + 1 | (hasDecimal ? 536870912 : 805306368);
                    }
                }
            }

            if (locations != null)
            {
                StringBuilder? str = null;
                int startIndex = 0;
                // Applies the edits in section order. This relies on section i's recorded index
                // being before section i+1's, because startIndex only moves forward.
                for (int i = 0; i < 4; i++)
                {
                    int location = locations[i];
                    if (location != 0)
                    {
                        str ??= GrapeCity.StringBuilderCache.Acquire(16);
                        // Character position inside _stringFormat, taken from the low 24 bits.
                        int index = location & 0xFFFFFF;
                        if ((location & 0x20000000) != 0)
                        {
                            if (index != startIndex)
                                str.Append(stringFormat, startIndex, index - startIndex);
                            if ((location & 0x10000000) != 0)
                                str.Append('.');
                            // Repeats the character just before the insertion point count times;
                            // that is the last existing zero, or the last integer digit when '.'
                            // was added.
                            str.Append(stringFormat[index - 1], count);
                            startIndex = index;
                        }
                        else if ((location & 0x40000000) != 0)
                        {
                            // Keeps the text up to the decimal point and skips the point plus
                            // count digits.
                            str.Append(stringFormat, startIndex, index - startIndex);
                            startIndex = index + count + 1;
                        }
                        else
                        {
                            // Keeps the text up to the new end and skips the count removed digits.
                            str.Append(stringFormat, startIndex, index - startIndex);
                            startIndex = index + count;
                        }
                    }
                }
                // Copies any tail after the last edit, such as later sections or a trailing
                // literal.
                if (startIndex < stringFormat.Length)
                    str.Append(stringFormat, startIndex, stringFormat.Length - startIndex);
                
                return GrapeCity.StringBuilderCache.GetStringAndRelease(str);
            }

            // No edit was possible and no section had a decimal point, so an increase falls back
            // to the predefined Number format with 1 decimal. A decrease returns the code
            // unchanged.
            if (increase && noDecimal)
                return BuiltInNumberFormats.GetPredefinedNumberFormat(PredefinedNumberFormats.Number, _cultureInfo, 1).FormatCode;

            return stringFormat;
        }

        public string FormatCode
        {
            get
            {
                return _stringFormat;
            }
        }

        /// <summary>
        /// Number of sections actually in use in _sections; it is at most 4.
        /// </summary>
        public int SectionCount
        {
            get
            {
                return _sectionLength;
            }
        }

        /// <summary>
        /// Raw format code that segment Index and EndIndex values point into.
        /// </summary>
        internal string _stringFormat;

        /// <summary>
        /// Formatter-level culture; it is never null after construction because the constructor
        /// falls back to the current culture.
        /// </summary>
        internal CultureInfo _cultureInfo;

        internal LanguagePackage? _languagePackage;
        /// <summary>
        /// Always four entries, each holding a back-reference to this formatter; only the first
        /// _sectionLength entries are in use.
        /// </summary>
        private Formatter.SectionFormatter[] _sections;
        private int _sectionLength;
        private bool _isGeneralFormatter;
        /// <summary>
        /// Cached flags returned directly by ContainsDateFormat, ContainsTimeFormat and
        /// ContainsDateTimeFormat.
        /// </summary>
        private bool _containsDateFormat;
        private bool _containsTimeFormat;
        private bool _containsDateOrTimeFormat;
        private static char[] _JAPANESE_CHINESE_DBNUM1_DIGITS;
        private static char[] _JAPANESE_DBNUM2_DIGITS;
        private static char[] _FULL_WIDTH_DIGITS;
        private static char[] _CHINESE_DBNUM1_DIGITS;
        private static char[] _CHINESE_DBNUM2_DIGITS;
        private static char[] _TAIWAN_DBNUM2_DIGITS;
        private static char[] _KOREAN_DBNUM1_DIGITS;
        private static char[] _KOREAN_DBNUM2_DIGITS;
        private static char[] _KOREAN_DBNUM4_DIGITS;

        /// <summary>
        /// Fixed English three-letter month abbreviations, independent of any culture.
        /// </summary>
        private static string[]? EnglishMonthNames = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun",
                                                                    "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

        /// <summary>
        /// Preallocates the four section slots so that parsing can fill them without reallocating,
        /// and sets no sections in use. A null culture becomes CultureInfo.CurrentCulture.
        /// </summary>
        public Formatter(CultureInfo? cultureInfo, LanguagePackage? languagePackage = null)
        {
            var sections = new Formatter.SectionFormatter[4];
            for (int i = 0; i < sections.Length; i++)
                sections[i]._formatter = this;
            _sections = sections;
            _sectionLength = 0;
            _cultureInfo = cultureInfo ?? CultureInfo.CurrentCulture;
            _languagePackage = languagePackage;
        }

        /// <summary>
        /// Returns a formatter parsed from "General" for the given culture and language package,
        /// reusing this thread's cached one when both match. Culture and language package are
        /// compared by reference.
        /// </summary>
        internal static Formatter GetGeneral(CultureInfo culture, LanguagePackage languagePackage, WorkbookSet? workbookSet = null)
        {
            var general = _general;
            // Culture prefers a section-level culture, so the cache only hits when the cached
            // instance's effective culture is the very object passed in.
            if (general == null || general.Culture != culture || general._languagePackage != languagePackage)
            {
                lock (culture)
                {
                    general = new Formatter(culture, languagePackage);
                    general.Parse("General");

                    // The new instance replaces the thread cache only when it was built for the
                    // workbook set's own culture and language package objects; other requests get
                    // a fresh, uncached formatter on each call.
                    if (workbookSet != null 
                        && object.ReferenceEquals(culture, workbookSet.Culture) 
                        && object.ReferenceEquals(languagePackage, workbookSet.LanguagePackage))
                        _general = general;
                }
            }

            return general;
        }

        /// <summary>
        /// The effective culture: the first in-use section that sets its own culture wins;
        /// otherwise the formatter's culture is used.
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                var culturesFromSections = _sections;
                for (int i = 0, length = _sectionLength; i != length; i++)
                {
                    var culture = culturesFromSections[i]._cultureInfo;
                    if (culture != null)
                        return culture;
                }

                return _cultureInfo ?? CultureInfo.CurrentCulture;
            }
        }

        /// <summary>
        /// Adds a literal segment spanning literalIndex through index - 1, where index is the
        /// position just past the literal. quotedLiteralString chooses the single-quoted segment
        /// type.
        /// </summary>
        private void FinishLiteralString(List<Segment> segments, int index, int literalIndex, bool quotedLiteralString)
        {
            Segment segment = new Segment();
            SegmentType type;
            if (quotedLiteralString)
            {
                type = Formatter.SegmentType.SingleQuotedLiteralString;
            }
            else
            {
                type = Formatter.SegmentType.LiteralString;
            }
            segment.Type = type;
            segment.Index = literalIndex;
            segment.EndIndex = index - 1;
            segments.Add(segment);
        }

        /// <summary>
        /// Reads the culture's currency symbol and returns false for both the half-width and
        /// full-width yen sign; every other symbol returns true.
        /// </summary>
        internal static bool UseSlashAsEscapeChar(CultureInfo? cultureInfo = null)
        {
            string currencySymbol = cultureInfo.NumberFormat.CurrencySymbol;
            return (currencySymbol != "¥") && (currencySymbol != "￥");
        }

        /// <summary>
        /// True when the culture writes decimals with a comma.
        /// </summary>
        internal static bool UseGroupSeparatorASDecimalPoint(CultureInfo? cultureInfo = null)
        {
            return cultureInfo.NumberFormat.NumberDecimalSeparator == ",";
        }

        /// <summary>
        /// True when the culture groups thousands with a period.
        /// </summary>
        internal static bool UseDecimalSeparatorAsGroupSeparator(CultureInfo? cultureInfo = null)
        {
            return cultureInfo.NumberFormat.NumberGroupSeparator == ".";
        }

        /// <summary>
        /// Parses with the three-argument overload. When a convert mode is given and the stored
        /// code then differs from the input, the converted _stringFormat is parsed again with no
        /// conversion, so the sections match the code actually stored.
        /// </summary>
        public bool Parse(string format, NumberFormatConvertMode mode = NumberFormatConvertMode.None)
        {
            return Parse(format, mode, null) && (mode == 0 || _stringFormat == format || Parse(_stringFormat));
        }

        /// <summary>
        /// byte.MaxValue cast to the operator enum, kept as the named error value.
        /// </summary>
        private const Formatter.GroupCompareOperator OPERATOR_ERROR = (GroupCompareOperator)byte.MaxValue;

        private static char[] _JAPANESE_DBNUM1_UNITS;
        /// <summary>
        /// Each table getter below builds its array on first use and caches it in a static field.
        /// Two threads racing on first use may each build one, but both arrays hold the same
        /// characters.
        /// </summary>
        private static char[] JAPANESE_DBNUM1_UNITS
        {
            get
            {
                char[] array;
                if ((array = _JAPANESE_DBNUM1_UNITS) == null)
                {
                    // Unit characters, smallest first. The DBNum1 and DBNum2 tables keep the same
                    // order so that an index means the same unit in each.
                    char[] units = new char[] { '十', '百', '千', '万', '億', '兆' };
                    _JAPANESE_DBNUM1_UNITS = units;
                    return units;
                }
                return array;
            }
        }

        private static char[] _JAPANESE_DBNUM2_UNITS;
        private static char[] JAPANESE_DBNUM2_UNITS
        {
            get
            {
                char[] array;
                if ((array = _JAPANESE_DBNUM2_UNITS) == null)
                {
                    char[] units = new char[] { '拾', '百', '阡', '萬', '億', '兆' };
                    _JAPANESE_DBNUM2_UNITS = units;
                    return units;
                }
                return array;
            }
        }

        /// <summary>
        /// Digit tables are indexed by digit value 0 through 9.
        /// </summary>
        private static char[] JAPANESE_CHINESE_DBNUM1_DIGITS
        {
            get
            {
                char[] array;
                if ((array = _JAPANESE_CHINESE_DBNUM1_DIGITS) == null)
                {
                    char[] digits = new char[] { '〇', '一', '二', '三', '四', '五', '六', '七', '八', '九' };
                    _JAPANESE_CHINESE_DBNUM1_DIGITS = digits;
                    return digits;
                }
                return array;
            }
        }

        private static char[] JAPANESE_DBNUM2_DIGITS
        {
            get
            {
                char[] array;
                if ((array = _JAPANESE_DBNUM2_DIGITS) == null)
                {
                    char[] digits = new char[] { '〇', '壱', '弐', '参', '四', '伍', '六', '七', '八', '九' };
                    _JAPANESE_DBNUM2_DIGITS = digits;
                    return digits;
                }
                return array;
            }
        }

        private static char[] FULL_WIDTH_DIGITS
        {
            get
            {
                char[] array;
                if ((array = _FULL_WIDTH_DIGITS) == null)
                {
                    char[] digits = new char[] { '０', '１', '２', '３', '４', '５', '６', '７', '８', '９' };
                    _FULL_WIDTH_DIGITS = digits;
                    return digits;
                }
                return array;
            }
        }

        private static char[] _CHINESE_DBNUM1_UNITS;
        private static char[] CHINESE_DBNUM1_UNITS
        {
            get
            {
                char[] array;
                if ((array = _CHINESE_DBNUM1_UNITS) == null)
                {
                    char[] units = new char[] { '十', '百', '千', '万', '亿', '兆' };
                    _CHINESE_DBNUM1_UNITS = units;
                    return units;
                }
                return array;
            }
        }

        private static char[] _CHINESE_DBNUM2_UNITS;
        private static char[] CHINESE_DBNUM2_UNITS
        {
            get
            {
                char[] array;
                if ((array = _CHINESE_DBNUM2_UNITS) == null)
                {
                    char[] units = new char[] { '拾', '佰', '仟', '万', '亿', '兆' };
                    _CHINESE_DBNUM2_UNITS = units;
                    return units;
                }
                return array;
            }
        }

        private static char[] CHINESE_DBNUM1_DIGITS
        {
            get
            {
                char[] array;
                if ((array = _CHINESE_DBNUM1_DIGITS) == null)
                {
                    char[] digits = new char[] { '○', '一', '二', '三', '四', '五', '六', '七', '八', '九' };
                    _CHINESE_DBNUM1_DIGITS = digits;
                    return digits;
                }
                return array;
            }
        }

        private static char[] CHINESE_DBNUM2_DIGITS
        {
            get
            {
                char[] array;
                if ((array = _CHINESE_DBNUM2_DIGITS) == null)
                {
                    char[] digits = new char[] { '零', '壹', '贰', '叁', '肆', '伍', '陆', '柒', '捌', '玖' };
                    _CHINESE_DBNUM2_DIGITS = digits;
                    return digits;
                }
                return array;
            }
        }

        private static char[] TAIWAN_DBNUM2_DIGITS
        {
            get
            {
                char[] array;
                if ((array = _TAIWAN_DBNUM2_DIGITS) == null)
                {
                    char[] digits = new char[] { '零', '壹', '貳', '參', '肆', '伍', '陸', '柒', '捌', '玖' };
                    _TAIWAN_DBNUM2_DIGITS = digits;
                    return digits;
                }
                return array;
            }
        }

        private static char[] KOREAN_DBNUM1_DIGITS
        {
            get
            {
                char[] array;
                if ((array = _KOREAN_DBNUM1_DIGITS) == null)
                {
                    char[] digits = new char[] { '０', '一', '二', '三', '四', '五', '六', '七', '八', '九' };
                    _KOREAN_DBNUM1_DIGITS = digits;
                    return digits;
                }
                return array;
            }
        }

        private static char[] _KOREAN_DBNUM2_UNITS;
        private static char[] KOREAN_DBNUM2_UNITS
        {
            get
            {
                char[] array;
                if ((array = _KOREAN_DBNUM2_UNITS) == null)
                {
                    char[] units = new char[] { '拾', '百', '阡', '萬', '億', '兆' };
                    _KOREAN_DBNUM2_UNITS = units;
                    return units;
                }
                return array;
            }
        }

        private static char[] KOREAN_DBNUM2_DIGITS
        {
            get
            {
                char[] array;
                if ((array = _KOREAN_DBNUM2_DIGITS) == null)
                {
                    char[] digits = new char[] { '零', '壹', '貳', '參', '四', '伍', '六', '七', '八', '九' };
                    _KOREAN_DBNUM2_DIGITS = digits;
                    return digits;
                }
                return array;
            }
        }

        private static char[] _KOREAN_DBNUM4_UNITS;
        private static char[] KOREAN_DBNUM4_UNITS
        {
            get
            {
                char[] array;
                if ((array = _KOREAN_DBNUM4_UNITS) == null)
                {
                    char[] units = new char[] { '십', '백', '천', '만', '억', '조' };
                    _KOREAN_DBNUM4_UNITS = units;
                    return units;
                }
                return array;
            }
        }

        private static char[] KOREAN_DBNUM4_DIGITS
        {
            get
            {
                char[] array;
                if ((array = _KOREAN_DBNUM4_DIGITS) == null)
                {
                    char[] digits = new char[] { '영', '일', '이', '삼', '사', '오', '육', '칠', '팔', '구' };
                    _KOREAN_DBNUM4_DIGITS = digits;
                    return digits;
                }
                return array;
            }
        }
        
        internal const char REPEAT_SIGNATURE = '\x0007';
        private const char SPACE_SIGNATURE = '\u0006';
        private const char END_OF_TEXT = '\x0001';

        private static char[] _dotSymbol;
        /// <summary>
        /// Backslash and period pair, built on first use and cached like the tables above.
        /// </summary>
        private static char[] DotSymbol
        {
            get 
            {
                if (_dotSymbol == null)
                {
                    _dotSymbol = new char[] { '\\', '.' };
                }
                return _dotSymbol;
            }
        }
    }
}
