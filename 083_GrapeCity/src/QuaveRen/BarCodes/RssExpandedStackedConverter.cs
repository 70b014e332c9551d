/*
 * Converts RssExpandedStackedOptions to and from text for a designer and exposes RowCount for
 * editing. CreateInstance builds a new object from the edited RowCount.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class RssExpandedStackedConverter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return new RssExpandedStackedOptions(value.ToString());
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection  c = TypeDescriptor.GetProperties(value);
			// RowCount is listed first, and any other property follows in default order.
			return c.Sort(new[]{"RowCount"});
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return true; }

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			RssExpandedStackedOptions opt = new RssExpandedStackedOptions();
			// The RowCount value must be boxed as int, or the cast throws.
			opt.RowCount = (int)propertyValues["RowCount"];
			return opt;
		}
	}
}
