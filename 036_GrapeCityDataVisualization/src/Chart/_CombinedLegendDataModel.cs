/*
 * Wraps several legend data models so that they act as one itemized legend. The constructor takes
 * the adopter and option from the first member, concatenates every member's labels in order and
 * ORs every member's kind flags together. The definition and visual type also come from the first
 * member, so those calls need a non-empty list; with an empty list the adopter and option stay
 * null. Related plot views come from the plot definitions of single and merged members, and a
 * refresh is passed to each member in turn.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>
    ///Class _CombinedLegendDataModel.
    ///<para>全名：GrapeCity.DataVisualization.Chart._CombinedLegendDataModel。</para>
    ///</summary>
    public class _CombinedLegendDataModel : ICombinedLegendDataModel, ILegendDataModel, IQueryInterface, IItemizedLegendDataModel
    {
        public List<ILegendDataModel> _legends { get; private set; }

        public ILegendAdopter _adopter { get; private set; }

        public ILegendOption _option { get; private set; }

        public List<string> _labels { get; private set; }

        /// <summary>
        /// Created empty in the constructor; _items hands out this same list instance.
        /// </summary>
        public List<_ItemizedLegendItemDataModel> __items { get; private set; }

        public _CombinedLegendDataModel(List<ILegendDataModel> legends)
        {
            this._legends = legends;
            this._adopter = legends.Count > 0 ? legends[0]._adopter : null;
            this._option = legends.Count > 0 ? legends[0]._option : null;
            this.__items = new List<_ItemizedLegendItemDataModel>();
            // Example: members with labels [A, B] and [C] give [A, B, C]; the seed is a fresh
            // empty list.
            this._labels = legends.reduce<List<string>, ILegendDataModel>((a, b) => a.concat(b._labels), new List<string>().asArray());

            foreach (var l in legends)
            {
                this._applyKind(l._kind());
            }
        }

        public string _visualType()
        {
            return this._getDefinition()._legendVisualType;
        }

        /// <summary>
        /// Bit flags that start at 0 and only gain bits; for example, member kinds 1 and 4 combine
        /// to 5.
        /// </summary>
        private int __kind = 0;
        
        public void _applyKind(int kind)
        {
            this.__kind |= kind;
        }

        public int _kind()
        {
            return this.__kind;
        }

        /// <summary>
        /// Always reports the combined legend as available, whatever its members report.
        /// </summary>
        public bool _getAvailable()
        {
            return true;
        }


        public ILegendDefinition _getDefinition()
        {
            return this._legends[0]._getDefinition();
        }

        public List<_ItemizedLegendItemDataModel> _items()
        {
            return this.__items;
        }

        public List<IPlotView> _findRelatedPlotViews(IPlotAreaView plotAreaView)
        {
            ISingleLegendDataModel singLegendDataModel = default;

            var plotDefinitions = new List<IPlotDefinition>();

            foreach (var source in _legends)
            {
                if (source is ISingleLegendDataModel)
                {
                    singLegendDataModel = source as ISingleLegendDataModel;

                    // A single member contributes the plot definition of its one definition.
                    plotDefinitions.push(singLegendDataModel._definition._plotDefinition);
                }
                else if (source is IMergedLegendDataModel)
                {
                    // A merged member contributes the plot definitions of all its definitions;
                    // members of any other kind contribute nothing.
                    plotDefinitions.push(
                    (source as IMergedLegendDataModel)._definitions.map(a => a._plotDefinition).toArray());
                }
            }

            // Keeps the plot area's views, in their own order, whose definition is found in the
            // collected list.
            return plotAreaView._getPlotViews().filter(a => !(plotDefinitions.indexOf(a._getDefinition()) < 0));
        }

        public void _refresh(IPlotAreaView plotAreaView)
        {
            foreach (var legendDataModel in this._legends)
            {
                legendDataModel._refresh(plotAreaView);
            }
        }

        /// <summary>
        /// Answers only for "ICombinedLegendDataModel"; any other name gives null, including the
        /// other interfaces the class implements.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "ICombinedLegendDataModel")
            {
                return this;
            }

            return null;
        }
    }
}
