/*
 * Extends the traverse context with a settable hit-test result, so a traversal can carry a
 * hit-test outcome along with its cancel flag and index.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Context parameter for Traversable.traverse
    /// </summary>
    public class _HitTestTraverseContext : _TraverseContext, IHitTestTraverseContext
    {
        #region IHitTestTraverseContext

        private HitTestResult _hitTestResult_;
        public HitTestResult _hitTestResult
        {
            get { return _hitTestResult_; }
            set { _hitTestResult_ = value; }
        }

        #endregion
    }

}
