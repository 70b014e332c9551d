/*
 * Builds an HTML-like markup string, with nested ul and ol lists, from paragraph and text run
 * settings. The markup pairs up when a caller runs StartBody once, then WriteParagraph,
 * WriteTextRun for each run and EndParagraph for each paragraph, and ends with EndBody. The text
 * collects in the public result builder. A stack of ListEntry values records each open list's
 * style and level, so WriteParagraph can open or close lists as level and style change and EndBody
 * can close the lists left open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Plain data for one paragraph: a ListLevel of 0 means the paragraph is not in a list, and
    /// ListStyle "Bulleted" or "Numbered" picks the list tag HtmlWriter opens.
    /// </summary>
    internal class ParagraphSettings
    {
        public Style Style;
        public int ListLevel;
        public string ListStyle;
        public Length Width;
        public Length LineHeight;
        public Length HangingIndent;
        public Length LeftIndent;
        public Length RightIndent;
        public Length SpaceBefore;
        public Length SpaceAfter;
        public List<TextRunSettings> TextRuns = new List<TextRunSettings>();
    }
    internal class TextRunSettings
    {
        public Style Style;
        public string Value;
        public string FieldName;
        public ExpressionInfo FieldExpression;

        /// <summary>
        /// Value stays as given unless it starts with "=" (leading whitespace ignored) and isConst
        /// is false. In that case the text is parsed as an expression and Value becomes a
        /// &lt;%name/%&gt; placeholder. A "=Fields" value keeps a passed label as its name. Any
        /// other expression is named "Expr" plus index, even when a label was passed.
        /// </summary>
        public TextRunSettings(string textrunValue, string label, bool isConst, int index)
        {
            this.Value = textrunValue;
            this.FieldName = label;
            if (textrunValue.Trim().StartsWith("="))
            {
                if (!isConst)
                {
                    this.FieldExpression = ExpressionInfo.Parse(textrunValue);
                    if (this.IsField(textrunValue))
                    {
                        // The name lies between the first "!" and the first ".", e.g.
                        // "=Fields!City.Value" gives num1 8 and num2 12, so the name is "City".
                        int num1 = textrunValue.IndexOf("!") + 1;
                        int num2 = textrunValue.IndexOf(".");
                        this.FieldName = this.FieldName ?? textrunValue.Substring(num1, num2 - num1);
                    }
                    else
                        this.FieldName = "Expr" + index.ToString();
                    this.Value = "<%" + this.FieldName + "/%>";
                }
            }
        }

        private bool IsField(string value)
        {
            return value.Trim().StartsWith("=Fields");
        }
    }
    /// <summary>
    /// One open list on HtmlWriter's stack: its style picks the closing tag, and Level is the
    /// paragraph level the list belongs to.
    /// </summary>
    internal struct ListEntry
    {
        public string Style;
        public int Level;
        public ListEntry(string style, int level) { Style = style; Level = level; }
    }
    internal class HtmlWriter
    {
        /// <summary>
        /// Public so that a caller can read the finished markup after EndBody.
        /// </summary>
        public StringBuilder result = new StringBuilder();
        /// <summary>
        /// Open lists, innermost on top. Each entry's Style is "Bulleted" or "Numbered", because
        /// StartList and the relabel in WriteParagraph push only those values.
        /// </summary>
        private Stack<ListEntry> _stack = new Stack<ListEntry>();

        /// <summary>
        /// Writes a padding declaration only for a non-empty padding value. A style with all four
        /// values empty still writes an empty style attribute.
        /// </summary>
        public void StartBody(Style style)
        {         
                result.Append("<Body ");
                StartASingleStyle();
                if (!string.IsNullOrEmpty((string)style.PaddingLeft))
                    result.Append("padding-left:" + (string)style.PaddingLeft + ";");
                if (!string.IsNullOrEmpty((string)style.PaddingRight))
                    result.Append("padding-right:" + (string)style.PaddingRight + ";");
                if (!string.IsNullOrEmpty((string)style.PaddingBottom))
                    result.Append("padding-bottom:" + (string)style.PaddingBottom + ";");
                if (!string.IsNullOrEmpty((string)style.PaddingTop))
                    result.Append("padding-top:" + (string)style.PaddingTop + ";");
                EndASingleStyle();
                result.Append(">");
        }

        /// <summary>
        /// Matches the open lists to the paragraph before writing its opening tag. With no list
        /// open, a level above 0 opens one. Otherwise lists deeper than the new level are closed. A
        /// deeper level then gets one new list per missing level. At the same depth, a change away
        /// from Bulleted or Numbered closes the current list and opens another.
        /// </summary>
        public void WriteParagraph(ParagraphSettings settings)
        {
             
                if (_stack.Count == 0 && settings.ListLevel > 0)
                    this.StartList(settings);
                else
                {
                    if (_stack.Count > 0)
                    {
                        // Closes one list per level above the new level. E.g. top level 3 and new
                        // level 1 close two lists, leaving the level 1 list open. A level 0
                        // paragraph closes down to no list at all.
                        for (int num = _stack.Peek().Level; settings.ListLevel < num; --num)
                            this.CloseList();
                        // A list paragraph whose only open list was deeper gets a new list of its
                        // own.
                        if (_stack.Count == 0 && settings.ListLevel > 0)
                            this.StartList(settings);
                    }
                    if (_stack.Count > 0 && settings.ListLevel > _stack.Peek().Level)
                    {
                        int num = _stack.Peek().Level;
                        // Opens one list for each missing level, e.g. from level 1 to 3 this opens
                        // two lists, each recording its own level.
                        do
                        {
                            int count = _stack.Count;
                            this.StartList(settings);
                            ++num;
                            // StartList records the paragraph's own level, so the fresh entry is
                            // popped and pushed back with the intermediate level. If StartList
                            // pushed nothing because the list style is not one it knows, nothing
                            // is relabeled.
                            if (_stack.Count > count)
                                _stack.Push(new ListEntry(_stack.Pop().Style, num));
                        }
                        while (settings.ListLevel > num);
                    }
                    else if (_stack.Count > 0 && (_stack.Peek().Style == "Bulleted" && settings.ListStyle != "Bulleted"))
                    {
                        // Replacing the list keeps each ul or ol to one list style at a given
                        // depth.
                        this.CloseList();
                        this.StartList(settings);
                    }
                    else if (_stack.Count > 0 && (_stack.Peek().Style == "Numbered" && settings.ListStyle != "Numbered"))
                    {
                        // An empty ListStyle also differs from "Numbered". Each paragraph with an
                        // empty list style therefore closes the current ol and opens its own
                        // unstyled ol.
                        this.CloseList();
                        this.StartList(settings);
                    }
                }
                // List paragraphs open an li around the div; EndParagraph decides the matching
                // close tags from the stack.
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
        /// Closes only the innermost list and does nothing when no list is open.
        /// </summary>
        public void CloseList()
        {
            if (_stack.Count == 0)
                return;
            if (_stack.Peek().Style == "Bulleted")
            {
                _stack.Pop();
                result.Append("\r\n</ul>");
            }
            else
            {
                if (!(_stack.Peek().Style == "Numbered"))
                    return;
                _stack.Pop();
                result.Append("\r\n</ol>");
            }
        }

        /// <summary>
        /// The pushed entry records the paragraph's level. An empty ListStyle with a level above 0
        /// opens an ol without markers but is tracked as "Numbered". Any other unknown style opens
        /// and pushes nothing.
        /// </summary>
        public void StartList(ParagraphSettings settings)
        {
          
            if (settings.ListStyle == "Bulleted")
            {
                result.Append("\r\n<ul>");
                _stack.Push(new ListEntry("Bulleted", settings.ListLevel));
            }
            if (settings.ListStyle == "Numbered")
            {
                result.Append("\r\n<ol>");
                _stack.Push(new ListEntry("Numbered", settings.ListLevel));
            }
            if (string.IsNullOrEmpty(settings.ListStyle) && settings.ListLevel > 0)
            {
                result.Append("\r\n<ol style=\"list-style-type: none\">");
                _stack.Push(new ListEntry("Numbered", settings.ListLevel));
            }
          
        }

        /// <summary>
        /// The li close depends on whether a list is still open, so this must run before the next
        /// WriteParagraph changes the stack.
        /// </summary>
        public void EndParagraph()
        {
          
                if (this._stack.Count > 0)
                    this.result.Append("\r\n</div>\r\n</li>");
                else
                    this.result.Append("\r\n</div>");
          
        }

        /// <summary>
        /// Left indent is written only when positive, and the other lengths whenever they are
        /// defined. HangingIndent becomes text-indent. settings.Style must be set, because
        /// TextAlign is read from it.
        /// </summary>
        public void WritePargraphStyle(ParagraphSettings settings)
        {
         
                StartASingleStyle();
                if (settings.LeftIndent.ToInches() > 0.00)
                    result.Append("padding-left:" + settings.LeftIndent.ToString() + ";");
                if (!settings.RightIndent.IsUndefined)
                    result.Append("padding-right:" + settings.RightIndent.ToString() + ";");
                if (!settings.SpaceBefore.IsUndefined)
                    StartCssProperties("margin-top", settings.SpaceBefore.ToString());
                if (!settings.SpaceAfter.IsUndefined)
                    StartCssProperties("margin-bottom", settings.SpaceAfter.ToString());
                if (!settings.LineHeight.IsUndefined)
                    StartCssProperties("line-height", settings.LineHeight.ToString());
                if (!settings.Style.TextAlign.IsInheritedValue())
                    StartCssProperties("text-align", (string)settings.Style.TextAlign);
                if (!settings.HangingIndent.IsUndefined)
                    result.Append("text-indent:" + settings.HangingIndent.ToString() + ";");
                EndASingleStyle();
          
        }

        /// <summary>
        /// A run with a null or empty Value writes nothing; otherwise Value is appended as is,
        /// placeholders included.
        /// </summary>
        public void WriteTextRun(TextRunSettings settings)
        {
          
                if (string.IsNullOrEmpty(settings.Value))
                    return;
                result.Append("\r\n<span ");
                StyleForWriteTextRun(settings);
                result.Append(">");
                result.Append(settings.Value);
                result.Append("</span>");
          
        }

        /// <summary>
        /// Leaves out the style attribute entirely when all six properties are inherited. Otherwise
        /// it writes only the properties that are not inherited.
        /// </summary>
        private void StyleForWriteTextRun(TextRunSettings setting)
        {
            if (setting.Style.Color.IsInheritedValue() && setting.Style.FontSize.IsInheritedValue() && setting.Style.FontStyle.IsInheritedValue() && (setting.Style.FontFamily.IsInheritedValue() && setting.Style.FontWeight.IsInheritedValue() && setting.Style.TextDecoration.IsInheritedValue()))
                return;
            this.StartASingleStyle();
            if (!setting.Style.Color.IsInheritedValue())
                this.result.Append("color:" + (string)setting.Style.Color + ";");
            if (!setting.Style.FontSize.IsInheritedValue())
                this.result.Append("font-size:" + (string)setting.Style.FontSize + ";");
            if (!setting.Style.FontFamily.IsInheritedValue())
                this.result.Append("font-family:" + (string)setting.Style.FontFamily + ";");
            if (!setting.Style.FontStyle.IsInheritedValue())
                this.result.Append("font-style:" + setting.Style.FontStyle.ToString().ToLower() + ";");
            if (!setting.Style.FontWeight.IsInheritedValue())
                this.result.Append("font-weight:" + setting.Style.FontWeight.ToString().ToLower() + ";");
            if (!setting.Style.TextDecoration.IsInheritedValue())
            {
                // After lowercasing, "linethrough" is rewritten to the CSS spelling
                // "line-through".
                string str = setting.Style.TextDecoration.ToString().ToLower().Replace("linethrough", "line-through");
                this.result.Append("text-decoration:" + str + ";");
            }
            this.EndASingleStyle();
        }

        private void StartASingleStyle()
        {
            result.Append("style=\"");
        }

        private void EndASingleStyle()
        {
            result.Append("\"");
        }

        private void StartCssProperties(string name, string value)
        {
            result.Append(name + ":" + value + ";");
        }

        /// <summary>
        /// Closes every list still open, innermost first, so the markup ends with matched list tags
        /// before Body closes.
        /// </summary>
        public void EndBody()
        {
            while (_stack.Count > 0)
            {
                ListEntry entry = _stack.Pop();
                if (entry.Style == "Bulleted")
                    result.Append("\r\n</ul>");
                if (entry.Style == "Numbered")
                    result.Append("\r\n</ol>");
            }
            result.Append("\r\n</Body>");

        }
    }
}
