/*
 * Renders any report item that has an image renderer as PNG bytes for the base class to place. A
 * null item, no renderer, or output that is not PNG returns null, and the base class then places
 * nothing.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	/// <summary>
	/// Renders any report item into image to be used in the Excel cell.
	/// </summary>
	internal class ReportItemToImageExcelRenderer : ImageConvertableExcelRenderer
	{
		protected override byte[] GetImageData(ExcelRenderingContext context, GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area,
			IDictionary<BorderIndex, int> innerBorderWidthInPixels)
		{
			if (area.ReportItem == null)
				return null;

			var renderer = context.RenderersFactory.GetRenderer<GrapeCity.QuaveRen.Extensibility.Rendering.IImageRenderer>(area.ReportItem);
			if (renderer == null)
				return null;

			// The MIME type is checked on the result, so a renderer that returns another format is
			// treated as having no image.
			var imageData = renderer.Render(area, "image/png", new SizeF(96, 96));
			if (imageData?.Stream != null && imageData.MimeType == "image/png")
			{
				return new BinaryReader(imageData.Stream).ReadBytes((int)imageData.Stream.Length);
			}
			return null;
		}
	}
}
