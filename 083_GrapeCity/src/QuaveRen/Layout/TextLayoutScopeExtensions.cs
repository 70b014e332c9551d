/*
 * Adds a layout scope check combining its InsideCell, IsFpl and InsideDataRegion flags.
 */
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Text;
using System.Drawing.Imaging;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Tools;
using static GrapeCity.QuaveRen.Layout.Devices;

namespace GrapeCity.QuaveRen.Layout
{
  internal static class TextLayoutScopeExtensions
  {
    public static bool InsideCell(this LayoutScope ctx)
    {
      // True only when the scope's own InsideCell flag is false and, when IsFpl is set, the scope
      // is inside a data region.
      return !ctx.InsideCell &&
             (!ctx.IsFpl || ctx.InsideDataRegion);
    }
  }
}
