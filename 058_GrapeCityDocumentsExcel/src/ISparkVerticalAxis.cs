namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents the spark vertical axis.
/// </summary>
public interface ISparkVerticalAxis
{
    /// <summary>
    /// Gets or sets the custom max scale value.
    /// 0.0 to 10^305.23. Otherwise returns zero.
    /// CustomMaxScaleValue property will be reset to 0 when MaxScaleType property 
    /// is set SparkScale.Group or SparkScale.Individual.
    /// </summary>
    double CustomMaxScaleValue { get; set; }

    /// <summary>
    /// Gets or sets the custom min scale value.
    /// 0.0 to 10^305.23. Otherwise returns zero.
    /// CustomMinScaleValue property will be reset to 0 when MinScaleType property 
    /// is set SparkScale.Group or SparkScale.Individual.
    /// </summary>
    double CustomMinScaleValue { get; set; }

    /// <summary>
    /// Gets or sets the SparkScale of the max value.
    /// </summary>
    SparkScale MaxScaleType { get; set; }

    /// <summary>
    /// Gets or sets the SparkScale of the min value.
    /// </summary>
    SparkScale MinScaleType { get; set; }
}
