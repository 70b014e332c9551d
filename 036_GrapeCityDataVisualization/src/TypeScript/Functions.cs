/*
 * Provides JavaScript-style global helpers over doubles, nullable doubles, DataValueType and plain
 * objects: NaN and Infinity constants, NaN tests, number parsing, conversion to a number and a
 * type-name lookup. The object overloads first unwrap a DataValueType and then dispatch on the
 * runtime type, so callers can pass loosely typed chart values. String parsing runs from
 * parseFloat through TryParse, which tries the invariant culture first and the current culture
 * second. parseInt and isFinite delegate to Number. Type names come back as DataValueTypes
 * constants, with Object as the fallback for null and for anything unrecognised.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.TypeScript
{
    public static partial class Functions
    {
        public const double NaN = double.NaN;
        public const double Infinity = double.PositiveInfinity;

        #region isNaN
        public static bool isNaN(double num)
        {
            return double.IsNaN(num);
        }

        /// <summary>
        /// A missing value counts as not NaN, so null returns false instead of propagating.
        /// </summary>
        public static bool isNaN(double? num)
        {
            if (!num.HasValue)
            {
                return false;
            }

            return double.IsNaN(num.Value);
        }

        public static bool isNaN(DataValueType num)
        {
            // A null wrapper counts as not NaN.
            if (num == null)
            {
                return false;
            }

            if (num.Type == DataValueTypes.Number)
            {
                return true;
            }

            return double.IsNaN((double)num);

        }

        /// <summary>
        /// Dispatches on runtime type: a DataValueType goes to the overload above and a boxed
        /// double is tested directly. Null or any other type, including boxed ints and strings,
        /// yields false.
        /// </summary>
        public static bool isNaN(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var dv = obj as DataValueType;
            if (dv != null)
            {
                return isNaN(dv);
            }

            if (obj is double)
            {
                var num = (double)obj;
                return double.IsNaN(num);
            }

            return false;
        }
        #endregion

        public static bool isFinite(double num)
        {
            return Number.isFinite(num);
        }

        public static double parseInt(string value, int fromBase = 10)
        {
            return Number.parseInt(value, fromBase);
        }

        #region parseFloat

        public static double parseFloat(double value)
        {
            return value;
        }

        /// <summary>
        /// Trims trailing non-numeric text. If the last character is not a digit, the string is cut
        /// just after its last digit before parsing, so "12.5px" becomes "12.5" and parses to 12.5.
        /// Leading text is not trimmed, so "px12" fails and gives NaN. A string with no digits at
        /// all is passed on unchanged.
        /// </summary>
        public static double parseFloat(string value)
        {

            if (!string.IsNullOrEmpty(value) && !char.IsDigit(value[value.Length - 1]))
            {
                for (var i = value.Length - 1; i >= 0; i--)
                {
                    if (char.IsDigit(value[i]))
                    {
                        value = value.Substring(0, i + 1);
                        break;
                    }
                }
            }

            double num;
            if (TryParse(value, out num))
            {
                return num;
            }

            return Functions.NaN;
        }

        /// <summary>
        /// Tries the invariant culture with NumberStyles.Float first, so "1.5" parses as 1.5
        /// whatever the locale. It then falls back to the current culture's default parsing. On
        /// failure num stays 0 and false is returned.
        /// </summary>
        public static bool TryParse(string value, out double num)
        {
            num = 0;

            double t;
            if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out t))
            {
                num = t;
                return true;
            }
            else if (double.TryParse(value, out t))
            {
                num = t;
                return true;
            }

            return false;
        }

        #endregion

        public static double ToNumber(object obj)
        {
            if (obj == null)
            {
                return 0;
            }

            var dv = obj as DataValueType;
            if (dv != null)
            {
                obj = dv.Value;
            }

            var str = obj as string;
            if (str != null)
            {
                return Number.parseFloat(str);
            }

            try
            {
                return Convert.ToDouble(obj);
            }
            catch
            {
                return NaN;
            }
        }

        /// <summary>
        /// A null object and a null Type both map to Object.
        /// </summary>
        public static string TypeOf(DataValueType obj)
        {
            var type = obj == null ? null : obj.Type;
            if (type != null)
            {
                return type;
            }

            return DataValueTypes.Object;
        }

        /// <summary>
        /// Null maps to Object; any value, NaN included, maps to Number.
        /// </summary>
        public static string TypeOf(double? obj)
        {
            if (obj.HasValue==false)
            {
                return DataValueTypes.Object;
            }

            return DataValueTypes.Number;
        }

        public static string TypeOf(double obj)
        {
            return DataValueTypes.Number;
        }

        /// <summary>
        /// Checks run in the order DataValueType, number, boolean, string, so the first matching
        /// test decides the name; a wrapper with no Type is reported as Object rather than being
        /// inspected further.
        /// </summary>
        public static string TypeOf(object obj)
        {
            if (obj == null)
            {
                return DataValueTypes.Object;
            }

            var dv = obj as DataValueType;
            if (dv != null)
            {
                if (dv.Type != null)
                {
                    return dv.Type;
                }

                return DataValueTypes.Object;
            }

            if (ObjectUtil.IsNumber(obj))
            {
                return DataValueTypes.Number;
            }

            if (ObjectUtil.IsBoolean(obj))
            {
                return DataValueTypes.Boolean;
            }

            if (ObjectUtil.IsString(obj))
            {
                return DataValueTypes.String;
            }

            return DataValueTypes.Object;
        }
    }
}
