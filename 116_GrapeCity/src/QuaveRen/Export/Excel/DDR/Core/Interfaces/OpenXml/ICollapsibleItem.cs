/*
 * Outline state shared by rows and columns: outline level, a hidden flag and a collapsed flag.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface ICollapsibleItem
    {
        int OutLevel { get; set; }
        bool Hidden { get; set; }
        bool Collapsed { get; set; }
    }
}
