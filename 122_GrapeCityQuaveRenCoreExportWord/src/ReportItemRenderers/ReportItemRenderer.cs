/*
 * Picks the renderer that turns a layout item into Word Open XML elements. Grid, flow, canvas and
 * picture layouts are matched first by their layout type, and all other items by their underlying
 * report item. Items that are missing, hidden or not visible for export produce an empty list
 * instead of content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	static internal class ReportItemRenderer
	{
		public static List<OpenXmlElement> Render(ILayoutItem layoutItem, DocxContext context)
		{
			Func<ILayoutItem, DocxContext, List<OpenXmlElement>> renderer = GetReportItemRenderer(layoutItem);
			// When no renderer matches, the item produces nothing and the result is an empty list
			// rather than null.
			if (renderer == null)
				return new List<OpenXmlElement>();
			return renderer(layoutItem, context);
		}

		private static Func<ILayoutItem, DocxContext, List<OpenXmlElement>> GetReportItemRenderer(ILayoutItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));
			if (item is Grid)
				return GridRenderer.Render;
			if (item is FlowLayout)
				return (layoutItem, context) => FlowLayoutRenderer.Render(layoutItem, context).ToList();
			if (item is Canvas)
				return CanvasRenderer.Render;
			if (item is Picture)
				return PictureRenderer.Render;

			IReportItem reportItem = ((LayoutItem)item).ReportItem;
			if (reportItem == null || reportItem.Hidden || !LayersUtils.IsVisible(reportItem.TargetDevice, TargetDeviceKind.Export))
				return null;

			if (reportItem is ITextBox)
				return TextBoxRenderer.Render;
			if (reportItem is ITocList)
				return TableOfContentsRenderer.Render;
			if (reportItem is ICheckBox)
				return CheckBoxRenderer.Render;
			if (reportItem is IFormattedText)
				return FormattedTextRenderer.Render;
			return null;
		}
	}
}
