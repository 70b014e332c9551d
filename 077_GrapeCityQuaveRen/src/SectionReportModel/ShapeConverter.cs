/*
 * Shows or hides the property-grid entries of a shape-like object according to its BackgroundStyle
 * value. GetProperties reads that property by reflection, drops the entries that do not apply to
 * the current style, and sorts the rest so the background settings come first in a fixed order.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Type converter for shape properties.
	/// </summary>
	[Browsable(false)]
	public class ShapeConverter: ExpandableObjectConverter
	{
		private PropertyDescriptorCollection ExcludeProperties(PropertyDescriptorCollection allProperties, IEnumerable<string> propertiesToExclude)
		{
			return new PropertyDescriptorCollection(allProperties.Cast<PropertyDescriptor>().Where(pd => !propertiesToExclude.Contains(pd.Name)).ToArray());
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection pdc = null;
			PropertyDescriptorCollection baseProperties = ExcludeProperties(base.GetProperties(context, value, attributes), new string[0]);
			// The value is read by name and converted to the enum's underlying type before the
			// cast, so any object with a BackgroundStyle property works here.
			switch ((BackgroundStyle)System.Convert.ChangeType(
				value.GetType().GetProperty("BackgroundStyle").GetValue(value), System.Enum.GetUnderlyingType(typeof(BackgroundStyle))))
			{
				case BackgroundStyle.Gradient:
					pdc = ExcludeProperties(baseProperties, new[] {"BackgroundPattern"});
					break;
				case BackgroundStyle.Pattern:
					pdc = ExcludeProperties(baseProperties, new[] {"GradientStyle"});
					break;
				case BackgroundStyle.Solid:
					pdc = ExcludeProperties(baseProperties, new[] {"BackgroundPattern", "GradientStyle", "BackColor2"});
					break;
			}
			// Any other style keeps every base property.
			if (pdc == null)
			{
				pdc = baseProperties;
			}
			return pdc.Sort(new[] { "BackgroundStyle", "BackgroundPattern", "GradientStyle", "BackColor", "BackColor2" });
		}
	}
}
