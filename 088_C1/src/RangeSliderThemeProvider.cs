/*
 * Supplies the fallback style set for a range slider. CreateEmptyTheme fills a new
 * RangeSliderStyles with common spacing and focus settings, a bar part and a thumb part, each with
 * per-state colours, then returns it. No OS check is made, so the result is the same on every
 * Windows version.
 */
using System.Drawing;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Framework;
using C1.Win.Input.Styles;

internal class RangeSliderThemeProvider : BaseThemeProvider
{
  protected override BaseStyle CreateEmptyTheme()
  {
    RangeSliderStyles styles = new RangeSliderStyles(this);

    // Common
    RangeSliderCommonStyle commonPart = styles.Common;
    commonPart.Margins = Thickness.Empty;
    commonPart.Padding = new Thickness(4, 2);
    commonPart.Border = Thickness.Empty;
    commonPart.Corners = Corners.Empty;
    commonPart.BackColor = Color.Empty;
    commonPart.BorderColor = Color.Empty;
    commonPart.ShowFocusBorder = false;
    commonPart.FocusBorderColor = Color.Black;

    // Bar
    RangeSliderBarStyle barPart = styles.Bar;
    // Here the bar's Border is a plain number, while the thumb below uses a Thickness. The bar's
    // Thickness is a float, so the double literal needs the cast.
    barPart.Border = 1;
    barPart.Thickness = (float)0.2;
    StateBarStyle default_1 = barPart.Default;
    // With transparent back and fore colours, only the ActiveBorder outline is coloured in the
    // default state.
    default_1.BackColor = Color.Transparent;
    default_1.BorderColor = SystemColors.ActiveBorder;
    default_1.ForeColor = Color.Transparent;
    StateBarStyle pressed = barPart.Selected;
    StateBarStyle disabled = barPart.Disabled;
    disabled.BorderColor = SystemColors.InactiveBorder;

    // Thumb
    RangeSliderThumbStyle thumbPart = styles.Thumb;
    thumbPart.Border = new Thickness(1);
    thumbPart.Corners = Corners.Empty;
    // The thumb width is 6, and its corners stay empty like those of the common part.
    thumbPart.Width = 6;
    StateBarStyle default_2 = thumbPart.Default;
    default_2.BackColor = SystemColors.Control;
    default_2.BorderColor = SystemColors.ActiveBorder;
    default_2.ForeColor = SystemColors.Highlight;
    StateBarStyle hot_1 = thumbPart.Hot;
    hot_1.BackColor = SystemColors.GradientInactiveCaption;
    hot_1.BorderColor = SystemColors.Highlight;
    StateBarStyle pressed_1 = thumbPart.Pressed;
    pressed_1.BackColor = SystemColors.GradientActiveCaption;
    pressed_1.BorderColor = SystemColors.HotTrack;
    StateBarStyle hotPressed = thumbPart.HotPressed;
    hotPressed.BackColor = SystemColors.GradientActiveCaption;
    hotPressed.BorderColor = SystemColors.HotTrack;
    StateBarStyle disabled_1 = thumbPart.Disabled;
    disabled_1.BackColor = SystemColors.ScrollBar;

    return styles;
  }
}
