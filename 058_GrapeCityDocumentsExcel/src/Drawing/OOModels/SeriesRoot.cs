/*
 * Collects nine nested parts, among them a SymbolHolder, a ResizeModeOption that starts as both, a
 * SizeModeOption that starts as fixedVal, two ExtensionContainer shadows, a brush, a transform and
 * a format. None of them is created by default. Clone starts from a member-wise copy and replaces
 * each non-null part with its own Clone result.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class SeriesRoot
  {
    #region Fields

    private SymbolHolder symbolHolder;
    private ResizeModeOption resize;
    private SizeModeOption size;
    private BoolFlag geometry;
    private ExtensionContainer shadow;
    private ExtensionContainer shadow2;
    private DoubleValue brush;
    private ChartOptions3 transform;
    private ExtensionList format;

    #endregion

    #region Clone

    /// <summary>
    /// Without the per-field Clone calls the copy would share all nine parts with the source,
    /// because member-wise copying moves only references.
    /// </summary>
    public SeriesRoot Clone()
    {
      var result = (SeriesRoot)MemberwiseClone();
      // SymbolHolder, ResizeModeOption and SizeModeOption clone member-wise, so each copy keeps
      // its single setting.
      if (symbolHolder != null)
        result.symbolHolder = symbolHolder.Clone();
      if (resize != null)
        result.resize = resize.Clone();
      if (size != null)
        result.size = size.Clone();
      if (geometry != null)
        result.geometry = geometry.Clone();
      if (shadow != null)
        result.shadow = shadow.Clone();
      if (shadow2 != null)
        result.shadow2 = shadow2.Clone();
      if (brush != null)
        result.brush = brush.Clone();
      if (transform != null)
        result.transform = transform.Clone();
      if (format != null)
        result.format = format.Clone();
      return result;
    }

    #endregion

    #region Properties

    public SymbolHolder SymbolHolder
    {
      get { return symbolHolder; }
      set { symbolHolder = value; }
    }

    public ResizeModeOption Resize
    {
      get { return resize; }
      set { resize = value; }
    }

    public SizeModeOption Size
    {
      get { return size; }
      set { size = value; }
    }

    public BoolFlag Geometry
    {
      get { return geometry; }
      set { geometry = value; }
    }

    public ExtensionContainer Shadow
    {
      get { return shadow; }
      set { shadow = value; }
    }

    public ExtensionContainer Shadow2
    {
      get { return shadow2; }
      set { shadow2 = value; }
    }

    public DoubleValue Brush
    {
      get { return brush; }
      set { brush = value; }
    }

    public ChartOptions3 Transform
    {
      get { return transform; }
      set { transform = value; }
    }

    public ExtensionList Format
    {
      get { return format; }
      set { format = value; }
    }

    #endregion
  }
}
