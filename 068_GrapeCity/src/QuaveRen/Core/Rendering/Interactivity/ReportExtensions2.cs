/*
 * Extension helpers that read rendering services from a report. Numbering style for a level is
 * resolved in order: the style sheet service, then the matching document map level, then the
 * document map default.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    /// <summary> extension methods </summary>
    internal static class ReportExtensions2
    {
        /// <summary> Get document map from the report. </summary>
        public static DocumentMap GetDocumentMap(this IReport report)
        {
            // A null report or missing service yields a new empty DocumentMap, so callers never
            // receive null.
            return report?.GetService(typeof(DocumentMap)) as DocumentMap ?? new DocumentMap();
        }

        /// <summary> Get level style </summary>
        public static NumberingStyle GetLevelNumberingStyle(this IReport report, int level)
        {
            // Levels are 1-based, so zero or negative levels get no numbering.
            if (level <= 0)
            {
                return NumberingStyle.None;
            }

            IStyleSheetService style = report?.GetService(typeof(IStyleSheetService)) as IStyleSheetService;
            if (style != null)
            {
                Style numbering = style.GetStyle(level);
                // The style value is matched by name, ignoring case; Enum.Parse throws if the name
                // is not a NumberingStyle member.
                NumberingStyle numberingStyle = (NumberingStyle)(Enum.Parse(typeof(NumberingStyle), numbering.NumberingStyle.ToString(), true));
                if (numberingStyle != NumberingStyle.None)
                {
                    return numberingStyle;
                }
            }

            DocumentMap document = report.GetDocumentMap();
            // Level 1 maps to Levels[0]; for example, level 3 with only two levels falls through
            // to the document default.
            if (level - 1 < document.Levels.Count)
            {
                return document.Levels[level - 1].NumberingStyle;
            }

            return document.NumberingStyle;
        }
    }
}
