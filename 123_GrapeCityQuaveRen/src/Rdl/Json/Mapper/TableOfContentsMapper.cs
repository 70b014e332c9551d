/*
 * Converts a table of contents report item between the Design model and the page report model, in
 * both directions. Going to the page report model, each level's two optional display flags become
 * a label expression on the level's style. Going back, the flags are recovered by searching that
 * expression for its tab and page-number parts. Both directions first copy the shared report item
 * settings through MapHelper, then map page breaks, new page, overflow name and fixed height.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
  internal static class TableOfContentsMapper
  {
    public static TableOfContents Convert(Design.TableOfContents toc)
    {
      TableOfContents retVal = new TableOfContents();
      MapHelper.ConvertReportItem(retVal, toc);
      // Null Levels yields an empty array, so the loop is skipped and the result has no levels.
      TableOfContentsLevel[] levels = toc.Levels != null ? new TableOfContentsLevel[toc.Levels.Length] : new TableOfContentsLevel[0];

      for (int i = 0; i < levels.Length; i++)
      {
        var displayFillCharacters = toc.Levels[i].DisplayFillCharacters ?? true;
        var displayPageNumber = toc.Levels[i].DisplayPageNumber ?? true;
        // Both flags default to true, giving "=DocumentMap.Label & Chr(9) &
        // DocumentMap.PageNumber"; fill false with page true drops the Chr(9) part; page false
        // gives just "=DocumentMap.Label", whatever the fill flag is.
        var tocLabel = "=DocumentMap.Label" +
                       (displayPageNumber ?
                         (displayFillCharacters ? " & Chr(9)" : "") +
                         " & DocumentMap.PageNumber"
                       : "");
        levels[i] = new TableOfContentsLevel
        {
          Name = toc.Levels[i].LevelName ?? "",
          DataElementName = toc.Levels[i].DataElementName ?? "",
          Style = toc.Levels[i].Style ?? new Style()
        };
        // Replaces any label expression the level's style already held.
        levels[i].Style.LabelExpression = tocLabel;
      }
      retVal.Levels.Clear();
      retVal.Levels.AddRange(levels);
      MapHelper.PageBreakLocation pageBreak = MapHelper.ConvertPageBreak(toc.PageBreak ?? Defaults.PageBreak);

      retVal.PageBreakAtStart = pageBreak.AtStart;
      retVal.PageBreakAtEnd = pageBreak.AtEnd;
      retVal.NewPage = toc.NewPage.GetValueOrDefault();
      retVal.OverflowName = toc.OverflowName ?? string.Empty;
      retVal.FixedHeight = toc.FixedHeight.IsZero ? (Length)(string)null : toc.FixedHeight;

      return retVal;
    }

    public static Design.TableOfContents Convert(TableOfContents toc)
    {
      var retVal = new Design.TableOfContents();
      MapHelper.ConvertReportItem(retVal, toc);
      Design.TableOfContentsLevel[] levels = new Design.TableOfContentsLevel[toc.Levels.Count];
      for (int i = 0; i < levels.Length; i++)
      {
        string tocLabel = toc.Levels[i].Style.LabelExpression != null ? toc.Levels[i].Style.LabelExpression.ToString() : string.Empty;
        // "Inherit", in any letter case, is treated as the full default label, so both flags come
        // out true.
        if (string.Equals(tocLabel, "Inherit", System.StringComparison.OrdinalIgnoreCase))
          tocLabel = "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber";
        levels[i] = new Design.TableOfContentsLevel
        {
          Type = "tableofcontentslevel",
          LevelName = toc.Levels[i].Name,
          DataElementName = toc.Levels[i].DataElementName,
          Style = toc.Levels[i].Style,
          DisplayFillCharacters = tocLabel.Contains("Chr(9)"),
          DisplayPageNumber = tocLabel.Contains("DocumentMap.PageNumber")
        };
      }
      retVal.Levels = levels;
      retVal.PageBreak = MapHelper.ConvertPageBreak(toc.PageBreakAtStart, toc.PageBreakAtEnd);
      retVal.NewPage = toc.NewPage;
      retVal.OverflowName = toc.OverflowName;
      retVal.FixedHeight = toc.FixedHeight;

      return retVal;
    }
  }
}
