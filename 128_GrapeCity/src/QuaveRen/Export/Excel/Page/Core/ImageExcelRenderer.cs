/*
 * Places an image report item into an Excel range. The range is styled first, then the image bytes
 * are fetched. Sparkline visualizers draw their own image; everything else goes through the item's
 * image locator service. When sizing is FitProportional, the image is scaled to fit the range and
 * alignment is expressed as cell-relative anchor offsets. Otherwise the raw bytes go in with no
 * offsets.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using GrapeCity.QuaveRen.Extensibility;
	using GrapeCity.QuaveRen.Extensibility.Rendering;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
	using GrapeCity.QuaveRen.ReportsCore.Tools;

	sealed class ImageExcelRenderer : StyledItemExcelRenderer
	{
		public override void Render(ExcelRenderingContext context, RenderingAreas.ComponentRenderingArea componentRenderingArea, IReportItem reportItem)
		{
			var text = componentRenderingArea.Range.Text;
			IReportItem styledItem = null;
			var range = componentRenderingArea.Range;
			// This runs before any of the checks below, so every early return leaves a styled
			// range that holds no image.
			ApplyStyle(text, styledItem, range);
			var item = reportItem as IImage;
			if (item == null)
			{
				Trace.TraceError("reportItem is not an IImage");
				return;
			}
			var service = item.GetService(typeof(IImageLocatorService)) as IImageLocatorService;
			if (service == null)
			{
				Trace.TraceError("Failed to obtain ImageLocatorService");
				return;
			}
			var visualizerInfo = item.Value as DataVisualizerInfo;
			// Sparkline visualizer values render themselves at a fixed size and resolution. Every
			// other value is resolved by the locator service.
			var imageInfo = visualizerInfo != null && visualizerInfo.DataVisualizerType == DataVisualizerType.Sparkline
				                ? visualizerInfo.GetImage(24, 24, 96f, 96f, null, null)
				                : service.GetImageData(item, false);
			// Each failure path below logs through Trace and returns without touching the range
			// again.
			if (imageInfo == null || imageInfo.Stream == null)
			{
				Trace.TraceError("Failed to obtain ImageData");
				return;
			}
			var image = Image.FromStream(imageInfo.Stream);
			if (image == null)
			{
				Trace.TraceError("Failed to obtain ImageData");
				return;
			}
			if (item.Sizing == ImageSizing.FitProportional)
			{
				var imageWidth = Utils.PixelsToHorizontal(image.Width, 96.0);
				var pointsWidth = componentRenderingArea.Range.PointsWidth;
				var imageHeight = Utils.PixelsToVertical(image.Height, 96.0);
				var pointsHeight = componentRenderingArea.Range.PointsHeight;
				// Taking the smaller ratio keeps the aspect ratio and fits both dimensions. For
				// example, ratios of 2.0 and 1.5 give a scale of 1.5, so only the width has free
				// space left.
				var scale = Math.Min(pointsWidth / imageWidth, pointsHeight / imageHeight);
				var size = new SizeF((float) (imageWidth * scale), (float) (imageHeight * scale));
				int fromColumnOffset = 0;
				int toColumnOffset = 0;
				// Start offsets are measured against the whole range width. End offsets are
				// negative and measured against the width of Range.Copy(0, 1). Both are scaled to
				// 1024 units.
				if (size.Width < pointsWidth)
				{
					var freeWidth = pointsWidth - size.Width;
					if (string.Compare(item.HorizontalAlignment, "center", StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						var halfWidth = freeWidth / 2.0;
						// Example: a 200-point range and a 100-point scaled image give freeWidth
						// 100 and halfWidth 50, so fromColumnOffset = round(50 / 200 * 1024) =
						// 256.
						fromColumnOffset = (int) Math.Round(halfWidth / pointsWidth * 1024.0);
						var lastColumnWidth = componentRenderingArea.Range.Copy(0, 1).PointsWidth;
						toColumnOffset = -(int) Math.Round((freeWidth - halfWidth) / lastColumnWidth * 1024.0);
					}
					else if (string.Compare(item.HorizontalAlignment, "right", StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						fromColumnOffset = (int) Math.Round(freeWidth / pointsWidth * 1024.0);
					}
					else
					{
						// Left or any unrecognised alignment keeps the start at zero and pulls
						// only the end back by all of the free width.
						var lastColumnWidth = componentRenderingArea.Range.Copy(0, 1).PointsWidth;
						toColumnOffset = -(int) Math.Round(freeWidth / lastColumnWidth * 1024.0);
					}
				}
				int fromRowOffset = 0;
				int toRowOffset = 0;
				// Rows mirror the column logic with 256 units instead of 1024: middle splits the
				// space, bottom shifts the start, and anything else pulls back the end.
				if (size.Height < pointsHeight)
				{
					var freeHeight = pointsHeight - size.Height;
					if (string.Compare(item.VerticalAlignment, "middle", StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						var halfHeight = freeHeight / 2.0;
						fromRowOffset = (int) Math.Round(halfHeight / pointsHeight * 256.0);
						var lastRowHeight = componentRenderingArea.Range.Copy(1, 0).PointsHeight;
						toRowOffset = -(int) Math.Round((freeHeight - halfHeight) / lastRowHeight * 256.0);
					}
					else if (string.Compare(item.VerticalAlignment, "bottom", StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						fromRowOffset = (int) Math.Round(freeHeight / pointsHeight * 256.0);
					}
					else
					{
						var lastRowHeight = componentRenderingArea.Range.Copy(1, 0).PointsHeight;
						toRowOffset = -(int) Math.Round(freeHeight / lastRowHeight * 256.0);
					}
				}
				componentRenderingArea.Range.SetImage(ImageToByteArray(image), fromColumnOffset, fromRowOffset, toColumnOffset, toRowOffset);
			}
			else
			{
				componentRenderingArea.Range.SetImage(ImageToByteArray(image));
			}
		}

		/// <summary>
		/// Saving with RawFormat keeps the image's original encoding rather than converting it.
		/// </summary>
		public byte[] ImageToByteArray(Image image)
		{
			using (var memoryStream = new MemoryStream())
			{
				image.Save(memoryStream, image.RawFormat);
				return memoryStream.ToArray();
			}
		}

		/// <summary>
		/// Per-property runtime style values are only logged, so image styling comes from the
		/// template alone.
		/// </summary>
		protected override void ApplyStyleValue(string propertyName, IStyle style, ExcelGenerator.Range range,
			IReportItem reportItem)
		{
			Trace.TraceInformation("The runtime value of the property {0} is applied according to the template",
				propertyName);
		}

		private const float HORIZONTALCELLUNITS = 1024f;
		private const float VERTICALCELLUNITS = 256f;
	}
}
