/*
 * Declares the Json design-model classes for a page report: report items, data regions, tablix and
 * table layouts, the DV chart configuration tree, barcode option blocks, sections, pages and the
 * root Report. The types are property bags; many optional scalars are nullable, so an unset value
 * stays distinct from false or zero. Child content is held as arrays of the page report model's
 * ReportItem, not Design.ReportItem. Beyond constant Type tags, the only behavior is constructor
 * defaults that pre-fill some collections with empty arrays, so new objects can be walked without
 * null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

#pragma warning disable 1591
// ReSharper disable InconsistentNaming
// ReSharper disable MemberHidesStaticFromOuterClass

namespace GrapeCity.QuaveRen.Rdl.Json
{
	internal static partial class Design
	{
		/// <summary>
		/// Represents an item whose kind is chosen at runtime. The Type tag is taken from the
		/// constructor and stored in a readonly field, so it cannot change afterwards, and Xml
		/// carries a string payload next to the base properties.
		/// </summary>
		public class ReportItemStub : ReportItem
		{
			readonly string _type;
			/// <summary>
			/// The type string is stored exactly as passed, null or empty included; nothing
			/// compares it with the fixed tags the other item classes return.
			/// </summary>
			public ReportItemStub(string type)
			{
				_type = type;
			}

			public override string Type => _type;
			public string Xml { get; set; }
		}

		/// <summary>
		/// Base class for Tablix, DVChart, List, FixedPage and Table, adding dataset binding,
		/// filters, paging and the no-rows message to ReportItem. BandedList and Sparkline derive
		/// from ReportItem directly and redeclare similar members instead.
		/// </summary>
		public abstract class DataRegion : ReportItem
		{
			/// <summary>
			/// Filters starts as a zero-length array and DataSetParameters as an empty collection,
			/// so a new region reports no filters rather than null. PageBreak, NewPage and
			/// NewSection stay null, meaning unset.
			/// </summary>
			protected DataRegion()
			{
				Filters = new Filter[0];
				DataSetParameters = new ParameterCollection();
			}

			public string DataSetName { get; set; }
			public BreakLocation? PageBreak { get; set; }
			public StartNewPage? NewPage { get; set; }
			public bool? NewSection { get; set; }
			public Filter[] Filters { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo NoRowsMessage { get; set; }
			public ParameterCollection DataSetParameters { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo PageName { get; set; }
		}

		public sealed class ToggleImage
		{
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo InitialState { get; set; }
		}

		public sealed class UserSort
		{
			[DefaultsMarker]
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo SortExpression { get; set; }
			public string SortExpressionScope { get; set; }
			public string SortTarget { get; set; }
		}

		/// <summary>
		/// A text item whose content is the Value expression. ToggleImage and UserSort are optional
		/// nested objects that stay null unless assigned.
		/// </summary>
		public sealed class TextBox : ReportItem
		{
			public override string Type => "textbox";
			public bool? CanGrow { get; set; }
			public bool? CanShrink { get; set; }
			public DataElementStyle? DataElementStyle { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value { get; set; }
			public ToggleImage ToggleImage { get; set; }
			public UserSort UserSort { get; set; }
		}

		/// <summary>
		/// Text and Checked are both expressions, so the label and the checked state can vary per
		/// row. CheckAlignment and DataElementStyle are nullable enums.
		/// </summary>
		public sealed class CheckBox : ReportItem
		{
			public override string Type => "checkbox";
			public DataElementStyle? DataElementStyle { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Text { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Checked { get; set; }
			public CheckAlignment? CheckAlignment { get; set; }
		}

		/// <summary>
		/// Members take implicit values 0 and 1 in declaration order. InputField stores it as
		/// nullable, so an unset kind reads as null rather than Text.
		/// </summary>
		public enum InputType
		{
			Text,
			CheckBox
		}

		/// <summary>
		/// Members take implicit values 0 to 5 in declaration order, so inserting or reordering
		/// members changes their numeric values.
		/// </summary>
		public enum CheckStyle
		{
			Check,
			Circle,
			Cross,
			Diamond,
			Square,
			Star
		}

		public sealed class InputField : ReportItem
		{
			public override string Type => "inputfield";
			public InputType? InputType { get; set; }
			public int? TabIndex { get; set; }
			public bool? Readonly { get; set; }
			public bool? Required { get; set; }
			public string FieldName { get; set; }
			public int? MaxLength { get; set; }
			public bool? Multiline { get; set; }
			public bool? Password { get; set; }
			public bool? SpellCheck { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Checked { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo CheckSize { get; set; }
			public CheckStyle? CheckStyle { get; set; }
		}

		/// <summary>
		/// Text is a plain string, not an expression. The child items live in ReportItems, typed as
		/// the model's ReportItem.
		/// </summary>
		public sealed class ContentPlaceHolder : ReportItem
		{
			public override string Type => "contentplaceholder";
			public string Text { get; set; }
			public bool? ConsumeWhiteSpace { get; set; }
			[DefaultsMarker]
			public GrapeCity.QuaveRen.PageReportModel.ReportItem[] ReportItems { get; set; }
		}

		/// <summary>
		/// Type here is an ordinary settable string, unlike the constant tags on report items.
		/// FilterValues is a collection, so one filter can hold several value expressions alongside
		/// the single FilterExpression and Operator.
		/// </summary>
		public class Filter
		{
			public string Type { get; set; }
			[DefaultsMarker]
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo FilterExpression { get; set; }
			public FilterOperator? Operator { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection FilterValues { get; set; }
		}

		/// <summary>
		/// Item is the header cell's content, typed as the model's ReportItem, and LevelCount is
		/// nullable, so an unset count reads as null rather than zero.
		/// </summary>
		public sealed class TablixHeader
		{
			public GrapeCity.QuaveRen.PageReportModel.ReportItem Item { get; set; }
			public int? LevelCount { get; set; }
		}

		/// <summary>
		/// Node of a recursive member tree: each member nests further members through Children. The
		/// constructor starts Children as a zero-length array, so a new member is a leaf. Group,
		/// Header, SortExpressions and Visibility stay null.
		/// </summary>
		public sealed class TablixMember
		{
			public TablixMember()
			{
				Children = new TablixMember[0];
			}

			public string Type { get; set; }
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
			public TablixHeader Header { get; set; }
			public int? BodyIndex { get; set; }
			public int? BodyCount { get; set; }
			public TablixMember[] Children { get; set; }
			public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility { get; set; }
			public KeepWithGroup? KeepWithGroup { get; set; }
			public string DataElementName { get; set; }
			public DataElementOutput? DataElementOutput { get; set; }
			public bool? RepeatOnNewPage { get; set; }
			public bool? KeepTogether { get; set; }
		}

		/// <summary>
		/// Pairs an array of level sizes with the top-level members of one tablix axis. Row and
		/// column axes use the same class.
		/// </summary>
		public sealed class TablixHierarchy
		{
			/// <summary>
			/// Null arguments become zero-length arrays, and both sequences are copied by ToArray,
			/// so later changes to the caller's sequences are not seen. For example, new
			/// TablixHierarchy() has LevelSizes.Length 0 and Members.Length 0. The setters can
			/// still assign null afterwards.
			/// </summary>
			public TablixHierarchy(IEnumerable<Length> levelSizes = null, IEnumerable<TablixMember> members = null)
			{
				LevelSizes = (levelSizes ?? Enumerable.Empty<Length>()).ToArray();
				Members = (members ?? Enumerable.Empty<TablixMember>()).ToArray();
			}

			[DefaultsMarker]
			public Length[] LevelSizes { get; set; }
			[DefaultsMarker]
			public TablixMember[] Members { get; set; }
		}

		public sealed class TablixCell
		{
			/// <summary>
			/// The parameterless form gives an empty one-by-one cell: Item null, RowSpan 1, ColSpan
			/// 1.
			/// </summary>
			public TablixCell() : this(null, 1, 1) { }

			/// <summary>
			/// Spans are stored as given, with no check for zero or negative values. AutoMergeMode
			/// is always set to MergePolicy.Never here, so any other merge policy must be assigned
			/// after construction.
			/// </summary>
			public TablixCell(GrapeCity.QuaveRen.PageReportModel.ReportItem item, int rowSpan, int colSpan)
			{
				Item = item;
				RowSpan = rowSpan;
				ColSpan = colSpan;
				AutoMergeMode = MergePolicy.Never;
			}

			public int? RowSpan { get; set; }
			public int? ColSpan { get; set; }
			public GrapeCity.QuaveRen.PageReportModel.ReportItem Item { get; set; }
			public MergePolicy? AutoMergeMode { get; set; }
		}

		public sealed class TablixRow
		{
			/// <summary>
			/// Defaults to a height of Length.Zero and no cells.
			/// </summary>
			public TablixRow() : this(Length.Zero) { }

			/// <summary>
			/// Height is nullable, yet both constructors assign it, so it reads as null only if set
			/// to null later. A null cells argument becomes a zero-length array, and a given
			/// sequence is copied.
			/// </summary>
			public TablixRow(Length height, IEnumerable<TablixCell> cells = null)
			{
				Height = height;
				Cells = (cells ?? Enumerable.Empty<TablixCell>()).ToArray();
			}

			public Length? Height { get; set; }

			public TablixCell[] Cells { get; set; }
		}

		public sealed class TablixBody
		{
			/// <summary>
			/// Same normalization as TablixHierarchy: null columns or rows become zero-length
			/// arrays, and supplied sequences are copied. For example, three column widths and no
			/// rows give Columns.Length 3 and Rows.Length 0.
			/// </summary>
			public TablixBody(IEnumerable<Length> columns = null, IEnumerable<TablixRow> rows = null)
			{
				Columns = (columns ?? Enumerable.Empty<Length>()).ToArray();
				Rows = (rows ?? Enumerable.Empty<TablixRow>()).ToArray();
			}

			[DefaultsMarker]
			public Length[] Columns { get; set; }
			[DefaultsMarker]
			public TablixRow[] Rows { get; set; }
		}

		public sealed class Tablix : DataRegion
		{
			/// <summary>
			/// Parameterless construction makes the four layout parts non-null: empty row and
			/// column hierarchies, a corner with zero rows, and an empty body.
			/// </summary>
			public Tablix()
			{
				RowHierarchy = new TablixHierarchy();
				ColumnHierarchy = new TablixHierarchy();
				Corner = new TablixCell[0][];
				Body = new TablixBody();
			}

			/// <summary>
			/// The hierarchies and body are stored as passed, nulls included. Only corner is
			/// normalized: null becomes a zero-row array, and each inner sequence is copied into
			/// its own array. For example, rows [a,b] and [c] give Corner[0].Length 2 and
			/// Corner[1].Length 1. A null inner row makes ToArray throw ArgumentNullException.
			/// </summary>
			public Tablix(TablixHierarchy rowHierarchy, TablixHierarchy columnHierarchy, IEnumerable<IEnumerable<TablixCell>> corner, TablixBody body)
			{
				RowHierarchy = rowHierarchy;
				ColumnHierarchy = columnHierarchy;
				Corner = (corner ?? Enumerable.Empty<IEnumerable<TablixCell>>()).Select(r => r.ToArray()).ToArray();
				Body = body;
			}

			public override string Type => "tablix";
			public TablixHierarchy RowHierarchy { get; set; }
			public TablixHierarchy ColumnHierarchy { get; set; }
			/// <summary>
			/// Jagged array, so corner rows may differ in length. Nothing here checks the corner's
			/// shape against the level counts of the hierarchies.
			/// </summary>
			public TablixCell[][] Corner { get; set; }
			public TablixBody Body { get; set; }
			public bool? RepeatColumnHeaders { get; set; }
			public bool? RepeatRowHeaders { get; set; }
			public int? GroupsBeforeRowHeaders { get; set; }
			public LayoutDirection? LayoutDirection { get; set; }
			public string OverflowName { get; set; }
			public Length? FixedWidth { get; set; }
			public Length? FixedHeight { get; set; }
			/// <summary>
			/// Tablix-level sort expressions, kept apart from those on each TablixMember. Both stay
			/// null until assigned.
			/// </summary>
			public SortExpression[] SortExpressions { get; set; }
			public int? FrozenRows { get; set; }
			public int? FrozenColumns { get; set; }
			public bool? RepeatToFill { get; set; }
		}

		/// <summary>
		/// Value is the expression to sort by. Direction is nullable, so an unset direction reads
		/// as null.
		/// </summary>
		public sealed class SortExpression
		{
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value { get; set; }
			public SortByDirection? Direction { get; set; }
		}

		/// <summary>
		/// GroupExpressions is an array, so a group can key on several expressions. Unlike
		/// DataRegion, Filters is not pre-filled and stays null on a new group.
		/// </summary>
		public sealed class Group
		{
			public string Name { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo DocumentMapLabel { get; set; }
			[DefaultsMarker]
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[] GroupExpressions { get; set; }
			public BreakLocation? PageBreak { get; set; }
			public StartNewPage? NewPage { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo PageBreakDisabled { get; set; }
			public Filter[] Filters { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo ParentGroup { get; set; }
			public string DataElementName { get; set; }
			public string DataCollectionName { get; set; }
			public DataElementOutput? DataElementOutput { get; set; }
			public bool? NewSection { get; set; }
			public bool? PrintFooterAtBottom { get; set; }
		}

		/// <summary>
		/// Plain doubles with no range checks. The same class serves as DVChart.Bar and as
		/// DVPlotConfig.Bar.
		/// </summary>
		public sealed class DVBar
		{
			public double? BottomWidth { get; set; }
			public double? NeckHeight { get; set; }
			public double? Overlap { get; set; }
			public double? TopWidth { get; set; }
			public double? Width { get; set; }
		}

		/// <summary>
		/// Hidden is initialized to false, so a new global legend reads as explicitly shown.
		/// DVLegend.Hidden, by contrast, starts null.
		/// </summary>
		public sealed class DVGlobalLegend
		{
			public Orientation? Orientation { get; set; }
			public Position? Position { get; set; }
			public bool? Hidden { get; set; } = false;
			public Style Style { get; set; }
			public Style TextStyle { get; set; }
			public Style TitleStyle { get; set; }
			public bool? Wrapping { get; set; }
		}

		/// <summary>
		/// Axis settings split between expressions (Format, Min, Max, MajorUnit, MinorUnit, tick
		/// sizes, Origin, Title, LabelField) and fixed values (LogBase, LabelAngle, size limits).
		/// Type is a read-only constant.
		/// </summary>
		public sealed class DVAxis
		{
			public string Type => "dvchartaxis";

			public bool? AxisLine { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Format { get; set; }

			public int? LabelAngle { get; set; }

			public int? LabelRowCount { get; set; }

			public Style LabelStyle { get; set; }

			public bool? Labels { get; set; }

			public Style LineStyle { get; set; }

			public double? LogBase { get; set; }

			public bool? MajorGrid { get; set; }

			public Style MajorGridStyle { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo MajorTickSize { get; set; }

			public Style MajorTickStyle { get; set; }

			public TickMark? MajorTicks { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo MajorUnit { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Max { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Min { get; set; }

			public bool? MinorGrid { get; set; }

			public Style MinorGridStyle { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo MinorTickSize { get; set; }

			public Style MinorTickStyle { get; set; }

			public TickMark? MinorTicks { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo MinorUnit { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Origin { get; set; }

			public AxisOverlappingLabels? OverlappingLabels { get; set; }

			/// <summary>
			/// Plots holds plain strings rather than references to DVPlot objects.
			/// </summary>
			public string[] Plots { get; set; }

			public AxisPosition? Position { get; set; }

			public bool? Reversed { get; set; }

			public ValueScaleType? Scale { get; set; }

			public Style Style { get; set; }

			public Style TextStyle { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Title { get; set; }

			public Style TitleStyle { get; set; }

			public AxisType? AxisType { get; set; }

			public AxisDateMode? DateMode { get; set; }

			public double? MaxHeight { get; set; }

			public double? MaxWidth { get; set; }

			public double? Height { get; set; }
			
			public double? Width { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LabelField { get; set; }
		}

		/// <summary>
		/// IconColor is an expression, and RangeOptions is an array of the model's
		/// LegendRangeOption. MaxWidth and MaxHeight are plain nullable doubles, not Length values.
		/// </summary>
		public sealed class DVLegend
		{
			public string Type => "dvchartlegend";
			public bool? Hidden { get; set; }
			public Orientation? Orientation { get; set; }
			public Position? Position { get; set; }
			public Style Style { get; set; }
			public Style TextStyle { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Title { get; set; }
			public Style TitleStyle { get; set; }
			[DefaultsMarker]
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo IconColor { get; set; }
			public LegendType? LegendType { get; set; }
			public double? MaxWidth { get; set; }
			public double? MaxHeight { get; set; }
			public LegendRangeOption[] RangeOptions { get; set; }
		}

		/// <summary>
		/// Groups any number of axes and legends with a style under one constant Type tag. DVChart
		/// reaches it through PlotArea.
		/// </summary>
		public sealed class DVPlotArea
		{
			public string Type => "dvchartplotarea";
			public DVAxis[] Axes { get; set; }
			public DVLegend[] Legends { get; set; }
			public Style Style { get; set; }
		}

		public sealed class DVSubfield
		{
			public string Key { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value { get; set; }
			public string Caption { get; set; }
		}

		/// <summary>
		/// Value is an array of expressions, so one encoding field can carry several. Captions and
		/// Subfields are separate arrays.
		/// </summary>
		public sealed class DVEncodingField
		{
			public EncodingField.FieldType? FieldType { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[] Value { get; set; }
			public string[] Captions { get; set; }
			public DVSubfield[] Subfields { get; set; }
		}

		/// <summary>
		/// Base for the aggregate, detail, text and category encodings, which add their own Type
		/// tags. DVValueAggregateEncoding does not derive from it but declares its own Field, so
		/// code typed against DVEncoding cannot hold it.
		/// </summary>
		public class DVEncoding
		{
			public DVEncodingField Field { get; set; }
		}

		/// <summary>
		/// DVPlotEncodings uses this class for the Color, Shape and Size channels. Besides
		/// Aggregate, it can carry an Action.
		/// </summary>
		public sealed class DVAggregateEncoding : DVEncoding
		{
			public string Type => "dvchartaggregateencoding";
			public AggregateType? Aggregate { get; set; }
			// ReSharper disable once MemberCanBePrivate.Local
			public Action Action { get; set; }
		}

		public sealed class DVValueAggregateEncoding
		{
			public string Type => "dvchartvalueaggregateencoding";
			public DVEncodingField Field { get; set; }
			public AggregateType? Aggregate { get; set; }
		}

		public sealed class DVDetailEncoding : DVEncoding
		{
			public string Type => "dvchartdetailencoding";
			public bool? ExcludeNulls { get; set; }
			/// <summary>
			/// The group kind comes from the model's
			/// ValueAggregateEncoding.DetailEncoding.GroupType rather than an enum declared here.
			/// </summary>
			public ValueAggregateEncoding.DetailEncoding.GroupType? Group { get; set; }
			public SortType? Sort { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo SortingField { get; set; }
			public AggregateType? SortingAggregate { get; set; }
		}

		public sealed class DVTextEncoding : DVEncoding
		{
			public string Type => "dvcharttextencoding";
			public AggregateType? Aggregate { get; set; }
			public TextEncodingTarget? Target { get; set; }
		}

		public sealed class DVCategoryEncoding : DVEncoding
		{
			public string Type => "dvchartcategoryencoding";
			public SortType? Sort { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo SortingField { get; set; }
			public AggregateType? SortingAggregate { get; set; }
		}

		/// <summary>
		/// Category, Color, Shape and Size are single encodings, while Values, Details and Texts
		/// are arrays, so a plot can bind several of those.
		/// </summary>
		public sealed class DVPlotEncodings
		{
			public DVValueAggregateEncoding[] Values { get; set; }
			public DVCategoryEncoding Category { get; set; }
			public DVDetailEncoding[] Details { get; set; }
			public DVAggregateEncoding Color { get; set; }
			public DVAggregateEncoding Shape { get; set; }
			public DVAggregateEncoding Size { get; set; }
			public DVTextEncoding[] Texts { get; set; }
		}

		/// <summary>
		/// Template is a plain string, while ConnectingLine and Style are Style objects. Offset is
		/// a nullable double.
		/// </summary>
		public sealed class DVTextConfig
		{
			public Style ConnectingLine { get; set; }
			public LinePosition? LinePosition { get; set; }
			public double? Offset { get; set; }
			public OverlappingLabels? OverlappingLabels { get; set; }
			public Style Style { get; set; }
			public TextPosition? TextPosition { get; set; }
			public string Template { get; set; }
		}

		public sealed class DVTooltipConfig
		{
			public string Template { get; set; }
		}

		/// <summary>
		/// Color, Style and Width are each expressions, so the line appearance can vary per data
		/// point, unlike the Style objects used elsewhere in the chart classes.
		/// </summary>
		public sealed class DVLineStyle
		{
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Color { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Style { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Width { get; set; }
		}

		public sealed class DVRuleProperty
		{
			public TargetProperty? TargetProperty { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value { get; set; }
		}

		/// <summary>
		/// NeedleWidth and NeedlePinWidth are non-nullable Length values, so they never read as
		/// null. End is an expression.
		/// </summary>
		public sealed class DVPointer
		{
			public Style Style { get; set; }
			public Length NeedleWidth { get; set; }
			public Length NeedlePinWidth { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo End { get; set; }
		}

		public sealed class DVCustomLabel
		{
			public Style Style { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Text { get; set; }
			public Length? OffsetX { get; set; }
			public Length? OffsetY { get; set; }
		}

		/// <summary>
		/// Value is typed as object, so it can hold any value. The numeric settings (Start, End,
		/// Order, Period, forecast periods, Intercept) are nullable, and nothing here checks them
		/// against OverlayType.
		/// </summary>
		public sealed class DVOverlay
		{
			public string Name { get; set; }
			public OverlayType? OverlayType { get; set; }
			public DisplayType? Display { get; set; }
			public Style Style { get; set; }
			public string Field { get; set; }
			public DetailLevel? DetailLevel { get; set; }
			public object Value { get; set; }
			public string LegendLabel { get; set; }
			public AxisType? Axis { get; set; }
			public ReferenceLineAggregateType? AggregateType { get; set; }
			public double? Start { get; set; }
			public double? End { get; set; }
			public int? Order { get; set; }
			public int? Period { get; set; }
			public int? ForwardForecastPeriod { get; set; }
			public int? BackwardForecastPeriod { get; set; }
			public double? Intercept { get; set; }
		}

		/// <summary>
		/// Condition is an expression. Each RuleProperties entry pairs a TargetProperty with a
		/// Value expression.
		/// </summary>
		public sealed class DVRule
		{
			public string Name { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Condition { get; set; }
			public DVRuleProperty[] RuleProperties { get; set; }
		}

		/// <summary>
		/// Settings shared by one plot. Bar, LineStyle, BarLineStyle, Text, Tooltip and Action are
		/// nested objects that stay null until assigned, while Rules, Overlays, Pointers and
		/// CustomLabels are arrays.
		/// </summary>
		public sealed class DVPlotConfig
		{
			public Action Action { get; set; }
			public DVBar Bar { get; set; }
			public bool? BarLines { get; set; }
			public DVLineStyle BarLineStyle { get; set; }
			public ClippingMode? ClippingMode { get; set; }
			public double? Offset { get; set; }
			public ShowNulls? ShowNulls { get; set; }
			public AxisMode? AxisMode { get; set; }
			public int? StartAngle { get; set; }
			public int? Sweep { get; set; }
			public double? InnerRadius { get; set; }
			public DVLineStyle LineStyle { get; set; }
			public Style Style { get; set; }
			public bool? SwapAxes { get; set; }
			public bool? Symbols { get; set; }
			public SymbolShape? SymbolShape { get; set; }
			public Style SymbolStyle { get; set; }
			public LineAspect? LineAspect { get; set; }
			public DVTextConfig Text { get; set; }
			public DVTooltipConfig Tooltip { get; set; }
			public double? Opacity { get; set; }
			public double? SymbolOpacity { get; set; }
			public int? SymbolSize { get; set; }
			public DVRule[] Rules { get; set; }
			public DVOverlay[] Overlays { get; set; }
			public bool? UnpivotData { get; set; }
			public DVPointer[] Pointers { get; set; }
			public DVCustomLabel[] CustomLabels { get; set; }
		}

		/// <summary>
		/// Carries three separate type enums (PlotChartType, PlotChartSubtype and the model's
		/// ChartType as PlotType). Encodings and Config are nested objects that stay null until
		/// assigned.
		/// </summary>
		public sealed class DVPlot
		{
			public string Type => "dvchartplot";
			public PlotChartType? PlotChartType { get; set; }
			public PlotChartSubtype? PlotChartSubtype { get; set; }
			public ChartType? PlotType { get; set; }
			public string PlotName { get; set; }
			public DVPlotEncodings Encodings { get; set; }
			public DVPlotConfig Config { get; set; }
		}

		/// <summary>
		/// Shared members for chart header and footer. DVHeader and DVFooter add nothing but their
		/// constant Type tags.
		/// </summary>
		public class DVHeaderFooter
		{

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Title { get; set; }

			public Style Style { get; set; }

			public Style TextStyle { get; set; }

			public double? Height { get; set; }

			public HAlign? HAlign { get; set; }

			public VAlign? VAlign { get; set; }
		}

		public sealed class DVHeader : DVHeaderFooter
		{
			public string Type => "dvchartheader";
		}

		public sealed class DVFooter : DVHeaderFooter
		{
			public string Type => "dvchartfooter";
		}

		/// <summary>
		/// Palette picks a named palette, and CustomPalette holds a list of color expressions.
		/// Plots is an array, so one chart can hold several plots over its single PlotArea.
		/// </summary>
		public sealed class DVChart : DataRegion
		{
			public override string Type => "dvchart";
			public DVBar Bar { get; set; }
			public DVFooter Footer { get; set; }
			public DVHeader Header { get; set; }
			public DVGlobalLegend Legend { get; set; }
			public ChartPalette? Palette { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[] CustomPalette { get; set; }
			public DVPlotArea PlotArea { get; set; }
			public DVPlot[] Plots { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo AccessibleDescription { get; set; }
		}


		/// <summary>
		/// Child items use the model's ReportItem. FixedWidth and FixedHeight are non-nullable
		/// Length values, unlike the nullable ones on Tablix.
		/// </summary>
		public sealed class List : DataRegion
		{
			public override string Type => "list";
			[DefaultsMarker]
			public GrapeCity.QuaveRen.PageReportModel.ReportItem[] ReportItems { get; set; }
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
			public DataElementOutput? DataInstanceElementOutput { get; set; }
			public string DataInstanceName { get; set; }
			public string OverflowName { get; set; }
			public Length FixedWidth { get; set; }
			public Length FixedHeight { get; set; }
			public bool? ConsumeWhiteSpace { get; set; }
			public int? RowsOrColumnsCount { get; set; }
			public GrowDirection? GrowDirection { get; set; }
		}

		/// <summary>
		/// Type is a settable string here rather than a constant. BodySection adds nothing, and
		/// PageSection adds only the first-page and last-page print flags.
		/// </summary>
		public abstract class Section
		{
			public string Type { get; set; }
			public string Name { get; set; }
			public Length? Height { get; set; }
			[DefaultsMarker]
			public GrapeCity.QuaveRen.PageReportModel.ReportItem[] ReportItems { get; set; }
			public Style Style { get; set; }
		}

		public sealed class BodySection : Section
		{
		}

		public sealed class PageSection : Section
		{
			public bool? PrintOnFirstPage { get; set; }
			public bool? PrintOnLastPage { get; set; }
		}

		/// <summary>
		/// Each member is nullable, so any page setting can be left unset.
		/// </summary>
		public sealed class Page
		{
			public PaperOrientation? PaperOrientation { get; set; }
			public Length? PageWidth { get; set; }
			public Length? PageHeight { get; set; }
			public Length? RightMargin { get; set; }
			public Length? LeftMargin { get; set; }
			public Length? TopMargin { get; set; }
			public Length? BottomMargin { get; set; }
			public int? Columns { get; set; }
			public Length? ColumnSpacing { get; set; }
			public Style Style { get; set; }
		}

		/// <summary>
		/// Pages holds the model's Page type, not the Page class declared in this file.
		/// </summary>
		public sealed class FixedPage : DataRegion
		{
			public override string Type => "fixedpage";
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
			public GrapeCity.QuaveRen.PageReportModel.Page[] Pages { get; set; }
		}

		/// <summary>
		/// Root of the design model, with a constant Type of report. ReportParameters and DataSets
		/// use the model's types rather than the same-named classes declared in this file, while
		/// FixedPage, Body, PageHeader and PageFooter use this file's classes.
		/// </summary>
		public sealed class Report
		{
			public string Name { get; set; }
			public string Type => "report";
			public string Description { get; set; }
			public string Author { get; set; }
			public BodySection Body { get; set; }
			public PageSection PageHeader { get; set; }
			public PageSection PageFooter { get; set; }
			public Page Page { get; set; }
			public Length? Width { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Language { get; set; }
			public CustomPropertyDefinitionCollection CustomProperties { get; set; }
			public GrapeCity.QuaveRen.PageReportModel.ReportParameter[] ReportParameters { get; set; }
			public ReportSlicer[] ReportSlicers { get; set; }
			public int? StartPageNumber { get; set; }
			public string DataElementName { get; set; }
			public DataElementStyle? DataElementStyle { get; set; }
			public FixedPage FixedPage { get; set; }
			public DataSource[] DataSources { get; set; }
			public DocumentMap DocumentMap { get; set; }
			public GrapeCity.QuaveRen.PageReportModel.DataSet[] DataSets { get; set; }
			public EmbeddedImage[] EmbeddedImages { get; set; }
			public Layer[] Layers { get; set; }
			public string Code { get; set; }
			public string[] CodeModules { get; set; }
			public CodeClass[] Classes { get; set; }
			public bool? ConsumeContainerWhitespace { get; set; }
			public GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade.TransformationInfoEntry[] TransformationInfo { get; set; }
			public LocalizationResource[] LocalizationResources { get; set; }
			public string ThemeUri { get; set; }
			public string[] Themes { get; set; }
			public CollateBy? CollateBy { get; set; }
			/// <summary>
			/// Unlike the nullable CollateBy above, LayoutOrder is non-nullable, so an unset value
			/// reads as the enum's zero value.
			/// </summary>
			public PagesLayoutOrder LayoutOrder { get; set; }
			public ReportSection[] ReportSections { get; set; }
			public ReportPart[] ReportParts { get; set; }
			public PartsLibraryReference[] Libraries { get; set; }
		}

		public sealed class Layer
		{
			public string Type => "layer";
			public string Name { get; set; }
			public bool? DesignerLock { get; set; }
			public float? DesignerTransparency { get; set; }
			public bool? DesignerVisible { get; set; }
			public bool? DesignerDataFieldVisible { get; set; }
			public TargetDevices? TargetDevice { get; set; }
		}

		/// <summary>
		/// Levels is an array of nullable styles, so a single level can be left unset while others
		/// are set.
		/// </summary>
		public sealed class DocumentMap
		{
			public DocumentMapSource? Source { get; set; }
			public NumberingStyle?[] Levels { get; set; }
			public NumberingStyle? NumberingStyle { get; set; }
		}

		/// <summary>
		/// Its Type tag is fixedpagesection, which does not match the class name.
		/// </summary>
		public sealed class FixedPageItem
		{
			public string Type => "fixedpagesection";
			[DefaultsMarker]
			public GrapeCity.QuaveRen.PageReportModel.ReportItem[] ReportItems { get; set; }
			public Style Style { get; set; }
			public bool? ThrowIfPlaceHoldersEmpty { get; set; }
			public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility { get; set; }
			public PaperOrientation? PaperOrientation { get; set; }
			public Length? Width { get; set; }
			public Length? Height { get; set; }
			public Length? RightMargin { get; set; }
			public Length? LeftMargin { get; set; }
			public Length? TopMargin { get; set; }
			public Length? BottomMargin { get; set; }
		}

		/// <summary>
		/// Nearly every setting is an expression, so ranges, colors and values can vary per row;
		/// ShowLabels is a nullable bool rather than an expression.
		/// </summary>
		public sealed class Bullet : ReportItem
		{
			public override string Type => "bullet";
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LabelFormat { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LabelFontFamily { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LabelFontSize { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LabelFontStyle { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LabelFontColor { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Orientation { get; set; }
			public bool? ShowLabels { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo TargetShape { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo TargetLineColor { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo TargetLineWidth { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo TickMarks { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo TicksLineColor { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo TicksLineWidth { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo ValueColor { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo BestValue { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Interval { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Range1Boundary { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Range2Boundary { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo TargetValue { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo WorstValue { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo AccessibleDescription { get; set; }
		}

		public sealed class FormattedText : ReportItem
		{
			public override string Type => "formattedtext";
			public bool? EncodeMailMergeFields { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Html { get; set; }
			public CustomPropertyDefinition[] MailMergeFields { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo AccessibleDescription { get; set; }
		}

		/// <summary>
		/// Same members as TablixCell but without its constructor, so RowSpan, ColSpan and
		/// AutoMergeMode are null on a new instance rather than 1, 1 and Never.
		/// </summary>
		public sealed class TableCell
		{
			public GrapeCity.QuaveRen.PageReportModel.ReportItem Item { get; set; }
			public int? RowSpan { get; set; }
			public int? ColSpan { get; set; }
			public MergePolicy? AutoMergeMode { get; set; }
		}

		/// <summary>
		/// Height is a non-nullable Length, and TableCells stays null until assigned.
		/// </summary>
		public sealed class TableRow
		{
			public string Type => "tablerow";
			public Length Height { get; set; }
			public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility { get; set; }
			public Action Action { get; set; }
			public TableCell[] TableCells { get; set; }
		}

		public sealed class TableColumn
		{
			public string Type => "tablecolumn";
			public Length Width { get; set; }
			public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility { get; set; }
			public bool? FixedHeader { get; set; }
			public AutoWidth? AutoWidth { get; set; }
		}

		public sealed class TableHeader
		{
			public string Type => "tableheader";
			public bool? FixedHeader { get; set; }
			public TableRow[] TableRows { get; set; }
			public bool? RepeatOnNewPage { get; set; }
		}

		public sealed class TableFooter
		{
			public string Type => "tablefooter";
			public bool? PrintAtBottom { get; set; }
			public TableRow[] TableRows { get; set; }
			public bool? RepeatOnNewPage { get; set; }
		}

		/// <summary>
		/// KeepTogether is a plain bool, so it reads false by default, unlike the nullable
		/// KeepTogether on TableGroup and ReportItem.
		/// </summary>
		public sealed class TableDetails
		{
			public string Type => "tabledetails";
			public TableRow[] TableRows { get; set; }
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
			public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility { get; set; }
			public bool KeepTogether { get; set; }
		}

		public sealed class TableGroup
		{
			public string Type => "tablegroup";
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
			public TableHeader Header { get; set; }
			public TableFooter Footer { get; set; }
			public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility { get; set; }
			public bool? KeepTogether { get; set; }
			public bool? PreventOrphanedFooter { get; set; }
			public bool? PreventOrphanedHeader { get; set; }
		}

		/// <summary>
		/// Header, Footer and Details each hold rows, and TableGroups is an array of groups with
		/// their own header and footer. FixedWidth and FixedHeight are non-nullable Length values.
		/// </summary>
		public sealed class Table : DataRegion
		{
			public override string Type => "table";
			public int? FrozenRows { get; set; }
			public int? FrozenColumns { get; set; }
			public TableColumn[] TableColumns { get; set; }
			public TableHeader Header { get; set; }
			public TableFooter Footer { get; set; }
			public TableDetails Details { get; set; }
			public TableGroup[] TableGroups { get; set; }
			public string DetailDataElementName { get; set; }
			public string DetailDataCollectionName { get; set; }
			public DataElementOutput? DetailDataElementOutput { get; set; }
			public bool? FillPage { get; set; }
			public RepeatBlankRows? RepeatBlankRows { get; set; }
			public bool? PreventOrphanedFooter { get; set; }
			public bool? PreventOrphanedHeader { get; set; }
			public string OverflowName { get; set; }
			public Length FixedWidth { get; set; }
			public Length FixedHeight { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo MaxDetailsPerPage { get; set; }
		}

		/// <summary>
		/// This and the option classes that follow store many symbology settings as strings rather
		/// than enums, so their values are not validated by these classes.
		/// </summary>
		public sealed class Code49Options
		{
			public bool? Grouping { get; set; }
			public int? GroupNumber { get; set; }
		}

		public sealed class DataMatrixOptions
		{
			public string EccMode { get; set; }
			public string Ecc200SymbolSize { get; set; }
			public string Ecc200EncodingMode { get; set; }
			public string Ecc000_140SymbolSize { get; set; }
			public bool? StructuredAppend { get; set; }
			public int? StructureNumber { get; set; }
			public int? FileIdentifier { get; set; }
			public string Encoding { get; set; }
		}

		public sealed class Ean128Fnc1Options
		{
			public int? Resolution { get; set; }
			public int? ModuleSize { get; set; }
			public int? BarAdjust { get; set; }
		}

		public sealed class GS1CompositeOptions
		{
			public string CompositeType { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value { get; set; }
		}

		public sealed class MaxiCodeOptions
		{
			public string Mode { get; set; }
		}

		public sealed class MicroPDF417Options
		{
			public string CompactionMode { get; set; }
			public string Version { get; set; }
			public int? SegmentIndex { get; set; }
			public int? SegmentCount { get; set; }
			public int? FileID { get; set; }
		}

		public sealed class MicroQRCodeOptions
		{
			public string Version { get; set; }
			public string ErrorLevel { get; set; }
			public string Mask { get; set; }
			public string Encoding { get; set; }
		}

		public sealed class Pdf417Options
		{
			public int? Columns { get; set; }
			public int? Rows { get; set; }
			public string ErrorCorrectionLevel { get; set; }
			public string Pdf417Type { get; set; }
		}

		public sealed class QRCodeOptions
		{
			public bool? Connection { get; set; }
			public int? ConnectionNumber { get; set; }
			public int? Version { get; set; }
			public string ErrorLevel { get; set; }
			public string Mask { get; set; }
			public string Model { get; set; }
			public string Encoding { get; set; }
		}

		/// <summary>
		/// Each side is a separate nullable Length, so individual sides can be left unset.
		/// </summary>
		public sealed class QuietZone
		{
			public Length? Left { get; set; }
			public Length? Right { get; set; }
			public Length? Top { get; set; }
			public Length? Bottom { get; set; }
		}

		public sealed class RssExpandedStacked
		{
			public int? RowCount { get; set; }
		}

		public sealed class SupplementOptions
		{
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value { get; set; }
			public Length? BarHeight { get; set; }
			public Length? Spacing { get; set; }
			public string CaptionLocation { get; set; }
		}

		public sealed class AztecOptions
		{
			public int? ErrorCorrection { get; set; }
			public int? Layers { get; set; }
			public string Encoding { get; set; }
		}

		/// <summary>
		/// DataElementStyle is non-nullable here, unlike on TextBox and CheckBox. BarHeight,
		/// NarrowBarWidth and Rotation are strings, not Length values. Each symbology's settings
		/// live in its own nested options object, which stays null until assigned.
		/// </summary>
		public sealed class Barcode : ReportItem
		{
			public override string Type => "barcode";
			public DataElementStyle DataElementStyle { get; set; }
			public bool? CheckSum { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo InvalidBarcodeText { get; set; }
			public string Symbology { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value { get; set; }
			public string BarHeight { get; set; }
			public bool? CaptionGrouping { get; set; }
			public string CaptionLocation { get; set; }
			public Code49Options Code49Options { get; set; }
			public DataMatrixOptions DataMatrixOptions { get; set; }
			public Ean128Fnc1Options Ean128Fnc1Options { get; set; }
			public GS1CompositeOptions Gs1CompositeOptions { get; set; }
			public MaxiCodeOptions MaxiCodeOptions { get; set; }
			public MicroPDF417Options MicroPdf417Options { get; set; }
			public MicroQRCodeOptions MicroQrCodeOptions { get; set; }
			public string NarrowBarWidth { get; set; }
			public float? NWRation { get; set; }
			public Pdf417Options Pdf417Options { get; set; }
			public QRCodeOptions QrCodeOptions { get; set; }
			public QuietZone QuietZone { get; set; }
			public string Rotation { get; set; }
			public RssExpandedStacked RssExpandedStacked { get; set; }
			public SupplementOptions SupplementOptions { get; set; }
			public AztecOptions AztecOptions { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo AccessibleDescription { get; set; }
		}

		/// <summary>
		/// A container whose children sit in ReportItems. LinkToChild is a plain string, and
		/// RoundingRadius is a non-nullable model type.
		/// </summary>
		public sealed class Rectangle : ReportItem
		{
			public override string Type => "rectangle";
			public BreakLocation? PageBreak { get; set; }
			public StartNewPage? NewPage { get; set; }
			public bool? ConsumeWhiteSpace { get; set; }
			public string LinkToChild { get; set; }
			public RoundingRadius RoundingRadius { get; set; }
			[DefaultsMarker]
			public GrapeCity.QuaveRen.PageReportModel.ReportItem[] ReportItems { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo PageName { get; set; }
			public Overflow? Overflow { get; set; }
			public bool? CanGrow { get; set; }
		}

		public sealed class TableOfContents : ReportItem
		{
			public override string Type => "tableofcontents";
			public TableOfContentsLevel[] Levels { get; set; }
			public BreakLocation? PageBreak { get; set; }
			public StartNewPage? NewPage { get; set; }
			public string OverflowName { get; set; }
			public Length FixedHeight { get; set; }
		}

		/// <summary>
		/// Type is a settable string, while DisplayFillCharacters and DisplayPageNumber are
		/// nullable flags.
		/// </summary>
		public sealed class TableOfContentsLevel
		{
			public string Type { get; set; }
			public string LevelName { get; set; }
			public string DataElementName { get; set; }
			public Style Style { get; set; }
			public bool? DisplayFillCharacters { get; set; }
			public bool? DisplayPageNumber { get; set; }
		}

		public sealed class Shape : ReportItem
		{
			public override string Type => "shape";
			public RoundingRadius RoundingRadius { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo ShapeStyle { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo AccessibleDescription { get; set; }
		}

		public sealed class Point
		{
			public Length X { get; set; }

			public Length Y { get; set; }
		}

		/// <summary>
		/// StartPoint and EndPoint are reference objects that stay null until assigned, and each
		/// coordinate is a non-nullable Length.
		/// </summary>
		public sealed class Line : ReportItem
		{
			public override string Type => "line";

			public Point StartPoint { get; set; }

			public Point EndPoint { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LineWidth { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LineStyle { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LineColor { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo AccessibleDescription { get; set; }
		}

		/// <summary>
		/// Alignment, MIME type and Value are expressions, while Sizing and Source are nullable
		/// enums.
		/// </summary>
		public sealed class Image : ReportItem
		{
			public override string Type => "image";
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo HorizontalAlignment { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo VerticalAlignment { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo MIMEType { get; set; }
			public ImageSizing? Sizing { get; set; }
			public ImageSource? Source { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo AccessibleDescription { get; set; }
		}

		public sealed class Sparkline : ReportItem
		{
			/// <summary>
			/// Only DataSetParameters is pre-filled. Filters stays null on a new sparkline, unlike
			/// DataRegion, which starts with a zero-length array.
			/// </summary>
			public Sparkline()
			{
				DataSetParameters = new ParameterCollection();
			}

			public override string Type => "sparkline";
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo GradientStyle { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo FillColor { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo GradientEndColor { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LineColor { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LineWidth { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo MarkerColor { get; set; }
			public bool? MarkerVisibility { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo MaximumColumnWidth { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo RangeGradientStyle { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo RangeGradientEndColor { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo RangeFillColor { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo RangeLowerBound { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo RangeUpperBound { get; set; }
			public bool? RangeVisibility { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo SparklineType { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo SeriesValue { get; set; }
			public string DataSetName { get; set; }
			public ParameterCollection DataSetParameters { get; set; }
			public Filter[] Filters { get; set; }
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo AccessibleDescription { get; set; }
		}

		/// <summary>
		/// Holds five alternative targets (hyperlink, drillthrough, bookmark link, slice, apply
		/// parameters). Nothing here limits how many are set at once.
		/// </summary>
		public sealed class Action
		{
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Hyperlink { get; set; }
			public Drillthrough Drillthrough { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo BookmarkLink { get; set; }
			public Slice Slice { get; set; }
			public ApplyParameters ApplyParameters { get; set; }
		}

		public sealed class Drillthrough
		{
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo ReportName { get; set; }
			public Parameter[] Parameters { get; set; }
		}

		public sealed class Slice
		{
			public Slicer[] Slicers { get; set; }
		}

		public sealed class ApplyParameters
		{
			public ApplyParameter[] Parameters { get; set; }
		}

		/// <summary>
		/// Value and Omit are both expressions, so whether a parameter is passed can be decided per
		/// row.
		/// </summary>
		public sealed class Parameter
		{
			public string Type { get; set; }
			public string ParameterName { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Omit { get; set; }
		}

		/// <summary>
		/// ReportName is a plain string, not an expression. Parameters stays null until assigned.
		/// </summary>
		public sealed class SubReport : ReportItem
		{
			public override string Type => "subreport";
			public string ReportName { get; set; }
			public bool? MergeTransactions { get; set; }
			public bool? SubstituteThemeOnSubreport { get; set; }
			public bool? InheritStyleSheet { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo NoRowsMessage { get; set; }
			public Parameter[] Parameters { get; set; }
			public string OverflowName { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo PageName { get; set; }
		}

		/// <summary>
		/// One language string paired with an array of name and value strings.
		/// </summary>
		public sealed class LocalizationResource
		{
			public string Language { get; set; }
			public LocalizationItem[] Data { get; set; }
		}

		public sealed class LocalizationItem
		{
			public string Name { get; set; }
			public string Value { get; set; }
		}

		public abstract class BandedListBand
		{
			/// <summary>
			/// ReportItems starts as a zero-length array, so a new band has no children rather than
			/// null. Height is a non-nullable Length.
			/// </summary>
			public BandedListBand()
			{
				ReportItems = new GrapeCity.QuaveRen.PageReportModel.ReportItem[] { };
			}

			public GrapeCity.QuaveRen.PageReportModel.ReportItem[] ReportItems
			{
				get;
				set;
			}

			public BreakLocation? PageBreak
			{
				get;
				set;
			}

			public StartNewPage? NewPage
			{
				get;
				set;
			}

			public bool? CanShrink
			{
				get;
				set;
			}

			public bool? CanGrow
			{
				get;
				set;
			}

			public bool? KeepTogether
			{
				get;
				set;
			}

			public Length Height
			{
				get;
				set;
			}

			public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility
			{
				get;
				set;
			}

			public Action Action 
			{ 
				get; 
				set; 
			}
		}

		/// <summary>
		/// The header, details and footer bands differ only in their Type tags and flags: the
		/// header adds RepeatOnNewPage, and the footer adds RepeatOnNewPage and PrintAtBottom.
		/// </summary>
		public sealed class BandedListHeader : BandedListBand
		{
			public string Type => "bandedlistheader";

			public bool? RepeatOnNewPage
			{
				get;
				set;
			}
		}

		public sealed class BandedListDetails : BandedListBand
		{
			public string Type => "bandedlistdetails";
		}

		public sealed class BandedListFooter : BandedListBand
		{
			public string Type => "bandedlistfooter";

			public bool? RepeatOnNewPage
			{
				get;
				set;
			}

			public bool? PrintAtBottom
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Header, Footer, Group and SortExpressions stay null on a new group.
		/// </summary>
		public sealed class BandedListGroup
		{
			public string Type => "bandedlistgroup";

			public BandedListHeader Header
			{
				get;
				set;
			}

			public BandedListFooter Footer
			{
				get;
				set;
			}

			public Group Group
			{
				get;
				set;
			}

			public SortExpression[] SortExpressions
			{
				get;
				set;
			}

			public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility
			{
				get;
				set;
			}

			public bool? KeepTogether
			{
				get;
				set;
			}

			public bool? PreventOrphanedHeader
			{
				get;
				set;
			}

			public bool? PreventOrphanedFooter
			{
				get;
				set;
			}
		}

		public sealed class BandedList : ReportItem
		{
			/// <summary>
			/// Filters and Groups start as zero-length arrays and DataSetParameters as an empty
			/// collection, matching DataRegion's defaults even though this class derives from
			/// ReportItem. Header, Footer and Details stay null.
			/// </summary>
			public BandedList()
			{
				Filters = new Filter[0];
				DataSetParameters = new ParameterCollection();
				Groups = new BandedListGroup[0];
			}

			public override string Type => "bandedlist";

			public BandedListHeader Header
			{
				get;
				set;
			}

			public BandedListFooter Footer
			{
				get;
				set;
			}

			public BandedListDetails Details
			{
				get;
				set;
			}

			public BandedListGroup[] Groups
			{
				get;
				set;
			}

			public string DataSetName
			{
				get;
				set;
			}

			public ParameterCollection DataSetParameters
			{
				get;
				set;
			}

			public Filter[] Filters
			{
				get;
				set;
			}
			public string OverflowName
			{
				get;
				set;
			}

			public Length FixedWidth
			{
				get;
				set;
			}

			public Length FixedHeight
			{
				get;
				set;
			}

			public bool? ConsumeWhiteSpace
			{
				get;
				set;
			}

			public bool? PreventOrphanedHeader
			{
				get;
				set;
			}

			public bool? PreventOrphanedFooter
			{
				get;
				set;
			}

			public BreakLocation? PageBreak
			{
				get;
				set;
			}

			public StartNewPage? NewPage
			{
				get;
				set;
			}

			public bool? NewSection
			{
				get;
				set;
			}
		}

		/// <summary>
		/// The sensitivity settings are non-nullable enums, so they read as their zero values when
		/// unset. Query and SharedDataSet are separate members, and nothing here stops both from
		/// being set.
		/// </summary>
		public sealed class DataSet
		{
			[DefaultsMarker]
			public Field[] Fields { get; set; }
			public Query Query { get; set; }
			public SharedDataSet SharedDataSet { get; set; }
			public CaseSensitivity CaseSensitivity { get; set; }
			public string Collation { get; set; }
			public AccentSensitivity AccentSensitivity { get; set; }
			public KanatypeSensitivity KanatypeSensitivity { get; set; }
			public WidthSensitivity WidthSensitivity { get; set; }
			public Filter[] Filters { get; set; }
			public string Name { get; set; }
		}

		public sealed class SharedDataSet
		{
			public string SharedDataSetReference { get; set; }
			public QueryParameter[] QueryParameters { get; set; }
		}

		public sealed class Query
		{
			public string DataSourceName { get; set; }
			public QueryCommandType CommandType { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo CommandText { get; set; }
			public QueryParameter[] QueryParameters { get; set; }
			/// <summary>
			/// Plain int, so an unset timeout reads as 0.
			/// </summary>
			public int Timeout { get; set; }
		}

		/// <summary>
		/// Members take implicit values 0 to 5 in declaration order, so inserting or reordering
		/// members changes their numeric values.
		/// </summary>
		public enum ReportParameterDataType
		{
			Boolean,
			DateTime,
			Integer,
			Float,
			String,
			Date
		}

		/// <summary>
		/// The flags are non-nullable bools, so each reads false when unset. DataType defaults to
		/// Boolean, the enum's zero value.
		/// </summary>
		public sealed class ReportParameter
		{
			public string Type { get; set; }
			public bool AllowBlank { get; set; }
			public ReportParameterDataType DataType { get; set; }
			public DefaultValue DefaultValue { get; set; }
			public bool Hidden { get; set; }
			public bool Multiline { get; set; }
			public bool MultiValue { get; set; }
			public string Name { get; set; }
			public bool Nullable { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Prompt { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo SelectAllValue { get; set; }
			public bool UsedInQuery { get; set; }
			public ValidValues ValidValues { get; set; }
			public string DisplayFormat { get; set; }
		}

		public sealed class ValidValues
		{
			public DataSetReference DataSetReference { get; set; }
			public ParameterValue[] ParameterValues { get; set; }
			public OrderBy OrderBy { get; set; }
		}

		/// <summary>
		/// This Design.Visibility, with Hidden typed as object, is separate from the model
		/// Visibility that the item classes use through fully qualified names.
		/// </summary>
		public sealed class Visibility
		{
			public object Hidden { get; set; }
			public string ToggleItem { get; set; }
		}

		public sealed class OverflowPlaceHolder : ReportItem
		{
			public override string Type => "overflowplaceholder";
			public string OverflowName { get; set; }
		}

		/// <summary>
		/// Values are explicit, so Continuous is also the default a non-nullable ReportSectionType
		/// takes.
		/// </summary>
		public enum ReportSectionType
		{
			Continuous = 0,
			FixedPage = 1
		}

		/// <summary>
		/// Type is a non-nullable enum, so an unset section reads as Continuous.
		/// </summary>
		public class ReportSection
		{
			public ReportSectionType Type { get; set; }
			public string Name { get; set; }
			public Page Page { get; set; }
			public Length Width { get; set; }
			public string DataElementName { get; set; }
			public DataElementOutput DataElementOutput { get; set; }
			public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility { get; set; }
			/// <summary>
			/// DisplayName and Label are independent properties; nothing here copies one into the
			/// other.
			/// </summary>
			[Obsolete("Use Label instead.")]
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo DisplayName { get; set; }
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Label { get; set; }
			public FixedPage FixedPage { get; set; }
			public PageSection PageHeader { get; set; }
			public PageSection PageFooter { get; set; }
			public BodySection Body { get; set; }
		}
	}
}
#pragma warning restore 1591
