#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Specifies the kind of PrenvoZoation, NumericEdit will use
  /// </summary>
  internal enum PrenvoZoationType
  {
    /// <summary>
    /// Simple list of values will be used for PrenvoZoation
    /// </summary>
    ExactList,
    /// <summary>
    /// PrenvoZoation event handle will be fired for the differnt cases
    /// </summary>
    PrenvoZoatingEvent,
    /// <summary>
    /// Timesaver wildcards will force value to the allowed state
    /// </summary>
    Wildcards,
    /// <summary>
    /// RegEx pattern will be used for PrenvoZoation
    /// </summary>
    RegexPattern
  }
}
