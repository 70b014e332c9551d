/*
 * Converts a chart object to and from an ObjectContainer model. Apply loads a model into the
 * chart's series, axes, chart-area format and user shapes, and keeps the model for later. Create
 * rebuilds a model from the chart, starting from that kept model or a clone of it. For standard
 * chart kinds, BuildChartModel dispatches to per-family group builders; each builder gathers the
 * matching visible series, sorts them by SecondaryAxis.Index and receives axis IDs from BuildAxes.
 * Combo charts are built as one model per type and axis group, then merged. Extended chart kinds
 * take a separate path that fills Palette shapes and an axis list instead.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds the chart being converted and the last model applied to it. Deriving from
    /// ChartNodeBase lets the chart-area format be read and written through the base ApplyFormat
    /// and ExtractFormat calls.
    /// </summary>
    internal class ChartModelConverter : ChartNodeBase, IConverter<OOModels.ObjectContainer>
    {
        /// <summary>
        /// Every axis, series and chart-group lookup in this converter goes through this chart, so
        /// it must be set before any Apply or Create call.
        /// </summary>
        private readonly ChartObject chart;
        /// <summary>
        /// Set by Apply and null until then. Create uses it as the starting container, either the
        /// same instance or a clone. BuildChartModel copies its Root into each model it builds.
        /// </summary>
        private OOModels.ObjectContainer loadedModel;

        public ChartModelConverter(ChartObject chart)
        {
            this.chart = chart;
            // The overridden CreateDefaultFormat runs here, so the cached chart-area format starts
            // with its fill colour type set to None.
            this.cachedFormat = this.CreateDefaultFormat();
        }

        /// <summary>
        /// Starts from the base default format and clears the solid fill colour type. Unless a
        /// loaded model supplies a fill, the chart area therefore has none.
        /// </summary>
        protected override ShapeFormat CreateDefaultFormat()
        {
            var format = base.CreateDefaultFormat();
            format.Fill.Color.ColorType = SolidColorType.None;
            return format;
        }

        protected override ShapeFormat CreateFormat()
        {
            // The format is bound to this chart; the four remaining constructor arguments are left
            // null.
            return new ShapeFormat(this.chart, null, null, null, null);
        }

        public IChartFormat Extension
        {
            get
            {
                return base.Extension;
            }
        }

        public ChartObject Chart
        {
            get
            {
                return this.chart;
            }
        }

        /// <summary>
        /// Each axis property looks the axis up in the chart's axis collection by type and group on
        /// every read, so results follow later axis changes. Callers in this class check the result
        /// for null before using it.
        /// </summary>
        internal ChartAxis PrimaryCategoryAxis
        {
            get
            {
                return this.chart.Axes.GetAxis(AxisType.Category, AxisGroup.Primary);
            }
        }

        internal ChartAxis PrimaryValueAxis
        {
            get
            {
                return this.chart.Axes.GetAxis(AxisType.Value, AxisGroup.Primary);
            }
        }

        internal ChartAxis SecondaryCategoryAxis
        {
            get
            {
                return this.chart.Axes.GetAxis(AxisType.Category, AxisGroup.Secondary);
            }
        }

        internal ChartAxis SecondaryValueAxis
        {
            get
            {
                return this.chart.Axes.GetAxis(AxisType.Value, AxisGroup.Secondary);
            }
        }

        /// <summary>
        /// The series (depth) axis is always requested from the primary group. BuildChartModel
        /// passes this same axis when building axes for both the primary and the secondary group.
        /// </summary>
        internal ChartAxis SeriesAxis
        {
            get
            {
                return this.chart.Axes.GetAxis(AxisType.SeriesAxis, AxisGroup.Primary);
            }
        }

        internal ChartSeriesCollection SeriesCollection
        {
            get
            {
                return this.chart.SeriesCollection;
            }
        }

        /// <summary>
        /// Loads series first in every case. It then branches on whether the model holds an
        /// extended chart kind. Extended kinds read category axes and take the chart-area outline
        /// from Palette.OutlineGroup; other kinds read all axes and take the format from Theme.
        /// </summary>
        public void Apply(OOModels.ObjectContainer model, WorkbookContext3 context)
        {
            // Kept so a later Create can reuse or clone this model and keep the parts it does not
            // regenerate.
            this.loadedModel = model;
            this.chart.SeriesCollection.LoadFromModel(model, context);
            if (ChartTypeHelper.HasExtendedChartKind(model))
            {
                this.chart.Axes.ApplyCategoryAxes(model, context);
                if (model.Palette.OutlineGroup != null)
                {
                    this.ApplyFormat(model.Palette.OutlineGroup.Outline, context);
                }
            }
            else
            {
                this.chart.Axes.ApplyAxes(model, context);
                this.ApplyFormat(model.Theme, context);
            }
            // A Style part switches the chart to user shapes. A new DataLabelFormat holds them,
            // and BuildChartModel writes them back into Style through userShapes.Create.
            if (model.Style != null)
            {
                this.chart.HasUserShapes = true;
                this.chart.userShapes = new DataLabelFormat(this.chart);
                this.chart.userShapes.Apply(model.Style, context);
            }
        }

        /// <summary>
        /// Builds the axis list in a fixed order: primary category, primary value, secondary
        /// category, secondary value. Null axes are skipped. The boolean passed to BuildAxisData is
        /// true for primary axes and false for secondary ones. Example: a chart with only primary
        /// axes yields a list of two entries.
        /// </summary>
        private List<OOModels.SeriesFormatDetail> BuildAxisList(ChartAxis primaryCategory, ChartAxis primaryValue, ChartAxis secondaryCategory, ChartAxis secondaryValue, WorkbookContext3 context, bool reuseModel = true)
        {
            List<OOModels.SeriesFormatDetail> axes = new List<OOModels.SeriesFormatDetail>();
            if (primaryCategory != null)
            {
                axes.Add(primaryCategory.BuildAxisData(primaryCategory.Type, true, context, reuseModel));
            }
            if (primaryValue != null)
            {
                axes.Add(primaryValue.BuildAxisData(primaryValue.Type, true, context, reuseModel));
            }
            if (secondaryCategory != null)
            {
                axes.Add(secondaryCategory.BuildAxisData(secondaryCategory.Type, false, context, reuseModel));
            }
            if (secondaryValue != null)
            {
                axes.Add(secondaryValue.BuildAxisData(secondaryValue.Type, false, context, reuseModel));
            }
            return axes;
        }

        /// <summary>
        /// Walks every item in SeriesItems, not only the visible series. Each series model is added
        /// in collection order. The `as` cast means a series whose model is not ShapeData adds a
        /// null entry instead of being dropped.
        /// </summary>
        private List<OOModels.ShapeData> BuildSeriesShapes(WorkbookContext3 context, bool reuseModel = true)
        {
            List<OOModels.ShapeData> shapes = new List<OOModels.ShapeData>();
            List<ChartSeries> seriesItems = this.SeriesCollection.SeriesItems;
            if (seriesItems != null && seriesItems.Count > 0)
            {
                for (int index = 0; index < seriesItems.Count; index++)
                {
                    ChartSeries series = seriesItems[index];
                    shapes.Add(series.Create(context, reuseModel) as OOModels.ShapeData);
                }
            }
            return shapes;
        }

        /// <summary>
        /// Chooses the starting container first, then either rebuilds the standard parts into it
        /// or, for extended chart kinds, replaces it entirely with a new Palette-based container.
        /// </summary>
        public OOModels.ObjectContainer Create(WorkbookContext3 context, bool reuseModel = true)
        {
            ChartType chartType = this.chart.ChartKind;
            bool isExtended = ChartTypeHelper.IsExtendedChartType(chartType);
            OOModels.ObjectContainer result = null;
            if (this.loadedModel != null)
            {
                // With reuseModel the loaded model is modified in place. Otherwise it is cloned,
                // so loadedModel stays as it was loaded and can serve another Create.
                if (reuseModel)
                {
                    result = this.loadedModel;
                }
                else
                {
                    result = this.loadedModel.Clone();
                }
            }
            else
            {
                // With no loaded model, the standard branch writes into an empty container; the
                // extended branch replaces it anyway.
                result = new OOModels.ObjectContainer();
            }
            if (isExtended == false)
            {
                ChartType builtType = chartType;
                WorkbookContext3 builtContext = context;
                // A null axis group builds both primary and secondary groups. Axes are included,
                // and plotOrder -1 lets scatter groups take every scatter series.
                OOModels.ObjectContainer built = this.BuildChartModel(builtType, builtContext, default(AxisGroup?), true, reuseModel, -1);
                // BuildChartModel returns null only through BuildComboModel when no visible series
                // produced a model. In that case the starting container's parts and Theme are left
                // as they were.
                if (built != null)
                {
                    this.CopyChartParts(built, result);
                    // Theme receives the chart-area format from the base class. This is the
                    // counterpart of ApplyFormat(model.Theme) in Apply.
                    result.Theme = base.ExtractFormat(context, reuseModel);
                }
            }
            else
            {
                // Nothing from the loaded or cloned container carries over in this branch; every
                // part comes from the current chart state.
                result = new OOModels.ObjectContainer
                {
                    Palette = new OOModels.DrawingContainer2()
                };
                OOModels.ChartOptions3 format = base.ExtractFormat(context, reuseModel);
                // The outline group is created only when the base class yields a format, so a
                // chart without one gets no OutlineGroup. Apply then skips the outline as well.
                if (format != null)
                {
                    result.Palette.OutlineGroup = new OOModels.ShapeOutlineGroup
                    {
                        Outline = format
                    };
                }
                result.Palette.Shapes = this.BuildSeriesShapes(context, reuseModel);
                result.Links = this.BuildAxisList(this.PrimaryCategoryAxis, this.PrimaryValueAxis, this.SecondaryCategoryAxis, this.SecondaryValueAxis, context, reuseModel);
                // The primary chart group's gap width is written into the first category axis
                // model's Fill2.Value. Nothing is written if the group or a matching axis is
                // missing.
                ChartGroup group = this.chart.GetChartGroup(chartType, AxisGroup.Primary);
                if (group != null)
                {
                    OOModels.ShapeModel categoryAxis = this.FindCategoryAxis(result.Links);
                    if (categoryAxis != null)
                    {
                        categoryAxis.Fill2.Value = group.GapWidth;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first axis whose Visibility is Category. The search stops at that axis even
        /// if the `as` cast then yields null, so a non-ShapeModel match returns null. An empty list
        /// also returns null.
        /// </summary>
        private OOModels.ShapeModel FindCategoryAxis(List<OOModels.SeriesFormatDetail> axes)
        {
            OOModels.ShapeModel result = null;
            foreach (var axis in axes)
            {
                if (axis.Visibility == OOModels.AxisType2.Category)
                {
                    result = axis as OOModels.ShapeModel;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a standard model for one chart type. A null axisGroup builds both groups, while
        /// Primary or Secondary limits it to one. includeAxes controls whether axis models and IDs
        /// are added. plotOrder limits scatter groups to one InitialIndex, and -1 means all.
        /// </summary>
        private OOModels.ObjectContainer BuildChartModel(ChartType chartType, WorkbookContext3 context, AxisGroup? axisGroup = null, bool includeAxes = true, bool reuseModel = true, int plotOrder = -1)
        {
            OOModels.ObjectContainer result = new OOModels.ObjectContainer();
            bool buildPrimary = axisGroup == null || axisGroup == AxisGroup.Primary;

            // For stock types the secondary group depends only on whether any secondary series is
            // a Line, whatever axisGroup was passed. For other types it requires that the axis
            // group be allowed, that a secondary series of exactly this type exists, and that
            // Is2DType and IsSurfaceType both return false.
            bool buildSecondary = true;
            if (ChartTypeHelper.IsStockType(chartType))
            {
                buildSecondary = this.HasSecondarySeriesOfType(ChartType.Line);
            }
            else
            {
                buildSecondary = (axisGroup == null || axisGroup == AxisGroup.Secondary) && this.HasSecondarySeriesOfType(chartType) && ChartTypeHelper.Is2DType(chartType) == false && ChartTypeHelper.IsSurfaceType(chartType) == false;
            }
            // Pie-family groups never receive axes, even when the caller asked for them.
            if (ChartTypeHelper.IsPieFamily(chartType))
            {
                includeAxes = false;
            }
            OOModels.ChartGroupBase primaryGroup = null;
            OOModels.ChartGroupBase secondaryGroup = null;
            switch (chartType)
            {
                // Combo replaces the whole result and leaves both group variables null, so the
                // axis steps below do nothing. Root and Style are still applied if the combo model
                // is non-null.
                case ChartType.Combo: 
                    result = this.BuildComboModel(context, reuseModel);
                    break;
                case ChartType.Column3D: 
                case ChartType.ColumnClustered: 
                case ChartType.ColumnStacked: 
                case ChartType.ColumnStacked100: 
                case ChartType.ColumnClustered3D: 
                case ChartType.ColumnStacked3D: 
                case ChartType.ColumnStacked1003D: 
                case ChartType.BarClustered: 
                case ChartType.BarStacked: 
                case ChartType.BarStacked100: 
                case ChartType.BarClustered3D: 
                case ChartType.BarStacked3D: 
                case ChartType.BarStacked1003D: 
                    if (buildPrimary == true)
                    {
                        primaryGroup = this.BuildBarGroup(chartType, AxisGroup.Primary, context, reuseModel);
                    }
                    if (buildSecondary == true)
                    {
                        secondaryGroup = this.BuildBarGroup(chartType, AxisGroup.Secondary, context, reuseModel);
                    }
                    break;
                case ChartType.Line3D: 
                case ChartType.Line: 
                case ChartType.LineStacked: 
                case ChartType.LineStacked100: 
                case ChartType.LineMarkers: 
                case ChartType.LineMarkersStacked: 
                case ChartType.LineMarkersStacked100: 
                    if (buildPrimary == true)
                    {
                        primaryGroup = this.BuildLineGroup(chartType, AxisGroup.Primary, context, reuseModel);
                    }
                    if (buildSecondary == true)
                    {
                        secondaryGroup = this.BuildLineGroup(chartType, AxisGroup.Secondary, context, reuseModel);
                    }
                    break;
                case ChartType.Doughnut: 
                case ChartType.Pie3D: 
                case ChartType.Pie: 
                case ChartType.PieOfPie: 
                case ChartType.PieExploded: 
                case ChartType.PieExploded3D: 
                case ChartType.BarOfPie: 
                case ChartType.DoughnutExploded: 
                    if (buildPrimary == true)
                    {
                        primaryGroup = this.BuildPieGroup(chartType, AxisGroup.Primary, context, reuseModel);
                    }
                    if (buildSecondary == true)
                    {
                        secondaryGroup = this.BuildPieGroup(chartType, AxisGroup.Secondary, context, reuseModel);
                    }
                    break;
                case ChartType.Area3D: 
                case ChartType.Area: 
                case ChartType.AreaStacked: 
                case ChartType.AreaStacked100: 
                case ChartType.AreaStacked3D: 
                case ChartType.AreaStacked1003D: 
                    if (buildPrimary == true)
                    {
                        primaryGroup = this.BuildAreaGroup(chartType, AxisGroup.Primary, context, reuseModel);
                    }
                    if (buildSecondary == true)
                    {
                        secondaryGroup = this.BuildAreaGroup(chartType, AxisGroup.Secondary, context, reuseModel);
                    }
                    break;
                case ChartType.Radar: 
                case ChartType.RadarMarkers: 
                case ChartType.RadarFilled: 
                    if (buildPrimary == true)
                    {
                        primaryGroup = this.BuildRadarGroup(chartType, AxisGroup.Primary, context, reuseModel);
                    }
                    if (buildSecondary == true)
                    {
                        secondaryGroup = this.BuildRadarGroup(chartType, AxisGroup.Secondary, context, reuseModel);
                    }
                    break;
                case ChartType.XYScatter: 
                case ChartType.XYScatterSmooth: 
                case ChartType.XYScatterSmoothNoMarkers: 
                case ChartType.XYScatterLines: 
                case ChartType.XYScatterLinesNoMarkers: 
                    if (buildPrimary == true)
                    {
                        primaryGroup = this.BuildScatterGroup(chartType, AxisGroup.Primary, context, reuseModel, plotOrder);
                    }
                    if (buildSecondary == true)
                    {
                        secondaryGroup = this.BuildScatterGroup(chartType, AxisGroup.Secondary, context, reuseModel, plotOrder);
                    }
                    break;
                case ChartType.Bubble: 
                case ChartType.Bubble3DEffect: 
                    if (buildPrimary == true)
                    {
                        primaryGroup = this.BuildBubbleGroup(chartType, AxisGroup.Primary, context, reuseModel);
                    }
                    if (buildSecondary == true)
                    {
                        secondaryGroup = this.BuildBubbleGroup(chartType, AxisGroup.Secondary, context, reuseModel);
                    }
                    break;
                // Surface types only ever build a primary group; buildSecondary is ignored here.
                case ChartType.Surface: 
                case ChartType.SurfaceWireframe: 
                case ChartType.SurfaceTopView: 
                case ChartType.SurfaceTopViewWireframe: 
                    if (buildPrimary == true)
                    {
                        primaryGroup = this.BuildSurfaceGroup(chartType, AxisGroup.Primary, context, reuseModel);
                    }
                    break;
                case ChartType.StockHLC: 
                case ChartType.StockOHLC: 
                    if (buildPrimary == true)
                    {
                        primaryGroup = this.BuildStockGroup(chartType, AxisGroup.Primary, context, reuseModel);
                    }
                    if (buildSecondary == true)
                    {
                        secondaryGroup = this.BuildStockGroup(chartType, AxisGroup.Secondary, context, reuseModel);
                    }
                    break;
                // For volume stock types, the primary group is built from the chart type of the
                // first visible primary series. Example: a first series of ColumnClustered gives a
                // bar group. With no visible primary series, no primary group or primary axes are
                // produced.
                case ChartType.StockVHLC: 
                case ChartType.StockVOHLC: 
                    if (buildPrimary == true)
                    {
                        var primarySeries = SeriesCollection.GetVisibleSeries(false, AxisGroup.Primary);
                        ChartType? firstType = default(ChartType?);
                        if (primarySeries.Count > 0)
                        {
                            firstType = primarySeries[0].ChartType;
                            primaryGroup = this.BuildGroupForType(firstType.Value, AxisGroup.Primary, context, reuseModel);
                        }
                    }
                    if (buildSecondary == true)
                    {
                        secondaryGroup = this.BuildStockGroup(chartType, AxisGroup.Secondary, context, reuseModel);
                    }
                    break;
            }
            // Each group is added to Items and then receives the axis IDs from BuildAxes in its
            // own Items. The primary group is linked to the primary category and value axes, and
            // the secondary group to the secondary pair. Both also use the shared series axis.
            if (primaryGroup != null)
            {
                result.Items.Add((OOModels.ChartGroupBase)primaryGroup);
                if (includeAxes == true)
                {
                    var primaryAxisIds = this.BuildAxes(result, this.PrimaryCategoryAxis, this.PrimaryValueAxis, context, this.SeriesAxis, reuseModel);
                    primaryGroup.Items.AddRange(primaryAxisIds);
                }
            }
            if (secondaryGroup != null)
            {
                result.Items.Add((OOModels.ChartGroupBase)secondaryGroup);
                if (includeAxes == true)
                {
                    var secondaryAxisIds = this.BuildAxes(result, this.SecondaryCategoryAxis, this.SecondaryValueAxis, context, this.SeriesAxis, reuseModel);
                    secondaryGroup.Items.AddRange(secondaryAxisIds);
                }
            }
            // Root is taken from the loaded model whenever one exists, so it survives even though
            // the rest of the model is rebuilt.
            if (this.loadedModel != null && this.loadedModel.Root != null && result != null)
            {
                result.Root = this.loadedModel.Root;
            }
            // User shapes captured by Apply are regenerated into Style on every build.
            if (chart.userShapes != null && result != null)
            {
                result.Style = chart.userShapes.Create(context, reuseModel);
            }
            return result;
        }

        /// <summary>
        /// Maps a single chart type to its family builder. Combo, all four stock types and any
        /// unlisted type return null. Scatter is built without a plotOrder, so it takes every
        /// visible scatter series on the axis group.
        /// </summary>
        private OOModels.ChartGroupBase BuildGroupForType(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            OOModels.ChartGroupBase result = null;
            switch (chartType)
            {
                case ChartType.ColumnClustered: 
                case ChartType.ColumnStacked: 
                case ChartType.ColumnStacked100: 
                    result = this.BuildBarGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Column3D: 
                case ChartType.ColumnClustered3D: 
                case ChartType.ColumnStacked3D: 
                case ChartType.ColumnStacked1003D: 
                    result = this.BuildBarGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.BarClustered: 
                case ChartType.BarStacked: 
                case ChartType.BarStacked100: 
                    result = this.BuildBarGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.BarClustered3D: 
                case ChartType.BarStacked3D: 
                case ChartType.BarStacked1003D: 
                    result = this.BuildBarGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Line: 
                case ChartType.LineStacked: 
                case ChartType.LineStacked100: 
                case ChartType.LineMarkers: 
                case ChartType.LineMarkersStacked: 
                case ChartType.LineMarkersStacked100: 
                    result = this.BuildLineGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Line3D: 
                    result = this.BuildLineGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Pie: 
                case ChartType.PieExploded: 
                    result = this.BuildPieGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Pie3D: 
                case ChartType.PieExploded3D: 
                    result = this.BuildPieGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.PieOfPie: 
                case ChartType.BarOfPie: 
                    result = this.BuildPieGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.XYScatter: 
                case ChartType.XYScatterSmooth: 
                case ChartType.XYScatterSmoothNoMarkers: 
                case ChartType.XYScatterLines: 
                case ChartType.XYScatterLinesNoMarkers: 
                    result = this.BuildScatterGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Area: 
                case ChartType.AreaStacked: 
                case ChartType.AreaStacked100: 
                    result = this.BuildAreaGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Area3D: 
                case ChartType.AreaStacked3D: 
                case ChartType.AreaStacked1003D: 
                    result = this.BuildAreaGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Doughnut: 
                case ChartType.DoughnutExploded: 
                    result = this.BuildPieGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Radar: 
                case ChartType.RadarMarkers: 
                case ChartType.RadarFilled: 
                    result = this.BuildRadarGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Surface: 
                case ChartType.SurfaceWireframe: 
                    result = this.BuildSurfaceGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.SurfaceTopView: 
                case ChartType.SurfaceTopViewWireframe: 
                    result = this.BuildSurfaceGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Bubble: 
                case ChartType.Bubble3DEffect: 
                    result = this.BuildBubbleGroup(chartType, axisGroup, context, reuseModel);
                    break;
                case ChartType.Combo: 
                    break;
                case ChartType.StockHLC: 
                    break;
                case ChartType.StockOHLC: 
                    break;
                case ChartType.StockVHLC: 
                    break;
                case ChartType.StockVOHLC: 
                    break;
            }
            return result;
        }

        /// <summary>
        /// Moves the rebuilt parts (Links, Items, Root, Style) into the target container. Any other
        /// parts already on the target stay as loaded.
        /// </summary>
        private void CopyChartParts(OOModels.ObjectContainer source, OOModels.ObjectContainer target)
        {
            target.Links = source.Links;
            // Note and Form layouts are read before Items is replaced. Afterwards they are written
            // onto whatever Note and Form the target exposes, so the target's existing layouts are
            // kept.
            OOModels.LinkStyleList noteStyles = null;
            if (target.Note != null && target.Note.Layout != null)
            {
                noteStyles = target.Note.Layout;
            }
            OOModels.LinkStyleList formStyles = null;
            if (target.Form != null && target.Form.Layout != null)
            {
                formStyles = target.Form.Layout;
            }
            target.Items = source.Items;
            target.Root = source.Root;
            target.Style = source.Style;
            if (target.Note != null && noteStyles != null)
            {
                target.Note.Layout = noteStyles;
            }
            if (target.Form != null && formStyles != null)
            {
                target.Form.Layout = formStyles;
            }
        }

        /// <summary>
        /// Builds one combined model per axis group and merges them when both exist. If only one
        /// side produced a model, that model is returned. If neither did, the result is null, and
        /// Create then leaves its starting container unchanged.
        /// </summary>
        private OOModels.ObjectContainer BuildComboModel(WorkbookContext3 context, bool reuseModel = true)
        {
            var primaryModel = this.BuildComboModelForAxis(AxisGroup.Primary, context, reuseModel);
            var secondaryModel = this.BuildComboModelForAxis(AxisGroup.Secondary, context, reuseModel);
            if (primaryModel != null && secondaryModel != null)
            {
                return this.MergeAxisGroups(primaryModel, secondaryModel);
            }
            if (primaryModel != null)
            {
                return primaryModel;
            }
            if (secondaryModel != null)
            {
                return secondaryModel;
            }
            return null;
        }

        /// <summary>
        /// Collects two views of the visible series on one axis group. typesByIndex maps each
        /// InitialIndex to a chart type. chartTypes lists the distinct types, keeping only the
        /// first line-like type. The first non-pie model gets the axes; every later model is built
        /// without axes and linked to those axes by MergeModels.
        /// </summary>
        private OOModels.ObjectContainer BuildComboModelForAxis(AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel)
        {
            List<ChartType> chartTypes = new List<ChartType>();
            var visibleSeries = this.SeriesCollection.GetVisibleSeries(false, axisGroup);
            Dictionary<int, ChartType> typesByIndex = new Dictionary<int, ChartType>();
            bool hasScatter = false;
            bool hasLine = false;
            foreach (var series in visibleSeries)
            {
                // Series with InitialIndex -1 or lower are not recorded by index. They still count
                // toward the distinct type list below.
                if (series.InitialIndex > -1)
                {
                    if (!typesByIndex.ContainsKey(series.InitialIndex))
                    {
                        // hasScatter is set only when a scatter type is first recorded for an
                        // index, so scatter series without an InitialIndex never switch on the
                        // per-index path.
                        if (ChartTypeHelper.IsScatterType(series.ChartType))
                        {
                            hasScatter = true;
                        }
                        typesByIndex.Add(series.InitialIndex, series.ChartType);
                    }
                    else
                    {
                        // A second series at the same index keeps the first type unless
                        // ShouldReplaceScatterType allows the change. Example:
                        // XYScatterLinesNoMarkers followed by XYScatterLines at index 0 leaves
                        // index 0 as XYScatterLines.
                        ChartType existingType = typesByIndex[series.InitialIndex];
                        if (existingType != series.ChartType)
                        {
                            if (this.ShouldReplaceScatterType(existingType, series.ChartType))
                            {
                                typesByIndex[series.InitialIndex] = series.ChartType;
                            }
                        }
                    }
                }
                // A type is added once, and after the first line-like type every further line-like
                // type is skipped. Example: Line, LineMarkers, ColumnClustered gives [Line,
                // ColumnClustered]; the Line group then collects the LineMarkers series through
                // CreateLineGroup's line-like match.
                if (chartTypes.Contains(series.ChartType) == false && (ChartTypeHelper.IsLineLikeType(series.ChartType) && hasLine) == false)
                {
                    chartTypes.Add(series.ChartType);
                    if (ChartTypeHelper.IsLineLikeType(series.ChartType))
                    {
                        hasLine = true;
                    }
                }
            }
            var models = new List<OOModels.ObjectContainer>();
            OOModels.ObjectContainer mainModel = null;
            // When a scatter type was recorded, one model is built per InitialIndex with that
            // index as plotOrder. Each scatter group then holds only its own series plus those
            // without an index.
            if (hasScatter && typesByIndex.Count > 0)
            {
                foreach (var entry in typesByIndex)
                {
                    // Pie-family models are never chosen to carry axes. Example: [Pie,
                    // ColumnClustered] builds the pie without axes and the column group with axes.
                    if (mainModel == null && ChartTypeHelper.IsPieFamily(entry.Value) == false)
                    {
                        mainModel = this.BuildChartModel(entry.Value, context, axisGroup, true, reuseModel, entry.Key);
                        models.Add(mainModel);
                    }
                    else
                    {
                        models.Add(this.BuildChartModel(entry.Value, context, axisGroup, false, reuseModel, entry.Key));
                    }
                }
            }
            else
            {
                foreach (ChartType chartType in chartTypes)
                {
                    if (mainModel == null && ChartTypeHelper.IsPieFamily(chartType) == false)
                    {
                        mainModel = this.BuildChartModel(chartType, context, axisGroup, true, reuseModel, -1);
                        models.Add(mainModel);
                    }
                    else
                    {
                        models.Add(this.BuildChartModel(chartType, context, axisGroup, false, reuseModel, -1));
                    }
                }
            }
            // An axis group with no visible series produces no models and returns null.
            if (models.Count > 0)
            {
                return this.MergeModels(models);
            }
            return null;
        }

        /// <summary>
        /// Allows only two upgrades: a no-marker scatter variant replaced by the same variant with
        /// markers, for straight lines and for smooth lines. Every other pair of differing types
        /// keeps the first type seen.
        /// </summary>
        private bool ShouldReplaceScatterType(ChartType existingType, ChartType newType)
        {
            if (existingType == ChartType.XYScatterLinesNoMarkers && newType == ChartType.XYScatterLines || existingType == ChartType.XYScatterSmoothNoMarkers && newType == ChartType.XYScatterSmooth)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Folds several single-type models into one. The main model is the first whose chart type
        /// is not pie-family; if every model is pie-family, the first one is used. Note that the
        /// caller's list is modified, because the main model is removed from it.
        /// </summary>
        private OOModels.ObjectContainer MergeModels(List<OOModels.ObjectContainer> models)
        {
            OOModels.ObjectContainer main = null;
            foreach (var model in models)
            {
                if (ChartTypeHelper.IsPieFamily(ChartTypeHelper.GetChartType(model)) == false)
                {
                    main = model;
                    break;
                }
            }
            // When models is empty, main stays null and Remove(null) removes nothing, so the
            // method returns null.
            if (main == null && models.Count > 0)
            {
                main = models[0];
                models.Remove(main);
            }
            else
            {
                models.Remove(main);
            }
            if (main != null && models.Count > 0)
            {
                // Axis IDs come from the BaseExtensions of main's axis models. If main has no
                // Links the list is empty, and the merged groups end up with no axis references.
                var axisIds = new List<OOModels.IntValue>();
                if (main.Links != null)
                {
                    foreach (var axis in main.Links)
                    {
                        axisIds.Add(axis.BaseExtensions);
                    }
                }
                for (int index = 0; index < models.Count; index++)
                {
                    OOModels.ObjectContainer other = models[index];
                    // Single-instance group kinds (Hyperlink, Comment, Table, Pivot) are taken
                    // from another model only when main has none. The first one found wins and any
                    // later duplicates are dropped.
                    if (other.Hyperlink != null && main.Hyperlink == null)
                    {
                        ((OOModels.ChartGroupBase)other.Hyperlink).Items.Clear();
                        ((OOModels.ChartGroupBase)other.Hyperlink).Items.AddRange(axisIds);
                        main.Items.Add((OOModels.ChartGroupBase)other.Hyperlink);
                    }
                    if (other.TextRuns != null)
                    {
                        foreach (var areaGroup in other.TextRuns)
                        {
                            ((OOModels.ChartGroupBase)areaGroup).Items.Clear();
                            ((OOModels.ChartGroupBase)areaGroup).Items.AddRange(axisIds);
                            // A group is appended only when main has none of this kind, or when
                            // GetAreaChartType differs from main's first one. Otherwise its series
                            // join main's first group and are re-sorted. Example: two stacked area
                            // groups merge into one, while a stacked and a percent-stacked group
                            // stay separate.
                            if (main.TextRuns.Length == 0 || ChartTypeHelper.GetAreaChartType(main.TextRuns[0]) != ChartTypeHelper.GetAreaChartType(areaGroup))
                            {
                                main.Items.Add((OOModels.ChartGroupBase)areaGroup);
                            }
                            else
                            {
                                foreach (var series in areaGroup.Items6)
                                {
                                    main.TextRuns[0].Items6.Add(series);
                                }
                                // Sorting by SecondaryAxis.Index restores a single series order
                                // after the append. Example: indices 0, 2 followed by 1 become 0,
                                // 1, 2.
                                main.TextRuns[0].Items6.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
                            }
                        }
                    }
                    if (other.Comment != null && main.Comment == null)
                    {
                        ((OOModels.ChartGroupBase)other.Comment).Items.Clear();
                        ((OOModels.ChartGroupBase)other.Comment).Items.AddRange(axisIds);
                        main.Items.Add((OOModels.ChartGroupBase)other.Comment);
                    }
                    if (other.Bookmarks != null)
                    {
                        foreach (var barGroup in other.Bookmarks)
                        {
                            ((OOModels.ChartGroupBase)barGroup).Items.Clear();
                            ((OOModels.ChartGroupBase)barGroup).Items.AddRange(axisIds);
                            if (main.Bookmarks.Length == 0 || ChartTypeHelper.GetBarChartType(main.Bookmarks[0]) != ChartTypeHelper.GetBarChartType(barGroup))
                            {
                                main.Items.Add((OOModels.ChartGroupBase)barGroup);
                            }
                            else
                            {
                                foreach (var series in barGroup.Items5)
                                {
                                    main.Bookmarks[0].Items5.Add(series);
                                }
                                main.Bookmarks[0].Items5.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
                            }
                        }
                    }
                    if (other.Controls != null)
                    {
                        foreach (var bubbleGroup in other.Controls)
                        {
                            ((OOModels.ChartGroupBase)bubbleGroup).Items.Clear();
                            ((OOModels.ChartGroupBase)bubbleGroup).Items.AddRange(axisIds);
                            if (main.Controls.Length == 0 || ChartTypeHelper.GetBubbleChartType(main.Controls[0]) != ChartTypeHelper.GetBubbleChartType(bubbleGroup))
                            {
                                main.Items.Add((OOModels.ChartGroupBase)bubbleGroup);
                            }
                            else
                            {
                                foreach (var series in bubbleGroup.Items8)
                                {
                                    main.Controls[0].Items8.Add(series);
                                }
                                main.Controls[0].Items8.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
                            }
                        }
                    }
                    if (other.Slicers != null)
                    {
                        foreach (var doughnutGroup in other.Slicers)
                        {
                            // Pie-type kinds (Slicers here, and Buttons and Textboxes below) keep
                            // their own Items, unlike the other kinds. They only compare against
                            // and merge into main's first group of the same kind.
                            if (main.Slicers.Length == 0 || ChartTypeHelper.GetPieChartType(main.Slicers[0], null) != ChartTypeHelper.GetPieChartType(doughnutGroup, null))
                            {
                                main.Items.Add((OOModels.ChartGroupBase)doughnutGroup);
                            }
                            else
                            {
                                foreach (var series in doughnutGroup.Items7)
                                {
                                    main.Slicers[0].Items7.Add(series);
                                }
                                main.Slicers[0].Items7.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
                            }
                        }
                    }
                    if (other.Table != null && main.Table == null)
                    {
                        ((OOModels.ChartGroupBase)other.Table).Items.Clear();
                        ((OOModels.ChartGroupBase)other.Table).Items.AddRange(axisIds);
                        main.Items.Add((OOModels.ChartGroupBase)other.Table);
                    }
                    if (other.Pictures != null)
                    {
                        foreach (var lineGroup in other.Pictures)
                        {
                            ((OOModels.ChartGroupBase)lineGroup).Items.Clear();
                            ((OOModels.ChartGroupBase)lineGroup).Items.AddRange(axisIds);
                            if (main.Pictures.Length == 0 || ChartTypeHelper.GetLineChartType(main.Pictures[0], null) != ChartTypeHelper.GetLineChartType(lineGroup, null))
                            {
                                main.Items.Add((OOModels.ChartGroupBase)lineGroup);
                            }
                            else
                            {
                                foreach (var series in lineGroup.Items2)
                                {
                                    main.Pictures[0].Items2.Add(series);
                                }
                                main.Pictures[0].Items2.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
                            }
                        }
                    }
                    if (other.Buttons != null)
                    {
                        foreach (var ofPieGroup in other.Buttons)
                        {
                            if (main.Buttons.Length == 0 || ChartTypeHelper.GetPieChartType(main.Buttons[0], null) != ChartTypeHelper.GetPieChartType(ofPieGroup, null))
                            {
                                main.Items.Add((OOModels.ChartGroupBase)ofPieGroup);
                            }
                            else
                            {
                                // Groups in Buttons are cast to ChartSeriesElement to reach Items7
                                // for both the moved series and the re-sort.
                                foreach (var series in ((OOModels.ChartSeriesElement)ofPieGroup).Items7)
                                {
                                    ((OOModels.ChartSeriesElement)main.Buttons[0]).Items7.Add(series);
                                }
                                ((OOModels.ChartSeriesElement)main.Buttons[0]).Items7.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
                            }
                        }
                    }
                    if (other.Pivot != null && main.Pivot == null)
                    {
                        // Pivot is added as it stands; its Items are not replaced with main's axis
                        // IDs.
                        main.Items.Add((OOModels.ChartGroupBase)other.Pivot);
                    }
                    if (other.Textboxes != null)
                    {
                        foreach (var pieGroup in other.Textboxes)
                        {
                            if (main.Textboxes.Length == 0 || ChartTypeHelper.GetPieChartType(main.Textboxes[0], null) != ChartTypeHelper.GetPieChartType(pieGroup, null))
                            {
                                main.Items.Add((OOModels.ChartGroupBase)pieGroup);
                            }
                            else
                            {
                                foreach (var series in pieGroup.Items7)
                                {
                                    main.Textboxes[0].Items7.Add(series);
                                }
                                main.Textboxes[0].Items7.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
                            }
                        }
                    }
                    if (other.Shapes != null)
                    {
                        foreach (var radarGroup in other.Shapes)
                        {
                            ((OOModels.ChartGroupBase)radarGroup).Items.Clear();
                            ((OOModels.ChartGroupBase)radarGroup).Items.AddRange(axisIds);
                            if (main.Shapes.Length == 0 || ChartTypeHelper.GetRadarChartType(main.Shapes[0], null) != ChartTypeHelper.GetRadarChartType(radarGroup, null))
                            {
                                main.Items.Add((OOModels.ChartGroupBase)radarGroup);
                            }
                            else
                            {
                                // Radar groups are cast to LineSeriesElement to read their Items4
                                // series.
                                foreach (var series in ((OOModels.LineSeriesElement)radarGroup).Items4)
                                {
                                    main.Shapes[0].Items4.Add(series);
                                }
                                main.Shapes[0].Items4.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
                            }
                        }
                    }
                    // Scatter groups are always appended as separate groups, never merged, which
                    // keeps the per-InitialIndex groups from BuildComboModelForAxis apart. Each
                    // one is repointed to main's axes.
                    if (other.Groups != null)
                    {
                        foreach (var scatterGroup in other.Groups)
                        {
                            ((OOModels.ChartGroupBase)scatterGroup).Items.Clear();
                            ((OOModels.ChartGroupBase)scatterGroup).Items.AddRange(axisIds);
                            main.Items.Add((OOModels.ChartGroupBase)scatterGroup);
                        }
                    }
                }
            }
            return main;
        }

        /// <summary>
        /// Combines the primary-axis and secondary-axis combo models. The secondary axis models are
        /// appended to primary.Links, and the secondary groups are appended to primary.Items.
        /// Secondary groups keep their own axis IDs, which now refer to secondary axes stored in
        /// primary.Links. No series are merged here.
        /// </summary>
        private OOModels.ObjectContainer MergeAxisGroups(OOModels.ObjectContainer primary, OOModels.ObjectContainer secondary)
        {
            if (secondary.Links != null)
            {
                primary.Links.AddRange(secondary.Links);
            }
            // As in MergeModels, a single-instance kind is added only when the primary model lacks
            // it.
            if (secondary.Hyperlink != null && primary.Hyperlink == null)
            {
                primary.Items.Add((OOModels.ChartGroupBase)secondary.Hyperlink);
            }
            primary.Items.AddRange(secondary.TextRuns);
            if (secondary.Comment != null && primary.Comment == null)
            {
                primary.Items.Add(secondary.Comment);
            }
            primary.Items.AddRange(secondary.Bookmarks);
            primary.Items.AddRange(secondary.Controls);
            primary.Items.AddRange(secondary.Slicers);
            if (secondary.Table != null && primary.Table == null)
            {
                primary.Items.Add(secondary.Table);
            }
            primary.Items.AddRange(secondary.Pictures);
            primary.Items.AddRange(secondary.Buttons);
            if (secondary.Pivot != null && primary.Pivot == null)
            {
                primary.Items.Add((OOModels.ChartGroupBase)secondary.Pivot);
            }
            primary.Items.AddRange(secondary.Textboxes);
            primary.Items.AddRange(secondary.Shapes);
            primary.Items.AddRange(secondary.Groups);
            return primary;
        }

        /// <summary>
        /// Creates axis models, adds them to model.Links and returns their IDs in group order:
        /// category, value, then series. The value axis is built only when a category axis exists.
        /// Each axis's crossing comes from the other axis's settings.
        /// </summary>
        private List<OOModels.IntValue> BuildAxes(OOModels.ObjectContainer model, ChartAxis categoryAxis, ChartAxis valueAxis, WorkbookContext3 context, ChartAxis seriesAxis = null, bool reuseModel = true)
        {
            OOModels.SeriesFormatDetail categoryData = null;
            OOModels.SeriesFormatDetail valueData = null;
            OOModels.SeriesFormatDetail seriesData = null;
            List<OOModels.IntValue> axisIds = new List<OOModels.IntValue>();
            if (categoryAxis != null)
            {
                // A null category model is neither listed nor added. Both the value-axis block and
                // the cross-link block below depend on categoryAxis and categoryData.
                categoryData = categoryAxis.Create(context, reuseModel);
                if (categoryData != null)
                {
                    axisIds.Add(categoryData.BaseExtensions);
                    model.Links.Add(categoryData);
                }
            }
            if (valueAxis != null && categoryAxis != null)
            {
                valueData = valueAxis.Create(context, reuseModel);
                axisIds.Add(valueData.BaseExtensions);
                model.Links.Add(valueData);
                if (categoryData != null)
                {
                    // The category axis crosses where the value axis says. A Custom position
                    // writes the numeric CrossesValue into Appearance; any other position is
                    // mapped through ToModelAxisCrosses into Crosses.
                    if (valueAxis.CrossesPosition == AxisCrosses.Custom)
                    {
                        categoryData.Appearance = (OOModels.DoubleValue)valueAxis.CrossesValue;
                    }
                    else
                    {
                        categoryData.Crosses = (OOModels.CrossesValue)ChartTypeHelper.ToModelAxisCrosses(valueAxis.CrossesPosition);
                    }
                }
                // Mirrors the previous step: the value axis takes its crossing from the category
                // axis's position or custom value.
                if (categoryAxis.CrossesPosition == AxisCrosses.Custom)
                {
                    valueData.Appearance = (OOModels.DoubleValue)categoryAxis.CrossesValue;
                }
                else
                {
                    valueData.Crosses = (OOModels.CrossesValue)ChartTypeHelper.ToModelAxisCrosses(categoryAxis.CrossesPosition);
                }
                // A reversed category axis moves the value axis position to b when the chart kind
                // is a bar type and to r otherwise. The check uses the whole chart's ChartKind,
                // not the type of the group being built.
                if (categoryAxis.IsReversed)
                {
                    if (ChartTypeHelper.IsBarType(this.chart.ChartKind))
                    {
                        valueData.AxisPosition = OOModels.LegendPosition2.b;
                    }
                    else
                    {
                        valueData.AxisPosition = OOModels.LegendPosition2.r;
                    }
                }
                ((OOModels.ChartBinding)valueData).Series = new OOModels.AlignmentHolder
                {
                    Alignment = (OOModels.AxisPositionType)(categoryAxis.AxisBetweenCategories ? 0 : 1)
                };
            }
            // Each axis stores the other's ID in Extensions, so the category and value pair
            // reference each other.
            if (categoryData != null && valueData != null)
            {
                categoryData.Extensions = valueData.BaseExtensions;
                valueData.Extensions = categoryData.BaseExtensions;
            }
            if (seriesAxis != null)
            {
                seriesData = seriesAxis.Create(context, reuseModel);
                model.Links.Add(seriesData);
                axisIds.Add(seriesData.BaseExtensions);
                // The series axis references the value axis when one was built and always uses
                // autoZero crossing.
                if (valueData != null)
                {
                    seriesData.Extensions = valueData.BaseExtensions;
                }
                seriesData.Crosses = OOModels.CrossesType.autoZero;
            }
            else if (ChartTypeHelper.Is2DType(this.chart.ChartKind))
            {
                axisIds.Add(new OOModels.IntValue { Count = 0 });
            }
            return axisIds;
        }

        /// <summary>
        /// Creates the bar group, then adds settings that depend on Is2DType. One branch sets the
        /// chart-level GapWidth on a ValueAxisElement. The other sets the chart group's Overlap and
        /// series lines on a PlotAreaElement.
        /// </summary>
        private OOModels.ChartAreaElement BuildBarGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            if (ChartTypeHelper.Is2DType(chartType))
            {
                OOModels.ValueAxisElement valueElement = CreateBarGroup(chartType, axisGroup, context, reuseModel) as OOModels.ValueAxisElement;
                if (valueElement != null)
                {
                    // This uses the chart's GapWidth, not the chart group's; CreateBarGroup
                    // separately writes the group's gap width into Caption.
                    valueElement.Items = (OOModels.ShadowBlurValue)this.chart.GapWidth;
                }
                return valueElement;
            }
            else
            {
                OOModels.PlotAreaElement plotElement = CreateBarGroup(chartType, axisGroup, context, reuseModel) as OOModels.PlotAreaElement;
                if (plotElement != null)
                {
                    ChartGroup group = chart.GetChartGroup(chartType, axisGroup);
                    if (group != null)
                    {
                        plotElement.Items = (OOModels.SByteZeroValue)group.Overlap;
                        // Series lines are written only when the group has them. Otherwise Insets
                        // stays as created.
                        if (group.HasSeriesLines)
                        {
                            plotElement.Insets = new List<OOModels.EntryList>();
                            plotElement.Insets.Add(group.SeriesLines.Create(context, reuseModel));
                        }
                    }
                }
                return plotElement;
            }
        }

        /// <summary>
        /// Shared body of every bar and column group. Sizing is 0 for bar types and 1 for column
        /// types. Only visible series on this axis group whose ChartType matches exactly are
        /// included, and they are sorted by SecondaryAxis.Index.
        /// </summary>
        private OOModels.ChartAreaElement CreateBarGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            OOModels.ChartAreaElement element = null;
            bool isBar = ChartTypeHelper.IsBarType(chartType);
            if (ChartTypeHelper.Is2DType(chartType))
            {
                element = new OOModels.ValueAxisElement();
            }
            else
            {
                element = new OOModels.PlotAreaElement();
            }
            element.Sizing = new OOModels.SizingValue
            {
                Sizing = (OOModels.BarDirection)(isBar ? 0 : 1)
            };
            foreach (var series in this.SeriesCollection.GetVisibleSeries(false, axisGroup))
            {
                if (series.ChartType == chartType)
                {
                    OOModels.ShapeBody seriesModel = series.Create(context, reuseModel) as OOModels.ShapeBody;
                    if (seriesModel != null)
                    {
                        element.Items5.Add(seriesModel);
                    }
                }
            }
            element.Items5.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
            // Stacked and percent-stacked types map to their grouping and Column3D maps to
            // standard. All clustered types, and any type not listed, map to clustered.
            switch (chartType)
            {
                case ChartType.ColumnStacked: 
                case ChartType.ColumnStacked3D: 
                case ChartType.BarStacked: 
                case ChartType.BarStacked3D: 
                    element.Direction = OOModels.BarGrouping.stacked;
                    break;
                case ChartType.ColumnStacked100: 
                case ChartType.ColumnStacked1003D: 
                case ChartType.BarStacked100: 
                case ChartType.BarStacked1003D: 
                    element.Direction = OOModels.BarGrouping.percentStacked;
                    break;
                case ChartType.Column3D: 
                    element.Direction = OOModels.BarGrouping.standard;
                    break;
                case ChartType.ColumnClustered: 
                case ChartType.ColumnClustered3D: 
                case ChartType.BarClustered: 
                case ChartType.BarClustered3D: 
                    element.Direction = OOModels.BarGrouping.clustered;
                    break;
                default: 
                    element.Direction = OOModels.BarGrouping.clustered;
                    break;
            }
            // Without a chart group for this type and axis, Caption and Text keep their defaults.
            var group = this.chart.GetChartGroup(chartType, axisGroup);
            if (group != null)
            {
                element.Caption = (OOModels.ShadowBlurValue)group.GapWidth;
                element.Text = (OOModels.BoolFlag)group.UseAutomaticFill;
            }
            return element;
        }

        /// <summary>
        /// Creates the line group, then adds settings that depend on Is2DType. One branch sets the
        /// chart-level GapWidth. The other sets the smooth flag, hi-lo lines, up/down bars and the
        /// marker flag from the chart group.
        /// </summary>
        private OOModels.ChartElement BuildLineGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            if (ChartTypeHelper.Is2DType(chartType))
            {
                OOModels.ChartTitleElement titleElement = CreateLineGroup(chartType, axisGroup, context, reuseModel) as OOModels.ChartTitleElement;
                if (titleElement != null)
                {
                    titleElement.Items = (OOModels.ShadowBlurValue)this.chart.GapWidth;
                }
                return titleElement;
            }
            OOModels.ChartAxisElement lineElement = CreateLineGroup(chartType, axisGroup, context, reuseModel) as OOModels.ChartAxisElement;
            if (lineElement != null)
            {
                // Labels is true only when IsSmoothType returns true for the group's chart type,
                // whatever the individual series say.
                lineElement.Labels = (OOModels.BoolFlag)ChartTypeHelper.IsSmoothType(chartType);
                ChartGroup group = chart.GetChartGroup(chartType, axisGroup);
                if (group != null)
                {
                    if (group.HasHiLoLines)
                    {
                        lineElement.Items = group.HiLoLines.Create(context, reuseModel);
                    }
                    if (group.HasUpDownBars)
                    {
                        lineElement.Insets = this.BuildUpDownBars(group, context);
                    }
                    lineElement.Title = (OOModels.BoolFlag)group.HasMarkers;
                }
            }
            return lineElement;
        }

        /// <summary>
        /// Shared body of line groups. The element class is chosen by Is2DType. Mode and drop lines
        /// are set from the chart type and chart group.
        /// </summary>
        private OOModels.ChartElement CreateLineGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            OOModels.ChartElement element = null;
            if (ChartTypeHelper.Is2DType(chartType))
            {
                element = new OOModels.ChartTitleElement();
            }
            else
            {
                element = new OOModels.ChartAxisElement();
            }
            foreach (var series in this.SeriesCollection.GetVisibleSeries(false, axisGroup))
            {
                // A series joins when its type matches exactly or when both types are line-like.
                // Example: a Line group also collects LineMarkers and LineStacked series, which
                // lets BuildComboModelForAxis keep a single line-like type.
                if (series.ChartType == chartType || ChartTypeHelper.IsLineLikeType(series.ChartType) && ChartTypeHelper.IsLineLikeType(chartType))
                {
                    OOModels.ShapeText seriesModel = series.Create(context, reuseModel) as OOModels.ShapeText;
                    if (seriesModel != null)
                    {
                        element.Items2.Add(seriesModel);
                    }
                }
            }
            // Stacked and percent-stacked line types set Mode accordingly; every other line type,
            // including Line3D, uses standard.
            switch (chartType)
            {
                case ChartType.LineStacked: 
                case ChartType.LineMarkersStacked: 
                    element.Mode = OOModels.GroupingType.stacked;
                    break;
                case ChartType.LineStacked100: 
                case ChartType.LineMarkersStacked100: 
                    element.Mode = OOModels.GroupingType.percentStacked;
                    break;
                default: 
                    element.Mode = OOModels.GroupingType.standard;
                    break;
            }
            var group = this.chart.GetChartGroup(chartType, axisGroup);
            if (group != null)
            {
                element.Offset = (OOModels.BoolFlag)group.UseAutomaticFill;
                if (group.HasDropLines)
                {
                    element.Options = group.DropLines.Create(context, reuseModel);
                }
            }
            return element;
        }

        /// <summary>
        /// Chooses among four pie group shapes in order: 2D pie, of-pie, doughnut, then the
        /// remaining kinds. Each shape receives its own extra settings. Only the of-pie and
        /// doughnut branches need the chart group looked up at the top.
        /// </summary>
        private OOModels.ChartSeriesElement BuildPieGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            var group = this.chart.GetChartGroup(chartType, axisGroup);
            if (ChartTypeHelper.Is2DType(chartType))
            {
                return this.CreatePieGroup(chartType, axisGroup, context, reuseModel) as OOModels.SeriesBarElement;
            }
            else if (ChartTypeHelper.IsOfPieType(chartType))
            {
                OOModels.SeriesDetailElement ofPieElement = this.CreatePieGroup(chartType, axisGroup, context, reuseModel) as OOModels.SeriesDetailElement;
                if (ofPieElement != null)
                {
                    // Items records the of-pie kind: 1 for BarOfPie and 0 for PieOfPie.
                    ofPieElement.Items = (OOModels.TintValue)(OOModels.OfPieChartType)(chartType == ChartType.BarOfPie ? 1 : 0);
                    if (group != null)
                    {
                        if (group.HasSeriesLines)
                        {
                            ofPieElement.Legend.Add(group.SeriesLines.Create(context, reuseModel));
                        }
                        ofPieElement.Insets7 = (OOModels.UShortSeventyFiveValue)group.GapDepth;
                        ofPieElement.Insets = (OOModels.ShadowBlurValue)group.GapWidth;
                        ofPieElement.Scale = (OOModels.AutoModeOption)ChartTypeHelper.ToModelSplitType(group.SplitType);
                        // A custom split lists the indices of the first series' points marked
                        // SecondaryPlot. Example: five points with points 3 and 4 marked give
                        // Items7 = [3, 4]. Any other split type stores SplitValue as a double in
                        // Alignment instead.
                        if (group.SplitType == ChartSplitType.SplitByCustomSplit)
                        {
                            ofPieElement.Items7 = new OOModels.ItemList();
                            // A chart group with no series leaves the custom split list empty.
                            ChartSeries firstSeries = group.Series.FirstOrDefault();
                            if (firstSeries != null)
                            {
                                foreach (var point in firstSeries.DataPoints)
                                {
                                    if (point.SecondaryPlot)
                                    {
                                        ofPieElement.Items7.Items.Add((OOModels.UIntValue)point.Index);
                                    }
                                }
                            }
                        }
                        else
                        {
                            ofPieElement.Alignment = (OOModels.DoubleValue)(double)group.SplitValue;
                        }
                    }
                }
                return ofPieElement;
            }
            else if (ChartTypeHelper.IsDoughnutType(chartType))
            {
                OOModels.SeriesNoteElement doughnutElement = this.CreatePieGroup(chartType, axisGroup, context, reuseModel) as OOModels.SeriesNoteElement;
                if (doughnutElement != null && group != null)
                {
                    // Doughnut hole size is set only when the chart group exists; otherwise Items
                    // keeps the value from CreatePieGroup.
                    doughnutElement.Items = (OOModels.ByteTenValue)group.DoughnutHoleSize;
                }
                return doughnutElement;
            }
            else
            {
                return this.CreatePieGroup(chartType, axisGroup, context, reuseModel) as OOModels.SeriesLineElement;
            }
        }

        /// <summary>
        /// Shared body of pie-family groups. The element class is chosen in the same order as
        /// BuildPieGroup. Only visible series of exactly this type are collected, and they are
        /// sorted by SecondaryAxis.Index.
        /// </summary>
        private OOModels.ChartSeriesElement CreatePieGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            OOModels.ChartSeriesElement element = null;
            if (ChartTypeHelper.Is2DType(chartType))
            {
                element = new OOModels.SeriesBarElement();
            }
            else if (ChartTypeHelper.IsOfPieType(chartType))
            {
                element = new OOModels.SeriesDetailElement();
            }
            else if (ChartTypeHelper.IsDoughnutType(chartType))
            {
                element = new OOModels.SeriesNoteElement();
            }
            else
            {
                element = new OOModels.SeriesLineElement();
            }
            // Items starts true and is replaced by the chart group's UseAutomaticFill when a group
            // exists.
            element.Items = (OOModels.BoolFlag)true;
            foreach (var series in this.SeriesCollection.GetVisibleSeries(false, axisGroup))
            {
                if (series.ChartType == chartType)
                {
                    OOModels.EffectNode seriesModel = series.Create(context, reuseModel) as OOModels.EffectNode;
                    if (seriesModel != null)
                    {
                        element.Items7.Add(seriesModel);
                    }
                }
            }
            element.Items7.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
            var group = this.chart.GetChartGroup(chartType, axisGroup);
            if (group != null)
            {
                element.Items = (OOModels.BoolFlag)group.UseAutomaticFill;
                // The first slice angle is stored in Legend.
                element.Legend = (OOModels.UShortNoneValue)group.FirstSliceAngle;
            }
            return element;
        }

        /// <summary>
        /// The 2D area group also receives the chart-level GapWidth in Items. The other area group
        /// is returned as CreateAreaGroup built it.
        /// </summary>
        private OOModels.ShapeGroupElement BuildAreaGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            if (ChartTypeHelper.Is2DType(chartType))
            {
                OOModels.ShapeGroupCaption captionElement = CreateAreaGroup(chartType, axisGroup, context, reuseModel) as OOModels.ShapeGroupCaption;
                if (captionElement != null)
                {
                    captionElement.Items = (OOModels.ShadowBlurValue)this.chart.GapWidth;
                }
                return captionElement;
            }
            else
            {
                return CreateAreaGroup(chartType, axisGroup, context, reuseModel) as OOModels.ShapeGroupWide;
            }
        }

        /// <summary>
        /// Shared body of area groups. Text starts false and becomes UseAutomaticFill when a chart
        /// group exists. Only visible series of exactly this type are collected and sorted. Mode
        /// follows the stacked or percent-stacked variant.
        /// </summary>
        private OOModels.ShapeGroupElement CreateAreaGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            OOModels.ShapeGroupElement element = null;
            if (ChartTypeHelper.Is2DType(chartType))
            {
                element = new OOModels.ShapeGroupCaption();
            }
            else
            {
                element = new OOModels.ShapeGroupWide();
            }
            element.Text = (OOModels.BoolFlag)false;
            foreach (var series in this.SeriesCollection.GetVisibleSeries(false, axisGroup))
            {
                if (series.ChartType == chartType)
                {
                    OOModels.LineNode seriesModel = series.Create(context, reuseModel) as OOModels.LineNode;
                    if (seriesModel != null)
                    {
                        element.Items6.Add(seriesModel);
                    }
                }
            }
            element.Items6.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
            switch (chartType)
            {
                case ChartType.AreaStacked: 
                case ChartType.AreaStacked3D: 
                    element.Mode = OOModels.GroupingType.stacked;
                    break;
                case ChartType.AreaStacked100: 
                case ChartType.AreaStacked1003D: 
                    element.Mode = OOModels.GroupingType.percentStacked;
                    break;
                default: 
                    element.Mode = OOModels.GroupingType.standard;
                    break;
            }
            var group = this.chart.GetChartGroup(chartType, axisGroup);
            if (group != null)
            {
                element.Text = (OOModels.BoolFlag)group.UseAutomaticFill;
                if (group.HasDropLines)
                {
                    element.Options = group.DropLines.Create(context, reuseModel);
                }
            }
            return element;
        }

        /// <summary>
        /// Builds a radar group. RadarMarkers groups also collect plain Radar series, so both types
        /// end up in one group.
        /// </summary>
        private OOModels.LineSeriesElement BuildRadarGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            OOModels.LineSeriesElement element = new OOModels.LineSeriesElement();
            foreach (var series in this.SeriesCollection.GetVisibleSeries(false, axisGroup))
            {
                if (series.ChartType == chartType || series.ChartType == ChartType.Radar && chartType == ChartType.RadarMarkers)
                {
                    OOModels.PlaceholderNode seriesModel = series.Create(context, reuseModel) as OOModels.PlaceholderNode;
                    if (seriesModel != null)
                    {
                        element.Items4.Add(seriesModel);
                    }
                }
            }
            element.Items4.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
            // Radar and RadarMarkers both map to the marker style, and RadarFilled maps to filled.
            if (chartType == ChartType.Radar)
            {
                element.Items = OOModels.RadarStyle.marker;
            }
            else if (chartType == ChartType.RadarFilled)
            {
                element.Items = OOModels.RadarStyle.filled;
            }
            else if (chartType == ChartType.RadarMarkers)
            {
                element.Items = OOModels.RadarStyle.marker;
            }
            var group = this.chart.GetChartGroup(chartType, axisGroup);
            if (group != null)
            {
                element.Text = (OOModels.BoolFlag)group.UseAutomaticFill;
            }
            return element;
        }

        /// <summary>
        /// Builds a scatter group. Its style is chosen from the chart type, and XYScatter,
        /// XYScatterLines and any unlisted type share lineMarker. Series are matched on
        /// DisplayChartType rather than ChartType.
        /// </summary>
        private OOModels.DataPointElement BuildScatterGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true, int plotOrder = -1)
        {
            OOModels.DataPointElement element = new OOModels.DataPointElement();
            switch (chartType)
            {
                case ChartType.XYScatter: 
                    element.Items = OOModels.SeriesChartStyle.lineMarker;
                    break;
                case ChartType.XYScatterLines: 
                    element.Items = OOModels.SeriesChartStyle.lineMarker;
                    break;
                case ChartType.XYScatterLinesNoMarkers: 
                    element.Items = OOModels.SeriesChartStyle.line;
                    break;
                case ChartType.XYScatterSmooth: 
                    element.Items = OOModels.SeriesChartStyle.smoothMarker;
                    break;
                case ChartType.XYScatterSmoothNoMarkers: 
                    element.Items = OOModels.SeriesChartStyle.smooth;
                    break;
                default: 
                    element.Items = OOModels.SeriesChartStyle.lineMarker;
                    break;
            }
            var visibleSeries = this.SeriesCollection.GetVisibleSeries(false, axisGroup);
            foreach (var series in visibleSeries)
            {
                if (this.AreBothScatter(series.DisplayChartType, chartType))
                {
                    // plotOrder -1 includes every scatter series. Otherwise a series is included
                    // when its InitialIndex is -1 or lower, or equals plotOrder. Example:
                    // plotOrder 2 takes the series at index 2 plus those with no index.
                    if (plotOrder == -1 || series.InitialIndex <= -1 || series.InitialIndex == plotOrder)
                    {
                        OOModels.SeriesText seriesModel = series.Create(context, reuseModel) as OOModels.SeriesText;
                        if (seriesModel != null)
                        {
                            element.Items3.Add(seriesModel);
                        }
                    }
                }
            }
            element.Items3.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
            var group = this.chart.GetChartGroup(chartType, axisGroup);
            if (group != null)
            {
                element.Text = (OOModels.BoolFlag)group.UseAutomaticFill;
            }
            return element;
        }

        /// <summary>
        /// True only when IsScatterType returns true for both types, so any two scatter variants
        /// match each other.
        /// </summary>
        private bool AreBothScatter(ChartType first, ChartType second)
        {
            if (ChartTypeHelper.IsScatterType(first) && ChartTypeHelper.IsScatterType(second))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a bubble group from visible series of exactly this type. The chart group supplies
        /// auto fill, BubbleScale, the 3D flag and the size-represents setting, which is mapped
        /// through ToModelSizeRepresents.
        /// </summary>
        private OOModels.AxisElement BuildBubbleGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            OOModels.AxisElement element = new OOModels.AxisElement();
            foreach (var series in this.SeriesCollection.GetVisibleSeries(false, axisGroup))
            {
                if (series.ChartType == chartType)
                {
                    OOModels.GroupNode seriesModel = series.Create(context, reuseModel) as OOModels.GroupNode;
                    if (seriesModel != null)
                    {
                        element.Items8.Add(seriesModel);
                    }
                }
            }
            element.Items8.Sort((x, y) => { return (int)(((OOModels.PlotAreaModel)x).SecondaryAxis.Index - ((OOModels.PlotAreaModel)y).SecondaryAxis.Index); });
            var group = this.chart.GetChartGroup(chartType, axisGroup);
            if (group != null)
            {
                element.Items = (OOModels.BoolFlag)group.UseAutomaticFill;
                element.Gradient = (OOModels.UIntHundredValue)group.BubbleScale;
                element.Offset = (OOModels.BoolFlag)group.IsBubble3D;
                element.Bounds = (OOModels.FillAreaOption)ChartTypeHelper.ToModelSizeRepresents(group.BubbleSizeRepresents);
            }
            return element;
        }

        /// <summary>
        /// Builds a stock group. Whatever the stock type, only visible series whose ChartType is
        /// Line are collected, and they are not re-sorted. Hi-lo lines, drop lines and up/down bars
        /// come from the chart group.
        /// </summary>
        private OOModels.LegendElement BuildStockGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            OOModels.LegendElement element = new OOModels.LegendElement();
            foreach (var series in this.SeriesCollection.GetVisibleSeries(false, axisGroup))
            {
                if (series.ChartType == ChartType.Line)
                {
                    OOModels.ShapeText seriesModel = series.Create(context, reuseModel) as OOModels.ShapeText;
                    if (seriesModel != null)
                    {
                        element.Items.Add(seriesModel);
                    }
                }
            }
            var group = this.chart.GetChartGroup(chartType, axisGroup);
            if (group != null)
            {
                if (group.HasHiLoLines)
                {
                    element.Layout = group.HiLoLines.Create(context, reuseModel);
                }
                if (group.HasDropLines)
                {
                    // The drop-lines format is cast to ChartLines to build its model, so that
                    // format must be a ChartLines instance.
                    element.Options = ((ChartLines)group.DropLines.Format).Create(context, reuseModel);
                }
                if (group.HasUpDownBars)
                {
                    element.Frame = this.BuildUpDownBars(group, context, reuseModel);
                }
            }
            return element;
        }

        /// <summary>
        /// Combines the up-bar and down-bar models with the group's gap width into one
        /// SeriesFormat; both bar objects must be present on the group.
        /// </summary>
        private OOModels.SeriesFormat BuildUpDownBars(ChartGroup group, WorkbookContext3 context, bool reuseModel = true)
        {
            return new OOModels.SeriesFormat
            {
                Border = group.UpBars.Create(context, reuseModel),
                Shadow = group.DownBars.Create(context, reuseModel),
                Fill = (OOModels.ShadowBlurValue)group.GapWidth
            };
        }

        /// <summary>
        /// Builds a surface group. The element class depends on IsSurfaceOrWireframe, and only
        /// visible series of exactly this type are collected. Both wireframe variants set the
        /// wireframe flag. Layout always receives the same fixed set of band formats.
        /// </summary>
        private OOModels.TickLabelElement BuildSurfaceGroup(ChartType chartType, AxisGroup axisGroup, WorkbookContext3 context, bool reuseModel = true)
        {
            OOModels.TickLabelElement element = null;
            if (ChartTypeHelper.IsSurfaceOrWireframe(chartType))
            {
                element = new OOModels.TickLabelFooter();
            }
            else
            {
                element = new OOModels.TickLabelHeader();
            }
            foreach (var series in this.SeriesCollection.GetVisibleSeries(false, axisGroup))
            {
                if (series.ChartType == chartType)
                {
                    OOModels.MarkerNode seriesModel = series.Create(context, reuseModel) as OOModels.MarkerNode;
                    if (seriesModel != null)
                    {
                        element.Insets.Add(seriesModel);
                    }
                }
            }
            bool isWireframe = false;
            if (chartType == ChartType.SurfaceTopViewWireframe || chartType == ChartType.SurfaceWireframe)
            {
                isWireframe = true;
            }
            element.Items = (OOModels.BoolFlag)isWireframe;
            element.Layout = new OOModels.LinkStyleList();
            element.Layout.Items.AddRange(this.BuildSurfaceBandFormats(isWireframe));
            return element;
        }

        /// <summary>
        /// Returns 15 band formats with indices 0 to 14. Each band's theme colour cycles through
        /// the names accent1 to accent6 by index modulo 6. Example: index 8 gives 8 % 6 + 1 = 3, so
        /// accent3, and index 13 gives accent2.
        /// </summary>
        private List<OOModels.LinkStyleItem> BuildSurfaceBandFormats(bool isWireframe)
        {
            List<OOModels.LinkStyleItem> bands = new List<OOModels.LinkStyleItem>();
            for (int index = 0; index < 6; index++)
            {
                OOModels.LinkStyleItem band = new OOModels.LinkStyleItem();
                band.Hyperlink = (OOModels.UIntValue)index;
                band.Style = new OOModels.ChartOptions3();
                OOModels.ChartFloor line = new OOModels.ChartFloor();
                line.SoftEdge = new OOModels.DrawingContainerLite();
                line.SoftEdge.Theme = (OOModels.ColorSchemeKind)Enum.Parse(typeof(OOModels.ColorSchemeKind), "accent" + ((index % 6) + 1));
                // For wireframe surfaces the first six bands carry the colour in SoftEdgeFormat
                // with a round cap and a fixed SeriesIndex. Otherwise the colour goes directly
                // into LineFormat.
                if (isWireframe)
                {
                    band.Style.SoftEdgeFormat = new OOModels.ChartSeriesOptions3();
                    band.Style.SoftEdgeFormat.PlotArea = line;
                    band.Style.SoftEdgeFormat.Kind = OOModels.LineCapStyle2.rnd;
                    band.Style.SoftEdgeFormat.SeriesIndex = 9525;
                }
                else
                {
                    band.Style.LineFormat = line;
                }
                bands.Add(band);
            }
            // Bands 6 to 11 reuse accents 1 to 6, each with a single FrontShapes setting of 60000,
            // in both wireframe and solid modes.
            for (int index = 6; index < 12; index++)
            {
                OOModels.LinkStyleItem band = new OOModels.LinkStyleItem();
                band.Hyperlink = (OOModels.UIntValue)index;
                band.Style = new OOModels.ChartOptions3();
                band.Style.LineFormat = new OOModels.ChartFloor();
                band.Style.LineFormat.SoftEdge = new OOModels.DrawingContainerLite();
                band.Style.LineFormat.SoftEdge.Theme = (OOModels.ColorSchemeKind)Enum.Parse(typeof(OOModels.ColorSchemeKind), "accent" + ((index % 6) + 1));
                band.Style.LineFormat.SoftEdge.FrontShapes.Add(new OOModels.OoIntSettingC { Value = 60000 });
                bands.Add(band);
            }
            // Bands 12 to 14 reuse accents 1 to 3, each with FrontShapes 80000 and BackShapes
            // 20000.
            for (int index = 12; index < 15; index++)
            {
                OOModels.LinkStyleItem band = new OOModels.LinkStyleItem();
                band.Hyperlink = (OOModels.UIntValue)index;
                band.Style = new OOModels.ChartOptions3();
                band.Style.LineFormat = new OOModels.ChartFloor();
                band.Style.LineFormat.SoftEdge = new OOModels.DrawingContainerLite();
                band.Style.LineFormat.SoftEdge.Theme = (OOModels.ColorSchemeKind)Enum.Parse(typeof(OOModels.ColorSchemeKind), "accent" + ((index % 6) + 1));
                band.Style.LineFormat.SoftEdge.FrontShapes.Add(new OOModels.OoIntSettingC { Value = 80000 });
                band.Style.LineFormat.SoftEdge.BackShapes.Add(new OOModels.OoIntSettingC { Value = 20000 });
                bands.Add(band);
            }
            return bands;
        }

        /// <summary>
        /// Checks every series in the collection, visible or not, for one on the secondary axis
        /// group whose ChartType equals the given type exactly.
        /// </summary>
        private bool HasSecondarySeriesOfType(ChartType chartType)
        {
            return this.chart.SeriesCollection.SeriesItems.Any(series => { return series.AxisGroup == AxisGroup.Secondary && series.ChartType == chartType; });
        }
    }
}
