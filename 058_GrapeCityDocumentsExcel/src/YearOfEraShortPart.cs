/*
 * Computes the era year for the value's date and passes it to writer.n, or to the builder's
 * FormatInteger when dbNumberType is nonzero. For year 1 with useFirstYearSymbol set, it passes 元
 * to writer.h instead.
 */
using System.Globalization;


namespace GrapeCity.Documents.Excel
{
    // 显示为年代缩短的数字格式。
    [CalendarFormat(CultureFlags.Japanese, DateTimeFormatToken.YearOfEraShort)]
    internal sealed class YearOfEraShortPart : DateFormatPart
    {
        private readonly int dbNumberType;
        private readonly IFormatTokenBuilder builder;
        private readonly bool useFirstYearSymbol;

        public YearOfEraShortPart(int dbNumberType, IFormatTokenBuilder builder, bool useFirstYearSymbol)
        {
            this.dbNumberType = dbNumberType;
            this.builder = builder;
            this.useFirstYearSymbol = useFirstYearSymbol;
        }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            JapaneseCalendar calendar = new JapaneseCalendar();
            // A date in 2020 under Eras[0] yields 2020 - 2018 = 2, and dates before Eras[4]'s
            // start make GetEraYear throw ArgumentException.
            int year = calendar.GetEraYear(value.DateValue);

            if (this.useFirstYearSymbol && year == 1)
                writer.h('元');
            else if (this.dbNumberType == 0)
                writer.n(year);
            else
                this.builder.FormatInteger(year, this.dbNumberType, writer, false);
        }
    }
}
