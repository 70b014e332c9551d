/*
 * Pairs a PlotArea body with an ExtensionList format.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class LegendOptions
  {
    #region Fields

    private PlotArea body;
    private ExtensionList format;

    #endregion

    #region Clone

    /// <summary>
    /// Re-clones the body and format when present, so the copy holds neither source instance;
    /// PlotArea.Clone goes on to copy its own nested parts.
    /// </summary>
    public LegendOptions Clone()
    {
      var result = (LegendOptions)MemberwiseClone();
      if (body != null)
        result.body = body.Clone();
      if (format != null)
        result.format = format.Clone();
      return result;
    }

    #endregion

    #region Properties

    public PlotArea Body
    {
      get { return body; }
      set { body = value; }
    }

    public ExtensionList Format
    {
      get { return format; }
      set { format = value; }
    }

    #endregion
  }
}
