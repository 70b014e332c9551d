/*
 * Defines the radial Cartesian coordinate system, handing its type string and the radial view
 * builder to the base definition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialCartesianCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        /// <summary>
        /// Type key passed to the base constructor.
        /// </summary>
        public const string _type = "CartesianRadial";

        public _RadialCartesianCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition,
            GrapeCity.DataVisualization.Options.HAlign? hAlign,
            GrapeCity.DataVisualization.Options.VAlign? vAlign)
            : base(layoutDefinition, _type, hAlign, vAlign, _RadialCartesianCoordinateSystemViewBuilder._viewBuilder)
        {
        }
    }
}
