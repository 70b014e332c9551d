using System;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Specifies which properties of the base C1InputMask will be inherited by the 
  /// derived one.
  /// </summary>
  [Flags]
  internal enum MaskInfoInheritProperties
  {
    /// <summary>
    /// No properties will be inherited. C1InputMask's specified properties are ignored.
    /// </summary>
    None = 0x0000,
    /// <summary>
    /// C1InputMask's CaseSensitive property will be inherited.
    /// </summary>
    CaseSensitive = 0x0001,
    /// <summary>
    /// C1InputMask's EmptyAsNull property will be inherited.
    /// </summary>
    EmptyAsNull = 0x0010,
    /// <summary>
    /// C1InputMask's ErrorMessage property will be inherited.
    /// </summary>
    ErrorMessage = 0x0020,
    /// <summary>
    /// Default value. The sum of the following properties will be inherited: 
    /// CaseSensitive, EmptyAsNull, ErrorMessage.
    /// </summary>
    All = CaseSensitive | EmptyAsNull | ErrorMessage,
  }
}
