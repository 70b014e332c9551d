/*
 * Rectangle metrics for an axis that add sizes for the lines, the labels, a single label and the
 * title.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisViewMetricsResult : IRectangleViewMetricsResult
    {
        ISize _linesSize { get; }
        ISize _lablesSize { get; }
        ISize _labelSize { get; }
        ISize _titleSize { get; }
    }
}
