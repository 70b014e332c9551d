/*
 * Converts a RichText document model into RTF text. The result is either returned as a string or
 * written to a stream. Each Encode call resets the output buffer and then writes, in order: the
 * opening group, the font table, the color table, the stylesheet, the paragraph content and the
 * closing brace. Every fragment passes through Output, and PrettyTab/PrettyLine add whitespace
 * only when m_bOutputFormatted is set. WriteContent walks paragraphs and text runs and writes only
 * formatting that differs from the inherited values. It also turns embedded control characters
 * into table rows, cells, pictures, tabs and hyperlink fields. The table handlers share state
 * across characters and paragraphs: the current table, row and cell, _rowColspans, _cellx,
 * m_inTable and tblStack.
 */
using System;
using System.Text;
using System.Drawing;
using GrapeCity.QuaveRen;

namespace DataDynamics.EvviRio.Encoder
{
    /// <summary>
    /// Instance state is overwritten by each Encode call, so one encoder should not be used by two
    /// callers at once.
    /// </summary>
    internal sealed class RTFEncoder
    {
        /// <summary>
        /// Converts inch-based model sizes to twips, for example 0.5 inch * 1440 = 720 twips.
        /// </summary>
        const float TWIPS_PER_INCH = 1440;
        /// <summary>
        /// Twips in one point (1440 / 72). GetBorderInfo multiplies point widths by it before
        /// halving.
        /// </summary>
        const int TWIPS_PER_POINT = 20;//TWIPS_PER_INCH / 72;
        /// <summary>
        /// Row heights of 288 twips (0.2 inch) or less produce no \trrh word in WriteRow.
        /// </summary>
        const int DEFAULT_ROW_H = 288;
        /// <summary>
        /// Fallback top and left padding in twips, used when the measured padding converts to zero
        /// or less.
        /// </summary>
        const int DEFAULT_CELLMARGINS_TL = 0;
        /// <summary>
        /// Fallback right padding in twips, used when the measured right padding converts to zero
        /// or less.
        /// </summary>
        const int DEFAULT_CELLMARGINS_R = 115;

        /// <summary>
        /// Grid value marking a cell covered by a vertical span from a cell above. WriteCell writes
        /// such a cell with \clvmrg.
        /// </summary>
        const int FAKECELL = -1;
        /// <summary>
        /// Grid value marking the top cell of a vertical span. WriteCell writes it with \clvmgf.
        /// </summary>
        const int MERGECELL = 1;
        /// <summary>
        /// Grid value for a cell outside any span; it equals the default of a new int array, so
        /// unmarked cells need no assignment.
        /// </summary>
        const int NORMALCELL = 0;
        const int MaxRtfLineLength = 255;
        /// <summary>
        /// Selects which side GetBorderInfo reads from a Border and which letter it appends to the
        /// border prefix.
        /// </summary>
        enum TLBR
        {
            Top = 0,
            Left = 1,
            Bottom = 2,
            Right = 3
        }
        /// <summary>
        /// Document being encoded; set by Encode and read by every writer method.
        /// </summary>
        private RichText m_doc = null;
        /// <summary>
        /// Buffer that collects the whole RTF text; a new one is created at the start of each
        /// Encode.
        /// </summary>
        private StringBuilder m_output = null;
        /// <summary>
        /// Running length of the current output line; Output adds to it and PrettyLine resets it.
        /// </summary>
        private int  m_charsOnLine = 0;
        /// <summary>
        /// While false, PrettyTab and PrettyLine write nothing, so the RTF comes out without added
        /// tabs or line breaks.
        /// </summary>
        private bool m_bOutputFormatted = false;
        // temporary variables
        private bool m_inTable = false;
        /// <summary>
        /// Right edge in twips of the last written cell. WriteCell sets or accumulates it, and
        /// InitializeRowDefaults resets it to 0 after each row.
        /// </summary>
        private int _cellx;

        /// <summary>
        /// Height in twips of the row last handled by WriteRow.
        /// </summary>
        private int _rowH;
        /// <summary>
        /// Half the sum of the row's left and right padding in twips; with the defaults 0 and 115
        /// it is 57.
        /// </summary>
        private int _trgapH;
        /// <summary>
        /// Row-by-column grid of NORMALCELL, MERGECELL and FAKECELL values, rebuilt by
        /// InitializeRowColumnCount when a table starts.
        /// </summary>
        private int[,] _rowColspans;
        /// <summary>
        /// Kind of the last tab stop written by WriteParagraphDiff. It is replayed before \tab in
        /// paragraphs that define no tabs of their own.
        /// </summary>
        private System.Nullable<byte> _lastTabKind;
        /// <summary>
        /// Position, in twips, of the last tab stop written by WriteParagraphDiff. It is paired
        /// with _lastTabKind.
        /// </summary>
        private System.Nullable<short> _lastTabPosition;
        /// <summary>
        /// Only its count is used. A cell-start marker pushes two entries, and a table end pops one
        /// when the count is 2. The last run of a paragraph pops the remaining one instead of
        /// writing \par.
        /// </summary>
        readonly System.Collections.Stack tblStack = new System.Collections.Stack();
        #region Formatted output
        /// <summary>
        /// Every generated fragment goes through here, so m_charsOnLine stays in step with the
        /// buffer.
        /// </summary>
        private void Output(string str)
        {
            m_output.Append(str);
            m_charsOnLine += str.Length;
        }

        private void Output(char ch)
        {
            m_output.Append(ch);
            m_charsOnLine++;
        }
        // function to format the output with tabs. This increases the
        // file size so only use if needs human reading.
        private void PrettyTab(int tabCount)
        {
            // Indentation is only cosmetic, so it is skipped entirely when formatted output is
            // off.
            if (!m_bOutputFormatted) return;
            for(int i=0;i<tabCount;i++) m_output.Append("\t");
            m_charsOnLine += tabCount;
        }

        /// <summary>
        /// Writes a CRLF and starts a new line count; it does nothing unless formatted output is
        /// on.
        /// </summary>
        private void PrettyLine()
        {
            if (!m_bOutputFormatted) return;
            m_output.Append("\r\n");
            m_charsOnLine = 0;
        }
        #endregion
        /// <summary>
        /// Builds the RTF as a string. The header must come first and CloseRTFHeader last, because
        /// together they open and close the single outer {\rtf1 group. Only the document, the
        /// buffer and the line counter are reset here.
        /// </summary>
        public void Encode(out string str, RichText doc)
        {
            m_doc = doc;
            m_output = new StringBuilder();
            m_charsOnLine = 0;

            WriteRTFHeader();
            WriteRTFTables();
            CloseRTFHeader();
            str = m_output.ToString();
        }
        /// <summary>
        /// Runs the same writer sequence as the string overload and then writes one byte per
        /// character to the stream.
        /// </summary>
        public void Encode(System.IO.Stream dataStream, RichText doc)
        {
            m_doc = doc;
            m_output = new StringBuilder();
            m_charsOnLine = 0;
            WriteRTFHeader();
            WriteRTFTables();
            CloseRTFHeader();
            string str = m_output.ToString();
            byte[] data = new byte[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                // Keeps the low 8 bits of each character, so 'é' (U+00E9), which OutputString
                // writes unescaped, becomes the single byte E9. Any higher bits are dropped.
                data[i] = (byte)(str[i] & 0x00ff);
            }
            dataStream.Write(data, 0, data.Length);
        }
        #region WriteRtfTables
        /// <summary>
        /// Writes the font table and, when the document has fonts, the color table, then the
        /// stylesheet and the body. Font indexes used by \f and color indexes used by \cf, \cb,
        /// \clcbpat and \brdrcf are positions in these tables.
        /// </summary>
        private void WriteRTFTables()
        {
            Output("{\\fonttbl");
            PrettyLine();

            FontEntry entry;
            int fcount = m_doc.FontCount;
            int i;
            string s;

            // A document with no fonts still gets an entry numbered 0 named Arial, so every \f0
            // written later resolves. In this branch no color table is written.
            if(fcount==0) //ensure we have at least one font
            {
                PrettyTab(1);
                // Each entry opens its own group with \f followed by its index, formatted
                // invariantly so the digits never depend on the current culture.
                Output("{\\f" + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", 0));
                Output("\\froman Arial;}");
                Output("}");
                PrettyLine();
            }
            else
            {
                for(i=0;i<fcount;i++)
                {
                    entry = m_doc.GetFont(i);
                    PrettyTab(1);
                    Output("{\\f" + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", i));
                    s = null;
                    // Family codes 0 to 7 map to RTF family words, with both 2 and 4 mapped to
                    // \fswiss. Any other code writes no family word.
                    switch(entry.fontfamily)
                    {
                        case 0: s = "\\fnil"; break;
                        case 1: s = "\\froman"; break;
                        case 2: s = "\\fswiss"; break;
                        case 3: s = "\\fmodern"; break;
                        case 4: s = "\\fswiss"; break;
                        case 5: s = "\\fdecor"; break;
                        case 6: s = "\\ftech"; break;
                        case 7: s = "\\fbidi"; break;
                    }
                    if(s!=null)Output(s);
                    // The charset number is always written. The following space ends that control
                    // word before the face name.
                    Output("\\fcharset"+entry.charSet.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    Output(" ");
                    // For charset 128 the face name goes through OutputString with code page 932.
                    // Characters at or above 0x100 become \'hh byte escapes, while lower
                    // characters are written as-is with RTF special characters escaped.
                    if(entry.charSet==128)
                    {
                        // write out 2 byte string of font name
                        int len = entry.m_faceName.Length;
                        for(int fi=0;fi<len;fi++)
                        {
                            char ch = entry.m_faceName[fi];
                            OutputString(ch, 932); //Code page has to be set in font table. 932 == CP_SHIFT_JIS
                        }
                    }
                    else
                    {
                        // Face names in other charsets are appended exactly as stored, without any
                        // escaping.
                        Output(entry.m_faceName);
                    }
                    Output(";}");
                    PrettyLine();
                }
                Output("}");
                PrettyLine();
                // fcount is reused to hold the color count; no \colortbl group is written when it
                // is zero.
                fcount = m_doc.ColorCount;
                if(fcount!=0)
                {
                    Output("{\\colortbl");
                    PrettyLine();
                    for(i=0;i<fcount;i++)
                    {
                        PrettyTab(1);
                        Color color = m_doc.GetColor(i);
                        // A stored color with RGB 1,1,1 is written as 0,0,0.
                        if (color == Color.FromArgb(1, 1, 1))
                            color = Color.Black;
                        // Only R, G and B are written; the entry's position i is the index that
                        // GetColorIndex returns for a matching color.
                        Output("\\red" + color.R.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        Output("\\green" + color.G.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        Output("\\blue" + color.B.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        Output(";");
                        PrettyLine();
                    }
                    Output("}");
                    PrettyLine();
                }
            }



            // do stylesheet
            WriteStyleSheet();
            // do content
            WriteContent();
        }
        /// <summary>
        /// Writes one group per style: the \s number, paragraph properties, character properties,
        /// the \sbasedon link, then the name ended by ';'.
        /// </summary>
        private void WriteStyleSheet()
        {
            Output("{\\stylesheet");
            PrettyLine();

            int i;
            WpStyleSheet sheet = m_doc.StyleSheet;
            // write out normal (index==0) separately
            for(i=0; i<m_doc.StyleSheet.Count; i++)
            {
                WpStyle ss;
                // At the end of each style, a false value makes the writer put a space before the
                // style name. Control words that end in a number set it false, and most
                // letter-only words set it true.
                bool canPostFix = true;

                ss = sheet[i];
                PrettyTab(1);
                Output("{");
                // The first style in the sheet is written without a \s word; every later style
                // uses its m_id, not its list position.
                if(i!=0)
                    Output("\\s"+ss.m_id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                ParaFormat pap = ss.m_pap;
                // alignment type
                switch(pap.jc)
                {
                    case 0:
                        Output("\\ql");
                        break;
                    case 1:
                        Output("\\qc");
                        break;
                    case 2:
                        Output("\\qr");
                        break;
                    case 3:
                        Output("\\qj");
                        break;
                    case 6:
                        Output("\\qd");
                        break;

                }
                canPostFix = true;
                if (pap.autospacealpha != 0)
                {
                    Output("\\aspalpha"); canPostFix = true;
                }
                if (pap.autospacenum != 0)
                {
                    Output("\\aspnum"); canPostFix = true;
                }
                if(pap.dxaFirst!=0)
                {
                    Output("\\fi"); Output(pap.dxaFirst.ToString(System.Globalization.CultureInfo.InvariantCulture)); canPostFix = false;
                }
                // Left and right indents are always written, even when they are zero, unlike the
                // first-line indent above.
                Output("\\li");Output(pap.dxaLeft.ToString(System.Globalization.CultureInfo.InvariantCulture));canPostFix = false;
                Output("\\ri");Output(pap.dxaRight.ToString(System.Globalization.CultureInfo.InvariantCulture));canPostFix = false;
                // tabDesc[t] gives the kind of the stop at dxTab[t]. Kinds 1 to 3 put an alignment
                // word before \tx, kind 4 writes a bar tab \tb, and kind 0 writes a plain \tx.
                if(pap.dxTab!=null && pap.dxTab.Count!=0)
                {
                    for(int t=0;t<pap.dxTab.Count;t++)
                    {
                        byte tabkind = pap.tabDesc[t];
                        // The stored position is narrowed to short before it is formatted.
                        short dxtab = (short)pap.dxTab[t];
                        switch(tabkind)
                        {
                            case 1:
                                Output("\\tqc\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            case 2:
                                Output("\\tqr\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            case 3:
                                Output("\\tqdec\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            case 4:
                                Output("\\tb" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            case 0:
                                Output("\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            // Inside the for loop, this continue skips an unknown tab kind and
                            // moves to the next stop without writing anything.
                            default:continue;
                        }
                    }
                    canPostFix = false;
                }
                // Space after and space before are written only when non-zero, so zero spacing is
                // left to the reader's default.
                if(pap.dyaAfter!=0)
                {
                    Output("\\sa"); Output(pap.dyaAfter.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                if (pap.dyaBefore != 0)
                {
                    Output("\\sb"); Output(pap.dyaBefore.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                // keeptogether 1 writes \widctlpar and 0 writes \nowidctlpar; any other value
                // writes neither.
                if (pap.keeptogether == 1)
                {
                    Output("\\widctlpar"); canPostFix = true;
                }
                else if (pap.keeptogether == 0)
                {
                    Output("\\nowidctlpar"); canPostFix = true;
                }


                if(pap.language!=0)
                {
                    Output("\\lang"); Output(pap.language.ToString(System.Globalization.CultureInfo.InvariantCulture)); canPostFix = false;
                }
                // \sl is written only for non-zero spacing, and \slmult follows it only when the
                // spacing is flagged as a multiple.
                if(pap.lineSpacing.dyaLine!=0)
                {
                    Output("\\sl");Output(pap.lineSpacing.dyaLine.ToString(System.Globalization.CultureInfo.InvariantCulture)); canPostFix = false;
                    if(pap.lineSpacing.fMultLinespace)
                    {
                        Output("\\slmult");canPostFix = true;
                    }
                }
                if (pap.nowordbreak)
                {
                    Output("\\nocwrap"); canPostFix = true;
                }
                if (pap.nowordwrap)
                {
                    Output("\\nowwrap"); canPostFix = true;
                }
                if (pap.overflowpunc)
                {
                    Output("\\nooverflow"); canPostFix = true;
                }
                // vertical text alignment type
                switch(pap.parfontAlignment)
                {
                    case 0:
                        Output("\\faauto");
                        break;
                    case 1:
                        Output("\\fahang");
                        break;
                    case 2:
                        Output("\\facenter");
                        break;
                    case 3:
                        Output("\\faroman");
                        break;
                    case 4:
                        Output("\\favar");
                        break;
                    case 5:
                        Output("\\fafixed");
                        break;
                }
                canPostFix = true;
                // Paragraph direction is written only when it differs from the document-wide
                // RightToLeft setting.
                if(pap.righttoleft!=m_doc.RightToLeft)
                {
                    // output right to left flag;, if default is ltr, switch to rtl
                    if(pap.righttoleft)
                    {
                        Output("\\rtlpar");
                    }
                    else
                    {
                        Output("\\ltrpar");
                    }
                    canPostFix = true;
                }


                // get character style info from m_pap
                CharFormat chp = pap.m_chp;
                // Color fields are indexes into the color table, and 0 is treated as not set, so
                // no \cb or \cf is written for index 0.
                if (chp.backColor != 0)
                {
                    Output("\\cb"); 
                    Output(chp.backColor.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    canPostFix = false;
                }
                if (chp.bBold)
                { Output("\\b"); canPostFix = true; }
                if (chp.bCaps)
                { Output("\\caps"); canPostFix = true; }
                if (chp.bHidden)
                {
                    Output("\\v");canPostFix = true;
                }
                if (chp.bItalic)
                {
                    Output("\\i"); canPostFix = true;
                }
                if (chp.bProtect)
                {
                    Output("\\protect"); canPostFix = true;
                }
                if (chp.bStrike)
                {
                    Output("\\strike"); canPostFix = true;
                }
                // Font size and font index are always written for a style. \fs is in half-points,
                // so a fontSizeH of 24 means 12 pt.
                Output("\\fs"+chp.fontSizeH.ToString(System.Globalization.CultureInfo.InvariantCulture));
                canPostFix = false;
                Output("\\f"+chp.iFontIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                canPostFix = false;
                // supersubscript 1 writes \super and 2 writes \sub; other non-zero values write
                // nothing but still set the flag.
                if (chp.supersubscript != 0)
                {
                    if (chp.supersubscript == 1)
                        Output("\\super");
                    else if (chp.supersubscript == 2)
                        Output("\\sub");
                    canPostFix = true;
                }
                if (chp.textColor != 0)
                {
                    Output("\\cf"); Output(chp.textColor.ToString(System.Globalization.CultureInfo.InvariantCulture)); canPostFix = false;
                }
                // Underline codes 8 and those above 11 match no case and write nothing.
                if (chp.underlineStyle != 0)
                {
                    switch(chp.underlineStyle)
                    {
                        case 0: Output("\\ulnone");break;
                        case 1: Output("\\ul"); break;
                        case 2: Output("\\ulw"); break;
                        case 3: Output("\\uldb"); break;
                        case 4: Output("\\uld"); break;
                        case 5: Output("\\ulhair"); break;
                        case 6: Output("\\ulth"); break;
                        case 7: Output("\\uldash"); break;
                        case 9: Output("\\uldashd"); break;
                        case 10: Output("\\uldashdd"); break;
                        case 11: Output("\\ulwave"); break;
                    }
                    canPostFix = true;
                }
                // The unbraced outer if only filters out zero. A negative offset is written as \dn
                // with its magnitude, so -6 becomes \dn6.
                if(chp.vPosition!=0)
                if (chp.vPosition > 0)
                {
                    Output("\\up"); Output(chp.vPosition.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    Output("\\dn"); Output((-chp.vPosition).ToString(System.Globalization.CultureInfo.InvariantCulture));
                }


                // A style with a parent names the parent's m_baseID and always writes \snext0 as
                // its next style.
                if(ss.HasParent())
                {
                    Output("\\sbasedon");
                    Output(ss.m_baseID.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    Output(" \\snext0");
                    canPostFix = false;
                }
                if (!canPostFix)
                {
                    Output(" ");
                }
                // The name is written unescaped and ended with ';' as the stylesheet syntax
                // requires.
                Output(ss.m_name);
                Output(";}");
                PrettyLine();
            }
            Output("}");
            PrettyLine();
        }
        #endregion WriteRtfTables
        #region WriteContent
        /// <summary>
        /// Emits the document body. Each paragraph starts from \pard\plain and writes its paragraph
        /// properties. The character properties are then restated for old readers. After that, each
        /// run opens a group, writes its formatting difference, writes its characters and closes.
        /// Control characters inside runs drive the table, picture, tab and field output.
        /// </summary>
        private void WriteContent()
        {
            WPTable table = null;
            WPTableRow row = null;
            WPTableCell cell = null;
            int rowIndex = 0;
            int colIndex = 0;
            int paraCount = m_doc.ParagraphCount;
            // Tab memory is cleared so a tab stop from a previous Encode call is never replayed.
            this._lastTabKind = null;
            this._lastTabPosition = null;
            for (int paraIndex = 0; paraIndex < paraCount; paraIndex++)
            {
                bool canPostFix = true;
                RichText.ParaFormatDiff paraDiff = m_doc.GetParagraphFormatDiff(paraIndex);
                RichText.TextRunDiff runDiff = m_doc.GetTextRunDiff(paraIndex);
                // A paragraph without runs becomes an empty \pard...\par paragraph. It keeps its
                // bullet, and it gets full paragraph formatting only when it is bulleted.
                if (runDiff == null)
                {
                    // The final paragraph is skipped when it has no runs, so no trailing empty
                    // paragraph is written.
                    if (paraIndex != paraCount - 1)
                    {
                        Output("\\pard");
                        WriteBullet(paraDiff);
                        if (paraDiff.ParaFormat.m_bulletFormat.pn)
                        {
                            WriteParagraphDiff(paraDiff, ref canPostFix);
                        }
                        Output("\\par");
                    }
                    continue;
                }
                // \plain resets character formatting. WriteParagraphStyleForOldReaders must
                // therefore restate the paragraph's character properties before any run is
                // written.
                Output("\\pard\\plain");
                WriteBullet(paraDiff);
                if (m_inTable)
                {
                    Output("\\intbl");
                }
                PrettyLine();
                WriteParagraphDiff(paraDiff, ref canPostFix);
                WriteParagraphStyleForOldReaders(paraDiff, ref canPostFix);
                for (int runIndex = 0; runIndex < runDiff.Count; runIndex++)
                {
                    // A null run is allowed; it is handled below as zero characters.
                    string runString = runDiff.GetText(runIndex);
                    // A group is opened only for non-empty text, matching the close after the
                    // run's characters. A null run is treated as having no characters.
                    if (!string.IsNullOrEmpty(runString))
                    {
                        Output("{");
                        canPostFix = true;
                    }
                    PrettyLine();
                    RichText.CharFormatDiff charDiff = runDiff.GetFormatDiff(runIndex);
                    // The run's font decides the code page used later for characters at or above
                    // 0x100.
                    int runCodePage = m_doc.GetCodePage(charDiff.CharFormat.iFontIndex);
                    // A linked run opens a field group and its {\fldrslt group. The URL is
                    // inserted exactly as GetHyperlink returns it. Both groups stay open until the
                    // '}}' written after the run's characters.
                    if (charDiff.CharFormat.hrefIndex >= 0)
                    {
                        Output(string.Format("{{\\field{{\\*\\fldinst HYPERLINK \"{0}\"}}{{\\fldrslt",
                            m_doc.GetHyperlink(charDiff.CharFormat.hrefIndex)));
                    }
                    // WriteCharFormatDiff always ends with an \f word and sets canPostFix false.
                    // As a result, the first ordinary character of each run is preceded by one
                    // space, and later characters are written directly.
                    WriteCharFormatDiff(charDiff, ref canPostFix);
                    PrettyLine();
                    // Inside the character switch below, continue and break both move to the next
                    // character, since nothing follows the switch in the loop body.
                    int runStringLength = runString == null ? 0 : runString.Length;
                    for (int runCharIndex = 0; runCharIndex < runStringLength; runCharIndex++)
                    {
                        char runChar = runString[runCharIndex];
                        switch (runChar)
                        {
                            // A cell-start marker switches to table mode and pushes two entries,
                            // even when no table is found. The table is looked up by paragraph
                            // index, and its span grid is built before any row marker uses it.
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_CELL_START:
                                m_inTable = true;
                                tblStack.Push("true");
                                tblStack.Push("true");
                                table = runDiff.GetTable(paraIndex);
                                if (table == null)
                                    continue;
                                InitializeRowColumnCount(table);
                                break;
                            // Row start writes the full row definition (\trowd and every \cellx),
                            // then \intbl\pard and the bullet. It opens a group that the row-end
                            // marker closes.
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_ROW_START:
                                if ((table == null) || (rowIndex < 0) ||
                                    (rowIndex >= table.Rows.Count))
                                    continue;
                                row = (WPTableRow)table.Rows[rowIndex];
                                if (row == null)
                                    continue;
                                Output(InitializeRowDefaults(table, row, rowIndex));
                                Output("\\intbl\\pard");
                                WriteBullet(paraDiff);
                                Output("{");
                                canPostFix = true;
                                break;
                            // Cell end selects the cell at colIndex for the following \cel marker.
                            // It also re-applies the run's character formatting so it carries into
                            // the cell.
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_CELL_END:
                                if ((row == null) || (colIndex < 0) ||
                                    (colIndex >= row.Cells.Count))
                                    continue;
                                cell = (WPTableCell)row.Cells[colIndex];
                                if (cell == null)
                                    continue;
                                WriteCharFormatDiff(charDiff, ref canPostFix);
                                break;
                            // Before \cell, the cell's own alignment is written: jc 0, 1 or 2
                            // gives \ql, \qc or \qr. Then the column index advances.
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_CEL:
                                if (cell == null)
                                    continue;
                                switch (cell.TableCellInfo.jc)
                                {
                                    case 0:
                                        Output("\\ql");
                                        break;
                                    case 1:
                                        Output("\\qc");
                                        break;
                                    case 2:
                                        Output("\\qr");
                                        break;
                                }
                                EndTableCell();
                                colIndex = colIndex + 1;
                                break;
                            // Row end closes the row-start group, writes the row definition again
                            // and emits \row. It then moves to the next row and restarts the
                            // columns at 0.
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_ROW_END:
                                if ((table == null) || (rowIndex < 0) ||
                                    (rowIndex >= table.Rows.Count))
                                    continue;
                                row = (WPTableRow)table.Rows[rowIndex];
                                if (row == null)
                                    continue;
                                Output("}");
                                Output("\\intbl\\pard");
                                WriteBullet(paraDiff);
                                Output("{");
                                Output(InitializeRowDefaults(table, row, rowIndex));
                                EndTableRow();
                                Output("}");
                                rowIndex = rowIndex + 1;
                                colIndex = 0;
                                break;
                            // Table end drops one stack entry when exactly two remain, writes an
                            // empty paragraph group and leaves table mode. It resets rowIndex, so
                            // the next table starts at its first row.
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_TABLE_END:
                                if (this.tblStack.Count == 2)
                                {
                                    this.tblStack.Pop();
                                }
                                Output("{\\pard\\par}");
                                m_inTable = false;
                                rowIndex = 0;
                                break;
                            // Outside a table, the picture attached to the run is written. Inside
                            // a cell, the document's picture table is searched first by the cell
                            // position plus this character's index. The run's picture is the
                            // fallback when that search returns -1.
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_PICTURE:
                                {
                                    RichText.PictureTable.PictItem picItem;
                                    if (!m_inTable)
                                    {
                                        picItem = runDiff.GetPictureItem(runIndex, out _);
                                        if (picItem == null)
                                            continue;
                                        WritePicture(picItem);
                                        continue;
                                    }
                                    if (cell == null)
                                        continue;
                                    int picIndex = m_doc.Pictures.GetPictureIndex(cell.CurrentPosition + runCharIndex);
                                    if (picIndex == -1)
                                        picItem = runDiff.GetPictureItem(runIndex, out _);
                                    else
                                        picItem = m_doc.Pictures.GetItem(picIndex);
                                    if (picItem == null)
                                        continue;
                                    WritePicture(picItem);
                                    break;
                                }
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_LINE_END:
                                Output("\\line");
                                canPostFix = false;
                                break;
                            // When the paragraph defines no tab stops of its own, the last stop
                            // written by WriteParagraphDiff is written again before \tab. Nothing
                            // is added if no stop has been recorded yet.
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_TAB:
                                if (!paraDiff.OverridesTabs() || (paraDiff.ParaFormat.dxTab == null) || (paraDiff.ParaFormat.dxTab.Count == 0))
                                    if (this._lastTabKind != null && this._lastTabPosition != null)
                                    {
                                        byte tabkind = this._lastTabKind.Value;
                                        short dxtab = this._lastTabPosition.Value;
                                        switch (tabkind)
                                        {
                                            case 1: Output("\\tqc\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                                break;
                                            case 2: Output("\\tqr\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                                break;
                                            case 3: Output("\\tqdec\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                                break;
                                            case 4: Output("\\tb" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                                break;
                                            case 0: Output("\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                                break;
                                        }
                                    }
                                Output("\\tab");
                                canPostFix = false;
                                break;

                            // A bullet marker is written as the byte escape \'B7, not through the
                            // run's code page.
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_BULLET:
                                Output("\\'B7");
                                canPostFix = false;
                                break;
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_EMDASH:
                                Output("\\emdash");
                                canPostFix = false;
                                break;
                            // Field markers and all other characters take the default path: a
                            // space to close a numeric control word if needed, then the escaped
                            // character.
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_FIELD_START:
                            case (char)RichText.RTF_STUFF_CTRL_CHARS.ctrl_FIELD_END:
                            default:
                                if (!canPostFix)
                                {
                                    Output(" ");
                                }
                                OutputString(runChar, runCodePage);
                                canPostFix = true;
                                break;
                        }
                    }

                    // Closes the {\fldrslt and \field groups opened for a linked run.
                    if (charDiff.CharFormat.hrefIndex >= 0)
                    {
                        Output("}}");
                    }


                    // Only non-empty runs opened a group, so only they close one. The last such
                    // run ends the paragraph with \par. When tblStack holds exactly one entry it
                    // is popped instead and no \par is written; this happens after a table end.
                    if (!string.IsNullOrEmpty(runString))
                    {
                        if (runIndex == runDiff.Count - 1) //last run
                        {
                            if (tblStack.Count != 1)
                                Output("\\par");
                            else if (tblStack.Count == 1)
                                tblStack.Pop();
                        }
                        Output("}");
                    }
                }
                PrettyLine();
            }
        }
        #endregion WriteContent
        /// <summary>
        /// Writes the bullet or number for a bulleted paragraph in two groups: {\pntext...\tab},
        /// the text shown, and {\*\pn...}, the numbering definition. Font index 0 in the bullet
        /// format falls back to the paragraph's own font.
        /// </summary>
        internal void WriteBullet(RichText.ParaFormatDiff paraDiff)
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            ParaFormat paraFormat = paraDiff.ParaFormat;
            BulletFormat bulletFormat = paraDiff.ParaFormat.m_bulletFormat;
            if (bulletFormat.pn)
            {
                var pnText = bulletFormat.pntext;
                Output("{\\pntext");
                if (bulletFormat.m_pn_chp.iFontIndex == 0)
                    Output("\\f" + paraFormat.m_chp.iFontIndex.ToString(inv));
                else
                    Output("\\f" + bulletFormat.m_pn_chp.iFontIndex.ToString(inv));
                // An empty display text falls back to the \'B7 escape.
                if (pnText.Length == 0)
                {
                    Output("\\'B7");
                }
                else
                {
                    var codepage = m_doc.GetCodePage(bulletFormat.m_pn_chp.iFontIndex);
                    WriteString(pnText, (int)codepage);
                    
                }
                Output("\\tab");
                Output("}");
                Output("{\\*\\pn");
                // pnlevel 0 writes \pnlvlcont and 1 to 9 write \pnlvlN. Level 10 writes \pnlvlbody
                // plus the numbering style word. Any other value, such as 11 or a negative number,
                // writes \pnlvlblt.
                int levelIndex = bulletFormat.pnlevel;
                if (levelIndex == 0)
                    Output("\\pnlvlcont");
                else if (levelIndex >= 1 && levelIndex <= 9)
                    Output("\\pnlvl" + levelIndex.ToString(inv));
                else if (levelIndex == 10)
                {
                    Output("\\pnlvlbody");
                    Output("\\" + bulletFormat.GetPnNumberingString());
                }
                else
                    Output("\\pnlvlblt");
                if (bulletFormat.m_pn_chp.iFontIndex == 0)
                    Output("\\pnf" + paraFormat.m_chp.iFontIndex.ToString(inv));
                else
                    Output("\\pnf" + bulletFormat.m_pn_chp.iFontIndex.ToString(inv));

                // The bullet font size is written only when set; otherwise the reader uses the
                // paragraph's size.
                if (bulletFormat.m_pn_chp.fontSizeH != 0)
                    Output("\\pnfs" + bulletFormat.m_pn_chp.fontSizeH.ToString(inv));

                Output("\\pnindent" + bulletFormat.pnindent.ToString(inv));
                // The start number and the text before and after the number are written only when
                // the paragraph diff marks them as overridden.
                if (paraDiff.OverridePnStart())
                {
                    Output("\\pnstart" + bulletFormat.pnstart.ToString(inv));
                }
                if (paraDiff.OverridePnTxtb())
                {
                    Output("{\\pntxtb");
                    // An empty text before the number falls back to \'B7.
                    if (bulletFormat.pntxtb.Length == 0)
                        Output("\\'B7");
                    else
                    {
                        var codepage = m_doc.GetCodePage(bulletFormat.m_pn_chp.iFontIndex);
                        WriteString(bulletFormat.pntxtb, codepage);
                    }
                    Output("}");
                }
                if (paraDiff.OverridePnTxta())
                {
                    Output("{\\pntxta");
                    // An empty text after the number falls back to a period.
                    if (bulletFormat.pntxta.Length == 0)
                        Output(".");
                    else
                    {
                        var codepage = m_doc.GetCodePage(bulletFormat.m_pn_chp.iFontIndex);
                        WriteString(bulletFormat.pntxta, codepage);
                    }
                    Output("}");
                }
                // Closes the {\*\pn group opened above.
                Output("}");
            }
        }

        /// <summary>
        /// Writes a string entirely as byte escapes, led by one space that ends the preceding
        /// control word. Characters below 0x100 are written as their own value, so 'A' becomes
        /// \'41. Others are encoded with codePage and each resulting byte is written.
        /// </summary>
        private void WriteString(string str, int codePage)
        {
            Output(" ");
            var chars = str.ToCharArray();
            foreach (char ch in chars)
            {
                int code = (int)ch;
                if (code < 0x100)
                {
                    Output(string.Format("\\'{0:x2}", code));
                }
                else if (code >= 0x100)
                {
                    // Encoding.GetEncoding throws for a code page it does not know, and that
                    // exception leaves the encoder.
                    Encoding encoding = Encoding.GetEncoding(codePage);
                    byte[] buffer = encoding.GetBytes(new char[] { ch });
                    foreach (byte row in buffer)
                        Output(string.Format("\\'{0:x2}", row));
                }
            }
        }


        /// <summary>
        /// Writes the part of the paragraph format that also effects how text is displayed.  This
        /// was originally done using style formatting, but old readers do not recognize the style
        /// codes so the formatting does not have desired effect.
        /// </summary>
        /// <param name="paraDiff"></param>
        /// <param name="canPostFix"></param>
        private void WriteParagraphStyleForOldReaders(RichText.ParaFormatDiff paraDiff, ref bool canPostFix)
        {
            // Restates the paragraph's character properties right after \pard\plain. Bold and
            // italic are written only when on, and colors only when the index is non-zero. \f and
            // \fs are always written, which leaves canPostFix false.
            CharFormat chf = paraDiff.ParaFormat.m_chp;
            if (chf.bBold)
                Output("\\b");
            if (chf.bItalic)
                Output("\\i");
            if (chf.backColor != 0)
            {
                Output("\\cb");
                Output(chf.backColor.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (chf.bCaps)
                Output("\\caps");
            if (chf.bHidden)
                Output("\\v");
            if (chf.bProtect)
                Output("\\protect");
            if (chf.bRMarkDel) // revision mark delete
                Output("\\deleted");
            if (chf.bStrike)
                Output("\\strike");
            // The unbraced nesting writes \super for 1 and \sub for 2; other values write nothing.
            if (chf.supersubscript != 0)
                if (chf.supersubscript == 1)
                    Output("\\super");
                else if (chf.supersubscript == 2)
                    Output("\\sub");
            if (chf.textColor != 0)
                Output("\\cf" + chf.textColor.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Underline codes 8 and those above 11 write nothing.
            if(chf.underlineStyle!=0)
            {
                switch(chf.underlineStyle)
                {
                    case 1: Output("\\ul"); break;
                    case 2: Output("\\ulw"); break;
                    case 3: Output("\\uldb"); break;
                    case 4: Output("\\uld"); break;
                    case 5: Output("\\ulhair"); break;
                    case 6: Output("\\ulth"); break;
                    case 7: Output("\\uldash"); break;
                    case 9: Output("\\uldashd"); break;
                    case 10: Output("\\uldashdd"); break;
                    case 11: Output("\\ulwave"); break;
                }
            }
            // The outer test already excludes zero, so the >= 0 branch only ever sees positive
            // offsets.
            if (chf.vPosition != 0)
                if (chf.vPosition >= 0)
                    Output("\\up" + chf.vPosition.ToString(System.Globalization.CultureInfo.InvariantCulture));
                else
                    Output("\\dn" + (-chf.vPosition).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Output("\\f" + chf.iFontIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Output("\\fs" + chf.fontSizeH.ToString(System.Globalization.CultureInfo.InvariantCulture));
            canPostFix = false;
        }
        /// <summary>
        /// Writes only the character properties the diff marks as overridden. Bold, italic and
        /// strike are switched off explicitly with \b0, \i0 and \strike0. Caps, hidden, protect and
        /// deleted are written whenever overridden, without checking their value.
        /// </summary>
        private void WriteCharFormatDiff(RichText.CharFormatDiff charDiff, ref bool canPostFix)
        {
            CharFormat cf = charDiff.CharFormat;
            if (charDiff.OverridesBackColor())
            {
                Output("\\cb" + cf.backColor.ToString(System.Globalization.CultureInfo.InvariantCulture));
                canPostFix = false;
            }
            if (charDiff.OverridesBold())
            {
                if (cf.bBold)
                {
                    Output("\\b");
                    canPostFix = true;
                }
                else
                {
                    Output("\\b0");
                    canPostFix = false;
                }
            }
            if (charDiff.OverridesCaps())
            {
                Output("\\caps");
                canPostFix = true;
            }
            if (charDiff.OverridesHidden())
            {
                Output("\\v");
                canPostFix = true;
            }
            if (charDiff.OverridesItalic())
            {
                if (cf.bItalic)
                    Output("\\i");
                else
                    Output("\\i0");
                canPostFix = true;
            }
            if (charDiff.OverridesProtected())
            {
                Output("\\protect");
                canPostFix = true;
            }
            if (charDiff.OverridesRevisionMarkDel())
            {
                Output("\\deleted");
                canPostFix = true;
            }
            if (charDiff.OverridesStrike())
            {
                if (cf.bStrike)
                    Output("\\strike");
                else
                    Output("\\strike0");
                canPostFix = true;
            }
            if (charDiff.OverridesFontSize())
            {
                Output("\\fs" + cf.fontSizeH.ToString(System.Globalization.CultureInfo.InvariantCulture));
                canPostFix = false;
            }
            // An overridden script setting of 1 gives \super, 2 gives \sub, and any other value
            // clears it with \nosupersub.
            if (charDiff.OverridesSuperSubScript())
            {
                if (cf.supersubscript == 1)
                    Output("\\super");
                else if (cf.supersubscript == 2)
                    Output("\\sub");
                else
                    Output("\\nosupersub");
                canPostFix = true;
            }
            if (charDiff.OverridesTextColor())
            {
                Output("\\cf" + cf.textColor.ToString(System.Globalization.CultureInfo.InvariantCulture));
                canPostFix = false;
            }
            if (charDiff.OverridesUnderline())
            {
                switch (cf.underlineStyle)
                {
                    case 0:
                        Output("\\ulnone");
                        break;
                    case 1:
                        Output("\\ul");
                        break;
                    case 2:
                        Output("\\ulw");
                        break;
                    case 3:
                        Output("\\uldb");
                        break;
                    case 4:
                        Output("\\uld");
                        break;
                    case 5:
                        Output("\\ulhair");
                        break;
                    case 6:
                        Output("\\ulth");
                        break;
                    case 7:
                        Output("\\uldash");
                        break;
                    case 9:
                        Output("\\uldashd");
                        break;
                    case 10:
                        Output("\\uldashdd");
                        break;
                    case 11:
                        Output("\\ulwave");
                        break;
                }
                canPostFix = true;
            }
            if (charDiff.OverridesVPosition())
                if (cf.vPosition >= 0)
                {
                    Output("\\up");
                    Output(cf.vPosition.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    Output("\\dn");
                    Output((-cf.vPosition).ToString(System.Globalization.CultureInfo.InvariantCulture));
                }

            // The font index is written for every run, overridden or not. The flag is therefore
            // false on return in every case.
            Output("\\f" + cf.iFontIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
            canPostFix = false;
        }
        /// <summary>
        /// Writes a paragraph's properties. The \s number is always written, taken from the m_id of
        /// the style at styleIndex. Indents are always written; tabs, word-break and direction
        /// words only when the diff marks them as overridden. The remaining properties are written
        /// whenever they hold a non-default value.
        /// </summary>
        private void WriteParagraphDiff(RichText.ParaFormatDiff paraDiff, ref bool canPostFix)
        {
            // stylesheet code
            ParaFormat paraFormatNew = paraDiff.ParaFormat;
            Output("\\s" + m_doc.StyleSheet[paraDiff.ParaFormat.styleIndex].m_id.ToString(System.Globalization.CultureInfo.InvariantCulture));
            canPostFix = false;

            if (paraFormatNew.autospacealpha != 0)
            {
                Output("\\aspalpha");
                canPostFix = true;
            }
            if (paraFormatNew.autospacenum != 0)
            {
                Output("\\aspnum");
                canPostFix = true;
            }
            if (paraFormatNew.dxaFirst != 0)
            {
                Output("\\fi" + paraFormatNew.dxaFirst.ToString(System.Globalization.CultureInfo.InvariantCulture));
                canPostFix = false;
            }
            Output("\\li" + paraFormatNew.dxaLeft.ToString(System.Globalization.CultureInfo.InvariantCulture));
            canPostFix = false;
            Output("\\ri" + paraFormatNew.dxaRight.ToString(System.Globalization.CultureInfo.InvariantCulture));
            canPostFix = false;
            // Every listed stop, including one of unknown kind, updates the tab memory before the
            // switch. With stops 720 (kind 0) and 2880 (kind 2), the memory ends as kind 2 at
            // 2880.
            if (paraDiff.OverridesTabs() && (paraFormatNew.dxTab != null) && (paraFormatNew.dxTab.Count != 0))
            {
                for (int t = 0; t < paraFormatNew.dxTab.Count; t++)
                {
                    byte tabkind = paraFormatNew.tabDesc[t];
                    short dxtab = (short)paraFormatNew.dxTab[t];
                    this._lastTabKind = tabkind;
                    this._lastTabPosition = dxtab;
                    switch (tabkind)
                    {
                        case 1:
                            Output("\\tqc\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        case 2:
                            Output("\\tqr\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        case 3:
                            Output("\\tqdec\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        case 4:
                            Output("\\tb" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        case 0:
                            Output("\\tx" + dxtab.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        default: continue;
                    }
                }
                canPostFix = false;
            }
            if (paraFormatNew.dyaAfter != 0)
                Output("\\sa" + paraFormatNew.dyaAfter.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (paraFormatNew.dyaBefore != 0)
                Output("\\sb" + paraFormatNew.dyaBefore.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // jc 0, 1, 2, 3 and 6 map to \ql, \qc, \qr, \qj and \qd; other values write no
            // alignment.
            switch(paraFormatNew.jc)
            {
                case 1: Output("\\qc"); break;
                case 2: Output("\\qr"); break;
                case 3: Output("\\qj"); break;
                case 6: Output("\\qd"); break;
                case 0: Output("\\ql"); break;
            }
            canPostFix = true;
            if (paraFormatNew.keeptogether == 1)
            {
                Output("\\widctlpar");
                canPostFix = true;
            }
            else if (paraFormatNew.keeptogether == 0)
            {
                Output("\\nowidctlpar");
                canPostFix = true;
            }
            if(paraFormatNew.language!=0)
            {
                Output("\\lang" + paraFormatNew.language.ToString(System.Globalization.CultureInfo.InvariantCulture));
                canPostFix = false;
            }
            if (paraFormatNew.lineSpacing.dyaLine != 0)
            {
                Output("\\sl" + paraFormatNew.lineSpacing.dyaLine.ToString(System.Globalization.CultureInfo.InvariantCulture));
                canPostFix = false;
                if(paraFormatNew.lineSpacing.fMultLinespace)
                {
                    Output("\\slmult");
                    canPostFix = true;
                }
            }
            // These three words are written whenever the diff marks the property as overridden;
            // the property's own value is not consulted.
            if (paraDiff.OverridesWordBreak())
            {
                Output("\\nocwrap");
                canPostFix = true;
            }
            if (paraDiff.OverridesWordWrap())
            {
                Output("\\nowwrap");
                canPostFix = true;
            }
            if (paraDiff.OverridesOverflowPunc())
            {
                Output("\\nooverflow");
                canPostFix = true;
            }
            switch (paraFormatNew.parfontAlignment)
            {
                case 0:
                    Output("\\faauto");
                    break;
                case 1:
                    Output("\\fahang");
                    break;
                case 2:
                    Output("\\facenter");
                    break;
                case 3:
                    Output("\\faroman");
                    break;
                case 4:
                    Output("\\favar");
                    break;
                case 5:
                    Output("\\fafixed");
                    break;
            }
            canPostFix = true;
            // Direction is written only when the diff marks it as overridden; the value then
            // chooses \rtlpar or \ltrpar.
            if (paraDiff.OverridesRightToLeft())
            {
                // output right to left flag;, if default is ltr, switch to rtl
                if (paraFormatNew.righttoleft)
                {
                    Output("\\rtlpar");
                }
                else
                {
                    Output("\\ltrpar");
                }
                canPostFix = true;
            }
        }

        #region Private WriteRtf functions
        /// <summary>
        /// Opens the outer RTF group that CloseRTFHeader closes at the end of Encode.
        /// </summary>
        private void WriteRTFHeader()
        {
            Output("{\\rtf1");
            PrettyLine();
        }

        private void CloseRTFHeader()
        {
            PrettyLine();
            Output("}");
        }

        private void WritePicture(RichText.PictureTable.PictItem pictItem)
        {
            // A missing picture item is skipped silently.
            if (pictItem == null) return;
            WriteMetafileInfo(pictItem.Image, pictItem.Info);
        }

        /// <summary>
        /// Converts the image to Windows metafile bytes. It writes a \pict group with scale, size,
        /// goal size and mapping mode from pictInfo, then the bytes as hex. A failed conversion
        /// throws ApplicationException; a null image writes nothing.
        /// </summary>
        private void WriteMetafileInfo(System.Drawing.Image img, DataDynamics.EvviRio.Decoder.PictInfo pictInfo)
        {
            if (img == null) return;
            #region using unmanaged code to convert image to metafile bytes
            byte[] data = DataDynamics.Shared.MetafileSaver.UnmanagedWmfFromImage(img, 8);
            #endregion
            if (data == null) throw new ApplicationException("Error getting metafile image to bytes.");
            Output("{\\pict");
            Output(@"\picscalex" + pictInfo.scalex);
            Output(@"\picscaley" + pictInfo.scaley);
            Output(@"\picw" + pictInfo.width);
            Output(@"\pich" + pictInfo.height);
            Output(@"\picwgoal" + pictInfo.goalWidth);
            Output(@"\pichgoal" + pictInfo.goalHeight);
            Output(@"\wmetafile" + pictInfo.mapMode);
            // This line break bypasses PrettyLine, so it is written even when formatted output is
            // off. Readers ignore line breaks inside hex picture data.
            Output("\r\n");
            GenMetafileData(data);
            Output("}");
        }

        /// <summary>
        /// Writes the bytes as upper-case two-digit hex, 64 bytes (128 characters) per Output call,
        /// with no separators. A 150-byte array is written in chunks of 64, 64 and 22. n runs in
        /// step with i + k.
        /// </summary>
        private void GenMetafileData(byte[] data)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (data.Length <= 0) throw new ArgumentException("data length is <= 0");
            // 257 characters is enough for one 64-byte chunk of 128 hex digits.
            var str = new StringBuilder(257);
            int dataLength = data.Length;
            int n = 0;
            const int PAGESIZE = 64; // characters written at one time
            for (int i = 0; i < dataLength; i += PAGESIZE)
            {
                int k = 0;
                for (; k < PAGESIZE && (i + k) < dataLength; k++)
                {
                    str.AppendFormat("{0:X2}", data[n]);
                    n++;
                }
                Output(str.ToString());
                str.Length = 0;
            }
        }



        /// <summary>
        /// Builds the row definition: the \trowd row words followed by one cell definition per
        /// column. An invisible row yields a single space instead. It is called at both row start
        /// and row end, so it resets _cellx at the end so the next call starts from the left edge.
        /// </summary>
        private string InitializeRowDefaults(WPTable table, WPTableRow row, int rowIndex)
        {
            if (!row.Visible)
                return " ";
            //Write the row definition control words
            StringBuilder buffer = new StringBuilder();
            buffer.Append(WriteRow(table, row));
            //Write the cells
            int columnCount = row.Cells.Count;
            for (int colIndex = 0; colIndex < columnCount; colIndex++)
            {
                WPTableCell cell = (WPTableCell)row.Cells[colIndex];
                // A cell that is not visible is covered by a vertical span from above.
                bool fakeCell = !((ITableCell)cell).Visible;
                //We dont want to write twice for the merged cells. For first one, its already done. For the rest of
                //the cells, we want to write the cell for first cell. So find the row and col index for that merge cell position.
                if (fakeCell)
                {
                    // The covered position is described using the span's top cell, found by
                    // scanning the grid upward in the same column. If no top cell or no cell
                    // object is found, the remaining cells of this row are not written.
                    int i = GetMergeCellRowIndex(rowIndex, colIndex);
                    if (i == -1)
                    {
                        break;
                    }
                    ITableCell currCell = table.Rows[i].Cells[colIndex];
                    if (currCell == null)
                    {
                        break;
                    }
                    buffer.Append(WriteCell(table, currCell, rowIndex, colIndex, fakeCell));
                }
                else
                    buffer.Append(WriteCell(table, cell, rowIndex, colIndex, fakeCell));
            }
            _cellx = 0;
            return buffer.ToString();
        }

        /// <summary>
        /// Returns the row-level words. These are \trowd, the column gap, \trkeep and \trrh when
        /// the height exceeds 288 twips. The table width, the four row borders, the padding and,
        /// when the table has cell spacing, the spacing follow. The unit words with value 3 declare
        /// twips.
        /// </summary>
        private string WriteRow(WPTable table, WPTableRow row)
        {

            StringBuilder buffer = new StringBuilder();
            //Define row attribute controlwords
            buffer.Append(@"\trowd");
            // Padding is converted from inches to twips, so 0.05 inch gives 72. Zero or negative
            // top, left and right values fall back to the defaults. Bottom padding has no default
            // and is omitted unless positive.
            int topMarginTwips = (int)(row.CellPadding.Top.Value * TWIPS_PER_INCH);
            if (topMarginTwips <= 0) topMarginTwips = DEFAULT_CELLMARGINS_TL;
            int leftMarginTwips = (int)(row.CellPadding.Left.Value * TWIPS_PER_INCH);
            if (leftMarginTwips <= 0) leftMarginTwips = DEFAULT_CELLMARGINS_TL;
            int rightMarginTwips = (int)(row.CellPadding.Right.Value * TWIPS_PER_INCH);
            if (rightMarginTwips <= 0) rightMarginTwips = DEFAULT_CELLMARGINS_R;
            int bottomMarginTwips = (int)(row.CellPadding.Bottom.Value * TWIPS_PER_INCH);
            _trgapH = (leftMarginTwips + rightMarginTwips) / 2;
            // The gap written is the row's stored column gap; _trgapH is computed but not written
            // here.
            buffer.Append(@"\trgaph").Append(row.TableRowInfo.m_columnGap);
            buffer.Append(@"\trkeep");
            // A 0.25-inch row gives 360 twips and writes \trrh360; a 0.2-inch row gives 288 and
            // writes no height.
            _rowH = (int)((row.Height) * TWIPS_PER_INCH);
            if (_rowH > DEFAULT_ROW_H)
                buffer.Append(@"\trrh").Append(_rowH);
            buffer.Append(@"\trftsWidth" + 3);
            buffer.Append(@"\tableWidthUnit" + 3);
            buffer.Append(@"\tableWidthValue" + (int)(table.RealWidth.Value * TWIPS_PER_INCH));
            // (temporary job) to obtain border infomation of the row the first time that the cell in appears
            buffer.Append(GetBorderInfo(TLBR.Top, row.Border, false));
            buffer.Append(GetBorderInfo(TLBR.Left, row.Border, false));
            buffer.Append(GetBorderInfo(TLBR.Bottom, row.Border, false));
            buffer.Append(GetBorderInfo(TLBR.Right, row.Border, false));
            
            // padding
            buffer.Append(@"\trpaddl" + leftMarginTwips);
            buffer.Append(@"\trpaddt" + topMarginTwips);
            if (bottomMarginTwips > 0)
                buffer.Append(@"\trpaddb" + bottomMarginTwips);
            buffer.Append(@"\trpaddr" + rightMarginTwips);
            buffer.Append(@"\trpaddfl" + 3);
            buffer.Append(@"\trpaddft" + 3);
            if (bottomMarginTwips > 0)
                buffer.Append(@"\trpaddfb" + 3);
            buffer.Append(@"\trpaddfr" + 3);
            // cell spacing
            if (table.Attributes.CellSpacing.Value != 0)
            {
                buffer.Append(@"\trspdt" + (int)(row.CellSpacing.Top.Value * TWIPS_PER_INCH));
                buffer.Append(@"\trspdl" + (int)(row.CellSpacing.Left.Value * TWIPS_PER_INCH));
                buffer.Append(@"\trspdb" + (int)(row.CellSpacing.Bottom.Value * TWIPS_PER_INCH));
                buffer.Append(@"\trspdr" + (int)(row.CellSpacing.Right.Value * TWIPS_PER_INCH));
                buffer.Append(@"\trspdft" + 3);
                buffer.Append(@"\trspdfl" + 3);
                buffer.Append(@"\trspdfb" + 3);
                buffer.Append(@"\trspdfr" + 3);
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Returns one cell's definition: vertical-merge flag, vertical alignment, text flow, four
        /// borders, padding, background and the \cellx right edge. The grid lookup needs
        /// _rowColspans to have been built for this table by a cell-start marker.
        /// </summary>
        private string WriteCell(WPTable table, ITableCell cell,int rowIndex, int cellIndex, bool isFakeCell)
        {
            StringBuilder buffer = new StringBuilder();

            // The top cell of a span is marked \clvmgf. When a covered position is written using
            // that same cell, only \clvmrg applies because isFakeCell is true.
            if (_rowColspans[rowIndex, cellIndex] == (int)MERGECELL && !isFakeCell)
                buffer.Append(@"\clvmgf");

            if (isFakeCell)
                buffer.Append(@"\clvmrg");

            buffer.Append(@"\clvertal");
            // Near, Center and Far become t, c and b, completing \clvertal; any other value uses
            // t.
            switch (cell.Attributes.VAlign)
            {
                case CellAlignmentTypes.Near:
                    buffer.Append("t");
                    break;
                case CellAlignmentTypes.Center:
                    buffer.Append("c");
                    break;
                case CellAlignmentTypes.Far:
                    buffer.Append("b");
                    break;
                default:
                    buffer.Append("t");
                    break;
            }
            buffer.Append(@"\cltxlrtb");
            
            buffer.Append(GetBorderInfo(TLBR.Top, cell.Attributes.Border, true));
            buffer.Append(GetBorderInfo(TLBR.Left, cell.Attributes.Border, true));
            buffer.Append(GetBorderInfo(TLBR.Bottom, cell.Attributes.Border, true));
            buffer.Append(GetBorderInfo(TLBR.Right, cell.Attributes.Border, true));

            int topMarginTwips = (int)(cell.Attributes.Padding.Top.Value * TWIPS_PER_INCH);
            if (topMarginTwips <= 0) topMarginTwips = DEFAULT_CELLMARGINS_TL;
            int leftMarginTwips = (int)(cell.Attributes.Padding.Left.Value * TWIPS_PER_INCH);
            if (leftMarginTwips <= 0) leftMarginTwips = DEFAULT_CELLMARGINS_TL;
            int rightMarginTwips = (int)(cell.Attributes.Padding.Right.Value * TWIPS_PER_INCH);
            if (rightMarginTwips <= 0) rightMarginTwips = DEFAULT_CELLMARGINS_R;
            int bottomMarginTwips = (int)(cell.Attributes.Padding.Bottom.Value * TWIPS_PER_INCH);
            buffer.Append(@"\clpadl" + topMarginTwips);
            buffer.Append(@"\clpadt" + leftMarginTwips);
            // Bottom padding and its unit word are written only when positive.
            if (bottomMarginTwips > 0)
                buffer.Append(@"\clpadb" + (int)(cell.Attributes.Padding.Bottom.Value * TWIPS_PER_INCH));
            buffer.Append(@"\clpadr" + rightMarginTwips);
            buffer.Append(@"\clpadfl" + 3);
            buffer.Append(@"\clpadft" + 3);
            if (bottomMarginTwips > 0)
                buffer.Append(@"\clpadfb" + 3);
            buffer.Append(@"\clpadfr" + 3);
            // Background color
            if (((WPTableCell)cell).BackColor !=
                System.Drawing.Color.Transparent ||
                ((WPTableCell)cell).BackColor !=
                System.Drawing.Color.Empty)
            {
                // The color is written only when GetColorIndex finds it in the color table, that
                // is when the index is not -1.
                int colorIndex = GetColorIndex(((WPTableCell)cell).BackColor);
                if (colorIndex != -1)
                    buffer.Append(@"\clcbpat" + colorIndex);
            }
            // For HTML tables with bounds, each cell adds its width plus its left and right border
            // widths, in inches, to the running edge. Width 1.0 with borders 0.01 + 0.01 adds 1468
            // twips, and a zero width uses MinWidth instead. All other cells take their stored
            // absolute xWidth.
            if (cell.Bounds != RectangleF.Empty)
                if (table.IsHTMLTable)
                {
                    float totalCellBorderWidth = ((WPTableCell)cell).BorderWidth.Left +
                                                      ((WPTableCell)cell).BorderWidth.Right;
                    if (totalCellBorderWidth <= 0)
                        totalCellBorderWidth = 0;
                    if (cell.Bounds.Width != 0)
                        _cellx += (int)((totalCellBorderWidth + cell.Bounds.Width) * TWIPS_PER_INCH);
                    else
                        _cellx += (
                                      int)(
                                          ((totalCellBorderWidth + ((IInternalTableCell)cell).MinWidth) *
                                           TWIPS_PER_INCH));
                }
                else
                    _cellx = ((WPTableCell)cell).TableCellInfo.xWidth;
            else
                //if it didnt fit to the page, we break the row and adjust cellwidths
                _cellx = ((WPTableCell)cell).TableCellInfo.xWidth;
            buffer.Append(@"\cellx" + _cellx);
            return buffer.ToString();
        }

        private void EndTableRow()
        {
            Output(@"\row");
        }

        private void EndTableCell()
        {
            // The trailing space ends the \cell word before any following text.
            Output(@"\cell ");
        }

        /// <summary>
        /// Builds one side's border words: \clbrdr or \trbrdr plus t, l, b or r, then the style
        /// word. For a non-zero style, \brdrw, \brdrcf when the color is in the table, and a
        /// closing space follow.
        /// </summary>
        private string GetBorderInfo(TLBR tlbr, Border border, bool isCell)
        {
            StringBuilder buffer = new StringBuilder();
            if (isCell)
                buffer.Append(@"\clbrdr");
            else
                buffer.Append(@"\trbrdr");
            int width = 0;
            BorderLineStyle lineStyle = 0;
            Color color = Color.Black;
            // Per-side widths are taken in points with 96 dpi on both axes.
            var borderWidth = border.MarginsInPoints(96f, 96f);
            int borderW = 0;
            switch ((int)tlbr)
            {
                case (int)RTFEncoder.TLBR.Top:
                    buffer.Append("t");
                    lineStyle = border.TopStyle;
                    color = border.TopColor;
                    borderW = borderWidth.Top;
                    break;
                case (int)RTFEncoder.TLBR.Left:
                    buffer.Append("l");
                    lineStyle = border.LeftStyle;
                    color = border.LeftColor;
                    borderW = borderWidth.Left;
                    break;
                case (int)RTFEncoder.TLBR.Bottom:
                    buffer.Append("b");
                    lineStyle = border.BottomStyle;
                    color = border.BottomColor;
                    borderW = borderWidth.Bottom;
                    break;
                case (int)RTFEncoder.TLBR.Right:
                    buffer.Append("r");
                    lineStyle = border.RightStyle;
                    color = border.RightColor;
                    borderW = borderWidth.Right;
                    break;
            }
            // Integer arithmetic gives borderW * 10 before mapping. A width of 1 gives 10 and 3
            // gives 30, 4 gives 40 which maps to 45, and 2 gives 20 which maps to 10.
            width = GetRtfBorderWidth(borderW * TWIPS_PER_POINT / 2);
            // For style value 0 only the style word is returned, with no width, color or trailing
            // space.
            if (lineStyle == 0)
            {
                buffer.Append(GetBorderStyle((lineStyle)));
                return buffer.ToString();
            }
            buffer.Append(GetBorderStyle((lineStyle)));
            buffer.Append(@"\brdrw" + width);
            int colorIndex = GetColorIndex(color);
            if (colorIndex != -1)
                buffer.Append(@"\brdrcf" + colorIndex);
            buffer.Append(" ");
            return buffer.ToString();
        }
        /// <summary>
        /// Coverts width to the right value since RTF doesnt support all the combinations but some
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>

        private int GetRtfBorderWidth(int val)
        {
            switch (val)
            {
                case 10:
                    return 10;
                case 30:
                    return 30;
                case 40:
                    return 45;
                default:
                    return 10; 
            }
        }
        /// <summary>
        /// Maps a border style to one RTF border word. None gives \brdrtbl, and ThickDouble gives
        /// \brdrth. Several thick dash and dot styles, and any unlisted value, fall back to the
        /// solid \brdrs.
        /// </summary>
        private static string GetBorderStyle(BorderLineStyle borderLineStyle)
        {
            switch (borderLineStyle)
            {
                case BorderLineStyle.None:
                    return @"\brdrtbl";
                case BorderLineStyle.Solid:
                    return @"\brdrs";
                case BorderLineStyle.ThickSolid:
                    return @"\brdrs";
                case BorderLineStyle.ExtraThickSolid:
                    return @"\brdrs";
                case BorderLineStyle.Dash:
                    return @"\brdrdashsm";
                case BorderLineStyle.DashDot:
                    return @"\brdrdashd";
                case BorderLineStyle.DashDotDot:
                    return @"\brdrdashdd";
                case BorderLineStyle.ThickDash:
                    return @"\brdrdash";
                case BorderLineStyle.ThickDashDot:
                    return @"\brdrs";
                case BorderLineStyle.ThickDashDotDot:
                    return @"\brdrs";
                case BorderLineStyle.Dot:
                    return @"\brdrdot";
                case BorderLineStyle.ThickDot:
                    return @"\brdrs";
                case BorderLineStyle.Double:
                    return @"\brdrdb";
                case BorderLineStyle.ThickDouble:
                    return @"\brdrth";
                default:
                    return @"\brdrs";
            }
        }

        /// <summary>
        /// Builds _rowColspans for a table: rows by the widest row's cell count, filled from each
        /// cell's RowSpan. An empty table returns at once and leaves the previous grid in place.
        /// Row and column spans are computed first if the table has not done so.
        /// </summary>
        private void InitializeRowColumnCount(WPTable table)
        {
            int rowCount = table.Rows.Count;
            if (rowCount <= 0)
                return;
            if(!table.m_bRowColSpanComputed)
                table.ComputeRowColSpans();
            int columnCount = 0;
            for (int i = 0; i < rowCount; i++)
                if (columnCount < table.Rows[i].Cells.Count)
                    columnCount = table.Rows[i].Cells.Count;
            _rowColspans = new int[rowCount, columnCount];
            rowCount = table.Rows.Count;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                Row row = table.Rows[rowIndex];
                int columns = row.Cells.Count;
                for (int colIndex = 0; colIndex < columns; colIndex++)
                {
                    ITableCell cell = row.Cells[colIndex];
                    // For a cell at row 1, column 2 with RowSpan 3 in a 4-row table, [1,2] becomes
                    // MERGECELL and [2,2] and [3,2] become FAKECELL. Covered rows past the last
                    // row are skipped.
                    if (cell.Attributes.RowSpan > 1)
                    {
                        for (int tableSpanRow = 1; tableSpanRow < cell.Attributes.RowSpan; tableSpanRow++)
                            if (tableSpanRow + rowIndex < _rowColspans.GetLength(0))
                            {
                                _rowColspans.SetValue((int)MERGECELL, rowIndex, colIndex);
                                _rowColspans.SetValue((int)FAKECELL, tableSpanRow + rowIndex, colIndex);
                            }
                    }
                }
            }
        }
        #endregion Private WriteRtf functions
        #region Private functions Define
        /// <summary>
        /// Linear search of the color table comparing full ARGB values, alpha included. It returns
        /// the first matching index, or -1 when none matches.
        /// </summary>
        private int GetColorIndex(Color color)
        {
            int colorCount = m_doc.ColorCount;
            for (int i = 0; i < colorCount; i++)
                if (m_doc.GetColor(i).ToArgb() == color.ToArgb())
                    return i;
            return -1;
        }
        /// <summary>
        /// returns only the cells where the rowindex needs to be adjusted
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private int GetMergeCellRowIndex(int rowIndex, int colIndex)
        {
            for (int fakeCell = rowIndex - 1; fakeCell >= 0; fakeCell--)
            {
                if (_rowColspans[fakeCell, colIndex] == (int)MERGECELL)
                    return fakeCell;
            
            }
            return -1;
        }
        #endregion Private functions Define
        /// <summary>
        /// Characters below 0x100 are written directly, with '{', '}' and '\' each preceded by a
        /// backslash, so '{' becomes \{. Higher characters go through OutputNonAscChar.
        /// </summary>
        private void OutputString(char ch, int codePage)
        {
            int ic = ch;
            if (ic < 0x100)
            {
                if (ic == 0x7b || ic == 0x7d || ic == 0x5c)
                    Output('\\');
                Output(ch);
            }
            else if (ic >= 0x100)
                OutputNonAscChar(ch, codePage);
        }
        private void OutputNonAscChar(char ch, int codePage)
        {
            Encoding e = Encoding.GetEncoding(codePage);
            if (!e.IsSingleByte)
            {
                byte[] bytes = e.GetBytes(new char[] { ch });
                if (bytes.Length > 0 && bytes[0] != 0x3f)
                {
                    foreach (byte b in bytes)
                        Output(string.Format("\\'{0:x2}", b));
                    return;
                }
            }
            Output("\\u" + (int)ch + "?");
        }
    }
}
