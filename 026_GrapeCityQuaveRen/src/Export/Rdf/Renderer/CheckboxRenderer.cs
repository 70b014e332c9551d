using System.Drawing;
using CheckAlignment = GrapeCity.QuaveRen.PageReportModel.CheckAlignment;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
	/// <summary>
	/// Draws a check box item: its background and border, a box of <see cref="Constants.CHECKBOX_SIZE"/>
	/// placed by CheckAlignment (crossed when checked), and its text beside the box.
	/// Written from its caller (RendererFactory) and the renderers beside it.
	/// </summary>
	internal sealed class CheckboxRenderer : ContainerRenderer
	{
		public override ControlType GetControlType()
		{
			return ControlType.Checkbox;
		}

		public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
		{
			base.RenderContents(context, area, page, bounds);
			if (!(area.ReportItem is ICheckBox checkBox))
				return;
			var style = area.GetStyle();
			var size = Constants.CHECKBOX_SIZE;
			var align = checkBox.CheckAlignment;
			var right = align == CheckAlignment.TopRight || align == CheckAlignment.MiddleRight || align == CheckAlignment.BottomRight;
			var top = align == CheckAlignment.TopLeft || align == CheckAlignment.TopCenter || align == CheckAlignment.TopRight
				? bounds.Top
				: align == CheckAlignment.BottomLeft || align == CheckAlignment.BottomCenter || align == CheckAlignment.BottomRight
					? bounds.Bottom - size
					: bounds.Top + (bounds.Height - size) / 2;
			var box = new RectangleF(right ? bounds.Right - size : bounds.Left, top, size, size);

			var textColor = Utils.GetColor(style.Color);
			if (context.ForeColor != textColor)
			{
				context.ForeColor = textColor;
				page.ForeColor = textColor;
			}
			page.PenWidth = 1;
			page.DrawRect(box);
			if (checkBox.Checked)
			{
				page.DrawLine(box.Left, box.Top, box.Right, box.Bottom);
				page.DrawLine(box.Left, box.Bottom, box.Right, box.Top);
			}

			var text = checkBox.ContentValue;
			if (string.IsNullOrEmpty(text))
				return;
			if (context.Font == null || !Utils.FontEquals(context.Font, style))
			{
				context.Font = Utils.GetFont(style);
				page.Font = context.Font.Font;
			}
			var textWidth = bounds.Width - size - Constants.CHECKBOX_SPACING;
			if (textWidth > 0)
				page.DrawText(text, new RectangleF(right ? bounds.Left : box.Right + Constants.CHECKBOX_SPACING, bounds.Top, textWidth, bounds.Height));
		}
	}
}
