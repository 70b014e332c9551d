using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// Converts a <see cref="T:GrapeCity.Win.Calendar.DayOfWeekHoliday" /> to an <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor" /> for designer serialization.
    /// </summary>
    /// <remarks>
    /// <para lang="en">The DayOfWeekHolidayConverter is used seriarizing <see cref="T:GrapeCity.Win.Calendar.DayOfWeekHoliday" /> .</para>
    /// <para lang="ja">DayOfWeekHolidayConverter は、<see cref="T:GrapeCity.Win.Calendar.DayOfWeekHoliday" /> の変換に使用されます。</para>
    /// <para lang="zh-CN">DayOfWeekHolidayConverter 类适用于序列化<see cref="T:GrapeCity.Win.Calendar.DayOfWeekHoliday" />类型。</para>
    /// </remarks>
    internal class DayOfWeekHolidayConverter : TypeConverter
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
            if (destinationType == typeof(InstanceDescriptor) && value is DayOfWeekHoliday)
            {
                DayOfWeekHoliday dayOfWeekHoliday = (DayOfWeekHoliday)value;
                MemberInfo m;
                Type t = typeof(DayOfWeekHoliday);

                // The three flag values are read together so a rule such as the second Monday of
                // selected months is rebuilt in one constructor call.
                MonthFlags _month = dayOfWeekHoliday.Month;
                DayOfWeekInMonthFlags _dayOfWeekInMonth = dayOfWeekHoliday.DayOfWeekInMonth;
                DayOfWeekFlags _dayOfWeek = dayOfWeekHoliday.DayOfWeek;

                // The signature has no year, so this rule always recurs every year.
                m = t.GetConstructor(new Type[] { typeof(string), typeof(MonthFlags), typeof(DayOfWeekInMonthFlags), typeof(DayOfWeekFlags) });
                if (m != null)
                {
                    // Values are passed in the order name, month, week-in-month, day-of-week,
                    // matching the type array above.
                    return new InstanceDescriptor(m, new object[] { dayOfWeekHoliday.Name, _month, _dayOfWeekInMonth, _dayOfWeek });
                }
            }
            // Reached for other destination types, non-DayOfWeekHoliday values, or when the
            // constructor is not found.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
