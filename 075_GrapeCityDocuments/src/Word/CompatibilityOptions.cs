using GrapeCity.Documents.Core;
using System.Collections.Generic;

#nullable enable
namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Specifies whether certain formatting objects should behave in a bug-compatible manner with specific versions of
	/// Microsoft Word.
	/// </summary>
	/// <remarks>
	/// <para><see cref="CompatibilityOptions"/> emulates Microsoft Word's behavior for specific elements 
	/// that differ from the OpenXML SDK documentation.
	/// These differences sure to be in the OpenXml SDK documentation and so is ignored by the OpenXML SDK.
	/// The properties within this class are responsible for preserving this behavior.</para> 
	/// 
	/// <para>Compatibility settings are not necessarily tied to a single
	/// element or even an element subtree. You can specify compatibility options in the middle of a block of a document. 
	/// However, such settings are almost always global to the whole document.</para>
	/// 
	/// <para>In addition to the fixed set of compatibility settings contained within this class, the OOXML file format also
	/// allows for saving a custom document "fingerprinting" that can be used to denote the current compatibility level of
	/// this document as well as custom future compatibility options.</para>
	/// </remarks>
	public class CompatibilityOptions : FormattingBag
	{
		/// <summary>
		/// Instances are only created inside the library, and the factory and display name go
		/// straight to FormattingBag. Every property below reads and writes through that bag rather
		/// than through its own field.
		/// </summary>
		internal CompatibilityOptions(IFormattingSource2 factory, string elementDisplay) : base(factory, elementDisplay)
		{
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that row height and header shall not be adjusted by
		/// the lines behind or after the row same as Microsoft Word implementation.
		/// </summary>
		public bool AdjustLineHeightInTable
		{
			// The argument is the value reported when nothing has been stored for this property.
			// Every flag in this class falls back to false, except the four that follow
			// DoNotAutofitConstrainedTables's group near the end, which fall back to true.
			get => GetPropertyFormatting<bool>(false);
			// The setter passes no key, so the storage key comes from the calling property.
			// Renaming a property therefore changes which stored setting it reads and writes.
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that the values of <see cref="TableBidiVisual.TableAlignment"/>
		/// and paragraph properties of table cells are compared to align table row by row in bidirectional table same
		/// as Microsoft Word implementation.
		/// </summary>
		public bool AlignTablesRowByRow
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that if two tables have the same paragraph style,
		/// before and after the first table the space shall be kept as specified by the paragraph style same
		/// as Microsoft Word implementation.
		/// </summary>
		public bool AllowSpaceOfSameStyleInTable
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that text with leading spaces shall not have
		/// text indented half in width of a character. 
		/// </summary>
		public bool ApplyBreakingRules
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that autofit width shall be based on the first
		/// fixed-width cell if there is no preferred width in table and row properties same as Microsoft Word
		/// implementation.
		/// </summary>
		public bool AutofitToFirstFixedWidthCell
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that the space between word shall be adjusted by
		/// character spacing.
		/// </summary>
		public bool AutoSpaceLikeWord95
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that wide characters shall be evenly spaced.
		/// </summary>
		public bool BalanceSingleByteDoubleByteWidth
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that the space width shall be cached when space column
		/// balancing is done.
		/// </summary>
		public bool CachedColumnBalance
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// Get/set the version of Microsoft Word the document is compatible with.
		/// </summary>
		public WordVersion CompatibiltyMode
		{
			// Unlike the flags, this fallback is an enum value. A document that never sets the
			// mode reports Word2016 here.
			get => GetPropertyFormatting(WordVersion.Word2016);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that escaped characters in mail merge shall not be
		/// converted from "\" to "&#191" same as Microsoft Word implementation.
		/// </summary>
		/// <remarks>
		/// This element's value defines whether the application shall allow usage of email merge locked character
		/// escape sequences such as \\ for each locked character instead of the @&#191 character entitity.
		/// </remarks>
		public bool ConvertMailMergeEscape
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the page number in Hangul shall not be
		/// left-aligned given the first paragraph isn't right-aligned same as Microsoft Word implementation.
		/// </summary>
		public bool DisplayHangulFixedWidth
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that a table shall not be autofitted same as
		/// Microsoft Word implementation.
		/// </summary>
		public bool DoNotAutofitConstrainedTables
		{
			// This uses the non-generic-looking call, with bool inferred from the argument. It
			// behaves the same as the explicit GetPropertyFormatting<bool>(false) used elsewhere.
			get => GetPropertyFormatting(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that a table shall be forced to break same as
		/// Microsoft Word implementation.
		/// </summary>
		public bool DoNotBreakConstrainedForcedTable
		{
			get => GetPropertyFormatting(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the table shall not be wrapped along with text.
		/// </summary>
		public bool DoNotBreakWrappedTables
		{
			get => GetPropertyFormatting(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the text to the left and/or the right of shift
		/// return character shall not be justified same as Microsoft Word implementation.
		/// </summary>
		public bool DoNotExpandShiftReturn
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the paragraph child 'w:lvlText' shall
		/// be applied together with escape character sequences same as Microsoft Word implementation.
		/// </summary>
		public bool DoNotLeaveBackslashAlone
		{
			get => GetPropertyFormatting(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the body text shall not align to the
		/// grid inside a table cell same as Microsoft Word implementation.
		/// </summary>
		public bool DoNotSnapToGridInCell
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the paragraph indents shall not be overriden by 
		/// table left indents same as Microsoft Word implementation.
		/// </summary>
		public bool DoNotSuppressIndentation
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the paragraph border in table cell
		/// shall not be suppressed within table style same as Microsoft Word implementation.
		/// </summary>
		public bool DoNotSuppressParagraphBorders
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that additional rules for line breaking in Far East
		/// languages shall not be combined with custom line breaking rules.
		/// </summary>
		public bool DoNotUseEastAsianBreakRules
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that HTML paragraph autospacing shall be used
		/// same as Microsoft Word implementation.
		/// </summary>
		public bool DoNotUseHTMLParagraphAutoSpacing
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that indent location shall be used as list number
		/// tab stop position when it is not explicitly specified same as Microsoft Word implementation.
		/// </summary>
		public bool DoNotUseIndentAsNumberingTabStop
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that text with a shape anchored inside a table cell
		/// is vertically aligned and not snapped to the grid same as Microsoft Word implementation.
		/// </summary>
		public bool DoNotVerticallyAlignCellWithShape
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that text inside a shape shall be vertically
		/// aligned using the anchoring of the shape itself and not align to lines of text in the parent paragraph
		/// same as Microsoft Word implementation.
		/// </summary>
		public bool DoNotVerticallyAlignInTextBox
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that text between certain punctuation marks shall be
		/// allowed to wrap. 
		/// </summary>
		public bool DoNotWrapTextWithPunctuation
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that footnote separator shall be justified within
		/// the available footnote width same as Microsoft Word implementation.
		/// </summary>
		public bool FootnoteLayoutLikeWord8
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the position of characters given a tab in them
		/// is preserved same as Microsoft Word implementation.
		/// </summary>
		public bool ForgetLastTabAlignment
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that text frame in shape shall be autofitted as a
		/// whole paragraph same as Microsoft Word implementation.
		/// </summary>
		public bool GrowAutofit
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the autovalues of 'w:tblW' and 'tblInd' shall be
		/// used for cells spanned by gridAfter and gridBefore same as Microsoft Word implementation.
		/// </summary>
		public bool LayoutRawTableWidth
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that following table rows shall print next to the first
		/// row same as Microsoft Word implementation.
		/// </summary>
		public bool LayoutTableRowsApart
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that text shall not wrap along Word 6 rules.
		/// </summary>
		public bool LineWrapLikeWord6
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that small cap characters shall retain their
		/// fake font upper case versions same as Microsoft Word implementation.
		/// </summary>
		public bool MacWordSmallCaps
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that column balancing at the end of a continuous
		/// section type shall be applied same as Microsoft Word implementation.
		/// </summary>
		public bool NoColumnBalance
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that varying font sizes shall still increase the
		/// line height same as Microsoft Word implementation.
		/// </summary>
		public bool NoExtraLineSpacing
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that additional spacing between lines shall be
		/// applied same as Microsoft Word implementation.
		/// </summary>
		public bool NoLeading
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that cursor navigation shall not be optional for
		/// superscript and subscript characters same as Microsoft Word implementation.
		/// </summary>
		public bool NoSpaceRaiseLower
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that word shall apply a file format 95 tab hang
		/// same as  Microsoft Word implementation.
		/// </summary>
		public bool NoTabHangIndent
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that document body shall be printed before the header. 
		/// </summary>
		public bool PrintBodyTextBeforeHeader
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that document color shall be converted into black and
		/// white when printed.
		/// </summary>
		public bool PrintCololrBlackWhite
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that text selection shall snap to first or last
		/// letter of fields same as Microsoft Word implementation.
		/// </summary>
		public bool SelectFieldWithFirstOrLastChar
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the shape layout shall follow Microsoft Word
		/// 2010 and above behavior same as Microsoft Word implementation.
		/// </summary>
		public bool ShapeLayoutLikeWord8
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that breaks shall be made evident by displaying empty
		/// paragraphs containing section break symbols instead of natural paragraph flow like in Microsoft Word 2007
		/// and 2010 implementation.
		/// </summary>
		public bool ShowBreaksInFrames
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that the space between characters shall be extended
		/// to accommodate the thickness of an underline.
		/// </summary>
		public bool SpaceForUnderline
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that document grid line pitch absolute value shall
		/// be rounded to an integer in points same as Microsoft Word implementation.
		/// </summary>
		public bool SpacingInWholePoints
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that line break and section mark shall be two separate
		/// formatting properties.
		/// </summary>
		public bool SplitPageBreakAndParagraphMark
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that SubSuperscripts shall use sizes with font size
		/// greater than 48 as an increase percentage by size same as Microsoft Word implementation.
		/// </summary>
		public bool SubFontBySize
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that bottom spacing shall not be suppressed in
		/// section. This value is used for closing compatibility of word97.
		/// </summary>
		public bool SuppressBottomSpacing
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that leading paragraph spacing at the top of a page
		/// shall be ignored.
		/// </summary>
		public bool SuppressSpacingAtTopOfPage
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that spacing before or after a page break shall
		/// be applied same as Microsoft Word implementation.
		/// </summary>
		public bool SuppressSpacingBeforeAfterPageBreak
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that top spacing shall not be suppressed in
		/// section. This value is used for closing compatibility of word97.
		/// </summary>
		public bool SuppressTopSpacing
		{
			get => GetPropertyFormatting(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the top spacing shall not be suppressed for
		/// additional lines of WordPerfect when 'SuppressTopSpacing' is applied.
		/// </summary>
		public bool SuppressTopSpacingWordPerfect
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that for left and right margins definition on even
		/// and odd pages shall not be swapped same as Microsoft Word implementation.
		/// </summary>
		public bool SwapBordersFacingPages
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that exact line heights shall be subtracted by one
		/// when calculating font line height in WordPerfect.
		/// </summary>
		public bool TruncateFontHeightsLikeWordPerfect
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that underline character formatting shall be
		/// rendered across tabs in numbering list paragraphs.
		/// </summary>
		public bool UnderlineTabInNumberingList
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that trialing spaces shall not be underlined.
		/// </summary>
		public bool UnderlineTrailingSpaces
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that alternate Japanese line wrap rules should
		/// be used.
		/// </summary>
		public bool UseAltKinsokuLineBreakRules
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that custom kerning shall not be applied same as
		/// Microsoft Word implementation.
		/// </summary>
		public bool UseAnsiKerningPairs
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that Microsoft Office East Asian language line
		/// layout rules should be emulated in WordprocessingML.
		/// </summary>
		public bool UseFarEastLayout
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that w:numStyleLink shall be ignored when used to link list to character styles.
		/// </summary>
		public bool UseNormalStyleForList
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that the document shall be laid out using the printer
		/// specified set of font kerning pairs.
		/// </summary>
		public bool UsePrinterMetrics
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that borders between contiguous cells in tables shall
		/// not be collapsed as a single border same as Microsoft Word implementation.
		/// </summary>
		public bool UseSingleBorderforContiguousCells
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the definitions of tables table style shall be
		/// applied same as Microsoft Word implementation.
		/// </summary>
		public bool UseWord2002TableStyleRules
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that overflow of one character at end of line
		/// shall be emulated in WordprocessingML instead of default line wrap and justification rule.
		/// </summary>
		public bool UseWord97LineBreakRules
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that the characters with CharacterType Latin shall
		/// not be expanded when justification is done same as Microsoft Word implementation.
		/// </summary>
		public bool WordPerfectJustification
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that the width of WordPerfect special space characters
		/// shall be calculated based on the font size same as Microsoft Word implementation.
		/// </summary>
		public bool WordPerfectSpaceWidth
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>true</c> this compatibility setting specifies that each table cell width shall be increased up to
		/// its content width to keep autofit settings.
		/// When this element is omitted or set to false and the corresponding element cant:allowTablesToExceedPageWidth
		/// is not set to true then viewers will automatically constraint related tables to page width and autoccalculate
		/// the cell widths by adjusting to the nearest common multiple.
		/// </summary>
		public bool WrapTrailSpaces
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that multi-row table headers shall be forced to
		/// render differently on the page same as Microsoft Word implementation.
		/// </summary>
		public bool DifferentiateMultirowTableHeaders
		{
			// This falls back to true, unlike most flags. ResetDefaults stores false explicitly,
			// so after a reset this reads false rather than its fallback.
			get => GetPropertyFormatting<bool>(true);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that mirror indents shall always be rendered
		/// same as Microsoft Word implementation.
		/// </summary>
		public bool SwapInsideAndOutsideForMirrorIndents
		{
			// This also falls back to true and is one of the four flags ResetDefaults turns off.
			// Any change to this fallback should be weighed against that reset.
			get => GetPropertyFormatting<bool>(true);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that font size shall be modified by the max size
		/// among table style, table style list, table style property, table style shading or table style borders
		/// same as Microsoft Word implementation.
		/// </summary>
		public bool OverrideTableStyleFontSizeAndJustification
		{
			// This also falls back to true. ResetDefaults stores false here, so a stored value,
			// not the fallback, decides the result after a reset.
			get => GetPropertyFormatting<bool>(true);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// When <c>false</c> this compatibility setting specifies that multiple OpenType
		/// Font Features shall not be applied.
		/// </summary>
		public bool EnableOpenTypeFeatures
		{
			// This is the last of the four flags that default to true when unset. ResetDefaults
			// forces it to false along with the other three.
			get => GetPropertyFormatting(true);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// This flag has no summary. Like most flags, it reads false until a value is stored.
		/// </summary>
		public bool AllowTextAfterFloatingTableBreak
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}
		/// <summary>
		/// This flag is undocumented and falls back to false when nothing is stored.
		/// </summary>
		public bool AllowHyphenationAtTrackBottom
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}
		/// <summary>
		/// This flag is undocumented and falls back to false when nothing is stored.
		/// </summary>
		public bool UseWord2013TrackBottomHyphenation
		{
			get => GetPropertyFormatting<bool>(false);
			set => SetPropertyFormatting(value);
		}

		/// <summary>
		/// Turns off the newer compatibility flags and clears the unparsed settings.
		/// </summary>
		internal void ResetDefaults()
		{
			// These four are exactly the flags whose fallback is true. Storing false makes them
			// behave like every other flag after a reset. The other flags are not touched here, so
			// any values already stored for them stay in place.
			this.DifferentiateMultirowTableHeaders = false;
			this.SwapInsideAndOutsideForMirrorIndents = false;
			this.OverrideTableStyleFontSizeAndJustification = false;
			this.EnableOpenTypeFeatures = false;
			// Going through the UnparsedXml getter creates an empty dictionary when none exists
			// yet. So after this call HasUnparsedXml is true even though the collection holds no
			// entries.
			UnparsedXml.Clear();
		}

		/// <summary>
		/// This only reports whether a dictionary has been stored for UnparsedXml, not whether it
		/// has entries. Callers that need to know about content must also check Count.
		/// </summary>
		internal bool HasUnparsedXml => HasDirectPropertyFormatting(nameof(UnparsedXml));

		/// <summary>
		/// This holds the compatibility settings that have no typed property here, so they can be
		/// written back out unchanged on save. The getter never returns null, because it stores an
		/// empty dictionary the first time one is missing.
		/// </summary>
		internal Dictionary<string, AdjustValueCollection> UnparsedXml
		{
			get
			{
				// The dictionary is created lazily, so reading this property is not free of side
				// effects. It makes HasUnparsedXml true from then on.
				if (!HasUnparsedXml)
					SetPropertyFormatting(new Dictionary<string, AdjustValueCollection>());
				// The null fallback is only reached if the store above did not take effect under
				// this key. In the normal path the dictionary just stored, or an earlier one, is
				// returned.
				return GetDirectFormatting<Dictionary<string, AdjustValueCollection>>(nameof(UnparsedXml), null);
			}
		}
	}
}
