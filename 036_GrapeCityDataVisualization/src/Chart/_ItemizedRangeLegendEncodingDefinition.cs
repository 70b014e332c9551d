/*
 * Legend definition for itemized ranges over a number field definition.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemizedRangeLegendEncodingDefinition : _NumbericLegendEncodingDefinition
    {
        public _ItemizedRangeLegendEncodingDefinition
                (IPlotDefinition plotDefinition, LegendType type, INumberDataFieldDefinition fieldDefinition, Aggregate aggregate, ISortDefinition sortDefinition, ILegendDataModelBuilder legendDataModelBuilder) 
                : base(plotDefinition, type, _ViewUtility.a(5954), fieldDefinition, aggregate, sortDefinition, legendDataModelBuilder)
        {

        }

        /// <summary>
        /// Returns null when the stored field definition is not an INumberDataFieldDefinition.
        /// </summary>
        public override INumberDataFieldDefinition _numberFieldDefinition()
        {
            return _fieldDefinition() as INumberDataFieldDefinition;
        }



        /// <summary>
        /// Equal only to another _ItemizedRangeLegendEncodingDefinition that the base comparison
        /// accepts and that has the same aggregate. Two legends that differ only by using Min and
        /// Max aggregates are therefore unequal.
        /// </summary>
        public override bool equalsWith(ILegendDefinition definition)
        {
            if (this == definition)
            {
                return true;
            }

            if (definition is _ItemizedRangeLegendEncodingDefinition)
            {
                if (base.equalsWith(definition as _ItemizedRangeLegendEncodingDefinition))
                {
                    return _aggregate() == (definition as _ItemizedRangeLegendEncodingDefinition)._aggregate();
                }
                return false;
            }
            return false;
        }
    }
}
