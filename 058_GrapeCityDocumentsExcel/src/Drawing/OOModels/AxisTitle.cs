/*
 * Pairs a caption string with an ExtensionGroup font, and copies both through Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class AxisTitle
  {
    #region Fields

    private ExtensionGroup font;
    private string caption;

    #endregion

    #region Clone

    /// <summary>
    /// Copies member-wise, then swaps the shared font reference for font.Clone(); a null font stays
    /// null, and the caption string is shared, which strings allow because they are immutable.
    /// </summary>
    public AxisTitle Clone()
    {
      var result = (AxisTitle)MemberwiseClone();
      if (font != null)
        result.font = font.Clone();
      return result;
    }

    #endregion

    #region Properties

    public ExtensionGroup Font
    {
      get { return font; }
      set { font = value; }
    }

    public string Caption
    {
      get { return caption; }
      set { caption = value; }
    }

    #endregion
  }
}
