/*
 * Places a connector junction on a label box for radial labels. Starting from the box center, a
 * single offset moves one coordinate to an edge, and two offsets move to a corner, or to the
 * middle of an edge when reversed; the point is then mapped through the given matrix. Offsets and
 * the swapped flag are read only from a _BELROVANPointAttachmenInfo; otherwise both stay zero and
 * the center is used. Its vertical choices differ from the non-radial layouter: with two offsets,
 * unswapped and not reversed, a positive yposition picks rect.bottom here.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANRadialLabelJunctionLayouter : IJunctionLayouter
    {
        readonly IRotatableLabelShapePrototype _shape;

        public _BELROVANRadialLabelJunctionLayouter(IGCESDataLabelOption option, IRotatableLabelShapePrototype shape)
        {
            this._shape = shape;
        }


        public IPoint _getJunction(IMatrix matrix, PointAttachInfo info)
        {
            double xposition = 0, yposition = 0;
            bool swapped = false;
            IPoint job;

            if (info is _BELROVANPointAttachmenInfo)
            {
                swapped = ((_BELROVANPointAttachmenInfo)info).swapped;
                xposition = ((_BELROVANPointAttachmenInfo)info).xposition;
                yposition = ((_BELROVANPointAttachmenInfo)info).yposition;
            }

            IRectangle rect = _shape._box();
            job = rect.center;
            // reverse is true exactly when the position is Outside.
            bool reverse = ((_shape._position() == BELROVANPosition.Outside ? 0 : 1) ^ (0)) == 0;
            // Single offset: swapped turns a y offset into an x move and an x offset into a y
            // move, each chosen through BELROVANLabelUtil.xor with reverse.
            if (xposition == 0)
            {
                if (yposition == 0)
                {
                    return _MatrixUtility._transformPoint(matrix, job);
                }
                if (swapped)
                {
                    job.x = (BELROVANLabelUtil.xor((yposition > 0), reverse) ? rect.right : rect.left);

                }
                else
                {
                    job.y = (BELROVANLabelUtil.xor((yposition > 0), reverse) ? rect.bottom : rect.top);
                }
            }
            else if (yposition == 0)
            {
                if (swapped)
                {
                    job.y = (BELROVANLabelUtil.xor((xposition > 0), reverse) ? rect.bottom : rect.top);
                }
                else
                {
                    job.x = (BELROVANLabelUtil.xor((xposition > 0), reverse) ? rect.right : rect.left);
                }
            }
            else
            {
                // Both offsets: when reversed, only one coordinate moves; otherwise both move. For
                // example, unswapped xposition 1 and yposition 1 give (right, bottom).
                if (swapped)
                {
                    if (reverse)
                    {
                        job.x = ((yposition > 0) ? rect.left : rect.right);
                    }
                    else
                    {
                        job.x = ((yposition > 0) ? rect.right : rect.left);
                        job.y = ((xposition > 0) ? rect.bottom : rect.top);
                    }
                }
                else
                {
                    if (reverse)
                    {
                        job.y = (yposition > 0) ? rect.top : rect.bottom;
                    }
                    else
                    {
                        job.x = ((xposition > 0) ? rect.right : rect.left);
                        job.y = ((yposition > 0) ? rect.bottom : rect.top);
                    }
                }
            }
            return _MatrixUtility._transformPoint(matrix, job);
        }
    }
}
