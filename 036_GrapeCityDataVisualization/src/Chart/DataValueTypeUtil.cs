/*
 * Wraps raw values as DataValueType, unwraps them, checks which kind a wrapper holds and coerces
 * it to a boolean, number, string or Date. The coercions come in two forms: strict ones throw
 * RuntimeError on a kind mismatch, and the OrNull ones return null instead. Equality for both
 * comparers goes through _equals, which defers to DataValueType.Equals, so there is one rule for
 * single values and arrays.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DataValueTypeEqualityComparer : IEqualityComparer<DataValueType?>
    {
        public static readonly _DataValueTypeEqualityComparer _dataValueTypeEqualityComparer = new _DataValueTypeEqualityComparer();

        /// <summary>
        /// The array comparer is built from the element comparer, so it must stay below it: static
        /// initializers run in textual order, and swapping them would pass null.
        /// </summary>
        public static readonly _ArrayEqualityComparer<DataValueType?> _dataValueTypeArrayEqualityComparer = new _ArrayEqualityComparer<DataValueType?>(_dataValueTypeEqualityComparer);

        public bool _equalsWith(DataValueType? a, DataValueType? b)
        {
            return _DataValueTypeUtil._equals(a, b);
        }
    }

    internal static class _DataValueTypeUtil
    {
        /// <summary>
        /// Null gives null, and an existing DataValueType is returned as is rather than wrapped
        /// again. Strings, numbers, booleans and dates are wrapped, and anything else (for example
        /// a list) gives null.
        /// </summary>
        public static DataValueType? _createDataValueType(object? a)
        {
            if (a == null)
            {
                return null;
            }

            if (a is DataValueType b)
            {
                return b;
            }

            string valueType = Functions.TypeOf(a);

            if (valueType == "string")
            {
                return new DataValueType(a);
            }

            if (valueType == "number")
            {
                return new DataValueType(a);
            }

            if (valueType == "boolean")
            {
                return new DataValueType(a);
            }

            // Dates are tested only after the primitive kinds have been ruled out by
            // Functions.TypeOf.
            if (_AnyTypeExtension._isDate(a))
            {
                return new DataValueType(a);
            }

            return null;
        }

        public static object? _get(DataValueType? a)
        {
            if (a == null)
            {
                return null;
            }

            return a.Value;
        }

        /// <summary>
        /// Builds a new dictionary with the same keys, and each null wrapper becomes a null value.
        /// </summary>
        public static Dictionary<string, object?> _get(Dictionary<string, DataValueType?> a)
        {
            var dic = new Dictionary<string, object?>();

            foreach (var item in a)
            {
                dic[item.Key] = _get(item.Value);
            }

            return dic;
        }

        public static bool _isString(DataValueType? a)
        {
            return Functions.TypeOf(a) == "string";
        }

        /// <summary>
        /// Unlike the other kind checks, this one reads Value directly and treats null as false.
        /// </summary>
        public static bool _isDate(this DataValueType? a)
        {
            if (a == null)
            {
                return false;
            }

            return a.Value is Date;
        }

        public static bool _isNumber(DataValueType? a)
        {
            return Functions.TypeOf(a) == "number";
        }

        public static bool _isBoolean(DataValueType? a)
        {
            return Functions.TypeOf(a) == "boolean";
        }

        /// <summary>
        /// Applies truthiness by kind: a number is true unless it is 0 or NaN (2.5 gives true, 0
        /// gives false), a string is true unless empty, a boolean is itself and a date is always
        /// true.
        /// </summary>
        public static bool _toBoolean(DataValueType? a)
        {
            if (a == null)
            {
                return false;
            }

            switch (a.Type)
            {
                case DataValueType._typeNumber:
                    {
                        double b = a.valueOf();

                        return b != 0 && !Functions.isNaN(b);
                    }

                case DataValueType._typeString:
                    return a.toString() != "";
                case DataValueType._typeBoolean:
                    return (bool)a.Value;
                case DataValueType._typeDate:
                    return true;
            }

            // Reached only when Type matches none of the four kinds handled above.
            throw new RuntimeError(ErrorCode._ExpressionCalculatorFactory_CouldnotCalculateValue, a);
        }

        /// <summary>
        /// Does no coercion: only a boolean kind gives a value, so a number 1 or the string "true"
        /// still gives null.
        /// </summary>
        public static bool? _toBooleanOrNull(DataValueType? a)
        {
            if (a == null)
            {
                return null;
            }

            if (Functions.TypeOf(a) == "boolean")
            {
                return (bool)a.Value;
            }

            return null;
        }

        /// <summary>
        /// Takes a non-nullable wrapper and throws when it holds anything but a Date.
        /// </summary>
        public static Date _asDate(DataValueType a)
        {
            if (a.Value is Date)
            {
                return (Date)a;
            }

            throw new RuntimeError(ErrorCode._ExpressionCalculatorFactory_CouldnotCalculateValue, a);
        }

        public static Date? _asDateOrNull(DataValueType? a)
        {
            if (a == null)
            {
                return null;
            }

            if (a.Value is Date)
            {
                return (Date)a!;
            }

            return null;
        }

        /// <summary>
        /// Strict form: any kind other than number raises RuntimeError instead of being converted,
        /// and _asNumberOrNull gives null in that case.
        /// </summary>
        public static double _asNumber(DataValueType? a)
        {
            if (Functions.TypeOf(a) == "number")
            {
                return (double)a!;
            }

            throw new RuntimeError(ErrorCode._ExpressionCalculatorFactory_CouldnotCalculateValue, a!);
        }

        public static double? _asNumberOrNull(DataValueType? a)
        {
            if (a == null)
            {
                return null;
            }

            if (Functions.TypeOf(a) == "number")
            {
                return (double?)a;
            }

            return null;
        }

        /// <summary>
        /// Strict form like _asNumber: a non-string kind throws, and numbers are not turned into
        /// text.
        /// </summary>
        public static string _asString(DataValueType? a)
        {
            if (Functions.TypeOf(a) == "string")
            {
                return (string)a!;
            }

            throw new RuntimeError(ErrorCode._ExpressionCalculatorFactory_CouldnotCalculateValue, a!);
        }

        public static string? _asStringOrNull(DataValueType? a)
        {
            if (a == null)
            {
                return null;
            }

            if (Functions.TypeOf(a) == "string")
            {
                return (string)a;
            }

            return null;
        }

        public static bool _equals(DataValueType? a, DataValueType? b)
        {
            return DataValueType.Equals(a, b);
        }
    }
}
