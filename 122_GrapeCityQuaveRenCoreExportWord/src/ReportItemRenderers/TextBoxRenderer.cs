/*
 * Converts a text report item into a Word paragraph built with the OpenXml SDK. Render is the
 * entry point and works in a fixed order. AppendProperties first derives run and paragraph
 * formatting by comparing the item's own style with a stylesheet style. AppendText then fills the
 * paragraph with one run per text line, or with page-number fields. AppendAction wraps those runs
 * in a HYPERLINK field, and bookmarks are appended last. For grid items in Word 2007/2010
 * compatibility mode, PatchPaddings moves top and bottom spacing into separate spacer paragraphs,
 * so the result can hold up to three paragraphs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.Expressions;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	using GrapeCity.QuaveRen.Core.Export.Word.Extensions;

	internal static class TextBoxRenderer
	{
		#region Fields

		/// <summary>
		/// Instruction for the PAGE simple field; the MERGEFORMAT switch tells Word to keep the run
		/// formatting when the field result is updated.
		/// </summary>
		internal const string PageNumberInstruction = " PAGE   \\* MERGEFORMAT ";
		internal const string TotalPagesInstruction = " NUMPAGES   \\* MERGEFORMAT ";

		/// <summary>
		/// Alignment names are cached as strings because item styles expose TextAlign as a string
		/// and are compared by string equality below.
		/// </summary>
		private static readonly string TextAlignGeneral = TextAlign.General.ToString();
		private static readonly string TextAlignRight = TextAlign.Right.ToString();
		private static readonly string TextAlignLeft = TextAlign.Left.ToString();
		private static readonly string TextAlignJustify = TextAlign.Justify.ToString();

		#endregion

		#region Export

		/// <summary>
		/// The item must be a LayoutItem, or the cast throws, and its ReportItem must be an
		/// ITextItem, or ArgumentException is thrown. The returned list always starts with the text
		/// paragraph unless PatchPaddings puts a spacer before it. A null context skips patching.
		/// </summary>
		public static List<OpenXmlElement> Render(ILayoutItem item, DocxContext context)
		{
			var layoutItem = (LayoutItem)item;
			var reportItem = layoutItem.ReportItem;

			if (!(reportItem is ITextItem textItem))
			{
				throw new ArgumentException("ReportItem is not an ITextBox");
			}

			var paragraph = new Paragraph();
			var run = new Run();
			var text = new Text();

			// Order matters: AppendText clones run.RunProperties, which only AppendProperties
			// sets, and AppendAction needs the runs AppendText added so it can wrap them.
			AppendProperties(layoutItem, textItem, run, paragraph);
			AppendText(textItem, paragraph, text, run);
			AppendAction(layoutItem.GetAction(), paragraph);
			ReportItemBookmarkHelper.AppendBookmarks(reportItem.Bookmark, paragraph);

			// Anchor bookmarks are added in addition to the item's own Bookmark, so one paragraph
			// can carry both.
			if (reportItem is ITocAnchoredItem tocAnchoredItem)
				ReportItemBookmarkHelper.AppendBookmarks(tocAnchoredItem.Anchor, paragraph);

			var result = new List<OpenXmlElement> { paragraph };

			if (layoutItem.IsInGrid() && context != null)
			{
				// Patching applies only to grid items and only to these two compatibility
				// versions; other versions keep spacing and border space on the single paragraph.
				if (context.WordSettings.DocumentCompatibilityVersion == DocumentCompatibilityVersion.Word2007
				    || context.WordSettings.DocumentCompatibilityVersion == DocumentCompatibilityVersion.Word2010
				   )
				{
					PatchPaddings(result);
				}
			}

			return result;
		}

		/// <summary>
		/// Relies on GetParagraphProperties having set SpacingBetweenLines Before and After, which
		/// it always does ("0" or padding twips), so the parses below find numeric strings. Does
		/// nothing unless a top or bottom border exists.
		/// </summary>
		private static void PatchPaddings(List<OpenXmlElement> result)
		{
			var paragraph = (Paragraph)result[0];
			var paragraphBorders = paragraph.ParagraphProperties?.ParagraphBorders;
			if (paragraphBorders == null)
				return;

			var topBorder = paragraphBorders.GetFirstChild<TopBorder>();
			var bottomBorder = paragraphBorders.GetFirstChild<BottomBorder>();

			if (topBorder == null && bottomBorder == null)
				return;

			long valBefore = long.Parse(paragraph.ParagraphProperties.SpacingBetweenLines.Before);
			if (topBorder != null)
			{
				// Border Space is in points, so it is converted to twips before being added to the
				// spacing. Example: Before "100" and top Space 4 give 100 + 4 * TwipsPerPoint, and
				// Space becomes 0.
				valBefore += topBorder.Space * DocxConstants.TwipsPerPoint;
				topBorder.Space = 0U;
			}
			paragraph.ParagraphProperties.SpacingBetweenLines.Before = "0";

			long valAfter = long.Parse(paragraph.ParagraphProperties.SpacingBetweenLines.After);
			if (bottomBorder != null)
			{
				valAfter += bottomBorder.Space * DocxConstants.TwipsPerPoint;
				bottomBorder.Space = 0U;
			}
			paragraph.ParagraphProperties.SpacingBetweenLines.After = "0";

			// A spacer is created only for a positive total; when both spacing and border space
			// are zero, no paragraph is added on that side.
			if (valBefore > 0)
			{
				// The clone is taken after Space and Before/After were zeroed, so the spacer keeps
				// borders, shading and indentation but adds no spacing of its own; only its Line
				// value carries the moved amount.
				var beforeParagraph = new Paragraph()
				{
					ParagraphProperties = (ParagraphProperties)paragraph.ParagraphProperties.Clone(),
				};
				beforeParagraph.ParagraphProperties.SpacingBetweenLines.Line = valBefore.ToString(CultureInfo.InvariantCulture);
				result.Insert(0, beforeParagraph);
			}

			if (valAfter > 0)
			{
				var afterParagraph = new Paragraph()
				{
					ParagraphProperties = (ParagraphProperties)paragraph.ParagraphProperties.Clone(),
				};
				afterParagraph.ParagraphProperties.SpacingBetweenLines.Line = valAfter.ToString(CultureInfo.InvariantCulture);
				result.Add(afterParagraph);
			}
		}

		/// <summary>
		/// The stylesheet style comes from IStyleSheetService by StyleName, or a default style when
		/// the service is absent. IsApplyProperty writes a property only when it differs from that
		/// style if the item names a real style; without a style name, every property is written.
		/// </summary>
		private static void AppendProperties(LayoutItem item, ITextItem textItem, Run run, Paragraph paragraph)
		{
			Style style;

			if (item.ReportItem.GetService(typeof(IStyleSheetService)) is IStyleSheetService styleSheetService)
			{
				style = styleSheetService.GetStyle(textItem.StyleName);
			}
			else
			{
				style = Style.CreateDefaultStyle(false);
			}

			bool IsApplyProperty(Func<bool> f) => (!string.IsNullOrEmpty(textItem.StyleName) && textItem.StyleName != DocxConstants.EmptyStyleValue) ? f() : true;

			RunProperties runProperties = GetRunProperties(item.Style, style, IsApplyProperty);

			ParagraphProperties paragraphProperties = GetParagraphProperties(item, textItem, style, IsApplyProperty);
			// The paragraph mark gets a cloned copy of the run formatting, because an OpenXml
			// element can belong to only one parent.
			paragraphProperties.ParagraphMarkRunProperties = new ParagraphMarkRunProperties(runProperties.ChildElements.Select(x => (OpenXmlElement)x.Clone()));

			run.RunProperties = runProperties;
			paragraph.ParagraphProperties = paragraphProperties;
		}

		private static ParagraphProperties GetParagraphProperties(LayoutItem item, ITextItem textItem, Style style, Func<Func<bool>, bool> isApplyProperty)
		{
			var paragraphProperties = new ParagraphProperties();

			// Same condition as IsApplyProperty; a non-empty, non-placeholder style name also
			// makes the paragraph reference that style id.
			bool someStyle = (!string.IsNullOrEmpty(textItem.StyleName) && textItem.StyleName != DocxConstants.EmptyStyleValue);

			paragraphProperties.ParagraphStyleId = someStyle ? new ParagraphStyleId() { Val = textItem.StyleName } : null;

			if (item.Style.Direction == DocxConstants.RTL)
			{
				paragraphProperties.AppendChild(new BiDi());
			}

			// The outline level is written only when the item's heading level differs from the
			// style's. Numbering is added for any level above zero, with numbering id 1 and a
			// zero-based level, so heading 2 gives level 1.
			if (item.Style.HeadingLevel > 0)
			{
				if (item.Style.HeadingLevel != int.Parse(style.HeadingLevel.ToString()))
				{
					paragraphProperties.OutlineLevel = new OutlineLevel() { Val = item.Style.HeadingLevel - 1 };
				}
			}

			if (item.Style.HeadingLevel > 0)
			{
				paragraphProperties.NumberingProperties =
					new NumberingProperties(
						new NumberingLevelReference { Val = item.Style.HeadingLevel - 1 },
						new NumberingId { Val = 1 });
			}

			// True when the grandparent is a Grid built from a table or tablix; shading is omitted
			// in that case.
			bool isInTable =
				item.Parent?.Parent is Grid grid
				&& (grid.ReportItem is ITable || grid.ReportItem is ITablix);

			string textAlign;
			if (!isInTable)
			{
				if (someStyle || item.Style.HasBackground())
				{
					if (isApplyProperty(() => (item.Style.BackgroundColor != style.BackgroundColor.ToString())))
					{
						paragraphProperties.Shading =
							new Shading { Val = ShadingPatternValues.Clear, Fill = DocxTypes.HexColor(item.Style.BackgroundColor) };
					}
				}
			}

			textAlign = item.Style.TextAlign;

			// General alignment resolves by the value's runtime type: a boxed 42 or a DateTime
			// becomes Right, and a string becomes Left.
			if (textAlign == TextAlignGeneral)
			{
				textAlign = IsNumericOrDate(textItem.Value) ? TextAlignRight : TextAlignLeft;
			}

			if (isApplyProperty(() => (textAlign != style.TextAlign.ToString())))
			{
				paragraphProperties.Justification = new Justification() { Val = DocxTypes.GetJustification(textAlign) };
			}

			// When the resolved alignment is Justify and TextJustify differs from the style, the
			// TextJustify mapping replaces the justification set just above.
			if (isApplyProperty(() => (item.Style.TextJustify != style.TextJustify.ToString())))
			{
				if (textAlign == TextAlignJustify)
				{
					paragraphProperties.Justification = new Justification() { Val = DocxTypes.GetJustification(item.Style.TextJustify) };
				}
			}

			// Fixed twip minimums used for bordered sides. For positive indents, the indent is
			// raised to at least this value further down.
			float leftBorderOffset = item.Style.HasLeftBorder() ? 55 : 0;
			float rightBorderOffset = item.Style.HasRightBorder() ? 80 : 0;

			// The left indent sums text indent, border width, padding and offset, plus the item's
			// X position. The right indent is the gap from the item's right edge to the parent's
			// width. Example: parent 7200, Left 1440, Width 4320 twips gives 1440 on each side
			// before borders and padding.
			float indentLeft = item.Style.TextIndent.ToTwips();
			float indentRight = 0;

			if (item.Style.HasLeftBorder())
				indentLeft += item.Style.GetLeftBorderWidth().ToTwips();
			if (item.Style.HasRightBorder())
				indentRight += item.Style.GetRightBorderWidth().ToTwips();

			if (!item.Style.PaddingRight.IsZeroOrEmpty())
				indentRight += item.Style.PaddingRight.ToTwips() + leftBorderOffset;
			if (!item.Style.PaddingLeft.IsZeroOrEmpty())
				indentLeft += item.Style.PaddingLeft.ToTwips() + leftBorderOffset;

			if (item.Parent != null)
			{
				indentLeft += item.Left.ToTwips();
				indentRight += item.Parent.Width.ToTwips() - item.Left.ToTwips() - item.Width.ToTwips() + item.Style.GetActualSideBorderWidth().ToTwips();
			}

			if (indentLeft > 0)
			{
				indentLeft = Math.Max(indentLeft, leftBorderOffset);
			}

			if (indentRight > 0)
			{
				indentRight = Math.Max(indentRight, rightBorderOffset);
			}

			// With a named style, indentation is written even when both values are zero, so the
			// style's indentation is overridden. The cast to int truncates fractional twips.
			if (someStyle || indentLeft > 0 || indentRight > 0)
			{
				paragraphProperties.Indentation =
					new Indentation
					{
						Left = ((int)indentLeft).ToString(CultureInfo.InvariantCulture),
						Right = ((int)indentRight).ToString(CultureInfo.InvariantCulture)
					};
			}

			// Only NoWrap writes anything, namely WordWrap false; any other wrap mode leaves
			// wrapping to Word's default or the style.
			if (isApplyProperty(() => ((ExpressionInfo)item.Style.WrapMode != style.WrapMode)))
			{
				if (item.Style.WrapMode == WrapMode.NoWrap.ToString())
				{
					paragraphProperties.WordWrap = new WordWrap() { Val = false };
				}
			}

			// A positive LineSpacing gives an exact line height of font size plus spacing. Before
			// and After always start at "0", so later code and PatchPaddings can rely on them.
			paragraphProperties.SpacingBetweenLines =
				item.Style.LineSpacing.ToPoints() > 0
					? new SpacingBetweenLines
					{
						After = "0",
						Before = "0",
						Line =
							(item.Style.FontSize + item.Style.LineSpacing)
							.ToDocxTwips(),
						LineRule = new EnumValue<LineSpacingRuleValues>(LineSpacingRuleValues.Exact),
					}
					: new SpacingBetweenLines
					{
						After = "0",
						Before = "0"
					};

			AddBorders(someStyle, item.Style, style, paragraphProperties, isApplyProperty);

			/* Padding of Top / Bottom is affected by paragraph Spacing */

			if (!item.Style.HasTopBorder() && item.Style.PaddingTop > Length.Zero)
			{
				paragraphProperties.SpacingBetweenLines.Before = item.Style.PaddingTop.ToDocxTwips();
			}

			if (!item.Style.HasBottomBorder() && item.Style.PaddingBottom > Length.Zero)
			{
				paragraphProperties.SpacingBetweenLines.After = item.Style.PaddingBottom.ToDocxTwips();
			}

			return paragraphProperties;
		}

		/// <summary>
		/// Each side is emitted when it differs from the stylesheet style, or when there is no
		/// style, and when either a style is named or the item has a border there. With a named
		/// style, a side is written even when the item has no border on it. ParagraphBorders is set
		/// only when at least one side qualifies.
		/// </summary>
		private static void AddBorders(bool hasStyle, IStyle itemStyle, Style style, ParagraphProperties paragraphProperties, Func<Func<bool>, bool> isApplyProperty)
		{
			var borders = new List<OpenXmlElement>(4);

			if (isApplyProperty(() => (itemStyle.BottomBorderColor != style.BottomBorder.Color.ToString()
										|| itemStyle.BottomBorderStyle != style.BottomBorder.Style.ToString()
										|| itemStyle.BottomBorderWidth != (Length)style.BottomBorder.Width.ToString()
										)))
			{
				if (hasStyle || itemStyle.HasBottomBorder())
				{
					borders.Add(DocxTypes.InitBorder<BottomBorder>(itemStyle.GetBottomBorderStyle(),
										itemStyle.GetBottomBorderColor(), itemStyle.GetBottomBorderWidth(),
										itemStyle.PaddingBottom));
				}
			}

			if (isApplyProperty(() => (itemStyle.LeftBorderColor != style.LeftBorder.Color.ToString()
										|| itemStyle.LeftBorderStyle != style.LeftBorder.Style.ToString()
										|| itemStyle.LeftBorderWidth != (Length)style.LeftBorder.Width.ToString()
										)))
			{
				if (hasStyle || itemStyle.HasLeftBorder())
				{
					borders.Add(DocxTypes.InitBorder<LeftBorder>(itemStyle.GetLeftBorderStyle(),
										itemStyle.GetLeftBorderColor(), itemStyle.GetLeftBorderWidth(),
										itemStyle.PaddingLeft));
				}
			}

			if (isApplyProperty(() => (itemStyle.TopBorderColor != style.TopBorder.Color.ToString()
										|| itemStyle.TopBorderStyle != style.TopBorder.Style.ToString()
										|| itemStyle.TopBorderWidth != (Length)style.TopBorder.Width.ToString()
										)))
			{
				if (hasStyle || itemStyle.HasTopBorder())
				{
					borders.Add(DocxTypes.InitBorder<TopBorder>(itemStyle.GetTopBorderStyle(),
										itemStyle.GetTopBorderColor(), itemStyle.GetTopBorderWidth(),
										itemStyle.PaddingTop));
				}
			}

			if (isApplyProperty(() => (itemStyle.RightBorderColor != style.RightBorder.Color.ToString()
										|| itemStyle.RightBorderStyle != style.RightBorder.Style.ToString()
										|| itemStyle.RightBorderWidth != (Length)style.RightBorder.Width.ToString()
										)))
			{
				if (hasStyle || itemStyle.HasRightBorder())
				{
					borders.Add(DocxTypes.InitBorder<RightBorder>(itemStyle.GetRightBorderStyle(),
										itemStyle.GetRightBorderColor(), itemStyle.GetRightBorderWidth(),
										itemStyle.PaddingRight));
				}
			}

			if (borders.Count > 0)
			{
				paragraphProperties.ParagraphBorders =
					new ParagraphBorders(borders);
			}
		}

		/// <summary>
		/// Builds run formatting property by property under the same style-difference rule. When a
		/// value is not Bold, Italic or LineThrough, setting the element to null removes it rather
		/// than writing a false flag.
		/// </summary>
		private static RunProperties GetRunProperties(IStyle itemStyle, Style style, Func<Func<bool>, bool> isApplyProperty)
		{
			var runProperties = new RunProperties();

			if (isApplyProperty(() => (itemStyle.FontFamily != style.FontFamily.ToString())))
			{
				// The same family is applied to all four script slots, so East Asian,
				// complex-script and Latin text share one font.
				runProperties.RunFonts = new RunFonts()
				{
					Ascii = itemStyle.FontFamily,
					HighAnsi = itemStyle.FontFamily,
					ComplexScript = itemStyle.FontFamily,
					EastAsia = itemStyle.FontFamily,
					Hint = FontTypeHintValues.EastAsia
				};
			}

			if (isApplyProperty(() => (itemStyle.FontWeight != style.FontWeight.ToString())))
			{
				runProperties.Bold = itemStyle.FontWeight == "Bold" ? new Bold() : null;
			}

			if (isApplyProperty(() => (itemStyle.FontStyle != style.FontStyle.ToString())))
			{
				runProperties.Italic = itemStyle.FontStyle == "Italic" ? new Italic() : null;
			}

			if (isApplyProperty(() => (itemStyle.Color != style.Color.ToString())))
			{
				runProperties.Color = new Color() { Val = DocxTypes.HexColor(itemStyle.Color) };
			}

			if (isApplyProperty(() => (itemStyle.FontSize != (Length)style.FontSize.ToString())))
			{
				// Word measures font size in half-points: 12pt becomes 24, and an undefined size
				// falls back to 20, which is 10pt.
				int fontSize = itemStyle.FontSize.IsUndefined ? 20 : (int)(itemStyle.FontSize.ToPoints() * 2f); // *2 - half points

				runProperties.FontSize = new FontSize() { Val = fontSize.ToString(CultureInfo.InvariantCulture) };
			}

			if (isApplyProperty(() => (itemStyle.TextDecoration != style.TextDecoration.ToString())))
			{
				runProperties.Underline = ReportItemHelper.GetUnderline(itemStyle.TextDecoration);

				runProperties.Strike = itemStyle.TextDecoration == "LineThrough" ? new Strike() : null;
			}

			// Character spacing
			if (isApplyProperty(() => (itemStyle.CharacterSpacing != (Length)style.CharacterSpacing.ToString())))
			{
				int charSpacing = itemStyle.CharacterSpacing.ToTwipsInt();
				// A zero spacing removes the Spacing element instead of writing Val 0.
				runProperties.Spacing = charSpacing == 0 ? null : new Spacing { Val = charSpacing };
			}

			return runProperties;
		}

		/// <summary>
		/// Matches exact boxed types only; a numeric-looking string, a byte, sbyte or
		/// DateTimeOffset returns false, as does null.
		/// </summary>
		public static bool IsNumericOrDate(object value)
		{
			if (value == null)
				return false;

			return value is short
					|| value is int
					|| value is long
					|| value is decimal
					|| value is ushort
					|| value is uint
					|| value is ulong
					|| value is float
					|| value is double
					|| value is DateTime
					|| value is TimeSpan;
		}

		internal static string GetHyperlinkText(string hyperlink)
		{
			return "HYPERLINK \"" + hyperlink + "\"";
		}

		internal static string GetBookmarkLinkText(string bookmarkLink)
		{
			// The \l switch makes the HYPERLINK field target a bookmark inside the document rather
			// than an external address.
			return "HYPERLINK \\l \"" + bookmarkLink + "\"";
		}

		/// <summary>
		/// Builds a complex field: the begin, code and separate runs go before the first run, and
		/// the end run goes after the last child, so the existing text runs become the field
		/// result. Action types other than the two link kinds add nothing.
		/// </summary>
		private static void AppendAction(IAction action, Paragraph paragraph)
		{
			if (action != null)
			{
				string textField = null;
				if (action.ActionType == ActionType.GoToDocumentLocation)
				{
					textField = GetHyperlinkText(action.HyperLink);
				}

				if (action.ActionType == ActionType.GoToBookmarkLink)
				{
					textField = GetBookmarkLinkText(action.BookmarkLink);
				}

				if (action.ActionType == ActionType.GoToBookmarkLink || action.ActionType == ActionType.GoToDocumentLocation)
				{
					var r = new Run(new FieldChar { FieldCharType = FieldCharValues.Begin });

					var r2 = new Run(new FieldCode { Space = SpaceProcessingModeValues.Preserve, Text = textField });

					var r3 = new Run(new FieldChar { FieldCharType = FieldCharValues.Separate });

					var r4 = new Run(new FieldChar { FieldCharType = FieldCharValues.End });

					// InsertBeforeSelf returns the inserted element, so the chain yields begin,
					// code, separate, then the original first run. GetFirstChild<Run> skips
					// ParagraphProperties.
					paragraph.GetFirstChild<Run>().InsertBeforeSelf(r3).InsertBeforeSelf(r2).InsertBeforeSelf(r);
					paragraph.LastChild.InsertAfterSelf(r4);
				}
			}
		}
		/// <summary>
		/// If a text box expression mentions PageNumber or TotalPages, fields replace the plain
		/// text entirely. String values become one run per line with breaks between them. Any other
		/// value is written as one run using ContentValue.
		/// </summary>
		private static void AppendText(ITextItem textItem,
									   Paragraph paragraph,
									   Text text,
									   Run run)
		{
			if ((textItem is ITextBox textBox) && textBox.ValueExpression != null && IsSupportedExpression(textBox.ValueExpression))
			{
				ConvertExpressionsToWordFields(textBox, run.RunProperties, paragraph);
				return;
			}

			if (textItem.Value != null)
			{
				text.Text = textItem.Value as string ?? textItem.ContentValue;
			}

			if (textItem.Value is string stringValue)
			{
				// RemoveEmptyEntries drops blank lines: "a\n\nb" yields runs "a" and break+"b". A
				// "\r" before "\n" stays in the text.
				string[] strings = stringValue.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
				if (strings.Length == 0)
				{
					// An empty string still produces one empty run, so the paragraph always has a
					// Run for AppendAction to wrap.
					strings = new string[] { string.Empty };
				}
				for (int i = 0; i < strings.Length; i++)
				{
					Run r = new Run() { RunProperties = (RunProperties)run.RunProperties.Clone() };
					if (i > 0)
					{
						r.Append(new Break());
					}

					var t = new Text(strings[i]);
					// Preserve is needed so Word keeps leading or trailing spaces; for an empty
					// line, FirstOrDefault returns '\0', which is not whitespace.
					if (char.IsWhiteSpace(strings[i].FirstOrDefault()) || char.IsWhiteSpace(strings[i].LastOrDefault()))
					{
						t.Space = SpaceProcessingModeValues.Preserve;
					}

					r.Append(t);

					paragraph.AppendChild(r);
				}
			}
			else
			{
				run.AppendChild(text);

				paragraph.AppendChild(run);
			}
		}

		private static void ConvertExpressionsToWordFields(ITextBox textBox, RunProperties runProperties, Paragraph paragraph)
		{
			// Strips '=' from the ends, removes every quote and splits on '&'. Example: ="Page " &
			// Globals!PageNumber yields "Page  " and " Globals!PageNumber ". Literal pieces keep
			// their spaces and are written as preserved text.
			string[] valueExpressions = textBox.ValueExpression.Trim('=').Replace("\"", "").Split('&');

			foreach (string expression in valueExpressions)
			{
				if (IsSupportedValue(expression))
				{
					// With several pieces the field shows "?" as its cached result; with a single
					// piece it shows the evaluated textbox value.
					paragraph.AppendChild(GetFieldElements(valueExpressions.Length > 1 ? "?" : textBox.Value.ToString(), expression.Trim(), runProperties));
					continue;
				}

				paragraph.AppendChild(new Run(new Text(expression) { Space = new EnumValue<SpaceProcessingModeValues>(SpaceProcessingModeValues.Preserve) })
				{
					RunProperties = (RunProperties)runProperties.Clone()
				});
			}
		}

		/// <summary>
		/// True when any '&amp;'-separated piece ends with PageNumber or TotalPages after trimming;
		/// the splitting matches ConvertExpressionsToWordFields.
		/// </summary>
		private static bool IsSupportedExpression(string expression)
		{
			var expressions = expression.Trim('=').Replace("\"", "").Split('&');

			return expressions.Any(IsSupportedValue);
		}

		private static bool IsSupportedValue(string expression)
		{
			var e = expression.Trim();
			return e.EndsWith("PageNumber") || e.EndsWith("TotalPages");
		}

		/// <summary>
		/// Callers pass only pieces that pass IsSupportedValue, so the exception is reached only by
		/// direct misuse. The text value is used only for the PAGE field.
		/// </summary>
		private static OpenXmlElement GetFieldElements(string textval, string type, RunProperties runProperties)
		{
			if (type.EndsWith("PageNumber"))
			{
				return GetSimpleField(textval, runProperties, PageNumberInstruction);
			}
			else if (type.EndsWith("TotalPages"))
			{
				return TotalPagesField(runProperties);
			}

			throw new ArgumentException($"Expression of type {type} is not supported.");
		}

		private static SimpleField GetSimpleField(string textval, RunProperties runProperties, string instruction)
		{
			var textElement = new Text
			{
				Text = textval
			};

			var run = new Run(textElement)
			{
				RunProperties = (RunProperties)runProperties.Clone()
			};

			return new SimpleField(run) { Instruction = instruction };
		}

		/// <summary>
		/// Returns a single run holding nested fields that form the formula NUMPAGES + PAGEREF(the
		/// fixed bookmark name shown) - 1. Word evaluates it when fields are updated, and it
		/// carries no cached result text.
		/// </summary>
		private static OpenXmlElement TotalPagesField(RunProperties runProperties)
		{
			var r = new Run(new FieldChar { FieldCharType = FieldCharValues.Begin },
				new FieldCode { Space = SpaceProcessingModeValues.Preserve, Text = " = " },
				new FieldChar { FieldCharType = FieldCharValues.Begin },
				new FieldCode { Text = "NUMPAGES" },
				new FieldChar { FieldCharType = FieldCharValues.End },
				new FieldCode { Space = SpaceProcessingModeValues.Preserve, Text = " + " },
				new FieldChar { FieldCharType = FieldCharValues.Begin },
				new FieldCode { Text = "PAGEREF A4077B1411954AA08F418DC4532AB007" },
				new FieldChar { FieldCharType = FieldCharValues.Separate },
				new FieldChar { FieldCharType = FieldCharValues.End },
				new FieldCode { Space = SpaceProcessingModeValues.Preserve, Text = " - 1" },
				new FieldChar { FieldCharType = FieldCharValues.Separate },
				new FieldChar { FieldCharType = FieldCharValues.End });
			r.RunProperties = (RunProperties)runProperties.Clone();

			return r;
		}

		#endregion
	}
}
