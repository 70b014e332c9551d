/*
 * Maps one PointF to another, and each implementation defines which transform is applied.
 */
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Objects;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal interface IPointTransformer
    {
        PointF TransformPoint(PointF point);
    }
}
