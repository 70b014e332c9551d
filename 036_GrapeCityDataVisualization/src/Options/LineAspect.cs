namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Default is the first member, so it holds ordinal zero.
    /// </summary>
    public enum LineAspect
    {
        Default,
        Spline,
        StepLeft,
        StepRight,
        StepCenter,
        BezierCurve
    }
}
