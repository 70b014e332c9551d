/*
 * Chooses the junction point on a plain rectangular label for swapped-axis bar labels. Middle
 * alignment uses the box centre, Bottom the bottom centre, and Top or any other alignment the top
 * centre, each transformed by the matrix. Unlike the bubble layouter, it ignores the attach info
 * and does no candidate search.
 */
using Options = GrapeCity.DataVisualization.Options;


namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANSwappedBarAlignmentJunctionLayouter : IJunctionLayouter
    {
        private readonly Options.IGCESSwappedBarAlignmentDataLabelOption _option;
        private readonly _LabelShape _shape;

        public _BELROVANSwappedBarAlignmentJunctionLayouter( Options.IGCESSwappedBarAlignmentDataLabelOption option, _LabelShape shape )
        {
            this._option = option;
            this._shape = shape;
        }

        public IPoint _getJunction( IMatrix matrix, PointAttachInfo info )
        {
            var box = this._shape._box();
            Options.VAlign apply;

            switch( this._option.vAlign )
            {
                case Options.VAlign.Bottom:

                    apply = Options.VAlign.Bottom;

                    break;

                case Options.VAlign.Middle:

                    return _MatrixUtility._transformPoint( matrix, box.center );

                case Options.VAlign.Top:

                // Unlisted alignments are handled as Top.
                default:

                    apply = Options.VAlign.Top;

                    break;
            }

            if( apply == Options.VAlign.Top )
            {
                // Example: a box with left 10 and width 40 gives x = 30 for both the top and
                // bottom junctions; only y differs.
                return _MatrixUtility._transformPoint( matrix, new _Point( box.left + box.width / 2, box.top ) );
            }
            return _MatrixUtility._transformPoint( matrix, new _Point( box.left + box.width / 2, box.bottom ) );
        }
    }
}
