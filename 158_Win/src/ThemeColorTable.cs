/*
 * Declares every color a theme must supply as a read-only abstract property, so drawing code can
 * hold any table and read colors without knowing the palette. Subclasses such as the dark table
 * fill in the values.
 */
using System.Drawing;

internal abstract class ThemeColorTable
{
  public abstract Color TabStripForeColor { get; }
  public abstract Color TabStripDisabledForeColor { get; }
  public abstract Color TabStripBackColor { get; }
  public abstract Color NavigatorNormalBackColor { get; }
  public abstract Color NavigatorHoverBackColor { get; }
  public abstract Color NavigatorActiveBackColor { get; }
  public abstract Color NavigatorDisabledBackColor { get; }
  public abstract Color NavigatorBorderColor { get; }
  public abstract Color NavigatorDisabledBorderColor { get; }
  public abstract Color TabControlBorderColor { get; }
  public abstract Color TabPageBackColor { get; }
  public abstract Color TabStripLineHoverColor { get; }
  public abstract Color TabStripLineFocusColor { get; }
  public abstract Color TabStripLineDisabledColor { get; }
  public abstract Color MdiButtonSymbolColor { get; }
  public abstract Color MdiButtonSymbolDisabledColor { get; }

  /// <summary>
  /// Protected, so only subclasses create instances.
  /// </summary>
  protected ThemeColorTable()
  {
  }
}
