/*
 * Maps a single border side to its flag, which BorderFlagMap uses to test whether a stored
 * combination includes that side.
 */
using GrapeCity.QuaveRen.Export.Excel.MELROLOR.Common;
using GrapeCity.QuaveRen.Export.Excel.MELROLOR.Core.ExcelWrappers.OpenXml;
using System;

#nullable enable

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal static class BorderIndexExtensions2
  {
    public static BorderFlag ToBorderFlags(this BorderIndex borderIndex)
    {
      switch (borderIndex)
      {
        case BorderIndex.Top:
          return BorderFlag.Top;
        case BorderIndex.Bottom:
          return BorderFlag.Bottom;
        case BorderIndex.Left:
          return BorderFlag.Left;
        case BorderIndex.Right:
          return BorderFlag.Right;
        // Only the four sides are mapped, and any other value throws instead of yielding an empty
        // flag.
        default:
          throw new ArgumentOutOfRangeException(nameof (borderIndex), (object) borderIndex, (string) null);
      }
    }
  }
}
