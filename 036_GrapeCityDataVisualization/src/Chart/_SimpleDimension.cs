/*
 * Models dimensions: named lists of values, each tied to a definition that holds an encoding
 * definition, field definitions and a default scale type. A dimension value keeps its raw value,
 * keys and an optional map of aggregate results. It turns the raw value into a number on request,
 * unless an explicit value has been set.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{

    public class _Dimension
        : IDimension
    {
        private readonly IDimensionDefinition definition;

        public _Dimension(IDimensionDefinition definition, string name)
        {
            this.definition = definition;
            this._values = new List<IDimensionValue>();
            this._name = name;
        }

        protected readonly List<IDimensionValue> _values;
        public void _addValue(IDimensionValue value)
        {
            // No duplicate check: the same value can be added twice.
            this._values.push(value);
        }
        public bool _removeValue(IDimensionValue value)
        {
            // Only the first matching entry is removed, and false means nothing matched.
            var index = this._values.indexOf(value);
            if (index >= 0)
            {
                this._values.splice(index, 1);
                return true;
            }
            return false;
        }
        public string _name { get; private set; }
        public IDimensionDefinition _getDefinition()
        {
            return this.definition;
        }

        public List<IDimensionValue> _dimensionValues()
        {
            // Returns the internal list itself, so a caller's changes to it change this dimension.
            return this._values;
        }
    }

    public class _DimensionDefinition : IDimensionDefinition
    {
        private readonly IEncodingDefinition encodingDefinition;
        private readonly IDataFieldDefinition[] dataFieldDefinitions;
        private readonly ValueScaleType defaultScaleType;

        public _DimensionDefinition(IEncodingDefinition encodingDefinition, List<IDataFieldDefinition> dataFieldDefinitions, ValueScaleType defaultScaleType)
        {
            this.encodingDefinition = encodingDefinition;
            this.dataFieldDefinitions = dataFieldDefinitions.toArray();
            this.defaultScaleType = defaultScaleType;
        }
        public IEncodingDefinition _getEncodingDefinition()
        {
            return this.encodingDefinition;
        }
        public IDataFieldDefinition[] _getDataFieldDefinitions()
        {
            return this.dataFieldDefinitions;
        }
        public ValueScaleType _getDefaultScaleType()
        {
            return this.defaultScaleType;
        }
    }

    public class _DimensionValue : IDimensionValue, IQueryInterface
    {

        public DataValueType rawValue { get; private set; }
        public List<DataValueType> _keys { get; private set; }

        /// <summary>
        /// Looks up the aggregate map by a token made of the aggregate's _toString text, "_" and
        /// the field name. For example, sum and "Sales" give that text followed by "_Sales".
        /// Without a map the result is null.
        /// </summary>
        public DataValueType _getTokenValue(string fieldName, Aggregate aggregate)
        {
            if (this.aggregateValues != null)
            {
                var token = aggregate._toString() + "_" + fieldName;
                return this.aggregateValues._get(token);
            }
            return null;
        }

        private Nullable<double> value = null;
        private _Map<string, DataValueType> aggregateValues;

        /// <summary>
        /// A value set through _updatevalue takes precedence. Otherwise the number is derived from
        /// the raw value on each call, and setting null brings that derivation back.
        /// </summary>
        public Nullable<double> _value()
        {
            if (this.value != null)
            {
                return this.value;
            }
            return this._getValueByRawValue(this.rawValue);
        }

        public void _updatevalue(Nullable<double> value)
        {
            this.value = value;
        }

        /// <summary>
        /// Null stays null, a date becomes its valueOf result, true and false become 1 and 0, and
        /// anything else is cast to a nullable double.
        /// </summary>
        protected Nullable<double> _getValueByRawValue(DataValueType rawValue)
        {
            if (rawValue._isNull())
            {
                return null;
            }
            else if (rawValue._isDate())
            {
                return rawValue._toDate().valueOf();
            }
            else if (rawValue._isBool())
            {
                return rawValue._toBool() ? 1 : 0;
            }
            else
            {
                return (Nullable<double>)rawValue;
            }
        }

        public _DimensionValue(DataValueType rawValue, List<DataValueType> keys = null, _Map<string, DataValueType> aggregateValues = null)
        {
            this.rawValue = rawValue;
            // Null keys become an empty list, so _keys is never null.
            this._keys = keys != null ? keys : new List<DataValueType>();
            this.aggregateValues = aggregateValues;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Only the name "dimensionValue" exposes this object; every other name gives null.
            if (name == "dimensionValue")
            {
                return this;
            }
            return null;
        }
    }
}
