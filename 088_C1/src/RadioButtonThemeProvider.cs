/*
 * Supplies the fallback style set for a radio button. CreateEmptyTheme fills a new
 * RadioButtonStyles with spacing and focus-border settings, a button look with five states, and a
 * Normal part split into text and a checked glyph, then returns it. The Normal part and its glyph
 * use the CheckBoxStyle and CheckBoxGlyphItemStyle types. Unlike the editor providers there is no
 * Windows 11 branch, so the result does not depend on the OS.
 */
using System.Drawing;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Framework;
using C1.Win.Input.Styles;

internal class RadioButtonThemeProvider : BaseThemeProvider
{
  protected override BaseStyle CreateEmptyTheme()
  {
    RadioButtonStyles styles = new RadioButtonStyles(this);

    // Common
    styles.Padding = new Thickness(1);
    styles.Margins = new Thickness(0);
    // The focus border is off by default, yet its colour is still set, so it has a value if
    // ShowFocusBorder is turned on.
    styles.ShowFocusBorder = false;
    styles.FocusBorderColor = SystemColors.ControlText;
    // Button
    styles.Button.Border = new Thickness(1);
    StateElementStyle default_1 = styles.Button.Default;
    default_1.ForeColor = SystemColors.ControlText;
    default_1.BackColor = SystemColors.Control;
    default_1.BorderColor = SystemColors.ActiveBorder;
    StateElementStyle hot = styles.Button.Hot;
    hot.BackColor = SystemColors.GradientInactiveCaption;
    hot.BorderColor = SystemColors.Highlight;
    StateElementStyle pressed = styles.Button.Pressed;
    pressed.BackColor = SystemColors.GradientActiveCaption;
    pressed.BorderColor = SystemColors.HotTrack;
    StateElementStyle hotpressed = styles.Button.HotPressed;
    hotpressed.BackColor = SystemColors.GradientActiveCaption;
    hotpressed.BorderColor = SystemColors.HotTrack;
    StateElementStyle disabled = styles.Button.Disabled;
    disabled.ForeColor = SystemColors.ControlDark;
    disabled.BackColor = SystemColors.ScrollBar;

    // Normal
    CheckBoxStyle normalStyle = styles.Normal;
    // The Normal part itself has no border; the border of 1 set above applies only to
    // styles.Button.
    normalStyle.Border = Thickness.Empty;
    // Text
    StateElementStyle default_2 = normalStyle.Text.Default;
    default_2.BackColor = Color.Empty;
    default_2.ForeColor = SystemColors.ControlText;
    default_2.BorderColor = SystemColors.ActiveBorder;
    StateElementStyle disabled_1 = normalStyle.Text.Disabled;
    disabled_1.ForeColor = SystemColors.ControlDark;
    // Glyph
    CheckBoxGlyphItemStyle checkedStyle = normalStyle.Glyph.Checked;
    StateGlyphStyle default_3 = checkedStyle.Default;
    default_3.BackColor = SystemColors.ControlLightLight;
    default_3.ForeColor = SystemColors.ControlText;
    default_3.BorderColor = SystemColors.ControlText;
    // The hot glyph sets only its fore colour and leaves back and border as the state object has
    // them.
    StateGlyphStyle hot_1 = checkedStyle.Hot;
    hot_1.ForeColor = SystemColors.Highlight;
    StateGlyphStyle pressed_1 = checkedStyle.Pressed;
    pressed_1.BackColor = SystemColors.GradientActiveCaption;
    pressed_1.ForeColor = SystemColors.HotTrack;
    StateGlyphStyle hotPressed = checkedStyle.HotPressed;
    hotPressed.BackColor = SystemColors.GradientActiveCaption;
    hotPressed.ForeColor = SystemColors.HotTrack;
    StateGlyphStyle disabled_2 = checkedStyle.Disabled;
    disabled_2.BackColor = SystemColors.ControlLightLight;
    disabled_2.ForeColor = SystemColors.ScrollBar;
    return styles;
  }
}
