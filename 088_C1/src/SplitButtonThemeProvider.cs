/*
 * Supplies the fallback style set for a split button. CreateEmptyTheme fills a new
 * SplitButtonStyles with spacing, focus settings, five button states, a drop-down panel and the
 * drop-down menu items with their icon area and separator, then returns it. When Win32.IsWin11()
 * is true, a last block sets rounder corners and replaces some button colours with UiMetrics
 * values, so it must follow the general assignments.
 */
using System.Drawing;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Util.Win;

internal class SplitButtonThemeProvider : BaseThemeProvider
{
  protected override BaseStyle CreateEmptyTheme()
  {
    SplitButtonStyles styles = new SplitButtonStyles(this);

    // Common
    styles.Padding = new Thickness(3);
    styles.Margins = new Thickness(0);
    styles.Border = new Thickness(1);
    // The focus border is off, with ControlText kept as its colour in case it is switched on.
    styles.ShowFocusBorder = false;
    styles.FocusBorderColor = SystemColors.ControlText;
    // Button
    StateElementStyle default_1 = styles.Default;
    default_1.ForeColor = SystemColors.ControlText;
    default_1.BackColor = SystemColors.Control;
    default_1.BorderColor = SystemColors.ActiveBorder;
    StateElementStyle hot = styles.Hot;
    hot.BackColor = SystemColors.GradientInactiveCaption;
    hot.BorderColor = SystemColors.Highlight;
    StateElementStyle pressed = styles.Pressed;
    pressed.BackColor = SystemColors.GradientActiveCaption;
    pressed.BorderColor = SystemColors.HotTrack;
    StateElementStyle hotPressed = styles.HotPressed;
    hotPressed.BackColor = SystemColors.GradientActiveCaption;
    hotPressed.BorderColor = SystemColors.HotTrack;
    StateElementStyle disabled = styles.Disabled;
    disabled.ForeColor = SystemColors.ControlDark;
    disabled.BackColor = SystemColors.ScrollBar;
    DropDownStyle dropDown = styles.DropDown;
    dropDown.BackColor = SystemColors.Menu;
    dropDown.BorderColor = SystemColors.ActiveBorder;

    // Item
    SplitButtonItemStyle itemPart = styles.Item;
    StateElementStyle default_2 = itemPart.Default;
    default_2.BackColor = SystemColors.Menu;
    default_2.ForeColor = SystemColors.MenuText;
    default_2.BorderColor = Color.Empty;
    StateElementStyle hot_1 = itemPart.Hot;
    hot_1.BackColor = SystemColors.MenuHighlight;
    hot_1.ForeColor = SystemColors.HighlightText;
    StateElementStyle pressed_1 = itemPart.Pressed;
    pressed_1.BackColor = SystemColors.MenuHighlight;
    pressed_1.ForeColor = SystemColors.HighlightText;
    StateElementStyle hotPressed_1 = itemPart.HotPressed;
    hotPressed_1.BackColor = SystemColors.MenuHighlight;
    hotPressed_1.ForeColor = SystemColors.HighlightText;
    StateElementStyle disabled_1 = itemPart.Disabled;
    disabled_1.BackColor = SystemColors.ScrollBar;
    disabled_1.ForeColor = SystemColors.ControlDark;
    // The item icon area gets its own fore, back and border colours, separate from the item
    // states.
    StateElementStyle icon = itemPart.Icon;
    icon.ForeColor = SystemColors.MenuText;
    icon.BackColor = SystemColors.GradientInactiveCaption;
    icon.BorderColor = SystemColors.HotTrack;
    itemPart.SeparatorColor = SystemColors.ControlDark;
    bool isWin11 = Win32.IsWin11();
    if (isWin11)
    {
      // Corners are 2 here, where the editor providers use 1.
      styles.Corners = new Corners(2);

      default_1.BackColor = UiMetrics.FaceLightColor;
      default_1.BorderColor = UiMetrics.BorderSoftColor;

      hot.BackColor = UiMetrics.InactiveCaptionLightColor;
      // Only the hot and pressed back colours change; hot-pressed keeps GradientActiveCaption from
      // above.
      pressed.BackColor = UiMetrics.ActiveCaptionLightColor;

      // The disabled border, not set earlier in this method, is given BorderPaleColor only on
      // Windows 11.
      disabled.BackColor = UiMetrics.ControlShadowColor;
      disabled.BorderColor = UiMetrics.BorderPaleColor;
    }
    return styles;
  }
}
