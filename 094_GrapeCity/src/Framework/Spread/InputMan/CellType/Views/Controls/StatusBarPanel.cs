/*
 * Holds one status-bar panel's settings and content, and does the per-panel work for the bar:
 * drawing its border and text, measuring its content and positioning element content. A panel
 * reaches its bar through Owner.Owner, that is, the collection and then the StatusBar. With no bar
 * attached, setters only store values, and bounds and drawing fall back to empty results.
 * Size-related changes ask the bar to relayout and repaint, while a visual-only change sets Dirty,
 * which asks the bar to redraw just this panel. Content that is an IElement joins the bar's
 * Children and is placed by Layout; any other content is drawn as its ToString text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using FarPoint.Win;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using Design = GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using RenderPane = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.StatusBarRender.PaneRender;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    #region StatusBarPanel
    [Serializable]
    internal class StatusBarPanel
    {
        #region Fields
        /// <summary>
        /// Not serialized, so a deserialized panel has no collection until it is added to one
        /// again.
        /// </summary>
        [NonSerialized]
        private StatusBarPanelCollection _owner;

        private StatusBarPanelAutoSize _autoSize;
        private StatusBarPanelBorderStyle _borderStyle;
        private System.Drawing.ContentAlignment _contentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
        private object _content;
        private int _width = 100;
        private int _minWidth = 10;
        private string _toolTipText = string.Empty;

        [NonSerialized]
        private Boolean _dirty = true;
        #endregion

        #region Ctors
        public StatusBarPanel()
        {
        }

        public StatusBarPanel(object content)
        {
            this._content = content;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Only a change from false to true requests a redraw, through the bar's RefreshPanel;
        /// setting it to false, or to true when it is already true, only stores the value. The
        /// field starts as true.
        /// </summary>
        [Browsable(false)]
        protected internal bool Dirty
        {
            get { return _dirty; }
            set
            {
                if (_dirty != value)
                {
                    _dirty = value;
                    if (!_dirty)
                        return;
                    if (this.Owner == null || this.Owner.Owner == null)
                        return;
                    Owner.Owner.RefreshPanel(this);
                }
            }
        }

        public StatusBarPanelCollection Owner
        {
            get { return this._owner; }
            set
            {
                this._owner = value;
            }
        }
        #endregion

        #region Publiced Properties
        public StatusBarPanelAutoSize AutoSize
        {
            get { return _autoSize; }
            set
            {
                // A changed mode needs a full relayout because OnLayout works out every width from
                // AutoSize.
                if (_autoSize != (StatusBarPanelAutoSize)value)
                {
                    _autoSize = (StatusBarPanelAutoSize)value;
                    if (this.Owner == null || this.Owner.Owner == null)
                        return;
                    Owner.Owner.PerformLayout();
                    Owner.Owner.Refresh();
                }
            }
        }

        [DefaultValue((object)StatusBarPanelBorderStyle.None)]
        public StatusBarPanelBorderStyle BorderStyle
        {
            get { return this._borderStyle; }
            set
            {
                // The border changes both the measured width of Contents panels and the inset of
                // the content, so it triggers a relayout rather than only a panel redraw.
                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    if (this.Owner == null || this.Owner.Owner == null)
                        return;
                    Owner.Owner.PerformLayout();
                    Owner.Owner.Refresh();
                }
            }
        }

        /// <summary>
        /// Based on Content alone: any IElement is element content, and everything else, including
        /// null, is object content drawn as text.
        /// </summary>
        public virtual StatusBarPanelContentStyle ContentStyle
        {
            get
            {
                if (this.Content is IElement)
                    return StatusBarPanelContentStyle.ElementContent;
                return StatusBarPanelContentStyle.ObjectContent;
            }
        }

        public object Content
        {
            get { return this._content; }
            set
            {
                if (_content != value)
                {
                    // Order matters here: ContentStyle is read from the current content, so the
                    // old element must leave the bar's Children before _content changes, and the
                    // new one is added after.
                    if (ContentStyle == StatusBarPanelContentStyle.ElementContent)
                    {
                        if (this.Owner != null && this.Owner.Owner != null)
                            Owner.Owner.Children.Remove(Content as IElement);
                    }

                    _content = value;

                    if (ContentStyle == StatusBarPanelContentStyle.ElementContent)
                    {
                        if (this.Owner != null && this.Owner.Owner != null)
                            Owner.Owner.Children.Add(Content as IElement);
                    }

                    // Only this panel's element is repositioned and redrawn; the bar's OnLayout is
                    // not run, so panel widths stay as they were.
                    if (this.Owner != null && this.Owner.Owner != null)
                    {
                        this.Layout();
                        this.Dirty = true;
                    }
                }
            }
        }

        [DefaultValue((object)System.Drawing.ContentAlignment.MiddleLeft)]
        public ContentAlignment ContentAlignment
        {
            get { return this._contentAlignment; }
            set
            {
                if (_contentAlignment != (System.Drawing.ContentAlignment)value)
                {
                    _contentAlignment = (System.Drawing.ContentAlignment)value;
                    // Alignment affects only drawing, so a single-panel redraw through Dirty is
                    // enough.
                    this.Dirty = true;
                }
            }
        }

        [DefaultValue((int)100)]
        public int Width
        {
            get { return this._width; }
            set
            {
                if (_width != value)
                {
                    // Width may not go below MinWidth. The check runs before the value is stored,
                    // so a rejected value leaves the old width in place.
                    if (MinWidth > value)
                        throw new ArgumentException("Width must be greater than MinWith");
                    _width = value;
                    if (this.Owner == null || this.Owner.Owner == null)
                        return;
                    Owner.Owner.PerformLayout();
                    Owner.Owner.Refresh();
                }
            }
        }

        [DefaultValue((int)10)]
        public int MinWidth
        {
            get { return this._minWidth; }
            set
            {
                // Raising MinWidth above the current Width pulls Width up to match through the
                // Width setter, which passes its own check because MinWidth is already stored.
                // Lowering MinWidth leaves Width unchanged.
                if (_minWidth != value)
                {
                    _minWidth = value;
                    if (MinWidth > Width)
                    {
                        Width = MinWidth;
                        if (this.Owner == null || this.Owner.Owner == null)
                            return;
                        Owner.Owner.PerformLayout();
                        Owner.Owner.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Only stored here; the base ShowToolTip does not read it.
        /// </summary>
        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value; }
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Bounds in the bar's client coordinates, recomputed from the panel widths on each call;
        /// Rectangle.Empty when the panel is not attached to a bar.
        /// </summary>
        public Rectangle GetBounds()
        {
            if (this.Owner != null && this.Owner.Owner != null)
                return Owner.Owner.GetPanelRectangle(this);
            return Rectangle.Empty;
        }

        /// <summary>
        /// Grows the rectangle (toOutside) or shrinks it by the border thickness on every side: one
        /// pixel for Raised and Sunken, none otherwise. For example, a 100x20 Sunken rectangle at
        /// (0,0) shrinks to 98x18 at (1,1).
        /// </summary>
        public System.Drawing.Rectangle AdjustRectangle(System.Drawing.Rectangle rect, Boolean toOutside)
        {
            int delta = 0;
            switch (BorderStyle)
            {
                case StatusBarPanelBorderStyle.None: delta = 0; break;
                case StatusBarPanelBorderStyle.Raised: delta = 1; break;
                case StatusBarPanelBorderStyle.Sunken: delta = 1; break;
            }

            if (!toOutside)
                delta = -delta;


            System.Drawing.Rectangle ret = rect;
            ret.Inflate(delta, delta);
            return ret;

        }

        public virtual void Draw(Design.PaintEventArgs e)
        {
            Rectangle rect = this.GetBounds();
            // Only borderless panels use the themed pane renderer, and only when attached, because
            // the theme comes from the bar. Raised and Sunken draw the same 3D border with the two
            // system colours swapped.
            if (BorderStyle == StatusBarPanelBorderStyle.None && Owner != null && Owner.Owner != null)
            {
                Design.Themes.Theme theme = Owner.Owner.UITheme.CreateTheme(Owner.Owner);
                RenderPane pane = new RenderPane(theme, Design.Renders.ComponentState.Normal);
                // The last panel leaves out its right edge when it reaches the right side of the
                // bar's padded client area, as a spring panel that fills the rest of the width
                // does.
                if (Owner != null && Owner.Owner != null && Owner.IndexOf(this) == Owner.Count - 1)
                {
                    if (rect.Right >= Owner.Owner.ClientRectangle.Right - Owner.Owner.Padding.Right)
                        pane.ShouldDrawRightEdge = false;
                }
                pane.Draw(e.Context.GdiplusGraphics, rect);
            }
            else if (BorderStyle == StatusBarPanelBorderStyle.Raised)
                Design.Renders.ComponentRender.DrawBorder3D(e.Context.GdiplusGraphics, System.Drawing.SystemColors.ControlLightLight, System.Drawing.SystemColors.ControlDark, rect);
            else if (BorderStyle == StatusBarPanelBorderStyle.Sunken)
                Design.Renders.ComponentRender.DrawBorder3D(e.Context.GdiplusGraphics, System.Drawing.SystemColors.ControlDark, System.Drawing.SystemColors.ControlLightLight, rect);

            // Element content is not drawn here; the bar paints it as a child element.
            if (ContentStyle == StatusBarPanelContentStyle.ObjectContent)
            {
                if (Content == null)
                    return;
                if (this.Owner == null || this.Owner.Owner == null)
                    return;

                // Text sits inside the border and two more pixels in from each side, drawn with
                // the bar's font and fore colour.
                System.Drawing.Rectangle r = AdjustRectangle(rect, false);
                r.Inflate(-2, 0);

                Design.Renders.TextFormat format = new Design.Renders.TextFormat();
                format.WordWrap = false;
                format.Multiline = true;
                Design.Renders.TextRender.Draw(e.Context.GdiplusGraphics, Content.ToString(), Owner.Owner.Font, r, ContentAlignment, format, Owner.Owner.ForeColor);

            }
        }

        /// <summary>
        /// Places the element content's visual inside the panel bounds minus the border; object
        /// content needs no placing. It must run after the widths are final, as it does in
        /// StatusBar.OnLayout.
        /// </summary>
        public virtual void Layout()
        {
            if (ContentStyle == StatusBarPanelContentStyle.ElementContent)
            {
                IVisual visual = (Content as IElement).Query<IVisual>();
                if (visual != null)
                {
                    System.Drawing.Rectangle r = AdjustRectangle(GetBounds(), false);
                    visual.Location = r.Location;
                    visual.Size = r.Size;
                }
            }
        }

        /// <summary>
        /// Content size without the border: measured text with no word wrapping for object content,
        /// or the visual's current size for element content. Returns Size.Empty for null content, a
        /// panel without a bar, or an element with no IVisual. OnLayout uses it for Contents
        /// sizing.
        /// </summary>
        public virtual Size CalculateContentSize()
        {
            if (ContentStyle == StatusBarPanelContentStyle.ObjectContent)
            {
                if (Content != null && Owner != null && Owner.Owner != null)
                {
                    Design.Renders.TextFormat format = new Design.Renders.TextFormat();
                    format.WordWrap = false;
                    format.Multiline = true;
                    return Design.Renders.TextRender.Measure(Content.ToString(), Owner.Owner.Font, format);
                }
            }
            else
            {
                IVisual visual = (Content as IElement).Query<IVisual>();
                if (visual != null)
                {
                    return visual.Size;
                }
                return Size.Empty;
            }

            return Size.Empty;
        }

        /// <summary>
        /// Both tooltip hooks are empty virtual methods here; the bar's mouse handling and timer
        /// call them.
        /// </summary>
        public virtual void ShowToolTip()
        {
        }

        public virtual void HideToolTip()
        {
        }

        #endregion
    }
    #endregion
}
