using System;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Enumerates the date related styles.
  /// </summary>
  [Flags]
  internal enum DateTimeStyles
  {
    /// <summary>
    /// Represents nothing.
    /// </summary>
    None = 0,
    /// <summary>
    /// Allows inner white characters.
    /// </summary>
    AllowInnerWhite = 0x00000004,
    /// <summary>
    /// Allows leading white characters.
    /// </summary>
    AllowLeadingWhite = 0x00000001,
    /// <summary>
    /// Allows trailing white characters.
    /// </summary>
    AllowTrailingWhite = 0x00000002,
    /// <summary>
    /// Allows all white characters.
    /// </summary>
    AllowWhiteSpaces = AllowLeadingWhite | AllowTrailingWhite | AllowInnerWhite,
    /// <summary>
    /// Default DateTime values start from 1/1/0001 (1 January AD 1) and not from current date.
    /// </summary>
    NoCurrentDateDefault = 0x00000008,
  }
}
