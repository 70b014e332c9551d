namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A form field's text font, as FormFieldParser reads it from the field's "font" object and
    /// FreeformScaler copies it onto the page's field. Unset values stay at their defaults.
    /// </summary>
    internal class FieldFont
    {
        public double FontSize { get; set; }

        public System.Drawing.Color FontColor { get; set; }

        public string FontName { get; set; }

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public TextAlignment2 Alignment { get; set; }

        /// <summary>
        /// TemplateBinder clears it when the template options turn off font embedding for form fields.
        /// </summary>
        public bool IsEmbedded { get; set; } = true;
    }

    /// <summary>
    /// A form field's border ("border" object: width, color, style). ColorScheme sets a black
    /// colour.
    /// </summary>
    internal class FieldBorder
    {
        public double Width { get; set; }

        public System.Drawing.Color Color { get; set; }

        public BorderLineStyle2 Style { get; set; }
    }
}
