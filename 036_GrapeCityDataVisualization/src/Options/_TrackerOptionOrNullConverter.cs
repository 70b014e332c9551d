/*
 * Converts tracker JSON into a list of tracker options. _fromJson passes the work to
 * _ArrayConverter._toArrayOption, which is given an empty starting list and _fromJsonImp as the
 * converter for each item. _fromJsonImp accepts only an object whose "type" resolves to a
 * TrackerType value.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _TrackerOptionOrNullConverter : _BaseOptionConverter<List<ITrackerOption>>
    {

        public _TrackerOptionOrNullConverter(bool strictMode) : base(strictMode)
        {
        }

        public override List<ITrackerOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            return _ArrayConverter._toArrayOption<ITrackerOption>(json, settings, new List<ITrackerOption>(), _fromJsonImp, true);
        }

        /// <summary>
        /// A null element returns null with no error.
        /// </summary>
        public ITrackerOption _fromJsonImp(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.itNull())
            {
                return null;
            }
            if (json.isObject())
            {
                if (json.objectHasProp("type"))
                {
                    // The resolved type is only used as a gate and is not assigned here. Building
                    // the option's properties, including type, is left to _fromJsonExt.
                    var type = new _EnumConverter(_strictMode, typeof(TrackerType), null)._fromJson(json.objectGetProp("type"), settings);
                    if (type.HasValue)
                    {
                        return this._fromJsonExt(new _TrackerOption(null, settings.strictMode), json, settings);
                    }
                }
            }
            // A non-object, an object without "type", or a "type" that does not resolve to a
            // TrackerType all report an error and return null.
            _processError(json, settings, ErrorCode.UnknownProperty);
            return null;
        }
    }
}
