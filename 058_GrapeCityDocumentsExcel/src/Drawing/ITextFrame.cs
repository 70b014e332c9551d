namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The text frame of a chart title, label or shape (ShapeTextFrame): the members the comment
    /// and title code use.
    /// </summary>
    public interface ITextFrame
    {
        /// <summary>The text of the frame (comments read and format it through this).</summary>
        ITextRange TextRange { get; }

        HorizontalAnchor HorizontalAnchor { get; set; }

        /// <summary>Margins between the shape's edge and its text, in points.</summary>
        float MarginBottom { get; set; }

        float MarginLeft { get; set; }

        float MarginRight { get; set; }

        float MarginTop { get; set; }
    }
}
