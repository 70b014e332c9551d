/*
 * Turns a list of plot options and axis options into coordinate-system definitions, each holding
 * its plot definitions and axis definitions. The first read of _coordinateSystemDefinitions builds
 * the result and caches it. The build first pairs each plot option with the axis options that name
 * it. It then finds or creates a plot definition and a coordinate system, matched by type and
 * alignment. Axes are found or created per coordinate system, and the default X/Y axes picked in
 * the constructor fill any missing direction. If nothing is produced, a placeholder plot with one
 * coordinate system and both default axes is built instead.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotListLayoutDefinition : _BaseLayoutDefinition<IPlotListLayoutDefinition>, IPlotListLayoutDefinition
    {
        /// <summary>
        /// Fallback X and Y axis options, picked once in the constructor and used for any plot that
        /// no axis option of that direction is attached to.
        /// </summary>
        private readonly IAxisOption __defaultAxisXOption;
        private readonly IAxisOption __defaultAxisYOption;

        /// <summary>
        /// Predicates passed to some() to check whether a plot already has an axis option of the
        /// given direction.
        /// </summary>
        private Func<IAxisOption, bool> __isAxisOptionForXPlot = (axisOption) => {
            return axisOption.type == AxisType.x;
        };
        private Func<IAxisOption, bool> __isAxisOptionForYPlot = (axisOption) => {
            return axisOption.type == AxisType.y;
        };

        /// <summary>
        /// A "priority" default axis is an axis option of the right direction whose plots list is
        /// empty, meaning it names no plot.
        /// </summary>
        private Func<IAxisOption, bool> __isPriorityAxisOptionForXPlot = (axisOption) => {
            return axisOption.plots.Count <= 0 && axisOption.type == AxisType.x;
        };

        private Func<IAxisOption, bool> __isPriorityAxisOptionForYPlot = (axisOption) => {
            return axisOption.plots.Count <= 0 && axisOption.type == AxisType.y;
        };

        public _PlotListLayoutDefinition(IDefinition definition, List<IPlotOption> plotOptions, List<IAxisOption> axisOptions, ILayoutViewBuilderCallback<IPlotListLayoutDefinition> layoutViewBuilderCallback) : base(definition, plotOptions, layoutViewBuilderCallback)
        {
            // _axisOptions must be set before the defaults are picked, since both default lookups
            // read it.
            this._axisOptions = axisOptions;
            this.__defaultAxisXOption = this.__getDefaultAxisXOption(this._axisOptions);
            this.__defaultAxisYOption = this.__getDefaultAxisYOption(this._axisOptions);
        }

        /// <summary>
        /// Pairs plot options with the axis options that name them. Result order follows the first
        /// time each plot name appears while walking axisOptions in order. For example, axes
        /// A(plots "p2","p1") and B(plots "p1") give [p2:{A}, p1:{A,B}].
        /// </summary>
        protected List<IPlotOptionWithAxisOptions> _createPlotOptionWithAxisOptionsList(List<IPlotOption> plotOptions, List<IAxisOption> axisOptions)
        {
            var result = new List<IPlotOptionWithAxisOptions>();
            // Once any axis option exists, only plot options named by some axis are returned;
            // unnamed plots and unknown names are dropped.
            if (axisOptions.Count > 0)
            {
                var plotOptionNameDictionary = new Dictionary<string, IPlotOptionWithAxisOptions>();
                foreach (var axisOption in axisOptions)
                {
                    if (axisOption.plots != null)
                    {
                        foreach (var plotName in axisOption.plots)
                        {
                            // Lookup uses the first plot option with that name; a name with no
                            // matching plot option never gets an entry.
                            if (!plotOptionNameDictionary.ContainsKey(plotName))
                            {
                                var plotOption = plotOptions.Find(p => p.name == plotName);
                                if (plotOption != null)
                                {
                                    var axisOptions_1 = new List<IAxisOption>();
                                    plotOptionNameDictionary[plotName] = new _PlotOptionWithAxisOptions(plotOption, axisOptions_1);
                                    result.push(plotOptionNameDictionary[plotName]);
                                }
                            }

                            // Adds the axis to the pairing's list, once per axis even if the axis
                            // lists the same plot name twice.
                            if (plotOptionNameDictionary.ContainsKey(plotName))
                            {
                                var axisOptions_1 = plotOptionNameDictionary[plotName]._axisOptions;
                                if (axisOptions_1.indexOf(axisOption) == -1)
                                {
                                    axisOptions_1.push(axisOption);
                                }
                            }

                        }
                    }
                }
            }
            else
            {
                // With no axis options at all, every plot option gets a pairing with an empty axis
                // list, so it will receive only the default axes.
                foreach (var plotOption in plotOptions)
                {
                    var axisOptions_1 = new List<IAxisOption>();
                    result.push(new _PlotOptionWithAxisOptions(plotOption, axisOptions_1));
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the coordinate-system list. The result list is also the search space for reusing
        /// plot, coordinate and axis definitions while it is being filled.
        /// </summary>
        private List<ICoordinateSystemDefinition> __createDefinitions(List<IPlotOption> plotOptions, List<IAxisOption> axisOptions)
        {
            var result = new List<ICoordinateSystemDefinition>();
            var plotOptionWithAxisOptionsObjects = this._createPlotOptionWithAxisOptionsList(plotOptions, axisOptions);
            var defaultAxisX = this.__defaultAxisXOption;
            var defaultAxisY = this.__defaultAxisYOption;
            foreach (var plotOptionWithAxisOptions in plotOptionWithAxisOptionsObjects)
            {
                // Reuse is by reference to the same plot option object; otherwise the built-in
                // plot builder creates one, which may return null and skip the pairing.
                var plot = this.__getWidgetPlot(plotOptionWithAxisOptions._plotOption, result);
                if (plot == null)
                {
                    plot = this.__createPlotDefn(plotOptionWithAxisOptions._plotOption, result);
                }

                if (plot != null)
                {
                    // Plots share a coordinate system only when its type equals the plot's
                    // coordinate-system type and both hAlign and vAlign match.
                    var coordinate = this.__getCoordinateSystemDefn(plot, result);
                    if (coordinate == null)
                    {
                        coordinate = this.__addCoordinateSystem(plot._getCoordinateSystemType(), plot._plotConfigOption.hAlign, plot._plotConfigOption.vAlign);
                        if (coordinate != null)
                        {
                            result.push(coordinate);
                        }
                    }

                    if (coordinate != null)
                    {
                        // Links both ways: the coordinate system lists the plot and the plot
                        // points back to its coordinate system.
                        coordinate._plotDefinitions.push(plot);
                        plot.coordinateSystemDefinition = coordinate;
                        foreach (var axisOption in plotOptionWithAxisOptions._axisOptions)
                        {
                            // Axis definitions are shared within a coordinate system when
                            // orientation and axis option reference both match, so two plots
                            // naming the same axis reuse one definition.
                            var axis_ = this.__getAxisDefn(coordinate, plot, axisOption);
                            if (axis_ == null)
                            {
                                axis_ = this.__addAxisDefn(coordinate, plot, axisOption);
                            }

                            if (axis_ != null)
                            {
                                // Guards against listing a reused axis definition twice in the
                                // coordinate system.
                                if (coordinate._axisDefinitions.indexOf(axis_) == -1)
                                {
                                    coordinate._axisDefinitions.push(axis_);
                                }
                                plot._axisOptions.push(axisOption);
                            }
                        }
                        // Only after the explicit axes are attached is a direction checked; a plot
                        // lacking any x-type axis option gets the default X axis.
                        if (!plot._axisOptions.some(this.__isAxisOptionForXPlot))
                        {
                            var defaultAxisOption = this.__getAxisDefn(coordinate, plot, defaultAxisX);
                            if (defaultAxisOption == null)
                            {
                                defaultAxisOption = this.__addAxisDefn(coordinate, plot, defaultAxisX);
                            }

                            if (defaultAxisOption != null)
                            {
                                coordinate._axisDefinitions.push(defaultAxisOption);
                                plot._axisOptions.push(defaultAxisX);
                            }
                        }
                        if (!plot._axisOptions.some(this.__isAxisOptionForYPlot))
                        {
                            var defaultAxisOption = this.__getAxisDefn(coordinate, plot, defaultAxisY);
                            if (defaultAxisOption == null)
                            {
                                defaultAxisOption = this.__addAxisDefn(coordinate, plot, defaultAxisY);
                            }

                            if (defaultAxisOption != null)
                            {
                                coordinate._axisDefinitions.push(defaultAxisOption);
                                plot._axisOptions.push(defaultAxisY);
                            }
                        }
                    }
                }
            }

            // Empty when no plot produced a coordinate system, for example when axis options exist
            // but none of them names a plot.
            if (result.Count <= 0)
            {
                // Placeholder plot option; its type is set non-null so __createPlotDefn passes it
                // on to the builder instead of returning null.
                var plotOption = new _PlotOption(null, null) { type = "" };
                var plot = this.__createPlotDefn(plotOption, new List<ICoordinateSystemDefinition>());
                var coordinateType = plot != null ? plot._getCoordinateSystemType() : "";
                var coordinate = this.__addCoordinateSystem(coordinateType, plot?._plotConfigOption.hAlign, plot?._plotConfigOption.vAlign);
                if (coordinate != null)
                {
                    result.push(coordinate);
                    if (plot != null)
                    {
                        coordinate._plotDefinitions.push(plot);
                        plot.coordinateSystemDefinition = coordinate;
                        // The coordinate system here is new, so axes are built directly without
                        // looking for existing ones.
                        var axis = this.__addAxisDefn(coordinate, plot, defaultAxisX);
                        if (axis != null)
                        {
                            coordinate._axisDefinitions.push(axis);
                            plot._axisOptions.push(defaultAxisX);
                        }
                        axis = this.__addAxisDefn(coordinate, plot, defaultAxisY);
                        if (axis != null)
                        {
                            coordinate._axisDefinitions.push(axis);
                            plot._axisOptions.push(defaultAxisY);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the axis definition with the default built-in axis builders, passing the axis
        /// option's own plugins.
        /// </summary>
        private IAxisDefinition __addAxisDefn(ICoordinateSystemDefinition coordinate, IPlotDefinition plot, IAxisOption option)
        {
            return _BuildInAxisDefinitionBuilderCollection._defaultBuildInAxisDefinitionBuilders()._axisDefinition(coordinate, plot, option, option.plugins);
        }

        /// <summary>
        /// Returns null without calling the builder when the option has no type; otherwise the
        /// builder gets this layout, the coordinate systems built so far, the config plugins and
        /// the plugin collection.
        /// </summary>
        private IPlotDefinition __createPlotDefn(IPlotOption option, List<ICoordinateSystemDefinition> coordinateSystemDefinitions)
        {
            if (option.type != null)
            {
                return _BuildInPlotDefinitionBuilderCollection._buildInPlotDefinitionBuilders()._plotDefinition(this, option, coordinateSystemDefinitions, this._dvConfigOption.plugins, this._pluginCollection);
            }
            return null;
        }

        /// <summary>
        /// Picks the first x-type axis option that names no plot. For example, [x(plots "p1"),
        /// x(plots empty)] picks the second; if none qualifies, an empty x axis is built.
        /// </summary>
        private IAxisOption __getDefaultAxisXOption(List<IAxisOption> axisOptions)
        {
            var priorityDefaultAxisX = axisOptions.filter(this.__isPriorityAxisOptionForXPlot);
            if (priorityDefaultAxisX.Count > 0)
            {
                return priorityDefaultAxisX.get(0);
            }

            return _AxisUtility._buildEmptyAxis(AxisType.x);
        }

        private IAxisOption __getDefaultAxisYOption(List<IAxisOption> axisOptions)
        {
            var priorityDefaultAxisY = axisOptions.filter(this.__isPriorityAxisOptionForYPlot);
            if (priorityDefaultAxisY.Count > 0)
            {
                return priorityDefaultAxisY.get(0);
            }

            return _AxisUtility._buildEmptyAxis(AxisType.y);
        }

        /// <summary>
        /// Creates a coordinate system through the default built-in builders, passing the plot-area
        /// plugins and the plugin collection.
        /// </summary>
        private ICoordinateSystemDefinition __addCoordinateSystem(string type, HAlign? hAlign, VAlign? vAlign)
        {
            return _BuildInCoordinateSystemDefinitionBuilderCollection._defaultBuildInCoordinateSystemBuilders()._coordinateSystemDefinition(this, type, hAlign, vAlign, this._plotAreaOption.plugins, this._pluginCollection);
        }

        /// <summary>
        /// Cache behind _coordinateSystemDefinitions; null until the first read.
        /// </summary>
        private List<ICoordinateSystemDefinition> __coordinateSystemDefinitions;

        public List<IAxisOption> _axisOptions { get; private set; }

        /// <summary>
        /// Built once on first read; later changes to _plotOptions or _axisOptions do not rebuild
        /// the cached list.
        /// </summary>
        public List<ICoordinateSystemDefinition> _coordinateSystemDefinitions
        {
            get
            {
                if (this.__coordinateSystemDefinitions == null)
                {
                    this.__coordinateSystemDefinitions = this.__createDefinitions(this._plotOptions, this._axisOptions);
                }

                return this.__coordinateSystemDefinitions;
            }
        }


        /// <summary>
        /// Returns the first plot definition in any coordinate system whose plot option is the same
        /// object, or null.
        /// </summary>
        private IPlotDefinition __getWidgetPlot(IPlotOption plotOption, List<ICoordinateSystemDefinition> coordinateSystemDefinitions)
        {
            foreach (var coordinate in coordinateSystemDefinitions)
            {
                foreach (var plot in coordinate._plotDefinitions)
                {
                    if (plot._plotOption == plotOption)
                    {
                        return plot;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first coordinate system whose type and both alignments equal the plot's, or
        /// null.
        /// </summary>
        private ICoordinateSystemDefinition __getCoordinateSystemDefn(IPlotDefinition plot, List<ICoordinateSystemDefinition> coordinateSystemDefinitions)
        {
            foreach (var coordinate in coordinateSystemDefinitions)
            {
                if (coordinate._getType() == plot._getCoordinateSystemType())
                {
                    if (coordinate._hAlign == plot._plotConfigOption.hAlign &&
                        coordinate._vAlign == plot._plotConfigOption.vAlign)
                    {
                        return coordinate;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches an axis definition by its orientation and by reference equality of its option.
        /// </summary>
        private IAxisDefinition __getAxisDefn(ICoordinateSystemDefinition coordinate, IPlotDefinition plot, IAxisOption option)
        {
            // Without swapAxes, an x axis is horizontal and any other type is vertical; with
            // swapAxes this flips, so an x axis becomes vertical and a y axis horizontal.
            var orientation = plot._plotConfigOption.swapAxes ? option.type == AxisType.x ? Orientation.Vertical : Orientation.Horizontal : option.type != AxisType.x ? Orientation.Vertical : Orientation.Horizontal;
            foreach (var axis in coordinate._axisDefinitions)
            {
                if (axis._orientation == orientation)
                {
                    if (axis._option == option)
                    {
                        return axis;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A supplied view-builder callback takes precedence; otherwise the default plot-list view
        /// is created for this definition.
        /// </summary>
        public override ILayoutView _createView(ILayoutListView ownerView)
        {
            if (this._layoutViewBuilderCallback != null)
            {
                return this._layoutViewBuilderCallback(ownerView, this);
            }

            return new _PlotListLayoutView<ILayoutListView, IPlotListLayoutDefinition>(ownerView, this);
        }
    }
}
