/*
 * Keeps a rich-text document as a character buffer with parallel structures addressed by character
 * position: paragraph entries, formatted text runs, a picture table, a table list and "[!name]"
 * fields, plus font, color, hyperlink and style tables. The RTF and HTML decoders receive this
 * object as their event target. Its External* callbacks insert at the cursor m_curPos, shift the
 * parallel structures by the inserted length and apply any character format that SyncCharFormat
 * left pending in m_selMod. Text inserts and deletes and the range-format setters mark layout
 * stale and drop the cached RTF, and rendering and height queries rebuild a WPFormatter only when
 * content or width changed. The nested PictureTable keeps images ordered by character position and
 * moves them with the text.
 */
using System;
using System.Data;
using System.IO;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Data;

namespace DataDynamics.EvviRio
{
    internal partial class RichText : Decoder.ITextDecodeEvents, ICloneable, IDisposable
    {
		#region IRichTextBox Members Implementation

		/// <summary>
		/// Passed to the HtmlDecoder only by the Html setter; LoadHtmlStream and LoadHtmlFile build
		/// their decoders without it.
		/// </summary>
		internal ResourceLocator ResourceLocator { get; set; }

		/// <summary>
		/// Width handed to the HTML decoders and used for the immediate layout after an HTML load.
		/// Setting it marks nothing stale; a different width takes effect later because
		/// ReformatOnDemand compares each requested width with m_prevFormatWidth.
		/// </summary>
		public float RTBWidth
		{
			get
			{
				return rtbWidth;
			}
			set
			{
				rtbWidth = value;
			}
		}

		private float rtbWidth;
		/// <summary>
		/// Passed to WPFormatter.Format on every layout; the Multiline setter drops cached layout
		/// and RTF only when the value actually changes.
		/// </summary>
		private bool m_bMultiline = true;

        /// <summary>
        /// Gates PrepareFields, SyncFields and ReplaceField. It starts false, so unless
        /// EnableFields is set before loading, no fields are collected and text edits skip field
        /// bookkeeping.
        /// </summary>
        private bool m_bEnableFields = false;

        /// <summary>
        /// Null until PrepareFields runs with fields enabled, and each PrepareFields call replaces
        /// the whole list. While it is null GetFieldsCount reports 0 and UpdateRtfFields returns at
        /// once.
        /// </summary>
        private IList<RtfField> m_fields;

		/// <summary>
		/// True while m_selMod holds modifiers from SyncCharFormat that no insert has consumed yet.
		/// The next ExternalInsertChar, ExternalInsertString, ExternalEndParagraph or InsertPicture
		/// applies m_selMod to the new characters and clears this flag.
		/// </summary>
		private bool m_bCharFormatPending;
		/// <summary>
		/// Character format the next inserted text should carry. SyncCharFormat diffs requests
		/// against it, and CreateOptimizedModList diffs it against the paragraph style to build run
		/// modifiers.
		/// </summary>
		private CharFormat m_selCharFormat;
		private WPModifierList m_selMod;
		private WPTextRunList m_textRuns;
		/// <summary>
		/// Null means stale. ResetCachedData clears it, EnsureRtfIsCached re-encodes it, and the
		/// RTF setter stores the supplied string here directly.
		/// </summary>
		private string m_cachedRTF;
		private string m_htmlText;
		/// <summary>
		/// Paragraph entries keyed by the position of each paragraph's end mark; GetTextRunDiff and
		/// GetParagraphStartPosition take a paragraph's first character as the previous entry's
		/// CharPos + 1.
		/// </summary>
		private WPParaList m_papList;
		/// <summary>
		/// Insertion point for the position-less External* calls and for table and picture inserts,
		/// each of which advances it by the characters it added. ExternalDeleteChars pulls it back,
		/// and SetPosition sets it without any range check.
		/// </summary>
		private int m_curPos;
		private List<FontEntry> m_fontTable;
		private IList<int> m_colors;
		private PictureTable m_pictureTable;
		private IList<string> m_hyperlinks;
		private WpTextBuffer m_text;
		private WpStyleSheet m_styleSheet;
		/// <summary>
		/// Width of the last layout; ReformatOnDemand reformats whenever a caller asks for a
		/// different width, compared with exact float equality.
		/// </summary>
		private float m_prevFormatWidth;
		private bool m_bNeedFormatting;
		private WPFormatter m_formatter;
		/// <summary>
		/// Set to true by Render and to false by RenderToPage before layout, then copied to the
		/// table list inside ReFormatDocument. If no reformat happens, the tables keep the mode of
		/// the last layout.
		/// </summary>
		private bool isDesignTime;
		private DOP m_dop;
		/// <summary>
		/// Table currently being built by the ExternalTable* callbacks; the row, cell and end
		/// callbacks do nothing while it is null.
		/// </summary>
		private WPTable m_Table;
		private WPTableList m_TableList = new WPTableList();
		internal bool _fieldsUpdated;

		/// <summary>
		/// Character set written into the font entries that SetFontName looks up or creates.
		/// GetCodePage returns 932 for this value and for 1 instead of asking the decoder.
		/// </summary>
		private const int SYMBOL_CHARSET = 2;

		/// <summary>
		/// InitializeDocumentProperties builds its own style sheet, so the one built just before it
		/// is replaced before use. m_cachedRTF stays null and m_bNeedFormatting keeps its default
		/// here.
		/// </summary>
		public RichText()
		{
			m_cachedRTF = null;
			m_styleSheet = new WpStyleSheet();
			m_styleSheet.BuildStandardStyleTable();
			InitializeDocumentProperties();
			m_bEnableFields = false;
		}

		/// <summary>
		/// Resets the document to one empty paragraph with default page settings. Read at 1440
		/// units per inch, the factor GetIndent and GetPictureSize divide by, 12240 × 15840 is 8.5
		/// × 11 inches, 1800 is a 1.25-inch side margin, 1440 a 1-inch top and bottom margin and
		/// 720 a half-inch default tab.
		/// </summary>
		private void InitializeDocumentProperties()
		{
			m_dop = new DOP();
			m_dop.dxPage = 12240;
			m_dop.dyPage = 15840;
			m_dop.dxLeft = 1800;
			m_dop.dxRight = 1800;
			m_dop.dyTop = 1440;
			m_dop.dyBottom = 1440;
			m_dop.defaultTabWidth = 720;
			m_dop.bShowHiddenText = false;
			m_dop.bWidowCtrl = false;
			m_dop.pgnStart = 0;

			m_textRuns = new WPTextRunList();
			m_papList = new WPParaList();
			m_styleSheet = new WpStyleSheet();
			m_text = new WpTextBuffer();
			m_selMod = new WPModifierList();

			// The picture table object is kept and emptied rather than replaced; Cleanup disposes
			// every image it holds, so Clear also releases picture memory.
			if (m_pictureTable != null)
			{
				m_pictureTable.Cleanup();
			}
			else
			{
				m_pictureTable = new PictureTable();
			}

			m_styleSheet.BuildStandardStyleTable();
			m_selCharFormat = new CharFormat();
			// Starting the selection format as a copy of style 0's character format means
			// SyncCharFormat with that style's format finds no differences, and the first text
			// goes in without overrides.
			m_styleSheet[0].m_pap.m_chp.CopyTo(m_selCharFormat);

			m_fontTable = new List<FontEntry>();
			m_colors = new List<int>();
			m_curPos = 0;
			m_bCharFormatPending = false;
			m_prevFormatWidth = 0f;
			m_formatter = null;
			m_Table = null;

			if (m_TableList != null)
			{
				m_TableList.Clear();
			}
			else
			{
				m_TableList = new WPTableList();
			}

			// Seeds one paragraph entry at position 0 with style 0 and no modifier list.
			// ExternalEndParagraph later copies style and modifiers from the entry found at the
			// cursor, so later paragraphs start from this one's format.
			m_papList.InsertParagraph(0, 0, null);
			_fieldsUpdated = false;
			m_hyperlinks = new List<string>();
		}

        public bool EnableFields
        {
            get { return m_bEnableFields; }
            set { m_bEnableFields = value; }
        }

        public int GetFieldsCount()
        {
            if (m_fields != null)
            {
                return m_fields.Count;
            }
            else return 0;
        }

		/// <summary>
		/// Only re-runs InitializeDocumentProperties; m_cachedRTF, m_htmlText, m_fields and the
		/// formatting flag are left as they were, and the Text setter follows it with
		/// ResetCachedData.
		/// </summary>
		public void Clear()
		{
			InitializeDocumentProperties();
		}

		/// <summary>
		/// Opens the file read-only and disposes the stream once decoding and RTF caching have
		/// finished.
		/// </summary>
		public void LoadFile(string fileName)
		{
			using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				LoadFile(stream);
		}

		/// <summary>
		/// Order matters: the decoder fills the document through this object's ITextDecodeEvents
		/// callbacks, PrepareFields then scans the final text for fields, ResetCachedData marks
		/// layout stale and drops old RTF, and EnsureRtfIsCached re-encodes from the decoded
		/// content when the text is not empty, so the RTF getter returns it without another encode.
		/// </summary>
		public void LoadFile(Stream stream)
		{

			var rtfDecoder = new Decoder.RTFDecoder();

			rtfDecoder.Decode(stream, this);
            PrepareFields();
			ResetCachedData();
			EnsureRtfIsCached();
		}


		/// <summary>
		/// Decodes with the given encoding at the current RTBWidth, keeps the decoder's HtmlText
		/// for the Html getter and formats once at RTBWidth. ResetCachedData then sets
		/// m_bNeedFormatting again, so the next render or height query formats a second time.
		/// </summary>
		public void LoadHtmlStream(Stream stream, Encoding encoding)
		{
			using(var htmlDecoder = new DataDynamics.EvviRio.Decoder.HtmlDecoder(stream, encoding))
			{
				htmlDecoder.Decode(this,this.rtbWidth);
                m_htmlText = htmlDecoder.HtmlText;
			}

			ReformatOnDemand(this.rtbWidth);

            PrepareFields();
			ResetCachedData();
			EnsureRtfIsCached();
		}

		/// <summary>
		/// Loads an HTML file
		/// </summary>
		/// <param name="fileName"></param>
		public void LoadHtmlFile(string fileName)
		{
            // Same sequence as LoadHtmlStream, but the encoding is left null and the file path is
            // given to the decoder; the FileStream and the decoder are disposed after Decode.
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (
                var htmlDecoder = new DataDynamics.EvviRio.Decoder.HtmlDecoder(stream, null)
                {
                    FilePath=fileName,
                    
                })
            {
                htmlDecoder.Decode(this, this.rtbWidth);
                m_htmlText = htmlDecoder.HtmlText;
            }

			ReformatOnDemand(this.rtbWidth);

            PrepareFields();
            ResetCachedData();
            EnsureRtfIsCached();
		}

		/// <summary>
		/// Saves the current document contents to a stream
		/// </summary>
		/// <param name="stream"></param>
		public void SaveFile(Stream stream)
		{
			// Encodes straight to the stream on each call; m_cachedRTF is neither read nor
			// updated.
			var rtfEncoder = new Encoder.RTFEncoder();

			rtfEncoder.Encode( stream, this);
		}

		/// <summary>
		/// Encodes only when no cached RTF exists and the text is not empty, so an empty document
		/// keeps a null cache and the RTF getter returns "". NUL characters, which InsertPicture
		/// stores as picture placeholders, become spaces, and every occurrence of the literal text
		/// space, two backslashes, "t", space, "_blank" in quotes is removed.
		/// </summary>
		public void EnsureRtfIsCached()
		{
			if( m_cachedRTF == null && m_text.Length > 0)
			{
				var rtfEncoder = new Encoder.RTFEncoder();
				rtfEncoder.Encode( out m_cachedRTF, this );
				if( m_cachedRTF != null)
				{
					m_cachedRTF = m_cachedRTF.Replace( '\0',' ');
					m_cachedRTF = m_cachedRTF.Replace( " \\\\t \"_blank\"","");  
				}
			}
		}

		/// <summary>
		/// Called after changes to text or formatting: the next layout request then rebuilds the
		/// formatter, and the next RTF read re-encodes.
		/// </summary>
		private void ResetCachedData()
		{
			m_bNeedFormatting = true;
			m_cachedRTF = null;
		}

		public string RTF
		{
			get
			{
				EnsureRtfIsCached();
				return m_cachedRTF ?? "";
			}
			// Stores the incoming string, with the same NUL and "_blank" clean-up, as the cache,
			// then decodes the raw value into this object and collects fields. It does not call
			// ResetCachedData, so the RTF getter returns the supplied text rather than a
			// re-encoding, and m_htmlText is cleared since the content no longer comes from HTML.
			set
			{
				m_htmlText = null;
				m_cachedRTF = value;
				if( m_cachedRTF != null)
				{
					m_cachedRTF = m_cachedRTF.Replace( '\0',' ');
					m_cachedRTF = m_cachedRTF.Replace( " \\\\t \"_blank\"","");  
				}
				Decoder.RTFDecoder rtfDecoder=new Decoder.RTFDecoder();
				rtfDecoder.Decode( value, this );

                PrepareFields();
			}
		}

		/// <summary>
		/// Returns only HTML captured by the last HTML load or Html set; the RTF and Text setters
		/// clear it, and RTF content is not converted to HTML here.
		/// </summary>
		public string Html
		{
			get
			{
				if(m_htmlText!=null)
				{
					return m_htmlText;
				}
				return "";
            }
			// Unlike the file loaders, this passes ResourceLocator to the decoder, and it calls
			// ResetCachedData before PrepareFields without re-caching RTF, so the RTF getter
			// encodes lazily on first read.
			set
			{
				using(var htmlDecoder=new DataDynamics.EvviRio.Decoder.HtmlDecoder(value))
                {
                    htmlDecoder.ResourceLocator = this.ResourceLocator;
                    htmlDecoder.Decode(this, this.rtbWidth);
					m_htmlText=htmlDecoder.HtmlText;
				}
					
				ReformatOnDemand(this.rtbWidth);
				ResetCachedData();
                PrepareFields();
			}
		}

		/// <summary>
		/// Turns a requested character format into m_selMod, the set of properties that differ from
		/// the current selection format. Example: with a regular selection at size 24, a bold
		/// request at 24 puts only SetBold(true) into m_selMod, makes the pending flag true and
		/// copies the request into m_selCharFormat. m_selMod is cleared first, so modifiers from an
		/// earlier unconsumed call are dropped; if Compare reports a difference in a property not
		/// checked below, nothing is pending and the selection format stays as it was.
		/// </summary>
		public void SyncCharFormat( CharFormat charFormat)
		{
			if( charFormat.Compare( m_selCharFormat) == 0)
				return;

			m_selMod.Clear();

			if( charFormat.backColor != m_selCharFormat.backColor)
				m_selMod.SetBackColor( charFormat.backColor);

			if( charFormat.bBold != m_selCharFormat.bBold)
				m_selMod.SetBold( charFormat.bBold);

			if( charFormat.bCaps != m_selCharFormat.bCaps)
				m_selMod.SetCaps( charFormat.bCaps);

			if( charFormat.bHidden != m_selCharFormat.bHidden)
				m_selMod.SetHidden( charFormat.bHidden);

			if( charFormat.bItalic != m_selCharFormat.bItalic)
				m_selMod.SetItalic( charFormat.bItalic);

			if( charFormat.bProtect != m_selCharFormat.bProtect)
				m_selMod.SetProtect( charFormat.bProtect);

			if( charFormat.bRMarkDel != m_selCharFormat.bRMarkDel)
				m_selMod.SetRevDeleted( charFormat.bRMarkDel);

			if( charFormat.bStrike != m_selCharFormat.bStrike)
				m_selMod.SetStrike( charFormat.bStrike);

			if( charFormat.fontSizeH != m_selCharFormat.fontSizeH)
				m_selMod.SetFontSize( charFormat.fontSizeH);

			// fSpec is compared as a value but passed on only as a flag: any non-zero value
			// becomes true.
			if( charFormat.fSpec != m_selCharFormat.fSpec)
				m_selMod.SetFSpec( charFormat.fSpec != 0);

			if( charFormat.iFontIndex != m_selCharFormat.iFontIndex)
				m_selMod.SetFontIndex( charFormat.iFontIndex);

			// These narrowing casts keep only the low bits: supersubscript and underlineStyle are
			// stored as bytes and vPosition as a short.
			if( charFormat.supersubscript != m_selCharFormat.supersubscript)
				m_selMod.SetSupersubscript( (byte)charFormat.supersubscript);

			if ( charFormat.textColor != m_selCharFormat.textColor)
				m_selMod.SetTextColor( charFormat.textColor);

			if( charFormat.underlineStyle != m_selCharFormat.underlineStyle)
				m_selMod.SetUnderlineStyle( (byte)charFormat.underlineStyle);

			if( charFormat.vPosition != m_selCharFormat.vPosition)
				m_selMod.SetVPosition( (short)charFormat.vPosition);

			if( charFormat.hrefIndex != m_selCharFormat.hrefIndex)
				m_selMod.SetHyperlink( charFormat.hrefIndex);

			m_bCharFormatPending = m_selMod.Length != 0;

			if(m_bCharFormatPending)
				charFormat.CopyTo(m_selCharFormat);
		}

		/// <summary>
		/// Applies a requested paragraph format to the paragraph containing m_curPos. The style
		/// index is written straight into the entry, and the other properties are compared with
		/// that style's base format, not with modifiers already on the paragraph; differences go
		/// into one modifier list applied with SetFormat at the cursor, while tab stops go through
		/// SetTabChange. Example: a style left indent of 0 and a requested 720 give SetIndent(720)
		/// and bMerge true.
		/// </summary>
		public void SyncParaFormat( ParaFormat paragraphFormat)
		{
			WPParaList.WPPapEntry pPap;
			ParaFormat curParaFormat;

			pPap = m_papList.GetPap( m_curPos);

			// Update paragraph style...
			pPap.m_styleIndex = paragraphFormat.styleIndex;
			curParaFormat = m_styleSheet[ pPap.m_styleIndex].m_pap;

			bool bMerge = false;
			WPModifierList mod = new WPModifierList();

			// Check for changes...
			if( paragraphFormat.dxaLeft != curParaFormat.dxaLeft)
			{
				// The short casts keep 16 bits, so indents outside -32768..32767 wrap; the spacing
				// values below are cast to ushort, so a negative value wraps to a large positive
				// one.
				mod.SetIndent( (short)paragraphFormat.dxaLeft);
				bMerge = true;
			}

			if( paragraphFormat.dxaRight != curParaFormat.dxaRight)
			{
				mod.SetRightIndent( (short)paragraphFormat.dxaRight);
				bMerge = true;
			}

			if( paragraphFormat.dxaFirst != curParaFormat.dxaFirst)
			{
				mod.SetHangIndent( (short)paragraphFormat.dxaFirst );
				bMerge = true;
			}

            if( paragraphFormat.dyaAfter != curParaFormat.dyaAfter)
            {
                mod.SetParaSpaceAfter( (ushort)paragraphFormat.dyaAfter);
                bMerge = true;
            }

            if( paragraphFormat.dyaBefore != curParaFormat.dyaBefore)
            {
                mod.SetParaSpaceBefore( (ushort)paragraphFormat.dyaBefore);
                bMerge = true;
            }

            if( paragraphFormat.jc != curParaFormat.jc)
            {
                mod.SetJustify( paragraphFormat.jc);
                bMerge = true;
            }

            // The format stores the negative sense (nowordbreak, nowordwrap) while the modifier
            // takes the positive one, hence the negation.
            if(paragraphFormat.nowordbreak!=curParaFormat.nowordbreak)
			{
                mod.SetWordBreak( !paragraphFormat.nowordbreak);
				bMerge = true;
			}

			if(paragraphFormat.nowordwrap!=curParaFormat.nowordwrap)
			{
                mod.SetWordWrap(!paragraphFormat.nowordwrap);
				bMerge = true;
			}

			if(paragraphFormat.overflowpunc!=curParaFormat.overflowpunc)
			{
				mod.SetOverflowPunc( paragraphFormat.overflowpunc );
				bMerge = true;
			}

			if( paragraphFormat.lineSpacing != curParaFormat.lineSpacing)
			{
				mod.SetLineSpace( paragraphFormat.lineSpacing);
				bMerge = true;
			}

			if(paragraphFormat.righttoleft!=curParaFormat.righttoleft)
			{
				mod.SetRightToLeft( paragraphFormat.righttoleft);
				bMerge = true;
			}

			if(paragraphFormat.language!=curParaFormat.language)
			{
				mod.SetLanguage((short)paragraphFormat.language);
				bMerge = true;
			}

            // Bullet differences join the same modifier list and can set bMerge through the ref
            // argument.
            SyncBulletFormat(paragraphFormat.m_bulletFormat,curParaFormat.m_bulletFormat,mod,ref bMerge);

			if( bMerge)
			{
				m_papList.SetFormat( m_curPos, 1, mod);
			}

			bool tabChange = false;

			// Tabs count as changed when exactly one side has a tab list, when the counts differ,
			// or when any stop differs at the same index; two null lists count as unchanged.
			// Elements are compared with !=, so equality follows the element type's operator.
			if(paragraphFormat.tabDesc!=null || curParaFormat.tabDesc!=null)
			{
				if(paragraphFormat.tabDesc==null || curParaFormat.tabDesc==null)
				{
					tabChange = true;
				}
				else
				{
					if(paragraphFormat.tabDesc.Count!=curParaFormat.tabDesc.Count)
					{
						tabChange = true;
					}
					else
					{
						for(int i=0;i<paragraphFormat.tabDesc.Count;i++)
						{
							if(curParaFormat.tabDesc[i]!=paragraphFormat.tabDesc[i] )
							{
								tabChange = true;
								break;
							}
						}
					}
				}
			}

			if(tabChange)
			{
                m_papList.SetTabChange(curParaFormat, m_curPos, paragraphFormat.dxTab, paragraphFormat.tabDesc);
			}

		}

		/// <summary>
		/// Adds to mod every bullet property that differs between the requested and current bullet
		/// format and sets dirty when it does. Bullet texts go in as a length byte followed by
		/// UTF-16 bytes: "1." gives 4 bytes and the array [4, '1', 0, '.', 0]. The length byte
		/// wraps for texts over 127 characters, and Encoding.GetBytes throws ArgumentNullException
		/// when the side being encoded is null but the other is not.
		/// </summary>
		public void SyncBulletFormat(BulletFormat bulletFormat,BulletFormat pCurPnp,WPModifierList mod, ref bool dirty)
		{
			if(bulletFormat.pn!=pCurPnp.pn)
			{
				mod.SetPnStatus(bulletFormat.pn);
				dirty=true;
			}
			if(bulletFormat.pnlevel!=pCurPnp.pnlevel)
			{
				mod.SetPnLevel((short)bulletFormat.pnlevel);
				dirty=true;
			}
			if(bulletFormat.pnnumbering!=pCurPnp.pnnumbering)
			{
				mod.SetPnNumberingStyle((short)bulletFormat.pnnumbering);
				dirty=true;
			}
			if(bulletFormat.m_pn_chp.iFontIndex!=pCurPnp.m_pn_chp.iFontIndex)
			{
				mod.SetPnFontIndex(bulletFormat.m_pn_chp.iFontIndex);
				dirty=true;
			}
			if(bulletFormat.m_pn_chp.fontSizeH!=pCurPnp.m_pn_chp.fontSizeH)
			{
				mod.SetPnFontSize(bulletFormat.m_pn_chp.fontSizeH);
				dirty=true;
			}
			if(bulletFormat.pnindent!=pCurPnp.pnindent)
			{
				mod.SetPnIndent((short)bulletFormat.pnindent);
				dirty=true;
			}
			if(bulletFormat.pnstart!=pCurPnp.pnstart)
			{
				mod.SetPnStart((short)bulletFormat.pnstart);
				dirty=true;
			}

			if(bulletFormat.pntxtb!=pCurPnp.pntxtb)
			{			
				byte [] bstr=System.Text.Encoding.Unicode.GetBytes(bulletFormat.pntxtb);
				byte [] sz=new byte[bstr.Length+1];
				sz[0]=(byte)bstr.Length;
				bstr.CopyTo(sz,1);
				mod.SetPnTextb(sz);
				dirty=true;
			}

			if(bulletFormat.pntxta!=pCurPnp.pntxta)
			{			
				byte [] bstr=System.Text.Encoding.Unicode.GetBytes(bulletFormat.pntxta);
				byte [] sz=new byte[bstr.Length+1];
				sz[0]=(byte)bstr.Length;
				bstr.CopyTo(sz,1);

				mod.SetPnTexta(sz);
				dirty=true;
			}

			if(bulletFormat.pntext != pCurPnp.pntext)
			{			
				byte [] bstr=System.Text.Encoding.Unicode.GetBytes(bulletFormat.pntext);
				byte [] sz=new byte[bstr.Length+1];
				sz[0]=(byte)bstr.Length;
				bstr.CopyTo(sz,1);
				mod.SetPnText(sz);
				dirty=true;
			}
		}

		/// <summary>
		/// Rebuilds mods as the difference between the selection format and the character format of
		/// the style of the paragraph at pos. The run therefore carries every override relative to
		/// that style, not just the latest change: with a plain style and a bold italic selection,
		/// both SetBold and SetItalic are written even if only italic was just requested.
		/// </summary>
		private void CreateOptimizedModList( int pos, WPModifierList mods )
		{
			ParaFormat paraFormat;
			CharFormat charFormat;
			paraFormat = m_styleSheet[m_papList.GetPap( pos ).m_styleIndex].m_pap;
			charFormat = paraFormat.m_chp;

			mods.Clear();

			if( charFormat.backColor != m_selCharFormat.backColor ) mods.SetBackColor( m_selCharFormat.backColor );
			if( charFormat.bBold != m_selCharFormat.bBold ) mods.SetBold( m_selCharFormat.bBold );
			if( charFormat.bCaps != m_selCharFormat.bCaps ) mods.SetCaps( m_selCharFormat.bCaps );
			if( charFormat.bHidden != m_selCharFormat.bHidden ) mods.SetHidden( m_selCharFormat.bHidden );
			if( charFormat.bItalic != m_selCharFormat.bItalic ) mods.SetItalic( m_selCharFormat.bItalic );
			if( charFormat.bProtect != m_selCharFormat.bProtect ) mods.SetProtect( m_selCharFormat.bProtect );
			if( charFormat.bRMarkDel != m_selCharFormat.bRMarkDel ) mods.SetRevDeleted( m_selCharFormat.bRMarkDel );
			if( charFormat.bStrike != m_selCharFormat.bStrike ) mods.SetStrike( m_selCharFormat.bStrike );
			if( charFormat.fontSizeH != m_selCharFormat.fontSizeH ) mods.SetFontSize( m_selCharFormat.fontSizeH );
			if( charFormat.fSpec != m_selCharFormat.fSpec ) mods.SetFSpec( m_selCharFormat.fSpec != 0 );
			if( charFormat.iFontIndex != m_selCharFormat.iFontIndex ) mods.SetFontIndex( m_selCharFormat.iFontIndex );
			if( charFormat.supersubscript != m_selCharFormat.supersubscript ) mods.SetSupersubscript( (byte)m_selCharFormat.supersubscript );
			if( charFormat.textColor != m_selCharFormat.textColor ) mods.SetTextColor( m_selCharFormat.textColor );
			if( charFormat.underlineStyle != m_selCharFormat.underlineStyle ) mods.SetUnderlineStyle( (byte)m_selCharFormat.underlineStyle );
			if( charFormat.vPosition != m_selCharFormat.vPosition ) mods.SetVPosition( (short)m_selCharFormat.vPosition );
			if( charFormat.hrefIndex != m_selCharFormat.hrefIndex ) mods.SetHyperlink( m_selCharFormat.hrefIndex );
		}

		public string Text
		{
			get
			{
				if(m_text.Length==0)
				{
					return "";
				}
				// The getter handles the empty case itself and otherwise returns the same
				// characters as GetRawData.
				return m_text.GetChars(0,(int)m_text.Length);
			}
			// Replaces the whole document with plain text: everything is reset, one Arial font
			// entry is added, paragraph and character formats are synced to style 0, and the
			// string is inserted piece by piece with ExternalEndParagraph at each line break.
			set
			{
                m_htmlText = null;

				Clear();
				this.ResetCachedData();
				m_styleSheet.Clear();

				m_styleSheet.BuildStandardStyleTable();

				// Create defaults
				int defFontIndex;

				FontEntry newFont=new FontEntry();
				newFont.m_faceName="Arial";
				newFont.charSet = 0;
				newFont.fontfamily = 0;
				newFont.m_id = 0;
				newFont.pitch = 0;
				// ExternalMergeFont always appends, and Clear has just created an empty font
				// table, so defFontIndex is 0.
				ExternalMergeFont( newFont, out defFontIndex);

				// Sync text run attributes
				SyncParaFormat(m_styleSheet[0].m_pap);
				SyncCharFormat(m_styleSheet[0].m_pap.m_chp);

				string curStr = value;
				// Lines are split on '\r' first and on '\n' only when no '\r' remains. For
				// example, "a\r\nb" becomes "a", a paragraph break, "b". The '\n' right after '\r'
				// is consumed without ending a second paragraph.
				int pos = curStr.IndexOf('\r');

				if ( pos ==-1)
				{
					pos = curStr.IndexOf( '\n' );
				}

				// A string with no line break, including the empty string, is inserted whole.
				if ( pos == -1 )
				{
					ExternalInsertString( curStr );
					return;
				}

				while ( curStr.Length > 0 )
				{
					if ( pos == -1 )
					{
						ExternalInsertString( curStr );
						return;
					}

					// Example "a\r\nb\n": "a" is inserted and a paragraph ends, the '\n' after the
					// '\r' is dropped, "b" is inserted and a second paragraph ends, leaving an
					// empty string that stops the loop without a final insert. For "a\nb\rc" the
					// first break found is the '\r', so "a\nb" goes in as one piece with its '\n'
					// kept as a character.
					bool bCR = curStr[pos] == '\r';
					ExternalInsertString( curStr.Substring( 0, pos ) );
					curStr = curStr.Substring( pos + 1 );

					ExternalEndParagraph();

					if( bCR && curStr.Length > 0 && curStr[0] == '\n' )
					{
						curStr = curStr.Substring( 1 );
					}

					pos = curStr.IndexOf( '\r' );
					if ( pos ==-1)
					{
						pos = curStr.IndexOf( '\n' );
					}
				}
			}
		}
		/// <summary>
		/// Inserts at the cursor and then advances it; the two-argument overload leaves m_curPos
		/// alone.
		/// </summary>
		public void ExternalInsertChar(char ch )
		{
			ExternalInsertChar(m_curPos,ch);
			m_curPos++;
		}

		/// <summary>
		/// Inserts one character at pos and moves the paragraph list, picture table and fields
		/// before touching the text runs. When a format is pending or no run exists yet, a
		/// character appended at the very end gets its own run, and a character inside the text is
		/// added to the run list and formatted with m_selMod; otherwise AppendData lengthens the
		/// run list by one, whatever pos is. Example: inserting 'a' into an empty document gives
		/// length 1, pos 0 equals length − 1, and FormatEx creates the first run over position 0
		/// with empty modifiers.
		/// </summary>
		public void ExternalInsertChar(int pos, char ch )
		{
			m_bNeedFormatting = true;


            m_text.InsChar(pos, ch);
            m_papList.InsertData(pos, 1);
            m_pictureTable.InsertData(pos, 1);

            if (m_bEnableFields)
            {
                SyncFields(pos, +1);
            }

			// Run data is shifted from the character before pos, or from position 0 at the start
			// of the text.
			int charPos=pos-1;
            if (charPos < 0)
            {
                charPos = 0;
            }

			if( m_bCharFormatPending || m_textRuns.Count == 0)
			{
				if(pos == m_text.Length-1)
				{
					// If charFormat is pending, need to create a new format run...
					if( m_selMod.Length != 0)
					{
						// The whole selection format is diffed against the paragraph style before
						// the new run is created, so the run stores all overrides, not only those
						// SyncCharFormat found.
						CreateOptimizedModList(  pos, m_selMod );
						m_textRuns.FormatEx( pos, 1, m_selMod, m_textRuns.Count);
					}
					else if( m_textRuns.Count == 0)
					{
						m_textRuns.FormatEx( pos, 1, new WPModifierList(), 0);
					}
				}
				else
				{
					m_textRuns.InsertData(charPos, 1);
					int index;
					// On a false result the selection format is diffed against the paragraph style
					// and FormatEx applies the rebuilt list at the index Format reported.
					if( !m_textRuns.Format( pos, 1, m_selMod,out index))
					{
						CreateOptimizedModList(  pos, m_selMod );
						m_textRuns.FormatEx( pos, 1, m_selMod, index);
					}
				}
				m_selMod.Clear();
				m_bCharFormatPending = false;
			}
			else
			{
                // Need to increase length of active text run
                m_textRuns.AppendData(1);
			}
		}

        /// <summary>
        /// Deletes up to len characters at pos, stopping at the end of the text, then shifts the
        /// paragraph list, pictures, runs and fields by the count actually removed. Example: length
        /// 5, pos 3, len 10 removes 2 characters and len becomes 2; a zero or negative len removes
        /// nothing. The cursor moves to pos if it lay inside or right after the removed range and
        /// back by len if beyond it: with the cursor at 8, deleting 2 at 3 leaves it at 6.
        /// </summary>
        public void ExternalDeleteChars(int pos, int len)
        {
			m_bNeedFormatting = true;

			int i;
			var textLength=m_text.Length;

			for(i=0;i<len;i++)
			{
				if(pos+i >= textLength)
					break;
				// DelChar(pos) is repeated at the same position because each deletion pulls the
				// following character back to pos.
				m_text.DelChar(pos);
			}
			len = i;

            m_papList.DeleteData(pos,len);
            m_pictureTable.DeleteData(pos,len);
            m_textRuns.DeleteData(pos,len);

            if (m_bEnableFields)
            {
                SyncFields(pos, -len);
            }

			if(m_curPos >= pos && m_curPos <= pos+len)
			{
				m_curPos=pos;
			}
			else if(m_curPos >= pos)
			{
				m_curPos-=len;
				if(m_curPos<0)
				{
					m_curPos =0;
				}
			}
		}

		public void ExternalInsertString( string s)
		{
			ExternalInsertString( m_curPos, s);
			m_curPos += s.Length;
		}

		/// <summary>
		/// Inserts a string at InsertPos without moving m_curPos. Unlike ExternalInsertChar, the
		/// run list is always shifted, and a pending format is applied to the whole inserted range
		/// and then cleared; with nothing pending the text simply takes part in the run shift made
		/// from the character before InsertPos.
		/// </summary>
		public void ExternalInsertString( int InsertPos, string s)
		{
			int charLen = s.Length;

			m_bNeedFormatting = true;

			// Insert text...
			m_text.InsString( InsertPos, s);

			// Sync up document data...
            m_papList.InsertData(InsertPos, charLen);
            m_pictureTable.InsertData(InsertPos, charLen);

            if (m_bEnableFields)
            {
                SyncFields(InsertPos, +charLen);
            }

			int charPos=InsertPos-1;
			if(charPos<0)
			{
				charPos=0;
			}
			m_textRuns.InsertData(charPos, charLen);

			// Apply formatting changes...
			if( m_bCharFormatPending)
			{
				int outIndex;

				if( !m_textRuns.Format( InsertPos, charLen, m_selMod, out outIndex))
				{
					CreateOptimizedModList(  InsertPos, m_selMod );
					m_textRuns.FormatEx( InsertPos, charLen, m_selMod, outIndex);
				}
				m_selMod.Clear();
				m_bCharFormatPending = false;
			}
			InsertPos += charLen;
		}

		/// <summary>
		/// Ends the current paragraph by inserting a 0xD mark at the cursor. Text, paragraph list,
		/// pictures, fields and runs are shifted first; InsertParagraph is then called at the
		/// mark's position with the style index and modifiers of the entry GetPap returns there, so
		/// the paragraph format carries across the break. A pending character format is applied to
		/// the mark itself before the cursor moves past it.
		/// </summary>
		public void ExternalEndParagraph()
		{
			m_bNeedFormatting = true;

			// Insert text...
			m_text.InsChar( m_curPos,(char) 0xD );

			// Sync up document data...
			m_papList.InsertData( m_curPos, 1);

            m_pictureTable.InsertData( m_curPos, 1);

            if (m_bEnableFields)
            {
                SyncFields(m_curPos, +1);
            }

			int charPos=m_curPos-1;
			if(charPos<0)
			{
				charPos=0;
			}

			m_textRuns.InsertData( charPos, 1);

			// Insert new para...
			WPParaList.WPPapEntry pOldPap = m_papList.GetPap( m_curPos );
			m_papList.InsertParagraph( m_curPos, pOldPap.m_styleIndex, pOldPap.m_papmod );

			// Apply formatting changes...
			if( m_bCharFormatPending)
			{
				int outIndex;
				if( !m_textRuns.Format( m_curPos, 1, m_selMod, out outIndex))
				{
					CreateOptimizedModList(  m_curPos, m_selMod );
					m_textRuns.FormatEx( m_curPos, 1, m_selMod, outIndex);
				}
				m_selMod.Clear();
				m_bCharFormatPending = false;
			}

			m_curPos++;
		}

		public int FontCount
		{
			get
			{
				return m_fontTable == null ? 0 : m_fontTable.Count;
			}
		}

		public int ColorCount
		{
			get
			{
				return m_colors == null ? 0 : m_colors.Count;
			}
		}

		/// <summary>
		/// Colors are stored as ARGB integers; an index outside the table throws
		/// ArgumentOutOfRangeException from the list indexer.
		/// </summary>
		public Color GetColor(int index)
		{
			return Color.FromArgb( m_colors[ index] );
		}

		public FontEntry GetFont( int index)
		{
			return (FontEntry) m_fontTable[index];
		}

		public IList<FontEntry> GetFontTable()
		{
			return m_fontTable;
		}

        /// <summary>
        /// Always appends, even when an equal entry exists, and returns the new last index: with
        /// three fonts present destIndex is 3. SetFont searches with FindFontEntry first and calls
        /// this only when no match exists.
        /// </summary>
        public void ExternalMergeFont(FontEntry fontEntry, out int destIndex)
		{
			if( m_fontTable == null)
			{
				m_fontTable = new List<FontEntry>();
			}
			m_fontTable.Add( fontEntry );
			destIndex = m_fontTable.Count - 1 ;
		}

		/// <summary>
		/// Finds the style by name or creates it with styleid, then installs paraFormat as its
		/// paragraph format. Redefining style 0 also resets the selection format to that style's
		/// character format, so text inserted afterwards starts without overrides.
		/// </summary>
		public void ExternalMergeStyle(string styleName
			,int styleid
			,ParaFormat paraFormat,out int destIndex)
		{

			int styleSheetIndex = m_styleSheet.FindStyle( styleName);
			if(styleSheetIndex==-1)
			{
				styleSheetIndex = m_styleSheet.CreateStyle( styleName ,styleid);
			}
			m_styleSheet[ styleSheetIndex].m_pap = paraFormat;

			destIndex = styleSheetIndex;

			if(destIndex==0)
			{
				m_styleSheet[0].m_pap.m_chp.CopyTo(m_selCharFormat);
			}
		}

		/// <summary>
		/// Colors are de-duplicated by ARGB value, so Color.Red and Color.FromArgb(255, 0, 0) share
		/// one entry. Example: with [black, red], merging red returns 1 without adding, and merging
		/// blue appends it and returns 2.
		/// </summary>
		public void ExternalMergeColor(Color color,out int destIndex)
		{
			int foundIndex = m_colors.IndexOf( color.ToArgb());
			if(foundIndex!=-1)
			{
				destIndex = foundIndex;
				return;
			}
            m_colors.Add( color.ToArgb());
			destIndex = m_colors.Count - 1;
		}

		/// <summary>
		/// Always false, whatever the paragraphs hold.
		/// </summary>
		public bool RightToLeft
		{
			get
			{
				return false;
			}
		}

        internal PictureTable Pictures
        {
            get { return m_pictureTable; }
        }

		/// <summary>
		/// These setters write straight into m_dop without setting m_bNeedFormatting or clearing
		/// the cached RTF.
		/// </summary>
		public void SetDefaultTabWidth( int val)
		{
			m_dop.defaultTabWidth = val;
		}
		public void SetWidowCtrl( bool val)
		{
			m_dop.bWidowCtrl = val;
		}
		public void SetLeftMargin( int val)
		{
			m_dop.dxLeft = val;
		}
		public void SetRightMargin( int val)
		{
			m_dop.dxRight = val;
		}
		public void SetPaperWidth( int val)
		{
			m_dop.dxPage = val;
		}
		public void SetPaperHeight( int val)
		{
			m_dop.dyPage = val;
		}

	    /// <summary>
	    /// Inserts a NUL placeholder for a picture at the cursor. The picture table shifts existing
	    /// items before InsertItem adds the new one, so the new picture keeps position m_curPos
	    /// while a picture already there moves up by one. m_selMod is applied to the placeholder
	    /// even when empty and then cleared; this path sets no formatting flag and does not shift
	    /// fields.
	    /// </summary>
	    public void InsertPicture(Image image, Decoder.PictInfo pictInfo)
	    {
	        m_text.InsChar(m_curPos, (char) 0);

	        int charPos = m_curPos - 1;
	        if (charPos < 0) charPos = 0;

	        m_textRuns.InsertData(charPos, 1);

	        m_papList.InsertData(m_curPos, 1);

	        m_pictureTable.InsertData(m_curPos, 1);

	        int index;
	        if (!m_textRuns.Format(m_curPos, 1, m_selMod, out index))
	        {
	            m_textRuns.FormatEx(m_curPos, 1, m_selMod, index);
	        }

	        m_selMod.Clear();

	        m_bCharFormatPending = false;

	        m_pictureTable.InsertItem(m_curPos, image, pictInfo);

	        m_curPos++;
	    }

		/// <summary>
		/// Returns the index of url in the hyperlink table, adding it only when absent: adding "a",
		/// "b", "a" yields 0, 1, 0. The index is cast to short.
		/// </summary>
		public short AddHyperlink( string url)
		{
			if( !m_hyperlinks.Contains(url) )
				m_hyperlinks.Add( url );

			return (short)m_hyperlinks.IndexOf( url );
		}

		/// <summary>
		/// Returns null for an index at or past the end; a negative index throws from the list
		/// indexer.
		/// </summary>
		public string GetHyperlink(int index)
		{
			if(index>=m_hyperlinks.Count)
			{
				return null;
			}

			return m_hyperlinks[index];
		}

		public int ParagraphCount
		{
			get
			{
				return m_papList == null  ||m_papList.GetParaCount() == 0  ? 0 : m_papList.GetParaCount() ;
			}
		}

		public int GetTextLength()
        {
            return (int)this.m_text.Length;
        }

		/// <summary>
        /// Returns the text in the given range, clipped to the end of the document.
		/// </summary>
        public string GetText(int start, int len)
		{
		    // Example: with length 10, start 8 and len 5, len is cut to 2 and two characters come
		    // back; start 10 gives len 0 and an empty string. Negative start or len is not checked
		    // here.
		    if (start > m_text.Length)
		    {
                return String.Empty;
            }
            if ((start + len  ) > m_text.Length)
		    {
                len = (int) (m_text.Length - start );
		    }
            return len == 0?String.Empty:m_text.GetChars(start, len);
		}

		/// <summary>
		/// Does not check pos against the text length; the next position-less insert goes wherever
		/// it points.
		/// </summary>
		public void SetPosition(int pos)
		{
			m_curPos = pos;
		}

		/// <summary>
		/// Splits paragraph paraIndex into segments of uniform character format. The paragraph runs
		/// from the previous entry's CharPos + 1 up to this entry's CharPos, so its end mark is
		/// left out and an empty paragraph returns null. A first pass counts the runs overlapping
		/// the range to size the arrays, and a second pass fills them following the same run
		/// sequence, so any change to one pass must be made to the other. Each segment's format is
		/// the paragraph style's character format with the run's modifiers applied.
		/// </summary>
		public TextRunDiff GetTextRunDiff(int paraIndex)
		{
			WPParaList.WPPapEntry pap = m_papList.GetParagraphEntry(paraIndex);

			int cpFirst=0;
			if( paraIndex != 0)
			{
				cpFirst = m_papList.GetParagraphEntry(paraIndex-1).CharPos + 1;
			}

			int cpLim = pap.CharPos;
			int cpDelta = cpLim - cpFirst;

			if(cpDelta == 0)
				return null;

			var firstRun = m_textRuns.FindTextRun( cpFirst );
			WpTextRun iterR = firstRun;
			int runLength = 0;

			// With no run at the paragraph start, the whole paragraph becomes one segment in the
			// style's character format.
			if( firstRun == null)
			{
				runLength = 1;
			}
			else
			{
				// Runs ending before the paragraph end are counted in the loop; the run reached
				// last is counted once more if it ends within the paragraph or starts before its
				// end. Example: for a paragraph over 0–9 (cpDelta 10), a first run over 0–4 and a
				// next lookup returning a run over 5–20 give segments (0, 5) and (5, 5), the
				// second clipped at the paragraph end.
				while(iterR!=null && iterR.Start+iterR.Len-1 < cpFirst + cpDelta)
				{
					runLength++;
					iterR = m_textRuns.FindTextRun(iterR.Start + iterR.Len + 1);
				}
				if(iterR!=null)
				{
					if((iterR.Start + iterR.Len -1 <= cpFirst + cpDelta) || (iterR.Start < cpFirst + cpDelta))
					{
						runLength++;
					}
				}
			}

			var textRunDiff = new TextRunDiff
				                  {
					                  m_doc = this,
					                  m_charFormatDiff = new CharFormatDiff[runLength],
					                  m_startPos = new int[runLength],
					                  m_length = new int[runLength]
				                  };
			iterR=firstRun;

			int cpSegStart=cpFirst;
			int j=0;

			if( firstRun == null)
			{
				// run not found, use paragraph mods
				textRunDiff.m_charFormatDiff[0] = new CharFormatDiff();
				textRunDiff.m_charFormatDiff[0].CharFormat = m_styleSheet[ pap.m_styleIndex].m_pap.m_chp;
				textRunDiff.m_charFormatDiff[0].OverrideFlags = WPModifierList.OverrideFlag.None;
				textRunDiff.m_charFormatDiff[0].FormatOverrideFlags = WPModifierList.FormatOverrideFlag.None;
				textRunDiff.m_startPos[0] = cpSegStart;
				textRunDiff.m_length[0] = cpDelta;
			}
			else
			{
				while(iterR!=null && iterR.Start+iterR.Len-1 < cpFirst + cpDelta)
				{
					textRunDiff.m_charFormatDiff[j] = new CharFormatDiff();
					// A run without modifiers takes the style's character format as is; one with
					// modifiers gets a fresh CharFormat copied from the style and then overlaid
					// with them, leaving the style untouched.
					if( iterR.m_mods == null)
					{
						textRunDiff.m_charFormatDiff[j].OverrideFlags = WPModifierList.OverrideFlag.None;
						textRunDiff.m_charFormatDiff[j].FormatOverrideFlags = WPModifierList.FormatOverrideFlag.None;
						textRunDiff.m_charFormatDiff[j].CharFormat = m_styleSheet[ pap.m_styleIndex].m_pap.m_chp;
					}
					else
					{
						iterR.m_mods.GetOverrideFlags(ref textRunDiff.m_charFormatDiff[j].OverrideFlags,ref textRunDiff.m_charFormatDiff[j].FormatOverrideFlags);
						var charformat = new CharFormat();
						textRunDiff.m_charFormatDiff[j].CharFormat = charformat;
						m_styleSheet[ pap.m_styleIndex].m_pap.m_chp.CopyTo(charformat);
						iterR.m_mods.ApplyCharFormat( charformat);
					}
					textRunDiff.m_startPos[j] = cpSegStart;
					// The segment length is clipped so it never extends past the paragraph end;
					// cpSegStart then jumps to the run's end.
					if(iterR.Start + iterR.Len > cpFirst + cpDelta)
						textRunDiff.m_length[j] = cpFirst + cpDelta - cpSegStart;
					else
						textRunDiff.m_length[j] = iterR.Start + iterR.Len - cpSegStart;
					cpSegStart = iterR.Start + iterR.Len;
					j++;
					iterR = m_textRuns.FindTextRun(iterR.Start + iterR.Len + 1);
				}
				if(iterR!=null)
				{
					if((iterR.Start + iterR.Len -1 <= cpFirst + cpDelta) || (iterR.Start < cpFirst + cpDelta))
					{
						textRunDiff.m_charFormatDiff[j] = new CharFormatDiff();
						if( iterR.m_mods == null)
						{
							textRunDiff.m_charFormatDiff[j].OverrideFlags = WPModifierList.OverrideFlag.None;
							textRunDiff.m_charFormatDiff[j].FormatOverrideFlags = WPModifierList.FormatOverrideFlag.None;
							textRunDiff.m_charFormatDiff[j].CharFormat = m_styleSheet[ pap.m_styleIndex].m_pap.m_chp;
						}
						else
						{
							iterR.m_mods.GetOverrideFlags(ref textRunDiff.m_charFormatDiff[j].OverrideFlags,ref textRunDiff.m_charFormatDiff[j].FormatOverrideFlags);
							var charFormat = new CharFormat();
							textRunDiff.m_charFormatDiff[j].CharFormat = charFormat;
							m_styleSheet[ pap.m_styleIndex].m_pap.m_chp.CopyTo(charFormat);
							iterR.m_mods.ApplyCharFormat( charFormat);
						}
						textRunDiff.m_startPos[j] = cpSegStart;
						textRunDiff.m_length[j] = cpFirst + cpDelta - cpSegStart;
					}
				}
			}
			return textRunDiff;
		}

		/// <summary>
		/// Builds the effective format from the paragraph's style index and its own modifier list,
		/// which is null for entries created without modifiers, such as the initial one.
		/// </summary>
		public ParaFormatDiff GetParagraphFormatDiff(int paraIndex)
		{
			var pap = m_papList.GetParagraphEntry(paraIndex);
			int styleIndex=pap.m_styleIndex;
			var mods = pap.m_papmod;

			return new ParaFormatDiff(this,styleIndex,mods);
		}

		public string GetRawData()
		{
			return m_text.GetChars( 0, (int)m_text.Length );
		}


		public WpStyleSheet StyleSheet
		{
			get
			{
				return m_styleSheet;
			}
		}

		public bool Multiline
		{
			get
			{
				return m_bMultiline;
			}
			set
			{
				if(m_bMultiline!=value)
				{
					m_bMultiline = value;
					ResetCachedData();
				}
			}
		}

		/// <summary>
		/// Rebuilds layout at width: records the width, disposes the old formatter, lays tables
		/// out, then builds a WPFormatter over the live document structures and formats. When
		/// VerifyTableWidths returns true the tables are laid out again and a second formatter is
		/// built and run. ReformatOnDemand clears m_bNeedFormatting after calling this; T_Format
		/// calls it directly and leaves the flag unchanged.
		/// </summary>
		private void ReFormatDocument(float width)
		{
			this.m_prevFormatWidth = width;

			if(m_formatter!=null)
			{
				m_formatter.Dispose();
			}

			//layout table
			this.m_TableList.IsDesignTime = this.isDesignTime ;
			this.m_TableList.LayoutTables(width);

			m_formatter=new WPFormatter(
				m_dop,
				m_styleSheet,
				m_fontTable,
				m_papList,
				m_textRuns,
				m_text,
				m_pictureTable,
				m_colors,
				this.m_TableList,
				m_hyperlinks);

			m_formatter.Format( width, this.Multiline);

			//validate tables .... if some table is wider then available width
			if(this.m_TableList.VerifyTableWidths(width))
			{
				this.m_TableList.ReLayoutTables(width);

				m_formatter=new WPFormatter(
					m_dop,
					m_styleSheet,
					m_fontTable,
					m_papList,
					m_textRuns,
					m_text,
					m_pictureTable,
					m_colors,
					this.m_TableList,
					m_hyperlinks);

				m_formatter.Format( width, this.Multiline);
			}
		}

		/// <summary>
		/// Marks design-time mode, formats if needed and draws through the formatter. The bounds
		/// passed on have a fixed height of 100; the vertical window comes from startPosY and
		/// endPosY.
		/// </summary>
		public void Render(Graphics g, PointF Location,float width,float startPosY,float endPosY)
		{
			this.isDesignTime = true;

			this.ReformatOnDemand(width);
			RectangleF bounds=new RectangleF(Location.X,Location.Y,width,100);
			m_formatter.Render(g, bounds, startPosY, endPosY);
		}

		/// <summary>
		/// Reformats when content changed, the width differs from the last layout or no formatter
		/// exists. Example: after a layout at 300, a second call at 300 with no edits reuses it,
		/// while a call at 250 rebuilds.
		/// </summary>
		private void ReformatOnDemand( float docWidth )
		{
			if(this.m_bNeedFormatting || m_prevFormatWidth != docWidth || m_formatter== null)
			{
				ReFormatDocument( docWidth );
				m_bNeedFormatting = false;
			}
		}

		/// <summary>
		/// This and CalcCut reformat first, so calling them with alternating widths rebuilds the
		/// layout every time.
		/// </summary>
		public float GetFormattedHeight(float docWidth)
		{
			ReformatOnDemand(docWidth);
			return m_formatter.DocumentHeight;
		}

		public float CalcCut( float docWidth, float pos )
		{
			ReformatOnDemand( docWidth );
			return m_formatter.FindLinePositionLessEqual( pos );
		}

		public void RenderToPage(GrapeCity.QuaveRen.Document.Section.Page page, PointF pageOffset, float docWidth, float startOffset, float endOffset)
		{
			RenderToPage(null, page, pageOffset, docWidth, startOffset, endOffset);
		}

		/// <summary>
		/// isDesignTime is set before ReformatOnDemand but reaches the tables only when a reformat
		/// actually happens; a layout Render made earlier at the same width is reused in
		/// design-time mode.
		/// </summary>
		public void RenderToPage(System.Drawing.Graphics graphics, GrapeCity.QuaveRen.Document.Section.Page page, PointF pageOffset, float docWidth, float startOffset, float endOffset)
		{
			this.isDesignTime = false;
			
			ReformatOnDemand( docWidth );
			
			m_formatter.RenderToPage(graphics, page, pageOffset, docWidth, startOffset, endOffset);
		}

		#region Table Support
		public void ExternalTableStart()
		{
			this.m_Table = new WPTable();
			this.m_Table.SuspendLayout();

			this.m_Table.CharacterPosition = this.m_curPos;

			this.m_TableList.Add( this.m_Table );
			ExternalInsertChar('\u0001');
		}

		/// <summary>
		/// Same as the parameterless overload but for a table built by the caller; m_Table is read
		/// back from the last list entry after the add.
		/// </summary>
		public void ExternalTableStart(WPTable table)
		{
			table.SuspendLayout();
			table.CharacterPosition = this.m_curPos;

			this.m_TableList.Add( table );

			this.m_Table=this.m_TableList[this.m_TableList.Count-1];

			ExternalInsertChar('\u0001');
		}

		public void ExternalInsertTableRow(WPTableRow tableRow)
		{
			if( null == m_Table ) return;

			if (!m_Table.IsHTMLTable)
			{
                if (tableRow == null)
                {
                    tableRow = new WPTableRow();

                    // The first row starts empty; a later row starts with copies of the previous
                    // row's cells.
                    if (curRowIndex == -1)
                    {
                        tableRow = new WPTableRow();
                    }
                    else
                    {
                        tableRow = m_Table.GetRowAt( curRowIndex );
                    }

                    // curCellIndex becomes the last cell index of the row, -1 for an empty row;
                    // ExternalTableCellEnd counts it down as cells close.
                    curCellIndex = tableRow.Cells.Count - 1;
                    curRowIndex=m_Table.Rows.Add( tableRow );
                }
                else
                {
                    curRowIndex = m_Table.Rows.Add(tableRow);
                }

                ExternalInsertChar('\u0002');
                ExternalInsertChar('\u0003');
                this.cellStartPos = m_curPos;
            }
            else
            {
				this.curRowIndex = m_Table.Rows.Add( tableRow );
				ExternalInsertChar('\u0002');
				return;
			}
		}

		public void ExternalTableRowEnd()
		{
			ExternalInsertChar('\u0005');
		}

		public void ExternalInsertTableCell(WPTableCell tableCell)
		{
			if( null == m_Table ) return;

			if (!m_Table.IsHTMLTable)
			{
                tableCell.Parent = this;

                if (cellStartPos != -1)
                {
                    tableCell.CurrentPosition = cellStartPos;
                }

                tableCell.ParentRow = (WPTableRow)m_Table.Rows[curRowIndex];

                curCellIndex = m_Table.Rows[curRowIndex].Cells.Add(tableCell);

                if (tableCell.TableCellInfo.bVMergeStart)
                {
                    m_Table.MergedRowColumns.Add(new WPTable.MergedRowColumnInfo(curRowIndex, curCellIndex));
                }
			}
			else
			{
				tableCell.Parent = this;
				tableCell.ParentRow = (WPTableRow)this.m_Table.Rows[this.curRowIndex];

				this.m_Table.Rows[this.curRowIndex].Cells.Add( tableCell );
				ExternalInsertChar('\u0003');
				this.cellStartPos=m_curPos;
				tableCell.CurrentPosition  = m_curPos;
			}
		}

		public void ExternalTableCellEnd()
		{
			if( null == m_Table ) return;

			if (!m_Table.IsHTMLTable)
			{
				int curIndex=m_Table.Rows[curRowIndex].Cells.Count;
				int diff=this.curCellIndex;
				if(diff<0)
				{
					diff=0;
				}
				curIndex = curIndex - diff - 1;

                if (curIndex > 0)
                {
                    int totalLength = ((WPTableCell)m_Table.Rows[curRowIndex].Cells[curIndex - 1]).EndPosition;
                    totalLength++;
                    totalLength++;
                    this.prevCellEndPos = totalLength;
                }
                else
                {
                    this.prevCellEndPos = this.cellStartPos;
                }

				// An index outside the row ends the call before any marker is inserted.
				if(curIndex < 0 || curIndex > m_Table.Rows[curRowIndex].Cells.Count)
				{
					return;
				}

				var tableCell=(WPTableCell)m_Table.Rows[curRowIndex].Cells[curIndex];

                tableCell.CurrentPosition = this.prevCellEndPos;
                tableCell.EndPosition = m_curPos;

                curCellIndex--;
                ExternalInsertChar('\u0004');

                if (curCellIndex >= 0)
                {
                    ExternalInsertChar('\u0003');
                }
			}
			else
			{
				// HTML cells close in the order they were added: the row's last cell ends at the
				// cursor.
				var curIndex=m_Table.Rows[this.curRowIndex].Cells.Count;
				var cell=(WPTableCell)m_Table.Rows[curRowIndex].Cells[curIndex-1];
				cell.EndPosition = m_curPos;

				ExternalInsertChar('\u0004');
			}
		}


		public void ExternalTableEnd()
		{
			if( null == m_Table ) return;

			this.m_Table.endPos = m_curPos;

			ExternalInsertChar('\u0006');
			this.ExternalEndParagraph();

			this.m_Table.ResumeLayout();
		}

        /// <summary>
        /// Index in m_Table.Rows of the row receiving cells; -1 before the first row.
        /// </summary>
        int curRowIndex = -1;
        /// <summary>
        /// Countdown of cells still open in the current RTF row; -1 when none remain.
        /// </summary>
        int curCellIndex = -1;
        /// <summary>
        /// Position just after the row's start markers, where the first cell of an RTF row begins.
        /// </summary>
        int cellStartPos = -1;
        /// <summary>
        /// Start position computed for the cell being closed by ExternalTableCellEnd.
        /// </summary>
        int prevCellEndPos = -1;
        #endregion

        /// <summary>
        /// Used for the linked (with column) table , updates the alignment of selected cell in the linked table
        /// </summary>
        /// <param name="cell">Reference to the selected cell</param>
        internal void UpdateAlignmentForCell(WPTableCell cell, int cellIndex)
        {
            // Copies cell's justification onto the cell ExternalTableCellEnd would close next,
            // found with the same index formula, and maps it to a cell alignment: 0 → Near, 1 →
            // Center, 2 → Far, anything else → Near. An exception inside the try block, for
            // example from an index outside the row, is caught and the update stops where it
            // failed.
            if (cell == null) return;

            int cellCount = this.m_Table.Rows[curRowIndex].Cells.Count;
            int diff = this.curCellIndex;

            if (diff < 0)
            {
                diff = 0;
            }

            int curIndex = cellCount - diff - 1;

            if (curIndex > cellCount)
                return;

            try
            {
                ((WPTableCell)this.m_Table.Rows[curRowIndex].Cells[curIndex]).TableCellInfo.jc = cell.TableCellInfo.jc;
                GrapeCity.QuaveRen.Document.Section.CellAlignmentTypes allignment = GrapeCity.QuaveRen.Document.Section.CellAlignmentTypes.Near;
                switch (cell.TableCellInfo.jc)
                {
                    case 0:
                        allignment = GrapeCity.QuaveRen.Document.Section.CellAlignmentTypes.Near; break;
                    case 1:
                        allignment = GrapeCity.QuaveRen.Document.Section.CellAlignmentTypes.Center; break;
                    case 2:
                        allignment = GrapeCity.QuaveRen.Document.Section.CellAlignmentTypes.Far; break;
                    default:
                        allignment = GrapeCity.QuaveRen.Document.Section.CellAlignmentTypes.Near;
                        break;
                }
                ((WPTableCell)this.m_Table.Rows[curRowIndex].Cells[curIndex]).Attributes.Align = allignment;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds m_fields from the text when fields are enabled; a field is "[!" up to the
        /// nearest following "]". Example: in "Hi [!Name] x" the '[' is at 3 and the ']' at 9,
        /// giving name "Name", cp 3 and len 7, the length of the whole marker. A '[' without '!' is
        /// skipped, and "[!" with no later ']' is not recorded.
        /// </summary>
        internal void PrepareFields()
        {
            if (m_bEnableFields)
            {
                m_fields = new List<RtfField>();

                long textLen = m_text.Length;
                
                for (int i = 0; i < textLen - 1; i++)
                {
                    int startPos = m_text.FindNext('[',i);
                    if (startPos == -1) break;
                    i = startPos;

                    if (m_text.GetChar(i) == '[' && m_text.GetChar(i + 1) == '!')
                    {
                        int endPos;

                        for (endPos = i + 2; endPos < textLen; endPos++)
                        {
                            if (m_text.GetChar(endPos) == ']') break;
                        }

                        if (endPos != textLen)
                        {
                            var field =
                                new RtfField(m_text.GetChars(i + 2, endPos - i - 2), i, (endPos - i + 1), this);
                            m_fields.Add(field);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the collected fields from the FieldCollection once; later calls return at once
        /// until InitializeDocumentProperties resets _fieldsUpdated. A null value or one that
        /// formats as "" becomes a single space. Each field runs in its own try block, so a failing
        /// lookup or replacement skips that field, which is also what happens to every field when
        /// obj is not a FieldCollection. ReplaceField replaces every field with the name, so a name
        /// occurring twice in m_fields is replaced twice.
        /// </summary>
        internal void UpdateRtfFields(object obj)
        {
            if (m_fields == null)
            {
                return;
            }

            if (_fieldsUpdated)
            {
                return;
            }

            var fieldCollection = obj as FieldCollection;

            foreach (var f in m_fields)
            {

                try
                {
                    var fld = fieldCollection[f.Name];
                    if (fld != null)
                    {
                        //5501, V1 can produce null references when updating RTF fields
                        if (fld.Value != null)
                        {
                        	var s = fld.Value.ToString();
                        	f.replaceValue = (!string.IsNullOrEmpty(s)) ? s : " ";	
                        }
                        else
                        {
                        	f.replaceValue = " ";	
                        }
                        
                        this.ReplaceField(f.Name, f.replaceValue);
                    }
                }
                catch (Exception)
                {
                }
            }
            _fieldsUpdated = true;
        }
        

        /// <summary>
        /// Moves fields that start after pos by delta so they keep pointing at their markers after
        /// an insert (+) or delete (−). Example: a field at 10 moves to 13 after inserting 3
        /// characters at 5 but stays at 10 for an insert at 10 itself. Lengths are not changed.
        /// </summary>
        void SyncFields(int pos, int delta)
        {
            if (m_fields == null)
            {
                return;
            }

            foreach (var f in m_fields)
            {
                if (f.cp + f.len >= pos && f.cp > pos)
                {
                    f.cp += delta;
                }
            }
        }

        /// <summary>
        /// Overwrites each field named fieldName, compared case-insensitively, with replaceString
        /// after resizing the marker region. Example: "[!Name]" at 3 with len 7 replaced by "Bob"
        /// deletes 4 characters at 3 and writes "Bob" over the remaining 3; replaced by "Alexandra"
        /// it inserts 2 spaces at 4 and overwrites 9 characters from 3. The insert or delete shifts
        /// runs, paragraphs, pictures and later fields, and table positions move afterwards by the
        /// same delta.
        /// </summary>
        public void ReplaceField(string fieldName, string replaceString)
        {
            if (m_bEnableFields && m_fields != null)
            {
                foreach (var f in m_fields)
                {
                    if (string.Equals(fieldName, f.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var replaceLength = replaceString.Length;
                        var deltaLength = replaceLength - f.len; 

                        var absoluteFieldCP = (int)f.cp;

                        if (deltaLength > 0)
                        {
                            this.ExternalInsertString(absoluteFieldCP + 1, new string(' ', deltaLength));
                        }
                        else if (deltaLength < 0)
                        {
                            this.ExternalDeleteChars(absoluteFieldCP, -deltaLength);
                        }

                        var text = m_text;
                        text.SetChars( absoluteFieldCP, replaceString);
                        f.len = replaceLength;
                        f.alreadyReplaced = true;
                        f.currentLen = replaceLength;
                        this.m_TableList.UpdateTablePositions(absoluteFieldCP,deltaLength);
                    }
                }
                ResetCachedData();
            }
        }

        public int Find(char[] characterSet)
        {
		    return Find( characterSet, 0);
		}

	    /// <summary>
	    /// Returns the earliest position from start at which any of the characters occurs, or -1.
	    /// Example: with 'x' first found at 7 and 'y' at 3, {'x', 'y'} gives 3; an empty set gives
	    /// -1.
	    /// </summary>
	    public int Find(char[] characterSet, int start)
	    {
	        int pos = -1;
            var len = characterSet.Length;

	        for (var i = 0; i < len; i++)
	        {
	            var ret = m_text.FindNext(characterSet[i], start);

                // The first result is taken as is, even -1, so a later hit can still replace it;
                // after that only smaller non-negative results win.
                if (pos == -1)
                {
                    pos = ret;
                }
                else if (ret != -1 && ret < pos)
                {
                    pos = ret;
                }
            }

	        return pos;
	    }

	    public int Find(string str, int start)
	    {
		    return m_text.FindNext(str, start);
		}
       
		public int Find(string str, int start, FindOptions findOptions)
		{
			return m_text.FindNext(str, start, findOptions);
		}


    /// <summary>
    /// Copies the replacement value to every field with the same name without touching the text;
    /// m_fields must already be built, as a null list makes the foreach throw.
    /// </summary>
    public void UpdateFieldValue( RtfField inField )
    {
		foreach (var f in m_fields)
		{
			if(string.Equals(inField.Name, f.Name, StringComparison.InvariantCultureIgnoreCase))
			{
				f.replaceValue = inField.replaceValue;
			}
		}
	}


	#region Internals Helper Functions 

		/// <summary>
		/// Example: if the paragraph before cp ends with its mark at 9, the result is 10; any cp in
		/// the first paragraph gives 0.
		/// </summary>
		public int GetParagraphStartPosition(int cp)
        {
			var index=m_papList.GetPapIndex(cp);
			if(index==0)
			{
				return 0;
			}

			var pap=m_papList.GetParagraphEntry(index -1);
			return pap.CharPos+1;
		}

		/// <summary>
		/// Matches the face name exactly (ordinal, case-sensitive) together with the character set;
		/// returns the first match, or -1 also when there is no table.
		/// </summary>
		int FindFontEntry( string fontName, int charSet )
		{
			if( m_fontTable != null )
			{
				int count = m_fontTable.Count;
				for( var i = 0 ; i < count ; i++ )
				{
					var fe = m_fontTable[ i ];
					if( fe.charSet == charSet && fe.m_faceName == fontName ) return i;
				}
			}
			return -1;
		}


		/// <summary>
		/// Uses a copy of the style's character format when no run covers cp (no run found, or cp
		/// before its start); otherwise GetCachedChp derives the format from the style format and
		/// the run.
		/// </summary>
		void GetCharFormatAndTextRun(int cp,int len,out WpTextRun textRun,out CharFormat charFormat)
		{
			textRun = m_textRuns.FindTextRun( cp);

			WPParaList.WPPapEntry pap = m_papList.GetPap( cp);
			var chp = m_styleSheet[ pap.m_styleIndex].m_pap.m_chp;

			if( textRun == null || cp < textRun.Start)
			{
				charFormat=new CharFormat();
				// No override, char same as para
				chp.CopyTo(charFormat);
			}
			else
			{
				charFormat = m_textRuns.GetCachedChp( chp,textRun);
			}
		}

		/// <summary>
		/// Starts from a copy of the style's paragraph format and applies only the text run's
		/// modifiers when cp lies at or after the run start; the paragraph entry's own modifier
		/// list is not applied here.
		/// </summary>
		void GetParaFormatAndTextRun(int cp,out WpTextRun textRun,out ParaFormat paraFormat )
		{
			textRun = m_textRuns.FindTextRun( cp);

			WPParaList.WPPapEntry pap = m_papList.GetPap( cp);
			var format = m_styleSheet[ pap.m_styleIndex].m_pap;

			paraFormat=new ParaFormat();
			format.CopyTo(paraFormat);

			if( textRun != null && textRun.m_mods != null)
			{
				if( cp >= textRun.Start)
				{
					textRun.m_mods.ApplyParaFormat( paraFormat );
				}
			}
		}
		#endregion

		#region IRichTextBox Members

		/// <summary>
		/// Builds a new Font on every call from the font table entry and the format at cp:
		/// fontSizeH is halved, so 24 gives 12 pt, and any non-zero underline style becomes
		/// Underline. Returns null when the font index is outside the table.
		/// </summary>
		public object GetFont(int cp, int len)
		{
			WpTextRun textRun;
			CharFormat charFormat;
			GetCharFormatAndTextRun(cp,len,out textRun,out charFormat);

			if(charFormat.iFontIndex<0 || charFormat.iFontIndex>=m_fontTable.Count)
			{
				return null;
			}

			var fontEntry = m_fontTable[ charFormat.iFontIndex];

			FontStyle fontstyle=FontStyle.Regular;
			if(charFormat.bBold)
			{
				fontstyle|=FontStyle.Bold;
			}
			if(charFormat.bItalic)
			{
				fontstyle|=FontStyle.Italic;
			}
			if(charFormat.underlineStyle!=0)
			{
				fontstyle|=FontStyle.Underline;
			}
			if(charFormat.bStrike)
			{
				fontstyle|=FontStyle.Strikeout;
			}

			return new Font(fontEntry.m_faceName,charFormat.fontSizeH/2.0f ,fontstyle);
		}

		/// <summary>
		/// Applies all of font's properties to the range as one modifier list: the font entry is
		/// found by name and GDI character set or appended, the size is doubled and truncated (10.5
		/// pt → 21), and underline maps to style 1 or 0.
		/// </summary>
		public void SetFont(int cp, int len, Font font)
		{
		    if (m_fontTable == null)
		    {
		        m_fontTable = new List<FontEntry>();
		    }

			WPModifierList mod=new WPModifierList();

            // find the font entry
			int fontIndex=FindFontEntry(font.Name,font.GdiCharSet);
			if(fontIndex==-1)
			{
				// font entry not found, create one
				FontEntry fontEntry=new FontEntry();
				fontEntry.charSet = font.GdiCharSet;
				fontEntry.fontfamily = 0;
				fontEntry.m_faceName = font.Name;
				fontEntry.pitch = 0;

                ExternalMergeFont(fontEntry, out fontIndex);
            }

			mod.SetFontIndex( (short)fontIndex);
			mod.SetFontSize( (short)(font.SizeInPoints * 2));

			mod.SetBold(font.Bold);
			mod.SetItalic(font.Italic);
			mod.SetStrike(font.Strikeout);
			mod.SetUnderlineStyle((byte)(font.Underline?1:0));

			// Format returns false when the range cannot take mod as it is. mod is then applied
			// as a new run at index.
			if( !m_textRuns.Format( cp, len, mod,out var index))
			{
				m_textRuns.FormatEx( cp, len, mod, index);
			}
			ResetCachedData();
		}

		/// <summary>
		/// Divides the stored indent by 1440, so 720 returns 0.5f boxed as object; an unknown type
		/// returns 0f.
		/// </summary>
		public object GetIndent(IndentType iType,int cp)
		{
			WpTextRun textRun;
			ParaFormat paraFormat;

			GetParaFormatAndTextRun(cp,out textRun,out paraFormat);

			switch(iType)
			{
				case IndentType.Left:
					return paraFormat.dxaLeft/1440f;
				case IndentType.Right:
					return paraFormat.dxaRight/1440f;
				case IndentType.Hanging:
					return paraFormat.dxaFirst/1440f;
			}

			return 0f;
		}

		/// <summary>
		/// Upper bound shared by SetIndent and SetCharOffset; 20 × 1440 = 28800 still fits in the
		/// short the indent is cast to.
		/// </summary>
		const float RIGHTINDENT_LIMIT = 20f;

		/// <summary>
		/// Clamps only from above, scales by 1440 and merges the value into the paragraph list for
		/// cp..cp+len: 0.5 becomes 720. Negative values are not clamped, and below about −22.75 the
		/// short cast wraps.
		/// </summary>
		public void SetIndent( IndentType iType,int cp,int len,float indent)
		{
			if( indent >= RIGHTINDENT_LIMIT)
			{
				indent = RIGHTINDENT_LIMIT;
			}

			short word=(short)(indent*1440f);

			WPModifierList mod=new WPModifierList();
			switch(iType)
			{
				case IndentType.Left:
					mod.SetIndent( word);
					break;
				case IndentType.Right:
					mod.SetRightIndent( word);
					break;
				case IndentType.Hanging:
					mod.SetHangIndent( word);
					break;
			}

			m_papList.MergeFormat( cp, len, mod);

			ResetCachedData();
		}

		public void SetJustify(int cp,int len, byte jc)
		{
			WPModifierList mod=new WPModifierList();
			mod.SetJustify(jc);
			m_papList.MergeFormat( cp, len, mod);
			ResetCachedData();
		}
		
		/// <summary>
		/// Returns the stored ARGB integer boxed as object, not a Color, when the index is valid,
		/// and Color.Empty otherwise, so callers receive one of two types.
		/// </summary>
		public object GetTextColor(int cp, int len)
		{
			WpTextRun textRun;
			CharFormat charFormat;

			GetCharFormatAndTextRun(cp,len,out textRun,out charFormat);
			var color = charFormat.textColor;

			if( color >= 0 && color < m_colors.Count)
				return m_colors[color];

			return Color.Empty;
		}

		/// <summary>
		/// An empty color table first gets black at index 0, then color is merged. Example: on an
		/// empty table, setting red stores black at 0 and red at 1 and the modifier uses 1; setting
		/// black finds the entry just added and uses 0.
		/// </summary>
		public void SetTextColor(int cp,int len,Color color)
		{
			WPModifierList mod=new WPModifierList();
			if( m_colors.Count == 0)
			{
				// No colors, create default table entries....
				ExternalMergeColor( Color.Black, out var defaultIndex);
			}
			ExternalMergeColor( color, out var indx);
			mod.SetTextColor( (short)indx);

			if( !m_textRuns.Format( cp, len, mod,out var index))
			{
				m_textRuns.FormatEx( cp, len, mod, index);
			}
			ResetCachedData();
		}

		/// <summary>
		/// Clamps offset to −20..20 and stores it times 72: 0.5 becomes 36, and GetCharOffset
		/// divides by 72 to return 0.5. Parts below 1/72 are truncated by the short cast.
		/// </summary>
		public void SetCharOffset(int cp,int len,float offset)
		{
			var mod=new WPModifierList();
			if ( offset < -20f)  offset =  -20f;
			if ( offset > RIGHTINDENT_LIMIT)  offset = RIGHTINDENT_LIMIT;
			mod.SetVPosition( (short)(offset * 72f));

			if( !m_textRuns.Format( cp, len, mod,out var index))
			{
				m_textRuns.FormatEx( cp, len, mod, index);
			}
			ResetCachedData();
		}

		public object GetCharOffset(int cp,int len)
		{
			WpTextRun textRun;
			CharFormat charFormat;

			GetCharFormatAndTextRun(cp,len,out textRun,out charFormat);

			return charFormat.vPosition/72f;

		}

		public void SetProtected(int cp,int len,bool bProtect)
		{
			WPModifierList mod=new WPModifierList();
			mod.SetProtect( bProtect);

			if( !m_textRuns.Format( cp, len, mod,out var index))
			{
				m_textRuns.FormatEx( cp, len, mod, index);
			}
			ResetCachedData();
		}

		public object GetProtected(int cp,int len)
		{
			WpTextRun textRun;
			CharFormat charFormat;

			GetCharFormatAndTextRun(cp,len,out textRun,out charFormat);

			return charFormat.bProtect;
		}

		public object GetTextBackColor(int cp, int len)
		{
			WpTextRun textRun;
			CharFormat charFormat;

			GetCharFormatAndTextRun(cp,len,out textRun,out charFormat);
			var color = charFormat.backColor;

			if( color >= 0 && color < m_colors.Count)
				return m_colors[color];

			return Color.Empty;
		}

		/// <summary>
		/// Example: on an empty table, setting black stores black at 0 and (1, 1, 1) at 1, and the
		/// modifier uses 1, so the default entry is never the background color.
		/// </summary>
		public void SetTextBackColor(int cp, int len, Color color)
		{
			WPModifierList mod=new WPModifierList();
			if( m_colors.Count == 0)
			{
				// No colors, create default table entries....
				ExternalMergeColor( Color.Black, out var defaultIndex);
			}

			if( color == Color.Black ) //COMPATIBILITY : par Black marche pas pour le reader !!
				color = Color.FromArgb( 1, 1, 1);

			ExternalMergeColor( color, out var indx);
			mod.SetBackColor( (short)indx);

			if( !m_textRuns.Format( cp, len, mod,out var index))
			{
				m_textRuns.FormatEx( cp, len, mod, index);
			}
			ResetCachedData();
		}

        /// <summary>
        /// Get the font name applicable for the given range of characters.
        /// </summary> 
        public string GetFontName(int cp, int len)
        {
            // Unlike GetFont this does not check the index, so a format whose font index lies
            // outside the table throws ArgumentOutOfRangeException.
            WpTextRun textRun;
            CharFormat charFormat;

            this.GetCharFormatAndTextRun(cp, len, out textRun, out charFormat);

            return m_fontTable[charFormat.iFontIndex].m_faceName;
        }

        /// <summary>
        /// Set the font for a set of charaters.
        /// </summary>
        /// <param name="cp"></param>
        /// <param name="len"></param> 
        /// <param name="fontName"></param> 
        public void SetFontName(int cp, int len, string fontName)
        {
            // Builds the character format at cp, switches its font index to an entry for fontName
            // with SYMBOL_CHARSET, and applies it through the selection path: SyncCharFormat diffs
            // it against m_selCharFormat and m_selMod is formatted onto the range. As the diff is
            // taken against the selection format, m_selMod can also carry properties in which cp
            // differs from the selection. m_selMod and the pending flag stay set and
            // m_selCharFormat now equals this format, so the next inserted text gets the same
            // modifiers.
            var textRun = m_textRuns.FindTextRun(cp);
            var pap = m_papList.GetPap(cp);
            var chp = m_styleSheet[pap.m_styleIndex].m_pap.m_chp;

            CharFormat charFormat;
            if (textRun == null || cp < textRun.Start)
            {
                charFormat = new CharFormat();
                // No override, char same as para
                chp.CopyTo(charFormat);
            }
            else
            {
                charFormat = m_textRuns.GetCachedChp(chp, textRun);
            }
            
			// This applies fontName with the symbol character set to the given range.
			int fontIndex = FindFontEntry(fontName, SYMBOL_CHARSET);
			if (fontIndex == -1)
            {
				FontEntry fontEntry=new FontEntry
				{
					charSet = SYMBOL_CHARSET,
					fontfamily =  0,
					m_faceName = fontName,
					pitch = 0
				};

				m_fontTable.Add(fontEntry);
                
                fontIndex = m_fontTable.Count - 1;
            }
            
            charFormat.iFontIndex = ( short) fontIndex;
            this.SyncCharFormat(charFormat);
			if(!m_textRuns.Format( cp, len, m_selMod,out var index))
			{
				CreateOptimizedModList( cp, m_selMod );
				m_textRuns.FormatEx( cp, len, m_selMod, index);
			}
            ResetCachedData();
        }

		#endregion

		#region IDOMForms Test Helper Implementation

		/// <summary>
		/// The T_ helpers expose internal structures for tests; apart from T_Format and
		/// T_DebugLines none of them formats, and none resets cached data.
		/// </summary>
		public int T_GetParagraphCount()
		{
			return m_papList.GetParaCount();
		}

		/// <summary>
		/// Returns "(empty)" for an empty paragraph. When the range starts with '\r' or '\n' the
		/// read begins one character later with the same length, so it ends on the paragraph mark:
		/// with cpLast 10, cpLim 15 and '\r' at 10, characters 11–15 come back.
		/// </summary>
		public string T_GetParagraphText(int index)
		{
			var cpLast=0;
			if( index != 0)
			{
				var pap=m_papList.GetParagraphEntry(index-1);
				cpLast = pap.CharPos + 1;
			}

			var pap2=m_papList.GetParagraphEntry(index);
			var cpLim=pap2.CharPos;


			var deltaCp = cpLim - cpLast;
			if(deltaCp==0)
			{
				return "(empty)";
			}

			if(m_text.GetChar( cpLast)=='\r' || m_text.GetChar(cpLast)=='\n')
			{
				return m_text.GetChars( cpLast+1 , cpLim - cpLast );
			}
			return m_text.GetChars( cpLast, cpLim - cpLast );
		}

		public string T_GetParagraphStyle(int index)
		{
			var pap = m_papList.GetParagraphEntry( index );
			return m_styleSheet[pap.m_styleIndex].m_name;
		}

		public void T_GetParagraphModifiers(int parIndex,System.Collections.ArrayList outList)
		{
			var paragraph=m_papList.GetParagraphEntry(parIndex);
			paragraph.m_papmod.Dump(m_styleSheet,paragraph.m_styleIndex , outList );
		}

		public int T_GetTextRunCount()
		{
			return m_textRuns.Count;
		}

		public void T_GetTextRunInfo(int index,out int start,out int len,out string content)
		{
			var textRun=m_textRuns[index];
			start = textRun.Start;
			len = textRun.Len;
			content = m_text.GetChars(start,len);
		}

		public void T_GetTextRunModifiers(int index,System.Collections.ArrayList list)
		{
			var textRun=m_textRuns[index];
			if(textRun.m_mods!=null)
			{
				textRun.m_mods.Dump(m_styleSheet,this.m_papList.GetPap(textRun.Start).m_styleIndex , list);
			}
		}

		internal long T_GetTextLength()
		{
			return m_text.Length;
		}

		internal System.Collections.ArrayList T_GetLines()
		{
			if(m_formatter!=null)
			{
				return new System.Collections.ArrayList(m_formatter.Lines);
			}
			return null;
		}

		internal void T_Format(float documentWidth)
		{
			this.ReFormatDocument(documentWidth);
		}

		internal WPTableList T_GetTableList()
		{
			return m_TableList;
		}

		/// <summary>
		/// Calls are compiled away unless DEBUG is defined; it re-runs Format on the existing
		/// formatter without recording the width.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		internal void T_DebugLines(float docWidth )
		{
			if(m_formatter!=null)
			{
				m_formatter.Format( docWidth, true);
			}
		}

		internal ParaFormatDiff T_GetParagraphFormatDiff( int parIndex )
		{
			return this.GetParagraphFormatDiff(parIndex);
		}

		internal WPModifierList T_GetTextRunModifierList(int textRunIndex)
		{
			return m_textRuns[textRunIndex].m_mods;
		}

		internal string T_GetTextRunText(int textRunIndex)
		{
			var textRun=m_textRuns[textRunIndex];
			return this.GetText(textRun.Start,textRun.Len);
		}

		#endregion


		#region ICloneable Members

		/// <summary>
		/// Copies the document structures through their own Clone methods, the color and hyperlink
		/// lists by value and fonts and fields element by element. ResourceLocator, RTBWidth,
		/// m_cachedRTF, m_htmlText, m_bMultiline, isDesignTime, m_bNeedFormatting and the
		/// table-building indexes are not copied, so the clone starts with constructor defaults for
		/// them and re-encodes RTF on first read. m_Table is cloned on its own rather than taken
		/// from the cloned table list.
		/// </summary>
		public object Clone()
		{
			var rt = new RichText();

			rt.m_dop =(DOP) m_dop.Clone();
			rt.m_textRuns =(WPTextRunList) m_textRuns.Clone();
			rt.m_papList=(WPParaList) m_papList.Clone();
			rt.m_styleSheet=(WpStyleSheet) m_styleSheet.Clone();

			rt.m_text = (WpTextBuffer)m_text.Clone();
			rt.m_selMod = (WPModifierList) m_selMod.Clone();
			rt.m_pictureTable=(PictureTable) m_pictureTable.Clone();
			rt.m_selCharFormat =(CharFormat) m_selCharFormat.Clone();
			rt.m_colors = new List<int>(m_colors);

			rt.m_curPos = m_curPos;
			rt.m_bCharFormatPending = m_bCharFormatPending;
			rt.m_fontTable = CloneList(m_fontTable);

			rt.m_Table = m_Table != null ? (WPTable) m_Table.Clone() : null;
			rt.m_TableList = m_TableList != null ? (WPTableList) m_TableList.Clone() : null;
			rt._fieldsUpdated = this._fieldsUpdated;
			rt.m_bEnableFields = m_bEnableFields;
			

			rt.m_prevFormatWidth = this.m_prevFormatWidth;
			rt.m_formatter = this.m_formatter!=null ? (WPFormatter)this.m_formatter.Clone() : null;

			rt.m_fields = CloneList(m_fields);
			rt.m_hyperlinks = new List<string>(m_hyperlinks);

			return rt;
		}

		/// <summary>
		/// Null stays null; each element is cloned through ICloneable, so a null element throws.
		/// </summary>
		private static List<T> CloneList<T>(IList<T> list) where T : ICloneable
		{
			if(list == null) return null;

			var rt = new List<T>(list.Count);
			foreach (var item in list)
			{
				rt.Add((T)item.Clone());
			}
			return rt;
		}

		#endregion

        /// <summary>
        /// Returns 932 when there is no font table, the index is past its end, or the entry's
        /// character set is 1 or 2; other character sets are mapped by the RTF decoder. A negative
        /// index throws from the list indexer.
        /// </summary>
        internal int GetCodePage(int fontIndex)
        {
            if (m_fontTable == null) return 932;
			// Removing exception
			if (m_fontTable.Count == 0 || fontIndex >= m_fontTable.Count) return 932;

            FontEntry pEntry = m_fontTable[(int)fontIndex];
            if (pEntry.charSet != 1 && pEntry.charSet != 2)
                return Decoder.RTFDecoder.GetCodePageFromCharSet(pEntry.charSet);
            else
                return 932;

        }

		/// <summary>
		/// Disposes the picture images and clears the table list. InitializeDocumentProperties
		/// reuses both objects, so a Clear after Dispose works on the emptied ones.
		/// </summary>
		public void Dispose()
		{
			if (m_pictureTable != null)
			{
				m_pictureTable.Cleanup();
			}

			if (m_TableList != null)
			{
				m_TableList.Clear();
			}
		}

        /// <summary>
        /// Holds the document's pictures ordered by CharPos, the position of each NUL placeholder.
        /// InsertItem keeps that order and InsertData and DeleteData move items with text edits,
        /// which lets lookups stop at the first item past the wanted position.
        /// </summary>
        internal sealed class PictureTable : ICloneable
        {
            private readonly IList<PictItem> _pictures;

            public PictureTable() : this(new List<PictItem>())
            {}

            private PictureTable(IList<PictItem> pictures)
            {
                if (pictures == null) throw new ArgumentNullException("pictures");
                _pictures = pictures;
            }

            public void Cleanup()
            {
                foreach (var pictItem in _pictures)
                {
                    if (pictItem != null && pictItem.Image != null)
                    {
                        pictItem.Image.Dispose();
                    }
                }

                _pictures.Clear();
            }

	        internal PictItem GetItem(int index)
	        {
	            return _pictures[index];
	        }

	        /// <summary>
	        /// Linear search that returns -1 as soon as it passes cp, relying on the ordering.
	        /// </summary>
	        public int GetPictureIndex(int cp)
	        {
	            for (var i = 0; i < _pictures.Count; i++)
	            {
	                var cItem = _pictures[i];
	                if (cItem.CharPos > cp) return -1;
	                if (cItem.CharPos == cp) return i;
	            }

	            return -1;
	        }

	        internal PictItem GetItemAtCharPos(int cp)
	        {
	            var index = GetPictureIndex(cp);
	            return index == -1 ? null : GetItem(index);
	        }

			/// <summary>
			/// Returns the picture size in inches. Metafiles start from pixel size over resolution,
			/// take the goal size (1440 per inch) instead when both goal values are set, then apply
			/// scalex and scaley as percentages: goalWidth 2880 with scalex 50 gives 1 inch.
			/// Bitmaps only report a goal size, unscaled; without one, without an image or without
			/// a picture the size is 0 × 0.
			/// </summary>
			public SizeF GetPictureSize( int cp )
			{
				PictItem cItem = this.GetItemAtCharPos( cp );
				if( cItem != null )
				{
				    var size = new SizeF( 0, 0 );

					switch( cItem.Info.pictType )
					{
						case Decoder.PictInfo.PictureType.EMF:
						case Decoder.PictInfo.PictureType.WMETAFILE:
							
							if (cItem.Image == null)
							    return size;

						{
							var imgSize = cItem.Image.Size;
					
							size.Width = imgSize.Width / cItem.Image.HorizontalResolution; 
							size.Height = imgSize.Height / cItem.Image.VerticalResolution;

							if( cItem.Info.goalWidth != -1 && cItem.Info.goalHeight != -1 )
							{
								size.Width = cItem.Info.goalWidth / 1440f;
								size.Height = cItem.Info.goalHeight / 1440f;
							}
							if( cItem.Info.scalex != 100 || cItem.Info.scaley != 100 )
							{
								size.Width *= cItem.Info.scalex / 100f;
								size.Height *= cItem.Info.scaley / 100f;
							}
							return size;
						}

						case Decoder.PictInfo.PictureType.None:
						case Decoder.PictInfo.PictureType.PNG:
						case Decoder.PictInfo.PictureType.JPEG:
						case Decoder.PictInfo.PictureType.DIBITMAP:
							if (cItem.Image == null)
                                return size;

							if( cItem.Info.goalWidth != -1 && cItem.Info.goalHeight != -1 )
							{
								size.Width = cItem.Info.goalWidth / 1440f;
								size.Height = cItem.Info.goalHeight / 1440f;
								return size;
							}
							break;
					}
				}

				return new SizeF( 0, 0 );
			}


	        /// <summary>
	        /// With a goal size the image is stretched to DrawingSize times the device DPI, so 2
	        /// inches at 96 DPI is 192 pixels wide; otherwise it is drawn at its own size when
	        /// present.
	        /// </summary>
	        public void Render(Graphics graphics, int index,float x ,float y)
	        {
	            PictItem pictItem = this.GetItem(index);
                if (pictItem.Info.goalWidth != -1 && pictItem.Info.goalHeight != -1)
                {
                    graphics.DrawImage(pictItem.Image, (int)x, (int)y, (int)(pictItem.DrawingSize.Width * graphics.DpiX), (int)(pictItem.DrawingSize.Height * graphics.DpiY));
                }
                else
                {
                    if (pictItem.Image != null)
                    {
                        graphics.DrawImage(pictItem.Image, (int)x, (int)y);
                    }
                }
	        }

           
			/// <summary>
			/// The page receives a clone of the image, so disposing this table's images later does
			/// not affect what the page holds; an item without an image is skipped.
			/// </summary>
			public void RenderToPage(GrapeCity.QuaveRen.Document.Section.Page page, int pictureIndex, float x ,float y)
			{
				PictItem pictItem = this.GetItem(pictureIndex);
				
				if( pictItem.Image != null )
				{
					page.DrawImage((Image)pictItem.Image.Clone(), x, y, pictItem.DrawingSize.Width, pictItem.DrawingSize.Height);
				}
			}

			/// <summary>
			/// Finds the first index whose CharPos is at or after pos; false means every item lies
			/// before pos.
			/// </summary>
			private bool TryGetIndexWithGreaterCharPos(int pos, out int index)
			{
			    index = 0;

			    while (index < _pictures.Count)
			    {
			        var pictItem = GetItem(index);
			        if (pos <= pictItem.CharPos)
			        {
			            return true;
			        }

			        index++;
			    }

			    return false;
			}

			/// <summary>
			/// Shifts every picture at or after cp by chars. Example: items at 2 and 7 with 3
			/// inserted at 5 become 2 and 10; an insert at 2 moves the item at 2 to 5, and
			/// InsertPicture calls this before InsertItem so only the older picture moves.
			/// </summary>
			public void InsertData(int cp, int chars)
			{
                if (cp < 0) throw new ArgumentOutOfRangeException("cp");

                if (chars < 0) throw new ArgumentOutOfRangeException("chars");

                int index;
                if (!TryGetIndexWithGreaterCharPos(cp, out index)) return;
			    
				while(index < _pictures.Count)
				{
					GetItem(index).CharPos += chars;
			        index++;
				}
			}

            /// <summary>
            /// Removes and disposes pictures in [cp, cp + chars), then moves later ones down by
            /// chars. Example: items at 2, 5 and 9 with 3 deleted at 4: the item at 5 is removed
            /// and the one at 9 becomes 6.
            /// </summary>
            public void DeleteData(int cp, int chars)
	        {
                if (cp < 0) throw new ArgumentOutOfRangeException("cp");

                if (chars < 0) throw new ArgumentOutOfRangeException("chars");

                int index;
                if (!TryGetIndexWithGreaterCharPos(cp, out index)) return;
                
	            for (var i = index; i < _pictures.Count; i++)
                {
                    var item = this.GetItem(i);
                    if (item == null) continue;

                    if (item.CharPos >= cp + chars) break;

	                if (item.Image != null)
	                {
	                    item.Image.Dispose();
	                }

                    _pictures.RemoveAt(i);

                    // Stepping back keeps i on the element that slid into the removed slot.
                    i--;
                }

                // Starting again at index shifts only the surviving items, all of which lie at or
                // after cp + chars.
                for (var i = index; i < _pictures.Count; i++)
                {
                    this.GetItem(i).CharPos -= chars;
                }
			}

			/// <summary>
			/// Inserts before the first item at or after cp, or at the end, keeping the list
			/// ordered; an item already at cp ends up after the new one.
			/// </summary>
			public void InsertItem(int cp, Image image, Decoder.PictInfo pictInfo)
			{
                if (cp < 0) throw new ArgumentOutOfRangeException("cp");
                
                int index;
                if (!TryGetIndexWithGreaterCharPos(cp, out index))
                {
                    index = _pictures.Count;
                }

                _pictures.Insert(index, new PictItem(cp,image,pictInfo));

			}


            public IList<PictItem> Pictures
            {
                get { return _pictures; }
            }

            #region ICloneable Members

            /// <summary>
            /// Null items are dropped and each image is cloned.
            /// </summary>
            public object Clone()
	        {
	            var pictures = _pictures
	                .Where(item => item != null)
	                .Select(item=>(PictItem)item.Clone())
	                .ToList();

                var rt = new PictureTable(pictures);

	            return rt;
	        }

	        #endregion
	        

	        /// <summary>
	        /// Top edge for a picture standing on the baseline: y 1, baseline 0.2 and height 0.5
	        /// give 0.7.
	        /// </summary>
	        internal float CalculateImageYOffset(int pictureIndex, float y, float baseLinePos )
	        {
                var pictItem = this.GetItem(pictureIndex);

	            return y + baseLinePos - pictItem.DrawingSize.Height;
	        }


	        /// <summary>
	        /// Pairs a picture with its placeholder position; image and info are fixed, and only
	        /// CharPos changes as text moves.
	        /// </summary>
	        internal sealed class PictItem : ICloneable
	        {
	            private readonly Image _image;
	            private readonly Decoder.PictInfo _info;
	            private int _charPos;

	            private SizeF? _drawingSize;

	            public PictItem(int cp, Image image, Decoder.PictInfo pictInfo)
	            {
	                _charPos = cp;
	                _image = image;
	                _info = pictInfo;
	            }

	            public int CharPos
	            {
	                get { return _charPos; }
	                set { _charPos = value; }
	            }

	            public Image Image
	            {
	                get { return _image; }
	            }

	            public Decoder.PictInfo Info
	            {
	                get { return _info; }
	            }

	            /// <summary>
	            /// Computed once and cached; image and info are readonly, so the value cannot go
	            /// stale. Without a goal size it is pixels over resolution, unscaled; with one it
	            /// is goal / 1440 times the scale percentages, so 1440 at scale 200 gives 2.
	            /// </summary>
	            public SizeF DrawingSize
	            {
                    get
                    {
                        if(!_drawingSize.HasValue)
                        {
                            if (_info.goalWidth == -1 || _info.goalHeight == -1)
                            {
                                _drawingSize=new SizeF(this.Image.Width / this.Image.HorizontalResolution, this.Image.Height / this.Image.VerticalResolution);
                            }
                            else
                            {
                                _drawingSize =  new SizeF(
                                    (float)(_info.goalWidth / 1440f) * _info.scalex / 100,
                                    (float)(_info.goalHeight / 1440f) * _info.scaley / 100);
                            }    
                        }

                        return _drawingSize.Value;
                    }
	            }

	            #region ICloneable Members

	            /// <summary>
	            /// The image is cloned and the cached drawing size is not copied, so the clone
	            /// computes it again.
	            /// </summary>
	            public object Clone()
	            {
	                var charPos = _charPos;
	                var image = _image != null ? (Image)_image.Clone() : null;
	                var pictInfo = _info;
	                var rt = new PictItem(charPos, image, pictInfo);
	                
	                return rt;
	            }

	            #endregion
	        }
	    }

		/// <summary>
		/// Values combine as bit flags: MatchCase | WholeWord is 5.
		/// </summary>
		[Flags]
		public enum FindOptions
		{
			None = 0,
			MatchCase = 1,
			Reverse = 2,
			WholeWord = 4,
		}

		internal enum IndentType
		{
			Left = 0,
			Right = 1,
			Hanging = 2,
		}

	    #endregion
    }
}
