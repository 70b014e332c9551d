namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Kinds of path commands.
    /// </summary>
    public enum PathCommandType
    {
        MoveTo, LineTo, CurveTo, QuadraticCurveTo, Arc, Close
    }
}
