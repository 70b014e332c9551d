namespace GrapeCity.Documents.Core
{
    using System.Globalization;
    using GrapeCity.Documents.Word;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Wordprocessing;

    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Only properties marked as direct on a are emitted. Inherited values are left to the
        /// style chain.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.RunProperties CreateRunProperties(GrapeCity.Documents.Word.FontBase a)
        {
            var b = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            if (a.HasDirectBorder)
                b.Border = WriteBorderDetails<DocumentFormat.OpenXml.Wordprocessing.Border>(a.Border);
            if (a.HasDirectColor)
                b.Color = BuildColorElement<DocumentFormat.OpenXml.Wordprocessing.Color>(a.Color, (a as GrapeCity.Documents.Word.Font)?.HasDirectDisableCharacterSpaceGrid ?? false);
            b.Languages = BuildLanguages(a);
            if (a.HasDirectShading)
                b.Shading = ConvertShading(a.Shading);
            b.RunFonts = BuildRunFonts(a);
            // The CreateUnderline and BuildRunFonts results are assigned even when null, which
            // leaves those child elements absent.
            b.Underline = CreateUnderline(a);
            if (a.HasDirectAnimation)
                b.TextEffect = new DocumentFormat.OpenXml.Wordprocessing.TextEffect()
                {
                    Val = (DocumentFormat.OpenXml.Wordprocessing.TextEffectValues)(a.DirectAnimation)
                };
            if (a.HasDirectEmphasisMark)
                b.Emphasis = new DocumentFormat.OpenXml.Wordprocessing.Emphasis()
                {
                    Val = (DocumentFormat.OpenXml.Wordprocessing.EmphasisMarkValues)(a.DirectEmphasisMark)
                };
            // Kern is measured in half-points, so a 10 pt threshold is written as 20. The value is
            // cast to uint, which must not be negative.
            if (a.HasDirectKerning)
                b.Kern = new DocumentFormat.OpenXml.Wordprocessing.Kern()
                {
                    Val = (uint)PointsToHalfPoints(a.DirectKerning)
                };
            if (a.HasDirectPosition)
                b.Position = new DocumentFormat.OpenXml.Wordprocessing.Position()
                {
                    Val = PointsToHalfPoints(a.DirectPosition).ToString(CultureInfo.InvariantCulture)
                };
            if (a.HasDirectScaling)
                b.CharacterScale = new DocumentFormat.OpenXml.Wordprocessing.CharacterScale() {Val = a.DirectScaling};
            // The sz value is measured in half-points, so an 11 pt size is written as "22".
            // InvariantCulture keeps the number free of locale formatting.
            if (a.HasDirectSize)
                b.FontSize = new DocumentFormat.OpenXml.Wordprocessing.FontSize()
                {
                    Val = PointsToHalfPoints(a.DirectSize).ToString(CultureInfo.InvariantCulture)
                };
            if (a.HasDirectSizeBi)
                b.FontSizeComplexScript = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript()
                {
                    Val = PointsToHalfPoints(a.DirectSizeBi).ToString(CultureInfo.InvariantCulture)
                };
            // Spacing is measured in twips, where 1 pt equals 20 twips, so 1.5 pt is written as
            // 30.
            if (a.HasDirectSpacing)
                b.Spacing = new DocumentFormat.OpenXml.Wordprocessing.Spacing() {Val = PointsToTwips(a.DirectSpacing)};
            if (a.HasDirectVerticalPosition)
                b.VerticalTextAlignment = new DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignment()
                {
                    Val = (DocumentFormat.OpenXml.Wordprocessing.VerticalPositionValues)(a.DirectVerticalPosition)
                };
            // On/off pattern used by every flag below: a bare element means on, and val=false is
            // written only for off. An explicit off element is still emitted so that it can
            // override an inherited on value.
            if (a.HasDirectAllCaps)
            {
                b.Caps = new DocumentFormat.OpenXml.Wordprocessing.Caps();
                if (!a.DirectAllCaps)
                    b.Caps.Val = false;
            }
            if (a.HasDirectAlwaysHidden)
            {
                b.SpecVanish = new DocumentFormat.OpenXml.Wordprocessing.SpecVanish();
                if (!a.DirectAlwaysHidden)
                    b.SpecVanish.Val = false;
            }
            if (a.HasDirectBold)
            {
                b.Bold = new DocumentFormat.OpenXml.Wordprocessing.Bold();
                if (!a.DirectBold)
                    b.Bold.Val = false;
            }
            if (a.HasDirectBoldBi)
            {
                b.BoldComplexScript = new DocumentFormat.OpenXml.Wordprocessing.BoldComplexScript();
                if (!a.DirectBoldBi)
                    b.BoldComplexScript.Val = false;
            }
            // The flag is inverted here: DisableCharacterSpaceGrid true is written as SnapToGrid
            // val=false, and false as a bare SnapToGrid element, which reads as on.
            if (a.HasDirectDisableCharacterSpaceGrid)
            {
                b.SnapToGrid = new DocumentFormat.OpenXml.Wordprocessing.SnapToGrid();
                if (a.DirectDisableCharacterSpaceGrid)
                    b.SnapToGrid.Val = false;
            }
            if (a.HasDirectDoubleStrikeThrough)
            {
                b.DoubleStrike = new DocumentFormat.OpenXml.Wordprocessing.DoubleStrike();
                if (!a.DirectDoubleStrikeThrough)
                    b.DoubleStrike.Val = false;
            }
            if (a.HasDirectEmboss)
            {
                b.Emboss = new DocumentFormat.OpenXml.Wordprocessing.Emboss();
                if (!a.DirectEmboss)
                    b.Emboss.Val = false;
            }
            if (a.HasDirectEngrave)
            {
                b.Imprint = new DocumentFormat.OpenXml.Wordprocessing.Imprint();
                if (!a.DirectEngrave)
                    b.Imprint.Val = false;
            }
            if (a.HasDirectHidden)
            {
                b.Vanish = new DocumentFormat.OpenXml.Wordprocessing.Vanish();
                if (!a.DirectHidden)
                    b.Vanish.Val = false;
            }
            if (a.HasDirectItalic)
            {
                b.Italic = new DocumentFormat.OpenXml.Wordprocessing.Italic();
                if (!a.DirectItalic)
                    b.Italic.Val = false;
            }
            if (a.HasDirectItalicBi)
            {
                b.ItalicComplexScript = new DocumentFormat.OpenXml.Wordprocessing.ItalicComplexScript();
                if (!a.DirectItalicBi)
                    b.ItalicComplexScript.Val = false;
            }
            if (a.HasDirectNoProofing)
            {
                b.NoProof = new DocumentFormat.OpenXml.Wordprocessing.NoProof();
                if (!a.DirectNoProofing)
                    b.NoProof.Val = false;
            }
            if (a.HasDirectOutline)
            {
                b.Outline = new DocumentFormat.OpenXml.Wordprocessing.Outline();
                if (!a.DirectOutline)
                    b.Outline.Val = false;
            }
            if (a.HasDirectShadow)
            {
                b.Shadow = new DocumentFormat.OpenXml.Wordprocessing.Shadow();
                if (!a.DirectShadow)
                    b.Shadow.Val = false;
            }
            if (a.HasDirectSmallCaps)
            {
                b.SmallCaps = new DocumentFormat.OpenXml.Wordprocessing.SmallCaps();
                if (!a.DirectSmallCaps)
                    b.SmallCaps.Val = false;
            }
            if (a.HasDirectStrikeThrough)
            {
                b.Strike = new DocumentFormat.OpenXml.Wordprocessing.Strike();
                if (!a.DirectStrikeThrough)
                    b.Strike.Val = false;
            }
            if (a.HasDirectWebHidden)
            {
                b.WebHidden = new DocumentFormat.OpenXml.Wordprocessing.WebHidden();
                if (!a.DirectWebHidden)
                    b.WebHidden.Val = false;
            }
            if (a.HasDirectEastAsianLayout)
                b.EastAsianLayout = WriteEastAsianLayout(a.EastAsianLayout);
            if (a.HasDirectFitTextWidth)
            {
                // The FitText width is also in twips and is cast to uint.
                b.FitText = new DocumentFormat.OpenXml.Wordprocessing.FitText()
                {
                    Val = (uint)PointsToTwips(a.DirectFitTextWidth)
                };
                // An id of 0 is treated as unset, and the attribute is then omitted.
                if (a.FitTextId != 0)
                    b.FitText.Id = a.FitTextId;
            }
            // Nothing was set directly, so no rPr element is produced. Font usage is registered
            // only when properties are actually written.
            if (!b.HasChildren)
                return null;
            fontRegistry.RegisterFontUsage(a);
            return b;
        }


        private void ApplyFontColor(DocumentFormat.OpenXml.Wordprocessing.Color a, GrapeCity.Documents.Word.FontBase b)
        {
            ApplyWordColor(a, b.Color);
        }

        private void ApplyWordColor(DocumentFormat.OpenXml.Wordprocessing.Color a, GrapeCity.Documents.Word.WordColor b)
        {
            ReadColorAttributes(a, b);
        }

        private void ApplyWord2013Color(DocumentFormat.OpenXml.Office2013.Word.Color a, GrapeCity.Documents.Word.WordColor b)
        {
            ReadColorAttributes(a, b);
        }

        /// <summary>
        /// Both the main and the Word 2013 color elements share this reader, so attributes are
        /// matched only by local name. A null element leaves the color unchanged.
        /// </summary>
        private void ReadColorAttributes(OpenXmlElement a, GrapeCity.Documents.Word.WordColor b)
        {
            if(a==null)
                return;
            a.GetAttributes();
            foreach (var attr in a.GetAttributes())
            {
                switch (attr.LocalName)
                {
                    case "val":
                        int tmpInt;
                        // Any value that is not hex, such as "auto", is stored as -1. For example,
                        // "FF0000" parses to 16711680.
                        if (int.TryParse(attr.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture,
                            out tmpInt))
                        {
                            b.RawRgb = tmpInt;
                        }
                        else
                        {
                            b.RawRgb = -1;
                        }
                        break;
                    case "themeColor":
                        // The name is assigned through InnerText and is not validated at this
                        // point.
                        b.ThemeColorValue = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues>()
                            {InnerText = attr.Value};
                        break;
                    case "themeShade":
                        // Unlike val, there is no fallback here. Non-hex text throws
                        // FormatException, and a value above FF throws OverflowException.
                        b.ThemeShade = byte.Parse(attr.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        break;
                    case "themeTint":
                        b.ThemeTint = byte.Parse(attr.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        break;
                }
            }
        }

        private F BuildColorElement<F>(GrapeCity.Documents.Word.WordColor a, bool b) where F : OpenXmlElement, new()
        {
            F c = null;
            // When b is set and a color source exists, the resolved RGB is written instead of the
            // raw value. Shade and tint are not written on this path.
            if (b && a.ColorSource != null)
            {
                c = c ?? new F();
                // Alpha is forced to zero, so ToArgb yields only the 24 RGB bits. For example,
                // pure red becomes 0x00FF0000 and is written as "FF0000".
                var rgb = System.Drawing.Color.FromArgb(0, a.RGB).ToArgb();
                c.SetAttribute(new OpenXmlAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", rgb.ToString("X6", CultureInfo.InvariantCulture)));
                if (a.ThemeColor != ThemeColorId.None)
                {
                    var enValue = new EnumValue<ThemeColorValues>((DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues)(a.ThemeColor));
                    c.SetAttribute(new OpenXmlAttribute("themeColor", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", enValue.ToString()));
                }
                return c;
            }

            if (a.HasThemeColorValue)
            {
                c = c ?? new F();
                var enValue = new EnumValue<ThemeColorValues>(a.ThemeColorValue);
                c.SetAttribute(new OpenXmlAttribute("themeColor", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", enValue.ToString()));
            }
            // A shade of 255 is never written. The same rule applies to tint below.
            if (a.HasThemeShade && a.ThemeShade != 255)
            {
                c = c ?? new F();
                c.SetAttribute(new OpenXmlAttribute("themeShade", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", a.ThemeShade.ToString("X2", CultureInfo.InvariantCulture)));
            }
            if (a.HasThemeTint && a.ThemeTint != 255)
            {
                c = c ?? new F();
                c.SetAttribute(new OpenXmlAttribute("themeTint", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", a.ThemeTint.ToString("X2", CultureInfo.InvariantCulture)));
            }
            // A val attribute is always written once any theme attribute is present, even without
            // a raw RGB. RawRgb of -1 is written as "auto", matching the -1 that
            // ReadColorAttributes stores for non-hex text.
            if (a.HasRawRgb || c != null)
            {
                c = c ?? new F();
                var colorVal = a.RawRgb;
                c.SetAttribute(new OpenXmlAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", colorVal==-1?"auto":colorVal.ToString("X6", CultureInfo.InvariantCulture)));
            }
            else if (c != null)
            {
                var colorVal = a.RawRgb;
                c.SetAttribute(new OpenXmlAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", colorVal==-1?"auto":colorVal.ToString("X6", CultureInfo.InvariantCulture)));
            }
            return c;
        }

        /// <summary>
        /// Only attributes present in the element are copied. Absent ones keep the existing values
        /// of b, and a null element changes nothing.
        /// </summary>
        private void ReadLanguages(DocumentFormat.OpenXml.Wordprocessing.Languages a, GrapeCity.Documents.Word.FontBase b)
        {
            if(a==null)
                return;
            if (a.Val != null)
                b.LocaleName = a.Val.Value;
            if (a.Bidi != null)
                b.LocaleNameBi = a.Bidi.Value;
            if (a.EastAsia != null)
                b.LocaleNameFarEast = a.EastAsia.Value;
        }

        /// <summary>
        /// Returns null when no locale is set directly, so the lang element is left out. Only the
        /// attributes that are set directly get written.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.Languages BuildLanguages(GrapeCity.Documents.Word.FontBase a)
        {
            DocumentFormat.OpenXml.Wordprocessing.Languages b = null;
            if (a.HasDirectLocaleName)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.Languages();
                b.Val = a.DirectLocaleName;
            }
            if (a.HasDirectLocaleNameBi)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.Languages();
                b.Bidi = a.DirectLocaleNameBi;
            }
            if (a.HasDirectLocaleNameFarEast)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.Languages();
                b.EastAsia = a.DirectLocaleNameFarEast;
            }
            return b;
        }

        /// <summary>
        /// Attributes missing from the element leave the matching name, theme or hint of b
        /// unchanged.
        /// </summary>
        private void ReadRunFonts(DocumentFormat.OpenXml.Wordprocessing.RunFonts a, GrapeCity.Documents.Word.FontBase b)
        {
            if (a == null)
                return;
            if (a.Ascii != null)
                b.NameAscii = a.Ascii;
            if (a.ComplexScript != null)
                b.NameBi = a.ComplexScript;
            if (a.EastAsia != null)
                b.NameFarEast = a.EastAsia;
            if (a.HighAnsi != null)
                b.NameOther = a.HighAnsi;
            if (a.AsciiTheme != null)
                b.ThemeAscii = (GrapeCity.Documents.Word.ThemeFontType)(a.AsciiTheme.Value);
            if (a.ComplexScriptTheme != null)
                b.ThemeBi = (GrapeCity.Documents.Word.ThemeFontType)(a.ComplexScriptTheme.Value);
            if (a.EastAsiaTheme != null)
                b.ThemeFarEast = (GrapeCity.Documents.Word.ThemeFontType)(a.EastAsiaTheme.Value);
            if (a.HighAnsiTheme != null)
                b.ThemeOther = (GrapeCity.Documents.Word.ThemeFontType)(a.HighAnsiTheme.Value);
            if (a.Hint != null)
                b.HintType = (GrapeCity.Documents.Word.FontHintType)(a.Hint.Value);
        }

        /// <summary>
        /// Returns null when nothing is set directly, so rFonts is omitted. The explicit name and
        /// the theme font for the same script are both written if both are direct.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.RunFonts BuildRunFonts(GrapeCity.Documents.Word.FontBase a)
        {
            DocumentFormat.OpenXml.Wordprocessing.RunFonts b = null;
            if (a.HasDirectNameAscii)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.Ascii = a.DirectNameAscii;
            }
            if (a.HasDirectNameBi)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.ComplexScript = a.DirectNameBi;
            }
            if (a.HasDirectNameFarEast)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.EastAsia = a.DirectNameFarEast;
            }
            if (a.HasDirectNameOther)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.HighAnsi = a.DirectNameOther;
            }
            if (a.HasDirectThemeAscii)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.AsciiTheme = (DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues)(a.DirectThemeAscii);
            }
            if (a.HasDirectThemeBi)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.ComplexScriptTheme = (DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues)(a.DirectThemeBi);
            }
            if (a.HasDirectThemeFarEast)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.EastAsiaTheme = (DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues)(a.DirectThemeFarEast);
            }
            if (a.HasDirectThemeOther)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.HighAnsiTheme = (DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues)(a.DirectThemeOther);
            }
            if (a.HasDirectHintType)
            {
                b = b ?? new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
                b.Hint = (DocumentFormat.OpenXml.Wordprocessing.FontTypeHintValues)(a.DirectHintType);
            }
            return b;
        }

        /// <summary>
        /// In shading, color maps to the foreground pattern color and fill maps to the background.
        /// Non-hex values such as "auto" become -1 in either case.
        /// </summary>
        private void ReadShading(DocumentFormat.OpenXml.Wordprocessing.Shading a, GrapeCity.Documents.Word.Shading b)
        {
            if (a == null)
                return;
            if (a.Val != null)
                b.Texture = (GrapeCity.Documents.Word.TexturePattern)(a.Val.Value);
            if (a.Color != null)
            {
                if (int.TryParse(a.Color.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var res))
                {
                    b.ForegroundPatternColor.RawRgb = res;
                }
                else
                {
                    b.ForegroundPatternColor.RawRgb = -1;
                }
            }
            if (a.ThemeColor != null)
                b.ForegroundPatternColor.ThemeColorValue = a.ThemeColor.Value;
            if (a.ThemeShade != null)
                b.ForegroundPatternColor.ThemeShade = byte.Parse(a.ThemeShade.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (a.ThemeTint != null)
                b.ForegroundPatternColor.ThemeTint = byte.Parse(a.ThemeTint.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (a.Fill != null)
            {
                if (int.TryParse(a.Fill.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var res))
                {
                    b.BackgroundPatternColor.RawRgb = res;
                }
                else
                {
                    b.BackgroundPatternColor.RawRgb = -1;
                }
            }
            if (a.ThemeFill != null)
                b.BackgroundPatternColor.ThemeColorValue = a.ThemeFill.Value;
            if (a.ThemeFillShade != null)
                b.BackgroundPatternColor.ThemeShade = byte.Parse(a.ThemeFillShade.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (a.ThemeFillTint != null)
                b.BackgroundPatternColor.ThemeTint = byte.Parse(a.ThemeFillTint.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }
    }
}
