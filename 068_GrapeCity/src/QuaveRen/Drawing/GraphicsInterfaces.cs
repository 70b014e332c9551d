namespace GrapeCity.QuaveRen.Drawing
{
	/// <summary>
	/// Specifies the alignment of text in a StringFormatEx
	/// </summary>
	public enum StringAlignmentEx
	{
		/// <summary>
		/// Specifies that text is aligned to near
		/// </summary>
		Near,

		/// <summary>
		/// Specifies that text is aligned to center
		/// </summary>
		Center,

		/// <summary>
		/// Specifies that text is aligned to far
		/// </summary>
		Far,

		/// <summary>
		/// Specifies that text is aligned to justified
		/// </summary>
		Justify = 4
	}

	/// <summary>
	/// Specifies how to trim characters from a string that does not completely fit into a layout rectangle.
	/// </summary>
	public enum StringTrimmingEx
	{
		/// <summary>
		/// Specifies that no trimming is done
		/// </summary>
		None,

		/// <summary>
		/// Specifies that the string is trimmed to the nearest character
		/// </summary>
		Character,

		/// <summary>
		/// Specifies that the string is trimmed to the nearest word
		/// </summary>
		Word,

		/// <summary>
		/// Specifies that trimming according to Character is performed and an ellipsis (...) is inserted where the string is trimmed.
		/// </summary>
		EllipsisCharacter,

		/// <summary>
		/// Specifies that trimming according to Word is performed and an ellipsis (...) is inserted where the string is trimmed.
		/// </summary>
		EllipsisWord,

		/// <summary>
		/// Specifies that the center is removed from the string and replaced by an ellipsis. The algorithm keeps as much of the last portion of the string as possible.
		/// </summary>
		EllipsisPath
	}

	/// <summary>
	/// Which characters of vertical text stand upright (StringFormatEx.UprightInVerticalText, from a style's
	/// UprightInVerticalText value: None, Digits or DigitsAndLatinLetters).
	/// </summary>
	public enum UprightTextMode
	{
		None,
		Digits,
		DigitsAndLatinLetters
	}

	/// <summary>
	/// Specifies the alignment of characters on an imaginary line drawn between the left edge and right edge of a StringFormatEx.
	/// </summary>
	public enum StringLineAlignmentEx
	{
		/// <summary>
		/// Specifies that text is aligned near the left edge
		/// </summary>
		Near,

		/// <summary>
		/// Specifies that text is aligned in the center
		/// </summary>
		Center,

		/// <summary>
		/// Specifies that text is aligned far from the left edge
		/// </summary>
		Far
	}

	/// <summary> 
	/// Specifies the rendering mode for determining the digits substitution method for a graphics context.
	/// </summary>
	public enum StringDigitSubstituteEx
	{
		/// <summary>
		/// Digit substitution method for this graphics context is determined by the user's regional language settings, which can be specified through the Regional Settings control panel.
		/// </summary>
		User,

		/// <summary>
		/// Digits are limited to European (0-9) form only, even if a user's regional language settings indicate otherwise.
		/// </summary>
		None,

		/// <summary>
		/// The national digit method is used, regardless of the user's regional language settings.
		/// </summary>
		National,

		/// <summary>
		/// All code points are interpreted as having the Traditional digit method, regardless of the user's regional language settings.
		/// </summary>
		Traditional
	}

	/// <summary>
	/// Specifies specific options (lines and markers) for drawing lines and curves.
	/// </summary>
	[System.CLSCompliant(true)]
	public enum LineCap
	{
		/// <summary>
		/// Every member takes its value from the matching System.Drawing.Drawing2D.LineCap, so
		/// converting between the two types is a plain integer cast in either direction. Changing
		/// or reordering a value here would make that cast pick the wrong cap without any compile
		/// error.
		/// </summary>
		Flat = (int)global::System.Drawing.Drawing2D.LineCap.Flat,
		/// <summary>
		/// Square is a plain cap: its value lies below NoAnchor, so masking it with AnchorMask
		/// gives zero.
		/// </summary>
		Square = (int)global::System.Drawing.Drawing2D.LineCap.Square,
		/// <summary>
		/// Round is also a plain cap and stays clear of the anchor bits. It is a different member
		/// from LineJoin.Round, whose value comes from a separate enum.
		/// </summary>
		Round = (int)global::System.Drawing.Drawing2D.LineCap.Round,
		/// <summary>
		/// Triangle is the last plain cap. Plain caps keep the low range, below NoAnchor.
		/// </summary>
		Triangle = (int)global::System.Drawing.Drawing2D.LineCap.Triangle,
		/// <summary>
		/// NoAnchor starts the anchor range. Its value has bits inside AnchorMask, so a check
		/// against AnchorMask treats it as an anchor even though nothing is drawn.
		/// </summary>
		NoAnchor = (int)global::System.Drawing.Drawing2D.LineCap.NoAnchor,
		/// <summary>
		/// The anchor caps follow NoAnchor in sequence. For example, SquareAnchor is NoAnchor plus
		/// one in the same high nibble.
		/// </summary>
		SquareAnchor = (int)global::System.Drawing.Drawing2D.LineCap.SquareAnchor,
		/// <summary>
		/// RoundAnchor shares the high nibble of NoAnchor and differs only in the low bits, which
		/// pick the shape.
		/// </summary>
		RoundAnchor = (int)global::System.Drawing.Drawing2D.LineCap.RoundAnchor,
		/// <summary>
		/// DiamondAnchor keeps the same high-nibble pattern, so a masked test groups it with the
		/// other anchors.
		/// </summary>
		DiamondAnchor = (int)global::System.Drawing.Drawing2D.LineCap.DiamondAnchor,
		/// <summary>
		/// ArrowAnchor is the last predefined anchor. It is the highest value in the anchor range
		/// before Custom.
		/// </summary>
		ArrowAnchor = (int)global::System.Drawing.Drawing2D.LineCap.ArrowAnchor,
		/// <summary>
		/// AnchorMask is not a cap to assign to a pen. Callers use it to test (cap &amp;
		/// AnchorMask) != 0. With the GDI+ values, ArrowAnchor 0x14 &amp; 0xF0 = 0x10, which is
		/// nonzero, so it is an anchor. Round 0x02 &amp; 0xF0 = 0, so it is not. Custom 0xFF also
		/// passes this test.
		/// </summary>
		AnchorMask = (int)global::System.Drawing.Drawing2D.LineCap.AnchorMask,
		/// <summary>
		/// Custom means the cap shape comes from a separately supplied custom cap object. The enum
		/// value alone does not describe the shape.
		/// </summary>
		Custom = (int)global::System.Drawing.Drawing2D.LineCap.Custom
	}

	/// <summary>
	/// Specifies how lines are joined in a graphics path.
	/// </summary>
	[System.CLSCompliant(true)]
	public enum LineJoin
	{
		/// <summary>
		/// Specifies a mitered join.
		/// </summary>
		Miter = (int)global::System.Drawing.Drawing2D.LineJoin.Miter,

		/// <summary>
		/// Specifies a bevel join.
		/// </summary>
		Bevel = (int)global::System.Drawing.Drawing2D.LineJoin.Bevel,

		/// <summary>
		/// Specifies a round join.
		/// </summary>
		Round = (int)global::System.Drawing.Drawing2D.LineJoin.Round,

		/// <summary>
		/// Less camparing to system LineJoin 
		/// </summary>
		MiterClipped = (int)global::System.Drawing.Drawing2D.LineJoin.MiterClipped
	}

	/// <summary>
	/// Specifies whether smoothing (antialiasing) facilitates increased graphics quality at the expense of rendering speed.
	/// </summary>
	[System.CLSCompliant(true)]
	public enum SmoothingModeEx
	{
		/// <summary> 
		/// Antialiased rendering
		/// </summary>
		AntiAlias = (int)global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias,

		/// <summary>
		/// Specifies the default rendering quality
		/// </summary>
		Default = (int)global::System.Drawing.Drawing2D.SmoothingMode.Default,

		/// <summary>
		/// High quality rendering
		/// </summary>
		HighQuality = (int)global::System.Drawing.Drawing2D.SmoothingMode.HighQuality,

		/// <summary>
		/// High speed rendering
		/// </summary>
		HighSpeed = (int)global::System.Drawing.Drawing2D.SmoothingMode.HighSpeed,

		/// <summary>
		/// Specifies an invalid rendering quality
		/// </summary>
		Invalid = (int)global::System.Drawing.Drawing2D.SmoothingMode.Invalid,

		/// <summary>
		/// Specifies no rendering quality
		/// </summary>
		None = (int)global::System.Drawing.Drawing2D.SmoothingMode.None
	}

	/// <summary>
	/// Specifies if affine matrix should be added prepended (premultiply), or appended to the affine matrix. 
	/// </summary>
	public enum MatrixOrderEx
	{
		/// <summary>
		///  Set affine matrix as prepended (x, y, z)
		/// </summary>
		Prepend,

		/// <summary>
		///  Sest affine matrix as appended  (x, y, 1)
		/// </summary>
		Append
	}

	/// <summary>
	/// Specifies how to align a Pen object in relation to the theoretical, zero-width line.
	/// </summary>
	[System.CLSCompliant(true)]
	public enum PenAlignment
	{
		/// <summary>
		/// Specifies that the Pen object is aligned on the center of the theoretical, zero-width line.
		/// </summary>
		Center,

		/// <summary>
		/// Specifies that the Pen object is positioned within the boundaries of the theoretical, zero-width line.
		/// </summary>
		Inset,

		/// <summary>
		/// Specifies that the Pen object is positioned just outside the boundaries of the theoretical, zero-width line.
		/// </summary>
		[System.Obsolete("Not implemented")]
		Outset,

		/// <summary>
		/// Specifies that the Pen object is aligned to the left of the theoretical, zero-width line.
		/// </summary>
		[System.Obsolete("Not implemented")]
		Left,

		/// <summary>
		/// Specifies that the Pen object is aligned to the right of the theoretical, zero-width line.
		/// </summary>
		[System.Obsolete("Not implemented")]
		Right
	}

	/// <summary>
	/// Specifies the style of lines drawn with a Pen object.
	/// </summary>
	[System.CLSCompliant(true)]
	public enum PenStyleEx
	{
		/// <summary>
		/// A straight line.
		/// </summary>
		Solid = (int)global::System.Drawing.Drawing2D.DashStyle.Solid,

		/// <summary>
		/// A line consisting of dashes.
		/// </summary>
		Dash = (int)global::System.Drawing.Drawing2D.DashStyle.Dash,

		/// <summary>
		/// A line consisting of dots.
		/// </summary>
		Dot = (int)global::System.Drawing.Drawing2D.DashStyle.Dot,

		/// <summary>
		/// A line consisting of a repeating pattern of dash-dot.
		/// </summary>
		DashDot = (int)global::System.Drawing.Drawing2D.DashStyle.DashDot,

		/// <summary>
		/// A line consisting of a repeating pattern of dash-dot-dot.
		/// </summary>
		DashDotDot = (int)global::System.Drawing.Drawing2D.DashStyle.DashDotDot,

		/// <summary>
		/// A line consisting of a user-defined pattern.
		/// </summary>
		Custom = (int)global::System.Drawing.Drawing2D.DashStyle.Custom
	}

	/// <summary>
	/// Specifies how text is rendered.
	/// </summary>
	/// <remarks>
	/// The higher the value, the stronger effect of antialiasing, but the poorer the performance. 
	/// For example SingleBitPerPixelGridFit is good enough for appearance and has better performance than AntiAliasGridFit.
	/// </remarks>
	[System.CLSCompliant(true)]
	public enum TextRenderingHintEx
	{
		/// <summary>
		/// This member is really the GDI default setting glyphs.
		/// </summary>
		SystemDefault = (int)global::System.Drawing.Text.TextRenderingHint.SystemDefault,

		/// <summary>
		/// Specifies that each character is drawn using its glyph bitmap with hinting.
		/// Better quality than SingleBitPerPixel.
		/// </summary>
		SingleBitPerPixelGridFit = (int)global::System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit,

		/// <summary>
		/// Specifies that each character is drawn using its glyph bitmap without hinting.
		/// </summary>
		SingleBitPerPixel = (int)global::System.Drawing.Text.TextRenderingHint.SingleBitPerPixel,

		/// <summary>
		/// Specifies anti-aliasing glyphs with hinting.
		/// </summary>
		AntiAliasGridFit = (int)global::System.Drawing.Text.TextRenderingHint.AntiAliasGridFit,

		/// <summary>
		/// Specifies anti-aliasing glyphs without hinting.
		/// </summary>
		AntiAlias = (int)global::System.Drawing.Text.TextRenderingHint.AntiAlias,

		/// <summary>
		/// Specifies anti-aliasing glyphs with hinting, using ClearType.
		/// </summary>
		ClearTypeGridFit = (int)global::System.Drawing.Text.TextRenderingHint.ClearTypeGridFit
	}

	/// <summary>
	/// Defines the horizontal alignment of text. 
	/// </summary>
	[System.CLSCompliant(true)]
	public enum TextAlignment : byte
	{
		/// <summary>
		/// The text is aligned to the left
		/// </summary> 
		Left = 0,
		/// <summary>
		/// The text is aligned in the center
		/// </summary> 
		Center = 1,
		/// <summary>
		/// The text is aligned to the right
		/// </summary> 
		Right = 2,
		/// <summary>
		/// Lines of text are aligned to the both left and right.
		/// </summary>  
		Justify = 3
	}

	/// <summary>
	/// Defines text justification. 
	/// </summary>
	[System.CLSCompliant(true)]
	public enum TextJustify : byte
	{
		/// <summary>
		/// Auto (Distribute for Left, else Right DistributeAllLines) (Default)
		/// </summary> 
		Auto = 0,
		/// <summary>
		/// Words are justified by filling available space; the last line of a paragraph is not justified
		/// </summary> 
		Distribute = 1,
		/// <summary>
		/// Characters are justified as for Distribute; the last line of a paragraph is justified using Distribute
		/// </summary> 
		DistributeAllLines = 2
	}

	/// <summary>
	/// Defines Word Wrap Mode. 
	/// </summary>  
	[System.CLSCompliant(true)]
	public enum WrapMode : byte
	{
		/// <summary>
		/// NoWrap
		/// </summary>
		NoWrap = 0,
		/// <summary>
		/// WordWrap (Default)
		/// </summary>
		WordWrap = 1,
		/// <summary>
		/// Characters are not only line breaking opportunities.
		/// </summary>
		CharWrap = 2
	}

	/// <summary>
	/// Defines Vertical Alignment.
	/// </summary>
	[System.CLSCompliant(true)]
	public enum VerticalTextAlignment : byte
	{
		/// <summary>
		/// The text is top aligned
		/// </summary> 
		Top = 0,
		/// <summary>
		/// The text is middle aligned
		/// </summary> 
		Middle = 1,
		/// <summary>
		/// The text is bottom aligned
		/// </summary>
		Bottom = 2,
	}
}
