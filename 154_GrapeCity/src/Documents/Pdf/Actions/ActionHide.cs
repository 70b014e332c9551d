/*
 * Wraps a Hide action, whose T entry lists the objects to show or hide and whose H entry holds the
 * hide-or-show choice. LinkedObjectCollection is the typed view over T. The LinkedObjects property
 * gets it through FromDict with creation enabled. Hide passes true as its fallback, matching
 * DefaultHide.
 */
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Actions
{
  public partial class ActionHide: ActionBase
  {
    internal const bool DefaultHide = true;

    internal ActionHide(IPdfDict dict):base(dict)
    {

    }

    public ActionHide(): base(PdfName.Std.Hide)
    {
    }

    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      return new ActionHide((IPdfDict)null);
    }

    public class LinkedObjectCollection:PdfCollection<ILinkedObject>
    {
      static ILinkedObject FromPdfObject(EldeRaDocument doc, IPdfObject o)
      {
        return null;
      }

      public PdfString Add(string item)
      {
        // The string is first turned into a PDF string. When that gives null, nothing is added and
        // null is returned. Otherwise the same PdfString is added and returned to the caller.
        var itm = PdfString.FromString(item);
        if(itm!=null)
          base.Add(itm);
        return itm;
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal static LinkedObjectCollection FromObject(EldeRaDocument doc, IPdfObject obj, bool create)
      {
        return PdfCollection<ILinkedObject>.CreateCollection<LinkedObjectCollection, ILinkedObject, IPdfObject>(doc, obj, create, false, FromPdfObject);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal static LinkedObjectCollection FromDict(EldeRaDocument doc, IPdfDict dict, PdfName name, bool create)
      {
        return GetOrCreateCollection<LinkedObjectCollection>(doc, dict, name, create, FromObject);
      }
      
      private protected override PdfCollection<ILinkedObject> CreateEmpty(MergeDocumentsData data)
      {
        return new LinkedObjectCollection();
      }
    }

    public LinkedObjectCollection LinkedObjects => LinkedObjectCollection.FromDict(null, m_Dict, PdfName.Std.T, true);

    public bool Hide
    {
      get => m_Dict.GetBool(PdfName.Std.H, true);
      set
      {
        if (Hide == value)
          return;
        m_Dict.SetBool(PdfName.Std.H, value, true);
      }
    }
  }
}
