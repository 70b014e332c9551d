/*
 * Declares an object that holds a CollapsibleToggleMap and updates collapsible data from a report
 * item and its target IExcelRange.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface ICollapsibleDataUpdater
    {
        CollapsibleToggleMap ToggleMap
        {
            get;
        }

        void UpdateCollapsibleData(IReportItem reportItem, IExcelRange excelRange);
    }
}
