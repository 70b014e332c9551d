/*
 * Hides EnableToggles from the expandable property list of Excel rendering settings whenever
 * Pagination is on, by filtering what ExpandableObjectConverter.GetProperties returns.
 */
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.Page;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.ExcelRenderingExtension
{
	internal sealed class ExcelRenderingExtensionSettingsConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
		{
			var propertyDescriptors = base.GetProperties(context, value, attributes);
			// A null value, another type, or Pagination off all fall through and get the
			// unfiltered list.
			if (value is ExcelRenderingExtensionSettings { Pagination: true })
			{
				return new PropertyDescriptorCollection(propertyDescriptors.Cast<PropertyDescriptor>().Where(pd => 
					pd.Name != nameof(ExcelRenderingExtensionSettings.EnableToggles)).ToArray());
			}
			return propertyDescriptors;
		}
	}
}
