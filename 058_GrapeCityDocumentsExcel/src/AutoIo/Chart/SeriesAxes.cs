/*
 * Wraps one list of SeriesAxisModel entries, which PlotAreaModel2 creates when its SeriesAxes
 * property is first assigned.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class SeriesAxes
    {
        private IReadOnlyList<SeriesAxisModel> entries;

        public IReadOnlyList<SeriesAxisModel> Entries { get { return this.entries; } set { this.entries = value; } }
    }
}
