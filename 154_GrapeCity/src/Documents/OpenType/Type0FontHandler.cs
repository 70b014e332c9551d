/*
 * Builds PDF Type 0 font objects over one CID font: a horizontal variant with Identity-H encoding
 * and a vertical variant with Identity-V. Each variant creates its font object on first use and
 * keeps its own glyph runs. Both variants share one ToUnicode CMap, created with whichever variant
 * comes first. AddGlyph writes each glyph's code, widths and Unicode text into that shared state.
 * PrepareFont runs later to copy the base font name to each variant and, for fonts used by forms,
 * to add mappings and widths for further code points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Pdf;
namespace GrapeCity.Documents.OpenType
{
    class Type0FontHandler : FontHandlerWrapper
    {
        /// <summary>
        /// Holds the font object and recorded glyph runs for one writing direction; Font stays null
        /// until that direction is first needed.
        /// </summary>
        private class FontVariant2
        {
            public GrapeCity.Documents.Pdf.Text.FontType0 Font;

            public readonly FontWriter2.GlyphRunCollection Glyphs = new FontWriter2.GlyphRunCollection();
        }

        private Type0FontHandler.FontVariant2 horizontal;
        private Type0FontHandler.FontVariant2 vertical;
        /// <summary>
        /// Null until CreateFont first runs, then shared by both variants through toUnicodeCMap.
        /// </summary>
        private FontHandlerWrapper.UnicodeCMapTable unicodeMap;
        private CMapWrapper.StreamCMapWrapper toUnicodeCMap;
        public Type0FontHandler(GrapeCity.Documents.Pdf.FontHandler fontHandler) : base(fontHandler)
        {
            horizontal = new Type0FontHandler.FontVariant2();
            vertical = new Type0FontHandler.FontVariant2();
        }

        private GrapeCity.Documents.Pdf.Text.FontType0 CreateFont(bool isVertical)
        {
            // Only the first call builds the map, so a vertical font created after the horizontal
            // one reuses the same ToUnicode stream.
            if (toUnicodeCMap == null)
            {
                unicodeMap = new FontHandlerWrapper.UnicodeCMapTable();
                toUnicodeCMap = new CMapWrapper.StreamCMapWrapper(unicodeMap);
            }
            // With an identity encoding, each two-byte code in the content is used directly as the
            // CID.
            CMapWrapper encoding = isVertical ? CMapWrapper.IdentityV : CMapWrapper.IdentityH;
            GrapeCity.Documents.Pdf.Text.FontType0 font = new GrapeCity.Documents.Pdf.Text.FontType0()
            {
                BaseFont = CidFont.BaseFont,
                EncodingCMap = encoding,
                DescendantFont = CidFont
            };
            ((GrapeCity.Documents.Pdf.Text.Font)font).ToUnicode = toUnicodeCMap;
            return font;
        }

        public override GrapeCity.Documents.Pdf.Text.Font GetFontObject()
        {
            // Only the horizontal variant is returned here; the vertical one is created only by
            // AddGlyph.
            if (this.horizontal.Font == null)
            {
                this.horizontal.Font = this.CreateFont(false);
            }
            return this.horizontal.Font;
        }

        public override bool IsOwnFont(GrapeCity.Documents.Pdf.Text.Font font)
        {
            // Matches by reference, so only the exact objects this handler created count as its
            // own.
            return this.horizontal != null && object.ReferenceEquals(this.horizontal.Font, font) || this.vertical != null && object.ReferenceEquals(this.vertical.Font, font);
        }

        public override GlyphRun GetGlyph(ushort glyphId, bool isVertical)
        {
            Type0FontHandler.FontVariant2 variant = isVertical ? this.vertical : this.horizontal;
            // A miss leaves glyph null, which signals the glyph is not yet recorded.
            variant.Glyphs.TryGetGlyphRun(glyphId, out GlyphRun glyph);
            return glyph;
        }

        public override GlyphRun AddGlyph(ushort glyphId, string text, bool isVertical)
        {
            // Reuses cached metrics for the glyph index when present, otherwise builds them.
            if (!Glyphs.TryGetGlyph(glyphId, out GlyphInfo metrics))
            {
                metrics = CreateGlyph(glyphId);
            }
            Type0FontHandler.FontVariant2 variant = isVertical ? this.vertical : this.horizontal;
            if (variant.Font == null)
            {
                variant.Font = this.CreateFont(isVertical);
            }
            GlyphRun glyph = new GlyphRun();
            ushort cid = this.MapGlyph(metrics.GlyphIndex);
            // Sets bit 25 above the 16-bit CID, so a cid of 0x0041 gives a code of 0x02000041.
            glyph.Code = 33554432u | (uint)cid;
            glyph.Glyph = metrics;
            glyph.Font = variant.Font;
            variant.Glyphs.Add(glyph);
            // Keyed by CID, so adding the same glyph again just overwrites its width with the same
            // value.
            this.CidFontInfo.d[(uint)cid] = (float)metrics.Width;
            if (isVertical)
            {
                // Vertical metrics are recorded only for glyphs added to vertical text.
                this.CidFontInfo.ecr[(uint)cid] = new GrapeCity.Documents.Pdf.Text.CIDFont.WidthVector(metrics.VerticalAdvance, metrics.VerticalOriginX, metrics.VerticalOriginY);
            }
            // Null or empty text adds no Unicode entry, and a later non-empty text for the same
            // CID replaces the earlier one.
            if (!string.IsNullOrEmpty(text))
            {
                this.unicodeMap.UnicodeMap[(uint)cid] = text;
            }
            return glyph;
        }

        public override void PrepareFont()
        {
            // Base preparation runs first, and the CID font's BaseFont is read only after it so
            // each variant gets the name it leaves.
            base.PrepareFont();
            if (this.horizontal.Font != null)
            {
                this.horizontal.Font.BaseFont = this.CidFont.BaseFont;
            }
            if (this.vertical.Font != null)
            {
                this.vertical.Font.BaseFont = this.CidFont.BaseFont;
            }
            if (FontHandle.IsUsedByForms())
            {
                var cmap = FontHandle.Tables.CmapData;
                if (cmap != null)
                {
                    Dictionary<uint, string> codeToUnicode = this.unicodeMap.UnicodeMap;
                    HashSet<int> codePoints = null;
                    // Subset embedding takes code points from the font handle's set, falling back
                    // to the document's form set; full embedding takes every code point in the
                    // cmap. Any other mode leaves codePoints null, and no entries are added.
                    switch (FontHandle.EffectiveEmbedMode)
                    {
                        case FontEmbedMode.EmbedSubset:
                            if (FontHandle.Utf32CodeSet != null)
                            {
                                codePoints = FontHandle.Utf32CodeSet.ToHashSet();
                            }
                            else if (base.Document.FormEmbedUtf32CodeSet != null)
                            {
                                codePoints = base.Document.FormEmbedUtf32CodeSet.ToHashSet();
                            }
                            break;
                        case FontEmbedMode.EmbedFullFont:
                            codePoints = new HashSet<int>();
                            cmap.CollectCodePoints(codePoints);
                            break;
                    }
                    if (codePoints != null)
                    {
                        // An empty set ends preparation with nothing added.
                        if (codePoints.Count <= 0)
                        {
                            return;
                        }
                        foreach (int codePoint in codePoints)
                        {
                            ushort glyphIndex = cmap.GetGlyphIndex(codePoint);
                            // Glyph index 0 means the cmap has no glyph for the code point. Keys
                            // already in the map keep their text, so the first code point found
                            // for a glyph wins. Here the map is keyed by glyph index.
                            if (glyphIndex != 0 && !codeToUnicode.ContainsKey((uint)glyphIndex))
                            {
                                codeToUnicode.Add((uint)glyphIndex, char.ConvertFromUtf32(codePoint));
                                short leftSideBearing;
                                short topSideBearing;
                                short advanceWidth;
                                short advanceHeight;
                                short originX;
                                short originY;
                                this.ComputeGlyphMetrics(glyphIndex, out leftSideBearing, out topSideBearing, out advanceWidth, out advanceHeight, out originX, out originY);
                                this.CidFontInfo.d[(uint)glyphIndex] = (float)advanceWidth;
                                // Vertical metrics are added only when a vertical variant exists.
                                if (this.vertical.Font != null)
                                {
                                    this.CidFontInfo.ecr[(uint)glyphIndex] = new GrapeCity.Documents.Pdf.Text.CIDFont.WidthVector(advanceHeight, originX, originY);
                                }
                            }
                        }
                        return;
                    }
                }
            }
        }
    }
}
