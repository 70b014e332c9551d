/*
 * Groups CSS property values into value-type records, one struct per property family (list,
 * content, position, margins and borders, text, color, font, misc, page, aural, breaks, table,
 * line, display, user interface), plus helper records for four-sided values and linked lists.
 * Every family struct has a copy constructor that assigns each field from another instance, and a
 * Reset that calls Reset on each field in turn, descending through nested structs such as CSSRect
 * down to CSSValue. Because these are structs, plain assignment already gives the same
 * field-by-field copy. The list records (CSSQuotes, CSSCounterData, CSSShadow, CSSValueList) chain
 * through an object-typed m_oNext field that their Reset leaves untouched.
 */
namespace MivoVia
{
	// Structures
	public struct CSSList	// List
    {
		public CSSValue m_vType;
		public CSSValue m_vImage;
		public CSSValue m_vPosition;

		
		/// <summary>
		/// Assigns each field from aCopy, giving the same result as plain struct assignment; a
		/// field added to this struct must also be added here and in Reset, or copies and resets
		/// will miss it.
		/// </summary>
		public CSSList( CSSList aCopy )
		{
			m_vType = aCopy.m_vType;
			m_vImage = aCopy.m_vImage;
			m_vPosition = aCopy.m_vPosition;
		}

		
		/// <summary>
		/// Calls Reset on each field in place: inside a struct method the fields are variables of
		/// this instance, so the changes land in the stored value rather than in a temporary copy.
		/// </summary>
		public void Reset()
		{
			m_vType.Reset();
			m_vImage.Reset();
			m_vPosition.Reset();
		}
	}

	/// <summary>
	/// The list-typed fields hold the first element of each list inline, and any further elements
	/// are reached through that element's m_oNext.
	/// </summary>
	public struct CSSContent	// Content
    {
		public CSSValueList m_vlContent;
		public CSSCounterData m_cdCounterIncrement;
		public CSSCounterData m_cdCounterReset;
		public CSSValue m_vMarkerOffset;
		public CSSQuotes m_Quotes;

		
		/// <summary>
		/// Copying m_Quotes and the other list-head structs copies their m_oNext reference, so the
		/// original and the copy share every element after the first, and a change to a shared
		/// element is seen through both.
		/// </summary>
		public CSSContent( CSSContent aCopy )
		{
			m_vlContent = aCopy.m_vlContent;
			m_cdCounterIncrement = aCopy.m_cdCounterIncrement;
			m_cdCounterReset = aCopy.m_cdCounterReset;
			m_vMarkerOffset = aCopy.m_vMarkerOffset;
			m_Quotes = aCopy.m_Quotes;
		}

		
		/// <summary>
		/// Resets only the inline first element of each list; elements reached through m_oNext keep
		/// their values and stay linked.
		/// </summary>
		public void Reset()
		{
			m_vlContent.Reset();
			m_cdCounterIncrement.Reset();
			m_cdCounterReset.Reset();
			m_vMarkerOffset.Reset();
			m_Quotes.Reset();
		}
	}

	public struct CSSPosition	// Position
	{
		public CSSValue m_vPosition;
		public CSSValue m_vWidth, m_vMinWidth, m_vMaxWidth;
		public CSSValue m_vHeight, m_vMinHeight, m_vMaxHeight;
		public CSSValue m_vBoxSizing;
		/// <summary>
		/// Per-side offset kept as one CSSRect, so the Reset call below clears all four of its
		/// sides.
		/// </summary>
		public CSSRect m_rcOffset;
		public CSSValue m_vZIndex;

		
		public CSSPosition( CSSPosition aCopy )
		{
			m_vPosition = aCopy.m_vPosition;
			m_vWidth = aCopy.m_vWidth;
			m_vMinWidth = aCopy.m_vMinWidth;
			m_vMaxWidth = aCopy.m_vMaxWidth;
			m_vHeight = aCopy.m_vHeight;
			m_vMinHeight = aCopy.m_vMinHeight;
			m_vMaxHeight = aCopy.m_vMaxHeight;
			m_vBoxSizing = aCopy.m_vBoxSizing;
			m_rcOffset = aCopy.m_rcOffset;
			m_vZIndex = aCopy.m_vZIndex;
		}

		
		public void Reset()
		{
			m_vPosition.Reset();
			m_vWidth.Reset();
			m_vMinWidth.Reset();
			m_vMaxWidth.Reset();
			m_vHeight.Reset();
			m_vMinHeight.Reset();
			m_vMaxHeight.Reset();
			m_vBoxSizing.Reset();
			m_rcOffset.Reset();
			m_vZIndex.Reset();
		}
	}

	/// <summary>
	/// Every per-side box property here is a CSSRect with four independent values, while outline
	/// width, color and style are single values and outline radius is again per side.
	/// </summary>
	public struct CSSMargin	// Margin
	{
		public CSSRect m_rcMargin;
		public CSSRect m_rcPadding;
		public CSSRect m_rcBorderWidth;
		public CSSRect m_rcBorderColor;
		public CSSRect m_rcBorderStyle;
		public CSSRect m_rcBorderRadius;
		public CSSValue m_vOutlineWidth, m_vOutlineColor, m_vOutlineStyle;
		public CSSRect m_rcOutlineRadius;
		public CSSValue m_vFloatEdge;
		

		public CSSMargin( CSSMargin aCopy )
		{
			m_rcMargin = aCopy.m_rcMargin;
			m_rcPadding = aCopy.m_rcPadding;
			m_rcBorderWidth = aCopy.m_rcBorderWidth;
			m_rcBorderColor = aCopy.m_rcBorderColor;
			m_rcBorderStyle = aCopy.m_rcBorderStyle;
			m_rcBorderRadius = aCopy.m_rcBorderRadius;
			m_vOutlineWidth = aCopy.m_vOutlineWidth;
			m_vOutlineColor = aCopy.m_vOutlineColor;
			m_vOutlineStyle = aCopy.m_vOutlineStyle;
			m_rcOutlineRadius = aCopy.m_rcOutlineRadius;
			m_vFloatEdge = aCopy.m_vFloatEdge;
		}
		
		/// <summary>
		/// Fans out to 32 CSSValue resets: seven CSSRect fields at four sides each give 28, plus
		/// the four single outline and float-edge values.
		/// </summary>
		public void Reset()
		{
			m_rcMargin.Reset();
			m_rcPadding.Reset();
			m_rcBorderWidth.Reset();
			m_rcBorderColor.Reset();
			m_rcBorderStyle.Reset();
			m_rcBorderRadius.Reset();
			m_vOutlineWidth.Reset();
			m_vOutlineColor.Reset();
			m_vOutlineStyle.Reset();
			m_rcOutlineRadius.Reset();
			m_vFloatEdge.Reset();
		}
	}

	public struct CSSText	// Text
	{
		public CSSValue m_vWordSpacing;
		public CSSValue m_vLetterSpacing;
		public CSSValue m_vDecoration;
		public CSSValue m_vVerticalAlign;
		public CSSValue m_vTextTransform;
		public CSSValue m_vTextAlign;
		public CSSValue m_vTextJustify;
		public CSSValue m_vTextIndent;
		/// <summary>
		/// Holds the first shadow inline; any further shadows hang off its m_oNext.
		/// </summary>
		public CSSShadow m_pTextShadow;
		public CSSValue m_vUnicodeBidi;
		public CSSValue m_vLineHeight;
		public CSSValue m_vWhiteSpace;
		public CSSValue m_vShrinkToFit;
		public CSSValue m_vWrapMode;
		public CSSValue m_vEnableKinsoku;

		
		public CSSText( CSSText aCopy )
		{
			m_vWordSpacing = aCopy.m_vWordSpacing;
			m_vLetterSpacing = aCopy.m_vLetterSpacing;
			m_vDecoration = aCopy.m_vDecoration;
			m_vVerticalAlign = aCopy.m_vVerticalAlign;
			m_vTextTransform = aCopy.m_vTextTransform;
			m_vTextAlign = aCopy.m_vTextAlign;
			m_vTextJustify = aCopy.m_vTextJustify;
			m_vTextIndent = aCopy.m_vTextIndent;
			m_pTextShadow = aCopy.m_pTextShadow;
			m_vUnicodeBidi = aCopy.m_vUnicodeBidi;
			m_vLineHeight = aCopy.m_vLineHeight;
			m_vWhiteSpace = aCopy.m_vWhiteSpace;
			m_vShrinkToFit = aCopy.m_vShrinkToFit;
			m_vWrapMode = aCopy.m_vWrapMode;
			m_vEnableKinsoku = aCopy.m_vEnableKinsoku;
		}

		
		public void Reset()
		{
			m_vWordSpacing.Reset();
			m_vLetterSpacing.Reset();
			m_vDecoration.Reset();
			m_vVerticalAlign.Reset();
			m_vTextTransform.Reset();
			m_vTextAlign.Reset();
			m_vTextJustify.Reset();
			m_vTextIndent.Reset();
			m_pTextShadow.Reset();
			m_vUnicodeBidi.Reset();
			m_vLineHeight.Reset();
			m_vWhiteSpace.Reset();
			m_vShrinkToFit.Reset();
			m_vWrapMode.Reset();
			m_vEnableKinsoku.Reset();
		}
	}

	public struct CSSColor	// Color
    {
		public CSSValue m_vColor;
		public CSSValue m_vBackColor, m_vBackImage, m_vBackRepeat;
		/// <summary>
		/// Background position is stored as separate X and Y values, so each axis is copied and
		/// reset on its own.
		/// </summary>
		public CSSValue m_vBackAttachment, m_vBackPositionX, m_vBackPositionY;
		public CSSValue m_vBackStyle;
		/// <summary>
		/// First cursor entry inline; further entries follow through m_oNext.
		/// </summary>
		public CSSValueList m_vlCursor;
		public CSSValue m_vOpacity;

		public CSSColor( CSSColor aCopy )
		{
			m_vColor = aCopy.m_vColor;
			m_vBackColor = aCopy.m_vBackColor;
			m_vBackImage = aCopy.m_vBackImage;
			m_vBackRepeat = aCopy.m_vBackRepeat;
			m_vBackAttachment = aCopy.m_vBackAttachment;
			m_vBackPositionX = aCopy.m_vBackPositionX;
			m_vBackPositionY = aCopy.m_vBackPositionY;
			m_vBackStyle = aCopy.m_vBackStyle;
			m_vlCursor = aCopy.m_vlCursor;
			m_vOpacity = aCopy.m_vOpacity;
		}

		
		public void Reset()
		{
			m_vColor.Reset();
			m_vBackColor.Reset();
			m_vBackImage.Reset();
			m_vBackRepeat.Reset();
			m_vBackAttachment.Reset();
			m_vBackPositionX.Reset();
			m_vBackPositionY.Reset();
			m_vBackStyle.Reset();
			m_vlCursor.Reset();
			m_vOpacity.Reset();
		}
	}

	public struct CSSFont	// Font
    {
		public CSSValue m_vFamily;
		public CSSValue m_vStyle;
		public CSSValue m_vVariant;
		public CSSValue m_vWeight;
		public CSSValue m_vSize;
		public CSSValue m_vSizeAdjust;
		public CSSValue m_vStretch;
		public CSSValue m_vVerticalFont;

		/// <summary>
		/// Copies all eight font values; as with the other families, the field list here must match
		/// the declarations and Reset.
		/// </summary>
		public CSSFont( CSSFont aCopy )
		{
			m_vFamily = aCopy.m_vFamily;
			m_vStyle = aCopy.m_vStyle;
			m_vVariant = aCopy.m_vVariant;
			m_vWeight = aCopy.m_vWeight;
			m_vSize = aCopy.m_vSize;
			m_vSizeAdjust = aCopy.m_vSizeAdjust;
			m_vStretch = aCopy.m_vStretch;
			m_vVerticalFont = aCopy.m_vVerticalFont;
		}
        
        
		public void Reset()
		{
			m_vFamily.Reset();
			m_vStyle.Reset();
			m_vVariant.Reset();
			m_vWeight.Reset();
			m_vSize.Reset();
			m_vSizeAdjust.Reset();
			m_vStretch.Reset();
			m_vVerticalFont.Reset();
		}
	}

	public struct CSSMisc	// Misc
    {
		public CSSValue m_vCanGrow, m_vCanShrink, m_vCharset;
		
		
		public CSSMisc( CSSMisc aCopy )
		{
			m_vCanGrow = aCopy.m_vCanGrow ;
			m_vCanShrink = aCopy.m_vCanShrink ;
			m_vCharset = aCopy.m_vCharset ;
		}
		
		
		public void Reset()
		{
			m_vCanGrow.Reset() ;
			m_vCanShrink.Reset() ;
			m_vCharset.Reset() ;
		}
	}

	public struct CSSPage	// @page
    {
		public CSSValue m_vMarks;
		/// <summary>
		/// Page size is kept as two separate values, width and height, rather than as one pair.
		/// </summary>
		public CSSValue m_vSizeWidth, m_vSizeHeight ;
		

		public CSSPage( CSSPage aCopy )
		{
			m_vMarks = aCopy.m_vMarks ;
			m_vSizeWidth = aCopy.m_vSizeWidth ;
			m_vSizeHeight = aCopy.m_vSizeHeight ;
		}
		
		public void Reset()
		{
			m_vMarks.Reset() ;
			m_vSizeWidth.Reset() ;
			m_vSizeHeight.Reset() ;
		}
	}

	public struct CSSAural	// Aural
    {
        public CSSValue m_vAzimuth, m_vElevation, m_vCueAfter, m_vCueBefore;
        public CSSValue m_vPauseAfter, m_vPauseBefore, m_vPitch, m_vPitchRange;
        public CSSValue m_vPlayDuring, m_vPlayDuringFlags, m_vRichness, m_vSpeak;
		public CSSValue m_vSpeakHeader, m_vSpeakNumeral, m_vSpeakPunctuation, m_vSpeechRate;
		public CSSValue m_vStress, m_vVoiceFamily, m_vVolume;
		

		/// <summary>
		/// Copies all 19 aural values one by one; the declarations above pack several of them per
		/// line, so check each line when adding a field.
		/// </summary>
		public CSSAural( CSSAural aCopy )
		{
			m_vAzimuth = aCopy.m_vAzimuth ;
			m_vElevation = aCopy.m_vElevation ;
			m_vCueAfter = aCopy.m_vCueAfter ;
			m_vCueBefore = aCopy.m_vCueBefore ;
			m_vPauseAfter = aCopy.m_vPauseAfter ;
			m_vPauseBefore = aCopy.m_vPauseBefore ;
			m_vPitch = aCopy.m_vPitch ;
			m_vPitchRange = aCopy.m_vPitchRange ;
			m_vPlayDuring = aCopy.m_vPlayDuring ;
			m_vPlayDuringFlags = aCopy.m_vPlayDuringFlags ;
			m_vRichness = aCopy.m_vRichness ;
			m_vSpeak = aCopy.m_vSpeak ;
			m_vSpeakHeader = aCopy.m_vSpeakHeader ;
			m_vSpeakNumeral = aCopy.m_vSpeakNumeral ;
			m_vSpeakPunctuation = aCopy.m_vSpeakPunctuation ;
			m_vSpeechRate = aCopy.m_vSpeechRate ;
			m_vStress = aCopy.m_vStress ;
			m_vVoiceFamily = aCopy.m_vVoiceFamily ;
			m_vVolume = aCopy.m_vVolume ;
		}
		
		public void Reset()
		{
			m_vAzimuth.Reset() ;
			m_vElevation.Reset() ;
			m_vCueAfter.Reset() ;
			m_vCueBefore.Reset() ;
			m_vPauseAfter.Reset() ;
			m_vPauseBefore.Reset() ;
			m_vPitch.Reset() ;
			m_vPitchRange.Reset() ;
			m_vPlayDuring.Reset() ;
			m_vPlayDuringFlags.Reset() ;
			m_vRichness.Reset() ;
			m_vSpeak.Reset() ;
			m_vSpeakHeader.Reset() ;
			m_vSpeakNumeral.Reset() ;
			m_vSpeakPunctuation.Reset() ;
			m_vSpeechRate.Reset() ;
			m_vStress.Reset() ;
			m_vVoiceFamily.Reset() ;
			m_vVolume.Reset() ;
		}
	}

	public struct CSSBreaks	// Page Breaks
    {
        public CSSValue m_vOrphans, m_vWidows, m_vPage, m_vPageBreakAfter;
        public CSSValue m_vPageBreakBefore, m_vPageBreakInside;
		

		/// <summary>
		/// Copies all six break-related values, including orphans and widows alongside the three
		/// page-break values.
		/// </summary>
		public CSSBreaks( CSSBreaks aCopy )
		{
			m_vOrphans = aCopy.m_vOrphans ;
			m_vWidows = aCopy.m_vWidows ;
			m_vPage = aCopy.m_vPage ;
			m_vPageBreakAfter = aCopy.m_vPageBreakAfter ;
			m_vPageBreakBefore = aCopy.m_vPageBreakBefore ;
			m_vPageBreakInside = aCopy.m_vPageBreakInside ;
		}
		
		public void Reset()
		{
			m_vOrphans.Reset() ;
			m_vWidows.Reset() ;
			m_vPage.Reset() ;
			m_vPageBreakAfter.Reset() ;
			m_vPageBreakBefore.Reset() ;
			m_vPageBreakInside.Reset() ;
		}
	}

	public struct CSSTable	// Table
    {
        /// <summary>
        /// Border spacing is split into X and Y values, each copied and reset on its own.
        /// </summary>
        public CSSValue m_vBorderCollapse, m_vBorderSpacingX, m_vBorderSpacingY;
        public CSSValue m_vCaptionSide, m_vEmptyCells, m_vLayout;
		
		
		public CSSTable( CSSTable aCopy )
		{
			m_vBorderCollapse = aCopy.m_vBorderCollapse ;
			m_vBorderSpacingX = aCopy.m_vBorderSpacingX ;
			m_vBorderSpacingY = aCopy.m_vBorderSpacingY ;
			m_vCaptionSide = aCopy.m_vCaptionSide ;
			m_vEmptyCells = aCopy.m_vEmptyCells ;
			m_vLayout = aCopy.m_vLayout  ;
		}
		
		public void Reset()
		{
			m_vBorderCollapse.Reset() ;
			m_vBorderSpacingX.Reset() ;
			m_vBorderSpacingY.Reset() ;
			m_vCaptionSide.Reset() ;
			m_vEmptyCells.Reset() ;
			m_vLayout.Reset() ;
		}
	}

	public struct CSSLine	// Line(Outline, Overline, Underline)
    {
        public CSSValue m_vColor, m_vWeight, m_vStyle, m_vMulti;

		/// <summary>
		/// Copies the four values that describe one line's color, weight, style and multiplicity.
		/// </summary>
		public CSSLine( CSSLine aCopy )
		{
			m_vColor = aCopy.m_vColor ;
			m_vWeight = aCopy.m_vWeight ;
			m_vStyle = aCopy.m_vStyle ;
			m_vMulti = aCopy.m_vMulti ;
		}
		
		public void Reset()
		{
			m_vColor.Reset() ;
			m_vWeight.Reset() ;
			m_vStyle.Reset() ;
			m_vMulti.Reset() ;
		}
	}

	public struct CSSDisplay	// Display
    {
        public CSSValue m_vDirection, m_vDisplay, m_vFloat, m_vClear, m_vOverflow, m_vVisibility;
		public CSSRect m_rcClip;

		/// <summary>
		/// Assigns m_rcClip in the middle rather than in declaration order; the assignments are
		/// independent, so their order has no effect.
		/// </summary>
		public CSSDisplay( CSSDisplay aCopy )
		{
			m_vDirection = aCopy.m_vDirection ;
			m_vDisplay = aCopy.m_vDisplay ;
			m_vFloat = aCopy.m_vFloat ;
			m_vClear = aCopy.m_vClear ;
			m_rcClip = aCopy.m_rcClip ;
			m_vOverflow = aCopy.m_vOverflow ;
			m_vVisibility = aCopy.m_vVisibility ;
		}
		
		public void Reset()
		{
			m_vDirection.Reset() ;
			m_vDisplay.Reset() ;
			m_vFloat.Reset() ;
			m_vClear.Reset() ;
			m_rcClip.Reset() ;
			m_vOverflow.Reset() ;
			m_vVisibility.Reset() ;
		}
	}

	public struct CSSUserInterface	// User Interface
    {
        public CSSValue m_vUserInput, m_vUserModify, m_vUserSelect;
        /// <summary>
        /// First key-equivalent entry inline; any further entries are chained through m_oNext.
        /// </summary>
        public CSSValueList m_vlKeyEquivalent;
        public CSSValue m_vUserFocus, m_vResizer, m_vBehavior;
		

		public CSSUserInterface( CSSUserInterface aCopy )
		{
			m_vUserInput = aCopy.m_vUserInput ;
			m_vUserModify = aCopy.m_vUserModify ;
			m_vUserSelect = aCopy.m_vUserSelect ;
			m_vlKeyEquivalent = aCopy.m_vlKeyEquivalent ;
			m_vUserFocus = aCopy.m_vUserFocus ;
			m_vResizer = aCopy.m_vResizer ;
			m_vBehavior = aCopy.m_vBehavior ;
		}
		
		public void Reset()
		{
			m_vUserInput.Reset() ;
			m_vUserModify.Reset() ;
			m_vUserSelect.Reset() ;
			m_vlKeyEquivalent.Reset() ;
			m_vUserFocus.Reset() ;
			m_vResizer.Reset() ;
			m_vBehavior.Reset() ;
		}
	}

	// Lists
	public struct CSSQuotes	// Quotes, List
    {
        public CSSValue m_vOpen;
        public CSSValue m_vClose;
		/// <summary>
		/// Typed as object, so the next element's type is not fixed here and readers must cast it;
		/// if it holds a boxed struct, unboxing yields a copy, not the stored node.
		/// </summary>
		public object m_oNext;

		
		/// <summary>
		/// There is no copy constructor here, so copies come from plain assignment, which
		/// duplicates both values and the m_oNext reference; Reset leaves m_oNext in place, so the
		/// rest of the chain is neither cleared nor detached.
		/// </summary>
		public void Reset()
		{
			m_vOpen.Reset();
			m_vClose.Reset();
		}
	}

	public struct CSSCounterData	// Counter Data, List
    {
        public object m_oNext;
		public CSSValue m_vCounter;
		public CSSValue m_vValue;

		
		/// <summary>
		/// Unlike Reset, this copies m_oNext too, so the new record points to the same next node as
		/// aCopy.
		/// </summary>
		public CSSCounterData( CSSCounterData aCopy )
		{
			m_vCounter = aCopy.m_vCounter;
			m_vValue = aCopy.m_vValue;
			m_oNext = aCopy.m_oNext;
		}

		
		/// <summary>
		/// Clears only this node's counter and value; the link in m_oNext survives, so a reset node
		/// stays in its chain.
		/// </summary>
		public void Reset()
        {
            m_vCounter.Reset();
            m_vValue.Reset();
        }
	}

    public struct CSSShadow	// Shadow, List
    {
        public object m_oNext;
        public CSSValue m_vColor;
        public CSSValue m_vXOffset, m_vRadius, m_vYOffset ;

		/// <summary>
		/// Copies the link along with the four values, so both shadows share the same following
		/// shadow.
		/// </summary>
		public CSSShadow( CSSShadow aCopy )
		{
            m_vColor = aCopy.m_vColor;
            m_vXOffset = aCopy.m_vXOffset;
            m_vRadius = aCopy.m_vRadius;
            m_vYOffset = aCopy.m_vYOffset;
            m_oNext = aCopy.m_oNext;
		}
		
		/// <summary>
		/// Resets color, offsets and radius but keeps m_oNext, so later shadows in the chain are
		/// untouched.
		/// </summary>
		public void Reset()
		{
			m_vColor.Reset();
			m_vXOffset.Reset();
			m_vRadius.Reset();
			m_vYOffset.Reset();
		}
	}

	public struct CSSValueList	// Value List
    {
        public CSSValue m_vValue;
        public object m_oNext;

		/// <summary>
		/// Clears only the inline value; m_oNext and everything it leads to stay as they were.
		/// </summary>
		public void Reset()
		{
			m_vValue.Reset();
		}
	}

	// Rect
	public struct CSSRect
    {
        /// <summary>
        /// Four sides in top, right, bottom, left order, the clockwise order CSS uses for box
        /// sides.
        /// </summary>
        public CSSValue m_vTop, m_vRight, m_vBottom, m_vLeft;

		public CSSRect( CSSRect aCopy )
		{
			m_vTop = aCopy.m_vTop ;
			m_vRight = aCopy.m_vRight ;
			m_vBottom = aCopy.m_vBottom ;
			m_vLeft = aCopy.m_vLeft ;
		}
		
		/// <summary>
		/// Resets all four sides in place, which is what every family Reset relies on when it
		/// resets a CSSRect field.
		/// </summary>
		public void Reset()
		{
			m_vTop.Reset() ;
			m_vRight.Reset() ;
			m_vBottom.Reset() ;
			m_vLeft.Reset() ;
		}
	}
}
