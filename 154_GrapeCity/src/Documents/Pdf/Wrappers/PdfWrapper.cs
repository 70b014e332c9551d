/*
 * Holds a typed PDF object. The PdfObject setter casts to T, so a value of another type throws
 * InvalidCastException.
 */
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Wrappers
{
  public abstract class PdfWrapper<T> : PdfWrapperBase where T : IPdfObject
  {
    private protected T m_PdfObject;

    internal PdfWrapper(T a)
    {
      m_PdfObject = a;
    }

    public override IPdfObject PdfObject { get => m_PdfObject; internal set => m_PdfObject = (T)value; }
  }
}
