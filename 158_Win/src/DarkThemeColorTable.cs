/*
 * Supplies a fixed dark palette of grays for the tab strip, navigator buttons, borders, page
 * background and MDI button symbols by overriding every color the abstract table declares. Default
 * hands out one shared instance that is created on first read, though the public constructor still
 * allows separate instances. Each property builds its opaque color from fixed RGB values on every
 * read.
 */
using System.Drawing;

internal class DarkThemeColorTable : ThemeColorTable
{
  /// <summary>
  /// Stays null until Default is first read; every later read returns this same instance.
  /// </summary>
  private static DarkThemeColorTable s_default = null;
  public static DarkThemeColorTable Default
  {
    get
    {
      if (s_default == null)
      {
        s_default = new DarkThemeColorTable();
      }
      return s_default;
    }
  }

  public override Color TabStripBackColor => Color.FromArgb(77, 77, 77);

  /// <summary>
  /// Normal and disabled navigator backgrounds match the 77 gray of the strip and page, so a
  /// disabled navigator differs only by its darker 105 border instead of 217.
  /// </summary>
  public override Color NavigatorNormalBackColor => Color.FromArgb(77, 77, 77);
  /// <summary>
  /// Hover (100) and active (121) step lighter from the 77 base.
  /// </summary>
  public override Color NavigatorHoverBackColor => Color.FromArgb(100, 100, 100);
  public override Color NavigatorActiveBackColor => Color.FromArgb(121, 121, 121);
  public override Color NavigatorDisabledBackColor => Color.FromArgb(77, 77, 77);

  public override Color NavigatorBorderColor => Color.FromArgb(217, 217, 217);
  public override Color NavigatorDisabledBorderColor => Color.FromArgb(105, 105, 105);

  public override Color TabControlBorderColor => Color.FromArgb(121, 121, 121);

  public override Color TabPageBackColor => Color.FromArgb(77, 77, 77);

  public override Color TabStripLineHoverColor => Color.FromArgb(112, 112, 112);
  public override Color TabStripLineFocusColor => Color.FromArgb(217, 217, 217);
  public override Color TabStripLineDisabledColor => Color.FromArgb(105, 105, 105);

  public override Color TabStripForeColor => Color.FromArgb(255, 255, 255);
  public override Color TabStripDisabledForeColor => Color.FromArgb(105, 105, 105);

  public override Color MdiButtonSymbolColor => Color.FromArgb(195, 195, 195);
  public override Color MdiButtonSymbolDisabledColor => Color.FromArgb(112, 112, 112);

  public DarkThemeColorTable()
  {
  }
}
