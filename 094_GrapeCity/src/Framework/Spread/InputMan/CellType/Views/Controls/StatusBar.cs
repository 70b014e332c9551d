/*
 * Draws a themed status bar that shows either its Text or a row of panels, and lays those panels
 * out from left to right. Panels live in a StatusBarPanelCollection whose Owner is this bar.
 * Panels whose Content is an IElement are also kept in Children, so they are painted and
 * hit-tested as child elements. The Panels setter, the collection hooks and StatusBarPanel.Content
 * keep that Children list in step. OnLayout sizes each panel by its AutoSize mode and then has
 * each panel place its element content, and GetPanelRectangle derives every panel's position from
 * the widths before it. Mouse moves drive a one-second timer that asks the panel under the pointer
 * to show its tooltip.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using FarPoint.Win;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using Design = GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    [Serializable]
    internal class StatusBar : Control, IHitTest
    {
        /// <summary>
        /// Inset in pixels added at the left of the Text when panels are hidden.
        /// </summary>
        internal const int SPACE = 2;

        #region Fields
        private StatusBarPanelCollection _panels;
        private Boolean _showPanels;
        private int _panelSpace = 1;

        /// <summary>
        /// Panel queued by RefreshPanel for a single-panel redraw; OnDirectDraw draws it and then
        /// clears the field.
        /// </summary>
        private StatusBarPanel _refreshPannenl;
        /// <summary>
        /// Panel that was under the pointer at the last mouse move; it is null when the pointer was
        /// over a gap or past the last panel.
        /// </summary>
        private StatusBarPanel _lastShowToolTipPanel;
        /// <summary>
        /// Created on the first mouse move over the bar while panels are shown, not in the
        /// constructor.
        /// </summary>
        private System.Windows.Forms.Timer _toolTipTimer;
        #endregion

        #region Publiced Properties
        public StatusBarPanelCollection Panels
        {
            // Creates the collection lazily: first through the virtual factory, which returns null
            // here, then as an empty collection. Both paths go through the setter, so the new
            // collection gets this bar as its Owner.
            get
            {
                if (this._panels != null)
                    return _panels;
                Panels = CreatePanelCollection();
                if (_panels != null)
                    return _panels;
                Panels = new StatusBarPanelCollection();
                return _panels;
            }
            set
            {
                // Swapping collections first removes every element content of the old panels from
                // Children and clears the old Owner, then wires up the new collection, so an
                // element is not left as a child of this bar after its collection is replaced.
                // Assigning the same instance does nothing, not even a relayout.
                if (_panels != value)
                {
                    if (_panels != null)
                    {
                        for (int i = 0; i < _panels.Count; i++)
                        {
                            if (_panels[i].ContentStyle == StatusBarPanelContentStyle.ElementContent)
                                Children.Remove(_panels[i].Content as IElement);
                        }
                    }
                    if (_panels != null)
                        _panels.Owner = null;
                    _panels = value;
                    if (_panels != null)
                        _panels.Owner = this;
                    if (_panels != null)
                    {
                        for (int i = 0; i < _panels.Count; i++)
                        {
                            if (_panels[i].ContentStyle == StatusBarPanelContentStyle.ElementContent)
                                Children.Add(_panels[i].Content as IElement);
                        }
                    }
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Override point for a prebuilt collection; returning null makes the Panels getter fall
        /// back to an empty StatusBarPanelCollection.
        /// </summary>
        protected virtual StatusBarPanelCollection CreatePanelCollection()
        {
            return null;
        }

        /// <summary>
        /// Gap in pixels between adjacent panels: OnLayout subtracts Count - 1 of these gaps, and
        /// GetPanelRectangle adds one after each preceding panel.
        /// </summary>
        [DefaultValue(1)]
        public int PanelSpace
        {
            get { return _panelSpace; }
            set
            {
                if (_panelSpace != value)
                {
                    _panelSpace = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Only repaints on change, with no relayout, because OnLayout computes panel widths
        /// whether or not panels are shown.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowPanels
        {
            get { return _showPanels; }
            set
            {
                if (_showPanels != value)
                {
                    _showPanels = value;
                    Refresh();
                }
            }
        }
        #endregion

        #region Ctor
        public StatusBar()
        {
            // The bar never takes focus. The one-pixel top padding moves ContentArea down by one
            // and makes it one pixel shorter.
            this.SetStyle(ControlStyles.Selectable, false);
            this.Padding = new Padding(0, 1, 0, 0);
        }
        #endregion

        #region Private Members
        protected override void OnPaintControl(Design.PaintEventArgs e)
        {
            // The background covers the whole client area and is drawn first, so panels and text
            // paint on top of it.
            Design.Themes.Theme theme = this.UITheme.CreateTheme(this);
            Design.Renders.StatusBarRender render = new Design.Renders.StatusBarRender(theme, Design.Renders.ComponentState.Normal);
            render.Draw(e.Context.GdiplusGraphics, this.ClientRectangle);

            if (ShowPanels)
            {
                for (int i = 0; i < Panels.Count; i++)
                {
                    Panels[i].Draw(e);
                }
            }
            else
            {
                // Moving X right by SPACE and cutting Width by the same amount keeps the right
                // edge in place; for example, a content area at X 0 and width 200 becomes X 2 and
                // width 198.
                System.Drawing.Rectangle rect = ContentArea;
                rect.X += SPACE;
                rect.Width -= SPACE;

                Design.Renders.TextFormat format = new Design.Renders.TextFormat();
                format.WordWrap = false;
                format.Multiline = true;
                Design.Renders.TextRender.Draw(e.Context.GdiplusGraphics, Text, Font, rect, ContentAlignment.MiddleLeft, format, ForeColor);
            }
        }

        /// <summary>
        /// Records the panel and forces a repaint of the whole client area; OnDirectDraw then draws
        /// only this panel. StatusBarPanel.Dirty calls this when a panel becomes dirty.
        /// </summary>
        public virtual void RefreshPanel(StatusBarPanel panel)
        {
            _refreshPannenl = panel;
            this.Refresh(this.ClientRectangle, true);
        }
        protected void OnDirectDraw(Graphics graphics, System.Drawing.Rectangle rectangle, Boolean invalidateChildren)
        {
            // Nothing is drawn when no panel is queued or when the queued panel is no longer in
            // Panels.
            if (_refreshPannenl == null || Panels.IndexOf(_refreshPannenl) < 0)
                return;

            // The PaintContext is built around the caller's Graphics and disposed once the panel
            // has drawn. The field is cleared so the next redraw starts with no queued panel.
            Design.PaintEventArgs e = new Design.PaintEventArgs(new PaintContext(graphics), rectangle);
            _refreshPannenl.Draw(e);
            _refreshPannenl = null;
            e.Context.Dispose();
        }

        /// <summary>
        /// Returns the topmost element under the point, or null when the bar is hidden or the point
        /// misses it.
        /// </summary>
        public IElement HitTest(Point point)
        {
            if (!Visible) return null;

            if (ShowPanels)
            {
                IVisual innerTrigger = Query<IVisual>();
                IElement target = innerTrigger as IElement;
                IElementCollection collection = target != null ? target.Children : Children;
                if (collection != null)
                {
                    // With panels shown, children are tested from last to first so the topmost
                    // wins. The point is moved into each child's coordinates by subtracting its
                    // Location; for example, (50,10) tested against a child at (40,2) becomes
                    // (10,8). If no child is hit, the bar itself, or the element found through
                    // Query, is returned when its visual contains the point.
                    for (int i = Children.Count - 1; i >= 0; i--)
                    {
                        IElement item = Children[i];
                        IVisual visual = item.Query<IVisual>();
                        IElement element = visual == null ? Visual.HitTest(item, point) : Visual.HitTest(item, new Point(point.X - visual.Location.X, point.Y - visual.Location.Y));
                        if (element != null)
                            return element;
                    }
                }
                if (innerTrigger != null && innerTrigger.Visible && innerTrigger.Contains(point))
                {
                    if (target == null) return this;
                    return target;
                }
            }
            else
            {
                // With panels hidden, children that are some panel's element content are skipped,
                // because they are not painted in this mode. The remaining children are tested
                // topmost first, in the same way as above.
                for (int i = Children.Count - 1; i >= 0; i--)
                {
                    IElement item = Children[i];
                    Boolean conatin = false;
                    for (int n = 0; n < Panels.Count; n++)
                    {
                        if (Panels[n].ContentStyle == StatusBarPanelContentStyle.ElementContent && Panels[n].Content == item)
                            conatin = true;
                    }

                    if (conatin)
                        continue;

                    IVisual visual = item.Query<IVisual>();
                    IElement element = visual == null ? Visual.HitTest(item, point) : Visual.HitTest(item, new Point(point.X - visual.Location.X, point.Y - visual.Location.Y));
                    if (element != null)
                        return element;
                }
                if (Visible && this.Contains(point))
                    return this;
            }
            return null;
        }

        /// <summary>
        /// Mirrors HitTest: with panels shown, the base paints every child; otherwise children that
        /// are panel element content are left out.
        /// </summary>
        protected override void OnPaintChildElements(PaintContext context, System.Drawing.Rectangle clipRectangle)
        {
            if (ShowPanels)
                base.OnPaintChildElements(context, clipRectangle);
            else
            {
                for (int i = 0; i < Children.Count; i++)
                {
                    IElement item = Children[i];
                    Boolean conatin = false;
                    for (int n = 0; n < Panels.Count; n++)
                    {
                        if (Panels[n].ContentStyle == StatusBarPanelContentStyle.ElementContent && Panels[n].Content == item)
                            conatin = true;
                    }

                    if (conatin)
                        continue;

                    IVisual visual = item.Query<IVisual>();
                    if (visual != null)
                    {

                        // The graphics origin and the clip rectangle are moved into the child's
                        // coordinates for the paint, then moved back in reverse order, so the next
                        // child starts from the bar's coordinates again.
                        Point p = visual.Location;
                        context.GdiplusGraphics.TranslateTransform(p.X, p.Y);
                        clipRectangle.Offset(-p.X, -p.Y);
                        visual.Paint(context, clipRectangle);
                        clipRectangle.Offset(p.X, p.Y);
                        context.GdiplusGraphics.TranslateTransform(-p.X, -p.Y);
                    }
                    else
                        Visual.PaintElement(item, context, clipRectangle);
                }
            }
        }
        #endregion

        #region New Layout
        /// <summary>
        /// Works in two passes. The first sums the fixed widths: None uses Width, Contents measures
        /// its content plus border and raises it to MinWidth, and Spring counts only MinWidth. The
        /// second shares what is left of ContentArea among the spring panels. Last, every panel
        /// positions its element content for its new bounds.
        /// </summary>
        protected override void OnLayout(EventArgs e)
        {
            int size = 0;
            int springCount = 0;
            int extra = 0;
            int spaceNeed = 0;

            for (int i = 0; i < Panels.Count; i++)
            {
                switch (Panels[i].AutoSize)
                {
                    case StatusBarPanelAutoSize.None:
                        size += Panels[i].Width;
                        break;
                    case StatusBarPanelAutoSize.Contents:
                        // The measured content size is grown by the border thickness on each side;
                        // for example, content 40 wide with a Sunken border becomes 42, and is
                        // then raised to MinWidth if that is larger.
                        int need = Panels[i].AdjustRectangle(new System.Drawing.Rectangle(new Point(0, 0), Panels[i].CalculateContentSize()), true).Width;
                        if (need < Panels[i].MinWidth) need = Panels[i].MinWidth;
                        Panels[i].Width = need;
                        size += Panels[i].Width;
                        break;
                    case StatusBarPanelAutoSize.Spring:
                        size += Panels[i].MinWidth;
                        springCount++;
                        break;
                }
            }

            if (springCount > 0)
            {
                // Example: ContentArea width 300, one None panel of 100 and two Spring panels with
                // MinWidth 10, PanelSpace 1. Size is 120 and the two gaps take 2, so spaceNeed is
                // 178 and extra is 89. Each spring panel gets 99, for a total of exactly 300.
                spaceNeed = ContentArea.Width - size - ((Panels.Count > 1 ? Panels.Count - 1 : 0) * PanelSpace);
                // The share is rounded up when spaceNeed does not divide evenly: with spaceNeed
                // 179 and two springs, extra is 90, and both springs get it because extraUsed (90)
                // is still below 179 at the second one. When spaceNeed is zero or negative, either
                // extra is not positive or the extraUsed < spaceNeed test fails at once, so every
                // spring panel gets only MinWidth.
                extra = (spaceNeed / springCount) + ((spaceNeed % springCount) != 0 ? 1 : 0);
                int extraUsed = 0;
                for (int i = 0; i < Panels.Count; i++)
                    if (Panels[i].AutoSize == StatusBarPanelAutoSize.Spring)
                    {
                        if (extra > 0 && extraUsed < spaceNeed)
                        {
                            Panels[i].Width = Panels[i].MinWidth + extra;
                            extraUsed += extra;
                        }
                        else
                            Panels[i].Width = Panels[i].MinWidth;
                    }
            }

            // Runs only after all widths are final, because each panel's Layout reads
            // GetPanelRectangle, which depends on the widths of the panels before it.
            for (int i = 0; i < Panels.Count; i++)
                Panels[i].Layout();
            base.OnLayout(e);
        }

        /// <summary>
        /// The client area minus Padding; the height is computed from the control's Height.
        /// </summary>
        public virtual System.Drawing.Rectangle ContentArea
        {
            get
            {
                return new System.Drawing.Rectangle(this.ClientRectangle.Left + this.Padding.Left,
                    this.ClientRectangle.Top + this.Padding.Top,
                    this.ClientRectangle.Width - this.Padding.Left - this.Padding.Right,
                    this.Height - this.Padding.Top - Padding.Bottom);
            }
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Returns the first panel whose rectangle contains the point, or null for gaps between
        /// panels and for the area past the last one.
        /// </summary>
        public virtual StatusBarPanel PointToPanel(Point position)
        {
            if (Panels == null)
                return null;
            for (int i = 0; i < Panels.Count; i++)
            {
                if (GetPanelRectangle(Panels[i]).Contains(position))
                    return Panels[i];
            }
            return null;
        }

        /// <summary>
        /// x adds each preceding panel's width plus PanelSpace; for example, with ContentArea X 0,
        /// widths 100 and 50 and PanelSpace 1, the third panel starts at 152. Every panel spans the
        /// full ContentArea height, and a panel not in Panels gets Rectangle.Empty.
        /// </summary>
        public virtual System.Drawing.Rectangle GetPanelRectangle(StatusBarPanel panel)
        {
            int x = ContentArea.Location.X;
            int idx = Panels.IndexOf(panel);
            if (idx < 0)
                return System.Drawing.Rectangle.Empty;
            for (int i = 0; i < idx; i++)
                x += Panels[i].Width + PanelSpace;
            return new System.Drawing.Rectangle(x, ContentArea.Location.Y, panel.Width, ContentArea.Height);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e, ElementMessageContext context)
        {
            // When the mouse message is routed to a child element rather than to the bar, any
            // pending or visible tooltip is cancelled, so a panel tooltip does not stay up over a
            // child.
            if (context.Destination != this)
            {
                if (_toolTipTimer != null)
                    _toolTipTimer.Stop();
                if (_lastShowToolTipPanel != null)
                {
                    _lastShowToolTipPanel.HideToolTip();
                    _lastShowToolTipPanel = null;
                }
            }

            base.OnPreviewMouseMove(e, context);
        }

        /// <summary>
        /// Leaving the control stops the pending countdown and hides the current tooltip.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (_toolTipTimer != null)
                _toolTipTimer.Stop();
            if (_lastShowToolTipPanel != null)
            {
                _lastShowToolTipPanel.HideToolTip();
                _lastShowToolTipPanel = null;
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Fires once per hover: the timer stops itself, then shows the tooltip for whichever panel
        /// the last move recorded.
        /// </summary>
        private void ToolTipTimer(Object sender, EventArgs e)
        {
            _toolTipTimer.Stop();

            if (_lastShowToolTipPanel != null)
                _lastShowToolTipPanel.ShowToolTip();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // No tooltip handling while panels are hidden.
            if (!ShowPanels)
                return;

            if (_toolTipTimer == null)
            {
                _toolTipTimer = new System.Windows.Forms.Timer();
                _toolTipTimer.Tick += new EventHandler(ToolTipTimer);
                _toolTipTimer.Interval = 1000;
            }

            StatusBarPanel p = this.PointToPanel(new Point(e.X, e.Y));
            // Moves within the same panel keep the countdown running, so the tooltip appears one
            // second after the pointer enters a panel. Moving to another panel or to empty space
            // hides the old tooltip and restarts the countdown.
            if (_lastShowToolTipPanel == p)
                return;

            _toolTipTimer.Stop();

            if (_lastShowToolTipPanel != null)
                _lastShowToolTipPanel.HideToolTip();

            _lastShowToolTipPanel = p;

            _toolTipTimer.Start();
        }
        #endregion
    }
}
