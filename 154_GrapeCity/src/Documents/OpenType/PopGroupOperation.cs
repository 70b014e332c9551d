/*
 * A data-free SVG operation whose only content is the PopGroup operation type it reports.
 */
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class PopGroupOperation : SvgOperation
    {
        internal PopGroupOperation()
        {
        }

        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.PopGroup;
    }
}
