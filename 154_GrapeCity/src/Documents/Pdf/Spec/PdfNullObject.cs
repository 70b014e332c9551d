/*
 * Wraps the shared PdfNull value as an indirect object, so that a null can carry an object ID and
 * be written as an object of its own.
 */
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal class PdfNullObject : PdfIndirectObject<PdfNull>, IPdfNull
  {
    public PdfNullObject(PdfNull value) : base(value)
    {
    }

    public PdfNull Null => Content;

    private protected override PdfIndirectObject<PdfNull> CreateEmptyCopy(MergeDocumentsData mdd)
    {
      return new PdfNullObject(null);
    }
  }
}
