/*
 * Turns an image, map, chart, custom item or data-visualizer-styled item into a Word Picture whose
 * data comes from a delegate called later with the Word context, renderer factory and size. Image
 * items get their data from the image locator, or are rendered to PNG for data-visualizer values
 * and SVG. The other listed kinds are rendered to PNG through an IImageRenderer at the Word DPI.
 * When borders differ per side or use an inset, outset, groove or ridge style, the picture is
 * wrapped in a one-cell grid that carries the borders and page breaks.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using System;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters
{
	internal class PictureItemConverter
	{
		internal static IStyledLayoutItem Convert(IReportItem item)
		{
			// By default the picture gets no data; only the item kinds checked next are rendered.
			Func<DocxContext, IReportItem, IRenderersFactory, SizeF, ImageInfo> bytesGetter = (context, reportItem, rFactory, size) => null;

			if (item is IMap || item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart || item is ICustomReportItem || item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart || DataVisualizerRenderer.IsDataVisualizer(item.Style))
				bytesGetter = BytesFromIImageRenderer;

			Picture picture = item is IImage ? ConvertImage(item) : new Picture(item, bytesGetter);

			// Only page-region items carry page-break flags onto the picture.
			var regionItem = item as IPageRegion;
			if (regionItem != null)
			{
				picture.PageBreakBefore = regionItem.PageBreakAtStart;
				picture.PageBreakAfter = regionItem.PageBreakAtEnd;
			}

			// With both dimensions undefined, the picture is returned without the border handling.
			if (item.Width.IsUndefined && item.Height.IsUndefined)
				return picture;

			// Only the left side's style is checked for unsupported kinds.
			if (picture.Style.HasDifferentBorders() ||
				IsUnsupprotedBorderStyle(picture.Style.GetLeftBorderStyle()))
			{
				picture.Width = item.Width;

				// Pictures have no way for Word to align points of image and grip border lines
				// So added grip table with image + computed sided border width

				// Total size should be pixel-perfect with image size in Word
				var gridWidth = Length.FromTwips(
					picture.Width.ToTwips() +
					picture.Style.GetActualSideBorderWidth().ToTwips() / 2, Length.Unit.Twip);
				var grid = Grid.OneCell(item, picture.Left, picture.Top, gridWidth, picture.Height);
				// The picture becomes the content of the single cell at [0,0].
				grid[0,0].Item = picture;

				// In this case this is a grid as the item and so we need make it so that the grid has the borders and the image itself doesn't  
				// Remove style from picture
				picture.OverrideStyle().RemoveBorders();

				// Move PageBreaks to grid container cell
				grid.PageBreakBefore = picture.PageBreakBefore;
				grid.PageBreakAfter = picture.PageBreakAfter;
				// Disable on image
				picture.PageBreakBefore = false;
				picture.PageBreakAfter = false;
				return grid;
			}

			return picture;
		}

		/// <summary>
		/// Exact, case-sensitive matches against four style names.
		/// </summary>
		private static bool IsUnsupprotedBorderStyle(string borderStyle)
		{
			return borderStyle == "Inset" ||
				   borderStyle == "Outset" ||
				   borderStyle == "Groove" ||
				   borderStyle == "Ridge";
		}

		public static Picture ConvertImage(IReportItem reportItem)
		{
			var imageLocator = reportItem.GetService(typeof(IImageLocatorService)) as IImageLocatorService;
			// Without an image locator, image conversion cannot proceed and throws.
			if (imageLocator == null)
			{
				throw new System.InvalidOperationException("Unable to get IImageLocatorService");
			}
			
			IImage image = (IImage)reportItem;

			return new Picture(reportItem, (context, item, rFactory, size) =>
			{
				// Data-visualizer values are rendered as a background PNG at the Word DPI; this
				// needs a renderer factory and a renderer.
				if (rFactory != null && image.Value is DataVisualizerInfo)
				{
					var renderer = rFactory.GetRenderer<IImageRenderer>(reportItem);
					if (renderer == null)
					{
						return null;
					}

					return ReportItemImageRenderer.RenderBackground(item, renderer, size,
						new SizeF(context.WordSettings.DpiX, context.WordSettings.DpiY),
						"image/png");
				}

				// special case for vector images
				if (rFactory != null && image.MimeType == "image/svg+xml")
				{
					var renderer = rFactory.GetRenderer<IImageRenderer>(reportItem);
					if (renderer == null)
					{
						return null;
					}

					return ReportItemImageRenderer.Render(image, renderer, size,
						new SizeF(context.WordSettings.DpiX, context.WordSettings.DpiY),
						"image/png");
			}
				// All other images, and cases with no renderer factory, use the locator's stored
				// data.
				return imageLocator.GetImageData(image, false);
			}, image.Sizing, () => imageLocator.GetImageData(image, false))
			{
				VerticalAlignment = image.VerticalAlignment, 
				HorizontalAlignment = image.HorizontalAlignment
			};
		}

		/// <summary>
		/// Renders the item to PNG at the Word DPI; it returns null when the factory has no
		/// renderer for the item.
		/// </summary>
		private static ImageInfo BytesFromIImageRenderer(DocxContext context, IReportItem reportItem, IRenderersFactory renderersFactory, SizeF size)
		{
			var renderer = renderersFactory.GetRenderer<IImageRenderer>(reportItem);
			if (renderer == null)
			{
				return null;
			}
			return ReportItemImageRenderer.Render(reportItem, renderer, size,
				new SizeF(context.WordSettings.DpiX, context.WordSettings.DpiY),
				"image/png");
		}
	}
}
