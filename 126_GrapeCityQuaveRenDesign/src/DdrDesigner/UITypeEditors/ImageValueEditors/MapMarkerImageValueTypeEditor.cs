/*
 * Reports whether a map marker image uses an external source. It finds the MapMarkerImage that
 * owns the edited property and compares its Source expression with the External name.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ImageValueEditors
{
	internal sealed class MapMarkerImageValueTypeEditor : ImageValueTypeEditorBase
	{
		protected override bool ImageSourceIsExternal(ITypeDescriptorContext context, IServiceProvider provider)
		{
			var customTypeDescriptor = context.Instance as ICustomTypeDescriptor;
			if (customTypeDescriptor != null)
			{
				var mapMarkerImage = GetPropertyOwner(customTypeDescriptor, context.PropertyDescriptor) as MapMarkerImage;
				if (mapMarkerImage != null)
				{
					return mapMarkerImage.Source == ExpressionInfo.FromString(ImageSource.External.ToString());
				}
			}
			return false;
		}

		private static object GetPropertyOwner(ICustomTypeDescriptor customTypeDescriptor, PropertyDescriptor propertyDescriptor)
		{
			var pdEx = propertyDescriptor as PropertyDescriptorEx;
			if (pdEx != null)
			{
				// A PropertyDescriptorEx is unwrapped to the descriptor it wraps when that member
				// is a PropertyDescriptor, so the owner lookup uses the underlying property.
				propertyDescriptor = pdEx.Member as PropertyDescriptor ?? propertyDescriptor;
			}
			return customTypeDescriptor.GetPropertyOwner(propertyDescriptor);
		}
	}
}
