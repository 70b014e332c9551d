/*
 * Turns a field reference, optionally followed by format parts, into a typed data field
 * definition. _buildDataFieldDefinition splits the text, looks up the first part in the schema
 * after trimming and normalizing it, and turns the remaining parts into a format. It then hands
 * off to the virtual _createDataFieldDefinition. Subclasses override only that last step to narrow
 * which field kinds they accept. Null is returned for empty text, an unknown field or an unhandled
 * field kind.
 */
using String = System.String;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DataFieldDefinitionBuilder : IDataFieldDefinitionBuilder
    {
        /// <summary>
        /// The first matching interface wins. Boolean, string and null fields get the plain
        /// definition, while date, number and bin fields get their typed subclasses.
        /// </summary>
        protected virtual IDataFieldDefinition _createDataFieldDefinition(IDataField dataField, String format, String label)
        {
            if (dataField is IBooleanDataField)
            {
                return new _DataFieldDefinition(dataField, format, label);
            };

            if (dataField is IDateDataField)
            {
                return new _DateDataFieldDefinition((IDateDataField)dataField, format, label);
            };

            if (dataField is INumberDataField)
            {
                return new _NumberDataFieldDefinition((INumberDataField)dataField, format, label);
            };

            if (dataField is IStringDataField)
            {
                return new _DataFieldDefinition(dataField, format, label);
            };

            if (dataField is IBinDataField)
            {
                return new _BinDataFieldDefinition((IBinDataField)dataField, format, label);
            };

            if (dataField is INullDataField)
            {
                return new _DataFieldDefinition(dataField, format, label);
            };

            return null;
        }

        private IDataField findDataField(IDataSchema dataSchema, string fieldName)
        {
            // The name is trimmed and normalized before lookup, so a reference written with
            // padding or escaped characters can still match the schema key.
            var name = _EscapedCharacterStringUtility._normalize(_EscapedCharacterStringUtility._trim(fieldName));
            return dataSchema._fields.get(name);
        }

        /// <summary>
        /// count is the number of parts after the field name. For example, parts [f] give count 0
        /// and null; parts [f, a] give count 1 and format a; parts [f, a, b] give count 2 and a
        /// joined with b.
        /// </summary>
        private string getFormat(List<string> fieldAndFormat, double count)
        {
            if (count < 1)
            {
                return null;
            }
            else if (count == 1)
            {
                return (fieldAndFormat).get(1);
            }
            else
            {
                // With more than one part left, the format parts are joined back together, so a
                // format that itself contains the separator survives the split.
                return (fieldAndFormat).slice(1).join("");
            }
        }

        public IDataFieldDefinition _buildDataFieldDefinition(string fieldWithFormat, IDataSchema dataSchema, string label = default)
        {
            // The do/while(false) block lets each failed check break out to the single null return
            // below.
            do
            {
                if (!_NativeExtension._isNullOrEmptyString(fieldWithFormat))
                {
                    var fieldAndFormat = _EscapedCharacterStringUtility._split(fieldWithFormat, "");
                    var count = fieldAndFormat.Count;
                    // The lookup uses only the first part, so any format parts never reach the
                    // schema.
                    var field = (this).findDataField(dataSchema, (fieldAndFormat).get(0));
                    if (field == null)
                    {
                        break;
                    }

                    if (!(count >= 1))
                    {
                        break;
                    }

                    string format;
                    // Subtracting one removes the field name from the part count.
                    format = this.getFormat(fieldAndFormat, count - 1);
                    return _createDataFieldDefinition(field, format, label);
                };
            }

            while (false);
            return null;
        }

        /// <summary>
        /// Shared instance used by the aggregate and hierarchical builders. It has no fields, so
        /// reusing it across calls carries no state over.
        /// </summary>
        public static readonly _DataFieldDefinitionBuilder _dataFieldDefinitionBuilder = new _DataFieldDefinitionBuilder();
    }
}
