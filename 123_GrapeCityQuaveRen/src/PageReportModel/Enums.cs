namespace GrapeCity.QuaveRen.PageReportModel
{
	// The values of the report definition's enumerated elements. RDL stores them by name, so the
	// names are those of the report definition language; the first value is the default.

	/// <summary>Whether an item is written to data exports (DataElementOutput).</summary>
	public enum DataElementOutput { Auto, Output, NoOutput, ContentsOnly }

	/// <summary>How data is written to data exports (DataElementStyle).</summary>
	public enum DataElementStyle { Auto, AttributeNormal, ElementNormal }

	/// <summary>Where a page break goes (BreakLocation).</summary>
	public enum BreakLocation { None, Start, End, StartAndEnd, Between }

	/// <summary>Which page an item starts on.</summary>
	public enum StartNewPage { None, Next, Default, Off }

	/// <summary>Where an image comes from (Source).</summary>
	public enum ImageSource { External, Embedded, Database, Inherited }

	/// <summary>How an image fills its item (Sizing).</summary>
	public enum ImageSizing { AutoSize, Fit, FitProportional, Clip }

	/// <summary>The line style of a border side (BorderStyle).</summary>
	public enum BorderDrawingStyle { None, Dotted, Dashed, Solid, Double, DashDot, DashDotDot, Groove, Ridge, Inset, WindowInset, Outset }

	/// <summary>The border line styles an RDL 2008 report offers (no 3D styles).</summary>
	public enum BorderDrawingStyle2008 { None, Dotted, Dashed, Solid, Double, DashDot, DashDotDot }

	/// <summary>The order columns are laid out in (LayoutDirection).</summary>
	public enum LayoutDirection { LTR, RTL }

	/// <summary>The text direction of a style (Direction).</summary>
	public enum Direction { LTR, RTL }

	/// <summary>The font style of a style (FontStyle).</summary>
	public enum FontStyle { Normal, Italic }

	/// <summary>The font weight of a style (FontWeight), numbered as the CSS weights that RDL also holds.</summary>
	public enum FontWeight { Lighter = 0, Thin = 100, ExtraLight = 200, Light = 300, Normal = 400, Medium = 500, SemiBold = 600, Bold = 700, ExtraBold = 800, Heavy = 900, Bolder = 1000 }

	/// <summary>The gradient of a background (BackgroundGradientType).</summary>
	public enum BackgroundGradientType { None, LeftRight, TopBottom, Center, DiagonalLeft, DiagonalRight, HorizontalCenter, VerticalCenter }

	/// <summary>The hatch of a background (BackgroundHatchType).</summary>
	public enum BackgroundHatchTypes
	{
		Default, Horizontal, Vertical, ForwardDiagonal, BackwardDiagonal, Cross, DiagonalCross, Percent05, Percent10, Percent20,
		Percent25, Percent30, Percent40, Percent50, Percent60, Percent70, Percent75, Percent80, Percent90, LightDownwardDiagonal,
		LightUpwardDiagonal, DarkDownwardDiagonal, DarkUpwardDiagonal, WideDownwardDiagonal, WideUpwardDiagonal, LightVertical,
		LightHorizontal, NarrowVertical, NarrowHorizontal, DarkVertical, DarkHorizontal, DashedDownwardDiagonal, DashedUpwardDiagonal,
		DashedHorizontal, DashedVertical, SmallConfetti, LargeConfetti, ZigZag, Wave, DiagonalBrick, HorizontalBrick, Weave, Plaid,
		Divot, DottedGrid, DottedDiamond, Shingle, Trellis, Sphere, SmallGrid, SmallCheckerBoard, LargeCheckerBoard, OutlinedDiamond,
		SolidDiamond
	}

	/// <summary>How a background image repeats (BackgroundRepeat).</summary>
	public enum BackgroundRepeat { Default, Repeat, RepeatX, RepeatY, Fit, Clip }

	/// <summary>Comparison settings of a data set.</summary>
	public enum CaseSensitivity { Auto, True, False }

	/// <inheritdoc cref="CaseSensitivity"/>
	public enum AccentSensitivity { Auto, True, False }

	/// <summary>When table cells with equal values are merged.</summary>
	public enum MergePolicy { Never, Always, Restricted }

	/// <summary>What a map smooths (AntiAliasing).</summary>
	public enum AntiAliasing { All, None, Text, Graphics }

	/// <summary>How copies are collated when printed.</summary>
	public enum CollateBy { None, Simple, Value, ValueIndex }

	/// <summary>The chart types of the classic chart (Type). The chart renderer casts it by number to the
	/// rendering ChartType (Chart, ChartSeriesAdapter) and back (ChartLayoutBuilder): the shared members keep that
	/// enum's order, the model's own ones follow.</summary>
	public enum ChartType
	{
		Column, Bar, Line, Pie, Scatter, Bubble, Area, Doughnut, Stock, Funnel, Pyramid, ThreeLineBreak, Kagi, Renko,
		PointAndFigure, Gantt, DotPlot, Candlestick, HighLowOpenClose, Gauge, HighLow,
		// a DV plot's financial series type, as the designer's overlay type list reads it
		HighLowClose
	}

	/// <summary>The chart subtypes of the classic chart (Subtype), in the rendering ChartSubtype's order (cast by number).</summary>
	public enum ChartSubtype { Stacked, PercentStacked, Plain, Smooth, Exploded, Line, SmoothLine, HighLowClose, OpenHighLowClose, Candlestick }

	/// <summary>The palettes of the classic chart (Palette).</summary>
	public enum ChartPalette { Default, EarthTones, Excel, GrayScale, Light, Pastel, SemiTransparent, Office, Custom }

	/// <summary>How a series of the classic chart is drawn (PlotType).</summary>
	public enum ChartSeriesPlotType { Default, Auto, Line, Dot, Primary, Point }

	/// <summary>How axis labels are turned.</summary>
	public enum AxisLabelOrientation { Auto, Horizontal, Angled, Rotate45, Rotated90, Rotated270, Stacked, Rotated }

	/// <summary>How an axis title is turned.</summary>
	public enum AxisTextOrientation { Auto, Horizontal, Rotated90, Rotated270, Stacked }

	/// <summary>Where the box of a check box stands.</summary>
	public enum CheckAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

	/// <summary>What a container does with content that does not fit (Overflow).</summary>
	public enum Overflow { Visible, Auto, Clip, Grow, Hidden, Scroll }

	/// <summary>The operator of a filter (Operator).</summary>
	public enum FilterOperator
	{
		Equal, Like, NotEqual, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual, TopN, BottomN, TopPercent, BottomPercent, In, Between
	}

	/// <summary>How a part of a report library may be sized.</summary>
	public enum ReportPartSizeMode { Resizable, GrowOnly, Fixed }

	/// <summary>The type of a property of a report part.</summary>
	public enum ReportPartPropertyType { String, Boolean, Integer, Float, DateTime, Length, Color }

	/// <summary>The direction a list repeats in (GrowDirection).</summary>
	public enum GrowDirection { Down, Right, Row, RowReverse }

	/// <summary>Which rows a data set's order applies to.</summary>
	public enum OrderByCondition { None, Always }

	/// <summary>The direction of a data set's order.</summary>
	public enum OrderByDirection { Ascending, Descending }

	/// <summary>The devices an item is shown on.</summary>
	[System.Flags]
	public enum TargetDeviceKind { None = 0, Screen = 1, Paper = 2, Export = 4, All = Screen | Paper | Export, Viewer = Screen, Printer = Paper }

	/// <summary>What a slicer sets.</summary>
	public enum SliceType { Default, Set, Value }

	/// <summary>How a parameter of a drill-through or image is given.</summary>
	public enum ApplyParameterType { Default, Set, Literal }

	/// <summary>How blank rows fill the rest of a table (RepeatBlankRows).</summary>
	public enum RepeatBlankRows { None, FillPage, FillGroup, BlankRowToLayoutArea }

	/// <summary>How a table column widens (AutoWidth).</summary>
	public enum AutoWidth { None, Proportional }

	/// <summary>How a data source's connection string is given.</summary>
	public enum ConnectStringType { Direct, Expression }

	/// <summary>A child data set of a data set (nested data).</summary>
	internal interface IChildDataSet
	{
		string Name { get; set; }

		FieldCollection Fields { get; }

		ChildDataSetCollection ChildDataSets { get; }

		ValidationEntry[] Validate(ValidationContext context);
	}

	/// <summary>How an image is placed across its box (HorizontalAlignment); Left is the default.</summary>
	internal enum HorizontalAlignment { Left, Center, Right }

	/// <summary>The calendars of the report definition language (Calendar); Gregorian is the default.</summary>
	internal enum CalendarType
	{
		Gregorian, GregorianArabic, GregorianMiddleEastFrench, GregorianTransliteratedEnglish, GregorianTransliteratedFrench,
		GregorianUSEnglish, Hebrew, Hijri, Japanese, Korea, Taiwan, ThaiBuddhist
	}

	/// <summary>How a background image is repeated (BackgroundRepeat in the 2005 dialect); Repeat is the default.</summary>
	internal enum BackgroundRepeatType { Repeat, NoRepeat, RepeatX, RepeatY }
}
