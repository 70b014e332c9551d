/*
 * Gives JavaScript-style type tests, conversions and ordering over loosely typed chart values.
 * Every public method first looks through DataValueType wrappers: the Is* tests read the wrapper's
 * Type tag, and the conversions and Compare unwrap it with GetValue. GetValue also turns a Date
 * into the value of its getLocalDateTime(). Each conversion then checks the unwrapped value
 * against number, string, boolean and DateTime, in an order set by that method. Compare relies on
 * ToString, TryParse and those same primitive checks to order values of mixed kinds.
 */
using GrapeCity.DataVisualization.Options;
using System;

namespace GrapeCity.DataVisualization.TypeScript
{
    public class ObjectUtil
    {
        #region compare methods


        /// <summary>
        /// Matches only the exact runtime types listed, so char, bool and non-numeric types such as
        /// DateTime are not treated as numbers.
        /// </summary>
        internal static bool IsSimpleType(Type type)
        {
            return
              type == typeof(double) ||
              type == typeof(int) ||
              type == typeof(float) ||
              type == typeof(decimal) ||
              type == typeof(long) ||
              type == typeof(short) ||
              type == typeof(sbyte) ||
              type == typeof(ulong) ||
              type == typeof(uint) ||
              type == typeof(ushort) ||
              type == typeof(byte);
        }

        internal static bool IsPrimitiveNumber(object obj)
        {
            // A null value has no runtime type and is never a number; the other Is* helpers make
            // the same choice.
            if (obj == null)
            {
                return false;
            }

            return IsSimpleType(obj.GetType());
        }

        /// <summary>
        /// obj 是否字符串类型。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal static bool IsPrimitiveString(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj.GetType() == typeof(string);
        }

        /// <summary>
        /// obj 是否布尔类型。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal static bool IsPrimitiveBoolean(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj.GetType() == typeof(bool);
        }

        internal static bool IsDateTime(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj.GetType() == typeof(DateTime);
        }

        /// <summary>
        /// obj 是否数值类型.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsNumber(object obj)
        {
            // A DataValueType is judged only by its Type tag; the primitive check runs only when
            // obj is not such a wrapper.
            var b = obj as DataValueType;
            if (b != null)
            {
                return b.Type == GrapeCity.DataVisualization.Chart.DataValueTypes.Number;
            }

            return IsPrimitiveNumber(obj);
        }

        /// <summary>
        /// obj 是否字符串类型。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsString(object obj)
        {
            var b = obj as DataValueType;
            if (b != null)
            {
                return b.Type == GrapeCity.DataVisualization.Chart.DataValueTypes.String;
            }

            return IsPrimitiveString(obj);
        }

        /// <summary>
        /// obj 是否布尔类型。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsBoolean(object obj)
        {
            var b = obj as DataValueType;
            if (b != null)
            {
                return b.Type == GrapeCity.DataVisualization.Chart.DataValueTypes.Boolean;
            }

            return IsPrimitiveBoolean(obj);
        }

        /// <summary>
        /// obj 是否 Date 类型。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsDate(object obj)
        {
            var b = obj as DataValueType;
            if (b != null)
            {
                return b.Type == GrapeCity.DataVisualization.Chart.DataValueTypes.Date;
            }

            // Both the Date wrapper and a plain DateTime count as dates when obj is not a
            // DataValueType.
            if (obj is Date)
            {
                return true;
            }

            return IsDateTime(obj);
        }

        /// <summary>
        /// 将 obj 转换为 Number。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static double ToDouble(object obj)
        {
            // The value is unwrapped first, and the branches below then run in order. Null gives
            // 0, a number is converted directly, a string is parsed (unparsable gives 0), true and
            // false give 1 and 0, and a DateTime gives its Date valueOf(). For example "3.5" gives
            // 3.5 if TryParse accepts it, and true gives 1.
            var value = GetValue(obj);
            if (value == null)
            {
                return 0;
            }

            if (IsPrimitiveNumber(value))
            {
                return Convert.ToDouble(value);
            }

            if (IsPrimitiveString(value))
            {
                var numberValue = 0.0;
                if (Functions.TryParse(Convert.ToString(value), out numberValue))
                {
                    return numberValue;
                }

                return 0;
            }

            if (IsPrimitiveBoolean(value))
            {
                return Convert.ToBoolean(value) ? 1 : 0;
            }

            if (IsDateTime(value))
            {
                return new Date(Convert.ToDateTime(value)).valueOf();
            }

            // Any other type, such as char or an arbitrary object, also falls back to 0 rather
            // than throwing.
            return 0;
        }

        /// <summary>
        /// 将 obj 转换为 int。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int ToInt32(object obj)
        {
            // Convert.ToInt32(double) rounds to the nearest integer with ties to even, so 2.5
            // gives 2 and 3.5 gives 4. It throws OverflowException for NaN or for values outside
            // the int range.
            return Convert.ToInt32(ObjectUtil.ToDouble(obj));
        }

        /// <summary>
        /// 不同于 Convert.ToString()，所有 null 值均返回空字符串。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToString(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            else if (obj is DataValueType)
            {
                return (obj as DataValueType).toString();
            }

            var d = (obj as Date);
            if (d != null)
            {
                return Extensions.toString(d);
            }

            // Writes lowercase "true"/"false", where Convert.ToString gives "True"/"False".
            if (obj is bool)
            {
                var b = (bool)obj;
                return b ? "true" : "false";
            }
            if (obj is double)
            {
                var value = (double)obj;
                // Invariant culture keeps the decimal point, so 1.5 gives "1.5" under any current
                // culture. Other numeric types fall through to Convert.ToString and use the
                // current culture.
                return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return Convert.ToString(obj);
        }

        /// <summary>
        /// 将 obj 转换为 Boolean。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool ToBoolean(object obj)
        {
            var number = 0.0;

            // Follows JavaScript truthiness on the unwrapped value. Null, false, 0, NaN and the
            // empty string give false. Any non-empty string, including "0" and "false", gives
            // true.
            var value = GetValue(obj);

            if (value == null)
            {
                return false;
            }

            if (IsPrimitiveBoolean(value))
            {
                return Convert.ToBoolean(value);
            }

            if (IsPrimitiveNumber(value))
            {
                number = Convert.ToDouble(value);
                return number != 0 && !double.IsNaN(number);
            }

            if (IsPrimitiveString(value))
            {
                return !string.IsNullOrEmpty(Convert.ToString(value));
            }

            // Every other non-null value, such as a DateTime, counts as true.
            return true;
        }

        /// <summary>
        /// 将 obj 转换为 Date。若无法转换返回 null。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Date ToDate(object obj)
        {
            // A Date is returned as the same instance, before any unwrapping.
            var d = obj as Date;
            if (d != null)
            {
                return d;
            }

            var value = GetValue(obj);
            if (IsDateTime(value))
            {
                return new Date(Convert.ToDateTime(value));
            }

            // Strings and numbers give null; nothing is parsed here.
            return null;
        }

        /// <summary>
        /// 将 obj 转换为 DateTime。
        /// </summary>
        public static DateTime ToDateTime(object obj)
        {
            // Convert.ToDateTime gives DateTime.MinValue for null and parses strings with the
            // current culture. It throws InvalidCastException for numbers and booleans.
            return Convert.ToDateTime(GetValue(obj));
        }

        /// <summary>
        /// 比较两个值的大小。
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int Compare(object x, object y)
        {
            x = GetValue(x);
            y = GetValue(y);
            // This is reference equality on boxed objects, so two separately boxed equal numbers
            // do not return here. They are handled by the later branches.
            if (x == y)
            {
                return 0;
            }

            const int GREATER = 1;

            const int LESS = -1;

            var xString = IsPrimitiveString(x);
            var yString = IsPrimitiveString(y);
            var xNull = x == null;
            var yNull = y == null;

            if (xString && yString)
            {
                // `String` resolves to this namespace's String class, not System.String. Its
                // Compare uses OrdinalIgnoreCase, so "apple" and "APPLE" compare as 0.
                return String.Compare(ToString(x), ToString(y));
            }

            if (xNull && yNull)
            {
                return 0;
            }

            if (xString && yNull || xNull && yString)
            {
                return GREATER;
            }

            // Booleans become 1 or 0, and DateTimes become their Date valueOf(). This lets them be
            // ordered as numbers below.
            if (IsPrimitiveBoolean(x))
            {
                x = Convert.ToBoolean(x) ? 1 : 0;
            }

            if (IsPrimitiveBoolean(y))
            {
                y = Convert.ToBoolean(y) ? 1 : 0;
            }

            if (IsDateTime(x))
            {
                x = new Date(Convert.ToDateTime(x)).valueOf();
            }

            if (IsDateTime(y))
            {
                y = new Date(Convert.ToDateTime(y)).valueOf();
            }

            var xType = x == null ? null : x.GetType();
            var yType = y == null ? null : y.GetType();
            // The value's own CompareTo is used only when the other value's type is the same or
            // derives from it. For example 3 and 5, both int, give a negative result from
            // int.CompareTo. An int and a double have different types, so they skip this and reach
            // the numeric branch. A null value is never IComparable, so xType is never null here.
            if (x is IComparable)
            {
                if (xType == yType || xType.IsAssignableFrom(yType))
                {
                    return ((IComparable)x).CompareTo(y);
                }
            }

            if (y is IComparable)
            {
                if (yType == xType || yType.IsAssignableFrom(xType))
                {
                    // The sign is negated because y is compared against x, which keeps the result
                    // in x-versus-y order.
                    return -((IComparable)y).CompareTo(x);
                }
            }

            var xNumber = IsPrimitiveNumber(x);
            var yNumber = IsPrimitiveNumber(y);
            if (xNumber || yNumber)
            {
                x = x == null ? 0 : x;
                y = y == null ? 0 : y;
                if (xNumber && yNumber)
                {
                    // Mixed numeric types are compared as doubles, so int 3 against double 2.5
                    // gives 1.
                    var xd = Convert.ToDouble(x);
                    var yd = Convert.ToDouble(y);
                    if (xd != yd)
                    {
                        return xd > yd ? GREATER : LESS;
                    }

                    return 0;
                }
                
                if (xNumber)
                {
                    // A number against a parsable string compares numerically. For example 10
                    // against "9" gives 1, and 10 against "10" gives 0.
                    if (IsString(y))
                    {
                        var yNumberResult = 0.0;
                        if (Functions.TryParse(ToString(y), out yNumberResult))
                        {
                            var xd = Convert.ToDouble(x);
                            if (xd != yNumberResult)
                            {
                                return xd > yNumberResult ? GREATER : LESS;
                            }

                            return 0;
                        }
                    }
                }

                if (yNumber)
                {
                    if (IsString(x))
                    {
                        var xNumberResult = 0.0;
                        if (Functions.TryParse(ToString(x), out xNumberResult))
                        {
                            var yd = Convert.ToDouble(y);

                            if (xNumberResult != yd)
                            {
                                return xNumberResult > yd ? GREATER : LESS;
                            }

                            return 0;
                        }
                    }
                }

                // This is reached when one side is numeric and the other is not a parsable string.
                return GREATER;
            }

            // This is the static object.Equals, which handles nulls and then calls x.Equals(y).
            // Values that are neither comparable nor equal get 1.
            if (Equals(x, y))
            {
                return 0;
            }

            return GREATER;
        }

        /// <summary>
        /// 获取对象的值。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object GetValue(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            var b = obj as DataValueType;
            if (b != null)
            {
                // Only one level of wrapping is removed. The Date check then runs on the wrapper's
                // Value as well, so a wrapped Date goes through both steps.
                obj = b.Value;
            }

            var d = obj as Date;
            if (d != null)
            {
                obj = d.getLocalDateTime();
            }

            return obj;
        }
        #endregion
    }
}
