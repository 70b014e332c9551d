/*
 * Arranges an element's children in rows or columns, with optional wrapping. Layout and Measure
 * both wrap the filtered children in FlowElement snapshots of their current bounds. They then
 * build a FlowStrategy from the parent's dynamic properties: a row strategy for left-to-right and
 * right-to-left flow, and a column strategy for top-down and bottom-up flow. The strategies move
 * items but never resize them. Layout writes the new positions back through Flush, while Measure
 * only returns the size the items need.
 */
using System.Collections.Generic;

using System.Drawing;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Layout;
using FlowDirection = System.Windows.Forms.FlowDirection;
using DynamicProperty = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicProperty;
using DynamicTypeInfo = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicType;
using HorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;
using VerticalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment;

internal class FlowLayout : ElementLayout
{
	public static readonly DynamicTypeInfo FlowDynamicType = DynamicTypeInfo.Declare(typeof(FlowLayout));

	public override DynamicTypeInfo GetDynamicType()
	{
		return FlowDynamicType;
	}

	#region FlowBreak DynamicProperty

	/// <summary>
	/// When set on a child, the next child starts a new row or column. It only has an effect while
	/// WrapContents is on, because it is read inside the wrap check.
	/// </summary>
	public readonly static DynamicProperty FlowBreakProperty = DynamicProperty.Declare("FlowBreak", FlowDynamicType, typeof(bool));

	static public bool GetFlowBreak(IElement self)
	{
		return (bool)ViewElement.GetDynamicProperty(self, FlowBreakProperty);
	}

	static public void SetFlowBreak(IElement self, bool value)
	{
		ViewElement.SetDynamicProperty(self, FlowBreakProperty, value);
	}

	#endregion

	#region FlowDirection DynamicProperty

	public readonly static DynamicProperty FlowDirectionProperty = DynamicProperty.Declare("FlowDirection", FlowDynamicType, typeof(FlowDirection));

	static public FlowDirection GetFlowDirection(IElement self)
	{
		return (FlowDirection)ViewElement.GetDynamicProperty(self, FlowDirectionProperty);
	}

	static public void SetFlowDirection(IElement self, FlowDirection value)
	{
		ViewElement.SetDynamicProperty(self, FlowDirectionProperty, value);
	}

	#endregion

	#region WrapContents DynamicProperty

	/// <summary>
	/// When false, all children stay in one row or column regardless of their sizes or FlowBreak.
	/// </summary>
	public readonly static DynamicProperty WrapContentsProperty = DynamicProperty.Declare("WrapContents", FlowDynamicType, typeof(bool));

	static public bool GetWrapContents(IElement self)
	{
		return (bool)ViewElement.GetDynamicProperty(self, WrapContentsProperty);
	}

	static public void SetWrapContents(IElement self, bool value)
	{
		ViewElement.SetDynamicProperty(self, WrapContentsProperty, value);
	}

	#endregion

	#region FlowBaseLine DynamicProperty

	/// <summary>
	/// Aligns each item across its row or column against the largest item there. Middle centres it,
	/// Bottom pushes it to the far side, and other values leave it at the start.
	/// </summary>
	public readonly static DynamicProperty FlowBaseLineProperty = DynamicProperty.Declare("FlowBaseLine", FlowDynamicType, typeof(BaselineAlignment));

	static public BaselineAlignment GetFlowBaseLine(IElement self)
	{
		return (BaselineAlignment)ViewElement.GetDynamicProperty(self, FlowBaseLineProperty);
	}

	static public void SetFlowBaseLine(IElement self, BaselineAlignment value)
	{
		ViewElement.SetDynamicProperty(self, FlowBaseLineProperty, value);
	}

	#endregion

	#region HorizontalAlignment DynamicProperty

	public readonly static DynamicProperty HorizontalAlignmentProperty = DynamicProperty.Declare("HorizontalAlignment", FlowDynamicType, typeof(HorizontalAlignment));

	static public HorizontalAlignment GetHorizontalAlignment(
		IElement self)
	{
		return (HorizontalAlignment)ViewElement.GetDynamicProperty(self,
			HorizontalAlignmentProperty);
	}

	static public void SetHorizontalAlignment(
		IElement self, HorizontalAlignment value)
	{
		ViewElement.SetDynamicProperty(self, HorizontalAlignmentProperty, value);
	}

	#endregion

	#region VerticalAlignment DynamicProperty

	public readonly static DynamicProperty VerticalAlignmentProperty = DynamicProperty.Declare("VerticalAlignment", FlowDynamicType, typeof(VerticalAlignment));

	static public VerticalAlignment GetVerticalAlignment(
		IElement self)
	{
		return (VerticalAlignment)ViewElement.GetDynamicProperty(self,
			VerticalAlignmentProperty);
	}

	static public void SetVerticalAlignment(
		IElement self, VerticalAlignment value)
	{
		ViewElement.SetDynamicProperty(self, VerticalAlignmentProperty, value);
	}

	#endregion

	/// <summary>
	/// The strategy is rebuilt on every call, so property changes on the parent take effect on the
	/// next layout.
	/// </summary>
	override public void Layout(IElement self, Rectangle clientRectangle, ElementFilter filter)
	{
		// build element list.
		List<FlowElement> elements = new List<FlowElement>();
		LayoutChildElements(self, filter, delegate(IElement child, IArrangedElement content)
		{
			elements.Add(new FlowElement(child, content));
		});
		FlowStrategy stategy = FlowStrategy.CreateLayoutStrategy(self);
		stategy.Layout(clientRectangle, elements);
	}

	/// <summary>
	/// Runs the same wrapping rules but never calls Flush, so the children's bounds stay untouched.
	/// </summary>
	override public Size Measure(IElement self, Size proposedSize, ElementFilter filter)
	{
		List<FlowElement> elements = new List<FlowElement>();
		LayoutChildElements(self, filter, delegate(IElement child, IArrangedElement content)
		{
			elements.Add(new FlowElement(child, content));
		});
		FlowStrategy stategy = FlowStrategy.CreateLayoutStrategy(self);
		Size result = stategy.Measure(proposedSize, elements);

		return result;
	}

	/// <summary>
	/// Mutable working copy of one child's bounds, taken from its IArrangedElement at construction.
	/// Strategies adjust Left and Top, and nothing reaches the child until Flush.
	/// </summary>
	private sealed class FlowElement
	{
		IElement element;
		IArrangedElement layout;

		public FlowElement(IElement element, IArrangedElement layout)
		{
			this.element = element;
			this.layout = layout;

			Rectangle bounds = layout.Bounds;
			this.Left = bounds.Left;
			this.Top = bounds.Top;
			this.Width = bounds.Width;
			this.Height = bounds.Height;
		}

		public bool FlowBreak
		{
			get
			{
				return GetFlowBreak(element);
			}
		}

		public int Left;
		public int Top;
		public int Width;
		public int Height;

		public void Flush()
		{
			layout.Bounds = new Rectangle(Left, Top, Width, Height);
		}
	}

	/// <summary>
	/// Settings are copied once from the parent by CreateLayoutStrategy. Layout and Measure read
	/// only these fields and the element list.
	/// </summary>
	private abstract class FlowStrategy
	{
		public bool WrapContents;
		public HorizontalAlignment HorizontalAlignment;
		public VerticalAlignment VerticalAlignment;
		public int HorizontalSpace;
		public int VerticalSpace;
		public BaselineAlignment FlowBaseLine;

		// layout(place) the element in the ClientRectangle.
		abstract public void Layout(Rectangle ClientRectangle, IList<FlowElement> elementBounds);

		// measure the minimum size,which is cover all element.
		abstract public Size Measure(Size ProposedSize, IList<FlowElement> elementBounds);

		/// <summary>
		/// Starts from a forward row, so LeftToRight and any unlisted direction need no case. The
		/// other three directions replace or adjust it before the shared settings are copied in.
		/// </summary>
		static public FlowStrategy CreateLayoutStrategy(IElement self)
		{
			FlowDirection direction = GetFlowDirection(self);

			//允许往相反的方向（从尾到头）延伸
			FlowStrategy layoutStrategy = new RowFlowStrategy();
			switch (direction)
			{

				case FlowDirection.RightToLeft:
					{
						(layoutStrategy as RowFlowStrategy).Forwards = false;
						break;
					}
				case FlowDirection.TopDown:
					{
						layoutStrategy = new ColumnFlowStrategy();
						break;
					}
				case FlowDirection.BottomUp:
					{
						layoutStrategy = new ColumnFlowStrategy();
						(layoutStrategy as ColumnFlowStrategy).Forwards = false;
						break;
					}
			}

			layoutStrategy.WrapContents = GetWrapContents(self);
			layoutStrategy.HorizontalAlignment = GetHorizontalAlignment(self);
			layoutStrategy.VerticalAlignment = GetVerticalAlignment(self);
			layoutStrategy.HorizontalSpace = GetHorizontalSpace(self);
			layoutStrategy.VerticalSpace = GetVerticalSpace(self);
			layoutStrategy.FlowBaseLine = GetFlowBaseLine(self);

			return layoutStrategy;
		}
	}

	/// <summary>
	/// Layout Strategy:the element layout will grow in left and right,the
	/// container layout will grow up and down when container's ClientBounds
	/// can not cover all elements when WrapContents is Ture.
	/// </summary>
	private class RowFlowStrategy : FlowStrategy
	{
		/// <summary>
		/// False places each row from the right edge leftwards; CreateLayoutStrategy sets it for
		/// RightToLeft.
		/// </summary>
		public bool Forwards = true;

		/// <summary>
		/// Places items along a row while tracking the row's used width and tallest item. With
		/// wrapping on, a row closes when the next item plus its gap would pass the client width,
		/// or when the previous item asks for a break. Each closed row is aligned by AlignRow, then
		/// the whole block is shifted for VerticalAlignment and committed. Within a row the gap
		/// between items is VerticalSpace, and the gap between rows is HorizontalSpace.
		/// </summary>
		public override void Layout(Rectangle ClientRectangle, IList<FlowElement> elementBounds)
		{
			if (elementBounds.Count == 0)
				return;

			int curv = 0;				//when wrap contents grow to another line 
										//,the curv record the start position
										//in vertical.
			int curGroup = 0;			//record current group start index.
			int curGroupCount = 0;		//record current group item count
			// Width used so far in the current row, gaps included.
			int curvCharacter = 0;
			int maxVertSpace = 0;

			for (int i = 0; i < elementBounds.Count; i++)
			{
				FlowElement elementBound = elementBounds[i];

				// Wrap-Contents
				if (WrapContents && curGroupCount > 0)
				{
					// Example: client width 100, VerticalSpace 5, item widths 40, 40, 30. The
					// second item fits because 40 + 5 + 40 = 85 <= 100, but the third gives 85 + 5
					// + 30 = 120 > 100 and starts a new row. The first item of a row never wraps,
					// so an item wider than the client still gets a row to itself.
					if (curvCharacter + VerticalSpace + elementBound.Width > ClientRectangle.Width ||
						elementBounds[i - 1].FlowBreak)
					{
						AlignRow(ClientRectangle,
							elementBounds, curGroup, curGroupCount, curvCharacter, maxVertSpace);
						curGroup += curGroupCount;
						curGroupCount = 0;
						// The next row starts below the closed row's tallest item plus
						// HorizontalSpace.
						curv += maxVertSpace + HorizontalSpace;
						curvCharacter = 0;
						maxVertSpace = 0;
					}
				}

				if (curGroupCount != 0)
				{
					curvCharacter += VerticalSpace;
				}

				// A backward row measures the same running offset from the right edge, so its
				// first item sits rightmost.
				if (Forwards)
				{
					elementBound.Left = ClientRectangle.Left + curvCharacter;
				}
				else
				{
					elementBound.Left = ClientRectangle.Right - curvCharacter - elementBound.Width;
				}

				curvCharacter += elementBound.Width;

				if (maxVertSpace < elementBound.Height)
				{
					maxVertSpace = elementBound.Height;
				}

				elementBound.Top = ClientRectangle.Top + curv;
				curGroupCount++;
			}

			// Closes the last row, which the loop never closes itself.
			AlignRow(ClientRectangle, elementBounds, curGroup, curGroupCount, curvCharacter, maxVertSpace);

			// curv now holds the total height of all rows and their gaps.
			curv += maxVertSpace;

			int y = 0;
			switch (VerticalAlignment)
			{
				case VerticalAlignment.Middle:
					{
						// Uses integer halving. When the rows are taller than the client, y is
						// negative and the block moves up past the client's top edge.
						y = (ClientRectangle.Height - curv) / 2;
						break;
					}
				case VerticalAlignment.Bottom:
					{
						y = ClientRectangle.Height - curv;
						break;
					}
				default:
					{
						// VerticalAlignment.Top
						break;
					}
			}
			if (y != 0)
			{
				for (int i = 0; i < elementBounds.Count; i++)
				{
					elementBounds[i].Top += y;
				}
			}

			// Only this loop pushes the computed bounds to the children.
			for (int i = 0; i < elementBounds.Count; i++)
			{
				elementBounds[i].Flush();
			}
		}

		/// <summary>
		/// Shifts one row horizontally for HorizontalAlignment, and shifts each of its items
		/// vertically for FlowBaseLine. groupVerticalTotalSize is the row's used width including
		/// gaps, and groupHorizontalMaxSize is its tallest item's height.
		/// </summary>
		private void AlignRow(Rectangle clientRectangle,
			IList<FlowElement> elementBounds, int start, int count,
			int groupVerticalTotalSize, int groupHorizontalMaxSize)
		{
			int offh = 0;
			if (Forwards)
			{
				switch (HorizontalAlignment)
				{
					case HorizontalAlignment.Right:
						{
							offh = clientRectangle.Width - groupVerticalTotalSize;
							break;
						}
					case HorizontalAlignment.Center:
						{
							offh = (clientRectangle.Width - groupVerticalTotalSize) / 2;
							break;
						}
				}
			}
			else
			{
				// A backward row already hugs the right edge, so Right needs no shift, while Left
				// and Center move it left by the free space or half of it. Example: width 100 with
				// 85 used; Center gives -(15)/2 = -7.
				switch (HorizontalAlignment)
				{
					case HorizontalAlignment.Left:
						{
							offh = -(clientRectangle.Width - groupVerticalTotalSize);
							break;
						}
					case HorizontalAlignment.Center:
						{
							offh = -(clientRectangle.Width - groupVerticalTotalSize) / 2;
							break;
						}
				}
			}

			for (int i = start; i < start + count; i++)
			{
				elementBounds[i].Left += offh;

				// Example: row height 30 and item height 20. Middle adds 5 to Top, and Bottom adds
				// 10.
				switch (FlowBaseLine)
				{
					case BaselineAlignment.Middle:
						{
							elementBounds[i].Top += ((groupHorizontalMaxSize - elementBounds[i].Height) / 2);
							break;
						}
					case BaselineAlignment.Bottom:
						{
							elementBounds[i].Top += (groupHorizontalMaxSize - elementBounds[i].Height);
							break;
						}
				}
			}
		}

		/// <summary>
		/// Replays Layout's wrapping against ProposedSize.Width and returns the widest row by the
		/// summed heights of the rows and their gaps; direction and alignment play no part.
		/// Example: widths 40, 40, 30, heights 20, 30, 10, VerticalSpace 5, HorizontalSpace 4,
		/// width 100. The rows come out 85 by 30 and 30 by 10, giving a size of 85 by 30 + 4 + 10 =
		/// 44.
		/// </summary>
		public override Size Measure(Size ProposedSize, IList<FlowElement> elementBounds)
		{
			if (elementBounds.Count == 0)
				return Size.Empty;

			int width = 0;				//相反方向的计数，每满一排增加。
			int existSize = 0; //子对象占用的宽度
			int curGroup = 0;
			int curGroupCount = 0;		//当前行的个数
			int heightOffset = 0;
			int maxHorizonatlSpace = 0;

			for (int i = 0; i < elementBounds.Count; i++)
			{
				FlowElement elementBound = elementBounds[i];
				if (WrapContents && curGroupCount > 0)
				{
					if (heightOffset + VerticalSpace + elementBound.Width > ProposedSize.Width ||
						elementBounds[i - 1].FlowBreak)
					{
						curGroup += curGroupCount;
						curGroupCount = 0;

						//到新的一行
						width += maxHorizonatlSpace + HorizontalSpace;
						// Keeps the widest closed row; the row still open is checked after the
						// loop.
						if (existSize < heightOffset)
						{
							existSize = heightOffset;
						}
						heightOffset = 0;
						maxHorizonatlSpace = 0;
					}
				}
				if (curGroupCount != 0)
				{
					heightOffset += VerticalSpace;
				}

				heightOffset += elementBound.Width;
				if (maxHorizonatlSpace < elementBound.Height)
				{
					maxHorizonatlSpace = elementBound.Height;
				}

				curGroupCount++;
			}
			width += maxHorizonatlSpace;
			if (existSize < heightOffset)
			{
				existSize = heightOffset;
			}

			// Here width holds the height total and existSize the widest row, hence the order of
			// the arguments.
			return new Size(existSize, width);
		}
	}

	/// <summary>
	/// Layout Strategy:the element layout will grow up and down,the
	/// container layout will grow left and right when container's ClientBounds
	/// can not cover all elements when WrapContents is Ture.
	/// </summary>
	private class ColumnFlowStrategy : FlowStrategy
	{
		/// <summary>
		/// False fills each column from the bottom edge upwards; CreateLayoutStrategy sets it for
		/// BottomUp.
		/// </summary>
		public bool Forwards = true;

		/// <summary>
		/// Row layout with the axes swapped. Items stack vertically, and a column closes when the
		/// next item would pass the client height or the previous item asks for a break. Columns
		/// then advance rightwards. The gap between items and the gap between columns are both
		/// VerticalSpace; this strategy never reads HorizontalSpace.
		/// </summary>
		public override void Layout(Rectangle ClientRectangle, IList<FlowElement> elementBounds)
		{
			if (elementBounds.Count == 0)
				return;

			int curv = 0;				//when wrap contents grow to another line 
										//,the curv record the start position
										//in vertical.
			int curGroup = 0;			//record current group start index.
			int curGroupCount = 0;		//record current group item count
			int curvCharacter = 0;
			int maxVertSpace = 0;

			for (int i = 0; i < elementBounds.Count; i++)
			{
				FlowElement elementBound = elementBounds[i];

				// Wrap-Contents
				if (WrapContents && curGroupCount > 0)
				{
					if (curvCharacter + VerticalSpace + elementBound.Height > ClientRectangle.Height ||
						elementBounds[i - 1].FlowBreak)
					{
						AlignColumn(ClientRectangle,
							elementBounds, curGroup, curGroupCount, curvCharacter, maxVertSpace);
						curGroup += curGroupCount;
						curGroupCount = 0;
						curv += maxVertSpace + VerticalSpace;
						curvCharacter = 0;
						maxVertSpace = 0;
					}
				}

				if (curGroupCount != 0)
				{
					curvCharacter += VerticalSpace;
				}

				if (Forwards)
				{
					elementBound.Top = ClientRectangle.Top + curvCharacter;
				}
				else
				{
					// Measured from the bottom edge, so the first item ends up lowest.
					elementBound.Top = ClientRectangle.Bottom - curvCharacter - elementBound.Height;
				}

				curvCharacter += elementBound.Height;

				if (maxVertSpace < elementBound.Width)
				{
					maxVertSpace = elementBound.Width;
				}

				// Every item in a column shares its left edge until AlignColumn applies
				// FlowBaseLine.
				elementBound.Left = ClientRectangle.Left + curv;
				curGroupCount++;
			}

			AlignColumn(ClientRectangle, elementBounds, curGroup, curGroupCount, curvCharacter, maxVertSpace);

			curv += maxVertSpace;

			// curv is now the total width of all columns. Center and Right shift the block right,
			// and it can move left of the client when it is wider than the client.
			int x = 0;
			switch (HorizontalAlignment)
			{
				case HorizontalAlignment.Center:
					{
						x = (ClientRectangle.Width - curv) / 2;
						break;
					}
				case HorizontalAlignment.Right:
					{
						x = ClientRectangle.Width - curv;
						break;
					}
				default:
					{
						// HorizontalAlignment.Left
						break;
					}
			}
			if (x != 0)
			{
				for (int i = 0; i < elementBounds.Count; i++)
				{
					elementBounds[i].Left += x;
				}
			}

			for (int i = 0; i < elementBounds.Count; i++)
			{
				elementBounds[i].Flush();
			}
		}

		/// <summary>
		/// Shifts one column vertically for VerticalAlignment, using its used height, and shifts
		/// each item horizontally for FlowBaseLine against the column's widest item.
		/// </summary>
		private void AlignColumn(Rectangle clientRectangle,
			IList<FlowElement> elementBounds, int start, int count,
			int groupVerticalTotalSize, int groupHorizontalMaxSize)
		{
			int offv = 0;
			if (Forwards)
			{
				switch (VerticalAlignment)
				{
					case VerticalAlignment.Bottom:
						{
							offv = clientRectangle.Height - groupVerticalTotalSize;
							break;
						}
					case VerticalAlignment.Middle:
						{
							offv = (clientRectangle.Height - groupVerticalTotalSize) / 2;
							break;
						}
				}
			}
			else
			{
				// A backward column already sits on the bottom edge, so Top and Middle move it up
				// by the free height or half of it.
				switch (VerticalAlignment)
				{
					case VerticalAlignment.Top:
						{
							offv = -(clientRectangle.Height - groupVerticalTotalSize);
							break;
						}
					case VerticalAlignment.Middle:
						{
							offv = -(clientRectangle.Height - groupVerticalTotalSize) / 2;
							break;
						}
				}
			}

			for (int i = start; i < start + count; i++)
			{
				elementBounds[i].Top += offv;

				// Middle centres each item within the column's width, and Bottom lines its right
				// edge up with the widest item's.
				switch (FlowBaseLine)
				{
					case BaselineAlignment.Middle:
						{
							elementBounds[i].Left += ((groupHorizontalMaxSize - elementBounds[i].Width) / 2);
							break;
						}
					case BaselineAlignment.Bottom:
						{
							elementBounds[i].Left += (groupHorizontalMaxSize - elementBounds[i].Width);
							break;
						}
				}
			}
		}

		/// <summary>
		/// Returns the summed widths of the columns and their gaps, by the height of the tallest
		/// column.
		/// </summary>
		public override Size Measure(Size ProposedSize, IList<FlowElement> elementBounds)
		{
			if (elementBounds.Count == 0)
				return Size.Empty;

			int width = 0;				//相反方向的计数，每满一排增加。
			int existSize = 0; //子对象占用的宽度
			int curGroup = 0;
			int curGroupCount = 0;		//当前行的个数
			int heightOffset = 0;
			int maxHorizonatlSpace = 0;

			for (int i = 0; i < elementBounds.Count; i++)
			{
				FlowElement elementBound = elementBounds[i];
				if (WrapContents && curGroupCount > 0)
				{
					if (heightOffset + VerticalSpace + elementBound.Height > ProposedSize.Height ||
						elementBounds[i - 1].FlowBreak)
					{
						curGroup += curGroupCount;
						curGroupCount = 0;

						//到新的一行
						width += maxHorizonatlSpace + VerticalSpace;
						if (existSize < heightOffset)
						{
							existSize = heightOffset;
						}
						heightOffset = 0;
						maxHorizonatlSpace = 0;
					}
				}
				if (curGroupCount != 0)
				{
					heightOffset += VerticalSpace;
				}

				heightOffset += elementBound.Height;
				if (maxHorizonatlSpace < elementBound.Width)
				{
					maxHorizonatlSpace = elementBound.Width;
				}

				curGroupCount++;
			}
			width += maxHorizonatlSpace;
			if (existSize < heightOffset)
			{
				existSize = heightOffset;
			}

			return new Size(width, existSize);
		}
	}

}
