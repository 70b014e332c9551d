/*
 * Carries an optional clip rectangle and an opacity, stored in base-class properties, under the
 * PushLayer operation type.
 */
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class PushLayerOperation : SvgOperation
    {
        internal PushLayerOperation(System.Drawing.RectangleF? clipBounds, float opacity)
        {
            this.ClipRect = clipBounds;
            this.Opacity = opacity;
        }

        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.PushLayer;
    }
}
