/*
 * Lays out and paints the minimize, restore and close buttons of an MDI child, which sit in a row
 * under the form's own caption. It reuses FormButton's state logic and glyph cache. UpdateBounds
 * places each button and sets its visibility and enabled flags, the inherited UpdateState maps
 * hover and press to a state, and DrawButton paints the background and glyph for that state. Sizes
 * come from the MDI theme constants instead of the caption button ones.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class ExpiredLicense : FormButton
    {
        #region ** constructor

        public ExpiredLicense(RibbonForm main, FormButtonStyle style)
            : base(main, style)
        {
        }

        #endregion

        #region ** private methods

        // Updates the layout.
        internal override bool UpdateBounds(Rectangle rect)
        {
            int xOffset, yOffset;
            // Both offsets start at the frame inset. y then grows by the button offset (skipped
            // when maximized) and by the caption height, which pushes the row below the form's
            // title bar.
            xOffset = yOffset = this.Form.GetFrameInset();
            int buttonWidth, buttonHeight;

            StyleConstSet scs = this.Form.RibbonStyle.ConstSet;
            if (this.Form.CurrentWindowState != FormWindowState.Maximized)
                yOffset += this.Form.LogicalToDeviceUnits(scs[StyleConst.FormButtonOffsetY]);
            yOffset += this.Form.LogicalToDeviceUnits(scs[StyleConst.FormTitleHeight]);

            // Each slot is one MDI child button wide and one MDI title row tall.
            buttonWidth = this.Form.LogicalToDeviceUnits(scs[StyleConst.MdiChildButtonWidth]);
            buttonHeight = this.Form.LogicalToDeviceUnits(scs[StyleConst.MdiFormTitleHeight]);

            int x;
            int y = rect.Y + yOffset;
            // RTL counts slots from the left edge: Close at the inset, Restore one width right,
            // Minimize two widths right. Example: rect.X 0, inset 8 and width 30 give 8, 38 and
            // 68.
            if (this.Form.IsRtlLayout)
            {
                x = rect.X + xOffset;
                switch (this.ButtonStyle)
                {
                    case FormButtonStyle.MinimizeChild:
                        x += (buttonWidth * 2);
                        break;
                    case FormButtonStyle.RestoreChild:
                        x += buttonWidth;
                        break;
                    case FormButtonStyle.CloseChild:
                        break;
                }
            }
            else
            {
                // Left-to-right counts back from the right edge. Example: rect.X 0, width 800,
                // inset 8, button width 30: Minimize at 702, Restore at 732, Close at 762, each
                // ending where the next begins.
                x = rect.X + rect.Width - xOffset;
                switch (this.ButtonStyle)
                {
                    case FormButtonStyle.MinimizeChild:
                        x -= buttonWidth * 3;
                        break;
                    case FormButtonStyle.RestoreChild:
                        x -= buttonWidth * 2;
                        break;
                    case FormButtonStyle.CloseChild:
                        x -= buttonWidth;
                        break;
                }
            }
            // Record the offsets calculated anyway.
            this.OffsetX = x - rect.X;
            // The offsets are relative to rect so DrawButton can place the button against any
            // origin, while Bounds keeps the absolute rectangle.
            this.OffsetY = y - rect.Y;
            this.Bounds = new Rectangle(x, y, buttonWidth, buttonHeight);

            // Properties.
            bool oldVisible = this.IsVisible;
            bool oldEnabled = this.IsEnabled;
            // Flags start false, so any style other than the three child styles ends up hidden and
            // disabled.
            this.IsVisible = false;
            this.IsEnabled = false;
            switch (this.ButtonStyle)
            {
                case FormButtonStyle.MinimizeChild:
                    this.IsVisible = true;
                    // Minimize is always shown in the child row, but it is enabled only when the
                    // active MDI child allows minimizing. Restore and Close are always enabled.
                    if (this.Form.ActiveMdiChild.MinimizeBox)
                        this.IsEnabled = true;
                    break;
                case FormButtonStyle.RestoreChild:
                    this.IsVisible = true;
                    this.IsEnabled = true;
                    break;
                case FormButtonStyle.CloseChild:
                    this.IsVisible = true;
                    this.IsEnabled = true;
                    break;
            }
            // Hiding system buttons hides the whole row but keeps the enabled flag as computed.
            if (!this.Form.ShowsSystemButtons)
            {
                this.IsVisible = false;
            }

            // Returns true only when visibility or the enabled state changed, so a mere move
            // reports no change.
            return ((this.IsVisible != oldVisible) || (this.IsEnabled != oldEnabled));
        }

        // Draws the button.
        internal override void DrawButton(Graphics g, int x, int y)
        {
            if (!this.IsVisible)
                return;

            StyleGlyph gStyle = StyleGlyph.None;
            if (this.ButtonStyle == FormButtonStyle.CloseChild) gStyle = StyleGlyph.CloseButton;

            // RestoreChild always uses the restore glyph, whatever the window state.
            if (this.ButtonStyle == FormButtonStyle.RestoreChild)
                gStyle = StyleGlyph.RestoreButton;
            else if (this.ButtonStyle == FormButtonStyle.MinimizeChild)
                gStyle = StyleGlyph.MinimizeButton;

            Color color = Color.Empty;
            IBrushProvider bp = null;

            RibbonThemeStyle ribbonStyle = this.Form.RibbonStyle;
            // The state set by UpdateState picks the colors: None is the normal look, Word is
            // hover with nothing pressed, Line is a disabled button or an inactive window, and All
            // is pressed.
            switch (this.State)
            {
                case TextSelectionMode.None:
                    color = ribbonStyle.ColorSet[StyleColor.FormActiveGlyph];
                    break;
                case TextSelectionMode.Word:
                    if (this.ButtonStyle == FormButtonStyle.CloseChild)
                    {
                        // Hover colors and brushes each have an alternate chosen by ShowsKeyTips,
                        // and Close has its own hover set.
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
                    // Line covers both a disabled button and an enabled button on an inactive
                    // window; IsEnabled tells them apart.
                    color = ribbonStyle.ColorSet[this.IsEnabled ? StyleColor.FormCaptionGlyph : StyleColor.FormInactiveGlyph];
                    break;
                case TextSelectionMode.All:
                    if (this.ButtonStyle == FormButtonStyle.CloseChild)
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

            // In RTL the origin shift is negated, so OffsetX - x becomes OffsetX + x.
            if (this.Form.IsRtlLayout)
            {
                x = -x;
            }

            // Draw button.
            Rectangle r = new Rectangle(this.OffsetX - x, this.OffsetY - y, this.Bounds.Width, this.Bounds.Height);

            // Background color.
            if (bp != null)
            {
                // Only hover and pressed states get a background. The brush is disposed after
                // filling only when the provider asks for it.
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

            // The theme's prebuilt colored glyph is tried first; a null result falls back to a
            // vector icon.
            Image img = ribbonStyle.GlyphSet.GetColored(gStyle, color, this.Form.IsRtlLayout);

            if (img == null)
            {
                // The path icon and its renderer are rebuilt only when the glyph changes, and the
                // old renderer is disposed first. Color, DPI and direction are refreshed on every
                // draw.
                if (this.Glyph != gStyle)
                {
                    this.Glyph = gStyle;
                    this.PathIcon = ribbonStyle.GlyphSet.CreateIcon(gStyle);
                    if (this.Renderer != null)
                        this.Renderer.Dispose();
                    this.Renderer = new PathIconRenderer(this.PathIcon, 96);
                }
                Renderer.Color = color;
                Renderer.DeviceDpi = Form.DeviceDpi;
                Renderer.RightToLeft = Form.RightToLeftLayout && Form.RightToLeft == RightToLeft.Yes;

                // Path icon sizes are logical, so the size is scaled to the device DPI before the
                // icon is centered in r.
                Size size = Form.LogicalToDeviceUnits(this.PathIcon.Size);
                if (this.Renderer != null)
                {
                    img = Renderer.GetImage();
                    if (img != null)
                    {
                        // Centering example: r at X 702 with width 30 and a 10-pixel icon gives
                        // (30 - 10) / 2 + 702 = 712.
                        g.DrawImage(img, (r.Width - size.Width) / 2 + r.X, (r.Height - size.Height) / 2 + r.Y, size.Width, size.Height);
                        return;
                    }
                }
            }
            else
            {
                // Prebuilt glyphs take their size from the glyph set instead of the path icon.
                Size size = ribbonStyle.GlyphSet.GetSize(gStyle);
                g.DrawImage(img, (r.Width - size.Width) / 2 + r.X, (r.Height - size.Height) / 2 + r.Y, size.Width, size.Height);
            }
        }

        #endregion
    }
}
