using System;

namespace GrapeCity.SpreadBuilder.Imaging
{
	/// <summary>
	/// Unlike the byte-backed enums below, this one is int-backed, because values such as 2048 for
	/// msobiClient need more than one byte.
	/// </summary>
	internal enum MSOBI
	{
		msobiUNKNOWN = 0,
		msobiWMF = 534,
		msobiEMF = 980,
		msobiPICT = 1346,
		msobiPNG = 1760,
		msobiJFIF = 1130,
		/// <summary>
		/// msobiJPEG shares 1130 with msobiJFIF, so both names compare equal. A switch cannot have
		/// a case for each, and converting 1130 to text may yield either name.
		/// </summary>
		msobiJPEG = 1130,
		msobiDIB = 1960,
		msobiClient = 2048,
	}

	/// <summary>
	/// The enum is byte-backed, with None and Test at 254 and 255, the top of the range. A field
	/// that was never set holds 0, so it reads as msocompressionDeflate.
	/// </summary>
	internal enum MSOBLIPCOMPRESSION : byte
	{
		msocompressionDeflate = 0,
		msocompressionNone = 254,
		msocompressionTest = 255
	}
	
	/// <summary>
	/// As with the compression enum, an unset field holds 0 and so reads as msofilterAdaptive
	/// rather than msofilterNone.
	/// </summary>
	internal enum MSOBLIPFILTER : byte
	{
		msofilterAdaptive = 0,
		msofilterNone = 254,
		msofilterTest = 255,
	}
	
	internal enum MSOBLIPUSAGE : byte
	{
		msoblipUsageDefault = 0x00,
		msoblipUsageTexture = 0x01,
		/// <summary>
		/// 0xFF is the largest value a byte can hold, so no member can be added above it.
		/// </summary>
		msoblipUsageMax = 0xFF
	}

	/// <summary>Type of object.</summary>
	public enum ObjectDirection : byte
	{
		/// <summary>From the upper left to the lower right.</summary>
		UpperLeftToLowerRight = 0,
		/// <summary>From the upper right to lower left.</summary>
		UpperRightToLowerLeft = 1,
		/// <summary>From the lower right to upper left</summary>
		LowerRightToUpperLeft = 2,
		/// <summary>From the lower left to upper right.</summary>
		LowerLeftToUpperRight = 3
	}

	/// <summary>Specifies behavior of a Floating Object.</summary>
	public enum SBFloatingMoveType
	{
		/// <summary>Object will be moved with the container but not resized.</summary>
		MoveNoSize = 0,
		/// <summary>Object will be moved and resized with the container.</summary>
		MoveSize = 1,
		/// <summary>Object will be neither moved nor resized with the container.</summary>
		NoMoveNoSize = 2
	}

	/// <summary>Type of linking for the anchoring point.</summary>
	public enum AnchorType
	{
		/// <summary>Two cell anchor type image.</summary>
		TwoCellAnchor = 0,
		/// <summary>One cell anchor type image.</summary>
		OneCellAnchor = 1
	}	

	/// <summary>Line styles.</summary>
	public enum ImageLineStyle : byte
	{
		/// <summary>Solid lines.</summary>
		Solid = 0x00,
		/// <summary>Dash lines.</summary>
		Dash = 0x01,
		/// <summary>Dotted lines.</summary>
		Dot = 0x02,
		/// <summary>Dash-dot lines.</summary>
		DashDot = 0x03,
		/// <summary>Dash-dot-dash lines.</summary>
		DashDotDot = 0x04,
		/// <summary>Hidden.</summary>
		Null = 0x05,
		/// <summary>50% grey line.</summary>
		DarkGray = 0x06,
		/// <summary>25% grey line.</summary>
		MediumGray = 0x07,
		/// <summary>12.5% grey line.</summary>
		LightGray = 0x08
	}

	/// <summary>Widths of lines for an Image.</summary>
	public enum ImageLineWeight : byte
	{
		/// <summary>No width, just a line.</summary>
		Hairline = 0x00,
		/// <summary>1 pixel / 1 point width font.</summary>
		Single = 0x01,
		/// <summary>2 pixels / 2 points.</summary>
		Double = 0x02,
		/// <summary>3 pixels / 3 points.</summary>
		Thick = 0x03
	}

	/// <summary>Arrow head lengths.</summary>
	public enum LineArrowHeadLengths
	{
		/// <summary>Short.</summary>
		Short = 0x00,
		/// <summary>Medium.</summary>
		Medium = 0x01,
		/// <summary>Long.</summary>
		Long = 0x02,
	}

	/// <summary>Arrow head styles.</summary>
	public enum LineArrowHeadStyles
	{
		/// <summary>None.</summary>
		None = 0x00,
		/// <summary>Open.</summary>
		Open = 0x01,
		/// <summary>Filled.</summary>
		Filled = 0x02,
		/// <summary>Double open.</summary>
		DoubleEndedOpen = 0x03,
		/// <summary>Double filled.</summary>
		DoubleEndedFilled = 0x04
	}

	/// <summary>Arrow head widths.</summary>
	public enum LineArrowHeadWidths
	{
		/// <summary>Narrow.</summary>
		Narrow = 0x00,
		/// <summary>Medium.</summary>
		Medium = 0x01,
		/// <summary>Wide.</summary>
		Wide = 0x02,
	}

	/// <summary>Line styles.</summary>
	public enum LineStyles
	{
		/// <summary>Solid.</summary>
		Solid = 0x00,
		/// <summary>Small dash.</summary>
		SmallDash = 0x01,
		/// <summary>Square dot.</summary>
		SquareDot = 0x02,
		/// <summary>Small dash square dot.</summary>
		SmallDashSquareDot = 0x03,
		/// <summary>Small dash square dot square dot.</summary>
		SmallDashSquareDotSquareDot = 0x04,
		/// <summary>Loosely spaced square dot.</summary>
		LooselySpacedSquareDot = 0x05,
		/// <summary>Dash.</summary>
		Dash = 0x06,
		/// <summary>Long dash.</summary>
		LongDash = 0x07,
		/// <summary>Dash dot.</summary>
		DashDot = 0x08,
		/// <summary>Long dash dot.</summary>
		LongDashDot = 0x09,
		/// <summary>Long dash dot dot.</summary>
		LongDashDotDot = 0x0A,
		/// <summary>Round dot.</summary>
		RoundDot = 0x0B,
		/// <summary>Old transparent.</summary>
		OldTransparent = 0x0f
	}
}
