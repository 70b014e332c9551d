/*
 * Declares the page report model's shared vocabulary. It holds two interfaces, one for walking
 * scopes and one for validation, plus three collection event delegates and a long run of enums for
 * layout, text, maps, charts, parameters, queries and validation. None of these types holds state
 * or runs code. Most enums number their members implicitly from zero, so the first member listed
 * is what an unset field holds. A few set explicit numbers, and two are flag sets whose members
 * combine with bitwise OR.
 */
using System;
using System.Collections;
using SmartAssembly.Attributes;
namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Parent and child members let a caller walk scopes both up and down as a tree. Both
	/// collections are non-generic IEnumerable, so their elements come back as object and must be
	/// cast.
	/// </summary>
	public interface IScopeDefinition
	{
		string ScopeName { get; }
		IScopeDefinition ParentScope { get; }
		IEnumerable ChildScopes { get; }
		IEnumerable ReportItemsInScope { get; }
	}

	public interface IValidateable
	{
		ValidationEntry[] Validate(ValidationContext context);
	}

	/// <summary>
	/// Generic over the item type T and internal, unlike the two public collection delegates
	/// declared further down.
	/// </summary>
	internal delegate void ItemCollectionEventHandler<T>(object sender, ItemCollectionEventArgs<T> e);

	/// <summary>
	/// Flag set: Master | Child gives 0x3, meaning both owners, and None (0) is the empty set.
	/// </summary>
	[Flags]
	public enum ItemOwners
	{
		None = 0x0,
		Master = 0x1,
		Child = 0x2
	}

	/// <summary>
	/// True is listed first and so has the value 0, which means an unset field reads as True, not
	/// Auto. WidthSensitivity and ReportParameterUsedInQuery follow the same order.
	/// </summary>
	public enum KanatypeSensitivity
	{
		True,
		False,
		Auto
	}

	public enum KeepWithGroup
	{
		None,
		Before,
		After
	}

	public enum LegendLayout
	{
		Column,
		Row,
		Table
	}

	/// <summary>
	/// RightTop comes first, ahead of the other Top and Right entries, so it is the value 0 and the
	/// default of an unset field.
	/// </summary>
	public enum LegendPosition
	{
		RightTop,
		TopLeft,
		TopCenter,
		TopRight,
		LeftTop,
		LeftCenter,
		LeftBottom,
		RightCenter,
		RightBottom,
		BottomRight,
		BottomCenter,
		BottomLeft
	}

	public enum MapColorPalette
	{
		Random,
		Light,
		SemiTransparent,
		BrightPastel
	}

	public enum MapCoordinateSystem
	{
		/// <summary>
		/// Use planar (cartesian) coordinate system for spatial data.
		/// </summary>
		Planar,

		/// <summary>
		/// Use geographic (latitude and longitude) coordinate system for spatial data.
		/// </summary>
		Geographic
	}

	public enum MapDataType
	{
		String,
		Boolean,
		DateTime,
		Integer,
		Float,
		Decimal
	}

	public enum MapProjection
	{
		Equirectangular,
		Mercator,
		Robinson,
		Fahey,
		Eckert1,
		Eckert3,
		HammerAitoff,
		Wagner3,
		Bonne
	}

	public enum MapRuleDistributionType
	{
		Optimal,
		EqualInterval,
		EqualDistribution,
		Custom
	}

	public enum MapUnit
	{
		Percentage,
		Inch,
		Point,
		Centimeter,
		Millimeter,
		Pica
	}

	public enum MapVisibilityMode
	{
		Visible,
		Hidden,
		ZoomBased
	}

	public enum MarkerType
	{
		None,
		Square,
		Circle,
		Diamond,
		Triangle,
		Cross,
		Auto
	}

	/// <summary>
	/// Explicit values spaced by ten keep each member's stored number fixed no matter how the
	/// members are ordered.
	/// </summary>
	public enum NameType
	{
		Control = 0,
		DataRegion = 10,
		DataSet = 20,
		Grouping = 30
	}

	public enum NumberingStyle
	{
		None,
		Decimal,
		DecimalLeadingZero,
		LowerRoman,
		UpperRoman,
		LowerLatin,
		UpperLatin,
		CircledNumber,
		KatakanaBrackets,
		KatakanaIrohaBrackets,
		Katakana,
		KatakanaIroha,
		KatakanaLower,
		KatakanaIrohaLower
	}

	public delegate void PageCollectionEventHandler(object sender, PageCollectionEventArgs e);

	public enum PaperOrientation
	{
		Portrait,
		Landscape
	}

	public enum Position
	{
		Auto,
		Top,
		TopLeft,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	public enum QueryCommandType
	{
		Text,
		StoredProcedure,
		TableDirect,
		/// <summary>A JSON (or XML) data source's query: the designer offers only this type for them.</summary>
		Json
	}

	public delegate void ReportItemCollectionEventHandler(object sender, ReportItemCollectionEventArgs e);

	public enum ReportParameterDataType
	{
		Boolean,
		DateTime,
		Integer,
		Float,
		String
	}

	public enum ReportParameterUsedInQuery
	{
		True,
		False,
		Auto
	}

	public enum ResizeModes
	{
		AutoFit,
		None
	}

	/// <summary>
	/// Information is 0, Warning 10 and Error 20, so plain integer comparison ranks Error above
	/// Warning above Information.
	/// </summary>
	public enum Severity
	{
		Information,
		Warning = 10,
		Error = 20
	}

	public enum SortByDirection
	{
		Ascending,
		Descending
	}

	public enum StyleSheetSource
	{
		Embedded,
		External
	}

	public enum StyleType
	{
		Common,
		Text,
		TableOfContent,
		TableOfContentLevel,
	}

	public enum SubtotalPosition
	{
		After,
		Before
	}

	/// <summary>
	/// All is 0x01 | 0x02 | 0x04 = 0x07, so a test like (value &amp; Paper) != 0 holds for both
	/// Paper and All.
	/// </summary>
	[Flags]
	public enum TargetDevices
	{
		None = 0x00,
		Screen = 0x01,
		Paper = 0x02,
		Export = 0x04,
		All = Screen | Paper | Export,
	}

	[DoNotObfuscateType]
	public enum TextAlign
	{
		General,
		Left,
		Center,
		Right,
		Justify
	}
	public enum TextAntiAliasingQuality
	{
		High,
		Normal,
		SystemDefault
	}

	[DoNotObfuscateType]
	internal enum TextDecoration
	{
		None,
		Underline,
		Overline,
		LineThrough
	}

	[DoNotObfuscateType]
	internal enum TextJustify
	{
		Auto,
		Distribute,
		DistributeAllLines
	}

	public enum ThreeDPropertiesDrawingStyle
	{
		Cube,
		Cylinder
	}

	public enum ThreeDPropertiesProjectionMode
	{
		Perspective,
		Orthographic
	}

	public enum ThreeDPropertiesShading
	{
		None,
		Simple,
		Real,
		Matte
	}

	public enum TickMark
	{
		None,
		Inside,
		Outside,
		Cross
	}

	public enum TitlePosition
	{
		Center,
		Near,
		Far
	}

	[DoNotObfuscateType]
	internal enum UnicodeBiDi
	{
		Normal,
		Embed,
		BidiOverride
	}

	/// <summary>
	/// BeforeProcessing is 0 and Strict is 1, while DesignTime jumps to 10 and stays apart from the
	/// implicitly numbered members.
	/// </summary>
	public enum ValidationMode
	{
		BeforeProcessing,
		/// <summary>Also checks the numbers of filters and queries (used by the newer model).</summary>
		Strict,
		DesignTime = 10
	}

	[DoNotObfuscateType]
	internal enum ValueKind
	{
		Valid,
		Default
	}

	[DoNotObfuscateType]
	internal enum VerticalAlign
	{
		Top,
		Middle,
		Bottom
	}

	public enum WidthSensitivity
	{
		True,
		False,
		Auto
	}

	[DoNotObfuscateType]
	internal enum WrapMode
	{
		NoWrap,
		WordWrap,
		CharWrap
	}

	[DoNotObfuscateType]
	internal enum WritingMode
	{
		lrtb,
		tbrl
	}
}
