/*
 * A split button that, after the base image update, recolors the second layer of its small
 * composite icon to the color picker's DefaultColor. When that layer is the stock bar path with no
 * view box, it also gets a 24×24 view box.
 */
using System;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

internal class SplitButtonIconAdjuster : C1.Win.Ribbon.XRibbonSplitButton
{ internal SplitButtonIconAdjuster(IRibbonItem item) : base(item) { }
  protected override void UpdateImages(RibbonThemeStyle theme, StyleImagePalette palette = StyleImagePalette.RibbonItem) { base.UpdateImages(theme, palette); IconSet icons = ((XRibbonElement)this).GetIconSet(); RibbonColorPicker2 item = RibbonItem as RibbonColorPicker2; if ((RibbonItem2)item != null && icons != null && icons.Contains(RibbonConst.Ribbon_SmallImageSize)) { C1CompositeIcon composite = icons[RibbonConst.Ribbon_SmallImageSize] as C1CompositeIcon; if (composite != null && composite.Icons.Count > 1) { C1VectorIcon colorBar = composite.Icons[1] as C1VectorIcon; if (colorBar != null) { colorBar.Color = item.DefaultColor; if (IsUnscaledColorBar(colorBar)) { colorBar.ViewBox = new System.Drawing.Rectangle(0, 0, 24, 24); }
        }
      }
    } }
  /// <summary>
  /// Any other path, or a view box already set, leaves the icon unchanged.
  /// </summary>
  private bool IsUnscaledColorBar(C1VectorIcon icon) { C1PathIcon pathIcon = icon as C1PathIcon; if (pathIcon != null) { if (pathIcon.ViewBox.IsEmpty) { return pathIcon.Data == "M-2.7755575615628892e-17,18.89795939167988 h24 v5.142857098579968 h-24 z"; }
    } return false; } }
