/*
 * Minimal CID font wrapper that sets no subtype and adds nothing to the base; merging yields an
 * instance over a null dictionary.
 */
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Text
{
  internal class CIDFontUnknown : CIDFont
  {
    internal CIDFontUnknown(IPdfDict pdfObject) : base(pdfObject) { }

    private protected override Wrappers.PdfWrapperBase CreateForMerge(MergeDocumentsData md)
    {
      return new CIDFontUnknown(null);
    }
  }
}
