/*
 * Maps one PointF to another; each implementer defines the coordinate change.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal interface IPointTransformer {
        PointF Transform(PointF point);
    }
}
