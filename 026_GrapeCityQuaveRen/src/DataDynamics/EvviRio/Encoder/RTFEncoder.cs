using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Collections;
using DataDynamics.EvviRio.Decoder;
using DataDynamics.Shared;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document.Section;

namespace DataDynamics.EvviRio.Encoder
{
	/// <summary>
	/// All the RTF encoding code (RichText -> RTF text) lives in this class.
	/// </summary>
	internal sealed class RTFEncoder
	{
        #region members
		/// <summary>
		/// Document being encoded; replaced on each Encode call and read by every writer method.
		/// </summary>
		RichText m_doc;
		/// <summary>
		/// Buffer that all markup is appended to; a fresh one is created per Encode call.
		/// </summary>
		StringBuilder m_output;
		/// <summary>
		/// Characters appended since the last PrettyLine; PrettyLine sets it back to zero.
		/// </summary>
		int m_charsOnLine;
		/// <summary>
		/// When false, PrettyTab and PrettyLine write nothing, so the markup has no layout
		/// whitespace.
		/// </summary>
		bool m_bOutputFormatted;
		/// <summary>
		/// Right edge, in twips, of the cell whose \cellx is being written; HTML tables add each
		/// cell's width to it, and InitializeRowDefaults sets it back to 0 after each row.
		/// </summary>
		int _cellx;
		int _rowH;
		int _trgapH;
		/// <summary>
		/// Vertical-merge grid indexed [row, column]: MERGECELL marks the top cell of a row span,
		/// FAKECELL marks cells it covers, and NORMALCELL (the default 0) marks the rest.
		/// </summary>
		int[,] _rowColspans;
		/// <summary>
		/// True between the start-table and end-table markers; while set, each new paragraph gets
		/// \intbl and pictures are looked up through the current cell.
		/// </summary>
		bool m_inTable;
		/// <summary>
		/// Kind and position of the last tab stop written by WriteParagraphDiff; a tab character in
		/// a paragraph with no tab stops of its own writes this stop again before \tab.
		/// </summary>
		byte? _lastTabKind;
		short? _lastTabPosition;
		/// <summary>
		/// The start-table marker pushes two entries and the end-table marker pops one, leaving a
		/// count of 1; the last run of that paragraph then pops the last entry instead of writing
		/// \par.
		/// </summary>
		private readonly Stack tblStack = new Stack();

		/// <summary>
		/// Converts inch values to twips, e.g. 0.25 in * 1440 = 360 twips.
		/// </summary>
		private const float TWIPS_PER_INCH = 1440.0f;
		private const int TWIPS_PER_POINT = 20;
		/// <summary>
		/// 288 twips is 0.2 inch; only rows taller than this get an explicit \trrh.
		/// </summary>
		private const int DEFAULT_ROW_H = 288;
		private const int DEFAULT_CELLMARGINS_TL	= 0;
		/// <summary>
		/// Right cell padding used when the source padding is zero or negative, in twips.
		/// </summary>
		private const int DEFAULT_CELLMARGINS_R	= 115;
		private const int FAKECELL = -1;
		private const int MERGECELL = 1;
		private const int NORMALCELL = 0;

		const int MaxRtfLineLength = 255;
        #endregion

        #region Stubs which call member StringBuilder

		/// <summary>
		/// Every markup string goes through here so the line counter stays in step with the buffer.
		/// </summary>
		void Output( string str )
		{
			m_output.Append( str );
			m_charsOnLine += str.Length;
		}

		void Output( char ch )
		{
			m_output.Append( ch );
			m_charsOnLine += 1;
		}

		/// <summary>
		/// Indents one table entry in formatted mode; the count is added only after the tabs are
		/// written.
		/// </summary>
		void PrettyTab( int tabCount )
		{
			if( !m_bOutputFormatted )
				return;
			for( int i = 0; i < tabCount; i++ )
				m_output.Append( "\t" );
			m_charsOnLine += tabCount;
		}

		/// <summary>
		/// Line breaks in RTF markup are ignored by readers, so this changes layout only, not
		/// document content.
		/// </summary>
		void PrettyLine()
		{
			if( !m_bOutputFormatted )
				return;
			m_output.Append( "\r\n" );
			m_charsOnLine = 0;
		}
        #endregion

		/// <summary>
		/// Encode a RichText object, and write the encoded text
		/// to a string.
		/// </summary>
		/// <param name="str">string to write encoded text to</param>
		/// <param name="doc">RichText object to encode</param>
		public void Encode(out string str,RichText doc)
		{
			// The buffer and line counter are reset, so one encoder can be used again; the order
			// header, tables, close matters because WriteRTFTables also writes the stylesheet and
			// all content inside the outer group.
			m_doc = doc;
			m_output = new StringBuilder();
			m_charsOnLine = 0;
			WriteRTFHeader();
			WriteRTFTables();
			CloseRTFHeader();
			str = m_output.ToString();
		}

		/// <summary>
		/// Encode a RichText object, and write the encoded text
		/// to a Stream.
		/// </summary>
		/// <param name="dataStream">Stream to write encoded text to</param>
		/// <param name="doc">RichText object to encode</param>
		
		

        public void Encode(Stream dataStream, RichText doc)
		{
			// Builds the markup exactly as the string overload does, then writes it as one byte
			// per char.
			m_doc = doc;
			m_output = new StringBuilder();
			m_charsOnLine = 0;
			WriteRTFHeader();
			WriteRTFTables();
			CloseRTFHeader();
			string tmp = m_output.ToString();
			byte[] bytes = new byte[tmp.Length];
			for ( int i = 0; i < tmp.Length; i++ )
				bytes[i] = (byte)(tmp[i] & 0xFF);
			dataStream.Write( bytes, 0, bytes.Length );
		}

		/// <summary>
		/// Writes the font table and, when the document has at least one font, the color table,
		/// then the stylesheet and the content; the color table is skipped in the zero-font branch.
		/// </summary>
		private void WriteRTFTables()
		{
			int i,fontCount;
			FontEntry pFontEntry;

			Output( "{\\fonttbl" );
			PrettyLine();

			fontCount = m_doc.FontCount;
			// A single \f0 Arial entry is written so that the \f0 references later in the markup
			// still resolve to a font.
			if ( fontCount == 0 ) // Add in dummy font table
			{
				PrettyTab(1);
				Output( "{\\f" + String.Format( CultureInfo.InvariantCulture, "{0}", 0 ) );
				Output( "\\froman Arial;}" );
				Output("}");
				PrettyLine();
			}
			else
			{
				for( i = 0; i < fontCount; i++ )
				{
					pFontEntry = m_doc.GetFont( i );
					PrettyTab( 1 );
					Output( "{\\f" + String.Format( CultureInfo.InvariantCulture, "{0}", i ) );

					string szFont = null;
					// Maps the family number to an RTF family keyword; 2 and 4 both give \fswiss,
					// and other values write no family keyword.
					switch( pFontEntry.fontfamily )
					{
						case 0: szFont = "\\fnil";	break; 
						case 1: szFont = "\\froman";	break; 
						case 2: szFont = "\\fswiss";	break; 
						case 3: szFont = "\\fmodern";	break; 
						case 4: szFont = "\\fswiss";	break; 
						case 5: szFont = "\\fdecor";	break; 
						case 6: szFont = "\\ftech";	break; 
						case 7: szFont = "\\fbidi";	break; 
					}

					if ( szFont != null )
						Output( szFont );

					Output( "\\fcharset" + pFontEntry.charSet.ToString((CultureInfo.InvariantCulture)) );
					Output( " " );

					// For charset 128 each face-name character is encoded with code page 932;
					// other fonts use the code page the document reports for this font index.
					if ( pFontEntry.charSet == 128 ) // shift jis
					{
						int nLength = pFontEntry.m_faceName.Length;
						for( int iCount = 0; iCount < nLength; iCount++ )
						{
							char ch = pFontEntry.m_faceName[ iCount ];
							OutputString( ch, 932 ); // use shift jis 'codepage'
						}
					}
					else
					{
						int faceCodePage = m_doc.GetCodePage( i );
						// Face names go through OutputString so braces and backslashes are escaped
						// and characters above 255 become byte or Unicode escapes.
						foreach( char faceChar in pFontEntry.m_faceName )
							OutputString( faceChar, faceCodePage );
					}

					Output( ";}" );
					PrettyLine();
				}
				Output("}");
				PrettyLine();

				// Write the color table
				int colorCount = m_doc.ColorCount;
				if( colorCount != 0 )
				{
					Output("{\\colortbl");
					PrettyLine();
					for( int j=0; j < colorCount; j++ )
					{
						PrettyTab(1);
						Color color = m_doc.GetColor( j );
						// A stored color of exactly (1,1,1) is written as 0,0,0; GetColorIndex
						// still compares against the stored value, so index lookups are
						// unaffected.
						if( color == Color.FromArgb(1,1,1) )
							color = Color.Black;
						// Each entry is "\redR\greenG\blueB;", and its position in this list is
						// the index used by \cf, \cb, \clcbpat and \brdrcf.
						Output( "\\red" + color.R.ToString((CultureInfo.InvariantCulture)) );
						Output( "\\green" + color.G.ToString((CultureInfo.InvariantCulture)) );
						Output( "\\blue" + color.B.ToString((CultureInfo.InvariantCulture)) );
						Output( ";" );
						PrettyLine();
					}
					Output( "}" );
					PrettyLine();
				}
			}

			WriteStyleSheet();
			WriteContent();
		}

		/// <summary>
		/// Writes one group per style, holding its paragraph and character properties followed by
		/// its name; the fNoFlags updates here do not change what is written, since a space always
		/// precedes the name.
		/// </summary>
		private void WriteStyleSheet()
		{
			Output("{\\stylesheet");
			PrettyLine();
			int i;
			CharFormat chpBase;
			ParaFormat papBase;
			WpStyleSheet ss = m_doc.StyleSheet;

			for ( i = 0; i < m_doc.StyleSheet.Count; i++ )
			{
				WpStyle style;
				bool fNoFlags = true;

				style = ss[i];
				PrettyTab( 1 );
				Output( "{" );
				// Style 0 gets no \s keyword; every other entry is tagged with its own Id.
				if ( i != 0 )
				{
					Output( "\\s" + style.Id.ToString((CultureInfo.InvariantCulture)) );
				}

				papBase = style.ParagraphFormat;
				// Justification codes 0, 1, 2, 3 and 6 map to left, center, right, justified and
				// distributed; any other value writes nothing.
				switch ( papBase.jc )
				{
					case 0:	Output( "\\ql" ); break;
					case 1: Output( "\\qc" ); break;
					case 2: Output( "\\qr" ); break;
					case 3: Output( "\\qj" ); break;
					case 6: Output( "\\qd" ); break;
				}
				fNoFlags = true;

				if ( papBase.autospacealpha != 0 ) 
				{ 
					Output( "\\aspalpha" ); 
					fNoFlags = true;
				}	
				if ( papBase.autospacenum != 0 ) 
				{ 
					Output( "\\aspnum" ); 
					fNoFlags = true;
				}
				if ( papBase.dxaFirst != 0 ) 
				{ 
					Output( "\\fi" ); 
					Output( papBase.dxaFirst.ToString((CultureInfo.InvariantCulture)) ); 
					fNoFlags = false;
				}
				// Left and right indents are written even when they are zero.
				Output( "\\li" ); 
				Output( papBase.dxaLeft.ToString((CultureInfo.InvariantCulture)) ); 
				fNoFlags = false;
				Output( "\\ri" ); 
				Output( papBase.dxaRight.ToString((CultureInfo.InvariantCulture)) ); 
				fNoFlags = false;

				// tabDesc is read at the same index as dxTab, so the two lists must be the same
				// length; kind 4 writes a bar tab as \tb followed by the position, and the other
				// kinds write an optional alignment keyword followed by \tx.
				if ( papBase.dxTab != null && papBase.dxTab.Count != 0 ) 
				{ 
					int j;
                    byte desc;
					short position;
					for ( j = 0; j < papBase.dxTab.Count; j++ )
					{
						desc = papBase.tabDesc[j];
						position = (short)papBase.dxTab[j];
						switch( desc )
						{
							case 1:
								Output( "\\tqc" );
								Output( "\\tx" + position.ToString((CultureInfo.InvariantCulture)) );
								break;
							case 2:
								Output( "\\tqr" );
								Output( "\\tx" + position.ToString((CultureInfo.InvariantCulture)) );
								break;
							case 3:
								Output( "\\tqdec" );
								Output( "\\tx" + position.ToString((CultureInfo.InvariantCulture)) );
								break;
							case 4:
								Output( "\\tb" ); 
								Output( position.ToString((CultureInfo.InvariantCulture)) );
								break;
							case 0:
								Output( "\\tx" + position.ToString((CultureInfo.InvariantCulture)) );
								break;
						}
					}
					fNoFlags = false;
				}
  				if ( papBase.dyaAfter != 0 ) 
				{ 
					Output( "\\sa" );
					Output( papBase.dyaAfter.ToString((CultureInfo.InvariantCulture)) ); 
				}
				if ( papBase.dyaBefore != 0 ) 
				{ 
					Output( "\\sb" );
					Output( papBase.dyaBefore.ToString((CultureInfo.InvariantCulture)) ); 
				}
				// Only 1 and 0 write a widow-control keyword; any other value leaves it unset.
				if ( papBase.keeptogether == 1 )
				{ 
					Output( "\\widctlpar" ); 
					fNoFlags = true;
				} 
				else if ( papBase.keeptogether == 0 )
				{ 
					Output( "\\nowidctlpar" ); 
					fNoFlags = true;
				}
				if ( papBase.language != 0 )
				{
					Output( "\\lang" );
					Output( papBase.language.ToString((CultureInfo.InvariantCulture)) );
					fNoFlags = false;
				}
				// \slmult follows \sl only when the spacing is a multiple, so the \sl value is
				// then read as a multiplier rather than an exact height.
				if ( papBase.lineSpacing.dyaLine != 0 )
				{
					Output( "\\sl" );
					Output( papBase.lineSpacing.dyaLine.ToString((CultureInfo.InvariantCulture)) );
					fNoFlags = false;
					if( papBase.lineSpacing.fMultLinespace )
					{
						Output( "\\slmult" );
						fNoFlags = true;
					}
				}
				if ( papBase.nowordbreak )
				{
					Output( "\\nocwrap" );
					fNoFlags = true;
				}
				if ( papBase.nowordwrap )
				{
					Output( "\\nowwrap" );
					fNoFlags = true;
				}
				if ( papBase.overflowpunc )
				{
					Output( "\\nooverflow" );
					fNoFlags = true;
				}
				int pf = papBase.parfontAlignment;
				switch( pf )
				{
					case 0:
						Output( "\\faauto" );
						break;
					case 1:
						Output( "\\fahang" );
						break;
					case 2:
						Output( "\\facenter" );
						break;
					case 3:
						Output( "\\faroman" );
						break;
					case 4:
						Output( "\\favar" );
						break;
					case 5:
						Output( "\\fafixed" );
						break;
				}
				fNoFlags = true;

				// Direction is written only when it differs from the document's default direction.
				if ( papBase.righttoleft != m_doc.RightToLeft )
				{
					if( papBase.righttoleft )
						Output( "\\rtlpar" );
					else
						Output( "\\ltrpar" );
					fNoFlags = true;
				}

				chpBase = papBase.m_chp;
				if ( chpBase.backColor != 0 ) 
				{ 
					Output( "\\cb" );
					Output( chpBase.backColor.ToString((CultureInfo.InvariantCulture)) ); 
					fNoFlags = false;
				}
			    if ( chpBase.bBold )
				{
					Output( "\\b" );
					fNoFlags = true;
				}
				if ( chpBase.bCaps ) 
				{ 
					Output( "\\caps" ); 
					fNoFlags = true;
				}
				if ( chpBase.bHidden ) 
				{ 
					Output( "\\v" ); 
					fNoFlags = true;
				}
				if ( chpBase.bItalic ) 
				{ 
					Output( "\\i" ); 
					fNoFlags = true;
				}
				if ( chpBase.bProtect ) 
				{ 
					Output( "\\protect" ); 
					fNoFlags = true;
				}
				if ( chpBase.bStrike ) 
				{ 
					Output( "\\strike" ); 
					fNoFlags = true;
				}
				// Font size and font index are always written; fontSizeH is in half-points, as \fs
				// expects.
				Output( "\\fs" ); 
				Output( chpBase.fontSizeH.ToString((CultureInfo.InvariantCulture)) ); 
				fNoFlags = false;
				Output( "\\f" ); 
				Output( chpBase.iFontIndex.ToString((CultureInfo.InvariantCulture)) ); 
				fNoFlags = false;
				if( chpBase.fSpec == 0 )
				{
					var pict = chpBase.pict;
				}

				if ( chpBase.supersubscript != 0 ) 
				{ 
					if ( chpBase.supersubscript == 1 ) 
					{ 
						Output( "\\super" );
					}
					else if ( chpBase.supersubscript == 2 ) 
					{ 
						Output( "\\sub" ); 
					}
					fNoFlags = true;
				}

				if ( chpBase.textColor != 0 ) 
				{ 
					Output( "\\cf" );
					Output( chpBase.textColor.ToString((CultureInfo.InvariantCulture)) ); 
					fNoFlags = false;
				}
				if ( chpBase.underlineStyle != 0 ) 
				{ 
					switch( chpBase.underlineStyle )
					{
						case 0:	Output( "\\ulnone" ); break;
						case 1:	Output( "\\ul" ); break;
						case 2:	Output( "\\ulw" ); break;
						case 3:	Output( "\\uldb" ); break;
						case 4:	Output( "\\uld" ); break;
						case 5:	Output( "\\ulhair" ); break;
						case 6:	Output( "\\ulth" ); break;
						case 7:	Output( "\\uldash" ); break;
						case 9:	Output( "\\uldashd" ); break;
						case 10: Output( "\\uldashdd" ); break;
						case 11: Output( "\\ulwave" ); break;
					}
					fNoFlags = true;

				}
				// A negative offset is written as \dn with its magnitude, e.g. vPosition -6 gives
				// \dn6.
				if ( chpBase.vPosition != 0 )
				{
					if ( chpBase.vPosition > 0 ) 
					{ 
						Output( "\\up" ); 
						Output( chpBase.vPosition.ToString((CultureInfo.InvariantCulture)) ); 
					}
					else 
					{ 
						Output( "\\dn" );
						pf = -chpBase.vPosition;
						Output( pf.ToString((CultureInfo.InvariantCulture)) ); 
					}
				}

				// A style with a parent records the parent's Id and sets style 0 as the style for
				// the next paragraph.
				if ( style.HasParent() ) 
				{ 
					Output( "\\sbasedon" );
					Output( style.m_baseID.ToString((CultureInfo.InvariantCulture)) );
					Output( " \\snext0" ); 
					fNoFlags = false;
				}
				// The output before the style name always ends in a control word, so a space always
				// separates the name.
				Output( " " ); 
				Output(style.m_name);
				Output( ";}" );
				PrettyLine();
			}
			Output( "}" );
			PrettyLine();
		}

		/// <summary>
		/// Writes every paragraph in order. Empty paragraphs become bare \pard...\par pairs; other
		/// paragraphs reset formatting, write bullet and paragraph properties, then write each text
		/// run in its own group with a character-format diff, translating marker and special
		/// characters as it goes.
		/// </summary>
		private void WriteContent()
		{
			WPTable table = null;
			WPTableRow row = null;
			WPTableCell cell = null;
			// Table position counters: rowIndex is reset at the end-table marker, cellIndex at
			// each end-row marker.
			int rowIndex = 0;
			int cellIndex = 0;

			int pCount = m_doc.ParagraphCount;

			// Tab memory is cleared so a tab stop from an earlier Encode call cannot appear in
			// this document.
			_lastTabKind = null;
			_lastTabPosition = null;

			for( int i = 0; i < pCount; i++ )
			{
				bool fNoFlags = true;

				RichText.ParaFormatDiff paraDiff = m_doc.GetParagraphFormatDiff(i);
				RichText.TextRunDiff textRun = m_doc.GetTextRunDiff(i);

				if( textRun == null )
				{
					// A paragraph without runs is written as an empty paragraph, except the last
					// one, which writes nothing; its paragraph diff is written only when it
					// carries numbering.
					if( i < ( pCount - 1 ) )
					{
						Output( @"\pard" );
						WriteBullet(paraDiff);
						if( paraDiff.ParaFormat.m_bulletFormat.pn )
							WriteParagraphDiff( paraDiff, ref fNoFlags );
						Output( @"\par" );
					}
					continue;
				}

				// \pard\plain resets paragraph and character properties, so the diffs written next
				// start from RTF defaults.
				Output( "\\pard\\plain" );

				WriteBullet(paraDiff);

				if( m_inTable )
				{
					Output( "\\intbl" );
				}

				PrettyLine();

				WriteParagraphDiff( paraDiff, ref fNoFlags );
				// Writes the paragraph's full base character format after the diff, so readers
				// that ignore the style still show the intended look.
				WriteParagraphStyleForOldReaders( paraDiff, ref fNoFlags );

				for( int iTextRunsCount = 0; iTextRunsCount < textRun.Count; iTextRunsCount++ )
				{
					string str = textRun.GetText(iTextRunsCount);

					// A group is opened only for non-empty text, matching the close after the run;
					// a null str is treated as having no characters.
					if ( !string.IsNullOrEmpty(str) )
					{
						Output( "{" );
						fNoFlags = true;
					}

					PrettyLine();

					RichText.CharFormatDiff charDiff = textRun.GetFormatDiff(iTextRunsCount);
					// The run's font index selects the code page used to encode its characters
					// above 255.
					int codePage = m_doc.GetCodePage(charDiff.CharFormat.iFontIndex);

					// Only runs with a non-negative hyperlink index are wrapped in a HYPERLINK
					// field.
					if( charDiff.CharFormat.hrefIndex >= 0 )
					{
						// Backslashes and braces in the URL are escaped; the field and result groups
						// opened here are closed with "}}" after the run.
						string url = m_doc.GetHyperlink(charDiff.CharFormat.hrefIndex);
						if( url != null )
							url = url.Replace("\\", "\\\\").Replace("{", "\\{").Replace("}", "\\}");
						Output(String.Format("{{\\field{{\\*\\fldinst HYPERLINK \"{0}\"}}{{\\fldrslt", url));
					}
				
					// Ends with an \f keyword and clears fNoFlags, so the first plain character of
					// the run is preceded by a space.
					WriteCharFormatDiff( charDiff, ref fNoFlags );

					PrettyLine();

					for( int iPos=0, iPosCount = str == null ? 0 : str.Length; iPos < iPosCount; iPos++ )
					{
						char ch = str[iPos];
						switch( ch )
						{
							// Start-table marker; the table is fetched by paragraph index and its
							// vertical-merge grid is built before any row is written.
							case '\u0001': // start table character
								m_inTable = true;
								tblStack.Push("true");
								tblStack.Push("true");
								table = textRun.GetTable(i);
								if( table != null )
									InitializeRowColumnCount(table);
								break;
							// New-row marker: writes the \trowd row and cell definitions, then
							// opens a group for the row's content; the continue on a null row
							// skips only this character.
							case '\u0002': // new row character
								if (table != null && rowIndex >= 0 && rowIndex < table.Rows.Count)
								{
									row = (WPTableRow)table.Rows[rowIndex];
									if (row == null)
										continue;
									Output( InitializeRowDefaults(table, row, rowIndex) );
									Output("\\intbl\\pard"); // possible that paragraph starts before the row marker
									WriteBullet(paraDiff);
									Output("{"); // RTF requires the { after the row info
									fNoFlags = true;
								}
								break;
							// New-cell marker: the run's character format is written again so each
							// cell starts with the run's formatting.
							case '\u0003': // new cell character
								if (row != null && cellIndex >= 0 && cellIndex < row.Cells.Count)
								{
									cell = (WPTableCell)row.Cells[cellIndex];
									if (cell == null)
										continue;
									WriteCharFormatDiff( charDiff, ref fNoFlags );
								}
								break;
							// End-cell marker: writes the cell's alignment (1 center, 2 right, 0
							// left, others nothing), then \cell, and moves to the next cell.
							case '\u0004': // end cell character
								if (cell == null)
									continue;
								if( (cell).TableCellInfo.jc == 1 )
									Output("\\qc");
								else if( (cell).TableCellInfo.jc == 2 )
									Output("\\qr");
								else if( (cell).TableCellInfo.jc == 0 )
									Output("\\ql");
	
								EndTableCell();
								cellIndex++;
								break;
							// End-row marker: closes the row group, writes the row and cell
							// definitions again just before \row, then advances to the next row
							// with cellIndex back at 0.
							case '\u0005': // end row character
								if (table != null && rowIndex >= 0 && rowIndex < table.Rows.Count)
								{
									row = (WPTableRow)table.Rows[rowIndex];
									if (row == null)
										continue;
									//Following line ensures that the current cell (by Word's lights) exists
									Output("}");
									Output("\\intbl\\pard"); // possible that paragraph starts before the row marker
									WriteBullet(paraDiff);
									Output("{"); // RTF requires the { after the row info
									Output( InitializeRowDefaults(table, row, rowIndex) );

									EndTableRow();
									Output("}");
									rowIndex++;
									cellIndex = 0;
								}
								break;
							// End-table marker: one stack entry is popped only when the count is
							// exactly 2, and an empty paragraph group is written after the table.
							case '\u0006': // end table character
								if( tblStack.Count == 2 )
									tblStack.Pop();
								Output( @"{\pard\par}" );
								m_inTable = false;
								rowIndex = 0;
								break;
							// Picture marker: outside a table the run supplies the picture; inside
							// a cell the document picture table is searched by the cell's position
							// plus the character offset, and the run's picture is used when that
							// search returns -1.
							case '\u0000': // PICT character
								if( m_inTable == false )
								{
									Size	crop;
									RichText.PictureTable.PictItem pi = textRun.GetPictureItem(iTextRunsCount, out crop );
									if( pi != null )
										WritePicture( pi );
								}
								else if( cell != null )
								{
									int i2 = m_doc.Pictures.GetPictureIndex(cell.CurrentPosition + iPos);
									RichText.PictureTable.PictItem pi;
									if( i2 == -1 ) // 'picture' is just in the RichText string, and not in the PictureTable
									{
										Size crop;
										pi = textRun.GetPictureItem(iTextRunsCount, out crop);
									}
									else
									{
										pi = m_doc.Pictures.GetItem(i2);
									}
									if( pi != null )
										WritePicture( pi );
								}
								break;
							// A newline inside a run becomes a line break within the same
							// paragraph, not a new paragraph.
							case '\n': // A line break inside a paragraph
								Output( "\\line" );
								fNoFlags = false;
								break;
							case '\t': // Tab character
								// When the paragraph sets no tab stops, the last stop written is
								// repeated before \tab, e.g. a previous centered stop at 2880
								// gives "\tqc\tx2880\tab".
								if( (paraDiff.OverridesTabs() == false) || ((paraDiff.ParaFormat.dxTab == null) || paraDiff.ParaFormat.dxTab.Count == 0) )
								{
									if( _lastTabKind != null && _lastTabPosition != null )
									{
										byte kind = (byte)_lastTabKind;
										short position = (short)_lastTabPosition;

										switch( kind )
										{
											case 1: Output( "\\tqc\\tx" + position.ToString((CultureInfo.InvariantCulture)) ); break;
											case 2: Output( "\\tqr\\tx" + position.ToString((CultureInfo.InvariantCulture)) ); break;
											case 3: Output( "\\tqdec\\tx" + position.ToString((CultureInfo.InvariantCulture)) ); break;
											case 4: Output( "\\tb"+ position.ToString((CultureInfo.InvariantCulture)) ); break;
											case 0: Output( "\\tx"+ position.ToString((CultureInfo.InvariantCulture)) ); break;
										}
									}
								}

								Output( "\\tab" );
								fNoFlags = false;
								break;
                            // The middle dot is written as the hex escape for byte B7 rather than
                            // as a raw character.
                            case '·': // This is used when writing list items
                                Output( "\\'B7" );
                                fNoFlags = false;
                                break;

							// Special characters.
							case '\x2014': // em-dash
								Output( "\\emdash" );
								fNoFlags = false;
								break;

							// Control word output leaves fNoFlags false, so a space is written
							// first to end the keyword, e.g. "\f0" then '5' becomes "\f0 5"
							// instead of "\f05".
							case '\a':
							case '\b':
							case '\x2022':
							default: // generate generic ANSI and Unicode characters
								if ( fNoFlags == false )
									Output(" ");
								OutputString( ch, codePage );
								fNoFlags = true;
								break;
						}
					}
					// Closes the \fldrslt group and the \field group opened for the hyperlink.
					if( charDiff.CharFormat.hrefIndex >= 0 )
					{
						Output("}}");
					}
					// Empty runs opened no group, so nothing is closed for them; the last
					// non-empty run of a paragraph ends it with \par, except when the stack count
					// is 1, which is consumed instead.
					if( !string.IsNullOrEmpty(str) )
					{
						//when a textrun which didn't contain "\r" and wasn't the last one
						if( iTextRunsCount == textRun.Count - 1 )
						{
							if( tblStack.Count != 1 )
								Output( "\\par" );
							else if( tblStack.Count == 1 )
								tblStack.Pop();
						}
						Output( "}" );
					}
				}
				PrettyLine();
			}
		}

		/// <summary>
		/// Writes the numbering text group {\pntext ...\tab} followed by the {\*\pn ...}
		/// definition, only when the paragraph has numbering; font index 0 on the numbering format
		/// means the paragraph's own font is used.
		/// </summary>
		internal void WriteBullet(RichText.ParaFormatDiff paraDiff)
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			ParaFormat paraFmt = paraDiff.ParaFormat;
			BulletFormat bullet = paraDiff.ParaFormat.m_bulletFormat;

			if( bullet.pn )
			{
				Output(@"{\pntext");

				if(bullet.m_pn_chp.iFontIndex == 0)
					Output( @"\f" + paraFmt.m_chp.iFontIndex.ToString((ci)) );
				else
					Output( @"\f" + bullet.m_pn_chp.iFontIndex.ToString(ci) );

				// An empty numbering text is written as the bullet byte B7.
				if( bullet.pntext.Length == 0 )
				{
					Output( @"\'B7" );
				}
				else
				{
					int codePage = m_doc.GetCodePage(bullet.m_pn_chp.iFontIndex);
					WriteString(bullet.pntext, codePage);
				}

				Output(@"\tab");
				Output("}");
				Output(@"{\*\pn");

				// Level 0 is a continuation, 1 to 9 are numbered levels, 10 is a body level
				// followed by its numbering-type keyword, and anything else is treated as a
				// bullet.
				int pnlvl = bullet.pnlevel;
				if( pnlvl == 0 ) // none
					Output( @"\pnlvlcont");
				else if( pnlvl >= 1 && pnlvl <= 9 )
					Output( @"\pnlvl" + pnlvl.ToString((ci)) );
				else if( pnlvl == 10 )
				{
					Output( @"\pnlvlbody" );
					Output( "\\" + bullet.GetPnNumberingString() );
				}
				else
					Output( @"\pnlvlblt" );
				
				if(bullet.m_pn_chp.iFontIndex == 0)
					Output( @"\pnf" + paraFmt.m_chp.iFontIndex.ToString((ci)) );
				else
					Output( @"\pnf" + bullet.m_pn_chp.iFontIndex.ToString(ci) );

				// The numbering font size is written only when set; \pnindent is always written.
				if( bullet.m_pn_chp.fontSizeH != 0 )
				{
					Output( @"\pnfs" + bullet.m_pn_chp.fontSizeH.ToString(ci) );
				}

				Output( @"\pnindent" + bullet.pnindent.ToString(ci) );

				// Start number and the text before and after the number are written only when this
				// paragraph overrides them; an empty after-text defaults to "." so numbers read as
				// "1.".
				if( paraDiff.OverridePnStart() )
				{
					Output( @"\pnstart" + bullet.pnstart.ToString(ci) );
				}

				if( paraDiff.OverridePnTxtb() ) 
				{
					Output( @"{\pntxtb" );
					if( bullet.pntxtb.Length == 0 )
					{
						Output( @"\'B7" );
					}
					else
					{
						int codePage = m_doc.GetCodePage(bullet.m_pn_chp.iFontIndex);
						WriteString(bullet.pntxtb, codePage);
					}
					Output("}");
				}

				if( paraDiff.OverridePnTxta() ) 
				{
					Output( @"{\pntxta" );
					if( bullet.pntxta.Length == 0 )
					{
						Output( @"." );
					}
					else
					{
						int codePage = m_doc.GetCodePage(bullet.m_pn_chp.iFontIndex);
						WriteString(bullet.pntxta, codePage);
					}
					Output("}");
				}

				Output( "}" );
			}
		}

		/// how to write bullets, if abcd, 1, 2, 3
		private void WriteString(string str, int codePage)
		{
			Output(" ");
			char[] chars = str.ToCharArray();
			for(int i = 0; i < chars.Length; i++)
			{
				int code = (int)chars[i];
				if(code < 256)
				{
					Output(string.Format(@"\'{0:x2}",(int)code));
				}
				else if(code >= 256)
				{
					Encoding encoding = System.Text.Encoding.GetEncoding(codePage);
					byte[] bytes = encoding.GetBytes(chars[i].ToString());
					foreach(byte bt in bytes)
					{
						Output(string.Format(@"\'{0:x2}", (int)bt));
					}
				}
			}
		}

		/// <summary>
		/// Writes the paragraph's character format in full rather than as a diff; since \plain came
		/// first, only active properties are written, with no off forms such as \b0.
		/// </summary>
		private void WriteParagraphStyleForOldReaders(RichText.ParaFormatDiff paraDiff, ref bool canPostFix)
		{
			// Write old school paragraph defaults, so when old readers view it, (e.g. Wordpad)
			// paragraphs will look the way they are supposed to.

			CharFormat charFormat = paraDiff.ParaFormat.m_chp;

			if ( charFormat.bBold )       { Output( @"\b" ); }
			if ( charFormat.bItalic )     { Output( @"\i" ); }
			if ( charFormat.backColor != 0 ) { Output( @"\cb" );  Output( charFormat.backColor.ToString((CultureInfo.InvariantCulture)) ); }
			if ( charFormat.bCaps )       { Output( @"\caps" ); }
			if ( charFormat.bHidden )     { Output( @"\v" ); }
			if ( charFormat.bProtect ) { Output( @"\protect" ); }
			if ( charFormat.bRMarkDel ) { Output( @"\deleted" ); }
			if ( charFormat.bStrike )     { Output( @"\strike" ); }

			if ( charFormat.supersubscript != 0 ) 
			{ 
				if ( charFormat.supersubscript == 1 ) { Output( @"\super" ); }
				else if ( charFormat.supersubscript == 2 ) { Output( @"\sub" ); }
			}

			if ( charFormat.textColor != 0 ) { Output( @"\cf" + charFormat.textColor.ToString((CultureInfo.InvariantCulture)) ); }
			if ( charFormat.underlineStyle != 0 )
			{
				switch( charFormat.underlineStyle )
				{
					case 1: Output( @"\ul" );		break;
					case 2: Output( @"\ulw" );	break;
					case 3: Output( @"\uldb" );	break;
					case 4: Output( @"\uld" );	break;
					case 5: Output( @"\ulhair" );	break;
					case 6: Output( @"\ulth" );	break;
					case 7: Output( @"\uldash" );	break;
					case 9: Output( @"\uldashd" );	break;
					case 10: Output( @"\uldashdd" );	break;
					case 11: Output( @"\ulwave" );	break;
					default: break;
				}
			}
			if ( charFormat.vPosition != 0 )
			{
				if ( charFormat.vPosition >= 0 ) { Output( @"\up" + charFormat.vPosition.ToString((CultureInfo.InvariantCulture))  ); }
				else { Output( @"\dn" + (-charFormat.vPosition).ToString((CultureInfo.InvariantCulture)) ); }
			}

			// Font and size are always written and end the sequence with a numeric keyword, so the
			// flag is cleared to force a space before text.
			Output( @"\f" + charFormat.iFontIndex.ToString((CultureInfo.InvariantCulture))  );
			Output( @"\fs" + charFormat.fontSizeH.ToString((CultureInfo.InvariantCulture)) );
			canPostFix = false;
		}

		/// <summary>
		/// Writes only the character properties the diff marks as overridden; bold, italic and
		/// strike write their off forms (\b0, \i0, \strike0) when overridden to false, while caps,
		/// hidden, protect and deleted write only their on forms.
		/// </summary>
		private void WriteCharFormatDiff(RichText.CharFormatDiff charDiff, ref bool canPostFix)
		{
			CharFormat charFormat = charDiff.CharFormat;

			// Write the paragraph's formatting
			if ( charDiff.OverridesBackColor() )
			{
				Output( @"\cb" + charFormat.backColor.ToString((CultureInfo.InvariantCulture)) );
				canPostFix = false;
			}
			if ( charDiff.OverridesBold() )
			{
				if ( charFormat.bBold ) { Output( "\\b" ); canPostFix = true; }
				else { Output( "\\b0" ); canPostFix = false; }
			}
			if ( charDiff.OverridesCaps() )
			{
				Output( "\\caps" );
				canPostFix = true;
			}
			if ( charDiff.OverridesHidden() )
			{
				Output( "\\v" );
				canPostFix = true;
			}
			if ( charDiff.OverridesItalic() )
			{
				if ( charFormat.bItalic ) { Output( "\\i" ); }
				else { Output( "\\i0" ); }
				canPostFix = true;
			}
			if ( charDiff.OverridesProtected() )
			{
				Output( "\\protect" );
				canPostFix = true;
			}
			if ( charDiff.OverridesRevisionMarkDel() )
			{
				Output( "\\deleted" );
				canPostFix = true;
			}
			if ( charDiff.OverridesStrike() )
			{
				if ( charFormat.bStrike ) { Output( "\\strike" ); }
				else { Output( "\\strike0" ); }
				canPostFix = true;
			}
			if ( charDiff.OverridesFontSize() )
			{
				Output( @"\fs" + charFormat.fontSizeH.ToString((CultureInfo.InvariantCulture)) );
				canPostFix = false;
			}
			if( charFormat.fSpec == 0 )
			{
				var pict = charFormat.pict;
			}
			// Values other than 1 and 2 write \nosupersub, so an override back to normal clears
			// both.
			if ( charDiff.OverridesSuperSubScript() )
			{
				if ( charFormat.supersubscript == 1 ) { Output( "\\super" ); }
				else if ( charFormat.supersubscript == 2 ) { Output( "\\sub" ); }
				else { Output( "\\nosupersub" ); }
				canPostFix = true;
			}
			if ( charDiff.OverridesTextColor() )
			{
				Output( @"\cf" + charFormat.textColor.ToString((CultureInfo.InvariantCulture)) );
				canPostFix = false;
			}
			if ( charDiff.OverridesUnderline() )
			{
				switch( charFormat.underlineStyle )
				{
					case 0: Output( "\\ulnone" );		break;
					case 1: Output( "\\ul" );			break;
					case 2: Output( "\\ulw" );		break;
					case 3: Output( "\\uldb" );		break;
					case 4: Output( "\\uld" );		break;
					case 5: Output( "\\ulhair" );		break;
					case 6: Output( "\\ulth" );		break;
					case 7: Output( "\\uldash" );		break;
					case 9: Output( "\\uldashd" );	break;
					case 10: Output( "\\uldashdd" ); break;
					case 11: Output( "\\ulwave" );	break;
					default: break;
				}
				canPostFix = true;
			}
			if ( charDiff.OverridesVPosition() )
			{
				if ( charFormat.vPosition >= 0 ) 
				{ 
					Output( "\\up" ); 
					Output( charFormat.vPosition.ToString((CultureInfo.InvariantCulture)) ); 
				}
				else 
				{ 
					Output( "\\dn" ); 
					Output( (-charFormat.vPosition).ToString((CultureInfo.InvariantCulture)) ); 
				}
			}
			// This line should be last.  Although font size does not need a restore,
			// for the other escape sequences to work correctly we need a control
			// word in between.  This restores that behavior.
			Output( "\\f" + charFormat.iFontIndex.ToString((CultureInfo.InvariantCulture)) );
			canPostFix = false;
		}

		/// <summary>
		/// Writes paragraph properties for a content paragraph; the \s keyword takes the Id of the
		/// style at styleIndex, so the index and the written number can differ. Indents and
		/// justification are always written; tabs, word break, wrap, overflow and direction only
		/// when the diff overrides them.
		/// </summary>
		private void WriteParagraphDiff(RichText.ParaFormatDiff paraDiff, ref bool canPostFix)
		{
			ParaFormat paraFormat = paraDiff.ParaFormat;

			Output( @"\s" + m_doc.StyleSheet[paraDiff.ParaFormat.styleIndex].Id.ToString((CultureInfo.InvariantCulture)) );
			canPostFix = false;
			if ( paraFormat.autospacealpha != 0 )
			{ 
				Output( @"\aspalpha" ); 
				canPostFix = true;
			}
			if ( paraFormat.autospacenum != 0 )
			{ 
				Output( @"\aspnum" ); 
				canPostFix = true;
			}
			if ( paraFormat.dxaFirst != 0 )
			{ 
				Output( @"\fi" + paraFormat.dxaFirst.ToString((CultureInfo.InvariantCulture)) ); 
				canPostFix = false;
			}
			Output( @"\li" + paraFormat.dxaLeft.ToString((CultureInfo.InvariantCulture)) ); 
			canPostFix = false;
			Output( @"\ri" + paraFormat.dxaRight.ToString((CultureInfo.InvariantCulture)) );
			canPostFix = false;

			// Each tab stop written is also recorded as the last tab, so the final stop of the
			// list is the one repeated for later tab characters.
			if ( paraDiff.OverridesTabs() && paraFormat.dxTab != null && paraFormat.dxTab.Count != 0 )
			{ 
				byte desc;
				short position;
				for ( int i=0; i < paraFormat.dxTab.Count; i++ )
				{
					desc = paraFormat.tabDesc[i];
					position = (short)paraFormat.dxTab[i];

					_lastTabKind = desc;
					_lastTabPosition = position;

					switch( desc )
					{
						case 1:
							Output( @"\tqc" );
							Output( @"\tx" + position.ToString((CultureInfo.InvariantCulture)) );
							break;
						case 2:
							Output( @"\tqr" );
							Output( @"\tx" + position.ToString((CultureInfo.InvariantCulture)) );
							break;
						case 3:
							Output( @"\tqdec" );
							Output( @"\tx" + position.ToString((CultureInfo.InvariantCulture)) );
							break;
						case 4:
							Output( @"\tb" + position.ToString((CultureInfo.InvariantCulture)) );
							break;
						case 0:
							Output( @"\tx" + position.ToString((CultureInfo.InvariantCulture)) );
							break;
					}
				}
				canPostFix = false;
			}
			if ( paraFormat.dyaAfter != 0 ) 
			{ 
				Output( @"\sa" + paraFormat.dyaAfter.ToString((CultureInfo.InvariantCulture)) ); 
			}
			if ( paraFormat.dyaBefore != 0 ) 
			{ 
				Output( @"\sb" + paraFormat.dyaBefore.ToString((CultureInfo.InvariantCulture)) ); 
			}
			switch( paraFormat.jc )
			{
				case 1: Output( @"\qc" ); break;
				case 2: Output( @"\qr" ); break;
				case 3: Output( @"\qj" ); break;
				case 6: Output( @"\qd" ); break;
				case 0: Output( @"\ql" ); break;
			}
			canPostFix = true;

			if ( paraFormat.keeptogether == 1 )
			{ 
				Output( @"\widctlpar" ); 
				canPostFix = true;
			} 
			else if ( paraFormat.keeptogether == 0 )
			{ 
				Output( @"\nowidctlpar" ); 
				canPostFix = true;
			}
			if ( paraFormat.language != 0 )
			{
				Output( @"\lang" + paraFormat.language.ToString((CultureInfo.InvariantCulture)) );
				canPostFix = false;
			}
			if ( paraFormat.lineSpacing.dyaLine != 0 )
			{
				Output( @"\sl" + paraFormat.lineSpacing.dyaLine.ToString((CultureInfo.InvariantCulture)) );
				canPostFix = false;
				if( paraFormat.lineSpacing.fMultLinespace )
				{
					Output( @"\slmult" );
					canPostFix = true;
				}
			}
			if ( paraDiff.OverridesWordBreak() )
			{
				Output( @"\nocwrap" );
				canPostFix = true;
			}
			if ( paraDiff.OverridesWordWrap() )
			{
				Output( @"\nowwrap" );
				canPostFix = true;
			}
			if ( paraDiff.OverridesOverflowPunc() )
			{
				Output( @"\nooverflow" );
				canPostFix = true;
			}
			switch( paraFormat.parfontAlignment )
			{
				case 0:
					Output( @"\faauto" );
					break;
				case 1:
					Output( @"\fahang" );
					break;
				case 2:
					Output( @"\facenter" );
					break;
				case 3:
					Output( @"\faroman" );
					break;
				case 4:
					Output( @"\favar" );
					break;
				case 5:
					Output( @"\fafixed" );
					break;
			}
			canPostFix = true;

			if ( paraDiff.OverridesRightToLeft() )
			{
				if( paraFormat.righttoleft )
					Output( @"\rtlpar" );
				else 
					Output( @"\ltrpar" );
				canPostFix = true;
			}
		}

		private void WriteRTFHeader()
		{
			// Opens the outer group that CloseRTFHeader closes; everything else is written between
			// the two.
			Output( @"{\rtf1" );
			PrettyLine();
		}

		private void CloseRTFHeader()
		{
			PrettyLine();
			Output( @"}" );
		}

		private void WritePicture(RichText.PictureTable.PictItem pictItem)
		{
			if (pictItem == null)
				return;
			WriteMetafileInfo(pictItem.Image, pictItem.Info);
		}

		/// <summary>
		/// Converts the image to Windows metafile bytes and writes a \pict group with scale, native
		/// size, goal size and map mode before the hex data; a failed conversion throws instead of
		/// writing an empty picture.
		/// </summary>
		private void WriteMetafileInfo(Image img, PictInfo pictInfo)
		{
			if (img == null)
				return;

			byte[] data = MetafileSaver.UnmanagedWmfFromImage(img, 8);
			if (data == null)
				throw new ApplicationException("Error getting metafile image to bytes.");

			Output(@"{\pict");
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

		/// <summary>generates metafile data.
		/// consumes input-bytes to data-stream.
		/// write metadata as 2-hexa digit,
		/// max data length per line = 64*2 (hexa)</summary>
		/// <example>00 11 22 33 44 55 66 77 88 99 AA BB CC DD EE FF</example>
		private void GenMetafileData(byte[] data)
		{
			if (data==null)
				throw new ArgumentNullException("data");
			if (data.Length==0)
				throw new ArgumentException("data length is <= 0");

			StringBuilder sb = new StringBuilder(256+1);
			int length = data.Length;
			int k = 0;
			for (int i=0; i<length; i+=64) {
				for (int j=0; j<64 && (i+j)<length; j++) {
					sb.AppendFormat("{0:X2}", data[k++]);
				}
				Output(sb.ToString());
				sb.Length = 0;
			}
		}

		/// <summary>
		/// Returns the \trowd row definition followed by one cell definition per cell, or a single
		/// space for an invisible row; must be called after InitializeRowColumnCount so the merge
		/// grid covers this table.
		/// </summary>
		private string InitializeRowDefaults(WPTable table, WPTableRow row, int rowIndex)
		{
			if (row.Visible == false)
				return " ";

			StringBuilder defaults = new StringBuilder();
			// These defaults define the margins inside the cell, and row start position
			defaults.Append(WriteRow(table, row));
			// Now write all the cells inside the row
			for( int counter = row.Cells.Count, i=0; i < counter; i++ )
			{
				WPTableCell cell = (WPTableCell )row.Cells[i];
				// A hidden cell is taken to be covered by a vertical merge: the cell that starts
				// the merge in the same column is found above and its properties are written with
				// the merge flag; if none is found, no further cells are written for this row.
				bool isFake = !((ITableCell)cell).Visible;
				if (isFake)
				{
					int curRowIndex = GetMergeCellRowIndex(rowIndex, i);
					if (curRowIndex == -1)
						break;

					ITableCell ct = table.Rows[curRowIndex].Cells[i];
					if (ct == null)
						break;
					defaults.Append(WriteCell(table, ct, rowIndex, i, isFake));
					ct = null;
				}
				else
					defaults.Append(WriteCell(table, cell, rowIndex, i, isFake));
			}

			// Resets the cumulative edge so the next row's first HTML cell starts from the left
			// edge again.
			_cellx = 0;
			return defaults.ToString();
		}

		private string WriteRow(WPTable table, WPTableRow row)
		{
			StringBuilder rowDefaults = new StringBuilder();

			// These are around the cell margins (top-left & bottom-right)
			rowDefaults.Append(@"\trowd");

			// Padding in inches becomes twips, e.g. 0.1 in gives 144; zero or negative values fall
			// back to the defaults, 0 for top and left and 115 for right, while bottom keeps its
			// value and is written only when positive.
			int paddingTop = (int)(row.CellPadding.Top.Value * TWIPS_PER_INCH);
			if (paddingTop <= 0)
				paddingTop = DEFAULT_CELLMARGINS_TL;
			int paddingLeft = (int)(row.CellPadding.Left.Value * TWIPS_PER_INCH);
			if (paddingLeft <= 0)
				paddingLeft = DEFAULT_CELLMARGINS_TL;
			int paddingRight = (int)(row.CellPadding.Right.Value * TWIPS_PER_INCH);
			if (paddingRight <= 0)
				paddingRight = DEFAULT_CELLMARGINS_R;
			int paddingBottom = (int)(row.CellPadding.Bottom.Value * TWIPS_PER_INCH);

			_trgapH = (paddingLeft + paddingRight) / 2;
			// \trgaph"x" is in twips (world units)
			rowDefaults.Append(@"\trgaph").Append(row.TableRowInfo.m_columnGap);
			// Each row should be on one page
			rowDefaults.Append(@"\trkeep");

			// If the row.height is greater than the default (0.2 in.), we need to specify
			// the actual height (doesn't work right otherwise).  This does not seem to be specifiable
			// in the cell properties.
			_rowH = (int)(row.Height * TWIPS_PER_INCH);
			// E.g. a 0.5 in row gives 720 twips, which is above 288, so \trrh720 is written; a 0.2
			// in row writes no height.
			if (_rowH > DEFAULT_ROW_H)
			{
				rowDefaults.Append(@"\trrh").Append(_rowH);
			}

			// Width and padding type 3 means the values are in twips.
			rowDefaults.Append(@"\trftsWidth" + 3);
			rowDefaults.Append(@"\tableWidthUnit" + 3);
			rowDefaults.Append(@"\tableWidthValue" + (int)(table.RealWidth.Value * TWIPS_PER_INCH));

			// Set the borders of the row (defaults for individual cells)
			rowDefaults.Append(GetBorderInfo(TLBR.Top, row.Border, false));
			rowDefaults.Append(GetBorderInfo(TLBR.Left, row.Border, false));
			rowDefaults.Append(GetBorderInfo(TLBR.Bottom, row.Border, false));
			rowDefaults.Append(GetBorderInfo(TLBR.Right, row.Border, false));

			// Write out the cell margins for the row
			rowDefaults.Append(@"\trpaddl" + paddingLeft);
			rowDefaults.Append(@"\trpaddt" + paddingTop);
			if (paddingBottom > 0)
				rowDefaults.Append(@"\trpaddb" + paddingBottom);

			rowDefaults.Append(@"\trpaddr" + paddingRight);

			rowDefaults.Append(@"\trpaddfl" + 3);
			rowDefaults.Append(@"\trpaddft" + 3);
			if (paddingBottom > 0)
				rowDefaults.Append(@"\trpaddfb" + 3);
			rowDefaults.Append(@"\trpaddfr" + 3);

			// Write out the cell spacing values for the row
			if (table.Attributes.CellSpacing.Value != 0.0f)
			{
				rowDefaults.Append(@"\trspdt" + (int)(row.CellSpacing.Top.Value * TWIPS_PER_INCH));
				rowDefaults.Append(@"\trspdl" + (int)(row.CellSpacing.Left.Value * TWIPS_PER_INCH));
				rowDefaults.Append(@"\trspdb" + (int)(row.CellSpacing.Bottom.Value * TWIPS_PER_INCH));

				rowDefaults.Append(@"\trspdr" + (int)(row.CellSpacing.Right.Value * TWIPS_PER_INCH));

				rowDefaults.Append(@"\trspdft" + 3);
				rowDefaults.Append(@"\trspdfl" + 3);
				rowDefaults.Append(@"\trspdfb" + 3);
				rowDefaults.Append(@"\trspdfr" + 3);
			}
			return rowDefaults.ToString();
		}

		/// <summary>
		/// Builds one cell definition: merge flag, vertical alignment, text flow, four borders,
		/// padding, background and finally \cellx, which is the cell's right edge and must grow
		/// from cell to cell across the row.
		/// </summary>
		private string WriteCell(WPTable table, ITableCell cell, int rowIndex, int cellIndex, bool isFakeCell)
		{
			StringBuilder cellDefaults = new StringBuilder();

			// The grid marks the top of a vertical span with 1, so only a real cell there starts a
			// merge; covered cells get \clvmrg.
			if (_rowColspans[rowIndex, cellIndex] == 1 && !isFakeCell)
				cellDefaults.Append(@"\clvmgf"); //Start vertical merge
			if (isFakeCell)
				cellDefaults.Append(@"\clvmrg"); //merge

			cellDefaults.Append(@"\clvertal");
			switch (cell.Attributes.VAlign)
			{
				case CellAlignmentTypes.Near:
					cellDefaults.Append("t");
					break;
				case CellAlignmentTypes.Center:
					cellDefaults.Append("c");
					break;
				case CellAlignmentTypes.Far:
					cellDefaults.Append("b");
					break;
				default:
					cellDefaults.Append("t");
					break;
			}	
			cellDefaults.Append(@"\cltxlrtb");
			cellDefaults.Append(GetBorderInfo(TLBR.Top, cell.Attributes.Border, true));
			cellDefaults.Append(GetBorderInfo(TLBR.Left, cell.Attributes.Border, true));
			cellDefaults.Append(GetBorderInfo(TLBR.Bottom, cell.Attributes.Border, true));
			cellDefaults.Append(GetBorderInfo(TLBR.Right, cell.Attributes.Border, true));

			int paddingLeft = (int)(cell.Attributes.Padding.Top.Value * TWIPS_PER_INCH);
			if (paddingLeft <= 0)
				paddingLeft = DEFAULT_CELLMARGINS_TL;
			int paddingTop = (int)(cell.Attributes.Padding.Left.Value * TWIPS_PER_INCH);
			if (paddingTop <= 0)
				paddingTop = DEFAULT_CELLMARGINS_TL;
			int paddingRight = (int)(cell.Attributes.Padding.Right.Value * TWIPS_PER_INCH);
			if (paddingRight <= 0)
				paddingRight = DEFAULT_CELLMARGINS_R;
			int paddingBottom = (int)(cell.Attributes.Padding.Bottom.Value * TWIPS_PER_INCH);

			cellDefaults.Append(@"\clpadl" + paddingLeft);
			cellDefaults.Append(@"\clpadt" + paddingTop);
			if (paddingBottom > 0)
				cellDefaults.Append(@"\clpadb" + (int)(cell.Attributes.Padding.Bottom.Value * TWIPS_PER_INCH));

			cellDefaults.Append(@"\clpadr" + paddingRight);

			cellDefaults.Append(@"\clpadfl" + 3);
			cellDefaults.Append(@"\clpadft" + 3);
			if (paddingBottom > 0)
				cellDefaults.Append(@"\clpadfb" + 3);
			cellDefaults.Append(@"\clpadfr" + 3);
			
			if (((WPTableCell)cell).BackColor != Color.Transparent || ((WPTableCell)cell).BackColor != Color.Empty)
			{
				// The background is written only when the color is found in the document color
				// table.
				int colorIndex = GetColorIndex(((WPTableCell)cell).BackColor);
				if (colorIndex != -1)
					cellDefaults.Append(@"\clcbpat" + colorIndex.ToString());
			}

			//Write cell width values
			if (cell.Bounds != RectangleF.Empty)
			{
				// HTML tables add each cell's width plus left and right border widths to the
				// running edge, e.g. cells of 1.0 in and 1.5 in without borders give \cellx1440
				// then \cellx3600; other tables take the stored xWidth as the edge directly.
				if (table.IsHTMLTable)
				{
					float borderWidths = ((WPTableCell)cell).BorderWidth.Left + ((WPTableCell)cell).BorderWidth.Right; 
					if (borderWidths <= 0)
						borderWidths = 0.0f;

					if (cell.Bounds.Width != 0.0f)
						_cellx += (int)((borderWidths + cell.Bounds.Width) * TWIPS_PER_INCH);
					else
						_cellx += (int)((borderWidths + ((IInternalTableCell)cell).MinWidth) * TWIPS_PER_INCH);
				}
				else
					_cellx = ((WPTableCell)cell).TableCellInfo.xWidth;
			}
			else
				_cellx = ((WPTableCell)cell).TableCellInfo.xWidth;
			cellDefaults.Append(@"\cellx" + _cellx);
			return cellDefaults.ToString();
		}

		private void EndTableRow()
		{
			Output(@"\row");
		}

		private void EndTableCell()
		{
			Output(@"\cell ");
		}

		/// <summary>
		/// Builds one side's border, e.g. \clbrdrt for a cell top or \trbrdrl for a row left; a
		/// None style writes only \brdrtbl, other styles add width, an optional color index and a
		/// trailing space.
		/// </summary>
		private string GetBorderInfo(TLBR tlbr, Border border, bool isCell)
		{
			StringBuilder borderStr = new StringBuilder();
			if (isCell)
				borderStr.Append(@"\clbrdr");
			else
				borderStr.Append(@"\trbrdr");

			int rtfBorderWidth = 0;
			BorderLineStyle brdrLineStyle = BorderLineStyle.None;
			Color brdrColor = Color.Black;
			// Border thickness in points is converted to a width as points * 20 / 2 and then
			// snapped by GetRtfBorderWidth, e.g. 1 pt gives 10, 4 pt gives 40 which becomes 45.
			Border.BorderMargins borderMargins = border.MarginsInPoints(96, 96);
			switch (tlbr)
			{
				case TLBR.Top:
					borderStr.Append("t");
					brdrLineStyle  = border.TopStyle;
					brdrColor = border.TopColor;
					rtfBorderWidth = GetRtfBorderWidth((int)(borderMargins.Top * TWIPS_PER_POINT / 2));
					break;
				case TLBR.Left:
					borderStr.Append("l");
					brdrLineStyle  = border.LeftStyle;
					brdrColor = border.LeftColor;
					rtfBorderWidth = GetRtfBorderWidth((int)(borderMargins.Left * TWIPS_PER_POINT / 2));
					break;
				case TLBR.Bottom:
					borderStr.Append("b");
					brdrLineStyle  = border.BottomStyle;
					brdrColor = border.BottomColor;
					rtfBorderWidth = GetRtfBorderWidth((int)(borderMargins.Bottom * TWIPS_PER_POINT / 2));
					break;
				case TLBR.Right:
					borderStr.Append("r");
					brdrLineStyle  = border.RightStyle;
					brdrColor = border.RightColor;
					rtfBorderWidth = GetRtfBorderWidth((int)(borderMargins.Right * TWIPS_PER_POINT / 2));
					break;
			}

			if (brdrLineStyle == BorderLineStyle.None)
			{
				borderStr.Append(GetBorderStyle(brdrLineStyle));
				return borderStr.ToString();
			}
			else
			{
				borderStr.Append(GetBorderStyle(brdrLineStyle));
				borderStr.Append(@"\brdrw" + rtfBorderWidth);
				int colorIndex = GetColorIndex(brdrColor);
				if (colorIndex != -1)
					borderStr.Append(@"\brdrcf" + colorIndex);
				borderStr.Append(" ");
				return borderStr.ToString();
			}
		}

		/// <summary>
		/// Only 10, 30 and 40 are recognized (40 is written as 45); every other width becomes 10.
		/// </summary>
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
		/// Several thick and dash-dot variants collapse to a plain single border \brdrs.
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
		/// Selects which side GetBorderInfo reads and which letter it appends to the keyword.
		/// </summary>
		private enum TLBR
		{
			Top,
			Left,
			Bottom,
			Right,
		}

		/// <summary>
		/// Builds the vertical-merge grid sized rows by the largest cell count in any row, e.g. a
		/// cell at row 0, column 2 spanning 3 rows sets [0,2]=1, [1,2]=-1 and [2,2]=-1; spans past
		/// the last row are clipped. An empty table returns without rebuilding the grid.
		/// </summary>
		private void InitializeRowColumnCount(WPTable table)
		{
			int rowsCount = table.Rows.Count;
			if (rowsCount <= 0)
				return;

			if (!table.m_bRowColSpanComputed)
				table.ComputeRowColSpans();

			int maxColumns = 0;
			for (int r = 0; r < rowsCount; r++)
			{
				if (maxColumns < table.Rows[r].Cells.Count )
					maxColumns = table.Rows[r].Cells.Count;
			}
			
			_rowColspans = new int[rowsCount, maxColumns];

			rowsCount = table.Rows.Count;
			for (int r = 0; r < rowsCount; r++)
			{
				Row row = table.Rows[r];
				int colsCount = row.Cells.Count;
				for (int c = 0; c < colsCount; c++)
				{
					ITableCell cell = row.Cells[c];
					if (cell.Attributes.RowSpan > 1)
					{
						for (int i = 1; i < cell.Attributes.RowSpan; i++)
						{
							if (i + r < _rowColspans.GetLength(0))
							{
								_rowColspans.SetValue(MERGECELL, r, c);
								_rowColspans.SetValue(FAKECELL, i + r, c);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Linear search of the document color table by ARGB value; returns the first match, or -1
		/// when the color is absent.
		/// </summary>
		private int GetColorIndex(Color color)
		{
			for (int i = 0; i < m_doc.ColorCount; i++)
			{
				if( m_doc.GetColor( i ).ToArgb() == color.ToArgb() )
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Scans upward from the row above rowIndex for the nearest merge start in the same column,
		/// e.g. from row 2 it finds row 0 in the example above; -1 means none exists.
		/// </summary>
		private int GetMergeCellRowIndex(int rowIndex, int colIndex)
		{
			for (int i = rowIndex - 1; i >= 0; i--)
			{
				if (_rowColspans[i, colIndex] == MERGECELL)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Characters below 256 are written as they are, with {, } and \ escaped by a backslash;
		/// higher characters are encoded through the given code page.
		/// </summary>
		private void OutputString(char ch, int codePage)
		{
			int chr = (int)ch;
			if (chr < 256)
			{
				if ((chr == '{') || (chr == '}') || (chr == '\\'))
				{
					Output('\\');
				}
				Output(ch);
			}
			else if (chr >= 256)
			{
				OutputNonAscChar(ch, codePage);
			}
		}

		private void OutputNonAscChar(char ch, int codePage)
		{
			Encoding encoding = System.Text.Encoding.GetEncoding(codePage);
			if (encoding.IsSingleByte == false)
			{
				byte[] bytes = encoding.GetBytes(ch.ToString());
				if (bytes.Length > 0 && bytes[0] != 63) // '?'
				{
					foreach(byte b in bytes)
					{
						Output(string.Format(@"\'{0:x2}",(byte)b));
					}
					return;
				}
			}

			Output(@"\u" + ((int)ch).ToString() +  "?" ); // ANSI 'like' representation
		}
	}
}
