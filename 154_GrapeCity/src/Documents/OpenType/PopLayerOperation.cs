/*
 * A data-free SVG operation whose only content is the PopLayer operation type it reports.
 */
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class PopLayerOperation : SvgOperation
    {
        internal PopLayerOperation()
        {
        }

        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.PopLayer;
    }
}
