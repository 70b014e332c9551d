/*
 * Base model that holds thirteen shape settings: seven BoolFlag parts, a FlaggedText body, a
 * transform, an outline, a MarkerRef, a name string and a TextFlags alt text. ChartGroup and
 * GroupShape derive from it and call its Clone before they copy their own extra parts.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ShapeBase
  {
    #region Fields

    private BoolFlag geometry;
    private FlaggedText textBody;
    private ChartOptions3 transform;
    private ShapeContainer outline;
    private MarkerRef marker;
    private BoolFlag fill;
    private BoolFlag line;
    private BoolFlag shadow;
    private BoolFlag glow;
    private BoolFlag softEdge;
    private BoolFlag effect;
    private string name;
    private TextFlags altText;

    #endregion

    #region Clone

    /// <summary>
    /// Not virtual, so a derived class's Clone calls this one and then adds its own fields. A call
    /// through a ShapeBase reference stops here and leaves the derived parts shared with the
    /// source.
    /// </summary>
    public ShapeBase Clone()
    {
      // MemberwiseClone creates an object of the runtime type, for example a GroupShape, which
      // lets the derived Clone methods cast the result back.
      var result = (ShapeBase)MemberwiseClone();
      if (geometry != null)
        result.geometry = geometry.Clone();
      if (textBody != null)
        result.textBody = textBody.Clone();
      if (transform != null)
        result.transform = transform.Clone();
      if (outline != null)
        result.outline = outline.Clone();
      if (marker != null)
        result.marker = marker.Clone();
      if (fill != null)
        result.fill = fill.Clone();
      if (line != null)
        result.line = line.Clone();
      if (shadow != null)
        result.shadow = shadow.Clone();
      if (glow != null)
        result.glow = glow.Clone();
      if (softEdge != null)
        result.softEdge = softEdge.Clone();
      if (effect != null)
        result.effect = effect.Clone();
      // The name string is the one field left shared, which its immutability makes harmless.
      if (altText != null)
        result.altText = altText.Clone();
      return result;
    }

    #endregion

    #region Properties

    public BoolFlag Geometry
    {
      get { return geometry; }
      set { geometry = value; }
    }

    public FlaggedText TextBody
    {
      get { return textBody; }
      set { textBody = value; }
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

    public MarkerRef Marker
    {
      get { return marker; }
      set { marker = value; }
    }

    public BoolFlag Fill
    {
      get { return fill; }
      set { fill = value; }
    }

    public BoolFlag Line
    {
      get { return line; }
      set { line = value; }
    }

    public BoolFlag Shadow
    {
      get { return shadow; }
      set { shadow = value; }
    }

    public BoolFlag Glow
    {
      get { return glow; }
      set { glow = value; }
    }

    public BoolFlag SoftEdge
    {
      get { return softEdge; }
      set { softEdge = value; }
    }

    public BoolFlag Effect
    {
      get { return effect; }
      set { effect = value; }
    }

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public TextFlags AltText
    {
      get { return altText; }
      set { altText = value; }
    }

    #endregion
  }
}
