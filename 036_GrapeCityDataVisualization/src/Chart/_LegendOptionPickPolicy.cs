/*
 * Chooses which legend option serves a given plot and legend type. The constructor splits the
 * supplied options into those with a merge list and plain ones. _getOption first looks for a merge
 * option that lists the plot name with that type, then falls back to the first plain option of the
 * type. A plain option is removed when picked, so each is handed out at most once and later calls
 * get the next match or null.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class _LegendOptionPickPolicy : ILegendOptionPickPolicy {
        public System.Collections.Generic.List<GrapeCity.DataVisualization.Options.ILegendOption> mergeOptions { get; private set; }
        public System.Collections.Generic.List<GrapeCity.DataVisualization.Options.ILegendOption> _normalLegendOptions { get; private set; }
        public _LegendOptionPickPolicy(System.Collections.Generic.List<GrapeCity.DataVisualization.Options.ILegendOption> legendOptions
            ) {
            this.mergeOptions = new System.Collections.Generic.List<GrapeCity.DataVisualization.Options.ILegendOption>();
            this._normalLegendOptions = new System.Collections.Generic.List<GrapeCity.DataVisualization.Options.ILegendOption>();
            foreach (var option in legendOptions) {
                // An option without a merge list is matched by type alone.
                if (option.merge == null) {
                    this._normalLegendOptions.push(option);
                }
                else {
                    this.mergeOptions.push(option);
                }
            }
        }

        public GrapeCity.DataVisualization.Options.ILegendOption _getOption(string plotName, GrapeCity.DataVisualization.Options.LegendType type
            ) {
            var option = this._getMergeLegendOption(plotName, type);
            if (option == null) {
                option = this._getNormalLegendOption(type);
            }

            return option;
        }

        private GrapeCity.DataVisualization.Options.ILegendOption _getMergeLegendOption(string plotName, GrapeCity.DataVisualization.Options.LegendType type) {
            foreach (var option in this.mergeOptions) {
                // Merge options are never removed, so one can serve several plot and type pairs;
                // the first option in list order wins.
                foreach (var merge in option.merge) {
                    if (plotName == merge.plotName && merge.type == type) {
                        return option;
                    }
                }
            }

            return null;
        }

        private GrapeCity.DataVisualization.Options.ILegendOption _getNormalLegendOption(
            GrapeCity.DataVisualization.Options.LegendType type) {
            for (var i = 0; i < this._normalLegendOptions.Count; i++) {
                if (this._normalLegendOptions[i].type == type) {
                    // splice removes the match. With two plain options of one type, the first call
                    // returns the first, the second call the second, and a third returns null.
                    return this._normalLegendOptions.splice(i, 1)[0];
                }
            }

            return null;
        }
    }
}
