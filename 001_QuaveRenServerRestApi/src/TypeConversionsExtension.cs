/*
 * Maps a CLR type to the semantic DataType through its TypeCode. Every integer width, signed or
 * unsigned, maps to Int64. Char joins String, and Single joins Double.
 */
using System;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi
{
    internal static class TypeConversionsExtension
    {
        public static DataType ToSemanticType(this Type type)
        {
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
                    return DataType.Int64;
                case TypeCode.Char:
                case TypeCode.String:
                    return DataType.String;
                case TypeCode.DateTime:
                    return DataType.DateTime;
                case TypeCode.Decimal:
                    return DataType.Decimal;
                case TypeCode.Single:
                case TypeCode.Double:
                    return DataType.Double;
                // Object, DBNull and Empty type codes throw. A Nullable<T> reports
                // TypeCode.Object, so it throws too.
                default:
                    throw new NotSupportedException("Procedure parameter type is not supported.");
            }
        }
    }
}
