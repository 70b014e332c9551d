namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// The base class for inlines that carry a TextFormat. Format may be null when the
    /// parameterless constructor is used.
    /// </summary>
    public abstract class FormattableInline : Inline
    {
        private TextFormat m_Format;

        public FormattableInline()
        {
        }

        public FormattableInline(TextFormat format)
        {
            m_Format = format;
        }

        /// <summary>
        /// Gets or sets the format of this inline.
        /// </summary>
        public TextFormat Format
        {
            get => m_Format;
            set => m_Format = value;
        }
    }
}
