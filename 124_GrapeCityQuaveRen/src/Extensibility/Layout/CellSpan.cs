namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents a logical cell span inside a group.
    /// </summary>
    public struct CellSpan
    {
        private readonly int _start;
        /// <summary>
        /// End treats the run as inclusive, so a start of 2 with a span of 3 gives an End of 4; a
        /// span of 0 makes End one less than Start.
        /// </summary>
        private readonly int _span;

        /// <summary>
        /// Initializes a new instance of <see cref="CellSpan"/> struct with the specified cell's span parameters.
        /// </summary>
        /// <param name="start">Gets the start cell location in the group.</param>
        /// <param name="span">Gets the cell span length.</param>
        public CellSpan(int start, int span)
        {
            // Neither value is checked, so negative spans are kept as given.
            _start = start;
            _span = span;
        }

        /// <summary>
        /// Gets the start cell location in the group.
        /// </summary>
        public int Start => _start;

        /// <summary>
        /// Gets the end cell location calculated based on the start cell location and span. 
        /// </summary>
        public int End => _start + _span - 1;

        /// <summary>
        /// Gets the cell span length.
        /// </summary>
        public int Span => _span;
    }
}
