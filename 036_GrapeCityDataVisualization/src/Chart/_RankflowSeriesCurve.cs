/*
 * Series curve over a line series shape view, a list of rankflow node views and a segment
 * callback, all handed unchanged to the base. It narrows symbol style equality so that two styles
 * must pass the base check and also agree on fill color and fill opacity.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    internal class _RankflowSeriesCurve : _SeriesCurve<ILineSeriesGraphicShapeView, IRankflowNodeView, ILineAspectSeriesCurveSegment>
    {
        public _RankflowSeriesCurve(ILineSeriesGraphicShapeView bigShapeView, List<IRankflowNodeView> pointViews, ICreateSeriesCurveSegmentCallback<IRankflowNodeView, ILineAspectSeriesCurveSegment> callback) :
            base(
                bigShapeView,
                pointViews,
                 callback)
        {

        }
        /// <summary>
        /// After a base match: when both styles exist, fill and opacity are compared; when exactly
        /// one exists and its fill is null, it matches only if its opacity is also null; two null
        /// styles match. For example, fill null with opacity 0.5 against null returns false.
        /// </summary>
        protected override bool _isSymbolPointStyleEquals(IStyle first, IStyle second)
        {
            if (!base._isSymbolPointStyleEquals(first, second))
            {
                return false;
            }
            else if (first != null && second != null)
            {
                return _colorEquals(first.fill, second.fill) && first.fillOpacity == second.fillOpacity;
            }
            else if (first != null && first.fill == null)
            {
                var fillOpacity = first.fillOpacity;
                return fillOpacity == null;
            }
            else if (second != null && second.fill == null)
            {
                var fillOpacity = second.fillOpacity;
                return fillOpacity == null;
            }
            else if (first == null && second == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
