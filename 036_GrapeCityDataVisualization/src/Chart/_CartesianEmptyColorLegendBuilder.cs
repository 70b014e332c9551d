/*
 * Builds an empty-color legend model for any legend definition it receives, passing the adopter
 * given at construction; the option pick policy is not used.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianEmptyColorLegendBuilder : _LegendDataModelBuilder
    {
        public _CartesianEmptyColorLegendBuilder(ILegendAdopter adopter = null) : base(adopter)
        {
        }

        public override ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
        {
            return new _EmptyColorLegendDataModel(legendEncodingDefinition, _adopter);
        }
    }
}
