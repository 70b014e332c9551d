/*
 * Lists the token kinds of a custom number format, with Begin and End members that bracket groups
 * of kinds in declared order.
 */
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel
{
    #region CustomFormatTokens

    enum NumberFormatTokenKind
    {
        Unknown,
        Root,
        Semicolon,
        Empty,
        Dot,
        At,
        Slash,
        Percentage,
        Fill,
        General,
        Condition,
        EscapeSpace,
        EscapeChar,
        DbNumber,
        Bracket,
        GlobalizationTag,
        Scientific,
        LocalizedCurrency,
        Color,
        ExplicitConstant,
        ImplicitConstant,
        DigitsConstant,
        Section,
        /// <summary>
        /// BeginDateTimeKeyword (23) and EndDateTimeKeyword (28) enclose AmPm and the three total
        /// units; inserting or moving any member changes every later value.
        /// </summary>
        BeginDateTimeKeyword,
        AmPm,
        TotalHours,
        TotalMinutes,
        TotalSeconds,
        EndDateTimeKeyword,
        BeginSequence,
        QuestionMarkSequence,
        SharpSequence,
        ZeroSequence,
        CommaSequence,
        /// <summary>
        /// BeginDateTimeSequence (34) and EndDateTimeSequence (49) enclose the date kinds (35 to
        /// 43) and the time kinds (44 to 48), and all of these lie inside BeginSequence (29) and
        /// EndSequence (50).
        /// </summary>
        BeginDateTimeSequence,
        BeginDateSequence,
        DayOfWeekSequence,
        GenerationSequence,
        YearOfEraSequence,
        BeginInvariantCultureDateSequence,
        MonthSequence,
        DaySequence,
        YearSequence,
        EndDateSequence,
        BeginTimeSequence,
        HourSequence,
        MinuteSequence,
        SecondSequence,
        EndTimeSequence,
        EndDateTimeSequence,
        EndSequence
    }

    #endregion CustomFormatTokens
}
