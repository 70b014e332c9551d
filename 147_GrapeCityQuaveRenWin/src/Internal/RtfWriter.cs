using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Drawing;
using System.IO;

using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
namespace GrapeCity.QuaveRen.Win.Internal
{
    internal sealed class RtfWriter
    {
        /// <summary>
        /// Document being encoded. It is set by each Encode call and read by every writer.
        /// </summary>
        private RichTextDocument m_doc;
        /// <summary>
        /// Buffer that holds the RTF being built. Each Encode call replaces it, so output from an
        /// earlier call is never mixed in.
        /// </summary>
        private System.Text.StringBuilder m_output;
        /// <summary>
        /// Number of characters appended since the last line break written by PrettyLine. It is
        /// kept up to date by Output and PrettyTab.
        /// </summary>
        private int m_charsOnLine;
        /// <summary>
        /// When true, PrettyTab and PrettyLine add tabs and CRLF line breaks for readability. When
        /// false, both methods write nothing.
        /// </summary>
        private bool m_bOutputFormatted;
        /// <summary>
        /// Set by the cell-mark character and cleared by the table-end character. While it is true,
        /// each new non-empty paragraph gets \intbl, and a \0 character looks up its picture
        /// relative to the current cell.
        /// </summary>
        private bool m_inTable;
        /// <summary>
        /// Conversion factor used for lengths given in inches. For example, 0.25 inch * 1440 = 360
        /// twips.
        /// </summary>
        private const float TWIPS_PER_INCH = 1440f;
        /// <summary>
        /// Conversion factor used for border thickness given in points. For example, 1 pt * 20 = 20
        /// twips.
        /// </summary>
        private const int TWIPS_PER_POINT = 20;
        /// <summary>
        /// Threshold row height in twips, equal to 0.2 inch. A row height is written only when it
        /// is taller than this.
        /// </summary>
        private const int DEFAULT_ROW_H = 288;
        /// <summary>
        /// Default top/left cell margin in twips.
        /// </summary>
        private const int DEFAULT_CELLMARGINS_TL = 0;
        /// <summary>
        /// Right padding in twips that is used when a row or cell specifies zero or negative right
        /// padding.
        /// </summary>
        private const int DEFAULT_CELLMARGINS_R = 115;
        /// <summary>
        /// Running right edge, in twips, of the cells written so far in the current row definition.
        /// InitializeRowDefaults resets it to 0 after each row.
        /// </summary>
        private int _cellx;
        /// <summary>
        /// Height of the last row written by WriteRow, in twips.
        /// </summary>
        private int _rowH;
        /// <summary>
        /// Half of the last row's left plus right padding, in twips, as computed by WriteRow.
        /// </summary>
        private int _trgapH;
        /// <summary>
        /// Row-by-column matrix built by InitializeRowColumnCount. Each entry holds MERGECELL,
        /// FAKECELL or the default NORMALCELL (0), and it tells WriteCell which cells start or
        /// continue a vertical merge.
        /// </summary>
        private int[,] _rowColspans;
        /// <summary>
        /// Matrix marker for a cell that is covered by a row-spanning cell in a row above it.
        /// </summary>
        private const int FAKECELL = -1;
        /// <summary>
        /// Matrix marker for the top cell of a vertical merge (RowSpan &gt; 1).
        /// </summary>
        private const int MERGECELL = 1;
        /// <summary>
        /// Matrix marker for an ordinary cell. This is the int array's default value, so it is
        /// never written explicitly.
        /// </summary>
        private const int NORMALCELL = 0;
        private const int MaxRtfLineLength = 255;
        /// <summary>
        /// Kind and position of the last tab stop written by WriteParagraphDiff. WriteContent
        /// clears both at its start and writes them again before a \tab in a paragraph that defines
        /// no tabs of its own.
        /// </summary>
        private byte? _lastTabKind;
        private short? _lastTabPosition;

        /// <summary>
        /// Appends a string to the buffer and advances the per-line character count by its length.
        /// </summary>
        private void Output(string str)
        {
            m_output.Append(str);
            m_charsOnLine += str.Length;
        }

        /// <summary>
        /// Appends a single character and counts it on the current line.
        /// </summary>
        private void Output(System.Char ch)
        {
            m_output.Append(ch);
            m_charsOnLine++;
        }

        /// <summary>
        /// Writes tabCount tab characters only when formatted output is enabled. Otherwise the RTF
        /// stays compact.
        /// </summary>
        private void PrettyTab(System.Int32 tabCount)
        {
            if (!m_bOutputFormatted)
                return;
            for (System.Int32 i = 0; i < tabCount; i++)
                m_output.Append('\t');
            m_charsOnLine += tabCount;
        }

        /// <summary>
        /// Writes a CRLF and resets the line character count, but only when formatted output is
        /// enabled.
        /// </summary>
        private void PrettyLine()
        {
            if (!m_bOutputFormatted)
                return;
            m_output.Append('\r');
            m_output.Append('\n');
            m_charsOnLine = 0;
        }

        /// <summary>
        /// Builds the complete RTF for doc and returns it as a string. The header must be opened
        /// before the tables and content are written, and closed after them, so that everything
        /// sits inside the outer {\rtf1 ...} group.
        /// </summary>
        public void Encode(out string str, RichTextDocument doc)
        {
            this.m_doc = doc;
            this.m_output = new System.Text.StringBuilder();
            this.m_charsOnLine = 0;
            WriteRTFHeader();
            WriteRTFTables();
            CloseRTFHeader();

            str = m_output.ToString();
        }

        /// <summary>
        /// Builds the same RTF as the string overload and writes it to dataStream. The stream is
        /// not flushed or closed here.
        /// </summary>
        public void Encode(System.IO.Stream dataStream, RichTextDocument doc)
        {
            this.m_doc = doc;
            this.m_output = new System.Text.StringBuilder();
            this.m_charsOnLine = 0;
            WriteRTFHeader();
            WriteRTFTables();
            CloseRTFHeader();

            string s = m_output.ToString();
            byte[] buf = new byte[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                buf[i] = (byte)(s[i] & 0xff);
            }
            dataStream.Write(buf, 0, buf.Length);
        }


        /// <summary>
        /// Writes the font table, then the color table, then delegates to the style sheet and
        /// content writers. The color table is written only in the branch where the document has
        /// fonts. With zero fonts, a single font 0 entry named Arial is written and no color table
        /// follows.
        /// </summary>
        private void WriteRTFTables()
        {
            Output(@"{\fonttbl");
            PrettyLine();

            // Write out the font table (and color table if it exists).
            int fontVector = m_doc.FontCount;
            if (fontVector == 0)
            {
                PrettyTab(1);
                // Font entries are numbered by their position in the document's font list. Run and
                // style formatting refer to them as \fN, so the order must match the document's
                // font indexes.
                Output(@"{\f" + string.Format(CultureInfo.InvariantCulture, "{0}", 0));
                Output(@"\froman Arial;}");
                Output("}");
                PrettyLine();
            }
            else
            {
                for (System.Int32 i = 0; i < fontVector; i++)
                {
                    FontInfo2 font = m_doc.GetFont(i);
                    PrettyTab(1);
                    Output(@"{\f" + string.Format(CultureInfo.InvariantCulture, "{0}", i));
                    String fontfamily = null;
                    // Maps the stored family code to an RTF family word. Codes 2 and 4 both give
                    // \fswiss. Any code outside 0 to 7 writes no family word, and the entry
                    // continues with \fcharset.
                    switch (font.fontfamily)
                    {
                        case 0:
                            fontfamily = @"\fnil";
                            break;
                        case 1:
                            fontfamily = @"\froman";
                            break;
                        case 2:
                            fontfamily = @"\fswiss";
                            break;
                        case 3:
                            fontfamily = @"\fmodern";
                            break;
                        case 4:
                            fontfamily = @"\fswiss";
                            break;
                        case 5:
                            fontfamily = @"\fdecor";
                            break;
                        case 6:
                            fontfamily = @"\ftech";
                            break;
                        case 7:
                            fontfamily = @"\fbidi";
                            break;
                    }
                    if (fontfamily != null)
                    {
                        Output(fontfamily);
                    }

                    Output(@"\fcharset" + font.charSet.ToString(CultureInfo.InvariantCulture));
                    // Space that ends the \fcharset control word before the face name begins.
                    Output(" ");
                    // Shift-JIS character set, written with code page 932
                    if (font.charSet == 128)
                    {
                        // Each face-name character is written through OutputString. Characters
                        // below 256 are copied as-is, with { } \ escaped. Others are encoded with
                        // code page 932.
                        int size = font.m_faceName.Length;
                        for (int j = 0; j < size; j++)
                        {
                            char m_char = font.m_faceName[j];
                            OutputString(m_char, 932);
                        }
                    }
                    else
                    {
                        // For all other character sets, the code page comes from the document for
                        // this font index.
                        int faceCodePage = m_doc.GetCodePage(i);
                        foreach (char faceChar in font.m_faceName)
                        {
                            OutputString(faceChar, faceCodePage);
                        }
                    }
                    // The semicolon ends the face name, and the brace closes this font's group.
                    Output(";}");
                    PrettyLine();
                }
                Output("}");
                PrettyLine();

                fontVector = m_doc.ColorCount;
                if (fontVector != 0)
                {
                    // write the color stuff

                    Output(@"{\colortbl");
                    PrettyLine();

                    // Each color is written as \redR\greenG\blueB; in table order. \cfN, \cbN and
                    // \brdrcfN refer to these indexes, and GetColorIndex searches the same list.
                    for (int i = 0; i < fontVector; i++)
                    {
                        PrettyTab(1);
                        Color color = m_doc.GetColor(i);
                        // An entry equal to RGB(1,1,1) is written with Black's components (0,0,0).
                        // Only the written table changes; the document's own list is untouched.
                        if (color == Color.FromArgb(1, 1, 1))
                        {
                            color = Color.Black;
                        }
                        Output(@"\red" + color.R.ToString(CultureInfo.InvariantCulture));
                        Output(@"\green" + color.G.ToString(CultureInfo.InvariantCulture));
                        Output(@"\blue" + color.B.ToString(CultureInfo.InvariantCulture));
                        Output(";");
                        PrettyLine();
                    }
                    Output("}");

                    PrettyLine();
                }
            }

            // Write out the style sheet
            WriteStyleSheet();

            // Write out the document content
            WriteContent();
        }

        /// <summary>
        /// Writes every style of the document's style sheet as an absolute set of paragraph and
        /// character properties, followed by the style's name. Style 0 is written without an \s
        /// number; every other style is tagged with its StyleId, which WriteParagraphDiff later
        /// refers to through \s.
        /// </summary>
        private void WriteStyleSheet()
        {
            Output("{" + @"\stylesheet");
            PrettyLine();
            for (int i = 0; i < m_doc.StyleSheet.Count; i++)
            {
                bool emptyFont = true;
                StyleDefinition se = m_doc.StyleSheet[i];
                PrettyTab(1);
                Output("{");

                if (i != 0)
                {
                    // Style Number 
                    Output(@"\s" + se.StyleId.ToString(CultureInfo.InvariantCulture));
                }

                ParagraphProperties pap = se.Paragraph;

                // Alignment codes 0, 1, 2, 3 and 6 map to left, center, right, justified and
                // distributed. Any other code writes no alignment word.
                switch (pap.jc)
                {
                    case 0:
                        Output(@"\ql");
                        break;
                    case 1:
                        Output(@"\qc");
                        break;
                    case 2:
                        Output(@"\qr");
                        break;
                    case 3:
                        Output(@"\qj");
                        break;
                    case 6:
                        Output(@"\qd");
                        break;
                }
                emptyFont = true;
                if (pap.autospacealpha != 0)
                {
                    Output(@"\aspalpha");
                    emptyFont = true;
                }

                if (pap.autospacenum != 0)
                {
                    Output(@"\aspnum");
                    emptyFont = true;
                }

                if (pap.dxaFirst != 0)
                {
                    Output(@"\fi");
                    Output(pap.dxaFirst.ToString(CultureInfo.InvariantCulture));
                    emptyFont = false;
                }

                // Left and right indents are always written, even when zero, so that every style
                // states both values explicitly.
                Output(@"\li");
                Output(pap.dxaLeft.ToString(CultureInfo.InvariantCulture));
                emptyFont = false;

                Output(@"\ri");
                Output(pap.dxaRight.ToString(CultureInfo.InvariantCulture));
                emptyFont = false;

                // Tab stops are written in list order. tabDesc[i] gives the kind of the stop at
                // dxTab[i]: 0 is a plain tab, 1 centered, 2 right, 3 decimal, and 4 writes \tb. An
                // unknown kind writes nothing for that stop.
                if (pap.dxTab != null)
                {
                    System.Int16 num = (System.Int16)pap.dxTab.Count;
                    int i2;
                    if (num != 0)
                    {
                        for (int i1 = 0; i1 < num; i1++)
                        {
                            i2 = pap.tabDesc[i1];
                            Int16 dxa = (System.Int16)pap.dxTab[i1];
                            switch (i2)
                            {
                                case 1:
                                    Output(@"\tqc\tx" + dxa.ToString(CultureInfo.InvariantCulture));
                                    break;
                                case 2:
                                    Output(@"\tqr\tx" + dxa.ToString(CultureInfo.InvariantCulture));
                                    break;
                                case 3:
                                    Output(@"\tqdec\tx" + dxa.ToString(CultureInfo.InvariantCulture));
                                    break;
                                case 4:
                                    Output(@"\tb" + dxa.ToString(CultureInfo.InvariantCulture));
                                    break;
                                case 0:
                                    Output(@"\tx" + dxa.ToString(CultureInfo.InvariantCulture));
                                    break;
                            }
                        }
                        emptyFont = false;
                    }
                }

                if (pap.dyaAfter != 0)
                {
                    Output(@"\sa");
                    Output(pap.dyaAfter.ToString(CultureInfo.InvariantCulture));
                }

                if (pap.dyaBefore != 0)
                {
                    Output(@"\sb");
                    Output(pap.dyaBefore.ToString(CultureInfo.InvariantCulture));
                }

                // keeptogether 1 writes \widctlpar and 0 writes \nowidctlpar. Any other value
                // writes neither.
                if (pap.keeptogether == 1)
                {
                    Output(@"\widctlpar");
                    emptyFont = true;
                }
                else if (pap.keeptogether == 0)
                {
                    Output(@"\nowidctlpar");
                    emptyFont = true;
                }

                if (pap.language != 0)
                {
                    Output(@"\lang");
                    Output(pap.language.ToString(CultureInfo.InvariantCulture));
                    emptyFont = false;
                }

                // Line spacing is written only when non-zero. \slmult is added after \sl only when
                // the multiple-spacing flag is set.
                if (pap.lineSpacing.dyaLine != 0)
                {
                    Output(@"\sl");
                    Output(pap.lineSpacing.dyaLine.ToString(CultureInfo.InvariantCulture));
                    emptyFont = false;

                    if (pap.lineSpacing.fMultLinespace)
                    {
                        Output(@"\slmult");
                        emptyFont = true;
                    }
                }

                if (pap.nowordbreak)
                {
                    Output(@"\nocwrap");
                    emptyFont = true;
                }

                if (pap.nowordwrap)
                {
                    Output(@"\nowwrap");
                    emptyFont = true;
                }

                if (pap.overflowpunc)
                {
                    Output(@"\nooverflow");
                    emptyFont = true;
                }

                int i3 = pap.parfontAlignment;
                switch (i3)
                {
                    case 0:
                        Output(@"\faauto");
                        break;
                    case 1:
                        Output(@"\fahang");
                        break;
                    case 2:
                        Output(@"\facenter");
                        break;
                    case 3:
                        Output(@"\faroman");
                        break;
                    case 4:
                        Output(@"\favar");
                        break;
                    case 5:
                        Output(@"\fafixed");
                        break;
                }
                emptyFont = true;

                // Direction is written only when the style differs from the document's default
                // direction.
                if (pap.righttoleft != m_doc.RightToLeft)
                {
                    if (pap.righttoleft)
                    {
                        Output(@"\rtlpar");
                    }
                    else
                    {
                        Output(@"\ltrpar");
                    }
                    emptyFont = true;
                }

                // Character properties carried by the paragraph style follow the paragraph
                // properties inside the same style group.
                CharacterProperties chp = pap.m_chp;

                if (chp.backColor != 0)
                {
                    Output(@"\cb");
                    Output(chp.backColor.ToString(CultureInfo.InvariantCulture));
                    emptyFont = false;
                }

                if (chp.bBold)
                {
                    Output(@"\b");
                    emptyFont = true;
                }

                if (chp.bCaps)
                {
                    Output(@"\caps");
                    emptyFont = true;
                }

                if (chp.bHidden)
                {
                    Output(@"\v");
                    emptyFont = true;
                }

                if (chp.bItalic)
                {
                    Output(@"\i");
                    emptyFont = true;
                }

                if (chp.bProtect)
                {
                    Output(@"\protect");
                    emptyFont = true;
                }

                if (chp.bStrike)
                {
                    Output(@"\strike");
                    emptyFont = true;
                }

                // Font size and font index are always written, so every style names its font
                // explicitly.
                Output(@"\fs" + chp.fontSizeH.ToString(CultureInfo.InvariantCulture));
                emptyFont = false;

                Output(@"\f" + chp.iFontIndex.ToString(CultureInfo.InvariantCulture));
                emptyFont = false;

                if (chp.supersubscript != 0)
                {
                    if (chp.supersubscript == 1)
                    {
                        Output(@"\super");
                    }
                    else if (chp.supersubscript == 2)
                    {
                        Output(@"\sub");
                    }
                    emptyFont = true;
                }

                if (chp.textColor != 0)
                {
                    Output(@"\cf");
                    Output(chp.textColor.ToString(CultureInfo.InvariantCulture));
                    emptyFont = false;
                }

                if (chp.underlineStyle != 0)
                {
                    switch (chp.underlineStyle)
                    {
                        case 0:
                            Output(@"\ulnone");
                            break;
                        case 1:
                            Output(@"\ul");
                            break;
                        case 2:
                            Output(@"\ulw");
                            break;
                        case 3:
                            Output(@"\uldb");
                            break;
                        case 4:
                            Output(@"\uld");
                            break;
                        case 5:
                            Output(@"\ulhair");
                            break;
                        case 6:
                            Output(@"\ulth");
                            break;
                        case 7:
                            Output(@"\uldash");
                            break;
                        case 9:
                            Output(@"\uldashd");
                            break;
                        case 10:
                            Output(@"\uldashdd");
                            break;
                        case 11:
                            Output(@"\ulwave");
                            break;
                    }
                    emptyFont = true;
                }

                if (chp.vPosition != 0)
                {
                    if (chp.vPosition > 0)
                    {
                        Output(@"\up");
                        Output(chp.vPosition.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // negative
                        Output(@"\dn");
                        i3 = -chp.vPosition;
                        Output(i3.ToString(CultureInfo.InvariantCulture));
                    }
                }

                // A style with a parent names its base with \sbasedon and always gives \snext0 as
                // its next style.
                if (se.HasParent())
                {
                    Output(@"\sbasedon");
                    Output(se.m_baseID.ToString(CultureInfo.InvariantCulture));
                    Output(@" \snext0");
                    emptyFont = false;
                }

                // The output before the style name always ends in a control word, so a separating
                // space is always written before the name.
                Output(" ");

                // The name is written as stored, followed by ;} to end this style's group.
                Output(se.m_name);
                Output(";}");
                PrettyLine();
            }
            Output("}");
            PrettyLine();
        }

        /// <summary>
        /// Walks the document paragraph by paragraph and writes each paragraph's formatting, then
        /// its text runs. Control characters found inside run text drive the table output. table,
        /// row, cell, nRow and nCell live outside the paragraph loop because a table's marker
        /// characters are spread over several paragraphs. canPostFixBackSlash is reset to true for
        /// each paragraph and changed by every writer, so that a literal character following a
        /// control word is preceded by a space.
        /// </summary>
        private void WriteContent()
        {
            ReportTable table = null;
            SplitTableRow row = null;
            ReportTableCell cell = null;

            int nRow = 0;
            int nCell = 0;
            int paraCount = m_doc.ParagraphCount;

            _lastTabKind = null;
            _lastTabPosition = null;

            // Paragraphs are handled in document order. Each one has a format diff and a set of
            // text-run diffs.
            for (int iPara = 0; iPara < paraCount; iPara++)
            {
                bool canPostFixBackSlash = true;
                RichTextDocument.ParaFormatDiff paraDiff = m_doc.GetParagraphFormatDiff(iPara);
                RichTextDocument.TextRunDiffs textRun = m_doc.GetTextRunDiff(iPara);

                if (textRun == null)
                {
                    // A paragraph without text runs writes \pard, its bullet and \par. Its
                    // paragraph properties are written only when it is bulleted. When it is the
                    // last paragraph, nothing is written for it at all.
                    if (iPara < (paraCount - 1))
                    {
                        // empty paragraph. Make sure style is ok
                        Output(@"\pard");
                        WriteBullet(paraDiff);
                        if (paraDiff.ParaFormat.m_bulletFormat.pn)
                            WriteParagraphDiff(paraDiff, ref canPostFixBackSlash);

                        Output(@"\par");
                    }
                    continue;
                }

                // Start a new paragraph
                Output(@"\pard\plain");
                WriteBullet(paraDiff);
                if (m_inTable)
                    Output(@"\intbl");

                PrettyLine();

                // Write out paragraph specific attributes
                WriteParagraphDiff(paraDiff, ref canPostFixBackSlash);

                // Write out old reader style character information
                WriteParagraphStyleForOldReaders(paraDiff, ref canPostFixBackSlash);

                // Each run is written as its own brace group when its text is non-empty. The group
                // holds the run's character-format diff followed by its escaped text.
                for (System.Int32 iTextRun = 0; iTextRun < textRun.Count; iTextRun++)
                {
                    string text = textRun.GetText(iTextRun);
                    // A group is opened only for a non-empty run. The matching close is written
                    // below only for non-empty text.
                    if (!string.IsNullOrEmpty(text))
                    {
                        Output("{");
                        canPostFixBackSlash = true;
                    }

                    PrettyLine();

                    RichTextDocument.CharFormatDiff charDiff = textRun.GetFormatDiff(iTextRun);

                    // Non-ASCII characters of this run are encoded with the code page of the run's
                    // font.
                    int codePage = m_doc.GetCodePage(charDiff.CharFormat.iFontIndex);
                    // A run with a hyperlink is wrapped in a field. The target goes into the
                    // HYPERLINK instruction with \ { } escaped by EscapeFieldArgument, and the run
                    // text becomes the field result. Both groups stay open until "}}" is written
                    // after the text.
                    if (charDiff.CharFormat.hrefIndex >= 0)
                    {
                        Output(string.Format("{{\\field" +
                                             "{{\\*\\fldinst HYPERLINK \"{0}\"" +
                                             "}}" +
                                             "{{\\fldrslt", EscapeFieldArgument(m_doc.GetHyperlink(charDiff.CharFormat.hrefIndex))))
                            ;
                    }

                    WriteCharFormatDiff(charDiff, ref canPostFixBackSlash);
                    PrettyLine();

                    int len = text == null ? 0 : text.Length;
                    for (System.Int32 iText = 0; iText < len; iText++)
                    {
                        System.Char ch = text[iText];
                        switch (ch)
                        {
                            // Cell mark: enters table mode and pushes two markers onto tblStack,
                            // which later decide whether a paragraph-ending \par is written. It
                            // also loads the table for this paragraph and builds its merge matrix.
                            case '\u0001': // cell mark
                                m_inTable = true;
                                tblStack.Push("true");
                                tblStack.Push("true");
                                table = textRun.GetTable(iPara);
                                if (null != table)
                                {
                                    InitializeRowColumnCount(table);
                                }
                                continue;

                            case '\u0002': // row mark
                                // Row mark: writes the row definition (\trowd with one \cellx per
                                // cell) for row nRow, then opens a paragraph group inside the
                                // table. Nothing is written when no table is loaded or nRow is
                                // outside its rows.
                                if (null != table && nRow >= 0 && nRow < table.Rows.Count)
                                {
                                    row = (SplitTableRow)table.Rows[nRow];
                                    if (null != row)
                                    {
                                        Output(InitializeRowDefaults(table, row, nRow));
                                        Output(@"\intbl\pard");
                                        WriteBullet(paraDiff);
                                        Output("{");
                                        canPostFixBackSlash = true;
                                    }
                                }
                                continue;

                            case '\u0003': // cell start
                                // Cell start: selects cell nCell of the current row and writes the
                                // run's character formatting again at the start of the cell.
                                if (null != row && nCell >= 0 && nCell < row.Cells.Count)
                                {
                                    cell = (ReportTableCell)row.Cells[nCell];
                                    if (null != cell)
                                    {
                                        WriteCharFormatDiff(charDiff, ref canPostFixBackSlash);
                                    }
                                }
                                continue;

                            case '\u0004': // cell end
                                if (null != cell)
                                {
                                    // Cell end: writes the cell's horizontal alignment (1 center,
                                    // 2 right, 0 left), then \cell, and moves to the next cell.
                                    // Without a selected cell, nothing is written and nCell does
                                    // not advance.
                                    if (cell.TableCellInfo.jc == 1)
                                    {
                                        Output(@"\qc");
                                    }
                                    else if (cell.TableCellInfo.jc == 2)
                                    {
                                        Output(@"\qr");
                                    }
                                    else if (cell.TableCellInfo.jc == 0)
                                    {
                                        Output(@"\ql");
                                    }
                                    EndTableCell();
                                    nCell++;
                                }
                                continue;

                            case '\u0005': // row end
                                // Row end: closes the group opened at the row mark, repeats the
                                // row definition inside a new group, ends it with \row, and then
                                // moves to the next row with the cell index reset to 0.
                                if (null != table && nRow >= 0 && nRow < (table.Rows.Count))
                                {
                                    row = (SplitTableRow)table.Rows[nRow];
                                    if (null != row)
                                    {
                                        Output("}");
                                        Output(@"\intbl\pard");
                                        WriteBullet(paraDiff);
                                        Output("{");
                                        Output(InitializeRowDefaults(table, row, nRow));
                                        EndTableRow();
                                        Output("}");

                                        nRow++;
                                        nCell = 0;
                                    }
                                }
                                continue;

                            case '\u0006': // table end
                                // Table end: drops one tblStack marker if two are present, writes
                                // an empty paragraph group after the table, leaves table mode and
                                // resets the row index. The loaded table, row and cell stay set
                                // until the next table replaces them.
                                if (tblStack.Count == 2)
                                {
                                    tblStack.Pop();
                                }
                                Output("{");
                                Output(@"\pard\par");
                                Output("}");
                                m_inTable = false;

                                nRow = 0;
                                continue;

                            // A \0 character stands for a picture. Outside a table, the picture
                            // comes from this run. Inside a cell, the document's picture table is
                            // searched first at the cell's current position plus the character
                            // offset, and the run's picture is the fallback. When no picture is
                            // found, the character is dropped.
                            case '\0':
                                Size dummy;
                                if (!m_inTable)
                                {
                                    // Check to see if there is a picture at this char
                                    RichTextDocument.PictureTable.PictureEntry pictItem = textRun.GetPictureItem(iTextRun, out dummy);
                                    if (null == pictItem)
                                    {
                                        continue;
                                    }
                                    WritePicture(pictItem);
                                }
                                else
                                {
                                    if (null == cell)
                                    {
                                        continue;
                                    }
                                    int pictIndex = m_doc.Pictures.GetPictureIndex(cell.CurrentPosition + iText);
                                    RichTextDocument.PictureTable.PictureEntry pictItem;
                                    if (-1 == pictIndex)
                                    {
                                        pictItem = textRun.GetPictureItem(iTextRun, out dummy);
                                    }
                                    else
                                    {
                                        pictItem = m_doc.Pictures.GetItem(pictIndex);
                                    }
                                    if (null == pictItem)
                                    {
                                        continue;
                                    }
                                    WritePicture(pictItem);
                                }
                                continue;

                            // \line and the control words written below end in a letter, so
                            // canPostFixBackSlash becomes false and the next literal character is
                            // preceded by a space.
                            case '\n':
                                Output(@"\line");
                                canPostFixBackSlash = false;
                                continue;

                            case '\t':
                                // A paragraph that defines no tab stops of its own reuses the last
                                // stop written by WriteParagraphDiff before each \tab. For
                                // example, kind 2 at 4320 writes \tqr\tx4320 before \tab. Nothing
                                // extra is written when no stop has been recorded since
                                // WriteContent started.
                                if (!paraDiff.OverridesTabs() || null == paraDiff.ParaFormat.dxTab || paraDiff.ParaFormat.dxTab.Count == 0)
                                {
                                    if (_lastTabKind.HasValue && _lastTabPosition.HasValue)
                                    {
                                        var tabDesc = _lastTabKind.Value;
                                        var dxTabKind = _lastTabPosition.Value;
                                        switch (tabDesc)
                                        {
                                            case 1:
                                                Output(@"\tqc\tx" + dxTabKind.ToString(CultureInfo.InvariantCulture));
                                                break;
                                            case 2:
                                                Output(@"\tqr\tx" + dxTabKind.ToString(CultureInfo.InvariantCulture));
                                                break;
                                            case 3:
                                                Output(@"\tqdec\tx" + dxTabKind.ToString(CultureInfo.InvariantCulture));
                                                break;
                                            case 4:
                                                Output(@"\tb" + dxTabKind.ToString(CultureInfo.InvariantCulture));
                                                break;
                                            case 0:
                                                Output(@"\tx" + dxTabKind.ToString(CultureInfo.InvariantCulture));
                                                break;
                                        }
                                    }
                                }
                                Output(@"\tab");
                                canPostFixBackSlash = false;
                                continue;

                            case (char)0xB7: // middle dot
                                // The middle dot is written as the hex escape \'B7 rather than as
                                // a raw byte.
                                Output(@"\'B7");
                                canPostFixBackSlash = false;
                                continue;

                            case '\x07':
                            case '\x08':
                                // These two control characters follow the same path as ordinary
                                // text. A space is written first if the previous output ended in a
                                // control word.
                                if (!canPostFixBackSlash)
                                {
                                    Output(" ");
                                }
                                OutputString(ch, codePage);
                                canPostFixBackSlash = true;
                                continue;
                            default:
                                switch (ch)
                                {
                                    // The em dash is written as the \emdash control word instead
                                    // of going through code page encoding.
                                    case (char)8212: // 8212 = 0x2014 = emdash
                                        Output(@"\emdash");
                                        canPostFixBackSlash = false;
                                        continue;
                                    default:
                                        // Ordinary characters: a separating space is written only
                                        // when the preceding output ended in a control word.
                                        // OutputString then copies the character, escaping { } \,
                                        // or encodes it with the run's code page.
                                        if (!canPostFixBackSlash)
                                        {
                                            Output(" ");
                                        }
                                        OutputString(ch, codePage);
                                        canPostFixBackSlash = true;
                                        continue;
                                }
                        }
                    }

                    // Closes the \fldrslt and \field groups opened before the run's text.
                    if (charDiff.CharFormat.hrefIndex >= 0)
                    {
                        Output("}}");
                    }

                    if (!(string.IsNullOrEmpty(text)))
                    {
                        // Terminate the run with a "\par"
                        if (iTextRun == textRun.Count - 1)
                        {
                            if (tblStack.Count != 1)
                                Output(@"\par");
                            else if (tblStack.Count == 1)
                                tblStack.Pop();
                        }

                        // and close the block that we opened earlier
                        Output("}");
                    }
                }
                // Paragraph-level line break for formatted output only.
                PrettyLine();
            }
        }

        /// <summary>
        /// Table markers pushed by the cell-mark character and popped at table end and at the end
        /// of a paragraph. Only its count is used, to decide whether a \par is written.
        /// </summary>
        private readonly Stack tblStack = new Stack();

        /// <summary>
        /// Writes the list marker for a bulleted or numbered paragraph. It has two groups: {\pntext
        /// ... \tab} holds the visible marker text for readers that show it literally, and {\*\pn
        /// ...} holds the numbering properties. Nothing is written when the paragraph's numbering
        /// flag is off.
        /// </summary>
        internal void WriteBullet(RichTextDocument.ParaFormatDiff paraDiff)
        {
            System.Globalization.CultureInfo invariantCulture = CultureInfo.InvariantCulture;
            ParagraphProperties pap = paraDiff.ParaFormat;
            // Inserting list item
            ParagraphNumbering bullet = paraDiff.ParaFormat.m_bulletFormat;
            if (bullet.pn)
            {
                Output("{" + @"\pntext");

                // A bullet font index of 0 means the bullet uses the paragraph's own character
                // font. Any other index is written directly. The same rule applies to \pnf below.
                if (bullet.m_pn_chp.iFontIndex == 0)
                {
                    Output(@"\f" + pap.m_chp.iFontIndex.ToString(invariantCulture));
                }
                else
                {
                    Output(@"\f" + bullet.m_pn_chp.iFontIndex.ToString(invariantCulture));
                }

                // write the bullet text
                if (bullet.pntext.Length == 0)
                {
                    Output(@"\'B7");
                }
                else
                {
                    System.String pntext = bullet.pntext;
                    System.Int32 codePage = m_doc.GetCodePage(bullet.m_pn_chp.iFontIndex);
                    WriteString(pntext, codePage);
                }

                Output(@"\tab");

                Output("}");

                // bullet attributes
                Output("{" + @"\*\pn");

                Int32 bulletLevel = bullet.pnlevel;
                // Level 0 writes \pnlvlcont and levels 1 to 9 write \pnlvlN (level 3 gives
                // \pnlvl3). Level 10 writes \pnlvlbody followed by the numbering word from
                // GetPnNumberingString. Any other level writes \pnlvlblt.
                if (bulletLevel == 0)
                {
                    Output(@"\pnlvlcont");
                }
                else if (bulletLevel >= 1 && bulletLevel <= 9)
                {
                    Output(@"\pnlvl" + bulletLevel.ToString(invariantCulture));
                }
                else if (bulletLevel == 10)
                {
                    Output(@"\pnlvlbody");

                    Output(@"\" + bullet.GetPnNumberingString());
                }
                else
                {
                    Output(@"\pnlvlblt");
                }

                if (bullet.m_pn_chp.iFontIndex == 0)
                {
                    Output(@"\pnf" + pap.m_chp.iFontIndex.ToString(invariantCulture));
                }
                else
                {
                    Output(@"\pnf" + bullet.m_pn_chp.iFontIndex.ToString(invariantCulture));
                }


                // The bullet font size is written only when set. Otherwise it follows the
                // paragraph text.
                if (bullet.m_pn_chp.fontSizeH != 0)
                {
                    Output(@"\pnfs" + bullet.m_pn_chp.fontSizeH.ToString(invariantCulture));
                }

                Output(@"\pnindent" + bullet.pnindent.ToString(invariantCulture));

                // the attributes
                if (paraDiff.OverridePnStart())
                {
                    Output(@"\pnstart" + bullet.pnstart.ToString(invariantCulture));
                }

                if (paraDiff.OverridePnTxtb())
                {
                    Output("{" + @"\pntxtb");
                    // Empty text before the number falls back to \'B7.
                    if (bullet.pntxtb.Length == 0)
                    {
                        Output(@"\'B7");
                    }
                    else
                    {
                        string pntxtb = bullet.pntxtb;
                        int codePage = m_doc.GetCodePage(bullet.m_pn_chp.iFontIndex);
                        WriteString(pntxtb, codePage);
                    }
                    Output("}");
                }

                if (paraDiff.OverridePnTxta())
                {
                    Output("{" + @"\pntxta");
                    // Empty text after the number falls back to a literal period.
                    if (bullet.pntxta.Length == 0)
                    {
                        Output(".");
                    }
                    else
                    {
                        string pntxta = bullet.pntxta;
                        int codePage = m_doc.GetCodePage(bullet.m_pn_chp.iFontIndex);
                        WriteString(pntxta, codePage);
                    }
                    Output("}");
                }

                Output("}");
            }
        }

        /// <summary>
        /// Writes a string as hex escapes, preceded by a space that ends the previous control word.
        /// Characters below 256 are written as \'xx of their own value, for example 'A' (65)
        /// becomes \'41. Other characters are encoded with codePage, and each resulting byte is
        /// written as \'xx.
        /// </summary>
        private void WriteString(String str, int codePage)
        {
            string dummyStr = " ";
            Output(dummyStr);

            char[] vchars = str.ToCharArray();

            foreach (char m_char in vchars)
            {
                int i = (int)m_char;
                if (i < 256) // Ascii
                {
                    Output(String.Format("\\'{0:x2}", i));
                }
                else
                {
                    byte[] buf = System.Text.Encoding.GetEncoding(codePage).GetBytes(new Char[] { m_char });
                    for (int j = 0; j < buf.Length; j++)
                    {
                        byte b = buf[j];
                        Output(String.Format("\\'{0:x2}", b));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the paragraph's base character formatting in absolute form, ahead of the per-run
        /// diffs. Only properties that are set are written, except font index and size, which are
        /// always written. canPostFix therefore ends false, because \fs ends in a digit-terminated
        /// control word.
        /// </summary>
        private void WriteParagraphStyleForOldReaders(RichTextDocument.ParaFormatDiff paraDiff, ref bool canPostFix)
        {
            CharacterProperties chp = paraDiff.ParaFormat.m_chp;
            if (chp.bBold)
            {
                String bold = @"\b";
                Output(bold);
            }
            if (chp.bItalic)
            {
                Output(@"\i");
            }

            if (chp.backColor != 0)
            {
                Output(@"\cb");
                Output(chp.backColor.ToString(CultureInfo.InvariantCulture));
            }

            if (chp.bCaps)
            {
                Output(@"\caps");
            }

            if (chp.bHidden)
            {
                Output(@"\v");
            }

            if (chp.bProtect)
            {
                Output(@"\protect");
            }

            if (chp.bRMarkDel)
            {
                Output(@"\deleted");
            }

            if (chp.bStrike)
            {
                Output(@"\strike");
            }

            if (chp.supersubscript != 0)
            {
                if (chp.supersubscript == 1)
                {
                    Output(@"\super");
                }
                else if (chp.supersubscript == 2)
                {
                    Output(@"\sub");
                }
            }

            if (chp.textColor != 0)
            {
                Output(@"\cf" + chp.textColor.ToString(CultureInfo.InvariantCulture));
            }

            // Code 8 and codes above 11 write no underline word.
            if (chp.underlineStyle != 0)
            {
                switch (chp.underlineStyle)
                {
                    case 1:
                        Output(@"\ul");
                        break;
                    case 2:
                        Output(@"\ulw");
                        break;
                    case 3:
                        Output(@"\uldb");
                        break;
                    case 4:
                        Output(@"\uld");
                        break;
                    case 5:
                        Output(@"\ulhair");
                        break;
                    case 6:
                        Output(@"\ulth");
                        break;
                    case 7:
                        Output(@"\uldash");
                        break;
                    case 9:
                        Output(@"\uldashd");
                        break;
                    case 10:
                        Output(@"\uldashdd");
                        break;
                    case 11:
                        Output(@"\ulwave");
                        break;
                }
            }

            if (chp.vPosition != 0)
            {
                if (chp.vPosition > 0)
                {
                    Output("\\up" + chp.vPosition.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    // negative
                    Output("\\dn" + (-chp.vPosition).ToString(CultureInfo.InvariantCulture));
                }
            }

            Output(@"\f" + chp.iFontIndex.ToString(CultureInfo.InvariantCulture));
            Output(@"\fs" + chp.fontSizeH.ToString(CultureInfo.InvariantCulture));
            canPostFix = false;
        }

        /// <summary>
        /// Writes only the character properties that this run's diff overrides relative to the
        /// paragraph, then always writes the font index. Bold, italic and strike are written with
        /// explicit off forms (\b0, \i0, \strike0), so a run can switch off a property that the
        /// paragraph style turns on. canPostFix follows each word written and ends false after \f.
        /// </summary>
        private void WriteCharFormatDiff(RichTextDocument.CharFormatDiff charDiff, ref bool canPostFix)
        {
            CharacterProperties chp = charDiff.CharFormat;
            if (charDiff.OverridesBackColor())
            {
                String cb = "\\cb" + chp.backColor.ToString(CultureInfo.InvariantCulture);
                Output(cb);
                canPostFix = false;
            }
            if (charDiff.OverridesBold())
            {
                if (chp.bBold)
                {
                    Output(@"\b");
                    canPostFix = true;
                }
                else
                {
                    Output(@"\b0");
                    canPostFix = false;
                }
            }

            if (charDiff.OverridesCaps())
            {
                Output(@"\caps");
                canPostFix = true;
            }

            if (charDiff.OverridesHidden())
            {
                Output(@"\v");
                canPostFix = true;
            }

            if (charDiff.OverridesItalic())
            {
                if (chp.bItalic)
                {
                    Output(@"\i");
                }
                else
                {
                    Output(@"\i0");
                }
                canPostFix = true;
            }

            if (charDiff.OverridesProtected())
            {
                Output(@"\protect");
                canPostFix = true;
            }

            if (charDiff.OverridesRevisionMarkDel())
            {
                Output(@"\deleted");
                canPostFix = true;
            }

            if (charDiff.OverridesStrike())
            {
                if (chp.bStrike)
                {
                    Output(@"\strike");
                }
                else
                {
                    Output(@"\strike0");
                }
                canPostFix = true;
            }

            if (charDiff.OverridesFontSize())
            {
                Output(@"\fs" + chp.fontSizeH.ToString(CultureInfo.InvariantCulture));
                canPostFix = false;
            }

            // An overridden sub/superscript value other than 1 or 2 is written as \nosupersub.
            if (charDiff.OverridesSuperSubScript())
            {
                if (chp.supersubscript == 1)
                {
                    Output(@"\super");
                }
                else if (chp.supersubscript == 2)
                {
                    Output(@"\sub");
                }
                else
                {
                    Output(@"\nosupersub");
                }
                canPostFix = true;
            }

            if (charDiff.OverridesTextColor())
            {
                Output(@"\cf" + chp.textColor.ToString(CultureInfo.InvariantCulture));
                canPostFix = false;
            }

            if (charDiff.OverridesUnderline())
            {
                switch (chp.underlineStyle)
                {
                    case 0:
                        Output(@"\ulnone");
                        break;
                    case 1:
                        Output(@"\ul");
                        break;
                    case 2:
                        Output(@"\ulw");
                        break;
                    case 3:
                        Output(@"\uldb");
                        break;
                    case 4:
                        Output(@"\uld");
                        break;
                    case 5:
                        Output(@"\ulhair");
                        break;
                    case 6:
                        Output(@"\ulth");
                        break;
                    case 7:
                        Output(@"\uldash");
                        break;
                    case 9:
                        Output(@"\uldashd");
                        break;
                    case 10:
                        Output(@"\uldashdd");
                        break;
                    case 11:
                        Output(@"\ulwave");
                        break;
                }
                canPostFix = true;
            }

            if (charDiff.OverridesVPosition())
            {
                if (chp.vPosition >= 0)
                {
                    Output(@"\up");
                    Output(chp.vPosition.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    // negative

                    Output(@"\dn");
                    Output((-chp.vPosition).ToString(CultureInfo.InvariantCulture));
                }
            }

            Output(@"\f" + chp.iFontIndex.ToString(CultureInfo.InvariantCulture));
            canPostFix = false;
        }

        /// <summary>
        /// Writes the paragraph's formatting: the \s style number taken from the style sheet entry
        /// at its style index, spacing and indents, tab stops, alignment and the remaining
        /// paragraph flags. Indents are always written. Tab stops, word-break, wrap, overflow and
        /// direction are written only when the diff overrides them.
        /// </summary>
        private void WriteParagraphDiff(RichTextDocument.ParaFormatDiff paraDiff, ref bool canPostFix)
        {
            ParagraphProperties pap = paraDiff.ParaFormat;
            Output("\\s" + m_doc.StyleSheet[paraDiff.ParaFormat.styleIndex].StyleId.ToString
                                              (CultureInfo.InvariantCulture));

            canPostFix = false;

            if (pap.autospacealpha != 0)
            {
                Output(@"\aspalpha");
                canPostFix = true;
            }

            if (pap.autospacenum != 0)
            {
                Output(@"\aspnum");
                canPostFix = true;
            }

            if (pap.dxaFirst != 0)
            {
                Output(@"\fi" + pap.dxaFirst.ToString(CultureInfo.InvariantCulture));
                canPostFix = false;
            }
            Output(@"\li" + pap.dxaLeft.ToString(CultureInfo.InvariantCulture));
            canPostFix = false;
            Output(@"\ri" + pap.dxaRight.ToString(CultureInfo.InvariantCulture));
            canPostFix = false;

            if (paraDiff.OverridesTabs())
            {
                if (null != pap.dxTab)
                {
                    // Each tab stop written here also becomes the remembered last tab stop, so
                    // after this loop _lastTabKind and _lastTabPosition hold the final stop of the
                    // list. WriteContent reuses it for \tab in paragraphs without their own stops.
                    System.Int16 num = (System.Int16)pap.dxTab.Count;
                    if (num != 0)
                    {
                        for (int i = 0; i < num; i++)
                        {
                            byte tabDesc = pap.tabDesc[i];
                            Int16 dxTab = (System.Int16)pap.dxTab[i];
                            _lastTabKind = tabDesc;
                            _lastTabPosition = dxTab;
                            switch (tabDesc)
                            {
                                case 1:
                                    Output(@"\tqc\tx" + dxTab.ToString(CultureInfo.InvariantCulture));
                                    break;
                                case 2:
                                    Output(@"\tqr\tx" + dxTab.ToString(CultureInfo.InvariantCulture));
                                    break;
                                case 3:
                                    Output(@"\tqdec\tx" + dxTab.ToString(CultureInfo.InvariantCulture));
                                    break;
                                case 4:
                                    Output(@"\tb" + dxTab.ToString(CultureInfo.InvariantCulture));
                                    break;
                                case 0:
                                    Output(@"\tx" + dxTab.ToString(CultureInfo.InvariantCulture));
                                    break;
                            }
                        }
                        canPostFix = false;
                    }
                }
            }

            if (pap.dyaAfter != 0)
            {
                Output(@"\sa" + pap.dyaAfter.ToString(CultureInfo.InvariantCulture));
            }

            if (pap.dyaBefore != 0)
            {
                Output(@"\sb" + pap.dyaBefore.ToString(CultureInfo.InvariantCulture));
            }

            // Alignment codes 0, 1, 2, 3 and 6 map to \ql, \qc, \qr, \qj and \qd. Other codes
            // write nothing.
            switch (pap.jc)
            {
                case 0:
                    Output(@"\ql");
                    break;
                case 1:
                    Output(@"\qc");
                    break;
                case 2:
                    Output(@"\qr");
                    break;
                case 3:
                    Output(@"\qj");
                    break;
                case 6:
                    Output(@"\qd");
                    break;
            }
            canPostFix = true;

            if (pap.keeptogether == 1)
            {
                Output(@"\widctlpar");
                canPostFix = true;
            }
            else if (pap.keeptogether == 0)
            {
                Output(@"\nowidctlpar");
                canPostFix = true;
            }


            if (pap.language != 0)
            {
                Output(@"\lang" + pap.language.ToString(CultureInfo.InvariantCulture));
                canPostFix = false;
            }

            if (pap.lineSpacing.dyaLine != 0)
            {
                Output(@"\sl" + pap.lineSpacing.dyaLine.ToString(CultureInfo.InvariantCulture));
                canPostFix = false;
                if (pap.lineSpacing.fMultLinespace)
                {
                    Output(@"\slmult");
                    canPostFix = true;
                }
            }

            if ((paraDiff.OverridesWordBreak()))
            {
                Output(@"\nocwrap");
                canPostFix = true;
            }

            if ((paraDiff.OverridesWordWrap()))
            {
                Output(@"\nowwrap");
                canPostFix = true;
            }

            if ((paraDiff.OverridesOverflowPunc()))
            {
                Output(@"\nooverflow");
                canPostFix = true;
            }

            // Font alignment codes 0 to 5 map to auto, hanging, center, roman, variable and fixed.
            // Other codes write nothing.
            int numbType = pap.parfontAlignment;
            switch (numbType)
            {
                case 0:
                    Output(@"\faauto");
                    break;
                case 1:
                    Output(@"\fahang");
                    break;
                case 2:
                    Output(@"\facenter");
                    break;
                case 3:
                    Output(@"\faroman");
                    break;
                case 4:
                    Output(@"\favar");
                    break;
                case 5:
                    Output(@"\fafixed");
                    break;
            }
            canPostFix = true;

            if ((paraDiff.OverridesRightToLeft()))
            {
                if (pap.righttoleft)
                {
                    Output(@"\rtlpar");
                }
                else
                {
                    Output(@"\ltrpar");
                }
                canPostFix = true;
            }
        }

        /// <summary>
        /// Opens the outer RTF group. CloseRTFHeader writes its closing brace after all content.
        /// </summary>
        private void WriteRTFHeader()
        {
            Output(@"{\rtf1");
            PrettyLine();
        }

        private void CloseRTFHeader()
        {
            PrettyLine();
            Output("}");
        }

        /// <summary>
        /// Writes a picture entry as an embedded metafile. A null entry writes nothing.
        /// </summary>
        private void WritePicture(RichTextDocument.PictureTable.PictureEntry pictItem)
        {
            if (null == pictItem)
                return;
            WriteMetafileInfo(pictItem.Image, pictItem.Info);
        }

        /// <summary>
        /// Converts the image to metafile bytes and writes a \pict group. Scale, source size, goal
        /// size and mapping mode come from pictInfo; the hex data follows a CRLF. A null image
        /// writes nothing, and a failed conversion throws ApplicationException before any part of
        /// the group is written.
        /// </summary>
        private void WriteMetafileInfo(System.Drawing.Image img, PictureInfo pictInfo)
        {
            if (null == img)
                return;
            byte[] buf = NativeMethods.UnmanagedWmfFromImage(img, 8);

            byte[] data;
            data = buf;

            if (data == null)
                throw new System.ApplicationException("Error getting metafile image to bytes.");

            String dummyStr = "{" + @"\pict";
            Output(dummyStr);
            Output(@"\picscalex" + pictInfo.scalex);
            Output(@"\picscaley" + pictInfo.scaley);
            Output(@"\picw" + pictInfo.width);
            Output(@"\pich" + pictInfo.height);
            Output(@"\picwgoal" + pictInfo.goalWidth);
            Output(@"\pichgoal" + pictInfo.goalHeight);
            Output(@"\wmetafile" + pictInfo.mapMode);

            Output("\r\n");
            GenMetafileData(data);
            Output("}");
        }

        /// <summary>
        /// Writes the bytes as uppercase hex, two digits per byte, in chunks of at most 64 bytes
        /// (128 characters), with no separators between chunks. For example, 150 bytes are written
        /// as chunks of 64, 64 and 22 bytes. Null or empty data throws.
        /// </summary>
        private void GenMetafileData(byte[] data)
        {
            if (data == null)
                throw new System.ArgumentNullException("data");
            int length = data.Length;
            if (length <= 0)
                throw new System.ArgumentException("data length is <= 0");

            System.Text.StringBuilder sb = new System.Text.StringBuilder(257);
            int hexCount = 0;
            int total = data.Length;
            int sourceIndex = 0;
            while (hexCount < total)
            {
                for (int i = 0; i < 64 && hexCount + i < total; i++)
                {
                    sb.AppendFormat("{0:X2}", data[sourceIndex++]);
                }
                Output(sb.ToString());
                sb.Length = 0;
                hexCount += 64;
            }
        }

        /// <summary>
        /// Builds the row definition for one row: the \trowd row properties from WriteRow followed
        /// by one cell definition per cell. A hidden row produces a single space instead. _cellx is
        /// reset afterwards so the next row's cell edges start again from 0.
        /// </summary>
        private string InitializeRowDefaults(ReportTable table, SplitTableRow row, int rowIndex)
        {
            if (row.Visible)
            {
                StringBuilder tableDefaults = new StringBuilder();
                tableDefaults.Append(WriteRow(table, row));
                int cellCount = row.Cells.Count;
                for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
                {
                    ReportTableCell cell = (ReportTableCell)row.Cells[cellIndex];
                    var isFakeCell = !((ITableCell)cell).Visible;
                    // An invisible cell is covered by a vertical merge. Its definition is built
                    // from the merge's top cell, found by scanning upward for a MERGECELL entry in
                    // the same column, and is flagged with \clvmrg. If no top cell is found, or it
                    // is null, the loop stops and the remaining cells of the row get no
                    // definition.
                    if (isFakeCell)
                    {
                        var index = GetMergeCellRowIndex(rowIndex, cellIndex);
                        if (index == -1)
                        {
                            break;
                        }
                        ITableCell cell1 = table.Rows[index].Cells[cellIndex];
                        if (null == cell1)
                        {
                            break;
                        }
                        tableDefaults.Append(WriteCell(table, cell1, rowIndex, cellIndex, isFakeCell));
                    }
                    else
                    {
                        tableDefaults.Append(WriteCell(table, cell, rowIndex, cellIndex, isFakeCell));
                    }
                }
                _cellx = 0;
                return tableDefaults.ToString();
            }
            return " ";
        }

        /// <summary>
        /// Builds the \trowd row properties: column gap, keep-together, height, table width, the
        /// four row borders, padding and optional cell spacing. All lengths are converted from
        /// inches to twips by multiplying by 1440 and truncating.
        /// </summary>
        private string WriteRow(ReportTable table, SplitTableRow row)
        {
            StringBuilder rowInfo = new StringBuilder();
            rowInfo.Append(@"\trowd");
            //Padding
            int topPadding = (int)(row.CellPadding.Top.Value * TWIPS_PER_INCH);
            // Negative or zero top and left padding become 0, while zero or negative right padding
            // becomes the 115-twip default. For example, a right padding of 0.1 inch gives 144.
            if (topPadding <= 0)
            {
                topPadding = 0;
            }
            int leftPadding = (int)(row.CellPadding.Left.Value * TWIPS_PER_INCH);
            if (leftPadding <= 0)
            {
                leftPadding = 0;
            }
            int rightPadding = (int)(row.CellPadding.Right.Value * TWIPS_PER_INCH);
            if (rightPadding <= 0)
            {
                rightPadding = DEFAULT_CELLMARGINS_R;
            }
            int bottomPadding = (int)(row.CellPadding.Bottom.Value * TWIPS_PER_INCH);
            // Half of left plus right padding; for example 0 and 115 give 57 after integer
            // division.
            _trgapH = (leftPadding + rightPadding) / 2;
            //Table Gap
            rowInfo.Append((@"\trgaph")).Append(row.TableRowInfo.m_columnGap.ToString());
            rowInfo.Append((@"\trkeep"));
            // Row height is written only when above 288 twips. For example, 0.5 inch gives 720,
            // which writes \trrh720, while 0.15 inch gives 216 and writes no height.
            _rowH = (int)((row.Height) * TWIPS_PER_INCH);
            if (_rowH > DEFAULT_ROW_H)
            {
                rowInfo.Append((@"\trrh")).Append(_rowH.ToString());
            }
            rowInfo.Append((@"\trftsWidth") + 3.ToString());
            rowInfo.Append((@"\tableWidthUnit") + 3.ToString());
            int width = (int)(table.RealWidth.Value * TWIPS_PER_INCH);
            rowInfo.Append((@"\tableWidthValue") + width.ToString());

            rowInfo.Append(GetBorderInfo(TLBR.Top, row.Border, false));
            rowInfo.Append(GetBorderInfo(TLBR.Left, row.Border, false));
            rowInfo.Append(GetBorderInfo(TLBR.Bottom, row.Border, false));
            rowInfo.Append(GetBorderInfo(TLBR.Right, row.Border, false));

            rowInfo.Append(@"\trpaddl" + leftPadding);
            rowInfo.Append(@"\trpaddt" + topPadding);
            // Bottom padding and its unit word are written only when positive. Top, left and right
            // are always written.
            if (bottomPadding > 0)
            {
                rowInfo.Append(@"\trpaddb" + bottomPadding);
            }
            rowInfo.Append(@"\trpaddr" + rightPadding);
            rowInfo.Append(@"\trpaddfl" + 3.ToString());
            rowInfo.Append(@"\trpaddft" + 3.ToString());
            if (bottomPadding > 0)
            {
                rowInfo.Append(@"\trpaddfb" + 3.ToString());
            }
            rowInfo.Append(@"\trpaddfr" + 3.ToString());
            // Cell spacing is written only when the table's cell-spacing attribute is non-zero.
            // Each side is then taken from the row's own spacing values.
            if (0 != table.Attributes.CellSpacing.Value)
            {
                rowInfo.Append(@"\trspdt" + (int)(row.CellSpacing.Top.Value * TWIPS_PER_INCH));
                rowInfo.Append(@"\trspdl" + (int)(row.CellSpacing.Left.Value * TWIPS_PER_INCH));
                rowInfo.Append(@"\trspdb" + (int)(row.CellSpacing.Bottom.Value * TWIPS_PER_INCH));
                rowInfo.Append(@"\trspdr" + (int)(row.CellSpacing.Right.Value * TWIPS_PER_INCH));

                rowInfo.Append(@"\trspdft" + 3.ToString());
                rowInfo.Append(@"\trspdfl" + 3.ToString());
                rowInfo.Append(@"\trspdfb" + 3.ToString());
                rowInfo.Append(@"\trspdfr" + 3.ToString());
            }
            return rowInfo.ToString();
        }

        /// <summary>
        /// Builds one cell definition: merge flags, vertical alignment, text flow, the four
        /// borders, padding, shading and finally \cellx with the cell's right edge. \cellx must be
        /// the last word, because it ends the cell definition.
        /// </summary>
        private string WriteCell(ReportTable table, ITableCell cell, int rowIndex, int cellIndex, bool isFakeCell)
        {
            StringBuilder cellInfo = new StringBuilder();
            // The matrix entry for the current row and column decides the merge flags. A MERGECELL
            // entry on a visible cell writes \clvmgf, and a covered cell always writes \clvmrg.
            var colSpan = _rowColspans[rowIndex, cellIndex];
            if (colSpan == MERGECELL && !isFakeCell)
            {
                cellInfo.Append(@"\clvmgf");
            }
            if (isFakeCell)
            {
                cellInfo.Append(@"\clvmrg");
            }
            cellInfo.Append(@"\clvertal");
            // Vertical alignment TOP, CENTER and BOTTOM append t, c and b to \clvertal. Anything
            // else is written as top.
            switch (cell.Attributes.VAlign)
            {
                case CellAlignmentTypes.TOP:
                    cellInfo.Append("t");
                    break;
                case CellAlignmentTypes.CENTER:
                    cellInfo.Append("c");
                    break;
                case CellAlignmentTypes.BOTTOM:
                    cellInfo.Append("b");
                    break;
                default:
                    cellInfo.Append("t");
                    break;
            }
            cellInfo.Append(@"\cltxlrtb");

            //Border
            cellInfo.Append(GetBorderInfo(TLBR.Top, cell.Attributes.Border, true));
            cellInfo.Append(GetBorderInfo(TLBR.Left, cell.Attributes.Border, true));
            cellInfo.Append(GetBorderInfo(TLBR.Bottom, cell.Attributes.Border, true));
            cellInfo.Append(GetBorderInfo(TLBR.Right, cell.Attributes.Border, true));

            //Padding
            int topPadding = (int)(cell.Attributes.Padding.Top.Value * TWIPS_PER_INCH);
            // Padding follows the same clamping as WriteRow: negative or zero top and left become
            // 0, and zero or negative right becomes 115 twips.
            if (topPadding <= 0)
            {
                topPadding = 0;
            }
            int leftPadding = (int)(cell.Attributes.Padding.Left.Value * TWIPS_PER_INCH);
            if (leftPadding <= 0)
            {
                leftPadding = 0;
            }
            int rightPadding = (int)(cell.Attributes.Padding.Right.Value * TWIPS_PER_INCH);
            if (rightPadding <= 0)
            {
                rightPadding = DEFAULT_CELLMARGINS_R;
            }
            int bottomPadding = (int)(cell.Attributes.Padding.Bottom.Value * TWIPS_PER_INCH);

            cellInfo.Append(@"\clpadl" + topPadding);
            cellInfo.Append(@"\clpadt" + leftPadding);
            if (bottomPadding > 0)
            {
                cellInfo.Append(@"\clpadb" + (int)(cell.Attributes.Padding.Bottom.Value * TWIPS_PER_INCH));
            }
            cellInfo.Append(@"\clpadr" + rightPadding);

            cellInfo.Append(@"\clpadfl" + 3.ToString());
            cellInfo.Append(@"\clpadft" + 3.ToString());
            if (bottomPadding > 0)
            {
                cellInfo.Append(@"\clpadfb" + 3.ToString());
            }
            cellInfo.Append(@"\clpadfr" + 3.ToString());


            int colorIndex;
            // Shading: the cell background is written as \clcbpat only when its color matches an
            // entry in the document's color table. GetColorIndex returns -1 otherwise, and then
            // nothing is written.
            if (((ReportTableCell)cell).BackColor != Color.Transparent ||
                ((ReportTableCell)cell).BackColor != Color.Empty)
            {
                //Shading
                colorIndex = GetColorIndex(((ReportTableCell)cell).BackColor);
                if (colorIndex != -1)
                {
                    cellInfo.Append(@"\clcbpat" + colorIndex.ToString());
                }
            }
            if (cell.Bounds != RectangleF.Empty)
            {
                // For HTML tables, _cellx accumulates across the row: each cell adds its width (or
                // its minimum width when the width is 0) plus its left and right border widths, in
                // inches times 1440. For example, cells 1.0 and 1.5 inches wide without borders
                // give \cellx1440 then \cellx3600. Other tables use the cell's stored xWidth
                // directly.
                if (table.IsHTMLTable)
                {
                    float borderWidth = ((ReportTableCell)cell).BorderWidth.Left + ((ReportTableCell)cell).BorderWidth.Right;
                    if (borderWidth <= 0)
                    {
                        borderWidth = 0;
                    }
                    if (cell.Bounds.Width == 0)
                    {
                        _cellx += (int)((borderWidth + ((IInternalTableCell)cell).MinWidth) * TWIPS_PER_INCH);
                    }
                    else
                    {
                        _cellx += (int)((borderWidth + cell.Bounds.Width) * TWIPS_PER_INCH);
                    }
                }
                else
                {
                    _cellx = ((ReportTableCell)cell).TableCellInfo.xWidth;
                }
            }
            else
            {
                _cellx = ((ReportTableCell)cell).TableCellInfo.xWidth;
            }

            cellInfo.Append(@"\cellx" + _cellx);

            return cellInfo.ToString();
        }

        /// <summary>
        /// Ends a table row. It must follow the row's cells and repeated row definition.
        /// </summary>
        private void EndTableRow()
        {
            Output(@"\row");
        }

        /// <summary>
        /// Ends a table cell. The trailing space separates \cell from whatever follows.
        /// </summary>
        private void EndTableCell()
        {
            Output(@"\cell ");
        }

        /// <summary>
        /// Builds one side's border words for a row (\trbrdr) or a cell (\clbrdr): a side letter,
        /// then the style word, and for any style other than None the width, the color index if the
        /// color is in the table, and a space. For example, a solid 1 pt black top cell border
        /// gives \clbrdrt\brdrs\brdrw10\brdrcfN followed by a space.
        /// </summary>
        private string GetBorderInfo(TLBR tlbr, Border border, bool isCell)
        {
            StringBuilder border_info = new StringBuilder();
            if (isCell)
                border_info.Append(@"\clbrdr");
            else
                border_info.Append(@"\trbrdr");
            switch (tlbr)
            {
                case TLBR.Top:
                    {
                        border_info.Append("t");
                        BorderLineStyle border_line_style = border.TopStyle;
                        Color br_color = border.TopColor;
                        Border.BorderMargins borderInPoints = border.MarginsInPoints(1.0f, 96f, 96f);
                        // Width is computed as points * 20 / 2, truncated, then snapped by
                        // GetRtfBorderWidth. For example, 3 pt gives 30.
                        int bl_border_width = GetRtfBorderWidth((int)(borderInPoints.Top * TWIPS_PER_POINT / 2));
                        border_info.Append(GetBorderStyle(border_line_style));
                        if (border_line_style != BorderLineStyle.None)
                        {
                            border_info.Append(@"\brdrw" + bl_border_width);
                            int colorIndex = GetColorIndex(br_color);
                            if (colorIndex != -1)
                            {
                                border_info.Append(@"\brdrcf" + colorIndex);
                            }
                            border_info.Append(" ");
                        }
                        break;
                    }

                case TLBR.Left:
                    {
                        border_info.Append("l");
                        BorderLineStyle border_line_style = border.LeftStyle;
                        Color br_color = border.LeftColor;
                        Border.BorderMargins borderInPoints = border.MarginsInPoints(1.0f, 96f, 96f);
                        int bl_border_width = GetRtfBorderWidth((int)(borderInPoints.Left * TWIPS_PER_POINT / 2));
                        border_info.Append(GetBorderStyle(border_line_style));
                        if (border_line_style != BorderLineStyle.None)
                        {
                            border_info.Append(@"\brdrw" + bl_border_width);
                            int colorIndex = GetColorIndex(br_color);
                            if (colorIndex != -1)
                            {
                                border_info.Append(@"\brdrcf" + colorIndex);
                            }
                            border_info.Append(" ");
                        }
                        break;
                    }

                case TLBR.Bottom:
                    {
                        border_info.Append("b");
                        BorderLineStyle border_line_style = border.BottomStyle;
                        Color br_color = border.BottomColor;
                        Border.BorderMargins borderInPoints = border.MarginsInPoints(1.0f, 96f, 96f);
                        int bl_border_width = GetRtfBorderWidth((int)(borderInPoints.Bottom * TWIPS_PER_POINT / 2));
                        border_info.Append(GetBorderStyle(border_line_style));
                        if (border_line_style != BorderLineStyle.None)
                        {
                            border_info.Append(@"\brdrw" + bl_border_width);
                            int colorIndex = GetColorIndex(br_color);
                            if (colorIndex != -1)
                            {
                                border_info.Append(@"\brdrcf" + colorIndex);
                            }
                            border_info.Append(" ");
                        }
                        break;
                    }

                case TLBR.Right:
                    {
                        border_info.Append("r");
                        BorderLineStyle border_line_style = border.RightStyle;
                        Color br_color = border.RightColor;
                        Border.BorderMargins borderInPoints = border.MarginsInPoints(1.0f, 96f, 96f);
                        int bl_border_width = GetRtfBorderWidth((int)(borderInPoints.Right * TWIPS_PER_POINT / 2));
                        border_info.Append(GetBorderStyle(border_line_style));
                        if (border_line_style != BorderLineStyle.None)
                        {
                            border_info.Append(@"\brdrw" + bl_border_width);
                            int colorIndex = GetColorIndex(br_color);
                            if (colorIndex != -1)
                            {
                                border_info.Append(@"\brdrcf" + colorIndex);
                            }
                            border_info.Append(" ");
                        }
                        break;
                    }
            }
            return border_info.ToString();
        }

        /// <summary>
        /// Maps the computed width to one of the written widths: 10 and 30 pass through, 40 becomes
        /// 45, and every other value becomes 10. For example, 2 pt gives 20, which is written as
        /// 10.
        /// </summary>
        private int GetRtfBorderWidth(int val)
        {
            if (val == 10)
                return 10;
            if (val == 30)
                return 30;
            if (val == 40)
                return 45;
            return 10;
        }

        /// <summary>
        /// Maps a border line style to an RTF border word. None maps to \brdrtbl, several
        /// solid-like styles share \brdrs, and any style not listed falls back to \brdrs.
        /// </summary>
        private static string GetBorderStyle(BorderLineStyle borderLineStyle)
        {
            switch (borderLineStyle)
            {
                case BorderLineStyle.None:
                    return @"\brdrtbl";
                case BorderLineStyle.Solid:
                    return @"\brdrs";
                case BorderLineStyle.WindowInset:
                    return @"\brdrs";
                case BorderLineStyle.WindowOutset:
                    return @"\brdrs";
                case BorderLineStyle.Dashed:
                    return @"\brdrdashsm";
                case BorderLineStyle.DotDash:
                    return @"\brdrdashd";
                case BorderLineStyle.DotDotDash:
                    return @"\brdrdashdd";
                case BorderLineStyle.WideInset:
                    return @"\brdrdash";
                case BorderLineStyle.WideOutset:
                    return @"\brdrs";
                case BorderLineStyle.WideSolid:
                    return @"\brdrs";
                case BorderLineStyle.Dotted:
                    return @"\brdrdot";
                case BorderLineStyle.Thick:
                    return @"\brdrs";
                case BorderLineStyle.Double:
                    return @"\brdrdb";
                case BorderLineStyle.Wave:
                    return @"\brdrth";
                default:
                    return @"\brdrs";
            }
        }

        /// <summary>
        /// Builds _rowColspans for the table, sized to its row count by its widest row, after
        /// computing row/col spans if the table has not done so. For a cell with RowSpan n &gt; 1,
        /// the origin is set to MERGECELL and the n-1 cells below it to FAKECELL, as long as they
        /// fall inside the table. For example, RowSpan 3 at row 0, column 2 of a 4-row table gives
        /// [0,2]=1, [1,2]=-1, [2,2]=-1. A table with no rows leaves the previous matrix in place.
        /// </summary>
        private void InitializeRowColumnCount(ReportTable table)
        {
            var maxRows = table.Rows.Count;
            if (maxRows > 0)
            {
                if (!table.m_bRowColSpanComputed)
                {
                    table.ComputeRowColSpans();
                }
                int maxColumns = 0;
                for (int cnt = 0; cnt < maxRows; cnt++)
                {
                    if (maxColumns < table.Rows[cnt].Cells.Count)
                    {
                        maxColumns = table.Rows[cnt].Cells.Count;
                    }
                }
                _rowColspans = new int[maxRows, maxColumns];
                maxRows = table.Rows.Count;
                for (int rowIndex = 0; rowIndex < maxRows; rowIndex++)
                {
                    var row = table.Rows[rowIndex];
                    var numCells = row.Cells.Count;
                    for (int colIndex = 0; colIndex < numCells; colIndex++)
                    {
                        var cell = row.Cells[colIndex];
                        if (cell.Attributes.RowSpan > 1)
                        {
                            for (int cnt = 1; cnt < cell.Attributes.RowSpan; cnt++)
                            {
                                // Rows past the end of the table are skipped. A spanning cell in
                                // the last row therefore never marks its own origin, because the
                                // first iteration already fails this test.
                                if ((cnt + rowIndex) < _rowColspans.GetLength(0))
                                {
                                    _rowColspans.SetValue(1, rowIndex, colIndex);
                                    _rowColspans.SetValue(-1, cnt + rowIndex, colIndex);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the position of the first color-table entry whose ARGB value equals the color,
        /// or -1 when none matches. The search is linear over the document's color list, which is
        /// the same order written in the color table.
        /// </summary>
        private int GetColorIndex(System.Drawing.Color color)
        {
            int count = m_doc.ColorCount;
            for (int i = 0; i < count; i++)
            {
                System.Drawing.Color local_color = m_doc.GetColor(i);
                if (local_color.ToArgb() == color.ToArgb())
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Scans upward from the row above rowIndex for the nearest MERGECELL in the same column.
        /// That row holds the top cell of the vertical merge that covers the cell. Returns -1 when
        /// there is none, including for row 0.
        /// </summary>
        private int GetMergeCellRowIndex(int rowIndex, int colIndex)
        {
            for (int i = (rowIndex - 1); i >= 0; i--)
            {
                if (_rowColspans[i, colIndex] == MERGECELL)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Writes one character of text. Characters below 256 are copied as-is, with {, } and \
        /// given a leading backslash so they are not read as RTF syntax. Larger characters are
        /// handed to OutputNonAscChar.
        /// </summary>
        private void OutputString(char ch, int codePage)
        {
            int i = (int)ch;

            if (i < 256)
            {
                if (i == '{' || i == '}' || i == '\\')
                {
                    Output('\\');
                }
                Output(ch);
                return;
            }

            OutputNonAscChar(ch, codePage);
        }

        private void OutputNonAscChar(char ch, int codePage)
        {
            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(codePage);
            if (!encoding.IsSingleByte)
            {
                byte[] source = encoding.GetBytes(new char[] { ch });
                if (source.Length != 0 && source[0] != '?')
                {
                    foreach (byte value in source)
                    {
                        Output(String.Format("\\'{0:x2}", value));
                    }
                    return;
                }
            }

            // \uN? -- Unicode representation
            string strUnicodeRep = @"\u";
            int i = (int)ch;
            Output(strUnicodeRep + i.ToString() + "?"); // Not localizable
        }

        /// <summary>
        /// Escapes a hyperlink target for the quoted HYPERLINK instruction by prefixing \, { and }
        /// with a backslash. For example, a{b} becomes a\{b\}. A null target stays null.
        /// </summary>
        private static string EscapeFieldArgument(string value)
        {
            if (value == null)
                return null;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '\\' || c == '{' || c == '}')
                    sb.Append('\\').Append(c);
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Selects which side GetBorderInfo reads from a Border and which letter it appends to the
        /// border prefix.
        /// </summary>
        private enum TLBR
        {
            Top = 0,
            Left = 1,
            Bottom = 2,
            Right = 3,
        }
    }
}
