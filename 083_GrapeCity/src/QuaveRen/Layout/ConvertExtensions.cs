/*
 * Converts report lengths into whole-twip integers and builds an item's bounding rectangle from
 * its Left, Top, Width and Height.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Layout
{
  internal static class ConvertExtensions
  {
    /// <summary>
    /// The int cast truncates toward zero, so 10.7 twips becomes 10 and -10.7 becomes -10.
    /// </summary>
    public static int ToLayoutUnits(this Length len) =>
      (int) len.ToTwips(); 

    public static Rect<int> GetBounds(this IReportItem item)
    {
      if (item is null)
      {
        return Rect<int>.Empty;
      }
      else
      {
        var location = item.Location();
        var size = item.Size();
        return new Rect<int>(location, size);
      }
    }

    public static Point<int> Location(this IReportItem item)
    {
      int left = item.Left.ToLayoutUnits();
      int top = item.Top.ToLayoutUnits();
      // A line can have a negative width or height. Moving the origin back by that amount makes
      // Location together with the absolute Size cover the line. For example, Left 100 with Width
      // -40 gives x 60 and width 40.
      if (item is ILine)
      {
        int width = item.Width.ToLayoutUnits();
        if (width < 0) left += width;
        int height = item.Height.ToLayoutUnits();
        if (height < 0) top += height;
      }

      return new Point<int>(left, top);
    }

    public static Size<int> Size(this IReportItem item)
    {
      int width = Math.Abs(item.Width.ToLayoutUnits());
      int height = Math.Abs(item.Height.ToLayoutUnits());
      return new Size<int>(width, height);
    }
  }
}
