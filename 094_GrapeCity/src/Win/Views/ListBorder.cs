/*
 * Lays out and paints the frame around a list: the owning ListFrame's status bar is placed along
 * the bottom of the padded client area and its client control fills the rest. For FixedSingle
 * borders, mouse enter and leave switch a hot or normal state, and each change triggers a repaint.
 * On a supported system theme the Fixed3D frame is drawn with the ListView visual style, and the
 * client rectangle is clipped out. Otherwise painting goes to the base border. Background painting
 * covers only the padding ring, and child painting is clipped to the client rectangle.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using GrapeCity.Framework.Spread.InputMan.CellType;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views;

    /// <summary>
    /// represents a border that header and list bars are docked in.
    /// </summary>
    internal class ListBorder : ControlBorder
    {
        #region constant
        private const int LBCP_BORDER_HSCROLL = 1;

        private const int LBPSH_NORMAL = 1;

        private const int LBPSH_FOCUSED = 2;

        private const int LBPSH_HOT = 3;

        private const int LBPSH_DISABLED = 4;

        private const int LBCP_BORDER_HVSCROLL = 2;

        private const int LBPSHV_NORMAL = 1;

        private const int LBPSHV_FOCUSED = 2;

        private const int LBPSHV_HOT = 3;

        private const int LBPSHV_DISABLED = 4;

        private const int LBCP_BORDER_NOSCROLL = 3;

        private const int LBPSN_NORMAL = 1;

        private const int LBPSN_FOCUSED = 2;

        private const int LBPSN_HOT = 3;

        private const int LBPSN_DISABLED = 4;

        private const int LBCP_BORDER_VSCROLL = 4;

        private const int LBPSV_NORMAL = 1;

        private const int LBPSV_FOCUSED = 2;

        private const int LBPSV_HOT = 3;

        private const int LBPSV_DISABLED = 4;
        #endregion

        #region constant
        /// <summary>
        /// LVP_LISTVIEW and the LIS values are the part and state passed to the VisualStyleRenderer
        /// for the "ListView" class in OnPaintControl.
        /// </summary>
        private const int LVP_LISTVIEW = 0;

        private const int LIS_NORMAL = 1;

        private const int LIS_DISABLED = 4;
        #endregion

        #region fields

        private bool _alwaysUseHotState;
        /// <summary>
        /// Holds the state last set by mouse enter or leave; the BorderState getter replaces it
        /// with Disabled whenever the control is disabled.
        /// </summary>
        private ComponentState _borderState;

        #endregion

        #region ctor

        /// <summary>
        /// initializes a new instance of the <see cref="ListBorder"/> class.
        /// </summary>
        public ListBorder()
        {
        }

        #endregion

        #region properties


        public bool AlwaysUseHotState
        {
            get
            {
                return this._alwaysUseHotState;
            }
            set
            {
                this._alwaysUseHotState = value;
            }
        }


        /// <summary>
        /// Yields null unless the parent is a ListFrame, and in that case layout returns without
        /// placing anything.
        /// </summary>
        public ListFrame ListFrame
        {
            get
            {
                if (this.Parent is ListFrame)
                {
                    return this.Parent as ListFrame;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the color of the management single border with.
        /// </summary>
        /// <value>
        /// The color of the management single border with.
        /// </value>
        public override Color SingleBorderColor
        {
            get
            {
                return base.SingleBorderColor;
            }
            set
            {
                // Colors with any transparency are rejected, and an empty color falls back to
                // WindowFrame, so the base never receives Color.Empty; for example, alpha 128
                // throws.
                if (!value.IsEmpty && value.A < 255)
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.ColorException", new object[] { "SingleBorderColor" }));
                }

                if (value.IsEmpty)
                {
                    value = SystemColors.WindowFrame;
                }

                base.SingleBorderColor = value;
            }
        }

        private ComponentState BorderState
        {
            get
            {
                // Disabled takes precedence over the hover state, but the setter still records
                // hover changes so they apply once the control is enabled again.
                if (!this.Enabled)
                {
                    return ComponentState.Disabled;
                }

                return this._borderState;
            }
            set
            {
                // Refreshing only on an actual change avoids a repaint on repeated mouse events
                // that carry the same state.
                if (this._borderState != value)
                {
                    this._borderState = value;
                    this.Refresh();
                }
            }
        }
        #endregion

        #region methods

        protected override void OnMouseIn(EventArgs e)
        {
            // Only FixedSingle borders track hover; with other styles the stored state stays as it
            // was.
            if (this.BorderStyle == BorderStyle.FixedSingle)
            {
                this.BorderState = ComponentState.Hot;
            }

            base.OnMouseIn(e);
        }

        protected override void OnMouseOut(EventArgs e)
        {
            if (this.BorderStyle == BorderStyle.FixedSingle)
            {
                this.BorderState = ComponentState.Normal;
            }

            base.OnMouseOut(e);
        }

        /// <summary>
        /// Layout and set the size, positions of all its contained elements.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/></param>
        protected override void OnLayoutChildren(EventArgs e)
        {
            this.LayoutListBorder();
        }

        /// <summary>
        /// Layout its contained elements.
        /// </summary>
        private void LayoutListBorder()
        {
            // An empty size has nothing to lay out.
            if (Size.IsEmpty)
            {
                return;
            }

            if (this.ListFrame == null)
            {
                return;
            }

            // The padding is removed from the client area; with a 100x50 client and a padding of
            // 2, rect is 96x46 at (2,2).
            Rectangle rect = Alignmentor.DeflateRectangle(ClientRectangle, Padding);
            if (rect.Width > 0 && rect.Height > 0)
            {
                if (this.ListFrame.ShowStatusBar)
                {
                    this.ListFrame.StatusBars.Visible = true;
                    // The status bar is docked to the bottom: with rect 96x46 at (2,2) and a bar
                    // 20 high, the bar sits at y 28 with width 96, and the client control is left
                    // with 96x26.
                    this.ListFrame.StatusBars.Location = new Point(rect.X, rect.Bottom - this.ListFrame.StatusBars.Height);
                    this.ListFrame.StatusBars.Width = rect.Width;

                    rect.Height -= this.ListFrame.StatusBars.Height;
                    // A status bar taller than the remaining area would make the height negative,
                    // so it is clamped to zero.
                    if (rect.Height < 0)
                    {
                        rect.Height = 0;
                    }
                }
                else
                {
                    this.ListFrame.StatusBars.Visible = false;
                }


                if (this.ListFrame.ClientControl != null && this.ListFrame.ClientControl is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control)
                {
                    (this.ListFrame.ClientControl as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control).Location = rect.Location;
                    (this.ListFrame.ClientControl as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control).Size = rect.Size;
                }
            }
            else
            {
                // When padding uses up the whole area, the client control is collapsed to an empty
                // size and the status bar is hidden instead of being squeezed.
                if (this.ListFrame.ClientControl != null && this.ListFrame.ClientControl is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control)
                {
                    (this.ListFrame.ClientControl as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control).Size = Size.Empty;
                }

                if (this.ListFrame.ShowStatusBar)
                {
                    this.ListFrame.StatusBars.Visible = false;
                }
            }

            // Repaints after every layout pass that reaches this point so the frame matches the
            // new positions.
            this.Refresh();
        }

        /// <summary>
        /// Renders the <code>ListBorder</code> using the specified <code>PaintEventArgs</code>.
        /// </summary>
        /// <param name="e">A <code>PaintEventArgs</code> that contains the event datas.</param>
        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            // When UserPaint is set, no themed or base frame is drawn.
            if (this.UserPaint)
            { 
                return;
            }

            Theme theme = UITheme.CreateTheme(this);
            OSInfo os = OSInfo.Current;
            // The themed path applies only to a supported system theme on Windows XP or later;
            // every other case uses the base painter.
            if (theme is SystemTheme && theme.IsSupported && os.IsAvailable && os.Name >= OSName.Windows_XP)
            {
                Rectangle clientRect = Alignmentor.DeflateRectangle(this.ClientRectangle, Padding);
                // Clamping prevents a negative-size rectangle when the padding exceeds the control
                // size.
                if (clientRect.Width < 0)
                {
                    clientRect.Width = 0;
                }

                if (clientRect.Height < 0)
                {
                    clientRect.Height = 0;
                }

                if (this.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D)
                {
                    // The clip is saved, the client area is excluded, and the ListView background
                    // is drawn over the full bounds, so only the frame ring is painted; restoring
                    // the clip keeps later painting unaffected.
                    Region clip = e.Context.GdiplusGraphics.Clip;
                    e.Context.GdiplusGraphics.ExcludeClip(clientRect);
                    VisualStyleRenderer vsBorder = new VisualStyleRenderer("ListView", LVP_LISTVIEW, this.GetBorderState() == ComponentState.Disabled ? LIS_DISABLED : LIS_NORMAL);
                    Rectangle size = new Rectangle(Point.Empty, this.Size);
                    vsBorder.DrawBackground(e.Context.GdiplusGraphics, size);
                    e.Context.GdiplusGraphics.Clip = clip;
                    // Returning here skips the base painter, so the frame is not drawn a second
                    // time over the themed one.
                    return;
                }
            }

            base.OnPaintControl(e);
        }

        protected override void PaintBackground(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs pevent)
        {
            // Excluding the client rectangle confines the base background to the padding ring,
            // leaving the client area to the hosted control; the clip is restored afterwards.
            Rectangle clientRect = Alignmentor.DeflateRectangle(this.ClientRectangle, Padding);
            Region clip = pevent.Context.GdiplusGraphics.Clip;
            pevent.Context.GdiplusGraphics.ExcludeClip(clientRect);
            base.PaintBackground(pevent);
            pevent.Context.GdiplusGraphics.Clip = clip;
        }

        protected override void OnPaintChildElements(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintContext context, Rectangle clipRectangle)
        {
            Region clip = context.GdiplusGraphics.Clip;
            // Children are clipped to the client rectangle so they cannot draw over the frame; the
            // previous clip is restored once they finish.
            context.GdiplusGraphics.IntersectClip(this.ClientRectangle);
            base.OnPaintChildElements(context, clipRectangle);
            context.GdiplusGraphics.Clip = clip;
        }

        #endregion
    }
}
