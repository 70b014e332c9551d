using GrapeCity.Documents.Pdf.Spec;
using System.Collections.Generic;
namespace GrapeCity.Documents.Pdf.Wrappers
{
  /// <summary>
  /// Wraps an existing PDF dictionary and forwards dictionary members to it.
  /// </summary>
  public abstract class PdfDictWrapper : PdfWrapper<IPdfDict>, IPdfDict
  {
    internal PdfDictWrapper(IPdfDict a) : base(a) { }

    public IPdfDict PdfDict => m_PdfObject;

    /// <summary>Makes the wrapped dictionary an indirect object (so it is written as one of its own).</summary>
    internal void bn()
    {
      if (m_PdfObject is PdfDict d)
        m_PdfObject = new PdfDictObject(d);
    }

    IDictionary<PdfName, IPdfObject> IPdfDict.Dict => m_PdfObject.Dict;
    /// <summary>
    /// Changed reads and writes the wrapped dictionary's flag, so both always agree.
    /// </summary>
    bool IPdfDict.Changed { get => m_PdfObject.Changed; set => m_PdfObject.Changed = value; }
  }
}
