/*
 * Base for layout views: keeps the plot area view, the layout option, the plot options and the
 * coordinate system views that subclasses fill in _loadData. It supplies lookups over those views,
 * a selection check across plot data, palette offset access through the plot area, and the pairing
 * of plot options with the axis options that name them. _layout here only records the rectangle,
 * and _DefaultLayoutView calls it before laying out its own children.
 */
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Linq;
using DataVisualization.models;
using System.Drawing;
using DataVisualization.core;

namespace DataVisualization
{
    internal abstract class _LayoutView : _View
    {
        private _PlotAreaView         ___plotAreaView;
        private _LayoutEncodingOption ___option;
        private List<_PlotOption>     ___plotOptions;
        private List<_CoordinateSystemView> ___coordinateSystemViews = new List<_CoordinateSystemView>();
        internal _BarExtension    _barExtension;

       

        public _LayoutView(_PlotAreaView plotAreaView, _LayoutEncodingOption option, List<_PlotOption> plotOptions)
        { 
            ___plotAreaView = plotAreaView;
            ___option                = option;
            ___plotOptions           = plotOptions;
        }

        internal _PlotAreaView _plotAreaView()
        {
            return ___plotAreaView;
        }

        public _LayoutEncodingOption _option()
        {
            return ___option;
        }

        public List<_PlotOption> _plotOptions()
        {
            return ___plotOptions;
        }

        public abstract List<_PlotView> _plotViews();

        public List<_CoordinateSystemView> _coordinateSystemViews()
        {
            return ___coordinateSystemViews;
        }

        /// <summary>
        /// With no arguments it returns the plot area's offset; with arguments it stores the first
        /// value on the plot area and returns that same value.
        /// </summary>
        public double _paletteOffset(params double[] value)
        {
            if (value.Length == 0)
            {
                return this._plotAreaView()._paletteOffset();
            }
            else if(value != null)
            {
                this._plotAreaView()._paletteOffset(value.FirstOrDefault());
                return value.FirstOrDefault();
            }
            return double.NaN;
        }

        

        /// <summary>
        /// Stops at the first selected point in any plot view; returns false when there are no plot
        /// views or no point is selected.
        /// </summary>
        public bool _hasSelection()
        {
            foreach(var plotView in this._plotViews())
            {
                foreach(var data in plotView._data().points)
                {
                    if (data.selected) return true;
                }
            }
            return false;
        }

        public abstract void _loadData(_DataSource dataSource);

        public virtual void dispose()
        {
          
        }

        /// <summary>
        /// Returns the first view whose type equals the given string, or null; _DefaultLayoutView
        /// relies on this to reuse one view per type.
        /// </summary>
        public _CoordinateSystemView _coordinateSystemView(string type)
        {
            foreach(var coordinateSystemView in _coordinateSystemViews())
            {
                if(coordinateSystemView.type == type)
                {
                    return coordinateSystemView;
                }
            }
            return null;
        }

        public override void _layout(IRender engine, RectangleF rectangle)
        {
            _rectangle(rectangle);
        }

        /// <summary>
        /// With axis options, only plot options named in some axis option's plots list are
        /// returned, each once, in first-mention order, with every axis that names it and no
        /// duplicates. Example: axis A lists p1 and p2, and axis B lists p1, giving [p1: A, B] and
        /// [p2: A]; a plot p3 named by no axis is left out. Names with no matching plot option are
        /// skipped. Without axis options, every plot option is returned with an empty axis list.
        /// </summary>
        protected virtual List<tPlotoptionAxisoptions> _matchAxisOptionToPlotOptions(List<_PlotOption> plotOptions, List<_AxisOption> axisOptions)
        {
            List<tPlotoptionAxisoptions> plotoptionAxisoptionsList = new List<tPlotoptionAxisoptions>();
            if(axisOptions.Count>0)
            {
                Dictionary<string, tPlotoptionAxisoptions> dict = new Dictionary<string, tPlotoptionAxisoptions>();
                foreach (var axisoption in axisOptions)
                {
                    if (axisoption.plots == null) continue;
                    foreach (var plotName in axisoption.plots)
                    {
                        if(dict.ContainsKey(plotName) == false)
                        {
                            var plotOption = core.Utils.find<_PlotOption>(plotOptions, (value) => 
                            {
                                return value.name == plotName;
                            });
                            if (plotOption == null) continue;
                            dict[plotName] = new tPlotoptionAxisoptions()
                            {
                                plotOption = plotOption,
                                axisOptions = new List<_AxisOption>()
                            };
                            plotoptionAxisoptionsList.Add(dict[plotName]);
                        }

                        if (dict[plotName].axisOptions.Contains(axisoption) == false)
                        {
                            dict[plotName].axisOptions.Add(axisoption);
                        }
                    }
                }
            }
            else
            {
                foreach(var plotOption in plotOptions)
                {
                    plotoptionAxisoptionsList.Add(new tPlotoptionAxisoptions() { plotOption = plotOption , axisOptions = new List<_AxisOption>() });
                }
            }
            return plotoptionAxisoptionsList;
        }
    }
}
