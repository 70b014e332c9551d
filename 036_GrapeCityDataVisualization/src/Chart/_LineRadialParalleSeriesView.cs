/*
 * Draws one radial parallel series as a closed polyline through its point views. Layout collects
 * each point view's location into two index-aligned lists, x and y, then appends the first point
 * again so the line returns to its start. Drawing renders those lists inside a transform using the
 * applied style, so layout must run before drawing. Point views exist only for points that have a
 * non-null raw value. The stroke comes from the palette's default color, and the series color
 * replaces it when set.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineRadialParalleSeriesView : _BaseParallelSeriesView<ILineRadialParallelPlotView, IParallelPointView, IParallelSeriesDataModel>
    {
        public _LineRadialParalleSeriesView(ILineRadialParallelPlotView plotView, IParallelSeriesDataModel series) : base(plotView, series)
        {
        }
        protected IStyle _defaultStyle()
        {
            return _ViewUtility._defaultLineStyle();
        }
        /// <summary>
        /// Written by _layoutContent and read by _drawView; both stay null until a layout runs with
        /// at least one point view.
        /// </summary>
        List<double> pointsX;
        List<double> pointsY;
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutContent(render, rectangle, context);

            var points = _getParallelPointViews();
            if (points.Length > 0)
            {
                pointsX = new List<double>();
                pointsY = new List<double>();
                foreach (var i in points)
                {
                    var location = i._getLocation();
                    // Points without a location are skipped in both lists together, so x and y
                    // stay the same length.
                    if (location != null)
                    {
                        pointsX.push(location.x);
                        pointsY.push(location.y);
                    }
                }

                // Repeating the first point closes the shape: locations (1,2), (3,4), (5,6) become
                // x [1,3,5,1] and y [2,4,6,2].
                if (pointsX.Count > 0)
                    pointsX.push(pointsX.@get(0));

                if (pointsY.Count > 0)
                    pointsY.push(pointsY.@get(0));
            }
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();
            _applyStyle(render, context);
            // Nothing is drawn if layout never filled the lists, but the transform is still begun
            // and restored as a pair.
            if (pointsY != null && pointsX != null && pointsY.Count > 0 && pointsX.Count > 0)
                render.drawLines(pointsX, pointsY);
            render.restoreTransform();
        }

        protected override IParallelPointView _createPointView(IParallelCategoryValueModel categoryValue, IParallelPointDataModel pointDataModel)
        {
            if (pointDataModel != null && pointDataModel._getValue().rawValue != null)
                return new _LineRadialParallelPointView(this, categoryValue, pointDataModel, null);
            return null;
        }

        protected override void _applyDefaultStyle(IStyle style)
        {
            _StyleUtility._applyStyle(style, _defaultStyle());
        }

        protected override void _applyColor(IStyle style)
        {
            var color = _getDefinition()._paletteColorProvider._defaultColor();
            if (color != null)
                style.stroke = color;
            // The series' own color is applied last, so it overrides the palette default.
            if (this.color != null)
            {
                style.stroke = this.color;
            }
        }
    }
}
