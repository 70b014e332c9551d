/*
 * Combines a scrollable content area with vertical and horizontal scroll bar elements, kept as
 * children 0, 1 and 2 and reached by index. Layout measures the content and sizes the bars from
 * DPI-scaled system metrics and zoom. AdjustScrollPanels then decides which bars show, places them
 * and sets their Maximum to the overflow. Two handlers keep the panel's ScrollPosition and the
 * bars' Values in step: positions are non-positive offsets, while bar values are their positive
 * negation. Clone rewires those handlers so that a copy syncs its own children.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win;
using C1.Win.Util;

namespace C1.Framework
{
    internal class ScrollBarPanel : BasePanel
    {
        private ScrollBars _scrollBars = ScrollBars.Both;
        /// <summary>
        /// When set, each bar allowed by ScrollBars is shown even if the content fits; it is then
        /// shown disabled.
        /// </summary>
        private bool _forceBars;
        private int _buttonSize = -1;

		public ScrollBarPanel(Style style)
			: base(style)
		{
			// Child order matters: ScrollablePanel, ScrollBarVertical and ScrollBarHorizontal read
			// fixed indexes.
			Children.Add(new ScrollablePanel());							// index 0 is scrollable panel
			Children.Add(new ScrollBarElement(false));		// index 1 is vertical scroll-bar
			Children.Add(new ScrollBarElement(true));		// index 2 is horizontal scroll-bar

			// The round trip ends because ScrollPosition raises its event only when the clamped
			// position actually changes.
			ScrollablePanel.ScrollPositionChanged += ScrollablePanelPositionChanged;
			ScrollBarVertical.ValueChanged += OnScrollBarValueChanged;
			ScrollBarHorizontal.ValueChanged += OnScrollBarValueChanged;
		}
		public ScrollBarPanel()
			: this(null)
		{
		}
		#region Properties
        public ScrollBars ScrollBars
        {
            get { return _scrollBars; }
            set
            {
                if (_scrollBars != value)
                {
                    _scrollBars = value;
                    SetDirty();
                    Invalidate();
                }
            }
        }
        public bool ForceScrollBars
        {
            get { return _forceBars; }
            set
            {
                if (_forceBars != value)
                {
                    _forceBars = value;
                    SetDirty();
                    Invalidate();
                }
            }
        }
        public int ButtonSize
        {
            get { return _buttonSize; }
            set
            {
                if (_buttonSize != value)
                {
                    _buttonSize = value;
                    // Only marks layout dirty; Layout copies the value to both bars.
                    SetDirty();
                }
            }
        }
        public ScrollablePanel ScrollablePanel
        {
            get { return Children[0] as ScrollablePanel; }
        }
        public Element ContentElement
        {
            get { return ScrollablePanel.ContentElement; }
            set { ScrollablePanel.ContentElement = value; }
        }
        public ScrollBarElement ScrollBarVertical
        {
            get { return Children[1] as ScrollBarElement; }
        }
        public ScrollBarElement ScrollBarHorizontal
        {
            get { return Children[2] as ScrollBarElement; }
        }
		#endregion
		#region Overrides

		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				var sp = ScrollablePanel;
				var sbh = ScrollBarHorizontal;
				var sbv = ScrollBarVertical;

				sbh.ButtonSize = sbv.ButtonSize = ButtonSize;

				// initial size
				SetSize(200, 200);
				// The scrollable panel is laid out against a provisional 200x200 size so the
				// content can be measured before bars are placed.
				sp.Layout(g);
                
				// set bounds to content
				var cs = Size.Empty;
				if (ContentElement != null)
				{
					cs = ContentElement.Size;
					if (AutoSize)
					{
						var cr = new Rectangle(Point.Empty, cs);
						cr = this.RenderStyle.Inflate(cr);
						SetSizeToContent(cr.Width, cr.Height, false);
					}
				}

				// set scroll bar widths
				var vscroll = sbv;

				// Adding 0.5 before the int cast rounds to the nearest pixel; e.g. a metric of 17
				// at zoom 1.5 gives 25.5 + 0.5, truncated to 26.
				float width = DpiHelper.GetVerticalScrollBarWidth(this.GetDeviceDPI()) * sbv.ZoomFactor + 0.5f;
				vscroll.SetWidth((int)(width + vscroll.RenderStyle.Border.Width));
				var hscroll = sbh;
				float height = DpiHelper.GetHorizontalScrollBarHeight(this.GetDeviceDPI()) * sbh.ZoomFactor + 0.5f;
				hscroll.SetHeight((int)(height + hscroll.RenderStyle.Border.Height));

				// layout scroll bars and scrollable panel using those widths
				AdjustScrollPanels(cs);

				// layout everybody again with a more accurate measurement
				foreach (Element e in Children)
				{
					e.Layout(g);
				}

				// adjust scroll panels if our initial measurement was not correct (rare)
				if (ContentElement != null)
				{
					// If laying out the children changed the content size, the bars are adjusted
					// again and the children laid out once more.
					if (cs.Width != ContentElement.Size.Width || cs.Height != ContentElement.Size.Height)
					{
						// adjust scroll bars again
						AdjustScrollPanels(ContentElement.Size);

						// layout again but this time without remeasuring ContentElement
						foreach (Element e in Children)
						{
							e.Layout(g);
						}
					}
				}

				SetDirty(false);
			}
		}

		/// <summary>Adjusts horizontal and vertical scroll bars and the scrollable panel.</summary>
		private void AdjustScrollPanels(Size cs)
		{
			var sp = ScrollablePanel;
			var hscroll = ScrollBarHorizontal;
			var vscroll = ScrollBarVertical;
			bool rtl = RightToLeft;
			// r starts as the whole content area and shrinks by each bar that is shown.
			var r = ContentBounds;

			// show/hide vertical scroll bar
			bool hasVSp = false;
			if (ScrollBars == ScrollBars.Vertical || ScrollBars == ScrollBars.Both)
			{
				// The vertical bar is needed when the content is taller than the area, or when
				// bars are forced.
				hasVSp = cs.Height > r.Height || _forceBars;
			}
			if (hasVSp)
			{
				if (rtl)
				{
					// In right-to-left mode the vertical bar sits on the left, so the content area
					// starts after it.
					r.X += vscroll.Width;
				}
				r.Width -= vscroll.Width;
			}

			vscroll.Visible = hasVSp;
			// A bar is enabled only when there is real overflow, so forced bars over fitting
			// content stay disabled.
			vscroll.Enabled = cs.Height > r.Height;

			// show/hide horizontal scroll bar
			bool hasHSp = false;
			if (ScrollBars == ScrollBars.Horizontal || ScrollBars == ScrollBars.Both)
			{
				hasHSp = cs.Width > r.Width || _forceBars;
			}
			if (hasHSp)
			{
				r.Height -= hscroll.Height;
				// The horizontal bar shortens the area, so vertical overflow is checked again;
				// e.g. area 100x100, content 120x90 and bar 17 give height 83 < 90, which adds the
				// vertical bar.
				vscroll.Enabled = cs.Height > r.Height;

				// show vertical scroll bar as this panel resizes when we show horizontal bar.
				if (!hasVSp && cs.Height > r.Height && ScrollBars == ScrollBars.Both)
				{
					if (rtl)
					{
						r.X += vscroll.Width;
					}
					r.Width -= vscroll.Width;

					vscroll.Visible = true;
					vscroll.Enabled = true;
				}
			}
			hscroll.Visible = hasHSp;
			hscroll.Enabled = cs.Width > r.Width;

			// position things
			sp.Location = r.Location; sp.Size = r.Size;
			// Bars sit beside and below the content area and span only its height or width,
			// leaving the corner empty.
			vscroll.Height = r.Height;
			if (!rtl)
			{
				vscroll.Location = new Point(r.Right, r.Y);
			}
			else
			{
				vscroll.Location = new Point(r.X - vscroll.Width, r.Y);
			}
			hscroll.Width = r.Width;
			hscroll.Location = new Point(r.X, r.Bottom);

			// adjust range to content.
			vscroll.Maximum = System.Math.Max(0, cs.Height - r.Height);
			// Maximum is the overflow in pixels and 0 when the content fits; e.g. content 300 tall
			// in a 200 area gives 100.
			hscroll.Maximum = System.Math.Max(0, cs.Width - r.Width);
		}
		public override Element Clone()
		{
			// Any subscriptions the cloned children hold to this instance's handlers are swapped
			// for the clone's own, so scrolling a copy never moves the original.
			var esp = (ScrollBarPanel)base.Clone();

			esp.ScrollablePanel.ScrollPositionChanged -= ScrollablePanelPositionChanged;
			esp.ScrollBarVertical.ValueChanged -= OnScrollBarValueChanged;
			esp.ScrollBarHorizontal.ValueChanged -= OnScrollBarValueChanged;

			esp.ScrollablePanel.ScrollPositionChanged += esp.ScrollablePanelPositionChanged;
			esp.ScrollBarVertical.ValueChanged += esp.OnScrollBarValueChanged;
			esp.ScrollBarHorizontal.ValueChanged += esp.OnScrollBarValueChanged;

			return esp;
		}

		/// <summary>When scroll panel scrolls set scroll bars to reflect new position.</summary>
		private void ScrollablePanelPositionChanged(object s, EventArgs e)
		{
			// Positions are non-positive, so they are negated; e.g. (-30,-50) sets horizontal 30
			// and vertical 50.
			var pp = ScrollablePanel.ScrollPosition;
			ScrollBarHorizontal.Value = -pp.X;
			ScrollBarVertical.Value = -pp.Y;
		}

		/// <summary>When th user interacts with the scroll bars set scroll panel to reflect new position.</summary>
		private void OnScrollBarValueChanged(object s, EventArgs e)
		{
			ScrollablePanel.ScrollPosition = new Point(-ScrollBarHorizontal.Value, -ScrollBarVertical.Value);
		}
		#endregion
    }
}
