/*
 * Range that groups child ranges: it adds and tests them, copies them into a caller's list, and
 * handles position shifts and block deletions against a supplied sorted range list and comparer,
 * each reported as a bool.
 */
namespace VelneNo.Common
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    internal interface ISortRange : IRange, ICloneable
    {
        // Methods
        int Add(ISortRange range);
        void Clear();
        bool Contains(IRange range);
        void GetRanges(IList<IRange> ranges);
        bool PositionChanged(int x, int y, int deltaX, int deltaY, IRangeList list, IComparer<IRange> comparer);
        bool BlockDeleting(Rectangle rect, IRangeList list, IComparer<IRange> comparer);

        // Properties
        int Index { get; }
        ISortList<IRange> Ranges { get; }
        IRange Range { get; }
    }
}
