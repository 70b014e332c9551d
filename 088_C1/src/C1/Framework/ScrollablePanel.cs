/*
 * Shows one content element (child 0) shifted by a scroll offset inside the panel's content area.
 * ScrollPosition is a non-positive offset clamped between _maxScrollPos, which Layout computes
 * from how far the children overflow, and zero. Each change raises ScrollPositionChanged and marks
 * the panel dirty, so the next Layout repositions the content. When the content reports a scroll
 * origin, Render draws four clipped regions so the part above and left of that origin stays fixed
 * while the rest scrolls. The mouse wheel and ScrollIntoView both move the view through the same
 * clamped setter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	internal class ScrollablePanel : BasePanel
	{
		/// <summary>
		/// _maxScrollPos is the most negative offset allowed; e.g. content 500 tall in a 200 area
		/// gives Y -300.
		/// </summary>
		private Point _scrollPos, _maxScrollPos;
		/// <summary>
		/// Guards the single recursive re-layout in Layout.
		/// </summary>
		private bool _adjusting;

		public ScrollablePanel(Style s)
			: base(s)
		{
		}
		public ScrollablePanel()
			: this(null)
		{
		}
		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				LayoutChildren(g);
				if (AutoSize && ContentElement != null)
				{
					this.SizeToContent(g, true, ContentElement.Size);
				}

				// position child elements
				var maxScrollPos = Point.Empty;
				bool rtl = RightToLeft;
				var cr = ContentBounds;
				var p = cr.Location;
				// In right-to-left mode children are anchored at the right edge and each is placed
				// to the left of p.
				p.X += rtl ? cr.Width - ScrollPosition.X : ScrollPosition.X;
				p.Y += ScrollPosition.Y;
				foreach (Element e in Children)
				{
					e.Location = rtl ? new Point(p.X - e.Width, p.Y) : p;
					// Overflow is kept at or below zero; content that fits gives 0, so no
					// scrolling is allowed.
					maxScrollPos.X = System.Math.Min(maxScrollPos.X, (cr.Width - e.Width));
					maxScrollPos.Y = System.Math.Min(maxScrollPos.Y, (cr.Height - e.Height));
				}
				_maxScrollPos = maxScrollPos;

				// it sometimes happens that the clipped area disappears after we position the element
				var oldPos = ScrollPosition;
				// Reassigning re-clamps against the new maximum; if that moves the position,
				// children were placed with a stale offset, so layout runs once more.
				ScrollPosition = oldPos;
				if (!_adjusting && ScrollPosition != oldPos)
				{
					// oops! recalculate
					_adjusting = true;
					Layout(g);
					_adjusting = false;
				}
				else
				{
					SetDirty(false);
				}
			}
		}
		public override bool OnMouseWheel(MouseEventArgs e)
		{
			// calc delta
			int delta = e.Delta / SystemInformation.MouseWheelScrollDelta;
			delta *= SystemInformation.MouseWheelScrollLines;
			if ((Control.ModifierKeys & Keys.Shift) != 0)
			{
				delta *= 10;
			}

			// do it
			Point p = ScrollPosition;
			// Holding Control scrolls horizontally instead of vertically.
			if ((Control.ModifierKeys & Keys.Control) != 0)
			{
				p.X += delta * 10;
			}
			else
			{
				p.Y += delta * 10;
			}

			// apply change
			if (p != ScrollPosition)
			{
				// Returns true only if the setter kept the full requested position; when clamped
				// at an edge it returns false.
				ScrollPosition = p;
				if (p == ScrollPosition)
				{
					return true;
				}
			}

			// done with the wheel
			return false;
		}
		public override void Render(Graphics g, Rectangle rect)
		{
			if (ContentElement != null && ScrollPosition != Point.Empty)
			{
				var os = ContentElement.GetScrollOrigin();
				if (os != Point.Empty)
				{
					Point p = ScrollPosition;
					if (RightToLeft)
					{
						// In right-to-left mode the X offset is mirrored against the maximum.
						p.X = _maxScrollPos.X - ScrollPosition.X;
					}
					var cr = ContentElement.Bounds;
					cr.Location = rect.Location;
					var oldClip = g.Clip;
					Rectangle pr, pl;
					Point osl = new Point();
					osl.Offset(os);
					osl.Offset(rect.Location);
					// Right-to-left content narrower than the view is shifted to align with the
					// right edge.
					if (RightToLeft && cr.Width < rect.Width)
					{
						p.X += rect.Width - cr.Width;
						osl.X += p.X;
					}
					// Top-left region before the origin is drawn unshifted, so it never scrolls.
					if (os.X > 0 && os.Y > 0)
					{
						// draw top/left
						pr = cr;
						pl = cr;
						pr.Size = new Size(osl.X, osl.Y);
						g.IntersectClip(pr);
						ContentElement.Render(g, pl);
						g.Clip = oldClip;
					}
					// Top strip right of the origin moves only horizontally.
					if (os.Y > 0)
					{
						// draw top/right
						pr = cr;
						pl = cr;
						{
							pr.X = osl.X;
							pr.Height = osl.Y;
							g.IntersectClip(pr);
							pl.Offset(p.X, 0);
							ContentElement.Render(g, pl);
							g.Clip = oldClip;
						}
					}
					// Left strip below the origin moves only vertically.
					if (os.X > 0)
					{
						// draw botton/left
						pr = cr;
						pl = cr;
						pr.Y = osl.Y;
						pr.Width = osl.X;
						g.IntersectClip(pr);
						pl.Offset(0, p.Y);
						ContentElement.Render(g, pl);
						g.Clip = oldClip;
					}

					// draw bottom/right
					pl = cr;
					// The remaining area moves both ways; the clip is restored after each region
					// so every IntersectClip starts from the original clip.
					pr = new Rectangle(osl.X, osl.Y, rect.Width - os.X, rect.Height - os.Y);
					g.IntersectClip(pr);
					pl.Offset(p);
					ContentElement.Render(g, pl);
					g.Clip = oldClip;

					return;

				}
			}
			base.Render(g, rect);
		}

		#region Scroll Properties

		public Point ScrollPosition
		{
			get { return _scrollPos; }
			set
			{
				// Clamped into [max, 0]; e.g. with max Y -300, setting -400 stores -300 and
				// setting 20 stores 0.
				value.X = System.Math.Min(0, System.Math.Max(value.X, _maxScrollPos.X));
				value.Y = System.Math.Min(0, System.Math.Max(value.Y, _maxScrollPos.Y));

				if (value != _scrollPos)
				{
					_scrollPos = value;
					OnScrollPositionChanged(EventArgs.Empty);
					SetDirty(true, true);
				}
			}
		}
		public Element ContentElement
		{
			// The content is the first child; the setter replaces all children with the new
			// element, or leaves none for null.
			get { return Children.Count > 0 ? Children[0] : null; }
			set
			{
				Children.Clear();
				if (value != null)
				{
					Children.Add(value);
				}
			}
		}
		public void ScrollIntoView(Element e)
		{
			// check for null
			if (e != null)
			{
				// Bounds are taken relative to this panel so they compare with ContentBounds.
				var r = e.GetBounds(this);

				// adjust to scroll origin (if any)
				ScrollIntoView(r);
			}
		}
		public void ScrollIntoView(Rectangle r)
		{
			// get client bounds
			var e = ContentElement;
			var co = e != null ? e.GetScrollOrigin() : Point.Empty;
			var cr = ContentBounds;
			if (co != Point.Empty)
			{
				// With a scroll origin, only the region below and right of it counts as the
				// visible scrolling area.
				cr = new Rectangle(co.X, co.Y, cr.Width - co.X, cr.Height - co.Y);
			}

			// adjust to scroll into view
			var delta = Point.Empty;
			// Bottom is checked first and top second, so an element taller than the view aligns
			// its top; e.g. view 0..200, element 250..280 gives delta Y -80.
			if (r.Bottom > cr.Bottom)
			{
				delta.Y = cr.Bottom - r.Bottom;
			}
			if (r.Top + delta.Y < cr.Top)
			{
				delta.Y = cr.Top - r.Top;
			}
			if (!RightToLeft)
			{
				if (r.Right > cr.Right)
				{
					delta.X = cr.Right - r.Right;
				}
				if (r.Left + delta.X < cr.Left)
				{
					delta.X = cr.Left - r.Left;
				}
			}
			else
			{
				// In right-to-left mode the X offset moves content the opposite way, so the signs
				// are reversed.
				if (r.Left < cr.Left)
				{
					delta.X = r.Left - cr.Left;
				}
				if (r.Right - delta.X > cr.Right)
				{
					delta.X = r.Right - cr.Right;
				}
			}

			// update scroll position
			if (delta != Point.Empty)
			{
				// The delta is relative and is added to the current position before clamping.
				delta.Offset(ScrollPosition);
				ScrollPosition = delta;
			}
		}
		public bool SmoothScrolling
		{
			get
			{
				// Smooth scrolling lives on the enclosing ScrollBarPanel's bars; without one it
				// reads false and setting it does nothing.
				var sbp = (ScrollBarPanel)GetParentOfType(typeof(ScrollBarPanel));
				if (sbp == null)
				{
					return false;
				}
				return sbp.ScrollBarVertical.SmoothScrolling;
			}

			set
			{
				var sbp = (ScrollBarPanel)GetParentOfType(typeof(ScrollBarPanel));
				if (sbp != null)
				{
					sbp.ScrollBarVertical.SmoothScrolling = sbp.ScrollBarHorizontal.SmoothScrolling = value;
				}
			}
		}

		public event EventHandler ScrollPositionChanged;
		protected void OnScrollPositionChanged(EventArgs e)
		{
			if (ScrollPositionChanged != null)
			{
				ScrollPositionChanged(this, e);
			}
		}
		#endregion
	}
}
