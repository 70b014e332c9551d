/*
 * Turns section-report chart controls into page-report chart data regions and gathers what that
 * conversion produces. ConvertChartsAndGetDatasources builds each chart with the newer or the
 * classic model, as Config chooses, and then asks ChartPropertyConverter for a data source. When
 * that source is not a stub, the chart is bound to its data set, and fields taken from the series
 * members are added to that set. All charts share one ConvertedImages list, which collects the
 * backdrop images.
 */
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.Linq;
using ChartArea = GrapeCity.QuaveRen.Chart.ChartArea;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;
using Field = GrapeCity.QuaveRen.PageReportModel.Field;
using Label = GrapeCity.QuaveRen.SectionReportModel.Label;

namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
	static class ChartConverter
	{
		/// <summary>
		/// Returns the distinct field names that the series' X members and comma-separated Y
		/// members refer to, in first-seen order. Empty names and report parameters are skipped.
		/// </summary>
		private static IEnumerable<string> ExtractDataSetFieldsFromChart(ChartControl srChart)
		{
			var toBeAdded = new List<string>();
			var dset = new List<string>();
			foreach (Series item in srChart.Series)
			{
				if (item.ValueMemberX != null)
					dset.AddRange(PropertyConverter.GetFieldNamesFromExpression(item.ValueMemberX));
				if (item.ValueMembersY != null)
					foreach (var yvalue in item.ValueMembersY.Split(','))
						dset.AddRange(PropertyConverter.GetFieldNamesFromExpression(yvalue));
			}

			foreach (var field in dset)
			{
				if (string.IsNullOrEmpty(field) || PropertyConverter.DataFieldIsReportParameter(field)) continue;
				var fieldtoBeAdded = field;
				if (PropertyConverter.DataFieldIsXpathParameter(field))
					fieldtoBeAdded = field.Substring(field.Contains('/') ? field.IndexOf('/') + 1 : "xpath:".Length);;

				// The duplicate check is an exact, case-sensitive match against the names kept so
				// far.
				if (!toBeAdded.Any(field1 => field1.Equals(fieldtoBeAdded)))
					toBeAdded.Add(fieldtoBeAdded);
			}
			return toBeAdded;
		}

		internal static ChartConversionResult ConvertChartsAndGetDatasources(IEnumerable<ChartControl> chartControls,
			Config config)
		{
			var result = new ChartConversionResult();
			foreach (var srChart in chartControls)
			{
				// Both builders add any backdrop images to the shared result list.
				var chart = config.UseNewChart
					? ConvertToDVChart(srChart, result.ConvertedImages, config)
					: ConvertToClassicChart(srChart, result.ConvertedImages, config);

				var converter = ChartPropertyConverter.ConvertDataSource(srChart);

				// A null or stub source is not recorded, and the chart is left without a
				// DataSetName.
				if (converter != null && !DataSourceConverter.DataSourceIsStub(converter.DataSource))
				{
					result.ConvertedDataSources.Add(converter);

					chart.DataSetName = converter.DataSet.Name;

					foreach (var field in ExtractDataSetFieldsFromChart(srChart))
					{
						// Fields are appended without checking for names the data set already
						// holds.
						converter.DataSet.Fields.Add(new Field(field, field, ExpressionInfo.EmptyString));
					}
				}

				// Keyed by the source control, so passing the same control twice makes
				// Dictionary.Add throw.
				result.ConvertedCharts.Add(srChart, chart);
			}
			return result;
		}

		internal sealed class ChartConversionResult
		{
			internal List<DataSourceConverter.DataSourceConversionResult> ConvertedDataSources { get; }

			internal Dictionary<ARControl, ReportItem> ConvertedCharts { get; }
			
			internal List<EmbeddedImage> ConvertedImages { get; }

			internal ChartConversionResult()
			{
				ConvertedDataSources = new List<DataSourceConverter.DataSourceConversionResult>();
				ConvertedCharts = new Dictionary<ARControl, ReportItem>();
				ConvertedImages = new List<EmbeddedImage>();
			}
		}

		public class Config
		{
			/// <summary>
			/// Width-based arrangement applies only when the target type is Rdl.
			/// </summary>
			public bool ArrangeByWidth => Type == ReportType.Rdl;
			public ReportType Type;
			public Length Width;
			public bool UseNewChart;
			public bool IsXmlDatasource;
		}

		private static DataRegion ConvertToClassicChart(ChartControl srChart, IList<EmbeddedImage> images, Config config)
		{
			var chart = new PageReportModel.Chart();
			PropertyConverter.ConvertCommonProperties(srChart, chart, config.Width, config.ArrangeByWidth);
			ChartPropertyConverter.ConvertSeries(chart, srChart, config.IsXmlDatasource);
			// Reads only the first chart area, so the control must have at least one.
			ChartPropertyConverter.ConvertChartAreaBackground(chart.PlotArea, srChart.ChartAreas[0].WallXY);
			ChartPropertyConverter.ConvertChartSeriesLine(chart.PlotArea.SeriesLineStyle,
													srChart.ChartAreas[0].SeriesLine);
			ChartPropertyConverter.ConvertBackdrop(chart.Style, srChart.Backdrop, images);
			ChartPropertyConverter.ConvertChartBorder(chart.Style, srChart.ChartBorder);
			// The classic model takes only the first title, or null when there are no titles.
			ChartPropertyConverter.ConvertChartTitle(chart.Title, srChart.Titles.Count > 0 ? srChart.Titles[0] : null);
			ChartPropertyConverter.Convert3D(chart.ThreeDProperties, srChart);
			return chart;
		}

		private static DataRegion ConvertToDVChart(ChartControl srChart, IList<EmbeddedImage> images, Config config)
		{
			var chart = new PageReportModel.DV.Chart();
			var titles = srChart.Titles.Cast<GrapeCity.QuaveRen.Chart.Title>().ToList();
			// The header comes from the first top-docked title and the footer from the last
			// bottom-docked title. Titles docked anywhere else are dropped.
			ChartPropertyConverter.ConvertChartTitle(chart.Header, titles.FirstOrDefault(title => title.Docking == DockType.Top));
			ChartPropertyConverter.ConvertChartTitle(chart.Footer, titles.LastOrDefault(title => title.Docking == DockType.Bottom));
			PropertyConverter.ConvertCommonProperties(srChart, chart, config.Width, config.ArrangeByWidth);
			ChartPropertyConverter.ConvertBackdrop(chart.Style, srChart.Backdrop, images);
			// No image list is passed here, so an image on the plot-area wall is not collected
			// into the result.
			ChartPropertyConverter.ConvertBackdrop(chart.PlotArea.Style, srChart.ChartAreas[0].WallXY.Backdrop, null);
			ChartPropertyConverter.ConvertChartBorder(chart.Style, srChart.ChartBorder);
			ChartPropertyConverter.ConvertSeries(chart, srChart, config);
			return chart;
		}
	}
}
