/*
 * Holds an optional number and optional text for display.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class NumberOrTextValue
  {
    #region Properties

    public double? NumericValue {
      get; set;
    }

    public string TextValue {
      get;
      set;
    }
    #endregion

    #region Static members
    /// <summary>
    /// Text wins over the number, so TextValue "a" with NumericValue 2 gives "a"; null text gives
    /// "2"; a null object or neither value set gives null.
    /// </summary>
    public static string ToDisplayString(NumberOrTextValue me)
    {
      if (me == null)
        return null;

      if (me.TextValue != null)
        return me.TextValue;

      if (me.NumericValue.HasValue)
        return me.NumericValue.ToString();

      return null;
    }
    #endregion

  }
}
