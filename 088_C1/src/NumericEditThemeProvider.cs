/*
 * Supplies the fallback style set for a numeric editor. CreateEmptyTheme fills a new
 * NumericEditStyles with spacing, a red empty-value mark, an empty negative-number colour,
 * per-state editor colours, a button part and an underline, then returns it. There is no drop-down
 * part. When Win32.IsWin11() is true, a final block rounds the corners and overrides some colours,
 * reading values that earlier lines set, so the order of the two sections matters.
 */
using System.Drawing;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Util.Win;

internal class NumericEditThemeProvider : BaseThemeProvider
{
  protected override BaseStyle CreateEmptyTheme()
  {
    NumericEditStyles styles = new NumericEditStyles(this);

    // Common
    styles.Padding = new Thickness(3);
    styles.Margins = new Thickness(3);
    styles.Border = new Thickness(1);
    styles.MarkEmptyColor = Color.Red;
    // NegativeColor is Color.Empty here, so no colour is given for negative numbers by default.
    styles.NegativeColor = Color.Empty;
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

    // Button
    ItemStyle buttonPart = styles.Button;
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
    // The default underline has zero width and indent, and the focused state sets only its colour,
    // to HotTrack.
    uDefault.Width = 0;
    uDefault.Indent = 0;
    uDefault.Color = UiMetrics.BorderLightColor;
    StateUnderlineStyle uFocused = underlinePart.Focused;
    uFocused.Color = SystemColors.HotTrack;

    bool isWin11 = Win32.IsWin11();
    if (isWin11)
    {
      styles.Corners = new Corners(1);

      // All four borders get BorderMidColor. The next line returns the disabled border to
      // BorderHighlightColor, which works only because it runs after this chain.
      defaultStyle.BorderColor = hotStyle.BorderColor = readOnlyStyle.BorderColor = disabledStyle.BorderColor = UiMetrics.BorderMidColor;

      disabledStyle.BorderColor = UiMetrics.BorderHighlightColor;

      hot_1.BackColor = UiMetrics.InactiveCaptionLightColor;

      pressed.BackColor = hotPressed.BackColor = UiMetrics.ActiveCaptionLightColor;

      // This copies BorderMidColor, set by the chain above, into the button's default fore colour.
      default_1.ForeColor = defaultStyle.BorderColor;
      disabled_1.ForeColor = disabledStyle.BorderColor;

      // Evaluated right to left, so the disabled button's back and border colours both end up as
      // SystemColors.Window.
      disabled_1.BorderColor = disabled_1.BackColor = default_1.BackColor;
    }
    return styles;
  }
}
