/*
 * The counted, indexable and enumerable entries of one legend, each an ILegendEntry.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface ILegendEntries : IEnumerable<ILegendEntry>
    {
        int Count { get; }
        ILegend Parent { get; }
        ILegendEntry this[int Index] { get; }
    }
}
