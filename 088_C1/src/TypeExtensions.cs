/*
 * Reports whether a type's type code is one of the eleven built-in numeric codes.
 */
using System;

#nullable disable

internal static class TypeExtensions
{
  internal static bool IsNumericType(this Type type)
  {
    // An enum reports the code of its underlying type and so counts as numeric; Char, Boolean and
    // nullable types return false.
    switch (Type.GetTypeCode(type))
    {
      case TypeCode.SByte:
      case TypeCode.Byte:
      case TypeCode.Int16:
      case TypeCode.UInt16:
      case TypeCode.Int32:
      case TypeCode.UInt32:
      case TypeCode.Int64:
      case TypeCode.UInt64:
      case TypeCode.Single:
      case TypeCode.Double:
      case TypeCode.Decimal:
        return true;
      default:
        return false;
    }
  }
}
