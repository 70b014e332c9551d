/*
 * Renders a container report item for HTML email as a nested table instead of positioned elements.
 * The rounded edges of each visible child become grid lines, which form a grid of one-cell
 * regions. Each child's region is merged into that grid, and the cells it covers are marked as
 * spanned. Rendering then writes the wrapping td and table, a colgroup with one col per column,
 * and one tr per row. Each child is drawn by its own renderer with row and column spans, and each
 * uncovered cell gets a blank td. The static attribute helpers and PrepareRenderInfo are also used
 * by the table email renderer to open its wrapper the same way.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.EmailRenderers
{
	internal class ReportItemContainerEmailRenderer : ReportItemRendererBase
	{
		/// <summary>
		/// A font size and line height of 1pt keep the &amp;nbsp; in blank cells from pushing a row
		/// above the height set on its tr.
		/// </summary>
		private const string DefaultLineHeight = "line-height:1pt;font-size:1pt;";

		/// <summary>
		/// Builds left- and top-aligned cell attributes. With addSpan, the style also collapses
		/// borders and fixes the layout, and rowspan or colspan is added only when above 1, so a
		/// 1x1 cell carries neither. Without addSpan, only margin and padding are cleared.
		/// </summary>
		internal static NameValueCollection GetTableCellAttributes(RenderInfo renderInfo, bool addSpan)
		{
			NameValueCollection collection = new NameValueCollection
			{
				{"align", "left"},
				{"valign", "top"}
			};

			if (addSpan)
			{
				collection.Add("style", "margin:0;padding:0;border-collapse:collapse;table-layout:fixed;");
				if (renderInfo.RowSpan > 1)
				{
					collection.Add("rowspan", renderInfo.RowSpan.ToString());
				}

				if (renderInfo.ColSpan > 1)
				{
					collection.Add("colspan", renderInfo.ColSpan.ToString());
				}
			}
			else
			{
				collection.Add("style", "margin:0;padding:0;");
			}
			return collection;
		}

		/// <summary>
		/// Cell padding and spacing are always zeroed. addWidth adds the collapsed fixed-layout
		/// style and a 100% width, for a table that must fill the td it sits in.
		/// </summary>
		internal static NameValueCollection GetTableAttributes(bool addWidth)
		{
			NameValueCollection collection = new NameValueCollection
			{
				{"cellpadding", "0"},
				{"cellspacing", "0"},
			};

			if (addWidth)
			{
				collection.Add("style", "margin:0;padding:0;border-collapse:collapse;table-layout:fixed;");
				collection.Add("width", "100%");
			}
			return collection;
		}

		internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
		{
			// collect coordinates for addressing the cells
			IList<float> verticalCoordinates;
			IList<float> horizontalCoordinates;
			GetCoordinatesInternal(layoutArea, out verticalCoordinates, out horizontalCoordinates);
			// One ItemRegion is made per grid cell. Each visible child then replaces the top-left
			// cell of its area and flags the rest as spanned. The grid must exist first because
			// merging looks cells up by column within it.
			List<List<ItemRegion>> regions = CreateRegionsGrid(verticalCoordinates, horizontalCoordinates);
			MergeItemRegions(GetItemRegions(layoutArea, verticalCoordinates, horizontalCoordinates), regions);

			// create cell for container
			if ((renderInfo.Flags & RenderOptions.InTable) == 0)
			{
				// Outside a table, the container fills its parent's cell, so the td gets the span.
				// The table is then opened through WriteOpeningTag with the info from
				// PrepareRenderInfo, so spans are reset to 1 and positioning is suppressed there.
				context.BodyWriter.WriteCustomTag("td", GetTableCellAttributes(renderInfo, true));
				renderInfo = PrepareRenderInfo(renderInfo);
				WriteOpeningTag(context, layoutArea, renderInfo, "table", GetTableAttributes(false));
			}
			else
			{
				// Inside a table cell, the td itself is opened through WriteOpeningTag with
				// positioning turned off. A plain full-width table follows so the grid fills that
				// cell.
				renderInfo = renderInfo.AddFlags(RenderOptions.NoPositioning | RenderOptions.NotShifted);
				WriteOpeningTag(context, layoutArea, renderInfo, "td", GetTableCellAttributes(renderInfo, false));
				context.BodyWriter.WriteCustomTag("table", GetTableAttributes(true));
			}

			// render col defenitions
			RenderColumnWidths(context, horizontalCoordinates);

			// render content
			RenderTableContent(context, regions, verticalCoordinates, horizontalCoordinates);

			// These two end tags close the inner table and the td opened in either branch above.
			context.BodyWriter.RenderEndTag();
			context.BodyWriter.RenderEndTag();
		}

		/// <summary>
		/// Adds DefaultRenderOptions and resets both spans to 1, because the span already sits on
		/// the enclosing td, not on the element opened with this info.
		/// </summary>
		internal static RenderInfo PrepareRenderInfo(RenderInfo renderInfo)
		{
			renderInfo = renderInfo.AddFlags(DefaultRenderOptions);
			renderInfo.RowSpan = 1;
			renderInfo.ColSpan = 1;
			return renderInfo;
		}

		private static void MergeItemRegions(IEnumerable<ItemRegion> regions, IList<List<ItemRegion>> rows)
		{
			foreach (ItemRegion itemRegion in regions)
			{
				MergeItemRegions(itemRegion, rows);
			}
		}

		/// <summary>
		/// Finds the cell in the item's first row whose first column matches the item's, and the
		/// cell whose last column matches, so cols counts the cells the item covers. Every cell in
		/// that rectangle is flagged IsSpanned, then the top-left cell is replaced by the item
		/// itself. Items starting below the last row are dropped. Example: an item in rows 0..1 and
		/// columns 1..2 flags six cells and is stored at [0][1].
		/// </summary>
		private static void MergeItemRegions(ItemRegion itemRegion, IList<List<ItemRegion>> rows)
		{
			Region region = itemRegion.Region;
			if (region.FirstRow >= rows.Count)
			{
				return;
			}

			int id = rows[region.FirstRow].FindIndex(ir => ir.Region.FirstColumn == region.FirstColumn);
			int cols = rows[region.FirstRow].FindIndex(ir => ir.Region.LastColumn == region.LastColumn)
			           - id + 1;
			for (int i = region.FirstRow; i < region.LastRow + 1; ++i)
			{
				List<ItemRegion> regionList = rows[i];
				for (int j = id; j < id + cols; ++j)
				{
					ItemRegion r = regionList[j];
					Region r2 = r.Region;
					r2.IsSpanned = true;
					r.Region = r2;
					regionList[j] = r;
				}
			}
			rows[region.FirstRow][id] = itemRegion;
		}

		/// <summary>
		/// Zero-size and hidden children are skipped, so they get no cell of their own. Vertical
		/// positions are measured from the container's top.
		/// </summary>
		protected virtual ICollection<ItemRegion> GetItemRegions(ILayoutArea layoutArea, IList<float> verticalCoordinates, IList<float> horizontalCoordinates)
		{
			List<ItemRegion> list = new List<ItemRegion>();
			if (layoutArea.Children != null)
			{
				foreach(ILayoutArea childArea in layoutArea.Children.Where(x => !HtmlUtils.IsZeroSize(x)))
				{
					if (!HtmlUtils.IsHidden(childArea))
					{
						ItemRegion region = GetItemRegion(layoutArea.Top, childArea, verticalCoordinates, horizontalCoordinates);
						list.Add(region);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Converts the child's edges to offsets inside its parent: horizontally from the parent's
		/// left, vertically from verticalOffset. It then maps those offsets to grid indices.
		/// </summary>
		protected ItemRegion GetItemRegion(float verticalOffset, ILayoutArea area, IList<float> vertical, IList<float> horizontal)
		{
			float left = area.Parent.Left;
			return new ItemRegion(FindItemRegion(
				area.Left - left, 
				area.Top - verticalOffset, 
				area.Left + area.Width - left, 
				area.Top + area.Height - verticalOffset,
				horizontal, vertical), area);
		}

		/// <summary>
		/// Edges are rounded the same way as the grid lines, so IndexOf can match them exactly. The
		/// right and bottom lines close the item, so one is subtracted. With horizontal lines
		/// {0,10,50,100}, an item from 10 to 50 gets columns 1..1.
		/// </summary>
		private static Region FindItemRegion(float left, float top, float right, float bottom, IList<float> horizontalCoordinates, IList<float> verticalCoordinates)
		{
			int firstColumn = horizontalCoordinates.IndexOf(RoundPoints(left));
			int lastColumn = horizontalCoordinates.IndexOf(RoundPoints(right)) - 1;
			int firstRow = verticalCoordinates.IndexOf(RoundPoints(top));
			int lastRow = verticalCoordinates.IndexOf(RoundPoints(bottom)) - 1;
			return new Region(firstColumn, firstRow, lastColumn, lastRow);
		}

		/// <summary>
		/// Writes one tr per grid row. currentColumn is read only in the first row, where it gives
		/// the column index used for the widths of blank cells.
		/// </summary>
		private void RenderTableContent(IPageRenderingContext context, IEnumerable<List<ItemRegion>> rows, IList<float> verticalCoordinates, IList<float> horizontalCoordinates)
		{
			int currentRow = 0;
			int currentColumn = 1;
			foreach (List<ItemRegion> itemList in rows)
			{
				// Row r lies between lines r and r+1. For example, vertical lines {0,20,50} give
				// rows of 20 and 30.
				float height = verticalCoordinates[currentRow + 1] - verticalCoordinates[currentRow];
				currentRow++;
				context.BodyWriter.WriteCustomTag("tr", "style",
				                                  string.Format(CultureInfo.InvariantCulture, "height:{0};",
				                                                HtmlUtils.GetTranslatedLength(height,
				                                                                              context.MainContext.Units)));

				foreach (ItemRegion itemRegion in itemList)
				{
					if (itemRegion.LayoutArea == null)
					{
						// Spanned cells emit nothing, since the td of the item covering them
						// already reaches over them through rowspan and colspan.
						if (!itemRegion.Region.IsSpanned)
						{
							string style = DefaultLineHeight;
							// Only blank cells in the first row carry an explicit width, taken
							// from the same rounded gap as the matching col.
							if (currentRow == 1)
							{
								float width = RoundPoints(horizontalCoordinates[currentColumn] - horizontalCoordinates[currentColumn - 1]);
								style += string.Format(CultureInfo.InvariantCulture, "width:{0}", HtmlUtils.GetTranslatedLength(width, context.MainContext.Units));
							}
							RenderBlankTd(context, style, true);
						}
					}
					else
					{
						ReportItemRendererBase renderer = context.MainContext.GetRenderer(itemRegion.LayoutArea);
						if (renderer != null)
						{
							// Spans come from the merged region: rows 0..1 and columns 1..1 give
							// RowSpan 2 and ColSpan 1. The child gets NoPositioning without
							// InTable, so a nested container takes the branch that writes its own
							// spanning td.
							RenderInfo innerRender = new RenderInfo(RenderOptions.NoPositioning);
							innerRender.RowSpan = innerRender.RowSpan = itemRegion.Region.LastRow - itemRegion.Region.FirstRow + 1;
							innerRender.ColSpan = itemRegion.Region.LastColumn - itemRegion.Region.FirstColumn + 1;
							renderer.Render(context, itemRegion.LayoutArea, innerRender);
						}
					}
					currentColumn++;
				}
				context.BodyWriter.RenderEndTag();
			}
		}

		private static void RenderBlankTd(IPageRenderingContext context, string styleString,  bool addNbsp)
		{
			// output non-breaking space to create cell visibility in all clients
			context.BodyWriter.RenderBeginTag("td");
			context.BodyWriter.AddAttribute("style", styleString);
			if (addNbsp)
			{
				context.BodyWriter.Write("&nbsp;");
			}
			context.BodyWriter.RenderEndTag();
		}


		/// <summary>
		/// Emits one col per adjacent pair of horizontal lines, so {0,10,50,100} yields widths 10,
		/// 40 and 50. Each col is closed straight away.
		/// </summary>
		private void RenderColumnWidths(IPageRenderingContext context, IList<float> horizontalCoordinates)
		{
			context.BodyWriter.RenderBeginTag("colgroup");
			for (int i = 1; i < horizontalCoordinates.Count; ++i)
			{
				float width = RoundPoints(horizontalCoordinates[i] - horizontalCoordinates[i - 1]);

				NameValueCollection attributes = new NameValueCollection();
				attributes.Add("width", HtmlUtils.GetTranslatedLength(width, context.MainContext.Units));
				attributes.Add("align", "left");
				attributes.Add("valign", "top");

				context.BodyWriter.WriteCustomTag("col", attributes);
				context.BodyWriter.RenderEndTag();
			}
			context.BodyWriter.RenderEndTag();
		}

		/// <summary>
		/// Seeds both axes with 0 and the container's rounded size, so the grid always reaches the
		/// container's edges, then adds the children's edges. SortedList keys keep the lines
		/// ascending and distinct. Keys is an IList, which the IndexOf lookups rely on.
		/// </summary>
		private void GetCoordinatesInternal(
			ILayoutArea layoutArea,
			out IList<float> verticalCoordinates,
			out IList<float> horizontalCoordinates)
		{
			SortedList<float, object> verticalCoordinatesList = new SortedList<float, object>();
			SortedList<float, object> horizontalCoordinatesList = new SortedList<float, object>();
			InsertCoordinates(new float[] { 0, RoundPoints(layoutArea.Height) }, verticalCoordinatesList);
			InsertCoordinates(new float[] { 0, RoundPoints(layoutArea.Width) }, horizontalCoordinatesList);

			ICollection<float> verticalCoordinatesTemp;
			ICollection<float> horizontalCoordinatesTemp;
			GetCoordinates(layoutArea.Top, layoutArea, out verticalCoordinatesTemp, out horizontalCoordinatesTemp);
			InsertCoordinates(verticalCoordinatesTemp, verticalCoordinatesList);
			InsertCoordinates(horizontalCoordinatesTemp, horizontalCoordinatesList);
			verticalCoordinates = verticalCoordinatesList.Keys;
			horizontalCoordinates = horizontalCoordinatesList.Keys;
		}

		/// <summary>
		/// Collects the rounded top, bottom, left and right edges of each visible child, relative
		/// to the area's left and to verticalOffset. Zero-size children are not skipped here, so
		/// their edges still become grid lines. The ContainsKey checks are needed because
		/// SortedList.Add throws on a duplicate key.
		/// </summary>
		protected virtual void GetCoordinates(float verticalOffset, ILayoutArea area, out ICollection<float> verticalCoordinates, out ICollection<float> horizontalsCoordinates)
		{
			SortedList<float, object> verticalCoordinatesList = new SortedList<float, object>();
			SortedList<float, object> horizontalCoordinatesList = new SortedList<float, object>();
			if (area.Children != null)
			{
				foreach (ILayoutArea childArea in area.Children)
				{
					if (!HtmlUtils.IsHidden(childArea))
					{
						float x = childArea.Left - area.Left;
						float y = childArea.Top - verticalOffset;
						float roundedY = RoundPoints(y);
						if (!verticalCoordinatesList.ContainsKey(roundedY))
						{
							verticalCoordinatesList.Add(roundedY, null);
						}
						float roundedY2 = RoundPoints(y + childArea.Height);
						if (!verticalCoordinatesList.ContainsKey(roundedY2))
						{
							verticalCoordinatesList.Add(roundedY2, null);
						}
						float roundedX = RoundPoints(x);
						if (!horizontalCoordinatesList.ContainsKey(roundedX))
						{
							horizontalCoordinatesList.Add(roundedX, null);
						}
						float roundedX2 = RoundPoints(x + childArea.Width);
						if (!horizontalCoordinatesList.ContainsKey(roundedX2))
						{
							horizontalCoordinatesList.Add(roundedX2, null);
						}
					}
				}
			}
			verticalCoordinates = verticalCoordinatesList.Keys;
			horizontalsCoordinates = horizontalCoordinatesList.Keys;
		}

		/// <summary>
		/// The flag combination that PrepareRenderInfo adds to the info used for the wrapper table.
		/// </summary>
		private static RenderOptions DefaultRenderOptions
		{
			get
			{
				return RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted;
			}
		}

		/// <summary>
		/// Rounds again before inserting and skips keys already present, so callers may pass
		/// unrounded or repeated values.
		/// </summary>
		protected static void InsertCoordinates(IEnumerable<float> coordinates, IDictionary<float, object> coordinatesCollection)
		{
			foreach (float x in coordinates)
			{
				float roundedX = RoundPoints(x);
				if (!coordinatesCollection.ContainsKey(roundedX))
				{
					coordinatesCollection.Add(roundedX, null);
				}
			}
		}

		/// <summary>
		/// Builds a grid of (vertical count - 1) rows by (horizontal count - 1) columns of
		/// single-cell regions, where row r, column c holds Region(c, r, c, r). Fewer than two
		/// lines on an axis gives no rows or columns.
		/// </summary>
		private static List<List<ItemRegion>> CreateRegionsGrid(ICollection<float> verticalCoordinates, ICollection<float> horizontalCoordinates)
		{
			List<List<ItemRegion>> listRows = new List<List<ItemRegion>>();
			for(int r = 0; r < verticalCoordinates.Count - 1; ++r)
			{
				List<ItemRegion> listCols = new List<ItemRegion>();
				for(int c = 0; c < horizontalCoordinates.Count - 1; ++c)
				{
					listCols.Add(new ItemRegion(new Region(c, r, c, r)));
				}
				listRows.Add(listCols);
			}
			return listRows;
		}

		/// <summary>
		/// Rounds to a whole unit with midpoints away from zero: 12.5 becomes 13 and -12.5 becomes
		/// -13. Nearly equal edges therefore fall onto one grid line.
		/// </summary>
		private static float RoundPoints(float points)
		{
			return (float)Math.Round(points, 0, MidpointRounding.AwayFromZero);
		}
	}
}
