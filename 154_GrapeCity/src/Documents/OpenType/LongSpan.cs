namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Start and Length are not checked, so a negative Length puts End before Start.
    /// </summary>
    internal struct LongSpan
    {
        /// <summary>
        /// Start of the span
        /// </summary>
        public long Start;
        /// <summary>
        /// Length of the span
        /// </summary>
        public long Length;

        /// <summary>
        /// Sum of the start and the length
        /// </summary>
        public long End
        {
            // Computed on every read and never stored, so it follows changes to Start or Length.
            get
            {
                return this.Start + this.Length;
            }
        }

        /// <summary>
        /// Constructor with explicit parameter initialization
        /// </summary>
        /// <param name="start">Start of the span</param>
        /// <param name="length">Length of the span</param>
        public LongSpan(long start, long length)
        {
            this.Start = start;
            this.Length = length;
        }
    }
}
