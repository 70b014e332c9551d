/*
 * Groups a ChartText title with line, marker, label and tooltip parts of different types. Clone
 * copies member-wise, then replaces each non-null part with that part's own Clone, so the copy
 * does not hold the same part instances as the source.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ChartSeries
  {
    #region Fields

    private ChartText title;
    private ExtensionContent line;
    private ExtensionPart marker;
    private ExtensionGroup label;
    private NamedValueSet tooltip;
    #endregion

    #region Clone

    public ChartSeries Clone()
    {
      // Every field is a reference, and each one is re-cloned below; a null field stays null.
      var result = (ChartSeries)MemberwiseClone();
      if (title != null)
        result.title = title.Clone();
      if (line != null)
        result.line = line.Clone();
      if (marker != null)
        result.marker = marker.Clone();
      if (label != null)
        result.label = label.Clone();
      if (tooltip != null)
        result.tooltip = tooltip.Clone();
      return result;
    }

    #endregion

    #region Properties

    public ChartText Title
    {
      get { return title; }
      set { title = value; }
    }

    public ExtensionContent Line
    {
      get { return line; }
      set { line = value; }
    }

    public ExtensionPart Marker
    {
      get { return marker; }
      set { marker = value; }
    }

    public ExtensionGroup Label
    {
      get { return label; }
      set { label = value; }
    }

    public NamedValueSet Tooltip
    {
      get { return tooltip; }
      set { tooltip = value; }
    }

    #endregion
  }
}
