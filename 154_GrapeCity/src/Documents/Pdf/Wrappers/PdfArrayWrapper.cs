/*
 * Forwards the Array and Changed members of IPdfArray to the wrapped array object, so the wrapper
 * can stand in wherever an IPdfArray is expected.
 */
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Wrappers
{
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public abstract class PdfArrayWrapper : PdfWrapper<IPdfArray>, IPdfArray
  {
    internal PdfArrayWrapper(IPdfArray a) : base(a) { }

    public IPdfArray PdfArray => m_PdfObject;
    System.Collections.Generic.IList<GrapeCity.Documents.Pdf.Spec.IPdfObject> GrapeCity.Documents.Pdf.Spec.IPdfArray.Array => m_PdfObject.Array;
    bool GrapeCity.Documents.Pdf.Spec.IPdfArray.Changed { get => m_PdfObject.Changed; set => m_PdfObject.Changed = value; }
    /// <summary>
    /// Always false here, whereas PdfCollection answers true.
    /// </summary>
    bool GrapeCity.Documents.Pdf.Spec.IPdfArray.IsCollection { get { return false; } }
  }
}
