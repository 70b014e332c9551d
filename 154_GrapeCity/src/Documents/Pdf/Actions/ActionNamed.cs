/*
 * Wraps a Named action, which runs a predefined viewer command whose name sits under N as a PDF
 * name. The parameterless constructor builds the dictionary by hand, writing Type and S itself
 * instead of using the subtype constructor that the other actions use. The static strings are
 * command names that can be passed to the name constructor.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Actions
{
  internal class ActionNamed : ActionBase
  {
    internal ActionNamed(IPdfDict dict):base(dict)
    {
    }

    public ActionNamed():base(new PdfDictObject())
    {
      m_Dict.Set(PdfName.Std.Type, PdfName.Std.Action);
      m_Dict.Set(PdfName.Std.S, PdfName.Std.Named);
    }

    public ActionNamed(string name):this()
    {
      m_Dict.SetNameNotEmpty(PdfName.Std.N, name);
    }

    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      return new ActionNamed((IPdfDict)null);
    }

    public string Name
    {
      get => m_Dict.GetName(PdfName.Std.N);
      set => m_Dict.SetNameNotEmpty(PdfName.Std.N, value);
    }

    public static string NextPage = "NextPage";
    public static string PrevPage = "PrevPage";
    public static string FirstPage = "FirstPage";
    public static string LastPage = "LastPage";
  }
}
