/*
 * Holds a nullable number and text and reduces them to a double, with 0 as the fallback.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class NumericValueSource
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
    /// NumericValue wins; otherwise the text goes through double.TryParse, so "7" gives 7.
    /// Unparsable text, a null object or no value all give 0, the same result as a real zero.
    /// </summary>
    internal static double ToDouble(NumericValueSource me)
    {
      if (me == null)
        return 0;

      if (me.NumericValue != null)
        return me.NumericValue.Value;

      if (me.TextValue != null && double.TryParse(me.TextValue, out double v))
        return v;

      return 0;
    }
    #endregion
  }
}
