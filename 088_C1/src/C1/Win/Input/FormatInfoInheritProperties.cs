using System;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Specifies which properties of the base C1InputMask will be inherited by the 
  /// derived one.
  /// </summary>
  [Flags]
  internal enum FormatInfoInheritProperties
  {
    /// <summary>
    /// No properties will be inherited. C1InputMask's specified properties are ignored.
    /// </summary>
    None = 0x0000,
    /// <summary>
    /// C1InputMask's FormatType property will be inherited.
    /// </summary>
    FormatType = 0x0002,
    /// <summary>
    /// C1InputMask's CustomFormat property will be inherited.
    /// </summary>
    CustomFormat = 0x0004,
    /// <summary>
    /// C1InputMask's NullText property will be inherited.
    /// </summary>
    NullText = 0x0008,
    /// <summary>
    /// C1InputMask's EmptyAsNull property will be inherited.
    /// </summary>
    EmptyAsNull = 0x0010,
    /// <summary>
    /// C1InputMask's TrimStart property will be inherited.
    /// </summary>
    TrimStart = 0x0040,
    /// <summary>
    /// C1InputMask's TrimEnd property will be inherited.
    /// </summary>
    TrimEnd = 0x0080,
    /// <summary>
    /// C1InputMask's CalendarType property will be inherited.
    /// </summary>
    CalendarType = 0x0100,
    /// <summary>
    /// Default value. The sum of the following properties will be inherited: 
    /// FormatType, CustomFormat, NullText,
    /// EmptyAsNull, TrimStart, TrimEnd, CalendarType.
    /// </summary>
    All = FormatType | CustomFormat | NullText |
      EmptyAsNull | TrimStart | TrimEnd | CalendarType,
  }
}
