/*
 * Describes a parallel-plot value encoding made of several data fields at once. Its identifier,
 * and its label when none was given, are derived lazily from the fields and cached on first
 * request. Equality checks the base state first and then compares the field definitions pairwise
 * in order.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelValueEncodingDefinition : _ValueEncodingDefinition, IParallelValueEncodingDefinition
    {
        /// <summary>
        /// Fixed at construction, and field order matters both for the derived identifier and label
        /// and for equality.
        /// </summary>
        private readonly IDataFieldDefinition[] _fieldDefinitions;
        private string _label;
        private string _identifier;

        public _ParallelValueEncodingDefinition(IPlotDefinition plotDefinition, List<IDataFieldDefinition> fieldDefinitions, bool excludeNulls, string label)
            : base(plotDefinition, excludeNulls)
        {
            this._fieldDefinitions = fieldDefinitions.toArray();
            this._label = label;
            this._identifier = null;
        }

        public IDataFieldDefinition[] _getFieldDefinitions()
        {
            return this._fieldDefinitions;
        }

        /// <summary>
        /// Concatenates the field names with no separator and caches the result, so fields price
        /// and qty give "priceqty".
        /// </summary>
        public override string _getIdentifier()
        {
            if (this._identifier == null)
            {
                var array = this._fieldDefinitions.map((a) => a._dataField._name);
                this._identifier = array.join("");
            }

            return this._identifier;
        }

        /// <summary>
        /// A non-null label given at construction is returned as is. Otherwise the fields' labels
        /// are concatenated with no separator and cached.
        /// </summary>
        public override string _getLabel()
        {
            if (this._label == null)
            {
                var array = this._fieldDefinitions.map((a) => a._label);
                this._label = array.join("");
            }

            return this._label;
        }

        public override bool equalsWith(IEncodingDefinition definition)
        {
            if (this == definition)
            {
                return true;
            }

            if (!base.equalsWith(definition))
            {
                return false;
            }

            if (definition is IParallelValueEncodingDefinition)
            {
                var another = definition as IParallelValueEncodingDefinition;
                // The same array instance counts as equal, including the case where both are null.
                if (this._getFieldDefinitions() == another._getFieldDefinitions())
                {
                    return true;
                }

                // When exactly one side has no fields, the code falls through to false. Otherwise
                // the arrays must match in length and element by element.
                if (this._getFieldDefinitions() != null && another._getFieldDefinitions() != null)
                {
                    if (this._getFieldDefinitions().Length != another._getFieldDefinitions().Length)
                    {
                        return false;
                    }

                    for (var i = 0; i < this._getFieldDefinitions().Length; i++)
                    {
                        if (this._getFieldDefinitions()[i].equalsWith(another._getFieldDefinitions()[i]) == false)
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        }
    }
}
