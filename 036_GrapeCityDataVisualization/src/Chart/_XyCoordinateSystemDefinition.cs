/*
 * Describes the "Xy" coordinate system. It passes the layout, optional alignments, its type
 * constant and the shared _XyCoordinateSystemViewBuilder to the base definition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using Options;

    public class _XyCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        public const string _type = "Xy";

        public _XyCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, HAlign? hAlign, VAlign? vAlign)
            : base(layoutDefinition, _type, hAlign, vAlign, _XyCoordinateSystemViewBuilder._defaultBuilder)
        {
        }
    }
}
