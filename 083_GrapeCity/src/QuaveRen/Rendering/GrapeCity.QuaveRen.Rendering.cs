/*
 * Gathers the rendering layer's internal contracts and constants across several namespaces. They
 * cover data scope access, alignment choices, interactivity event ids, map rendering and spatial
 * data, chart data and drawing devices, text layout settings, image lookup, value formatting and
 * font pooling. The interfaces declare only signatures and the enums and static classes only fixed
 * values, so nothing here runs on its own. Several enums build their members from power-of-two
 * bits. Some repeat a page report model enum with the same member order, so equal names share
 * equal numbers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Text;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Extends the public data scope and evaluator service with engine-level access: the raw data
	/// tree scope, its content definition, field values by position and the evaluation context.
	/// GetRegion returns another IDataScopeInternal, so region lookups can be chained.
	/// </summary>
	internal interface IDataScopeInternal : IDataScope, IExpressionEvaluatorService
	{
		GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.Scope Scope { get; }

		GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content DataContent { get; }

		object GetFieldValue(int index);

		IEvaluationContext EvaluationContext { get; }

		IDataScopeInternal GetRegion(string name);
	}

	/// <summary>
	/// Default is 0, so a zero-initialized value means no alignment was picked. One set mixes
	/// horizontal choices (Left to Right) with vertical ones (Top to Bottom).
	/// </summary>
	internal enum TextAlignment
	{
		Default,
		General,
		Left,
		Justify,
		Center,
		Right,
		Top,
		Middle,
		Bottom,
		Other,
	}

	/// <summary>
	/// As with TextAlignment, Default is 0 and sits beside both horizontal and vertical choices.
	/// </summary>
	internal enum ImageAlignment
	{
		Default,
		Center,
		Right,
		Middle,
		Bottom,
	}

}
namespace GrapeCity.QuaveRen.Rendering.Components
{
	#region Rendering Interface Definitions
	public interface ITocAnchoredItem
	{
		string Anchor { get; }
	}
	#region Optional overridable properties support

	/// <summary>
	/// Each member is a single bit, so Left | Width gives 0x5. There is no zero member, so an empty
	/// set is simply 0 cast to this type.
	/// </summary>
	[DoNotObfuscateType]
	[Flags]
	internal enum OverridableProperties
	{
		Left = 0x1,
		Top = 0x2,
		Width = 0x4,
		Height = 0x8,
		Action = 0x10,
	}

	#endregion
	#region Interactive support

	/// <summary>
	/// Set of predefined event ids for interactive events.
	/// </summary>
	internal static class InteractiveEventIDs
	{
		/// <summary>
		/// Visibility toggle event id.
		/// </summary>
		public const string ToggleEventId = ".toggle";

		/// <summary>
		/// Action activation event id.
		/// </summary>
		public const string ActionEventId = ".action";

		/// <summary>
		/// Sorting event id.
		/// </summary>
		public const string SortingEventId = ".sorting";
	}

	#endregion

	#endregion

	/// <summary>
	/// Two values forced into BorderDrawingStyle by casting the integers 255 and 254. Being
	/// constants, they can be tested with == and never equal each other.
	/// </summary>
	internal static class BorderStyleConst
	{
		internal const GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle NoValue = (GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle)255;
		internal const GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle EmptyValue = (GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle)254;
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	using GrapeCity.QuaveRen.Extensibility.Drawing;

	/// <summary>
	/// Twenty twips per point turns 12 pt into 240 twips. InchesPerMile is 5280 × 12 = 63360.
	/// MilesPerFoot is 0.001 / 5.28 = 1 / 5280, the inverse of FootsPerMile. KilometersToMiles
	/// turns 10 km into about 6.21 miles, and EarthRadius is given in kilometers. The two constants
	/// equal to 1 act as the factor for converting a unit to itself.
	/// </summary>
	internal static class MapConstants
	{
		public const int TwipsPerPoint = 20;
		public const float KilometersToMiles = 0.621f;
		public const float EarthRadius = 6378.137f;
		public const float MetersPerKilometer = 1000;
		public const float CentimetersPerKilometer = 100000;
		public const float DecimetersPerKilometer = 10000;
		public const float InchesPerMile = 63360;
		public const float FootsPerMile = 5280;
		public const float KilometersPerKilometer = 1;
		public const float MilesPerMile = 1;
		public const float KilometersPerMeter = 0.001f;
		public const float MilesPerFoot = 0.001f / 5.28f;
	}

	/// <summary>
	/// Levels are numbered 0 to 3. IMapSpatialElementRenderer.Render takes a single level per call,
	/// so each layer level is requested separately.
	/// </summary>
	[DoNotObfuscateType]
	internal enum MapLayerLevel
	{
		Shadow = 0,
		Element = 1,
		Border = 2,
		MarkerAndLabel = 3,
	}

	internal interface IMapSpatialElementRenderer
	{
		void Render(IMapRenderDevice device, IMapTransform transform, MapLayerLevel level);
	}

	/// <summary>
	/// Members follow the page report model's MapRuleDistributionType in the same order, so Optimal
	/// is 0 and Custom is 3 in both.
	/// </summary>
	[DoNotObfuscateType]
	internal enum MapRuleDistributionType
	{
		Optimal,
		EqualInterval,
		EqualDistribution,
		Custom
	}

	internal interface IActionFactory
	{
		IAction CreateAction(GrapeCity.QuaveRen.PageReportModel.Action action, IExpressionEvaluatorService evaluator);
	}

	internal interface IMapTileImageProvider
	{
		Stream GetTileImage();
	}

	internal interface IMapTransform
	{
		IEnumerable<PointFEx> Transform(IEnumerable<PointFEx> points);
	}

	internal interface IMapMarkerRuleElement
	{
		MapMarkerStyle MarkerStyle { get; }

		IMapMarkerImage MarkerImage { get; }
	}
	internal interface IMapItemRenderer
	{
		SizeFEx Measure(ITextMetricsProvider tm, SizeFEx constraints);

		void Render(IMapRenderDevice device, RectangleFEx bounds);
	}

}
namespace GrapeCity.QuaveRen.Rendering.Components.Map.Rendering
{
	internal interface IMapLayerRenderer
	{
		void Render(IMapRenderDevice device, IMapTransform renderer);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
	internal interface ISpatialDataProvider
	{
		IEnumerable<SpatialData> Data { get; }
	}

	internal interface IMapSpatialElementProvider
	{
		IEnumerable<IMapSpatialElement> RequestElements();
	}

	internal interface ITemplatedSpatialData
	{
		GrapeCity.QuaveRen.PageReportModel.MapSpatialElementTemplate Template { get; }

		GrapeCity.QuaveRen.PageReportModel.MapSpatialElementTemplate MarkerTemplate { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	using GrapeCity.QuaveRen.Extensibility.Drawing;

	internal interface IStyleFactory
	{
		IStyle Create(GrapeCity.QuaveRen.PageReportModel.Style style, IExpressionEvaluatorService evaluator);
	}
	/// <summary>
	/// Bundles what map drawing needs: canvas, text metrics, culture and license state. The second
	/// TrackInteractiveArea overload also takes explicit bounds, and both overloads return an
	/// IInteractiveScope.
	/// </summary>
	internal interface IMapRenderDevice
	{
		ITextMetricsProvider TextMetricsProvider { get; }

		IDrawingCanvas Canvas { get; }

		IFormatProvider Culture { get; }

		IMapLicenseProvider LicenseProvider { get; }

		IInteractiveScope TrackInteractiveArea(object element, bool transparent);
		IInteractiveScope TrackInteractiveArea(object element, bool transparent, RectangleFEx bounds);
	}

	internal interface IMapLegendElement
	{
		SizeFEx Measure(ITextMetricsProvider tm, SizeFEx constaints);

		void Render(IMapRenderDevice context, RectangleFEx bounds);
	}

	/// <summary>
	/// Measure and Arrange each report through isFit, the first against size constraints and the
	/// second against final bounds.
	/// </summary>
	internal interface IMapLegendLayout
	{
		SizeFEx Measure(ITextMetricsProvider tm, SizeFEx constraints, out bool isFit);

		void Arrange(ITextMetricsProvider tm, RectangleFEx bounds, out bool isFit);
	}

	internal interface IMapLicenseProvider
	{
		bool IsLicensed { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	[DoNotObfuscateType]
	internal enum ChartParts
	{
		ChartArea,
		ChartTitle,
		ChartLegend,
		AxisXLine,
		AxisXLabel,
		AxisXTitle,
		AxisYLine,
		AxisYLabel,
		AxisYTitle,
		ReferenceLine,
		PlotArea
	}

	/// <summary>
	/// Count sets the valid index range for the indexer and for IsEmpty. IsEmpty lets a point be
	/// absent without a special double value, and IsDateTime flags values that hold dates.
	/// </summary>
	internal interface ISeriesDataProvider
	{
		int DataGeneration { get; }

		int Count { get; }

		double this[int index] { get; }

		bool IsEmpty(int index);

		bool IsDateTime { get; }

	}

	/// <summary>
	/// Series are reached by a plain (flat) index, and GetSeriesPointMemberIndex maps that flat
	/// index to a member index.
	/// </summary>
	internal interface IChartData
	{
		int SeriesCount { get; }

		int DataPointCategoryCount { get; }

		int DataPointSeriesCount { get; }

		int PlainCategoryMembersCount { get; }

		int PlainSeriesMembersCount { get; }

		string NoRowsMessage { get; }

		bool IsDesignTimeEnvironment { get; }

		int GetSeriesPointMemberIndex(int plainSeriesIndex);

		GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartSeries GetSeries(int plainSeriesIndex);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Composite members are unions of the single bits: SmartLabels 28 = MajorTick 4 | MinorTick 8
	/// | SmartLabelFormat 16, and Full 31 = all five bits 1 | 2 | 4 | 8 | 16.
	/// </summary>
	[DoNotObfuscateType]
	[Flags]
	internal enum AutoScaleType
	{
		None = 0,
		Min = 1,
		Max = 2,
		MajorTick = 4,
		MinorTick = 8,
		SmartLabelFormat = 16,
		SmartLabels = 28,
		Full = 31,
	}

	[DoNotObfuscateType]
	internal enum StdLegendMarkers
	{
		None,
		Line,
		Bar,
		Area
	}

	[DoNotObfuscateType]
	internal enum AxisDirection
	{
		None,
		X,
		Y,
		Z,
	}

	[DoNotObfuscateType]
	internal enum DrawType
	{
		None,
		Auto,
		Custom
	}

	[DoNotObfuscateType]
	internal enum TickStyle
	{
		None,
		Inside,
		Outside,
		Cross
	}

	[DoNotObfuscateType]
	internal enum ArrowType
	{
		None,
		Triangle,
		Lines
	}

	[DoNotObfuscateType]
	internal enum BarStyle
	{
		Bar,
		Cylinder,
		Cone,
		Pyramid,
		Custom,
	}

	[DoNotObfuscateType]
	internal enum BaseStyle
	{
		CircularBase,
		SquareBase,
	}

	[DoNotObfuscateType]
	internal enum FunnelStyle
	{
		YIsWidth,
		YIsHeight
	}

	[DoNotObfuscateType]
	internal enum Alignment
	{
		Auto,
		Center,
		Top,
		Bottom,
		Left,
		Right,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}

	[DoNotObfuscateType]
	internal enum LabelsPlacement
	{
		Left,
		Right,
	}

	[DoNotObfuscateType]
	internal enum ElementsPosition
	{
		Left,
		Right,
		Top,
		Bottom
	}

	internal interface IPerPointStyleOverrides
	{
		DataPointStyle GetPointStyle(int i);
	}

	internal interface IDataPointNameProvider
	{
		object GetPointName(int pointNo);
	}

	internal interface ILabelProvider
	{
		string GetLabel(int pointIndex, int groupLevel);

		int LevelCount { get; }

		string Format { get; }

	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal interface IBarKind
	{
		float PointWidth { get; set; }
	}

	/// <summary>
	/// Explicit values 0 to 4 pin each member's number.
	/// </summary>
	[DoNotObfuscateType]
	internal enum SeriesIndexes
	{
		Count = 0,

		Value = 1,

		XValue = 2,

		YValue = 3,

		DataPointIndex = 4
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	[DoNotObfuscateType]
	internal enum AntiAliasMode
	{
		Auto,
		None,
		Graphics,
		Text,
		Both
	}

	[DoNotObfuscateType]
	internal enum BackdropStyle
	{
		Transparent,
		Solid,
		Gradient,
		Pattern,
		Picture
	}

	[DoNotObfuscateType]
	internal enum ProjectionType
	{
		Identical,
		Orthogonal,
		Perspective
	}

	[DoNotObfuscateType]
	internal enum FillStyleType
	{
		FromFillStyle,
		LinearBrush,
		PathGradientBrush
	}

	/// <summary>
	/// Region, rotation, offset, perspective and projection are all set through properties, and the
	/// planes, observer tests and TransformPoints then work against that state. CurrentState is
	/// typed object, so its content is opaque to callers.
	/// </summary>
	internal interface IChartDevice
	{
		Bar InputRegion { get; set; }

		Rectangle OutputRegion { get; set; }

		float RotationAngleX { get; set; }

		float RotationAngleY { get; set; }

		float DX { get; set; }

		float DY { get; set; }

		float PerspectiveRatio { get; set; }

		ProjectionType Projection { get; set; }

		object CurrentState { get; set; }

		bool SetPlane(Vector3d origin, Vector3d ortX, Vector3d ortY);

		Vector3d GetObserverPoint();

		bool IsVectorOrientedToObserver(Vector3d planeNormal);

		bool IsVectorOrientedToObserver(Vector3d origin, Vector3d planeNormal);

		bool IsPlaneOrientedToObserver(Vector3d o, Vector3d v1, Vector3d v2);

		PointF[] TransformPoints(PointF[] points);
	}

	internal interface IDrawCoordReverser
	{
		PointF TransformDeviceToUser(PointF devicePoints);
	}

	/// <summary>
	/// Three Translate overloads cover backdrops, lines and text styles, each with a preserveColor
	/// flag, and ResetMap is the separate call for the mapping itself.
	/// </summary>
	internal interface IColorMapper
	{
		Backdrop Translate(Backdrop bk, bool preserveColor);
		Line Translate(Line li, bool preserveColor);
		TextStyle Translate(TextStyle ts, bool preserveColor);
		void ResetMap();
	}

	/// <summary>
	/// Twips per pixel is kept per axis, so X and Y may differ. AddMeasure collects image map
	/// areas, and GetCountPartsChart counts them per ChartParts value.
	/// </summary>
	internal interface IMeasurementsContext
	{
		float TwipsPerPixelX { get; }
		float TwipsPerPixelY { get; }
		void AddMeasure(GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity.IImageMapArea partArea);
		int GetCountPartsChart(ChartParts parts);
	}

	/// <summary>
	/// None is -1 and Solid is 0, so an unset field reads as Solid.
	/// </summary>
	[DoNotObfuscateType]
	internal enum LineStyle
	{
		None = -1,
		Solid = 0,
		Dash = 1,
		Dot = 2,
		DashDot = 3,
		DashDotDot = 4
	}

	[DoNotObfuscateType]
	internal enum TextAlign
	{
		Left,
		Center,
		Right
	}

	/// <summary>
	/// Anchors combine one vertical bit and one horizontal bit. MaskCenter is the vertical middle
	/// bit and MaskMiddle the horizontal middle one, so TopLeft = 0x01 | 0x08 = 0x09 and Center =
	/// 0x04 | 0x20 = 0x24. Without the Flags attribute, ToString prints a bare number for any
	/// unnamed combination.
	/// </summary>
	[DoNotObfuscateType]
	internal enum TextAnchor
	{
		MaskTop = 0x00000001,
		MaskBottom = 0x00000002,
		MaskCenter = 0x00000004,
		MaskLeft = 0x00000008,
		MaskRight = 0x00000010,
		MaskMiddle = 0x00000020,
		TopLeft = MaskTop | MaskLeft,
		TopMiddle = MaskTop | MaskMiddle,
		TopRight = MaskTop | MaskRight,
		MiddleLeft = MaskCenter | MaskLeft,
		Center = MaskCenter | MaskMiddle,
		MiddleRight = MaskCenter | MaskRight,
		BottomLeft = MaskBottom | MaskLeft,
		BottomMiddle = MaskBottom | MaskMiddle,
		BottomRight = MaskBottom | MaskRight
	}

	[DoNotObfuscateType]
	internal enum PicturePutStyle
	{
		Stretched,
		Tiled,
		Centered,
		Top,
		Left,
		Bottom,
		Right
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Internal
{
	public interface ICustomReportItemAdapter
	{
		ICustomReportItem OriginalReportItem { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Text
{
	/// <summary>
	/// WrapMode and TextJustify use the page report model's enums directly, and both spacings are
	/// Length values.
	/// </summary>
	internal interface ITextLayoutSettings
	{
		bool IsJustified { get; }

		GrapeCity.QuaveRen.PageReportModel.TextJustify TextJustify { get; }

		GrapeCity.QuaveRen.Extensibility.Definition.Components.Length LineSpacing { get; }

		GrapeCity.QuaveRen.Extensibility.Definition.Components.Length CharacterSpacing { get; }

		GrapeCity.QuaveRen.PageReportModel.WrapMode WrapMode { get; }

		IEnumerable<GrapeCity.QuaveRen.Document.Section.RText.TabStop> TabStops { get; }

		bool EllipsisTrimming { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Image
{
	/// <summary>
	/// Three overloads build an ImageLocator from a raw value with source and MIME type, from a
	/// layout area, or from an image item. GetImageData then turns a locator into a
	/// System.Drawing.Image, with useCache passed to the implementation.
	/// </summary>
	internal interface IInternalImageLocatorService : IImageLocatorService
	{
		ImageLocator GetImageLocator(object value, GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource source, string mimeType);

		ImageLocator GetImageLocator(ILayoutArea area);

		ImageLocator GetImageLocator(IImage imageItem);

		System.Drawing.Image GetImageData(ImageLocator locator, bool useCache);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Cache
{
}
namespace GrapeCity.QuaveRen.Rendering.Text
{
}

namespace GrapeCity.QuaveRen.Rendering.Text
{
	/// <summary>
	/// Formats either through a style or through an explicit format specifier string.
	/// </summary>
	public interface IFormattingService
	{
		string Format(object value, IStyle style);

		string Format(object value, string formatSpecifier);
	}

	internal interface IFormattedTextMetricsProvider : ITextMetricsProvider
	{
		float GetGlyphWidth(IFontInfo font, short glyphIndex);

		short GetGlyphIndex(IFontInfo font, char c);
	}

	/// <summary>
	/// Pull takes the descriptor together with a factory delegate rather than a built Font, leaving
	/// it to the implementation whether to call the factory.
	/// </summary>
	internal interface IFontPool
	{
		Font Pull(FontDescriptor objectRef, Func<Font> create);
	}
}
