namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents an object used to store text formatting information.
    /// </summary>
    public class TextFormatInfo
    {
        /// <summary>
        /// Gets or sets a string containing the name of the font family.
        /// </summary>
        /// <value>The family name of the font.</value>
        public string FontFamily { get; set; }

        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        /// <value>The size of the font.</value>
        public double FontSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the font is bold.
        /// </summary>
        /// <value><c>true</c> if the font is bold; otherwise, <c>false</c>.</value>
        public bool Bold { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the font is italic.
        /// </summary>
        /// <value><c>true</c> if the font is italic; otherwise, <c>false</c>.</value>
        public bool Italic { get; set; }
    }
}
