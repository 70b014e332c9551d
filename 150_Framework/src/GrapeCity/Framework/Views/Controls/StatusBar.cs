/*
 * Draws a status bar that shows either one line of its Text or, when ShowPanels is on, a row of
 * StatusBarPanel cells laid out left to right with PanelSpace pixels between them. OnLayout sets
 * panel widths first, for fixed, content-sized and spring panels, and then asks each panel to
 * position its hosted element. GetPanelBounds rebuilds a panel's rectangle from the widths of the
 * panels before it, so painting, hit testing and tooltips all rely on the widths from the last
 * layout. Panels whose Content is an element also keep that element in Children, and in text mode
 * the paint and hit-test overrides skip those children. Mouse movement over panels drives a
 * one-second timer that tells the hovered panel when its tooltip should show or hide.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Framework.Views.Controls {
    [Serializable]
    internal class StatusBar : ControlBase, HitTestProvider {
        internal const int SPACE = 2;

        /// <summary>
        /// Created on first access by the Panels getter; the collection's Owner points back to this
        /// bar so that panel changes can re-lay out and repaint it.
        /// </summary>
        private StatusBarPanelCollection _panels;

        /// <summary>
        /// Gap in pixels between adjacent panels, used by both the spring calculation in OnLayout
        /// and GetPanelBounds; a change re-lays out and repaints.
        /// </summary>
        private int _panelSpace;
        [DefaultValue(1)]
        public int PanelSpace {
            get {
                return this._panelSpace;
            }
            set {
                if (this._panelSpace != value) {
                    this._panelSpace = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// When false, the bar paints only its Text and ignores panel element children for painting
        /// and hit testing; a toggle only repaints, because OnLayout sets panel widths in either
        /// mode.
        /// </summary>
        private bool _showPanels;
        [DefaultValue(false)]
        public bool ShowPanels {
            get {
                return this._showPanels;
            }
            set {
                if (this._showPanels != value) {
                    this._showPanels = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Panel queued by InvalidatePanel; PaintPendingPanel paints it once and then clears it.
        /// </summary>
        private StatusBarPanel _refreshPannenl;

        /// <summary>
        /// Panel under the mouse as tracked by OnMouseMove(MouseEventArgs); it is null when the
        /// pointer is over no panel, and it is the panel notified when the tooltip timer fires.
        /// </summary>
        private StatusBarPanel _lastShowToolTipPanel;

        /// <summary>
        /// Created on the first mouse move while panels are shown and reused after that; each move
        /// onto a different panel restarts it.
        /// </summary>
        private System.Windows.Forms.Timer _toolTipTimer;

        public StatusBarPanelCollection Panels {
            get {
                // On first access, asks CreatePanels for a collection and falls back to an empty
                // one; both are assigned through the setter so that ownership and child
                // registration run.
                if (this._panels != null)
                    return this._panels;
                this.Panels = CreatePanels();
                if (this._panels != null)
                    return this._panels;
                this.Panels = new StatusBarPanelCollection();
                return this._panels;
            }
            set {
                // Swapping collections detaches the old one, removing its element contents from
                // Children and clearing its Owner, then adopts the new one and adds its element
                // contents. Children therefore carry only the element contents of the current
                // panels, alongside any other children.
                if (this._panels != value) {
                    if (this._panels != null) {
                        for(int i = 0; i < this._panels.Count; i++) {
                            if (_panels[i].ContentStyle == StatusBarPanelContentStyle.ElementContent)
                                Children.Remove(this._panels[i].Content as GrapeCity.Framework.Views.IElement);
                        }
                    }
                    if (this._panels != null)
                        this._panels.Owner = null;
                    this._panels = value;
                    if (this._panels != null)
                        this._panels.Owner = this;
                    if (this._panels != null) {
                        for (int i = 0; i < this._panels.Count; i++) {
                            if (_panels[i].ContentStyle == StatusBarPanelContentStyle.ElementContent)
                                Children.Add(this._panels[i].Content as GrapeCity.Framework.Views.IElement);
                        }
                    }
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to supply initial panels; returning null makes the Panels getter
        /// create an empty collection.
        /// </summary>
        protected virtual StatusBarPanelCollection CreatePanels() {
            return null;
        }

        public StatusBar() {
            this._panelSpace = 1;
            // The bar is not selectable; the one-pixel top padding moves ContentArea, and with it
            // every panel, one pixel down.
            SetStyle(GrapeCity.Framework.Views.Controls.ControlStyles.Selectable, false);
            this.Padding = new Padding(0, 1, 0, 0);
        }
        protected override void OnPaintObject(PaintContextEventArgs pe) {
            // The inset background covers the whole client area first, so panels or text paint on
            // top of it.
            new InsetLayout(this.ArtProvider.GetArtObject(this), BorderColors.ExplorerToolBar).Paint(pe.Context.DrawingGraphics, ClientRectangle);

            if (ShowPanels) {
                for (int i = 0; i < this.Panels.Count; i++) {
                    this.Panels[i].Paint(pe);
                }
            } else {
                // In text mode the content area loses 2 pixels on the left only (X moves right by
                // 2 and width shrinks by 2), and the text is centered vertically.
                Rectangle cliRect = this.ContentArea;
                cliRect.X += 2;
                cliRect.Width -= 2;
                var sp = new TextStyle();
                sp.Bold = false;
                sp.Visible = true;
                TextRenderer2.Draw(pe.Context.DrawingGraphics, Text, Font, cliRect, System.Drawing.ContentAlignment.MiddleLeft, sp, ForeColor);
            }
        }

        public virtual void InvalidatePanel(StatusBarPanel panel) {
            // Records the panel so that PaintPendingPanel can paint it, then refreshes the whole
            // client rectangle.
            this._refreshPannenl = panel;
            Refresh(ClientRectangle, true);
        }

        protected void PaintPendingPanel(Graphics g, Rectangle bounds, bool drawBorder) {
            // Nothing is painted if no panel is pending or if the pending panel has since left the
            // collection.
            if (this._refreshPannenl == null || this.Panels.IndexOfPanel(this._refreshPannenl) < 0)
                return;
            // A temporary context wraps the given Graphics; the pending panel is cleared after
            // painting, so each request paints it once.
            PaintContextEventArgs pe = new PaintContextEventArgs(new GraphicsContext(g), bounds);
            this._refreshPannenl.Paint(pe);
            this._refreshPannenl = null;
            pe.Context.Dispose();
        }

        /// <summary>
        /// Returns the deepest element under p, testing children from last to first so that the
        /// child drawn on top wins.
        /// </summary>
        public IElement HitTestElement(Point p) {
            if (!Visible)
                return null;
            if (ShowPanels) {
                // In panel mode, element children are searched with p shifted into each child's
                // coordinates by its visual Location; if none claims the point, the bar (or its
                // visual's element) is returned only when that visual is visible and contains p.
                GrapeCity.Framework.Drawing.IVisual visual = this.Query<GrapeCity.Framework.Drawing.IVisual>();
                IElement self = visual as IElement;
                if ((self != null ? self.Children : this.Children) != null) {
                    for (int i = this.Children.Count - 1; i >= 0; i--) {
                        IElement child = Children[i];
                        GrapeCity.Framework.Drawing.IVisual childVisual = ((IChaos)child).Query<GrapeCity.Framework.Drawing.IVisual>();
                        IElement inner = childVisual == null ? Visual.HitTest(child, p) : Visual.HitTest(child, new Point(p.X - childVisual.Location.X, p.Y - childVisual.Location.Y));
                        if (inner != null)
                            return inner;
                    }
                }
                if (visual != null && visual.Visible && visual.Contains(p)) {
                    return self!=null? self : this;
                }
            } else {
                // In text mode, children hosted as panel contents are skipped because they are not
                // painted; other children are tested the same way, then the bar itself.
                for (int i = this.Children.Count - 1; i >= 0; i--) {
                    IElement child = Children[i];
                    bool isPanel = false;
                    for (int j = 0; j < this.Panels.Count; j++) {
                        if (Panels[j].ContentStyle == StatusBarPanelContentStyle.ElementContent && Panels[j].Content == child)
                            isPanel = true;
                    }
                    if (!isPanel) {
                        GrapeCity.Framework.Drawing.IVisual childVisual = ((IChaos)child).Query<GrapeCity.Framework.Drawing.IVisual>();
                        IElement inner = childVisual == null ? Visual.HitTest(child, p) : Visual.HitTest(child, new Point(p.X - childVisual.Location.X, p.Y - childVisual.Location.Y));
                        if (inner != null)
                            return inner;
                    }
                }
                if (Visible && Contains(p)) {
                    return this;
                }
            }
            return null;
        }

        /// <summary>
        /// Panel mode paints all children through the base class; text mode paints only children
        /// that are not panel contents, which matches HitTestElement.
        /// </summary>
        protected override void OnPaintChildElements(GraphicsContext context, Rectangle clipRect) {
            if (ShowPanels) {
                base.OnPaintChildElements(context, clipRect);
            } else {
                for (int i = 0; i < Children.Count; i++) {
                    IElement child = Children[i];
                    bool isPanel = false;
                    for (int j = 0; j < this.Panels.Count; j++) {
                        if (Panels[j].ContentStyle == StatusBarPanelContentStyle.ElementContent && Panels[j].Content == child)
                            isPanel = true;
                    }
                    if (!isPanel) {
                        GrapeCity.Framework.Drawing.IVisual visual = ((IChaos)child).Query<GrapeCity.Framework.Drawing.IVisual>();
                        if (visual != null) {
                            Point vl = visual.Location;
                            // Graphics and clip are shifted into the child's coordinates and
                            // shifted back afterwards so later children paint at their own
                            // offsets; for a child at (10,0), the clip moves left by 10 and then
                            // back.
                            context.DrawingGraphics.TranslateTransform(vl.X, vl.Y);
                            clipRect.Offset(-vl.X, -vl.Y);
                            visual.Paint(context, clipRect);
                            clipRect.Offset(vl.X, vl.Y);
                            context.DrawingGraphics.TranslateTransform(-vl.X, -vl.Y);
                        } else {
                            Visual.PaintElement(child, context, clipRect);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In the first pass, fixed panels add their Width. Content panels are measured (text or
        /// element size, 2 pixels wider with a raised or sunken border, at least MinWidth) and add
        /// that width. Spring panels reserve only MinWidth. The second pass splits the leftover
        /// among the springs.
        /// </summary>
        protected override void OnLayout(EventArgs levent) {
            int contexpandSize = 0;
            int springNum = 0;
            int reserve = 0;
            int springwidth = 0, tmp = 0;
            for (int i = 0; i < Panels.Count; ++i) {
                switch (Panels[i].AutoSize) {
                    case StatusBarPanelAutoSize.None:
                        contexpandSize += Panels[i].Width;
                        break;
                    case StatusBarPanelAutoSize.Contents:
                        Size s = Panels[i].GeometryHelper();
                        tmp = Panels[i].InflateForBorder(new Rectangle(new Point(0, 0), s), true).Width;
                        if (tmp < Panels[i].MinWidth)
                            tmp = Panels[i].MinWidth;
                        Panels[i].Width = tmp;

                        contexpandSize += Panels[i].Width;
                        break;
                    case StatusBarPanelAutoSize.Spring:
                        contexpandSize += Panels[i].MinWidth;
                        springNum++;
                        break;
                    default:
                        break;
                }
            }

            if (springNum > 0) {
                // Leftover is the content width minus reserved widths minus one gap per adjacent
                // pair; for width 500, fixed panels of 100 and 120, one spring with MinWidth 10
                // and PanelSpace 1, reserve = 500 - 230 - 2 = 268.
                reserve = ContentArea.Width - contexpandSize - (Panels.Count > 1 ? Panels.Count - 1 : 0) * PanelSpace;
                // The share is rounded up: a reserve of 268 over 3 springs gives 89 plus 1 for the
                // remainder, so 90 each.
                springwidth = (reserve / springNum) + ((reserve % springNum != 0) ? 1 : 0);
                tmp = 0;
                for (int i = 0; i < Panels.Count; i++) {
                    if (Panels[i].AutoSize == StatusBarPanelAutoSize.Spring) {
                        // A spring gets MinWidth plus the share while the total handed out is
                        // still below the leftover; after that, or when the share is zero or
                        // negative, springs keep MinWidth. In the example all three springs get 90
                        // extra, 270 in total.
                        if (springwidth > 0 && tmp < reserve) {
                            Panels[i].Width = Panels[i].MinWidth + springwidth;
                            tmp += springwidth;
                        } else {
                            Panels[i].Width = Panels[i].MinWidth;
                        }
                    }
                }
            }

            // Element contents are positioned only once all widths are final, because each panel's
            // bounds depend on the widths of the panels before it.
            for (int i = 0; i < Panels.Count; i++) {
                Panels[i].ArrangeElement();
            }
            base.OnLayout(levent);
        }

        public virtual Rectangle ContentArea {
            get {
                // The client area minus Padding; panel rectangles and text in text mode are placed
                // within it.
                return new Rectangle(ClientRectangle.Left + Padding.Left, ClientRectangle.Top + Padding.Top, ClientRectangle.Width - Padding.Left - Padding.Right, Height - Padding.Top - Padding.Bottom);
            }
        }

        /// <summary>
        /// Returns the first panel whose computed bounds contain pt, or null; points in the gaps
        /// between panels hit no panel.
        /// </summary>
        public virtual StatusBarPanel GetPanelAt(Point pt) {
            if (this.Panels == null)
                return null;
            for (int i = 0; i < this.Panels.Count; i++) {
                if (GetPanelBounds(this.Panels[i]).Contains(pt))
                    return this.Panels[i];
            }
            return null;
        }

        /// <summary>
        /// Adds up earlier widths plus one PanelSpace each; with ContentArea X 0, widths 100 and
        /// 120, and PanelSpace 1, the third panel starts at 222. Each panel spans the full content
        /// height, and a panel not in the collection gets Rectangle.Empty.
        /// </summary>
        public virtual Rectangle GetPanelBounds(StatusBarPanel panel) {
            int left = ContentArea.Location.X;
            int index = this.Panels.IndexOfPanel(panel);
            if (index < 0)
                return Rectangle.Empty;
            for (int i = 0; i < index; i++) {
                left += Panels[i].Width + PanelSpace;
            }
            return new Rectangle(left, ContentArea.Location.Y, panel.Width, ContentArea.Height);
        }

        protected override void OnMouseMove(MouseEventArgs e, RoutingInfo state) {
            // When the routed target is another element, such as a panel's hosted element, the
            // pending tooltip is cancelled and the hovered panel is told its tooltip is hidden.
            if (state.TargetElement != this) {
                if (this._toolTipTimer != null)
                    this._toolTipTimer.Stop();
                if (this._lastShowToolTipPanel != null) {
                    this._lastShowToolTipPanel.OnToolTipHidden();
                    this._lastShowToolTipPanel = null;
                }
            }
            base.OnMouseMove(e, state);
        }

        protected override void OnMouseLeave(EventArgs e) {
            // Leaving the bar cancels the pending tooltip and notifies the last hovered panel, so
            // no panel keeps a shown tooltip.
            if (this._toolTipTimer != null)
                this._toolTipTimer.Stop();
            if (this._lastShowToolTipPanel != null) {
                this._lastShowToolTipPanel.OnToolTipHidden();
                this._lastShowToolTipPanel = null;
            }
            base.OnMouseLeave(e);
        }

        private void _onToolTipTimerTick(object sender, EventArgs e) {
            // The timer is stopped before the panel is notified, so a panel gets OnToolTipShown at
            // most once until the pointer moves to a different panel.
            this._toolTipTimer.Stop();
            if(this._lastShowToolTipPanel != null)
                this._lastShowToolTipPanel.OnToolTipShown();
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            // Text mode ignores hover. Moving within the same panel does nothing, while moving to
            // another panel, or off all panels (null), hides the previous tooltip and restarts the
            // one-second delay.
            if (!ShowPanels)
                return;
            if (this._toolTipTimer == null) {
                this._toolTipTimer = new System.Windows.Forms.Timer();
                this._toolTipTimer.Tick += new EventHandler(this._onToolTipTimerTick);
                this._toolTipTimer.Interval = 1000;
            }
            StatusBarPanel test = GetPanelAt(new Point(e.X, e.Y));
            if (this._lastShowToolTipPanel == test)
                return;
            this._toolTipTimer.Stop();
            if (this._lastShowToolTipPanel != null)
                this._lastShowToolTipPanel.OnToolTipHidden();
            this._lastShowToolTipPanel = test;
            this._toolTipTimer.Start();
        }
    }
}
