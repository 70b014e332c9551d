/*
 * Holds four BoolFlag parts along with a transform, an outline and a format.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class Picture2
  {
    #region Fields

    private BoolFlag geometry;
    private BoolFlag lineGeometry;
    private BoolFlag shapeGeometry;
    private BoolFlag effectGeometry;
    private ChartOptions3 transform;
    private ShapeContainer outline;
    private ExtensionList format;

    #endregion

    #region Clone

    /// <summary>
    /// Copies member-wise, then re-clones each of the seven parts that is not null. Without this
    /// step the copy and the source would share every part, because all seven fields are
    /// references.
    /// </summary>
    public Picture2 Clone()
    {
      // Each BoolFlag is cloned on its own, so the four flag fields do not share instances with
      // the source.
      var result = (Picture2)MemberwiseClone();
      if (geometry != null)
        result.geometry = geometry.Clone();
      if (lineGeometry != null)
        result.lineGeometry = lineGeometry.Clone();
      if (shapeGeometry != null)
        result.shapeGeometry = shapeGeometry.Clone();
      if (effectGeometry != null)
        result.effectGeometry = effectGeometry.Clone();
      if (transform != null)
        result.transform = transform.Clone();
      if (outline != null)
        result.outline = outline.Clone();
      if (format != null)
        result.format = format.Clone();
      return result;
    }

    #endregion

    #region Properties

    public BoolFlag Geometry
    {
      get { return geometry; }
      set { geometry = value; }
    }

    public BoolFlag LineGeometry
    {
      get { return lineGeometry; }
      set { lineGeometry = value; }
    }

    public BoolFlag ShapeGeometry
    {
      get { return shapeGeometry; }
      set { shapeGeometry = value; }
    }

    public BoolFlag EffectGeometry
    {
      get { return effectGeometry; }
      set { effectGeometry = value; }
    }

    public ChartOptions3 Transform
    {
      get { return transform; }
      set { transform = value; }
    }

    public ShapeContainer Outline
    {
      get { return outline; }
      set { outline = value; }
    }

    public ExtensionList Format
    {
      get { return format; }
      set { format = value; }
    }

    #endregion
  }
}
