/*
 * Token kinds for splitting date and time text, numbered implicitly from 0.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum DateToken
    {
        NumberToken,
        YearNumberOrTimeToken,
        Am,
        Pm,
        MonthToken,
        End,
        UnknownToken,
        EA_N,
        /// <summary>
        /// The five _e members and the five matching members below keep the same order, five apart:
        /// JP_Meiji_e is 8 and JP_Meiji is 13.
        /// </summary>
        JP_Meiji_e,
        JP_Taisho_e,
        JP_Showa_e,
        JP_Heisei_e,
        JP_Reiwa_e,
        JP_Meiji,
        JP_Taisho,
        JP_Showa,
        JP_Heisei,
        JP_Reiwa,
        CN_AM,
        CN_PM,
        /// <summary>
        /// The SEP_ members fill the closing run of values, 20 to 31.
        /// </summary>
        SEP_Comma,
        SEP_Space,
        SEP_Date,
        SEP_Time,
        SEP_Milli,
        SEP_Point,
        SEP_YearSuff,
        SEP_MonthSuff,
        SEP_DaySuff,
        SEP_HourSuff,
        SEP_MinuteSuff,
        SEP_SecondSuff,
    }
}
