/*
 * Configures the ReflectiveJsonConverter base for Style to leave out Type, BorderWidth,
 * BorderStyle and BorderColor.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class StyleJsonConverter : ReflectiveJsonConverter<Style>
	{
		public StyleJsonConverter()
		{
			IgnoreProperties(new[] {
				nameof(Style.Type),
				nameof(Style.BorderWidth),
				nameof(Style.BorderStyle),
				nameof(Style.BorderColor)
			});
		}
	}
}
