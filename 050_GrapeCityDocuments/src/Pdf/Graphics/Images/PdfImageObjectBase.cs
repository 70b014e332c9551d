using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
  /// <summary>
  /// Represents a binary destination image in an <see cref="EldeRaDocument"/> instance.
  /// </summary>
  public abstract class PdfImageObjectBase : PdfImageBase, IXObject, IContentItem
  {
    /// <summary>
    /// Hub document.
    /// </summary>
    public abstract EldeRaDocument Doc { get; }

    /// <summary>
    /// Creates a new <see cref="PdfImageObjectBase"/> instance.
    /// </summary>
    /// <param name="pdfObject">PdfObject that represents the image.</param>
    internal PdfImageObjectBase(IPdfDict pdfObject) : base(pdfObject)
    {
    }

    #region structure

    /// <summary>
    /// <see cref="PdfParentTree"/> index of image structure information.
    /// </summary>
    internal int? StructParentValue
    {
      get
      {
        return m_PdfObject.GetInt(PdfName.Std.StructParent);
      }

      set
      {
        // Skips an unchanged value so the dictionary is not touched.
        if (StructParentValue == value) return;
        m_PdfObject.SetInt(PdfName.Std.StructParent, value);
      }
    }

    #endregion

    #region IContentItem

		/// <summary>
		/// <see cref="PdfParentTree"/> index of image structure information.
		/// </summary>
		int? IContentItem.StructParent { get => StructParentValue; set => StructParentValue = value; }

    /// <summary>
    /// <see cref="PdfParentTree"/> index of the structure information for stream.
    /// </summary>
    int? IContentItem.StructParents
    {
			// An image is a single content item, so only StructParent applies; StructParents reads
			// as null and writes are ignored.
			get => null;
      set { }
    }

    #endregion IContentItem

    /// <summary>
    /// Associated files for this image.
    /// </summary>
    public AssociatedFiles AssociatedFiles
    {
      get
      {
        // The trailing true passes a flag to the associated files lookup for this image's AF
        // entry.
        return AssociatedFiles._Get(Doc, m_PdfObject, PdfName.Std.AF, true);
      }
    }
  }
}
