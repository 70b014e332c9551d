/*
 * Groups plot views into coordinate system views by type and drives their data loading, layout,
 * rendering, selection and hit testing. _loadData must run first: it rebuilds the coordinate
 * system list from the plot options, falling back to a single Cartesian plot view when none
 * results, and every later call walks that list. Data labels go through one lazily created
 * _DataLabelRenderer, which is drawn after all coordinate systems and tested before them on hits.
 */
using DataVisualization.core;
using DataVisualization.options;
using DataVisualization.plugins;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace DataVisualization
{
    internal class _DefaultLayoutView : _LayoutView
    {
        private _DataLabelRenderer ___dataLabelRender;
        public _DefaultLayoutView(_PlotAreaView plotAreaView,_LayoutEncodingOption option, List<_PlotOption> plotOptions) : base(plotAreaView, option,plotOptions)
        {
            
        }

        /// <summary>
        /// Created on the first call and reused afterwards, so every render and hit test goes
        /// through the same renderer instance.
        /// </summary>
        protected _DataLabelRenderer _dataLabelRender()
        {
            if(___dataLabelRender == null)
            {
                ___dataLabelRender = new _DataLabelRenderer(this);
            }
            return ___dataLabelRender;
        }

        public override void _loadData(models._DataSource dataSource)
        { 
            // Clearing makes a repeated load rebuild the grouping from scratch instead of adding
            // plot views to views from an earlier load.
            _coordinateSystemViews().Clear();
            List<tPlotviewAxisOptions> plotviewAxisOptionsList = new List<tPlotviewAxisOptions>();
            foreach (var plotoptionAxisoptions in _matchAxisOptionToPlotOptions(_plotOptions(), _plotAreaView()._option().axes))
            {
                var plotView = _createPlotView(plotoptionAxisoptions.plotOption);
                // A plot option without a type, or whose plugin lookup returns null, produces no
                // view and receives no axis options.
                if (plotView == null) continue;
                plotviewAxisOptionsList.Add(new tPlotviewAxisOptions()
                {
                    plotView = plotView,
                    axisOptions = plotoptionAxisoptions.axisOptions
                });
                _prepareCoordinateSystem(plotView);
            }

            // Runs when no plot view ended up in a coordinate system, for example with no plot
            // options at all; the fallback has an empty option and no axis options.
            if (_coordinateSystemViews().Count == 0)
            {
                var coordinateSystemView = new _CartesianPlotView(this, new _PlotOption() { });
                plotviewAxisOptionsList.Add(new tPlotviewAxisOptions()
                {
                    plotView = coordinateSystemView,
                    axisOptions = new List<_AxisOption>()
                });
                _prepareCoordinateSystem(coordinateSystemView);
            }

            // Every plot view in a coordinate system loads data before any _attachCoordinateSystem
            // call below, so none is attached before all of them have loaded.
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                foreach (var plotView in coordinateSystemView._plotViews())
                {
                    plotView._loadData(dataSource);
                }
            }

            foreach (var context in plotviewAxisOptionsList)
            {
                context.plotView._attachCoordinateSystem(context.axisOptions);
            }
        }

        public override void _layout(IRender engine, RectangleF rectangle)
        {
            base._layout(engine, rectangle);
            foreach(var coordinateSystemView in _coordinateSystemViews())
            {
                // Each coordinate system receives the full rectangle, so they overlap rather than
                // splitting the area.
                coordinateSystemView._layout(engine, rectangle);
            }
        }

        protected override void _renderContent(_RenderContext context)
        {
            foreach(var coordinateSystemView in _coordinateSystemViews())
            {
                coordinateSystemView._render(context);
            }
            // Data labels are drawn after every coordinate system, so they come last in drawing
            // order.
            _dataLabelRender()._render(context._render());
        }

        /// <summary>
        /// Returns a new flattened list on each call, in coordinate system order; adding to it does
        /// not register a plot view anywhere.
        /// </summary>
        public override List<_PlotView> _plotViews()
        {
            List<_PlotView> plotViews = new List<_PlotView>();
            foreach(var coordinateSystemView in _coordinateSystemViews())
            {
                plotViews.AddRange(coordinateSystemView._plotViews());
            }
            return plotViews;
        }

        public void _select(string query)
        {
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                foreach(var plotView in coordinateSystemView._plotViews())
                {
                    plotView.Query(query);
                }
            }
        }

        protected void _layoutInnerContent(IRender engine, RectangleF rectangle)
        {
            engine.beginTransform();
            this._applyStyle(engine);
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                if(coordinateSystemView != null)
                {
                    coordinateSystemView._layout(engine, rectangle);
                }
            }
            engine.restoreTransform();
        }

        /// <summary>
        /// Same order as _renderContent, but inside a transform carrying the plot area style and
        /// text style, and skipping null entries.
        /// </summary>
        protected void _renderInnerContent(_RenderContext context, RectangleF rectangle)
        {
            IRender engine = context._render();
            engine.beginTransform();
            this._applyStyle(engine);
            
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                if (coordinateSystemView != null)
                {
                   coordinateSystemView._render(context);
                }
            }
            this._dataLabelRender()._render(engine);
            engine.restoreTransform();
        }

        protected void _applyStyle(IRender engine)
        {
            Utils._applyStyle(engine, this._plotAreaView()._option().style);
            Utils._applyStyle(engine, this._plotAreaView()._option().textStyle);
        }

        protected virtual _CoordinateSystemView _createCoordinateSystemView(string type)
        {
            if(type != null)
            {
                return _Plugins._coordinateSystem(type, this);
            }
            return null;
        }

        protected _PlotView _createPlotView(_PlotOption option)
        {
            if(option.type != null)
            {
                return _Plugins._plot(option.type, this, option);
            }
            return null;
        }

        /// <summary>
        /// An existing view of the same type is reused, so plot views that share a coordinate
        /// system type end up in one view in load order. A new view is appended only when the
        /// plugin returns one; otherwise the plot view joins no coordinate system.
        /// </summary>
        private void _prepareCoordinateSystem(_PlotView plotView)
        {
            if (plotView == null) return;
            var type = plotView._coordinateSystemType();
            var coordinateSystemView = _coordinateSystemView(type);
            if (coordinateSystemView == null)
            {
                coordinateSystemView = this._createCoordinateSystemView(type);
                if (coordinateSystemView != null)
                {
                    _coordinateSystemViews().Add(coordinateSystemView);
                }
            }
            if (coordinateSystemView != null)
            {
                coordinateSystemView._plotViews().Add(plotView);
            }
        }
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            HitTestEventArgs args = null;
            var rect = _rectangle();
            if (mEvent.contains(rect))
            {
                args = _dataLabelRender().onHitted(mEvent);
                if (args == null)
                {
                    // Coordinate systems are tested in reverse of their drawing order, so the one
                    // drawn last answers first; the first non-null result ends the search.
                    var views = _coordinateSystemViews().ToList();
                    views.Reverse();
                    foreach (var view in views)
                    {
                        args = view.onHitted(mEvent);
                        if (args != null) break;
                    }
                }
            }
            return args;
        }
    }
}
