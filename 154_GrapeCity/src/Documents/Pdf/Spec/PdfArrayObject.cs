/*
 * Wraps a PdfArray as an indirect PDF object, forwarding Changed and the array view to the wrapped
 * content.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal class PdfArrayObject : PdfIndirectObject<PdfArray>, IPdfArray
  {
    public PdfArrayObject(PdfArray value) : base(value)
    {
    }

    #region ** object model

    public bool Changed { get => Content.Changed; set => Content.Changed = value; }


    public PdfArray Array => Content;
    #endregion

    #region ** overrides

    /// <summary>
    /// A merge copy starts with null content.
    /// </summary>
    private protected override PdfIndirectObject<PdfArray> CreateEmptyCopy(MergeDocumentsData data)
    {
      return new PdfArrayObject(null);
    }
    #endregion


    #region IPdfArray

    IList<IPdfObject> IPdfArray.Array => Content;

    bool IPdfArray.IsCollection => false;

    #endregion
  }
}
