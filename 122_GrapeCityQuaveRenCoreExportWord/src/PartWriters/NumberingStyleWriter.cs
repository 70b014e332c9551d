/*
 * Builds the Word numbering definitions for a report export: one abstract numbering with up to
 * nine levels, plus one numbering instance that points to it. The style for each level is resolved
 * in three passes. The document map's overall style comes first, then its individual levels, then
 * any styles from a stylesheet service, and each later pass can override the earlier ones.
 * GenerateAbstractNum turns that list into Word levels, mapping each style to a number format and
 * building multi-part level text with GetLevelText. Write replaces the numbering root on the main
 * part each time it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using NumberFormatValues = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues;
using NumberingStyle = GrapeCity.QuaveRen.PageReportModel.NumberingStyle;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;

namespace GrapeCity.QuaveRen.Core.Export.Word.PartWriters
{
    internal static class NumberingStyleWriter
    {
        /// <summary>
        /// Converts report numbering styles to Word number formats; a style not listed here falls
        /// back to DefaultFormatValue in GenerateAbstractNum. Each bracketed Katakana style shares
        /// the format of its plain counterpart, because the brackets are added through
        /// NumberingLevelFormat instead.
        /// </summary>
        internal static readonly Dictionary<NumberingStyle, NumberFormatValues> NumberingStylesMap = new Dictionary<NumberingStyle, NumberFormatValues>()
        {
            { NumberingStyle.Arabic, NumberFormatValues.Decimal },
            { NumberingStyle.ArabicWithLeadingZero, NumberFormatValues.DecimalZero },
            { NumberingStyle.LowAlpha, NumberFormatValues.LowerLetter },
            { NumberingStyle.HighAlpha, NumberFormatValues.UpperLetter },
            { NumberingStyle.LowRoman, NumberFormatValues.LowerRoman },
            { NumberingStyle.HighRoman, NumberFormatValues.UpperRoman },
            { NumberingStyle.CircledNumber, NumberFormatValues.DecimalEnclosedCircle },
            { NumberingStyle.Katakana, NumberFormatValues.AiueoFullWidth },
            { NumberingStyle.KatakanaBrackets, NumberFormatValues.AiueoFullWidth },
            { NumberingStyle.KatakanaLower, NumberFormatValues.Aiueo },
            { NumberingStyle.KatakanaIroha, NumberFormatValues.IrohaFullWidth },
            { NumberingStyle.KatakanaIrohaBrackets, NumberFormatValues.IrohaFullWidth },
            { NumberingStyle.KatakanaIrohaLower, NumberFormatValues.Iroha }
        };

        /// <summary>
        /// Gives a placeholder template for each style, where {0} becomes a 1-based level number;
        /// for example "(%{0})" with 2 gives "(%2)". Any style missing here uses
        /// DefaultLevelFormat.
        /// </summary>
        internal static readonly Dictionary<NumberingStyle, string> NumberingLevelFormat = new Dictionary<NumberingStyle, string>()
        {
            { NumberingStyle.KatakanaBrackets, "(%{0})" },
            { NumberingStyle.KatakanaIrohaBrackets, "%{0})" },
        };

        internal const int NumberingStyleId = 1;
        internal const NumberFormatValues DefaultFormatValue = NumberFormatValues.Decimal;
        internal const string DefaultLevelFormat = "%{0}";

        /// <summary>
        /// Sets the size of the style list and the bound of every loop over it, so at most nine
        /// Word levels (indexes 0 to 8) are produced.
        /// </summary>
        internal const int NumberingStylesCount = 9;

        internal static void Write(WordprocessingDocument wordDocument, IReport report, Report reportDefinition)
        {
            var mainDocumentPart = wordDocument.MainDocumentPart;
            // Creates the numbering part under relationship id "rId1" only when the document has
            // none, so an existing part is reused and its content is overwritten below.
            if (mainDocumentPart.NumberingDefinitionsPart == null)
            {
                mainDocumentPart.AddNewPart<NumberingDefinitionsPart>("rId1");
            }

            // The prefixes w14 and wp14 are marked ignorable, so they must be among the namespaces
            // declared on the root below.
            Numbering numbering1 = new Numbering() { MCAttributes = new MarkupCompatibilityAttributes() { Ignorable = "w14 wp14" } };
            numbering1.AddNamespaceDeclaration("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
            numbering1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            numbering1.AddNamespaceDeclaration("o", "urn:schemas-microsoft-com:office:office");
            numbering1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            numbering1.AddNamespaceDeclaration("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
            numbering1.AddNamespaceDeclaration("v", "urn:schemas-microsoft-com:vml");
            numbering1.AddNamespaceDeclaration("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
            numbering1.AddNamespaceDeclaration("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
            numbering1.AddNamespaceDeclaration("w10", "urn:schemas-microsoft-com:office:word");
            numbering1.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            numbering1.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            numbering1.AddNamespaceDeclaration("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
            numbering1.AddNamespaceDeclaration("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
            numbering1.AddNamespaceDeclaration("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
            numbering1.AddNamespaceDeclaration("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");

            // Resolves the per-level styles, then builds abstract numbering id 1 from them.
            var abstractNum1 = GenerateAbstractNum(GenerateNumberingStylesList(report, reportDefinition.DocumentMap));

            // Numbering instance 1 refers to abstract numbering 1; any paragraph that uses
            // numbering id 1 gets the levels built above.
            NumberingInstance numberingInstance = new NumberingInstance() { NumberID = 1 };
            AbstractNumId abstractNumId1 = new AbstractNumId() { Val = 1 };
            numberingInstance.AbstractNumId = abstractNumId1;

            // The abstract definition is appended before the instance that refers to it.
            numbering1.Append(abstractNum1, numberingInstance);

            wordDocument.MainDocumentPart.NumberingDefinitionsPart.Numbering = numbering1;
        }

        internal static List<NumberingStyle> GenerateNumberingStylesList(IReport report, DocumentMap map)
        {
            // Every level starts as None, which GenerateAbstractNum reads as the end of the list.
            var numberingsStyle = Enumerable.Repeat(NumberingStyle.None, NumberingStylesCount).ToList();

            // if NumberingStyle of the DocumentMap differs from the default - fill whole NumberingStylesList with this value
            if (map.NumberingStyle != NumberingStyle.None)
            {
                for (var i = 0; i < NumberingStylesCount; i++)
                {
                    numberingsStyle[i] = map.NumberingStyle;
                }
            }

            // A level style overrides the map-wide style at its index, even when it is None. The
            // list holds NumberingStylesCount entries, so a map with more levels than that would
            // index past its end.
            for (int i = 0; i < map.Levels.Count; i++)
            {
                numberingsStyle[i] = map.Levels[i].NumberingStyle;
            }

            if (report.GetService(typeof(IStyleSheetService)) is IStyleSheetService styleSheetService)
            {
                for (var i = 0; i < NumberingStylesCount; i++)
                {
                    var style = styleSheetService.GetStyle(i + 1); //1-based indexing
                    // Converts the stylesheet's style to the report model enum by name, so
                    // Enum.Parse throws if the name has no matching member. Stylesheet index i+1
                    // fills list slot i, and only a non-None result overrides what came before.
                    NumberingStyle num = (NumberingStyle)Enum.Parse(typeof(NumberingStyle), style.NumberingStyle.ToString());
                    if (num != NumberingStyle.None)
                    {
                        numberingsStyle[i] = num;
                    }
                }
            }

            return numberingsStyle;
        }

        internal static AbstractNum GenerateAbstractNum(List<NumberingStyle> numberingStylesList)
        {
            var abstractNum = new AbstractNum() { AbstractNumberId = 1 };
            var multiLevelType = new MultiLevelType() { Val = MultiLevelValues.HybridMultilevel };
            abstractNum.AppendChild(multiLevelType);

            for (var i = 0; i < NumberingStylesCount; i++)
            {
                NumberingStyle numberingStyle = numberingStylesList[i];
                // The first None ends the levels, so any style after it is dropped; for example
                // [Arabic, None, LowAlpha] yields only level 0.
                if (numberingStyle == NumberingStyle.None)
                {
                    break;
                }

                var level = new Level() { LevelIndex = i };
                var startNumberingValue = new StartNumberingValue() { Val = 1 };
                // Any style missing from the map falls back to plain decimal numbering.
                var numberingFormat = new NumberingFormat() { Val = NumberingStylesMap.ContainsKey(numberingStyle) ? NumberingStylesMap[numberingStyle] : DefaultFormatValue };
                var levelFormat = NumberingLevelFormat.ContainsKey(numberingStyle) ? NumberingLevelFormat[numberingStyle] : DefaultLevelFormat;
                var levelTextValue = GetLevelText(i, levelFormat);
                var levelText = new LevelText() { Val = levelTextValue };
                var levelJustification = new LevelJustification() { Val = LevelJustificationValues.Left };
                // The children are appended in the order the numbering schema expects, with the
                // suffix placed before the level text.
                var levelSuffix = new LevelSuffix() { Val = LevelSuffixValues.Space }; //Space as delimiter
                level.Append(startNumberingValue, numberingFormat, levelSuffix, levelText, levelJustification);
                abstractNum.AppendChild(level);
            }

            return abstractNum;
        }

        internal static string GetLevelText(int level, string levelFormat = null)
        {
            // Joins one placeholder per level from 1 to level+1 with dots, so each level shows its
            // parents' numbers too. For example, level 2 with the default format gives "%1.%2.%3",
            // and with "(%{0})" gives "(%1).(%2).(%3)". A null format uses DefaultLevelFormat.
            return string.Join(".", Enumerable.Range(1, level + 1).Select(k => string.Format(levelFormat ?? DefaultLevelFormat, k)).ToArray());
        }
    }
}
