/*
 * Picks the point where the connecting line meets a bubble-shaped label for swapped-axis bar
 * labels. Middle alignment hides the bubble pointer and joins at the transformed box centre. Top,
 * Bottom or any other alignment transforms four candidate points around the box and picks the one
 * reaching farthest along the point's y direction, or along its reverse for Bottom. The winning
 * candidate's index is passed back to the bubble to set its pointer, so computing a junction also
 * changes the shape.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANSwappedBarAlignmentBubbleJunctionLayouter : IJunctionLayouter
    {
        private readonly IGCESSwappedBarAlignmentDataLabelOption _option;
        private readonly _BubbleLabel _shape;

        public _BELROVANSwappedBarAlignmentBubbleJunctionLayouter( IGCESSwappedBarAlignmentDataLabelOption option, _BubbleLabel shape )
        {
            _option = option;
            _shape = shape;
        }

        public IPoint _getJunction( IMatrix matrix, PointAttachInfo info )
        {
            var box = _shape._box();
            VAlign apply;

            switch( _option.vAlign )
            {
                case VAlign.Bottom:

                    apply = VAlign.Bottom;

                    break;

                case VAlign.Middle:

                    // Middle skips the candidate search entirely and leaves the bubble without a
                    // pointer.
                    _shape._setPointerType( BubblePointerType.None );
                    return _MatrixUtility._transformPoint( matrix, box.center );

                case VAlign.Top:

                // Unlisted alignments fall through to Top behaviour.
                default:

                    apply = VAlign.Top;

                    break;
            }

            List<IPoint> points;
            {
                // Candidates are transformed before comparison, so their distances are measured
                // after the matrix is applied.
                points = _MatrixUtility._transformPoints( matrix, this._getCandidatePoints( box ) );
            }
            if( apply == VAlign.Top )
            {
                return _findExtremePoint( points, info.yDir ).point();
            }

            return _findExtremePoint( points, info.yDir.reverse() ).point();
        }

        /// <summary>
        /// Candidates by index: bottom centre pushed out by the pointer height, top centre, left
        /// middle, right middle pushed out by the pointer height. The order matters because the
        /// chosen index selects the pointer type.
        /// </summary>
        List<IPoint> _getCandidatePoints( IRectangle box )
        {
            var length = this._shape.pointerSize.height;

            {
                return new List<IPoint>
                {
                    new _Point( box.left + box.width / 2, box.bottom + length ),
                    new _Point( box.left + box.width / 2, box.top ),
                    new _Point( box.left, box.top + box.height / 2 ),
                    new _Point( box.right + length, box.top + box.height / 2 ),
                };
            }
        }

        /// <summary>
        /// Projects each point onto direction with a dot product and keeps the first one with the
        /// largest projection, so ties keep the earlier index. Example: direction (0,1) over y
        /// values 5, 9, 9, 2 picks index 1. An empty list returns (0,0) and index 0.
        /// </summary>
        Vector _findExtremePoint( List<IPoint> points, Vector direction )
        {
            Vector point = new Vector( 0, 0 );
            int index = 0;
            double max = double.NegativeInfinity;
            for( int i = 0; i < points.Count; i++ )
            {
                IPoint item = points.@get( i );
                var distance = direction.dot( new Vector( item.x, item.y ) );
                if( distance > max )
                {
                    max = distance;
                    index = i;
                    point.x = item.x;
                    point.y = item.y;
                }
            }
            // The pointer is set even when no point was chosen, using index 0.
            this._shape._setPointerTypeWithIndex( index );
            return point;
        }
    }
}
