/*
 * Converts a worksheet edge index into the exporter's common border index, and covers only the
 * four outer edges.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
  internal static class BordersExtension
  {
    public static BorderIndex ToCommonBorderIndex(this BordersIndex bordersIndex)
    {
      switch (bordersIndex)
      {
        case BordersIndex.EdgeBottom:
          return BorderIndex.Bottom;
        case BordersIndex.EdgeTop:
          return BorderIndex.Top;
        case BordersIndex.EdgeLeft:
          return BorderIndex.Left;
        case BordersIndex.EdgeRight:
          return BorderIndex.Right;
        // Any index other than the four edges throws ArgumentOutOfRangeException, with the
        // offending value attached.
        default:
          throw new ArgumentOutOfRangeException(nameof (bordersIndex), (object) bordersIndex, (string) null);
      }
    }
  }
}
