/*
 * Reads an overlay option: a JSON object is passed whole to the _OverlayOption constructor. Null,
 * undefined and every other kind yield null, and the other kinds do so without any call to
 * _processError.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _OverlayOptionConverter : _BaseOptionConverter<IOverlayOption>
    {
        public _OverlayOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IOverlayOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (_JsonElementExtension.isNullOrUndefined(json))
            {
                return null;
            }
            else if (_JsonElementExtension.isObject(json))
            {
                return new _OverlayOption(json, settings.strictMode);
            }
            return null;
        }
    }
}
