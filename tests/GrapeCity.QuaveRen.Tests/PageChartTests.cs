using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The classic chart of a page report: laid out with the page and drawn through the GDI+ back end
	/// (the graphical renderer's chart branch and the chart engine).
	/// </summary>
	public class PageChartTests
	{
		private const string Rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <DataSources><DataSource Name=""Orders""><ConnectionProperties><DataProvider>CSV</DataProvider>
    <ConnectString>Path=orders.csv;Locale=en-US;TextQualifier="";ColumnsSeparator=,;RowsSeparator=&#xD;&#xA;;HasHeaders=True;Columns=Customer,Amount(Float)</ConnectString>
  </ConnectionProperties></DataSource></DataSources>
  <DataSets><DataSet Name=""OrderLines""><Query><DataSourceName>Orders</DataSourceName></Query>
    <Fields><Field Name=""Customer""><DataField>Customer</DataField></Field><Field Name=""Amount""><DataField>Amount</DataField></Field></Fields>
  </DataSet></DataSets>
  <Body><ReportItems>
    <Chart Name=""AmountChart""><DataSetName>OrderLines</DataSetName><Type>Column</Type><Width>4in</Width><Height>2in</Height>
      <CategoryGroupings><CategoryGrouping><DynamicCategories>
        <Grouping Name=""ByCustomer""><GroupExpressions><GroupExpression>=Fields!Customer.Value</GroupExpression></GroupExpressions></Grouping>
        <Label>=Fields!Customer.Value</Label>
      </DynamicCategories></CategoryGrouping></CategoryGroupings>
      <ChartData><ChartSeries><DataPoints><DataPoint><DataValues><DataValue><Value>=Sum(Fields!Amount.Value)</Value></DataValue></DataValues></DataPoint></DataPoints></ChartSeries></ChartData>
    </Chart>
  </ReportItems><Height>2.5in</Height></Body>
  <Width>6.5in</Width>
</Report>";

		private sealed class MemoryLocator : ResourceLocator
		{
			public override Resource GetResource(ResourceInfo resourceInfo) =>
				new Resource(resourceInfo.Name == "orders.csv" ? new MemoryStream(Encoding.UTF8.GetBytes("Customer,Amount\r\nAlice,10\r\nBob,25\r\nBob,5\r\n"))
					: resourceInfo.Name == "costs.csv" ? new MemoryStream(Encoding.UTF8.GetBytes("Customer,Amount,Cost\r\nAlice,10,20\r\nBob,25,15\r\n")) : null, null);
		}

		private sealed class HostConfiguration : Configuration.IConfigurationProvider
		{
			public string Content => string.Empty;
		}

		private static ILayoutArea FindChart(ILayoutArea area) =>
			area.ContentRange?.Owner is IChart ? area : area.Children.Select(FindChart).FirstOrDefault(a => a != null);

		/// <summary>Runs the report, lays it out and draws its chart through GDI+.</summary>
		private static Bitmap DrawChart(string rdlx, out IChart chart)
		{
			using (var report = new PageReport(new StringReader(rdlx)))
			{
				report.ConfigurationProvider = new HostConfiguration();
				report.ResourceLocator = new MemoryLocator();
				// The run starts behind the licence check, with the step Render takes next.
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				using (var metrics = new TextMetricsProvider())
				using (var layout = LayoutEngineFactory.GetLayoutEngine().Layout(run, metrics, PageReportModel.TargetDeviceKind.Paper, InteractivityType.None))
				{
					var area = FindChart(layout.Pages.First().BodyArea);
					chart = (IChart)area.ContentRange.Owner;
					var bitmap = new Bitmap(400, 200);
					using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
					{
						graphics.Clear(Color.White);
						graphics.PageUnit = GraphicsUnit.Point;
						graphics.PageScale = 0.05f; // twips
						graphics.TranslateTransform(-area.Left, -area.Top);
						var context = new GraphicsRenderContext(new TargetDevice(PageReportModel.TargetDeviceKind.Paper, InteractivityType.None, null, true, false),
							GraphicsCanvasFactory.Create(graphics), metrics, RenderersFactory.Instance, null);
						RenderersFactory.Instance.GetRenderer<IGraphicsRenderer>(chart).Render(context, area);
					}
					return bitmap;
				}
			}
		}

		[Fact]
		public void PageChartIsLaidOutAndDrawnThroughTheGdiBackEnd()
		{
			using (var bitmap = DrawChart(Rdlx, out var chart))
			{
				Assert.Equal(2, chart.CategoriesCount); // Alice, Bob
				var drawn = 0;
				for (var x = 0; x < bitmap.Width; x += 2)
					for (var y = 0; y < bitmap.Height; y += 2)
						if (bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
							drawn++;
				Assert.True(drawn > 500, "chart pixels drawn: " + drawn);
			}
		}

		[Fact]
		public void PlainColumnChartDrawsItsSeriesSideBySide()
		{
			// Two series, Plain subtype (the model's default): each category's columns stand side by side, not stacked.
			var rdlx = Rdlx.Replace("orders.csv", "costs.csv").Replace("Columns=Customer,Amount(Float)", "Columns=Customer,Amount(Float),Cost(Float)")
				.Replace("</Fields>", @"<Field Name=""Cost""><DataField>Cost</DataField></Field></Fields>")
				.Replace("</ChartSeries></ChartData>", @"</ChartSeries><ChartSeries><DataPoints><DataPoint><DataValues><DataValue><Value>=Sum(Fields!Cost.Value)</Value></DataValue></DataValues></DataPoint></DataPoints></ChartSeries></ChartData><Legend><Visible>false</Visible></Legend>");
			using (var bitmap = DrawChart(rdlx, out _))
			{
				// The two series' fill colours: the commonest coloured (not grey) pixels.
				var pixels = Enumerable.Range(0, bitmap.Width).SelectMany(x => Enumerable.Range(0, bitmap.Height).Select(y => new { x, c = bitmap.GetPixel(x, y) }))
					.Where(p => p.c.R != p.c.G || p.c.G != p.c.B).ToList();
				var fills = pixels.GroupBy(p => p.c.ToArgb()).OrderByDescending(g => g.Count()).Take(2).Select(g => g.Select(p => p.x).Distinct().ToList()).ToList();
				Assert.Equal(2, fills.Count);
				Assert.All(fills, columns => Assert.True(columns.Count > 10, "columns of a series: " + columns.Count));
				Assert.Empty(fills[0].Intersect(fills[1]));
			}
		}

		[Fact]
		public void ChartPointWithDataLabelDrawsWhenTheFirstPointHasNoMarker()
		{
			// Static categories, one data point each: the first (the series' default style) has an Auto marker
			// and no label, so the series has no marker; the second shows its data label.
			var point = "<DataPoint><DataValues><DataValue><Value>=Sum(Fields!Amount.Value)</Value></DataValue></DataValues>{0}</DataPoint>";
			var start = Rdlx.IndexOf("<DynamicCategories>");
			var rdlx = Rdlx.Remove(start, Rdlx.IndexOf("</CategoryGrouping>") - start)
				.Insert(start, "<StaticCategories><StaticMember><Label>First</Label></StaticMember><StaticMember><Label>Second</Label></StaticMember></StaticCategories>")
				.Replace("<DataPoints><DataPoint><DataValues><DataValue><Value>=Sum(Fields!Amount.Value)</Value></DataValue></DataValues></DataPoint></DataPoints>",
					"<DataPoints>" + string.Format(point, "<Marker><Type>Auto</Type></Marker>") + string.Format(point, "<DataLabel><Visible>true</Visible></DataLabel>") + "</DataPoints>");
			using (var bitmap = DrawChart(rdlx, out var chart))
				Assert.Equal(2, chart.CategoriesCount);
		}

		[Fact]
		public void InterlacedValueAxisDrawsOnAPlotAreaWithATransparentGradient()
		{
			// Both gradient colours transparent: the plot area (the walls) gets no backdrop; the value axis draws strips.
			var rdlx = Rdlx.Replace("</ChartData>", "</ChartData><ValueAxis><Axis><Interlaced>true</Interlaced></Axis></ValueAxis>"
				+ "<PlotArea><Style><BackgroundGradientType>LeftRight</BackgroundGradientType><BackgroundGradientEndColor>Transparent</BackgroundGradientEndColor></Style></PlotArea>");
			using (var bitmap = DrawChart(rdlx, out var chart))
				Assert.Equal(2, chart.CategoriesCount);
		}

		/// <summary>The designer's evaluator: constants only (a field has no value at design time).</summary>
		private sealed class ConstantEvaluator : Expressions.IExpressionEvaluatorService
		{
			public object Evaluate(Enterprise.Data.Expressions.ExpressionInfo expression) => expression.IsConstant ? expression.Expression : null;
			public bool IsValid(Enterprise.Data.Expressions.ExpressionInfo expression) => true;
		}

		/// <summary>The designer site's services the design-time chart reads: the report and its style sheet.</summary>
		private sealed class DesignSite : IServiceProvider
		{
			private readonly PageReport _report;
			private readonly Rendering.IStyleSheetService _styleSheets;

			public DesignSite(PageReport report, Expressions.IExpressionEvaluatorService evaluator)
			{
				_report = report;
				_styleSheets = new Rendering.StyleSheetService(report.Report, report.ResourceLocator, this, evaluator);
			}

			public object GetService(Type serviceType) =>
				serviceType == typeof(PageReport) ? _report : serviceType == typeof(Rendering.IStyleSheetService) ? (object)_styleSheets : null;
		}

		[Fact]
		public void ChartDesignerDrawsTheChartWithSampleDataAndRecordsItsParts()
		{
			using (var report = new PageReport(new StringReader(Rdlx)))
			{
				report.ResourceLocator = new MemoryLocator();
				var definition = report.Report.Body.ReportItems.OfType<PageReportModel.Chart>().Single();
				var evaluator = new ConstantEvaluator();
				// As the chart designer makes it for the design surface (ChartDesigner.DesignTimeChart).
				var type = typeof(PageReport).Assembly.GetType("GrapeCity.QuaveRen.Rendering.Components.Chart.DesignTimeChart", true);
				var designTimeChart = Activator.CreateInstance(type, definition, new DesignSite(report, evaluator), evaluator);
				using (var bitmap = new Bitmap(300, 200))
				{
					using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
						type.GetMethod("Render").Invoke(designTimeChart, new object[] { graphics, new Rectangle(0, 0, 300, 200), Brushes.White, null });
					// The parts the chart surface hit-tests (ChartUI): filled only when drawing succeeded.
					var parts = ((System.Collections.IDictionary)type.GetMethod("GetChartParts").Invoke(designTimeChart, null)).Keys.Cast<string>().ToList();
					Assert.Contains(parts, p => p.StartsWith("PlotArea"));
					var colours = 0;
					for (var x = 0; x < bitmap.Width; x += 2)
						for (var y = 0; y < bitmap.Height; y += 2)
						{
							var pixel = bitmap.GetPixel(x, y);
							if (pixel.R != pixel.G || pixel.G != pixel.B)
								colours++;
						}
					Assert.True(colours > 200, "sample series pixels drawn: " + colours);
				}
			}
		}

		[Fact]
		public void PercentStackedColumnsOfSmallValuesFillTheValueAxis()
		{
			// Sums of 0.1 and 0.3 scale by 1000 and 333 to fill the 100% axis: each column is drawn in full.
			var rdlx = Rdlx.Replace("<Type>Column</Type>", "<Type>Column</Type><Subtype>PercentStacked</Subtype>")
				.Replace("=Sum(Fields!Amount.Value)", "=Sum(Fields!Amount.Value) / 100");
			using (var bitmap = DrawChart(rdlx, out _))
			{
				var coloured = 0;
				for (var x = 0; x < bitmap.Width; x += 2)
					for (var y = 0; y < bitmap.Height; y += 2)
					{
						var pixel = bitmap.GetPixel(x, y);
						if (pixel.R != pixel.G || pixel.G != pixel.B)
							coloured++;
					}
				Assert.True(coloured > 5000, "column pixels drawn: " + coloured);
			}
		}

		[Fact]
		public void UnlabeledSeriesAreNamedByTheirIndexInTheLegend()
		{
			// Two series without a label: the second one's legend text is "Series 2", not a second "Series 1".
			var rdlx = Rdlx.Replace("orders.csv", "costs.csv").Replace("Columns=Customer,Amount(Float)", "Columns=Customer,Amount(Float),Cost(Float)")
				.Replace("</Fields>", @"<Field Name=""Cost""><DataField>Cost</DataField></Field></Fields>")
				.Replace("</ChartSeries></ChartData>", @"</ChartSeries><ChartSeries><DataPoints><DataPoint><DataValues><DataValue><Value>=Sum(Fields!Cost.Value)</Value></DataValue></DataValues></DataPoint></DataPoints></ChartSeries></ChartData>");
			using (var report = new PageReport(new StringReader(rdlx)))
			{
				report.ConfigurationProvider = new HostConfiguration();
				report.ResourceLocator = new MemoryLocator();
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				using (var metrics = new TextMetricsProvider())
				using (var layout = LayoutEngineFactory.GetLayoutEngine().Layout(run, metrics, PageReportModel.TargetDeviceKind.Paper, InteractivityType.None))
				{
					var chart = (IChart)FindChart(layout.Pages.First().BodyArea).ContentRange.Owner;
					// The chart engine's builder, as the graphical renderer makes it for a page chart.
					var assembly = typeof(PageReport).Assembly;
					var data = Activator.CreateInstance(assembly.GetType("GrapeCity.QuaveRen.Rendering.Components.Chart.CoreChartData", true),
						BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { chart }, null);
					var builder = Activator.CreateInstance(assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.ChartProviders", true), chart, data, null);
					var provider = builder.GetType().GetMethod("CreateSeriesPointStyleProvider", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(builder, new object[] { ChartType.Column, ChartSubtype.Plain, 1 });
					var style = provider.GetType().GetProperty("DefaultStyle").GetValue(provider);
					var seriesStyle = style.GetType().GetProperty("SeriesStyle").GetValue(style);
					Assert.Equal("Series 2", seriesStyle.GetType().GetProperty("LegendText").GetValue(seriesStyle));
				}
			}
		}

		// A half-transparent backdrop keeps its colour when another of its settings changes.
		[Fact]
		public void BackdropAlphaIsAppliedOnce()
		{
			var type = typeof(PageReport).Assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.Backdrop2", true);
			var backdrop = Activator.CreateInstance(type, Color.Red, (byte)128);
			var painted = (Color)type.GetProperty("Color").GetValue(backdrop);
			type.GetProperty("Color2").SetValue(backdrop, Color.Blue);
			Assert.Equal(painted, (Color)type.GetProperty("Color").GetValue(backdrop));
		}

		[Fact]
		public void ThreeDMatrixThatSwapsYAndZIsItsOwnInverse()
		{
			// The second pivot of this matrix is zero: the inverse needs a row swap there. The chart engine's matrix as well.
			foreach (var name in new[] { "GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Matrix3d", "GrapeCity.QuaveRen.Chart.Rendering.Matrix4" })
			{
				var type = typeof(PageReport).Assembly.GetType(name, true);
				var swap = Activator.CreateInstance(type, new object[] { new float[] { 1, 0, 0, 0, 0, 0, 1, 0, 0, 1, 0, 0, 0, 0, 0, 1 } });
				var inverse = type.GetMethod("Inverse").Invoke(swap, null);
				Assert.Equal(new[] { 0f, 1f, 1f, 0f }, new[] { "M22", "M23", "M32", "M33" }.Select(n => (float)type.GetProperty(n).GetValue(inverse)));
			}
		}

		[Fact]
		public void MapSizeRuleOfThreeElementsEndsAtItsEndSize()
		{
			// No data value: one size per element, spread from the default 5pt to the default 30pt, as two elements get.
			var type = typeof(PageReport).Assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.MapSizeSequence", true);
			var elements = new object[] { "a", "b", "c" };
			var rule = Activator.CreateInstance(type, new PageReportModel.MapSizeRule(), elements, new ConstantEvaluator());
			Assert.Equal(new[] { 5.0, 17.5, 30.0 }, elements.Select(e => Math.Round(((PageReportModel.Length)type.GetMethod("GetValue").Invoke(rule, new[] { e })).ToPoints(), 2)));
		}

		[Fact]
		public void ThickWallsKeepTheThreeDPlotInsideItsArea()
		{
			// Walls at their full thickness: the plot still keeps its 240-twip (16 px) margin at the top, its columns not cut.
			var rdlx = Rdlx.Replace("</ChartData>", "</ChartData><Legend><Visible>false</Visible></Legend><ThreeDProperties><Enabled>true</Enabled>"
				+ "<ProjectionMode>Orthographic</ProjectionMode><Rotation>20</Rotation><Inclination>20</Inclination><WallThickness>100</WallThickness></ThreeDProperties>");
			using (var bitmap = DrawChart(rdlx, out _))
			{
				var top = Enumerable.Range(0, bitmap.Height).First(y => Enumerable.Range(0, bitmap.Width).Any(x => bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb()));
				Assert.True(top >= 15, "first drawn row: " + top);
			}
		}

		[Fact]
		public void SmallPieChartDrawsItsSlices()
		{
			// A pie a quarter inch square, no legend: its radius is under 200 twips, and its slices are still drawn.
			var rdlx = Rdlx.Replace("<Type>Column</Type><Width>4in</Width><Height>2in</Height>", "<Type>Pie</Type><Width>0.25in</Width><Height>0.25in</Height>")
				.Replace("</ChartData>", "</ChartData><Legend><Visible>false</Visible></Legend>");
			using (var bitmap = DrawChart(rdlx, out _))
			{
				var coloured = 0;
				for (var x = 0; x < bitmap.Width; x++)
					for (var y = 0; y < bitmap.Height; y++)
					{
						var pixel = bitmap.GetPixel(x, y);
						if (pixel.R != pixel.G || pixel.G != pixel.B)
							coloured++;
					}
				Assert.True(coloured > 100, "slice pixels drawn: " + coloured);
			}
		}

		[Fact]
		public void FunnelChartWithAStylePropertyOfNoValueDrawsItsSlices()
		{
			// A funnel's supported chart property whose expression gives no value: the funnel keeps that default.
			var rdlx = Rdlx.Replace("<Type>Column</Type>", "<Type>Funnel</Type>").Replace("</ChartData>", "</ChartData><Legend><Visible>false</Visible></Legend>"
				+ "<dd:Properties xmlns:dd=\"http://schemas.datadynamics.com/reporting/2005/02/reportdefinition\"><dd:Property dd:Name=\"NeckWidth\">=Nothing</dd:Property></dd:Properties>");
			using (var bitmap = DrawChart(rdlx, out _))
			{
				var coloured = 0;
				for (var x = 0; x < bitmap.Width; x += 2)
					for (var y = 0; y < bitmap.Height; y += 2)
					{
						var pixel = bitmap.GetPixel(x, y);
						if (pixel.R != pixel.G || pixel.G != pixel.B)
							coloured++;
					}
				Assert.True(coloured > 200, "slice pixels drawn: " + coloured);
			}
		}
	}
}
