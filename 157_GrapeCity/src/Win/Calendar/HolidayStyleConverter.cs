using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.Win.Calendar
{
	/// <summary>
	/// Converts a <see cref="T:GrapeCity.Win.Calendar.HolidayStyle" /> to an <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor" /> for designer serialization.
	/// </summary>
	/// <remarks>
	/// <para lang="en">The HolidayStyleConverter is used seriarizing <see cref="T:GrapeCity.Win.Calendar.HolidayStyle" /> .</para>
	/// <para lang="ja">HolidayStyleConverter は、<see cref="T:GrapeCity.Win.Calendar.HolidayStyle" /> の変換に使用されます。</para>
	/// <para lang="zh-CN">HolidayStyleConverter 类适用于序列化<see cref="T:GrapeCity.Win.Calendar.HolidayStyle" />类型。</para>
	/// </remarks>
	internal class HolidayStyleConverter : TypeConverter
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
				throw new ArgumentNullException("destinationType");
			}
			if (destinationType == typeof(InstanceDescriptor) && value is HolidayStyle)
			{
				HolidayStyle Style = (HolidayStyle)value;
				// The constructor is looked up before the holiday collection is converted, but the
				// check on it comes after that conversion.
				MemberInfo mi = typeof(HolidayStyle).GetConstructor(new Type[] { typeof(string), typeof(HolidayCollection), typeof(SubStyle) });
				HolidayCollection Holidays = null;
				if (Style.Holidays != null)
				{
					TypeConverter cv = TypeDescriptor.GetConverter(typeof(HolidayCollection));
					// The collection is rebuilt through its own converter and Invoke, giving the
					// style a new collection instead of the live one; a null collection stays
					// null.
					Holidays = (HolidayCollection)(((InstanceDescriptor)(cv.ConvertTo(Style.Holidays, typeof(InstanceDescriptor)))).Invoke());
				}
				if (mi != null)
				{
					// SubStyle is passed as a clone, or null when there is none, so the descriptor
					// does not hold the style's own SubStyle instance.
					return new InstanceDescriptor(mi, new object[] { Style.Name, Holidays, (Style.SubStyle == null ? null : Style.SubStyle.Clone()) });
				}
			}
			// Reached for other destination types, non-HolidayStyle values, or a missing
			// constructor.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
