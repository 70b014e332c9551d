using System;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// A list of possible properties C1InputMask object can export into a
  /// NumericInput object.
  /// </summary>
  [Flags]
  internal enum ParseInfoInheritProperties
  {
    /// <summary>
    /// No properties are exported
    /// </summary>
    None = 0x0000,
    /// <summary>
    /// C1InputMask CaseSensitive property
    /// </summary>
    CaseSensitive = 0x0001,
    /// <summary>
    /// FormatType property of C1DateTimeProvider object assigned to C1InputMask field
    /// </summary>
    FormatType = 0x0002,
    /// <summary>
    /// CustomFormat property of C1DateTimeProvider object assigned to C1InputMask field
    /// </summary>
    CustomFormat = 0x0004,
    /// <summary>
    /// NullText property of C1DateTimeProvider object assigned to C1InputMask field
    /// </summary>
    NullText = 0x0008,
    /// <summary>
    /// C1InputMask EmptyAsNull property
    /// </summary>
    EmptyAsNull = 0x0010,
    /// <summary>
    /// C1InputMask ErrorMessage property
    /// </summary>
    ErrorMessage = 0x0020,
    /// <summary>
    /// TrimStart property of C1DateTimeProvider object assigned to C1InputMask field
    /// </summary>
    TrimStart = 0x0040,
    /// <summary>
    /// TrimEnd property of C1DateTimeProvider object assigned to C1InputMask field
    /// </summary>
    TrimEnd = 0x0080,
    /// <summary>
    /// Mix of all properties above
    /// </summary>
    All = CaseSensitive | FormatType | CustomFormat | NullText |
    EmptyAsNull | ErrorMessage | TrimStart | TrimEnd
  }
}
