/*
 * Tracks a closed range of integer positions, from Index to Index2, that can grow to take in
 * single positions or spans; an Index of -1 marks the range as empty.
 */
using System.ComponentModel;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct Chunk
    {
        /// <summary>
        /// Widens the range just enough to include index and returns true when a bound moved. For
        /// example, [3,5] with 7 becomes [3,7] and returns true, while 4 changes nothing and
        /// returns false.
        /// </summary>
        internal bool Union(int index)
        {
            if (Index == -1)
            {
                Index = Index2 = index;
                return true;
            }
            if (Index > index)
            {
                Index = index;
                return true;
            }
            else if (Index2 < index)
            {
                Index2 = index;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true only when the range was empty or [c1,c2] lies wholly before or after it; an
        /// overlapping span still widens the bounds but returns false.
        /// </summary>
        internal bool Union(int c1, int c2)
        {
            if (Index == -1)
            {
                Index = c1;
                Index2 = c2;
                return true;
            }
            if (c2 < Index)
            {
                Index = c1;
                return true;
            }
            if (c1 > Index2)
            {
                Index2 = c2;
                return true;
            }
            if (Index > c1) Index = c1;
            if (Index2 < c2) Index2 = c2;
            return false;
        }
        public int Length => Index2 - Index + 1;
        public int Index;
        public int Index2;

        public Chunk(int index, int index2)
        {
            Index = index;
            Index2 = index2;
        }
    }
}
