using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// Converts a <see cref="T:GrapeCity.Win.Calendar.ForceWorkday" /> to an <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor" /> for designer serialization.
    /// </summary>
    /// <remarks>
    /// <para lang="en">The ForceWorkdayConverter is used seriarizing <see cref="T:GrapeCity.Win.Calendar.ForceWorkday" /> .</para>
    /// <para lang="ja">ForceWorkdayConverter は、<see cref="T:GrapeCity.Win.Calendar.ForceWorkday" /> の変換に使用されます。</para>
    /// <para lang="zh-CN">ForceWorkdayConverter 类适用于序列化<see cref="T:GrapeCity.Win.Calendar.ForceWorkday" />类型。</para>
    /// </remarks>
    internal class ForceWorkdayConverter : TypeConverter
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
			if (destinationType == typeof(InstanceDescriptor) && value is ForceWorkday)
			{
                ForceWorkday forceWorkday = (ForceWorkday)value;
                MemberInfo m;
                Type t = typeof(ForceWorkday);
                string name = forceWorkday.Name;
                DateTime start = forceWorkday.Start;
                DateTime end = forceWorkday.End;

                // Equals compares the full DateTime including time of day, so only an exact match
                // selects the single-date constructor.
                if (start.Equals(end))
                {
                    m = t.GetConstructor(new Type[] { typeof(string), typeof(DateTime) });
                    if (m != null)
                    {
                        // The two-argument constructor must make End equal to Start, or the
                        // reloaded workday would differ.
                        return new InstanceDescriptor(m, new object[] { name, start });
                    }
                }
                else
                {
                    m = t.GetConstructor(new Type[] { typeof(string), typeof(DateTime), typeof(DateTime) });
                    if (m != null)
                    {
                        // Argument order matches the (string, DateTime, DateTime) signature.
                        return new InstanceDescriptor(m, new object[] { name, start, end });
                    }
                }
            }
            // Falls back for other targets, other value types, or when the constructor lookup
            // fails.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
