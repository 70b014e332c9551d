using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// The name tables the SpreadsheetML readers switch on: an attribute or value name gives the
    /// code (or enum value) their cases use, written from those cases (the readers' comments and
    /// constant classes name each code). A name missing from a table is one the reader skips.
    /// </summary>
    internal static class SwitchMapper
    {
        /// <summary>The attributes of a cell's f element (WorksheetReader).</summary>
        internal static readonly Dictionary<string, int> CellFormulaMap = new Dictionary<string, int>
        {
            { "del1", 3 }, { "del2", 4 }, { "dt2D", 5 }, { "dtr", 6 }, { "r1", 7 }, { "r2", 8 }, { "ref", 9 },
            { "si", 10 }, { "t", 11 }, { "ca", 12 },
        };

        /// <summary>ST_TotalsRowFunction (TableReader; "none" is not read).</summary>
        internal static readonly Dictionary<string, int> TotalsRowFunctionMap = new Dictionary<string, int>
        {
            { "average", 0 }, { "count", 1 }, { "countNums", 2 }, { "max", 3 }, { "min", 4 }, { "stdDev", 5 },
            { "sum", 6 }, { "var", 7 }, { "custom", 8 },
        };

        /// <summary>The attributes of an xf element (StylesReader).</summary>
        internal static readonly Dictionary<string, int> CT_XF_Map = new Dictionary<string, int>
        {
            { "numFmtId", 0 }, { "fontId", 1 }, { "fillId", 2 }, { "borderId", 3 }, { "xfId", 4 }, { "quotePrefix", 5 },
            { "pivotButton", 6 }, { "applyNumberFormat", 7 }, { "applyFont", 8 }, { "applyFill", 9 },
            { "applyBorder", 10 }, { "applyAlignment", 11 }, { "applyProtection", 12 },
        };

        /// <summary>The attributes of pivotTableDefinition and its x14 extension (PivotTableReader.PivotTableAttributes).</summary>
        internal static readonly Dictionary<string, int> PivotTableAttributesMap = new Dictionary<string, int>
        {
            { "name", -1 }, { "cacheId", 1 }, { "dataOnRows", 2 }, { "dataPosition", 3 },
            { "autoFormatId", 4 }, { "applyNumberFormats", 5 }, { "applyBorderFormats", 6 },
            { "applyFontFormats", 7 }, { "applyPatternFormats", 8 }, { "applyAlignmentFormats", 9 },
            { "applyWidthHeightFormats", 10 }, { "dataCaption", 11 }, { "grandTotalCaption", 12 },
            { "errorCaption", 13 }, { "showError", 14 }, { "missingCaption", 15 }, { "showMissing", 16 },
            { "pageStyle", 17 }, { "pivotTableStyle", 18 }, { "vacatedStyle", 19 }, { "tag", 20 },
            { "updatedVersion", 21 }, { "asteriskTotals", 23 }, { "showItems", 24 }, { "editData", 25 },
            { "disableFieldList", 26 }, { "showCalcMbrs", 27 }, { "visualTotals", 28 },
            { "showMultipleLabel", 29 }, { "showDataDropDown", 30 }, { "showDrill", 31 },
            { "printDrill", 32 }, { "showMemberPropertyTips", 33 }, { "showDataTips", 34 },
            { "enableWizard", 35 }, { "enableDrill", 36 }, { "enableFieldProperties", 37 },
            { "preserveFormatting", 38 }, { "useAutoFormatting", 39 }, { "pageWrap", 40 },
            { "pageOverThenDown", 41 }, { "subtotalHiddenItems", 42 }, { "rowGrandTotals", 43 },
            { "colGrandTotals", 44 }, { "fieldPrintTitles", 45 }, { "itemPrintTitles", 46 },
            { "mergeItem", 47 }, { "showDropZones", 48 }, { "createdVersion", 49 }, { "indent", 50 },
            { "showEmptyRow", 51 }, { "showEmptyCol", 52 }, { "showHeaders", 53 }, { "compact", 54 },
            { "outline", 55 }, { "outlineData", 56 }, { "compactData", 57 }, { "published", 58 },
            { "gridDropZones", 59 }, { "immersive", 60 }, { "multipleFieldFilters", 61 },
            { "chartFormat", 62 }, { "rowHeaderCaption", 63 }, { "colHeaderCaption", 64 },
            { "fieldListSortAscending", 65 }, { "mdxSubqueries", 66 }, { "customListSort", 67 },
            { "fillDownLabels", 68 }, { "visualTotalsForSets", 69 }, { "calculatedMembersInFilters", 70 },
            { "altText", 71 }, { "altTextSummary", 72 }, { "enableEdit", 73 }, { "autoApply", 74 },
            { "allocationMethod", 75 }, { "weightExpression", 76 }, { "hideValuesRow", 77 },
        };

        /// <summary>The attributes of pivotField (PivotTableReader.PivotTableFieldAttributes).</summary>
        internal static readonly Dictionary<string, int> PivotTableFieldAttributesMap = new Dictionary<string, int>
        {
            { "name", -1 }, { "axis", 1 }, { "dataField", 2 }, { "subtotalCaption", 3 },
            { "showDropDowns", 4 }, { "hiddenLevel", 5 }, { "uniqueMemberProperty", 6 }, { "compact", 7 },
            { "allDrilled", 8 }, { "numFmtId", 9 }, { "outline", 10 }, { "subtotalTop", 11 },
            { "dragToRow", 12 }, { "dragToCol", 13 }, { "multipleItemSelectionAllowed", 14 },
            { "dragToPage", 15 }, { "dragToData", 16 }, { "dragOff", 17 }, { "showAll", 18 },
            { "insertBlankRow", 19 }, { "serverField", 20 }, { "insertPageBreak", 21 }, { "autoShow", 22 },
            { "topAutoShow", 23 }, { "hideNewItems", 24 }, { "measureFilter", 25 },
            { "includeNewItemsInFilter", 26 }, { "itemPageCount", 27 }, { "sortType", 28 },
            { "dataSourceSort", 29 }, { "nonAutoSortDefault", 30 }, { "rankBy", 31 },
            { "defaultSubtotal", 32 }, { "sumSubtotal", 33 }, { "countASubtotal", 34 },
            { "avgSubtotal", 35 }, { "maxSubtotal", 36 }, { "minSubtotal", 37 }, { "productSubtotal", 38 },
            { "countSubtotal", 39 }, { "stdDevSubtotal", 40 }, { "stdDevPSubtotal", 41 },
            { "varSubtotal", 42 }, { "varPSubtotal", 43 }, { "showPropCell", 44 }, { "showPropTip", 45 },
            { "showPropAsCaption", 46 }, { "defaultAttributeDrillState", 47 },
        };

        /// <summary>ST_PatternType: the names of PatternType's fills with a small first letter ("darkGray", "gray0625").</summary>
        internal static readonly Dictionary<string, PatternType> ST_PatternType = CreatePatternTypeMap();

        /// <summary>ST_TableStyleType, the table and pivot table style elements.</summary>
        internal static readonly Dictionary<string, TabularStyleElementType> ST_TableStyleType = new Dictionary<string, TabularStyleElementType>
        {
            { "wholeTable", TabularStyleElementType.WholeTable }, { "pageFieldLabels", TabularStyleElementType.PageFieldLabels },
            { "pageFieldValues", TabularStyleElementType.PageFieldValues }, { "firstColumnStripe", TabularStyleElementType.FirstColumnStripe },
            { "secondColumnStripe", TabularStyleElementType.SecondColumnStripe }, { "firstRowStripe", TabularStyleElementType.FirstRowStripe },
            { "secondRowStripe", TabularStyleElementType.SecondRowStripe }, { "lastColumn", TabularStyleElementType.LastColumn },
            { "firstColumn", TabularStyleElementType.FirstColumn }, { "headerRow", TabularStyleElementType.HeaderRow },
            { "totalRow", TabularStyleElementType.TotalRow }, { "firstHeaderCell", TabularStyleElementType.FirstHeaderCell },
            { "lastHeaderCell", TabularStyleElementType.LastHeaderCell }, { "firstTotalCell", TabularStyleElementType.FirstTotalCell },
            { "lastTotalCell", TabularStyleElementType.LastTotalCell }, { "firstSubtotalColumn", TabularStyleElementType.SubtotalColumn1 },
            { "secondSubtotalColumn", TabularStyleElementType.SubtotalColumn2 }, { "thirdSubtotalColumn", TabularStyleElementType.SubtotalColumn3 },
            { "blankRow", TabularStyleElementType.BlankRow }, { "firstSubtotalRow", TabularStyleElementType.SubtotalRow1 },
            { "secondSubtotalRow", TabularStyleElementType.SubtotalRow2 }, { "thirdSubtotalRow", TabularStyleElementType.SubtotalRow3 },
            { "firstColumnSubheading", TabularStyleElementType.ColumnSubheading1 }, { "secondColumnSubheading", TabularStyleElementType.ColumnSubheading2 },
            { "thirdColumnSubheading", TabularStyleElementType.ColumnSubheading3 }, { "firstRowSubheading", TabularStyleElementType.RowSubheading1 },
            { "secondRowSubheading", TabularStyleElementType.RowSubheading2 }, { "thirdRowSubheading", TabularStyleElementType.RowSubheading3 },
        };

        /// <summary>ST_PresetPatternVal (a:pattFill prst): PatternBrush's names, the index giving the drawing PatternType.</summary>
        internal static readonly Dictionary<string, GrapeCity.Drawing.PatternType> ST_PresetPatternValMap = CreatePresetPatternValMap();

        private static Dictionary<string, GrapeCity.Drawing.PatternType> CreatePresetPatternValMap()
        {
            var names = GrapeCity.Drawing.PatternBrush._presetTypes;
            var map = new Dictionary<string, GrapeCity.Drawing.PatternType>(names.Length);
            for (int i = 0; i < names.Length; i++)
                map.Add(names[i], (GrapeCity.Drawing.PatternType)i);
            return map;
        }

        private static Dictionary<string, PatternType> CreatePatternTypeMap()
        {
            var map = new Dictionary<string, PatternType>();
            for (var type = PatternType.None; type <= PatternType.Gray0625; type++)
            {
                string name = type.ToString();
                map.Add(char.ToLowerInvariant(name[0]) + name.Substring(1), type);
            }
            return map;
        }

        /// <summary>ST_IconSetType (ConditionalFormattingImport, IconFilter): the name's index in OpenXmlHelper.IconSetTypeTexts.</summary>
        internal static readonly Dictionary<string, IconSetType> ST_IconSetType = CreateIconSetTypeMap();

        private static Dictionary<string, IconSetType> CreateIconSetTypeMap()
        {
            var texts = OpenXmlHelper.IconSetTypeTexts;
            var map = new Dictionary<string, IconSetType>(texts.Length);
            for (int i = 0; i < texts.Length; i++)
                map.Add(texts[i], (IconSetType)i);
            return map;
        }

        /// <summary>ST_DynamicFilterType: DynamicFilter's names (the ones it writes), in DynamicFilterType order.</summary>
        internal static readonly Dictionary<string, DynamicFilterType> ST_DynamicFilterType = new Dictionary<string, DynamicFilterType>
        {
            { "aboveAverage", DynamicFilterType.AboveAverage }, { "belowAverage", DynamicFilterType.BelowAverage },
            { "tomorrow", DynamicFilterType.Tomorrow }, { "today", DynamicFilterType.Today }, { "yesterday", DynamicFilterType.Yesterday },
            { "nextWeek", DynamicFilterType.NextWeek }, { "thisWeek", DynamicFilterType.ThisWeek }, { "lastWeek", DynamicFilterType.LastWeek },
            { "nextMonth", DynamicFilterType.NextMonth }, { "thisMonth", DynamicFilterType.ThisMonth }, { "lastMonth", DynamicFilterType.LastMonth },
            { "nextQuarter", DynamicFilterType.NextQuarter }, { "thisQuarter", DynamicFilterType.ThisQuarter }, { "lastQuarter", DynamicFilterType.LastQuarter },
            { "nextYear", DynamicFilterType.NextYear }, { "thisYear", DynamicFilterType.ThisYear }, { "lastYear", DynamicFilterType.LastYear },
            { "yearToDate", DynamicFilterType.YearToDate },
            { "Q1", DynamicFilterType.Quarter1 }, { "Q2", DynamicFilterType.Quarter2 }, { "Q3", DynamicFilterType.Quarter3 }, { "Q4", DynamicFilterType.Quarter4 },
            { "M1", DynamicFilterType.January }, { "M2", DynamicFilterType.February }, { "M3", DynamicFilterType.March }, { "M4", DynamicFilterType.April },
            { "M5", DynamicFilterType.May }, { "M6", DynamicFilterType.June }, { "M7", DynamicFilterType.July }, { "M8", DynamicFilterType.August },
            { "M9", DynamicFilterType.September }, { "M10", DynamicFilterType.October }, { "M11", DynamicFilterType.November }, { "M12", DynamicFilterType.December },
        };

        /// <summary>ST_CalendarType: the names MultiValuesFilter writes for calendarType.</summary>
        internal static readonly Dictionary<string, CalendarType> ST_CalendarType = new Dictionary<string, CalendarType>
        {
            { "gregorian", CalendarType.Gregorian }, { "gregorianArabic", CalendarType.GregorianArabic },
            { "gregorianMeFrench", CalendarType.GregorianMiddleEastFrench }, { "gregorianXlitEnglish", CalendarType.GregorianTransliteratedEnglish },
            { "gregorianXlitFrench", CalendarType.GregorianTransliteratedFrench }, { "gregorianUs", CalendarType.GregorianUs },
            { "hebrew", CalendarType.Hebrew }, { "hijri", CalendarType.Hijri }, { "japan", CalendarType.Japan },
            { "korea", CalendarType.Korea }, { "taiwan", CalendarType.Taiwan }, { "thai", CalendarType.Thai },
        };

        /// <summary>A rich value structure's t: the names RichValueStructures writes.</summary>
        internal static readonly Dictionary<string, Metadata.RichValueStructureType> RichValueStructureTypeMap = new Dictionary<string, Metadata.RichValueStructureType>
        {
            { "_error", Metadata.RichValueStructureType.Error }, { "_webimage", Metadata.RichValueStructureType.WebImage },
            { "_localImage", Metadata.RichValueStructureType.LocalImage },
        };

        /// <summary>DrawingML colour transform elements (lumMod, tint ...): SchemeColor.TransformNames, whose index + 1 is the type.</summary>
        internal static readonly Dictionary<string, GrapeCity.Core.ColorTransformType> ColorTransformTypeMap = CreateColorTransformTypeMap();

        private static Dictionary<string, GrapeCity.Core.ColorTransformType> CreateColorTransformTypeMap()
        {
            var names = GrapeCity.Core.SchemeColor.TransformNames;
            var map = new Dictionary<string, GrapeCity.Core.ColorTransformType>(names.Length);
            for (int i = 0; i < names.Length; i++)
                map.Add(names[i], (GrapeCity.Core.ColorTransformType)(i + 1));
            return map;
        }
    }
}
