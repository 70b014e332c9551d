/*
 * The rectangle parameter an anchor point attaches to; None (value 0) means no parameter.
 */
namespace GrapeCity.Documents.Layout
{
    internal enum AnchorParam
    {
        None,
        Width,
        Height,
        Left,
        Right,
        Top,
        Bottom,
        HorizontalCenter,
        VerticalCenter,
    }
}
