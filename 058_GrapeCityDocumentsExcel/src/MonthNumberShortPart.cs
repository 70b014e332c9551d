/*
 * Passes the month alone to writer.w, or formats it through the builder's FormatInteger at the
 * dbNumberType level.
 */
namespace GrapeCity.Documents.Excel
{
    // 显示 1-12 月的数字格式。
    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.MonthNumberShort)]
    internal sealed class MonthNumberShortPart : DateFormatPart
    {
        private readonly int dbNumberType;
        private readonly IFormatTokenBuilder builder;

        public MonthNumberShortPart(int dbNumberType, IFormatTokenBuilder builder)
        {
            this.dbNumberType = dbNumberType;
            this.builder = builder;
        }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            // The builder path needs both a nonzero dbNumberType and IsFraction, and either check
            // failing falls back to writer.w.
            if (this.dbNumberType == 0 || !this.builder.IsFraction)
                writer.w(value.Month);
            else
                this.builder.FormatInteger(value.Month, this.dbNumberType, writer, false);
        }
    }
}
