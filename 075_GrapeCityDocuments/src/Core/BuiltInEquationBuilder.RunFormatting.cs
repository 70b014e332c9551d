/*
 * Converts a font's run formatting, its colors and its shading between the library's Word model
 * and OpenXML Wordprocessing elements. On the write side, CreateRunProperties checks each
 * HasDirect flag on the font and hands the color, language and font-name parts to
 * BuildColorElement, BuildLanguages and BuildRunFonts. It registers the font with fontRegistry
 * only when some element was written. On the read side, ReadColorAttributes, ReadLanguages,
 * ReadRunFonts and ReadShading copy the attributes an element carries onto the model and leave
 * absent ones as they were. A color that does not parse as hex is kept as RawRgb -1, and
 * BuildColorElement writes -1 back as "auto".
 */
namespace GrapeCity.Documents.Core
{
    using System.Globalization;
    using GrapeCity.Documents.Word;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Wordprocessing;

    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Only properties marked as direct on font are emitted. Inherited values are left to the
        /// style chain.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.RunProperties CreateRunProperties(GrapeCity.Documents.Word.FontBase font)
        {
            // Every child added below depends on a HasDirect flag or on a helper that returns null
            // when nothing is direct, so a font with no direct formatting leaves this element with
            // no children.
            var b = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            if (font.HasDirectBorder)
                b.Border = WriteBorderDetails<DocumentFormat.OpenXml.Wordprocessing.Border>(font.Border);
            if (font.HasDirectColor)
                b.Color = BuildColorElement<DocumentFormat.OpenXml.Wordprocessing.Color>(font.Color, (font as GrapeCity.Documents.Word.Font)?.HasDirectDisableCharacterSpaceGrid ?? false);
            // BuildLanguages returns null when none of the three locale names is direct, and then
            // no lang child is added.
            b.Languages = BuildLanguages(font);
            if (font.HasDirectShading)
                b.Shading = ConvertShading(font.Shading);
            // BuildRunFonts is also null when no name, theme or hint is direct.
            b.RunFonts = BuildRunFonts(font);
            b.Underline = CreateUnderline(font);
            if (font.HasDirectAnimation)
                b.TextEffect = new DocumentFormat.OpenXml.Wordprocessing.TextEffect()
                {
                    Val = (DocumentFormat.OpenXml.Wordprocessing.TextEffectValues)(font.DirectAnimation)
                };
            if (font.HasDirectEmphasisMark)
                b.Emphasis = new DocumentFormat.OpenXml.Wordprocessing.Emphasis()
                {
                    Val = (DocumentFormat.OpenXml.Wordprocessing.EmphasisMarkValues)(font.DirectEmphasisMark)
                };
            if (font.HasDirectKerning)
                b.Kern = new DocumentFormat.OpenXml.Wordprocessing.Kern()
                {
                    Val = (uint)PointsToHalfPoints(font.DirectKerning)
                };
            if (font.HasDirectPosition)
                b.Position = new DocumentFormat.OpenXml.Wordprocessing.Position()
                {
                    Val = PointsToHalfPoints(font.DirectPosition).ToString(CultureInfo.InvariantCulture)
                };
            if (font.HasDirectScaling)
                b.CharacterScale = new DocumentFormat.OpenXml.Wordprocessing.CharacterScale() {Val = font.DirectScaling};
            if (font.HasDirectSize)
                b.FontSize = new DocumentFormat.OpenXml.Wordprocessing.FontSize()
                {
                    Val = PointsToHalfPoints(font.DirectSize).ToString(CultureInfo.InvariantCulture)
                };
            if (font.HasDirectSizeBi)
                b.FontSizeComplexScript = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript()
                {
                    Val = PointsToHalfPoints(font.DirectSizeBi).ToString(CultureInfo.InvariantCulture)
                };
            if (font.HasDirectSpacing)
                b.Spacing = new DocumentFormat.OpenXml.Wordprocessing.Spacing() {Val = PointsToTwips(font.DirectSpacing)};
            if (font.HasDirectVerticalPosition)
                b.VerticalTextAlignment = new DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignment()
                {
                    Val = (DocumentFormat.OpenXml.Wordprocessing.VerticalPositionValues)(font.DirectVerticalPosition)
                };
            if (font.HasDirectAllCaps)
            {
                // Toggle properties follow one pattern. An element with no Val means on, and Val
                // is set to false only when the direct value is false. A direct false, such as
                // turning off bold that a style supplies, is still written as an explicit off
                // instead of being dropped.
                b.Caps = new DocumentFormat.OpenXml.Wordprocessing.Caps();
                if (!font.DirectAllCaps)
                    b.Caps.Val = false;
            }
            if (font.HasDirectAlwaysHidden)
            {
                b.SpecVanish = new DocumentFormat.OpenXml.Wordprocessing.SpecVanish();
                if (!font.DirectAlwaysHidden)
                    b.SpecVanish.Val = false;
            }
            if (font.HasDirectBold)
            {
                b.Bold = new DocumentFormat.OpenXml.Wordprocessing.Bold();
                if (!font.DirectBold)
                    b.Bold.Val = false;
            }
            if (font.HasDirectBoldBi)
            {
                b.BoldComplexScript = new DocumentFormat.OpenXml.Wordprocessing.BoldComplexScript();
                if (!font.DirectBoldBi)
                    b.BoldComplexScript.Val = false;
            }
            if (font.HasDirectDisableCharacterSpaceGrid)
            {
                b.SnapToGrid = new DocumentFormat.OpenXml.Wordprocessing.SnapToGrid();
                // The sense here is inverted. DisableCharacterSpaceGrid true gives SnapToGrid with
                // Val false, and a direct false gives an empty SnapToGrid, which reads as on.
                if (font.DirectDisableCharacterSpaceGrid)
                    b.SnapToGrid.Val = false;
            }
            if (font.HasDirectDoubleStrikeThrough)
            {
                b.DoubleStrike = new DocumentFormat.OpenXml.Wordprocessing.DoubleStrike();
                if (!font.DirectDoubleStrikeThrough)
                    b.DoubleStrike.Val = false;
            }
            if (font.HasDirectEmboss)
            {
                b.Emboss = new DocumentFormat.OpenXml.Wordprocessing.Emboss();
                if (!font.DirectEmboss)
                    b.Emboss.Val = false;
            }
            if (font.HasDirectEngrave)
            {
                b.Imprint = new DocumentFormat.OpenXml.Wordprocessing.Imprint();
                if (!font.DirectEngrave)
                    b.Imprint.Val = false;
            }
            if (font.HasDirectHidden)
            {
                b.Vanish = new DocumentFormat.OpenXml.Wordprocessing.Vanish();
                if (!font.DirectHidden)
                    b.Vanish.Val = false;
            }
            if (font.HasDirectItalic)
            {
                b.Italic = new DocumentFormat.OpenXml.Wordprocessing.Italic();
                if (!font.DirectItalic)
                    b.Italic.Val = false;
            }
            if (font.HasDirectItalicBi)
            {
                b.ItalicComplexScript = new DocumentFormat.OpenXml.Wordprocessing.ItalicComplexScript();
                if (!font.DirectItalicBi)
                    b.ItalicComplexScript.Val = false;
            }
            if (font.HasDirectNoProofing)
            {
                b.NoProof = new DocumentFormat.OpenXml.Wordprocessing.NoProof();
                if (!font.DirectNoProofing)
                    b.NoProof.Val = false;
            }
            if (font.HasDirectOutline)
            {
                b.Outline = new DocumentFormat.OpenXml.Wordprocessing.Outline();
                if (!font.DirectOutline)
                    b.Outline.Val = false;
            }
            if (font.HasDirectShadow)
            {
                b.Shadow = new DocumentFormat.OpenXml.Wordprocessing.Shadow();
                if (!font.DirectShadow)
                    b.Shadow.Val = false;
            }
            if (font.HasDirectSmallCaps)
            {
                b.SmallCaps = new DocumentFormat.OpenXml.Wordprocessing.SmallCaps();
                if (!font.DirectSmallCaps)
                    b.SmallCaps.Val = false;
            }
            if (font.HasDirectStrikeThrough)
            {
                b.Strike = new DocumentFormat.OpenXml.Wordprocessing.Strike();
                if (!font.DirectStrikeThrough)
                    b.Strike.Val = false;
            }
            if (font.HasDirectWebHidden)
            {
                b.WebHidden = new DocumentFormat.OpenXml.Wordprocessing.WebHidden();
                if (!font.DirectWebHidden)
                    b.WebHidden.Val = false;
            }
            if (font.HasDirectEastAsianLayout)
                b.EastAsianLayout = WriteEastAsianLayout(font.EastAsianLayout);
            if (font.HasDirectFitTextWidth)
            {
                b.FitText = new DocumentFormat.OpenXml.Wordprocessing.FitText()
                {
                    Val = (uint)PointsToTwips(font.DirectFitTextWidth)
                };
                // An id of 0 is taken as no id, and then the Id attribute is left off the FitText
                // element.
                if (font.FitTextId != 0)
                    b.FitText.Id = font.FitTextId;
            }
            // A null result lets the caller leave out the run properties altogether. Fonts are
            // registered only when this call actually wrote something for them.
            if (!b.HasChildren)
                return null;
            fontRegistry.RegisterFontUsage(font);
            return b;
        }


        /// <summary>
        /// Thin wrappers that route both color element types into the one attribute reader below.
        /// The font's Color is updated in place.
        /// </summary>
        private void ApplyFontColor(DocumentFormat.OpenXml.Wordprocessing.Color color, GrapeCity.Documents.Word.FontBase font)
        {
            ApplyWordColor(color, font.Color);
        }

        private void ApplyWordColor(DocumentFormat.OpenXml.Wordprocessing.Color color, GrapeCity.Documents.Word.WordColor wordColor)
        {
            ReadColorAttributes(color, wordColor);
        }

        /// <summary>
        /// The Word 2013 color is a different element type, but it uses the same attribute local
        /// names, so it can share ReadColorAttributes.
        /// </summary>
        private void ApplyWord2013Color(DocumentFormat.OpenXml.Office2013.Word.Color color, GrapeCity.Documents.Word.WordColor wordColor)
        {
            ReadColorAttributes(color, wordColor);
        }

        /// <summary>
        /// Copies color attributes onto wordColor by matching each attribute's local name, without
        /// looking at its namespace. Attributes with other names are skipped, and a null element
        /// changes nothing.
        /// </summary>
        private void ReadColorAttributes(OpenXmlElement element, GrapeCity.Documents.Word.WordColor wordColor)
        {
            if(element==null)
                return;
            element.GetAttributes();
            foreach (var attr in element.GetAttributes())
            {
                switch (attr.LocalName)
                {
                    case "val":
                        int tmpInt;
                        // The value is parsed as hex. For example, "FF0000" gives 16711680, while
                        // text that is not hex, such as "auto", fails to parse and is stored as
                        // -1.
                        if (int.TryParse(attr.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture,
                            out tmpInt))
                        {
                            wordColor.RawRgb = tmpInt;
                        }
                        else
                        {
                            wordColor.RawRgb = -1;
                        }
                        break;
                    case "themeColor":
                        // The attribute text is assigned through InnerText, so it is carried into
                        // the EnumValue without going through a typed enum value.
                        wordColor.ThemeColorValue = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues>()
                            {InnerText = attr.Value};
                        break;
                    case "themeShade":
                        // The value is parsed as a two-digit hex byte, so "BF" gives 191. Because
                        // byte.Parse is used, text that is not hex throws FormatException, and a
                        // value above FF throws OverflowException. Tint below follows the same
                        // rules.
                        wordColor.ThemeShade = byte.Parse(attr.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        break;
                    case "themeTint":
                        wordColor.ThemeTint = byte.Parse(attr.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a color element of either type F from a WordColor and returns null when there is
        /// nothing to write. When a color source exists and writeResolvedRgb is set, the method
        /// writes the resolved RGB and any theme color. Otherwise it writes the stored theme
        /// attributes and the raw value.
        /// </summary>
        private F BuildColorElement<F>(GrapeCity.Documents.Word.WordColor wordColor, bool writeResolvedRgb) where F : OpenXmlElement, new()
        {
            F c = null;
            // When writeResolvedRgb is set and a color source exists, the resolved RGB is written instead of the
            // raw value. Shade and tint are not written on this path.
            if (writeResolvedRgb && wordColor.ColorSource != null)
            {
                c = c ?? new F();
                // FromArgb with alpha 0 clears the top byte, so ToArgb leaves only the 24-bit RGB
                // and "X6" gives exactly six digits. For example, pure red becomes 0x00FF0000,
                // which is written as "FF0000".
                var rgb = System.Drawing.Color.FromArgb(0, wordColor.RGB).ToArgb();
                c.SetAttribute(new OpenXmlAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", rgb.ToString("X6", CultureInfo.InvariantCulture)));
                // ThemeColorId.None means no themeColor attribute is written. Any other value is
                // cast to ThemeColorValues by its underlying number.
                if (wordColor.ThemeColor != ThemeColorId.None)
                {
                    var enValue = new EnumValue<ThemeColorValues>((DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues)(wordColor.ThemeColor));
                    c.SetAttribute(new OpenXmlAttribute("themeColor", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", enValue.ToString()));
                }
                return c;
            }

            // This is the stored-attributes path. c stays null until the first attribute needs it,
            // so a color with nothing set produces no element.
            if (wordColor.HasThemeColorValue)
            {
                c = c ?? new F();
                var enValue = new EnumValue<ThemeColorValues>(wordColor.ThemeColorValue);
                c.SetAttribute(new OpenXmlAttribute("themeColor", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", enValue.ToString()));
            }
            // A shade or tint of 255 is not written, even when it is set. Any other value is
            // written as two uppercase hex digits, so 191 becomes "BF".
            if (wordColor.HasThemeShade && wordColor.ThemeShade != 255)
            {
                c = c ?? new F();
                c.SetAttribute(new OpenXmlAttribute("themeShade", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", wordColor.ThemeShade.ToString("X2", CultureInfo.InvariantCulture)));
            }
            if (wordColor.HasThemeTint && wordColor.ThemeTint != 255)
            {
                c = c ?? new F();
                c.SetAttribute(new OpenXmlAttribute("themeTint", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", wordColor.ThemeTint.ToString("X2", CultureInfo.InvariantCulture)));
            }
            // The val attribute is written when a raw RGB is set or when any theme attribute was
            // already added, so a color with only a theme still gets a val. A RawRgb of -1 is
            // written as "auto", and any other value as six hex digits, so 255 becomes "0000FF".
            if (wordColor.HasRawRgb || c != null)
            {
                c = c ?? new F();
                var colorVal = wordColor.RawRgb;
                c.SetAttribute(new OpenXmlAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", colorVal==-1?"auto":colorVal.ToString("X6", CultureInfo.InvariantCulture)));
            }
            else if (c != null)
            {
                var colorVal = wordColor.RawRgb;
                c.SetAttribute(new OpenXmlAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", colorVal==-1?"auto":colorVal.ToString("X6", CultureInfo.InvariantCulture)));
            }
            // Null here means there was no color source in resolved mode, no theme color, no shade
            // or tint other than 255, and no raw RGB.
            return c;
        }

        /// <summary>
        /// Only attributes present in the element are copied. Absent ones keep the existing values
        /// of font, and a null element changes nothing.
        /// </summary>
        private void ReadLanguages(DocumentFormat.OpenXml.Wordprocessing.Languages languages, GrapeCity.Documents.Word.FontBase font)
        {
            if(languages==null)
                return;
            if (languages.Val != null)
                font.LocaleName = languages.Val.Value;
            if (languages.Bidi != null)
                font.LocaleNameBi = languages.Bidi.Value;
            if (languages.EastAsia != null)
                font.LocaleNameFarEast = languages.EastAsia.Value;
        }

        /// <summary>
        /// The element is created lazily on the first direct locale name, so it holds only the
        /// attributes that are direct on the font. It stays null when none of the three is direct.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.Languages BuildLanguages(GrapeCity.Documents.Word.FontBase font)
        {
            DocumentFormat.OpenXml.Wordprocessing.Languages b = null;
            if (font.HasDirectLocaleName)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.Languages();
                b.Val = font.DirectLocaleName;
            }
            if (font.HasDirectLocaleNameBi)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.Languages();
                b.Bidi = font.DirectLocaleNameBi;
            }
            if (font.HasDirectLocaleNameFarEast)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.Languages();
                b.EastAsia = font.DirectLocaleNameFarEast;
            }
            return b;
        }

        /// <summary>
        /// Attributes missing from the element leave the matching name, theme or hint of font
        /// unchanged.
        /// </summary>
        private void ReadRunFonts(DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts, GrapeCity.Documents.Word.FontBase font)
        {
            if (runFonts == null)
                return;
            // Each attribute that is present overwrites the matching font name. The theme and hint
            // enums below are cast by underlying number, so the model's enums must keep the same
            // values as the OpenXML ones.
            if (runFonts.Ascii != null)
                font.NameAscii = runFonts.Ascii;
            if (runFonts.ComplexScript != null)
                font.NameBi = runFonts.ComplexScript;
            if (runFonts.EastAsia != null)
                font.NameFarEast = runFonts.EastAsia;
            if (runFonts.HighAnsi != null)
                font.NameOther = runFonts.HighAnsi;
            if (runFonts.AsciiTheme != null)
                font.ThemeAscii = (GrapeCity.Documents.Word.ThemeFontType)(runFonts.AsciiTheme.Value);
            if (runFonts.ComplexScriptTheme != null)
                font.ThemeBi = (GrapeCity.Documents.Word.ThemeFontType)(runFonts.ComplexScriptTheme.Value);
            if (runFonts.EastAsiaTheme != null)
                font.ThemeFarEast = (GrapeCity.Documents.Word.ThemeFontType)(runFonts.EastAsiaTheme.Value);
            if (runFonts.HighAnsiTheme != null)
                font.ThemeOther = (GrapeCity.Documents.Word.ThemeFontType)(runFonts.HighAnsiTheme.Value);
            if (runFonts.Hint != null)
                font.HintType = (GrapeCity.Documents.Word.FontHintType)(runFonts.Hint.Value);
        }

        /// <summary>
        /// The same lazy pattern as BuildLanguages applies here. Each direct name, theme font or
        /// hint adds one attribute, and the result is null when none is direct, so
        /// CreateRunProperties adds no rFonts child.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.RunFonts BuildRunFonts(GrapeCity.Documents.Word.FontBase font)
        {
            DocumentFormat.OpenXml.Wordprocessing.RunFonts b = null;
            if (font.HasDirectNameAscii)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.Ascii = font.DirectNameAscii;
            }
            if (font.HasDirectNameBi)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.ComplexScript = font.DirectNameBi;
            }
            if (font.HasDirectNameFarEast)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.EastAsia = font.DirectNameFarEast;
            }
            if (font.HasDirectNameOther)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.HighAnsi = font.DirectNameOther;
            }
            if (font.HasDirectThemeAscii)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.AsciiTheme = (DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues)(font.DirectThemeAscii);
            }
            if (font.HasDirectThemeBi)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.ComplexScriptTheme = (DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues)(font.DirectThemeBi);
            }
            if (font.HasDirectThemeFarEast)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.EastAsiaTheme = (DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues)(font.DirectThemeFarEast);
            }
            if (font.HasDirectThemeOther)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.HighAnsiTheme = (DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues)(font.DirectThemeOther);
            }
            if (font.HasDirectHintType)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.Hint = (DocumentFormat.OpenXml.Wordprocessing.FontTypeHintValues)(font.DirectHintType);
            }
            return b;
        }

        /// <summary>
        /// Copies shading attributes onto the model. Color and its theme, shade and tint attributes
        /// go to ForegroundPatternColor, while Fill and the ThemeFill attributes go to
        /// BackgroundPatternColor. Absent attributes, or a null source, leave the existing values
        /// in place.
        /// </summary>
        private void ReadShading(DocumentFormat.OpenXml.Wordprocessing.Shading source, GrapeCity.Documents.Word.Shading shading)
        {
            if (source == null)
                return;
            // The pattern enum is cast by its underlying number into TexturePattern.
            if (source.Val != null)
                shading.Texture = (GrapeCity.Documents.Word.TexturePattern)(source.Val.Value);
            if (source.Color != null)
            {
                // This uses the same rule as ReadColorAttributes: hex text becomes the raw RGB,
                // and anything that fails to parse, such as "auto", is stored as -1.
                if (int.TryParse(source.Color.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var res))
                {
                    shading.ForegroundPatternColor.RawRgb = res;
                }
                else
                {
                    shading.ForegroundPatternColor.RawRgb = -1;
                }
            }
            if (source.ThemeColor != null)
                shading.ForegroundPatternColor.ThemeColorValue = source.ThemeColor.Value;
            if (source.ThemeShade != null)
                shading.ForegroundPatternColor.ThemeShade = byte.Parse(source.ThemeShade.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (source.ThemeTint != null)
                shading.ForegroundPatternColor.ThemeTint = byte.Parse(source.ThemeTint.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (source.Fill != null)
            {
                // Fill follows the same parse rule as Color, with -1 standing for a value that
                // cannot be parsed.
                if (int.TryParse(source.Fill.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var res))
                {
                    shading.BackgroundPatternColor.RawRgb = res;
                }
                else
                {
                    shading.BackgroundPatternColor.RawRgb = -1;
                }
            }
            if (source.ThemeFill != null)
                shading.BackgroundPatternColor.ThemeColorValue = source.ThemeFill.Value;
            // The fill shade and tint are parsed as hex bytes, the same way as the foreground
            // shade and tint above.
            if (source.ThemeFillShade != null)
                shading.BackgroundPatternColor.ThemeShade = byte.Parse(source.ThemeFillShade.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (source.ThemeFillTint != null)
                shading.BackgroundPatternColor.ThemeTint = byte.Parse(source.ThemeFillTint.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }
    }
}
