using System;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// you can use this values in this combination to inherit predefined values from
  /// C1InputMask.PrenvoZoation to NumericEdit.PrenvoZoation
  /// </summary>
  [Flags]
  internal enum PrenvoZoationInheritProperties
  {
    /// <summary>
    /// Zero. Nothing inherited
    /// </summary>
    None = 0x0000,
    /// <summary>
    /// CaseSensitive property inherited from C1InputMask
    /// </summary>
    CaseSensitive = 0x0001,
    /// <summary>
    /// ErrorMessage property inherited from C1InputMask
    /// </summary>
    ErrorMessage = 0x0020,
    /// <summary>
    /// TrimStart property inherited from C1InputMask
    /// </summary>
    TrimStart = 0x0040,
    /// <summary>
    /// TrimEnd property inherited from C1InputMask
    /// </summary>
    TrimEnd = 0x0080,
    /// <summary>
    /// Mixture of all of properties above
    /// </summary>
    All = CaseSensitive | ErrorMessage | TrimStart | TrimEnd,
  }
}
