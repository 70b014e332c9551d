namespace GrapeCity.DataVisualization.Options {
  /// <summary>
  /// Represents internal interface 'IInternalSeriesStyleOption'.
  /// </summary>
  public interface IInternalSeriesStyleOption : IInternalDataPointStyleOption, IOption {
    /// <summary>
    /// Gets the clrType of value field
    /// </summary>
    /// <returns>string</returns>
    string _getValueField();

    /// <summary>
    /// Sets the clrType of value field
    /// </summary>
    /// <param name="value">string</param>
    void _setValueField(string value);

    /// <summary>
    /// The clrType of the key
    /// </summary>
    /// <returns>DataValueType</returns>
    DataValueType _getKey();

    /// <summary>
    /// The clrType of the key
    /// </summary>
    /// <param name="value">DataValueType</param>
    void _setKey(DataValueType value);

    /// <summary>
    /// Nullable so a series can leave symbol display unset rather than forcing on or off.
    /// </summary>
    bool? _getSymbols();
    void _setSymbols(bool? value);
  }
}
