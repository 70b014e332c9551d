/*
 * A counted, indexable and enumerable list of chart groups that belongs to one chart.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IChartGroups: IEnumerable<IChartGroup>
    {
        int Count { get; }
        IChart Parent { get; }
        IChartGroup this[int index] { get; }
    }
}
