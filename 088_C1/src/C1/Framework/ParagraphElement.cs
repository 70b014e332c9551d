#region Using directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace C1.Framework
{
    /// <summary>
    /// Represents one paragraph of a rendered document comprised of lines of text, images and/or child panels.
    /// </summary>
    internal class ParagraphElement : BasePanel
    {
        internal class WrapTextElement : TextElement
        {
            private bool _wrappable = false;

            public WrapTextElement(Style style, string text, bool wrappable)
                : base(style, text)
            {
                _wrappable = wrappable;
                if (style != null && style.EnforceRtl)
                    RightToLeft = style.RightToLeft;
            }

            internal bool Wrappable { get { return _wrappable; } }
            public override void Layout(Graphics graphics)
            {
                if (IsDirty)
                {
                    if (AutoSize)
                    {
                        SetSize(MeasureText(graphics).Size);
                    }
                    SetDirty(false);
                }
            }

            internal virtual Rectangle MeasureText(Graphics graphics)
            {
                int dbcsCount = 0;
                // for DB character (such as Chinese) font.Size() counts space between bounds as well.
                // First we measure a text as is,
                Object value = GetValue();
                String text = value as String;
                if (text != null)
                {
                    for (int i = 0; i < text.Length; i++)
                    {
                        Char c = text[i];
                        if (IsBreakChar(c))
                            dbcsCount++;
                    }
                }

                Style style = Element.GetFontStyle(this);
                Rectangle rect = ContentBounds;
                rect.Size = Measure(style, graphics, value, AutoWidth ? -1 : rect.Width);

                // now we add padding
                if (AutoWidth && !style.FontPadding && style.TextDirection == TextDirection.Horizontal)
                {
                    if (dbcsCount > 0)
                    {
                        // the value that's returned by Measure is calculated in certain way.
                        // to achieve the most relevant observed results the following calculation is used.
                        // the coefficient 8 is also found empirically. it was tested that for different sources
                        // the difference is not less than 8.
                        rect.Width += style.Font.Height * dbcsCount / 8 / text.Length;
                    }
                    else
                    {
                        // add some padding for italic fonts, so chars like 'j' won't be clipped
                        // 12 is empirically estimated parameter
                        if (style.Font.Italic)
                            rect.Width += style.Font.Height / 12;
                    }
                }

                Style rs = RenderStyle;
                rect = rs.Inflate(rect);
                return rect;
            }
        }

        internal class RtlTextElement : TextElement
        {
            public RtlTextElement(Style style, string text) : base(style, text)
            {
                RightToLeft = true;
            }
        }

        internal const int UnsetWidth = 1000000;
        static string NonLineBreakPuncts = " -\n";
        /// <summary>
        /// Any of these characters at the start of the next fragment forbids a break after the
        /// current one, so closing marks and small kana stay on the previous line.
        /// </summary>
        static string NonNextLineStartPuncts = "!%),.:;>?]}¢¨°·ˇˉ―‖’”„‟†‡›℃∶、。〃〆〈《「『〕〗〞︵︹︽︿﹃﹘﹚﹜！＂％＇），．：；？］｀｜｝～·–— ’”•‥„‧ †╴ 、。〆〈《「『〕〞︰︱︲︳︵︷︹︻︽︿﹁﹃﹏﹐﹑﹒\uFE53﹔﹕﹖﹘﹚﹜！），．：；？］｜｝､)]｝〕〉》」』】〙〗〟’”｠»ヽヾーァィゥェォッャュョヮヵヶぁぃぅぇぉっゃゅょゎゕゖㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇺㇻㇼㇽㇾㇿ々〻‐゠–〜 ?!‼⁇⁈⁉・、:;,。.!%),.:;?]}¢°’”†‡℃〆〈《「『〕！％），．：；？］｝";
        /// <summary>
        /// No break is allowed after any of these characters, so opening brackets and currency
        /// signs stay with the text that follows them.
        /// </summary>
        static string NoSpacingWithNextLetterPuncts = "$(*,£¥·‘“〈《「『【〔〖〝﹗﹙﹛＄（．［｛￡￥([{£¥‘“‵々〇〉》」〔〝︴︶︸︺︼︾﹀﹂﹗﹙﹛（｛([｛〔〈《「『【〘〖〝‘“｟«—…‥〳〴〵漢字$([\\{£¥‘“々〇〉》」〔＄（［｛｠￥￦ #";

        bool _lastLineSoftBreak = false;
        HtmlStyleConverter.WordBreakMode _wordbreak;
        /// <summary>
        /// Initializes a new instance of the <c>ParagraphElement</c> class.
        /// </summary>
        /// <param name="style">Element style.</param>
        /// <param name="text">text content.</param>
        public ParagraphElement(Style style, string text)
        {
            Style = style;
            AddText(text);
        }

        /// <summary>
        /// Initializes a new instance of the <c>ParagraphElement</c> class.
        /// </summary>
        /// <param name="style">Element style.</param>
        public ParagraphElement(Style style) : this(style, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>ParagraphElement</c> class.
        /// </summary>
        /// <param name="text">Element text.</param>
        public ParagraphElement(string text) : this(null, text)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>ParagraphElement</c> class.
        /// </summary>
        public ParagraphElement() : this(null, null)
        {
        }

        internal HtmlStyleConverter.WordBreakMode WordBreakMode
        {
            get { return _wordbreak; }
            set { _wordbreak = value; }
        }

        internal bool TrailingWrappable
        {
            get { return _lastLineSoftBreak; }
            set { _lastLineSoftBreak = value; }
        }

        bool _breakIssued = false;
        int _textWidth = -1;
        internal int MaxChildWidth
        {
            get { return _textWidth; }
            set
            {
                if (_textWidth != value)
                {
                    _textWidth = value;
                }
            }
        }

        /// <summary>
        /// Adds one more chunk of text to content.
        /// </summary>
        /// <param name="text">Text.</param>
        public void AddText(string text)
        {
            AddText(text, null);
        }

        public void AddText(string text, Style s)
        {
            if (text == null || text.Length == 0)
                return;

            bool wordWrap = Style == null || Style.WordWrap;
            int start = 0;
            for (; ; )
            {
                int breakPos = GetBreakPosition(text, start, wordWrap, WordBreakMode);
                if (breakPos < 0)
                {
                    if (start < text.Length)
                    {
                        // The tail after the last break is the only fragment that takes the flag
                        // of the previous call; the flag is then cleared, so a following AddText
                        // starts unwrappable unless it set one itself.
                        AddTextElement(s, text.Substring(start), _lastLineSoftBreak);
                        _lastLineSoftBreak = false;
                    }
                    return;
                }

                // The break character stays at the end of the fragment before the break: with "ab
                // cd" and the space at index 2, the fragments are "ab " and "cd".
                AddTextElement(s, text.Substring(start, breakPos - start + 1), _lastLineSoftBreak);
                // Every fragment after the first break is marked wrappable, so layout may start a
                // new line in front of it.
                _lastLineSoftBreak = true;
                start = breakPos + 1;
            }
        }

        /// <summary>
        /// Override to implement different text creation (whole paragraph is dirty).
        /// </summary>
        /// <param name="style">Element style.</param>
        /// <param name="text">Element text content.</param>
        protected virtual void AddTextElement(Style style, string text, bool wrappable)
        {
            Children.Add(new WrapTextElement(style, text, wrappable));
        }

        private static int GetBreakPosition(string content, int start, bool wordWrap, HtmlStyleConverter.WordBreakMode wordBreak)
        {
            for (int i = start; i < content.Length; i++)
            {
                Char c = content[i];
                Char c1 = (i < content.Length - 1) ? content[i + 1] : '\0';

                // Space, hyphen and newline end a fragment whether or not word wrap is on.
                if (NonLineBreakPuncts.IndexOf(c) > -1)
                    return i;

                if (wordWrap)
                {
                    //hitted on westerner break chars
                    if (IsBreakChar(c) || IsBreakChar(c1))
                    {
                        //do not break before these char in chinese or japanise typeset:
                        // 1: non line break puncts
                        // and 2: winCharWritingMode.NoSpacingBetweenWithNextChar chars
                        if (wordBreak != HtmlStyleConverter.WordBreakMode.KeepAll && NoSpacingWithNextLetterPuncts.IndexOf(c) <= -1
                          && (c1 <= '\0' || NonNextLineStartPuncts.IndexOf(c1) <= -1))
                        {
                            return i;
                        }
                    }
                    else if (wordBreak == HtmlStyleConverter.WordBreakMode.BreakAll && !IsBreakCharEastAsia(c))
                    {
                        return i;
                    }
                }
            }
            // A result of -1 means the rest of the string from start has no break.
            return -1;
        }
        static bool IsBreakChar(char c)
        {
            // These ranges cover Hangul Jamo, the wide CJK, kana and Hangul syllable block,
            // compatibility ideographs, CJK compatibility forms and half- and full-width forms; a
            // break is allowed on either side of any of them.
            if ((c >= (char)0x1100 && c <= (char)0x11FF)
              || (c >= (char)0x2E80 && c <= (char)0xD7FF)
              || (c >= (char)0xF900 && c <= (char)0xFAFF)
              || (c >= (char)0xFE30 && c <= (char)0xFE4F)
              || (c >= (char)0xFF00 && c <= (char)0xFFEF))
            {
                return true;//japanise cjk
            }
            return false;
        }

        private static bool IsBreakCharEastAsia(char c)
        {
            // These ranges are Arabic letters and Arabic presentation forms; BreakAll never splits
            // after them, which keeps the letters joined.
            if ((c >= (char)0x600 && c <= (char)0x6FF)
              || (c >= (char)0x750 && c <= (char)0x77F)
              || (c >= (char)0xFB50 && c <= (char)0xFC3F)
              || (c >= (char)0xFE70 && c <= (char)0xFEFC))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Override to provide different wrapping for existing content.
        /// </summary>
        /// <param name="e">Element to test.</param>
        /// <param name="lineEnd">Last position on line.</param>
        /// <param name="width">Current element width.</param>
        /// <returns>True if element should move to new line.</returns>
        protected virtual bool BreakBefore(Element e, int lineEnd, int width)
        {
            if ((e.ForceLineBreak & Element.LineBreak.Before) != 0)
                return true;

            if (RenderStyle.WordWrap && lineEnd + e.Width > width)
            {
                _breakIssued = true;
                return true;
            }
            return false;
        }

        protected virtual bool BreakBeforeRtl(Element e, int lineStart, int start)
        {
            if ((e.ForceLineBreak & Element.LineBreak.Before) != 0)
                return true;

            if (RenderStyle.WordWrap && lineStart - e.Width < start)
            {
                _breakIssued = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Override to provide different wrapping after the element is laid out.
        /// </summary>
        /// <param name="e">Element to test.</param>
        /// <returns>True if element should move to new line.</returns>
        protected virtual bool BreakAfter(Element e)
        {
            return (e.ForceLineBreak & Element.LineBreak.After) != 0;
        }

        /// <summary>
        /// Override to define space between lines.
        /// </summary>
        /// <param name="above">Element above the space.</param>
        /// <param name="below">Element below the space.</param>
        /// <returns></returns>
        protected virtual int GetExtraSpacing(Element above, Element below)
        {
            return 0;
        }

        /// <summary>
        /// All layout, alignment and such occurs here.
        /// </summary>
        /// <param name="g">Graphics for calculations.</param>		
        public override void Layout(Graphics g)
        {
            if (!IsDirty)
                return;
            // Assumes AddText() has been called and the children represent
            // raw text elements.

            ElementList children = Children;

            // remove combined right-to-left text elements created by a previous layout
            for (int i = children.Count - 1; i >= 0; i--)
            {
                WrapTextElement e = children[i] as WrapTextElement;
                if (e != null)
                {
                    e.SetFlags(ElementFlags.Visible, true);
                    continue;
                }

                if (children[i] is RtlTextElement)
                {
                    children.RemoveAt(i);
                }
            }

            // An auto-width paragraph takes the content width of its parent, or UnsetWidth when
            // the parent has none yet; UnsetWidth later makes the size shrink to the longest line.
            if (AutoWidth)
            {
                int parentWidth = UnsetWidth;
                if (Parent != null && Parent.Width != UnsetWidth && Parent.ContentBounds.Width > 0)
                    parentWidth = Parent.ContentBounds.Width;
                SetWidth(parentWidth);
            }

            Rectangle r = ContentBounds;
            Point loc = r.Location;
            int maxAbove = 0;
            int maxBelow = 0;
            Size sz = new Size(r.Width, 0);

            // keep list of indices, so we can align each line at the end
            List<int> lines = new List<int>();
            lines.Add(0);
            bool forcedLineBreak = false;
            bool lineEmpty = true;

            int lastBreakWrapPos = -1;
            int lastBreakLocX = -1, lastBreakMaxWidth = -1, lastBreakMaxAbove = -1, lastBreakMaxDown = -1;

            // layout and move children, create lines

            if (!RightToLeft)
            {
                loc.X += RenderStyle.Indent;

                int width = r.X;
                for (int i = 0; i < children.Count; i++)
                {
                    Element e = children[i];
                    WrapTextElement txtFragment = e as WrapTextElement;
                    if (!e.Visible)
                        continue;

                    if (e.IsDirty)
                    {
                        e.Layout(g);
                        _textWidth = Math.Max(_textWidth, e.Bounds.Width);
                    }

                    _breakIssued = false;
                    if (forcedLineBreak || !lineEmpty && BreakBefore(e, loc.X, r.Right))
                    {
                        // A width break landing inside a word (the fragment is not wrappable)
                        // rolls back to the last wrappable fragment on the line and starts the new
                        // line there. The loop then carries on from that fragment, so it and those
                        // after it are placed again.
                        if (_breakIssued && txtFragment != null && !txtFragment.Wrappable
                          && lastBreakWrapPos > 0)
                        {
                            //roll back
                            i = lastBreakWrapPos;//link 2 lines

                            loc.X = lastBreakLocX;
                            width = lastBreakMaxWidth;

                            maxAbove = lastBreakMaxAbove;
                            maxBelow = lastBreakMaxDown;

                            e = children[i];

                        }
                        // add new line
                        loc.X = r.Left;
                        loc.Y += maxAbove + maxBelow;
                        // The element before the break is the one above, and the one starting the
                        // new line is below it.
                        loc.Y += GetExtraSpacing(GetNextVisibleElement(i), e);//the space between the next line
                        lineEmpty = true;
                        maxAbove = maxBelow = 0;
                        //turn off wrap
                        lastBreakWrapPos = -1;
                        lines.Add(i);
                    }
                    else if (!lineEmpty && txtFragment != null && txtFragment.Wrappable)
                    {
                        //turn on wrap
                        lastBreakWrapPos = i;
                        lastBreakLocX = loc.X;
                        lastBreakMaxWidth = width;
                        lastBreakMaxAbove = maxAbove;
                        lastBreakMaxDown = maxBelow;
                    }
                    // Zero-size children take no position and leave the line empty, so a break
                    // right after them does not give a blank line.
                    if (e.Width > 0 || e.Height > 0)
                    {
                        lineEmpty = false;
                        e.Location = loc;
                        loc.X += e.Width;
                        width = Math.Max(width, loc.X);
                        int e_below = e.LineDescent;
                        maxAbove = Math.Max(maxAbove, e.Height - e_below);
                        maxBelow = Math.Max(maxBelow, e_below);
                    }
                    forcedLineBreak = BreakAfter(e);
                }

                // remove last empty line
                if (lineEmpty)
                    lines.RemoveAt(lines.Count - 1);

                // Only an unset width shrinks to the widest line; a set width keeps the full
                // content width.
                if (Width == UnsetWidth)
                    sz.Width = width - r.X;
            }
            else
            {
                // In RTL the Indent is taken from the right edge, and each element is placed by
                // moving loc.X left by its width before it is set.
                loc.X += (r.Width - RenderStyle.Indent);

                int width = r.Right;

                Element lastTxtElement = null;
                for (int i = 0; i < children.Count; i++)
                {
                    Element e = children[i];
                    WrapTextElement txtFragment = e as WrapTextElement;

                    if (!e.Visible)
                        continue;

                    if (e.IsDirty)
                        e.Layout(g);

                    _breakIssued = false;
                    // BreakBeforeRtl breaks once the element would cross the left content edge
                    // r.X.
                    if (forcedLineBreak || !lineEmpty && BreakBeforeRtl(e, loc.X, r.X))
                    {
                        if (_breakIssued && txtFragment != null && !txtFragment.Wrappable
                          && lastBreakWrapPos > 0)
                        {
                            //roll back
                            i = lastBreakWrapPos;//link 2 lines
                            loc.X = lastBreakLocX;
                            width = lastBreakMaxWidth;

                            maxAbove = lastBreakMaxAbove;
                            maxBelow = lastBreakMaxDown;

                            e = children[i];
                        }

                        // add new line
                        loc.X = r.Right;
                        loc.Y += maxAbove + maxBelow;
                        loc.Y += GetExtraSpacing(GetNextVisibleElement(i), e);//the space between the next line
                        lineEmpty = true;
                        maxAbove = maxBelow = 0;

                        //turn off wrap
                        lastBreakWrapPos = -1;
                        lines.Add(i);
                    }
                    else if (!lineEmpty && txtFragment != null && txtFragment.Wrappable)
                    {
                        //turn on wrap
                        lastBreakWrapPos = i;
                        lastBreakLocX = loc.X;
                        lastBreakMaxWidth = width;
                        lastBreakMaxAbove = maxAbove;
                        lastBreakMaxDown = maxBelow;
                    }

                    if (e.Width > 0 || e.Height > 0)
                    {
                        lineEmpty = false;
                        loc.X -= e.Width;
                        e.Location = loc;

                        width = Math.Min(width, loc.X);
                        if (txtFragment != null)
                            lastTxtElement = e;

                        int e_below = e.LineDescent;
                        maxAbove = Math.Max(maxAbove, e.Height - e_below);
                        maxBelow = Math.Max(maxBelow, e_below);
                    }
                    forcedLineBreak = BreakAfter(e);
                }

                // remove last empty line
                if (lineEmpty)
                    lines.RemoveAt(lines.Count - 1);

                if (Width == UnsetWidth)
                {
                    // in RTL "sz.Width" keeps the width of the longest line,
                    // and "width - r.Right" represent the offset of the line that is shorter than others
                    int repair = sz.Width - r.Right + width;
                    sz.Width -= repair;

                    // repair offsets
                    foreach (Element e in children)
                    {
                        if (e.Visible)
                        {
                            loc = e.Location;
                            loc.X -= repair;
                            e.Location = loc;
                        }
                    }
                }

                // RTL fragments of one line with the same style and hit testing are joined into
                // one RtlTextElement so the text is shaped as a whole. The fragments are hidden
                // and the combined element takes the union of their bounds.
                if (lastTxtElement != null)
                {
                    System.Text.StringBuilder line = new System.Text.StringBuilder();
                    int lineNo = 0;
                    int i = 0;
                    while (lineNo < lines.Count)
                    {
                        lineNo++;
                        // find the end of a line
                        int lineEnd = lineNo < lines.Count ? lines[lineNo] : children.Count;

                        // skip to the first text element on the line
                        while (i < lineEnd && !(children[i] is WrapTextElement))
                            i++;

                        while (i < lineEnd)
                        {
                            int startOfGroup = i;
                            Element child = children[i];
                            Style style = child.Style;
                            bool hitTestable = child.HitTestable;
                            int groupSize = 1;
                            // find out how many are the same style
                            i++;
                            for (; i < lineEnd; i++)
                            {
                                child = children[i];

                                WrapTextElement childTxtFragment = child as WrapTextElement;
                                if (childTxtFragment != null)
                                {
                                    if (style != child.Style || hitTestable != child.HitTestable)
                                        break;

                                    groupSize++;
                                }
                                else if (child.Visible || child is C1.Framework.Html.HyperlinkElement)
                                {
                                    // If hyperlink spans to multiple lines the first WrapTextElement will have Visible == false,
                                    // we also want to have underline in that case. We can't easily control this in the ParagraphElement
                                    // because elements in the hyperlink are not wrapped in a ParagraphElement.
                                    break;
                                }
                            }

                            // add text elements 
                            Rectangle groupRect = Rectangle.Empty;
                            line.Length = 0;

                            if (groupSize > 1)
                            {
                                // make groupSize-1 elements invisible and combine their text into the first one
                                for (int j = startOfGroup; j < i; j++)
                                {
                                    WrapTextElement txtFragment = children[j] as WrapTextElement;
                                    if (txtFragment != null)
                                    {
                                        line.Append(txtFragment.Text);

                                        // ignore zero-size elements when calculating aggregated rectangle
                                        if (txtFragment.Width > 0)
                                        {
                                            if (groupRect.Width > 0)
                                                groupRect = Rectangle.Union(groupRect, txtFragment.Bounds);
                                            else
                                                groupRect = txtFragment.Bounds;
                                        }
                                        txtFragment.SetFlags(ElementFlags.Visible, false);
                                    }
                                }
                            }
                            // add line
                            if (line.Length > 0)
                            {
                                RtlTextElement text2 = CreateRtlElement(style, line.ToString());
                                text2.HitTestable = hitTestable;
                                // Putting the combined element in moves every later child up by
                                // one, so the end of this line and the starts of the later lines
                                // go up by one too.
                                children.Insert(i, text2);
                                text2.Layout(g);
                                // Bounds are set after Layout so the element keeps the place of
                                // the fragments it replaces, not its measured size.
                                text2.Bounds = groupRect;

                                lineEnd++;
                                for (int j = lineNo; j < lines.Count; j++)
                                    lines[j] += 1;

                                i++;
                            }

                            // skip to the next text element on the line
                            while (i < lineEnd && !(children[i] is WrapTextElement))
                                i++;
                        }
                    }
                }
            }

            sz.Height = loc.Y + maxAbove + maxBelow - r.Y;

            // called to align children horizontally as well
            SizeToContent(g, true, sz);

            // other than standard alignment
            int offset = Width - loc.X;
            int maxPos = 0;
            for (int i = 0; i < children.Count; i++)
            {
                Element element = children[i];

                if (element.Style != null && lines.Count == 1 && offset > 0 && element.Style.HorizontalAlignment == Alignment.Far)
                {
                    for (int j = i; j < children.Count; j++)
                    {
                        if (children[j].Left + offset > maxPos)
                            children[j].Left += offset;
                    }
                    offset = 0;
                }

                // make lines fill their own height
                if (Style != null && Style.DisplayBlock)
                {
                    element.Bounds = new Rectangle(element.Bounds.X, element.Bounds.Y, element.Bounds.Width, maxAbove);
                }

                maxPos = Math.Max(maxPos, element.Left);
            }

            // align on line-by-line basis first
            if (lines.Count > 0)
                AlignLines(lines);

            SetDirty(false);
        }

        private Element GetNextVisibleElement(int curIndex)
        {
            int i = curIndex - 1;
            ElementList children = Children;
            for (; i >= 0; i--)
            {
                // Elements that are hidden or have no width are skipped, so the element above a
                // gap is the last one that really shows.
                if (children[i].Visible && children[i].Width != 0)
                    break;
            }

            if (i >= 0)
                return children[i];

            return null;
        }

        private void AlignLines(List<int> lineStarts)
        {
            Rectangle r = ContentBounds;
            Style s = RenderStyle;
            Alignment ha = s.HorizontalAlignment;
            if (ha != Alignment.Near && ha != Alignment.Default)
            {
                // Spread alignment of RTL paragraphs is skipped, and for Spread the last line is
                // never justified.
                if (ha != Alignment.Spread || !RightToLeft)
                {
                    // align horizontally rest of the lines
                    int n = (ha == Alignment.Spread) ? lineStarts.Count - 1 : lineStarts.Count;
                    for (int i = 0; i < n; i++)
                    {
                        int start = (int)lineStarts[i];
                        int end = (i + 1 < lineStarts.Count) ? (int)lineStarts[i + 1] : Children.Count;

                        if (ha == Alignment.Spread && (Children[end - 1].ForceLineBreak & Element.LineBreak.After) != 0)
                            // justifying a line that ends with a forced break is not natural (by standard)
                            continue;

                        AlignHorizontally(r, ha, start, end - start);
                    }
                }
            }

            // align each line on its baseline and balance height if necessary
            for (int i = 0; i < lineStarts.Count; i++)
            {
                int start = (int)lineStarts[i];
                int count = (i + 1 < lineStarts.Count) ? ((int)lineStarts[i + 1]) - start : Children.Count - start;

                AlignLine(start, count);
            }

            // align vertically each line left first (we already have it aligned)
            if (s.VerticalAlignment != Alignment.Default && s.VerticalAlignment != Alignment.Near)
                AlignVertically(r, s.VerticalAlignment, lineStarts);
        }

        private void AlignLine(int lineStart, int lineCount)
        {
            int maxAbove = 0;
            for (int i = lineStart; i < lineStart + lineCount; i++)
            {
                Element e = Children[i];
                // Height minus descent is the part above the baseline; every element is moved down
                // so its baseline meets the tallest one.
                maxAbove = Math.Max(maxAbove, e.Height - e.LineDescent);
            }
            for (int i = lineStart; i < lineStart + lineCount; i++)
            {
                Element e = Children[i];
                int below = e.Height - e.LineDescent;
                e.Offset(0, maxAbove - below);
            }
        }

        private void AlignVertically(Rectangle r, Alignment valign, List<int> lineStarts)
        {
            int by = 0;
            for (int i = (int)lineStarts[lineStarts.Count - 1]; i < Children.Count; i++)
            {
                by = Math.Max(by, Children[i].Bounds.Bottom);
            }
            // The free space is measured below the last line; when the content fills the box or
            // overflows it, nothing moves.
            int diff = r.Bottom - by;
            if (diff <= 0)
                return;

            switch (valign)
            {
                case Alignment.Far:
                    Children.Offset(0, diff);
                    break;
                case Alignment.Center:
                    Children.Offset(0, diff / 2);
                    break;
                case Alignment.Spread:
                    for (int i = 0; i < lineStarts.Count; i++)
                    {
                        int start = (int)lineStarts[i];
                        int end = (i + 1 < lineStarts.Count) ? (int)lineStarts[i + 1] : Children.Count;

                        for (int j = start; j < end; j++)
                            Children[j].Offset(0, diff * i / Math.Max(1, lineStarts.Count - 1));
                    }
                    break;
            }
        }
        internal virtual RtlTextElement CreateRtlElement(Style style, string text)
        {
            return new RtlTextElement(style, text);
        }
    }
}
