/*
 * Passes the month and 2 to writer.l. When dbNumberType is nonzero and the builder's IsFraction is
 * true, the builder's FormatInteger formats it instead.
 */
namespace GrapeCity.Documents.Excel
{
    // 显示 01-12 月的数字格式。
    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.MonthNumberLong)]
    internal sealed class MonthNumberLongPart : DateFormatPart
    {
        private readonly int dbNumberType;
        private readonly IFormatTokenBuilder builder;

        public MonthNumberLongPart(int dbNumberType, IFormatTokenBuilder builder)
        {
            this.dbNumberType = dbNumberType;
            this.builder = builder;
        }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            int month = value.Month;

            if (this.dbNumberType == 0 || !this.builder.IsFraction)
            {
                writer.l(month, 2);
                return;
            }

            this.builder.FormatInteger(month, this.dbNumberType, writer, false);

            // For months 1 to 9, the first DateTokens entry for that level goes to writer.h after
            // FormatInteger returns; months 10 to 12 add nothing.
            if (month < 10)
                writer.h(this.builder.DateTokens[this.dbNumberType][0]);
        }
    }
}
