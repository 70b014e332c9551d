/*
 * Pairs a detail encoding definition with a key. At construction, a string key is parsed into a
 * date when the definition's data field is a date field with a parser, so detail keys from date
 * fields hold dates rather than raw text.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using Math = GrapeCity.DataVisualization.TypeScript.Math;
using DataValueType = GrapeCity.DataVisualization.Options.DataValueType;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DetailValue : IDetailValue
    {
        private readonly ISingleDataFieldDetailEncodingDefinition _definition_;
        private readonly DataValueType _key_;

        public _DetailValue(ISingleDataFieldDetailEncodingDefinition definition, DataValueType key)
        {
            this._definition_ = definition;
            // This must follow the assignment of _definition_, because the helper reads that field
            // and not its definition parameter.
            this._key_ = this._key(definition, key);
        }

        public ISingleDataFieldDetailEncodingDefinition _definition()
        {
            return this._definition_;
        }

        public DataValueType _key()
        {
            return this._key_;
        }

        /// <summary>
        /// Returns the key unchanged unless it is a string, the field is a date field, a parser
        /// exists and parsing gives a non-null date; if any of these fails, the original value is
        /// kept.
        /// </summary>
        DataValueType _key(ISingleDataFieldDetailEncodingDefinition definition, DataValueType dataValueType)
        {
            var dataField = this._definition_._dataFieldDefinition._dataField;

            if (_DataValueTypeUtil._isString(dataValueType))
            {
                if (dataField is IDateDataField)
                {
                    var dateParser = (dataField as IDateDataField)._dateParser();
                    if (dateParser != null)
                    {
                        var date = dateParser._parseDate(_DataValueTypeUtil._asString(dataValueType));
                        if (date != null)
                        {
                            return _DataValueTypeUtil._createDataValueType(date);
                        }
                    }
                }
            }

            return dataValueType;
        }
    }
}
