/*
 * Provides small runtime helpers: a comparer that turns delegate results into -1, 0 or 1, a Date
 * type that tracks a point in time, dictionary get/set extensions, an exception that keeps its
 * message in a public field, and object conversion extensions. Date keeps two representations in
 * step: a numeric count measured from a fixed UTC epoch, and a cached DateTime. Every mutation
 * goes through SetDateTime or SetTime, which recompute the other side. Every getter first checks
 * IsInvalid and returns the value from cy.d(2) when the date is invalid. Months are zero-based in
 * the public API and shifted by one when converting to DateTime.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using GrapeCity.DataVisualization.Options;


/// <summary>
/// Lets either a double-returning function or a Comparison delegate serve as both the generic and
/// the non-generic IComparer, keeping only the sign of the delegate's result.
/// </summary>
class DelegateComparer<T> : IComparer<T>, System.Collections.IComparer
{
    /// <summary>
    /// Each constructor sets only one of these fields. Compare uses the first one that is not null,
    /// in declaration order.
    /// </summary>
    private readonly Func<T, T, double> compareFunc;
    private readonly Comparison<T> comparison;
    private readonly System.Collections.IComparer comparer;

    public DelegateComparer(System.Func<T, T, double> compareFunc)
    {
        // A null delegate fails here with ArgumentNullException rather than later, during a sort.
        if (compareFunc == null)
        {
            throw new System.ArgumentNullException(cz.j("", 57593));
        }

        this.compareFunc = compareFunc;
    }

    public DelegateComparer(Comparison<T> comparison)
    {
        if (comparison == null)
        {
            throw new System.ArgumentNullException(cz.j("", 61281));
        }

        this.comparison = comparison;
    }


    public int Compare(T x, T y)
    {
        // If no delegate is set, result stays 0 and every pair compares equal.
        double result = 0;
        if (compareFunc != null)
        {
            result = compareFunc(x, y);
        }
        else if (comparison != null)
        {
            result = comparison(x, y);
        }
        else if (comparer != null)
        {
            result = comparer.Compare(x, y);
        }

        // Only the sign is kept, so 0.4 becomes 1 and -7.5 becomes -1. This lets a double
        // difference such as a - b be passed in without small fractions truncating to 0. NaN fails
        // both tests and maps to 0.
        if (result > 0)
        {
            return 1;
        }

        if (result < 0)
        {
            return -1;
        }

        return 0;
    }

    public int CompareObjects(object x, object y)
    {
        // Casts both arguments to T. An object of another type throws InvalidCastException, and
        // unboxing null into a value-type T throws NullReferenceException.
        return Compare((T)x, (T)y);
    }

    /// <summary>
    /// The explicit non-generic implementation forwards to CompareObjects, so APIs that take
    /// System.Collections.IComparer get the same sign-normalized result.
    /// </summary>
    int System.Collections.IComparer.Compare(object x, object y)
    {
        return this.CompareObjects(x, y);
    }
}


namespace GrapeCity.DataVisualization.TypeScript
{


    public class Date
    {
        /// <summary>
        /// Ticks of the epoch, set once by the static constructor. Time is measured from this point
        /// in units of cy.a(2) ticks.
        /// </summary>
        private static readonly long epochTicks;
        private long time;
        /// <summary>
        /// Falls back to TimeZoneInfo.Local when null is passed to any constructor.
        /// </summary>
        private readonly TimeZoneInfo localTimeZone;
        /// <summary>
        /// A null value counts as invalid in IsInvalid, even when time itself is within range.
        /// </summary>
        private DateTime? localDateTime;

        /// <summary>
        /// Builds a Date from the current local clock and returns only its time count.
        /// </summary>
        public static double now()
        {
            return new Date(DateTime.Now, (TimeZoneInfo)null).time;
        }


        /// <summary>
        /// All four ordering operators return false whenever either side is invalid. A null operand
        /// throws NullReferenceException, because IsInvalid is called on it.
        /// </summary>
        public static bool operator <(Date date1, Date date2)
        {
            if (!date1.IsInvalid() && !date2.IsInvalid())
            {
                return date1.time < date2.time;
            }

            return false;
        }

        public static bool operator >(Date date1, Date date2)
        {
            if (!date1.IsInvalid() && !date2.IsInvalid())
            {
                return date1.time > date2.time;
            }

            return false;
        }

        public static bool operator <=(Date date1, Date date2)
        {
            if (!date1.IsInvalid() && !date2.IsInvalid())
            {
                return date1.time <= date2.time;
            }

            return false;
        }

        public static bool operator >=(Date date1, Date date2)
        {
            if (!date1.IsInvalid() && !date2.IsInvalid())
            {
                return date1.time >= date2.time;
            }

            return false;
        }

        public Date(double year, double month, double day, TimeZoneInfo localTimeZone = null)
            : this(year, month, day, 0, 0, 0, 0, localTimeZone)
        {
        }

        public Date(double year, double month, double day, double hour, TimeZoneInfo localTimeZone = null)
            : this(year, month, day, hour, 0, 0, 0, localTimeZone)
        {
        }

        public Date(
            double year, double month, double day, double hour, double minute, TimeZoneInfo localTimeZone = null)
            : this(year, month, day, hour, minute, 0, 0, localTimeZone)
        {
        }

        public Date(
            double year, double month, double day, double hour, double minute, double second,
            TimeZoneInfo localTimeZone = null)
            : this(year, month, day, hour, minute, second, 0, localTimeZone)
        {
        }

        /// <summary>
        /// Month arrives zero-based, so month + 1 is what gets validated and handed to DateTime.
        /// For example, month 0 with day 15 becomes DateTime month 1, day 15.
        /// </summary>
        public Date(
            double year, double month, double day, double hour, double minute, double second, double millisecond,
            TimeZoneInfo localTimeZone = null)
        {
            this.localTimeZone = localTimeZone ?? TimeZoneInfo.Local;
            // Each part must be non-NaN and between cy.d(4) and cy.d(3). Any failing part skips
            // DateTime construction and resets through SetTime(cy.b(0)). Parts that pass but do
            // not form a real calendar day, such as day 31 with month index 1, make the DateTime
            // constructor throw. Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5
            // becomes 4.
            if (this.IsValidNumber(year)
                && this.IsValidNumber(month + 1)
                && this.IsValidNumber(day)
                && this.IsValidNumber(hour)
                && this.IsValidNumber(minute)
                && this.IsValidNumber(second)
                && this.IsValidNumber(millisecond))
            {
                DateTime dateTime = this.CreateDateTime(
                    System.Convert.ToInt32(year), System.Convert.ToInt32(month + 1),
                    System.Convert.ToInt32(day), System.Convert.ToInt32(hour),
                    System.Convert.ToInt32(minute), System.Convert.ToInt32(second),
                    System.Convert.ToInt32(millisecond));
                this.SetDateTime(dateTime);
                return;
            }

            this.SetTime(cy.b(0));
        }

        public Date(DateTime dateTime, TimeZoneInfo localTimeZone = null)
        {
            this.localTimeZone = localTimeZone ?? TimeZoneInfo.Local;
            // A UTC input is converted to local time before caching. SetDateTime then derives time
            // from the universal form of whatever is cached.
            this.SetDateTime(dateTime.Kind == DateTimeKind.Utc ? this.ToLocal(dateTime) : dateTime);
        }

        public Date(double? jsTime, TimeZoneInfo localTimeZone = null)
        {
            this.localTimeZone = localTimeZone ?? TimeZoneInfo.Local;
            long value;
            // Null gives time 0, the epoch itself. NaN and anything above cy.b(0) become cy.b(0),
            // and anything below cy.b(1) becomes cy.b(1). Only values between these limits reach
            // Convert.ToInt64, which rounds fractions.
            if (!jsTime.HasValue)
            {
                value = 0;
            }
            else if (jsTime.Value > cy.b(0) || double.IsNaN(jsTime.Value))
            {
                value = cy.b(0);
            }
            else if (jsTime.Value < cy.b(1))
            {
                value = cy.b(1);
            }
            else
            {
                value = System.Convert.ToInt64(jsTime);
            }

            this.SetTime(value);
        }

        public double getFullYear()
        {
            if (this.IsInvalid())
            {
                return cy.d(2);
            }

            return this.ToLocal(localDateTime.Value).Year;
        }

        public void setFullYear(double year)
        {
            if (this.IsInvalid())
            {
                return;
            }

            DateTime dateTime = new DateTime(localDateTime.Value.Ticks, localDateTime.Value.Kind);
            int day = dateTime.Day;
            // The new year is applied as a delta through AddYears, which clamps a day that does
            // not exist. The AddDays step then adds the lost days back. For example, day 29 of
            // month index 1 moved to a non-leap year clamps to day 28, then rolls to day 1 of the
            // next month.
            double years = year - dateTime.Year;
            if (this.IsValidNumber(years))
            {
                dateTime = dateTime.AddYears(System.Convert.ToInt32(years));
                int newDay = dateTime.Day;
                if (newDay != day)
                {
                    dateTime = dateTime.AddDays((double) (day - newDay));
                }

                this.SetDateTime(dateTime);
                return;
            }

            // A delta outside the accepted range resets the value through SetTime(cy.b(0)), the
            // same path the constructor takes for bad parts.
            this.SetTime(cy.b(0));
        }

        public double getMonth()
        {
            if (this.IsInvalid())
            {
                return cy.d(2);
            }

            return this.ToLocal(localDateTime.Value).Month - 1;
        }

        public void setMonth(double month)
        {
            if (this.IsInvalid())
            {
                return;
            }

            DateTime dateTime = new DateTime(localDateTime.Value.Ticks, localDateTime.Value.Kind);
            int day = dateTime.Day;
            // The target month is zero-based, so the delta is month - (Month - 1). For example,
            // moving day 31 of month index 0 to month 3 adds 3 months. AddMonths clamps to day 30,
            // and AddDays(1) rolls over to day 1 of month index 4. Targets such as 12 or -1 cross
            // into the next or previous year.
            double months = month - (dateTime.Month - 1);
            if (this.IsValidNumber(months))
            {
                dateTime = dateTime.AddMonths(System.Convert.ToInt32(months));
                int newDay = dateTime.Day;
                if (newDay != day)
                {
                    dateTime = dateTime.AddDays((double) (day - newDay));
                }

                this.SetDateTime(dateTime);
                return;
            }

            this.SetTime(cy.b(0));
        }

        public double getDate()
        {
            if (this.IsInvalid())
            {
                return cy.d(2);
            }

            return this.ToLocal(localDateTime.Value).Day;
        }

        public void setDate(double date)
        {
            if (this.IsInvalid())
            {
                return;
            }

            DateTime dateTime = new DateTime(localDateTime.Value.Ticks, localDateTime.Value.Kind);
            // This setter and the hour, minute, second and millisecond setters all add the
            // difference between the requested and the current field value, so out-of-range
            // arguments roll over. For example, setDate(0) lands on the last day of the previous
            // month. The Add methods take a double, so a fractional argument moves by a partial
            // unit.
            this.SetDateTime(dateTime.AddDays(date - this.getDate()));
        }

        public double getHours()
        {
            if (this.IsInvalid())
            {
                return cy.d(2);
            }

            return this.ToLocal(localDateTime.Value).Hour;
        }

        public void setHours(double hour)
        {
            if (this.IsInvalid())
            {
                return;
            }

            DateTime dateTime = new DateTime(localDateTime.Value.Ticks, localDateTime.Value.Kind);
            this.SetDateTime(dateTime.AddHours(hour - this.getHours()));
        }

        public double getMinutes()
        {
            if (this.IsInvalid())
            {
                return cy.d(2);
            }

            return this.ToLocal(localDateTime.Value).Minute;
        }

        public void setMinutes(double minute)
        {
            if (this.IsInvalid())
            {
                return;
            }

            DateTime dateTime = new DateTime(localDateTime.Value.Ticks, localDateTime.Value.Kind);
            this.SetDateTime(dateTime.AddMinutes(minute - this.getMinutes()));
        }

        public double getSeconds()
        {
            if (this.IsInvalid())
            {
                return cy.d(2);
            }

            return this.ToLocal(localDateTime.Value).Second;
        }

        public void setSeconds(double second)
        {
            if (this.IsInvalid())
            {
                return;
            }

            DateTime dateTime = new DateTime(localDateTime.Value.Ticks, localDateTime.Value.Kind);
            this.SetDateTime(dateTime.AddSeconds(second - this.getSeconds()));
        }

        public double getMilliseconds()
        {
            if (this.IsInvalid())
            {
                return cy.d(2);
            }

            return this.ToLocal(localDateTime.Value).Millisecond;
        }

        public void setMilliseconds(double millisecond)
        {
            if (this.IsInvalid())
            {
                return;
            }

            DateTime dateTime = new DateTime(localDateTime.Value.Ticks, localDateTime.Value.Kind);
            this.SetDateTime(dateTime.AddMilliseconds(millisecond - this.getMilliseconds()));
        }

        public double getDay()
        {
            if (this.IsInvalid())
            {
                return cy.d(2);
            }

            // DayOfWeek numbers Sunday as 0 through Saturday as 6.
            return (int) this.ToLocal(localDateTime.Value).DayOfWeek;
        }

        public double getTime()
        {
            if (this.IsInvalid())
            {
                return cy.d(2);
            }

            return this.time;
        }

        /// <summary>
        /// Returns the same count as getTime, including cy.d(2) for an invalid date.
        /// </summary>
        public double valueOf()
        {
            if (this.IsInvalid())
            {
                return cy.d(2);
            }

            return this.time;
        }

        /// <summary>
        /// Equality compares only the time counts. An invalid receiver is unequal to everything,
        /// including itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || this.IsInvalid())
            {
                return false;
            }

            Date other = obj as Date;
            if (other != null)
            {
                return this.time == other.time;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            if (this.IsInvalid())
            {
                // An invalid date renders as this cz.j string. A valid one goes through the
                // toString extension, which calls DateTime.ToString.
                return cz.j("", 63541);
            }

            return Extensions.toString(this.localDateTime.Value.ToLocalTime());
        }

        public string ToString(string format)
        {
            if (this.IsInvalid())
            {
                return cz.j("", 60993);
            }

            // The "u" and "O" formats express universal time, so the value is converted to UTC
            // first. Every other format is applied to the local value.
            if (format == "u" || format == "O")
            {
                DateTime universal = this.localDateTime.Value;
                universal = universal.ToUniversalTime();
                return universal.ToString(format);
            }

            DateTime local = this.ToLocal(this.localDateTime.Value);
            return local.ToString(format);
        }

        public DateTime? getLocalDateTime()
        {
            if (this.IsInvalid())
            {
                return default(DateTime?);
            }

            return this.localDateTime;
        }

        /// <summary>
        /// Accepts only non-NaN values from cy.d(4) to cy.d(3) inclusive. Both the constructors and
        /// the year and month setters depend on this check.
        /// </summary>
        private bool IsValidNumber(double value)
        {
            if (double.IsNaN(value))
            {
                return false;
            }

            if (value > cy.d(3))
            {
                return false;
            }

            return value >= cy.d(4);
        }

        /// <summary>
        /// A date is valid only when time lies between cy.b(3) and cy.b(2) inclusive and a cached
        /// DateTime exists. Anything else is invalid.
        /// </summary>
        private bool IsInvalid()
        {
            if (this.time <= cy.b(2) && this.time >= cy.b(3))
            {
                return !this.localDateTime.HasValue;
            }

            return true;
        }

        /// <summary>
        /// Caches the DateTime, then derives time by subtracting epochTicks from its UTC ticks and
        /// dividing by cy.a(2). Integer division truncates toward zero, so any remainder smaller
        /// than one unit is dropped.
        /// </summary>
        private void SetDateTime(DateTime dateTime)
        {
            localDateTime = new DateTime?(dateTime);
            time = (dateTime.ToUniversalTime().Ticks - epochTicks) / cy.a(2);
        }

        /// <summary>
        /// The reverse of SetDateTime: time is stored first, then the cache is rebuilt as a UTC
        /// DateTime at epochTicks plus time times cy.a(2), converted to local time.
        /// </summary>
        private void SetTime(long value)
        {
            time = value;
            localDateTime = new DateTime?(
                new DateTime(this.time * cy.a(2) + epochTicks, DateTimeKind.Utc).ToLocalTime());
        }

        private DateTime CreateDateTime(int year, int month, int day, int hour, int minute, int second, int millisecond)
        {
            return new DateTime(year, month, day, hour, minute, second, millisecond, (DateTimeKind) cy.a(3));
        }

        private DateTime ToLocal(DateTime dateTime)
        {
            return dateTime.ToLocalTime();
        }

        /// <summary>
        /// Runs before Date is first used, so epochTicks is ready before any constructor computes
        /// time.
        /// </summary>
        static Date()
        {
            DateTime epoch = new DateTime(cy.a(4), 1, 1, 0, 0, 0, DateTimeKind.Utc);
            epochTicks = epoch.Ticks;
        }
    }

    public static class DictionaryExtension
    {
        /// <summary>
        /// Returns default(TValue) for a missing key instead of throwing KeyNotFoundException. As a
        /// result, a stored default and an absent key look the same. A null key still throws from
        /// ContainsKey.
        /// </summary>
        public static TValue get<TKey, TValue>(
            this Dictionary<TKey, TValue> dic, TKey key)
        {
            if (dic.ContainsKey(key))
            {
                return dic[key];
            }

            return default(TValue);
        }

        public static void set<TKey, TValue>(
            this Dictionary<TKey, TValue> dic, TKey key, TValue value)
        {
            // The indexer adds or overwrites, so setting an existing key replaces its value
            // without error.
            dic[key] = value;
        }
    }


    public class Error : System.Exception
    {
        /// <summary>
        /// Public copy of the text that is also passed to the base Exception constructor. The
        /// parameterless constructor stores an empty string.
        /// </summary>
        public string message;

        public Error() : this("")
        {
        }

        public Error(string message) : base(message)
        {
            this.message = message;
        }
    }


    public static partial class Extensions
    {
        /// <summary>
        /// Calls ToString on the receiver. A null receiver throws NullReferenceException.
        /// </summary>
        public static string toString(this object obj)
        {
            return obj.ToString();
        }

        /// <summary>
        /// Returns a List&lt;T&gt; receiver unchanged. Otherwise it copies elements into a new
        /// list, but only when the runtime type name matches the cz.j string. Any other type throws
        /// InvalidOperationException.
        /// </summary>
        public static List<T> asArray<T>(this object obj)
        {
            List<T> list = obj as List<T>;
            if (list != null)
            {
                return list;
            }

            if (obj.GetType().Name == cz.j("", 57996))
            {
                List<T> result = new List<T>();
                // A List<object> is copied by casting each item to T, which throws
                // InvalidCastException on the first item that does not fit.
                List<object> objects = obj as List<object>;
                if (objects != null)
                {
                    foreach (object item in objects)
                    {
                        result.Add((T) item);
                    }
                }
                else
                {
                    // Other matching types are read by reflection: a count property and an indexed
                    // property, each found by its cz.j name, are read for indexes 0 through count
                    // - 1.
                    int count = (int) obj.GetType().GetProperty(cz.j("", 62011)).GetValue(obj);
                    PropertyInfo indexer = obj.GetType().GetProperty(cz.j("", 57730));
                    for (int index = 0; index < count; index++)
                    {
                        result.Add((T) indexer.GetValue(obj, new object[] { index }));
                    }
                }

                return result;
            }

            throw new System.InvalidOperationException(cz.j("", 63626));
        }

        /// <summary>
        /// Null gives default(T). A DataValueType target wraps the object in a new DataValueType
        /// with a null second argument. Any other T is a plain cast, which can throw
        /// InvalidCastException.
        /// </summary>
        public static T As<T>(this object obj)
        {
            if (obj == null)
            {
                return default(T);
            }

            if (typeof(T) == typeof(DataValueType))
            {
                return (T) (object) new DataValueType(obj, (string) null);
            }

            return (T) obj;
        }
    }
}
