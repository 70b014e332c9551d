/*
 * Lets a designer turn Code128Options to and from text and expand it into editable sub-properties.
 * A string goes through the base ConvertFrom to the Code128Options string constructor. When a
 * sub-property is edited, CreateInstance builds a new object from the dictionary of current
 * values.
 */
using System;
using System.ComponentModel;

using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal sealed class Code128Converter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return new Code128Options(value.ToString());
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection  c = TypeDescriptor.GetProperties(value);
			// Dpi, BarAdjust and ModuleSize come first in this order, and Sort puts any other
			// property after them.
			return c.Sort(new[]{"Dpi", "BarAdjust", "ModuleSize"});
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return true; }

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			Code128Options opt = new Code128Options();
			// Each cast unboxes, so it throws if a key is absent or its value is boxed as another
			// type.
			opt.Dpi = (int)propertyValues["Dpi"];
			opt.BarAdjust = (int)propertyValues["BarAdjust"];
			opt.ModuleSize = (int)propertyValues["ModuleSize"];
			return opt;
		}
	}
}
