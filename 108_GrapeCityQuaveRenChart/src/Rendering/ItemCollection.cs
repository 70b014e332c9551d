/*
 * Lays out a list of chart elements inside a rectangle, either stacked along one orientation or
 * pinned absolutely. Each element is stored in a BorderList, with its CoordLayout kept in a
 * Hashtable under the element's list index. Measure must run first: it prepares each visible
 * element and records the stacked size and the overall size. Arrange then uses these to scale the
 * stacked elements, share leftover length by their offsets, and give each element its rectangle
 * through Layout. Legend nests these collections to build its columns.
 */
#region Using Directives

using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

#endregion

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class ItemCollection : IMeasurable
	{
		// Constructors

		public ItemCollection(Orientation orientation)
		{
			this.items = new BorderList();
			this.orientation = orientation;
			this.layouts = new Hashtable();
		}
		~ItemCollection()
		{
			this.items.Clear();
			this.layouts.Clear();
		}

		// Properties

		public BorderList Items
		{
			get
			{
				return this.items;
			}
		}

		// Methods

		public void Add(ChartElement2 element, CoordLayout layout)
		{
			// Adding an element that is already present only replaces its layout, so the list
			// holds no duplicates and each index has exactly one layout.
			int index = this.items.IndexOf(element);
			if (index < 0)
			{
				index = this.items.Add(element);
			}
			// Arrange, Measure and IsAbsolute unbox the entry stored at an item's index, so every
			// item needs a layout here. An item added straight to Items without one makes that
			// unboxing throw.
			this.layouts[index] = layout;
		}
		public void Add(ChartElement2 element, Alignment alignment)
		{
			Add(element, new CoordLayout(alignment));
		}

		public void Arrange(ChartRendererBase renderer, System.Drawing.RectangleF bounds)
		{
			// Relies on Measure having run, since stackSize starts out empty.
			System.Drawing.SizeF sizef = this.StackSize;
            if (float.IsNaN(sizef.Width) || float.IsNaN(sizef.Height))
				throw new ChartException(
					ResourceStrings.dwz(17944));
			float scaleX = 1f;
			float scaleY = 1f;
			float weight;
			float space;
			// Scaling applies only when the stack overflows by more than 3 units. A stack width of
			// 250 in a bounds width of 200 gives scaleX = 200 / 251 ≈ 0.797.
			if (sizef.Width > bounds.Width + 3f)
			{
				scaleX = bounds.Width / (sizef.Width + 1f);
			}
			if (sizef.Height > bounds.Height + 3f)
			{
				scaleY = bounds.Height / (sizef.Height + 1f);
			}
			// space is the length the scaled stack leaves free along the stacking direction, and
			// weight, taken from TotalWidth or TotalHeight, is the divisor used to share it.
			if (this.orientation == Orientation.Vertical)
			{
				weight = this.TotalWidth;
				space = bounds.Height - sizef.Height * scaleY;
			}
			else
			{
				weight = this.TotalHeight;
				space = bounds.Width - sizef.Width * scaleX;
			}
			// rectf is a cursor that starts at the top-left of bounds and moves past each stacked
			// element in turn.
			System.Drawing.RectangleF rectf = new System.Drawing.RectangleF(
				bounds.Location, System.Drawing.SizeF.Empty);
			foreach (IAxis current in this.items)
			{
				if (current.Visible)
				{
					ChartElement2 element = (current as ChartElement2);
					CoordLayout layout = (CoordLayout)this.layouts[this.items.IndexOf(current)];
					if (layout.Absolute)
					{
						// An absolute element keeps its content size unless content plus margin
						// exceeds bounds by more than 3; in that case it gets bounds minus margin.
						// Either way the size is floored and at least 2. Width 190 with MarginX 20
						// in bounds 200 gives 210 > 203, so the width becomes 180.
						System.Drawing.SizeF sizef2 = System.Drawing.SizeF.Empty;
						sizef2.Width = System.Math.Max(
							(float)System.Math.Floor(
							(double)((element.ContentSize.Width + (float)layout.MarginX) > (bounds.Width + 3f) ? (bounds.Width - (float)layout.MarginX) : element.ContentSize.Width)), 
							2f);
						sizef2.Height = System.Math.Max(
							(float)System.Math.Floor(
							(double)((element.ContentSize.Height + (float)layout.MarginY) > (bounds.Height + 3f) ? (bounds.Height - (float)layout.MarginY) : element.ContentSize.Height)), 
							2f);
						System.Drawing.RectangleF rect = new System.Drawing.RectangleF(bounds.Location, sizef2);
						// Horizontal placement: the enum's zero value and the left variants sit
						// MarginX from the left, and the right variants sit MarginX from the
						// right. Top, Bottom and Center are centred by a later step.
						if (layout.AbsoluteAlignment == 0 || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Left || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomLeft || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopLeft)
						{
							rect.Offset((float)layout.MarginX, 0f);
						}
						else if (layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Right || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomRight || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopRight)
						{
							rect.Offset(bounds.Width - rect.Width - (float)layout.MarginX, 0f);
						}
						// Vertical placement follows the same rule with MarginY; Left, Right and
						// Center are centred below.
						if (layout.AbsoluteAlignment == 0 || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Top || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopLeft || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopRight)
						{
							rect.Offset(0f, (float)layout.MarginY);
						}
						else if (layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Bottom || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomRight || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomLeft)
						{
							rect.Offset(0f, bounds.Height - rect.Height - (float)layout.MarginY);
						}
						if (layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Left || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Right || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Center)
						{
							rect.Offset(0f, (bounds.Height - rect.Height) / 2f);
						}
						if (layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Top || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Bottom || layout.AbsoluteAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Center)
						{
							rect.Offset((bounds.Width - rect.Width) / 2f, 0f);
						}
						// The position is floored and the size rounded up so the element covers
						// whole pixels. Absolute elements never move the stacking cursor.
						rect.Location = new System.Drawing.PointF(
							(float)System.Math.Floor((double)rect.Left),
							(float)System.Math.Floor((double)rect.Top));
						rect.Width = (float)System.Math.Ceiling(
							(double)rect.Width);
						rect.Height = (float)System.Math.Ceiling(
							(double)rect.Height);
						element.Layout(renderer, rect);
					}
					else
					{
						// The stacked size is the content size, scaled and then floored.
						System.Drawing.SizeF sizef3 = new System.Drawing.SizeF(
							(float)System.Math.Floor((double)(element.ContentSize.Width * scaleX)), 
							(float)System.Math.Floor((double)(element.ContentSize.Height * scaleY)));
						Alignment alignment = layout.StackAlignment;
						if (this.orientation == Orientation.Vertical)
						{
							rectf.Height = sizef3.Height;
							rectf.X = bounds.X;
							// Leftover height goes to elements with a positive OffsetX, in
							// proportion to OffsetX over the remaining weight. With space 90 and
							// weight 3, an element with OffsetX 1 gets floor(90 / 3) = 30, leaving
							// space 60 and weight 2 for the next one.
							if (weight > 0f && element.OffsetX > 0f)
							{
								float extra = (float)System.Math.Floor((double)((space * element.OffsetX) / weight));
								rectf.Height += extra;
								space -= extra;
								weight -= element.OffsetX;
							}
							// A positive OffsetY stretches the element across the full width.
							// Otherwise it keeps its own width and StackAlignment places it, with
							// Center truncating the offset to an integer.
							if (element.OffsetY > 0f)
							{
								rectf.Width = bounds.Width;
							}
							else
							{
								rectf.Width = sizef3.Width;
								switch (alignment)
								{
									case Alignment.Center:
										rectf.X += (int)((bounds.Width - sizef3.Width) / 2);
										break;
									case Alignment.Far:
										rectf.X += (int)(bounds.Width - sizef3.Width);
										break;
								}
							}
						}
						else
						{
							rectf.Width = sizef3.Width;
							rectf.Y = bounds.Y;
							// The same sharing applies along the width, driven by OffsetY.
							if (weight > 0f && element.OffsetY > 0f)
							{
								float extra = (float)System.Math.Floor((double)((space * element.OffsetY) / weight));
								rectf.Width += extra;
								space -= extra;
								weight -= element.OffsetY;
							}
							// A positive OffsetX stretches the element to the full height;
							// otherwise StackAlignment places it vertically.
							if (element.OffsetX > 0f)
							{
								rectf.Height = bounds.Height;
							}
							else
							{
								rectf.Height = sizef3.Height;
								switch (alignment)
								{
									case Alignment.Center:
										rectf.Y += (bounds.Height - sizef3.Height) / 2f;
										break;
									case Alignment.Far:
										rectf.Y += bounds.Height - sizef3.Height;
										break;
								}
							}
						}
                        // Every stacked element gets at least 2 by 2 units.
                        rectf.Width = System.Math.Max(rectf.Width, 2.0f);
                        rectf.Height = System.Math.Max(rectf.Height, 2.0f);
						element.Layout(renderer, rectf);
						// Moves the cursor to the end of this element and resets its length for
						// the next one.
						if (this.orientation == Orientation.Vertical)
						{
							rectf.Y += rectf.Height;
							rectf.Height = 0f;
						}
						else
						{
							rectf.X += rectf.Width;
							rectf.Width = 0f;
						}
					}
				}
			}
		}
		/// <summary>
		/// Prepares each visible element, sums stacked sizes along the orientation and takes the
		/// maximum across it. Absolute elements count with both margins added and only affect
		/// TotalSize. For example, horizontal stacked sizes 40x10 and 60x20 plus an absolute 30x30
		/// with margins 5 give a StackSize of 100x20 and a TotalSize of 100x40.
		/// </summary>
		public void Measure(ChartRendererBase renderer)
		{
			float val = 0f;
			float val2 = 0f;
			float val3 = 0f;
			float val4 = 0f;
			foreach (IAxis cur in this.items)
			{
				if (cur.Visible)
				{
					((cur) as ChartElement2).PrepareRender(renderer);
					System.Drawing.SizeF sizef = ((cur) as ChartElement2).ContentSize;
                    CoordLayout layout = (CoordLayout)this.layouts[this.items.IndexOf(cur)];
                    if (layout.Absolute)
					{
						val3 = System.Math.Max(val3, sizef.Width + (float)(2 * layout.MarginX));
						val4 = System.Math.Max(val4, sizef.Height + (float)(2 * layout.MarginY));
					}
                    else if (this.orientation == Orientation.Horizontal)
					{
						val += sizef.Width;
						val2 = System.Math.Max(val2, sizef.Height);
					}
					else
					{
						val = System.Math.Max(val, sizef.Width);
						val2 += sizef.Height;
					}
				}
			}
            this.stackSize = new System.Drawing.SizeF(val, val2);
            this.totalSize = new System.Drawing.SizeF(System.Math.Max(val, val3), System.Math.Max(val2, val4));
		}

		// Properties

		public System.Drawing.SizeF TotalSize
		{
			get
			{
				return this.totalSize;
			}
		}

		public System.Drawing.SizeF StackSize
		{
			get
			{
				return this.stackSize;
			}
		}

        /// <summary>
        /// Returns false for an item that is not in this collection.
        /// </summary>
        internal bool IsAbsolute(IAxis item)
        {
            int index = this.items.IndexOf(item);
            if (index < 0)
                return false;
            return ((CoordLayout)this.layouts[index]).Absolute;
        }

		/// <summary>
		/// Along a vertical stack this is the sum of the visible stacked widths. Across a
		/// horizontal one it is the smallest such width, or 100000 when there is none. TotalHeight
		/// works the same way with the axes swapped.
		/// </summary>
		public float TotalWidth
		{
			get
			{
				float result = 0f;
				if (this.orientation == Orientation.Vertical)
				{
					foreach (IAxis current in this.items)
					{
						if (current.Visible && !IsAbsolute(current))
						{
							IMeasurable coordBorder = (current as IMeasurable);
							result += coordBorder.Width;
						}
					}
				}
				else
				{
					result = 100000f;
					foreach (IAxis current2 in this.items)
					{
						if (current2.Visible && !IsAbsolute(current2))
						{
							IMeasurable coordBorder2 = (current2 as IMeasurable);
							result = System.Math.Min(result, coordBorder2.Width);
						}
					}
				}
				return result;
			}
		}

		public float TotalHeight
		{
			get
			{
				float result = 0f;
				if (this.orientation == Orientation.Horizontal)
				{
					foreach (IAxis current in this.items)
					{
						if (current.Visible && !IsAbsolute(current))
						{
							IMeasurable coordBorder = (current as IMeasurable);
							result += coordBorder.Height;
						}
					}
				}
				else
				{
					result = 100000f;
					foreach (IAxis current2 in this.items)
					{
						if (current2.Visible && !IsAbsolute(current2))
						{
							IMeasurable coordBorder2 = (current2 as IMeasurable);
							result = System.Math.Min(result, coordBorder2.Height);
						}
					}
				}
				return result;
			}
		}
		// Fields

		private System.Drawing.SizeF totalSize;
		private BorderList items;
		private Orientation orientation;
		private System.Collections.Hashtable layouts;
        private System.Drawing.SizeF stackSize = System.Drawing.Size.Empty;

		// Enums

		internal enum Alignment : int
		{
			Near,
			Center,
			Far
		}

		internal enum Orientation : int
		{
			Vertical,
			Horizontal
		}
	}
}
