using System;

#pragma warning disable 1591

namespace GrapeCity.SpreadBuilder
{
	#region Imaging
	/// <summary>
	/// Allowed enumerated values used to describe an object with Shapes.
	/// </summary>
	internal enum ShapeTypes
	{
		/// <summary>
		/// No type specified (not recognized anyway).
		/// </summary>
		NotPrimitive,
		/// <summary>
		/// Arrow pointed left.
		/// </summary>
		LeftArrow,
		/// <summary>
		/// Arrow pointed right.
		/// </summary>
		RightArrow,
		/// <summary>
		/// Arrow pointed up.
		/// </summary>
		UpArrow,
		/// <summary>
		/// Arrow pointed down.
		/// </summary>
		DownArrow,
		/// <summary>
		/// Ellipse.
		/// </summary>
		Ellipse,
		/// <summary>
		/// Rectangle.
		/// </summary>
		Rectangle,
		/// <summary>
		/// Isosceles triangle.
		/// </summary>
		IsoscelesTriangle,
		/// <summary>
		/// Right triangle.
		/// </summary>
		RightTriangle,
		/// <summary>
		/// Rounded rectangle.
		/// </summary>
		RoundedRectangle,
	}

	/// <summary>
	/// Allowed enumerated values used to describe escher control object classes.
	/// </summary>
	internal enum ClientControlClasses
	{
		/// <summary>
		/// Object is Unrecognized.
		/// </summary>
		Unrecognized = 0x0000,
		/// <summary>
		/// Object is a Button.
		/// </summary>
		Button = 0x0002,
	}
	#endregion

    /// <summary>
    /// Values are written as stored codes; 0 means no paper size is set.
    /// </summary>
    internal enum PaperSizes
    {
        NotDefined = 0,
        EnvMonarch = 37,
    }

	#region Workbook
#if WINDOW2_FLAGS_128
	// Another version of 139's Window2Flags (SpreadBuilder/FileEnums.cs), whose names the BIFF
	// writer uses; left out of the build.

	/// <summary>
	/// Combine flags with |; Empty clears all of them.
	/// </summary>
	[Flags]
	internal enum Window2Flags
	{
		/// <summary>
		/// None
		/// </summary>
		Empty = 0x0000,
		/// <summary>
		/// Show formula on screen
		/// </summary>
		FormulasShown = 0x0001,
		/// <summary>
		/// Show grid lines
		/// </summary>
		GridLinesShown = 0x0002,
		/// <summary>
		/// Show row/col headers
		/// </summary>
		RowColumnHeadersShown = 0x0004,
		FrozenPanes = 0x0008,
		/// <summary>
		/// Show zero value as zero rather than blank
		/// </summary>
		ZeroValuesShown = 0x0010,
		ColorsAutomatic = 0x0020,
		/// <summary>
		/// Bit 0x0040 has no member; the values jump from 0x0020 to 0x0080.
		/// </summary>
		OutlineSymbolsShown = 0x0080,
		FrozenNoSplit = 0x0100,
		/// <summary>
		/// Tab has been selected
		/// </summary>
		IsTabSelected = 0x0200,
		HighlightSelection = 0x0400,
		DisplayInPageBreakView = 0x0800,
	}
#endif
	#endregion
}
