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
        //  <param name="mzElement"></param>
        //  <param name="nzCompat"></param>
        private void ReadCompatibilityElement(OpenXmlElement mzElement, CompatibilityOptions nzCompat)
        {
            // Matching uses only the local name, so the namespace is ignored. C# string switches
            // compare exactly, so the case of each label must match the markup. Both arguments
            // must be non-null, because the element's name is read before any check and the
            // options object is written on every path. Each call sets only the one option it
            // recognises, so if a switch appears twice in the block, the one read last wins.
            switch (mzElement.LocalName)
            {
                case "adjustLineHeightInTable":
                    // The type test guards the explicit cast. If the name matches but the element
                    // is not this SDK class, nothing is set and the case still ends with break.
                    // The element is then neither applied nor kept in UnparsedXml, and the option
                    // keeps its earlier value. This holds for every on/off case below.
                    if (mzElement is AdjustLineHeightInTable mlh)
                    {
                        var mlhv = mlh.Val;
                        // A switch written without a val attribute means on, so the null test must
                        // come before the cast. For example, a bare adjustLineHeightInTable
                        // element gives true, and val set to 0 or false gives false. Every on/off
                        // case below follows the same rule.
                        nzCompat.AdjustLineHeightInTable = mlhv == null || (bool)mlhv;
                    }
                    break;

                case "alignTablesRowByRow":
                    if (mzElement is AlignTablesRowByRow mlh1)
                    {
                        var mlh1v = mlh1.Val;
                        nzCompat.AlignTablesRowByRow = mlh1v == null || (bool)mlh1v;
                    }
                    break;

                case "allowSpaceOfSameStyleInTable":
                    if (mzElement is AllowSpaceOfSameStyleInTable yl)
                    {
                        var yv = yl.Val;
                        nzCompat.AllowSpaceOfSameStyleInTable = yv == null || (bool)yv;
                    }
                    break;

                case "applyBreakingRules":
                    if (mzElement is ApplyBreakingRules yl1)
                    {
                        var yv1 = yl1.Val;
                        nzCompat.ApplyBreakingRules = yv1 == null || (bool)yv1;
                    }
                    break;

                case "autofitToFirstFixedWidthCell":
                    if (mzElement is AutofitToFirstFixedWidthCell yl2)
                    {
                        var yv2 = yl2.Val;
                        nzCompat.AutofitToFirstFixedWidthCell = yv2 == null || (bool)yv2;
                    }
                    break;

                case "autoSpaceLikeWord95":
                    if (mzElement is AutoSpaceLikeWord95 yl3)
                    {
                        var yv3 = yl3.Val;
                        nzCompat.AutoSpaceLikeWord95 = yv3 == null || (bool)yv3;
                    }
                    break;

                case "balanceSingleByteDoubleByteWidth":
                    if (mzElement is BalanceSingleByteDoubleByteWidth yl4)
                    {
                        var yv4 = yl4.Val;
                        nzCompat.BalanceSingleByteDoubleByteWidth = yv4 == null || (bool)yv4;
                    }
                    break;

                // Case labels use the markup name, which often differs from the SDK class and
                // option names, as with cachedColBalance and CachedColumnBalance. A label copied
                // from the class name would never match, and the element would fall to the default
                // branch as raw markup.
                case "cachedColBalance":
                    if (mzElement is CachedColumnBalance yl5)
                    {
                        var yv5 = yl5.Val;
                        nzCompat.CachedColumnBalance = yv5 == null || (bool)yv5;
                    }
                    break;

                // compatSetting carries name, uri and val attributes instead of a single on/off
                // value, so its own method reads it. The as-cast gives null when the type does not
                // match, and that null is passed on as is.
                case "compatSetting":
                    ReadCompatibilitySetting(mzElement as CompatibilitySetting, nzCompat);
                    break;

                case "convMailMergeEsc":
                    if (mzElement is ConvertMailMergeEscape yl6)
                    {
                        var yv6 = yl6.Val;
                        nzCompat.ConvertMailMergeEscape = yv6 == null || (bool)yv6;
                    }
                    break;

                case "displayHangulFixedWidth":
                    if (mzElement is DisplayHangulFixedWidth yl7)
                    {
                        var yv7 = yl7.Val;
                        nzCompat.DisplayHangulFixedWidth = yv7 == null || (bool)yv7;
                    }
                    break;

                case "doNotAutofitConstrainedTables":
                    if (mzElement is DoNotAutofitConstrainedTables yl8)
                    {
                        var yv8 = yl8.Val;
                        nzCompat.DoNotAutofitConstrainedTables = yv8 == null || (bool)yv8;
                    }
                    break;

                case "doNotBreakConstrainedForcedTable":
                    if (mzElement is DoNotBreakConstrainedForcedTable yl9)
                    {
                        var yv9 = yl9.Val;
                        nzCompat.DoNotBreakConstrainedForcedTable = yv9 == null || (bool)yv9;
                    }
                    break;

                case "doNotBreakWrappedTables":
                    if (mzElement is DoNotBreakWrappedTables yl10)
                    {
                        var yv10 = yl10.Val;
                        nzCompat.DoNotBreakWrappedTables = yv10 == null || (bool)yv10;
                    }
                    break;

                case "doNotExpandShiftReturn":
                    if (mzElement is DoNotExpandShiftReturn yl11)
                    {
                        var yv11 = yl11.Val;
                        nzCompat.DoNotExpandShiftReturn = yv11 == null || (bool)yv11;
                    }
                    break;

                case "doNotLeaveBackslashAlone":
                    if (mzElement is DoNotLeaveBackslashAlone yl12)
                    {
                        var yv12 = yl12.Val;
                        nzCompat.DoNotLeaveBackslashAlone = yv12 == null || (bool)yv12;
                    }
                    break;

                case "doNotSnapToGridInCell":
                    if (mzElement is DoNotSnapToGridInCell yl13)
                    {
                        var yv13 = yl13.Val;
                        nzCompat.DoNotSnapToGridInCell = yv13 == null || (bool)yv13;
                    }
                    break;

                case "doNotSuppressIndentation":
                    if (mzElement is DoNotSuppressIndentation yl14)
                    {
                        var yv14 = yl14.Val;
                        nzCompat.DoNotSuppressIndentation = yv14 == null || (bool)yv14;
                    }
                    break;

                case "doNotSuppressParagraphBorders":
                    if (mzElement is DoNotSuppressParagraphBorders yl15)
                    {
                        var yv15 = yl15.Val;
                        nzCompat.DoNotSuppressParagraphBorders = yv15 == null || (bool)yv15;
                    }
                    break;

                case "doNotUseEastAsianBreakRules":
                    if (mzElement is DoNotUseEastAsianBreakRules yl16)
                    {
                        var yv16 = yl16.Val;
                        nzCompat.DoNotUseEastAsianBreakRules = yv16 == null || (bool)yv16;
                    }
                    break;

                case "doNotUseHTMLParagraphAutoSpacing":
                    if (mzElement is DoNotUseHTMLParagraphAutoSpacing yl17)
                    {
                        var yv17 = yl17.Val;
                        nzCompat.DoNotUseHTMLParagraphAutoSpacing = yv17 == null || (bool)yv17;
                    }
                    break;

                case "doNotUseIndentAsNumberingTabStop":
                    if (mzElement is DoNotUseIndentAsNumberingTabStop yl18)
                    {
                        var yv18 = yl18.Val;
                        nzCompat.DoNotUseIndentAsNumberingTabStop = yv18 == null || (bool)yv18;
                    }
                    break;

                case "doNotVertAlignCellWithSp":
                    if (mzElement is DoNotVerticallyAlignCellWithShape yl19)
                    {
                        var yv19 = yl19.Val;
                        nzCompat.DoNotVerticallyAlignCellWithShape = yv19 == null || (bool)yv19;
                    }
                    break;

                case "doNotVertAlignInTxbx":
                    if (mzElement is DoNotVerticallyAlignInTextBox yl20)
                    {
                        var yv20 = yl20.Val;
                        nzCompat.DoNotVerticallyAlignInTextBox = yv20 == null || (bool)yv20;
                    }
                    break;

                case "doNotWrapTextWithPunct":
                    if (mzElement is DoNotWrapTextWithPunctuation yl21)
                    {
                        var yv21 = yl21.Val;
                        nzCompat.DoNotWrapTextWithPunctuation = yv21 == null || (bool)yv21;
                    }
                    break;

                case "footnoteLayoutLikeWW8":
                    if (mzElement is FootnoteLayoutLikeWord8 yl22)
                    {
                        var yv22 = yl22.Val;
                        nzCompat.FootnoteLayoutLikeWord8 = yv22 == null || (bool)yv22;
                    }
                    break;

                case "forgetLastTabAlignment":
                    if (mzElement is ForgetLastTabAlignment yl23)
                    {
                        var yv23 = yl23.Val;
                        nzCompat.ForgetLastTabAlignment = yv23 == null || (bool)yv23;
                    }
                    break;

                case "growAutofit":
                    if (mzElement is GrowAutofit yl24)
                    {
                        var yv24 = yl24.Val;
                        nzCompat.GrowAutofit = yv24 == null || (bool)yv24;
                    }
                    break;

                case "layoutRawTableWidth":
                    if (mzElement is LayoutRawTableWidth yl25)
                    {
                        var yv25 = yl25.Val;
                        nzCompat.LayoutRawTableWidth = yv25 == null || (bool)yv25;
                    }
                    break;

                case "layoutTableRowsApart":
                    if (mzElement is LayoutTableRowsApart yl26)
                    {
                        var yv26 = yl26.Val;
                        nzCompat.LayoutTableRowsApart = yv26 == null || (bool)yv26;
                    }
                    break;

                case "lineWrapLikeWord6":
                    if (mzElement is LineWrapLikeWord6 yl27)
                    {
                        var yv27 = yl27.Val;
                        nzCompat.LineWrapLikeWord6 = yv27 == null || (bool)yv27;
                    }
                    break;

                case "mwSmallCaps":
                    if (mzElement is MacWordSmallCaps yl28)
                    {
                        var yv28 = yl28.Val;
                        nzCompat.MacWordSmallCaps = yv28 == null || (bool)yv28;
                    }
                    break;

                case "noColumnBalance":
                    if (mzElement is NoColumnBalance yl29)
                    {
                        var yv29 = yl29.Val;
                        nzCompat.NoColumnBalance = yv29 == null || (bool)yv29;
                    }
                    break;

                case "noExtraLineSpacing":
                    if (mzElement is NoExtraLineSpacing yl30)
                    {
                        var yv30 = yl30.Val;
                        nzCompat.NoExtraLineSpacing = yv30 == null || (bool)yv30;
                    }
                    break;

                case "noLeading":
                    if (mzElement is NoLeading yl31)
                    {
                        var yv31 = yl31.Val;
                        nzCompat.NoLeading = yv31 == null || (bool)yv31;
                    }
                    break;

                case "noSpaceRaiseLower":
                    if (mzElement is NoSpaceRaiseLower yl32)
                    {
                        var yv32 = yl32.Val;
                        nzCompat.NoSpaceRaiseLower = yv32 == null || (bool)yv32;
                    }
                    break;

                case "noTabHangInd":
                    if (mzElement is NoTabHangIndent yl33)
                    {
                        var yv33 = yl33.Val;
                        nzCompat.NoTabHangIndent = yv33 == null || (bool)yv33;
                    }
                    break;

                case "printBodyTextBeforeHeader":
                    if (mzElement is PrintBodyTextBeforeHeader yl34)
                    {
                        var yv34 = yl34.Val;
                        nzCompat.PrintBodyTextBeforeHeader = yv34 == null || (bool)yv34;
                    }
                    break;

                case "printColBlack":
                    if (mzElement is PrintColorBlackWhite yl35)
                    {
                        var yv35 = yl35.Val;
                        nzCompat.PrintCololrBlackWhite = yv35 == null || (bool)yv35;
                    }
                    break;

                case "selectFldWithFirstOrLastChar":
                    if (mzElement is SelectFieldWithFirstOrLastChar yl36)
                    {
                        var yv36 = yl36.Val;
                        nzCompat.SelectFieldWithFirstOrLastChar = yv36 == null || (bool)yv36;
                    }
                    break;

                case "shapeLayoutLikeWW8":
                    if (mzElement is ShapeLayoutLikeWord8 yl37)
                    {
                        var yv37 = yl37.Val;
                        nzCompat.ShapeLayoutLikeWord8 = yv37 == null || (bool)yv37;
                    }
                    break;

                case "showBreaksInFrames":
                    if (mzElement is ShowBreaksInFrames yl38)
                    {
                        var yv38 = yl38.Val;
                        nzCompat.ShowBreaksInFrames = yv38 == null || (bool)yv38;
                    }
                    break;

                case "spaceForUL":
                    if (mzElement is SpaceForUnderline yl39)
                    {
                        var yv39 = yl39.Val;
                        nzCompat.SpaceForUnderline = yv39 == null || (bool)yv39;
                    }
                    break;

                case "spacingInWholePoints":
                    if (mzElement is SpacingInWholePoints yl40)
                    {
                        var yv40 = yl40.Val;
                        nzCompat.SpacingInWholePoints = yv40 == null || (bool)yv40;
                    }
                    break;

                case "splitPgBreakAndParaMark":
                    if (mzElement is SplitPageBreakAndParagraphMark yl41)
                    {
                        var yv41 = yl41.Val;
                        nzCompat.SplitPageBreakAndParagraphMark = yv41 == null || (bool)yv41;
                    }
                    break;

                case "subFontBySize":
                    if (mzElement is SubFontBySize yl42)
                    {
                        var yv42 = yl42.Val;
                        nzCompat.SubFontBySize = yv42 == null || (bool)yv42;
                    }
                    break;

                case "suppressBottomSpacing":
                    if (mzElement is SuppressBottomSpacing yl43)
                    {
                        var yv43 = yl43.Val;
                        nzCompat.SuppressBottomSpacing = yv43 == null || (bool)yv43;
                    }
                    break;

                case "suppressSpacingAtTopOfPage":
                    if (mzElement is SuppressSpacingAtTopOfPage yl44)
                    {
                        var yv44 = yl44.Val;
                        nzCompat.SuppressSpacingAtTopOfPage = yv44 == null || (bool)yv44;
                    }
                    break;

                case "suppressSpBfAfterPgBrk":
                    if (mzElement is SuppressSpacingBeforeAfterPageBreak yl45)
                    {
                        var yv45 = yl45.Val;
                        nzCompat.SuppressSpacingBeforeAfterPageBreak = yv45 == null || (bool)yv45;
                    }
                    break;

                case "suppressTopSpacing":
                    if (mzElement is SuppressTopSpacing yl46)
                    {
                        var yv46 = yl46.Val;
                        nzCompat.SuppressTopSpacing = yv46 == null || (bool)yv46;
                    }
                    break;

                case "suppressTopSpacingWP":
                    if (mzElement is SuppressTopSpacingWordPerfect yl47)
                    {
                        var yv47 = yl47.Val;
                        nzCompat.SuppressTopSpacingWordPerfect = yv47 == null || (bool)yv47;
                    }
                    break;

                case "swapBordersFacingPages":
                    if (mzElement is SwapBordersFacingPages yl48)
                    {
                        var yv48 = yl48.Val;
                        nzCompat.SwapBordersFacingPages = yv48 == null || (bool)yv48;
                    }
                    break;

                case "truncateFontHeightsLikeWP6":
                    if (mzElement is TruncateFontHeightsLikeWordPerfect yl49)
                    {
                        var yv49 = yl49.Val;
                        nzCompat.TruncateFontHeightsLikeWordPerfect = yv49 == null || (bool)yv49;
                    }
                    break;

                case "underlineTabInNumList":
                    if (mzElement is UnderlineTabInNumberingList yl50)
                    {
                        var yv50 = yl50.Val;
                        nzCompat.UnderlineTabInNumberingList = yv50 == null || (bool)yv50;
                    }
                    break;

                case "ulTrailSpace":
                    if (mzElement is UnderlineTrailingSpaces yl51)
                    {
                        var yv51 = yl51.Val;
                        nzCompat.UnderlineTrailingSpaces = yv51 == null || (bool)yv51;
                    }
                    break;

                case "useAltKinsokuLineBreakRules":
                    if (mzElement is UseAltKinsokuLineBreakRules yl52)
                    {
                        var yv52 = yl52.Val;
                        nzCompat.UseAltKinsokuLineBreakRules = yv52 == null || (bool)yv52;
                    }
                    break;

                case "useAnsiKerningPairs":
                    if (mzElement is UseAnsiKerningPairs yl53)
                    {
                        var yv53 = yl53.Val;
                        nzCompat.UseAnsiKerningPairs = yv53 == null || (bool)yv53;
                    }
                    break;

                case "useFELayout":
                    if (mzElement is UseFarEastLayout yl54)
                    {
                        var yv54 = yl54.Val;
                        nzCompat.UseFarEastLayout = yv54 == null || (bool)yv54;
                    }
                    break;

                case "useNormalStyleForList":
                    if (mzElement is UseNormalStyleForList yl55)
                    {
                        var yv55 = yl55.Val;
                        nzCompat.UseNormalStyleForList = yv55 == null || (bool)yv55;
                    }
                    break;

                case "usePrinterMetrics":
                    if (mzElement is UsePrinterMetrics yl56)
                    {
                        var yv56 = yl56.Val;
                        nzCompat.UsePrinterMetrics = yv56 == null || (bool)yv56;
                    }
                    break;

                // The lowercase f in this label matches the markup name, unlike the SDK class
                // UseSingleBorderForContiguousCells. Changing its case would stop the match and
                // send the element to the default branch.
                case "useSingleBorderforContiguousCells":
                    if (mzElement is UseSingleBorderForContiguousCells yl57)
                    {
                        var yv57 = yl57.Val;
                        nzCompat.UseSingleBorderforContiguousCells = yv57 == null || (bool)yv57;
                    }
                    break;

                case "useWord2002TableStyleRules":
                    if (mzElement is UseWord2002TableStyleRules yl58)
                    {
                        var yv58 = yl58.Val;
                        nzCompat.UseWord2002TableStyleRules = yv58 == null || (bool)yv58;
                    }
                    break;

                case "useWord97LineBreakRules":
                    if (mzElement is UseWord97LineBreakRules yl59)
                    {
                        var yv59 = yl59.Val;
                        nzCompat.UseWord97LineBreakRules = yv59 == null || (bool)yv59;
                    }
                    break;

                case "wpJustification":
                    if (mzElement is WordPerfectJustification yl60)
                    {
                        var yv60 = yl60.Val;
                        nzCompat.WordPerfectJustification = yv60 == null || (bool)yv60;
                    }
                    break;

                case "wpSpaceWidth":
                    if (mzElement is WordPerfectSpaceWidth yl61)
                    {
                        var yv61 = yl61.Val;
                        nzCompat.WordPerfectSpaceWidth = yv61 == null || (bool)yv61;
                    }
                    break;

                case "wrapTrailSpaces":
                    if (mzElement is WrapTrailSpaces yl62)
                    {
                        var yv62 = yl62.Val;
                        nzCompat.WrapTrailSpaces = yv62 == null || (bool)yv62;
                    }
                    break;

                // Only a local name that matches no label above reaches this branch.
                // CloneNode(true) copies the element with all its children and no parent, because
                // the SDK will not insert an element that already belongs to one tree into
                // another. The copy is stored under its local name, so unknown elements that share
                // a name use the same key.
                default:
                    // keep any element not handled above as raw markup so it is written back unchanged
                    nzCompat.UnparsedXml[mzElement.LocalName] = new AdjustValueCollection(mzElement.CloneNode(true));
                    break;
            }
        }
    }
}
