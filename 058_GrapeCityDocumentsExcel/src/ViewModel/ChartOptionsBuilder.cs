/*
 * Turns a spreadsheet chart shape into a data-visualization option tree. The constructor stores
 * the chart's extension model, drawing context and display ratio, then calls BuildOptions, whose
 * result DvOption exposes. BuildOptions loads two layout models from the shape's geometry,
 * collects the chart's series and groups them by plot. From those groups it builds the color,
 * plot, per-plot data and config options. The encodings and layout fields are filled during that
 * call, so their values exist only after LoadAxisModels and GetChartSeries have run.
 */
using GrapeCity.DataVisualization.Options;
using PlotArea = GrapeCity.Documents.Excel.Drawing.OOModels.PlotArea; // two imported namespaces hold this name: the fields hold the manual layout (c:manualLayout)
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Collections.Generic;
using System.Text.Json;
using ChartSeries = GrapeCity.Documents.Excel.Drawing.ChartSeries; // ambiguity

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal partial class ChartOptionsBuilder
    {
        const int defaultPlotCount = 10;
        const int axisGroupCount = 2;
        const double defaultStrokeWidth = 1.5;
        const double percentScale = 95;
        const string barChartType = "Bar";
        const string lineChartType = "Line";
        const string areaChartType = "Area";
        const string scatterChartType = "Scatter";
        const string stackChartType = "Stack";
        const string splineChartType = "Spline";
        const string radialChartType = "Radial";
        const string polygonalChartType = "Polygonal";
        const string treeMapChartType = "TreeMap";
        const string radarChartType = "Radar";
        const string sunburstChartType = "Sunburst";
        const string funnelChartType = "Funnel";
        const string valueField = "value";
        const string treeMapCategoryField = "treeMapCat";
        const string treeMapSubCategoryField = "treeMapSubCat";
        const string levelField = "level";
        const string candlestickChartType = "Candlestick";
        const string highLowOpenCloseChartType = "HighLowOpenClose";
        const string bubbleSizeField = "bubbleSizeField";
        const string nameField = "name";
        private readonly GrapeCity.Documents.Excel.Drawing.DrawingContext chartContext;
        private readonly IDvOption dvOption;
        private readonly ChartObject chartModel;
        /// <summary>
        /// Filled by GetChartSeries inside BuildOptions; its Count later decides, together with the
        /// data count, whether the chart is emptied.
        /// </summary>
        private List<ChartSeries> encodings;
        private readonly List<ITextStyleOption> textStyles = new List<ITextStyleOption>();
        private readonly List<IOption> options = new List<IOption>();
        private readonly List<IRuleActionPropertyOption> ruleActionProperties = new List<IRuleActionPropertyOption>();
        /// <summary>
        /// Both fields are set only by LoadAxisModels, and only when the shape's binding chain is
        /// complete; otherwise they keep their previous value, which is null on a new builder.
        /// </summary>
        private PlotArea categoryAxisModel;
        private PlotArea legendLayout;

        private bool hasEmptySeriesName;
        private bool hideSeriesItems;
        private double chartScale;
        private object[] primaryAxisData;
        private object[] secondaryAxisData;

        public ChartOptionsBuilder(ChartShape chatInnerSheet, DrawingContext chartTheme, double displayRatio)
        {
            // chartModel must be assigned before BuildOptions runs, because BuildOptions reads
            // chartModel.ChartKind and passes chartModel to CreateDataOption.
            chartModel = chatInnerSheet.Extension;
            chartContext = chartTheme;
            chartScale = displayRatio;
            dvOption = BuildOptions(chatInnerSheet, chartTheme);
        }

        public IDvOption DvOption
        {
            get { return dvOption; }
        }

        public ChartObject Chart
        {
            get { return chartModel; }
        }

        public List<ITextStyleOption> TextStyles
        {
            get { return textStyles; }
        }

        public List<IRuleActionPropertyOption> RuleActionOptions
        {
            get { return ruleActionProperties; }
        }

        public List<IOption> AllOptions
        {
            get { return options; }
        }

        public _DvOption BuildOptions(ChartShape chatInnerSheet, GrapeCity.Documents.Excel.Drawing.DrawingContext chartTheme)
        {
            List<string> curYUnique = new List<string>();
            List<string> curSecondaryYUnique = new List<string>();

            GrapeCity.Documents.Excel.Drawing.ChartType curPlotType = chartModel.ChartKind;
            // Runs first, so the layout fields are set before any later step of this method.
            LoadAxisModels(chatInnerSheet);
            encodings = GetChartSeries(chatInnerSheet);

            // Item1 is an ordered list of entries; the funnel scale reads the first one. Item2
            // maps each plot's data name to its series, and the per-plot data loop looks it up
            // that way.
            Tuple<List<SeriesEntry>, Dictionary<string, List<ChartSeries>>> groupingResults = GroupSeries(curPlotType);
            List<ChartSeries> groupedSeriesForPlot = FlattenSeriesGroups(groupingResults);
            List<IColorOption> curPlotColor = BuildColorOptions(groupingResults);
            _DvOption curDvOption = new _DvOption();
            // The two unique lists start empty, and the same list objects are later passed to
            // BuildConfig, so whatever the plot step adds to them reaches the config.
            curDvOption.plots = CreatePlotOptions(groupingResults, curPlotType, curYUnique, curSecondaryYUnique, 1, chartModel.BlanksDisplay, chartModel.RoundedCorners);
            // True when there are no plots or all plots agree on swapAxes; any mix gives false.
            bool needSwitchAxes = HasUniformSwapAxes(curDvOption.plots);
            // Computed once over the flattened series and passed unchanged to every data option
            // built below.
            object[] recFlagValues1 = FindAxisGroupValues(groupedSeriesForPlot, AxisGroup.Primary);
            object[] recFlagValues2 = FindAxisGroupValues(groupedSeriesForPlot, AxisGroup.Secondary);

            double zoomBarParam = 0;
            if (ChartTypeHelper.IsFunnel(curPlotType))
            {
                // Only the first group's series is read, so a funnel chart with no grouped series
                // would fail here. With GapWidth 5 the scale is 95 / 105, about 0.905.
                zoomBarParam = percentScale / (100 + groupingResults.Item1[0].Series.GapWidth);
            }

            if (ChartTypeHelper.IsStockType(curPlotType))
            {
                // Stock charts get a single data option with an empty name that covers all
                // flattened series, instead of one option per plot.
                curDvOption.data = new List<IDataOption> { CreateDataOption(chartModel, groupedSeriesForPlot, chartTheme, "", recFlagValues1, recFlagValues2) };
            }
            else
            {
                if (curDvOption.plots.Count > 0)
                {
                    curDvOption.data = new List<IDataOption>();
                }

                // Builds one data option per plot from the series grouped under that plot's data
                // name.
                foreach (var cdvPlot in curDvOption.plots)
                {
                    var perData = CreateDataOption(chartModel, groupingResults.Item2[cdvPlot.data], chartTheme, cdvPlot.data,
                        recFlagValues1, recFlagValues2);
                    // Data options with no values are dropped, so data can hold fewer entries than
                    // plots. The cast expects values to be a List<object>.
                    if (((List<object>)perData.values).Count > 0)
                    {
                        curDvOption.data.Add(perData);
                    }
                }
            }

            IConfigOption _config = BuildConfig(chatInnerSheet, curYUnique, curSecondaryYUnique, curPlotColor, 1, chartTheme, needSwitchAxes, zoomBarParam);

            curDvOption.config = _config;
            // With neither data nor series, the title is blanked and the plots are cleared,
            // leaving an empty chart that still has its config.
            if (curDvOption.data.Count == 0 && encodings.Count == 0)
            {
                _config.header = new _HeaderOption { title = "" };
                curDvOption.plots.Clear();
            }
            return curDvOption;
        }

        /// <summary>
        /// Compares each plot with the first. For example, swapAxes values true, true, false return
        /// false at index 2.
        /// </summary>
        private bool HasUniformSwapAxes(List<IPlotOption> exist_plots)
        {
            if (exist_plots == null || exist_plots.Count == 0) return true;
            bool targetSwitchValue = exist_plots[0].config.swapAxes;
            for (int i = 1; i < exist_plots.Count; i++)
            {
                if (exist_plots[i].config.swapAxes != targetSwitchValue) return false;
            }
            return true;
        }

        /// <summary>
        /// Looks in two places, in order. The shape's own model wins, and if that model has no
        /// geometry the result is null without checking the parent. Otherwise the parent group's
        /// children are searched, and the first geometry whose transform caption equals the shape
        /// name (a case-sensitive comparison) is returned.
        /// </summary>
        GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGeometry FindChartShape(ChartShape chatInnerSheet)
        {
            if (chatInnerSheet.Model != null)
            {
                if (chatInnerSheet.Model.Geometry != null)
                {
                    return chatInnerSheet.Model.Geometry;
                }
                else
                {
                    return null;
                }
            }
            else if (chatInnerSheet.Parent != null)
            {
                // Any missing link in the parent, model, group or children chain ends the search
                // with null.
                if (!(chatInnerSheet.Parent != null && chatInnerSheet.Parent.Model != null && chatInnerSheet.Parent.Model.Group != null && chatInnerSheet.Parent.Model.Group.Children != null)) return null;

                foreach (var obj in chatInnerSheet.Parent.Model.Group.Children)
                {
                    if (obj is GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGeometry cgfModel)
                    {
                        if (cgfModel.Transform != null && cgfModel.Transform.Transform != null &&
                            !string.IsNullOrEmpty(cgfModel.Transform.Transform.Caption) && cgfModel.Transform.Transform.Caption.Equals(chatInnerSheet.Name))
                        {
                            return cgfModel;
                        }
                    }
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Each layout field is assigned independently, so one can be set while the other stays
        /// unchanged.
        /// </summary>
        private void LoadAxisModels(ChartShape chatInnerSheet)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGeometry gcModel = FindChartShape(chatInnerSheet);
            if (gcModel != null && gcModel.Content.Series.Binding != null)
            {
                // Only the category field is set here, and only when the container, its root and
                // the root body are all present.
                if (((ChartPartModel)gcModel.Content.Series.Binding.Value).Background.Container != null && ((ChartPartModel)gcModel.Content.Series.Binding.Value).Background.Container.Root != null
                    && ((ChartPartModel)gcModel.Content.Series.Binding.Value).Background.Container.Root.Body != null)
                {
                    categoryAxisModel = ((ChartPartModel)gcModel.Content.Series.Binding.Value).Background.Container.Root.Body;
                }
                // Only the legend field is set here, and only when the options, font and font body
                // are all present.
                if (((ChartPartModel)gcModel.Content.Series.Binding.Value).Background.Options != null && ((ChartPartModel)gcModel.Content.Series.Binding.Value).Background.Options.Font != null
                    && ((ChartPartModel)gcModel.Content.Series.Binding.Value).Background.Options.Font.Body != null)
                {
                    legendLayout = ((ChartPartModel)gcModel.Content.Series.Binding.Value).Background.Options.Font.Body;
                }
            }
        }
    }
}
