using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// Converts a <see cref="T:GrapeCity.Win.Calendar.ForceHoliday" /> to an <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor" /> for designer serialization.
    /// </summary>
    /// <remarks>
    /// <para lang="en">The ForceHolidayConverter is used seriarizing <see cref="T:GrapeCity.Win.Calendar.ForceHoliday" /> .</para>
    /// <para lang="ja">ForceHolidayConverter は、<see cref="T:GrapeCity.Win.Calendar.ForceHoliday" /> の変換に使用されます。</para>
    /// <para lang="zh-CN">ForceHolidayConverter 类适用于序列化<see cref="T:GrapeCity.Win.Calendar.ForceHoliday" />类型。</para>
    /// </remarks>
    internal class ForceHolidayConverter : TypeConverter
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
			if (destinationType == typeof(InstanceDescriptor) && value is ForceHoliday)
			{
                ForceHoliday forceHoliday = (ForceHoliday)value;
                MemberInfo m;
                Type t = typeof(ForceHoliday);
                string name = forceHoliday.Name;
                DateTime start = forceHoliday.Start;
                DateTime end = forceHoliday.End;
                
                // DateTime.Equals compares ticks, so start and end must match to the time of day
                // for the single-date form; a range differing by minutes still uses the
                // three-argument form.
                if (start.Equals(end))
                {
                    m = t.GetConstructor(new Type[] { typeof(string), typeof(DateTime) });
                    if (m != null)
                    {
                        // The two-argument constructor must set End equal to Start for the value
                        // to round-trip.
                        return new InstanceDescriptor(m, new object[] { name, start });
                    }
                }
                else
                {
                    m = t.GetConstructor(new Type[] { typeof(string), typeof(DateTime), typeof(DateTime) });
                    if (m != null)
                    {
                        // Start and end are passed in that order to the (string, DateTime,
                        // DateTime) constructor.
                        return new InstanceDescriptor(m, new object[] { name, start, end });
                    }
                }
            }
            // Used for non-InstanceDescriptor targets, other value types, or a missing
            // constructor.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
