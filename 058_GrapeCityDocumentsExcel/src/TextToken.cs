/*
 * String literal token whose value kind is Text. Write wraps the text in double quotes and doubles
 * embedded quotes, so He said "hi" becomes "He said ""hi""", while a null Text writes nothing at
 * all.
 */
namespace GrapeCity.Documents.Excel
{
    internal class TextToken : LiteralToken2
    {
        private string text;

        public string Text
        {
            get => text;
            set => text = value;
        }

        public TextToken(int startIndex, int endIndex, string text) : base(startIndex, endIndex)
        {
            Text = text;
            ValueType = ValueKindFlags.Text;
        }

        public override FormulaToken2 CreateInstance()
        {
            return new TextToken(StartIndex, EndIndex, Text);
        }

        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            if (Text != null)
                builder.AppendString("\"" + Text.Replace("\"", "\"\"") + "\"");
        }
    }
}
