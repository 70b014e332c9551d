/*
 * Picks the Excel renderer that handles a given layout area.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
    internal interface IExcelRenderersFactory
    {
        IExcelRenderer GetRenderer(ILayoutArea area);
    }
}
