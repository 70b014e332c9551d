/*
 * Keeps the legends of a plot area and of each plot. The plot area manager holds up to two series
 * legends, created on first use, and finds the item for a series in either one. The plot manager
 * reuses a legend whose definition matches, or creates one of the fitting kind with the legend
 * option configured for the requested type. It then marks which channels (color, shape, size) the
 * legend serves. _Legend is the shared base: it holds the owning manager, the option, the kind
 * flags and the hidden state, and resolves hidden through a chain of options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Newtonsoft.Json;
using DataVisualization.options;

namespace DataVisualization.models
{
    /// <summary>
    /// Per-plot-area manager for series legends. Both legends are null until _applySeries first
    /// needs them.
    /// </summary>
    class _PlotAreaLegendManager
    {
        //Fields
        _PlotAreaView ___plotArea;
        _ItemizedSeriesLegend ___seriesLegend;
        _ItemizedSeriesLegend ___valuesNameLegend;

        //Constructors

        public _PlotAreaLegendManager(_PlotAreaView plotArea)
        {
            this.___plotArea = plotArea;
        }

        //Methods

        public _PlotAreaView _plotArea()
        {
            return ___plotArea;
        }

        public _ItemizedSeriesLegend _valuesNameLegend()
        {
            return this.___valuesNameLegend;
        }

        public ISymbolProvider _symbolProvider()
        {
            return this._plotArea()._dvView()._symbolProvider();
        }

        public List<IModel> _relatedSeriesListFromLegendItem(ILegendItemModel legendItem)
        {
            var result = new List<IModel>();
            // Only cartesian plot views contribute; the series they relate to the item are
            // gathered in plot order.
            foreach (var plot in this._plotArea()._plotViews())
            {
                if (plot is _CartesianPlotView)
                {
                    foreach (var series in plot._relatedSeriesListFromLegendItem(legendItem))
                    {
                        result.Add(series);
                    }
                }
            }
            return result;
        }

        public void _applySeries(_CartesianSeries series, Boolean visible)
        {
            if (series == null) return;

            // The flag picks which legend receives the series: true goes to the values-name legend
            // and false to the series legend. Each is created with a default option on first use.
            if (visible)
            {
                if (this.___valuesNameLegend == null)
                {
                    this.___valuesNameLegend = new _ItemizedSeriesLegend(this, new _LegendOption());
                }
                this._valuesNameLegend()._applySeries(series);
            }
            else
            {
                if (this.___seriesLegend == null)
                {
                    this.___seriesLegend = new _ItemizedSeriesLegend(this, new _LegendOption());
                }
                this.___seriesLegend._applySeries(series);
            }
        }

        public _LegendItem _findSeriesLegendItem(_CartesianSeries series)
        {
            if (series != null)
            {
                // The series legend is searched before the values-name legend, so a series present
                // in both resolves to its series-legend item. Returns null for a null series or
                // when neither legend has it.
                _LegendItem item = null;
                if (this.___seriesLegend != null)
                {
                    item = this.___seriesLegend._findLegendItem(series);
                    if (item != null) return item;
                }
                if (this.___valuesNameLegend != null)
                {
                    item = this.___valuesNameLegend._findLegendItem(series);
                    if (item != null) return item;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Per-plot manager for the point legends built from legend definitions.
    /// </summary>
    class _PlotLegendManager
    {
        //Fields
        _PlotView ___plotView;
        List<_Legend> ___legends = new List<_Legend>();

        //Constructors

        public _PlotLegendManager(_PlotView plot)
        {
            this.___plotView = plot;
        }

        //Methods

        public _PlotView _plotView()
        {
            return this.___plotView;
        }

        public List<_Legend> _legends()
        {
            return this.___legends;
        }

        public List<IModel> _relatedPointsFromLegendItem(ILegendItemModel legendItem)
        {
            return this._plotView()._relatedPointsFromLegendItem(legendItem);
        }

        public _Legend _apply(_LegendDefinition definition, LegendType type, bool? visible = null)
        {
            if (definition == null)
                return null;
            // A legend with an equal definition is reused, so channels applied with equal
            // definitions share one legend.
            var legend = this._findLegend(definition, type);
            if (legend == null)
            {
                // The legend class follows the definition type. Value definitions get a value
                // legend, and both range definition types get a range legend.
                if (definition is _ItemizedValueLegendDefinition)
                {
                    legend = new _ItemizedValuePointLegend(this, definition as _ItemizedValueLegendDefinition, this._legendOption(type), visible);
                }
                else if (definition is _ItemizedRangeLegendDefinition)
                {
                    legend = new _ItemizedRangePointLegend(this, new MultiType(definition as _ItemizedRangeLegendDefinition), this._legendOption(type), visible);
                }
                else if (definition is _BinItemizedRangeLegendDefinition)
                {
                    legend = new _ItemizedRangePointLegend(this, new MultiType(definition as _BinItemizedRangeLegendDefinition), this._legendOption(type), visible);
                }
                this._legends().Add(legend);
            }

            if (legend != null)
            {
                // Kind flags accumulate with OR, so a reused legend can serve color and shape at
                // once.
                if (type == LegendType.Color)
                {
                    legend._applyKind(_LegendKind.PlotColor);
                }
                else if (type == LegendType.Shape)
                {
                    legend._applyKind(_LegendKind.PlotShape);
                }
                else if (type == LegendType.Size)
                {
                    legend._applyKind(_LegendKind.PlotSize);
                }
            }
            // visible set to true un-hides an existing legend as well. False or null leave an
            // existing legend's hidden state as it is.
            if (visible.HasValue && visible.Value == true)
            {
                legend._hidden(false);
            }
            return legend;
        }

        public _Legend _findLegend(_LegendDefinition definition, LegendType type)
        {
            if (definition == null)
                return null;
            // Value legends compare their definition with _equals. Range legends unwrap whichever
            // range definition type they hold and compare that. Returns null when nothing matches.
            foreach (var legend in this._legends())
            {
                var itemizedLegend = legend as _ItemizedValuePointLegend;
                if (itemizedLegend != null)
                {
                    if (itemizedLegend.Definition()._equals(definition))
                    {
                        return legend;
                    }
                }
                else
                {
                    var rangeLegend = legend as _ItemizedRangePointLegend;
                    if (rangeLegend != null)
                    {
                        if (rangeLegend._definition().IsType<_ItemizedRangeLegendDefinition>())
                        {
                            if (rangeLegend._definition().GetValue<_ItemizedRangeLegendDefinition>()._equals(definition))
                            {
                                return legend;
                            }
                        }
                        else if (rangeLegend._definition().IsType<_BinItemizedRangeLegendDefinition>())
                        {
                            if (rangeLegend._definition().GetValue<_BinItemizedRangeLegendDefinition>()._equals(definition))
                            {
                                return legend;
                            }
                        }
                    }
                }
            }
            return null;
        }

        private ILegendOption _legendOption(LegendType type)
        {
            // Returns the first plot-area legend option whose type matches, or null when none
            // matches or none is configured.
            var options = this._plotView()._plotAreaView()._option().legends;
            if (options != null && options.Count > 0)
            {
                foreach (var option in options)
                {
                    if (option.type == type)
                    {
                        return option;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Base of all legends. __kind is a bit set of _LegendKind values, and ___hidden stays null
    /// until set explicitly.
    /// </summary>
    class _Legend
    {
        //Fields
        MultiType ___legendManager;
        ILegendOption ___option;
        bool? ___hidden;
        int __kind;
        
        //Constructors

        public _Legend(MultiType legendManager, ILegendOption option)
        {
            this.___legendManager = legendManager;
            this.___option = option;
        }

        //Methods

        public virtual string _title()
        {
            return "";
        }

        public int _kind()
        {
            return this.__kind;
        }

        public void _applyKind(_LegendKind kind)
        {
            // Flags are only ever added here, never cleared.
            this.__kind |= (int)kind;
        }

        public bool _hidden(params bool[] value)
        {
            if (value.Length == 0)
            {
                // Precedence: an explicit value set through this method, then the legend's own
                // option, then the plot area's legend option, then the view's legend option. The
                // result is false when none of them sets it.
                if (this.___hidden == null)
                {
                    if (this._option()?.hidden != null)
                    {
                        return this._option().hidden.Value;
                    }
                    else if (this._plotAreaView()._option().legend.hidden != null)
                    {
                        return this._plotAreaView()._option().legend.hidden.Value;
                    }
                    else if (this._plotAreaView()._dvView()._option().legend.hidden != null)
                    {
                        return this._plotAreaView()._dvView()._option().legend.hidden.Value;
                    }
                    return false;
                }
                else
                {
                    return this.___hidden.Value;
                }
            }
            else
            {
                // With arguments, the first value is stored and returned, and it overrides every
                // option from then on.
                this.___hidden = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
        }

        public virtual MultiType _legendManager()
        {
            return this.___legendManager;
        }

        public ILegendOption _option()
        {
            return this.___option;
        }

        public _PlotAreaView _plotAreaView()
        {
            // The plot area is reached through whichever manager owns the legend; any other
            // manager type gives null.
            var legendManager = this._legendManager();
            if (legendManager.IsType<_PlotLegendManager>())
            {
                return legendManager.GetValue<_PlotLegendManager>()._plotView()._plotAreaView();
            }
            else if (legendManager.IsType<_PlotAreaLegendManager>())
            {
                return legendManager.GetValue<_PlotAreaLegendManager>()._plotArea();
            }
            return null;
        }


    }

}
