namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// Specifies the tab order used for annotations on a page.
	/// </summary>
	public enum AnnotationsTabsOrder
	{
		/// <summary>
		/// Row order.
		/// </summary>
		RowOrder,
		/// <summary>
		/// Column order.
		/// </summary>
		ColumnOrder,
		/// <summary>
		/// Structure order.
		/// </summary>
		StructureOrder,
		/// <summary>
		/// The order of the annotations array.
		/// </summary>
		AnnotationsArrayOrder,
		/// <summary>
		/// Widget order.
		/// </summary>
		WidgetOrder
	}

	/// <summary>
	/// Specifies the audio data format.
	/// </summary>
	public enum AudioFormat
	{
		/// <summary>
		/// The format is detected automatically.
		/// </summary>
		Auto,
		/// <summary>
		/// WAV format.
		/// </summary>
		Wav,
		/// <summary>
		/// AIFF format.
		/// </summary>
		Aiff
	}

	/// <summary>
	/// Specifies the paper handling option to use when printing the document.
	/// </summary>
	public enum Duplex
	{
		/// <summary>
		/// Print single-sided.
		/// </summary>
		Simplex,
		/// <summary>
		/// Duplex and flip on the short edge of the sheet.
		/// </summary>
		DuplexFlipShortEdge,
		/// <summary>
		/// Duplex and flip on the long edge of the sheet.
		/// </summary>
		DuplexFlipLongEdge
	}

	/// <summary>
	/// Specifies how fonts are embedded in the document.
	/// </summary>
	public enum FontEmbedMode
	{
		/// <summary>
		/// Fonts are not embedded.
		/// </summary>
		NotEmbed,
		/// <summary>
		/// Only the used glyphs are embedded.
		/// </summary>
		EmbedSubset,
		/// <summary>
		/// Whole fonts are embedded.
		/// </summary>
		EmbedFullFont,
		/// <summary>
		/// Only the used glyphs are embedded, form fields excluded.
		/// </summary>
		EmbedSubsetNoForms
	}

	/// <summary>
	/// Specifies the style of the line ends.
	/// </summary>
	public enum LineCapStyle
	{
		/// <summary>
		/// The stroke is squared off at the endpoint.
		/// </summary>
		Butt,
		/// <summary>
		/// A semicircular arc is drawn around the endpoint.
		/// </summary>
		Round,
		/// <summary>
		/// The stroke continues beyond the endpoint for half the line width and is squared off.
		/// </summary>
		ProjectingSquare
	}

	/// <summary>
	/// Specifies the shape used at the corners of stroked paths.
	/// </summary>
	public enum LineJoinStyle
	{
		/// <summary>
		/// Mitered join.
		/// </summary>
		Miter,
		/// <summary>
		/// Rounded join.
		/// </summary>
		Round,
		/// <summary>
		/// Beveled join.
		/// </summary>
		Bevel
	}

	/// <summary>
	/// Specifies how to display the document when exiting full-screen mode.
	/// </summary>
	public enum NonFullScreenPageMode
	{
		/// <summary>
		/// Neither the outline nor thumbnails are visible.
		/// </summary>
		UseNone,
		/// <summary>
		/// The document outline is visible.
		/// </summary>
		UseOutlines,
		/// <summary>
		/// Thumbnail images are visible.
		/// </summary>
		UseThumbs,
		/// <summary>
		/// The optional content group panel is visible.
		/// </summary>
		UseOC
	}

	/// <summary>
	/// Specifies the numbering style of page labels.
	/// </summary>
	public enum NumberingStyle
	{
		/// <summary>
		/// Decimal arabic numerals.
		/// </summary>
		DecimalArabic,
		/// <summary>
		/// Uppercase roman numerals.
		/// </summary>
		UppercaseRoman,
		/// <summary>
		/// Lowercase roman numerals.
		/// </summary>
		LowercaseRoman,
		/// <summary>
		/// Uppercase letters.
		/// </summary>
		UppercaseLetters,
		/// <summary>
		/// Lowercase letters.
		/// </summary>
		LowercaseLetters,
		/// <summary>
		/// The style is not set.
		/// </summary>
		Unset,
		/// <summary>
		/// The style is unknown.
		/// </summary>
		Unknown
	}

	/// <summary>
	/// Specifies how outlines are merged when documents are merged.
	/// </summary>
	public enum OutlineMergeMode
	{
		/// <summary>
		/// Outlines are not merged.
		/// </summary>
		None,
		/// <summary>
		/// All outlines are merged.
		/// </summary>
		All,
		/// <summary>
		/// Only outlines linked with merged objects are merged.
		/// </summary>
		LinkedWithMergedObjects
	}

	/// <summary>
	/// Specifies a page boundary.
	/// </summary>
	public enum PageBoundary
	{
		/// <summary>
		/// The crop box.
		/// </summary>
		CropBox,
		/// <summary>
		/// The media box.
		/// </summary>
		MediaBox,
		/// <summary>
		/// The bleed box.
		/// </summary>
		BleedBox,
		/// <summary>
		/// The trim box.
		/// </summary>
		TrimBox,
		/// <summary>
		/// The art box.
		/// </summary>
		ArtBox
	}

	/// <summary>
	/// Specifies the page layout used when the document is opened.
	/// </summary>
	public enum PageLayout
	{
		/// <summary>
		/// Display one page at a time.
		/// </summary>
		SinglePage,
		/// <summary>
		/// Display the pages in one column.
		/// </summary>
		OneColumn,
		/// <summary>
		/// Display the pages in two columns, odd pages on the left.
		/// </summary>
		TwoColumnLeft,
		/// <summary>
		/// Display the pages in two columns, odd pages on the right.
		/// </summary>
		TwoColumnRight,
		/// <summary>
		/// Display the pages two at a time, odd pages on the left.
		/// </summary>
		TwoPageLeft,
		/// <summary>
		/// Display the pages two at a time, odd pages on the right.
		/// </summary>
		TwoPageRight
	}

	/// <summary>
	/// Specifies how the document is displayed when opened.
	/// </summary>
	public enum PageMode
	{
		/// <summary>
		/// The mode is chosen automatically.
		/// </summary>
		Automatic,
		/// <summary>
		/// Neither the outline nor thumbnails are visible.
		/// </summary>
		UseNone,
		/// <summary>
		/// The document outline is visible.
		/// </summary>
		UseOutlines,
		/// <summary>
		/// Thumbnail images are visible.
		/// </summary>
		UseThumbs,
		/// <summary>
		/// Full-screen mode.
		/// </summary>
		FullScreen,
		/// <summary>
		/// The optional content group panel is visible.
		/// </summary>
		UseOC,
		/// <summary>
		/// The attachments panel is visible.
		/// </summary>
		UseAttachments
	}

	/// <summary>
	/// Specifies the PDF/A conformance level.
	/// </summary>
	public enum PdfAConformanceLevel
	{
		/// <summary>
		/// No PDF/A conformance.
		/// </summary>
		None,
		/// <summary>
		/// PDF/A-1a.
		/// </summary>
		PdfA1a,
		/// <summary>
		/// PDF/A-1b.
		/// </summary>
		PdfA1b,
		/// <summary>
		/// PDF/A-2a.
		/// </summary>
		PdfA2a,
		/// <summary>
		/// PDF/A-2b.
		/// </summary>
		PdfA2b,
		/// <summary>
		/// PDF/A-2u.
		/// </summary>
		PdfA2u,
		/// <summary>
		/// PDF/A-3a.
		/// </summary>
		PdfA3a,
		/// <summary>
		/// PDF/A-3b.
		/// </summary>
		PdfA3b,
		/// <summary>
		/// PDF/A-3u.
		/// </summary>
		PdfA3u
	}

	/// <summary>
	/// Specifies the page scaling option for the print dialog.
	/// </summary>
	public enum PrintScaling
	{
		/// <summary>
		/// No page scaling.
		/// </summary>
		None,
		/// <summary>
		/// The viewer application's default scaling.
		/// </summary>
		AppDefault
	}

	/// <summary>
	/// Specifies the format of raw image data.
	/// </summary>
	public enum RawImageFormat
	{
		/// <summary>
		/// JPEG data.
		/// </summary>
		Jpeg,
		/// <summary>
		/// JPEG 2000 data.
		/// </summary>
		Jpeg2000
	}

	/// <summary>
	/// Specifies the predominant reading order for text.
	/// </summary>
	public enum ReadingDirection
	{
		/// <summary>
		/// Left to right.
		/// </summary>
		L2R,
		/// <summary>
		/// Right to left.
		/// </summary>
		R2L
	}

	/// <summary>
	/// Specifies the color rendering intent.
	/// </summary>
	public enum RenderingIntent
	{
		/// <summary>
		/// Absolute colorimetric.
		/// </summary>
		AbsoluteColorimetric,
		/// <summary>
		/// Relative colorimetric.
		/// </summary>
		RelativeColorimetric,
		/// <summary>
		/// Saturation.
		/// </summary>
		Saturation,
		/// <summary>
		/// Perceptual.
		/// </summary>
		Perceptual
	}

	/// <summary>
	/// Specifies the dimension of a page transition.
	/// </summary>
	public enum TransitionDimension
	{
		/// <summary>
		/// Horizontal.
		/// </summary>
		Horizontal,
		/// <summary>
		/// Vertical.
		/// </summary>
		Vertical,
		/// <summary>
		/// Unknown dimension.
		/// </summary>
		Unknown
	}

	/// <summary>
	/// Specifies the direction of a page transition.
	/// </summary>
	public enum TransitionDirection
	{
		/// <summary>
		/// Left to right.
		/// </summary>
		LeftToRight,
		/// <summary>
		/// Bottom to top.
		/// </summary>
		BottomToTop,
		/// <summary>
		/// Right to left.
		/// </summary>
		RightToLeft,
		/// <summary>
		/// Top to bottom.
		/// </summary>
		TopToBottom,
		/// <summary>
		/// Top-left to bottom-right.
		/// </summary>
		TopLeftToBottomRight,
		/// <summary>
		/// No direction.
		/// </summary>
		None,
		/// <summary>
		/// Unknown direction.
		/// </summary>
		Unknown
	}

	/// <summary>
	/// Specifies the direction of motion of a page transition.
	/// </summary>
	public enum TransitionMotionDirection
	{
		/// <summary>
		/// Inward from the edges of the page.
		/// </summary>
		Inward,
		/// <summary>
		/// Outward from the center of the page.
		/// </summary>
		Outward,
		/// <summary>
		/// Unknown motion.
		/// </summary>
		Unknown
	}

	/// <summary>
	/// Specifies the style of a page transition.
	/// </summary>
	public enum TransitionStyle
	{
		/// <summary>
		/// Split.
		/// </summary>
		Split,
		/// <summary>
		/// Blinds.
		/// </summary>
		Blinds,
		/// <summary>
		/// Box.
		/// </summary>
		Box,
		/// <summary>
		/// Wipe.
		/// </summary>
		Wipe,
		/// <summary>
		/// Dissolve.
		/// </summary>
		Dissolve,
		/// <summary>
		/// Glitter.
		/// </summary>
		Glitter,
		/// <summary>
		/// The new page simply replaces the old one.
		/// </summary>
		Replace,
		/// <summary>
		/// Fly.
		/// </summary>
		Fly,
		/// <summary>
		/// Push.
		/// </summary>
		Push,
		/// <summary>
		/// Cover.
		/// </summary>
		Cover,
		/// <summary>
		/// Uncover.
		/// </summary>
		Uncover,
		/// <summary>
		/// Fade.
		/// </summary>
		Fade,
		/// <summary>
		/// Unknown style.
		/// </summary>
		Unknown
	}

	/// <summary>
	/// Specifies the justification of variable text.
	/// </summary>
	public enum VariableTextJustification
	{
		/// <summary>
		/// Left-justified.
		/// </summary>
		LeftJustified,
		/// <summary>
		/// Centered.
		/// </summary>
		Centered,
		/// <summary>
		/// Right-justified.
		/// </summary>
		RightJustified
	}
}
