namespace DataVisualization
{
    /// <summary>
    /// Marks a view that takes part in hit testing (the axis views keep their hit-testable children).
    /// </summary>
    internal interface IHitTest
    {
    }
}
