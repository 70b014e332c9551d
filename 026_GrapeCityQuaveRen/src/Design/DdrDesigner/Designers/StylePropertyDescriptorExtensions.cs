/*
 * Resolves the value a style property actually shows for a component. It prefers the
 * StyleDesigner's ComputedStyle over the value stored on the component.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal static class StylePropertyDescriptorExtensions
	{
		internal static object GetComputedValue(this PropertyDescriptor property, IComponent component)
		{
			ComputedStyle computedStyle;
			var ctd = component as ICustomTypeDescriptor;
			// A custom type descriptor can name the owner of the property, either a StyleDesigner
			// directly or a ReportItemCustomTypeDescriptor that holds one. Other components are
			// looked up through their site's IDesignerHost instead.
			if (ctd != null)
			{
				var owner = ctd.GetPropertyOwner(property);
				var designer = owner as StyleDesigner ??
					(owner as ReportItemCustomTypeDescriptor)?.StyleDesigner;
				computedStyle = designer?.ComputedStyle;
			}
			else
			{
				var site = component?.Site;
				var designerHost = site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
				var itemDesigner = designerHost?.GetDesigner(component) as ReportComponentDesigner;
				computedStyle = itemDesigner?.StyleDesigner.ComputedStyle;
			}
			// The computed value is matched by property name. If there is no computed style, or
			// ComputedStyle has no property with that name, the value stored on the component is
			// returned.
			var computedValueProperty = computedStyle == null ? null :
				TypeDescriptor.GetProperties(typeof(ComputedStyle))[property.Name];
			if (computedValueProperty == null)
				return property.GetValue(component);
			return computedValueProperty.GetValue(computedStyle);
		}
	}
}
