/*
 * Line shapes between points; several names share a value, for example Bezier, _bezier and
 * bezierCurve all equal BezierCurve, and line equals Default.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum LineAspect
    {
        Default,
        Spline,
        StepLeft,
        StepRight,
        StepCenter,
        BezierCurve,
        Horizontal,
        None,
        StepAfter,
        StepBefore,
        StepBegin,
        StepEnd,
        Vertical,
        Bezier = BezierCurve,
        _bezier = BezierCurve,
        _default = Default,
        _spline = Spline,
        bezierCurve = BezierCurve,
        line = Default,
        spline = Spline
    }
}
