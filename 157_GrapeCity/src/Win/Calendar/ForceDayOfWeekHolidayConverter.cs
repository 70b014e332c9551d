using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// Converts a <see cref="T:GrapeCity.Win.Calendar.ForceDayOfWeekHoliday" /> to an <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor" /> for designer serialization.
    /// </summary>
    /// <remarks>
    /// <para lang="en">The ForceDayOfWeekHolidayConverter is used seriarizing <see cref="T:GrapeCity.Win.Calendar.ForceDayOfWeekHoliday" /> .</para>
    /// <para lang="ja">ForceDayOfWeekHolidayConverter は、<see cref="T:GrapeCity.Win.Calendar.ForceDayOfWeekHoliday" /> の変換に使用されます。</para>
    /// <para lang="zh-CN">ForceDayOfWeekHolidayConverter 类适用于序列化<see cref="T:GrapeCity.Win.Calendar.ForceDayOfWeekHoliday" />类型。</para>
    /// </remarks>
    internal class ForceDayOfWeekHolidayConverter : TypeConverter
    {
		/// <summary>
		/// Gets a value indicating whether this converter can convert an object to the given destination type using the context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="destinationType">A <see cref="T:System.Type" /> that represents the type you want to convert to.</param>
		/// <returns><see langword="true" /> if this converter can perform the conversion; otherwise, <see langword="false" />.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

		/// <summary>
		/// Converts the given object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo" />. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
		/// <param name="destinationType">The <see cref="T:System.Type" /> to convert the <paramref name="value" /> parameter to.</param>
		/// <returns>An <see cref="T:System.Object" /> that represents the converted value.</returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="destinationType" /> is null.</exception>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
            if (destinationType == null)
            {
                throw new ArgumentNullException();
            }
            if (destinationType == typeof(InstanceDescriptor) && value is ForceDayOfWeekHoliday)
            {
                ForceDayOfWeekHoliday forceDayOfWeekHoliday = (ForceDayOfWeekHoliday)value;
                MemberInfo m;
                Type t = typeof(ForceDayOfWeekHoliday);

                // Unlike DayOfWeekHoliday, this rule carries a year, so it is limited to that
                // year.
                int _year = forceDayOfWeekHoliday.Year;
                MonthFlags _month = forceDayOfWeekHoliday.Month;
                DayOfWeekInMonthFlags _dayOfWeekInMonth = forceDayOfWeekHoliday.DayOfWeekInMonth;
                DayOfWeekFlags _dayOfWeek = forceDayOfWeekHoliday.DayOfWeek;

                // The int year sits second, between the name and the flags; reordering the type
                // array would select no constructor and fall to the base converter.
                m = t.GetConstructor(new Type[] { typeof(string), typeof(int), typeof(MonthFlags), typeof(DayOfWeekInMonthFlags), typeof(DayOfWeekFlags) });
                if (m != null)
                {
                    // Argument order must mirror the type array: name, year, month, week-in-month,
                    // day-of-week.
                    return new InstanceDescriptor(m, new object[] { forceDayOfWeekHoliday.Name, _year, _month, _dayOfWeekInMonth, _dayOfWeek });
                }
            }
            // Falls back for other targets, other value types, or a missing constructor.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
