/*
 * Wraps a JavaScript action whose script sits under the JS key. A new action is created with the
 * JavaScript subtype, and when a script is given it is stored as a string. FromDictionary simply
 * wraps an existing dictionary.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Actions
{
  public class ActionJavaScript : ActionBase
  {
    internal ActionJavaScript(IPdfDict dict):base(dict)
    {
    }

    public ActionJavaScript():base(PdfName.Std.JavaScript)
    {
    }

    public ActionJavaScript(string javaScript):this()
    {
      m_Dict.SetStringNotEmpty(PdfName.Std.JS, javaScript);
    }

    internal static ActionJavaScript FromDictionary(EldeRaDocument doc, IPdfDict dict)
    {
      return new ActionJavaScript(dict);
    }

    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      return new ActionJavaScript((IPdfDict)null);
    }

    public string JavaScript
    {
      get
      {
        // JS may hold a stream or a string. A stream is tried first and its raw bytes are
        // converted to text; otherwise the string form is returned.
        if (m_Dict.TryGet(PdfName.Std.JS, out PdfStreamObjectBase stm, false))
          return PdfString.BytesToString(stm.GetDataBytes());
        return m_Dict.GetString(PdfName.Std.JS);
      }
      set
      {
        if(JavaScript == value)
          return;
        m_Dict.SetStringNotEmpty(PdfName.Std.JS, value);
      }
    }
  }
}
