/*
 * The counted, indexable trendlines of one series; Add takes no arguments and returns an
 * ITrendline.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface ITrendlines: IEnumerable<ITrendline>
    {
        int Count { get; }
        ISeries Parent { get; }
        ITrendline Add();
        ITrendline this[int index] { get; }
    }
}
