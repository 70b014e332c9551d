/*
 * Extension helpers that turn an image's alignment values into ImageAlignment through
 * ParseUtils.ParseImageAlignment.
 */
namespace GrapeCity.QuaveRen.Rendering
{
	internal static class IImageExtension
	{
		public static ImageAlignment GetHorizontalAlignment(this GrapeCity.QuaveRen.Extensibility.Rendering.Components.IImage image)
		{
			return ParseUtils.ParseImageAlignment(image.HorizontalAlignment);
		}

		public static ImageAlignment GetVerticalAlignment(this GrapeCity.QuaveRen.Extensibility.Rendering.Components.IImage image)
		{
			return ParseUtils.ParseImageAlignment(image.VerticalAlignment);
		}
	}
}
