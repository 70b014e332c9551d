using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Converts objects of <see name="BalloonInfo"/> types to and from other data types.
	/// </summary>
	internal class BalloonTipInfoConverter : TypeConverter
	{
		/// <summary>
		/// Returns whether changing a value on this object requires a call to CreateInstance to create a new value.
		/// </summary>
		/// <param name="context">A <see name="ITypeDescriptorContext"/> that provides a formatting context.</param>
		/// <returns>true if changing a property on this object requires a call to CreateInstance to create a new value; otherwise, false to continue to edit this object without creating a new one.</returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns a collection of properties for the type of array specified by the value parameter.
		/// </summary>
		/// <param name="context">A <see name="ITypeDescriptorContext"/> that provides a formatting context.</param>
		/// <param name="value">An <see name="Object"/> that specifies the type of array for which to get properties. </param>
		/// <param name="attributes">An array of type <see name="Attribute"/> that is used as a filter.</param>
		/// <returns>A <see name="PropertyDescriptorCollection"/> with the properties that are exposed for this data type, or a null reference (Nothing in Visual Basic) if there are no properties.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
		{
			// Properties always come from BalloonTipInformation's own descriptor, whatever type
			// value has.
			return TypeDescriptor.GetProperties(typeof(BalloonTipInformation), attributes);
		}

		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An <see name="ITypeDescriptorContext"/> that provides a formatting context.</param>
		/// <param name="destinationType">A <see name="Type"/> that represents the type you want to convert to.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">A <see name="ITypeDescriptorContext"/> that provides a formatting context.</param>
		/// <param name="culture">A <see name="CultureInfo"/>. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The <see name="BalloonInfo"/> to convert.</param>
		/// <param name="destinationType">The <see name="Type"/> to convert the value parameter to.</param>
		/// <returns>An <see name="Object"/> that represents the converted value.</returns>
		/// <exception name="ArgumentNullException">The destinationType parameter is null.</exception>
		/// <exception name="ArgumentException">The conversion cannot be performed.</exception>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new System.ArgumentNullException("destinationType");
			}
			if (value == null)
			{
				// A null value is shown as the localized null text, whatever destinationType was
				// asked for.
				return SR.GetString("Common.NullString");
			}
			if (destinationType == typeof(InstanceDescriptor) && value is BalloonTipInformation)
			{
				BalloonTipInformation balloonTipInfo = (BalloonTipInformation)value;
				// A transparent, empty, or all-zero ARGB back color is rejected before code is
				// generated. The designer then reports the error instead of serializing the value.
				if (balloonTipInfo.BackColor == Color.Transparent || balloonTipInfo.BackColor.IsEmpty || balloonTipInfo.BackColor.ToArgb() == 0)
				{
					throw new System.ArgumentException(SR.GetString("BalloonTipInfoConverter.InvalidColor"));
				}
				// The descriptor uses the parameterless constructor and is marked incomplete
				// (false). The serializer must therefore also emit assignments for the individual
				// properties.
				MemberInfo constructorInfo = typeof(BalloonTipInformation).GetConstructor(new System.Type[0]);
				if (constructorInfo != null)
				{
					return new InstanceDescriptor(constructorInfo, null, false);
				}
			}
			// If the type has no public parameterless constructor, conversion falls back to the
			// base behavior.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
