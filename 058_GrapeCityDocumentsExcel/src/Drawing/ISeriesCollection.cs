/*
 * The series of one chart, counted and looked up by index or name. Add builds series from a range
 * with optional RowCol and label flags, Extend takes a range, RowCol and a category-label flag,
 * and NewSeries returns a series.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface ISeriesCollection: IEnumerable<ISeries>
    {
        IChart Parent { get; }
        int Count { get; }
        void Add(IRange source);
        void Add(IRange source, RowCol rowCol);
        void Add(IRange source, RowCol rowCol, bool seriesLabels, bool categoryLabels);
        void Extend(IRange source, RowCol rowcol, bool categoryLabels);
        ISeries this[int index] { get; }
        ISeries this[string name] { get; }
        ISeries NewSeries();
    }
}
