/*
 * Converts a JSON value into a list of IOption, wrapping a lone value as a one-element array and
 * converting each element with a new _OptionConverter built from this converter's strict mode and
 * option type. Null input returns null, elements whose conversion gives null are left out, and an
 * empty array yields an empty list rather than null.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ArrayOptionConverter : _BaseOptionConverter<List<IOption>>
    {
        private string _optionType;

        public _ArrayOptionConverter(bool strictMode, string optionType)
            : base(strictMode)
        {
            this._optionType = optionType;
        }

        public override List<IOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json._isNull() == true)
            {
                return null;
            }

            var jsonArray = new List<JsonElement>();
            if (json._isArray() == true)
                jsonArray = json._asArray();
            else
                jsonArray = new List<JsonElement>() { json };

            var values = new List<IOption>();
            foreach (var item in jsonArray)
            {
                IOption value = new _OptionConverter(this._strictMode, this._optionType, false, false, ErrorCode.Exception16)._fromJson(item, settings);
                if (value != null)
                {
                    values.push(value);
                }
            }

            return values;
        }

    }
}
