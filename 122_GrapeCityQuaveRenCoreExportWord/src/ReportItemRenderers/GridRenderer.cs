/*
 * Converts a Grid layout item into a WordprocessingML table and its surrounding paragraphs. Render
 * trims columns until the table fits within 22 inches, builds the column grid and table
 * properties, and calls PatchBorders, which edits the grid's cell styles in place. It then renders
 * each row through RenderRow. Cell properties come from CachedCellProperties, which stores each
 * distinct property set as XML in the context's PropertiesDictionary and reuses it for later cells
 * with the same key. Cell content is produced through the replaceable RenderContent delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	internal static class GridRenderer
	{
		/// <summary>
		/// Upper bound on the rendered table width; columns past this width are dropped from the
		/// right.
		/// </summary>
		private const int TableMaxWidthInches = 22;

		/// <summary>
		/// Renders Grid layout item into TableElement.
		/// </summary>
		public static List<OpenXmlElement> Render(ILayoutItem layoutItem, DocxContext context)
		{
			var grid = (Grid)layoutItem;

			var tableWidth = grid.ColumnsWidth;
			var renderColumnsCount = grid.ColumnCount;
			//Calc a table with rendering width, no more than 22 inches
			while (tableWidth.ToInches() > TableMaxWidthInches)
			{
				renderColumnsCount--;
				tableWidth -= grid.ColumnWidths[renderColumnsCount];
			}

			//Calc Grid
			TableGrid tableGrid;
			// A single column that inherits the report item size takes the grid's own Width
			// instead of its column width.
			if (grid.ColumnCount == 1 && grid.InheritReportItemSize)
			{
				tableGrid = new TableGrid(
					new GridColumn()
						{
							Width = ((Length) grid.Width).ToDocxTwips(),
						});

			}
			else
			{
				// Only the first renderColumnsCount columns are emitted, which matches the width
				// computed above.
				tableGrid = new TableGrid(grid.ColumnWidths.Take(renderColumnsCount).Select(
					w => (OpenXmlElement)new GridColumn()
					{
						Width = w.ToDocxTwips(),
					}));
			}

			//Table
			var tableProperties = new TableProperties
			{
				TableLayout = new TableLayout() { Type = TableLayoutValues.Fixed },
				TableIndentation = TableIndent(grid.Left),
				TableWidth = TableWidth(tableWidth),
				TableCellMarginDefault = TableCellMarginDefault(),
				TableLook = TableLook(),
				TableBorders = grid.Style.HasBorders()
					? new TableBorders(DocxTypes.GetBorders(grid.Style))
					: null,
				Shading = grid.Style.HasBackground()
					? Shading(grid.Style.BackgroundColor)
					: null
			};
			Table table = new Table(tableProperties, tableGrid);

			// Must run before the rows are rendered, because CachedCellProperties reads the cell
			// border styles that this call clears.
			PatchBorders(grid);

			// Holds the previous row's PageBreakAfter so the break lands on the next row. After
			// the loop it holds the last row's flag, which adds a trailing break below.
			bool pageBreakBefore = false;
			foreach (var row in grid.Rows)
			{
				context.Cancel.ThrowIfCancellationRequested();
				TableRow tableRow = RenderRow(context, row, grid, row.PageBreakBefore || pageBreakBefore, renderColumnsCount);
				pageBreakBefore = row.PageBreakAfter;
				table.AppendChild(tableRow);
			}

			List<OpenXmlElement> result = new List<OpenXmlElement>();
			if (grid.PageBreakBefore)
				result.Add(OXml.PageBreakParagraph());
			result.Add(table);
			result.Add(OXml.EmptyParagraph("1"));
			if (!string.IsNullOrEmpty(grid.Bookmark))
			{
				ReportItemBookmarkHelper.AppendBookmarks(grid.Bookmark, result);
			}

			if (pageBreakBefore || grid.PageBreakAfter)
				result.Add(OXml.PageBreakParagraph());

			return result;
		}

		private static TableCellMarginDefault TableCellMarginDefault()
		{
			return new TableCellMarginDefault(
					new TableCellLeftMargin { Width = 0, Type = TableWidthValues.Dxa },
					new TableCellRightMargin { Width = 0, Type = TableWidthValues.Dxa }
				);
		}

		/// <summary>
		/// For each side where the grid draws its own border, clears that side's border on the
		/// cells along the edge, so only the table border is drawn there. Cells with no style are
		/// left alone.
		/// </summary>
		private static void PatchBorders(Grid grid)
		{
			if (grid.Style == null)
				return;
			if (grid.Style.HasTopBorder())
			{
				var firstRow = grid.Rows.FirstOrDefault();
				if (firstRow != null)
				{
					firstRow.Cells.Where(x => x.Style != null).ForEach(cell => { cell.Style.TopBorder = null; });
				}
			}

			if (grid.Style.HasBottomBorder())
			{
				var lastRow = grid.Rows.LastOrDefault();
				if (lastRow != null)
				{
					lastRow.Cells.Where(x => x.Style != null).ForEach(cell => { cell.Style.BottomBorder = null; });
				}
			}

			if (grid.Style.HasLeftBorder())
			{
				// The left edge is each row's first cell and the right edge is each row's last
				// cell, in every row.
				grid.Rows.ForEach(row =>
				{
					var cell = row.Cells.FirstOrDefault();
					if (cell != null && cell.Style != null)
					{
						cell.Style.LeftBorder = null;
					}
				});
			}

			if (grid.Style.HasRightBorder())
			{
				grid.Rows.ForEach(row =>
				{
					var cell = row.Cells.LastOrDefault();
					if (cell != null && cell.Style != null)
					{
						cell.Style.RightBorder = null;
					}
				});
			}
		}

		private static TableRow RenderRow(DocxContext context, GridRow gridRow, Grid grid, bool pageBreakBefore, int renderColumnsCount)
		{
			var row = new TableRow();
			// Marks the row as a header row, which Word repeats at the top of each page the table
			// spans.
			if (gridRow.IsHeader)
			{
				row.AppendChild(new TableHeader());
			}

			//render cells
			for (int i = 0; i < renderColumnsCount; i++)
			{
				var cell = gridRow.Cells[i];
				// Clips a span to the columns actually rendered and skips the covered columns. For
				// example, with 3 rendered columns, i = 1 and span 4 give a span of 2, and i moves
				// past column 2. This changes the cell's ColumnSpan, and that new value becomes
				// part of the properties cache key.
				if (cell.ColumnSpan > 1)
				{
					var currentSpan = System.Math.Min(cell.ColumnSpan, renderColumnsCount - i);
					cell.ColumnSpan = currentSpan;
					i += currentSpan - 1;
				}

				var newCell = new TableCell
				{
					TableCellProperties = CachedCellProperties(cell, context),
				};

				// Only the first cell of a merged region gets content; continuation cells are left
				// empty.
				if (cell.IsFirstCell && cell.Item != null)
				{
					var items = RenderContent(cell.Item, context);
					newCell.Append(items);
				}

				// A WordprocessingML table cell must end with a paragraph, so one is added when
				// the content ends with anything else, such as a nested table.
				if ((newCell.ChildElements.LastOrDefault()) as Paragraph == null)
				{
					newCell.AppendChild(OXml.EmptyParagraph("1"));
				}

				if (cell.Style != null)
				{
					// Bottom padding is imitated by an empty trailing paragraph of the padding
					// height.
					if (cell.Style.PaddingBottom.ToTwips() > 0)
					{
						newCell.AppendChild(OXml.EmptyParagraph(cell.Style.PaddingBottom.ToDocxTwips()));
					}
				}

				if (pageBreakBefore)
				{
					// The break is attached to the cell's first paragraph. If the cell does not
					// start with a paragraph, an empty one is inserted ahead of its content.
					var firstContent = newCell.ChildElements.First(e => !(e is TableCellProperties));
					Paragraph par = (firstContent as Paragraph) ??  newCell.InsertBefore(new Paragraph(), firstContent) ;
					if (par.ParagraphProperties != null)
					{
						par.ParagraphProperties.AppendChild(new PageBreakBefore());
					}
					else
					{
						par.ParagraphProperties = new ParagraphProperties(new PageBreakBefore());
					}
				}

				row.AppendChild(newCell);
			}

			//building row properties
			var rowProperties = new TableRowProperties();
			// An explicit row height is written when fixed page layout is on or the grid does not
			// ignore heights. A null context counts as no fixed layout.
			if (gridRow.Height.IsZeroOrEmpty() == false)
			{
				if (context?.WordSettings.FixedPageLayout == true || !grid.IgnoreHeight)
					rowProperties.AppendChild(TableRowHeight(gridRow.Height));
			}
			else if (grid.InheritReportItemSize && grid.RowCount == 1)
			{
				rowProperties.AppendChild(TableRowHeight(grid.Height));
			}

			row.TableRowProperties = rowProperties;

			return row;
		}

		internal static TableCellProperties CachedCellProperties(GridCell cell, DocxContext context)
		{
			// A cell with no background of its own falls back to the grid's background.
			var backgroundColor = cell.Style.HasBackground() ? cell.Style.BackgroundColor : null;
			if ((backgroundColor == null) && ((Grid)cell.Parent).Style.HasBackground())
			{
				backgroundColor = ((Grid)cell.Parent).Style.BackgroundColor;
			}

			var cachedStyle = cell.Style;
			if (cachedStyle == null) cachedStyle = new CellStyle(null);

			// Only vertically growing cells get a vertical merge. The first cell restarts the
			// merge and the others continue it; other cells get null, which writes "null" into the
			// key.
			bool? isFirstCell = cell.IsGrowsVertically ? (bool?)cell.IsFirstCell : null;
			// Cells with equal values in every field share one serialized property set. A cell's
			// content plays no part in the key.
			string propertiesKey = string.Format(
								"{0};{1};{2};{3};{4};{5};{6};{7};{8}",
								backgroundColor,
								isFirstCell.HasValue ? isFirstCell.Value.ToString() : "null",
								cell.ColumnSpan,
								cell.Width.ToDocxTwips(),
								cachedStyle.VerticalAlign,
								GetBorderKey(cachedStyle.TopBorder),
								GetBorderKey(cachedStyle.BottomBorder),
								GetBorderKey(cachedStyle.LeftBorder),
								GetBorderKey(cachedStyle.RightBorder)
								);

			if (context != null)
			{
				// A cache hit returns the stored XML wrapped as preserialized properties, so no
				// new element tree is built.
				if (context.PropertiesDictionary.ContainsKey(propertiesKey))
				{
					return new PreserializedTableCellProperties { Data = context.PropertiesDictionary[propertiesKey] };
				}
			}

			var cellProperties =
				new TableCellProperties
				{
					TableCellVerticalAlignment =
						new TableCellVerticalAlignment
						{
							Val = DocxTypes.GetVerticalAlignment(cachedStyle.VerticalAlign)
						},
					Shading =
						backgroundColor == null
							? null
							: new Shading { Fill = DocxTypes.HexColor(backgroundColor) },
					TableCellBorders = cachedStyle.HasBorders()
						? new TableCellBorders(GetDocxBorders(cachedStyle))
						: null,
					VerticalMerge = isFirstCell == null
								? null
								: new VerticalMerge()
								{
									Val = isFirstCell.Value ? MergedCellValues.Restart : MergedCellValues.Continue
								},
					GridSpan =
						cell.ColumnSpan > 1
							? new GridSpan()
							{
								Val = cell.ColumnSpan
							}
							: null
				};

			// The width element is left out when the width is zero.
			if (cell.Width != "0")
			{
				cellProperties.TableCellWidth = new TableCellWidth { Width = cell.Width.ToDocxTwips(), Type = TableWidthUnitValues.Dxa };
			}

			if (context != null)
			{
				// Add cannot find a duplicate here, since a hit already returned above. The
				// namespace declaration is stripped from the stored fragment before it is reused.
				context.PropertiesDictionary.Add(
					propertiesKey,
					cellProperties.OuterXml.Replace(@"xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main""", string.Empty));
			}


			return cellProperties;
		}

		/// <summary>
		/// A missing border yields ";;", which keeps the same number of separators in the key as a
		/// present border.
		/// </summary>
		private static string GetBorderKey(BorderPropertiesDescriptor descriptor)
		{
			if (descriptor != null)
			{
				return descriptor.BorderColor + ";" + descriptor.BorderStyle + ";" + descriptor.Width.ToString();
			}

			return ";;";
		}

		public static IEnumerable<OpenXmlElement> GetDocxBorders(CellStyle cellStyle)
		{
			// Emits only the sides that have a border, in top, bottom, left, right order, each
			// with its width scaled by 8/20.
			if (cellStyle.TopBorder.HasBorder())
			{
				yield return
					DocxTypes.InitBorder<TopBorder>(
						 cellStyle.TopBorder.BorderStyle,
						 cellStyle.TopBorder.BorderColor,
						cellStyle.TopBorder.Width * 8 / 20);
			}

			if (cellStyle.BottomBorder.HasBorder())
			{
				yield return
					DocxTypes.InitBorder<BottomBorder>(
						cellStyle.BottomBorder.BorderStyle,
						cellStyle.BottomBorder.BorderColor,
						cellStyle.BottomBorder.Width * 8 / 20);
			}

			if (cellStyle.LeftBorder.HasBorder())
			{
				yield return
					DocxTypes.InitBorder<LeftBorder>(
						 cellStyle.LeftBorder.BorderStyle,
						 cellStyle.LeftBorder.BorderColor,
						cellStyle.LeftBorder.Width * 8 / 20);
			}

			if (cellStyle.RightBorder.HasBorder())
			{
				yield return
					DocxTypes.InitBorder<RightBorder>(
						cellStyle.RightBorder.BorderStyle,
						cellStyle.RightBorder.BorderColor,
						cellStyle.RightBorder.Width * 8 / 20);
			}
		}

		private static TableWidth TableWidth(Length width)
		{
			return new TableWidth { Width = width.ToDocxTwips(), Type = TableWidthUnitValues.Dxa };
		}

		private static TableIndentation TableIndent(Length indent)
		{
			// Unlike the table width, the indentation truncates ToTwips to an int.
			return new TableIndentation { Width = (int)indent.ToTwips(), Type = TableWidthUnitValues.Dxa };
		}


		private static TableLook TableLook()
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

		private static OpenXmlElement TableRowHeight(Length height)
		{
			// AtLeast lets a row grow taller than the given height when its content needs more
			// room.
			return new TableRowHeight { HeightType = HeightRuleValues.AtLeast, Val = (uint)height.ToTwips() };
		}

		private static Shading Shading(string fillColor)
		{
			// A null or empty color returns null, so no shading is set.
			if (!string.IsNullOrEmpty(fillColor))
			{
				return new Shading { Val = ShadingPatternValues.Clear, Color = "auto", Fill = DocxTypes.HexColor(fillColor) };
			}
			return null;
		}

		/// <summary>
		/// A public static field that defaults to ReportItemRenderer.Render and can be reassigned
		/// to change how cell contents are rendered.
		/// </summary>
		public static Func<ILayoutItem, DocxContext, IList<OpenXmlElement>> RenderContent = ReportItemRenderer.Render;
	}
}
