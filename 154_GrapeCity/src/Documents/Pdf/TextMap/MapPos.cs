using System;

namespace GrapeCity.Documents.Pdf.TextMap
{
    // position in a text map: line index and position in line
    public struct MapPos
    {
        /// <summary>
        /// Line index.
        /// </summary>
        public int LineIndex;
        /// <summary>
        /// Index of a char in a line.
        /// </summary>
        public int CharIndex;

        /// <summary>
        /// If true, the CharIndex points to trailing edge of the char. Otherwise the CharIndex points to leading edge.
        /// </summary>
        public bool IsTrailing;

        /// <summary>
        /// Position in the line.
        /// </summary>
        public int PosInLine => IsTrailing ? CharIndex + 1 : CharIndex;
    }
}
