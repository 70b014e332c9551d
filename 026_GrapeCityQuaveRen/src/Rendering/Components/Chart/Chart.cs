using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    /// <summary>
    /// Provides a logical representation of chart item in the rendering object model
    /// </summary>
    internal sealed class Chart : DataRegionItemBase, IChart
    {
        #region Member variables

        // cache used to lazily instantiate sub-properties
        IPalette _palette;
        ITitle _title;
        ILegend _legend;
        IPlotArea _plotArea;
        IAxis _categoryAxis;
        IThreeDProperties _threeDProperties;
        IReferenceLine _referenceLine;

        ChartDataPointCollection _dataPointCollection;

        bool? _noRows;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Chart"/> class
        /// </summary>
        /// <param name="program">The chart item program</param>
        /// <param name="data">The data scope for this instance</param>
        public Chart(IReportItemProgram<GrapeCity.QuaveRen.PageReportModel.ReportItem> program, TablixDataScope data)
            : base(program, data)
        {
            Init(data);
        }

        #endregion

        #region Public interface

        /// <summary>Gets the action associated with the chart</summary>
        public override IAction Action
        {
            get
            {
                // Without a defined action the chart returns a shared no-action instance instead
                // of null. Otherwise a new action is created on every access.
                return Program.Action == null ? NoAction.Instance : Program.Action.Create(DataScope, null);
            }
        }

        /// <summary> Gets the collection of chart value axes defined for this chart. </summary>
        /// <value>An array of <see cref="IAxis"/> objects.</value>
        public IAxis[] ChartValueAxes
        {
            get
            {
                // Built once and cached. Several value axes take precedence over the single value
                // axis; with neither, an empty array is returned rather than null.
                if (_chartValueAxes == null)
                {
                    if (Definition.ChartValueAxes != null && Definition.ChartValueAxes.Count > 0)
                    {
                        _chartValueAxes = Definition.ChartValueAxes.Select(x => new AxisImpl(x.Axis, ExpressionEvaluator, RenderingContext)).ToArray();
                    }
                    else if (Definition.ValueAxis?.Axis != null)
                    {
                        _chartValueAxes = new IAxis[] { new AxisImpl(Definition.ValueAxis.Axis, ExpressionEvaluator, RenderingContext) };
                    }
                    else
                    {
                        _chartValueAxes = new IAxis[0];
                    }
                }
                return _chartValueAxes;
            }
        }

        /// <summary>Gets a collection of IChartSeries objects which are the <see cref="ChartSeriesAdapter"/> definitions for this chart.</summary>
        /// <value>An array of <see cref="IChartSeries"/> objects.</value>
        public IChartSeries[] ChartSeries
        {
            get
            {
                // Series adapters are built once, one per series in the chart data definition,
                // keeping its order.
                return _chartSeries ?? (_chartSeries = Definition.ChartData.Select<GrapeCity.QuaveRen.PageReportModel.ChartSeries, IChartSeries>(x => new ChartSeriesAdapter(this, x)).ToArray());
            }
        }

        IAxis[] _chartValueAxes;
        IChartSeries[] _chartSeries;

        /// <summary>Returns an object previously registered with <see cref="RenderingContext"/>.</summary>
        /// <param name="serviceType">The System.Type of the object to be retrieved. This value is usually determined at compile time.</param>
        /// <returns>An object of the specified type, or null if the object is not registered.</returns>
        public override object GetService(Type serviceType)
        {
            // Requests for the report model chart type return the chart definition directly; every
            // other type is left to the base class.
            if (serviceType == typeof(GrapeCity.QuaveRen.PageReportModel.Chart))
                return Definition;

            return base.GetService(serviceType);
        }

#pragma warning disable 1591
        /// <summary>
        /// Null when the report item definition is not a chart.
        /// </summary>
        public new GrapeCity.QuaveRen.PageReportModel.Chart Definition => ReportItemDefinition as GrapeCity.QuaveRen.PageReportModel.Chart;
        #endregion

        internal TablixDataScope Data => (TablixDataScope)DataScope;

        #region Internal implementation

        /// <summary>Gets a boolean indicating whether the item has no rows</summary>
        /// <value>A boolean indicating whether the item has no rows</value>
        public override bool NoRows
        {
            get
            {
                // With no data at all the chart always reports no rows, and that result is not
                // cached.
                if (Data?.Data == null)
                    return true;
                // The answer is cached after the first check; the chart has rows only if some body
                // row has at least one cell.
                return _noRows ??
                       (_noRows =
                           (!Data.Data.Body.Any(r => r.Cells.Length != 0))).Value;
            }
        }

        #region Dynamic properties - Cache the resulting objects until next data is fetched

        /// <summary>Gets the ChartType property</summary>
        /// <value>A Rendering.Components.Chart.ChartType indicating the type of chart</value>
        public ChartType Type => (ChartType)Definition.Type;

        /// <summary>Gets the ChartSubType property</summary>
        /// <value>A Rendering.Components.Chart.ChartSubtype indicating the subtype of chart</value>
        public ChartSubtype Subtype => (ChartSubtype)Definition.Subtype;

        /// <summary>Gets the Palette for the chart</summary>
        /// <value> A Rendering.Components.Chart.Palette object describing the palette object</value>
        IPalette IChart.Palette
        {
            get
            {
                return _palette ?? (_palette =
                    new Palette(RenderingContext.CreateColorPalette(Definition.ChartPalette, Definition.ChartCustomPaletteColors, ExpressionEvaluator)));
            }
        }

        /// <summary>Gets the title of the chart</summary>
        ITitle IChart.Title
        {
            get
            {
                return _title ?? (_title = new TitleImpl(this, Definition.Title, ExpressionEvaluator, RenderingContext));
            }
        }

        /// <summary>Gets the plot area of the chart</summary>
        IPlotArea IChart.PlotArea
        {
            get
            {
                return _plotArea ?? (_plotArea = new PlotAreaImpl(Definition.PlotArea, ExpressionEvaluator, RenderingContext));
            }
        }

        /// <summary>Gets the legend for the chart</summary>
        /// <value> A Rendering.Components.Chart.Legend object describing the chart legend</value>
        ILegend IChart.Legend
        {
            get
            {
                // A missing legend in the definition gives null, and the check runs on every
                // access, before the cached object is consulted.
                if (Definition.Legend == null)
                    return null;
                return _legend ?? (_legend = new LegendImpl(Definition.Legend, ExpressionEvaluator, RenderingContext));
            }
        }

        /// <summary>Gets the category axis for the chart</summary>
        /// <value> An Axis object describing the category axis</value>
        IAxis IChart.CategoryAxis
        {
            get
            {
                // Null is returned when either the category axis or its inner axis is missing.
                if (Definition.CategoryAxis == null || Definition.CategoryAxis.Axis == null)
                    return null;
                return _categoryAxis ?? (_categoryAxis = new AxisImpl(Definition.CategoryAxis.Axis, ExpressionEvaluator, RenderingContext));
            }
        }

        /// <summary>Gets the value axis for the chart</summary>
        /// <value> An Axis object describing the value axis</value>
        IAxis IChart.ValueAxis
        {
            get
            {
                // Only the first of several value axes is exposed here; the rest are reachable
                // through ChartValueAxes.
                return ChartValueAxes.Length > 0 ? ChartValueAxes[0] : null;
            }
        }

        /// <summary>Gets the reference lines for the chart</summary>
        /// <value> A Rendering.Components.Chart.ReferenceLine object describing the chart reference lines</value>
        IReferenceLine IChart.ReferenceLine
        {
            get
            {
                if (Definition.ReferenceLine == null)
                    return null;
                return _referenceLine ?? (_referenceLine = new ReferenceLineImpl(Definition.ReferenceLine, ExpressionEvaluator, RenderingContext));
            }
        }

        /// <summary>Gets the 3D properties for the chart</summary>
        /// <value>ThreeDProperties object</value>
        IThreeDProperties IChart.ThreeDProperties
        {
            get
            {
                if (Definition.ThreeDProperties == null)
                    return null;
                return _threeDProperties ?? (_threeDProperties = new ThreeDPropertiesImpl(Definition.ThreeDProperties));
            }
        }
        #endregion

        #endregion

        #region Generator use interface

        /// <summary>Gets the fixed bar width for the plot area</summary>
        int? IChart.PointWidth => Definition.PointWidth;

        /// <summary>Gets the size of the Series collection</summary>
        /// <value>An integer indicating the size of the Series collection</value>
        int IChart.DefinitionSeriesCount => Definition.ChartData.Count;

        /// <summary>Gets the size of the Category grouping collection</summary>
        /// <value>An integer indicating the size of the Category collection</value>
        int IChart.CategoryGroupingsCount => Definition.CategoryGroupings.Count;

        /// <summary>Gets the CategoryMember collection</summary>
        /// <value>An array of CategoryMember objects</value>
        public IItemCollection<IChartMember> CategoryMemberCollection { get; private set; }

        /// <summary>Gets the number of leaf nodes in the CategoryMember collection</summary>
        /// <value>An integer indicating the number leaf nodes in the CategoryMember collection</value>
        public int DataPointCategoryCount => PlainCategoryMembers.Length;

        /// <summary>Gets the Data Points collection</summary>
        /// <value>A DataPointCollection object</value>
        IChartDataPointCollection IChart.DataPointCollection => _dataPointCollection;

        /// <summary>Gets the number of leaf nodes in the Data Points collection</summary>
        /// <value>An integer indicating the number leaf nodes in the Data Points collection</value>
        public int DataPointSeriesCount => PlainSeriesMembers.Length;

        /// <summary>Gets the SeriesMember collection</summary>
        public IItemCollection<IChartMember> SeriesMemberCollection { get; private set; }

        /// <summary>Gets the number of leaf nodes in the SeriesMember collection</summary>
        public int SeriesCount => DataPointSeriesCount;

        /// <summary>Gets the number of leaf nodes in the CategoryMember collection</summary>
        public int CategoriesCount => DataPointCategoryCount;

        /// <summary>Gets the flattened list of CategoryMember objects</summary>
        public IChartMember[] PlainCategoryMembers { get; private set; }

        /// <summary>Gets the flattened list of SeriesMember objects</summary>
        public IChartMember[] PlainSeriesMembers { get; private set; }
        #endregion

        #region Interactivity

        /// <summary>Called whenever a click occurs on the report item</summary>
        public override ChangeResult OnClick(
            IReportItem reportItem,
            int xPosition,
            int yPosition,
            string imageMapId,
            MouseButton button)
        {
            // When the program's services report more than one theme, clicks are ignored entirely
            // and no data point action is resolved.
            if ((Program != null) &&
                (Program.Services != null) &&
                (Program.Services.ThemeCount > 1))
                return ChangeResult.None;
            // A null id is rejected only after the theme check, so with several themes a null id
            // returns ChangeResult.None instead of throwing.
            if (imageMapId == null)
                throw new ArgumentNullException(nameof(imageMapId));

            int dataPointId;
            try
            {
                // The image map id is the data point's cached index as an invariant-culture
                // integer; a non-numeric id becomes -1 and falls through to the trace and
                // ChangeResult.None. An id that is numeric but too large for Int32 is not caught
                // here.
                dataPointId = Convert.ToInt32(imageMapId, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                dataPointId = -1;
            }
            // Negative ids, and ids with no cached data point, both end in the trace and
            // ChangeResult.None rather than an error.
            if (dataPointId >= 0)
            {
                // locate the data point
                IChartDataPoint dataPoint = _dataPointCollection.GetCachedDataPoint(dataPointId);
                if (dataPoint != null)
                {
                    // evaluate its action
                    if (dataPoint.Action != null)
                        return new ChangeResult(dataPoint.Action, ChangeType.Action);
                    // A located data point without an action still returns ChangeResult.None, but
                    // skips the trace because the lookup succeeded.
                    return ChangeResult.None;
                }
            }
            Trace.TraceInformation("OnClick handler failed to locate data point, ignoring event");
            return ChangeResult.None;
        }

        #endregion // Interactivity

        #region Private implementation

        /// <summary>
        /// Called from the constructor, so Definition and the data scope must already be set up by
        /// the base class. The member collections and leaf arrays are assigned here once and never
        /// rebuilt.
        /// </summary>
        void Init(TablixDataScope data)
        {
            var chartDef = ChartMemberDefinition.MakeDefinition(Definition);

            var categoryMembersDef = chartDef.CategoryMembers;
            var seriesMembersDef = chartDef.SeriesMembers;

            // Categories come from the column members of the tablix scope and series from the row
            // members; swapping them would transpose the chart.
            var categoryMembers = CreateMembers(categoryMembersDef, data.ColumnMembers);
            CategoryMemberCollection = categoryMembers.ToItemCollection();

            var seriesMembers = CreateMembers(seriesMembersDef, data.RowMembers);
            SeriesMemberCollection = seriesMembers.ToItemCollection();
            // Leaf arrays are built from the collections just assigned, so both collections must
            // exist before this step; their lengths drive DataPointCategoryCount and
            // DataPointSeriesCount.
            PlainCategoryMembers = CollectLeafs(CategoryMemberCollection);
            PlainSeriesMembers = CollectLeafs(SeriesMemberCollection);

            // Created last because the data point collection is given this chart and can read the
            // leaf member arrays set above.
            _dataPointCollection = new ChartDataPointCollection(this);
        }

        /// <summary>
        /// A leaf is a member with no children; the leaves, in traversal order, are the actual
        /// categories or series that data points line up against.
        /// </summary>
        static IChartMember[] CollectLeafs(IEnumerable<IChartMember> members)
        {
            return members.CollectLeafNodes(t => t.Children.Count == 0,
                t => t.Children, false).ToArray();
        }

        /// <summary>
        /// Each member definition is paired with its data scope at the same position, and each pair
        /// can expand into several chart members, which are flattened in order.
        /// </summary>
        IEnumerable<IChartMember> CreateMembers(IEnumerable<ChartMemberDefinition> members, IEnumerable<TablixMemberScope> data, IChartMember parent = null)
        {
            return members.ZipEx(
                data,
                (d, m) => CreateMember(d, m, parent).ToArray())
                .SelectMany(a => a);
        }

        IEnumerable<IChartMember> CreateMember(ChartMemberDefinition def, TablixMemberScope data, IChartMember parent)
        {
            // A collection scope yields one chart member per group instance, all sharing the same
            // definition; for example a category grouping with three group values gives three
            // members.
            if (data.IsCollection)
            {
                return data.Members.Select<TablixMemberScope, IChartMember>(
                    m =>
                        new ChartMemberImpl(this, def, m, parent, member => CreateMembers(def.Children, m.Members, member)));
            }

            return new[] { new ChartMemberImpl(this, def, data, parent, member => CreateMembers(def.Children, data.Members, member)) };
        }
        #endregion Private implementation
#pragma warning restore 1591

    }
}
