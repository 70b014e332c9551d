/*
 * Finds the era holding the value's date by scanning eras newest first and passes that era's
 * FullName to writer.t; dates before the oldest era's start make GetEraIndex throw.
 */
using System.Globalization;


namespace GrapeCity.Documents.Excel
{
    // 顯示為令和、平成或昭和的數字格式。
    [CalendarFormat(CultureFlags.Japanese, DateTimeFormatToken.GenerationLong)]
    internal sealed class EraFullNamePart : DateFormatPart
    {
        public EraFullNamePart(IFormatTokenBuilder builder)
        {
        }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            JapaneseCalendar calendar = new JapaneseCalendar();
            int eraIndex = calendar.GetEraIndex(value.DateValue);
            writer.t(EraInfo.Eras[eraIndex].FullName);
        }
    }
}
