/*
 * Normalizes a data setting into a list of IDataOption. A single JSON object becomes a one-element
 * list. An array becomes one option for each object element. Null or undefined gives an empty
 * list. Each option is filled from its JSON object by _DataOption._assignJsonObjectValue.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _DataOptionsConverter : Chart._JsonDeserializerConverter<List<IDataOption>>
    {
        public _DataOptionsConverter(bool strictMode) : base(strictMode)
        {
        }

        public override List<IDataOption> _fromJson(JsonElement json, Chart._JsonDeserializerSettings settings)
        {
            // The result is always a list and never null, even for null, undefined or invalid
            // input.
            var obj = new List<IDataOption>();
            if (!json._notUndefinedOrNull())
            {
                return obj;
            }
            else if (json._isObject())
            {
                // A bare object is accepted as shorthand for a one-item array.
                var elem = new _DataOption(null, settings.strictMode)._assignJsonObjectValue(json, settings);
                obj.push(new[] { elem });
                return obj;
            }
            else if (json._isArray())
            {
                foreach (var it2 in json._tryToArray())
                {
                    // Non-object elements are reported through _processError and then skipped, so
                    // in non-throwing mode the list only holds the valid entries.
                    if (!it2._isObject())
                    {
                        _processError(it2, settings, ErrorCode.PARSE_ERROR);
                        continue;
                    }

                    var elem = new _DataOption(null, settings.strictMode)._assignJsonObjectValue(it2, settings);
                    obj.push(new[] {elem});
                }
                return obj;
            }

            // Strings, numbers and booleans at the top level are reported, and an empty list is
            // returned if reporting does not throw.
            _processError(json, settings, ErrorCode.PARSE_ERROR);
            return obj;
        }
    }
}
