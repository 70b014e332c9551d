/*
 * Lays out children side by side in one row that fills the client height. Each child's width comes
 * from the ruler stored on it: a fixed width, a spring sharing the leftover width, or otherwise
 * the child's current width. Layout collects children through StripLayoutContext, divides the free
 * width among the springs, then places every child left to right with HorizontalSpace between
 * them. Measure sums the minimum widths through StripMeasureContext.
 */
using System;
using System.Collections.Generic;

using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Layout;
using DynamicProperty = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicProperty;
using DynamicTypeInfo = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicType;

internal class StripLayout : ElementLayout
{
	public static readonly DynamicTypeInfo StripDynamicType = DynamicTypeInfo.Declare(typeof(StripLayout));

	public override DynamicTypeInfo GetDynamicType()
	{
		return StripDynamicType;
	}

	#region StripRuler
	public readonly static DynamicProperty StripRulerProperty = DynamicProperty.Declare("StripRuler", StripDynamicType, typeof(StripRulerBase));

	static public StripRulerBase GetStripRuler(IElement self)
	{
		return ViewElement.GetDynamicProperty(self, StripRulerProperty) as StripRulerBase;
	}

	static public void SetStripRuler(IElement self, StripRulerBase value)
	{
		ViewElement.SetDynamicProperty(self, StripRulerProperty, value);
	}
	#endregion

	public override void Layout(IElement self, System.Drawing.Rectangle clientRectangle, ElementFilter filter)
	{
		StripLayoutContext handler = new StripLayoutContext();
		handler.layoutBounds = clientRectangle;
		handler.stripElements = new List<StripElement>();
		handler.springStripElements = new List<StripElement>();
		handler.horizontalSpace = GetHorizontalSpace(self);
		handler.currentLocation = handler.layoutBounds.Location;

		LayoutChildElements(self, filter, handler.CollectStripElement);

		bool springExist = handler.springStripElements.Count > 0;
		if (springExist)
		{
			// Springs were collected at width zero, so currentLocation.X lies past every other
			// item plus one gap too many; adding that gap back gives the free width. Example: left
			// 0, width 200, gap 5, items fixed 50, spring, fixed 30. X ends at 95, leaving 200 -
			// 95 + 5 = 110.
			int widthForSpringStrip = handler.layoutBounds.Right - handler.currentLocation.X + handler.horizontalSpace;
			while (springExist)
			{
				springExist = false;
				// Each pass splits the pool evenly. A spring whose MinWidth exceeds the share
				// takes its minimum, leaves the pool, and forces another pass. Example: a pool of
				// 110 and springs with minimums 80 and 10. The share of 55 is too small for the
				// first spring, which takes 80, so the next pass gives the other spring 30.
				int averageWidth = widthForSpringStrip/handler.springStripElements.Count;
				int remainder = widthForSpringStrip % handler.springStripElements.Count;

				for (int i = handler.springStripElements.Count - 1; i >= 0; i--)
				{
					//获得元素
					StripElement e = handler.springStripElements[i];
					SpringStripRuler spring = e.StripRuler as SpringStripRuler;
					//分配宽度
					if (averageWidth < spring.MinWidth)
					{
						e.Size = new System.Drawing.Size(spring.MinWidth, e.Size.Height);
						widthForSpringStrip -= spring.MinWidth;

						handler.springStripElements.RemoveAt(i);
						springExist = handler.springStripElements.Count > 0;
					}
					else
					{
						// Pixels left over from integer division go one each to the springs
						// visited first, which are the last in the list because the loop runs
						// backwards.
						if (remainder > 0)
						{
							e.Size = new System.Drawing.Size(averageWidth + 1, e.Size.Height);
							remainder--;
						}
						else
						{
							e.Size = new System.Drawing.Size(averageWidth, e.Size.Height);
						}
					}
				}
			}
		}

		// 确定弹簧恒定尺寸的带状元素后确定最终位置
		handler.currentLocation = handler.layoutBounds.Location;
		// Locations set while collecting are replaced here, since the spring widths have changed.
		foreach (StripElement e in handler.stripElements)
		{
			e.Location = handler.currentLocation;
			handler.currentLocation.X += e.Size.Width + handler.horizontalSpace;
			e.Flush();
		}
	}

	public override System.Drawing.Size Measure(IElement self, System.Drawing.Size proposedSize, ElementFilter filter)
	{
		StripMeasureContext handler = new StripMeasureContext();
		handler.minWidth = 0;
		handler.existSpringStripElement = false;
		handler.horizontalSpace = GetHorizontalSpace(self);

		LayoutChildElements(self, filter, handler.MeasureStripElement);

		// Drops the gap counted after the last child and never goes below zero, which also covers
		// having no children.
		handler.minWidth = Math.Max(0, handler.minWidth - handler.horizontalSpace);

		// With a spring present, any larger proposed width can be filled, so it is returned as is.
		// Otherwise the width is the minimum, which may exceed the proposal. Example: fixed 50,
		// spring minimum 10, fixed 30, gap 5 give a minimum of 100.
		if (handler.minWidth < proposedSize.Width
			& handler.existSpringStripElement)
		{
			return proposedSize;
		}
		else
		{
			return new System.Drawing.Size(handler.minWidth, proposedSize.Height);
		}
	}

	private sealed class StripElement
	{
		IElement element;
		IArrangedElement layout;
		private System.Drawing.Size size;
		private System.Drawing.Point location;

		public StripElement(IElement element, IArrangedElement layout)
		{
			this.element = element;
			this.layout = layout;
		}

		public System.Drawing.Size Size
		{
			get
			{
				return this.size;
			}
			set
			{
				if (this.size != value)
				{
					this.size = value;
				}
			}
		}

		public System.Drawing.Point Location
		{
			get
			{
				return location;
			}
			set
			{
				if (location != value)
				{
					location = value;
				}
			}
		}

		public StripRulerBase StripRuler
		{
			get
			{
				return StripLayout.GetStripRuler(element);
			}
		}

		public void Flush()
		{
			layout.Bounds = new System.Drawing.Rectangle(this.Location, this.Size);
		}
	}

	// this class is for handle lines layout.
	private sealed class StripLayoutContext
	{
		public System.Drawing.Rectangle layoutBounds;
		public List<StripElement> springStripElements;
		public System.Drawing.Point currentLocation;
		public int horizontalSpace;
		public List<StripElement> stripElements;

		/// <summary>
		/// Gives every item the layout height and a tentative width. Springs start at zero and are
		/// queued for distribution. A ruler that is neither spring nor fixed, including none, keeps
		/// the child's current width.
		/// </summary>
		internal void CollectStripElement(IElement element, IArrangedElement layout)
		{
			StripElement staElement = new StripElement(element, layout);

			StripRulerBase ruler = staElement.StripRuler;
			if (ruler is SpringStripRuler)
			{
				//弹簧元素的尺寸确定为：center方向上的尺寸和位置，
				//中心方向上的尺寸按sprint规则后确定
				staElement.Size = new System.Drawing.Size(0, layoutBounds.Height);
				springStripElements.Add(staElement);
			}
			else if (ruler is FixedStripRuler)
			{
				staElement.Size = new System.Drawing.Size((ruler as FixedStripRuler).Width, layoutBounds.Height);
			}
			else
			{
				staElement.Size = new System.Drawing.Size(layout.Bounds.Width, layoutBounds.Height);
			}
			staElement.Location = currentLocation;
			currentLocation.X += staElement.Size.Width + horizontalSpace;
			stripElements.Add(staElement);
		}
	}

	// this class is for handle lines measure.
	private sealed class StripMeasureContext
	{
		public int minWidth;
		public bool existSpringStripElement;
		public int horizontalSpace;

		internal void MeasureStripElement(IElement element, IArrangedElement layout)
		{
			StripElement staElement = new StripElement(element, layout);

			StripRulerBase ruler = staElement.StripRuler;
			if (ruler is SpringStripRuler)
			{
				//弹簧元素计算出的宽度为单元素的最小宽度之和
				//弹簧元素按minWidth尺寸占位，最后确定大小。
				minWidth += (ruler as SpringStripRuler).MinWidth;
				existSpringStripElement = true;
			}
			else if (ruler is FixedStripRuler)
			{
				//固定尺寸元素
				minWidth += (ruler as FixedStripRuler).Width;
			}
			else
			{
				//默认采用当前尺寸
				minWidth += layout.Bounds.Width;
			}

			minWidth += horizontalSpace;
		}
	}
}
