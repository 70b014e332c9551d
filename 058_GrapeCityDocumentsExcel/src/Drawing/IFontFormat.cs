namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The font of a shape's or chart element's text. A value not set on the element is read from
    /// the font it inherits from.
    /// </summary>
    public interface IFontFormat
    {
        IColorFormat Color { get; }

        bool Bold { get; set; }

        bool Italic { get; set; }

        string Name { get; set; }

        double Size { get; set; }

        bool Strikethrough { get; set; }

        bool Subscript { get; set; }

        bool Superscript { get; set; }

        TextUnderlineType Underline { get; set; }

        ThemeFont ThemeFont { get; set; }
    }
}
