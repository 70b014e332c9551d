/*
 * Builds a CheckBoxStyles theme in three layers: the box-like Button part, the Normal text, and
 * the glyph drawn for the checked state. The Button part's five state styles take the same system
 * colors as the button theme. Each state style is fetched from the CheckBoxStyles tree and changed
 * in place, and the finished object is returned as a BaseStyle. Unlike the button theme, this
 * method has no Windows 11 branch.
 */
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Win.C1Themes;
using System.Drawing;

#nullable disable

internal class CheckBoxThemeProvider : BaseThemeProvider
{
  protected override BaseStyle CreateEmptyTheme()
  {
    CheckBoxStyles checkBoxStyles = new CheckBoxStyles(this)
    {
      Padding = new Thickness(1),
      Margins = new Thickness(0),
      ShowFocusBorder = false,
      FocusBorderColor = SystemColors.ControlText,
      Button = {
        Border = new Thickness(1)
      }
    };
    StateElementStyle stateElementStyle1 = checkBoxStyles.Button.Default;
    stateElementStyle1.ForeColor = SystemColors.ControlText;
    stateElementStyle1.BackColor = SystemColors.Control;
    stateElementStyle1.BorderColor = SystemColors.ActiveBorder;
    StateElementStyle stateElementStyle2 = checkBoxStyles.Button.Hot;
    stateElementStyle2.BackColor = SystemColors.GradientInactiveCaption;
    stateElementStyle2.BorderColor = SystemColors.Highlight;
    StateElementStyle stateElementStyle3 = checkBoxStyles.Button.Pressed;
    stateElementStyle3.BackColor = SystemColors.GradientActiveCaption;
    stateElementStyle3.BorderColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle4 = checkBoxStyles.Button.HotPressed;
    stateElementStyle4.BackColor = SystemColors.GradientActiveCaption;
    stateElementStyle4.BorderColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle5 = checkBoxStyles.Button.Disabled;
    stateElementStyle5.ForeColor = SystemColors.ControlDark;
    stateElementStyle5.BackColor = SystemColors.ScrollBar;
    CheckBoxStyle normal = checkBoxStyles.Normal;
    // Normal gets no border thickness, yet its text default still gets a border color.
    normal.Border = Thickness.Empty;
    StateElementStyle stateElementStyle6 = normal.Text.Default;
    // The text has an empty back color, unlike the Button part, which uses Control.
    stateElementStyle6.BackColor = Color.Empty;
    stateElementStyle6.ForeColor = SystemColors.ControlText;
    stateElementStyle6.BorderColor = SystemColors.ActiveBorder;
    normal.Text.Disabled.ForeColor = SystemColors.ControlDark;
    // Only the Checked glyph states are styled here; other glyph items are left as created.
    CheckBoxGlyphItemStyle glyphItemStyle = normal.Glyph.Checked;
    StateGlyphStyle stateGlyphStyle1 = glyphItemStyle.Default;
    stateGlyphStyle1.BackColor = SystemColors.ControlLightLight;
    stateGlyphStyle1.ForeColor = SystemColors.ControlText;
    stateGlyphStyle1.BorderColor = SystemColors.ControlText;
    // The hot glyph state changes only its fore color.
    glyphItemStyle.Hot.ForeColor = SystemColors.Highlight;
    StateGlyphStyle stateGlyphStyle2 = glyphItemStyle.Pressed;
    stateGlyphStyle2.BackColor = SystemColors.GradientActiveCaption;
    stateGlyphStyle2.ForeColor = SystemColors.HotTrack;
    StateGlyphStyle stateGlyphStyle3 = glyphItemStyle.HotPressed;
    stateGlyphStyle3.BackColor = SystemColors.GradientActiveCaption;
    stateGlyphStyle3.ForeColor = SystemColors.HotTrack;
    StateGlyphStyle stateGlyphStyle4 = glyphItemStyle.Disabled;
    // The disabled glyph keeps the light back color of the default state but takes ScrollBar as
    // its fore color.
    stateGlyphStyle4.BackColor = SystemColors.ControlLightLight;
    stateGlyphStyle4.ForeColor = SystemColors.ScrollBar;
    return (BaseStyle) checkBoxStyles;
  }
}
