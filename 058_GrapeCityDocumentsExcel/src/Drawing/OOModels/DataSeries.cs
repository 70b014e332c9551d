/*
 * Collects six nested parts plus two further settings, ArrowType and Alignment, which the
 * constructor sets to DataLabelAnchor.t and ScaleAnchor.ctr. Clone re-clones the six parts when
 * present.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class DataSeries
  {
    #region Fields

    private GroupedExtension position;
    private LegendOptions legend;
    private BoolFlag geometry;
    private ChartOptions3 transform;
    private ShapeContainer outline;
    private ExtensionList format;
    private DataLabelAnchor arrowType;
    private ScaleAnchor alignment;

    #endregion

    #region Clone

    /// <summary>
    /// Copies member-wise, then replaces each non-null part with its Clone result.
    /// </summary>
    public DataSeries Clone()
    {
      // arrowType and alignment get no separate Clone call; the member-wise copy carries them over
      // as they are.
      var result = (DataSeries)MemberwiseClone();
      if (position != null)
        result.position = position.Clone();
      if (legend != null)
        result.legend = legend.Clone();
      if (geometry != null)
        result.geometry = geometry.Clone();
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

    public GroupedExtension Position
    {
      get { return position; }
      set { position = value; }
    }

    public LegendOptions Legend
    {
      get { return legend; }
      set { legend = value; }
    }

    public BoolFlag Geometry
    {
      get { return geometry; }
      set { geometry = value; }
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

    /// <summary>
    /// Without these assignments both fields would start at the default value of their types.
    /// </summary>
    public DataSeries()
    {
      arrowType = DataLabelAnchor.t;
      alignment = ScaleAnchor.ctr;
    }

    public DataLabelAnchor ArrowType
    {
      get { return arrowType; }
      set
      {
        arrowType = value;
      }
    }

    public ScaleAnchor Alignment
    {
      get { return alignment; }
      set
      {
        alignment = value;
      }
    }

    #endregion
  }
}
