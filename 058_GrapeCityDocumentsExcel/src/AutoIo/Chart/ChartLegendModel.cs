/*
 * Holds a read-only list of SeriesValues entries plus one ExtensionList under Text. Both are plain
 * fields that stay null until assigned.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartLegendModel
    {
        private IReadOnlyList<SeriesValues> entries;
        private ExtensionList text;

        public IReadOnlyList<SeriesValues> Entries { get { return this.entries; } set { this.entries = value; } }

        public ExtensionList Text { get { return this.text; } set { this.text = value; } }

    }
}
