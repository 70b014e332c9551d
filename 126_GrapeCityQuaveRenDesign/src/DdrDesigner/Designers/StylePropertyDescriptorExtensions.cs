/*
 * Returns a style property's effective value. It finds the StyleDesigner behind a component and,
 * when that designer has a computed style with a same-named property, returns that value instead
 * of the component's own.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal static class StylePropertyDescriptorExtensions
	{
		internal static object GetComputedValue(this PropertyDescriptor property, IComponent component)
		{
			var descriptor = component as ICustomTypeDescriptor;
			ComputedStyle cs;
			// A custom type descriptor names the property's owner, which is either a StyleDesigner
			// or a report item descriptor holding one; otherwise the designer host supplies the
			// component's designer.
			if (descriptor != null)
			{
				var owner = descriptor.GetPropertyOwner(property);
				StyleDesigner styleDesigner = owner as StyleDesigner;
				if (styleDesigner == null && owner is DdrDesigner.Tools.ReportItemCustomTypeDescriptor)
					styleDesigner = (owner as DdrDesigner.Tools.ReportItemCustomTypeDescriptor).StyleDesigner;
				cs = styleDesigner?.ComputedStyle;
			}
			else
			{
				var host = component?.Site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
				var componentDesigner = host?.GetDesigner(component) as ReportComponentDesigner;
				cs = componentDesigner?.StyleDesigner.ComputedStyle;
			}
			var pd = cs == null ? null : TypeDescriptor.GetProperties(typeof(ComputedStyle))[property.Name];
			// With no computed style or no matching property, the value falls back to the
			// component's own.
			return pd == null ? property.GetValue(component) : pd.GetValue(cs);
		}
	}
}
