/*
 * Describes one cell of a StatusBar: its sizing mode, border, width limits and content. The
 * content is either an object drawn as text or an element hosted as a child of the bar. A panel
 * reaches its bar through Owner (the collection) and then Owner.Owner (the bar); while either link
 * is null, setters store values without layout or repaint. Bounds are not stored but are asked
 * from the bar, so Paint, ArrangeElement and GetBounds depend on widths set by the bar's last
 * layout. Subclasses can override painting, arranging, measuring and the tooltip callbacks.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Views.Controls {
    [Serializable]
    internal class StatusBarPanel {
        /// <summary>
        /// Not serialized; the collection sets it when the panel is inserted or set and clears it
        /// on removal or, with a bar attached, on Clear.
        /// </summary>
        [NonSerialized]
        private StatusBarPanelCollection _owner;

        private StatusBarPanelAutoSize _autoSize;

        private StatusBarPanelBorderStyle _borderStyle;

        private object _content;

        [NonSerialized]
        private bool _valid = true;

        private System.Drawing.ContentAlignment _contentAlignment = System.Drawing.ContentAlignment.MiddleLeft;

        private int _width = 100;

        private int _minWidth = 10;

        private string _toolTipText = string.Empty;

        public StatusBarPanel() {
        }

        public StatusBarPanel(object a) {
            this._content = a;
        }

        /// <summary>
        /// True means a repaint was requested: a change to true asks the attached bar to
        /// InvalidatePanel this panel, and a change to false does nothing more. It starts true and
        /// reacts only to changes, so setting true again has no effect until something has set it
        /// to false.
        /// </summary>
        [Browsable(false)]
        protected internal bool NeedsRepaint {
            get {
                return this._valid;
            }
            set {
                if (this._valid != value) {
                    this._valid = value;
                    if (!this._valid)
                        return;
                    if (this.Owner == null || this.Owner.Owner == null)
                        return;
                    this.Owner.Owner.InvalidatePanel(this);
                }
            }
        }
        public StatusBarPanelCollection Owner {
            // A plain link set by the collection's hooks; assigning it directly does not register
            // the content element with the bar.
            get {
                return this._owner;
            }
            set {
                this._owner = value;
            }
        }

        public StatusBarPanelAutoSize AutoSize {
            get {
                return this._autoSize;
            }
            set {
                // A change re-lays out the attached bar, which recomputes this panel's width under
                // the new mode.
                if (this._autoSize != value) {
                    this._autoSize = value;
                    if (this.Owner == null || this.Owner.Owner == null)
                        return;
                    this.Owner.Owner.PerformLayout();
                    this.Owner.Owner.Refresh();
                }
            }
        }

        /// <summary>
        /// Raised and Sunken add one pixel on each side to a measured width and shrink the inner
        /// area by one pixel (see InflateForBorder), which is why a change re-lays out the bar.
        /// </summary>
        [DefaultValue(StatusBarPanelBorderStyle.None)]
        public StatusBarPanelBorderStyle BorderStyle {
            get {
                return this._borderStyle;
            }
            set {
                if (this._borderStyle != value) {
                    this._borderStyle = value;
                    if (this.Owner == null || this.Owner.Owner == null)
                        return;
                    this.Owner.Owner.PerformLayout();
                    this.Owner.Owner.Refresh();
                }
            }
        }

        public virtual StatusBarPanelContentStyle ContentStyle {
            get {
                // Follows the runtime type of Content: an IElement is hosted as a child element,
                // and anything else, including null, is drawn as text.
                if (Content is GrapeCity.Framework.Views.IElement)
                    return StatusBarPanelContentStyle.ElementContent;
                else
                    return StatusBarPanelContentStyle.ObjectContent;
            }
        }

        public object Content {
            get {
                return this._content;
            }
            set {
                if (this._content != value) {
                    // The style is read before and after assignment because it depends on the
                    // value: an old element leaves the bar's Children and a new element joins
                    // them, so Children track panel contents. The new element is then fitted into
                    // this panel's bounds.
                    if (this.ContentStyle == StatusBarPanelContentStyle.ElementContent) {
                        if (this.Owner != null && this.Owner.Owner != null)
                            this.Owner.Owner.Children.Remove(this.Content as GrapeCity.Framework.Views.IElement);
                    }
                    this._content = value;
                    if (this.ContentStyle == StatusBarPanelContentStyle.ElementContent) {
                        if (this.Owner != null && this.Owner.Owner != null)
                            this.Owner.Owner.Children.Add(this.Content as GrapeCity.Framework.Views.IElement);
                    }
                    if (this.Owner != null && this.Owner.Owner != null) {
                        this.ArrangeElement();
                        this.NeedsRepaint = true;
                    }
                }
            }
        }

        [DefaultValue(System.Drawing.ContentAlignment.MiddleLeft)]
        public System.Drawing.ContentAlignment ContentAlignment {
            get {
                return this._contentAlignment;
            }
            set {
                if (this._contentAlignment != value) {
                    this._contentAlignment = value;
                    this.NeedsRepaint = true;
                }
            }
        }

        [DefaultValue(100)]
        public int Width {
            get {
                return this._width;
            }
            set {
                if (this._width != value) {
                    // Width may not go below MinWidth; a smaller value throws and leaves the width
                    // unchanged. OnLayout also writes Width for Contents and Spring panels.
                    if (this.MinWidth > value) {
                        throw new ArgumentException("Width must be greater than MinWith");
                    }
                    this._width = value;
                    if (this.Owner == null || this.Owner.Owner == null)
                        return;
                    this.Owner.Owner.PerformLayout();
                    this.Owner.Owner.Refresh();
                }
            }
        }

        [DefaultValue(10)]
        public int MinWidth {
            get {
                return this._minWidth;
            }
            set {
                if (this._minWidth != value) {
                    this._minWidth = value;
                    // Raising MinWidth above Width raises Width to match, for example Width 100
                    // with a new MinWidth of 150 becomes 150; lowering MinWidth leaves Width
                    // unchanged.
                    if (this.MinWidth > this.Width) {
                        this.Width = this.MinWidth;
                        if (this.Owner == null || this.Owner.Owner == null)
                            return;
                        this.Owner.Owner.PerformLayout();
                        this.Owner.Owner.Refresh();
                    }
                }
            }
        }

        public string ToolTipText {
            get {
                return this._toolTipText;
            }
            set {
                this._toolTipText = value;
            }
        }

        public Rectangle GetBounds() {
            // Delegates to the bar's GetPanelBounds, so the result reflects the widths from the
            // last layout; a detached panel gets Rectangle.Empty.
            if (this.Owner != null && this.Owner.Owner != null)
                return this.Owner.Owner.GetPanelBounds(this);
            else
                return Rectangle.Empty;
        }

        /// <summary>
        /// With isSubtract true the rectangle grows by the border thickness on every side, turning
        /// content size into outer size; with false it shrinks. A Sunken 100x20 rectangle at (0,0)
        /// with false gives 98x18 at (1,1).
        /// </summary>
        public Rectangle InflateForBorder(Rectangle bounds, bool isSubtract) {
            int v = 0;
            switch (this.BorderStyle) {
                case StatusBarPanelBorderStyle.None:
                    v = 0;
                    break;
                case StatusBarPanelBorderStyle.Raised:
                    v = 1;
                    break;
                case StatusBarPanelBorderStyle.Sunken:
                    v = 1;
                    break;
            }
            if (!isSubtract)
                v = -v;
            Rectangle rect = bounds;
            rect.Inflate(v, v);
            return rect;
        }

        public virtual void Paint(PaintContextEventArgs pe) {
            Rectangle bounds = this.GetBounds();

            // Borderless panels get the toggle inset look, which is turned off when this is the
            // last panel and it reaches the right edge of the bar's padded client area.
            if (this.BorderStyle == StatusBarPanelBorderStyle.None && this.Owner != null && this.Owner.Owner != null) {
                InsetLayout.ToggleInsetLayout pten = new InsetLayout.ToggleInsetLayout(this.Owner.Owner.ArtProvider.GetArtObject(this.Owner.Owner), BorderColors.ExplorerToolBar);
                if (this.Owner != null && this.Owner.Owner != null && this.Owner.IndexOfPanel(this) == this.Owner.Count - 1) {
                    if (bounds.Right >= this.Owner.Owner.ClientRectangle.Right - this.Owner.Owner.Padding.Right) {
                        pten.Enabled = false;
                    }
                }
                pten.Paint(pe.Context.DrawingGraphics, bounds);
            } else if (this.BorderStyle == StatusBarPanelBorderStyle.Raised)
                BackgroundRenderer.DrawBorder3D(pe.Context.DrawingGraphics, SystemColors.ControlLightLight, SystemColors.ControlDark, bounds);
            else if (this.BorderStyle == StatusBarPanelBorderStyle.Sunken)
                BackgroundRenderer.DrawBorder3D(pe.Context.DrawingGraphics, SystemColors.ControlDark, SystemColors.ControlLightLight, bounds);

            // Only text content is drawn here, because element content is painted by the bar as a
            // child; the text area is the inner border area narrowed by 2 pixels on each side.
            if (this.ContentStyle == StatusBarPanelContentStyle.ObjectContent) {
                if (Content == null)
                    return;
                if (this.Owner == null || this.Owner.Owner == null)
                    return;
                Rectangle textRect = InflateForBorder(bounds, false);
                textRect.Inflate(-2, 0);
                TextStyle sp = new TextStyle();
                sp.Bold = false;
                sp.Visible = true;
                TextRenderer2.Draw(pe.Context.DrawingGraphics, Content.ToString(), this.Owner.Owner.Font, textRect, this.ContentAlignment, sp, this.Owner.Owner.ForeColor);
            }
        }

        /// <summary>
        /// Fits the hosted element's visual to this panel's inner bounds; OnLayout calls it for
        /// every panel after widths are set, and the Content setter calls it when the content
        /// changes.
        /// </summary>
        public virtual void ArrangeElement() {
            if (this.ContentStyle == StatusBarPanelContentStyle.ElementContent) {
                GrapeCity.Framework.Drawing.IVisual visual = ((IChaos)(Content as GrapeCity.Framework.Views.IElement)).Query<GrapeCity.Framework.Drawing.IVisual>();
                if (visual != null) {
                    Rectangle bounds = InflateForBorder(this.GetBounds(), false);
                    visual.Location = bounds.Location;
                    visual.Size = bounds.Size;
                }
            }
        }

        /// <summary>
        /// Natural content size for Contents autosize: text is measured with the bar's font, and an
        /// element reports its visual's current size. Detached text panels, null content and
        /// elements without a visual give Size.Empty.
        /// </summary>
        public virtual Size GeometryHelper() {
            if (this.ContentStyle == StatusBarPanelContentStyle.ObjectContent) {
                if (Content != null && this.Owner != null && this.Owner.Owner != null) {
                    TextStyle sp = new TextStyle();
                    sp.Bold = false;
                    sp.Visible = true;
                    return TextRenderer2.GetSize(Content.ToString(), this.Owner.Owner.Font, sp);
                }
            } else {
                GrapeCity.Framework.Drawing.IVisual visual = ((IChaos)(Content as GrapeCity.Framework.Views.IElement)).Query<GrapeCity.Framework.Drawing.IVisual>();
                if (visual != null) {
                    return visual.Size;
                }
                return Size.Empty;
            }
            return Size.Empty;
        }

        /// <summary>
        /// Called when the pointer has rested on this panel for the bar's one-second delay; it does
        /// nothing in the base class.
        /// </summary>
        public virtual void OnToolTipShown() {
        }

        /// <summary>
        /// Called when the pointer moves to another panel, onto another element, or out of the bar;
        /// it does nothing in the base class.
        /// </summary>
        public virtual void OnToolTipHidden() {
        }
    }
}
