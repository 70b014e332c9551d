using System;
using System.Globalization;

namespace GrapeCity.QuaveRen
{
    // Written from its caller (OleDbCommandTextProcessor in ReportEval.cs, a partial class whose other part no part holds).
    public static partial class ReportEval
    {
        private sealed partial class OleDbCommandTextProcessor
        {
            /// <summary>
            /// The literal that stands in for one "?" placeholder: numbers and Booleans as they are (invariant culture),
            /// anything else quoted with single quotes doubled; array values give a comma-separated list of literals.
            /// </summary>
            private static string ParameterValueToOleDbString(object parameterValue)
            {
                if (parameterValue is Array array)
                {
                    var items = new string[array.Length];
                    for (int i = 0; i < items.Length; i++)
                        items[i] = ParameterValueToOleDbString(array.GetValue(i));
                    return string.Join(",", items);
                }
                switch (Type.GetTypeCode(parameterValue?.GetType()))
                {
                    case TypeCode.Empty:
                    case TypeCode.DBNull:
                        return "NULL";
                    case TypeCode.Boolean:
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
                        return Convert.ToString(parameterValue, CultureInfo.InvariantCulture);
                    default:
                        return "'" + Convert.ToString(parameterValue, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
                }
            }
        }
    }
}
