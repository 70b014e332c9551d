/*
 * Maps a CLR type to a semantic data type by its TypeCode.
 */
namespace QuaveRen.Server.RestApi
{
  using System;
  using DataModel.SemanticModeling.Definition;

  internal static class TypeConversionsExtension
  {
    public static DataType ToSemanticType(this Type type)
    {
      // An int gives TypeCode.Int32 and so maps to Integer; all signed and unsigned integer widths
      // share Integer, and char joins String.
      switch (Type.GetTypeCode(type))
      {
        case TypeCode.Boolean:
          return DataType.Boolean;
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
          return DataType.Integer;
        case TypeCode.Char:
        case TypeCode.String:
          return DataType.String;
        case TypeCode.DateTime:
          return DataType.DateTime;
        case TypeCode.Decimal:
          return DataType.Decimal;
        case TypeCode.Single:
        case TypeCode.Double:
          return DataType.Float;
      }

      // Object, DBNull, Empty and any type with an unlisted code, such as Guid, reach this throw.
      throw new NotSupportedException("Procedure parameter type is not supported.");
    }
  }
}
