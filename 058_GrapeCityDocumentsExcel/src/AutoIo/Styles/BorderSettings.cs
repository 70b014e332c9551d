/*
 * Holds three optional border values, a thickness, a WorksheetStyles StyleEntry and a color, as
 * plain get and set properties that store what they are given with no validation.
 */
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class BorderSettings
  {
    private int? thickness;
    private WorksheetStyles.StyleEntry border;
    /// <summary>
    /// Color is a nullable int, so any int, negative ones included, is stored as given.
    /// </summary>
    private int? color;

    public int? Thickness
    {
      get
      {
        return this.thickness;
      }
      set
      {
        this.thickness = value;
      }
    }

    public WorksheetStyles.StyleEntry Border
    {
      get
      {
        return this.border;
      }
      set
      {
        this.border = value;
      }
    }

    public int? Color
    {
      get
      {
        return this.color;
      }
      set
      {
        this.color = value;
      }
    }
  }
}
