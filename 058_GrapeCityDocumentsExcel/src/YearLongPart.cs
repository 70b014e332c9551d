/*
 * Passes value.Year and 4 to writer.l. When dbNumberType is nonzero and the builder's IsFraction
 * is true, it passes them to writer.m with that level's DateTokens entry instead.
 */
namespace GrapeCity.Documents.Excel
{
    // 显示 0000-9999 年的数字格式。
    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.YearLong)]
    internal sealed class YearLongPart : DateFormatPart
    {
        private readonly int dbNumberType;
        private readonly IFormatTokenBuilder builder;

        public YearLongPart(int dbNumberType, IFormatTokenBuilder builder)
        {
            this.dbNumberType = dbNumberType;
            this.builder = builder;
        }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            // On the second path, dbNumberType must be a valid DateTokens index.
            if (this.dbNumberType == 0 || !this.builder.IsFraction)
                writer.l(value.Year, 4);
            else
                writer.m(value.Year, 4, this.builder.DateTokens[this.dbNumberType]);
        }
    }
}
