namespace GrapeCity.DataVisualization.Options {
  /// <summary>
  /// range field encoding option
  /// </summary>
  public interface IRangeFieldValueEncodingOption
      :IValueEncodingOption,IOption {
    /// <summary>
    /// the range encoding
    /// </summary>
    IRangeFieldOption field { get; set; }

    /// <summary>
    /// the range encoding label
    /// </summary>
    IRangeFieldOption label { get; set; }

    /// <summary>
    /// Optional aggregate; excludeNulls is always set.
    /// </summary>
    Aggregate? aggregate { get; set; }

    bool excludeNulls { get; set; }
  }
}
