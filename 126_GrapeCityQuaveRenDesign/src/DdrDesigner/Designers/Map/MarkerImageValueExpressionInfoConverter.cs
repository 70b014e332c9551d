/*
 * Works out which image source applies to the map marker image being edited, so the inherited
 * converter knows how to read the image value expression. It evaluates the marker image's Source
 * expression at design time. It falls back to the designer default when there is no context, no
 * marker image can be found, or the evaluated text is not an ImageSource member name.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Util;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class MarkerImageValueExpressionInfoConverter : ImageValueExpressionInfoConverterBase
	{
		protected override ImageSource? GetSource(ITypeDescriptorContext context)
		{
			if (context == null)
				return DesignerDefaults.ImageSource;

			var image = ResolveImage(context);
			if (image == null)
				return DesignerDefaults.ImageSource;

			var evaluator = new DesignTimeExpressionEvaluator(context);
			var obj = evaluator.EvaluateAsString(image.Source);
			// Enum.IsDefined matches member names exactly, including case, so a name in different
			// casing falls back to the default even though Parse ignores case.
			return Enum.IsDefined(typeof(ImageSource), obj) ? (ImageSource)Enum.Parse(typeof(ImageSource), obj, true) : DesignerDefaults.ImageSource;
		}

		private static MapMarkerImage ResolveImage(ITypeDescriptorContext context)
		{
			var image = context.Instance as MapMarkerImage;
			if (image != null)
				return image;

            // When the grid edits through a custom descriptor wrapper, the marker image is the
            // owner of the edited property, looked up by that property's name.
            if (context.Instance is System.ComponentModel.ICustomTypeDescriptor typeDescriptor)
            {
                var property = typeDescriptor.GetProperties()[context.PropertyDescriptor.Name];
                return typeDescriptor.GetPropertyOwner(property) as MapMarkerImage;
            }

			return null;
		}
	}
}
