using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using GrapeCity.Win.Core;

namespace GrapeCity.Win.Drawing
{
#pragma warning disable CS1591
	/// <summary>
	/// Defines the flag that determines how the system part of a footing border is displayed.
	/// </summary>
	[Serializable()]
	[Flags]
	internal enum ButtonState
	{
		/// <summary>
		/// Specifies the normal state.
		/// </summary>
		Normal = 0x0000,
		/// <summary>
		/// Indicates that the part is inactivated.
		/// </summary>
		Inactive = 0x0100,
#pragma warning disable 1591
		/// <summary>
		/// Indicates that the part is pushed.
		/// </summary>
		Pushed = 0x0200,
		/// <summary>
		/// Indicates that the part is checked.
		/// </summary>
		Checked = 0x0400,
		/// <summary>
		/// Indicates that the part is hot-tracked.
		/// </summary>
		Hover = 0x1000,
		/// <summary>
		/// Indicates that the part has the input focus.
		/// </summary>
		Focus = 0x2000,
		/// <summary>
		/// Flat, ShowFocusRect and Intermediate lie outside the 0xFFFF mask in All, so masking with
		/// All clears Intermediate but keeps the others.
		/// </summary>
		Flat = 0x4000,
		ShowFocusRect = 0x8000,
		Intermediate = 0x00010000,
		// Mask of all button state.
		All = 0xFFFF,
#pragma warning restore 1591
	}

	/// <summary>
	/// Defines the flag for the dropdown button symbol displayed in the footing border.
	/// </summary>
	[Serializable()]
    [Flags]
	internal enum ButtonSymbols
	{
		/// <summary>
		/// Displays a middle arrow of a downward pointing line.
		/// </summary>
		Arrow = 0,
		/// <summary>
		/// An arrow pointing downwards is to be displayed in the center line of the border.
		/// </summary>
		ArrowUnderline = 0x1,
		/// <summary>
		/// An arrow which points downwards is to be displayed in the double center line of the border.
		/// </summary>
		ArrowDoubleUnderline = 0x2,
		/// <summary>
		/// An arrow which points downwards is to be displayed in the buttom line of the border.
		/// </summary>
		ArrowThickUnderline = 0x3,
		/// <summary>
		/// An arrow which points downwards is to be displayed in the center line of the border.
		/// </summary>
		ArrowOverline = 0x4,
		/// <summary>
		/// An arrow which points downwards is to be displayed in the double center line of the border.
		/// </summary>
		ArrowDoubleOverline = 0x5,
		/// <summary>
		/// An arrow which points downwards is to be displayed in the top line of the border.
		/// </summary>
		ArrowThickOverline = 0x6,
		/// <summary>
		/// The twin arrows pointing downwards are to be displayed in the center of the border.
		/// </summary>
		DoubleArrow = 0x7,
		/// <summary>
		/// Displays the middle point in the rectangle of a border.
		/// </summary>
		Dot = 0x8,
		/// <summary>
		/// Centered in the border, displays a zoom-in image.
		/// </summary>
		ZoomIn = 0x9,
		/// <summary>
		/// Centered in the border, displays a zoom-out image.
		/// </summary>
		ZoomOut = 0xA,
		/// <summary>
		/// Directs the arrow left in the middle of the line.
		/// </summary>
		Left = ButtonSymbols.Arrow,
		/// <summary>
		/// Directs the arrow upside in the middle of the line.
		/// </summary>
		Up = (Left + 0x100),
		/// <summary>
		/// Turns to the right the arrow in the middle of the line.
		/// </summary>
		Right = (Up + 0x100),
		/// <summary>
		/// Fills the arrow downside in the middle of the line.
		/// </summary>
		Down = (Right + 0x100),
		/// <summary>
		/// If it's specified, there will be no fill-in in the arrow area.
		/// </summary>
		NoFill = 0x80,
	}

    /// <summary>
    /// Defines the flags for the displayed symbol in the check box.
    /// </summary>
    [Serializable()]
    internal enum CheckStyle
    {
        /// <summary>
        /// Specifies the point style using a bit mark.
        /// </summary>
        Tick = 0,
        /// <summary>
        /// Displays the diagonal intersection line.
        /// </summary>
        Cross = 1,
    }

	/// <summary>
	/// Defines a method that aligns the font glyphs.
	/// </summary>
	[Flags]
	[Serializable()]
	internal enum Font32ClipPrecision : byte
	{
		/// <summary>
		/// The low four bits hold the precision and Mask, 15, isolates them; the values from 16 up
		/// are separate flags that can be combined with the precision.
		/// </summary>
		Default = 0,
		/// <summary>
		/// Specifies that only components of characters outside the clipping region are cancelled. (The GDI does not note this flag in this release of Windows NT.)
		/// </summary>
		Character = 1,
		/// <summary>
		/// Specifies that all outlines or components of characters on or partially on the clip boundary are excluded.
		/// </summary>
		Stroke = 2,
		Mask = 15,
		/// <summary>
		/// Specifies that a new line is allowed in the clip area whenever the font is declared with an angular escapement.
		/// </summary>
		LeftHandAngles = 16,
		/// <summary>
		/// Forces the selection of the TrueType or OpenType font when other Jfonts that comply with the standard are requested.
		/// </summary>
		TrueTypeAlways = 32,
		/// <summary>
		/// This value is not used. For further information, see the realization of the creator's gradation in Windows 95/Windows 98.
		/// </summary>
		DefaultDisable = 64,
		/// <summary>
		/// Has the same value as DefaultDisable, so the two cannot be told apart once stored.
		/// </summary>
		DefaultOverride = 64,
		/// <summary>
		/// Specifies that there may be embedded fonts.
		/// </summary>
		Embedded = 128,
	}

	/// <summary>
	/// Families are multiples of 16 and leave the low bits for a pitch value, so a family and a
	/// pitch can be combined into one byte; for example Swiss with Variable gives 32 | 2 = 34.
	/// </summary>
	internal enum Font32Family : byte
	{
		Default = 0,
		Roman = 16,
		Swiss = 32,
		Modern = 48,
		Script = 64,
		Decorative = 80,
	}

	internal enum Font32Pitch : byte
	{
		Default = 0,
		Fixed = 1,
		Variable = 2,
	}

	/// <summary>
	/// Pairs such as Normal and Regular share a weight; values run from 0 to 900 in steps of 100.
	/// </summary>
	internal static class Font32Weight
	{
		public const int Default = 0;
		public const int Thin = 100;
		public const int ExtraLight = 200;
		public const int UltraLight = 200;
		public const int Light = 300;
		public const int Normal = 400;
		public const int Regular = 400;
		public const int Medium = 500;
		public const int SemiBold = 600;
		public const int DemiBold = 600;
		public const int Bold = 700;
		public const int ExtraBold = 800;
		public const int UltraBold = 800;
		public const int Heavy = 900;
		public const int Black = 900;
	}

	/// <summary>
	/// Defines the drawing status that is to be given from the viewpoint of the GDI's drawing style.
	/// </summary>
	[Flags]
	internal enum GradientDirection
	{
		/// <summary>
		/// Directions can be combined, for example Left | Top is 5.
		/// </summary>
		Left = 0x1,
		Right = 0x2,
		Top = 0x4,
		Bottom = 0x8,
	}

	/// <summary>
	/// Defines the GDI drawing mode.
	/// </summary>
	internal enum GraphicsMode
	{
		/// <summary>
		/// Specifies the GDI compatible drawing mode.
		/// </summary>
		Compatible = 1,
		/// <summary>
		/// Specifies the GDI extended drawing mode.
		/// </summary>
		Advance = 2,
	}

	/// <summary>
	/// Defines the part name in the band.
	/// </summary>
	[Serializable()]
	[Flags]
	internal enum HeaderButtonFlags
	{
		/// <summary>
		/// Specifies an ordinary card.
		/// </summary>
		Normal = 0x0,
		/// <summary>
		/// It is selected by the pallet and the triangular box is inserted.
		/// </summary>
		Selected = 0x1,
		/// <summary>
		/// Inserts a triangular box by the pallet.
		/// </summary>
		AppearAsSelected = 0x2,
		/// <summary>
		/// Specifies the selection of the upper or down side only the band possessed by the cell.
		/// </summary>
		HorizontalCompact = 0x4,
		/// <summary>
		/// Specifies the button of the pallet of the left or right side in the column.
		/// </summary>
		VerticalCompact = 0x40,
		/// <summary>
		/// Displays as the selected button.
		/// </summary>
		Corner = 0x8,
		/// <summary>
		/// Displays the cell which appears to be selected with the palette.
		/// </summary>
		Invert = 0x20,
		/// <summary>
		/// Displays the button of the pallet on the left or right side in the column.
		/// </summary>
		Vertical = 0x10,
		/// <summary>
		/// When using GDI advanced drawing mode, the left-right and upper frame can be specified.
		/// </summary>
		PaintTopLeftBorders = 0x80,
	}

	/// <summary>
	/// Defines an interface for an object that can fill a rectangle.
	/// </summary>
	internal interface IBackground
	{
		/// <summary>
		/// Fills the inside of the specified rectangle.
		/// </summary>
		void FillRectangle(Graphics32 g, Color color, Rectangle rect);
	}

    /// <summary>
    /// Defines an interface given from the object for an enumerator that will go through a collection.
    /// </summary>
    internal interface IColorInfoEnumerator
    {
        /// <summary>
        /// Gets a TextColorInfo object that indicates the current element in the collection.
        /// </summary>
        TextColorInfo Current
        {
            get;
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>The enumerator return true.</returns>
        bool MoveNext();

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        void Reset();
    }
	
	/// <summary>
	/// Defines an interface for an object that will search color for the specified style by character.
	/// </summary>
	internal interface IColorInfoProvider
	{
        /// <summary>
        /// Defines an enumerator that performs foreach in the semantics in C#.
        /// </summary>
		IColorInfoEnumerator QueryColorInfo( int index, int length, Color defaultColor);
	}

#pragma warning restore 1591

	[Serializable()]
	internal enum InvertBorderLike
	{
		/// <summary>
		/// Border in excel selection
		/// </summary>
		ExcelSelection,
		ExcelCutCopy,
		ExcelDrag,
	}
	
	/// <summary>
	/// Defines a frame.
	/// </summary>
	[Serializable()]
	internal enum Lines
	{
		/// <summary>
		/// None is 1, not 0, so a zeroed value reads as Unknown.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// None
		/// </summary>
		None = 1,
		Dotted = 2,
		Dashed = 3,
		DashDotDot = 4,
		DashDot = 5,
		Hair = 6,
		Thin = 7,
		MediumDashDotDot = 8,
		SlantedDashDot = 9,
		MediumDashDot = 10,
		MediumDashed = 11,
		Medium = 12,
		Thick = 13,
		Double = 14,
		Custom = 99,
	}

	/// <summary>
	/// Defines a frame.
	/// </summary>
	[Serializable()]
	internal enum SystemLineStyle
	{
		Solid, Dash, Dot, DashDot, DashDotDot, Null
	}
	
	/// <summary>
	/// Defines the flag that specifies how the char list is aligned during displaying.
	/// </summary>
	[Serializable()]
	[Flags]
	internal enum TextFormatFlags
	{
		/// <summary>
		/// Specifies the standard drawing mode.
		/// </summary>
		Nothing = 0x00,
		/// <summary>
		/// Specifies that the call back item is to be displayed from the list of strings which are newly displayed by the rectangle area.
		/// </summary>
		LineLimit = 0x100,
		/// <summary>
		/// Displays the character list on a different line.
		/// The default is a single-line display.
		/// </summary>
		MultiLine = 0x200,
		/// <summary>
		/// Displays with the full width substrings are not appearing.
		/// This flag is ignored if MultiLine flag is specified.
		/// </summary>
		NoWrap = 0x400,
		/// <summary>
		/// Makes to in order for the full width character to display a String that overflows the cell area, and to go to the new line regardless of a Latin character string.
		/// It is ignored, if NoWrap flag is specified.
		/// </summary>
		WordWrap = 0x800,
		/// <summary>
		/// Displays the text inputted in the from right to left.
		/// </summary>
		RightToLeft = 0x1000,
		/// <summary>
		/// Displays the text inputted vertically.
		/// It acts effectively, only when specifying the Rotate switch in the ButtonRotation.
		/// </summary>
		Vertical = 0x2000,
		/// <summary>
		/// Displays the text on a new line, only when there is a LineFeed in the inside of the text string.
		/// </summary>
		StrictLineFeed = 0x4000,
		/// <summary>
		/// Displays the text in the next line when the text length of an object exceeds the width of the object.
		/// This takes effect only when it is MultiLine.
		/// </summary>
		HeightWrap = 0x8000,
	}

    /// <summary>
    /// Defines the display method for a string with a width that is not going to fit into the cell.
    /// </summary>
    internal enum TextTrimming
    {
        /// <summary>
        /// Specifies no text trimming.
        /// This setting allows single lines to overflow the layout rectangle,
        /// and it clips lines that transition beyond the bottom edge of the layout rectangle.
        /// This is the default character trimming setting.
        /// </summary>
        None = 0,
        /// <summary>
        /// Specifies that text is cut off outside the outermost text character that can be formatted.
        /// No ellipsis is inserted at the point at which lines are cut off.
        /// </summary>
        Character = 1,
        /// <summary>
        /// Specifies that text is cut off outside the outermost character that can be formatted inside a word.
        /// No ellipsis is inserted at the point where lines are cut off.
        /// </summary>
        Word = 2,
        /// <summary>
        /// Specifies that text is cut off outside the outermost text character that can be formatted.
        /// No ellipsis is inserted at the point at which lines are cut off.
        /// The line is broken after the last word that fits.
        /// </summary>
        LeadCharacter = 3,
        /// <summary>
        /// Specifies that text is cut off outside the outermost character that can be formatted inside a word.
        /// No ellipsis is inserted at the point where lines are cut off.
        /// The line is broken after the last word that fits.
        /// </summary>
        LeadWord = 4,
        /// <summary>
        /// Specifies that text is cut off outside the outermost text character that can be formatted.
        /// An ellipsis character is inserted at the point at which lines are cut off.
        /// </summary>
        EllipsisCharacter = 5,
        /// <summary>
        /// Specifies that text is cut off outside the outermost character that can be formatted inside a word.
        /// An ellipsis character is inserted at the point where lines are cut off.
        /// </summary>
        EllipsisWord = 6,
        /// <summary>
        /// Specifies that text is cut off outside the outermost text character that can be formatted.
        /// An ellipsis character is inserted at the point at which lines are cut off.
        /// The line is broken after the last word that fits.
        /// </summary>
        LeadEllipsisCharacter = 7,
        /// <summary>
        /// Specifies that text is cut off outside the outermost character that can be formatted inside a word
        /// </summary>
        LeadEllipsisWord = 8,
        /// <summary>
        /// Specifies that an ellipsis character is inserted at the part of the string that has been cut outside the
        /// Layout rectangle. If there are slash characters, this is treated as a folder separator, and as many
        /// Parts as possible is displayed at the beginning of the string.
        /// </summary>
        EllipsisPath = 9,
    }

	/// <summary>
	/// Defines the theming status.
	/// </summary>
	[Flags]
	internal enum ThemeState
	{
		/// <summary>
		/// Normal status.
		/// </summary>
		Normal = 0,
		/// <summary>
		/// Pressed status.
		/// </summary>
		Pushed = 0x01,
		/// <summary>
		/// Hot status.
		/// </summary>
		Hot = 0x10,
		/// <summary>
		/// Disable status.
		/// </summary>
		Disabled = 0x100,
	}
}
