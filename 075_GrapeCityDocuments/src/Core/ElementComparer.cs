using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// The order in which a schema sequence lists the children of one element. Names are local
    /// names of the main (w) namespace, or prefixed with "w14:", "w15:", "m:" or "sl:" for the
    /// other namespaces.
    /// </summary>
    internal abstract class ElementOrder
    {
        private Dictionary<string, int> _positions;

        protected abstract string[] Names { get; }

        /// <summary>
        /// Gives the position of the element in the sequence; elements the sequence does not list
        /// go after all listed ones.
        /// </summary>
        internal int PositionOf(OpenXmlElement element)
        {
            if (_positions == null)
            {
                var positions = new Dictionary<string, int>();
                for (int i = 0; i < Names.Length; i++)
                    positions[Names[i]] = i;
                _positions = positions;
            }
            return _positions.TryGetValue(ElementComparer.QualifiedName(element), out int position) ? position : int.MaxValue;
        }
    }

    /// <summary>
    /// Children of w:compat (CT_Compat).
    /// </summary>
    internal class ElementOrderRule : ElementOrder
    {
        private static readonly string[] names =
        {
            "useSingleBorderforContiguousCells", "wpJustification", "noTabHangInd", "noLeading", "spaceForUL",
            "noColumnBalance", "balanceSingleByteDoubleByteWidth", "noExtraLineSpacing", "doNotLeaveBackslashAlone",
            "ulTrailSpace", "doNotExpandShiftReturn", "spacingInWholePoints", "lineWrapLikeWord6",
            "printBodyTextBeforeHeader", "printColBlack", "wpSpaceWidth", "showBreaksInFrames", "subFontBySize",
            "suppressBottomSpacing", "suppressTopSpacing", "suppressSpacingAtTopOfPage", "suppressTopSpacingWP",
            "suppressSpBfAfterPgBrk", "swapBordersFacingPages", "convMailMergeEsc", "truncateFontHeightsLikeWP6",
            "mwSmallCaps", "usePrinterMetrics", "doNotSuppressParagraphBorders", "wrapTrailSpaces",
            "footnoteLayoutLikeWW8", "shapeLayoutLikeWW8", "alignTablesRowByRow", "forgetLastTabAlignment",
            "adjustLineHeightInTable", "autoSpaceLikeWord95", "noSpaceRaiseLower", "doNotUseHTMLParagraphAutoSpacing",
            "layoutRawTableWidth", "layoutTableRowsApart", "useWord97LineBreakRules", "doNotBreakWrappedTables",
            "doNotSnapToGridInCell", "selectFldWithFirstOrLastChar", "applyBreakingRules", "doNotWrapTextWithPunct",
            "doNotUseEastAsianBreakRules", "useWord2002TableStyleRules", "growAutofit", "useFELayout",
            "useNormalStyleForList", "doNotUseIndentAsNumberingTabStop", "useAltKinsokuLineBreakRules",
            "allowSpaceOfSameStyleInTable", "doNotSuppressIndentation", "doNotAutofitConstrainedTables",
            "autofitToFirstFixedWidthCell", "underlineTabInNumList", "displayHangulFixedWidth",
            "splitPgBreakAndParaMark", "doNotVertAlignCellWithSp", "doNotBreakConstrainedForcedTable",
            "doNotVertAlignInTxbx", "useAnsiKerningPairs", "cachedColBalance", "compatSetting",
        };

        protected override string[] Names => names;
    }

    /// <summary>
    /// Children of w:settings (CT_Settings).
    /// </summary>
    internal class SchemaOrderRules : ElementOrder
    {
        private static readonly string[] names =
        {
            "writeProtection", "view", "zoom", "removePersonalInformation", "removeDateAndTime",
            "doNotDisplayPageBoundaries", "displayBackgroundShape", "printPostScriptOverText",
            "printFractionalCharacterWidth", "printFormsData", "embedTrueTypeFonts", "embedSystemFonts",
            "saveSubsetFonts", "saveFormsData", "mirrorMargins", "alignBordersAndEdges", "bordersDoNotSurroundHeader",
            "bordersDoNotSurroundFooter", "gutterAtTop", "hideSpellingErrors", "hideGrammaticalErrors",
            "activeWritingStyle", "proofState", "formsDesign", "attachedTemplate", "linkStyles",
            "stylePaneFormatFilter", "stylePaneSortMethod", "documentType", "mailMerge", "revisionView",
            "trackRevisions", "doNotTrackMoves", "doNotTrackFormatting", "documentProtection", "autoFormatOverride",
            "styleLockTheme", "styleLockQFSet", "defaultTabStop", "autoHyphenation", "consecutiveHyphenLimit",
            "hyphenationZone", "doNotHyphenateCaps", "showEnvelope", "summaryLength", "clickAndTypeStyle",
            "defaultTableStyle", "evenAndOddHeaders", "bookFoldRevPrinting", "bookFoldPrinting",
            "bookFoldPrintingSheets", "drawingGridHorizontalSpacing", "drawingGridVerticalSpacing",
            "displayHorizontalDrawingGridEvery", "displayVerticalDrawingGridEvery",
            "doNotUseMarginsForDrawingGridOrigin", "drawingGridHorizontalOrigin", "drawingGridVerticalOrigin",
            "doNotShadeFormData", "noPunctuationKerning", "characterSpacingControl", "printTwoOnOne",
            "strictFirstAndLastChars", "noLineBreaksAfter", "noLineBreaksBefore", "savePreviewPicture",
            "doNotValidateAgainstSchema", "saveInvalidXml", "ignoreMixedContent", "alwaysShowPlaceholderText",
            "doNotDemarcateInvalidXml", "saveXmlDataOnly", "useXSLTWhenSaving", "saveThroughXslt", "showXMLTags",
            "alwaysMergeEmptyNamespace", "updateFields", "hdrShapeDefaults", "footnotePr", "endnotePr", "compat",
            "docVars", "rsids", "m:mathPr", "attachedSchema", "themeFontLang", "clrSchemeMapping",
            "doNotIncludeSubdocsInStats", "doNotAutoCompressPictures", "forceUpgrade", "captions",
            "readModeInkLockDown", "smartTagType", "sl:schemaLibrary", "shapeDefaults", "doNotEmbedSmartTags",
            "decimalSymbol", "listSeparator", "w14:docId", "w14:discardImageEditingData",
            "w14:defaultImageDpi", "w14:conflictMode", "w15:chartTrackingRefBased", "w15:collapsedHeadings",
            "w15:docId",
        };

        protected override string[] Names => names;
    }

    /// <summary>
    /// Children of the run properties of a paragraph mark (CT_ParaRPr).
    /// </summary>
    internal class ElementOrderKey : ElementOrder
    {
        private static readonly string[] names =
        {
            "ins", "del", "moveFrom", "moveTo", "rStyle", "rFonts", "b", "bCs", "i", "iCs", "caps", "smallCaps",
            "strike", "dstrike", "outline", "shadow", "emboss", "imprint", "noProof", "snapToGrid", "vanish",
            "webHidden", "color", "spacing", "w", "kern", "position", "sz", "szCs", "highlight", "u", "effect",
            "bdr", "shd", "fitText", "vertAlign", "rtl", "cs", "em", "lang", "eastAsianLayout", "specVanish",
            "oMath", "w14:glow", "w14:shadow", "w14:reflection", "w14:textOutline", "w14:textFill",
            "w14:scene3d", "w14:props3d", "w14:ligatures", "w14:numForm", "w14:numSpacing", "w14:stylisticSets",
            "w14:cntxtAlts", "rPrChange",
        };

        protected override string[] Names => names;
    }

    /// <summary>
    /// Sorts child elements into the order of a schema sequence.
    /// </summary>
    internal class ElementComparer : IComparer<OpenXmlElement>
    {
        private static readonly Dictionary<string, (byte Id, string Prefix)> namespaces = new Dictionary<string, (byte, string)>
        {
            { "http://schemas.openxmlformats.org/wordprocessingml/2006/main", (23, "") },
            { "http://schemas.openxmlformats.org/officeDocument/2006/math", (21, "m:") },
            { "http://schemas.openxmlformats.org/schemaLibrary/2006/main", (35, "sl:") },
            { "http://schemas.microsoft.com/office/word/2010/wordml", (52, "w14:") },
            { "http://schemas.microsoft.com/office/word/2012/wordml", (69, "w15:") },
        };

        private readonly ElementOrder _order;

        internal ElementComparer(ElementOrder order)
        {
            _order = order;
        }

        public int Compare(OpenXmlElement x, OpenXmlElement y)
        {
            return _order.PositionOf(x).CompareTo(_order.PositionOf(y));
        }

        /// <summary>
        /// Gives the number by which the namespace is known here (the Word 2010 namespace, w14, is
        /// 52); false for a namespace not known.
        /// </summary>
        internal static bool TryGetNamespaceId(string namespaceUri, out byte id)
        {
            if (namespaceUri != null && namespaces.TryGetValue(namespaceUri, out var entry))
            {
                id = entry.Id;
                return true;
            }
            id = 0;
            return false;
        }

        internal static string QualifiedName(OpenXmlElement element)
        {
            string prefix = element.NamespaceUri != null && namespaces.TryGetValue(element.NamespaceUri, out var entry)
                ? entry.Prefix
                : element.Prefix + ":";
            return prefix + element.LocalName;
        }
    }
}
