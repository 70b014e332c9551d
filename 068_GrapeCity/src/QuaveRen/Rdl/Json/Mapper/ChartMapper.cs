/*
 * Converts charts in both directions between the report model (Chart, Plot, Axis, encodings) and
 * the JSON design model (the Design.DV* types). Going to the design model, each Convert… overload
 * copies values as they are, except border styles, which it turns into a DVLineStyle with concrete
 * defaults. Going back, it fills every missing nullable or null reference with a ReportDefaults
 * value, an empty expression or a new Style, so the report model never holds nulls for those
 * members. Both Convert entry points build the nested parts bottom-up through the helpers, then
 * pass the finished object to CustomReportItemConverter for shared data-region and report-item
 * members.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BarOption = GrapeCity.QuaveRen.PageReportModel.DV.BarOption;
using Border = GrapeCity.QuaveRen.PageReportModel.Border;
using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
using ChartPlot = GrapeCity.QuaveRen.PageReportModel.DV.Plot;
using Design = GrapeCity.QuaveRen.Rdl.Json.Design;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;
using StyleExpressionExtensions = GrapeCity.QuaveRen.PageReportModel.StyleExpressionExtensions;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
	/// <summary>
	/// Provides capabilities to convert chart items between the report model and the design model
	/// </summary>
	public static class ChartMapper
	{
		/// <summary>
		/// Projects each report-model axis onto a new DVAxis, copying every property as it is. The
		/// plot names are copied into a new array, so changing the returned axis does not change
		/// the source collection.
		/// </summary>
		internal static Design.DVAxis[] ConvertAxes(IEnumerable<Axis> axes)
		{

			// The report property Type is stored as AxisType on the design side, and the reverse
			// ConvertAxes reads it back from there.
			return axes.Select(axis => new Design.DVAxis
			{
				AxisLine = axis.AxisLine,
				Format = axis.Format,
				LabelAngle = axis.LabelAngle,
				Labels = axis.Labels,
				LabelStyle = axis.LabelStyle,
				LineStyle = axis.LineStyle,
				LogBase = axis.LogBase,
				MajorGrid = axis.MajorGrid,
				MajorGridStyle = axis.MajorGridStyle,
				MajorTicks = axis.MajorTicks,
				MajorTickSize =axis.MajorTickSize,
				MajorTickStyle = axis.MajorTickStyle,
				MajorUnit = axis.MajorUnit,
				Max = axis.Max,
				Min = axis.Min,
				MinorGrid = axis.MinorGrid,
				MinorGridStyle = axis.MinorGridStyle,
				MinorTicks = axis.MinorTicks,
				MinorTickSize = axis.MinorTickSize,
				MinorTickStyle = axis.MinorTickStyle,
				MinorUnit = axis.MinorUnit,
				Origin = axis.Origin,
				OverlappingLabels = axis.OverlappingLabels,
				Plots = axis.Plots.ToArray(),
				Position = axis.Position,
				Reversed = axis.Reversed,
				Scale = axis.Scale,
				Style = axis.Style,
				TextStyle = axis.TextStyle,
				Title = axis.Title,
				TitleStyle = axis.TitleStyle,
				AxisType = axis.Type,
			}).ToArray();

		}

		/// <summary>
		/// Copies each per-plot legend option into a DVLegend with no defaulting; the report
		/// property Type becomes LegendType.
		/// </summary>
		internal static Design.DVLegend[] ConvertLegends(IEnumerable<LegendOption> legends)
		{
			return legends.Select(legend => new Design.DVLegend
			{
				Hidden = legend.Hidden,
				Orientation = legend.Orientation,
				Position = legend.Position,
				Style = legend.Style,
				TextStyle = legend.TextStyle,
				Title = legend.Title,
				TitleStyle = legend.TitleStyle,
				IconColor = legend.IconColor,
				LegendType = legend.Type,
			}).ToArray();
		}

		/// <summary>
		/// Flattens the key/expression dictionary into an array of key/value pairs, in the
		/// dictionary's enumeration order.
		/// </summary>
		internal static Design.DVSubfield[] ConvertSubfields(Dictionary<string, ExpressionInfo> subfields)
		{
			return subfields.Select(x => new Design.DVSubfield() { Key = x.Key, Value = x.Value }).ToArray();
		}

		/// <summary>
		/// Picks the design shape from the field's Type tag: Simple copies the expression list into
		/// an array, and any other tag is treated as complex and converts its subfields.
		/// </summary>
		internal static Design.DVEncodingField ConvertField(EncodingField field)
		{
			if (field.Type == EncodingField.FieldType.Simple)
			{
				return new Design.DVEncodingField
				{
					FieldType = EncodingField.FieldType.Simple,
					Value = (field as SimpleField).Value.ToArray(),
				};
			}

			return new Design.DVEncodingField
			{
				FieldType = EncodingField.FieldType.Complex,
				Subfields = ConvertSubfields((field as ComplexField).Subfields),
			};
		}

		/// <summary>
		/// Builds the design encoding subtype that matches the runtime type of the report encoding,
		/// so callers can downcast the result with "as". A null encoding gives null, which lets
		/// optional plot encodings such as Color or Shape stay absent.
		/// </summary>
		internal static Design.DVEncoding ConvertEncoding(Encoding encoding)
		{
			switch (encoding)
			{
				case null:
					return null;
				case AggregateEncoding aggregate:
					return new Design.DVAggregateEncoding
					{
						Aggregate = (encoding as AggregateEncoding).Aggregate,
						Field = ConvertField(encoding.Field)
					};
				case DetailEncoding detail:
					return new Design.DVDetailEncoding
					{
						ExcludeNulls = detail.ExcludeNulls,
						Group = detail.Group,
						Field = ConvertField(detail.Field),
						Sort = detail.Sort,
						SortingField = detail.SortingField,
						SortingAggregate = detail.SortingAggregate,
					};
				case CategoryEncoding category:
					return new Design.DVCategoryEncoding
					{
						Sort = category.Sort,
						SortingField = category.SortingField,
						SortingAggregate = category.SortingAggregate,
						Field = ConvertField(encoding.Field)
					};
				// An encoding of none of the three known subtypes keeps only its field.
				default:
					return new Design.DVEncoding
					{
						Field = ConvertField(encoding.Field)
					};
			}
		}

		/// <summary>
		/// Copies the aggregate and converts the field. This is the form used for a plot's Values
		/// list.
		/// </summary>
		internal static Design.DVValueAggregateEncoding ConvertValueAggregateEncoding(ValueAggregateEncoding encoding)
		{
			return new Design.DVValueAggregateEncoding
			{
				Aggregate = encoding.Aggregate,
				Field = Mapper.ChartMapper.ConvertField(encoding.Field)
			};
		}

		/// <summary>
		/// A null sequence gives an empty array. An element that does not convert to a
		/// DVAggregateEncoding becomes a null entry through the "as" cast.
		/// </summary>
		internal static Design.DVAggregateEncoding[] ConvertValueEncodings(IEnumerable<AggregateEncoding> values)
		{
			return (values ?? Enumerable.Empty<AggregateEncoding>()).Select(value => Mapper.ChartMapper.ConvertEncoding(value) as Design.DVAggregateEncoding).ToArray();
		}

		/// <summary>
		/// A null sequence gives an empty array rather than null.
		/// </summary>
		internal static Design.DVValueAggregateEncoding[] ConvertValueAggregateEncodings(IEnumerable<ValueAggregateEncoding> values)
		{
			return (values ?? Enumerable.Empty<ValueAggregateEncoding>()).Select(value => Mapper.ChartMapper.ConvertValueAggregateEncoding(value)).ToArray();
		}

		/// <summary>
		/// Like the value list, a null sequence gives an empty array and each element keeps its
		/// position.
		/// </summary>
		internal static Design.DVDetailEncoding[] ConvertDetailEncodings(IEnumerable<DetailEncoding> details)
		{
			return (details ?? Enumerable.Empty<DetailEncoding>()).Select(detail => Mapper.ChartMapper.ConvertEncoding(detail) as Design.DVDetailEncoding).ToArray();
		}

		/// <summary>
		/// Resolves each inherited border part to a concrete value (Black, None, 1pt), so the
		/// design side always sees explicit values. ConvertPlotConfig compares against these same
		/// three values when it maps the line style back. For example, a border whose Color is
		/// inherited and whose Width is 2pt becomes Color Black, Style None, Width 2pt.
		/// </summary>
		internal static Design.DVLineStyle ConvertLineStyle(Border border)
		{
			return new Design.DVLineStyle
			{
				Color = StyleExpressionExtensions.IsInheritedValue(border.Color) ? ExpressionInfo.Parse("Black") : border.Color,
				Style = StyleExpressionExtensions.IsInheritedValue(border.Style) ? ExpressionInfo.Parse("None") : border.Style,
				Width = StyleExpressionExtensions.IsInheritedValue(border.Width) ? ExpressionInfo.Parse("1pt") : border.Width
			};
		}

		/// <summary>
		/// Maps each report plot to a DVPlot, copying config members one by one and converting the
		/// nested bar, text, tooltip, action and encodings.
		/// </summary>
		internal static Design.DVPlot[] ConvertPlots(IEnumerable<ChartPlot> plots)
		{
			return plots.Select(plot => new Design.DVPlot
			{
				Config = new Design.DVPlotConfig
				{
					Action = CustomReportItemConverter.ConvertAction(plot.Config.Action),
					Bar = new Design.DVBar
					{
						BottomWidth = plot.Config.Bar.BottomWidth,
						NeckHeight = plot.Config.Bar.NeckHeight,
						Overlap = plot.Config.Bar.Overlap,
						TopWidth = plot.Config.Bar.TopWidth,
						Width = plot.Config.Bar.Width
					},
					BarLines = plot.Config.BarLines,
					ClippingMode = plot.Config.ClippingMode,
					Offset = plot.Config.Offset,
					InnerRadius = plot.Config.InnerRadius,
					LineAspect = plot.Config.LineAspect,
					Radial = plot.Config.Radial,
					ShowNulls = plot.Config.ShowNulls,
					StartAngle = plot.Config.StartAngle,
					LineStyle = Mapper.ChartMapper.ConvertLineStyle(plot.Config.Style.Border),
					Style = plot.Config.Style,
					SwapAxes = plot.Config.SwapAxes,
					Sweep = plot.Config.Sweep,
					Symbols = plot.Config.Symbols,
					SymbolShape = plot.Config.SymbolShape,
					SymbolStyle = plot.Config.SymbolStyle,
					Text = new Design.DVTextConfig
					{
						ConnectingLine = plot.Config.Text.ConnectingLine,
						LinePosition = plot.Config.Text.LinePosition,
						Offset = plot.Config.Text.Offset,
						OverlappingLabels = plot.Config.Text.OverlappingLabels,
						Style = plot.Config.Text.Style,
						Template = plot.Config.Text.Template,
						TextPosition = plot.Config.Text.TextPosition
					},
					Tooltip = new Design.DVTooltipConfig
					{
						Template = plot.Config.Tooltip.Template
					},
					Opacity = plot.Config.Opacity,
					SymbolOpacity = plot.Config.SymbolOpacity
				},
				Encodings = new Design.DVPlotEncodings
				{
					Category = Mapper.ChartMapper.ConvertEncoding(plot.Encodings.Category) as Design.DVCategoryEncoding,
					Color = Mapper.ChartMapper.ConvertEncoding(plot.Encodings.Color) as Design.DVAggregateEncoding,
					Details = Mapper.ChartMapper.ConvertDetailEncodings(plot.Encodings.Details),
					Shape = Mapper.ChartMapper.ConvertEncoding(plot.Encodings.Shape) as Design.DVAggregateEncoding,
					Size = Mapper.ChartMapper.ConvertEncoding(plot.Encodings.Size) as Design.DVAggregateEncoding,
					Values = Mapper.ChartMapper.ConvertValueAggregateEncodings(plot.Encodings.Values)
				},
				PlotName = plot.Name,
				PlotType = plot.Type,
				PlotChartType = plot.PlotChartType,
				PlotChartSubtype = plot.PlotChartSubtype
			}).ToArray();
		}

		/// <summary>
		/// Builds a design chart from a report chart: header, footer, global legend and chart-level
		/// bar are copied as they are, and palette, plot area and plots go through the helpers. The
		/// custom palette info is read from the chart's Custom data.
		/// </summary>
		internal static Design.DVChart Convert(Chart chart)
		{
			Design.DVChart c = new Design.DVChart()
			{
				Bar = new Design.DVBar
				{
					BottomWidth = chart.Bar.BottomWidth,
					NeckHeight = chart.Bar.NeckHeight,
					Overlap = chart.Bar.Overlap,
					TopWidth = chart.Bar.TopWidth,
					Width = chart.Bar.Width
				},
				Footer = new Design.DVFooter
				{
					Title = chart.Footer.Title,
					Style = chart.Footer.Style,
					TextStyle = chart.Footer.TextStyle,
					Height = chart.Footer.Height,
					HAlign = chart.Footer.HAlign,
					VAlign = chart.Footer.VAlign,
				},
				Header = new Design.DVHeader
				{
					Title = chart.Header.Title,
					Style = chart.Header.Style,
					TextStyle = chart.Header.TextStyle,
					Height = chart.Header.Height,
					HAlign = chart.Header.HAlign,
					VAlign = chart.Header.VAlign,
				},
				Legend = new Design.DVGlobalLegend
				{
					Hidden = chart.Legend.Hidden,
					Orientation = chart.Legend.Orientation,
					Position = chart.Legend.Position,
					Style = chart.Legend.Style,
					TextStyle = chart.Legend.TextStyle,
					TitleStyle = chart.Legend.TitleStyle,
					Wrapping = chart.Legend.Wrapping,
				},
				Palette = chart.Palette,
				CustomPalette = chart.CustomPalette.ToArray(),
				PlotArea = new Design.DVPlotArea
				{
					Axes = Mapper.ChartMapper.ConvertAxes(chart.PlotArea.Axes),
					Legends = Mapper.ChartMapper.ConvertLegends(chart.PlotArea.Legends),
					Style = chart.PlotArea.Style
				},
				Plots = Mapper.ChartMapper.ConvertPlots(chart.Plots),
				CustomPaletteInfo = CustomReportItemConverter.GetCustomPaletteInfo(chart.Custom)
			};
			// These two calls run after the initializer, so they receive the fully built design
			// chart together with the source chart.
			CustomReportItemConverter.ConvertDataRegion(c, chart);
			CustomReportItemConverter.ConvertReportItem(c, chart);

			return c;
		}

		/// <summary>
		/// A null array gives an empty collection, so Axis.Plots is never null after the reverse
		/// mapping.
		/// </summary>
		internal static Collection<string> ConvertAxisPlots(string[] plotNames)
		{
			if (plotNames == null)
				return new Collection<string>();

			Collection<string> collection = new Collection<string>();
			collection.AddRange(plotNames);
			return collection;
		}

		/// <summary>
		/// Converts design axes back to report axes. A missing nullable takes its ReportDefaults
		/// value, a missing style becomes a new Style, and a missing expression becomes an empty
		/// expression built from string.Empty. A null array gives an empty collection.
		/// </summary>
		internal static Collection<Axis> ConvertAxes(Design.DVAxis[] axes)
		{
			if (axes == null)
				return new Collection<Axis>();

			Collection<Axis> collection = new Collection<Axis>();
			// For example, an axis with only AxisType set still gets MajorGrid from
			// ReportDefaults.ChartAxisMajorGrid, Min and Max as empty expressions, and an empty
			// Plots collection.
			collection.AddRange(axes.Select(axis => new Axis()
			{
				AxisLine = axis.AxisLine.HasValue ? axis.AxisLine.GetValueOrDefault() : ReportDefaults.ChartAxisAxisLine,
				Format = axis.Format ?? (ExpressionInfo)string.Empty,
				LabelAngle = axis.LabelAngle.HasValue ? axis.LabelAngle.GetValueOrDefault() : ReportDefaults.ChartAxisLabelAngle,
				Labels = axis.Labels.HasValue ? axis.Labels.GetValueOrDefault() : ReportDefaults.ChartAxisLabels,
				LabelStyle = axis.LabelStyle ?? new Style(),
				LineStyle = axis.LineStyle ?? new Style(),
				LogBase = axis.LogBase.HasValue ? axis.LogBase.GetValueOrDefault() : ReportDefaults.ChartAxisLogBase,
				MajorGrid = axis.MajorGrid.HasValue ? axis.MajorGrid.GetValueOrDefault() : ReportDefaults.ChartAxisMajorGrid,
				MajorGridStyle = axis.MajorGridStyle ?? new Style(),
				MajorTicks = axis.MajorTicks.HasValue ? axis.MajorTicks.GetValueOrDefault() : ReportDefaults.ChartAxisMajorTicks,
				MajorTickSize = axis.MajorTickSize ?? ReportDefaults.ChartAxisMajorTicksSize,
				MajorTickStyle = axis.MajorTickStyle ?? new Style(),
				MajorUnit = axis.MajorUnit ?? (ExpressionInfo)string.Empty,
				Max = axis.Max ?? (ExpressionInfo)string.Empty,
				Min = axis.Min ?? (ExpressionInfo)string.Empty,
				MinorGrid = axis.MinorGrid.HasValue ? axis.MinorGrid.GetValueOrDefault() : ReportDefaults.ChartAxisMinorGrid,
				MinorGridStyle = axis.MinorGridStyle ?? new Style(),
				MinorTicks = axis.MinorTicks.HasValue ? axis.MinorTicks.GetValueOrDefault() : ReportDefaults.ChartAxisMinorTicks,
				MinorTickSize = axis.MinorTickSize ?? ReportDefaults.ChartAxisMinorTicksSize,
				MinorTickStyle = axis.MinorTickStyle ?? new Style(),
				MinorUnit = axis.MinorUnit ?? (ExpressionInfo)string.Empty,
				Origin = axis.Origin ?? (ExpressionInfo)string.Empty,
				OverlappingLabels = axis.OverlappingLabels.HasValue ? axis.OverlappingLabels.GetValueOrDefault() : ReportDefaults.ChartAxisOverlappingLabels,
				Plots = Mapper.ChartMapper.ConvertAxisPlots(axis.Plots),
				Position = axis.Position.HasValue ? axis.Position.GetValueOrDefault() : ReportDefaults.ChartAxisPosition,
				Reversed = axis.Reversed.HasValue ? axis.Reversed.GetValueOrDefault() : ReportDefaults.ChartAxisReversed,
				Scale = axis.Scale.HasValue ? axis.Scale.GetValueOrDefault() : ReportDefaults.ChartAxisScale,
				Style = axis.Style ?? new Style(),
				TextStyle = axis.TextStyle ?? new Style(),
				Title = axis.Title ?? (ExpressionInfo)string.Empty,
				TitleStyle = axis.TitleStyle ?? new Style(),
				Type = axis.AxisType.HasValue ? axis.AxisType.GetValueOrDefault() : ReportDefaults.ChartAxisType
			}));
			return collection;
		}

		/// <summary>
		/// Rebuilds per-plot legend options, filling missing values from the ChartPlotLegend*
		/// defaults. Those differ from the ChartLegend* defaults that ConvertGlobalLegend uses. A
		/// null array gives an empty collection.
		/// </summary>
		internal static Collection<LegendOption> ConvertLegends(Design.DVLegend[] legends)
		{
			if (legends == null)
				return new Collection<LegendOption>();

			Collection<LegendOption> collection = new Collection<LegendOption>();
			collection.AddRange(legends.Select(legend => new LegendOption()
			{
				Hidden = legend.Hidden.HasValue ? legend.Hidden.GetValueOrDefault() : ReportDefaults.ChartPlotLegendHidden,
				Orientation = legend.Orientation.HasValue ? legend.Orientation.GetValueOrDefault() : ReportDefaults.ChartPlotLegendOrientation,
				Position = legend.Position.HasValue ? legend.Position.GetValueOrDefault() : ReportDefaults.ChartPlotLegendPosition,
				Style = legend.Style ?? new Style(),
				TextStyle = legend.TextStyle ?? new Style(),
				TitleStyle = legend.TitleStyle ?? new Style(),
				Title = legend.Title ?? (ExpressionInfo)string.Empty,
				IconColor = legend.IconColor ?? ReportDefaults.ChartPlotLegendIconColor,
				Type = legend.LegendType.HasValue ? legend.LegendType.GetValueOrDefault() : ReportDefaults.ChartPlotLegendType
			}));
			return collection;
		}

		/// <summary>
		/// A null key becomes the empty string and a null value an empty expression. ToDictionary
		/// throws on duplicate keys, so two entries that share a key, or two with null keys, make
		/// the whole conversion fail.
		/// </summary>
		internal static Dictionary<string, ExpressionInfo> ConvertSubfields(Design.DVSubfield[] subfields)
		{
			return subfields == null ? new Dictionary<string, ExpressionInfo>() : subfields.ToDictionary(x => x.Key ?? string.Empty, x => x.Value ?? (ExpressionInfo)string.Empty);
		}

		/// <summary>
		/// A null field gives an empty SimpleField, and a missing FieldType is read as Simple. Only
		/// an explicit non-Simple type gives a ComplexField. A simple field with a null Value gets
		/// an empty expression collection.
		/// </summary>
		internal static EncodingField ConvertField(Design.DVEncodingField field)
		{
			if (field == null)
				return new SimpleField();
			EncodingField.FieldType? fieldType = field.FieldType;
			return !fieldType.HasValue || fieldType.GetValueOrDefault() == EncodingField.FieldType.Simple ? (EncodingField)new SimpleField()
			{
				Value = new ExpressionInfoCollection().AddRange(field.Value ?? Array.Empty<ExpressionInfo>())
			} : new ComplexField()
			{
				Subfields = Mapper.ChartMapper.ConvertSubfields(field.Subfields)
			};
		}

		/// <summary>
		/// Used only for the Color slot of plot encodings. It always produces an AggregateEncoding,
		/// whatever the design subtype, and falls back to AggregateType.First when Aggregate is
		/// missing. Other aggregate slots fall back to ReportDefaults.ChartPlotEncodingAggregate
		/// instead.
		/// </summary>
		internal static Encoding ConvertColorEncoding(Design.DVAggregateEncoding encoding)
		{
			return encoding == null ? null : new AggregateEncoding()
			{
				Aggregate = encoding.Aggregate.HasValue ? encoding.Aggregate.GetValueOrDefault() : AggregateType.First,
				Field = Mapper.ChartMapper.ConvertField(encoding.Field) as SimpleField
			};
		}

		/// <summary>
		/// Creates the report encoding subtype that matches the design subtype and fills each
		/// missing option from ReportDefaults. The field is assigned once after the switch for
		/// every non-null case. A null encoding returns null before the switch, so the field step
		/// never sees null.
		/// </summary>
		internal static Encoding ConvertEncoding(Design.DVEncoding encoding)
		{
			Encoding encoding1;
			switch (encoding)
			{
				case null:
					return null;
				case Design.DVAggregateEncoding aggregateEncoding:
					encoding1 = new AggregateEncoding()
					{
						Aggregate = aggregateEncoding.Aggregate.HasValue ? aggregateEncoding.Aggregate.GetValueOrDefault() : ReportDefaults.ChartPlotEncodingAggregate
					};
					break;
				case Design.DVDetailEncoding detailEncoding:
					encoding1 = new DetailEncoding()
					{
						ExcludeNulls = detailEncoding.ExcludeNulls.HasValue ? detailEncoding.ExcludeNulls.GetValueOrDefault() : ReportDefaults.ChartPlotEncodingExcludeNulls,
						Group = detailEncoding.Group.HasValue ? detailEncoding.Group.GetValueOrDefault() : ReportDefaults.ChartPlotEncodingGroup,
						Sort = detailEncoding.Sort.HasValue ? detailEncoding.Sort.GetValueOrDefault() : ReportDefaults.ChartPlotEncodingSort,
						SortingField = detailEncoding.SortingField ?? ReportDefaults.ChartPlotEncodingSortingField,
						SortingAggregate = detailEncoding.SortingAggregate.HasValue ? detailEncoding.SortingAggregate.GetValueOrDefault() : ReportDefaults.ChartPlotEncodingAggregate
					};
					break;
				case Design.DVCategoryEncoding categoryEncoding:
					encoding1 = new CategoryEncoding()
					{
						Sort = categoryEncoding.Sort.HasValue ? categoryEncoding.Sort.GetValueOrDefault() : ReportDefaults.ChartPlotEncodingSort,
						SortingField = categoryEncoding.SortingField ?? ReportDefaults.ChartPlotEncodingSortingField,
						SortingAggregate = categoryEncoding.SortingAggregate.HasValue ? categoryEncoding.SortingAggregate.GetValueOrDefault() : ReportDefaults.ChartPlotEncodingAggregate
					};
					break;
				// Any other DVEncoding becomes a plain Encoding that carries only its field.
				default:
					encoding1 = new Encoding();
					break;
			}
			// The converted field is narrowed with "as SimpleField" because Encoding.Field is set
			// through that cast here.
			encoding1.Field = Mapper.ChartMapper.ConvertField(encoding.Field) as SimpleField;
			return encoding1;
		}

		/// <summary>
		/// Unlike the other encodings, value encodings keep the full EncodingField, so a complex
		/// field survives. A null array gives an empty collection.
		/// </summary>
		internal static Collection<ValueAggregateEncoding> ConvertValueAggregateEncodings(Design.DVValueAggregateEncoding[] values)
		{
			if (values == null)
				return new Collection<ValueAggregateEncoding>();

			Collection<ValueAggregateEncoding> collection = new Collection<ValueAggregateEncoding>();
			collection.AddRange(values.Select(value => new ValueAggregateEncoding()
			{
				Aggregate = value.Aggregate.HasValue ? value.Aggregate.GetValueOrDefault() : ReportDefaults.ChartPlotEncodingAggregate,
				Field = Mapper.ChartMapper.ConvertField(value.Field)
			}));
			return collection;
		}

		/// <summary>
		/// Each element goes through ConvertEncoding. An element that does not yield an
		/// AggregateEncoding is added as null through the "as" cast.
		/// </summary>
		internal static Collection<AggregateEncoding> ConvertValueEncodings(Design.DVAggregateEncoding[] values)
		{
			if (values == null)
				return new Collection<AggregateEncoding>();

			Collection<AggregateEncoding> collection = new Collection<AggregateEncoding>();
			collection.AddRange(values.Select(value => Mapper.ChartMapper.ConvertEncoding(value) as AggregateEncoding));
			return collection;
		}

		/// <summary>
		/// A null array gives an empty collection. Otherwise the result has one DetailEncoding per
		/// element, in the same order, or null where the cast fails.
		/// </summary>
		internal static Collection<DetailEncoding> ConvertDetailEncodings(Design.DVDetailEncoding[] details)
		{
			if (details == null)
				return new Collection<DetailEncoding>();

			Collection<DetailEncoding> collection = new Collection<DetailEncoding>();
			collection.AddRange(details.Select(detail => Mapper.ChartMapper.ConvertEncoding(detail) as DetailEncoding));
			return collection;
		}

		/// <summary>
		/// A null config gives a default-constructed TextConfig. Otherwise each missing member
		/// takes its ChartPlotConfigText* default or a new Style.
		/// </summary>
		internal static TextConfig ConvertTextConfig(Design.DVTextConfig config)
		{
			if (config == null)
				return new TextConfig();

			return new TextConfig()
			{
				ConnectingLine = config.ConnectingLine ?? new Style(),
				LinePosition = config.LinePosition.HasValue ? config.LinePosition.GetValueOrDefault() : ReportDefaults.ChartPlotConfigTextLinePosition,
				Offset = config.Offset.HasValue ? config.Offset.GetValueOrDefault() : ReportDefaults.ChartPlotConfigTextOffset,
				OverlappingLabels = config.OverlappingLabels.HasValue ? config.OverlappingLabels.GetValueOrDefault() : ReportDefaults.ChartPlotConfigTextOverlappingLabels,
				Style = config.Style ?? new Style(),
				Template = config.Template ?? ReportDefaults.ChartPlotConfigTextTemplate,
				TextPosition = config.TextPosition.HasValue ? config.TextPosition.GetValueOrDefault() : ReportDefaults.ChartPlotConfigTextPosition
			};
		}

		/// <summary>
		/// Only the template is mapped. A null template falls back to
		/// ReportDefaults.ChartPlotConfigTooltipTemplate.
		/// </summary>
		internal static TooltipConfig ConvertTooltipConfig(Design.DVTooltipConfig config)
		{
			if (config == null)
				return new TooltipConfig();

			return new TooltipConfig()
			{
				Template = config.Template ?? ReportDefaults.ChartPlotConfigTooltipTemplate
			};
		}

		/// <summary>
		/// Builds the plot config with defaults for missing values, then applies the design line
		/// style on top of the plot style's border.
		/// </summary>
		internal static PlotConfig ConvertPlotConfig(Design.DVPlotConfig config)
		{
			if (config == null)
				return new PlotConfig();

			PlotConfig plotConfig1 = new PlotConfig()
			{
				Action = CustomReportItemConverter.ConvertAction(config.Action),
				Bar = Mapper.ChartMapper.ConvertPlotBar(config.Bar),
				BarLines = config.BarLines.HasValue ? config.BarLines.GetValueOrDefault() : ReportDefaults.ChartPlotConfigBarLines,
				ClippingMode = config.ClippingMode.HasValue ? config.ClippingMode.GetValueOrDefault() : ReportDefaults.ChartPlotConfigClippingMode,
				Offset = config.Offset.HasValue ? config.Offset.GetValueOrDefault() : ReportDefaults.ChartPlotConfigOffset,
				InnerRadius = config.InnerRadius.HasValue ? config.InnerRadius.GetValueOrDefault() : ReportDefaults.ChartPlotConfigInnerRadius,
				LineAspect = config.LineAspect.HasValue ? config.LineAspect.GetValueOrDefault() : ReportDefaults.ChartPlotConfigLineAspect,
				Radial = config.Radial.HasValue ? config.Radial.GetValueOrDefault() : ReportDefaults.ChartPlotConfigRadial,
				ShowNulls = config.ShowNulls.HasValue ? config.ShowNulls.GetValueOrDefault() : ReportDefaults.ChartPlotConfigShowNulls,
				StartAngle = config.StartAngle.HasValue ? config.StartAngle.GetValueOrDefault() : ReportDefaults.ChartPlotConfigStartAngle,
				Style = config.Style ?? new Style(),
				SwapAxes = config.SwapAxes.HasValue ? config.SwapAxes.GetValueOrDefault() : ReportDefaults.ChartPlotConfigSwapAxes,
				Sweep = config.Sweep.HasValue ? config.Sweep.GetValueOrDefault() : ReportDefaults.ChartPlotConfigSweep,
				Symbols = config.Symbols.HasValue ? config.Symbols.GetValueOrDefault() : ReportDefaults.ChartPlotConfigSymbols,
				SymbolShape = config.SymbolShape.HasValue ? config.SymbolShape.GetValueOrDefault() : ReportDefaults.ChartPlotConfigSymbolShape,
				SymbolStyle = config.SymbolStyle ?? new Style(),
				Text = Mapper.ChartMapper.ConvertTextConfig(config.Text),
				Tooltip = Mapper.ChartMapper.ConvertTooltipConfig(config.Tooltip),
				Opacity = config.Opacity.HasValue ? config.Opacity.GetValueOrDefault() : ReportDefaults.ChartPlotConfigOpacity,
				SymbolOpacity = config.SymbolOpacity.HasValue ? config.SymbolOpacity.GetValueOrDefault() : ReportDefaults.ChartPlotConfigOpacity
			};
			// This step must come after the initializer because it writes into plotConfig1.Style.
			// That is the same Style instance the design config carried, when it had one. A part
			// equal to the value ConvertLineStyle puts in for an inherited border (Black, None,
			// 1pt) is left alone, so the inherited value survives a round trip. For example, Color
			// "Red" sets BorderColor.Default to Red, while Color "Black" leaves it unchanged.
			switch (config.LineStyle)
			{
				case null:
					break;
				default:
					if (config.LineStyle.Color != ExpressionInfo.Parse("Black"))
						plotConfig1.Style.BorderColor.Default = config.LineStyle.Color ?? ExpressionInfo.EmptyString;
					if (config.LineStyle.Style != ExpressionInfo.Parse("None"))
						plotConfig1.Style.BorderStyle.Default = config.LineStyle.Style ?? ExpressionInfo.Parse("None");
					if (config.LineStyle.Width != ExpressionInfo.Parse("1pt"))
						plotConfig1.Style.BorderWidth.Default = config.LineStyle.Width ?? ExpressionInfo.Parse("1pt");
					break;
			}
			return plotConfig1;
		}

		/// <summary>
		/// A null input gives empty PlotEncodings. Color goes through ConvertColorEncoding, and the
		/// other single slots go through ConvertEncoding, downcast to the slot's type.
		/// </summary>
		internal static PlotEncodings ConvertPlotEncodings(Design.DVPlotEncodings encodings)
		{
			return encodings == null ? new PlotEncodings() : new PlotEncodings()
			{
				Category = Mapper.ChartMapper.ConvertEncoding(encodings.Category) as CategoryEncoding,
				Color = Mapper.ChartMapper.ConvertColorEncoding(encodings.Color) as AggregateEncoding,
				Details = Mapper.ChartMapper.ConvertDetailEncodings(encodings.Details),
				Shape = Mapper.ChartMapper.ConvertEncoding(encodings.Shape) as AggregateEncoding,
				Size = Mapper.ChartMapper.ConvertEncoding(encodings.Size) as AggregateEncoding,
				Values = Mapper.ChartMapper.ConvertValueAggregateEncodings(encodings.Values)
			};
		}

		/// <summary>
		/// Rebuilds each plot from its config and encodings. A missing name, type, chart type or
		/// subtype takes its ReportDefaults value, and a null array gives an empty collection.
		/// </summary>
		internal static Collection<ChartPlot> ConvertPlots(Design.DVPlot[] plots)
		{
			if (plots == null)
				return new Collection<ChartPlot>();

			Collection<ChartPlot> collection = new Collection<ChartPlot>();
			collection.AddRange(plots.Select(plot => new ChartPlot()
			{
				Config = Mapper.ChartMapper.ConvertPlotConfig(plot.Config),
				Encodings = Mapper.ChartMapper.ConvertPlotEncodings(plot.Encodings),
				Name = plot.PlotName ?? ReportDefaults.ChartPlotName,
				Type = plot.PlotType.HasValue ? plot.PlotType.GetValueOrDefault() : ReportDefaults.ChartPlotType,
				PlotChartType = plot.PlotChartType.HasValue?plot.PlotChartType.GetValueOrDefault():ReportDefaults.PlotChartType,
				PlotChartSubtype = plot.PlotChartSubtype.HasValue?plot.PlotChartSubtype.GetValueOrDefault():ReportDefaults.PlotChartSubtype
			}));
			return collection;
		}

		/// <summary>
		/// Used for both header and footer. Height is copied even when null. A missing HAlign
		/// becomes the enum's zero value, while a missing VAlign becomes Top.
		/// </summary>
		internal static HeaderFooterOption ConvertHeaderFooter(Design.DVHeaderFooter headerFooter)
		{
			if (headerFooter == null)
				return new HeaderFooterOption();

			return new HeaderFooterOption()
			{
				Title = headerFooter.Title ?? (ExpressionInfo)string.Empty,
				Style = headerFooter.Style ?? new Style(),
				Height = headerFooter.Height,
				HAlign = headerFooter.HAlign.GetValueOrDefault(),
				VAlign = headerFooter.VAlign.HasValue ? headerFooter.VAlign.GetValueOrDefault() : VAlign.Top,
				TextStyle = headerFooter.TextStyle ?? new Style()
			};
		}

		/// <summary>
		/// Chart-level bar: each missing width, overlap or neck height is replaced by its
		/// ReportDefaults.ChartBar* value, so the result never holds null members. A null bar gives
		/// a default-constructed BarOption.
		/// </summary>
		internal static BarOption ConvertBar(Design.DVBar bar)
		{
			if (bar == null)
				return new BarOption();

			return new BarOption()
			{
				BottomWidth = new double?(bar.BottomWidth ?? ReportDefaults.ChartBarBottomWidth),
				NeckHeight = new double?(bar.NeckHeight ?? ReportDefaults.ChartBarNeckHeight),
				Overlap = new double?(bar.Overlap ?? ReportDefaults.ChartBarOverlap),
				TopWidth = new double?(bar.TopWidth ?? ReportDefaults.ChartBarTopWidth),
				Width = new double?(bar.Width ?? ReportDefaults.ChartBarWidth)
			};
		}

		/// <summary>
		/// Plot-level bar: values pass through as nullable. A null bar gives a BarOption with all
		/// members null, so unset widths stay unset.
		/// </summary>
		internal static BarOption ConvertPlotBar(Design.DVBar bar) => new BarOption()
		{
			BottomWidth = bar?.BottomWidth,
			NeckHeight = bar?.NeckHeight,
			Overlap = bar?.Overlap,
			TopWidth = bar?.TopWidth,
			Width = bar?.Width
		};

		/// <summary>
		/// Global legend: missing values come from the ChartLegend* defaults, and a null legend
		/// gives a default-constructed option.
		/// </summary>
		internal static GlobalLegendOption ConvertGlobalLegend(Design.DVGlobalLegend legend)
		{
			if (legend == null)
				return new GlobalLegendOption();

			return new GlobalLegendOption()
			{
				Hidden = legend.Hidden.HasValue ? legend.Hidden.GetValueOrDefault() : ReportDefaults.ChartLegendHidden,
				Orientation = legend.Orientation.HasValue ? legend.Orientation.GetValueOrDefault() : ReportDefaults.ChartLegendOrientation,
				Position = legend.Position.HasValue ? legend.Position.GetValueOrDefault() : ReportDefaults.ChartLegendPosition,
				Style = legend.Style ?? new Style(),
				TextStyle = legend.TextStyle ?? new Style(),
				TitleStyle = legend.TitleStyle ?? new Style(),
				Wrapping = legend.Wrapping.HasValue ? legend.Wrapping.GetValueOrDefault() : ReportDefaults.ChartLegendWrapping
			};
		}

		/// <summary>
		/// A null plot area gives a default-constructed PlotArea. Otherwise axes and legends always
		/// end up as collections (empty if missing) and Style is never null.
		/// </summary>
		internal static PlotArea ConvertPlotArea(Design.DVPlotArea plotArea)
		{
			if (plotArea == null)
				return new PlotArea();

			PlotArea plotArea1 = new PlotArea();
			plotArea1.Axes = Mapper.ChartMapper.ConvertAxes(plotArea.Axes);
			plotArea1.Legends = Mapper.ChartMapper.ConvertLegends(plotArea.Legends);
			plotArea1.Style = plotArea.Style ?? new Style();
			return plotArea1;
		}

		/// <summary>
		/// Rebuilds a report chart from the design chart, delegating each part to the helpers
		/// above. The chart argument itself must be non-null because its members are read directly.
		/// </summary>
		internal static Chart Convert(Design.DVChart chart)
		{
			Chart chart1 = new Chart()
			{
				Bar = Mapper.ChartMapper.ConvertBar(chart.Bar),
				Footer = Mapper.ChartMapper.ConvertHeaderFooter(chart.Footer),
				Header = Mapper.ChartMapper.ConvertHeaderFooter(chart.Header),
				Legend = Mapper.ChartMapper.ConvertGlobalLegend(chart.Legend),
				Palette = chart.Palette.HasValue ? chart.Palette.GetValueOrDefault() : ReportDefaults.ChartPalette,
				CustomPalette = new ExpressionInfoCollection().AddRange(chart.CustomPalette ?? Array.Empty<ExpressionInfo>()),
				PlotArea = Mapper.ChartMapper.ConvertPlotArea(chart.PlotArea),
				Plots = Mapper.ChartMapper.ConvertPlots(chart.Plots),
				Style = chart.Style ?? new Style()
			};
			// Runs after construction because it takes the chart's current Custom value and
			// returns the updated value that replaces it.
			chart1.Custom = CustomReportItemConverter.UpdateCustomPaletteInfo(chart1.Custom, chart.CustomPaletteInfo);
			// As in the forward direction, the shared data-region and report-item members are
			// copied last, onto the finished chart.
			CustomReportItemConverter.ConvertDataRegion(chart1, chart);
			CustomReportItemConverter.ConvertReportItem(chart1, chart);
			return chart1;
		}
	}
}
