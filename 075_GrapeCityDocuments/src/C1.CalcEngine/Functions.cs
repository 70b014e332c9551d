using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace C1.CalcEngine.ExpressionEngine
{
    /// <summary>
    /// Conversion functions (Visual Basic style): CBool, CInt, CStr, CType...
    /// </summary>
    public static class ConvertFunctions
    {
        private static object Value(List<IExpression> a) => a[0].Evaluate();

        private static CultureInfo Culture(List<IExpression> a) => Expression.CultureOf(a[0]);

        private static double Number(List<IExpression> a) => Expression.ToDouble(Value(a), Culture(a));

        public static object CBool(List<IExpression> a) => Expression.ToBool(Value(a), Culture(a));

        public static object CByte(List<IExpression> a) => Convert.ToByte(Math.Round(Number(a)));

        public static object CSByte(List<IExpression> a) => Convert.ToSByte(Math.Round(Number(a)));

        public static object CShort(List<IExpression> a) => Convert.ToInt16(Math.Round(Number(a)));

        public static object CUShort(List<IExpression> a) => Convert.ToUInt16(Math.Round(Number(a)));

        public static object CInt(List<IExpression> a) => Convert.ToInt32(Math.Round(Number(a)));

        public static object CUint(List<IExpression> a) => Convert.ToUInt32(Math.Round(Number(a)));

        public static object CLng(List<IExpression> a)
        {
            object v = Value(a);
            return Expression.IsIntegral(v) ? Convert.ToInt64(v, Culture(a)) : Convert.ToInt64(Math.Round(Expression.ToDouble(v, Culture(a))));
        }

        public static object CULong(List<IExpression> a)
        {
            object v = Value(a);
            return Expression.IsIntegral(v) ? Convert.ToUInt64(v, Culture(a)) : Convert.ToUInt64(Math.Round(Expression.ToDouble(v, Culture(a))));
        }

        public static object CSng(List<IExpression> a) => (float)Number(a);

        public static object CDbl(List<IExpression> a) => Number(a);

        public static object CDec(List<IExpression> a)
        {
            object v = Value(a);
            return v is string s ? decimal.Parse(s, NumberStyles.Number, Culture(a)) : Convert.ToDecimal(v ?? 0, Culture(a));
        }

        public static object CChar(List<IExpression> a)
        {
            object v = Value(a);
            if (v is string s)
                return s.Length > 0 ? s[0] : '\0';
            return Convert.ToChar(v, Culture(a));
        }

        public static object CStr(List<IExpression> a) => Convert.ToString(Value(a), Culture(a)) ?? string.Empty;

        public static object CObj(List<IExpression> a) => Value(a);

        public static object CDate(List<IExpression> a) => Expression.GetDateTime(a[0]);

        /// <summary>
        /// Converts the first argument to the type named by the second: a Visual Basic name
        /// (Integer, Date...) or a .NET type name (Int32, System.Int32...).
        /// </summary>
        public static object CType(List<IExpression> a)
        {
            string name = Expression.GetString(a[1])?.Trim() ?? string.Empty;
            var one = new List<IExpression> { a[0] };
            switch (name.ToLowerInvariant())
            {
                case "boolean": case "bool": case "system.boolean": return CBool(one);
                case "byte": case "system.byte": return CByte(one);
                case "sbyte": case "system.sbyte": return CSByte(one);
                case "short": case "int16": case "system.int16": return CShort(one);
                case "ushort": case "uint16": case "system.uint16": return CUShort(one);
                case "integer": case "int": case "int32": case "system.int32": return CInt(one);
                case "uinteger": case "uint": case "uint32": case "system.uint32": return CUint(one);
                case "long": case "int64": case "system.int64": return CLng(one);
                case "ulong": case "uint64": case "system.uint64": return CULong(one);
                case "single": case "float": case "system.single": return CSng(one);
                case "double": case "system.double": return CDbl(one);
                case "decimal": case "system.decimal": return CDec(one);
                case "char": case "system.char": return CChar(one);
                case "string": case "system.string": return CStr(one);
                case "date": case "datetime": case "system.datetime": return CDate(one);
                case "object": case "system.object": return CObj(one);
            }
            Type type = Type.GetType(name, false, true);
            if (type == null)
                throw new InvalidCastException(name);
            return Convert.ChangeType(Value(one), type, Culture(one));
        }
    }

    /// <summary>
    /// Math functions.
    /// </summary>
    public static class MathFunctions
    {
        private static readonly Random s_random = new Random();

        private static double D(List<IExpression> a, int i) => Expression.GetDouble(a[i]);

        public static object Abs(List<IExpression> a)
        {
            object v = a[0].Evaluate();
            switch (v)
            {
                case int i: return Math.Abs((long)i);
                case long l: return Math.Abs(l);
                case decimal m: return Math.Abs(m);
                default: return Math.Abs(Expression.ToDouble(v, Expression.CultureOf(a[0])));
            }
        }

        public static object Round(List<IExpression> a)
        {
            object v = a[0].Evaluate();
            int digits = Expression.GetInt(a[1]);
            if (v is decimal m)
                return Math.Round(m, digits);
            return Math.Round(Expression.ToDouble(v, Expression.CultureOf(a[0])), digits);
        }

        public static object Acos(List<IExpression> a) => Math.Acos(D(a, 0));

        public static object Asin(List<IExpression> a) => Math.Asin(D(a, 0));

        public static object Atan(List<IExpression> a) => Math.Atan(D(a, 0));

        public static object Atan2(List<IExpression> a) => Math.Atan2(D(a, 0), D(a, 1));

        public static object Ceiling(List<IExpression> a) => Math.Ceiling(D(a, 0));

        public static object Floor(List<IExpression> a) => Math.Floor(D(a, 0));

        public static object Cos(List<IExpression> a) => Math.Cos(D(a, 0));

        public static object Cosh(List<IExpression> a) => Math.Cosh(D(a, 0));

        public static object Sin(List<IExpression> a) => Math.Sin(D(a, 0));

        public static object Sinh(List<IExpression> a) => Math.Sinh(D(a, 0));

        public static object Tan(List<IExpression> a) => Math.Tan(D(a, 0));

        public static object Tanh(List<IExpression> a) => Math.Tanh(D(a, 0));

        public static object Exp(List<IExpression> a) => Math.Exp(D(a, 0));

        public static object Sqrt(List<IExpression> a) => Math.Sqrt(D(a, 0));

        public static object Log10(List<IExpression> a) => Math.Log10(D(a, 0));

        /// <summary>
        /// Natural logarithm, or the logarithm to the base given as second argument.
        /// </summary>
        public static object Log(List<IExpression> a) => a.Count > 1 ? Math.Log(D(a, 0), D(a, 1)) : Math.Log(D(a, 0));

        public static object Pow(List<IExpression> a) => Math.Pow(D(a, 0), D(a, 1));

        public static object Sign(List<IExpression> a) => Math.Sign(D(a, 0));

        public static object Rand(List<IExpression> a)
        {
            lock (s_random)
                return s_random.NextDouble();
        }

        /// <summary>
        /// A random integer from the first argument to the second, both included.
        /// </summary>
        public static object RandBetween(List<IExpression> a)
        {
            int low = (int)Math.Ceiling(D(a, 0));
            int high = (int)Math.Floor(D(a, 1));
            if (high < low)
                throw new ArgumentOutOfRangeException(nameof(a));
            lock (s_random)
                return (int)(low + (long)(s_random.NextDouble() * ((long)high - low + 1)));
        }
    }

    /// <summary>
    /// Text functions. Positions are counted from 0 except in InStr and Mid (from 1, as in
    /// Visual Basic).
    /// </summary>
    public static class TextFunctions
    {
        private static string S(List<IExpression> a, int i) => Expression.GetString(a[i]) ?? string.Empty;

        private static int I(List<IExpression> a, int i) => Expression.GetInt(a[i]);

        public static object Replace(List<IExpression> a)
        {
            string s = S(a, 0), old = S(a, 1);
            return old.Length == 0 ? s : s.Replace(old, S(a, 2));
        }

        /// <summary>
        /// Aligns the text to the right in a field of the given length (padded on the left with
        /// spaces or the given character; longer text is cut to the length).
        /// </summary>
        public static object RSet(List<IExpression> a)
        {
            string s = S(a, 0);
            int length = Math.Max(0, I(a, 1));
            char pad = a.Count > 2 && S(a, 2).Length > 0 ? S(a, 2)[0] : ' ';
            return s.Length >= length ? s.Substring(0, length) : s.PadLeft(length, pad);
        }

        /// <summary>
        /// Aligns the text to the left in a field of the given length.
        /// </summary>
        public static object LSet(List<IExpression> a)
        {
            string s = S(a, 0);
            int length = Math.Max(0, I(a, 1));
            char pad = a.Count > 2 && S(a, 2).Length > 0 ? S(a, 2)[0] : ' ';
            return s.Length >= length ? s.Substring(0, length) : s.PadRight(length, pad);
        }

        public static object Remove(List<IExpression> a)
        {
            string s = S(a, 0);
            return a.Count > 2 ? s.Remove(I(a, 1), I(a, 2)) : s.Remove(I(a, 1));
        }

        public static object UCase(List<IExpression> a) => S(a, 0).ToUpper(Expression.CultureOf(a[0]));

        public static object LCase(List<IExpression> a) => S(a, 0).ToLower(Expression.CultureOf(a[0]));

        public static object Insert(List<IExpression> a) => S(a, 0).Insert(I(a, 1), S(a, 2));

        public static object Len(List<IExpression> a) => S(a, 0).Length;

        public static object Trim(List<IExpression> a) => S(a, 0).Trim();

        public static object StartsWith(List<IExpression> a) => S(a, 0).StartsWith(S(a, 1), StringComparison.Ordinal);

        public static object EndsWith(List<IExpression> a) => S(a, 0).EndsWith(S(a, 1), StringComparison.Ordinal);

        public static object Contains(List<IExpression> a) => S(a, 0).IndexOf(S(a, 1), StringComparison.Ordinal) >= 0;

        public static object StrReverse(List<IExpression> a)
        {
            char[] chars = S(a, 0).ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        /// <summary>
        /// The 1-based position of the second text in the first (0 when not found), searching
        /// from the 1-based start given as third argument.
        /// </summary>
        public static object InStr(List<IExpression> a)
        {
            string s = S(a, 0), find = S(a, 1);
            int start = a.Count > 2 ? I(a, 2) : 1;
            if (start < 1)
                throw new ArgumentOutOfRangeException(nameof(start));
            if (start > s.Length + 1)
                return 0;
            return s.IndexOf(find, start - 1, StringComparison.Ordinal) + 1;
        }

        /// <summary>
        /// The part of the text from the 1-based start, of the given length (or to the end).
        /// </summary>
        public static object Mid(List<IExpression> a)
        {
            string s = S(a, 0);
            int start = I(a, 1);
            if (start < 1)
                throw new ArgumentOutOfRangeException(nameof(start));
            if (start > s.Length)
                return string.Empty;
            int length = a.Count > 2 ? Math.Max(0, I(a, 2)) : s.Length;
            return s.Substring(start - 1, Math.Min(length, s.Length - start + 1));
        }

        public static object Chr(List<IExpression> a) => ((char)I(a, 0)).ToString();

        public static object Asc(List<IExpression> a)
        {
            string s = S(a, 0);
            if (s.Length == 0)
                throw new ArgumentException(nameof(s));
            return (int)s[0];
        }

        public static object Concat(List<IExpression> a)
        {
            var sb = new StringBuilder();
            foreach (IExpression e in a)
                sb.Append(Expression.GetString(e));
            return sb.ToString();
        }
    }

    /// <summary>
    /// Date and time functions.
    /// </summary>
    public static class DateTimeFunctions
    {
        private static DateTime T(List<IExpression> a, int i) => Expression.GetDateTime(a[i]);

        private static double D(List<IExpression> a, int i) => Expression.GetDouble(a[i]);

        public static object Now(List<IExpression> a) => DateTime.Now;

        public static object Today(List<IExpression> a) => DateTime.Today;

        public static object UtcNow(List<IExpression> a) => DateTime.UtcNow;

        public static object AddDays(List<IExpression> a) => T(a, 0).AddDays(D(a, 1));

        public static object AddHours(List<IExpression> a) => T(a, 0).AddHours(D(a, 1));

        public static object AddMinutes(List<IExpression> a) => T(a, 0).AddMinutes(D(a, 1));

        public static object AddSeconds(List<IExpression> a) => T(a, 0).AddSeconds(D(a, 1));

        public static object AddMilliSeconds(List<IExpression> a) => T(a, 0).AddMilliseconds(D(a, 1));

        public static object AddTicks(List<IExpression> a) => T(a, 0).AddTicks((long)D(a, 1));

        public static object AddMonths(List<IExpression> a) => T(a, 0).AddMonths((int)D(a, 1));

        public static object AddYears(List<IExpression> a) => T(a, 0).AddYears((int)D(a, 1));

        /// <summary>
        /// Adds a time span (a TimeSpan, or text such as "1.02:03:04").
        /// </summary>
        public static object AddTimeSpan(List<IExpression> a)
        {
            object v = a[1].Evaluate();
            TimeSpan span = v is TimeSpan t ? t : TimeSpan.Parse(Convert.ToString(v, Expression.CultureOf(a[1])), Expression.CultureOf(a[1]));
            return T(a, 0).Add(span);
        }

        private static TimeSpan Diff(List<IExpression> a) => T(a, 1) - T(a, 0);

        /// <summary>
        /// Whole days from the first date to the second.
        /// </summary>
        public static object DateDiffDay(List<IExpression> a) => (long)Diff(a).TotalDays;

        public static object DateDiffHour(List<IExpression> a) => (long)Diff(a).TotalHours;

        public static object DateDiffMinute(List<IExpression> a) => (long)Diff(a).TotalMinutes;

        public static object DateDiffSecond(List<IExpression> a) => (long)Diff(a).TotalSeconds;

        public static object DateDiffMilliSecond(List<IExpression> a) => (long)Diff(a).TotalMilliseconds;

        public static object DateDiffTick(List<IExpression> a) => Diff(a).Ticks;

        public static object GetDate(List<IExpression> a) => T(a, 0).Date;

        public static object GetDay(List<IExpression> a) => T(a, 0).Day;

        public static object GetDayOfWeek(List<IExpression> a) => (int)T(a, 0).DayOfWeek;

        public static object GetDayOfYear(List<IExpression> a) => T(a, 0).DayOfYear;

        public static object GetHour(List<IExpression> a) => T(a, 0).Hour;

        public static object GetMinute(List<IExpression> a) => T(a, 0).Minute;

        public static object GetSecond(List<IExpression> a) => T(a, 0).Second;

        public static object GetMilliSecond(List<IExpression> a) => T(a, 0).Millisecond;

        public static object GetMonth(List<IExpression> a) => T(a, 0).Month;

        public static object GetYear(List<IExpression> a) => T(a, 0).Year;

        public static object GetTimeOfDay(List<IExpression> a) => T(a, 0).TimeOfDay;
    }

    /// <summary>
    /// Aggregate functions. They get one argument per value (the engine evaluates each argument at
    /// every item of its fields); null values are left out.
    /// </summary>
    public class AggregateFunctions
    {
        private static IEnumerable<object> Values(List<IExpression> a) => a.Select(e => e.Evaluate()).Where(v => v != null);

        public static object Count(List<IExpression> a) => Values(a).Count();

        public static object First(List<IExpression> a) => a.Count > 0 ? a[0].Evaluate() : null;

        public static object Last(List<IExpression> a) => a.Count > 0 ? a[a.Count - 1].Evaluate() : null;

        public static object Sum(List<IExpression> a)
        {
            var values = Values(a).ToList();
            if (values.Count == 0)
                return 0;
            var ci = a.Count > 0 ? Expression.CultureOf(a[0]) : CultureInfo.InvariantCulture;
            if (values.All(Expression.IsIntegral))
                return values.Sum(v => Convert.ToInt64(v, ci));
            if (values.All(v => v is decimal || Expression.IsIntegral(v)))
                return values.Sum(v => Convert.ToDecimal(v, ci));
            return values.Sum(v => Expression.ToDouble(v, ci));
        }

        public static object Average(List<IExpression> a)
        {
            var values = Values(a).ToList();
            if (values.Count == 0)
                return null;
            var ci = Expression.CultureOf(a[0]);
            if (values.All(v => v is decimal || Expression.IsIntegral(v)))
                return values.Average(v => Convert.ToDecimal(v, ci));
            return values.Average(v => Expression.ToDouble(v, ci));
        }

        public static object Max(List<IExpression> a) => Extreme(a, 1);

        public static object Min(List<IExpression> a) => Extreme(a, -1);

        private static object Extreme(List<IExpression> a, int sign)
        {
            object best = null;
            var ci = a.Count > 0 ? Expression.CultureOf(a[0]) : CultureInfo.InvariantCulture;
            foreach (object v in Values(a))
            {
                if (best == null || BinaryExpression.Compare(v, best, ci) * sign > 0)
                    best = v;
            }
            return best;
        }
    }

    /// <summary>
    /// Logical functions: IsNull and Iif.
    /// </summary>
    public static class LogicalFunctions
    {
        public static object IsNull(List<IExpression> a)
        {
            object v = a[0].Evaluate();
            return v == null || v is DBNull;
        }

        /// <summary>
        /// The second argument when the first is true, else the third; only the chosen one is
        /// evaluated.
        /// </summary>
        public static object Iif(List<IExpression> a) => Expression.GetBool(a[0]) ? a[1].Evaluate() : a[2].Evaluate();
    }
}
