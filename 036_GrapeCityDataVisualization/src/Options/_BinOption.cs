/*
 * Wraps an optional list of numeric bin steps. The list starts null and can be filled from a JSON
 * element through _JsonDeserializer.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options
{
    public partial class _BinOption : _Option, IBinOption, IOption
    {
        private List<double> _steps;

        [_JsonDeserializerConverter(typeof(_ArrayConverter), false, "number", false)]
        public List<double> steps
        {
            get { return _steps; }
            set
            {
                // The list is kept by reference, not copied, so the caller's later edits to it are
                // visible through steps; assigning null clears it.
                if (!object.ReferenceEquals(_steps, value))
                {
                    if (value != null)
                    {
                        _steps = value;
                    }
                    else
                    {
                        _steps = null;
                    }
                }
            }
        }

        public _BinOption(JsonElement? option = default(JsonElement?), bool? strictMode = default(bool?)) : base(null, strictMode)
        {
            // The default is written before deserializing, so parsed steps are not overwritten.
            _steps = null;

            if (option != null)
            {
                _JsonDeserializer.deserialize(this, option, strictMode);
            }
        }
    }
}
