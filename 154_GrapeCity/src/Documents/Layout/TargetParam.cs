/*
 * Rectangle parameters a constraint can target: angle, aspect ratio, size, edges and centers,
 * their min and max bounds, and star sizes; None is value 0 and the default.
 */
namespace GrapeCity.Documents.Layout
{
    internal enum TargetParam
    {
        None,
        Angle,
        AspectRatio,
        Width,
        Height,
        MinWidth,
        MaxWidth,
        MinHeight,
        MaxHeight,
        StarWidth,
        StarHeight,
        Left,
        Right,
        Top,
        Bottom,
        MinLeft,
        MaxLeft,
        MinRight,
        MaxRight,
        MinTop,
        MaxTop,
        MinBottom,
        MaxBottom,
        HorizontalCenter,
        VerticalCenter,
    }
}
