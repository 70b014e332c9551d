using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	/// <summary>
	/// The line settings of a chart part's style (axis line, grid lines, ticks, borders, a plot's
	/// line): its border colour, style and width. <c>isLineStyle</c> is handed to the style
	/// designer, which then computes the style as a line's.
	/// </summary>
	internal sealed class LineStyleDesigner : ItemDesignerBase<Style>
	{
		public LineStyleDesigner(Style style, bool isLineStyle)
			: base(style)
		{
			GrabProperties(new StyleDesigner(style, new[] { Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth }, isLineStyle));
		}
	}
}
