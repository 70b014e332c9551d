/*
 * Describes a legend built from a list of value encoding definitions and a list of data field
 * definitions rather than from one field. The legend type is always LegendType.Custom, and the
 * aggregate is always None.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ValuesNameLegendEncodingDefinition : _LegendEncodingDefinition, IValuesNameLegendEncodingDefinition, ILegendDefinition, IEquatable<ILegendDefinition>, IQueryInterface, IDataFieldsLegendEncodingDefinition
    {
        public _ValuesNameLegendEncodingDefinition(IPlotDefinition plotDefinition, 
            List<IValueEncodingDefinition> valueEncodingDefinitions,
            List<IDataFieldDefinition> dataFieldDefinitions,
            ISortDefinition sortDefinition, 
            ILegendDataModelBuilder legendDataModelBuilder)
            : base(plotDefinition, LegendType.Custom, "", "", sortDefinition, legendDataModelBuilder, null)
        {
            // Both lists are stored as given and exposed through the properties and
            // _getDataFieldDefinitions.
            this._valueEncodingDefinitions = valueEncodingDefinitions;
            this._dataFieldDefinitions = dataFieldDefinitions;
        }

        public List<IDataFieldDefinition> _getDataFieldDefinitions()
        {
            return this._dataFieldDefinitions;
        }

        public Aggregate _getAggregate()
        {
            // Aggregation is fixed at None for this definition, whatever the encodings hold.
            return Aggregate.None;
        }

        public List<IValueEncodingDefinition> _valueEncodingDefinitions { get; private set; }

        public List<IDataFieldDefinition> _dataFieldDefinitions { get; private set; }

        public override bool equalsWith(ILegendDefinition definition)
        {
            if (!base.equalsWith(definition))
            {
                return false;
            }
            // Beyond the base comparison, only the kind of definition is checked. The value
            // encoding and data field lists play no part in equality.
            if (definition is IValuesNameLegendEncodingDefinition)
            {
                return true;
            }
            return false;
        }
    }
}
