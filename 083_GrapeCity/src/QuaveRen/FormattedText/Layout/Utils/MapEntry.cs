namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    //BiDi
    /// <summary>
    /// A MapEntry struct represents the original index and length values.  See UAX-9 rule L1 for more info.
    /// </summary>
    internal struct MapEntry
    {
        /// <summary>
        /// Start and Length are not checked, so a zero or negative length is kept as given.
        /// </summary>
        private int _start;
        private int _length;

        /// <summary>
        /// MapEntry constructor.
        /// </summary>
        /// <param name="start">Index value.</param>
        /// <param name="length">Length value.</param>
        public MapEntry(int start, int length)
        {
            _start = start;
            _length = length;
        }

        /// <summary>
        /// Index value.
        /// </summary>
        public int Start { get { return _start; } set { _start = value; } }

        /// <summary>
        /// Length value.
        /// </summary>
        public int Length { get { return _length; } set { _length = value; } }
    }
}
