/*
 * Base for the per-font PDF writers tied to one FontHandler. CreateGlyph records each used glyph
 * in Glyphs, with metrics scaled to 1000 units per em. The name helpers build the BaseFont name,
 * an optional six-letter subset tag and the form resource name, and GetDescriptorFlags turns font
 * traits into descriptor flags. Nested classes provide a one-byte ToUnicode CMap and font-file
 * streams. Those streams hold whole or subset data, plain or CFF, and their bytes are generated
 * from the owner's Glyphs each time the stream is opened. Glyphs must therefore be recorded before
 * the font file is written.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Text.CMap;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

namespace GrapeCity.Documents.OpenType
{
    internal abstract class FontWriter2
    {
        /// <summary>
        /// Shared CIDSystemInfo dictionary (Adobe, UCS, supplement 0); every UnicodeCMapTable
        /// returns this one instance as its CMapDict.
        /// </summary>
        static public readonly PdfDict CidSystemInfo = new PdfDict(PdfName.Std.Registry, PdfString.Adobe, PdfName.Std.Ordering, PdfString.UCS, PdfName.Std.Supplement, PdfNumber.Std.V0);

        /// <summary>
        /// Every glyph passed to CreateGlyph, keyed by glyph id; the subset data sources read it
        /// when the font bytes are generated, so later additions do not reach a file already
        /// written.
        /// </summary>
        protected readonly GlyphItemCollection Glyphs = new GlyphItemCollection();

        /// <summary>
        /// Source of Font, FontTables and Document; those properties dereference it, so it must be
        /// non-null when they are used.
        /// </summary>
        public FontHandler FontHandle;
        public abstract Pdf.Text.Font GetFontObject();
        public abstract bool IsOwnFont(Pdf.Text.Font font);
        public abstract GlyphRun GetGlyph(ushort glyphIndex, bool vertical);
        public abstract GlyphRun AddGlyph(ushort glyphIndex, string s, bool vertical);

        public FontWriter2(FontHandler handler)
        {
            FontHandle = handler;
        }
        /// <summary>
        /// Raw advance and height come back in font units; the other outputs are scaled by 1000 /
        /// UnitsPerEm into PDF glyph space.
        /// </summary>
        protected void ComputeGlyphMetrics(ushort glyphIndex, out short advWidth, out short height, out short width, out short vertAdvance, out short top, out short vertAdvOffset)
        {
            Text.Font f = Font;
            Text.FontTables ft = FontTables;
            float ts = 1000f / f.UnitsPerEm;
            advWidth = (short)ft.GetGlyphWidth(glyphIndex);
            height = (short)ft.GetGlyphHeight(glyphIndex);
            // Rounds half up for nonnegative widths: with UnitsPerEm 2048 and advance 1229, 600.09
            // plus 0.5 truncates to 600.
            width = (short)(ts * advWidth + 0.5f);
            // Negated, with 0.5 subtracted so that truncation toward zero rounds the negative
            // value: a height of 2048 at 2048 units per em gives -1000.5, then -1000.
            vertAdvance = (short)(ts * -height - 0.5f);
            // Half the scaled width by integer division, so 601 gives 300.
            top = (short)(width / 2);
            vertAdvOffset = (short)(ts * ft.GetGlyphVertOriginY(glyphIndex) + 0.5f);
        }
        /// <summary>
        /// Records the glyph in Glyphs and returns its metrics. Raw advance and height go to
        /// Metric1 and Metric2, and the scaled values go to Width, VerticalAdvance, VerticalOriginX
        /// and VerticalOriginY. Adding the same glyph index twice makes the keyed collection throw
        /// ArgumentException, so each index may be added only once.
        /// </summary>
        protected GlyphInfo CreateGlyph(ushort glyphIndex)
        {
            GlyphInfo gi = new GlyphInfo();
            gi.GlyphId = glyphIndex;
            ComputeGlyphMetrics(glyphIndex, out gi.Metric1, out gi.Metric2, out gi.Width, out gi.VerticalAdvance, out gi.VerticalOriginX, out gi.VerticalOriginY);

            Glyphs.Add(gi);

            return gi;
        }
        /// <summary>
        /// Builds the six-letter subset tag from the handler's position in Document.FontHandlers,
        /// written in base 26 with A as zero, most significant letter first. Example: index 27
        /// gives BB, padded to AAAABB. Index 0, a handler not in the list or a missing document all
        /// give AAAAAA.
        /// </summary>
        private string GetSubsetPrefix()
        {
            int i = 0;
            if (FontHandle != null && Document != null)
            {
                i = Document.FontHandlers.IndexOf(FontHandle);
                if (i < 0)
                {
                    i = 0;
                }
            }

            StringBuilder bb = new StringBuilder(6);
            int alphaCount = 26;
            while (i > 0)
            {
                bb.Insert(0, (char)(i % alphaCount + 'A')); // remainder - letter
                i /= alphaCount;
            }

            if (bb.Length < 6)
            {
                bb.Insert(0, new string('A', 6 - bb.Length));
            }
            else if (bb.Length > 5)
            {
                bb.Remove(0, bb.Length - 6);
            }
            return bb.ToString();
        }

        /// <summary>
        /// Returns the PostScript name for standard fonts. Otherwise it derives a space-free name
        /// from the full or family name, and isBaseFont is true only when a FontLabel tag supplies
        /// the name.
        /// </summary>
        public static string GetBaseFontName(Text.Font textFont, out bool isBaseFont)
        {
            StandardFontInfo fontName = textFont.Tag as StandardFontInfo;

            if (fontName != null)
            {
                isBaseFont = false;
                return fontName.PsName;
            }

            string s;
            string fullFontName = textFont.FullFontName;

            // Unstyled fonts, and fonts whose full name contains a hyphen, use the full name with
            // spaces removed, e.g. Sample Sans-Bold becomes SampleSans-Bold; styled fonts without
            // a hyphen build family name plus style suffix instead.
            if ((!textFont.FontBold && !textFont.FontItalic) || (fullFontName != null && fullFontName.Contains("-")))
            {
                s = fullFontName;

                if (string.IsNullOrEmpty(s))
                {
                    s = textFont.FontFamilyName;

                    if (string.IsNullOrEmpty(s))
                    {
                        // Only when both names are empty: a FontLabel tag's label is returned
                        // untouched with isBaseFont true; without one the name becomes Unknown.
                        Pdf.Text.Font.FontLabel fv = textFont.Tag as Pdf.Text.Font.FontLabel;
                        if (fv != null)
                        {
                            isBaseFont = true;
                            return fv.Label;
                        }
                        else
                        {
                            s = "Unknown";
                        }
                    }
                    else
                    {
                        s = s.Replace(" ", "");
                    }
                }
                else
                {
                    s = s.Replace(" ", "");
                }
            }
            else
            {
                s = textFont.FontFamilyName;

                if (!string.IsNullOrEmpty(s))
                {
                    // Example: family Sample Sans in bold yields SampleSans followed by the suffix
                    // GetStyleSuffix returns for bold.
                    s = s.Replace(" ", "") + Pdf.Text.Font.GetStyleSuffix(textFont.FontBold, textFont.FontItalic);
                }
                else
                {
                    // The full-name fallback gets its spaces removed but no style suffix.
                    s = fullFontName;

                    if (string.IsNullOrEmpty(s))
                    {
                        Pdf.Text.Font.FontLabel fv = textFont.Tag as Pdf.Text.Font.FontLabel;
                        if (fv != null)
                        {
                            isBaseFont = true;
                            return fv.Label;
                        }
                        else
                        {
                            s = "Unknown";
                        }
                        // Only the Unknown placeholder gets the style suffix here; a label would
                        // already have been returned above.
                        s += Pdf.Text.Font.GetStyleSuffix(textFont.FontBold, textFont.FontItalic);
                    }
                    else
                    {
                        s = s.Replace(" ", "");
                    }
                }
            }
            isBaseFont = false;
            return s;
        }

        /// <summary>
        /// Returns the base font name, prefixed as TAG+Name (for example AAAABB+SampleSans) when
        /// shouldUsePrefix is set and the effective embed mode is one of the two subset modes;
        /// label names are never prefixed.
        /// </summary>
        protected string GetFontName(bool shouldUsePrefix)
        {
            bool isBase;
            string s = GetBaseFontName(Font, out isBase);

            if (isBase)
            {
                return s;
            }

            if (shouldUsePrefix)
            {
                FontEmbedMode m = FontHandle.EffectiveEmbedMode;

                if (m == FontEmbedMode.EmbedSubset || m == FontEmbedMode.EmbedSubsetNoForms)
                {
                    s = GetSubsetPrefix() + '+' + s;
                }
            }

            return s;
        }

        /// <summary>
        /// Exactly one of Symbolic and Nonsymbolic is always set; bold sets no flag here.
        /// </summary>
        internal static FontDescriptorFlags GetDescriptorFlags(Text.Font textFont)
        {
            FontDescriptorFlags flags = FontDescriptorFlags.None;

            if (textFont.IsFixedPitch)
            {
                flags |= FontDescriptorFlags.FixedPitch;
            }

            if (textFont.IsSerifFont)
            {
                flags |= FontDescriptorFlags.Serif;
            }

            if (textFont.IsSymbolicFont)
            {
                flags |= FontDescriptorFlags.Symbolic;
            }
            else
            {
                flags |= FontDescriptorFlags.Nonsymbolic;
            }

            if (textFont.IsScriptFont)
            {
                flags |= FontDescriptorFlags.Script;
            }

            if (textFont.FontItalic)
            {
                flags |= FontDescriptorFlags.Italic;
            }

            return flags;
        }

        public PdfName GetFontPdfName()
        {
            PdfName nameInDR;
            FontEmbedMode embedMode = FontHandle.EffectiveEmbedMode;
            // In these two modes the name is taken from the font itself and nothing is registered:
            // the standard PostScript name if there is one, otherwise GetBaseFontName without any
            // subset tag.
            if (
                embedMode == FontEmbedMode.EmbedSubsetNoForms ||
                embedMode == FontEmbedMode.NotEmbedded
                )
            {
                StandardFontInfo psName = Font.Tag as StandardFontInfo;
                if (psName != null)
                {
                    nameInDR = new PdfName(psName.PsName);
                }
                else
                {
                    bool isBase;
                    string s = GetBaseFontName(Font, out isBase);
                    nameInDR = new PdfName(s);
                }
            }
            else
            {
                // Other modes register the font object in the AcroForm default resources and
                // return the name CreateNameInDRFont gives it. If the document has no default
                // resources yet, an empty resources dictionary is created first.
                Pdf.Text.Font textFont = GetFontObject();
                PageResources bd = Document.AcroForm.DefaultResources;
                if (bd == null)
                {
                    bd = new PageResources(new PdfDict());
                    Document.AcroForm.DefaultResources = bd;
                }

                nameInDR = bd.CreateNameInDRFont(textFont, "DF");
            }
            return nameInDR;
        }

        /// <summary>
        /// Overridable hook; the base version does nothing.
        /// </summary>
        public virtual void PrepareFont()
        {
        }

        public Text.Font Font
        {
            get { return FontHandle.Font; }
        }

        public Text.FontTables FontTables
        {
            get { return FontHandle.Tables; }
        }

        public EldeRaDocument Document
        {
            get { return FontHandle.Doc; }
        }

        /// <summary>
        /// Glyph infos keyed by GlyphId; adding a duplicate key throws, as with any
        /// KeyedCollection.
        /// </summary>
        protected class GlyphItemCollection : KeyedCollection<ushort, GlyphInfo>
        {
            protected override ushort GetKeyForItem(GlyphInfo item)
            {
                return item.GlyphId;
            }

            public bool TryGetGlyph(ushort key, out GlyphInfo value)
            {
                // KeyedCollection creates its lookup dictionary only when the first item arrives,
                // so an empty collection reports not found instead of dereferencing null.
                if (Dictionary == null)
                {
                    value = default;
                    return false;
                }

                return Dictionary.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// Glyph runs keyed by their GlyphInfo.GlyphIndex; this is the lookup behind GetGlyph.
        /// </summary>
        protected class GlyphRunCollection : KeyedCollection<ushort, GlyphRun>
        {
            protected override ushort GetKeyForItem(GlyphRun item)
            {
                return item.GlyphInfo.GlyphIndex;
            }

            public bool TryGetGlyphRun(ushort key, out GlyphRun value)
            {
                if (Dictionary == null)
                {
                    value = default;
                    return false;
                }

                return Dictionary.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// ToUnicode CMap for one-byte codes: slot i of GlyphNames holds the Unicode text for code
        /// i, or null when the code is unused; it maps no CIDs and is never vertical.
        /// </summary>
        private protected class UnicodeCMapTable : CMapTable
        {
            public readonly string[] GlyphNames = new string[256];

            public UnicodeCMapTable() : base()
            {
                CMapName = PdfName.Std.AdobeIdentityUCS;
            }

            /// <summary>
            /// Only plane 0 carries mappings; each non-null slot becomes one code-to-Unicode entry.
            /// </summary>
            internal override void FillRanges(int planeIndex, CMapTable.CMapBuilder data)
            {
                if (planeIndex == 0)
                {
                    for (uint i = 0; i < 256; i++)
                    {
                        if (GlyphNames[i] != null)
                        {
                            data.CodeToUnicode.Add(i, GlyphNames[i]);
                        }
                    }
                }
            }

            /// <summary>
            /// Every code is one byte: the byte at index is returned and index advances by one;
            /// past the end it returns false with code 0.
            /// </summary>
            internal override bool TryDecodeString(PdfString pdfString, ref int index, out uint code)
            {
                if (index < pdfString.Count)
                {
                    code = pdfString[index];
                    ++index;
                    return true;
                }

                code = 0;
                return false;
            }

            /// <summary>
            /// Reverse lookup by linear scan; when several codes share the same text the lowest
            /// code wins, and the size is always 1.
            /// </summary>
            internal override bool TryGetCode(string s, out uint cid, out int size)
            {
                for (int i = 0; i < 256; ++i)
                {
                    if (GlyphNames[i] == s)
                    {
                        cid = (uint)i;
                        size = 1;
                        return true;
                    }
                }

                cid = 0;
                size = 0;
                return false;
            }

            /// <summary>
            /// Codes 256 and above, and unused codes, have no text.
            /// </summary>
            internal override bool TryGetUnicode(uint code, out string s)
            {
                if (code < 256)
                {
                    s = GlyphNames[code];
                    return s != null;
                }

                s = null;
                return false;
            }

            /// <summary>
            /// No CID mapping exists for these codes, so both CID lookups always fail.
            /// </summary>
            internal override bool TryGetCid(uint code, out uint cid)
            {
                cid = 0;
                return false;
            }

            internal override bool TryGetCidRange(uint code, out uint cid, out int codeLen)
            {
                cid = 0;
                codeLen = 0;
                return false;
            }

            internal override DictSyntaxType SyntaxType
            {
                get { return DictSyntaxType.Pdf; }
            }

            internal override PdfDict CMapDict
            {
                get
                {
                    return FontWriter2.CidSystemInfo;
                }
            }

            internal override string UseName
            {
                get { return "Adobe"; }
            }

            internal override string Ordering
            {
                get { return "UCS"; }
            }

            public override bool IsPredefined
            {
                get { return false; }
            }

            public override bool Vertical
            {
                get { return false; }
            }

            /// <summary>
            /// Writes the CMap program in order: header, codespace ranges, one mapping per used
            /// code, then footer. With no used codes only the header and footer are written.
            /// </summary>
            public override void Save(Stream stream)
            {
                CMapWriter cmapWriter = new CMapWriter(stream);
                cmapWriter.WriteHeader(CMapName, CMapDict, SyntaxType, PdfNumber.Std.V2, null);

                List<uint> cids = new List<uint>(256);

                for (uint i = 0; i < 256; ++i)
                {
                    if (GlyphNames[i] != null)
                    {
                        cids.Add(i);
                    }
                }

                if (cids.Count > 0)
                {
                    // Only the first of the four range lists is filled, from the used codes
                    // grouped by CodeRange.GroupRanges.
                    List<CMapTable.CodeRange>[] vrs = new List<CMapTable.CodeRange>[4];

                    vrs[0] = CMapTable.CodeRange.GroupRanges(cids);
                    cmapWriter.WriteCodespaceRanges(vrs, vrs[0].Count);
                }

                if (cids.Count > 0)
                {
                    cmapWriter.WriteSectionStart(PdfTokens.ReservedTokenAk, cids.Count);

                    StringBuilder sb = new StringBuilder();

                    for (uint i = 0; i < 256; ++i)
                    {
                        string unicode = GlyphNames[i];

                        if (!string.IsNullOrEmpty(unicode))
                        {
                            // Codes are written as two uppercase hex digits, so code 65 with text
                            // A appears as 41.
                            cmapWriter.WriteCharMapping(i, "X2", unicode, sb);
                        }
                    }

                    cmapWriter.WriteSectionEnd(PdfTokens.ReservedTokenAl);
                }

                cmapWriter.WriteFooter();
            }
        }

        /// <summary>
        /// Embedded font file whose bytes come from a FontFileDataSource when the stream is
        /// written.
        /// </summary>
        private protected class FontFileWrapper : EmbeddedFont
        {
            public FontFileWrapper(FontFileDataSource source, PdfName fontFileType)
                : base(new FontFileStreamObject(source, fontFileType))
            {
                FontFileType = fontFileType;
            }

            /// <summary>
            /// For document merging, the data is generated now and copied into a byte-backed
            /// stream, so the merged copy holds the glyph set as of this call. TrueType and Type1
            /// files also get Length1 set to the byte count.
            /// </summary>
            private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData c)
            {
                FontFileStreamObject fontFile = (FontFileStreamObject)m_PdfObject;
                FontFileDataSource source = (FontFileDataSource)fontFile.Source;
                byte[] fontBytes = source.GetData();

                DataSourceStreamObject fontFileDict = new DataSourceStreamObject(fontBytes);

                if (FontFileType == PdfName.Std.TrueType || FontFileType == PdfName.Std.Type1)
                {
                    ((IPdfDict)fontFileDict).Set(PdfName.Std.Length1, new PdfNumber(fontBytes.Length));
                }

                FontFileStreamWrapper w = new FontFileStreamWrapper(fontFileDict);
                ((EmbeddedFont)w).FontFileType = FontFileType;
                return w;
            }
        }

        private class FontFileStreamWrapper : PdfFontFile
        {
            internal FontFileStreamWrapper(PdfStreamObjectBase pdfDict)
                : base(pdfDict)
            {
            }

            /// <summary>
            /// Returns a wrapper with no stream object.
            /// </summary>
            private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData c)
            {
                return new FontFileStreamWrapper(null);
            }

            private protected override void CopyFromForMerge(PdfWrapperBase wrapper, MergeDocumentsData c)
            {
                // Copies only from another FontFileStreamWrapper; any other wrapper type is
                // ignored.
                if (wrapper is FontFileStreamWrapper)
                {
                    base.CopyFromForMerge(wrapper, c);
                }
            }
        }

        private protected class FontFileStreamObject : DataSourceStreamObject
        {
            private PdfName fontFileType;

            public FontFileStreamObject(FontFileDataSource source, PdfName fontFileType) : base((IStreamProvider)source)
            {
                this.fontFileType = fontFileType;
            }

            /// <summary>
            /// Length1 has to be set before AddDictEntriesSkipStreamProps writes the dictionary
            /// entries; it takes the length of the stream returned for this stream's encryption
            /// type.
            /// </summary>
            internal override void WriteStreamBody(PdfDocStreamWriter writer, Func<PdfName, IPdfObject, bool> writerFilter)
            {
                EncryptionStreamType encryptionType = GetStreamType();

                using (PdfStreamInfo fontFileStreamInfo = GetStreamInfoFor(encryptionType))
                {
                    if (fontFileType == PdfName.Std.TrueType || fontFileType == PdfName.Std.Type1)
                    {
                        Content.SetSilent(PdfName.Std.Length1, new PdfNumber((double)fontFileStreamInfo.Stream.Length));
                    }

                    writer.AddDictEntriesSkipStreamProps(this, writerFilter);

                    writer.EndStream(
                        fontFileStreamInfo?.Stream,
                        fontFileStreamInfo?.ImageFilterName,
                        fontFileStreamInfo?.ImageFilterDecodeParams,
                        encryptionType != EncryptionStreamType.Metadata,
                        encryptionType,
                        false);
                }
            }
        }

        /// <summary>
        /// Produces font bytes for a FontWriter2 owner. OpenStream calls GetData on every open, so
        /// each open rebuilds the file from the owner's state at that moment.
        /// </summary>
        private protected abstract class FontFileDataSource : IStreamProvider
        {
            public readonly FontWriter2 Owner;

            public abstract byte[] GetData();

            public FontFileDataSource(FontWriter2 owner)
            {
                this.Owner = owner;
            }

            public Stream OpenStream()
            {
                byte[] bytes = GetData();

                return new MemoryStream(bytes);
            }
        }

        private protected class WholeCffFontData : FontFileDataSource
        {
            public WholeCffFontData(FontWriter2 owner) : base(owner)
            {
            }

            /// <summary>
            /// Whole CFF data for the owner's font, independent of Glyphs.
            /// </summary>
            public override byte[] GetData()
            {
                FontWriter w = new FontWriter();
                return w.WholeCffToArray(Owner.Font);
            }
        }

        private protected class CffSubsetFontData : FontFileDataSource
        {
            public CffSubsetFontData(FontWriter2 owner) : base(owner)
            {
            }

            /// <summary>
            /// Subsets the CFF data to every glyph in Owner.Glyphs; when a Unicode code set
            /// applies, its characters are kept as well.
            /// </summary>
            public override byte[] GetData()
            {
                FontWriter w = new FontWriter();
                HashSet<ushort> glyphs = new HashSet<ushort>();

                foreach (GlyphInfo gi in Owner.Glyphs)
                {
                    glyphs.Add(gi.GlyphIndex);
                }

                Utf32CodeSet codeset = Owner.FontHandle.Utf32CodeSet;
                // Without a handler code set, a font used by forms falls back to the document-wide
                // form code set.
                if (codeset == null && Owner.FontHandle.IsUsedByForms())
                {
                    codeset = Owner.Document.FormEmbedUtf32CodeSet;
                }

                if (codeset != null)
                {
                    return w.CffGlyphsAndCharsToArray(Owner.Font, glyphs, codeset);
                }

                return w.CffGlyphsToArray(Owner.Font, glyphs);
            }
        }

        private protected class WholeFontData : FontFileDataSource
        {
            public WholeFontData(FontWriter2 owner) : base(owner)
            {
            }

            /// <summary>
            /// Whole font file for the owner's font, independent of Glyphs.
            /// </summary>
            public override byte[] GetData()
            {
                FontWriter w = new FontWriter();
                return w.WholeFontToArray(Owner.Font);
            }
        }

        private protected class SubsetFontData : FontFileDataSource
        {
            public SubsetFontData(FontWriter2 owner) : base(owner)
            {
            }

            public override byte[] GetData()
            {
                FontWriter w = new FontWriter();

                FontSubsetFlags flags;
                // Flags are chosen in this order: handler-set flags, then PdfTextField for fonts
                // used by forms, then PdfRenderer.
                if (Owner.FontHandle.FontSubsetFlags.HasValue)
                {
                    flags = Owner.FontHandle.FontSubsetFlags.Value;
                }
                else if (Owner.FontHandle.IsUsedByForms())
                {
                    flags = FontSubsetFlags.PdfTextField;
                }
                else
                {
                    flags = FontSubsetFlags.PdfRenderer;
                }

                HashSet<ushort> glyphs = new HashSet<ushort>();

                foreach (GlyphInfo gi in Owner.Glyphs)
                {
                    glyphs.Add(gi.GlyphIndex);
                }

                Utf32CodeSet codeset = Owner.FontHandle.Utf32CodeSet;
                // Same code-set fallback as the CFF subset: the handler's set, else the document's
                // form set when the font is used by forms.
                if (codeset == null && Owner.FontHandle.IsUsedByForms())
                {
                    codeset = Owner.Document.FormEmbedUtf32CodeSet;
                }

                if (codeset != null)
                {
                    byte[] T = w.GlyphsAndCharsToArray(Owner.Font, glyphs, codeset, flags);
                    return T;
                }

                byte[] TT = w.GlyphsToArray(Owner.Font, glyphs, flags);
                return TT;
            }
        }
    }
}
