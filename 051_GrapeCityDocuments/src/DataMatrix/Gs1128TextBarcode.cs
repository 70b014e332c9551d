/*
 * Removes carriage returns and turns line feeds into U+2000 before the GS1-128 encoding, and
 * reports a fixed size.
 */
namespace GrapeCity.Documents.DataMatrix
{
    internal class Gs1128TextBarcode : Gs1128Barcode
    {
        protected override string EncodeText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Replace("\r", "").Replace('\n', '\u2000');
            }
            return text;
        }

        public override bool IsFixedSize => true;
    }
}
