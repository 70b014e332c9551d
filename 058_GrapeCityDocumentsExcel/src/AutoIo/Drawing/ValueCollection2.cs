/*
 * Wraps a read-only list of DataPoint items; SeriesInfo2 and SeriesHolder2 expose it as Values.
 */
#nullable disable
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ValueCollection2
{
    private IReadOnlyList<DataPoint> items;

    public IReadOnlyList<DataPoint> Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }
}
