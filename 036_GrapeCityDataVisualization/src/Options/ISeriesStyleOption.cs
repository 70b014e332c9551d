namespace GrapeCity.DataVisualization.Options {
  /// <summary>
  /// Represents interface 'ISeriesStyleOption'.
  /// </summary>
  public interface ISeriesStyleOption: IDataPointStyleOption,IOption
  {
    /// <summary>
    /// Get or set the clrType of the value field.
    /// </summary>
    string valueField { get; set; }

    /// <summary>
    /// The clrType of the key.
    /// </summary>
    DataValueType key { get; set; }

    /// <summary>
    /// Nullable, so symbol display can stay unset for this series.
    /// </summary>
    bool? symbols { get; set; }
  }
}
