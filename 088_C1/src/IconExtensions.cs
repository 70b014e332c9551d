/*
 * Wraps a C1Icon in an IconElement and gives each part of a composite icon a style named BackIcon,
 * FrontIcon or BorderIcon. A path icon's own element is named BackIcon.
 */
using C1.Framework;
using System;
using System.Linq;

#nullable disable

internal static class IconExtensions
{
  internal static IconElement ToIconElement(this C1Icon icon)
  {
    IconElement iconElement = IconElement.CreateElement(icon);
    if (icon is C1CompositeIcon compositeIcon && compositeIcon.Icons.Count > 0)
    {
      // Each part is resized to the composite's size. This changes the caller's icon objects after
      // the element has been created.
      foreach (C1Icon part in compositeIcon.Icons)
        part.Size = icon.Size;
      // The back part is the child keyed BackIcon, or the first child if no child has that key.
      IconElement backIcon = iconElement.Children.Cast<IconElement>().FirstOrDefault<IconElement>((Func<IconElement, bool>) (i => i.Key == "BackIcon"));
      if (backIcon == null)
        backIcon = iconElement.Children.Cast<IconElement>().First<IconElement>();
      backIcon.Style = new C1.Framework.Style((object) backIcon)
      {
        Name = "BackIcon"
      };
      // If the first child was picked as the back part but is keyed FrontIcon, this loop renames
      // it to FrontIcon.
      foreach (IconElement frontIcon in iconElement.Children.Cast<IconElement>().Where<IconElement>((Func<IconElement, bool>) (i => i.Key == "FrontIcon")))
      {
        frontIcon.Style = new C1.Framework.Style((object) frontIcon)
        {
          Name = "FrontIcon"
        };
      }
      foreach (IconElement borderIcon in iconElement.Children.Cast<IconElement>().Where<IconElement>((Func<IconElement, bool>) (i => i.Key == "BorderIcon")))
      {
        borderIcon.Style = new C1.Framework.Style((object) borderIcon)
        {
          Name = "BorderIcon"
        };
      }
      // Any child still without a style name falls back to FrontIcon.
      foreach (IconElement child in iconElement.Children)
      {
        if (child.Style == null || string.IsNullOrEmpty(child.Style.Name))
        {
          child.Style = new C1.Framework.Style((object) child)
          {
            Name = "FrontIcon"
          };
        }
      }
    }
    // The style's owner here is the icon object, not the element.
    if (icon is C1PathIcon pathIcon)
      iconElement.Style = new C1.Framework.Style((object) pathIcon)
      {
        Name = "BackIcon"
      };
    return iconElement;
  }
}
