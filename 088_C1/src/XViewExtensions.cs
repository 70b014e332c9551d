/*
 * Grows a size or height by the system border thickness on both sides when a view has a
 * FixedSingle border, and leaves it unchanged otherwise.
 */
using C1.Framework;
using System.Drawing;
using System.Windows.Forms;

#nullable disable

internal static class XViewExtensions
{
  internal static Size GetBorderAdjustedSize(this XView view, Size size)
  {
    // For example, with a one-pixel system border, 100 by 20 becomes 102 by 22.
    return view.BorderStyle != BorderStyle.FixedSingle ? size : new Size(size.Width + SystemInformation.BorderSize.Width * 2, XViewExtensions.GetBorderAdjustedHeight(view, size.Height));
  }

  internal static int GetBorderAdjustedHeight(this XView view, int height)
  {
    return view.BorderStyle != BorderStyle.FixedSingle ? height : height + SystemInformation.BorderSize.Height * 2;
  }
}
