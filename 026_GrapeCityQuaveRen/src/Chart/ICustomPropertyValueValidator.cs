namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Provides functions to validate new values when a value of a 
  /// CustomCollectableProperty is set.
  /// </summary>
  public interface ICustomPropertyValueValidator
  {
    /// <summary>
    /// Validates the value.
    /// </summary>
    /// <param name="value">The value to validate.</param>
    void Validate(object value);

    /// <summary>
    /// Gets any valid value.
    /// </summary>
    object GetAnyValidValue();
  }
}
