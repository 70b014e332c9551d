using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	[SuppressMessage("Microsoft.Usage", "CA1801")]
	internal static class TableOfContentsRenderer
	{
		internal static Grid Convert(ITocList reportItem)
		{
			LayoutItem item = new LayoutItem(reportItem);
			Grid grid = Grid.OneCell(reportItem, reportItem.Left, reportItem.Top, reportItem.Width, reportItem.Height);
			grid.Style = reportItem.Style;
			grid[0, 0].Item = item;
			grid.Left = reportItem.Left;
			grid.Bookmark = reportItem.Bookmark;
			grid.PageBreakBefore = reportItem.PageBreakAtStart;
			grid.PageBreakAfter = reportItem.PageBreakAtEnd;
			// The cell height is ignored so the list can run over more than the height set in the
			// report.
			grid.IgnoreHeight = true;
			return grid;
		}

		public static List<OpenXmlElement> Render(ILayoutItem item, DocxContext context)
		{
			IReportItem reportItem = ((LayoutItem)item).ReportItem;
			ITocList tocList = reportItem as ITocList;
			if (tocList == null)
			{
				throw new ArgumentException("ReportItem is not an ITocList");
			}

			// A MaxLevel of 0 means no limit was set, so the \o switch covers all nine heading
			// levels, e.g. "1-9".
			int maxLevel = reportItem.Style.MaxLevel != 0
							   ? reportItem.Style.MaxLevel
							   : 9; // Word supports 9 levels in TOC
			var firstParagraph = new Paragraph();
			var paragraphTarget = firstParagraph;
			var properties = new ParagraphProperties();
			var propertiesTarget = properties;
			// The first paragraph's tab stop always comes from Levels[0], whatever level the first
			// entry has; Levels must not be empty.
			propertiesTarget.Tabs = new Tabs(DocxTypes.GetTabStop(tocList.Levels[0].Style, reportItem.Width));
			paragraphTarget.ParagraphProperties = properties;

			var paragraph = firstParagraph; 

			var beginTarget = paragraph; 

			// appends an empty run with a fieldChar to act as the beginning of the table of contents
			beginTarget.AppendChild(new Run(
				new FieldChar
				{
					FieldCharType = FieldCharValues.Begin,
					Dirty = false
				}));
			
			var codeTarget = paragraph;
			var tocFieldCode = new FieldCode
			{
				Space = SpaceProcessingModeValues.Default,
				Text = $" TOC \\o \"1-{maxLevel}\" \\h \\z \\u " // specifies the fields for the table of contents
			};
			codeTarget.AppendChild(new Run(tocFieldCode));
			// appends another run containing a field to signal the "separator", which specifies where in the field the 'dynamic' content begins
			var separateTarget = paragraph;

			separateTarget.AppendChild(new Run(
				new FieldChar
				{
					FieldCharType = FieldCharValues.Separate
				}));

			var runList = new List<OpenXmlElement>();
			if (tocList.Contents.SelectMany(x => x.ReportItems).Any())
			{
				// Entries that are not ITextBox become null and would fail when read below.
				var result = tocList.Contents.SelectMany(x => x.ReportItems).Select(x => x as ITextBox).ToList();

				// The first entry goes into the paragraph that already holds the field begin, code
				// and separator, so the field result starts right after the separator instead of
				// in a paragraph of its own.
				int currentLevel = result[0].Level;
				var run = GenerateHyperLink(result[0]);
				paragraph.ParagraphProperties.ParagraphStyleId = new ParagraphStyleId { Val = GetTocStyleId(currentLevel, tocList.Levels.Count) };
				paragraph.AppendChild(run);

				for (int i = 1; i < result.Count; i++)
				{
					var style = GetTocStyle(tocList, result[i]);
					runList.Add(new Paragraph(GenerateHyperLink(result[i]))
					{
						ParagraphProperties = new  ParagraphProperties(
						new Tabs(DocxTypes.GetTabStop(style, reportItem.Width)))
						{
							ParagraphStyleId = new ParagraphStyleId
							{
								Val = GetTocStyleId(result[i].Level, tocList.Levels.Count)
							}
						}
					});
				}
			}
			var endChars = new[] { 
				new FieldChar { FieldCharType = FieldCharValues.End } 
			}; 
			var endRun = new Run(endChars);
			// if there are no runs, append to the paragraph directly
			if(runList.Count > 0)
			{
				// The field end must follow the last entry so every entry falls inside the field
				// result; with only one entry it closes the first paragraph instead.
				runList.Last().AppendChild(endRun);
			}
			else
			{
				paragraph.AppendChild(endRun);
			}
			
			var result1 = new List<OpenXmlElement>
			{
				paragraph
			};
			result1.AddRange(runList);
			return result1;
		}

		private static IStyle GetTocStyle(ITocList tocList, ITextBox textBox)
		{
			int currentLevel = textBox.Level;
			// Levels are 1-based; a level past the defined count uses the last defined style, e.g.
			// level 5 with 3 levels reads index 2. Level 0 or below gives a negative index and
			// throws.
			int index = currentLevel > tocList.Levels.Count ? tocList.Levels.Count - 1 : currentLevel - 1;
			return tocList.Levels[index].Style;
		}

		/// <summary>
		/// <para>Generates a hyperlink from a textBox.</para>
		/// </summary>
		/// <param name="textBox">A text box representing a toc entry.</param>
		/// <returns>A complete hyperlink containing TOC entry name and page number</returns>
		private static OpenXmlElement GenerateHyperLink(ITextBox textBox)
		{
			var hyperlink = new Hyperlink(new Run(new Text { Text = (string)textBox.Value }))
			{
				// Anchor must match the bookmark name used by PAGEREF so the link and the page
				// number point at the same place.
				History = true,
				Anchor = textBox.Action.BookmarkLink
			};
			// The licence banner gets no tab or page number, only its text in red.
			if (!textBox.IsLicenceBanner)
			{
				hyperlink.Append(
						new Run(new TabChar()),
						new Run(
						new FieldChar
						{
							FieldCharType = FieldCharValues.Begin
						}),
						new Run(
						new FieldCode
						{
							Space = SpaceProcessingModeValues.Preserve,
							Text = $" PAGEREF {textBox.Action.BookmarkLink} \\h " // references page with the specific bookmark link
						}),
						new Run(),
						new Run(
						new FieldChar
						{
							FieldCharType = FieldCharValues.Separate
						}),
						new Run(
						new Text
						{
							Text = "?"
						}),
						new Run(
						new FieldChar
						{
							FieldCharType = FieldCharValues.End
						})
					);
			}
			else
			{
				// The text run built in the constructor is the hyperlink's first child, so it
				// receives the colour.
				var run = hyperlink.ChildElements.First<Run>();
				var runProp = new RunProperties();
				var colorProp = new Color
				{
					Val = "FF0000"
				};
				runProp.Color = colorProp;
				run.RunProperties = runProp;
			}
			return hyperlink;
		}

		private static string GetTocStyleId(int level, int tocLevelsCount)
		{
			// levels beyond the defined TOC levels get the style of the last defined level
			return level <= tocLevelsCount ? $"TOC{level}" : $"TOC{tocLevelsCount}";
		}
	}
}
