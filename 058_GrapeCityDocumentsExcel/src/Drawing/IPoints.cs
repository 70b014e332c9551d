/*
 * The counted, indexable and enumerable data points of one series.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IPoints: IEnumerable<IPoint>
    {
        int Count { get; }
        ISeries Parent { get; }
        IPoint this[int index] { get; }
    }
}
