/*
 * Decodes RTF text from a string or a seekable stream into calls on an ITextDecodeEvents target:
 * characters, paragraph ends, format syncs, tables, pictures, hyperlinks, and merged font, color
 * and style tables. InternalDecode reads one character at a time and sends braces to a stack of
 * saved states, control words to ecParseRtfKeyword and ecTranslateKeyword, and plain or hex bytes
 * to ecParseChar, which routes them by the current destination. Formats in m_chp and m_pap reach
 * the target lazily through dirty flags just before text is emitted. When a group closes and the
 * destination changes, ecEndGroupAction hands the collected table, picture or field data to the
 * target.
 */
namespace DataDynamics.EvviRio.Decoder
{

    using System;
    using System.IO;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Imaging;
    using GrapeCity.QuaveRen;
    using GrapeCity.QuaveRen.Drawing.Gdi;
    using Section = GrapeCity.QuaveRen.Document.Section;
    using NumericUnit = GrapeCity.QuaveRen.Document.Section.NumericUnit;

    /// <summary>
    /// Holds every piece of parse state in instance fields, and InitDecode resets most of it at the
    /// start of each Decode call, so one instance should run one decode at a time and from one
    /// thread.
    /// </summary>
    internal class RTFDecoder
    {

        // 结构化数据保存
        private readonly System.Collections.Generic.List<byte> _fontNameRawBytes = new System.Collections.Generic.List<byte>();
        /// <summary>
        /// These three buffers collect the bytes of the numbering text destinations.
        /// ecEndGroupAction decodes each buffer with GetEncodingString when its group closes, then
        /// clears it.
        /// </summary>
        private readonly System.Collections.Generic.List<byte> _pnTextbRawBytes = new System.Collections.Generic.List<byte>();
        private readonly System.Collections.Generic.List<byte> _pnTextaRawBytes = new System.Collections.Generic.List<byte>();
        private readonly System.Collections.Generic.List<byte> _pnTextRawBytes = new System.Collections.Generic.List<byte>();

        /// <summary>
        /// Created fresh in InitDecode. On '{' both formats are copied by value into an RTFState,
        /// and on '}' they are copied back from it.
        /// </summary>
        private ParaFormat m_pap;// 段落格式
        private CharFormat m_chp;

        /// <summary>
        /// 节格式
        /// </summary>
        private SectionProperties m_sep = new SectionProperties();

        /// <summary>
        /// Only when this is true does InternalDecode throw at the end for an unbalanced group
        /// count. With the default false, unbalanced braces are tolerated.
        /// </summary>
        private bool m_bCheckIntegrity = false;	// 检查括号和状态栈是否匹配
        /// <summary>
        /// Set when an unknown or skipped destination is entered. While it is true, the main loop
        /// drops text and escaped characters but still counts braces. Closing any group clears it,
        /// and so does recognising any keyword.
        /// </summary>
        private bool m_fSkipDestIfUnk = false;
        private int m_cGroup;					// 当前组级					
        private RIS m_ris;						// 当前解析状态 
        private RDS m_destinationState;			// 当前目标状态 
        /// <summary>
        /// Bytes still to be taken as raw data after \bin. ecParseChar decrements it once per
        /// character and returns to normal parsing when it reaches zero.
        /// </summary>
        private Int64 cbBin;					// 当前解析的二进制长度 
        /// <summary>
        /// Records that the first \rtf was seen. A second \rtf makes ecTranslateKeyword return
        /// ecEndOfFile, and that ends the main loop.
        /// </summary>
        private bool m_bRTFKeywordParsed;		// 判断是否解析过该条目 

        /// <summary>
        /// While true, m_leadByte holds the first byte of a double-byte character from a \'xx
        /// escape, and the next escape completes the pair.
        /// </summary>
        bool m_bLeadByteProcessing = false;
        byte m_leadByte = 0;

        /// <summary>
        /// Code page taken from the global code-page keyword. Font names and numbering text for
        /// fonts whose charset is DEFAULT, and font names for SYMBOL charset fonts, are decoded
        /// with it.
        /// </summary>
        int m_unicodeCP = 0;			// unicode的码页号
        /// <summary>
        /// Colour components collected from the red, green and blue keywords and turned into a
        /// Color at each ';' of the colour table. A value of -1 means no red was given. Only
        /// m_floatingRed is reset, and only when the colour table destination begins.
        /// </summary>
        int m_floatingRed = -1;		// 待加入彩色表的红色值 
        int m_floatingGreen = -1;		// 待加入彩色表的绿色值
        int m_floatingBlue = -1;		// 待加入彩色表的蓝色值  
        /// <summary>
        /// The picture being built between the picture destination keyword and the close of its
        /// group. Hex or binary data is written into its m_stream.
        /// </summary>
        PictInfo m_floatingPict = null;	// 待加入图片表的图片 

        /// <summary>
        /// Kind and leader for the next tab stop. They are kept until a tab position keyword packs
        /// them into tabDesc, and then reset to zero so they apply to that one stop only.
        /// </summary>
        int m_floatingTabKind = 0;
        int m_floatingTabLead = 0;

        int m_curUnicodeSkipCount = 0;
        int m_curUniSkipPos = 0;		//skip chars of somke length when meeting the '\u****' unicode character

        /// <summary>
        /// The font-table entry receiving family, charset, pitch and name keywords.
        /// GetEncodingString also uses it to pick a code page.
        /// </summary>
        FontEntry m_curFontEntry = null;

        int m_curFontEntryIndex = -1;
        /// <summary>
        /// Set by every format change and cleared once ecPrintChar has sent the format to the
        /// target. This way repeated keywords cost one sync, issued before the next character.
        /// </summary>
        bool m_bPapDirty = false;
        bool m_bChpDirty = false;

        /// <summary>
        /// Colours are held in RTF order. GetColorByIndex reads this list directly by RTF index,
        /// while m_colorMap, built in TransferColorTable, maps a short RTF index to the target's
        /// short index for text and back colours.
        /// </summary>
        ArrayList m_colorTable = null;	// 存储颜色表 
        Hashtable m_colorMap = null;	// 颜色映射    

        int m_deflangfe = -1;
        /// <summary>
        /// m_fontMap maps the RTF font id, as a string, to the target's font index, also a string.
        /// m_ownerFontMap maps the integer id to the entry's position in m_fontTable.
        /// TransferFontTable fills both maps, and a font-select keyword needs its id in both.
        /// </summary>
        Hashtable m_fontMap = null;	// 字体映射 
        Hashtable m_ownerFontMap = null;
        ArrayList m_fontTable = null;	// 存储字体表
        /// <summary>
        /// Text of the field-instruction destination. It is read for a HYPERLINK target when that
        /// group closes and then replaced with an empty builder.
        /// </summary>
        System.Text.StringBuilder m_fieldInstruction = new System.Text.StringBuilder();

        bool m_bSkipAnsi = false;

        /// <summary>
        /// Collects the characters of a style name until the ';' that ends the style-sheet entry.
        /// </summary>
        System.Text.StringBuilder m_stringBuffer = new System.Text.StringBuilder();

        /// <summary>
        /// Saved RTFState objects, one per open '{'. Only RTFState instances are pushed, and pops
        /// cast back to that type.
        /// </summary>
        Stack m_stateStack = new Stack();

        ITextDecodeEvents m_target;

        int m_rtfVersion = -1;
        int m_characterSet = 1252;
        int m_defaultFontIndex = -1;
        int m_defaultLanguage = 1033;
        int m_currentLang = -1;
        bool m_curRightToLeft = false;
        int m_defaultTabWidth = 720;

        /// <summary>
        /// Multi-byte code page chosen by the last IsLeadByte call. ecTranslateKeyword uses it to
        /// decode the lead-and-trail pair.
        /// </summary>
        int _doubleBytesCodePage = 0;

        //CharSet
        const int CP_ACP = 0;
        const int CP_OEMCP = 1;
        const int CP_MACCP = 2;
        const int CP_THREAD_ACP = 3;
        const int CP_SYMBOL = 42;

        const int ANSI_CHARSET = 0;
        const int DEFAULT_CHARSET = 1;
        const int SYMBOL_CHARSET = 2;
        const int SHIFTJIS_CHARSET = 128;
        const int HANGUL_CHARSET = 129;
        const int GB2312_CHARSET = 134;
        const int CHINESEBIG5_CHARSET = 136;
        const int OEM_CHARSET = 255;
        const int JOHAB_CHARSET = 130;
        const int HEBREW_CHARSET = 177;
        const int ARABIC_CHARSET = 178;
        const int GREEK_CHARSET = 161;
        const int TURKISH_CHARSET = 162;
        const int VIETNAMESE_CHARSET = 163;
        const int THAI_CHARSET = 222;
        const int EASTEUROPE_CHARSET = 238;
        const int RUSSIAN_CHARSET = 204;
        const int MAC_CHARSET = 77;
        const int BALTIC_CHARSET = 186;

        /// <summary>
        /// Exactly one source is set per decode. m_dataStrPos counts the characters consumed in
        /// both modes, and EOF compares it with the string length or the stream length cached in
        /// m_cachedStreamLen.
        /// </summary>
        private System.IO.Stream m_dataStream = null;
        private string m_dataStr = null;

        private int m_dataStrPos = 0;
        private long m_cachedStreamLen;

        private int m_curKeywordIndex = 0;
        #region RTF start

        /// <summary>
        /// 清空字符属性
        /// </summary>
        private void ResetCharacterProperties()
        {
            // After the reset, the character formatting of the current style is copied in when a
            // style sheet was read. So \plain returns to the default style's characters rather
            // than to bare defaults.
            m_chp.Reset();
            if (m_styleEntries != null && m_styleEntries.Count > 0)
            {
                RTFStyleEntry s = (RTFStyleEntry)m_styleEntries[m_curStyleEntryIndex];
                s.m_pap.m_chp.CopyTo(m_chp);
            }
            SetChpDirty();
        }

        /// <summary>
        /// 清空段落属性
        /// </summary>
        private void ResetParagraphProperties()
        {
            // Only the paragraph format is reset here. Character formatting and table state stay
            // as they are.
            m_pap.Reset();
            SetPapDirty();
        }

        /// <summary>
        /// 清空节属性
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
        /// m_bInTable is true from \intbl until \trowd or \row. m_bTableStarted is true from the
        /// first table keyword until text arrives outside a table. m_bCanAddRow and m_bCanAddCell
        /// decide whether \trowd emits a row and whether \cellx emits cells.
        /// </summary>
        bool m_bInTable = false;
        bool m_bTableStarted = false;
        bool m_bCanAddRow
        {
            get;
            set;
        } = true;
        bool m_bCanAddCell = false;
        bool m_bPrevRowInsert = false;
        bool m_bInTrowd = false;

        /// <summary>
        /// m_Row and m_Cell collect the properties of the row and cell being defined. cellIndex
        /// goes up with each emitted \cellx and down with each \cell: after two \cellx it is 1, the
        /// first \cell passes 1 and leaves it at 0.
        /// </summary>
        WPTableRow m_Row = null;
        WPTableCell m_Cell = null;
        int cellIndex = -1;
        int borderWidth = -1;

        Color cellBorderColor = Color.Black;
        int prevXWidth = 0;
        GrapeCity.QuaveRen.BorderLineStyle borderLineStyle = BorderLineStyle.None;
        /// <summary>
        /// The last property keyword looked up. The spacing and padding cases read its constant
        /// parameter to learn which side the value belongs to.
        /// </summary>
        RTFKeywords.KeywordItem m_keyWordItem;

        /// <summary>
        /// Exactly one of these names the side that later border style, width and colour keywords
        /// apply to. Choosing a cell side clears the row side, and the reverse.
        /// </summary>
        TopLeftBotRight tlbrCell = TopLeftBotRight.None;
        TopLeftBotRight tlbrRow = TopLeftBotRight.None;

        NumericUnit nVal = new NumericUnit();
        Section.UnitType valType;
        int cellBackColorIndex = -1;

        private void BeforeOutput()
        {
            // Text or a paragraph end after the table has ended closes the external table first.
            // This keeps table rows and the following body text separate in the target.
            if (!m_bInTable && m_bTableStarted)
            {
                m_bTableStarted = false;
                m_target.ExternalTableEnd();
            }
        }

        // 打印单个字符 
        private RTFResCode ecPrintChar(char ch)
        {

            // The order is fixed: first close any finished table, then push dirty paragraph and
            // character formats, and only then insert the character. That way the target always
            // formats the character with the current state.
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

        internal static int GetCodePageFromCharSet(int charset)
        {
            // Maps an RTF font charset to a code page. ANSI, DEFAULT and every unlisted charset
            // give 1252, and OEM and MAC give the CP constants 1 and 2. For example, charset 134
            // gives 936. GetEncodingString turns 1 into 1252.
            switch (charset)
            {
                case SYMBOL_CHARSET: //2
                    return CP_SYMBOL;
                case SHIFTJIS_CHARSET: //128
                    return 932;
                case HANGUL_CHARSET: //129
                    return 949;
                case GB2312_CHARSET: //134
                    return 936;
                case CHINESEBIG5_CHARSET: //136
                    return 950;
                case OEM_CHARSET: //255
                    return 1;
                case MAC_CHARSET: //77
                    return 2;
                case HEBREW_CHARSET: //177
                    return 1255;
                case ARABIC_CHARSET: //178
                    return 1256;
                case GREEK_CHARSET: //161
                    return 1253;
                case TURKISH_CHARSET: //162
                    return 1254;
                case BALTIC_CHARSET: //186
                    return 1257;
                case EASTEUROPE_CHARSET: //238
                    return 1250;
                case RUSSIAN_CHARSET: //204
                    return 1251;
                case THAI_CHARSET: //222
                    return 874;
                default:
                    return 1252;
            }
        }

        //解析非keyword字符.大多数情况下打印该字符.但该keyword是destination或属性类型时不是这样.
        private RTFResCode ecParseChar(char ch)
        {
            // Binary counting example: after \bin4 cbBin is 4. The first three characters bring it
            // down to 3, 2 and 1, and the fourth brings it to 0, which restores normal parsing.
            // All four characters still go through the destination switch below.
            if (m_ris == RIS.risBin && --cbBin <= 0)
                m_ris = RIS.risNorm;

            switch (m_destinationState)
            {
                case RDS.rdsSkip:
                    //意外的scope,丢弃它 
                    return RTFResCode.ecOK;
                case RDS.rdsNorm:
                case RDS.rdsFieldResult:
                    if (m_bSkipAnsi && m_curUnicodeSkipCount > 0)
                    {
                        m_curUniSkipPos++;
                        if (m_curUniSkipPos == m_curUnicodeSkipCount)
                        {
                            m_bSkipAnsi = false;
                        }
                        break;
                    }

                    // Bytes are reinterpreted through the current font's code page when that font
                    // has an index inside m_fontTable. This is skipped when the character was
                    // already decoded from a lead-and-trail pair.
                    if (m_bLeadByteProcessing == false && m_chp.iFontIndex >= 0 && m_chp.iFontIndex < m_fontTable.Count)
                    {
                        FontEntry fe = (FontEntry)m_fontTable[m_chp.iFontIndex];
                        // Charset 1 is DEFAULT_CHARSET. SYMBOL and DEFAULT fonts pass the
                        // character through unchanged.
                        if (fe.charSet != SYMBOL_CHARSET && fe.charSet != 1) //if not symbol font, convert ansi to unicode
                        {
                            int ch_cp = GetCodePageFromCharSet(fe.charSet);

                            System.Text.Encoding enc;

                            try
                            {
                                enc = System.Text.Encoding.GetEncoding(ch_cp);
                            }
                            catch (ArgumentException)
                            {
                                // An unknown code page falls back to 1252, so the conversion
                                // continues with a default rather than failing.
                                enc = System.Text.Encoding.GetEncoding(1252);
                            }

                            bool curIsLeadByte = false;

                            char curChar = enc.GetChars(new byte[] { (byte)ch })[0];

                            // For code pages 932 and 936, a lone byte that decodes to '?' without
                            // being '?' is taken as a lead byte. The next raw character is then
                            // read and decoded together with it as one character.
                            if ((ch_cp == 932 || ch_cp == 936) && (curChar != ch) && (curChar == '?'))
                            {
                                curIsLeadByte = true;
                            }
                            if (curIsLeadByte == true)
                            {
                                char nextChar = getc();
                                ch = enc.GetChars(new byte[] { (byte)ch, (byte)nextChar })[0];
                            }
                            else
                                ch = curChar;
                        }
                    }

                    // Cleared on every printed character, so a completed double-byte pair affects
                    // only the character it produced.
                    m_bLeadByteProcessing = false;

                    return ecPrintChar(ch);

                case RDS.rdsColorTable:
                    // Each ';' ends one colour entry. An entry with no red component becomes
                    // black, so the positions in the list still match the RTF colour indices. Any
                    // other plain character inside the colour table throws.
                    if (ch == ';')
                    {
                        if (m_floatingRed != -1)
                        {
                            Color ccolor = Color.FromArgb((Int32)m_floatingRed, (Int32)m_floatingGreen, (Int32)m_floatingBlue);
                            m_colorTable.Add(ccolor);
                        }
                        else
                            m_colorTable.Add(Color.Black);
                    }
                    else
                        throw new RichTextException(GrapeCity.QuaveRen.Resources.RTFDecoderException1);
                    break;
                case RDS.rdsStyleSheet:
                    // A ';' closes the style being collected: its trimmed name is stored, it is
                    // appended, and a fresh entry with id 0 starts. An entry without an explicit
                    // style number therefore keeps id 0.
                    if (ch == ';')
                    {
                        m_floatingStyle.m_name = m_stringBuffer.ToString().Trim();
                        m_styleEntries.Add(m_floatingStyle);
                        m_floatingStyle = new RTFStyleEntry();
                        m_floatingStyle.m_id = 0;
                        m_stringBuffer = new System.Text.StringBuilder();
                    }
                    else
                        m_stringBuffer.Append(ch);
                    break;
                case RDS.rdsFontTable:
                    if (ch == ';')
                    {
                        // A ';' ends a font entry. Without a preceding font id there is no entry
                        // to name, so the decode throws ecMissignFontSelector.
                        if (m_curFontEntry == null)
                        {
                            ThrowRTFException(RTFResCode.ecMissignFontSelector);
                        }
                        // SYMBOL and DEFAULT fonts decode their names with the global code page.
                        // Other fonts use the code page of their own charset, and an unavailable
                        // code page falls back to 1252.
                        int fontNameCharSet = m_curFontEntry.charSet == SYMBOL_CHARSET || m_curFontEntry.charSet == DEFAULT_CHARSET ? m_unicodeCP : GetCodePageFromCharSet(m_curFontEntry.charSet);

                        System.Text.Encoding enc;

                        try
                        {
                            enc = System.Text.Encoding.GetEncoding(fontNameCharSet);
                        }
                        catch (ArgumentException)
                        {
                            enc = System.Text.Encoding.GetEncoding(1252);
                        }

                        // The buffer is cleared after decoding so the next entry's name starts
                        // empty. The buffer is also cleared when a new font id is seen.
                        m_curFontEntry.m_faceName = enc.GetString(_fontNameRawBytes.ToArray());
                        _fontNameRawBytes.Clear();
                    }
                    else
                        _fontNameRawBytes.Add((byte)ch);

                    break;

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
                case RDS.rdsListTableList:
                    break;
                case RDS.rdsPicture:
                    // Binary picture data after \bin arrives here byte by byte. Without an open
                    // picture stream, a plain Exception is thrown.
                    if (m_floatingPict == null || m_floatingPict.m_stream == null)
                        throw new Exception();
                    m_floatingPict.m_stream.WriteByte((byte)ch);
                    break;
                case RDS.rdsField:
                    // 暂时认为在field中 
                    break;
                case RDS.rdsFieldIntruction:
                    // Field-instruction text is only collected here. It is interpreted when the
                    // group ends.
                    m_fieldInstruction.Append(ch);

                    break;
                default:
                    break;
            }

            return RTFResCode.ecOK;
        }

        private RTFResCode ecPushRtfState()
        {
            RTFState newState = new RTFState();

            m_chp.CopyTo(newState.m_chp);
            m_pap.CopyTo(newState.m_pap);
            newState.m_sep = m_sep;
            newState.m_destinationState = m_destinationState;
            newState.m_internalState = m_ris;
            newState.m_fontIndex = m_curFontEntryIndex;

            newState.m_unicodeSkipCharCount = m_curUnicodeSkipCount;
            newState.m_lang = m_currentLang;
            newState.m_righttoleft = m_curRightToLeft;

            m_stateStack.Push(newState);
            m_cGroup++;

            return RTFResCode.ecOK;
        }

        private RTFResCode ecPopRtfState()
        {
            // An extra '}' with nothing saved is ignored rather than reported, and m_cGroup is
            // left as it is.
            if (m_stateStack.Count == 0)
                return RTFResCode.ecOK;

            RTFState oldState = (RTFState)m_stateStack.Pop();

            // The formats are restored before any end-of-group action runs, and both are marked
            // dirty so the next output resyncs the target. The restored format is then the one
            // that, for example, receives a hyperlink index set by the end action.
            oldState.m_chp.CopyTo(m_chp);
            oldState.m_pap.CopyTo(m_pap);
            m_sep = oldState.m_sep;
            SetChpDirty();
            SetPapDirty();

            // End actions run only when the closing group's destination differs from the enclosing
            // one. Sub-groups inside a font table or style sheet therefore do not trigger a
            // transfer; closing the table group itself does.
            if (m_destinationState != oldState.m_destinationState)
            {
                RTFResCode ec;
                if ((ec = ecEndGroupAction(m_destinationState)) != RTFResCode.ecOK)
                    return ec;
            }

            m_destinationState = oldState.m_destinationState;
            m_ris = oldState.m_internalState;
            m_curFontEntryIndex = oldState.m_fontIndex;
            m_curUnicodeSkipCount = oldState.m_unicodeSkipCharCount;
            m_currentLang = oldState.m_lang;
            m_curRightToLeft = oldState.m_righttoleft;

            // A pending fallback skip never carries past the end of a group.
            m_bSkipAnsi = false;

            m_cGroup--;

            m_fSkipDestIfUnk = false;


            return RTFResCode.ecOK;
        }

        private void ThrowRTFException(RTFResCode ec)
        {
            // Failure codes become RichTextException with a message prefix from resources.
            // ecUnknownFontIndex uses its own prefix, and every other code shares one.
            if (ec == RTFResCode.ecUnknownFontIndex)
                throw new RichTextException(GrapeCity.QuaveRen.Resources.RTFDecoderException3 + ec.ToString());
            else
                throw new RichTextException(GrapeCity.QuaveRen.Resources.RTFDecoderException2 + ec.ToString());
        }


        private void InitDecode()
        {
            m_bRTFKeywordParsed = false;
            m_fSkipDestIfUnk = false;

            m_cGroup = 0;
            m_destinationState = RDS.rdsNorm;
            m_ris = RIS.risNorm;
            m_bLeadByteProcessing = false;
            m_unicodeCP = 0;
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

            m_colorMap = new Hashtable();
            m_fontMap = new Hashtable();
            m_ownerFontMap = new Hashtable();
            m_fontTable = new ArrayList();
            m_colorTable = new ArrayList();

            m_chp = new CharFormat();
            m_pap = new ParaFormat();
        }

        #endregion

        #region RTF data access

        private char getc()
        {
            // In string mode, reading past the end returns '\0' but still advances the position.
            // EOF stays true and the main loop ignores the '\0'.
            if (m_dataStream == null)
            {
                if (m_dataStr == null || m_dataStrPos < 0 || m_dataStrPos >= m_dataStr.Length)
                {
                    m_dataStrPos++;
                    return '\0';
                }
                return m_dataStr[m_dataStrPos++];
            }
            else
            {
                // In stream mode each byte becomes one char with no decoding. Multi-byte text is
                // rebuilt later from code pages, not here.
                m_dataStrPos++;
                return (char)m_dataStream.ReadByte();
            }
        }

        private void ungetc()
        {
            // Steps back one character. In stream mode this needs a seekable stream, and it keeps
            // m_dataStrPos equal to the bytes consumed.
            m_dataStrPos--;
            if (m_dataStream != null)
                m_dataStream.Seek(-1, SeekOrigin.Current);
        }

        private bool EOF()
        {
            // End is judged by the position counter, not by the stream itself. Anything that reads
            // the stream directly, like HexReader, must add what it read to m_dataStrPos.
            if (m_dataStream == null)
                return (m_dataStr == null || m_dataStrPos >= m_dataStr.Length);
            else
                return m_dataStrPos >= m_cachedStreamLen;
        }

        #endregion

        /// <summary>
        /// Decodes an in-memory RTF string. Characters above 0xFF in the string are used as they
        /// are, not as bytes.
        /// </summary>
        public void Decode(string str, ITextDecodeEvents target)
        {
            m_dataStream = null;
            m_dataStr = str;
            m_dataStrPos = 0;
            InternalDecode(target);
        }

        public void Decode(System.IO.Stream dataStream, ITextDecodeEvents target)
        {
            // The stream's Length is read once, and ungetc and HexReader seek within it. The
            // stream must therefore support Length and Seek.
            m_dataStream = dataStream;
            m_cachedStreamLen = m_dataStream.Length;
            m_dataStr = null;
            m_dataStrPos = 0;
            InternalDecode(target);
        }

        private void InternalDecode(ITextDecodeEvents target)
        {
            RTFResCode ec;
            // cNibble and lParam carry a half-read hex byte between loop iterations. cNibble
            // counts down from 2 digits, and lParam accumulates their value.
            int cNibble = 2;
            int lParam = 0;
            bool bStopParse = false;

            InitDecode();
            m_target = target;

            while (!bStopParse && !EOF())
            {
                char ch = getc();
                if (m_cGroup < 0)
                    ThrowRTFException(RTFResCode.ecStackUnderflow);

                // In binary mode every character, braces and backslashes included, goes straight
                // to ecParseChar until cbBin runs out.
                if (m_ris == RIS.risBin)
                {
                    if ((ec = ecParseChar(ch)) != RTFResCode.ecOK)
                        ThrowRTFException(ec);
                }
                else
                {
                    switch (ch)
                    {
                        case '{':
                            if ((ec = ecPushRtfState()) != RTFResCode.ecOK)
                                ThrowRTFException(ec);
                            break;
                        case '}':
                            if ((ec = ecPopRtfState()) != RTFResCode.ecOK)
                                ThrowRTFException(ec);
                            break;
                        case '\\':
                            // Inside a skipped destination only escaped '{', '}' and '\\' are
                            // consumed. This stops them from changing the brace count. Any other
                            // character after the backslash is pushed back and ignored as plain
                            // text.
                            if (m_fSkipDestIfUnk)
                            {
                                if (EOF())
                                    break;
                                char nextchar = getc();
                                if (nextchar != '{' && nextchar != '}' && nextchar != '\\')
                                {
                                    ungetc();
                                }
                                break;
                            }
                            // ecEndOfFile, from input running out mid-keyword or a second \rtf,
                            // stops the loop and lowers the group count once. Every other failure
                            // code throws.
                            if ((ec = ecParseRtfKeyword()) != RTFResCode.ecOK)
                            {
                                if (ec == RTFResCode.ecEndOfFile)
                                {
                                    m_cGroup--;
                                    bStopParse = true;
                                }
                                else
                                {
                                    ThrowRTFException(ec);
                                }
                            }
                            break;
                        // Carriage returns, line feeds and NUL characters in the source are never
                        // text.
                        case '\r':
                        case '\n':
                        case '\0':
                            break;
                        default:
                            if (m_fSkipDestIfUnk)
                                break;

                            if (m_ris == RIS.risNorm)
                            {
                                if ((ec = ecParseChar(ch)) != RTFResCode.ecOK)
                                    ThrowRTFException(ec);
                            }
                            else
                            {
                                // Plain characters here must be hex digits. Any internal state
                                // other than normal or hex raises ecInvalidHex.
                                if (m_ris != RIS.risHex)
                                    ThrowRTFException(RTFResCode.ecInvalidHex);

                                // Picture data is read in bulk. The digit just read is pushed back
                                // so BurstRead sees it as the first digit of the run.
                                if (m_destinationState == RDS.rdsPicture)
                                {
                                    ungetc();

                                    if ((ec = BurstRead()) != RTFResCode.ecOK)
                                        ThrowRTFException(ec);

                                }
                                else
                                {
                                    // Each digit shifts the previous value left by 4 bits. For the
                                    // digits '4' then 'a', lParam goes 0, 4, 64, 74, and character
                                    // 74 is passed on once both digits are in.
                                    lParam <<= 4;
                                    if (char.IsDigit(ch))
                                        lParam += ch - '0';
                                    else
                                        if (char.IsLower(ch))
                                    {
                                        if (ch < 'a' || ch > 'f')
                                            ThrowRTFException(RTFResCode.ecInvalidHex);
                                        lParam += 10 + ch - 'a';
                                    }
                                    else
                                    {
                                        if (ch < 'A' || ch > 'F')
                                            ThrowRTFException(RTFResCode.ecInvalidHex);
                                        lParam += 10 + ch - 'A';
                                    }

                                    cNibble--;
                                    // After two digits one byte is complete. It goes through
                                    // ecParseChar like a literal character, and the nibble state
                                    // resets for the next byte.
                                    if (cNibble == 0)
                                    {
                                        if ((ec = ecParseChar((char)lParam)) != RTFResCode.ecOK)
                                            ThrowRTFException(ec);
                                        cNibble = 2;
                                        lParam = 0;
                                    }

                                }

                            }

                            break;
                    }
                }
            }

            // Only with integrity checking on does a leftover positive group count or a negative
            // one throw. Otherwise a truncated document is accepted.
            if (m_bCheckIntegrity == true)
            {
                if (m_cGroup < 0)
                    ThrowRTFException(RTFResCode.ecStackUnderflow);
                if (m_cGroup > 0)
                    ThrowRTFException(RTFResCode.ecUnmatchedBrace);
            }

            return;
        }

        /// <summary>
        /// ecOK is the only success value. InternalDecode turns any other code it receives into an
        /// exception through ThrowRTFException, except ecEndOfFile, which ends parsing quietly.
        /// </summary>
        internal enum RTFResCode
        {
            ecOK = 0,
            ecStackUnderflow = 1,
            ecStackOverflow = 2,
            ecUnmatchedBrace = 3,
            ecInvalidHex = 4,
            ecBadTable = 5,
            ecAssertion = 6,
            ecEndOfFile = 7,
            ecBadFontTableIndex = 8,
            ecOutOfMemory = 9,
            ecMissignFontSelector = 10,
            ecFontNameTooLong = 11,
            ecUnknownFontIndex = 12,
            ecUnknownColorIndex = 13,
            ecBurstReadError = 14,
            ecHexCharError = 15,
            ecFail = 16
        }

        /// <summary>
        /// Which side of a cell or row a border keyword refers to. None means no side has been
        /// chosen yet.
        /// </summary>
        private enum TopLeftBotRight
        {
            None = 0,
            Top = 1,
            Left = 2,
            Bottom = 3,
            Right = 4
        }

        /// <summary>
        /// A snapshot of the group-scoped state pushed for each '{'. m_chp and m_pap are allocated
        /// here so CopyTo can fill them.
        /// </summary>
        internal class RTFState
        {
            internal CharFormat m_chp = new CharFormat();
            internal ParaFormat m_pap = new ParaFormat();
            internal SectionProperties m_sep;
            internal RDS m_destinationState;
            internal RIS m_internalState;
            internal int m_fontIndex;
            internal int m_unicodeSkipCharCount;
            internal int m_lang;
            internal bool m_righttoleft;
        }

        #region Functions of Decoding RTF

        /// <summary>
        /// Checks ASCII letters only, so a control word ends at the first digit, '-', space or
        /// other character.
        /// </summary>
        private static bool IsLetter(char ch)
        {
            return (((ch >= 'a') && (ch <= 'z')) || ((ch >= 'A') && (ch <= 'Z')));
        }

        private static bool IsDigit(char ch)
        {
            return ((ch >= '0' && ch <= '9'));
        }

        /// <summary>
        /// Decodes numbering text bytes with the current font entry's code page. SYMBOL uses 1252,
        /// DEFAULT uses the global code page, and code page 1 from an OEM charset is changed to
        /// 1252. An unsupported code page is not caught here.
        /// </summary>
        private string GetEncodingString(System.Collections.Generic.List<byte> data)
        {
            int ch_cp = 0;

            if (m_curFontEntry.charSet == SYMBOL_CHARSET)
                ch_cp = 1252;
            else
            {
                ch_cp = m_curFontEntry.charSet == DEFAULT_CHARSET ? m_unicodeCP : GetCodePageFromCharSet(m_curFontEntry.charSet);

                if (ch_cp == 1)
                    ch_cp = 1252;
            }

            return System.Text.Encoding.GetEncoding(ch_cp).GetString(data.ToArray());
        }

        /// <summary>
        /// Reads one control word after a backslash. "\fs24 " gives keyword "fs" with parameter 24,
        /// and the space is consumed as its delimiter. In "\b0\i" the keyword "b" gets parameter 0,
        /// and the next backslash is pushed back so the main loop sees it. The result is passed to
        /// ecTranslateKeyword.
        /// </summary>
        private RTFResCode ecParseRtfKeyword()
        {
            char ch;
            bool fParam = false;
            bool fNeg = false;
            int param = 0;
            m_curKeywordIndex++;

            System.Text.StringBuilder szKeywordSB = new System.Text.StringBuilder();

            System.Text.StringBuilder szParamSB = new System.Text.StringBuilder();

            // 解析keyword前要检查是否到了文件尾
            if (EOF()) return RTFResCode.ecEndOfFile;

            // 从文件中获取一个字符 
            ch = getc();

            // A non-alphanumeric character is a control symbol such as \' or \~, and it is
            // translated on its own with no parameter.
            if (!char.IsLetterOrDigit(ch))
            {
                bool bSkipDestKeyword = false;
                // "\*\" marks an optional destination. The keyword is prefixed with "*\" and
                // parsing continues with the letters that follow. A lone '*' without a backslash
                // is pushed back and treated as a control symbol.
                if (ch == '*')
                {
                    char nextChar = getc();
                    if (nextChar == '\\')
                    {
                        ch = getc();
                        szKeywordSB.Append("*\\");
                        bSkipDestKeyword = true;
                    }
                    else
                    {
                        ungetc();
                    }
                }

                // 如果是控制符或者分割的大括号 
                if (!bSkipDestKeyword)
                    return ecTranslateKeyword(ch.ToString(), 0, fParam);
            }

            while (!EOF() && IsLetter(ch))
            {
                // 把取得的字符放在keyword中 
                szKeywordSB.Append(ch);

                // 再取一字符 
                ch = getc();
            }

            // 检查keyword是否是负数 
            if (ch == '-')
            {
                fNeg = true;

                // 检查是否到文件尾 
                if (EOF()) return RTFResCode.ecEndOfFile;

                // 取下一个字符 
                ch = getc();
            }

            // 检查参数是否存在 
            if (IsDigit(ch))
            {
                // 取得参数 

                fParam = true;

                // Digits are collected into a string first. A keyword whose letters are followed
                // by no digit is reported with fParam false and parameter 0.
                while (IsDigit(ch))
                {
                    szParamSB.Append(ch);
                    ch = getc();
                }
                try
                {
                    // Digit strings of 16 or more characters give 0. Shorter ones that still
                    // overflow Int32 throw inside Convert, and the empty catch leaves param at 0.
                    if (szParamSB.ToString().Length < 16)
                    {
                        param = Convert.ToInt32(szParamSB.ToString());

                        if (fNeg == true)
                            param = -param;
                    }
                    else
                    {
                        param = 0;
                    }
                }
                catch (System.Exception)
                { }
            }

            // 最后检查当前字符是不是非预想字符.如果是,将文件指针返回一个字符.
            // 否则,所有后续工作将会从当前文件的下一个字符开始,而当前字符将会
            // 被丢失 
            if (ch != ' ') ungetc();

            // 返回结果 
            return ecTranslateKeyword(szKeywordSB.ToString(), param, fParam);

        }

        /// <summary>
        /// Applies one parsed control word. Hex escapes are decoded here. Inside tables, style
        /// sheets, pictures, lists and numbering, the keyword goes to a destination-specific
        /// parser. Everything else is looked up in RTFKeywords and handled by its type: property,
        /// character, destination, special or global.
        /// </summary>
        private RTFResCode ecTranslateKeyword(string szKeyword, long param, bool fParam)
        {
            if (szKeyword.Length == 0)
                return RTFResCode.ecOK;

            // \' is followed by exactly two hex digits. End of input before either digit gives
            // ecHexCharError.
            if (szKeyword[0] == '\'')
            {
                if (EOF())
                    return RTFResCode.ecHexCharError;
                char hbChar = getc();
                // Line breaks may sit between the escape and its digits, or between the two
                // digits, and they are skipped.
                while (hbChar == '\r' || hbChar == '\n')
                    hbChar = getc();

                if (EOF())
                    return RTFResCode.ecHexCharError;
                char lbChar = getc();
                while (lbChar == '\r' || lbChar == '\n')
                    lbChar = getc();

                string hexCharCode = new string(new char[] { hbChar, lbChar });

                char ch;
                try
                {
                    // For example, "e9" gives character 0xE9. Characters that are not hex make the
                    // parse throw, and that becomes ecHexCharError.
                    ch = (char)short.Parse(hexCharCode, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (System.Exception)
                {
                    return RTFResCode.ecHexCharError;
                }

                bool fChangeAnsiCharToUnicode = false;

                // In font names and numbering text the byte is stored raw, to be decoded later
                // with the font's code page.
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
                    {
                        m_bSkipAnsi = false;
                    }
                    return RTFResCode.ecOK;
                }

                // A lead byte is pending, so this escape is its trail byte. The pair is decoded
                // with the code page IsLeadByte chose, and a single resulting character is handed
                // to ecParseChar.
                if (m_bLeadByteProcessing)
                {
                    byte[] hexbyte = new byte[3];
                    if (m_bLeadByteProcessing)
                    {
                        hexbyte[0] = m_leadByte;
                        hexbyte[1] = (byte)ch;

                        char[] bchar = System.Text.Encoding.GetEncoding(_doubleBytesCodePage).GetChars(hexbyte, 0, 2);
                        if (bchar.Length == 1)
                        {
                            return ecParseChar(bchar[0]);
                        }
                    }
                }
                else
                    if (IsLeadByte(ch))
                {
                    // The first byte of a pair is held back, and nothing is printed until the
                    // trail byte arrives.
                    m_leadByte = (byte)ch;
                    m_bLeadByteProcessing = true;
                    return RTFResCode.ecOK;
                }

                if (fChangeAnsiCharToUnicode)
                {
                    return ecPrintChar(ch);
                }
                else
                {
                    return ecParseChar(ch);
                }
            }
            else
                if (szKeyword[0] == '*')
            {
                // "*\pn" is renamed to "pn" so the numbering destination is recognised. Other
                // starred names keep their prefix for the lookup.
                if (szKeyword.Length > 2)
                {
                    string destName = szKeyword.Substring(2);
                    if (destName == "pn")
                        szKeyword = destName;
                }
            }
            else if (szKeyword == "pntxtb" || szKeyword == "pntxta")
            {

            }
            else
            {
                // Inside special destinations, keywords go to that destination's own parser and
                // skip the general table. In the font table, keywords that RTFKeywords lists as
                // destinations still fall through below, so nested destinations can be entered.
                if (m_destinationState == RDS.rdsColorTable)
                    return ecParseColorTableKeyword(szKeyword, param, fParam);
                else if (m_destinationState == RDS.rdsFontTable)
                {
                    RTFKeywords.KeywordItem keywordItem = new RTFKeywords.KeywordItem();
                    if (!RTFKeywords.Lookup(szKeyword, ref keywordItem) || keywordItem.m_type != KeywordType.kwdDest)
                        return ecParseFontTableKeyword(szKeyword, param, fParam);
                }
                else if (m_destinationState == RDS.rdsStyleSheet)
                    return ecParseStyleSheetKeyword(szKeyword, param, fParam);
                else if (m_destinationState == RDS.rdsPicture)
                    return ecParsePicture(szKeyword, (int)param, fParam);
                else if (m_destinationState == RDS.rdsListTable || m_destinationState == RDS.rdsListTableList)
                    return ecParseListTableKeyword(szKeyword, param, fParam);
                else if (m_destinationState == RDS.rdsPn)
                    return ecParsePnKeyword(szKeyword, param, fParam);
                else if (m_destinationState == RDS.rdsPnText)
                    return ecParsePnTextKeyword(szKeyword, param, fParam);
            }

            // A keyword missing from RTFKeywords is ignored. If it carries the "*" prefix, its
            // whole group is skipped, as optional destinations require.
            RTFKeywords.KeywordItem keyword = new RTFKeywords.KeywordItem();
            if (!RTFKeywords.Lookup(szKeyword, ref keyword))
            {
                if (szKeyword[0] == '*')
                {
                    m_destinationState = RDS.rdsSkip;
                    m_fSkipDestIfUnk = true;
                }

                return RTFResCode.ecOK;
            }

            m_fSkipDestIfUnk = false;

            switch (keyword.m_type)
            {
                case KeywordType.kwdProp:
                    // Keywords that carry a constant value in the table use it when no parameter
                    // was written. For example, a bare toggle keyword gets the table's default
                    // instead of 0.
                    if (keyword.m_bIsConst == true && fParam == false)
                        param = keyword.m_paramValue;
                    m_keyWordItem = keyword;
                    return ecApplyPropChange(keyword.m_id, (int)param);
                // Character keywords go through ecParseChar so the destination still applies.
                // Wide-character keywords print directly.
                case KeywordType.kwdChar:
                    return ecParseChar(Convert.ToChar(keyword.m_paramValue));
                case KeywordType.kwdCharW:
                    return ecPrintChar(Convert.ToChar(keyword.m_paramValue));
                case KeywordType.kwdDest:
                    return ecChangeDest(keyword.m_id);
                case KeywordType.kwdSpec:
                    // The byte count must be stored before ecParseSpecialKeyword switches to
                    // binary mode, because ecParseChar counts it down from the next character.
                    if (keyword.m_id == IPROP.ipfnBin)
                        cbBin = param;
                    return ecParseSpecialKeyword(ref keyword);
                case KeywordType.kwdGlobal:
                    switch (keyword.m_id)
                    {
                        case IPROP.iGlobalRTFVersion:
                            // The first \rtf stores the version. Any later one is treated as the
                            // end of the document.
                            if (m_bRTFKeywordParsed)
                            {
                                return RTFResCode.ecEndOfFile;
                            }
                            else
                            {
                                m_bRTFKeywordParsed = true;
                                m_rtfVersion = (int)param;
                            }
                            break;
                        case IPROP.iGlobalCharset0:
                        case IPROP.iGlobalCharset1:
                        case IPROP.iGlobalCharset2:
                        case IPROP.iGlobalCharset3:
                            // The four charset keywords are consecutive IPROP values, so the
                            // offset from the first gives 0 to 3.
                            m_characterSet = (int)(keyword.m_id - IPROP.iGlobalCharset0);
                            break;
                        case IPROP.iGlobalUnicodeCP:
                            m_unicodeCP = (int)param;
                            break;
                        case IPROP.iGlobalDefaultFont:
                            m_defaultFontIndex = (int)param;
                            break;
                        case IPROP.iGlobalDefaultLang:
                            m_defaultLanguage = (int)param;
                            m_currentLang = (int)param;
                            break;
                        case IPROP.iGlobalDefaultTabWidth:
                            m_defaultTabWidth = (int)param;
                            if (m_target != null)
                                m_target.SetDefaultTabWidth(m_defaultTabWidth);
                            break;
                    }

                    return RTFResCode.ecOK;
                default:
                    return RTFResCode.ecBadTable;

            }
        }

        /// <summary>
        /// Switches the destination for the current group. Once inside a skipped group, nested
        /// destinations stay skipped.
        /// </summary>
        private RTFResCode ecChangeDest(IPROP propID)
        {
            if (m_destinationState == RDS.rdsSkip)
            {
                return RTFResCode.ecOK;
            }

            switch (propID)
            {
                case IPROP.idestPict:
                    m_destinationState = RDS.rdsPicture;
                    // A new picture with an empty MemoryStream is started. It is filled by hex or
                    // binary data and handed on when the group closes.
                    m_floatingPict = new PictInfo();
                    if (m_floatingPict == null)
                        return RTFResCode.ecOutOfMemory;

                    m_floatingPict.m_stream = new System.IO.MemoryStream();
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
                    // Entering a style sheet replaces the list of entries and starts a fresh entry
                    // with id 0.
                    m_curStyleEntryIndex = 0;
                    m_styleEntries = new ArrayList();
                    m_floatingStyle = new RTFStyleEntry();
                    m_floatingStyle.m_id = 0;
                    break;
                case IPROP.idestPn:
                    // Entering numbering marks the current paragraph as numbered before any
                    // numbering keywords are read.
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
                    // Any destination not handled above is skipped, so its text never reaches the
                    // target.
                    m_destinationState = RDS.rdsSkip;
                    break;

            }

            return RTFResCode.ecOK;
        }

        private RTFResCode ecApplyPropChange(IPROP iprop, int val)
        {
            // Live keywords change the current paragraph and character formats.
            return ecApplyPropChangeEx(m_pap, m_chp, iprop, val);
        }

        private RTFResCode ecApplyStylePropChange(IPROP iprop, int val)
        {
            // Style-sheet keywords change the floating style's own formats, not the current
            // document formatting.
            return ecApplyPropChangeEx(m_floatingStyle.m_pap, m_floatingStyle.m_pap.m_chp, iprop, val);
        }

        private RTFResCode ecApplyPropChangeEx(ParaFormat pap, CharFormat chp, IPROP iprop, int val)
        {
            // Property keywords inside a skipped destination have no effect.
            if (m_destinationState == RDS.rdsSkip)
                return RTFResCode.ecOK;

            switch (iprop)
            {

                case IPROP.ipropBold:
                    // Only a parameter of 1 turns bold on, and any other value turns it off.
                    // Italic works the same way.
                    if (val == 1)
                        chp.bBold = true;
                    else
                        chp.bBold = false;
                    SetChpDirty();
                    break;
                case IPROP.ipropItalic:
                    if (val == 1)
                        chp.bItalic = true;
                    else
                        chp.bItalic = false;
                    SetChpDirty();
                    break;
                case IPROP.ipropTextColor:
                    // Colour 0 is stored as 0 directly. Any other RTF colour index is translated
                    // through m_colorMap, and an index missing from the map returns
                    // ecUnknownColorIndex, which InternalDecode throws.
                    if (val == 0)
                        chp.textColor = 0;
                    else
                    {
                        if (!m_colorMap.ContainsKey((short)val))
                            return RTFResCode.ecUnknownColorIndex;
                        chp.textColor = ((short)m_colorMap[((short)val)]);
                    }
                    SetChpDirty();
                    break;
                case IPROP.ipropBackColor:
                    if (val == 0)
                        chp.backColor = 0;
                    else
                    {
                        if (!m_colorMap.ContainsKey((short)val))
                            return RTFResCode.ecUnknownColorIndex;
                        chp.backColor = ((short)m_colorMap[((short)val)]);
                    }
                    SetChpDirty();
                    break;
                case IPROP.ipropHidden:
                    // Hidden, deleted and protected each flip their current state on every
                    // occurrence, whatever the parameter.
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
                    // A parameter of 1 flips strike-through, and any other value clears it.
                    if (val == 1)
                        chp.bStrike = !chp.bStrike;
                    else
                        chp.bStrike = false;
                    SetChpDirty();
                    break;
                case IPROP.ipropSubscript:
                    chp.supersubscript = 2;//SUB subscript
                    SetChpDirty();
                    break;
                case IPROP.ipropSuperscript:
                    chp.supersubscript = 1;//NORMAL_SUPERSCRIPT NormalSuperscript
                    SetChpDirty();
                    break;
                case IPROP.ipropNosubsuper:
                    chp.supersubscript = 0;//NORMAL normal
                    SetChpDirty();
                    break;
                case IPROP.ipropVPositionUp:
                    chp.vPosition = val / 2;//[in halfpoints]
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
                case IPROP.ipropUnicode:
                    // The low 16 bits are printed, so negative values wrap: -3913 & 0xFFFF is
                    // 61623 (0xF0B7).
                    UInt16 unicode = (UInt16)(val & 0xFFFF);
                    ecPrintChar(Convert.ToChar(unicode));
                    if (m_curUnicodeSkipCount < 0)
                    {
                        char unicodeChar = Convert.ToChar(unicode);

                        System.Text.UnicodeEncoding encoder = new System.Text.UnicodeEncoding();
                        int byteCount = encoder.GetByteCount(unicodeChar.ToString());
                        m_curUnicodeSkipCount = byteCount - 1;
                    }

                    m_curUniSkipPos = 0;
                    m_bSkipAnsi = true;

                    break;
                case IPROP.ipropUnderline:
                    chp.underlineStyle = (short)val;
                    SetChpDirty();
                    break;
                case IPROP.ipropFontSelect:
                    // The font id must appear in both maps built by TransferFontTable.
                    // m_curFontEntryIndex gets the table position, and iFontIndex gets the
                    // target's index.
                    if (m_ownerFontMap.ContainsKey(val) == false)
                        return RTFResCode.ecUnknownFontIndex;

                    m_curFontEntryIndex = (int)(m_ownerFontMap[val]);

                    if (m_fontMap.ContainsKey(val.ToString()) == false)
                        return RTFResCode.ecUnknownFontIndex;
                    chp.iFontIndex = Convert.ToInt16((m_fontMap[val.ToString()]));

                    SetChpDirty();
                    break;
                case IPROP.ipropFontSize:
                    if (val == 0)
                    {
                        Console.WriteLine("");
                    }
                    chp.fontSizeH = (short)val;
                    SetChpDirty();
                    break;
                case IPROP.ipropCaps:
                    // A parameter of 2 flips caps. Otherwise 0 clears it, and any other value sets
                    // it.
                    if (val == 2)
                        chp.bCaps = !chp.bCaps;
                    else
                        chp.bCaps = val == 0 ? false : true;
                    SetChpDirty();
                    break;
                case IPROP.ipropStyleIndex:
                    // The RTF style number is translated through m_styleMap to the target's style
                    // index. Unknown numbers use 0. The paragraph's embedded character format is
                    // then copied into the live character format.
                    if (m_styleMap[val] != null)
                    {
                        pap.styleIndex = (int)m_styleMap[val];
                    }
                    else
                    {
                        pap.styleIndex = 0;
                    }
                    pap.m_chp.CopyTo(chp);
                    SetChpDirty();
                    SetPapDirty();
                    break;
                case IPROP.ipropPlain:
                    ResetCharacterProperties();
                    break;
                case IPROP.ipropPnLvl:

                    // Numbering level keywords change only the bullet format and mark the
                    // paragraph dirty.
                    pap.m_bulletFormat.pnlevel = val;
                    SetPapDirty();
                    break;
                case IPROP.ipropPnLvlblt:
                    pap.m_bulletFormat.pnlevel = (short)(RTFKeywords.PNLANGUAGE.pnlvlbullet);
                    SetPapDirty();
                    break;
                case IPROP.ipropPnLvlBody:
                    pap.m_bulletFormat.pnlevel = (short)(RTFKeywords.PNLANGUAGE.pnlvlbody);
                    SetPapDirty();
                    break;
                case IPROP.ipropPnLvlCont:
                    pap.m_bulletFormat.pnlevel = (short)(RTFKeywords.PNLANGUAGE.pnlvlcont);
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
                    if (m_ownerFontMap.ContainsKey(val) == false)
                        return RTFResCode.ecUnknownFontIndex;

                    m_curFontEntryIndex = (int)(m_ownerFontMap[val]);

                    if (m_fontMap.ContainsKey(val.ToString()) == false)
                        return RTFResCode.ecUnknownFontIndex;
                    pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16((m_fontMap[val.ToString()]));

                    SetPapDirty();
                    break;
                case IPROP.ipropPnFs:
                    pap.m_bulletFormat.m_pn_chp.fontSizeH = (short)val;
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
                    pap.righttoleft = (val != 0);
                    SetPapDirty();
                    break;
                case IPROP.ipropJust:
                    // Value 6 is mapped to 0, and value 3 stays 3. The result is stored as the
                    // paragraph alignment byte.
                    if (val == 6) // ALIGN_DISTRIBUTED 
                        val = 0; // the same for sheet as ALIGN_LEFT 
                    if (val == 3) // ALIGN_JUSTIFY_MED
                        val = 3; // words aligned better than ALIGN_JUSTIFY 
                    pap.jc = (byte)val;
                    SetPapDirty();
                    break;
                case IPROP.ipropDOPKeepTogether:
                    if (m_target != null)
                        m_target.SetWidowCtrl(true);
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
                    pap.overflowpunc = (val == 0);
                    SetPapDirty();
                    break;
                case IPROP.ipropNoCWrap:
                    pap.nowordbreak = (val == 0);
                    SetPapDirty();
                    break;
                case IPROP.ipropNoWWrap:
                    pap.nowordwrap = (val == 0);
                    SetPapDirty();
                    break;
                case IPROP.ipropParFontAlignment:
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
                    pap.lineSpacing.fMultLinespace = val == 0 ? false : true;
                    SetPapDirty();
                    break;
                case IPROP.ipropLang:
                    pap.language = val;
                    // Language id 1037 switches the paragraph and the group to right-to-left. Any
                    // other language clears the group flag but leaves the paragraph flag as it
                    // was.
                    if (pap.language == 1037)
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
                case IPROP.ipropBarTab:
                    if (iprop == IPROP.ipropBarTab)
                        m_floatingTabKind = 4;

                    if (pap.dxTab == null)
                        pap.dxTab = new System.Collections.Generic.List<int>();
                    if (pap.tabDesc == null)
                        pap.tabDesc = new System.Collections.Generic.List<byte>();
                    // The position and a descriptor are appended together, so both lists stay the
                    // same length. The descriptor packs kind into the low 3 bits and leader above
                    // them: kind 2 with leader 1 gives 2 | 8 = 10. A bar tab forces kind 4.
                    pap.dxTab.Add(val);
                    //WHICH TAB POS
                    //INT TAB STYLES
                    //FLEAD TAB FILE
                    pap.tabDesc.Add((byte)(m_floatingTabKind | (m_floatingTabLead << 3)));
                    m_floatingTabKind = 0;
                    m_floatingTabLead = 0;
                    SetPapDirty();
                    break;
                case IPROP.ipropPard:
                    ResetParagraphProperties();
                    break;
                case IPROP.ipropXaLeft:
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
                    m_sep.PageNumberX = val;
                    break;
                case IPROP.ipropPgnY:
                    m_sep.PageNumberY = val;
                    break;
                case IPROP.ipropCols:
                    m_sep.cCols = val;
                    break;
                case IPROP.ipropSbk:
                    m_sep.SectionBreak = (SBK)val;
                    break;
                case IPROP.ipropPgnFormat:
                    m_sep.pgnFormat = (PGN)val;
                    break;
                case IPROP.ipropSectd:
                    ResetSectionProperties();
                    break;
                case IPROP.ipropTRowStart:
                    // \trowd starts a row definition. If a row may be added, the collected m_Row
                    // is inserted and cells are enabled. Otherwise a row that was allowing cells
                    // gets fresh row and cell objects. In both cases the next \cellx widths
                    // restart from 0.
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
                    m_bInTrowd = true;
                    m_bPrevRowInsert = false;
                    break;
                case IPROP.ipropInTable:
                    CheckIfTableStarted();
                    m_bInTable = true;
                    // \intbl outside a row definition inserts an empty row when no cell has just
                    // ended. After a \cell it inserts one only if \row has re-enabled rows.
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
                    }
                    break;
                case IPROP.ipropTRowEnd:
                    // \row closes the row. The next \trowd may add a row again, and fresh objects
                    // collect the next row's properties.
                    m_bCanAddRow = true;
                    m_bInTrowd = false;
                    CheckIfTableStarted();
                    m_bInTable = false;
                    m_Row = new WPTableRow();
                    m_Cell = new WPTableCell();
                    m_target.ExternalTableRowEnd();
                    break;
                case IPROP.ipropCell:
                    // Before the cell is ended, the paragraph alignment and a pending background
                    // colour are copied onto m_Cell. The target is cast to RichText for the
                    // alignment update, so this path needs that target type.
                    if (m_Cell != null)
                    {
                        m_Cell.TableCellInfo.jc = pap.jc;
                        if (cellBackColorIndex != -1)
                        {
                            m_Cell.BackColor = GetColorByIndex(cellBackColorIndex);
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
                        case 0: // Do not automatically resize cells(property ignored)
                            m_Row.TableRowInfo.m_bAutoFit = false;
                            break;
                        case 1: // Automatically resize cells.(property specified)
                            m_Row.TableRowInfo.m_bAutoFit = true;
                            break;
                    }
                    break;
                case IPROP.ipropTRowSpacing:
                    // The keyword's constant parameter picks the side (0 top, 1 bottom, 2 left, 3
                    // right), and the value is divided by 1440 to turn twips into inches.
                    if (m_keyWordItem.m_type == KeywordType.kwdProp)
                    {
                        nVal = new NumericUnit();
                        nVal.Value = val;
                        switch (m_keyWordItem.m_paramValue)
                        {
                            case 0:
                                m_Row.CellSpacing.Top.Value = nVal.Value / 1440;
                                break;
                            case 1:
                                m_Row.CellSpacing.Bottom.Value = nVal.Value / 1440;
                                break;
                            case 2:
                                m_Row.CellSpacing.Left.Value = nVal.Value / 1440;
                                break;
                            case 3:
                                m_Row.CellSpacing.Right.Value = nVal.Value / 1440;
                                break;
                        }
                    }
                    break;
                case IPROP.ipropTRowSpacingUnit:
                    // A unit of 3 means the stored value is used as inches. A unit of 0, or any
                    // other value, means automatic.
                    if (m_keyWordItem.m_type == KeywordType.kwdProp)
                    {
                        switch (val)
                        {
                            case 0: //fauto (Word defines fauto spacing as '0.08 inches')
                                valType = Section.UnitType.Auto;
                                break;
                            case 3: //fvalue
                                valType = Section.UnitType.Inches;
                                break;
                            default:
                                valType = Section.UnitType.Auto;
                                break;
                        }
                        switch (m_keyWordItem.m_paramValue)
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
                    // The padding value is converted from twips the same way, divided by 1440.
                    // Here side 0 goes to left and side 2 to top.
                    if (m_keyWordItem.m_type == KeywordType.kwdProp)
                    {
                        nVal = new NumericUnit();
                        nVal.Value = val;
                        switch (m_keyWordItem.m_paramValue)
                        {
                            case 0:
                                m_Cell.Attributes.Padding.Left.Value = nVal.Value / 1440;
                                break;
                            case 1:
                                m_Cell.Attributes.Padding.Bottom.Value = nVal.Value / 1440;
                                break;
                            case 2:
                                m_Cell.Attributes.Padding.Top.Value = nVal.Value / 1440;
                                break;
                            case 3:
                                m_Cell.Attributes.Padding.Right.Value = nVal.Value / 1440;
                                break;
                        }
                    }
                    break;
                case IPROP.ipropTCellPaddingUnit:
                    if (m_keyWordItem.m_type == KeywordType.kwdProp)
                    {
                        switch (val)
                        {
                            case 0: //fauto (Word defines fauto spacing as '0.08 inches')
                                valType = Section.UnitType.Auto;
                                break;
                            case 3: //fvalue
                                valType = Section.UnitType.Inches;
                                break;
                            default:
                                valType = Section.UnitType.Auto;
                                break;
                        }
                        switch (m_keyWordItem.m_paramValue)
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
                        switch (m_keyWordItem.m_paramValue)
                        {
                            case 0:
                                m_Row.CellPadding.Top.Value = nVal.Value / 1440;
                                break;
                            case 1:
                                m_Row.CellPadding.Bottom.Value = nVal.Value / 1440;
                                break;
                            case 2:
                                m_Row.CellPadding.Left.Value = nVal.Value / 1440;
                                break;
                            case 3:
                                m_Row.CellPadding.Right.Value = nVal.Value / 1440;
                                break;
                        }
                    }
                    break;
                case IPROP.ipropTRowPaddingUnit:
                    if (m_keyWordItem.m_type == KeywordType.kwdProp)
                    {
                        switch (val)
                        {
                            case 0: //fauto (Word defines fauto spacing as '0.08 inches')
                                valType = Section.UnitType.Auto;
                                break;
                            case 3: //fvalue
                                valType = Section.UnitType.Inches;
                                break;
                            default:
                                valType = Section.UnitType.Auto;
                                break;
                        }
                        switch (m_keyWordItem.m_paramValue)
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
                    CheckIfTableStarted();
                    // Each \cellx gives the right edge of a cell, so the width is the distance
                    // from the previous edge. With \cellx1440 then \cellx4320, the widths are 1440
                    // and 2880 twips.
                    if (m_bCanAddCell)
                    {
                        m_Cell.TableCellInfo.xWidth = val;
                        nVal.Value = val - prevXWidth;
                        nVal.Type = Section.UnitType.Twips;
                        prevXWidth = val;
                        m_Cell.Attributes.Width.Value = nVal.Value;
                        m_Cell.Attributes.Width.Type = Section.UnitType.Twips;
                        m_target.ExternalInsertTableCell(m_Cell);
                        cellIndex++;
                    }
                    // A fresh cell follows every boundary, so the properties of the next cell
                    // start empty.
                    nVal = new NumericUnit();
                    m_Cell = new WPTableCell();
                    break;
                case IPROP.ipropPrefCellW:
                    // The preferred width is stored on both the cell info and its attributes. The
                    // unit keyword that follows sets both types.
                    nVal.Value = val;
                    m_Cell.TableCellInfo.prefWidth.Value = nVal.Value;
                    m_Cell.Attributes.Width.Value = nVal.Value;
                    break;
                case IPROP.ipropPrefCellWUnit:
                    switch (val)
                    {
                        case 0:
                            m_Cell.TableCellInfo.prefWidth.Type = Section.UnitType.Auto;
                            break;
                        case 1:
                            m_Cell.TableCellInfo.prefWidth.Type = Section.UnitType.Auto;
                            break;
                        case 2:
                            m_Cell.TableCellInfo.prefWidth.Type = Section.UnitType.Twips;
                            break;
                        case 3:
                            m_Cell.TableCellInfo.prefWidth.Type = Section.UnitType.Twips;
                            break;
                        default:
                            m_Cell.TableCellInfo.prefWidth.Type = Section.UnitType.Auto;
                            break;
                    }
                    m_Cell.Attributes.Width.Type = m_Cell.TableCellInfo.prefWidth.Type;
                    nVal.Type = m_Cell.TableCellInfo.prefWidth.Type;
                    break;
                case IPROP.ipropTableRowHeight:
                    m_Row.TableRowInfo.m_height = val;
                    break;
                case IPROP.ipropTableRowJustify:
                    // Row justification values 1 and 2 swap places when stored. 0 is kept, and
                    // other values leave the setting unchanged.
                    switch (val)
                    {
                        case 0:
                            m_Row.TableRowInfo.m_justify = 0;
                            break;
                        case 2:
                            m_Row.TableRowInfo.m_justify = 1;
                            break;
                        case 1:
                            m_Row.TableRowInfo.m_justify = 2;
                            break;
                        default:
                            break;
                    }
                    break;
                case IPROP.ipropTableRowKeepTogether:
                    m_Row.TableRowInfo.m_bKeepTogether = true;
                    break;
                case IPROP.ipropTCellBorder:
                    // Choosing a cell side clears the row side, so the following style, width and
                    // colour keywords change only the cell.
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
                    // RTF border codes become line styles, with many codes reduced to Solid. Code
                    // 17 and any value above 24 give None. The style then goes to whichever cell
                    // or row side was chosen last.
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
                        default:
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
                    borderWidth = val;
                    // The width in twips is divided by 1440F to give inches: 15 twips becomes
                    // about 0.0104.
                    switch (tlbrCell)
                    {
                        case TopLeftBotRight.Top:
                            m_Cell.BorderWidth.Top = borderWidth / 1440F;
                            break;
                        case TopLeftBotRight.Left:
                            m_Cell.BorderWidth.Left = borderWidth / 1440F;
                            break;
                        case TopLeftBotRight.Bottom:
                            m_Cell.BorderWidth.Bottom = borderWidth / 1440F;
                            break;
                        case TopLeftBotRight.Right:
                            m_Cell.BorderWidth.Right = borderWidth / 1440F;
                            break;
                        default:
                            break;
                    }
                    switch (tlbrRow)
                    {
                        case TopLeftBotRight.None:
                            break;
                        case TopLeftBotRight.Top:
                            m_Row.BorderWidth.Top = borderWidth / 1440F;
                            break;
                        case TopLeftBotRight.Left:
                            m_Row.BorderWidth.Left = borderWidth / 1440F;
                            break;
                        case TopLeftBotRight.Bottom:
                            m_Row.BorderWidth.Bottom = borderWidth / 1440F;
                            break;
                        case TopLeftBotRight.Right:
                            m_Row.BorderWidth.Right = borderWidth / 1440F;
                            break;
                    }

                    break;
                case IPROP.ipropBorderSpace:
                    if (m_Cell != null)
                    {
                        m_Cell.TableCellInfo.borderSpace = val;
                    }
                    break;
                case IPROP.ipropTCellMergeF:
                    if (m_Cell != null)
                    {
                        m_Cell.TableCellInfo.bMergeStart = true;
                    }
                    break;
                case IPROP.ipropTCellMergeG:
                    if (m_Cell != null)
                    {
                        m_Cell.TableCellInfo.bMerge = true;
                    }
                    break;
                case IPROP.ipropTCellVMergeF:
                    if (m_Cell != null)
                    {
                        m_Cell.TableCellInfo.bVMergeStart = true;
                    }
                    break;
                case IPROP.ipropTCellVMergeG:
                    if (m_Cell != null)
                    {
                        m_Cell.TableCellInfo.bVMerge = true;
                    }
                    break;
                case IPROP.ipropBorderForeColor:
                    // The colour is taken straight from the colour table by RTF index, with black
                    // for an index out of range, and applied to the chosen side.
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
                        default:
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
                        // Only the first three codes change the vertical position: top, middle and
                        // bottom. Baseline and vertical-text codes fall back to top.
                        switch (val)
                        {
                            case 0: // Text in top of cell(default)
                                m_Cell.Attributes.VAlign = Section.CellAlignmentTypes.Near;
                                break;
                            case 1: // Text in middle of cell
                                m_Cell.Attributes.VAlign = Section.CellAlignmentTypes.Center;
                                break;
                            case 2: // Text at bottom of cell
                                m_Cell.Attributes.VAlign = Section.CellAlignmentTypes.Far;
                                break;
                            case 3: // Align baselines of text(overrides fVert ?(1,2)
                                m_Cell.Attributes.VAlign = Section.CellAlignmentTypes.Near;
                                break;
                            case 4: // Vertical text,right side of cell facing to the left
                                m_Cell.Attributes.VAlign = Section.CellAlignmentTypes.Near;
                                break;
                            case 5: // Vertical text,left side of cell facing to the right
                                m_Cell.Attributes.VAlign = Section.CellAlignmentTypes.Near;
                                break;
                            case 6: // Vertical text,right side of cell facing to the left
                                m_Cell.Attributes.VAlign = Section.CellAlignmentTypes.Near;
                                break;
                            case 7: // Vertical text,left side of cell facing to the right
                                m_Cell.Attributes.VAlign = Section.CellAlignmentTypes.Near;
                                break;
                        }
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
                    if (m_Cell != null)
                    {
                        m_Cell.BackColor = GetColorByIndex(val);
                    }
                    break;
                case IPROP.ipropCellPatternBackColor:
                    // Pattern back colour and shading colour apply only while the cell has no
                    // colour yet. A pattern fore colour overwrites any existing one.
                    if (m_Cell != null && m_Cell.BackColor == Color.Empty)
                    {
                        m_Cell.BackColor = GetColorByIndex(val);
                    }
                    break;
                case IPROP.ipropCellBGColor:
                    if (m_Cell != null && m_Cell.BackColor == Color.Empty)
                    {
                        m_Cell.BackColor = GetColorByIndex(val);
                    }
                    break;
            }


            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Picture keyword names, listed in the same order as symPict_propid. ecParsePicture finds
        /// a name's position here and switches on the IPROP at that same position.
        /// SYMPICT_KEYWORDCOUNT must equal the length of both arrays.
        /// </summary>
        static string[] symPict = { "emfblip", "pngblip", "jpegblip", "macpict",
									  "pmmetafile", "wmetafile", "dibitmap", "wbitmap",
									  "wbmbitspixel", "wbmplanes", "wbmwidthbytes",
									  "picw", "pich", "picwgoal", "pichgoal",
									  "picscalex", "picscaley", "picscaled",
									  "piccropt", "piccropb", "piccropr", "piccropl",
									  "picbmp", "picbpp",
									  "bin"};
        //[PROPID]
        static IPROP[] symPict_propid = { IPROP.ipropP_emf,IPROP.ipropP_png,IPROP.ipropP_jpeg,IPROP.ipropP_macpict,
									  IPROP.ipropP_pmmetafile,IPROP.ipropP_wmetafile,IPROP.ipropP_dibitmap,IPROP.ipropP_wbitmap,
									  IPROP.ipropP_bitspixel,IPROP.ipropP_planes,IPROP.ipropP_widthbytes,
									  IPROP.ipropP_picw,IPROP.ipropP_pich,IPROP.ipropP_picwgoal,IPROP.ipropP_pichgoal,
									  IPROP.ipropP_picscalex,IPROP.ipropP_picscaley,IPROP.ipropP_picscaled,
									  IPROP.ipropP_piccropt,IPROP.ipropP_piccropb,IPROP.ipropP_piccropr,IPROP.ipropP_piccropl,
									  IPROP.ipropP_picbmp,IPROP.ipropP_picbpp,
									  IPROP.ipropP_bin};

        const int SYMPICT_KEYWORDCOUNT = 25;

        /// <summary>
        /// Gives duplicate style numbers new unused ids, merges every style into the target, and
        /// records id-to-index in m_styleMap. It then makes the style with id 0 current. For ids 0,
        /// 1, 1, the highest id is 1 and the third entry becomes 2.
        /// </summary>
        private void TransferStyleSheet()
        {
            int index;
            int count = m_styleEntries.Count;
            int maxStyle = -1;
            {
                for (int i = 0; i < count; i++)
                {
                    RTFStyleEntry entry = (RTFStyleEntry)m_styleEntries[i];
                    if (entry.m_id > maxStyle)
                        maxStyle = entry.m_id;
                }
            }
            {
                for (int i = 0; i < count; i++)
                {
                    RTFStyleEntry entry = (RTFStyleEntry)m_styleEntries[i];
                    for (int j = 0; j < i; j++)
                    {
                        RTFStyleEntry entry1 = (RTFStyleEntry)m_styleEntries[j];
                        if (entry.m_id == entry1.m_id)
                        {
                            maxStyle++;
                            entry.m_id = maxStyle;
                        }
                    }
                }
            }
            {
                // When the target is null, the entry's own position stays as its index.
                for (int i = 0; i < count; i++)
                {
                    index = i;
                    RTFStyleEntry entry = (RTFStyleEntry)m_styleEntries[i];
                    if (m_target != null)
                        m_target.ExternalMergeStyle(entry.m_name, entry.m_id, entry.m_pap, out index);
                    entry.destStyleIndex = index;
                    m_styleMap[entry.m_id] = index;
                }
            }
            int defaultIndex;
            // The entry with id 0 is the default style, and without one the first entry is used.
            // Its formats become the live formats, so body text starts in that style.
            for (defaultIndex = 0; defaultIndex < m_styleEntries.Count; defaultIndex++)
            {
                RTFStyleEntry entry = (RTFStyleEntry)m_styleEntries[defaultIndex];
                if (entry.m_id == 0)
                    break;
            }
            if (defaultIndex == m_styleEntries.Count)
                m_curStyleEntryIndex = 0;
            else
                m_curStyleEntryIndex = defaultIndex;

            if (m_curStyleEntryIndex >= m_styleEntries.Count)
                return;

            RTFStyleEntry s = (RTFStyleEntry)m_styleEntries[m_curStyleEntryIndex];
            s.m_pap.CopyTo(m_pap);
            s.m_pap.m_chp.CopyTo(m_chp);
        }

        /// <summary>
        /// Merges each font entry into the target and maps the RTF font id to the returned index.
        /// An index of -1 from the target falls back to the entry's own position.
        /// </summary>
        private void TransferFontTable()
        {
            {
                int index;
                int count = m_fontTable.Count;
                for (int i = 0; i < count; i++)
                {
                    index = i;
                    FontEntry entry = (FontEntry)m_fontTable[i];
                    if (m_target != null)
                        m_target.ExternalMergeFont(entry, out index);

                    if (index == -1)
                        index = i;
                    m_fontMap[entry.m_id.ToString()] = index.ToString();
                    m_ownerFontMap[entry.m_id] = i;
                }
            }

        }

        /// <summary>
        /// Maps each RTF colour position to the target's colour index, with -1 meaning keep the
        /// position. If a key is already present, the earlier mapping stays.
        /// </summary>
        private void TransferColorTable()
        {
            {
                int index;
                int count = m_colorTable.Count;
                for (int i = 0; i < count; i++)
                {
                    index = i;
                    Color entry = (Color)m_colorTable[i];
                    if (m_target != null)
                        m_target.ExternalMergeColor(entry, out index);

                    if (index == -1)
                        index = i;
                    if (!m_colorMap.ContainsKey((short)i))
                        m_colorMap.Add((short)i, (short)index);
                }
            }
        }

        /// <summary>
        /// Runs once per destination group as it closes and commits what was collected: the tables
        /// go to the target, pictures are inserted, hyperlinks are registered or cleared, and
        /// numbering text is decoded.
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
                    {
                        // The picture is inserted as a special character with the current formats.
                        // fSpec is set only for this insert and cleared afterwards. The data
                        // stream is disposed after insertion, and the picture is released in every
                        // case.
                        BeforeOutput();
                        if (m_target != null)
                        {
                            Image img = ConvertPictInfoToImage(m_floatingPict);
                            m_chp.fSpec = 1;
                            m_target.SyncCharFormat(m_chp);
                            m_target.SyncParaFormat(m_pap);
                            m_target.InsertPicture(img, m_floatingPict);
                            m_floatingPict.m_stream.Dispose();
                            if (img != null)
                                m_floatingPict.m_stream = null;
                            m_chp.fSpec = 0;
                        }
                        m_floatingPict = null;
                    }
                    break;
                case RDS.rdsField:
                    // When the whole field group ends, the hyperlink index is cleared so text
                    // after the field is not linked.
                    m_chp.hrefIndex = -1;
                    break;
                case RDS.rdsFieldIntruction:
                    if (m_target != null)
                    {
                        // The trimmed instruction is split once at the first space. For HYPERLINK
                        // "x", the quotes and spaces are trimmed from the rest, and a non-empty
                        // target is registered. The returned index is set on the restored
                        // character format, so the field result text carries the link.
                        string[] data = m_fieldInstruction.ToString().Trim().Split(new char[] { ' ' }, 2);
                        if (data.Length == 2 && data[0] == "HYPERLINK")
                        {
                            string url = data[1].Trim().Trim(new char[] { '"' }).Trim();
                            if (!string.IsNullOrEmpty(url))
                                m_chp.hrefIndex = m_target.AddHyperlink(url);

                        }
                        m_fieldInstruction = new System.Text.StringBuilder();
                    }
                    break;
                case RDS.rdsPnTxtb:
                    // Numbering text before and after the number is decoded with the current font
                    // entry's code page and stored on the paragraph's bullet format.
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
                default: break;
            }

            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Turns collected picture bytes into an Image according to the declared type. Metafiles
        /// need full trust. JPEG and PNG are re-encoded through a fresh stream. DIBs get a file
        /// header. Windows bitmaps and other types give null.
        /// </summary>
        static Image ConvertPictInfoToImage(PictInfo pict)
        {

            switch (pict.pictType)
            {
                case PictInfo.PictureType.EMF:
                case PictInfo.PictureType.WMETAFILE:
                    //convert windows metafile format;
                    pict.m_stream.Seek(0, SeekOrigin.Begin);
                    if (!SafeGraphics.IsFullTrust)
                        return null;
                    return CreateMetafile(pict);  // PICT_WMETAFILE;
                case PictInfo.PictureType.JPEG:
                    pict.m_stream.Seek(0, SeekOrigin.Begin);
                    return Image.FromStream(CreateStreamFromStream(pict.m_stream));
                case PictInfo.PictureType.PNG:
                    pict.m_stream.Seek(0, SeekOrigin.Begin);
                    return Image.FromStream(CreateStreamFromStream(pict.m_stream));
                case PictInfo.PictureType.DIBITMAP:
                    pict.m_stream.Seek(0, SeekOrigin.Begin);
                    return CreateBitmapFromDib(pict.m_stream);
                case PictInfo.PictureType.WBITMAP:
                default:
                    return null;
            }
        }
        /// <summary>
        /// Builds a Metafile from the picture stream. If GDI+ rejects the data with
        /// ExternalException, null is returned instead of failing the decode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
        static Image CreateMetafile(PictInfo pict)
        {
            try
            {
                return new Metafile(pict.m_stream);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                return null;
            }
        }
        /// <summary>
        /// Image.FromStream needs its stream open for the image's whole life. Copying the image
        /// into a new PNG MemoryStream lets the caller dispose the source stream while the returned
        /// stream stays alive.
        /// </summary>
        static Stream CreateStreamFromStream(Stream strm)
        {
            using (Image src = Image.FromStream(strm))
            {
                Stream output = new MemoryStream();
                src.Save(output, System.Drawing.Imaging.ImageFormat.Png);
                output.Position = 0;
                return output;
            }
        }
        /// <summary>
        /// Prepends the 14-byte bitmap file header to a raw DIB: the 'B''M' signature, the total
        /// size, a reserved zero, and the pixel offset 14 + biSize. For a 40-byte header in a
        /// 1000-byte stream, the size is 1014 and the offset is 54.
        /// </summary>
        static Bitmap CreateBitmapFromDib(Stream dib)
        {
            using (BinaryReader reader = new BinaryReader(dib))
            {
                Int32 biSize = reader.ReadInt32();
                Int32 biSizeImage = (Int32)dib.Length - biSize;
                Int32 size = 14 + biSize + biSizeImage;
                using (var output = new MemoryStream(size))
                {
                    using (BinaryWriter writer = new BinaryWriter(output))
                    {
                        writer.Write((Byte)0x42);
                        writer.Write((Byte)0x4D);
                        writer.Write(size);
                        writer.Write(0);
                        writer.Write(14 + biSize);
                        dib.Position = 0;
                        Byte[] data = new Byte[dib.Length];
                        dib.Read(data, 0, (Int32)dib.Length);
                        writer.Write(data, 0, data.Length);

                        output.Position = 0;
                        // The bitmap is built from a copy before the writer and output stream are
                        // disposed on leaving the using blocks. Disposing the reader also closes
                        // the DIB stream.
                        return new Bitmap(CreateStreamFromStream(output));
                    }
                }
            }
        }

        /// <summary>
        /// The first table keyword opens an external table, creates the row and cell objects, and
        /// marks both formats dirty so the first cell text is synced.
        /// </summary>
        private void CheckIfTableStarted()
        {
            if (!m_bTableStarted)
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
            // \bin is handled even in skipped destinations. Its byte count must still be consumed,
            // or binary data would be read as RTF.
            if (m_destinationState == RDS.rdsSkip && keywordItem.m_id != IPROP.ipfnBin)
                return RTFResCode.ecOK;

            switch (keywordItem.m_id)
            {
                case IPROP.ipfnBin:
                    m_ris = RIS.risBin;
                    break;
                case IPROP.ipfnSkipDest:
                    m_destinationState = RDS.rdsSkip;
                    m_fSkipDestIfUnk = true;
                    break;
                case IPROP.ipfnHex:
                    m_ris = RIS.risHex;
                    break;
                case IPROP.ipfnPageBreak:
                    // A page break is handled exactly like a paragraph end: formats are synced and
                    // the paragraph is closed.
                    BeforeOutput();
                    if (m_target != null)
                    {
                        m_target.SyncCharFormat(m_chp);
                        m_target.SyncParaFormat(m_pap);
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
                    // Any other special keyword gives ecBadTable, which InternalDecode throws.
                    return RTFResCode.ecBadTable;
            }

            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Stores one colour component for the entry ending at the next ';'. Other keywords in the
        /// colour table are only written to the console.
        /// </summary>
        private RTFResCode ecParseColorTableKeyword(string szKeyword, long param, bool fParam)
        {
            switch (szKeyword)
            {
                case "red":
                    m_floatingRed = ((int)param);
                    break;
                case "green":
                    m_floatingGreen = ((int)param);
                    break;
                case "blue":
                    m_floatingBlue = ((int)param);
                    break;
                default:
                    System.Console.WriteLine("Unknown color table control word [{0}]", szKeyword);
                    break;

            }
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// One style from the style sheet. m_pap carries both paragraph and character formatting
        /// through its m_chp. destStyleIndex is the index the target gave when the style was
        /// merged.
        /// </summary>
        internal class RTFStyleEntry
        {
            public int m_id;
            public string m_name;
            public ParaFormat m_pap = new ParaFormat();
            public int destStyleIndex;
        }

        /// <summary>
        /// m_styleMap maps an RTF style number to the target's style index, and ecApplyPropChangeEx
        /// reads it for the style keyword. m_curStyleEntryIndex is the default style used by
        /// ResetCharacterProperties.
        /// </summary>
        private ArrayList m_styleEntries = new ArrayList();
        private Hashtable m_styleMap = new Hashtable();
        private int m_curStyleEntryIndex = -1;
        private RTFStyleEntry m_floatingStyle;
        /// <summary>
        /// Inside the style sheet, "s" sets the floating style's number. Other known keywords
        /// change that style's formats through ecApplyStylePropChange, and an unknown starred
        /// keyword skips its group. Global keywords have no effect here.
        /// </summary>
        private RTFResCode ecParseStyleSheetKeyword(string szKeyword, long param, bool fParam)
        {
            if (szKeyword == "s")
            {
                m_floatingStyle.m_id = ((int)param);
                return RTFResCode.ecOK;
            }

            RTFKeywords.KeywordItem keywordItem = new RTFKeywords.KeywordItem();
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
                    if (keywordItem.m_bIsConst == true && fParam == false)
                        param = keywordItem.m_paramValue;
                    return ecApplyStylePropChange(keywordItem.m_id, (int)param);
                case KeywordType.kwdChar:
                    return ecParseChar(Convert.ToChar(keywordItem.m_paramValue));
                case KeywordType.kwdCharW:
                    return ecPrintChar(Convert.ToChar(keywordItem.m_paramValue));
                case KeywordType.kwdDest:
                    return ecChangeDest(keywordItem.m_id);
                case KeywordType.kwdSpec:
                    return ecParseSpecialKeyword(ref keywordItem);
                case KeywordType.kwdGlobal:
                default:
                    return RTFResCode.ecOK;
            }
        }

        /// <summary>
        /// "f" opens a new font entry at the end of m_fontTable. Family, charset and pitch keywords
        /// need an open entry, or ecMissignFontSelector is returned and thrown. Unknown keywords
        /// are logged and ignored.
        /// </summary>
        private RTFResCode ecParseFontTableKeyword(string szKeyword, long param, bool fParam)
        {
            switch (szKeyword)
            {
                case "f":
                    FontEntry f = new FontEntry();
                    f.m_id = (int)param;
                    m_curFontEntryIndex = m_fontTable.Count;
                    m_fontTable.Add(f);
                    m_curFontEntry = f;
                    _fontNameRawBytes.Clear();
                    break;
                case "fnil":
                    if (m_curFontEntry == null)
                    {
                        return RTFResCode.ecMissignFontSelector;
                    }

                    m_curFontEntry.fontfamily = FontEntry.FontFamily.ffnil;
                    break;

                case "froman":
                    if (m_curFontEntry == null)
                    {
                        return RTFResCode.ecMissignFontSelector;
                    }

                    m_curFontEntry.fontfamily = FontEntry.FontFamily.ffroman;
                    break;
                case "fswiss":
                    if (m_curFontEntry == null)
                    {
                        return RTFResCode.ecMissignFontSelector;
                    }
                    m_curFontEntry.fontfamily = FontEntry.FontFamily.ffswiss;
                    break;
                case "fmodern":
                    if (m_curFontEntry == null)
                    {
                        return RTFResCode.ecMissignFontSelector;
                    }

                    m_curFontEntry.fontfamily = FontEntry.FontFamily.ffmodern;
                    break;
                case "fscript":
                    if (m_curFontEntry == null)
                    {
                        return RTFResCode.ecMissignFontSelector;
                    }

                    m_curFontEntry.fontfamily = FontEntry.FontFamily.ffscript;
                    break;
                case "fdecor":
                    if (m_curFontEntry == null)
                    {
                        return RTFResCode.ecMissignFontSelector;
                    }

                    m_curFontEntry.fontfamily = FontEntry.FontFamily.ffdecor;
                    break;
                case "ftech":
                    if (m_curFontEntry == null)
                    {
                        return RTFResCode.ecMissignFontSelector;
                    }

                    m_curFontEntry.fontfamily = FontEntry.FontFamily.fftech;
                    break;
                case "fbidi":
                    if (m_curFontEntry == null)
                    {
                        return RTFResCode.ecMissignFontSelector;
                    }

                    m_curFontEntry.fontfamily = FontEntry.FontFamily.ffbidi;
                    break;

                case "fcharset":
                    if (m_curFontEntry == null)
                    {
                        return RTFResCode.ecMissignFontSelector;
                    }
                    m_curFontEntry.charSet = (int)param;
                    break;
                case "charset":
                    if (m_curFontEntry == null)
                    {
                        return RTFResCode.ecMissignFontSelector;
                    }
                    m_curFontEntry.charSet = (int)param;
                    break;
                case "fprq":
                    if (m_curFontEntry == null)
                    {
                        return RTFResCode.ecMissignFontSelector;
                    }

                    m_curFontEntry.pitch = (int)param;
                    break;
                default:
                    System.Console.WriteLine("Unknown font table control word [{0}]", szKeyword);
                    return RTFResCode.ecOK;
            }

            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Numbering keywords set indent, font, size, level, start number and numbering style on
        /// the current paragraph's bullet format. The font must exist in both font maps.
        /// </summary>
        private RTFResCode ecParsePnKeyword(string szKeyword, long param, bool fParam)
        {
            switch (szKeyword)
            {
                case "pnindent":
                    m_pap.m_bulletFormat.pnindent = (int)param;
                    SetPapDirty();
                    break;
                case "pnf":
                    if (m_ownerFontMap.ContainsKey((int)param) == false)
                        return RTFResCode.ecUnknownFontIndex;

                    m_curFontEntryIndex = (int)(m_ownerFontMap[(int)param]);

                    if (m_fontMap.ContainsKey(param.ToString()) == false)
                        return RTFResCode.ecUnknownFontIndex;
                    m_pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16((m_fontMap[param.ToString()]));

                    SetPapDirty();
                    break;
                case "pnfs":
                    m_pap.m_bulletFormat.m_pn_chp.fontSizeH = (short)param;
                    SetPapDirty();
                    break;
                case "pnlvl":
                    m_pap.m_bulletFormat.pnlevel = (int)param;
                    SetPapDirty();
                    break;
                case "pnlvlblt":
                    m_pap.m_bulletFormat.pnlevel = (short)(RTFKeywords.PNLANGUAGE.pnlvlbullet);
                    SetPapDirty();
                    break;
                case "pnlvlbody":
                    m_pap.m_bulletFormat.pnlevel = (short)(RTFKeywords.PNLANGUAGE.pnlvlbody);
                    SetPapDirty();
                    break;
                case "pnlvlcont":
                    m_pap.m_bulletFormat.pnlevel = (short)(RTFKeywords.PNLANGUAGE.pnlvlcont);
                    SetPapDirty();
                    break;
                case "pnstart":
                    m_pap.m_bulletFormat.pnstart = (int)param;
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
                    m_pap.m_bulletFormat.SetPnNumbering(szKeyword);
                    SetPapDirty();
                    break;
            }

            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Inside numbering text only font and size are taken, and they apply to the bullet's
        /// character format. Other keywords are ignored.
        /// </summary>
        private RTFResCode ecParsePnTextKeyword(string szKeyword, long param, bool fParam)
        {
            switch (szKeyword)
            {
                case "f":
                    if (m_ownerFontMap.ContainsKey((int)param) == false)
                        return RTFResCode.ecUnknownFontIndex;

                    m_curFontEntryIndex = (int)(m_ownerFontMap[(int)param]);

                    if (m_fontMap.ContainsKey(param.ToString()) == false)
                        return RTFResCode.ecUnknownFontIndex;
                    m_pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16((m_fontMap[param.ToString()]));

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
        /// Looks up a picture keyword in symPict and stores its value on the floating picture. Type
        /// keywords switch to hex mode so the data after them is read. Unknown keywords are
        /// ignored.
        /// </summary>
        private RTFResCode ecParsePicture(string szKeyword, int val, bool fParam)
        {
            int countOfKeyword;
            int iMax;

            iMax = SYMPICT_KEYWORDCOUNT;

            for (countOfKeyword = 0; countOfKeyword < iMax; countOfKeyword++)
            {
                if (szKeyword == symPict[countOfKeyword])
                    break;
            }

            if (countOfKeyword == iMax)
            {
                return RTFResCode.ecOK;
            }
            switch (symPict_propid[countOfKeyword])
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
                    m_floatingPict.picBmp = (val == 0) ? false : true;
                    break;

                case IPROP.ipropP_picbpp:
                    m_floatingPict.bitsperpixelinmeta = (byte)(val);
                    break;

                // Inside a picture, \bin reaches this parser rather than ecParseSpecialKeyword, so
                // it switches to hex reading, not byte counting.
                case IPROP.ipropP_bin:
                    m_ris = RIS.risHex;
                    break;
            }

            return RTFResCode.ecOK;
        }

        /// <summary>
        /// List-table keywords are accepted and have no effect.
        /// </summary>
        private RTFResCode ecParseListTableKeyword(string szKeyword, long param, bool fParam)
        {
            return RTFResCode.ecOK;
        }

        /// <summary>
        /// Decodes a whole run of picture hex digits in one pass. The position counter is advanced
        /// by what the reader consumed so EOF stays accurate. A run that consumes nothing returns
        /// ecBurstReadError.
        /// </summary>
        private RTFResCode BurstRead()
        {
            if (m_floatingPict.m_stream == null)
            {
                m_floatingPict.m_stream = new MemoryStream();
            }
            HexReader reader;
            if (m_dataStream != null)
                reader = new HexReader(m_dataStream, m_floatingPict.m_stream);
            else
                reader = new HexReader(m_dataStr, m_dataStrPos, m_floatingPict.m_stream);

            int readed;
            if (!reader.TransferHex(out readed) || readed <= 0)
            {
                return RTFResCode.ecBurstReadError;
            }

            m_dataStrPos += readed;

            return RTFResCode.ecOK;
        }


        /// <summary>
        /// Copies hex digit pairs from the RTF source into a picture stream, either from a string
        /// at a given offset or from the current stream position. It stops before the first
        /// character that is not a hex digit or whitespace.
        /// </summary>
        class HexReader
        {
            private Stream m_dest;
            private Stream m_source;

            private string m_sourceStr;

            private int m_sourcePos;

            public HexReader(Stream source, Stream dest)
            {
                m_source = source;
                m_sourceStr = null;
                m_dest = dest;
            }

            public HexReader(string sourceStr, int sourcePos, Stream dest)
            {
                m_source = null;
                m_sourceStr = sourceStr;
                m_sourcePos = sourcePos;
                m_dest = dest;
            }

            private static object convTable_access = new object();
            private static byte[] convTable = null;

            /// <summary>
            /// A 256-entry lookup from byte to hex value. Every byte that is not a hex digit holds
            /// OEM_CHARSET (255) as a sentinel, since no digit value can be 255. It is built once
            /// and guarded by convTable_access.
            /// </summary>
            private static void InitializeConversionTable()
            {
                convTable = new byte[256];
                for (int i = 0; i < 256; i++)
                    convTable[i] = OEM_CHARSET;

                for (int i = '0'; i <= '9'; i++)
                    convTable[i] = (byte)((i) - '0');

                for (int i = 'a'; i <= 'f'; i++)
                    convTable[i] = (byte)((i) - 'a' + 10);

                for (int i = 'A'; i <= 'F'; i++)
                    convTable[i] = (byte)((i) - 'A' + 10);
            }

            public bool TransferHex()
            {
                int temp;
                if (m_source == null)
                    return TransferHexString(out temp);
                else
                    return TransferHexStream(out temp);

            }

            public bool TransferHex(out int bytesRead)
            {
                if (m_source == null)
                    return TransferHexString(out bytesRead);
                else
                    return TransferHexStream(out bytesRead);

            }

            /// <summary>
            /// Reads pairs from the string. For "ff 00}", it writes 0xFF and 0x00, skips the space,
            /// stops at '}', and reports 5 characters read. A first digit followed by a non-digit
            /// makes it return false.
            /// </summary>
            public bool TransferHexString(out int bytesRead)
            {
                lock (convTable_access)
                {
                    if (convTable == null)
                        InitializeConversionTable();
                }

                bytesRead = 0;

                byte bHi, bLo;
                int a;
                int beginPos = m_sourcePos;
                while (m_sourcePos < m_sourceStr.Length)
                {
                    bHi = (byte)m_sourceStr[m_sourcePos++];
                    bLo = convTable[bHi];
                    if (bLo == OEM_CHARSET)
                    {
                        //skip \t \r \n and space(0x20)
                        if (bHi == 0x09 || bHi == 0x0D || bHi == 0x0A || bHi == 0x20)
                            continue;

                        m_sourcePos--;
                        break;
                    }
                    bLo <<= 4;
                    bHi = (byte)m_sourceStr[m_sourcePos++];
                    a = convTable[bHi];
                    if (a == OEM_CHARSET)
                        return false;

                    bLo += (byte)a;
                    m_dest.WriteByte(bLo);
                }
                bytesRead = m_sourcePos - beginPos;
                return true;
            }

            /// <summary>
            /// Reads pairs straight from the stream and skips line breaks between the two digits.
            /// At the end of the stream ReadByte's -1 becomes 255, the sentinel, so the loop stops.
            /// A '}' after the high digit is stepped back over and left for the main loop.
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
                    byte bHi = (byte)m_source.ReadByte();
                    bytesRead++;
                    byte bLo = convTable[bHi];

                    if (bLo == OEM_CHARSET)
                    {
                        //skip \t \r \n and space(0x20)
                        if (bHi == 0x09 || bHi == 0x0D || bHi == 0x0A || bHi == 0x20)
                            continue;
                        bytesRead--;
                        m_source.Seek(-1, SeekOrigin.Current);
                        break;
                    }

                    bHi = (byte)m_source.ReadByte();

                    while (bHi == 0x0D || bHi == 0x0A)
                        bHi = (byte)m_source.ReadByte();

                    if (bHi == '}')
                    {
                        m_source.Seek(-1, SeekOrigin.Current);
                        m_dest.WriteByte(bLo);
                        return true;
                    }
                    bytesRead++;

                    int val = convTable[bHi];
                    if (val == OEM_CHARSET)
                    {
                        bytesRead--;
                        return false;
                    }
                    bLo <<= 4;
                    bLo += (byte)(convTable[bHi]);
                    m_dest.WriteByte(bLo);
                }
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Decides whether an escaped byte starts a double-byte character in the current font's
        /// code page, and records that code page for decoding the pair. Code page 932 accepts
        /// 0x81–0x9F and 0xE0–0xFC. Every byte counts as a lead byte for other multi-byte code
        /// pages.
        /// </summary>
        bool IsLeadByte(char ch)
        {
            _doubleBytesCodePage = 0;
            if (m_chp.iFontIndex < 0 || m_chp.iFontIndex >= m_fontTable.Count)
                return false;
            FontEntry fe = (FontEntry)m_fontTable[m_chp.iFontIndex];
            if (fe.charSet == SYMBOL_CHARSET || fe.charSet == DEFAULT_CHARSET)
                return false;

            int ch_cp = GetCodePageFromCharSet(fe.charSet);

            System.Text.Encoding enc;
            try
            {
                enc = System.Text.Encoding.GetEncoding(ch_cp);
            }
            catch (ArgumentException)
            {
                enc = System.Text.Encoding.GetEncoding(1252);
            }
            if (enc.IsSingleByte)
                return false;

            _doubleBytesCodePage = ch_cp;
            if (ch_cp == 932)
            {
                if (ch >= 0x81 && ch <= 0x9F)
                    return true;
                if (ch >= 0xe0 && ch <= 0xfc)
                    return true;

                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Reads the colour table by RTF index. A negative index or one past the end gives black
        /// instead of throwing.
        /// </summary>
        private Color GetColorByIndex(int index)
        {
            if (index >= m_colorTable.Count || index < 0)
            {
                return Color.Black;
            }

            return (Color)m_colorTable[index];
        }

    }
}
