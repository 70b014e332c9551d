using System;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Enumerates available properites to export to NumericEdit object
  /// </summary>
  [Flags]
  internal enum PostValidationInheritProperties
  {
    /// <summary>
    /// Nothing exported
    /// </summary>
    None = 0x0000,
    /// <summary>
    /// CaseSensetive of C1InputMask is exported
    /// </summary>
    CaseSensitive = 0x0001,
    /// <summary>
    /// C1InputMask ErrorMessage is exported
    /// </summary>
    ErrorMessage = 0x0020,
    /// <summary>
    /// Mix of all properties above
    /// </summary>
    All = CaseSensitive | ErrorMessage,
  }
}
