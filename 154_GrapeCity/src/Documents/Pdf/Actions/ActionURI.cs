/*
 * Wraps a URI action. The target address is a string under the URI key, and IsMap, read as false
 * when absent, says whether mouse coordinates are to be added to it. Both setters compare with the
 * current value and return without writing when nothing changes.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Actions
{
  internal class ActionURI : ActionBase
  {
    private const bool DefaultIsMap = false;

    internal ActionURI(IPdfDict dict):base(dict)
    {
    }

    public ActionURI():base(PdfName.Std.URI)
    {
    }

    public ActionURI(string uri):this()
    {
      m_Dict.SetStringNotEmpty(PdfName.Std.URI, uri);
    }

    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      return new ActionURI((IPdfDict)null);
    }

    public string URI
    {
      get => m_Dict.GetString(PdfName.Std.URI);
      set
      {
        if (URI == value)
          return;
        m_Dict.SetStringNotEmpty(PdfName.Std.URI, value);
      }
    }

    public bool IsMap
    {
      get => m_Dict.GetBool(PdfName.Std.IsMap, false);
      set
      {
        if (IsMap == value)
          return;
        m_Dict.SetBool(PdfName.Std.IsMap, value, false);
      }
    }
  }
}
