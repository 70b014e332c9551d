/*
 * Wraps a tokenizer over the owner's HTML and a style converter seeded with the owner's Url and
 * Connected flag, and turns tags and attributes into Style objects. Read moves the tokenizer past
 * style, link, script, title, comment and meta tokens. Along the way it feeds embedded and linked
 * style sheets into the converter, so later ResolveStyle calls see the rules declared earlier in
 * the document. Callers such as HtmlElement.Parse loop until EndOfFile, inspect Tag, Text,
 * Attributes and the Is* tests, and call Read to move on. Width is used by Read for embedded
 * sheets and by percentage widths, so it should be set before the first Read.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

namespace C1.Framework.Html
{
    internal class HtmlParser
	{
        HtmlTokenizer _scanner;
        HtmlStyleConverter _styles;

        /// <summary>
        /// The owner's Html is read only here; changing owner.Html afterwards has no effect on this
        /// parser, which is why HtmlElement creates a new one for each parse.
        /// </summary>
        public HtmlParser(HtmlElement owner)
        {
            _styles = new HtmlStyleConverter(owner.Url, owner.Connected);
            _scanner = new HtmlTokenizer(owner.Html);
        }

        #region ** styling

        // inlinePropertyNames is a subset of inline attribute names that
        // apply to the styles that determine how the element is rendered.
        // (e.g. A <td> may have a bgcolor attribute).
        public Style ParseTagInlineStyle(Style baseStyle, Element baseElement, string[] inlineAtts)
        {
            Hashtable temp = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
            // These live across loop iterations: setMargin makes the four margin attributes apply
            // once, and hspace and vspace remember each other's value.
            bool setMargin = false;
            int hspace = 0, vspace = 0; ;
            foreach (string propertyName in inlineAtts)
            {
                // get the inline attribute named the same as the inlineStyle
                string inlineValue = this.Attributes[propertyName] as string;

                // border is weird, <table border> tho really we want
                // to get the table format style instead of style.border
                if (inlineValue == null && propertyName == "border" && this.Attributes.Contains(propertyName))
                {
                    inlineValue = "1";
                }

                // An attribute that is absent, or not a string, leaves inlineValue null and
                // contributes nothing to the result.
                if (inlineValue != null)
                {
                    switch (propertyName)
                    {
                        case "bgcolor":
                            temp[HtmlStyleConverter.HtmlStyleProperty.BackColor] = HtmlStyleConverter.ParseBrush(inlineValue);
                            break;
                            
                        case "align":
                            temp[HtmlStyleConverter.HtmlStyleProperty.TextAlign] = HtmlStyleConverter.ParseHorizontalAlignment(inlineValue);
                            break;
                            
                        case "border":
                            temp[HtmlStyleConverter.HtmlStyleProperty.Border] = new Thickness(HtmlStyleConverter.ParseLength(inlineValue));
                            break;
                            
                        case "bordercolor":
                            temp[HtmlStyleConverter.HtmlStyleProperty.BorderColor] = HtmlStyleConverter.ParseBrush(inlineValue);
                            break;
                            
                        case "width":
                            // An "auto" width leaves Width unset, so the base style's width stays
                            // in effect.
                            if (inlineValue == "auto")
                                break;

                            int percentageValue;
                            // Example: with "50%", a first ancestor of width 0 whose style has
                            // margins 5 and 5 and a border width of 1 adds an offset of 12; a
                            // grandparent of width 400 gives 400 − 12 = 388, and 388 × 50 / 100 =
                            // 194 pixels.
                            if (inlineValue.EndsWith("%") && Int32.TryParse(inlineValue.Split('%')[0], out percentageValue))
                            {
                                // compute pixel size from the nearest ancestor with a width
                                float parentWidth = Width;
                                int pixelOffset = 0;
                                // The walk starts at baseElement's parent and stops at the first
                                // ancestor with a positive width. If no ancestor qualifies, the
                                // parser's own Width is the basis, still minus every offset
                                // collected on the way.
                                for (Element p = baseElement; p.Parent != null; )
                                {
                                    p = p.Parent;
                                    if (p.Width > 0)
                                    {
                                        parentWidth = p.Width;
                                        break;
                                    }
                                    else if (p.Style != null)
                                    {
                                        pixelOffset += p.Style.Margins.Left + p.Style.Margins.Right + 2 * p.Style.Border.Width;
                                    }
                                }

                                parentWidth -= pixelOffset;
                                // If the offsets use up the whole width, no Width entry is stored
                                // for this attribute.
                                if (parentWidth > 0f)
                                    temp[HtmlStyleConverter.HtmlStyleProperty.Width] = (int)Math.Round((parentWidth * percentageValue / 100f));
                            }
                            else
                            {
                                temp[HtmlStyleConverter.HtmlStyleProperty.Width] = HtmlStyleConverter.ParseLength(inlineValue);
                            }
                            
                            break;
                        case "height":
                            temp[HtmlStyleConverter.HtmlStyleProperty.Height] = HtmlStyleConverter.ParseLength(inlineValue);
                            break;

                        case "rightmargin":
                        case "leftmargin":
                        case "topmargin":
                        case "bottommargin":
                            if (!setMargin) // do this only once since we're reading all four values
                            {
                                // ApplyBodyMargins reads all four margin attributes from
                                // Attributes itself and starts from the base style's padding, or
                                // from zero when there is no base style.
                                Thickness baseMargins = (baseStyle != null) ? baseStyle.Padding : new Thickness(0);
                                temp[HtmlStyleConverter.HtmlStyleProperty.Padding] = HtmlStyleConverter.ApplyBodyMargins(this.Attributes, baseMargins);
                                setMargin = true;
                            }
                            break;
                        // The Margin entry is rebuilt on each of hspace and vspace. With
                        // hspace="4" read before vspace="2", it is first (4,0,4,0) and then
                        // (4,2,4,2). The reverse order gives the same final value.
                        case "hspace":
                            hspace = HtmlStyleConverter.ParseLength(inlineValue);
                            temp[HtmlStyleConverter.HtmlStyleProperty.Margin] = new Thickness(hspace, vspace, hspace, vspace);
                            break;
                        case "vspace":
                            vspace = HtmlStyleConverter.ParseLength(inlineValue);
                            temp[HtmlStyleConverter.HtmlStyleProperty.Margin] = new Thickness(hspace, vspace, hspace, vspace);
                            break;
                        case "dir":
                            // The comparison ignores case; any value other than rtl or ltr leaves
                            // the direction unset.
                            if (inlineValue.ToLower() == "rtl")
                                temp[HtmlStyleConverter.HtmlStyleProperty.RightToLeft] = true;
                            else if (inlineValue.ToLower() == "ltr")
                                temp[HtmlStyleConverter.HtmlStyleProperty.RightToLeft] = false;
                            break;
                        default:
                            break;
                    }
                }
            }

            // When no listed attribute was recognized, the same baseStyle instance is returned and
            // nothing is cloned.
            return (temp.Count > 0) ? HtmlStyleConverter.CloneWithStyle(baseStyle, baseElement, temp) : baseStyle;
        }
        /// <summary>
        /// Resolves CSS for the tag at the current parser position.
        /// </summary>
        public Style ParseTagStyle(Style baseStyle, Element baseElement)
        {
            return ParseTagStyle(baseStyle, baseElement, Tag);
        }
        public Style ParseTagStyle(Style baseStyle, Element baseElement, string tag)
        {
            Hashtable temp;
            return ResolveStyle(baseStyle, baseElement, tag, out temp);
        }
        /// <summary>
        /// The out table is the merged set of properties that was applied. It is null when the
        /// display-block branch is taken, or when no rule or attribute matched.
        /// </summary>
        internal Style ResolveStyle(Style baseStyle, Element baseElement, string tag, out Hashtable temp)
        {
            // return default style for table child
            if (baseElement != null && baseElement.Style != null && baseElement.Style.DisplayBlock)
            {
                // For an element whose style is display-block, no selector or attribute of the
                // current tag is consulted. The result is a copy of that element's style with
                // border, back color and back image removed.
                Style style = baseElement.Style.Clone();
                style.Border = Thickness.Empty;
                style.BackColor = Color.Transparent;
                style.BackImage = null;
                temp = null;
                return style;
            }

            // get all base styles that apply to this tag
            temp = _styles.GetTagStyle(tag);

            // get all styles that apply to this tag
            if (baseElement != null && baseElement.Parent != null && baseElement.Parent.Style != null
                && !string.IsNullOrEmpty(baseElement.Parent.Style.Name))
            {
                // add style for named parent styles
                string parentTag = baseElement.Parent.Style.Name;
                // Looks up a descendant selector built from the parent's style name, e.g. parent
                // style "menu" and tag "a" give ".menu a".
                Hashtable itemp = _styles.GetTagStyle("." + parentTag + " " + tag);
                if (itemp != null && itemp.Count > 0)
                    temp = AddStyles(temp, itemp);
            }
            if (baseStyle != null && !string.IsNullOrEmpty(baseStyle.Name))
            {
                // Does the same for the base style's own name, so rules such as ".menu a" also
                // match when the name arrives through baseStyle instead of the parent.
                Hashtable itemp = _styles.GetTagStyle(string.Format(".{0} {1}", baseStyle.Name, tag));
                if (itemp != null && itemp.Count > 0)
                    temp = AddStyles(temp, itemp);
            }

            // get all styles that apply to the tags' 'class' attribute
            string classname = this.Attributes["class"] as string;
            if (!string.IsNullOrEmpty(classname))
            {
                // Class names are split on spaces, and empty pieces from repeated spaces are
                // skipped. Each ".name" rule is merged in order, so a later class overrides an
                // earlier one for the same property.
                foreach (string cname in classname.Split(' '))
                    if (!string.IsNullOrEmpty(cname))
                    {
                        Hashtable itemp = _styles.GetTagStyle("." + cname);
                        if (itemp != null && itemp.Count > 0)
                            temp = AddStyles(temp, itemp);
                    }
            }

            // get styles that apply to the element specified by the 'id' attribute
            string id = this.Attributes["id"] as string;
            if (id != null && id.Length > 0)
            {
                Hashtable itemp = _styles.GetTagStyle("#" + id);
                if (itemp != null && itemp.Count > 0)
                    temp = AddStyles(temp, itemp);
            }

            // get all inline styles specified by the tags' 'style' attribute
            string stylea = this.Attributes["style"] as string;
            if (stylea != null && stylea.Length > 0)
            {
                // The style attribute is merged last, so its properties override those from tag,
                // descendant, class and id rules.
                Hashtable itemp = HtmlStyleConverter.ParseInlineStyle(stylea, this.Width);
                if (itemp != null && itemp.Count > 0)
                    temp = AddStyles(temp, itemp);
            }
            

            // if we haven't found an 'official' style, we'll 'invent' one for the className
            if (temp == null && !string.IsNullOrEmpty(classname))
            {
                // Used only when nothing at all matched. Each pass replaces temp, so the table
                // kept is the one from the last class name.
                foreach (string cname in classname.Split(' '))
                    temp = _styles.FindTagStyle(baseElement, tag + "." + cname);
            }

            // Merged properties produce a new styled clone; otherwise a nameless base style is
            // copied when a class is present, so the name set below lands on a copy and not on the
            // style passed in.
            if (temp != null && temp.Count > 0)
                baseStyle = HtmlStyleConverter.CloneWithStyle(baseStyle, baseElement, temp);
            else if (baseStyle != null && string.IsNullOrEmpty(baseStyle.Name) && !string.IsNullOrEmpty(classname))
                baseStyle = baseStyle.Clone();

            // The whole class attribute, which may hold several space-separated names, becomes the
            // style name. Later ResolveStyle calls use it for descendant selectors.
            if (baseStyle != null && string.IsNullOrEmpty(baseStyle.Name) && !string.IsNullOrEmpty(classname))
                baseStyle.Name = classname;
            return baseStyle;
        }
        static Hashtable AddStyles(Hashtable baseTable, Hashtable addTable)
        {
            // Copies baseTable instead of writing into it, so the table passed in stays unchanged.
            // Entries from addTable overwrite matching keys: base {BackColor: red} plus
            // {BackColor: blue} gives blue.
            var temp = baseTable == null ? new Hashtable(StringComparer.InvariantCultureIgnoreCase) : (Hashtable)baseTable.Clone();
            foreach (HtmlStyleConverter.HtmlStyleProperty key in addTable.Keys)
            {
                temp[key] = addTable[key];
            }
            return temp;
        }

        /// <summary>
        /// Builds a style from the face, size and color attributes. It returns baseStyle unchanged
        /// only when all three are absent. A size that resolves to zero or less, or a color that
        /// parses to no brush, is left out.
        /// </summary>
        public Style GetFontStyle(Style baseStyle, Element baseElement)
        {
            string fontFace = this.Attributes["face"] as string;
            string fontSize = this.Attributes["size"] as string;
            string fontColor = this.Attributes["color"] as string;
            bool styleNotSpecified = (fontFace == null && fontSize == null && fontColor == null);
            if (styleNotSpecified)
            {
                return baseStyle;
            }

            Hashtable fontStyles = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
            if (fontFace != null && fontFace.Length > 0)
            {
                fontStyles.Add(HtmlStyleConverter.HtmlStyleProperty.FontFamily, HtmlStyleConverter.ParseFontFamily(fontFace));
            }
            if (fontSize != null && fontSize.Length > 0)
            {
                float size = HtmlStyleConverter.ResolveFontSize(fontSize, baseStyle, baseElement);
                if (size > 0)
                    fontStyles.Add(HtmlStyleConverter.HtmlStyleProperty.FontSize, size);
            }
            if (fontColor != null && fontColor.Length > 0)
            {
                Brush brush = HtmlStyleConverter.ParseBrush(fontColor);
                if (brush != null)
                    fontStyles.Add(HtmlStyleConverter.HtmlStyleProperty.ForeColor, brush);
            }
            return HtmlStyleConverter.CloneWithStyle(baseStyle, baseElement, fontStyles);
        }

        /// <summary>
        /// Returns one property of the stylesheet rule for the given selector, or null when there
        /// is no such rule or the rule lacks that property.
        /// </summary>
        internal object GetCssValue(string tag, HtmlStyleConverter.HtmlStyleProperty property)
        {
            Hashtable tagStyle = _styles.GetTagStyle(tag);
            if (tagStyle != null && tagStyle.ContainsKey(property))
                return tagStyle[property];
            return null;
        }

        #endregion

        #region ** object model
        //--------------------------------------------------------------------------
        // object model

        // status
        public bool IsSpanContent
        {
            // True for an empty tag name or a br, the tokens that can stand inside a run of inline
            // content.
            get { return Tag == string.Empty || Tag == "br"; }
        }
        public bool IsPreFormatted
        {
            get { return Tag == "pre"; }
        }
        public bool IsContent
        {
            get { return Tag == string.Empty || Tag == "hr" || Tag == "br"; }
        }
        public bool IsSpanStart
        {
            // The string arrays are cast to IList to get a case-sensitive IndexOf lookup of the
            // current tag.
            get { return ((IList)InlineSpanParser.InlineTags).IndexOf(Tag) > -1; }
        }
        public bool IsDivStart
        {
            get { return ((IList)HtmlDiv.BlockTags).IndexOf(Tag) > -1; }
        }
        public bool IsSpanEnd
        {
            // A closing tag such as "/b" has its slash removed before it is looked up in the
            // inline tag list.
            get { return Tag.StartsWith("/") && ((IList)InlineSpanParser.InlineTags).IndexOf(Tag.Substring(1)) > -1; }
        }
        public bool IsDivEnd
        {
            get { return Tag.StartsWith("/") && ((IList)HtmlDiv.BlockTags).IndexOf(Tag.Substring(1)) > -1; }
        }

        // navigation 
        public bool Read()
        {
            // read next tag
            if (!_scanner.Read())
                return false;

            // The next scanner token holds the sheet's text, which is parsed against Width.
            // Scanning then skips past the closing tag, and the recursive Read returns the first
            // token after it.
            if (_scanner.TagName == "style")
            {
                _scanner.Read();

                // parse embedded style sheet, remove
                _styles.ParseStyleSheet(_scanner.Text, Width);
                _scanner.SkipPast("/style");
                SkipWhitespace();
                return Read();
            }
            // Only links whose rel is stylesheet (in any case), and whose type is missing or
            // contains "css", are imported. In every case the link token itself is passed over by
            // the recursive Read.
            if (_scanner.TagName == "link")
            {
                string rel = this.Attributes["rel"] as string;
                if (rel != null && String.Compare(rel, "stylesheet", true) == 0)
                {
                    string type = this.Attributes["type"] as string;
                    if (type == null || type.ToLower().IndexOf("css") > -1)
                    {
                        string href = this.Attributes["href"] as string;
                        _styles.LoadImport(href);
                    }
                }
                return Read();
            }
            // The whole element, including its contents, is skipped, and reading goes on with the
            // next token.
            if (_scanner.TagName == "script" || _scanner.TagName == "title")
            {
                // skip script or title section
                _scanner.SkipElement();
                return Read();
            }
            // For comment and meta tokens, only the whitespace that follows is skipped before the
            // next Read.
            if (_scanner.TagName == "!--" || _scanner.TagName == "meta")
            {
                // skip comments or meta section
                _scanner.SkipWhitespace();
                return Read();
            }

            // The current token is one that callers should handle themselves.
            return true;
        }
        public string Tag
        {
            get { return _scanner.TagName; }
        }
        public Hashtable Attributes
        {
            get { return _scanner.Attributes; }
        }
        public string Text
        {
            get { return _scanner.Text; }
        }
        /// <summary>
        /// Passes the preformatted flag on, so callers decide whether whitespace in the text is
        /// kept.
        /// </summary>
        public string DecodeText(bool preformatted)
        {
            return _scanner.GetText(preformatted);
        }

        public int Position
        {
            get { return _scanner.Position; }
        }

        /// <summary>
        /// Layout width given by the owner; embedded style sheets, inline style attributes and
        /// percentage widths are resolved against it.
        /// </summary>
        public float Width { get; set; }

        #endregion
        //--------------------------------------------------------------------------

        #region ** navigation
        //------------------------------------------------
        // moving ahead

        public bool EndOfFile()
        {
            return _scanner.IsEnd();
        }
        public bool SkipTag()
        {
            return _scanner.SkipPast(null);
        }
        public bool SkipTag(string endTag)
        {
            return _scanner.SkipPast(endTag);
        }
        public bool SkipWhitespace()
        {
            // Nothing is skipped while the current tag is pre, so whitespace inside preformatted
            // content is kept.
            return !IsPreFormatted && _scanner.SkipWhitespace();
        }
        public void StartBlock(string blockType)
        {
        }
        public void FinishBlock(string blockType)
        {
        }
        #endregion
	}
}
