namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Unknown is zero for unrecognised element names; Content and Comment are non-element nodes of
    /// the tree.
    /// </summary>
    public enum SvgElementType
    {
        Unknown = 0,
        Content = 1,
        Comment = 2,
        Svg = 3,
        Switch = 4,
        Use = 5,
        Symbol = 6,
        Title = 7,
        Metadata = 8,
        Desc = 9,
        Defs = 10,
        Group = 11,
        Path = 12,
        Circle = 13,
        Ellipse = 14,
        Line = 15,
        Polygon = 16,
        Polyline = 17,
        Rectangle = 18,
        Marker = 19,
        Text = 20,
        TextPath = 21,
        TSpan = 22,
        Anchor = 23,
        LinearGradient = 24,
        RadialGradient = 25,
        Stop = 26,
        Pattern = 27,
        ClipPath = 28,
        Style = 29,
        Image = 30,
        // Other names of the members above, as their callers write them.
        Rect = Rectangle,
        // Kinds its callers test for that the reader does not build itself.
        Script = 31,
        PresentationAttributeSet = 32,
    }
}
