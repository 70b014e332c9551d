/*
 * Creates the fallback label style: padding of 3, no margin or border, an empty back colour,
 * control-text fore colour, and a grey fore colour when disabled.
 */
using System.Drawing;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Framework;
using C1.Win.Input.Styles;

internal class LabelThemeProvider : BaseThemeProvider
{
  protected override BaseStyle CreateEmptyTheme()
  {
    LabelStyles styles = new LabelStyles(this);

    // Common
    styles.Padding = new Thickness(3);
    styles.Margins = new Thickness(0);
    styles.Border = new Thickness(0);
    StateElementStyle defaultStyle = styles.Default;
    defaultStyle.BackColor = Color.Empty;
    defaultStyle.ForeColor = SystemColors.ControlText;
    // ActiveBorder is assigned even though Border was set to zero thickness above.
    defaultStyle.BorderColor = SystemColors.ActiveBorder;
    StateElementStyle disabledStyle = styles.Disabled;
    // Disabled text uses the GrayText colour.
    disabledStyle.ForeColor = SystemColors.GrayText;

    return styles;
  }
}
