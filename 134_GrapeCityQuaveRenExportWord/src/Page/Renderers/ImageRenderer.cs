using GrapeCity.QuaveRen.Export.Word.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Word.Page.Renderers
{
	/// <summary>
	/// Renders images as VML picture shapes whose image data is a side stream of the document
	/// (written from its callers): report images through the report's image locator, drawn images
	/// such as charts as given.
	/// </summary>
	internal sealed class ImageRenderer : ReportItemRenderer
	{
		public override void Render(ILayoutArea layoutArea, WordRendererContext context)
		{
			var locator = context.GetImageLocator(layoutArea);
			var image = locator?.GetImageData(layoutArea, true);
			if (image?.Stream == null)
			{
				return;
			}
			RenderImage(layoutArea, image, context, false);
		}

		/// <summary>
		/// Places the image on the area; a <paramref name="drawn"/> image (one the export drew) is
		/// saved as it is, a report image once per content.
		/// </summary>
		public void RenderImage(ILayoutArea layoutArea, ImageInfo image, WordRendererContext context, bool drawn)
		{
			var src = drawn
				? ImageManager.SaveImage(image, null, context)
				: context.ImageManager.GetImageSrc(context.ImageManager.GetImageKey(layoutArea, context, image));
			if (string.IsNullOrEmpty(src))
			{
				return;
			}
			var writer = context.WordHtmlWriter;
			writer.WriteBeginShape();
			writer.WriteAttribute("type", Constants.ImageShapeTypeId);
			writer.WriteStyle(GetLocationStyle(layoutArea, context) + GetSizeStyle(layoutArea));
			writer.WriteAttribute("stroked", "f");
			writer.CloseTag();
			writer.WriteBookmark(layoutArea.ReportItem?.Bookmark);
			writer.WriteBeginTag("v:imagedata");
			writer.WriteAttribute("src", src);
			writer.WriteAttribute("o:title", layoutArea.Name);
			writer.EndTag();
			writer.WriteEndShape();
			writer.WriteLine();
		}
	}
}
