/*
 * Paints shapes for SVG rendering. SvgPaint2 is the abstract base whose Fill draws a path onto a
 * GcGraphics, and SolidColorPaint fills it with one fixed color. The static HasOnlyMetadata tells
 * whether a paint server's children are limited to desc, title and metadata elements.
 */
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
  internal abstract class SvgPaint2
  {
    // fills the shape
    internal abstract void Fill(GcGraphics graphics, IPath path);

    // helper method to check if the paint server element can contain any elements influencing its visual appearance
    internal static bool HasOnlyMetadata(SvgElementCollection elements)
    {
      // A null or empty collection counts as metadata-only, so the method returns true for it.
      int n = elements == null ? 0 : elements.Count;
      if (n > 0)
      {
        // The raw backing array can be longer than Count, so the loop is bounded by n rather than
        // by items.Length.
        SvgElement[] items = elements.GetItems();
        for (int i = 0; i < n; i++)
        {
          SvgElement t = items[i];
          if (t is SvgDescElement || t is SvgTitleElement || t is SvgMetadataElement)
          {
            continue;
          }
          return false;
        }
      }
      return true;
    }
  }

  internal class SolidColorPaint : SvgPaint2
  {
    private readonly System.Drawing.Color _color;

    internal SolidColorPaint(System.Drawing.Color color)
    {
      _color = color;
    }

    internal System.Drawing.Color Color
    {
      get
      {
        return _color;
      }
    }

    internal override void Fill(GcGraphics graphics, IPath path)
    {
      graphics.FillPath(path, _color);
    }
  }
}
