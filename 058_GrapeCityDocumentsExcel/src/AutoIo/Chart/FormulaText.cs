namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Single-string wrapper for formula text. The string is stored as given, with no parsing.
    /// </summary>
    internal class FormulaText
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
        /// Initializes a new instance of the <see cref="FormulaText"/> class.
        /// </summary>
        public FormulaText()
        {
        }
    }
}
