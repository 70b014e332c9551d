/*
 * Converts a table of contents between the dj and sd models, one Convert overload per direction.
 * Each overload copies the shared report-item properties through
 * ReportConverter.ConvertReportItem, then rebuilds the levels and the page-break, new-page,
 * overflow and height settings. Each level's two display flags become a label expression in one
 * direction and are read back from it by substring checks in the other.
 */
using System.Collections.Generic;
using sd = GrapeCity.QuaveRen.PageReportModel;
using dj = GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    static class TableOfContentsConverter
    {
        /// <summary>
        /// A null Levels array gives an empty level list.
        /// </summary>
        public static sd.TableOfContents Convert(dj.TableOfContents toc)
        {
            var t = new sd.TableOfContents();
            ReportConverter.ConvertReportItem(t, toc);
            var s = toc.Levels != null ? new sd.TableOfContentsLevel[toc.Levels.Length] : new sd.TableOfContentsLevel[0];
            for (var i = 0; i < s.Length; i++)
            {
                // A missing flag counts as true. Both true gives "=DocumentMap.Label & Chr(9) &
                // DocumentMap.PageNumber"; with only fill off, the Chr(9) part is dropped; with
                // page number off, the label is "=DocumentMap.Label" whatever the fill flag says.
                var fillDots = toc.Levels[i].DisplayFillCharacters ?? true;
                var pageNumber = toc.Levels[i].DisplayPageNumber ?? true;
                var value = "=DocumentMap.Label" + (pageNumber ? (fillDots? " & Chr(9)": "")  + " & DocumentMap.PageNumber" : "");
                s[i] = new sd.TableOfContentsLevel
                {
                    Name = toc.Levels[i].LevelName ?? "",
                    DataElementName = toc.Levels[i].DataElementName ?? "",
                    Style = toc.Levels[i].Style ?? new sd.Style(),
                };
                // The generated expression replaces any label expression already in the style.
                s[i].Style.LabelExpression = value;
            }
            // Clearing first leaves the result with exactly the converted levels.
            t.Levels.Clear();
            t.Levels.AddRange(s);

            // A missing page break falls back to ReportDefaults2.PageBreak before it is split into
            // start and end flags.
            var pb = ReportConverter.ConvertPageBreak(toc.PageBreak ?? ReportDefaults2.PageBreak);
            t.PageBreakAtStart = pb.AtStart;
            t.PageBreakAtEnd = pb.AtEnd;
            t.NewPage = toc.NewPage ?? default(sd.StartNewPage);
            t.OverflowName = toc.OverflowName ?? string.Empty;
            // A zero FixedHeight is stored as the Length cast from a null string.
            t.FixedHeight = toc.FixedHeight.IsZero ? (sd.Length)(string)null : toc.FixedHeight;
            return t;
        }

        public static dj.TableOfContents Convert(sd.TableOfContents toc)
        {
            var t = new dj.TableOfContents();
            ReportConverter.ConvertReportItem(t, toc);
            var s = new dj.TableOfContentsLevel[toc.Levels.Count];
            for (var i = 0; i < s.Length; i++)
            {
                var lbl = toc.Levels[i].Style.LabelExpression != null ? toc.Levels[i].Style.LabelExpression.ToString() : string.Empty;
                // "Inherit", in any letter case, is read as the full expression, so both flags
                // come out true. A plain "=DocumentMap.Label" gives both false.
                var DocumentMapLabel = string.Equals(lbl, "Inherit", System.StringComparison.OrdinalIgnoreCase) ? "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber" : lbl;
                s[i] = new dj.TableOfContentsLevel
                {
                    Type = "tableofcontentslevel",
                    LevelName = toc.Levels[i].Name,
                    DataElementName = toc.Levels[i].DataElementName,
                    Style = toc.Levels[i].Style,
                    DisplayFillCharacters = DocumentMapLabel.Contains("Chr(9)"),
                    DisplayPageNumber = DocumentMapLabel.Contains("DocumentMap.PageNumber")
                };
            }
            t.Levels = s;
            // The separate start and end flags are merged back into one page-break value.
            t.PageBreak = ReportConverter.ConvertPageBreak(toc.PageBreakAtStart, toc.PageBreakAtEnd);
            t.NewPage = toc.NewPage;
            t.OverflowName = toc.OverflowName;
            t.FixedHeight = toc.FixedHeight;            
            return t;
        }
    }
}
