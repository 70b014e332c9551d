/*
 * Converts values whose type is known only at run time into a requested target type, either
 * directly through ToType or inside compiled expression trees built by MakeExpression.
 * MakeExpression picks the ToX method matching the target type, caches its MethodInfo in a static
 * field on first use, and emits a call to it, so the generated code runs the same conversions that
 * ToType runs. ToType handles null, values that already fit, strings, enums, Guid, char arrays and
 * nullable targets, then uses the same ToX methods for primitive targets and falls back to a
 * TypeDescriptor converter. Conversions between numeric types use C# explicit casts keyed on the
 * source TypeCode, while strings are parsed with the invariant culture. DateInterval values and
 * their short string codes convert in both directions through a lookup table and its inverse
 * switch.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.VisualBasicReplacement;
using DateInterval = Microsoft.VisualBasic.DateInterval;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    using GrapeCity.Enterprise.Data.DataEngine.Extensions;

    /// <summary>
    /// This is an internal class that contains methods that handle converting an object to another type
    /// when the current type of the object is dynamic. Dynamic means the object type is not known until
    /// the expression gets executed.
    /// </summary>
    internal class DynamicConvert
    {
        /// <summary>
        /// Case-insensitive map from short codes and full names to DateInterval, read only by
        /// ToEnum when a string targets DateInterval. Because the comparer ignores case, "M" and
        /// "m" both give Month, and "YYYY" gives Year. The single-letter codes are not all
        /// initials: "y" is DayOfYear, "w" is Weekday, "ww" is WeekOfYear and "n" is Minute.
        /// DateIntervalShortString produces only the short codes, so ToString followed by ToEnum
        /// round-trips, e.g. Quarter -&gt; "q" -&gt; Quarter.
        /// </summary>
        private static readonly IDictionary<string, DateInterval> DateIntervals = new Dictionary<string, DateInterval>(StringComparer.OrdinalIgnoreCase)
        {
            { "yyyy", DateInterval.Year },
            { "y", DateInterval.DayOfYear },
            { "m", DateInterval.Month },
            { "d", DateInterval.Day },
            { "h", DateInterval.Hour },
            { "n", DateInterval.Minute },
            { "s", DateInterval.Second },
            { "ww", DateInterval.WeekOfYear },
            { "w", DateInterval.Weekday },
            { "q", DateInterval.Quarter },
            { "Year", DateInterval.Year },
            { "Quarter", DateInterval.Quarter },
            { "Month", DateInterval.Month },
            { "DayOfYear", DateInterval.DayOfYear },
            { "Day", DateInterval.Day },
            { "WeekOfYear", DateInterval.WeekOfYear },
            { "Weekday", DateInterval.Weekday },
            { "Hour", DateInterval.Hour },
            { "Minute", DateInterval.Minute },
            { "Second", DateInterval.Second },
        };

        /// <summary>
        /// Each of these MethodInfo fields stays null until MakeExpression first needs that target
        /// kind, and is then reused for every later expression of that kind.
        /// </summary>
        private static MethodInfo _toType;
        private static MethodInfo _toEnum;
        private static MethodInfo _toBoolean;
        private static MethodInfo _toChar;
        private static MethodInfo _toSByte;
        private static MethodInfo _toByte;
        private static MethodInfo _toInt16;
        private static MethodInfo _toUInt16;
        private static MethodInfo _toInt32;
        private static MethodInfo _toUInt32;
        private static MethodInfo _toInt64;
        private static MethodInfo _toUInt64;
        private static MethodInfo _toSingle;
        private static MethodInfo _toDouble;
        private static MethodInfo _toDecimal;
        private static MethodInfo _toDateTime;
        private static MethodInfo _toString;

        /// <summary>
        /// Makes an expression that converts an expression to another type.
        /// </summary>
        /// <param name="value">The expression to convert.</param>
        /// <param name="type">The type to convert the expression to.</param>
        /// <returns></returns>
        public static Expression MakeExpression(Expression value, Type type)
        {
            // Ref and out parameter types arrive as by-ref types such as Int32&, so the conversion
            // targets the element type; a ref int parameter ends up using ToInt32.
            if (type.IsByRef) return MakeExpression(value, type.GetElementType());
            // Enums are tested before the TypeCode switch because Type.GetTypeCode reports an
            // enum's underlying type; an int-backed enum would otherwise reach the Int32 case and
            // yield a plain int instead of the enum.
            if (type.GetTypeInfo().IsEnum)
            {
                // The lambda is never run; GetMethod reads only the called method from its tree,
                // so the captured type does not tie the cached MethodInfo to this enum. A single
                // cached ToEnum serves every enum type, because MakeConvert passes the actual type
                // as a constant on each call.
                if (_toEnum == null) _toEnum = GetMethod(_ => ToEnum(null, type));
                return MakeConvert(_toEnum, value, type);
            }
            // An object target needs no runtime conversion; Expression.Convert only boxes a
            // value-typed expression.
            if (type == typeof(object)) return Expression.Convert(value, type);
            // Only primitive types, Decimal, DateTime and String have their own case here;
            // Nullable<T>, Guid, char[] and other classes or structs report TypeCode.Object and
            // fall through to the ToType default.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    if (_toBoolean == null) _toBoolean = GetMethod(_ => ToBoolean(null));
                    return MakeConvert(_toBoolean, value);

                case TypeCode.Char:
                    if (_toChar == null) _toChar = GetMethod(_ => ToChar(null));
                    return MakeConvert(_toChar, value);

                case TypeCode.SByte:
                    if (_toSByte == null) _toSByte = GetMethod(_ => ToSByte(null));
                    return MakeConvert(_toSByte, value);

                case TypeCode.Byte:
                    if (_toByte == null) _toByte = GetMethod(_ => ToByte(null));
                    return MakeConvert(_toByte, value);

                case TypeCode.Int16:
                    if (_toInt16 == null) _toInt16 = GetMethod(_ => ToInt16(null));
                    return MakeConvert(_toInt16, value);

                case TypeCode.UInt16:
                    if (_toUInt16 == null) _toUInt16 = GetMethod(_ => ToUInt16(null));
                    return MakeConvert(_toUInt16, value);

                case TypeCode.Int32:
                    if (_toInt32 == null) _toInt32 = GetMethod(_ => ToInt32(null));
                    return MakeConvert(_toInt32, value);

                case TypeCode.UInt32:
                    if (_toUInt32 == null) _toUInt32 = GetMethod(_ => ToUInt32(null));
                    return MakeConvert(_toUInt32, value);

                case TypeCode.Int64:
                    if (_toInt64 == null) _toInt64 = GetMethod(_ => ToInt64(null));
                    return MakeConvert(_toInt64, value);

                case TypeCode.UInt64:
                    if (_toUInt64 == null) _toUInt64 = GetMethod(_ => ToUInt64(null));
                    return MakeConvert(_toUInt64, value);

                case TypeCode.Single:
                    if (_toSingle == null) _toSingle = GetMethod(_ => ToSingle(null));
                    return MakeConvert(_toSingle, value);

                case TypeCode.Double:
                    if (_toDouble == null) _toDouble = GetMethod(_ => ToDouble(null));
                    return MakeConvert(_toDouble, value);

                case TypeCode.Decimal:
                    if (_toDecimal == null) _toDecimal = GetMethod(_ => ToDecimal(null));
                    return MakeConvert(_toDecimal, value);

                case TypeCode.DateTime:
                    if (_toDateTime == null) _toDateTime = GetMethod(_ => ToDateTime(null));
                    return MakeConvert(_toDateTime, value);

                case TypeCode.String:
                    // With one argument, this resolves to the static ToString(object) of this
                    // class, not to the parameterless object.ToString.
                    if (_toString == null) _toString = GetMethod(_ => ToString(null));
                    return MakeConvert(_toString, value);

                default:
                    // As with ToEnum, one cached ToType covers every target type, since the type
                    // is supplied per call as a constant.
                    if (_toType == null) _toType = GetMethod(_ => ToType(null, type));
                    return MakeConvert(_toType, value, type);
            }
        }

        /// <summary>
        /// Emits method(value, type) and converts the object result back to type, which unboxes
        /// when type is a value type. Expression.Call does not insert boxing, so value must be an
        /// expression whose type can be passed as object.
        /// </summary>
        private static Expression MakeConvert(MethodInfo method, Expression value, Type type)
        {
            return Expression.Convert(Expression.Call(method, value, Expression.Constant(type)), type);
        }

        /// <summary>
        /// The ToX methods already return the target type, so the call needs no Convert wrapper.
        /// </summary>
        private static Expression MakeConvert(MethodInfo method, Expression value)
        {
            return Expression.Call(method, value);
        }

        /// <summary>
        /// Pulls the MethodInfo out of a lambda whose body is a single method call. The lambda is
        /// only built as an expression tree and never executed, so the null arguments in callers
        /// are harmless. A body that is not a method call throws InvalidCastException here.
        /// </summary>
        private static MethodInfo GetMethod<TR>(Expression<Func<DynamicConvert, TR>> expr)
        {
            return ((MethodCallExpression)expr.Body).Method;
        }

        /// <summary>
        /// The checks run in a fixed order, and the earlier ones take precedence. ToType(5,
        /// typeof(int?)) returns the boxed 5 at the instance check, because a boxed int is an
        /// instance of Nullable&lt;int&gt;. ToType(5L, typeof(int?)) misses that check, takes the
        /// nullable branch, and recurses with int, giving 5 through ToInt32.
        /// </summary>
        public static object ToType(object value, Type type)
        {
            // A null value gives 0 for int, false for bool and null for reference types; for a
            // Nullable<T> target it also gives null, because a default Nullable<T> boxes to null.
            if (value == null) return DefaultValue(type);
            if (type.GetTypeInfo().IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return ToString(value);
            if (type.GetTypeInfo().IsEnum) return ToEnum(value, type);
            if (type == typeof(Guid)) return ToGuid(value);
            // Only a string becomes a char array. Any other IConvertible value reaches the switch,
            // where the Object case returns it unchanged.
            if (type == typeof(char[]))
            {
                var s = value as string;
                if (s != null) return s.ToCharArray();
            }

            var convertible = value as IConvertible;

            // Nullable targets skip the switch, because Type.GetTypeCode reports Object for them
            // and the switch would return the value unconverted; non-string values convert to the
            // underlying type, and the type converter handles strings.
            if (convertible != null && IsNullable(type) && !(value is string)) return ToType(value, Nullable.GetUnderlyingType(type));
            // A target reporting TypeCode.Object returns the value unconverted; the default case
            // is reached for a DBNull target and throws InvalidCastException.
            if (convertible != null && !IsNullable(type))
            {
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Object: return value;
                    case TypeCode.Boolean: return ToBoolean(value);
                    case TypeCode.Char: return ToChar(value);
                    case TypeCode.SByte: return ToSByte(value);
                    case TypeCode.Byte: return ToByte(value);
                    case TypeCode.Int16: return ToInt16(value);
                    case TypeCode.UInt16: return ToUInt16(value);
                    case TypeCode.Int32: return ToInt32(value);
                    case TypeCode.UInt32: return ToUInt32(value);
                    case TypeCode.Int64: return ToInt64(value);
                    case TypeCode.UInt64: return ToUInt64(value);
                    case TypeCode.Single: return ToSingle(value);
                    case TypeCode.Double: return ToDouble(value);
                    case TypeCode.Decimal: return ToDecimal(value);
                    case TypeCode.DateTime: return ToDateTime(value);
                    case TypeCode.String: return ToString(value);
                    default: throw new InvalidCastException();
                }
            }

            // Values that are not IConvertible end here, along with strings bound for a nullable
            // target. The converter for the target type does the parsing, and it throws
            // NotSupportedException when it cannot convert the value.
            return TypeDescriptor.GetConverter(type).ConvertFrom(value);
        }

        /// <summary>
        /// Any non-Guid value is formatted with the invariant culture and then parsed by the Guid
        /// constructor, which throws FormatException when the text is not a GUID. ToType returns
        /// before this call for a null value.
        /// </summary>
        public static Guid ToGuid(object value)
        {
            // Guid's IConvertible implementation leaves much to be desired.

            if (value is Guid) return (Guid) value;
            return new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
        }


        #region ToX Methods

        /// <summary>
        /// A null value gives false. Numbers convert as nonzero = true, and strings must read
        /// "True" or "False" in any case, so "1" throws FormatException.
        /// </summary>
        public static bool ToBoolean(object value)
        {
            if (value == null) return false;
            if (value is bool) return (bool)value;
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Numeric sources become the UTF-16 code unit with that value, so 65 gives 'A'. Single and
        /// Double pass through ushort, truncating toward zero, so 65.9 also gives 'A'. True gives
        /// U+0001, a string gives its first character, and an empty string or a non-primitive
        /// source throws InvalidCastException.
        /// </summary>
        public static char ToChar(object value)
        {
            if (value == null) return '\0';
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return (bool)value ? '\x0001' : '\0';
                case TypeCode.Char: return (char)value;
                case TypeCode.SByte: return (char)(sbyte)value;
                case TypeCode.Byte: return (char)(byte)value;
                case TypeCode.Int16: return (char)(short)value;
                case TypeCode.UInt16: return (char)(ushort)value;
                case TypeCode.Int32: return (char)(int)value;
                case TypeCode.UInt32: return (char)(uint)value;
                case TypeCode.Int64: return (char)(long)value;
                case TypeCode.UInt64: return (char)(ulong)value;
                case TypeCode.Single: return (char)(ushort)(float)value;
                case TypeCode.Double: return (char)(ushort)(double)value;
                case TypeCode.Decimal: return (char)(decimal)value;
                case TypeCode.String:
                    var s = (string)value;
                    if (s.Length > 0) return s[0];
                    throw new InvalidCastException();
                default: throw new InvalidCastException();
            }
        }

        /// <summary>
        /// The integer ToX methods share one pattern. Null gives 0, true gives 1 and false gives 0,
        /// and a char gives its code unit. Fractional sources truncate toward zero, so 2.9 gives 2
        /// and -2.9 gives -2. In an unchecked context, out-of-range integers keep their low bits,
        /// so 300 through ToByte gives 44, while decimal sources always throw OverflowException
        /// when out of range. Strings parse with the invariant culture and throw on bad or
        /// out-of-range text. Sources such as DateTime or DBNull hit the default case and throw
        /// InvalidCastException.
        /// </summary>
        public static sbyte ToSByte(object value)
        {
            if (value == null) return 0;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return (sbyte)((bool)value ? 1 : 0);
                case TypeCode.Char: return (sbyte)(char)value;
                case TypeCode.SByte: return (sbyte)value;
                case TypeCode.Byte: return (sbyte)(byte)value;
                case TypeCode.Int16: return (sbyte)(short)value;
                case TypeCode.UInt16: return (sbyte)(ushort)value;
                case TypeCode.Int32: return (sbyte)(int)value;
                case TypeCode.UInt32: return (sbyte)(uint)value;
                case TypeCode.Int64: return (sbyte)(long)value;
                case TypeCode.UInt64: return (sbyte)(ulong)value;
                case TypeCode.Single: return (sbyte)(float)value;
                case TypeCode.Double: return (sbyte)(double)value;
                case TypeCode.Decimal: return (sbyte)(decimal)value;
                case TypeCode.String: return Convert.ToSByte((string)value, CultureInfo.InvariantCulture);
                default: throw new InvalidCastException();
            }
        }

        public static byte ToByte(object value)
        {
            if (value == null) return 0;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return (byte)((bool)value ? 1 : 0);
                case TypeCode.Char: return (byte)(char)value;
                case TypeCode.SByte: return (byte)(sbyte)value;
                case TypeCode.Byte: return (byte)value;
                case TypeCode.Int16: return (byte)(short)value;
                case TypeCode.UInt16: return (byte)(ushort)value;
                case TypeCode.Int32: return (byte)(int)value;
                case TypeCode.UInt32: return (byte)(uint)value;
                case TypeCode.Int64: return (byte)(long)value;
                case TypeCode.UInt64: return (byte)(ulong)value;
                case TypeCode.Single: return (byte)(float)value;
                case TypeCode.Double: return (byte)(double)value;
                case TypeCode.Decimal: return (byte)(decimal)value;
                case TypeCode.String: return Convert.ToByte((string)value, CultureInfo.InvariantCulture);
                default: throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Cases whose source type is narrower than short return the value directly and rely on
        /// implicit widening; the other cases cast.
        /// </summary>
        public static short ToInt16(object value)
        {
            if (value == null) return 0;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return (short)((bool)value ? 1 : 0);
                case TypeCode.Char: return (short)(char)value;
                case TypeCode.SByte: return (sbyte)value;
                case TypeCode.Byte: return (byte)value;
                case TypeCode.Int16: return (short)value;
                case TypeCode.UInt16: return (short)(ushort)value;
                case TypeCode.Int32: return (short)(int)value;
                case TypeCode.UInt32: return (short)(uint)value;
                case TypeCode.Int64: return (short)(long)value;
                case TypeCode.UInt64: return (short)(ulong)value;
                case TypeCode.Single: return (short)(float)value;
                case TypeCode.Double: return (short)(double)value;
                case TypeCode.Decimal: return (short)(decimal)value;
                case TypeCode.String: return Convert.ToInt16((string)value, CultureInfo.InvariantCulture);
                default: throw new InvalidCastException();
            }
        }

        public static ushort ToUInt16(object value)
        {
            if (value == null) return 0;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return (ushort)((bool)value ? 1 : 0);
                case TypeCode.Char: return (char)value;
                case TypeCode.SByte: return (ushort)(sbyte)value;
                case TypeCode.Byte: return (byte)value;
                case TypeCode.Int16: return (ushort)(short)value;
                case TypeCode.UInt16: return (ushort)value;
                case TypeCode.Int32: return (ushort)(int)value;
                case TypeCode.UInt32: return (ushort)(uint)value;
                case TypeCode.Int64: return (ushort)(long)value;
                case TypeCode.UInt64: return (ushort)(ulong)value;
                case TypeCode.Single: return (ushort)(float)value;
                case TypeCode.Double: return (ushort)(double)value;
                case TypeCode.Decimal: return (ushort)(decimal)value;
                case TypeCode.String: return Convert.ToUInt16((string)value, CultureInfo.InvariantCulture);
                default: throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Boolean, Char, SByte, Byte, Int16, UInt16 and Int32 sources widen to int implicitly;
        /// UInt32 and wider integer sources are cast and can wrap in an unchecked context.
        /// </summary>
        public static int ToInt32(object value)
        {
            if (value == null) return 0;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return (bool)value ? 1 : 0;
                case TypeCode.Char: return (char)value;
                case TypeCode.SByte: return (sbyte)value;
                case TypeCode.Byte: return (byte)value;
                case TypeCode.Int16: return (short)value;
                case TypeCode.UInt16: return (ushort)value;
                case TypeCode.Int32: return (int)value;
                case TypeCode.UInt32: return (int)(uint)value;
                case TypeCode.Int64: return (int)(long)value;
                case TypeCode.UInt64: return (int)(ulong)value;
                case TypeCode.Single: return (int)(float)value;
                case TypeCode.Double: return (int)(double)value;
                case TypeCode.Decimal: return (int)(decimal)value;
                case TypeCode.String: return Convert.ToInt32((string)value, CultureInfo.InvariantCulture);
                default: throw new InvalidCastException();
            }
        }

        public static uint ToUInt32(object value)
        {
            if (value == null) return 0;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return (uint)((bool)value ? 1 : 0);
                case TypeCode.Char: return (char)value;
                case TypeCode.SByte: return (uint)(sbyte)value;
                case TypeCode.Byte: return (byte)value;
                case TypeCode.Int16: return (uint)(short)value;
                case TypeCode.UInt16: return (ushort)value;
                case TypeCode.Int32: return (uint)(int)value;
                case TypeCode.UInt32: return (uint)value;
                case TypeCode.Int64: return (uint)(long)value;
                case TypeCode.UInt64: return (uint)(ulong)value;
                case TypeCode.Single: return (uint)(float)value;
                case TypeCode.Double: return (uint)(double)value;
                case TypeCode.Decimal: return (uint)(decimal)value;
                case TypeCode.String: return Convert.ToUInt32((string)value, CultureInfo.InvariantCulture);
                default: throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Every integer source except UInt64 widens to long without loss.
        /// </summary>
        public static long ToInt64(object value)
        {
            if (value == null) return 0;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return (bool)value ? 1 : 0;
                case TypeCode.Char: return (char)value;
                case TypeCode.SByte: return (sbyte)value;
                case TypeCode.Byte: return (byte)value;
                case TypeCode.Int16: return (short)value;
                case TypeCode.UInt16: return (ushort)value;
                case TypeCode.Int32: return (int)value;
                case TypeCode.UInt32: return (uint)value;
                case TypeCode.Int64: return (long)value;
                case TypeCode.UInt64: return (long)(ulong)value;
                case TypeCode.Single: return (long)(float)value;
                case TypeCode.Double: return (long)(double)value;
                case TypeCode.Decimal: return (long)(decimal)value;
                case TypeCode.String: return Convert.ToInt64((string)value, CultureInfo.InvariantCulture);
                default: throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Negative signed sources are cast, so in an unchecked context -1 gives
        /// 18446744073709551615.
        /// </summary>
        public static ulong ToUInt64(object value)
        {
            if (value == null) return 0;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return (ulong)((bool)value ? 1 : 0);
                case TypeCode.Char: return (char)value;
                case TypeCode.SByte: return (ulong)(sbyte)value;
                case TypeCode.Byte: return (byte)value;
                case TypeCode.Int16: return (ulong)(short)value;
                case TypeCode.UInt16: return (ushort)value;
                case TypeCode.Int32: return (ulong)(int)value;
                case TypeCode.UInt32: return (uint)value;
                case TypeCode.Int64: return (ulong)(long)value;
                case TypeCode.UInt64: return (ulong)value;
                case TypeCode.Single: return (ulong)(float)value;
                case TypeCode.Double: return (ulong)(double)value;
                case TypeCode.Decimal: return (ulong)(decimal)value;
                case TypeCode.String: return Convert.ToUInt64((string)value, CultureInfo.InvariantCulture);
                default: throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Null gives 0; otherwise Convert applies, so "1.5" parses but "1,5" does not, bool gives
        /// 1 or 0, and a DateTime throws InvalidCastException.
        /// </summary>
        public static float ToSingle(object value)
        {
            if (value == null) return 0f;
            return Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same rules as ToSingle, but in double precision.
        /// </summary>
        public static double ToDouble(object value)
        {
            if (value == null) return 0;
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// There is no explicit null check here; Convert.ToDecimal returns 0 for null, so the
        /// result matches the other numeric ToX methods.
        /// </summary>
        public static decimal ToDecimal(object value)
        {
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null stays null rather than becoming an empty string, and char arrays are joined into
        /// one string. A DateInterval becomes its short code so ToEnum can read it back. Everything
        /// else is formatted with the invariant culture, e.g. 1.5 gives "1.5" whatever the thread
        /// culture.
        /// </summary>
        public static string ToString(object value)
        {
            if (value == null) return null;
            var s = value as string;
            if (s != null) return s;
            var chars = value as char[];
            if (chars != null) return new string(chars);
            if (value is DateInterval) return DateIntervalShortString((DateInterval)value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null gives DateTime.MinValue through Convert. Strings are parsed with the invariant
        /// culture, and numeric sources throw InvalidCastException.
        /// </summary>
        public static DateTime ToDateTime(object value)
        {
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null gives the enum's zero value. For DateInterval, strings go only through the
        /// DateIntervals table, so an unknown code throws ArgumentException. Other enum types use
        /// their type converter. Non-string values go to Enum.ToObject, which takes integral values
        /// and throws ArgumentException for others, such as a double.
        /// </summary>
        public static object ToEnum(object value, Type type)
        {
            if (value == null) return DefaultValue(type);
            var s = value as string;
            if (s != null)
            {
                if (type == typeof(DateInterval))
                {
                    DateInterval dateInterval;
                    if (DateIntervals.TryGetValue(s, out dateInterval)) return dateInterval;
                    throw new ArgumentException("Invalid date interval value!");
                }
                return TypeDescriptor.GetConverter(type).ConvertFrom(value);
            }
            return Enum.ToObject(type, value);
        }

        #endregion 

        /// <summary>
        /// For a value type this returns a boxed zero value, which is null for Nullable&lt;T&gt;.
        /// For a reference type it returns null.
        /// </summary>
        private static object DefaultValue(Type type)
        {
            return type.GetTypeInfo().IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// True only for a closed Nullable&lt;T&gt; such as int?; the plain type int gives false.
        /// </summary>
        private static bool IsNullable(Type type)
        {
            return type.GetTypeInfo().IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        /// <summary>
        /// Inverse of the short-code entries in DateIntervals; the full-name keys are never
        /// produced. An undefined DateInterval value throws ArgumentOutOfRangeException.
        /// </summary>
        private static string DateIntervalShortString(DateInterval value)
        {
            switch (value)
            {
                case DateInterval.Year: return "yyyy";
                case DateInterval.Quarter: return "q";
                case DateInterval.Month: return "m";
                case DateInterval.DayOfYear: return "y";
                case DateInterval.Day: return "d";
                case DateInterval.WeekOfYear: return "ww";
                case DateInterval.Weekday: return "w";
                case DateInterval.Hour: return "h";
                case DateInterval.Minute: return "n";
                case DateInterval.Second: return "s";
                default: throw new ArgumentOutOfRangeException("value");
            }
        }
    }
}
