/*
 * Collects a LabelPlacementOptions, four ScaleOptions, four DoubleValue parts and an
 * ExtensionList.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class PlotArea
  {
    #region Fields

    private LabelPlacementOptions layout;
    private ScaleOptions frame;
    private ScaleOptions grid;
    private ScaleOptions wall;
    private ScaleOptions floor;
    private DoubleValue lineStyle;
    private DoubleValue barStyle;
    private DoubleValue ribbon;
    private DoubleValue shadow;
    private ExtensionList geometry;

    #endregion

    #region Clone

    /// <summary>
    /// Copies member-wise, then replaces each of the ten parts with its own Clone when present.
    /// Frame, grid, wall and floor are cloned one by one, so each keeps its own Unit.
    /// </summary>
    public PlotArea Clone()
    {
      var result = (PlotArea)MemberwiseClone();
      if (layout != null)
        result.layout = layout.Clone();
      if (frame != null)
        result.frame = frame.Clone();
      if (grid != null)
        result.grid = grid.Clone();
      if (wall != null)
        result.wall = wall.Clone();
      if (floor != null)
        result.floor = floor.Clone();
      if (lineStyle != null)
        result.lineStyle = lineStyle.Clone();
      if (barStyle != null)
        result.barStyle = barStyle.Clone();
      if (ribbon != null)
        result.ribbon = ribbon.Clone();
      if (shadow != null)
        result.shadow = shadow.Clone();
      if (geometry != null)
        result.geometry = geometry.Clone();
      return result;
    }

    #endregion

    #region Properties

    public LabelPlacementOptions Layout
    {
      get { return layout; }
      set { layout = value; }
    }

    public ScaleOptions Frame
    {
      get { return frame; }
      set { frame = value; }
    }

    public ScaleOptions Grid
    {
      get { return grid; }
      set { grid = value; }
    }

    public ScaleOptions Wall
    {
      get { return wall; }
      set { wall = value; }
    }

    public ScaleOptions Floor
    {
      get { return floor; }
      set { floor = value; }
    }

    public DoubleValue LineStyle
    {
      get { return lineStyle; }
      set { lineStyle = value; }
    }

    public DoubleValue BarStyle
    {
      get { return barStyle; }
      set { barStyle = value; }
    }

    public DoubleValue Ribbon
    {
      get { return ribbon; }
      set { ribbon = value; }
    }

    public DoubleValue Shadow
    {
      get { return shadow; }
      set { shadow = value; }
    }

    public ExtensionList Geometry
    {
      get { return geometry; }
      set { geometry = value; }
    }

    #endregion
  }
}
