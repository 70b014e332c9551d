/*
 * Supplies a legend builder whose model is always an _EmptyColorLegendDataModel built from the
 * definition and the adopter; the pick policy is ignored.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelEmptyColorLegendBuilder : _LegendDataModelBuilder
    {
        public _ParallelEmptyColorLegendBuilder(ILegendAdopter adopter = null)
            : base(adopter)
        {
        }

        public override ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
        {
            return new _EmptyColorLegendDataModel(legendEncodingDefinition, _adopter);
        }
    }
}
