using System.ComponentModel;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies the types of aggregate functions.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum AggregateFunction : byte
  {
    /// <summary>
    /// Returns the average (arithmetic mean) of a list of values.
    /// </summary>
    AVERAGE = 1,
    /// <summary>
    /// Returns the number of cells that contain numbers within a list of values.
    /// </summary>
    COUNT,
    /// <summary>
    /// Returns the numerical count of values, including error and empty text values.
    /// </summary>
    COUNTA,
    /// <summary>
    /// Returns the maximum value from a list of values.
    /// </summary>
    MAX,
    /// <summary>
    /// Returns the minimum value from a list of values.
    /// </summary>
    MIN,
    /// <summary>
    /// Returns the product (multiplication) of a list of values.
    /// </summary>
    PRODUCT,
    /// <summary>
    /// Returns the estimated standard deviation of a list of values.
    /// </summary>
    STDEV_S,
    /// <summary>
    /// Returns the standard deviation of a list of values. This function applies the
    /// "population" methodology.
    /// </summary>
    STDEV_P,
    /// <summary>
    /// Returns the sum of a list of values.
    /// </summary>
    SUM,
    /// <summary>
    /// Returns the estimated variance of a list of values.
    /// </summary>
    VAR_S,
    /// <summary>
    /// Returns the variance of a list of values. This function applies the "population"
    /// methodology.
    /// </summary>
    VAR_P,
    /// <summary>
    /// Returns the median (the number in the middle of a set of numbers) of a list of values.
    /// </summary>
    MEDIAN,
    /// <summary>
    /// Returns the most common value in a list of values.
    /// </summary>
    MODE_SNGL,
    /// <summary>
    /// Returns the kth largest value in a list of values. For example, returns the fifth
    /// largest value.
    /// </summary>
    LARGE,
    /// <summary>
    /// Returns the kth smallest value in a list values. For example, returns the fifth
    /// smallest value.
    /// </summary>
    SMALL,
    /// <summary>
    /// Calculates the kth percentile of a list of values for a specified percentile.
    /// </summary>
    PERCENTILE_INC,
    /// <summary>
    /// Calculates the kth quartile of a list of values for a specified quartile.
    /// </summary>
    QUARTILE_INC,
    /// <summary>
    /// Calculates the kth percentile of a list of values for a specified percentile.
    /// </summary>
    PERCENTILE_EXC,
    /// <summary>
    /// Calculates the kth quartile of a list of values for a specified quartile.
    /// </summary>
    QUARTILE_EXC,
    // Other names the spreadsheet engine (154) gives the functions above.
    Average = AVERAGE,
    Avg = AVERAGE,
    Count = COUNT,
    CountA = COUNTA,
    Max = MAX,
    Min = MIN,
    Median = MEDIAN,
    Product = PRODUCT,
    StdDev = STDEV_S,
    StdDevP = STDEV_P,
    Sum = SUM,
    Var = VAR_S,
    VarP = VAR_P,
    PERCENTILE = PERCENTILE_INC,
    // Functions of its own statistics that AGGREGATE has no number for.
    Conf = 20,
    FreqD = 21,
    GeoMean = 22,
    HarMean = 23,
    Kurt = 24,
    Pctl = 25,
    Skew = 26,
    Trim = 27,
  }
}
