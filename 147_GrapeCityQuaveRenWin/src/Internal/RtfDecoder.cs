/*
 * Parses RTF from a string or a seekable stream in one pass and replays it as calls on an
 * IRichText2 target: characters, paragraph ends, fonts, colors, styles, tables, pictures and
 * hyperlinks. InternalDecode reads one char at a time and sends braces to a stack of saved
 * RtfState snapshots, backslashes to the keyword parser and every other char to ecParseChar, which
 * acts on the current destination state. Keywords are looked up in RtfKeywords and applied to the
 * current character and paragraph properties. Dirty flags track those properties, and they are
 * sent to the target before the next output. When a group closes and its destination changes,
 * ecEndGroupAction hands the collected font, color or style table, picture or field instruction to
 * the target, and later keywords translate RTF indices through the maps built at that point.
 * InitDecode, run by each Decode call, allocates the tables and property objects that every other
 * method relies on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Win.EvviRio;

namespace GrapeCity.QuaveRen.Win.Internal
{
    /// <summary>
    /// Decodes RTF input and forwards its content to a rich text target.
    /// </summary>
    internal class RtfDecoder
	{
		#region RTFResCode enumeration 

		/// <summary>
		/// Result codes returned by the parsing methods. InternalDecode turns any code other than
		/// ecOK into a RenderException through ThrowRTFException, except ecEndOfFile coming from
		/// keyword parsing, which ends decoding quietly.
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
		#endregion

		/// <summary>
		/// Selects which side of the cell (tlbrCell) or row (tlbrRow) the following border style,
		/// width and color keywords write to; None makes those keywords leave that object
		/// untouched.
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
		/// Section properties set by page numbering, column and section break keywords; saved with
		/// each group and taken back when it closes.
		/// </summary>
		SectionProps m_sep = new SectionProps();
		ParagraphProperties m_pap;					// Paragraph properties
		CharacterProperties m_chp;					// Character properties
		bool m_bCheckIntegrity;		// Check stack underflow etc

		// Helper members for accepting color, token etc
		int m_floatingRed = -1;
		/// <summary>
		/// Components of the color table entry being read. A red value of -1 means no red component
		/// has been seen since the color table began, and the entry-ending ';' then adds Black.
		/// </summary>
		int m_floatingGreen = -1; 
		int m_floatingBlue = -1;
		/// <summary>
		/// While true, InternalDecode drops plain characters and consumes backslash escapes without
		/// parsing them, so an unknown ignorable destination is skipped up to its closing brace;
		/// popping a group clears it.
		/// </summary>
		bool m_fSkipDestIfUnk; 
		/// <summary>
		/// Current brace depth: raised on each push, lowered on each pop, and lowered once more
		/// when keyword parsing reports ecEndOfFile. InternalDecode checks it for underflow and,
		/// when m_bCheckIntegrity is set, for unmatched braces.
		/// </summary>
		int m_cGroup;		
		
		/// <summary>
		/// Input mode: normal, hex (pairs of hex digits form bytes or feed a picture burst) or
		/// binary (raw chars counted down by cbBin).
		/// </summary>
		RIS m_ris;
		/// <summary>
		/// Destination that receives plain characters, such as body text, the font table, the style
		/// sheet or a picture.
		/// </summary>
		RDS m_destinationState;
		/// <summary>
		/// Remaining raw chars of a binary run; set from the keyword parameter before binary mode
		/// starts and decremented for each char in ecParseChar.
		/// </summary>
		long cbBin; 



		/// <summary>
		/// Set after a hex-escaped lead byte of a double-byte code page until the trail byte
		/// arrives; it also stops ecParseChar from code-page converting a char that has already
		/// been decoded.
		/// </summary>
		bool m_bLeadByteProcessing;
		/// <summary>
		/// Lead byte kept until its trail byte arrives.
		/// </summary>
		byte m_leadByte;
		/// <summary>
		/// Document code page from the global code page keyword; used to decode font names and
		/// numbering text for fonts with the default or symbol charset.
		/// </summary>
		int m_unicodeCP;
		
		/// <summary>
		/// Position in m_fontTable of the font entry last declared or selected; saved and restored
		/// with each group.
		/// </summary>
		int m_curFontEntryIndex = -1;


		/// <summary>
		/// Text of the field instruction group, read as a hyperlink target when that group closes.
		/// </summary>
		StringBuilder m_fieldInstruction = new StringBuilder();
		/// <summary>
		/// Name characters of the style sheet entry being read.
		/// </summary>
		StringBuilder m_stringBuffer = new StringBuilder();


		/// <summary>
		/// Set by the first version keyword; a second one returns ecEndOfFile so decoding stops
		/// there.
		/// </summary>
		bool m_bRTFKeywordParsed;
		
		/// <summary>
		/// Picture being collected: created when the picture destination starts, filled by hex or
		/// binary data, and cleared after it is handed to the target.
		/// </summary>
		PictureInfo	m_floatingPict;

		

		/// <summary>
		/// Kind and leader of the next tab stop. Both are packed into tabDesc and reset to 0 when a
		/// tab position keyword commits the stop.
		/// </summary>
		int m_floatingTabKind = 0;
		int m_floatingTabLead = 0;


		/// <summary>
		/// Count of fallback chars to skip after each Unicode escape. -1 means no explicit count
		/// was given, and ipropUnicode then derives one.
		/// </summary>
		int m_curUnicodeSkipCount;
				
		/// <summary>
		/// Fallback chars skipped so far since the last Unicode escape; skipping stops when this
		/// reaches m_curUnicodeSkipCount.
		/// </summary>
		int m_curUniSkipPos;


		/// <summary>
		/// The current font, created from a \fonttbl keyword and used to interpret text
		/// </summary>
		FontInfo2 m_curFontEntry = null;

		/// <summary>
		/// Mark that paragraph or character properties changed since they were last sent;
		/// ecPrintChar sends them and clears the flags.
		/// </summary>
		bool m_bPapDirty;
		bool m_bChpDirty;

		/// <summary>
		/// Colors in table order; m_colorMap maps each table index, as a short, to the target's
		/// merged color index.
		/// </summary>
		ArrayList m_colorTable;
		Hashtable m_colorMap;

		int m_deflangfe;

		/// <summary>
		/// Maps an RTF font id, as a string, to the target's font index, also as a string; filled
		/// by TransferFontTable.
		/// </summary>
		Hashtable m_fontMap;
		/// <summary>
		/// Maps an RTF font id to the position of that font in m_fontTable.
		/// </summary>
		Hashtable m_ownerFontMap;
		ArrayList m_fontTable; // Collection of FontInfo2

		/// <summary>
		/// True right after a Unicode escape while its fallback chars are being skipped.
		/// </summary>
		bool m_bSkipAnsi;

		/// <summary>
		/// Saved RtfState snapshots, one per open brace.
		/// </summary>
		Stack m_stateStack = new Stack();

		IRichText2 m_target;
		int m_rtfVersion;
		int m_characterSet;
		int m_defaultFontIndex;
		int m_defaultLanguage;
		int m_currentLang;
		bool m_curRightToLeft;
		int m_defaultTabWidth;
		/// <summary>
		/// Double-byte code page of the font that supplied the last lead byte; IsLeadByte sets it,
		/// and the lead and trail bytes are decoded together with it.
		/// </summary>
		int _doubleBytesCodePage;
		/// <summary>
		/// CP_ values are what GetCodePageFromCharSet returns for charsets without a plain code
		/// page number; the _CHARSET values are font charset numbers read from the font table.
		/// </summary>
		const int CP_ACP = 0; // default to ANSI code page
		const int CP_OEMCP = 1; // default to OEM code page
		const int CP_MACCP = 2; // default to MAC code page
		const int CP_THREAD_ACP = 3; // current thread's ANSI code page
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
		/// Input is either a stream or a string. m_dataStrPos counts chars read from either, and
		/// for a stream EOF compares that count with the length cached when decoding started.
		/// </summary>
		Stream m_dataStream;
		string m_dataStr;
		int m_dataStrPos;
		long m_cachedStreamLen;

		int m_curKeywordIndex;

		// Table state
		bool m_bInTable;
		/// <summary>
		/// Set once a table has been opened on the target; BeforeOutput closes the table when
		/// output arrives while m_bInTable is false.
		/// </summary>
		bool m_bTableStarted;
		/// <summary>
		/// True after a row definition has inserted a row, allowing cell boundary keywords to
		/// insert cells; a repeated row definition clears it.
		/// </summary>
		bool m_bCanAddCell;
		/// <summary>
		/// Set by each cell end so that an in-table keyword right after it does not insert another
		/// row.
		/// </summary>
		bool m_bPrevRowInsert;
		/// <summary>
		/// True between a row definition and its row end.
		/// </summary>
		bool m_bInTrowd;
		/// <summary>
		/// True at the start and after each row end, so the next row definition inserts m_Row into
		/// the target.
		/// </summary>
		bool m_bCanAddRow = true;
		/// <summary>
		/// Row and cell objects that table keywords fill in; replaced with fresh ones at table
		/// start, at row end and after each cell boundary.
		/// </summary>
		SplitTableRow m_Row;
		ReportTableCell m_Cell;
		/// <summary>
		/// Raised by each cell boundary and lowered by each cell end.
		/// </summary>
		int cellIndex;
		/// <summary>
		/// Right boundary of the previous cell in twips; a cell's width is its own boundary minus
		/// this value.
		/// </summary>
		int prevXWidth;
		BorderLineStyle borderLineStyle;
		/// <summary>
		/// Last property keyword looked up; its constant parameter tells the spacing and padding
		/// cases which side to set.
		/// </summary>
		RtfKeywords.RtfKeyword m_keyWordItem;
		TopLeftBotRight tlbrCell;
		TopLeftBotRight tlbrRow;
		UnitType valType;
		int borderWidth = -1;
		Color cellBorderColor = Color.Black;
		NumericUnit nVal = new NumericUnit();
		/// <summary>
		/// Pending cell background color index; -1 means none.
		/// </summary>
		int cellBackColorIndex = -1;

		// Style sheet state
		int m_curStyleEntryIndex;
		/// <summary>
		/// Style entry being read in the style sheet; ';' stores it and starts a new one with id 0.
		/// </summary>
		StyleEntry m_floatingStyle;
		/// <summary>
		/// Style entries in sheet order, and m_styleMap from style id to target style index.
		/// </summary>
		ArrayList m_styleEntries = new ArrayList();
		Hashtable m_styleMap = new Hashtable();

		/// <summary>
		/// Raw bytes of the font name and of the three numbering texts. They are collected first so
		/// each can be decoded with the font's code page once complete, and they are cleared
		/// afterwards.
		/// </summary>
		private readonly List<byte> _fontNameRawBytes = new List<byte>();
		private readonly List<byte> _pnTextbRawBytes = new List<byte>();
		private readonly List<byte> _pnTextaRawBytes = new List<byte>();
		private readonly List<byte> _pnTextRawBytes = new List<byte>();

		#region View State property accessors
		/// <summary>
		/// Returns character formatting to that of the current style entry when a style sheet has
		/// been read, and otherwise to the defaults set by Reset.
		/// </summary>
		void ResetCharacterProperties()
		{
			m_chp.Reset();
			if(m_styleEntries != null && m_styleEntries.Count != 0)
				((StyleEntry)m_styleEntries[m_curStyleEntryIndex]).m_pap.m_chp.CopyTo(m_chp);
			SetChpDirty();
		}

		/// <summary>
		/// Used for a paragraph reset; the cleared properties are marked for resending.
		/// </summary>
		void ResetParagraphProperties()
		{
			m_pap.Reset();
			SetPapDirty();
		}

		static void ResetSectionProperties()
		{
		}

		void SetChpDirty()
		{
			m_bChpDirty = true;
		}

		void SetPapDirty()
		{
			m_bPapDirty = true;
		}

		/// <summary>
		/// Closes an open table once output arrives outside an in-table paragraph; each output path
		/// calls this first.
		/// </summary>
		void BeforeOutput()
		{
			if (m_bInTable == false && m_bTableStarted == true)
			{
				m_bTableStarted = false;
				m_target.ExternalTableEnd();
			}
		}

		/// <summary>
		/// Sends pending paragraph formatting, then character formatting, before the char, so the
		/// target applies the formatting that was in effect when the char was read.
		/// </summary>
		RTFResCode ecPrintChar(char ch)
		{
			BeforeOutput();
			if(m_bPapDirty)
			{
				m_target.SyncParaFormat(m_pap);
				m_bPapDirty = false;
			}
			if(m_bChpDirty)
			{
				m_target.SyncCharFormat(m_chp);
				m_bChpDirty = false;
			}
			m_target.ExternalInsertChar(ch);
			return RTFResCode.ecOK;
		}

		#endregion

		/// <summary>
		/// Maps a font charset to a code page number for Encoding.GetEncoding. Unlisted charsets,
		/// including ANSI, default, Johab and Vietnamese, give 1252; symbol, Mac and OEM give the
		/// CP_ constants.
		/// </summary>
		static internal int GetCodePageFromCharSet(int charset)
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
					return CP_MACCP;
                case GREEK_CHARSET:
                    return 1253;
                case TURKISH_CHARSET:
                    return 1254;
                case HEBREW_CHARSET:
                    return 1255;
                case ARABIC_CHARSET:
                    return 1256;
                case BALTIC_CHARSET:
                    return 1257;
                case THAI_CHARSET:
                    return 874;
                case RUSSIAN_CHARSET:
                    return 1251;
                case EASTEUROPE_CHARSET:
                    return 1250;
				case OEM_CHARSET:
					return CP_OEMCP;
				default:
					return 1252;
			}
		}

        #region ParseKeyword

        /// <summary>
        /// Handles one plain char, decoded hex byte or control symbol according to the current
        /// destination: printing it, collecting it into a table, name or picture, or dropping it.
        /// </summary>
        RTFResCode ecParseChar(char ch)
		{
			// In binary mode each char counts down the binary length; when the count runs out,
			// normal reading resumes after this char.
			if(m_ris == RIS.risBin)
			{
				--cbBin;
				if (cbBin <= 0)
					m_ris = RIS.risNorm;
			}

			switch (m_destinationState)
			{
				case RDS.rdsSkip:
					return RTFResCode.ecOK;

				case RDS.rdsNorm:
				case RDS.rdsFieldResult:
				{
					// After a Unicode escape, the next m_curUnicodeSkipCount chars are its ANSI
					// fallback and are dropped. With a skip count of 1, one char is dropped before
					// normal text resumes.
					if (m_bSkipAnsi)
					{
						if (m_curUnicodeSkipCount > 0)
						{							
							m_curUniSkipPos++;
							if (m_curUniSkipPos == m_curUnicodeSkipCount)
								m_bSkipAnsi = false;
							return RTFResCode.ecOK;
						}
					}
					// Chars in a font with a real charset are bytes in that charset's code page
					// and are converted to Unicode here; the index check leaves chars of fonts not
					// in the table unchanged.
					if (!m_bLeadByteProcessing && (int)m_chp.iFontIndex < m_fontTable.Count)
					{
						FontInfo2 foe = (FontInfo2)m_fontTable[m_chp.iFontIndex];
						if (foe.charSet != DEFAULT_CHARSET && foe.charSet != SYMBOL_CHARSET)
						{
							int cp = GetCodePageFromCharSet(foe.charSet);
							Encoding enc;

							try
							{
								enc = Encoding.GetEncoding(cp);
							}
							catch (ArgumentException)
							{
								// Happens for example when the code page is Johab or Big5 HKSCS
								// wich do not appear in the list of supported encodings.
								enc = Encoding.GetEncoding(1252);
							}

							bool needTwoBytes = false;
							char cmp1, cmp2;
							byte[] b = { (byte)ch};
							char[] charsFromCh;
							charsFromCh = enc.GetChars(b);
							cmp1 = charsFromCh[0];
							// For these two code pages, a byte that decodes to '?' although it is
							// not '?' itself is taken as a lead byte. The next raw char is then
							// read, and the pair is decoded, keeping the first resulting char.
							if (cp == 932 || cp == 936) // Shift,GBK...
							{
								if ((cmp1 != ch) && (cmp1 == '?')) // lead byte
									needTwoBytes = true;
							}
							if (needTwoBytes)
							{
								char ch2 = getc();
								byte[] b2 = { (byte)ch, (byte)ch2 };
								char[] charsFromCh2;
								charsFromCh2 = enc.GetChars(b2);
								cmp2 = charsFromCh2[0];
								ch = cmp2;
							}
							else
							{
								ch = cmp1;
							}
						}
					}
					// Cleared here because a pairing started by a hex escape ends with this char,
					// which arrived already decoded.
					m_bLeadByteProcessing=false;			
					return ecPrintChar(ch);
				}

				case RDS.rdsColorTable:
				{
				    if (ch != ';') throw new RenderException("test");
				    // A ';' ends a color entry. When no red component has been read since the
				    // table began, the entry is Black, which keeps the table index equal to the
				    // RTF color number.
				    if (m_floatingRed != -1)
				    {
				        var color = Color.FromArgb(m_floatingRed, m_floatingGreen, m_floatingBlue);
				        m_colorTable.Add(color);
				    }
				    else m_colorTable.Add(Color.Black); 
                    return RTFResCode.ecOK;
                }

				case RDS.rdsStyleSheet:
				{
					if (ch == ';') // End of an individual style entry
					{					
						// The new entry starts with id 0, so an entry without an "s" keyword
						// becomes style 0.
						m_floatingStyle.m_name = m_stringBuffer.ToString().Trim();
						m_styleEntries.Add(m_floatingStyle);
						m_floatingStyle = new StyleEntry();
						m_floatingStyle.m_id = 0;
						m_stringBuffer = new StringBuilder();
					}
					else m_stringBuffer.Append(ch);
					break;
				}

				case RDS.rdsFontTable:
				{
					// Handle <fontname>;, e.g. for some odd reason a font tag is followed by a ';'
					if(ch == ';')
					{
						if(m_curFontEntry == null)
						{
							ThrowRTFException(RTFResCode.ecMissignFontSelector);
						}

						// Symbol and default charset fonts use the document code page, and other
						// fonts use their charset's code page. A code page that Encoding does not
						// know makes GetEncoding throw ArgumentException, and the code falls back
						// to 1252.
						int cp = m_curFontEntry.charSet == SYMBOL_CHARSET || m_curFontEntry.charSet == DEFAULT_CHARSET
								 ? m_unicodeCP : GetCodePageFromCharSet(m_curFontEntry.charSet);

						Encoding enc;

						try
						{
							enc = Encoding.GetEncoding(cp);
						}
						catch (ArgumentException)
						{
							// Happens for example when the code page is Johab or Big5 HKSCS
							// wich do not appear in the list of supported encodings.
							enc = Encoding.GetEncoding(1252);
						}

						m_curFontEntry.m_faceName = enc.GetString(_fontNameRawBytes.ToArray());

						_fontNameRawBytes.Clear();
					}
					else
					{
						// Each char is stored as a single byte, so only its low 8 bits are kept.
						_fontNameRawBytes.Add((byte)ch);
					}
					return RTFResCode.ecOK;
				}

				// Numbering texts are collected as bytes and decoded by ecEndGroupAction when
				// their group closes.
				case RDS.rdsPnTxtb:
				{				
					_pnTextbRawBytes.Add((byte)ch);
					return RTFResCode.ecOK;
				}
			
				case RDS.rdsPnTxta:
				{
					_pnTextaRawBytes.Add((byte)ch);
					return RTFResCode.ecOK;
				}

				case RDS.rdsPnText:
				{
					_pnTextRawBytes.Add((byte)ch);
					return RTFResCode.ecOK;
				}

                #region RDS.rdsListTable, RDS.rdsListTableList
                case RDS.rdsListTable:
					return RTFResCode.ecOK;
				case RDS.rdsListTableList:
					return RTFResCode.ecOK;
                #endregion

                // Picture bytes read in binary mode arrive here one at a time; hex picture data
                // goes through BurstRead instead.
                case RDS.rdsPicture :
				{
					
					// When we are reading \bin we will come from there so this is ok
					if (m_floatingPict == null || m_floatingPict.m_stream == null)
					{
						throw new Exception();
					}
					m_floatingPict.m_stream.WriteByte((byte)ch);
					break;
				}
                #region RDS.rdsField, RDS.rdsFieldIntruction
                case RDS.rdsField :
					return RTFResCode.ecOK;

				case RDS.rdsFieldIntruction:
                    m_fieldInstruction.Append(ch);
					return RTFResCode.ecOK;
                    #endregion

                default:
					return RTFResCode.ecOK;
			}
			return RTFResCode.ecOK;
		}

		/// <summary>
		/// Saves copies of the character and paragraph properties, together with the destination,
		/// input mode, font, skip count, language and direction, so the group can change them
		/// freely.
		/// </summary>
		RTFResCode ecPushRtfState()
		{
			RtfState rds = new RtfState();
			CharacterProperties chp = rds.m_chp;

			m_chp.CopyTo(chp);

			ParagraphProperties pap = rds.m_pap;
			m_pap.CopyTo(pap);

			rds.m_sep = m_sep;
			rds.m_destinationState = m_destinationState;

			rds.m_internalState = m_ris;
			rds.m_fontIndex = m_curFontEntryIndex;
			rds.m_unicodeSkipCharCount = m_curUnicodeSkipCount;
			rds.m_lang = m_currentLang;
			rds.m_righttoleft = m_curRightToLeft;
			m_stateStack.Push(rds);
			m_cGroup++;
			return RTFResCode.ecOK;
		}

		RTFResCode ecPopRtfState()
		{
			int nCount = m_stateStack.Count;
			// An extra '}' with nothing saved is ignored rather than reported.
			if (nCount == 0)
				return RTFResCode.ecOK;

			RtfState rds = (RtfState) m_stateStack.Pop();

			CharacterProperties chp2 = rds.m_chp;
			CharacterProperties chp = m_chp;
			chp2.CopyTo(chp);

			rds.m_pap.CopyTo(m_pap);

			m_sep = rds.m_sep;
			SetChpDirty();
			SetPapDirty();

			// The end action runs for the destination being left, after the properties have been
			// restored. A hyperlink index set at the end of a field instruction therefore lands on
			// the enclosing group's properties, and the field result group inherits it.
			if (m_destinationState != rds.m_destinationState)
			{
				RTFResCode ec;
				if ((ec = ecEndGroupAction(m_destinationState)) != RTFResCode.ecOK)
					return ec;
			}

			m_destinationState = rds.m_destinationState;
			m_ris = rds.m_internalState;
			m_curFontEntryIndex = rds.m_fontIndex;
			m_curUnicodeSkipCount = rds.m_unicodeSkipCharCount;
			m_currentLang = rds.m_lang;
			m_curRightToLeft = rds.m_righttoleft;
			// Leaving a group ends any pending fallback skipping and any skipping of an unknown
			// destination.
			m_bSkipAnsi = false;
			m_cGroup--;
			m_fSkipDestIfUnk = false;
			return RTFResCode.ecOK;
		}

		/// <summary>
		/// Always throws; an unknown font index gets its own message.
		/// </summary>
		void ThrowRTFException(RTFResCode ec)
		{
			if (ec == RTFResCode.ecUnknownFontIndex)
				throw new RenderException(Resources.UnknownRtfFontIndex + ec.ToString());
			throw new RenderException(Resources.RtfParseError + ec.ToString());
		}

		/// <summary>
		/// Resets per-decode state and allocates fresh tables and property objects; this must run
		/// before any character or keyword is handled. A skip count of -1 lets a Unicode escape
		/// compute its own count.
		/// </summary>
		void InitDecode()
		{
			m_destinationState = RDS.rdsNorm;
			m_ris = RIS.risNorm;		// We can only be processing 1 interesting char at a time

			m_bLeadByteProcessing=false;		
			m_unicodeCP=0;
			m_curUnicodeSkipCount = -1;


			m_bRTFKeywordParsed = false;

			m_floatingRed = -1;
			m_floatingGreen = -1; 
			m_floatingBlue = -1;
			m_floatingPict = null;
			m_bPapDirty = false;
			m_bChpDirty = false;
			m_bSkipAnsi = false;
			m_cGroup = 0;
			m_bInTable = false;
			m_fSkipDestIfUnk = false;
			m_bTableStarted = false;

			m_colorMap = new Hashtable();
			m_fontMap = new Hashtable();
			m_ownerFontMap = new Hashtable();
			m_fontTable = new ArrayList();
			m_colorTable = new ArrayList();
			m_styleMap = new Hashtable();
			m_chp = new CharacterProperties();
			m_pap = new ParagraphProperties();
		}
		#endregion

		#region stream IO throwing RTFExceptions
		/// <summary>
		/// Past the end of a string this returns (char)-1 and still advances the position, so a
		/// later ungetc stays balanced; a stream at its end yields the same value, because ReadByte
		/// returns -1.
		/// </summary>
		char getc()
		{
			if (m_dataStream == null)
			{
				if (m_dataStrPos < 0 || m_dataStrPos >= m_dataStr.Length)
				{
					m_dataStrPos++;
					return unchecked((char)-1);
				}
				return m_dataStr[m_dataStrPos++];
			}
			m_dataStrPos++;
			return (char)m_dataStream.ReadByte();
		}

		/// <summary>
		/// Steps back one char; a stream source must therefore support seeking.
		/// </summary>
		void ungetc()
		{
			m_dataStrPos--;
			if (m_dataStream != null)
				m_dataStream.Seek(-1, System.IO.SeekOrigin.Current);
		}

		/// <summary>
		/// A stream's end is judged by the counted position, not by the stream's own Position.
		/// </summary>
		bool EOF()
		{
			if (m_dataStream != null)
				return m_dataStrPos >= m_cachedStreamLen;
			if (m_dataStr != null)
				return m_dataStrPos >= m_dataStr.Length;
			return true;
		}
		#endregion

		#region Interface routines

		/// <summary>
		/// Decode the char sequence that has been handed in
		/// </summary>
		/// <param name="str"></param>
		/// <param name="target"></param>
		public void Decode(string str, IRichText2 target)
		{
			m_dataStream = null;

			m_dataStr = str;
			m_dataStrPos = 0;

			InternalDecode(target);
		}

		/// <summary>
		/// Decode RTF from whatever the input stream is
		/// </summary>
		/// <param name="dataStream"></param>
		/// <param name="target"></param>
		public void Decode(Stream dataStream, IRichText2 target)
		{
			m_dataStream = dataStream;
			// The length is read once here, so the stream must support Length.
			m_cachedStreamLen = dataStream.Length;
			m_dataStr = null;
			m_dataStrPos = 0;

			InternalDecode(target);
		}

		/// <summary>
		/// Decode RTF from whatever the input source is
		/// </summary>
		void InternalDecode(IRichText2 target)
		{
			// Hex pair state lives across loop iterations. The digits 'e' and '9' give
			// 14*16+9=233, which is passed on as one char.
			int cbHex = 2;
			int floatingFX = 0;
			InitDecode();
			m_target = target;
			bool bEndOfFile = false;
			while (!bEndOfFile && !EOF())
			{
				char ch = getc();

				if (m_cGroup < 0)
					ThrowRTFException(RTFResCode.ecStackUnderflow);

				// In binary mode braces and backslashes are data, so the char skips all structural
				// handling.
				if (m_ris == RIS.risBin)
				{
					RTFResCode ec;
					if ((ec = ecParseChar(ch)) != RTFResCode.ecOK)
						ThrowRTFException(ec);
				}
				else 
				{
					RTFResCode ec;
					switch (ch)
					{
						// Line breaks and NULs carry no content outside binary data.
						case '\0':
						case '\n':
						case '\r':
							continue;

						case '{':
							if ((ec = ecPushRtfState()) != RTFResCode.ecOK)
								ThrowRTFException(ec);
							continue;

						case '}':
							if ((ec = ecPopRtfState()) != RTFResCode.ecOK)
								ThrowRTFException(ec);
							continue;

						case '\\':
							// While an unknown destination is skipped, a backslash and an escaped
							// brace or backslash after it are consumed together, so the escaped
							// brace cannot open or close a group. Any other char is put back and
							// is dropped on the next pass.
							if (m_fSkipDestIfUnk)
							{
								if (EOF())
									continue;
								char peek2 = getc();
								if (peek2 == '{' || peek2 == '}' || peek2 == '\\')
								{
									// Found one of the escape sequences
									continue;
								}
								ungetc();
								continue;
							}

							if ((ec = ecParseRtfKeyword()) != RTFResCode.ecOK)
							{
								// A second version keyword, or input ending inside a keyword,
								// stops decoding; the group count is lowered by one before the
								// loop ends.
								if (ec == RTFResCode.ecEndOfFile)
								{
									m_cGroup--;
									bEndOfFile = true;
									continue;
								}
								ThrowRTFException(ec);
							}
							continue;
					}

					// Outside a skipped destination, normal mode passes each char to ecParseChar
					// and hex mode collects digit pairs.
					if (!m_fSkipDestIfUnk)
					{
						switch (m_ris)
						{
							case RIS.risNorm:
								if ((ec = ecParseChar(ch)) != RTFResCode.ecOK)
									ThrowRTFException(ec);
								break;
							
							case RIS.risHex:
								// In a picture, the first hex digit is put back, and BurstRead
								// converts the whole run of digits at once.
								if(m_destinationState == RDS.rdsPicture)
								{
									ungetc();

									var ec0 = BurstRead();
									if(ec0 != RTFResCode.ecOK)
										ThrowRTFException(ec0);
								}
								else
								{
									floatingFX <<= 4;
									if (char.IsDigit(ch))
										floatingFX += (ch - '0');
									else if (char.IsLower(ch))
									{
										// Lowercase letters outside a-f are rejected. Every other
										// char that is not a digit, punctuation included, goes to
										// the uppercase branch and is rejected unless it is A-F.
										if (ch < 'a' || ch > 'f')
											ThrowRTFException(RTFResCode.ecInvalidHex);
										floatingFX += (10 + (ch - 'a'));
									}
									else
									{
										if (ch < 'A' || ch > 'F')
											ThrowRTFException(RTFResCode.ecInvalidHex);
										floatingFX += (10 + (ch - 'A'));
									}

									--cbHex;
									if (cbHex == 0)
									{
										if ((ec = ecParseChar((char)floatingFX)) != RTFResCode.ecOK)
											ThrowRTFException(ec);
										floatingFX = 0;
										cbHex = 2;
									}
								}
								break;

							default:
								ThrowRTFException(RTFResCode.ecInvalidHex);
								break;
						}
					}
				}
			}
			// Perform simple validation
			if (m_bCheckIntegrity)
			{
				// With m_bCheckIntegrity set, a negative or positive remaining depth is reported
				// once the whole input has been read.
				if (m_cGroup < 0)
					ThrowRTFException(RTFResCode.ecStackUnderflow);
				if (m_cGroup > 0)
					ThrowRTFException(RTFResCode.ecUnmatchedBrace);
			}
		}

		#endregion

		#region Keyword parsing
		/// <summary>
		/// Accepts ASCII letters only, unlike the Char.IsLetterOrDigit test in ecParseRtfKeyword.
		/// </summary>
		static bool IsLetter(char ch)
		{
			return ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z';
		}

		static bool IsDigit(char ch)
		{
			return ch >= '0' && ch <= '9';
		}

        #region Decoding
        /// <summary>
        /// Decodes collected numbering text bytes with the current font's code page, so a current
        /// font from the font table must exist. Symbol fonts and the OEM constant use 1252.
        /// </summary>
        string GetEncodingString(List<byte> data)
        {
            ushort defCharSet = 1252;
            int cp;
            if (m_curFontEntry.charSet == SYMBOL_CHARSET)
                cp = defCharSet;
            else
                cp = m_curFontEntry.charSet == DEFAULT_CHARSET ? m_unicodeCP : GetCodePageFromCharSet(m_curFontEntry.charSet);
            // The OEM code page falls back to Windows-1252.
            if (cp == CP_OEMCP)
                cp = defCharSet;

            return Encoding.GetEncoding(cp).GetString(data.ToArray());
        }
        #endregion

        /// <summary>
        /// Reads a control word after a backslash: letters form the word, an optional '-' and
        /// digits form the parameter, and one delimiting space is consumed. "fs24 " gives word fs
        /// and parameter 24 and drops the space; "b0\" gives word b and parameter 0 and puts the
        /// backslash back.
        /// </summary>
        RTFResCode ecParseRtfKeyword()
		{
			bool fParam = false;

			if(EOF())
			{
				return RTFResCode.ecEndOfFile;
			}
			m_curKeywordIndex++;

			StringBuilder word = new StringBuilder();
			StringBuilder param = new StringBuilder();
			char ch = getc();
			int paramVal = 0;
			bool fNeg = false;

			// A non-alphanumeric char is a control symbol and is passed on as a one-char keyword.
			// A '*' followed by a backslash instead prefixes the next word with "*\" so that
			// ecTranslateKeyword can treat it as an ignorable destination.
			if (!Char.IsLetterOrDigit(ch))
			{
				if(ch == '*')
				{
					if(getc() == '\\')
					{
						ch = getc();
						word.Append("*\\");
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
			while (!EOF() && IsLetter(ch))
			{
				word.Append(ch);
				ch = getc();
			}

			if (ch == '-')
			{
				fNeg = true;
				if(EOF())
				{
					return RTFResCode.ecEndOfFile;
				}
				ch = getc();
			}
			if (IsDigit(ch))
			{
				fParam = true;	// Param is present
				while (IsDigit(ch))
				{
					param.Append(ch);
					ch = getc();
				}
				try
				{
					// Parameters of 16 or more digits become 0. Shorter ones that overflow Int32
					// also leave 0, because the conversion exception is swallowed.
					if(param.ToString().Length < 16)
					{
						paramVal = Convert.ToInt32(param.ToString());
						if (fNeg)
							paramVal = -paramVal;
					}
					else
						paramVal = 0;
				}
				catch(Exception)
				{
				}
			}
			// Space is a special case - it is a delimiter, 
			//   so no need to putback.  All other 
			//   chars must be putback.
			if (ch != ' ')
				ungetc();
			return ecTranslateKeyword(word.ToString(), paramVal, fParam);
		}

		/// <summary>
		/// Runs one control word in this order: hex escapes, ignorable destinations,
		/// destination-specific parsers, then the general keyword table. Problems are returned as
		/// result codes.
		/// </summary>
		RTFResCode ecTranslateKeyword(string szKeyword, int param, bool fParam)
		{
			int len = szKeyword.Length;
			if (len == 0)
				return RTFResCode.ecOK;
			char ch = szKeyword[0];
			// Hex encoded character (\'hh)
			if (ch == '\'')
			{
				// A hex escape takes two hex digits, skipping CR and LF between them, as one byte.
				// Inside font name and numbering text destinations the byte goes into the raw byte
				// buffer; elsewhere it is decoded and printed.
				if (EOF())
					return RTFResCode.ecHexCharError;
				char hi = getc();
				while (hi == '\r' || hi == '\n')
					hi = getc();
				if (EOF())
					return RTFResCode.ecHexCharError;
				char lo = getc();
				while (lo == '\r' || lo == '\n')
					lo = getc();
				char hexChar;
				try
				{
					hexChar = (char)short.Parse(new string(new char[] { hi, lo }), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					return RTFResCode.ecHexCharError;
				}
				if (m_destinationState == RDS.rdsFontTable)
				{
					_fontNameRawBytes.Add((byte)hexChar);
					return RTFResCode.ecOK;
				}
				if (m_destinationState == RDS.rdsPnTxtb)
				{
					_pnTextbRawBytes.Add((byte)hexChar);
					return RTFResCode.ecOK;
				}
				if (m_destinationState == RDS.rdsPnTxta)
				{
					_pnTextaRawBytes.Add((byte)hexChar);
					return RTFResCode.ecOK;
				}
				if (m_destinationState == RDS.rdsPnText)
				{
					_pnTextRawBytes.Add((byte)hexChar);
					return RTFResCode.ecOK;
				}
				// A hex byte also counts as one fallback char after a Unicode escape.
				if (m_bSkipAnsi && m_curUnicodeSkipCount > 0)
				{
					m_curUniSkipPos++;
					if (m_curUniSkipPos == m_curUnicodeSkipCount)
						m_bSkipAnsi = false;
					return RTFResCode.ecOK;
				}
				// Second byte of a pair: the lead and trail bytes are decoded together, and if
				// that does not yield exactly one char, the trail byte is handled on its own.
				if (m_bLeadByteProcessing)
				{
					byte[] bytes = new byte[2];
					bytes[0] = m_leadByte;
					bytes[1] = (byte)hexChar;
					char[] chars = Encoding.GetEncoding(_doubleBytesCodePage).GetChars(bytes, 0, 2);
					if (chars.Length == 1)
						return ecParseChar(chars[0]);
				}
				else if (IsLeadByte(hexChar))
				{
					m_leadByte = (byte)hexChar;
					m_bLeadByteProcessing = true;
					return RTFResCode.ecOK;
				}
				return ecParseChar(hexChar);
			}
			// Group destination which are skipped
			if (ch == '*' || szKeyword == "pntxtb" || szKeyword == "pntxta")
			{
				// Within the '*' branch, "*\pn" is reduced to "pn" so numbering is looked up
				// normally. Any other "*\word" keeps its prefix, misses the table and turns the
				// group into a skipped destination. The pntxtb and pntxta keywords also take this
				// branch, which lets them bypass the destination parsers.
				if (szKeyword.Length > 2)
				{
					string word = szKeyword.Substring(2);
					if (word == "pn")	// Not supported for now
						szKeyword = word;
				}
			}
			else 
			{
				// Group destination states (otherwise according it to state)
				switch (m_destinationState)
				{
					// In the font table, destination keywords fall through to the general lookup
					// so nested groups can change destination; everything else is treated as a
					// font property.
					case RDS.rdsFontTable:
						RtfKeywords.RtfKeyword ckse = default(RtfKeywords.RtfKeyword);
						if (RtfKeywords.Lookup(szKeyword, ref ckse) && ckse.m_type == KeywordType.kwdDest)
							break;

						return ecParseFontTableKeyword(szKeyword, param, fParam);
					
					case RDS.rdsColorTable:
						return ecParseColorTableKeyword(szKeyword, param, fParam);

                    #region RDS.rdsStyleSheet, RDS.rdsPicture, RDS.rdsListTable, RDS.rdsListTableList, RDS.RDS.rdsPn
                    case RDS.rdsStyleSheet:
						return ecParseStyleSheetKeyword(szKeyword, param, fParam);

					case RDS.rdsPicture:
						return ecParsePicture(szKeyword, param, fParam);

					case RDS.rdsListTable:
					case RDS.rdsListTableList:
						return ecParseListTableKeyword(szKeyword, param, fParam);

					case RDS.rdsPn:
						return ecParsePnKeyword(szKeyword, param, fParam);
                    #endregion

                    case RDS.rdsPnText:
						return ecParsePnTextKeyword(szKeyword, param, fParam);
				}
			}
			RtfKeywords.RtfKeyword cks = default(RtfKeywords.RtfKeyword);
			if (!RtfKeywords.Lookup(szKeyword, ref cks))
			{
				// An unknown keyword is ignored unless it is marked ignorable, in which case its
				// whole group is skipped.
				if (ch == '*') // Ignore destinations I don't understand
				{
					m_destinationState = RDS.rdsSkip;
					m_fSkipDestIfUnk = true;
				}
				return RTFResCode.ecOK;
			}
			// Found a match - execute.
			m_fSkipDestIfUnk = false;		// If we got here, then we recognize this keyword.
			// Execute the corresponding action
			switch (cks.m_type)
			{
				case KeywordType.kwdProp:
					// A constant keyword written without a parameter uses the value from the
					// keyword table.
					if (cks.m_bIsConst && !fParam)
						param = cks.m_paramValue;
					// Kept so that the table spacing and padding cases can read which side the
					// keyword names.
					m_keyWordItem = cks;
					return ecApplyPropChange(cks.Id, param);

				case KeywordType.kwdChar:
					return ecParseChar(Convert.ToChar(cks.m_paramValue));
				
				case KeywordType.kwdCharW:
					return ecPrintChar(Convert.ToChar(cks.m_paramValue));

				case KeywordType.kwdDest:
					return ecChangeDest(cks.Id);
				
				// The parameter becomes the binary byte count before binary mode is entered.
				case KeywordType.kwdSpec:
					if (cks.Id == IPROP.ipfnBin)
						cbBin = param;
					return ecParseSpecialKeyword(ref cks);
				
				case KeywordType.kwdGlobal:
				  {
				    switch (cks.Id)
				    {
				      case IPROP.iGlobalRTFVersion:
				        // A second version keyword marks another document; ecEndOfFile ends
				        // decoding there.
				        if (m_bRTFKeywordParsed)
				          return RTFResCode.ecEndOfFile;
				        m_bRTFKeywordParsed = true;
				        m_rtfVersion = param;
				        break;
				      case IPROP.iGlobalCharset0:
				      case IPROP.iGlobalCharset1:
				      case IPROP.iGlobalCharset2:
				      case IPROP.iGlobalCharset3:
				        // The four charset keywords map, in their order, to the values 0 to 3.
				        m_characterSet = (int) cks.Id - (int) IPROP.iGlobalCharset0 + ANSI_CHARSET;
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
				        if (m_target != null)
				        {
				          m_target.SetDefaultTabWidth(m_defaultTabWidth);
				        }
				        break;
				    }
				    break;
				  }
				default:
					return RTFResCode.ecBadTable;
			}
			return RTFResCode.ecOK;
		}

		/// <summary>
		/// Switches the destination for the current group. Inside a skipped destination, nested
		/// destinations stay skipped, and unknown destination ids are skipped as well.
		/// </summary>
		RTFResCode ecChangeDest(IPROP propID)
		{
			switch (m_destinationState)
			{
				case RDS.rdsSkip:
					break;
				default:
					switch (propID)
					{
						case IPROP.idestPict:
							m_destinationState = RDS.rdsPicture;
							// A picture starts with an empty memory stream that hex or binary data
							// fills.
							m_floatingPict = new PictureInfo();
							if (m_floatingPict == null)
								return RTFResCode.ecOutOfMemory;
							m_floatingPict.m_stream = new MemoryStream();
							if (m_floatingPict.m_stream == null)
								return RTFResCode.ecOutOfMemory;
							break;

						case IPROP.idestFontTbl:
							m_destinationState = RDS.rdsFontTable;
							break;

						case IPROP.idestColorTbl:
							m_destinationState = RDS.rdsColorTable;
							// Resetting red lets an entry that ends before any component become
							// Black.
							m_floatingRed = -1;
							break;
						
						case IPROP.idestStyleSheet:
							m_destinationState = RDS.rdsStyleSheet;
							// A new style sheet replaces earlier entries, and the current style
							// index returns to the first entry.
							m_curStyleEntryIndex = 0;
							m_styleEntries = new ArrayList();
							m_floatingStyle = new StyleEntry();
							m_floatingStyle.m_id = 0;
							break;
						
						case IPROP.idestPn:
							m_pap.m_bulletFormat.pn = true;
							m_destinationState = RDS.rdsPn;
							break;
						
						case IPROP.idestField :
							m_destinationState = RDS.rdsField;
							break;
						case IPROP.idestFieldInstruction :
							m_destinationState = RDS.rdsFieldIntruction;
							break;
						case IPROP.idestFieldResult :
							m_destinationState = RDS.rdsFieldResult;
							break;

						case IPROP.idestPnText:
						{
							m_destinationState = RDS.rdsPnText;
							break;
						}
						
						case IPROP.idestPnTxtb:
						{
							m_destinationState = RDS.rdsPnTxtb;
							break;
						}

						case IPROP.idestPnTxta:
						{
							m_destinationState = RDS.rdsPnTxta;
							break;
						}

						default:
							m_destinationState = RDS.rdsSkip;
							break;
					}
					break;
			}
			return RTFResCode.ecOK;
		}

		RTFResCode ecApplyPropChange(IPROP iprop, int val)
		{
			return ecApplyPropChangeEx(m_pap, m_chp, iprop, val);
		}

		/// <summary>
		/// Style sheet keywords write into the floating entry's own properties instead of those of
		/// the current text.
		/// </summary>
		RTFResCode ecApplyStylePropChange(IPROP iprop, int val)
		{
			return ecApplyPropChangeEx(m_floatingStyle.m_pap, m_floatingStyle.m_pap.m_chp, iprop, val);
		}

		/// <summary>
		/// Applies one property keyword to the given paragraph and character properties, or to
		/// table, section or target state, and marks what must be resent. Does nothing while a
		/// destination is skipped.
		/// </summary>
		RTFResCode ecApplyPropChangeEx(ParagraphProperties pap, CharacterProperties chp, IPROP iprop, int val)
		{
			if (m_destinationState == RDS.rdsSkip)
				return RTFResCode.ecOK;

			switch (iprop)
			{
				case IPROP.ipropBold:
					// With the default value 1 the flag is set. Any other value, such as \b0,
					// clears it.
					if(val == 1)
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

				// Color index 0 is stored as 0 without a lookup. Other indices must be in the
				// color map, or ecUnknownColorIndex is returned, which InternalDecode turns into
				// an exception.
				case IPROP.ipropTextColor:
					if (val == 0)
						chp.textColor = 0;
					else
					{
						if (!m_colorMap.ContainsKey((short)val))
							return RTFResCode.ecUnknownColorIndex;
						chp.textColor = (short)m_colorMap[(short)val];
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
						chp.backColor = (short)m_colorMap[(short)val];
					}
					SetChpDirty();
					break;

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
					// With parameter 1 strikeout toggles; any other value clears it.
					if(val == 1)
						chp.bStrike = !chp.bStrike;
					else
						chp.bStrike = false;
					SetChpDirty();
					break;
				// Superscript and Subscript attributes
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

				case IPROP.ipropVPositionUp:	// Specifies unit as 0.5 point, and text is Superscript
					// The parameter is halved, so 6 stores 3. The downward case stores the negated
					// parameter as it is, so 6 stores -6.
					chp.vPosition = val / 2;
					SetChpDirty();
					break;

				case IPROP.ipropVPositionDown: // Specifies unit as 0.5 points, and text is Subscript
					chp.vPosition = -val;
					SetChpDirty();
					break;

				case IPROP.ipropDefLangFe:
					m_deflangfe = val;
					break;

				// Unicode
				case IPROP.ipropSkipAnsi:
					// Sets the fallback skip count and restarts the count of skipped chars.
					m_curUnicodeSkipCount = val;
					m_curUniSkipPos = 0;
					break;
				
				case IPROP.ipropUnicode:
				{
					// Negative parameters wrap into the 16-bit range, so -3 becomes 65533.
					ushort val2 = (ushort)(val & 0xffff);
					ecPrintChar(Convert.ToChar(val2));
					// Without an explicit count, the count is the UTF-16 byte length minus one,
					// which is 2-1=1 for any single char.
					if(m_curUnicodeSkipCount < 0)
					{
						char ch = Convert.ToChar(val2);
						System.Text.UnicodeEncoding en = new UnicodeEncoding();
						m_curUnicodeSkipCount = en.GetByteCount(ch.ToString());
						m_curUnicodeSkipCount = m_curUnicodeSkipCount - 1;
					}

					m_curUniSkipPos = 0;
					m_bSkipAnsi = true;
					break;
				}

				case IPROP.ipropUnderline:
					chp.underlineStyle = (short)val;
					SetChpDirty();
					break;

				// Font indices
				case IPROP.ipropFontSelect:
					// Takes two lookups: m_ownerFontMap gives the font's place in m_fontTable, and
					// m_fontMap gives the merged target index stored in iFontIndex. An id missing
					// from either map returns ecUnknownFontIndex. A font with id 3 declared first
					// and merged to target index 7 gives m_curFontEntryIndex 0 and iFontIndex 7.
					if (!m_ownerFontMap.ContainsKey(val))
						return RTFResCode.ecUnknownFontIndex;
					m_curFontEntryIndex = (int)m_ownerFontMap[val];
					if (!m_fontMap.ContainsKey(val.ToString()))
						return RTFResCode.ecUnknownFontIndex;
					chp.iFontIndex = Convert.ToInt16((string)m_fontMap[val.ToString()]);
					SetChpDirty();
					break;
				// Font Sizing
				case IPROP.ipropFontSize:
                    if (val == 0)
                    {
                        Console.WriteLine("");
                    }
					chp.fontSizeH = (short)val;
					SetChpDirty();
					break;

				// Caps attribute
				case IPROP.ipropCaps:
					// Parameter 2 toggles, 0 clears, and any other value sets.
					if (val == 2) // Toggle, meaning use complement
						chp.bCaps = !chp.bCaps;
					else
						chp.bCaps = (val != 0);
					SetChpDirty();
					break;

				// Stylesheets
				case IPROP.ipropStyleIndex:
					// A style id not in m_styleMap selects target style 0. The paragraph's
					// character formatting then replaces the current character formatting.
					if(m_styleMap[val] != null)
						pap.styleIndex = (int)m_styleMap[val];
					else
						pap.styleIndex = 0;
					pap.m_chp.CopyTo(chp);
					SetChpDirty();
					SetPapDirty();
					break;

				// Character formatting removal
				case IPROP.ipropPlain:
					ResetCharacterProperties();
					break;

				// #Pn Variables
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
				case IPROP.ipropPnIndent:
					pap.m_bulletFormat.pnindent = val;
					SetPapDirty();
					break;
				
				case IPROP.ipropPnStart:
					pap.m_bulletFormat.pnstart = val;
					SetPapDirty();
					break;

				case IPROP.ipropPnF:
				{
					if (!m_ownerFontMap.ContainsKey(val))
						return RTFResCode.ecUnknownFontIndex;
					m_curFontEntryIndex = (int)m_ownerFontMap[val];
					if (!m_fontMap.ContainsKey(val.ToString()))
						return RTFResCode.ecUnknownFontIndex;
					pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16((string)m_fontMap[val.ToString()]);
					SetPapDirty();
					break;
				}

				case IPROP.ipropPnFs:
				{
					pap.m_bulletFormat.m_pn_chp.fontSizeH = (short)val;
					SetPapDirty();
					break;
				}

				// #Paragraph Formatting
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
					pap.righttoleft = val != 0;
					SetPapDirty();
					break;

				case IPROP.ipropJust:
					// Filled bidirectional becomes 0 and distributed becomes justified before the
					// value is stored as a byte.
					if(val == (int)ALIGN.jcFilledBidirectional)  
						val = 0; // could be using the Filledbidirectional from flowdocument since it is not in this rtf keyword
					if (val == (int)ALIGN.jcDistributed)            // jcDistributed  is Thai distributed alignment suppose to use
						val = (int)ALIGN.jcJust;                    // jcJust in this case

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
					// These three flags are set to true when the parameter is 0.
					pap.overflowpunc = val == 0;
					SetPapDirty();
					break;

				case IPROP.ipropNoCWrap:
					pap.nowordbreak = val == 0;
					SetPapDirty();
					break;

				case IPROP.ipropNoWWrap:
					pap.nowordwrap = val == 0;
					SetPapDirty();
					break;

				case IPROP.ipropParFontAlignment:
					pap.parfontAlignment = val;
					break;

				// #Line Spacing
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
					pap.lineSpacing.fMultLinespace = (val != 0);
					SetPapDirty();
					break;

				// Language
				case IPROP.ipropLang:
					pap.language = val;
					if(pap.language == 1037 /*hebrew*/)
					{
						m_curRightToLeft = true;
						pap.righttoleft = true;
					}
					else
						m_curRightToLeft = false;
					SetPapDirty();
					break;

				// Floating tabs
				case IPROP.ipropTabKind:
					m_floatingTabKind = val;
					SetPapDirty();
					break;
                
				case IPROP.ipropTabLead:
					m_floatingTabLead = val;
					SetPapDirty();
					break;
				// The real-tab commits everything (purpose: create a new tab)

				case IPROP.ipropTab:
				case IPROP.ipropBarTab:
					// A tab position commits the stop: the position goes into dxTab, and a
					// descriptor goes into tabDesc with the kind in the low 3 bits and the leader
					// from bit 3 up, so kind 2 with leader 1 gives 2 | 8 = 10. Bar tabs force the
					// bar kind, and both lists are created on first use.
					if(iprop == IPROP.ipropBarTab)
						m_floatingTabKind = (int)TALLY.tabBar;
					if(pap.dxTab == null)
						pap.dxTab = new List<int>();
					if(pap.tabDesc == null)
						pap.tabDesc = new List<byte>();
					pap.dxTab.Add(val);
					pap.tabDesc.Add((byte)(m_floatingTabKind | (m_floatingTabLead << 3)));
					m_floatingTabKind = 0;
					m_floatingTabLead = 0;
					SetPapDirty();
					break;

				case IPROP.ipropPard:
					ResetParagraphProperties();
					break;

				// Section formatting

				case IPROP.ipropXaLeft:
					// Page size and margins go straight to the target rather than into the section
					// properties.
					if(m_target != null)
						m_target.SetLeftMargin(val);
					break;

				case IPROP.ipropXaRight:
					if(m_target != null)
						m_target.SetRightMargin(val);
					break;

				case IPROP.ipropXaPage:
					if(m_target != null)
						m_target.SetPaperWidth(val);
					break;

				case IPROP.ipropYaPage:
					if(m_target != null)
						m_target.SetPaperHeight(val);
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
					m_sep.sbk = (SBK) val;
					break;
				
				case IPROP.ipropPgnFormat:
					m_sep.pgnFormat = (PGN) val;
					break;

				case IPROP.ipropSectd:
					ResetSectionProperties();
					break;

                #region Table-oriented Formatting (Words)
                // Table rows
                case IPROP.ipropTRowStart:
					// The first row definition after a row end inserts m_Row and enables cell
					// boundaries. Another row definition before the row end replaces the pending
					// row and cell objects and stops further cells from being inserted.
					CheckIfTableStarted();
					m_bInTable = false;

					if(m_bCanAddRow)
					{
						m_target.ExternalInsertTableRow(m_Row);
						m_bCanAddCell = true;
						m_bCanAddRow = false;
						prevXWidth = 0;
					}
					else
					{
						if(m_bCanAddCell)
						{	
							m_bCanAddCell = false;
							prevXWidth = 0;
							m_Row = new SplitTableRow();
							m_Cell = new ReportTableCell();
						}
					}
					m_bInTrowd = true;
					m_bPrevRowInsert = false;
					break;

				// Outside a row definition, this adds an unformatted row unless a cell has just
				// ended; after a cell end it adds one only when a row end has allowed a new row.
				case IPROP.ipropInTable:
					CheckIfTableStarted();
					m_bInTable = true;
					if(!m_bInTrowd && m_bInTable && !m_bPrevRowInsert)
					{
						m_target.ExternalInsertTableRow(null);
						m_bCanAddRow = false;
					}
					if(!m_bInTrowd && m_bInTable && m_bPrevRowInsert)
					{
						m_bPrevRowInsert = false;
						if(m_bCanAddRow)
						{
							m_target.ExternalInsertTableRow(null);
							m_bCanAddCell = true;
							m_bCanAddRow = false;
							prevXWidth = 0;
						}
					}
					break;

				// Row end allows the next row definition to insert a row, replaces the row and
				// cell objects and tells the target.
				case IPROP.ipropTRowEnd:
					m_bCanAddRow = true;
					m_bInTrowd = false;
					CheckIfTableStarted();
					m_bInTable = false;
					m_Row = new SplitTableRow();
					m_Cell = new ReportTableCell();
					m_target.ExternalTableRowEnd();
					break;
        
				// Cell end copies the paragraph alignment into the cell object and applies any
				// pending background color before the target updates alignment. The cast requires
				// the target to be a RichTextDocument.
				case IPROP.ipropCell:
					if (m_Cell != null)
					{
						m_Cell.TableCellInfo.jc = pap.jc;
						if(cellBackColorIndex != -1)
						{
							m_Cell.BackColor = GetColorByIndex((int)cellBackColorIndex);
							cellBackColorIndex = -1;
						}
						((RichTextDocument)m_target).UpdateAlignmentForCell(m_Cell,cellIndex);
					}
					m_target.ExternalTableCellEnd();
					cellIndex--;
					m_bPrevRowInsert = true;
					break;			
				
				case IPROP.ipropTableRowAutoFit:				
					switch(val)
					{
						case 0: // false
							m_Row.TableRowInfo.m_bAutoFit = false;
							break;
						case 1: // true
							m_Row.TableRowInfo.m_bAutoFit = true;
							break;
					}
					break;
						
				case IPROP.ipropTRowSpacing:
					// The side comes from the keyword table's constant (0 top, 1 bottom, 2 left, 3
					// right), and twips are divided by 1440, so 144 gives 0.1.
					if(m_keyWordItem.m_type == KeywordType.kwdProp) // defensive
					{
						nVal = new NumericUnit();
						nVal.Value = (float)val;
						switch(m_keyWordItem.m_paramValue)
						{
							case 0:
								m_Row.CellSpacing.Top.Value = nVal.Value/1440;
								break;
							case 1:
								m_Row.CellSpacing.Bottom.Value = nVal.Value/1440;
								break;
							case 2:
								m_Row.CellSpacing.Left.Value = nVal.Value/1440;
								break;
							case 3:
								m_Row.CellSpacing.Right.Value = nVal.Value/1440;
								break;
						}
					}
					break;

				case IPROP.ipropTRowSpacingUnit:
					if(m_keyWordItem.m_type == KeywordType.kwdProp) // defensive
					{
						// Unit 3 gives Points; any other value gives Inch.
						switch(val)
						{
							case 0:
								valType = UnitType.Inch;
								break;
							case 3: //tw
								valType = UnitType.Points;
								break;
							default:
								valType = UnitType.Inch;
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
					if(m_keyWordItem.m_type == KeywordType.kwdProp) // defensive
					{
						nVal = new NumericUnit();
						nVal.Value = (float)val;
						// Here the constant picks left, bottom, top and right, in that order.
						switch(m_keyWordItem.m_paramValue)
						{
							case 0:
								m_Cell.Attributes.Padding.Left.Value = nVal.Value/1440;
								break;
							case 1:
								m_Cell.Attributes.Padding.Bottom.Value = nVal.Value/1440;
								break;
							case 2:
								m_Cell.Attributes.Padding.Top.Value = nVal.Value/1440;
								break;
							case 3:
								m_Cell.Attributes.Padding.Right.Value = nVal.Value/1440;
								break;
						}
					}
					break;
                
				case IPROP.ipropTCellPaddingUnit:
					if(m_keyWordItem.m_type == KeywordType.kwdProp) // defensive
					{
						switch(val)
						{
							case 0:
								valType = UnitType.Inch;
								break;
							case 3: //tw
								valType = UnitType.Points;
								break;
							default:
								valType = UnitType.Inch;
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
					if(m_keyWordItem.m_type == KeywordType.kwdProp) // defensive
					{
						nVal = new NumericUnit();
						nVal.Value = (float)val;
						switch(m_keyWordItem.m_paramValue)
						{
							case 0:
								m_Row.CellPadding.Top.Value = nVal.Value/1440;
								break;
							case 1:
								m_Row.CellPadding.Bottom.Value = nVal.Value/1440;
								break;
							case 2:
								m_Row.CellPadding.Left.Value = nVal.Value/1440;
								break;
							case 3:
								m_Row.CellPadding.Right.Value = nVal.Value/1440;
								break;
						}
					}
					break;

				case IPROP.ipropTRowPaddingUnit:
					if(m_keyWordItem.m_type == KeywordType.kwdProp) // defensive
					{
						switch(val)
						{
							case 0:
								valType = UnitType.Inch;
								break;
							case 3: //tw
								valType = UnitType.Points;
								break;
							default:
								valType = UnitType.Inch;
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
					m_Row.TableRowInfo.m_leftOffset = (int)val;
					break;
               
				case IPROP.ipropCellNoWrap:
					m_Cell.TableCellInfo.bNoWrap = true;
					break;
					
				case IPROP.ipropCellFitText:
					m_Cell.TableCellInfo.bFitText = true;
					break;

				// Boundaries are cumulative, so a cell's width is the difference from the previous
				// boundary: boundaries 1440 and then 4320 give widths of 1440 and 2880 twips. The
				// cell is inserted only while the row allows cells, and a fresh cell object
				// follows in either case.
				case IPROP.ipropCellX:
					CheckIfTableStarted();
					if(m_bCanAddCell)
					{
						m_Cell.TableCellInfo.xWidth = val;
						nVal.Value = (float)(val - prevXWidth);
						nVal.Type = UnitType.TWIP;
						prevXWidth = val;
						
						m_Cell.Attributes.Width.Value = nVal.Value;
						m_Cell.Attributes.Width.Type = UnitType.TWIP;
						
						m_target.ExternalInsertTableCell(m_Cell);
						cellIndex++;		
					}
					nVal = new NumericUnit();
					m_Cell = new ReportTableCell();
					break;

				case IPROP.ipropPrefCellW:
					nVal.Value = (float)val;
					m_Cell.TableCellInfo.prefWidth.Value = nVal.Value;
					m_Cell.Attributes.Width.Value = nVal.Value;
					break;

				case IPROP.ipropPrefCellWUnit:
					// Nil, auto and unknown units map to Inch, and percent and twips map to TWIP;
					// the cell's width unit follows the same choice.
					switch(val)
					{
						case 0: //Nil
							m_Cell.TableCellInfo.prefWidth.Type = UnitType.Inch;
							break;
						case 1: //Auto
							m_Cell.TableCellInfo.prefWidth.Type = UnitType.Inch;
							break;
						case 2: //Percent
							m_Cell.TableCellInfo.prefWidth.Type = UnitType.TWIP;
							break;
						case 3: //Twip
							m_Cell.TableCellInfo.prefWidth.Type = UnitType.TWIP;
							break;
						default: //defaulted to auto
							m_Cell.TableCellInfo.prefWidth.Type = UnitType.Inch;
							break;
					}
					m_Cell.Attributes.Width.Type = m_Cell.TableCellInfo.prefWidth.Type;
					nVal.Type = m_Cell.TableCellInfo.prefWidth.Type;
					break;

				case IPROP.ipropTableRowHeight:
					m_Row.TableRowInfo.m_height = val;
					break;

				case IPROP.ipropTableRowJustify:
					switch(val)
					{
						// Acutally row justification is always left or right in Word2000 (not center or anything else)
						case 0:	// trqLeft
							m_Row.TableRowInfo.m_justify = (int)m_ROW_JC.m_ROW_JC_LEFT;
							break;
						case 2://trqRight
							m_Row.TableRowInfo.m_justify = (int)m_ROW_JC.m_ROW_JC_RIGHT;
							break;
						case 1://trqCenter
							m_Row.TableRowInfo.m_justify = (int)m_ROW_JC.m_ROW_JC_CENTER;
							break;
					}
					break;   

				case IPROP.ipropTableRowKeepTogether:
					m_Row.TableRowInfo.m_bKeepTogether = true;
					break;

				// Selects a cell side for the following border keywords and switches off the row
				// side; parameter 0 is top, 1 bottom, 2 left and 3 right.
				case IPROP.ipropTCellBorder:
					tlbrRow = TopLeftBotRight.None;
					switch(val)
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

				case IPROP.ipropTableRowBorderLoc: // not used
					tlbrCell = TopLeftBotRight.None;
					switch(val)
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
					// Values not listed, such as 17 or anything above 24, give None. The style
					// then goes to whichever cell side or row side was chosen last.
					switch(val)
					{

						case 0:
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 1:
							borderLineStyle = BorderLineStyle.Double;
							break;
						case 2:
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 3:
							borderLineStyle = BorderLineStyle.Ridge;
							break;
						case 4:
							borderLineStyle = BorderLineStyle.Dashed;
							break;
						case 5:
							borderLineStyle = BorderLineStyle.Dotted;
							break;
						case 6:
							borderLineStyle = BorderLineStyle.Solid;
							break;
						case 7:
							borderLineStyle = BorderLineStyle.Dotted;
							break;
						case 8:
							borderLineStyle = BorderLineStyle.Groove;
							break;
						case 9:
							borderLineStyle = BorderLineStyle.Inset;
							break;
						case 10:
							borderLineStyle = BorderLineStyle.Outset;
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
					switch(tlbrCell)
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
					switch(tlbrRow) // not relevant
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
					// The width is divided by 1440, so 15 gives about 0.0104.
					borderWidth = val;
					switch(tlbrCell)
					{
						case TopLeftBotRight.Top:
							m_Cell.BorderWidth.Top = (float)borderWidth/1440;
							break;
						case TopLeftBotRight.Left:
							m_Cell.BorderWidth.Left = (float)borderWidth/1440;
							break;
						case TopLeftBotRight.Bottom:
							m_Cell.BorderWidth.Bottom = (float)borderWidth/1440;
							break;
						case TopLeftBotRight.Right:
							m_Cell.BorderWidth.Right = (float)borderWidth/1440;
							break;
						case TopLeftBotRight.None:
							break;
					}
					switch(tlbrRow)
					{
						case TopLeftBotRight.None:
							break;
						case TopLeftBotRight.Top:
							m_Row.BorderWidth.Top = (float)borderWidth/1440;
							break;
						case TopLeftBotRight.Left:
							m_Row.BorderWidth.Left = (float)borderWidth/1440;
							break;
						case TopLeftBotRight.Bottom:
							m_Row.BorderWidth.Bottom = (float)borderWidth/1440;
							break;
						case TopLeftBotRight.Right:
							m_Row.BorderWidth.Right = (float)borderWidth/1440;
							break;
					}
					break;
				case IPROP.ipropBorderSpace:
					if(m_Cell != null)
					{
						m_Cell.TableCellInfo.borderSpace = val;
					}
					break;
				case IPROP.ipropTCellMergeF: 
					if(m_Cell != null)
					{
						m_Cell.TableCellInfo.bMergeStart = true;
					}
					break;
				case IPROP.ipropTCellMergeG:
					if(m_Cell != null)
					{
						m_Cell.TableCellInfo.bMerge = true;
					}
					break;

				case IPROP.ipropTCellVMergeF:
					if(m_Cell != null)
					{
						m_Cell.TableCellInfo.bVMergeStart = true;
					}
					break;

				case IPROP.ipropTCellVMergeG:
					if(m_Cell != null)
					{
						m_Cell.TableCellInfo.bVMerge = true;
					}
					break;

				case IPROP.ipropBorderForeColor:
					// Out-of-range indices give Black.
					cellBorderColor = GetColorByIndex((short)val);
					switch(tlbrCell)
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
					switch(tlbrRow) // not relevant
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
					if(m_Cell != null)
					{
						// Only 0 to 2 set a real vertical alignment. The values 3 to 7 fall back
						// to Top, and other values leave the alignment unchanged.
						switch(val)
						{
							case 0: //cvaTop
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Top;
								break;
							case 1: //cvaCenter
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Middle;
								break;
							case 2: //cvaBottom
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Bottom;
								break;
							case 3: //ctbRL
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Top;
								break;
							case 4: //ctbLR
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Top;
								break;
							case 5: //ctbVertFontAtLeft
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Top;
								break;
							case 6: //ctbVertFontAtRight
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Top;
								break;
							case 7: // ctbRLRotated
								m_Cell.Attributes.VAlign = CellAlignmentTypes.Top;
								break;
						
						}
					}
					break;
                
				case IPROP.ipropTableWidthValue:
					m_Row.TableRowInfo.realWidth = val;
					break;

				case IPROP.ipropTableRowWidth: // preferred width
					m_Row.TableRowInfo.m_preferredWidth = val;
					break;
                
				case IPROP.ipropTableRowWidthUnit: // preferred width unit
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
					// The pattern foreground always sets the back color; the pattern background
					// and the cell background fill it only while it is still Empty.
					if(m_Cell != null)
					{
						m_Cell.BackColor = GetColorByIndex((int)val);
					}
					break;
				case IPROP.ipropCellPatternBackColor:
					if(m_Cell != null)
					{  
						if(m_Cell.BackColor == System.Drawing.Color.Empty)
							m_Cell.BackColor = GetColorByIndex((int)val);
					}
					break;
				case IPROP.ipropCellBGColor:
					if(m_Cell != null)
					{						
						if(m_Cell.BackColor == System.Drawing.Color.Empty)
							m_Cell.BackColor = GetColorByIndex((int)val);
					}
					break;
                #endregion    	
			}
			return RTFResCode.ecOK;
		}

		/// <summary>
		/// Copy all style information to the target
		/// </summary>
		void TransferStyleSheet()
		{
			int nEntryCount = m_styleEntries.Count;
			// Duplicate ids are renumbered above the highest id so that each entry maps to its own
			// target style: ids 0, 1, 1 give a highest id of 1, and the third entry becomes 2.
			int highestStyleID = -1;
			var i = 0;
			for (; i < nEntryCount; ++i)
			{
				StyleEntry se = (StyleEntry)m_styleEntries[i];
				if (se.m_id > highestStyleID)
					highestStyleID = se.m_id;
			}

			for (i = 0; i < nEntryCount; ++i)
			{
				StyleEntry se = (StyleEntry)m_styleEntries[i];
				for (int j = 0; j < i; ++j)
				{
					StyleEntry se2 = (StyleEntry)m_styleEntries[j];
					if (se.m_id == se2.m_id)
					{
						// Duplicate, so change one
						++highestStyleID;
						se.m_id = highestStyleID;
					}
				}
			}

			// Add them
			i = 0;
			for (; i < nEntryCount; ++i)
			{
				int destStyleIndex = i;
				StyleEntry se = (StyleEntry)m_styleEntries[i];
				// Without a target, the entry's own position is its index. Hashtable.Add throws if
				// an id is already mapped.
				if(m_target != null)
					m_target.ExternalMergeStyle(se.m_name, se.m_id, se.m_pap, out destStyleIndex);
				se.destStyleIndex = destStyleIndex;
				m_styleMap.Add(se.m_id, destStyleIndex);
			}

			// Find the normal style
			for(i = 0; i < m_styleEntries.Count; ++i)
				if(((StyleEntry)m_styleEntries[i]).m_id == 0)
					break;

			// The current style becomes the entry with id 0, or the first entry if there is none,
			// and its paragraph and character formatting become the current formatting. At least
			// one entry is needed.
			if(i == m_styleEntries.Count)
				m_curStyleEntryIndex = 0;
			else
				m_curStyleEntryIndex = i;
            ((StyleEntry)m_styleEntries[m_curStyleEntryIndex]).m_pap.CopyTo(m_pap);
            var chp = ((StyleEntry) m_styleEntries[m_curStyleEntryIndex]).m_pap.m_chp;
		    chp.CopyTo(m_chp);
		}

		/// <summary>
		/// Copy over a font table entry. This is the first step before using it in \f"xxx"; it is \f2 or whatever
		/// </summary>
		void TransferFontTable()
		{
			// Each font is merged into the target, and a returned -1 keeps the local position. The
			// two maps written here are the ones the font selection keywords read.
			int nEntryCount = m_fontTable.Count;
			for(var i = 0; i < nEntryCount; ++i)
			{
				int destFontIndex = i;
				FontInfo2 foe = (FontInfo2)m_fontTable[i];

				if(m_target != null)
				{
					m_target.ExternalMergeFont(foe, out destFontIndex);
				}

				if(destFontIndex == -1)
				{
					destFontIndex = i;
				}

			    m_fontMap[foe.m_id.ToString()] = destFontIndex.ToString();
				m_ownerFontMap[foe.m_id] = i;
			}
		}

		/// <summary>
		/// Copy over color tabl entries
		/// </summary>
		void TransferColorTable()
		{
			// Color index i maps to the target's merged index, or to i when the target returns -1;
			// an index that is already mapped keeps its first value.
			int nEntryCount = m_colorTable.Count;
			for (var i = 0; i < nEntryCount; ++i)
			{
				int destStyleIndex = i;
				Color col = (Color)m_colorTable[i];
				if (m_target != null)
					m_target.ExternalMergeColor(col, out destStyleIndex);
				if (destStyleIndex == -1)
					destStyleIndex = i;

				if(!m_colorMap.ContainsKey(((short)i)))
					m_colorMap.Add((short)i, (short)destStyleIndex);
			}
		}

		/// <summary>
		/// Delivers what a closing destination collected; ecPopRtfState calls it with the
		/// destination being left.
		/// </summary>
		RTFResCode ecEndGroupAction(RDS rds)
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
					// The picture is sent with fSpec set to 1 along with the current formats, and
					// fSpec then goes back to 0.
					BeforeOutput();
					{
						var i = m_target;
						if(i != null)
						{
							System.Drawing.Image img = ConvertPictInfoToImage(m_floatingPict);
							m_chp.fSpec = 1;
							m_target.SyncCharFormat(m_chp);
							m_target.SyncParaFormat(m_pap);
							m_target.InsertPicture(img, m_floatingPict);

							if(img != null)
							{
								// A PNG image was read straight from this stream, which GDI+ needs
								// to stay open, so that stream is kept; the streams of other types
								// are disposed.
								if(m_floatingPict.pictType != PictureInfo.PictureType.PNG)
									m_floatingPict.m_stream.Dispose();
								m_floatingPict.m_stream = null;
							}
							m_chp.fSpec = 0;
						}
					}
					m_floatingPict = null;
					break;
				
				case RDS.rdsField:
					// Leaving the field clears the hyperlink index set by its instruction.
					m_chp.hrefIndex = -1;
					break;

				case RDS.rdsFieldIntruction:
                    if (m_target != null)
                    {
                        // The instruction is split at the first space. For HYPERLINK, the rest,
                        // trimmed of spaces and quotes, becomes the link, so HYPERLINK "target"
                        // gives target. The buffer is reset only when a target exists.
                        var fieldParts = m_fieldInstruction.ToString().Trim().Split(new[] {' '}, 2);
                        if (fieldParts.Length == 2 && fieldParts[0] == "HYPERLINK")
                        {
                            var link = fieldParts[1].Trim().Trim('"').Trim();

                            if (!string.IsNullOrEmpty(link))
                            {
                                m_chp.hrefIndex = m_target.AddHyperlink(link);
                            }
                        }
                        m_fieldInstruction = new StringBuilder();
                    }
					break;

				case RDS.rdsPnTxtb:
					m_pap.m_bulletFormat.pntxtb = GetEncodingString(_pnTextbRawBytes);

					_pnTextbRawBytes.Clear();
					break;

				case RDS.rdsPnTxta:
					m_pap.m_bulletFormat.pntxta= GetEncodingString(_pnTextaRawBytes);

					_pnTextaRawBytes.Clear();
					break;

				case RDS.rdsPnText:
					m_pap.m_bulletFormat.pntext = GetEncodingString(_pnTextRawBytes);

					_pnTextRawBytes.Clear();
					break;

				default:
					break;
			}
			return RTFResCode.ecOK;
		}

		/// <summary>
		/// Rewinds the collected data and builds an image. EMF and WMF become metafiles, JPEG is
		/// re-encoded to PNG, PNG is read directly and a DIB gets a file header; other types give
		/// null.
		/// </summary>
		static System.Drawing.Image ConvertPictInfoToImage(PictureInfo pict)
		{
			switch (pict.pictType)
			{
				case PictureInfo.PictureType.EMF:
				case PictureInfo.PictureType.WMETAFILE:
					pict.m_stream.Seek(0, SeekOrigin.Begin);
					return CreateMetafile(pict);
				case PictureInfo.PictureType.JPEG:
				{
					pict.m_stream.Seek(0, SeekOrigin.Begin);
					var image = System.Drawing.Image.FromStream(CreateStreamFromStream(pict.m_stream));
					return image;
				}
				case PictureInfo.PictureType.PNG:
				{
					pict.m_stream.Seek(0, SeekOrigin.Begin);
					return System.Drawing.Image.FromStream(pict.m_stream);
				}
				case PictureInfo.PictureType.DIBITMAP:
				{
					pict.m_stream.Seek(0, SeekOrigin.Begin);
					return CreateBitmapFromDib(pict.m_stream);
				}
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static System.Drawing.Image CreateMetafile(PictureInfo pict)
		{
			try
			{
				// GDI+ errors from such metafiles give null, and the picture is then inserted
				// without an image.
				return new Metafile(pict.m_stream);
			}
			catch (System.Runtime.InteropServices.ExternalException /*e*/)
			{
				// This situation arrise when rtf comes with no logpen etc which result
				// in "A generic error occurred in GDI+" So we shouldn't be bothered here
				// and throw/show so, after all the other part of the image is there just we
				// are unable to show it.
				return null;
			}
		}

		/// <summary>
		/// Decodes an image and saves it as PNG into a new stream, which comes back positioned at
		/// its start. The decoded image is disposed here.
		/// </summary>
		static System.IO.Stream CreateStreamFromStream(Stream strm)
		{
			using (System.Drawing.Image image = System.Drawing.Image.FromStream(strm))
			{
				System.IO.Stream newStream = new MemoryStream();
				image.Save(newStream, System.Drawing.Imaging.ImageFormat.Png);
				newStream.Position = 0;
				return newStream;
			}
		}
	    
		static Bitmap CreateBitmapFromDib(Stream dib)
		{
			using (BinaryReader br = new BinaryReader(dib))
			{
				// The first four bytes are the DIB header size; a negative size, or one larger
				// than the data, gives null.
				var biSize = br.ReadInt32();
				if (biSize < 0 || biSize > dib.Length)
					return null;
				// A 14-byte file header is put in front: two fixed bytes, the total size, a
				// reserved zero and the pixel data offset. A header size of 40 with 1000 bytes of
				// DIB gives a total of 1054 and an offset of 54.
				var dibSize = (int) dib.Length - biSize;
				var newSize = 14 + biSize + dibSize;
				using (var newStream = new MemoryStream(newSize))
				using (var bw = new BinaryWriter(newStream))
				{
					bw.Write((byte)66);
					bw.Write((byte)77);
					bw.Write(newSize);
					bw.Write(0); //Unused
					bw.Write(14 + biSize); //bOffBits
					dib.Position = 0;
					byte[] buffer = new byte[dib.Length];
					dib.Read(buffer, 0, buffer.Length);
					bw.Write(buffer, 0, buffer.Length);
					newStream.Position = 0;
					// The bitmap is built from a PNG copy because the header stream is disposed
					// when this method returns; disposing the reader also closes the picture
					// stream.
					return new Bitmap(CreateStreamFromStream(newStream));
				}
			}
		}

		/// <summary>
		/// Opens a table on the target at its first table keyword, with fresh row and cell objects,
		/// and marks both formats dirty so they are sent again for the table's content.
		/// </summary>
		void CheckIfTableStarted()
		{
			if(!m_bTableStarted)
			{
				m_bTableStarted = true;
				m_Row = new SplitTableRow();					
				m_Cell = new ReportTableCell();
				m_target.ExternalTableStart();
				SetPapDirty();
				SetChpDirty();
			}
		}

		/// <summary>
		/// Handles keywords that carry actions: binary and hex modes, skipping destinations and
		/// paragraph ends. Page breaks end the paragraph the same way, and unknown ids give
		/// ecBadTable.
		/// </summary>
		RTFResCode ecParseSpecialKeyword(ref RtfKeywords.RtfKeyword keywordItem)
		{
			// While skipping a destination only \bin is honoured
			if (m_destinationState == RDS.rdsSkip && keywordItem.Id != IPROP.ipfnBin)
				return RTFResCode.ecOK;

			switch (keywordItem.Id)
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
					BeforeOutput();
					if(m_target != null)
					{
						m_target.SyncCharFormat(m_chp);
						m_target.SyncParaFormat(m_pap);
						m_target.ExternalEndParagraph();
					}
					break;

				case IPROP.ipfnEndOfParagraph:
					BeforeOutput();
					if(m_target != null)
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

		/// <summary>
		/// Stores the components of the entry that ';' completes, using the parameters as given;
		/// unknown words are only logged.
		/// </summary>
		RTFResCode ecParseColorTableKeyword(string szKeyword, int param, bool fParam)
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
					// Ignore non-understood color table keywords
					break;
			}
			return RTFResCode.ecOK;
		}

		RTFResCode ecParseStyleSheetKeyword(string szKeyword, int param, bool fParam)
		{
			// The "s" keyword sets the entry's id. Other known keywords apply to the entry through
			// ecApplyStylePropChange, and unknown ignorable destinations are skipped.
			StyleEntry se = m_floatingStyle;
			if (szKeyword == "s")
				se.m_id = param;
			else
			{
				RtfKeywords.RtfKeyword cks = default(RtfKeywords.RtfKeyword);
				if (!RtfKeywords.Lookup(szKeyword, ref cks))
				{
					if (szKeyword[0] == '*')		// Ignore destinations I don't understand
					{
						m_destinationState = RDS.rdsSkip;
						m_fSkipDestIfUnk = true;
					}
					return RTFResCode.ecOK;
				}
				// Found a match - execute.
				m_fSkipDestIfUnk = false;		// If we got here, then we recognize this keyword.
				// Execute the corresponding action
				switch (cks.m_type)
				{
					// Only props supported
					case KeywordType.kwdProp:
						if (cks.m_bIsConst && !fParam)
						{
							param = cks.m_paramValue;
						}
						return ecApplyStylePropChange(cks.Id, param);
					
					case KeywordType.kwdChar:
						return ecParseChar(Convert.ToChar(cks.m_paramValue));
				
					case KeywordType.kwdCharW:
						return ecPrintChar(Convert.ToChar(cks.m_paramValue));

					case KeywordType.kwdDest:
						return ecChangeDest(cks.Id);
				
					case KeywordType.kwdSpec:
						return ecParseSpecialKeyword(ref cks);
				}
			}
			return RTFResCode.ecOK;
		}

		/// <summary>
		/// "f" starts a new entry at the end of m_fontTable and makes it current. The other
		/// keywords need a current entry and return ecMissignFontSelector without one.
		/// </summary>
		RTFResCode ecParseFontTableKeyword(string szKeyword, int param, bool fParam)
		{
			switch (szKeyword)
			{
				case "f":
				{
					FontInfo2 foe = new FontInfo2();
					foe.m_id = param;
					m_curFontEntryIndex = m_fontTable.Count;
					m_fontTable.Add(foe);
					m_curFontEntry = foe;
	
					_fontNameRawBytes.Clear();
					break;
				}

				// Font Families
				case "fnil":
					if(m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					m_curFontEntry.fontfamily = (int)FF.ffNil;
					break;
				case "froman":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					m_curFontEntry.fontfamily = (int)FF.ffRoman;
					break;
				case "fswiss":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					m_curFontEntry.fontfamily = (int)FF.ffSwiss;
					break;
				case "fmodern":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					m_curFontEntry.fontfamily = (int)FF.ffModern;
					break;
				case "fscript":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					m_curFontEntry.fontfamily = (int)FF.ffScript;
					break;
				case "fdecor":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					m_curFontEntry.fontfamily = (int)FF.ffDecor;
					break;
				case "ftech":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					m_curFontEntry.fontfamily = (int)FF.ffTech;
					break;
				case "fbidi":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					m_curFontEntry.fontfamily = (int)FF.ffBidi;
					break;

				// Character sets
				case "fcharset":
				case "charset":
					if (m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					m_curFontEntry.charSet = param;
					break;

				case "fprq":
					if(m_curFontEntry == null)
						return RTFResCode.ecMissignFontSelector;
					m_curFontEntry.pitch = param;
					break;
				default:
					Console.WriteLine("Unknown font table control word [{0}]", szKeyword);
					// ignore all unknown keywords in this destination (per spec)
					break;
			}
			return RTFResCode.ecOK;
		}

		/// <summary>
		/// Reads numbering keywords into the current paragraph's bullet format; the font keyword
		/// goes through the same two maps as font selection.
		/// </summary>
		RTFResCode ecParsePnKeyword(string szKeyword, int param, bool fParam)
		{
			switch (szKeyword)
			{
				case "pnlvlbody":
					m_pap.m_bulletFormat.pnlevel = 10;
					SetPapDirty();						
					break;
				case "pnlvlcont":
					m_pap.m_bulletFormat.pnlevel = 0;
					SetPapDirty();
					break;
				case "pnlvlblt":
					m_pap.m_bulletFormat.pnlevel = 11;
					SetPapDirty();						
					break;
				case "pnlvl":
					m_pap.m_bulletFormat.pnlevel = param;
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

				case "pnf":
					if (!m_ownerFontMap.ContainsKey(param))
						return RTFResCode.ecUnknownFontIndex;
					m_curFontEntryIndex = (int)m_ownerFontMap[param];
					if (!m_fontMap.ContainsKey(param.ToString()))
						return RTFResCode.ecUnknownFontIndex;
					m_pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16((string)m_fontMap[param.ToString()]);
					SetPapDirty();						
					break;
				case "pnfs":
					m_pap.m_bulletFormat.m_pn_chp.fontSizeH = (short)param;
					SetPapDirty();						
					break;

				case "pnordt":
				case "pnzodiac":
				case "pnzodiacd":
				case "pnzodiacl":
				case "pndbnum":
				case "pndbnumd":
				case "pndbnumk":
				case "pndbnuml":
				case "pndbnumt":
				case "pndecd":
				case "pnlcrm":
				case "pnucrm":
				case "pncard":
				case "pndec":
				case "pnucltr":
				case "pnlcltr":
				case "pnord":
				case "pngbnumd":
				case "pngbnumk":
				case "pngbnuml":
				case "pngbnum":
				case "pnganada":
				case "pnchosung":
					m_pap.m_bulletFormat.SetPnNumbering(szKeyword);
					SetPapDirty();
					break;
				
				default:
					break;
			}
			return RTFResCode.ecOK;
		}

		/// <summary>
		/// Font and size inside numbering text apply to the numbering characters rather than to the
		/// body text.
		/// </summary>
		RTFResCode ecParsePnTextKeyword(string szKeyword, int param, bool fParam)
		{
			switch (szKeyword)
			{
				case "f":
					if(!m_ownerFontMap.ContainsKey(param))
						return RTFResCode.ecUnknownFontIndex;
					m_curFontEntryIndex = (int)m_ownerFontMap[param];
					if (!m_fontMap.ContainsKey(param.ToString()))
						return RTFResCode.ecUnknownFontIndex;
					m_pap.m_bulletFormat.m_pn_chp.iFontIndex = Convert.ToInt16((string)m_fontMap[param.ToString()]);
					SetPapDirty();
					break;
				case "fs":
					m_pap.m_bulletFormat.m_pn_chp.fontSizeH = (short)param;
					SetPapDirty();
					break;
				default:
					break;
			}
			return RTFResCode.ecOK;
		}

		/// <summary>
		/// Each keyword here pairs by position with symPict_propid, and SYMPICT_KEYWORDCOUNT must
		/// equal the length of both arrays.
		/// </summary>
		private static string[] symPict = new string[] {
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

		private const int SYMPICT_KEYWORDCOUNT = 25; // Number of strings in array symPict


		static private IPROP[] symPict_propid = new IPROP[] {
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

		/// <summary>
		/// Picture format keywords record the type, and for metafiles the mapping mode from the
		/// parameter, then switch to hex mode so the data run that follows goes to BurstRead. Other
		/// keywords set size, scale and crop fields, and unknown ones are ignored.
		/// </summary>
		RTFResCode ecParsePicture(string szKeyword, int val, bool fParam)
		{
			for (int iBinSym = 0; iBinSym < SYMPICT_KEYWORDCOUNT; ++iBinSym)
			{
				if (szKeyword == symPict[iBinSym])
				{
					switch (symPict_propid[iBinSym])
					{
						case IPROP.ipropP_emf:
							m_floatingPict.pictType = PictureInfo.PictureType.EMF;
							m_floatingPict.mapMode = val;
							m_ris = RIS.risHex;
							break;
						case IPROP.ipropP_png:
                            m_floatingPict.pictType = PictureInfo.PictureType.PNG;
							m_ris = RIS.risHex;
							break;
						case IPROP.ipropP_jpeg:
							m_floatingPict.pictType = PictureInfo.PictureType.JPEG;
							m_ris = RIS.risHex;
							break;
						case IPROP.ipropP_macpict:
							m_floatingPict.pictType = PictureInfo.PictureType.MACPICT;
							m_ris = RIS.risHex;
							break;
						case IPROP.ipropP_pmmetafile:
							m_floatingPict.pictType = PictureInfo.PictureType.PMMETAFILE;
							m_floatingPict.mapMode = val;
							m_ris = RIS.risHex;
							break;
						case IPROP.ipropP_wmetafile:
							m_floatingPict.pictType = PictureInfo.PictureType.WMETAFILE;
							m_floatingPict.mapMode = val;
                            m_ris = RIS.risHex;
							break;
						case IPROP.ipropP_dibitmap:
							m_floatingPict.pictType = PictureInfo.PictureType.DIBITMAP;
                            m_ris = RIS.risHex;
							break;
						case IPROP.ipropP_wbitmap:
							m_floatingPict.pictType = PictureInfo.PictureType.WBITMAP;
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
							// Crop amounts are stored as given in the rectangle's fields: top in
							// Y, bottom in Height, right in Width and left in X.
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
							m_floatingPict.picBmp = (val != 0);
							break;
						case IPROP.ipropP_picbpp:
							m_floatingPict.bitsperpixelinmeta = (byte)val;
							break;
						case IPROP.ipropP_bin:
							m_ris = RIS.risHex;
							break;
					}
					return RTFResCode.ecOK;
				}
			}
			return RTFResCode.ecOK;
		}

		private RTFResCode ecParseListTableKeyword(string szKeyword, int param, bool fParam) 
		{
			return RTFResCode.ecOK;
		}

	    /// <summary>
	    /// Reads a run of hex encoded picture data from the input into the
	    /// current picture stream and advances the reading position.
	    /// </summary>
		RTFResCode BurstRead()
		{
			if(m_floatingPict.m_stream == null)
			{
				m_floatingPict.m_stream = new MemoryStream(); 
			}

			// For a string source the helper scans from the current position; for a stream source
			// it reads the stream directly and advances it.
			HexTransfer rpdt;
			if(m_dataStream != null)
				rpdt = new HexTransfer(m_dataStream, m_floatingPict.m_stream);
			else
				rpdt = new HexTransfer(m_dataStr, m_dataStrPos, m_floatingPict.m_stream);

			int bytesRead;
			// A run that consumes nothing, or that breaks off inside a pair, is an error.
			if(!rpdt.TransferHex(out bytesRead) || bytesRead <= 0)
				return RTFResCode.ecBurstReadError;

			// Update the reading position
			m_dataStrPos += bytesRead;

			return RTFResCode.ecOK;
		}

		// Fore 932 and 936, lead byte appears at range [81..fe]
		// For 932, single byte character like half width katakana appears in area [a1 .. df]
		// To cope with this, the situation requires currentFont which is too deep
		private bool IsLeadByte(char ch)
		{
			// Only fonts with multi-byte code pages have lead bytes; single-byte code pages and
			// the symbol and default charsets give false. For code page 932, bytes 0x81 to 0x9F
			// and 0xE0 to 0xFC are lead bytes; for the other multi-byte code pages every byte
			// counts as one. As a side effect this records the code page in _doubleBytesCodePage.
			if (m_chp.iFontIndex >= m_fontTable.Count)
				return false;
			var fontEntry = (FontInfo2)m_fontTable[m_chp.iFontIndex];
			var result = false;
			_doubleBytesCodePage = 0;
			switch (fontEntry.charSet)
			{
				case SYMBOL_CHARSET:
				case DEFAULT_CHARSET:
					result = false;
					break;
				default:
					int cp = GetCodePageFromCharSet(fontEntry.charSet);
					Encoding enc;
					try
					{
						enc = Encoding.GetEncoding(cp);
					}
					catch (ArgumentException)
					{
						enc = Encoding.GetEncoding(1252);
					}
					if(enc.IsSingleByte)
						return false;
					
					_doubleBytesCodePage = cp;
					if (cp == 932) // Shift JIS
					{
						if (ch < 0x81 || ch > 0x9f) // 0x81 <= ch
							result = ch >= 0xe0 && ch <= 0xfc;
						else
							result = true;
					}
					else
					{
						result = true;
					}
					break;
			}
			return result;
		}

        /// <summary>
        /// Out-of-range indices give Black instead of failing.
        /// </summary>
        private Color GetColorByIndex(int index)
        {
            if (index < m_colorTable.Count && index >= 0)
                return (Color)m_colorTable[index];
            return Color.Black;
        }
        #endregion

		/// <summary>
		/// Saved decoder state for an RTF group
		/// </summary>
		internal class RtfState
		{
			internal SectionProps m_sep;
			internal RDS m_destinationState;
			internal RIS m_internalState;
			internal int m_fontIndex;
			internal int m_unicodeSkipCharCount;
			internal int m_lang;
			internal bool m_righttoleft;
			internal CharacterProperties m_chp = new CharacterProperties();
			internal ParagraphProperties m_pap = new ParagraphProperties();
		}

		/// <summary>
		/// A style sheet entry
		/// </summary>
		internal class StyleEntry
		{
			/// <summary>
			/// Target style index assigned by TransferStyleSheet.
			/// </summary>
			public int destStyleIndex;
			public int m_id;
			public string m_name;
			/// <summary>
			/// Style formatting; its character part lives in m_pap.m_chp.
			/// </summary>
			public ParagraphProperties m_pap = new ParagraphProperties();
		}

		/// <summary>
		/// Converts hex encoded data from the RTF source into raw bytes
		/// </summary>
		private class HexTransfer
		{
			private Stream m_dest;
			private Stream m_source;
			private string m_sourceStr;
			private int m_sourcePos;

			/// <summary>
			/// convTable maps each byte to its hex digit value, or to 0xFF for non-hex bytes; it is
			/// built once under the lock and shared by all instances.
			/// </summary>
			private static object convTable_access = new object();
			private static byte[] convTable = null;

			public HexTransfer(Stream source, Stream dest)
			{
				m_source = source;
				m_sourceStr = null;
				m_dest = dest;
			}

			public HexTransfer(string sourceStr, int sourcePos, Stream dest)
			{
				m_source = null;
				m_sourceStr = sourceStr;
				m_sourcePos = sourcePos;
				m_dest = dest;
			}

			private static void InitializeConversionTable()
			{
				convTable = new byte[256];
				for (int i = 0; i < 256; i++)
					convTable[i] = 0xFF;
				for (int i = '0'; i <= '9'; i++)
					convTable[i] = (byte)(i - '0');
				for (int i = 'a'; i <= 'f'; i++)
					convTable[i] = (byte)(i - 'a' + 10);
				for (int i = 'A'; i <= 'F'; i++)
					convTable[i] = (byte)(i - 'A' + 10);
			}

			public bool TransferHex()
			{
				int bytesRead;
				if (m_source == null)
					return TransferHexString(out bytesRead);
				return TransferHexStream(out bytesRead);
			}

			public bool TransferHex(out int bytesRead)
			{
				if (m_source == null)
					return TransferHexString(out bytesRead);
				return TransferHexStream(out bytesRead);
			}

			/// <summary>
			/// Converts hex digit pairs from the string, skipping tab, CR, LF and space between
			/// pairs, until a non-hex char, which is left unread. bytesRead is the number of chars
			/// consumed: "4a 0F}" writes two bytes and consumes 5. Returns false when a pair is cut
			/// short.
			/// </summary>
			public bool TransferHexString(out int bytesRead)
			{
				lock (convTable_access)
				{
					if (convTable == null)
						InitializeConversionTable();
				}
				bytesRead = 0;
				int startPos = m_sourcePos;
				while (m_sourcePos < m_sourceStr.Length)
				{
					byte ch = (byte)m_sourceStr[m_sourcePos++];
					byte value = convTable[ch];
					if (value == 0xFF)
					{
						if (ch == 9 || ch == 13 || ch == 10 || ch == 32)
							continue;
						m_sourcePos--;
						break;
					}
					value <<= 4;
					if (m_sourcePos >= m_sourceStr.Length)
						return false;
					ch = (byte)m_sourceStr[m_sourcePos++];
					int low = convTable[ch];
					if (low == 0xFF)
						return false;
					value += (byte)low;
					m_dest.WriteByte(value);
				}
				bytesRead = m_sourcePos - startPos;
				return true;
			}

			/// <summary>
			/// Does the same conversion on the stream, which may also have CR or LF between the two
			/// digits of a pair. A '}' right after a single digit ends the run, writes that digit's
			/// value alone and is left unread.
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
					byte ch = (byte)m_source.ReadByte();
					bytesRead++;
					byte value = convTable[ch];
					if (value == 0xFF)
					{
						if (ch == 9 || ch == 13 || ch == 10 || ch == 32)
							continue;
						// The count excludes the non-hex char, which is put back for the caller.
						bytesRead--;
						m_source.Seek(-1, SeekOrigin.Current);
						break;
					}
					ch = (byte)m_source.ReadByte();
					while (ch == 13 || ch == 10)
						ch = (byte)m_source.ReadByte();
					if (ch == '}')
					{
						m_source.Seek(-1, SeekOrigin.Current);
						m_dest.WriteByte(value);
						return true;
					}
					bytesRead++;
					int low = convTable[ch];
					if (low == 0xFF)
					{
						bytesRead--;
						return false;
					}
					value <<= 4;
					value += (byte)low;
					m_dest.WriteByte(value);
				}
				return true;
			}
		}
    }
}
