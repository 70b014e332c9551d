/*
 * Copies one child element of a WordprocessingML settings part into the document's settings
 * object, or for the default tab stop into the style collection. It picks a branch by the
 * element's local name and then casts the element to the matching Open XML SDK type. Simple values
 * are written here; compound elements such as compatibility, note properties, variables, color
 * mapping, protection, theme languages and math properties go to the matching reader or apply
 * method. Several branches read values already set by earlier calls, so the order in which the
 * caller feeds elements can change the result. Elements with no branch are cloned and kept by
 * local name.
 */
using System;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Handles a single element per call and returns nothing; every effect is a write into
        /// settings or styles. Each branch casts with "as", so an element of an unexpected SDK type
        /// gives null, and most branches then leave the settings unchanged.
        /// </summary>
        private void ApplySettingElement(OpenXmlElement stg, GrapeCity.Documents.Word.Settings settings, GrapeCity.Documents.Word.StyleCollection styles)
        {
            // Matching on the local name ignores the namespace prefix, so elements from different
            // namespaces that share a name reach the same branch.
            switch (stg.LocalName)
            {
                case "attachedTemplate":
                    ReadAttachedTemplate(stg as AttachedTemplate, settings);
                    break;
                case "attachedSchema":
                    var asc = stg as AttachedSchema;
                    if (asc?.Val != null)
                        settings.AttachedXmlSchemas.Add(asc.Val.Value);
                    break;
                case "defaultTabStop":
                    var dts = stg as DefaultTabStop;
                    // The schema gives the default tab stop in twentieths of a point, so it is
                    // converted before being stored as a point value.
                    if (dts?.Val != null)
                        styles.DefaultTabStop = TwipsToPoints(dts.Val.Value);
                    break;
                case "gutterAtTop":
                    var gat = stg as GutterAtTop;
                    // Follows the on/off rule that a present element with no val attribute means
                    // true.
                    if (gat != null)
                        settings.PageMargineGutterOnTop = gat.Val != null ? gat.Val.Value : true;
                    break;
                case "bordersDoNotSurroundFooter":
                    var bdf = stg as BordersDoNotSurroundFooter;
                    // The element states the negative, so its value is inverted: with no val
                    // attribute it means "do not surround", giving false; with val false it gives
                    // true.
                    if (bdf != null)
                        settings.BordersSurroundsFooter = bdf.Val != null ? !bdf.Val.Value : false;
                    break;
                case "bordersDoNotSurroundHeader":
                    var bdh = stg as BordersDoNotSurroundHeader;
                    if (bdh != null)
                        settings.BordersSurroundsHeader = bdh.Val != null ? !bdh.Val.Value : false;
                    break;
                case "evenAndOddHeaders":
                    var eah = stg as EvenAndOddHeaders;
                    if (eah != null)
                        settings.OddAndEvenPagesHeaderFooter = eah.Val != null ? eah.Val.Value : true;
                    break;
                case "bookFoldPrintingSheets":
                    var bfps = stg as BookFoldPrintingSheets;
                    // Stored as given, with no check on its range.
                    if (bfps?.Val != null)
                        settings.MultiPageOptions.SheetsPerBooklet = bfps.Val.Value;
                    break;
                case "bookFoldRevPrinting":
                    var bfrp = stg as BookFoldReversePrinting;
                    // With val absent or true, the type becomes reverse book fold. With val false,
                    // the current type is kept and not reset.
                    if (bfrp != null)
                        settings.MultiPageOptions.Type = bfrp.Val != null ? bfrp.Val.Value ? Word.MultiPagePrintingType.BookFoldPrintingReverse : settings.MultiPageOptions.Type : Word.MultiPagePrintingType.BookFoldPrintingReverse;
                    break;
                case "bookFoldPrinting":
                    var bfp = stg as BookFoldPrinting;
                    // Skipped once reverse book fold is set, so reverse wins over plain book fold
                    // whichever element comes first: plain first is overwritten by reverse, and
                    // reverse first blocks plain.
                    if (bfp != null && settings.MultiPageOptions.Type != Word.MultiPagePrintingType.BookFoldPrintingReverse)
                        settings.MultiPageOptions.Type = bfp.Val != null ? bfp.Val.Value ? Word.MultiPagePrintingType.BookFoldPrinting : settings.MultiPageOptions.Type : Word.MultiPagePrintingType.BookFoldPrinting;
                    break;
                case "printTwoOnOne":
                    var pto = stg as PrintTwoOnOne;
                    // Unlike book fold, this overwrites any earlier type. Among two-on-one, mirror
                    // margins and reverse book fold, the last one read wins.
                    if (pto != null)
                        settings.MultiPageOptions.Type = pto.Val != null ? pto.Val.Value ? Word.MultiPagePrintingType.TwoPagesPerSheet : settings.MultiPageOptions.Type : Word.MultiPagePrintingType.TwoPagesPerSheet;
                    break;
                case "mirrorMargins":
                    var mm = stg as MirrorMargins;
                    // Same pattern as two-on-one. For example, two-on-one followed by mirror
                    // margins leaves MirrorMargins.
                    if (mm != null)
                        settings.MultiPageOptions.Type = mm.Val != null ? mm.Val.Value ? Word.MultiPagePrintingType.MirrorMargins : settings.MultiPageOptions.Type : Word.MultiPagePrintingType.MirrorMargins;
                    break;
                case "compat":
                    // The cast result may be null, and the helper receives it unchecked here. The
                    // same holds for the other delegated branches below.
                    LoadCompatibility(stg as Compatibility, settings.CompatibilityOptions);
                    break;
                case "endnotePr":
                    ReadEndnoteDocumentWideProperties(stg as EndnoteDocumentWideProperties, settings.EndnoteOptions);
                    break;
                case "footnotePr":
                    ReadFootnoteDocumentWideProperties(stg as FootnoteDocumentWideProperties, settings.FootnoteOptions);
                    break;
                case "docVars":
                    ReadDocumentVariables(stg as DocumentVariables, settings.Variables);
                    break;
                case "linkStyles":
                    var ls = stg as LinkStyles;
                    if (ls != null)
                        settings.AutomaticallyUpdateSyles = ls.Val == null || ls.Val.Value;
                    break;
                case "displayBackgroundShape":
                    var dbs = stg as DisplayBackgroundShape;
                    if (dbs != null)
                        settings.ViewOptions.DisplayBackground = dbs.Val == null || dbs.Val.Value;
                    break;
                case "doNotDisplayPageBoundaries":
                    var dnp = stg as DoNotDisplayPageBoundaries;
                    // Stored without inversion, so the property keeps the element's own negative
                    // meaning.
                    if (dnp != null)
                        settings.ViewOptions.DoNotDisplayPageBoundaries = dnp.Val == null || dnp.Val.Value;
                    break;
                case "formsDesign":
                    var fd = stg as FormsDesign;
                    if (fd != null)
                        settings.ViewOptions.FormsDesign = fd.Val == null || fd.Val.Value;
                    break;
                case "view":
                    var view = stg as View;
                    if (view?.Val != null)
                        settings.ViewOptions.ViewType = (GrapeCity.Documents.Word.ViewType)(view.Val.Value);
                    break;
                case "zoom":
                    var zoom = stg as Zoom;
                    if (zoom.Val != null)
                        settings.ViewOptions.ZoomType = (GrapeCity.Documents.Word.ZoomType)(zoom.Val.Value);
                    // The percent text may end in '%', for example "120%" becomes 120. Text that
                    // does not parse as an invariant integer leaves the zoom unchanged.
                    if (zoom.Percent != null && int.TryParse(zoom.Percent.Value.TrimEnd('%'), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
                        settings.ViewOptions.Zoom = value;
                    break;
                case "autoHyphenation":
                    var ah = stg as AutoHyphenation;
                    if (ah != null)
                        settings.HyphenationOptions.AutoHyphenation = ah.Val == null || ah.Val.Value;
                    break;
                case "consecutiveHyphenLimit":
                    var chl = stg as ConsecutiveHyphenLimit;
                    if (chl != null && chl.Val != null)
                        settings.HyphenationOptions.ConsecutiveHyphensLimit = chl.Val.Value;
                    break;
                case "doNotHyphenateCaps":
                    var dnc = stg as DoNotHyphenateCaps;
                    if (dnc != null)
                        settings.HyphenationOptions.HyphenateCaps = dnc.Val != null && !dnc.Val.Value;
                    break;
                case "hyphenationZone":
                    var hz = stg as HyphenationZone;
                    float hzVal;
                    // Here val is text and is parsed as an invariant float, for example "360"
                    // becomes 360 before the twips conversion. Non-numeric text is ignored.
                    if (hz?.Val != null && float.TryParse(hz.Val.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out hzVal))
                    {
                        settings.HyphenationOptions.HyphenationZone = TwipsToPoints(hzVal);
                    }
                    break;
                case "characterSpacingControl":
                    var csc = stg as CharacterSpacingControl;
                    if (csc?.Val != null)
                        settings.EastAsianTypography.JustificationMode = (GrapeCity.Documents.Word.JustificationMode)(csc.Val.Value);
                    break;
                case "noPunctuationKerning":
                    var npk = stg as NoPunctuationKerning;
                    if (npk != null)
                        settings.EastAsianTypography.KerningByAlgorithm = npk.Val != null && !npk.Val.Value;
                    break;
                case "strictFirstAndLastChars":
                    var sfa = stg as StrictFirstAndLastChars;
                    if (sfa != null)
                        settings.EastAsianTypography.StrictFirstAndLastChars = sfa.Val == null || sfa.Val.Value;
                    break;
                case "noLineBreaksAfter":
                    var nba = stg as NoLineBreaksAfterKinsoku;
                    // The language and the character list are applied independently, so either can
                    // be set without the other.
                    if (nba?.Language != null)
                        settings.EastAsianTypography.NoLineBreakAfterLanguage = nba.Language.Value;
                    if (nba?.Val != null)
                        settings.EastAsianTypography.NoLineBreakAfter = nba.Val.Value;
                    break;
                case "noLineBreaksBefore":
                    var nbb = stg as NoLineBreaksBeforeKinsoku;
                    if (nbb?.Language != null)
                        settings.EastAsianTypography.NoLineBreakBeforeLanguage = nbb.Language.Value;
                    if (nbb?.Val != null)
                        settings.EastAsianTypography.NoLineBreakBefore = nbb.Val.Value;
                    break;
                case "clrSchemeMapping":
                    ReadColorSchemeMapping(stg as ColorSchemeMapping, settings);
                    break;
                case "documentProtection":
                    ApplyEditProtection(stg as DocumentProtection, settings);
                    break;
                case "styleLockQFSet":
                    var slqs = stg as StyleLockStylesPart;
                    if (slqs != null)
                    {
                        // A bare element with no val attribute counts as true.
                        if (slqs.Val != null)
                            settings.DocumentProtection.BlockQuickStylesetSwitching = slqs.Val.Value;
                        else
                            settings.DocumentProtection.BlockQuickStylesetSwitching = true;
                    }
                    break;
                case "styleLockTheme":
                    var slt = stg as StyleLockThemesPart;
                    if (slt != null)
                    {
                        // A bare element with no val attribute counts as true.
                        if (slt.Val != null)
                            settings.DocumentProtection.BlockThemeOrSchemeSwitching = slt.Val.Value;
                        else
                            settings.DocumentProtection.BlockThemeOrSchemeSwitching = true;
                    }
                    break;
                case "autoFormatOverride":
                    var afo = stg as AutoFormatOverride;
                    if (afo != null)
                    {
                        // A bare element with no val attribute counts as true.
                        if (afo.Val != null)
                            settings.DocumentProtection.EditProtection.AllowAutoformatToOverrideFormatRestrictions = afo.Val.Value;
                        else
                            settings.DocumentProtection.EditProtection.AllowAutoformatToOverrideFormatRestrictions = true;
                    }
                    break;
                case "writeProtection":
                    ApplyWriteProtection(stg as WriteProtection, settings);
                    break;
                case "themeFontLang":
                    ReadThemeFontLanguages(stg as ThemeFontLanguages, settings);
                    break;
                case "embedTrueTypeFonts":
                    // This branch never replaces Subset with All. If saveSubsetFonts comes first,
                    // it keeps Subset; if it comes later, it overwrites All. Subset wins in either
                    // order.
                    if (settings.SaveOptions.FontEmbedMode != Word.FontEmbedMode.Subset)
                    {
                        var etf = stg as EmbedTrueTypeFonts;
                        if (etf != null && (etf.Val == null || etf.Val.Value))
                            settings.SaveOptions.FontEmbedMode = Word.FontEmbedMode.All;
                    }
                    break;
                case "saveSubsetFonts":
                    var ssf = stg as SaveSubsetFonts;
                    // Overwrites any earlier mode, including All.
                    if (ssf != null && (ssf.Val == null || ssf.Val.Value))
                        settings.SaveOptions.FontEmbedMode = Word.FontEmbedMode.Subset;
                    break;
                case "embedSystemFonts":
                    var esf = stg as EmbedSystemFonts;
                    // Only ever sets the flag to true; a false val leaves the earlier value.
                    if (esf != null && (esf.Val == null || esf.Val.Value))
                        settings.SaveOptions.EmbedSystemFonts = true;
                    break;
                case "mathPr":
                    ReadMathProperties(stg as DocumentFormat.OpenXml.Math.MathProperties, settings.OMathOptions);
                    break;
                case "doNotAutoCompressPictures":
                    var dac = stg as DoNotAutoCompressPictures;
                    // Stores true when the cast fails or val is absent, otherwise the val itself.
                    settings.SaveOptions.DoNotAutoCompressImages = dac?.Val != null ? dac.Val.Value : true;
                    break;
                case "defaultImageDpi":
                    var did = stg as DocumentFormat.OpenXml.Office2010.Word.DefaultImageDpi;
                    if (did?.Val != null)
                        settings.SaveOptions.DefaultImageCompression = did.Val.Value;
                    break;
                case "discardImageEditingData":
                    var dced = stg as DocumentFormat.OpenXml.Office2010.Word.DiscardImageEditingData;
                    // Discarding is on unless val is explicitly False or Zero. For example, val
                    // "0" gives false and a missing val gives true.
                    settings.SaveOptions.DiscardImageEditingData = !(dced?.Val != null && (dced.Val.Value == DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False || dced.Val.Value == DocumentFormat.OpenXml.Office2010.Word.OnOffValues.Zero));
                    break;
                default:
                    // A deep clone keeps the stored copy separate from the source tree. The
                    // indexer means a later element with the same local name replaces an earlier
                    // one.
                    settings.UnparsedXmlParts[stg.LocalName] = new AdjustValueCollection(stg.CloneNode(true));
                    break;
            }
        }
    }
}
