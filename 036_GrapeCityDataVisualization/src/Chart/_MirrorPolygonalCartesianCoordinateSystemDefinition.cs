/*
 * Defines the coordinate-system definition keyed "MirrorCartesianPolygonal". It hands its layout
 * definition, alignments, that key and the shared mirror polygonal view builder to the base class.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorPolygonalCartesianCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        public new const string _type = "MirrorCartesianPolygonal";

        public _MirrorPolygonalCartesianCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, HAlign? hAlign, VAlign? vAlign)
            : base(layoutDefinition, _type, hAlign, vAlign, _MirrorPolygonalCartesianCoordinateSystemViewBuilder._viewBuilder)
        {
        }
    }
}
