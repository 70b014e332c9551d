/*
 * Base for legend generators: keeps the plot legend manager and the plot area legend manager given
 * at construction and exposes them to subclasses, with a _generate that does nothing unless
 * overridden.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class _LegendGenerator
    {
        private _PlotLegendManager ___plotLegendManager;

        private _PlotAreaLegendManager ___plotAreaLegendManager;

        public _LegendGenerator(_PlotLegendManager plotLegendManager, _PlotAreaLegendManager plotAreaLegendManager)
        {
            this.___plotLegendManager = plotLegendManager;
            this.___plotAreaLegendManager = plotAreaLegendManager;
        }

        protected _PlotLegendManager _plotLegendManager()
        {
            return this.___plotLegendManager;
        }

        protected _PlotAreaLegendManager _plotAreaLegendManager()
        {
            return this.___plotAreaLegendManager;
        }

        public virtual void _generate(List<_PlotData> plots)
        {

        }
    }
}
