/*
 * Declares the enumerations used for bidirectional text: the current directional override state, a
 * strong/weak/neutral grouping, and the Unicode bidirectional character types.
 */
namespace DataDynamics.QuaveRen.PDFExport
{
	internal enum DirectionalOverrideStatus
	{
		Neutral,
		LeftToRight,
		RightToLeft
	}

	internal enum UnicodeCharacterCategory
	{
		Strong,
		Weak,
		Neutral
	}

	internal enum UnicodeClass
	{
		LeftToRight,
		RightToLeft,
		EuropeanNumber,
		EuropeanSeparator,
		EuropeanTerminator,
		ArabicNumber,
		CommonSeparator,
		ParagraphSeparator,
		SegmentSeparator,
		WhiteSpace,
		OtherNeutral,
		BoundaryNeutral,
		NonSpacingMark,
		ArabicLetter,
		/// <summary>
		/// The last five members stand for the explicit embedding, override and pop formatting
		/// marks.
		/// </summary>
		EmbedRtl,
		EmbedLtr,
		OverrideRtl,
		OverrideLtr,
		Pop
	}
}
