/*
 * Turns a short content-stream text that sets up a font into a resolved font, size and fill
 * colour. A FontSpecResolver runs over the text, and the font size, font name and fill colour are
 * then read back from its graphics state. The font name is looked up first in the given page
 * resources, then among the document's fonts by base font. It is turned into a usable font through
 * a chain of fallbacks that ends in a family, weight and style match against a font collection.
 * FormXObjectRenderer is a separate renderer that starts from a copied graphics state and leaves
 * nested forms undrawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using static GrapeCity.Documents.Pdf.StandardFonts;

namespace GrapeCity.Documents.OpenType
{
    internal class FormXObjectRenderer : ContentStreamRenderer
    {
        /// <summary>
        /// When a state is given, it is copied into this renderer's State, so the form's content
        /// starts from the caller's graphics settings instead of a fresh state.
        /// </summary>
        public FormXObjectRenderer(ContentStreamParser context, PageResources resources, GrapeCity.Documents.OpenType.GraphicsState state)
            : base(context, Matrix3x2.Identity, resources, ErrorMode.Ignore, null)
        {
            if (state != null)
            {
                State.CopyFrom(state);
            }
        }

        /// <summary>
        /// The empty override stops form XObjects met inside the form from being rendered.
        /// </summary>
        protected override void DrawForm(PdfName name, FormXObject form)
        {
            // NOP
        }
    }

    internal class FontSpecResolver : ContentStreamRenderer
    {
        /// <summary>
        /// Has no page resources and ignores errors, so it serves only to collect graphics state
        /// from the parsed text.
        /// </summary>
        public FontSpecResolver(ContentStreamParser context) : base(context, Matrix3x2.Identity, null, ErrorMode.Ignore, null)
        {
        }

        /// <summary>
        /// Tries four sources in order and returns the first hit. These are fonts the document
        /// already maps, a native font created from the PDF font, a standard font for Type1 fonts
        /// whose BaseFont is in StandardFontMap, and a match by attributes in the document's or
        /// system font collection. Only the last source sets isSubstitute to true; null means
        /// nothing matched.
        /// </summary>
        private static GrapeCity.Documents.Text.Font FindNativeFont(EldeRaDocument document, IList<GrapeCity.Documents.Pdf.Text.Font> fonts, out bool isSubstitute)
        {
            isSubstitute = false;

            foreach (var p in fonts)
            {
                var font = document.FindTextFont(p);
                if (font != null)
                {
                    return font;
                }
            }

            foreach (var p in fonts)
            {
                var nativeFont = p.CreateNativeFont();
                if (nativeFont != null)
                {
                    return nativeFont;
                }
            }

            foreach (var p in fonts)
            {
                var type1 = p as GrapeCity.Documents.Pdf.Text.FontType1;
                if (type1 != null && StandardFontMap.TryGetValue(p.BaseFont, out StandardFontEntry entry))
                {
                    return entry.Font;
                }
            }

            // With no usable collection or no document context the attribute match cannot run, so
            // the method gives up here.
            var collection = document.FontCollection ?? GrapeCity.Documents.Text.FontCollection.SystemFonts;
            if (collection == null || collection.Count <= 0)
            {
                return null;
            }
            var context = document.Context;
            if (context == null)
            {
                return null;
            }
            // One glyph info dictionary is shared by every MatchFont call in the loop below.
            var glyphInfos = new Dictionary<uint, FontGlyphInfo>();
            foreach (var p in fonts)
            {
                p.GetFontAttributes(out var familyName, out var weight, out var stretch, out var italic);
                // Missing attributes default to weight 400, stretch 4 and non-italic before being
                // cast to the PDF font enums.
                var weightValue = weight.HasValue ? (int)weight.Value : 400;
                var stretchValue = stretch.HasValue ? (int)stretch.Value : 4;
                var isItalic = italic.HasValue ? italic.Value : false;
                var font = context.MatchFont(collection, familyName,
                    (GrapeCity.Documents.Pdf.Text.FontWeight)weightValue,
                    (GrapeCity.Documents.Pdf.Text.FontStretch)stretchValue,
                    isItalic, glyphInfos, p.GetFontDescriptor());
                if (font != null)
                {
                    isSubstitute = true;
                    return font;
                }
            }

            return null;
        }

        /// <summary>
        /// Every output starts as null or false, and a caller gets those values for any part the
        /// text does not set or that cannot be resolved. Font lookup is skipped entirely when
        /// resolveFont is false.
        /// </summary>
        public static void ResolveFontSpec(EldeRaDocument document, string fontContent, HashSet<PageResources> resources, bool resolveFont,
            out GrapeCity.Documents.Text.Font fontResult, out bool isSubstitute, out float? fontSize, out Color? color)
        {
            fontResult = null;
            isSubstitute = false;
            fontSize = null;
            color = null;

            if (string.IsNullOrEmpty(fontContent))
            {
                return;
            }

            // The text is ASCII-encoded, so any non-ASCII character in fontContent reaches the
            // parser as '?'.
            using (var stream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(fontContent))) // Fast enough and only executed for specific font file formats
            {
                var parser = new ContentStreamParser2(document, stream, false, null);
                var resolver = new FontSpecResolver(parser);
                try
                {
                    // Parse errors are swallowed, so whatever state was set before a failure is
                    // still read below.
                    resolver.Initialize();
                }
                catch
                {
                    // errors in the specification are ignored
                }

                // -1 marks a font size the text never set.
                if (resolver.State.FontSize != -1)
                {
                    fontSize = resolver.State.FontSize;
                }

                if (!PdfName.IsNullOrEmpty(resolver.State.SoftMaskName) && resolveFont)
                {
                    // The name held in State.SoftMaskName is used both as the font resource key
                    // and as the base font name to search for.
                    var fontName = resolver.State.SoftMaskName;
                    var fontList = new List<GrapeCity.Documents.Pdf.Text.Font>();

                    // Stops at the first resource set holding the name; when several hold it,
                    // which one wins depends on the HashSet's enumeration order.
                    foreach (var pageResources in resources)
                    {
                        if (pageResources.Fonts.TryGetFont(fontName, out var pdfFont))
                        {
                            fontList.Add(pdfFont);
                            break;
                        }
                    }

                    if (fontList.Count <= 0)
                    {
                        fontList.AddRange(from p in document.GetFonts()
                            where p.propBaseFont == fontName
                            select p);
                    }

                    if (fontList.Count > 0)
                    {
                        fontResult = FindNativeFont(document, fontList, out isSubstitute);
                    }

                    // If no font came out of the lists, the name itself is tried against the
                    // standard font map.
                    if (fontResult == null && StandardFontMap.TryGetValue(fontName.AsString(), out var entry))
                    {
                        fontResult = entry.Font;
                    }
                }

                // The alpha byte is FillAlpha*255 rounded. For 0.5 that is Math.Round(127.5),
                // which rounds half to even and gives 128. A colour is returned only when
                // TryGetColor accepts the state's fill colour.
                if (resolver.State.FillColor != null
                    && resolver.State.FillColor.TryGetColor((byte)Math.Round(resolver.State.FillAlpha * 255), out var fillColor))
                {
                    color = fillColor;
                }
            }
        }
    }
}
