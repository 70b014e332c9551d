/*
 * Expandable converter that rejects string input and shows any non-null value as its type name
 * without the namespace, so a value of type A.B.Widget shows as "Widget".
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace C1.Win.Input
{
	internal class GenericExpandableConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return false;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (destinationType.Equals(typeof(string)) && (value != null))
			{
				string valueName = value.GetType().ToString();
				// If the name has no dot, the full name is returned unchanged.
				int index = valueName.LastIndexOf('.');
				if (index != -1)
				{
					return valueName.Substring(index + 1);
				}
				return valueName;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
