/*
 * Maps a chart in both directions between the page report model (Chart, Axis, Plot, encodings) and
 * the Design.DV* objects used for JSON. The "to Json" half copies model values mostly as they are
 * into new Design objects, turning collections into arrays and picking the Design encoding class
 * by the model encoding's runtime type. The "from Json" half rebuilds model objects and replaces
 * every omitted (null) value with a DefaultValues3 constant, an empty string, a new Style or an
 * empty collection. Both Convert entry points build the chart from its parts, then pass it to
 * ReportConverter2.ConvertDataRegion and ConvertReportItem for the shared properties. A plot's
 * line style lives in the model as the border of its style but in JSON as a separate LineStyle, so
 * ConvertLineStyle and ConvertPlotConfig translate between the two.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Newtonsoft.Json;
using Axis = GrapeCity.QuaveRen.PageReportModel.DV.Axis;
using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
using PlotArea = GrapeCity.QuaveRen.PageReportModel.DV.PlotArea;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
	/// <summary>
	/// Stateless: every method builds new objects from its argument, so calls can be made in any
	/// order.
	/// </summary>
	public static class ChartMapper
	{
		#region to Json

		/// <summary>
		/// Emits one DVAxis per model axis, in input order, with no defaults applied; the plot
		/// names bound to the axis are copied into a new array, and the model's Type is written as
		/// AxisType.
		/// </summary>
		internal static Design.DVAxis[] ConvertAxes(IEnumerable<Axis> axes) => axes
			.Select(axis => new Design.DVAxis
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
				MajorTickSize = axis.MajorTickSize,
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
			})
			.ToArray();

		/// <summary>
		/// Emits one DVLegend per plot-area legend in input order; the model's Type becomes
		/// LegendType.
		/// </summary>
		internal static Design.DVLegend[] ConvertLegends(IEnumerable<LegendOption> legends) => legends
			.Select(legend => new Design.DVLegend
			{
				Hidden = legend.Hidden,
				Orientation = legend.Orientation,
				Position = legend.Position,
				Style = legend.Style,
				TextStyle = legend.TextStyle,
				Title = legend.Title,
				TitleStyle = legend.TitleStyle,
				LegendType = legend.Type,
			})
			.ToArray();

		/// <summary>
		/// Turns each dictionary entry into a key/value pair, in the dictionary's enumeration
		/// order; ConvertSubfields(DVSubfield[]) rebuilds the dictionary on the way back.
		/// </summary>
		internal static Design.DVSubfield[] ConvertSubfields(Dictionary<string, ExpressionInfo> subfields) => subfields
			.Select(x => new Design.DVSubfield
			{
				Key = x.Key,
				Value = x.Value,
			})
			.ToArray();

		/// <summary>
		/// A null field stays null. Simple fields export their expression list as an array; any
		/// other FieldType is written as Complex and read through a ComplexField cast.
		/// </summary>
		internal static Design.DVEncodingField ConvertField(EncodingField field) => field == null ? null : field.Type == EncodingField.FieldType.Simple
			? new Design.DVEncodingField
			{
				FieldType = EncodingField.FieldType.Simple,
				Value = (field as SimpleField).Value.ToArray(),
			}
			: new Design.DVEncodingField
			{
				FieldType = EncodingField.FieldType.Complex,
				Subfields = ConvertSubfields((field as ComplexField).Subfields),
			};

		internal static Design.DVEncoding ConvertEncoding(Encoding encoding)
		{
			// Cases are tried top to bottom, so an encoding matching more than one pattern takes
			// the first. An encoding of none of the listed types falls back to a plain DVEncoding
			// that carries only the field.
			return encoding switch
			{
				null => null,
				AggregateEncoding ae => new Design.DVAggregateEncoding
				{
					Aggregate = ((AggregateEncoding)encoding).Aggregate,
					Field = ConvertField(encoding.Field),
				},
				DetailEncoding de => new Design.DVDetailEncoding
				{
					ExcludeNulls = de.ExcludeNulls,
					Group = de.Group,
					Field = ConvertField(encoding.Field),
					Sort = de.Sort,
					SortingField = de.SortingField,
					SortingAggregate = de.SortingAggregate,
				},
				CategoryEncoding ce => new Design.DVCategoryEncoding
				{
					Sort = ce.Sort,
					SortingField = ce.SortingField,
					Field = ConvertField(encoding.Field),
				},
				_ => new Design.DVEncoding
				{
					Field = ConvertField(encoding.Field),
				}
			};
		}

		/// <summary>
		/// Unlike ConvertEncoding, this has no null case and always yields a
		/// DVValueAggregateEncoding holding the aggregate and field.
		/// </summary>
		internal static Design.DVValueAggregateEncoding ConvertValueAggregateEncoding(ValueAggregateEncoding encoding)
			=> new Design.DVValueAggregateEncoding
			{
				Aggregate = encoding.Aggregate,
				Field = ConvertField(encoding.Field),
			};

		/// <summary>
		/// A null sequence gives an empty array. Each item goes through ConvertEncoding and an `as`
		/// cast, so a null item, or one that doesn't become a DVAggregateEncoding, is stored as a
		/// null element.
		/// </summary>
		internal static Design.DVAggregateEncoding[] ConvertValueEncodings(IEnumerable<AggregateEncoding> values)
			=> (values ?? Enumerable.Empty<AggregateEncoding>())
				.Select(value => ConvertEncoding(value) as Design.DVAggregateEncoding)
				.ToArray();

		internal static Design.DVValueAggregateEncoding[] ConvertValueAggregateEncodings(IEnumerable<ValueAggregateEncoding> values)
			=> (values ?? Enumerable.Empty<ValueAggregateEncoding>())
				.Select(value => ConvertValueAggregateEncoding(value))
				.ToArray();

		/// <summary>
		/// Same pattern as ConvertValueEncodings: null gives an empty array, and items that don't
		/// convert to DVDetailEncoding become null elements.
		/// </summary>
		internal static Design.DVDetailEncoding[] ConvertDetailEncodings(IEnumerable<DetailEncoding> details)
			=> (details ?? Enumerable.Empty<DetailEncoding>())
				.Select(detail => ConvertEncoding(detail) as Design.DVDetailEncoding)
				.ToArray();

		/// <summary>
		/// Each inherited border part is replaced with a fixed fallback: Black, None or 1pt.
		/// ConvertPlotConfig compares against these same three values when reading JSON back, so
		/// the literals must stay in step.
		/// </summary>
		internal static Design.DVLineStyle ConvertLineStyle(Border border)
			=> new Design.DVLineStyle
			{
				Color = border.Color.IsInheritedValue() ? ExpressionInfo.Parse("Black") : border.Color,
				Style = border.Style.IsInheritedValue() ? ExpressionInfo.Parse("None") : border.Style,
				Width = border.Width.IsInheritedValue() ? ExpressionInfo.Parse("1pt") : border.Width,
			};

		/// <summary>
		/// One DVPlot per model plot. The line style is derived from the plot style's border, while
		/// the whole style is also copied. Category, Color, Shape and Size go through
		/// ConvertEncoding with an `as` cast, so a converted encoding of another Design type is
		/// dropped to null.
		/// </summary>
		internal static Design.DVPlot[] ConvertPlots(IEnumerable<Plot> plots) => plots
			.Select(plot => new Design.DVPlot
			{
				Config = new Design.DVPlotConfig
				{
					Action = ReportConverter2.ConvertAction(plot.Config.Action),
					BarLines = plot.Config.BarLines,
					ClippingMode = plot.Config.ClippingMode,
					Offset = plot.Config.Offset,
					InnerRadius = plot.Config.InnerRadius,
					LineAspect = plot.Config.LineAspect,
					Radial = plot.Config.Radial,
					ShowNulls = plot.Config.ShowNulls,
					StartAngle = plot.Config.StartAngle,
					LineStyle = ConvertLineStyle(plot.Config.Style.Border),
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
						TextPosition = plot.Config.Text.TextPosition,
					},
					Tooltip = new Design.DVTooltipConfig
					{
						Template = plot.Config.Tooltip.Template,
					},
					Opacity = plot.Config.Opacity,
					SymbolOpacity = plot.Config.SymbolOpacity
				},
				Encodings = new Design.DVPlotEncodings
				{
					Category = ConvertEncoding(plot.Encodings.Category) as Design.DVCategoryEncoding,
					Color = ConvertEncoding(plot.Encodings.Color) as Design.DVAggregateEncoding,
					Details = ConvertDetailEncodings(plot.Encodings.Details),
					Shape = ConvertEncoding(plot.Encodings.Shape) as Design.DVAggregateEncoding,
					Size = ConvertEncoding(plot.Encodings.Size) as Design.DVAggregateEncoding,
					Values = ConvertValueAggregateEncodings(plot.Encodings.Values)
				},
				PlotName = plot.Name,
				PlotType = plot.Type,
				PlotChartType = plot.PlotChartType,
				PlotChartSubtype = plot.PlotChartSubtype,
			})
			.ToArray();

		/// <summary>
		/// Builds the JSON chart from its parts: bar, header, footer, global legend, palettes, plot
		/// area and plots. Palette info is derived from chart.Custom by
		/// ReportConverter2.GetCustomPaletteInfo.
		/// </summary>
		internal static Design.DVChart Convert(Chart chart)
		{
			var result = new Design.DVChart
			{
				Bar = new Design.DVBar
				{
					BottomWidth = chart.Bar.BottomWidth,
					NeckHeight = chart.Bar.NeckHeight,
					Overlap = chart.Bar.Overlap,
					TopWidth = chart.Bar.TopWidth,
					Width = chart.Bar.Width,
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
					Wrapping = chart.Legend.Wrapping
				},
				Palette = chart.Palette,
				CustomPalette = chart.CustomPalette.ToArray(),
				PlotArea = new Design.DVPlotArea
				{
					Axes = ConvertAxes(chart.PlotArea.Axes),
					Legends = ConvertLegends(chart.PlotArea.Legends),
					Style = chart.PlotArea.Style
				},
				Plots = ConvertPlots(chart.Plots),
				CustomPaletteInfo = ReportConverter2.GetCustomPaletteInfo(chart.Custom)
			};
			// Data-region and report-item properties are filled in by ReportConverter2 after the
			// chart-specific ones, mirroring the order in Convert(DVChart).
			ReportConverter2.ConvertDataRegion(result, chart);
			ReportConverter2.ConvertReportItem(result, chart);
			return result;
		}
		#endregion

		#region from Json

		/// <summary>
		/// A missing plot list becomes an empty collection, so the axis never holds a null Plots.
		/// AddRange returns the collection, which allows the one-expression form.
		/// </summary>
		internal static Collection<string> ConvertAxisPlots(string[] plotNames)
		{
			if (plotNames == null)
				return new Collection<string>();
			return new Collection<string>().AddRange(plotNames);
		}

		/// <summary>
		/// A null array gives no axes. Within each axis, an omitted value becomes its
		/// DefaultValues3 constant, an empty string for text-like values such as Format, Min and
		/// Max, or a fresh Style per property. AxisType maps back to Type.
		/// </summary>
		internal static Collection<Axis> ConvertAxes(Design.DVAxis[] axes)
		{
			if (axes == null)
				return new Collection<Axis>();
			return new Collection<Axis>().AddRange(axes
					.Select(axis => new Axis
					{
						AxisLine = axis.AxisLine ?? DefaultValues3.ChartAxisAxisLine,
						Format = axis.Format ?? string.Empty,
						LabelAngle = axis.LabelAngle ?? DefaultValues3.ChartAxisLabelAngle,
						Labels = axis.Labels ?? DefaultValues3.ChartAxisLabels,
						LabelStyle = axis.LabelStyle ?? new Style(),
						LineStyle = axis.LineStyle ?? new Style(),
						LogBase = axis.LogBase ?? DefaultValues3.ChartAxisLogBase,
						MajorGrid = axis.MajorGrid ?? DefaultValues3.ChartAxisMajorGrid,
						MajorGridStyle = axis.MajorGridStyle ?? new Style(),
						MajorTicks = axis.MajorTicks ?? DefaultValues3.ChartAxisMajorTicks,
						MajorTickSize = axis.MajorTickSize ?? DefaultValues3.ChartAxisMajorTicksSize,
						MajorTickStyle = axis.MajorTickStyle ?? new Style(),
						MajorUnit = axis.MajorUnit ?? string.Empty,
						Max = axis.Max ?? string.Empty,
						Min = axis.Min ?? string.Empty,
						MinorGrid = axis.MinorGrid ?? DefaultValues3.ChartAxisMinorGrid,
						MinorGridStyle = axis.MinorGridStyle ?? new Style(),
						MinorTicks = axis.MinorTicks ?? DefaultValues3.ChartAxisMinorTicks,
						MinorTickSize = axis.MinorTickSize ?? DefaultValues3.ChartAxisMinorTicksSize,
						MinorTickStyle = axis.MinorTickStyle ?? new Style(),
						MinorUnit = axis.MinorUnit ?? string.Empty,
						Origin = axis.Origin ?? string.Empty,
						OverlappingLabels = axis.OverlappingLabels ?? DefaultValues3.ChartAxisOverlappingLabels,
						Plots = ConvertAxisPlots(axis.Plots),
						Position = axis.Position ?? DefaultValues3.ChartAxisPosition,
						Reversed = axis.Reversed ?? DefaultValues3.ChartAxisReversed,
						Scale = axis.Scale ?? DefaultValues3.ChartAxisScale,
						Style = axis.Style ?? new Style(),
						TextStyle = axis.TextStyle ?? new Style(),
						Title = axis.Title ?? string.Empty,
						TitleStyle = axis.TitleStyle ?? new Style(),
						Type = axis.AxisType ?? DefaultValues3.ChartAxisType,
					}));
		}

		/// <summary>
		/// Omitted legend values get the ChartPlotLegend* defaults. These differ from the
		/// ChartLegend* defaults used for the chart-wide legend in ConvertGlobalLegend.
		/// </summary>
		internal static Collection<LegendOption> ConvertLegends(Design.DVLegend[] legends)
		{
			if (legends == null)
				return new Collection<LegendOption>();
			return new Collection<LegendOption>().AddRange(legends
					.Select(legend => new LegendOption
					{
						Hidden = legend.Hidden ?? DefaultValues3.ChartPlotLegendHidden,
						Orientation = legend.Orientation ?? DefaultValues3.ChartPlotLegendOrientation,
						Position = legend.Position ?? DefaultValues3.ChartPlotLegendPosition,
						Style = legend.Style ?? new Style(),
						TextStyle = legend.TextStyle ?? new Style(),
						TitleStyle = legend.TitleStyle ?? new Style(),
						Title = legend.Title ?? string.Empty,
						Type = legend.LegendType ?? DefaultValues3.ChartPlotLegendType,
					}));
		}

		/// <summary>
		/// Null keys and values become empty strings. Because ToDictionary rejects repeated keys,
		/// two subfields with the same key throw ArgumentException, and this includes two null
		/// keys, since both map to empty.
		/// </summary>
		internal static Dictionary<string, ExpressionInfo> ConvertSubfields(Design.DVSubfield[] subfields)
		{
			if (subfields == null)
				return new Dictionary<string, ExpressionInfo>();
			return subfields.ToDictionary(x => x.Key ?? string.Empty, x => x.Value ?? string.Empty);
		}

		/// <summary>
		/// Never returns null: a missing field becomes an empty SimpleField, and a missing
		/// FieldType counts as Simple. For example, {FieldType: null, Value: [x]} yields a
		/// SimpleField holding x, while any other FieldType yields a ComplexField from the
		/// subfields.
		/// </summary>
		internal static EncodingField ConvertField(Design.DVEncodingField field)
		{
			if (field == null)
				return new SimpleField();
			if ((field.FieldType ?? EncodingField.FieldType.Simple) == EncodingField.FieldType.Simple)
				return new SimpleField
				{
					Value = new ExpressionInfoCollection().AddRange(field.Value ?? Array.Empty<ExpressionInfo>())
				};
			else
				return new ComplexField
				{
					Subfields = ConvertSubfields(field.Subfields)
				};
		}

		/// <summary>
		/// The color encoding always becomes an AggregateEncoding, whatever DV subtype arrives. A
		/// missing aggregate defaults to Max rather than to
		/// DefaultValues3.ChartPlotEncodingAggregate. A complex field fails the SimpleField cast
		/// and leaves Field null.
		/// </summary>
		internal static Encoding ConvertColorEncoding(Design.DVAggregateEncoding encoding)
		{
			if (encoding == null)
				return null;
			return new AggregateEncoding
			{
				Aggregate = encoding.Aggregate ?? AggregateType.Max,
				Field = ConvertField(encoding.Field) as SimpleField,
			};
		}

		/// <summary>
		/// The subtype's own properties are set in the switch, and an unmatched subtype gets a base
		/// Encoding. The field is attached afterwards for every case.
		/// </summary>
		internal static Encoding ConvertEncoding(Design.DVEncoding encoding)
		{
			if (encoding == null)
				return null;
			Encoding result = encoding switch
			{
				Design.DVAggregateEncoding ae => new AggregateEncoding
				{
					Aggregate = ae.Aggregate ?? DefaultValues3.ChartPlotEncodingAggregate,
				},
				Design.DVDetailEncoding de => new DetailEncoding
				{
					ExcludeNulls = de.ExcludeNulls ?? DefaultValues3.ChartPlotEncodingExcludeNulls,
					Group = de.Group ?? DefaultValues3.ChartPlotEncodingGroup,
					Sort = de.Sort ?? DefaultValues3.ChartPlotEncodingSort,
					SortingField = de.SortingField ?? DefaultValues3.ChartPlotEncodingSortingField,
					SortingAggregate = de.SortingAggregate ?? DefaultValues3.ChartPlotEncodingAggregate,
				},
				Design.DVCategoryEncoding ce => new CategoryEncoding
				{
					Sort = ce.Sort ?? DefaultValues3.ChartPlotEncodingSort,
					SortingField = ce.SortingField ?? DefaultValues3.ChartPlotEncodingSortingField,
				},
				_ => new Encoding(),
			};
			// The `as SimpleField` cast means a complex field converts to a null Field here. Value
			// encodings avoid this by using ConvertValueAggregateEncodings, which keeps the field
			// as converted.
			result.Field = ConvertField(encoding.Field) as SimpleField;
			return result;
		}

		/// <summary>
		/// Each entry keeps whatever field ConvertField returns, simple or complex. A missing
		/// aggregate takes ChartPlotEncodingAggregate.
		/// </summary>
		internal static Collection<ValueAggregateEncoding> ConvertValueAggregateEncodings(Design.DVValueAggregateEncoding[] values)
		{
			if (values == null)
				return new Collection<ValueAggregateEncoding>();
			return new Collection<ValueAggregateEncoding>().AddRange(values
					.Select(value => new ValueAggregateEncoding
					{
						Aggregate = value.Aggregate ?? DefaultValues3.ChartPlotEncodingAggregate,
						Field = ConvertField(value.Field)
					}));
		}

		/// <summary>
		/// Routes each element through ConvertEncoding, so null elements, or elements that don't
		/// become AggregateEncoding, are added as null entries.
		/// </summary>
		internal static Collection<AggregateEncoding> ConvertValueEncodings(Design.DVAggregateEncoding[] values)
		{
			if (values == null)
				return new Collection<AggregateEncoding>();
			return new Collection<AggregateEncoding>().AddRange(values
					.Select(value => ConvertEncoding(value) as AggregateEncoding));
		}

		/// <summary>
		/// Same as ConvertValueEncodings, but the cast is to DetailEncoding.
		/// </summary>
		internal static Collection<DetailEncoding> ConvertDetailEncodings(Design.DVDetailEncoding[] details)
		{
			if (details == null)
				return new Collection<DetailEncoding>();
			return new Collection<DetailEncoding>().AddRange(details
					.Select(detail => ConvertEncoding(detail) as DetailEncoding));
		}

		/// <summary>
		/// A missing text config falls back to TextConfig's own constructor defaults. Inside a
		/// present config, each omitted value gets a ChartPlotConfigText* default or a new Style.
		/// </summary>
		internal static TextConfig ConvertTextConfig(Design.DVTextConfig config)
		{
			if (config == null)
				return new TextConfig();
			return new TextConfig
			{
				ConnectingLine = config.ConnectingLine ?? new Style(),
				LinePosition = config.LinePosition ?? DefaultValues3.ChartPlotConfigTextLinePosition,
				Offset = config.Offset ?? DefaultValues3.ChartPlotConfigTextOffset,
				OverlappingLabels = config.OverlappingLabels ?? DefaultValues3.ChartPlotConfigTextOverlappingLabels,
				Style = config.Style ?? new Style(),
				TextPosition = config.TextPosition ?? DefaultValues3.ChartPlotConfigTextPosition,
				Template = config.Template ?? DefaultValues3.ChartPlotConfigTextTemplate,
			};
		}

		/// <summary>
		/// A missing tooltip config gives a default TooltipConfig; a present one with no template
		/// gets ChartPlotConfigTooltipTemplate.
		/// </summary>
		internal static TooltipConfig ConvertTooltipConfig(Design.DVTooltipConfig config)
		{
			if (config == null)
				return new TooltipConfig();
			return new TooltipConfig
			{
				Template = config.Template ?? DefaultValues3.ChartPlotConfigTooltipTemplate,
			};
		}

		/// <summary>
		/// A missing config gives a default PlotConfig, and the LineStyle step is skipped. Both
		/// opacities fall back to the same ChartPlotConfigOpacity constant.
		/// </summary>
		internal static PlotConfig ConvertPlotConfig(Design.DVPlotConfig config)
		{
			if (config == null)
				return new PlotConfig();
			var cfg = new PlotConfig
			{
				Action = ReportConverter2.ConvertAction(config.Action),
				BarLines = config.BarLines ?? DefaultValues3.ChartPlotConfigBarLines,
				ClippingMode = config.ClippingMode ?? DefaultValues3.ChartPlotConfigClippingMode,
				Offset = config.Offset ?? DefaultValues3.ChartPlotConfigOffset,
				InnerRadius = config.InnerRadius ?? DefaultValues3.ChartPlotConfigInnerRadius,
				LineAspect = config.LineAspect ?? DefaultValues3.ChartPlotConfigLineAspect,
				Radial = config.Radial ?? DefaultValues3.ChartPlotConfigRadial,
				ShowNulls = config.ShowNulls ?? DefaultValues3.ChartPlotConfigShowNulls,
				StartAngle = config.StartAngle ?? DefaultValues3.ChartPlotConfigStartAngle,
				Style = config.Style ?? new Style(),
				SwapAxes = config.SwapAxes ?? DefaultValues3.ChartPlotConfigSwapAxes,
				Sweep = config.Sweep ?? DefaultValues3.ChartPlotConfigSweep,
				Symbols = config.Symbols ?? DefaultValues3.ChartPlotConfigSymbols,
				SymbolShape = config.SymbolShape ?? DefaultValues3.ChartPlotConfigSymbolShape,
				SymbolStyle = config.SymbolStyle ?? new Style(),
				Text = ConvertTextConfig(config.Text),
				Tooltip = ConvertTooltipConfig(config.Tooltip),
				Opacity = config.Opacity ?? DefaultValues3.ChartPlotConfigOpacity,
				SymbolOpacity = config.SymbolOpacity ?? DefaultValues3.ChartPlotConfigOpacity
			};
			// Folds the JSON LineStyle back into the border defaults of the plot style. A part
			// equal to the fallback written by ConvertLineStyle (Black, None, 1pt) is left as the
			// style already has it. For example, Black / Solid / 2pt writes only the border style
			// and width.
			if (config.LineStyle != null)
			{
				// A null color is written as ExpressionInfo.EmptyString, while null style and
				// width fall back to None and 1pt.
				if (config.LineStyle.Color != ExpressionInfo.Parse("Black"))
					cfg.Style.BorderColor.Default = config.LineStyle.Color ?? ExpressionInfo.EmptyString;
				if (config.LineStyle.Style != ExpressionInfo.Parse("None"))
					cfg.Style.BorderStyle.Default = config.LineStyle.Style ?? ExpressionInfo.Parse("None");
				if (config.LineStyle.Width != ExpressionInfo.Parse("1pt"))
					cfg.Style.BorderWidth.Default = config.LineStyle.Width ?? ExpressionInfo.Parse("1pt");
			}
			return cfg;
		}

		/// <summary>
		/// Color is read through ConvertColorEncoding, which forces an AggregateEncoding, while
		/// Shape and Size go through the general ConvertEncoding. A missing encodings object gives
		/// an empty PlotEncodings.
		/// </summary>
		internal static PlotEncodings ConvertPlotEncodings(Design.DVPlotEncodings encodings)
		{
			if (encodings == null)
				return new PlotEncodings();
			return new PlotEncodings
			{
				Category = ConvertEncoding(encodings.Category) as CategoryEncoding,
				Color = ConvertColorEncoding(encodings.Color) as AggregateEncoding,
				Details = ConvertDetailEncodings(encodings.Details),
				Shape = ConvertEncoding(encodings.Shape) as AggregateEncoding,
				Size = ConvertEncoding(encodings.Size) as AggregateEncoding,
				Values = ConvertValueAggregateEncodings(encodings.Values),
			};
		}

		/// <summary>
		/// Each plot is rebuilt from its config and encodings. Missing name, type, chart type or
		/// subtype take their DefaultValues3 values.
		/// </summary>
		internal static Collection<Plot> ConvertPlots(Design.DVPlot[] plots)
		{
			if (plots == null)
				return new Collection<Plot>();
			return new Collection<Plot>().AddRange(plots
					.Select(plot => new Plot()
					{
						Config = ConvertPlotConfig(plot.Config),
						Encodings = ConvertPlotEncodings(plot.Encodings),
						Name = plot.PlotName ?? DefaultValues3.ChartPlotName,
						Type = plot.PlotType ?? DefaultValues3.ChartPlotType,
						PlotChartType = plot.PlotChartType ?? DefaultValues3.PlotChartType,
						PlotChartSubtype = plot.PlotChartSubtype ?? DefaultValues3.PlotChartSubtype,
					}));
		}

		/// <summary>
		/// Used for both header and footer. Height is copied as is, with no default, while title,
		/// alignment and styles are filled in.
		/// </summary>
		internal static HeaderFooterOption ConvertHeaderFooter(Design.DVHeaderFooter headerFooter)
		{
			if (headerFooter == null)
				return new HeaderFooterOption();
			return new HeaderFooterOption
			{
				Title = headerFooter.Title ?? string.Empty,
				Style = headerFooter.Style ?? new Style(),
				Height = headerFooter.Height,
				HAlign = headerFooter.HAlign ?? HAlign.Default,
				VAlign = headerFooter.VAlign ?? VAlign.Default,
				TextStyle = headerFooter.TextStyle ?? new Style(),
			};
		}

		/// <summary>
		/// BottomWidth and TopWidth are passed through unchanged. Only NeckHeight, Overlap and
		/// Width receive DefaultValues3 fallbacks.
		/// </summary>
		internal static BarOption ConvertBar(Design.DVBar bar)
		{
			if (bar == null)
				return new BarOption();
			return new BarOption
			{
				BottomWidth = bar.BottomWidth,
				NeckHeight = bar.NeckHeight ?? DefaultValues3.ChartBarNeckHeight,
				Overlap = bar.Overlap ?? DefaultValues3.ChartBarOverlap,
				TopWidth = bar.TopWidth,
				Width = bar.Width ?? DefaultValues3.ChartBarWidth,
			};
		}

		/// <summary>
		/// Omitted chart-wide legend values take the ChartLegend* defaults, and each style property
		/// gets its own new Style.
		/// </summary>
		internal static GlobalLegendOption ConvertGlobalLegend(Design.DVGlobalLegend legend)
		{
			if (legend == null)
				return new GlobalLegendOption();
			return new GlobalLegendOption
			{
				Hidden = legend.Hidden ?? DefaultValues3.ChartLegendHidden,
				Orientation = legend.Orientation ?? DefaultValues3.ChartLegendOrientation,
				Position = legend.Position ?? DefaultValues3.ChartLegendPosition,
				Style = legend.Style ?? new Style(),
				TextStyle = legend.TextStyle ?? new Style(),
				TitleStyle = legend.TitleStyle ?? new Style(),
				Wrapping = legend.Wrapping ?? DefaultValues3.ChartLegendWrapping,
			};
		}

		/// <summary>
		/// A missing plot area gives a default PlotArea. Otherwise axes and legends go through
		/// their converters, which turn null arrays into empty collections.
		/// </summary>
		internal static PlotArea ConvertPlotArea(Design.DVPlotArea plotArea)
		{
			if (plotArea == null)
				return new PlotArea();
			return new PlotArea
			{
				Axes = ConvertAxes(plotArea.Axes),
				Legends = ConvertLegends(plotArea.Legends),
				Style = plotArea.Style ?? new Style(),
			};
		}

		/// <summary>
		/// Reverse of Convert(Chart). Every part tolerates null, but the chart argument itself is
		/// dereferenced directly. Unlike the export direction, Style is set here, defaulting to a
		/// new Style.
		/// </summary>
		internal static Chart Convert(Design.DVChart chart)
		{
			var obj = new Chart
			{
				Bar = ConvertBar(chart.Bar),
				Footer = ConvertHeaderFooter(chart.Footer),
				Header = ConvertHeaderFooter(chart.Header),
				Legend = ConvertGlobalLegend(chart.Legend),
				Palette = chart.Palette ?? DefaultValues3.ChartPalette,
				CustomPalette = new ExpressionInfoCollection().AddRange(chart.CustomPalette ?? Array.Empty<ExpressionInfo>()),
				PlotArea = ConvertPlotArea(chart.PlotArea),
				Plots = ConvertPlots(chart.Plots),
				Style = chart.Style ?? new Style(),
			};
			// Palette info is merged into the Custom value that the new chart already holds;
			// SetCustomPaletteInfo receives it and returns the value to store. Data-region and
			// report-item properties follow.
			obj.Custom = ReportConverter2.SetCustomPaletteInfo(obj.Custom, chart.CustomPaletteInfo);
			ReportConverter2.ConvertDataRegion(obj, chart);
			ReportConverter2.ConvertReportItem(obj, chart);
			return obj;
		}
		#endregion
	}
}
