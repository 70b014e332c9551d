/*
 * Gathers all values-name data-point itemized legends into one entry placed where the first of
 * them stood. _buildLegendMergePolicy offers the policy only if such a legend exists. _merge
 * splits the input in one pass, merges the gathered legends with the inherited
 * _mergeValuesNameLegend, and rebuilds the list.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ValuesNameLegendMergePolicy : _BaseLegendMergePolicy, IPlugin, IQueryInterface
    {
        public _ValuesNameLegendMergePolicy() :base()
        {
            this.name = "_VALUESNAME";
            this.type = "LegendMergePolicy";
            this.priority = 0;
        }
        public override ILegendMergePolicy _buildLegendMergePolicy(List<ILegendDataModel> legends)
        {
            if ((legends.some((a) =>
            {
                return (a is _ValuesNameDataPointItemizedLegendDataModel);
            })))
            {
                return this;
            }
            
            return null;
        }
        public override List<ILegendDataModel> _merge(List<ILegendDataModel> legends, _LegendOptionPickPolicy optionDispatcher)
        {
            var r = -1;
            var i = new List<ILegendDataModel>();
            var l = new List<ILegendDataModel>();
            for (var c = 0; c < legends.Count; c += 1)
            {
                var h = legends.get(c);
                if (h is _ValuesNameDataPointItemizedLegendDataModel)
                {
                    if (r == -1)
                    {
                        // r keeps the index of the first such legend. Every legend before it is a
                        // non-values-name legend, so r is still its position in i.
                        r = c;
                    }
                    l.push(h as _ValuesNameDataPointItemizedLegendDataModel);
                }
                else
                {
                    i.push(h);
                }
            }

            // With no values-name legend, i is a new list holding the input in its original order.
            if(r == -1)
            {
                return i;
            }
            
            // Example: [A, V1, B, V2] gives r = 1 and i = [A, B]. A single merged result yields
            // [A, V, B], several yield [A, Combined, B], and an empty result drops them all.
            List<ILegendDataModel> vcl = this._mergeValuesNameLegend(l);
            if (vcl.Count == 1)
            {
                i.splice(r, 0, vcl.get(0));
            }
            else if(vcl.Count> 1)
            {
                var a = new _CombinedLegendDataModel(vcl);
                i.splice(r, 0, a);
            }
            
            return i;
        }

        private string _name;
        public string name { get => this._name; private set => this._name = value; }
        private string _type;
        public string type { get => this._type; private set => this._type = value; }
        private double _priority;
        public double priority { get => this._priority; private set => this._priority = value; }

        public static readonly _ValuesNameLegendMergePolicy _defaultPlugin = new _ValuesNameLegendMergePolicy();
    }
}
