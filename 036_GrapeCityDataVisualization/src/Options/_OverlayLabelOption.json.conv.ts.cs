/*
 * Reads an overlay label from JSON, and every label it builds is a _ReferenceLineLabelOption. An
 * object is read property by property through _util.optionFromJsonParseTreeAsync. A bare string is
 * shorthand for a label with only its text set, so "Max" gives text "Max". Null or undefined gives
 * null, and any other kind is reported through _processError before null is returned.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _OverlayLabelOptionConverter : _BaseOptionConverter<IOverlayLabelOption>
    {
        public _OverlayLabelOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IOverlayLabelOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            JsonElement? _pt;
            string text;
            if (_JsonElementExtension.isNullOrUndefined(json))
            {
                return null;
            }
            else if (_JsonElementExtension.isObject(json))
            {
                _pt = null;
                return _util.optionFromJsonParseTreeAsync(new _ReferenceLineLabelOption(_pt, settings.strictMode), json, settings);
            }
            else if (_JsonElementExtension.isString(json))
            {
                _pt = null;
                text = _JsonElementExtension.toStringValue(json);
                return new _ReferenceLineLabelOption(_pt, settings.strictMode) { text = text };
            }
            this._processError(json, settings, ErrorCode.OptionInvalidType);
            return null;
        }
    }
}
