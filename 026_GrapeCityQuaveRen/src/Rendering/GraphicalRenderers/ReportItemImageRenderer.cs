using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;

namespace GrapeCity.QuaveRen.Rendering.GraphicalRenderers
{
	/// <summary>
	/// Draws a report item that has no laid-out area of its own (a cell of a data-only export) to an
	/// image of the given size in twips: written from its callers, it lays the item out as one area
	/// at the origin and hands it to the item's image renderer.
	/// </summary>
	internal static class ReportItemImageRenderer
	{
		public static ImageInfo Render(IReportItem item, IImageRenderer renderer, SizeF size, SizeF dpi, string mimeType)
			=> renderer?.Render(Area(item, size), mimeType, dpi);

		public static ImageInfo RenderBackground(IReportItem item, IImageRenderer renderer, SizeF size, SizeF dpi, string mimeType)
			=> renderer?.RenderBackground(Area(item, size), mimeType, dpi);

		private static ILayoutArea Area(IReportItem item, SizeF size)
			=> LayoutArea2.New(new Rect<int>(0, 0, (int)size.Width, (int)size.Height), new EmptyContentRange(item), null, Arrangement2.None);
	}
}
