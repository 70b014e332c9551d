namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Text rendering modes of the Tr operator, in operand order.
    /// </summary>
    public enum TextRenderingMode
    {
        Fill = 0,
        Stroke = 1,
        FillStroke = 2,
        Invisible = 3,
        FillClip = 4,
        StrokeClip = 5,
        FillStrokeClip = 6,
        Clip = 7
    }
}
