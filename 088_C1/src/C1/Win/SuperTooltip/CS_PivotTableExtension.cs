/*
 * A WinForms label control that treats its Text as HTML and renders it through an HtmlElement held
 * in the element field. Appearance changes go to RefreshStyle with a flag set, which updates or
 * creates a Style. ApplyStyle then builds a fresh element from it, and UpdateText loads the
 * markup, manages image animation, auto-sizes and invalidates. Painting, measuring, export drawing
 * and mouse hit testing all read that one element, offsetting by Padding. Clicks on hyperlinks
 * raise LinkClicked with a C1SuperLabelLinkClickedEventArgs, and hovering picks the cursor from
 * the hit element's style chain.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Framework.Html;
using HtmlElement = C1.Framework.Html.HtmlElement;

namespace C1.Win.SuperTooltip
{
    [DefaultProperty("Text")]
    [DefaultBindingProperty("Text")]
    [ToolboxItem(false)]
    internal class C1SuperLabelBase : Control
    {
        /// <summary>
        /// Win32 window style bits, OR-ed into CreateParams: clip-siblings and clip-children
        /// combined, a thin border for FixedSingle, and a sunken client edge for Fixed3D.
        /// </summary>
        private const int WS_CLIPSIBLINGS_CLIPCHILDREN = 0x06000000;
        private const int WS_BORDER = 0x00800000;
        private const int WS_EX_CLIENTEDGE = 0x00000200;

        /// <summary>
        /// The HTML element used for every layout, paint and hit test; ApplyStyle replaces it on
        /// each style refresh, so nothing should keep a reference to an older one.
        /// </summary>
        private HtmlElement element;
        private BorderStyle borderStyle;
        private Image backgroundImage;
        private BackgroundImageLayout backgroundImageLayout;
        private ImageCollection images;
        /// <summary>
        /// Set only while OnMouseMove assigns a hover cursor, so OnCursorChanged does not record
        /// that cursor as the default.
        /// </summary>
        private bool changingCursor;
        /// <summary>
        /// Cursor to restore when the pointer is not over an element whose style supplies a cursor.
        /// </summary>
        private Cursor defaultCursor;
        private Timer animationTimer;
        /// <summary>
        /// Running frame counter passed to AnimateImages; it only grows while the timer exists.
        /// </summary>
        private int animationFrame;
        /// <summary>
        /// Lazily created by the Renderer property and dropped by ApplyStyle, so it is rebuilt with
        /// current settings.
        /// </summary>
        private HtmlRenderer renderer;
        private bool useMnemonic = true;

        [C1Description("SL.LinkClicked", "Occurs after the user clicks a hyperlink in the label.")]
        public event C1SuperLabelLinkClickedEventHandler LinkClicked;

        public C1SuperLabelBase()
        {
            images = new ImageCollection(this);
            images.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnImagesChanged);
            base.SetStyle(ControlStyles.Selectable, false);
            base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            base.SetStyle(ControlStyles.UserPaint, true);
            base.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            base.SetStyle(ControlStyles.ResizeRedraw, true);
            base.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            AutoSize = false;
            this.BackgroundImageLayout = C1.Win.SuperTooltip.BackgroundImageLayout.TileStretch;
            // Explicit full refresh, so element exists before any member that dereferences it
            // runs; with All flags every style part is set, including the fixed 3-pixel padding.
            this.RefreshStyle(RefreshFlags.All);
            // Captures the initial cursor as the restore target for OnMouseMove.
            this.defaultCursor = Cursor;
        }

        [C1Category("Appearance")]
        [C1Description("SL.BorderStyle", "Gets or sets the type of border around the control.")]
        [Browsable(true)]
        [DefaultValue(BorderStyle.None)]
        public BorderStyle BorderStyle
        {
            get
            {
                return borderStyle;
            }
            set
            {
                if (borderStyle == value)
                {
                    return;
                }
                // UpdateStyles makes WinForms re-read CreateParams so the border bits change,
                // which alters the client area; the size is recomputed afterwards.
                borderStyle = value;
                base.UpdateStyles();
                UpdateControlSize();
            }
        }

        [C1Category("Appearance")]
        [C1Description("SL.Images", "Gets a collection of images that may be shown in the label.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ImageCollection Images
        {
            get
            {
                return images;
            }
            set
            {
                images = value;
            }
        }

        [C1Category("Appearance")]
        [C1Description("SL.UseMnemonic", "Gets or sets whether ampersands (&) are used to indicate the next character is a hot key.")]
        public bool UseMnemonic
        {
            get
            {
                return this.useMnemonic;
            }
            set
            {
                if (this.useMnemonic != value)
                {
                    this.useMnemonic = value;
                    // RefreshStyle has no Mnemonic branch; the flag still leads to ApplyStyle,
                    // which copies useMnemonic into the new element's ShowHotKeys.
                    this.RefreshStyle(RefreshFlags.Mnemonic);
                }
            }
        }

        protected virtual void OnLinkClicked(C1SuperLabelLinkClickedEventArgs e)
        {
            if (LinkClicked != null)
            {
                LinkClicked(this, e);
            }
        }

        public Size Measure()
        {
            using (Graphics graphics = base.CreateGraphics())
            {
                return Measure(graphics);
            }
        }

        /// <summary>
        /// Width and Height of -1 ask for an unconstrained layout; the element keeps those values
        /// after the call.
        /// </summary>
        public Size Measure(Graphics graphics)
        {
            HtmlElement html = element;
            html.Width = html.Height = -1;
            html.Layout(graphics);
            return html.Size;
        }

        public Size Measure(int width)
        {
            using (Graphics graphics = base.CreateGraphics())
            {
                return Measure(graphics, width);
            }
        }

        /// <summary>
        /// Fixes the layout width and leaves the height free, so the result is the wrapped height
        /// at that width, e.g. width 120 gives Size(120-ish, wrapped height).
        /// </summary>
        public Size Measure(Graphics graphics, int width)
        {
            HtmlElement html = element;
            html.Width = width;
            html.Height = -1;
            html.Layout(graphics);
            return html.Size;
        }

        /// <summary>
        /// Compares the target's DPI with the screen DPI taken from the control's own Graphics.
        /// When they match, the element renders directly, clipped to bounds, with its size reset to
        /// -1 and the old clip restored afterwards. Otherwise the renderer path draws from offset 0
        /// and its return value is ignored.
        /// </summary>
        public void DrawToGraphics(Graphics g, Rectangle bounds)
        {
            float screenDpi = 0f;
            using (Graphics screen = base.CreateGraphics())
            {
                screenDpi = screen.DpiX;
            }
            if (g.DpiX == screenDpi)
            {
                Region oldClip = g.Clip;
                g.IntersectClip(bounds);
                HtmlElement html = element;
                html.Width = bounds.Width;
                html.Height = bounds.Height;
                html.Render(g, bounds);
                html.Width = html.Height = -1;
                g.Clip = oldClip;
                return;
            }
            DrawToGraphics(g, (RectangleF)bounds, 0);
        }

        /// <summary>
        /// Paged export: the renderer lays out Text in pixels at the bounds width, returns an image
        /// of the slice starting at offset, and that image is stretched into bounds. The returned
        /// offset is where the next page starts, or int.MaxValue once nextOffset reaches the
        /// renderer's total height. For example, with height 500 a first slice ending at 300
        /// returns 300, and a call from 300 that reaches 500 returns int.MaxValue.
        /// </summary>
        public int DrawToGraphics(Graphics g, RectangleF bounds, int offset)
        {
            // Falls back to black text when the element has no style.
            Brush foreBrush = element.Style != null ? element.Style.ForeBrush : Brushes.Black;
            this.Renderer.LayoutInPixels(Text, Font, foreBrush, (int)bounds.Width);
            int nextOffset = 0;
            Image image = this.Renderer.GetImage(bounds, offset, out nextOffset);
            g.DrawImage(image, bounds);
            if (!(nextOffset < this.Renderer.Height))
            {
                return int.MaxValue;
            }
            return nextOffset;
        }

        /// <summary>
        /// Right-to-left is read only when the renderer is created; a RightToLeft change reaches it
        /// because RefreshStyle calls ApplyStyle, which clears the cached renderer.
        /// </summary>
        private HtmlRenderer Renderer
        {
            get
            {
                if (this.renderer == null)
                {
                    this.renderer = new HtmlRenderer();
                    this.renderer.Rtl = RightToLeft == RightToLeft.Yes;
                }
                return this.renderer;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public object GetInnerElement()
        {
            return element;
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            this.RefreshStyle(RefreshFlags.RightToLeft);
            base.OnRightToLeftChanged(e);
        }

        [C1Category("Layout")]
        [C1Description("SL.AutoSize", "Gets or sets a value indicating whether the control is automatically resized to display its entire contents.")]
        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                if (base.AutoSize != value)
                {
                    base.AutoSize = value;
                    UpdateControlSize();
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("SL.BackgroundImageLayout", "Gets or sets the background image layout as defined in the BackgroundImageLayout enumeration.")]
        [DefaultValue(C1.Win.SuperTooltip.BackgroundImageLayout.TileStretch)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new BackgroundImageLayout BackgroundImageLayout
        {
            get
            {
                return backgroundImageLayout;
            }
            set
            {
                if (value != backgroundImageLayout)
                {
                    backgroundImageLayout = value;
                    this.RefreshStyle(RefreshFlags.BackImageLayout);
                    // The new keyword hides the base property, so the base change event is raised
                    // by hand.
                    base.OnBackgroundImageLayoutChanged(EventArgs.Empty);
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("SL.BackgroundImage", "Gets or sets the background image displayed in the control.")]
        [DefaultValue((string)null)]
        [Browsable(true)]
        public new Image BackgroundImage
        {
            get
            {
                return backgroundImage;
            }
            set
            {
                // Reference comparison: assigning the same Image instance again does not refresh.
                if ((object)backgroundImage != (object)value)
                {
                    backgroundImage = value;
                    this.RefreshStyle(RefreshFlags.BackImage);
                    OnBackgroundImageChanged(EventArgs.Empty);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Content area is the client rectangle shrunk by Padding; with a 100x40 client and
            // padding 5 on every side, rendering uses (5,5,90,30).
            Rectangle bounds = base.ClientRectangle;
            bounds.X = bounds.X + base.Padding.Left;
            bounds.Y = bounds.Y + base.Padding.Top;
            bounds.Width = bounds.Width - (base.Padding.Left + base.Padding.Right);
            bounds.Height = bounds.Height - (base.Padding.Top + base.Padding.Bottom);
            element.Width = bounds.Width;
            element.Render(e.Graphics, bounds);
            base.OnPaint(e);
        }

        /// <summary>
        /// Only responds when this control and every ancestor are enabled and visible and Text
        /// contains the mnemonic for charCode. Because the label is not selectable, focus moves
        /// forward to the next control (tab stops not required, nested, no wrap). True is returned
        /// whenever a parent exists, even if nothing was selected.
        /// </summary>
        protected override bool ProcessMnemonic(char charCode)
        {
            if (this.IsEffectivelyVisible(this) && Control.IsMnemonic(charCode, Text))
            {
                Control parent = base.Parent;
                if (parent != null)
                {
                    if (parent.SelectNextControl(this, true, false, true, false) && !parent.ContainsFocus)
                    {
                        parent.Focus();
                    }
                    return true;
                }
            }
            return false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            UpdateText();
            base.OnTextChanged(e);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            this.RefreshStyle(RefreshFlags.BackColor);
            base.OnBackColorChanged(e);
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            this.RefreshStyle(RefreshFlags.ForeColor);
            base.OnForeColorChanged(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            this.RefreshStyle(RefreshFlags.Font);
            base.OnFontChanged(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            UpdateControlSize();
            base.OnSizeChanged(e);
            // Runs after the base handler and rebuilds the element from the current style, so its
            // layout width follows the new control width.
            ApplyStyle(GetOrCreateStyle());
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            UpdateControlSize();
            base.OnPaddingChanged(e);
        }

        /// <summary>
        /// Hit tests in content coordinates, then scans the hit element and its earlier siblings
        /// backwards. The nearest HyperlinkElement decides: if its Start is set the link's HRef and
        /// Target are reported, otherwise the scan stops with no event. For siblings [link(Start),
        /// text, link(not Start), text2], clicking text2 meets the non-Start link first, so nothing
        /// is raised.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (base.Enabled)
            {
                Point point = new Point(e.X - base.Padding.Left, e.Y - base.Padding.Top);
                Element hit = element.HitTest(point);
                if (hit != null && hit.Parent != null)
                {
                    ElementList siblings = hit.Parent.Children;
                    for (int index = siblings.IndexOf(hit); index >= 0; index--)
                    {
                        HyperlinkElement link = siblings[index] as HyperlinkElement;
                        if (link != null)
                        {
                            if (!link.Start)
                            {
                                break;
                            }
                            C1SuperLabelLinkClickedEventArgs args = new C1SuperLabelLinkClickedEventArgs(e.Button, link.HRef, link.Target);
                            OnLinkClicked(args);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks from the hit element up through its parents and takes the first cursor found in a
        /// RenderStyle; with none, the saved default is restored only if it differs from the
        /// current cursor.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (base.Enabled)
            {
                Cursor cursor = null;
                Point point = new Point(e.X - base.Padding.Left, e.Y - base.Padding.Top);
                for (Element current = element.HitTest(point); current != null; current = current.Parent)
                {
                    Cursor styleCursor = current.RenderStyle.Cursor;
                    if (styleCursor != null)
                    {
                        cursor = styleCursor;
                        break;
                    }
                }
                // Guard around the assignments so OnCursorChanged does not treat a hover cursor as
                // the user's default.
                this.changingCursor = true;
                if (cursor != null)
                {
                    Cursor = cursor;
                }
                else if (Cursor != this.defaultCursor)
                {
                    Cursor = this.defaultCursor;
                }
                this.changingCursor = false;
            }
        }

        /// <summary>
        /// Any cursor set from outside the hover logic becomes the new default.
        /// </summary>
        protected override void OnCursorChanged(EventArgs e)
        {
            base.OnCursorChanged(e);
            if (!this.changingCursor)
            {
                this.defaultCursor = Cursor;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.Style |= WS_CLIPSIBLINGS_CLIPCHILDREN;
                switch (borderStyle)
                {
                    case BorderStyle.FixedSingle:
                        createParams.Style |= WS_BORDER;
                        break;
                    case BorderStyle.Fixed3D:
                        createParams.ExStyle |= WS_EX_CLIENTEDGE;
                        break;
                }
                return createParams;
            }
        }

        /// <summary>
        /// The animation timer is disposed whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.animationTimer != null)
            {
                this.animationTimer.Dispose();
                this.animationTimer = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reuses the element's style when one exists; a newly created style forces every flag, so
        /// it is fully initialized. Each flag updates only its matching style part. Background
        /// layout is mapped only while an image is set; with no image and the BackImage flag the
        /// style's image is cleared. The Padding flag comes only with All, giving a fixed
        /// Thickness(3).
        /// </summary>
        private void RefreshStyle(RefreshFlags flags)
        {
            bool isNew;
            Style style = this.GetStyle(out isNew);
            if (isNew)
            {
                flags = RefreshFlags.All;
            }
            if ((flags & RefreshFlags.BackColor) != 0)
            {
                style.BackBrush = new SolidBrush(BackColor);
            }
            if ((flags & RefreshFlags.ForeColor) != 0)
            {
                style.ForeBrush = new SolidBrush(ForeColor);
            }
            if ((flags & RefreshFlags.Font) != 0)
            {
                style.Font = Font;
            }
            if ((flags & RefreshFlags.Padding) != 0)
            {
                style.Padding = new Thickness(3);
            }
            if (BackgroundImage != null)
            {
                if ((flags & RefreshFlags.BackImage) != 0)
                {
                    style.BackImage = BackgroundImage;
                }
                if ((flags & RefreshFlags.BackImageLayout) != 0)
                {
                    switch (this.BackgroundImageLayout)
                    {
                        case C1.Win.SuperTooltip.BackgroundImageLayout.None:
                            style.BackImageAlignment = ImageAlignment.LeftTop;
                            style.BackImageScaling = ImageScaling.Clip;
                            break;
                        case C1.Win.SuperTooltip.BackgroundImageLayout.Tile:
                            style.BackImageAlignment = ImageAlignment.LeftTop;
                            style.BackImageScaling = ImageScaling.Tile;
                            break;
                        case C1.Win.SuperTooltip.BackgroundImageLayout.Center:
                            style.BackImageAlignment = ImageAlignment.CenterCenter;
                            style.BackImageScaling = ImageScaling.Clip;
                            break;
                        case C1.Win.SuperTooltip.BackgroundImageLayout.Stretch:
                            style.BackImageAlignment = ImageAlignment.LeftTop;
                            style.BackImageScaling = ImageScaling.Stretch;
                            break;
                        case C1.Win.SuperTooltip.BackgroundImageLayout.Zoom:
                            style.BackImageAlignment = ImageAlignment.CenterCenter;
                            style.BackImageScaling = ImageScaling.Scale;
                            break;
                        case C1.Win.SuperTooltip.BackgroundImageLayout.TileStretch:
                            style.BackImageAlignment = ImageAlignment.LeftTop;
                            style.BackImageScaling = ImageScaling.TileStretch;
                            break;
                    }
                }
            }
            else if ((flags & RefreshFlags.BackImage) != 0)
            {
                style.BackImage = null;
            }
            if ((flags & RefreshFlags.RightToLeft) != 0)
            {
                style.RightToLeft = RightToLeft == RightToLeft.Yes;
            }
            ApplyStyle(style);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Style GetOrCreateStyle()
        {
            Style style;
            if (element == null || element.Style == null)
            {
                style = new Style();
            }
            else
            {
                style = element.Style;
                style.EnforceRtl = false;
            }
            return style;
        }

        private Style GetStyle(out bool isNew)
        {
            Style style;
            if (element == null || element.Style == null)
            {
                style = new Style();
                isNew = true;
            }
            else
            {
                style = element.Style;
                style.EnforceRtl = false;
                isNew = false;
            }
            return style;
        }

        /// <summary>
        /// Builds a new element whose width is the control width minus horizontal Margin, or -1
        /// when the width is not positive; e.g. width 100 with margin 3+3 gives 94. The cached
        /// renderer is dropped, and UpdateText reloads the markup into the new element.
        /// </summary>
        protected void ApplyStyle(Style style)
        {
            int width = base.Width > 0 ? base.Width - base.Margin.Horizontal : -1;
            element = new HtmlElement(style, (string)null, style.RightToLeft, width);
            element.ShowHotKeys = this.useMnemonic;
            this.renderer = null;
            UpdateText();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateText()
        {
            if (images != null)
            {
                element.ImageDictionary = images.ToDictionary();
            }
            // An empty Text becomes a non-breaking space, so the element still has content to lay
            // out.
            element.Html = Text.Length > 0 ? Text : "&nbsp;";
            // The 80 ms timer is created and started once while animated images exist, and stopped
            // and disposed as soon as none remain.
            if (element.HasAnimatedImages)
            {
                if (this.animationTimer == null)
                {
                    this.animationTimer = new Timer();
                    this.animationTimer.Interval = 80;
                    this.animationTimer.Tick += new EventHandler(this.OnAnimationTick);
                    this.animationTimer.Start();
                }
            }
            else if (this.animationTimer != null)
            {
                this.animationTimer.Stop();
                this.animationTimer.Dispose();
                this.animationTimer = null;
            }
            UpdateControlSize();
            base.Invalidate();
        }

        private void OnAnimationTick(object sender, EventArgs e)
        {
            element.AnimateImages(this.animationFrame++);
            base.Invalidate();
        }

        /// <summary>
        /// Recursive: a control counts as visible only if it and every ancestor up to the root are
        /// both Enabled and Visible.
        /// </summary>
        private bool IsEffectivelyVisible(Control control)
        {
            if (!control.Enabled || !control.Visible)
            {
                return false;
            }
            return control.Parent == null || this.IsEffectivelyVisible(control.Parent);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateControlSize()
        {
            if (AutoSize)
            {
                using (Graphics graphics = base.CreateGraphics())
                {
                    HtmlElement html = element;
                    html.Width = html.Height = -1;
                    html.Layout(graphics);
                    int extraWidth = base.Padding.Horizontal + base.Width - base.ClientSize.Width;
                    int extraHeight = base.Padding.Vertical + base.Height - base.ClientSize.Height;
                    Size size = html.Size;
                    size.Width += extraWidth;
                    size.Height += extraHeight;
                    // Docked sides keep the dimension that the docking fixes: Top/Bottom keep the
                    // width, Left/Right keep the height, and Fill keeps the whole size.
                    switch (Dock)
                    {
                        case DockStyle.Top:
                        case DockStyle.Bottom:
                            size.Width = base.Width;
                            break;
                        case DockStyle.Left:
                        case DockStyle.Right:
                            size.Height = base.Height;
                            break;
                        case DockStyle.Fill:
                            size = base.Size;
                            break;
                        default:
                            int maxWidth = MaximumSize.Width;
                            // When the natural width exceeds MaximumSize.Width, layout is redone
                            // at that limit minus the extra width so the text wraps. For example,
                            // max 200 with extra 8 lays out at 192 and then adds 8 back.
                            if (maxWidth > 0 && size.Width > maxWidth)
                            {
                                html.Height = -1;
                                html.Width = maxWidth - extraWidth;
                                html.Layout(graphics);
                                size = html.Size;
                                size.Width += extraWidth;
                                size.Height += extraHeight;
                            }
                            break;
                    }
                    // Differences of up to 2 pixels in width or 1 in height are ignored. This lets
                    // the chain Size → OnSizeChanged → ApplyStyle → UpdateText → UpdateControlSize
                    // settle instead of resizing again.
                    if (Math.Abs(base.Width - size.Width) > 2 || Math.Abs(base.Height - size.Height) > 1)
                    {
                        base.Size = size;
                    }
                }
            }
        }

        /// <summary>
        /// Any change to the image collection reloads the text, so image references pick up the new
        /// dictionary.
        /// </summary>
        private void OnImagesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateText();
        }

        /// <summary>
        /// Bit flags that select which style parts RefreshStyle updates; All is -1 so every bit is
        /// set.
        /// </summary>
        [Flags]
        private enum RefreshFlags : int
        {
            None = 0,
            BackColor = 1,
            ForeColor = 2,
            Font = 4,
            BackImage = 8,
            BackImageLayout = 16,
            RightToLeft = 32,
            Mnemonic = 64,
            Padding = 128,
            All = -1,
        }
    }

    /// <summary>
    /// Event data for LinkClicked: the mouse button that was pressed and the HRef and Target of the
    /// hyperlink element found by OnMouseDown.
    /// </summary>
    public class C1SuperLabelLinkClickedEventArgs : EventArgs
    {
        private MouseButtons button;
        private string hRef;
        private string target;

        public C1SuperLabelLinkClickedEventArgs(MouseButtons button, string hRef, string target)
        {
            this.button = button;
            this.hRef = hRef;
            this.target = target;
        }

        public MouseButtons Button
        {
            get
            {
                return this.button;
            }
        }

        public string HRef
        {
            get
            {
                return this.hRef;
            }
        }

        public string Target
        {
            get
            {
                return this.target;
            }
        }
    }
}
