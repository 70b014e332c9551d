/*
 * Finds where a plain label's connecting line joins the label. The candidates are the left-middle
 * and right-middle of the box, moved through the matrix and chosen by Vector.farthestPoint along
 * the x direction, which is reversed for inside labels. Unlike the bubble version, it adds no
 * pointer extension and sets no pointer type. Other attach info yields the transformed box center.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANDonutFlippingJunctionLayouter : IJunctionLayouter
    {
        private readonly _LabelShape _shape;
        public _BELROVANDonutFlippingJunctionLayouter(IGCESDonutFlippingDataLabelOption option, _LabelShape shape)
        {
            this._shape = shape;
        }

        public IPoint _getJunction(IMatrix matrix, PointAttachInfo info)
        {
            var box = this._shape._box();
            if (info is _BELROVANDonutFlippingPointAttachInfo)
            {
                var members = new List<IPoint>
                {
                    new _Point(box.left, box.top + box.height / 2),
                    new _Point(box.right, box.top + box.height / 2)
                };

                // The candidates are transformed first so they are compared in the same space as
                // the attach direction.
                var linePoints = _MatrixUtility._transformPoints(matrix, members);
                var dir = (info as _BELROVANDonutFlippingPointAttachInfo).xDir;

                if ((info as _BELROVANDonutFlippingPointAttachInfo).xDirIsInside)
                {
                    dir = dir.reverse();
                }

                return Vector.farthestPoint(linePoints, dir).point();
            }
            else
            {
                return _MatrixUtility._transformPoint(matrix, box.center);
            }
        }
    }
}
