/*
 * Builds a PDF Type1 font dictionary for a standard font and assigns one-byte codes to its glyphs
 * as they are used. Initialize fills the descriptor from the font's metrics and wires in the
 * encoding and ToUnicode CMap. AddGlyph then looks up each glyph's code by name in the subclass's
 * GetEncoding table. It also records a Differences entry where needed, the Unicode text and the
 * width for that code.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Text;
using System;
using System.Drawing;
using static GrapeCity.Documents.Pdf.StandardFonts;
using GrapeCity.Documents.Pdf.Localization;

namespace GrapeCity.Documents.OpenType
{
    internal abstract class BuiltInFontBase : Type1FontBase
    {
        /// <summary>
        /// Encoding written into the font dictionary; it is built over a fresh EncodingTable, and
        /// AddGlyph adds Differences entries to it.
        /// </summary>
        private FontFlagsSource _encoding;

        protected BuiltInFontBase(FontHandler ft) : base(ft)
        {
        }

        /// <summary>
        /// Must run right after construction and before AddGlyph or PrepareFont, since both use
        /// PdfFont and _encoding; Font.Tag must be a StandardFontInfo or the cast throws.
        /// </summary>
        protected void Initialize()
        {
            Text.Font f = this.Font;
            StandardFontInfo fn = (StandardFontInfo)f.Tag;

            _encoding = new FontFlagsSource();
            _encoding.SetTable(new EncodingTable());

            // Only italic fonts get a nonzero angle, the stored angle divided by ten; bold raises
            // StemV from 72 to 144.
            var font = new FontType1()
            {
                BaseFont = fn.PsName,
                Descriptor = new FontDescriptor()
                {

                    Flags = GetDescriptorFlags(f),
                    FontBBox = RectangleF.FromLTRB((float)f.LeftBBoxPdf, (float)f.TopBBoxPdf, (float)f.RightBBoxPdf, (float)f.BottomBBoxPdf),
                    ItalicAngle = f.FontItalic ? f.ItalicAngle / 10.0f : 0.0f,
                    Ascent = (float)f.AscentPdf,
                    Descent = (float)-f.DescentPdf,   //pdfs always negative
                    Leading = (float)f.ExternalLeadingPdf,
                    CapHeight = (float)f.CapHeightPdf,
                    XHeight = (float)f.SmallXHeightPdf,
                    StemV = f.FontBold ? 144 : 72,

                    FontName = fn.PsName
                },
                ToUnicode = new CMapWrapper.StreamCMapWrapper(UnicodeCMap),
                Encoding = _encoding,
            };

            this.PdfFont = font;
        }

        public override GlyphRun AddGlyph(ushort glyphIndex, string s, bool vertical)
        {
            GlyphInfo gi = CreateGlyph(glyphIndex);

            GlyphRun gins = new GlyphRun();
            gins.GlyphInfo = gi;
            gins.Font = this.PdfFont;
            string nm = FontTables.GetGlyphName(glyphIndex);

            byte code;

            // The code comes from the subclass table, not from _encoding; a glyph name that table
            // lacks cannot be encoded and stops with the localized error.
            if (!GetEncoding().CodeByName.TryGetValue(nm, out code))
            {
                throw new Exception(string.Format(Strings.CanNotEncodeFontAsStandardType1, Font.FontFamilyName));
            }

            EncodingTable table = _encoding.GetTable();
            // Only slots still reading .notdef in the font's own table get a Differences entry;
            // slots that already name a glyph are left as they are.
            if (table.GlyphNames[code] == ".notdef")
            {
                _encoding.AddDifference(code, nm);
            }

            // Example: code 0x41 becomes 0x1000041; the low byte keeps the encoding code.
            uint code_full = 0x1000000u | code;
            gins.Code = code_full;

            this.GlyphRuns.Add(gins);

            if (!string.IsNullOrEmpty(s))
            {
                // Stored under the byte code so the ToUnicode CMap maps it back to s; an empty s
                // leaves any earlier text for that code.
                UnicodeCMap.GlyphNames[code] = s;
            }
            // Registers the glyph's width, already scaled to 1000 units per em, for this code.
            this.PdfFont.TryAdjustGlyph(code, gi.Width);

            return gins;
        }
    }
}
