/*
 * Wraps a PdfNumber as an indirect object. Through IPdfNumber its Number is the wrapped content,
 * so the number extensions treat it like a direct number.
 */
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal class PdfNumberObject : PdfIndirectObject<PdfNumber>, IPdfNumber
  {
    public PdfNumberObject(PdfNumber value) : base(value)
    {
    }

    public PdfNumber Number => Content;

    private protected override PdfIndirectObject<PdfNumber> CreateEmptyCopy(MergeDocumentsData mdd)
    {
      return new PdfNumberObject(null);
    }
  }
}
