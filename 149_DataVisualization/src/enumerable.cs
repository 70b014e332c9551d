/*
 * Declares the library's shared vocabulary: enums for aggregation, animation, axes, gradients,
 * legends, lines, palettes, selection, text and fonts. It also declares the internal error codes
 * and interfaces for axis scales, rendering and hit testing, and it puts DataType in the core
 * namespace. Most enums number their members from zero by default. ElementType, Exception,
 * ReferenceLineAggregate, TextDecoration and tmInc set explicit values, which matter whenever
 * values are compared, combined or converted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
	/// <summary>
	/// List is member zero, so it is the value of an unset Aggregate.
	/// </summary>
	public enum Aggregate
	{
		List,
		Sum,
		Count,
		Average,
		Max,
		Min,
		Range,
		StandardDeviation,
		Variance,
		PopulationStandardDeviation,
		PopulationVariance,
		CountOfAll,
	}
	public enum AnimationMode
	{
		All,
		Point,
		Group
	}
	public enum AnimationEasing
	{
		Linear,
		Swing,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInCubic,
		EaseOutCubic,
		EaseInOutCubic,
		EaseInQuart,
		EaseOutQuart,
		EaseInOutQuart,
		EaseInQuint,
		EaseOutQuint,
		EaseInOutQuint,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
		EaseInExpo,
		EaseOutExpo,
		EaseInOutExpo,
		EaseInCirc,
		EaseOutCirc,
		EaseInOutCirc,
		EaseInBack,
		EaseOutBack,
		EaseInOutBack,
		EaseInBounce,
		EaseOutBounce,
		EaseInOutBounce,
		EaseInElastic,
		EaseOutElastic,
		EaseInOutElastic
	}
	public enum AxisPosition
	{
		None,
		Near,
		Far
	}
	public enum ClippingMode
	{
		None,
		Fit,
		Clip
	}
	public enum DateMode
	{
		MilliSecond,
		Second,
		Minute,
		Hour,
		Day,
		DayOfWeek,
		Month,
		Year
	}
	public enum DetailLevel
	{
		Group,
		Total
	}
	public enum GradientExtentKeyword
	{
		ClosestSide,
		ClosestCorner,
		FarthestSide,
		FarthestCorner
	}
	public enum GradientPosition
	{
		Center,
		Left,
		Right,
		Top,
		Bottom,
		LeftTop,
		RightTop,
		LeftBottom,
		RightBottom
	}
	public enum GradientSideOrCorner
	{
		ToLeft,
		ToRight,
		ToTop,
		ToBottom,
		ToLeftTop,
		ToRightTop,
		ToLeftBottom,
		ToRightBottom
	}
	public enum GradientType
	{
		Linear,
		Radial
	}
	public enum LegendType
	{
		Color,
		Size,
		Shape
	}
	public enum LineAspect
	{
		Default,
		Spline,
		StepLeft,
		StepRight,
		StepCenter
	}
	public enum LinePosition
	{
		Auto,
		Center
	}
	public enum OrderType
	{
		Ascending,
		Descending
	}
	public enum Orientation
	{
		Horizontal,
		Vertical,
	}
	public enum OverlappingLabels
	{
		Auto,
		Show
	}
	public enum OverlayPosition
	{
		Front,
		Back
	}
	public enum PlotType
	{
		Bar,
		Line,
		Scatter,
		Area
	}
	/// <summary>
	/// Control is zero, the value of an unset ElementType.
	/// </summary>
	public enum ElementType
	{
		Control = 0x00,
		Header = 0x01,
		Footter = 0x02,
		PlotArea = 0x03,
		Plot = 0x04,
		Shape = 0x05,
		Series = 0x06,
		Legend = 0x07,
		/// <summary>
		/// 0x17 is Legend's 0x07 plus 0x10, the same value that Trellis uses.
		/// </summary>
		LegendItem = 0x17,
		Axis = 0x08,
		AxisLabel = 0x09,
		Label = 0x0A,

		/// <summary>
		/// Each trellis part keeps 0x10 in its low byte and adds a multiple of 0x100; for example,
		/// TrellisCell 0x510 is 0x500 plus 0x10.
		/// </summary>
		Trellis = 0x10,
		TrellisRowHeader = 0x110,
		TrellisColumnHeader = 0x210,
		TrellisRow = 0x310,
		TrellisColumn = 0x410,
		TrellisCell = 0x510,

	}
	public enum RenderMethod
	{
		SVG,
		Canvas
	}
	public enum SelectionMode
	{
		None,
		Point,
		Points,
		Group,
		Color,
		Shape,
		Size,
		LegendSingle,
		LegendMultiple,
		Category,
		Trellis,
		Custom
	}
	public enum AxisType
	{
		X, Y, Z
	}

	public enum ShapeType
	{
		Line, Rectangle, Ellipse, Sector, Donut, Polygon,
	}
	/// <summary>
	/// Gaps is member zero and so the value of an unset ShowNulls.
	/// </summary>
	public enum ShowNulls
	{
		Gaps, Zeros, Connected, None
	}
	/// <summary>
	/// Members combine as bits; for example, Overline | Underline is 0x05. Normal is zero, so
	/// HasFlag(Normal) is true for every value, and "no decoration" has to be tested by equality
	/// with Normal.
	/// </summary>
	[Flags]
	public enum TextDecoration
	{
		Normal = 0x00,
		Overline = 0x01,
		LineThrough = 0x02,
		Underline = 0x04,
	}
	public enum TextPosition
	{
		Auto,
		Outside,
		Center,
		Inside
	}
	public enum ValueScaleType
	{
		Ordinal,
		Linear,
		Logarithmic,
		Percentage
	}
	public enum FontStyle
	{
		Normal,
		Italic,
		Oblique
	}
	public enum FontWeight
	{
		Normal, Bold
	}
	public enum Group
	{
		Cluster,
		Stack,
		/// <summary>
		/// Neither clustered nor stacked: each detail series keeps its own points, one per record.
		/// </summary>
		Record
	}
	public enum HAlign
	{
		Left, Center, Right
	}
	public enum VAlign
	{
		Top, Middle, Bottom
	}
	public enum Position
	{
		Left,
		Top,
		Right,
		Bottom
	}
	public enum Palette
	{
		Standard,
		Cocoa,
		Coral,
		Dark,
		HighContrast,
		Light,
		Midnight,
		Modern,
		Organic,
		Slate,
		Zen,
		Cyborg,
		Superhero,
		Flatly,
		Darkly,
		Cerulan,
		Office,
		Office2010,
		Grayscale,
		BlueWarm,
		Blue,
		Blue2,
		BlueGreen,
		Green,
		GreenYellow,
		Yellow,
		YellowOrange,
		Orange,
		OrangeRed,
		RedOrange,
		Red,
		RedViolet,
		Violet,
		Violet2,
		Median,
		Paper,
		Marquee,
		Slipstream,
		Aspect
	}
	/// <summary>
	/// Numbering starts at 1, so default(ReferenceLineAggregate) matches no member. Sum through Min
	/// carry the same numbers as in Aggregate, but 6 is Median here and Range there, so converting
	/// between the two by number holds only up to 5.
	/// </summary>
	public enum ReferenceLineAggregate
	{
		Sum = 1,
		Count = 2,
		Average = 3,
		Max = 4,
		Min = 5,
		Median = 6
	}
	public enum AxisOverlappingLabels
	{
		Auto,
		Show
	}
	public enum TickMark
	{
		None,
		Outside,
		Inside,
		Cross
	}
	internal interface BinarySearchCallBack<T>
	{
		bool oncallback(T value, double index);
	}
	/// <summary>
	/// Inside namespace DataVisualization and its nested namespaces, an unqualified Exception
	/// resolves to this enum before System.Exception, even where using System is present, so code
	/// that throws or catches must write System.Exception.
	/// </summary>
	internal enum Exception
	{
		Unknown = 0x00,
		InvalidOperation = 0x01,
		EmptyName = 0x02,
		PlotTypeIsRegistered = 0x03,
		UnknownPlotType = 0x04,
		CoordinateSystemTypeIsRegistered = 0x05,
		UnknownCoordinateSystemType = 0x06,
		LegendSymbolTypeIsRegistered = 0x07,
		UnknownLegendSymbolType = 0x08,
		PlotTypeCannotSupportCoordinateSystem = 0x09,

		/// <summary>
		/// Option errors use the 0x1000 range, and config-level ones use 0x1100.
		/// </summary>
		Option_PlotArea_InvalidRow = 0x1001,
		Option_PlotArea_InvalidColumn = 0x1002,
		Option_Config_DuplicatedRowAndColumnOfPlotArea = 0x1101,

		/// <summary>
		/// Plugin errors use the 0x2000 range.
		/// </summary>
		Plugin_InvalidTypeName = 0x2001,
		Plugin_InvalidPlugin = 0x2002,
		Plugin_IsRegistered = 0x2013

	}
	/// <summary>
	/// Pairs one Exception code with its message text; as a struct it is copied on each assignment.
	/// </summary>
	internal struct ExceptionMessage
	{
		public Exception exception;
		public string message;
	}
	/// <summary>
	/// domain, range, rangeBounds and refresh each return IAxisScale, so setup can be written as
	/// one chain, such as scale.domain(d).range(r).refresh().
	/// </summary>
	internal interface IAxisScale
	{
		bool reversed { get; set; }
		List<object> ticks { get; }
		double startPosition { get; }
		double endPosition { get; }
		IAxisScale domain(List<object> domains);
		IAxisScale range(List<double> ranges);
		object value(object value);
		double tickNumber { get; set; }
		double unit { get; set; }
		string format { get; set; }
		IAxisScale refresh();
		double max { get; set; }
		double min { get; set; }
		IAxisScale rangeBounds(List<object> ranges);
	}
	/// <summary>
	/// A style-aware drawing surface with double coordinates. Most draw calls take an optional
	/// className and style, and several also take a clipPath; drawSplines declares those arguments
	/// without defaults, and drawImage has none.
	/// </summary>
	public interface IRender
	{
		Element element { get; }
		double opacity { get; set; }
		object fill { get; set; }
		string stroke { get; set; }
		double strokeWidth { get; set; }
		string strokeDasharray { get; set; }
		string textFill { get; set; }
		string fontSize { get; set; }
		string fontFamily { get; set; }
		object fontWeight { get; set; }
		FontStyle fontStyle { get; set; }
		DataVisualization.options.ITextDecorationOption textDecoration { get; set; }
		double devicePixelRatio { get; set; }
		void beginRender();
		void endRender();
		void setViewportSize(double width, double height);
		void beginTransform();
		void restoreTransform();
		void drawMultipleStrings(string s, RectangleF rectangle, string horizontalAlignment, string wrap, string className = "", string groupName = "", string style = "");
		SizeF measureMultipleStrings(string s, double width, string wrap, string className = "", string groupName = "", string style = "");
		void startGroup(string className, string clipPath = "", bool createTransform = false);
		void endGroup();
		void drawEllipse(double cx, double cy, double rx, double ry, string className = "", object style = null);
		void drawRect(double x, double y, double w, double h, string className = "", object style = null, string clipPath = "");
		void drawLine(double x1, double y1, double x2, double y2, string className = "", object style = null);
		/// <summary>
		/// Points arrive as two lists matched by index, xs[i] with ys[i].
		/// </summary>
		void drawLines(List<double> xs, List<double> ys, string className = "", object style = null, string clipPath = "");
		void drawSplines(List<double> xs, List<double> ys, string className, object style, string clipPath);
		void drawPolygon(List<double> xs, List<double> ys, string className = "", object style = null, string clipPath = "");
		void drawPieSegment(double cx, double cy, double radius, double startAngle, double sweepAngle, string className = "", object style = null, string clipPath = "");
		void drawDonutSegment(double cx, double cy, double radius, double innerRadius, double startAngle, double sweepAngle, string className = "", object style = null, string clipPath = "");
		void drawString(string s, PointF pt, string className = "", object style = null);
		void drawStringRotated(string label, PointF pt, PointF center, double angle, string className = "", object style = null);
		void drawImage(string imageHref, double x, double y, double w, double h);
		SizeF measureString(string s, string className = "", string groupName = "", object style = null);
		void addClipRect(RectangleF clipRect, string id);
	}
	public interface IShape
	{
		ShapeType Type { get; }
	}
	internal enum MeasureOption
	{
		X, Y, XY
	}
	internal enum GridUnitType
	{
		Auto,
		Pixel,
		Star
	}
	/// <summary>
	/// The positive members are multiples of second = 1: minute 60, hour 3600, day 86400 and week
	/// 604800. Month is fixed at 31 days (2678400) and year at 365 days (31536000), and maxtime is
	/// int.MaxValue.
	/// </summary>
	[Flags]
	internal enum tmInc
	{
		tickf7 = -7,
		tickf6 = -6,
		tickf5 = -5,
		tickf4 = -4,
		tickf3 = -3,
		tickf2 = -2,
		tickf1 = -1,
		second = 1,
		minute = 1 * 60,
		hour = 3600,
		day = 24 * 3600,
		week = 7 * day,
		month = 31 * day,
		year = 365 * day,
		maxtime = 0x7fffffff
	}

	/// <summary>
	/// Adds containment and distance tests to a label point, so a hit area also exposes its item
	/// and getPoint().
	/// </summary>
	internal interface _IHitArea : _ILabelPoint
	{
		bool contains(PointF pt);
		double distance(PointF pt);
	}
	internal interface _ILabelPoint
	{
		object item { get; }
		PointF getPoint();
	}
}

namespace DataVisualization.core
{
	/// <summary>
	/// Declared in DataVisualization.core, so files outside that namespace need a using for it.
	/// Null is member zero.
	/// </summary>
	public enum DataType
	{
		Null, Object, String, Number, Boolean, DateTime, Array
	}
}
