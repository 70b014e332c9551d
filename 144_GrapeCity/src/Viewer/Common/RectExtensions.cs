/*
 * Rounds each component of a Rect with Math.Round, which uses banker's rounding at midpoints.
 */
using System;

namespace GrapeCity.Viewer.Common
{
  public static class RectExtensions
  {
    public static Rect Round(this Rect rect, int digits)
    {
      return new Rect(
        Math.Round(rect.X, digits),
        Math.Round(rect.Y, digits),
        Math.Round(rect.Width, digits),
        Math.Round(rect.Height, digits));
    }
  }
}
