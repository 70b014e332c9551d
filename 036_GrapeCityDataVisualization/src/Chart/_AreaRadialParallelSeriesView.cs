/*
 * Draws one area radial parallel series as a filled polygon. _createPointView makes point views
 * only for points that have a value. _layoutContent gathers the x and y of each laid-out point
 * location into two lists and closes the ring by repeating the first vertex. _drawView fills that
 * polygon using the style whose fill _applyColor picks, and it must run after _layoutContent,
 * which creates the lists.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// AreaRadialParallelSeriesView
    /// </summary>
    public class _AreaRadialParallelSeriesView : _BaseParallelSeriesView<IAreaRadialParallelPlotView, IParallelPointView, IParallelSeriesDataModel>
    {
        /// <summary>
        /// X coordinates of the polygon vertices, in point view order.
        /// </summary>
        private List<double> _pts;
        /// <summary>
        /// Y coordinates matching _pts index by index.
        /// </summary>
        private List<double> _rs;

        public _AreaRadialParallelSeriesView(IAreaRadialParallelPlotView plotView, IParallelSeriesDataModel series)
            : base(plotView, series)
        {
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutContent(render, rectangle, context);
            IParallelPointView[] parallelPointViews = this._getParallelPointViews();
            // Both lists are rebuilt on every layout, so vertices from an earlier layout never
            // carry over.
            this._pts = new List<double>();
            this._rs = new List<double>();
            if (parallelPointViews.Length <= 0) return;
            foreach (IParallelPointView pv in parallelPointViews)
            {
                IPoint point = pv._getLocation();
                if (point != null)
                {
                    this._pts.push(new double[] { point.x });
                    this._rs.push(new double[] { point.y });
                }
            }

            // Repeating the first vertex closes the outline; for points at (1,2) and (3,4) the
            // lists become x 1,3,1 and y 2,4,2.
            this._pts.push(new double[] { this._pts.@get(0) });
            this._rs.push(new double[] { this._rs.@get(0) });
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();
            this._applyStyle(render, context);
            if (this._rs.Count > 0 && this._pts.Count > 0)
            {
                render.drawPolygon(this._pts, this._rs, null, null);
            }
            render.restoreTransform();
        }

        protected override IParallelPointView _createPointView(IParallelCategoryValueModel categoryValue, IParallelPointDataModel pointDataModel)
        {
            if (pointDataModel == null)
                return null;
            // A point whose raw value is null gets no view, so it adds no vertex.
            if (pointDataModel._getValue().rawValue == null)
                return null;

            return new _AreaRadialParallelPointView(this, categoryValue, pointDataModel, null);
        }

        protected override void _applyColor(IStyle style)
        {
            // The palette default fill is applied first and is replaced by the series color when
            // one is set.
            _StyleUtility._applyFill(style, this._getParallelPlotView()._getDefinition()._paletteColorProvider._defaultColor());
            IColor color = this.color;
            if (color != null)
            {
                style.fill = color;
            }
        }
    }
}
