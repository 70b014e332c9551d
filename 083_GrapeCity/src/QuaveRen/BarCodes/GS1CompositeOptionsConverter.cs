/*
 * Makes GS1CompositeOptions expandable in a designer but not editable as one text value. Its Type
 * and Value sub-properties are edited one at a time, and CreateInstance rebuilds the object from
 * them.
 */
using System;
using System.ComponentModel;

using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class GS1CompositeOptionsConverter : TypeConverterBase
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// This reverses the base class, which accepts string, so a property grid treats the
			// combined text as read-only.
			if (sourceType == typeof(string)) return false;
			return base.CanConvertFrom(context, sourceType);
		}

		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			// The base ConvertFrom still sends any string here, and it is rejected with the
			// standard conversion exception.
			throw GetConvertFromException(value);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// No Sort is applied, so the properties keep their default order.
			return TypeDescriptor.GetProperties(value);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return true; }

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			GS1CompositeOptions opt = new GS1CompositeOptions();
			opt.Type = (GS1CompositeType)propertyValues["Type"];
			// A null Value is stored as given, because this setter does not map it to an empty
			// string.
			opt.Value = (string)propertyValues["Value"];
			return opt;
		}
	}
}
