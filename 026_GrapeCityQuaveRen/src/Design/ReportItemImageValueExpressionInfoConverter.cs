using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// The Value converter of the image report item (PropertyAttributeFactory registers it for the image and its
	/// designer): the values offered follow the item's image source. Written from its caller, beside the style's
	/// and the map marker's converters of the same base.
	/// </summary>
	internal sealed class ReportItemImageValueExpressionInfoConverter : ImageValueExpressionInfoConverterBase
	{
		protected override ImageSource? GetSource(ITypeDescriptorContext context)
		{
			switch (context?.Instance)
			{
				case ImageDesigner designer:
					return designer.Source;
				case PageReportModel.Image image:
					return image.Source;
				default:
					return DesignerDefaults.ImageSource;
			}
		}
	}
}
