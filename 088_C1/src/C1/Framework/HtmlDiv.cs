namespace C1.Framework
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using C1.Win;
    using C1.Win.Util;
    using System.Xml;
    using System.Globalization;

    /// <summary>
    /// Helper methods for reading and writing values on <see cref="XmlNode"/> attributes.
    /// </summary>
    internal static class XmlUtil
    {
        /// <summary>
        /// Shared element returned for missing subnodes. Every reader then sees no attributes and
        /// returns its default. It is shared, so callers must not add to it.
        /// </summary>
        static XmlElement _emptyNode;
        /// <summary>One-time initialization.</summary>
        static XmlUtil()
        {
            XmlDocument doc = new XmlDocument();
            _emptyNode = doc.CreateElement("empty");
        }
        public static XmlElement EmptyNode
        {
            get { return _emptyNode; }
        }
        /// <summary>
        /// Gets specified <see cref="XmlNode"/> or an empty by default.
        /// This protects against failing on <see cref="XmlNode"/> subnodes.
        /// </summary>
        /// <param name="node">Source <see cref="XmlNode"/>.</param>
        /// <param name="subNodeName">Name of the subnode.</param>
        /// <returns>Specified subnode or an empty subnode if such is not found in the source.</returns>
        public static XmlNode GetSubNode(XmlNode node, string subNodeName)
        {
            XmlNode subNode = node.SelectSingleNode(subNodeName);
            if (subNode == null)
            {
                subNode = _emptyNode;
            }
            return subNode;
        }

        #region read

        /// <summary>Reads a boolean value from an XML node attribute.</summary>
        /// <param name="node">XML node to read from.</param>
        /// <param name="attName">Name of the XML attribute to read.</param>
        /// <param name="defVal">Default value to use in case the specified XML attribute is missing.</param>
        /// <returns>Boolean value read from the XML attribute or the default value.</returns>
        public static bool Read(XmlNode node, string attName, bool defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            if (att != null)
                return bool.Parse(att.Value);
            else
                return defVal;
        }
        /// <summary>Reads an decimal value from an XML node attribute.</summary>
        /// <param name="node">XML node to read from.</param>
        /// <param name="attName">Name of the XML attribute to read.</param>
        /// <param name="defVal">Default value to use in case the specified XML attribute is missing.</param>
        /// <returns>decimal value read from the XML attribute or the default value.</returns>
        public static decimal Read(XmlNode node, string attName, decimal defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            if (att != null)
                return decimal.Parse(att.Value);
            else
                return defVal;
        }
        /// <summary>Reads a double value from an XML node attribute.</summary>
        /// <param name="node">XML node to read from.</param>
        /// <param name="attName">Name of the XML attribute to read.</param>
        /// <param name="defVal">Default value to use in case the specified XML attribute is missing.</param>
        /// <returns>Double value read from the XML attribute or the default value.</returns>
        public static double Read(XmlNode node, string attName, double defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            if (att != null)
                return double.Parse(att.Value, CultureInfo.InvariantCulture);
            else
                return defVal;
        }
        /// <summary>Reads a float value from an XML node attribute.</summary>
        /// <param name="node">XML node to read from.</param>
        /// <param name="attName">Name of the XML attribute to read.</param>
        /// <param name="defVal">Default value to use in case the specified XML attribute is missing.</param>
        /// <returns>Float value read from the XML attribute or the default value.</returns>
        public static float Read(XmlNode node, string attName, float defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            if (att != null)
                return float.Parse(att.Value, CultureInfo.InvariantCulture);
            else
                return defVal;
        }
        /// <summary>Reads an integer value from an XML node attribute.</summary>
        /// <param name="node">XML node to read from.</param>
        /// <param name="attName">Name of the XML attribute to read.</param>
        /// <param name="defVal">Default value to use in case the specified XML attribute is missing.</param>
        /// <returns>Integer value read from the XML attribute or the default value.</returns>
        public static int Read(XmlNode node, string attName, int defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            if (att != null)
                return int.Parse(att.Value, CultureInfo.InvariantCulture);
            else
                return defVal;
        }
        /// <summary>Reads a string value from an XML node attribute.</summary>
        /// <param name="node">XML node to read from.</param>
        /// <param name="attName">Name of the XML attribute to read.</param>
        /// <param name="defVal">Default value to use in case the specified XML attribute is missing.</param>
        /// <returns>String value read from the XML attribute or the default value.</returns>
        public static string Read(XmlNode node, string attName, string defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            if (att != null)
                return att.Value;
            else
                return defVal;
        }
        /// <summary>Reads a size value from an XML node attributes.</summary>
        /// <param name="node">XML node to read from.</param>
        /// <param name="attName">Name of the XML attribute to read.</param>
        /// <param name="defVal">Default value to use in case the specified XML attributes are missing.</param>
        /// <returns>Size value read from the XML attributes or the default value.</returns>
        public static System.Drawing.Size Read(XmlNode node, string attName, System.Drawing.Size defVal)
        {
            XmlAttribute attw = node.Attributes[attName + "Width"];
            XmlAttribute atth = node.Attributes[attName + "Height"];
            // Both attributes must be present. A partial pair falls back to the default, just as
            // Write emits both or none.
            if (attw != null && atth != null)
                return new System.Drawing.Size(int.Parse(attw.Value), int.Parse(atth.Value));
            else
                return defVal;
        }
        /// <summary>Reads a thickness value from an XML node attributes.</summary>
        /// <param name="node">XML node to read from.</param>
        /// <param name="attName">Name of the XML attribute to read.</param>
        /// <param name="defVal">Default value to use in case the specified XML attributes are missing.</param>
        /// <returns>Thickness value read from the XML attributes or the default value.</returns>
        public static Thickness Read(XmlNode node, string attName, Thickness defVal)
        {
            XmlAttribute attt = node.Attributes[attName + "Top"];
            XmlAttribute attl = node.Attributes[attName + "Left"];
            XmlAttribute attr = node.Attributes[attName + "Right"];
            XmlAttribute attb = node.Attributes[attName + "Bottom"];
            if (attt != null && attl != null && attr != null && attb != null)
                return new Thickness(int.Parse(attl.Value), int.Parse(attt.Value),
                    int.Parse(attr.Value), int.Parse(attb.Value));
            else
                return defVal;
        }
        /// <summary>Reads a rectangle value from an XML node attributes.</summary>
        /// <param name="node">XML node to read from.</param>
        /// <param name="attName">Name of the XML attribute to read.</param>
        /// <param name="defVal">Default value to use in case the specified XML attributes are missing.</param>
        /// <returns>Rectangle value read from the XML attributes or the default value.</returns>
        public static System.Drawing.Rectangle Read(XmlNode node, string attName, System.Drawing.Rectangle defVal)
        {
            XmlAttribute attx = node.Attributes[attName + "X"];
            XmlAttribute atty = node.Attributes[attName + "Y"];
            XmlAttribute attw = node.Attributes[attName + "Width"];
            XmlAttribute atth = node.Attributes[attName + "Height"];
            if (attx != null && atty != null && attw != null && atth != null)
                return new System.Drawing.Rectangle(int.Parse(attx.Value), int.Parse(atty.Value),
                    int.Parse(attw.Value), int.Parse(atth.Value));
            else
                return defVal;
        }
        /// <summary>
        /// Reads an image from an XML node attribute. Target Image could either be from a file or be in Base64
        /// string representation.
        /// </summary>
        /// <param name="node">Source XML node.</param>
        /// <param name="prefix">XML property prefix.</param>
        /// <returns>Loaded image.</returns>
        public static System.Drawing.Image ReadImage(XmlNode node, string prefix)
        {
            XmlAttribute att = node.Attributes[prefix + "File"];
            if (att != null)
            {
                string uri = att.Value;

                // A relative path is resolved against the directory of the document's BaseURI. A
                // "file:\\" prefix of 6 characters is stripped first.
                if (!Path.IsPathRooted(uri) && (node.BaseURI.Length > 0))
                {
                    // node includes relative path, combine with the directory of the XML document
                    string dir = Path.GetDirectoryName(node.BaseURI);
                    if (dir.StartsWith("file:\\"))
                        dir = dir.Substring(6);
                    uri = Path.Combine(dir, uri);
                }

                // load image if the file exists
                if (File.Exists(uri))
                    return System.Drawing.Image.FromFile(uri);
            }

            att = node.Attributes[prefix + "Base64"];
            if (att != null)
            {
                return BinarySerializer.ImageFromBase64String(att.Value);
            }

            return null;
        }

        #endregion

        #region write

        /// <summary>Writes a boolean value to a node attribute.</summary>
        /// <param name="writer">XmlWriter for writing element attributes.</param>
        /// <param name="attName">Name of the XML attribute to write to.</param>
        /// <param name="value">Value to write.</param>
        /// <param name="defVal">Property default value, to skip writing if the
        /// specified value is the same as the default.</param>
        public static void Write(XmlWriter writer, string attName, bool value, bool defVal)
        {
            if (value != defVal)
                writer.WriteAttributeString(attName, value.ToString());
        }

        /// <summary>Writes an decimal value to a node attribute.</summary>
        /// <param name="writer">XmlWriter for writing element attributes.</param>
        /// <param name="attName">Name of the XML attribute to write to.</param>
        /// <param name="value">Value to write.</param>
        /// <param name="defVal">Property default value, to skip writing if the
        /// specified value is the same as the default.</param>
        public static void Write(XmlWriter writer, string attName, decimal value, decimal defVal)
        {
            if (value != defVal)
                writer.WriteAttributeString(attName, value.ToString());
        }

        /// <summary>Writes a double value to a node attribute.</summary>
        /// <param name="writer">XmlWriter for writing element attributes.</param>
        /// <param name="attName">Name of the XML attribute to write to.</param>
        /// <param name="value">Value to write.</param>
        /// <param name="defVal">Property default value, to skip writing if the
        /// specified value is the same as the default.</param>
        public static void Write(XmlWriter writer, string attName, double value, double defVal)
        {
            if (!value.Equals(defVal))
                writer.WriteAttributeString(attName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Writes a float value to a node attribute.</summary>
        /// <param name="writer">XmlWriter for writing element attributes.</param>
        /// <param name="attName">Name of the XML attribute to write to.</param>
        /// <param name="value">Value to write.</param>
        /// <param name="defVal">Property default value, to skip writing if the
        /// specified value is the same as the default.</param>
        public static void Write(XmlWriter writer, string attName, float value, float defVal)
        {
            if (!value.Equals(defVal))
                writer.WriteAttributeString(attName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Writes an integer value to a node attribute.</summary>
        /// <param name="writer">XmlWriter for writing element attributes.</param>
        /// <param name="attName">Name of the XML attribute to write to.</param>
        /// <param name="value">Value to write.</param>
        /// <param name="defVal">Property default value, to skip writing if the
        /// specified value is the same as the default.</param>
        public static void Write(XmlWriter writer, string attName, int value, int defVal)
        {
            if (value != defVal)
                writer.WriteAttributeString(attName, value.ToString(CultureInfo.InvariantCulture));
        }
        /// <summary>Writes a string value to a node attribute.</summary>
        /// <param name="writer">XmlWriter for writing element attributes.</param>
        /// <param name="attName">Name of the XML attribute to write to.</param>
        /// <param name="value">Value to write.</param>
        /// <param name="defVal">Property default value, to skip writing if the
        /// specified value is the same as the default.</param>
        public static void Write(XmlWriter writer, string attName, string value, string defVal)
        {
            // A null value is never written, so the reader returns its default for it.
            if (value != null && value != defVal)
                writer.WriteAttributeString(attName, value);
        }
        /// <summary>Writes a size value to a node attributes.</summary>
        /// <param name="writer">XmlWriter for writing element attributes.</param>
        /// <param name="attName">Name of the XML attributes to write to.</param>
        /// <param name="value">Value to write.</param>
        /// <param name="defVal">Property default value, to skip writing if the
        /// specified value is the same as the default.</param>
        public static void Write(XmlWriter writer, string attName, System.Drawing.Size value, System.Drawing.Size defVal)
        {
            // A value equal to the default writes nothing, so Read restores that default as long
            // as both sides use the same one.
            if (value != defVal)
            {
                writer.WriteAttributeString(attName + "Width", value.Width.ToString());
                writer.WriteAttributeString(attName + "Height", value.Height.ToString());
            }
        }
        /// <summary>Writes a thickness value to a node attributes.</summary>
        /// <param name="writer">XmlWriter for writing element attributes.</param>
        /// <param name="attName">Name of the XML attributes to write to.</param>
        /// <param name="value">Value to write.</param>
        /// <param name="defVal">Property default value, to skip writing if the
        /// specified value is the same as the default.</param>
        public static void Write(XmlWriter writer, string attName, Thickness value, Thickness defVal)
        {
            if (value != defVal)
            {
                writer.WriteAttributeString(attName + "Top", value.Top.ToString());
                writer.WriteAttributeString(attName + "Left", value.Left.ToString());
                writer.WriteAttributeString(attName + "Right", value.Right.ToString());
                writer.WriteAttributeString(attName + "Bottom", value.Bottom.ToString());
            }
        }
        /// <summary>Writes a rectangle value to a node attributes.</summary>
        /// <param name="writer">XmlWriter for writing element attributes.</param>
        /// <param name="attName">Name of the XML attributes to write to.</param>
        /// <param name="value">Value to write.</param>
        /// <param name="defVal">Property default value, to skip writing if the
        /// specified value is the same as the default.</param>
        public static void Write(XmlWriter writer, string attName, System.Drawing.Rectangle value, System.Drawing.Rectangle defVal)
        {
            if (value != defVal)
            {
                writer.WriteAttributeString(attName + "X", value.X.ToString());
                writer.WriteAttributeString(attName + "Y", value.Y.ToString());
                writer.WriteAttributeString(attName + "Width", value.Width.ToString());
                writer.WriteAttributeString(attName + "Height", value.Height.ToString());
            }
        }

        /// <summary>
        /// Only the Base64 form is written, never the File form that ReadImage also accepts. A null
        /// image writes no attribute.
        /// </summary>
        public static void WriteImage(XmlWriter writer, string prefix, System.Drawing.Image image)
        {
            if (image != null)
            {
                string content = BinarySerializer.ImageToBase64String(image);
                writer.WriteAttributeString(prefix + "Base64", content);
            }
        }
        #endregion
    }
}
namespace C1.Framework.Html
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.ComponentModel;
    using System.IO;

    /// <summary>Block-level HTML element (div, paragraph, heading, list, table or form block).</summary>
    /// <exclude/>
    internal class HtmlDiv : ParagraphElement
    {
        private string _tag;
        private int _currentBaseLineOffset = 0;
        private bool _useParentStyleForMe;
        private int? _textCharacterExtra = null;

        internal static string[] BlockTags = { "div", "p", "h1", "h2", "h3", "h4", "h5", "h6", "center", "pre", "blockquote",
											   "ol", "ul", "menu", "dir", "li",
											   "dl", "dt", "dd",
											   "table", "tr", "td", "th",
											   "form", "select", "input", "textarea" };

        internal static HtmlDiv CreateForTag(string tag, bool generatePdfTags = false)
        {
            HtmlDiv div = null;

            switch (tag)
            {
                case "ol":
                case "ul":
                case "menu":
                case "dir":
                    div = new ListElement();
                    break;
                case "p":
                // An empty tag, used for bare content, is also treated as a paragraph.
                case "":
                    div = new ParagraphElement2();
                    break;
                case "pre":
                    div = new PreformattedElement();
                    break;
                case "li":
                    div = new ListItemElement();
                    break;
                case "table":
                    div = new HtmlTable();
                    break;
                case "dl":
                case "dt":
                case "dd":
                case "div":
                    div = new HtmlDiv();
                    break;
                case "form":
                    div = new FormElement();
                    break;
                case "input":
                    div = new InputElement();
                    break;
                case "select":
                    div = new SelectElement();
                    break;
                case "textarea":
                    div = new TextAreaElement();
                    break;
            }

            // Tags with no case above, such as h1 to h6, center and blockquote, become paragraphs.
            // _tag keeps the original name so the heading checks still see it.
            if (div == null)
            {
                div = new ParagraphElement2();
            }

            div._tag = tag;
            div.GeneratePdfTags = generatePdfTags;

            return div;
        }

        [DefaultValue(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool GeneratePdfTags { get; set; }

        public virtual void Parse(HtmlParser parser)
        {
            parser.StartBlock("div");
            _tag = parser.Tag;

            if (parser.IsDivStart)
            {
                ParseOpenTag(parser);
                parser.Read();
            }
            else if (parser.Tag == string.Empty || parser.IsSpanStart)
            {
                SetUpInlinerParser(parser, "p");
            }

            HtmlDiv me = this;
            TrailingWrappable = false;

            while (!parser.EndOfFile())
            {
                // Records whether whitespace came before the next item, so a trailing space can be
                // wrapped at.
                TrailingWrappable |= parser.SkipWhitespace();

                if (parser.IsContent || parser.IsSpanStart)
                {
                    Style spanStyle = null;
                    // Named styles are split into a span clone so inline children inherit them.
                    // HtmlCenter is excluded.
                    if (Style != null && !string.IsNullOrEmpty(Style.Name) && !(this is HtmlCenter))
                    {
                        spanStyle = Style.SpanClone(Style);
                    }

                    spanStyle = parser.ParseTagStyle(spanStyle, this, parser.Tag);

                    // A span styled as display block gets its own paragraph. That paragraph
                    // becomes the target for the rest of the content in this loop, not just this
                    // span.
                    if (spanStyle != null && spanStyle.DisplayBlock)
                    {
                        var childHtmlPar = new ParagraphElement2();
                        spanStyle.VerticalAlignment = Alignment.Center;
                        childHtmlPar.Style = spanStyle;
                        me.Children.Add(childHtmlPar);
                        spanStyle = null;
                        me = childHtmlPar;
                    }
                    var element = InlineSpanParser.Create(parser.Tag, me, spanStyle);

                    element.ParseContent(parser);
                }

                else if (parser.IsDivStart)
                {
                    // A block that may not nest here ends this block. The tag is left unread so an
                    // enclosing block parses it.
                    if (!CanNestDiv(parser.Tag))
                    {
                        break;
                    }
                    TrailingWrappable = true;
                    ParseChild(parser);
                }
                else if (parser.IsDivEnd)
                {
                    // consume the closing tag only when it closes this block;
                    // otherwise leave it for an outer block
                    if (string.Compare(parser.Tag, 1, _tag, 0, _tag.Length, true) == 0)
                    {
                        parser.Read();
                        break;
                    }
                    break;
                }
                else
                {
                    parser.Read();
                }
            }

            // capitalize first character in a heading
            if (_tag.Equals("h1"))
            {
                foreach (object c in Children)
                {
                    if (c is TextElement)
                    {
                        string s = ((TextElement)c).Text;
                        if (!string.IsNullOrEmpty(s) && !char.IsUpper(s, 0))
                            ((TextElement)c).Text = s.Substring(0, 1).ToUpper() + s.Substring(1);
                    }
                }
            }
            parser.FinishBlock("div");
        }

        public virtual bool CanNestDiv(string nestedDivTag)
        {
            // dd and dt cannot contain each other. A new one closes the current one instead.
            if (Tag == "dd" || Tag == "dt")
            {
                if (nestedDivTag == "dd" || nestedDivTag == "dt")
                {
                    return false;
                }
            }

            // Table rows and cells never nest as ordinary blocks here, so they end the current
            // block.
            if (nestedDivTag == "tr" || nestedDivTag == "td" || nestedDivTag == "th")
            {
                return false;
            }

            return true;
        }

        public virtual string Tag
        {
            get { return _tag; }
        }

        public string OriginalTag
        {
            get { return _tag; }
        }

        public bool IsParagraph
        {
            get { return this is ParagraphElement2; }
        }

        public void ParseChild(HtmlParser parser)
        {
            HtmlDiv child = CreateForTag(parser.Tag, GeneratePdfTags);
            // Nesting may return a different block to hold the child. That block is given a style
            // from its own tag if it has none yet.
            HtmlDiv parent = child.Nesting(this);

            if (!ReferenceEquals(parent, this) && parent.Style == null)
            {
                parent.SetUpInlinerParser(parser, parent.OriginalTag);
            }
            parent.Children.Add(child);
            child.Parse(parser);
        }

        public virtual HtmlDiv Nesting(HtmlDiv parent)
        {
            return parent;
        }

        /// <exclude/>
        public int CurrentBaseLineOffset
        {
            get { return _currentBaseLineOffset; }
            set { _currentBaseLineOffset = value; }
        }

        protected override bool BreakBefore(Element e, int lineEnd, int width)
        {
            // A nested paragraph always starts and ends its own line, in both directions.
            if (e is ParagraphElement)
            {
                // never wrap around paragraphs (new lines)
                return true;
            }
            return base.BreakBefore(e, lineEnd, width);
        }

        protected override bool BreakBeforeRtl(Element e, int lineStart, int start)
        {
            if (e is ParagraphElement)
            {
                // never wrap around paragraphs (new lines)
                return true;
            }
            return base.BreakBeforeRtl(e, lineStart, start);
        }

        // break after paragraphs always
        protected override bool BreakAfter(Element e)
        {
            if (e is ParagraphElement)
                return true;
            return base.BreakAfter(e);
        }

        protected override int GetExtraSpacing(Element above, Element below)
        {
            // special case - negative spacing between div to compress extra line breaks
            if (above != null && below != null)
            {
                HtmlDiv hdiva = above as HtmlDiv;
                HtmlDiv hdivb = below as HtmlDiv;
                if (hdiva != null || hdivb != null)
                {
                    int abov = above.RenderStyle.Margins.Bottom;
                    int belo = below.RenderStyle.Margins.Top;
                    if (abov > 0 || belo > 0)
                    {
                        // divs have custom spacing - don't enforce default spacing
                        return -Math.Min(abov, belo);
                    }

                    // List items next to each other, or next to a list, get no extra spacing.
                    bool hdivar = above is ListItemElement || above.Parent is ListItemElement;
                    bool hdivbr = below is ListItemElement || below.Parent is ListItemElement;
                    if ((hdivar && hdivbr) || (hdivar && below is ListElement) || (hdivbr && above is ListElement))
                    {
                        return 0;
                    }

                    if ((hdiva != null && hdiva.IsParagraph) || (hdivb != null && hdivb.IsParagraph))
                    {
                        // Next to a paragraph, add two thirds of the lower block's font height,
                        // using integer division. A 15-pixel font gives 10.
                        return GetFont(hdivb).Height * 2 / 3;
                    }

                    return 0;
                }
            }
            // add padding to all elements that define ChildSpacing - use negative value to make it absolute
            if (Style != null)
            {
                if (Style.ChildSpacing.Height > 0)
                {
                    // ChildSpacing is absolute: the font height is subtracted so the total equals
                    // it. Spacing 20 with a 13-pixel font returns 7.
                    return Style.ChildSpacing.Height - Element.GetFont(this).Height;
                }
            }

            return 0;
        }

        protected override void AddTextElement(Style s, string text, bool wrappable)
        {
            // A non-zero baseline offset uses the indented element, which is never wrappable and
            // shifts the descent by the offset.
            if (_currentBaseLineOffset == 0)
            {
                Children.Add(new OwnedTextElement(this, s, text, wrappable));
            }
            else
            {
                Children.Add(new IndentedTextElement(this, s, text, _currentBaseLineOffset));
            }
        }

        #region Internal textelements

        /// <summary>Text element that applies the owner block's character spacing.</summary>
        /// <exclude/>
        internal class OwnedTextElement : WrapTextElement
        {
            readonly HtmlDiv _owner;

            public OwnedTextElement(HtmlDiv element, Style s, string text, bool wrappable)
                : base(s, text, wrappable)
            {
                _owner = element;
            }

            internal override Rectangle MeasureText(Graphics g)
            {
                return IndentSpacing.InflateForIndent(base.MeasureText(g), this, _owner.Indent);
            }

            internal override void DrawText(Graphics g, string text, Font font,
                Rectangle r, Style s, DynamicStyle ds)
            {
                using (IndentSpacing.CreateSpacingScope(g, text, _owner.Indent, RightToLeft, ref r))
                {
                    base.DrawText(g, text, font, r, s, ds);
                }
            }
        }

        /// <summary>Text element with its line descent shifted by a base line offset.</summary>
        /// <exclude/>
        internal class IndentedTextElement : OwnedTextElement
        {
            private readonly int _currentLineOffset;

            public IndentedTextElement(HtmlDiv element, Style s, string text, int currentLineOffset)
                : base(element, s, text, false)
            {
                _currentLineOffset = currentLineOffset;
            }

            public override int LineDescent
            {
                get { return base.LineDescent - _currentLineOffset; }
            }
        }

        /// <summary>Right-to-left text element that applies the owner block's character spacing.</summary>
        /// <exclude/>
        private class DivBlockElement : RtlTextElement
        {
            readonly HtmlDiv _owner;
            public DivBlockElement(HtmlDiv owner, Style s, string text)
                : base(s, text)
            {
                _owner = owner;
            }

            public override void Layout(Graphics g)
            {
                if (IsDirty)
                {
                    if (AutoSize)
                    {
                        Style s = RenderStyle;
                        Rectangle rb = ContentBounds;
                        rb.Size = Measure(s, g, GetValue(), !AutoWidth ? rb.Width : -1);
                        rb = s.Inflate(rb);
                        rb = IndentSpacing.InflateForIndent(rb, this, _owner.Indent);
                        SetSize(rb.Size);

                    }
                    SetDirty(false);
                }
            }

            internal override void DrawText(Graphics g, string text, Font font,
                Rectangle r, Style s, DynamicStyle ds)
            {
                using (IndentSpacing.CreateSpacingScope(g, text, _owner.Indent, RightToLeft, ref r))
                {
                    base.DrawText(g, text, font, r, s, ds);
                }
            }
        }

        #endregion

        /// <summary>Applies extra character spacing when measuring and drawing text.</summary>
        /// <exclude/>
        internal static class IndentSpacing
        {
            public static IDisposable CreateSpacingScope(Graphics g, string text, int? chSpacing, bool rtl, ref Rectangle r)
            {
                return new SpacingScope(g, text, chSpacing, rtl, ref r);
            }

            public static Rectangle InflateForIndent(Rectangle r, TextElement te, int? chSpacing)
            {
                Rectangle rt = r;
                // A null or zero spacing leaves the rectangle unchanged, as does a value that is
                // not a non-empty string.
                if (chSpacing == null)
                {
                    return rt;
                }
                var chs = chSpacing.GetValueOrDefault();
                if (chs == 0)
                {
                    return rt;
                }

                var s = te.GetValue() as string;
                if (string.IsNullOrEmpty(s))
                {
                    return rt;
                }

                var sz = rt.Size;
                // Spacing is added between characters only, so there is one gap fewer than the
                // character count. For "abc" with spacing 2 the width grows by (3-1)*2 = 4.
                sz.Width += (s.Length - 1) * chs;
                rt.Size = sz;
                var parent = te.Parent;
                // An element that is not the last child gets one more gap on its trailing side, so
                // the spacing continues into the next run. The side depends on RightToLeft.
                if (parent != null && parent.Children.IndexOf(te) != parent.Children.Count - 1)
                {
                    var ad = new Thickness(0, 0, chs, 0);
                    return te.RightToLeft ? ad.InflateRtl(rt) : ad.Inflate(rt);
                }

                return rt;
            }

            private class SpacingScope : IDisposable
            {
                private int _oldValue;
                private bool _usingCharExtra;
                private Graphics _g;

                public SpacingScope(Graphics g, string text, int? chs, bool rtl, ref Rectangle r)
                {
                    // With fewer than two characters there is no gap to space, so the scope does
                    // nothing. Dispose is then a no-op because _usingCharExtra stays false.
                    if (g == null || chs == null || string.IsNullOrEmpty(text) || text.Length < 2)
                    {
                        // ignore
                        return;
                    }

                    var newValue = chs.Value;
                    IntPtr hDC = IntPtr.Zero;
                    try
                    {
                        hDC = g.GetHdc();
                        if (hDC == IntPtr.Zero)
                        {
                            return;
                        }

                        _oldValue = C1.Util.Win.Win32.GetTextCharacterExtra(hDC);
                        // If the DC already has the requested spacing there is nothing to restore,
                        // so the scope is cleared and Dispose does nothing.
                        if (newValue == _oldValue)
                        {
                            ReleaseCharExtraParameters();
                            return;
                        }
                        C1.Util.Win.Win32.SetTextCharacterExtra(hDC, newValue);
                        _g = g;
                        _usingCharExtra = true;
                    }
                    catch (Exception)
                    {
                        ReleaseCharExtraParameters();
                        return;
                    }
                    finally
                    {
                        if (hDC != IntPtr.Zero)
                        {
                            g.ReleaseHdc(hDC);
                        }
                    }

                    if (!_usingCharExtra)
                    {
                        return;
                    }

                    // A negative spacing shrinks the drawn text, so the target rectangle is
                    // widened by the total gap. For "abcd" with -1 that is (4-1)*1 = 3 pixels.
                    if (newValue < 0)
                    {
                        // rect adjusting
                        var count = (text.Length - 1) * (-newValue);
                        var ad = new Thickness(0, 0, count, 0);
                        r = rtl ? ad.InflateRtl(r) : ad.Inflate(r);
                    }
                }

                public void Dispose()
                {
                    // The old spacing is restored only if this scope changed it. The fields are
                    // then cleared so a second Dispose does nothing.
                    if (_usingCharExtra)
                    {
                        IntPtr hDC = IntPtr.Zero;
                        try
                        {
                            hDC = _g.GetHdc();
                            if (hDC != IntPtr.Zero)
                            {
                                C1.Util.Win.Win32.SetTextCharacterExtra(hDC, _oldValue);
                            }
                        }
                        finally
                        {
                            if (hDC != IntPtr.Zero)
                            {
                                _g.ReleaseHdc(hDC);
                            }
                            ReleaseCharExtraParameters();
                        }
                    }
                }

                private void ReleaseCharExtraParameters()
                {
                    _oldValue = 0;
                    _g = null;
                    _usingCharExtra = false;
                }
            }
        }

        protected virtual string[] InlineAttributes
        {
            get { return _attList; }
        }

        static string[] _attList = { "align", "dir" };

        protected virtual void ParseOpenTag(HtmlParser parser)
        {
            SetUpInlinerParser(parser, parser.Tag);
        }

        void SetUpInlinerParser(HtmlParser parser, string tag)
        {
            Style localStyle = Style;

            Element parent;
            // The first ancestor with a non-zero horizontal alignment wins. The style is cloned,
            // or a default is created, so a shared Style instance is never modified.
            for (parent = Parent; parent != null; parent = parent.Parent)
            {
                if (parent.Style != null)
                {
                    if (parent.Style.HorizontalAlignment != 0)
                    {
                        localStyle = localStyle != null ? localStyle.Clone() : HtmlStyleConverter.CreateDefaultStyle();
                        localStyle.HorizontalAlignment = parent.Style.HorizontalAlignment;
                        break;
                    }
                }
            }

            // Inline attributes are applied before the class and tag style is resolved.
            // ResolveStyle also yields the parameters that carry the character spacing.
            localStyle = parser.ParseTagInlineStyle(localStyle, this, InlineAttributes);

            Hashtable inlinedStylesParams;
            localStyle = parser.ResolveStyle(localStyle, this, tag, out inlinedStylesParams);

            // Character spacing comes from the resolved inline parameters, not from the Style
            // object.
            SetInlinerTextCharsSpacing(inlinedStylesParams);

            if (localStyle != null)
            {
                if (localStyle.Width > 0)
                {
                    Width = localStyle.Width;
                }
                if (localStyle.Height > 0)
                {
                    Height = localStyle.Height;
                }
                var cur = localStyle.Cursor;
                if (cur != null)
                {
                    // Any cursor in the style makes the block hit-testable.
                    HitTestable = true;
                }
                if (localStyle.EnforceRtl)
                {
                    RightToLeft = localStyle.RightToLeft;
                }
            }

            Style = localStyle;
            parser.SkipWhitespace();
        }

        #region Inline text related behaviors

        internal int? Indent
        {
            get
            {
                // When the inline indent attribute was present with no value, the spacing is taken
                // from the nearest HtmlDiv ancestor. It is re-read while this element is dirty.
                if (_useParentStyleForMe && IsDirty)
                {
                    var parentDiv = GetParentOfType(typeof(HtmlDiv)) as HtmlDiv;
                    if (parentDiv != null)
                    {
                        _textCharacterExtra = parentDiv.Indent;
                    }
                }

                return _textCharacterExtra;
            }
            private set
            {
                _textCharacterExtra = value;
            }
        }

        private void SetInlinerTextCharsSpacing(Hashtable inlinedStylesParams)
        {
            // Reset first so a previous parse leaves no spacing behind. Missing attribute: no
            // spacing. Null value: inherit from the parent block.
            Indent = null;
            if (inlinedStylesParams == null || !inlinedStylesParams.ContainsKey(HtmlStyleConverter.HtmlStyleProperty.LetterSpacing))
            {
                return;
            }

            var value = inlinedStylesParams[HtmlStyleConverter.HtmlStyleProperty.LetterSpacing];
            if (value == null)
            {
                _useParentStyleForMe = true;
                return;
            }

            // Any other value is unboxed as an int, so the stored entry must be a boxed int.
            Indent = (int)value;
        }

        #endregion Inline text characters

        internal override RtlTextElement CreateRtlElement(Style s, string text)
        {
            return new DivBlockElement(this, s, text);
        }

        public override void Render(Graphics g, Rectangle r)
        {
            base.Render(g, r);
            // Only tags whose second character is a digit count as headings, so "hr" is excluded.
            // Only that one digit is read: "h3" gives level 3.
            if (GeneratePdfTags && OriginalTag != null && OriginalTag.Length > 1 &&
                char.ToLower(OriginalTag[0]) == 'h' && char.IsDigit(OriginalTag[1]))
            {
                // add PDF header mark
                int n = OriginalTag[1] - '0';
                string t = string.Empty;
                foreach (object c in Children)
                {
                    WrapTextElement ite = c as WrapTextElement;
                    if (ite != null)
                    {
                        t += ite.Text;
                    }
                }
                // Heading text is the concatenation of the direct WrapTextElement children,
                // trimmed. Text in nested children is not included.
                string cmt = string.Format("%PDFHdr|{0}|{1}", n, t.Trim());
                AddMetaFileComment(g, r, cmt);
            }
        }

        public override void RenderChildren(Graphics g, Rectangle r)
        {
            // The page-break-before mark is added ahead of the children so it precedes their
            // content. The break-after mark is only added after the links, at the end.
            if (GeneratePdfTags && Style != null && ((Style.Flags & StyleFlags.PageBreakBefore) != 0))
            {
                AddMetaFileComment(g, r, "%PDFPageBreak");
            }

            base.RenderChildren(g, r);

            // Link marks are only written when PDF tags are requested. Returning here also skips
            // the page-break-after mark.
            if (!GeneratePdfTags)
            {
                return;
            }

            // render links:
            if (HasChildren)
            {
                RenderChildLinks(g, r.Location, Children);
            }

            if (Style != null && ((Style.Flags & StyleFlags.PageBreakAfter) != 0))
            {
                AddMetaFileComment(g, r, "%PDFPageBreak");
            }
        }

        void RenderChildLinks(Graphics g, Point p, ElementList children)
        {
            string lastLink = null;
            foreach (Element e in children)
            {
                if (e != null)
                {
                    if (e.HasChildren)
                    {
                        RenderChildLinks(g, p, e.Children);
                    }
                    HyperlinkElement hl = e as HyperlinkElement;
                    if (hl != null)
                    {
                        // Every hyperlink element resets the current link. A start element with an
                        // href or name opens a new one, so an end element (Start false) stops
                        // marking the elements that follow it.
                        lastLink = null;
                        if (hl.Start)
                        {
                            if (!string.IsNullOrEmpty(hl.HRef))
                            {
                                lastLink = string.Format("%PDFLink|{0}", hl.HRef);
                            }
                            else if (!string.IsNullOrEmpty(hl.Name))
                            {
                                lastLink = string.Format("%PDFName|{0}", hl.Name);
                            }
                        }
                    }
                    // Each visible element after a link start gets its own mark with its own
                    // bounds. A link that spans several text runs therefore produces several
                    // rectangles.
                    if (e.Visible && !string.IsNullOrEmpty(lastLink))
                    {
                        // Bounds are made absolute by adding the block origin and the immediate
                        // parent's location. Only one level of parent offset is applied.
                        Rectangle  r = e.Bounds;
                        r.Offset(p);
                        if (e.Parent != null)
                        {
                            r.Offset(e.Parent.Location);
                        }
                        if (g.IsVisible(r))
                        {
                            // A failed write clears the link, so the remaining siblings stop
                            // trying. Nested children were already processed by the recursive call
                            // above.
                            if (!AddMetaFileComment(g, r, lastLink))
                            {
                                lastLink = null;
                            }
                        }
                    }
                }
            }
        }

        private bool AddMetaFileComment(Graphics g, Rectangle r, string comment)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // Comment layout, in order: a fixed uint marker, the left, top, right and
                    // bottom of the rectangle as four ints, the comment length in chars, then the
                    // comment as UTF-16 bytes. The length counts chars, not bytes. For
                    // "%PDFPageBreak" it is 13, followed by 26 bytes of text. Anything that reads
                    // these comments depends on this exact order.
                    bw.Write(0x88880001u);
                    bw.Write(r.Left);
                    bw.Write(r.Top);
                    bw.Write(r.Right);
                    bw.Write(r.Bottom);
                    bw.Write(comment.Length);
                    bw.Write(System.Text.Encoding.Unicode.GetBytes(comment));
                    bw.Flush();
                    // If the Graphics does not accept metafile comments, the exception is
                    // swallowed and false is returned. Callers use that result to stop emitting
                    // further marks.
                    try
                    {
                        g.AddMetafileComment(ms.ToArray());
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }
    }
}
