namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Interface to provide complete validation of component property value.
  /// Because collection related to several attributes - some of their can not be set explicitly from resulting value - we need some active interace
  /// with container to get full set of values that may set together in one transaction.
  /// </summary>
  public interface ICustomPropertyValueValidator
  {
    /// <summary>
    /// Validate value of specific properties. If property is not valid - set to all valid values, or remove from list if
    /// current values can not be sasfisied with collection state.
    /// </summary>
    /// <param name="value">Set of properies supported by component.</param>
    void Validate(object value);

    /// <summary>
    /// Provides some fair property set values that allw for any component of collection to get at least one suitable value.
    /// </summary>
    /// <returns>"Fair" value of properties </returns>
    object GetAnyValidValue();
  }
}
