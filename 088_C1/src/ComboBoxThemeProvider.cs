/*
 * Builds the built-in style set for a combo box. CreateEmptyTheme creates a ComboBoxStyles bound
 * to this provider and fills in spacing. It sets per-state colours for the editor, its drop-down
 * list items, the drop-down button and the underline, then returns the result. Every colour comes
 * from SystemColors or UiMetrics. When Win32.IsWin11() is true, a final block rounds the corners
 * and overwrites some colours set earlier, so it must stay after the general assignments.
 */
using System.Drawing;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Util.Win;

internal class ComboBoxThemeProvider : BaseThemeProvider
{
  /// <summary>
  /// Each call builds a new ComboBoxStyles and queries IsWin11 again, so the result reflects the OS
  /// at call time.
  /// </summary>
  protected override BaseStyle CreateEmptyTheme()
  {
    ComboBoxStyles styles = new ComboBoxStyles(this);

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
    dropDown.BorderColor = SystemColors.Highlight;

    // Item
    ComboBoxItemStyle itemPart = styles.Item;
    // List items get no border colour (Color.Empty), and the hot, pressed and hot-pressed items
    // all share the same menu highlight pair.
    StateElementStyle default_1 = itemPart.Default;
    default_1.BackColor = SystemColors.Window;
    default_1.ForeColor = SystemColors.WindowText;
    default_1.BorderColor = Color.Empty;
    StateElementStyle hot_1 = itemPart.Hot;
    hot_1.BackColor = SystemColors.MenuHighlight;
    hot_1.ForeColor = SystemColors.HighlightText;
    StateElementStyle pressed = itemPart.Pressed;
    pressed.BackColor = SystemColors.MenuHighlight;
    pressed.ForeColor = SystemColors.HighlightText;
    StateElementStyle hotPressed = itemPart.HotPressed;
    hotPressed.BackColor = SystemColors.MenuHighlight;
    hotPressed.ForeColor = SystemColors.HighlightText;
    StateElementStyle disabled_1 = itemPart.Disabled;
    disabled_1.BackColor = SystemColors.ScrollBar;
    disabled_1.ForeColor = SystemColors.ControlDark;

    // Button
    ItemStyle buttonPart = styles.Button;
    // The button's default border colour equals its back colour, SystemColors.Window, so a
    // HotTrack border appears only on hover or press.
    StateElementStyle default_2 = buttonPart.Default;
    default_2.BackColor = SystemColors.Window;
    default_2.ForeColor = SystemColors.WindowText;
    default_2.BorderColor = SystemColors.Window;
    StateElementStyle hot_2 = buttonPart.Hot;
    hot_2.BackColor = SystemColors.GradientInactiveCaption;
    hot_2.BorderColor = SystemColors.HotTrack;
    StateElementStyle pressed_1 = buttonPart.Pressed;
    pressed_1.BackColor = SystemColors.GradientActiveCaption;
    pressed_1.BorderColor = SystemColors.HotTrack;
    StateElementStyle hotPressed_1 = buttonPart.HotPressed;
    hotPressed_1.BackColor = SystemColors.GradientActiveCaption;
    hotPressed_1.BorderColor = SystemColors.HotTrack;
    StateElementStyle disabled_2 = buttonPart.Disabled;
    disabled_2.ForeColor = SystemColors.ScrollBar;
    disabled_2.BackColor = SystemColors.ControlDark;
    disabled_2.BorderColor = SystemColors.ActiveBorder;

    // Underline
    UnderlineStyle underlinePart = styles.Underline;
    StateUnderlineStyle uDefault = underlinePart.Default;
    // The underline starts at width 0 and indent 0, and the focused state changes only its colour.
    uDefault.Width = 0;
    uDefault.Indent = 0;
    uDefault.Color = UiMetrics.BorderLightColor;
    StateUnderlineStyle uFocused = underlinePart.Focused;
    uFocused.Color = SystemColors.HotTrack;

    bool isWin11 = Win32.IsWin11();
    if (isWin11)
    {
      styles.Corners = new Corners(1);

      // Default, hot and read-only borders take BorderMidColor, while the focused border keeps
      // SystemColors.Highlight.
      defaultStyle.BorderColor = hotStyle.BorderColor = readOnlyStyle.BorderColor = UiMetrics.BorderMidColor;

      disabledStyle.BorderColor = UiMetrics.BorderHighlightColor;

      hot_2.BackColor = UiMetrics.InactiveCaptionLightColor;

      pressed_1.BackColor = hotPressed_1.BackColor = UiMetrics.ActiveCaptionLightColor;

      // This reads defaultStyle.BorderColor after the chain above, so the button fore colour
      // becomes BorderMidColor. Moving this line earlier would give BorderLightColor instead.
      default_2.ForeColor = defaultStyle.BorderColor;
      disabled_2.ForeColor = disabledStyle.BorderColor;

      // The chain is evaluated right to left, so the disabled button's back and border colours
      // both take default_2.BackColor, which is still SystemColors.Window. This replaces
      // ControlDark and ActiveBorder.
      disabled_2.BorderColor = disabled_2.BackColor = default_2.BackColor;
    }
    return styles;
  }
}
