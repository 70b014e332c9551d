/*
 * Combines two legend data models into one: their definitions, labels and kind flags are merged,
 * while the option and adopter are taken from the first. The first stored definition then drives
 * the visual type and the colour iterator, and related plot views are found by matching any merged
 * definition. The model answers a query for IColorLegend only when its kind marks it as a colour
 * legend.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;
    using System.Collections.Generic;

    public abstract class _MergedLegendDataModel : IMergedLegendDataModel, IColorLegend
    {
        public ILegendOption _option { get; private set; }

        public List<ILegendDefinition> _definitions { get; private set; }

        public ILegendAdopter _adopter { get; private set; }

        public List<string> _labels { get; private set; }

        /// <summary>
        /// Bit flags of legend kinds; merging ORs together the kinds of both sources.
        /// </summary>
        private int _Kind;

        public _MergedLegendDataModel(ILegendDataModel a, ILegendDataModel b)
        {
            this._definitions = new List<ILegendDefinition>();

            this._Kind = 0;

            // b's definitions are added before a's, so _definitions[0], which is read by
            // _getDefinition and _getColorIterator, comes from b whenever b adds any; the labels,
            // however, list a's first.
            this._addDefinitions(b);

            this._labels = ArrayExtension.concat(a._labels, b._labels);

            this._option = a._option;

            this._applyKind(a._kind());
            this._adopter = a._adopter;
            this._addDefinitions(a);

            this._applyKind(b._kind());
        }

        void _addDefinitions(ILegendDataModel legend)
        {
            // A merged source adds all of its definitions, which flattens nested merges; a single
            // source adds its one definition; any other model adds nothing.
            if (legend is IMergedLegendDataModel)
            {
                var model = legend as IMergedLegendDataModel;
                ArrayExtension.push(this._definitions, ArrayExtension.toArray(model._definitions));

                return;
            }

            if (legend is ISingleLegendDataModel)
            {
                var model = legend as ISingleLegendDataModel;
                ArrayExtension.push(this._definitions, model._definition);
            }
        }

        public void _applyKind(int kind)
        {
            // For example, kinds 1 and 2 give 3, and applying a kind twice changes nothing.
            this._Kind |= kind;
        }

        public int _kind()
        {
            return this._Kind;
        }

        public ILegendDefinition _getDefinition()
        {
            return ArrayExtension.get(this._definitions, 0);
        }

        public string _visualType()
        {
            return this._getDefinition()._legendVisualType;
        }

        protected ILegendSymbolView _getLegendSymbol(ILegendDefinition definition)
        {
            return definition._plotDefinition._legendSymbolViewBuilder._buildLegendSymbolView(definition._plotDefinition);
        }

        public bool _getAvailable()
        {
            return true;
        }

        public List<IPlotView> _findRelatedPlotViews(IPlotAreaView plotAreaView)
        {
            var plotDefinitions = ArrayExtension.map(this._definitions, a => a._plotDefinition);
            // Keeps the plot views whose definition matches any merged definition, in the plot
            // area's order.
            return ArrayExtension.filter(plotAreaView._getPlotViews(), a => ArrayExtension.indexOf(plotDefinitions, a._getDefinition()) >= 0);
        }

        public void _refresh(IPlotAreaView plotAreaView)
        {

        }

        public IColorIterator _getColorIterator(IPlotAreaView plotAreaView)
        {
            // The first definition's own iterator is used; the plot area's shared iterator is the
            // fallback when it returns null.
            var iter = ArrayExtension.get(this._definitions, 0)._plotDefinition.colorIterator();
            if (iter == null)
            {
                iter = plotAreaView._colorIterator;
            }
            return iter;
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "IColorLegend")
            {
                // Returns itself only when the name is exactly "IColorLegend" and _LegendUtility
                // reports the Color type; otherwise it returns null.
                if (_LegendUtility._isType(this, LegendType.Color))
                {
                    return this;
                }
            }
            return null;
        }
    }
}
