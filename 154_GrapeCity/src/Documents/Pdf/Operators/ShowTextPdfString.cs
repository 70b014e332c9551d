/*
 * Base for the text operators whose single operand is one PDF string (Tj, ' and "), kept in Text.
 * ToPdfArray wraps the string in a new one-element array, and WriteOperands writes only the
 * string. ShowText2 overrides WriteOperands to put its two spacing values first.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.OpenType;
using TextRunBase = GrapeCity.Documents.Pdf.Text.Font.TextRunBase;

namespace GrapeCity.Documents.Pdf.Operators
{
    internal abstract class ShowTextPdfString : ShowTextBase
    {
        public PdfString Text;

        internal ShowTextPdfString(TextRunBase textInfo, ContentStreamRenderer.GraphicsState textRenderPar, PdfString text)
            : base( textInfo, textRenderPar)
        {
            Text = text;
        }

        internal override PdfArray ToPdfArray()
        {
            var array = new PdfArray();
            array.Add(Text);
            return array;
        }

        internal override void WriteOperands(ContentWriter a)
        {
            Text.WriteContent(a);
        }
    }
}
