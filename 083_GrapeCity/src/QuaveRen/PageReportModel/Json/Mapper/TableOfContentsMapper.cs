/*
 * Converts between the designer TableOfContents and the definition one, mainly by encoding each
 * level's two display flags into that level's label expression and decoding them back. Going to
 * the definition, the flags decide how much of the label, tab and page number expression is
 * written; coming back, the flags are recovered by searching the label text. Page breaks are split
 * into or joined from start and end flags, and a zero fixed height is stored as a null length.
 */
namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper
{
	using GrapeCity.QuaveRen.Extensibility.Definition.Components;

	/// <summary>
	/// Maps the TableOfContents report item of the Design namespace
	/// to the one of the report definition
	/// and vice versa.
	/// </summary>
	internal static class TableOfContentsMapper
	{
		public static TableOfContents Convert(Design.TableOfContents toc)
		{
			TableOfContents tocReport = new TableOfContents();
			MapHelper.ConvertReportItem(tocReport, toc);
			// A null Levels array yields zero levels, so the loop never indexes into null.
			TableOfContentsLevel[] levels = toc.Levels != null ? new TableOfContentsLevel[toc.Levels.Length] : new TableOfContentsLevel[] { };
			for (int i = 0; i < levels.Length; i++)
			{
				// Both flags default to true. For example, true and true give =DocumentMap.Label &
				// Chr(9) & DocumentMap.PageNumber, a false fill flag with page numbers drops the
				// Chr(9) part, and a false page number flag gives =DocumentMap.Label whatever the
				// fill flag is.
				bool displayFillCharacters = toc.Levels[i].DisplayFillCharacters ?? true;
				bool displayPageNumber = toc.Levels[i].DisplayPageNumber ?? true;
				string style = "=DocumentMap.Label" +
					(displayPageNumber ? (displayFillCharacters ? " & Chr(9)" : "") + " & DocumentMap.PageNumber" : "");

				levels[i] = new TableOfContentsLevel()
				{
					Name = toc.Levels[i].LevelName ?? "",
					DataElementName = toc.Levels[i].DataElementName ?? "",
					Style = toc.Levels[i].Style ?? new Style()
				};
				// The built expression replaces any label expression already present on the
				// level's style.
				levels[i].Style.LabelExpression = style;
			}

			// Clearing first leaves exactly the mapped levels in the collection.
			tocReport.Levels.Clear();
			tocReport.Levels.AddRange(levels);
			var pageBreak = MapHelper.ConvertPageBreak(toc.PageBreak ?? Defaults.PageBreak);
			tocReport.PageBreakAtStart = pageBreak.AtStart;
			tocReport.PageBreakAtEnd = pageBreak.AtEnd;
			tocReport.OverflowName = toc.OverflowName ?? string.Empty;
			// Length.Zero is written as a null length.
			tocReport.FixedHeight = toc.FixedHeight == Length.Zero ? (Length)(string)null : toc.FixedHeight;
			return tocReport;
		}

		public static Design.TableOfContents Convert(TableOfContents toc)
		{
			var design = new Design.TableOfContents();
			MapHelper.ConvertReportItem(design, toc);
			Design.TableOfContentsLevel[] levels = new Design.TableOfContentsLevel[toc.Levels.Count];
			for (int i = 0; i < levels.Length; ++i)
			{
				// A null label expression becomes an empty string, which makes both flags false
				// below.
				string label = toc.Levels[i].Style.LabelExpression != null ? toc.Levels[i].Style.LabelExpression.ToString() : string.Empty;

				// A label equal to Inherit in any letter case is read as the full tab and page
				// number form, so both flags come out true. Otherwise the flags follow the text;
				// for example, =DocumentMap.Label & DocumentMap.PageNumber gives a false fill flag
				// and a true page number flag.
				string style = toc.Levels[i].Style.LabelExpression != null && label.Equals("Inherit", System.StringComparison.OrdinalIgnoreCase) ?
					"=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber" : label;

				levels[i] = new Design.TableOfContentsLevel()
				{
					Type = "tableofcontentslevel",
					LevelName = toc.Levels[i].Name,
					DataElementName = toc.Levels[i].DataElementName,
					Style = toc.Levels[i].Style,
					DisplayFillCharacters = style.Contains("Chr(9)"),
					DisplayPageNumber = style.Contains("DocumentMap.PageNumber"),
				};
			}

			design.Levels = levels;
			design.PageBreak = MapHelper.ConvertPageBreak(toc.PageBreakAtStart, toc.PageBreakAtEnd);
			design.OverflowName = toc.OverflowName;
			design.FixedHeight = toc.FixedHeight;
			return design;
		}
	}
}
