/*
 * Groups seven parts: an SByteValue that starts at 0, a UShortPercentValue and a
 * UShortHundredValue that start at 100, a UShortZeroValue at 0, a BoolFlag, a ByteThirtyValue at
 * 30 and a format. None is created by default.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ShapeStyle
  {
    #region Fields

    private SByteValue opacity;
    private UShortPercentValue width;
    private UShortZeroValue height;
    private UShortHundredValue rotation;
    private BoolFlag geometry;
    private ByteThirtyValue depth;
    private ExtensionList format;

    #endregion

    #region Clone

    /// <summary>
    /// Copies member-wise, then re-clones each non-null part. The numeric wrappers clone
    /// member-wise, so for example an unchanged Depth still reads 30 in the copy.
    /// </summary>
    public ShapeStyle Clone()
    {
      var result = (ShapeStyle)MemberwiseClone();
      if (opacity != null)
        result.opacity = opacity.Clone();
      if (width != null)
        result.width = width.Clone();
      if (height != null)
        result.height = height.Clone();
      if (rotation != null)
        result.rotation = rotation.Clone();
      if (geometry != null)
        result.geometry = geometry.Clone();
      if (depth != null)
        result.depth = depth.Clone();
      if (format != null)
        result.format = format.Clone();
      return result;
    }

    #endregion

    #region Properties

    public SByteValue Opacity
    {
      get { return opacity; }
      set { opacity = value; }
    }

    public UShortPercentValue Width
    {
      get { return width; }
      set { width = value; }
    }

    public UShortZeroValue Height
    {
      get { return height; }
      set { height = value; }
    }

    public UShortHundredValue Rotation
    {
      get { return rotation; }
      set { rotation = value; }
    }

    public BoolFlag Geometry
    {
      get { return geometry; }
      set { geometry = value; }
    }

    public ByteThirtyValue Depth
    {
      get { return depth; }
      set { depth = value; }
    }

    public ExtensionList Format
    {
      get { return format; }
      set { format = value; }
    }

    #endregion
  }
}
