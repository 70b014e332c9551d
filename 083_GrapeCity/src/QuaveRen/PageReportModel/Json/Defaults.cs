/*
 * Holds the fallback values of the JSON report model. The text box mapper, for example,
 * substitutes InitialToggleState and DataElementStyle for null JSON values, and writes no toggle
 * image when its state equals InitialToggleState, so for such a value a change alters both what an
 * absent property reads as and which values are left out on write. The first group are
 * compile-time constants of primitive, string or enum type; the second group are static readonly
 * fields, which may hold any type and are initialized once when the class is first used, so
 * expressions such as Omit are parsed only once.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
	internal static class Defaults
	{
		/// <summary>
		/// Length defaults in this group are stored as text with a unit suffix, such as "0.25in",
		/// rather than as numbers.
		/// </summary>
		public const bool KeepTogether = false;
		public const string LayerName = "default";
		public const string ReportDataElementName = "Report";
		/// <summary>
		/// ReportWidth equals PageWidth minus a left and a right Margin, 8.5in − 2 × 1in = 6.5in;
		/// the constants are independent, so changing PageWidth or Margin does not change it.
		/// </summary>
		public const string ReportWidth = "6.5in";
		public const string PageWidth = "8.5in";
		public const string PageHeight = "11in";
		public const string Margin = "1in";
		public const string ColumnSpacing = "0.5in";
		public const PaperOrientation PageOrientation = PaperOrientation.Portrait;
		public const bool LayerDesignerLock = false;
		public const float LayerDesignerTransparency = 0f;
		public const bool LayerDesignerVisible = true;
		public const TargetDevices LayerTargetDevice = TargetDevices.All;
		public const string PageSectionHeight = "0.25in";
		public const bool PrintOnFirstPage = true;
		public const bool PrintOnLastPage = true;
		public const string BodySectionHeight = "2in";
		public const bool NewSection = false;
		public const bool ThrowIfPlaceHoldersEmpty = false;
		public const bool CanGrow = false;
		public const bool CanShrink = false;
		public const bool ChartDataLabelVisible = false;
		public const bool ChartLegendVisible = false;
		public const bool InsidePlotArea = false;
		public const bool UseSmartSettings = false;
		public const bool ChartAxisVisible = false;
		public const bool ChartAxisMargin = false;
		public const bool Reverse = false;
		public const bool Interlaced = false;
		public const bool Scalar = false;
		public const bool LogScale = false;
		public const int RowSpan = 1;
		public const int ColSpan = 1;
		public const string RowHeight = "0.25in";
		public const int LevelCount = 1;
		public const int BodyCount = 1;
		public const bool RepeatOnNewPage = false;
		public const bool RepeatColumnHeaders = false;
		public const bool RepeatRowHeaders = false;
		public const int GroupsBeforeRowHeaders = 0;
		public const int FrozenRows = 0;
		public const int FrozenColumns = 0;
		public const bool AutoMerge = false;

		/// <summary>
		/// From here on the fields are assigned in declaration order during type initialization;
		/// each ExpressionInfo.Parse call runs once, and every use of a field shares that single
		/// instance.
		/// </summary>
		public static readonly SortByDirection SortByDirection = SortByDirection.Ascending;
		public static readonly DataElementOutput DataElementOutput = DataElementOutput.Auto;
		public static readonly BreakLocation PageBreak = BreakLocation.None;
		public static readonly DataElementStyle ReportDataElementStyle = DataElementStyle.AttributeNormal;
		/// <summary>
		/// Omit and InitialToggleState are two separately parsed instances of the same text; the
		/// text box mapper compares InitialToggleState with Equals, not by reference.
		/// </summary>
		public static readonly ExpressionInfo Omit = ExpressionInfo.Parse( "false" );
		public static readonly DataElementOutput GroupingDataElementOutput = DataElementOutput.Output;
		public static readonly FilterOperator Operator = FilterOperator.Equal;
		public static readonly DataElementStyle DataElementStyle = DataElementStyle.Auto;
		public static readonly ExpressionInfo InitialToggleState = ExpressionInfo.Parse( "false" );
		public static readonly ChartSeriesPlotType ChartSeriesPlotType = ChartSeriesPlotType.Auto;
		public static readonly ChartType ChartType = ChartType.Column;
		public static readonly ChartSubtype ChartSubtype = ChartSubtype.Plain;
		public static readonly ChartPalette ChartPalette = ChartPalette.Default;
		public static readonly DataElementOutput ChartElementOutput = DataElementOutput.Output;
		public static readonly DataElementOutput DataPointDataElementOutput = DataElementOutput.Output;
		/// <summary>
		/// ChartAxisOffset is Length.Zero, whereas MarkerSize below is Length.Empty rather than
		/// Zero.
		/// </summary>
		public static readonly Extensibility.Definition.Components.Length ChartAxisOffset = Extensibility.Definition.Components.Length.Zero;
		public static readonly Axis.AxisLocation ChartAxisLocation = Axis.AxisLocation.Left;
		public static readonly Position ChartDataLabelPosition = Position.Auto;
		public static readonly Extensibility.Definition.Components.Length MarkerSize = Extensibility.Definition.Components.Length.Empty;
		public static readonly MarkerType MarkerType = MarkerType.None;
		public static readonly LegendPosition ChartLegendPosition = LegendPosition.RightTop;
		public static readonly LegendLayout ChartLegendLayout = LegendLayout.Column;
		public static readonly string ChartTitleCaption = string.Empty;
		public static readonly string ChartAxisTitleCaption = string.Empty;
		public static readonly TitlePosition ChartTitlePosition = TitlePosition.Center;
		public static readonly TickMark TickMarksType = TickMark.None;
		/// <summary>
		/// Only the first Y axis has a default name, "Y1"; ChartAxisName for other axes defaults to
		/// an empty string.
		/// </summary>
		public static readonly string FirstYAxisName = "Y1";
		public static readonly string ChartAxisName = string.Empty;
		public static readonly AxisTextOrientation AxisTextOrientation = AxisTextOrientation.Auto;
		public static readonly AxisLabelOrientation AxisLabelsTextOrientation = AxisLabelOrientation.Auto;
		/// <summary>
		/// Axis CrossAt, Interval, Min and Max default to ExpressionInfo.EmptyString rather than
		/// null, so a missing value still reads as an ExpressionInfo instance.
		/// </summary>
		public static readonly ExpressionInfo ChartAxisCrossAt = ExpressionInfo.EmptyString;
		public static readonly ExpressionInfo ChartAxisInterval = ExpressionInfo.EmptyString;
		public static readonly ExpressionInfo ChartAxisMin = ExpressionInfo.EmptyString;
		public static readonly ExpressionInfo ChartAxisMax = ExpressionInfo.EmptyString;
		public static readonly ExpressionInfo ChartAxisEndCap = AxisEndCap.None;
		public static readonly ExpressionInfo ReferenceLineValue = ExpressionInfo.EmptyString;
		public static readonly string ReferenceLineLegendLabel = string.Empty;
		public static readonly DataElementOutput DataInstanceElementOutput = DataElementOutput.Output;
		public static readonly KeepWithGroup KeepWithGroup = KeepWithGroup.None;
		public static readonly Extensibility.Definition.Components.LayoutDirection LayoutDirection = Extensibility.Definition.Components.LayoutDirection.Default;
		/// <summary>
		/// Alignment, shape and line defaults are expressions parsed from text such as "Left",
		/// "Rectangle" or "1pt", so the model receives them as expressions, not enum or length
		/// values.
		/// </summary>
		public static readonly ExpressionInfo HorizontalAlignment = ExpressionInfo.Parse( "Left" );
		public static readonly ExpressionInfo VerticalAlignment = ExpressionInfo.Parse( "Top" );
		public static readonly Extensibility.Definition.Components.ImageSizing Sizing = Extensibility.Definition.Components.ImageSizing.AutoSize;
		public static readonly Extensibility.Rendering.Components.ImageSource Source = Extensibility.Rendering.Components.ImageSource.External;
		public static readonly ExpressionInfo ShapeStyle = ExpressionInfo.Parse( "Rectangle" );
		/// <summary>
		/// Booleans from here on are static readonly instead of const, so callers read the field at
		/// run time rather than having the value compiled into their own code; inside this internal
		/// class's assembly both forms give the same value.
		/// </summary>
		public static readonly bool SparklineMarkerVisibility = true;
		public static readonly bool BulletShowLabels = true;
		public static readonly bool EncodeMailMergeFields = true;
		public static readonly ExpressionInfo LineWidth = ExpressionInfo.Parse( "1pt" );
		public static readonly ExpressionInfo LineStyle = ExpressionInfo.Parse( "Solid" );
		public static readonly ExpressionInfo LineColor = ExpressionInfo.Parse( "Black" );
		/// <summary>
		/// The list-wide numbering default (None) and the per-level default (Decimal) are separate
		/// fields.
		/// </summary>
		public static readonly NumberingStyle NumberingStyle = NumberingStyle.None;
		public static readonly NumberingStyle LevelNumberingStyle = NumberingStyle.Decimal;
		public static readonly DocumentMapSource DocumentMapSource = DocumentMapSource.Labels;
		public static readonly bool ConsumeWhiteSpace = false;
		public static readonly string LinkToChild = string.Empty;
		public static readonly bool Checksum = true;
		public static readonly bool CaptionGrouping = true;
		public static readonly bool Code49OptionsGrouping = false;
		public static readonly bool DataMatrixOptionsStructuredAppend = false;
		public static readonly bool QRCodeOptionsConnection = false;
	}
}
