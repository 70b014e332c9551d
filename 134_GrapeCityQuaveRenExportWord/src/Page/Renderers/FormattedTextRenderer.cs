using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Export.Word.Page.Tools;
using GrapeCity.QuaveRen.FormattedText.Layout;

namespace GrapeCity.QuaveRen.Export.Word.Page.Renderers
{
	/// <summary>
	/// This class provides rendering the formatted text into the Word format.
	/// </summary>
	internal sealed class FormattedTextRenderer : ReportItemRenderer
	{
		public override void Render(ILayoutArea layoutArea, WordRendererContext context)
		{
			// The formatted text is converted to HTML first and written as the container's
			// content, with overflow always clipped.
			string data = GrapeCity.QuaveRen.FormattedText.Layout.Utils.WHtmlChunkWriter.GenerateHtml(layoutArea);
			RenderContainer(layoutArea, context, data, true);
		}
	}
}
