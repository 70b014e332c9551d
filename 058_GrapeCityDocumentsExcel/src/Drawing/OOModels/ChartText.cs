/*
 * Keeps a text string with a fill and an outline part.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ChartText
  {
    #region Fields

    private string text = null;
    private NamedValueGroupSet fill;
    private ExtensionList outline;

    #endregion

    #region Clone

    /// <summary>
    /// Copies member-wise, then re-clones fill and outline when present; the text string stays
    /// shared, which is harmless because strings are immutable.
    /// </summary>
    public ChartText Clone()
    {
      var result = (ChartText)MemberwiseClone();
      if (fill != null)
        result.fill = fill.Clone();
      if (outline != null)
        result.outline = outline.Clone();
      return result;
    }

    #endregion

    #region Properties

    public string Text
    {
      get { return text; }
      set { text = value; }
    }

    public NamedValueGroupSet Fill
    {
      get { return fill; }
      set { fill = value; }
    }

    public ExtensionList Outline
    {
      get { return outline; }
      set { outline = value; }
    }

    #endregion
  }
}
