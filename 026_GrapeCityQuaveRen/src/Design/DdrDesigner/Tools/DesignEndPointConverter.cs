using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Converts DesignEndPoint to the string and vice versa.
	/// </summary>
	internal sealed class DesignEndPointConverter : BaseExpandableConverter
	{
		/// <summary>
		/// The constructor.
		/// </summary>
		public DesignEndPointConverter()
		{
		}

		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="destinationType">A System.Type that represents the type you want to convert to.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A System.Globalization.CultureInfo. If null, the current culture is assumed.</param>
		/// <param name="value">The System.Object to convert.</param>
		/// <param name="destinationType">The System.Type to convert the value parameter to.</param>
		/// <returns>An System.Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				DesignEndPoint point = (DesignEndPoint)value;
				if (culture == null)
				{
					culture = CultureInfo.CurrentUICulture;
				}
				string listSeparator = culture.TextInfo.ListSeparator + " ";

				StringBuilder sb = new StringBuilder(30);
				LengthConverter converter = new LengthConverter();
				sb.Append(converter.ConvertTo(context, culture, point.Horizontal, typeof(string)));
				sb.Append(listSeparator);
				sb.Append(converter.ConvertTo(context, culture, point.Vertical, typeof(string)));
				return sb.ToString();
			}

			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is DesignEndPoint)
			{
				DesignEndPoint point = (DesignEndPoint)value;
				// For code serialization, this supplies the (Length, Length) constructor with
				// Horizontal and Vertical in that order.
				ConstructorInfo ci = typeof(DesignEndPoint).GetConstructor(new Type[] { typeof(Length), typeof(Length) });
				if (ci != null)
				{
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, new object[] { point.Horizontal, point.Vertical });
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returns whether this object supports properties, using the
		/// specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="value">An Object that specifies the type of array for which to get properties.</param>
		/// <param name="attributes">An array of type Attribute that describes the properties.</param>
		/// <returns>A System.ComponentModel.PropertyDescriptorCollection with the properties that are exposed for this data type,
		/// or null if there are no properties.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new string[] { "Horizontal", "Vertical" });
		}

		/// <summary>
		/// Converts the given value object to an array with the same properties
		/// as this converter's Type, using the specified context information and culture.
		/// </summary>
		/// <returns>An System.Object that represents the converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string[] values = GetValuesFromList(((string)value).Trim(), culture);
				int valuesCount = values.Length;
				LengthConverter converter = new LengthConverter();
				// The array is sized from the input, but it is only used when the count is exactly
				// 2.
				Length[] lengths = new Length[valuesCount];
				if (valuesCount == 2)
				{
					for (int i = 0; i < valuesCount; i++)
					{
						lengths[i] = (Length)converter.ConvertFrom(context, culture, values[i]);
					}
					return new DesignEndPoint(lengths[0], lengths[1]);
				}
				throw new ArgumentException(Design.Resources.CommonResources.ParameterCountMismatch);
			}

			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Creates an object of this type by using a specified set of property values for the object.
		/// </summary>
		/// <returns>An Object that represents the given Points.</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Null property values produce null instead of a point.
			return propertyValues != null ? new DesignEndPoint((Length)propertyValues["Horizontal"], (Length)propertyValues["Vertical"]) : null;
		}
	}
}
