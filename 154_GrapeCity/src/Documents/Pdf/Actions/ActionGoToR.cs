/*
 * Wraps a GoToR action dictionary, which points at a destination in another file. The file
 * specification sits under F, the destination under D and the new-window choice under NewWindow.
 * The constructors fill those entries directly, and the string overload first turns a DOS-style
 * file name into a file specification. The properties read and write the same keys.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Actions
{
  internal class ActionGoToR : ActionBase
  {
    private const bool DefaultNewWindow = false;

    internal ActionGoToR(IPdfDict dict):base(dict)
    {
    }

    public ActionGoToR():base(PdfName.Std.GoToR)
    {
    }

    public ActionGoToR(FileSpecification file, DestinationBase dest, bool newWindow = false):this()
    {
      m_Dict.Set(PdfName.Std.F, file);
      m_Dict.Set(PdfName.Std.D, dest);
      m_Dict.SetBool(PdfName.Std.NewWindow, newWindow, false);
    }

    /// <summary>
    /// Delegates to the main constructor after building the file specification, so both overloads
    /// store the same entries.
    /// </summary>
    public ActionGoToR(string fileName, DestinationBase dest, bool newWindow = false):this(FileSpecification.FromDOSFileName(fileName), dest, newWindow)
    {
    }

    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      return new ActionGoToR((IPdfDict)null);
    }

    public FileSpecification File
    {
      get => PdfResolveHelpers.GetDictWrapperInline<FileSpecification, IPdfObject>(m_Dict, PdfName.Std.F, null, FileSpecification.Wrap);
      set => m_Dict.Set(PdfName.Std.F, value);
    }

    public DestinationBase Dest
    {
      get => PdfResolveHelpers.GetDictWrapperInline<DestinationBase, IPdfObject>(m_Dict, PdfName.Std.D, null, DestinationBase.FromPdfObject);
      set => m_Dict.Set(PdfName.Std.D, value);
    }

    public bool NewWindow
    {
      // Reads false when the NewWindow entry is missing.
      get => m_Dict.GetBool(PdfName.Std.NewWindow, false);
      set
      {
        if (NewWindow == value)
          return;
        m_Dict.SetBool(PdfName.Std.NewWindow, value, false);
      }
    }
  }
}
