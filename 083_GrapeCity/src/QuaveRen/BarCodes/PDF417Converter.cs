/*
 * Converts PDF417Options to and from text for a designer and exposes its settings as
 * sub-properties. CreateInstance rebuilds the options from the edited values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class PDF417Converter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return new PDF417Options(value.ToString());
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection  c = TypeDescriptor.GetProperties(value);
			// Column and Row come first, then ErrorLevel and Type, then any remaining properties.
			return c.Sort(new[]{"Column", "Row", "ErrorLevel", "Type"});
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return true; }

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			PDF417Options opt = new PDF417Options();
			// Each int and enum value must be boxed as exactly that type, or the unboxing cast
			// throws.
			opt.ErrorLevel = (int)propertyValues["ErrorLevel"];
			opt.Column = (int)propertyValues["Column"];
			opt.Row = (int)propertyValues["Row"];
			opt.Type = (PDF417Type)propertyValues["Type"];
			// Encoding is a reference-type cast, so a null value passes through to the setter.
			opt.Encoding = (Encoding)propertyValues["Encoding"];
			return opt;
		}

	}
}
