/*
 * Supplies three IFormatTokenBuilder implementations, for Chinese, English and Japanese date
 * formats. Each one turns builder calls into new DateFormatPart objects that are constructed with
 * the builder itself. The Chinese and Japanese builders also render integers and decimal digit
 * slices as native numerals: FormatInteger or FormatValue picks a digit table and a unit table by
 * type 1, 2 or 3, DigitRun.SplitRuns breaks the value into a digit list and a list of runs, and
 * the class's own WriteDigits walks the runs and passes each character to the DigitWriter2.
 * Several Add methods read HasDecimal when they create a part, choosing between generic and
 * locale-specific month and weekday parts, so the flag has to be set before those calls. The
 * English builder has no numeral tables and throws NotSupportedException from both formatting
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Builds date format parts for Chinese output and renders integers as Chinese numerals. Type 1
    /// selects the plain digit and unit tables, type 2 the capital ones, and type 3 full-width
    /// digits with the plain units.
    /// </summary>
    internal class ChineseDateFormat : IFormatTokenBuilder
    {
        /// <summary>
        /// Text for the morning half of a twelve-hour clock; NegativeText below holds the afternoon
        /// marker.
        /// </summary>
        public string PositiveText => "上午";

        public string NegativeText => "下午";

        /// <summary>
        /// Indexed directly by month number 1 to 12. Slot 0 is null, so no month maps there, and a
        /// lookup with 0 yields null rather than throwing.
        /// </summary>
        static readonly string[] monthNames = new string[] { null, "一", "二", "三", "四", "五", "六", "七", "八", "九", "十", "十一", "十二" };
        /// <summary>
        /// Indexed by digit value: entry 0 is the zero glyph written for zero runs and entry n is
        /// the glyph for n. WriteDigits indexes this with digits[i], so each digit table must keep
        /// exactly ten entries.
        /// </summary>
        static readonly char[] digitChars = "○一二三四五六七八九".ToCharArray();
        static readonly char[] capitalDigitChars = "零壹贰叁肆伍陆柒捌玖".ToCharArray();
        static readonly char[] wideDigitChars = "０１２３４５６７８９".ToCharArray();
        /// <summary>
        /// Indexed by unit position. Entries 0 to 3 go with digit positions 1 to 4 (tens through
        /// ten-thousands). Entries 0 to 2 are reused for the tens, hundreds and thousands inside
        /// each higher group. Entry 3 marks the group starting at position 4 and entry 4 the group
        /// starting at position 8.
        /// </summary>
        static readonly char[] unitChars = "十百千万亿".ToCharArray();
        /// <summary>
        /// Same layout as unitChars; used only for type 2.
        /// </summary>
        static readonly char[] capitalUnitChars = "拾佰仟万亿".ToCharArray();

        /// <summary>
        /// Backs HasDecimal and is only touched through Volatile reads and writes.
        /// </summary>
        private bool hasDecimal;

        /// <summary>
        /// Exposes the shared static array itself, so a caller that writes into it changes the
        /// month names for every instance.
        /// </summary>
        internal string[] MonthNames => monthNames;

        /// <summary>
        /// Maps a numeral type to its digit table. A new invoker is built on each get, but the
        /// arrays it returns are the shared static ones. Ids other than 1, 2 and 3 throw
        /// ArgumentOutOfRangeException when the lambda runs.
        /// </summary>
        public FuncInvoker<int, char[]> DateTokens
        {
            get
            {
                return new FuncInvoker<int, char[]>(id =>
                {
                    switch (id)
                    {
                        case 1:
                            return digitChars;
                        case 2:
                            return capitalDigitChars;
                        case 3:
                            return wideDigitChars;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                });
            }
        }

        /// <summary>
        /// Maps a numeral type to its unit table. Types 1 and 3 share the plain units, so
        /// full-width output differs from type 1 only in its digit glyphs.
        /// </summary>
        public FuncInvoker<int, char[]> TimeTokens
        {
            get
            {
                return new FuncInvoker<int, char[]>(id =>
                {
                    switch (id)
                    {
                        case 1:
                        case 3:
                            return unitChars;
                        case 2:
                            return capitalUnitChars;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                });

            }
        }

        /// <summary>
        /// Despite its name, this decides whether the digit character at digitIndex is written
        /// after its unit. It is false only when type is not 2, digitIndex is the highest position
        /// (Count equals digitIndex + 1) and that digit is 1. Example: a type 1 value with digits
        /// {5, 1} gives false at index 1, so only the tens unit stands for the leading one, while
        /// type 2 writes both.
        /// </summary>
        internal static bool ShouldEmitUnit(int type, IReadOnlyList<int> digits, int digitIndex)
        {
            return
                type == 2 ||
                digits.Count != digitIndex + 1 ||
                digits[digitIndex] != 1;
        }

        /// <summary>
        /// Looks up both tables, splits num into a digit list and runs with DigitRun.SplitRuns,
        /// then writes them. Returns the number of digits SplitRuns produced, whichever write path
        /// was taken.
        /// </summary>
        public int FormatInteger(long num, int type, DigitWriter2 writer, bool showAngleBrackets)
        {
            var digitMapping = DateTokens[type];
            var digitUnitMapping = TimeTokens[type];
            IReadOnlyList<int> digits;

            if (type >= 1 && type <= 3)
            {
                var units = DigitRun.SplitRuns(num, out digits);
                // For type 3 without angle brackets, the whole value (cast to int) and only the
                // digit table go to writer.o, so no unit table is passed. Every other accepted
                // case goes through WriteDigits with the runs computed above.
                if (type == 3 && !showAngleBrackets)
                    writer.o((int)num, digitMapping);
                else
                    WriteDigits(type, writer, digitMapping, digitUnitMapping, digits, units);
            }
            else
                throw new NotImplementedException();

            // digits is assigned by SplitRuns in the only branch that does not throw, so it is
            // definitely assigned here.
            return digits.Count;
        }

        /// <summary>
        /// Walks the runs from SplitRuns in order and passes characters to writer.h. A Zero run
        /// contributes one zero glyph, a Nop run nothing, and any other kind throws. A NonZero run
        /// is expanded digit by digit, with index i taken as the power of ten that selects the unit
        /// character going with that digit.
        /// </summary>
        static void WriteDigits(int type, DigitWriter2 writer, char[] digitMapping, char[] digitUnitMapping,
            IReadOnlyList<int> digits, IReadOnlyList<DigitRun> units)
        {
            foreach (var unit in units)
            {
                switch (unit.Kind)
                {
                    case ValueClassification.Zero:
                        // Only one zero glyph per Zero run, whatever its length, because the run's
                        // Start and End are not read in this case.
                        writer.h(digitMapping[0]);
                        break;
                    case ValueClassification.NonZero:
                        for (int i = unit.Start; i <= unit.End; i++)
                        {
                            switch (i)
                            {
                                // Ones position: the digit alone, with no unit.
                                case 0:
                                    writer.h(digitMapping[digits[i]]);
                                    break;
                                // Tens: the unit is always written, but the digit only when
                                // ShouldEmitUnit allows. That drops a leading one for types 1 and
                                // 3.
                                case 1:
                                {
                                    writer.h(digitUnitMapping[i - 1]);
                                    if (ShouldEmitUnit(type, digits, i))
                                        writer.h(digitMapping[digits[i]]);
                                    break;
                                }
                                // Hundreds, thousands and ten-thousands write unit entries 1 to 3
                                // plus the digit, with no leading-one check.
                                case 2:
                                case 3:
                                case 4:
                                    writer.h(digitUnitMapping[i - 1]);
                                    writer.h(digitMapping[digits[i]]);
                                    break;
                                // Tens of ten-thousands. Position 4 writes unit entry 3 itself, so
                                // when digits[4] is zero that group marker is written here
                                // instead. Then the tens unit follows, and the digit obeys the
                                // same leading-one rule as position 1.
                                case 5:
                                    if (digits[4] == 0)
                                        writer.h(digitUnitMapping[3]);
                                    writer.h(digitUnitMapping[i - 5]);
                                    if (ShouldEmitUnit(type, digits, i))
                                        writer.h(digitMapping[digits[i]]);
                                    break;
                                // Hundreds and thousands inside the ten-thousand group reuse unit
                                // entries 1 and 2. The entry 3 group marker is added only when
                                // RangeChecker.IsNumericString(digits, i, 4) holds.
                                case 6:
                                case 7:
                                    if (RangeChecker.IsNumericString(digits, i, 4))
                                        writer.h(digitUnitMapping[3]);
                                    writer.h(digitUnitMapping[i - 5]);
                                    writer.h(digitMapping[digits[i]]);
                                    break;
                                // Position 8 always carries unit entry 4 before its digit.
                                case 8:
                                    writer.h(digitUnitMapping[4]);
                                    writer.h(digitMapping[digits[i]]);
                                    break;
                                // Mirrors position 5 one group higher. When digits[8] is zero, the
                                // entry 4 marker that position 8 would have written is emitted
                                // here. Then comes the tens unit, and the digit follows the
                                // leading-one rule.
                                case 9:
                                {
                                    if (digits[8] == 0)
                                        writer.h(digitUnitMapping[4]);
                                    writer.h(digitUnitMapping[i - 9]);
                                    if (ShouldEmitUnit(type, digits, i))
                                        writer.h(digitMapping[digits[i]]);
                                    break;
                                }
                                // Positions 10 to 12 use unit entries 1 to 3 and add the entry 4
                                // marker when RangeChecker.IsNumericString(digits, i, 8) holds.
                                case 10:
                                case 11:
                                case 12:
                                    if (RangeChecker.IsNumericString(digits, i, 8))
                                        writer.h(digitUnitMapping[4]);
                                    writer.h(digitUnitMapping[i - 9]);
                                    writer.h(digitMapping[digits[i]]);
                                    break;
                            }
                        }
                        break;
                    // Any run kind other than Zero, NonZero or Nop is rejected here, while Nop
                    // runs below write nothing.
                    default:
                        throw new InvalidOperationException();
                    case ValueClassification.Nop:
                        break;
                }
            }
        }

        /// <summary>
        /// Same table lookup and WriteDigits pass as FormatInteger, but it splits a decimal digit
        /// slice and never takes the writer.o path, even for type 3. It returns no digit count.
        /// </summary>
        public void FormatValue(DecimalNumber.DigitSlice x, int type, DigitWriter2 writer)
        {
            var digitMapping = DateTokens[type];
            var digitUnitMapping = TimeTokens[type];

            if (type >= 1 && type <= 3)
            {
                var units = DigitRun.SplitRuns(x, out var digits);
                WriteDigits(type, writer, digitMapping, digitUnitMapping, digits, units);
            }
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Fixed to true here and in the Japanese builder; the English builder returns false.
        /// </summary>
        public bool IsFraction => true;

        /// <summary>
        /// Each Add method returns a new part constructed with this builder. The part type is fixed
        /// per method, except where HasDecimal chooses between two.
        /// </summary>
        public DateFormatPart AddDigitPlaceholder()
        {
            return new GenerationShortFormat(this);
        }
        public DateFormatPart AddDecimalPoint()
        {
            return new GenerationMediumFormat(this);
        }
        public DateFormatPart AddThousandsSeparator()
        {
            return new GenerationLongFormat(this);
        }
        public DateFormatPart AddLiteralText(int count, string culture)
        {
            return new ShortYearOfEraFormat(count, this);
        }
        public DateFormatPart AddLocalizedText(int count, string culture)
        {
            return new LongYearOfEraFormat(count, this);
        }
        public DateFormatPart AddYearToken(int count)
        {
            return new YearShortPart(count, this);
        }
        public DateFormatPart AddMonthToken(int count)
        {
            return new YearLongPart(count, this);
        }
        public DateFormatPart AddDayToken(int count)
        {
            return new MonthNumberShortPart(count, this);
        }
        public DateFormatPart AddHourToken(int count)
        {
            return new MonthNumberLongPart(count, this);
        }
        /// <summary>
        /// HasDecimal is read at the moment the part is created: true gives ShortMonthNameFormat,
        /// false the Chinese-specific part. The flag must therefore be set before this call to
        /// affect the part returned.
        /// </summary>
        public DateFormatPart AddMinuteToken()
        {
            if (HasDecimal)
                return new ShortMonthNameFormat(this);
            return new ChineseShortMonthFormat(this);
        }
        public DateFormatPart AddSecondToken()
        {
            if (HasDecimal)
                return new LongMonthNameFormat(this);
            return new ChineseLongMonthFormat(this);
        }
        public DateFormatPart AddAmPmToken()
        {
            if (HasDecimal)
                return new MonthInitialFormat(this);
            return new ChineseMonthInitialFormat(this);
        }
        public DateFormatPart AddColorToken(int count)
        {
            return new DayNumberShortFormat(count, this);
        }
        public DateFormatPart AddConditionToken(int count)
        {
            return new DayNumberLongFormat(count, this);
        }
        /// <summary>
        /// Same HasDecimal choice as the month methods, here between the generic and the Chinese
        /// short weekday part.
        /// </summary>
        public DateFormatPart AddOpenBracket()
        {
            if (HasDecimal)
                return new ShortDayOfWeekFormat(this);
            return new ChineseShortDayOfWeekFormat(this);
        }
        public DateFormatPart AddCloseBracket()
        {
            if (HasDecimal)
                return new LongDayOfWeekFormat(this);
            return new ChineseLongDayOfWeekFormat(this);
        }
        /// <summary>
        /// Unlike AddOpenBracket, this ignores HasDecimal and always returns the Chinese short
        /// weekday part.
        /// </summary>
        public DateFormatPart AddSectionSeparator()
        {
            return new ChineseShortDayOfWeekFormat(this);
        }
        /// <summary>
        /// Unlike AddCloseBracket, this always returns the Chinese long weekday part whatever
        /// HasDecimal holds.
        /// </summary>
        public DateFormatPart AddEscapeToken()
        {
            return new ChineseLongDayOfWeekFormat(this);
        }
        public DateFormatPart AddScientificToken(bool isTwelveHour, int count)
        {
            return new ShortHourFormat(isTwelveHour, count, this);
        }
        public DateFormatPart AddFractionToken(bool isTwelveHour, int count)
        {
            return new LongHourFormat(isTwelveHour, count, this);
        }
        public DateFormatPart AddPercentToken(int count)
        {
            return new ShortMinuteFormat(count, this);
        }
        public DateFormatPart AddCurrencyToken(int count)
        {
            return new LongMinuteFormat(count, this);
        }
        public DateFormatPart AddDbNumberToken(int count)
        {
            return new ShortSecondFormat(count, this);
        }
        public DateFormatPart AddRepeatToken(int count)
        {
            return new LongSecondFormat(count, this);
        }
        public DateFormatPart AddDateToken(bool isElapsed, bool isTwelveHour, int count)
        {
            return new ShortTotalHoursFormat(isElapsed, isTwelveHour, count, this);
        }
        public DateFormatPart AddDateRangeToken(bool isElapsed, bool isTwelveHour, int count, int count2)
        {
            return new LongTotalHoursFormat(isElapsed, isTwelveHour, count, count2, this);
        }
        public DateFormatPart AddTimeToken(bool isElapsed, int count)
        {
            return new ShortTotalMinutesFormat(isElapsed, count, this);
        }
        public DateFormatPart AddElapsedTimeToken(bool isElapsed, int count, int count2)
        {
            return new LongTotalMinutesFormat(isElapsed, count, count2, this);
        }
        public DateFormatPart AddWeekdayToken(bool isElapsed, int count)
        {
            return new ShortTotalSecondsFormat(isElapsed, count, this);
        }
        public DateFormatPart AddNamedDateToken(bool isElapsed, int count, int count2)
        {
            return new LongTotalSecondsFormat(isElapsed, count, count2, this);
        }
        /// <summary>
        /// The cast changes only the static type of the argument, not the object passed.
        /// </summary>
        public DateFormatPart AddStringToken(string s)
        {
            return new AmPmPart(s, (IFormatTokenBuilder)this);
        }
        public DateFormatPart AddNumberRangeToken(int count, int count2)
        {
            return new FractionalSecondsPart(count, count2, this);
        }
        public DateFormatPart AddGlobalizationToken(string s)
        {
            return new LiteralPart(s, this);
        }
        public DateFormatPart AddLocaleToken(string s)
        {
            return new LiteralFormat(s, this);
        }

        /// <summary>
        /// Volatile read and write make a value set on one thread visible to a later Add call on
        /// another. Changing the flag afterwards does not change which part type an earlier Add
        /// call returned.
        /// </summary>
        public bool HasDecimal
        {
            get { return Volatile.Read(ref hasDecimal); }
            set { Volatile.Write(ref hasDecimal, value); }
        }
    }

    /// <summary>
    /// Builder whose Add methods always return the generic part types. It has no numeral tables, so
    /// numeral formatting is unsupported.
    /// </summary>
    internal class EnglishDateFormat : IFormatTokenBuilder
    {
        private bool hasDecimal;

        public string PositiveText => "AM";
        public string NegativeText => "PM";

        public bool IsFraction => false;

        /// <summary>
        /// Every id yields null, so callers get no table rather than an exception; the same holds
        /// for TimeTokens.
        /// </summary>
        public FuncInvoker<int, char[]> DateTokens => new FuncInvoker<int, char[]>(id => null);

        public FuncInvoker<int, char[]> TimeTokens => new FuncInvoker<int, char[]>(id => null);

        /// <summary>
        /// Always throws NotSupportedException, so numeral types must not be routed to this
        /// builder; FormatValue below does the same.
        /// </summary>
        public int FormatInteger(long num, int type, DigitWriter2 writer, bool showAngleBrackets)
        {
            throw new NotSupportedException();
        }

        public void FormatValue(DecimalNumber.DigitSlice x, int type, DigitWriter2 writer)
        {
            throw new NotSupportedException();
        }

        public DateFormatPart AddDigitPlaceholder()
        {
            return new GenerationShortFormat(this);
        }
        public DateFormatPart AddDecimalPoint()
        {
            return new GenerationMediumFormat(this);
        }
        public DateFormatPart AddThousandsSeparator()
        {
            return new GenerationLongFormat(this);
        }
        public DateFormatPart AddLiteralText(int count, string culture)
        {
            return new ShortYearOfEraFormat(count, this);
        }
        public DateFormatPart AddLocalizedText(int count, string culture)
        {
            return new LongYearOfEraFormat(count, this);
        }
        public DateFormatPart AddYearToken(int count)
        {
            return new YearShortPart(count, this);
        }
        public DateFormatPart AddMonthToken(int count)
        {
            return new YearLongPart(count, this);
        }
        public DateFormatPart AddDayToken(int count)
        {
            return new MonthNumberShortPart(count, this);
        }
        public DateFormatPart AddHourToken(int count)
        {
            return new MonthNumberLongPart(count, this);
        }
        /// <summary>
        /// Always the generic month part; no Add method in this class consults HasDecimal.
        /// </summary>
        public DateFormatPart AddMinuteToken()
        {
            return new ShortMonthNameFormat(this);
        }
        public DateFormatPart AddSecondToken()
        {
            return new LongMonthNameFormat(this);
        }
        public DateFormatPart AddAmPmToken()
        {
            return new MonthInitialFormat(this);
        }
        public DateFormatPart AddColorToken(int count)
        {
            return new DayNumberShortFormat(count, this);
        }
        public DateFormatPart AddConditionToken(int count)
        {
            return new DayNumberLongFormat(count, this);
        }
        public DateFormatPart AddOpenBracket()
        {
            return new ShortDayOfWeekFormat(this);
        }
        public DateFormatPart AddCloseBracket()
        {
            return new LongDayOfWeekFormat(this);
        }
        /// <summary>
        /// Returns the same part type as AddOpenBracket; AddEscapeToken likewise matches
        /// AddCloseBracket.
        /// </summary>
        public DateFormatPart AddSectionSeparator()
        {
            return new ShortDayOfWeekFormat(this);
        }
        public DateFormatPart AddEscapeToken()
        {
            return new LongDayOfWeekFormat(this);
        }
        public DateFormatPart AddScientificToken(bool isTwelveHour, int count)
        {
            return new ShortHourFormat(isTwelveHour, count, this);
        }
        public DateFormatPart AddFractionToken(bool isTwelveHour, int count)
        {
            return new LongHourFormat(isTwelveHour, count, this);
        }
        public DateFormatPart AddPercentToken(int count)
        {
            return new ShortMinuteFormat(count, this);
        }
        public DateFormatPart AddCurrencyToken(int count)
        {
            return new LongMinuteFormat(count, this);
        }
        public DateFormatPart AddDbNumberToken(int count)
        {
            return new ShortSecondFormat(count, this);
        }
        public DateFormatPart AddRepeatToken(int count)
        {
            return new LongSecondFormat(count, this);
        }
        public DateFormatPart AddDateToken(bool isElapsed, bool isTwelveHour, int count)
        {
            return new ShortTotalHoursFormat(isElapsed, isTwelveHour, count, this);
        }
        public DateFormatPart AddDateRangeToken(bool isElapsed, bool isTwelveHour, int count, int count2)
        {
            return new LongTotalHoursFormat(isElapsed, isTwelveHour, count, count2, this);
        }
        public DateFormatPart AddTimeToken(bool isElapsed, int count)
        {
            return new ShortTotalMinutesFormat(isElapsed, count, this);
        }
        public DateFormatPart AddElapsedTimeToken(bool isElapsed, int count, int count2)
        {
            return new LongTotalMinutesFormat(isElapsed, count, count2, this);
        }
        public DateFormatPart AddWeekdayToken(bool isElapsed, int count)
        {
            return new ShortTotalSecondsFormat(isElapsed, count, this);
        }
        public DateFormatPart AddNamedDateToken(bool isElapsed, int count, int count2)
        {
            return new LongTotalSecondsFormat(isElapsed, count, count2, this);
        }
        public DateFormatPart AddStringToken(string s)
        {
            return new AmPmPart(s, (IFormatTokenBuilder)this);
        }
        public DateFormatPart AddNumberRangeToken(int count, int count2)
        {
            return new FractionalSecondsPart(count, count2, this);
        }
        public DateFormatPart AddGlobalizationToken(string s)
        {
            return new LiteralPart(s, this);
        }
        public DateFormatPart AddLocaleToken(string s)
        {
            return new LiteralFormat(s, this);
        }

        public bool HasDecimal
        {
            get { return Volatile.Read(ref hasDecimal); }
            set { Volatile.Write(ref hasDecimal, value); }
        }
    }

    /// <summary>
    /// 日本語年の形式で日本の暦に基づいて日付を表示するフォーマットです。
    /// </summary>
    internal class JapaneseDateFormat : IFormatTokenBuilder
    {
        /// <summary>
        /// Digit tables indexed by digit value, with the same layout as the Chinese ones. In
        /// capitalDigitChars, entries 0, 4, 6, 7, 8 and 9 match digitChars, so type 2 changes only
        /// the other glyphs.
        /// </summary>
        static readonly char[] digitChars = "〇一二三四五六七八九".ToCharArray();
        static readonly char[] capitalDigitChars = "〇壱弐参四伍六七八九".ToCharArray();
        static readonly char[] wideDigitChars = "０１２３４５６７８９".ToCharArray();
        /// <summary>
        /// Unit tables follow the Chinese position layout: entries 0 to 3 for tens through
        /// ten-thousands, and entry 4 for digit position 8.
        /// </summary>
        static readonly char[] unitChars = "十百千万億".ToCharArray();
        static readonly char[] capitalUnitChars = "拾百阡萬億".ToCharArray();

        /// <summary>
        /// Backs HasDecimal, accessed only through Volatile.
        /// </summary>
        private bool hasDecimal;

        /// <summary>
        /// Same id-to-table mapping as the Chinese builder: ids 1 to 3 only, and the shared static
        /// arrays are returned directly.
        /// </summary>
        public FuncInvoker<int, char[]> DateTokens
        {
            get
            {
                return new FuncInvoker<int, char[]>(id =>
                {
                    switch (id)
                    {
                        case 1:
                            return digitChars;
                        case 2:
                            return capitalDigitChars;
                        case 3:
                            return wideDigitChars;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                });
            }
        }

        public FuncInvoker<int, char[]> TimeTokens
        {
            get
            {
                return new FuncInvoker<int, char[]>(id =>
                {
                    switch (id)
                    {
                        case 1:
                        case 3:
                            return unitChars;
                        case 2:
                            return capitalUnitChars;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                });
            }
        }

        /// <summary>
        /// Same flow as the Chinese FormatInteger, but with this class's tables and its own
        /// WriteDigits and ShouldEmitUnit, which handle zeros and leading ones differently.
        /// </summary>
        public int FormatInteger(long num, int type, DigitWriter2 writer, bool showAngleBrackets)
        {
            var digitMapping = DateTokens[type];
            var digitUnitMapping = TimeTokens[type];
            IReadOnlyList<int> digits;

            if (type >= 1 && type <= 3)
            {
                var units = DigitRun.SplitRuns(num, out digits);
                if (type == 3 && !showAngleBrackets)
                    writer.o((int)num, digitMapping);
                else
                    WriteDigits(type, writer, digitMapping, digitUnitMapping, digits, units);
            }
            else
                throw new NotImplementedException();

            return digits.Count;
        }

        /// <summary>
        /// Differs from the Chinese walk in three ways. Zero glyphs are written only when the whole
        /// digit list has one entry. The leading-one rule applies at every position except 0 and 8.
        /// Group markers for positions 5 to 7 and 9 to 12 depend only on
        /// RangeChecker.IsNumericString, not on digits[4] or digits[8].
        /// </summary>
        static void WriteDigits(int type, DigitWriter2 writer, char[] digitMapping, char[] digitUnitMapping,
            IReadOnlyList<int> digits, IReadOnlyList<DigitRun> units)
        {
            foreach (var unit in units)
            {
                switch (unit.Kind)
                {
                    case ValueClassification.Zero:
                        // When digits holds a single entry, the zero glyph is written. Zero runs
                        // inside a longer number write nothing.
                        if (digits.Count == 1)
                            writer.h(digitMapping[0]);
                        break;
                    case ValueClassification.NonZero:
                        for (int i = unit.Start; i <= unit.End; i++)
                        {
                            switch (i)
                            {
                                case 0:
                                    writer.h(digitMapping[digits[i]]);
                                    break;
                                // Positions 1 to 4 write unit entries 0 to 3, then the digit
                                // unless ShouldEmitUnit drops a one. Position 4 keeps its one
                                // because 4 % 4 is 0.
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                    writer.h(digitUnitMapping[i - 1]);
                                    if (ShouldEmitUnit(type, digits, i))
                                        writer.h(digitMapping[digits[i]]);
                                    break;
                                // Positions 5 to 7 reuse unit entries 0 to 2, preceded by the
                                // entry 3 marker when RangeChecker.IsNumericString(digits, i, 4)
                                // holds. A one here is dropped for types 1 and 3.
                                case 5:
                                case 6:
                                case 7:
                                    if (RangeChecker.IsNumericString(digits, i, 4))
                                        writer.h(digitUnitMapping[3]);
                                    writer.h(digitUnitMapping[i - 5]);
                                    if (ShouldEmitUnit(type, digits, i))
                                        writer.h(digitMapping[digits[i]]);
                                    break;
                                // Position 8 always writes unit entry 4 and its digit, so a one
                                // there is kept for every type.
                                case 8:
                                    writer.h(digitUnitMapping[4]);
                                    writer.h(digitMapping[digits[i]]);
                                    break;
                                // Positions 9 to 12 use unit entries 0 to 3, with the entry 4
                                // marker gated by RangeChecker.IsNumericString(digits, i, 8). At
                                // 12 a one is kept since 12 % 4 is 0.
                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                    if (RangeChecker.IsNumericString(digits, i, 8))
                                        writer.h(digitUnitMapping[4]);
                                    writer.h(digitUnitMapping[i - 9]);
                                    if (ShouldEmitUnit(type, digits, i))
                                        writer.h(digitMapping[digits[i]]);
                                    break;
                            }
                        }
                        break;
                    default:
                        throw new InvalidOperationException();
                    case ValueClassification.Nop:
                        break;
                }
            }
        }

        /// <summary>
        /// Decides whether the digit is written, like the Chinese version, but a one is dropped at
        /// any position not divisible by four, not only at the highest one. Example: type 1 with
        /// digit 1 at index 2 gives false (2 % 4 is 2), at index 4 gives true, and type 2 always
        /// gives true.
        /// </summary>
        internal static bool ShouldEmitUnit(int type, IReadOnlyList<int> digits, int digitIndex)
        {
            if (digits[digitIndex] != 1)
                return true;
            if (type == 2)
                return true;
            return digitIndex % 4 == 0;
        }

        /// <summary>
        /// As FormatInteger, minus the type 3 writer.o path and the returned digit count.
        /// </summary>
        public void FormatValue(DecimalNumber.DigitSlice x, int type, DigitWriter2 writer)
        {
            var digitMapping = DateTokens[type];
            var digitUnitMapping = TimeTokens[type];

            if (type >= 1 && type <= 3)
            {
                var units = DigitRun.SplitRuns(x, out var digits);
                WriteDigits(type, writer, digitMapping, digitUnitMapping, digits, units);
            }
            else
                throw new NotImplementedException();
        }

        public bool IsFraction => true;

        /// <summary>
        /// 午前
        /// </summary>
        public string PositiveText => "午前";

        /// <summary>
        /// 午後
        /// </summary>
        public string NegativeText => "午後";

        /// <summary>
        /// The first three Add methods return era parts here, where the Chinese and English
        /// builders return other part types.
        /// </summary>
        public DateFormatPart AddDigitPlaceholder()
        {
            return new EraLetterPart(this);
        }
        public DateFormatPart AddDecimalPoint()
        {
            return new EraKanjiPart(this);
        }
        public DateFormatPart AddThousandsSeparator()
        {
            return new EraFullNamePart(this);
        }

        /// <summary>
        /// True only for the two gannen culture tags, compared ordinally and ignoring case. A null
        /// or any other culture gives false, since string.Equals with one null argument returns
        /// false.
        /// </summary>
        private static bool IsGannen(string culture)
        {
            var comparison = StringComparison.OrdinalIgnoreCase;
            return string.Equals(culture, "[$-ja-JP-x-gannen]", comparison)
                || string.Equals(culture, "[$-411-x-gannen]", comparison);
        }

        /// <summary>
        /// The gannen flag is worked out from culture and handed to the part, whereas the Chinese
        /// and English builders ignore culture.
        /// </summary>
        public DateFormatPart AddLiteralText(int count, string culture)
        {
            return new YearOfEraShortPart(count, this, IsGannen(culture));
        }
        public DateFormatPart AddLocalizedText(int count, string culture)
        {
            return new YearOfEraLongPart(count, this, IsGannen(culture));
        }
        public DateFormatPart AddYearToken(int count)
        {
            return new YearShortPart(count, this);
        }
        public DateFormatPart AddMonthToken(int count)
        {
            return new YearLongPart(count, this);
        }
        public DateFormatPart AddDayToken(int count)
        {
            return new MonthNumberShortPart(count, this);
        }
        public DateFormatPart AddHourToken(int count)
        {
            return new MonthNumberLongPart(count, this);
        }
        /// <summary>
        /// HasDecimal is read when the part is created: true gives the generic month part, false
        /// the Japanese one, so the flag must be set before this call.
        /// </summary>
        public DateFormatPart AddMinuteToken()
        {
            if (HasDecimal)
                return new ShortMonthNameFormat(this);
            return new JapaneseShortMonthFormat(this);
        }
        public DateFormatPart AddSecondToken()
        {
            if (HasDecimal)
                return new LongMonthNameFormat(this);
            return new JapaneseLongMonthFormat(this);
        }
        public DateFormatPart AddAmPmToken()
        {
            if (HasDecimal)
                return new MonthInitialFormat(this);
            return new JapaneseMonthInitialFormat(this);
        }
        public DateFormatPart AddColorToken(int count)
        {
            return new DayNumberShortFormat(count, this);
        }
        public DateFormatPart AddConditionToken(int count)
        {
            return new DayNumberLongFormat(count, this);
        }
        public DateFormatPart AddOpenBracket()
        {
            if (HasDecimal)
                return new ShortDayOfWeekFormat(this);
            return new JapaneseShortDayOfWeekFormat(this);
        }
        public DateFormatPart AddCloseBracket()
        {
            if (HasDecimal)
                return new LongDayOfWeekFormat(this);
            return new JapaneseLongDayOfWeekFormat(this);
        }
        /// <summary>
        /// Ignores HasDecimal and always returns the Japanese short weekday part; AddEscapeToken
        /// does the same for the long one.
        /// </summary>
        public DateFormatPart AddSectionSeparator()
        {
            return new JapaneseShortDayOfWeekFormat(this);
        }
        public DateFormatPart AddEscapeToken()
        {
            return new JapaneseLongDayOfWeekFormat(this);
        }
        public DateFormatPart AddScientificToken(bool isTwelveHour, int count)
        {
            return new ShortHourFormat(isTwelveHour, count, this);
        }
        public DateFormatPart AddFractionToken(bool isTwelveHour, int count)
        {
            return new LongHourFormat(isTwelveHour, count, this);
        }
        public DateFormatPart AddPercentToken(int count)
        {
            return new ShortMinuteFormat(count, this);
        }
        public DateFormatPart AddCurrencyToken(int count)
        {
            return new LongMinuteFormat(count, this);
        }
        public DateFormatPart AddDbNumberToken(int count)
        {
            return new ShortSecondFormat(count, this);
        }
        public DateFormatPart AddRepeatToken(int count)
        {
            return new LongSecondFormat(count, this);
        }
        public DateFormatPart AddDateToken(bool isElapsed, bool isTwelveHour, int count)
        {
            return new ShortTotalHoursFormat(isElapsed, isTwelveHour, count, this);
        }
        public DateFormatPart AddDateRangeToken(bool isElapsed, bool isTwelveHour, int count, int count2)
        {
            return new LongTotalHoursFormat(isElapsed, isTwelveHour, count, count2, this);
        }
        public DateFormatPart AddTimeToken(bool isElapsed, int count)
        {
            return new ShortTotalMinutesFormat(isElapsed, count, this);
        }
        public DateFormatPart AddElapsedTimeToken(bool isElapsed, int count, int count2)
        {
            return new LongTotalMinutesFormat(isElapsed, count, count2, this);
        }
        public DateFormatPart AddWeekdayToken(bool isElapsed, int count)
        {
            return new ShortTotalSecondsFormat(isElapsed, count, this);
        }
        public DateFormatPart AddNamedDateToken(bool isElapsed, int count, int count2)
        {
            return new LongTotalSecondsFormat(isElapsed, count, count2, this);
        }
        public DateFormatPart AddStringToken(string s)
        {
            return new AmPmPart(s, (IFormatTokenBuilder)this);
        }
        public DateFormatPart AddNumberRangeToken(int count, int count2)
        {
            return new FractionalSecondsPart(count, count2, this);
        }
        public DateFormatPart AddGlobalizationToken(string s)
        {
            return new LiteralPart(s, this);
        }
        public DateFormatPart AddLocaleToken(string s)
        {
            return new LiteralFormat(s, this);
        }

        /// <summary>
        /// Volatile access lets a value set on one thread be seen by Add calls on another; only
        /// parts created after the change reflect it.
        /// </summary>
        public bool HasDecimal
        {
            get { return Volatile.Read(ref hasDecimal); }
            set { Volatile.Write(ref hasDecimal, value); }
        }
    }
}
