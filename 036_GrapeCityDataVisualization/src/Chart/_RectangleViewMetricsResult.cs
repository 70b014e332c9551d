/*
 * Holds a view's measured size as the clone() of the size passed in; the setter is private, so
 * only the constructor sets it.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _RectangleViewMetricsResult : IRectangleViewMetricsResult
    {
        private ISize _sizeField;

        public _RectangleViewMetricsResult(ISize size)
        {
            _size = size.clone();
        }

        public ISize _size
        {
            get
            {
                return _sizeField;
            }
            private set
            {
                _sizeField = value;
            }
        }
    }
}
