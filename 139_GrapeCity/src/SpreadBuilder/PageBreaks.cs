using System;
using System.Collections.Generic;

namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    /// Represents all the page breaks (or hidden rows, or merged cells) of a report.
    /// </summary>
    public sealed class PageBreaks
    {
        /// <summary>
        /// Represents a page break, a hidden row, or a merged cell.
        /// </summary>
        public struct PageBreak : IComparable
        {
            /// <summary>
            /// Primary coordinate, indicates the row for horizontal breaks, and the column for vertical breaks.
            /// </summary>
            internal ushort pri;
            /// <summary>
            /// Secondary start coordinate. Indicates the column for horizontal breaks, and the row for vertical breaks.
            /// </summary>
            internal ushort secStart;
            /// <summary>
            /// Secondary end coordinate.
            /// </summary>
            internal ushort secEnd;

            /// <param name="pri">Primary coordinate</param>
            /// <param name="secStart">Start secondary coordinate</param>
            /// <param name="secEnd">End secondary coordinate</param>
            internal PageBreak(ushort pri, ushort secStart, ushort secEnd)
            {
                this.pri = pri;
                this.secStart = secStart;
                this.secEnd = secEnd;
            }

            int IComparable.CompareTo(object obj)
            {
                PageBreak? b;
                if (obj == null) return 1;
                try
                {
                    // Unboxing throws InvalidCastException for any object that is not a PageBreak.
                    // That exception is turned into an ArgumentException here.
                    b = (PageBreak)obj;
                }
                catch (Exception)
                {
                    throw new ArgumentException(Resources.LocalizedText78, nameof(obj));
                }

                // Orders by primary coordinate, then secondary start, then secondary end. Only an
                // exact match on all three returns 0.
                if (this.pri < b.Value.pri) return -1;
                if (this.pri == b.Value.pri)
                {
                    if (this.secStart < b.Value.secStart) return -1;
                    if (this.secStart == b.Value.secStart)
                    {
                        if (this.secEnd < b.Value.secEnd) return -1;
                        if (this.secEnd == b.Value.secEnd) return 0;
                        return 1;
                    }
                    return 1;
                }
                return 1;
            }
        }
        /// <summary>
        /// The order is the order of insertion until Sort is called. Duplicates are kept.
        /// </summary>
        List<PageBreak> m_breaks = new List<PageBreak>(10);

        internal PageBreaks() { }

        /// <summary>
        /// Erases all the items.
        /// </summary>
        internal void Clear() { m_breaks.Clear(); }
        /// <summary>
        /// Sorts the items.
        /// </summary>
        internal void Sort() { m_breaks.Sort(); }
        /// <summary>
        /// Values are stored as given, with no check that secStart does not exceed secEnd.
        /// </summary>
        internal void AddPageBreak(ushort pri, ushort secStart, ushort secEnd)
            => m_breaks.Add(new PageBreak(pri, secStart, secEnd));
        /// <summary>
        /// Gets the count.
        /// </summary>
        public int Count { get { return m_breaks.Count; } }


        /// <summary>
        /// Returns a copy of the struct, so changing the result does not change the stored break.
        /// </summary>
        internal PageBreak this[int index] { get { return m_breaks[index]; } }
        /// <summary>
        /// Gets the items.
        /// </summary>
        public List<PageBreak> Items { get { return m_breaks; } }
    }
}
