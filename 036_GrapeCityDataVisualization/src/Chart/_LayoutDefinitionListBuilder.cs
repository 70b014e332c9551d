/*
 * Turns a list of plot options into layout definitions by splitting the plots into consecutive
 * runs that share a layout encoding type. Each run is passed, with the shared axis options, to the
 * default layout definition builder collection. If there are no plots, a single empty plot list
 * layout definition is returned, so the result is never empty.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LayoutDefinitionListBuilder
    {
        /// <summary>
        /// Shared stateless instance; the builder keeps no fields.
        /// </summary>
        public static readonly _LayoutDefinitionListBuilder __layoutDefinitionListBuilder = new _LayoutDefinitionListBuilder();
        public List<ILayoutDefinition> _buildLayoutDefinitions(IDefinition definition, List<IPlotOption> plotOptions, List<IAxisOption> axisOptions)
        {
            // The working group starts with no encoding; it gets one from the first plot, which
            // also marks it as non-empty.
            var groups = new List<PlotGroup>();
            var group = new PlotGroup(null, new List<IPlotOption>());
            foreach (var plotOption in plotOptions)
            {
                var layoutEncodingOption = plotOption.encodings.layout;
                if (layoutEncodingOption == null)
                {
                    if (group.layoutEncoding == null)
                    {
                        group.layoutEncoding = new _LayoutEncodingOption(null, null);
                    }
                    group.plotOptions.push(plotOption);
                }
                else
                {
                    if (group.layoutEncoding == null)
                    {
                        group.layoutEncoding = layoutEncodingOption;
                        group.plotOptions.push(plotOption);
                    }
                    else if (group.layoutEncoding.type == layoutEncodingOption.type)
                    {
                        group.plotOptions.push(plotOption);
                    }
                    else
                    {
                        groups.push(group);

                        group = new PlotGroup(layoutEncodingOption, new List<IPlotOption>());
                        group.plotOptions.push(plotOption);
                    }
                }
            }
            // The encoding stays null only when no plot was seen, so an empty plot list adds no
            // group.
            if (group.layoutEncoding != null)
            {
                groups.push(group);
            }

            var layoutDefinitionList = new List<ILayoutDefinition>();
            foreach (var plotGroup in groups)
            {
                // Each group gets its own new, empty plugin option list.
                var pluginOptions = new List<IConfigPluginOption>();
                layoutDefinitionList.push(_BuildInLayoutDefinitionBuilderCollection._defaultBuildInLayoutBuilders()._layoutDefinition(definition, plotGroup.layoutEncoding, plotGroup.plotOptions, axisOptions, pluginOptions));
            }

            // This is reached only when there were no groups, that is when plotOptions was empty;
            // a null plotOptions would already have failed in the first loop.
            if (layoutDefinitionList.Count <= 0)
            {
                plotOptions = new List<IPlotOption>();
                layoutDefinitionList.push(new _PlotListLayoutDefinition(definition, plotOptions, axisOptions, null));
            }
            return layoutDefinitionList;
        }
    }
}
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Mutable working record used while grouping: the encoding can be replaced, and the list
    /// reference is fixed but has items appended to it.
    /// </summary>
    class PlotGroup
    {
        private ILayoutEncodingOption _layoutEncoding;
        private List<IPlotOption> _plotOptions;
        public PlotGroup(ILayoutEncodingOption layoutEncoding, List<IPlotOption> plotOptions)
        {
            this.layoutEncoding = layoutEncoding;
            this.plotOptions = plotOptions;
        }

        public ILayoutEncodingOption layoutEncoding
        {
            get
            {
                return this._layoutEncoding;
            }

            set
            {
                this._layoutEncoding = value;
            }
        }

        public List<IPlotOption> plotOptions
        {
            get
            {
                return this._plotOptions;
            }

            private set
            {
                this._plotOptions = value;
            }
        }
    }
}
