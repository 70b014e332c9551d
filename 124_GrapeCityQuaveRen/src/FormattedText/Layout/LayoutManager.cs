/*
 * Lays out trees of formatted-text boxes in three stages: inline and block flows are filled into
 * line boxes, table columns get fixed or automatic widths and their cells are placed, and the
 * laid-out content is split across pages. Inline layout walks a box enumerator recursively and
 * pulls floated and absolutely positioned blocks out of the flow through the IFlow. It then adds
 * the other boxes to line boxes, and whatever part of a box does not fit is carried onto the next
 * line. Table layout first assigns every cell a column index, tracking row spans with per-column
 * Spanned counters that each following row decrements, then derives column widths and measures the
 * cells row by row. Paging walks a BoxStatus tree that runs parallel to the boxes, records how
 * much of each box fits within the page height, and wraps the outcome into LayoutResult values for
 * vertical and horizontal continuation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using SvgCss = GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	/// <summary>
	/// Every method is static and passes layout state through its arguments: the IFlow, the boxes
	/// themselves, the column counters on the table and the BoxStatus trees.
	/// </summary>
	internal class LayoutManager
	{
		/// <summary>
		/// Adds boxes to the controller. Computes and generates line boxes.
		/// </summary>
		/// <param name="boxes">A list of boxes to layout</param>
		internal static LineBox AddBoxesToLine(IFlow flow, LineBox currentLine, IEnumerator/*<Box>*/ boxes)
		{
			// The enumerator is advanced before anything is read; if it is empty the caller's line
			// comes back unchanged, so an open line survives an element with no children.
			bool isNext = boxes.MoveNext();
			if (!isNext)
				return currentLine;

			// Clearance is applied only to the first box, and only when a line is already open;
			// SetClearance may commit that line and replace it through the ref parameter.
			Box childBox = (Box)boxes.Current;
			if ((childBox != null) && (currentLine != null))
			{
				SvgCss.ICssStyleDeclaration computedStyle = childBox.ComputedStyle();
				SetClearance(flow, childBox, computedStyle, ref currentLine);
			}
			// On every pass childBox is either a box not yet placed or the remainder that AddBox
			// handed back, which must go onto a fresh line; the enumerator moves on only once a
			// box is fully consumed.
			while (isNext && childBox != null)
			{
				SvgCss.ICssStyleDeclaration computedStyle = childBox.ComputedStyle();
                // A ContainingBlock with children is either taken out of the flow (float or
                // absolute/fixed position) or flattened: its children join the same line stream.
                // Other boxes with children fall through and are measured like leaves.
                if (childBox.HasChildren) // Containing block
                {
                    if (childBox is ContainingBlock)
                    {
                        if (CheckFlowAndAbsolute(flow, (ContainingBlock)childBox, computedStyle))
                        {
                            isNext = boxes.MoveNext();
                            if (isNext)
                                childBox = boxes.Current as Box;
                            else
                                childBox = null;
                            continue;
                        }
                        else
                        {
                            childBox.PrepareToLayout();
                            // The recursion receives the open line and returns the line still open
                            // after the block's children, so the following siblings continue on
                            // the same line.
                            currentLine = GrapeCity.QuaveRen.FormattedText.Layout.LayoutManager.AddBoxesToLine(flow, currentLine, ((ContainingBlock)childBox).Children.GetEnumerator());
                            isNext = boxes.MoveNext();
                            if (isNext)
                                childBox = boxes.Current as Box;
                            else
                                childBox = null;
                            continue;
                        }
                    }
                }
                // The box is measured against the flow's maximum size before it is floated or
                // added to a line, so its size is known at either point.
                childBox.Measure(flow.MaxSize);

				string floatDesired = computedStyle.GetPropertyValue("float");
				// A float is honoured only when the box's container is not itself floated; the
				// children of a floated box stay inline in that box. A floated ContainingBlock
				// lays out its own children first, with itself as the flow.
				if ("left".Equals(floatDesired, StringComparison.InvariantCultureIgnoreCase) &&
				    !(childBox.Container is Box && ((Box)childBox.Container).FloatLocation != FloatLocation.None))
				{
					childBox.FloatLocation = FloatLocation.Left;
					if (childBox is ContainingBlock)
						GrapeCity.QuaveRen.FormattedText.Layout.LayoutManager.LayoutInline((ContainingBlock)childBox);

					flow.EstablishFloatBox(childBox);

					isNext = boxes.MoveNext();
					childBox = isNext ? boxes.Current as Box : null;
				}
				else if ("right".Equals(floatDesired, StringComparison.InvariantCultureIgnoreCase) &&
				         !(childBox.Container is Box && ((Box)childBox.Container).FloatLocation != FloatLocation.None))
				{
					childBox.FloatLocation = FloatLocation.Right;
					if (childBox is ContainingBlock)
						GrapeCity.QuaveRen.FormattedText.Layout.LayoutManager.LayoutInline((ContainingBlock)childBox);

					flow.EstablishFloatBox(childBox);

					isNext = boxes.MoveNext();
					childBox = isNext ? boxes.Current as Box : null;
				}
				else
				{
					// When no line is open, one is requested for this box. A BreakBox is added and
					// the line is committed at once, so a break always ends the line even if
					// nothing else is on it.
					if (currentLine == null)
					{
						currentLine = flow.RequestLineBox(childBox);
						if (childBox is BreakBox) // element of <br> tag
						{
							childBox = currentLine.AddBox(childBox);
							flow.CommitLineBox(currentLine, true);
							currentLine = null;

							isNext = boxes.MoveNext();
							childBox = isNext ? boxes.Current as Box : null;
						}
						else
						{
							// AddBox returns null when the whole box fitted. A non-null result is
							// what is left to place, so the line is committed and the loop retries
							// that remainder on a new line without advancing the enumerator.
							childBox = currentLine.AddBox(childBox);
							if (null != childBox)
							{
								flow.CommitLineBox(currentLine, true);
								currentLine = null;
							}
							else
							{
								isNext = boxes.MoveNext();
								childBox = isNext ? boxes.Current as Box : null;
							}
						}
					}
					else
					{
                        // The line height the box asks for, taken from its computed style and
                        // element, is truncated to whole units and compared with the open line's
                        // height.
                        int lineHeight = (int) LineBox.DetermineLineHeight(computedStyle, childBox.Content.Element,
                            childBox.PseudoSelectors);
                        if (lineHeight > currentLine.Size.Height)
						{
							float oldHeight = currentLine.Size.Height;
							currentLine = flow.ResizeLineBox(currentLine, childBox,
							                                 new SizeF(currentLine.Size.Width, lineHeight));

							// A taller BreakBox only resizes the line to its height and commits
							// it; the break box itself is not added.
							if (childBox is BreakBox)
							{
								flow.CommitLineBox(currentLine, true);
								currentLine = null;
								isNext = boxes.MoveNext();
								childBox = isNext ? boxes.Current as Box : null;
							}
							else
							{
								childBox = currentLine.AddBox(childBox);
								if (childBox != null)
								{
									currentLine = flow.ResizeLineBox(currentLine, childBox,
									                                 new SizeF(currentLine.Size.Width, oldHeight));
									flow.CommitLineBox(currentLine, true);
									currentLine = null;
								}
								else
								{
									isNext = boxes.MoveNext();
									childBox = isNext ? boxes.Current as Box : null;
								}
							}
						}
						else if (childBox is BreakBox)
						{
							flow.CommitLineBox(currentLine, true);
							currentLine = null;
						    isNext = boxes.MoveNext();
						    childBox = isNext ? boxes.Current as Box : null;
						}
						else
						{
							childBox = currentLine.AddBox(childBox);
							if (childBox == null)
							{
								isNext = boxes.MoveNext();
								childBox = isNext ? boxes.Current as Box : null;
							}
							else
							{
								flow.CommitLineBox(currentLine, true);
								currentLine = null;
							}
						}
					}
				}
			}
			// The line that is still open (or null) goes back to the caller, which either
			// continues it or commits it, as LayoutInline does.
			return currentLine;
		}

		/// <summary>
		/// Returns true when the block was taken out of normal flow, by floating or by
		/// absolute/fixed position, so the caller must skip it. Float is tested first, so a box
		/// that is both floated and positioned is handled as a float.
		/// </summary>
		static bool CheckFlowAndAbsolute(IFlow flow, ContainingBlock box, SvgCss.ICssStyleDeclaration computedStyle)
		{
			string floatDesired = computedStyle.GetPropertyValue("float");

			if ("left".Equals(floatDesired, StringComparison.InvariantCultureIgnoreCase))
			{
				box.FloatLocation = FloatLocation.Left;
				box.Measure(flow.MaxSize);

				flow.EstablishFloatBox(box);
				return true;
			}
			else if ("right".Equals(floatDesired, StringComparison.InvariantCultureIgnoreCase))
			{
				box.FloatLocation = FloatLocation.Right;
				box.Measure(flow.MaxSize);

				flow.EstablishFloatBox(box);
				return true;
			}

			// For absolute and fixed boxes the offsets are read from the computed style; any side
			// whose value is not a length (for example auto) stays 0 and counts as not specified.
			string position = computedStyle.GetPropertyValue("position");
			if ("absolute".Equals(position, StringComparison.InvariantCultureIgnoreCase) ||
				"fixed".Equals(position, StringComparison.InvariantCultureIgnoreCase))
			{
				box.Measure(flow.MaxSize);
				bool rightSpecified = false;
				bool leftSpecified = false;
				bool bottomSpecified = false;
				bool topSpecified = false;
				float top = 0;
				float left = 0;
				float right = 0;
				float bottom = 0;
				// A percentage top is resolved against the container's maximum height;
				// GetFloatValue yields the number before the percent sign, hence the division by
				// 100. Example: container 1440 twips high, top 25% gives 1440 * 25 / 100 = 360.
				// Other lengths are converted straight to twips.
				SvgCss.ICssValue value = computedStyle.GetPropertyCssValue("top");
				if ((null != value) && (value is SvgCss.CssPrimitiveLengthValue))
				{
					if (((SvgCss.CssPrimitiveLengthValue)value).PrimitiveType ==
						SvgCss.CssPrimitiveType.Percentage)
					{
						top = (float)(box.Container.MaxSize.Height *
									  ((SvgCss.CssPrimitiveLengthValue)value).
										  GetFloatValue(SvgCss.CssPrimitiveType.Percentage));
						top = top / 100;
						topSpecified = true;
					}
					else
					{
						top = ((SvgCss.CssPrimitiveLengthValue)value).ToTwips();
						topSpecified = true;
					}
				}

				value = computedStyle.GetPropertyCssValue("bottom");
				if ((null != value) && (value is SvgCss.CssPrimitiveLengthValue))
				{
					if (((SvgCss.CssPrimitiveLengthValue)value).PrimitiveType ==
						SvgCss.CssPrimitiveType.Percentage)
					{
						bottom = (float)(box.Container.MaxSize.Height *
										 ((SvgCss.CssPrimitiveLengthValue)value).
											 GetFloatValue(SvgCss.CssPrimitiveType.Percentage));
						bottom = bottom / 100;
						bottomSpecified = true;
					}
					else
					{
						bottom = ((SvgCss.CssPrimitiveLengthValue)value).ToTwips();
						bottomSpecified = true;
					}
				}

				// Left and right have no percentage branch; every length value is converted with
				// ToTwips as it stands.
				value = computedStyle.GetPropertyCssValue("left");
				if ((null != value) && (value is SvgCss.CssPrimitiveLengthValue))
				{
					left = ((SvgCss.CssPrimitiveLengthValue)value).ToTwips();
					leftSpecified = true;
				}

				value = computedStyle.GetPropertyCssValue("right");
				if ((null != value) && (value is SvgCss.CssPrimitiveLengthValue))
				{
					right = ((SvgCss.CssPrimitiveLengthValue)value).ToTwips();
					rightSpecified = true;
				}

				// Missing offsets are derived from the opposite side only when the parent is a Box
				// with a non-empty maximum size. Example: parent width 10000, right 500, box width
				// 2000 gives left = 7500. The top is derived from the parent's ChildSize height
				// rather than its MaxSize.
				if (box.Parent is Box)
				{
					if (!box.Parent.MaxSize.IsEmpty)
					{
						if (rightSpecified)
						{
							if (!leftSpecified)
								left = (box.Parent).MaxSize.Width - right -
									   box.Size.Width;
						}
						else
						{
							// Nothing need be done.
						}
						if (bottomSpecified)
						{
							if (!topSpecified)
								top = ((Box)box.Parent).ChildSize.Height -
									  bottom - box.Size.Height;
						}
						else
						{
							// Nothing need be done.
						}
					}
				}

				// The box keeps the computed location and is registered with the flow as
				// positioned, outside the line boxes.
				box.Location = new PointF(left, top);
				flow.EstablishPositionedBox(box);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps the clear property onto box.Clearance. A value other than none, left, right or both
		/// leaves Clearance as it was but still goes on to the request below.
		/// </summary>
		static void SetClearance(IFlow flow, Box box, SvgCss.ICssStyleDeclaration computedStyle, ref LineBox currentLine)
		{
			string clear = computedStyle.GetPropertyValue("clear");
			if (!"none".Equals(clear, StringComparison.InvariantCultureIgnoreCase))
			{
				if ("left".Equals(clear, StringComparison.InvariantCultureIgnoreCase))
					box.Clearance = Clearance.Left;
				else if ("right".Equals(clear, StringComparison.InvariantCultureIgnoreCase))
					box.Clearance = Clearance.Right;
				else if ("both".Equals(clear, StringComparison.InvariantCultureIgnoreCase))
					box.Clearance = Clearance.Both;

				// With a line open, a true answer from the flow means clearance applies here: that
				// line is committed and a new one is requested for this box. The ref parameter
				// hands the new line back to the caller.
				if (currentLine != null)
				{
					if (flow.RequestFloatClearance(box.Clearance))
					{
						flow.CommitLineBox(currentLine, true);
						currentLine = flow.RequestLineBox(box);
					}
				}
			}
		}

		/// <summary>
		/// Computes the layout of all flow boxes in the container.
		/// </summary>
		public static void LayoutInline(IFlow flow)
		{
			// AddBoxesToLine commits the lines it closes with true; the last line it leaves open
			// is committed here with false.
			LineBox currentLine = null;
			IEnumerator enumerator = flow.Children.GetEnumerator() as IEnumerator;

			currentLine = AddBoxesToLine(flow, null, enumerator);
			if (null != currentLine)
				flow.CommitLineBox(currentLine, false);
		}

		/// <summary>
		/// Computes the block layout of all the children in the container.
		/// </summary>
		public static void LayoutBlock(IFlow flow)
		{
		    // Each child gets a line box of its own, stacked vertically; blockTop holds the bottom
		    // edge of the line committed last.
		    LineBox currentLine = null;

			IEnumerator enumerator = flow.Children.GetEnumerator();
			bool hasBox = enumerator.MoveNext();
			if (!hasBox)
				return;
			Box childBox = (Box)enumerator.Current;

		    float blockTop = 0;
			while (hasBox && childBox != null)
			{
				// Only a ContainingBlock is checked for clear, float and absolute position; other
				// boxes always stay in the block flow.
				if (childBox is ContainingBlock)
				{
					SvgCss.ICssStyleDeclaration computedStyle = childBox.ComputedStyle();
					SetClearance(flow, childBox, computedStyle, ref currentLine);
					if (CheckFlowAndAbsolute(flow, (ContainingBlock)childBox, computedStyle))
					{
						hasBox = enumerator.MoveNext();
						childBox = hasBox ? enumerator.Current as Box : null;
						continue;
					}
				}

				// The child is placed at x = 0 below the previous block, measured, and given a
				// line that is committed at once, so every block fills exactly one line box.
				childBox.Location = new PointF(0, blockTop);
				childBox.Measure(flow.MaxSize);
				if (currentLine == null)
					currentLine = flow.RequestLineBox(childBox);

				childBox = currentLine.AddBox(childBox);
				hasBox = enumerator.MoveNext();
				childBox = hasBox ? enumerator.Current as Box : null;

				flow.CommitLineBox(currentLine, false);
				// The next block starts at the bottom of the line just committed. Example: a line
				// at Y 0 with height 300 puts the next block at 300.
				blockTop = currentLine.Location.Y + currentLine.Size.Height;
				currentLine = null;
			}
		}

		/// <summary>
		/// Computes the layout of the given fixed table.
		/// </summary>
		public static float LayoutFixedTable(TableBox table)
		{
		    // Fixed table layout: subtract spacing from the content width, honour explicit column
		    // widths, then first-row cell widths, share what is left, and finally measure every
		    // row. Returns the resulting table width, or 0 for a table without rows.
		    if (table.Children.Count == 0)
		        return 0;

			float commonWidth = 0.0f;
			// With separated borders the horizontal spacing occurs before, between and after the
			// columns, that is columns + 1 times. Example: 3 columns, spacing 60 and content width
			// 6000 leave 6000 - 240 = 5760 for the columns.
			if (table.Borders.Separate)
				commonWidth = table.Borders.Horizontal;
			float tableWidth = table.ContentWidth;
			float colWidths = (table.Columns.Count + 1) * commonWidth;
			float tableColsWidth = tableWidth - colWidths;
			int columnsLeft = table.Columns.Count;

			foreach (TableColumnBox columnBox in table.Columns)
			{
				// A column with an explicit positive width takes it; columnsLeft counts the
				// columns that still need a width and tableColsWidth the space still unassigned.
				if (columnBox.ContentWidth > 0)
				{
					columnBox.Width = columnBox.ContentWidth;
					columnsLeft--;
					tableColsWidth -= columnBox.Width;
				}
			}

		    // With collapsed borders every cell is first assigned to its column so the half-border
		    // widths can be resolved; the row layout below subtracts them from the cell widths.
		    if (!table.Borders.Separate)
		    {
	            IEnumerator enumerator = table.Children.GetEnumerator();
	            bool hasBox = enumerator.MoveNext();
	            Box rowBox = (Box) enumerator.Current;	            		    
		        while (hasBox && rowBox != null)
		        {
                    if (rowBox is TableRowGroupBox)
	                    DetermineBorderCollapse(rowBox as TableRowGroupBox, table);
					else
						DetermineBorderCollapse(rowBox as TableRowBox, table);

	                hasBox = enumerator.MoveNext();
	                rowBox = hasBox ? enumerator.Current as Box : null;
	            }
                table.ResolveVerticalCollapseBorders();
		    }

		    int targetColumnIndex = 0;
		    // A first-row cell with an explicit width sets the columns it spans, split evenly, but
		    // only if the column at its start index has no width yet. Example: a 3000-wide cell
		    // spanning 2 columns gives each 1500.
		    TableRowBox rowBoxCasted = TableBox.FirstRow(table);
            if (rowBoxCasted != null)
            {
                foreach (TableCellBox cell in rowBoxCasted.Children)
                {
                    float workWidthCell = cell.ContentWidth;
                    float colWidthCell = workWidthCell/cell.ColSpan;
                    if (workWidthCell > 0 && ((TableColumnBox) table.Columns[targetColumnIndex]).Width <= 0)
                    {
                        for (int x = 0; x < cell.ColSpan; ++x)
                            ((TableColumnBox) table.Columns[targetColumnIndex++]).Width = colWidthCell;

                        columnsLeft -= cell.ColSpan;
                        tableColsWidth -= workWidthCell;
                    }
                    else
                    {
                        targetColumnIndex += cell.ColSpan;
                    }
                }
            }

		    // The remaining space is shared equally by the columns still without a width. Example:
		    // 3760 left over 2 columns gives 1880 each.
		    if (columnsLeft > 0)
			{
				if (tableColsWidth > 0)
				{
					float eqCol = tableColsWidth/columnsLeft;
					foreach (TableColumnBox columnBox in table.Columns)
					{
						if (columnBox.Width <= 0)
						{
							columnBox.Width = eqCol;
							columnsLeft--;
							if (columnsLeft == 0)
								break;
						}
					}
				}
				else
				{
					// With no space left, every unsized column takes the minimum width of the
					// first-row cell covering it. rightBorder tracks the last column index each
					// cell reaches: colspans 2 and 1 cover columns 0..1 and 2, so column 2 takes
					// the second cell's minimum.
					foreach (TableColumnBox columnBox in table.Columns)
					{
					    if (columnBox.Width > 0) continue;
					    int index = table.Columns.IndexOf(columnBox);
				        int rightBorder = -1;
				        if (rowBoxCasted != null)
				        {
				            foreach (TableCellBox cell in rowBoxCasted.Children)
				            {
				                rightBorder += cell.ColSpan;
				                if (index > rightBorder) continue;
				                columnBox.Width = cell.CalculateMinimumWidth();
				                break;
				            }
				        }
					}
				}
			}
			else
			{
				// When every column already has a width but space remains, the rest is added
				// equally to all columns; the guard avoids division by zero.
				if (tableColsWidth > 0)
				{
					float eqCol = tableColsWidth/(table.Columns.Count > 0 ? table.Columns.Count : 1);
					foreach (TableColumnBox columnBox in table.Columns)
						columnBox.Width = columnBox.Width + eqCol;
				}
			}

		    {
		        // With the widths settled, every row and row group is measured and positioned.
		        IEnumerator enumerator = table.Children.GetEnumerator();
		        bool hasBox = enumerator.MoveNext();
		        Box rowBox = (Box) enumerator.Current;
		        while (hasBox && rowBox != null)
		        {
					if (rowBox is TableRowGroupBox)
						LayoutTableRowGroupFixed(rowBox as TableRowGroupBox, table);
					else
						LayoutTableRowFixed(rowBox as TableRowBox, table);

		            hasBox = enumerator.MoveNext();
		            rowBox = hasBox ? enumerator.Current as Box : null;
		        }
		    }

			// The table is never narrower than its requested content width, but grows when the
			// columns plus spacing need more.
			tableWidth = Math.Max(tableWidth, table.Columns.Sum(c => ((TableColumnBox)c).Width) + colWidths);
			return tableWidth;
		}

		/// <summary>
		/// Computes layout of the specific row group
		/// </summary>
		static void LayoutTableRowGroupFixed(TableRowGroupBox row, TableBox table)
		{
			// Row groups can nest, so this recurses until it reaches plain rows.
			if (row.Children.Count == 0)
				return;

			IEnumerator enumerator = row.Children.GetEnumerator();
			bool hasBox = enumerator.MoveNext();
			Box rowBox = (Box) enumerator.Current;
			while (hasBox && rowBox != null)
			{
				if (rowBox is TableRowGroupBox)
					LayoutTableRowGroupFixed(rowBox as TableRowGroupBox, table);
				else
					LayoutTableRowFixed(rowBox as TableRowBox, table);

				hasBox = enumerator.MoveNext();
				rowBox = hasBox ? enumerator.Current as Box : null;
			}
		}

		/// <summary>
		/// Computes the layout of the specific row.
		/// </summary>
		/// <param name="row">Row</param>
		/// <param name="table">Table</param>
		static void LayoutTableRowFixed(TableRowBox row, TableBox table)
		{
			// Places each cell of one row, from the left or from the right, measures it with the
			// width of its column(s), and raises row.CellHeight to the tallest cell's share. The
			// Spanned counters make the row skip columns that are still held by row-spanning cells
			// of earlier rows.
			IEnumerator cells = row.Children.GetEnumerator();
			bool next = cells.MoveNext();

            if (!next)
                return;

			Box cell = (Box) cells.Current;

			int col = 0;
			float realWidth = 0.0f;
			float paddings = 0.0f;
			// With separated borders the spacing stands before the first cell and after every
			// cell; in left-to-right order the first cell therefore starts at the spacing width.
			bool isSeparateBorders = table.Borders.Separate;
			if (isSeparateBorders)
				paddings = table.Borders.Horizontal;
			string tableDirection = table.ComputedStyle().GetPropertyValue("direction");
			// Any direction value except rtl counts as left-to-right. Right-to-left starts at the
			// table's content width and moves leftwards.
			bool ltr = !"rtl".Equals(tableDirection, StringComparison.InvariantCultureIgnoreCase);
			realWidth = 0;
			if (ltr)
				realWidth = paddings;
			else
				realWidth = table.ContentWidth;
			while (next && cell != null && col < table.Columns.Count)
			{
				TableCellBox cellBox = cell as TableCellBox;
				TableColumnBox column = null;
				// Columns still covered by a rowspan from above are skipped: their counter drops
				// by one, the position moves past them, and the row's height is raised to the
				// per-row share of the spanning cell. The scan never moves past the last column.
				while ((column = table.Columns[col] as TableColumnBox).Spanned > 0 && (table.Columns.Count > (col + 1)))
				{
					column.Spanned--;
					col++;
					if (ltr)
						realWidth = realWidth + column.Width + paddings;
					else
						realWidth = realWidth - column.Width - paddings;

					if (column.HeightSpanned > row.CellHeight)
						row.CellHeight = column.HeightSpanned;
				}

			    // With collapsed borders the left half border belongs to the cell edge: it is
			    // taken off the cell width and added to the position.
			    var cellWidth = column.Width;
			    if (!isSeparateBorders)
			    {
			        cellWidth -= column.LeftHalfBorder;
			        realWidth += column.LeftHalfBorder;
			    }

                // computing cell
			    SizeF toMeasure = new SizeF(cellWidth, table.MaxSize.Height);
				int span = cellBox.ColSpan;
				cellBox.ColumnIndex = col;
				cellBox.RowIndex = TableBox.RowIndex(table, row);
				// Each extra spanned column adds its width and one spacing to the measured width.
				// Example: span 3, columns of 1000, spacing 60 gives 1000 + 1060 + 1060 = 3120.
				// Afterwards column refers to the last spanned column, whose right half border is
				// used below.
				while (span > 1 && col < table.Columns.Count)
				{
					col++;
					column = table.Columns[col] as TableColumnBox;
					toMeasure.Width = toMeasure.Width + column.Width + paddings;
					span--;
				}

				float rightBorder = 0;
				if (!isSeparateBorders)
				{
					toMeasure.Width = toMeasure.Width - column.RightHalfBorder;
					rightBorder = column.RightHalfBorder;
				}
				SizeF newSize = cell.Measure(toMeasure);
				// A cell spanning several rows adds only its per-row share to this row's height.
				// Example: a cell 900 high with rowspan 3 requires 300.
				if ((newSize.Height / cellBox.RowSpan) > row.CellHeight)
					row.CellHeight = newSize.Height / cellBox.RowSpan;

				// Right-to-left moves the position left before placing the cell; left-to-right
				// moves it right afterwards.
				if (!ltr)
					realWidth = realWidth - toMeasure.Width - paddings - rightBorder;
				cell.Location = new PointF(realWidth, 0);
				if (ltr)
					realWidth = realWidth + toMeasure.Width + paddings + rightBorder;
				// For a row-spanning cell, each column it covers (col is now its last column, so
				// the loop runs back ColSpan columns) is marked with the rows still to cover and
				// the per-row height. Following rows read both in the skip loop above.
				if (cellBox.RowSpan > 1)
				{
					for (int x = col; x > (col - cellBox.ColSpan); --x)
					{
						column = (table.Columns[x] as TableColumnBox);
						column.Spanned = (cellBox.RowSpan - 1);                    
						column.HeightSpanned = (newSize.Height/cellBox.RowSpan);
					}
				}
				col++;
				next = cells.MoveNext();
				cell = next ? cells.Current as Box : null;
			}
			// Columns after the row's last cell still have their span counters decremented, so
			// every counter drops once per row.
			while (col < table.Columns.Count)
			{
				TableColumnBox column = (table.Columns[col] as TableColumnBox);
				if (column.Spanned > 0)
					column.Spanned--;
				col++;
			}
			return;
		}

		/// <summary>
		/// Getter and setter delegates let ApplyProportionalWidth scale MinimumWidth, MaximumWidth
		/// or FixedWidth with the same code.
		/// </summary>
		delegate float GetProperty(TableColumnBox column);
		delegate void SetProperty(TableColumnBox column, float value);

		/// <summary>
		/// Uses the styled width of the table or, failing that, of the nearest enclosing box that
		/// has one. Without any styled width nothing is changed.
		/// </summary>
		static void ApplyProportionalWidth(TableBox table, GetProperty propertyGetter, SetProperty propertySetter)
		{
			float? widthInTwips = null;

			for (Box container = table; container != null; container = container.Container as Box)
			{
				widthInTwips = container.GetStyleWidthInTwips();
				if (widthInTwips != null)
					break;
			}

			if (!widthInTwips.HasValue)
				return;

			float propValue = 0f; 
			foreach (TableColumnBox col in table.Columns)
				propValue += propertyGetter(col);

			// Widths only ever shrink: when the columns' sum already fits in the styled width, or
			// is zero, nothing is done.
			if (widthInTwips.Value >= propValue || propValue == 0)
			    return;

			float borderWidth = 0;
			if (table.Borders.Separate && table.ContentWidth > 0)
				borderWidth = table.Borders.Horizontal;
			bool isFirst = true;
			// Each value is multiplied by (styled width - spacing) / sum. Example: width 9000, 3
			// columns with spacing 60 (240 in all), sum 12000 gives a factor of 8760 / 12000 =
			// 0.73, so 4000 becomes 2920. Columns after the first never go below the spacing
			// width, and no column goes below its MinimumContentWidth.
			float cellBorders = (table.Columns.Count + 1) * borderWidth;
			foreach (TableColumnBox col in table.Columns)
			{
				float newValue = propertyGetter(col);
				newValue *= (widthInTwips.Value - cellBorders) / propValue;
                if (!isFirst) newValue = Math.Max(newValue, borderWidth);
	            if (newValue < col.MinimumContentWidth) newValue = col.MinimumContentWidth;
				propertySetter(col, newValue);
				isFirst = false;
			}
		}

		/// <summary>
		/// Computes the layout of the given automatic table.
		/// </summary>
		/// <returns>A float containing the table width</returns>
		public static float LayoutAutomaticTable(TableBox table)
		{
			// Automatic table layout: reset the span counters, start minimum and maximum widths at
			// no less than each column's explicit width, collect what the cells need, fit
			// everything to the table width, then measure the rows with the fixed routine.
			if (table.Children.Count == 0)
				return 0;
			
			foreach (TableColumnBox column in table.Columns)
			{
				column.Spanned = 0;
				column.MaximumWidth = Math.Max(column.ContentWidth, column.MaximumWidth);
				column.MinimumWidth = Math.Max(column.ContentWidth, column.MinimumWidth);
			}

			// Collapsed borders need every cell assigned to its column so the half borders are
			// known before widths are summed.
			bool isCollapse = !table.Borders.Separate;
			if (isCollapse)
				ResolveVerticalCollapseBorders(table);

			DetermineAutoColumnWidths(table);

			//Applying proportional width to boxes
			ApplyProportionalWidth(table, column => column.MinimumWidth, (column, value) => column.MinimumWidth = value);
			ApplyProportionalWidth(table, column => column.MaximumWidth, (column, value) => column.MaximumWidth = value);
			ApplyProportionalWidth(table, column => column.FixedWidth, (column, value) => (column).FixedWidth = value);

            // the minimum and maximum allocated for each column.
			float tableBorderSpacing = 0f;
			if (!isCollapse)
				tableBorderSpacing = table.Borders.Horizontal;
            // Sums of minimum and maximum widths include the spacing, columns + 1 times. With
            // collapsed borders the first column's left half border and the last column's right
            // half border are taken off. Example: 2 columns, spacing 60, minimums 1000 and 1500
            // give 180 + 2500 = 2680.
            float columnSpacings = (table.Columns.Count + 1)*tableBorderSpacing;
			float minColWidths = columnSpacings;
			float maxColWidths = minColWidths;
            bool firstPass = true;
		    TableColumnBox lastColBox = null;
            for (int i = 0; i < table.Columns.Count; i++)
            {
				lastColBox = table.Columns[i] as TableColumnBox;
				minColWidths += lastColBox.MinimumWidth;
				maxColWidths += lastColBox.MaximumWidth;
				if (isCollapse && firstPass)
				{
					minColWidths -= lastColBox.LeftHalfBorder;
					maxColWidths -= lastColBox.LeftHalfBorder;
				}
				firstPass = false;
			}
	        if (isCollapse && lastColBox != null)
	        {
		        minColWidths -= lastColBox.RightHalfBorder;
		        maxColWidths -= lastColBox.RightHalfBorder;
	        }

			//Determining best table width
			float tableWidth = table.ContentWidth;
			// A non-negative content width means the table has a width of its own; a negative one
			// means it sizes from its containing block.
			if (tableWidth >= 0f)
			{
				tableWidth = DetermineColumnWidthsUsingTableWidth(table, columnSpacings, minColWidths, maxColWidths, tableWidth);
			}
			else
			{
				//No width specified, table is used to consume as much as the space as possible, capped at MaximumWidth.
				tableWidth = DetermineColumnWidthsUsingAutoWidth(table, minColWidths, maxColWidths);
			}

			// Earlier passes leave Spanned counters behind, so they are cleared before the final
			// row layout walks the rows again.
			foreach (Box column in table.Columns)
			{
				((TableColumnBox) column).Spanned = 0;
			}

			LayoutTableRowsFixed(table);
			return tableWidth;
		}

		/// <summary>
		/// Walks every row and row group to assign cells to columns, then lets the table resolve
		/// the collapsed borders from those assignments.
		/// </summary>
		static void ResolveVerticalCollapseBorders(TableBox table)
		{
			IEnumerator enumerator = table.Children.GetEnumerator();
			bool hasBox = enumerator.MoveNext();
			Box rowBox = (Box) enumerator.Current;
			while (hasBox && rowBox != null)
			{
				if (rowBox is TableRowGroupBox)
					DetermineBorderCollapse(rowBox as TableRowGroupBox, table);
				else
					DetermineBorderCollapse(rowBox as TableRowBox, table);

				hasBox = enumerator.MoveNext();
				rowBox = hasBox ? enumerator.Current as Box : null;
			}
			table.ResolveVerticalCollapseBorders();
		}

		/// <summary>
		/// Single-column cells set each column's minimum and maximum first; afterwards cells
		/// spanning several columns add whatever extra their content needs, except to fixed-width
		/// columns.
		/// </summary>
		static void DetermineAutoColumnWidths(TableBox table)
		{
			IEnumerator enumerator = table.Children.GetEnumerator();
			bool hasBox = enumerator.MoveNext();
			Box rowBox = (Box)enumerator.Current;
			while (hasBox && rowBox != null)
			{
				if (rowBox is TableRowGroupBox)
					DetermineAutoColumnWidth(rowBox as TableRowGroupBox, table);
				else
					DetermineAutoColumnWidth(rowBox as TableRowBox, table);

				hasBox = enumerator.MoveNext();
				rowBox = hasBox ? enumerator.Current as Box : null;
			}

			foreach (var addition in GetColumnExtraWidths(table.Children, table.Columns, table.Borders.Horizontal))
			{
                var columnBox = table.Columns[addition.Key] as TableColumnBox;
                if (columnBox.HasFixedWidth) continue;
                columnBox.MinimumWidth += addition.Value.Item1;
			    columnBox.MaximumWidth += addition.Value.Item2;
			}
		}

		/// <summary>
		/// Lays out all rows with the fixed-row routine, reusing the column widths already decided.
		/// </summary>
		static void LayoutTableRowsFixed(TableBox table)
		{
			IEnumerator enumerator = table.Children.GetEnumerator();
			bool hasBox = enumerator.MoveNext();
			Box rowBox = (Box) enumerator.Current;
			while (hasBox && rowBox != null)
			{
				if (rowBox is TableRowGroupBox)
					LayoutTableRowGroupFixed(rowBox as TableRowGroupBox, table);
				else
					LayoutTableRowFixed(rowBox as TableRowBox, table);

				hasBox = enumerator.MoveNext();
				rowBox = hasBox ? enumerator.Current as Box : null;
			}
		}

		/// <summary>
		/// Determines the column widths using known table width.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="bordersWidth">The borders width.</param>
		/// <param name="minColWidths">The sum of minimum column widths.</param>
		/// <param name="maxColWidths">The sum of maximum column widths.</param>
		/// <param name="tableWidth">The table width.</param>
		static float DetermineColumnWidthsUsingTableWidth(TableBox table, float bordersWidth, float minColWidths, float maxColWidths, float tableWidth)
		{
			// Three cases: a width not above the minimum sum uses minimum widths and the table
			// grows to that sum; a width at or above the maximum sum scales the maximum widths up;
			// anything between shares the spare space. Example: minimum 2680, maximum 5000, width
			// 4000 takes the sharing path.
			if (tableWidth <= minColWidths)
			{
				tableWidth = minColWidths;
				foreach (TableColumnBox column in table.Columns)
				{
					column.Width = column.MinimumWidth;
					if (!table.Borders.Separate)
						column.Width -= (column.LeftHalfBorder + column.RightHalfBorder);
				}
				return tableWidth;
			}
			if (tableWidth >= maxColWidths)
			{
				return ScaleColumnWidths(table, bordersWidth, maxColWidths, tableWidth);
			}
			
			DistributeWidthBetweenColumns(table, minColWidths, tableWidth);
			return tableWidth;
		}

		/// <summary>
		/// Every column starts at its maximum width, less its half borders when collapsed. The
		/// maximum sum is returned unchanged unless the table has a defined width and there is room
		/// beyond the spacing.
		/// </summary>
		static float ScaleColumnWidths(TableBox table, float bordersWidth, float maxColWidths, float tableWidth)
		{
			foreach (TableColumnBox column in table.Columns)
			{
				column.Width = column.MaximumWidth;
				if (!table.Borders.Separate)
					column.Width -= (column.LeftHalfBorder + column.RightHalfBorder);
			}

			if (!table.HasDefinedContentWidth || (maxColWidths <= bordersWidth) || (tableWidth <= bordersWidth))
				return maxColWidths;

			float tableSpaceLeft = tableWidth - bordersWidth;
			// The factor stretches the column part of the maximum into the column part of the
			// table. Example: table 10180, spacing 180, maximum sum 5180 gives 10000 / 5000 = 2,
			// so every column doubles; any rounding remainder is then shared.
			float resFactor = tableSpaceLeft / (maxColWidths - bordersWidth);
			if (resFactor <= 1)
				return maxColWidths;

			foreach (TableColumnBox column in table.Columns)
			{
				column.Width *= resFactor;
				tableSpaceLeft -= column.Width;
			}

			AddWidthToAllColumns(table, tableSpaceLeft);
			return tableWidth;
		}

		/// <summary>
		/// The space is shared equally among columns without a fixed width; when every column is
		/// fixed, none changes.
		/// </summary>
		static void AddWidthToAllColumns(TableBox table, float width)
		{
			if (table.Columns.Count <= 0 || width <= 0F)
				return;
			float widthToAdd = width / table.Columns.Count(x => !(x as TableColumnBox).HasFixedWidth);
			foreach (TableColumnBox column in table.Columns)
			{
				if (column.HasFixedWidth)
					continue;
				column.Width += widthToAdd;
			}
		}

		/// <summary>
		/// Spare space (table width - minimum sum) is first offered as an even share per column,
		/// counting all columns. Fixed columns take their fixed width and use up its excess over
		/// their minimum. Others reach their maximum if that is within the share, otherwise minimum
		/// + share. A second pass hands any rest to non-fixed columns from left to right, up to
		/// their maximum.
		/// </summary>
		static void DistributeWidthBetweenColumns(TableBox table, float minColWidths, float tableWidth)
		{
			float tableSpaceLeft = tableWidth - minColWidths;
			if (table.Columns.Count > 0)
			{
				// Example: table 4000, minimum sum 2680 gives 1320 spare, 660 per column for 2
				// columns. Column A (min 1000, max 1200) takes 1200 and uses 200; column B (min
				// 1500, max 3800) takes 2160 and uses 660, leaving 460, which the second pass
				// gives to B for 2620.
				float evenCol = tableSpaceLeft / table.Columns.Count;
				
				foreach (TableColumnBox column in table.Columns)
				{
					if (column.HasFixedWidth)
					{
						column.Width = column.FixedWidth;
						tableSpaceLeft -= column.FixedWidth - column.MinimumWidth;
						continue;
					}

					float borderWidths = 0f;
					if (!table.Borders.Separate)
						borderWidths = column.LeftHalfBorder + column.RightHalfBorder;

					if (column.MaximumWidth - column.MinimumWidth <= evenCol)
					{
						column.Width = column.MaximumWidth + borderWidths;
						tableSpaceLeft -= column.MaximumWidth - column.MinimumWidth;
					}
					else
					{
						column.Width = column.MinimumWidth + evenCol + borderWidths;
						tableSpaceLeft -= evenCol;
					}
				}
			}

			if (tableSpaceLeft > 0f)
			{
				foreach (TableColumnBox column in table.Columns)
				{
					if (!column.HasFixedWidth)
					{
						float borderWidths = 0f;
						if (!table.Borders.Separate)
							borderWidths = column.LeftHalfBorder + column.RightHalfBorder;

						if (column.MaximumWidth - column.Width <= tableSpaceLeft)
						{
							tableSpaceLeft -= column.MaximumWidth - column.Width;
							column.Width = column.MaximumWidth + borderWidths;
						}
						else
						{
							column.Width = column.Width + tableSpaceLeft + borderWidths;
							tableSpaceLeft = 0f;
						}
					}
				}
			}
		}
		/// <summary>
		/// Determines the column widths using great table width.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="minColWidths">The sum of minimum column widths.</param>
		/// <param name="maxColWidths">The sum of maximum column widths.</param>
		static float DetermineColumnWidthsUsingAutoWidth(TableBox table, float minColWidths, float maxColWidths)
		{
			// Without a table width the containing block's width is the limit. Narrower than the
			// minimum sum: minimum widths. Wider than the maximum sum: maximum widths, and the
			// table shrinks to that sum. Otherwise the space is shared. Half borders are added
			// here when collapsed.
			float tableWidth = table.ContainingBlockWidth;
			if (tableWidth <= minColWidths)
			{
				//Not enough room for table, calculate as narrow as possible.
				tableWidth = minColWidths;
				foreach (TableColumnBox column in table.Columns)
				{
					column.Width = column.MinimumWidth;
					if (!table.Borders.Separate)
						column.Width += (column.LeftHalfBorder + column.RightHalfBorder);
				}
			}
			else if (tableWidth >= maxColWidths)
			{
				//Cap at maximum width.
				tableWidth = maxColWidths;
				foreach (TableColumnBox column in table.Columns)
				{
					column.Width = column.MaximumWidth;
					if (!table.Borders.Separate)
						column.Width += (column.LeftHalfBorder + column.RightHalfBorder);
				}
			}
			else
			{
				DistributeWidthBetweenColumns(table, minColWidths, tableWidth);
			}
			return tableWidth;
		}
        /// <summary>
        /// Computes the maximum and minimum widths for each column, plus it stores a reference to the cell
        /// in each column depending on whether TableLayoutType is set to fixed or auto.
        /// </summary>
        /// <param name="row">Row</param>
        /// <param name="table">Table</param>
        static void DetermineAutoColumnWidth(TableRowGroupBox row, TableBox table)
        {
            // Row groups can nest, so this recurses until it reaches plain rows.
            if (row.Children.Count == 0) return;

            IEnumerator enumerator = row.Children.GetEnumerator();
            bool hasBox = enumerator.MoveNext();
            Box rowBox = (Box)enumerator.Current;
            while (hasBox && rowBox != null)
            {
                if (rowBox is TableRowGroupBox)
                    DetermineAutoColumnWidth(rowBox as TableRowGroupBox, table);
                else
                    DetermineAutoColumnWidth(rowBox as TableRowBox, table);

                hasBox = enumerator.MoveNext();
                rowBox = hasBox ? enumerator.Current as Box : null;
            }

        }
	    /// <summary>
		/// Computes the maximum and minimum widths for each column, plus it stores a reference to the cell
		/// in each column depending on whether TableLayoutType is set to fixed or auto.
		/// </summary>
		/// <param name="row">Row</param>
		/// <param name="table">Table</param>
		static void DetermineAutoColumnWidth(TableRowBox row, TableBox table)
		{
		    // Walks one row's cells, skipping columns still held by rowspans, and sets each cell's
		    // ColumnIndex. Single-column cells raise their column's minimum and maximum widths.
		    // Cells spanning columns only record their spans here; GetColumnExtraWidths handles
		    // their widths later.
		    if (row.Children.Count == 0) return;

			IEnumerator enumerator = row.Children.GetEnumerator();
			bool hasBox = enumerator.MoveNext();
			Box cell = (Box) enumerator.Current;
			int col = 0;
			while (hasBox && cell != null && col < table.Columns.Count)
			{
				TableCellBox cellBox = cell as TableCellBox;
				TableColumnBox column = null;
				while ((column = table.Columns[col] as TableColumnBox).Spanned > 0 && (table.Columns.Count > (col + 1)))
				{
					column.Spanned--;
					col++;
				}
				cellBox.ColumnIndex = col;
				int span = cellBox.ColSpan;
				if (span > 1)
				{
					if (cellBox.RowSpan > 1)
					{
						// A cell spanning both columns and rows marks each of its columns with the
						// number of rows it still covers.
						for (int x = col; x < col + span; x++)
						{
							column = (table.Columns[x] as TableColumnBox);
							column.Spanned = (cellBox.RowSpan - 1);
						}
					}
					col = col + span;
					hasBox = enumerator.MoveNext();
					cell = hasBox ? enumerator.Current as Box : null;
					continue;
				}

				float minimumWidth = cellBox.CalculateMinimumWidth();
				float minimumContentWidth = cellBox.CalculateMinimumContentWidth();
				float maximumContentWidth = cellBox.CalculateMaximumContentWidth();

				// The column's minimum and maximum come from the cell's content widths, while its
				// MinimumContentWidth comes from CalculateMinimumWidth and later acts as the floor
				// in ApplyProportionalWidth.
				column.MinimumWidth = Math.Max(minimumContentWidth, column.MinimumWidth);
				column.MaximumWidth = Math.Max(maximumContentWidth, column.MaximumWidth);
				column.SetMinimumContentWidth(Math.Max(minimumWidth, column.MinimumContentWidth));

				if (cellBox.RowSpan > 1)
					column.Spanned = (cellBox.RowSpan - 1);

                //Fixed columns
				if (!column.HasFixedWidth && cellBox.ContentWidth > 0)
				{
                    column.HasFixedWidth = true;
				    column.FixedWidth = minimumContentWidth;
				}

				col++;

				hasBox = enumerator.MoveNext();
				cell = hasBox ? enumerator.Current as Box : null;
			}
			// Columns after the row's last cell still have their span counters decremented, so
			// every counter drops once per row.
			while (col < table.Columns.Count)
			{
				TableColumnBox column = (table.Columns[col] as TableColumnBox);
				if (column.Spanned > 0)
					column.Spanned--;
				col++;
			}
		}

	    /// <summary>
	    /// Walks rows and groups recursively, sharing one dictionary keyed by column index. For
	    /// each cell spanning more than one column it computes the extra minimum (Item1) and
	    /// maximum (Item2) each covered column needs. A column keeps the largest positive extra
	    /// over all such cells.
	    /// </summary>
	    private static Dictionary<int, ValueTuple<float, float>> GetColumnExtraWidths(
	        IList<Box> boxes, IList<Box> columns, float horizontalSpace, 
            Dictionary<int, ValueTuple<float, float>> additions = null)
	    {
	        if (additions == null)
	            additions = new Dictionary<int, ValueTuple<float, float>>();

            foreach (Box box in boxes)
            {
                if (box is TableRowGroupBox || box is TableRowBox)
                {
                    additions = GetColumnExtraWidths(box.Children, columns, horizontalSpace, additions);
                    continue;
                }
                var cell = box as TableCellBox;
                if (cell == null || cell.ColSpan == 1)
                    continue;

                var extraWidths = GetExtraMinMaxWidths(cell, columns, horizontalSpace);
                var minExtra = extraWidths.Item1;
                var maxExtra = extraWidths.Item2;

                if (minExtra <= 0 && maxExtra <= 0)
                    continue;

                for (int i = cell.ColumnIndex; i < cell.ColumnIndex + cell.ColSpan; i++)
                {
                    ValueTuple<float, float> current;
                    if (!additions.TryGetValue(i, out current))
                        current = new ValueTuple<float, float>(0f, 0f);

                    if (minExtra > 0)
                        current.Item1 = Math.Max(minExtra, current.Item1);                        
                    
                    if (maxExtra > 0)
                        current.Item2 = Math.Max(maxExtra, current.Item2);
                    
                    if ( minExtra > 0 || maxExtra > 0)
                        additions[i] = current;
                }
            }

            return additions;
	    }

	    /// <summary>
	    /// The cell needs at least its explicit width or its minimum content width, and its
	    /// explicit width or else its maximum content width. The spanned columns' current widths
	    /// and the gaps between them are subtracted, and what is left is split among the non-fixed
	    /// spanned columns.
	    /// </summary>
	    private static ValueTuple<float, float> GetExtraMinMaxWidths(TableCellBox cell, IList<Box> columns, float horizontalSpace)
	    {
	        bool isCollapse = !cell.TableParent.Borders.Separate;
	        float targetWidth = Math.Max(0, cell.ContentWidth);

            float extraMin = Math.Max(targetWidth, cell.CalculateMinimumContentWidth());
	        float extraMax = targetWidth > 0 ? targetWidth : cell.CalculateMaximumContentWidth();
	        int cols = 0;

	        // Example: a cell spanning 2 columns with minimum content 3000, column minimums 1000
	        // and 1200, spacing 60 gives 3000 - 1000 - 1200 - 60 = 740, so 370 per column. The
	        // loop stops early once both extras are no longer positive.
	        for (int i = cell.ColumnIndex; i < cell.ColumnIndex + cell.ColSpan && (extraMin > 0 || extraMax > 0); i++)
	        {
	            TableColumnBox column = (TableColumnBox) columns[i];
	            extraMin -= column.MinimumWidth;
	            extraMax -= column.MaximumWidth;

                // With separated borders the spacing is subtracted for each column visited once at
                // least one non-fixed column has been counted. With collapsed borders the inner
                // half borders between spanned columns are subtracted instead.
                if (!isCollapse && horizontalSpace > 0 && cols > 0)
                {
                    extraMin -= horizontalSpace;
                    extraMax -= horizontalSpace;
                }

	            if (isCollapse)
	            {
	                if (i > cell.ColumnIndex)
	                {
	                    extraMin -= column.LeftHalfBorder;
	                    extraMax -= column.LeftHalfBorder;
	                }

	                if (i < cell.ColumnIndex + cell.ColSpan - 1)
	                {
	                    extraMin -= column.RightHalfBorder;
	                    extraMax -= column.RightHalfBorder;
	                }
	            }

                if (!column.HasFixedWidth)
                    cols++;
            }
	        
	        // When every visited column is fixed, there is nowhere to put extra width, so both
	        // extras are zero.
	        if (cols == 0)
                return new ValueTuple<float, float>(0f, 0f);

	        if (extraMin > 0)
	            extraMin /= cols;

	        if (extraMax > 0)
	            extraMax /= cols;

            return new ValueTuple<float, float>(extraMin, extraMax);
	    }

	    /// <summary>
	    /// Row groups can nest, so this recurses until it reaches plain rows.
	    /// </summary>
	    static void DetermineBorderCollapse(TableRowGroupBox row, TableBox table)
		{
			if (row.Children.Count == 0)
				return;

			IEnumerator enumerator = row.Children.GetEnumerator();
			bool hasBox = enumerator.MoveNext();
			Box rowBox = (Box) enumerator.Current;
			while (hasBox && rowBox != null)
			{
				if (rowBox is TableRowGroupBox)
					DetermineBorderCollapse(rowBox as TableRowGroupBox, table);
				else
					DetermineBorderCollapse(rowBox as TableRowBox, table);

				hasBox = enumerator.MoveNext();
				rowBox = hasBox ? enumerator.Current as Box : null;
			}
		}

		/// <summary>
		/// Computes table borders layout of the specific row.
		/// </summary>
		/// <param name="row">Row</param>
		/// <param name="table">Table</param>
		static void DetermineBorderCollapse(TableRowBox row, TableBox table)
		{
			// Assigns the cells of one row to columns: each cell is added to its starting column's
			// children, receives its column and row index, and marks every column it covers with
			// the rows it still spans below.
			IEnumerator enumerator = row.Children.GetEnumerator();
			bool hasBox = enumerator.MoveNext();

			if (!hasBox)
				return;

			Box cell = (Box) enumerator.Current;
			int col = 0;
		    int rowIndex = TableBox.RowIndex(table, row);
			while (hasBox && cell != null && col < table.Columns.Count)
			{
				TableColumnBox column = null;
				// Columns still covered by a rowspan from an earlier row are skipped, each counter
				// dropping by one; the scan never moves past the last column.
				while ((column = table.Columns[col] as TableColumnBox).Spanned > 0 &&
				       (table.Columns.Count > (col + 1)))
				{
					column.Spanned--;
					col++;
				}

                column.Children.Add(cell); 
				int span = ((TableCellBox) cell).ColSpan;
				((TableCellBox)cell).ColumnIndex = col;
                ((TableCellBox) cell).RowIndex = rowIndex;
				if (((TableCellBox) cell).RowSpan > 1)
					column.Spanned = (((TableCellBox) cell).RowSpan - 1);

				while (span > 1)
				{
					col++;
					column = table.Columns[col] as TableColumnBox;
					span--;
					if (((TableCellBox) cell).RowSpan > 1)
						column.Spanned = (((TableCellBox) cell).RowSpan - 1);
				}
				col++;

				hasBox = enumerator.MoveNext();
				cell = hasBox ? enumerator.Current as Box : null;
			}
			// Columns after the row's last cell still have their span counters decremented, so
			// every counter drops once per row.
			while (col < table.Columns.Count)
			{
				TableColumnBox column = (table.Columns[col] as TableColumnBox);
				if (column.Spanned > 0)
					column.Spanned--;
				col++;
			}
			return;
		}

		/// <summary>
		/// Marks a status subtree as fully placed (All) while leaving any node already Complete as
		/// it is.
		/// </summary>
		static void SetStatus(BoxStatus status)
		{
			if(status.LayoutStatus!=BoxLayoutStatus.Complete)
				status.LayoutStatus = BoxLayoutStatus.All;
			if (status.HasChildren)
			{
				foreach (BoxStatus s in status.ChildStates)
				{
					SetStatus(s);
				}
			}
		}

		/// <summary>
		/// DetermineLastBoxFit returns None when the box fits or was already Complete; Soft when
		/// its content runs past the page; Hard for page-break before or after set to always, for a
		/// box that avoids breaking inside, and upward from a nested child that returned Hard.
		/// </summary>
		enum BreakType { Hard, Soft, None }
		internal bool FirstPass = true;
		/// <summary>
		/// Recursive page-fit check. offset is the negative absolute position where the current
		/// page begins, maxSize the page size, and the SomeContent flag in status records that
		/// something is already on the page. actualSize and bottomRight collect the placed extent
		/// relative to the page, and boxStatus receives how much of this box fits.
		/// </summary>
		static BreakType DetermineLastBoxFit(IPaged pagedBox, SizeF maxSize, ref LayoutStatus status, ref PointF offset, ref SizeF actualSize, BoxStatus boxStatus, ref PointF bottomRight)
		{
			if (boxStatus.LayoutStatus == BoxLayoutStatus.Complete)
				return BreakType.None;

			IFlow flow = pagedBox as IFlow;
			var absParent = ReportLevelLocation(pagedBox as Box); // AbsoluteParentPoint
			var target = pagedBox as Box;

			bool firstBoxOnPage = false;
		    // When nothing is on the page yet, the page begins at this box: offset.Y becomes minus
		    // its absolute Y. Example: a box at 200 inside a container at 1000 gives offset.Y =
		    // -1200, so the page covers 1200 to 1200 + page height.
		    if ((status & LayoutStatus.SomeContent) == 0)
			{
				firstBoxOnPage = true;
				offset.Y = -target.Location.Y;
				for (var container = target.Container as Box; container != null; container = container.Container as Box)
				{
					offset.Y -= container.Location.Y;
				}
			}
            // Page-break-before always forces a break only when the page already holds content, so
            // such a box at the top of a page does not leave an empty page.
            if ((status & LayoutStatus.SomeContent) != 0 && pagedBox != null && pagedBox.PageBreakBefore == Boxes.PageBreak.Always)
				return BreakType.Hard;

            SizeF boxSize = target.Size;

			// A box already split on an earlier page skips the whole-box checks and goes straight
			// to its children.
			bool partialStatus = BoxStatusPartialComplete(boxStatus);

		    if (!partialStatus)
		    {
                // The right edge is recorded relative to the page, clamped to the page's right
                // edge when the box is wider.
                if (Round.ApproxLessOrEquals(absParent.X + boxSize.Width, -offset.X + maxSize.Width))
                {
                    bottomRight.X = Math.Max(bottomRight.X, absParent.X + boxSize.Width + offset.X);
                }
                else
                {
                    bottomRight.X = -offset.X + maxSize.Width;
                }
            }

		    if (Round.ApproxLessOrEquals(absParent.Y + boxSize.Height, -offset.Y + maxSize.Height))
		    {
		        bottomRight.Y = Math.Max(bottomRight.Y, absParent.Y + boxSize.Height + offset.Y);
		    }

            if (!partialStatus)
            {
                // A box that may not overflow and fits completely is marked fully placed with its
                // whole subtree, and its extent is recorded; page-break-after always then turns
                // the result into Hard.
                if (null == pagedBox || !pagedBox.ContentCanOverflow)
				{
					if (Round.ApproxLessOrEquals(absParent.Y + boxSize.Height, -offset.Y + maxSize.Height))
					{
						SetStatus(boxStatus);
						status = status | LayoutStatus.SomeContent;
						actualSize.Width = Math.Max(actualSize.Width, absParent.X + boxSize.Width + offset.X);
						actualSize.Height = Math.Max(actualSize.Height, absParent.Y + boxSize.Height + offset.Y);
						bottomRight.Y = Math.Max(bottomRight.Y, absParent.Y + boxSize.Height + offset.Y);
						if (null != pagedBox && pagedBox.PageBreakAfter == Boxes.PageBreak.Always)
							return BreakType.Hard;
						return BreakType.None;
					}
				}
				// A box whose top lies below the page bottom has nothing on this page: its status
				// becomes None and a Soft break is reported.
				if (!Round.ApproxLessOrEquals(absParent.Y, -offset.Y + maxSize.Height))
				{
					boxStatus.LayoutStatus = BoxLayoutStatus.None;
					return BreakType.Soft;
				}
            }

			// lastFullBox is the child position where an earlier page stopped. index advances only
			// for paged children that have children of their own, keeping it in step with
			// ChildStates.
			int index = 0;
			int lastFullBox = boxStatus.StartPosition;
			bool hasChildren = false;
			bool isNotFull = true;

			int orphanMinimum = 0;
			int widowMinimum = 0;
			int totalOrphanMinimum = 0;
			bool pageBreakAvoid = false;
			if (pagedBox != null)
			{
				orphanMinimum = pagedBox.OrphanMinimum;
				widowMinimum = pagedBox.WidowMinimum;
				// Avoid-inside applies only when the box is not the first on the page, so a box
				// that already starts a page can still be split.
				pageBreakAvoid = pagedBox.PageBreakInside == Boxes.PageBreak.Avoid && !firstBoxOnPage;
			}

			bool checkOrphanWidow = false;
			int[] rowSpans = null;
			// Row groups record each row's RowSpan for UpdateSpansLayout.
			if (pagedBox is TableRowGroupBox)
				rowSpans = new int[pagedBox.SortedChildren.Count];

			for (int pos = 0; pos < pagedBox.SortedChildren.Count; pos++)
			{
				Box child = pagedBox.SortedChildren[pos];

				if (rowSpans != null)
					rowSpans[pos] = ((TableRowBox) child).RowSpan;

				IPaged childPaged = child as IPaged;
				if (null != childPaged && childPaged.SortedChildren.Count > 0)
				{
					// Nested children that are not yet Complete are checked recursively. Soft
					// marks this box as not fully placed; None grows the extent and EndPosition;
					// Hard recomputes this box's status from its child states and sets
					// checkOrphanWidow so Hard is returned upward.
					if (index < boxStatus.ChildStates.Count && boxStatus.ChildStates[index].LayoutStatus != BoxLayoutStatus.Complete)
					{
						BreakType breakType = DetermineLastBoxFit(childPaged, maxSize, ref status, ref offset, ref actualSize, boxStatus.ChildStates[index], ref bottomRight);
						switch (breakType)
						{
							case BreakType.Soft:
								isNotFull = false;
								break;
							case BreakType.None:
								{
									actualSize.Width = Math.Max(actualSize.Width, absParent.X + boxSize.Width + offset.X);
									actualSize.Height = Math.Max(actualSize.Height, absParent.Y + boxSize.Height + offset.Y);
									hasChildren = true;
									boxStatus.EndPosition = Math.Max(boxStatus.EndPosition, pos);
									if (Round.ApproxLessOrEquals(absParent.Y + child.Location.Y + child.Size.Height, -offset.Y + maxSize.Height))
									{
										bottomRight.Y = Math.Max(bottomRight.Y, absParent.Y + child.Location.Y + child.Size.Height + offset.Y);
									}
								}
								break;
							default:
								isNotFull = !boxStatus.ChildStates.Any(x => x.LayoutStatus == BoxLayoutStatus.None || x.LayoutStatus == BoxLayoutStatus.Some);
								hasChildren = boxStatus.ChildStates.Any(x => x.LayoutStatus != BoxLayoutStatus.None);
								boxStatus.EndPosition = Math.Max(boxStatus.EndPosition, pos);
								boxStatus.LayoutStatus = isNotFull ? BoxLayoutStatus.None : (hasChildren ? BoxLayoutStatus.Some : BoxLayoutStatus.All);
								checkOrphanWidow = true;
								break;
						}
					}
					index++;
				}
				else
				{
					// Under avoid-inside every leaf is skipped and the box marked not full, so the
					// whole box moves to the next page. Leaves before lastFullBox were placed on
					// an earlier page.
					if (pageBreakAvoid)
					{
						isNotFull = false;
						continue;
					}
					else if (pos < lastFullBox)
						continue;
					if (flow != null)
					{
						// A flow with no more lines than the widow minimum, or than the lines
						// counted so far, is kept whole: it stops here if it fits and is marked
						// not full otherwise.
						if (Math.Max(widowMinimum, totalOrphanMinimum) >= flow.Lines.Count)
						{
							if (Round.ApproxLessOrEquals(absParent.Y + boxSize.Height, -offset.Y + maxSize.Height))
								break;
							isNotFull = false;
						}
					}


					// When nothing is on the page yet, the page begins at this child.
					if ((status & LayoutStatus.SomeContent) == 0)
					{
						offset.Y = -child.Location.Y;
						for (var container = child.Container as Box; container != null; container = container.Container as Box)
						{
							offset.Y -= container.Location.Y;
						}
					}
					boxSize = child.Size;

					// A child counts as placed when its bottom lies within the page or it insists
					// on splitting; EndPosition then moves to it and the orphan count grows by
					// one.
					if (Round.ApproxLessOrEquals(absParent.Y + (child.Location.Y + boxSize.Height), -offset.Y + maxSize.Height) ||
					    child.ForceToSplit(maxSize.Height))
					{
						status = status | LayoutStatus.SomeContent;
						actualSize.Width = Math.Max(actualSize.Width, absParent.X + boxSize.Width + offset.X);
						actualSize.Height = Math.Max(actualSize.Height, absParent.Y +  (child.Location.Y + boxSize.Height) + offset.Y);
						if (hasChildren)
						{
							if (Round.ApproxLessOrEquals(absParent.Y + child.Location.Y + child.Size.Height, -offset.Y + maxSize.Height))
							{
								bottomRight.Y = Math.Max(bottomRight.Y, absParent.Y + child.Location.Y + child.Size.Height + offset.Y);
							}
						}
						boxStatus.LayoutStatus = BoxLayoutStatus.Some;
						boxStatus.EndPosition = pos;
						hasChildren = true;
						totalOrphanMinimum++;
					}

					else
					{
						// A child that does not fit ends the page. When fewer than the orphan
						// minimum have been placed and this box is not first on the page, all of
						// them are discarded: EndPosition -1 and None move the whole box on.
						// Example: orphan minimum 2 with only 1 line placed.
						isNotFull = false;
						if (totalOrphanMinimum < orphanMinimum && !firstBoxOnPage)
						{
							boxStatus.EndPosition = -1;
							boxStatus.LayoutStatus = BoxLayoutStatus.None;
							break;
						}
					}
				}
			}

			// A Hard break from a nested child is passed up at once, with the status set in that
			// branch.
			if (checkOrphanWidow)
			{
				return BreakType.Hard;
			}

			//Guard against not setting status variables.
			#region Null checks.
			if (null != rowSpans)
			{
				// Row groups adjust their row and cell statuses for row-spanning cells before the
				// final status is derived.
				UpdateSpansLayout(pagedBox, boxStatus, rowSpans);
			}
			if (boxStatus.HasChildren)
			{
				// With child states present, this box counts as fully placed only when no child is
				// None or Some.
				isNotFull = !boxStatus.ChildStates.Any(x => (x.LayoutStatus == BoxLayoutStatus.None) || (x.LayoutStatus == BoxLayoutStatus.Some));
				if (!isNotFull)
					hasChildren = boxStatus.ChildStates.Any(x => x.LayoutStatus != BoxLayoutStatus.None);
			}
			#endregion

			// The box ends up None when nothing was placed, Some when part was, and All when
			// everything was. Anything short of All breaks the page: Hard under avoid-inside,
			// otherwise Soft.
			boxStatus.LayoutStatus = isNotFull ? BoxLayoutStatus.None : (hasChildren ? BoxLayoutStatus.Some : BoxLayoutStatus.All);
			if (boxStatus.LayoutStatus != BoxLayoutStatus.All)
			{
				if (pageBreakAvoid)
					return BreakType.Hard;
				return BreakType.Soft;
			}
			return BreakType.None;
		}
		/// <summary>
		/// Adjusts a row group's statuses when a row must be cut across pages. The cut row is the
		/// first whose status is not Complete; when that is the first row there is nothing to
		/// adjust.
		/// </summary>
		static void UpdateSpansLayout(IPaged pagedBox, BoxStatus boxStatus, int[] tableRowSpans)
		{
			BoxStatus rowLongToCut = boxStatus.ChildStates
				.FirstOrDefault(x => x.LayoutStatus != BoxLayoutStatus.Complete);

			// All is done.
			if (rowLongToCut == null)
				return;

			int rowLongToCutIndex = boxStatus.ChildStates.IndexOf(rowLongToCut);

			// Long is not too long if all in the first row :)
			if (rowLongToCutIndex <= 0)
				return;

			// Fix status of cells for long row.
			for (int j = 0; j < rowLongToCut.ChildStates.Count; j++)
			{
				var longCellStatus = rowLongToCut.ChildStates[j];
				if (longCellStatus.LayoutStatus == BoxLayoutStatus.Complete)
				{
					longCellStatus.LayoutStatus = BoxLayoutStatus.All;
					// We setting as 'Complete' only next level. It means that the content of a cell have the same status as a cell.
					// We set the same status as a cell because we are sure that we don't need to draw it on the lower pages.
					// But we don't set 'All' for a cell content because:
					// 1) border might disappears
					// 2) if the content is long it is need more pages
					// So, it means that cell content in most cases has status different from a cell and it is not 'Complete' or 'All'.
					for (int k = 0; k < longCellStatus.ChildStates.Count; ++k)
					{
						longCellStatus.ChildStates[k].LayoutStatus = BoxLayoutStatus.Complete;
					}
				}
			}

			// Fix status for rows before partially split row
			for (int i = 0; i < rowLongToCutIndex; i++)
			{
				// Guard check. There is might be a text.
				var row = boxStatus.ChildStates[i];
				// Earlier rows that hold a rowspan reaching the cut row stay All, so they are
				// drawn again; within them only the spanning cells stay All (their content
				// Complete) and the rest become Complete. Example: row 0 with span 3 and cut row
				// 2: 0 + 3 > 2. With span 2: 2 > 2 is false, so the row is Complete.
				if (tableRowSpans[i] > 1 && i + tableRowSpans[i] > rowLongToCutIndex)
				{
					row.LayoutStatus = BoxLayoutStatus.All;
					for (int j = 0; j < row.ChildStates.Count; j++)
					{
						var cell = row.ChildStates[j];
						int rowSpan = ((TableCellBox)((TableRowBox)pagedBox.SortedChildren[i]).SortedChildren[j]).RowSpan;
						if (rowSpan > 1 && i + rowSpan > rowLongToCutIndex)
						{
							cell.LayoutStatus = BoxLayoutStatus.All;
							for (int k = 0; k < cell.ChildStates.Count; ++k)
							{
								cell.ChildStates[k].LayoutStatus = BoxLayoutStatus.Complete;
							}
						}
						else
						{
							cell.LayoutStatus = BoxLayoutStatus.Complete;
						}
					}
				}
				else
				{
					row.LayoutStatus = BoxLayoutStatus.Complete;
				}
			}

		}

		/// <summary>
		/// Horizontal measurement reports the full text size once, on the first pass, and
		/// afterwards checks whether the current horizontal slice leaves more to the right.
		/// Otherwise the text's containing block is run through DetermineLastBoxFit on a copy of
		/// the range's status, and the result is wrapped for vertical continuation and, if wider
		/// than the page, for horizontal slicing.
		/// </summary>
		internal static LayoutResult MeasureContentRangeForPage(FormattedTextContentRange content, LayoutDirection direction, SizeF maxSize, ref bool firstPass)
		{
			bool horizontal = (direction & LayoutDirection.Horizontal) != 0;
			PointF allOffset = Point.Empty;
			SizeF allSize = SizeF.Empty;
			LayoutStatus status = LayoutStatus.None;

			if (horizontal && (firstPass || content.HorizontalStart >= 0))
			{
				if (firstPass)
				{
					firstPass = false;
					return new LayoutResult(content, LayoutStatus.HorizontalMeasureCalculated,
						new SizeF(content.FormattedText.Width.ToTwips(), content.FormattedText.Height.ToTwips()));
				}
				allOffset = content.Offset;
				allSize = content.HorizontalActualSize;
				float start = content.HorizontalStart;
				float width = content.HorizontalWidth;
				// Example: actual width 20000, slice start 0, width 12000 leaves 8000 to the
				// right, so the range continues horizontally with SomeContent set.
				if (Round.ApproxGreater(allSize.Width - (start + width), 0f))
				{
					status |= LayoutStatus.ContinueHorizontally;
					if ((status & LayoutStatus.Complete) != 0)
						status &= ~LayoutStatus.Complete;
					status |= LayoutStatus.SomeContent;
				}
				else if (!content.HasMoreVertical)
					status = LayoutStatus.Complete;
				else
					status |= LayoutStatus.SomeContent;
				return new LayoutResult(new FormattedTextContentRange(content.StaticContentRange, content.FormattedText, content.BoxStatus, allOffset, status, allSize, PointF.Empty, start, width, content.HasMoreVertical), status,
					new SizeF(Math.Min(maxSize.Width, width), maxSize.Height));
			}

			firstPass = false;

			// A clone is used so that the status held by the incoming range is not changed by this
			// measurement.
			BoxStatus rangeStatus = content.BoxStatus.Clone() as BoxStatus;
		    var bottomRight = new PointF();
			if (content.FormattedText.ContainingBlock != null)
			    DetermineLastBoxFit(content.FormattedText.ContainingBlock, maxSize, ref status, ref allOffset, ref allSize, rangeStatus, ref bottomRight);

			if (allSize.Width > content.FormattedText.Width.ToTwips())
				allSize.Width = content.FormattedText.Width.ToTwips();

			// A fully placed tree completes the text; anything else continues on the next page
			// with a forced vertical break.
			if (rangeStatus.LayoutStatus == BoxLayoutStatus.All)
				status = LayoutStatus.Complete;
			else
				status |= LayoutStatus.ContinueVertically | LayoutStatus.ForcedVerticalPageBreak;

			// Content wider than the page becomes a horizontal slice starting at 0 with the page
			// width; whether more follows vertically is taken from the forced-break flag.
			if (Round.ApproxGreater(allSize.Width, maxSize.Width))
			{
				float start = 0;
				float width = maxSize.Width;
				status |= LayoutStatus.ContinueHorizontally;
				if ((status & LayoutStatus.Complete) != 0)
				{
					status &= ~LayoutStatus.Complete;
					status |= LayoutStatus.SomeContent;
				}
				return new LayoutResult(new FormattedTextContentRange(content.StaticContentRange, content.FormattedText, rangeStatus, allOffset, status, allSize, bottomRight, start, width, (status & LayoutStatus.ForcedVerticalPageBreak) != 0), status,
					new SizeF(maxSize.Width, Math.Min(maxSize.Height, allSize.Height)));
			}

			return new LayoutResult(new FormattedTextContentRange(content.StaticContentRange, content.FormattedText, rangeStatus, allOffset, status, allSize, bottomRight), status, new SizeF(allSize.Width, allSize.Height));
		}

		/// <summary>
		/// Like the measuring step, but works from the offset, status and extent stored in the
		/// range, and keeps the range's horizontal and vertical windows
		/// (StartHorzRange/EndHorzRange and StartVertRange/EndVertRange) in step. An end of zero or
		/// less stands for the content's full extent.
		/// </summary>
		internal static LayoutResult LayoutContentRangeForPage(FormattedTextContentRange range, LayoutDirection direction, SizeF maxSize, ref bool firstPass)
		{
			bool horizontal = (direction & LayoutDirection.Horizontal) != 0;
			bool noVertical = false;
			float start = range.HorizontalStart;
			float width = range.HorizontalWidth;

			if (horizontal && (firstPass || range.HorizontalStart >= 0))
			{
				if (firstPass)
				{
					firstPass = false;
					return new LayoutResult(range, LayoutStatus.MeasureCalculated,
						new SizeF(range.FormattedText.Width.ToTwips(), range.FormattedText.Height.ToTwips()));
				}
			}

			firstPass = false;

			LayoutStatus status = range.Status;
			PointF offset = range.Offset;
			SizeF allSize = range.HorizontalActualSize;
		    PointF bottomRight = range.BottomRight;
			BoxStatus rangeStatus = range.BoxStatus;

			if (allSize.Width > range.FormattedText.Width.ToTwips())
			{
				if (!range.FormattedText.Width.IsUndefined)
					allSize.Width = range.FormattedText.Width.ToTwips();
			}

			if (!horizontal)
			{
				if (rangeStatus.LayoutStatus == BoxLayoutStatus.All)
					status = LayoutStatus.Complete;
				else
					status |= LayoutStatus.ContinueVertically | LayoutStatus.ForcedVerticalPageBreak;
			}

		    // The full size is the content extent plus how far the offset has moved into it.
		    var fullSize = new SizeF(Math.Abs(offset.X) + allSize.Width, Math.Abs(offset.Y) + allSize.Height);

		    if (range.EndHorzRange <= 0)
		        range.EndHorzRange = fullSize.Width;

		    if (range.EndVertRange <= 0)
		        range.EndVertRange = fullSize.Height;

            SizeF actualRangeSize = new SizeF(range.EndHorzRange - range.StartHorzRange,
		        range.EndVertRange - range.StartVertRange);

            // A window wider than the page is narrowed to the page width, and the vertical end is
            // then reset below instead of the horizontal one.
            if (maxSize.Width > 0 && actualRangeSize.Width > maxSize.Width) {
		        actualRangeSize.Width = maxSize.Width;
		        range.EndHorzRange = range.StartHorzRange + maxSize.Width;
		        noVertical = true;
            }

		    // Unless laid out purely horizontally and not narrowed, the horizontal end is reset to
		    // -1, meaning the full width; otherwise the vertical end is reset.
		    if (direction != LayoutDirection.Horizontal && !noVertical)
		    {
		        range.EndHorzRange = -1;
		    }
		    else
            {
                range.EndVertRange = -1;
		    }

            if (maxSize.Height > 0 && actualRangeSize.Height > maxSize.Height)
            {
                actualRangeSize.Height = maxSize.Height;
                // A window taller than the page ends at the bottom of the last content placed, in
                // content coordinates. Example: offset.Y -1200 and bottomRight.Y 800 give 2000.
                range.EndVertRange = bottomRight.Y - offset.Y;
            }

            // A horizontal end past the full width either starts a new static range at the
            // vertical end (horizontal direction with a vertical end set) or is reset to -1.
            if (Round.ApproxGreater(range.EndHorzRange, fullSize.Width))
            {
                if (direction == LayoutDirection.Horizontal && range.EndVertRange > 0)
                    range.StaticContentRange = new FormattedTextContentRange.StaticRange(range.EndVertRange);
                else
                    range.EndHorzRange = -1;
            }

		    // Ends at or beyond the full size are stored as -1, meaning the range runs to the
		    // content's end.
		    if (Round.ApproxGreaterOrEquals(range.EndVertRange, fullSize.Height))
		        range.EndVertRange = -1;

		    if (Round.ApproxGreaterOrEquals(range.EndHorzRange, fullSize.Width))
                range.EndHorzRange = -1;

            if (horizontal)
				return new LayoutResult(new FormattedTextContentRange(range.StaticContentRange, range.FormattedText,
					range.BoxStatus, offset, status, allSize, bottomRight, start, width, range.HasMoreVertical), status,
					new SizeF(maxSize.Width, maxSize.Height));

			// In vertical layout, content wider than the page becomes a horizontal slice starting
			// at 0 with the page width.
			if (maxSize.Width > 0 && Round.ApproxGreater(allSize.Width, maxSize.Width))
			{
				start = 0;
				width = maxSize.Width;
				status |= LayoutStatus.ContinueHorizontally;
				if ((status & LayoutStatus.Complete) != 0)
				{
					status &= ~LayoutStatus.Complete;
					status |= LayoutStatus.SomeContent;
				}
				return new LayoutResult(new FormattedTextContentRange(range.StaticContentRange, range.FormattedText, rangeStatus, offset, status, allSize, bottomRight, start, width, (status & LayoutStatus.ForcedVerticalPageBreak) != 0), status,
					new SizeF(maxSize.Width, maxSize.Height));
			}

			return new LayoutResult(new FormattedTextContentRange(range.StaticContentRange, range.FormattedText, rangeStatus, offset, status, allSize, bottomRight),
				status, new SizeF(allSize.Width, allSize.Height));
		}

        /// <summary>
        /// Computes the location of the box relative to its outermost container.
        /// </summary>
        static PointF ReportLevelLocation(Box box)
        {
            // The X coordinate sums only the containers' X offsets, while Y also includes the
            // box's own Y.
            var originalLocation = PointF.Empty;
            originalLocation.Y = box.Location.Y;
            for (var container = box.Container as Box; container != null; container = container.Container as Box)
            {
                originalLocation.X += container.Location.X;
                originalLocation.Y += container.Location.Y;
            }
            return originalLocation;
        }

        /// <summary>
        /// True when this status or any status below it shows an earlier split: Complete, or a
        /// recorded position with a start after 0. A None status returns false without looking at
        /// its children.
        /// </summary>
        static bool BoxStatusPartialComplete(BoxStatus status)
		{
			if (status.LayoutStatus == BoxLayoutStatus.Complete)
				return true;

			if (status.LayoutStatus == BoxLayoutStatus.None)
				return false;

			if (status.MaxPosition >= 0 && status.StartPosition > 0)
				return true;

			if (status.HasChildren)
			{
				foreach (BoxStatus childStatus in status.ChildStates)
					if (BoxStatusPartialComplete(childStatus))
						return true;
			}
			return false;
		}
	}
}
