/*
 * A curve segment for one rankflow flow, modelled as a closed polygon around the rectangles of its
 * node views. The constructor builds that polygon once from the base class's symbol points. Hit
 * testing checks a point against the polygon. Applying a line style also carries fill and fill
 * opacity across, so the band can be filled.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RankflowFlowCurveSegment : _BaseSeriesCurveSegment<ISeriesCurve, IRankflowNodeView>, ILineAspectSeriesCurveSegment
    {
        public _RankflowFlowCurveSegment(ISeriesCurve owner, List<IRankflowNodeView> pointViews, IStyle style) : base(owner, pointViews, style)
        {
            _points = _createPoints();
        }

        protected override void _applyLineStyle(IStyle style, IStyle source)
        {
            if (style == null || source == null)
            {
                return;
            }

            base._applyLineStyle(style, source);

            if (source.fill != null)
            {
                style.fill = source.fill;
            }

            if(source.fillOpacity != null)
            {
                style.fillOpacity = source.fillOpacity;
            }
        }

        /// <summary>
        /// Walks node rectangles in list order along their top edges, then back along their bottom
        /// edges, and closes the ring with the first point. For nodes A and B the order is A
        /// top-left, A top-right, B top-left, B top-right, B bottom-right, B bottom-left, A
        /// bottom-right, A bottom-left, A top-left.
        /// </summary>
        private List<IPoint> _createPoints()
        {
            var topPoints = new List<IPoint>();

            var bottomPoints = new List<IPoint>();

            // With fewer than two points no outline is built and the result stays empty. Points
            // missing an X or Y value are skipped.
            if (_symbolPoints.Count > 1)
            {
                foreach (var symbolPoint in _symbolPoints)
                {
                    var x = symbolPoint._getX();

                    if (x == null)
                    {
                        continue;
                    }

                    var y = symbolPoint._getY();

                    if (y == null)
                    {
                        continue;
                    }

                    var rect = symbolPoint._getRectangle();

                    var left = rect.left;

                    var top = rect.top;

                    var right = rect.right;

                    var bottom = rect.bottom;

                    topPoints.push(new _Point(left, top));
                    topPoints.push(new _Point(right, top));

                    bottomPoints.push(new _Point(left, bottom));
                    bottomPoints.push(new _Point(right, bottom));
                }
            }
            
            var result = topPoints.concat(bottomPoints.reverse());

            if (result.Count > 0)
            {
                result.push(result[0]);
            }

            return result;
        }

        public override bool _contains(IPoint point)
        {
            return _Shared.IsInPolygon(point, _points) ? true : false;
        }
    }
}
