/*
 * Collects six nested parts, among them a FlaggedText, and copies them through Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class LabelBox
  {
    #region Fields

    private LegendOptions legend;
    private GroupedExtension position;
    private FlaggedText text;
    private ChartOptions3 transform;
    private ShapeContainer outline;
    private ExtensionList format;

    #endregion

    #region Clone

    /// <summary>
    /// Copies member-wise, then replaces each non-null part with its Clone result. For the
    /// FlaggedText that result is itself a member-wise copy, so its Visible and VisibleSet flags
    /// carry over.
    /// </summary>
    public LabelBox Clone()
    {
      var result = (LabelBox)MemberwiseClone();
      if (legend != null)
        result.legend = legend.Clone();
      if (position != null)
        result.position = position.Clone();
      if (text != null)
        result.text = text.Clone();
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

    public LegendOptions Legend
    {
      get { return legend; }
      set { legend = value; }
    }

    public GroupedExtension Position
    {
      get { return position; }
      set { position = value; }
    }

    public FlaggedText Text
    {
      get { return text; }
      set { text = value; }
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
