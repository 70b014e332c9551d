/*
 * Shared base for writers that emit a standard font as a PDF Type1 font with one-byte codes. It
 * holds the FontType1 object that subclasses build in Initialize, the ToUnicode table and the run
 * added for each glyph. PrepareFont finishes the widths and the embedded font program, and
 * GetGlyph answers from the run collection.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Text;
using System;
using GrapeCity.Documents.Pdf.Spec;
using static GrapeCity.Documents.Pdf.StandardFonts;

namespace GrapeCity.Documents.OpenType
{
    internal abstract class Type1FontBase : FontWriter2
    {
        /// <summary>
        /// Created by the constructor, so it exists before Initialize wraps it as the font's
        /// ToUnicode stream.
        /// </summary>
        private protected UnicodeCMapTable UnicodeCMap;
        /// <summary>
        /// Null until a subclass's Initialize assigns it; GetFontObject returns it as is.
        /// </summary>
        protected FontType1 PdfFont;

        protected abstract EncodingTable GetEncoding();

        protected GlyphRunCollection GlyphRuns = new GlyphRunCollection();

        protected Type1FontBase(FontHandler ft)
            : base(ft)
        {
            UnicodeCMap = new UnicodeCMapTable();
        }

        public override Pdf.Text.Font GetFontObject()
        {
            return PdfFont;
        }

        public override bool IsOwnFont(Pdf.Text.Font font)
        {
            // Compares object identity, not equality.
            return ReferenceEquals(PdfFont, font);
        }

        public override void PrepareFont()
        {
            FontEmbedMode embedMode = FontHandle.EffectiveEmbedMode;

            // Widths for codes 32 to 255 are filled only when the font is used by forms, not
            // embedded, or embedded in full.
            if (FontHandle.IsUsedByForms() ||
                embedMode == FontEmbedMode.NotEmbedded ||
                embedMode == FontEmbedMode.EmbedFullFont)
            {
                EncodingTable enc = GetEncoding();
                for (uint i = 32; i <= 255; ++i)
                {
                    string enm = enc.GlyphNames[(int)i];
                    float w;
                    if (!PdfFont.TryGetWidth(i, out w))
                    {
                        w = 0;
                    }

                    ushort glyphIndex;
                    // A code keeps its existing width, or 0 if it has none. The exception is when
                    // its encoding name is a real glyph in the font with no run yet; that glyph's
                    // width is then scaled to 1000 units per em, e.g. 1229 at 2048 units gives
                    // 600.
                    if (enm != ".notdef" && FontTables.TryGetGlyphIndex(enm, out glyphIndex) && GetGlyph(glyphIndex, false) == null)
                    {
                        short wi = (short)FontTables.GetGlyphWidth(glyphIndex);
                        w = (short)(1000f / Font.UnitsPerEm * wi + 0.5f);
                    }

                    PdfFont.TryAdjustGlyph(i, w);
                }
            }

            // Any mode other than NotEmbedded attaches the whole Type1 program from the standard
            // font's data, with its three section lengths; no subsetting happens here.
            if (FontHandle.EffectiveEmbedMode != FontEmbedMode.NotEmbedded)
            {
                StandardFontMetrics nv = ((StandardFontInfo)FontHandle.Font.Tag).NameVersion;

                PdfFontFile fontFile = new PdfFontFile(new DataSourceStreamObject(nv.Data));
                ((EmbeddedFont)fontFile).FontFileType = PdfName.Std.Type1;

                fontFile.Length1 = nv.Length1;
                fontFile.Length2 = nv.Length2;
                fontFile.Length3 = nv.Length3;
                PdfFont.Descriptor.FontFileStream = fontFile;
            }
        }

        /// <summary>
        /// Vertical text is refused; otherwise returns the run added for this glyph, or null when
        /// AddGlyph has not been called for it.
        /// </summary>
        public override GlyphRun GetGlyph(ushort glyphIndex, bool vertical)
        {
            if (vertical)
            {
                throw new Exception("Standard PDF font [" + PdfFont.BaseFont + "] can not be used to render vertical text.");
            }

            GlyphRuns.TryGetGlyphRun(glyphIndex, out GlyphRun glyphRun);
            return glyphRun;
        }
    }
}
