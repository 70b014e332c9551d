/*
 * Extends the shared page area with two boundary maps, one for the sheet's columns and one for the
 * page's rows, while the base class keeps the layout page and the area items.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    internal sealed class PageArea : ExcelWrappers.PageArea
    {
        public PageArea(ILayoutPage layoutPage, List<ExcelArea> items, BoundariesMap sheetColBoundariesMap, BoundariesMap pageRowBoundariesMap) : base(layoutPage, items)
        {
            SheetColBoundariesMap = sheetColBoundariesMap;
            PageRowBoundariesMapMap = pageRowBoundariesMap;
        }

        public BoundariesMap SheetColBoundariesMap { get; }
        public BoundariesMap PageRowBoundariesMapMap { get; }
    }
}
