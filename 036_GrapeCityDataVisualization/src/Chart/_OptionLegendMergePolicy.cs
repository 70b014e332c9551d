/*
 * Merges legends according to the merge groups listed in the option dispatcher, and its
 * _buildLegendMergePolicy accepts every legend list. _merge runs _mergeInOneGroup once per group
 * and feeds each result into the next, so a later group sees legends already merged by earlier
 * ones. Within a group, matching legends are split into linear kinds and itemized kinds. Each kind
 * is merged by inherited helpers, and the results replace the group's first match in the list.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _OptionLegendMergePolicy : _BaseLegendMergePolicy, IPlugin, IQueryInterface
    {
        public _OptionLegendMergePolicy() :base()
        {
            this.name = "_OPTION";
            this.type = "LegendMergePolicy";
            this.priority = 1;
        }
        public override ILegendMergePolicy _buildLegendMergePolicy(List<ILegendDataModel> legends)
        {
            return this;
        }
        public override List<ILegendDataModel> _merge(List<ILegendDataModel> legends, _LegendOptionPickPolicy optionDispatcher)
        {
            var r = ArrayExtension.slice(legends) as List<ILegendDataModel>;

            foreach (var mg in optionDispatcher.mergeOptions)
            {
                r = this._mergeInOneGroup(r, mg);
            }
            return r;
        }
        private List<ILegendDataModel> _mergeInOneGroup(List<ILegendDataModel> a, ILegendOption b)
        {
            ILegendDataModel c = null;
            var d = ArrayExtension.slice(a) as List<ILegendDataModel>;
            var e = new List<ILegendDataModel>();
            var f = new List<ILegendDataModel>();

            foreach (var item in b.merge)
            {
                // Finds the first single legend whose plot option name equals the item's plotName
                // and whose legend type equals item.type; legends that are not
                // ISingleLegendDataModel never match.
                var findResult = _NativeExtension._findIndex(d, l =>
                {
                    if ((l is ISingleLegendDataModel) && l._getDefinition()._plotDefinition._plotOption.name == item.plotName)
                    {
                        return _LegendUtility._isType(l, item.type);
                    }
                    return false;
                });

                if (findResult == -1)
                    continue;

                var g = d.get(findResult);

                if (g is _EmptyColorLegendDataModel)
                {
                    continue;
                }
                // The first usable match becomes the anchor and stays in d to mark where the
                // merged output goes; every later match is removed from d.
                if (c == null)
                {
                    c = g;
                }
                else
                {
                    d.splice(findResult, 1);
                }

                if (!(g is ILinearLegendDataModel) && !(g is ILinearSizeLegendDataModel) && !(g is ILinearLightnessLegendDataModel))
                {
                    f.push(g);
                }
                else
                {
                    e.push(g);
                }
            }

            // A group with no usable match leaves the list as it was, returned as a copy.
            if (c == null)
                return d;

            var result = d.indexOf(c);

            var m = this._mergeLinearLegend(e);
            var n = this._mergeItemizedLegends(f);
            // The anchor is removed, and the merged legends are inserted at its old index. Each
            // splice inserts at that same index, so whatever is inserted last lands first, and the
            // kind the anchor belongs to ends up ahead.
            d.splice(result, 1);

            if (c is ILinearLegendDataModel)
            {
                if (n.Count > 0)
                {
                    d.splice(result, 0, new _CombinedLegendDataModel(n));
                }
                if (m.Count > 0)
                {
                    d.splice(result, 0, ArrayExtension.toArray(m));
                }
            }
            else
            {
                if (m.Count > 0)
                {
                    d.splice(result, 0, ArrayExtension.toArray(m));
                }
                if (n.Count > 0)
                {
                    d.splice(result, 0, new _CombinedLegendDataModel(n));
                }
            }
            return d;
        }
        private List<ILegendDataModel> _mergeItemizedLegends(List<ILegendDataModel> a)
        {
            // Three inherited merges run in order on a copy, each taking the previous output.
            var r = a.slice() as List<ILegendDataModel>;

            r = this._mergeColorShapeLegend(r);
            r = this._mergeValuesNameLegend(r);
            r = this._mergeSameTypeLegend(r);

            return r;
        }

        public string name { get; private set; }
        public string type { get; private set; }
        private double _priority;
        public double priority { get => _priority; private set => _priority = value; }

        public static readonly _OptionLegendMergePolicy _defaultPlugin = new _OptionLegendMergePolicy();
    }
}
