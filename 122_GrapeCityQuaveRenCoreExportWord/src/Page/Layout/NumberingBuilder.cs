/*
 * Builds the Word numbering definitions for an export: one abstract multi-level list and one list
 * instance that points to it. ResolveNumberingStyles picks a style for each of nine levels, taking
 * them from the document map and then from the report's style sheet service. CreateAbstractNum
 * turns those styles into Word levels, using BuildLevelText for each level's dotted label pattern.
 * BuildNumbering adds the numbering part if it is missing and replaces its root with the new
 * definitions.
 */
namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Rendering;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal static class NumberingBuilder
    {
        /// <summary>
        /// Serves as both the instance's NumberID and the AbstractNumId it references.
        /// CreateAbstractNum sets AbstractNumberId to 1 on its own, so the two values must stay
        /// equal.
        /// </summary>
        internal const int NumberingStyleId = 1;
        internal const int NumberingStylesCount = 9;
        /// <summary>
        /// Formatted with a 1-based level number, so 1 gives "%1", the placeholder Word fills with
        /// that level's counter.
        /// </summary>
        internal const string DefaultLevelFormat = "%{0}";
        internal static readonly NumberFormatValues DefaultFormatValue = NumberFormatValues.Decimal;
        /// <summary>
        /// Styles not in this map fall back to DefaultFormatValue. Each bracketed Katakana style
        /// shares its Word format with the plain style; only NumberingLevelFormat tells them apart.
        /// </summary>
        internal static readonly Dictionary<NumberingStyle, NumberFormatValues> NumberingStylesMap =
            new Dictionary<NumberingStyle, NumberFormatValues>()
            {
                { NumberingStyle.DecimalLeadingZero, NumberFormatValues.DecimalZero },
                { NumberingStyle.Decimal, NumberFormatValues.Decimal },
                { NumberingStyle.LowerLatin, NumberFormatValues.LowerLetter },
                { NumberingStyle.UpperLatin, NumberFormatValues.UpperLetter },
                { NumberingStyle.LowerRoman, NumberFormatValues.LowerRoman },
                { NumberingStyle.UpperRoman, NumberFormatValues.UpperRoman },
                { NumberingStyle.CircledNumber, NumberFormatValues.DecimalEnclosedCircle },
                { NumberingStyle.Katakana, NumberFormatValues.AiueoFullWidth },
                { NumberingStyle.KatakanaBrackets, NumberFormatValues.AiueoFullWidth },
                { NumberingStyle.KatakanaLower, NumberFormatValues.Aiueo },
                { NumberingStyle.KatakanaIroha, NumberFormatValues.IrohaFullWidth },
                { NumberingStyle.KatakanaIrohaBrackets, NumberFormatValues.IrohaFullWidth },
                { NumberingStyle.KatakanaIrohaLower, NumberFormatValues.Iroha },
            };

        /// <summary>
        /// The wrapper is applied to every placeholder in the level text. For example,
        /// KatakanaBrackets at level index 1 gives "(%1).(%2)".
        /// </summary>
        internal static readonly Dictionary<NumberingStyle, string> NumberingLevelFormat =
            new Dictionary<NumberingStyle, string>()
            {
                { NumberingStyle.KatakanaBrackets, "(%{0})" },
                { NumberingStyle.KatakanaIrohaBrackets, "%{0})" }
            };

        internal static void BuildNumbering(WordprocessingDocument document, IReport report, Report reportDefinition)
        {
            var mainPart = document.MainDocumentPart;
            if (mainPart.NumberingDefinitionsPart == null)
                mainPart.AddNewPart<NumberingDefinitionsPart>("rId1");

            // Marking w14 and wp14 as ignorable requires both prefixes to be declared, and the
            // declarations below do that.
            var numbering = new Numbering()
            {
                MCAttributes = new MarkupCompatibilityAttributes() { Ignorable = "w14 wp14" }
            };
            numbering.AddNamespaceDeclaration("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
            numbering.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            numbering.AddNamespaceDeclaration("o", "urn:schemas-microsoft-com:office:office");
            numbering.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            numbering.AddNamespaceDeclaration("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
            numbering.AddNamespaceDeclaration("v", "urn:schemas-microsoft-com:vml");
            numbering.AddNamespaceDeclaration("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
            numbering.AddNamespaceDeclaration("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
            numbering.AddNamespaceDeclaration("w10", "urn:schemas-microsoft-com:office:word");
            numbering.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            numbering.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            numbering.AddNamespaceDeclaration("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
            numbering.AddNamespaceDeclaration("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
            numbering.AddNamespaceDeclaration("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
            numbering.AddNamespaceDeclaration("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");

            var abstractNum = CreateAbstractNum(ResolveNumberingStyles(report, reportDefinition.DocumentMap));

            var numberingInstance = new NumberingInstance()
            {
                NumberID = NumberingStyleId,
                AbstractNumId = new AbstractNumId() { Val = NumberingStyleId }
            };

            // The abstract definition is appended before the instance, because WordprocessingML
            // expects abstractNum elements ahead of num elements.
            numbering.Append(abstractNum, numberingInstance);

            // Assigning the root replaces any numbering content the part already held.
            document.MainDocumentPart.NumberingDefinitionsPart.Numbering = numbering;
        }

        /// <summary>
        /// Order of precedence, from lowest to highest: None, then the map-wide style, then
        /// per-level map styles, then non-None style sheet styles. Map levels are assigned even
        /// when they are None, and more than nine map levels would overrun the list. For example,
        /// map Decimal, Levels [UpperRoman] and sheet style 2 LowerLatin give [UpperRoman,
        /// LowerLatin, Decimal ×7].
        /// </summary>
        internal static List<NumberingStyle> ResolveNumberingStyles(IReport report, DocumentMap documentMap)
        {
            var styles = Enumerable.Repeat(NumberingStyle.None, NumberingStylesCount).ToList();

            if (documentMap.NumberingStyle != NumberingStyle.None)
            {
                for (int index = 0; index < NumberingStylesCount; index++)
                    styles[index] = documentMap.NumberingStyle;
            }

            for (int levelIndex = 0; levelIndex < documentMap.Levels.Count; levelIndex++)
                styles[levelIndex] = documentMap.Levels[levelIndex].NumberingStyle;

            // If the service is missing or of another type, `as` yields null and the style sheet
            // is skipped.
            var styleSheetService = report.GetService(typeof(IStyleSheetService)) as IStyleSheetService;

            if (styleSheetService != null)
            {
                for (int styleIndex = 0; styleIndex < NumberingStylesCount; styleIndex++)
                {
                    // Style sheet styles are numbered from 1, so list slot 0 reads style 1.
                    var style = styleSheetService.GetStyle(styleIndex + 1);
                    // Converts between the two enum types by name; Enum.Parse throws if the name
                    // has no NumberingStyle member.
                    var numberingStyle = (NumberingStyle)Enum.Parse(typeof(NumberingStyle), style.NumberingStyle.ToString());

                    if (numberingStyle != NumberingStyle.None)
                        styles[styleIndex] = numberingStyle;
                }
            }

            return styles;
        }

        /// <summary>
        /// Emits levels only up to the first None, so [Decimal, None, LowerLatin] yields a single
        /// level.
        /// </summary>
        internal static AbstractNum CreateAbstractNum(List<NumberingStyle> styles)
        {
            var abstractNum = new AbstractNum() { AbstractNumberId = 1 };
            var multiLevelType = new MultiLevelType() { Val = MultiLevelValues.HybridMultilevel };
            abstractNum.AppendChild(multiLevelType);

            for (int levelIndex = 0; levelIndex < NumberingStylesCount; levelIndex++)
            {
                var style = styles[levelIndex];

                if (style == NumberingStyle.None)
                    break;

                var level = new Level()
                {
                    LevelIndex = levelIndex,
                };
                // Every level starts counting at 1.
                var startValue = new StartNumberingValue() { Val = 1 };
                var numberingFormat = new NumberingFormat() { Val = NumberingStylesMap.ContainsKey(style) ? NumberingStylesMap[style] : DefaultFormatValue };

                string levelFormat = NumberingLevelFormat.ContainsKey(style) ? NumberingLevelFormat[style] : DefaultLevelFormat;
                // Nested labels show all parent counters. For example, level index 2 with the
                // default format gives "%1.%2.%3".
                string levelTextValue = BuildLevelText(levelIndex, levelFormat);
                var levelText = new LevelText() { Val = levelTextValue };
                var justification = new LevelJustification() { Val = LevelJustificationValues.Left };
                var suffix = new LevelSuffix() { Val = LevelSuffixValues.Space };
                // The children are appended in the element order the schema sequence requires.
                level.Append(startValue, numberingFormat, suffix, levelText, justification);

                abstractNum.AppendChild(level);
            }

            return abstractNum;
        }

        /// <summary>
        /// Joins the placeholders for levels 1 through levelIndex+1 with dots, and a null format
        /// falls back to DefaultLevelFormat. An index of -1 gives an empty string, and lower values
        /// make Enumerable.Range throw.
        /// </summary>
        internal static string BuildLevelText(int levelIndex, string levelFormat = null)
        {
            return string.Join(".", Enumerable.Range(1, levelIndex + 1).Select(number => string.Format(levelFormat ?? DefaultLevelFormat, number)).ToArray());
        }
    }
}
