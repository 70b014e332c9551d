/*
 * Keeps cluster bookkeeping for the bar plots of one Cartesian coordinate system view.
 * _barExtension creates the extension lazily and stores it on the view, so later calls reuse the
 * same instance. _resetClusterGroups clears the shared map and lets each bar plot view refill it,
 * after which _clusterCount and _cluster read sizes from that map. The counts reflect only the
 * last reset, so reset after plots change and before reading.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _BarExtension
    {
        private readonly ICartesianCoordinateSystemView _ownerView;
        /// <summary>
        /// Maps a cluster key to an inner map; only the inner map's _size is read in this class.
        /// </summary>
        private _Map<string, _Map<string, double>> _clusterGroups;
        public static _BarExtension _barExtension(ICartesianCoordinateSystemView ownerView)
        {
            if (ownerView != null) {
                _BarExtension extension = ownerView._barExtension;
                if (extension == null) {
                    ownerView._barExtension = extension = new _BarExtension(ownerView);
                }
                return extension;
            }
            return null;
        }
        public double _clusterCount(string cluster)
        {
            // An unknown cluster yields cy.d(0) instead of failing.
            if (this._clusterGroups._has(cluster)) {
                return this._clusterGroups._get(cluster)._size;
            }
            return cy.d(0);
        }
        public double _cluster()
        {
            // Sums the inner sizes over all clusters; for example, inner sizes 2 and 3 give 5. An
            // empty map returns the starting value unchanged.
            double total = cy.d(0);
            if (this._clusterGroups._size > cy.a(0)) {
                foreach (string key in this._clusterGroups._keys) {
                    total += this._clusterGroups._get(key)._size;
                }
            }
            return total;
        }
        public _BarExtension(ICartesianCoordinateSystemView ownerView)
        {
            this._ownerView = ownerView;
            this._clusterGroups = new _Map<string, _Map<string, double>>();
        }
        public void _resetClusterGroups()
        {
            this._clusterGroups._clear();
            IPlotView[] plotViews = this._ownerView._getPlotListView()._getPlotViews();
            for (int index = cy.a(0); index < plotViews.Length; index += cy.a(1)) {
                IPlotView plotView = plotViews[index];
                if (plotView is IBarCartesianPlotView) {
                    (plotView as IBarCartesianPlotView)._resetClusterGroups(this._clusterGroups);
                }
            }
        }
        public bool showSymbol()
        {
            return cy.a(0) != 0;
        }
    }
}
