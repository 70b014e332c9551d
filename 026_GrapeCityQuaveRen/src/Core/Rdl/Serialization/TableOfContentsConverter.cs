/*
 * Converts a table of contents between the JSON design model and the page report model, in both
 * directions. Each direction copies shared item properties through
 * ReportConverter2.ConvertReportItem and then rebuilds the levels. The design model's
 * fill-character and page-number flags become each level's label expression going one way, and are
 * read back from that expression going the other. Page breaks map between one design value and a
 * start/end pair.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  using Design = GrapeCity.QuaveRen.Rdl.Json.Design;

  internal static class TableOfContentsConverter
  {
    public static TableOfContents Convert(Design.TableOfContents toc)
    {
      PageReportModel.TableOfContents ros = new PageReportModel.TableOfContents();
      ReportConverter2.ConvertReportItem(ros, toc);
      // Null design levels give an empty array, so the result has no levels.
      TableOfContentsLevel[] rosList = (toc.Levels != null) ? new TableOfContentsLevel[toc.Levels.Length] : new TableOfContentsLevel[0];
      for (int i = 0; i < rosList.Length; i++)
      {
        bool flag = toc.Levels[i].DisplayFillCharacters ?? true;
        bool flag1 = toc.Levels[i].DisplayPageNumber ?? true;
        // Both flags true gives "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber"; page
        // number false gives "=DocumentMap.Label" whatever the fill flag is.
        string bs = "=DocumentMap.Label" + (flag1 ? (flag ? " & Chr(9)" : "") + " & DocumentMap.PageNumber" : "");
        rosList[i] = new TableOfContentsLevel
        {
          Name = toc.Levels[i].LevelName ?? "",
          DataElementName = toc.Levels[i].DataElementName ?? "",
          Style = toc.Levels[i].Style ?? new PageReportModel.Style()
        };
        // Overwrites any label expression on the assigned style, which is created when the design
        // style is null.
        rosList[i].Style.LabelExpression = (ExpressionInfo)bs;
      }
      // Clearing first means only the converted levels remain.
      ros.Levels.Clear();
      ros.Levels.AddRange(rosList);
      ReportConverter2.PageBreakLocation page = ReportConverter2.ConvertPageBreak(toc.PageBreak ?? DefaultValues3.PageBreak);
      ros.PageBreakAtStart = page.AtStart;
      ros.PageBreakAtEnd = page.AtEnd;
      ros.OverflowName = toc.OverflowName ?? string.Empty;
      // A zero height becomes a Length built from a null string.
      ros.FixedHeight = (toc.FixedHeight.IsZero ? (Length)(string)null : toc.FixedHeight);
      return ros;
    }

    public static Design.TableOfContents Convert(PageReportModel.TableOfContents toc)
    {
      Design.TableOfContents ros = new Design.TableOfContents();
      ReportConverter2.ConvertReportItem(ros, toc);
      Design.TableOfContentsLevel[] rosList = new Design.TableOfContentsLevel[toc.Levels.Count];
      for (int i = 0; i < rosList.Length; i++)
      {
        string bs = toc.Levels[i].Style.LabelExpression != null ? toc.Levels[i].Style.LabelExpression.ToString() : string.Empty;
        // "Inherit" counts as the full format, so both flags come back true.
        string bt = string.Equals(bs, "Inherit", StringComparison.OrdinalIgnoreCase) ? "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber" : bs;
        rosList[i] = new Design.TableOfContentsLevel
        {
          Type = "tableofcontentslevel",
          LevelName = toc.Levels[i].Name,
          DataElementName = toc.Levels[i].DataElementName,
          Style = toc.Levels[i].Style,
          DisplayFillCharacters = bt.Contains("Chr(9)"),
          DisplayPageNumber = bt.Contains("DocumentMap.PageNumber")
        };
      }
      ros.Levels = rosList;
      ros.PageBreak = ReportConverter2.ConvertPageBreak(toc.PageBreakAtStart, toc.PageBreakAtEnd);
      ros.OverflowName = toc.OverflowName;
      ros.FixedHeight = toc.FixedHeight;
      return ros;
    }
  }
}
