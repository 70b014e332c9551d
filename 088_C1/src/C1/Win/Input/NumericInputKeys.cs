using System;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Possible keys translated into native numeric operations. Keys not handled by 
  /// NumericEdit are passed onto underlined native EditBox control for default processing.
  /// </summary>
  [Flags]
  internal enum NumericInputKeys
  {
    /// <summary>
    /// Nothing enabled
    /// </summary>
    None = 0x0000,
    /// <summary>
    /// Standard F2 key increments value on Step value
    /// </summary>
    F2 = 0x0001,
    /// <summary>
    /// Standard F3 key decrements value on Step value
    /// </summary>
    F3 = 0x0002,
    /// <summary>
    /// Standard F4 key negates value
    /// </summary>
    F4 = 0x0004,
    /// <summary>
    /// Standard F9 key copies value into clipboard
    /// </summary>
    F9 = 0x0008,
    /// <summary>
    /// '-' key negates value
    /// </summary>
    Minus = 0x0010,
    /// <summary>
    /// '+' key makes value positive
    /// </summary>
    Plus = 0x0020,
    /// <summary>
    /// Pressing comma or decimal point key sets cursor after the decimal point (support
    /// for European keyboard)
    /// </summary>
    Decimal = 0x0040,
    /// <summary>
    /// 'x' key increments value on Step value
    /// </summary>
    X = 0x0080,
    /// <summary>
    /// F9, '-', '+', decimal point and 'x' keys
    /// </summary>
    Standard = F9 | Minus | Plus | Decimal | X,
    /// <summary>
    /// all possible keys 
    /// </summary>
    All = 0x00FF,
  }
}
