/*
 * Supplies the fallback style set for a drop-down control. CreateEmptyTheme fills a new
 * DropDownControlStyles with spacing, per-state editor colours, a drop-down panel, a drop-down
 * button and an underline, then returns it. The steps match the combo box provider, except that
 * there is no item part and the drop-down border uses ActiveBorder. A trailing block, entered only
 * when Win32.IsWin11() is true, rounds the corners and overrides some earlier colours.
 */
using System.Drawing;
using C1.Win.Themes;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Util.Win;

internal class DropDownControlThemeProvider : BaseThemeProvider
{
  protected override BaseStyle CreateEmptyTheme()
  {
    DropDownControlStyles styles = new DropDownControlStyles(this);

    // Common
    styles.Padding = new Thickness(3);
    styles.Margins = new Thickness(3);
    styles.Border = new Thickness(1);
    styles.MarkEmptyColor = Color.Red;
    StateElementStyle defaultStyle = styles.Default;
    defaultStyle.BackColor = SystemColors.Window;
    defaultStyle.ForeColor = SystemColors.WindowText;
    defaultStyle.BorderColor = UiMetrics.BorderLightColor;
    StateElementStyle hotStyle = styles.Hot;
    hotStyle.BorderColor = UiMetrics.BorderDarkColor;
    StateElementStyle focusedStyle = styles.Focused;
    focusedStyle.BorderColor = SystemColors.Highlight;
    StateElementStyle readOnlyStyle = styles.Readonly;
    readOnlyStyle.BackColor = SystemColors.Control;
    StateElementStyle disabledStyle = styles.Disabled;
    disabledStyle.ForeColor = SystemColors.GrayText;
    disabledStyle.BackColor = SystemColors.Control;
    disabledStyle.BorderColor = UiMetrics.BorderHighlightColor;
    DropDownStyle dropDown = styles.DropDown;
    dropDown.BackColor = SystemColors.Menu;
    dropDown.BorderColor = SystemColors.ActiveBorder;

    // Button
    ItemStyle buttonPart = styles.Button;
    // The default button border colour is the same Window colour as its back, so a HotTrack border
    // shows only in the hot, pressed and hot-pressed states.
    StateElementStyle default_1 = buttonPart.Default;
    default_1.BackColor = SystemColors.Window;
    default_1.ForeColor = SystemColors.WindowText;
    default_1.BorderColor = SystemColors.Window;
    StateElementStyle hot_1 = buttonPart.Hot;
    hot_1.BackColor = SystemColors.GradientInactiveCaption;
    hot_1.BorderColor = SystemColors.HotTrack;
    StateElementStyle pressed = buttonPart.Pressed;
    pressed.BackColor = SystemColors.GradientActiveCaption;
    pressed.BorderColor = SystemColors.HotTrack;
    StateElementStyle hotPressed = buttonPart.HotPressed;
    hotPressed.BackColor = SystemColors.GradientActiveCaption;
    hotPressed.BorderColor = SystemColors.HotTrack;
    StateElementStyle disabled_1 = buttonPart.Disabled;
    disabled_1.ForeColor = SystemColors.ScrollBar;
    disabled_1.BackColor = SystemColors.ControlDark;
    disabled_1.BorderColor = SystemColors.ActiveBorder;

    // Underline
    UnderlineStyle underlinePart = styles.Underline;
    StateUnderlineStyle uDefault = underlinePart.Default;
    uDefault.Width = 0;
    uDefault.Indent = 0;
    uDefault.Color = UiMetrics.BorderLightColor;
    StateUnderlineStyle uFocused = underlinePart.Focused;
    uFocused.Color = SystemColors.HotTrack;

    bool isWin11 = Win32.IsWin11();
    if (isWin11)
    {
      styles.Corners = new Corners(1);

      // This chain gives all four borders BorderMidColor. The next line then moves the disabled
      // border back to BorderHighlightColor, so that line must stay after this one.
      defaultStyle.BorderColor = hotStyle.BorderColor = readOnlyStyle.BorderColor = disabledStyle.BorderColor = UiMetrics.BorderMidColor;

      disabledStyle.BorderColor = UiMetrics.BorderHighlightColor;

      hot_1.BackColor = UiMetrics.InactiveCaptionLightColor;

      pressed.BackColor = hotPressed.BackColor = UiMetrics.ActiveCaptionLightColor;

      // The button's default fore colour takes the border colour set just above, which is
      // BorderMidColor.
      default_1.ForeColor = defaultStyle.BorderColor;
      disabled_1.ForeColor = disabledStyle.BorderColor;

      // Evaluated right to left, this sets the disabled button's back colour and then its border
      // colour to SystemColors.Window, taken from default_1.BackColor.
      disabled_1.BorderColor = disabled_1.BackColor = default_1.BackColor;
    }
    return styles;
  }
}
