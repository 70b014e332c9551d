/*
 * Paints cell-type controls in a popup style on top of ClassicTheme. Buttons, headers and check
 * buttons draw a flat Shade outline that turns into a Light/Shade 3D border when hot, and pressed
 * push buttons get a Foreground ring. Instance draw hooks read state from each theme element and
 * pass it, with this theme's ColorScheme, to internal static helpers. Command, scroll-bar and spin
 * buttons all reuse DrawPushButton. GetEdgesSize returns the border widths those helpers use, and
 * DrawSpinButton deflates by it before placing its arrow.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    class PopupTheme : ClassicTheme
    {
        public PopupTheme(ColorScheme colorScheme) : base(colorScheme)
        {
        }

        protected override void DrawPushButton(Graphics graphics, PushButtonThemeElement element, Rectangle bounds)
        {
            PopupTheme.DrawPushButton(graphics, bounds, element.State, element.IsDefault, this.ColorScheme);
        }

        protected override void DrawHeader(Graphics graphics, HeaderThemeElement element, Rectangle bounds)
        {
            PopupTheme.DrawHeader(graphics, bounds, element.State, element.Direction, this.ColorScheme);
        }

        protected override void DrawCheckBox(Graphics graphics, CheckBoxThemeElement element, Rectangle bounds)
        {
            // The box is drawn in a Square aligned to the middle centre of the cell bounds.
            PopupTheme.DrawCheckBox(graphics, (Square)Alignmentor.Align(bounds, (Square)bounds, ContentAlignment.MiddleCenter), element.State, element.CheckState, this.ColorScheme);
        }

        protected override void DrawCheckButton(Graphics graphics, CheckButtonThemeElement element, Rectangle bounds)
        {
            // Draws three layers: an optional 1-pixel Shade ring for the default button, then a
            // border chosen by state, then a fill. Each inset is checked with IsValidBounds.
            ThemeState state = ClassicTheme.NormalizeThemeState(element.State);

            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            if (element.IsDefault)
            {
                ComponentRender.DrawBorder(graphics, this.ColorScheme.Shade, bounds);
                bounds.Inflate(-1, -1);

                if (!ComponentRender.IsValidBounds(bounds))
                {
                    return;
                }
            }

            // Border precedence: pressed gives a flat Shade line, hot gives a Light/Shade 3D
            // border, unchecked gives a flat Shade line, and checked or indeterminate gives the
            // reversed Shade/Light 3D border.
            if (state == ThemeState.Pressed)
            {
                ComponentRender.DrawBorder(graphics, this.ColorScheme.Shade, bounds);
            }
            else if (state == ThemeState.Hot)
            {
                ComponentRender.DrawBorder3D(graphics, this.ColorScheme.Light, this.ColorScheme.Shade, bounds);
            }
            else if (element.CheckState == CheckState.Unchecked)
            {
                ComponentRender.DrawBorder(graphics, this.ColorScheme.Shade, bounds);
            }
            else
            {
                ComponentRender.DrawBorder3D(graphics, this.ColorScheme.Shade, this.ColorScheme.Light, bounds);
            }

            bounds.Inflate(-1, -1);

            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            // Indeterminate uses the dithered Light/Background brush except while pressed, when
            // the plain Background fill is used instead.
            if (element.CheckState == CheckState.Indeterminate && state != ThemeState.Pressed)
            {
                using (Brush brush = ClassicTheme.CreateDitherBrush(this.ColorScheme.Light, this.ColorScheme.Background))
                {
                    graphics.FillRectangle(brush, bounds);
                }
            }
            else
            {
                ComponentRender.FillRectangle(graphics, this.ColorScheme.Background, bounds);
            }
        }

        protected override void DrawProgressBar(Graphics graphics, ProgressBarThemeElement element, Rectangle bounds)
        {
            // After the base bar is drawn, the interior inset by one pixel is refilled with
            // Background, leaving only the outer pixel ring from the base.
            base.DrawProgressBar(graphics, element, bounds);

            bounds.Inflate(-1, -1);
            ComponentRender.FillRectangle(graphics, this.ColorScheme.Background, bounds);
        }

        protected override void DrawProgressBarChunk(Graphics graphics, ProgressBarThemeElement.ChunkThemeElement element, Rectangle bounds)
        {
            PopupTheme.DrawProgressBarChunk(graphics, element, bounds, this.ColorScheme.Foreground);
        }

        protected override void DrawRadioButton(Graphics graphics, RadioButtonThemeElement element, Rectangle bounds)
        {
            PopupTheme.DrawRadioButton(graphics, (Square)Alignmentor.Align(bounds, (Square)bounds, ContentAlignment.MiddleCenter), element.State, element.Checked, this.ColorScheme);
        }

        protected override void DrawCommandButton(Graphics graphics, CommandButtonThemeElement element, Rectangle bounds)
        {
            // Command buttons are never drawn as default, so they get the outer ring only when
            // pressed.
            PopupTheme.DrawPushButton(graphics, bounds, element.State, false, this.ColorScheme);
        }

        protected override void DrawScrollBarThumbButton(Graphics graphics, ScrollBarThemeElement.ThumbButtonThemeElement element, Rectangle bounds)
        {
            // The thumb is always drawn in the Normal state, so it ignores hover and press.
            PopupTheme.DrawPushButton(graphics, bounds, ThemeState.Normal, false, this.ColorScheme);
        }

        protected override void DrawScrollBarArrowButton(Graphics graphics, ScrollBarThemeElement.ArrowButtonThemeElement element, Rectangle bounds)
        {
            PopupTheme.DrawPushButton(graphics, bounds, element.State, false, this.ColorScheme);

            // Stays null for any direction outside the four cases, and that null is what reaches
            // DrawSymbol.
            SymbolThemeElement symbol = null;

            switch (element.Direction)
            {
                case ThemeDirection.Left:
                    symbol = new SymbolThemeElement(element.State, Symbols.Arrow, SymbolDirection.Left);
                    break;

                case ThemeDirection.Down:
                    symbol = new SymbolThemeElement(element.State, Symbols.Arrow, SymbolDirection.Down);
                    break;

                case ThemeDirection.Right:
                    symbol = new SymbolThemeElement(element.State, Symbols.Arrow, SymbolDirection.Right);
                    break;

                case ThemeDirection.Up:
                    symbol = new SymbolThemeElement(element.State, Symbols.Arrow, SymbolDirection.Up);
                    break;
            }

            DrawSymbol(graphics, symbol, bounds);
        }

        protected override void DrawSpinButton(Graphics graphics, SpinThemeElement.SpinButtonThemeElement element, Rectangle bounds)
        {
            this.DrawCommandButton(graphics, new CommandButtonThemeElement(element.State), bounds);

            // The arrow area is the button minus its command-button edges, then minus the element
            // padding.
            bounds = Alignmentor.DeflateRectangle(bounds, this.GetEdgesSize(new CommandButtonThemeElement(element.State), bounds));
            bounds = Alignmentor.DeflateRectangle(bounds, element.Padding);

            // Pressed spin buttons shift the arrow one pixel right and down. This tests the
            // Pressed bit, so it also applies when other bits are set.
            if ((element.State & ThemeState.Pressed) == ThemeState.Pressed)
            {
                bounds.Offset(1, 1);
            }

            bool disabled = ((element.State & ThemeState.Disabled) == ThemeState.Disabled);

            SymbolRender.Draw(graphics, bounds, Symbols.Arrow, (SymbolDirection)element.Direction, disabled ? this.ColorScheme.DisabledForeground : this.ColorScheme.Foreground, disabled);
        }

        protected override void DrawStatusBar(Graphics graphics, StatusBarThemeElement element, Rectangle bounds)
        {
            base.DrawStatusBar(graphics, element, bounds);
        }

        protected override void DrawStatusBarPane(Graphics graphics, StatusBarThemeElement.PaneThemeElement element, Rectangle bounds)
        {
            base.DrawStatusBarPane(graphics, element, bounds);
        }

        internal static void DrawPushButton(Graphics graphics, Rectangle bounds, ThemeState state, bool IsDefault, ColorScheme colorScheme)
        {
            state = NormalizeThemeState(state);

            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            // The outer ring is Foreground when pressed, otherwise Shade when default. Pressed
            // wins, so at most one ring is drawn.
            if (state == ThemeState.Pressed)
            {
                ComponentRender.DrawBorder(graphics, colorScheme.Foreground, bounds);
                bounds.Inflate(-1, -1);

                if (!ComponentRender.IsValidBounds(bounds))
                {
                    return;
                }
            }
            else if (IsDefault)
            {
                ComponentRender.DrawBorder(graphics, colorScheme.Shade, bounds);
                bounds.Inflate(-1, -1);

                if (!ComponentRender.IsValidBounds(bounds))
                {
                    return;
                }
            }

            // Then a 1-pixel border and a Background fill follow; the face colour is the same in
            // every state. Example: a default hot 16x16 button gets a Shade ring at 16x16, a 3D
            // border at 14x14 and a 12x12 fill.
            if (state == ThemeState.Hot)
            {
                ComponentRender.DrawBorder3D(graphics, colorScheme.Light, colorScheme.Shade, bounds);
            }
            else
            {
                ComponentRender.DrawBorder(graphics, colorScheme.Shade, bounds);
            }

            bounds.Inflate(-1, -1);

            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            ComponentRender.FillRectangle(graphics, colorScheme.Background, bounds);
        }

        internal static void DrawHeader(Graphics graphics, Rectangle bounds, ThemeState state, ThemeDirection direction, ColorScheme colorScheme)
        {
            state = NormalizeThemeState(state);

            // Background fills the full bounds first, and the 1-pixel border is then painted over
            // the outer ring. Only the hot state gets the 3D border.
            ComponentRender.FillRectangle(graphics, colorScheme.Background, bounds);

            if (state == ThemeState.Hot)
            {
                ComponentRender.DrawBorder3D(graphics, colorScheme.Light, colorScheme.Shade, bounds);
            }
            else
            {
                ComponentRender.DrawBorder(graphics, colorScheme.Shade, bounds);
            }
        }

        internal static void DrawCheckBox(Graphics graphics, Square bounds, ThemeState state, CheckState checkState, ColorScheme colorScheme)
        {
            Square rect = bounds;
            bool disabled = ((state & ThemeState.Disabled) != 0);
            bool pressed = ((state & ThemeState.Pressed) != 0);
            bool hot = ((state & ThemeState.Hot) != 0);
            // n is about 6% of the side, with a minimum of 1. A 16-pixel square gives (int)4.0 =
            // 4, and 4>>2 = 1; a 32-pixel square gives 8>>2 = 2.
            int n = Math.Max(1, (int)(bounds.Size * 0.25f) >> 2);

            bounds.Inflate(-n);

            // Draws two n-pixel rings inside an n-pixel margin. When hot, they are a Shade/Light
            // 3D ring and then a Light/Background ring (Background/Background while pressed).
            // Otherwise they are an all-Shade ring and then a Light ring (DisabledBackground when
            // disabled).
            if (hot)
            {
                ComponentRender.DrawBorder3D(graphics, colorScheme.Shade, colorScheme.Light, bounds, n);
                bounds.Inflate(-n);
                ComponentRender.DrawBorder3D(graphics, pressed ? colorScheme.Background : colorScheme.Light, colorScheme.Background, bounds, n);
            }
            else
            {
                ComponentRender.DrawBorder3D(graphics, colorScheme.Shade, colorScheme.Shade, bounds, n);
                bounds.Inflate(-n);
                ComponentRender.DrawBorder(graphics, disabled ? colorScheme.DisabledBackground : colorScheme.Light, bounds, n);
            }

            bounds.Inflate(-n);

            if (checkState != CheckState.Indeterminate)
            {
                // The fill is Background only when both pressed and hot are set; otherwise it is
                // Light, or DisabledBackground when disabled.
                Color fillColor = (!pressed || !hot) ? (disabled ? colorScheme.DisabledBackground : colorScheme.Light) : colorScheme.Background;

                ComponentRender.FillRectangle(graphics, fillColor, bounds);
            }
            else
            {
                using (Brush brush = ClassicTheme.CreateDitherBrush(colorScheme.Light, colorScheme.Background))
                {
                    graphics.FillRectangle(brush, bounds);
                }
            }

            bounds.Inflate(-1);

            if (checkState != CheckState.Unchecked)
            {
                // The mark is measured from the original square, as in the flat check box; for
                // example, a 16-pixel box gets an offset of (3,3) and a size of 7.
                bounds = rect;
                bounds.Offset((int)(bounds.Size * 0.229f), (int)(bounds.Size * 0.219f));
                bounds.Size = (int)(bounds.Size * (bounds.Size < 14 ? 0.539f : 0.474f));

                // Indeterminate draws the mark in Shade; checked uses Foreground unless disabled.
                if (checkState != CheckState.Checked)
                {
                    ClassicTheme.DrawCheckedMark(graphics, bounds, colorScheme.Shade);
                }
                else
                {
                    ClassicTheme.DrawCheckedMark(graphics, bounds, disabled ? colorScheme.Shade : colorScheme.Foreground);
                }
            }
        }

        internal static void DrawRadioButton(Graphics graphics, Square bounds, ThemeState state, bool isChecked, ColorScheme colorScheme)
        {
            bool disabled = ((state & ThemeState.Disabled) != 0);
            bool pressed = ((state & ThemeState.Pressed) != 0);
            bool hot = ((state & ThemeState.Hot) != 0);
            // flag is true only when both pressed and hot are set; it turns the scheme's
            // Foreground into Shade.
            bool flag = ((state & (ThemeState.Pressed | ThemeState.Hot)) == (ThemeState.Pressed | ThemeState.Hot));
            ColorScheme scheme = colorScheme.Clone();
            // Captured before scheme.Light is overwritten below, so DrawRadio's last argument is
            // the original Light, or the system Background when disabled.
            Color light = disabled ? ColorScheme.System.Background : scheme.Light;

            scheme.Foreground = (flag ? scheme.Shade : (disabled ? ColorScheme.System.Shade : scheme.Foreground));

            // When hot or pressed, DarkShade and DimLight both become Background and Light/Shade
            // keep their values. Otherwise DarkShade and DimLight take Light (the system
            // Background when disabled), and Light takes Shade.
            if (pressed || hot)
            {
                scheme.DarkShade = scheme.DimLight = scheme.Background;
            }
            else
            {
                scheme.DarkShade = scheme.DimLight = (disabled ? ColorScheme.System.Background : scheme.Light);
                scheme.Light = scheme.Shade = (disabled ? ColorScheme.System.Shade : scheme.Shade);
            }

            ClassicTheme.DrawRadio(graphics, bounds, isChecked, scheme, light);
        }

        public override Padding GetEdgesSize(ThemeElement element, Rectangle bounds)
        {
            // Returns empty padding when the theme is unsupported, before any element check.
            if (!this.IsSupported)
            {
                return Padding.Empty;
            }

            if (element is PushButtonThemeElement)
            {
                // Push buttons get a fixed 4 per side, since this theme has no frame-thickness
                // setting; headers get 1, progress bars 2, and everything else the base value.
                return new Padding(4);
            }
            if (element is HeaderThemeElement)
            {
                return new Padding(1);
            }
            if (element is ProgressBarThemeElement)
            {
                return new Padding(2);
            }

            return base.GetEdgesSize(element, bounds);
        }
    }
}
