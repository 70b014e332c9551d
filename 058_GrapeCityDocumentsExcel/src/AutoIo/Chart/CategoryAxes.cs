/*
 * Wraps one list of CategoryAxisModel entries, which PlotAreaModel2 creates when its CategoryAxes
 * property is first assigned.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class CategoryAxes
    {
        private IReadOnlyList<CategoryAxisModel> entries;

        public IReadOnlyList<CategoryAxisModel> Entries { get { return this.entries; } set { this.entries = value; } }
    }
}
