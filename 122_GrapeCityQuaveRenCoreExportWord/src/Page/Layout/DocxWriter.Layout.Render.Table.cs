/*
 * Converts a laid-out table into Word table markup: Render builds the table properties and column
 * grid, then renders each row through RenderRow, which renders each cell's content through the
 * RenderContent delegate and its properties through BuildCellProperties. Before any row is
 * rendered, CollapseBordersIfContainer clears the cell borders along each edge where the table has
 * its own border, so BuildCellProperties reads the cleared styles. Cell properties are cached as
 * XML strings in the page context, keyed by every value that shapes them. Page breaks are carried
 * as PageBreakBefore on the first paragraph of a row's cells or as separate paragraphs around the
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using ParagraphProperties = DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties;
	internal static class TableItemRenderer
	{
		/// <summary>
		/// Width in inches above which Render drops trailing columns.
		/// </summary>
		private const int TableMaxWidthInches = 22;

		/// <summary>
		/// An assignable delegate that renders each first cell's item; it defaults to
		/// ItemRenderer.Render.
		/// </summary>
		public static Func<LayoutItem2, PageContext, IList<OpenXmlElement>> RenderContent = ItemRenderer.Render;

		/// <summary>
		/// Used in place of a null cell style when reading vertical alignment and borders.
		/// </summary>
		private static readonly CellStyle EmptyStyle = new CellStyle(null);

		public static List<OpenXmlElement> Render(LayoutItem2 layoutItem, PageContext context)
		{
			var layoutTable = (LayoutTable)layoutItem;

			var tableMaxWidth = layoutTable.ColumnsWidth;
			var columnCount = layoutTable.ColumnCount;

			// Trailing columns are dropped until the rest fit. With columns of 10, 8 and 6 inches
			// (24 total), columnCount goes from 3 to 2 and the width to 18, so the loop ends.
			// RenderRow receives the reduced count, so the dropped columns' cells are not
			// rendered.
			while (tableMaxWidth.ToInches() > TableMaxWidthInches) //As per MS, the max size of a table is 22 inches.
			{
				columnCount--;
				tableMaxWidth -= layoutTable.ColumnWidths[columnCount];
			}

			TableGrid grid;
			// A single column that inherits the report item size takes the table's Width rather
			// than its column width, though TableWidth still uses the summed column widths.
			if (layoutTable.ColumnCount == 1 && layoutTable.InheritReportItemSize)
				grid = new TableGrid(new GridColumn { Width = layoutTable.Width.ToDocxTwips() });
			else
				grid = new TableGrid(layoutTable.ColumnWidths.Take(columnCount).Select(i =>
							new GridColumn { Width = i.ToDocxTwips() }));

			var tableProperties = new TableProperties
			{
				TableLayout = new TableLayout { Type = TableLayoutValues.Fixed },
				TableIndentation = TableIndent(layoutTable.Left),
				TableWidth = MaxTableWidth(tableMaxWidth),
				TableCellMarginDefault = DefaultCellMargin(),
				TableLook = DefaultTableLook(),
				TableBorders = layoutTable.Style.HasBorders() ?
						new TableBorders(layoutTable.Style.GetBorders())
						: null,
				Shading = layoutTable.Style.HasBackground() ?
						CellShading(layoutTable.Style.BackgroundColor)
						: null
			};

			var table = new Table(tableProperties, grid);

			// This must run before the rows are rendered, because BuildCellProperties reads the
			// cell borders it clears.
			CollapseBordersIfContainer(layoutTable);

			// A page break after one row becomes a page break before the next row. After the last
			// row it is kept and emitted as a paragraph after the table.
			bool rowWithPageBreakAfterRendered = false;

			foreach (var layoutRow in layoutTable.Rows)
			{
				context.Cancel.ThrowIfCancellationRequested();

				var row = RenderRow(context, layoutRow,
					layoutTable,
					layoutRow.PageBreakBefore || rowWithPageBreakAfterRendered,
					columnCount);
				rowWithPageBreakAfterRendered = layoutRow.PageBreakAfter;

				table.AppendChild(row);
			}

			var result = new List<OpenXmlElement>();

			if (layoutTable.PageBreakBefore)
				result.Add(ParagraphFactory.PageBreakParagraph());

			result.Add(table);

			// Insert empty paragraph, since not all viewers
			// will render tables without paragraphs after them
			result.Add(ParagraphFactory.EmptyParagraph("1"));

			if (!string.IsNullOrEmpty(layoutTable.Bookmark))
				BookmarkWriter.InsertBookmarkIntoList(layoutTable.Bookmark, result);

			// HasTocChild can be set by RenderRow while the rows above render, and it stays set on
			// the shared context.
			if (!context.HasTocChild)
				UnderlineFactory.ApplyBookmarkLink(result, context);

			if (rowWithPageBreakAfterRendered || layoutTable.PageBreakAfter)
				result.Add(ParagraphFactory.PageBreakParagraph());

			return result;
		}

		private static DocumentFormat.OpenXml.Wordprocessing.TableCellMarginDefault DefaultCellMargin()
		{
			return new TableCellMarginDefault(
				new TableCellLeftMargin
				{
					Width = 0,
					Type = TableWidthValues.Dxa
				},
				new TableCellRightMargin
				{
					Width = 0,
					Type = TableWidthValues.Dxa
				});
		}

		/// <summary>
		/// Clears the first row's top borders, the last row's bottom borders, each row's first-cell
		/// left border and each row's last-cell right border, each only when the table style has
		/// that border. Cells with a null style are skipped.
		/// </summary>
		private static void CollapseBordersIfContainer(LayoutTable layoutTable)
		{
			// As only one outside border is needed for a table container,
			// all inside borders are removed for the sake of better performance

			if (layoutTable.Style == null)
				return;

			if (layoutTable.Style.HasTopBorder())
			{
				var firstRow = layoutTable.Rows.FirstOrDefault();
				if (firstRow != null)
				{
					firstRow.Cells
						.Where(i => i.Style != null)
						.ForEach(i => i.Style.TopBorder = new BorderDescriptor());
				}
			}

			if (layoutTable.Style.HasBottomBorder())
			{
				var lastRow = layoutTable.Rows.LastOrDefault();
				if (lastRow != null)
				{
					lastRow.Cells
						.Where(i => i.Style != null)
						.ForEach(i => i.Style.BottomBorder = new BorderDescriptor());
				}
			}

			if (layoutTable.Style.HasLeftBorder())
			{
				layoutTable.Rows.ForEach(i =>
				{
					var firstCell = i.Cells.FirstOrDefault();
					if (firstCell != null)
					{
						if (firstCell.Style != null)
							firstCell.Style.LeftBorder = new BorderDescriptor();
					}
				});
			}

			if (layoutTable.Style.HasRightBorder())
			{
				layoutTable.Rows.ForEach(i =>
				{
					var lastCell = i.Cells.LastOrDefault();
					if (lastCell != null)
					{
						if (lastCell.Style != null)
							lastCell.Style.RightBorder = new BorderDescriptor();
					}
				});
			}
		}

		private static TableRow RenderRow(PageContext context, TableRow2 layoutRow,
			LayoutTable layoutTable,
			bool pageBreakBefore,
			int columnCount)
		{
			var tableRow = new TableRow();

			if (layoutRow.IsHeader)
				tableRow.AppendChild(new TableHeader());

			// Columns covered by a span are skipped, so only the spanning cell is rendered for
			// them.
			for (var i = 0; i < columnCount; ++i)
			{
				var layoutCell = layoutRow.Cells[i];

				if (layoutCell.ColumnSpan > 1)
				{
					// Clamp to column count
					int clampedSpan = Math.Min(layoutCell.ColumnSpan, columnCount - i);

					// Control overshooting columns
					if (layoutCell.ColumnSpan != clampedSpan)
						layoutCell.ColumnSpan = clampedSpan;

					i += clampedSpan - 1;
				}

				var tableCell = new TableCell
				{
					TableCellProperties = BuildCellProperties(layoutCell, context),
				};

				// Only the first cell of a vertically merged group receives content; continuation
				// cells get just the trailing empty paragraph.
				if (layoutCell.IsFirstCell)
				{
					if (layoutCell.Item != null)
					{
						if (layoutCell.Item is ItemWrapper itemContainer
							&& itemContainer.ReportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITocList)
						{
							context.HasTocChild = true;
						}

						var contentItems = RenderContent(layoutCell.Item, context);
						tableCell.Append(contentItems);
					}
				}

				// Each cell must end with a paragraph, so one is added when the content is empty
				// or ends with another element such as a nested table.
				if (!(tableCell.ChildElements.LastOrDefault() is Paragraph))
					tableCell.AppendChild(ParagraphFactory.EmptyParagraph("1"));

				// Bottom padding is represented by an extra empty paragraph sized from
				// PaddingBottom.
				if (layoutCell.Style != null && layoutCell.Style.PaddingBottom.ToTwips() > 0)
					tableCell.AppendChild(ParagraphFactory.EmptyParagraph(layoutCell.Style.PaddingBottom.ToDocxTwips()));

				if (pageBreakBefore)
				// Style does not work w/in tablerows,
				// so this is the way to do it.
				{
					// The cell properties come first in the cell, so the first paragraph follows them.
					var firstParag = tableCell.ChildElements.Skip(1).First()
						as Paragraph ?? tableCell.InsertAt(new Paragraph(), 1);
					// the reason i use .First, instead of LastOrDefault,
					// is because the last element is always an empty paragraph
					// created at the end of every content cell
					if (firstParag.ParagraphProperties != null)
						firstParag.ParagraphProperties
							.PageBreakBefore = new PageBreakBefore();
					else
						// Add paragraph properties placeholder with page break
						firstParag.ParagraphProperties = new ParagraphProperties(new PageBreakBefore());
				}

				tableRow.AppendChild(tableCell);
			}

			var tableRowProps = new TableRowProperties();

			// A nonzero row height is applied under fixed page layout or when the table does not
			// ignore height. A zero height falls back to the table height only for a single-row
			// table that inherits the item size.
			if (!layoutRow.Height.IsZeroOrEmpty())
			{
				if ((context != null && context.WordSettings.FixedPageLayout)
					// Other filter for InheritReportItemSize
					|| !layoutTable.IgnoreHeight)
				{
					tableRowProps.AppendChild(GetTableRowHeight(layoutRow.Height));
				}
			}
			else if (layoutTable.InheritReportItemSize
				&& layoutTable.RowCount == 1)
			{
				tableRowProps.AppendChild(
					GetTableRowHeight(layoutTable.Height));
			}

			tableRow.TableRowProperties = tableRowProps;

			return tableRow;
		}

		internal static TableCellProperties BuildCellProperties(TableCell2 cell, PageContext context)
		{
			// The cell's own background wins; otherwise the parent table's background is used, and
			// with neither there is no shading.
			var backgroundColor = cell.Style.HasBackground() ? cell.Style.BackgroundColor : null;
			if (backgroundColor == null)
			{
				// if no color again specified, take from parent
				var parentTable = (LayoutTable)cell.Parent;
				if (parentTable.Style.HasBackground())
					backgroundColor = parentTable.Style.BackgroundColor;
			}

			var backgroundColorInfo = cell.Style ?? EmptyStyle;
			// Null when the cell does not grow vertically; true yields Restart and false yields
			// Continue in the VerticalMerge below.
			bool? cellMerge = cell.IsGrowsVertically ? cell.IsFirstCell : (bool?)null;
			PageContext.CellProperties dictionaryKey = new PageContext.CellProperties(
				backgroundColor,
				cellMerge,
				cell.ColumnSpan,
				cell.Width,
				backgroundColorInfo.VerticalAlign,
				backgroundColorInfo.TopBorder,
				backgroundColorInfo.BottomBorder,
				backgroundColorInfo.LeftBorder,
				backgroundColorInfo.RightBorder);

			string cachedProps;
			// On a cache hit, the stored XML is returned wrapped in CachedCellProperties instead
			// of building new elements. With a null context, nothing is cached.
			if (context != null && context.PropertiesDictionary.TryGetValue(dictionaryKey, out cachedProps))
				return new CachedCellProperties { Data = cachedProps };

			var newProps = new TableCellProperties
			{
				TableCellVerticalAlignment = new TableCellVerticalAlignment { Val = backgroundColorInfo.VerticalAlign.GetVerticalAlignment() },
				Shading = backgroundColor == null ? null :
					new Shading { Fill = backgroundColor.HexColor() },
				TableCellBorders = backgroundColorInfo.HasBorders() ? new TableCellBorders(GetDocxBorders(backgroundColorInfo)) : null,
				VerticalMerge = cellMerge.HasValue ?
					new VerticalMerge { Val = cellMerge.Value ? MergedCellValues.Restart : MergedCellValues.Continue }
					: null,
				GridSpan = cell.ColumnSpan > 1 ?
					new GridSpan { Val = cell.ColumnSpan } :
					null
			};

			// A zero width leaves TableCellWidth unset.
			if (cell.Width != (Length)"0")
				newProps.TableCellWidth = new TableCellWidth
				{
					Width = cell.Width.ToDocxTwips(),
					Type = TableWidthUnitValues.Dxa
				};

			if (context != null)
				context.PropertiesDictionary[dictionaryKey] = newProps.OuterXml.Replace("xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"", string.Empty);

			return newProps;
		}

		private static TableWidth MaxTableWidth(Length i)
		{
			return new TableWidth
			{
				Width = i.ToDocxTwips(),
				Type = TableWidthUnitValues.Dxa
			};
		}

		private static TableIndentation TableIndent(Length i)
		{
			// Unlike the other widths, the indent is converted with ToTwips and truncated to int.
			return new TableIndentation()
			{
				Width = (int)i.ToTwips(),
				Type = TableWidthUnitValues.Dxa
			};
		}

		private static TableLook DefaultTableLook()
		{
			return new TableLook
			{
				Val = "04A0",
				FirstRow = true,
				LastRow = false,
				FirstColumn = true,
				LastColumn = false,
				NoHorizontalBand = false,
				NoVerticalBand = true
			};
		}

		private static TableRowHeight GetTableRowHeight(Length height)
		{
			// AtLeast lets a row grow beyond the given height when its content needs more room.
			return new TableRowHeight
			{
				HeightType = HeightRuleValues.AtLeast,
				Val = (uint)height.ToTwips()
			};
		}

		private static Shading CellShading(string i)
		{
			// A null or empty color yields null, which leaves the table without a Shading element.
			if (!string.IsNullOrEmpty(i))
				return new Shading
				{
					Val = ShadingPatternValues.Clear,
					Color = "auto",
					Fill = i.HexColor()
				};

			return null;
		}

		// Definition from Table 17-71
		// Part 1 Section 17.4.66: PAGE 1797, OOXML Part 1 v4
		// http://www.ecma-international.org/publications/standards/Ecma-376.htm
		// Values Are: 1/8th of a point

		public static IEnumerable<OpenXmlElement> GetDocxBorders(CellStyle cellStyle)
		{
			if (cellStyle.TopBorder.HasBorder())
				yield return StyleConverter.InitBorder<TopBorder>(cellStyle.TopBorder.BorderStyle, cellStyle.TopBorder.BorderColor, cellStyle.TopBorder.Width * 8 / 20);
			if (cellStyle.BottomBorder.HasBorder())
				yield return StyleConverter.InitBorder<BottomBorder>(cellStyle.BottomBorder.BorderStyle, cellStyle.BottomBorder.BorderColor, cellStyle.BottomBorder.Width * 8 / 20);
			if (cellStyle.LeftBorder.HasBorder())
				yield return StyleConverter.InitBorder<LeftBorder>(cellStyle.LeftBorder.BorderStyle, cellStyle.LeftBorder.BorderColor, cellStyle.LeftBorder.Width * 8 / 20);
			if (cellStyle.RightBorder.HasBorder())
				yield return StyleConverter.InitBorder<RightBorder>(cellStyle.RightBorder.BorderStyle, cellStyle.RightBorder.BorderColor, cellStyle.RightBorder.Width * 8 / 20);
		}
	}
}
