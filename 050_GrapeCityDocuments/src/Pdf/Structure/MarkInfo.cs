using System.ComponentModel;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Structure
{
  /// <summary>
  /// Represents the PDF MarkInfo object in tagged documents.
  /// PDF 32000-1:2008 - 14.7.1.
  /// </summary>
  [EditorBrowsable]
  public class MarkInfo : PdfDictWrapper
  {
    /// <summary>
    /// Instantiates new <see cref="MarkInfo"/> object.
    /// </summary>
    public MarkInfo()
      : base(new PdfDict())
    {
    }

    /// <summary>
    /// Wraps an existing MarkInfo dictionary without adding or changing entries.
    /// </summary>
    internal MarkInfo(IPdfDict pdfObject)
      : base(pdfObject)
    {
    }

    internal static MarkInfo Create(EldeRaDocument doc, IPdfDict pdfObject)
    {
      return new MarkInfo(pdfObject);
    }

    /// <summary>
    /// MarkInfo belongs to the document catalog and is not copied as a wrapper during merges.
    /// </summary>
    private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData data)
    {
      throw new System.InvalidOperationException();
    }

    /// <summary>
    /// Returns or sets "Marked" flag for this document.
    /// </summary>
    public bool? Marked
    {
      // Null means the Marked entry is absent, which is distinct from an explicit false.
      get => m_PdfObject.GetBool(PdfName.Std.Marked);
      set => m_PdfObject.SetBool(PdfName.Std.Marked, value);
    }

    /// <summary>
    /// Returns or sets "UserProperties" flag for this document.
    /// </summary>
    public bool? UserProperties
    {
      // Null means the entry is absent; setting null presumably defers to SetBool for how absence
      // is written.
      get => m_PdfObject.GetBool(PdfName.Std.UserProperties);
      set => m_PdfObject.SetBool(PdfName.Std.UserProperties, value);
    }

    /// <summary>
    /// Returns or sets "Suspects" flag for this document.
    /// </summary>
    public bool? Suspects
    {
      get => m_PdfObject.GetBool(PdfName.Std.Suspects);
      set => m_PdfObject.SetBool(PdfName.Std.Suspects, value);
    }
  }
}
