/*
 * Writes a laid-out table, or any grid-shaped layout area, as HTML rows and cells into the page
 * body writer. Render is the driver: it checks the area, opens the table through the subclass,
 * writes a colgroup and each row, and then closes the table. Subclasses supply the outer tags,
 * each cell's markup, and the switches for TOC entries, colgroup and thead. In paged HTML mode it
 * adds frozen-header support: sticky rows with a z-index, per-cell left offsets and
 * border-overflow margins. Rows or columns too narrow or short for the area get filler elements.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Export;
using GrapeCity.QuaveRen.Export.Html.Page.Elements;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers
{
	/// <summary>
	/// Class that helps with rendering a table report item in HTML format
	/// </summary>
	internal abstract class TableRenderer : ReportItemRendererBase
	{
		internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
		{
			// Nothing is written for an area with no content range.
			if (layoutArea.ContentRange == null)
				return;

			// An area that is not a grid goes to the subclass's no-rows renderer, unless the area
			// is hidden.
			var grid = layoutArea as IGrid;
			if (grid == null)
			{
				if (!HtmlUtils.IsHidden(layoutArea))
					NoRowsRenderer.Render(context, layoutArea, renderInfo);
				return;
			}

			if (grid.Rows == 0 || grid.Columns == 0)
				return;

			// The top is taken relative to the parent area, or to 0 when there is no parent.
			var areaTop = layoutArea.Top - (layoutArea.Parent?.Top ?? 0f);
			var tableAttrs = new NameValueCollection
			{
				{"style", "position:absolute; top: " + HtmlUtils.GetTranslatedLength(areaTop, context.MainContext.Units)}
			};

			if (SupportsTOC)
				RenderTocEntry(context, layoutArea, tableAttrs);

			RenderTocBookmark(context, layoutArea, tableAttrs);

			var borderMatrix = HtmlUtils.CalculateBorderMatrix(grid, renderInfo.Flags.HasFlag(RenderOptions.NestedTable));
			RenderOpenTag(context, layoutArea, renderInfo);
			RenderColumns(context, layoutArea, renderInfo);

			// offsetLeft and offsetTop are the origin for sticky cell and row offsets. totalHeight
			// adds up the tallest cell of each row.
			float offsetLeft = layoutArea.Left, offsetTop = layoutArea.Top, totalHeight = 0;
			// Indexed by row, not by column: each entry totals the widths of the cells that cover
			// that row, for FillWidth.
			var columnWidths = new float[grid.Rows];
			bool theadEnabled = false;
			var frozenEnabled = context.MainContext.HtmlSettings?.PreviewSettings?.FrozenEnabled ?? false;
			int frozenRows = 0, frozenColumns = 0;
			HtmlUtils.HtmlBordersOverflow[][] bordersOverflow = null;

			if (context.MainContext.HtmlSettings != null
				&& context.MainContext.HtmlSettings.Mode == HtmlMode.Paged)
			{
				// Frozen rows and columns, border offsets and thead are only worked out in paged
				// mode. In other modes frozenRows stays 0, so no row becomes sticky.
				frozenRows = HtmlUtils.GetFrozenRows(layoutArea, renderInfo.Flags);
				frozenColumns = HtmlUtils.GetFrozenColumns(layoutArea, renderInfo.Flags);
				var units = HtmlUtils.GetBorders(layoutArea.GetStyle());
				// The origin moves by half of each drawn outer border. For example, a left border
				// 40 wide moves offsetLeft right by 20.
				if (units.Styles.Left != HtmlUtils.BorderStyle.None)
					offsetLeft += units.Widths.Left / 2;
				if (units.Styles.Top != HtmlUtils.BorderStyle.None)
					offsetTop += units.Widths.Top / 2;
				// Frozen headers use border-overflow margins instead of a thead element. The two
				// are never both enabled here.
				if (frozenEnabled)
				{
					bordersOverflow = HtmlUtils.GetBordersOverflowMatrix(grid, context);
				}
				else if (WithThead(layoutArea, renderInfo))
				{
					theadEnabled = true;
					context.BodyWriter.RenderBeginTag("thead");
				}
			}
			for (var r = 0; r < grid.Rows; r++)
			{
				var maxRowHeight = 0f;
				// The z-index frozenRows + grid.Columns keeps sticky rows above the frozen cells,
				// whose z-index is at most grid.Columns.
				RenderBeginTR(context, grid, r, GetRowAttributes(context, grid, r, frozenRows + grid.Columns,offsetTop, r < frozenRows && frozenEnabled));
				for (var c = 0; c < grid.Columns; c++)
				{
					var gridCell = grid.GetCellAt(r, c);
					if (gridCell is ILayoutArea cell)
					{
						var cellArea = gridCell.Content;
						maxRowHeight = Math.Max(maxRowHeight, cell.Height);
						// A cell inherits only the parent's frozen-row and frozen-column flags. It
						// is marked frozen itself when it lies in a frozen row or column.
						var subFlags = renderInfo.Flags & (RenderOptions.ParentFrozenRows | RenderOptions.ParentFrozenColumns);
						if (frozenEnabled)
						{
							if ((r < frozenRows) || (c < frozenColumns))
							{
								subFlags |= RenderOptions.IsFrozen;
							}
						}
						// A cell spanning several rows adds its width to every row it covers.
						for (var i = 0; i < gridCell.RowSpan; i++)
						{
							columnWidths[r + i] += cell.Width;
						}
						RenderCell(context, gridCell, cell, cellArea, subFlags,
							borderMatrix.Cells[r][c],
							GetCellAttributes(context, grid.Columns - c, cell.Left - offsetLeft,
								GetBordersOverflow(bordersOverflow, r, c), frozenEnabled, c < frozenColumns));
					}
				}

				FillWidth(context, layoutArea, columnWidths[r]);
				context.BodyWriter.RenderEndTag();
				// The thead opened above closes right after the last frozen row's tr.
				if (r + 1 == frozenRows && theadEnabled)
				{
					context.BodyWriter.RenderEndTag();
				}
				totalHeight += maxRowHeight;
			}

			FillHeight(context, layoutArea, totalHeight);

			RenderCloseTag(context);
		}

		protected virtual void RenderBeginTR(IPageRenderingContext context, IGrid grid, int rowIndex,
			NameValueCollection attributes = null)
		{
			context.BodyWriter.RenderBeginTag("tr");

			// Attributes are added only when some were given. GetRowAttributes returns null for
			// rows that are not sticky.
			if (attributes != null && attributes.Count > 0)
			{
				if (attributes != null && attributes.Count > 0)
				{
					foreach (var key in attributes.AllKeys)
					{
						context.BodyWriter.AddAttribute(key, attributes[key]);
					}
				}
			}
		}

		/// <summary>
		/// Returns null unless the row is a frozen header row. Otherwise it builds a sticky class
		/// plus a style with the row's height, its top relative to rowOffset, and its z-index.
		/// </summary>
		private NameValueCollection GetRowAttributes(IPageRenderingContext context, IGrid grid, int rowIndex,
			int zIndex, float rowOffset, bool frozenHeadersEnabled)
		{
			if (frozenHeadersEnabled)
			{
				return new NameValueCollection
				{
					{
						"class", context.MainContext.StyleManager.GetStyleName("position:sticky;",context.PageNumber)
					},
					{
						"style",
						$"height:{HtmlUtils.GetTranslatedLength(GetRowHeight(grid, rowIndex), context.MainContext.Units)};top:{HtmlUtils.GetTranslatedLength(GetRowOffset(grid, rowIndex) - rowOffset, context.MainContext.Units)};z-index:{zIndex};"
					}
				};
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns null when frozen headers are off. The overflow margins are negative, pulling the
		/// cell up and left by its border overflow. The left offset and z-index are added only for
		/// cells in frozen columns.
		/// </summary>
		private NameValueCollection GetCellAttributes(IPageRenderingContext context, int zIndex, float cellOffset,
			HtmlUtils.HtmlBordersOverflow? bordersOverflow, bool frozenHeadersEnabled,
			bool frozenColumnEnabled)
		{
			if (frozenHeadersEnabled)
			{
				NameValueCollection attributes = new NameValueCollection();
				if (bordersOverflow != null)
				{
					attributes.Add("frozenbordersoverflow",
						"margin-top:-" + HtmlUtils.GetTranslatedLength(bordersOverflow?.Top ?? 0,
							context.MainContext.Units) + ";margin-left:-" +
						HtmlUtils.GetTranslatedLength(bordersOverflow?.Left ?? 0, context.MainContext.Units) + ";");
				}

				if (frozenColumnEnabled)
				{
					attributes.Add("frozencellstyle",
						$"left:{HtmlUtils.GetTranslatedLength(cellOffset, context.MainContext.Units)};z-index:{zIndex};");
				}

				return attributes;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns null when there is no matrix or when row or col is outside it, so callers can
		/// pass any index.
		/// </summary>
		private HtmlUtils.HtmlBordersOverflow? GetBordersOverflow(
			HtmlUtils.HtmlBordersOverflow[][] bordersOverflowMatrix, int row, int col)
		{
			if (bordersOverflowMatrix != null && bordersOverflowMatrix.Length > row &&
			    bordersOverflowMatrix[row].Length > col)
			{
				return bordersOverflowMatrix[row][col];
			}

			return null;
		}

		/// <summary>
		/// The row's top is the largest Top among its cells that span one row and have content.
		/// Cells that span rows are skipped.
		/// </summary>
		private float GetRowOffset(IGrid grid, int rowIndex)
		{
			float height = 0;
			for (var c = 0; c < grid.Columns; c++)
			{
				var gridCell = grid.GetCellAt(rowIndex, c);
				if (gridCell != null && gridCell.RowSpan <= 1 && gridCell.Content != null)
				{
					var cell = gridCell.Content ?? gridCell as ILayoutArea;
					height = Math.Max(height, cell.Top);
				}
			}

			return height;
		}
		
		/// <summary>
		/// Takes the tallest single-row cell's content and removes its top and bottom effective
		/// border widths, in twips. A cell 500 high with borders of 20 and 20 gives 460.
		/// </summary>
		protected static float GetRowHeight(IGrid grid, int rowIndex)
		{
			float height = 0;
			for (var c = 0; c < grid.Columns; c++)
			{
				var gridCell = grid.GetCellAt(rowIndex, c);
				if (gridCell != null && gridCell.RowSpan <= 1 && gridCell.Content != null)
				{
					var cell = gridCell.Content ?? gridCell as ILayoutArea;
					var deltaHeight = (gridCell.EffectiveBorders == null)
						? 0
						: (gridCell.EffectiveBorders.TopBorderWidth + gridCell.EffectiveBorders.BottomBorderWidth)
						.ToTwips();

					height = Math.Max(height, cell.Height - deltaHeight);
				}
			}

			return height;
		}

		private static void FillWidth(IPageRenderingContext context, ILayoutArea layoutArea, float rowWidth)
		{
			// The row only counts as short when it is at least one point narrower than the area.
			// In an area 7200 wide, a row 7180 wide gets a filler cell, but a row 7190 wide does
			// not.
			bool panelsFit = rowWidth <= layoutArea.Width - TwipsPerPoint;

			if (!panelsFit)
				return;

			context.BodyWriter.Write("<td style='width:100%' />");
		}

		private static void FillHeight(IPageRenderingContext context, ILayoutArea layoutArea, float totalHeight)
		{
			// The same one-point rule is used for height, but a filler row is added instead.
			bool panelsFit = totalHeight <= layoutArea.Height - TwipsPerPoint;
			if (!panelsFit)
				return;

			context.BodyWriter.Write("<tr style='height:100%' />");
		}

		/// <summary>
		/// 20 twips make one point. This is the tolerance used by FillWidth and FillHeight.
		/// </summary>
		private const float TwipsPerPoint = 20;

		protected abstract void RenderCloseTag(IPageRenderingContext context);

		protected abstract void RenderCell(IPageRenderingContext context, IGridCell cell, ILayoutArea cellArea, 
			ILayoutArea area, RenderOptions inheritRenderFlags, HtmlUtils.HtmlBorders border, NameValueCollection attributes = null);

		protected abstract bool SupportsTOC { get; }

		protected abstract bool WithColgroup { get; }

		protected abstract bool WithThead(ILayoutArea layoutArea, RenderInfo renderInfo);

		/// <summary>
		/// Returns true as soon as any cell spans more than one column.
		/// </summary>
		private static bool HasColSpans(IGrid table)
		{
			for (var r = 0; r < table.Rows; r++)
			{
				for (var c = 0; c < table.Columns; c++)
				{
					var gridCell = table.GetCellAt(r, c);
					if (gridCell != null && gridCell.ColumnSpan > 1)
						return true;
				}
			}

			return false;
		}

		private static void WriteColTag(IPageRenderingContext context, int width)
		{
			// A width of zero is written as 100%.
			var widthValue = width == 0 ? "100%" : HtmlUtils.GetTranslatedLength(width, context.MainContext.Units);

			context.BodyWriter.RenderBeginTag("col");
			context.BodyWriter.AddStyleAttribute("width", widthValue);
			context.BodyWriter.RenderEndTag();
		}

		private void RenderColumns(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
		{
			// A colgroup is written only for an area that gives column widths, and only when the
			// subclass asks for one, or the grid has several columns with a column span, or at
			// least one column is frozen.
			if (!(
				layoutArea is IGridColumns gridColumns &&
				layoutArea is IGrid grid &&
				(WithColgroup || grid.Columns > 1 && HasColSpans(grid) ||
				HtmlUtils.GetFrozenColumns(layoutArea, renderInfo.Flags) >= 1)))
				return;

			context.BodyWriter.RenderBeginTag("colgroup");
			foreach (var width in gridColumns.ColumnWidths)
			{
				WriteColTag(context, width);
			}
			context.BodyWriter.RenderEndTag();
		}

		protected abstract void RenderOpenTag(IPageRenderingContext context, ILayoutArea layoutArea,
			RenderInfo renderInfo);

		protected abstract ReportItemRendererBase NoRowsRenderer { get; }
	}
}
