/*
 * Creates a fixed list view for one side from only the legends whose position matches this
 * builder's. It returns null when none match, and the layer view then skips that side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    internal class _FixedLegendListViewBuilder : ILegendListViewBuilder {
        private readonly LegendPosition _position;
        public _FixedLegendListViewBuilder(LegendPosition position) => this._position = position;

        public ILegendListView _buildLegendListView(ILegendLayerView legendLayerView, List<ILegendView> legendViews)
        {
            legendViews = legendViews.filter(new Func<ILegendView, bool>(this._hasSamePosition));
            // Returning null rather than an empty view is what the layer view's per-side null
            // checks depend on.
            return legendViews.Count <= 0 ? null : new _FixedLegendListView(legendLayerView, legendViews, this._position);
        }

        private bool _hasSamePosition(ILegendView legendView) => legendView._position() == this._position;
    }
}
