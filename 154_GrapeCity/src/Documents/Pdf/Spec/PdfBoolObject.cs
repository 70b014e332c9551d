/*
 * Wraps a PdfBool as an indirect object exposed through IPdfBool; empty copies created for merging
 * start with a null value.
 */
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal class PdfBoolObject : PdfIndirectObject<PdfBool>, IPdfBool
  {
    public PdfBoolObject(PdfBool value) : base(value)
    {
    }

    private protected override PdfIndirectObject<PdfBool> CreateEmptyCopy(MergeDocumentsData mergeData) => new PdfBoolObject(null);

    public PdfBool Bool => Content;
  }
}
