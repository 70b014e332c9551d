/*
 * Pairs a Font with font tables created once at construction and with per-handler output options,
 * each of which falls back to the owning document's setting when null. A font writer is created
 * lazily the first time Writer is read, and the handler counts as used in the document from then
 * on. Once a writer exists, changing PdfFontFormat throws, and so does an embed mode that would
 * resolve to NotEmbed while the writer is a SimpleFontWriter. Doc, and everything that reads it,
 * needs Owner to be set first, which FontHandlerCollection does on insert.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Localization;

#nullable enable

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents a font, and associates <see cref="Text.FontTables"/> and initialization options with a <see cref="Text.Font"/> object.
    /// A <see cref="Text.Font"/> object can be used by multiple documents (<see cref="EldeRaDocument"/>) each with its own <see cref="FontHandler"/>.
    /// </summary>
    /// <seealso cref="FontHandlerCollection"/>
    public class FontHandler
    {
        /// <summary>
        /// Stays null until a collection adopts the handler; Doc dereferences it with the
        /// null-forgiving operator, so using Doc before then throws.
        /// </summary>
        private FontHandlerCollection? _owner;
        private Font _font;
        /// <summary>
        /// Null until the first Writer access; a non-null value is what UsedInDocument, HasWriter
        /// and the setter locks test.
        /// </summary>
        private FontWriter2? _richContent;
        private FontEmbedMode? _fontEmbedMode;
        private FontTables _fontTables;
        private Utf32CodeSet? _utf32CodeSet;
        private FontSubsetFlags? _fontSubsetFlags;
        private PdfFontFormat? _pdfFontFormat;

        /// <summary>
        /// Associates <see cref="Text.FontTables" /> and initialization options with a <see cref="Text.Font" />.
        /// </summary>
        /// <param name="font">The font:<see cref="Font"/></param>
        public FontHandler(Font font)
        {
            _font = font;
            // These tables are created once per handler and are reached by writers through Tables.
            _fontTables = font.CreateFontTables(TableTag.cmap, TableTag.post, TableTag.hmtx,
                TableTag.vmtx, TableTag.glyf, TableTag.VORG, TableTag.CFF, TableTag.CFF2);
        }

        /// <summary>
        /// The collection calls this on insert and replace, so a handler entering a collection
        /// starts with no writer.
        /// </summary>
        internal void ClearWriter()
        {
            _richContent = null;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal PdfName GetPdfName()
        {
            // Reading Writer creates the writer if none exists, so asking for the name marks the
            // font as used.
            return Writer.GetFontPdfName();
        }

        internal void Flush()
        {
            // A handler whose writer was never created has nothing to prepare.
            _richContent?.PrepareFont();
        }

        internal FontWriter2 CreateFontWriter()
        {
            // Standard fonts ignore the format and embed settings. The tests use reference
            // equality, so only the exact TimesRoman and Courier instances get their own writers;
            // every other standard font gets the fallback writer.
            if (Font.Tag is StandardFonts.StandardFontData fonts)
            {
                if (ReferenceEquals(fonts, StandardFonts.TimesRoman))
                {
                    return Type1FontWriter.Create(this);
                }
                if (ReferenceEquals(fonts, StandardFonts.Courier))
                {
                    return CoreFontWriter.Create(this);
                }
                return FallbackFontWriter.Create(this);
            }
            PdfFontFormat format;
            // The handler's own format takes precedence over the document default.
            if (_pdfFontFormat != null) format = _pdfFontFormat.Value;
            else format = Doc.PdfFontFormat;
            // Example: with a zero format value and an effective mode of NotEmbed, the format
            // becomes Type0IdentityEncoding and a Type0FontHandler is returned.
            if (format == 0 && EffectiveEmbedMode == FontEmbedMode.NotEmbed)
                format = Pdf.PdfFontFormat.Type0IdentityEncoding;
            if (format == Pdf.PdfFontFormat.Type0IdentityEncoding)
                return new Type0FontHandler(this);

            return new SimpleFontWriter(this);
        }

        internal bool UsesFont(Pdf.Text.Font font)
        {
            return _richContent != null && _richContent.IsOwnFont(font);
        }

        internal bool IsUsedByForms()
        {
            // Form use can only be detected after a writer exists, since ownership is checked
            // through the writer.
            if (_richContent == null)
                return false;

            var af = Doc.Core.AcroForm;
            if (af == null)
                return false;

            var fieldFonts = af.DefaultResources?.Fonts;
            if (fieldFonts == null || fieldFonts.GetCount() <= 0)
                return false;

            foreach (var ff in fieldFonts.Items)
            {
                if (_richContent.IsOwnFont(ff))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The precedence runs as follows: an explicit mode; otherwise the standard-font mode;
        /// otherwise full embedding for subset defaults used by forms with no code set; otherwise
        /// def. Example: mode null, def EmbedSubset, font used by a form, no code sets, CanEmbed
        /// true and CanSubset true gives EmbedFullFont.
        /// </summary>
        internal FontEmbedMode ResolveEmbedMode(FontEmbedMode? mode, FontEmbedMode def)
        {
            FontEmbedMode fontEmbedMode;
            if (mode != null) fontEmbedMode = mode.Value;
            else
            {
                if (Font.Tag is StandardFonts.StandardFontData)
                    fontEmbedMode = Doc.StandardFontEmbedMode;
                else if (IsUsedByForms() && def == FontEmbedMode.EmbedSubset && _utf32CodeSet == null &&
                         Doc.FormEmbedUtf32CodeSet == null)
                    fontEmbedMode = FontEmbedMode.EmbedFullFont;
                else fontEmbedMode = def;
            }

            // This check comes before the PDF/A step, so a font that cannot be embedded stays
            // NotEmbed even under conformance.
            if (!Font.CanEmbed)
                return FontEmbedMode.NotEmbed;

            if (Doc.ConformanceLevel != PdfAConformanceLevel.None && fontEmbedMode == FontEmbedMode.NotEmbed)
            {
                fontEmbedMode = FontEmbedMode.EmbedSubset;
            }

            if (fontEmbedMode == FontEmbedMode.NotEmbed)
                return fontEmbedMode;

            // A font that cannot be subset is embedded in full instead.
            if (fontEmbedMode == FontEmbedMode.EmbedSubset && !Font.CanSubset) fontEmbedMode = FontEmbedMode.EmbedFullFont;
            return fontEmbedMode;
        }

        public bool UsedInDocument => null != _richContent;

        /// <summary>
        /// FontEmbedMode for embedding fonts.Defaults to <see cref="EldeRaDocument.FontEmbedMode"/>.
        /// </summary>
        internal FontEmbedMode EffectiveEmbedMode => ResolveEmbedMode(_fontEmbedMode, Doc.FontEmbedMode);
        internal FontWriter2 Writer => _richContent ?? (_richContent = CreateFontWriter());
        internal bool HasWriter => _richContent != null;
        internal FontTables Tables => _fontTables;

        /// <summary>
        /// The document.
        /// </summary>
        public EldeRaDocument Doc => _owner!.Doc;

        /// <summary>
        /// The owner which contain the FontHandler(auto set by owner).
        /// </summary>
        public FontHandlerCollection Owner { get => _owner!; internal set => _owner = value; }

        /// <summary>
        ///  The font:<see cref="Font"/>
        /// </summary>
        public Font Font { get => _font; }

        /// <summary>
        /// The encoding type to use for embedded fonts.Defaults to <see cref="EldeRaDocument.PdfFontFormat"/>.
        /// </summary>
        /// <exception cref="Exception">cannot set <see cref="PdfFontFormat"/> after document contains any text.</exception>
        public PdfFontFormat? PdfFontFormat
        {
            get => _pdfFontFormat;
            set
            {
                // Setting the current value again returns early and never throws, even after text
                // is written.
                if (_pdfFontFormat == value) return;
                if (_richContent != null)
                {
                    throw new Exception(Strings.PdfFontFormatCanNotBeChanged);
                }
                _pdfFontFormat = value;
            }
        }

        /// <summary>
        /// FontEmbedMode for embedding fonts.
        /// </summary>
        public FontEmbedMode? EmbedMode
        {
            get => _fontEmbedMode;
            set
            {
                if (_fontEmbedMode == value) return;
                if (_richContent != null)
                {
                    // The new value is resolved against the document default, so a null value can
                    // still be rejected if the default resolves to NotEmbed.
                    var fem = ResolveEmbedMode(value, Doc.FontEmbedMode);
                    if (fem == FontEmbedMode.NotEmbed && _richContent is SimpleFontWriter)
                        throw new Exception(Strings.EmbedModeCanNotBeChanged);
                }
                _fontEmbedMode = value;
            }
        }

        /// <summary>
        /// Unicode code set for embedding fonts.
        /// </summary>
        public Utf32CodeSet? Utf32CodeSet { get => _utf32CodeSet; set => _utf32CodeSet = value; }

        /// <summary>
        /// FontSubsetFlags used for subsetting fonts.
        /// </summary>
        public FontSubsetFlags? FontSubsetFlags { get => _fontSubsetFlags; set => _fontSubsetFlags = value; }

    }
}
