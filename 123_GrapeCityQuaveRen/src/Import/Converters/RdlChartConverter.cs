/*
 * Converts an imported RDL chart model into a DV chart, or returns null when that fails. It first
 * checks every series' Type and Subtype, then copies the palette, data-region layout and title.
 * Next it groups the series into plots: the first series of each group defines a plot, and later
 * series only add value encodings. SeriesInfo turns each Type/Subtype pair into a DV type
 * description, which decides which encodings, legends and axis swapping apply. Plots must exist
 * before the plot area is built, because both axes list the plot names. Helpers at the end read
 * booleans, "NaN" markers, inherited formats and aggregate names from RDL expression strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.Import.Models;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade;
using GrapeCity.Enterprise.Data.Expressions;
using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;

namespace GrapeCity.QuaveRen.Import.Converters
{
    using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;

  internal static class RdlChartConverter
  {
    /// <summary>
    /// Entry point; the order matters: layout and title first, then plots, then the plot area and
    /// legends that refer to those plots. Any exception, including the unsupported-type one thrown
    /// here, ends in the catch below and yields null rather than a partial chart.
    /// </summary>
    public static Chart ConvertToDV(Import.Models.Chart chart)
    {
      try
      {
        // Unsupported series throw at once; the catch turns this into a null result.
        if (!IsChartTypeSupported(chart))
        {
          throw new Exception("Current RDL Chart cannot be converted to RDLX chart");
        }

        var dvChart = new Chart();

        ConvertPalette(dvChart, chart);
        CopyDataRegionProperties(dvChart, chart);
        ConvertChartTitle(dvChart, chart);

        // Counter behind the plot names "Plot0", "Plot1" and so on; CreatePlot formats it into
        // Plot.Name.
        var plotNumber = 0;

        // When every series is a single figure, all of them share one plot. For example, three
        // such series give "Plot0" with three value encodings. All() is true on an empty series
        // collection, but ConvertSeriesToPlot then returns null, and reading plot.Config throws,
        // so the result is null.
        if (chart.ChartData.ChartSeriesCollection.All(
          s => SeriesInfo.IsOneFigure(SeriesInfo.GetInfo(s.Type, s.Subtype))))
        {
          var plot = ConvertSeriesToPlot(chart, chart.ChartData.ChartSeriesCollection, plotNumber);
          // Several series in one plot are unpivoted, except for Gantt plots.
          var unpivotData = chart.ChartData.ChartSeriesCollection.Count() > 1 &&
                         plot.PlotChartType != PlotChartType.Gantt;

          plot.Config.UnpivotData = unpivotData;
          dvChart.Plots.Add(plot);
        }
        else
        {
          // Otherwise series are split by whether Subtype contains "Stacked", then grouped by
          // Type, and each group becomes its own plot. Non-stacked groups are added first, so they
          // get the lower numbers: a Line/Plain group and a Column/Stacked group become Plot0 and
          // Plot1.
          var pyramidlikeSeries =
            chart.ChartData.ChartSeriesCollection.Where(s => s.Subtype.Contains("Stacked")).GroupBy(s => s.Type);
          var polarSeries =
            chart.ChartData.ChartSeriesCollection.Where(s => !s.Subtype.Contains("Stacked")).GroupBy(s => s.Type);

          // Non-stacked plots never set UnpivotData here, so they keep the value left by
          // CreatePlot and the defaults.
          foreach (var series in polarSeries)
          {
            var plot = ConvertSeriesToPlot(chart, series, plotNumber);
            dvChart.Plots.Add(plot);
            plotNumber++;
          }

          foreach (var series in pyramidlikeSeries)
          {
            // A stacked group is unpivoted only when it has more than one series.
            var unpivotData = series.Count() > 1;
            var plot = ConvertSeriesToPlot(chart, series, plotNumber);
            plot.Config.UnpivotData = unpivotData;
            dvChart.Plots.Add(plot);
            plotNumber++;
          }
        }

        // Built only now because the axes take every plot's name from dvChart.Plots.
        dvChart.PlotArea = CreatePlotArea(dvChart, chart);
        dvChart.PlotArea.Legends.AddRange(CreatePlotLegends(dvChart, chart));
        // The global legend is taken from the first RDL legend only; CreateGlobalLegend handles
        // the case of no legend.
        dvChart.Legend = CreateGlobalLegend(chart.Legends.FirstOrDefault());

        return dvChart;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Returns false if any series has a Range type with an empty, Column, Smooth or Plain subtype,
    /// or has a Sunburst, TreeMap, ErrorBar or Map subtype. Any other subtype passes, for example
    /// Range/Stock, which CreateValueEncodings handles. An empty collection counts as supported.
    /// </summary>
    private static bool IsChartTypeSupported(Import.Models.Chart chart)
    {
      var supported = true;

      foreach (var series in chart.ChartData.ChartSeriesCollection)
      {
        switch (series.Subtype)
        {
          case "":   // Plain
          case "Column":
          case "Smooth":
          case "Plain":
            if (series.Type == "Range")
            {
              supported = false;
            }

            break;
          case "Sunburst":
          case "TreeMap":
          case "ErrorBar":
          case "Map":
            supported = false;
            break;
        }
      }

      return supported;
    }

    /// <summary>
    /// The first series creates the plot, with its config, category, details, color and size. Each
    /// later series adds only its value encodings, so its markers, labels and style are not used.
    /// An empty sequence returns null.
    /// </summary>
    public static Plot ConvertSeriesToPlot(Import.Models.Chart chart, IEnumerable<ChartSeries> series, int plotNumber)
    {
      Plot newPlot = null;

      foreach (var s in series)
      {
        if (newPlot == null)
        {
          newPlot = CreatePlot(chart, s, plotNumber);
        }
        else
        {
          newPlot.Encodings.Values.AddRange(CreateValueEncodings(chart, s));
        }
      }

      return newPlot;
    }

    private static Plot CreatePlot(Import.Models.Chart chart, ChartSeries series, int plotNumber)
    {
      // This description drives the encodings, the plot type and subtype, and the axis swapping in
      // CreatePlotConfig.
      var seriesInfo = SeriesInfo.GetInfo(series.Type, series.Subtype);

      // Types without category support get an empty category encoding, and types without details
      // support get an empty details collection, so neither is ever null.
      var plot = new Plot
      {
        Config = CreatePlotConfig(chart, series, seriesInfo),
        Encodings =
        {
          Values = CreateValueEncodings(chart, series),
          Category = seriesInfo.SupportsCategoryEncoding() ? CreateCategoryEncoding(chart) : new ValueAggregateEncoding.CategoryEncoding(),
          Details = seriesInfo.SupportsDetailsEncoding()
            ? CreateDetailsEncoding(chart, seriesInfo)
            : new Collection<ValueAggregateEncoding.DetailEncoding>()
        },
        Name = $"Plot{plotNumber}",
        Type = seriesInfo.Type,
        PlotChartType = seriesInfo.PlotChartType,
        PlotChartSubtype = seriesInfo.PlotChartSubType
      };

      // Runs after the config is created, so the per-subtype bar geometry replaces whatever
      // Config.Bar held.
      SetBarSettings(plot.Config.Bar, series.Subtype);

      if (seriesInfo.SupportsColorEncoding())
      {
        // With no detail field, points are colored by "VALUESNAME" with no aggregate. Otherwise
        // the expression of the first detail item is reused, with the List aggregate.
        var expresion = "VALUESNAME";
        var aggregateType = AggregateType.None;

        if (plot.Encodings.Details.Any() && plot.Encodings.Details[0].Field.Items.Any())
        {
          expresion = (string)plot.Encodings.Details[0].Field.Items[0].Value;
          aggregateType = AggregateType.List;
        }

        plot.Encodings.Color = new ValueAggregateEncoding.AggregateEncoding
        {
          Aggregate = aggregateType,
          Field = new SimpleField
          {
            Items = new Collection<FieldItem>() {new FieldItem(ExpressionInfo.Parse(expresion))}
          }
        };
      }

      // Bubble size comes from the first data point's Size value; a series without data points
      // throws here, and ConvertToDV then returns null.
      if (series.Subtype == "Bubble")
      {
        plot.Encodings.Size = new ValueAggregateEncoding.AggregateEncoding
        {
          Field = new SimpleField
          {
            Items = new Collection<FieldItem>() {new FieldItem(series.DataPoints[0].ChartDataPointValues.Size)}
          }
        };
      }

      // Runs last so that the default corrections see the finished config and encodings.
      ChartDefaults.CorrectPlotDefaults(plot);

      return plot;
    }

    /// <summary>
    /// Starts from fixed defaults, then takes style, action, markers, line shape, tooltip and
    /// labels from the first data point only. For example, "ExplodedDoughnut" gets Offset 0.2 and
    /// InnerRadius 0.5, while "Pie" gets 0 and 0. Radial types keep separate axes; all others
    /// combine them.
    /// </summary>
    private static PlotConfig CreatePlotConfig(Import.Models.Chart chart, ChartSeries series, DvChartTypeInfo seriesInfo)
    {
      var seriesType = series.Type;
      var subType = series.Subtype;

      var plotConfig = new PlotConfig
      {
        ClippingMode = ClippingMode.Clip,
        Offset = subType.Contains("Exploded") ? 0.2 : 0,
        InnerRadius = subType.Contains("Doughnut") ? 0.5 : 0,
        AxisMode = seriesInfo.IsRadial() ? AxisMode.Separate : AxisMode.Combine,
        ShowNulls = ShowNulls.Gaps,
        StartAngle = 0,
        SwapAxes = UseSwappedAxes(seriesInfo),
        Sweep = 360
      };

      // With no data points, the defaults above are returned unchanged.
      if (series.DataPoints.Count > 0)
      {
        plotConfig.Action = series.DataPoints[0].Action;
        plotConfig.Style = series.DataPoints[0].Style;
        // The point's Color becomes the fill, so the plot's background matches the series color.
        plotConfig.Style.BackgroundColor = series.DataPoints[0].Style.Color;
        // Symbols are on for every marker type except the literal "None".
        plotConfig.Symbols = series.DataPoints[0].Marker.Type != "None";

        // Auto and Square become Box, Diamond, Triangle and Cross map to their own shapes, and
        // Circle or any unlisted name becomes Auto.
        switch (series.DataPoints[0].Marker.Type.ToString())
        {
          case "Auto":
            plotConfig.SymbolShape = SymbolShape.Box;
            break;
          case "Square":
            plotConfig.SymbolShape = SymbolShape.Box;
            break;
          case "Circle":
            plotConfig.SymbolShape = SymbolShape.Auto;
            break;
          case "Diamond":
            plotConfig.SymbolShape = SymbolShape.Diamond;
            break;
          case "Triangle":
            plotConfig.SymbolShape = SymbolShape.Triangle;
            break;
          case "Cross":
            plotConfig.SymbolShape = SymbolShape.X;
            break;
          default:
            plotConfig.SymbolShape = SymbolShape.Auto;
            break;
        }

        plotConfig.SymbolStyle = series.DataPoints[0].Marker.Style;
        plotConfig.SymbolStyle.BorderStyle.Default = ExpressionInfo.Parse("Solid"); // Markers always use a Solid border style.
        plotConfig.SymbolStyle.BorderWidth.Default = series.DataPoints[0].Marker.Style.Border.Width;
        plotConfig.SymbolStyle.BackgroundColor = series.DataPoints[0].Marker.Style.Color;

        // Only a Line series with the Smooth subtype draws splines; Smooth on any other type stays
        // straight.
        var isSmooth = subType == "Smooth" && seriesType == "Line";
        plotConfig.LineAspect = isSmooth ? LineAspect.Spline : LineAspect.Line;

        // Any non-empty RDL tooltip becomes the fixed value template; the RDL tooltip text itself
        // is not carried over.
        if (!series.DataPoints[0].ToolTip.IsEmptyString)
        {
          plotConfig.Tooltip = new TooltipConfig()
          {
            Template = "{valueField.value}"
          };
        }

        // The label template stays empty, so nothing is shown, unless the label Value is non-empty
        // and Visible parses as true. Text that is missing or cannot be parsed counts as hidden.
        if (series.DataPoints[0].ChartDataLabel != null)
        {
          var template = "";

          if (!series.DataPoints[0].ChartDataLabel.Value.IsEmptyString && ParseBool(series.DataPoints[0].ChartDataLabel.Visible, false))
          {
            template = "{valueField.value}";
          }

          plotConfig.Text = new TextConfig
          {
            Style = series.DataPoints[0].ChartDataLabel.Style,
            Template = template,
            TextPosition = TextPosition.Auto,
            ConnectingLine = new Style
            {
              Border = new Border
              {
                Color = ExpressionInfo.Parse("Black"),
                Width = ExpressionInfo.Parse("1pt"),
                Style =
                (subType.Contains("Pie") || subType.Contains("Doughnut")) ? ExpressionInfo.Parse("Solid") : ExpressionInfo.Parse("None")
              }
            }
          };
        }
      }

      return plotConfig;
    }

    /// <summary>
    /// Radar area, radar line, Gantt and Bar plot types get swapped axes; every other type keeps X
    /// horizontal.
    /// </summary>
    public static bool UseSwappedAxes(DvChartTypeInfo seriesInfo)
    {
      if (seriesInfo.PlotChartType == PlotChartType.RadarArea ||
          seriesInfo.PlotChartType == PlotChartType.RadarLine ||
          seriesInfo.PlotChartType == PlotChartType.Gantt ||
          seriesInfo.PlotChartType == PlotChartType.Bar)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Pie and doughnut variants only set Width to 1 and leave the other BarOption fields as they
    /// were. Pyramid and Funnel get their own tapering widths, and every other subtype gets the
    /// 0.55 defaults with NeckHeight 1.
    /// </summary>
    private static void SetBarSettings(BarOption bar, string subtype)
    {
      switch (subtype) // defaults depend on chart type
      {
        case "Pyramid":
          bar.BottomWidth = 0.9;
          bar.NeckHeight = 0;
          bar.Overlap = 0;
          bar.TopWidth = 0;
          bar.Width = 0;
          break;
        case "Funnel":
          bar.BottomWidth = 0.3;
          bar.NeckHeight = 0;
          bar.Overlap = 0;
          bar.TopWidth = 0.9;
          bar.Width = 0.9;
          break;
        case "Pie":
        case "Doughnut":
        case "ExplodedDoughnut":
        case "ExplodedPie":
          bar.Width = 1;
          break;
        default:
          bar.BottomWidth = 0.55;
          bar.NeckHeight = 1;
          bar.Overlap = 0;
          bar.TopWidth = 0.55;
          bar.Width = 0.55;
          break;
      }
    }

    private static PlotArea CreatePlotArea(Chart dvChart, Import.Models.Chart chart)
    {
      // Any series whose subtype contains Percent, Pie or Doughnut switches the Y axis to
      // percentage. For example, "PercentStacked" gives a Y axis with format "p0" when it has no
      // format of its own.
      var usePercentage = chart.ChartData.ChartSeriesCollection.Where(s => s.Subtype.Contains("Percent") ||
                                                                s.Subtype.Contains("Pie") ||
                                                                s.Subtype.Contains("Doughnut"))
                     .Any();
      var plotArea = new PlotArea();
      plotArea.SetDefault();

      // Only the first chart area and its first category and value axes are read; if any of them
      // is missing, an exception is thrown and ConvertToDV returns null.
      var xAxis = CreateChartAxis(dvChart, chart, chart.ChartAreas[0].CategoryAxes[0], isAxisX: true, false);
      // Every plot is attached to both axes, because there is just one axis pair.
      xAxis.Plots.AddRange(dvChart.Plots.Select(x => x.Name));
      plotArea.Axes.Add(xAxis);

      var yAxis = CreateChartAxis(dvChart, chart, chart.ChartAreas[0].ValueAxes[0], isAxisX: false, usePercentage);
      yAxis.Plots.AddRange(dvChart.Plots.Select(x => x.Name));
      plotArea.Axes.Add(yAxis);

      plotArea.Style = chart.ChartAreas[0].Style;
      return plotArea;
    }

    private static Axis CreateChartAxis(Chart dvChart, Import.Models.Chart chart, ChartAxis axis, bool isAxisX, bool usePercentage)
    {
      // An empty or "inherit" format becomes an empty string, which lets the percentage default
      // apply. For example, "inherit" on a percentage Y axis becomes "p0", while the X axis keeps
      // an empty format.
      var cutFormat = CutInherited(axis.Style.Format);
      var axisFormat = usePercentage && !isAxisX && cutFormat.IsEmptyString ? ExpressionInfo.Parse("p0") : cutFormat;
      var dvAxis = dvChart.CreateAxis();

      dvAxis.Type = isAxisX ? AxisType.X : AxisType.Y;
      // Axis visibility defaults to true when the text does not parse as a boolean.
      dvAxis.AxisLine = ParseBool(axis.Visible, true);
      dvAxis.Format = axisFormat;
      dvAxis.LabelStyle = new Style();
      // Labels show only when they are not hidden and the axis itself is visible.
      dvAxis.Labels = !ParseBool(axis.HideLabels, false) && ParseBool(axis.Visible, true);
      // LogBase falls back to 10 and LabelAngle to 0 when the text is not a number.
      dvAxis.LogBase = double.TryParse(axis.LogBase, out double logBase) ? logBase : 10;
      dvAxis.LabelAngle = int.TryParse(axis.LabelsAngle, out int angle) ? angle : 0;
      // A missing Enabled value counts as "true", so major grid lines are on by default; minor
      // grid lines, below, default to off.
      dvAxis.MajorGrid = ParseBool(axis.MajorGridLines.Enabled ?? "true", true);
      dvAxis.MajorGridStyle = axis.MajorGridLines.Style;
      // The tick-mark Type text must match a TickMark name; otherwise ticks are placed Outside.
      dvAxis.MajorTicks = Enum.TryParse(axis.MajorTickMarks.Type, out TickMark mtValue) ? mtValue : TickMark.Outside;

      // An enabled grid gets its border rebuilt through ChartDefaults from the border it already
      // has.
      if (dvAxis.MajorGrid)
        dvAxis.MajorGridStyle.Border = ChartDefaults.GetDefaultLineStyle(dvAxis.MajorGridStyle.Border);

      // An integer length becomes points, so "3" gives "3pt". Anything else falls back to 4pt for
      // major ticks and 2pt for minor ticks.
      dvAxis.MajorTickSize = int.TryParse(axis.MajorTickMarks.Length, out int length) ? ExpressionInfo.Parse($"{length}pt") : ExpressionInfo.Parse("4pt");
      dvAxis.MajorTickStyle = axis.MajorTickMarks.Style;
      // The literal "NaN" marks an unset value, so the axis keeps the default from CreateAxis.
      dvAxis.MajorUnit = IsNaN(axis.Interval) ? dvAxis.MajorUnit : axis.Interval;
      dvAxis.Max = IsNaN(axis.Max) ? dvAxis.Max : axis.Max;
      dvAxis.MinorGrid = ParseBool(axis.MinorGridLines.Enabled, false);
      dvAxis.MinorGridStyle = axis.MinorGridLines.Style;
      dvAxis.MinorTicks = Enum.TryParse(axis.MinorTickMarks.Type, out TickMark mntValue) ? mntValue : TickMark.Outside;

      if (dvAxis.MinorGrid)
        dvAxis.MinorGridStyle.Border = ChartDefaults.GetDefaultLineStyle(dvAxis.MinorGridStyle.Border);

      dvAxis.MinorTickSize = int.TryParse(axis.MinorTickMarks.Length, out int mnLength) ? ExpressionInfo.Parse($"{mnLength}pt") : ExpressionInfo.Parse("2pt");
      dvAxis.MinorTickStyle = axis.MinorTickMarks.Style;
      dvAxis.MinorUnit = axis.MinorGridLines.Interval;
      dvAxis.Min = IsNaN(axis.Min) ? dvAxis.Min : axis.Min;
      dvAxis.Origin = IsNaN(axis.CrossAt) ? dvAxis.Origin : axis.CrossAt;
      dvAxis.Reversed = ParseBool(axis.Reverse, false);
      // Any non-empty Location places the axis at the far side; empty or missing gives Near.
      dvAxis.Position = string.IsNullOrEmpty((string)axis.Location) ? AxisPosition.Near : AxisPosition.Far;
      dvAxis.Style = axis.Style;
      dvAxis.Title = axis.Title.Caption;
      dvAxis.TitleStyle = axis.Title.Style;
      dvAxis.LineStyle.Border = axis.Style.Border;

      if (Enum.TryParse(axis.MajorTickMarks.ToString(), out TickMark majorTickMarks))
        dvAxis.MajorTicks = majorTickMarks;

      if (Enum.TryParse(axis.MinorTickMarks.ToString(), out TickMark minorTickMarks))
        dvAxis.MinorTicks = minorTickMarks;


      // Scale precedence: a true LogScale wins, then X is ordinal, then a percentage Y, and
      // otherwise linear.
      if (ParseBool(axis.LogScale, false))
        dvAxis.Scale = ValueScaleType.Logarithmic;
      else if (isAxisX)
        dvAxis.Scale = ValueScaleType.Ordinal;
      else if ((!isAxisX) && usePercentage)
        dvAxis.Scale = ValueScaleType.Percentage;
      else
        dvAxis.Scale = ValueScaleType.Linear;

      // The fresh LabelStyle from above receives only text properties; its other style fields stay
      // at their defaults.
      CopyTextStyle(dvAxis.TextStyle, axis.Style);
      CopyTextStyle(dvAxis.LabelStyle, axis.Style);

      return dvAxis;
    }

    /// <summary>
    /// "Custom" copies every custom color into a new collection and stops. Other names are matched
    /// to ChartPalette without regard to case, and an unknown name leaves the DV default in place.
    /// </summary>
    public static void ConvertPalette(Chart dvChart, Import.Models.Chart chart)
    {
      if (chart.Palette == (ExpressionInfo)nameof(ChartPalette.Custom))
      {
        dvChart.Palette = ChartPalette.Custom;
        dvChart.CustomPalette = new ExpressionInfoCollection();

        chart.CustomPaletteColors.ForEach(color => { dvChart.CustomPalette.Add(color); });

        return;
      }

      if (Enum.TryParse((string)chart.Palette, true, out ChartPalette palette))
      {
        dvChart.Palette = palette;
      }
    }

    private static void CopyDataRegionProperties(Chart dvChart, Import.Models.Chart rdlChart)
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
      // Start and End map to one flag each, and StartAndEnd sets both; any other location sets
      // neither.
      dvChart.PageBreakAtStart = rdlChart.PageBreak.BreakLocation == BreakLocation.Start;
      dvChart.PageBreakAtEnd = rdlChart.PageBreak.BreakLocation == BreakLocation.End;

      if (rdlChart.PageBreak.BreakLocation == BreakLocation.StartAndEnd)
      {
        dvChart.PageBreakAtStart = true;
        dvChart.PageBreakAtEnd = true;
      }

      // The no-data caption becomes NoRows, and the text properties of the chart Style assigned
      // above are then taken from the no-data message style.
      dvChart.NoRows = rdlChart.ChartNoDataMessage.Caption;
      CopyTextStyle(dvChart.Style, rdlChart.ChartNoDataMessage.Style);
    }

    private static void ConvertChartTitle(Chart dvChart, Import.Models.Chart rdlChart)
    {
      var title = dvChart.CreateHeader();
      title.Title = rdlChart.Title.Caption;
      title.Style = rdlChart.Title.Style;
      // Substring matching: a position containing "Center" is centered, then "Left" aligns left,
      // and anything else aligns right. So "TopLeft" gives Left and "BottomCenter" gives Center.
      title.HAlign = rdlChart.Title.Position.ToString().Contains("Center")
        ? HAlign.Center
        : rdlChart.Title.Position.ToString().Contains("Left") ? HAlign.Left : HAlign.Right;
      CopyTextStyle(title.TextStyle, rdlChart.Title.Style);
      dvChart.Header = title;
    }

    /// <summary>
    /// Builds at most one encoding, always from the first data point, which must exist. A null
    /// source value becomes an empty expression. Range subtypes other than Stock, BoxPlot,
    /// Candlestick and Bar still add an encoding, but with no Field set.
    /// </summary>
    private static Collection<ValueAggregateEncoding> CreateValueEncodings(Import.Models.Chart chart, ChartSeries series)
    {
      var valueEncodings = new Collection<ValueAggregateEncoding>();
      var newValueEncoding = new ValueAggregateEncoding();

      switch (series.Type)
      {
        case "Range":
          if (series.Subtype == "Stock" || series.Subtype == "BoxPlot" || series.Subtype == "Candlestick")
          {
            // Stock-like ranges map Low, High, Start and End to the DV keys low, high, open and
            // close.
            var items = new Dictionary<string, FieldItem>
            {
              { "low", new FieldItem(series.DataPoints[0].ChartDataPointValues.Low ?? ExpressionInfo.EmptyString) },
              { "high", new FieldItem(series.DataPoints[0].ChartDataPointValues.High ?? ExpressionInfo.EmptyString) },
              { "open", new FieldItem(series.DataPoints[0].ChartDataPointValues.Start ?? ExpressionInfo.EmptyString) },
              { "close", new FieldItem(series.DataPoints[0].ChartDataPointValues.End ?? ExpressionInfo.EmptyString) }
            };
            newValueEncoding.Field = new ComplexField { Items = items };
          }

          if (series.Subtype == "Bar")
          {
            newValueEncoding.Field = new ComplexField
            {
              Items =
              {
                {"lower", new FieldItem(series.DataPoints[0].ChartDataPointValues.Low ?? ExpressionInfo.EmptyString)},
                {"upper", new FieldItem(series.DataPoints[0].ChartDataPointValues.High ?? ExpressionInfo.EmptyString)}
              }
            };
          }

          valueEncodings.Add(newValueEncoding);
          break;
        case "Scatter":
          // Scatter puts X then Y into a single field with two items.
          newValueEncoding.Field = new SimpleField
          {
            Items = new Collection<FieldItem>()
            {
              new FieldItem(series.DataPoints[0].ChartDataPointValues.X ?? ExpressionInfo.EmptyString),
              new FieldItem(series.DataPoints[0].ChartDataPointValues.Y ?? ExpressionInfo.EmptyString),
            }
          };
          valueEncodings.Add(newValueEncoding);
          break;
        case "Polar":
          newValueEncoding.Field = new SimpleField
          {
            Items = new Collection<FieldItem>()
            {
              new FieldItem(series.DataPoints[0].ChartDataPointValues.Y ?? ExpressionInfo.EmptyString),
            }
          };
          valueEncodings.Add(newValueEncoding);
          break;
        default:
          // Other types add an encoding only when Y is present; with no Y, the series adds no
          // value encoding to its plot.
          if (series.DataPoints[0].ChartDataPointValues.Y != null)
          {
            newValueEncoding.Field = new SimpleField
            {
              Items = new Collection<FieldItem>()
              {
                new FieldItem(series.DataPoints[0].ChartDataPointValues.Y ?? ExpressionInfo.EmptyString),
              }
            };
            valueEncodings.Add(newValueEncoding);
          }

          break;
      }

      return valueEncodings;
    }

    /// <summary>
    /// Types without category support merge every series and category group expression into a
    /// single detail encoding, series first. Its sorting comes from the first sort expression found
    /// in that same order, and no groups at all gives an empty result.
    /// </summary>
    private static Collection<ValueAggregateEncoding.DetailEncoding> CreateDetailsEncoding(Import.Models.Chart chart, DvChartTypeInfo dvChartType)
    {
      var result = new Collection<ValueAggregateEncoding.DetailEncoding>();

      if (!dvChartType.SupportsCategoryEncoding())
      {
        var detailEncodingFieldItems = new Collection<FieldItem>().AddRange(
          chart.ChartSeriesHierarchy.ChartMembers.SelectMany(s => s.Grouping.GroupExpressions.Select(x => new FieldItem(x))).Concat(
            chart.ChartCategoryHierarchy.ChartMembers.SelectMany(s => s.Grouping.GroupExpressions.Select(x => new FieldItem(x)))));
        var sorting = chart.ChartSeriesHierarchy.ChartMembers.SelectMany(s => s.SortExpressions)
          .Concat(chart.ChartCategoryHierarchy.ChartMembers.SelectMany(s => s.SortExpressions));

        if (detailEncodingFieldItems.Count > 0)
        {
          result.Add(new ValueAggregateEncoding.DetailEncoding
          {
            Field = new SimpleField {Items = detailEncodingFieldItems},
            Group = dvChartType.DetailGroupType,
            SortingField = sorting.Any() ? sorting.First().Value : ExpressionInfo.EmptyString,
            Sort = sorting.Any() ? ChartEnumConverter.SortByDirectionToDVSortType[sorting.First().Direction] : dvChartType.DefaultSortType,
            SortingAggregate = sorting.Any() ? GetAggregate(sorting.First().Value.ToString()) : AggregateType.None
          });
        }

        return result;
      }

      // Types with category support get one detail encoding per series group expression. Each
      // member's first sort expression applies to all of its groups, and Sort is None when the
      // member has none.
      chart.ChartSeriesHierarchy?.ChartMembers?.ForEach(member =>
      {
        var sorting = member.SortExpressions.FirstOrDefault();

        member.Grouping?.GroupExpressions.ForEach(groupExpression =>
        {
          result.Add(new ValueAggregateEncoding.DetailEncoding
          {
            Field = new SimpleField {Items = new Collection<FieldItem>().AddRange(new FieldItem(groupExpression))},
            Group = dvChartType.DetailGroupType,
            SortingField = sorting?.Value ?? ExpressionInfo.EmptyString,
            Sort = sorting != null ? ChartEnumConverter.SortByDirectionToDVSortType[sorting.Direction] : SortType.None,
            SortingAggregate = sorting != null ? GetAggregate(sorting.Value.ToString()) : AggregateType.None
          });
        });
      });

      return result;
    }

    /// <summary>
    /// Gathers category group expressions from all nesting levels through PopulateEncoding. Sorting
    /// comes from the first top-level member that has any sort expression.
    /// </summary>
    private static ValueAggregateEncoding.CategoryEncoding CreateCategoryEncoding(Import.Models.Chart chart)
    {
      var result = new ValueAggregateEncoding.CategoryEncoding();
      PopulateEncoding(result, chart.ChartCategoryHierarchy.ChartMembers);
      var memberWithSorting = chart.ChartCategoryHierarchy.ChartMembers.FirstOrDefault(c => c.SortExpressions != null && c.SortExpressions.Count > 0);

      if (memberWithSorting != null)
      {
        result.SortingField = memberWithSorting.SortExpressions[0].Value;
        result.Sort = ChartEnumConverter.SortByDirectionToDVSortType[memberWithSorting.SortExpressions[0].Direction];
        result.SortingAggregate = GetAggregate(memberWithSorting.SortExpressions[0].Value.ToString());
      }

      return result;
    }

    /// <summary>
    /// Strips whitespace and '=' from both ends, then matches prefixes case-sensitively. StDevP and
    /// VarP are checked before StDev and Var, because "StDevP(" also starts with "StDev". So
    /// "=Fields!A.Value" gives None, "=Count(x)" gives Count, and "=Sum(x)" or any unrecognized
    /// text gives Sum.
    /// </summary>
    private static AggregateType GetAggregate(string expression)
    {
      expression = expression.Trim().Trim('=');

      if (expression.StartsWith("Fields!"))
      {
        return AggregateType.None;
      }

      if (expression.StartsWith("Count"))
      {
        return AggregateType.Count;
      }

      if (expression.StartsWith("Min"))
      {
        return AggregateType.Min;
      }

      if (expression.StartsWith("Max"))
      {
        return AggregateType.Max;
      }

      if (expression.StartsWith("Avg"))
      {
        return AggregateType.Average;
      }

      if (expression.StartsWith("StDevP"))
      {
        return AggregateType.PopulationStandardDeviation;
      }

      if (expression.StartsWith("StDev"))
      {
        return AggregateType.StandardDeviation;
      }

      if (expression.StartsWith("VarP"))
      {
        return AggregateType.PopulationVariance;
      }

      if (expression.StartsWith("Var"))
      {
        return AggregateType.Variance;
      }

      return AggregateType.Sum;
    }

    /// <summary>
    /// Appends the group expressions of every member at this level, then recurses into the first
    /// member's children only, stopping at an empty collection. For example, Year members with
    /// Quarter under the first Year give the items [Year, Quarter]. An existing Field is appended
    /// to, never replaced.
    /// </summary>
    public static void PopulateEncoding(ValueAggregateEncoding.CategoryEncoding categoryEncoding, Collection<ChartMember> chartMembers)
    {
      if (chartMembers.Count == 0)
      {
        return;
      }

      if (categoryEncoding.Field == null)
      {
        categoryEncoding.Field = new SimpleField();
      }

      var newFields = new Collection<FieldItem>().AddRange(
        chartMembers.SelectMany(
          c => c.Grouping.GroupExpressions.Select(x => new FieldItem(x))));

      categoryEncoding.Field.Items.AddRange(newFields);
      PopulateEncoding(categoryEncoding, chartMembers.FirstOrDefault().ChartMembers);
    }

    /// <summary>
    /// Substring checks run in the order Top, Bottom, Right, Left, so "TopRight" gives Top and
    /// "RightBottom" gives Bottom. Null or unmatched text gives Right.
    /// </summary>
    public static Position ConvertLegendPosition(string rdlPosition)
    {
      var positionString = rdlPosition ?? "Right";

      if (positionString.Contains("Top"))
      {
        return Position.Top;
      }

      if (positionString.Contains("Bottom"))
      {
        return Position.Bottom;
      }

      if (positionString.Contains("Right"))
      {
        return Position.Right;
      }

      if (positionString.Contains("Left"))
      {
        return Position.Left;
      }

      return Position.Right;
    }

    private static IEnumerable<LegendOption> CreatePlotLegends(Chart dvChart, Import.Models.Chart rdlChart)
    {
      // Distinct is reapplied after each series, so legend types keep the order in which they
      // first appear.
      var legendTypes = new List<LegendType>();

      foreach (var series in rdlChart.ChartData.ChartSeriesCollection)
      {
        var dvChartType = SeriesInfo.GetInfo(series.Type, series.Subtype);
        legendTypes.AddRange(dvChartType.SupportedLegends());
        legendTypes = legendTypes.Distinct().ToList();
      }

      var rdlLegend = rdlChart.Legends.FirstOrDefault();
      // Without an RDL legend, every plot legend is hidden at position Right.
      var isLegendHidden = rdlLegend == null || ParseBool(rdlLegend.Hidden, false);
      var legendPosition = ConvertLegendPosition(rdlLegend?.Position?.ToString());

      var legends = new List<LegendOption>();

      // One legend per distinct type, named Legend1, Legend2 and so on. All of them share the
      // first RDL legend's style, title, position and hidden flag.
      for (var x = 0; x < legendTypes.Count(); x++)
      {
        var legend = dvChart.CreateLegend($"Legend{x + 1}");
        legend.Type = legendTypes[x];

        if (rdlLegend != null)
        {
          legend.Style = rdlLegend.Style;
          legend.Title = rdlLegend.Title.Caption;
        }

        legend.Orientation = Orientation.Vertical;
        legend.Position = legendPosition;
        legend.Hidden = isLegendHidden;

        legends.Add(legend);
      }

      if (rdlLegend != null)
      {
        foreach (var legend in legends)
        {
          CopyTextStyle(legend.TextStyle, rdlLegend.Style);
          CopyTextStyle(legend.TitleStyle, rdlLegend.Title.Style);
        }
      }

      return legends;
    }

    /// <summary>
    /// Mirrors the first RDL legend; with none, the global legend is hidden at the Right position,
    /// always vertical.
    /// </summary>
    private static GlobalLegendOption CreateGlobalLegend(ChartLegend firstLegend)
    {
      var rdlHidden = firstLegend == null || ParseBool(firstLegend.Hidden, false);
      var rdlPosition = ConvertLegendPosition(firstLegend?.Position?.ToString());

      var legend = new GlobalLegendOption
      {
        Hidden = rdlHidden,
        Position = rdlPosition,
        Orientation = Orientation.Vertical
      };

      if (firstLegend != null)
      {
        legend.Style = firstLegend.Style;
        CopyTextStyle(legend.TextStyle, firstLegend.Style);
        CopyTextStyle(legend.TitleStyle, firstLegend.Title.Style);
      }

      return legend;
    }

    /// <summary>
    /// Null, empty, "inherit" and "inherited" (any case) all become an empty expression, so callers
    /// can test for no format with IsEmptyString.
    /// </summary>
    private static ExpressionInfo CutInherited(ExpressionInfo expr)
    {
      if (string.IsNullOrEmpty((string) expr) || string.Equals((string) expr, "inherit", StringComparison.OrdinalIgnoreCase) ||
          string.Equals((string) expr, "inherited", StringComparison.OrdinalIgnoreCase))
      {
        return ExpressionInfo.EmptyString;
      }

      return expr;
    }

    /// <summary>
    /// Copies only font and text properties; border, background and padding on the target are left
    /// as they are.
    /// </summary>
    private static void CopyTextStyle(Style target, Style source)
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

    /// <summary>
    /// True only when the string form is exactly "NaN"; a null expression gives null, which is not
    /// "NaN", so the result is false.
    /// </summary>
    private static bool IsNaN(ExpressionInfo expr)
    {
      return expr?.ToString() == "NaN";
    }

    /// <summary>
    /// bool.TryParse accepts "true" or "false" in any case, with surrounding spaces. Expressions
    /// such as "=Fields!X.Value" do not parse and return the fallback.
    /// </summary>
    private static bool ParseBool(ExpressionInfo expression, bool fallback)
    {
      if (bool.TryParse((string) expression, out var value))
        return value;

      return fallback;
    }
  }
}
