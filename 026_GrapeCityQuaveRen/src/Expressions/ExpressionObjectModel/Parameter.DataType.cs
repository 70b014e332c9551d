using System;

namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
    // Written from its callers in Parameter.cs (value validation and ConvertValueToDataType), declared in no part.
    public sealed partial class Parameter
    {
        /// <summary>
        /// The parameter type of a value's runtime type: integral numbers are Integer, floating and decimal numbers
        /// Float; anything that is not a Boolean, DateTime or number counts as String.
        /// </summary>
        private static ParameterType DetermineParameterType(object value)
        {
            switch (Type.GetTypeCode(value?.GetType()))
            {
                case TypeCode.Boolean:
                    return ParameterType.Boolean;
                case TypeCode.DateTime:
                    return ParameterType.DateTime;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return ParameterType.Integer;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return ParameterType.Float;
                default:
                    return ParameterType.String;
            }
        }
    }
}
