/*
 * Plain data classes that describe a report design as an object tree. A Report holds its body and
 * page sections, page settings, data sources, data sets, parameters and layers, and each section
 * lists report items. Every item class derives from ReportItem and returns a fixed lowercase Type
 * string, and many helper classes carry a constant Type as well, so a reader can tell the kind of
 * a node from that string alone. Most value properties are nullable, so an unset value is distinct
 * from a default one. Some constructors seed empty arrays or collections so those members can be
 * enumerated without a null check. Where a property names PageReportModel explicitly, it holds
 * that model type rather than the nested class here with the same name.
 */
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using DV = GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Rdl.Json
{
	internal static class Design
	{
		/// <summary>
		/// Each member has an explicit number, so reordering or inserting members does not change
		/// the integer a value maps to. For example, Square stays 4 wherever it is declared.
		/// </summary>
		public enum CheckStyle
		{
			Check = 0,
			Circle = 1,
			Cross = 2,
			Diamond = 3,
			Square = 4,
			Star = 5
		}

		/// <summary>
		/// Text is 0, so a non-nullable InputType field left unset reads as Text. InputField avoids
		/// this by declaring its property as InputType?, which stays null until assigned.
		/// </summary>
		public enum InputType
		{
			Text = 0,
			CheckBox = 1
		}

		/// <summary>
		/// Boolean is 0, and ReportParameter.DataType is declared without a nullable marker. A
		/// parameter whose data type is never assigned therefore reports Boolean, not String.
		/// </summary>
		public enum ReportParameterDataType
		{
			Boolean = 0,
			DateTime = 1,
			Integer = 2,
			Float = 3,
			String = 4,
			Date = 5
		}

		/// <summary>
		/// Base of every positioned report item. Subclasses supply only the Type discriminator and
		/// their own properties, and share geometry, style, visibility, labels, actions and
		/// data-element settings from here.
		/// </summary>
		public abstract class ReportItem
		{
			/// <summary>
			/// Abstract, so each concrete item must return its own constant string. ReportItemStub
			/// is the only subclass here that takes this value at construction instead.
			/// </summary>
			public abstract string Type { get; }
			public string Name { get; set; }
			/// <summary>
			/// Left and Top are nullable while Width and Height are not, so a position can be left
			/// unset but a size always has some value.
			/// </summary>
			public Length? Left { get; set; }
			public Length? Top { get; set; }
			public Length Width { get; set; }
			public Length Height { get; set; }
			public int? ZIndex { get; set; }
			public Style Style { get; set; }
			/// <summary>
			/// Typed as the PageReportModel visibility class, not the Visibility class declared at
			/// the end of this container.
			/// </summary>
			public PageReportModel.Visibility Visibility { get; set; }
			public ExpressionInfo Label { get; set; }
			public ExpressionInfo Bookmark { get; set; }
			public ExpressionInfo ToolTip { get; set; }
			public String LayerName { get; set; }
			public bool? KeepTogether { get; set; }
			public String DataElementName { get; set; }
			public DataElementOutput? DataElementOutput { get; set; }
			public Action Action { get; set; }
			public ReportStyle ReportStyle { get; set; }

			/// <summary>
			/// Style and Visibility start as new objects, so code can set their members on a fresh
			/// item without creating them first. Every other reference property here starts null.
			/// </summary>
			protected ReportItem()
			{
				Style = new Style();
				Visibility = new PageReportModel.Visibility();
			}
		}

		/// <summary>
		/// Both identifiers start as empty strings rather than null, so string operations on them
		/// do not need a null check on a new instance.
		/// </summary>
		public sealed class ReportStyle
		{
			public ReportStyle()
			{
				StyleId = string.Empty;
				StyleName = string.Empty;
			}

			public string StyleId { get; set; }
			public string StyleName { get; set; }
		}

		/// <summary>
		/// Same pattern as ReportStyle: both strings start empty instead of null. DVChart refers to
		/// this class through its CustomPaletteInfo property.
		/// </summary>
		public sealed class CustomPaletteInfo
		{
			public CustomPaletteInfo()
			{
				PaletteId = string.Empty;
				PaletteName = string.Empty;
			}

			public string PaletteId { get; set; }
			public string PaletteName { get; set; }
		}

		/// <summary>
		/// Stands for any item kind without a dedicated class. Its Type is whatever string the
		/// creator passes, and its content is kept only in the Xml string property.
		/// </summary>
		public class ReportItemStub : ReportItem
		{
			private readonly string _type;

			/// <summary>
			/// The type string is stored as passed, so a null argument makes Type return null.
			/// </summary>
			public ReportItemStub(string type)
			{
				_type = type;
			}

			public override string Type => _type;
			public string Xml { get; set; }
		}

		/// <summary>
		/// Adds data binding (data set name, filters, parameters, no-rows message) and paging
		/// options on top of ReportItem. Tablix, DVChart, List, FixedPage and Table derive from it.
		/// </summary>
		public abstract class DataRegion : ReportItem
		{
			public string DataSetName { get; set; }
			public BreakLocation? PageBreak { get; set; }

			public bool? NewSection { get; set; }

			public Filter[] Filters { get; set; }
			public ExpressionInfo NoRowsMessage { get; set; }
			public ParameterCollection DataSetParameters { get; set; }
			public ExpressionInfo PageName { get; set; }
			/// <summary>
			/// Filters starts as an empty array and DataSetParameters as an empty collection.
			/// Derived regions can therefore be enumerated for filters and parameters even when
			/// none were read.
			/// </summary>
			protected DataRegion()
			{
				Filters = new Filter[0];
				DataSetParameters = new ParameterCollection();
			}
		}

		public sealed class ToggleImage
		{
			public ExpressionInfo InitialState { get; set; }
		}

		/// <summary>
		/// Links a sort expression to a scope and a target, both given by name as plain strings.
		/// </summary>
		public sealed class UserSort
		{
			public ExpressionInfo SortExpression { get; set; }
			public string SortExpressionScope { get; set; }
			public string SortTarget { get; set; }
		}

		/// <summary>
		/// The ToggleImage and UserSort properties stay null unless assigned, so their absence
		/// means the text box has neither feature.
		/// </summary>
		public sealed class TextBox : ReportItem
		{
			public override string Type => "textbox";
			public bool? CanGrow { get; set; }

			public bool? CanShrink { get; set; }

			public DataElementStyle? DataElementStyle { get; set; }
			public ExpressionInfo Value { get; set; }

			public ToggleImage ToggleImage { get; set; }

			public UserSort UserSort { get; set; }
		}

		/// <summary>
		/// Checked is an expression rather than a bool, so the state can be computed at run time.
		/// CheckAlignment is nullable and stays unset until given.
		/// </summary>
		public sealed class CheckBox : ReportItem
		{
			public override string Type => "checkbox";

			public DataElementStyle? DataElementStyle { get; set; }
			public ExpressionInfo Text { get; set; }
			public ExpressionInfo Checked { get; set; }

			public CheckAlignment? CheckAlignment { get; set; }
		}

		public sealed class InputField : ReportItem
		{
			public override string Type => "inputfield";

			public InputType? InputType { get; set; }
			public bool? Readonly { get; set; }
			public bool? Required { get; set; }
			public string FieldName { get; set; }
			public int? MaxLength { get; set; }
			public bool? Multiline { get; set; }
			public bool? Password { get; set; }
			public bool? SpellCheck { get; set; }
			public ExpressionInfo Value { get; set; }
			public ExpressionInfo Checked { get; set; }

			public ExpressionInfo CheckSize { get; set; }

			public CheckStyle? CheckStyle { get; set; }
		}

		/// <summary>
		/// Unlike the item classes, Type here is a settable string, so its value comes from whoever
		/// fills the object.
		/// </summary>
		public class Filter
		{
			public string Type { get; set; }
			public ExpressionInfo FilterExpression { get; set; }
			public FilterOperator? Operator { get; set; }
			public ExpressionInfoCollection FilterValues { get; set; }
		}

		/// <summary>
		/// Item holds a PageReportModel report item as the header content. LevelCount is nullable
		/// and stays unset unless given.
		/// </summary>
		public sealed class TablixHeader
		{
			public PageReportModel.ReportItem Item { get; set; }
			public int? LevelCount { get; set; }
		}

		/// <summary>
		/// One node of a row or column hierarchy. Children nests further members, and BodyIndex and
		/// BodyCount are optional integers.
		/// </summary>
		public sealed class TablixMember
		{
			/// <summary>
			/// Children starts as an empty array, so walking the tree recursively stops at leaves
			/// without a null check.
			/// </summary>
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
			public PageReportModel.Visibility Visibility { get; set; }
			public KeepWithGroup? KeepWithGroup { get; set; }
			public string DataElementName { get; set; }
			public DataElementOutput? DataElementOutput { get; set; }
			public bool? RepeatOnNewPage { get; set; }
			public bool? KeepTogether { get; set; }
		}

		/// <summary>
		/// Holds the level sizes and the top-level members of one tablix axis. Tablix keeps one
		/// instance for rows and one for columns.
		/// </summary>
		public sealed class TablixHierarchy
		{
			public TablixHierarchy(
				IEnumerable<Length> levelSizes = null,
				IEnumerable<TablixMember> members = null)
			{
				// A null argument becomes an empty array. ToArray always builds a new array, so
				// later changes to the caller's sequence do not reach this hierarchy.
				LevelSizes = (levelSizes ?? Enumerable.Empty<Length>()).ToArray();
				Members = (members ?? Enumerable.Empty<TablixMember>()).ToArray();
			}

			[Marker]
			public Length[] LevelSizes { get; set; }
			[Marker]
			public TablixMember[] Members { get; set; }
		}

		/// <summary>
		/// Default span is one row by one column. Both constructors set AutoMergeMode to Never, so
		/// a new cell starts with an explicit merge policy instead of null.
		/// </summary>
		public sealed class TablixCell
		{
			/// <summary>
			/// Chains to the full constructor with a null item and spans of 1. A default-built cell
			/// is therefore an empty 1×1 cell.
			/// </summary>
			public TablixCell()
				: this(null, 1, 1)
			{ }

			public TablixCell(PageReportModel.ReportItem item, int rowSpan, int colSpan)
			{
				Item = item;
				RowSpan = rowSpan;
				ColSpan = colSpan;
				AutoMergeMode = MergePolicy.Never;
			}

			public int? RowSpan { get; set; }

			public int? ColSpan { get; set; }

			public PageReportModel.ReportItem Item { get; set; }

			public MergePolicy? AutoMergeMode { get; set; }
		}

		/// <summary>
		/// Height is declared nullable, but both constructors assign it. It becomes null only if a
		/// caller sets it that way later.
		/// </summary>
		public sealed class TablixRow
		{
			/// <summary>
			/// Chains with Length.Zero, so a default row has zero height and no cells.
			/// </summary>
			public TablixRow()
				: this(Length.Zero)
			{ }
			public TablixRow(Length height, IEnumerable<TablixCell> cells = null)
			{
				Height = height;
				// A null cell list becomes an empty array. A given sequence is copied into a new
				// array.
				Cells = (cells ?? Enumerable.Empty<TablixCell>()).ToArray();
			}

			public Length? Height { get; set; }
			public TablixCell[] Cells { get; set; }
		}

		/// <summary>
		/// Column widths and rows of the tablix body. Both arrays are copies of the sequences
		/// passed, or empty when the argument is null.
		/// </summary>
		public sealed class TablixBody
		{
			public TablixBody(IEnumerable<Length> columns = null, IEnumerable<TablixRow> rows = null)
			{
				Columns = (columns ?? Enumerable.Empty<Length>()).ToArray();
				Rows = (rows ?? Enumerable.Empty<TablixRow>()).ToArray();
			}

			[Marker]
			public Length[] Columns { get; set; }
			[Marker]
			public TablixRow[] Rows { get; set; }
		}

		/// <summary>
		/// Grid data region made of a row hierarchy, a column hierarchy, a corner block and a body.
		/// Corner is a jagged array with one inner array of cells per corner row.
		/// </summary>
		public sealed class Tablix : DataRegion
		{
			/// <summary>
			/// Every structural part starts as a non-null empty object. For example, Corner has
			/// zero rows and Body has no columns or rows.
			/// </summary>
			public Tablix()
			{
				RowHierarchy = new TablixHierarchy();
				ColumnHierarchy = new TablixHierarchy();
				Corner = new TablixCell[0][];
				Body = new TablixBody();
			}

			/// <summary>
			/// Unlike the default constructor, the two hierarchies and the body are stored as
			/// passed, so a null argument leaves that property null. Only the corner is normalised.
			/// </summary>
			public Tablix(
				TablixHierarchy rowHierarchy,
				TablixHierarchy columnHierarchy,
				IEnumerable<IEnumerable<TablixCell>> corner,
				TablixBody body)
			{
				RowHierarchy = rowHierarchy;
				ColumnHierarchy = columnHierarchy;
				// A null corner becomes zero rows. Otherwise each row sequence is copied into its
				// own array. For example, two rows of three cells give a 2×3 jagged array.
				Corner = (corner ?? Enumerable.Empty<IEnumerable<TablixCell>>()).Select(r => r.ToArray()).ToArray();
				Body = body;
			}

			public override string Type => "tablix";
			public TablixHierarchy RowHierarchy { get; set; }
			public TablixHierarchy ColumnHierarchy { get; set; }

			public TablixCell[][] Corner { get; set; }
			public TablixBody Body { get; set; }
			/// <summary>
			/// Header repetition, frozen row and column counts, fixed size and fill options are all
			/// nullable. Each one stays unset until a value is read or assigned.
			/// </summary>
			public bool? RepeatColumnHeaders { get; set; }

			public bool? RepeatRowHeaders { get; set; }

			public int? GroupsBeforeRowHeaders { get; set; }

			public LayoutDirection? LayoutDirection { get; set; }

			public String OverflowName { get; set; }

			public Length? FixedWidth { get; set; }

			public Length? FixedHeight { get; set; }
			public SortExpression[] SortExpressions { get; set; }

			public int? FrozenRows { get; set; }

			public int? FrozenColumns { get; set; }

			public bool? RepeatToFill { get; set; }

			public CustomPropertyDefinition[] CustomProperties { get; set; }
		}

		public sealed class SortExpression
		{
			public ExpressionInfo Value { get; set; }
			public SortByDirection? Direction { get; set; }
		}

		/// <summary>
		/// Grouping settings shared by tablix members, lists, fixed pages, table details, table
		/// groups, banded-list groups and sparklines. GroupExpressions is an array, so one group
		/// can key on several expressions.
		/// </summary>
		public sealed class Group
		{
			public string Name { get; set; }
			public ExpressionInfo DocumentMapLabel { get; set; }
			[Marker]
			public ExpressionInfo[] GroupExpressions { get; set; }
			public BreakLocation? PageBreak { get; set; }
			public ExpressionInfo PageBreakDisabled { get; set; }
			public Filter[] Filters { get; set; }
			/// <summary>
			/// ParentGroup is an expression rather than a group name string.
			/// </summary>
			public ExpressionInfo ParentGroup { get; set; }
			public string DataElementName { get; set; }
			public string DataCollectionName { get; set; }
			public DataElementOutput? DataElementOutput { get; set; }
			public bool? NewSection { get; set; }
			public bool? PrintFooterAtBottom { get; set; }
		}

		/// <summary>
		/// Bar geometry, expressed as plain doubles. DVChart and DVPlotConfig each carry their own
		/// optional instance.
		/// </summary>
		public sealed class DVBar
		{
			public double? BottomWidth { get; set; }
			public double? NeckHeight { get; set; }
			public double? Overlap { get; set; }
			public double? TopWidth { get; set; }
			public double? Width { get; set; }
		}

		public sealed class DVGlobalLegend
		{
			/// <summary>
			/// Hidden is the only flag in these chart classes with an initializer. A new global
			/// legend reads false here, while the other nullable flags start null.
			/// </summary>
			public bool? Hidden { get; set; } = false;
			public DV.Orientation? Orientation { get; set; }
			public DV.Position? Position { get; set; }
			public Style Style { get; set; }
			public Style TextStyle { get; set; }
			public Style TitleStyle { get; set; }
			public bool? Wrapping { get; set; }
		}

		/// <summary>
		/// One chart axis. Type is a get-only constant, so this class always reports "dvchartaxis"
		/// and cannot be overridden. Min, Max, units and tick sizes are expressions, so they can be
		/// computed at run time.
		/// </summary>
		public sealed class DVAxis
		{
			public string Type => "dvchartaxis";
			public bool? AxisLine { get; set; }
			public ExpressionInfo Format { get; set; }
			public int? LabelAngle { get; set; }
			public Style LabelStyle { get; set; }
			public bool? Labels { get; set; }
			public Style LineStyle { get; set; }
			public double? LogBase { get; set; }
			public bool? MajorGrid { get; set; }
			public Style MajorGridStyle { get; set; }
			public ExpressionInfo MajorTickSize { get; set; }
			public Style MajorTickStyle { get; set; }
			public DV.TickMark? MajorTicks { get; set; }
			public ExpressionInfo MajorUnit { get; set; }
			public ExpressionInfo Max { get; set; }
			public ExpressionInfo Min { get; set; }
			public bool? MinorGrid { get; set; }
			public Style MinorGridStyle { get; set; }
			public ExpressionInfo MinorTickSize { get; set; }
			public Style MinorTickStyle { get; set; }
			public DV.TickMark? MinorTicks { get; set; }
			public ExpressionInfo MinorUnit { get; set; }
			public ExpressionInfo Origin { get; set; }
			public DV.AxisOverlappingLabels? OverlappingLabels { get; set; }
			/// <summary>
			/// Plots lists plot entries as plain strings, not references to DVPlot objects.
			/// </summary>
			public string[] Plots { get; set; }
			public DV.AxisPosition? Position { get; set; }
			public bool? Reversed { get; set; }
			public DV.ValueScaleType? Scale { get; set; }
			public Style Style { get; set; }
			public Style TextStyle { get; set; }
			public ExpressionInfo Title { get; set; }
			public Style TitleStyle { get; set; }
			public DV.AxisType? AxisType { get; set; }
		}

		/// <summary>
		/// Per-plot legend. LegendType selects which kind of legend it is, and IconColor is an
		/// expression.
		/// </summary>
		public sealed class DVLegend
		{
			public string Type => "dvchartlegend";
			public bool? Hidden { get; set; }

			[Marker]
			public ExpressionInfo IconColor { get; set; }
			public DV.Orientation? Orientation { get; set; }
			public DV.Position? Position { get; set; }
			public Style Style { get; set; }
			public Style TextStyle { get; set; }
			public ExpressionInfo Title { get; set; }
			public Style TitleStyle { get; set; }
			public DV.LegendType? LegendType { get; set; }
		}

		/// <summary>
		/// Axes and Legends are arrays that start null; no constructor seeds them.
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
			public ExpressionInfo Value { get; set; }
		}

		/// <summary>
		/// FieldType says how to read the field. Value is an array of expressions, and Subfields
		/// holds key and expression pairs.
		/// </summary>
		public sealed class DVEncodingField
		{
			public DV.EncodingField.FieldType? FieldType { get; set; }
			public ExpressionInfo[] Value { get; set; }
			public DVSubfield[] Subfields { get; set; }
		}

		/// <summary>
		/// Base for encodings that carry a single field. Aggregate, detail and category encodings
		/// extend it.
		/// </summary>
		public class DVEncoding
		{
			public DVEncodingField Field { get; set; }
		}

		public sealed class DVAggregateEncoding : DVEncoding
		{
			public string Type => "dvchartaggregateencoding";
			public DV.AggregateType? Aggregate { get; set; }
		}

		/// <summary>
		/// Repeats Field and Aggregate instead of deriving from DVEncoding or DVAggregateEncoding.
		/// Code that handles DVEncoding therefore does not receive these value encodings.
		/// </summary>
		public sealed class DVValueAggregateEncoding
		{
			public string Type => "dvchartvalueaggregateencoding";
			public DVEncodingField Field { get; set; }
			public DV.AggregateType? Aggregate { get; set; }
		}

		public sealed class DVDetailEncoding : DVEncoding
		{
			public string Type => "dvchartdetailencoding";
			public bool? ExcludeNulls { get; set; }
			public DV.DetailEncoding.GroupType? Group { get; set; }
			public DV.SortType? Sort { get; set; }
			public ExpressionInfo SortingField { get; set; }
			public DV.AggregateType? SortingAggregate { get; set; }
		}

		public sealed class DVCategoryEncoding : DVEncoding
		{
			public string Type => "dvchartcategoryencoding";
			public DV.SortType? Sort { get; set; }
			public ExpressionInfo SortingField { get; set; }
			public DV.AggregateType? SortingAggregate { get; set; }
		}

		/// <summary>
		/// Groups a plot's encodings. Values and Details are arrays because a plot may have
		/// several, while Category, Color, Shape and Size hold at most one each.
		/// </summary>
		public sealed class DVPlotEncodings
		{
			public DVValueAggregateEncoding[] Values { get; set; }
			public DVCategoryEncoding Category { get; set; }
			public DVDetailEncoding[] Details { get; set; }
			public DVAggregateEncoding Color { get; set; }
			public DVAggregateEncoding Shape { get; set; }
			public DVAggregateEncoding Size { get; set; }
		}

		/// <summary>
		/// Settings for the text labels drawn on a plot. Template is a plain string, not an
		/// expression.
		/// </summary>
		public sealed class DVTextConfig
		{
			public Style ConnectingLine { get; set; }
			public DV.LinePosition? LinePosition { get; set; }
			public double? Offset { get; set; }
			public DV.OverlappingLabels? OverlappingLabels { get; set; }
			public Style Style { get; set; }
			public DV.TextPosition? TextPosition { get; set; }
			public string Template { get; set; }
		}

		public sealed class DVTooltipConfig
		{
			public string Template { get; set; }
		}

		public sealed class DVLineStyle
		{
			public ExpressionInfo Color { get; set; }
			public ExpressionInfo Style { get; set; }
			public ExpressionInfo Width { get; set; }
		}

		/// <summary>
		/// Rendering options for one plot. Every value member is nullable, and each nested object
		/// (Bar, LineStyle, Text, Tooltip) is null unless assigned.
		/// </summary>
		public sealed class DVPlotConfig
		{
			public Action Action { get; set; }
			public DVBar Bar { get; set; }
			public bool? BarLines { get; set; }
			public DV.ClippingMode? ClippingMode { get; set; }
			public double? Offset { get; set; }
			public DV.ShowNulls? ShowNulls { get; set; }
			public bool? Radial { get; set; }
			public int? StartAngle { get; set; }
			public int? Sweep { get; set; }
			public double? InnerRadius { get; set; }
			public DVLineStyle LineStyle { get; set; }
			public Style Style { get; set; }
			public bool? SwapAxes { get; set; }
			public bool? Symbols { get; set; }
			public DV.SymbolShape? SymbolShape { get; set; }
			public Style SymbolStyle { get; set; }
			public DV.LineAspect? LineAspect { get; set; }
			public DVTextConfig Text { get; set; }
			public DVTooltipConfig Tooltip { get; set; }
			public double? Opacity { get; set; }
			public double? SymbolOpacity { get; set; }
		}

		/// <summary>
		/// PlotChartType, PlotChartSubtype and PlotType are separate nullable enums, and each is
		/// read independently.
		/// </summary>
		public sealed class DVPlot
		{
			public string Type => "dvchartplot";
			public DV.PlotChartType? PlotChartType { get; set; }
			public DV.PlotChartSubtype? PlotChartSubtype { get; set; }
			public DV.ChartType? PlotType { get; set; }
			public string PlotName { get; set; }
			public DVPlotEncodings Encodings { get; set; }
			public DVPlotConfig Config { get; set; }
		}

		/// <summary>
		/// Shared title, style, size and alignment for chart headers and footers. The two
		/// subclasses differ only in their Type string.
		/// </summary>
		public class DVHeaderFooter
		{
			public ExpressionInfo Title { get; set; }
			public Style Style { get; set; }
			public Style TextStyle { get; set; }
			public double? Height { get; set; }
			public DV.HAlign? HAlign { get; set; }
			public DV.VAlign? VAlign { get; set; }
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
		/// Chart data region. Palette selects a built-in palette, and CustomPalette holds colours
		/// as expressions. CustomPaletteInfo holds the palette's identifier and name as strings
		/// that start empty.
		/// </summary>
		public sealed class DVChart : DataRegion
		{
			public override string Type => "dvchart";
			public DVBar Bar { get; set; }
			public DVFooter Footer { get; set; }
			public DVHeader Header { get; set; }
			public DVGlobalLegend Legend { get; set; }
			public DV.ChartPalette? Palette { get; set; }

			public ExpressionInfo[] CustomPalette { get; set; }
			public DVPlotArea PlotArea { get; set; }
			public DVPlot[] Plots { get; set; }

			public CustomPaletteInfo CustomPaletteInfo { get; set; }
		}

		/// <summary>
		/// ReportItems holds PageReportModel items, not the item classes in this container. Each
		/// list instance is driven by the optional Group and SortExpressions.
		/// </summary>
		public sealed class List : DataRegion
		{
			public override string Type => "list";

			[Marker]
			public PageReportModel.ReportItem[] ReportItems { get; set; }
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
			public DataElementOutput? DataInstanceElementOutput { get; set; }
			public string DataInstanceName { get; set; }
			public string OverflowName { get; set; }
			/// <summary>
			/// FixedWidth and FixedHeight are not nullable here, unlike Tablix, so they always hold
			/// a value.
			/// </summary>
			public Length FixedWidth { get; set; }
			public Length FixedHeight { get; set; }
			public bool? ConsumeWhiteSpace { get; set; }
		}

		/// <summary>
		/// Base for the body and the page sections. Unlike report items, Type is a settable string,
		/// so its value comes from whoever fills the object.
		/// </summary>
		public abstract class Section
		{
			public string Type { get; set; }
			public string Name { get; set; }
			public Length? Height { get; set; }
			[Marker]
			public PageReportModel.ReportItem[] ReportItems { get; set; }
			public Style Style { get; set; }
		}

		/// <summary>
		/// Adds nothing to Section; the separate class keeps the body distinct from page sections
		/// in type checks.
		/// </summary>
		public sealed class BodySection : Section
		{ }

		/// <summary>
		/// PageSection adds only the first-page and last-page print flags; both stay null until
		/// set.
		/// </summary>
		public sealed class PageSection : Section
		{
			public bool? PrintOnFirstPage { get; set; }
			public bool? PrintOnLastPage { get; set; }
		}

		/// <summary>
		/// Page size, orientation, margins and columns. All are nullable, so each can be left unset
		/// independently.
		/// </summary>
		public sealed class Page
		{
			public Length? PageWidth { get; set; }
			public Length? PageHeight { get; set; }
			public PaperOrientation? PageOrientation { get; set; }
			public Length? RightMargin { get; set; }
			public Length? LeftMargin { get; set; }
			public Length? TopMargin { get; set; }
			public Length? BottomMargin { get; set; }
			public int? Columns { get; set; }
			public Length? ColumnSpacing { get; set; }
			public Style Style { get; set; }
		}

		/// <summary>
		/// Pages are PageReportModel pages, and Group and SortExpressions are nullable references
		/// that drive the repetition of those pages.
		/// </summary>
		public sealed class FixedPage : DataRegion
		{
			public override string Type => "fixedpage";
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
			public PageReportModel.Page[] Pages { get; set; }
		}

		/// <summary>
		/// Root of the design tree. Type is a get-only constant, so every report reports "report".
		/// </summary>
		public sealed class Report
		{
			/// <summary>
			/// Page is created here and has a private setter, so callers change page settings
			/// through the existing object instead of replacing it.
			/// </summary>
			public Report()
			{
				Page = new Page();
			}

			public string Name { get; set; }
			public string Type => "report";
			public string Description { get; set; }
			public string Author { get; set; }
			public BodySection Body { get; set; }
			public PageSection PageHeader { get; set; }
			public PageSection PageFooter { get; set; }
			public Page Page { get; private set; }
			public Length? Width { get; set; }

			public ExpressionInfo Language { get; set; }
			public CustomPropertyDefinition[] CustomProperties { get; set; }
			/// <summary>
			/// Holds PageReportModel parameters and data sets, not the ReportParameter and DataSet
			/// classes declared in this container.
			/// </summary>
			public PageReportModel.ReportParameter[] ReportParameters { get; set; }
			public int? StartPageNumber { get; set; }
			public string DataElementName { get; set; }
			public DataElementStyle? DataElementStyle { get; set; }
			public FixedPage FixedPage { get; set; }
			public DataSource[] DataSources { get; set; }
			public DocumentMap DocumentMap { get; set; }
			public PageReportModel.DataSet[] DataSets { get; set; }
			public EmbeddedImage[] EmbeddedImages { get; set; }
			public Layer[] Layers { get; set; }
			public string Code { get; set; }
			public bool? ConsumeContainerWhitespace { get; set; }

			/// <summary>
			/// TransformationInfo and LocalizationResources are arrays that start null.
			/// </summary>
			public TransformationInfoEntry[] TransformationInfo { get; set; }
			public LocalizationResource[] LocalizationResources { get; set; }
			public string ThemeUri { get; set; }
			/// <summary>
			/// Themes is a string array, separate from the single ThemeUri string.
			/// </summary>
			public string[] Themes { get; set; }
			public CollateBy? CollateBy { get; set; }
		}

		/// <summary>
		/// Designer-only layer settings. The lock, transparency and visibility flags are all
		/// nullable.
		/// </summary>
		public sealed class Layer
		{
			public string Type => "layer";
			public string Name { get; set; }
			public bool? DesignerLock { get; set; }
			public float? DesignerTransparency { get; set; }
			public bool? DesignerVisible { get; set; }
			public TargetDevices? TargetDevice { get; set; }
		}

		public sealed class DocumentMap
		{
			public DocumentMapSource? Source { get; set; }
			/// <summary>
			/// Levels is an array of nullable values, so a single level can be left unset while its
			/// neighbours are set.
			/// </summary>
			public NumberingStyle?[] Levels { get; set; }
			public NumberingStyle? NumberingStyle { get; set; }
		}

		/// <summary>
		/// Holds PageReportModel items with their own style. ThrowIfPlaceHoldersEmpty is a nullable
		/// flag.
		/// </summary>
		public sealed class FixedPageItem
		{
			public string Type => "fixedpagesection";

			[Marker]
			public PageReportModel.ReportItem[] ReportItems { get; set; }

			public Style Style { get; set; }

			public bool? ThrowIfPlaceHoldersEmpty { get; set; }
		}

		/// <summary>
		/// Nearly every setting is an expression, so colours, bounds and values can be computed at
		/// run time. ShowLabels is the exception and is a nullable bool.
		/// </summary>
		public sealed class Bullet : ReportItem
		{
			public override string Type => "bullet";
			public ExpressionInfo LabelFormat { get; set; }
			public ExpressionInfo LabelFontFamily { get; set; }
			public ExpressionInfo LabelFontSize { get; set; }
			public ExpressionInfo LabelFontStyle { get; set; }
			public ExpressionInfo LabelFontColor { get; set; }
			public ExpressionInfo Orientation { get; set; }
			public bool? ShowLabels { get; set; }
			public ExpressionInfo TargetShape { get; set; }
			public ExpressionInfo TargetLineColor { get; set; }
			public ExpressionInfo TargetLineWidth { get; set; }
			public ExpressionInfo TickMarks { get; set; }
			public ExpressionInfo TicksLineColor { get; set; }
			public ExpressionInfo TicksLineWidth { get; set; }
			public ExpressionInfo ValueColor { get; set; }
			public ExpressionInfo BestValue { get; set; }
			public ExpressionInfo Interval { get; set; }
			public ExpressionInfo Range1Boundary { get; set; }
			public ExpressionInfo Range2Boundary { get; set; }
			public ExpressionInfo TargetValue { get; set; }
			public ExpressionInfo Value { get; set; }
			public ExpressionInfo WorstValue { get; set; }
		}

		/// <summary>
		/// Html is an expression. MailMergeFields reuses the custom-property definition type for
		/// its entries.
		/// </summary>
		public sealed class FormattedText : ReportItem
		{
			public override string Type => "formattedtext";
			public bool? EncodeMailMergeFields { get; set; }
			public ExpressionInfo Html { get; set; }
			public CustomPropertyDefinition[] MailMergeFields { get; set; }
		}

		/// <summary>
		/// Same shape as TablixCell but with no constructor, so RowSpan, ColSpan and AutoMergeMode
		/// start null rather than 1, 1 and Never.
		/// </summary>
		public sealed class TableCell
		{
			public PageReportModel.ReportItem Item { get; set; }
			public int? RowSpan { get; set; }
			public int? ColSpan { get; set; }
			public MergePolicy? AutoMergeMode { get; set; }
		}

		public sealed class TableRow
		{
			public string Type => "tablerow";
			public Length Height { get; set; }
			public PageReportModel.Visibility Visibility { get; set; }
			public TableCell[] TableCells { get; set; }
		}

		public sealed class TableColumn
		{
			public string Type => "tablecolumn";
			public Length Width { get; set; }
			public PageReportModel.Visibility Visibility { get; set; }
			public bool? FixedHeader { get; set; }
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
		/// KeepTogether is a plain bool, unlike the nullable flag on TableGroup. Unless set, it
		/// reads false rather than unset.
		/// </summary>
		public sealed class TableDetails
		{
			public string Type => "tabledetails";
			public TableRow[] TableRows { get; set; }
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
			public PageReportModel.Visibility Visibility { get; set; }
			public bool KeepTogether { get; set; }
		}

		public sealed class TableGroup
		{
			public string Type => "tablegroup";
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
			public TableHeader Header { get; set; }
			public TableFooter Footer { get; set; }
			public PageReportModel.Visibility Visibility { get; set; }
			public bool? KeepTogether { get; set; }
			public bool? PreventOrphanedFooter { get; set; }
		}

		/// <summary>
		/// Column list, header, footer, detail rows and groups. All of them start null because
		/// Table has no constructor; only the filter and parameter members from DataRegion are
		/// seeded.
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
			public bool? RepeatToFill { get; set; }
			public bool? PreventOrphanedFooter { get; set; }
			public string OverflowName { get; set; }
			public Length FixedWidth { get; set; }
			public Length FixedHeight { get; set; }
		}

		public sealed class Code49Options
		{
			public bool? Grouping { get; set; }
			public int? GroupNumber { get; set; }
		}

		/// <summary>
		/// Options for a DataMatrix barcode. Modes and sizes are plain strings, and the
		/// structured-append numbers are nullable integers.
		/// </summary>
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
			public ExpressionInfo Value { get; set; }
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
		/// Four independent nullable margins around a barcode.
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

		/// <summary>
		/// Supplement value as an expression, with optional bar height, spacing and caption
		/// location.
		/// </summary>
		public sealed class SupplementOptions
		{
			public ExpressionInfo Value { get; set; }
			public Length? BarHeight { get; set; }
			public Length? Spacing { get; set; }
			public string CaptionLocation { get; set; }
		}

		/// <summary>
		/// Symbology is a string that names the barcode kind. Each per-symbology options object
		/// stays null unless set, so only the ones that were provided are present.
		/// </summary>
		public sealed class Barcode : ReportItem
		{
			public override string Type => "barcode";
			/// <summary>
			/// DataElementStyle is non-nullable here, unlike TextBox and CheckBox, so it always
			/// holds a value.
			/// </summary>
			public DataElementStyle DataElementStyle { get; set; }
			public bool? CheckSum { get; set; }
			public ExpressionInfo InvalidBarcodeText { get; set; }
			public string Symbology { get; set; }
			public ExpressionInfo Value { get; set; }
			/// <summary>
			/// BarHeight and NarrowBarWidth are strings here, while SupplementOptions.BarHeight
			/// uses a nullable Length.
			/// </summary>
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
		}

		/// <summary>
		/// Container item. ReportItems holds PageReportModel items, and RoundingRadius styles its
		/// corners.
		/// </summary>
		public sealed class Rectangle : ReportItem
		{
			public override string Type => "rectangle";
			public BreakLocation? PageBreak { get; set; }
			public bool? ConsumeWhiteSpace { get; set; }
			public string LinkToChild { get; set; }
			public RoundingRadius RoundingRadius { get; set; }
			[Marker]
			public PageReportModel.ReportItem[] ReportItems { get; set; }
			public ExpressionInfo PageName { get; set; }
		}

		/// <summary>
		/// Levels defines one entry per level, each with its own style and page-number options.
		/// </summary>
		public sealed class TableOfContents : ReportItem
		{
			public override string Type => "tableofcontents";
			public TableOfContentsLevel[] Levels { get; set; }
			public BreakLocation? PageBreak { get; set; }

			public string OverflowName { get; set; }
			public Length FixedHeight { get; set; }
		}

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
			public ExpressionInfo ShapeStyle { get; set; }
		}

		/// <summary>
		/// Start and end points use non-nullable Length, so X and Y always hold a value.
		/// </summary>
		public sealed class Point
		{
			public Length X { get; set; }

			public Length Y { get; set; }
		}

		/// <summary>
		/// StartPoint and EndPoint are reference objects that stay null until assigned. Width,
		/// style and colour are expressions.
		/// </summary>
		public sealed class Line : ReportItem
		{
			public override string Type => "line";
			public Point StartPoint { get; set; }

			public Point EndPoint { get; set; }

			public ExpressionInfo LineWidth { get; set; }

			public ExpressionInfo LineStyle { get; set; }

			public ExpressionInfo LineColor { get; set; }
		}

		/// <summary>
		/// Sizing and Source are nullable enums. Value is an expression, and its meaning depends on
		/// Source.
		/// </summary>
		public sealed class Image : ReportItem
		{
			public override string Type => "image";
			public ExpressionInfo HorizontalAlignment { get; set; }
			public ExpressionInfo VerticalAlignment { get; set; }
			public ExpressionInfo MIMEType { get; set; }
			public ImageSizing? Sizing { get; set; }
			public ImageSource? Source { get; set; }
			public ExpressionInfo Value { get; set; }
		}

		/// <summary>
		/// Derives from ReportItem rather than DataRegion, so it declares its own data-set name,
		/// parameters, filters, group and sort list.
		/// </summary>
		public sealed class Sparkline : ReportItem
		{
			/// <summary>
			/// Only DataSetParameters is seeded. Filters stays null, unlike DataRegion, which
			/// starts with an empty array.
			/// </summary>
			public Sparkline()
			{
				DataSetParameters = new ParameterCollection();
			}
			public override string Type => "sparkline";
			public ExpressionInfo GradientStyle { get; set; }
			public ExpressionInfo FillColor { get; set; }
			public ExpressionInfo GradientEndColor { get; set; }
			public ExpressionInfo LineColor { get; set; }
			public ExpressionInfo LineWidth { get; set; }
			public ExpressionInfo MarkerColor { get; set; }
			public bool? MarkerVisibility { get; set; }
			public ExpressionInfo MaximumColumnWidth { get; set; }
			public ExpressionInfo RangeGradientStyle { get; set; }
			public ExpressionInfo RangeGradientEndColor { get; set; }
			public ExpressionInfo RangeFillColor { get; set; }
			public ExpressionInfo RangeLowerBound { get; set; }
			public ExpressionInfo RangeUpperBound { get; set; }
			public ExpressionInfo RangeVisibility { get; set; }
			public ExpressionInfo SparklineType { get; set; }
			public ExpressionInfo SeriesValue { get; set; }
			public string DataSetName { get; set; }
			public ParameterCollection DataSetParameters { get; set; }
			public Filter[] Filters { get; set; }
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
		}

		/// <summary>
		/// Hyperlink, Drillthrough and BookmarkLink are separate properties, so each one that is
		/// set is stored independently.
		/// </summary>
		public sealed class Action
		{
			public ExpressionInfo Hyperlink { get; set; }
			public Drillthrough Drillthrough { get; set; }
			public ExpressionInfo BookmarkLink { get; set; }
		}

		public sealed class Drillthrough
		{
			public ExpressionInfo ReportName { get; set; }
			public Parameter[] Parameters { get; set; }
		}

		/// <summary>
		/// Used by both drillthrough and subreport. Value and Omit are expressions, and Type is a
		/// settable string.
		/// </summary>
		public sealed class Parameter
		{
			public string Type { get; set; }
			public string ParameterName { get; set; }
			public ExpressionInfo Value { get; set; }
			public ExpressionInfo Omit { get; set; }
		}

		public sealed class SubReport : ReportItem
		{
			public override string Type => "subreport";
			public string ReportName { get; set; }
			public bool? MergeTransactions { get; set; }
			public bool? SubstituteThemeOnSubreport { get; set; }
			public bool? InheritStyleSheet { get; set; }
			public ExpressionInfo NoRowsMessage { get; set; }
			public Parameter[] Parameters { get; set; }
			public string OverflowName { get; set; }
			public ExpressionInfo PageName { get; set; }
		}

		/// <summary>
		/// One language entry. Data holds name and value string pairs.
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

		/// <summary>
		/// Common layout settings for the header, details and footer bands. The constructor is
		/// public, but the class is abstract, so only the band subclasses can call it.
		/// </summary>
		public abstract class BandedListBand
		{
			/// <summary>
			/// ReportItems starts as an empty array, so each band can be enumerated without a null
			/// check.
			/// </summary>
			public BandedListBand()
			{
				ReportItems = new PageReportModel.ReportItem[0];
			}
			public PageReportModel.ReportItem[] ReportItems { get; set; }
			public BreakLocation? PageBreak { get; set; }
			public bool? CanShrink { get; set; }
			public bool? CanGrow { get; set; }
			public bool? KeepTogether { get; set; }
			public Length Height { get; set; }
			public PageReportModel.Visibility Visibility { get; set; }
		}

		public sealed class BandedListHeader : BandedListBand
		{
			public string Type => "bandedlistheader";
			public bool? RepeatOnNewPage { get; set; }
		}

		public sealed class BandedListDetails : BandedListBand
		{
			public string Type => "bandedlistdetails";
		}

		public sealed class BandedListFooter : BandedListBand
		{
			public string Type => "bandedlistfooter";
			public bool? RepeatOnNewPage { get; set; }
			public bool? PrintAtBottom { get; set; }
		}

		/// <summary>
		/// One grouping level with its own header and footer bands. Both bands stay null until
		/// assigned.
		/// </summary>
		public sealed class BandedListGroup
		{
			public string Type => "bandedlistgroup";
			public BandedListHeader Header { get; set; }
			public BandedListFooter Footer { get; set; }
			public Group Group { get; set; }
			public SortExpression[] SortExpressions { get; set; }
			public PageReportModel.Visibility Visibility { get; set; }
			public bool? KeepTogether { get; set; }
			public bool? PreventOrphanedHeader { get; set; }
			public bool? PreventOrphanedFooter { get; set; }
		}

		/// <summary>
		/// Banded report item made of optional header, details and footer bands plus nested groups.
		/// It carries its own data-set binding because it derives from ReportItem rather than
		/// DataRegion.
		/// </summary>
		public sealed class BandedList : ReportItem
		{
			/// <summary>
			/// Filters, DataSetParameters and Groups start empty. Header, Details and Footer remain
			/// null until set.
			/// </summary>
			public BandedList()
			{
				Filters = new Filter[0];
				DataSetParameters = new ParameterCollection();
				Groups = new BandedListGroup[0];
			}
			public override string Type => "bandedlist";
			public BandedListHeader Header { get; set; }
			public BandedListFooter Footer { get; set; }
			public BandedListDetails Details { get; set; }
			public BandedListGroup[] Groups { get; set; }
			public string DataSetName { get; set; }
			public ParameterCollection DataSetParameters { get; set; }
			public Filter[] Filters { get; set; }
			public string OverflowName { get; set; }
			public Length FixedWidth { get; set; }
			public Length FixedHeight { get; set; }
			public bool? ConsumeWhiteSpace { get; set; }
			public bool? PreventOrphanedHeader { get; set; }
			public bool? PreventOrphanedFooter { get; set; }
			public BreakLocation? PageBreak { get; set; }
			public bool? NewSection { get; set; }
		}

		/// <summary>
		/// The sensitivity properties are non-nullable enums, so an unset value reads as the zero
		/// value of each enum.
		/// </summary>
		public sealed class DataSet
		{
			[Marker]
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

		/// <summary>
		/// Timeout is a plain int, so an unset query reads 0.
		/// </summary>
		public sealed class Query
		{
			public string DataSourceName { get; set; }
			public QueryCommandType CommandType { get; set; }
			public ExpressionInfo CommandText { get; set; }
			public QueryParameter[] QueryParameters { get; set; }
			public int Timeout { get; set; }
		}

		/// <summary>
		/// The flag properties are plain bools that read false until set. DataType reads Boolean
		/// until set, because Boolean is 0 in ReportParameterDataType.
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
			public string Prompt { get; set; }
			public ExpressionInfo SelectAllValue { get; set; }
			public ReportParameterUsedInQuery UsedInQuery { get; set; }
			public ValidValues ValidValues { get; set; }
		}

		/// <summary>
		/// Valid values come either from a data-set reference or from an explicit value list. Both
		/// properties start null.
		/// </summary>
		public sealed class ValidValues
		{
			public DataSetReference DataSetReference { get; set; }
			public ParameterValue[] ParameterValues { get; set; }
		}

		/// <summary>
		/// Hidden is typed object, so it accepts a value of any type, and readers must check its
		/// runtime type before use.
		/// </summary>
		public sealed class Visibility
		{
			public object Hidden { get; set; }
			public string ToggleItem { get; set; }

			public Visibility()
			{ }
		}
	}
}
