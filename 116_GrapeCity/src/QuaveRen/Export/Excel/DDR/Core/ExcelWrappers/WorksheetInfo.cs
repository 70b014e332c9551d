using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
    /// <summary>
    ///     Keeps track of worksheet boundaries and where each report page areas belongs inside.
    /// </summary>
    internal class WorksheetInfo
    {
        public readonly int StartPageNumber;
        public readonly int PageCount;

        /// <summary>
        ///     Boundaries keeps right and bottom edges locations (minimal values), which allows area placing inside the worksheet.
        /// </summary>
        public readonly Boundaries BoundaryInfo;

        public readonly IEnumerable<PageArea> PageAreas;

        public readonly string Name;

        /// <summary>
        /// PageCount is fixed at construction from the number of page areas; Worksheet is assigned
        /// later.
        /// </summary>
        public WorksheetInfo(int startPageNumber, Boundaries boundaryInfo, ICollection<PageArea> pageAreas, string name = null)
        {
            StartPageNumber = startPageNumber;
            BoundaryInfo = boundaryInfo;
            PageAreas = pageAreas;
            Name = name;

            PageCount = pageAreas.Count;
        }

        public ExcelWorksheet Worksheet { get; set; }
    }
}
