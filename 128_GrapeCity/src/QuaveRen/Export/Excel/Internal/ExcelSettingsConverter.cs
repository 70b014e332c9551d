/*
 * Hides EnableToggles from property grids while an ExcelRenderingExtensionSettings has Pagination
 * on. This matches the export, which sets EnableToggles to false whenever Pagination is true.
 */
using System;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.Page;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	internal sealed class ExcelSettingsConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection defaultCollection = base.GetProperties(context, value, attributes);
			// Any other value, or Pagination off, keeps the base collection unchanged.
			if (value is ExcelRenderingExtensionSettings settings &&
				settings.Pagination)
			{
				return new PropertyDescriptorCollection(defaultCollection.Cast<PropertyDescriptor>()
					.Where(pd => pd.Name != nameof(ExcelRenderingExtensionSettings.EnableToggles))
					.ToArray());
			}
			return defaultCollection;
		}
	}
}
