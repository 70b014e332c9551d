/*
 * Decodes RTF text, read from a string or a stream, into a series of calls on an ITextDecodeEvents
 * target. InternalDecode reads one character at a time. Braces push and pop a saved formatting
 * state, and backslashes start control words that ecParseRtfKeyword reads and ecTranslateKeyword
 * routes by the current destination state. Plain characters go to ecParseChar, which either prints
 * them through ecPrintChar or collects them into font, color, style, picture, numbering-text or
 * field buffers. When a group that changed destination closes, ecEndGroupAction turns the
 * collected data into target calls such as font, color and style merges, hyperlinks and pictures.
 * Character and paragraph formats are sent before a printed character only when marked dirty, and
 * are sent every time at paragraph ends and pictures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen;
using TableLib = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using NumericUnit = GrapeCity.QuaveRen.Document.Section.NumericUnit;

namespace DataDynamics.EvviRio.Decoder
{
	/// <summary>
	/// RTF Decoder Class
	/// </summary>
	class RTFDecoder
	{
        #region enum CodePageValues

        /// <summary>
        /// Result codes returned by the ecXxx methods. Any value other than ecOK that reaches
        /// InternalDecode becomes a RichTextException through ThrowRTFException, except that
        /// ecEndOfFile from keyword parsing ends decoding quietly.
        /// </summary>
        internal enum RTFResCode
        {
            ecOK,                     // Everything's fine!
            ecStackUnderflow,         // Unmatched '}'
            ecStackOverflow,          // Too many '{' -- memory exhausted 
            ecUnmatchedBrace,         // RTF ended during an open group.
            ecInvalidHex,             // invalid hex character found in data
            ecBadTable,               // RTF table (sym or prop) invalid
            ecAssertion,              // Assertion failure
            ecEndOfFile,              // End of file reached while reading RTF 
            ecBadFontTableIndex,
            ecOutOfMemory,
            /// <summary>
            /// Returned when a font-table control word arrives before any \f keyword has created a
            /// font entry; a ';' in the same situation throws with this code.
            /// </summary>
            ecMissignFontSelector,
            ecFontNameTooLong,
            /// <summary>
            /// Returned when an RTF font number has no entry in the maps that TransferFontTable
            /// builds; ThrowRTFException uses its own resource message for this code.
            /// </summary>
            ecUnknownFontIndex,
            /// <summary>
            /// Returned when a nonzero color index is missing from m_colorMap, for example when
            /// colors are used before the color table group has closed.
            /// </summary>
            ecUnknownColorIndex,
            /// <summary>
            /// BurstRead's result when the hex transfer fails or consumes no input at all.
            /// </summary>
            ecBurstReadError,
            /// <summary>
            /// Returned when a \' escape lacks its two characters or they do not parse as a hex
            /// number.
            /// </summary>
            ecHexCharError,
            ecFail
        }
		//
		private const int CP_ACP = 0;
		/// <summary>
		/// GetCodePageFromCharSet returns this value (1) for the OEM charset, and GetEncodingString
		/// replaces a code page of 1 with 1252.
		/// </summary>
		private const int CP_OEMCP = 1;
		private const int CP_MACCP = 2;
		private const int CP_THREAD_ACP = 3;
		/// <summary>
		/// Returned by GetCodePageFromCharSet for the symbol charset instead of a real code page
		/// number.
		/// </summary>
		private const int CP_SYMBOL = 42;

		// 
		// character sets
		// 
		private const int ANSI_CHARSET = 0;
		/// <summary>
		/// Fonts with DEFAULT_CHARSET or SYMBOL_CHARSET bypass the per-font code page conversion in
		/// ecParseChar and IsLeadByte. For font names they use the \ansicpg value instead.
		/// </summary>
		private const int DEFAULT_CHARSET = 1;
		private const int SYMBOL_CHARSET = 2;
		private const int SHIFTJIS_CHARSET = 128;
		private const int HANGUL_CHARSET = 129;
		private const int GB2312_CHARSET = 134;
		private const int CHINESEBIG5_CHARSET = 136;
        /// <summary>
        /// The value 255 is also used by HexReader's table to mark bytes that are not hex digits.
        /// </summary>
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

        #endregion

        #region determine CodePage Values

        /// <summary>
        /// Maps a font charset number to a Windows code page number for Encoding.GetEncoding.
        /// Unlisted charsets, ANSI and DEFAULT included, fall through to 1252. For example charset
        /// 128 gives 932 and charset 204 gives 1251. Callers that pass the result to GetEncoding
        /// catch ArgumentException and fall back to 1252.
        /// </summary>
        internal static int GetCodePageFromCharSet(int charset)
        {
            switch (charset)
            {
                case SYMBOL_CHARSET: return CP_SYMBOL;
                case SHIFTJIS_CHARSET: return 932;		// Code Page for Japanese (Shift-Jis)
                // Returns 2, the same value as CP_MACCP.
                case MAC_CHARSET: return 2;			// UnixAnsi / MAC
                case HANGUL_CHARSET: return 949;		// Code Page for Korean (Unified Hangul Code)
                case GB2312_CHARSET: return 936;		// Code Page for Chinese PRC (CP_CHINESE_SIMPLIFIED)
                case CHINESEBIG5_CHARSET: return 950;	// Code Page for Chinese Taiwan(Big5) (CP_CHINESE_TRADITIONAL)
                case GREEK_CHARSET: return 1253;
                case TURKISH_CHARSET: return 1254;
                case HEBREW_CHARSET: return 1255;
                case ARABIC_CHARSET: return 1256;
                case BALTIC_CHARSET: return 1257;		// CP_BALTIC
                case RUSSIAN_CHARSET: return 1251;
                case THAI_CHARSET: return 874;
                case EASTEUROPE_CHARSET: return 1250;
                // Returns 1, which GetEncodingString turns into 1252.
                case OEM_CHARSET: return CP_OEMCP;
                default: return 1252;
            }
        }

        #endregion

        #region Constructor
        //
        // Constructor
        //
		public RTFDecoder()
		{
		}
        #endregion

        #region member variable
        // attributes
        private ParaFormat m_pap;
        /// <summary>
        /// m_pap and m_chp hold the formatting in effect at the current point of the input.
        /// InitDecode creates them, so they are null until Decode runs. Each '{' copies them into
        /// an RTFState and the matching '}' copies the saved values back.
        /// </summary>
        private CharFormat m_chp;
        /// <summary>
        /// Section properties. The field itself, not a copy, is stored in the saved state on '{'
        /// and assigned back on '}'.
        /// </summary>
        private SEP m_sep = new SEP();

        // 
        // Global state
        // 
        private bool m_bCheckIntegrity; 
        /// <summary>
        /// Set by \* or an unknown starred destination. While it is set, InternalDecode neither
        /// parses control words nor passes text on. A backslash followed by a brace or backslash
        /// swallows both characters, so escaped braces do not change the nesting. Any '}' clears
        /// the flag.
        /// </summary>
        private bool m_fSkipDestIfUnk;
        /// <summary>
        /// Depth of open groups. Each push increments it. A pop decrements it only when the stack
        /// was not empty, and it is decremented once more when ecEndOfFile stops decoding.
        /// </summary>
        private int m_cGroup;
        /// <summary>
        /// Internal reading state. risHex is set by the hex keyword and by picture format words.
        /// risBin, set by \bin, sends every character, braces included, straight to ecParseChar
        /// until cbBin counts down to zero.
        /// </summary>
        private RIS m_ris;


        //
        // Descination state
        //
	    RDS m_destinationState;

        // Floating picture information
        long cbBin;
        /// <summary>
        /// Picture being collected in the current picture group. ecChangeDest creates it,
        /// ecParsePicture and BurstRead fill it, and ecEndGroupAction hands it to the target and
        /// then clears it.
        /// </summary>
        PictInfo m_floatingPict;


        // MBCS support
        bool m_bLeadByteProcessing;
        /// <summary>
        /// While m_bLeadByteProcessing is set, holds the first byte of a double-byte character from
        /// a \' escape until the next \' escape supplies the trail byte.
        /// </summary>
        byte m_leadByte;

        //
        // Tab information
        //
        int m_floatingTabKind;
        /// <summary>
        /// m_floatingTabKind and m_floatingTabLead hold the kind and leader for the next tab
        /// position. ipropTab packs them into tabDesc and then resets both to 0.
        /// </summary>
        int m_floatingTabLead;

        // Unicode skip info
        int m_curUnicodeSkipCount;
        int m_curUniSkipPos;

        // Font info
        FontEntry m_curFontEntry;

        // transfer hint flags
        int m_unicodeCP;
        /// <summary>
        /// Set by the first \rtf version keyword. A second one makes ecTranslateKeyword return
        /// ecEndOfFile, which ends decoding.
        /// </summary>
        bool m_bRTFKeywordParsed;

        /// <summary>
        /// The dirty flags mark that m_pap or m_chp changed since they were last sent. ecPrintChar
        /// sends the dirty ones before each character and clears them; nothing else clears them.
        /// </summary>
        private bool m_bPapDirty;
        private bool m_bChpDirty;

        /// <summary>
        /// Position in m_fontTable of the font last defined or selected, or -1 before any. It is
        /// saved and restored with each group.
        /// </summary>
        int m_curFontEntryIndex = -1;
        
        // Loaded data
        ArrayList m_colorTable;

        // Mapping info
        Hashtable m_colorMap;
        
        // Default language in \deff group
        int m_deflangfe;

        /// <summary>
        /// Maps an RTF style number to the style index returned by the target's ExternalMergeStyle.
        /// TransferStyleSheet fills it and \s reads it.
        /// </summary>
        Hashtable m_styleMap = new Hashtable();
                
        /// <summary>
        /// Keyed by the RTF font number as a string, holds the target's font index as a string.
        /// Callers convert it with Convert.ToInt16 when a font is selected.
        /// </summary>
        Hashtable m_fontMap;
        /// <summary>
        /// Keyed by the RTF font number as an int, holds that font's position in m_fontTable.
        /// </summary>
        Hashtable m_ownerFontMap;
        /// <summary>
        /// FontEntry objects in the order their \f words appear in the font table.
        /// </summary>
        ArrayList m_fontTable;
        bool m_bSkipAnsi;

        // string buffer only for field info
        System.Text.StringBuilder m_fieldInstruction = new System.Text.StringBuilder();
        // style name buffer
        System.Text.StringBuilder m_stringBuffer = new System.Text.StringBuilder();
        /// <summary>
        /// Receiver of all decoded output; InternalDecode sets it at the start of each decode.
        /// </summary>
        ITextDecodeEvents m_target;

        // global state

        // the values are set in keyword parsing, to be used for target software;
        // needn't to be transfered to target system
        int m_rtfVersion;

        // charset for document
        int m_characterSet;

        /// <summary>
        /// These are set from the matching global keywords in ecTranslateKeyword. Of them, only the
        /// default tab width is passed on to the target.
        /// </summary>
        int m_defaultFontIndex;
        int m_defaultLanguage;
        int m_currentLang;
        /// <summary>
        /// Set by ipropLang, true only for language 1037, and saved and restored with each group.
        /// </summary>
        bool m_curRightToLeft;

        /// <summary>
        /// Set from the default tab keyword and forwarded to the target at once.
        /// </summary>
        int m_defaultTabWidth;
        

        // Style Support        
        ArrayList m_styleEntries = new ArrayList();

        /// <summary>
        /// Stack of RTFState snapshots, one for each open group.
        /// </summary>
        Stack m_stateStack = new Stack();

        /// <summary>
        /// Code page that the last IsLeadByte call found for a multibyte font, used to decode a
        /// lead and trail byte pair. IsLeadByte resets it to 0 before deciding.
        /// </summary>
        int _doubleBytesCodePage = 0;

        #endregion

        #region helper function

        /// <summary>
        /// Handles \plain. It resets the character format and then, when a style sheet has been
        /// read, copies the current style's character format over it, so plain text keeps the
        /// style's character settings. m_curStyleEntryIndex must be a valid index into
        /// m_styleEntries at this point.
        /// </summary>
        private void ResetCharacterProperties()
        {
            m_chp.Reset();
            if (m_styleEntries != null && m_styleEntries.Count > 0)
                ((RTFStyleEntry)(m_styleEntries[m_curStyleEntryIndex])).m_pap.m_chp.CopyTo(m_chp);

            SetChpDirty();
        }

        /// <summary>
        /// Handles \pard. Unlike \plain, it does not reapply the current style; the reset format is
        /// simply marked for resending.
        /// </summary>
        private void ResetParagraphProperties()
        {
            m_pap.Reset();
            SetPapDirty();            
        }

        /// <summary>
        /// a group of properties specifically for an output file or section
        /// in an output file, e.g.
        /// column numbers within each section
        /// page number format
        /// line numbering
        /// etc.
        /// </summary>
        private static void ResetSectionProperties()
        {
        }

        /// <summary>
        /// Only ecPrintChar clears the flags set here, after sending the format to the target.
        /// </summary>
        private void SetChpDirty()
        {
            m_bChpDirty = true;
        }

        private void SetPapDirty()
        {
            m_bPapDirty = true;
        }

        /// <summary>
        /// Raw bytes of the font name being read. They are decoded with the font's code page when
        /// ';' ends the name.
        /// </summary>
        List<byte> _fontNameRawBytes = new List<byte>();
        /// <summary>
        /// This list and the next two hold the raw bytes of the numbering text groups.
        /// GetEncodingString decodes them when the group closes, and they are then cleared.
        /// </summary>
        List<byte> _pnTextbRawBytes = new List<byte>();
        List<byte> _pnTextaRawBytes = new List<byte>();
        List<byte> _pnTextRawBytes = new List<byte>();

        /// <summary>
        /// Decodes collected bytes with the charset of m_curFontEntry, the entry last created while
        /// reading the font table. Symbol fonts use 1252, default-charset fonts use the \ansicpg
        /// value, and others use GetCodePageFromCharSet. For example, a font with charset 204
        /// decodes with code page 1251.
        /// </summary>
        private string GetEncodingString(List<byte> data)
        {
            int cp;
            if (m_curFontEntry.charSet == SYMBOL_CHARSET)
                cp = 1252;
            else
            {
                if (m_curFontEntry.charSet == DEFAULT_CHARSET)
                    cp = m_unicodeCP;
                else
                    cp = GetCodePageFromCharSet(m_curFontEntry.charSet);

                // A code page of 1 is the OEM result of GetCodePageFromCharSet; 1252 is used
                // instead.
                if (cp == 1)
                    cp = 1252;
            }

            string str = System.Text.Encoding.GetEncoding(cp).GetString(data.ToArray());
            return str;
        }



        /// <summary>
        /// Closes an open table in the target once output arrives outside it. If a table was
        /// started and \intbl is not in effect, it calls ExternalTableEnd and clears
        /// m_bTableStarted. It runs before each character, picture and paragraph end, so the table
        /// ends before the content that follows it.
        /// </summary>
        private void BeforeOutput()
        {
            if ((!m_bInTable) && m_bTableStarted)
            {
                m_bTableStarted = false;
                m_target.ExternalTableEnd();
            }
        }
        #endregion
        
        #region RTF print fuction
        // 
        // PrintChar 
        // 
        // Prints a character.
        // 
        private RTFResCode ecPrintChar(char ch)				// character to print
        {
            BeforeOutput(); // handle table status in target

            // The formats go out before the character so the target applies them to it; the
            // paragraph format is sent first.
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

        #endregion

        #region RTF Decoder algorithm

        // 
        // ParseChar 
        // 
        // Route the character to the appropriate destination stream.
        // 
        private RTFResCode ecParseChar(char ch)// The character to parse
        {
            // In binary mode each character counts against the \bin length, and reading returns to
            // normal when the count reaches zero. The character itself is still routed by
            // destination below.
            if (m_ris == RIS.risBin )
            {
                --cbBin;
                if (cbBin <= 0)
                    m_ris = RIS.risNorm;
            }

            // Routes the character by destination. Skipped groups drop it, normal and field-result
            // text print it, and table, style, font, numbering and picture destinations collect it
            // for later.
            switch (m_destinationState)
            {
                case RDS.rdsSkip:
                    // Toss this character;
                    return RTFResCode.ecOK;

                case RDS.rdsNorm:
                case RDS.rdsFieldResult:
                                        
                    if ( m_bSkipAnsi && m_curUnicodeSkipCount > 0)
                    {
                        m_curUniSkipPos++;
                        if ( m_curUniSkipPos == m_curUnicodeSkipCount )
                            m_bSkipAnsi = false;
                        return RTFResCode.ecOK;
                    }
                    else
                    {
                        // For a font with its own charset, the single byte is converted through
                        // that charset's code page so the target receives Unicode text. Fonts with
                        // an out-of-range index and default-charset or symbol fonts keep the raw
                        // byte value. The font is looked up by chp.iFontIndex.
                        if (!m_bLeadByteProcessing && m_chp.iFontIndex >= 0 && m_chp.iFontIndex < m_fontTable.Count)
                        {
                            FontEntry fontEntry = (FontEntry)m_fontTable[m_chp.iFontIndex];
                            if (fontEntry.charSet != DEFAULT_CHARSET && fontEntry.charSet != SYMBOL_CHARSET)
                            {
                                int charCodePage = GetCodePageFromCharSet(fontEntry.charSet);
                                System.Text.Encoding enc;
                                try
                                {
                                    enc = System.Text.Encoding.GetEncoding(charCodePage);
                                }
                                catch (ArgumentException)
                                {
                                    enc = System.Text.Encoding.GetEncoding(1252);
                                }

                                bool isLeadByte = false;
                                // Decodes the byte alone first. For code pages 932 and 936, a '?'
                                // result from a byte that is not '?' itself is taken to mean the
                                // byte starts a double-byte character.
                                char char2 = enc.GetChars(new byte[] { (byte)ch })[0];
                                if ((charCodePage == 932 || charCodePage == 936) && char2 != ch && char2 == '?')
                                {
                                    isLeadByte = true;
                                }

                                // The next raw input character is read as the trail byte and the
                                // pair is decoded together. Because it comes straight from getc,
                                // it bypasses brace and keyword handling.
                                if (isLeadByte == true)
                                {
                                    // don't handle chp in lead byte process mode
                                    char nextChar = getc();
                                    ch = enc.GetChars(new byte[] { (byte)ch, (byte)nextChar })[0];
                                }
                                else
                                {
                                    ch = char2;
                                }
                            }
                        }

                        // Clears the lead-byte state set by a \' escape, whether this call
                        // completed a pair or printed a single character.
                        m_bLeadByteProcessing = false;
                        return ecPrintChar(ch);
                    }

                // Each ';' ends one color entry. If red is still -1 the entry is Black; otherwise
                // the current red, green and blue values form the color. The components are not
                // reset between entries, and any other plain character here throws.
                case RDS.rdsColorTable:
                    if (ch == ';')
                    {
                        if (m_floatingRed != -1)
                        {
                            System.Drawing.Color fltcolor = System.Drawing.Color.FromArgb(m_floatingRed, m_floatingGreen, m_floatingBlue);
                            m_colorTable.Add(fltcolor);
                        }
                        else
                        {
                            m_colorTable.Add(System.Drawing.Color.Black);
                        }
                    }
                    else
                        throw new RichTextException(GrapeCity.QuaveRen.Resources.RTFDecoderException1);

                    break;

                // Text in a style entry is its name. A ';' stores the entry with the collected
                // name, trimmed, and starts a fresh entry with id 0 and an empty name buffer.
                case RDS.rdsStyleSheet:
                    // save style name                    
                    if ( ch == ';')
                    {
                        m_floatingStyle.m_name = m_stringBuffer.ToString().Trim();
                        m_styleEntries.Add(m_floatingStyle);

                        // state keyword
                        m_floatingStyle = new RTFStyleEntry();
                        m_floatingStyle.m_id = 0;
						m_stringBuffer = new System.Text.StringBuilder();
                    }
                    else
                        m_stringBuffer.Append(ch);
                    break;
                // Font name bytes are collected until ';'. They are then decoded with the font's
                // code page, using the \ansicpg value for symbol and default charsets and 1252 if
                // the encoding is unavailable, and stored as the face name. A ';' before any \f
                // throws.
                case RDS.rdsFontTable:
                    if (ch == ';')
                    {
                        if( m_curFontEntry == null )
                            ThrowRTFException(RTFResCode.ecMissignFontSelector);
						
                        int codePage = m_curFontEntry.charSet == SYMBOL_CHARSET || m_curFontEntry.charSet == DEFAULT_CHARSET ? m_unicodeCP: GetCodePageFromCharSet(m_curFontEntry.charSet);
                        System.Text.Encoding enc;
                        try
                        {
                            enc = System.Text.Encoding.GetEncoding(codePage);
                        } 
                        catch ( ArgumentException )
                        {
                            enc = System.Text.Encoding.GetEncoding(1252);
                        }
                        
                        m_curFontEntry.m_faceName = enc.GetString(_fontNameRawBytes.ToArray());
                        _fontNameRawBytes.Clear();
                    }
                    else
                        _fontNameRawBytes.Add((byte)ch);
                    break;

                // Numbering text bytes are kept raw here and decoded when the group closes.
                case RDS.rdsPnTxtb:
                    _pnTextbRawBytes.Add((byte)ch);
                    break;

                case RDS.rdsPnTxta:
                    _pnTextaRawBytes.Add((byte)ch);
                    break;

                case RDS.rdsPnText:
                    _pnTextRawBytes.Add((byte)ch);
                    break;

                case RDS.rdsListTable:
                    break;

                case RDS.rdsListTableList:
                    break;
                // Any character that reaches the picture destination, such as \bin data, is
                // written as one byte to the picture stream. Hex picture data arrives through
                // BurstRead instead.
                case RDS.rdsPicture:
                    if (m_floatingPict == null || m_floatingPict.m_stream == null)
                        throw new Exception();

                    m_floatingPict.m_stream.WriteByte((byte)ch);
                    break;
                case RDS.rdsField:					
                    break;
                // Field instruction text is gathered here and checked for HYPERLINK when its group
                // closes.
                case RDS.rdsFieldIntruction:
                    m_fieldInstruction.Append(ch);                  
                    break;
                default:
                    break;
            }
            return RTFResCode.ecOK;
        }



        // 
        // PushRtfState 
        // 
        // Save relevant info on a linked list of SAVE structs.
        // 
        private RTFResCode ecPushRtfState()
        {
            RTFState rtfState = new RTFState();

            // The formats are copied into the fresh objects of the new RTFState, so changes made
            // inside the group do not alter the saved values. The other fields are stored as they
            // are.
            m_chp.CopyTo(rtfState.m_chp);

            m_pap.CopyTo(rtfState.m_pap);

            rtfState.m_sep = m_sep;

            // save state keywords
            rtfState.m_destinationState = m_destinationState;
            rtfState.m_internalState = m_ris;
            rtfState.m_fontIndex = m_curFontEntryIndex;
            rtfState.m_unicodeSkipCharCount = m_curUnicodeSkipCount;
            rtfState.m_lang = m_currentLang;
            rtfState.m_righttoleft = m_curRightToLeft;
            m_stateStack.Push(rtfState);

            // Kept in step with the stack depth for the integrity check at the end of decoding.
            ++m_cGroup;

            return RTFResCode.ecOK;
        }

        // 
        // PopRtfState 
        // 
        // If you've reached the end of a destination, call EndGroupAction. Then,
        // pop the RTF state off the linked list and handle changes.
        // 
        private RTFResCode ecPopRtfState()
        {
            // A '}' with nothing to pop is ignored, so m_cGroup is not decremented on that path.
            if (m_stateStack.Count == 0)
                return RTFResCode.ecOK;

            RTFState rtfState = (RTFState)m_stateStack.Pop();

            // The saved formats are copied back into the live objects and both are marked dirty,
            // so the next output resends them.
            rtfState.m_chp.CopyTo(m_chp);

            rtfState.m_pap.CopyTo(m_pap);

            m_sep = rtfState.m_sep;

            SetChpDirty();
            SetPapDirty();

            // The end action runs only when the group changed destination, and it runs before the
            // old destination is restored so it sees the one that is ending. For example, closing
            // the font table group runs TransferFontTable.
            if (m_destinationState != rtfState.m_destinationState)
            {
                RTFResCode ec;
                if ((ec = ecEndGroupAction(m_destinationState)) != RTFResCode.ecOK)
                    return ec;
            }

            // Restore the old destination

            // Restore the old internal state
            m_destinationState = rtfState.m_destinationState;
            m_ris = rtfState.m_internalState;

            m_curFontEntryIndex = rtfState.m_fontIndex;

            m_curUnicodeSkipCount = rtfState.m_unicodeSkipCharCount;

            // reset SkipAnsi Status
            m_bSkipAnsi = false;

            // Language and direction return to their values from before the group.
            m_currentLang = rtfState.m_lang;
            m_curRightToLeft = rtfState.m_righttoleft;

            --m_cGroup;

			// Any '}' ends skip-if-unknown mode, including one that closes a nested group inside a
			// skipped destination. The destination stays rdsSkip if that was the restored value.
			m_fSkipDestIfUnk = false;
			return RTFResCode.ecOK;
		}

 		/// <summary>
 		/// Converts a result code into a RichTextException whose message is a resource string
 		/// followed by the enum name. ecUnknownFontIndex uses a different resource string from
 		/// every other code.
 		/// </summary>
 		private void ThrowRTFException(RTFResCode ec)
		{
			if (ec == RTFResCode.ecUnknownFontIndex)
			{
				throw new RichTextException(GrapeCity.QuaveRen.Resources.RTFDecoderException3 + ec.ToString());
			}
			else
			{
				throw new RichTextException(GrapeCity.QuaveRen.Resources.RTFDecoderException2 + ec.ToString());
			}
		}
		// 
		// InitRtfDecoder 
		// 
		// Initialize everything
		// 
		private void InitDecode()
		{
			// Resets the per-document state so one decoder can decode several documents in turn.
			// Fields not set here, such as the style entries and the state stack, keep their
			// values from an earlier Decode.
			m_bRTFKeywordParsed = false;
			m_destinationState = RDS.rdsNorm;
			m_ris = RIS.risNorm;
			m_bLeadByteProcessing  = false;
			// Stays 0 until \ansicpg sets it.
			m_unicodeCP = 0;
			m_curUnicodeSkipCount = -1;

			// A red of -1 marks a color entry with no components, which becomes Black.
			m_floatingRed = -1;
			m_floatingGreen = -1;
			m_floatingBlue = -1;

			m_floatingPict = null;

            m_bPapDirty = false;
            m_bChpDirty = false;

			m_cGroup = 0;
			m_fSkipDestIfUnk = false;
			m_bSkipAnsi = false;
			m_bInTable = false;
			m_bTableStarted = false;
            
			// Fresh maps and tables. The font and color maps are filled only when their groups
			// close, so selecting a nonzero color or any font before that returns an unknown-index
			// error.
			m_colorMap = new Hashtable();
			m_fontMap = new Hashtable();
			m_ownerFontMap = new Hashtable();
			m_fontTable = new ArrayList();
			m_colorTable = new ArrayList();

			m_chp = new CharFormat();
			m_pap = new ParaFormat();
		}

		private char getc()
		{
            if ( m_dataStream == null )
                return m_dataStr[ m_dataStrPos++ ];
            else
                m_dataStrPos++;

            return (char)m_dataStream.ReadByte();			
        }

		/// <summary>
		/// Steps back one character. For stream input it also seeks back one byte, so the stream
		/// must support seeking.
		/// </summary>
		private void ungetc() // unget the last character read
		{
            m_dataStrPos--;

            if ( m_dataStream != null )
                m_dataStream.Seek(-1, SeekOrigin.Current);
        }

        /// <summary>
        /// Null string input counts as already at the end. Stream input compares the position
        /// counter with the length cached in Decode, not with the stream's own position.
        /// </summary>
        bool EOF()
        {
            if ( m_dataStream == null ) 
            {
                if ( m_dataStr == null )
                    return true;
                else
                    return m_dataStrPos >= m_dataStr.Length;
            }
            else
                return m_dataStrPos >= m_cachedStreamLen;
        }

		// 
		// Decode 
		// 
		// Sets a string or a stream representing the text of an RTF doc.
		// 

        private Stream m_dataStream;
        private string m_dataStr;
        private int m_dataStrPos;
        private long m_cachedStreamLen;

		/// <summary>
		/// Decodes RTF held in a string; each char is treated as one input byte.
		/// </summary>
		public void Decode( string str, ITextDecodeEvents target )
		{
            m_dataStream = null;
			m_dataStr = str;
            m_dataStrPos = 0;

			InternalDecode( target );

		}

        /// <summary>
        /// Decodes RTF from a stream. The stream must report Length, and it must support Seek
        /// because ungetc and hex reading step back.
        /// </summary>
        public void Decode( Stream dataStream, ITextDecodeEvents target )
        {
            m_dataStream = dataStream;
            m_cachedStreamLen = m_dataStream.Length;
            m_dataStr = null;
            m_dataStrPos = 0;

            InternalDecode(target);
        }

        /// <summary>
        /// Main loop. It reads characters until the input ends or keyword parsing reports
        /// ecEndOfFile. The reading state picks binary, normal or hex handling, and results other
        /// than ecOK are thrown as RichTextException.
        /// </summary>
        private void InternalDecode(ITextDecodeEvents target)
        {
            m_target = target;

            InitDecode();

            // main loop that reads and decodes tokens
            int xNibble = 0, x = 2;
            bool bDone = false;
            while (!bDone && !EOF())
            {
                char  ch;				// the character read					
                RTFResCode ec;
                ch = getc();
                // Throws if the group counter has gone below zero.
                if (m_cGroup < 0)
                {
                    // Stack underflow
                    ThrowRTFException(RTFResCode.ecStackUnderflow);
                }
                // In binary mode braces and backslashes are data, so every character goes to
                // ecParseChar uninterpreted.
                if (m_ris == RIS.risBin)
                {
                    if ((ec = ecParseChar(ch)) != RTFResCode.ecOK)
                    {
                        ThrowRTFException(ec);
                    }
                }
                else
                {
                    switch (ch)
                    {
                        // Line breaks and NUL characters are dropped in both normal and hex modes.
                        case '\r':
                        case '\n':
                        case (char)0:
                            continue;

                        case '{':
                            if ((ec = ecPushRtfState()) != RTFResCode.ecOK)
                            {
                                ThrowRTFException(ec);
                            }
                            break;

                        case '}':
                            if ((ec = ecPopRtfState()) != RTFResCode.ecOK)
                            {
                                ThrowRTFException(ec);
                            }
                            break;

                        case '\\':
                            if (m_fSkipDestIfUnk)
                            {
                                // no escape in skipping mode
                                if (!EOF())
                                {
                                    char ch2 = getc();
                                    if (ch2 == '{' || ch2 == '}' || ch2 == '\\')
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        ungetc();
                                    }
                                }
                            }
                            else
                            {
                                // ecEndOfFile, from a backslash at the very end or from a second
                                // \rtf, stops the loop and counts as closing one group. Other
                                // errors throw.
                                if ((ec = ecParseRtfKeyword()) != RTFResCode.ecOK)
                                {
                                    if (ec == RTFResCode.ecEndOfFile)
                                    {
                                        --m_cGroup;
                                        bDone = true;
                                    }
                                    else
                                        ThrowRTFException(ec);
                                }
                            }
                            break;
                        default:
                            // While an unknown destination is being skipped, plain characters are
                            // dropped here.
                            if (!m_fSkipDestIfUnk)
                            {
                                switch (m_ris)
                                {
                                    case RIS.risNorm:
                                        {
                                            if ((ec = ecParseChar(ch)) != RTFResCode.ecOK)
                                            {
                                                ThrowRTFException(ec);
                                            }
                                            break;
                                        }
                                    default:
                                        {
                                            // Only hex mode is valid at this point; any other
                                            // state is reported as invalid hex.
                                            if (m_ris != RIS.risHex)
                                                ThrowRTFException(RTFResCode.ecInvalidHex);

                                            // Outside pictures, hex digits are decoded in pairs.
                                            // Each digit shifts the accumulator left by four bits
                                            // and adds its value, and after the second digit the
                                            // byte goes to ecParseChar. For example, '4' then '1'
                                            // gives 0x41, passed on as 'A'. xNibble and x live
                                            // outside the loop, so the two digits may be split
                                            // across turns.
                                            if (m_destinationState != RDS.rdsPicture)
                                            {
                                                // two step process first convert this
                                                // char to number between 0 - 15 (x)....
                                                xNibble <<= 4;
                                                if (Char.IsDigit(ch))
                                                    xNibble += ch - '0';
                                                else
                                                {
                                                    // Any character that is not a digit or a hex letter
                                                    // in either case throws ecInvalidHex.
                                                    if (Char.IsLower(ch))
                                                    {
                                                        if (ch < 'a' || ch > 'f')
                                                            ThrowRTFException(RTFResCode.ecInvalidHex);
                                                        xNibble += 10 + ch - 'a';
                                                    }
                                                    else
                                                    {
                                                        if (ch < 'A' || ch > 'F')
                                                            ThrowRTFException(RTFResCode.ecInvalidHex);
                                                        xNibble += 10 + ch - 'A';
                                                    }
                                                }
                                                // After two digits the byte is routed and the
                                                // counters reset for the next pair.
                                                if (--x == 0)
                                                {
                                                    if ((ec = ecParseChar((char)xNibble)) != RTFResCode.ecOK)
                                                    {
                                                        ThrowRTFException(ec);
                                                    }
                                                    x = 2;
                                                    xNibble = 0;
                                                }
                                            }
                                            else
                                            {
                                                // Inside a picture, the first hex character is
                                                // pushed back and BurstRead copies the whole run of
                                                // hex digits into the picture stream at once, moving
                                                // the input past it.
                                                ungetc();
                                                RTFResCode result = BurstRead();
                                                if (result != RTFResCode.ecOK)
                                                    ThrowRTFException(result);
                                            }
                                            break;
                                        }
                                }
                            }
                            break;
                    }
                }
            }

            // done parsing; check for state errors
            if (m_bCheckIntegrity)
            {
                // Check that the stack is emtpy
                if (m_cGroup < 0)
                {
                    ThrowRTFException(RTFResCode.ecStackUnderflow);
                }

                // With integrity checking on, groups still open at the end of the input are
                // reported as an unmatched brace.
                if (m_cGroup > 0)
                {
                    ThrowRTFException(RTFResCode.ecUnmatchedBrace);
                }
            }
        }

        /// <summary>
        /// ASCII-only letter test, so a control word name stops at any non-ASCII character. The
        /// first character after the backslash is checked with Char.IsLetterOrDigit instead.
        /// </summary>
        private static bool IsLetter(char ch)
        {
            if (ch >= 'a' && ch <= 'z')
            {
                return true;
            }
            if (ch >= 'A' && ch <= 'Z')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ASCII digits only, for control word parameters.
        /// </summary>
        private static bool IsDigit(char ch)
        {
            return ch >= '0' && ch <= '9';
        }

        // 
        // GetKeyword 
        // 
        // Parses a keyword from the doc, which can be text or a string representing a number.
        // The calling function checks param to see if there is a number. 
        // 
        private RTFResCode ecParseRtfKeyword()
        {
            // token types
            bool fParam = false;
            bool fNeg = false;
            int param = 0;

            // Running count of the control words read.
            ++m_curKeywordIndex;
            // A backslash at the end of the input yields ecEndOfFile, which InternalDecode treats
            // as the end of decoding.
            if (EOF())
            {
                // Unexpected end of file
                return RTFResCode.ecEndOfFile;
            }

            char ch;

            // Read tag
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            System.Text.StringBuilder strNum = new System.Text.StringBuilder();
            ch = getc();
            // A first character that is not a letter or digit is a control symbol such as \{, \'
            // or \~, passed on as a one-character keyword with no parameter. The exception is \*\:
            // the star and the backslash are consumed, "*\" becomes the name's prefix and the word
            // after it is read normally, so \*\pn reaches ecTranslateKeyword as "*\pn".
            if (!Char.IsLetterOrDigit(ch))
            {
                bool bStarred = false;
                if (ch == '*')
                {
                    //NOTE:because escape \\ has been translated in the upper layer
                    if (getc() == '\\')
                    {
                        ch = getc();
                        strBuilder.Append("*\\");
                        bStarred = true;
                    }
                    else
                        ungetc();
                }
                if (!bStarred)
                    return ecTranslateKeyword(ch.ToString(), 0, fParam);
            }
            while (!EOF() && IsLetter(ch))
            {
                strBuilder.Append(ch);
                ch = getc();
            }

            // A '-' right after the name makes the following number negative.
            if (ch == '-')
            {
                fNeg = true;
                if (EOF())
                {
                    // Unexpected end of file
                    return RTFResCode.ecEndOfFile;
                }
                ch = getc();
            }
            // Digits form the parameter. Up to 15 digits go through Convert.ToInt32. A value that
            // overflows an int leaves param at 0 through the empty catch, and 16 or more digits
            // give 0 directly. For example, \fs24 yields 24 and \li-360 yields -360.
            if (IsDigit(ch))
            {
                fParam = true;
                while (IsDigit(ch))
                {
                    strNum.Append(ch);
                    ch = getc();
                }
                try
                {
                    if (strNum.ToString().Length < 16)
                    {
                        param = Convert.ToInt32(strNum.ToString());
                        if (fNeg)
                            param = -param;
                    }
                    else
                        param = 0;
                }
                catch (Exception)
                {
                }
            }

            // One space after a control word is its delimiter and is consumed; any other ending
            // character is pushed back to be read again.
            if (ch != ' ')
                ungetc();

            return ecTranslateKeyword(strBuilder.ToString(), param, fParam);
        }

        // 
        // TranslateKeyword 
        // 
        // Searches a table for the szKeyword and then either executes it or 
        // falls through to ParseSpecialProperty or ParsePlainText.
        // 
        private RTFResCode ecTranslateKeyword(string szKeyword, int param, bool fParam)
        {
            // An empty name, from a digit right after a backslash, is ignored.
            if (szKeyword.Length == 0)
                return RTFResCode.ecOK;

            char ch = szKeyword[0];
            
            // A \'hh escape gives one byte from two hex characters; line breaks between or before
            // them are skipped.
            if (ch == '\'')
            {
                char ch1, ch2;

                // escape
                if ( EOF() )
                    return RTFResCode.ecHexCharError;

                ch1 = getc();
                while ( ch1 == '\r' || ch1 == '\n' )
                    ch1 = getc();
                
                if (EOF())
                    return RTFResCode.ecHexCharError;

                ch2 = getc();
                while ( ch2 == '\r' || ch2 == '\n' )
                    ch2 = getc();
                
                String ss = new string( new char[] {ch1,ch2});
                try
				{
					// Parses the pair as a hex number, so \'e9 gives 0xE9. Characters that are not
					// hex return ecHexCharError.
					ch = Convert.ToChar( short.Parse(ss, NumberStyles.HexNumber, CultureInfo.InvariantCulture) );
				}
				catch (Exception)
				{
					return RTFResCode.ecHexCharError;
				}
					
				bool bForce = false;

                // In font-name and numbering-text destinations the escaped byte joins the raw
                // bytes, to be decoded later with the font's code page.
                if ( m_destinationState == RDS.rdsFontTable)
                {
                    // in font table process
                    _fontNameRawBytes.Add((byte)ch);
                    return RTFResCode.ecOK;
                }
                else if ( m_destinationState == RDS.rdsPnTxtb )
                {
                    _pnTextbRawBytes.Add((byte)ch);
                    return RTFResCode.ecOK;
                }
                else if (m_destinationState == RDS.rdsPnTxta)
                {
                    _pnTextaRawBytes.Add((byte)ch);
                    return RTFResCode.ecOK;
                }
                else if (m_destinationState == RDS.rdsPnText)
                {
                    _pnTextRawBytes.Add((byte)ch);
                    return RTFResCode.ecOK;
                }

                // unicode only handle character after \u
                if ( m_bSkipAnsi && m_curUnicodeSkipCount > 0 )
                {
                    m_curUniSkipPos++;
                    if ( m_curUniSkipPos == m_curUnicodeSkipCount )
                        m_bSkipAnsi = false;
                    return RTFResCode.ecOK;
                }
                // With a lead byte pending, this byte is its trail. Both are decoded with the code
                // page IsLeadByte found, and a single resulting char is routed through
                // ecParseChar, which also clears the pending state. If the pair does not decode to
                // exactly one char, the trail byte falls through and is parsed alone.
                if ( m_bLeadByteProcessing )
                {
                    //inject the combination process
                    byte[] cmbArray = new byte[3];
                    if (m_bLeadByteProcessing)
                    {
                        cmbArray[0] = m_leadByte;
                        cmbArray[1] = (byte)ch;
                        char[] chars = System.Text.Encoding.GetEncoding(_doubleBytesCodePage).GetChars(cmbArray, 0, 2);
                        if (chars.Length == 1)
                        {
                            return ecParseChar(chars[0]);
                        }
                    }
                }
                else if (IsLeadByte(ch))
                {
                    // get lead byte, wait for trail byte
                    m_leadByte = (byte)ch;
                    m_bLeadByteProcessing = true;
                    return RTFResCode.ecOK;
                }

                if (bForce == true)
                    return ecPrintChar(ch);
                else
                    return ecParseChar(ch);

            }
            else
            {
                // process special mark word *\pn whose "*\" can be eliminated
                if (szKeyword[0] == '*' || szKeyword == "pntxtb" || szKeyword == "pntxta")
                {
                    // Starred words skip the destination-specific parsers. "*\pn" is cut to "pn"
                    // so it is looked up as the numbering destination. Other starred names keep
                    // their "*\" prefix. For "pntxtb" and "pntxta", Substring(2) is never "pn", so
                    // they are looked up unchanged.
                    if (szKeyword.Length > 2)
                    {
                        string sp = szKeyword.Substring(2);
                        if (sp == "pn")
                            szKeyword = sp;
                    }
                }
                else
                {
                    // Inside tables and other special destinations, words without a star go to
                    // that destination's own parser rather than the general keyword table.
                    switch (m_destinationState)
                    {
                        case RDS.rdsColorTable:
                            return ecParseColorTableKeyword(szKeyword, param, fParam);

                        // In the font table, words listed as destinations fall through to the
                        // general lookup so the destination changes. All other words, unknown ones
                        // included, go to ecParseFontTableKeyword.
                        case RDS.rdsFontTable:
                            RTFKeywords.KeywordItem fontKeywordItem = default(RTFKeywords.KeywordItem);
                            if (!RTFKeywords.Lookup(szKeyword, ref fontKeywordItem) || fontKeywordItem.m_type != KeywordType.kwdDest)
                            {
                                return ecParseFontTableKeyword(szKeyword, param, fParam);
                            }
                            break;

                        case RDS.rdsStyleSheet:
                            // parse field RTF keywords in style sheet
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
                // Unknown control words are ignored. An unknown starred word switches to skipping,
                // so the rest of its group is discarded up to the next '}'.
                if (RTFKeywords.Lookup(szKeyword, ref keywordItem) == false)
                {
                    if (szKeyword[0] == '*')
                    {
                        // Ignore new destination, but set a flag so that we skip
                        // this destination if it's unknown
                        m_destinationState = RDS.rdsSkip;
                        m_fSkipDestIfUnk = true;
                    }
                    return RTFResCode.ecOK;
                }

                // found => sucessfully qualified
                m_fSkipDestIfUnk = false;

                switch (keywordItem.m_type)
                {
                    // When a constant table item has no parameter, its table value is used
                    // instead. The item is kept in m_keyWordItem because the table spacing and
                    // padding cases read its parameter value to choose a side.
                    case KeywordType.kwdProp:
                        if (keywordItem.m_bIsConst && fParam == false)
                            param = keywordItem.m_paramValue;
                        m_keyWordItem = keywordItem;
                        return ecApplyPropChange(keywordItem.m_id, param);

                    // kwdChar characters go through destination routing, while kwdCharW characters
                    // are printed directly whatever the destination.
                    case KeywordType.kwdChar:
                        return ecParseChar(Convert.ToChar(keywordItem.m_paramValue));

                    case KeywordType.kwdCharW:
                        return ecPrintChar(Convert.ToChar(keywordItem.m_paramValue));

                    case KeywordType.kwdDest:
                        return ecChangeDest(keywordItem.m_id);

                    // For \bin, the parameter is the byte count that ecParseChar counts down.
                    case KeywordType.kwdSpec:
                        if (keywordItem.m_id == IPROP.ipfnBin)
                            cbBin = param;
                        return ecParseSpecialKeyword(ref keywordItem);

                    case KeywordType.kwdGlobal:
                        switch (keywordItem.m_id)
                        {
                            // The first \rtf records the version; a second one ends decoding
                            // through ecEndOfFile.
                            case IPROP.iGlobalRTFVersion:
                                if (m_bRTFKeywordParsed)
                                {
                                    return RTFResCode.ecEndOfFile;
                                }
                                m_bRTFKeywordParsed = true;
                                m_rtfVersion = param;
                                break;
                            case IPROP.iGlobalCharset0:
                            case IPROP.iGlobalCharset1:
                            case IPROP.iGlobalCharset2:
                            case IPROP.iGlobalCharset3:
                                // The charset keywords store their IPROP numeric value minus 133.
                                m_characterSet = (int)keywordItem.m_id - 133;
                                break;
                            // The \ansicpg value, used for default-charset fonts and numbering
                            // text.
                            case IPROP.iGlobalUnicodeCP:
                                m_unicodeCP = param;
                                break;
                            case IPROP.iGlobalDefaultFont:
                                {
                                    m_defaultFontIndex = param;
                                    break;
                                }
                            // \deflang also sets the current language that each group saves.
                            case IPROP.iGlobalDefaultLang:
                                m_defaultLanguage = param;
                                m_currentLang = param;
                                break;
                            case IPROP.iGlobalDefaultTabWidth:
                                m_defaultTabWidth = param;
                                if (m_target != null)
                                    m_target.SetDefaultTabWidth(m_defaultTabWidth);
                                break;
                        }
                        break;
                    // Any other keyword type counts as a table error.
                    default:
                        return RTFResCode.ecBadTable;
                } // end switch
            }
            return RTFResCode.ecOK;
        }

        // 
        // ChangeDest 
        // 
        // Change to the destination specified by idest.
        // There's usually more parsing to do afterwards, so 
        // ChangeDest doesn't return anything.
        // 
        private RTFResCode ecChangeDest(IPROP propID)
        {
            // Inside a skipped group, nested destinations stay skipped.
            if (m_destinationState == RDS.rdsSkip)	// Already skipping
                return RTFResCode.ecOK;

            // Destination ids are matched by their offset from 120 in the IPROP numbering; the
            // case comments name the id for each offset. Ids outside 0 to 10 are matched by name
            // in the default branch.
            int idest = (int)propID - 120;
            switch (idest)
            {
                // A picture gets a fresh PictInfo with an empty MemoryStream to receive its bytes.
                case /*IPROP.idestPict*/ 1:

                    m_destinationState = RDS.rdsPicture;
                    m_floatingPict = new PictInfo();
                    if (m_floatingPict is PictInfo)
                        m_floatingPict.m_stream = new MemoryStream();
                    else
                        return RTFResCode.ecOutOfMemory;

                    if (m_floatingPict.m_stream == null)
                        return RTFResCode.ecOutOfMemory;
                    break;

                case /*IPROP.idestFontTable*/ 2:

                    m_destinationState = RDS.rdsFontTable;
                    break;

                // Resetting red to -1 makes an entry Black unless components were given before its
                // ';'.
                case /*IPROP.idestColorTable*/ 3:

                    m_destinationState = RDS.rdsColorTable;
                    m_floatingRed = -1;
                    break;

                // Starting a style sheet discards earlier style entries and mappings and begins
                // the first entry with id 0. Index 0 serves as the current style until
                // TransferStyleSheet finds the entry numbered 0.
                case /*IPROP.idestStyleSheet*/ 0:

                    m_destinationState = RDS.rdsStyleSheet;
                    m_curStyleEntryIndex = 0;			// reserved for normal style setting

                    m_styleEntries = new ArrayList();
                    m_styleMap.Clear();
                    m_floatingStyle = new RTFStyleEntry();
                    m_floatingStyle.m_id = 0;
                    break;

                    // field

                case 8:
                    // In field groups, the instruction text is collected and the result text
                    // prints like normal text, carrying the hyperlink index set when the
                    // instruction closed.
                    m_destinationState = RDS.rdsField;
                    break;
                case 9:
                    m_destinationState = RDS.rdsFieldIntruction;
                    break;
                case 10:
                    m_destinationState = RDS.rdsFieldResult;
                    break;

                case 4: // IPROP.idestInfo
                case 5: // IPROP.idestRevTable
                case 6: // IPROP.idestListOverrideTable
                case 7: // IPROP.idestLevelText
                    // Info, revision table, list override table and level text groups are
                    // discarded.
                    m_destinationState = RDS.rdsSkip;
                    break;

                default:
                    switch (propID)
                    {
                        // \pn marks the paragraph as numbered before its properties are read.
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
                        default:
                            // Any other destination is skipped.
                            m_destinationState = RDS.rdsSkip;
                            break;
                    }
                    break;
            } // end switch

            return RTFResCode.ecOK;
        }

        // 
        // ApplyPropChange 
        // 
        // Set a property that requires code to evaluate.
        // 
        private RTFResCode ecApplyPropChange(IPROP iprop, int val)
        {
            // Applies a property to the live paragraph and character formats.
            return ecApplyPropChangeEx(m_pap, m_chp, iprop, val);
        }

        private RTFResCode ecApplyStylePropChange(IPROP iprop, int val)
        {
            // Applies a property to the style entry being read instead; the dirty flags are still
            // set.
            return ecApplyPropChangeEx(m_floatingStyle.m_pap, m_floatingStyle.m_pap.m_chp, iprop, val);
        }
            
        //
        // Apply char/para proprety to context content
        //
        private RTFResCode ecApplyPropChangeEx(ParaFormat pap, CharFormat chp, IPROP iprop, int val)
        {
            // Properties inside skipped groups are ignored. pap and chp are the formats to change,
            // but many cases write decoder, section or table state directly whichever formats were
            // passed in.
            if (m_destinationState == RDS.rdsSkip)
            {
                // If we're skipping text,
                // don't do anything.
                return RTFResCode.ecOK;
            }

            switch (iprop)
            {
                // Character properties
                case IPROP.ipropBold:
                    // Only a value of exactly 1 turns bold on; 0 and any other value turn it off.
                    // Italic below follows the same rule.
                    if (val == 1)
                    {
                        chp.bBold = true;
                    }
                    else
                    {
                        chp.bBold = false;
                    }

                    SetChpDirty();
                    break;

                case IPROP.ipropItalic:
                    if (val == 1)
                    {
                        chp.bItalic = true;
                    }
                    else
                    {
                        chp.bItalic = false;
                    }

                    SetChpDirty();
                    break;

                case IPROP.ipropTextColor:
                    {
                        // Color index 0 means auto. Other indexes are translated through
                        // m_colorMap into the target's color index, and one missing from the map
                        // is an error. For example, \cf2 stores the target index recorded for
                        // color table entry 2.
                        if (val == 0)
                        {
                            chp.textColor = 0;
                        }
                        else if (m_colorMap.ContainsKey((short)val) == false)
                        {
                            return RTFResCode.ecUnknownColorIndex;
                        }
                        else
                            chp.textColor = (short)m_colorMap[(short)val];
                        SetChpDirty();
                        break;
                    }
                case IPROP.ipropBackColor:
                    {
                        if (val == 0)
                        {
                            chp.backColor = 0;
                        }
                        else if (m_colorMap.ContainsKey((short)val) == false)
                        {
                            return RTFResCode.ecUnknownColorIndex;
                        }
                        else
                            chp.backColor = (short)m_colorMap[(short)val];
                        SetChpDirty();
                        break;
                    }

                // Hidden, deleted-revision and protected flip their current value on every
                // occurrence and ignore the parameter.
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

                // Strike with value 1 flips the flag, and any other value clears it.
                case IPROP.ipropStrike:
                    if (val == 1)
                    {
                        chp.bStrike = !chp.bStrike;
                    }
                    else
                    {
                        chp.bStrike = false;
                    }

                    SetChpDirty();
                    break;

                // supersubscript holds 0 for neither, 1 for superscript and 2 for subscript.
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
                    m_curUnicodeSkipCount = val;
                    m_curUniSkipPos = 0;
                    break;

                case IPROP.ipropUnicode: // Emit a single unicode char.
                    {
                        ushort wideChar = (ushort)(val & 0xffff);
                        ecPrintChar(Convert.ToChar(wideChar));
                        if (m_curUnicodeSkipCount < 0)
                        {
                            char unickChar = Convert.ToChar(wideChar);
                            System.Text.UnicodeEncoding ue = new System.Text.UnicodeEncoding();
                            m_curUnicodeSkipCount = ue.GetByteCount(unickChar.ToString()) - 1;
                        }
                        m_curUniSkipPos = 0;
                        m_bSkipAnsi = true;
                        break;
                    }

                // The parameter is stored as the underline style number.
                case IPROP.ipropUnderline:
                    chp.underlineStyle = (short)val;
                    SetChpDirty();
                    break;

                // Font selection requires the RTF font number in both maps built when the font
                // table closed. m_curFontEntryIndex gets the font's position in m_fontTable, and
                // chp.iFontIndex gets the target's index. For example, if \f1 is the second entry
                // and the target returned 5, they become 1 and 5.
                case IPROP.ipropFontSelect:
                    if ( m_ownerFontMap.ContainsKey(val) == false )
                        return RTFResCode.ecUnknownFontIndex;

                    m_curFontEntryIndex = (int)m_ownerFontMap[val];
                    if (m_fontMap.ContainsKey(val.ToString()) == false)
                        return RTFResCode.ecUnknownFontIndex;

                    chp.iFontIndex = Convert.ToInt16(m_fontMap[val.ToString()]);
                    SetChpDirty();
                    break;

                case IPROP.ipropFontSize:
                    if (val == 0)
                        Console.WriteLine("");
                    // The size parameter is stored unchanged.
                    chp.fontSizeH = (short)val;
                    SetChpDirty();
                    break;

                // A value of 2 flips caps; 0 clears it and any other value sets it.
                case IPROP.ipropCaps:
                    if (val == 2)
                        chp.bCaps = !chp.bCaps;
                    else
                        chp.bCaps = val == 0 ? false : true;

                    SetChpDirty();
                    break;

                // \s maps the RTF style number through m_styleMap, using 0 when it is unmapped. It
                // then copies the character format held inside pap into chp.
                case IPROP.ipropStyleIndex:
                    if (m_styleMap[val] != null)
                        pap.styleIndex = (int)m_styleMap[val];
                    else
                        pap.styleIndex = 0;

                    pap.m_chp.CopyTo(chp);

                    SetChpDirty();
                    SetPapDirty();

                    break;

                case IPROP.ipropPlain:
                    ResetCharacterProperties();
                    break;

                // Numbering level \pnlvlN stores N. The bullet, body and continuation forms store
                // 11, 10 and 0.
                case IPROP.ipropPnLvl:
                    pap.m_bulletFormat.pnlevel = val;
                    SetPapDirty();
                    break;

                case IPROP.ipropPnLvlblt:
                    pap.m_bulletFormat.pnlevel = 11;
                    SetPapDirty();
                    break;

                case IPROP.ipropPnLvlBody:
                    pap.m_bulletFormat.pnlevel = 10;
                    SetPapDirty();
                    break;

                case IPROP.ipropPnLvlCont:
                    pap.m_bulletFormat.pnlevel = 0;
                    SetPapDirty();
                    break;
                // Paragraph Properties
                case IPROP.ipropPnIndent:
                    pap.m_bulletFormat.pnindent = val;
                    SetPapDirty();
                    break;

                case IPROP.ipropPnStart:
                    pap.m_bulletFormat.pnstart = val;
                    SetPapDirty();
                    break;

                // --- the info should merge to chp.fontIndex
                case IPROP.ipropPnF:
                    // Same two-map check as font selection, but the target index goes to the
                    // numbering character format.
                    if (m_ownerFontMap.ContainsKey(val) == false)
                        return RTFResCode.ecUnknownFontIndex;

                    m_curFontEntryIndex = (int)m_ownerFontMap[val];
                    if (m_fontMap.ContainsKey(val.ToString()) == false)
                        return RTFResCode.ecUnknownFontIndex;

                    pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16(m_fontMap[val.ToString()]);
                    SetPapDirty();
                    break;

                // --- the info should merge to chp.fontSizeH
                case IPROP.ipropPnFs:
                    pap.m_bulletFormat.m_pn_chp.fontSizeH = (short)val;
                    SetPapDirty();
                    break;

                // Indents are stored as given, in the twips the parameters carry.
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

                // Any nonzero value turns right-to-left on.
                case IPROP.ipropRightToLeft:
                    pap.righttoleft = val != 0 ? true : false;
                    SetPapDirty();
                    break;


                case IPROP.ipropJust:
                    {
                        // Justification 6 is stored as 0; every other value passes through as a
                        // byte.
                        if (val == 6)
                            val = 0;
                        if (val == 3)
                            val = 3;
                        pap.jc = (byte)val;
                        SetPapDirty();
                        break;
                    }

                case IPROP.ipropDOPKeepTogether:
                    // Forwarded to the target as widow control, whatever the parameter.
                    if (m_target != null)
                        m_target.SetWidowCtrl(true);
                    break;

                case IPROP.ipropKeepTogether:
                    pap.keeptogether = val;
                    SetPapDirty();
                    break;

                case IPROP.iAutoSpaceAlpha:
                    // Set to 1 without marking the paragraph dirty, so the change reaches the
                    // target with the next dirty paragraph, group end or paragraph end.
                    pap.autospacealpha = 1;
                    break;

                case IPROP.iAutoSpaceNum:
                    pap.autospacenum = 1;
                    break;

                case IPROP.ipropOverflowPunc:
                    // These three store the inverse of the parameter: 0 gives true and anything
                    // else false.
                    pap.overflowpunc = val == 0 ? true : false;
                    SetPapDirty();
                    break;

                case IPROP.ipropNoCWrap:
                    pap.nowordbreak = val == 0 ? true : false; ;
                    SetPapDirty();
                    break;

                case IPROP.ipropNoWWrap:
                    pap.nowordwrap = val == 0 ? true : false; ;
                    SetPapDirty();
                    break;

                case IPROP.ipropParFontAlignment:
                    // Stored without setting the dirty flag.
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
                    // A nonzero value means the line spacing is a multiple.
                    pap.lineSpacing.fMultLinespace = (val == 0 ? false : true);

                    SetPapDirty();
                    break;

                case IPROP.ipropLang:

                    pap.language = val;

                    // Language 1037 also turns right-to-left on for the paragraph and the current
                    // state. Any other language clears only the current flag and leaves
                    // pap.righttoleft as it was.
                    if (pap.language == 1037)
                    {
                        this.m_curRightToLeft = true;
                        pap.righttoleft = true;
                    }
                    else
                        this.m_curRightToLeft = false;

                    SetPapDirty();
                    break;

                case IPROP.ipropTabKind:
                    // Tab kind and leader apply to the next tab position word.
                    m_floatingTabKind = val;
                    SetPapDirty();
                    break;

                case IPROP.ipropTabLead:
                    m_floatingTabLead = val;
                    SetPapDirty();
                    break;

                case IPROP.ipropTab:
                case IPROP.ipropBarTab:
                    // Each tab position appends its offset to dxTab and a packed byte to tabDesc,
                    // with the kind in the low bits and the leader shifted left by three. For
                    // example, kind 2 with leader 1 packs to 2 | 8 = 10. A bar tab forces kind 4.
                    if (iprop == IPROP.ipropBarTab)
                        m_floatingTabKind = 4;

                    if (pap.dxTab == null)
                        pap.dxTab = new List<int>();
                    if (pap.tabDesc == null)
                        pap.tabDesc = new List<byte>();

                    pap.dxTab.Add(val);
                    pap.tabDesc.Add((byte)(m_floatingTabKind | (m_floatingTabLead << 3)));

                    m_floatingTabKind = 0;
                    m_floatingTabLead = 0;
                    SetPapDirty();
                    break;

                case IPROP.ipropPard:

                    // Resets the paragraph format; see ResetParagraphProperties.
                    ResetParagraphProperties();

                    break;

                case IPROP.ipropXaLeft:
                    // Page margins and paper size go straight to the target.
                    if (m_target != null)
                        m_target.SetLeftMargin(val);
                    break;

                case IPROP.ipropXaRight:
                    if (m_target != null)
                        m_target.SetRightMargin(val);
                    break;

                case IPROP.ipropXaPage:
                    if (m_target != null)
                        m_target.SetPaperWidth(val);
                    break;

                case IPROP.ipropYaPage:
                    if (m_target != null)
                        m_target.SetPaperHeight(val);
                    break;

                case IPROP.ipropPgnX:
                    // Section values are only stored in m_sep.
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

                // Table attributes
                case IPROP.ipropTRowStart:
                    // A row definition opens a table in the target if needed. If a previous \row
                    // allowed a new row, the current row object is inserted with
                    // ExternalInsertTableRow and cell definitions are enabled. Otherwise, when
                    // cells could still be added, fresh row and cell objects replace the current
                    // ones. In both cases the previous cell edge restarts at 0.
                    CheckIfTableStarted();

                    m_bInTable = false;

                    if (m_bCanAddRow)
                    {
                        m_target.ExternalInsertTableRow(m_Row);
                        m_bCanAddCell = true;
                        m_bCanAddRow = false;
                        prevXWidth = 0;
                    }
                    else if (m_bCanAddCell)
                    {
                        m_bCanAddCell = false;
                        prevXWidth = 0;
                        m_Row = new WPTableRow();
                        m_Cell = new WPTableCell();
                    }

                    // Marks that row and cell definitions are being read; \row clears it.
                    m_bInTrowd = true;

                    // Cleared so the next \intbl does not treat a cell end from an earlier row as
                    // pending.
                    m_bPrevRowInsert = false;
                    break;

                case IPROP.ipropInTable:
                    // \intbl opens the table if needed and marks text as in-table, so BeforeOutput
                    // leaves the table open. Without a row definition in progress, a row with no
                    // row object is inserted the first time. After a cell end it is inserted only
                    // when \row has allowed a new row.
                    CheckIfTableStarted();

                    m_bInTable = true;

                    if (!m_bInTrowd && m_bInTable && !m_bPrevRowInsert)
                    {						
                        m_target.ExternalInsertTableRow(null);
						m_bCanAddRow = false;
                    }

                    if (m_bInTrowd == false && m_bInTable && m_bPrevRowInsert == true)
                    {
                        m_bPrevRowInsert = false;

                        if (m_bCanAddRow)
                        {
                            m_target.ExternalInsertTableRow(null);
                            m_bCanAddCell = true;
                            m_bCanAddRow = false;
                            prevXWidth = 0;
                        }
                    }
                    break;

                case IPROP.ipropTRowEnd:
                    // \row allows the next row definition to insert a row and leaves
                    // row-definition and in-table modes. It starts fresh row and cell objects and
                    // tells the target the row ended. The table stays open until output occurs
                    // outside \intbl.
                    m_bCanAddRow = true;
                    m_bInTrowd = false;

                    CheckIfTableStarted();

                    m_bInTable = false;

                    m_Row = new WPTableRow();
                    m_Cell = new WPTableCell();

                    m_target.ExternalTableRowEnd();

                    break;
                case IPROP.ipropCell:

                    // \cell copies the paragraph's justification to the current cell object and
                    // applies cellBackColorIndex when set. It asks the target, which must be a
                    // RichText for this cast, to align the cell at cellIndex, and then ends the
                    // cell in the target.
                    if (m_Cell != null)
                    {
                        m_Cell.TableCellInfo.jc = pap.jc;
                        if (this.cellBackColorIndex != -1)
                        {
                            m_Cell.BackColor = GetColorByIndex(this.cellBackColorIndex);
                            this.cellBackColorIndex = -1;
                        }
                        ((RichText)m_target).UpdateAlignmentForCell(m_Cell, cellIndex);
                    }

                    m_target.ExternalTableCellEnd();
                    // cellIndex counts up for each inserted \cellx and down for each \cell.
                    cellIndex--;

                    // Tells the next \intbl that a cell has just ended.
                    m_bPrevRowInsert = true;

                    break;

                case IPROP.ipropTableRowAutoFit:
                    {
                        // Only 0 and 1 change autofit; other values leave it as it was.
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
                    }					

                case IPROP.ipropTRowSpacing:
                    {
                        // Spacing and padding use one property id per kind, and the side comes
                        // from the table item's parameter value saved in m_keyWordItem. Values are
                        // divided by 1440 to turn twips into inches, so 720 becomes 0.5.
                        if (m_keyWordItem.m_type == KeywordType.kwdProp)
                        {
                            nVal = new NumericUnit();
                            nVal.Value = (float)val;


                            switch (m_keyWordItem.m_paramValue)
                            {
                                case 0: // Top
                                    ((TableLib.Edges)m_Row.CellSpacing).Top.Value = (float)nVal.Value / 1440f;
                                    break;
                                case 1: // Bottom
                                    ((TableLib.Edges)m_Row.CellSpacing).Bottom.Value = (float)nVal.Value / 1440f;
                                    break;
                                case 2: // Left
                                    ((TableLib.Edges)m_Row.CellSpacing).Left.Value = (float)nVal.Value / 1440f;
                                    break;
                                case 3: // Right
                                    ((TableLib.Edges)m_Row.CellSpacing).Right.Value = (float)nVal.Value / 1440f;
                                    break;
                            }
                        }
                        break;
                    }
                case IPROP.ipropTRowSpacingUnit:
                    {
                        if (m_keyWordItem.m_type == KeywordType.kwdProp)
                        {

                            // Unit code 3 gives percent; 0 and any other code give pixels. The
                            // side is chosen as for the values.
                            switch (val)
                            {
                                case 0:
                                    valType = TableLib.UnitType.PX;
                                    break;
                                case 3:
                                    valType = TableLib.UnitType.Percent;
                                    break;
                                default:
                                    valType = TableLib.UnitType.PX;
                                    break;
                            }

                            switch (m_keyWordItem.m_paramValue)
                            {
                                case 0: // Top
                                    ((TableLib.Edges)m_Row.CellSpacing).Top.Type = valType;
                                    break;
                                case 1: // Bottom
                                    ((TableLib.Edges)m_Row.CellSpacing).Bottom.Type = valType;
                                    break;
                                case 2: // Left
                                    ((TableLib.Edges)m_Row.CellSpacing).Left.Type = valType;
                                    break;
                                case 3: // Right
                                    ((TableLib.Edges)m_Row.CellSpacing).Right.Type = valType;
                                    break;
                            }
                        }

                        break;
                    }					

                case IPROP.ipropTCellPadding:
                    {
                        if (m_keyWordItem.m_type == KeywordType.kwdProp)
                        {
                            nVal = new NumericUnit();
                            nVal.Value = (float)val;

                            // For cell padding values, item values 0 to 3 select left, bottom, top
                            // and right.
                            switch (m_keyWordItem.m_paramValue)
                            {
                                case 0: // Left
                                    ((TableLib.Edges)m_Cell.Attributes.Padding).Left.Value = (float)nVal.Value / 1440f;
                                    break;
                                case 1: // Bottom
                                    ((TableLib.Edges)m_Cell.Attributes.Padding).Bottom.Value = (float)nVal.Value / 1440f;
                                    break;
                                case 2: // Top
                                    ((TableLib.Edges)m_Cell.Attributes.Padding).Top.Value = (float)nVal.Value / 1440f;
                                    break;
                                case 3: // Right
                                    ((TableLib.Edges)m_Cell.Attributes.Padding).Right.Value = (float)nVal.Value / 1440f;
                                    break;
                            }
                        }

                        break;
                    }					

                case IPROP.ipropTCellPaddingUnit:
                    {
                        if (m_keyWordItem.m_type == KeywordType.kwdProp)
                        {


                            switch (val)
                            {
                                case 0:
                                    valType = TableLib.UnitType.PX;
                                    break;
                                case 3:
                                    valType = TableLib.UnitType.Percent;
                                    break;
                                default:
                                    valType = TableLib.UnitType.PX;
                                    break;
                            }

                            // For cell padding units, item values 0 to 3 select top, bottom, left
                            // and right.
                            switch (m_keyWordItem.m_paramValue)
                            {
                                case 0: // Top
                                    ((TableLib.Edges)m_Cell.Attributes.Padding).Top.Type = valType;
                                    break;
                                case 1: // Bottom
                                    ((TableLib.Edges)m_Cell.Attributes.Padding).Bottom.Type = valType;
                                    break;
                                case 2: // Left
                                    ((TableLib.Edges)m_Cell.Attributes.Padding).Left.Type = valType;
                                    break;
                                case 3: // Right
                                    ((TableLib.Edges)m_Cell.Attributes.Padding).Right.Type = valType;
                                    break;
                            }
                        }

                        break;
                    }					

                case IPROP.ipropTRowPadding:
                    {
                        // Row padding follows the same pattern as row spacing, using the row's
                        // CellPadding edges.
                        if (m_keyWordItem.m_type == KeywordType.kwdProp)
                        {
                            nVal = new NumericUnit();
                            nVal.Value = (float)val;

                            switch (m_keyWordItem.m_paramValue)
                            {
                                case 0: // Top
                                    ((TableLib.Edges)m_Row.CellPadding).Top.Value = (float)nVal.Value / 1440f;
                                    break;
                                case 1: // Bottom
                                    ((TableLib.Edges)m_Row.CellPadding).Bottom.Value = (float)nVal.Value / 1440f;
                                    break;
                                case 2: // Left
                                    ((TableLib.Edges)m_Row.CellPadding).Left.Value = (float)nVal.Value / 1440f;
                                    break;
                                case 3: // Right
                                    ((TableLib.Edges)m_Row.CellPadding).Right.Value = (float)nVal.Value / 1440f;
                                    break;
                            }
                        }

                        break;
                    }					

                case IPROP.ipropTRowPaddingUnit:
                    {
                        if (m_keyWordItem.m_type == KeywordType.kwdProp)
                        {


                            switch (val)
                            {
                                case 0:
                                    valType = TableLib.UnitType.PX;
                                    break;
                                case 3:
                                    valType = TableLib.UnitType.Percent;
                                    break;
                                default:
                                    valType = TableLib.UnitType.PX;
                                    break;
                            }

                            switch (m_keyWordItem.m_paramValue)
                            {
                                case 0: // Top
                                    ((TableLib.Edges)m_Row.CellPadding).Top.Type = valType;
                                    break;
                                case 1: // Bottom
                                    ((TableLib.Edges)m_Row.CellPadding).Bottom.Type = valType;
                                    break;
                                case 2: // Left
                                    ((TableLib.Edges)m_Row.CellPadding).Left.Type = valType;
                                    break;
                                case 3: // Right
                                    ((TableLib.Edges)m_Row.CellPadding).Right.Type = valType;
                                    break;
                            }
                        }

                        break;
                    }					

                case IPROP.ipropTableRowGap:
                    // Row geometry values are stored raw on the current row object.
                    m_Row.TableRowInfo.m_columnGap = (short)val;
                    break;
                case IPROP.ipropTableRowLeftOffset:
                    m_Row.TableRowInfo.m_leftOffset = val;
                    break;
                case IPROP.ipropCellNoWrap:
                    // The no-wrap and fit-text flags are set on the cell being defined.
                    m_Cell.TableCellInfo.bNoWrap = true;
                    break;
                case IPROP.ipropCellFitText:
                    m_Cell.TableCellInfo.bFitText = true;
                    break;
                // \cellx ends a cell definition. Its parameter is the cell's right edge from the
                // row start, so the width is the difference from the previous edge: edges 1440
                // then 4320 give widths 1440 and 2880 twips. The cell is inserted into the target
                // and counted. Either way, fresh nVal and cell objects follow, so cell properties
                // must come before their \cellx.
                case IPROP.ipropCellX:
                    CheckIfTableStarted();

                    if (m_bCanAddCell)
                    {
                        m_Cell.TableCellInfo.xWidth = val;

                        // The cell boundary is given as the distance from the table start,
                        // so the width is the distance from the previous cell.
                        nVal.Value = (float)(val - prevXWidth);
                        nVal.Type =  TableLib.UnitType.Twips;
                        prevXWidth = val;

                        m_Cell.Attributes.Width.Value = nVal.Value;
                        m_Cell.Attributes.Width.Type = TableLib.UnitType.Twips;

                        m_target.ExternalInsertTableCell(m_Cell);

                        cellIndex++;
                    }

                    nVal = new NumericUnit();
                    m_Cell = new WPTableCell();
                    break;

                case IPROP.ipropPrefCellW:
                    // The preferred width value goes into both the preferred width and the cell
                    // width.
                    nVal.Value = (float)val;
                    m_Cell.TableCellInfo.prefWidth.Value = nVal.Value;
                    m_Cell.Attributes.Width.Value = nVal.Value; 
                    break;

                case IPROP.ipropPrefCellWUnit:
                    // Unit codes 2 and 3 map to twips; 0, 1 and any other code map to pixels. The
                    // cell width and nVal take the same type.
                    switch (val)
                    {
                        case 0:
                            m_Cell.TableCellInfo.prefWidth.Type = TableLib.UnitType.PX;
                            break;
                        case 1:
                            m_Cell.TableCellInfo.prefWidth.Type = TableLib.UnitType.PX;
                            break;
                        case 2:
                            m_Cell.TableCellInfo.prefWidth.Type = TableLib.UnitType.Twips;
                            break;
                        case 3:
                            m_Cell.TableCellInfo.prefWidth.Type = TableLib.UnitType.Twips;
                            break;
                        default:
                            m_Cell.TableCellInfo.prefWidth.Type = TableLib.UnitType.PX;
                            break;						
                    }
                    m_Cell.Attributes.Width.Type = m_Cell.TableCellInfo.prefWidth.Type;
                    nVal.Type = m_Cell.TableCellInfo.prefWidth.Type;
                    break;

                case IPROP.ipropTableRowHeight:
                    m_Row.TableRowInfo.m_height = val;
                    break;

                case IPROP.ipropTableRowJustify:
                    // Row justification codes 0, 1 and 2 map to left, right and center; other
                    // codes leave it unchanged.
                    switch (val)
                    {
                        case 0:
                            m_Row.TableRowInfo.m_justify = TableRowInfo.TRJC_LEFT;
                            break;
                        case 2:
                            m_Row.TableRowInfo.m_justify = TableRowInfo.TRJC_CENTER;
                            break;
                        case 1:
                            m_Row.TableRowInfo.m_justify = TableRowInfo.TRJC_RIGHT;
                            break;
                    }                    
                    break;

                case IPROP.ipropTableRowKeepTogether:
                    m_Row.TableRowInfo.m_bKeepTogether = true;
                    break;

                case IPROP.ipropTCellBorder:
                    // Border location words choose which side later style, width and color words
                    // apply to, with 0 to 3 meaning top, bottom, left and right. Choosing a cell
                    // side clears the row side and the reverse, so a border word affects either
                    // the cell or the row, not both.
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
                        default:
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
                        default:
                            tlbrRow = TopLeftBotRight.None;
                            break;
                    }
                    break;

                case IPROP.ipropBorderStyle:
                    // Border style codes map onto BorderLineStyle, and unlisted codes, 17
                    // included, give None. The style then goes to the side picked by the last
                    // border location word.
                    switch (val)
                    {
                        case 0:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 1:
                            borderLineStyle = BorderLineStyle.ThickDouble;
                            break;
                        case 2:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 3:
                            borderLineStyle = BorderLineStyle.Double;
                            break;
                        case 4:
                            borderLineStyle = BorderLineStyle.Dot;
                            break;
                        case 5:
                            borderLineStyle = BorderLineStyle.Dash;
                            break;
                        case 6:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 7:
                            borderLineStyle = BorderLineStyle.Dash;
                            break;
                        case 8:
                            borderLineStyle = BorderLineStyle.DashDot;
                            break;
                        case 9:
                            borderLineStyle = BorderLineStyle.DashDotDot;
                            break;
                        case 10:
                            borderLineStyle = BorderLineStyle.ExtraThickSolid;
                            break;
                        case 11:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;

                        case 12:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 13:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 14:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 15:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 16:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 18:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 19:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 20:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 21:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 22:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 23:
                            borderLineStyle = BorderLineStyle.Solid;
                            break;
                        case 24:
                            borderLineStyle = BorderLineStyle.Solid;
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
                    // The width in twips is converted to inches for the chosen side, so 15 becomes
                    // about 0.0104.
                    borderWidth = val;

                    switch (tlbrCell)
                    {
                        case TopLeftBotRight.Top:
                            m_Cell.BorderWidth.Top = (float)borderWidth / 1440f;
                            break;
                        case TopLeftBotRight.Left:
                            m_Cell.BorderWidth.Left = (float)borderWidth / 1440f;
                            break;
                        case TopLeftBotRight.Bottom:
                            m_Cell.BorderWidth.Bottom = (float)borderWidth / 1440f;
                            break;
                        case TopLeftBotRight.Right:
                            m_Cell.BorderWidth.Right = (float)borderWidth / 1440f;
                            break;
                        case TopLeftBotRight.None:
                            break;
                    }
                    switch (tlbrRow)
                    {
                        case TopLeftBotRight.None:
                            break;
                        case TopLeftBotRight.Top:
                            m_Row.BorderWidth.Top = (float)borderWidth / 1440f;
                            break;
                        case TopLeftBotRight.Left:
                            m_Row.BorderWidth.Left = (float)borderWidth / 1440f;
                            break;
                        case TopLeftBotRight.Bottom:
                            m_Row.BorderWidth.Bottom = (float)borderWidth / 1440f;
                            break;
                        case TopLeftBotRight.Right:
                            m_Row.BorderWidth.Right = (float)borderWidth / 1440f;
                            break;
                    }

                    break;
                case IPROP.ipropBorderSpace:
                    if (m_Cell != null)
                        m_Cell.TableCellInfo.borderSpace = val;
                    break;

                // These four set the start and continuation flags of the two kinds of merge on the
                // cell being defined, when one exists.
                case IPROP.ipropTCellMergeF:			// top of vmerge cells
                    if (m_Cell != null)
                        m_Cell.TableCellInfo.bMergeStart = true;
                    break;

                case IPROP.ipropTCellMergeG:			// continuation or vertical merge cells
                    if (m_Cell != null)
                        m_Cell.TableCellInfo.bMerge = true;
                    break;

                case IPROP.ipropTCellVMergeF:		// top of vmerge cells
                    if (m_Cell != null)
                        m_Cell.TableCellInfo.bVMergeStart = true;
                    break;

                case IPROP.ipropTCellVMergeG:		// continuation or vertical merge cells
                    if (m_Cell != null)
                        m_Cell.TableCellInfo.bVMerge = true;
                    break;

                case IPROP.ipropBorderForeColor:
                    // The index goes through GetColorByIndex, which reads the raw color table
                    // rather than the target mapping and gives Black for an index out of range.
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
                    if (m_Cell != null)
                    {
                        // Alignment 1 and 2 give middle and bottom, and every other listed code
                        // gives top. Unlisted codes leave the alignment unchanged.
                        switch (val)
                        {
                            case 0: //trvaTop
                                m_Cell.Attributes.VAlign = TableLib.CellAlignmentTypes.Top;
                                break;
                            case 1: //trvaCenter
                                m_Cell.Attributes.VAlign = TableLib.CellAlignmentTypes.Middle;
                                break;
                            case 2: //trvaBottom
                                m_Cell.Attributes.VAlign = TableLib.CellAlignmentTypes.Bottom;
                                break;
                            case 3: //cellBottom=3,
                                m_Cell.Attributes.VAlign = TableLib.CellAlignmentTypes.Top;
                                break;
                            case 4: //cellCenter=4,
                                m_Cell.Attributes.VAlign = TableLib.CellAlignmentTypes.Top;
                                break;
                            case 5: //cellNone=5,
                                m_Cell.Attributes.VAlign = TableLib.CellAlignmentTypes.Top;
                                break;
                            case 6: //cellTop=6
                                m_Cell.Attributes.VAlign = TableLib.CellAlignmentTypes.Top;
                                break;
                            case 7: //cellBaseline=7
                                m_Cell.Attributes.VAlign = TableLib.CellAlignmentTypes.Top;
                                break;
                        }
                    }
                    break;

                case IPROP.ipropTableWidthValue:
                    // Table width and position values are stored raw on the current row object.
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
                    // The pattern foreground color sets the cell background outright.
                    if (m_Cell != null)
                        m_Cell.BackColor = GetColorByIndex(val);
                    break;

                case IPROP.ipropCellPatternBackColor:
                    // The pattern background and plain background colors apply only while the cell
                    // has no background yet, so the first of them wins.
                    if ((m_Cell != null) && (m_Cell.BackColor == System.Drawing.Color.Empty))
                        m_Cell.BackColor = GetColorByIndex(val);
                    break;

                case IPROP.ipropCellBGColor:
                    {
                        if (m_Cell == null)
                            break;

                        if (m_Cell.BackColor != System.Drawing.Color.Empty)
                            break;

                        m_Cell.BackColor = GetColorByIndex(val);
                    }

                    break;

            }
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Runs when the style sheet group closes. It finds the largest style number and renumbers
        /// any entry that repeats an earlier number to a new number past that maximum, so ids 0, 1,
        /// 1 become 0, 1, 2. Each entry is then merged into the target and the returned index is
        /// stored in m_styleMap. Finally the entry numbered 0, or else the first entry, becomes the
        /// current style and its formats are copied into m_pap and m_chp.
        /// </summary>
        private void TransferStyleSheet()
        {
            // Get the maximum style number,because do not need
            // to overwrite predefined styles when merging
            int maxStyleIndex = -1;			

            int iStyleEntryCount = m_styleEntries.Count;
            // With no entries nothing changes, and m_curStyleEntryIndex keeps the 0 set when the
            // style sheet began.
            if ( iStyleEntryCount > 0 )
            {
                for (int i = 0; i < iStyleEntryCount; ++i)
                {
                    RTFStyleEntry rtfStyleEntry = (RTFStyleEntry)(m_styleEntries[i]);
                    if (rtfStyleEntry.m_id > maxStyleIndex)
                        maxStyleIndex = rtfStyleEntry.m_id;
                }

                for (int i = 0; i < iStyleEntryCount; ++i)
                {
                    RTFStyleEntry rtfStyleEntry = (RTFStyleEntry)(m_styleEntries[i]);

                    // Renumbering keeps the keys unique for m_styleMap.Add below, which would
                    // otherwise throw on a repeated number.
                    for (int j = 0; j < i; ++j)
                    {
                        RTFStyleEntry rtfStyleEntry1 = (RTFStyleEntry)(m_styleEntries[j]);
                        if (rtfStyleEntry.m_id == rtfStyleEntry1.m_id)
                        {
                            maxStyleIndex += 1;
                            rtfStyleEntry.m_id = maxStyleIndex;
                        }
                    }
                }

                for (int i = 0; i < iStyleEntryCount; ++i)
                {
                    // Without a target, the entry's position in the list is used as its index.
                    int destStyleIndex = i;

                    RTFStyleEntry rtfStyleEntry = (RTFStyleEntry)(m_styleEntries[i]);
                    
                    // notify external context to merge style and return the code idStyle used
                    // for further usage (binding a style's sid to source file and destination file)

                    if (m_target != null)
                    {
                            m_target.ExternalMergeStyle(
                            rtfStyleEntry.m_name, 
                            rtfStyleEntry.m_id, 
                            rtfStyleEntry.m_pap,
                            out destStyleIndex);
                    }

                    rtfStyleEntry.destStyleIndex = destStyleIndex;
                    m_styleMap.Add(rtfStyleEntry.m_id, destStyleIndex);
                }

                // update m_curStyleEntryIndex to have the correct index of the style pointed by current ptr
                // the return value is used for look up defined style entry to get the base value in style sheet

                int i1;
                /* if current index is 0 then use normal style index in current */
                for (i1 = 0; i1 < m_styleEntries.Count; ++i1)
                {
                    if (((RTFStyleEntry)m_styleEntries[i1]).m_id == 0)
                        break;
                }

                // If no entry has number 0, the first entry becomes the current style.
                if ( i1 == m_styleEntries.Count )
                    m_curStyleEntryIndex = 0;
                else
                    m_curStyleEntryIndex = i1;

                ((RTFStyleEntry)m_styleEntries[m_curStyleEntryIndex]).m_pap.CopyTo(m_pap);

                //NOTE: It's very important to initiate character format
                ((RTFStyleEntry)m_styleEntries[m_curStyleEntryIndex]).m_pap.m_chp.CopyTo(m_chp);                
            }
        }

        /// <summary>
        /// Runs when the font table group closes. Each font is offered to the target, which returns
        /// its own index, or -1 to keep the font's position. m_fontMap records RTF number to target
        /// index as strings and m_ownerFontMap records RTF number to position, so \f3 as the first
        /// entry with target index 7 maps "3" to "7" and 3 to 0. A repeated font number overwrites
        /// the earlier mapping.
        /// </summary>
        private void TransferFontTable()
        {
            int iFontEntryCount = m_fontTable.Count;
            for (int i = 0; i < iFontEntryCount; ++i)
            {
                int destFontIndex = i;

                FontEntry fontEntry = (FontEntry)m_fontTable[i];

                if (m_target != null)
                {
                    m_target.ExternalMergeFont(fontEntry, out destFontIndex);
                }

                if (destFontIndex == -1)
                    destFontIndex = i;

                m_fontMap[fontEntry.m_id.ToString()] = destFontIndex.ToString();

                m_ownerFontMap[fontEntry.m_id] = i;
            }
        }

        /// <summary>
        /// Runs when the color table group closes. Each color is offered to the target, and
        /// m_colorMap records table position to target index as shorts, keeping the position when
        /// the target returns -1. Positions already in the map keep their first mapping.
        /// </summary>
        private void TransferColorTable()
        {
            int iColorEntryCount = m_colorTable.Count;
            for (int i = 0; i < iColorEntryCount; ++i)
            {
                int destColorIndex = i;

                System.Drawing.Color colorEntry = (System.Drawing.Color)m_colorTable[i];
                if (m_target != null)
                {
                    m_target.ExternalMergeColor(colorEntry, out destColorIndex);
                    if (destColorIndex == -1)
                        destColorIndex = i;
                }

                if (m_colorMap.ContainsKey((short)i) == false)
                    m_colorMap.Add((short)i, (short)destColorIndex);
            }
        }

        // 
        // EndGroupAction 
        // 
        // At the end of a group, check to see if there's anything we have to 
        // do, like insert a picture or a table.
        // 
        RTFResCode ecEndGroupAction(RDS rds)
        {
            // Called from ecPopRtfState with the destination of the group being closed, before the
            // previous destination is restored.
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
                    // A picture closes any finished table, converts the collected bytes to an
                    // Image and sends both formats with fSpec set to 1 around the insert. It then
                    // closes the picture stream. The picture object is dropped whether or not a
                    // target exists.
                    BeforeOutput();
                    if (m_target != null)
                    {
                        System.Drawing.Image img = ConvertPictInfoToImage(m_floatingPict);

                        m_chp.fSpec = 1;
                        m_target.SyncCharFormat(m_chp);
                        m_target.SyncParaFormat(m_pap);
                        m_target.InsertPicture(img, m_floatingPict);
                        m_floatingPict.m_stream.Close();
                        if (img != null)
                            m_floatingPict.m_stream = null;
                        m_chp.fSpec = 0;
                    }
                    m_floatingPict = null;
                    break;

                case RDS.rdsField:
                    // Leaving a field resets the hyperlink index, so later text is not linked.
                    m_chp.hrefIndex = -1;
                    break;
                
                case RDS.rdsFieldIntruction:
                    if (m_target != null)
                    {
                        // The instruction text is split at its first space. For HYPERLINK, the
                        // rest, with spaces and quotes trimmed, is registered with the target, and
                        // its index goes on the character format so the field result carries the
                        // link. The buffer is cleared only when a target exists.
                        string[] sections = m_fieldInstruction.ToString().Trim().Split(new char[]{' '}, 2);
                        if (sections.Length == 2)
                        {
                            if (sections[0] == "HYPERLINK")
                            {
                                string url = sections[1].Trim().Trim('"').Trim();
								if ( !string.IsNullOrEmpty(url))
								{
									m_chp.hrefIndex = m_target.AddHyperlink(url);
						        }
					       }
                        }

                        m_fieldInstruction = new System.Text.StringBuilder();
                    }
                    break;

                case RDS.rdsPnTxtb:
                    // Numbering text groups decode their bytes with GetEncodingString and store
                    // the result on the paragraph's bullet format.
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
        /// Convert Picutre Rawdata to Image object
        /// </summary>
        /// <param name="pict"></param>
        /// <returns></returns>
        static System.Drawing.Image ConvertPictInfoToImage(PictInfo pict)
        {
            // Builds an Image from the collected bytes by picture type. A device-independent
            // bitmap gets a file header added, and JPEG and PNG are re-encoded as PNG through
            // CreateStreamFromStream. Metafiles are built only on Windows with full trust. Other
            // types, and metafiles elsewhere, give null.
            switch (pict.pictType)
            {
            case PictInfo.PictureType.DIBITMAP:
                pict.m_stream.Seek(0, SeekOrigin.Begin);
                System.Drawing.Bitmap bmp = CreateBitmapFromDib(pict.m_stream);
                return bmp;
            case PictInfo.PictureType.JPEG:
                pict.m_stream.Seek(0, SeekOrigin.Begin);
                return System.Drawing.Image.FromStream(CreateStreamFromStream(pict.m_stream));
            case PictInfo.PictureType.PNG:
                pict.m_stream.Seek(0, SeekOrigin.Begin);
                return System.Drawing.Image.FromStream(CreateStreamFromStream(pict.m_stream));
            case PictInfo.PictureType.EMF:
            case PictInfo.PictureType.WMETAFILE:
                long p = pict.m_stream.Seek(0,SeekOrigin.Begin);

                if (ARUtils.IsWindows == false)
                    return null;

                if (! ARUtils.IsFullTrust )
                    return null;
                
                return CreateMetafile( pict );
            default:
                return null;
            }
        }

        /// <summary>
        /// Marked NoInlining so its body is not compiled into the caller. If the Metafile
        /// constructor rejects the stream with ExternalException, it returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static System.Drawing.Image CreateMetafile(PictInfo pict)
        {
            System.Drawing.Imaging.Metafile metafile;
            try
            {
                metafile = new System.Drawing.Imaging.Metafile(pict.m_stream);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                return null;
            }
            return metafile;                
        }

        /// <summary>
        /// Loads any image GDI+ can read and saves it again as PNG into a new MemoryStream
        /// positioned at 0. The returned stream does not depend on the source stream, which
        /// Image.FromStream otherwise needs to keep open.
        /// </summary>
        static Stream CreateStreamFromStream(Stream strm)
        {
            using (System.Drawing.Image img = System.Drawing.Image.FromStream(strm))
            {
                Stream strmTmp = new MemoryStream();
                img.Save(strmTmp, System.Drawing.Imaging.ImageFormat.Png);
                strmTmp.Position = 0;
                return strmTmp;
            }
        }

        /// <summary>
        /// Turns packed DIB bytes into an in-memory BMP file by prefixing the 14-byte file header:
        /// "BM", the total size, a reserved zero and the offset of the pixel data. The first DIB
        /// field read is the info header size, so a 40-byte header gives an offset of 54. The total
        /// size works out to 14 plus the DIB length. The result is loaded and re-encoded as PNG.
        /// </summary>
        static System.Drawing.Bitmap CreateBitmapFromDib(Stream dib)
        {
            using (BinaryReader reader = new BinaryReader(dib))
            {
                int dibSize = reader.ReadInt32();
                const int fileHeaderSize = 14;
                long fileSize = fileHeaderSize + dibSize + (dib.Length - dibSize);
                using (MemoryStream strm = new MemoryStream((int)fileSize))
                {
                    using (BinaryWriter writer = new BinaryWriter(strm))
                    {
                        writer.Write((byte)'B');
                        writer.Write((byte)'M');
                        writer.Write((int)fileSize);
                        writer.Write((int)0);
                        writer.Write((int)(fileHeaderSize + dibSize));

                        // After reading the header size, the whole DIB, that field included, is
                        // copied after the file header.
                        dib.Position = 0;
                        byte[] buffer = new byte[dib.Length];
                        dib.Read(buffer, 0, (int)dib.Length);
                        writer.Write(buffer, 0, buffer.Length);

                        strm.Position = 0;

                        return new System.Drawing.Bitmap(CreateStreamFromStream(strm));
                    }
                }
            }
         }

        // 
        // CheckIfTableStarted 
        // 
        // Checks if a table has been started in the target; if not, starts it.
        // 
        private void CheckIfTableStarted()
        {
            // Runs on the first table word while no table is open. It creates fresh row and cell
            // objects, opens the table in the target and marks both formats dirty so the first
            // cell's text resends them.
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

        private RTFResCode ecParseSpecialKeyword(ref RTFKeywords.KeywordItem keywordItem)
        {

            if (m_destinationState == RDS.rdsSkip && keywordItem.m_id != IPROP.ipfnBin)
            {
                // If we're skipping text, don't do anything, unless it 
                // might change our skip state.
                return RTFResCode.ecOK;
            }

            switch (keywordItem.m_id)
            {
                // \bin switches to binary mode, with the byte count already stored in cbBin by the
                // caller. It is handled even inside skipped groups, so binary data there is
                // consumed as data.
                case IPROP.ipfnBin:
                    m_ris = RIS.risBin;
                    break;

                // \* makes the group optional: its destination is skipped, and control words stop
                // being parsed until the next '}'.
                case IPROP.ipfnSkipDest:
                    m_destinationState = RDS.rdsSkip;
                    m_fSkipDestIfUnk = true;
                    break;

                // Switches to hex reading.
                case IPROP.ipfnHex:
                    m_ris = RIS.risHex;
                    break;

                // A page break is treated as a paragraph end: both formats are sent and the
                // paragraph is ended in the target.
                case IPROP.ipfnPageBreak:
                    BeforeOutput();
                    if (m_target != null)
                    {
                        m_target.SyncCharFormat(m_chp);					
                        m_target.SyncParaFormat(m_pap);

                        // new paragraph begins output events will reset 
                        // char and para format dirty flags
                        m_target.ExternalEndParagraph();
                    }
                    break;

                case IPROP.ipfnEndOfParagraph:
                    BeforeOutput();
                    if (m_target != null)
                    {
                        m_target.SyncCharFormat(m_chp);					
					    m_target.SyncParaFormat(m_pap);
                        m_target.ExternalEndParagraph();
                    }
                    break;

                default:
                    return RTFResCode.ecBadTable;
            }

            return RTFResCode.ecOK;
        }

        // 
        // ParseColorTableKeyword 
        // 
        // parses the keyword that is passed in and takes the appropriate action.
        // Not all keywords are checked; only the ones that should show up in a
        // color table are checked.
        // 
        private RTFResCode ecParseColorTableKeyword(string szKeyword, int param, bool fParam)
        {
            // Stores color components for the entry that the next ';' ends. Other words are
            // written to the console and ignored.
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

        // 
        // ParseStyleSheetKeyword 
        // 
        // Parses the style sheet entries: \s assigns the style number of the
        // current entry, all other keywords are applied to the style's
        // paragraph and character formats.
        // 
        private RTFResCode ecParseStyleSheetKeyword(string szKeyword, int param, bool fParam)
        {
            // \s sets the number of the entry being read; every other word goes through the
            // keyword table.
            if (szKeyword == "s")
            {
                m_floatingStyle.m_id = param;
                return RTFResCode.ecOK;
            }

			RTFKeywords.KeywordItem keywordItem = default(RTFKeywords.KeywordItem);
			if (RTFKeywords.Lookup(szKeyword, ref keywordItem) == false)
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
				// Property words fall out of the switch and are applied to the style entry's
				// formats. Character, destination and special words act as they do in the body.
				case KeywordType.kwdProp:
					if (keywordItem.m_bIsConst == true && fParam == false)
						param = keywordItem.m_paramValue;
					break;

				case KeywordType.kwdChar:
					return ecParseChar(Convert.ToChar(keywordItem.m_paramValue));
				
				case KeywordType.kwdCharW:
					return ecPrintChar(Convert.ToChar(keywordItem.m_paramValue));

				case KeywordType.kwdDest:
					return ecChangeDest(keywordItem.m_id);

				case KeywordType.kwdSpec:
					return ecParseSpecialKeyword(ref keywordItem);

				// Global words and any other types are ignored inside the style sheet.
				default:
					return RTFResCode.ecOK;
			}
			return ecApplyStylePropChange(keywordItem.m_id, param);
		}

        private RTFResCode ecParseFontTableKeyword(string szKeyword, int param, bool fParam)
        {
            switch (szKeyword)
            {
            // \fN starts a new font entry numbered N at the end of m_fontTable, makes it current
            // and clears any partial name bytes.
            case "f":
                {
                    FontEntry fontEntry = new FontEntry();
                    fontEntry.m_id = param;

                    m_curFontEntryIndex = m_fontTable.Count;
                    m_fontTable.Add(fontEntry);

                    m_curFontEntry =  fontEntry;

                    _fontNameRawBytes.Clear();
                }
                break;
            case "fnil":
                // Family and charset words require a current entry; the family words set its
                // family kind.
                if ( m_curFontEntry == null )
                    return RTFResCode.ecMissignFontSelector;
                m_curFontEntry.fontfamily = FontFamilyKind.UnKnown;
                break;
            case "froman":
                if ( m_curFontEntry == null )
                    return RTFResCode.ecMissignFontSelector;
                m_curFontEntry.fontfamily = FontFamilyKind.Roman;
                break;                                                 
            case "fswiss":
                if ( m_curFontEntry == null )
                    return RTFResCode.ecMissignFontSelector;
                m_curFontEntry.fontfamily = FontFamilyKind.Swiss;
                break;
            case "fmodern":
                if ( m_curFontEntry == null )
                    return RTFResCode.ecMissignFontSelector;
                m_curFontEntry.fontfamily = FontFamilyKind.Modern;
                break;                                                 
            case "fscript":
                if ( m_curFontEntry == null )
                    return RTFResCode.ecMissignFontSelector;
                m_curFontEntry.fontfamily = FontFamilyKind.Script;
                break;
            case "fdecor":
                if ( m_curFontEntry == null )
                    return RTFResCode.ecMissignFontSelector;
                m_curFontEntry.fontfamily = FontFamilyKind.Decorator;
                break;                
            case "ftech":
                if ( m_curFontEntry == null )
                    return RTFResCode.ecMissignFontSelector;
                m_curFontEntry.fontfamily = FontFamilyKind.Tech;
                break;                
            case "fbidi":
                if ( m_curFontEntry == null )
                    return RTFResCode.ecMissignFontSelector;
                m_curFontEntry.fontfamily = FontFamilyKind.Bidi;
                break;
            // The charset is used to decode the font name and, when text selects this font, to
            // convert its bytes in ecParseChar.
            case "fcharset":
                if ( m_curFontEntry == null )
                    return RTFResCode.ecMissignFontSelector;
                m_curFontEntry.charSet = param;
                break;
            case "charset":
                if ( m_curFontEntry == null )
                    return RTFResCode.ecMissignFontSelector;
                m_curFontEntry.charSet = param;
                break;
            case "fprq":
            {
                if (m_curFontEntry == null)
                    return RTFResCode.ecMissignFontSelector;
                // Stores the pitch parameter on the current entry.
                m_curFontEntry.pitch = param;
                break;
            }
            default:
                // Unknown words are written to the console and ignored.
                Console.WriteLine("Unknown font table control word [{0}]", szKeyword);
                break;
            }
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Reads properties inside a \pn group into the live paragraph's bullet format and marks it
        /// dirty. Unlisted words are ignored.
        /// </summary>
        private RTFResCode ecParsePnKeyword(string szKeyword, int param, bool fParam)
        {
            switch (szKeyword)
            {
            case "pnlvl":
                m_pap.m_bulletFormat.pnlevel = param;
                SetPapDirty();
                break;
            case "pnlvlblt":
                m_pap.m_bulletFormat.pnlevel = 11;
                SetPapDirty();
                break;
            case "pnlvlbody":
                m_pap.m_bulletFormat.pnlevel = 10;
                SetPapDirty();
                break;
            case "pnlvlcont":
                m_pap.m_bulletFormat.pnlevel = 0;
                SetPapDirty();
                break;
            case "pnfs":
                m_pap.m_bulletFormat.m_pn_chp.fontSizeH = (short)param;
                SetPapDirty();
                break;
            case "pnf":
                // Same two-map check as font selection; the target index goes to the numbering
                // character format.
                if ( m_ownerFontMap.ContainsKey(param) == false )
                    return RTFResCode.ecUnknownFontIndex;

                m_curFontEntryIndex = (int)m_ownerFontMap[param];
                if (m_fontMap.ContainsKey(param.ToString()) == false)
                    return RTFResCode.ecUnknownFontIndex;

                m_pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16(m_fontMap[param.ToString()]);
                SetPapDirty();
                break;
            case "pnindent":
                m_pap.m_bulletFormat.pnindent = param;
                SetPapDirty();
                break;
            case "pnstart":
                m_pap.m_bulletFormat.pnstart = param;
                SetPapDirty();
                break;

            // numbering kinds
            case "pncard":
            // Every numbering style word is passed by name to SetPnNumbering.
            case "pndec":
            case "pnucltr":
            case "pnucrm":
            case "pnlcltr":
            case "pnlcrm":
            case "pnord":
            case "pnordt":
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
            case "pnchosung":
                m_pap.m_bulletFormat.SetPnNumbering(szKeyword);
                SetPapDirty();
                break;
            }

            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Inside \pntext only the font and size words are applied, to the numbering character
        /// format; other words are ignored.
        /// </summary>
        private RTFResCode ecParsePnTextKeyword(string szKeyword, int param, bool fParam)
        {
            switch (szKeyword)
            {
                case "f":
                    if ( m_ownerFontMap.ContainsKey(param) == false )
                        return RTFResCode.ecUnknownFontIndex;

                    m_curFontEntryIndex = (int)m_ownerFontMap[param];
                    if (m_fontMap.ContainsKey(param.ToString()) == false)
                        return RTFResCode.ecUnknownFontIndex;

                    m_pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16(m_fontMap[param.ToString()]);
                    SetPapDirty();
                    break;
                case "fs":
                    m_pap.m_bulletFormat.m_pn_chp.fontSizeH = (short)param;
                    SetPapDirty();
                    break;
            }
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Picture control words, matched by position to symPict_propid. Both arrays must keep the
        /// same order, and SYMPICT_KEYWORDCOUNT must equal their length, 25.
        /// </summary>
        static private string[] symPict = 
        {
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
            "bin"
        };

        /// <summary>
        /// IPROP ids in the same order as symPict.
        /// </summary>
        static IPROP[] symPict_propid = 
        {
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
             IPROP.ipropP_bin
        };

        private const int SYMPICT_KEYWORDCOUNT = 25;

        /// <summary>
        /// Looks the word up by linear search and ignores unknown words. Format words set the
        /// picture type and switch to hex mode, so the data that follows goes to BurstRead. The
        /// metafile words also keep their parameter as the mapping mode.
        /// </summary>
        RTFResCode ecParsePicture(string szKeyword, int val, bool fParam)
        {
            for (int i = 0; i < SYMPICT_KEYWORDCOUNT; ++i)
            {
                if (szKeyword == symPict[i])
                {
                    // All the symPict keywords represent an integer value, so 
                    // we can simply look up the keyword and assign the value
                    switch (symPict_propid[i])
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
                            // The crop values fill cropRect's Y, Height, Width and X from top,
                            // bottom, right and left.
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
                            // Any nonzero value sets picBmp.
                            m_floatingPict.picBmp = val == 0 ? false : true;
                            break;

                        case IPROP.ipropP_picbpp:
                            m_floatingPict.bitsperpixelinmeta = (byte)val;
                            break;

                        case IPROP.ipropP_bin:
                            m_ris = RIS.risHex;
                            break;
                    } // switch
                    break;
                }
            } // for
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// List table words are accepted and ignored.
        /// </summary>
        RTFResCode ecParseListTableKeyword(string szKeyword, int param, bool fParam)
        {
            return RTFResCode.ecOK;
        }

        //
        // Get hex characters from text stream to construct binary picture (jpeg, bmp etc)
        // 
        RTFResCode BurstRead()
        {
            // Copies a run of hex digits from the current input position into the picture stream.
            // For string input, HexReader starts at m_dataStrPos. For stream input, the reader
            // moves the stream itself, and the count returned keeps m_dataStrPos in step for EOF.
            // A failed transfer, or one that consumed nothing, is an error.
            if ( m_floatingPict.m_stream == null )
                m_floatingPict.m_stream = new System.IO.MemoryStream();

            HexReader reader;
            if ( m_dataStream != null )
                reader = new HexReader(m_dataStream, m_floatingPict.m_stream);
            else
                reader = new HexReader( m_dataStr, m_dataStrPos, m_floatingPict.m_stream );

            int bytesRead;
            if ( reader.TransferHex(out bytesRead ) == false )
                return RTFResCode.ecBurstReadError;

            if ( bytesRead <= 0 )
                return RTFResCode.ecBurstReadError;

            m_dataStrPos += bytesRead;
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Decides whether a \' byte starts a double-byte character in the font given by
        /// chp.iFontIndex. Out-of-range indexes, default and symbol charsets and single-byte code
        /// pages give false. For 932, only 0x81 to 0x9F and 0xE0 to 0xFC are lead bytes; any other
        /// multibyte code page treats every byte as one. The code page is left in
        /// _doubleBytesCodePage to decode the pair.
        /// </summary>
        private bool IsLeadByte(char ch)
        {
            _doubleBytesCodePage = 0;

            if (m_chp.iFontIndex < 0 || m_chp.iFontIndex >= m_fontTable.Count)
                return false;

            FontEntry fontEntry = m_fontTable[m_chp.iFontIndex] as FontEntry;

            if (fontEntry.charSet != DEFAULT_CHARSET && fontEntry.charSet != SYMBOL_CHARSET)
            {
                int charCodePage = GetCodePageFromCharSet(fontEntry.charSet);
                System.Text.Encoding enc;
                try
                {
                    enc = System.Text.Encoding.GetEncoding(charCodePage);
                }
                catch (ArgumentException)
                {
                    enc = System.Text.Encoding.GetEncoding(1252);
                }
                if (enc.IsSingleByte)
                    return false;

                _doubleBytesCodePage = charCodePage;
                if (charCodePage == 932)	// Shift-JIS
                {
                    if (ch >= 0x81 && ch <= 0x9f)
                        return true;

                    if (ch >= 0xe0 && ch <= 0xfc)
                        return true;

                    return false;
                }

                return true;	// GB2312(936), BIG5(950), UNICODE(1200), MAC-BIG5(10002))
            }
            else
            {
                return false;
            }
        }

        //
        // Selecting proper installed color form system for rendering color element
        // 
        private System.Drawing.Color GetColorByIndex(int index)
        {
			// Out-of-range indexes, negative ones included, give Black.
			if (index >= m_colorTable.Count || index < 0) return System.Drawing.Color.Black;

			return (System.Drawing.Color)m_colorTable[index];
        }
        #endregion

        #region define RTF structures

        /// <summary>
        /// Snapshot of the decoder state pushed for each '{' and restored at the matching '}'. The
        /// formats are separate objects filled by CopyTo.
        /// </summary>
        internal class RTFState
        {
            internal CharFormat m_chp = new CharFormat();
            internal ParaFormat m_pap = new ParaFormat();
            internal SEP m_sep;
            internal RDS m_destinationState;
            internal RIS m_internalState;
            internal int m_fontIndex;
            internal int m_unicodeSkipCharCount;
            internal int m_lang;
            internal bool m_righttoleft;
        };

        /// <summary>
        /// One style sheet entry: its RTF number, renumbered if repeated, its name, its formats
        /// with the character format inside m_pap, and the target's index after merging.
        /// </summary>
        internal class RTFStyleEntry
        {
            public int m_id;
            public String m_name;
            public ParaFormat m_pap = new ParaFormat();
            public int destStyleIndex;
        }
        #endregion

        #region members
        /// <summary>
        /// Color components for the color table entry being read; a red of -1 marks an entry with
        /// no components.
        /// </summary>
        int m_floatingRed = -1;
        int m_floatingGreen = -1;
        int m_floatingBlue = -1;

        /// <summary>
        /// Incremented for each control word read.
        /// </summary>
        int m_curKeywordIndex;

        // table state
        bool m_bInTable;
        /// <summary>
        /// m_bTableStarted means the target has an open table, and m_bInTable means \intbl is in
        /// effect. m_bCanAddCell lets \cellx insert cells, m_bPrevRowInsert records that a cell
        /// just ended, and m_bInTrowd marks that a row definition is being read.
        /// </summary>
        bool m_bTableStarted;
        bool m_bCanAddCell;
        bool m_bPrevRowInsert;
        bool m_bInTrowd;
        /// <summary>
        /// Row and cell objects being defined. The cell is replaced after each \cellx, and both are
        /// replaced at each \row.
        /// </summary>
        WPTableRow m_Row;
        WPTableCell m_Cell;

        /// <summary>
        /// Starts true, so the first row definition inserts a row.
        /// </summary>
        private bool m_bCanAddRow = true;

        /// <summary>
        /// Last border width parameter, in twips.
        /// </summary>
        int borderWidth = -1;
        /// <summary>
        /// Last border color, applied to the side the border location words chose.
        /// </summary>
        System.Drawing.Color cellBorderColor = System.Drawing.Color.Black;
        /// <summary>
        /// Scratch value for table sizes; \cellx replaces it after each cell, and the unit words
        /// set its type.
        /// </summary>
        NumericUnit nVal = new NumericUnit();

        /// <summary>
        /// A value of -1 means no cell background is pending for \cell to apply.
        /// </summary>
        int cellBackColorIndex = -1;


        #endregion
        
    #region class HexReader

    /// <summary>
    /// Turns pairs of hex digits into bytes written to a destination stream, reading either from a
    /// string at a given position or directly from a stream. Both paths skip whitespace before a
    /// pair and stop at the first character that is not a hex digit, leaving it unread. The
    /// conversion table is shared by all instances and built once under a lock.
    /// </summary>
    private class HexReader
    {
        /// <summary>
        /// Fills a 256-entry table with 255 for non-hex bytes and with the digit value for 0 to 9,
        /// a to f and A to F, so 'c' maps to 12.
        /// </summary>
        static void InitializeConversionTable()
        {
            byte[] convTable2 = new byte[256];
            convTable = convTable2;

            for (int i = 0; i < 256; ++i)
                convTable[i] = OEM_CHARSET;

            for (int i = '0'; i <= '9'; ++i)
                convTable[i] = (byte)(i - '0');

            for (int i = 'a'; i <= 'f'; ++i)
                convTable[i] = (byte)(i - 'a' + 10);

            for (int i = 'A'; i <= 'F'; ++i)
                convTable[i] = (byte)(i - 'A' + 10);
        }

        public HexReader(Stream source, Stream dest)
        {
            m_source = source;
            m_sourceStr = null;
            m_dest = dest;
        }

        public HexReader(String sourceStr, int sourcePos, Stream dest)
        {
            m_source = null;
            m_sourceStr = sourceStr;
            m_sourcePos = sourcePos;
            m_dest = dest;
        }

        /// <summary>
        /// Same as the overload below, without returning the count.
        /// </summary>
        public bool TransferHex()
        {
            int bytesRead = 0;
            return m_source == null ?
                TransferHexString(out bytesRead) :
                TransferHexStream(out bytesRead);
        }

        public bool TransferHex(out int bytesRead)
        {
            return m_source == null ?
                TransferHexString(out bytesRead) :
                TransferHexStream(out bytesRead);
        }

        /// <summary>
        /// Reads pairs from the string and writes one byte per pair, so "f3" gives 0xF3. Whitespace
        /// is skipped only before a pair's first digit. A lone digit at the end of the string, or a
        /// non-hex second digit, makes it return false. bytesRead is the number of characters
        /// consumed, whitespace included.
        /// </summary>
        public bool TransferHexString(out int bytesRead)
        {
            lock (convTable_access)
            {
                if (convTable == null)
                    InitializeConversionTable();
            }

            bytesRead = 0;
            int bytesStartPos = m_sourcePos;

            while (m_sourcePos < m_sourceStr.Length)
            {
                byte ch;
                byte b1;
                byte b2;

                // Characters are narrowed to bytes before the lookup, so the index stays inside
                // the 256-entry table.
                ch = (byte)m_sourceStr[m_sourcePos++];
                b1 = convTable[ch];
                if (b1 == OEM_CHARSET)
                {
                    if (ch == '\t' || ch == '\r' || ch == '\n' || ch == ' ')
                        continue;

                    --m_sourcePos;
                    break;
                }
                else
                {
                    b1 <<= 4;
                    if (m_sourcePos >= m_sourceStr.Length)
                        return false;
                    ch = (byte)m_sourceStr[m_sourcePos++];
                    b2 = convTable[ch];
                    if (b2 == OEM_CHARSET)
                        return false;
                    b1 += b2;

                    m_dest.WriteByte(b1);
                }
            }

            bytesRead = m_sourcePos - bytesStartPos;
            return true;
        }

        /// <summary>
        /// Reads pairs straight from the stream. Line breaks between a pair's two digits are
        /// skipped. A '}' right after a first digit writes that digit's value as a whole byte,
        /// pushes the brace back and ends. Any other non-hex character is pushed back with a seek
        /// and ends the run.
        /// </summary>
        public bool TransferHexStream(out int bytesRead)
        {
            lock (convTable_access)
            {
                if (convTable == null)
                    InitializeConversionTable();
            }

            bytesRead = 0;
            while (m_source.CanRead)
            {
                // At the end of the stream ReadByte's -1 narrows to 255, which the table marks as
                // not hex, so the run ends there.
                byte ch = (byte)m_source.ReadByte();
                ++bytesRead;

                byte b1 = convTable[ch];
                if (b1 == OEM_CHARSET)
                {
                    if (ch == '\t' || ch == '\r' || ch == '\n' || ch == ' ')
                        continue;

                    --bytesRead;
                    m_source.Seek(-1, SeekOrigin.Current);
                    break;
                }
                else
                {
                    ch = (byte)m_source.ReadByte();
                    while (ch == '\r' || ch == '\n')
                    {
                        ch = (byte)m_source.ReadByte();
                    }

                    if (ch == '}')
                    {
                        m_source.Seek(-1, SeekOrigin.Current);
                        m_dest.WriteByte(b1);
                        return true;
                    }

                    ++bytesRead;
                    byte b2 = convTable[ch];
                    if (b2 == OEM_CHARSET)
                    {
                        --bytesRead;
                        return false;
                    }
                    b1 <<= 4;
                    b1 += b2;

                    m_dest.WriteByte(b1);
                }
            }
            return true;
        }


        /// <summary>
        /// Lock guarding the one-time build of the shared conversion table.
        /// </summary>
        static object convTable_access = new Object();
        /// <summary>
        /// Built lazily on the first transfer and shared by all HexReader instances.
        /// </summary>
        static byte[] convTable = null;
        Stream m_dest;
        Stream m_source;
        String m_sourceStr;
        int m_sourcePos;
    };
    #endregion        

	/// <summary>
	/// Side picked by the latest border location word for the cell or for the row.
	/// </summary>
	private enum TopLeftBotRight { 
	    None = 0,

                                   Top = 1,
                                   Left = 2,
                                   Bottom = 3,
                                   Right = 4};

	/// <summary>
	/// tlbrCell and tlbrRow are never both set; each border location word clears the other.
	/// </summary>
	private TopLeftBotRight tlbrCell = TopLeftBotRight.None;
    private TopLeftBotRight tlbrRow = TopLeftBotRight.None;


    /// <summary>
    /// Unit type from the latest unit word for spacing or padding.
    /// </summary>
    TableLib.UnitType valType = TableLib.UnitType.PX;



    /// <summary>
    /// Last border style, applied to the side the border location words chose.
    /// </summary>
    BorderLineStyle borderLineStyle = BorderLineStyle.None;


    /// <summary>
    /// Table item of the last property word dispatched through ecTranslateKeyword. The spacing and
    /// padding cases read its parameter value to choose a side.
    /// </summary>
    RTFKeywords.KeywordItem m_keyWordItem;

    /// <summary>
    /// Counts up for each inserted \cellx and down for each \cell; it is the index passed to
    /// UpdateAlignmentForCell.
    /// </summary>
    int cellIndex = 0;
    /// <summary>
    /// Right edge of the previous cell definition in the row, in twips. It restarts at 0 when a row
    /// begins.
    /// </summary>
    int prevXWidth = 0;

        #region Style Support

        /// <summary>
        /// Index in m_styleEntries of the current style, used by \plain to reapply the style's
        /// character format.
        /// </summary>
        int m_curStyleEntryIndex;
        /// <summary>
        /// Style entry being read; null until a style sheet begins.
        /// </summary>
        RTFStyleEntry m_floatingStyle = null;

        #endregion
    }
}
