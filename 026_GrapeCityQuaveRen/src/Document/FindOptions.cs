namespace GrapeCity.QuaveRen.Document
{
    /// <summary>
    /// Specifies options for finding a text in TextBox
    /// </summary>
    public class FindOptions
    {
        /// <summary>
        /// All options default to false: a case-insensitive forward search that also matches inside
        /// words.
        /// </summary>
        private bool matchCase = false;
        private bool matchWholeWord = false;
        private bool reverse = false;

        /// <summary>
        /// true to search for a text only as a whole word, otherwise false
        /// </summary>
        public bool MatchWholeWord
        {
            get
            {
                return matchWholeWord;
            }
            set
            {
                matchWholeWord = value;
            }
        }

        /// <summary>
        /// true if matching is case sensitive, otherwise false
        /// </summary>
        public bool MatchCase
        {
            get
            {
                return matchCase;
            }
            set
            {
                matchCase = value;
            }
        }

        /// <summary>
        /// true to search backward from the current position, otherwise false
        /// </summary>
        public bool Reverse
        {
            get
            {
                return reverse;
            }
            set
            {
                reverse = value;
            }
        }
    }
}
