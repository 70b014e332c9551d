/*
 * Picks the function that turns one layout item into Open XML elements and runs it. The choice is
 * made first by the layout item's own type (table, canvas group, report canvas, picture) and
 * otherwise by the kind of report item it wraps (text box, TOC list, check box, formatted text).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using GrapeCity.QuaveRen.Layout;
using G = GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	static class ItemRenderer
	{
		public static List<OpenXmlElement> Render(LayoutItem2 layoutItem, PageContext context)
		{
			var func = GetRenderer(layoutItem);
			// A null renderer covers hidden, non-exported and unrecognised items, so the caller
			// gets an empty list and never a null.
			return func != null ? func(layoutItem, context) : new List<OpenXmlElement>();
		}

		private static Func<LayoutItem2, PageContext, List<OpenXmlElement>> GetRenderer(LayoutItem2 item)
		{
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}

			if (item is LayoutTable)
			{
				return TableItemRenderer.Render;
			}
			else if (item is CanvasGroup)
			{
				return (layoutItem, ctx) => LayoutRenderer.Render(layoutItem, ctx).ToList();
			}
			else if (item is ReportCanvas)
			{
				return ListRenderer.Render;
			}
			else if (item is PictureItem)
			{
				return PictureRenderer.Render;
			}

			// Any item not matched above is cast to ItemWrapper, so another type throws
			// InvalidCastException here.
			var reportItem = ((ItemWrapper)item).ReportItem;
			// Hidden items, and items whose target device does not include Export, are left out of
			// the output.
			if (reportItem == null || reportItem.Hidden
			    || !LayersUtils.IsVisible((G.TargetDeviceKind)reportItem.TargetDevice, G.TargetDeviceKind.Export))
			{
				return null;
			}

			if (reportItem is G.ITextBox)
			{
				return ParagraphRenderer.Render;
			}
			else if (reportItem is G.ITocList)
			{
				return TocListConverter.Render;
			}
			else if (reportItem is G.ICheckBox)
			{
				return CheckBoxRenderer.Render;
			}
			else if (reportItem is G.IFormattedText)
			{
				return FormattedTextRenderer.Render;
			}

			return null;
		}
	}
}
