/*
 * Holds a resolved data field definition together with the aggregate to apply to it. Both are
 * fixed in the constructor and read through getter-only public properties, and two encodings are
 * compared by value.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AggregateFieldEncodingDefinition : _EncodingDefinition, IAggregateFieldEncodingDefinition
    {
        private IDataFieldDefinition dataFieldDefinition;
        private Aggregate aggregate;

        public IDataFieldDefinition _dataFieldDefinition
        {
            get { return this.dataFieldDefinition; }
            private set { this.dataFieldDefinition = value; }
        }

        public Aggregate _aggregate
        {
            get { return this.aggregate; }
            private set { this.aggregate = value; }
        }

        public _AggregateFieldEncodingDefinition(IPlotDefinition plotDefinition, IDataFieldDefinition dataFieldDefinition, Aggregate aggregate)
            : base(plotDefinition)
        {
            _dataFieldDefinition = dataFieldDefinition;
            _aggregate = aggregate;
        }

        /// <summary>
        /// Checks run from cheapest to costliest and return false at the first mismatch: the base
        /// encoding check, then the interface type, then the aggregate value, and last the field
        /// definition.
        /// </summary>
        public override bool equalsWith(IEncodingDefinition definition)
        {
            if (!base.equalsWith(definition))
            {
                return false;
            }

            if (definition is IAggregateFieldEncodingDefinition == false)
            {
                return false;
            }

            // d may be any IAggregateFieldEncodingDefinition implementation, so only its interface
            // members are read.
            var d = (IAggregateFieldEncodingDefinition)definition;

            if (_aggregate != d._aggregate)
            {
                return false;
            }

            // When this is a _DataFieldDefinition, this compares the format and the underlying
            // field but not the label. The builder above only passes a non-null definition, and a
            // null one would throw here.
            if (!_dataFieldDefinition.equalsWith(d._dataFieldDefinition))
            {
                return false;
            }

            return true;
        }
    }
}
