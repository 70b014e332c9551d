/*
 * Defines the polygonal cartesian coordinate system by passing the layout and alignments to the
 * base definition along with the shared polygonal view builder that later creates its view.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PolygonalCartesianCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        public const string _type = "CartesianPolygonal";

        public _PolygonalCartesianCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, HAlign? hAlign, VAlign? vAlign) : base(layoutDefinition, "", hAlign, vAlign, _PolygonalCartesianCoordinateSystemViewBuilder._viewBuilder)
        {
        }
    }
}
