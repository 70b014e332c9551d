namespace GrapeCity.Documents.Excel
{
    internal struct RangeShift
    {
        public ValueTypeFlags Target;
        /// <summary>
        /// Destination start row/column
        /// </summary>
        public int NewStart;
        /// <summary>
        /// Source start row/column
        /// </summary>
        public int OldStart;
        public int Length;

        /// <summary>
        /// End is exclusive: OldStart 5 with Length 3 gives 8.
        /// </summary>
        public int OldEnd => OldStart + Length;

        public int NewEnd => NewStart + Length;

        /// <summary>
        /// Maps a row/column position in the source range to the destination range.
        /// </summary>
        /// <param name="position">Row/column position in the source range.</param>
        /// <returns>New row/column value in destination range for a cell reference in the source range.</returns>
        public int MapPosition(int position)
        {
            // Offsets the position by the shift distance; OldStart 5, NewStart 12 maps position 7
            // to 14. The position is not checked against OldStart..OldEnd.
            return position - OldStart + NewStart;
        }
    }
}
