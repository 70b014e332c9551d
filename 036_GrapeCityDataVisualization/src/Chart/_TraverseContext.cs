namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Context parameter for Traversable.traverse
    /// </summary>
    public class _TraverseContext : ITraverseContext
    {
        public _TraverseContext()
        {
            _cancel = false;
            _index = 0;
        }

        #region ITraverseContext

        private bool _cancel_;
        /// <summary>
        /// Whether to cancel the traverse process.
        /// </summary>
        public bool _cancel
        {
            get { return _cancel_; }
            set { _cancel_ = value; }
        }

        private double _index_;
        /// <summary>
        /// The index number of topoligic order, start with 0.
        /// </summary>
        public double _index
        {
            get { return _index_; }
            set { _index_ = value; }
        }

        #endregion
    }
}
