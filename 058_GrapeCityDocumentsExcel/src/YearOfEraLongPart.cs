/*
 * Computes the year within the era holding the value's date and passes it with 2 to writer.q. When
 * dbNumberType is nonzero, the builder's FormatInteger formats it instead, and year 1 goes to
 * writer.h as 元 when useFirstYearSymbol is set.
 */
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
    // 年代の 年 を固定桁数で表示するフォーマット。
    [CalendarFormat(CultureFlags.Japanese, DateTimeFormatToken.YearOfEraLong)]
    internal sealed class YearOfEraLongPart : DateFormatPart
    {
        private readonly int dbNumberType;
        private readonly IFormatTokenBuilder builder;
        private readonly bool useFirstYearSymbol;

        public YearOfEraLongPart(int dbNumberType, IFormatTokenBuilder builder, bool useFirstYearSymbol)
        {
            this.dbNumberType = dbNumberType;
            this.builder = builder;
            this.useFirstYearSymbol = useFirstYearSymbol;
        }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            JapaneseCalendar calendar = new JapaneseCalendar();
            // 获取指定年份。
            int year = calendar.GetEraYear(value.DateValue);

            // 是否以 元 表示。
            if (this.useFirstYearSymbol && year == 1)
                writer.h('元');
            else if (this.dbNumberType == 0)
                writer.q(year, 2);
            else
                this.builder.FormatInteger(year, this.dbNumberType, writer, false);

        }
    }
}
