/*
 * Wraps a PDF CID font dictionary either around an existing dictionary or by stamping the
 * CIDFontType2 subtype onto a new one, and reads or writes its map entry through a typed wrapper.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Text
{
  /// <summary>
  /// Wraps a CIDFontType2 font dictionary and exposes its CIDToRENREVOMap entry as a typed wrapper.
  /// </summary>
  internal class CIDFontType2 : CIDFont
  {
    internal CIDFontType2(IPdfDict pdfObject) : base(pdfObject) { }

    /// <summary>
    /// Only sets Subtype, leaving the base class to supply m_PdfObject.
    /// </summary>
    internal CIDFontType2()
    {
      m_PdfObject.Set(
        PdfName.Std.Subtype,
        PdfName.Std.CIDFontType2);
    }

    private protected override Wrappers.PdfWrapperBase CreateForMerge(MergeDocumentsData md)
    {
      return new CIDFontType2(null);
    }

    internal CidToRenrevoMap RenrevoMap
    {
      get
      {
        // Looks up the entry, passing null as the third argument, and wraps it via
        // CidToRenrevoMap.Wrap.
        return PdfResolveHelpers.GetDictWrapperInline<CidToRenrevoMap, IPdfObject>(
          m_PdfObject,
          PdfName.Std.CIDToRENREVOMap,
          null,
          CidToRenrevoMap.Wrap);
      }

      set
      {
        m_PdfObject.Set(PdfName.Std.CIDToRENREVOMap, value);
      }
    }
  }
}
