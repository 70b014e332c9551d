namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Wraps a single string so that callers can tell a missing caption (null holder) from one with
    /// empty text.
    /// </summary>
    internal class CaptionText
    {
        private string text;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptionText"/> class.
        /// </summary>
        public CaptionText()
        {
        }
    }
}
