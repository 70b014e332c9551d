#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Specifies the kinds of the PostValidation 
  /// </summary>
  internal enum PostValidationType
  {
    /// <summary>
    /// List of values and intervals will be used for PostValidation
    /// </summary>
    ValuesAndIntervals,
    /// <summary>
    /// PostValidating event will be usef for PostValidation
    /// </summary>
    PostValidatingEvent,
  }
}
