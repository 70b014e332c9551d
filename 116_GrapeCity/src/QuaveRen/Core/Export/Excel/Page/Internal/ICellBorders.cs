/*
 * Declares a borders set indexed by BorderIndex, each giving an IBorderStyle, plus an integer
 * Index.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface ICellBorders
    {
        IBorderStyle this[BorderIndex index] { get; }

        int Index { get; }
    }
}
