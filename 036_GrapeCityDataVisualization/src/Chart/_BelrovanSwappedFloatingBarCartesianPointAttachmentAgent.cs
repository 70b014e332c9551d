/*
 * Anchors a data label to the end of a floating bar's rectangle in swapped-axes plots. The filter
 * accepts only when the owning plot's axes are swapped. The attach point sits at the rectangle's
 * vertical centre, on its left or right edge depending on whether the y axis scale is reversed.
 * The x and y directions come from the point's group view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanSwappedFloatingBarCartesianPointAttachmentAgent<TPointView> : _PointAttachmentAgent where TPointView : ICartesianPointView, IRectangleView
    {
        private readonly TPointView c;

        public _BelrovanSwappedFloatingBarCartesianPointAttachmentAgent( TPointView pointView )
        {
            this.c = pointView;
        }

        /// <summary>
        /// The query object is ignored; the result depends only on the wrapped point view's plot.
        /// </summary>
        public override bool _filter( IQueryInterface obj )
        {
            var pointView = this.c;
            return pointView._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._isSwapedAxes();
        }

        public override PointAttachInfo pointAttachmentInfo( IQueryInterface obj )
        {
            return _getPointInfo( c );
        }

        protected PointAttachInfo _getPointInfo( TPointView pointView )
        {
            var point = new _Point( 0, 0 );
            {
                point.y = pointView._getRectangle().center.y;
                // A reversed y scale takes the left edge; otherwise the right edge is used.
                if( pointView._getCartesianSeriesView()._getCartesianGroupView()._yAxisView()._scaleModel._getReversed() )
                {
                    point.x = pointView._getRectangle().left;
                }
                else
                {
                    point.x = pointView._getRectangle().right;
                }
            }

            var xyDirection = AnnotationLib._getXYDirection( pointView._getCartesianSeriesView()._getCartesianGroupView() );

            // Fixed horizontal and vertical unit vectors are passed alongside the group's x and y
            // directions.
            return new PointAttachInfo( point, Vector.horizon(), Vector.vertical(), xyDirection.xDir, xyDirection.yDir );
        }
    }
}
