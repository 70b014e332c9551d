/*
 * Hands the value's milliseconds and the digit count stored in Milliseconds to writer.j, or to
 * writer.k with the builder's DateTokens entry for dbNumberType. It then passes "." to writer.t.
 */
namespace GrapeCity.Documents.Excel
{
    // 三位以下用于表示较小小数部位的数字格式。
    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.Milliseconds)]
    internal sealed class FractionalSecondsPart : DateFormatPart
    {
        private readonly int dbNumberType;
        private readonly IFormatTokenBuilder builder;

        public FractionalSecondsPart(int digits, int dbNumberType, IFormatTokenBuilder builder)
        {
            this.Milliseconds = digits;
            this.dbNumberType = dbNumberType;
            this.builder = builder;
        }

        public int Milliseconds { get; private set; }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            // The plain path runs when dbNumberType is 0 or IsFraction is false; otherwise
            // dbNumberType must be a valid DateTokens index.
            if (this.dbNumberType == 0 || !this.builder.IsFraction)
                writer.j(value.Milliseconds, this.Milliseconds);
            else
                writer.k(value.Milliseconds, this.Milliseconds, this.builder.DateTokens[this.dbNumberType]);

            writer.t(".");
        }
    }
}
