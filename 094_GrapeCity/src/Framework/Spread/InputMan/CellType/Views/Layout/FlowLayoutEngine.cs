/*
 * Arranges children in rows or columns, and wraps them when the parent allows it. Layout and
 * Measure both gather the arranged children into FlowElement records that copy their bounds. They
 * then ask LayoutStrategy.CreateLayoutStrategy for a horizontal or vertical strategy set up from
 * the parent's dynamic properties. The strategy moves only the copied coordinates, and only Layout
 * writes them back through Flush, so Measure leaves children untouched. FlowBreak is read from
 * each child, while direction, wrapping, alignment, baseline and spacing are read from the parent.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Dynamic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
	internal class FlowLayoutEngine : LayoutEngine
	{
		public override DynamicType GetDynamicType()
		{
			return FlowLayoutEngine.DynamicType;
		}

		/// <summary>
		/// Read from a child: when wrapping is on, the child after this one starts a new row or
		/// column.
		/// </summary>
		public static bool GetFlowBreak(IElement element)
		{
			return (bool)Element.GetDynamicProperty(element, FlowLayoutEngine.FlowBreakProperty);
		}

		public static void SetFlowBreak(IElement element, bool value)
		{
			Element.SetDynamicProperty(element, FlowLayoutEngine.FlowBreakProperty, value);
		}

		public static FlowDirection GetFlowDirection(IElement element)
		{
			return (FlowDirection)Element.GetDynamicProperty(element, FlowLayoutEngine.FlowDirectionProperty);
		}

		public static void SetFlowDirection(IElement element, FlowDirection value)
		{
			Element.SetDynamicProperty(element, FlowLayoutEngine.FlowDirectionProperty, value);
		}

		public static bool GetWrapContents(IElement element)
		{
			return (bool)Element.GetDynamicProperty(element, FlowLayoutEngine.WrapContentsProperty);
		}

		public static void SetWrapContents(IElement element, bool value)
		{
			Element.SetDynamicProperty(element, FlowLayoutEngine.WrapContentsProperty, value);
		}

		public static FlowBaseLine GetFlowBaseLine(IElement element)
		{
			return (FlowBaseLine)Element.GetDynamicProperty(element, FlowLayoutEngine.FlowBaseLineProperty);
		}

		public static void SetFlowBaseLine(IElement element, FlowBaseLine value)
		{
			Element.SetDynamicProperty(element, FlowLayoutEngine.FlowBaseLineProperty, value);
		}

        public static GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment GetHorizontalAlignment(IElement element)
		{
            return (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment)Element.GetDynamicProperty(element, FlowLayoutEngine.HorizontalAlignmentProperty);
		}

        public static void SetHorizontalAlignment(IElement element, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment value)
		{
			Element.SetDynamicProperty(element, FlowLayoutEngine.HorizontalAlignmentProperty, value);
		}

        public static GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment GetVerticalAlignment(IElement element)
		{
            return (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment)Element.GetDynamicProperty(element, FlowLayoutEngine.VerticalAlignmentProperty);
		}

        public static void SetVerticalAlignment(IElement element, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment value)
		{
			Element.SetDynamicProperty(element, FlowLayoutEngine.VerticalAlignmentProperty, value);
		}

		public override void Layout(IElement parent, Rectangle layoutBounds, IElementFilter childFilter)
		{
			// Children are collected in tree order, and that order is the order they flow in.
			List<FlowLayoutEngine.FlowElement> elements = new List<FlowLayoutEngine.FlowElement>();
			LayoutEngine.LayoutChildElements(parent, childFilter, delegate(IElement element, IArrangedElement arrangedElement)
			{
				elements.Add(new FlowLayoutEngine.FlowElement(element, arrangedElement));
			});
			FlowLayoutEngine.LayoutStrategy layoutStrategy = FlowLayoutEngine.LayoutStrategy.CreateLayoutStrategy(parent);
			layoutStrategy.Layout(layoutBounds, elements);
		}

		public override Size Measure(IElement parent, Size layoutSize, IElementFilter childFilter)
		{
			// Uses the children's current sizes and writes no bounds back.
			List<FlowLayoutEngine.FlowElement> elements = new List<FlowLayoutEngine.FlowElement>();
			LayoutEngine.LayoutChildElements(parent, childFilter, delegate(IElement element, IArrangedElement arrangedElement)
			{
				elements.Add(new FlowLayoutEngine.FlowElement(element, arrangedElement));
			});
			FlowLayoutEngine.LayoutStrategy layoutStrategy = FlowLayoutEngine.LayoutStrategy.CreateLayoutStrategy(parent);
			return layoutStrategy.Measure(layoutSize, elements);
		}

		public static readonly DynamicType DynamicType = DynamicType.Declare(typeof(FlowLayoutEngine), new DynamicType[0]);

		public static readonly DynamicProperty FlowBreakProperty = DynamicProperty.Declare("FlowBreak", FlowLayoutEngine.DynamicType, typeof(bool));

		public static readonly DynamicProperty FlowDirectionProperty = DynamicProperty.Declare("FlowDirection", FlowLayoutEngine.DynamicType, typeof(FlowDirection));

		public static readonly DynamicProperty WrapContentsProperty = DynamicProperty.Declare("WrapContents", FlowLayoutEngine.DynamicType, typeof(bool));

		public static readonly DynamicProperty FlowBaseLineProperty = DynamicProperty.Declare("FlowBaseLine", FlowLayoutEngine.DynamicType, typeof(FlowBaseLine));

		public static readonly DynamicProperty HorizontalAlignmentProperty = DynamicProperty.Declare("HorizontalAlignment", FlowLayoutEngine.DynamicType, typeof(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment));

		public static readonly DynamicProperty VerticalAlignmentProperty = DynamicProperty.Declare("VerticalAlignment", FlowLayoutEngine.DynamicType, typeof(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment));

		/// <summary>
		/// Places children in rows. Within a row the gap is VerticalSpace and between rows it is
		/// HorizontalSpace. With Forwards false, each row fills from the right edge.
		/// </summary>
		private class HorizontalStrategy : FlowLayoutEngine.LayoutStrategy
		{
			public override void Layout(Rectangle layoutBounds, IList<FlowLayoutEngine.FlowElement> elements)
			{
				if (elements.Count == 0)
				{
					return;
				}
				int rowTop = 0;
				int rowStart = 0;
				int rowCount = 0;
				int rowExtent = 0;
				int rowHeight = 0;
				for (int j = 0; j < elements.Count; j++)
				{
					FlowLayoutEngine.FlowElement flowElement = elements[j];
					// A new row starts only when wrapping is on and the current row is not empty.
					// It also needs either the next child plus a gap to pass the width, or the
					// previous child to have FlowBreak set, so a first child that is too wide
					// stays on its row. Example: width 100, gap 5, widths 40, 40, 30. Here 40+5+40
					// = 85 fits, but 85+5+30 = 120 does not, so the third child starts row two.
					if (this.WrapContents && rowCount > 0 && (rowExtent + this.VerticalSpace + flowElement.Width > layoutBounds.Width || elements[j - 1].FlowBreak))
					{
						// The finished row is aligned before its counters reset, because AlignRow
						// needs its extent and height.
						this.AlignRow(layoutBounds, elements, rowStart, rowCount, rowExtent, rowHeight);
						rowStart += rowCount;
						rowCount = 0;
						rowTop += rowHeight + this.HorizontalSpace;
						rowExtent = 0;
						rowHeight = 0;
					}
					if (rowCount != 0)
					{
						rowExtent += this.VerticalSpace;
					}
					if (this.Forwards)
					{
						flowElement.Left = layoutBounds.Left + rowExtent;
					}
					else
					{
						// Right to left, the extent counts in from the right edge, so each child
						// ends where the previous one began, less the gap.
						flowElement.Left = layoutBounds.Right - rowExtent - flowElement.Width;
					}
					rowExtent += flowElement.Width;
					if (rowHeight < flowElement.Height)
					{
						rowHeight = flowElement.Height;
					}
					// Every child starts at the row top; AlignRow later moves it down for Middle
					// or Far baselines.
					flowElement.Top = layoutBounds.Top + rowTop;
					rowCount++;
				}
				this.AlignRow(layoutBounds, elements, rowStart, rowCount, rowExtent, rowHeight);
				// rowTop now equals the height of all rows with their gaps, and it is used to
				// align the whole block.
				rowTop += rowHeight;
				int offset = 0;
				// Shifts all rows together: Middle moves them by half the free height, Bottom by
				// all of it, and Top not at all. When content is taller than the bounds the offset
				// is negative and the content moves up. Example: height 100 with rows 60 high
				// gives 20 for Middle.
				switch (this.VerticalAlignment)
				{
				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle:
					offset = (layoutBounds.Height - rowTop) / 2;
					break;
				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom:
					offset = layoutBounds.Height - rowTop;
					break;
				}
				if (offset != 0)
				{
					for (int k = 0; k < elements.Count; k++)
					{
						elements[k].Top += offset;
					}
				}
				// The computed bounds are written back only here, after every row shift and block
				// shift has been applied.
				for (int l = 0; l < elements.Count; l++)
				{
					elements[l].Flush();
				}
			}

			/// <summary>
			/// Shifts one row horizontally by alignment and each child vertically by baseline.
			/// Forward rows begin at the left, so Right and Center shift right by all or half of
			/// the free width. Backward rows begin at the right, so Left and Center shift left by
			/// the same amounts. Example: width 100 and extent 85 give 7 for Center, because
			/// integer division rounds 15/2 down.
			/// </summary>
			private void AlignRow(Rectangle layoutBounds, IList<FlowLayoutEngine.FlowElement> elements, int rowStart, int rowCount, int rowExtent, int rowHeight)
			{
				int offset = 0;
				if (this.Forwards)
				{
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment horizontalAlignment = base.HorizontalAlignment;
					if (horizontalAlignment != GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right)
					{
						if (horizontalAlignment == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center)
						{
							offset = (layoutBounds.Width - rowExtent) / 2;
						}
					}
					else
					{
						offset = layoutBounds.Width - rowExtent;
					}
				}
				else
				{
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment horizontalAlignment = base.HorizontalAlignment;
					if (horizontalAlignment != GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left)
					{
						if (horizontalAlignment == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center)
						{
							offset = -((layoutBounds.Width - rowExtent) / 2);
						}
					}
					else
					{
						offset = -(layoutBounds.Width - rowExtent);
					}
				}
				for (int i = rowStart; i < rowStart + rowCount; i++)
				{
					elements[i].Left += offset;
					// The near baseline leaves children at the row top; Middle centers each child
					// in the row height, and Far puts its bottom on the row bottom.
					switch (base.FlowBaseLine)
					{
					case FlowBaseLine.Middle:
						elements[i].Top += (rowHeight - elements[i].Height) / 2;
						break;
					case FlowBaseLine.Far:
						elements[i].Top += rowHeight - elements[i].Height;
						break;
					}
				}
			}

			/// <summary>
			/// Repeats Layout's wrap rule against layoutSize.Width without placing anything. It
			/// returns the widest row and the sum of row heights plus HorizontalSpace between rows.
			/// With wrapping off, every child counts toward one row.
			/// </summary>
			public override Size Measure(Size layoutSize, IList<FlowLayoutEngine.FlowElement> elements)
			{
				if (elements.Count == 0)
				{
					return Size.Empty;
				}
				int totalHeight = 0;
				int maxWidth = 0;
				int processedCount = 0;
				int rowCount = 0;
				int rowWidth = 0;
				int rowHeight = 0;
				for (int i = 0; i < elements.Count; i++)
				{
					FlowLayoutEngine.FlowElement flowElement = elements[i];
					if (this.WrapContents && rowCount > 0 && (rowWidth + this.VerticalSpace + flowElement.Width > layoutSize.Width || elements[i - 1].FlowBreak))
					{
						processedCount += rowCount;
						rowCount = 0;
						totalHeight += rowHeight + this.HorizontalSpace;
						if (maxWidth < rowWidth)
						{
							maxWidth = rowWidth;
						}
						rowWidth = 0;
						rowHeight = 0;
					}
					if (rowCount != 0)
					{
						rowWidth += this.VerticalSpace;
					}
					rowWidth += flowElement.Width;
					if (rowHeight < flowElement.Height)
					{
						rowHeight = flowElement.Height;
					}
					rowCount++;
				}
				totalHeight += rowHeight;
				if (maxWidth < rowWidth)
				{
					maxWidth = rowWidth;
				}
				return new Size(maxWidth, totalHeight);
			}

			public bool Forwards = true;
		}

		/// <summary>
		/// Columns grow vertically. The wrap test, stacking within a column and the step between
		/// columns all use VerticalSpace as the gap.
		/// </summary>
		private class VerticalStrategy : FlowLayoutEngine.LayoutStrategy
		{
			/// <summary>
			/// Fills columns top down, or from the bottom edge upwards when Forwards is false. A
			/// new column starts under the same rule as a new row, tested against height instead of
			/// width.
			/// </summary>
			public override void Layout(Rectangle layoutBounds, IList<FlowLayoutEngine.FlowElement> elements)
			{
				if (elements.Count == 0)
				{
					return;
				}
				int columnLeft = 0;
				int columnStart = 0;
				int columnCount = 0;
				int columnExtent = 0;
				int columnWidth = 0;
				for (int j = 0; j < elements.Count; j++)
				{
					FlowLayoutEngine.FlowElement flowElement = elements[j];
					if (this.WrapContents && columnCount > 0 && (columnExtent + this.VerticalSpace + flowElement.Height > layoutBounds.Height || elements[j - 1].FlowBreak))
					{
						this.AlignColumn(layoutBounds, elements, columnStart, columnCount, columnExtent, columnWidth);
						columnStart += columnCount;
						columnCount = 0;
						columnLeft += columnWidth + this.VerticalSpace;
						columnExtent = 0;
						columnWidth = 0;
					}
					if (columnCount != 0)
					{
						columnExtent += this.VerticalSpace;
					}
					if (this.Forwards)
					{
						flowElement.Top = layoutBounds.Top + columnExtent;
					}
					else
					{
						flowElement.Top = layoutBounds.Bottom - columnExtent - flowElement.Height;
					}
					columnExtent += flowElement.Height;
					if (columnWidth < flowElement.Width)
					{
						columnWidth = flowElement.Width;
					}
					flowElement.Left = layoutBounds.Left + columnLeft;
					columnCount++;
				}
				// columnLeft then holds the total width of all columns, which aligns the whole
				// block horizontally: Center shifts it by half the free width and Right by all of
				// it.
				this.AlignColumn(layoutBounds, elements, columnStart, columnCount, columnExtent, columnWidth);
				columnLeft += columnWidth;
				int offset = 0;
				switch (this.HorizontalAlignment)
				{
				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
					offset = (layoutBounds.Width - columnLeft) / 2;
					break;
				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
					offset = layoutBounds.Width - columnLeft;
					break;
				}
				if (offset != 0)
				{
					for (int k = 0; k < elements.Count; k++)
					{
						elements[k].Left += offset;
					}
				}
				for (int l = 0; l < elements.Count; l++)
				{
					elements[l].Flush();
				}
			}

			/// <summary>
			/// Shifts one column vertically by alignment and each child horizontally by baseline.
			/// Forward columns start at the top, so Bottom and Middle move them down; backward
			/// columns start at the bottom, so Top and Middle move them up. A Middle baseline
			/// centers a child in the column width, and Far lines up its right edge.
			/// </summary>
			private void AlignColumn(Rectangle layoutBounds, IList<FlowLayoutEngine.FlowElement> elements, int columnStart, int columnCount, int columnExtent, int columnWidth)
			{
				int offset = 0;
				if (this.Forwards)
				{
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment verticalAlignment = base.VerticalAlignment;
					if (verticalAlignment != GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom)
					{
						if (verticalAlignment == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle)
						{
							offset = (layoutBounds.Height - columnExtent) / 2;
						}
					}
					else
					{
						offset = layoutBounds.Height - columnExtent;
					}
				}
				else
				{
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment verticalAlignment = base.VerticalAlignment;
					if (verticalAlignment != GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top)
					{
						if (verticalAlignment == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle)
						{
							offset = -((layoutBounds.Height - columnExtent) / 2);
						}
					}
					else
					{
						offset = -(layoutBounds.Height - columnExtent);
					}
				}
				for (int i = columnStart; i < columnStart + columnCount; i++)
				{
					elements[i].Top += offset;
					switch (base.FlowBaseLine)
					{
					case FlowBaseLine.Middle:
						elements[i].Left += (columnWidth - elements[i].Width) / 2;
						break;
					case FlowBaseLine.Far:
						elements[i].Left += columnWidth - elements[i].Width;
						break;
					}
				}
			}

			/// <summary>
			/// Mirrors the horizontal measure with columns: the width is the column widths plus
			/// gaps, and the height is the tallest column.
			/// </summary>
			public override Size Measure(Size layoutSize, IList<FlowLayoutEngine.FlowElement> elements)
			{
				if (elements.Count == 0)
				{
					return Size.Empty;
				}
				int totalWidth = 0;
				int maxHeight = 0;
				int processedCount = 0;
				int columnCount = 0;
				int columnHeight = 0;
				int columnWidth = 0;
				for (int i = 0; i < elements.Count; i++)
				{
					FlowLayoutEngine.FlowElement flowElement = elements[i];
					if (this.WrapContents && columnCount > 0 && (columnHeight + this.VerticalSpace + flowElement.Height > layoutSize.Height || elements[i - 1].FlowBreak))
					{
						processedCount += columnCount;
						columnCount = 0;
						totalWidth += columnWidth + this.VerticalSpace;
						if (maxHeight < columnHeight)
						{
							maxHeight = columnHeight;
						}
						columnHeight = 0;
						columnWidth = 0;
					}
					if (columnCount != 0)
					{
						columnHeight += this.VerticalSpace;
					}
					columnHeight += flowElement.Height;
					if (columnWidth < flowElement.Width)
					{
						columnWidth = flowElement.Width;
					}
					columnCount++;
				}
				totalWidth += columnWidth;
				if (maxHeight < columnHeight)
				{
					maxHeight = columnHeight;
				}
				return new Size(totalWidth, maxHeight);
			}

			public bool Forwards = true;
		}

		/// <summary>
		/// Working copy of a child's bounds. Strategies adjust these fields freely, and Flush
		/// writes them to the arranged element in one assignment.
		/// </summary>
		private sealed class FlowElement
		{
			public FlowElement(IElement element, IArrangedElement arrangedElement)
			{
				this._element = element;
				this._arrangedElement = arrangedElement;
				Rectangle bounds = arrangedElement.Bounds;
				this.Left = bounds.Left;
				this.Top = bounds.Top;
				this.Width = bounds.Width;
				this.Height = bounds.Height;
			}

			/// <summary>
			/// Read from the element on each access, not copied at construction.
			/// </summary>
			public bool FlowBreak
			{
				get
				{
					return FlowLayoutEngine.GetFlowBreak(this._element);
				}
			}

			public void Flush()
			{
				this._arrangedElement.Bounds = new Rectangle(this.Left, this.Top, this.Width, this.Height);
			}

			private IElement _element;

			private IArrangedElement _arrangedElement;

			public int Left;

			public int Top;

			public int Width;

			public int Height;
		}

		private abstract class LayoutStrategy
		{
			public abstract void Layout(Rectangle layoutBounds, IList<FlowLayoutEngine.FlowElement> elements);

			public abstract Size Measure(Size layoutSize, IList<FlowLayoutEngine.FlowElement> elements);

			/// <summary>
			/// Any direction other than RightToLeft, TopDown or BottomUp keeps the forward
			/// horizontal strategy. The parent's settings are copied once here, so a strategy
			/// reflects them as they stood at this call.
			/// </summary>
			public static FlowLayoutEngine.LayoutStrategy CreateLayoutStrategy(IElement element)
			{
				FlowDirection flowDirection = FlowLayoutEngine.GetFlowDirection(element);
				FlowLayoutEngine.LayoutStrategy layoutStrategy = new FlowLayoutEngine.HorizontalStrategy();
				switch (flowDirection)
				{
				case FlowDirection.RightToLeft:
					(layoutStrategy as FlowLayoutEngine.HorizontalStrategy).Forwards = false;
					break;
				case FlowDirection.TopDown:
					layoutStrategy = new FlowLayoutEngine.VerticalStrategy();
					break;
				case FlowDirection.BottomUp:
					layoutStrategy = new FlowLayoutEngine.VerticalStrategy();
					(layoutStrategy as FlowLayoutEngine.VerticalStrategy).Forwards = false;
					break;
				}
				layoutStrategy.WrapContents = FlowLayoutEngine.GetWrapContents(element);
				layoutStrategy.HorizontalAlignment = FlowLayoutEngine.GetHorizontalAlignment(element);
				layoutStrategy.VerticalAlignment = FlowLayoutEngine.GetVerticalAlignment(element);
				layoutStrategy.HorizontalSpace = LayoutEngine.GetHorizontalSpace(element);
				layoutStrategy.VerticalSpace = LayoutEngine.GetVerticalSpace(element);
				layoutStrategy.FlowBaseLine = FlowLayoutEngine.GetFlowBaseLine(element);
				return layoutStrategy;
			}

			public bool WrapContents;

			public GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment HorizontalAlignment;

			public GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment VerticalAlignment;

			public int HorizontalSpace;

			public int VerticalSpace;

			public FlowBaseLine FlowBaseLine;
		}
	}
}
