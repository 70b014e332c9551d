/*
 * Extends the plot configuration with a nested rankflow option, which _OptionConverter builds as a
 * _RankflowOption, and answers interface queries by name.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _RankflowPlotConfigOption : _PlotConfigOption, IRankflowPlotConfigOption
    {
        private IRankflowOption _rankflow;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_RankflowOption")]
        public IRankflowOption rankflow
        {
            get
            {
                return _rankflow;
            }
            set
            {
                if (_rankflow != value)
                {
                    _rankflow = value;
                }
            }
        }


        public _RankflowPlotConfigOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // Rankflow stays null unless the JSON supplies it.
            _rankflow = null;

            if (option != null) _buildOption(option, strictMode);
        }

        public override IQueryInterface queryInterface(string name)
        {
            // The name match is exact and case-sensitive, and any other name falls through to the
            // base class lookup.
            if (name == "IRankflowPlotConfigOption") return this;
            return base.queryInterface(name);
        }
    }
}
