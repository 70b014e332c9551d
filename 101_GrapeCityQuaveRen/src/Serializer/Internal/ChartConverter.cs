/*
 * Converts section report chart controls into page report charts and gathers the data sources they
 * need. For each chart, ConvertChartsAndGetDatasources picks the classic or the DV converter from
 * the options, then asks ChartConverter2 for a data source. When one is returned and is not a
 * stub, the chart is bound to its data set, and field names taken from the series members are
 * added to that set. One ConversionResult collects the data sources, the converted charts keyed by
 * their source control, and the embedded images that both converters add to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal static class ChartConverter
	{
		/// <summary>
		/// Gathers field names from each series' ValueMemberX and from every comma-separated entry
		/// of ValueMembersY, so yFields holds both X and Y names. Empty names and report parameters
		/// are dropped, xpath parameters are trimmed, and duplicates are removed with an ordinal
		/// comparison, keeping first-seen order.
		/// </summary>
		private static IEnumerable<string> ExtractDataSetFieldsFromChart(ChartControl srChart)
		{
			var fields = new List<string>();
			var yFields = new List<string>();
			foreach (Series series in srChart.Series)
			{
				if (series.ValueMemberX != null)
					yFields.AddRange(ReportConverter.GetFieldNamesFromExpression(series.ValueMemberX));
				if (series.ValueMembersY == null) continue;
				var memberListY = series.ValueMembersY.Split(',');
				for (var i = 0; i < memberListY.Length; i++)
				{
					var memberY = memberListY[i];
					yFields.AddRange(ReportConverter.GetFieldNamesFromExpression(memberY));
				}
			}

			foreach (var rawField in yFields)
			{
				if (string.IsNullOrEmpty(rawField)) continue;
				if (ReportConverter.DataFieldIsReportParameter(rawField)) continue; //Skip this field if it is actually a parameter

				string toBeAdded;
				if (ReportConverter.DataFieldIsXpathParameter(rawField))
				{
					// Removes the text up to and including the first '/', or, when there is no
					// '/', the first six characters (the length of "xpath:"). For example,
					// "xpath:/a/b" has '/' at index 6, so the result is "a/b".
					toBeAdded = rawField.Substring(rawField.Contains('/') ? rawField.IndexOf('/') + 1 : "xpath:".Length);
				}
				else
				{
					toBeAdded = rawField;
				}

				if (fields.Any(field => field.Equals(toBeAdded))) continue;

				fields.Add(toBeAdded);
			}

			return fields;
		}

		internal static ConversionResult ConvertChartsAndGetDatasources(IEnumerable<ChartControl> chartControls, ConversionOptions config)
		{
			var convertedResources = new ConversionResult();

			foreach (var srChart in chartControls)
			{
				DataRegion pdChart;

				// Both converters append embedded images to the shared ConvertedImages list, so
				// the images from all charts end up in one result.
				if (config.UseNewChart)
					pdChart = ConvertToDVChart(srChart, convertedResources.ConvertedImages, config);
				else
					pdChart = ConvertToClassicChart(srChart, convertedResources.ConvertedImages, config);

				var pdDataSource = ChartConverter2.ConvertDataSource(srChart);

				// Binding and field population happen only when a data source is returned and is
				// not a stub. Otherwise the chart is still added to the result, but no data set
				// name is set on it here.
				if (pdDataSource != null && !DataSourceConverter.DataSourceIsStub(pdDataSource.DataSource))
				{
					convertedResources.ConvertedDataSources.Add(pdDataSource);

					pdChart.DataSetName = pdDataSource.DataSet.Name;

					foreach (var field in ExtractDataSetFieldsFromChart(srChart))
					{
						pdDataSource.DataSet.Fields.Add(new Field(field, field, ExpressionInfo.EmptyString));
					}
				}

				// Charts are keyed by their source control, so a control that appears twice in the
				// input makes Dictionary.Add throw ArgumentException.
				convertedResources.ConvertedCharts.Add(srChart, pdChart);
			}

			return convertedResources;
		}

		/// <summary>
		/// Reads ChartAreas[0] for the wall and the series line, so the source chart needs at least
		/// one chart area. Only the first title is converted, and null is passed when there are no
		/// titles.
		/// </summary>
		private static DataRegion ConvertToClassicChart(ChartControl srChart, IList<EmbeddedImage> images, ConversionOptions config)
		{
			var pdChart = new PageReportModel.Chart();

			ReportConverter.ConvertCommonProperties(srChart, pdChart, config.Width, config.ArrangeByWidth);

			ChartConverter2.ConvertSeries(pdChart, srChart, config.IsXmlDatasource);
			ChartConverter2.ConvertChartAreaBackground(pdChart.PlotArea, srChart.ChartAreas[0].WallXY);
			ChartConverter2.ConvertChartSeriesLine(pdChart.PlotArea.SeriesLineStyle, srChart.ChartAreas[0].SeriesLine);
			ChartConverter2.ConvertBackdrop(pdChart.Style, srChart.Backdrop, images);
			ChartConverter2.ConvertChartBorder(pdChart.Style, srChart.ChartBorder);
			ChartConverter2.ConvertChartTitle(pdChart.Title, srChart.Titles.Count > 0 ? srChart.Titles[0] : null);
			ChartConverter2.Convert3D(pdChart.ThreeDProperties, srChart);
			return pdChart;
		}

		/// <summary>
		/// The header takes the first top-docked title and the footer the last bottom-docked one,
		/// and each gets null when none match. The plot-area backdrop comes from ChartAreas[0],
		/// which again needs one chart area, and it is converted with no image list.
		/// </summary>
		private static DataRegion ConvertToDVChart(ChartControl srChart, IList<EmbeddedImage> images, ConversionOptions config)
		{
			var pdChart = new PageReportModel.DV.Chart();

			var titles = srChart.Titles.Cast<Chart.Title>().ToList();

			var header = pdChart.Header;
			ChartConverter2.ConvertChartTitle(header,
				titles.FirstOrDefault(title => title.Docking == DockType.Top));
			var footer = pdChart.Footer;
			ChartConverter2.ConvertChartTitle(footer,
				titles.LastOrDefault(title => title.Docking == DockType.Bottom));
			ReportConverter.ConvertCommonProperties(srChart, pdChart, config.Width, config.ArrangeByWidth);
			ChartConverter2.ConvertBackdrop(pdChart.Style, srChart.Backdrop, images);
			ChartConverter2.ConvertBackdrop(pdChart.PlotArea.Style, srChart.ChartAreas[0].WallXY.Backdrop, null);
			ChartConverter2.ConvertChartBorder(pdChart.Style, srChart.ChartBorder);
			ChartConverter2.ConvertSeries(pdChart, srChart, config);

			return pdChart;
		}

		/// <summary>
		/// Holds the output of one ConvertChartsAndGetDatasources call. Its collections are created
		/// empty and filled by that method.
		/// </summary>
		internal sealed class ConversionResult
		{
			internal List<DataSourceConverter.ConvertedDataSource> ConvertedDataSources { get; }
			internal Dictionary<ARControl, ReportItem> ConvertedCharts { get; }
			internal List<EmbeddedImage> ConvertedImages { get; }

			internal ConversionResult()
			{
				ConvertedDataSources = new List<DataSourceConverter.ConvertedDataSource>();
				ConvertedCharts = new Dictionary<ARControl, ReportItem>();
				ConvertedImages = new List<EmbeddedImage>();
			}
		}

		public class ConversionOptions
		{
			public Imports.Rpx.ReportType Type;
			public Length Width;
			public bool UseNewChart;
			public bool IsXmlDatasource;

			/// <summary>
			/// True only when the target report type is Rdl. Both chart converters pass it to
			/// ConvertCommonProperties.
			/// </summary>
			public bool ArrangeByWidth
			{
				get { return Type == Imports.Rpx.ReportType.Rdl; }
			}
		}
	}
}
