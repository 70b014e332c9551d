using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Converter of a background image's value (written from its callers): the value is read as the kind of
	/// image the edited background image's source names; without one in the context, the designer's default source.
	/// </summary>
	internal sealed class BackgroundImageValueExpressionInfoConverter : ImageValueExpressionInfoConverterBase
	{
		protected override ImageSource? GetSource(ITypeDescriptorContext context)
		{
			var backgroundImage = context?.Instance as BackgroundImageDesigner;
			return backgroundImage != null ? backgroundImage.Source : DesignerDefaults.BackgroundSource;
		}
	}
}
