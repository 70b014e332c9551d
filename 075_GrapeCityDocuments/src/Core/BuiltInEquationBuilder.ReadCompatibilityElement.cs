/*
 * Copies one child of a Word settings compatibility block into a CompatibilityOptions object. The
 * switch picks a branch by the element's local name. For a known flag element, the branch checks
 * that the element is the matching Open XML SDK class and then copies its on/off value into the
 * boolean option of the same meaning; a missing val attribute counts as true. A compatSetting
 * child goes to ReadCompatibilitySetting, and any other local name is deep-cloned into
 * compat.UnparsedXml under that name. The method only writes to the options it is given, so an
 * option whose element never arrives keeps whatever value compat already held.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.Documents.Word;
using System.Runtime.CompilerServices;
using w = DocumentFormat.OpenXml.Wordprocessing;
using p = DocumentFormat.OpenXml.Packaging;
using o = DocumentFormat.OpenXml.Wordprocessing.Outline;
using pic = DocumentFormat.OpenXml.Drawing.Pictures;


namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        //  <summary>
        //  Reads one element of the settings compatibility block into the options.
        //  </summary>
        //  <param name="element"></param>
        //  <param name="compat"></param>
        private void ReadCompatibilityElement(OpenXmlElement element, CompatibilityOptions compat)
        {
            // Dispatch uses LocalName alone and never checks the namespace, so each case label
            // must match the schema's element name, not the SDK class name. A label spelled
            // differently from the markup sends that element to the default branch, where it is
            // stored as raw XML and its boolean property is never set.
            switch (element.LocalName)
            {
                case "adjustLineHeightInTable":
                    // The type pattern guards each cast. Suppose an element has a matching local
                    // name but was not loaded as AdjustLineHeightInTable, such as an unknown
                    // element from another namespace. The test fails, nothing is assigned, and
                    // break leaves the switch, so that element is not kept in UnparsedXml either.
                    if (element is AdjustLineHeightInTable mlh)
                    {
                        // Val holds the element's on/off attribute. It is null when the attribute
                        // is absent from the markup, which is a different case from an attribute
                        // that says false.
                        var mlhv = mlh.Val;
                        // This follows the markup's on/off rule, where a bare element means on. A
                        // null Val short-circuits to true; otherwise the explicit bool conversion
                        // reads the attribute. For example, <w:adjustLineHeightInTable/> gives
                        // true, and the same element with val set to 0 or false gives false.
                        compat.AdjustLineHeightInTable = mlhv == null || (bool)mlhv;
                    }
                    break;

                case "alignTablesRowByRow":
                    if (element is AlignTablesRowByRow mlh1)
                    {
                        var mlh1v = mlh1.Val;
                        // Every flag case uses the same expression, so the only way to turn a flag
                        // off here is a val attribute that reads false. Merely having the element
                        // present turns the option on.
                        compat.AlignTablesRowByRow = mlh1v == null || (bool)mlh1v;
                    }
                    break;

                case "allowSpaceOfSameStyleInTable":
                    if (element is AllowSpaceOfSameStyleInTable yl)
                    {
                        var yv = yl.Val;
                        // The property is assigned even when it is already true, so a later
                        // element with the same local name in the same block overwrites the value
                        // an earlier one set.
                        compat.AllowSpaceOfSameStyleInTable = yv == null || (bool)yv;
                    }
                    break;

                case "applyBreakingRules":
                    if (element is ApplyBreakingRules yl1)
                    {
                        var yv1 = yl1.Val;
                        compat.ApplyBreakingRules = yv1 == null || (bool)yv1;
                    }
                    break;

                case "autofitToFirstFixedWidthCell":
                    if (element is AutofitToFirstFixedWidthCell yl2)
                    {
                        var yv2 = yl2.Val;
                        // Nothing here reads table widths. The branch only records the flag, and
                        // applying it to table layout happens wherever compat is consumed.
                        compat.AutofitToFirstFixedWidthCell = yv2 == null || (bool)yv2;
                    }
                    break;

                case "autoSpaceLikeWord95":
                    if (element is AutoSpaceLikeWord95 yl3)
                    {
                        var yv3 = yl3.Val;
                        compat.AutoSpaceLikeWord95 = yv3 == null || (bool)yv3;
                    }
                    break;

                case "balanceSingleByteDoubleByteWidth":
                    if (element is BalanceSingleByteDoubleByteWidth yl4)
                    {
                        var yv4 = yl4.Val;
                        compat.BalanceSingleByteDoubleByteWidth = yv4 == null || (bool)yv4;
                    }
                    break;

                case "cachedColBalance":
                    // The schema name cachedColBalance maps to the SDK class CachedColumnBalance
                    // and to the option of the same name. The label keeps the shortened markup
                    // spelling because dispatch compares against the markup.
                    if (element is CachedColumnBalance yl5)
                    {
                        var yv5 = yl5.Val;
                        compat.CachedColumnBalance = yv5 == null || (bool)yv5;
                    }
                    break;

                case "compatSetting":
                    // Unlike the flag cases, this branch converts the element with as and passes
                    // it on even when the conversion fails. ReadCompatibilitySetting therefore
                    // receives null for a compatSetting element that is not a
                    // CompatibilitySetting, and no type check happens at this level.
                    ReadCompatibilitySetting(element as CompatibilitySetting, compat);
                    break;

                case "convMailMergeEsc":
                    // The markup name convMailMergeEsc corresponds to the SDK class
                    // ConvertMailMergeEscape. The label and the class name differ, but both refer
                    // to the same element.
                    if (element is ConvertMailMergeEscape yl6)
                    {
                        var yv6 = yl6.Val;
                        compat.ConvertMailMergeEscape = yv6 == null || (bool)yv6;
                    }
                    break;

                case "displayHangulFixedWidth":
                    if (element is DisplayHangulFixedWidth yl7)
                    {
                        var yv7 = yl7.Val;
                        compat.DisplayHangulFixedWidth = yv7 == null || (bool)yv7;
                    }
                    break;

                case "doNotAutofitConstrainedTables":
                    // The option names in this group start with DoNot, so true means the named
                    // behaviour is switched off. The value is copied as read; it is not inverted.
                    if (element is DoNotAutofitConstrainedTables yl8)
                    {
                        var yv8 = yl8.Val;
                        compat.DoNotAutofitConstrainedTables = yv8 == null || (bool)yv8;
                    }
                    break;

                case "doNotBreakConstrainedForcedTable":
                    if (element is DoNotBreakConstrainedForcedTable yl9)
                    {
                        var yv9 = yl9.Val;
                        compat.DoNotBreakConstrainedForcedTable = yv9 == null || (bool)yv9;
                    }
                    break;

                case "doNotBreakWrappedTables":
                    if (element is DoNotBreakWrappedTables yl10)
                    {
                        var yv10 = yl10.Val;
                        compat.DoNotBreakWrappedTables = yv10 == null || (bool)yv10;
                    }
                    break;

                case "doNotExpandShiftReturn":
                    if (element is DoNotExpandShiftReturn yl11)
                    {
                        var yv11 = yl11.Val;
                        compat.DoNotExpandShiftReturn = yv11 == null || (bool)yv11;
                    }
                    break;

                case "doNotLeaveBackslashAlone":
                    if (element is DoNotLeaveBackslashAlone yl12)
                    {
                        var yv12 = yl12.Val;
                        compat.DoNotLeaveBackslashAlone = yv12 == null || (bool)yv12;
                    }
                    break;

                case "doNotSnapToGridInCell":
                    if (element is DoNotSnapToGridInCell yl13)
                    {
                        var yv13 = yl13.Val;
                        compat.DoNotSnapToGridInCell = yv13 == null || (bool)yv13;
                    }
                    break;

                case "doNotSuppressIndentation":
                    if (element is DoNotSuppressIndentation yl14)
                    {
                        var yv14 = yl14.Val;
                        compat.DoNotSuppressIndentation = yv14 == null || (bool)yv14;
                    }
                    break;

                case "doNotSuppressParagraphBorders":
                    if (element is DoNotSuppressParagraphBorders yl15)
                    {
                        var yv15 = yl15.Val;
                        compat.DoNotSuppressParagraphBorders = yv15 == null || (bool)yv15;
                    }
                    break;

                case "doNotUseEastAsianBreakRules":
                    if (element is DoNotUseEastAsianBreakRules yl16)
                    {
                        var yv16 = yl16.Val;
                        compat.DoNotUseEastAsianBreakRules = yv16 == null || (bool)yv16;
                    }
                    break;

                case "doNotUseHTMLParagraphAutoSpacing":
                    if (element is DoNotUseHTMLParagraphAutoSpacing yl17)
                    {
                        var yv17 = yl17.Val;
                        compat.DoNotUseHTMLParagraphAutoSpacing = yv17 == null || (bool)yv17;
                    }
                    break;

                case "doNotUseIndentAsNumberingTabStop":
                    if (element is DoNotUseIndentAsNumberingTabStop yl18)
                    {
                        var yv18 = yl18.Val;
                        compat.DoNotUseIndentAsNumberingTabStop = yv18 == null || (bool)yv18;
                    }
                    break;

                case "doNotVertAlignCellWithSp":
                    // The abbreviated label doNotVertAlignCellWithSp stands for the class
                    // DoNotVerticallyAlignCellWithShape, whose value goes into the option with
                    // that long name.
                    if (element is DoNotVerticallyAlignCellWithShape yl19)
                    {
                        var yv19 = yl19.Val;
                        compat.DoNotVerticallyAlignCellWithShape = yv19 == null || (bool)yv19;
                    }
                    break;

                case "doNotVertAlignInTxbx":
                    // The markup uses Txbx where the class and the option use TextBox; only the
                    // label has to match the abbreviation.
                    if (element is DoNotVerticallyAlignInTextBox yl20)
                    {
                        var yv20 = yl20.Val;
                        compat.DoNotVerticallyAlignInTextBox = yv20 == null || (bool)yv20;
                    }
                    break;

                case "doNotWrapTextWithPunct":
                    // doNotWrapTextWithPunct is the schema spelling for the class
                    // DoNotWrapTextWithPunctuation.
                    if (element is DoNotWrapTextWithPunctuation yl21)
                    {
                        var yv21 = yl21.Val;
                        compat.DoNotWrapTextWithPunctuation = yv21 == null || (bool)yv21;
                    }
                    break;

                case "footnoteLayoutLikeWW8":
                    // The markup suffix WW8 corresponds to Word8 in the SDK class and in the
                    // option name.
                    if (element is FootnoteLayoutLikeWord8 yl22)
                    {
                        var yv22 = yl22.Val;
                        compat.FootnoteLayoutLikeWord8 = yv22 == null || (bool)yv22;
                    }
                    break;

                case "forgetLastTabAlignment":
                    if (element is ForgetLastTabAlignment yl23)
                    {
                        var yv23 = yl23.Val;
                        compat.ForgetLastTabAlignment = yv23 == null || (bool)yv23;
                    }
                    break;

                case "growAutofit":
                    if (element is GrowAutofit yl24)
                    {
                        var yv24 = yl24.Val;
                        compat.GrowAutofit = yv24 == null || (bool)yv24;
                    }
                    break;

                case "layoutRawTableWidth":
                    if (element is LayoutRawTableWidth yl25)
                    {
                        var yv25 = yl25.Val;
                        compat.LayoutRawTableWidth = yv25 == null || (bool)yv25;
                    }
                    break;

                case "layoutTableRowsApart":
                    if (element is LayoutTableRowsApart yl26)
                    {
                        var yv26 = yl26.Val;
                        compat.LayoutTableRowsApart = yv26 == null || (bool)yv26;
                    }
                    break;

                case "lineWrapLikeWord6":
                    if (element is LineWrapLikeWord6 yl27)
                    {
                        var yv27 = yl27.Val;
                        compat.LineWrapLikeWord6 = yv27 == null || (bool)yv27;
                    }
                    break;

                case "mwSmallCaps":
                    // The label mwSmallCaps is the markup form of the class MacWordSmallCaps.
                    if (element is MacWordSmallCaps yl28)
                    {
                        var yv28 = yl28.Val;
                        compat.MacWordSmallCaps = yv28 == null || (bool)yv28;
                    }
                    break;

                case "noColumnBalance":
                    if (element is NoColumnBalance yl29)
                    {
                        var yv29 = yl29.Val;
                        compat.NoColumnBalance = yv29 == null || (bool)yv29;
                    }
                    break;

                case "noExtraLineSpacing":
                    if (element is NoExtraLineSpacing yl30)
                    {
                        var yv30 = yl30.Val;
                        compat.NoExtraLineSpacing = yv30 == null || (bool)yv30;
                    }
                    break;

                case "noLeading":
                    if (element is NoLeading yl31)
                    {
                        var yv31 = yl31.Val;
                        compat.NoLeading = yv31 == null || (bool)yv31;
                    }
                    break;

                case "noSpaceRaiseLower":
                    if (element is NoSpaceRaiseLower yl32)
                    {
                        var yv32 = yl32.Val;
                        compat.NoSpaceRaiseLower = yv32 == null || (bool)yv32;
                    }
                    break;

                case "noTabHangInd":
                    // noTabHangInd in the markup maps to the class and option NoTabHangIndent.
                    if (element is NoTabHangIndent yl33)
                    {
                        var yv33 = yl33.Val;
                        compat.NoTabHangIndent = yv33 == null || (bool)yv33;
                    }
                    break;

                case "printBodyTextBeforeHeader":
                    if (element is PrintBodyTextBeforeHeader yl34)
                    {
                        var yv34 = yl34.Val;
                        compat.PrintBodyTextBeforeHeader = yv34 == null || (bool)yv34;
                    }
                    break;

                case "printColBlack":
                    // The element printColBlack is loaded as the SDK class PrintColorBlackWhite.
                    if (element is PrintColorBlackWhite yl35)
                    {
                        var yv35 = yl35.Val;
                        // The value is written to compat.PrintCololrBlackWhite, whose name differs
                        // from the element class. Any code that reads this flag must use the
                        // property name exactly as it appears here.
                        compat.PrintCololrBlackWhite = yv35 == null || (bool)yv35;
                    }
                    break;

                case "selectFldWithFirstOrLastChar":
                    // selectFldWithFirstOrLastChar abbreviates Field only in the markup; the class
                    // and the option spell it out.
                    if (element is SelectFieldWithFirstOrLastChar yl36)
                    {
                        var yv36 = yl36.Val;
                        compat.SelectFieldWithFirstOrLastChar = yv36 == null || (bool)yv36;
                    }
                    break;

                case "shapeLayoutLikeWW8":
                    // As with the footnote flag, the WW8 suffix in the label matches Word8 in the
                    // class ShapeLayoutLikeWord8.
                    if (element is ShapeLayoutLikeWord8 yl37)
                    {
                        var yv37 = yl37.Val;
                        compat.ShapeLayoutLikeWord8 = yv37 == null || (bool)yv37;
                    }
                    break;

                case "showBreaksInFrames":
                    if (element is ShowBreaksInFrames yl38)
                    {
                        var yv38 = yl38.Val;
                        compat.ShowBreaksInFrames = yv38 == null || (bool)yv38;
                    }
                    break;

                case "spaceForUL":
                    // spaceForUL is the markup name of the class SpaceForUnderline.
                    if (element is SpaceForUnderline yl39)
                    {
                        var yv39 = yl39.Val;
                        compat.SpaceForUnderline = yv39 == null || (bool)yv39;
                    }
                    break;

                case "spacingInWholePoints":
                    if (element is SpacingInWholePoints yl40)
                    {
                        var yv40 = yl40.Val;
                        compat.SpacingInWholePoints = yv40 == null || (bool)yv40;
                    }
                    break;

                case "splitPgBreakAndParaMark":
                    // The label splitPgBreakAndParaMark abbreviates both Page and Paragraph, which
                    // the class SplitPageBreakAndParagraphMark writes in full.
                    if (element is SplitPageBreakAndParagraphMark yl41)
                    {
                        var yv41 = yl41.Val;
                        compat.SplitPageBreakAndParagraphMark = yv41 == null || (bool)yv41;
                    }
                    break;

                case "subFontBySize":
                    if (element is SubFontBySize yl42)
                    {
                        var yv42 = yl42.Val;
                        compat.SubFontBySize = yv42 == null || (bool)yv42;
                    }
                    break;

                case "suppressBottomSpacing":
                    // suppressBottomSpacing, suppressTopSpacing and suppressSpacingAtTopOfPage are
                    // separate elements with separate options. Setting one never changes the
                    // others.
                    if (element is SuppressBottomSpacing yl43)
                    {
                        var yv43 = yl43.Val;
                        compat.SuppressBottomSpacing = yv43 == null || (bool)yv43;
                    }
                    break;

                case "suppressSpacingAtTopOfPage":
                    if (element is SuppressSpacingAtTopOfPage yl44)
                    {
                        var yv44 = yl44.Val;
                        compat.SuppressSpacingAtTopOfPage = yv44 == null || (bool)yv44;
                    }
                    break;

                case "suppressSpBfAfterPgBrk":
                    // suppressSpBfAfterPgBrk is the schema spelling for the class
                    // SuppressSpacingBeforeAfterPageBreak.
                    if (element is SuppressSpacingBeforeAfterPageBreak yl45)
                    {
                        var yv45 = yl45.Val;
                        compat.SuppressSpacingBeforeAfterPageBreak = yv45 == null || (bool)yv45;
                    }
                    break;

                case "suppressTopSpacing":
                    if (element is SuppressTopSpacing yl46)
                    {
                        var yv46 = yl46.Val;
                        compat.SuppressTopSpacing = yv46 == null || (bool)yv46;
                    }
                    break;

                case "suppressTopSpacingWP":
                    // The WP suffix in the markup becomes WordPerfect in the class and the option.
                    // The flag is distinct from suppressTopSpacing, which has its own branch
                    // above.
                    if (element is SuppressTopSpacingWordPerfect yl47)
                    {
                        var yv47 = yl47.Val;
                        compat.SuppressTopSpacingWordPerfect = yv47 == null || (bool)yv47;
                    }
                    break;

                case "swapBordersFacingPages":
                    if (element is SwapBordersFacingPages yl48)
                    {
                        var yv48 = yl48.Val;
                        compat.SwapBordersFacingPages = yv48 == null || (bool)yv48;
                    }
                    break;

                case "truncateFontHeightsLikeWP6":
                    // truncateFontHeightsLikeWP6 maps to the class
                    // TruncateFontHeightsLikeWordPerfect; the version digit exists only in the
                    // markup name.
                    if (element is TruncateFontHeightsLikeWordPerfect yl49)
                    {
                        var yv49 = yl49.Val;
                        compat.TruncateFontHeightsLikeWordPerfect = yv49 == null || (bool)yv49;
                    }
                    break;

                case "underlineTabInNumList":
                    // underlineTabInNumList in the markup corresponds to the class
                    // UnderlineTabInNumberingList.
                    if (element is UnderlineTabInNumberingList yl50)
                    {
                        var yv50 = yl50.Val;
                        compat.UnderlineTabInNumberingList = yv50 == null || (bool)yv50;
                    }
                    break;

                case "ulTrailSpace":
                    // The label ulTrailSpace stands for the class UnderlineTrailingSpaces.
                    if (element is UnderlineTrailingSpaces yl51)
                    {
                        var yv51 = yl51.Val;
                        compat.UnderlineTrailingSpaces = yv51 == null || (bool)yv51;
                    }
                    break;

                case "useAltKinsokuLineBreakRules":
                    if (element is UseAltKinsokuLineBreakRules yl52)
                    {
                        var yv52 = yl52.Val;
                        compat.UseAltKinsokuLineBreakRules = yv52 == null || (bool)yv52;
                    }
                    break;

                case "useAnsiKerningPairs":
                    if (element is UseAnsiKerningPairs yl53)
                    {
                        var yv53 = yl53.Val;
                        compat.UseAnsiKerningPairs = yv53 == null || (bool)yv53;
                    }
                    break;

                case "useFELayout":
                    // In this label, FE corresponds to FarEast in the class UseFarEastLayout.
                    if (element is UseFarEastLayout yl54)
                    {
                        var yv54 = yl54.Val;
                        compat.UseFarEastLayout = yv54 == null || (bool)yv54;
                    }
                    break;

                case "useNormalStyleForList":
                    if (element is UseNormalStyleForList yl55)
                    {
                        var yv55 = yl55.Val;
                        compat.UseNormalStyleForList = yv55 == null || (bool)yv55;
                    }
                    break;

                case "usePrinterMetrics":
                    if (element is UsePrinterMetrics yl56)
                    {
                        var yv56 = yl56.Val;
                        compat.UsePrinterMetrics = yv56 == null || (bool)yv56;
                    }
                    break;

                case "useSingleBorderforContiguousCells":
                    // Here the label and the option both use a lower-case f in "forContiguous",
                    // while the SDK class is UseSingleBorderForContiguousCells with a capital F.
                    // The label must stay lower-case to match the markup.
                    if (element is UseSingleBorderForContiguousCells yl57)
                    {
                        var yv57 = yl57.Val;
                        compat.UseSingleBorderforContiguousCells = yv57 == null || (bool)yv57;
                    }
                    break;

                case "useWord2002TableStyleRules":
                    if (element is UseWord2002TableStyleRules yl58)
                    {
                        var yv58 = yl58.Val;
                        compat.UseWord2002TableStyleRules = yv58 == null || (bool)yv58;
                    }
                    break;

                case "useWord97LineBreakRules":
                    if (element is UseWord97LineBreakRules yl59)
                    {
                        var yv59 = yl59.Val;
                        compat.UseWord97LineBreakRules = yv59 == null || (bool)yv59;
                    }
                    break;

                case "wpJustification":
                    // The wp prefix in the markup corresponds to WordPerfect in the class and
                    // option names.
                    if (element is WordPerfectJustification yl60)
                    {
                        var yv60 = yl60.Val;
                        compat.WordPerfectJustification = yv60 == null || (bool)yv60;
                    }
                    break;

                case "wpSpaceWidth":
                    // wpSpaceWidth follows the same prefix mapping, to the class
                    // WordPerfectSpaceWidth.
                    if (element is WordPerfectSpaceWidth yl61)
                    {
                        var yv61 = yl61.Val;
                        compat.WordPerfectSpaceWidth = yv61 == null || (bool)yv61;
                    }
                    break;

                case "wrapTrailSpaces":
                    // This is the last named flag. Any element after it alphabetically, or any
                    // name not listed, reaches the default branch.
                    if (element is WrapTrailSpaces yl62)
                    {
                        var yv62 = yl62.Val;
                        compat.WrapTrailSpaces = yv62 == null || (bool)yv62;
                    }
                    break;

                // This branch is reached by every local name without a case above, whatever its
                // namespace. CloneNode(true) makes a deep copy detached from the source tree, so
                // later edits to the loaded settings part do not reach the stored copy. Entries
                // are keyed by local name, so two unlisted elements that share a local name but
                // come from different namespaces land under the same key.
                default:
                    // keep any element not handled above as raw markup so it is written back unchanged
                    compat.UnparsedXml[element.LocalName] = new AdjustValueCollection(element.CloneNode(true));
                    // Falling out of the switch ends the method. No value is returned; all results
                    // live in compat.
                    break;
            }
        }
    }
}
