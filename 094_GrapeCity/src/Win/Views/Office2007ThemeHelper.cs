/*
 * Supplies Office 2007 skin colors and painting for edit backgrounds, side buttons and drop-down
 * arrows. Most methods cast the caller's component state to a theme state, normalize it, and pick
 * colors from the theme's skin by that state. Normal colors are kept for any state not listed.
 * GetSideButtonBorderSize reports one pixel for each side that DrawSideButtonBorder draws under
 * the same state and position. The button drawing methods return without painting when the bounds
 * are too small.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GcTheme = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Theme;
using GcThemeState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ThemeState;
using GcOffice2007Skin = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Office2007Skin;
using GcOffice2007Theme = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Office2007Theme;
using GcOffice2007BlackSkin = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Office2007BlackSkin;
using GcOffice2007SilverSkin = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Office2007SilverSkin;
using GcComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;
using GcSymbols = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols;
using GcSymbolDirection = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.SymbolDirection;

namespace GrapeCity.Win.Views
{
    internal static class Office2007ThemeHelper
    {
        /// <summary>
        /// Each mask has an alpha of 85. GetEditBlendedBackColor uses that alpha as a blend weight
        /// of 85/255, one third, toward the mask's RGB; it does not become the result's
        /// transparency.
        /// </summary>
        public static readonly Color BlueSkin_Edit_Background_MaskColor = Color.FromArgb(85, 192, 216, 243);
        public static readonly Color BlackSkin_Edit_Background_MaskColor = Color.FromArgb(85, 186, 186, 186);
        public static readonly Color SilverSkin_Edit_Background_MaskColor = Color.FromArgb(85, 186, 192, 198);

        public static Color GetEditBackColor(GcOffice2007Theme theme, GcComponentState state, Color backColor, Color disableBackColor)
        {
            // The cast carries the component state over to a theme state by its underlying value
            // before normalizing.
            GcThemeState themeState = GcTheme.NormalizeThemeState((GcThemeState)state);
            if (theme == null)
            {
                // Without a theme there is no skin to blend with, so the raw state only chooses
                // between the two given colors.
                return state != GcComponentState.Disabled ? backColor : disableBackColor;
            }
            switch (themeState)
            {
                case GcThemeState.Normal:
                    // Only the Normal state is tinted; hot, pressed and any other non-disabled
                    // states return backColor unchanged.
                    return GetEditBlendedBackColor(theme, backColor);
                case GcThemeState.Disabled:
                    return disableBackColor;
                default:
                    return backColor;
            }
        }

        private static Color GetEditBlendedBackColor(GcOffice2007Theme theme, Color backColor)
        {
            GcOffice2007Skin skin = theme.Skin;
            // The blue mask is the fallback for any skin that is neither black nor silver.
            var maskColor = BlueSkin_Edit_Background_MaskColor;
            if (skin is GcOffice2007BlackSkin)
            {
                maskColor = BlackSkin_Edit_Background_MaskColor;
            }
            else if (skin is GcOffice2007SilverSkin)
            {
                maskColor = SilverSkin_Edit_Background_MaskColor;
            }
            // Example: white (255,255,255) with the blue mask gives 255 + (192-255)/3 = 234, 255 -
            // 39/3 = 242 and 255 - 12/3 = 251, so (234,242,251). The int cast truncates any
            // fraction.
            double rate = maskColor.A / 255d;
            int r = (int)(backColor.R + rate * (maskColor.R - backColor.R));
            int g = (int)(backColor.G + rate * (maskColor.G - backColor.G));
            int b = (int)(backColor.B + rate * (maskColor.B - backColor.B));
            // The result is always opaque, whatever alpha backColor had.
            return Color.FromArgb(r, g, b);
        }

        public static void DrawSideButtonBackground(GcOffice2007Theme theme, Graphics graphics, Rectangle bounds, GcComponentState state)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            GcOffice2007Skin skin = theme.Skin;
            Rectangle outer = bounds;
            // Example: a 20x10 button gives an inner area of 16x6 offset by 2 pixels. Bounds of 4
            // pixels or less in either dimension leave inner empty.
            Rectangle inner = Rectangle.Inflate(bounds, -2, -2);
            // Normal gradients stay in place for any state the switch does not list.
            ColorBlend back = skin.DropdownButtonBackgroundNormal;
            ColorBlend inside = skin.DropdownButtonForegroundNormal;
            GcThemeState themeState = GcTheme.NormalizeThemeState((GcThemeState)state);
            switch (themeState)
            {
                case GcThemeState.Hot:
                    back = skin.DropdownButtonBackgroundHighlighted;
                    inside = skin.DropdownButtonForegroundHighlighted;
                    break;
                case GcThemeState.Pressed:
                    back = skin.DropdownButtonBackgroundPressed;
                    inside = skin.DropdownButtonForegroundPressed;
                    break;
                case GcThemeState.Hover:
                    back = skin.DropdownButtonBackgroundHovered;
                    inside = skin.DropdownButtonForegroundHovered;
                    break;
                case GcThemeState.Disabled:
                    back = skin.DropdownButtonBackgroundDisabled;
                    inside = skin.DropdownButtonForegroundDisabled;
                    break;
            }

            if (outer.Width <= 0 || outer.Height <= 0)
            {
                return;
            }
            // The brush spans one pixel beyond the filled rectangle on every side, so the filled
            // area lies inside the gradient's range.
            using (var b = new System.Drawing.Drawing2D.LinearGradientBrush(Rectangle.Inflate(outer, 1, 1), Color.Empty, Color.Empty, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                b.InterpolationColors = back;
                graphics.FillRectangle(b, outer);
            }

            // The inner gradient is painted only for hot, pressed and hover; other states show the
            // outer gradient alone.
            if (themeState == GcThemeState.Hot || themeState == GcThemeState.Pressed || themeState == GcThemeState.Hover)
            {
                if (inner.Width <= 0 || inner.Height <= 0)
                {
                    return;
                }
                using (var b = new System.Drawing.Drawing2D.LinearGradientBrush(Rectangle.Inflate(inner, 1, 1), Color.Empty, Color.Empty, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    b.InterpolationColors = inside;
                    graphics.FillRectangle(b, inner);
                }
            }
        }

        public static void DrawSideButtonBorder(GcOffice2007Theme theme, Graphics graphics, Rectangle bounds, GcComponentState state, ButtonPosition position, SideButtonInnerPosition innerPosition)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            GcOffice2007Skin skin = theme.Skin;
            // One is taken off the width and height because a 1-pixel pen draws through the Right
            // and Bottom coordinates, so lines drawn on this rectangle cover exactly the bounds.
            var rectBorder = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            var color = skin.DropdownButtonBorderNormal;
            GcThemeState themeState = GcTheme.NormalizeThemeState((GcThemeState)state);
            switch (themeState)
            {
                case GcThemeState.Hot:
                    color = skin.DropdownButtonBorderHighlighted;
                    break;
                case GcThemeState.Pressed:
                    color = skin.DropdownButtonBorderPressed;
                    break;
                case GcThemeState.Hover:
                    color = skin.DropdownButtonBorderHovered;
                    break;
                case GcThemeState.Disabled:
                    color = skin.DropdownButtonBorderDisabled;
                    break;
            }

            // Hot, pressed and hover states always get a full rectangle. Otherwise the button's
            // position decides which sides are drawn. SideButtonInnerPosition is tested as bit
            // flags, so a single button can be both First and Last.
            if (themeState == GcThemeState.Hot || themeState == GcThemeState.Pressed || themeState == GcThemeState.Hover)
            {
                using (var p = new Pen(color))
                {
                    graphics.DrawRectangle(p, rectBorder);
                }
            }
            else if (position == ButtonPosition.LeftOutside || (position == ButtonPosition.LeftInside && (innerPosition & SideButtonInnerPosition.First) == SideButtonInnerPosition.First))
            {
                using (var p = new Pen(color))
                {
                    // A left button is open on its right: the line runs from top-right along the
                    // top, down the left edge and back along the bottom.
                    graphics.DrawLines(p, new Point[] { new Point(rectBorder.Right, rectBorder.Top), new Point(rectBorder.Left, rectBorder.Top), new Point(rectBorder.Left, rectBorder.Bottom), new Point(rectBorder.Right, rectBorder.Bottom) });
                }
            }
            else if (position == ButtonPosition.RightOutside || (position == ButtonPosition.RightInside && (innerPosition & SideButtonInnerPosition.Last) == SideButtonInnerPosition.Last))
            {
                using (var p = new Pen(color))
                {
                    // A right button is the mirror image, open on its left.
                    graphics.DrawLines(p, new Point[] { new Point(rectBorder.Left, rectBorder.Top), new Point(rectBorder.Right, rectBorder.Top), new Point(rectBorder.Right, rectBorder.Bottom), new Point(rectBorder.Left, rectBorder.Bottom) });
                }
            }
            else
            {
                using (var p = new Pen(color))
                {
                    // Buttons in the middle of a row get only top and bottom lines, with no side
                    // edges.
                    graphics.DrawLine(p, new Point(rectBorder.Left, rectBorder.Top), new Point(rectBorder.Right, rectBorder.Top));
                    graphics.DrawLine(p, new Point(rectBorder.Left, rectBorder.Bottom), new Point(rectBorder.Right, rectBorder.Bottom));
                }
            }
        }

        /// <summary>
        /// Uses the same branch order as DrawSideButtonBorder. Example: a RightInside button
        /// flagged Last in normal state gets (0,1,1,1), and any hover state gets 1 on all sides.
        /// </summary>
        public static Padding GetSideButtonBorderSize(GcOffice2007Theme theme, GcComponentState state, ButtonPosition position, SideButtonInnerPosition innerPosition)
        {
            Padding paddingBorder = Padding.Empty;
            GcThemeState themeState = GcTheme.NormalizeThemeState((GcThemeState)state);
            if (themeState == GcThemeState.Hot || themeState == GcThemeState.Pressed || themeState == GcThemeState.Hover)
            {
                paddingBorder = new Padding(1);
            }
            else if (position == ButtonPosition.LeftOutside || (position == ButtonPosition.LeftInside && (innerPosition & SideButtonInnerPosition.First) == SideButtonInnerPosition.First))
            {
                paddingBorder = new Padding(1, 1, 0, 1);
            }
            else if (position == ButtonPosition.RightOutside || (position == ButtonPosition.RightInside && (innerPosition & SideButtonInnerPosition.Last) == SideButtonInnerPosition.Last))
            {
                paddingBorder = new Padding(0, 1, 1, 1);
            }
            else
            {
                paddingBorder = new Padding(0, 1, 0, 1);
            }
            return paddingBorder;
        }

        public static void DrawDropdownButtonArrow(GcOffice2007Theme theme, Graphics graphics, Rectangle bounds, GcComponentState state)
        {
            // The checks match the 5x4 bitmap built below. The size after DpiHelper.Scale is not
            // checked.
            if (bounds.Width < 5 || bounds.Height < 4)
            {
                return;
            }

            GcOffice2007Skin skin = theme.Skin;
            var colorArrow = skin.DropdownButtonArrow;
            var colorShadow = skin.DropdownButtonArrowShadowLight;
            GcThemeState themeState = GcTheme.NormalizeThemeState((GcThemeState)state);
            switch (themeState)
            {
                case GcThemeState.Pressed:
                case GcThemeState.Hot:
                case GcThemeState.Hover:
                    colorShadow = skin.DropdownButtonArrowShadowDark;
                    break;
                case GcThemeState.Disabled:
                    colorArrow = skin.DropdownButtonArrowDisabled;
                    colorShadow = skin.DropdownButtonArrowShadowDisabled;
                    break;
            }

            // The arrow pixels form a downward triangle: five in the top row, three in the next
            // and one in the third.
            using (var bmp = new Bitmap(5, 4, graphics))
            {
                bmp.SetPixel(0, 0, colorArrow);
                bmp.SetPixel(1, 0, colorArrow);
                bmp.SetPixel(2, 0, colorArrow);
                bmp.SetPixel(3, 0, colorArrow);
                bmp.SetPixel(4, 0, colorArrow);
                bmp.SetPixel(1, 1, colorArrow);
                bmp.SetPixel(2, 1, colorArrow);
                bmp.SetPixel(3, 1, colorArrow);
                bmp.SetPixel(2, 2, colorArrow);

                // The shadow pixels sit just outside the triangle's two slanted edges and below
                // its tip.
                bmp.SetPixel(0, 1, colorShadow);
                bmp.SetPixel(1, 2, colorShadow);
                bmp.SetPixel(2, 3, colorShadow);
                bmp.SetPixel(3, 2, colorShadow);
                bmp.SetPixel(4, 1, colorShadow);

                var bitmap = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(bmp);
                // Integer division centers the image. Example: a 5x4 image in 17x20 bounds at
                // (0,0) lands at (6,8).
                graphics.DrawImageUnscaled(bitmap, bounds.Left + (bounds.Width - bitmap.Width) / 2, bounds.Top + (bounds.Height - bitmap.Height) / 2);
            }
        }

        public static void DrawSymbol(GcOffice2007Theme theme, Graphics graphics, Rectangle bounds, GcComponentState state, GcSymbols symbol, GcSymbolDirection direction)
        {
            // Unlike the other methods, the state here is cast but not normalized before the
            // element is drawn.
            var element = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.SymbolThemeElement((GcThemeState)state, symbol, direction);
            theme.Draw(graphics, element, bounds);
        }
    }
}
