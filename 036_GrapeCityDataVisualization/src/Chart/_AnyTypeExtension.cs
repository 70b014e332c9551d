using System;
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
using Date = GrapeCity.DataVisualization.TypeScript.Date;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _AnyTypeExtension
    {
        public static bool _isBoolean(this object value)
        {
            return ObjectUtil.IsBoolean(value);
        }

        public static bool _isDate(this object value)
        {
            return ObjectUtil.IsDate(value);
        }

        public static bool _isNumber(this object value)
        {
            return ObjectUtil.IsNumber(value);
        }

        public static bool _isString(this object value)
        {
            return ObjectUtil.IsString(value);
        }

        /// <summary>
        /// Null is checked before the type so a missing value reports _nullExpression and not a
        /// type mismatch; the offending value is passed as a format argument of the message.
        /// </summary>
        public static double _toNumber(this object value)
        {
            if (value == null)
            {
                throw new RuntimeError(ErrorCode._nullExpression);
            }
            if (!_AnyTypeExtension._isNumber(value))
            {
                throw new RuntimeError(ErrorCode._expressionTypeIsNotNumber, value);
            }
            return ObjectUtil.ToDouble(value);
        }

        public static string _toString(this object value)
        {
            if (value == null)
            {
                throw new RuntimeError(ErrorCode._nullExpression);
            }
            if (!_AnyTypeExtension._isString(value))
            {
                throw new RuntimeError(ErrorCode._expressionTypeIsNotString, value);
            }
            return ObjectUtil.ToString(value);
        }

        public static Date _toDate(this object value)
        {
            if (value == null)
            {
                throw new RuntimeError(ErrorCode._nullExpression);
            }
            if (!_AnyTypeExtension._isDate(value))
            {
                throw new RuntimeError(ErrorCode._expressionTypeIsNotDate, value);
            }
            return ObjectUtil.ToDate(value);
        }

        /// <summary>
        /// String values must match a member name as Enum.IsDefined sees it; number values go
        /// through GetInt32, which throws FormatException for a number such as 1.5 that is not an
        /// Int32. Any other kind, or an undefined name or value, yields null.
        /// </summary>
        public static int? _toEnumValueOrNull(this JsonElement value, Type enumType)
        {
            if (value.ValueKind == JsonValueKind.String)
            {
                var s = value.GetString();
                if (Enum.IsDefined(enumType, s))
                {
                    return (int)Enum.Parse(enumType, s);
                }
            }
            if (value.ValueKind == JsonValueKind.Number)
            {
                var i = value.GetInt32();
                if (Enum.IsDefined(enumType, i))
                {
                    return i;
                }
            }
            return null;
        }

        public static int? _toEnumValueOrNull(this string value, Type enumType)
        {
            var s = value;
            if (Enum.IsDefined(enumType, s))
            {
                return (int)Enum.Parse(enumType, s);
            }
            return null;
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 gives 2 and 3.5
        /// gives 4 before the member check; values outside the Int32 range throw OverflowException.
        /// </summary>
        public static int? _toEnumValueOrNull(double value, Type enumType)
        {
            var i = Convert.ToInt32(value);
            if (Enum.IsDefined(enumType, i))
            {
                return i;
            }
            return null;
        }

        public static int? _toEnumValueOrNull(object value, Type enumType)
        {
            return null;
        }

        public static bool _and(object left, object right)
        {
            return ObjectUtil.ToBoolean(left) && ObjectUtil.ToBoolean(right);
        }

        public static bool _or(object left, object right)
        {
            return ObjectUtil.ToBoolean(left) || ObjectUtil.ToBoolean(right);
        }

        /// <summary>
        /// Equality is whatever ObjectUtil.Compare reports as zero; _notEqual is its exact
        /// negation.
        /// </summary>
        public static bool _equal(object left, object right)
        {
            return ObjectUtil.Compare(left, right) == 0;
        }

        public static bool _notEqual(object left, object right)
        {
            return _equal(left, right) == false;
        }

        /// <summary>
        /// Ordering comparisons coerce both operands to doubles, even when they are strings.
        /// </summary>
        public static bool _greaterThan(object left, object right)
        {
            return ObjectUtil.ToDouble(left) > ObjectUtil.ToDouble(right);
        }

        public static bool _greaterThanOrEqual(object left, object right)
        {
            return (ObjectUtil.ToDouble(left) >= ObjectUtil.ToDouble(right)) == true;
        }

        public static bool _lessThan(object left, object right)
        {
            return ObjectUtil.ToDouble(left) < ObjectUtil.ToDouble(right);
        }

        public static bool _lessThanOrEqual(object left, object right)
        {
            return (ObjectUtil.ToDouble(left) <= ObjectUtil.ToDouble(right)) == true;
        }

        /// <summary>
        /// If either operand is a string both are joined as strings, so _add("a", 1) appends
        /// ObjectUtil.ToString(1) to "a"; otherwise both become doubles and are summed.
        /// </summary>
        public static object _add(object left, object right)
        {
            if (ObjectUtil.IsString(left) || ObjectUtil.IsString(right))
            {
                return ObjectUtil.ToString(left) + ObjectUtil.ToString(right);
            }
            else
            {
                return ObjectUtil.ToDouble(left) + ObjectUtil.ToDouble(right);
            }
        }

        public static double _subtract(object left, object right)
        {
            return ObjectUtil.ToDouble(left) - ObjectUtil.ToDouble(right);
        }

        public static double _multiply(object left, object right)
        {
            return ObjectUtil.ToDouble(left) * ObjectUtil.ToDouble(right);
        }

        /// <summary>
        /// Division is plain double arithmetic, so a zero divisor yields Infinity or NaN instead of
        /// throwing, and _modulo with a zero divisor gives NaN.
        /// </summary>
        public static double _divide(object left, object right)
        {
            return ObjectUtil.ToDouble(left) / ObjectUtil.ToDouble(right);
        }

        public static double _modulo(object left, object right)
        {
            return ObjectUtil.ToDouble(left) % ObjectUtil.ToDouble(right);
        }

        public static bool _not(object value)
        {
            return ObjectUtil.ToBoolean(value) == false;
        }

        public static double _negative(object value)
        {
            return -ObjectUtil.ToDouble(value);
        }

        public static double _positive(object value)
        {
            return ObjectUtil.ToDouble(value);
        }
    }
}
