/*
 * Stores one fixed text at construction and passes that same text to writer.t on every Write,
 * whatever the date value.
 */
namespace GrapeCity.Documents.Excel
{
    // 专业表示任意文字的数字格式。
    // 显示用引号引起来的文字、空格、斜杠、括号、数字键盘以外的符号等。
    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.Constant)]
    internal sealed class LiteralPart : DateFormatPart
    {
        public LiteralPart(string text, IFormatTokenBuilder builder)
        {
            this.Text = text;
        }
        public string Text { get; private set; }

        internal override void Write(DigitWriter2 writer, ref DateTimeValue value)
        {
            writer.t(this.Text);
        }
    }
}
