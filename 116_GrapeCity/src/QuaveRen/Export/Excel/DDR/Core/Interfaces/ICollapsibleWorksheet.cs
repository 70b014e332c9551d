using GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces
{
    /// <summary>
    /// A worksheet that records outline and collapse data as report items are mapped onto ranges.
    /// </summary>
    internal interface ICollapsibleWorksheet
    {
        /// <summary>
        /// Toggle map used by the excel worksheet
        /// </summary>
        ToggleMap ToggleMap { get; }

        /// <summary>
        /// Updates the current excel worksheets collapsible data (toggle map or columns infos)
        /// based on the provided report item and excel range.
        /// </summary>
        /// <param name="reportItem">The report item.</param>
        /// <param name="excelRange">The excel range.</param>
        void UpdateCollapsibleData(IReportItem reportItem, IExcelRange excelRange);
    }
}
