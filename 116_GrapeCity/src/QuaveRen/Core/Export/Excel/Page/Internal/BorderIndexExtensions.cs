/*
 * Maps the four edge members of the spreadsheet library's borders index onto the export's common
 * border index. Any other member throws ArgumentOutOfRangeException carrying the value, so callers
 * may only pass edge sides.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal static class BorderIndexExtensions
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
                default:
                    throw new ArgumentOutOfRangeException(nameof(bordersIndex), bordersIndex, null);
            }
        }
    }
}
