/*
 * Turns a report item into a picture placed on the sheet range. Each subclass supplies the image
 * bytes. RenderImplementation puts those bytes on the range and keeps the returned shape in
 * context.Cache. RenderActions then takes that shape and clears the cache to attach a hyperlink.
 * The link therefore works only if RenderImplementation runs before RenderActions for the same
 * item. RenderStyles draws only partial borders for the area.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	/// <summary>
	/// Base class for image-type objects that can be rendered as a graphical element in the Excel cell.
	/// The actual rendering depends on the item's type, thus it is abstract.
	/// </summary>
	internal abstract class ImageConvertableExcelRenderer : BaseExcelRenderer
	{
		protected const float DefaultDpiX = 100;
		protected const float DefaultDpiY = 100;
		/// <summary>
		/// Returns encoded image bytes, or null to place no image. The per-side inner border widths
		/// let a subclass decide whether raw image bytes can be used unchanged.
		/// </summary>
		protected abstract byte[] GetImageData(ExcelRenderingContext context, ILayoutArea area,
			IDictionary<BorderIndex, int> innerBorderWidthInPixels);

		protected override void RenderImplementation(ExcelRenderingContext context, SheetRenderingContext sheetContext,
			IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
			// Cleared first so that when this item returns early, RenderActions finds null and
			// does not link a shape left from an earlier item.
			context.Cache = null;
			// A zero width or height gives no image, so the cache stays null and no hyperlink is
			// added.
			if (layoutArea.Height == 0 || layoutArea.Width == 0)
				return;
			var innerBorderWidthInPixels = Utils.GetInnerBorderWidthInPixels(layoutArea,
				renderingArea.HasOverflowVertical,
				renderingArea.HasOverflowHorizontal);
			var imageData = GetImageData(context, layoutArea, innerBorderWidthInPixels);
			if (imageData == null)
				return;
			var backgroundColorString = layoutArea.GetStyle().BackgroundColor;
			// An empty or missing background color becomes transparent instead of going through
			// ToColor.
			var backgroundColor = string.IsNullOrEmpty(backgroundColorString)
				? Color.Transparent
				: backgroundColorString.ToColor();
			// The last argument is false only for barcode items.
			context.Cache = renderingArea.Range.SetImage(imageData, backgroundColor,
				!(layoutArea.ReportItem is IBarcodeReportItem));
		}

		protected override void RenderStyles(ExcelRenderingContext context, SheetRenderingContext sheetContext,
			IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
			var style = layoutArea.GetStyle();
			var range = renderingArea.Range;
			if (style == null)
				return;
			Utils.RenderPartialBorders(layoutArea, style, range, renderingArea.HasOverflowVertical,
				renderingArea.HasOverflowHorizontal, context.Settings.RightToLeft);
		}

		protected override void RenderActions(ExcelRenderingContext context, SheetRenderingContext sheetContext,
			IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
			// The shape is read and the cache cleared in one step, so each shape can be linked at
			// most once.
			var cache = context.Cache;
			context.Cache = null;
			if (renderingArea.Range == null)
				return;
			var action = layoutArea.ReportItem.Action;
			if (action == null || cache == null)
				return;
			// Only hyperlink actions are turned into shape links; other action types are ignored.
			if (action.ActionType == ActionType.HyperLink)
			{
				var hyperLink = action.HyperLink;
				renderingArea.AddShapeHyperlink(hyperLink, cache);
			}
		}
	}
}
