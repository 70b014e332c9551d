/*
 * Builds a ButtonStyles theme with padding 3, no margins, a one-pixel border, no focus border, and
 * a system color for each of the five button states. On Windows 11 it then rounds the corners and
 * overwrites several of those colors with UiMetrics colors. The system-color assignments must run
 * first, because the Windows 11 branch reuses and replaces them.
 */
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Win.C1Themes;
using System.Drawing;

#nullable disable

internal class ButtonThemeProvider : BaseThemeProvider
{
  protected override BaseStyle CreateEmptyTheme()
  {
    ButtonStyles buttonStyles = new ButtonStyles(this)
    {
      Padding = new Thickness(3),
      Margins = new Thickness(0),
      Border = new Thickness(1),
      ShowFocusBorder = false,
      FocusBorderColor = SystemColors.ControlText
    };
    // Each state style is read once and changed in place. Hot, pressed and hot-pressed set no
    // ForeColor here.
    StateElementStyle stateElementStyle1 = buttonStyles.Default;
    stateElementStyle1.ForeColor = SystemColors.ControlText;
    stateElementStyle1.BackColor = SystemColors.Control;
    stateElementStyle1.BorderColor = SystemColors.ActiveBorder;
    StateElementStyle stateElementStyle2 = buttonStyles.Hot;
    stateElementStyle2.BackColor = SystemColors.GradientInactiveCaption;
    stateElementStyle2.BorderColor = SystemColors.Highlight;
    StateElementStyle stateElementStyle3 = buttonStyles.Pressed;
    stateElementStyle3.BackColor = SystemColors.GradientActiveCaption;
    stateElementStyle3.BorderColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle4 = buttonStyles.HotPressed;
    stateElementStyle4.BackColor = SystemColors.GradientActiveCaption;
    stateElementStyle4.BorderColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle5 = buttonStyles.Disabled;
    stateElementStyle5.ForeColor = SystemColors.ControlDark;
    stateElementStyle5.BackColor = SystemColors.ScrollBar;
    if (C1.Util.Win.Win32.IsWin11())
    {
      buttonStyles.Corners = new Corners(2); // as the split button's Windows 11 corners
      stateElementStyle1.BackColor = UiMetrics.FaceLightColor;
      stateElementStyle1.BorderColor = UiMetrics.BorderSoftColor;
      stateElementStyle2.BackColor = UiMetrics.InactiveCaptionLightColor;
      // Pressed and hot-pressed still share one back color, as on the other path.
      stateElementStyle3.BackColor = stateElementStyle4.BackColor = UiMetrics.ActiveCaptionLightColor;
      stateElementStyle5.BackColor = UiMetrics.ControlShadowColor;
      // Only this branch gives the disabled state a border color; the other path leaves it unset.
      stateElementStyle5.BorderColor = UiMetrics.BorderPaleColor;
    }
    return (BaseStyle) buttonStyles;
  }
}
