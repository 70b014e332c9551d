/*
 * Converts an Excel chart's series formatting into option objects for a data-visualization chart.
 * GetChartTypeOptions reads a series' display type, and the whole chart's stock type, into a
 * ChartTypeOptions whose ChartKind string and flags then decide which colour branch
 * BuildColorOptions takes. Per-point fills, line width/alpha/dash settings, axis slots and a
 * shared X-value check are produced by smaller helpers. The static tables at the end translate
 * Excel enum values such as tick marks, legend edges and time units into their visualization
 * counterparts. SeriesEntry groups a name, slot, options and chart group, and AxisComparers orders
 * such entries by slot.
 */
using System;
using ChartGroup = GrapeCity.Documents.Excel.Drawing.ChartGroup; // two imported namespaces hold this name: the one this file means
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.DataVisualization.Options;
using ChartSeries = GrapeCity.Documents.Excel.Drawing.ChartSeries; // ambiguity
using AxisGroup = GrapeCity.Documents.Excel.Drawing.AxisGroup;
using AxisPosition = GrapeCity.DataVisualization.Options.AxisPosition;
using ChartType = GrapeCity.Documents.Excel.Drawing.ChartType;
using LegendPosition = GrapeCity.Documents.Excel.Drawing.LegendPosition;
using LineDashStyle = GrapeCity.Documents.Excel.Drawing.LineDashStyle;
using TickLabelPosition = GrapeCity.Documents.Excel.Drawing.TickLabelPosition;
using TickMark = GrapeCity.Documents.Excel.Drawing.TickMark;
using TimeUnit = GrapeCity.Documents.Excel.Drawing.TimeUnit;

namespace GrapeCity.Documents.Excel.ViewModel
{

  internal partial class ChartOptionsBuilder
  {
    /// <summary>
    /// Picks colours for one series by typeOptions.ChartKind, normally taken from
    /// GetChartTypeOptions. Each branch sets at most one of lineColor and fillColor, which are
    /// appended after the branch. Pie-based and hierarchy kinds instead rewrite entries of colors
    /// directly. Kinds not tested here, such as Candlestick and HighLowOpenClose, leave colors
    /// unchanged.
    /// </summary>
    private void BuildColorOptions(List<IColorOption> colors, ChartSeries series, ChartTypeOptions typeOptions)
    {
      string lineColor = null;
      IColorOption fillColor = null;

      // The kind checks are exact, case-sensitive string comparisons against the values
      // GetChartTypeOptions assigns.
      if (typeOptions.ChartKind == "Line")
      {
        lineColor = series.GetLineColorText(false, true, false);
      }
      else if (typeOptions.ChartKind == "Radar")
      {
        if (typeOptions.IsRadarFilled)
        {
          fillColor = CreateFillColor(series.ChartFormat.Fill, false, true, false, true);
        }
        else if (typeOptions.IsRadarMarkers)
        {
          // The marker text is wrapped in a new object, so fillColor is non-null here and is
          // appended below whatever text the call returns.
          fillColor = new _CssColorOption{color = series.GetMarkerFillColorText(false, true, false)};
        }
        else
        {
          lineColor = series.GetLineColorText(false, true, false);
        }
      }
      else if (typeOptions.ChartKind == "Bar" || typeOptions.ChartKind == "Area")
      {
        if (typeOptions.IsPieBased)
        {
          // Every slice of a pie or doughnut has its own fill, so the whole list is replaced by
          // per-point colours. Both locals stay null, so nothing more is appended after this
          // branch.
          this.ReplaceColorOptions(colors, series, true);
        }
        else
        {
          fillColor = CreateFillColor(series.ChartFormat.Fill, false, true, false, true);
        }
      }
      else if (typeOptions.ChartKind == "Scatter")
      {
        if (typeOptions.IsBubble)
        {
          fillColor = CreateFillColor(series.ChartFormat.Fill, false, true, false, true);
        }
        else
        {
          fillColor = new _CssColorOption
          {color = series.GetMarkerFillColorText(false, true, false)
          };
        }
      }
      else if (typeOptions.ChartKind == "Sunburst" || typeOptions.ChartKind == "TreeMap")
      {
        // Position i in colors matches the i-th hierarchy node in sorted order. For example, with
        // two existing colours and three nodes, entries 0 and 1 are overwritten and a third is
        // added.
        DataPointCollection points = series.DataPoints;

        // Each returned index selects a hierarchy node, and that node's Index field is the data point
        // index used for the colour.
        List<int> nodeIndexes = series.HierarchyDataModel.GetSortedIndices();

        for (int i = 0; i < nodeIndexes.Count; i++)
        {
          DataPointFormat point = points[series.HierarchyDataModel.Nodes[nodeIndexes[i]].Index];
          // A null point writes nothing for this i: colors[i] keeps its old value, or, when the
          // list is shorter, the next Add lands at the end rather than at position i.
          if (point != null)
          {
            IColorOption pointColor = new _CssColorOption {color = point.GetColorText(false, true, false)};
            if (colors.Count > i)
            {
              colors[i] = pointColor;
            }
            else
            {
              colors.Add(pointColor);
            }
          }
        }
      }

      // A null or empty line colour text adds no entry.
      if (!string.IsNullOrEmpty(lineColor))
      {
        colors.Add((IColorOption)new _CssColorOption {color = lineColor });
      }

      if (fillColor != null)
      {
        colors.Add(fillColor);
      }
    }

    /// <summary>
    /// Clears first, so the per-point list fully replaces anything earlier series put into colors.
    /// </summary>
    private void ReplaceColorOptions(List<IColorOption> colors, ChartSeries series, bool includeAlpha)
    {
      List<IColorOption> pointColors = this.BuildPointColors(series, false, includeAlpha);
      colors.Clear();
      colors.AddRange(pointColors);
    }

    /// <summary>
    /// Yields one fill colour per point index from 0 to Extension-1, fetching each point through
    /// GetOrCreatePoint. Null colours are dropped, so list positions can drift from point indexes.
    /// For example, with Extension 3 and a null colour for point 1, the result has two entries and
    /// the second belongs to point 2.
    /// </summary>
    private List<IColorOption> BuildPointColors(ChartSeries series, bool useGrayscale, bool includeAlpha, bool keepEmpty = false)
    {
      DataPointCollection points = series.DataPoints;

      // An Extension of zero or less gives an empty list.
      int count = points.Extension;

      List<IColorOption> result = new List<IColorOption>();
      {
        for (int i = 0; i < count; i++)
        {
          DataPointFormat point = points.GetOrCreatePoint(i);
          IColorOption color = CreateFillColor(point.Format2.Fill, useGrayscale, includeAlpha, keepEmpty, true);
          if (color != null)
          {
            result.Add(color);
          }
        }

        return result;
      }
    }

    /// <summary>
    /// Concatenates the series lists in the order of the entries in Item1. Every entry name must be
    /// a key of Item2, or the indexer throws KeyNotFoundException. A name listed twice adds its
    /// series twice.
    /// </summary>
    private List<ChartSeries> FlattenSeriesGroups(Tuple<List<SeriesEntry>, Dictionary<string, List<ChartSeries>>> groups)
    {
      List<SeriesEntry> entries = groups.Item1;

      Dictionary<string, List<ChartSeries>> seriesByName = groups.Item2;

      List<ChartSeries> result = new List<ChartSeries>();

      for (int i = 0; i < entries.Count; i++)
      {
        string name = entries[i].SeriesName;

        List<ChartSeries> seriesList = seriesByName[name];

        for (int j = 0; j < seriesList.Count; j++)
        {
          result.Add(seriesList[j]);
        }
      }

      return result;
    }

    /// <summary>
    /// Maps an axis group and kind string to a ChartKind slot, which AxisComparers sorts by. A
    /// group that is neither Primary nor Secondary gives None. Candlestick is only singled out on
    /// the secondary axis; on the primary axis it falls into PrimaryOther.
    /// </summary>
    private ChartKind GetSeriesSlot(AxisGroup axisGroup, string chartKind)
    {
      ChartKind slot = ChartKind.None;
      {
        if (axisGroup == AxisGroup.Primary)
        {
          if (chartKind == "Line")
          {
            slot = ChartKind.PrimaryLine;
          }
          else if (chartKind == "Area")
          {
            slot = ChartKind.PrimaryArea;
          }
          else
          {
            slot = ChartKind.PrimaryOther;
          }
        }
        else if (axisGroup == AxisGroup.Secondary)
        {
          if (chartKind == "Line")
          {
            slot = ChartKind.SecondaryLine;
          }
          else if (chartKind == "Area")
          {
            slot = ChartKind.SecondaryArea;
          }
          else if (chartKind == "Candlestick")
          {
            slot = ChartKind.Stock_OHLC;
          }
          else
          {
            slot = ChartKind.SecondaryOther;
          }
        }

        return slot;
      }
    }

    /// <summary>
    /// Packs line settings into a ColorStop: StartValue holds the width, EndValue the alpha, Color
    /// the stroke colour and Caption the dash pattern. It returns null when the format or its line
    /// is null.
    /// </summary>
    private ColorStop BuildLineOptions(IChartFormat format, bool useGrayscale, bool includeAlpha, bool keepEmpty = false)
    {
      if (format != null && format.Line != null)
      {
        ILineFormat line = format.Line;

        ColorStop result = new ColorStop();
        // A zero or negative weight leaves StartValue at its default.
        if (line.Weight > 0)
        {
          result.StartValue = line.Weight;
        }

        string color = ChartTypeHelper.ToCssColor(line.Color, useGrayscale, includeAlpha, keepEmpty);

        // Alpha is stored separately only when the colour string was built without it.
        if (!includeAlpha)
        {
          result.EndValue = ChartTypeHelper.GetCssAlpha(line.Color);
        }

        // A hidden line always gets "transparent". Otherwise Color is set for non-empty text, or
        // for empty text when keepEmpty is true. Null text leaves Color unset.
        if (!line.Visible)
        {
          result.Color = new _CssColorOption {color = "transparent" };
        }
        else if (!string.IsNullOrEmpty(color) || color == "" && keepEmpty)
        {
          result.Color = new _CssColorOption {color = color };
        }

        // Patterns are comma-separated dash and gap lengths; for example, DashDot "4,3,1,3" draws
        // 4, skips 3, draws 1 and skips 3. Solid and any style not listed leave the pattern null.
        string dashArray = null;
        switch (line.DashStyle)
        {
          case LineDashStyle.SquareDot:
          case LineDashStyle.RoundDot:
            dashArray = "1,3";
            break;
          case LineDashStyle.Dash:
            dashArray = "4,3";
            break;
          case LineDashStyle.DashDot:
            dashArray = "4,3,1,3";
            break;
          case LineDashStyle.DashDotDot:
            dashArray = "4,3,1,3,1,3";
            break;
          case LineDashStyle.LongDash:
            dashArray = "8,3";
            break;
          case LineDashStyle.LongDashDot:
            dashArray = "8,3,1,3";
            break;
          case LineDashStyle.LongDashDotDot:
            dashArray = "8,3,1,3,1,3";
            break;
          case LineDashStyle.SysDash:
            dashArray = "3,1";
            break;
          case LineDashStyle.SysDot:
            dashArray = "1,1";
            break;
          case LineDashStyle.SysDashDot:
            dashArray = "3,1,1,1";
            break;
          case LineDashStyle.Solid:
            break;
        }

        // Caption carries the dash string rather than display text.
        result.Caption = dashArray;
        return result;
      }

      return null;
    }

    /// <summary>
    /// series.DisplayChartType sets the base kind and flags. chartType, the whole chart's type,
    /// only matters for the stock overrides applied after the switch.
    /// </summary>
    private ChartTypeOptions GetChartTypeOptions(ChartSeries series, ChartType chartType, bool isVolumeSeries)
    {
      ChartType seriesType = series.DisplayChartType;

      ChartTypeOptions options = new ChartTypeOptions();
      // Any display type not listed falls to the default case and becomes a plain "Bar".
      switch (seriesType)
      {
        case ChartType.Column3D:
        case ChartType.ColumnClustered:
        case ChartType.ColumnClustered3D:
          options.ChartKind = "Bar";
          break;
        case ChartType.ColumnStacked:
        case ChartType.ColumnStacked100:
        case ChartType.ColumnStacked3D:
        case ChartType.ColumnStacked1003D:
          options.ChartKind = "Bar";
          options.Grouping = Group.Stack;
          break;
        case ChartType.BarStacked:
        case ChartType.BarStacked100:
        case ChartType.BarStacked3D:
        case ChartType.BarStacked1003D:
          options.ChartKind = "Bar";
          options.Grouping = Group.Stack;
          options.IsHorizontal = true;
          break;
        case ChartType.BarClustered:
        case ChartType.BarClustered3D:
          options.ChartKind = "Bar";
          options.IsHorizontal = true;
          break;
        case ChartType.Line3D:
        case ChartType.Line:
        case ChartType.XYScatterLinesNoMarkers:
          options.ChartKind = "Line";
          break;
        case ChartType.LineMarkers:
        case ChartType.XYScatterLines:
          options.ChartKind = "Line";
          options.HasMarkers = true;
          break;
        case ChartType.LineStacked:
        case ChartType.LineStacked100:
          options.ChartKind = "Line";
          options.Grouping = Group.Stack;
          break;
        case ChartType.LineMarkersStacked:
        case ChartType.LineMarkersStacked100:
          options.ChartKind = "Line";
          options.Grouping = Group.Stack;
          options.HasMarkers = true;
          break;
        case ChartType.Area3D:
        case ChartType.Area:
          options.ChartKind = "Area";
          break;
        case ChartType.AreaStacked:
        case ChartType.AreaStacked100:
        case ChartType.AreaStacked3D:
        case ChartType.AreaStacked1003D:
          options.ChartKind = "Area";
          options.Grouping = Group.Stack;
          break;
        case ChartType.XYScatter:
          options.ChartKind = "Scatter";
          break;
        // Smooth scatter types are drawn as lines with spline smoothing rather than as "Scatter".
        case ChartType.XYScatterSmooth:
          options.ChartKind = "Line";
          options.HasMarkers = true;
          options.LineSmoothing = LineAspect.Spline;
          break;
        case ChartType.XYScatterSmoothNoMarkers:
          options.ChartKind = "Line";
          options.LineSmoothing = LineAspect.Spline;
          break;
        case ChartType.Bubble:
        case ChartType.Bubble3DEffect:
          options.ChartKind = "Scatter";
          options.IsBubble = true;
          break;
        // Pie and doughnut types become stacked bars flagged IsPieBased, which sends
        // BuildColorOptions to per-point colours.
        case ChartType.Pie3D:
        case ChartType.Pie:
        case ChartType.PieOfPie:
        case ChartType.PieExploded:
        case ChartType.PieExploded3D:
        case ChartType.BarOfPie:
          options.ChartKind = "Bar";
          options.Grouping = Group.Stack;
          options.IsPieBased = true;
          break;
        case ChartType.Doughnut:
        case ChartType.DoughnutExploded:
          options.ChartKind = "Bar";
          options.IsPieBased = true;
          options.Grouping = Group.Stack;
          options.IsDoughnut = true;
          break;
        case ChartType.Sunburst:
          options.ChartKind = "Sunburst";
          break;
        case ChartType.Treemap:
          options.ChartKind = "TreeMap";
          break;
        case ChartType.Radar:
          options.ChartKind = "Radar";
          options.IsHorizontal = true;
          options.IsRadar = true;
          break;
        case ChartType.RadarFilled:
          options.ChartKind = "Radar";
          options.IsHorizontal = true;
          options.IsRadar = true;
          options.IsRadarFilled = true;
          break;
        case ChartType.RadarMarkers:
          options.ChartKind = "Radar";
          options.IsHorizontal = true;
          options.IsRadar = true;
          options.IsRadarMarkers = true;
          options.HasMarkers = true;
          break;
        case ChartType.Funnel:
          options.ChartKind = "Bar";
          options.IsHorizontal = true;
          options.IsFunnel = true;
          break;
        default:
          options.ChartKind = "Bar";
          break;
      }

      // Mode 0 means candlestick, 1 high-low-open-close, and 2 volume. In the two volume stock
      // types, the volume series and any series displayed as Line are changed, and other series
      // keep their mapped kind. StockOHLC and StockHLC override every series.
      if (chartType == ChartType.StockVOHLC)
      {
        if (isVolumeSeries)
        {
          options.IsStockVolume = true;
          options.Mode = 2;
        }
        else if (seriesType == ChartType.Line)
        {
          options.ChartKind = "Candlestick";
          options.Mode = 0;
        }
      }
      else if (chartType == ChartType.StockVHLC)
      {
        if (isVolumeSeries)
        {
          options.IsStockVolume = true;
          options.Mode = 2;
        }
        else if (seriesType == ChartType.Line)
        {
          options.ChartKind = "HighLowOpenClose";
          options.Mode = 1;
        }
      }
      else if (chartType == ChartType.StockOHLC)
      {
        options.ChartKind = "Candlestick";
        options.Mode = 0;
      }
      else if (chartType == ChartType.StockHLC)
      {
        options.ChartKind = "HighLowOpenClose";
        options.Mode = 1;
      }

      // Series the helper classifies as scatter or bubble are marked IsAreaLike, and also
      // IsAreaBaseline when their X values are empty.
      bool hasEmptyXValues = series.HasEmptyXValues();
      if (ChartTypeHelper.IsScatterType(seriesType)
        || ChartTypeHelper.IsBubbleType(seriesType))
      {
        options.IsAreaLike = true;
        if (hasEmptyXValues)
        {
          options.IsAreaBaseline = true;
        }
      }

      return options;
    }

    /// <summary>
    /// Returns null for fewer than two series. Otherwise, in ExplicitIndex order, the first series
    /// with non-empty X values and non-null Values supplies the reference X values. Those reference
    /// values are returned if any later series has X values that differ from them.
    /// </summary>
    private object[] FindUniqueFormats(List<ChartSeries> seriesList)
    {
      object[] result = null;
      {
        if (seriesList.Count > 1)
        {
          object[] firstXValues = null;

          // OrderBy and ToList build a new list, so the caller's list order is unchanged.
          seriesList = seriesList
            .OrderBy(_ => _.ExplicitIndex)
            .ToList();
          foreach (ChartSeries series in seriesList)
          {
            if (firstXValues == null)
            {
              // Series before the first one that qualifies as the reference are skipped without
              // being compared.
              if (!series.HasEmptyXValues() && series.Values != null)
              {
                firstXValues = series.XValues;
              }
            }
            else
            {
              bool bothValid = false;
              // For scatter series, when both arrays pass AllValuesArenvoZoOrBlank they count as
              // matching even if their contents differ.
              if (ChartTypeHelper.IsScatterType(series.ChartType))
              {
                bool firstValid = ChartTypeHelper.AllValuesArenvoZoOrBlank(firstXValues, true);
                bool currentValid = ChartTypeHelper.AllValuesArenvoZoOrBlank(series.XValues, true);
                bothValid = firstValid & currentValid;
              }

              // Once result is set, no later series clears it. The value returned is the reference
              // array, not the differing one.
              if (!(series.HasEmptyXValues() || this.AreFormatsEqual(firstXValues, series.XValues) || bothValid))
              {
                result = firstXValues;
              }
            }
          }
        }

        return result;
      }
    }

    /// <summary>
    /// Compares two arrays element by element, allowing nulls. Two null arrays are equal, and
    /// exactly one null array is unequal. For example, {1, null} equals {1, null}, but {null} does
    /// not equal {2}.
    /// </summary>
    private bool AreFormatsEqual(object[] first, object[] second)
    {
      if (first == null
        || second == null)
      {
        return first == null
          && second == null;
      }

      if (first.Length != second.Length)
      {
        return false;
      }

      for (int i = 0; i < first.Length; i++)
      {
        // A null in both arrays at one index counts as a match. A null only in first fails through
        // the null check, and a null only in second fails through Equals.
        if (first[i] != null || second[i] != null)
        {
          if (first[i] == null || !first[i].Equals(second[i]))
          {
            return false;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Returns the first series whose HasHiddenValues is false, and null for an empty list or when
    /// every series has hidden values.
    /// </summary>
    private ChartSeries FirstNotDeleted(List<ChartSeries> seriesList)
    {
      foreach (ChartSeries series in seriesList)
      {
        if (!series.HasHiddenValues)
        {
          return series;
        }
      }

      return null;
    }

    /// <summary>
    /// Lists the value field names in order for each stock chart type. The volume variants put
    /// "volume" first.
    /// </summary>
    private static readonly Dictionary<ChartType, string[]> StockFieldNames = new Dictionary<ChartType, string[]>
    {
      {
        ChartType.StockHLC,
        new[] { "high", "low", "close" }
      },
      {
        ChartType.StockOHLC,
        new[] { "open", "high", "low", "close" }
      },
      {
        ChartType.StockVHLC,
        new[] { "volume", "high", "low", "close" }
      },
      {
        ChartType.StockVOHLC,
        new[] { "volume", "open", "high", "low", "close" }
      }
    };
    /// <summary>
    /// Bottom and left edges map to Start, top and right edges to End.
    /// </summary>
    private static readonly Dictionary<LegendPosition2, AxisPosition> AxisPositionByEdge = new Dictionary<LegendPosition2, AxisPosition>
    {
      {
        LegendPosition2.b,
        AxisPosition.Start
      },
      {
        LegendPosition2.t,
        AxisPosition.End
      },
      {
        LegendPosition2.l,
        AxisPosition.Start
      },
      {
        LegendPosition2.r,
        AxisPosition.End
      }
    };
    /// <summary>
    /// Pairs each edge with its opposite; every pairing goes both ways.
    /// </summary>
    private static readonly Dictionary<LegendPosition2, LegendPosition2> OppositeEdges = new Dictionary<LegendPosition2, LegendPosition2>
    {
      {
        LegendPosition2.b,
        LegendPosition2.t
      },
      {
        LegendPosition2.t,
        LegendPosition2.b
      },
      {
        LegendPosition2.l,
        LegendPosition2.r
      },
      {
        LegendPosition2.r,
        LegendPosition2.l
      }
    };
    /// <summary>
    /// Maps each of the four Excel tick mark values to the visualization value of the same name.
    /// </summary>
    private static readonly Dictionary<TickMark, GrapeCity.DataVisualization.Options.TickMark> TickMarkMap = new Dictionary<TickMark, GrapeCity.DataVisualization.Options.TickMark>
    {
      {
        TickMark.None,
        GrapeCity.DataVisualization.Options.TickMark.None
      },
      {
        TickMark.Outside,
        GrapeCity.DataVisualization.Options.TickMark.Outside
      },
      {
        TickMark.Inside,
        GrapeCity.DataVisualization.Options.TickMark.Inside
      },
      {
        TickMark.Cross,
        GrapeCity.DataVisualization.Options.TickMark.Cross
      }
    };
    /// <summary>
    /// NextToAxis maps to null, which leaves no explicit position, while None maps to Zero rather
    /// than to a value named None.
    /// </summary>
    private static readonly Dictionary<TickLabelPosition, AxisPosition?> TickLabelPositionMap = new Dictionary<TickLabelPosition, AxisPosition?>
    {
      {
        TickLabelPosition.None,
        AxisPosition.Zero
      },
      {
        TickLabelPosition.NextToAxis,
        null
      },
      {
        TickLabelPosition.Low,
        AxisPosition.Start
      },
      {
        TickLabelPosition.High,
        AxisPosition.End
      }
    };
    private static readonly Dictionary<TimeUnit, string> TimeUnitNames = new Dictionary<TimeUnit, string>
    {
      {
        TimeUnit.Days,
        "Day"
      },
      {
        TimeUnit.Months,
        "Month"
      },
      {
        TimeUnit.Years,
        "Year"
      }
    };
    /// <summary>
    /// Months and Years use fixed counts of 30 and 365 days, so conversions through this table
    /// approximate calendar lengths.
    /// </summary>
    private static readonly Dictionary<TimeUnit, int> TimeUnitDays = new Dictionary<TimeUnit, int>
    {
      {
        TimeUnit.Days,
        1
      },
      {
        TimeUnit.Months,
        30
      },
      {
        TimeUnit.Years,
        365
      }
    };
    /// <summary>
    /// Corner and Custom have no counterpart in the visualization enum and fall back to Right.
    /// </summary>
    private static readonly Dictionary<LegendPosition, GrapeCity.DataVisualization.Options.LegendPosition> LegendPositionMap = new Dictionary<LegendPosition, GrapeCity.DataVisualization.Options.LegendPosition>()
    {
      {
        LegendPosition.Top,
        GrapeCity.DataVisualization.Options.LegendPosition.Top
      },
      {
        LegendPosition.Bottom,
        GrapeCity.DataVisualization.Options.LegendPosition.Bottom
      },
      {
        LegendPosition.Left,
        GrapeCity.DataVisualization.Options.LegendPosition.Left
      },
      {
        LegendPosition.Right,
        GrapeCity.DataVisualization.Options.LegendPosition.Right
      },
      {
        LegendPosition.Corner,
        GrapeCity.DataVisualization.Options.LegendPosition.Right
      },
      {
        LegendPosition.Custom,
        GrapeCity.DataVisualization.Options.LegendPosition.Right
      }
    };
  }

  /// <summary>
  /// Holds the kind string and flags GetChartTypeOptions derives for one series. Flags default to
  /// false, ChartKind stays null until set, and Grouping and LineSmoothing keep their enum defaults
  /// unless a case assigns them.
  /// </summary>
  internal class ChartTypeOptions
  {
    private string chartKind;
    private GrapeCity.DataVisualization.Options.Group grouping;
    private bool isHorizontal;
    private bool hasMarkers;
    private GrapeCity.DataVisualization.Options.LineAspect lineSmoothing;
    private bool isBubble;
    private bool isPieBased;
    private bool isDoughnut;
    private bool isRadar;
    private bool isRadarFilled;
    private bool isRadarMarkers;
    private bool isStockVolume;
    private bool isAreaLike;
    private bool isFunnel;
    private bool isAreaBaseline;

    public string ChartKind
    {
      get
      {
        return this.chartKind;
      }

      set
      {
        this.chartKind = value;
      }
    }

    public GrapeCity.DataVisualization.Options.Group Grouping
    {
      get
      {
        return this.grouping;
      }

      set
      {
        this.grouping = value;
      }
    }

    public bool IsHorizontal
    {
      get
      {
        return this.isHorizontal;
      }

      set
      {
        this.isHorizontal = value;
      }
    }

    public bool HasMarkers
    {
      get
      {
        return hasMarkers;
      }

      set
      {
        hasMarkers = value;
      }
    }

    public GrapeCity.DataVisualization.Options.LineAspect LineSmoothing
    {
      get
      {
        return lineSmoothing;
      }

      set
      {
        lineSmoothing = value;
      }
    }

    public bool IsBubble
    {
      get
      {
        return isBubble;
      }

      set
      {
        isBubble = value;
      }
    }

    public bool IsPieBased
    {
      get
      {
        return isPieBased;
      }

      set
      {
        isPieBased = value;
      }
    }

    public bool IsDoughnut
    {
      get
      {
        return isDoughnut;
      }

      set
      {
        isDoughnut = value;
      }
    }

    public bool IsRadar
    {
      get
      {
        return isRadar;
      }

      set
      {
        isRadar = value;
      }
    }

    public bool IsRadarFilled
    {
      get
      {
        return isRadarFilled;
      }

      set
      {
        isRadarFilled = value;
      }
    }

    public bool IsRadarMarkers
    {
      get
      {
        return isRadarMarkers;
      }

      set
      {
        isRadarMarkers = value;
      }
    }

    public bool IsStockVolume
    {
      get
      {
        return isStockVolume;
      }

      set
      {
        isStockVolume = value;
      }
    }

    public bool IsAreaLike
    {
      get
      {
        return isAreaLike;
      }

      set
      {
        isAreaLike = value;
      }
    }

    public bool IsFunnel
    {
      get
      {
        return isFunnel;
      }

      set
      {
        isFunnel = value;
      }
    }

    public bool IsAreaBaseline
    {
      get
      {
        return isAreaBaseline;
      }

      set
      {
        isAreaBaseline = value;
      }
    }

    /// <summary>
    /// Stays -1 when no stock override applies. GetChartTypeOptions sets 0 for candlestick, 1 for
    /// high-low-open-close and 2 for a volume series.
    /// </summary>
    public int Mode = -1;
  }

  /// <summary>
  /// Carries one series group with the name FlattenSeriesGroups looks up, the slot AxisComparers
  /// sorts by, and its type options.
  /// </summary>
  internal class SeriesEntry
  {
    public string SeriesName;

    public ChartTypeOptions Options;

    public ChartKind Slot;

    public ChartGroup Series;

    /// <summary>
    /// The constructor takes slot before options, which differs from the field declaration order,
    /// so callers must pass arguments positionally in this order.
    /// </summary>
    public SeriesEntry(string seriesName, ChartKind slot, ChartTypeOptions options, ChartGroup series)
    {
      this.SeriesName = seriesName;
      this.Slot = slot;
      this.Options = options;
      this.Series = series;
    }
  }

  /// <summary>
  /// Orders GroupSeries' entries by slot (primary line, area, other, then the secondary ones, as
  /// ChartKind lists them); the sort is SeriesEntry.Slot's only reader.
  /// </summary>
  internal sealed class AxisComparers
  {
    /// <summary>
    /// A single shared instance whose CompareEntries can back the cached comparison delegate.
    /// </summary>
    public static readonly AxisComparers Instance = new AxisComparers();

    /// <summary>Cached by the caller on first use.</summary>
    public static Comparison<SeriesEntry> SeriesComparison;

    /// <summary>
    /// Sorts ascending by the integer value of Slot. Entries with equal slots compare as 0, so
    /// their relative order depends on the sort used.
    /// </summary>
    public int CompareEntries(SeriesEntry x, SeriesEntry y)
    {
      return ((int)x.Slot).CompareTo((int)y.Slot);
    }
  }

  /// <summary>
  /// A mutable key and value string holder whose properties accept any value, including null.
  /// </summary>
  internal class StringPair
  {
    private string key;
    private string value;

    public string Key
    {
      get
      {
        return this.key;
      }

      set
      {
        this.key = value;
      }
    }

    public string Value
    {
      get
      {
        return this.value;
      }

      set
      {
        this.value = value;
      }
    }
  }
}
