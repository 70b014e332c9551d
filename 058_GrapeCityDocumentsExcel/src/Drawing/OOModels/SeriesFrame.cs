/*
 * Collects a name and eleven nested parts. Among them are OptionalValue and OptionalByte, whose
 * HasValue flags separate set values from unset ones, a ByteTwoValue that starts at 2, three
 * DoubleValue brushes, two BoolFlag parts, a LabelBox and a format. Clone copies member-wise and
 * then re-clones each non-null part.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class SeriesFrame
  {
    #region Fields

    private string name = null;
    private ChartOptions3 transform;
    private OptionalValue optional;
    private ByteTwoValue byteTwo;
    private OptionalByte optionalByte;
    private DoubleValue brush;
    private DoubleValue brush2;
    private DoubleValue brush3;

    private BoolFlag geometry;
    private BoolFlag geometry2;
    private LabelBox labelBox;
    private ExtensionList format;

    #endregion

    #region Clone

    /// <summary>
    /// The name string is left shared by the member-wise copy, which strings allow because they are
    /// immutable.
    /// </summary>
    public SeriesFrame Clone()
    {
      // Every other field is a reference, so each one is replaced below by its Clone result or
      // left null.
      var result = (SeriesFrame)MemberwiseClone();
      if (transform != null)
        result.transform = transform.Clone();
      if (optional != null)
        result.optional = optional.Clone();
      if (byteTwo != null)
        result.byteTwo = byteTwo.Clone();
      // OptionalByte.Clone is member-wise, so the copy keeps both the byte and its HasValue flag;
      // an unset 0 stays unset.
      if (optionalByte != null)
        result.optionalByte = optionalByte.Clone();
      if (brush != null)
        result.brush = brush.Clone();
      if (brush2 != null)
        result.brush2 = brush2.Clone();
      if (brush3 != null)
        result.brush3 = brush3.Clone();
      if (geometry != null)
        result.geometry = geometry.Clone();
      if (geometry2 != null)
        result.geometry2 = geometry2.Clone();
      // LabelBox.Clone in turn copies its own nested parts, so the whole label subtree is rebuilt.
      if (labelBox != null)
        result.labelBox = labelBox.Clone();
      if (format != null)
        result.format = format.Clone();
      return result;
    }

    #endregion

    #region Properties

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public ChartOptions3 Transform
    {
      get { return transform; }
      set { transform = value; }
    }

    public OptionalValue Optional
    {
      get { return optional; }
      set { optional = value; }
    }

    public ByteTwoValue ByteTwo
    {
      get { return byteTwo; }
      set { byteTwo = value; }
    }

    public OptionalByte OptionalByte
    {
      get { return optionalByte; }
      set { optionalByte = value; }
    }

    public DoubleValue Brush
    {
      get { return brush; }
      set { brush = value; }
    }

    public DoubleValue Brush2
    {
      get { return brush2; }
      set { brush2 = value; }
    }

    public DoubleValue Brush3
    {
      get { return brush3; }
      set { brush3 = value; }
    }

    public BoolFlag Geometry
    {
      get { return geometry; }
      set { geometry = value; }
    }

    public BoolFlag Geometry2
    {
      get { return geometry2; }
      set { geometry2 = value; }
    }

    public LabelBox LabelBox
    {
      get { return labelBox; }
      set { labelBox = value; }
    }

    public ExtensionList Format
    {
      get { return format; }
      set { format = value; }
    }

    #endregion
  }
}
