using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// Converts a <see cref="T:GrapeCity.Win.Calendar.ForceDayOfWeekWorkday" /> to an <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor" /> for designer serialization.
    /// </summary>
    /// <remarks>
    /// <para lang="en">The ForceDayOfWeekWorkdayConverter is used seriarizing <see cref="T:GrapeCity.Win.Calendar.ForceDayOfWeekWorkday" /> .</para>
    /// <para lang="ja">ForceDayOfWeekWorkdayConverter は、<see cref="T:GrapeCity.Win.Calendar.ForceDayOfWeekWorkday" /> の変換に使用されます。</para>
    /// <para lang="zh-CN">ForceDayOfWeekWorkdayConverter 类适用于序列化<see cref="T:GrapeCity.Win.Calendar.ForceDayOfWeekWorkday" />类型。</para>
    /// </remarks>
    internal class ForceDayOfWeekWorkdayConverter : TypeConverter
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
			if (destinationType == typeof(InstanceDescriptor) && value is ForceDayOfWeekWorkday)
			{
                ForceDayOfWeekWorkday forceDayOfWeekWorkday = (ForceDayOfWeekWorkday)value;
                MemberInfo m;
                Type t = typeof(ForceDayOfWeekWorkday);

                // The year limits this forced workday rule to one year, as for
                // ForceDayOfWeekHoliday.
                int _year = forceDayOfWeekWorkday.Year;
                MonthFlags _month = forceDayOfWeekWorkday.Month;
                DayOfWeekInMonthFlags _dayOfWeekInMonth = forceDayOfWeekWorkday.DayOfWeekInMonth;
                DayOfWeekFlags _dayOfWeek = forceDayOfWeekWorkday.DayOfWeek;

                // The signature must list the year second, matching the values read above.
                m = t.GetConstructor(new Type[] { typeof(string), typeof(int), typeof(MonthFlags), typeof(DayOfWeekInMonthFlags), typeof(DayOfWeekFlags) });
                if (m != null)
                {
                    // Arguments are passed in the same order as the type array.
                    return new InstanceDescriptor(m, new object[] { forceDayOfWeekWorkday.Name, _year, _month, _dayOfWeekInMonth, _dayOfWeek });
                }
            }
            // Used for other targets, other value types, or when the constructor is not found.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
