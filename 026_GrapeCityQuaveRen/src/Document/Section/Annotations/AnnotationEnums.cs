namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
    /// <summary>
    /// Direction an arrow annotation points to.
    /// </summary>
    public enum ArrowDirection
    {
        Left,
        Top,
        Right,
        Bottom
    }

    /// <summary>
    /// Layout of an image inside an annotation.
    /// </summary>
    public enum ImageLayout
    {
        Zoom,
        Tile,
        Stretch,
        Center,
        Left,
        Top,
        Right,
        Bottom,
        LeftTop,
        RightTop,
        RightBottom,
        LeftBottom
    }
}
