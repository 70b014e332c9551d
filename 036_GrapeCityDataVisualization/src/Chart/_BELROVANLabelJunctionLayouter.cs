/*
 * Finds where a connector meets a data label. It starts from the center of the label's box and
 * moves to a side, a corner or the middle of an edge, depending on the signs of xposition and
 * yposition and on the swapped flag, then maps the point through the given matrix. Those values
 * are read only from a _BELROVANPointAttachmenInfo; any other PointAttachInfo leaves both offsets
 * at zero, so the transformed center is returned. The label's position setting (Outside or not)
 * changes which side is picked.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANLabelJunctionLayouter : IJunctionLayouter
    {
        readonly IRotatableLabelShapePrototype _shape;

        public _BELROVANLabelJunctionLayouter(IGCESDataLabelOption option, IRotatableLabelShapePrototype shape)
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
            // reverse is true exactly when the label position is Outside; the XOR with 0 changes
            // nothing.
            bool reverse = ((_shape._position() == BELROVANPosition.Outside ? 0 : 1) ^ (0)) == 0;
            // Only one offset is nonzero, so the center moves to one edge: swapped moves x for a y
            // offset and y for an x offset, each chosen by combining the sign test with reverse
            // through BELROVANLabelUtil.xor.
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
                    job.y = (BELROVANLabelUtil.xor((yposition > 0), reverse) ? rect.top : rect.bottom);
                }
            }
            else if (yposition == 0)
            {
                if (swapped)
                {
                    job.y = (BELROVANLabelUtil.xor((xposition > 0), reverse) ? rect.top : rect.bottom);

                }
                else
                {
                    job.x = (BELROVANLabelUtil.xor((xposition > 0), reverse) ? rect.right : rect.left);
                }
            }
            else
            {
                // Both offsets are nonzero: when reverse holds, only one coordinate moves, so the
                // junction sits at the middle of an edge; otherwise both move to a corner. For
                // example, unswapped xposition 1 and yposition 1 give (right, top).
                if (swapped)
                {
                    if (reverse)
                    {
                        job.y = (xposition > 0) ? rect.bottom : rect.top;
                    }
                    else
                    {
                        job.x = ((yposition > 0) ? rect.right : rect.left);
                        job.y = ((xposition > 0) ? rect.top : rect.bottom);
                    }
                }
                else
                {
                    if (reverse)
                    {
                        job.y = (yposition > 0) ? rect.bottom : rect.top;
                    }
                    else
                    {
                        job.x = ((xposition > 0) ? rect.right : rect.left);
                        job.y = ((yposition > 0) ? rect.top : rect.bottom);
                    }
                }
            }
            return _MatrixUtility._transformPoint(matrix, job);
        }
    }
}
