/*
 * A traverse context that carries a rectangle, set in the constructor and replaceable later;
 * cancel and index start at false and 0 through the base constructor.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Context parameter for Traversable.traverse
    /// </summary>
    public class _TraverseContextForRectangle : _TraverseContext, ITraverseContextForRectangle
    {
        public _TraverseContextForRectangle(IRectangle rectangle)
        {
            _rectangle = rectangle;
        }

        #region ITraverseContextForRectangle

        private IRectangle _rectangle_;
        public IRectangle _rectangle
        {
            get { return _rectangle_; }
            set { _rectangle_ = value; }
        }

        #endregion
    }
}
