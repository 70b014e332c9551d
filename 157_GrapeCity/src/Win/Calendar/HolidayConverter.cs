using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// Converts a <see cref="T:GrapeCity.Win.Calendar.Holiday" /> to an <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor" /> for designer serialization.
    /// </summary>
    /// <remarks>
    /// <para lang="en">The HolidayConverter is used seriarizing <see cref="T:GrapeCity.Win.Calendar.Holiday" /> .</para>
    /// <para lang="ja">HolidayConverter は、<see cref="T:GrapeCity.Win.Calendar.Holiday" /> の変換に使用されます。</para>
    /// <para lang="zh-CN">HolidayConverter 类适用于序列化<see cref="T:GrapeCity.Win.Calendar.Holiday" />类型。</para>
    /// </remarks>
    internal class HolidayConverter : TypeConverter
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
			if (destinationType == typeof(InstanceDescriptor) && value is Holiday)
			{
                Holiday holiday = (Holiday)value;
                MemberInfo m;
                Type t = typeof(Holiday);
                string name = holiday.Name;
                int startMonth = holiday.StartMonth;
                int startDay = holiday.StartDay;
                int endMonth = holiday.EndMonth;
                int endDay = holiday.EndDay;

                // A single-day holiday is detected when start and end match on both month and day,
                // e.g. 5/3 to 5/3, and is written with the shorter three-argument constructor.
                if ((startMonth == endMonth) && (startDay == endDay))
                {
                    m = t.GetConstructor(new Type[] { typeof(string), typeof(int), typeof(int) });
                    if (m != null)
                    {
                        // Only name, month and day are emitted, so that constructor must set the
                        // end to the same month and day for the value to round-trip.
                        return new InstanceDescriptor(m, new object[] { name, startMonth, startDay });
                    }
                }
                else
                {
                    // Any range, e.g. 12/29 to 1/3, uses the five-argument constructor so the end
                    // date is kept.
                    m = t.GetConstructor(new Type[] { typeof(string), typeof(int), typeof(int), typeof(int), typeof(int) });
                    if (m != null)
                    {
                        return new InstanceDescriptor(m, new object[] { name, startMonth, startDay, endMonth, endDay });
                    }
                }
            }
            // If the matching constructor is not found the code falls through to the base
            // converter instead of trying the other overload.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
