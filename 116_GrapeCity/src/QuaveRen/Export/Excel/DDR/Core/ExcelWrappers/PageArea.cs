/*
 * Pairs one layout page with the Excel areas produced for it and, once SetMap is called, with the
 * map from layout areas to rendering areas.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
    /// <summary>
    ///     Encapsulates <see cref="ILayoutPage"/> with linked <see cref="IRenderingArea"/> and all processed <see cref="ExcelArea" />s.
    /// </summary>
    internal class PageArea
    {
        public readonly IEnumerable<ExcelArea> Items;
        public readonly ILayoutPage LayoutPage;
        /// <summary>
        /// Null until SetMap is called.
        /// </summary>
        public Dictionary<ILayoutArea, IRenderingArea> Map { get; private set; }

        public PageArea(ILayoutPage layoutPage, List<ExcelArea> items)
        {
            LayoutPage = layoutPage;
            Items = items;
        }

        public void SetMap(Dictionary<ILayoutArea, IRenderingArea> areaMap)
        {
            Map = areaMap;
        }
    }
}
