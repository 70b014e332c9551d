namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    /// <summary>
    /// Represents search settings.
    /// </summary>
    public sealed class SearchSettings
    {
        /// <summary>
        /// Gets or sets the text to search.
        /// </summary>
        public string FindString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not to search for whole words.
        /// </summary>
        public bool MatchWholeWord { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not to search for case-sensitive searching.
        /// </summary>
        public bool MatchCase { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the search is targeting the whole word or phrase.
        /// </summary>
        public bool MatchExact { get; set; }

        /// <summary>
        /// Gets or sets the starting page for the search.
        /// </summary>
        public int StartFind { get; set; }

        /// <summary>
        /// Gets or sets the ending page for the search.
        /// </summary>
        public int EndFind { get; set; }
    }
}
