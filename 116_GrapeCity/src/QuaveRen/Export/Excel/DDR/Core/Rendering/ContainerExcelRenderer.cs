/*
 * Renders containers, sections and similar items. It fills the cell range with the item's
 * background colour, draws borders once the children are done, and turns a hyperlink action into a
 * cell hyperlink. It writes no content itself. Each step returns early when the area has no style,
 * no range or no action.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;


namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	internal class ContainerExcelRenderer : BaseExcelRenderer
	{
		protected override void RenderStyles(
			ExcelRenderingContext context,
			SheetRenderingContext sheetContext,
			IRenderingArea renderingArea,
			ILayoutArea layoutArea)
		{
			var style = layoutArea.GetStyle();
			var range = renderingArea.Range;

			if (style == null)
				return;

			// An empty or missing BackgroundColor sets Transparent instead of leaving the fill
			// untouched. This step also runs for overflowing areas.
			var color = string.IsNullOrEmpty(style.BackgroundColor) ? System.Drawing.Color.Transparent : style.BackgroundColor.ToColor();
			range.SetBackgroundColor(color);
		}

		protected override void AfterChildrenRendered(
			ExcelRenderingContext context,
			SheetRenderingContext sheetContext,
			IRenderingArea renderingArea,
			ILayoutArea layoutArea)
		{
			var style = layoutArea.GetStyle();
			var range = renderingArea.Range;

			if (style == null)
				return;

			// Items whose ReportItem is list content get no borders here. For all others, the
			// overflow flags and the right-to-left setting are passed on to
			// Utils.RenderPartialBorders.
			if (!(layoutArea.ReportItem is IListContent))
				Utils.RenderPartialBorders(layoutArea, style, range, renderingArea.HasOverflowVertical, renderingArea.HasOverflowHorizontal, context.Settings.RightToLeft);
		}

		protected override void RenderActions(ExcelRenderingContext contex, SheetRenderingContext sheetContext, IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
			if (renderingArea.Range == null)
				return;

			var action = layoutArea.ReportItem?.Action;
			if (action == null)
				return;

			// Only hyperlink actions are exported, and every other action type is ignored. The
			// link's display text is whatever text the range holds at this point.
			if (action.ActionType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.ActionType.HyperLink)
			{
				string hyperlink = action.HyperLink;
				renderingArea.Range.AddHyperlink(hyperlink, renderingArea.Range.Text);
			}
		}
	}
}
