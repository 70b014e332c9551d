/*
 * Decodes RTF from a string or a byte stream into calls on an ITextDecodeEvents target.
 * InternalDecode scans one character at a time: braces push and pop RTFState snapshots, control
 * words pass through ecParseRtfKeyword and ecTranslateKeyword to destination parsers or
 * keyword-table handlers, and plain characters go to ecParseChar according to the current
 * destination. Font, color and style tables are buffered while their group is open and merged into
 * the target when ecPopRtfState leaves that group, which builds the index maps later keywords use.
 * Formatting changes only set dirty flags, and these are flushed to the target before the next
 * character, picture or paragraph end. All state lives in fields, so one instance decodes one
 * document at a time.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using BorderLineStyle = GrapeCity.QuaveRen.BorderLineStyle;
using CellAlignmentTypes = GrapeCity.QuaveRen.CellAlignmentTypes;
using NumericUnit = GrapeCity.QuaveRen.NumericUnit;
using UnitType = GrapeCity.QuaveRen.UnitType;

namespace DataDynamics.EvviRio.Decoder
{
	/// <summary>
	/// Parse state is held in instance fields and shared by every handler below. Each Decode call
	/// resets most of it through InitDecode, but the style list, style map and table-row flags keep
	/// their values between runs.
	/// </summary>
	internal class RTFDecoder
	{
        /// <summary>
        /// Result codes returned by the parse steps. The main loop turns any value other than ecOK
        /// into a RichTextException through ThrowRTFException. The one exception is ecEndOfFile
        /// coming back from keyword parsing, which ends decoding quietly instead.
        /// </summary>
        internal enum RTFResCode
		{
			ecOK=0,
			ecStackUnderflow,
			ecStackOverflow,
			ecUnmatchedBrace,
			ecInvalidHex,
			ecBadTable,
			ecAssertion,
			ecEndOfFile,
			ecBadFontTableIndex,
			ecOutOfMemory,
			ecMissignFontSelector,
			ecFontNameTooLong,
			ecUnknownFontIndex,
			ecUnknownColorIndex,
			ecBurstReadError,
			ecHexCharError,
			ecFail
		};
		/// <summary>
		/// Section properties such as page-number position, column count and break kind. The field
		/// is saved into each RTFState on '{' and assigned back on '}'.
		/// </summary>
		private SEP m_sep = new SEP();
		private const int CP_ACP = 0;           // default to ANSI code page
        private const int CP_OEMCP = 1;          // default to OEM  code page
        private const int CP_MACCP = 2;          // default to MAC  code page
        private const int CP_THREAD_ACP = 3;          // current thread's ANSI code page
        private const int CP_SYMBOL = 42;           // SYMBOL translations

        /// <summary>
        /// Font charset numbers as they are given by the fcharset or charset keyword in the font
        /// table. GetCodePageFromCharSet turns them into code pages. Fonts whose charset is
        /// DEFAULT_CHARSET or SYMBOL_CHARSET are not decoded per font when their text bytes are
        /// read.
        /// </summary>
        private const int ANSI_CHARSET = 0;
        private const int DEFAULT_CHARSET = 1;
        private const int SYMBOL_CHARSET = 2;
        private const int SHIFTJIS_CHARSET = 128;
        private const int HANGUL_CHARSET = 129;
        private const int GB2312_CHARSET = 134;
        private const int CHINESEBIG5_CHARSET = 136;
        private const int OEM_CHARSET = 255;
        private const int JOHAB_CHARSET = 130;
        private const int HEBREW_CHARSET = 177;
        private const int ARABIC_CHARSET = 178;
        private const int GREEK_CHARSET = 161;
        private const int TURKISH_CHARSET = 162;
        private const int VIETNAMESE_CHARSET = 163;
        private const int THAI_CHARSET = 222;
        private const int EASTEUROPE_CHARSET = 238;
        private const int RUSSIAN_CHARSET = 204;
        private const int MAC_CHARSET = 77;
        private const int BALTIC_CHARSET = 186;

        /// <summary>
        /// These hold the red, green and blue components of the color entry being built inside the
        /// color table. A red value of -1 means no red keyword has been seen since the table began,
        /// and in that case the ';' that closes the entry adds Black.
        /// </summary>
        private int m_floatingRed = -1;
        private int m_floatingGreen = -1;
        private int m_floatingBlue = -1;

        /// <summary>
        /// Position in m_fontTable of the last font entry created or selected. It is saved and
        /// restored with each group.
        /// </summary>
        private int m_curFontEntryIndex = -1;
        /// <summary>
        /// Collects the characters of a field instruction. When that destination closes,
        /// ecEndGroupAction parses it for a HYPERLINK and then replaces the builder.
        /// </summary>
        private StringBuilder m_fieldInstruction = new StringBuilder();
        /// <summary>
        /// Collects the name of the style being defined in the stylesheet, up to the ';' that
        /// closes the entry.
        /// </summary>
        private StringBuilder m_stringBuffer = new StringBuilder();

        /// <summary>
        /// Live paragraph and character formats. They are copied into an RTFState at each '{',
        /// copied back at each '}', and sent to the target only while their dirty flag is set.
        /// </summary>
        private ParaFormat m_pap;
		private CharFormat m_chp;
		/// <summary>
		/// Holds one RTFState per open '{', so its depth follows m_cGroup until the braces stop
		/// matching.
		/// </summary>
		private System.Collections.Stack m_stateStack = new System.Collections.Stack();

		/// <summary>
		/// When this is set, InternalDecode checks the final group depth after the loop and reports
		/// unbalanced braces as an exception.
		/// </summary>
		private bool m_bCheckIntegrity;
		/// <summary>
		/// Set when an unknown starred destination is being skipped. While it is true, the main
		/// loop drops control words and text, but braces are still pushed and popped. Every pop
		/// clears it, and so does any keyword that is found in the keyword table.
		/// </summary>
		private bool m_fSkipDestIfUnk;
		/// <summary>
		/// Current brace nesting depth. ecPushRtfState raises it, ecPopRtfState lowers it only when
		/// the stack had an entry, and an early end of file also lowers it. A negative value stops
		/// decoding with a stack underflow.
		/// </summary>
		private int m_cGroup;
		/// <summary>
		/// Reading mode for raw characters. In normal mode plain text is parsed, in hex mode digit
		/// pairs are read, and in binary mode counted bytes are passed straight through.
		/// </summary>
		private RIS m_ris;
		/// <summary>
		/// Decides where plain characters and many keywords go: the document body, a table being
		/// defined, picture data, field parts, list numbering text, or nowhere while skipping.
		/// </summary>
		private RDS m_destinationState;

		/// <summary>
		/// Shows whether the next row-start keyword should send a row to the target. Inserting a
		/// row clears it and a row end sets it again. InitDecode does not reset it.
		/// </summary>
		private bool m_bCanAddRow = true;

		/// <summary>
		/// Last border width received, in twips. It is -1 until the first border-width property
		/// arrives.
		/// </summary>
		private int borderWidth = -1;
        /// <summary>
        /// Last border color selected by a border color property, taken straight from the color
        /// table. It starts as black.
        /// </summary>
        private System.Drawing.Color cellBorderColor = System.Drawing.Color.Black;

		/// <summary>
		/// Number of bytes still to come in a binary run. ecTranslateKeyword sets it from the
		/// keyword parameter, and ecParseChar counts it down.
		/// </summary>
		private long cbBin;

        /// <summary>
        /// Set when a \'hh escape turns out to be the first byte of a two-byte character. The byte
        /// is kept in m_leadByte until the next escape supplies the second byte.
        /// </summary>
        private bool m_bLeadByteProcessing;
        private byte m_leadByte;

        /// <summary>
        /// Code page taken from the global code-page keyword. Font names and numbering texts use it
        /// when their font's charset is DEFAULT_CHARSET. InitDecode sets it to 0.
        /// </summary>
        private int m_unicodeCP;

		/// <summary>
		/// Set by the first RTF version keyword. A second version keyword makes ecTranslateKeyword
		/// return ecEndOfFile, and the main loop then stops decoding there.
		/// </summary>
		private bool m_bRTFKeywordParsed = false;

		/// <summary>
		/// Picture being collected inside a picture destination. ecChangeDest creates it,
		/// ecParsePicture fills in its properties, hex or binary data goes into its stream, and
		/// ecEndGroupAction turns it into an image and releases it.
		/// </summary>
		private PictInfo m_floatingPict;

		/// <summary>
		/// Tab kind and leader that are waiting for the next tab-stop property. That property packs
		/// them into a descriptor byte and resets both to 0.
		/// </summary>
		private int m_floatingTabKind;
		private int m_floatingTabLead;

		/// <summary>
		/// m_curUnicodeSkipCount is how many fallback characters follow each Unicode keyword, and
		/// m_curUniSkipPos counts how many have been dropped so far. A value of -1 from InitDecode
		/// means no skip count has been given, so the Unicode handler works one out.
		/// </summary>
		private int m_curUnicodeSkipCount;
		private int m_curUniSkipPos;

        /// <summary>
        /// Font table entry that is currently being filled. It is set by the font keyword inside
        /// the font table. GetEncodingString also reads it later, for numbering text.
        /// </summary>
        private FontEntry m_curFontEntry = null;

		/// <summary>
		/// Dirty flags: any change to m_pap or m_chp sets one of them, and ecPrintChar and the
		/// other output paths clear it after syncing that format to the target.
		/// </summary>
		private bool m_bPapDirty;
		private bool m_bChpDirty;

		/// <summary>
		/// m_colorTable holds colors in the order they appear in the color table. m_colorMap maps
		/// each table position, as a short, to the color index the target returned when the colors
		/// were merged.
		/// </summary>
		private System.Collections.ArrayList m_colorTable;
		private System.Collections.Hashtable m_colorMap;

		private int m_deflangfe;

		/// <summary>
		/// m_fontMap maps a font number, as a string, to the target's font index, also as a string.
		/// m_ownerFontMap maps the same font number, as an int, to its position in m_fontTable.
		/// Both are filled by TransferFontTable.
		/// </summary>
		private System.Collections.Hashtable m_fontMap;
		private System.Collections.Hashtable m_ownerFontMap;
		private System.Collections.ArrayList m_fontTable;

		/// <summary>
		/// Set by a Unicode keyword. While it is true, ecParseChar and the \'hh path drop the
		/// fallback characters that follow, up to m_curUnicodeSkipCount of them.
		/// </summary>
		private bool m_bSkipAnsi = false;

	    /// <summary>
	    /// Receives all decoded output. Several paths check it for null, but the table and
	    /// plain-text paths call it directly.
	    /// </summary>
	    private ITextDecodeEvents m_target;

		private int m_rtfVersion;

		//  See what kind of character set the document used
		private int m_characterSet;

		//  Default font number (from rtf of form \deffN
		private int m_defaultFontIndex;

		/// <summary>
		/// m_defaultLanguage is set once by the global default-language keyword. m_currentLang also
		/// starts from that value and is saved and restored with groups.
		/// </summary>
		private int m_defaultLanguage;
		private int m_currentLang;

		/// <summary>
		/// Set by the language property when the language is 0x40D and cleared by any other
		/// language. It is saved and restored per group.
		/// </summary>
		private bool m_curRightToLeft = false;

		/// <summary>
		/// Default tab width from the global keyword. It is also passed on at once to the target.
		/// </summary>
		private int m_defaultTabWidth;

        /// <summary>
        /// Double-byte code page found by the last IsLeadByte call, or 0 when the current font is
        /// single-byte. ecTranslateKeyword uses it to decode a lead byte together with its trail
        /// byte.
        /// </summary>
        private int _doubleBytesCodePage = 0;

        /// <summary>
        /// Running count of the control words parsed. It is only incremented and copied into a
        /// local.
        /// </summary>
        private int m_curKeywordIndex;

        /// <summary>
        /// Table flags. m_bInTable is set by the in-table property and cleared by row start and row
        /// end, and m_bTableStarted records that ExternalTableStart was sent. m_bCanAddCell lets
        /// cell-boundary properties emit cells, m_bPrevRowInsert records that a cell has just
        /// ended, and m_bInTrowd is true from row start until row end.
        /// </summary>
        private bool m_bInTable;
        private bool m_bTableStarted;
        private bool m_bCanAddCell;
        private bool m_bPrevRowInsert;
        private bool m_bInTrowd;

        /// <summary>
        /// Row and cell objects being defined. Row-level and cell-level properties write into them,
        /// and fresh objects replace them after each cell boundary and each row end.
        /// </summary>
        private WPTableRow m_Row;
        private WPTableCell m_Cell;

		#region stream reading

		/// <summary>
		/// RTF is read either from a stream or from a string
		/// </summary>
		private System.IO.Stream m_dataStream;
		/// <summary>
		/// In string mode m_dataStrPos indexes m_dataStr. In stream mode it still counts consumed
		/// bytes, and EOF compares that count with m_cachedStreamLen instead of asking the stream
		/// for its position.
		/// </summary>
		private string m_dataStr;
		private int m_dataStrPos;
		private long m_cachedStreamLen;

        /// <summary>
        /// Maps a font charset number to a code page, so that charset 128 gives 932 and any
        /// unlisted charset gives 1252. The symbol, Mac and OEM charsets give the values of
        /// CP_SYMBOL, CP_MACCP and CP_OEMCP. When Encoding.GetEncoding rejects a code page with
        /// ArgumentException, the callers fall back to 1252, and GetEncodingString maps 1 to 1252
        /// on its own.
        /// </summary>
        internal static int GetCodePageFromCharSet(int charset)
        {
            switch (charset)
            {
                case SYMBOL_CHARSET:
                    return CP_SYMBOL;
                case SHIFTJIS_CHARSET:
                    return 932;
                case HANGUL_CHARSET:
                    return 949;
                case GB2312_CHARSET:
                    return 936;
                case CHINESEBIG5_CHARSET:
                    return 950;
                case MAC_CHARSET:
                    return 2;
                case HEBREW_CHARSET:
                    return 1255;
                case ARABIC_CHARSET:
                    return 1256;
                case GREEK_CHARSET:
                    return 1253;
                case TURKISH_CHARSET:
                    return 1254;
                case BALTIC_CHARSET:
                    return 1257;
                case RUSSIAN_CHARSET:
                    return 1251;
                case DEFAULT_CHARSET:
                    return 1252; //default
                case OEM_CHARSET:
                    return 1;
                case EASTEUROPE_CHARSET:
                    return 1250;
                case THAI_CHARSET:
                    return 874;
                default:
                    return 1252;
            }
        }

        /// <summary>
        /// Sends one raw character to the current destination. Body and field-result text is
        /// decoded through the current font's code page and printed. Color, style and font tables
        /// store the character, numbering texts collect it as a raw byte, picture data writes it to
        /// the picture stream, and field instructions append it. Skipped destinations and list
        /// tables discard it.
        /// </summary>
        private RTFResCode ecParseChar(char ch)
        {
            // In binary mode every byte counts down cbBin, and when the count reaches 0 the reader
            // goes back to normal mode. The byte itself still goes to the destination below.
            if (m_ris == RIS.risBin)				// if we're parsing binary data, handle it directly
                if (--cbBin <= 0)
                    m_ris = RIS.risNorm;
            char ch2;
            switch (m_destinationState)
            {
                case RDS.rdsSkip:
                    return RTFResCode.ecOK;
                case RDS.rdsNorm:
                case RDS.rdsFieldResult:
                    // After a Unicode keyword the fallback characters are dropped here. For
                    // example, with a skip count of 1, the first following character raises the
                    // position to 1, which equals the count, so skipping stops and the next
                    // character prints.
                    if (m_bSkipAnsi && m_curUnicodeSkipCount > 0)
                    {
                        m_curUniSkipPos++;
                        if (m_curUniSkipPos == m_curUnicodeSkipCount)
                            m_bSkipAnsi = false;
                        return RTFResCode.ecOK;
                    }

                    // If a lead byte is pending, ch has already been decoded from a byte pair in
                    // ecTranslateKeyword, so it is not decoded again. Otherwise ch is treated as a
                    // byte in the current font's code page, unless the font index is out of range
                    // or the font's charset is DEFAULT_CHARSET or SYMBOL_CHARSET.
                    if (!m_bLeadByteProcessing)
                    {
                        if (m_chp.iFontIndex >= 0 && m_chp.iFontIndex < m_fontTable.Count)
                        {
                            FontEntry f = (FontEntry) m_fontTable[m_chp.iFontIndex];
                            if (f.charSet != DEFAULT_CHARSET && f.charSet != SYMBOL_CHARSET)
                            {
                                int cp = GetCodePageFromCharSet(f.charSet);

                                Encoding e;
                                try
                                {
                                    e = Encoding.GetEncoding(cp);
                                }
                                catch (ArgumentException)
                                {
                                    e = Encoding.GetEncoding(1252);
                                }

                                bool fNeedTwoChars = false;
                                // The byte is first decoded on its own. For code pages 932 and
                                // 936, a '?' result for a byte that is not '?' is taken as a lead
                                // byte, so the next raw character is read and the two are decoded
                                // together into one character.
                                char ch1 = e.GetChars(new byte[] {(byte) ch})[0];
                                switch (cp)
                                {
                                    case 932:
                                    case 936:
                                        if (ch1 != ch && ch1 == '?')
                                            fNeedTwoChars = true;
                                        break;
                                    default:
                                        break;
                                }

                                if (fNeedTwoChars)
                                {
                                    ch2 = getc();
                                    ch = e.GetChars(new byte[] {(byte) ch, (byte) ch2})[0];
                                }
                                else
                                {
                                    ch = ch1;
                                }
                            }
                        }
                    }

                    // The pending-lead flag is cleared on every printed character. A lead byte
                    // therefore combines with at most one following byte.
                    m_bLeadByteProcessing = false;
                    return ecPrintChar(ch);
                case RDS.rdsColorTable:
                    // ';' ends a color entry and adds the collected RGB to the table, or Black
                    // when no red component was given since the table began. Any other plain
                    // character inside the color table throws a RichTextException.
                    if (ch == ';')
                        if (m_floatingRed != -1)
                        {
                            Color color = Color.FromArgb(m_floatingRed
                                , m_floatingGreen, m_floatingBlue);
                            m_colorTable.Add(color);
                        }
                        else
                        {
                            m_colorTable.Add(Color.Black);
                        }
                    else
                        throw new RichTextException(GrapeCity.QuaveRen.Resources.RTFDecoderException1);
                    return RTFResCode.ecOK;
                case RDS.rdsStyleSheet:
                    // A style name ends at its ';'. The trimmed name is stored in the style being
                    // built, that style is added to the list, and a new style with id 0 and an
                    // empty buffer starts the next entry.
                    if (ch == ';')
                    {
                        m_floatingStyle.m_name = m_stringBuffer.ToString().Trim();
                        m_styleEntries.Add(m_floatingStyle);
                        m_floatingStyle = new RTFStyleEntry();
                        m_floatingStyle.m_id = 0;
                        m_stringBuffer = new StringBuilder();
                    }
                    else
                        m_stringBuffer.Append(ch);
                    return RTFResCode.ecOK;
                case RDS.rdsFontTable:
                    // Font name bytes are collected raw, and the ';' decodes them with the code
                    // page of the entry's charset. For DEFAULT_CHARSET or SYMBOL_CHARSET the code
                    // page is m_unicodeCP instead, and 1252 is used when Encoding rejects the code
                    // page. A ';' before any font entry throws ecMissignFontSelector.
                    if (ch == ';')
                    {
                        if (m_curFontEntry == null)
                            ThrowRTFException(RTFResCode.ecMissignFontSelector);
                        int cp = !(m_curFontEntry.charSet != DEFAULT_CHARSET && m_curFontEntry.charSet != SYMBOL_CHARSET) ? m_unicodeCP : GetCodePageFromCharSet(m_curFontEntry.charSet);
                        Encoding e;
                        try
                        {
                            e = Encoding.GetEncoding(cp);
                        }
                        catch (ArgumentException)
                        {
                            e = Encoding.GetEncoding(1252);
                        }

                        m_curFontEntry.m_faceName =  e.GetString(_fontNameRawBytes.ToArray());
                        _fontNameRawBytes.Clear();
                    }
                    else
                    {
                        _fontNameRawBytes.Add((byte)ch);
                    }
                    return RTFResCode.ecOK;
                case RDS.rdsPnTxtb:
                    // Numbering texts are also collected as raw bytes, each character cut down to
                    // a byte. They are decoded only when the group closes, through
                    // GetEncodingString.
                    _pnTextbRawBytes.Add((byte)ch);
                    return RTFResCode.ecOK;
                case RDS.rdsPnTxta:
                    _pnTextaRawBytes.Add((byte)ch);
                    return RTFResCode.ecOK;
                case RDS.rdsPnText:
                    _pnTextRawBytes.Add((byte)ch);
                    return RTFResCode.ecOK;
                case RDS.rdsListTable:
                    return RTFResCode.ecOK;
                case RDS.rdsListTableList:
                    return RTFResCode.ecOK;
                case RDS.rdsPicture:
                    // In binary mode the picture bytes arrive here one at a time and are written
                    // to the picture stream as they are. Hex picture data goes through BurstRead
                    // instead.
                    if (m_floatingPict == null || m_floatingPict.m_stream == null)
                        throw new Exception();
                    m_floatingPict.m_stream.WriteByte((byte) ch);
                    return RTFResCode.ecOK;
                case RDS.rdsField:
                    return RTFResCode.ecOK;
                case RDS.rdsFieldIntruction:
                    m_fieldInstruction.Append(ch);
                    return RTFResCode.ecOK;
                default:
                    return RTFResCode.ecOK;
            }
        }

        /// <summary>
        /// Resets the character format, then applies the character format of the current stylesheet
        /// entry when a stylesheet has been read. This means the plain-text property falls back to
        /// the style's character formatting instead of bare defaults.
        /// </summary>
        private void ResetCharacterProperties()
        {
			m_chp.Reset();
			if (m_styleEntries != null && m_styleEntries.Count > 0)
			{
				RTFStyleEntry entry = (RTFStyleEntry) m_styleEntries[m_curStyleEntryIndex];
				entry.m_pap.m_chp.CopyTo(m_chp);
			}
			SetChpDirty();
        }

        /// <summary>
        /// Resets only the paragraph format. Unlike the character reset, it does not apply the
        /// current style again.
        /// </summary>
        private void ResetParagraphProperties()
        {
			m_pap.Reset();
            SetPapDirty();
        }

		/// <summary>
		/// Has no body, so the section-reset property leaves m_sep as it is.
		/// </summary>
		private static void ResetSectionProperties()
        {
        }

        private void SetChpDirty()
        {
            m_bChpDirty = true;
        }

        private void SetPapDirty()
        {
            m_bPapDirty = true;
        }

        /// <summary>
        /// Ends a table that was started when output arrives while no row is open. The target then
        /// gets ExternalTableEnd before the first content that follows the table. Characters,
        /// pictures and paragraph ends all call this first.
        /// </summary>
        private void BeforeOutput()
        {
            if(m_bInTable == false && m_bTableStarted)
            {
                m_bTableStarted = false;
                m_target.ExternalTableEnd();
            }
        }
        /// <summary>
        /// Syncs the paragraph format and then the character format, each only if it changed, and
        /// then inserts one character. A run of plain text with no formatting change therefore
        /// costs one insert per character and no extra syncs.
        /// </summary>
        private RTFResCode ecPrintChar(char ch)
        {
            BeforeOutput();
            if (m_bPapDirty)
            {
                m_target.SyncParaFormat(m_pap);
                m_bPapDirty = false;
            }
            if (m_bChpDirty)
            {
                m_target.SyncCharFormat(m_chp);
                m_bChpDirty = false;
            }
            m_target.ExternalInsertChar(ch);
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Snapshot of the parse state taken at each '{'. Its CharFormat and ParaFormat are
        /// separate objects filled with CopyTo on push and copied back on pop. The Unicode-skip
        /// flag and the skip-if-unknown flag are not part of it.
        /// </summary>
        internal class RTFState
        {
            internal SEP m_sep;
			internal RDS m_destinationState;
			internal RIS m_internalState;
			internal int m_fontIndex;
			internal int m_unicodeSkipCharCount;
			internal int m_lang;
			internal bool m_righttoleft;

            internal CharFormat m_chp = new CharFormat();
            internal ParaFormat m_pap = new ParaFormat();
        }

        /// <summary>
        /// Saves the current state and raises the group depth. It never fails, because the stack
        /// grows as needed.
        /// </summary>
        private RTFResCode ecPushRtfState()
        {
            RTFState rtfState = new RTFState();
            m_chp.CopyTo(rtfState.m_chp);
            m_pap.CopyTo(rtfState.m_pap);
            rtfState.m_sep = m_sep;
            rtfState.m_destinationState = m_destinationState;
            rtfState.m_internalState = m_ris;
            rtfState.m_fontIndex = m_curFontEntryIndex;
            rtfState.m_unicodeSkipCharCount = m_curUnicodeSkipCount;
			rtfState.m_lang = m_currentLang;
			rtfState.m_righttoleft = m_curRightToLeft;
            m_stateStack.Push(rtfState);
            m_cGroup++;
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Restores the state saved by the matching '{'. An extra '}' with an empty stack is
        /// ignored, and the depth is left unchanged. Both formats are marked dirty, so the next
        /// output syncs them again even if nothing differs.
        /// </summary>
        private RTFResCode ecPopRtfState()
        {
            if (m_stateStack.Count == 0)		// more } than {  Let this slide.
                return RTFResCode.ecOK;

            RTFState rtfState = (RTFState) m_stateStack.Pop();
            rtfState.m_chp.CopyTo(m_chp);
            rtfState.m_pap.CopyTo(m_pap);
            m_sep = rtfState.m_sep;
            SetChpDirty();
            SetPapDirty();

            // End-of-destination work runs only when the destination actually changes, so nested
            // groups inside a font table do not trigger a transfer, while the '}' that closes the
            // table does. It runs after the formats are restored, so pictures and numbering texts
            // use the enclosing group's m_chp and m_pap.
            if (m_destinationState != rtfState.m_destinationState)
            {
                RTFResCode ec = ecEndGroupAction(m_destinationState);
                if ((int) ec != 0)
                    return ec;
            }
            m_destinationState = rtfState.m_destinationState;
            m_ris = rtfState.m_internalState;
            m_curFontEntryIndex = rtfState.m_fontIndex;
            m_curUnicodeSkipCount = rtfState.m_unicodeSkipCharCount;
			m_currentLang = rtfState.m_lang;
			m_curRightToLeft = rtfState.m_righttoleft;

			// Leaving any group ends Unicode fallback skipping and skip-if-unknown mode, whatever
			// their state was at the '{'.
			m_bSkipAnsi = false;
            m_cGroup--;
            m_fSkipDestIfUnk = false;

			return RTFResCode.ecOK;
		}

        /// <summary>
        /// Builds the exception message from a resource string plus the code's enum name. An
        /// unknown font index uses a different resource string from every other code.
        /// </summary>
        private void ThrowRTFException(RTFResCode ec)
        {
            if (ec == RTFResCode.ecUnknownFontIndex)
                throw new RichTextException (GrapeCity.QuaveRen.Resources.RTFDecoderException3 + ec.ToString());
			throw new RichTextException (GrapeCity.QuaveRen.Resources.RTFDecoderException2 + ec.ToString());
		}

        /// <summary>
        /// Resets reading mode, destination, group depth, lead-byte, Unicode-skip and table-start
        /// state, and creates empty font and color tables with their maps, along with fresh
        /// formats. It runs at the start of each Decode before any character is read.
        /// </summary>
        private void InitDecode()
        {
			m_bRTFKeywordParsed = false;

			m_fSkipDestIfUnk = false;
			m_cGroup = 0;
			m_destinationState = RDS.rdsNorm;
			m_ris = RIS.risNorm;

			m_bLeadByteProcessing = false;

            m_unicodeCP = 0;
            // -1 marks that no skip count was given, so the first Unicode keyword works one out
            // from the character's UTF-16 length.
            m_curUnicodeSkipCount = -1;

			m_floatingRed = -1;
			m_floatingGreen = -1;
			m_floatingBlue = -1;

			m_floatingPict = null;

			m_bPapDirty = false;
			m_bChpDirty = false;

			m_bSkipAnsi = false;

			m_bInTable = false;
			m_bTableStarted = false;

			m_colorMap = new System.Collections.Hashtable();
			m_fontMap = new System.Collections.Hashtable();
			m_ownerFontMap = new System.Collections.Hashtable();
			m_fontTable = new System.Collections.ArrayList();
			m_colorTable = new System.Collections.ArrayList();

			m_chp = new CharFormat();
			m_pap = new ParaFormat();
		}

        /// <summary>
        /// Returns the next character and advances m_dataStrPos in both modes. In stream mode each
        /// byte becomes the char with the same value, from 0 to 255. It does not check for end of
        /// input, so the callers test EOF first where it matters.
        /// </summary>
        private char getc()
        {
            if (m_dataStream == null)
            {
                return m_dataStr[m_dataStrPos++];
            }
            
            m_dataStrPos++;
            return (char) m_dataStream.ReadByte();
		}

        /// <summary>
        /// Steps back one character. In stream mode the stream must support Seek.
        /// </summary>
        private void ungetc()
        {
            m_dataStrPos--;
            if (m_dataStream != null)
                m_dataStream.Seek(-1, SeekOrigin.Current);
        }

        /// <summary>
        /// Reports true when there is no source at all. In stream mode it compares the consumed
        /// count with the length cached by Decode, so every read must also advance m_dataStrPos,
        /// which BurstRead does by adding the count of bytes it transferred.
        /// </summary>
        private bool EOF()
        {
            if (m_dataStream == null)
            {
                if (m_dataStr != null)
                    return m_dataStrPos >= m_dataStr.Length;
                return true;
            }
            return m_dataStrPos >= m_cachedStreamLen;
		}
		#endregion


        /// <summary>
        /// Decodes RTF held in a string. Each char is handled as a raw character, so \'hh escapes
        /// and font decoding treat char values below 256 as bytes.
        /// </summary>
        public void Decode(string str, ITextDecodeEvents target)
        {
			m_dataStream = null;
			m_dataStr = str;
			m_dataStrPos = 0;
			InternalDecode(target);
		}

        /// <summary>
        /// Decodes RTF read from a stream. The stream's Length is read once up front, and ungetc
        /// and the hex reader seek backwards, so the stream must support both Length and Seek.
        /// </summary>
        public void Decode(System.IO.Stream  dataStream, ITextDecodeEvents target)
        {
            m_dataStream = dataStream;
            m_cachedStreamLen = m_dataStream.Length;
            m_dataStr = null;
            m_dataStrPos = 0;
			InternalDecode(target);
		}

	    /// <summary>
	    /// Main loop. Braces manage groups, a backslash starts a control word, and NUL, CR and LF
	    /// are ignored. Other characters are handled according to the reading mode. localVal and
	    /// halfsDecoded build hex bytes outside pictures from two digits each.
	    /// </summary>
	    private void InternalDecode(ITextDecodeEvents target)
	    {
	        int halfsDecoded = 2;
	        int localVal = 0;

	        InitDecode();
	        m_target = target;


			while (!EOF())
			{
				// Get a character
				char ch = getc();
				if (m_cGroup < 0)
					ThrowRTFException(RTFResCode.ecStackUnderflow);
				// Binary bytes skip the brace and backslash handling completely, so a '{' or '\\'
				// inside binary data is counted as data.
				if (m_ris == RIS.risBin)
				{
					RTFResCode ec = ecParseChar(ch);
					if (ec != 0)
						ThrowRTFException(ec);
					continue;
				}

				switch (ch)
				{
					case '{':
						RTFResCode ec = ecPushRtfState();
						if (ec != 0)
							ThrowRTFException(ec);
						break;
					case '}':
						ec = ecPopRtfState();
						if (ec != 0)
							ThrowRTFException(ec);
						break;
					case '\\':
						// While an unknown destination is skipped, an escaped '{', '}' or '\\' is
						// used up as a pair, so it cannot change the depth. Otherwise only the
						// backslash is dropped, and the letters that follow reach the default
						// branch, which discards them.
						if (m_fSkipDestIfUnk)
						{
							if (EOF()) break;

							char chNext = getc();
							if (chNext == '{' || chNext=='}' || chNext=='\\')
								break;

							ungetc();
							break;
						}
						ec = ecParseRtfKeyword();
						if (ec != 0)
						{
							// End of file during a keyword, or a second version keyword, ends the
							// loop and counts as closing one group, which the integrity check then
							// sees.
							if (ec == RTFResCode.ecEndOfFile)
							{
								m_cGroup--;
								goto done;
							}
							ThrowRTFException(ec);
						}
						break;
					case '\0':
					case '\r':
					case '\n':
						break;
					default:
						// Plain text is dropped while an unknown destination is being skipped.
						if (m_fSkipDestIfUnk)
							break;
						if (m_ris == RIS.risNorm)
						{
							ec = ecParseChar(ch);
							if (ec != 0)
								ThrowRTFException(ec);
						}
						else
						{
							if (m_ris != RIS.risHex)
								ThrowRTFException(RTFResCode.ecInvalidHex);
							// Picture hex data is handed to BurstRead in one piece. The current
							// digit is pushed back first so the hex reader sees it, and BurstRead
							// advances the position past every character it used.
							if(m_destinationState == RDS.rdsPicture)
							{
								ungetc();
								RTFResCode tmpec = BurstRead();
								if (tmpec != 0)
									ThrowRTFException(tmpec);
							}
							else
							{
								// Outside pictures two digits form one byte. For example, '4' and
								// then '1' give localVal 4, then (4<<4)+1 = 0x41, and ecParseChar
								// receives 'A'. Any character that is not a hex digit throws
								// ecInvalidHex.
								localVal <<= 4;
								if (char.IsDigit(ch))
									localVal += ch - '0';
								else
								{
									if (char.IsLower(ch))
									{
										if (ch < 'a' || ch > 'f')
											ThrowRTFException(RTFResCode.ecInvalidHex);
										localVal += 10 + ch - 'a';
									}
									else
									{
										if (ch < 'A' || ch > 'F')
											ThrowRTFException(RTFResCode.ecInvalidHex);
										localVal += 10 + ch - 'A';
									}
								}
								halfsDecoded--;
								if (halfsDecoded == 0)
								{
									ec = ecParseChar((char)localVal);
									if (ec != 0)
										ThrowRTFException(ec);
									halfsDecoded = 2;
									localVal = 0;
								}
							}
						}
						break;
				} // switch
			} // while
			done:
			if (m_bCheckIntegrity)
			{
				if (m_cGroup < 0)
					ThrowRTFException(RTFResCode.ecStackUnderflow);
				if (m_cGroup > 0)
					ThrowRTFException(RTFResCode.ecUnmatchedBrace);
			}
		}

        /// <summary>
        /// ASCII-only checks used while scanning control words. The first character of a control
        /// word is tested with char.IsLetterOrDigit instead.
        /// </summary>
        private static bool IsLetter(char ch)
        {
            return (ch >= 'a' && ch<='z') || (ch >= 'A' && ch <= 'Z');
        }

        private static bool IsDigit(char ch)
        {
            return (ch >= '0' && ch <= '9');
        }

        /// <summary>
        /// Decodes collected numbering-text bytes with the code page of m_curFontEntry, which is
        /// the last font table entry created. A symbol charset gives 1252, DEFAULT_CHARSET gives
        /// m_unicodeCP, and a mapped value of 1 also becomes 1252. m_curFontEntry must be set
        /// before this is called.
        /// </summary>
        private string GetEncodingString(System.Collections.Generic.List<byte> data)
        {
            int cp = 0;
            if (m_curFontEntry.charSet == SYMBOL_CHARSET)
                cp = 1252;
            else
            {
                cp = (m_curFontEntry.charSet == DEFAULT_CHARSET) ? m_unicodeCP : GetCodePageFromCharSet(m_curFontEntry.charSet);
                if (cp == 1)
                    cp = 1252;
            }

            var  mapping = Encoding.GetEncoding(cp);
            return mapping.GetString(data.ToArray());
        }

        /// <summary>
        /// Raw byte buffers for the font name and the three numbering texts. They are filled as
        /// characters or \'hh bytes arrive and cleared after they are decoded.
        /// </summary>
        private readonly System.Collections.Generic.List<byte> _fontNameRawBytes = new System.Collections.Generic.List<byte>();
        private readonly System.Collections.Generic.List<byte> _pnTextbRawBytes = new System.Collections.Generic.List<byte>();
        private readonly System.Collections.Generic.List<byte> _pnTextaRawBytes = new System.Collections.Generic.List<byte>();
        private readonly System.Collections.Generic.List<byte> _pnTextRawBytes = new System.Collections.Generic.List<byte>();

        /// <summary>
        /// Reads what follows a backslash. A control symbol returns at once. A control word is made
        /// of ASCII letters followed by an optional signed number. A space after it is consumed,
        /// and any other delimiter is pushed back for the main loop. For example, "fs24 " gives
        /// keyword "fs", parameter 24 and fParam true, and "fi-360" gives -360.
        /// </summary>
        private RTFResCode ecParseRtfKeyword()
        {
			bool fParam = false;
			bool fNeg = false;
			int param = 0;
			char ch;

			m_curKeywordIndex++;
            int keywordIndex = m_curKeywordIndex;

            StringBuilder szKeyword = new StringBuilder();
			StringBuilder szParameter = new StringBuilder();

            if (EOF()) return RTFResCode.ecEndOfFile;
            ch = getc();
            if (!char.IsLetterOrDigit(ch))
            {
                // a control symbol; no delimiter.
                if (ch == '*')
                {
                    char ch2 = getc();
                    if (ch2 == '\\')
                    {
                        ch = getc();
                        szKeyword.Append("*\\");
                    }
                    else
                    {
                        ungetc();
                        return ecTranslateKeyword(ch.ToString(), 0, fParam);
                    }
                }
                else
                {
                    return ecTranslateKeyword(ch.ToString(), 0, fParam);
                }
            }

            // a control word - keyword - stop when you see a digit
            while (!EOF() && IsLetter(ch))
            {
                szKeyword.Append(ch);
                ch = getc();
            }

			if (ch == '-') 
			{
				fNeg = true;
				if (EOF()) return RTFResCode.ecEndOfFile;
					ch = getc();
			}					

			if (IsDigit(ch))
			{
				fParam = true;      // a digit after the control means we have a parameter
				// Old RichEdit control ignores more than 15 digits.
				while (IsDigit(ch))
				{
					szParameter.Append(ch);
					ch = getc();
				}

                // A parameter of 16 or more digits becomes 0. So does one that overflows Int32,
                // because the caught exception leaves param at 0; for example, "li99999999999"
                // gives 0.
                try
                {
                    if (szParameter.ToString().Length < 16)
                    {
                        param = Convert.ToInt32(szParameter.ToString());
                        if (fNeg)
                            param = -param;
                    }
                    else
                        param = 0;
                }
                catch (Exception) 
                {}
                finally{}
                
			}

			// The single space that ends a control word belongs to the control word, so it is
			// consumed. Any other delimiter is pushed back so the main loop reads it.
			if (ch != ' ')
				ungetc();

			return ecTranslateKeyword(szKeyword.ToString(), param, fParam);
		}

        /// <summary>
        /// Routes a parsed keyword to its handler. The \' symbol reads a hex byte. Starred
        /// destinations and the numbering text keywords go straight to the general lookup. Special
        /// destinations get their own parsers. Everything else goes through RTFKeywords.Lookup by
        /// keyword type.
        /// </summary>
        private RTFResCode ecTranslateKeyword(string szKeyword, int param, bool fParam)
        {
			if (szKeyword.Length == 0)
				return RTFResCode.ecOK;

			// if keyword starts with '\''
			if (szKeyword[0] == '\'')
			{
                if (EOF()) return RTFResCode.ecHexCharError;
				
				// Reads two hex digits and skips any CR or LF before each one, so "\\'4" followed
				// by a line break and then "1" still gives 0x41. Digits that cannot be parsed
				// return ecHexCharError, which stops decoding.
				char ch = getc();

				while (ch == 0x0d || ch == 0x0a)
					ch = getc();

                if (EOF()) return RTFResCode.ecHexCharError;

				char ch2 = getc();

				while (ch2 == 0x0d || ch2 == 0x0a)
					ch2 = getc();

                string szTempStr = new string(new char[] { ch, ch2 });

                try
                {
                    ch = (char)short.Parse(szTempStr, System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture);
				}
                catch (System.Exception) 
                {
                    return RTFResCode.ecHexCharError;
                }
				bool fNeedTwoChars = false;
				// Inside a font name or numbering text the byte is stored raw and decoded later,
				// so the lead-byte and Unicode-skip rules below do not apply to it.
				if (m_destinationState == RDS.rdsFontTable)
				{
                    _fontNameRawBytes.Add((byte)ch);
				    return RTFResCode.ecOK;
				}

				if (m_destinationState == RDS.rdsPnTxtb)
				{
                    _pnTextbRawBytes.Add((byte)ch);
				    return RTFResCode.ecOK;
				}
				if (m_destinationState == RDS.rdsPnTxta)
				{
                    _pnTextaRawBytes.Add((byte)ch);
				    return RTFResCode.ecOK;
                }
				if (m_destinationState == RDS.rdsPnText)
				{
                    _pnTextRawBytes.Add((byte)ch);
				    return RTFResCode.ecOK;
				}


                if (m_bSkipAnsi && m_curUnicodeSkipCount > 0)
                {
                    m_curUniSkipPos++;
                    if (m_curUniSkipPos == m_curUnicodeSkipCount)
                        m_bSkipAnsi = false;
                    return RTFResCode.ecOK;
                    
                }

                // A pending lead byte is decoded together with this byte in _doubleBytesCodePage.
                // A single resulting character is passed to ecParseChar, which skips font decoding
                // because the lead flag is still set. Any other result passes the raw byte on.
                if (m_bLeadByteProcessing)
                {
                    byte[]  str = new byte[3];

                    if (m_bLeadByteProcessing)
                    {
                        str[0] = m_leadByte;
                        str[1] = (byte) ch;
                        Encoding mapping = Encoding.GetEncoding(_doubleBytesCodePage);
                        char[] array2 = mapping.GetChars(str, 0, 2);

                        if (array2.Length == 1)
                        {
                            return ecParseChar(array2[0]);
                        }
					}
				}
                else if (IsLeadByte(ch))
                {
                    m_leadByte = (byte) ch;
                    m_bLeadByteProcessing = true;
                    return RTFResCode.ecOK;
                }

                if (fNeedTwoChars)
					return ecPrintChar(ch);
				else
					return ecParseChar(ch);
			}

			// Identify Destination which begin with a star.
		    if (szKeyword[0] == '*' || szKeyword == "pntxtb"  ||  szKeyword == "pntxta")
		    {
		        // The special case is below.
		        if (szKeyword.Length > 2)
		        {
                    string szPn = szKeyword.Substring(2);
                    if (szPn == "pn")
                        szKeyword = szPn;
				}
		    }
		    else
		    {
		        // Save parsing cycles in special case
				switch (m_destinationState)
				{
					case RDS.rdsColorTable:
						return ecParseColorTableKeyword(szKeyword, param, fParam);
					case RDS.rdsFontTable:
                        RTFKeywords.KeywordItem kwdTmp = default(RTFKeywords.KeywordItem);
                        if (!RTFKeywords.Lookup(szKeyword, ref kwdTmp) || kwdTmp.m_type != KeywordType.kwdDest)
						    return ecParseFontTableKeyword(szKeyword, param, fParam);
                        
                        break;
					case RDS.rdsStyleSheet:
						return ecParseStyleSheetKeyword(szKeyword, param, fParam);
					case RDS.rdsPicture:
						return ecParsePicture(szKeyword, param, fParam);
					case RDS.rdsListTable:
					case RDS.rdsListTableList:
						return ecParseListTableKeyword(szKeyword, param, fParam);
					case RDS.rdsPn:
						return ecParsePnKeyword(szKeyword, param, fParam);
					case RDS.rdsPnText:
						return ecParsePnTextKeyword(szKeyword, param, fParam);
				}
			}

            RTFKeywords.KeywordItem keywordItem = default(RTFKeywords.KeywordItem);
            // An unknown starred keyword starts skipping its whole group. An unknown plain keyword
            // is simply ignored.
            if (!RTFKeywords.Lookup(szKeyword, ref keywordItem))
            {
				if (szKeyword[0] == '*')
					{
						m_destinationState = RDS.rdsSkip;
					m_fSkipDestIfUnk = true;
					}
					return RTFResCode.ecOK;
				}
					
				// A keyword that is found in the table ends skip-if-unknown mode, even while the
				// destination is still being skipped.
				m_fSkipDestIfUnk = false;
				switch (keywordItem.m_type)
				{
					case KeywordType.kwdProp:
						// A constant-valued property with no parameter uses its table value. The
						// item is also kept in m_keyWordItem, because the table spacing and
						// padding cases read its m_paramValue to pick a side.
						if (keywordItem.m_bIsConst && fParam == false)
							param = keywordItem.m_paramValue;
                      m_keyWordItem = keywordItem;

                    	return ecApplyPropChange(keywordItem.m_id, param);
					case KeywordType.kwdChar:
						// Character keywords go through ecParseChar, so skipping and destination
						// rules apply to them. Wide character keywords are printed directly.
						return ecParseChar(Convert.ToChar(keywordItem.m_paramValue));
					case KeywordType.kwdCharW:
						return ecPrintChar(Convert.ToChar(keywordItem.m_paramValue));
					case KeywordType.kwdDest:
						return ecChangeDest(keywordItem.m_id);
					case KeywordType.kwdSpec:
                        // The byte count must be set before ecParseSpecialKeyword switches to
                        // binary mode, since ecParseChar counts it down from the next byte on.
                        if (keywordItem.m_id == IPROP.ipfnBin)
                            cbBin = param;
                        return ecParseSpecialKeyword(ref keywordItem);
                    case KeywordType.kwdGlobal:
						switch (keywordItem.m_id)
						{
							case IPROP.iGlobalRTFVersion:
								if (m_bRTFKeywordParsed)
									return RTFResCode.ecEndOfFile;
								m_bRTFKeywordParsed = true;
								m_rtfVersion = param;
								break;
							case IPROP.iGlobalCharset0:
							case IPROP.iGlobalCharset1:
							case IPROP.iGlobalCharset2:
							case IPROP.iGlobalCharset3:	
								// The four charset keywords are consecutive IPROP values, so their
								// offset from iGlobalCharset0 gives 0 to 3.
								m_characterSet = (int) keywordItem.m_id - (int) IPROP.iGlobalCharset0;
								break;
							case IPROP.iGlobalUnicodeCP:
								m_unicodeCP = param;
								break;
							case IPROP.iGlobalDefaultFont:
								m_defaultFontIndex = param;
								break;
							case IPROP.iGlobalDefaultLang:
								m_defaultLanguage = param;
								m_currentLang = param;
								break;
							case IPROP.iGlobalDefaultTabWidth:
								m_defaultTabWidth = param;
                                if(m_target != null)
                                    m_target.SetDefaultTabWidth(m_defaultTabWidth);
								break;
						}
						return RTFResCode.ecOK;
					default:
						return RTFResCode.ecBadTable;
				}
		}

        /// <summary>
        /// Changes the destination for the rest of the current group. Inside a skipped group it
        /// does nothing, so nested destinations stay skipped. Opening a color table resets only the
        /// red component, and opening a stylesheet clears the style list and map. Any unhandled
        /// destination is skipped.
        /// </summary>
        private RTFResCode ecChangeDest(IPROP propID)
        {
			if (m_destinationState == RDS.rdsSkip)
				return RTFResCode.ecOK;
			switch (propID)
			{
				case IPROP.idestPict:
					m_destinationState = RDS.rdsPicture;
					m_floatingPict = new PictInfo();
					if (m_floatingPict == null)
						return RTFResCode.ecOutOfMemory;
					m_floatingPict.m_stream = new MemoryStream();
					if (m_floatingPict.m_stream == null)
						return RTFResCode.ecOutOfMemory;
					break;
				case IPROP.idestFontTable:
					m_destinationState = RDS.rdsFontTable;
					break;
				case IPROP.idestColorTable:
					m_destinationState = RDS.rdsColorTable;
					m_floatingRed = -1;
					break;
				case IPROP.idestStyleSheet:
					m_destinationState = RDS.rdsStyleSheet;
					m_curStyleEntryIndex = 0;
					m_styleEntries = new System.Collections.ArrayList();
					m_styleMap.Clear();
					m_floatingStyle = new RTFStyleEntry();
					m_floatingStyle.m_id = 0;
					break;
				case IPROP.idestPn:
					m_pap.m_bulletFormat.pn = true;
					m_destinationState = RDS.rdsPn;
					break;
				case IPROP.idestPnText:
					m_destinationState = RDS.rdsPnText;
					break;
				case IPROP.idestPnTxtb:
					m_destinationState = RDS.rdsPnTxtb;
					break;
				case IPROP.idestPnTxta:
					m_destinationState = RDS.rdsPnTxta;
					break;
				case IPROP.idestField:
					m_destinationState = RDS.rdsField;
					break;
				case IPROP.idestFieldInstruction:
					m_destinationState = RDS.rdsFieldIntruction;
					break;
				case IPROP.idestFieldResult:
					m_destinationState = RDS.rdsFieldResult;
					break;
				default:
					m_destinationState = RDS.rdsSkip;
					break;
			}

			return RTFResCode.ecOK;
		}

        /// <summary>
        /// Applies a property to the live document formats.
        /// </summary>
        private RTFResCode ecApplyPropChange(IPROP iprop, int val)
        {
			return ecApplyPropChangeEx(m_pap, m_chp, iprop, val);
		}

        /// <summary>
        /// Applies a property to the style being defined in the stylesheet, through its paragraph
        /// format and that format's character format. Table, section and target-level cases still
        /// act on the shared fields.
        /// </summary>
        private RTFResCode ecApplyStylePropChange(IPROP iprop, int val)
        {
			return ecApplyPropChangeEx(m_floatingStyle.m_pap, m_floatingStyle.m_pap.m_chp, iprop, val);
		}

        /// <summary>
        /// One switch holds every property keyword: character and paragraph formatting, list
        /// numbering, section values, page setup sent to the target, and table row and cell
        /// construction. Nothing happens while a destination is skipped. Most cases mark the
        /// affected format dirty so the change reaches the target with the next output.
        /// </summary>
        private RTFResCode ecApplyPropChangeEx(ParaFormat pap, CharFormat chp, IPROP iprop, int val)
        {
			if (m_destinationState == RDS.rdsSkip) // If we're skipping text,
				return RTFResCode.ecOK; // Don't do anything

			switch (iprop)
			{
                case IPROP.ipropBold:
                    // A value of 1 turns bold on, and any other value turns it off. \b0 therefore
                    // always clears bold.
                    if (val == 1)
                        chp.bBold = true;
                    else
                        chp.bBold = false;
                    SetChpDirty();
                    break;
                case IPROP.ipropItalic:
                    if(val == 1)
                        chp.bItalic = true;
                    else
                        chp.bItalic = false;
                    SetChpDirty();
                    break;
                case IPROP.ipropTextColor:
                    // Color index 0 is stored as 0 without using the map. Other indexes go through
                    // m_colorMap, so with a map entry of 2 to 5, a text color of 2 is stored as 5.
                    // An index that is not in the map returns ecUnknownColorIndex, and decoding
                    // stops.
                    if (val == 0)
                    {
                        chp.textColor = 0;
                    }
                    else
                    {
                        if (m_colorMap.ContainsKey((short)val) == false)
                            return RTFResCode.ecUnknownColorIndex;
                        chp.textColor = (short)m_colorMap[(short)val];
                    }
                    SetChpDirty();
                    break;
                case IPROP.ipropBackColor:
                    if (val == 0)
                    {
                        chp.backColor = 0;
                    }
                    else
                    {
                        if (m_colorMap.ContainsKey((short)val) == false)
                            return RTFResCode.ecUnknownColorIndex;
                        chp.backColor = (short) m_colorMap[(short) val];
                    }
                    SetChpDirty();
                    break;
                // Hidden, deleted-revision and protect each flip their flag whenever the property
                // appears. The parameter is not read.
                case IPROP.ipropHidden:
                    chp.bHidden = !chp.bHidden;
                    SetChpDirty();
                    break;
                case IPROP.ipropRevDeleted:
                    chp.bRMarkDel = !chp.bRMarkDel;
                    SetChpDirty();
                    break;
                case IPROP.ipropProtect:
                    chp.bProtect = !chp.bProtect;
                    SetChpDirty();
                    break;
                case IPROP.ipropStrike:
                    // For strike, a value of 1 flips the flag, and any other value turns it off.
                    if (val == 1)
                        chp.bStrike = !chp.bStrike;
                    else
                        chp.bStrike = false;
                    SetChpDirty();
                    break;
                case IPROP.ipropSubscript:
                    chp.supersubscript = 2;
                    SetChpDirty();
                    break;
                case IPROP.ipropSuperscript:
                    chp.supersubscript = 1;
                    SetChpDirty();
                    break;
                case IPROP.ipropNosubsuper:
                    chp.supersubscript = 0;
                    SetChpDirty();
                    break;
                case IPROP.ipropVPositionUp:
                    // The raise amount is halved and the lower amount is negated, so a value of 6
                    // gives 3 for VPositionUp and -6 for VPositionDown.
                    chp.vPosition = val / 2;
                    SetChpDirty();
                    break;
                case IPROP.ipropVPositionDown:
                    chp.vPosition = -val;
                    SetChpDirty();
                    break;
                case IPROP.ipropDefLangFe:
                    m_deflangfe = val;
                    break;
                case IPROP.ipropSkipAnsi:
                    // Sets how many fallback characters each following Unicode keyword skips.
                    // Because the count is saved per group, it applies only within the current
                    // group.
                    m_curUnicodeSkipCount = val;
                    m_curUniSkipPos = 0;
                    break;
                case IPROP.ipropUnicode:
                    // The parameter is masked to 16 bits, so negative values become code units;
                    // for example, -4064 becomes 61472 (0xF020). The character is printed at once,
                    // and if no skip count is set, one is worked out as the UTF-16 byte count
                    // minus 1, which is 2 - 1 = 1.
                    ushort ch = (ushort)(val & 0xffff);
                    ecPrintChar(Convert.ToChar(ch));
                    if (m_curUnicodeSkipCount < 0)
                    {
                        char ch1 = Convert.ToChar(ch);
                        UnicodeEncoding uni = new UnicodeEncoding();
                        m_curUnicodeSkipCount = uni.GetByteCount(ch1.ToString()) - 1;
                    }
                    m_curUniSkipPos = 0;
                    m_bSkipAnsi = true;
                    break;
                case IPROP.ipropUnderline:
                    chp.underlineStyle = (short) val;
                    SetChpDirty();
                    break;
                case IPROP.ipropFontSelect:
                    // Font selection needs both maps. m_ownerFontMap gives the position in
                    // m_fontTable, and m_fontMap gives the target's index, which is stored in the
                    // character format. A font number that is not in the font table returns
                    // ecUnknownFontIndex, and decoding stops.
                    if (m_ownerFontMap.ContainsKey(val) == false)
					{
						return RTFResCode.ecUnknownFontIndex;
                    }
					m_curFontEntryIndex = (int) m_ownerFontMap[val];
					if (m_fontMap.ContainsKey(val.ToString()) == false)
						return RTFResCode.ecUnknownFontIndex;
                    chp.iFontIndex = Convert.ToInt16(m_fontMap[val.ToString()]);
                    SetChpDirty();
                    break;
                case IPROP.ipropFontSize:
                    if(val == 0)
                        Console.WriteLine("");
                    chp.fontSizeH = (short) val;
                    SetChpDirty();
                    break;
                case IPROP.ipropCaps:
                    // For caps, a value of 2 flips the flag, 0 turns it off, and any other value
                    // turns it on.
                    if (val == 2)
                        chp.bCaps = !chp.bCaps;
                    else
                        chp.bCaps = (val == 0 ? false : true);
                    SetChpDirty();
                    break;
                case IPROP.ipropStyleIndex:
					// The style number is mapped to the target's index through m_styleMap, and an
					// unknown number gives 0. The character format held inside the paragraph
					// format then replaces the current character format.
					if( m_styleMap[val] != null )
						pap.styleIndex = (int) m_styleMap[val];
					else
						pap.styleIndex = 0;
					pap.m_chp.CopyTo(chp);
                    SetChpDirty();
                    SetPapDirty();
                    break;
                case IPROP.ipropPlain:
                    ResetCharacterProperties();
                    break;
                case IPROP.ipropPnLvl:
                    pap.m_bulletFormat.pnlevel = val;
                    SetPapDirty();
                    break;
                case IPROP.ipropPnLvlblt:
                    // Bullet, body and continue levels are stored as the fixed levels 11, 10 and
                    // 0. Ordinary levels keep their parameter.
                    pap.m_bulletFormat.pnlevel = 11; // @enum OBJECTTYPE | Level 1 for Bullet ventor.
                    SetPapDirty();
                    break;
                case IPROP.ipropPnLvlBody:
                    pap.m_bulletFormat.pnlevel = 10; // @enum OBJECTTYPE | Level 2 for like <note>
                    SetPapDirty();
                    break;
                case IPROP.ipropPnLvlCont:
                    pap.m_bulletFormat.pnlevel = 0; // Continue. this is NULL object.
                    SetPapDirty();
                    break;
                case IPROP.ipropPnIndent:
                    pap.m_bulletFormat.pnindent = val;
                    SetPapDirty();
                    break;
                case IPROP.ipropPnStart:
                    pap.m_bulletFormat.pnstart = val;
                    SetPapDirty();
                    break;
                case IPROP.ipropPnF:
					// Same two-map lookup as font selection, but it sets the numbering font
					// instead of the text font.
					if (m_ownerFontMap.ContainsKey(val) == false)
					{
						return RTFResCode.ecUnknownFontIndex;
					}
					m_curFontEntryIndex = (int) m_ownerFontMap[val];
					if (m_fontMap.ContainsKey(val.ToString()) == false)
						return RTFResCode.ecUnknownFontIndex;
                    pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16(m_fontMap[val.ToString()]);
                    SetPapDirty();
                    break;
                case IPROP.ipropPnFs:
                    pap.m_bulletFormat.m_pn_chp.fontSizeH = (short) val;
                    SetPapDirty();
                    break;
                case IPROP.ipropLeftInd:
                    pap.dxaLeft = val;
                    SetPapDirty();
                    break;
                case IPROP.ipropRightInd:
                    pap.dxaRight = val;
                    SetPapDirty();
                    break;
                case IPROP.ipropFirstInd:
                    pap.dxaFirst = val;
                    SetPapDirty();
                    break;
                case IPROP.ipropRightToLeft:
                    pap.righttoleft = (val == 0 ? false : true);
                    SetPapDirty();
                    break;
                case IPROP.ipropJust:
                    // Justification 6 is stored as 0. Every other value is cast to a byte as
                    // given.
                    if (val == 6) // Distributed Justification. Treated as Normal-Just.
                        val = 0;
                    if (val == 3)
                        val = 3;
                    pap.jc = (byte) val;
                    SetPapDirty();
                    break;
                case IPROP.ipropDOPKeepTogether:
                    // Tells the target to turn on widow control. The parameter is ignored.
                    if(m_target != null)
                        // compatability mode1
                        m_target.SetWidowCtrl(true);
                    else
				    {
				    }
                    break;
				case IPROP.ipropKeepTogether:
					pap.keeptogether = val;
					SetPapDirty();
					break;
				case IPROP.iAutoSpaceAlpha:
					pap.autospacealpha = 1;
					break;
				case IPROP.iAutoSpaceNum:
					pap.autospacenum = 1;
					break;
				case IPROP.ipropOverflowPunc:
					// These three properties are inverted: a value of 0 sets the flag, and any
					// other value clears it.
					pap.overflowpunc = (val==0 ? 1 : 0) != 0;
					SetPapDirty();
					break;
				case IPROP.ipropNoCWrap:
					pap.nowordbreak = (val==0 ? 1 : 0) != 0;
					SetPapDirty();
					break;
				case IPROP.ipropNoWWrap:
					pap.nowordwrap = (val==0 ? 1 : 0) != 0;
					SetPapDirty();
					break;
				case IPROP.ipropParFontAlignment:
					// never know how to process this parameter, skip
					pap.parfontAlignment = val;
					break;
				case IPROP.ipropSpaceBefore:
					pap.dyaBefore = val;
					SetPapDirty();
					break;
				case IPROP.ipropSpaceAfter:
					pap.dyaAfter = val;
					SetPapDirty();
					break;
				case IPROP.ipropLineSpacing:                     
					pap.lineSpacing.dyaLine = val;
					SetPapDirty();
					break;               
				case IPROP.ipropLineSpacingMult:
					pap.lineSpacing.fMultLinespace = (val == 0 ? false : true);
					SetPapDirty();
					break;
				case IPROP.ipropLang:
					// Language 0x40D sets both the current and the paragraph right-to-left flags.
					// Any other language clears only the current flag and leaves the paragraph's
					// flag as it was.
					pap.language = val;
					if (pap.language == 0x40D) 
					{
						m_curRightToLeft = true;
						pap.righttoleft = true;
					}
					else
						m_curRightToLeft = false;
					SetPapDirty();
					break;
				case IPROP.ipropTabKind:
					m_floatingTabKind = val;
					SetPapDirty();
					break;
				case IPROP.ipropTabLead:
					m_floatingTabLead = val;
					SetPapDirty();
					break;
				case IPROP.ipropTab:
				// Each tab stop adds its position and a descriptor byte made of kind | lead << 3,
				// so kind 1 with lead 2 gives 1 | 16 = 17. A bar tab forces kind 4. The pending
				// kind and lead go back to 0 for the next stop.
				case IPROP.ipropBarTab:
					// A pain- must to tab kind special for the bar tab.
                    if (iprop == IPROP.ipropBarTab)
						m_floatingTabKind = 4;
                    if(pap.dxTab == null)
                        pap.dxTab = new System.Collections.Generic.List<int>();
                    if(pap.tabDesc == null)
                        pap.tabDesc = new System.Collections.Generic.List<byte>();

                    pap.dxTab.Add(val);
                    pap.tabDesc.Add((byte)(m_floatingTabKind | (m_floatingTabLead << 3)));

					m_floatingTabKind = 0;
					m_floatingTabLead = 0;
					SetPapDirty();
					break;
				case IPROP.ipropPard:
					ResetParagraphProperties();
					break;
				case IPROP.ipropXaLeft:
					if(m_target != null)
						m_target.SetLeftMargin(val);
					else
					{
					}
					break;
				case IPROP.ipropXaRight:
					if(m_target != null)
						m_target.SetRightMargin(val);
					else
					{

					}
					break;
				case IPROP.ipropXaPage:
					if(m_target != null)
						m_target.SetPaperWidth(val);
					else
					{
					}
					break;
				case IPROP.ipropYaPage:
					if(m_target != null)
						m_target.SetPaperHeight(val);
					else
					{
					}
					break;
				case IPROP.ipropPgnX:
					m_sep.xaPgn = val;
					break;
				case IPROP.ipropPgnY:
					m_sep.yaPgn = val;
					break;
				case IPROP.ipropCols:
					m_sep.cCols = val;
					break;
				case IPROP.ipropSbk:
					m_sep.sbk = (SBK)val;
					break;
				case IPROP.ipropPgnFormat:
					m_sep.pgnFormat = (PGN)val;
					break;
				case IPROP.ipropSectd:
					ResetSectionProperties();
					break;
				case IPROP.ipropTRowStart:
                    // A row start opens the table if needed. If a row may be added, the current
                    // row object is sent and cell boundaries are enabled again, starting from a
                    // width of 0. A second row start before a row end turns off cell emission and
                    // starts fresh row and cell objects.
                    CheckIfTableStarted();

                    m_bInTable = false; // we are starting with the row
                    if (m_bCanAddRow)
                    {
                        m_target.ExternalInsertTableRow(m_Row);
                        m_bCanAddCell = true;
                        m_bCanAddRow = false;
                        prevXWidth = 0;
                    }
                    else
                        if (m_bCanAddCell)
                        {
                            m_bCanAddCell = false;
                            prevXWidth = 0;
                            m_Row = new WPTableRow();
                            m_Cell = new WPTableCell();
                        }
                    m_bInTrowd = true;
                    m_bPrevRowInsert = false;
					break;
				case IPROP.ipropInTable:
                    // After a row definition has ended, in-table text emits an empty row to the
                    // target. It does so at once if no cell has ended since, or, after a cell end,
                    // only when a new row is allowed.
                    CheckIfTableStarted();

                    m_bInTable = true; // we are in table
                    if (!m_bInTrowd && m_bInTable && !m_bPrevRowInsert)
                    {
                        m_target.ExternalInsertTableRow(null);
                        m_bCanAddRow = false;
                    }
                    if (!m_bInTrowd && m_bInTable && m_bPrevRowInsert)
                    {
                        m_bPrevRowInsert = false;
                        if (m_bCanAddRow)
                        {
                            m_target.ExternalInsertTableRow(null);
                            m_bCanAddCell = true;
                            m_bCanAddRow = false;
                            prevXWidth = 0;
                        }
                        else
                        {
                        }
                    }
					break;
				case IPROP.ipropTRowEnd:
                    // A row end allows the next row start to emit a row. It closes the row at the
                    // target and starts fresh row and cell objects for the next definition.
                    m_bCanAddRow = true;
                    m_bInTrowd = false;

                    CheckIfTableStarted();

                    m_bInTable = false;
				    m_Row = new WPTableRow();
                    m_Cell = new WPTableCell();
                    m_target.ExternalTableRowEnd();
					break;
				case IPROP.ipropCell:
                    // At a cell end the cell takes the paragraph justification and any waiting
                    // background color. The target must be a RichText for the alignment update, or
                    // the cast throws. cellIndex goes up at each emitted boundary and down at each
                    // cell end.
                    if (m_Cell != null)
                    {
                        m_Cell.TableCellInfo.jc = pap.jc;
                        if (cellBackColorIndex != -1)
                        {
                            m_Cell.BackColor = this.GetColorByIndex(cellBackColorIndex);
                            cellBackColorIndex = -1;
                        }
                        ((RichText)m_target).UpdateAlignmentForCell(m_Cell, cellIndex);
                    }

                    m_target.ExternalTableCellEnd();
                    cellIndex--;
                    m_bPrevRowInsert = true;
					break;
				case IPROP.ipropTableRowAutoFit:
					switch (val)
					{
						case 0:
							m_Row.TableRowInfo.m_bAutoFit = false;
							break;
						case 1:
							m_Row.TableRowInfo.m_bAutoFit = true;
							break;
					}
					break;
				case IPROP.ipropTRowSpacing:
					// Spacing values are in twips and are divided by 1440 to give inches, so 144
					// gives 0.1. The side comes from the keyword item's table value: 0 top, 1
					// bottom, 2 left, 3 right.
					if (m_keyWordItem.m_type == KeywordType.kwdProp)
					{
						nVal = new NumericUnit();
						nVal.Value = val;

						switch(m_keyWordItem.m_paramValue)
						{
							case 0:
								m_Row.CellSpacing.Top.Value = nVal.Value / 1440f;
								break;
							case 1:
								m_Row.CellSpacing.Bottom.Value = nVal.Value / 1440f;
								break;
							case 2:
								m_Row.CellSpacing.Left.Value = nVal.Value / 1440f;
								break;
							case 3:
								m_Row.CellSpacing.Right.Value = nVal.Value / 1440f;
								break;
						}
					}
					break;
				case IPROP.ipropTRowSpacingUnit:
					// For the unit keywords, 0 gives Auto, 3 gives Inches, and every other value
					// also gives Auto. The side is chosen by the keyword item's table value.
					if (m_keyWordItem.m_type == KeywordType.kwdProp)
					{
						switch (val)
						{
							case 0:
								valType = UnitType.Auto;
								break;
							case 3:
								valType = UnitType.Inches;
								break;
							default:
								valType = UnitType.Auto;
								break;
						}

						switch(m_keyWordItem.m_paramValue)
						{
							case 0:
								m_Row.CellSpacing.Top.Type = valType;
								break;
							case 1:
								m_Row.CellSpacing.Bottom.Type = valType;
								break;
							case 2:
								m_Row.CellSpacing.Left.Type = valType;
								break;
							case 3:
								m_Row.CellSpacing.Right.Type = valType;
								break;
						}
					}
					break;
				case IPROP.ipropTCellPadding:
					if (m_keyWordItem.m_type == KeywordType.kwdProp)
					{
						nVal = new NumericUnit();
						nVal.Value = val;

						// For cell padding values the side order is 0 left, 1 bottom, 2 top, 3
						// right. The unit case below uses 0 top, 1 bottom, 2 left, 3 right.
						switch(m_keyWordItem.m_paramValue)
						{
							case 0:
								m_Cell.Attributes.Padding.Left.Value = nVal.Value / 1440f;
								break;
							case 1:
								m_Cell.Attributes.Padding.Bottom.Value = nVal.Value / 1440f;
								break;
							case 2:
								m_Cell.Attributes.Padding.Top.Value = nVal.Value / 1440f;
								break;
							case 3:
								m_Cell.Attributes.Padding.Right.Value = nVal.Value / 1440f;
								break;
						}
					}
					break;
				case IPROP.ipropTCellPaddingUnit:
					if (m_keyWordItem.m_type == KeywordType.kwdProp)
					{
						switch (val)
						{
							case 0:
								valType = UnitType.Auto;
								break;
							case 3:
								valType = UnitType.Inches;
								break;
							default:
								valType = UnitType.Auto;
								break;
						}

						switch(m_keyWordItem.m_paramValue)
						{
							case 0:
								m_Cell.Attributes.Padding.Top.Type = valType;
								break;
							case 1:
								m_Cell.Attributes.Padding.Bottom.Type = valType;
								break;
							case 2:
								m_Cell.Attributes.Padding.Left.Type = valType;
								break;
							case 3:
								m_Cell.Attributes.Padding.Right.Type = valType;
								break;
						}
					}
					break;
				case IPROP.ipropTRowPadding:
					if (m_keyWordItem.m_type == KeywordType.kwdProp)
					{
						nVal = new NumericUnit();
						nVal.Value = val;

						switch(m_keyWordItem.m_paramValue)
						{
							case 0:
								m_Row.CellPadding.Top.Value = nVal.Value / 1440f;
								break;
							case 1:
								m_Row.CellPadding.Bottom.Value = nVal.Value / 1440f;
								break;
							case 2:
								m_Row.CellPadding.Left.Value = nVal.Value / 1440f;
								break;
							case 3:
								m_Row.CellPadding.Right.Value = nVal.Value / 1440f;
								break;
						}
					}
					break;
				case IPROP.ipropTRowPaddingUnit:
					if (m_keyWordItem.m_type == KeywordType.kwdProp)
					{
						switch (val)
						{
							case 0:
								valType = UnitType.Auto;
								break;
							case 3:
								valType = UnitType.Inches;
								break;
							default:
								valType = UnitType.Auto;
								break;
						}

						switch(m_keyWordItem.m_paramValue)
						{
							case 0:
								m_Row.CellPadding.Top.Type = valType;
								break;
							case 1:
								m_Row.CellPadding.Bottom.Type = valType;
								break;
							case 2:
								m_Row.CellPadding.Left.Type = valType;
								break;
							case 3:
								m_Row.CellPadding.Right.Type = valType;
								break;
						}
					}
					break;
				case IPROP.ipropTableRowGap:
					m_Row.TableRowInfo.m_columnGap = (short)val;
					break;
				case IPROP.ipropTableRowLeftOffset:
					m_Row.TableRowInfo.m_leftOffset = val;
					break;
				case IPROP.ipropCellNoWrap:
					m_Cell.TableCellInfo.bNoWrap = true;
					break;
				case IPROP.ipropCellFitText:
					m_Cell.TableCellInfo.bFitText = true;
					break;
                case IPROP.ipropCellX:
                    // A cell boundary gives the cell's right edge in twips, and the width is that
                    // edge minus the previous one. For example, edges 2000 and 5000 give widths of
                    // 2000 and 3000. A new cell object follows every boundary, so cell properties
                    // must come before their own boundary.
                    CheckIfTableStarted();

                    if (m_bCanAddCell)
                    {
                        m_Cell.TableCellInfo.xWidth = val;
                        nVal.Value = val - prevXWidth;
                        nVal.Type = UnitType.Twips;
                        prevXWidth = val;
                        m_Cell.Attributes.Width.Value = nVal.Value;
                        m_Cell.Attributes.Width.Type = UnitType.Twips;
                        m_target.ExternalInsertTableCell(m_Cell);
                        cellIndex++;
                    }
                    nVal = new NumericUnit();
				    m_Cell = new WPTableCell();
				    break;
				case IPROP.ipropPrefCellW:
                    // The preferred width is written to both the cell's preferred width and its
                    // attribute width.
                    nVal.Value = val;
					m_Cell.TableCellInfo.prefWidth.Value = nVal.Value;
                    m_Cell.Attributes.Width.Value = nVal.Value;
                    break;
				case IPROP.ipropPrefCellWUnit:
					// Units 0, 1 and any unknown value give Auto, and units 2 and 3 give Twips.
					// The attribute width and nVal take the same unit type.
					switch (val)
					{
						case 0:
                            m_Cell.TableCellInfo.prefWidth.Type = UnitType.Auto;
							break;
						case 1:
                            m_Cell.TableCellInfo.prefWidth.Type = UnitType.Auto;
							break;
						case 2:
                            m_Cell.TableCellInfo.prefWidth.Type = UnitType.Twips;
							break;
						case 3:
                            m_Cell.TableCellInfo.prefWidth.Type = UnitType.Twips;
							break;
						default:
                            m_Cell.TableCellInfo.prefWidth.Type = UnitType.Auto;
							break;
					}
                    m_Cell.Attributes.Width.Type = m_Cell.TableCellInfo.prefWidth.Type;
                    nVal.Type = m_Cell.TableCellInfo.prefWidth.Type;
				    break;
				case IPROP.ipropTableRowHeight:
					m_Row.TableRowInfo.m_height = val;
					break;
				case IPROP.ipropTableRowJustify:
					// 0 gives left, 1 right and 2 centered. Any other value leaves the row's
					// justification unchanged.
					switch (val)
					{
                        case 0 :
							m_Row.TableRowInfo.m_justify = (byte)TableRowJustify.trjLeft;
							break;
						case 2 :
							m_Row.TableRowInfo.m_justify = (byte)TableRowJustify.trjCentered;
							break;
						case 1 :
							m_Row.TableRowInfo.m_justify = (byte)TableRowJustify.trjRight;
							break;
					}
					break;
				case IPROP.ipropTableRowKeepTogether:
					m_Row.TableRowInfo.m_bKeepTogether = true;
					break;
				case IPROP.ipropTCellBorder:
				    // Chooses which side of the current cell the following border style, width and
				    // color apply to, and clears the row side so only the cell is affected. The
				    // row border-location case does the reverse.
				    tlbrRow = TopLeftBotRight.None;
					switch (val)
					{
						case 0:
                            tlbrCell = TopLeftBotRight.Top;
							break;
						case 1:
                            tlbrCell = TopLeftBotRight.Bottom;
							break;
						case 2:
                            tlbrCell = TopLeftBotRight.Left;
							break;
						case 3:
                            tlbrCell = TopLeftBotRight.Right;
							break;
						default :
                            tlbrCell = TopLeftBotRight.None;
							break;
					}
					break;
				case IPROP.ipropTableRowBorderLoc:
					tlbrCell = TopLeftBotRight.None;
					switch (val)
					{
						case 0:
							tlbrRow = TopLeftBotRight.Top;
							break;
						case 1:
							tlbrRow = TopLeftBotRight.Bottom;
							break;
						case 2:
							tlbrRow = TopLeftBotRight.Left;
							break;
						case 3:
							tlbrRow = TopLeftBotRight.Right;
							break;
						default :
							tlbrRow = TopLeftBotRight.None;
							break;
					}
					break;
				case IPROP.ipropBorderStyle:
					// Each RTF border style number becomes the nearest BorderLineStyle, and many
					// of them become Solid. Numbers that are not listed, such as 17, give None.
					// The style then goes to whichever cell or row side was chosen last.
					switch (val)
					{
						case 0: //@enum SINGLE
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 1: // DOUBLEWAVE
							borderLineStyle = BorderLineStyle.ThickDouble;
							break;
						case 2: //DOUBLE
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 3: //DASH DOT STROKED
							borderLineStyle = BorderLineStyle.Double;
							break;
						case 4: //DASH DOTTED
							borderLineStyle = BorderLineStyle.Dot;
							break;
						case 5: //DASH
							borderLineStyle = BorderLineStyle.Dash;
							break;
						case 6: //DASH SMALL
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 7: //DASHED
							borderLineStyle = BorderLineStyle.Dash;
							break;
						case 8: //DOT DASH
							borderLineStyle = BorderLineStyle.DashDot;
							break;
						case 9: //DOT DOTDASH
							borderLineStyle = BorderLineStyle.DashDotDot;
							break;
						case 10: //EMBOSS
							borderLineStyle = BorderLineStyle.ExtraThickSolid;
							break;
						case 11: //ENGRAVE
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 12: //HAIRLINE
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 13: //INSET
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 14: //INSET
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 15: //OUTSET
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 16: //SINGLE
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 18: //THICK
							borderLineStyle =BorderLineStyle.Solid;
							break;
						case 19: //THICK THIN LARGE
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 20: //THICK THIN MEDIUM
							borderLineStyle =BorderLineStyle.Solid;
							break;
						case 21: //THICK THIN SMALL
							borderLineStyle =BorderLineStyle.Solid;
							break;
						case 22: //THIN THICK LARGE
							borderLineStyle =BorderLineStyle.Solid;
							break;
						case 23: //THIN THICK MEDIUM
							borderLineStyle =BorderLineStyle.Solid;
							break;
						case 24: //THIN THICK SMALL
							borderLineStyle =BorderLineStyle.Solid;
							break;
						default:
							borderLineStyle = BorderLineStyle.None;
							break;
					}
						switch (tlbrCell)
						{
							case TopLeftBotRight.Top:
								m_Cell.Attributes.Border.TopStyle = borderLineStyle;
								break;
							case TopLeftBotRight.Left:
								m_Cell.Attributes.Border.LeftStyle = borderLineStyle;
								break;
							case TopLeftBotRight.Bottom:
								m_Cell.Attributes.Border.BottomStyle = borderLineStyle;
								break;
							case TopLeftBotRight.Right:
								m_Cell.Attributes.Border.RightStyle = borderLineStyle;
								break;
							case TopLeftBotRight.None:
								break;
						}

						switch (tlbrRow)
						{
							case TopLeftBotRight.None:
								break;
							case TopLeftBotRight.Top:
								m_Row.Border.TopStyle = borderLineStyle;
								break;
							case TopLeftBotRight.Left:
								m_Row.Border.LeftStyle = borderLineStyle;
								break;
							case TopLeftBotRight.Bottom:
								m_Row.Border.BottomStyle = borderLineStyle;
								break;
							case TopLeftBotRight.Right:
								m_Row.Border.RightStyle = borderLineStyle;
								break;
						}
					break;
				case IPROP.ipropBorderWidth:
					// The width is kept in twips and stored in inches on the chosen side; for
					// example, 15 twips gives about 0.0104.
					borderWidth = val;

						switch (tlbrCell)
						{
							case TopLeftBotRight.Top:
								m_Cell.BorderWidth.Top = borderWidth / 1440f;
								break;
							case TopLeftBotRight.Left:
								m_Cell.BorderWidth.Left = borderWidth / 1440f;
								break;
							case TopLeftBotRight.Bottom:
								m_Cell.BorderWidth.Bottom = borderWidth / 1440f;
								break;
							case TopLeftBotRight.Right:
								m_Cell.BorderWidth.Right = borderWidth / 1440f;
								break;
							case TopLeftBotRight.None:
								break;
						}

						switch (tlbrRow)
						{
							case TopLeftBotRight.None:
								break;
							case TopLeftBotRight.Top:
								m_Row.BorderWidth.Top = borderWidth / 1440f;
								break;
							case TopLeftBotRight.Left:
								m_Row.BorderWidth.Left = borderWidth / 1440f;
								break;
							case TopLeftBotRight.Bottom:
								m_Row.BorderWidth.Bottom = borderWidth / 1440f;
								break;
							case TopLeftBotRight.Right:
								m_Row.BorderWidth.Right = borderWidth / 1440f;
								break;
						}
					break;
				case IPROP.ipropBorderSpace:
					// Spacing and merge flags are set only while a cell object exists.
					if(m_Cell != null)
						m_Cell.TableCellInfo.borderSpace = val;
					else
					{}
					break;
				case IPROP.ipropTCellMergeF:
					if(m_Cell != null)
						m_Cell.TableCellInfo.bMergeStart = true;
					else
					{}
					break;
				case IPROP.ipropTCellMergeG:
					if(m_Cell != null)
						m_Cell.TableCellInfo.bMerge = true;
					else
					{}
					break;
				case IPROP.ipropTCellVMergeF:
					if(m_Cell != null)
						m_Cell.TableCellInfo.bVMergeStart = true;
					else
					{}
					break;
				case IPROP.ipropTCellVMergeG:
					if(m_Cell != null)
						m_Cell.TableCellInfo.bVMerge = true;
					else
					{}
					break;
				case IPROP.ipropBorderForeColor:
				    // The color comes straight from the color table position, not through
				    // m_colorMap. An index outside the table gives black.
				    cellBorderColor = GetColorByIndex((short)val);

						switch (tlbrCell)
						{
							case TopLeftBotRight.Top:
								m_Cell.Attributes.Border.TopColor = cellBorderColor;
								break;
							case TopLeftBotRight.Left:
								m_Cell.Attributes.Border.LeftColor = cellBorderColor;
								break;
							case TopLeftBotRight.Bottom:
								m_Cell.Attributes.Border.BottomColor = cellBorderColor;
								break;
							case TopLeftBotRight.Right:
								m_Cell.Attributes.Border.RightColor = cellBorderColor;
								break;
							case TopLeftBotRight.None:
								break;
						}

						switch (tlbrRow)
						{
							case TopLeftBotRight.None:
								break;
							case TopLeftBotRight.Top:
								m_Row.Border.TopColor = cellBorderColor;
								break;
							case TopLeftBotRight.Left:
								m_Row.Border.LeftColor = cellBorderColor;
								break;
							case TopLeftBotRight.Bottom:
								m_Row.Border.BottomColor = cellBorderColor;
								break;
							case TopLeftBotRight.Right:
								m_Row.Border.RightColor = cellBorderColor;
								break;
						}
				    break;
				case IPROP.ipropCellVertAlign:
					// 0 gives Near, 1 Center and 2 Far. Values 3 to 7 give Near, and any other
					// value leaves the alignment unchanged.
					if (m_Cell != null)
						switch (val)
						{
							case 0:
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Near;
								break;
							case 1:
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Center;
								break;
							case 2:
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Far;
								break;
							case 3:
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Near;
								break;
							case 4:
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Near;
								break;
							case 5:
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Near;
								break;
							case 6:
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Near;
								break;
							case 7:
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Near;
								break;
						}
                    break;
                case IPROP.ipropTableWidthValue:
                    m_Row.TableRowInfo.realWidth = val;
                    break;
				case IPROP.ipropTableRowWidth:
					m_Row.TableRowInfo.m_preferredWidth = val;
					break;
				case IPROP.ipropTableRowWidthUnit:
					m_Row.TableRowInfo.m_preferredWidthUnit = (byte)val;
					break;
				case IPROP.ipropTableRowWidthB:
					m_Row.TableRowInfo.m_preRowWidth = val;
					break;
				case IPROP.ipropTableRowWidthBUnit:
					m_Row.TableRowInfo.m_preRowWidthUnits = (byte)val;
					break;
				case IPROP.ipropTableRowWidthA:
					m_Row.TableRowInfo.m_postRowWidth = val;
					break;
				case IPROP.ipropTableRowWidthAUnit:
					m_Row.TableRowInfo.m_postRowWidthUnits = (byte)val;
					break;
				case IPROP.ipropTablePosY:
					m_Row.TableRowInfo.m_trowY = val;
					break;
				case IPROP.ipropTablePosX:
					m_Row.TableRowInfo.m_trowX = val;
					break;
				case IPROP.ipropTableTextLeft:
					m_Row.TableRowInfo.m_trowTextLeft = val;
					break;
				case IPROP.ipropTableTextRight:
					m_Row.TableRowInfo.m_trowTextRight = val;
					break;
				case IPROP.ipropTableTextTop:
					m_Row.TableRowInfo.m_trowTextTop = val;
					break;
				case IPROP.ipropTableTextBottom:
					m_Row.TableRowInfo.m_trowTextBottom = val;
					break;

				case IPROP.ipropCellPatternForeColor:
					// The pattern foreground color always replaces the cell's background. The
					// pattern background and cell background colors are applied only while it is
					// still Color.Empty, so the first of those two wins.
					if (m_Cell != null )
					    m_Cell.BackColor = GetColorByIndex(val);
					else
					{
					}
					break;
				case IPROP.ipropCellPatternBackColor:
				    if (m_Cell != null && m_Cell.BackColor == Color.Empty)
				        m_Cell.BackColor = GetColorByIndex(val);
				    else
				    {
				    }
				    break;
				case IPROP.ipropCellBGColor:
				    if (m_Cell != null && m_Cell.BackColor == Color.Empty)
				        m_Cell.BackColor = GetColorByIndex(val);
				    break;
			}
	    	return RTFResCode.ecOK;
		}

        /// <summary>
        /// Merges the parsed stylesheet into the target. Duplicate ids are renumbered above the
        /// highest id, so ids 0, 1, 1 become 0, 1, 2. Each style's target index is recorded in
        /// m_styleMap. The style with id 0, or else the first style, becomes current, and its
        /// formats are copied into m_pap and m_chp.
        /// </summary>
        private void TransferStyleSheet()
	    {
            int destStyleIndex;
            RTFStyleEntry entry;
            int i;

            int styleCount = m_styleEntries.Count;
            int maxId = -1;

            for (i = 0; i < styleCount; i++)
            {
                entry = (RTFStyleEntry)m_styleEntries[i];
                if (entry.m_id > maxId)
                    maxId = entry.m_id;
            }

            for (i = 0; i < styleCount; i++)
            {
                entry = (RTFStyleEntry)m_styleEntries[i];
                for (int j = 0; j < i; j++)
                {
                    RTFStyleEntry subEntry = (RTFStyleEntry)m_styleEntries[j];
                    if (entry.m_id == subEntry.m_id)
                    {
                        maxId++;
                        entry.m_id = maxId;
                    }
                }
            }

            for (i = 0; i < styleCount; i++)
            {
                destStyleIndex = i;
                entry = (RTFStyleEntry)m_styleEntries[i];
                // Without a target, a style keeps its own list position as its index.
                if (m_target != null)
                    this.m_target.ExternalMergeStyle(entry.m_name, entry.m_id, entry.m_pap, out destStyleIndex);
                entry.destStyleIndex = destStyleIndex;
                m_styleMap.Add(entry.m_id, destStyleIndex);
            }

            for (i = 0; i < m_styleEntries.Count; i++)
            {
                if (((RTFStyleEntry)m_styleEntries[i]).m_id == 0)
                    break;
            }

            if (i == m_styleEntries.Count)
                this.m_curStyleEntryIndex = 0;
            else
                this.m_curStyleEntryIndex = i;
            ((RTFStyleEntry)m_styleEntries[m_curStyleEntryIndex]).m_pap.CopyTo(m_pap);
            ((RTFStyleEntry)m_styleEntries[m_curStyleEntryIndex]).m_pap.m_chp.CopyTo(m_chp);
        }

        /// <summary>
        /// Merges each font entry into the target. An index of -1 from the target means the entry
        /// keeps its own position. For example, font 3 at position 0 merged to target index 7 gives
        /// m_fontMap["3"] = "7" and m_ownerFontMap[3] = 0. A repeated font number overwrites the
        /// earlier entries.
        /// </summary>
        private void TransferFontTable()
        {
            int destFontIndex;
            FontEntry entry;

            int fontCount = m_fontTable.Count;

            for (int i = 0; i < fontCount; i++)
            {
                destFontIndex = i;
                entry = (FontEntry)m_fontTable[i];
                if (m_target != null)
                    m_target.ExternalMergeFont(entry, out destFontIndex);
                if (destFontIndex == -1)
                    destFontIndex = i;
                m_fontMap[entry.m_id.ToString()] = destFontIndex.ToString();
                m_ownerFontMap[entry.m_id] = i;
            }
        }

        /// <summary>
        /// Merges each color into the target and maps table positions to target indexes. For
        /// example, targets 4, 0 and 9 give the map {0→4, 1→0, 2→9}. A position that is already
        /// mapped keeps its first mapping, so a second color table in the same document does not
        /// change it.
        /// </summary>
        private void TransferColorTable()
        {
            int destColorIndex;
            int colorCount = m_colorTable.Count;

            for (int i = 0; i < colorCount; i++)
            {
                destColorIndex = i;
                Color color = (Color)m_colorTable[i];
                if (m_target != null)
	                m_target.ExternalMergeColor(color, out destColorIndex);
                if (destColorIndex == -1)
                    destColorIndex = i;
                if (m_colorMap.ContainsKey((short)i) == false)
                    m_colorMap.Add((short)i, (short)destColorIndex);
            }
        }

        /// <summary>
        /// Finishes the destination that a closing '}' is leaving. Tables are merged, pictures
        /// inserted, field parts turned into hyperlinks, and numbering texts decoded into the
        /// bullet format.
        /// </summary>
        private RTFResCode ecEndGroupAction(RDS rds)
        {
            switch (rds)
            {
                case RDS.rdsStyleSheet:
                    TransferStyleSheet();
                    break;
                case RDS.rdsFontTable:
                    TransferFontTable();
                    break;
                case RDS.rdsColorTable:
                    TransferColorTable();
                    break;
                case RDS.rdsPicture:
                    // The picture closes a pending table first. fSpec is set to 1 only while the
                    // formats are synced and the picture is inserted. The picture stream is then
                    // disposed, and the reference is dropped only when an image was built.
                    BeforeOutput();
                    if(m_target != null)
                    {
                        System.Drawing.Image  img = ConvertPictInfoToImage(m_floatingPict);
                        m_chp.fSpec = 1;
                        m_target.SyncCharFormat(m_chp);
                        m_target.SyncParaFormat(m_pap );

                        m_target.InsertPicture(img, m_floatingPict);
                        ((IDisposable) m_floatingPict.m_stream).Dispose();

                        if(img != null)
                            m_floatingPict.m_stream = null;
                        m_chp.fSpec = 0;
                    }
                    else
                    {}
                    m_floatingPict = null;
                    break;
                case RDS.rdsField:
                    // Closing a field clears the hyperlink index, so text after the field is not
                    // linked.
                    m_chp.hrefIndex = -1;
                    break;
                case RDS.rdsFieldIntruction:
                    if (m_target != null)
                    {
                        // Only an instruction whose first word is HYPERLINK is used. The rest is
                        // trimmed of spaces and quotes, so 'HYPERLINK "target"' gives "target".
                        // The index returned by the target is stored in the character format, so
                        // the field result that follows carries the link.
                        string strCmd = m_fieldInstruction.ToString().Trim();
                        string[] elements = strCmd.Split(new char[] {' '}, 2);
                        if (elements.Length == 2 && elements[0] == "HYPERLINK")
                        {
                            string strID = elements[1].Trim();
                            string url = strID.Trim(new char[] {'"'}).Trim();

                            if (!string.IsNullOrEmpty(url))
                                m_chp.hrefIndex = m_target.AddHyperlink(url);
                        }
                        m_fieldInstruction = new StringBuilder();
                    }
                    else
                    {
                    }
                    break;
                case RDS.rdsPnTxtb:
                    // Numbering texts are decoded with the code page of the last font table entry
                    // and then cleared, ready for the next numbering group.
                    m_pap.m_bulletFormat.pntxtb = GetEncodingString(_pnTextbRawBytes);
                    _pnTextbRawBytes.Clear();
                    break;
		        case RDS.rdsPnTxta:
                    m_pap.m_bulletFormat.pntxta = GetEncodingString(_pnTextaRawBytes);
                    _pnTextaRawBytes.Clear();
                    break;
		        case RDS.rdsPnText:
                    m_pap.m_bulletFormat.pntext = GetEncodingString(_pnTextRawBytes);
			        _pnTextRawBytes.Clear();
			        break;
                case RDS.rdsFieldResult:
                    break;
            }
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Builds an image from the picture stream, reading from the start. Metafile types become a
        /// Metafile, or null if GDI+ rejects them. JPEG and PNG are decoded and re-encoded as PNG,
        /// and a device-independent bitmap gets a file header. Every other type gives null.
        /// </summary>
        private static System.Drawing.Image ConvertPictInfoToImage(PictInfo pict)
        {
            switch (pict.pictType)
            {
                case PictInfo.PictureType.EMF:
                case PictInfo.PictureType.WMETAFILE:
                    pict.m_stream.Seek(0, SeekOrigin.Begin);
                    try
                    {
                        return new System.Drawing.Imaging.Metafile(pict.m_stream);
                    }
                    catch (System.Runtime.InteropServices.ExternalException)
                    {
                        return null;
                    }
                case PictInfo.PictureType.JPEG:
                {
                    pict.m_stream.Seek(0, SeekOrigin.Begin);
                    return System.Drawing.Image.FromStream(CreateStreamFromStream(pict.m_stream));
                }
                case PictInfo.PictureType.PNG:
                    pict.m_stream.Seek(0, SeekOrigin.Begin);
                    // The image is built on a copy, so it does not depend on the picture stream.
                    return System.Drawing.Image.FromStream(CreateStreamFromStream(pict.m_stream));
                case PictInfo.PictureType.DIBITMAP:
                    pict.m_stream.Seek(0, SeekOrigin.Begin);
                    return CreateBitmapFromDib(pict.m_stream);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Decodes the image and saves it again as PNG into a new memory stream that is rewound to
        /// position 0. The new stream is returned open because an Image later created from it keeps
        /// reading from it.
        /// </summary>
        private static Stream CreateStreamFromStream(System.IO.Stream strm)
        {
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(strm))
            {
                Stream outStrm = new MemoryStream();
                image.Save(outStrm, ImageFormat.Png);
                outStrm.Position = 0;
                return outStrm;
            }
        }

        /// <summary>
        /// A device-independent bitmap begins with its header size. Prepending a 14-byte file
        /// header of 'BM', the total size, a zero reserved field and the data offset turns it into
        /// a BMP file. For example, a 40-byte header with 1000 bytes of data gives a file size of
        /// 1054 and a data offset of 54.
        /// </summary>
        private static System.Drawing.Bitmap CreateBitmapFromDib(Stream dib)
        {
            using (BinaryReader reader = new BinaryReader(dib))
            {
                int infoSize = reader.ReadInt32();
                // A header size that is zero or less, or larger than the whole stream, gives null.
                if (infoSize <= 0 || infoSize > dib.Length)
                    return null;
                int bmpBitsSize = (int)dib.Length - infoSize;
                int bmpFileSize = 14 + infoSize + bmpBitsSize;
                using (MemoryStream bmpFileStream = new MemoryStream(bmpFileSize))
                {
                    using (BinaryWriter writer = new BinaryWriter(bmpFileStream))
                    {
                        writer.Write((byte)'B');
                        writer.Write((byte)'M');
                        writer.Write(bmpFileSize);
                        writer.Write(0);
                        writer.Write(14 + infoSize);
                        // The whole stream, header included, is copied after the file header.
                        // Leaving the BinaryReader's using block closes the picture stream too.
                        dib.Position = 0;
                        byte[] bytes = new byte[dib.Length];
                        dib.Read(bytes, 0, (int)dib.Length);
                        writer.Write(bytes, 0, bytes.Length);
                        bmpFileStream.Position = 0;
                        return new Bitmap(CreateStreamFromStream(bmpFileStream));
                    }
                }
            }
        }

        /// <summary>
        /// Opens a table once per table. It sends ExternalTableStart, starts fresh row and cell
        /// objects, and marks both formats dirty so the first text in the table syncs them again.
        /// BeforeOutput clears the started flag when the table ends.
        /// </summary>
        private void CheckIfTableStarted()
        {
            if (m_bTableStarted == false)
            {
                m_bTableStarted = true;
                m_Row = new WPTableRow();
                m_Cell = new WPTableCell();
                m_target.ExternalTableStart();
                SetPapDirty();
                SetChpDirty();
            }
        }

        private RTFResCode ecParseSpecialKeyword(ref RTFKeywords.KeywordItem keywordItem) // IPFN
        {  
            // The binary keyword is handled even while skipping, so its bytes are read as data
            // instead of being parsed as RTF.
            if (m_destinationState == RDS.rdsSkip && keywordItem.m_id != IPROP.ipfnBin) // If we're skipping text,
                return RTFResCode.ecOK; // Don't do anything, except for reading bin

            switch (keywordItem.m_id)
            {
                case IPROP.ipfnBin: // binary data handler
                    m_ris = RIS.risBin; 
                    break;
                case IPROP.ipfnSkipDest:
                    m_destinationState = RDS.rdsSkip;
                    m_fSkipDestIfUnk = true;
                    break;
                case IPROP.ipfnHex:
                    m_ris = RIS.risHex;
                    break;
                // A page break and a paragraph end both sync the formats and end the paragraph at
                // the target. A page break is therefore emitted as an ordinary paragraph end.
                case IPROP.ipfnPageBreak:
                    BeforeOutput();
                    if(m_target != null)
                    {
                        m_target.SyncCharFormat(m_chp);
                        m_target.SyncParaFormat(m_pap); 
                        m_target.ExternalEndParagraph();
                    }
                    else
                    {}
                    break;
				// Use EndOfParagraph to chomp the final RETURN of each paragraph
                case IPROP.ipfnEndOfParagraph:
                    BeforeOutput();
                    if(m_target != null)
                    {
                        m_target.SyncCharFormat(m_chp);
                        m_target.SyncParaFormat(m_pap); 
                        m_target.ExternalEndParagraph();
                    }
                    else
                    {}
                    break;
                default:
                    // A special keyword that has no case here returns ecBadTable, and decoding
                    // stops.
                    return RTFResCode.ecBadTable;
            }
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Records the color components of the entry being built. The ';' that closes the entry in
        /// ecParseChar adds it to the table. Other keywords are only written to the console.
        /// </summary>
        private RTFResCode ecParseColorTableKeyword(string szKeyword, int param, bool fParam)
        {
            switch (szKeyword)
            {
                case "red":
                    m_floatingRed = param;
                    break;
                case "green":
                    m_floatingGreen = param;
                    break;
                case "blue":
                    m_floatingBlue = param;
                    break;
                default:
                    Console.WriteLine("Unknown color table control word [{0}]", szKeyword);
                    break;
            }
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Inside the stylesheet, "s" sets the id of the style being defined. Other properties are
        /// applied to that style's formats, and global keywords are ignored. An unknown starred
        /// keyword skips its group.
        /// </summary>
        private RTFResCode ecParseStyleSheetKeyword(string szKeyword, int param, bool fParam)
        {
            switch(szKeyword)
            {
				case "s":
					m_floatingStyle.m_id = param;
					return RTFResCode.ecOK;
            }

			RTFKeywords.KeywordItem keywordItem = default(RTFKeywords.KeywordItem);

            if (!RTFKeywords.Lookup(szKeyword, ref keywordItem))
            {
                if (szKeyword[0] == '*')
                {
                    m_destinationState = RDS.rdsSkip;
                    m_fSkipDestIfUnk = true;
                }

                return RTFResCode.ecOK;
            }

			m_fSkipDestIfUnk = false;

            switch (keywordItem.m_type)
            {
				case KeywordType.kwdProp:
					if (keywordItem.m_bIsConst && fParam == false)
						param = keywordItem.m_paramValue;
					return ecApplyStylePropChange(keywordItem.m_id, param);
				case KeywordType.kwdChar:
					return ecParseChar(Convert.ToChar(keywordItem.m_paramValue));
				case KeywordType.kwdCharW:
					return ecPrintChar(Convert.ToChar(keywordItem.m_paramValue));
				case KeywordType.kwdDest:
					return ecChangeDest(keywordItem.m_id);
                case KeywordType.kwdSpec:
                    return ecParseSpecialKeyword(ref keywordItem);
                case KeywordType.kwdGlobal:
					return RTFResCode.ecOK;
				default:
					return RTFResCode.ecOK;
            }
        }

        /// <summary>
        /// Inside the font table, "f" starts a new entry, appends it, makes it current, and clears
        /// the name bytes collected so far. Family keywords store 0 to 7, charset keywords store
        /// the charset, and the pitch keyword stores the pitch. Any of these before an "f" returns
        /// ecMissignFontSelector.
        /// </summary>
        private RTFResCode ecParseFontTableKeyword(string szKeyword, int param, bool fParam)
        {
			switch (szKeyword)
            {
				case "f":
                    FontEntry f = new FontEntry();
					f.m_id = param;
					m_curFontEntryIndex = m_fontTable.Count;
					m_fontTable.Add(f);
                    m_curFontEntry = f;
                    _fontNameRawBytes.Clear();
					break;
                case "fnil":
                    if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					else
						m_curFontEntry.fontfamily = 0;
					break;
				case "froman":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					else
						m_curFontEntry.fontfamily = 1;
					break;
				case "fswiss":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					else
						m_curFontEntry.fontfamily = 2;
					break;
				case "fmodern":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					else
						m_curFontEntry.fontfamily = 3;
					break;
				case "fscript":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					else
						m_curFontEntry.fontfamily = 4;
					break;
				case "fdecor":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					else
						m_curFontEntry.fontfamily = 5;
					break;
				case "ftech":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					else
						m_curFontEntry.fontfamily = 6;
					break;
				case "fbidi":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					else
						m_curFontEntry.fontfamily = 7;
					break;
                case "fcharset":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					else
						m_curFontEntry.charSet = param;
				    break;
				case "charset":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					else
						// charset control word of RTF 1.0 spec is \charset
						m_curFontEntry.charSet = param;
					break;
				case "fprq":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					else
						m_curFontEntry.pitch = param;
					break;
				default:
					Console.WriteLine("Unknown font table control word [{0}]", szKeyword);
					break;
			}
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Inside a numbering group, the font, size, level, indent, start and numbering-style
        /// keywords update the paragraph's bullet format. Keywords that are not listed are ignored.
        /// </summary>
        private RTFResCode ecParsePnKeyword(string szKeyword, int param, bool fParam)
        {
			switch (szKeyword)
            {
                case "pnindent":
                        m_pap.m_bulletFormat.pnindent = param;
                        SetPapDirty();
					break;
                case "pnf":
					// Uses the same two-map font lookup as font selection and stores the target
					// index as the numbering font.
					if (m_ownerFontMap.ContainsKey(param) == false)
					{
						return RTFResCode.ecUnknownFontIndex;
					}
					m_curFontEntryIndex = (int) m_ownerFontMap[param];
					if (m_fontMap.ContainsKey(param.ToString()) == false)
						return RTFResCode.ecUnknownFontIndex;
                    m_pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16(m_fontMap[param.ToString()]);
                    SetPapDirty();
                    break;
                case "pnfs":
                    m_pap.m_bulletFormat.m_pn_chp.fontSizeH = (short) param;
                    SetPapDirty();
                    break;
                case "pnlvl":
                    m_pap.m_bulletFormat.pnlevel = param;
                    SetPapDirty();
                    break;
                case "pnlvlblt":
                    m_pap.m_bulletFormat.pnlevel = 11; // @enum OBJECTTYPE | Level 1 for Bullet ventor.
                    SetPapDirty();
                    break;
                case "pnlvlbody":
                    m_pap.m_bulletFormat.pnlevel = 10; // @enum OBJECTTYPE | Level 2 for like <note>
                    SetPapDirty();
                    break;
                case "pnlvlcont":
                    m_pap.m_bulletFormat.pnlevel = 0; // Continue. this is NULL object.
                    SetPapDirty();
				    break;
				case "pnstart":
					m_pap.m_bulletFormat.pnstart = param;
					SetPapDirty();
					break;
				case "pncard":
				case "pndec":
				case "pnucltr":
				case "pnucrm":
				case "pnlcltr":
				case "pnlcrm":
				case "pnord":
				case "pnordt":
				case "pnchosung":
				case "pndbnum":
				case "pndbnumd":
				case "pndbnumk":
				case "pndbnuml":
				case "pndbnumt":
				case "pndecd":
				case "pnganada":
				case "pngbnum":
				case "pngbnumd":
				case "pngbnumk":
				case "pngbnuml":
				case "pnzodiac":
				case "pnzodiacd":
				case "pnzodiacl":
					// All of these numbering-style keywords pass their name to SetPnNumbering
					// unchanged.
					m_pap.m_bulletFormat.SetPnNumbering(szKeyword);
					SetPapDirty();
					break;
			}
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Inside numbering text, only font and font size are applied, and they go to the bullet's
        /// character format.
        /// </summary>
        private RTFResCode ecParsePnTextKeyword(string szKeyword, int param, bool fParam)
        {
			switch (szKeyword)
            {
				case "f":
					if (m_ownerFontMap.ContainsKey(param) == false)
					{
						return RTFResCode.ecUnknownFontIndex;
					}
					m_curFontEntryIndex = (int) m_ownerFontMap[param];
					if (m_fontMap.ContainsKey(param.ToString()) == false)
						return RTFResCode.ecUnknownFontIndex;
                    m_pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16(m_fontMap[param.ToString()]);
                    SetPapDirty();
                    break;
				case "fs":
					m_pap.m_bulletFormat.m_pn_chp.fontSizeH = (short) param;
                    SetPapDirty();
                    break;
			}
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Finds the keyword by linear search in symPict and uses the same position in
        /// symPict_propid. Unknown keywords are ignored. Every picture format keyword switches to
        /// hex mode, so the next digits go through BurstRead. Inside a picture, "bin" also selects
        /// hex mode, because picture keywords never reach the lookup that sets cbBin.
        /// </summary>
        private RTFResCode ecParsePicture(string szKeyword, int val, bool fParam)
        {
			int index;
			for(index = 0; index < SYMPICT_KEYWORDCOUNT; index ++)
            {
				if(szKeyword == symPict[index])
                {
					break;
                }
            }
			if ( index == SYMPICT_KEYWORDCOUNT )
				return RTFResCode.ecOK;

			switch (symPict_propid[index])
			{
				case IPROP.ipropP_emf:
					m_floatingPict.pictType = PictInfo.PictureType.EMF;
					m_floatingPict.mapMode = val;
					m_ris = RIS.risHex;
					break;
				case IPROP.ipropP_png:
					m_floatingPict.pictType = PictInfo.PictureType.PNG;
					m_ris = RIS.risHex;
					break;
				case IPROP.ipropP_jpeg:
					m_floatingPict.pictType = PictInfo.PictureType.JPEG;
					m_ris = RIS.risHex;
					break;
				case IPROP.ipropP_macpict:
					m_floatingPict.pictType = PictInfo.PictureType.MACPICT;
					m_ris = RIS.risHex;
					break;
				case IPROP.ipropP_pmmetafile:
					m_floatingPict.pictType = PictInfo.PictureType.PMMETAFILE;
					m_floatingPict.mapMode = val;
					m_ris = RIS.risHex;
					break;
				case IPROP.ipropP_wmetafile:
					m_floatingPict.pictType = PictInfo.PictureType.WMETAFILE;
					m_floatingPict.mapMode = val;
					m_ris = RIS.risHex;
					break;
				case IPROP.ipropP_dibitmap:
					m_floatingPict.pictType = PictInfo.PictureType.DIBITMAP;
					m_ris = RIS.risHex;
					break;
				case IPROP.ipropP_wbitmap:
					m_floatingPict.pictType = PictInfo.PictureType.WBITMAP;
					m_ris = RIS.risHex;
					break;
				case IPROP.ipropP_bitspixel:
					m_floatingPict.bitsperpixel = val;
					break;
				case IPROP.ipropP_planes:
					m_floatingPict.nPlanes = val;
					break;
				case IPROP.ipropP_widthbytes:
					m_floatingPict.widthBytes = val;
					break;
				case IPROP.ipropP_picw:
					m_floatingPict.width = val;
					break;
				case IPROP.ipropP_pich:
					m_floatingPict.height = val;
					break;
				case IPROP.ipropP_picwgoal:
					m_floatingPict.goalWidth = val;
					break;
				case IPROP.ipropP_pichgoal:
					m_floatingPict.goalHeight = val;
					break;
				case IPROP.ipropP_picscalex:
					m_floatingPict.scalex = val;
					break;
				case IPROP.ipropP_picscaley:
					m_floatingPict.scaley = val;
					break;
				case IPROP.ipropP_picscaled:
					m_floatingPict.scaled = val;
					break;
				case IPROP.ipropP_piccropt:
					// Each crop value goes into one field of cropRect: top into Y, bottom into
					// Height, right into Width, and left into X.
					m_floatingPict.cropRect.Y = val;
					break;
				case IPROP.ipropP_piccropb:
					m_floatingPict.cropRect.Height = val;
					break;
				case IPROP.ipropP_piccropr:
					m_floatingPict.cropRect.Width = val;
					break;
				case IPROP.ipropP_piccropl:
					m_floatingPict.cropRect.X = val;
					break;
				case IPROP.ipropP_picbmp:
                    m_floatingPict.picBmp = ((val == 0) ? false : true);
					break;
				case IPROP.ipropP_picbpp:
					m_floatingPict.bitsperpixelinmeta = (byte)val;
					break;
				case IPROP.ipropP_bin:
					m_ris = RIS.risHex;
					break;
				default :
					// should not be here
					return RTFResCode.ecOK;
			}
			return RTFResCode.ecOK;
		}

        /// <summary>
        /// Every keyword inside a list table is accepted and ignored.
        /// </summary>
        private RTFResCode ecParseListTableKeyword(string szKeyword, int param, bool fParam)
        {
			switch (szKeyword)
			{
                default:
                    return RTFResCode.ecOK;
			}
		}

        /// <summary>
        /// Converts one run of picture hex digits into bytes. In string mode the reader starts at
        /// the current position. In stream mode it reads on from the stream's position. The count
        /// it returns is added to m_dataStrPos so EOF stays in step. A hex error or a count of 0
        /// returns ecBurstReadError.
        /// </summary>
        private RTFResCode BurstRead()
        {
            HexReader reader;
            if (m_floatingPict.m_stream == null)
                m_floatingPict.m_stream = new MemoryStream();
            if (m_dataStream != null)
                reader = new HexReader(m_dataStream, m_floatingPict.m_stream);
            else
                reader = new HexReader(m_dataStr, m_dataStrPos, m_floatingPict.m_stream);
            int transfered;
            bool ok = reader.TransferHex(out transfered);
            if(!ok || transfered <= 0)
                return RTFResCode.ecBurstReadError;
            m_dataStrPos += transfered;
            return RTFResCode.ecOK;
        }

        #region hex reader

        /// <summary>
        /// Turns hex digit pairs into bytes in a destination stream. It stops at the first
        /// character that is neither a hex digit nor whitespace between pairs, and leaves that
        /// character unread for the main loop.
        /// </summary>
        private class HexReader
        {
            /// <summary>
            /// Lookup table from byte value to digit value. It is built once, under a lock, by the
            /// first reader that needs it. A value of 255, the OEM_CHARSET constant, marks a byte
            /// that is not a hex digit.
            /// </summary>
            private static byte[] convTable = null;
            private static object convTable_access = new object();

            private System.IO.Stream m_dest;
            private System.IO.Stream m_source;
            private string m_sourceStr;
            private int m_sourcePos;

            public HexReader(System.IO.Stream source, System.IO.Stream dest)
            {
                m_source = source;
                m_sourceStr = null;
                m_dest = dest;
            }

            public HexReader(string sourceStr, int sourcePos, System.IO.Stream dest)
            {
                m_source = null;
                m_sourceStr = sourceStr;
                m_sourcePos = sourcePos;
                m_dest = dest;
            }

            /// <summary>
            /// Maps '0' to '9' to 0 to 9 and both letter cases of a to f to 10 to 15, so 'c' gives
            /// 12. Every other byte maps to 255.
            /// </summary>
            private static void InitializeConversionTable()
            {
                convTable = new byte[256];
                int i;
                for (i = 0; i < 256; i++)
                    convTable[i] = OEM_CHARSET;

                for (i = '0'; i <= '9'; i++)
                    convTable[i] = (byte)(i - '0');

                for (i = 'a'; i <= 'f'; i++)
                    convTable[i] = (byte)(i - 'a' + 10);

                for (i = 'A'; i <= 'F'; i++)
                    convTable[i] = (byte)(i - 'A' + 10);
            }

            /// <summary>
            /// Transfers hex data from source to dest.
            /// </summary>
            /// <returns>False when there's error in hex data.</returns>
            public bool TransferHex()
            {
                int bytesRead = 0;
                return TransferHex(out bytesRead);
            }

            public bool TransferHex(out int bytesRead)
            {
                if (m_source == null)
                    return TransferHexString(out bytesRead);
                return TransferHexStream(out bytesRead);
            }

            /// <summary>
            /// Reads pairs from the string starting at m_sourcePos, skipping tab, CR, LF and spaces
            /// between pairs. A low digit that is not hex returns false. For example, "4f 0A}"
            /// writes 0x4F and 0x0A and stops at '}' after 5 characters.
            /// </summary>
            public bool TransferHexString(out int bytesRead)
            {
                byte b1, b2; // low, high nibbles
                int b;
                lock (convTable_access)
                {
                    if (convTable == null)
                        InitializeConversionTable();
                }
                bytesRead = 0;

                int sourcePos = m_sourcePos;
                while (m_sourcePos < m_sourceStr.Length)
                {
                    // get high nibble
                    b1 = (byte)m_sourceStr[m_sourcePos++];
                    b2 = convTable[b1];

                    if (b2 == OEM_CHARSET)
                    {
                        switch (b1)
                        {
                            case 9:
                            case 10:
                            case 13:
                            case (byte)' ':
                                break; // ignore whitespaces between hex bytes
                            default:
                                m_sourcePos--;
                                goto end_loop;
                        }
                    }
                    else
                    {
                        b2 <<= 4; // shift it to high nibble of the byte
                        // low nibble
                        b1 = (byte)m_sourceStr[m_sourcePos++];
                        b = convTable[b1];
                        if (b == OEM_CHARSET)
                            return false;
                        b2 += (byte)b;
                        // write the byte
                        m_dest.WriteByte(b2);
                    }
                } // while

            end_loop:
                bytesRead = m_sourcePos - sourcePos;
                return true;
            }

            /// <summary>
            /// Reads pairs from the stream, skipping tab, CR, LF and spaces between pairs, and CR
            /// or LF before a low digit. A '}' in place of a low digit writes the lone digit's
            /// value, for example 0x07 for "7}", and is left unread. bytesRead is increased for
            /// each digit and separator read between pairs.
            /// </summary>
            public bool TransferHexStream(out int bytesRead)
            {
                byte b1, b2; // low, high nibbles
                int b;
                lock (convTable_access)
                {
                    if (convTable == null)
                        InitializeConversionTable();
                }
                bytesRead = 0;
                while (m_source.CanRead)
                {
                    // get high nibble
                    b1 = (byte)m_source.ReadByte();
                    bytesRead++;
                    b2 = convTable[b1];

                    if (b2 == OEM_CHARSET)
                    {
                        switch (b1)
                        {
                            case 0x09:
                            case 0x0d:
                            case 0x0a:
                            case (byte)' ':
                                break; // ignore whitespaces between hex bytes
                            default:
                                bytesRead--;
                                // The character that ended the run is pushed back so the main loop
                                // reads it next.
                                m_source.Seek(-1, SeekOrigin.Current);
                                goto end_loop;
                        }
                    }
                    else
                    {
                        b1 = (byte)m_source.ReadByte();
                        while (b1 == (byte)0x0d || b1 == (byte)0x0a)
                            b1 = (byte)m_source.ReadByte();
                        if (b1 == (byte)0x7d)//'}'
                        {
                            m_source.Seek(-1, System.IO.SeekOrigin.Current);
                            m_dest.WriteByte(b2);
                            return true;
                        }
                        bytesRead++;
                        b2 <<= 4; // shift it to high nibble of the byte
                        // low nibble

                        b = convTable[(int)b1];
                        if (b == OEM_CHARSET)
                        {
                            bytesRead--;
                            return false;
                        }

                        b2 += (byte)b;
                        // write the byte
                        m_dest.WriteByte(b2);
                    }
                } // while

            end_loop:
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Decides whether a \'hh byte starts a two-byte character in the current font's code page,
        /// and records that code page for the decode that follows. Single-byte code pages give
        /// false. In code page 932 only 0x81 to 0x9F and 0xE0 to 0xFC are lead bytes, while other
        /// multibyte code pages treat every byte as a lead byte.
        /// </summary>
        private bool IsLeadByte(char ch)
        {
            _doubleBytesCodePage = 0;
            if (m_chp.iFontIndex < 0 || m_chp.iFontIndex >= m_fontTable.Count)
                return false;
            FontEntry font = (FontEntry)(m_fontTable[m_chp.iFontIndex]);
            if (font.charSet != DEFAULT_CHARSET && font.charSet != SYMBOL_CHARSET)
            {
                int cp = GetCodePageFromCharSet(font.charSet);
                Encoding enc;
                try
                {
                    enc = Encoding.GetEncoding(cp);
                }
                catch (ArgumentException)
                {
                    enc = Encoding.GetEncoding(1252);
                }
                if (enc.IsSingleByte)
                    return false;
                _doubleBytesCodePage = cp;
                switch (cp)
                {
                    case 932: // Japanese
                        if (ch >= 0x81 && ch <= 0x9f)
                            return true;
                        else if (ch >= 0xe0 && ch <= 0xfc)
                            return true;
                        else
                            return false;
                    default:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the color at a color table position. The index is not passed through m_colorMap,
        /// and an index outside the table gives black.
        /// </summary>
        private Color GetColorByIndex(int index)
        {
            if(index >= m_colorTable.Count || index < 0)
                return Color.Black;
            return (System.Drawing.Color)m_colorTable[index];
        }
#region SYMPICT
        /// <summary>
        /// Picture keywords, kept in the same order as symPict_propid so that one position links a
        /// keyword to its property. Both arrays must stay aligned and hold SYMPICT_KEYWORDCOUNT
        /// entries.
        /// </summary>
        private static string[] symPict = new string[] {	//rgszKeyword
													"emfblip",
													"pngblip",
													"jpegblip",
													"macpict",
													"pmmetafile",
													"wmetafile",
													"dibitmap",
													"wbitmap",
													"wbmbitspixel",
													"wbmplanes",
													"wbmwidthbytes",
													"picw",
													"pich",
													"picwgoal",
													"pichgoal",
													"picscalex",
													"picscaley",
													"picscaled",
													"piccropt",
													"piccropb",
													"piccropr",
													"piccropl",
													"picbmp",
													"picbpp",
													"bin"};

        private static IPROP[] symPict_propid = new IPROP[] {	//rgsympict_propid
													IPROP.ipropP_emf,
													IPROP.ipropP_png,
													IPROP.ipropP_jpeg,
													IPROP.ipropP_macpict,
													IPROP.ipropP_pmmetafile,
													IPROP.ipropP_wmetafile,
													IPROP.ipropP_dibitmap,
													IPROP.ipropP_wbitmap,
													IPROP.ipropP_bitspixel,
													IPROP.ipropP_planes,
													IPROP.ipropP_widthbytes,
													IPROP.ipropP_picw,
													IPROP.ipropP_pich,
													IPROP.ipropP_picwgoal,
													IPROP.ipropP_pichgoal,
													IPROP.ipropP_picscalex,
													IPROP.ipropP_picscaley,
													IPROP.ipropP_picscaled,
													IPROP.ipropP_piccropt,
													IPROP.ipropP_piccropb,
													IPROP.ipropP_piccropr,
													IPROP.ipropP_piccropl,
													IPROP.ipropP_picbmp,
													IPROP.ipropP_picbpp,
													IPROP.ipropP_bin};
		/// <summary>
		/// Must equal the length of both picture arrays, which is 25 each, because ecParsePicture
		/// uses it as the bound of its search.
		/// </summary>
		private const int SYMPICT_KEYWORDCOUNT = 25;
		#endregion       

        /// <summary>
        /// A stylesheet entry. m_id comes from the "s" keyword or from renumbering, destStyleIndex
        /// is the index the target returned on merge, and m_pap holds the style's paragraph format
        /// together with its character format.
        /// </summary>
        internal class RTFStyleEntry
        {
			public int m_id;
			public int destStyleIndex;
            public string m_name;
            public ParaFormat m_pap = new ParaFormat();
		}

        /// <summary>
        /// Selects which side the next border style, width or color applies to. None sends nothing
        /// to that cell or row.
        /// </summary>
        enum TopLeftBotRight
        {
            None,
            Top,
            Left,
            Bottom,
            Right,
        }
        /// <summary>
        /// cellIndex counts cells that were emitted but not yet ended. prevXWidth is the previous
        /// cell's right edge in twips and is reset to 0 when a row is emitted.
        /// </summary>
        private int cellIndex;
        private int prevXWidth;
        /// <summary>
        /// Last border style that was mapped. It is kept between border keywords.
        /// </summary>
        private BorderLineStyle borderLineStyle;
        /// <summary>
        /// Last property keyword item found by lookup. The table spacing and padding cases read its
        /// m_paramValue to choose a side.
        /// </summary>
        private RTFKeywords.KeywordItem m_keyWordItem;
        /// <summary>
        /// Border side chosen for the current cell and for the current row. At most one of them is
        /// not None after a border-location keyword.
        /// </summary>
        private TopLeftBotRight tlbrCell;
        private TopLeftBotRight tlbrRow;
        /// <summary>
        /// Scratch unit shared by the width, spacing and padding cases. Cell boundaries and several
        /// of those cases replace it.
        /// </summary>
        private NumericUnit nVal = new NumericUnit();
        private int cellBackColorIndex=-1; // to maintain the back color of cell until its creation
        private UnitType valType;
        /// <summary>
        /// Position in m_styleEntries of the current style. ResetCharacterProperties reads that
        /// style's character format.
        /// </summary>
        private int m_curStyleEntryIndex;
        /// <summary>
        /// Style being defined in the stylesheet. Each ';' adds it to m_styleEntries and starts a
        /// new one.
        /// </summary>
        RTFStyleEntry m_floatingStyle;
        System.Collections.ArrayList m_styleEntries = new System.Collections.ArrayList();
        System.Collections.Hashtable m_styleMap = new System.Collections.Hashtable();
    }
}
