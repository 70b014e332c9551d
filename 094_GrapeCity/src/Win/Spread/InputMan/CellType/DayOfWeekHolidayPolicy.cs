/*
 * Decides from a date's week within its month whether IsHoliday reports it, using the WeekFlags
 * bit mask, and carries a HolidayOverride setting that IsHoliday does not read. WeekInMonth turns
 * the date into a week number from 1, or 6 for the month's final seven days when the LastWeek flag
 * is set. IsHoliday then tests the matching bit. DayOfWeekHolidayPolicyConverter lets the designer
 * emit a policy as a call to the two-argument constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    // the views' calendar helper, not the global one of 088
    using CalendarHelper = GrapeCity.Win.Views.CalendarHelper;

    [TypeConverter(typeof(DayOfWeekHolidayPolicyConverter))]
    [Serializable]
    public struct DayOfWeekHolidayPolicy
    {
        public static DayOfWeekHolidayPolicy Empty = new DayOfWeekHolidayPolicy();

        public DayOfWeekHolidayPolicy(WeekFlags weekFlags, HolidayOverride overrideHoliday)
        {
            this._weekflags = weekFlags;
            this._override = overrideHoliday;
        }

        private HolidayOverride _override;

        /// <summary>
        /// 週内日が休日の場合の動作を取得または設定します
        /// </summary>
        public HolidayOverride Override
        {
            get { return this._override; }
            set { this._override = value; }
        }

        private WeekFlags _weekflags;

        /// <summary>
        /// 週内の週番号を表す列挙型を取得または設定します。
        /// </summary>
        public WeekFlags WeekFlags
        {
            get { return this._weekflags; }
            set { this._weekflags = value; }
        }

        [Browsable(false)]
        public bool IsEmpty
        {
            get
            {

                return WeekFlags == WeekFlags.None
                    && Override == HolidayOverride.None;
            }
        }

        public bool IsHoliday(DateTime date)
        {
            int weekinmonth = this.WeekInMonth(date);
            // Week n tests bit 1 << (n - 1): week 1 tests 1, week 3 tests 4, and the last-week
            // result 6 tests 32. For week 1 both branches give 1.
            return ((int)this.WeekFlags
                & (weekinmonth == 1
                    ? 1
                    : 1 << (weekinmonth - 1))) != 0;
        }

        private int WeekInMonth(DateTime date)
        {
            long firstDayInMonth = CalendarHelper.ToJulian(new DateTime(date.Year, date.Month, 1));
            // Holds the month's last day minus seven, so any later day lies within the final seven
            // days of the month.
            long lastDayInMonth = CalendarHelper.ToJulian(new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month))) - 7;
            long today = CalendarHelper.ToJulian(date);

            //最終週の指定がある場合、月末-7日以降なら 6 = 最終週とする。
            if ((this.WeekFlags & WeekFlags.LastWeek) != 0
                    && today > lastDayInMonth)
            {
                // Example, counting ToJulian differences in days, for a 31-day month with LastWeek
                // set: day 25 is past 24 and returns 6, while day 24 falls through to 23 / 7 + 1 =
                // 4. Without LastWeek, day 29 gives 28 / 7 + 1 = 5, and days 1 to 7 give 1.
                return 6;
            }

            //他の週は単純に日数の差から算出
            return (int)(today - firstDayInMonth) / 7 + 1;
        }
    }

    /// <summary>
    /// Adds InstanceDescriptor conversion, so designer-serialized code rebuilds a policy through
    /// its (WeekFlags, HolidayOverride) constructor. Every other conversion goes to the base
    /// TypeConverter.
    /// </summary>
    internal class DayOfWeekHolidayPolicyConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if ((destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) && (value is DayOfWeekHolidayPolicy))
            {
                DayOfWeekHolidayPolicy policy = (DayOfWeekHolidayPolicy)value;
                ConstructorInfo ctor = typeof(DayOfWeekHolidayPolicy).GetConstructor(
                    new Type[] { typeof(WeekFlags), typeof(HolidayOverride) });

                // If the constructor lookup finds nothing, the code falls back to the base
                // conversion below.
                if (ctor != null)
                {
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, new object[] { policy.WeekFlags, policy.Override });
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
