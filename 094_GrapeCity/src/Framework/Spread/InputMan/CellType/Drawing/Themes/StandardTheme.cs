/*
 * Draws check boxes, radio buttons, spin buttons and progress bars on top of ClassicTheme, taking
 * every color from the theme's ColorScheme. The overrides center square glyphs in their bounds and
 * pass element state to two internal static painters, which also accept any scheme. State flags
 * are tested bitwise, and Disabled wins over Pressed when fill colors are chosen.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    /// <summary>
    /// Represents the standard WindowsXP Theme.
    /// </summary>
    /// <remarks>This class provides properties and methods for a standard WindowsXP theme.</remarks>
    internal class StandardTheme : ClassicTheme
    {
        #region Constructors
        public StandardTheme(ColorScheme colorScheme)
            : base(colorScheme)
        {
        }
        #endregion

        #region Overrides
        protected override void DrawCheckBox(Graphics graphics, CheckBoxThemeElement element, Rectangle bounds)
        {
            // Converts bounds to a Square and back to get the glyph area, centers it MiddleCenter
            // within bounds, then paints with this theme's scheme.
            DrawCheckBox(graphics, (Square)Alignmentor.Align(bounds, (Rectangle)(Square)bounds, ContentAlignment.MiddleCenter), element.State, element.CheckState, ColorScheme);
        }

        protected override void DrawRadioButton(Graphics graphics, RadioButtonThemeElement element, Rectangle bounds)
        {
            DrawRadioButton(graphics, (Square)Alignmentor.Align(bounds, (Rectangle)(Square)bounds, ContentAlignment.MiddleCenter), element.State, element.Checked, ColorScheme);
        }

        protected override void DrawSpinButton(Graphics graphics, SpinThemeElement.SpinButtonThemeElement element, Rectangle bounds)
        {
            // Paints the button face first, then shrinks the bounds by that button's edge size and
            // the element padding so the arrow stays inside the face.
            DrawCommandButton(graphics, new CommandButtonThemeElement(element.State), bounds);
            bounds = Alignmentor.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonThemeElement(element.State), bounds));
            bounds = Alignmentor.DeflateRectangle(bounds, element.Padding);
            if ((element.State & ThemeState.Pressed) == ThemeState.Pressed)
            {
                bounds.Offset(1, 1);
            }
            bool disabled = (element.State & ThemeState.Disabled) == ThemeState.Disabled;
            SymbolRender.Draw(graphics, bounds, Symbols.Arrow, (SymbolDirection)element.Direction, disabled ? ColorScheme.DisabledForeground : ColorScheme.Foreground, disabled);
            return;
        }

        protected override void DrawProgressBar(Graphics graphics, ProgressBarThemeElement element, Rectangle bounds)
        {
            // The base drawing comes first; the area inset by one pixel on each side is then
            // filled with Background, covering everything inside that one-pixel edge.
            base.DrawProgressBar(graphics, element, bounds);
            bounds.Inflate(-1, -1);
            ComponentRender.FillRectangle(graphics, ColorScheme.Background, bounds);
            return;
        }

        protected override void DrawProgressBarChunk(Graphics graphics, ProgressBarThemeElement.ChunkThemeElement element, Rectangle bounds)
        {
            DrawProgressBarChunk(graphics, element, bounds, ColorScheme.Foreground);
            return;
        }
        #endregion

        #region Interface
        internal static void DrawCheckBox(Graphics graphics, Square bounds, ThemeState state, System.Windows.Forms.CheckState checkState, ColorScheme colorScheme)
        {
            Square checkBounds = bounds;
            // 13 gives (int)3.25 = 3, shifted right by 2 to 0, then raised to the minimum 1; 64
            // gives 16 >> 2 = 4.
            int borderSize = System.Math.Max(1, ((int)(bounds.Size * 0.25F) >> 2));
            bool disabled = (state & ThemeState.Disabled) != 0;
            bool pressed = (state & ThemeState.Pressed) == ThemeState.Pressed;

            ComponentRender.DrawBorder3D(graphics, colorScheme.Shade, colorScheme.Light, bounds, borderSize);
            bounds.Inflate(-borderSize);
            ComponentRender.DrawBorder3D(graphics, colorScheme.DarkShade, colorScheme.Background, bounds, borderSize);
            bounds.Inflate(-borderSize);
            // An enabled, unpressed box is filled with SystemColors.Window rather than a scheme
            // color.
            ComponentRender.FillRectangle(graphics, disabled ? colorScheme.DisabledBackground : (pressed ? colorScheme.Background : SystemColors.Window), bounds);
            bounds.Inflate(-1);

            if (checkState != System.Windows.Forms.CheckState.Unchecked)
            {
                // The mark is placed from the original outer square: size 13 gives offsets of 2
                // and 2 and a mark size of (int)7.007 = 7, and from 14 upward the smaller 0.474
                // ratio applies.
                bounds = checkBounds;
                bounds.Offset((int)(bounds.Size * 0.229F), (int)(bounds.Size * 0.219F));
                bounds.Size = (int)(bounds.Size * (bounds.Size < 14 ? 0.539F : 0.474F));
                // Checked draws in Foreground and returns; any other non-unchecked state, such as
                // Indeterminate, draws the same mark in Shade.
                if (checkState == System.Windows.Forms.CheckState.Checked)
                {
                    ClassicTheme.DrawCheckedMark(graphics, bounds, disabled ? colorScheme.DisabledForeground : colorScheme.Foreground);
                    return;
                }
                ClassicTheme.DrawCheckedMark(graphics, bounds, disabled ? colorScheme.DisabledForeground : colorScheme.Shade);
            }
        }

        internal static void DrawRadioButton(Graphics graphics, Square bounds, ThemeState state, bool isChecked, ColorScheme colorScheme)
        {
            bool disabled = (state & ThemeState.Disabled) != 0;
            bool pressed = (state & ThemeState.Pressed) == ThemeState.Pressed;
            // Works on a clone so the overrides below leave the caller's scheme unchanged;
            // ColorScheme.System is rebuilt on each read here.
            ColorScheme color1 = colorScheme.Clone();
            Color white = disabled ? ColorScheme.System.Background : (pressed ? color1.Background : color1.Light);
            color1.Foreground = disabled ? ColorScheme.System.Shade : color1.Foreground;
            color1.DimLight = color1.Background;
            ClassicTheme.DrawRadio(graphics, bounds, isChecked, color1, white);
        }
        #endregion
    }
}
