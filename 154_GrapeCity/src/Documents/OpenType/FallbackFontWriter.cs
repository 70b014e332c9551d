/*
 * Writes a standard font as a PDF Type1 font over the WinAnsi base encoding. A glyph keeps its
 * Primary-table code when that code is below 127. Any other glyph gets the next free code from 127
 * upward, with a Differences entry naming it. Create builds and initializes the writer, and
 * AddGlyph also records Unicode text and widths for the codes it picks.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Text;
using static GrapeCity.Documents.Pdf.StandardFonts;
using GrapeCity.Documents.Pdf.Localization;
using System;
using System.Drawing;

namespace GrapeCity.Documents.OpenType
{
    internal class FallbackFontWriter : Type1FontBase
    {
        private FontFlagsSource _encoding;
        /// <summary>
        /// Next free code for glyphs outside the low Primary range. It starts at 127 and climbs to
        /// 255, and after 255 the byte wraps to 0 in the default unchecked context. AddGlyph treats
        /// 0 as exhausted, which allows 129 extra codes in all.
        /// </summary>
        private byte _nextCode = 0xff - 0x80;

        public FallbackFontWriter(FontHandler ft) : base(ft)
        {
        }

        protected void Initialize()
        {
            Text.Font f = this.Font;
            StandardFontInfo fontName = (StandardFontInfo)f.Tag;

            _encoding = new FontFlagsSource() { BaseEncoding = WinAnsiEncodingBase.WinAnsiEncodingName.Instance };
            _encoding.GetTable();

            var descr = new FontDescriptor()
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

                FontName = fontName.PsName,
            };

            this.PdfFont = new FontType1()
            {
                BaseFont = fontName.PsName,
                Descriptor = descr,
                ToUnicode = new CMapWrapper.StreamCMapWrapper(UnicodeCMap),
                Encoding = _encoding
            };
        }

        /// <summary>
        /// Returns the table held by _encoding rather than a fixed shared table.
        /// </summary>
        protected override EncodingTable GetEncoding()
        {
            return _encoding.GetTable();
        }

        public override GlyphRun AddGlyph(ushort glyphIndex, string s, bool vertical)
        {
            var gi = CreateGlyph(glyphIndex);

            var gins = new GlyphRun();
            gins.GlyphInfo = gi;
            gins.Font = this.PdfFont;
            string glyphName = FontTables.GetGlyphName(glyphIndex);

            byte code;

            // Example: a glyph whose Primary code is 65 keeps 65 with no Differences entry; a
            // glyph absent from Primary, or coded 127 or higher, takes the next free code, so the
            // first such glyph gets 127 and the next 128.
            if (!EncodingTable.Primary.CodeByName.TryGetValue(glyphName, out code) || code >= 127)
            {
                if (_nextCode == 0)
                {
                    throw new Exception(string.Format(Strings.CanNotEncodeFontAsStandardType1, Font.FontFamilyName));
                }

                code = _nextCode++;
                _encoding.AddDifference(code, glyphName);
            }

            uint code_full = 0x1000000u | (uint)code;
            gins.Code = code_full;

            this.GlyphRuns.Add(gins);
            if (!string.IsNullOrEmpty(s))
            {
                // Text s is stored for ToUnicode under the chosen code; an empty s leaves that
                // slot unchanged.
                UnicodeCMap.GlyphNames[code] = s;
            }
            // Registers the glyph's width, scaled to 1000 units per em, for the chosen code.
            this.PdfFont.TryAdjustGlyph(code, gi.Width);

            return gins;
        }

        public static FallbackFontWriter Create(FontHandler ft)
        {
            FallbackFontWriter w = new FallbackFontWriter(ft);
            w.Initialize();
            return w;
        }
    }
}
