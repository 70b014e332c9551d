/*
 * Paints cell-type controls in a flat style by overriding ClassicTheme's per-element draw hooks.
 * Each instance hook reads state from its theme element and passes it, with this theme's
 * ColorScheme, to an internal static helper that can also be called without an instance. Command,
 * drop-down, spin and scroll-bar buttons are all built on the push-button helper. GetEdgesSize
 * reports how many pixels each element's border takes, and DrawDropDownButton and DrawSpinButton
 * deflate by that amount before drawing their arrow, so edge sizes have to stay in step with the
 * border drawing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    class FlatTheme : ClassicTheme
    {
        /// <summary>
        /// Pixel width of the frame that DrawPushButton draws for push and command buttons. It is
        /// also added into GetEdgesSize, so content insets grow with it. Defaults to 1.
        /// </summary>
        private int _borderThinkness = 1;

        public FlatTheme(ColorScheme colorScheme) : base(colorScheme)
        {
        }

        /// <summary>
        /// Sets a custom frame thickness; for example, 3 makes push-button edges 6 pixels per side
        /// in GetEdgesSize (3 + 3).
        /// </summary>
        public FlatTheme(ColorScheme colorScheme, int borderThinkness) : this(colorScheme)
        {
            _borderThinkness = borderThinkness;
        }

        protected override void DrawPushButton(Graphics graphics, PushButtonThemeElement element, Rectangle bounds)
        {
            // Uses the instance thickness, while scroll-bar buttons go through the overload that
            // is fixed at 1.
            FlatTheme.DrawPushButton(graphics, bounds, element.State, element.IsDefault, this.ColorScheme, _borderThinkness);
        }

        protected override void DrawProgressBar(Graphics graphics, ProgressBarThemeElement element, Rectangle bounds)
        {
            // The base draws the whole bar; shrinking by one pixel per side and refilling with
            // Background leaves only its outermost pixel ring visible. For a 100x20 bar, the fill
            // covers 98x18 starting at (1,1).
            base.DrawProgressBar(graphics, element, bounds);

            bounds.Inflate(-1, -1);
            ComponentRender.FillRectangle(graphics, this.ColorScheme.Background, bounds);
        }

        protected override void DrawProgressBarChunk(Graphics graphics, ProgressBarThemeElement.ChunkThemeElement element, Rectangle bounds)
        {
            FlatTheme.DrawProgressBarChunk(graphics, element, bounds, this.ColorScheme.Foreground);
        }

        protected override void DrawHeader(Graphics graphics, HeaderThemeElement element, Rectangle bounds)
        {
            FlatTheme.DrawHeader(graphics, bounds, element.State, element.Direction, this.ColorScheme);
        }

        protected override void DrawCheckBox(Graphics graphics, CheckBoxThemeElement element, Rectangle bounds)
        {
            // Bounds are reduced to a Square aligned to the middle centre of the cell, so the box
            // keeps its shape in wide or tall cells.
            FlatTheme.DrawCheckBox(graphics, (Square)Alignmentor.Align(bounds, (Square)bounds, ContentAlignment.MiddleCenter), element.State, element.CheckState, this.ColorScheme);
        }

        protected override void DrawScrollBarThumbButton(Graphics graphics, ScrollBarThemeElement.ThumbButtonThemeElement element, Rectangle bounds)
        {
            // The thumb is always drawn as a normal, non-default button with a 1-pixel frame, so
            // hover and press states never change its look.
            FlatTheme.DrawPushButton(graphics, bounds, ThemeState.Normal, false, this.ColorScheme);
        }

        protected override void DrawScrollBarArrowButton(Graphics graphics, ScrollBarThemeElement.ArrowButtonThemeElement element, Rectangle bounds)
        {
            FlatTheme.DrawPushButton(graphics, bounds, element.State, false, this.ColorScheme);

            // Stays null for any direction outside the four cases below, and that null is what
            // gets passed to DrawSymbol.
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

            // The arrow is laid over the full button bounds, not over the area inside the frame.
            DrawSymbol(graphics, symbol, bounds);
        }

        protected override void DrawRadioButton(Graphics graphics, RadioButtonThemeElement element, Rectangle bounds)
        {
            FlatTheme.DrawRadioButton(graphics, (Square)Alignmentor.Align(bounds, (Square)bounds, ContentAlignment.MiddleCenter), element.State, element.Checked, this.ColorScheme);
        }

        protected override void DrawCommandButton(Graphics graphics, CommandButtonThemeElement element, Rectangle bounds)
        {
            FlatTheme.DrawPushButton(graphics, bounds, element.State, false, this.ColorScheme, _borderThinkness);
        }

        protected override void DrawDropDownButton(Graphics graphics, DropDownButtonThemeElement element, Rectangle bounds)
        {
            // Paints the face through the flat command-button path, so the frame uses
            // _borderThinkness.
            this.DrawCommandButton(graphics, new CommandButtonThemeElement(element.State), bounds);

            // The arrow area is the bounds minus the command-button edge size (which includes the
            // extra frame thickness), then minus the element's own padding.
            bounds = Alignmentor.DeflateRectangle(bounds, this.GetEdgesSize(new CommandButtonThemeElement(element.State), bounds));
            bounds = Alignmentor.DeflateRectangle(bounds, element.Padding);

            // Disabled is tested as a flag bit, so it applies even when combined with other state
            // bits.
            bool disabled = (element.State & ThemeState.Disabled) == ThemeState.Disabled;

            // The cast maps ThemeDirection to SymbolDirection by numeric value.
            SymbolRender.Draw(graphics, bounds, Symbols.Arrow, (SymbolDirection)element.Direction, disabled ? this.ColorScheme.DisabledForeground : this.ColorScheme.Foreground, disabled);
        }

        protected override void DrawCheckButton(Graphics graphics, CheckButtonThemeElement element, Rectangle bounds)
        {
            // The normalized state decides only the fill colour; the border choice below compares
            // the raw element.State.
            ThemeState state = FlatTheme.NormalizeThemeState(element.State);

            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            // Unchecked buttons, and checked ones that are not hot, get a flat Foreground border.
            // Hot checked buttons and every indeterminate button get a sunken Shade/Light 3D
            // border.
            if (element.CheckState == CheckState.Unchecked || (element.CheckState == CheckState.Checked && element.State != ThemeState.Hot))
            {
                ComponentRender.DrawBorder(graphics, this.ColorScheme.Foreground, bounds);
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

            // Fill precedence is hot, then pressed, then checked, then indeterminate. So a pressed
            // checked button shows DimLight, not Light.
            Color color = this.ColorScheme.Background;
            if (state == ThemeState.Hot)
            {
                color = this.ColorScheme.DimBackground;
            }
            else if (state == ThemeState.Pressed)
            {
                color = this.ColorScheme.DimLight;
            }
            else if (element.CheckState == CheckState.Checked)
            {
                color = this.ColorScheme.Light;
            }
            else if (element.CheckState == CheckState.Indeterminate)
            {
                color = this.ColorScheme.DimLight;
            }
            else
            {
                color = this.ColorScheme.Background;
            }
            ComponentRender.FillRectangle(graphics, color, bounds);
        }

        protected override void DrawSpinButton(Graphics graphics, SpinThemeElement.SpinButtonThemeElement element, Rectangle bounds)
        {
            this.DrawCommandButton(graphics, new CommandButtonThemeElement(element.State), bounds);

            bounds = Alignmentor.DeflateRectangle(bounds, this.GetEdgesSize(new CommandButtonThemeElement(element.State), bounds));
            bounds = Alignmentor.DeflateRectangle(bounds, element.Padding);

            bool disabled = (element.State & ThemeState.Disabled) == ThemeState.Disabled;

            SymbolRender.Draw(graphics, bounds, Symbols.Arrow, (SymbolDirection)element.Direction, disabled ? this.ColorScheme.DisabledForeground : this.ColorScheme.Foreground, disabled);
        }

        /// <summary>
        /// Status bar and pane keep the classic look by passing straight to the base.
        /// </summary>
        protected override void DrawStatusBar(Graphics graphics, StatusBarThemeElement element, Rectangle bounds)
        {
            base.DrawStatusBar(graphics, element, bounds);
        }

        protected override void DrawStatusBarPane(Graphics graphics, StatusBarThemeElement.PaneThemeElement element, Rectangle bounds)
        {
            base.DrawStatusBarPane(graphics, element, bounds);
        }

        /// <summary>
        /// Overload with a fixed 1-pixel frame, used by the scroll-bar buttons.
        /// </summary>
        internal static void DrawPushButton(Graphics graphics, Rectangle bounds, ThemeState state, bool IsDefault, ColorScheme colorScheme)
        {
            FlatTheme.DrawPushButton(graphics, bounds, state, IsDefault, colorScheme, 1);
        }

        /// <summary>
        /// Draws layers from the outside in: an extra 1-pixel Frame ring when the button is default
        /// or pressed, then a frame of borderThinkness, then a fill for the state. Each inset is
        /// checked with IsValidBounds, so tiny rectangles stop early. Example: a pressed 20x20
        /// button with thickness 2 gets a ring at 20x20, a frame at 18x18 and a 14x14 DimLight
        /// fill.
        /// </summary>
        internal static void DrawPushButton(Graphics graphics, Rectangle bounds, ThemeState state, bool IsDefault, ColorScheme colorScheme, int borderThinkness)
        {
            state = FlatTheme.NormalizeThemeState(state);

            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            if (IsDefault || state == ThemeState.Pressed)
            {
                ComponentRender.DrawBorder(graphics, colorScheme.Frame, bounds);
                bounds.Inflate(-1, -1);

                if (!ComponentRender.IsValidBounds(bounds))
                {
                    return;
                }
            }

            ComponentRender.DrawBorder(graphics, colorScheme.Frame, bounds, borderThinkness);
            bounds.Inflate(-borderThinkness, -borderThinkness);

            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            // Any state outside these five after normalization gets no fill, leaving only the
            // frame.
            switch (state)
            {
                case ThemeState.Normal:
                case ThemeState.Disabled:
                case ThemeState.Hover:
                    ComponentRender.FillRectangle(graphics, colorScheme.Background, bounds);
                    return;

                case ThemeState.Hot:
                    ComponentRender.FillRectangle(graphics, colorScheme.DimBackground, bounds);
                    return;

                case ThemeState.Pressed:
                    ComponentRender.FillRectangle(graphics, colorScheme.DimLight, bounds);
                    return;
            }
        }

        internal static void DrawHeader(Graphics graphics, Rectangle bounds, ThemeState state, ThemeDirection direction, ColorScheme colorScheme)
        {
            state = FlatTheme.NormalizeThemeState(state);

            // Background is the default colour, which also covers any state that no branch
            // matches.
            Color color = colorScheme.Background;

            if (state == ThemeState.Normal || state == ThemeState.Disabled)
            {
                color = colorScheme.Background;
            }
            else if (state == ThemeState.Hot)
            {
                color = colorScheme.DimBackground;
            }
            else if (state == ThemeState.Pressed)
            {
                color = colorScheme.DimLight;
            }

            // The fill is inset one pixel and drawn first; the 1-pixel Foreground border then
            // covers the outer ring, which matches the header edge size of 1 in GetEdgesSize.
            ComponentRender.FillRectangle(graphics, color, Rectangle.Inflate(bounds, -1, -1));
            ComponentRender.DrawBorder(graphics, colorScheme.Foreground, bounds);
        }

        internal static void DrawCheckBox(Graphics graphics, Square bounds, ThemeState state, CheckState checkState, ColorScheme colorScheme)
        {
            Square rect = bounds;
            // States are read as flag bits, so hot and pressed can both be set at once.
            bool disabled = ((state & ThemeState.Disabled) != 0);
            bool pressed = ((state & ThemeState.Pressed) != 0);
            bool hot = ((state & ThemeState.Hot) != 0);
            // n is about 12% of the side, with a minimum of 1. A 16-pixel square gives (int)7.584
            // = 7, and 7>>2 = 1; a 32-pixel square gives 15>>2 = 3.
            int n = Math.Max(1, (int)(bounds.Size * 0.474f) >> 2);

            // Leaves an n-pixel empty margin, draws an n-pixel frame (Shade when disabled), then
            // insets the interior by another n.
            bounds.Inflate(-n);
            ComponentRender.DrawBorder(graphics, disabled ? colorScheme.Shade : colorScheme.Frame, bounds, n);

            bounds.Inflate(-n);

            if (checkState != CheckState.Indeterminate)
            {
                // Exactly one of hot or pressed gives DimLight. Otherwise the fill is Light, or
                // DisabledBackground when disabled, so hot and pressed together fall back to
                // Light.
                Color fillColor = (pressed && !hot) || (!pressed && hot) ? colorScheme.DimLight : (!disabled ? colorScheme.Light : colorScheme.DisabledBackground);

                ComponentRender.FillRectangle(graphics, fillColor, bounds);
            }
            else
            {
                // An indeterminate box gets a dithered Light/Background pattern instead of a solid
                // fill; the brush is disposed after use.
                using (Brush brush = ClassicTheme.CreateDitherBrush(colorScheme.Light, colorScheme.Background))
                {
                    graphics.FillRectangle(brush, bounds);
                }
            }

            bounds.Inflate(-1);

            if (checkState != CheckState.Unchecked)
            {
                // The mark is placed relative to the original square, not the inset interior. It
                // is offset about 23% right and 22% down, and sized 53.9% of the side below 14
                // pixels, else 47.4%. For a 13-pixel box, that gives an offset of (2,2) and a size
                // of 7.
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

        /// <summary>
        /// Adapts ClassicTheme.DrawRadio to the flat look by overwriting colours on the scheme
        /// returned by Clone before passing it on.
        /// </summary>
        internal static void DrawRadioButton(Graphics graphics, Square bounds, ThemeState state, bool isChecked, ColorScheme colorScheme)
        {
            bool disabled = ((state & ThemeState.Disabled) != 0);
            bool pressed = ((state & ThemeState.Pressed) != 0);
            bool hot = ((state & ThemeState.Hot) != 0);
            ColorScheme scheme = colorScheme.Clone();

            // The inner colour is DimLight when exactly one of hot or pressed is set; otherwise it
            // is Light, or the system Background when disabled. It replaces both DimLight and
            // DarkShade and is also DrawRadio's last argument.
            Color darkShadeColor = (pressed && !hot) || (!pressed && hot) ? scheme.DimLight : (!disabled ? scheme.Light : ColorScheme.System.Background);
            scheme.DimLight = darkShadeColor;
            scheme.DarkShade = darkShadeColor;
            // Shade and Light both become Frame (the system Shade when disabled), so both edge
            // colours match.
            scheme.Shade = scheme.Light = (disabled ? ColorScheme.System.Shade : scheme.Frame);

            if (disabled)
            {
                scheme.Foreground = ColorScheme.System.Shade;
            }

            ClassicTheme.DrawRadio(graphics, bounds, isChecked, scheme, darkShadeColor);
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
                // Push buttons get thickness + 3 per side, for example 4 with the default
                // thickness of 1.
                return new Padding(_borderThinkness + 3);
            }
            if (element is HeaderThemeElement)
            {
                return new Padding(1);
            }
            if (element is ProgressBarThemeElement)
            {
                return new Padding(2);
            }
            if (element is CommandButtonThemeElement)
            {
                // Command buttons start from the base edge size and add thickness - 1 per side.
                // The default of 1 leaves the base value unchanged, while 3 adds 2.
                var padding = base.GetEdgesSize(element, bounds);
                padding = new Padding(padding.Left + _borderThinkness - 1, padding.Top + _borderThinkness - 1, padding.Right + _borderThinkness - 1, padding.Bottom + _borderThinkness - 1);
                return padding;
            }

            return base.GetEdgesSize(element, bounds);
        }
    }
}
