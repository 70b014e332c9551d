/*
 * SVG path command kinds, one for each command letter regardless of case, from MoveTo to
 * EllipticalArc.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgPathCommandType
    {
        MoveTo = 0,
        ClosePath = 1,
        LineTo = 2,
        HorizontalLineTo = 3,
        VerticalLineTo = 4,
        CurveTo = 5,
        SmoothCurveTo = 6,
        QuadraticBezierCurveTo = 7,
        SmoothQuadraticBezierCurveTo = 8,
        EllipticalArc = 9,
    }
}
