/*
 * Represents one caption button of a RibbonForm (help, minimize, maximize or close) and handles
 * its layout, visual state and painting. The expected order is: UpdateBounds places the button and
 * settles its visibility and enabled flags, UpdateState turns the form's hovered and pressed
 * button into a visual state, and DrawButton paints against a given origin. Each step relies on
 * what the previous one stored in the fields. The button owns its cached path icon renderer and
 * releases it in Dispose. ExpiredLicense derives from it for the MDI child row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class FormButton : IDisposable
    {
        #region ** fields

        /// <summary>
        /// The owning form; every layout, state and color decision reads its flags and theme.
        /// </summary>
        private readonly RibbonForm form;
        private readonly FormButtonStyle buttonStyle;
        private bool isVisible;
        private bool isEnabled;
        private Rectangle bounds;
        /// <summary>
        /// Offsets relative to the layout rectangle. DrawButton reads them, and FormTitle2 uses
        /// OffsetX to find where the caption text must stop.
        /// </summary>
        private int offsetX;
        private int offsetY;
        /// <summary>
        /// Visual state encoded as TextSelectionMode: None is normal, Word is hovered, Line is
        /// disabled or inactive, and All is pressed.
        /// </summary>
        private TextSelectionMode state;
        /// <summary>
        /// The cached vector icon, its renderer, and the glyph they were built for. They are used
        /// only when the theme has no prebuilt colored glyph.
        /// </summary>
        private C1PathIcon pathIcon;
        private PathIconRenderer renderer;
        private StyleGlyph glyph;
        /// <summary>
        /// Guards Dispose so the renderer is released only once.
        /// </summary>
        private bool disposed;

        #endregion

        #region ** constructor

        public FormButton(RibbonForm main, FormButtonStyle style)
        {
            this.form = main;
            this.buttonStyle = style;
        }

        #endregion

        #region ** properties

        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }

            protected set
            {
                this.isVisible = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            protected set
            {
                this.isEnabled = value;
            }
        }

        public Rectangle Bounds
        {
            get
            {
                return this.bounds;
            }

            protected set
            {
                this.bounds = value;
            }
        }

        public int OffsetX
        {
            get
            {
                return offsetX;
            }

            protected set
            {
                offsetX = value;
            }
        }

        public int OffsetY
        {
            get
            {
                return offsetY;
            }

            protected set
            {
                offsetY = value;
            }
        }

        protected RibbonForm Form
        {
            get
            {
                return form;
            }
        }

        protected FormButtonStyle ButtonStyle
        {
            get
            {
                return buttonStyle;
            }
        }

        protected TextSelectionMode State
        {
            get
            {
                return state;
            }

            // Only UpdateState changes the state, so derived classes can read it but not set it.
            private set
            {
                state = value;
            }
        }

        protected PathIconRenderer Renderer
        {
            get
            {
                return this.renderer;
            }

            // Derived classes replace the renderer through this setter and must dispose the
            // previous one themselves, as ExpiredLicense does.
            set
            {
                this.renderer = value;
            }
        }

        protected C1PathIcon PathIcon
        {
            get
            {
                return this.pathIcon;
            }

            set
            {
                this.pathIcon = value;
            }
        }

        protected StyleGlyph Glyph
        {
            get
            {
                return this.glyph;
            }

            set
            {
                this.glyph = value;
            }
        }

        #endregion

        #region ** private methods

        internal bool UpdateState()
        {
            // A hidden button keeps its old state and reports no change.
            if (!this.IsVisible)
                return false;

            // The old state is kept so the method can report whether a repaint is needed.
            TextSelectionMode hoverState = this.State;

            this.State = TextSelectionMode.None;

            // Checks run in priority order: disabled wins, then pressed while hovered, then
            // hovered with no button pressed, then an inactive window; otherwise the state is
            // None.
            if (!this.IsEnabled)
            {
                this.State = TextSelectionMode.Line;
            }
            else if (this.Form.PressedButton == this.ButtonStyle && this.Form.HoveredButton == this.ButtonStyle)
            {
                // Pressed shows only while the pointer is still over the same button; dragging off
                // it falls through to the later checks.
                this.State = TextSelectionMode.All;
            }
            else if (this.Form.PressedButton == 0 && this.Form.HoveredButton == this.ButtonStyle)
            {
                // A PressedButton of 0 means no button is pressed. While another button is held
                // down, hovering this one does not highlight it.
                this.State = TextSelectionMode.Word;
            }
            else if (!this.Form.IsWindowActive)
            {
                this.State = TextSelectionMode.Line;
            }

            // Example: moving the mouse onto an enabled button of an active window changes None to
            // Word and returns true.
            return this.State != hoverState;
        }

        // Updates the layout.
        internal virtual bool UpdateBounds(Rectangle rect)
        {
            int xOffset, yOffset;
            // Both offsets start at the frame inset, and the vertical button offset is skipped
            // when the form is maximized.
            xOffset = yOffset = this.Form.GetFrameInset();
            int buttonWidth, buttonHeight;

            StyleConstSet scs = this.Form.RibbonStyle.ConstSet;
            if (this.Form.CurrentWindowState != FormWindowState.Maximized)
                yOffset += this.Form.LogicalToDeviceUnits(scs[StyleConst.FormButtonOffsetY]);

            buttonWidth = this.Form.LogicalToDeviceUnits(scs[StyleConst.FormButtonWidth]);
            buttonHeight = this.Form.LogicalToDeviceUnits(scs[StyleConst.FormButtonHeight]);

            int x;
            int y = rect.Y + yOffset;
            // RTL lays slots from the left edge: Close at the inset, Maximize and Help one width
            // right, Minimize two widths right. Example: rect.X 0, inset 8 and width 46 give Close
            // 8, Maximize 54, Minimize 100.
            if (this.Form.IsRtlLayout)
            {
                x = rect.X + xOffset;
                switch (this.ButtonStyle)
                {
                    case FormButtonStyle.Help:
                        x += buttonWidth;
                        break;
                    case FormButtonStyle.Minimize:
                        x += (buttonWidth * 2);
                        break;
                    case FormButtonStyle.Maximize:
                        x += buttonWidth;
                        break;
                }
            }
            else
            {
                // Left-to-right counts back from the right edge. Example: rect.X 0, width 800,
                // inset 8, button width 46: Minimize 654, Maximize 700, Close 746. Help takes
                // Maximize's slot, which is free whenever Help is visible.
                x = rect.X + rect.Width - xOffset;
                switch (this.ButtonStyle)
                {
                    case FormButtonStyle.Help:
                        x -= buttonWidth * 2;
                        break;
                    case FormButtonStyle.Minimize:
                        x -= buttonWidth * 3;
                        break;
                    case FormButtonStyle.Maximize:
                        x -= buttonWidth * 2;
                        break;
                    case FormButtonStyle.Close:
                        x -= buttonWidth;
                        break;
                }
            }
            // Record the offsets calculated anyway.
            this.OffsetX = x - rect.X;
            this.OffsetY = y - rect.Y;
            // Written through the field. The offsets above are relative to rect, while Bounds is
            // absolute.
            this.bounds = new Rectangle(x, y, buttonWidth, buttonHeight);

            // Properties.
            bool oldVisible = this.IsVisible;
            bool oldEnabled = this.IsEnabled;
            // Flags start false, so any unmatched style ends up hidden and disabled.
            this.IsVisible = false;
            this.IsEnabled = false;
            switch (this.ButtonStyle)
            {
                case FormButtonStyle.Help:
                    // Help shows only when the form enables its help button and has neither a
                    // minimize nor a maximize box, which is why it can share Maximize's slot.
                    if (((System.Windows.Forms.Form)this.Form).HelpButton && !this.Form.MinimizeBox && !this.Form.MaximizeBox)
                    {
                        this.IsVisible = true;
                        this.IsEnabled = true;
                    }
                    break;
                case FormButtonStyle.Minimize:
                    // Minimize and Maximize are both shown if either box is on; the missing one is
                    // drawn disabled.
                    if (this.Form.MinimizeBox)
                    {
                        this.IsVisible = true;
                        this.IsEnabled = true;
                    }
                    else if (this.Form.MaximizeBox)
                    {
                        this.IsVisible = true;
                        this.IsEnabled = false;
                    }
                    break;
                case FormButtonStyle.Maximize:
                    if (this.Form.MaximizeBox)
                    {
                        this.IsVisible = true;
                        this.IsEnabled = true;
                    }
                    else if (this.Form.MinimizeBox)
                    {
                        this.IsVisible = true;
                        this.IsEnabled = false;
                    }
                    break;
                case FormButtonStyle.Close:
                    this.IsVisible = true;
                    // Close is always shown, but it is enabled only when the form allows closing.
                    this.IsEnabled = this.Form.AllowsClose;
                    break;
            }
            // Hiding system buttons hides every button but leaves IsEnabled as computed.
            if (!this.Form.ShowsSystemButtons)
            {
                this.IsVisible = false;
            }

            // Returns true only when visibility or the enabled state changed, not on a mere move.
            return ((this.IsVisible != oldVisible) || (this.IsEnabled != oldEnabled));
        }

        // Draws the button.
        internal virtual void DrawButton(Graphics g, int x, int y)
        {
            if (!this.IsVisible)
                return;

            // Glyph style.
            StyleGlyph gStyle = StyleGlyph.None;
            // Close gets the close glyph. Minimize while minimized, or Maximize while maximized,
            // gets the restore glyph; otherwise each button gets its own glyph, and any other
            // style gets None.
            if (this.ButtonStyle == FormButtonStyle.Close)
            {
                gStyle = StyleGlyph.CloseButton;
            }
            else if (this.ButtonStyle == FormButtonStyle.Minimize && this.Form.CurrentWindowState == FormWindowState.Minimized ||
                     this.ButtonStyle == FormButtonStyle.Maximize && this.Form.CurrentWindowState == FormWindowState.Maximized)
            {
                gStyle = StyleGlyph.RestoreButton;
            }
            else if (this.ButtonStyle == FormButtonStyle.Minimize)
            {
                gStyle = StyleGlyph.MinimizeButton;
            }
            else if (this.ButtonStyle == FormButtonStyle.Maximize)
            {
                gStyle = StyleGlyph.MaximizeButton;
            }
            else if (this.ButtonStyle == FormButtonStyle.Help)
            {
                gStyle = StyleGlyph.HelpButton;
            }

            // Glyph color.
            Color color = Color.Empty;
            IBrushProvider bp = null;

            RibbonThemeStyle ribbonStyle = this.Form.RibbonStyle;
            // Word picks normal or alternate hover colors and brushes by ShowsKeyTips, with
            // separate ones for Close. Only Word and All set a background brush.
            switch (this.State)
            {
                case TextSelectionMode.None:
                    color = ribbonStyle.ColorSet[StyleColor.FormActiveGlyph];
                    break;
                case TextSelectionMode.Word:
                    if (this.ButtonStyle == FormButtonStyle.Close)
                    {
                        color = ribbonStyle.ColorSet[this.Form.ShowsKeyTips ? StyleColor.FormHoverCloseGlyph : StyleColor.FormHoverCloseGlyphAlt];
                        bp = ribbonStyle.BrushSet.GetBrushProvider(this.Form.ShowsKeyTips ? StyleBrush.FormHoverCloseButton : StyleBrush.FormHoverCloseButtonAlt);
                    }
                    else
                    {
                        color = ribbonStyle.ColorSet[this.Form.ShowsKeyTips ? StyleColor.FormHoverGlyph : StyleColor.FormHoverGlyphAlt];
                        bp = ribbonStyle.BrushSet.GetBrushProvider(this.Form.ShowsKeyTips ? StyleBrush.FormHoverButton : StyleBrush.FormHoverButtonAlt);
                    }
                    break;
                case TextSelectionMode.Line:
                    // Line stands for both disabled buttons and enabled buttons on an inactive
                    // window; IsEnabled tells them apart.
                    color = ribbonStyle.ColorSet[this.IsEnabled ? StyleColor.FormCaptionGlyph : StyleColor.FormInactiveGlyph];
                    break;
                case TextSelectionMode.All:
                    if (this.ButtonStyle == FormButtonStyle.Close)
                    {
                        color = ribbonStyle.ColorSet[StyleColor.FormPressedCloseButton];
                        bp = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormPressedCloseButton);
                    }
                    else
                    {
                        color = ribbonStyle.ColorSet[StyleColor.FormPressedGlyph];
                        bp = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                    }
                    break;
            }

            // In RTL the x origin is negated, so the button lands at OffsetX + x.
            if (this.Form.IsRtlLayout)
            {
                x = -x;
            }

            // Draw button.
            Rectangle r = new Rectangle(this.OffsetX - x, this.OffsetY - y, this.bounds.Width, this.bounds.Height);

            // Background color.
            if (bp != null)
            {
                // The brush is disposed after filling only when the provider asks for it;
                // otherwise the provider keeps ownership.
                Brush backBrush = bp.GetBrush(r);
                if (backBrush != null)
                {
                    g.FillRectangle(backBrush, r);

                    if (bp.DisposeBrushAfterUse)
                    {
                        backBrush.Dispose();
                    }
                }
            }

            // Button symbol.
            Image img = ribbonStyle.GlyphSet.GetColored(gStyle, color, this.Form.IsRtlLayout);

            // A null prebuilt glyph falls back to a vector path icon rendered with this color and
            // DPI.
            if (img == null)
            {
                // The icon is rebuilt only on a glyph change, and the old renderer is disposed
                // first. The renderer is created for 96 DPI and then given the device DPI below.
                if (this.glyph != gStyle)
                {
                    this.glyph = gStyle;
                    this.pathIcon = ribbonStyle.GlyphSet.CreateIcon(gStyle);
                    if (this.renderer != null)
                        this.renderer.Dispose();
                    this.renderer = new PathIconRenderer(this.pathIcon, 96);
                }
                renderer.Color = color;
                renderer.DeviceDpi = Form.DeviceDpi;
                // Mirroring applies only when RightToLeftLayout is on and RightToLeft is Yes.
                renderer.RightToLeft = Form.RightToLeftLayout && Form.RightToLeft == RightToLeft.Yes;

                // The path icon size is logical, so it is scaled before centering. Example: r 46
                // wide at X 746 and a 10-pixel icon give (46 - 10) / 2 + 746 = 764.
                Size size = Form.LogicalToDeviceUnits(this.pathIcon.Size);
                if (this.renderer != null)
                {
                    img = renderer.GetImage();
                    if (img != null)
                    {
                        g.DrawImage(img, (r.Width - size.Width) / 2 + r.X, (r.Height - size.Height) / 2 + r.Y, size.Width, size.Height);
                        // Returns after drawing; if GetImage gives null, nothing is drawn.
                        return;
                    }
                }
            }
            else
            {
                // A prebuilt glyph uses the glyph set's size, which is not DPI-scaled here.
                Size size = ribbonStyle.GlyphSet.GetSize(gStyle);
                g.DrawImage(img, (r.Width - size.Width) / 2 + r.X, (r.Height - size.Height) / 2 + r.Y, size.Width, size.Height);
            }
        }

        #endregion

        #region IDisposable interface ===================================================

        public void Dispose()
        {
            // Disposes managed resources and tells the garbage collector that no finalizer run is
            // needed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing.
            if (this.disposed) return;

            if (disposing)
            {
                // Only the renderer is released, and only when called from Dispose rather than a
                // finalizer.
                if (this.renderer != null)
                    this.renderer.Dispose();
            }
            this.disposed = true;
        }

        #endregion
    }
}
