/*
 * Keeps an image element's src attribute and resolves it through an image locator service. If
 * nothing is found, or the result has no stream, it falls back to an embedded bitmap resource.
 */
using System.Reflection;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	internal class ImageContentRange : ContentRange
	{
		public ImageContentRange(CssXmlElement element)
			: base(element)
		{
			if (element.HasAttribute("src"))
			{
				Src = element.GetAttribute("src");
			}
		}

		public ImageInfo GetImage(IImageLocatorService imageService)
		{
			var image = DrawingHelper.GetImage(imageService, Src);

			if (image != null && image.Stream != null)
			{
				return image;
			}

			return new ImageInfo(GetType().Module.Assembly
				.GetManifestResourceStream("GrapeCity.QuaveRen.Rendering.Res.NoImage.bmp"), "image/bmp");
		}

		/// <summary>
		/// Null when the element has no src attribute.
		/// </summary>
		internal string Src { get; }

		public override string ToString()
		{
			return $"ImageContentRange {{{Src}}}";
		}
	}
}
