/*
 * Translates between C1.Framework style settings and the WinForms image layout and content
 * alignment enums. ToImageLayout and SetBackImage map image scaling in opposite directions, but
 * not symmetrically. Every tiling variant collapses to Tile, and Clip reads as Center only when
 * the image is centered. SetContentAlignment splits a ContentAlignment into horizontal and
 * vertical Near, Center or Far values.
 */
using C1.Framework;
using System;
using System.Drawing;
using System.Windows.Forms;

#nullable disable

internal static class StyleExtensions
{
  internal static ImageLayout ToImageLayout(this C1.Framework.Style style)
  {
    // A null style reads as None.
    if (style == null)
      return ImageLayout.None;
    switch (style.BackImageScaling)
    {
      case ImageScaling.Clip:
        // Clip reads as Center only with CenterCenter alignment; Clip at LeftTop, for example,
        // reads as None.
        return style.BackImageAlignment != ImageAlignment.CenterCenter ? ImageLayout.None : ImageLayout.Center;
      case ImageScaling.Stretch:
        return ImageLayout.Stretch;
      case ImageScaling.Scale:
        return ImageLayout.Zoom;
      case ImageScaling.Tile:
      // Every tile-stretch variant reads back as plain Tile, so a round trip through SetBackImage
      // turns it into Tile.
      case ImageScaling.TileStretch:
      case ImageScaling.TileStretchHorizontal:
      case ImageScaling.TileStretchVertical:
        return ImageLayout.Tile;
      default:
        return ImageLayout.None;
    }
  }

  internal static void SetBackImage(this C1.Framework.Style style, Image image, ImageLayout layout)
  {
    if (style == null)
      return;
    // None, and any layout not listed, keep Clip at LeftTop, which ToImageLayout reads back as
    // None. Center keeps Clip but centers the image.
    ImageScaling scaling = ImageScaling.Clip;
    ImageAlignment align = ImageAlignment.LeftTop;
    switch (layout)
    {
      case ImageLayout.Center:
        align = ImageAlignment.CenterCenter;
        break;
      case ImageLayout.Stretch:
        scaling = ImageScaling.Stretch;
        break;
      case ImageLayout.Tile:
        scaling = ImageScaling.Tile;
        break;
      case ImageLayout.Zoom:
        scaling = ImageScaling.Scale;
        break;
    }
    // The lambda ignores its last three parameters and uses the captured scaling and alignment.
    // Every state style gets the same image settings, and a null state is skipped.
    Action<C1.Framework.Style, Image, ImageScaling, ImageAlignment> action = (Action<C1.Framework.Style, Image, ImageScaling, ImageAlignment>) ((s, img, iS, iA) =>
    {
      if (s == null)
        return;
      s.BackImage = img;
      s.BackImageScaling = scaling;
      s.BackImageAlignment = align;
    });
    action(style, image, scaling, align);
    action(style.Hot, image, scaling, align);
    action(style.Pressed, image, scaling, align);
    action(style.HotPressed, image, scaling, align);
    action(style.Disabled, image, scaling, align);
  }

  internal static void SetContentAlignment(this C1.Framework.Style style, ContentAlignment alignment)
  {
    // Each of the nine values sets one pair; for example, BottomCenter gives Center horizontally
    // and Far vertically. Any other value leaves the style unchanged. The style must not be null.
    switch (alignment)
    {
      case ContentAlignment.TopLeft:
        style.HorizontalAlignment = Alignment.Near;
        style.VerticalAlignment = Alignment.Near;
        break;
      case ContentAlignment.TopCenter:
        style.HorizontalAlignment = Alignment.Center;
        style.VerticalAlignment = Alignment.Near;
        break;
      case ContentAlignment.TopRight:
        style.HorizontalAlignment = Alignment.Far;
        style.VerticalAlignment = Alignment.Near;
        break;
      case ContentAlignment.MiddleLeft:
        style.HorizontalAlignment = Alignment.Near;
        style.VerticalAlignment = Alignment.Center;
        break;
      case ContentAlignment.MiddleCenter:
        style.HorizontalAlignment = Alignment.Center;
        style.VerticalAlignment = Alignment.Center;
        break;
      case ContentAlignment.MiddleRight:
        style.HorizontalAlignment = Alignment.Far;
        style.VerticalAlignment = Alignment.Center;
        break;
      case ContentAlignment.BottomLeft:
        style.HorizontalAlignment = Alignment.Near;
        style.VerticalAlignment = Alignment.Far;
        break;
      case ContentAlignment.BottomCenter:
        style.HorizontalAlignment = Alignment.Center;
        style.VerticalAlignment = Alignment.Far;
        break;
      case ContentAlignment.BottomRight:
        style.HorizontalAlignment = Alignment.Far;
        style.VerticalAlignment = Alignment.Far;
        break;
    }
  }
}
