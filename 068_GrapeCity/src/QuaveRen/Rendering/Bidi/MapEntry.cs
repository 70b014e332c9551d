namespace GrapeCity.QuaveRen.Rendering.Bidi
{
    /// <summary>
    ///     Represents a range of characters.
    /// </summary>
    public struct MapEntry
    {
        /// <summary>
        ///     Gets the length of the run.
        /// </summary>
        public int Length;

        /// <summary>
        ///     Gets the start of the run.
        /// </summary>
        public int Start;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MapEntry" /> struct.
        /// </summary>
        /// <param name="start">The starting index of a range of characters.</param>
        /// <param name="length">The length of a range of characters.</param>
        public MapEntry(int start, int length)
        {
            // Start is an index into the types array, and the range covers Start through Start +
            // Length - 1.
            this.Start = start;
            this.Length = length;
        }
    }
}
