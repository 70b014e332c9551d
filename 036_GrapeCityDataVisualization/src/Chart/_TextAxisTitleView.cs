
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The view of the axis title of the TextCategories.
    /// </summary>
    public class _TextAxisTitleView : _LineAxisTitleView
    {
        /// <summary>
        /// Creates a TextAxisTitleView object.
        /// </summary>
        /// <param name="axisView">The view of the TextCategories axis.</param>
        public _TextAxisTitleView(ILineAxisView axisView)
            : base(axisView)
        {
        }
    }
}
