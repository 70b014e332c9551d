/*
 * Lets expression code reach objects it cannot call directly, and converts values between types
 * with loose, VB-like rules. ProxyObject.Wrap passes some values through unchanged: value types,
 * enums, values DynamicDispatch.IsPrimitive accepts, arrays of these, and MarshalByRefObject
 * instances. It wraps anything else in a ProxyObject, whose GetValue and Invoke resolve members by
 * name through DynamicDispatch, rewrap the result and turn failures into null.
 * DynamicConvert.MakeExpression builds expression-tree conversions by choosing a static To* method
 * by target type and caching its MethodInfo in a static field on first use; ToType is the runtime
 * path for types without a dedicated converter. Most To* methods map null to zero, false or null
 * and parse strings with the invariant culture.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.VisualBasicReplacement;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    using GrapeCity.Enterprise.Data.DataEngine.Extensions;

    /// <summary>
    /// Proxy object that wraps objects passed to custom code.
    /// </summary>
    internal sealed class ProxyObject : MarshalByRefObject, IDynamicObject
    {
        /// <summary>
        /// Written to the wrapped object's Guid property before every Invoke; Wrap passes null
        /// here, so proxies it creates set that property to null.
        /// </summary>
        readonly string _pageReportGuid;

        readonly object _instance;

        /// <summary>
        /// Rejects a null instance, so every later member lookup has a concrete object to dispatch
        /// on.
        /// </summary>
        public ProxyObject(object instance, string pageReportGuid)
        {
            if(instance == null)
                throw new ArgumentNullException("instance");

            _instance = instance;
            _pageReportGuid = pageReportGuid;
        }

        public object GetValue(string name)
        {
            try
            {
                // Reads a member by name with no arguments. Any failure, including a
                // SecurityException, yields null, so a missing member and a member whose value is
                // null look the same to the caller.
                return Wrap(DynamicDispatch.Invoke(name, this._instance, null));
            }
            catch (Exception) { }
            return null;
        }

        public object Invoke(string name, object[] args)
        {
            try
            {
                // Looks up a property named Guid on the runtime type of the wrapped object. When
                // one exists it is overwritten with _pageReportGuid before the call, and an
                // exception from that assignment is caught below like any other, giving null.
                var guidProp = _instance.GetType().GetTypeInfo().GetProperty("Guid");

                if (guidProp != null)
                    guidProp.SetValue(_instance, _pageReportGuid, null);

                return Wrap(DynamicDispatch.Invoke(name, this._instance, args));
            }
            catch (System.Security.SecurityException) { throw; }
            catch(Exception){}
            // Reached only when the call threw something other than SecurityException; unlike
            // GetValue, Invoke lets a SecurityException propagate to the caller.
            return null;
        }

        /// <summary>
        /// Decides whether a value may be handed out as is or must go behind a proxy. A boxed int
        /// or DateTime is a value type and returns unchanged. An int[] passes the array check. An
        /// existing ProxyObject is a MarshalByRefObject, so wrapping never nests proxies. A value
        /// that none of the checks accept becomes a new ProxyObject with a null guid.
        /// </summary>
        public static object Wrap(object value)
        {
            if (value == null)
                return null;

            var valType = value.GetType();

            if (IsSerializable(valType))
                return value;

            // An array passes only when its element type passes the same test; otherwise the array
            // is wrapped as a whole, not element by element.
            if (valType.IsArray && IsSerializable(valType.GetElementType()))
                return value;

            if (value is MarshalByRefObject)
                return value;

            return new ProxyObject(value, null);
        }

        private static bool IsSerializable(Type type)
        {
            // True for enums and all value types, which covers structs as well as numeric
            // primitives, and for whatever DynamicDispatch.IsPrimitive accepts.
            return type.GetTypeInfo().IsEnum || type.GetTypeInfo().IsValueType || DynamicDispatch.IsPrimitive(type);
        }
    }
    /// <summary>
    /// Runtime support for implicit conversions. This lets us avoid code 
    /// generation bloat at each call site.
    /// </summary>
    internal class DynamicConvert
    {
        /// <summary>
        /// Cached converter MethodInfos, one per target kind. MakeExpression fills each the first
        /// time that kind is requested and reuses it for every later expression.
        /// </summary>
        static MethodInfo _toType;
        static MethodInfo _toEnum;
        static MethodInfo _toBoolean;
        static MethodInfo _toChar;
        static MethodInfo _toSByte;
        static MethodInfo _toByte;
        static MethodInfo _toInt16;
        static MethodInfo _toUInt16;
        static MethodInfo _toInt32;
        static MethodInfo _toUInt32;
        static MethodInfo _toInt64;
        static MethodInfo _toUInt64;
        static MethodInfo _toSingle;
        static MethodInfo _toDouble;
        static MethodInfo _toDecimal;
        static MethodInfo _toDateTime;
        static MethodInfo _toString;

        /// <summary>
        /// Builds an expression that converts value to type at run time by calling one of the To*
        /// methods below. Enums and types without a dedicated converter go through ToEnum or
        /// ToType, with the type passed as a constant and the object result cast back. Example: for
        /// typeof(int) the result is Call(ToInt32, value), already typed int; for int? the type
        /// code is Object, so the default branch uses ToType.
        /// </summary>
        public static Expression MakeExpression(Expression value, Type type)
        {
            // A by-ref parameter type such as int& converts as its element type int.
            if (type.IsByRef)
                return DynamicConvert.MakeExpression(value, type.GetElementType());
            // The enum test must come before the switch, because Type.GetTypeCode reports an
            // enum's underlying integer code, which would otherwise pick ToInt32 and lose the enum
            // type.
            if (type.GetTypeInfo().IsEnum)
            {
                if (_toEnum == null)
                    _toEnum = DynamicConvert.GetMethod<object>((DynamicConvert @_) => DynamicConvert.ToEnum(null, type));
                return MakeConvert(_toEnum, value, type);
            }
            // For object only a cast is emitted, which boxes value-typed input and leaves
            // references unchanged.
            if (type == typeof(object))
                return Expression.Convert(value, type);
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    if (_toBoolean == null)
                        _toBoolean = DynamicConvert.GetMethod<bool>((DynamicConvert @_) => DynamicConvert.ToBoolean(null));
                    return MakeConvert(_toBoolean, value);
                case TypeCode.Char:
                    if (_toChar == null)
                        _toChar = DynamicConvert.GetMethod<char>((DynamicConvert @_) => DynamicConvert.ToChar(null));
                    return MakeConvert(_toChar, value);
                case TypeCode.SByte:
                    if (_toSByte == null)
                        _toSByte = DynamicConvert.GetMethod<sbyte>((DynamicConvert @_) => DynamicConvert.ToSByte(null));
                    return MakeConvert(_toSByte, value);
                case TypeCode.Byte:
                    if (_toByte == null)
                        _toByte = DynamicConvert.GetMethod<byte>((DynamicConvert @_) => DynamicConvert.ToByte(null));
                    return MakeConvert(_toByte, value);
                case TypeCode.Int16:
                    if (_toInt16 == null)
                        _toInt16 = DynamicConvert.GetMethod<short>((DynamicConvert @_) => DynamicConvert.ToInt16(null));
                    return MakeConvert(_toInt16, value);
                case TypeCode.UInt16:
                    if (_toUInt16 == null)
                        _toUInt16 = DynamicConvert.GetMethod<ushort>((DynamicConvert @_) => DynamicConvert.ToUInt16(null));
                    return MakeConvert(_toUInt16, value);
                case TypeCode.Int32:
                    if (_toInt32 == null)
                        _toInt32 = DynamicConvert.GetMethod<int>((DynamicConvert @_) => DynamicConvert.ToInt32(null));
                    return MakeConvert(_toInt32, value);
                case TypeCode.UInt32:
                    if (_toUInt32 == null)
                        _toUInt32 = DynamicConvert.GetMethod<uint>((DynamicConvert @_) => DynamicConvert.ToUInt32(null));
                    return MakeConvert(_toUInt32, value);
                case TypeCode.Int64:
                    if (_toInt64 == null)
                        _toInt64 = DynamicConvert.GetMethod<long>((DynamicConvert @_) => DynamicConvert.ToInt64(null));
                    return MakeConvert(_toInt64, value);
                case TypeCode.UInt64:
                    if (_toUInt64 == null)
                        _toUInt64 = DynamicConvert.GetMethod<ulong>((DynamicConvert @_) => DynamicConvert.ToUInt64(null));
                    return MakeConvert(_toUInt64, value);
                case TypeCode.Single:
                    if (_toSingle == null)
                        _toSingle = DynamicConvert.GetMethod<float>((DynamicConvert @_) => DynamicConvert.ToSingle(null));
                    return MakeConvert(_toSingle, value);
                case TypeCode.Double:
                    if (_toDouble == null)
                        _toDouble = DynamicConvert.GetMethod<double>((DynamicConvert @_) => DynamicConvert.ToDouble(null));
                    return MakeConvert(_toDouble, value);
                case TypeCode.Decimal:
                    if (_toDecimal == null)
                        _toDecimal = DynamicConvert.GetMethod<decimal>((DynamicConvert @_) => DynamicConvert.ToDecimal(null));
                    return MakeConvert(_toDecimal, value);
                case TypeCode.DateTime:
                    if (_toDateTime == null)
                        _toDateTime = DynamicConvert.GetMethod<DateTime>((DynamicConvert @_) => DynamicConvert.ToDateTime(null));
                    return MakeConvert(_toDateTime, value);
                case TypeCode.String:
                    if (_toString == null)
                        _toString = DynamicConvert.GetMethod<string>((DynamicConvert @_) => DynamicConvert.ToString(null));
                    return MakeConvert(_toString, value);
                // Reached for TypeCode.Object (classes, Guid, nullable types and other structs) as
                // well as DBNull and Empty; ToType decides at run time.
                default:
                    if (_toType == null)
                        _toType = DynamicConvert.GetMethod<object>((DynamicConvert @_) => DynamicConvert.ToType(null, type));
                    return MakeConvert(_toType, value, type);
            }
        }

        /// <summary>
        /// Used for converters that return object and take the target type (ToEnum, ToType): passes
        /// type as a constant, then casts the object result to type, which unboxes value types.
        /// </summary>
        static Expression MakeConvert(MethodInfo method, Expression value, Type type) =>
            Expression.Convert(Expression.Call(method, value, Expression.Constant(type)), type);
        /// <summary>
        /// Used for converters whose return type already matches the target, so no cast is added.
        /// </summary>
        static Expression MakeConvert(MethodInfo method, Expression value) =>
            Expression.Call(method, value);

        /// <summary>
        /// Pulls the MethodInfo out of a lambda whose body is a single static method call, e.g.
        /// ToInt32(null). The lambda is never compiled or invoked, so its arguments are never
        /// evaluated and only the chosen method matters; any other body shape makes the cast throw
        /// InvalidCastException.
        /// </summary>
        static MethodInfo GetMethod<TR>(Expression<Func<DynamicConvert, TR>> expr) =>
            ((MethodCallExpression)expr.Body).Method;

        /// <summary>
        /// Maps date-interval names to DateInterval for ToEnum, ignoring case, so "WW", "ww" and
        /// "weekofyear" all give WeekOfYear. Among the one-letter codes, "y" is DayOfYear rather
        /// than Year, "n" is Minute, and "w" is Weekday while "ww" is WeekOfYear. No two keys
        /// collide under case-insensitive comparison; adding one that does would make the static
        /// initializer throw.
        /// </summary>
        static readonly IDictionary<string, DateInterval> DateIntervals = new Dictionary<string, DateInterval>(StringComparer.OrdinalIgnoreCase)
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
            { "Second", DateInterval.Second }
        };

        /// <summary>
        /// Runtime conversion to an arbitrary type, tried in order. Null gives the type's default,
        /// and a value already of that type returns unchanged. String, enum, Guid and
        /// string-to-char[] targets use their dedicated paths. Other IConvertible values with a
        /// non-nullable target go through the switch. Everything else, including every nullable
        /// target, goes to the TypeDescriptor converter for the type.
        /// </summary>
        public static object ToType(object value, Type type)
        {
            if (value == null)
                return DefaultValue(type);
            if (type.GetTypeInfo().IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return DynamicConvert.ToString(value);
            if (type.GetTypeInfo().IsEnum)
                return DynamicConvert.ToEnum(value, type);
            if (type == typeof(Guid))
                return DynamicConvert.ToGuid(value);
            // Only a string converts to char[] here; other values fall through to the checks
            // below.
            if (type == typeof(char[]))
            {
                var s = value as string;
                if (s != null)
                    return s.ToCharArray();
            }

            // Nullable targets skip the switch even for IConvertible input, so the string "5"
            // requested as int? goes to the TypeDescriptor converter for int?. Non-IConvertible
            // values take that route too.
            var valConvert = value as IConvertible;
            if (valConvert != null && !IsNullable(type))
            {
                switch (Type.GetTypeCode(type))
                {
                    // For a TypeCode.Object target the value is returned without conversion, e.g.
                    // an int requested as TimeSpan stays an int.
                    case TypeCode.Object:
                        return value;
                    case TypeCode.Boolean:
                        return DynamicConvert.ToBoolean(value);
                    case TypeCode.Char:
                        return DynamicConvert.ToChar(value);
                    case TypeCode.SByte:
                        return DynamicConvert.ToSByte(value);
                    case TypeCode.Byte:
                        return DynamicConvert.ToByte(value);
                    case TypeCode.Int16:
                        return DynamicConvert.ToInt16(value);
                    case TypeCode.UInt16:
                        return DynamicConvert.ToUInt16(value);
                    case TypeCode.Int32:
                        return DynamicConvert.ToInt32(value);
                    case TypeCode.UInt32:
                        return DynamicConvert.ToUInt32(value);
                    case TypeCode.Int64:
                        return DynamicConvert.ToInt64(value);
                    case TypeCode.UInt64:
                        return DynamicConvert.ToUInt64(value);
                    case TypeCode.Single:
                        return DynamicConvert.ToSingle(value);
                    case TypeCode.Double:
                        return DynamicConvert.ToDouble(value);
                    case TypeCode.Decimal:
                        return DynamicConvert.ToDecimal(value);
                    case TypeCode.DateTime:
                        return DynamicConvert.ToDateTime(value);
                    case TypeCode.String:
                        return DynamicConvert.ToString(value);
                    // Reached for a DBNull target type, the one code not listed above that a
                    // non-null type can report.
                    default:
                        throw new InvalidCastException();
                }
            }
            else
                return System.ComponentModel.TypeDescriptor.GetConverter(type).ConvertFrom(value);
        }

        /// <summary>
        /// A Guid passes through; anything else is formatted with the invariant culture and parsed
        /// by the Guid constructor, which throws FormatException on text that is not a GUID.
        /// </summary>
        public static Guid ToGuid(object value)
        {
            if (value is Guid)
                return (Guid)value;
            return new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Null gives false and a bool passes through. Other values use Convert.ToBoolean, so a
        /// number is true when non-zero and the strings "True" and "False" parse ignoring case,
        /// while other text throws FormatException.
        /// </summary>
        public static bool ToBoolean(object value)
        {
            if (value == null)
                return false;   // Make this behave like VB
            if (value is bool)
                return (bool)value;
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public static char ToChar(object value)
        {
            if (value == null)
                return '\0';   // Make this behave like VB
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    return (bool)value ? (char)1 : (char)0;
                case TypeCode.Char:
                    return (char)value;
                case TypeCode.SByte:
                    return (char)(sbyte)value;
                case TypeCode.Byte:
                    return (char)(byte)value;
                case TypeCode.Int16:
                    return (char)(short)value;
                case TypeCode.UInt16:
                    return (char)(ushort)value;
                case TypeCode.Int32:
                    return (char)(int)value;
                case TypeCode.UInt32:
                    return (char)(uint)value;
                case TypeCode.Int64:
                    return (char)(long)value;
                case TypeCode.UInt64:
                    return (char)(ulong)value;
                case TypeCode.Single:
                    return (char)(ushort)(float)value;
                case TypeCode.Double:
                    return (char)(ushort)(double)value;
                case TypeCode.Decimal:
                    return (char)(decimal)value;
                case TypeCode.String:
                    string s = (string)value;
                    // A string yields its first character, so "abc" gives 'a'; an empty string
                    // throws InvalidCastException rather than giving '\0'.
                    if (s.Length > 0)
                        return s[0];
                    throw new InvalidCastException();
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Integer sources use plain C# casts, so in the default unchecked context out-of-range
        /// values wrap instead of failing, e.g. 200 becomes -56. Float and double drop the fraction
        /// toward zero, decimal casts throw OverflowException when out of range, and strings are
        /// parsed with the invariant culture.
        /// </summary>
        public static sbyte ToSByte(object value)
        {
            if (value == null)
                return 0;        // Make this behave like VB
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    return (bool)value ? (sbyte)1 : (sbyte)0;
                case TypeCode.Char:
                    return (sbyte)(char)value;
                case TypeCode.SByte:
                    return (sbyte)value;
                case TypeCode.Byte:
                    return (sbyte)(byte)value;
                case TypeCode.Int16:
                    return (sbyte)(short)value;
                case TypeCode.UInt16:
                    return (sbyte)(ushort)value;
                case TypeCode.Int32:
                    return (sbyte)(int)value;
                case TypeCode.UInt32:
                    return (sbyte)(uint)value;
                case TypeCode.Int64:
                    return (sbyte)(long)value;
                case TypeCode.UInt64:
                    return (sbyte)(ulong)value;
                case TypeCode.Single:
                    return (sbyte)(float)value;
                case TypeCode.Double:
                    return (sbyte)(double)value;
                case TypeCode.Decimal:
                    return (sbyte)(decimal)value;
                case TypeCode.String:
                    return Convert.ToSByte((string)value, CultureInfo.InvariantCulture);
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Same pattern as ToSByte with byte results: true gives 1, and -1 as an int wraps to 255
        /// unless overflow checking is on. A string such as "300" throws OverflowException from
        /// Convert.ToByte.
        /// </summary>
        public static byte ToByte(object value)
        {
            if (value == null)
                return 0;   // Make this behave like VB
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    return (bool)value ? (byte)1 : (byte)0;
                case TypeCode.Char:
                    return (byte)(char)value;
                case TypeCode.SByte:
                    return (byte)(sbyte)value;
                case TypeCode.Byte:
                    return (byte)value;
                case TypeCode.Int16:
                    return (byte)(short)value;
                case TypeCode.UInt16:
                    return (byte)(ushort)value;
                case TypeCode.Int32:
                    return (byte)(int)value;
                case TypeCode.UInt32:
                    return (byte)(uint)value;
                case TypeCode.Int64:
                    return (byte)(long)value;
                case TypeCode.UInt64:
                    return (byte)(ulong)value;
                case TypeCode.Single:
                    return (byte)(float)value;
                case TypeCode.Double:
                    return (byte)(double)value;
                case TypeCode.Decimal:
                    return (byte)(decimal)value;
                case TypeCode.String:
                    return Convert.ToByte((string)value, CultureInfo.InvariantCulture);
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Same pattern: sbyte and byte widen without loss, while ushort, int and wider integers
        /// are cast down, e.g. 40000 as an int becomes -25536 when unchecked, and 3.9 as a double
        /// becomes 3.
        /// </summary>
        public static short ToInt16(object value)
        {
            if (value == null)
                return 0;        // Make this behave like VB
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    return (bool)value ? (short)1 : (short)0;
                case TypeCode.Char:
                    return (short)(char)value;
                case TypeCode.SByte:
                    return (sbyte)value;
                case TypeCode.Byte:
                    return (byte)value;
                case TypeCode.Int16:
                    return (short)value;
                case TypeCode.UInt16:
                    return (short)(ushort)value;
                case TypeCode.Int32:
                    return (short)(int)value;
                case TypeCode.UInt32:
                    return (short)(uint)value;
                case TypeCode.Int64:
                    return (short)(long)value;
                case TypeCode.UInt64:
                    return (short)(ulong)value;
                case TypeCode.Single:
                    return (short)(float)value;
                case TypeCode.Double:
                    return (short)(double)value;
                case TypeCode.Decimal:
                    return (short)(decimal)value;
                case TypeCode.String:
                    return Convert.ToInt16((string)value, CultureInfo.InvariantCulture);
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Char converts to its code unchanged, so 'A' gives 65; negative signed inputs wrap when
        /// unchecked, e.g. -1 gives 65535.
        /// </summary>
        public static ushort ToUInt16(object value)
        {
            if (value == null)
                return 0;   // Make this behave like VB
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    return (bool)value ? (ushort)1 : (ushort)0;
                case TypeCode.Char:
                    return (char)value;
                case TypeCode.SByte:
                    return (ushort)(sbyte)value;
                case TypeCode.Byte:
                    return (byte)value;
                case TypeCode.Int16:
                    return (ushort)(short)value;
                case TypeCode.UInt16:
                    return (ushort)value;
                case TypeCode.Int32:
                    return (ushort)(int)value;
                case TypeCode.UInt32:
                    return (ushort)(uint)value;
                case TypeCode.Int64:
                    return (ushort)(long)value;
                case TypeCode.UInt64:
                    return (ushort)(ulong)value;
                case TypeCode.Single:
                    return (ushort)(float)value;
                case TypeCode.Double:
                    return (ushort)(double)value;
                case TypeCode.Decimal:
                    return (ushort)(decimal)value;
                case TypeCode.String:
                    return Convert.ToUInt16((string)value, CultureInfo.InvariantCulture);
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Every source narrower than int widens exactly. uint, long and ulong are cast down, e.g.
        /// 4294967295u gives -1 when unchecked, and floating values truncate toward zero, so -2.7
        /// gives -2.
        /// </summary>
        public static int ToInt32(object value)
        {
            if (value == null)
                return 0;        // Make this behave like VB
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    return (bool)value ? (int)1 : (int)0;
                case TypeCode.Char:
                    return (char)value;
                case TypeCode.SByte:
                    return (sbyte)value;
                case TypeCode.Byte:
                    return (byte)value;
                case TypeCode.Int16:
                    return (short)value;
                case TypeCode.UInt16:
                    return (ushort)value;
                case TypeCode.Int32:
                    return (int)value;
                case TypeCode.UInt32:
                    return (int)(uint)value;
                case TypeCode.Int64:
                    return (int)(long)value;
                case TypeCode.UInt64:
                    return (int)(ulong)value;
                case TypeCode.Single:
                    return (int)(float)value;
                case TypeCode.Double:
                    return (int)(double)value;
                case TypeCode.Decimal:
                    return (int)(decimal)value;
                case TypeCode.String:
                    return Convert.ToInt32((string)value, CultureInfo.InvariantCulture);
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Signed inputs are reinterpreted, e.g. -1 as an int gives 4294967295 when unchecked. A
        /// string is parsed with Convert.ToUInt32, which rejects negative text with
        /// OverflowException.
        /// </summary>
        public static uint ToUInt32(object value)
        {
            if (value == null)
                return 0;   // Make this behave like VB
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    return (bool)value ? (uint)1 : (uint)0;
                case TypeCode.Char:
                    return (char)value;
                case TypeCode.SByte:
                    return (uint)(sbyte)value;
                case TypeCode.Byte:
                    return (byte)value;
                case TypeCode.Int16:
                    return (uint)(short)value;
                case TypeCode.UInt16:
                    return (ushort)value;
                case TypeCode.Int32:
                    return (uint)(int)value;
                case TypeCode.UInt32:
                    return (uint)value;
                case TypeCode.Int64:
                    return (uint)(long)value;
                case TypeCode.UInt64:
                    return (uint)(ulong)value;
                case TypeCode.Single:
                    return (uint)(float)value;
                case TypeCode.Double:
                    return (uint)(double)value;
                case TypeCode.Decimal:
                    return (uint)(decimal)value;
                case TypeCode.String:
                    return Convert.ToUInt32((string)value, CultureInfo.InvariantCulture);
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// All integer sources except ulong fit exactly; a ulong above long.MaxValue wraps negative
        /// when unchecked, e.g. 18446744073709551615 gives -1.
        /// </summary>
        public static long ToInt64(object value)
        {
            if (value == null)
                return 0;        // Make this behave like VB
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    return (bool)value ? (long)1 : (long)0;
                case TypeCode.Char:
                    return (char)value;
                case TypeCode.SByte:
                    return (sbyte)value;
                case TypeCode.Byte:
                    return (byte)value;
                case TypeCode.Int16:
                    return (short)value;
                case TypeCode.UInt16:
                    return (ushort)value;
                case TypeCode.Int32:
                    return (int)value;
                case TypeCode.UInt32:
                    return (uint)value;
                case TypeCode.Int64:
                    return (long)value;
                case TypeCode.UInt64:
                    return (long)(ulong)value;
                case TypeCode.Single:
                    return (long)(float)value;
                case TypeCode.Double:
                    return (long)(double)value;
                case TypeCode.Decimal:
                    return (long)(decimal)value;
                case TypeCode.String:
                    return Convert.ToInt64((string)value, CultureInfo.InvariantCulture);
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Signed inputs are cast straight to ulong, so -1 of any signed width gives
        /// 18446744073709551615 when unchecked; char, byte, ushort and uint widen exactly.
        /// </summary>
        public static ulong ToUInt64(object value)
        {
            if (value == null)
                return 0;   // Make this behave like VB
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    return (bool)value ? (ulong)1 : (ulong)0;
                case TypeCode.Char:
                    return (char)value;
                case TypeCode.SByte:
                    return (ulong)(sbyte)value;
                case TypeCode.Byte:
                    return (byte)value;
                case TypeCode.Int16:
                    return (ulong)(short)value;
                case TypeCode.UInt16:
                    return (ushort)value;
                case TypeCode.Int32:
                    return (ulong)(int)value;
                case TypeCode.UInt32:
                    return (uint)value;
                case TypeCode.Int64:
                    return (ulong)(long)value;
                case TypeCode.UInt64:
                    return (ulong)value;
                case TypeCode.Single:
                    return (ulong)(float)value;
                case TypeCode.Double:
                    return (ulong)(double)value;
                case TypeCode.Decimal:
                    return (ulong)(decimal)value;
                case TypeCode.String:
                    return Convert.ToUInt64((string)value, CultureInfo.InvariantCulture);
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Null gives 0. Everything else, strings included, goes through Convert.ToSingle with the
        /// invariant culture, so "1.5" parses to 1.5 whatever the machine's culture is.
        /// </summary>
        public static float ToSingle(object value)
        {
            if (value == null)
                return 0;   // Make this behave like VB
            return Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Like ToSingle but to double. Convert rejects char and DateTime with InvalidCastException
        /// instead of applying the code-based rules of the integer converters.
        /// </summary>
        public static double ToDouble(object value)
        {
            if (value == null)
                return 0;   // Make this behave like VB
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// There is no explicit null check here; Convert.ToDecimal returns 0 for null, matching the
        /// other numeric converters.
        /// </summary>
        public static decimal ToDecimal(object value) => Convert.ToDecimal(value, CultureInfo.InvariantCulture);

        /// <summary>
        /// Null stays null instead of becoming empty text. A char[] is joined into a string, and a
        /// DateInterval becomes its short code, so Month gives "m". Anything else is formatted with
        /// the invariant culture, e.g. 1.5 gives "1.5".
        /// </summary>
        public static string ToString(object value)
        {
            if (value == null)
                return null;   // Make this behave like VB
            if (value is string)
                return (string)value;
            if (value is char[])
                return new string((char[])value);
            if (value is DateInterval)
                return DynamicConvert.DateIntervalShortString((DateInterval)value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Relies on Convert.ToDateTime, which returns DateTime.MinValue for null and parses
        /// strings with the invariant culture; numeric input throws InvalidCastException.
        /// </summary>
        public static DateTime ToDateTime(object value) => Convert.ToDateTime(value, CultureInfo.InvariantCulture);

        /// <summary>
        /// Null gives the enum's zero value through DefaultValue. A string for DateInterval is
        /// looked up in DateIntervals, so "q" or "quarter" gives Quarter and an unknown name throws
        /// ArgumentException; strings for other enums go to the type's TypeDescriptor converter.
        /// Non-string values go to Enum.ToObject, so 2 gives the value 2 of the enum even when no
        /// member has it.
        /// </summary>
        public static object ToEnum(object value, Type type)
        {
            if (value == null)
                return DynamicConvert.DefaultValue(type);
            var str = value as string;
            if (str != null)
            {
                if (type == typeof(DateInterval))
                {
                    DateInterval dateInterval;
                    if (DateIntervals.TryGetValue(str, out dateInterval))
                        return dateInterval;
                    else
                        throw new ArgumentException("Invalid date interval value!");
                }
                else
                    return System.ComponentModel.TypeDescriptor.GetConverter(type).ConvertFrom(value);
            }
            return Enum.ToObject(type, value);
        }

        /// <summary>
        /// Null for reference types; for value types Activator.CreateInstance gives the
        /// zero-initialized value, e.g. 0 for int, false for bool, and the value 0 for an enum.
        /// </summary>
        static object DefaultValue(Type type)
        {
            if (!type.GetTypeInfo().IsValueType)
                return null;
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// True only for a constructed Nullable&lt;T&gt; such as int?; other generic types such as
        /// List&lt;int&gt; give false.
        /// </summary>
        static bool IsNullable(Type type)
        {
            if(type.GetTypeInfo().IsGenericType)
                return type.GetGenericTypeDefinition() == typeof(Nullable<>);
            return false;
        }

        /// <summary>
        /// Inverse of the short-code entries in DateIntervals, so passing the result of ToString(x)
        /// to ToEnum for DateInterval returns x for each named interval; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        static string DateIntervalShortString(DateInterval value)
        {
            switch (value)
            {
                case DateInterval.Year:
                    return "yyyy";
                case DateInterval.Quarter:
                    return "q";
                case DateInterval.Month:
                    return "m";
                case DateInterval.DayOfYear:
                    return "y";
                case DateInterval.Day:
                    return "d";
                case DateInterval.WeekOfYear:
                    return "ww";
                case DateInterval.Weekday:
                    return "w";
                case DateInterval.Hour:
                    return "h";
                case DateInterval.Minute:
                    return "n";
                case DateInterval.Second:
                    return "s";
                default:
                    throw new ArgumentOutOfRangeException("value");
            }
        }
    }
}
