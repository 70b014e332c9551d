/*
 * A numeric legend definition whose constructor accepts only number field definitions. Its numeric
 * field info reads the stored field back as a number field definition and asks that definition for
 * its number data field.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _NumbericLegendEncodingDefinition : _NumbericBaseLegendEncodingDefinition
    {
        public _NumbericLegendEncodingDefinition(IPlotDefinition plotDefinition, LegendType type,  string legendVisualType, INumberDataFieldDefinition fieldDefinition, Aggregate aggregate, ISortDefinition sortDefinition, ILegendDataModelBuilder legendDataModelBuilder) : base(plotDefinition, type, legendVisualType, fieldDefinition, aggregate, sortDefinition, legendDataModelBuilder)
        {
        }

        /// <summary>
        /// The cast succeeds because the constructor only accepts INumberDataFieldDefinition; an
        /// override that returns null would make _numberFieldInfo throw.
        /// </summary>
        public virtual INumberDataFieldDefinition _numberFieldDefinition()
        {
            return _fieldDefinition() as INumberDataFieldDefinition;
        }

        public override INumberDataField _numberFieldInfo()
        {
            return _numberFieldDefinition().numberDataField();
        }
    }
}
