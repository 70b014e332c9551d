/*
 * A border set with its own Index and one ICellBorder per BorderIndex.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface ICellBorders
    {
        int Index { get; }

        ICellBorder this[BorderIndex index] { get; }
    }
}
