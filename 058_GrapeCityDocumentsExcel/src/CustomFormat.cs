/*
 * Declares the comparison operators and formula token kinds used by format conditions. It also
 * declares IFormatTokenBuilder, a builder contract whose Add methods each return a DateFormatPart
 * and whose remaining members report format state and write numbers through a DigitWriter2.
 */
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Members take the values 0 to 7 in order, so an unset field reads as Unknown, and True, with
    /// value 7, is last.
    /// </summary>
    enum CriteriaOperator { Unknown, Equality, Inequality, GreaterThan, LessThan, GreaterThanOrEqual, LessThanOrEqual, True }

    #region Condition

    enum FormulaTokenType
    {
        Unknown,
        Bracket,
        Condition,
        Parameter
    }

    #endregion Condition

    #region IXlDateTimeConverter
    /// <summary>
    /// Each token-adding method takes only the data its token needs, such as a length, a kind code,
    /// or a text with its position, and returns the created part to the caller.
    /// </summary>
    internal interface IFormatTokenBuilder
    {
        DateFormatPart AddDigitPlaceholder();
        DateFormatPart AddDecimalPoint();
        DateFormatPart AddThousandsSeparator();
        DateFormatPart AddLiteralText(int position, string text);
        DateFormatPart AddLocalizedText(int position, string text);
        DateFormatPart AddYearToken(int length);
        DateFormatPart AddMonthToken(int length);
        DateFormatPart AddDayToken(int length);
        DateFormatPart AddHourToken(int length);
        DateFormatPart AddMinuteToken();
        DateFormatPart AddSecondToken();
        DateFormatPart AddAmPmToken();
        DateFormatPart AddColorToken(int index);
        DateFormatPart AddConditionToken(int index);
        DateFormatPart AddOpenBracket();
        DateFormatPart AddCloseBracket();
        DateFormatPart AddSectionSeparator();
        DateFormatPart AddEscapeToken();
        DateFormatPart AddScientificToken(bool positive, int digits);
        DateFormatPart AddFractionToken(bool fixedDenominator, int digits);
        DateFormatPart AddPercentToken(int count);
        DateFormatPart AddCurrencyToken(int kind);
        DateFormatPart AddDbNumberToken(int kind);
        DateFormatPart AddRepeatToken(int character);
        DateFormatPart AddDateToken(bool isLong, bool isLocal, int length);
        DateFormatPart AddDateRangeToken(bool isLong, bool isLocal, int start, int length);
        DateFormatPart AddTimeToken(bool isLong, int length);
        DateFormatPart AddElapsedTimeToken(bool isLong, int unit, int length);
        DateFormatPart AddWeekdayToken(bool isLong, int length);
        DateFormatPart AddNamedDateToken(bool isLong, int kind, int length);
        DateFormatPart AddStringToken(string text);
        DateFormatPart AddNumberRangeToken(int start, int length);
        DateFormatPart AddGlobalizationToken(string tag);
        DateFormatPart AddLocaleToken(string locale);
        /// <summary>
        /// The date and time token tables are exposed as FuncInvoker delegates from an int to a
        /// char array rather than as fixed arrays.
        /// </summary>
        FuncInvoker<int, char[]> DateTokens { get; }
        FuncInvoker<int, char[]> TimeTokens { get; }
        /// <summary>
        /// HasDecimal is the only settable flag here; IsFraction and the positive and negative
        /// texts are read-only.
        /// </summary>
        bool HasDecimal { get; set; }
        bool IsFraction { get; }
        string PositiveText { get; }
        string NegativeText { get; }
        int FormatInteger(long value, int digits, DigitWriter2 writer, bool grouping);
        void FormatValue(DecimalNumber.DigitSlice slice, int digits, DigitWriter2 writer);
    }
    #endregion
}
