/*
 * Wraps an ImportData action, whose only specific entry is the file specification under F. The
 * file constructor and the File property both write that key, and the getter wraps whatever F
 * holds through FileSpecification.Wrap.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Actions
{
  internal class ActionImportData : ActionBase
  {
    internal ActionImportData(IPdfDict dict):base(dict)
    {
    }
    public ActionImportData():base(PdfName.Std.ImportData)
    {
    }

    public ActionImportData(FileSpecification file):this()
    {
      m_Dict.Set(PdfName.Std.F, file);
    }

    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      return new ActionImportData((IPdfDict)null);
    }

    public FileSpecification File
    {
      get => PdfResolveHelpers.GetDictWrapperInline<FileSpecification, IPdfObject>(m_Dict, PdfName.Std.F, null, FileSpecification.Wrap);
      set => m_Dict.Set(PdfName.Std.F, value);
    }
  }
}
