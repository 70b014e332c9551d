/*
 * Measures text and font metrics with one fixed font through an IValueFactory. Scale and Height
 * are the Width and Height of the value the factory builds from the font's name, size, bold and
 * italic flags, and they are rebuilt on every read. ParseText and ParseBuffer both return the
 * measured width of text.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class CellSizeMeasurer : INumberParser
    {
        private readonly IValueFactory valueFactory;
        private readonly FontStyle2 font;

        public CellSizeMeasurer(IValueFactory valueFactory, FontStyle2 font)
        {
            this.valueFactory = valueFactory;
            this.font = font;
        }

        public double Scale => this.valueFactory.CreateNumberValue(this.font.Name, this.font.Size, this.font.Bold, this.font.Italic).Width;

        public double Height => this.valueFactory.CreateNumberValue(this.font.Name, this.font.Size, this.font.Bold, this.font.Italic).Height;

        public bool IsRounded => false;

        public double ParseText(string text)
        {
            return this.valueFactory.CreateTypedValue(text, this.font, null, false, 0d).Width;
        }

        public DoubleSize MeasureText(string text)
        {
            return this.valueFactory.CreateTypedValue(text, this.font, null, false, 0d);
        }

        public double ParseBuffer(ICharBuffer source)
        {
            // The buffer's characters are copied into a new array so they can be measured as a
            // string by ParseText.
            var chars = new char[source.Length];
            source.CopyTo(chars);
            return this.ParseText(new string(chars));
        }
    }
}
