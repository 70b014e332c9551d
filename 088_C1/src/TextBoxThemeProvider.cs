/*
 * Supplies the fallback style set for a text box. CreateEmptyTheme fills a new TextBoxStyles with
 * spacing, a red empty-value mark, per-state editor colours, a button part and an underline, then
 * returns it. When Win32.IsWin11() is true, a last block rounds the corners, gives every editor
 * border one colour and sets a non-zero underline width, overwriting values set earlier in the
 * method.
 */
using System.Drawing;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Util.Win;

internal class TextBoxThemeProvider : BaseThemeProvider
{
  protected override BaseStyle CreateEmptyTheme()
  {
    TextBoxStyles styles = new TextBoxStyles(this);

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
    uDefault.Width = 0;
    uDefault.Indent = 0;
    uDefault.Color = UiMetrics.BorderLightColor;
    StateUnderlineStyle uFocused = underlinePart.Focused;
    uFocused.Color = SystemColors.HotTrack;

    // Everything above is the default look; the block below only overrides parts of it on Windows
    // 11.
    bool isWin11 = Win32.IsWin11();
    if (isWin11)
    {
      styles.Corners = new Corners(1);

      // Unlike the other editor providers, this chain includes the focused border, so on Windows
      // 11 all five states share ControlHighlightColor. The focused state is then told apart by
      // its wider underline set below.
      defaultStyle.BorderColor = hotStyle.BorderColor = focusedStyle.BorderColor = readOnlyStyle.BorderColor = disabledStyle.BorderColor = UiMetrics.ControlHighlightColor;

      // The default underline is width 1, indent 1 and BorderLightColor. The focused underline
      // becomes width 2, indent 0 and keeps HotTrack from above.
      uDefault.Width = 1;
      uDefault.Indent = 1;
      uDefault.Color = UiMetrics.BorderLightColor;
      uFocused.Indent = 0;
      uFocused.Width = 2;

      // The disabled underline width goes back to 0.
      underlinePart.Disabled.Width = 0;
    }
    return styles;
  }
}
