/*
 * View model of an axis title with a settable hover flag.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
    * @export
  */
    public interface IAxisTitleModel : IViewModel
    {
        bool hover { get; set; }
    }
}
