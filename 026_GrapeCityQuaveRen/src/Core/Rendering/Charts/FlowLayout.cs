/*
 * Lays out a tree of CSS-styled boxes and then splits the result across pages. Inline content goes
 * into line boxes, block children are stacked vertically, and floated, absolute or fixed boxes are
 * handed to the flow instead of being placed in lines. LayoutInline and LayoutBlock drive
 * LayoutLineContent, which asks the BlockBox flow to request, resize and commit line boxes. Table
 * layout makes several passes over the rows and keeps per-column state (widths and the
 * CellOffsetValue row-span counter) on TableRowBox objects shared between passes.
 * LayoutContentRange and LayoutRange run LayoutPagedBox over a cloned BoxLayoutNode tree, then
 * turn the node states into LayoutStatus flags and a new FormattedTextRange for the next call.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Holds static layout helpers; Enabled is its only instance member.
	/// </summary>
	internal class FlowLayout
	{
		internal bool Enabled = true;

		/// <summary>
		/// Lays out the given boxes into the line boxes of the flow.
		/// </summary>
		internal static LineBox LayoutLineContent(BlockBox flow, LineBox currentLine, IEnumerator boxes)
		{
			// Returns the line that is still open after every box has been placed, or null if the
			// last line was committed. Recursive calls for child boxes pass this open line in and
			// get it back, so nested inline content shares lines with its siblings. An empty
			// enumerator returns currentLine unchanged.
			bool hasMoved = boxes.MoveNext();

			if (!hasMoved)
			{
				return currentLine;
			}

			// The first element is cast directly, but later elements use 'as', so an element that
			// is not a LayoutBox ends the loop.
			LayoutBox box = (LayoutBox)boxes.Current;

			// Clearance is checked only for the first box of this sequence and only while a line
			// is open. It may commit that line and replace it with a new one.
			if (box != null && currentLine != null)
			{
				CssStyle firstStyle = box.ComputedStyle();
				ApplyClearance(flow, box, firstStyle, ref currentLine);
			}

			while (hasMoved && box != null)
			{
				CssStyle computedStyle = box.ComputedStyle();

				// A LayoutBox2 with children is not measured as one unit. Unless it is floated or
				// positioned, its children are fed into this same line sequence by recursion.
				if (box.HasChildren && box is LayoutBox2)
				{
					if (LayoutOutOfFlowBox(flow, (LayoutBox2)box, computedStyle))
					{
						hasMoved = boxes.MoveNext();
						box = hasMoved ? boxes.Current as LayoutBox : null;

						continue;
					}

					//make sure that the children are prepared to give correct size for measurement
					box.PrepareToLayout();
					// The recursion returns the line still open after the children, so the
					// following siblings keep filling it.
					currentLine = LayoutLineContent(flow, currentLine, ((LayoutBox2)box).Children.GetEnumerator());

					hasMoved = boxes.MoveNext();
					box = hasMoved ? boxes.Current as LayoutBox : null;

					continue;
				}

				// Measuring comes before the float and line decisions, so the box has a Size when
				// the flow or line box reads it.
				box.Measure(flow.MaxSize);

				string floatValue = computedStyle.GetPropertyValue("float");

				if ("left".Equals(floatValue, StringComparison.InvariantCultureIgnoreCase))
				{
					// A float is only established when its container is not a LayoutBox or does
					// not itself float. Otherwise the float setting is ignored and the box is
					// placed in the line like any other.
					if (!(box.Container is LayoutBox) || ((LayoutBox)box.Container).FloatSide == FloatLocation.None)
					{
						box.FloatSide = FloatLocation.Left;

						if (box is LayoutBox2)
						{
							LayoutInline((LayoutBox2)box);
						}

						flow.EstablishFloatBox(box);

						hasMoved = boxes.MoveNext();
						box = hasMoved ? boxes.Current as LayoutBox : null;

						continue;
					}
				}
				else if ("right".Equals(floatValue, StringComparison.InvariantCultureIgnoreCase))
				{
					if (!(box.Container is LayoutBox) || ((LayoutBox)box.Container).FloatSide == FloatLocation.None)
					{
						box.FloatSide = FloatLocation.Right;

						if (box is LayoutBox2)
						{
							LayoutInline((LayoutBox2)box);
						}

						flow.EstablishFloatBox(box);

						hasMoved = boxes.MoveNext();
						box = hasMoved ? boxes.Current as LayoutBox : null;

						continue;
					}
				}

				// With no open line, the flow supplies one sized for this box.
				if (currentLine == null)
				{
					currentLine = flow.RequestLineBox(box);

					// A line break box is added to the new line and the line is committed at once,
					// so the next box starts a fresh line.
					if (box is LineBreakBox)
					{
						box = currentLine.AddBox(box);

						flow.CommitLineBox(currentLine, true);
						currentLine = null;

						hasMoved = boxes.MoveNext();
						box = hasMoved ? boxes.Current as LayoutBox : null;
					}
					else
					{
						box = currentLine.AddBox(box);

						// A non-null return from AddBox is the part of the box that did not fit.
						// The line is committed and the loop runs again with that returned box
						// without advancing the enumerator, so the remainder opens the next line.
						if (box != null)
						{
							flow.CommitLineBox(currentLine, true);
							currentLine = null;
						}
						else
						{
							hasMoved = boxes.MoveNext();
							box = hasMoved ? boxes.Current as LayoutBox : null;
						}
					}

					continue;
				}

				// The box's own line height is compared with the open line. A taller box makes the
				// line grow before the box is tried on it.
				int newBoxHeight = (int)LineBox.DetermineLineHeight(computedStyle, box.Content.Element, box.PseudoState);

				if (newBoxHeight > currentLine.Size.Height)
				{
					// The old height is kept so the line can be shrunk back if the box fails to
					// fit. Example: a 12-high line gets an 18-high box, so the line is resized to
					// 18; if AddBox hands the box back, the line returns to 12 before it is
					// committed and the box moves to the next line.
					float actualHeight = currentLine.Size.Height;

					currentLine = flow.ResizeLineBox(currentLine, box,
						new SizeF(currentLine.Size.Width, newBoxHeight));

					// In this branch and the plain line-break branch below, the break box is not
					// added to the line; it only ends the line.
					if (box is LineBreakBox)
					{
						flow.CommitLineBox(currentLine, true);
						currentLine = null;

						hasMoved = boxes.MoveNext();
						box = hasMoved ? boxes.Current as LayoutBox : null;
					}
					else
					{
						box = currentLine.AddBox(box);

						if (box != null)
						{
							//Box width does not fit the current line. 
							//Use the old height of the current line.
							currentLine = flow.ResizeLineBox(currentLine, box,
								new SizeF(currentLine.Size.Width, actualHeight));
							flow.CommitLineBox(currentLine, true);
							currentLine = null;
						}
						else
						{
							hasMoved = boxes.MoveNext();
							box = hasMoved ? boxes.Current as LayoutBox : null;
						}
					}
				}
				else if (box is LineBreakBox)
				{
					flow.CommitLineBox(currentLine, true);
					currentLine = null;

					hasMoved = boxes.MoveNext();
					box = hasMoved ? boxes.Current as LayoutBox : null;
				}
				else
				{
					// The line is tall enough, so the box is added directly. A null return means
					// it fitted completely and the next box is read.
					box = currentLine.AddBox(box);

					if (box == null)
					{
						hasMoved = boxes.MoveNext();
						box = hasMoved ? boxes.Current as LayoutBox : null;
					}
					else
					{
						flow.CommitLineBox(currentLine, true);
						currentLine = null;
					}
				}
			}

			// A non-null result is an uncommitted line that the caller must commit or keep
			// filling.
			return currentLine;
		}

		/// <summary>
		/// Returns true when the box was taken out of the flow (floated left or right, or
		/// positioned absolute or fixed), so the caller skips it. For any other box it returns
		/// false without changing anything.
		/// </summary>
		private static bool LayoutOutOfFlowBox(BlockBox flow, LayoutBox2 box, CssStyle computedStyle)
		{
			string floatValue = computedStyle.GetPropertyValue("float");

			if ("left".Equals(floatValue, StringComparison.InvariantCultureIgnoreCase))
			{
				// Floats are measured before EstablishFloatBox so the flow knows their size.
				box.FloatSide = FloatLocation.Left;
				box.Measure(flow.MaxSize);
				flow.EstablishFloatBox(box);

				return true;
			}
			else if ("right".Equals(floatValue, StringComparison.InvariantCultureIgnoreCase))
			{
				box.FloatSide = FloatLocation.Right;
				box.Measure(flow.MaxSize);
				flow.EstablishFloatBox(box);

				return true;
			}

			string positionValue = computedStyle.GetPropertyValue("position");

			if ("absolute".Equals(positionValue, StringComparison.InvariantCultureIgnoreCase) || "fixed".Equals(positionValue, StringComparison.InvariantCultureIgnoreCase))
			{
				// Only CssLengthValue offsets count. Any other value leaves the matching has-flag
				// false and the offset at 0.
				box.Measure(flow.MaxSize);

				bool hasRight = false;
				bool hasLeft = false;
				bool hasTop = false;
				bool hasBottom = false;
				float left = 0;
				float top = 0;
				float right = 0;
				float bottom = 0;

				CssValue prop = computedStyle.GetPropertyCssValue("top");

				if (prop != null)
				{
					if (prop is CssLengthValue)
					{
						// A percentage top is taken from the container's MaxSize height. Example:
						// height 2000 and 25% give 2000 × 25 / 100 = 500.
						if (((CssPrimitiveValue)prop).PrimitiveType == CssPrimitiveType.Percentage)
						{
							SizeF size = box.Container.MaxSize;
							top = (float)((size.Height * ((CssPrimitiveValue)prop).GetFloatValue(CssPrimitiveType.Percentage)));
							top = top / 100.0f;

							hasTop = true;
						}
						else
						{
							top = ((CssLengthValue)prop).GetLengthValue();
							hasTop = true;
						}
					}
				}

				prop = computedStyle.GetPropertyCssValue("bottom");

				if (prop != null)
				{
					if (prop is CssLengthValue)
					{
						// Bottom percentages use the container height the same way top does.
						if (((CssPrimitiveValue)prop).PrimitiveType == CssPrimitiveType.Percentage)
						{
							SizeF size = box.Container.MaxSize;
							bottom = (float)((size.Height * ((CssPrimitiveValue)prop).GetFloatValue(CssPrimitiveType.Percentage)));
							bottom = bottom / 100.0f;

							hasBottom = true;
						}
						else
						{
							bottom = ((CssLengthValue)prop).GetLengthValue();
							hasBottom = true;
						}
					}
				}

				// Left and right read GetLengthValue directly and have no percentage branch.
				prop = computedStyle.GetPropertyCssValue("left");

				if (prop != null)
				{
					if (prop is CssLengthValue)
					{
						left = ((CssLengthValue)prop).GetLengthValue();
						hasLeft = true;
					}
				}

				prop = computedStyle.GetPropertyCssValue("right");

				if (prop != null)
				{
					if (prop is CssLengthValue)
					{
						right = ((CssLengthValue)prop).GetLengthValue();
						hasRight = true;
					}
				}

				// When the parent is not a LayoutBox or has an empty MaxSize, right and bottom are
				// not applied, and left and top (or 0) are used as they stand.
				bool useContainerSize = !(box.Parent is LayoutBox) || box.Parent.MaxSize.IsEmpty;

				if (!useContainerSize)
				{
					// When both left and right are specified, the right is ignored
					if (!hasLeft && hasRight)
					{
						// A right-anchored box is converted to a left coordinate. Example: parent
						// width 1000, right 50 and box width 200 give left 750.
						left = box.Parent.MaxSize.Width - right - box.Size.Width;
					}
				}

				if (hasBottom && !hasTop && !useContainerSize)
				{
					// A bottom-anchored box uses the parent's ChildSize height, not its MaxSize.
					// Example: ChildSize height 800, bottom 100 and box height 150 give top 550.
					top = box.Parent.ChildSize.Height - bottom - box.Size.Height;
				}

				// The location is set before EstablishPositionedBox so the flow receives the
				// resolved coordinates.
				box.Location = new PointF(left, top);

				flow.EstablishPositionedBox(box);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Records the box's clear setting and may break the open line. currentLine is passed by
		/// ref because it can be replaced by a new line placed below the floats.
		/// </summary>
		private static void ApplyClearance(BlockBox flow, LayoutBox box, CssStyle computedStyle, ref LineBox currentLine)
		{
			string clear = computedStyle.GetPropertyValue("clear");

			// "none" returns before anything is set. A value that matches none of the checks below
			// leaves the box's earlier ClearanceSetting in place.
			if ("none".Equals(clear, StringComparison.InvariantCultureIgnoreCase))
			{
				return;
			}

			if ("left".Equals(clear, StringComparison.InvariantCultureIgnoreCase))
			{
				box.ClearanceSetting = Clearance.Left;
			}
			else if ("right".Equals(clear, StringComparison.InvariantCultureIgnoreCase))
			{
				box.ClearanceSetting = Clearance.Right;
			}
			else if ("both".Equals(clear, StringComparison.InvariantCultureIgnoreCase))
			{
				box.ClearanceSetting = Clearance.Both;
			}

			if (currentLine == null)
			{
				return;
			}

			// Only when the flow reports that clearance is needed is the open line committed and a
			// new one requested for this box.
			if (flow.RequestFloatClearance(box.ClearanceSetting))
			{
				flow.CommitLineBox(currentLine, true);
				currentLine = flow.RequestLineBox(box);
			}
		}

		/// <summary>
		/// Lays all children of the flow into lines, starting with no open line.
		/// </summary>
		public static void LayoutInline(BlockBox flow)
		{
			LineBox currentLine = null;
			currentLine = LayoutLineContent(flow, currentLine, flow.Children.GetEnumerator());

			//commit the last line
			if (currentLine != null)
			{
				// Lines committed inside LayoutLineContent pass true; the final leftover line is
				// the only one committed with false.
				flow.CommitLineBox(currentLine, false);
			}
		}

		/// <summary>
		/// Stacks each child as its own line box. Each child is placed at x 0 and at the bottom of
		/// the previous line, measured, added to a fresh line and committed.
		/// </summary>
		public static void LayoutBlock(BlockBox flow)
		{
			LineBox currentLine = null;
			IEnumerator boxes = flow.Children.GetEnumerator();

			bool hasMoved = boxes.MoveNext();

			if (!hasMoved)
			{
				return;
			}

			LayoutBox box = (LayoutBox)boxes.Current;
			float top = 0;

			while (hasMoved && box != null)
			{
				if (box is LayoutBox2)
				{
					CssStyle computedStyle = box.ComputedStyle();

					// currentLine is always null at this point, so ApplyClearance only records
					// ClearanceSetting and never breaks a line here.
					ApplyClearance(flow, box, computedStyle, ref currentLine);

					if (LayoutOutOfFlowBox(flow, (LayoutBox2)box, computedStyle))
					{
						hasMoved = boxes.MoveNext();
						box = hasMoved ? boxes.Current as LayoutBox : null;
						continue;
					}
				}

				// Example: if the previous line was committed at y 0 with height 300, this box is
				// placed at (0, 300).
				box.Location = new PointF(0, top);
				box.Measure(flow.MaxSize);

				if (currentLine == null)
				{
					currentLine = flow.RequestLineBox(box);
				}

				box = currentLine.AddBox(box);

				hasMoved = boxes.MoveNext();
				box = hasMoved ? boxes.Current as LayoutBox : null;

				// Committing happens after the enumerator has advanced; the next y is read from
				// the committed line's location and height.
				flow.CommitLineBox(currentLine, false);

				//new y pos
				top = currentLine.Location.Y + currentLine.Size.Height;

				//Force the creation of new line box for the next block
				currentLine = null;
			}
		}

		/// <summary>
		/// Sets column widths for a fixed-layout table, then measures and places every row with
		/// those widths. Returns the table's ResolvedWidth, or 0 when the table has no children.
		/// </summary>
		public static float LayoutFixedTable(TableBox table)
		{
			IEnumerator enumerator = table.Children.GetEnumerator();
			bool hasMoreRows = enumerator.MoveNext();

			if (!hasMoreRows)
			{
				return 0;
			}

			LayoutBox row = (LayoutBox)enumerator.Current;

			// Calculate the spacing between columns. This measure is the same for all cells.
			float spacing = 0; //total inter-cell spacing

			// Spacing is counted only when Spacing.CollapseBorders is true; otherwise it stays 0.
			if (table.Spacing.CollapseBorders)
			{
				spacing = table.Spacing.HorizontalSpacing;
			}

			float containerWidth = table.ResolvedWidth;

			// Spacing is reserved before and after every column. Example: width 600, 3 columns and
			// spacing 4 leave 600 − 4 × 4 = 584.
			float containerRemainingWidth = containerWidth - (table.Columns.Count + 1) * spacing;
			int remainingCells = table.Columns.Count;

			// Columns with a positive RowWidth are fixed first and take their width out of the
			// remainder.
			foreach (TableRowBox column in table.Columns)
			{
				if (column.RowWidth > 0)
				{
					column.ColumnWidthValue = column.RowWidth;
					remainingCells--;
					containerRemainingWidth -= column.ColumnWidthValue;
				}
			}

			// Without collapsed borders, a first pass runs LayoutRow to assign cells to columns
			// before ResolveHorizontalBorders. The enumerator is then restarted at the first row.
			if (!table.Spacing.CollapseBorders)
			{
				while (hasMoreRows && row != null)
				{
					if (row is InlineContainerBox)
						LayoutRowColSpan(row as InlineContainerBox, table);
					else
						LayoutRow(row as BlockBox2, table);

					hasMoreRows = enumerator.MoveNext();
					row = hasMoreRows ? enumerator.Current as LayoutBox : null;
				}

				table.ResolveHorizontalBorders();

				//go to the start
				enumerator = table.Children.GetEnumerator();

				hasMoreRows = enumerator.MoveNext();
				row = (LayoutBox)enumerator.Current;
			}

			int columnCount = 0;
			// Widths from the first row's cells fill columns that are still unset. Example: a cell
			// with CssWidth 300 and ColSpan 3 gives 100 to each of its columns, lowers
			// remainingCells by 3 and takes 300 from the remaining width.
			BlockBox2 firstRow = TableBox.FindFirstRow(table);

			if (firstRow != null)
			{
				//all col width values have been set
				//calculate col-span width
				foreach (TableCellBox cell in firstRow.Children)
				{
					float currentColSpanWidth = cell.CssWidth;
					if (currentColSpanWidth > 0)
					{
						// Only the cell's first column is checked; if it already has a width, the
						// whole span is skipped.
						if (((TableRowBox)table.Columns[columnCount]).ColumnWidthValue <= 0)
						{
							for (int j = cell.ColSpan; j > 0; j--)
							{
								((TableRowBox)table.Columns[columnCount++]).ColumnWidthValue = currentColSpanWidth / cell.ColSpan;

								remainingCells--;
							}

							containerRemainingWidth -= currentColSpanWidth;
						}
						else
						{
							columnCount += cell.ColSpan;
						}
					}
					else
					{
						columnCount += cell.ColSpan;
					}
				}
			}

			// When every column has a width, the leftover is shared equally, and it can be
			// negative. Example: 3 columns with 30 left each gain 10; with −30 left each loses 10.
			if (remainingCells <= 0)
			{
				foreach (LayoutBox element in table.Columns)
				{
					((TableRowBox)element).ColumnWidthValue += (containerRemainingWidth / table.Columns.Count);
				}
			}
			else
			{
				// With no space left, each unset column takes the minimum width of the first-row
				// cell covering its index. indexToPluck adds up ColSpan from −1. Example: spans 2
				// and 1 make the first cell cover indexes 0–1 and the second cover index 2.
				if (containerRemainingWidth <= 0)
				{
					foreach (TableRowBox column in table.Columns)
					{
						if (column.ColumnWidthValue <= 0)
						{
							int colIndex = table.Columns.IndexOf(column);
							int indexToPluck = -1;

							foreach (TableCellBox cell in firstRow.Children)
							{
								indexToPluck += cell.ColSpan;

								if (colIndex <= indexToPluck)
								{
									column.ColumnWidthValue = cell.GetMinimumWidth();
									break;
								}
							}
						}
					}
				}
				else
				{
					//equally distribute the remaining space among cols without widths.
					foreach (TableRowBox column in table.Columns)
					{
						if (column.ColumnWidthValue <= 0)
						{
							// Example: 384 left and 2 unset columns give each of them 192.
							column.ColumnWidthValue = containerRemainingWidth / remainingCells;
						}
					}
				}
			}

			//go to the start
			enumerator.Reset();
			// row still refers to the first row here, and Reset followed by MoveNext moves the
			// enumerator back to that same row.
			hasMoreRows = enumerator.MoveNext();

			// This final pass measures and places the cells of every row using the finished column
			// widths.
			while (hasMoreRows && row != null)
			{
				if (row is InlineContainerBox)
					LayoutRowColSpanWidth(row as InlineContainerBox, table);
				else
					LayoutRowWidth(row as BlockBox2, table);

				hasMoreRows = enumerator.MoveNext();
				row = hasMoreRows ? enumerator.Current as LayoutBox : null;
			}

			return containerWidth;
		}

		/// <summary>
		/// Handles a row group that can hold nested groups. Groups recurse and BlockBox2 rows go to
		/// LayoutRowWidth, in document order, so row-span counters carry across the rows in
		/// sequence.
		/// </summary>
		private static void LayoutRowColSpanWidth(InlineContainerBox row, TableBox table)
		{
			IEnumerator enumerator = row.Children.GetEnumerator();

			bool hasMoreElements = enumerator.MoveNext();

			if (!hasMoreElements)
			{
				return;
			}

			LayoutBox element = (LayoutBox)enumerator.Current;

			while (hasMoreElements && element != null)
			{
				InlineContainerBox rowSpan = element as InlineContainerBox;

				if (rowSpan != null)
				{
					LayoutRowColSpanWidth(element as InlineContainerBox, table);
				}
				else
				{
					LayoutRowWidth(element as BlockBox2, table);
				}

				hasMoreElements = enumerator.MoveNext();
				element = hasMoreElements ? enumerator.Current as LayoutBox : null;
			}
		}

		/// <summary>
		/// Places one row's cells. It skips columns still covered by row spans from earlier rows,
		/// adds up widths for column spans, measures each cell, raises the row's ContentHeight and
		/// sets each cell's x for left-to-right or right-to-left order.
		/// </summary>
		private static void LayoutRowWidth(BlockBox2 row, TableBox table)
		{
			IEnumerator enumerator = row.Children.GetEnumerator();
			bool hasMoreElements = enumerator.MoveNext();

			if (!hasMoreElements)
			{
				return;
			}

			LayoutBox element = (LayoutBox)enumerator.Current;

			int currentColumn = 0;
			float spacing = 0;

			if (table.Spacing.CollapseBorders)
			{
				spacing = table.Spacing.HorizontalSpacing;
			}

			string direction = table.ComputedStyle().GetPropertyValue("direction");
			// Any direction other than rtl is treated as left to right. In rtl order x starts at
			// ResolvedWidth and moves left.
			bool ltr = !"rtl".Equals(direction, StringComparison.InvariantCultureIgnoreCase);

			float currentX = 0;

			if (ltr)
			{
				currentX = spacing;
			}
			else
			{
				currentX = table.ResolvedWidth;
			}

			while (hasMoreElements && element != null && currentColumn < table.Columns.Count)
			{
				TableCellBox cellBox = element as TableCellBox;

				//get the column set where we would place the current cell
				TableRowBox col = table.Columns[currentColumn] as TableRowBox;

				// A column whose CellOffsetValue is positive is still covered by a row-spanning
				// cell from above. Its counter drops by one, x moves past it, and the row height
				// is raised to that span's per-row share. The last column is never skipped,
				// because of the Count > currentColumn + 1 check.
				while (col.CellOffsetValue > 0 && table.Columns.Count > currentColumn + 1)
				{
					//col-spanning 
					col.CellOffsetValue--;
					currentColumn++;

					if (ltr)
						currentX += col.ColumnWidthValue + spacing;
					else
						currentX -= col.ColumnWidthValue + spacing;

					if (col.SpanSizeValue > row.ContentHeight)
						row.ContentHeight = col.SpanSizeValue;

					col = table.Columns[currentColumn] as TableRowBox;
				}

				float containerWidth = col.ColumnWidthValue;

				SizeF containerSize = new SizeF(containerWidth, table.MaxSize.Height);

				float paddingMarginsWidth = 0;

				//see if we need to add partial borders for side by side cells
				if (!table.Spacing.CollapseBorders)
				{
					// Without collapsed borders, the column's TopBorderValue and BottomBorderValue
					// narrow the cell. x moves by TopBorderValue before the cell and by
					// BottomBorderValue after it. Example: width 100 with values 2 and 3 gives a
					// cell 95 wide.
					containerSize.Width -=
						(col.TopBorderValue
						+ col.BottomBorderValue);

					currentX += col.TopBorderValue;
					paddingMarginsWidth = col.BottomBorderValue;
				}

				// remainingRowSpan holds the column span. Each extra column adds its width plus
				// spacing. Example: columns of 100 and 120 with spacing 4 and ColSpan 2 give 100 +
				// 124 = 224.
				int remainingRowSpan = cellBox.ColSpan;

				cellBox.ColumnIndex = currentColumn;
				cellBox.RowIndex = TableBox.GetRowIndex(table, row);

				//calculate the total available width for this cell
				//due to colspan.
				while (remainingRowSpan > 1 && currentColumn < table.Columns.Count)
				{
					currentColumn++;
					col = table.Columns[currentColumn] as TableRowBox;

					containerSize.Width += (col.ColumnWidthValue + spacing);
					remainingRowSpan--;
				}

				//Measure the cell box
				SizeF cur = cellBox.Measure(containerSize);

				//find the desired row height due to rowspan
				if (cur.Height / cellBox.RowSpan > row.ContentHeight)
					row.ContentHeight = cur.Height / cellBox.RowSpan;

				//take right padding and margins into account for rtl.
				if (!ltr)
					currentX -= containerSize.Width + spacing + paddingMarginsWidth;

				cellBox.Location = new PointF(currentX, 0);

				if (ltr)
					currentX += (containerSize.Width + spacing + paddingMarginsWidth);

				// Every column the cell spans, counted back from the last one, records how many
				// more rows it covers and the per-row height. Later rows read both at the skipping
				// loop above.
				if (cellBox.RowSpan > 1)
				{
					for (int i = currentColumn; i > currentColumn - cellBox.ColSpan; i--)
					{
						col = table.Columns[i] as TableRowBox;
						col.CellOffsetValue = cellBox.RowSpan - 1;
						col.SpanSizeValue = cur.Height / cellBox.RowSpan;
					}
				}

				currentColumn++;

				hasMoreElements = enumerator.MoveNext();
				element = hasMoreElements ? enumerator.Current as LayoutBox : null;
			}

			// Columns this row never reached still count their row-span counters down, so the
			// counters stay in step with the rows.
			if (currentColumn < table.Columns.Count)
			{
				while (currentColumn < table.Columns.Count)
				{
					TableRowBox col = table.Columns[currentColumn] as TableRowBox;

					if (col.CellOffsetValue > 0)
					{
						col.CellOffsetValue--;
					}

					currentColumn++;
				}
			}
		}

		/// <summary>
		/// Lays out a table that is automatic. In this layout the widths of columns and table
		/// are determined by the contents of the cells, which must be calculated
		/// iteratively.
		/// 
		/// REFERENCES:
		/// http://www.w3.org/TR/2008/PR-CSS2-20080205/tables.html#auto-table-layout
		/// http://dev.w3.org/csswg/css3-tables-algorithms/Overview.src.htm
		/// </summary>
		public static float LayoutAutomaticTable(TableBox table)
		{
			// Each column's CellOffsetValue is reset to 0, and its AutoWidthValue and FixedWidth
			// are raised to at least RowWidth. Pass 1, run only without collapsed borders, assigns
			// cells to columns. Pass 2 collects each column's minimum (FixedWidth) and maximum
			// (AutoWidthValue). The widths are then turned into ColumnWidthValue, and the final
			// pass places the rows. Returns the table width used.
			IEnumerator enumerator = table.Children.GetEnumerator();
			bool hasMoreElements = enumerator.MoveNext();

			if (!hasMoreElements)
			{
				return 0;
			}

			LayoutBox element = (LayoutBox)enumerator.Current;

			foreach (TableRowBox element1 in table.Columns)
			{
				element1.CellOffsetValue = 0;
				element1.AutoWidthValue = Math.Max(element1.RowWidth, element1.AutoWidthValue);
				element1.FixedWidth = Math.Max(element1.RowWidth, element1.FixedWidth);
			}

			//PASS #1

			//take note of table collapse state
			if (!table.Spacing.CollapseBorders)
			{
				LayoutBox row = hasMoreElements ? element as LayoutBox : null;

				while (hasMoreElements && row != null)
				{
					if (row is InlineContainerBox)
						LayoutRowColSpan(row as InlineContainerBox, table);
					else
						LayoutRow(row as BlockBox2, table);

					hasMoreElements = enumerator.MoveNext();
					row = hasMoreElements ? enumerator.Current as LayoutBox : null;
				}

				table.ResolveHorizontalBorders();

				//go to the start
				enumerator = table.Children.GetEnumerator();

				hasMoreElements = enumerator.MoveNext();
				element = (LayoutBox)enumerator.Current;
			}

			//PASS #2
			LayoutBox row1 = hasMoreElements ? element as LayoutBox : null;

			while (hasMoreElements && row1 != null)
			{
				if (row1 is InlineContainerBox)
					LayoutRowColSpanShrinkToFit(row1 as InlineContainerBox, table);
				else
					LayoutRowShrinkToFit(row1 as BlockBox2, table);

				hasMoreElements = enumerator.MoveNext();
				row1 = hasMoreElements ? enumerator.Current as LayoutBox : null;
			}

			// Calculate the spacing between columns.
			// This measure is the same for all cells.

			float spacing = 0; //total inter-cell spacing

			if (table.Spacing.CollapseBorders)
			{
				spacing = table.Spacing.HorizontalSpacing;
			}

			// Both the minimum and the desired width include spacing plus each column's
			// TopBorderValue and BottomBorderValue. Example: 2 columns, spacing 4, and per column
			// min 50, max 120 and 1 + 1 border give a minimum of 12 + 2 × 52 = 116 and a desired
			// width of 12 + 2 × 122 = 256.
			float widthOfCellSpacing = (table.Columns.Count + 1) * spacing;

			float tableMinWidth = widthOfCellSpacing;
			float tableDesiredWidth = tableMinWidth;

			foreach (TableRowBox column in table.Columns)
			{
				tableMinWidth += (column.FixedWidth + column.TopBorderValue + column.BottomBorderValue);
				tableDesiredWidth += (column.AutoWidthValue + column.TopBorderValue + column.BottomBorderValue);
			}

			float containerWidth = table.ResolvedWidth;

			//see if there is a specific width set. If not then use the calculated
			//min width

			if (containerWidth <= tableMinWidth)
			{
				// A container no wider than the minimum grows to the minimum, and each column gets
				// its minimum width plus borders.
				containerWidth = tableMinWidth;

				foreach (TableRowBox column in table.Columns)
				{
					column.ColumnWidthValue = column.FixedWidth + column.TopBorderValue + column.BottomBorderValue;
				}
			}
			else if (containerWidth >= tableDesiredWidth)
			{
				foreach (TableRowBox column in table.Columns)
				{
					// At the desired width or wider, every column starts at its maximum width plus
					// borders.
					column.ColumnWidthValue = column.AutoWidthValue + column.TopBorderValue + column.BottomBorderValue;
				}

				// Only tables with HasAutoWidth are stretched, and only past the spacing.
				// Otherwise the table shrinks to its desired width.
				if (table.HasAutoWidth && tableDesiredWidth > widthOfCellSpacing && containerWidth > widthOfCellSpacing)
				{
					//expand the columns to fit within
					float proportion = (containerWidth - widthOfCellSpacing) / (tableDesiredWidth - widthOfCellSpacing);

					// Example: container 500, desired 256 and spacing 12 give a proportion of 488
					// / 244 = 2. The first column becomes 244, and the last column takes whatever
					// remains of 488, so any rounding lands on it.
					if (proportion > 1)
					{
						float totalUsedWidth = containerWidth - widthOfCellSpacing;

						for (int k = 0; k < table.Columns.Count - 1; k++)
						{
							TableRowBox element2 = (TableRowBox)table.Columns[k];
							element2.ColumnWidthValue = (float)(element2.ColumnWidthValue * proportion);
							totalUsedWidth -= element2.ColumnWidthValue;
						}

						if (table.Columns.Count > 0)
						{
							((TableRowBox)table.Columns[table.Columns.Count - 1]).ColumnWidthValue = totalUsedWidth;
						}
					}
					else
					{
						// The proportion can only be 1 here, when the container width equals the
						// desired width.
						containerWidth = tableDesiredWidth;
					}
				}
				else
				{
					containerWidth = tableDesiredWidth;
				}
			}
			else
			{
				// Between the minimum and the desired width, the extra space is capped per column.
				// Example: container 200 and minimum 116 give 84 extra, so at most 42 per column.
				float totalWidthDifferenceForCells = containerWidth - tableMinWidth;
				if (table.Columns.Count > 0)
				{
					float totalWidthDifferencePerCell = totalWidthDifferenceForCells / table.Columns.Count;
					foreach (TableRowBox column in table.Columns)
					{
						//If the width is specified then we need to set the width properly and subtract the difference.
						if (column.IsLastRowValue)
						{
							// IsLastRowValue is set during the shrink-to-fit pass when a cell has
							// a CSS width. Such columns take BaselineOffsetValue as their width.
							column.ColumnWidthValue = column.BaselineOffsetValue;
							totalWidthDifferenceForCells -= (column.BaselineOffsetValue - column.FixedWidth);
						}
						else if ((column.AutoWidthValue - column.FixedWidth) <= totalWidthDifferencePerCell)
						{
							column.ColumnWidthValue = column.AutoWidthValue + column.TopBorderValue + column.BottomBorderValue;

							totalWidthDifferenceForCells -= (column.AutoWidthValue - column.FixedWidth);
						}
						else
						{
							// A column that would need more than its share gets its minimum plus
							// the share. Example: min 50, share 42 and borders 2 give 94.
							column.ColumnWidthValue = column.FixedWidth + totalWidthDifferencePerCell + column.TopBorderValue + column.BottomBorderValue;
							totalWidthDifferenceForCells -= totalWidthDifferencePerCell;
						}
					}
				}

				//give the rest of the space to cells that do not have the maximum width
				if (totalWidthDifferenceForCells > 0)
				{
					// Any space still left goes in column order to columns without a CSS width:
					// each is raised toward its maximum, and a column that would need more than
					// what is left takes all of it.
					foreach (TableRowBox curCol in table.Columns)
					{
						if (!curCol.IsLastRowValue)
						{
							if ((curCol.AutoWidthValue - curCol.ColumnWidthValue) <= totalWidthDifferenceForCells)
							{
								totalWidthDifferenceForCells -= (curCol.AutoWidthValue - curCol.ColumnWidthValue);

								curCol.ColumnWidthValue = curCol.AutoWidthValue + curCol.TopBorderValue + curCol.BottomBorderValue;
							}
							else
							{
								curCol.ColumnWidthValue = curCol.ColumnWidthValue + totalWidthDifferenceForCells + curCol.TopBorderValue + curCol.BottomBorderValue;

								//we used all the remaining space
								totalWidthDifferenceForCells = 0;
							}
						}
					}
				}
			}

			//reset indexes
			foreach (LayoutBox column in table.Columns)
			{
				((TableRowBox)column).CellOffsetValue = 0;
			}

			//go to the start
			enumerator = table.Children.GetEnumerator();

			// The rows are placed again with the final widths; the CellOffsetValue reset above
			// lets row spans start over.
			hasMoreElements = enumerator.MoveNext();
			element = (LayoutBox)enumerator.Current;

			LayoutBox row2 = hasMoreElements ? element as LayoutBox : null;

			while (hasMoreElements && row2 != null)
			{
				if (row2 is InlineContainerBox)
					LayoutRowColSpanWidth(row2 as InlineContainerBox, table);
				else
					LayoutRowWidth(row2 as BlockBox2, table);

				hasMoreElements = enumerator.MoveNext();
				row2 = hasMoreElements ? enumerator.Current as LayoutBox : null;
			}

			return containerWidth;
		}

		/// <summary>
		/// Walks a row group for the shrink-to-fit pass, recursing into nested groups in order.
		/// </summary>
		private static void LayoutRowColSpanShrinkToFit(InlineContainerBox row, TableBox table)
		{
			IEnumerator enumerator = row.Children.GetEnumerator();

			bool hasMoreElements = enumerator.MoveNext();

			if (!hasMoreElements)
			{
				return;
			}

			LayoutBox element = (LayoutBox)enumerator.Current;

			while (hasMoreElements && element != null)
			{
				if (element is InlineContainerBox)
					LayoutRowColSpanShrinkToFit(element as InlineContainerBox, table);
				else
					LayoutRowShrinkToFit(element as BlockBox2, table);

				hasMoreElements = enumerator.MoveNext();
				element = hasMoreElements ? enumerator.Current as LayoutBox : null;
			}
		}

		/// <summary>
		/// Collects column minimum and maximum widths from one row. The cell's values are split
		/// evenly over the columns it spans, and each column keeps the largest value seen in any
		/// row. Example: a cell with min 80, max 200 and ColSpan 2 raises each of its columns to at
		/// least 40 and 100.
		/// </summary>
		private static void LayoutRowShrinkToFit(BlockBox2 row,
			TableBox table)
		{
			IEnumerator enumerator = row.Children.GetEnumerator();
			bool hasMoreElements = enumerator.MoveNext();

			if (!hasMoreElements)
			{
				return;
			}

			LayoutBox element = (LayoutBox)enumerator.Current;
			int currentColumn = 0;

			while (hasMoreElements && element != null && currentColumn < table.Columns.Count)
			{
				TableCellBox cellBox = element as TableCellBox;

				bool hasWidth = (cellBox.CssWidth > 0);
				float minWidth = cellBox.GetMinimumWidth();
				float maxWidth = cellBox.GetMaximumWidth();

				//get the column set where we would place the current cell
				TableRowBox firstColumn = table.Columns[currentColumn] as TableRowBox;

				// Skips columns covered by row spans from earlier rows, in the same way as
				// LayoutRowWidth.
				while (firstColumn.CellOffsetValue > 0 && table.Columns.Count > currentColumn + 1)
				{
					//col-spanning 
					firstColumn.CellOffsetValue--;
					currentColumn++;

					firstColumn = (TableRowBox)table.Columns[currentColumn];
				}

				int cellBoxColSpan = cellBox.ColSpan;
				firstColumn.FixedWidth =
					Math.Max(
						minWidth / (cellBoxColSpan),
						firstColumn.FixedWidth);

				firstColumn.AutoWidthValue =
					Math.Max(
						maxWidth / (cellBoxColSpan),
						firstColumn.AutoWidthValue);

				if (cellBox.RowSpan > 1)
				{
					// Each spanned column records the rows the cell still covers, so the following
					// rows skip those columns during this pass.
					firstColumn.CellOffsetValue = cellBox.RowSpan - 1;
				}

				int remainingRowSpan = cellBoxColSpan;
				// A cell with a CSS width marks its columns and stores its per-column minimum,
				// which the automatic layout later uses as those columns' width.
				firstColumn.IsLastRowValue |= hasWidth;

				if (hasWidth)
				{
					firstColumn.BaselineOffsetValue = minWidth / (cellBoxColSpan);
				}

				while (remainingRowSpan > 1)
				{
					//set the next column elements
					currentColumn++;
					firstColumn = (TableRowBox)table.Columns[currentColumn];

					firstColumn.FixedWidth =
						Math.Max(
							minWidth / (cellBoxColSpan),
							firstColumn.FixedWidth);

					firstColumn.AutoWidthValue =
						Math.Max(
							maxWidth / (cellBoxColSpan),
							firstColumn.AutoWidthValue);

					remainingRowSpan--;

					if (cellBox.RowSpan > 1)
					{
						firstColumn.CellOffsetValue = cellBox.RowSpan - 1;
					}

					//Handle special width case
					firstColumn.IsLastRowValue |= hasWidth;

					if (hasWidth)
					{
						firstColumn.BaselineOffsetValue = minWidth / (cellBoxColSpan);
					}
				}

				currentColumn++;

				hasMoreElements = enumerator.MoveNext();
				element = hasMoreElements ? enumerator.Current as LayoutBox : null;
			}

			// Unreached columns count down their row-span counters here too.
			while (currentColumn < table.Columns.Count)
			{
				TableRowBox column = table.Columns[currentColumn] as TableRowBox;

				if (column.CellOffsetValue > 0)
				{
					column.CellOffsetValue--;
				}

				currentColumn++;
			}
		}

		/// <summary>
		/// Walks a row group for the cell-assignment pass, recursing into nested groups in order.
		/// </summary>
		private static void LayoutRowColSpan(InlineContainerBox row, TableBox table)
		{
			IEnumerator enumerator = row.Children.GetEnumerator();

			bool hasMoreElements = enumerator.MoveNext();

			if (!hasMoreElements)
			{
				return;
			}

			LayoutBox element = (LayoutBox)enumerator.Current;

			while (hasMoreElements && element != null)
			{
				if (element is InlineContainerBox)
					LayoutRowColSpan(element as InlineContainerBox, table);
				else
					LayoutRow(element as BlockBox2, table);

				hasMoreElements = enumerator.MoveNext();
				element = hasMoreElements ? enumerator.Current as LayoutBox : null;
			}
		}

		/// <summary>
		/// Assigns one row's cells to columns. It adds each cell to its first column's Cells, sets
		/// ColumnIndex and RowIndex, and marks row-span counters. Nothing is measured here.
		/// </summary>
		private static void LayoutRow(BlockBox2 row, TableBox table)
		{
			IEnumerator enumerator = row.Children.GetEnumerator();
			bool hasMoreElements = enumerator.MoveNext();

			if (!hasMoreElements)
			{
				return;
			}

			LayoutBox element = (LayoutBox)enumerator.Current;

			int currentColumn = 0;
			int rowIndex = TableBox.GetRowIndex(table, row);

			while (hasMoreElements && element != null && currentColumn < table.Columns.Count)
			{
				TableCellBox cellBox = element as TableCellBox;

				//get the column set where we would place the current cell
				TableRowBox firstColumn = table.Columns[currentColumn] as TableRowBox;

				while (firstColumn.CellOffsetValue > 0 && table.Columns.Count > currentColumn + 1)
				{
					//col-spanning 
					firstColumn.CellOffsetValue--;
					currentColumn++;

					firstColumn = (TableRowBox)table.Columns[currentColumn];
				}

				//add the cell to the column 
				firstColumn.Cells.Add(cellBox);
				cellBox.ColumnIndex = currentColumn;
				cellBox.RowIndex = rowIndex;

				int cellBoxColSpan = cellBox.ColSpan;

				// Every column the cell spans receives the remaining row count, so the following
				// rows place their cells to the right of it.
				if (cellBox.RowSpan > 1)
				{
					firstColumn.CellOffsetValue = cellBox.RowSpan - 1;
				}

				int remainingRowSpan = cellBoxColSpan;

				while (remainingRowSpan > 1)
				{
					//set the next column elements
					currentColumn++;
					firstColumn = (TableRowBox)table.Columns[currentColumn];
					remainingRowSpan--;

					if (cellBox.RowSpan > 1)
					{
						firstColumn.CellOffsetValue = cellBox.RowSpan - 1;
					}
				}

				currentColumn++;

				hasMoreElements = enumerator.MoveNext();
				element = hasMoreElements ? enumerator.Current as LayoutBox : null;
			}

			if (currentColumn < table.Columns.Count)
			{
				while (currentColumn < table.Columns.Count)
				{
					TableRowBox firstColumn = table.Columns[currentColumn] as TableRowBox;

					if (firstColumn.CellOffsetValue > 0)
					{
						firstColumn.CellOffsetValue--;
					}

					currentColumn++;
				}
			}
		}

		/// <summary>
		/// The result of LayoutPagedBox. Hard is a forced break (also used when a box that avoids
		/// inner breaks is unfinished), Soft means the box did not finish on this page, and None
		/// means the box is done.
		/// </summary>
		private enum BreakType
		{
			Hard = 0,
			Soft = 1,
			None = 2
		}

		/// <summary>
		/// Sets the node and every descendant to All, except nodes already Complete, which keep
		/// their status.
		/// </summary>
		private static void MarkLaidOut(BoxLayoutNode status)
		{
			if (status.Status != BoxLayoutStatus.Complete)
			{
				status.Status = BoxLayoutStatus.All;
			}

			if (status.HasChildren)
			{
				foreach (BoxLayoutNode child in status.Children)
					MarkLaidOut(child);
			}
		}

		/// <summary>
		/// Decides how much of pagedBox belongs on the current page and records the result in
		/// boxStatus (All, Some or None) and in the ref arguments. Container children recurse with
		/// their own child status nodes; other children are checked one at a time.
		/// </summary>
		private static BreakType LayoutPagedBox(BoxContainer pagedBox, SizeF maxSize, ref GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus status, ref PointF offset, ref SizeF actualSize, BoxLayoutNode boxStatus, ref PointF bottomRight)
		{
			// A box already Complete from an earlier page is not laid out again.
			switch (boxStatus.Status)
			{
				case BoxLayoutStatus.Complete:
					return BreakType.None;
			}

			BlockBox block = pagedBox as BlockBox;
			PointF position = GetAbsolutePosition(pagedBox as LayoutBox);
			float relativeX = position.X;
			float relativeY = position.Y;
			LayoutBox box = pagedBox as LayoutBox;

			bool justSplit = false;

			// Example: a box at y 200 inside a container at y 1000 gives offset.Y = −1200, so the
			// page window starts at that box. justSplit records that this box opens the page,
			// which turns off the orphan check and avoidBreak.
			if ((status & GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.SomeContent) == 0)
			{
				//if no content is completely layed out, then the offset 
				//is the negative of the outermost block's y
				justSplit = true;
				offset.Y = -box.Location.Y;
				LayoutBox outer = box.Container as LayoutBox;
				while (outer != null)
				{
					offset.Y -= outer.Location.Y;
					outer = outer.Container as LayoutBox;
				}
			}

			//Look for page break
			if ((status & GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.SomeContent) != 0
				&& pagedBox != null
				&& pagedBox.PageBreakBefore == PageBreak.Always)
			{
				// A break before the box is honoured only when something is already on the page; a
				// box that opens a page causes no break.
				return BreakType.Hard;
			}

			//Lay out the box
			SizeF boxSize = box.Size;
			bool fits;
			int nextChildStatusIndex;

			// Boxes resuming from an earlier page do not update bottomRight.X.
			if (!IsPartiallyLaidOut(boxStatus))
			{
				if (FloatComparer.IsGreaterOrEqual(relativeX + boxSize.Width, -offset.X + maxSize.Width))
				{
					bottomRight.X = Math.Max(bottomRight.X, relativeX + boxSize.Width + offset.X);
				}
				else
				{
					bottomRight.X = -offset.X + maxSize.Width;
				}
			}

			if (FloatComparer.IsGreaterOrEqual(relativeY + boxSize.Height, -offset.Y + maxSize.Height))
			{
				bottomRight.Y = Math.Max(bottomRight.Y, relativeY + boxSize.Height + offset.Y);
			}

			if (!IsPartiallyLaidOut(boxStatus))
			{
				// Boxes whose content can overflow skip the whole-box check and always go on to
				// the child loop.
				if (pagedBox == null || !pagedBox.ContentCanOverflow)
				{
					// When this check on the box's bottom succeeds, the whole box and its
					// descendants are accepted without visiting the children.
					fits = FloatComparer.IsGreaterOrEqual(relativeY + boxSize.Height, -offset.Y + maxSize.Height);
					if (fits)
					{
						//box is loaded completely
						MarkLaidOut(boxStatus);
						status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.SomeContent;
						actualSize.Width = Math.Max(actualSize.Width, relativeX + boxSize.Width + offset.X);
						actualSize.Height = Math.Max(actualSize.Height, relativeY + boxSize.Height + offset.Y);
						bottomRight.Y = Math.Max(bottomRight.Y, relativeY + boxSize.Height + offset.Y);

						//check if there is a page break after this
						if (pagedBox != null && pagedBox.PageBreakAfter == PageBreak.Always)
						{
							return BreakType.Hard;
						}

						return BreakType.None;
					}
				}

				// When the check on the box's top fails, the whole box is deferred with status
				// None.
				fits = FloatComparer.IsGreaterOrEqual(relativeY, -offset.Y + maxSize.Height);
				if (!fits)
				{
					boxStatus.Status = BoxLayoutStatus.None;
					return BreakType.Soft;
				}
			}

			// nextChildStatusIndex counts only container children that have children, so
			// boxStatus.Children lines up with those children in order. Other children are checked
			// from StartPosition onward.
			nextChildStatusIndex = 0;
			int childStatusIndex = boxStatus.StartPosition;
			bool anyChildLayedOut = false;
			bool completelyLayedOut = true;
			int orphanLimit = 0;
			int widowLimit = 0;
			int orphans = 0;
			bool avoidBreak = false;

			if (pagedBox != null)
			{
				orphanLimit = pagedBox.OrphanMinimum;
				widowLimit = pagedBox.WidowMinimum;
				// avoidBreak follows the PageBreakInside setting of the box, except on a page that
				// starts with it, which keeps a box from being deferred for ever.
				avoidBreak = (pagedBox.PageBreakInside == PageBreak.Avoid) && !justSplit;
			}

			bool forcedBreakEncountered = false;

			for (int childIndex = 0; childIndex < pagedBox.SortedChildren.Count; childIndex++)
			{
				LayoutBox child = pagedBox.SortedChildren[childIndex];

				BoxContainer childBox = child as BoxContainer;

				if (childBox != null && childBox.SortedChildren.Count > 0)
				{
					// Child nodes already Complete are not laid out again, but the index still
					// advances.
					if (nextChildStatusIndex < boxStatus.Children.Count
						&& (boxStatus.Children[nextChildStatusIndex]).Status != BoxLayoutStatus.Complete)
					{
						BreakType childBreak = LayoutPagedBox(childBox, maxSize, ref status, ref offset, ref actualSize, boxStatus.Children[nextChildStatusIndex], ref bottomRight);

						switch (childBreak)
						{
							case BreakType.Soft:
								completelyLayedOut = false;
								break;
							case BreakType.None:
							{
								actualSize.Width = Math.Max(actualSize.Width, relativeX + boxSize.Width + offset.X);
								actualSize.Height = Math.Max(actualSize.Height, relativeY + boxSize.Height + offset.Y);
								anyChildLayedOut = true;
								boxStatus.EndPosition = Math.Max(boxStatus.EndPosition, childIndex);

								if (FloatComparer.IsGreaterOrEqual(relativeY + child.Location.Y + child.Size.Height, -offset.Y + maxSize.Height))
								{
									bottomRight.Y = Math.Max(bottomRight.Y, relativeY + child.Location.Y + child.Size.Height + offset.Y);
								}
								break;
							}
							case BreakType.Hard:
							{
								// After a forced break inside a child, this node's status is
								// recomputed from its children. The loop still goes on, and the
								// method returns Hard after it.
								completelyLayedOut = !boxStatus.Children.Any(x => x.Status == BoxLayoutStatus.None || x.Status == BoxLayoutStatus.Some);
								anyChildLayedOut = boxStatus.Children.Any(x => x.Status != BoxLayoutStatus.None);
								boxStatus.EndPosition = Math.Max(boxStatus.EndPosition, childIndex);
								boxStatus.Status = (completelyLayedOut ? BoxLayoutStatus.All
									: anyChildLayedOut ? BoxLayoutStatus.Some
									: BoxLayoutStatus.None);
								forcedBreakEncountered = true;
								break;
							}
						}
					}

					nextChildStatusIndex++;
				}
				else
				{
					// With avoidBreak, no single child is accepted, so the box ends incomplete and
					// the method returns Hard, moving the box to the next page.
					if (avoidBreak)
					{
						completelyLayedOut = false;
					}
					else if (childIndex >= childStatusIndex)
					{
						// When the block has no more lines than the larger of widowLimit and
						// orphans, the full block is checked again. On success the loop ends;
						// otherwise the block is marked incomplete.
						if (block != null
							&& (Math.Max(widowLimit, orphans) >= block.Lines.Count))
						{
							fits = FloatComparer.IsGreaterOrEqual(relativeY + boxSize.Height,
								-offset.Y + maxSize.Height);

							if (fits)
							{
								break;
							}

							completelyLayedOut = false;
						}

						// If nothing has been placed on this page yet, the window is re-anchored
						// at this child's absolute top.
						if ((status & GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.SomeContent) == 0)
						{
							//if no content is completely layed out, then the offset 
							//is the negative of the outermost block's y
							offset.Y = -child.Location.Y;
							LayoutBox outer = child.Container as LayoutBox;
							while (outer != null)
							{
								offset.Y -= outer.Location.Y;
								outer = outer.Container as LayoutBox;
							}
						}

						boxSize = child.Size;
						fits = FloatComparer.IsGreaterOrEqual(relativeY + (child.Location.Y + boxSize.Height),
							-offset.Y + maxSize.Height);

						// ForceToSplit lets a child that fails the check be accepted anyway. Each
						// accepted child sets SomeContent, extends actualSize, moves EndPosition
						// to itself and counts toward orphans.
						if (fits || child.ForceToSplit(maxSize.Height))
						{
							//at least part of the box is being accepted				 
							status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.SomeContent;

							actualSize.Width = Math.Max(actualSize.Width, relativeX + boxSize.Width
								+ offset.X);
							actualSize.Height = Math.Max(actualSize.Height, relativeY
								+ (child.Location.Y + boxSize.Height) + offset.Y);

							if (anyChildLayedOut)
							{
								if (FloatComparer.IsGreaterOrEqual(relativeY + child.Location.Y + child.Size.Height, -offset.Y + maxSize.Height))
								{
									bottomRight.Y = Math.Max(bottomRight.Y, relativeY + child.Location.Y + child.Size.Height + offset.Y);
								}
							}

							boxStatus.Status = BoxLayoutStatus.Some;
							boxStatus.EndPosition = childIndex;
							anyChildLayedOut = true;
							orphans++;
						}
						else
						{
							completelyLayedOut = false;
							// When fewer lines than orphanLimit were accepted and the box does not
							// open the page, the box gives up all its lines. Example: with
							// orphanLimit 2 and only 1 line accepted, EndPosition becomes −1 and
							// the status None, so that line moves on with the rest.
							if (orphans < orphanLimit && !justSplit)
							{
								boxStatus.EndPosition = -1;

								boxStatus.Status = BoxLayoutStatus.None;

								break;
							}
						}
					}
				}
			}

			if (forcedBreakEncountered)
			{
				return BreakType.Hard;
			}

			if (boxStatus.HasChildren)
			{
				// When child nodes exist, the final status comes from them rather than from the
				// flags set in the loop.
				completelyLayedOut = !boxStatus.Children.Any(x => x.Status == BoxLayoutStatus.None || x.Status == BoxLayoutStatus.Some);
				anyChildLayedOut = boxStatus.Children.Any(x => x.Status != BoxLayoutStatus.None);
			}

			boxStatus.Status = (completelyLayedOut ? BoxLayoutStatus.All
				: anyChildLayedOut ? BoxLayoutStatus.Some
				: BoxLayoutStatus.None);

			if (boxStatus.Status != BoxLayoutStatus.All)
			{
				if (avoidBreak)
				{
					return BreakType.Hard;
				}
				return BreakType.Soft;
			}

			return BreakType.None;
		}

		/// <summary>
		/// Pages one report item's content. A horizontal call with a continuing range only moves
		/// the horizontal window; any other call lays out the boxes, and the result range carries
		/// the updated status and offset for the next call.
		/// </summary>
		internal static LayoutResult LayoutContentRange(FormattedTextRange content, GrapeCity.QuaveRen.Extensibility.Layout.LayoutDirection direction, SizeF maxSize, ref bool firstPass)
		{
			bool horizontalLayout = ((direction & GrapeCity.QuaveRen.Extensibility.Layout.LayoutDirection.Horizontal) != 0);

			PointF offset = PointF.Empty;

			SizeF actualSize = SizeF.Empty;

			GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus status = GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.None;

			if (horizontalLayout && (firstPass || content.HorizontalStart >= 0))
			{
				//See if Forced Page Break
				if (firstPass)
				{
					firstPass = false;
					// The first horizontal pass returns the whole report item size, converted with
					// ToTwips, as Complete without laying anything out.
					return new LayoutResult(content, GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete, new SizeF(content.ReportItem.Width.ToTwips(), content.ReportItem.Height.ToTwips()));
				}

				//Set the offset
				offset = content.Offset;
				actualSize = content.ActualSize;

				float previousStartHorizontalRange = content.HorizontalStart;
				float previousEndHorizontalRange = content.HorizontalWidth;

				// ContinueHorizontally is set when actualSize.Width is less than HorizontalStart +
				// HorizontalWidth. Example: width 800 with start 0 and horizontal width 1000 gives
				// −200, so it is set.
				if (FloatComparer.IsLessThan(actualSize.Width - (previousStartHorizontalRange + previousEndHorizontalRange), 0))
				{
					status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.ContinueHorizontally;
					if ((status & GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete) != 0)
					{
						status &= ~GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete;
					}
					status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.SomeContent;
				}
				else
				{
					if (!content.HasMoreVertical)
					{
						status = GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete;
					}
					else
					{
						status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.SomeContent;
					}
				}

				return new LayoutResult(
						  new FormattedTextRange(content.Range, content.ReportItem, content.BoxStatus, offset, previousStartHorizontalRange,
						  previousEndHorizontalRange, content.HasMoreVertical, actualSize),
						  status, new SizeF(Math.Min(maxSize.Width, previousEndHorizontalRange), maxSize.Height)
						  );
			}

			firstPass = false;

			// Layout works on a clone of the range's BoxStatus, and the clone goes into the
			// returned range.
			BoxLayoutNode leftoverPageStatus = content.BoxStatus.Clone() as BoxLayoutNode;

			// Layout the children
			// Since we cache the box layout, when a break occurs it continues from the left over page status stored in the range.
			if (content.ReportItem.ContainingBlock != null)
			{
				PointF bottomRight = PointF.Empty;
				FlowLayout.LayoutPagedBox(content.ReportItem.ContainingBlock, maxSize, ref status, ref offset, ref actualSize, leftoverPageStatus, ref bottomRight);
			}

			//make sure the page width ends at the max size
			if (actualSize.Width > content.ReportItem.Width.ToTwips())
			{
				// The laid-out width is capped at the report item width.
				actualSize.Width = content.ReportItem.Width.ToTwips();
			}

			if (leftoverPageStatus.Status == BoxLayoutStatus.All)
			{
				// A fully laid-out tree replaces every flag with Complete; otherwise both
				// ContinueVertically and ForcedVerticalPageBreak are set.
				status = GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete;
			}
			else
			{
				status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.ContinueVertically
					| GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.ForcedVerticalPageBreak;
			}

			//break
			if (FloatComparer.IsLessThan(actualSize.Width, maxSize.Width))
			{
				// Content narrower than the page returns a horizontal window of 0 to
				// maxSize.Width. Its HasMoreVertical argument comes from ForcedVerticalPageBreak,
				// so a later horizontal call takes the early path above.
				float startRange = 0;
				float endRange = maxSize.Width;

				status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.ContinueHorizontally;
				if ((status & GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete) != 0)
				{
					status &= ~GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete;
				}
				status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.SomeContent;

				return new LayoutResult(
						new FormattedTextRange(content.Range, content.ReportItem,
						leftoverPageStatus, offset,
						startRange, endRange, (status & GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.ForcedVerticalPageBreak) != 0,
						actualSize),
						status, new SizeF(maxSize.Width, Math.Min(maxSize.Height, actualSize.Height))
						);
			}
			else
			{
				// The short constructor carries only the status tree and offset; the size is the
				// laid-out size.
				return new LayoutResult(
							new FormattedTextRange(content.Range, content.ReportItem,
							leftoverPageStatus, offset),
							status, new SizeF(actualSize.Width, actualSize.Height)
							);
			}
		}

		/// <summary>
		/// Works like LayoutContentRange, but a horizontal call with a continuing range sets its
		/// flags and then still lays out the boxes. Afterwards it adjusts the range's EndHorzRange,
		/// EndVertRange and Range in place before building the result.
		/// </summary>
		internal static LayoutResult LayoutRange(FormattedTextRange range, GrapeCity.QuaveRen.Extensibility.Layout.LayoutDirection direction, SizeF maxSize, ref bool firstPass)
		{
			bool horizontalLayout = ((direction & GrapeCity.QuaveRen.Extensibility.Layout.LayoutDirection.Horizontal) != 0);

			GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus status = GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.None;
			PointF offset = PointF.Empty;
			SizeF actualSize = SizeF.Empty;

			bool reduceEndHorzRange = false;

			float startHorzRange = range.HorizontalStart;
			// startVertRange holds HorizontalWidth and is passed back in the same position it came
			// from.
			float startVertRange = range.HorizontalWidth;

			if (horizontalLayout)
			{
				//See if Forced Horizontal Page Break
				if (firstPass || range.HorizontalStart >= 0)
				{
					if (firstPass)
					{
						firstPass = false;
						return new LayoutResult(range, GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete, new SizeF(range.ReportItem.Width.ToTwips(), range.ReportItem.Height.ToTwips()));
					}
					else
					{
						//Set the offset
						offset = range.Offset;
						actualSize = range.ActualSize;

						if (FloatComparer.IsLessThan(actualSize.Width - (startHorzRange + startVertRange), 0))
						{
							status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.ContinueHorizontally;
							if ((status & GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete) != 0)
							{
								status &= ~GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete;
							}
							status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.SomeContent;
						}
						// Done with the whole table
						else if (!range.HasMoreVertical)
						{
							status = GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete;
						}
						else
						{
							status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.SomeContent;
						}
					}
				}
			}

			firstPass = false;

			PointF bottomRight = PointF.Empty;
			BoxLayoutNode offsetStatus = range.BoxStatus.Clone() as BoxLayoutNode;

			// Layout the children
			// Since we cache the box layout, when a break occurs it continues from the left over page status stored in the range.
			if (range.ReportItem.ContainingBlock != null)
			{
				FlowLayout.LayoutPagedBox(range.ReportItem.ContainingBlock, maxSize, ref status, ref offset, ref actualSize, offsetStatus, ref bottomRight);
			}

			//make sure the page width ends at the max size
			if (actualSize.Width > range.ReportItem.Width.ToTwips())
			{
				// The width is capped only when the report item's Width is defined.
				if (!range.ReportItem.Width.IsUndefined)
				{
					actualSize.Width = range.ReportItem.Width.ToTwips();
				}
			}

			if (!horizontalLayout)
			{
				// Vertical status flags are set only for calls that are not horizontal.
				if (offsetStatus.Status == BoxLayoutStatus.All)
				{
					status = GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete;
				}
				else
				{
					status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.ContinueVertically
						| GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.ForcedVerticalPageBreak;
				}
			}

			// The full extent adds the offset's distance to the laid-out size. Example: offset.Y
			// −1200 and height 900 give 2100.
			SizeF size = new SizeF(Math.Abs(offset.X) + actualSize.Width, Math.Abs(offset.Y) + actualSize.Height);

			// An end of 0 or less is treated as unset and takes the full extent.
			if (range.EndHorzRange <= 0)
			{
				range.EndHorzRange = size.Width;
			}

			if (range.EndVertRange <= 0)
			{
				range.EndVertRange = size.Height;
			}

			SizeF boxRange = new SizeF(range.EndHorzRange - range.StartHorzRange,
				range.EndVertRange - range.StartVertRange);

			// A range wider than the page is cut to one page width from StartHorzRange, and this
			// is recorded in reduceEndHorzRange.
			if (maxSize.Width > 0 && boxRange.Width > maxSize.Width)
			{
				boxRange.Width = maxSize.Width;
				range.EndHorzRange = range.StartHorzRange + maxSize.Width;
				reduceEndHorzRange = true;
			}

			// Unless the direction is purely horizontal or the width was cut, the horizontal end
			// is reset to −1; otherwise the vertical end is reset.
			if (direction != GrapeCity.QuaveRen.Extensibility.Layout.LayoutDirection.Horizontal && !reduceEndHorzRange)
			{
				range.EndHorzRange = -1;
			}
			else
			{
				range.EndVertRange = -1;
			}

			if (maxSize.Height > 0 && boxRange.Height > maxSize.Height)
			{
				boxRange.Height = maxSize.Height;
				// A range taller than the page ends at the lowest bottom recorded by
				// LayoutPagedBox, measured from the offset.
				range.EndVertRange = bottomRight.Y - offset.Y;
			}

			if (FloatComparer.IsLessThan(range.EndHorzRange, size.Width))
			{
				if (direction == GrapeCity.QuaveRen.Extensibility.Layout.LayoutDirection.Horizontal && range.EndVertRange > 0)
				{
					// In a purely horizontal call the range is replaced by a StaticRange ending at
					// EndVertRange.
					range.Range = new FormattedTextRange.StaticRange(range.EndVertRange);
				}
				else
				{
					range.EndHorzRange = -1;
				}
			}

			if (FloatComparer.IsLessOrEqual(range.EndVertRange, size.Height))
			{
				range.EndVertRange = -1;
			}

			// After these checks, each end is either −1 or lies beyond the full extent.
			if (FloatComparer.IsLessOrEqual(range.EndHorzRange, size.Width))
			{
				range.EndHorzRange = -1;
			}

			if (horizontalLayout)
			{
				// The horizontal result keeps the input range's BoxStatus rather than the laid-out
				// clone, and reports the full maxSize.
				return new LayoutResult(
						  new FormattedTextRange(range.Range, range.ReportItem,
						  range.BoxStatus, offset, startHorzRange, startVertRange, range.HasMoreVertical,
						  actualSize),
						  status, new SizeF(maxSize.Width, maxSize.Height)
						  );
			}
			else
			{
				// Content narrower than a positive page width is continued horizontally, as in
				// LayoutContentRange, but with the full maxSize as the size.
				if (maxSize.Width > 0 && FloatComparer.IsLessThan(actualSize.Width, maxSize.Width))
				{
					float startRange = 0;
					float endRange = maxSize.Width;

					status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.ContinueHorizontally;
					if ((status & GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete) != 0)
					{
						status &= ~GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.Complete;
					}
					status |= GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.SomeContent;

					return new LayoutResult(
						 new FormattedTextRange(
						 range.Range,
						 range.ReportItem,
						 offsetStatus, offset,
						 startRange, endRange,
						 ((status & GrapeCity.QuaveRen.Extensibility.Layout.LayoutStatus.ForcedVerticalPageBreak) != 0),
						 actualSize
						 ),
						 status, new SizeF(maxSize.Width, maxSize.Height)
						 );
				}
				else
				{
					return new LayoutResult(
						new FormattedTextRange(range.Range, range.ReportItem,
						offsetStatus, offset),
						status, new SizeF(actualSize.Width, actualSize.Height)
						);
				}
			}
		}

		/// <summary>
		/// Y includes the box's own Location.Y and those of all its containers, while X adds only
		/// the containers' X. Example: a box at (30, 40) inside a container at (100, 500) gives
		/// (100, 540).
		/// </summary>
		private static PointF GetAbsolutePosition(LayoutBox box)
		{
			PointF absolutePosition = PointF.Empty;

			absolutePosition.Y = box.Location.Y;

			LayoutBox outer = box.Container as LayoutBox;

			while (outer != null)
			{
				absolutePosition.X += outer.Location.X;
				absolutePosition.Y += outer.Location.Y;
				outer = outer.Container as LayoutBox;
			}

			return absolutePosition;
		}

		/// <summary>
		/// Complete counts as partly laid out and None does not. Any other node counts when it
		/// resumed mid-box (MaxPosition ≥ 0 and StartPosition &gt; 0) or when any descendant
		/// counts. LayoutPagedBox uses this to skip its whole-box checks for resumed boxes.
		/// </summary>
		private static bool IsPartiallyLaidOut(BoxLayoutNode status)
		{
			switch (status.Status)
			{
				case BoxLayoutStatus.Complete:
					return true;
				case BoxLayoutStatus.None:
					return false;
			}

			if (status.MaxPosition >= 0 && status.StartPosition > 0)
			{
				return true;
			}

			if (status.HasChildren)
			{
				foreach (BoxLayoutNode child in status.Children)
				{
					if (IsPartiallyLaidOut(child))
						return true;
				}
			}

			return false;
		}
	}
}
