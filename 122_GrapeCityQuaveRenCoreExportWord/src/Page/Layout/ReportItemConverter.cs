/*
 * Builds the layout element for one report item as a picture. Images go through the item's image
 * locator. Maps, charts, custom items and data visualizers get a callback that renders them to PNG
 * at the Word DPI settings, and every other item gets a callback that returns null. Items with
 * differing side borders or a three-dimensional left border are wrapped in a one-cell table. That
 * table takes over the page-break flags, and the picture's own borders are stripped.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using System;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal class ReportItemConverter
	{
		internal static LayoutContainer CreateElement(IReportItem item)
        {
			
			// By default no image is produced; only the item kinds tested below replace this
			// callback.
			var renderImage = new Func<PageContext, IReportItem, IRenderersFactory, System.Drawing.SizeF, ImageInfo>((context, reportItem, factory, size) => null);

			if (
				(item is IMap) ||
				(item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart) ||
				(item is ICustomReportItem) ||
				(item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart) ||
				DataVisualizerRenderer.IsDataVisualizer(item.Style)
			)
			{
				renderImage = new Func<PageContext, IReportItem, IRenderersFactory, System.Drawing.SizeF, ImageInfo>((context, reportItem, factory, size) =>
				{
					// If the factory has no image renderer for the item, the callback yields no
					// image.
					var r = factory.GetRenderer<IImageRenderer>(reportItem);
					if (r == null) return null;

					return  ReportItemImageRenderer.Render(
								reportItem,
								r,
								size,
								new System.Drawing.SizeF(context.WordSettings.DpiX, context.WordSettings.DpiY),
								"image/png"
							);
				});
			}

			PictureItem picture = (item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.IImage) ? ConvertImage(item) : new PictureItem(item, renderImage);
			
			if (item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.IPageRegion reg)
            {
				picture.PageBreakBefore = reg.PageBreakAtStart;
				picture.PageBreakAfter = reg.PageBreakAtEnd;
			}

			// Border wrapping is skipped only when both width and height are undefined.
			if (!(item.Width.IsUndefined && item.Height.IsUndefined))
			{
				var hasDifferentBorders = StyleExtensions2.HasDifferentBorders(picture.Style);
				if (hasDifferentBorders || ReportItemConverter.IsThreeDimensionalBorder(StyleExtensions2.GetLeftBorderStyle(picture.Style)))
				{
					picture.Width = item.Width;
					// The cell is widened by half the side border width in twips; for example, a
					// 1440-twip picture with a 20-twip side border width gets a 1450-twip cell.
					var width = Length.FromTwips(picture.Width.ToTwips() + StyleExtensions2.GetActualSideBorderWidth(picture.Style).ToTwips() / 2f);

					LayoutTable table = LayoutTable.OneCell(item, picture.Left, picture.Top, width, picture.Height);
					table[0, 0].Item = picture;

					// Borders are cleared from the picture's overridden style, so the picture
					// itself draws none inside the cell.
					BorderCleaner.RemoveBorders(picture.OverrideStyle());

					table.PageBreakBefore = picture.PageBreakBefore;
					table.PageBreakAfter = picture.PageBreakAfter;

					// The breaks now live on the wrapping table, so each break is set on one
					// element only.
					picture.PageBreakBefore = false;
					picture.PageBreakAfter = false;

					return table;
				}
			}
			return picture;
		}

		private static bool IsThreeDimensionalBorder(string borderStyle) {
			return borderStyle == "Inset" || borderStyle == "Outset" || borderStyle == "Groove" || borderStyle == "Ridge";
		}

        public static PictureItem ConvertImage(IReportItem reportItem)
        {
            // Image items must supply a locator service; without one, conversion throws.
            var imageLocator = ((IServiceProvider)reportItem).GetService(typeof(IImageLocatorService)) as IImageLocatorService;
            if (imageLocator == null)
            {
                throw new InvalidOperationException("Unable to get IImageLocatorService");
            }
            var image = (IImage)reportItem;
            return new PictureItem(
                reportItem, (sa, ri, rf, ss) =>
                {
                    // The render callback picks a source. Data visualizer values are rendered as a
                    // background PNG, and SVG images are rasterized to PNG. All other images, and
                    // any call without a renderer factory, return the raw located image data.
                    if (rf != null && image.Value is DataVisualizerInfo)
                    {
                        var r = rf.GetRenderer<IImageRenderer>(reportItem);
						if (r == null) return null;
						return ReportItemImageRenderer.RenderBackground(
									ri,
									r,
									ss,
									new System.Drawing.SizeF(sa.WordSettings.DpiX, sa.WordSettings.DpiY),
									"image/png"
								);
					}
                    else if (rf != null && image.MimeType == "image/svg+xml")
                    {
                        var r = rf.GetRenderer<IImageRenderer>(reportItem);
						if (r == null) return null;
						return ReportItemImageRenderer.Render(
									(IReportItem)image,
									r,
									ss,
									new System.Drawing.SizeF(sa.WordSettings.DpiX, sa.WordSettings.DpiY),
									"image/png"
								);
					}
                    return imageLocator.GetImageData(image, false);
                }, 
                (PageReportModel.ImageSizing)image.Sizing, 
                () => imageLocator.GetImageData(image, false)
            ) {
                // Alignment is copied from the image so the picture can be positioned within its
                // area.
                VerticalAlignment = image.VerticalAlignment,
                HorizontalAlignment = image.HorizontalAlignment
            };
        }
    }
}
