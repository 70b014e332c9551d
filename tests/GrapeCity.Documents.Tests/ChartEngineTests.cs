using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Threading.Tasks;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using NumberExtension = GrapeCity.DataVisualization.TypeScript.NumberExtension;
using StringExtension = GrapeCity.DataVisualization.TypeScript.StringExtension;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class ChartEngineTests
    {
        /// <summary>
        /// Stands in for a chart interface: a call named in the results answers with that value, a call
        /// that returns an interface answers with another stand-in, a list or array comes back empty, and
        /// any other call gets its type's default.
        /// </summary>
        private sealed class Fake : RealProxy
        {
            private readonly Dictionary<string, object> _results;

            private Fake(Type type, Dictionary<string, object> results) : base(type)
            {
                _results = results ?? new Dictionary<string, object>();
            }

            public static T Of<T>(Dictionary<string, object> results = null) => (T)Make(typeof(T), results);

            private static object Make(Type type, Dictionary<string, object> results) => new Fake(type, results).GetTransparentProxy();

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                if (!_results.TryGetValue(call.MethodName, out var result))
                {
                    result = call.MethodName == "queryInterface" ? GetTransparentProxy()
                        : type.IsInterface ? Make(type, null)
                        : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0)
                        : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(type)
                        : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

 string LineChart = @"{
            ""config"": { ""header"": { ""title"": ""Monthly sales"" } },
            ""data"": [ { ""name"": ""sales"", ""values"": [
                { ""month"": ""Jan"", ""amount"": 3 }, { ""month"": ""Feb"", ""amount"": 5 }, { ""month"": ""Mar"", ""amount"": 2 } ] } ],
            ""plots"": [ { ""name"": ""p1"", ""type"": ""lineCartesian"", ""data"": ""sales"",
                ""encodings"": { ""values"": [ { ""field"": ""amount"" } ], ""category"": { ""field"": ""month"" } } } ]
        }";

        [Fact]
        public void ChartOptionsAreReadFromJson()
        {
            var option = new _DvOption(JsonDocument.Parse(LineChart).RootElement);

            var plot = Assert.Single(option.plots);
            Assert.Equal("lineCartesian", plot.type);
            Assert.Equal("sales", plot.data);
            Assert.Equal("month", plot.encodings.category.field);
            Assert.Single(plot.encodings.values);
            Assert.Equal("Monthly sales", option.config.header.title);

            var data = Assert.Single(option.data);
            Assert.Equal("sales", data.name);
            Assert.Equal(3, data.values.Count);
            var feb = (IDictionary<string, object>)data.values[1];
            Assert.Equal("Feb", feb["month"]);
        }

        [Fact]
        public void BaseLineNextToItsOpenEndsStaysAtTheBaseValue()
        {
            var baseLine = new _BaseLine(null, 2);
            baseLine._mergeBaseLinePoints(new List<IPoint> { new _Point(1, 3), new _Point(2, 5) });

            var points = baseLine._getDataPointsOnBaseLine(0, 3);

            Assert.Equal(new[] { 0.0, 1, 1, 2, 2, 3 }, points.Select(p => p.x));
            Assert.Equal(new[] { 2.0, 2, 3, 5, 2, 2 }, points.Select(p => p.y));
        }

        [Fact]
        public void RoundedRectangleCornersAreSampledAlongTheCurve()
        {
            var corner = new _BorderRadiusValueOption
            {
                topLeft = _ValueOptionExtension._pixelValueOption(10),
                topRight = _ValueOptionExtension._pixelValueOption(10),
                bottomRight = _ValueOptionExtension._pixelValueOption(10),
                bottomLeft = _ValueOptionExtension._pixelValueOption(10),
            };
            var radius = new _BorderRadiusOption { horizontalRadius = corner, verticalRadius = corner };

            var outline = _BorderRadiusExtension._createPtsFromBorderRadiusRect(0, 0, 100, 100, radius, 68);

            // one point per edge and sixteen per corner
            Assert.Equal(68, outline._xs.Count);
            // the top-right corner bulges out past the straight cut from (90, 0) to (100, 10)
            Assert.Contains(Enumerable.Range(0, outline._xs.Count), i => outline._xs[i] > 90 && outline._xs[i] - 90 - outline._ys[i] > 1);
        }

        private static _Linear Line(double intercept, double slope)
        {
            var line = new _Linear();
            line.setCoefficients(new List<double> { intercept, slope });
            return line;
        }

        [Fact]
        public void TrendlineOverACategoryAxisWithoutRangeKeepsItsPointsInsteadOfHanging()
        {
            var definition = Fake.Of<ICartesianPlotDefinition>(new Dictionary<string, object> { ["_getAxisMode"] = AxisMode.category });
            var plot = Fake.Of<ICartesianPlotView>(new Dictionary<string, object> { ["_getCartesianPlotDefinition"] = definition });
            var axis = Fake.Of<IAxisView>(new Dictionary<string, object> { ["get__scaleModel"] = new _AxisScaleModel() });
            var group = Fake.Of<ICartesianGroupView>(new Dictionary<string, object> { ["_xAxisView"] = axis, ["_getCartesianPlotView"] = plot });

            var run = Task.Run(() => new CartesianFunctionalPointInterpolator(Line(0, 1), group)
                .interpolate(new List<double> { 0, 1 }, new List<double> { 0, 1 }));

            Assert.True(run.Wait(5000));
            Assert.Equal(new[] { 0.0, 1 }, run.Result._xs);
        }

        [Fact]
        public void TrendlineOnALogAxisIsInterpolatedPastAZeroFirstX()
        {
            var line = new FunctionalSimpleInterpolator(Line(1, 1), 20, 10)
                .interpolate(new List<double> { 0, 1, 10 }, new List<double> { 1, 2, 11 });

            // 17 points to spare, all between 1 and 10: 16 steps of a seventeenth of a decade
            Assert.Equal(19, line._xs.Count);
        }

        [Fact]
        public void ExcelAxisOfWidelySpreadDataOfOneSignStopsAtZero()
        {
            Assert.Equal(0, ExcelLinearAxisScalePolicyPlugin.defaultPlugin.calculateMinMax(1, 100)._min);
            Assert.Equal(0, ExcelLinearAxisScalePolicyPlugin.defaultPlugin.calculateMinMax(-100, -1)._max);
        }

        [Fact]
        public void MaxAndMinAggregatesPickTheLargestAndSmallestNumber()
        {
            var items = new List<object> { 3.0, 7.0, 5.0 };

            Assert.Equal(7.0, (double)_CompareAggregate._maxAggregate._aggregate(items, null));
            Assert.Equal(3.0, (double)_CompareAggregate._minAggregate._aggregate(items, null));
        }

        [Fact]
        public void AggregateWithoutGroupbyAddsItsRowAtTheEnd()
        {
            var data = Assert.Single(new _DvOption(JsonDocument.Parse(LineChart).RootElement).data);
            var dataSources = new _DataSourceDictionary();
            dataSources._add(new _ItemsDataSource(data.values, null, new _DataSchemaBuilder()._buildDataSchema(data.values, data)));
            var transform = Fake.Of<IAggregateTransformOption>(new Dictionary<string, object>
            {
                ["get_names"] = null,
                ["get_groupby"] = null,
                ["get_aggregate"] = new List<IAggregateOption> { new _AggregateOption { op = Aggregate.Sum, field = "amount", outputAs = "total" } },
                ["get_concat"] = new _ConcatOption { type = ConcatType.End },
            });

            _AggregateDataSourceTransformPlugin._defaultPlugin.transform(dataSources, transform);

            var items = dataSources._dataSources[0]._items;
            Assert.Equal(4, items.Count);
            Assert.Equal(10.0, (double)((Dictionary<string, DataValueType>)items[3])["total"]);
        }

        [Fact]
        public void StringSearchesStartAtTheGivenIndexAndAnEmptySeparatorSplitsIntoCharacters()
        {
            Assert.Equal(3, StringExtension.indexOf("abcabc", "a", 1));
            Assert.Equal(0, StringExtension.lastIndexOf("abcabc", "a", 2));
            Assert.Equal("Xabc", StringExtension.replace("abc", "", "X"));
            Assert.Equal(new List<string> { "a", "b", "c" }, StringExtension.split("abc", ""));
        }

        [Fact]
        public void NumbersAreFixedToTheGivenNumberOfDecimals()
        {
            Assert.Equal("3.14", NumberExtension.toFixed(3.14159, 2));
            Assert.Equal("3", NumberExtension.toFixed(2.5, 0));
        }

        [Fact]
        public void ClusterLabelsAreBuiltForBarPlotsOnly()
        {
            IPlotDefinition Plot(string type) => Fake.Of<IPlotDefinition>(new Dictionary<string, object> { ["_getType"] = type });
            var text = new _PlotConfigTextOption { scope = "belrovan" };
            var plugin = new _ConfigPluginOption { arguments = new _BELROVANDataLabelOption { scope = "belrovan" } };

            Assert.IsType<_BelrovanBarCartesianClusterDataLabelDefinition>(BELROVANClusterLabelPlugin.defaultPlugin._buildDataLabelDefinition(Plot("stackedbar"), text, plugin));
            Assert.Null(BELROVANClusterLabelPlugin.defaultPlugin._buildDataLabelDefinition(Plot("line"), text, plugin));
        }

        [Fact]
        public void SwappedBarFloatingLabelsAreBuiltForCartesianPlots()
        {
            IPlotDefinition Plot(AxisMode mode) => Fake.Of<IPlotDefinition>(new Dictionary<string, object>
                { ["_getType"] = "", ["get__plotConfigOption"] = new _PlotConfigOption { swapAxes = true, axisMode = mode } });
            // the scope setter turns "" into "None", so the plugin's empty scope is set directly
            var text = new _PlotConfigTextOption();
            text._setScope("");
            var floating = new _BELROVANSwappedBarFloatingDataLabelOption();
            floating._setScope("");
            var plugin = new _ConfigPluginOption { arguments = floating };

            Assert.IsType<_BelrovanSwappedBarFloatingDataLabelDefinition>(BELROVANSwappedBarFloatingDataLabelPlugin.defaultPlugin._buildDataLabelDefinition(Plot(AxisMode.Cartesian), text, plugin));
            Assert.Null(BELROVANSwappedBarFloatingDataLabelPlugin.defaultPlugin._buildDataLabelDefinition(Plot(AxisMode.Radial), text, plugin));
        }

        [Fact]
        public void TrendlineExpressionTextNamesEachFontOfItsList()
        {
            var trendlineStyle = _StyleUtility._buildStyle();
            trendlineStyle.stroke = new _CssColor("red");
            var overlay = Fake.Of<ITrendlineCartesianOverlayView>(new Dictionary<string, object> { ["_getDefaultStyle"] = trendlineStyle });
            var trendline = new _CartesianFunctionalTrendlineOverlayItemView(overlay, null, new _CartesianOverlayDataSlice(null, null), null, null);

            var style = BelrovanTrendlineExpressionTextStylePolicyPlugin.defaultPlugin._getTextStyle(null, trendline);

            Assert.Equal(new[] { "Segoe UI", "Arial", "sans-serif" }, style.fontFamily.Split(',').Select(f => f.Trim()));
        }

        [Fact]
        public void AxisCategoryModelListsItsCategoryValues()
        {
            var view = new _CartesianCategoryValueView(new DataValueType("Jan"), null, new List<IPointView>(), null, 0);

            var model = new _AxisCategoryModel(new List<ICategoryValueView> { view });

            Assert.Same(view, Assert.Single(model.categoryValues));
        }

        private class FixedSizeTextEngine : BaseRenderEngine
        {
            public readonly List<IPoint> Drawn = new List<IPoint>();
            public override ISize measureString(string s) => new _Size(10 * s.Length, 12);
            public override void drawString(string s, double x, double y, IRegion clipping = null, IMatrix transform = null) => Drawn.Add(new _Point(x, y));
            protected override IRenderEngineApi _renderEngineApi() => null;
        }

        private class DrawnTextView : _TextView
        {
            public DrawnTextView(string text, HAlign hAlign, VAlign vAlign) : base(null, text, hAlign: hAlign, vAlign: vAlign) { }
            public void Draw(IRender render) => _renderInnerContent(render, _getRectangle(), null);
        }

        [Theory]
        [InlineData(HAlign.Left, VAlign.Top, 20, 30)]
        [InlineData(HAlign.Center, VAlign.Middle, 20 + (200 - 30) / 2, 30 + (100 - 12) / 2)]
        public void TextViewPlacesItsLineByTheAlignment(HAlign hAlign, VAlign vAlign, double left, double top)
        {
            var engine = new FixedSizeTextEngine();
            var render = new _Render(engine);
            var view = new DrawnTextView("abc", hAlign, vAlign);

            view._measure(render, new _Size(200, 100));
            view._layout(render, new _Rectangle(20, 30, 200, 100), null);
            view.Draw(render);

            // the line is drawn from its baseline, one line height (12) below its top
            var at = Assert.Single(engine.Drawn);
            Assert.Equal(left, at.x);
            Assert.Equal(top + 12, at.y);
        }

        [Fact]
        public void PlainGradientStringsAreReadAsGradients()
        {
            var linear = Assert.IsAssignableFrom<ILinearGradientOption>(_ColorOptionConverterUtility._toColorOptionFromString("linear-gradient(90deg, red, blue)"));
            Assert.Equal(90, linear.angle);

            Assert.IsAssignableFrom<IRadialGradientOption>(_ColorOptionConverterUtility._toColorOptionFromString("radial-gradient(circle, red, blue)"));
        }

        [Fact]
        public void DiamondSymbolFillsEachQuarterAroundItsCentre()
        {
            var symbol = (DiamondSymbol)new DiamondSymbolDefinition().createSymbol(new _Rectangle(0, 0, 10, 10), null);

            Assert.True(((_PolygonShape)symbol.diamond)._contains(new _Point(7, 3)));
            Assert.True(((_PolygonShape)symbol.diamond)._contains(new _Point(3, 7)));
        }

        [Fact]
        public void TriangleSymbolIsEquilateral()
        {
            var symbol = (TriangleSymbol)new TriangleSymbolDefinition().createSymbol(new _Rectangle(0, 0, 10, 10), null);

            var points = symbol.triangle.points;
            Assert.Equal(10, System.Math.Sqrt(System.Math.Pow(points[1].x - points[0].x, 2) + System.Math.Pow(points[1].y - points[0].y, 2)), 6);
            Assert.Equal(10, points[2].x - points[1].x, 6);
        }

        [Fact]
        public void TriangleSymbolRotatesByTheGivenDegrees()
        {
            var symbol = (TriangleSymbol)new TriangleSymbolDefinition().createSymbol(new _Rectangle(0, 0, 10, 10), null, 30);

            Assert.Equal(System.Math.Cos(System.Math.PI / 6), symbol.matrix.values[0], 6);
            Assert.Equal(0.5, symbol.matrix.values[1], 6);
        }

        [Fact]
        public void XSymbolRotatesByTheGivenDegrees()
        {
            var symbol = (XSymbol)new XSymbolDefinition().createSymbol(new _Rectangle(0, 0, 10, 10), null, 30);

            Assert.Equal(System.Math.Cos(System.Math.PI / 6), symbol.matrix.values[0], 6);
            Assert.Equal(0.5, symbol.matrix.values[1], 6);
        }

        [Fact]
        public void VerticalDirectionProjectsOntoTheYValue()
        {
            Assert.Equal(4, Vector.vertical().dot(new Vector(3, 4)));
            Assert.Equal(new _Point(2, 9).y, Vector.endPoint(new _Point(2, 4), Vector.vertical(), 5).y);
        }

        [Fact]
        public void PolarViewRadiusIsHalfTheShorterSideOfThePlot()
        {
            var view = new _PolarCoordinateSystemView<IPolarCoordinateSystemDefinition>(null,
                new _PolarCoordinateSystemDefinition(Fake.Of<IPlotListLayoutDefinition>(), _PolarCoordinateSystemDefinition._type, null, null));

            view._layout(new _Render(null), new _Rectangle(0, 0, 200, 100), null);

            Assert.Equal(50, view._getRadius());
        }

        [Fact]
        public void DonutStartingBeforeZeroContainsPointsJustBelowZero()
        {
            // the sector runs from straight up (-pi/2) to the right (0), screen y growing down
            var donut = new _DonutShape(new _Point(0, 0), 10, 0, -Math.PI / 2, Math.PI / 2);

            Assert.True(donut._contains(new _Point(5, -1)));
            Assert.False(donut._contains(new _Point(-5, -1)));
        }

        [Fact]
        public void PolarAreaHitAngleRunsClockwiseFromTheTop()
        {
            var view = FormatterServices.GetUninitializedObject(typeof(_AreaCartesianSeriesView));
            var axisLength = typeof(_AreaCartesianSeriesView).GetMethod("_computePointAxisLength", BindingFlags.NonPublic | BindingFlags.Instance);

            // just right of the top, then straight right, then straight left of the centre
            Assert.Equal(0.1, (double)axisLength.Invoke(view, new object[] { 0.0, 0.0, new _Point(Math.Sin(0.1), -Math.Cos(0.1)) }), 6);
            Assert.Equal(Math.PI / 2, (double)axisLength.Invoke(view, new object[] { 0.0, 0.0, new _Point(1, 0) }), 6);
            Assert.Equal(1.5 * Math.PI, (double)axisLength.Invoke(view, new object[] { 0.0, 0.0, new _Point(-1, 0) }), 6);
        }

        [Fact]
        public void LegendColumnsTakeTheSizeOfAColumnAfterAnEntryIsInsertedAtItsFront()
        {
            var columns = new LegendItemLayoutColumns(true, Position.Right);
            var column = new LegendItemLayoutColumn(columns);
            columns.push(column);
            var view = Fake.Of<ILegendItemView>();

            column.push(new _LegendItemLayoutRect(new _Size(10, 10), view));
            column.insert(new _LegendItemLayoutRect(new _Size(30, 20), view));

            Assert.Equal(column.width, columns.width);
            Assert.Equal(column.height, columns.height);
            Assert.Equal(30, columns.height);
        }

        [Theory]
        [InlineData(Placement.Left, 0, 25)]
        [InlineData(Placement.Right, 100, 25)]
        [InlineData(Placement.Top, 50, 0)]
        [InlineData(Placement.Bottom, 50, 50)]
        public void RectangleAnnotationIsAnchoredOnThePlacedSide(Placement placement, double x, double y)
        {
            var pointView = Fake.Of<ISymbolCartesianPointView>(new Dictionary<string, object> { ["_getRectangle"] = new _Rectangle(0, 0, 100, 50), ["_isVisible"] = true });
            var annotation = Fake.Of<IAnnotationPosition>(new Dictionary<string, object> { ["get_position"] = AnnotationPosition.Inside, ["get_placement"] = placement });
            var agent = new _RectangleCartesianViewPointAttachmentAgent<ISymbolCartesianPointView>(pointView);

            var info = agent.pointAttachmentInfo(annotation);

            Assert.Equal(x, info.point.x);
            Assert.Equal(y, info.point.y);
        }

        [Fact]
        public void RadialParallelAreaWithoutPointsDrawsNothing()
        {
            var view = new LaidOutRadialParallelArea();

            view.LayOutAndDraw(Fake.Of<IRender>());
        }

        private sealed class LaidOutRadialParallelArea : _AreaRadialParallelSeriesView
        {
            public LaidOutRadialParallelArea() : base(Fake.Of<IAreaRadialParallelPlotView>(), Fake.Of<IParallelSeriesDataModel>())
            {
            }

            public void LayOutAndDraw(IRender render)
            {
                var context = Fake.Of<IRenderContext>();
                this._layoutContent(render, new _Rectangle(0, 0, 100, 100), context);
                this._drawView(render, context);
            }
        }
    }
}
