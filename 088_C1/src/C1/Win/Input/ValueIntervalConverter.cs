using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace C1.Win.Input
{
	/// <summary>
	/// Converts a ValueInterval instance to/from <see cref="System.String"/> and <see cref="InstanceDescriptor"/>
	/// </summary>
	internal class ValueIntervalConverter : TypeConverter
	{
		/// <summary>
		/// Indicates wether destination Type can be converted by the converter.
		/// </summary>
		/// <param name="context">
		/// <see cref="System.ComponentModel.ITypeDescriptorContext"/>
		/// that indicates information about the context about this converter.
		/// </param>
		/// <param name="type">Type to convert to.</param>
		/// <returns>
		/// true if the converter can convert to the destination type (<strong>string</strong> or <see cref="InstanceDescriptor"/>);
		/// otherwise false.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
		{
			if ((type == typeof(string)) || (type == typeof(InstanceDescriptor)))
			{
				return true;
			}
			return base.CanConvertTo(context, type);
		}

		/// <summary>
		/// Converts <paramref name="value"/> to <paramref name="destinationType"/>.
		/// </summary>
		/// <param name="context">
		/// <see cref="System.ComponentModel.ITypeDescriptorContext"/>
		/// that indicates information about the context about this converter.
		/// </param>
		/// <param name="culture">
		/// <see cref="System.Globalization.CultureInfo"/>
		/// in which the <paramref name="value"/> should be converted to <paramref name="destinationType"/>.
		/// </param>
		/// <param name="value">
		/// Instance of the <see cref="C1.Win.Input.Validation.ValueInterval"/> to convert.
		/// </param>
		/// <param name="destinationType">
		/// Type to convert <paramref name="value"/> to. It should be <strong>string</strong>
		/// or <see cref="System.ComponentModel.Design.Serialization.InstanceDescriptor"/>
		/// type.
		/// </param>
		/// <returns>An Object, that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			if (destinationType == typeof(string))
			{
				// Throws InvalidCastException when the value is not a ValueInterval.
				var instance = (C1.Win.Input.Validation.ValueInterval)value;

				StringBuilder sb = new StringBuilder();

				// Brackets follow interval notation: min 1 included and max 5 excluded gives "[1,
				// 5)" with a comma list separator.
				if (instance.UseMinValue)
				{

					if (instance.IncludeMin)
					{
						sb.Append('[');
					}
					else
					{
						sb.Append('(');
					}
					sb.Append(instance.MinValue.ToString());
				}
				else
				{
					sb.Append("(-∞");
				}

				// The list separator comes from the current culture, so the text varies by locale
				// and should not be parsed back.
				sb.Append(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
				sb.Append(' ');

				if (instance.UseMaxValue)
				{

					sb.Append(instance.MaxValue.ToString());
					if (instance.IncludeMax)
					{
						sb.Append(']');
					}
					else
					{
						sb.Append(')');
					}
				}
				else
				{
					sb.Append("+∞)");
				}

				return sb.ToString();
			}

			if (destinationType == typeof(InstanceDescriptor))
			{
				// Code serialization rebuilds the interval through the constructor taking min,
				// max, includeMin and includeMax, in this order.
				ConstructorInfo cInfo =
					value.GetType().GetConstructor(
						new Type[] { 
							typeof(object), typeof(object), typeof(bool),
							typeof(bool)
						});
				var instance = (C1.Win.Input.Validation.ValueInterval)value;
				// Min and max are written even when unused; the constructor receives no
				// UseMinValue or UseMaxValue flags.
				return new InstanceDescriptor(cInfo,
					new object[] { 
						instance.MinValue, instance.MaxValue, 
						instance.IncludeMin, instance.IncludeMax
					});
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
