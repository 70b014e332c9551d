#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Enumerates posible restrictions of types to convert
  /// </summary>
  internal enum TypeRestriction
  {
    /// <summary>
    /// It is possible to convert any types
    /// </summary>
    AnyType,
    /// <summary>
    /// It is possible to convert only types: Byte, 
    /// SByte, Int16, Int32, Int64, UInt16, UInt32, UInt64, Single, Double, 
    /// Decimal, Char and String
    /// </summary>
    Numbers,
    /// <summary>
    /// It is possible to convert DateTime type only
    /// </summary>
    DateTime,
  }
}
