/*
 * Passes value.Year and 2 to writer.l. When dbNumberType is nonzero and the builder's IsFraction
 * is true, it passes them to writer.m with that level's DateTokens entry instead.
 */
namespace GrapeCity.Documents.Excel
{
    // 显示 00-99 年的数字格式。
    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.YearShort)]
    internal sealed class YearShortPart : DateFormatPart
    {
        private readonly int dbNumberType;
        private readonly IFormatTokenBuilder builder;

        public YearShortPart(int dbNumberType, IFormatTokenBuilder builder)
        {
            this.dbNumberType = dbNumberType;
            this.builder = builder;
        }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            // On the second path, dbNumberType must be a valid DateTokens index.
            if (this.dbNumberType == 0 || !this.builder.IsFraction)
                writer.l(value.Year, 2);
            else
                writer.m(value.Year, 2, this.builder.DateTokens[this.dbNumberType]);
        }
    }
}
