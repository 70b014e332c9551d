/*
 * Builds an HTML fragment in one shared StringBuilder from Paragraph and TextRun objects, and
 * nests ul and ol lists according to each paragraph's list level. Callers run StartBody first,
 * then WriteParagraph, its WriteTextRun calls and EndParagraph for each paragraph, and EndBody
 * last. The stack of open lists is the state shared between these calls. WriteParagraph opens and
 * closes lists against it, EndParagraph uses it to decide whether an li must be closed, and
 * EndBody closes whatever lists are still open.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Import.Models;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Rdl.Import.Converters
{
	/* This class dedicated to create correct output HTML from Paragraph and TextRun semantics objects
	 * NOTE : This class always expect that all input is valid, all required corrections made
	 * earlier in semantic objects baked.
	 */
	internal struct ListInfo
	{
		/// <summary>
		/// Only "Bulleted" or "Numbered" is ever pushed, because a list with no style is recorded
		/// as "Numbered". Closing code therefore checks just these two values.
		/// </summary>
		public string Style;
		/// <summary>
		/// The nesting depth the list was opened for. It is compared with Paragraph.ListLevel to
		/// decide how many lists to close or open.
		/// </summary>
		public int Level;

		public ListInfo(string style, int level)
		{
			Style = style;
			Level = level;
		}
	}
	class HtmlWriter
	{
		public StringBuilder result = new StringBuilder();
		/// <summary>
		/// Open lists, with the innermost on top.
		/// </summary>
		Stack<ListInfo> listsStack = new Stack<ListInfo>();

		/// <summary>
		/// Each padding is written only when its string form is non-empty. The style attribute is
		/// always written, so a body with no padding gets style="".
		/// </summary>
		public void StartBody(Style style)
		{
			result.Append("<Body ");
			StartStyle();
			if (!string.IsNullOrEmpty((string)style.PaddingLeft))
			{
				result.Append("padding-left:" + (string)style.PaddingLeft + ";");
			}
			if (!string.IsNullOrEmpty((string)style.PaddingRight))
			{
				result.Append("padding-right:" + (string)style.PaddingRight + ";");
			}
			if (!string.IsNullOrEmpty((string)style.PaddingBottom))
			{
				result.Append("padding-bottom:" + (string)style.PaddingBottom + ";");
			}
			if (!string.IsNullOrEmpty((string)style.PaddingTop))
			{
				result.Append("padding-top:" + (string)style.PaddingTop + ";");
			}
			EndStyle();
			result.Append(">");
		}

		/// <summary>
		/// Brings the list stack in line with the paragraph before opening its element. It first
		/// closes lists deeper than the paragraph, then either opens one list per missing level or
		/// swaps the top list when its style differs.
		/// </summary>
		public void WriteParagraph(Paragraph settings)
		{
			if (listsStack.Count == 0 && settings.ListLevel > 0)
			{
				StartList(settings);
			}
			else
			{
				if (listsStack.Count > 0)
				{
					// Example: with lists open at levels 1, 2 and 3, a level 1 paragraph closes
					// the level 3 and level 2 lists and leaves level 1 open, while a level 0
					// paragraph closes all three.
					while (listsStack.Count > 0 && settings.ListLevel < listsStack.Peek().Level)
					{
						CloseList();
					}
					// A list paragraph whose only open list was deeper gets a new list of its own.
					if (listsStack.Count == 0 && settings.ListLevel > 0)
					{
						StartList(settings);
					}
				}
				if (listsStack.Count > 0 && settings.ListLevel > listsStack.Peek().Level)
				{
					// StartList pushes at the paragraph's own level, so each pushed entry is
					// relabelled with the intermediate level i. Example: top level 1 and paragraph
					// level 3 push level 2 and then level 3, which writes two nested list tags.
					int i = listsStack.Peek().Level;
					do
					{
						int count = listsStack.Count;
						StartList(settings);
						i++;
						// StartList pushes nothing when ListStyle is non-empty but unrecognised,
						// so an entry is relabelled only when one was pushed. i still advances in
						// that case, so the loop ends.
						if (listsStack.Count > count)
						{
							listsStack.Push(new ListInfo(listsStack.Pop().Style, i));
						}
					}
					while (settings.ListLevel > i);
				}
				else if (listsStack.Count > 0 && listsStack.Peek().Style == "Bulleted" && settings.ListStyle != "Bulleted")
				{
					// The paragraph is at the same level but has a different list style, so the
					// current list is closed and one of the paragraph's style is opened. An empty
					// ListStyle differs from both styles and opens an unstyled list.
					CloseList();
					StartList(settings);
				}
				else if (listsStack.Count > 0 && listsStack.Peek().Style == "Numbered" && settings.ListStyle != "Numbered")
				{
					CloseList();
					StartList(settings);
				}
			}
			// List paragraphs get an li around their div. EndParagraph closes both while any list
			// is open.
			if (settings.ListLevel > 0)
			{
				result.Append("\r\n<li>\r\n<div ");
				WritePargraphStyle(settings);
			}
			else
			{
				result.Append("\r\n<div ");
				WritePargraphStyle(settings);
			}
			result.Append(">");
		}

		/// <summary>
		/// Peek throws on an empty Stack, so callers check the stack count before calling.
		/// </summary>
		public void CloseList()
		{
			if (listsStack.Peek().Style == "Bulleted")
			{
				listsStack.Pop();
				result.Append("\r\n</ul>");
			}
			else if (listsStack.Peek().Style == "Numbered")
			{
				listsStack.Pop();
				result.Append("\r\n</ol>");
			}
		}

		public void StartList(Paragraph settings)
		{
			if (settings.ListStyle == "Bulleted")
			{
				result.Append("\r\n<ul>");
				listsStack.Push(new ListInfo("Bulleted", settings.ListLevel));
			}
			if (settings.ListStyle == "Numbered")
			{
				result.Append("\r\n<ol>");
				listsStack.Push(new ListInfo("Numbered", settings.ListLevel));
			}
			// A paragraph with a level but no style gets an ol with its markers hidden. It is
			// recorded as Numbered so that CloseList and EndBody emit the matching </ol>.
			if (string.IsNullOrEmpty(settings.ListStyle) && settings.ListLevel > 0)
			{
				result.Append("\r\n<ol style=\"list-style-type: none\">");
				listsStack.Push(new ListInfo("Numbered", settings.ListLevel));
			}
		}

		/// <summary>
		/// Relies on the list stack left by the matching WriteParagraph to choose whether an li
		/// must be closed along with the div.
		/// </summary>
		public void EndParagraph()
		{
			if (listsStack.Count > 0)
			{
				result.Append("\r\n</div>\r\n</li>");
			}
			else
			{
				result.Append("\r\n</div>");
			}
		}
		public void WritePargraphStyle(Paragraph settings)
		{
			StartStyle();
			
			// Left indent is written only when positive. The other lengths are written whenever
			// they are defined, including zero.
			if (settings.LeftIndent.ToInches() > 0)
			{
				result.Append("padding-left:" + settings.LeftIndent.ToString() + ";");
			}
			if (!settings.RightIndent.IsUndefined)
			{
				result.Append("padding-right:" + settings.RightIndent.ToString() + ";");
			}
			if (!settings.SpaceBefore.IsUndefined)
			{
				AppendStyle("margin-top", settings.SpaceBefore.ToString());
			}
			if (!settings.SpaceAfter.IsUndefined)
			{
				AppendStyle("margin-bottom", settings.SpaceAfter.ToString());
			}
			if (!settings.LineHeight.IsUndefined)
			{
				AppendStyle("line-height", settings.LineHeight.ToString());
			}
			if (!settings.Style.TextAlign.IsInheritedValue())
			{
				AppendStyle("text-align", (string)settings.Style.TextAlign);
			}
			if (!settings.HangingIndent.IsUndefined)
			{
				result.Append("text-indent:" + settings.HangingIndent.ToString() + ";");
			}
			EndStyle();
		}

		/// <summary>
		/// A null or empty run produces no span. The value is written verbatim, so placeholders
		/// such as &lt;%Name/%&gt; built by TextRun pass through unchanged.
		/// </summary>
		public void WriteTextRun(TextRun settings)
		{
			if (String.IsNullOrEmpty(settings.Value))
			{
				return;
			}
			result.Append("\r\n<span ");
			AppendTextStyle(settings);
			result.Append(">");
			result.Append(settings.Value);
			result.Append("</span>");
		}

		void AppendTextStyle(TextRun settings)
		{
			// When all six properties are inherited, no style attribute is written and the output
			// is a bare <span >.
			if (
				settings.Style.Color.IsInheritedValue() &&
				settings.Style.FontSize.IsInheritedValue() &&
				settings.Style.FontStyle.IsInheritedValue() &&
				settings.Style.FontFamily.IsInheritedValue() &&
				settings.Style.FontWeight.IsInheritedValue() &&
				settings.Style.TextDecoration.IsInheritedValue()
			)
			{
				return;
			}

			StartStyle();
			if (!settings.Style.Color.IsInheritedValue())
			{
				result.Append("color:" + (string)settings.Style.Color + ";");
			}
			if (!settings.Style.FontSize.IsInheritedValue())
			{
				result.Append("font-size:" + (string)settings.Style.FontSize + ";");
			}
			if (!settings.Style.FontFamily.IsInheritedValue())
			{
				result.Append("font-family:" + (string)settings.Style.FontFamily + ";");
			}
			if (!settings.Style.FontStyle.IsInheritedValue())
			{
				// The value's text form is lowercased, so for example Italic becomes italic.
				result.Append("font-style:" + settings.Style.FontStyle.ToString().ToLower() + ";");
			}
			if (!settings.Style.FontWeight.IsInheritedValue())
			{
				result.Append("font-weight:" + settings.Style.FontWeight.ToString().ToLower() + ";");
			}
			if (!settings.Style.TextDecoration.IsInheritedValue())
			{
				// Lowercasing turns LineThrough into linethrough, which is then rewritten as
				// line-through.
				var d = settings.Style.TextDecoration.ToString().ToLower().Replace("linethrough", "line-through");
				result.Append("text-decoration:" + d + ";");
			}
			EndStyle();
		}

		void StartStyle()
		{
			result.Append("style=\"");
		}
		void EndStyle()
		{
			result.Append("\"");
		}
		void AppendStyle(string name, string value)
		{
			result.Append(name + ":" + value + ";");
		}

		/// <summary>
		/// Closes the remaining lists innermost first so the nesting stays balanced, then closes
		/// the Body element that StartBody opened.
		/// </summary>
		public void EndBody()
		{
			while (listsStack.Count > 0)
			{
				ListInfo listInfo = listsStack.Pop();
				if (listInfo.Style == "Bulleted")
				{
					result.Append("\r\n</ul>");
				}
				if (listInfo.Style == "Numbered")
				{
					result.Append("\r\n</ol>");
				}
			}
			result.Append("\r\n</Body>");
		}
	}
}
