/*
 * Carries a nullable double and a string that render as one display string.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class NumericTextValue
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
    /// Returns TextValue when it is non-null, otherwise the number through the current culture, so
    /// 1.5 may print as "1,5"; a null object or no value gives null.
    /// </summary>
    public static string ToDisplayString(NumericTextValue me)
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
