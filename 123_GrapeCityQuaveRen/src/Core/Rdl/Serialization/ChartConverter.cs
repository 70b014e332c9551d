/*
 * Converts an RDL chart region into a DV chart model. The method returns null when a series has an
 * unsupported kind or when any step throws. ConvertToDV copies the palette, the report item
 * properties and the title, then builds the plots. All series go into one plot when every series
 * is a single-figure type. Otherwise it builds one plot per series Type among the non-stacked
 * series, then one per Type among the stacked series. Each plot's config and its value, category,
 * detail, color and size encodings come from the series' first data point and from the chart's
 * category and series hierarchies. The plot area then gets one category axis and one value axis,
 * and each axis lists every plot by name. For that reason the plots must exist before
 * ConvertPlotArea runs. Legends are built last: one per distinct supported legend type, plus one
 * global legend.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using static GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding;
using static GrapeCity.QuaveRen.PageReportModel.DV.PlotConfig;
using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
using DV = GrapeCity.QuaveRen.PageReportModel.DV;
using PlotArea = GrapeCity.QuaveRen.PageReportModel.DV.PlotArea;
using Axis = GrapeCity.QuaveRen.PageReportModel.DV.Axis;
using CategoryEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.CategoryEncoding;
using DetailEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.DetailEncoding;
using AggregateEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.AggregateEncoding;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using Border = GrapeCity.QuaveRen.PageReportModel.Border;

    using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;

	/// <summary>
	/// Stateless helpers; every method works only on its arguments, so calls from separate
	/// conversions share nothing here.
	/// </summary>
	static class ChartConverter
	{
		/// <summary>
		/// Returns null instead of throwing for both incompatible charts and any failure during
		/// conversion, so callers get no reason for a null result.
		/// </summary>
		public static DV.Chart ConvertToDV(ChartRegion chart)
		{
			DV.Chart dvChart = null;
			try
			{
				if (!CheckCompatibilityToConvert(chart))
				{
					throw new Exception("Current RDL Chart cannot be converted to RDLX chart");
				}

				dvChart = new DV.Chart();

				ConvertPalette(dvChart, chart);

				ConvertReportItemProperties(dvChart, chart);
				ConvertTitle(dvChart, chart);

				// Numbers the plots so their names run "Plot0", "Plot1" and so on; in the
				// single-plot branch it stays 0.
				int plotIndex = 0;

				if (chart.ChartData.ChartSeriesCollection.All(c => ChartTypeResolver.IsOneFigure(ChartTypeResolver.GetInfo(c.Type, c.Subtype))))
				{
					var plots = ConvertSeriesToPlot(chart, chart.ChartData.ChartSeriesCollection, plotIndex);
					// One plot carrying several value encodings gets UnpivotData, except for
					// Gantt; for example, two Line series give one plot with two value encodings
					// and UnpivotData true.
					var groupPivotingByRows = chart.ChartData.ChartSeriesCollection.Count() > 1 && plots.PlotChartType != PlotChartType.Gantt;
					plots.Config.UnpivotData = groupPivotingByRows;
					dvChart.Plots.Add(plots);
				}
				else
				{
					// Stacked and non-stacked series are grouped by Type separately. For example,
					// Column/Stacked, Column/Stacked and Line/Plain give Plot0 for the Line
					// series, then Plot1 for both Columns with UnpivotData true. Non-stacked
					// groups never set UnpivotData here.
					var stackedGroups = chart.ChartData.ChartSeriesCollection.Where(s => s.Subtype.Contains("Stacked"))
						.GroupBy(s => s.Type);
					var figuresGroups = chart.ChartData.ChartSeriesCollection.Where(s => !s.Subtype.Contains("Stacked"))
						.GroupBy(s => s.Type);
					foreach (var serie in figuresGroups)
					{
						var plot = ConvertSeriesToPlot(chart, serie, plotIndex);
						dvChart.Plots.Add(plot);
						plotIndex++;
					}
					foreach (var serie in stackedGroups)
					{
						var groupPivotingByRows = serie.Count() > 1;
						var plot = ConvertSeriesToPlot(chart, serie, plotIndex);
						plot.Config.UnpivotData = groupPivotingByRows;
						dvChart.Plots.Add(plot);
						plotIndex++;
					}
				}
				// Runs after all plots are added, because the axes copy the plot names from
				// dvChart.Plots.
				dvChart.PlotArea = ConvertPlotArea(dvChart, chart);
				dvChart.PlotArea.Legends.AddRange(ConvertLegends(dvChart, chart));
				// Built from the first RDL legend only; with no legend it is still created but
				// hidden.
				dvChart.Legend = ConvertGlobalLegend(chart.Legends.FirstOrDefault());
			}
			catch
			{
				return null;
			}
			return dvChart;
		}

		/// <summary>
		/// Not supported charts:
		/// Sunburst - ErrorBar - Treemap - Map
		/// </summary>
		static bool CheckCompatibilityToConvert(ChartRegion chart)
		{
			// Starts compatible, and any series can turn it false; the loop does not stop early,
			// and subtypes not listed leave the flag unchanged.
			var compatible = true;
			foreach (var serie in chart.ChartData.ChartSeriesCollection)
			{
				switch (serie.Subtype)
				{
					// A Range series is rejected only with these subtypes, so Range/Bar or
					// Range/Stock still passes.
					case "Plain":
					case "Column":
					case "Smooth":
					case "":
						if (serie.Type == "Range")
							compatible = false;
						break;
					case "Sunburst":
					case "ErrorBar":
					case "TreeMap":
					case "Map":
						compatible = false;
						break;
				}
			}

			return compatible;
		}

		/// <summary>
		/// The first series creates the plot, so its config, category, details and chart type come
		/// from that series alone. Later series only append their value encodings. An empty
		/// sequence returns null.
		/// </summary>
		public static DV.Plot ConvertSeriesToPlot(ChartRegion chart, IEnumerable<ChartSeries2> series, int plotNumber)
		{
			Plot plot = null;
			foreach (var rdlSeries in series)
			{
				if (plot == null)
					plot = CreatePlotFromSeries(chart, rdlSeries, plotNumber);
				else
				{
					plot.Encodings.Values.AddRange(CreateEncodingFromSeries(chart, rdlSeries));
				}
			}

			return plot;
		}

		static Plot CreatePlotFromSeries(ChartRegion rdlChart, ChartSeries2 rdlSeries, int plotNumber)
		{
			// Type and Subtype resolve to a ChartTypeInfo, which decides which encodings apply;
			// unsupported category or details encodings are left empty rather than null.
			var seriesInfo = ChartTypeResolver.GetInfo(rdlSeries.Type, rdlSeries.Subtype);
			var plot = new Plot
			{
				Config = CreatePlotConfig(rdlChart, rdlSeries, seriesInfo),
				Encodings =
				{
					Values = CreateEncodingFromSeries(rdlChart, rdlSeries),
					Category = seriesInfo.SupportsCategoryEncoding() ? ConvertCategory(rdlChart) : new CategoryEncoding(),
					Details = seriesInfo.SupportsDetailsEncoding() ? ConvertDetails(rdlChart, seriesInfo) : new Collection<DetailEncoding>()
				},
				Name = $"Plot{plotNumber}",
				Type = seriesInfo.Type,
				PlotChartType = seriesInfo.PlotChartType,
				PlotChartSubtype = seriesInfo.PlotChartSubType
			};

			// Runs after construction because it writes into the Bar option of the config that was
			// just built.
			ConvertBarOption(plot.Config.Bar, rdlSeries.Subtype);

			if (seriesInfo.SupportsColorEncoding())
			{
				// The default color expression is VALUESNAME with no aggregate. When the first
				// detail encoding has an item, that item's value is used with a List aggregate.
				// The Any checks come first, so index 0 is read only when it exists.
				var aggregateType = AggregateType.None;
				var expression = "VALUESNAME";
				if (plot.Encodings.Details.Any() && plot.Encodings.Details[0].Field.Items.Any())
				{
					expression = (string)plot.Encodings.Details[0].Field.Items[0].Value;
					aggregateType = AggregateType.List;
				}
				plot.Encodings.Color = new AggregateEncoding
				{
					Aggregate = aggregateType,
					Field = new SimpleField()
					{
						Items = new Collection<FieldItem>()
						{
							new FieldItem(ExpressionInfo.Parse(expression))
						}
					}
				};
			}

			// Only the exact "Bubble" subtype gets a size encoding, taken from the first data
			// point's Size value.
			if (rdlSeries.Subtype == "Bubble")
			{
				plot.Encodings.Size = new AggregateEncoding()
				{
					Field = new SimpleField
					{
						Items = new Collection<FieldItem>()
						{
							new FieldItem(rdlSeries.DataPoints[0].ChartDataPointValues.Size)
						}
					}
				};
			}
			// Applied last so the defaults see the finished config and encodings.
			PlotStyleDefaults.CorrectPlotDefaults(plot);
			return plot;
		}

		private static PlotConfig CreatePlotConfig(ChartRegion rdlChart, ChartSeries2 rdlSeries, ChartTypeInfo seriesInfo)
		{
			var chartType = rdlSeries.Type;
			var subType = rdlSeries.Subtype;
			// InnerRadius and Offset follow the subtype text; "ExplodedDoughnut" gets both 0.5 and
			// 0.2, while "Pie" gets 0 and 0.
			var config = new PlotConfig
			{
				ClippingMode = ClippingMode.Clip,
				InnerRadius = subType.Contains("Doughnut") ? .5 : 0,
				Offset = subType.Contains("Exploded") ? .2 : 0,
				Sweep = 360,
				StartAngle = 0,
				SwapAxes = UseSwappedAxes(seriesInfo),
				ShowNulls = ShowNulls.Gaps,
				AxisMode = seriesInfo.IsRadial() ? DV.AxisMode.Radial : DV.AxisMode.Cartesian
			};
			// Style, marker, tooltip and label settings are read only from the first data point. A
			// series with no data points keeps just the initializer values.
			if (rdlSeries.DataPoints.Count > 0)
			{
				config.Style = rdlSeries.DataPoints[0].Style;
				config.Style.BackgroundColor = rdlSeries.DataPoints[0].Style.Color;
				config.Action = rdlSeries.DataPoints[0].Action;
				// Symbols are off only when the marker Type is exactly "None".
				config.Symbols = rdlSeries.DataPoints[0].Marker.Type != "None";
				// Square and Auto both map to Box, while Circle and any unlisted name map to Auto.
				switch (rdlSeries.DataPoints[0].Marker.Type.ToString())
				{
					case "Square":
					case "Auto":
						config.SymbolShape = SymbolShape.Box;
						break;
					case "Circle":
						config.SymbolShape = SymbolShape.Auto;
						break;
					case "Diamond":
						config.SymbolShape = SymbolShape.Diamond;
						break;
					case "Triangle":
						config.SymbolShape = SymbolShape.Triangle;
						break;
					case "Cross":
						config.SymbolShape = SymbolShape.X;
						break;
					default:
						config.SymbolShape = SymbolShape.Auto;
						break;
				}
				config.SymbolStyle = rdlSeries.DataPoints[0].Marker.Style;
				// Marker borders are forced solid; the width and fill come from the marker's own
				// border width and color.
				config.SymbolStyle.BorderStyle.Default = ExpressionInfo.Parse("Solid");
				config.SymbolStyle.BorderWidth.Default = rdlSeries.DataPoints[0].Marker.Style.Border.Width;
				config.SymbolStyle.BackgroundColor = rdlSeries.DataPoints[0].Marker.Style.Color;

				// A smooth line needs both the Line type and the Smooth subtype, so Area/Smooth
				// still gets Polyline.
				var smoothLine = subType == "Smooth" && chartType == "Line";
				config.LineAspect = smoothLine ? LineAspect.Smooth : LineAspect.Polyline;

				// Only the presence of a tooltip matters; its expression is not carried over, and
				// the template always shows the value field.
				if (!rdlSeries.DataPoints[0].ToolTip.IsEmptyString)
				{
					config.Tooltip = new TooltipConfig()
					{
						Template = "{valueField.value}"
					};
				}


				// A TextConfig is created whenever a label exists. Its template stays empty unless
				// the label has a non-empty Value and Visible parses as true; unparseable Visible
				// counts as false.
				if (rdlSeries.DataPoints[0].ChartDataLabel != null)
				{
					var caption = "";
					if (!rdlSeries.DataPoints[0].ChartDataLabel.Value.IsEmptyString && AsBoolean(rdlSeries.DataPoints[0].ChartDataLabel.Visible, false))
					{
						caption = "{valueField.value}";
					}
					// The connecting line is black and 1pt, drawn solid only for Pie or Doughnut
					// subtypes and styled None for others.
					config.Text = new TextConfig
					{
						Style = rdlSeries.DataPoints[0].ChartDataLabel.Style,
						Template = caption,
						TextPosition = TextPosition.Auto,
						ConnectingLine = new GrapeCity.QuaveRen.PageReportModel.Style()
						{
							Border = new GrapeCity.QuaveRen.PageReportModel.Border()
							{
								Color = ExpressionInfo.Parse("Black"),
								Width = ExpressionInfo.Parse("1pt"),
								Style = subType.Contains("Pie") || subType.Contains("Doughnut") ? ExpressionInfo.Parse("Solid") : ExpressionInfo.Parse("None"),
							}
						}
					};
				}

			}
			return config;
		}

		/// <summary>
		/// Bar, Gantt and both radar types swap axes; every other plot type keeps the default
		/// orientation.
		/// </summary>
		public static bool UseSwappedAxes(ChartTypeInfo seriesInfo)
		{
			if (seriesInfo.PlotChartType == PlotChartType.RadarArea || seriesInfo.PlotChartType == PlotChartType.RadarLine || seriesInfo.PlotChartType == PlotChartType.Gantt || seriesInfo.PlotChartType == PlotChartType.Bar)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The subtype is matched exactly. Pyramid and Funnel set all five widths, the four pie and
		/// doughnut names set only Width to 1 and leave the rest unchanged, and everything else
		/// gets 0.55 widths with NeckHeight 1.
		/// </summary>
		private static void ConvertBarOption(BarOption barOption, string subType)
		{
			switch (subType)
			{
				case "Pyramid":
					barOption.BottomWidth = 0.9;
					barOption.NeckHeight = 0;
					barOption.Overlap = 0;
					barOption.TopWidth = 0;
					barOption.Width = 0;
					break;
				case "Funnel":
					barOption.BottomWidth = 0.3;
					barOption.NeckHeight = 0;
					barOption.Overlap = 0;
					barOption.TopWidth = 0.9;
					barOption.Width = 0.9;
					break;
				case "Pie":
				case "Doughnut":
				case "ExplodedDoughnut":
				case "ExplodedPie":
					barOption.Width = 1;
					break;
				default:
					barOption.BottomWidth = 0.55;
					barOption.NeckHeight = 1;
					barOption.Overlap = 0;
					barOption.TopWidth = 0.55;
					barOption.Width = 0.55;
					break;
			}
		}

		private static PlotArea ConvertPlotArea(DV.Chart dvChart, ChartRegion chart)
		{
			// Any series whose subtype contains Percent, Pie or Doughnut makes the value axis use
			// percentage scaling and the "p0" fallback format.
			var hasAnyPercentOrPieOrDoughnut = chart.ChartData.ChartSeriesCollection.Where(s => s.Subtype.Contains("Percent") || s.Subtype.Contains("Pie") || s.Subtype.Contains("Doughnut")).Any();
			var plotArea = new PlotArea();
			// Only the first chart area and its first category and value axis are read; other
			// areas and axes are ignored.
			plotArea.SetDefault();
			var catAxis = ConvertAxis(dvChart, chart, chart.ChartAreas[0].CategoryAxes[0], isCategory: true, false);
			catAxis.Plots.AddRange(dvChart.Plots.Select(s => s.Name));
			plotArea.Axes.Add(catAxis);

			var valAxis = ConvertAxis(dvChart, chart, chart.ChartAreas[0].ValueAxes[0], isCategory: false, hasAnyPercentOrPieOrDoughnut);
			valAxis.Plots.AddRange(dvChart.Plots.Select(s => s.Name));
			plotArea.Axes.Add(valAxis);
			plotArea.Style = chart.ChartAreas[0].Style;

			return plotArea;
		}

		private static Axis ConvertAxis(Chart dvChart, ChartRegion chart, ChartAxis rdlAxis, bool isCategory, bool hasPercentInChart)
		{
			var format = GetFormatForAxis(rdlAxis.Style.Format);
			// "p0" applies only on a value axis of a percent chart with no usable format;
			// "inherit" counts as none. For example, "inherit" becomes "p0", while "n2" is kept.
			var preparedFormat = (hasPercentInChart && !isCategory && format.IsEmptyString) ? ExpressionInfo.Parse("p0") : format;
			var axis = dvChart.CreateAxis();
			axis.Type = isCategory ? AxisType.Category : AxisType.Value;
			axis.AxisLine = AsBoolean(rdlAxis.Visible, true);
			axis.Format = preparedFormat;
			axis.LabelStyle = new GrapeCity.QuaveRen.PageReportModel.Style();
			// Labels show unless HideLabels parses as true or Visible parses as false; text that
			// cannot be parsed defaults to showing.
			axis.Labels = !(bool)AsBoolean(rdlAxis.HideLabels, false) && (bool)AsBoolean(rdlAxis.Visible, true);
			// An unparseable LogBase falls back to 10, and an unparseable angle falls back to 0.
			axis.LogBase = double.TryParse(rdlAxis.LogBase, out var logBase) ? logBase : 10;
			axis.LabelAngle = int.TryParse(rdlAxis.LabelsAngle, out var angleLabel) ? angleLabel : 0;

			// A null Enabled is treated as "true", so major gridlines default to on; minor
			// gridlines default to off.
			axis.MajorGrid = AsBoolean(rdlAxis.MajorGridLines.Enabled ?? "true", true);
			axis.MajorGridStyle = rdlAxis.MajorGridLines.Style;
			// A tick type that does not match a TickMark name falls back to Outside.
			axis.MajorTicks = Enum.TryParse(rdlAxis.MajorTickMarks.Type, out TickMark majTicks) ? majTicks : TickMark.Outside;
			// The default line style is applied only when the grid is enabled.
			if (axis.MajorGrid)
				axis.MajorGridStyle.Border = PlotStyleDefaults.GetDefaultLineStyle(axis.MajorGridStyle.Border);
			// Only an integer length parses; "3" becomes "3pt", while "3pt" or "3.5" fall back to
			// 4pt. The minor fallback is 2pt.
			axis.MajorTickSize = int.TryParse(rdlAxis.MajorTickMarks.Length, out var majTicksSize) ? ExpressionInfo.Parse(majTicksSize.ToString() + "pt") : ExpressionInfo.Parse("4pt");
			axis.MajorTickStyle = rdlAxis.MajorTickMarks.Style;
			// Only the literal text "NaN" keeps the axis's existing value; any other value,
			// including null, is assigned directly. Max, Min and Origin follow the same rule.
			axis.MajorUnit = IsNaN(rdlAxis.Interval) ? axis.MajorUnit : rdlAxis.Interval;

			axis.Max = IsNaN(rdlAxis.Max) ? axis.Max : rdlAxis.Max;

			axis.MinorGrid = AsBoolean(rdlAxis.MinorGridLines.Enabled, false);
			axis.MinorGridStyle = rdlAxis.MinorGridLines.Style;
			axis.MinorTicks = Enum.TryParse(rdlAxis.MinorTickMarks.Type, out TickMark minTicks) ? minTicks : TickMark.Outside;
			if (axis.MinorGrid)
				axis.MinorGridStyle.Border = PlotStyleDefaults.GetDefaultLineStyle(axis.MinorGridStyle.Border);

			axis.MinorTickSize = int.TryParse(rdlAxis.MinorTickMarks.Length, out var minTicksSize) ? ExpressionInfo.Parse(minTicksSize.ToString() + "pt") : ExpressionInfo.Parse("2pt");
			axis.MinorTickStyle = rdlAxis.MinorTickMarks.Style;
			// Copied without a NaN check, unlike the major interval.
			axis.MinorUnit = rdlAxis.MinorGridLines.Interval;

			axis.Min = IsNaN(rdlAxis.Min) ? axis.Min : rdlAxis.Min;

			axis.Origin = IsNaN(rdlAxis.CrossAt) ? axis.Origin : rdlAxis.CrossAt;

			axis.Reversed = AsBoolean(rdlAxis.Reverse, false);
			// Any non-empty Location puts the axis on the right; null or empty puts it on the
			// left.
			axis.Position = string.IsNullOrEmpty(rdlAxis.Location) ? AxisPosition.Left : AxisPosition.Right;

			axis.Style = rdlAxis.Style;

			axis.Title = rdlAxis.Title.Caption;
			axis.TitleStyle = rdlAxis.Title.Style;
			axis.LineStyle.Border = rdlAxis.Style.Border;

			if (Enum.TryParse(rdlAxis.MajorTickMarks.ToString(), out TickMark majorTickMarkers))
			{
				axis.MajorTicks = majorTickMarkers;
			}

			if (Enum.TryParse(rdlAxis.MinorTickMarks.ToString(), out TickMark minorTickMarkers))
			{
				axis.MinorTicks = minorTickMarkers;
			}

			// Log scale takes precedence, then Ordinal for category axes, then Percentage for
			// value axes of percent charts. For example, a percent chart's value axis with
			// LogScale "true" is Logarithmic.
			if (AsBoolean(rdlAxis.LogScale, false))
			{
				axis.Scale = ValueScaleType.Logarithmic;
			}
			else if (isCategory)
			{
				axis.Scale = ValueScaleType.Ordinal;
			}
			else if (!isCategory && hasPercentInChart)
			{
				axis.Scale = ValueScaleType.Percentage;
			}
			else
			{
				axis.Scale = ValueScaleType.Linear;
			}

			// Only the font and text properties of the axis style reach the text and label styles.
			CopyStyle(axis.TextStyle, rdlAxis.Style);
			CopyStyle(axis.LabelStyle, rdlAxis.Style);

			return axis;
		}

		/// <summary>
		/// "Custom" is matched case-sensitively and copies every custom color. Other names parse
		/// case-insensitively, and an unknown name leaves the chart's palette unchanged.
		/// </summary>
		public static void ConvertPalette(DV.Chart dvChart, ChartRegion chart)
		{
			if (chart.Palette == "Custom")
			{
				dvChart.Palette = ChartPalette.Custom;
				dvChart.CustomPalette = new ExpressionInfoCollection();
				global::GrapeCity.QuaveRen.Rdl.Tools.CollectionExtensions.ForEach(chart.CustomPaletteColors, a => { dvChart.CustomPalette.Add(a); });
			}
			else if (Enum.TryParse(chart.Palette, ignoreCase: true, out ChartPalette palette))
			{
				dvChart.Palette = palette;
			}
		}

		private static void ConvertReportItemProperties(DV.Chart dvChart, ChartRegion rdlChart)
		{
			dvChart.Bookmark = rdlChart.Bookmark;
			dvChart.DataElementName = rdlChart.DataElementName;
			dvChart.DataElementOutput = rdlChart.DataElementOutput;
			dvChart.Height = rdlChart.Height;
			dvChart.Label = rdlChart.Label;
			dvChart.Left = rdlChart.Left;
			dvChart.Name = rdlChart.Name;
			dvChart.Style = rdlChart.Style;
			dvChart.ToolTip = rdlChart.ToolTip;
			dvChart.Top = rdlChart.Top;
			dvChart.Visibility = rdlChart.Visibility;
			dvChart.Width = rdlChart.Width;
			dvChart.ZIndex = rdlChart.ZIndex;
			dvChart.DataSetName = rdlChart.DataSetName;
			// StartAndEnd matches neither comparison above, so it is handled separately to set
			// both flags.
			dvChart.PageBreakAtStart = rdlChart.PageBreak.BreakLocation == GrapeCity.QuaveRen.PageReportModel.BreakLocation.Start;
			dvChart.PageBreakAtEnd = rdlChart.PageBreak.BreakLocation == GrapeCity.QuaveRen.PageReportModel.BreakLocation.End;
			if (rdlChart.PageBreak.BreakLocation == GrapeCity.QuaveRen.PageReportModel.BreakLocation.StartAndEnd)
			{
				dvChart.PageBreakAtStart = true;
				dvChart.PageBreakAtEnd = true;
			}

			dvChart.NoRows = rdlChart.ChartNoDataMessage.Caption;
			// The no-data message's font and text properties overwrite those on the chart style
			// assigned above.
			CopyStyle(dvChart.Style, rdlChart.ChartNoDataMessage.Style);
		}

		static void ConvertTitle(DV.Chart dvChart, ChartRegion rdlChart)
		{
			var header = dvChart.CreateHeader();
			header.Title = rdlChart.Title.Caption;
			header.Style = rdlChart.Title.Style;
			// Center wins over Left, and anything else is Right; "TopCenter" gives Center,
			// "TopLeft" gives Left, and "Top" gives Right.
			header.HAlign = rdlChart.Title.Position.ToString().Contains("Center") ? HAlign.Center :
				rdlChart.Title.Position.ToString().Contains("Left") ? HAlign.Left : HAlign.Right;
			CopyStyle(header.TextStyle, rdlChart.Title.Style);
			dvChart.Header = header;
		}

		/// <summary>
		/// Returns at most one encoding, built from the first data point; missing values become
		/// empty expressions.
		/// </summary>
		private static Collection<ValueAggregateEncoding> CreateEncodingFromSeries(ChartRegion chart, ChartSeries2 series)
		{
			Collection<ValueAggregateEncoding> from = new Collection<ValueAggregateEncoding>();
			var encoding = new ValueAggregateEncoding();

			switch (series.Type)
			{
				case "Range":
					// Stock, BoxPlot and Candlestick map Low, High, Start and End to low, high,
					// open and close.
					if (series.Subtype == "Stock" || series.Subtype == "BoxPlot" || series.Subtype == "Candlestick")
					{

						var fieldItems = new Dictionary<string, FieldItem>() {
							{"low", new FieldItem(series.DataPoints[0].ChartDataPointValues.Low ?? ExpressionInfo.EmptyString)},
							{"high", new FieldItem(series.DataPoints[0].ChartDataPointValues.High ?? ExpressionInfo.EmptyString)},
							{"open", new FieldItem(series.DataPoints[0].ChartDataPointValues.Start ?? ExpressionInfo.EmptyString)},
							{"close", new FieldItem(series.DataPoints[0].ChartDataPointValues.End ?? ExpressionInfo.EmptyString)}
						};
						encoding.Field = new ComplexField()
						{
							Items = fieldItems
						};
					}
					if (series.Subtype == "Bar")
					{
						encoding.Field = new ComplexField()
						{
							Items =
							{
								{"lower", new FieldItem(series.DataPoints[0].ChartDataPointValues.Low ?? ExpressionInfo.EmptyString)},
								{"upper", new FieldItem(series.DataPoints[0].ChartDataPointValues.High ?? ExpressionInfo.EmptyString)}
							}
						};
					}
					// Added for every Range subtype, even when neither branch set a field.
					from.Add(encoding);
					break;
				case "Scatter":
					encoding.Field = new SimpleField()
					{
						Items = new Collection<FieldItem>()
						{
							new FieldItem(series.DataPoints[0].ChartDataPointValues.X ?? ExpressionInfo.EmptyString),
							new FieldItem(series.DataPoints[0].ChartDataPointValues.Y ?? ExpressionInfo.EmptyString)
						}
					};
					from.Add(encoding);
					break;
				case "Polar":
					encoding.Field = new SimpleField()
					{
						Items = new Collection<FieldItem>()
						{
							new FieldItem(series.DataPoints[0].ChartDataPointValues.Y ?? ExpressionInfo.EmptyString)
						}
					};
					from.Add(encoding);
					break;
				default:
					// A series without a Y value contributes no encoding, so a plot built from it
					// has an empty value collection.
					if (series.DataPoints[0].ChartDataPointValues.Y != null)
					{
						encoding.Field = new SimpleField()
						{
							Items = new Collection<FieldItem>()
							{
								new FieldItem(series.DataPoints[0].ChartDataPointValues.Y ?? ExpressionInfo.EmptyString)
							}
						};
						from.Add(encoding);
					}
					break;
			}
			return from;
		}

		/// <summary>
		/// Without category support, there is one detail encoding combining all top-level series
		/// group expressions, followed by category ones. It sorts by the first sort expression
		/// found, otherwise by the type's default. For example, series grouped by A and categories
		/// by B give items [A, B].
		/// </summary>
		private static Collection<DetailEncoding> ConvertDetails(ChartRegion chart, ChartTypeInfo chartType)
		{
			var result = new Collection<DetailEncoding>();
			if (!chartType.SupportsCategoryEncoding())
			{
				var items = global::GrapeCity.QuaveRen.Rdl.Tools.CollectionExtensions.AddRange(new Collection<FieldItem>(), 
					chart.ChartSeriesHierarchy.ChartMembers.SelectMany(c => c.Grouping.GroupExpressions.Select(s => new FieldItem(s)))
					.Concat(chart.ChartCategoryHierarchy.ChartMembers.SelectMany(c => c.Grouping.GroupExpressions.Select(s => new FieldItem(s)))));
				var sorts = chart.ChartSeriesHierarchy.ChartMembers.SelectMany(s => s.SortExpressions)
					.Concat(chart.ChartCategoryHierarchy.ChartMembers.SelectMany(s => s.SortExpressions));
				if (items.Count > 0)
					result.Add(new DetailEncoding()
					{
						Field = new SimpleField()
						{
							Items = items
						},
						Group = chartType.DetailGroupType,
						SortingField = (sorts.Any()) ? sorts.First().Value : ExpressionInfo.EmptyString,
						Sort = (sorts.Any()) ? ChartTypeMapper.SortDirectionMap[sorts.First().Direction] : chartType.DefaultSortType,
						SortingAggregate = (sorts.Any()) ? GetAggregateType(sorts.First().Value.ToString()) : AggregateType.None
					});
				return result;
			}

			// With category support, there is one detail encoding per group expression of each
			// top-level series member, sorted by that member's first sort expression or not at
			// all.
			chart.ChartSeriesHierarchy?.ChartMembers?.ForEach(c =>
			{
				var sorting = c.SortExpressions.FirstOrDefault();
				c.Grouping?.GroupExpressions.ForEach(i =>
				{
					result.Add(new DetailEncoding()
					{
						Field = new SimpleField()
						{
							Items = global::GrapeCity.QuaveRen.Rdl.Tools.CollectionExtensions.AddRange(new Collection<FieldItem>(), new[] { new FieldItem(i) })
						},
						Group = chartType.DetailGroupType,
						SortingField = sorting?.Value ?? ExpressionInfo.EmptyString,
						Sort = (DV.SortType)(sorting != null ? ChartTypeMapper.SortDirectionMap[sorting.Direction] : DV.SortType.None),
						SortingAggregate = sorting != null ? GetAggregateType(sorting.Value.ToString()) : AggregateType.None
					});
				});
			});

			return result;
		}

		/// <summary>
		/// Sorting comes from the first top-level category member that has sort expressions; later
		/// members' sorts are ignored.
		/// </summary>
		private static CategoryEncoding ConvertCategory(ChartRegion chart)
		{
			var encoding = new CategoryEncoding();
			PopulateEncoding(encoding, chart.ChartCategoryHierarchy.ChartMembers);
			var sorting = chart.ChartCategoryHierarchy.ChartMembers.FirstOrDefault(a => a.SortExpressions != null && a.SortExpressions.Count > 0);
			if (sorting != null)
			{
				encoding.SortingField = sorting.SortExpressions[0].Value;
				encoding.Sort = ChartTypeMapper.SortDirectionMap[sorting.SortExpressions[0].Direction];
				encoding.SortingAggregate = GetAggregateType(sorting.SortExpressions[0].Value.ToString());
			}
			return encoding;
		}

		/// <summary>
		/// Surrounding whitespace and '=' are trimmed, then the prefix is tested case-sensitively.
		/// Longer names come before their prefixes: CountDistinct before Count, StDevP before
		/// StDev, VarP before Var. For example, "=Fields!X.Value" gives None, and
		/// "=Sum(Fields!X.Value)" or any unmatched text gives Sum.
		/// </summary>
		private static AggregateType GetAggregateType(string expression)
		{
			expression = expression.Trim().Trim(new[] { '=' });
			if (expression.StartsWith("Fields!"))
			{
				return AggregateType.None;
			}
			else if (expression.StartsWith("CountDistinct"))
			{
				return AggregateType.CountDistinct;
			}
			else if (expression.StartsWith("Count"))
			{
				return AggregateType.Count;
			}
			else if (expression.StartsWith("Min"))
			{
				return AggregateType.Min;
			}
			else if (expression.StartsWith("Max"))
			{
				return AggregateType.Max;
			}
			else if (expression.StartsWith("Avg"))
			{
				return AggregateType.Average;
			}
			else if (expression.StartsWith("StDevP"))
			{
				return AggregateType.PopulationStandardDeviation;
			}
			else if (expression.StartsWith("StDev"))
			{
				return AggregateType.StandardDeviation;
			}
			else if (expression.StartsWith("VarP"))
			{
				return AggregateType.PopulationVariance;
			}
			else if (expression.StartsWith("Var"))
			{
				return AggregateType.Variance;
			}
			else //Sum
			{
				return AggregateType.Sum;
			}
		}

		/// <summary>
		/// Recurses level by level. Each call appends the group expressions of every member at that
		/// level, then descends only into the first member's children. For example, Year with child
		/// Quarter gives [Year, Quarter]. It stops at an empty level.
		/// </summary>
		public static void PopulateEncoding(ValueAggregateEncoding.CategoryEncoding categoryEncoding, Collection<ChartMember> chartMembers)
		{
			if (chartMembers.Count == 0) return;
			if (categoryEncoding.Field == null)
			{
				// The field is created lazily, so repeated calls keep appending to the same one.
				categoryEncoding.Field = new SimpleField();
			}
			var items = global::GrapeCity.QuaveRen.Rdl.Tools.CollectionExtensions.AddRange(new Collection<FieldItem>(), 
				   chartMembers.SelectMany(c => c.Grouping.GroupExpressions.Select(s => new FieldItem(s))));
			categoryEncoding.Field.Items.AddRange(items);
			PopulateEncoding(categoryEncoding, chartMembers.FirstOrDefault().ChartMembers);
		}

		public static PageReportModel.Position ConvertLegendPosition(string rdlPosition)
		{
			// Top is tested before Bottom, Right and Left, so "TopLeft" gives Top. Null or
			// unmatched text gives Right.
			var rdlPos = rdlPosition ?? "Right";
			if (rdlPos.Contains("Top"))
				return PageReportModel.Position.Top;
			if (rdlPos.Contains("Bottom"))
				return PageReportModel.Position.Bottom;
			if (rdlPos.Contains("Right"))
				return PageReportModel.Position.Right;
			if (rdlPos.Contains("Left"))
				return PageReportModel.Position.Left;
			return PageReportModel.Position.Right;
		}

		private static IEnumerable<LegendOption> ConvertLegends(Chart dvChart, ChartRegion chart)
		{
			var legendTypes = new List<LegendType>();
			foreach (var series in chart.ChartData.ChartSeriesCollection)
			{
				var seriesInfo = ChartTypeResolver.GetInfo(series.Type, series.Subtype);
				legendTypes.AddRange(seriesInfo.SupportedLegends());
				// Deduplicating after each series keeps the first-seen order, so legend numbering
				// follows series order.
				legendTypes = legendTypes.Distinct().ToList();
			}
			var rdlLegend = chart.Legends.FirstOrDefault();
			var hidden = rdlLegend == null || AsBoolean(rdlLegend.Hidden, false);
			var position = ConvertLegendPosition(rdlLegend?.Position?.ToString());
			var legends = new List<LegendOption>();
			// Every legend is named Legend1 to LegendN and shares the same position and hidden
			// flag; all are hidden when the chart has no RDL legend.
			for (int i = 0; i < legendTypes.Count(); i++)
			{
				var legend = dvChart.CreateLegend($"Legend{i + 1}");
				legend.Type = legendTypes[i];
				if (rdlLegend != null)
				{
					legend.Style = rdlLegend.Style;
					legend.Title = rdlLegend.Title.Caption;
				}
				legend.Orientation = Orientation.Vertical;
				legend.Position = position;
				legend.Hidden = hidden;
				legends.Add(legend);
			}
			if (rdlLegend != null)
			{
				foreach (LegendOption legend in legends)
				{
					CopyStyle(legend.TextStyle, rdlLegend.Style);
					CopyStyle(legend.TitleStyle, rdlLegend.Title.Style);
				}
			}
			return legends;
		}

		/// <summary>
		/// The global legend is always returned; without an RDL legend it is hidden and positioned
		/// at the right.
		/// </summary>
		private static GlobalLegendOption ConvertGlobalLegend(ChartLegend rdlLegend)
		{
			var hidden = rdlLegend == null || AsBoolean(rdlLegend.Hidden, false);
			var position = ConvertLegendPosition(rdlLegend?.Position?.ToString());
			var legend = new GlobalLegendOption
			{
				Hidden = hidden,
				Position = position,
				Orientation = Orientation.Vertical
			};
			if (rdlLegend != null)
			{
				legend.Style = rdlLegend.Style;
				CopyStyle(legend.TextStyle, rdlLegend.Style);
				CopyStyle(legend.TitleStyle, rdlLegend.Title.Style);
			}

			return legend;
		}

		private static ExpressionInfo GetFormatForAxis(ExpressionInfo format)
		{
			// Null, empty, "inherit" and "inherited" (any case) all mean no format and become an
			// empty expression.
			if (string.IsNullOrEmpty(format) || (string.Equals(format, "inherit", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(format, "inherited", StringComparison.OrdinalIgnoreCase)))
			{
				return ExpressionInfo.EmptyString;
			}
			return format;
		}

		/// <summary>
		/// Copies Color and eight font and text properties; borders, background and other style
		/// members of the target are left as they were.
		/// </summary>
		private static void CopyStyle(PageReportModel.Style target, PageReportModel.Style source)
		{
			target.Color = source.Color;
			target.FontFamily = source.FontFamily;
			target.FontSize = source.FontSize;
			target.FontStyle = source.FontStyle;
			target.FontWeight = source.FontWeight;
			target.TextAlign = source.TextAlign;
			target.TextDecoration = source.TextDecoration;
			target.TextIndent = source.TextIndent;
			target.TextJustify = source.TextJustify;
		}

		static bool IsNaN(ExpressionInfo value)
		{
			// A null value gives false, so callers assign null through.
			return value?.ToString() == "NaN";
		}

		/// <summary>
		/// Only text that bool.TryParse accepts, such as "true" or "False", is used; expressions
		/// and empty values return the default.
		/// </summary>
		static bool AsBoolean(ExpressionInfo value, bool defaultValue)
		{
			if (bool.TryParse(value, out bool ret))
				return ret;

			return defaultValue;
		}
	}
}
