/*
 * Converts a JSON value into a list of symbol item options, each wrapping one symbol shape.
 * _fromJson accepts null (giving an empty list) or an array, and hands every array element to
 * _toSymbolShapeOption. That method accepts a bare string as a shape name, or an object whose
 * string "name" may carry an optional string "content". Elements it rejects come back as null and
 * are left out, so the list can be shorter than the array.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    /***
     * is for converting a list of symbol shapes. only for internal use.
     */
    public class _SymbolShapesConverter : _JsonDeserializerConverter<List<ISymbolItemOption>>
    {
        public _SymbolShapesConverter(bool strictMode) : base(strictMode)
        {
        }

        public override List<ISymbolItemOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            // A null input yields an empty list, never null, so callers can iterate the result
            // directly.
            if (json.itNull())
            {
                return new List<ISymbolItemOption>();
            }
            List<ISymbolItemOption> symbolShapes = new List<ISymbolItemOption>();
            if (json.isArray())
            {
                json.arrayEnumerateExt(item =>
                {
                    // Each element is converted on its own, so one bad element only drops that
                    // element and does not abort the rest of the array.
                    var symboShape = _toSymbolShapeOption(item, settings);
                    if (symboShape != null)
                    {
                        symbolShapes.Add(new _SymbolItemOption(null, settings.strictMode) { shape = symboShape });
                    }
                });
            }
            else
            {
                // A non-array value reports an error and still returns the empty list created
                // above.
                _processError(json, settings, ErrorCode.UnknownProperty);
            }

            return symbolShapes;
        }

        ISymbolShapeOption _toSymbolShapeOption(JsonElement jsonElement, _JsonDeserializerSettings _settings)
        {
            // A plain string such as "circle" becomes a shape named "circle" with null content.
            if (jsonElement.isString())
            {
                var name = jsonElement.valueAsString();
                return new _SymbolShapeOption(null, _settings.strictMode) { name = name, content = null };
            }
            else if (jsonElement.isObject())
            {
                var jsonNameProp = jsonElement.objectHasProp("name") ? jsonElement.objectGetProp("name") : null as JsonElement?;
                var jsonContentProp = jsonElement.objectHasProp("content") ? jsonElement.objectGetProp("content") : null as JsonElement?;
                // The object path needs a string "name". "content" may be absent, null or
                // undefined, giving null content, or it may be a string.
                if (jsonNameProp != null && !jsonNameProp.Value.isNull() && !jsonNameProp.Value.isUndefined() && jsonNameProp.Value.isString())
                {
                    bool contentMissing = jsonContentProp == null || jsonContentProp.Value.isNull() || jsonContentProp.Value.isUndefined();
                    if (contentMissing || jsonContentProp.Value.isString())
                    {
                        ISymbolShapeOption symbolShape = null;
                        string content = contentMissing ? null : jsonContentProp.Value.valueAsString();
                        symbolShape = new _SymbolShapeOption(null, _settings.strictMode) { name = jsonNameProp.Value.valueAsString(), content = content };
                        return symbolShape;
                    }
                }
                // This point is reached only when the object was not accepted. A non-string "name"
                // or "content" each reports its own error here. A missing name reports nothing
                // here.
                if (jsonNameProp != null && !jsonNameProp.Value.isNull() && !jsonNameProp.Value.isUndefined())
                {
                    if (!jsonNameProp.Value.isString())
                    {
                        _processError(jsonNameProp.Value, _settings, ErrorCode.UnknownProperty);
                    }
                }
                if (jsonContentProp != null && !jsonContentProp.Value.isNull() && !jsonContentProp.Value.isUndefined())
                {
                    if (!jsonContentProp.Value.isString())
                    {
                        _processError(jsonContentProp.Value, _settings, ErrorCode.UnknownProperty);
                    }
                }
            }

            // Every rejected element reaches this general error, even after the specific errors
            // above. For example, {"name":"circle","content":5} reports one error for content and
            // one for the element, then returns null.
            _processError(jsonElement, _settings, ErrorCode.UnknownProperty);
            return null;
        }
    }
}
