using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// Converts a <see cref="T:GrapeCity.Win.Calendar.HolidayCollection" /> to an <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor" /> for designer serialization.
    /// </summary>
    /// <remarks>
    /// <para lang="en">The HolidayCollectionConverter is used seriarizing <see cref="T:GrapeCity.Win.Calendar.HolidayCollection" /> .</para>
    /// <para lang="ja">HolidayCollectionConverter は、<see cref="T:GrapeCity.Win.Calendar.HolidayCollection" /> の変換に使用されます。</para>
    /// <para lang="zh-CN">HolidayCollectionConverter 类适用于序列化<see cref="T:GrapeCity.Win.Calendar.HolidayCollection" />类型。</para>
    /// </remarks>
    internal class HolidayCollectionConverter : TypeConverter
    {
		/// <summary>
		/// Gets a value indicating whether this converter can convert an object to the given destination type using the context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="destinationType">A <see cref="T:System.Type" /> that represents the type you want to convert to.</param>
		/// <returns><see langword="true" /> if this converter can perform the conversion; otherwise, <see langword="false" />.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Advertising InstanceDescriptor makes the designer serializer ask this converter to
			// rebuild a HolidayCollection through a constructor call in generated code.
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
			if (destinationType == typeof(InstanceDescriptor) && value is HolidayCollection)
			{
                HolidayCollection holidayCollection = (HolidayCollection)value;
                // The array is sized from Count, so CopyTo fills it exactly; a larger array would
                // emit null entries into the constructor arguments.
                IHoliday[] holidayArray = new IHoliday[holidayCollection.Count];
                if (holidayArray.Length > 0)
                {
                    holidayCollection.CopyTo(holidayArray, 0);
                }
                else
                {
                    // An empty collection is passed as a null array rather than a zero-length one,
                    // so the constructor must accept null for "no holidays".
                    holidayArray = null;
                }
                Weekdays weekdays = holidayCollection.Weekdays;
                if (weekdays != null)
                {
                    // The Weekdays value is round-tripped through its own converter and Invoke, so
                    // the collection receives a freshly built instance instead of the live one;
                    // this assumes that converter returns an InstanceDescriptor, otherwise the
                    // cast throws.
                    InstanceDescriptor instanceDescriptor = (InstanceDescriptor)TypeDescriptor.GetConverter(typeof(Weekdays)).ConvertTo(weekdays, destinationType);
                    weekdays = (Weekdays)instanceDescriptor.Invoke();
                }
                ConstructorInfo constructor = typeof(HolidayCollection).GetConstructor(new Type[] { typeof(IHoliday[]), typeof(Weekdays) });
                if (constructor != null)
                {
                    // Argument order must match the (IHoliday[], Weekdays) signature looked up
                    // above.
                    return new InstanceDescriptor(constructor, new object[] { holidayArray, weekdays });
                }
            }
            // Reached for other destination types, for values that are not a HolidayCollection, or
            // when the constructor is missing.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
