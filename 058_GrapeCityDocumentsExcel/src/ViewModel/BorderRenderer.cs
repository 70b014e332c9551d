/*
 * Draws the straight and diagonal cell borders of one printed page as line shapes. The constructor
 * erases the regions under the given labels from the sheet's RowList border map, then copies it
 * and the RowHeightList map into dense BorderLine2 grids, so the borders meeting at any joint can
 * be read by index. Each layout pass has CollectSegments cut the runs into straight segments,
 * CreateLines turn each segment into up to two BorderLine strokes shaped by its LinePattern, and
 * BuildContent add them, followed by a clipped group per cell with diagonals. The grids and the
 * double-line flags are set only in the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.ViewModel
{
	internal class BorderRenderer : ViewModelItem
	{
		private readonly PrintSheetPage page;
		private CellRange4 range;
		private CellRange4 cellRange;
		private readonly PageSettings pageSettings;
		private readonly GridBoundary[] columns;
		private readonly GridBoundary[] rows;
		/// <summary>
		/// Indexed [column, row] relative to cellRange; slots may be null.
		/// </summary>
		private readonly CellRenderer[,] cells;
		/// <summary>
		/// Run index is a column boundary and spans are row ranges; CollectSegments makes vertical
		/// segments from it.
		/// </summary>
		private readonly RangeMap3<BorderLine2> horizontalBorders;
		/// <summary>
		/// Run index is a row boundary and spans are column ranges; it yields horizontal segments.
		/// </summary>
		private readonly RangeMap3<BorderLine2> verticalBorders;
		/// <summary>
		/// [row, column boundary] copy of horizontalBorders, (RowCount + 1) by (ColumnCount + 1),
		/// null where there is no border; verticalGrid is the [row boundary, column] copy of
		/// verticalBorders.
		/// </summary>
		private readonly BorderLine2[,] horizontalGrid;
		private readonly BorderLine2[,] verticalGrid;
		/// <summary>
		/// Set when any horizontalBorders run is Double; only then are verticalBorders runs cut at
		/// crossings, and hasDoubleVertical gates the reverse.
		/// </summary>
		private readonly bool hasDoubleHorizontal;
		private readonly bool hasDoubleVertical;
		/// <summary>
		/// Null means straight borders use BorderLine2.GetPattern alone.
		/// </summary>
		private Dictionary<BorderLineStyle, CustomBorderStyle> customBorderStyles;
		private PrintSheetPage Page
        {
			get
            {
				return this.page;
            }
        }
		internal RangeMap3<BorderLine2> HorizontalBorders
		{
			get
			{
				return this.horizontalBorders;
			}
		}
		internal RangeMap3<BorderLine2> VerticalBorders
		{
			get
			{
				return this.verticalBorders;
			}
		}
		/// <summary>
		/// Order matters here: label regions are erased before the grids are filled, so neither the
		/// grids nor the flags see the erased borders.
		/// </summary>
		public BorderRenderer(PrintSheetPage page, CellRange4 range, CellRange4 cellRange, GridBoundary[] columns, GridBoundary[] rows, CellRenderer[,] cells, SheetData sheetData, IList<CellStyleData> labels, IList<CellStyleData> extraLabels, PageSettings pageSettings, Dictionary<BorderLineStyle, CustomBorderStyle> customBorderStyles = null)
		{

			this.horizontalBorders = new RangeMap3<BorderLine2>();
			this.verticalBorders = new RangeMap3<BorderLine2>();
			base.HitTestEnabled = false;

			this.page = page;
			this.range = range;
			this.cellRange = cellRange;
			this.columns = columns;
			this.rows = rows;
			this.cells = cells;
			this.pageSettings = pageSettings;
			this.customBorderStyles = customBorderStyles;
			IntervalList hiddenRegions = new IntervalList();
			foreach (CellStyleData label in labels)
			{
				// Each label yields a one-row region at BorderLeft - cellRange.Row whose columns
				// start one past its page-relative BorderTop. For example, cellRange.Column 2,
				// BorderTop 3 and BorderBottom 6 give num 1, num2 4 and a region from column 2
				// spanning 3. Math.Max clamps a label that starts before the page to 0, and num2
				// <= num erases nothing.
				int num = Math.Max(0, label.BorderTop - this.cellRange.Column);
				int num2 = label.BorderBottom - this.cellRange.Column;
				if (num2 > num)
				{
					CellRange4 item = new CellRange4(label.BorderLeft - this.cellRange.Row, num + 1, 1, num2 - num);
					hiddenRegions.AddRegion(item);
				}
			}
			RunList<int> mergedCells = this.Page.Sheet.Core.CellData.ArrayRangeIndex;
			IntervalList extraHiddenRegions = new IntervalList();
			foreach (CellStyleData label2 in extraLabels)
			{
				// Extra labels whose cell at (Indent, RotationAngle) intersects ArrayRangeIndex
				// add no region, so their borders stay.
				if (!mergedCells.Intersects(new CellRange4(label2.Indent, label2.RotationAngle, 1, 1)))
				{
					int num3 = Math.Max(0, label2.BorderTop - this.cellRange.Column);
					int num4 = label2.BorderBottom - this.cellRange.Column;
					if (num4 > num3)
					{
						CellRange4 item2 = new CellRange4(label2.BorderLeft - this.cellRange.Row, num3 + 1, 1, num4 - num3);
						extraHiddenRegions.AddRegion(item2);
					}
				}
			}
			// One more row and column than cellRange, because the grids index boundaries and n
			// cells have n + 1 edges.
			CellRange4 grid = new CellRange4(this.range.Row, this.range.Column, this.cellRange.RowCount + 1, this.cellRange.ColumnCount + 1);
			this.horizontalBorders = sheetData.RowList;
			this.horizontalBorders.EraseSpan(hiddenRegions);
			this.horizontalBorders.EraseSpan(extraHiddenRegions);
			this.horizontalGrid = new BorderLine2[grid.RowCount, grid.ColumnCount];
			// Span rows and run column boundaries are expanded cell by cell into the grid; any
			// Double style sets the flag.
			foreach (TypedTextSpan<int> run in this.horizontalBorders.Ranges)
			{
				foreach (TaggedSpan<int> span in run.Values)
				{
					BorderLine2 border = this.horizontalBorders.Values[span.Tag];
					if (border.Style == BorderLineStyle3.Double)
					{
						this.hasDoubleHorizontal = true;
					}
					for (int i2 = span.Start; i2 < span.End; i2++)
					{
						for (int j2 = run.Start; j2 < run.End; j2++)
						{
							this.horizontalGrid[i2, j2] = border;
						}
					}
				}
			}
			// This map gets no erasing; its runs are row boundaries, hence the [run, span]
			// indexing below.
			this.verticalBorders = sheetData.RowHeightList;
			this.verticalGrid = new BorderLine2[grid.RowCount, grid.ColumnCount];
			foreach (TypedTextSpan<int> run2 in this.verticalBorders.Ranges)
			{
				foreach (TaggedSpan<int> span2 in run2.Values)
				{
					BorderLine2 border2 = this.verticalBorders.Values[span2.Tag];
					if (border2.Style == BorderLineStyle3.Double)
					{
						this.hasDoubleVertical = true;
					}
					for (int k2 = span2.Start; k2 < span2.End; k2++)
					{
						for (int l = run2.Start; l < run2.End; l++)
						{
							this.verticalGrid[l, k2] = border2;
						}
					}
				}
			}
			this.verticalBorders.Ranges.Compact(); // "a": RunList's no-argument tidy-up (drops emptied runs, joins equal neighbours) leaves the borders as read
		}
		protected override void OnUpdateLayout()
		{

			this.Content = this.BuildContent();
		}
		/// <summary>
		/// Straight strokes are added first, in CollectSegments order, and the diagonal group last.
		/// In BlackAndWhite mode every stroke's Color, including any Color2.ey background stroke
		/// from CreateLines, is replaced by Color2.w.
		/// </summary>
		private DrawingContainer BuildContent()
		{
			DrawingContainer container = new DrawingContainer();
			IList<BorderLine> list = new List<BorderLine>();
			foreach (CellBorderSet segment in this.CollectSegments())
			{
				foreach (BorderLine item in this.CreateLines(segment))
				{
					list.Add(item);
				}
			}
			if (list != null)
			{
				foreach (BorderLine line in list)
				{
					if (this.pageSettings.BlackAndWhite)
					{
						line.Color = Color2.w;
					}
					container.Elements.Add(new LineShape(new DoublePoint(line.StartX, line.StartY), new DoublePoint(line.EndX, line.EndY), line.Thickness, line.Color, line.Dash, line.Offset, null));
				}
			}
			container.Elements.Add(this.BuildDiagonals());
			return container;
		}
		/// <summary>
		/// Walks k over cellRange columns and l over its rows. A cell is drawn only when its
		/// PageRowIndex is 0 or k, its PageColumnIndex is 0 or l, its X.Border diagonal style is
		/// not None, and DiagonalUp or DiagonalDown is set. Each such cell gets its own group,
		/// clipped to its bounds taken relative to this.range's bounds and passed through
		/// Inflate(-0.5).
		/// </summary>
		private DrawingContainer BuildDiagonals()
		{
			int j = this.cellRange.ColumnCount;
			int i = this.cellRange.RowCount;
			DrawingContainer container = new DrawingContainer();
			for (int k = 0; k < j; k++)
			{
				for (int l = 0; l < i; l++)
				{
					CellRenderer cell = this.cells[k, l];
					if (cell != null)
					{
						if (cell.PageRowIndex == 0 || cell.PageRowIndex == k)
						{
							if (cell.PageColumnIndex == 0 || cell.PageColumnIndex == l)
							{
								if (cell.X.Border != null && cell.X.Border.DiagonalBorder.LineStyle != BorderLineStyle.None)
								{
									if (cell.X.Border.DiagonalUp || cell.X.Border.DiagonalDown)
									{
										DrawingContainer group = new DrawingContainer();
										DoubleRect origin = this.page.ViewModel.GetRangeBoundsFromCells(this.range);
										DoubleRect bounds = this.page.ViewModel.GetRangeBoundsFromCells(new CellRange4(cell.RowIndex, cell.ColumnIndex, cell.ColumnSpan, cell.RowSpan));
										bounds.Offset(-origin.X, -origin.Y);
										bounds.Inflate(-0.5);
										group.Clip = new DoubleRect?(bounds);
										// A double diagonal is a 3-unit line in the border colour
										// (Color2.w in BlackAndWhite) with a 1-unit Color2.ey line
										// on the same path; both wide lines are added before
										// either thin one.
										if (cell.X.Border.DiagonalBorder.LineStyle == BorderLineStyle.Double)
										{
											Color2 color;
											if (this.pageSettings.BlackAndWhite)
											{
												color = Color2.w;
											}
											else
											{
												color = this.page.Context.Workbook.GetFontInfo(cell.X.Border.DiagonalBorder.Color);
											}
											if (cell.X.Border.DiagonalUp)
											{
												group.Elements.Add(new LineShape(new DoublePoint(bounds.Left, bounds.Bottom), new DoublePoint(bounds.Right, bounds.Top), 3.0, color, null, 0.0, null));
											}
											if (cell.X.Border.DiagonalDown)
											{
												group.Elements.Add(new LineShape(new DoublePoint(bounds.Left, bounds.Top), new DoublePoint(bounds.Right, bounds.Bottom), 3.0, color, null, 0.0, null));
											}
											if (cell.X.Border.DiagonalUp)
											{
												group.Elements.Add(new LineShape(new DoublePoint(bounds.Left, bounds.Bottom), new DoublePoint(bounds.Right, bounds.Top), 1.0, Color2.ey, null, 0.0, null));
											}
											if (cell.X.Border.DiagonalDown)
											{
												group.Elements.Add(new LineShape(new DoublePoint(bounds.Left, bounds.Top), new DoublePoint(bounds.Right, bounds.Bottom), 1.0, Color2.ey, null, 0.0, null));
											}
											container.Elements.Add(group);
										}
										else
										{
											if (cell.X.Border.DiagonalUp)
											{
												group.Elements.Add(this.CreateDiagonalLine(new DoublePoint(bounds.Left, bounds.Bottom), new DoublePoint(bounds.Right, bounds.Top), cell.X.Border.DiagonalBorder));
											}
											if (cell.X.Border.DiagonalDown)
											{
												group.Elements.Add(this.CreateDiagonalLine(new DoublePoint(bounds.Left, bounds.Top), new DoublePoint(bounds.Right, bounds.Bottom), cell.X.Border.DiagonalBorder));
											}
											container.Elements.Add(group);
										}
									}
								}
							}
						}
					}
				}
			}
			return container;
		}
		/// <summary>
		/// Maps the edge style to its BorderPresets pattern; unlisted styles fall back to
		/// GridLineHorizontal for PDF and GridLineVertical otherwise. The line takes the pattern's
		/// TotalWidth, SecondarySegments and Repeat, and the edge colour converted by
		/// Workbook.GetFontInfo.
		/// </summary>
		private LineShape CreateDiagonalLine(DoublePoint start, DoublePoint end, BorderEdge edge)
		{
			LinePattern pattern = null;
			switch (edge.LineStyle)
			{
				case BorderLineStyle.Dotted:
					pattern = BorderPresets.Dotted;
					break;
				case BorderLineStyle.Dashed:
					pattern = BorderPresets.Dashed;
					break;
				case BorderLineStyle.DashDotDot:
					pattern = BorderPresets.DashDotDot;
					break;
				case BorderLineStyle.DashDot:
					pattern = BorderPresets.DashDot;
					break;
				case BorderLineStyle.Hair:
					pattern = BorderPresets.Hair;
					break;
				case BorderLineStyle.Thin:
					pattern = BorderPresets.Thin;
					break;
				case BorderLineStyle.MediumDashDotDot:
					pattern = BorderPresets.MediumDashDotDot;
					break;
				case BorderLineStyle.SlantDashDot:
					pattern = BorderPresets.SlantDashDot;
					break;
				case BorderLineStyle.MediumDashDot:
					pattern = BorderPresets.MediumDashDot;
					break;
				case BorderLineStyle.MediumDashed:
					pattern = BorderPresets.MediumDashed;
					break;
				case BorderLineStyle.Medium:
					pattern = BorderPresets.Medium;
					break;
				case BorderLineStyle.Thick:
					pattern = BorderPresets.Thick;
					break;
				case BorderLineStyle.Double:
					pattern = BorderPresets.DoubleLine;
					break;
				default:
					if (this.Page.Context.Format == ExportFormat.Pdf)
					{
						pattern = BorderPresets.GridLineHorizontal;
					}
					else
					{
						pattern = BorderPresets.GridLineVertical;
					}
					break;
			}
			Color2 color = this.page.Context.Workbook.GetFontInfo(edge.Color);
			return new LineShape(start, end, pattern.TotalWidth, color, pattern.SecondarySegments, pattern.Repeat, null);
		}
		/// <summary>
		/// Shapes one segment by its Center style: Double gives two parallel strokes, SlantDashDot
		/// two overlaid strokes, and anything else one stroke, plus a Color2.ey stroke for some
		/// dashed styles in colour mode. Bounds.Height 0 marks a horizontal segment, and that picks
		/// the coordinate that drives the dash offset.
		/// </summary>
		private IList<BorderLine> CreateLines(CellBorderSet segment)
		{
			double num = 0.0;
			double num2 = 0.0;
			List<BorderLine> list = new List<BorderLine>();
			bool isPdf = this.Page.Context.Format == ExportFormat.Pdf;
			BorderExtentCalculator calculator = new BorderExtentCalculator(isPdf, this.customBorderStyles);
			LinePattern pattern = BorderStyleProvider.GetBorderStyle(this.customBorderStyles, segment.Center, isPdf);
			// A pattern with no positive width draws nothing, so the empty list is returned before
			// any geometry is computed.
			if (pattern.PrimaryWidth <= 0.0 && pattern.TertiaryWidth <= 0.0 && pattern.SecondaryWidth <= 0.0)
			{
				return list;
			}
			if (segment.Center.Style == BorderLineStyle3.Double)
			{
				// Direction is 0 for a horizontal segment and 1 otherwise; the call yields two
				// endpoint pairs and the offset num11.
				calculator.GetDiagonalBounds(segment, (segment.Bounds.Height == 0.0) ? 0 : 1, out double num3, out double num4, out double num5, out double num6, out double num7, out double num8, out double num9, out double num10, out double num11);
				BorderLine first = new BorderLine(num3, num4, num5, num6);
				first.Color = segment.Center.Color;
				first.Thickness = pattern.TertiaryWidth;
				first.Dash = pattern.PrimarySegments;
				list.Add(first);
				BorderLine second = new BorderLine(num7, num8, num9, num10);
				second.Color = segment.Center.Color;
				second.Thickness = pattern.TertiaryWidth;
				second.Dash = pattern.PrimarySegments;
				list.Add(second);
				// The first stroke gets num11 when its start exceeds the second's in x or y;
				// otherwise the second gets it if the starts differ at all. For example, starts
				// (10, 5) and (10, 7) give it to the second, and equal starts leave both at 0.
				if (num3 > num7 || num4 > num8)
				{
					first.Offset = num11;
				}
				else if (num3 < num7 || num4 < num8)
				{
					second.Offset = num11;
				}
			}
			else if (segment.Center.Style == BorderLineStyle3.SlantDashDot)
			{
				calculator.GetBorderBox(segment, out double num12, out double num13, out double num14, out double num15);
				// Horizontal: the primary stroke sits 1 unit above the secondary. Offsets are
				// Repeat + startX / width, minus 1 for the primary, or Repeat alone at width 0;
				// for example, Repeat 0, x 30 and widths 2 and 1 give 14 and 30.
				if (segment.Bounds.Height == 0.0)
				{
					BorderLine primary = new BorderLine(num12, num13 - 1.0, num14, num15 - 1.0);
					primary.Color = segment.Center.Color;
					primary.Dash = pattern.PrimarySegments;
					primary.Thickness = pattern.PrimaryWidth;
					primary.Offset = (double)pattern.Repeat + ((primary.Thickness == 0.0) ? 0.0 : (num12 + num) / primary.Thickness - 1.0);
					list.Add(primary);
					BorderLine secondary = new BorderLine(num12, num13, num14, num15);
					secondary.Color = segment.Center.Color;
					secondary.Dash = pattern.SecondarySegments;
					secondary.Thickness = pattern.SecondaryWidth;
					secondary.Offset = (double)pattern.Repeat + ((secondary.Thickness == 0.0) ? 0.0 : (num12 + num) / secondary.Thickness);
					list.Add(secondary);
				}
				else
				{
					BorderLine primary = new BorderLine(num12 - 1.0, num13, num14 - 1.0, num15);
					primary.Color = segment.Center.Color;
					primary.Dash = pattern.PrimarySegments;
					primary.Thickness = pattern.PrimaryWidth;
					primary.Offset = (double)pattern.Repeat + ((primary.Thickness == 0.0) ? 0.0 : (num13 + num2) / primary.Thickness - 1.0);
					list.Add(primary);
					BorderLine secondary = new BorderLine(num12, num13, num14, num15);
					secondary.Color = segment.Center.Color;
					secondary.Dash = pattern.SecondarySegments;
					secondary.Thickness = pattern.SecondaryWidth;
					secondary.Offset = (double)pattern.Repeat + ((secondary.Thickness == 0.0) ? 0.0 : (num13 + num2) / secondary.Thickness);
					list.Add(secondary);
				}
			}
			else
			{
				// One stroke of TotalWidth dashed by SecondarySegments, phased by the start x or
				// start y divided by the width.
				calculator.GetBorderBox(segment, out double num16, out double num17, out double num18, out double num19);
				BorderLine line = new BorderLine(num16, num17, num18, num19);
				line.Color = segment.Center.Color;
				line.Thickness = pattern.TotalWidth;
				line.Dash = pattern.SecondarySegments;
				if (segment.Bounds.Height == 0.0)
				{
					line.Offset = (double)pattern.Repeat + ((line.Thickness == 0.0) ? 0.0 : (num16 + num) / line.Thickness);
				}
				else
				{
					line.Offset = (double)pattern.Repeat + ((line.Thickness == 0.0) ? 0.0 : (num17 + num2) / line.Thickness);
				}
				// In colour mode, DashDotDot, the BorderLineStyle3 value after it, and
				// MediumDashed first get a Color2.ey stroke on the same path, with width 1.0 and
				// no dash.
				if (!this.pageSettings.BlackAndWhite)
				{
					BorderLineStyle3 f = segment.Center.Style;
					if ((f >= BorderLineStyle3.DashDotDot && f - BorderLineStyle3.DashDotDot <= 1) || f == BorderLineStyle3.MediumDashed)
					{
						BorderLine background = new BorderLine(num16, num17, num18, num19);
						background.Color = Color2.ey;
						list.Add(background);
					}
				}
				list.Add(line);
			}
			return list;
		}
		/// <summary>
		/// Without the matching double flag, each span yields one segment per boundary in its run.
		/// With the flag, each span is scanned joint by joint and cut at joint l when the crossing
		/// grid is Double on both sides, or on either side when this border is Double. Scanning
		/// from i2 + 1 keeps every piece at least one cell long.
		/// </summary>
		private IList<CellBorderSet> CollectSegments()
		{
			List<CellBorderSet> list = new List<CellBorderSet>();
			if (this.hasDoubleVertical)
			{
				foreach (TypedTextSpan<int> run in this.horizontalBorders.Ranges)
				{
					foreach (TaggedSpan<int> span in run.Values)
					{
						BorderLine2 border = this.horizontalBorders.Values[span.Tag];
						for (int k = run.Start; k < run.End; k++)
						{
							int num;
							int l;
							// For example, a span over rows 0 to 4 with Double crossings on both
							// sides at joint 2 yields segments (0, 2) and (2, 4); at boundary 0
							// only the current column is checked.
							for (int i2 = span.Start; i2 < span.End; i2 = l)
							{
								num = i2 + 1;
								for (l = num; l < span.End; l++)
								{
									bool flag = false;
									if (k > 0)
									{
										flag = IsDoubleLine(this.verticalGrid[l, k - 1]);
									}
									bool flag2 = IsDoubleLine(this.verticalGrid[l, k]);
									if ((flag == true && flag2) || (flag == true || flag2) && border.Style == BorderLineStyle3.Double)
									{
										break;
									}
								}
								list.Add(this.CreateVerticalSegment(i2, l, k));
							}
						}
					}
				}
			}
			else
			{
				foreach (TypedTextSpan<int> run2 in this.horizontalBorders.Ranges)
				{
					foreach (TaggedSpan<int> span2 in run2.Values)
					{
						for (int j2 = run2.Start; j2 < run2.End; j2++)
						{
							list.Add(this.CreateVerticalSegment(span2.Start, span2.End, j2));
						}
					}
				}
			}
			if (this.hasDoubleHorizontal)
			{
				// The same cutting for verticalBorders, reading horizontalGrid at the preceding
				// and current row.
				foreach (TypedTextSpan<int> run3 in this.verticalBorders.Ranges)
				{
					foreach (TaggedSpan<int> span3 in run3.Values)
					{
						BorderLine2 border3 = this.verticalBorders.Values[span3.Tag];
						for (int k2 = run3.Start; k2 < run3.End; k2++)
						{
							int num2;
							int l2;
							for (int i3 = span3.Start; i3 < span3.End; i3 = l2)
							{
								num2 = i3 + 1;
								for (l2 = num2; l2 < span3.End; l2++)
								{
									bool flag = false;
									if (k2 > 0)
									{
										flag = IsDoubleLine(this.horizontalGrid[k2 - 1, l2]);
									}
									bool flag2 = IsDoubleLine(this.horizontalGrid[k2, l2]);
									if ((flag == true && flag2) || (flag == true || flag2) && border3.Style == BorderLineStyle3.Double)
									{
										break;
									}
								}
								list.Add(this.CreateHorizontalSegment(i3, l2, k2));
							}
						}
					}
				}
			}
			else
			{
				foreach (TypedTextSpan<int> run4 in this.verticalBorders.Ranges)
				{
					foreach (TaggedSpan<int> span4 in run4.Values)
					{
						for (int l3 = run4.Start; l3 < run4.End; l3++)
						{
							int start = span4.Start;
							int end = span4.End;
							list.Add(this.CreateHorizontalSegment(start, end, l3));
						}
					}
				}
			}
			// Sorted ascending by the BorderLine2 < operator on Center; this is the order in which
			// BuildContent adds strokes.
			list.Sort(new Comparison<CellBorderSet>((CellBorderSet x, CellBorderSet y) => (!(x.Center < y.Center)) ? 1 : -1));
			return list;
		}
		/// <summary>
		/// Builds a zero-width segment on column boundary line from rows[start] to rows[end]; for
		/// example, offsets 40 and 100 at x 25 give rect (25, 40, 0, 60). Left and Top are the
		/// horizontalGrid entries before start and at end. TopLeft and Right are the crossings at
		/// start and end on column line - 1, and BottomLeft and Bottom those on column line.
		/// Entries that need index -1 stay unset.
		/// </summary>
		private CellBorderSet CreateVerticalSegment(int start, int end, int line)
		{
			CellBorderSet segment = new CellBorderSet();
			segment.Center = this.horizontalGrid[start, line];
			if (start > 0)
			{
				segment.Left = this.horizontalGrid[start - 1, line];
			}
			segment.Top = this.horizontalGrid[end, line];
			if (line > 0)
			{
				segment.TopLeft = this.verticalGrid[start, line - 1];
				segment.Right = this.verticalGrid[end, line - 1];
			}
			segment.BottomLeft = this.verticalGrid[start, line];
			segment.Bottom = this.verticalGrid[end, line];
			double x = this.columns[line].Offset;
			double top = this.rows[start].Offset;
			double bottom = this.rows[end].Offset;
			segment.Bounds = new DoubleRect(x, top, 0.0, bottom - top);
			return segment;
		}
		/// <summary>
		/// Mirror of CreateVerticalSegment along row boundary line; for example, column offsets 10
		/// and 70 at y 30 give rect (10, 30, 60, 0).
		/// </summary>
		private CellBorderSet CreateHorizontalSegment(int start, int end, int line)
		{
			CellBorderSet segment = new CellBorderSet();
			segment.Center = this.verticalGrid[line, start];
			if (start > 0)
			{
				segment.Left = this.verticalGrid[line, start - 1];
			}
			segment.Top = this.verticalGrid[line, end];
			if (line > 0)
			{
				segment.TopLeft = this.horizontalGrid[line - 1, start];
				segment.Right = this.horizontalGrid[line - 1, end];
			}
			segment.BottomLeft = this.horizontalGrid[line, start];
			segment.Bottom = this.horizontalGrid[line, end];
			double y = this.rows[line].Offset;
			double left = this.columns[start].Offset;
			double right = this.columns[end].Offset;
			segment.Bounds = new DoubleRect(left, y, right - left, 0.0);
			return segment;
		}
		private static bool IsDoubleLine(BorderLine2 border)
		{
			return border != null && border.Style == BorderLineStyle3.Double;
		}
	}
}
