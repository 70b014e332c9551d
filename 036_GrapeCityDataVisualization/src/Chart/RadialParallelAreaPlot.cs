/*
 * Registers a "radialArea" plot type for radial parallel charts. The plugin checks an incoming
 * plot option's type and builds an area radial parallel plot definition, wired with its view, data
 * and legend-symbol builders. It returns that definition only when its first value encoding is a
 * parallel value encoding, and null otherwise. The definition starts from empty encodings, the
 * legend builder yields an area symbol view without symbols, and the plot view wraps each series
 * data model in an area radial series view.
 */
using System.Collections.Generic;

using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AreaRadialParallelPlotDefinition<TLayoutDefinition> : _BaseParallelPlotDefinition<TLayoutDefinition, IParallelEncodingsDefinition>, IAreaParallelPlotDefinition
    where TLayoutDefinition : ILayoutDefinition
    {
        /// <summary>
        /// The encodings builder is fixed to a new _ParallelEncodingsDefinitionBuilder here, so
        /// callers cannot supply their own; the legend adopter defaults to null.
        /// </summary>
        public _AreaRadialParallelPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, GrapeCity.DataVisualization.Options.IPlotOption option, string coordinateSystemType, IPlotViewBuilder plotViewBuilder, IPlotDataBuilder plotDataBuilder, ILegendSymbolViewBuilder legendSymbolViewBuilder, ILegendAdopter legendAdopter = null)
            : base(layoutDefinition, schema, option, coordinateSystemType, plotViewBuilder, plotDataBuilder, new _ParallelEncodingsDefinitionBuilder(), legendSymbolViewBuilder, legendAdopter)
        {
        }

        protected override IParallelEncodingsDefinition _createEmptyEncodingsDefinition()
        {
            // The x values and the five unnamed slots stay null, while the list-typed encodings
            // (details, y values, tooltip, label) start as empty lists rather than null.
            return new _ParallelEncodingsDefinition(/*xValues*/null,
                /*details*/new List<IDetailEncodingDefinition>(),
                /*yValues*/new List<IValueEncodingDefinition>(),
                null,
                null,
                null,
                null,
                null,
                /*tooltip*/new List<IAggregateFieldEncodingDefinition>(),
                /*label*/new List<IAggregateFieldEncodingDefinition>());
        }
    }

    public class _AreaRadialParallelPlotPlugin : IPlotDefinitionBuilder, IQueryInterface, IPlugin
    {
        /// <summary>
        /// Shared instance; each call to the public constructor creates a separate plugin with the
        /// same name, type and priority.
        /// </summary>
        public static readonly _AreaRadialParallelPlotPlugin _defaultPlugin = new _AreaRadialParallelPlotPlugin();

        public _AreaRadialParallelPlotPlugin()
        {
            this.name = "_AreaRadialParallelPlot";
            this.type = "radialArea";
            this.priority = 1;
        }

        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, GrapeCity.DataVisualization.Options.IPlotOption option, IPlotDefinitionBuildContext context)
        {
            // Only an exact, case-sensitive match on "radialArea" is handled; any other option
            // type falls through to the null return.
            if (option.type == this.type)
            {
                // The identity argument is an empty string, and the legend builder gets false for
                // both showSymbols and useSymbolStyle.
                var definition = new _AreaRadialParallelPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition,
                    /*schema*/layoutDefinition._findDataSchema(option.data),
                    option,
                    /*identity*/"",
                    new _AreaRadialParallelPlotViewBuilder(),
                    new _ParallelPlotDataBuilder(),
                    new _AreaRadialParallelLegendSymbolViewBuilder(false, false),
                    null);
                // Only the first value encoding is checked: no encodings, an empty array or a
                // non-parallel first encoding all discard the built definition.
                IValueEncodingDefinition[] valueEncodings = definition._getValueDefinitions();
                if (valueEncodings != null &&
                    valueEncodings.Length > 0 &&
                    valueEncodings[0] is IParallelValueEncodingDefinition)
                {
                    return definition;
                }
            }
            return null;
        }

        private string _name;
        public string name
        {
            get
            {
                return this._name;
            }
            private set
            {
                this._name = value;
            }
        }

        private string _type;
        public string type
        {
            get
            {
                return this._type;
            }
            private set
            {
                this._type = value;
            }
        }

        private double _priority;
        public double priority
        {
            get
            {
                return this._priority;
            }
            private set
            {
                this._priority = value;
            }
        }

        public IQueryInterface queryInterface(string name)
        {
            // Exactly two names are answered: "plot." followed by the short interface name
            // "IPlotDefinitionBuilder", and the fully qualified name of IPlugin; any other name
            // yields null.
            if (name != "plot." + typeof(IPlotDefinitionBuilder).Name &&
                name != typeof(IPlugin).FullName) return null;

            return this;
        }
    }

    public class _AreaRadialParallelLegendSymbolViewBuilder : _LegendSymbolViewBuilder
    {
        /// <summary>
        /// The flags reach the base class, but the symbol view built below ignores showSymbols and
        /// always passes false.
        /// </summary>
        public _AreaRadialParallelLegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true):base(showSymbols, useSymbolStyle)
        {
        }

        public override ILegendSymbolView _buildLegendSymbolView(IPlotDefinition plotDefinition)
        {
            // A new view is created on every call and bound to the given plot definition.
            var view = new _AreaLegendSymbolView(/*showSymbols*/false, null, null);
            view._setPlotDefinition(plotDefinition);
            return view;
        }
    }

    public class _AreaRadialParallelPlotView<TOwnerView> : _RadialParallelPlotView<TOwnerView, IParallelSeriesView, IParallelPlotDefinition, IParallelPlotDataModel>, IAreaRadialParallelPlotView
     where TOwnerView : IPlotListLayoutView
    {
        public _AreaRadialParallelPlotView(TOwnerView layoutView, IParallelPlotDefinition definition, IParallelPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
        }

        protected override IParallelSeriesView _createSeriesView(IParallelSeriesDataModel series)
        {
            // Each series data model becomes an area radial series view owned by this plot view.
            return new _AreaRadialParallelSeriesView(this, series);
        }
    }
}
