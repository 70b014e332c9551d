/*
 * Converts overlay JSON of type "text" into a text group overlay option. It narrows the base
 * overlay converter's _canConvert check so it only claims objects whose "type" property reads
 * "text", and _fromJson builds the option through _fromJsonExt.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _TextGroupOverlayOptionConverter : _OverlayOptionConverter
    {
        public _TextGroupOverlayOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override bool _canConvert(Type typeToConvert, JsonElement json, _JsonDeserializerSettings settings)
        {
            // The base check must pass first. This method only narrows the base's answer and never
            // widens it.
            if (!base._canConvert(typeToConvert, json, settings))
            {
                return false;
            }

            // A missing or undefined "type", or any value other than "text", makes this converter
            // decline the element.
            if (json.objectHasProp("type"))
            {
                var jp = json.objectGetProp("type");
                if (!jp.isUndefined())
                {
                    if (jp.valueAsString() == "text")
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override IOverlayOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.itNull())
            {
                return null;
            }
            if (json.isObject())
            {
                return this._fromJsonExt(new _TextGroupOverlayOption(null, settings.strictMode), json, settings);
            }

            // Null returns null without an error. Any non-object value reports an error and
            // returns null.
            _processError(json, settings, ErrorCode.UnknownProperty);
            return null;
        }

    }
}
