/*
 * Keeps a rich text document as one flat character buffer plus structures keyed by character
 * position (paragraph entries, formatted runs, pictures, tables and bracketed fields), converts it
 * to and from RTF and HTML, and lays it out for drawing. Decoders fill it through the External*
 * calls, which insert at m_curPos and shift every position-keyed structure by the same amount, so
 * all of them stay aligned with the text. Tables and pictures are marked by control characters
 * inside the text. Character and paragraph formats are stored as modifier lists holding only
 * differences from the paragraph style. Edits mark layout and cached RTF stale, and both are
 * rebuilt lazily when next requested.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Drawing.Imaging;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;
using DataDynamics.EvviRio.Decoder;
using DataDynamics.EvviRio.Encoder;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using Size = System.Drawing.Size;

namespace DataDynamics.EvviRio
{
    /// <summary>
    /// Implements ITextDecodeEvents, and the RTF and HTML decoders receive this instance as their
    /// target when loading; Clone produces a copy and Dispose releases picture images and tables.
    /// </summary>
    internal class RichText : ITextDecodeEvents, ICloneable, IDisposable
    {
        #region Private variables

        /// <summary>
        /// Width used for HTML decoding and for the layout done right after an HTML load; RTF
        /// loading and the render calls take their width from the caller instead.
        /// </summary>
        private float rtbWidth;

        #region internal properties

        public float RTBWidth
        {
            get { return rtbWidth; }
            set { rtbWidth = value; }
        }
        #endregion
        /// <summary>
        /// Tables in document order; each is tied to the text by its cp, the position of its start
        /// marker, and is laid out before each formatting pass and checked after it.
        /// </summary>
        WPTableList m_TableList = new WPTableList();
        /// <summary>
        /// Builder state while a decoder emits a table: the row and cell being filled, where the
        /// current cell's text starts, and the computed start of the cell being closed; -1 means
        /// none yet.
        /// </summary>
        int curRowIndex = -1;
        int curCellIndex = -1;
        int cellStartPos = -1;
        int prevCellEndPos = -1;
        /// <summary>
        /// Table currently being built; set by ExternalTableStart and used by the row, cell and end
        /// calls, which return early while it is null.
        /// </summary>
        WPTable m_Table;

        /// <summary>
        /// Set once UpdateRtfFields has substituted data values, so later calls do nothing until
        /// InitializeDocumentProperties clears it.
        /// </summary>
        internal bool _fieldsUpdated;

        const int SYMBOL_CHARSET = 2;

        const float RIGHTINDENT_LIMIT = 20;

        /// <summary>
        /// Flat character buffer holding text, paragraph marks, the zero placeholder of each
        /// picture and the table marker characters; every other position-keyed structure indexes
        /// into it.
        /// </summary>
        WpTextBuffer m_text;
        bool m_bMultiline = true;	//carriage return is new paragraph
        /// <summary>
        /// True while m_selMod carries a format change not applied yet; the next insert applies it
        /// to the inserted characters and then clears both.
        /// </summary>
        bool m_bCharFormatPending;
        /// <summary>
        /// Full effective character format at the insertion point; SyncCharFormat compares against
        /// it and CreateOptimizedModList uses it as the target.
        /// </summary>
        CharFormat m_selCharFormat;
        /// <summary>
        /// Differences to apply to the next inserted characters, rebuilt by SyncCharFormat and
        /// rewritten relative to the paragraph style by CreateOptimizedModList.
        /// </summary>
        WPModifierList m_selMod;
        WPTextRunList m_textRuns;
        WpStyleSheet m_styleSheet;
        DOP m_dop = null;
        /// <summary>
        /// Encoded RTF of the current model; null means it must be regenerated, which
        /// EnsureRtfIsCached does on demand.
        /// </summary>
        string m_cachedRTF;
        string m_htmlText;	//Stores the original html data... rtf field values are not preserved
        /// <summary>
        /// Paragraph entries keyed by the position of each paragraph's end mark; an entry holds a
        /// style index and its paragraph modifiers.
        /// </summary>
        WPParaList m_papList = null;
        /// <summary>
        /// Insertion point used by the parameterless inserts, paragraph ends, pictures and table
        /// markers; each of those moves it past what it inserted.
        /// </summary>
        int m_curPos = 0;
        /// <summary>
        /// Font and color tables; character formats refer to entries by index, and colors are
        /// stored as ARGB integers.
        /// </summary>
        List<FontEntry> m_fontTable = null;
        IList<int> m_colors = null;
        PictureTable m_pictureTable = null;

        float m_prevFormatWidth = 0;	//remember document state
        bool m_bNeedFormatting = false;	//so we know when to regenerate from rtf infomation
        /// <summary>
        /// Layout built for m_prevFormatWidth; ReFormatDocument replaces it, and height, line-cut
        /// and drawing calls query it.
        /// </summary>
        WPFormatter m_formatter;
        /// <summary>
        /// Set by Render, cleared by RenderToPage, and handed to the table list at the next
        /// formatting pass.
        /// </summary>
        bool isDesignTime = false;

        #region Fields support

        /// <summary>
        /// While false, field scanning, position syncing and replacement are all skipped.
        /// </summary>
        bool m_bEnableFields = false;
        /// <summary>
        /// Bracketed fields found by PrepareFields, their positions kept in step with edits by
        /// SyncFields; null until fields are prepared.
        /// </summary>
        IList<RtfField> m_fields;

        #endregion.
        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Creates an empty document with standard styles, default page settings and fields
        /// switched off; InitializeDocumentProperties replaces the style sheet built here with a
        /// fresh standard one.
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
        /// Resets the model to a single empty paragraph: new text, paragraph, run and modifier
        /// structures, a standard style sheet, empty font, color and hyperlink tables, and the
        /// cursor at zero. Page measures are in twips, 1440 per inch. The picture table is reused
        /// but emptied, which disposes its images, and the table list is cleared in place.
        /// </summary>
        void InitializeDocumentProperties()
        {
            m_dop = new DOP();
            m_dop.dxPage = 12240;
            m_dop.dxLeft = m_dop.dxRight = 1800;
            m_dop.dyTop = m_dop.dyBottom = 1440;
            m_dop.dyPage = 15840;
            m_dop.defaultTabWidth = 720;
            m_dop.bShowHiddenText = false;
            m_dop.bWidowCtrl = false;
            m_dop.pgnStart = 0;

            m_textRuns = new WPTextRunList();
            m_papList = new WPParaList();
            m_styleSheet = new WpStyleSheet();
            m_text = new WpTextBuffer();
            m_selMod = new WPModifierList();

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
            // The selection starts in the default style's character format, so text typed into a
            // fresh document follows style 0.
            m_styleSheet[0].m_pap.m_chp.CopyTo(m_selCharFormat);

            m_fontTable = new List<FontEntry>();
            m_colors = new List<int>();

            m_curPos = 0;
            m_bCharFormatPending = false;

            m_prevFormatWidth = 0;
            m_formatter = null;

            m_Table = null;
            if (m_TableList != null)
                m_TableList.Clear();
            else
                m_TableList = new WPTableList();

            // Seeds the paragraph list with one entry for style 0 and no modifiers before any text
            // exists.
            m_papList.InsertParagraph(0, 0, null);

            _fieldsUpdated = false;
            m_hyperlinks = new List<string>();
        }

        #endregion

        #region Properties

        public bool EnableFields
        {
            get { return m_bEnableFields; }
            set { m_bEnableFields = value; }
        }

        /// <summary>
        /// Number of prepared fields, or 0 when PrepareFields has not built a list, for example
        /// while fields are disabled.
        /// </summary>
        public int GetFieldsCount()
        {
            if (m_fields != null)
                return m_fields.Count;
            return 0;
        }

        /// <summary>
        /// Drops all content and formatting, then marks the cached RTF and the layout stale.
        /// </summary>
        public void Clear()
        {
            InitializeDocumentProperties();
            ResetCachedData();
        }

        /// <summary>
        /// Opens the file read-only and decodes it through the stream overload; the file is closed
        /// whether decoding ends normally or throws.
        /// </summary>
        public void LoadFile(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                LoadFile(stream);
        }

        /// <summary>
        /// Decodes RTF into this model, scans for fields and marks caches stale, then encodes the
        /// model again, so RTF afterwards reflects what was parsed rather than the input bytes.
        /// </summary>
        public void LoadFile(Stream stream)
        {
            RTFDecoder dec = new RTFDecoder();
            dec.Decode(stream, this);
            PrepareFields();
            ResetCachedData();

            EnsureRtfIsCached();
        }
        /// <summary>
        /// Decodes HTML at rtbWidth, keeps the decoder's HTML text for the Html getter, lays out
        /// once at that width, then scans fields and regenerates RTF. Because ResetCachedData runs
        /// after this layout, the next render formats again.
        /// </summary>
        public void LoadHtmlStream(Stream stream, System.Text.Encoding encoding)
        {
            using (HtmlDecoder dec = new HtmlDecoder(stream, encoding))
            {
                dec.Decode(this, rtbWidth);
                m_htmlText = dec.HtmlText;
            }
            ReformatOnDemand(rtbWidth);
            PrepareFields();
            ResetCachedData();
            EnsureRtfIsCached();
        }
        /// <summary>
        /// Same sequence as the stream overload, except that the decoder gets a null encoding plus
        /// the file path, and the file is closed before layout.
        /// </summary>
        public void LoadHtmlFile(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (HtmlDecoder dec = new HtmlDecoder(fs, null))
            {
                dec.FilePath = fileName;
                dec.Decode(this, rtbWidth);
                m_htmlText = dec.HtmlText;
            }
            ReformatOnDemand(rtbWidth);
            PrepareFields();
            ResetCachedData();
            EnsureRtfIsCached();
        }

        /// <summary>
        /// Encodes the current model, not the cached RTF string, to the stream.
        /// </summary>
        public void SaveFile(Stream stream)
        {
            RTFEncoder enc = new RTFEncoder();
            enc.Encode(stream, this);
        }

        /// <summary>
        /// Encodes only when nothing is cached and the buffer holds text; an empty document leaves
        /// the cache null, and the RTF getter then returns an empty string.
        /// </summary>
        public void EnsureRtfIsCached()
        {
            if (m_cachedRTF == null && m_text.Length > 0)
            {
                RTFEncoder enc = new RTFEncoder();
                enc.Encode(out m_cachedRTF, this);
                //Strip '\0' characters from the string. THey are causing random string corruption bugs.
                if (m_cachedRTF != null)
                {
                    // Zero characters become spaces and a fixed hyperlink-target sequence is
                    // removed; the RTF setter applies the same two replacements.
                    m_cachedRTF = m_cachedRTF.Replace('\0', ' ');
                    m_cachedRTF = m_cachedRTF.Replace(" \\\\t \"_blank\"", "");
                }
            }
        }

        /// <summary>
        /// Marks the layout for rebuilding and drops the encoded RTF; the character and paragraph
        /// Set* methods below all end with it.
        /// </summary>
        void ResetCachedData()
        {
            m_bNeedFormatting = true;
            m_cachedRTF = null;
        }

        public string RTF
        {

            // Encodes lazily on the first read after a change.
            get
            {
                if (m_cachedRTF == null) EnsureRtfIsCached();
                return m_cachedRTF ?? "";
            }
            // Clearing the HTML source keeps Html from reporting markup that no longer matches.
            // The cache keeps the sanitized copy, the decoder receives the value as given, and
            // fields are rescanned afterwards.
            set
            {
                m_htmlText = null;
                this.m_cachedRTF = value;
                if (m_cachedRTF != null)
                {
                    m_cachedRTF = m_cachedRTF.Replace('\0', ' ');
                    m_cachedRTF = m_cachedRTF.Replace(" \\\\t \"_blank\"", "");
                }
                RTFDecoder dec = new RTFDecoder();
                dec.Decode(value, this);
                PrepareFields();
            }
        }


        public string Html
        {
            // HTML captured at the last HTML load or assignment; RTF and Text assignments clear
            // it, after which this returns an empty string.
            get
            {
                return m_htmlText ?? "";
            }
            // Decodes with the current ResourceLocator, lays out at rtbWidth, marks caches stale
            // and rescans fields; RTF is regenerated lazily on the next read.
            set
            {
                using (HtmlDecoder dec = new HtmlDecoder(value))
                {
                    dec.ResourceLocator = ResourceLocator;
                    dec.Decode(this, rtbWidth);
                    m_htmlText = dec.HtmlText;
                }

                ReformatOnDemand(rtbWidth);
                ResetCachedData();
                PrepareFields();
            }
        }

        /// <summary>
        /// Handed to the decoder by the Html setter only; the file and stream loaders do not pass
        /// it.
        /// </summary>
        internal ResourceLocator ResourceLocator { get; set; }

        #endregion

        #region Syncronization
        //Sync the selection modifier so copy operations happen with the selection format     
        public void SyncCharFormat(CharFormat charFormat)
        {
            // Builds m_selMod from only the attributes that differ from the current selection
            // format. Example: turning bold on while all else matches yields a one-entry modifier,
            // sets the pending flag and makes charFormat the new selection format. An identical
            // format leaves everything untouched; if Compare reports a difference in an attribute
            // not checked here, m_selMod ends empty, the pending flag clears and the selection
            // format is not updated.
            if (charFormat.Compare(m_selCharFormat) != 0)
            {
                m_selMod.Clear();

                if (charFormat.backColor != m_selCharFormat.backColor)
                {
                    m_selMod.SetBackColor(charFormat.backColor);
                }

                if (charFormat.bBold != m_selCharFormat.bBold)
                {
                    m_selMod.SetBold(charFormat.bBold);
                }

                if (charFormat.bCaps != m_selCharFormat.bCaps)
                {
                    m_selMod.SetCaps(charFormat.bCaps);
                }

                if (charFormat.bHidden != m_selCharFormat.bHidden)
                {
                    m_selMod.SetHidden(charFormat.bHidden);
                }

                if (charFormat.bItalic != m_selCharFormat.bItalic)
                {
                    m_selMod.SetItalic(charFormat.bItalic);
                }

                if (charFormat.bProtect != m_selCharFormat.bProtect)
                {
                    m_selMod.SetProtect(charFormat.bProtect);
                }

                if (charFormat.bRMarkDel != m_selCharFormat.bRMarkDel)
                {
                    m_selMod.SetRevDeleted(charFormat.bRMarkDel);
                }

                if (charFormat.bStrike != m_selCharFormat.bStrike)
                {
                    m_selMod.SetStrike(charFormat.bStrike);
                }

                if (charFormat.fontSizeH != m_selCharFormat.fontSizeH)
                {
                    m_selMod.SetFontSize(charFormat.fontSizeH);
                }

                if (charFormat.fSpec != m_selCharFormat.fSpec)
                {
                    m_selMod.SetFSpec(charFormat.fSpec != 0);
                }

                if (charFormat.iFontIndex != m_selCharFormat.iFontIndex)
                {
                    m_selMod.SetFontIndex(charFormat.iFontIndex);
                }

                if (charFormat.supersubscript != m_selCharFormat.supersubscript)
                {
                    m_selMod.SetSupersubscript((byte)charFormat.supersubscript);
                }

                if (charFormat.textColor != m_selCharFormat.textColor)
                {
                    m_selMod.SetTextColor(charFormat.textColor);
                }

                if (charFormat.underlineStyle != m_selCharFormat.underlineStyle)
                {
                    m_selMod.SetUnderlineStyle((byte)charFormat.underlineStyle);
                }

                if (charFormat.vPosition != m_selCharFormat.vPosition)
                {
                    m_selMod.SetVPosition((short)charFormat.vPosition);
                }

                if (charFormat.hrefIndex != m_selCharFormat.hrefIndex)
                {
                    m_selMod.SetHyperlink(charFormat.hrefIndex);
                }

                m_bCharFormatPending = m_selMod.Length != 0;
                if (m_bCharFormatPending)
                {
                    charFormat.CopyTo(m_selCharFormat);
                }
            }
        }

        //Sync the selection modifier for ParaFormat
        //This happens only when the paraformat modifier is changed from the ui
        public void SyncParaFormat(ParaFormat paragraphFormat)
        {
            // Works on the paragraph holding m_curPos. The style index is written straight onto
            // that entry, then each setting is compared with the style's base format, not with the
            // entry's current modifiers, and all differences go into one modifier list set at the
            // cursor position.
            WPParaList.WPPapEntry curPap = this.m_papList.GetPap(m_curPos);
            {
                WPParaList.WPPapEntry curPapEntry = curPap;
                ParaFormat pCurPnp = null;

                if (paragraphFormat.styleIndex != curPapEntry.m_styleIndex)
                {
                    curPapEntry.m_styleIndex = paragraphFormat.styleIndex;
                }

                pCurPnp = m_styleSheet[curPapEntry.m_styleIndex].m_pap;
                WPModifierList mod = new WPModifierList();

                bool dirty = false;

                if (paragraphFormat.dxaLeft != pCurPnp.dxaLeft)
                {
                    mod.SetIndent((short)paragraphFormat.dxaLeft);
                    dirty = true;
                }

                if (paragraphFormat.dxaRight != pCurPnp.dxaRight)
                {
                    mod.SetRightIndent((short)paragraphFormat.dxaRight);
                    dirty = true;
                }

                if (paragraphFormat.dxaFirst != pCurPnp.dxaFirst)
                {
                    mod.SetHangIndent((short)paragraphFormat.dxaFirst);
                    dirty = true;
                }

                if (paragraphFormat.dyaAfter != pCurPnp.dyaAfter)
                {
                    mod.SetParaSpaceAfter((ushort)paragraphFormat.dyaAfter);
                    dirty = true;
                }

                if (paragraphFormat.dyaBefore != pCurPnp.dyaBefore)
                {
                    mod.SetParaSpaceBefore((ushort)paragraphFormat.dyaBefore);
                    dirty = true;
                }

                if (paragraphFormat.jc != pCurPnp.jc)
                {
                    mod.SetJustify(paragraphFormat.jc);
                    dirty = true;
                }

                if (paragraphFormat.nowordbreak != pCurPnp.nowordbreak)
                {
                    mod.SetWordBreak(!paragraphFormat.nowordbreak);
                    dirty = true;
                }

                if (paragraphFormat.nowordwrap != pCurPnp.nowordwrap)
                {
                    mod.SetWordWrap(!paragraphFormat.nowordwrap);
                    dirty = true;
                }

                if (paragraphFormat.overflowpunc != pCurPnp.overflowpunc)
                {
                    mod.SetOverflowPunc(paragraphFormat.overflowpunc);
                    dirty = true;
                }

                if (paragraphFormat.lineSpacing != pCurPnp.lineSpacing)
                {
                    mod.SetLineSpace(paragraphFormat.lineSpacing);
                    dirty = true;
                }

                if (paragraphFormat.righttoleft != pCurPnp.righttoleft)
                {
                    mod.SetRightToLeft(paragraphFormat.righttoleft);
                    dirty = true;
                }

                if (paragraphFormat.language != pCurPnp.language)
                {
                    mod.SetLanguage((short)paragraphFormat.language);
                    dirty = true;
                }
                SyncBulletFormat(paragraphFormat.m_bulletFormat, pCurPnp.m_bulletFormat, mod, ref dirty);

                if (dirty)
                {
                    m_papList.SetFormat(m_curPos, 1, mod);
                }

                bool tabDirty = false;
                // Tabs are compared outside the modifier list: they count as changed when exactly
                // one side has no tab list, when the counts differ, or when any stop differs at
                // the same index; two null lists count as equal.
                if ((!(paragraphFormat.tabDesc == null && pCurPnp.tabDesc == null)) &&
                    ((paragraphFormat.tabDesc == null || pCurPnp.tabDesc == null) ||
                     ((paragraphFormat.tabDesc.Count != pCurPnp.tabDesc.Count))))
                {
                    tabDirty = true;
                }
                else if (paragraphFormat.tabDesc != null)
                    for (int i = 0; i < paragraphFormat.tabDesc.Count; i++)
                    {
                        if (pCurPnp.tabDesc[i] != paragraphFormat.tabDesc[i])
                        {
                            tabDirty = true;
                            break;
                        }
                    }

                if (tabDirty)
                {
                    // Tab changes go through their own paragraph-list call, which also receives
                    // the default tab width from the new format.
                    m_papList.SetTabChange(pCurPnp, m_curPos, paragraphFormat.dxTab, paragraphFormat.tabDesc);
                }
            }
        }

        /// <summary>
        /// Appends a modifier for each numbering setting of bulletFormat that differs from the base
        /// and raises dirty when any does; dirty is never lowered here, so the caller's earlier
        /// checks and these share one flag.
        /// </summary>
        public void SyncBulletFormat(BulletFormat bulletFormat, BulletFormat pCurPnp, WPModifierList mod, ref bool dirty)
        {
            if (bulletFormat.pn != pCurPnp.pn)
            {
                mod.SetPnStatus(bulletFormat.pn);
                dirty = true;
            }

            if (bulletFormat.pnlevel != pCurPnp.pnlevel)
            {
                mod.SetPnLevel((short)bulletFormat.pnlevel);
                dirty = true;
            }

            if (bulletFormat.pnnumbering != pCurPnp.pnnumbering)
            {
                mod.SetPnNumberingStyle((short)bulletFormat.pnnumbering);
                dirty = true;
            }

            if (bulletFormat.m_pn_chp.iFontIndex != pCurPnp.m_pn_chp.iFontIndex)
            {
                mod.SetPnFontIndex(bulletFormat.m_pn_chp.iFontIndex);
                dirty = true;
            }

            if (bulletFormat.m_pn_chp.fontSizeH != pCurPnp.m_pn_chp.fontSizeH)
            {
                mod.SetPnFontSize(bulletFormat.m_pn_chp.fontSizeH);
                dirty = true;
            }

            if (bulletFormat.pnindent != pCurPnp.pnindent)
            {
                mod.SetPnIndent((short)bulletFormat.pnindent);
                dirty = true;
            }

            if (bulletFormat.pnstart != pCurPnp.pnstart)
            {
                mod.SetPnStart((short)bulletFormat.pnstart);
                dirty = true;
            }

            if (bulletFormat.pntxtb != pCurPnp.pntxtb)
            {
                // Number text is stored as UTF-16 bytes after a one-byte length. Example: "1."
                // gives 4 bytes, so the modifier holds 5 bytes starting with 4. A text of 128 or
                // more characters gives 256 or more bytes, and the cast keeps only the low 8 bits
                // of that count.
                byte[] charBytes = System.Text.Encoding.Unicode.GetBytes(bulletFormat.pntxtb);
                byte[] modBytes = new byte[charBytes.Length + 1];
                modBytes[0] = (byte)charBytes.Length;
                charBytes.CopyTo(modBytes, 1);
                mod.SetPnTextb(modBytes);
                dirty = true;
            }

            if (bulletFormat.pntxta != pCurPnp.pntxta)
            {
                byte[] charBytes = System.Text.Encoding.Unicode.GetBytes(bulletFormat.pntxta);
                byte[] modBytes = new byte[charBytes.Length + 1];
                modBytes[0] = (byte)charBytes.Length;
                charBytes.CopyTo(modBytes, 1);
                mod.SetPnTexta(modBytes);
                dirty = true;
            }

            if (bulletFormat.pntext != pCurPnp.pntext)
            {
                byte[] charBytes = System.Text.Encoding.Unicode.GetBytes(bulletFormat.pntext);
                byte[] modBytes = new byte[charBytes.Length + 1];
                modBytes[0] = (byte)charBytes.Length;
                charBytes.CopyTo(modBytes, 1);
                mod.SetPnText(modBytes);
                dirty = true;
            }
        }
        //Create an optimized modifier list
        void CreateOptimizedModList(int pos, WPModifierList mods)
        {
            //regenerate list
            mods.Clear();

            // Rewrites mods as the differences between the selection format and the character
            // format of the paragraph style at pos, so a run stores only what departs from its
            // style. Example: in a paragraph whose style is bold, a bold italic selection adds
            // only an italic entry.
            CharFormat basePChp = m_styleSheet[this.m_papList.GetPap(pos).m_styleIndex].m_pap.m_chp;


            if (basePChp.backColor != m_selCharFormat.backColor)
            {
                mods.SetBackColor(m_selCharFormat.backColor);
            }

            if (basePChp.bBold != m_selCharFormat.bBold)
            {
                mods.SetBold(m_selCharFormat.bBold);
            }

            if (basePChp.bCaps != m_selCharFormat.bCaps)
            {
                mods.SetCaps(m_selCharFormat.bCaps);
            }

            if (basePChp.bHidden != m_selCharFormat.bHidden)
            {
                mods.SetHidden(m_selCharFormat.bHidden);
            }

            if (basePChp.bItalic != m_selCharFormat.bItalic)
            {
                mods.SetItalic(m_selCharFormat.bItalic);
            }

            if (basePChp.bProtect != m_selCharFormat.bProtect)
            {
                mods.SetProtect(m_selCharFormat.bProtect);
            }

            if (basePChp.bRMarkDel != m_selCharFormat.bRMarkDel)
            {
                mods.SetRevDeleted(m_selCharFormat.bRMarkDel);
            }

            if (basePChp.bStrike != m_selCharFormat.bStrike)
            {
                mods.SetStrike(m_selCharFormat.bStrike);
            }

            if (basePChp.fontSizeH != m_selCharFormat.fontSizeH)
            {
                mods.SetFontSize(m_selCharFormat.fontSizeH);
            }

            if (basePChp.fSpec != m_selCharFormat.fSpec)
            {
                mods.SetFSpec(m_selCharFormat.fSpec != 0);
            }

            if (basePChp.iFontIndex != m_selCharFormat.iFontIndex)
            {
                mods.SetFontIndex(m_selCharFormat.iFontIndex);
            }

            if (basePChp.supersubscript != m_selCharFormat.supersubscript)
            {
                mods.SetSupersubscript((byte)m_selCharFormat.supersubscript);
            }

            if (basePChp.textColor != m_selCharFormat.textColor)
            {
                mods.SetTextColor(m_selCharFormat.textColor);
            }

            if (basePChp.underlineStyle != m_selCharFormat.underlineStyle)
            {
                mods.SetUnderlineStyle((byte)m_selCharFormat.underlineStyle);
            }

            if (basePChp.vPosition != m_selCharFormat.vPosition)
            {
                mods.SetVPosition((short)m_selCharFormat.vPosition);
            }

            if (basePChp.hrefIndex != m_selCharFormat.hrefIndex)
            {
                mods.SetHyperlink(m_selCharFormat.hrefIndex);
            }
        }
        #endregion

        #region Conversion functions

        public string Text
        {
            get
            {
                // An empty buffer returns an empty string without reading it; otherwise every
                // character is returned, paragraph marks as CR and table and picture markers
                // included.
                if (m_text.Length == 0)
                {
                    return "";
                }
                else
                {
                    //Note: Changing this break everything!!!!
                    //There are several reasons why you need the '\r' character INSIDE strings.
                    return m_text.GetChars(0, (int)m_text.Length);
                }
            }
            // Replaces the whole document with plain text: everything is cleared, the standard
            // style table is rebuilt, a fixed font face is added as font 0, and the selection is
            // synchronised with the default style before the text goes in.
            set
            {
                m_htmlText = null;
                ResetCachedData();
                Clear();
                m_styleSheet.Clear();
                m_styleSheet.BuildStandardStyleTable();
                int i;
                FontEntry fe = new FontEntry();
                fe.m_faceName = "Arial";
                fe.charSet = 0;
                fe.fontfamily = 0;
                fe.m_id = 0;
                fe.pitch = 0;
                ExternalMergeFont(fe, out i);
                SyncParaFormat(m_styleSheet[0].m_pap);
                SyncCharFormat(m_styleSheet[0].m_pap.m_chp);

                //For multiple line edit controls, professional grids
                //we need to convert cr and lf characters to cr/lf
                string str = value;
                // Input is split at CR or LF into paragraphs. An LF right after a CR belongs to
                // the same break.
                int pos = str.IndexOf('\r');
                // CR is searched first and LF only when no CR remains, so if an LF comes before a
                // later CR the LF stays inside the inserted text, e.g. "a\nb\rc" inserts "a\nb"
                // then "c". Example: "a\r\nb\nc" gives the paragraphs "a", "b" and "c", the LF
                // right after the CR being skipped.
                if (pos == -1)
                {
                    pos = str.IndexOf('\n'); ;
                }
                while (str.Length > 0)
                {
                    if (pos != -1)
                    {
                        bool afterCr = str[pos] == '\r';
                        ExternalInsertString(str.Substring(0, pos));
                        str = str.Substring(pos + 1);
                        ExternalEndParagraph();
                        // A trailing break leaves str empty, so the loop ends with a paragraph
                        // mark as the last character and no further text.
                        if (str.Length > 0)	//look ahead
                        {
                            if (afterCr && str[0] == '\n')
                            {
                                str = str.Substring(1);
                            }
                        }
                        pos = str.IndexOf('\r');
                        if (pos == -1)
                        {
                            pos = str.IndexOf('\n');
                        }
                    }
                    else
                    {
                        ExternalInsertString(str);
                        return;
                    }
                }
            }
        }

        #endregion

        #region External interface functions

        #region communications between editor and internal datastructures

        /// <summary>
        /// Inserts at the cursor and moves the cursor past the character.
        /// </summary>
        public void ExternalInsertChar(char ch)
        {

            ExternalInsertChar(m_curPos, ch);
            m_curPos++;
        }

        /// <summary>
        /// Inserts at pos without moving the cursor. Buffer, paragraphs, pictures and fields shift
        /// by one first; runs are then updated one of three ways: joined to a run when nothing is
        /// pending and runs exist, a new run at the end when appending, or a shift plus reformat
        /// for inserts inside the text.
        /// </summary>
        public void ExternalInsertChar(int pos, char ch)
        {
            m_bNeedFormatting = true;

            m_text.InsChar(pos, ch);
            m_papList.InsertData(pos, 1);
            m_pictureTable.InsertData(pos, 1);
            if (m_bEnableFields) SyncFields(pos, 1);

            //Modify the run
            int backPos = (pos - 1) < 0 ? 0 : (pos - 1);
            // With no pending format and at least one run, the character is only added to run
            // length via AppendData, and the method returns before the reset below, which has
            // nothing to clear in that case.
            if (!m_bCharFormatPending && m_textRuns.Count != 0)
            {
                //just make the current character be part of the correct run
                m_textRuns.AppendData(1);
                return;
            }
            else if (pos == m_text.Length - 1)
            {
                //We're appending to the end of the run and there will be no
                //Overflow to the next run
                if (m_selMod.Length != 0)
                {
                    // Reached when the new character is the last in the buffer, e.g. inserting
                    // into "abc" at 3 makes Length 4; the pending delta is rebased on the
                    // paragraph style before a run for it is appended at index Count. An empty run
                    // list with no delta gets a default run instead.
                    CreateOptimizedModList(pos, m_selMod);

                    //End of the insert run
                    m_textRuns.FormatEx(pos, 1, m_selMod, m_textRuns.Count);
                }
                else if (m_textRuns.Count == 0)
                {
                    //Insert a 'default' text run				
                    m_textRuns.FormatEx(pos, 1, new WPModifierList(), 0);
                }
            }
            else
            {
                //The text is in the middle of a run or at the end of the run with the overflow
                //toggling on.  First we need to adjust the other text runs if the insert pos was
                //the start of the textrun, and then call textrun.FormatEx
                m_textRuns.InsertData(backPos, 1);

                //modify the run, if m_selMod is the 'same' as the pos's mod, then
                //we don't need to update anything else.
                if (m_textRuns.Format(pos, 1, m_selMod, out var affectedRunIndex) == false)
                {
                    // Only when Format reports a different format is the delta rebased on the
                    // style at pos and written with FormatEx into the run Format identified.
                    CreateOptimizedModList(pos, m_selMod);
                    m_textRuns.FormatEx(pos, 1, m_selMod, affectedRunIndex);
                }
            }

            //Reset the modlist
            m_selMod.Clear();
            // The delta is consumed by this insert, so later characters no longer receive it.
            m_bCharFormatPending = false;
        }

        /// <summary>
        /// Deletes up to len characters at pos, clamped to the end of the buffer, and every other
        /// structure shifts by the clamped count. Example: length 10, pos 8, len 5 removes 2. A pos
        /// at or past the end deletes nothing and leaves the cursor alone.
        /// </summary>
        public void ExternalDeleteChars(int pos, int len)
        {
            m_bNeedFormatting = true;

            long end = m_text.Length;
            if (pos < end)
            {
                int i = 0;
                for (; i < len; ++i)
                {
                    long curPos = pos + (i);
                    long orig = (long)end;
                    if (curPos >= orig)
                    {
                        //Correct possible pos overflow
                        break;
                    }
                    // Each pass removes the character now at pos, since the buffer closes up after
                    // every deletion.
                    m_text.DelChar(pos);
                }
                len = i;
                m_papList.DeleteData(pos, len);
                m_pictureTable.DeleteData(pos, len);
                m_textRuns.DeleteData(pos, len);
                if (m_bEnableFields) SyncFields(pos, -len);

                // A cursor inside the deleted range, both ends included, moves to pos; one after
                // it moves back by the deleted count. Example: pos 4, len 3 moves cursor 10 to 7
                // and cursor 5 to 4, and leaves cursor 2 where it is.
                if (m_curPos >= pos && m_curPos <= (pos + len))
                {
                    m_curPos = pos;
                }
                else if (m_curPos >= pos)
                {
                    m_curPos -= len;
                    if (m_curPos < 0)
                    {
                        m_curPos = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts at the cursor and moves it past the whole string.
        /// </summary>
        public void ExternalInsertString(string s)
        {
            ExternalInsertString(m_curPos, s);
            m_curPos += s.Length;
        }

        /// <summary>
        /// Inserts s at InsertPos without moving the cursor. All position-keyed structures shift by
        /// the string length, then any pending selection delta is applied to the whole string,
        /// rebased on the style if Format reports a difference, and cleared.
        /// </summary>
        public void ExternalInsertString(int InsertPos, string s)
        {
            int len = s.Length;
            m_bNeedFormatting = true;

            //Insert the string into the buffer
            m_text.InsString(InsertPos, s);

            m_papList.InsertData(InsertPos, len);
            m_pictureTable.InsertData(InsertPos, len);

            if (m_bEnableFields) SyncFields(InsertPos, len);
            int backPos = (InsertPos - 1) < 0 ? 0 : (InsertPos - 1);
            m_textRuns.InsertData(backPos, len);

            if (m_bCharFormatPending)
            {
                //Only format the characters if the position has a different format
                if (m_textRuns.Format(InsertPos, len, m_selMod, out var affectedRunIndex) == false)
                {
                    CreateOptimizedModList(InsertPos, m_selMod);
                    m_textRuns.FormatEx(InsertPos, len, m_selMod, affectedRunIndex);
                }
                m_selMod.Clear();
                m_bCharFormatPending = false;
            }
            InsertPos += len;
        }

        /// <summary>
        /// Inserts a CR at the cursor and creates a paragraph entry there with the style index and
        /// paragraph modifiers of the paragraph being split, so both parts start with the same
        /// paragraph format; any pending character delta is applied to the mark before the cursor
        /// moves past it.
        /// </summary>
        public void ExternalEndParagraph()
        {
            m_bNeedFormatting = true;

            //Insert return character into the buffer
            m_text.InsChar(m_curPos, (char)13);
            m_papList.InsertData(m_curPos, 1);
            m_pictureTable.InsertData(m_curPos, 1);
            if (m_bEnableFields) SyncFields(m_curPos, 1);

            int backPos = (m_curPos - 1) < 0 ? 0 : (m_curPos - 1);
            m_textRuns.InsertData(backPos, 1);

            // Read before InsertParagraph so the format comes from the paragraph that held the
            // cursor.
            WPParaList.WPPapEntry pap = m_papList.GetPap(m_curPos);

            //Note: styleindex here
            m_papList.InsertParagraph(m_curPos, pap.m_styleIndex, pap.m_papmod);

            if (m_bCharFormatPending)
            {
                //Only format the characters if the position has a different format
                if (m_textRuns.Format(m_curPos, 1, m_selMod, out var affectedRunIndex) == false)
                {
                    //Optimize the mod list to reflect the run actually being applied to
                    //Must do this to get a consistent mod list throughout the system.
                    CreateOptimizedModList(m_curPos, m_selMod);
                    m_textRuns.FormatEx(m_curPos, 1, m_selMod, affectedRunIndex);
                }
                //Reset the modlist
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
        /// index is a color table position; the stored ARGB integer is turned back into a Color.
        /// </summary>
        public Color GetColor(int index)
        {
            return Color.FromArgb(m_colors[index]);
        }

        public FontEntry GetFont(int index)
        {
            return m_fontTable[index];
        }
        public IList<FontEntry> GetFontTable()
        {
            return m_fontTable;
        }

        /// <summary>
        /// Appends without looking for an identical entry and returns the new index; FindFontEntry
        /// is the lookup used where an existing entry should be reused.
        /// </summary>
        public void ExternalMergeFont(FontEntry fontEntry, out int destIndex)
        {
            if (m_fontTable == null) m_fontTable = new List<FontEntry>();
            m_fontTable.Add(fontEntry);
            destIndex = m_fontTable.Count - 1;
        }

        //Set a new stylesheet item
        public void ExternalMergeStyle(string styleName, int styleid, ParaFormat paraFormat, out int destIndex)
        {
            // Finds the style by name or creates it, then replaces its paragraph format; only
            // style 0 also resets the selection format, keeping new text in step with the default
            // style.
            int index = m_styleSheet.FindStyle(styleName);
            if (index == -1)
            {
                index = m_styleSheet.CreateStyle(styleName, styleid);
            }

            m_styleSheet[index].m_pap = paraFormat;
            destIndex = index;

            if (index == 0) // Only sync paragraph with actual default style
            {
                //Set the character format of the edit control
                m_styleSheet[0].m_pap.m_chp.CopyTo(m_selCharFormat);
            }
        }

        /// <summary>
        /// Colors are de-duplicated by ARGB value, so merging a color already present returns its
        /// existing index.
        /// </summary>
        public void ExternalMergeColor(Color color, out int destIndex)
        {
            int found = m_colors.IndexOf(color.ToArgb());
            if (found != -1)
            {
                destIndex = found;
                return;
            }
            m_colors.Add(color.ToArgb());
            destIndex = m_colors.Count - 1;
        }

        /// <summary>
        /// Fixed at false.
        /// </summary>
        public bool RightToLeft
        {
            get
            {
                return false;
            }
        }

        #endregion
        internal PictureTable Pictures
        {
            get { return this.m_pictureTable; }
        }

        #region dop

        /// <summary>
        /// These page setters write the raw value into m_dop and do not mark the layout or RTF
        /// stale.
        /// </summary>
        public void SetDefaultTabWidth(int val)
        {
            m_dop.defaultTabWidth = val;
        }

        public void SetWidowCtrl(bool val)
        {
            m_dop.bWidowCtrl = val;
        }

        public void SetLeftMargin(int val)
        {
            m_dop.dxLeft = val;
        }

        public void SetRightMargin(int val)
        {
            m_dop.dxRight = val;
        }

        public void SetPaperWidth(int val)
        {
            m_dop.dxPage = val;
        }

        public void SetPaperHeight(int val)
        {
            m_dop.dyPage = val;
        }

        #endregion

        /// <summary>
        /// Inserts a zero character as the picture's placeholder at the cursor, shifts runs,
        /// paragraphs and existing pictures, applies the selection delta, and only then records the
        /// picture, so InsertData does not move the new item. The cursor then moves past the
        /// placeholder.
        /// </summary>
        public void InsertPicture(Image image, PictInfo pictInfo)
        {
            m_text.InsChar(m_curPos, (char)0);
            int backPos = (m_curPos - 1) < 0 ? 0 : (m_curPos - 1);
            m_textRuns.InsertData(backPos, 1);
            m_papList.InsertData(m_curPos, 1);
            m_pictureTable.InsertData(m_curPos, 1);
            if (m_textRuns.Format(m_curPos, 1, m_selMod, out var affectedRunIndex) == false)
            {
                m_textRuns.FormatEx(m_curPos, 1, m_selMod, affectedRunIndex);
            }

            //Reset the modlist
            m_selMod.Clear();
            m_bCharFormatPending = false;
            m_pictureTable.InsertItem(m_curPos, image, pictInfo);
            m_curPos++;
        }
		/// <summary>
		/// Returns the position of url in the hyperlink table, adding it first if absent, so
		/// repeated links share one index; the index is narrowed to short.
		/// </summary>
		public short AddHyperlink(string url)
		{

			if(!m_hyperlinks.Contains(url))
			{
				m_hyperlinks.Add(url);
			}
			return (short)m_hyperlinks.IndexOf(url);
		}

		/// <summary>
		/// An index at or past the end yields null; a negative one throws from the list.
		/// </summary>
		public string GetHyperlink(int index)
		{
			if (index >= m_hyperlinks.Count) return null;
			return m_hyperlinks[index];
		}

		#region getters - used for document management on top of us

		public int ParagraphCount
		{
			//must check if there are 0 paragraphs, because the document really does
			//have a single paragraph within.
			get { return (m_papList == null || m_papList.GetParaCount() == 0) ? 0 : m_papList.GetParaCount(); }
		}
        IList<string> m_hyperlinks;

		public int GetTextLength()
		{
			//Note: a case where this happens is in RTB, creating a new document
			//we need to do this because within the rtb we have a count of the original text
			return (int)m_text.Length;
		}

		/// <summary>
		/// Clamps the request to the buffer. Example: with 10 characters, start 8 and len 5 return
		/// 2 characters; start 10 or 11 returns an empty string.
		/// </summary>
		public string GetText(int start, int len)
		{

			if (start > m_text.Length) return string.Empty;
			if (start + len > m_text.Length) len = (int)(m_text.Length - start);
			if (len == 0) return string.Empty;
			return m_text.GetChars(start, len);
		}

		#endregion

		#region get/set functions
		/// <summary>
		/// Moves the insertion point used by the parameterless inserts, paragraph ends, pictures
		/// and table markers; the value is stored without a range check.
		/// </summary>
		public void SetPosition(int pos)
		{
			m_curPos = pos;
		}

		#region sync text run/paragraph functions

		/// <summary>
		/// Splits paragraph paraIndex into format spans. A first pass counts the runs overlapping
		/// the paragraph; a second fills parallel arrays of effective format, start and length,
		/// each format being the style's character format with the run's modifiers applied. An
		/// empty paragraph returns null, and when no run is found at its start one span covers it
		/// in the style's format.
		/// </summary>
		public TextRunDiff GetTextRunDiff(int paraIndex)
		{
			//find the character ranges that overlap and record the diff
			WPParaList.WPPapEntry curPapEntry = this.m_papList.GetParagraphEntry(paraIndex);

			//calculate the length of the paragraph
			int paraStart;
			int textLength;
			// Paragraph 0 starts at 0 and later ones one past the previous entry's cp; the
			// paragraph's own mark at cp is excluded. Example: entries at 5 and 12 give paragraph
			// 1 a start of 6 and 6 characters, 6 through 11.
			if (paraIndex == 0)
			{
				paraStart = 0;
				textLength = curPapEntry.cp;
			}
			else
			{
				paraStart = m_papList.GetParagraphEntry(paraIndex - 1).cp + 1;
				textLength = curPapEntry.cp - paraStart;
			}

			if (textLength == 0)
			{
				return null;
			}

			WpTextRun curTextRun = this.m_textRuns.FindTextRun(paraStart);
			WpTextRun textRunEnd = curTextRun;
			int textRunCount = 0;

			if (curTextRun != null)
			{
				// Counts runs ending before the paragraph's end, probing for the next run at a
				// position past the current run's last character, then counts one more for a run
				// that still starts inside the paragraph.
				while ((textRunEnd != null) && ((textRunEnd.Start + textRunEnd.Len - 1) < (paraStart + textLength)))
				{
					textRunCount++;
					textRunEnd = this.m_textRuns.FindTextRun(textRunEnd.Start + textRunEnd.Len + 1);
				}

				if (textRunEnd != null)
				{
					if ((textRunEnd.Start + textRunEnd.Len - 1) <= (paraStart + textLength) ||
						(textRunEnd.Start) < (paraStart + textLength))
					{
						textRunCount++;
					}
				}
			}
			else
			{
				textRunCount = 1;
			}

			TextRunDiff diff = new TextRunDiff();
			diff.m_doc = this;
			diff.m_charFormatDiff = new CharFormatDiff[textRunCount];
			diff.m_startPos = new int[textRunCount];
			diff.m_length = new int[textRunCount];

			textRunEnd = curTextRun;
			int currPos = paraStart;
			int index = 0;

			if (curTextRun == null)
			{
				diff.m_charFormatDiff[0] = new CharFormatDiff();
				diff.m_charFormatDiff[0].CharFormat = m_styleSheet[curPapEntry.m_styleIndex].m_pap.m_chp;
				diff.m_charFormatDiff[0].OverrideFlags = 0;
				diff.m_charFormatDiff[0].FormatOverrideFlags = 0;
				diff.m_startPos[0] = currPos;
				diff.m_length[0] = textLength;
			}
			else
			{
				// Each span starts where the previous run ended, so the first one starts at
				// paraStart even if its run began earlier, and a run reaching past the paragraph
				// is cut at the paragraph end.
				while ((textRunEnd != null) && ((textRunEnd.Start + textRunEnd.Len - 1) < (paraStart + textLength)))
				{
					diff.m_charFormatDiff[index] = new CharFormatDiff();
					// A run without modifiers shares the style's CharFormat object; a run with
					// modifiers gets a fresh copy, so applying the modifiers leaves the style
					// untouched.
					if (textRunEnd.m_mods == null)
					{
						diff.m_charFormatDiff[index].OverrideFlags = 0;
						diff.m_charFormatDiff[index].FormatOverrideFlags = 0;
						diff.m_charFormatDiff[index].CharFormat = m_styleSheet[curPapEntry.m_styleIndex].m_pap.m_chp;
					}
					else
					{
						textRunEnd.m_mods.GetOverrideFlags(ref diff.m_charFormatDiff[index].OverrideFlags, ref diff.m_charFormatDiff[index].FormatOverrideFlags);

						diff.m_charFormatDiff[index].CharFormat = new CharFormat();
						m_styleSheet[curPapEntry.m_styleIndex].m_pap.m_chp.CopyTo(
							diff.m_charFormatDiff[index].CharFormat);

						textRunEnd.m_mods.ApplyCharFormat(diff.m_charFormatDiff[index].CharFormat);
					}
					diff.m_startPos[index] = currPos;
					if ((textRunEnd.Start + textRunEnd.Len) > (paraStart + textLength))
					{
						diff.m_length[index] = (paraStart + textLength) - currPos;
					}
					else
					{
						diff.m_length[index] = (textRunEnd.Start + textRunEnd.Len) - currPos;
					}
					currPos = textRunEnd.Start + textRunEnd.Len;
					index++;

					textRunEnd = this.m_textRuns.FindTextRun(textRunEnd.Start + textRunEnd.Len + 1);
				}

				// The last overlapping run gets a span ending exactly at the paragraph end.
				if ((textRunEnd != null) &&
					  (((textRunEnd.Start + textRunEnd.Len - 1) <= (paraStart + textLength)) ||
					  (textRunEnd.Start < (paraStart + textLength))))
				{
					diff.m_charFormatDiff[index] = new CharFormatDiff();
					if (textRunEnd.m_mods == null)
					{
						diff.m_charFormatDiff[index].OverrideFlags = 0;
						diff.m_charFormatDiff[index].FormatOverrideFlags = 0;
						diff.m_charFormatDiff[index].CharFormat = m_styleSheet[curPapEntry.m_styleIndex].m_pap.m_chp;
					}
					else
					{
						textRunEnd.m_mods.GetOverrideFlags(ref diff.m_charFormatDiff[index].OverrideFlags, ref diff.m_charFormatDiff[index].FormatOverrideFlags);
						diff.m_charFormatDiff[index].CharFormat = new CharFormat();
						m_styleSheet[curPapEntry.m_styleIndex].m_pap.m_chp.CopyTo(
							diff.m_charFormatDiff[index].CharFormat);
						textRunEnd.m_mods.ApplyCharFormat(diff.m_charFormatDiff[index].CharFormat);
					}
					diff.m_startPos[index] = currPos;

					diff.m_length[index] = (paraStart + textLength) - currPos;
				}
			}

			return diff;
		}

		/// <summary>
		/// Builds the effective format of paragraph paraIndex from its style and its own modifiers,
		/// with flags saying which settings those modifiers override.
		/// </summary>
		public ParaFormatDiff GetParagraphFormatDiff(int paraIndex)
		{
			//Get the paragraph that matches the offset
			WPParaList.WPPapEntry curPapEntry = this.m_papList.GetParagraphEntry(paraIndex);

			//Create a paraFormatDiff structure with modification flags appropriately set
			int styleIndex = curPapEntry.m_styleIndex;
			WPModifierList list = curPapEntry.m_papmod;
			ParaFormatDiff diff = new ParaFormatDiff(this, styleIndex, list);

			return diff;
		}

		/// <summary>
		/// Returns the whole buffer, markers included.
		/// </summary>
		public string GetRawData()
		{
			return m_text.GetChars(0, (int)m_text.Length);
		}

		#endregion

		#endregion

		#region Properties

		public WpStyleSheet StyleSheet
		{
			get { return m_styleSheet; }
		}

		/// <summary>
		/// Only an actual change marks layout and RTF stale; the value is passed to every
		/// formatting pass.
		/// </summary>
		public bool Multiline
		{
			get { return m_bMultiline; }
			set
			{
				if (m_bMultiline != value)
				{
					m_bMultiline = value;
					ResetCachedData();
				}
			}
		}

		#endregion
		#region internal formatting functions
        /// <summary>
        /// Lays out the whole document at width: the previous formatter is disposed, tables are
        /// laid out, then a formatter builds lines from the shared text, paragraph, run, picture,
        /// color, table and hyperlink data. If a table fails the width check afterwards, tables are
        /// laid out again and a new formatter repeats the pass.
        /// </summary>
        private void ReFormatDocument(DeviceInfo info, float width)
        {
            // Recorded first so ReformatOnDemand can tell when a different width needs a new
            // layout.
            m_prevFormatWidth = width;

            //Created the formatted object
            if (m_formatter != null)
            {
                m_formatter.Dispose();
            }
            m_TableList.IsDesignTime = this.isDesignTime;
            m_TableList.LayoutTables(width);
            m_formatter = new WPFormatter(info, m_styleSheet, this.m_fontTable,
                m_papList, m_textRuns, m_text, m_pictureTable, m_colors, m_TableList, m_hyperlinks);
            m_formatter.Format(width, this.Multiline);

            //Check and relayout tables
            if (m_TableList.VerifyTableWidths(width))
            {
                m_TableList.ReLayoutTables(width);
                m_formatter = new WPFormatter(info, m_styleSheet, this.m_fontTable,
                    m_papList, m_textRuns, m_text, m_pictureTable, m_colors, m_TableList, m_hyperlinks);
                m_formatter.Format(width, this.Multiline);
            }
        }
		
		#endregion

		#region explicit formatting functions
        /// <summary>
        /// Sets design-time mode, formats at width if needed, and draws the part between startPosY
        /// and endPosY into a rectangle of that width placed at Location.
        /// </summary>
        public void Render(Graphics g, PointF Location, float width, float startPosY, float endPosY)
        {
	        isDesignTime = true;
	        ReformatOnDemand(width);

	        RectangleF rect = new RectangleF(Location.X, Location.Y, width, 100);
	        m_formatter.Render(g, rect, startPosY, endPosY);

        }

        /// <summary>
        /// Formats again only when content changed, the width differs from the last pass, or no
        /// layout exists yet. The mode flag set by the render calls is not part of this test, so
        /// switching between Render and RenderToPage at one width keeps the current layout.
        /// </summary>
        void ReformatOnDemand(float docWidth)
		{
			if (m_bNeedFormatting || m_prevFormatWidth != docWidth || m_formatter == null)
            {
                ReFormatDocument(DeviceInfo.Default, docWidth);
				m_bNeedFormatting = false;
			}
		}

		/// <summary>
		/// Height of the laid-out document, formatting first at docWidth if needed.
		/// </summary>
		public float GetFormattedHeight(float docWidth)
		{
			ReformatOnDemand(docWidth);
			return m_formatter.DocumentHeight;
		}

		/// <summary>
		/// Layout is refreshed at docWidth first, so the returned line position matches that width.
		/// </summary>
		public float CalcCut(float docWidth, float pos)
		{
			ReformatOnDemand(docWidth);
			return m_formatter.FindLinePositionLessEqual(pos);
		}

		/// <summary>
		/// Clears design-time mode, which reaches the table list only if this call triggers a new
		/// layout, then draws the part between the two offsets onto page.
		/// </summary>
		public void RenderToPage(DrawCanvas page, PointF pageOffset, float docWidth, float startOffset, float endOffset)
		{
			isDesignTime = false;
			ReformatOnDemand(docWidth);
			m_formatter.RenderToPage(page, pageOffset, docWidth, startOffset, endOffset);
		}
		#region Table support

		/// <summary>
		/// Starts a table at the cursor: layout is suspended until ExternalTableEnd, cp is the
		/// position of the start marker, and the marker goes in through ExternalInsertChar so all
		/// structures shift and the cursor moves on.
		/// </summary>
		public void ExternalTableStart()
		{
			m_Table = new WPTable();
			m_Table.SuspendLayout();
			m_Table.cp = m_curPos;
			m_TableList.Add(m_Table);
			ExternalInsertChar('\x0001');//Put a table start flag ( \x0001 ) at this pos
		}

		/// <summary>
		/// Same as the parameterless overload but adopts a table built by the caller.
		/// </summary>
		public void ExternalTableStart(WPTable table)
		{
			table.SuspendLayout();
			table.cp = m_curPos;
			m_TableList.Add(table);
			m_Table = m_TableList[m_TableList.Count - 1];
			ExternalInsertChar('\x0001');//Put a table start flag ( \x0001 ) at this pos
		}

		/// <summary>
		/// HTML tables just append the row and its marker. For others, a null row reuses the
		/// current row, or a new one before any row exists, and sets curCellIndex to its last cell
		/// so ExternalTableCellEnd can count cells down; the row is added, row and first-cell
		/// markers are inserted, and the position after them becomes the first cell's start.
		/// </summary>
		public void ExternalInsertTableRow(WPTableRow tableRow)
		{
			if (m_Table == null) return;
			if (m_Table.IsHTMLTable)
			{
				curRowIndex = m_Table.Rows.Add(tableRow);
				ExternalInsertChar('\x0002');//Put a table Row start flag ( \x0002 ) at this pos
				return;
			}
			if (tableRow == null)
			{
				tableRow = (curRowIndex == -1) ? new WPTableRow() : m_Table.GetRowAt(curRowIndex) as WPTableRow;
				curCellIndex = tableRow.Cells.Count - 1;
			}

			curRowIndex = m_Table.Rows.Add(tableRow);
			ExternalInsertChar('\x0002');//Put a table Row start flag ( \x0002 ) at this pos
			ExternalInsertChar('\x0003');//Put a table Cell start flag ( \x0003 ) at this pos

			cellStartPos = m_curPos;
		}

		public void ExternalTableRowEnd()
		{
			ExternalInsertChar('\x0005');//Put a table Row end flag ( \x0005 ) at this pos
		}

		/// <summary>
		/// HTML cells are added in order, each starting just after its cell-start marker. Other
		/// cells take the start recorded by the last row insertion, curCellIndex becomes the new
		/// cell's index, and a cell that starts a vertical merge is recorded in MRCL with its row
		/// and cell index.
		/// </summary>
		public void ExternalInsertTableCell(WPTableCell tableCell)
		{
			if (m_Table == null) return;
			if (m_Table.IsHTMLTable)
			{
				tableCell.Parent = this;
				tableCell.ParentRow = m_Table.Rows[curRowIndex] as WPTableRow;
				m_Table.Rows[curRowIndex].Cells.Add(tableCell);
				ExternalInsertChar('\x0003');
				cellStartPos = m_curPos;//Stores the start position of the cell
				tableCell.CurrentPosition = m_curPos;
			}
			else
			{
				tableCell.Parent = this;
				if (cellStartPos != -1)
				{
					tableCell.CurrentPosition = cellStartPos;
				}
				tableCell.ParentRow = m_Table.Rows[curRowIndex] as WPTableRow;
				curCellIndex = m_Table.Rows[curRowIndex].Cells.Add(tableCell);
				//Adding merge cell information
				if (tableCell.TableCellInfo.bVMergeStart)
				{
					m_Table.MRCL.Add(new WPTable.MergedRowColumnInfo(curRowIndex, curCellIndex));
				}
			}
		}

		/// <summary>
		/// HTML cells end at the current position, where the cell-end marker goes. Other tables
		/// count curCellIndex down and map it to the cell's place from the left as cellCount -
		/// curCellIndex - 1. Example: with 3 cells, curCellIndex 2, 1 and 0 close cells 0, 1 and 2,
		/// and after the last one no new cell-start marker is written.
		/// </summary>
		public void ExternalTableCellEnd()
		{
			if (m_Table == null) return;
			if (m_Table.IsHTMLTable)
			{
				m_Table.Rows[curRowIndex].Cells[m_Table.Rows[curRowIndex].Cells.Count - 1].EndPosition = m_curPos;
				ExternalInsertChar('\x0004');//Put a table Cell end flag ( \x0004 ) at this pos

			}
			else
			{
				int cellCount = m_Table.Rows[curRowIndex].Cells.Count;
				int cellIndex = cellCount - (curCellIndex < 0 ? 0 : curCellIndex) - 1;
				if (cellIndex > 0)
				{
					// A cell after the first starts two past the previous cell's end, skipping
					// that cell's end marker and this cell's start marker. Example: a previous end
					// of 20 puts the markers at 20 and 21 and this cell's text at 22.
					prevCellEndPos = (m_Table.Rows[curRowIndex].Cells[cellIndex - 1] as WPTableCell).EndPosition;
					prevCellEndPos++;
					prevCellEndPos++;
				}
				else
				{
					prevCellEndPos = cellStartPos;
				}
				if (cellIndex < 0 || cellIndex > m_Table.Rows[curRowIndex].Cells.Count) return;
				WPTableCell curCell = (m_Table.Rows[curRowIndex].Cells[cellIndex]) as WPTableCell;
				curCell.CurrentPosition = prevCellEndPos;
				curCell.EndPosition = m_curPos;
				curCellIndex--;
				ExternalInsertChar('\x0004');//Put a table Cell end flag ( \x0004 ) at this pos
				if (curCellIndex >= 0)
				{
					ExternalInsertChar('\x0003');//Put a table Cell start flag ( \x0003 ) at this pos
				}
			}
		}

		/// <summary>
		/// Records the end at the marker position, inserts the end marker and a paragraph end, then
		/// resumes the layout suspended at table start.
		/// </summary>
		public void ExternalTableEnd()
		{
			if (m_Table == null) return;
			m_Table.endPos = m_curPos;
			ExternalInsertChar('\x0006');//Put a table and cell end flag at this pos
			ExternalEndParagraph();
			m_Table.ResumeLayout();
		}

        /// <summary>
        /// Copies cell's justification onto the cell being filled, located as in
        /// ExternalTableCellEnd, and maps it to a cell alignment in which anything but center or
        /// right means left. Any exception ends the update silently.
        /// </summary>
        internal void UpdateAlignmentForCell(WPTableCell cell, int cellIndex)
        {
            if (cell == null) return;
            int cellCount = m_Table.Rows[curRowIndex].Cells.Count;
            int tempCellIndex = curCellIndex > 0 ? curCellIndex : 0;
            int cellIndexInRow = cellCount - tempCellIndex - 1;
            if (cellIndexInRow > cellCount) return;
            try
            {
                (m_Table.Rows[curRowIndex].Cells[cellIndexInRow] as WPTableCell).TableCellInfo.jc = cell.TableCellInfo.jc;
                CellAlignmentTypes cellAlignType = CellAlignmentTypes.Left;
                switch (cell.TableCellInfo.jc)
                {
                    case (byte)jcAlignment.left:
	                    cellAlignType = CellAlignmentTypes.Left;
                        break;
                    case (byte)jcAlignment.center:
	                    cellAlignType = CellAlignmentTypes.Center;
		                break;
                    case (byte)jcAlignment.right:
	                    cellAlignType = CellAlignmentTypes.Right;
						break;
                    default:
	                    cellAlignType = CellAlignmentTypes.Left;
                        break;
                }
                ((WPTableCell)(m_Table.Rows[curRowIndex].Cells[cellIndexInRow])).Attributes.Align = cellAlignType;
            }
            catch (Exception)
            {

            }


        }
        #endregion
        //RtfFields
        internal void PrepareFields()
        {
            // Rebuilds the field list from scratch by scanning for markers of the form [!name].
            // Example: in "Hi [!Name]" the field is named Name, starts at 3 and is 7 characters
            // long, brackets included. A "[!" with no later "]" adds nothing.
            if (!m_bEnableFields) return;
            m_fields = new List<RtfField>();

            long length = m_text.Length;
            for (int i = 0; i < length - 1; i++)
            {
                // Jumps straight to the next '['; the loop stops one short of the end because a
                // marker needs a second character, and after a match scanning resumes at the next
                // character rather than past the ']'.
                int startPos = m_text.FindNext('[', i);
                if (startPos == -1) break;
                i = startPos;
                if (m_text.GetChar(i) == '[' && m_text.GetChar(i + 1) == '!')
                {
                    //find the end char
                    int j = i + 2;
                    for (; j < length; j++)
                    {
                        if (m_text.GetChar(j) == ']') break;
                    }
                    //found
                    if (j != length)
                    {
                        RtfField field = new RtfField(m_text.GetChars(i + 2, j - i - 2), i, j - i + 1, this);
                        m_fields.Add(field);
                    }
                }
            }
        }
        /// <summary>
        /// Fills each field from the data field of the same name in obj and writes the value into
        /// the text through ReplaceField; a null or empty value becomes a single space. Runs once
        /// until the document is reset, and an exception on one field skips only that field.
        /// </summary>
        internal void UpdateRtfFields(object obj)
        {
            if (this.m_fields == null) return;
            if (_fieldsUpdated) return;

            GrapeCity.QuaveRen.Data.FieldCollection fields = obj as GrapeCity.QuaveRen.Data.FieldCollection;
            foreach (RtfField field in m_fields)
            {
                try
                {
                    GrapeCity.QuaveRen.Data.Field dataField = fields[field.Name];
                    if (dataField != null)
                    {
                        if (dataField.Value != null)
                        {
                            string temp = dataField.Value.ToString();
                            field.replaceValue = !string.IsNullOrEmpty(temp)? temp : " ";
                        }
                        else
                        {
                            field.replaceValue = " ";
                        }
                        ReplaceField(field.Name, field.replaceValue);
                    }
                }
                catch (Exception)
                {
                }
            }
            _fieldsUpdated = true;
        }
        /// <summary>
        /// Shifts fields that start after pos by delta; a field ending before pos, one starting
        /// exactly at pos, and one spanning pos all keep their start and length. Example: inserting
        /// 2 characters at 1 moves a field at 5 to 7.
        /// </summary>
        void SyncFields(int pos, int delta)
        {
            if (m_fields == null) return;
            foreach (RtfField field in m_fields)
            {
                if ((field.cp + field.len) < pos) continue;
                if (field.cp > pos) field.cp += delta;
            }
        }
        //Replaces a field with a new value
        public void ReplaceField(string fieldName, string replaceString)
        {
            // Replaces every field whose name matches, ignoring case, by resizing its range to the
            // new length and overwriting it. Example: a 7-character [!Name] replaced by "Bob"
            // loses 4 characters at its start and the other 3 are overwritten; "Robertson" adds 2
            // spaces after the first character and all 9 are overwritten. Tables after it move by
            // the length change.
            if (!m_bEnableFields || m_fields == null)
                return;

            foreach (RtfField field in m_fields)
            {
                if (string.Equals(fieldName, field.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    int diff = replaceString.Length - field.len;
                    int cp = (int)field.cp;
                    if (diff > 0)
                    {
	                    // The padding goes in after the field's first character, which SyncFields
	                    // treats as inside the field, so the field's start stays where it is.
	                    ExternalInsertString(cp + 1, new String(' ', diff));
                    }
                    else if (diff < 0)
                    {
                        ExternalDeleteChars(cp, -diff);
                    }

                    m_text.SetChars(cp, replaceString);

                    field.len = replaceString.Length;
                    field.alreadyReplaced = true;
                    field.currentLen = replaceString.Length;

                    this.m_TableList.UpdateTablePositions(cp, diff);


                }
            }

            // Content changed, so layout and RTF are regenerated on next use.
            ResetCachedData();
        }
        #endregion
        #endregion

        // Specifies flags that describe properties of the search.
        [Flags]
        public enum FindOptions
        {
            // No flags are set.
            None = 0,
            // Specifies that the search is case-sensitive.
            MatchCase = 1,
            // Specifies that the search is from the end of the document to the start.
            Reverse = 2,
            // Specifies that the search only matches whole words.
            WholeWord = 4
        }

        public int Find(char[] characterSet)
        {
            return Find(characterSet, 0);
        }

        /// <summary>
        /// Returns the earliest position from start of any of the characters, or -1 when none
        /// occurs. Example: searching for 'a' and 'b' in "xxbxa" gives 4, then 2, so 2 is returned.
        /// </summary>
        public int Find(char[] characterSet, int start)
        {
            int pos2 = -1;
            int len = characterSet.Length;
            for (int i = 0; i < len; i++)
            {
                int found = m_text.FindNext(characterSet[i], start);

                //if there is a character to search for, and it's before any other found character,
                //update our return position
                if ((pos2 == -1) || ((found != -1) && found < pos2))
                {
                    pos2 = found;
                }
            }
            return pos2;
        }
        public int Find(string str, int start)
        {
            return m_text.FindNext(str, start);
        }
        public int Find(string str, int start, FindOptions findOptions)
        {
            return m_text.FindNext(str, start, findOptions);
        }
        //RtfFields
        public void UpdateFieldValue(RtfField inField)
        {
            // Copies the replacement value to every field with a matching name, ignoring case; the
            // text itself does not change until ReplaceField runs.
            foreach (RtfField field in m_fields)
            {
                if (string.Equals(inField.Name, field.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    field.replaceValue = inField.replaceValue;
                }
            }
        }

        /// <summary>
        /// Start of the paragraph holding cp: one past the previous paragraph's end mark. Example:
        /// a previous entry at 14 gives 15.
        /// </summary>
        public int GetParagraphStartPosition(int cp)
        {
            int index = m_papList.GetPapIndex(cp);
            if (index == 0)	//only one paragraph
                return 0;
            return (m_papList.GetParagraphEntry(index - 1).cp + 1);
        }

        /// <summary>
        /// Matches on exact character set and case-sensitive face name; returns -1 when there is no
        /// table or no match.
        /// </summary>
        int FindFontEntry(string fontName, int charSet)
        {
            //If there are no fonts defined, allocate a new index
            if (m_fontTable == null)
                return -1;
            int len = m_fontTable.Count;
            for (int i = 0; i < len; i++)
            {
                FontEntry f = m_fontTable[i];
                if (f.charSet != charSet)
                    continue;
                if (f.m_faceName == fontName)
                    return i;
            }
            return -1;	//didn't find the font
        }

        /// <summary>
        /// Effective character format at cp: a fresh copy of the style's format when no run covers
        /// cp, otherwise the run list's cached format built on that style.
        /// </summary>
        void GetCharFormatAndTextRun(int cp, int len, out WpTextRun textRun, out CharFormat charFormat)
        {
            textRun = m_textRuns.FindTextRun(cp);

            WPParaList.WPPapEntry pap = m_papList.GetPap(cp);
            CharFormat basePChp = m_styleSheet[pap.m_styleIndex].m_pap.m_chp;
            if (textRun == null || cp < textRun.Start)
            {
                charFormat = new CharFormat();
                basePChp.CopyTo(charFormat);
            }
            else
            {
                charFormat = m_textRuns.GetCachedChp(basePChp, textRun);
            }
        }

        /// <summary>
        /// Paragraph format at cp: a copy of the style's format, with the covering text run's
        /// modifiers applied on top when there is one.
        /// </summary>
        void GetParaFormatAndTextRun(int cp, out WpTextRun textRun, out ParaFormat paraFormat)
        {
            textRun = m_textRuns.FindTextRun(cp);

            WPParaList.WPPapEntry pap = m_papList.GetPap(cp);
            ParaFormat basePap = m_styleSheet[pap.m_styleIndex].m_pap;
            paraFormat = new ParaFormat();
            basePap.CopyTo(paraFormat);
            if (textRun == null || textRun.m_mods == null || cp < textRun.Start)
            {
                return;
            }
            textRun.m_mods.ApplyParaFormat(paraFormat);
        }
		#region character level functions

		#region get/set functions
		/// <summary>
		/// Builds a GDI+ font from the face name and style at cp; sizes are stored in half points,
		/// so 24 gives 12 pt. Only bold, italic, any underline and strikeout reach the font style,
		/// and a font index outside the table returns null.
		/// </summary>
		public object GetFont(int cp, int len)
		{
			WpTextRun textRun;
			CharFormat charFormat;
			GetCharFormatAndTextRun(cp, len, out textRun, out charFormat);

			if (charFormat.iFontIndex < 0 || (charFormat.iFontIndex >= m_fontTable.Count))
			{
				return null;
			}
			FontEntry fe = (FontEntry)m_fontTable[charFormat.iFontIndex];
			FontStyle style = FontStyle.Regular;

			//For now only 4 font styles are supported
			if (charFormat.bBold)
			{
				style |= FontStyle.Bold;
			}
			if (charFormat.bItalic)
			{
				style |= FontStyle.Italic;
			}
			if (charFormat.underlineStyle != 0)
			{
				style |= FontStyle.Underline;
			}
			if (charFormat.bStrike)
			{
				style |= FontStyle.Strikeout;
			}
			return new Font(fe.m_faceName, charFormat.fontSizeH / 2f, style);
		}

		/// <summary>
		/// Applies font to the range: the face is reused when name and GDI character set both
		/// match, else appended; the size is stored in half points, so 10.5 pt becomes 21, and any
		/// underline becomes underline style 1.
		/// </summary>
		public void SetFont(int cp, int len, Font font)
		{
			if (m_fontTable == null) m_fontTable = new List<FontEntry>();
			int index = FindFontEntry(font.Name, font.GdiCharSet);
            int destIndex;
			if (index == -1)
			{
				FontEntry newFont = new FontEntry();
				newFont.charSet = font.GdiCharSet;
				newFont.fontfamily = 0;
				newFont.m_faceName = font.Name;
				newFont.pitch = 0;
				ExternalMergeFont(newFont, out index);
			}
			WPModifierList mod = new WPModifierList();
			mod.SetFontIndex((short)index);
			mod.SetFontSize((short)(font.SizeInPoints * 2));
			mod.SetBold(font.Bold);
			mod.SetItalic(font.Italic);
			mod.SetStrike(font.Strikeout);
			mod.SetUnderlineStyle(font.Underline ? (byte)1 : (byte)0);
			if (m_textRuns.Format(cp, len, mod, out destIndex) == false)
			{
				m_textRuns.FormatEx(cp, len, mod, destIndex);
			}
			ResetCachedData();
		}

		//Get the indent for a cp based instrinsics.
		public object GetIndent(IndentType iType, int cp)
		{
			// Indents are stored in twips and returned boxed as inches, 1440 twips per inch; an
			// unknown type returns 0.
			WpTextRun textRun;
			ParaFormat paraFormat;
			GetParaFormatAndTextRun(cp, out textRun, out paraFormat);

			switch (iType)
			{
				case IndentType.Left:
					return (float)paraFormat.dxaLeft / 1440;
				case IndentType.Right:
					return (float)paraFormat.dxaRight / 1440;
				case IndentType.Hanging:
					return (float)paraFormat.dxaFirst / 1440;
			}
			return 0f;
		}

		public void SetIndent(IndentType iType, int cp, int len, float indent)
		{
			//Our editor UI doesn't allow us to set overlapping indents.
			//If we set the right side to be the max edge, the left side will be pushed over.  Let's fix this.
			if (indent >= RIGHTINDENT_LIMIT)
			{
				indent = RIGHTINDENT_LIMIT;
			}
			// Converts inches to twips in a short; the 20-inch cap keeps the result at most 28800,
			// inside the short range. Example: 0.5 inch becomes 720. Negative values are not
			// capped.
			short value = (short)(indent * 1440);
			WPModifierList mod = new WPModifierList();
			switch (iType)
			{
				case IndentType.Left:
					mod.SetIndent(value);
					break;
				case IndentType.Right:
					mod.SetRightIndent(value);
					break;
				case IndentType.Hanging:
					mod.SetHangIndent(value);
					break;
				default:
					break;
			}
			m_papList.MergeFormat(cp, len, mod);
			ResetCachedData();
		}

		public void SetJustify(int cp, int len, byte jc)
		{
			WPModifierList mod = new WPModifierList();
			mod.SetJustify(jc);
			m_papList.MergeFormat(cp, len, mod);
			ResetCachedData();
		}

		/// <summary>
		/// Returns the text color as a boxed ARGB integer, or Color.Empty when the index lies
		/// outside the color table, so the two outcomes have different types.
		/// </summary>
		public object GetTextColor(int cp, int len)
		{
			WpTextRun textRun;
			CharFormat charFormat;
			GetCharFormatAndTextRun(cp, len, out textRun, out charFormat);
			short textColorIdx = charFormat.textColor;
			if (textColorIdx >= 0 && textColorIdx < m_colors.Count)
			{
				return m_colors[textColorIdx];
			}
			return System.Drawing.Color.Empty;
		}

		/// <summary>
		/// Seeding black at index 0 when the table is empty means any other color lands at index 1
		/// or later; the requested color is then merged, reusing its index if already present.
		/// </summary>
		public void SetTextColor(int cp, int len, Color color)
		{
			int idx;
			if (m_colors.Count == 0)
			{
				ExternalMergeColor(Color.Black, out idx);
			}

			ExternalMergeColor(color, out idx);
			WPModifierList mod = new WPModifierList();
			mod.SetTextColor((short)idx);
			int destIndex;
			if (m_textRuns.Format(cp, len, mod, out destIndex) == false)
			{
				m_textRuns.FormatEx(cp, len, mod, destIndex);
			}
			ResetCachedData();
		}

		/// <summary>
		/// Clamps the offset to -20 through 20 and stores it times 72, which GetCharOffset divides
		/// back out. Example: 0.5 becomes 36, and 30 is clamped to 20 and stored as 1440.
		/// </summary>
		public void SetCharOffset(int cp, int len, float offset)
		{
			WPModifierList mod = new WPModifierList();
			if (offset < -20)
			{
				offset = -20;
			}
			else if (offset > RIGHTINDENT_LIMIT)
			{
				offset = RIGHTINDENT_LIMIT;
			}
			mod.SetVPosition((short)(offset * 72));
			int textRunIndex;
			if (m_textRuns.Format(cp, len, mod, out textRunIndex) == false)
			{
				m_textRuns.FormatEx(cp, len, mod, textRunIndex);
			}
			ResetCachedData();
		}

		public object GetCharOffset(int cp, int len)
		{
			//get the cached character formatting information
			WpTextRun textRun;
			CharFormat charFormat;
			GetCharFormatAndTextRun(cp, len, out textRun, out charFormat);
			return ((float)charFormat.vPosition) / 72;
		}

		public void SetProtected(int cp, int len, bool bProtect)
		{
			WPModifierList mod = new WPModifierList();
			mod.SetProtect(bProtect);
			int textRunIndex;
			if (m_textRuns.Format(cp, len, mod, out textRunIndex) == false)
			{
				m_textRuns.FormatEx(cp, len, mod, textRunIndex);
			}
			ResetCachedData();
		}

		/// <summary>
		/// Returned boxed as a bool.
		/// </summary>
		public object GetProtected(int cp, int len)
		{
			WpTextRun textRun;
			CharFormat charFormat;
			GetCharFormatAndTextRun(cp, len, out textRun, out charFormat);
			return charFormat.bProtect;
		}

		public object GetTextBackColor(int cp, int len)
		{
			WpTextRun textRun;
			CharFormat charFormat;
			GetCharFormatAndTextRun(cp, len, out textRun, out charFormat);
			short textColorIdx = charFormat.backColor;
			if (textColorIdx >= 0 && textColorIdx < m_colors.Count)
			{
				return m_colors[textColorIdx];
			}
			return Color.Empty;
		}

		public void SetTextBackColor(int cp, int len, Color color)
		{
			// As with the text color, an empty table is seeded with black so the requested color
			// does not take index 0.
			int idx;
			if (m_colors.Count == 0)
			{
				ExternalMergeColor(Color.Black, out idx);
			}

			if (color == Color.Black)
			{
				//NOTE: THIS HACK IS BECAUSE RTF USES '0' to signify transparent where
				//'0' also happens to be 'black' when it's represented in a win32 color.
				//Here we play fast and loose by changing '0' to '1' for the 'black' background color because
				//against all odds no person in their right mind would pick 0,0,1 as their background color.
				color = Color.FromArgb(1, 1, 1);
			}
			ExternalMergeColor(color, out idx);
			WPModifierList mod = new WPModifierList();
			mod.SetBackColor((short)idx);
			int textRunIndex;
			if (m_textRuns.Format(cp, len, mod, out textRunIndex) == false)
			{
				m_textRuns.FormatEx(cp, len, mod, textRunIndex);
			}
			ResetCachedData();
		}

		/// <summary>
		/// Face name of the font in effect at cp.
		/// </summary>
		public string GetFontName(int cp, int len)
		{
			WpTextRun textRun;
			CharFormat charFormat;
			GetCharFormatAndTextRun(cp, len, out textRun, out charFormat);
			return m_fontTable[charFormat.iFontIndex].m_faceName;
		}

		public void SetFontName(int cp, int len, string fontName)
		{
			// Starts from the effective format at cp, changes only its font index and routes it
			// through SyncCharFormat, which also makes it the selection format. m_selMod and the
			// pending flag are not cleared here, so the next insert also receives this font.
			WpTextRun textRun = m_textRuns.FindTextRun(cp);

			WPParaList.WPPapEntry pap = m_papList.GetPap(cp);
			CharFormat basePChp = m_styleSheet[pap.m_styleIndex].m_pap.m_chp;
			CharFormat temp;

			if ((textRun == null) || (cp < textRun.Start))
			{
				temp = new CharFormat();
				basePChp.CopyTo(temp);
			}
			else
			{
				temp = m_textRuns.GetCachedChp(basePChp, textRun);
			}

			// The font is set to the fontName entry, created with SYMBOL_CHARSET if it is
			// missing. The format goes through SyncCharFormat and applies to the len characters at cp.
			int index = FindFontEntry(fontName, SYMBOL_CHARSET);
			if (index == -1)
			{
				FontEntry newFont = new FontEntry();
				newFont.charSet = SYMBOL_CHARSET;
				newFont.fontfamily = 0;
				newFont.m_faceName = fontName;
				newFont.pitch = 0;
				m_fontTable.Add(newFont);
				index = m_fontTable.Count - 1;
			}
			temp.iFontIndex = (short)index;

			SyncCharFormat(temp);
			int destIndex;
			if (m_textRuns.Format(cp, len, m_selMod, out destIndex) == false)
			{
				CreateOptimizedModList(cp, m_selMod);
				m_textRuns.FormatEx(cp, len, m_selMod, destIndex);
			}

			ResetCachedData();
		}

		#endregion

		#endregion

		#region introspection

		public int T_GetParagraphCount()
		{
			return m_papList.GetParaCount();
		}

		/// <summary>
		/// Text of paragraph index without its end mark, or "(empty)" for a zero-length paragraph;
		/// when it begins with CR or LF, reading starts one character later with the same length.
		/// </summary>
		public string T_GetParagraphText(int index)
		{
			int paraStart;
			if (index == 0)
			{
				paraStart = 0;
			}
			else
			{
				paraStart = m_papList.GetParagraphEntry(index - 1).cp + 1;
			}

			int len = m_papList.GetParagraphEntry(index).cp;
			int paraLen = len - paraStart;
			//Skip empty paragraph
			if (paraLen == 0)
			{
				return "(empty)";
			}
			else
			{
				//Skip carriage return and space and nexline if we have one
				if (m_text.GetChar(paraStart) == '\r')
				{
					return m_text.GetChars(paraStart + 1, (len - paraStart));
				}
				else if (m_text.GetChar(paraStart) == '\n')
				{
					return m_text.GetChars(paraStart + 1, (len - paraStart));
				}
				else
				{
					return m_text.GetChars(paraStart, (len - paraStart));
				}
			}
		}

		public string T_GetParagraphStyle(int index)
		{
			WPParaList.WPPapEntry parent = m_papList.GetParagraphEntry(index);
			return m_styleSheet[parent.m_styleIndex].m_name;
		}

		/// <summary>
		/// The modifier list dumps itself into outList, given the style sheet and the paragraph's
		/// style index.
		/// </summary>
		public void T_GetParagraphModifiers(int parIndex, ArrayList outList)
		{
			WPParaList.WPPapEntry curPap = m_papList.GetParagraphEntry(parIndex);
			curPap.m_papmod.Dump(m_styleSheet, curPap.m_styleIndex, outList);
		}

		public int T_GetTextRunCount()
		{
			return m_textRuns.Count;
		}

		/// <summary>
		/// Start, length and text of run index.
		/// </summary>
		public void T_GetTextRunInfo(int index, out int start, out int len, out string content)
		{
			WpTextRun textRun = m_textRuns[index];
			{
				WpTextRun curTextRun = textRun;
				start = curTextRun.Start;
				len = curTextRun.Len;
			}
			content = m_text.GetChars(start, len);
		}

		/// <summary>
		/// Runs without modifiers add nothing; otherwise the dump is made against the style of the
		/// paragraph where the run starts.
		/// </summary>
		public void T_GetTextRunModifiers(int index, ArrayList list)
		{
			WpTextRun textRun = m_textRuns[index];
			{
				WpTextRun curTextRun = textRun;
				if (curTextRun.m_mods == null)
					return;
				curTextRun.m_mods.Dump(m_styleSheet,
									   m_papList.GetPap(curTextRun.Start).m_styleIndex, list);
			}
		}
		#endregion

		#region test support specific internal functions

		internal long T_GetTextLength()
		{
			return m_text.Length;
		}

		/// <summary>
		/// Snapshot copy of the formatter's lines, or null before any layout.
		/// </summary>
		internal ArrayList T_GetLines()
		{
			return m_formatter == null ? null : new ArrayList(m_formatter.Lines);
		}

		/// <summary>
		/// Formats at the given width unconditionally without clearing the needs-formatting flag,
		/// so a later render may format again.
		/// </summary>
		internal void T_Format(float documentWidth)
		{
			ReFormatDocument(DeviceInfo.Default, documentWidth);
		}

		internal WPTableList T_GetTableList()
		{
			return m_TableList;
		}

		/// <summary>
		/// Calls are dropped unless DEBUG is defined; formats the current formatter again in
		/// multiline mode.
		/// </summary>
		[Conditional("DEBUG")]
		internal void T_DebugLines(float docWidth)
		{
			if (m_formatter != null)
			{
				m_formatter.Format(docWidth, true /*Multiline*/);
			}
		}

		internal ParaFormatDiff T_GetParagraphFormatDiff(int parIndex)
		{
			return GetParagraphFormatDiff(parIndex);
		}

		internal WPModifierList T_GetTextRunModifierList(int textRunIndex)
		{
			return m_textRuns[textRunIndex].m_mods;
		}

		internal string T_GetTextRunText(int textRunIndex)
		{
			WpTextRun textRun = m_textRuns[textRunIndex];
			return GetText(textRun.Start, textRun.Len);
		}

		#endregion

		/// <summary>
		/// Builds a new document and fills it with Clone copies of text, runs, paragraphs, styles,
		/// pictures, tables, fields and the formatter, plus copied lists for colors and hyperlinks.
		/// The cached RTF, HTML text, resource locator, multiline flag, rtbWidth and
		/// needs-formatting flag are not copied and keep the new document's defaults.
		/// </summary>
		public object Clone()
		{
			RichText doc = new RichText();
			doc.m_dop = (DOP)m_dop.Clone();
			doc.m_textRuns = (WPTextRunList)m_textRuns.Clone();
			doc.m_papList = (WPParaList)m_papList.Clone();
			doc.m_styleSheet = (WpStyleSheet)m_styleSheet.Clone();
			doc.m_text = (WpTextBuffer)m_text.Clone();
			doc.m_selMod = (WPModifierList)m_selMod.Clone();
			doc.m_pictureTable = (PictureTable)m_pictureTable.Clone();
			doc.m_selCharFormat = (CharFormat)m_selCharFormat.Clone();
			doc.m_colors = new List<int>(m_colors);
			doc.m_curPos = m_curPos;
			doc.m_bCharFormatPending = m_bCharFormatPending;
			doc.m_fontTable = CloneList(m_fontTable);
			doc.m_Table = m_Table != null ? (WPTable)m_Table.Clone() : null;
			doc.m_TableList = m_TableList != null ? (WPTableList)m_TableList.Clone() : null;
			doc._fieldsUpdated = this._fieldsUpdated;
			doc.m_bEnableFields = this.m_bEnableFields;
			doc.m_prevFormatWidth = this.m_prevFormatWidth;
			doc.m_formatter = this.m_formatter != null ? (WPFormatter)this.m_formatter.Clone() : null;
			doc.m_fields = CloneList(this.m_fields);
			doc.m_hyperlinks = new List<string>(this.m_hyperlinks);
			return doc;
		}

		/// <summary>
		/// Clones item by item into a new list; null stays null.
		/// </summary>
		static List<T> CloneList<T>(IList<T> list) where T : ICloneable
		{
			if (list == null)
			{
				return null;
			}
			var count = list.Count;
			var clonedList = new List<T>(count);
			foreach (T item in list)
			{
				clonedList.Add((T)item.Clone());
			}
			return clonedList;
		}

		/// <summary>
		/// Code page for text in the font at fontIndex: character sets 1 and 2, and every case
		/// without a usable font entry, give 932; other sets are mapped by the RTF decoder.
		/// </summary>
		internal int GetCodePage(int fontIndex)
		{
			if (this.m_fontTable == null)
			{
				return 932;
			}
			if (m_fontTable.Count > 0)
			{
				if (fontIndex >= 0 && fontIndex < m_fontTable.Count)
				{
					FontEntry item = this.m_fontTable[fontIndex];
					if (item.charSet == 1 || item.charSet == 2)
					{
						return 932; // Symbol font corresponds shift JIS in DBCS.
					}

					return RTFDecoder.GetCodePageFromCharSet(item.charSet);
				}
			}

			return 932; // Japanese shift JIS
		}

		/// <summary>
		/// Disposes picture images and empties the table list.
		/// </summary>
		public void Dispose()
		{
			if (m_pictureTable != null)
			{
				this.m_pictureTable.Cleanup();
			}
			if (m_TableList != null)
			{
				m_TableList.Clear();
			}
		}

		#region PictureTable

		/// <summary>
		/// Pictures ordered by the position of their placeholder character, kept aligned with the
		/// text by InsertData and DeleteData and looked up by position or index.
		/// </summary>
		[Serializable]
		internal sealed class PictureTable : ICloneable
		{
			private readonly IList<PictItem> _pictures; // Do not do shallow copy

			public PictureTable() : this(new List<PictItem>()) { }

			private PictureTable(IList<PictItem> pictures)
			{
				if (pictures == null)
				{
					throw new ArgumentNullException(nameof(pictures));
				}

				_pictures = pictures;
			}

			/// <summary>
			/// Disposes every image and empties the list; null items are skipped.
			/// </summary>
			public void Cleanup()
			{
				foreach (PictItem pictItem in _pictures)
				{
					if (pictItem?.Image != null)
						pictItem.Image.Dispose();
				}
				_pictures.Clear();
			}

			internal PictItem GetItem(int index)
			{
				return _pictures[index];
			}

			#region Position based accessors

			/// <summary>
			/// Linear search that stops at the first picture past cp, relying on the list being
			/// ordered by position; -1 when no picture sits exactly at cp.
			/// </summary>
			public int GetPictureIndex(int cp)
			{
				for (int i = 0; i < _pictures.Count; i++)
				{
					PictItem pictItem = _pictures[i];
					int pictCharPos = pictItem.CharPos;
					if (pictCharPos > cp)
					{
						break;
					}
					if (pictCharPos == cp)
					{
						return i;
					}
				}
				return -1;
			}

			internal PictItem GetItemAtCharPos(int cp)
			{
				int index = GetPictureIndex(cp);
				if (index == -1)
				{
					return null;
				}
				return GetItem(index);
			}

			/// <summary>
			/// Picture size in inches. Metafiles start from pixel size over resolution, take the
			/// goal size in twips instead when both goal values are set, then apply the percent
			/// scale; bitmaps and untyped pictures have a size only from goal values, unscaled, and
			/// every other case is 0 by 0. Example: goal 2880 by 1440 twips is 2 by 1 inches, and
			/// metafile scale x 50 halves the width.
			/// </summary>
			public SizeF GetPictureSize(int cp)
			{
				var pictItem = GetItemAtCharPos(cp);
				if (pictItem != null)
				{
					var resultF = new SizeF(0, 0);
					switch (pictItem.Info.pictType)
					{
						case PictInfo.PictureType.EMF:
						case PictInfo.PictureType.WMETAFILE:
							if (pictItem.Image == null) return resultF;
							var szF = pictItem.Image.Size;
							resultF.Width = (szF.Width / pictItem.Image.HorizontalResolution);
							resultF.Height = (szF.Height / pictItem.Image.VerticalResolution);

							if (pictItem.Info.goalWidth != -1 && pictItem.Info.goalHeight != -1)
							{
								resultF.Width = pictItem.Info.goalWidth / 1440f;
								resultF.Height = pictItem.Info.goalHeight / 1440f;
							}
							if (pictItem.Info.scalex != 100 || pictItem.Info.scaley != 100)
							{
								resultF.Width *= (pictItem.Info.scalex / 100f);
								resultF.Height *= (pictItem.Info.scaley / 100f);
							}
							return resultF;
						case PictInfo.PictureType.None:
						case PictInfo.PictureType.PNG:
						case PictInfo.PictureType.JPEG:
						case PictInfo.PictureType.DIBITMAP:
							if (pictItem.Image == null) return resultF;
							if (pictItem.Info.goalWidth != -1 && pictItem.Info.goalHeight != -1)
							{
								resultF.Width = (float)((float)pictItem.Info.goalWidth / 1440);
								resultF.Height = (float)((float)pictItem.Info.goalHeight / 1440);
								return resultF;
							}
							break;
					}
				}
				return new SizeF(0, 0);
			}

			#endregion

			#region Render

			/// <summary>
			/// Draws at pixel coordinates: goal-sized pictures are stretched to DrawingSize in
			/// inches times the device DPI, others drawn at natural size. Example: 2 inches at 96
			/// DPI is 192 pixels.
			/// </summary>
			public void Render(Graphics graphics, int index, float x, float y)
			{
				var image = GetItem(index);
				if (image != null)
				{
					if (image.Info.goalWidth != -1 && image.Info.goalHeight != -1)
					{
						graphics.DrawImage(image.Image,
							(int)x,
							(int)y,
							(int)(image.DrawingSize.Width * graphics.DpiX),
							(int)(image.DrawingSize.Height * graphics.DpiY));
						return;
					}
					if (image.Image != null)
					{
						graphics.DrawImage(image.Image, (int)x, (int)y);
					}
				}
			}

			/// <summary>
			/// The page receives a clone of the image with DrawingSize as width and height, so
			/// disposing this table's images does not affect what the page holds.
			/// </summary>
			public void RenderToPage(DrawCanvas page, int pictureIndex, float x, float y)
			{
				var image = GetItem(pictureIndex);
				if (image != null)
				{
					if (image.Image != null)
						page.DrawImage(
							(Image)image.Image.Clone(),
							x, y,
							image.DrawingSize.Width,
							image.DrawingSize.Height);
				}
			}

			#endregion

			#region Rebuild

			/// <summary>
			/// Finds the first picture whose position is at or after pos; false when every picture
			/// lies before it.
			/// </summary>
			private bool TryGetIndexWithGreaterCharPos(int pos, out int index)
			{
				index = 0;
				while (index < _pictures.Count)
				{
					int cp = GetItem(index).CharPos;
					if (pos <= cp)
						return true;
					index = index + 1;
				}

				return false;
			}

			/// <summary>
			/// Shifts every picture at or after cp by chars, so a picture exactly at the insert
			/// position moves along with its placeholder. Negative arguments throw.
			/// </summary>
			public void InsertData(int cp, int chars)
			{
				if (cp < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(cp));
				}
				if (chars < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(chars));
				}

				if (!TryGetIndexWithGreaterCharPos(cp, out var index)) return;

				for (; index < _pictures.Count; index++)
				{
					GetItem(index).CharPos += chars;
				}
			}

			/// <summary>
			/// Removes and disposes pictures whose placeholder lies in [cp, cp + chars), then moves
			/// the rest back by chars. Example: pictures at 3, 5 and 9 with cp 4 and chars 3 leave
			/// pictures at 3 and 6.
			/// </summary>
			public void DeleteData(int cp, int chars)
			{
				if (cp < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(cp));
				}
				if (chars < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(chars));
				}

				if (!TryGetIndexWithGreaterCharPos(cp, out var index)) return;

				for (int i = index; i < _pictures.Count; i++)
				{
					var item = GetItem(i);
					if (item == null)
					{
						continue;
					}
					if (item.CharPos >= cp + chars)
					{
						break;
					}
					if (item.Image != null)
					{
						item.Image.Dispose();
					}
					// i steps back after a removal because the next picture moves into this slot.
					_pictures.RemoveAt(i);
					i--;
				}

				for (int i = index; i < _pictures.Count; i++)
				{
					GetItem(i).CharPos -= chars;
				}
			}

			/// <summary>
			/// Inserts before the first picture at or after cp, or at the end, keeping the list
			/// ordered by position.
			/// </summary>
			public void InsertItem(int cp, Image image, PictInfo pictInfo)
			{
				if (cp < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(cp));
				}

				if (!TryGetIndexWithGreaterCharPos(cp, out var index))
				{
					index = _pictures.Count;
				}

				_pictures.Insert(index, new PictItem(cp, image, pictInfo));
			}

			#endregion

			public IList<PictItem> Pictures
			{
				get { return _pictures; }
			}

			#region Clone

			/// <summary>
			/// Copies each non-null item through PictItem.Clone into a new list, so cleaning up the
			/// copy does not dispose this table's images.
			/// </summary>
			public object Clone()
			{
				// Deep copy here
				return new PictureTable(
					_pictures
						.Where(item => item != null)
						.Select(item => (PictItem)item.Clone())
						.ToList()
					);
			}

			#endregion

			/// <summary>
			/// Top coordinate that puts the picture's bottom on the baseline: y plus the baseline
			/// offset minus the drawing height.
			/// </summary>
			internal float CalculateImageYOffset(int pictureIndex, float y, float baseLinePos)
			{
				return y + baseLinePos - GetItem(pictureIndex).DrawingSize.Height;
			}

			/// <summary>
			/// One picture with its placeholder position, image and picture info; the drawing size
			/// is worked out once and cached.
			/// </summary>
			[Serializable]
			internal sealed class PictItem : ICloneable
			{
				private readonly Image _image;
				private readonly PictInfo _info;
				private int _charPos;
				private SizeF? _drawingSize;

				public PictItem(int cp, Image image, PictInfo pictInfo)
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

				public PictInfo Info
				{
					get { return _info; }
				}

				/// <summary>
				/// Cached inches: goal twips over 1440 times the percent scale when both goal
				/// values are set, else pixels over resolution. Example: goal width 2880 at scale
				/// 150 gives 3 inches.
				/// </summary>
				public SizeF DrawingSize
				{
					get
					{
						if (!_drawingSize.HasValue)
						{
							if (_info.goalWidth != -1 && _info.goalHeight != -1)
							{
								_drawingSize = new SizeF(
									(float)(_info.goalWidth / 1440f * _info.scalex / 100f),
									(float)(_info.goalHeight / 1440f * _info.scaley / 100f));
							}
							else
							{
								_drawingSize = new SizeF(
									Image.Width / Image.HorizontalResolution,
									Image.Height / Image.VerticalResolution);
							}
						}
						return _drawingSize.Value;
					}
				}

				/// <summary>
				/// The image is cloned while the PictInfo object is shared with the copy; the copy
				/// works out its drawing size again on first use.
				/// </summary>
				public object Clone()
				{
					return new PictItem( // Shallow copy here
						_charPos,
						_image != null ? (Image)_image.Clone() : null,
						_info
						);
				}
			}
		}

		#endregion

		#region format result classes

		/// <summary>
		/// Effective paragraph format built from a style plus optional modifiers, with override
		/// flags reporting which settings those modifiers set; several queries return false
		/// unconditionally.
		/// </summary>
		internal sealed class ParaFormatDiff
		{
			readonly WPModifierList.OverrideFlag overrideFlags1;
			readonly WPModifierList.FormatOverrideFlag overrideFlags2;

			public readonly ParaFormat ParaFormat;

			/// <summary>
			/// With no modifiers the format equals the style's and no overrides are reported;
			/// styleIndex is stored on the result either way.
			/// </summary>
			public ParaFormatDiff(RichText doc, int styleIndex, WPModifierList list)
			{
				ParaFormat = new ParaFormat();
				doc.m_styleSheet[styleIndex].m_pap.CopyTo(ParaFormat);
				if (list != null)
				{
					list.ApplyParaFormat(ParaFormat);
					list.GetOverrideFlags(ref overrideFlags1, ref overrideFlags2);
				}
				else
				{
					overrideFlags1 = 0;
				}
				ParaFormat.styleIndex = styleIndex;
			}

			public bool OverridesLeftIndent()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.LeftIndent) != 0;
			}

			public bool OverridesRightIndent()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.RightIndent) != 0;
			}

			public bool OverrideHangingIndent()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.HangIndent) != 0;
			}

			public bool OverridesJustify()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.Justify) != 0;
			}

			public bool OverridesSpaceBefore()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.SpaceBefore) != 0;
			}

			public bool OverridesSpaceAfter()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.SpaceAfter) != 0;
			}

			public bool OverridesLineSpacing()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.LineSpacing) != 0;
			}

			public bool OverridesOverflowPunc()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.Overflow) != 0;
			}

			public bool OverridesRightToLeft()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.RightToLeft) != 0;
			}

			public bool OverridesTabs()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.Tabs) != 0;
			}

			public bool OverridesParaFontAlignment()
			{
				return false;
			}

			public bool OverridesLanguage()
			{
				return false;
			}

			public bool OverridesKeepTogether()
			{
				return false;
			}

			public bool OverridesAutoSpaceAlpha()
			{
				return false;
			}

			public bool OverridesAutoSpaceNum()
			{
				return false;
			}

			public bool OverridesWordBreak()
			{
				return false;
			}

			public bool OverridesWordWrap()
			{
				return false;
			}


			public bool OverridePnTxta()
			{
				return (overrideFlags1 & WPModifierList.OverrideFlag.PnTxta) != 0;
			}

			public bool OverridePnTxtb()
			{
				return (overrideFlags1 & WPModifierList.OverrideFlag.PnTxtb) != 0;
			}

			public bool OverridePnText()
			{
				return (overrideFlags1 & WPModifierList.OverrideFlag.PnText) != 0;
			}

			public bool OverridePnStart()
			{
				return (overrideFlags1 & WPModifierList.OverrideFlag.PnStart) != 0;
			}
		}

		/// <summary>
		/// Effective character format of one span plus the raw override flags from its run's
		/// modifiers; each query tests one bit.
		/// </summary>
		internal sealed class CharFormatDiff
		{
			public CharFormat CharFormat;
			public WPModifierList.OverrideFlag OverrideFlags;
			public WPModifierList.FormatOverrideFlag FormatOverrideFlags;

			public bool OverridesBold()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Bold) != 0;
			}

			public bool OverridesItalic()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Italic) != 0;
			}

			public bool OverridesCaps()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Caps) != 0;
			}

			public bool OverridesTextColor()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.TextColor) != 0;
			}

			public bool OverridesBackColor()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.BackColor) != 0;
			}

			public bool OverridesHidden()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Hidden) != 0;
			}

			public bool OverridesRevisionMarkDel()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.RevisionMarkDel) != 0;
			}

			public bool OverridesProtected()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Protected) != 0;
			}

			public bool OverridesStrike()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Strike) != 0;
			}

			public bool OverridesSuperSubScript()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.SuperSubScript) != 0;
			}

			public bool OverridesVPosition()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.VPosition) != 0;
			}

			public bool OverridesUnderline()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Underline) != 0;
			}

			public bool OverridesFontSize()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.FontSize) != 0;
			}

			public bool OverridesFontIndex()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.FontIndex) != 0;
			}

			public bool OverridesFSpec()
			{
				return (FormatOverrideFlags & WPModifierList.FormatOverrideFlag.FSpec) != 0;
			}
		}

		/// <summary>
		/// Result of GetTextRunDiff: parallel arrays of format, start and length per span, with
		/// text and pictures read back through the owning document.
		/// </summary>
		internal sealed class TextRunDiff
		{
			public CharFormatDiff[] m_charFormatDiff;
			public RichText m_doc;
			public int[] m_length;
			public int[] m_startPos;

			public int Count
			{
				get { return m_charFormatDiff.Length; }
			}

			public CharFormatDiff GetFormatDiff(int textRunIndex)
			{
				return m_charFormatDiff[textRunIndex];
			}

			public string GetText(int textRunIndex)
			{
				return m_doc.m_text.GetChars(m_startPos[textRunIndex], m_length[textRunIndex]);
			}

			/// <summary>
			/// Picture starting exactly at span textRunIndex, with its size converted from inches
			/// to twips. Example: 1.5 by 2 inches gives 2160 by 2880. Out-of-range spans and spans
			/// without a picture return null with an empty size.
			/// </summary>
			public PictureTable.PictItem GetPictureItem(int textRunIndex, out Size pictSize)
			{
				Size szInTwips = Size.Empty;
				if (m_startPos.Length > textRunIndex)
				{
					int cp = m_startPos[textRunIndex];
					int index = m_doc.m_pictureTable.GetPictureIndex(cp);
					if (index == -1)
					{
						pictSize = szInTwips;
						return null;
					}

					SizeF picSize = m_doc.m_pictureTable.GetPictureSize(cp);
					szInTwips.Height = (int)(picSize.Height * 1440);
					szInTwips.Width = (int)(picSize.Width * 1440);
					pictSize = szInTwips;
					return m_doc.m_pictureTable.GetItem(index);
				}
				pictSize = szInTwips;
				return null;
			}

			/// <summary>
			/// Looks up the table positioned at the start of the first span.
			/// </summary>
			public WPTable GetTable(int tablePos)
			{
				int STPos = m_startPos[0];
				if (STPos == -1)
				{
					return null;
				}
				return m_doc.m_TableList.GetTableAtPos(STPos);
			}
		}

		#endregion

		#region class RtfField

		/// <summary>
		/// A [!name] field: cp and len cover the whole marker including brackets, and len becomes
		/// the replacement's length once replaced; Clone copies only name, position, length and
		/// parent.
		/// </summary>
		internal sealed class RtfField : ICloneable
		{
			internal bool alreadyReplaced;
			public long cp;
			internal int currentLen;
			public int len;
			public readonly string Name;
			internal readonly object Parent;

			internal string replaceValue;

			internal RtfField(string name, long cp, int len, object parent)
			{
				Name = name;
				this.cp = cp;
				this.len = len;
				this.Parent = parent;
			}

			public object Clone()
			{
				return new RtfField(Name, cp, len, Parent);
			}
		}

		#endregion

		#region enum IndentType
		/// <summary>
		/// Selects the left, right or hanging indent in GetIndent and SetIndent.
		/// </summary>
		internal enum IndentType
		{
			Left,
			Right,
			Hanging
		}

		#endregion
	}
}
