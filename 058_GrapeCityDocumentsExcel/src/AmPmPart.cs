/*
 * Picks between a stored morning and afternoon text by hour: Hours of 12 or more selects PmText,
 * anything lower selects AmText, and the choice is passed to writer.t.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    // 24 小时 AM，12 小时制中显示上午、下午的数字格式。
    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.AmPm)]
    internal sealed class AmPmPart : DateFormatPart
    {

        public AmPmPart(string text, IFormatTokenBuilder builder)
        {
            // A first character of code 19978 splits the text at its first '/'. That '/' must
            // exist, because IndexOf's -1 would make Substring throw.
            if (text[0] == 19978)
            {
                int separator = text.IndexOf('/');
                this.AmText = text.Substring(0, separator);
                this.PmText = text.Substring(separator + 1);
            }
            else if (builder.HasDecimal)
            {
                // When the builder's HasDecimal is set, a three-character text such as "A/P"
                // yields its first and third characters, and any other length yields the fixed AM
                // and PM.
                if (text.Length == 3)
                {
                    this.AmText = text[0].ToString();
                    this.PmText = text[2].ToString();
                }
                else
                {
                    this.AmText = "AM";
                    this.PmText = "PM";
                }
            }
            else
            {
                this.AmText = builder.PositiveText;
                this.PmText = builder.NegativeText;
            }
        }

        public AmPmPart(string amText, string pmText)
        {

            this.AmText = amText;
            this.PmText = pmText;
        }

        public string AmText { get; private set; }

        public string PmText { get; private set; }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            writer.t(value.Hours >= 12 ? this.PmText : this.AmText);
        }
    }
}
