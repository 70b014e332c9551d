/*
 * Converts MaxiCodeOptions to and from text for a designer and exposes Mode as a sub-property.
 * CreateInstance builds a new object from the edited Mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class MaxiCodeConverter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return new MaxiCodeOptions(value.ToString());
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// This takes the list from ExpandableObjectConverter, which applies the attributes
			// filter. The sibling converters call TypeDescriptor.GetProperties(value) without it.
			PropertyDescriptorCollection  c = base.GetProperties(context, value, attributes);
			return c.Sort(new[]{"Mode"});
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return true; }

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			MaxiCodeOptions opt = new MaxiCodeOptions();
			// The Mode value must be boxed as MaxiCodeMode, or the cast throws.
			opt.Mode = (MaxiCodeMode)propertyValues["Mode"];
			return opt;
		}
	}
}
