/*
 * Lays out and draws a chart from its definition alone, without data rows, using sample values.
 * DesignTimeChartData derives series and category counts from the definition's groupings.
 * DesignTimeCoreChartBuilder uses those counts to create the X-value, series-value, label and
 * point-style providers that the base ChartLayoutBuilder consumes. Data points are read from the
 * definition's ChartData through ChartDataPointCollection and ChartDataPoint, which build style,
 * marker and label wrappers on demand through IStyleEvaluatorFactory and
 * IExpressionEvaluatorService. DesignStyle evaluates each Style property with a fixed fallback.
 * The count members of DesignTimeChartData compute their values once and keep them until ResetData
 * clears the series count.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Collections.ObjectModel;
    using System.IO;
    using GrapeCity.QuaveRen.Core.Rendering.Charts;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.Extensibility.Rendering;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
    using GrapeCity.QuaveRen.Drawing;
    using GrapeCity.QuaveRen.Expressions;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
    using GrapeCity.QuaveRen.Rendering.Tools;
    using GrapeCity.QuaveRen.Rendering.Text;
    using Color = System.Drawing.Color;
    using CoreSeriesPointStyleProvider = GrapeCity.QuaveRen.Core.Rendering.Charts.SeriesPointStyleProvider;
    using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
    using ChartType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType;
    using ChartSubtype = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype;
    using MarkerType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType;
    using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;
    using ExpressionInfoCollection = GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection;
    using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

    /// <summary>
    /// Static class that helps to render different charts.
    /// </summary>
    public static partial class StubChartRenderer
    {
        #region Nested types

        /// <summary>
        /// <see cref="IChartDataPointCollection"/> stub to use from Design Time environment.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed class ChartDataPointCollection : IChartDataPointCollection
        {
            /// <summary>
            /// Chart handed to every ChartDataPoint that the indexer builds.
            /// </summary>
            private readonly IChart _chart;
            /// <summary>
            /// Definition whose ChartData list is indexed first by series and then, through each
            /// entry's DataPoints, by category.
            /// </summary>
            private readonly PageReportModel.Chart _chartDefinition;
            private readonly IExpressionEvaluatorService _expressionEvaluator;
            private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

            /// <summary>
            /// Initializes a new instance of the <see cref="StubChartRenderer.ChartDataPointCollection"/> class.
            /// </summary>
            /// <param name="chart">An instance of <see cref="IChart"/></param>
            /// <param name="chartDefinition">An instance of <see cref="Chart"/></param>
            /// <param name="expressionEvaluator">An instance of <see cref="IExpressionEvaluatorService"/></param>
            /// <param name="styleEvaluatorFactory">An instance of <see cref="IStyleEvaluatorFactory"/></param>
            public ChartDataPointCollection(
                IChart chart, 
                PageReportModel.Chart chartDefinition, 
                IExpressionEvaluatorService expressionEvaluator,
                IStyleEvaluatorFactory styleEvaluatorFactory)
            {
                this._chart = chart;
                this._chartDefinition = chartDefinition;
                this._expressionEvaluator = expressionEvaluator;
                this._styleEvaluatorFactory = styleEvaluatorFactory;
            }

            /// <summary>
            /// Enumeration is not supported by the design time stub.
            /// </summary>
            /// <exception cref="NotSupportedException">Always thrown.</exception>
            public IEnumerator<IChartDataPoint> GetEnumerator()
            {
                // Callers must walk points through the two-index indexer, bounded by SeriesCount
                // and CategoryCount, because enumeration is refused.
                throw new NotSupportedException();
            }

            /// <summary>
            /// Enumeration is not supported by the design time stub.
            /// </summary>
            /// <exception cref="NotSupportedException">Always thrown.</exception>
            IEnumerator IEnumerable.GetEnumerator()
            {
                // Forwards to the generic method, so the non-generic path throws the same
                // NotSupportedException.
                return GetEnumerator();
            }

            /// <summary>
            /// Gets the category count.
            /// </summary>
            /// <value>
            /// The category count.
            /// </value>
            /// <returns>
            /// An collection of categories group members.
            /// </returns>
            public int CategoryCount
            {
                get
                {
                    // The category count is read from the first ChartData entry only, so the point
                    // counts of later series are not consulted. A definition with no series
                    // reports 0.
                    if (this._chartDefinition.ChartData.Count > 0)
                    {
                        return this._chartDefinition.ChartData[0].DataPoints.Count;
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Gets the series count.
            /// </summary>
            /// <value>
            /// The series count.
            /// </value>
            /// <returns>
            /// The number of series members.
            /// </returns>
            public int SeriesCount
            {
                get
                {
                    // One series per ChartData entry of the definition.
                    return this._chartDefinition.ChartData.Count;
                }
            }

            /// <summary>
            /// Gets the count.
            /// </summary>
            /// <value>
            /// The count.
            /// </value>
            /// <returns>
            /// The number of data points.
            /// </returns>
            public int Count
            {
                get
                {
                    // Product of the two counts; for example, 2 series whose first entry holds 5
                    // points give 10, and no series gives 0.
                    return this.SeriesCount * this.CategoryCount;
                }
            }

            /// <summary>
            /// Gets the <see cref="IChartDataPoint"/> at the specified series index.
            /// </summary>
            /// <param name="series">The series index.</param>
            /// <param name="category">The category index.</param>
            /// <returns>An instance of <see cref="IChartDataPoint"/></returns>
            public IChartDataPoint this[int series, int category]
            {
                get
                {
                    // A new ChartDataPoint is built on every read. Its lazily created style,
                    // marker and label objects are therefore not shared between two reads of the
                    // same cell. The indices are passed straight to the definition's lists without
                    // a range check here.
                    return new ChartDataPoint(this._chart, this._chartDefinition, this._expressionEvaluator, this._styleEvaluatorFactory, this._chartDefinition.ChartData[series].DataPoints[category]);
                }
            }
        };

        /// <summary>
        /// Custom <see cref="ChartLayoutBuilder"/> for Design Time environment.
        /// </summary>
        private sealed class DesignTimeCoreChartBuilder : ChartLayoutBuilder
        {
            /// <summary>
            /// Chart definition whose groupings the label and legend providers read through
            /// ChartDefinition.
            /// </summary>
            private readonly PageReportModel.Chart _chartDefinition;
            private readonly IExpressionEvaluatorService _expressionEvaluator;
            private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
            /// <summary>
            /// Formatting service for data label values; DataPointLabelProvider copes with it being
            /// null.
            /// </summary>
            private readonly ITextLayoutService _textLayoutService;

            /// <summary>
            /// Initializes a new instance of the <see cref="StubChartRenderer.DesignTimeCoreChartBuilder"/> class.
            /// </summary>
            /// <param name="chart">The chart.</param>
            /// <param name="chartDefinition">The chart definition.</param>
            /// <param name="services">The services.</param>
            /// <param name="chartData">The chart data.</param>
            /// <param name="evaluatorService">The evaluator service.</param>
            /// <param name="styleEvaluatorFactory">The style evaluator factory.</param>
            /// <param name="canvas">The canvas.</param>
            /// <param name="textLayoutService">The textLayoutService.</param>
            public DesignTimeCoreChartBuilder(
                IChart chart,
                PageReportModel.Chart chartDefinition,
                IServiceProvider services,
                DesignTimeChartData chartData,
                IExpressionEvaluatorService evaluatorService,
                IStyleEvaluatorFactory styleEvaluatorFactory,
                IDrawingCanvas canvas,
                ITextLayoutService textLayoutService)
                : base(chart, services, chartData, canvas)
            {
                this._chartDefinition = chartDefinition;
                this._expressionEvaluator = evaluatorService;
                this._styleEvaluatorFactory = styleEvaluatorFactory;
                this._textLayoutService = textLayoutService;
            }

            /// <summary>
            /// Read by DataPointLabelProvider.FormatValue. When it is null, values are shown with
            /// ToString instead.
            /// </summary>
            public ITextLayoutService TextLayoutService
            {
                get
                {
                    return this._textLayoutService;
                }
            }

            /// <summary>
            /// Gives CategoryLabelProvider and SeriesPointStyleProvider access to the category and
            /// series groupings and their static member labels.
            /// </summary>
            public PageReportModel.Chart ChartDefinition
            {
                get
                {
                    return this._chartDefinition;
                }
            }

            public DesignTimeChartData ChartData
            {
                get
                {
                    // The cast relies on ChartDataSource being the DesignTimeChartData given to
                    // the constructor and passed on to the base.
                    return (DesignTimeChartData)this.ChartDataSource;
                }
            }

            /// <summary>
            /// Evaluates constant static member labels for category axis text and legend text.
            /// </summary>
            public IExpressionEvaluatorService ExpressionEvaluator
            {
                get
                {
                    return this._expressionEvaluator;
                }
            }

            /// <summary>
            /// Creates an AxisDataProvider for standard charts.
            /// </summary>
            /// <returns>An instance of AxisXDataProvider.</returns>
            protected override SeriesValues CreateAxisXDataProvider()
            {
                // X values are sorted only when 3D is enabled and the chart is a Scatter with the
                // Line or SmoothLine subtype. In every other case they stay in generated order.
                bool useSeparateSeriesForFirstValue = Chart.ThreeDProperties.Enabled;
                bool orderValues = useSeparateSeriesForFirstValue && Chart.Type == ChartType.Scatter && (Chart.Subtype == ChartSubtype.Line || Chart.Subtype == ChartSubtype.SmoothLine);

                // The fixed seed of 1 gives the same X values on every render. A category count of
                // 0 still yields one value, because the provider raises the count to at least 1.
                return new AxisXDataProvider(this.ChartData.PlainCategoryMembersCount, 1, orderValues);
            }

            /// <summary>
            /// Creates the series values for standard charts.
            /// </summary>
            /// <param name="seriesIndex">The series index.</param>
            /// <param name="valueIndex">The value index.</param>
            /// <returns>An instance of SeriesValues.</returns>
            protected override SeriesValues CreateSeriesDataProvider(int seriesIndex, int valueIndex)
            {
                // These four financial types read from the shared four-column table in
                // FinancialSeriesDataProvider, with valueIndex choosing the column.
                if (Chart.Type == ChartType.Stock || Chart.Type == ChartType.PointAndFigure || Chart.Type == ChartType.Renko || Chart.Type == ChartType.ThreeLineBreak)
                {
                    return new FinancialSeriesDataProvider(this.ChartData.DataPointCategoryCount, valueIndex);
                }

                // The seed depends only on the two indices, so a series keeps the same values
                // across renders. Series 0, value 0 uses seed 1 and series 2, value 0 uses seed 3.
                // Series 1, value 2 and series 2, value 1 both use seed 6 and so get identical
                // values.
                return new SeriesDataProvider(this.ChartData.DataPointCategoryCount, (seriesIndex + 1) * (valueIndex + 1));
            }

            /// <summary>
            /// Creates the category label provider.
            /// </summary>
            /// <param name="labelFormat">The format to make the labels.</param>
            /// <returns>An instance of AxisLabelProvider.</returns>
            protected override AxisLabelProvider CreateCategoryLabelProvider(string labelFormat)
            {
                // The builder is passed in so labels can read the category groupings and the
                // per-static counts of ChartData.
                return new CategoryLabelProvider(labelFormat, this);
            }

            /// <summary>
            /// Creates the data point label provider.
            /// </summary>
            /// <param name="plainSeriesIndex">The plain series index.</param>
            /// <param name="dataValueIndexY">The index of the Y data value.</param>
            /// <returns>An instance of DataPointLabelProviderBase.</returns>
            protected override DataPointLabelProviderBase CreateDataPointLabelProvider(int plainSeriesIndex, int dataValueIndexY)
            {
                // Because the seed is derived only from the two indices, this regenerated provider
                // holds the same numbers as the one plotted for the series. Labels formatted from
                // it therefore match the drawn values.
                SeriesValues seriesDataProvider = this.CreateSeriesDataProvider(plainSeriesIndex, dataValueIndexY);
                return new DataPointLabelProvider(this, seriesDataProvider, plainSeriesIndex, dataValueIndexY);
            }

            /// <summary>
            /// Creates the series point style provider.
            /// </summary>
            /// <param name="plotType">Type of the plot.</param>
            /// <param name="plotSubType">Type of the plot sub.</param>
            /// <param name="plainSeriesIndex">Index of the plain series.</param>
            /// <returns>An instance of the series point style provider.</returns>
            protected override CoreSeriesPointStyleProvider CreateSeriesPointStyleProvider(ChartType plotType, ChartSubtype plotSubType, int plainSeriesIndex)
            {
                // Uses the nested SeriesPointStyleProvider, which supplies legend text and data
                // points from this builder and its definition.
                return new SeriesPointStyleProvider(this, plotType, plotSubType, plainSeriesIndex);
            }

            /// <summary>
            /// Creates the graphics backdrop.
            /// </summary>
            /// <param name="styleEvaluator">Style used to create backdrop.</param>
            /// <returns>The graphics backdrop.</returns>
            public override BackdropElement CreateBackdrop(IStyle styleEvaluator)
            {
                // Only the style evaluator drives the backdrop; the other two arguments of
                // ChartStyleMapper.CreateBackdrop are passed as null.
                return new BackdropElement(ChartStyleMapper.CreateBackdrop(null, styleEvaluator, null));
            }

            /// <summary>
            /// Creates the text style.
            /// </summary>
            /// <param name="styleEvaluator">The style evaluator.</param>
            /// <returns>An instance of TextStyle2.</returns>
            public override TextStyle2 CreateGraphicsTextStyle(IStyle styleEvaluator)
            {
                TextStyle2 textStyle = new TextStyle2();

                // Color.Empty is the fallback for the conversion, and only a non-empty result
                // replaces the color TextStyle2 starts with.
                Color color = styleEvaluator.Color.ToColor(Color.Empty);
                if (color != Color.Empty)
                {
                    textStyle.Color = color;
                }

                // The font size is converted to points; with DesignStyle's default of "10pt" the
                // font gets size 10.
                textStyle.Font = new FontInfo(styleEvaluator.FontFamily, styleEvaluator.FontSize.ToPoints(), styleEvaluator.FontStyle, styleEvaluator.FontWeight, styleEvaluator.TextDecoration);

                textStyle.WritingMode = styleEvaluator.WritingMode;
                textStyle.Direction = styleEvaluator.Direction;

                return textStyle;
            }

            /// <summary>
            /// Maps the TextAlign and VerticalAlign strings to one of nine Alignment values. Both
            /// comparisons ignore case and use the invariant culture. For example, "center" and
            /// "BOTTOM" give Center with Far, which returns Alignment.Bottom. DesignStyle's
            /// defaults of "General" and "Top" give Far with Near, which returns TopRight.
            /// </summary>
            protected override Alignment AlignmentFromStyle(IStyle style)
            {
                // "Left" maps to Near and "Center" maps to Center. Any other value, including
                // "Right", "General" or null, maps to Far.
                StringAlignmentEx alignHor = string.Compare(style.TextAlign, "Left", true, System.Globalization.CultureInfo.InvariantCulture) == 0
                                               ? StringAlignmentEx.Near
                                               : string.Compare(style.TextAlign, "Center", true, System.Globalization.CultureInfo.InvariantCulture) == 0
                                                     ? StringAlignmentEx.Center
                                                     : StringAlignmentEx.Far;
                // "Middle" maps to Center and "Top" maps to Near. Any other value, including
                // "Bottom" or null, maps to Far.
                StringAlignmentEx alignVert = string.Compare(style.VerticalAlign, "Middle", true, System.Globalization.CultureInfo.InvariantCulture) == 0
                                                ? StringAlignmentEx.Center
                                                : string.Compare(style.VerticalAlign, "Top", true, System.Globalization.CultureInfo.InvariantCulture) == 0
                                                      ? StringAlignmentEx.Near
                                                      : StringAlignmentEx.Far;

                // Each horizontal case picks the top, middle or bottom variant; for example, Near
                // with Far gives BottomLeft.
                if (alignHor == StringAlignmentEx.Near)
                {
                    if (alignVert == StringAlignmentEx.Near)
                    {
                        return Alignment.TopLeft;
                    }
                    else if (alignVert == StringAlignmentEx.Far)
                    {
                        return Alignment.BottomLeft;
                    }

                    return Alignment.Left;
                }
                else if (alignHor == StringAlignmentEx.Center)
                {
                    if (alignVert == StringAlignmentEx.Near)
                    {
                        return Alignment.Top;
                    }
                    else if (alignVert == StringAlignmentEx.Far)
                    {
                        return Alignment.Bottom;
                    }

                    return Alignment.Center;
                }
                else if (alignHor == StringAlignmentEx.Far)
                {
                    if (alignVert == StringAlignmentEx.Near)
                    {
                        return Alignment.TopRight;
                    }
                    else if (alignVert == StringAlignmentEx.Far)
                    {
                        return Alignment.BottomRight;
                    }

                    return Alignment.Right;
                }

                return Alignment.Auto;
            }

            /// <summary>
            /// Gets the data point at the specified category series index.
            /// </summary>
            /// <param name="categoryMemberIndex">Category member index.</param>
            /// <param name="seriesMemberIndex">Series member index.</param>
            /// <returns>An instance of IChartDataPoint.</returns>
            public IChartDataPoint GetDataPoint(int categoryMemberIndex, int seriesMemberIndex)
            {
                // In reversed-data charts, one flat category index carries both the category and
                // the static series. With StaticSeriesCount 2, a categoryMemberIndex of 7 becomes
                // series 1 and category 3.
                if (ChartExtensions2.IsReversedDataChart(Chart.Type))
                {
                    int numSubCategories = ChartData.StaticSeriesCount;
                    seriesMemberIndex = categoryMemberIndex % numSubCategories;
                    categoryMemberIndex /= numSubCategories;
                }
                // Reduces the plain series index to a static series member through the per-static
                // divisor and the modulus.
                seriesMemberIndex = ChartData.GetSeriesPointMemberIndex(seriesMemberIndex);
                // Indices past the series or categories of the data point collection produce a
                // point over a new, empty DataPoint, so generated indices beyond the definition
                // still get a point object.
                if (seriesMemberIndex >= Chart.DataPointCollection.SeriesCount || categoryMemberIndex >= Chart.DataPointCollection.CategoryCount)
                {
                    return new ChartDataPoint(Chart, this.ChartDefinition, this.ExpressionEvaluator, this._styleEvaluatorFactory);
                }
                // The collection indexer takes the series index first and the category index
                // second.
                return Chart.DataPointCollection[seriesMemberIndex, categoryMemberIndex];
            }
        };

        /// <summary>
        /// Stub style implementation.
        /// </summary>
        public class DesignStyle : IStyle
        {
            /// <summary>
            /// Merged style read by every evaluated property; derived classes use it as well.
            /// </summary>
            protected readonly Style Style;
            /// <summary>
            /// Evaluates each style expression against its fallback value.
            /// </summary>
            protected readonly IExpressionEvaluatorService Evaluator;

            /// <summary>
            /// Passes no style sheet service, so no shared style is looked up and Merge receives
            /// null as its second argument.
            /// </summary>
            public DesignStyle(Style style, IExpressionEvaluatorService evaluator) : this(style, (IStyleSheetService)null, evaluator)
            {
            }
            public DesignStyle(Style style, IStyleSheetService styleSheetService, IExpressionEvaluatorService evaluator)
            {
                // The shared style is looked up by StyleName only when a style sheet service is
                // supplied.
                Style sharedStyle = styleSheetService != null ? styleSheetService.GetStyle(style.StyleName) : null;
                // Combines the element's own style with the named shared style, which is null when
                // there is none. Every property getter reads this merged result.
                Style = Style.Merge(style, sharedStyle);
                Evaluator = evaluator;
            }

            /// <summary>
            ///     Gets the default width of the border.
            /// </summary>
            /// <value>The default width of the border.</value>
            public Length DefaultBorderWidth { get { return (Length)Evaluator.Evaluate(Style.BorderWidth.Default, "1pt"); } }

            /// <summary>
            ///     Gets the due to the left width of the border.
            /// </summary>
            /// <value>The due to the left width of the border.</value>
            public Length LeftBorderWidth { get { return Evaluator.Evaluate(Style.BorderWidth.Left, (Length)(string)null); } }

            /// <summary>
            ///     Gets the width of the top border.
            /// </summary>
            /// <value>The width of the top border.</value>
            public Length TopBorderWidth { get { return Evaluator.Evaluate(Style.BorderWidth.Top, (Length)(string)null); } }

            /// <summary>
            ///     Gets the width of the right border.
            /// </summary>
            /// <value>The width of the right border.</value>
            public Length RightBorderWidth { get { return Evaluator.Evaluate(Style.BorderWidth.Right, (Length)(string)null); } }

            /// <summary>
            ///     Gets the width of the bottom border.
            /// </summary>
            /// <value>The width of the bottom border.</value>
            public Length BottomBorderWidth { get { return Evaluator.Evaluate(Style.BorderWidth.Bottom, (Length)(string)null); } }

            /// <summary>
            ///     Gets the default style of the border.
            /// </summary>
            /// <value>The default style of the border.</value>
            public string DefaultBorderStyle { get { return Evaluator.Evaluate(Style.BorderStyle.Default, "None"); } }

            /// <summary>
            ///     Gets the left style of the border.
            /// </summary>
            /// <value>The left style of the border.</value>
            public string LeftBorderStyle { get { return Evaluator.Evaluate(Style.BorderStyle.Left, (string)null); } }

            /// <summary>
            ///     Gets the top style of the border.
            /// </summary>
            /// <value>The top style of the border.</value>
            public string TopBorderStyle { get { return Evaluator.Evaluate(Style.BorderStyle.Top, (string)null); } }

            /// <summary>
            ///     Gets the right style of the border.
            /// </summary>
            /// <value>The right style of the border.</value>
            public string RightBorderStyle { get { return Evaluator.Evaluate(Style.BorderStyle.Right, (string)null); } }

            /// <summary>
            ///     Gets the bottom style of the border.
            /// </summary>
            /// <value>The bottom style of the border.</value>
            public string BottomBorderStyle { get { return Evaluator.Evaluate(Style.BorderStyle.Bottom, (string)null); } }

            /// <summary>
            ///     Gets the background color.
            /// </summary>
            /// <value>The background color.</value>
            public string BackgroundColor { get { return Evaluator.Evaluate(Style.BackgroundColor, string.Empty); } }

            /// <summary>
            ///     Gets the default color of the border.
            /// </summary>
            /// <value>The default color of the border.</value>
            public virtual string DefaultBorderColor { get { return Evaluator.Evaluate(Style.BorderColor.Default, "Black"); } }

            /// <summary>
            ///     Gets the left color of the border.
            /// </summary>
            /// <value>The left color of the border.</value>
            public string LeftBorderColor { get { return Evaluator.Evaluate(Style.BorderColor.Left, (string)null); } }

            /// <summary>
            ///     Gets the top color of the border.
            /// </summary>
            /// <value>The top color of the border.</value>
            public string TopBorderColor { get { return Evaluator.Evaluate(Style.BorderColor.Top, (string)null); } }

            /// <summary>
            ///     Gets the right color of the border.
            /// </summary>
            /// <value>The right color of the border.</value>
            public string RightBorderColor { get { return Evaluator.Evaluate(Style.BorderColor.Right, (string)null); } }

            /// <summary>
            ///     Gets the bottom color of the border.
            /// </summary>
            /// <value>The bottom color of the border.</value>
            public string BottomBorderColor { get { return Evaluator.Evaluate(Style.BorderColor.Bottom, (string)null); } }

            /// <summary>
            ///     Gets or sets the background image value.
            /// </summary>
            /// <value>The background image value.</value>
            public object BackgroundImageValue { get; set; }

            /// <summary>
            ///     Gets or sets the source of the background image.
            /// </summary>
            /// <value>The source of the background image.</value>
            public ImageSource BackgroundImageSource { get; set; }

            /// <summary>
            ///     Gets or sets the type of the background image MIME.
            /// </summary>
            /// <value>The type of the background image MIME.</value>
            public string BackgroundImageMimeType { get; set; }

            /// <summary>
            ///     Gets or sets the background image repeat.
            /// </summary>
            /// <value>The background image repeat.</value>
            public string BackgroundRepeat { get; set; }

            /// <summary>
            ///     Gets or sets the background image.
            /// </summary>
            /// <value>The background image.</value>
            public Stream BackgroundImage { get; set; }

            /// <summary>
            ///     Gets the padding left.
            /// </summary>
            /// <value>The padding left.</value>
            public Length PaddingLeft
            {
                // The fallback is the string form of Length.Zero, evaluated through EvaluateLength
                // and cast to Length.
                get { return (Length)Evaluator.EvaluateLength(Style.PaddingLeft, Length.Zero.ToString()); }
                // Assignments are discarded; each read evaluates the padding from the style again.
                set { }
            }

            /// <summary>
            ///     Gets the top of the padding.
            /// </summary>
            /// <value>The top of the padding.</value>
            public Length PaddingTop
            {
                get { return (Length)Evaluator.EvaluateLength(Style.PaddingTop, Length.Zero.ToString()); }
                // Assignments are discarded, as for the other padding sides.
                set { }
            }

            /// <summary>
            ///     Gets the padding due to the right.
            /// </summary>
            /// <value>The padding due to the right.</value>
            public Length PaddingRight
            {
                get { return (Length)Evaluator.EvaluateLength(Style.PaddingRight, Length.Zero.ToString()); }
                // Assignments are discarded, as for the other padding sides.
                set { }
            }

            /// <summary>
            ///     Gets the-padding of the below.
            /// </summary>
            /// <value>The padding of the bottom.</value>
            public Length PaddingBottom
            {
                get { return (Length)Evaluator.EvaluateLength(Style.PaddingBottom, Length.Zero.ToString()); }
                // Assignments are discarded, as for the other padding sides.
                set { }
            }

            /// <summary>
            ///     Gets the direction of the writing to the text.
            /// </summary>
            /// <value>The writing mode.</value>
            public string WritingMode { get { return Evaluator.Evaluate(Style.WritingMode, "lr-tb"); } }

            /// <summary>
            ///     Gets the font of the family.
            /// </summary>
            /// <value>The font family.</value>
            public string FontFamily { get { return Evaluator.Evaluate(Style.FontFamily, "Arial"); } }

            /// <summary>
            ///     Gets the size of the font.
            /// </summary>
            /// <value>The size of the font.</value>
            public Length FontSize { get { return (Length)Evaluator.EvaluateLength(Style.FontSize, "10pt"); } }

            /// <summary>
            ///     Gets the style of the font.
            /// </summary>
            /// <value>The font style.</value>
            public string FontStyle { get { return Evaluator.Evaluate(Style.FontStyle, "Normal"); } }

            /// <summary>
            ///     Gets the text decoration.
            /// </summary>
            /// <value>The text decoration.</value>
            public string TextDecoration { get { return Evaluator.Evaluate(Style.TextDecoration, "None"); } }

            /// <summary>
            ///     Gets the thickness of the font.
            /// </summary>
            /// <value>The thickness of the font.</value>
            public string FontWeight { get { return Evaluator.Evaluate(Style.FontWeight, "Normal"); } }

            /// <summary>
            ///     Gets the direction in which the text is written directly.
            /// </summary>
            /// <value>The direction.</value>
            public string Direction { get { return Evaluator.Evaluate(Style.Direction, "LTR"); } }

            /// <summary>
            ///     Gets the wrapping method for if the text is longer than the item cell width.
            /// </summary>
            /// <value>The wrap mode.</value>
            public string WrapMode { get { return Evaluator.Evaluate(Style.WrapMode, "WordWrap"); } }

            /// <summary>
            ///     Gets the color.
            /// </summary>
            /// <value>The color.</value>
            public string Color { get { return Evaluator.Evaluate(Style.Color, "Black"); } }

            /// <summary>
            ///     Gets the text align.
            /// </summary>
            /// <value>The text align.</value>
            public string TextAlign { get { return Evaluator.Evaluate(Style.TextAlign, "General"); } }

            /// <summary>
            ///     Gets or sets the type of the text justify.
            /// </summary>
            /// <value>The type of the text justify.</value>
            public string TextJustify { get; set; }

            /// <summary>
            ///     Gets the vertical align.
            /// </summary>
            /// <value>The vertical align.</value>
            public string VerticalAlign { get { return Evaluator.Evaluate(Style.VerticalAlign, "Top"); } }

            /// <summary>
            /// Gets or sets the format.
            /// </summary>
            /// <value>The format.</value>
            public string Format { get; set; }

            /// <summary>
            /// Gets or sets the height of the line.
            /// </summary>
            /// <value>The height of the line.</value>
            public Length LineHeight { get; set; }

            /// <summary>
            /// Gets or sets the language.
            /// </summary>
            /// <value>The language.</value>
            public string Language { get; set; }

            /// <summary>
            /// Gets the type of the gradient.
            /// </summary>
            public string BackgroundGradientType { get { return Evaluator.Evaluate(Style.BackgroundGradientType, "None"); } }

            /// <summary>
            /// Gets the background gradient end color.
            /// </summary>
            /// <value>The end color.</value>
            public string BackgroundGradientEndColor { get { return Evaluator.Evaluate(Style.BackgroundGradientEndColor, string.Empty); } }

            /// <summary>
            /// Gets or sets the calendar.
            /// </summary>
            /// <value>The calendar.</value>
            public string Calendar { get; set; }

            /// <summary>
            /// Gets or sets the numeral language.
            /// </summary>
            /// <value>The numeral language.</value>
            public string NumeralLanguage { get; set; }

            /// <summary>
            /// Gets or sets the numeral variant.
            /// </summary>
            /// <value>The numeral variant.</value>
            public int NumeralVariant { get; set; }

            /// <summary>
            ///     Gets or sets the line spacing.
            /// </summary>
            /// <value>The line spacing.</value>
            public Length LineSpacing { get; set; }

            /// <summary>
            ///     Gets the character spacing.
            /// </summary>
            /// <value>The character spacing.</value>
            public Length CharacterSpacing { get { return (Length)Evaluator.Evaluate(Style.CharacterSpacing, "0in"); } }

            /// <summary>
            ///     Gets the shadow offset.
            /// </summary>
            /// <value>The shadow offset.</value>
            public Length ShadowOffset { get { return (Length)Evaluator.Evaluate(Style.ShadowOffset, "0pt"); } }

            /// <summary>
            ///     Gets a value indicating whether [shrink to fit].
            /// </summary>
            /// <value><c>true</c> if [shrink to fit]; otherwise, <c>false</c>.</value>
            public bool ShrinkToFit { get { return Convert.ToBoolean(Evaluator.Evaluate(Style.ShrinkToFit, "False")); } }

            /// <summary>
            ///     Gets the minimum rate of the reduction.
            /// </summary>
            /// <value>The minimum rate of the reduction.</value>
            public int MinCondenseRate { get { return Convert.ToInt32(Evaluator.Evaluate(Style.MinCondenseRate, "100")); } }

            /// <summary>
            ///     Gets the angle.
            /// </summary>
            /// <value>The angle.</value>
            public float Angle { get { return Convert.ToSingle(Evaluator.Evaluate(Style.Angle, "0")); } }

            /// <summary>
            ///     Gets the heading level.
            /// </summary>
            /// <value>The heading level.</value>
            public int HeadingLevel { get { return Convert.ToInt32(Evaluator.Evaluate(Style.HeadingLevel, "0")); } }

            /// <summary>
            /// Gets MaxLevel where the elements to be displayed in the Document Map end.
            /// </summary>
            public int MaxLevel { get { return Convert.ToInt32(Evaluator.Evaluate(Style.MaxLevel, "0")); } }

            /// <summary>
            /// Gets the leading char.
            /// </summary>
            /// <value>The leading char.</value>
            public string LeadingChar { get { return Evaluator.Evaluate(Style.LeadingChar, string.Empty); } }

            /// <summary>
            /// Gets the label expression.
            /// </summary>
            /// <value>The label expression.</value>
            public string LabelExpression { get { return Evaluator.Evaluate(Style.LabelExpression, "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber"); } }

            /// <summary>
            /// Gets a value indicating whether to display page number separated by spaces.
            /// </summary>
            /// <value><c>true</c> to display page number separated by spaces; otherwise, <c>false</c>.</value>
            public bool DisplayPageNumber { get { return false; } }

            /// <summary>
            /// Gets the text indent.
            /// </summary>
            /// <value>The text indent.</value>
            public Length TextIndent { get { return (Length)Evaluator.Evaluate(Style.TextIndent, "0.5in"); } }
        }

        /// <summary>
        /// Differs from DesignStyle only in the default border color: an unset border color
        /// evaluates to an empty string instead of "Black". StyleFactory creates this type for
        /// every chart style.
        /// </summary>
        private class ChartDesignStyle : DesignStyle
        {
            /// <summary>
            /// Uses the constructor without a style sheet service, so chart styles never merge a
            /// named shared style.
            /// </summary>
            public ChartDesignStyle(Style style, IExpressionEvaluatorService evaluator) : base(style, evaluator) { }
            public override string DefaultBorderColor
            {
                get
                {
                    // An empty string is the fallback in place of the base class's "Black".
                    return Evaluator.Evaluate(Style.BorderColor.Default, string.Empty);
                }
            }
        }

        /// <summary>
        /// Supplies sample series and category counts for the chart builder, derived from the
        /// definition's groupings.
        /// </summary>
        private sealed class DesignTimeChartData : ChartDataBase
        {
            private readonly PageReportModel.Chart _chartDefinition;
            /// <summary>
            /// Chart passed to the ChartSeriesAdapter that GetSeries builds.
            /// </summary>
            private readonly IChart _designTimeChart;
            /// <summary>
            /// Also serves as the cache flag: zero means the counts have not been computed, and any
            /// positive value skips recomputation.
            /// </summary>
            private int _seriesCount;
            private int _categoryCount;
            /// <summary>
            /// Member count of the last static series grouping, or 1 when there is none. It is the
            /// modulus in GetSeriesPointMemberIndex and the divisor that splits reversed-data
            /// indices.
            /// </summary>
            private int _staticSeriesCount;
            /// <summary>
            /// Number of consecutive plain series that share one static series member; it is the
            /// divisor in GetSeriesPointMemberIndex.
            /// </summary>
            private int _seriesPerStatic;
            /// <summary>
            /// Member count of the last static category grouping, or 1 when there is none; it is
            /// the modulus in GetCategoryPointMemberIndex.
            /// </summary>
            private int _staticCategoriesCount;
            /// <summary>
            /// Number of consecutive plain categories that share one static category member.
            /// </summary>
            private int _categoriesPerStatic;

            public DesignTimeChartData(PageReportModel.Chart chartDefinition, IChart designTimeChart)
            {
                this._chartDefinition = chartDefinition;
                this._designTimeChart = designTimeChart;
            }

            public int SeriesCount
            {
                get
                {
                    // Every count getter triggers the lazy computation first, so reads are valid
                    // in any order.
                    this.RecalcInternalData();
                    return this._seriesCount;
                }
            }
            public int DataPointCategoryCount
            {
                get
                {
                    this.RecalcInternalData();
                    return this._categoryCount;
                }
            }
            public int DataPointSeriesCount
            {
                get
                {
                    // Plain series count and data point series count are the same value here.
                    return this.SeriesCount;
                }
            }
            public int PlainCategoryMembersCount
            {
                get
                {
                    // Plain category count and data point category count are the same value here.
                    return this.DataPointCategoryCount;
                }
            }
            public int PlainSeriesMembersCount
            {
                get
                {
                    return this.DataPointSeriesCount;
                }
            }
            public string NoRowsMessage
            {
                get
                {
                    // An empty string, so no "no rows" message is shown.
                    return string.Empty;
                }
            }
            public bool IsDesignTimeEnvironment
            {
                get
                {
                    return true;
                }
            }
            public int GetSeriesPointMemberIndex(int plainSeriesIndex)
            {
                // Ensures the divisor and the modulus are set before they are used.
                this.RecalcInternalData();

                // Example: with _seriesPerStatic 3 and _staticSeriesCount 2, plain index 4 gives 4
                // / 3 = 1 and 1 % 2 = 1. Plain index 7 gives 2 % 2 = 0.
                return (plainSeriesIndex / this._seriesPerStatic) % this._staticSeriesCount;
            }
            public IChartSeries GetSeries(int plainSeriesIndex)
            {
                // The range check uses the definition's ChartData count, not the computed series
                // count, and does not trigger the computation. Out-of-range indices return null.
                if (0 <= plainSeriesIndex && plainSeriesIndex < this._chartDefinition.ChartData.Count)
                {
                    return new ChartSeriesAdapter(this._designTimeChart, this._chartDefinition.ChartData[plainSeriesIndex]);
                }
                return null;
            }

            /// <summary>
            /// Zeroing the series count alone makes the next count access recompute all fields.
            /// </summary>
            public void ResetData()
            {
                this._seriesCount = 0;
            }

            public int StaticSeriesCount
            {
                get
                {
                    this.RecalcInternalData();
                    return this._staticSeriesCount;
                }
            }
            public int CategoriesPerStatic
            {
                get
                {
                    this.RecalcInternalData();
                    return this._categoriesPerStatic;
                }
            }
            public int GetCategoryPointMemberIndex(int plainCategoryIndex)
            {
                // Ensures the divisor and the modulus are set before they are used.
                this.RecalcInternalData();
                // Example: with _categoriesPerStatic 5 and _staticCategoriesCount 3, plain index
                // 12 gives 12 / 5 = 2 and 2 % 3 = 2.
                return (plainCategoryIndex / this._categoriesPerStatic) % this._staticCategoriesCount;
            }

            private ChartType ChartType
            {
                get
                {
                    // Converts the model's chart type to the extensibility ChartType by its
                    // underlying numeric value.
                    return (ChartType)this._chartDefinition.Type;
                }
            }

            /// <summary>
            /// Computes every count field once. A definition with no ChartData gets a fixed 2
            /// series by 5 categories. Otherwise each grouping multiplies the counts: a static
            /// grouping by its member count, and a dynamic grouping with an expression by 3 for
            /// series or 5 for categories. Reversed-data charts then fold all series into the
            /// category count.
            /// </summary>
            private void RecalcInternalData()
            {
                // Members assumed for each dynamic grouping that has a group expression.
                const int seriesMemberCount = 3;
                const int categoryMemberCount = 5;

                // The results are always at least 1, so after one run the method returns early
                // until ResetData zeroes the series count.
                if (this._seriesCount > 0)
                {
                    return;
                }

                bool chartHasNoData = this._chartDefinition.ChartData.Count == 0;
                ChartType type = this.ChartType;

                // No series defined: 2 series by 5 categories, with one static member per axis.
                if (chartHasNoData)
                {
                    this._seriesPerStatic = 1;
                    this._categoriesPerStatic = 1;
                    this._seriesCount = 2;
                    this._staticSeriesCount = 1;
                    this._staticCategoriesCount = 1;
                    this._categoryCount = categoryMemberCount;

                    if (ChartExtensions2.IsReversedDataChart(type))
                    {
                        // Reversed-data charts show all 10 points as categories of a single
                        // series.
                        this._categoryCount *= this._seriesCount;
                        this._seriesCount = 1;
                    }
                    else if (ChartExtensions2.IsPriceChangeChart(type))
                    {
                        // Price-change charts also flatten to one series of 10 categories.
                        this._categoryCount *= this._seriesCount;
                        this._seriesCount = 1;

                        if (type == ChartType.PointAndFigure)
                        {
                            // PointAndFigure doubles this to 20 categories.
                            this._categoryCount *= 2;
                        }
                    }
                }
                else
                {
                    // The my-counts keep the member count of the last static grouping seen and
                    // stay at 1 when there is none.
                    int baseSeriesCount = 1, mySeriesCount = 1, myCategoryCount = 1, baseCategoryCount = 1;
                    this._seriesPerStatic = 1;
                    this._categoriesPerStatic = 1;
                    // Example: a dynamic grouping followed by a static one with 2 members gives
                    // base 3, then 6, with per-static reset to 1 and static count 2. In the
                    // reverse order the base is also 6, but per-static is 3, so plain series 0 to
                    // 2 map to member 0 and 3 to 5 map to member 1.
                    foreach (SeriesGrouping seriesGrouping in this._chartDefinition.SeriesGroupings)
                    {
                        if (seriesGrouping.StaticSeries.Count > 0)
                        {
                            mySeriesCount = seriesGrouping.StaticSeries.Count;
                            baseSeriesCount *= mySeriesCount;
                            this._seriesPerStatic = 1;
                        }
                        else if (ContainsExpressions(seriesGrouping.DynamicSeries.Grouping.GroupExpressions))
                        {
                            baseSeriesCount *= seriesMemberCount;
                            this._seriesPerStatic *= seriesMemberCount;
                        }
                    }

                    // Same scheme as the series loop, with 5 members for each dynamic category
                    // grouping.
                    foreach (CategoryGrouping categoryGrouping in this._chartDefinition.CategoryGroupings)
                    {
                        if (categoryGrouping.StaticCategories.Count > 0)
                        {
                            myCategoryCount = categoryGrouping.StaticCategories.Count;
                            baseCategoryCount *= myCategoryCount;
                            this._categoriesPerStatic = 1;
                        }
                        else if (ContainsExpressions(categoryGrouping.DynamicCategories.Grouping.GroupExpressions))
                        {
                            baseCategoryCount *= categoryMemberCount;
                            this._categoriesPerStatic *= categoryMemberCount;
                        }
                    }

                    // Reversed-data charts fold series into categories; for example, 6 series by 5
                    // categories becomes 30 categories and 1 series. The static series count is
                    // kept for GetDataPoint to split the flat index.
                    if (ChartExtensions2.IsReversedDataChart(type))
                    {
                        baseCategoryCount *= baseSeriesCount;
                        baseSeriesCount = 1;
                    }

                    this._seriesCount = baseSeriesCount;
                    this._staticSeriesCount = mySeriesCount;
                    this._staticCategoriesCount = myCategoryCount;
                    this._categoryCount = baseCategoryCount;
                }
            }

            /// <summary>
            /// Returns true as soon as one entry is a real expression; an empty collection gives
            /// false.
            /// </summary>
            private static bool ContainsExpressions(ExpressionInfoCollection expressions)
            {
                bool returnValue = false;
                foreach (ExpressionInfo expression in expressions)
                {
                    if (expression.IsExpression)
                    {
                        returnValue = true;
                        break;
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Sample X values between 0.0 and 19.9 in steps of 0.1, drawn from a seeded Random.
        /// </summary>
        private sealed class AxisXDataProvider : SeriesValues
        {
            private readonly double[] _data;

            public AxisXDataProvider(int dataCount, int randomSeed, bool orderData)
            {
                // At least one value is produced, even for a count of zero.
                dataCount = Math.Max(dataCount, 1);
                _data = new double[dataCount];

                // A given seed always yields the same sequence, so the builder's fixed seed
                // repeats the same X values.
                Random rnd = new Random(randomSeed);
                for (int i = 0; i < dataCount; ++i)
                {
                    // Next(200) returns 0 to 199, and dividing by 10 gives 0.0 to 19.9; for
                    // example, 137 becomes 13.7.
                    _data[i] = rnd.Next(200) / 10.0;
                }

                if (orderData)
                {
                    // Sorted ascending only when the builder asks for ordered values, which
                    // happens for 3D scatter line charts.
                    Array.Sort(_data);
                }
            }

            public int DataGeneration
            {
                get
                {
                    // A constant generation, since the values never change after construction.
                    return 0;
                }
            }

            public int Count
            {
                get
                {
                    return _data.Length;
                }
            }

            public double this[int index]
            {
                get
                {
                    return _data[index];
                }
            }

            public bool IsEmpty(int index)
            {
                // Every generated point has a value.
                return false;
            }

            public bool IsDateTime
            {
                get
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Category axis text: a constant static member label where one exists, otherwise a letter
        /// at level 0 and "Group" plus a letter at higher levels.
        /// </summary>
        private sealed class CategoryLabelProvider : AxisLabelProvider
        {
            private readonly string _labelFormat;
            private readonly DesignTimeCoreChartBuilder _chartBuilder;
            private readonly int _levelCount;

            public CategoryLabelProvider(string labelFormat, DesignTimeCoreChartBuilder chartBuilder)
            {
                _chartBuilder = chartBuilder;
                // One label level fewer than the number of category groupings, never below 0; one
                // grouping gives 0 and three give 2.
                _levelCount = Math.Max(0, chartBuilder.ChartDefinition.CategoryGroupings.Count - 1);
                _labelFormat = labelFormat;
            }

            public string GetLabel(int pointIndex, int groupLevel)
            {
                // Level 0 maps to the last grouping in the list and higher levels to earlier ones.
                // With 3 groupings, level 0 is index 2 and level 2 is index 0; larger levels go
                // negative and find no grouping.
                int groupIndex = _chartBuilder.ChartDefinition.CategoryGroupings.Count - 1 - groupLevel;
                CategoryGrouping group = null;
                if (groupIndex >= 0)
                {
                    group = _chartBuilder.ChartDefinition.CategoryGroupings[groupIndex];
                }

                if (group != null && group.StaticCategories.Count > 0)
                {
                    // The member index comes from the chart data's category per-static and static
                    // counts, which describe the last static category grouping.
                    int groupMemberIndex = _chartBuilder.ChartData.GetCategoryPointMemberIndex(pointIndex);
                    // An out-of-range member is traced as a warning and given an empty label
                    // instead of throwing.
                    if (groupMemberIndex < 0 || groupMemberIndex >= group.StaticCategories.Count)
                    {
                        Trace.TraceWarning("Invalid data point member");
                        return string.Empty;
                    }

                    ExpressionInfo expr = group.StaticCategories[groupMemberIndex].Label;
                    // An empty-string label gives empty text and a constant label gives its
                    // evaluated text. Any other expression falls through to the generated labels
                    // below.
                    if (expr.IsEmptyString)
                    {
                        return string.Empty;
                    }
                    else if (expr.IsConstant)
                    {
                        return _chartBuilder.ExpressionEvaluator.Evaluate(expr).ToString();
                    }
                }
                if (groupLevel == 0)
                {
                    // Reduces the index within one static member's block; for example, with
                    // CategoriesPerStatic 5, index 7 becomes 2 and yields "C". The letter then
                    // wraps after the 21 letters of LABELS.
                    pointIndex %= _chartBuilder.ChartData.CategoriesPerStatic;
                    return LABELS.Substring(pointIndex % LABELS.Length, 1);
                }

                // Higher levels divide by groupLevel times SERIES_COUNT (3). At level 1, index 7
                // gives 7 / 3 = 2 and "Group C"; at level 2 it gives 7 / 6 = 1 and "Group B".
                int caterogyNumber = pointIndex / (groupLevel * SERIES_COUNT);
                return string.Format(CultureInfo.InvariantCulture, GROUP_NAME_TEMPLATE, LABELS.Substring(caterogyNumber % LABELS.Length, 1));
            }

            public int LevelCount
            {
                get
                {
                    return _levelCount;
                }
            }

            public string Format
            {
                get
                {
                    return _labelFormat;
                }
            }
        }

        /// <summary>
        /// Sample Y values between 0.0 and 29.9 in steps of 0.1, drawn from a seeded Random.
        /// </summary>
        private sealed class SeriesDataProvider : SeriesValues
        {
            private readonly double[] _data;

            public SeriesDataProvider(int dataCount, int randomSeed)
            {
                // At least one value is produced, even for a count of zero.
                dataCount = Math.Max(dataCount, 1);
                _data = new double[dataCount];

                Random rnd = new Random(randomSeed);
                for (int i = 0; i < dataCount; ++i)
                {
                    // Next(300) returns 0 to 299, and dividing by 10 gives 0.0 to 29.9; for
                    // example, 254 becomes 25.4.
                    _data[i] = rnd.Next(300) / 10.0;
                }
            }

            public int DataGeneration
            {
                get
                {
                    return 0;
                }
            }

            public int Count
            {
                get
                {
                    return _data.Length;
                }
            }

            public double this[int index]
            {
                get
                {
                    return _data[index];
                }
            }

            public bool IsEmpty(int index)
            {
                // Every generated point has a value.
                return false;
            }

            public bool IsDateTime
            {
                get
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Serves one column of a shared table of 25 rows, each holding a minimum, begin, end and
        /// maximum value, for financial chart types.
        /// </summary>
        private sealed class FinancialSeriesDataProvider : SeriesValues
        {
            private const int POINT_COUNT = 25;
            private const int VALUE_COUNT = 4;
            private readonly int _valueIndex;
            private readonly int _dataCount;
            /// <summary>
            /// Filled once by the static constructor and shared by all instances. Its unseeded
            /// Random gives different values in each process but the same values for every chart
            /// within one process.
            /// </summary>
            private static readonly double[][] _data;
            static FinancialSeriesDataProvider()
            {
                var rnd = new Random();
                double[][] data = new double[POINT_COUNT][];
                for (int i = 0; i < POINT_COUNT; ++i)
                {
                    data[i] = new double[VALUE_COUNT];

                    double minValue, maxValue;
                    double val1 = rnd.NextDouble() * 30.0;
                    double val2 = rnd.NextDouble() * 30.0;
                    // Swaps so that val1 holds the smaller number; maxValue serves only as the
                    // temporary for the swap.
                    if (val2 < val1)
                    {
                        maxValue = val2;
                        val2 = val1;
                        val1 = maxValue;
                    }
                    minValue = val1;
                    maxValue = val2;

                    // Both the begin and end values are drawn from within the row's
                    // minimum-to-maximum range.
                    double beginValue = rnd.NextDouble() * (maxValue - minValue) + minValue;
                    double endValue = rnd.NextDouble() * (maxValue - minValue) + minValue;

                    // Column order is 0 for the minimum, 1 for begin, 2 for end and 3 for the
                    // maximum.
                    data[i][0] = minValue;
                    data[i][1] = beginValue;
                    data[i][2] = endValue;
                    data[i][3] = maxValue;
                }
                _data = data;
            }

            public FinancialSeriesDataProvider(int dataCount, int valueIndex)
            {
                // The reported count is at least 1 and may exceed the 25 table rows, because reads
                // wrap around.
                _dataCount = Math.Max(1, dataCount);
                // Value index 0 reads the maximum column, 1 the minimum, 2 the begin value and 3
                // the end value.
                switch (valueIndex)
                {
                    case 0: this._valueIndex = 3; break;
                    case 1: this._valueIndex = 0; break;
                    case 2: case 3: this._valueIndex = valueIndex - 1; break;
                    default: this._valueIndex = valueIndex % _data.GetUpperBound(0); break;
                }
            }

            public int DataGeneration
            {
                get
                {
                    return 0;
                }
            }

            public int Count
            {
                get
                {
                    return _dataCount;
                }
            }

            public double this[int index]
            {
                get
                {
                    // Rows repeat every 25 points; for example, index 27 reads row 2.
                    return _data[index % POINT_COUNT][_valueIndex];
                }
            }

            public bool IsEmpty(int index)
            {
                return false;
            }

            public bool IsDateTime
            {
                get
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds data label text for one plain series: an explicit label value when set, otherwise
        /// the generated value formatted with the label style.
        /// </summary>
        private sealed class DataPointLabelProvider : DataPointLabelProviderBase
        {
            private readonly int _plainSeriesIndex;
            private readonly DesignTimeCoreChartBuilder _chartBuilder;
            /// <summary>
            /// Regenerated provider holding the same values as the plotted series, read when the
            /// label value is empty.
            /// </summary>
            private readonly SeriesValues _seriesDataProvider;

            public DataPointLabelProvider(DesignTimeCoreChartBuilder chartBuilder, SeriesValues seriesProvider, int plainSeriesIndex, int dataValueIndexY)
            {
                this._chartBuilder = chartBuilder;
                this._plainSeriesIndex = plainSeriesIndex;
                this._seriesDataProvider = seriesProvider;
            }

            public object GetPointName(int index)
            {
                string label = string.Empty;
                // Both indices are reduced to static members before the lookup. GetDataPoint maps
                // the series index once more, which leaves an index below the static count
                // unchanged when the per-static divisor is 1.
                int categoryIndex = _chartBuilder.ChartData.GetCategoryPointMemberIndex(index);
                int seriesIndex = _chartBuilder.ChartData.GetSeriesPointMemberIndex(_plainSeriesIndex);
                IChartDataPoint point = _chartBuilder.GetDataPoint(categoryIndex, seriesIndex);
                // A missing point or a hidden label gives an empty string.
                if (point != null && point.DataLabel.Visible)
                {
                    string value = point.DataLabel.Value;
                    if (!string.IsNullOrEmpty(value))
                    {
                        label = value;
                    }
                    else
                    {
                        // With no explicit label value, the generated value at this index is
                        // formatted with the label style's Format.
                        var val = _seriesDataProvider[index];
                        var format = point.DataLabel.Style.Format;
                        label = FormatValue(val, format);
                    }
                }
                return label;
            }

            /// <summary>
            /// Returns an empty string for null input and falls back to ToString, with a traced
            /// error, when no text layout service is available.
            /// </summary>
            private string FormatValue(object value, string format)
            {
                if (value == null)
                    return string.Empty;

                var service = _chartBuilder.TextLayoutService;
                if (service == null) // fallback version
                {
                    Trace.TraceError("Failed to get ITextLayoutService service from the chart builder.");
                    return value.ToString();
                }

                return service.Format(value, format);
            }
        }

        /// <summary>
        /// Supplies legend text and data points from the design-time builder and has no category
        /// member objects.
        /// </summary>
        private sealed class SeriesPointStyleProvider : CoreSeriesPointStyleProvider
        {
            private readonly DesignTimeCoreChartBuilder _chartBuilder;

            public SeriesPointStyleProvider(DesignTimeCoreChartBuilder chartBuilder, ChartType plotType, ChartSubtype plotSubType, int plainSeriesIndex) : base(chartBuilder, plotType, plotSubType, plainSeriesIndex)
            {
                this._chartBuilder = chartBuilder;
            }

            protected override IChartMember GetCategoryMember(int categoryIndex)
            {
                // Returns null for every category index.
                return null;
            }

            protected override string GetLegendText(int plainSeriesIndex)
            {
                SeriesGrouping staticSeriesGrouping = null;
                // Only the first series grouping that has static members supplies legend labels.
                foreach (var seriesGrouping in _chartBuilder.ChartDefinition.SeriesGroupings)
                {
                    if (seriesGrouping.StaticSeries.Count > 0)
                    {
                        staticSeriesGrouping = seriesGrouping;
                        break;
                    }
                }
                string label = string.Empty;
                // Maps the plain series index to its static member, so repeated plain series reuse
                // that member's label.
                int seriesIndex = this._chartBuilder.ChartData.GetSeriesPointMemberIndex(plainSeriesIndex);
                if (staticSeriesGrouping != null && seriesIndex < staticSeriesGrouping.StaticSeries.Count)
                {
                    ExpressionInfo expr = staticSeriesGrouping.StaticSeries[seriesIndex].Label;
                    // A constant label gives its evaluated text. An empty-string label gives a
                    // single space, which prevents the generated name below. Any other expression
                    // leaves the label empty.
                    if (expr.IsConstant)
                    {
                        label = _chartBuilder.ExpressionEvaluator.Evaluate(expr).ToString();
                    }
                    else if (expr.IsEmptyString)
                    {
                        label = " ";
                    }
                }
                if (label.Length == 0)
                {
                    // Fallback name numbered from 1; plain index 0 gives "Series 1".
                    label = string.Format(CultureInfo.InvariantCulture, SERIES_NAME_TEMPLATE, plainSeriesIndex + 1);
                }

                return label;
            }

            protected override IChartDataPoint GetDataPoint(int categoryMemberIndex, int seriesMemberIndex)
            {
                return _chartBuilder.GetDataPoint(categoryMemberIndex, seriesMemberIndex);
            }
        }

        /// <summary>
        /// Collects the chart part areas reported while the chart draws, along with the dpi
        /// conversion factors.
        /// </summary>
        private sealed class MeasurementsContext : MeasurementContext
        {
            private readonly float _twipsPerPixelX, _twipsPerPixelY;
            /// <summary>
            /// Kept in insertion order and may hold duplicates; UpdateMeasurements keeps only the
            /// first area for each key.
            /// </summary>
            private readonly List<ChartPartArea> _measurements = new List<ChartPartArea>();

            public MeasurementsContext(float dpiX, float dpiY)
            {
                // 1440 twips per inch divided by the dpi; 96 dpi gives 15 twips per pixel and 120
                // dpi gives 12.
                this._twipsPerPixelX = 1440f / dpiX;
                this._twipsPerPixelY = 1440f / dpiY;
            }

            public IEnumerable<ChartPartArea> Measurements
            {
                get
                {
                    return _measurements;
                }
            }

            public float TwipsPerPixelX
            {
                get
                {
                    return _twipsPerPixelX;
                }
            }

            public float TwipsPerPixelY
            {
                get
                {
                    return _twipsPerPixelY;
                }
            }

            public void AddMeasure(ChartPartArea partArea)
            {
                // Null areas are ignored.
                if (partArea != null)
                {
                    _measurements.Add(partArea);
                }
            }

            public int GetCountPartsChart(ChartParts parts)
            {
                int count = 0;
                foreach (ChartPartArea chartDefinition in _measurements)
                {
                    // Matches each area's Id against the enum member's name string, so an Id that
                    // differs from that name in text is not counted.
                    if (chartDefinition.Id == parts.ToString())
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Wraps one DataPoint definition: style, marker and data label objects are built on first
        /// access and cached, while the other members read the definition directly or return fixed
        /// values.
        /// </summary>
        private sealed class ChartDataPoint : IChartDataPoint
        {
            private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

            private readonly IChart _chart;
            private readonly PageReportModel.Chart _chartDefinition;
            private readonly IExpressionEvaluatorService _expressionEvaluator;
            private readonly DataPoint _dataPointDefinition;

            private IStyle _style;
            private IDataLabel _dataLabel;
            private IMarker _marker;
            private Collection<ImageMapArea> _imageMapAreas;
            private IAction _action;
            private string _toolTip;

            /// <summary>
            /// Uses a new, empty DataPoint; GetDataPoint relies on it for indices beyond the
            /// definition.
            /// </summary>
            public ChartDataPoint(IChart chart, PageReportModel.Chart chartDefinition, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
                : this(chart, chartDefinition, expressionEvaluator, styleEvaluatorFactory, new DataPoint())
            { }

            public ChartDataPoint(IChart chart, PageReportModel.Chart chartDefinition, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory, DataPoint dataPointDefinition)
            {
                this._chart = chart;
                this._chartDefinition = chartDefinition;
                this._expressionEvaluator = expressionEvaluator;
                this._styleEvaluatorFactory = styleEvaluatorFactory;
                this._dataPointDefinition = dataPointDefinition;
            }

            #region IChartDataPoint Members

            public GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput DataElementOutput
            {
                get
                {
                    switch (this._dataPointDefinition.DataElementOutput)
                    {
                        // Auto maps to Output, the same result as the default case.
                        case PageReportModel.DataElementOutput.Auto:
                            return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.Output;
                        case PageReportModel.DataElementOutput.ContentsOnly:
                            return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.ContentsOnly;
                        case PageReportModel.DataElementOutput.NoOutput:
                            return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.NoOutput;
                        default:
                            return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.Output;
                    }
                }
            }

            public object[] DataValues
            {
                get
                {
                    // Copies each data value's Value without evaluating it through the expression
                    // evaluator.
                    object[] values = new object[this._dataPointDefinition.DataValues.Count];
                    for (int i = 0; i < this._dataPointDefinition.DataValues.Count; i ++)
                    {
                        values[i] = this._dataPointDefinition.DataValues[i].Value;
                    }
                    return values;
                }
            }

            public CustomPropertyCollection CustomProperties
            {
                get
                {
                    // Throws on every read.
                    throw new NotSupportedException();
                }
            }

            public string DataElementName
            {
                get
                {
                    return this._dataPointDefinition.DataElementName;
                }
            }

            public IAction Action
            {
                get
                {
                    // Always NoAction.Instance, regardless of any Action in the definition.
                    return NoAction.Instance;
                }
            }

            public string ToolTip
            {
                get
                {
                    // Always an empty string, regardless of the definition.
                    return string.Empty;
                }
            }

            public Collection<ImageMapArea> MapAreas
            {
                get
                {
                    // Created empty on first access and kept for the life of this instance.
                    if (this._imageMapAreas == null)
                    {
                        this._imageMapAreas = new Collection<ImageMapArea>();
                    }
                    return this._imageMapAreas;
                }
            }

            public IStyle Style
            {
                get
                {
                    // Created through the factory on first access and reused afterwards.
                    return this._style ?? (this._style = this._styleEvaluatorFactory.CreateStyleEvaluator(this._dataPointDefinition.Style, this.ExpressionEvaluator));
                }
            }

            public IMarker Marker
            {
                get
                {
                    var markerDefinition = this._dataPointDefinition.Marker;
                    // Null when the definition has no marker; otherwise a MarkerImpl is built once
                    // and cached.
                    if (markerDefinition == null)
                        return null;

                    return this._marker ?? (this._marker = new MarkerImpl(this._dataPointDefinition.Marker, this.ExpressionEvaluator, this._styleEvaluatorFactory));
                }
            }

            public IDataLabel DataLabel
            {
                get
                {
                    // Built once from the definition's DataLabel and cached.
                    return this._dataLabel ?? (this._dataLabel = new DataLabelImpl(this._dataPointDefinition.DataLabel, this.ExpressionEvaluator, this._styleEvaluatorFactory));
                }
            }

            public IEnumerable<KeyValuePair<string, string>> StyleProperties
            {
                get
                {
                    // Iterates the chart definition's properties rather than the data point's own.
                    // Nothing is evaluated until the sequence is enumerated, and each enumeration
                    // evaluates again.
                    foreach (var prop in this._chartDefinition.Properties)
                    {
                        // Only names that ChartPropertyNames recognizes are yielded.
                        if (!ChartPropertyNames.IsSupported(prop.Name))
                            continue;

                        // A property whose evaluated value is null is skipped rather than yielded
                        // with a null value.
                        string value = this.ExpressionEvaluator.Evaluate(prop.Value)?.ToString();
                        if (value == null)
                            continue;

                        yield return new KeyValuePair<string, string>(prop.Name, value);
                    }
                }
            }

            public bool ShowBeginEndMarkersOnly
            {
                get 
                {
                    return this._dataPointDefinition.ShowBeginEndMarkersOnly;
                }
            }

            #endregion

            private IExpressionEvaluatorService ExpressionEvaluator
            {
                get
                {
                    return this._expressionEvaluator;
                }
            }

            private bool IsActionSpecified 
            { 
                get
                {
                    // A missing definition or action means no action.
                    if (this._dataPointDefinition == null || 
                        this._dataPointDefinition.Action == null)
                    {
                        return false;
                    }

                    // A non-empty bookmark link or hyperlink counts as an action.
                    if (!this._dataPointDefinition.Action.BookmarkLink.IsEmptyString || !this._dataPointDefinition.Action.Hyperlink.IsEmptyString)
                    {
                        return true;
                    }

                    if (this._dataPointDefinition.Action.Drillthrough != null)
                    {
                        return this._dataPointDefinition.Action.Drillthrough.ReportName.IsEmptyString;
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Exposes a marker definition with its style evaluated lazily.
        /// </summary>
        private sealed class MarkerImpl : IMarker
        {
            private readonly Marker _marker;
            private readonly IExpressionEvaluatorService _expressionEvaluator;
            private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

            private IStyle _style;

            public MarkerImpl(Marker marker, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
            {
                // The marker and the evaluator are required; the style factory is not checked
                // here.
                if (marker == null)
                    throw new ArgumentNullException("marker");

                if (expressionEvaluator == null)
                    throw new ArgumentNullException("expressionEvaluator");

                this._marker = marker;
                this._expressionEvaluator = expressionEvaluator;
                this._styleEvaluatorFactory = styleEvaluatorFactory;
            }

            #region IMarker Members

            public MarkerType Type
            {
                get
                {
                    // Converts the model marker type to the extensibility MarkerType through its
                    // byte value.
                    return (MarkerType)(byte)this._marker.Type;
                }
            }

            public IStyle Style
            {
                get
                {
                    // Created through the factory on first access and reused afterwards.
                    return this._style ?? (this._style = this._styleEvaluatorFactory.CreateStyleEvaluator(this._marker.Style, this._expressionEvaluator));
                }
            }

            public Length Size
            {
                get
                {
                    // Returned as stored, without expression evaluation.
                    return this._marker.Size;
                }
            }

            #endregion
        }
        #endregion
    }
}
