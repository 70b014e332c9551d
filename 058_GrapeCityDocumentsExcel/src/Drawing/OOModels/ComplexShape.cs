/*
 * Collects eight parts of different types: two UIntValue, two BoolFlag, LineOptions,
 * ChartOptions3, GradientGeometry and ExtensionList. The object holds no logic beyond property
 * access and Clone, which starts from a member-wise copy and replaces each non-null part with its
 * own Clone result. A part left null is copied as null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ComplexShape
  {
    #region Fields

    private UIntValue paragraph;
    private BoolFlag geometry;
    private LineOptions line;
    private BoolFlag fill;
    private UIntValue caption;
    private ChartOptions3 transform;
    private GradientGeometry hyperlink;
    private ExtensionList format;

    #endregion

    #region Clone

    /// <summary>
    /// Every field here is a reference type, so without the per-field Clone calls the copy and the
    /// source would share each part.
    /// </summary>
    public ComplexShape Clone()
    {
      var result = (ComplexShape)MemberwiseClone();
      if (paragraph != null)
        result.paragraph = paragraph.Clone();
      if (geometry != null)
        result.geometry = geometry.Clone();
      if (line != null)
        result.line = line.Clone();
      if (fill != null)
        result.fill = fill.Clone();
      if (caption != null)
        result.caption = caption.Clone();
      // LineOptions and ChartOptions3 have their own Clone methods that repeat this same pattern
      // one level down.
      if (transform != null)
        result.transform = transform.Clone();
      if (hyperlink != null)
        result.hyperlink = hyperlink.Clone();
      if (format != null)
        result.format = format.Clone();
      return result;
    }

    #endregion

    #region Properties

    public UIntValue Paragraph
    {
      get { return paragraph; }
      set { paragraph = value; }
    }

    public BoolFlag Geometry
    {
      get { return geometry; }
      set { geometry = value; }
    }

    public LineOptions Line
    {
      get { return line; }
      set { line = value; }
    }

    public BoolFlag Fill
    {
      get { return fill; }
      set { fill = value; }
    }

    public UIntValue Caption
    {
      get { return caption; }
      set { caption = value; }
    }

    public ChartOptions3 Transform
    {
      get { return transform; }
      set { transform = value; }
    }

    public GradientGeometry Hyperlink
    {
      get { return hyperlink; }
      set { hyperlink = value; }
    }

    public ExtensionList Format
    {
      get { return format; }
      set { format = value; }
    }

    #endregion
  }
}
