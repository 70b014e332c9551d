/*
 * Merges color and shape legends together. _buildLegendMergePolicy offers the policy only when the
 * list holds at least one color legend and at least one shape legend, and returns null otherwise,
 * so _merge is expected to run only after that check passes. _merge copies the list with slice and
 * hands the copy to the inherited _mergeColorShapeLegend, so the caller's list is not reordered by
 * that step.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ColorShapeLegendMergePolicy : _BaseLegendMergePolicy, IPlugin, IQueryInterface
    {
        public _ColorShapeLegendMergePolicy() :base()
        {
            this.name = "_COLORSHAPE";
            this.type = "LegendMergePolicy";
            this.priority = 0;
        }
        public override ILegendMergePolicy _buildLegendMergePolicy(List<ILegendDataModel> legends)
        {
            if (this._isColorLegendExist(legends) && this._isShapeLegendExist(legends))
            {
                return this;
            }
            return null;
        }
        private bool _isColorLegendExist(List<ILegendDataModel> a)
        {
            return ArrayExtension.some(a, (b => _LegendUtility._isType(b, Options.LegendType.Color)));
        }
        private bool _isShapeLegendExist(List<ILegendDataModel> a)
        {
            return ArrayExtension.some(a, (b => _LegendUtility._isType(b, Options.LegendType.Shape)));
        }
        public override List<ILegendDataModel> _merge(List<ILegendDataModel> legends, _LegendOptionPickPolicy optionDispatcher)
        {
            var a = ArrayExtension.slice(legends) as List<ILegendDataModel>;
            a = this._mergeColorShapeLegend(a);
            return a;
        }
        public string name { get; private set; }
        public string type { get; private set; }
        private double _priority;
        public double priority { get => this._priority; private set => this._priority = value; }
        /// <summary>
        /// Shared instance named _COLORSHAPE with priority 0; the constructor sets name, type and
        /// priority once, and their setters are private.
        /// </summary>
        public static readonly _ColorShapeLegendMergePolicy _defaultPlugin = new _ColorShapeLegendMergePolicy();
    }
}
