/*
 * Finds the era holding the value's date by scanning eras newest first and passes that era's
 * LatinAbbreviation to writer.t; dates before the oldest era's start throw.
 */
using System.Globalization;


namespace GrapeCity.Documents.Excel
{
    // 显示为 R、S 或 H 的数字格式。
    [CalendarFormat(CultureFlags.Japanese, DateTimeFormatToken.GenerationShort)]
    internal sealed class EraLetterPart : DateFormatPart
    {
        public EraLetterPart(IFormatTokenBuilder builder)
        {
        }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            JapaneseCalendar calendar = new JapaneseCalendar();
            int eraIndex = calendar.GetEraIndex(value.DateValue);
            writer.t(EraInfo.Eras[eraIndex].LatinAbbreviation);
        }
    }
}
