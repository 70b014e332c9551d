/*
 * Places child elements on a grid whose row and column tracks come from ruler lists stored on the
 * parent as dynamic properties, while each child's Row, Column, RowSpan and ColumnSpan dynamic
 * properties pick its cells. Layout removes the gaps between tracks, has CalculateRealSize split
 * the rest among fixed, fractional and spring tracks, then turns sizes into start positions with
 * CalculatePosition. A child outside the grid or without a span keeps that part of its current
 * bounds. Measure returns the offered size unchanged.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Dynamic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
	internal sealed class TableLayoutEngine : LayoutEngine
	{
		public static readonly DynamicType DynamicType = DynamicType.Declare(typeof(TableLayoutEngine));

		public static readonly DynamicProperty RowProperty = DynamicProperty.Declare("Row", DynamicType, typeof(int));

		public static readonly DynamicProperty ColumnProperty = DynamicProperty.Declare("Column", DynamicType, typeof(int));

		public static readonly DynamicProperty RowSpanProperty = DynamicProperty.Declare("RowSpan", DynamicType, typeof(int));

		public static readonly DynamicProperty ColumnSpanProperty = DynamicProperty.Declare("ColumnSpan", DynamicType, typeof(int));

		public static readonly DynamicProperty RowRulersProperty = DynamicProperty.Declare("RowRulers", DynamicType, typeof(IList<TableRuler>));

		public static readonly DynamicProperty ColumnRulersProperty = DynamicProperty.Declare("ColumnRulers", DynamicType, typeof(IList<TableRuler>));

		public override DynamicType GetDynamicType()
		{
			return DynamicType;
		}

		public static int GetRow(IElement element)
		{
			return ((int)Element.GetDynamicProperty(element, TableLayoutEngine.RowProperty));
		}

		public static void SetRow(IElement element, int value)
		{
			Element.SetDynamicProperty(element, TableLayoutEngine.RowProperty, value);
		}

		public static int GetColumn(IElement element)
		{
			return ((int)Element.GetDynamicProperty(element, TableLayoutEngine.ColumnProperty));
		}

		public static void SetColumn(IElement element, int value)
		{
			Element.SetDynamicProperty(element, TableLayoutEngine.ColumnProperty, value);
		}

		public static int GetRowSpan(IElement element)
		{
			return ((int)Element.GetDynamicProperty(element, TableLayoutEngine.RowSpanProperty));
		}

		public static void SetRowSpan(IElement element, int value)
		{
			Element.SetDynamicProperty(element, TableLayoutEngine.RowSpanProperty, value);
		}

		public static int GetColumnSpan(IElement element)
		{
			return ((int)Element.GetDynamicProperty(element, TableLayoutEngine.ColumnSpanProperty));
		}

		public static void SetColumnSpan(IElement element, int value)
		{
			Element.SetDynamicProperty(element, TableLayoutEngine.ColumnSpanProperty, value);
		}

		public static IList<TableRuler> GetRowRulers(IElement element)
		{
			return ((IList<TableRuler>)Element.GetDynamicProperty(element, TableLayoutEngine.RowRulersProperty));
		}

		public static void SetRowRulers(IElement element, IList<TableRuler> value)
		{
			Element.SetDynamicProperty(element, TableLayoutEngine.RowRulersProperty, value);
		}

		public static IList<TableRuler> GetColumnRulers(IElement element)
		{
			return ((IList<TableRuler>)Element.GetDynamicProperty(element, TableLayoutEngine.ColumnRulersProperty));
		}

		public static void SetColumnRulers(IElement element, IList<TableRuler> value)
		{
			Element.SetDynamicProperty(element, TableLayoutEngine.ColumnRulersProperty, value);
		}

		public override void Layout(IElement parent, Rectangle layoutBounds, IElementFilter childFilter)
		{
			if (parent == null)
			{
				return;
			}
			int verticalSpace = LayoutEngine.GetVerticalSpace(parent);
			int horizontalSpace = LayoutEngine.GetHorizontalSpace(parent);
			IList<TableRuler> rowRulers = GetRowRulers(parent);
			IList<TableRuler> columnRulers = GetColumnRulers(parent);
			int rowRulerCount = rowRulers == null ? 0 : rowRulers.Count;
			int columnRulerCount = columnRulers == null ? 0 : columnRulers.Count;
			// Only gaps between tracks are removed: 3 rows with spacing 4 in 100 pixels leave 92
			// for the rows themselves.
			int height = layoutBounds.Height - verticalSpace * (rowRulerCount > 0 ? rowRulerCount - 1 : 0);
			int[] rowsSize = CalculateRealSize(height, rowRulers);
			// Positions hold one more entry than sizes; the extra entry marks the end of the last
			// track plus one gap.
			int[] rowRulerPositions = CalculatePosition(rowsSize, layoutBounds.Top, verticalSpace);
			int width = layoutBounds.Width - horizontalSpace * (columnRulerCount > 0 ? columnRulerCount - 1 : 0);
			int[] columnsSize = CalculateRealSize(width, columnRulers);
			int[] columnRulerPositions = CalculatePosition(columnsSize, layoutBounds.Left, horizontalSpace);
			LayoutEngine.LayoutChildElements(parent, childFilter, delegate(IElement child, IArrangedElement arrangedChild)
			{
				Rectangle bounds = arrangedChild.Bounds;
				int row = GetRow(child);
				int column = GetColumn(child);
				int rowSpan = GetRowSpan(child);
				int columnSpan = GetColumnSpan(child);
				// A row index past the ruler count leaves the child's Y and Height as they were.
				if (row < rowRulerCount)
				{
					bounds.Y = rowRulerPositions[row];
					// A span of zero or less keeps the current height and only moves the child.
					if (rowSpan > 0)
					{
						int endRow = row + rowSpan;
						// Spans running past the grid are clamped to the end entry.
						if (endRow >= rowRulerPositions.Length)
						{
							endRow = rowRulerPositions.Length - 1;
						}
						// The next start minus one gap is the end of the spanned tracks: rows of
						// 30 with spacing 4 give positions 0, 34, 68, 102, so row 0 spanning 2
						// gets 68 - 0 - 4 = 64.
						bounds.Height = rowRulerPositions[endRow] - rowRulerPositions[row] - verticalSpace;
					}
				}
				if (column < columnRulerCount)
				{
					bounds.X = columnRulerPositions[column];
					if (columnSpan > 0)
					{
						int endColumn = column + columnSpan;
						if (endColumn >= columnRulerPositions.Length)
						{
							endColumn = columnRulerPositions.Length - 1;
						}
						bounds.Width = columnRulerPositions[endColumn] - columnRulerPositions[column] - horizontalSpace;
					}
				}
				arrangedChild.Bounds = bounds;
			});
		}

		public override Size Measure(IElement parent, Size layoutSize, IElementFilter childFilter)
		{
			// The table fills whatever size it is given; children are not measured.
			return layoutSize;
		}

		private static int[] CalculatePosition(int[] rulerSizes, int startPosition, int space)
		{
			// Each position is the previous one plus its track size and one gap; the final entry
			// is the start plus all sizes and one gap per track.
			int[] positions = new int[rulerSizes.Length + 1];
			int currentPosition = startPosition;
			for (int i = 0; i < rulerSizes.Length; i++)
			{
				positions[i] = currentPosition;
				currentPosition += rulerSizes[i] + space;
			}
			positions[positions.Length-1] = currentPosition;
			return positions;
		}

		public static int[] CalculateRealSize(int layoutSize, IList<TableRuler> rulers)
		{
			// No rulers means no tracks.
			if (rulers == null)
			{
				return new int[0];
			}
			int[] rulerSizes = new int[rulers.Count];
			rulerSizes.Initialize();
			for (int i = 0; i < rulers.Count; i++)
			{
				if (rulers[i] is AbsoluteTableRuler)
				{
					// Fixed tracks are taken first, truncated to int, and reduce the space left
					// for the others.
					rulerSizes[i] = (int)(rulers[i] as AbsoluteTableRuler).Size;
					layoutSize -= rulerSizes[i];
				}
			}
			// When fixed tracks use all the space, fractional and spring tracks stay 0.
			if (layoutSize <= 0)
			{
				return rulerSizes;
			}
			float percent = 0f;
			// Every fraction applies to the same remainder after fixed tracks, not to what earlier
			// fractions left.
			float remainingSpace = (float)layoutSize;
			int springCount = 0;
			int percentCount = 0;
			for (int j = 0; j < rulers.Count; j++)
			{
				if (rulers[j] is PercentTableRuler)
				{
					// The truncated part is carried into the next fractional track: fractions 0.5
					// and 0.25 of 10 give 5, then 2 with 0.5 carried forward.
					percent += ((rulers[j] as PercentTableRuler).Percent * remainingSpace);
					rulerSizes[j] = (int)percent;
					layoutSize -= rulerSizes[j];
					percent -= rulerSizes[j];
					percentCount++;
				}
				else if (rulers[j] is SpringTableRuler)
				{
					springCount++;
				}
			}
			// Fractions that use the whole remainder or more leave springs at 0.
			if (layoutSize <= 0)
			{
				return rulerSizes;
			}
			if (springCount != 0)
			{
				// Springs share what is left equally with the same carry: 11 pixels over 2 springs
				// gives 5 (5.5, carry 0.5) and then 6.
				float springSize = (float)layoutSize / (float)springCount;
				percent = 0f;
				for (int k = 0; k < rulers.Count; k++)
				{
					if (rulers[k] is SpringTableRuler)
					{
						percent += springSize;
						rulerSizes[k] = (int)percent;
						layoutSize -= rulerSizes[k];
						percent -= rulerSizes[k];
					}
				}
                // Any pixels still lost to truncation go to the last spring.
                if (layoutSize > 0)
				{
					for (int k = rulers.Count - 1; k >= 0; k--)
					{
						if (rulers[k] is SpringTableRuler)
						{
							rulerSizes[k] += layoutSize;
							break;
						}
					}
				}
			}
			// Without springs, space left after fixed and fractional tracks is not assigned to any
			// track.
			return rulerSizes;
		}
	}
}
