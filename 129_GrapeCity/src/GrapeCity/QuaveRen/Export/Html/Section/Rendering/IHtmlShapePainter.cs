/*
 * Contract for drawing ellipse and extended rounded-rectangle page items as HTML into a writer.
 */
using GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Export.Html.Section.Rendering
{
	internal interface IHtmlShapePainter
	{
		void DrawEllipse(PageItemEllipse ellipse, HtmlTextWriter writer);
		void DrawRoundRectEx(PageItemRoundRectEx roundRectEx, HtmlTextWriter writer);
	}
}
