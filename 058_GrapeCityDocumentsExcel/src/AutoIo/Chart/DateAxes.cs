/*
 * Wraps one list of DateAxisModel entries, which PlotAreaModel2 creates when its DateAxes property
 * is first assigned.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class DateAxes
    {
        private IReadOnlyList<DateAxisModel> entries;

        public IReadOnlyList<DateAxisModel> Entries { get { return this.entries; } set { this.entries = value; } }
    }
}
