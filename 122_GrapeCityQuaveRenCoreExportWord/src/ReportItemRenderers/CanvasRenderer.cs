/*
 * Turns a Canvas layout item into a single Word paragraph that holds one VML group built from the
 * canvas children. Shapes and lines are handed to their own renderers, and any other child is
 * dropped. The group is sized in whole points, and it is placed differently when the canvas sits
 * inside a grid cell. Bookmarks from the children are attached to the paragraph.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Vml;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	internal static class CanvasRenderer
	{
		const string GroupStyleTemplate = "width:{0}pt;height:{1}pt;mso-position-vertical:absolute;mso-position-vertical-relative:line;";
		const string InGridStyleTemplate = "position:absolute;left:{0}pt;width:{1}pt;height:{2}pt;";

		public static List<OpenXmlElement> Render(ILayoutItem item, DocxContext context)
		{
			var grid = (Canvas)item;

			// The canvas counts as in a grid when it sits directly in a GridCell, or in a
			// FlowLayout whose parent is a GridCell.
			var isInGrid = item.Parent is GridCell || (item.Parent is FlowLayout && item.Parent.Parent is GridCell); //Cell is GridCell - the parent of FlowLayout

			var elements = grid.Items.Select(x => RenderChild(x, context)).Where(x => x != null);
			// Point values are cut to integers by the cast, so 72.9pt becomes 72. In a grid the
			// group is positioned absolutely with a left offset; otherwise it is positioned
			// relative to the line.
			var group = new Group(elements) { Style = isInGrid ? string.Format(InGridStyleTemplate, (int)grid.Left.ToPoints(), (int)grid.Width.ToPoints(), (int)grid.Height.ToPoints()) : string.Format(GroupStyleTemplate, (int)grid.Width.ToPoints(), (int)grid.Height.ToPoints()) };
			var picture = new Picture(group);
			// Outside a grid the line spacing is set to the canvas height, so the text line is
			// tall enough for the group.
			var spacingBetweenLines = new SpacingBetweenLines { Before = "0", After = "0", Line = isInGrid ? "0" : grid.Height.ToDocxTwips() };
			var paragraph = new Paragraph(new Run(picture)) { ParagraphProperties = new ParagraphProperties(spacingBetweenLines) { Indentation = new Indentation { Left = item.Left.ToDocxTwips() } } };
			// The children render as VML rather than paragraphs, so each non-empty child bookmark
			// is added to this paragraph instead.
			foreach (var b in grid.Items.Select(x => x.ReportItem.Bookmark).Where(b => !string.IsNullOrEmpty(b)))
				ReportItemBookmarkHelper.AppendBookmarks(b, paragraph);
			return new List<OpenXmlElement> { paragraph };
		}

		private static OpenXmlElement RenderChild(CanvasItem item, DocxContext context)
		{
			IReportItem ri = item.ReportItem;
			if (ri is IShape)
				return ShapeRenderer.Render(item, context);
			if (ri is ILine)
				return LineRenderer.Render(item);
			// Null results are removed by the Where filter in Render.
			return null;
		}
	}
}
