/*
 * Converts between the Word object model and Open XML elements for borders, East Asian layout, run
 * fills and text effects, and font tables. Readers copy only the attributes present in the source
 * element onto the model object. Writers emit only values that are set or differ from defaults,
 * and return null when there is nothing to write. The font table readers and writer set the shared
 * currentPart (and, when reading, currentSection) before walking fonts, and the reader removes its
 * part from pendingParts when done.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Word;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using Office2010 = DocumentFormat.OpenXml.Office2010;

namespace GrapeCity.Documents.Core
{
    partial class BuiltInEquationBuilder
    {
        #region border
        /// <summary>
        /// Builds a border container of type T from the sides that produce output, appending top,
        /// left, bottom and right first, then the kind-specific inner borders. T is created only
        /// when the first child exists, so the method returns null if no side has anything to
        /// write.
        /// </summary>
        private T WriteBorderCollection<T>(BorderCollection src) where T : OpenXmlCompositeElement, new()
        {
            T ret = null;
            var top = src.HasTop ? WriteBorderDetails<TopBorder>(src.Top) : null;
            if (top != null)
            {
                if (ret == null)
                    ret = new T();
                ret.AppendChild(top);
            }
            var left = src.HasLeft ? WriteBorderDetails<LeftBorder>(src.Left) : null;
            if (left != null)
            {
                if (ret == null)
                    ret = new T();
                ret.AppendChild(left);
            }
            var bottom = src.HasBottom ? WriteBorderDetails<BottomBorder>(src.Bottom) : null;
            if (bottom != null)
            {
                if (ret == null)
                    ret = new T();
                ret.AppendChild(bottom);
            }
            var right = src.HasRight ? WriteBorderDetails<RightBorder>(src.Right) : null;
            if (right != null)
            {
                if (ret == null)
                    ret = new T();
                ret.AppendChild(right);
            }

            // Paragraph collections add only the between-paragraphs border. The cell check is
            // nested in the table branch, so only a collection that is also a
            // TableBorderCollection reaches it.
            if (src is ParagraphBorderCollection paraBorders)
            {
                var between = paraBorders.HasInsideBorder ? WriteBorderDetails<BetweenBorder>(paraBorders.Inside) : null;
                if (between != null)
                {
                    if (ret == null)
                        ret = new T();
                    ret.AppendChild(between);
                }
            }
            else
            {
                if (src is TableBorderCollection tableBorders)
                {
                    var insideH = tableBorders.HasDirectInsideHorizontal ? WriteBorderDetails<InsideHorizontalBorder>(tableBorders.InsideHorizontal) : null;
                    if (insideH != null)
                    {
                        if (ret == null)
                            ret = new T();
                        ret.AppendChild(insideH);
                    }

                    var insideV = tableBorders.HasDirectInsideVertical ? WriteBorderDetails<InsideVerticalBorder>(tableBorders.InsideVertical) : null;
                    if (insideV != null)
                    {
                        if (ret == null)
                            ret = new T();
                        ret.AppendChild(insideV);
                    }

                    if (src is CellBorderCollection cellBorders)
                    {
                        var tlbr = cellBorders.HasTopLeftToBottomRight ? WriteBorderDetails<TopLeftToBottomRightCellBorder>(cellBorders.TopLeftToBottomRight) : null;
                        if (tlbr != null)
                        {
                            if (ret == null)
                                ret = new T();
                            ret.AppendChild(tlbr);
                        }

                        var trbl = cellBorders.HasDirectInsideVertical ? WriteBorderDetails<TopRightToBottomLeftCellBorder>(cellBorders.TopRightToBottomLeft) : null;
                        if (trbl != null)
                        {
                            if (ret == null)
                                ret = new T();
                            ret.AppendChild(trbl);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Copies each attribute that is present on the Open XML border onto dest, leaving the
        /// other model values unchanged. Nothing happens for a null src.
        /// </summary>
        private void ReadBorder(BorderType src, GrapeCity.Documents.Word.Border dest)
        {
            if (src == null)
                return;

            if (src.Val != null)
                dest.LineStyle = (GrapeCity.Documents.Word.LineStyle)(src.Val).Value;

            // Size is only applied when the line style was set or already known. LineStyle values
            // before Apples use a scale of 8, so Size 12 on a single line gives a LineWidth of
            // 1.5; Apples and later keep Size unscaled.
            if (src.Size != null)
            {
                var ls = dest.LineStyle;
                if (ls > LineStyle.None)
                {
                    int scale = ls < LineStyle.Apples ? 8 : 1;
                    dest.LineWidth = (float)src.Size.Value / scale;
                }
            }

            if (src.Shadow != null)
                dest.Shadow = src.Shadow;

            if (src.Space != null)
                dest.Space = src.Space;

            if (src.Frame != null)
                dest.FrameEffect = src.Frame;

            if (src.Color != null)
            {
                // The colour is read as a hex RGB value, so "FF0000" gives 0xFF0000. A non-hex
                // value such as "auto" fails to parse and is stored as -1, which the writers treat
                // as "no explicit RGB".
                if (int.TryParse(src.Color, System.Globalization.NumberStyles.HexNumber, null, out var color))
                {
                    dest.Color.RawRgb = color;
                }
                else
                {
                    dest.Color.RawRgb = -1;
                }
            }

            if (src.ThemeColor != null)
                dest.Color.ThemeColor = (GrapeCity.Documents.Word.ThemeColorId)(src.ThemeColor).Value;

            // Shade and tint are two-digit hex bytes, so "BF" reads as 191. byte.Parse throws on a
            // malformed value rather than skipping it.
            if (src.ThemeShade != null)
                dest.Color.ThemeShade = byte.Parse(src.ThemeShade, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);

            if (src.ThemeTint != null)
                dest.Color.ThemeTint = byte.Parse(src.ThemeTint, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes a full border from the model's current values rather than only its directly set
        /// ones. A None line style yields null, and defaults (no theme colour, shade or tint 255,
        /// RawRgb -1, zero width, space or flags) are omitted.
        /// </summary>
        private T WriteBorder<T>(GrapeCity.Documents.Word.Border src) where T : BorderType, new()
        {
            if (src.LineStyle == LineStyle.None)
                return null;

            var ret = new T { Val = (DocumentFormat.OpenXml.Wordprocessing.BorderValues)(src.LineStyle) };

            if (src.HasColor)
            {
                var c = src.Color;
                if (c.ThemeColor != ThemeColorId.None)
                    ret.ThemeColor = (DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues)(c.ThemeColor);

                // 255 is the value treated as "no shade or tint", so only other values are
                // written, for example 191 as "BF".
                if (c.ThemeShade != 255)
                    ret.ThemeShade = c.ThemeShade.ToString("X2", System.Globalization.CultureInfo.InvariantCulture);

                if (c.ThemeTint != 255)
                    ret.ThemeTint = c.ThemeTint.ToString("X2", System.Globalization.CultureInfo.InvariantCulture);

                if (c.RawRgb != -1)
                {
                    int color = c.RawRgb;
                    // X6 pads to six hex digits, so 0x00FF00 becomes "00FF00".
                    ret.Color = color.ToString("X6", System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            if (src.LineWidth != 0f)
            {
                // This is the inverse of the scaling in ReadBorder. The cast truncates, so a width
                // of 1.3 on a scale of 8 gives Size 10, not 10.4.
                uint scale = src.LineStyle >= LineStyle.Apples ? 1u : 8u;
                ret.Size = (UInt32)(src.LineWidth * scale);
            }

            if (src.Shadow)
                ret.Shadow = src.Shadow;

            if (src.Space != 0)
                ret.Space = src.Space;

            if (src.FrameEffect)
                ret.Frame = src.FrameEffect;

            return ret;
        }

        /// <summary>
        /// Writes only the properties marked as explicitly set on src. Each branch creates the
        /// element lazily, so the result is null when no property is set directly.
        /// </summary>
        private T WriteBorderDetails<T>(GrapeCity.Documents.Word.Border src) where T : BorderType, new()
        {
            T ret = null;

            if (src.HasColor)
            {
                var c = src.Color;

                if (c.HasThemeColorValue)
                {
                    if (ret == null)
                        ret = new T();
                    ret.ThemeColor = (DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues)(c.ThemeColor);
                }

                if (c.HasThemeShade && c.ThemeShade != 255)
                {
                    if (ret == null)
                        ret = new T();
                    ret.ThemeShade = c.ThemeShade.ToString("X2", System.Globalization.CultureInfo.InvariantCulture);
                }

                if (c.HasThemeTint && c.ThemeTint != 255)
                {
                    if (ret == null)
                        ret = new T();
                    ret.ThemeTint = c.ThemeTint.ToString("X2", System.Globalization.CultureInfo.InvariantCulture);
                }

                if (c.HasRawRgb)
                {
                    if (ret == null)
                        ret = new T();
                    int color = c.RawRgb;
                    // Unlike WriteBorder, an explicitly set RawRgb of -1 is written as "auto"
                    // instead of being omitted.
                    ret.Color = color != -1 ? color.ToString("X6", System.Globalization.CultureInfo.InvariantCulture) : "auto";
                }
            }

            if (src.HasLineWidth)
            {
                if (ret == null)
                    ret = new T();
                uint scale = src.LineStyle >= LineStyle.Apples ? 1u : 8u;
                ret.Size = (UInt32)(src.LineWidth * scale);
            }

            if (src.HasShadow)
            {
                if (ret == null)
                    ret = new T();
                ret.Shadow = src.Shadow;
            }

            if (src.HasSpace)
            {
                if (ret == null)
                    ret = new T();
                ret.Space = src.Space;
            }

            if (src.HasFrameEffect)
            {
                if (ret == null)
                    ret = new T();
                ret.Frame = src.FrameEffect;
            }

            // Val is filled in whenever any other attribute caused the element to be created. In
            // that case the value comes from LineStyle even though it was not set directly, so
            // every returned border carries a Val.
            if (src.HasLineStyle)
            {
                if (ret == null)
                    ret = new T();
                ret.Val = (DocumentFormat.OpenXml.Wordprocessing.BorderValues)(src.LineStyle);
            }
            else if (ret != null)
            {
                ret.Val = (DocumentFormat.OpenXml.Wordprocessing.BorderValues)(src.LineStyle);
            }

            return ret;
        }
        #endregion


        #region font
        /// <summary>
        /// Copies only the East Asian layout attributes present on src into the layout object
        /// already held by dest. A null src leaves dest untouched.
        /// </summary>
        private void ReadEastAsianLayout(DocumentFormat.OpenXml.Wordprocessing.EastAsianLayout src, FontBase dest)
        {
            if (src == null)
                return;

            var eal = dest.EastAsianLayout;

            if (src.Combine != null)
                eal.TwoLinesInOne = src.Combine;

            if (src.CombineBrackets != null)
                eal.TwoLinesInOneBrackets = (GrapeCity.Documents.Word.TwoLinesInOneBrackets)(src.CombineBrackets).Value;

            if (src.Vertical != null)
                eal.HorizontalInVertical = src.Vertical;

            if (src.VerticalCompress != null)
                eal.FitVerticalInLine = src.VerticalCompress;

            if (src.Id != null)
                eal.Id = src.Id;
        }

        /// <summary>
        /// Builds the layout element only from directly set values and returns null if neither
        /// two-lines-in-one nor horizontal-in-vertical is set directly.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.EastAsianLayout WriteEastAsianLayout(GrapeCity.Documents.Word.EastAsianLayout src)
        {
            DocumentFormat.OpenXml.Wordprocessing.EastAsianLayout dest = null;

            if (src.HasDirectTwoLinesInOne)
            {
                if (dest == null)
                    dest = new DocumentFormat.OpenXml.Wordprocessing.EastAsianLayout();
                dest.Combine = src.TwoLinesInOne;

                // Brackets are nested under the combine check, so they are written only when
                // TwoLinesInOne is also set directly.
                if (src.HasDirectTwoLinesInOneBrackets)
                    dest.CombineBrackets = (DocumentFormat.OpenXml.Wordprocessing.CombineBracketValues)(src.DirectTwoLinesInOneBrackets);
            }

            if (src.HasDirectHorizontalInVertical)
            {
                if (dest == null)
                    dest = new DocumentFormat.OpenXml.Wordprocessing.EastAsianLayout();
                dest.Vertical = src.HorizontalInVertical;

                // VerticalCompress is likewise written only together with a directly set Vertical.
                if (src.HasDirectFitVerticalInLine)
                    dest.VerticalCompress = src.DirectFitVerticalInLine;
            }

            // The Id never creates the element on its own, and an Id of 0 is not written.
            if ((dest != null) && (src.Id != 0))
                dest.Id = src.Id;

            return dest;
        }
        #endregion

        #region fill
        /// <summary>
        /// Feeds every child of parent to TryReadFill, so the fill model is built from whatever
        /// fill children are present. NormalizeFill then runs once over the combined result.
        /// </summary>
        private void ReadFillFormat(OpenXmlElement parent, FillFormat fill)
        {
            foreach (var child in parent.Elements())
            {
                TryReadFill(child, fill);
            }

            FillHelper.NormalizeFill(fill);
        }

        /// <summary>
        /// Builds the fill as a generic element and then parses it into the Office 2010 text fill
        /// type.
        /// </summary>
        private Office2010.Word.FillTextEffect WriteFillTextEffect(FillFormat fill)
        {
            var elem = CreateFillElement(fill);
            return ParseElementWithDefaultFallback<Office2010.Word.FillTextEffect>(elem);
        }

        /// <summary>
        /// Reuses the DrawingML outline builder for the run's text outline, then parses the result
        /// into the Office 2010 outline type.
        /// </summary>
        private Office2010.Word.TextOutlineEffect WriteTextOutlineEffect(LineFormatBase line)
        {
            var elem = CreateLinePropertiesElement<DocumentFormat.OpenXml.Drawing.Outline>(line);
            return ParseElementWithFallback<Office2010.Word.TextOutlineEffect>(elem);
        }

        /// <summary>
        /// Each text effect is written only when its Has flag is set. Absent effects leave the
        /// corresponding RunProperties member as it was.
        /// </summary>
        private void WriteTextEffects(RunProperties dest, TextEffects src)
        {
            if (src.HasOuterShadow)
                dest.Shadow14 = WriteShadow(src.Shadow);

            if (src.HasGlow)
                dest.Glow = WriteGlow(src.Glow);

            if (src.HasReflection)
                dest.Reflection = WriteReflection(src.Reflection);

            if (src.HasDirectThreeDScene)
                dest.Scene3D = WriteScene3D(src.ThreeDScene);

            if (src.HasThreeDFormat)
                dest.Properties3D = WriteProperties3D(src.ThreeDFormat);
        }

        /// <summary>
        /// This and the following writers share one pattern: build the DrawingML form with the
        /// shared builder, then parse it into the matching Office 2010 element.
        /// </summary>
        private Office2010.Word.Shadow WriteShadow(OuterShadow src)
        {
            var elem = CreateOuterShadow(src);
            return ParseElementWithFallback<Office2010.Word.Shadow>(elem);
        }

        private Office2010.Word.Reflection WriteReflection(GrapeCity.Documents.Word.Reflection src)
        {
            var elem = BuildReflection(src);
            return ParseElementWithFallback<Office2010.Word.Reflection>(elem);
        }

        private Office2010.Word.Glow WriteGlow(GrapeCity.Documents.Word.Glow src)
        {
            var elem = BuildGlow(src);
            return ParseElementWithFallback<Office2010.Word.Glow>(elem);
        }

        private Office2010.Word.Properties3D WriteProperties3D(ThreeDFormat src)
        {
            var elem = BuildShape3D(src);
            return ParseElementWithFallback<Office2010.Word.Properties3D>(elem);
        }

        private Office2010.Word.Scene3D WriteScene3D(ThreeDScene src)
        {
            var elem = BuildScene3D(src);
            return ParseElementWithFallback<Office2010.Word.Scene3D>(elem);
        }
        #endregion


        #region fonttable

        /// <summary>
        /// A main document without a font table part leaves the model's font collection as it is.
        /// </summary>
        void ReadMainFontTable(MainDocumentPart pkg, BrabeVelDocument document)
        {
            if (pkg.FontTablePart == null)
                return;

            ReadFontTable(pkg.FontTablePart, pkg.GetIdOfPart(pkg.FontTablePart), document);
        }

        void ReadGlossaryFontTable(GlossaryDocumentPart pkg, GrapeCity.Documents.Word.GlossaryDocument document)
        {
            // Glossary fonts are cleared before the part check, so a glossary without a font table
            // ends up with an empty collection.
            document.Fonts.Clear();

            if (pkg.FontTablePart == null)
                return;

            ReadFontTable(pkg.FontTablePart, pkg.GetIdOfPart(pkg.FontTablePart), document);
        }

        /// <summary>
        /// Loads every font entry of the part into doc.Fonts. The part's relationship id is stored
        /// as EmbeddedKey so a later write can add its font table part under the same id.
        /// </summary>
        void ReadFontTable(FontTablePart fontTablePart, string fontTablePartId, GrapeCity.Documents.Word.DocumentBase doc)
        {
            // currentPart is switched to the font table part before the fonts are read, and
            // currentSection is cleared because fonts belong to no section.
            this.currentSection = null;
            currentPart = fontTablePart;
            var fontTable = doc.Fonts;
            fontTable.EmbeddedKey = fontTablePartId;

            if (fontTablePart.Fonts != null)
            {
                foreach (DocumentFormat.OpenXml.Wordprocessing.Font srcFont in fontTablePart.Fonts)
                {
                    ReadFont(srcFont, fontTable, fontTablePart);
                }
            }

            // Removing the part from pendingParts marks it as consumed.
            pendingParts.Remove(fontTablePart);
        }

        /// <summary>
        /// No font table part is written when CacheFormatting is off.
        /// </summary>
        void WriteFontTable(OpenXmlPart part, DocumentBase document)
        {
            if (!document.CacheFormatting)
                return;

            var fontTable = document.Fonts;
            var newPart = part.AddNewPart<FontTablePart>(fontTable.EmbeddedKey);
            // When no key was stored, the id assigned to the new part is read back and kept, so
            // later writes of the same collection reuse it.
            if (fontTable.EmbeddedKey == null)
            {
                fontTable.EmbeddedKey = part.GetIdOfPart(newPart);
            }
            // currentPart must point at the new part before CreateFont runs, because each font is
            // created with that part.
            currentPart = newPart;
            var dest = newPart.Fonts = new Fonts();
            AddRootNamespaces(dest);

            foreach (var srcFont in fontTable)
                dest.AppendChild(CreateFont(srcFont, newPart));

            // Save writes the built Fonts tree into the new part.
            dest.Save();
        }

        /// <summary>
        /// Adds one font to dest, keyed by its name, and copies the optional family, TrueType flag,
        /// pitch, char set, alternate names, Panose, signature and embedded font variants. Entries
        /// with a null or blank name are skipped entirely.
        /// </summary>
        void ReadFont(DocumentFormat.OpenXml.Wordprocessing.Font src, FontInfoCollection dest, FontTablePart fontTablePart)
        {
            string name = src.Name;
            if (string.IsNullOrWhiteSpace(name))
                return;

            var font = dest.Add(name);

            if (src.FontFamily?.Val?.Value != null)
                font.Family = (GrapeCity.Documents.Word.FontFamily)(src.FontFamily.Val.Value);

            // TrueType becomes true only when the element carries an explicit false value. An
            // element with no value yields null, which does not equal false, so the font is marked
            // as not TrueType.
            if (src.NotTrueType != null)
                font.TrueType = src.NotTrueType.Val?.Value == false;

            if (src.Pitch?.Val?.Value != null)
                font.Pitch = (GrapeCity.Documents.Word.FontPitch)(src.Pitch.Val.Value);

            ReadFontCharSet(src.FontCharSet, font);
            ReadAlternateNames(src.AltName, font.AlternateNames);
            ReadPanose(src.Panose1Number?.Val?.Value, font.Panose);
            ReadFontSignature(src.FontSignature, font.Signature);

            // The four embed elements are imported separately into font.Embedded, one for each
            // style variant.
            ImportEmbeddedFont(src.EmbedRegularFont, font.Embedded, EmbeddedFontType.Regular, fontTablePart);
            ImportEmbeddedFont(src.EmbedBoldFont, font.Embedded, EmbeddedFontType.Bold, fontTablePart);
            ImportEmbeddedFont(src.EmbedItalicFont, font.Embedded, EmbeddedFontType.Italic, fontTablePart);
            ImportEmbeddedFont(src.EmbedBoldItalicFont, font.Embedded, EmbeddedFontType.BoldItalic, fontTablePart);
        }
        #endregion
    }
}
