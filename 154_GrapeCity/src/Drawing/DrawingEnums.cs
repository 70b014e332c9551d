/*
 * Declares the drawing enums for pen lines and arrowheads, fill patterns, 3-D camera presets, dash
 * styles, pen and rectangle alignment, and text alignment, caps, font alignment, overflow and
 * strike. Most of these enums number their members implicitly from zero, so the first member is
 * also the default value. LineJoin and TextAlign instead start at 1. ArrowheadStyle carries alias
 * names that share values with its main members.
 */
using System;

namespace GrapeCity.Drawing
{
	/// <summary>
	/// Medium is 0 and therefore the default length, even though Short comes after it in sense;
	/// ArrowheadWidth follows the same pattern with Medium first.
	/// </summary>
	public enum ArrowheadLength : byte
	{
		Medium,
		Short,
		Long,
	}

	/// <summary>
	/// Because aliases share numbers, Enum.ToString on an aliased value may return either name.
	/// Parsing either name gives the same value.
	/// </summary>
	public enum ArrowheadStyle : byte
	{
		None,
		Triangle,
		Stealth,
		Diamond,
		Oval,
		Arrow,
		// The ribbon's names for the heads above.
		NoArrow = None,
		TriangleArrow = Triangle,
		Open = Arrow,
		OpenArrow = Arrow,
	}

	public enum ArrowheadWidth : byte
	{
		Medium,
		Narrow,
		Wide,
	}

	public enum AspectRatio : byte
	{
		Stretch,
		AtLeast,
		AtMost,
		ActualSize
	}

	public enum LineCap : byte
	{
		Round,
		Square,
		Flat
	}

	/// <summary>
	/// Round is 1, Bevel 2 and Miter 3, so default(LineJoin) is 0 and matches no member.
	/// </summary>
	public enum LineJoin : byte
	{
		Round = 1,
		Bevel,
		Miter,
	}

	public enum LineStyle : byte
	{
		Single,
		ThinThin,
		ThickThin,
		ThinThick,
		ThickBetweenThin,
	}

	public enum PathShadeType
	{
		Rectangle,
		Circle,
		Shape,
	}

	/// <summary>
	/// The default, default(PatternType), is Percent5. Unspecified is the last member, with the
	/// value 54, so it has to be set explicitly.
	/// </summary>
	public enum PatternType
	{
		Percent5,
		Percent10,
		Percent20,
		Percent25,
		Percent30,
		Percent40,
		Percent50,
		Percent60,
		Percent70,
		Percent75,
		Percent80,
		Percent90,
		Horizontal,
		Vertical,
		LightHorizontal,
		LightVertical,
		DarkHorizontal,
		DarkVertical,
		NarrowHorizontal,
		NarrowVertical,
		Cross,
		DownwardDiagonal,
		UpwardDiagonal,
		LightDownwardDiagonal,
		LightUpwardDiagonal,
		DarkDownwardDiagonal,
		DarkUpwardDiagonal,
		WideDownwardDiagonal,
		WideUpwardDiagonal,
		DashedHorizontal,
		DashedVertical,
		DashedDownwardDiagonal,
		DashedUpwardDiagonal,
		DiagonalCross,
		SmallCheck,
		LargeCheck,
		SmallGrid,
		LargeGrid,
		DotGrid,
		SmallConfetti,
		LargeConfetti,
		HorizontalBrick,
		DiagonalBrick,
		SolidDiamond,
		OpenDiamond,
		DottedDiamond,
		Plaid,
		Sphere,
		Weave,
		Divot,
		Shingle,
		Wave,
		Trellis,
		ZigZag,
		Unspecified
    }

	/// <summary>
	/// The presets fall into legacy oblique, legacy perspective, orthographic, isometric, oblique
	/// and perspective groups, and default(PresetCamera) is LegacyObliqueTopLeft.
	/// </summary>
	public enum PresetCamera
	{
		LegacyObliqueTopLeft,
		LegacyObliqueTop,
		LegacyObliqueTopRight,
		LegacyObliqueLeft,
		LegacyObliqueFront,
		LegacyObliqueRight,
		LegacyObliqueBottomLeft,
		LegacyObliqueBottom,
		LegacyObliqueBottomRight,

		LegacyPerspectiveTopLeft,
		LegacyPerspectiveTop,
		LegacyPerspectiveTopRight,
		LegacyPerspectiveLeft,
		LegacyPerspectiveFront,
		LegacyPerspectiveRight,
		LegacyPerspectiveBottomLeft,
		LegacyPerspectiveBottom,
		LegacyPerspectiveBottomRight,

		OrthographicFront,

		IsometricTopUp,
		IsometricTopDown,
		IsometricBottomUp,
		IsometricBottomDown,
		IsometricLeftUp,
		IsometricLeftDown,
		IsometricRightUp,
		IsometricRightDown,
		IsometricOffAxis1Left,
		IsometricOffAxis1Right,
		IsometricOffAxis1Top,
		IsometricOffAxis2Left,
		IsometricOffAxis2Right,
		IsometricOffAxis2Top,
		IsometricOffAxis3Left,
		IsometricOffAxis3Right,
		IsometricOffAxis3Bottom,
		IsometricOffAxis4Left,
		IsometricOffAxis4Right,
		IsometricOffAxis4Bottom,

		ObliqueTopLeft,
		ObliqueTop,
		ObliqueTopRight,
		ObliqueLeft,
		ObliqueRight,
		ObliqueBottomLeft,
		ObliqueBottom,
		ObliqueBottomRight,

		PerspectiveFront,
		PerspectiveLeft,
		PerspectiveRight,
		PerspectiveAbove,
		PerspectiveBelow,
		PerspectiveAboveLeftFacing,
		PerspectiveAboveRightFacing,
		PerspectiveContrastingLeftFacing,
		PerspectiveContrastingRightFacing,
		PerspectiveHeroicLeftFacing,
		PerspectiveHeroicRightFacing,
		PerspectiveHeroicExtremeLeftFacing,
		PerspectiveHeroicExtremeRightFacing,
		PerspectiveRelaxed,
		PerspectiveRelaxedModerately
	}

    /// <summary>
    /// Solid is 0 and None is 12, so an unset DashStyle is Solid rather than None.
    /// </summary>
    public enum DashStyle : byte
    {
        Solid,
        Dot,
        Dash,
        LargeDash,
        DashDot,
        LargeDashDot,
        LargeDashDotDot,
        RoundDash,
        RoundDot,
        RoundDashDot,
        RoundDashDotDot,
        Custom,
        None
    }

    public enum PenAlignment : byte
    {
        Center,
        Inset,
        Outset,
        Left
    }

    /// <summary>
    /// Bottom is 0 and Unspecified is 9, so a zero or unset value means Bottom, not Unspecified.
    /// </summary>
    public enum RectAlignment : byte
    {
        Bottom,
        BottomLeft,
        BottomRight,
        Center,
        Left,
        Right,
        Top,
        TopLeft,
        TopRight,
        Unspecified
    };

        /// <summary>
        /// Values are explicit and skip 0, 6 and 7, so default(TextAlign) and casts of those
        /// numbers give no named member. Unspecified is 10.
        /// </summary>
        public enum TextAlign : byte
        {
            Left = 1,
            Center = 2,
            Right = 3,
            Justified = 4,
            Distributed = 5,
            JustifiedLow = 8,
            ThaiDistributed = 9,
            Unspecified = 10
        }

        /// <summary>
        /// Unspecified is 0 and the default, and it is kept apart from None, which is 1.
        /// </summary>
        public enum TextCaps
        {
            Unspecified,
            None,
            Small,
            All
        }

        /// <summary>
        /// Auto is the zero value and so the default for an unset field.
        /// </summary>
        public enum TextFontAlign : byte
        {
            Auto = 0,
            Top = 1,
            Center = 2,
            Baseline = 3,
            Bottom = 4
        }

        public enum TextOverflowType
        {
            Overflow,
            Ellipsis,
            Clip,
            // Compared with by the PDF text layout; not a DrawingML value and set by no file: the next free number.
            Visible
        }

		public enum TextStrike
		{
			None,
			Single,
			Double
		}
}
