/*
 * Converts Code49Options to and from text for a designer and shows Grouping and Group as
 * sub-properties. CreateInstance rebuilds the options from the edited values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class Code49Converter : TypeConverterBase
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection  c = TypeDescriptor.GetProperties(value);
			// Grouping comes first, then Group, then any remaining properties in the collection's
			// default order.
			return c.Sort(new[]{"Grouping", "Group"});
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return true; }

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			Code49Options opt = new Code49Options();
			// Both keys must be present with exactly bool and int boxed values, or the unboxing
			// cast throws.
			opt.Grouping = (bool)propertyValues["Grouping"];
			opt.Group = (int)propertyValues["Group"];
			return opt;
		}

		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return new Code49Options(value.ToString());
		}
	}
}
