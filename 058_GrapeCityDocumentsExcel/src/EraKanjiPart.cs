/*
 * Finds the era holding the value's date by scanning eras newest first and passes that era's
 * KanjiAbbreviation to writer.t; dates before the oldest era's start throw.
 */
using System.Globalization;


namespace GrapeCity.Documents.Excel
{
    // 显示為令、平或昭的數字格式。
    [CalendarFormat(CultureFlags.Japanese, DateTimeFormatToken.GenerationMedium)]
    internal sealed class EraKanjiPart : DateFormatPart
    {
        public EraKanjiPart(IFormatTokenBuilder builder)
        {
        }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            JapaneseCalendar calendar = new JapaneseCalendar();
            int eraIndex = calendar.GetEraIndex(value.DateValue);
            writer.t(EraInfo.Eras[eraIndex].KanjiAbbreviation);
        }
    }
}
