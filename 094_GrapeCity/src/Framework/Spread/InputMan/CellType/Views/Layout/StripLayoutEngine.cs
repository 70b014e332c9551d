/*
 * Lays children out left to right in one strip that fills the layout height. Each child's width
 * comes from its StripRuler: a fixed width for AbsoluteStripRuler, the current width for any other
 * ruler or none, and for SpringStripRuler a share of the width the others leave. Layout first
 * places everything with springs at zero width, then splits the leftover among the springs, then
 * repositions every child and writes its bounds. Measure sums the same widths to report the least
 * width the strip needs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Dynamic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
	internal class StripLayoutEngine : LayoutEngine
	{
		public override DynamicType GetDynamicType()
		{
			return StripLayoutEngine.DynamicType;
		}

		public static StripRuler GetStripRuler(IElement element)
		{
			return Element.GetDynamicProperty(element, StripLayoutEngine.StripRulerProperty) as StripRuler;
		}

		public static void SetStripRuler(IElement element, StripRuler value)
		{
			Element.SetDynamicProperty(element, StripLayoutEngine.StripRulerProperty, value);
		}

		public override void Layout(IElement parent, Rectangle layoutBounds, IElementFilter childFilter)
		{
			List<StripLayoutEngine.StripElement> stripElements = new List<StripLayoutEngine.StripElement>();
			List<StripLayoutEngine.StripElement> springStripElements = new List<StripLayoutEngine.StripElement>();
			int horizontalSpace = LayoutEngine.GetHorizontalSpace(parent);
			Point currentLocation = layoutBounds.Location;
			LayoutEngine.LayoutChildElements(parent, childFilter, delegate(IElement element, IArrangedElement arrangedElement)
			{
				StripLayoutEngine.StripElement stripElement = new StripLayoutEngine.StripElement(element, arrangedElement);
				StripRuler stripRuler = stripElement.StripRuler;
				SpringStripRuler springStripRuler = stripRuler as SpringStripRuler;
				if (springStripRuler != null)
				{
					// Springs start at zero width, so the first pass counts only the space the
					// other children use.
					stripElement.Size = new Size(0, layoutBounds.Height);
					springStripElements.Add(stripElement);
				}
				else
				{
					AbsoluteStripRuler absoluteStripRuler = stripRuler as AbsoluteStripRuler;
					if (absoluteStripRuler != null)
					{
						stripElement.Size = new Size(absoluteStripRuler.Width, layoutBounds.Height);
					}
					else
					{
						stripElement.Size = new Size(arrangedElement.Bounds.Width, layoutBounds.Height);
					}
				}
				stripElement.Location = currentLocation;
				currentLocation.X += stripElement.Size.Width + horizontalSpace;
				stripElements.Add(stripElement);
			});
			bool distribute = springStripElements.Count > 0;
			if (distribute)
			{
				// currentLocation.X is past the last child plus one trailing gap, so adding
				// horizontalSpace back gives the free width. Example: bounds from 0 to 100, gap 2,
				// and widths 30, spring, 20. X ends at 56, so the spring gets 100 - 56 + 2 = 46,
				// and 30+2+46+2+20 = 100.
				int remainingWidth = layoutBounds.Right - currentLocation.X + horizontalSpace;
				while (distribute)
				{
					distribute = false;
					// Splits the width evenly, and the remainder gives one extra pixel each to the
					// last springs in the list, since the loop runs backwards. A spring whose
					// share is below its MinWidth is fixed at MinWidth, dropped from the list and
					// its width taken from the pool, and then the split repeats for the rest.
					// Example: 10 free and springs with MinWidth 0 and 8. The share is 5, so the
					// second gets 8 and is dropped, leaving 2 for the first on the next pass. No
					// spring gets less than its MinWidth, even if the strip then runs past the
					// bounds.
					int springWidth = remainingWidth / springStripElements.Count;
					int remainder = remainingWidth % springStripElements.Count;
					for (int i = springStripElements.Count - 1; i >= 0; i--)
					{
						StripLayoutEngine.StripElement springElement = springStripElements[i];
						SpringStripRuler springRuler = springElement.StripRuler as SpringStripRuler;
						if (springWidth < springRuler.MinWidth)
						{
							springElement.Size = new Size(springRuler.MinWidth, springElement.Size.Height);
							remainingWidth -= springRuler.MinWidth;
							springStripElements.RemoveAt(i);
							distribute = (springStripElements.Count > 0);
						}
						else if (remainder > 0)
						{
							springElement.Size = new Size(springWidth + 1, springElement.Size.Height);
							remainder--;
						}
						else
						{
							springElement.Size = new Size(springWidth, springElement.Size.Height);
						}
					}
				}
			}
			// Spring widths changed after the first placement, so every child is placed again from
			// the left edge before its bounds are written.
			currentLocation = layoutBounds.Location;
			foreach (StripLayoutEngine.StripElement item in stripElements)
			{
				item.Location = currentLocation;
				currentLocation.X += item.Size.Width + horizontalSpace;
				item.Flush();
			}
		}

		public override Size Measure(IElement parent, Size layoutSize, IElementFilter childFilter)
		{
			int minWidth = 0;
			bool existSpringStripElement = false;
			int horizontalSpace = LayoutEngine.GetHorizontalSpace(parent);
			LayoutEngine.LayoutChildElements(parent, childFilter, delegate(IElement element, IArrangedElement arrangedElement)
			{
				StripLayoutEngine.StripElement stripElement = new StripLayoutEngine.StripElement(element, arrangedElement);
				StripRuler stripRuler = stripElement.StripRuler;
				SpringStripRuler springStripRuler = stripRuler as SpringStripRuler;
				if (springStripRuler != null)
				{
					minWidth += springStripRuler.MinWidth;
					existSpringStripElement = true;
				}
				else
				{
					AbsoluteStripRuler absoluteStripRuler = stripRuler as AbsoluteStripRuler;
					if (absoluteStripRuler != null)
					{
						minWidth += absoluteStripRuler.Width;
					}
					else
					{
						minWidth += arrangedElement.Bounds.Width;
					}
				}
				minWidth += horizontalSpace;
			});
			// Every child added one trailing gap, so one gap is taken off; with no children that
			// would go negative, hence the clamp at zero. Example: a width of 30 and a spring with
			// MinWidth 5, gap 2, give 30+2+5+2-2 = 37.
			minWidth = Math.Max(0, minWidth - horizontalSpace);
			// With a spring present and room to spare, the springs can stretch to fill the given
			// size, so that size is returned whole. Otherwise the summed width is reported with
			// the given height.
			if (minWidth < layoutSize.Width & existSpringStripElement)
			{
				return layoutSize;
			}
			return new Size(minWidth, layoutSize.Height);
		}

		public static readonly DynamicType DynamicType = DynamicType.Declare(typeof(StripLayoutEngine), new DynamicType[0]);

		public static readonly DynamicProperty StripRulerProperty = DynamicProperty.Declare("StripRuler", StripLayoutEngine.DynamicType, typeof(StripRuler));

		/// <summary>
		/// Holds a child's computed location and size until Flush writes them to its arranged
		/// element.
		/// </summary>
		private sealed class StripElement
		{
			public StripElement(IElement element, IArrangedElement arrangedElement)
			{
				this._element = element;
				this._arrangedElement = arrangedElement;
			}

			public Size Size
			{
				get
				{
					return this._size;
				}
				set
				{
					if (this._size != value)
					{
						this._size = value;
					}
				}
			}

			public Point Location
			{
				get
				{
					return this._location;
				}
				set
				{
					if (this._location != value)
					{
						this._location = value;
					}
				}
			}

			public StripRuler StripRuler
			{
				get
				{
					return StripLayoutEngine.GetStripRuler(this._element);
				}
			}

			public void Flush()
			{
				this._arrangedElement.Bounds = new Rectangle(this.Location, this.Size);
			}

			private IElement _element;

			private IArrangedElement _arrangedElement;

			private Size _size;

			private Point _location;
		}
	}
}
