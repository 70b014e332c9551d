/*
 * Abstract base for plot models: keeps the plot view, data source and plot option, passes the data
 * source items down as the base item list, and exposes name, parent and fields taken from them.
 * Subclasses supply the points and may override the axes.
 */
using DataVisualization.options;
using DataVisualization.plugins;
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal abstract class _PlotData : _BaseData, IPlotModel
    {
        private _DataSource ___dataSource;

        private _PlotView ___plotView;

        private IPlotOption ___option;

        public abstract List<IPointModel> points { get; }

        /// <summary>
        /// The default reads null and its setter keeps nothing.
        /// </summary>
        public virtual IAxisModel axisX
        {
            get
            {
                return null;
            }
            internal set
            {

            }
        }

        public virtual IAxisModel axisY
        {
            get
            {
                return null;
            }
            internal set
            {

            }
        }

        public ElementType type
        {
            get
            {
                return ElementType.Plot;
            }
        }

        /// <summary>
        /// The parent is the plot area view reached through the plot view, not the plot view
        /// itself.
        /// </summary>
        public IModel parent
        {
            get
            {
                return _plotView()._plotAreaView();
            }
        }

        public string name
        {
            get { return this._option().name; }
        }

        public Dictionary<string, _FieldInfo> fields
        {
            get
            {
                return ___dataSource._fields();
            }
        }

        public _PlotData(_PlotView plotView, _DataSource dataSource, IPlotOption option) : base(dataSource._items())
        {
            this.___dataSource = dataSource;
            this.___plotView = plotView;
            this.___option = option;
        }


        public virtual _PlotView _plotView()
        {
            return this.___plotView;
        }

        public IPlotOption _option()
        {
            return this.___option;
        }

        /// <summary>
        /// Uses the same first-match rule as the analyser's lookup, reading the legends from the
        /// plot area view's option; gives null when the list is null, empty or has no match.
        /// </summary>
        protected ILegendOption _legendOption(LegendType type)
        {
            List<_LegendOption> options = this._plotView()._plotAreaView()._option().legends;
            if (options != null)
            {
                if (options.Count > 0)
                {
                    foreach (_LegendOption option in options)
                    {
                        if (option.type == type)
                        {
                            return option;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// A null options list gives an empty list, and options that parse to null are left out;
        /// each parse uses the data source fields.
        /// </summary>
        protected List<_ContentDefinition> _createContentDefinitions(List<_AggregateEncodingOption> options)
        {
            List<_ContentDefinition> definitions = new List<_ContentDefinition>();
            if (options != null)
            {
                foreach (var option in options)
                {
                    var definition = this._createContentDefinition(option);
                    if (definition != null)
                    {
                        definitions.Add(definition);
                    }
                }
            }
            return definitions;
        }

        internal protected _ContentDefinition _createContentDefinition(IAggregateEncodingOption option)
        {
            return _ContentDefinition._parse(option, this.fields);
        }
    }
}
