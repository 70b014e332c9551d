/// <summary>
/// Builds renderer elements for several HTML tags. Inline handlers for sub/sup, anchors and images
/// add children to a shared container and adjust its style. Block elements cover horizontal rules,
/// lists with generated markers, list items, paragraphs, preformatted text and forms. A static
/// content loader resolves relative URLs and fetches text and images from embedded resources, data
/// URIs, http or local files, sharing one case-insensitive cache. Images that are neither cached
/// nor local show a placeholder and load on a separate thread. During layout, lists rebuild their
/// marker children whenever the marker count and item count differ, then place each marker beside
/// its item.
/// </summary>
internal class ScriptTagHandler : InlineSpanParser {
    public ScriptTagHandler(C1.Framework.Html.HtmlDiv owner, C1.Framework.Style baseStyle) : base(owner, baseStyle) {
    }

    /// <summary>
    /// For sub and sup, a "size" attribute of -1 is added before GetFontStyle runs, so the derived
    /// font is one step smaller. The container's baseline offset moves by 4 (down for sub, up for
    /// sup) before the base style is applied. Other tags take their font style straight from the
    /// parser.
    /// </summary>
    protected override void ApplyTagStyle(C1.Framework.Html.HtmlParser parser) {
        switch (parser.Tag) {
        case "sub":
            parser.Attributes.Add((object)"size", (object)"-1");
            container.CurrentBaseLineOffset -= 4;
            this.style = parser.GetFontStyle(this.style, container);
            break;
        case "sup":
            parser.Attributes.Add((object)"size", (object)"-1");
            container.CurrentBaseLineOffset += 4;
            this.style = parser.GetFontStyle(this.style, container);
            break;
        default:
            this.style = parser.GetFontStyle(this.style, container);
            break;
        }

        base.ApplyTagStyle(parser);
    }
}

internal class HorizontalRule : C1.Framework.ColumnPanel {
    /// <summary>
    /// A 6x6 bitmap shared by all rules and drawn once in the static constructor.
    /// </summary>
    private static System.Drawing.Bitmap grooveImage;

    /// <summary>
    /// Draws light lines along the bottom and right edges and dark lines along the left and top
    /// edges. Stretched or tiled across the 2-pixel child element, this gives the rule its grooved
    /// edge.
    /// </summary>
    static HorizontalRule() {
        int size = 5;
        grooveImage = new System.Drawing.Bitmap(size + 1, size + 1);
        using (var graphics = System.Drawing.Graphics.FromImage(grooveImage)) {
            graphics.FillRectangle(System.Drawing.Brushes.Transparent, 0, 0, (size + 1), (size + 1));
            graphics.DrawLine(System.Drawing.SystemPens.Control, 0, size, size, size);
            graphics.DrawLine(System.Drawing.SystemPens.Control, size, size, size, 0);
            graphics.DrawLine(System.Drawing.SystemPens.ControlDark, 0, size, 0, 0);
            graphics.DrawLine(System.Drawing.SystemPens.ControlDark, 0, 0, size, 0);
        }
    }
    /// <summary>
    /// Width of the rule line as a percentage of the content width; -1 means no percent width was
    /// given.
    /// </summary>
    private int widthPercent = -1;

    /// <summary>
    /// The panel itself only centers its single child, which is the visible line with the groove
    /// image as background. The child's local style variable is still changed by the attributes
    /// read below, after the child has been created.
    /// </summary>
    public HorizontalRule(C1.Framework.Html.HtmlParser parser) {
        Style = HtmlStyleConverter.CreateDefaultStyle();
        Style.VerticalAlignment = C1.Framework.Alignment.Center;
        Style.HorizontalAlignment = C1.Framework.Alignment.Center;
        C1.Framework.Style style = HtmlStyleConverter.CreateDefaultStyle();
        style.BackImage = grooveImage;
        style.BackImageScaling = C1.Framework.ImageScaling.TileStretch;
        C1.Framework.Element element = new(style);
        element.Height = 2;
        Children.Add((object)element);
        if (parser != null) {
            Style = parser.ParseTagStyle(Style, this, parser.Tag);
            if (Style.EnforceRtl) {
                RightToLeft = Style.RightToLeft;
            }
            // With "noshade", the groove image is removed and the line is filled solid with the
            // system control colour.
            if (parser.Attributes.Contains("noshade")) {
                style.BackImage = null;
                style.BackBrush = System.Drawing.SystemBrushes.Control;
            }
            if (parser.Attributes["color"] is string color && color.Length > 0) {
                style.BackBrush = HtmlStyleConverter.ParseBrush(color);
            }
            if (parser.Attributes["size"] is string size && size.Length > 0) {
                // The parsed size is clamped to at least 1 pixel, so size="0" still draws a line.
                element.Height = System.Math.Max(HtmlStyleConverter.ParseLength(size), 1);
            }

            // Only percent widths are honoured: "50%" is trimmed to "50" and parsed. A plain pixel
            // width is ignored, so the line keeps the full content width.
            if (parser.Attributes["width"] is string width && width.Length > 0 && width.EndsWith("%")) {
                width = width.Substring(0, width.Length - 1);
                this.widthPercent = HtmlStyleConverter.ParseLength(width);
            }

            // ParseHorizontalAlignment returns an object; a null result leaves the centered
            // alignment set above.
            if (parser.Attributes["align"] is string align && align.Length > 0
                && HtmlStyleConverter.ParseHorizontalAlignment(align) is object statement) {
                Style.HorizontalAlignment = (C1.Framework.Alignment) statement;
            }
        }
    }

    public HorizontalRule() : this((C1.Framework.Html.HtmlParser) null) {
    }

    public override void Layout(System.Drawing.Graphics graphics) {
        // All sizing happens only while dirty, and base.Layout is called only inside this branch.
        if (IsDirty) {
            var width = 10;
            // Takes the parent's content width, unless the parent's Width equals 1000000 or the
            // content width is not positive. In those cases the rule falls back to 10 pixels.
            if (Parent != null && Parent.Width != 1000000 && Parent.ContentBounds.Width > 0) {
                width = Parent.ContentBounds.Width;
            }

            Width = width;
            int percent = this.widthPercent;
            // Any value outside 0..100, including the -1 default, becomes 100. Example: content
            // width 400 with width="50%" gives a 200-pixel line.
            if (percent < 0 || percent > 100) {
                percent = 100;
            }
            Children[0].Width = ContentBounds.Width * percent / 100;
            C1.Framework.Style style = Style;
            // When no explicit height is set, the height is the line height plus half the font
            // height plus the vertical margins and padding. Example: a 2-pixel line with a
            // 16-pixel font and no margins or padding is 10 pixels tall.
            Height = style.Height < 0 ? Children[0].Height + C1.Framework.Element.GetFont(this).Height / 2 + style.Margins.Height + style.Padding.Height : style.Height;
            base.Layout(graphics);
        }
    }

    public override int LineDescent => C1.Framework.Element.GetFontDescent(this);

    /// <summary>
    /// Requesting breaks both before and after puts the rule on a line of its own.
    /// </summary>
    public override C1.Framework.Element.LineBreak ForceLineBreak => C1.Framework.Element.LineBreak.Before | C1.Framework.Element.LineBreak.After;
}

internal class AnchorTagHandler : InlineSpanParser {
    public AnchorTagHandler(C1.Framework.Html.HtmlDiv owner, C1.Framework.Style baseStyle) : base(owner, baseStyle) {
    }

    /// <summary>
    /// Brackets the tag's content between an opening HyperlinkElement (Start true) and a clone of
    /// it with Start false. Both markers carry the same name, href and target.
    /// </summary>
    public override void ParseContent(C1.Framework.Html.HtmlParser parser) {
        var hyperlinkElement = new C1.Framework.Html.HyperlinkElement();
        hyperlinkElement.Start = true;
        hyperlinkElement.Name = (string) parser.Attributes["name"];
        hyperlinkElement.HRef = (string) parser.Attributes["href"];
        hyperlinkElement.Target = (string) parser.Attributes["target"];
        container.Children.Add(hyperlinkElement);
        // startCount is taken after the opening marker is added, so it is the index of the first
        // content child. Example: with 4 existing children, the opener sits at index 4 and
        // startCount is 5. If the content adds 2 children, endCount is 7 and the closer lands at
        // index 7. The loop then marks indices 5, 6 and 7 as hit-testable.
        var startCount = container.Children.Count;
        base.ParseContent(parser);
        var endCount = container.Children.Count;
        hyperlinkElement = (C1.Framework.Html.HyperlinkElement) hyperlinkElement.Clone();
        hyperlinkElement.Start = false;
        container.Children.Add(hyperlinkElement);
        for (var index = startCount; index <= endCount; ++index) {
            container.Children[index].HitTestable = true;
        }
    }

    /// <summary>
    /// Looks at the container's last child. If it is a hyperlink marker with an href, "a" style
    /// rules apply; otherwise "span" rules apply, so a named anchor without href is not styled as a
    /// link. The style is replaced outright and the base handler is not called.
    /// </summary>
    protected override void ApplyTagStyle(C1.Framework.Html.HtmlParser parser) {
        var hyperlinkElement = container.Children[container.Children.Count - 1] as C1.Framework.Html.HyperlinkElement;
        var tagOrDefault = hyperlinkElement != null && hyperlinkElement.HRef != null ? "a" : "span";
        style = parser.ParseTagStyle(style, (C1.Framework.Element) container, tagOrDefault);
    }
}

internal class ImageTagHandler : InlineSpanParser {
    /// <summary>
    /// The element created for the current img tag; SetImage writes to it, possibly from the loader
    /// thread.
    /// </summary>
    private C1.Framework.ImageElement imageElement;
    private static System.Drawing.Image placeholderImage;
    private static string[] inlineStyleAttributes;

    static ImageTagHandler() {
        // Attributes read as inline style for the image before the regular tag style is parsed.
        inlineStyleAttributes = new string[6] {"border", "width", "height", "hspace", "vspace", "dir"};
        placeholderImage = C1.Framework.ResourceLoader.DecodeImage("iVBORw0KGgoAAAANSUhEUgAAABwAAAAeCAMAAAAIG46tAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAgY0hSTQAAeiYAAICEAAD6AAAAgOgAAHUwAADqYAAAOpgAABdwnLpRPAAAAwBQTFRFAAAAMwAAZgAAmQAAzAAA/wAAADMAMzMAZjMAmTMAzDMA/zMAAGYAM2YAZmYAmWYAzGYA/2YAAJkAM5kAZpkAmZkAzJkA/5kAAMwAM8wAZswAmcwAzMwA/8wAAP8AM/8AZv8Amf8AzP8A//8AAAAzMwAzZgAzmQAzzAAz/wAzADMzMzMzZjMzmTMzzDMz/zMzAGYzM2YzZmYzmWYzzGYz/2YzAJkzM5kzZpkzmZkzzJkz/5kzAMwzM8wzZswzmcwzzMwz/8wzAP8zM/8zZv8zmf8zzP8z//8zAABmMwBmZgBmmQBmzABm/wBmADNmMzNmZjNmmTNmzDNm/zNmAGZmM2ZmZmZmmWZmzGZm/2ZmAJlmM5lmZplmmZlmzJlm/5lmAMxmM8xmZsxmmcxmzMxm/8xmAP9mM/9mZv9mmf9mzP9m//9mAACZMwCZZgCZmQCZzACZ/wCZADOZMzOZZjOZmTOZzDOZ/zOZAGaZM2aZZmaZmWaZzGaZ/2aZAJmZM5mZZpmZmZmZzJmZ/5mZAMyZM8yZZsyZmcyZzMyZ/8yZAP+ZM/+ZZv+Zmf+ZzP+Z//+ZAADMMwDMZgDMmQDMzADM/wDMADPMMzPMZjPMmTPMzDPM/zPMAGbMM2bMZmbMmWbMzGbM/2bMAJnMM5nMZpnMmZnMzJnM/5nMAMzMM8zMZszMmczMzMzM/8zMAP/MM//MZv/Mmf/MzP/M///MAAD/MwD/ZgD/mQD/zAD//wD/ADP/MzP/ZjP/mTP/zDP//zP/AGb/M2b/Zmb/mWb/zGb//2b/AJn/M5n/Zpn/mZn/zJn//5n/AMz/M8z/Zsz/mcz/zMz//8z/AP//M///Zv//mf//zP//////AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA3jnFswAAAFJJREFUOE9jaMQN1jA0XscJBq8kqocgHoC7FtlHaxjoJ8nKev06CGO3kxUIwK7E6iCwHBk68dsJjVm6BcIaJIDuTwYUgBYI2JLgYEx9yB5EYwMAMKpxfJ5EspMAAAAASUVORK5CYII=");
    }

    public ImageTagHandler(C1.Framework.Html.HtmlDiv owner, C1.Framework.Style baseStyle) : base(owner, baseStyle) {
    }

    /// <summary>
    /// Wraps parsing in StartBlock/FinishBlock for "img". The ImageElement is added to the
    /// container before its style is known. Inline attribute styles are applied first and then the
    /// tag style, so the tag style sees and can override them.
    /// </summary>
    public override void ParseContent(C1.Framework.Html.HtmlParser parser) {
        parser.StartBlock("img");
        imageElement = new C1.Framework.ImageElement();
        container.Children.Add(imageElement);
        C1.Framework.Style imageStyle = HtmlStyleConverter.CreateDefaultStyle();
        imageStyle = parser.ParseTagInlineStyle(imageStyle, container, inlineStyleAttributes);
        imageStyle = parser.ParseTagStyle(imageStyle, (C1.Framework.Element) container);
        imageElement.Style = imageStyle;

        // Only positive style sizes are copied; otherwise the element keeps its own default size.
        if (imageStyle.Width > 0)
            imageElement.Width = imageStyle.Width;

        if (imageStyle.Height > 0)
            imageElement.Height = imageStyle.Height;

        if (imageStyle.EnforceRtl)
            imageElement.RightToLeft = imageStyle.RightToLeft;


        // A missing or empty src leaves the element with no image.
        if (parser.Attributes["src"] is string source && source.Length > 0)
            LoadImage(parser, source);

        // Advances the parser past the img tag, which has no separate closing tag to consume.
        parser.Read();
        parser.FinishBlock("img");
    }

    private void LoadImage(C1.Framework.Html.HtmlParser parser, string source) {
        var htmlElement = container.GetParentOfType(typeof(C1.Framework.Html.HtmlElement)) as C1.Framework.Html.HtmlElement;
        if (htmlElement != null && htmlElement.ImageDictionary != null) {
            var key =
                source.StartsWith("res://")
                    ? source.Substring(6)
                    : source;
            var image = htmlElement.ImageDictionary[key] as System.Drawing.Image;

            if (image != null) {
                SetImage(image);
                return;
            }
        }

        var baseUrl = htmlElement != null ? htmlElement.Url : string.Empty;
        // The "is not { Connected: true }" pattern also matches a null htmlElement. The image
        // loads synchronously when there is no connected host or when the resolved source is not
        // http or is already cached. Any exception leaves the element without an image.
        if (htmlElement is not { Connected: true } || ContentLoader.IsCachedOrLocal(baseUrl, source)) {
            try {
                SetImage(ContentLoader.GetImage(baseUrl, source, true));
            } catch (System.Exception) {
            }
        } else {
            // Otherwise the placeholder is shown at once, and a background thread replaces it once
            // the download finishes.
            imageElement.Image = placeholderImage;
            var loader = new AsyncImageLoader(this, source, baseUrl);
            loader.Start();
        }
    }

    /// <summary>
    /// Stretch scaling makes the image fill the element's size set from the width and height
    /// styles. This method runs on the loader thread when called by AsyncImageLoader.
    /// </summary>
    internal void SetImage(System.Drawing.Image image) {
        imageElement.Image = image;
        imageElement.Style.ImageScaling = C1.Framework.ImageScaling.Stretch;
    }

    /// <summary>
    /// Carries the owner, source and base URL into a new thread so the blocking http download does
    /// not run during parsing.
    /// </summary>
    private class AsyncImageLoader {
        private ImageTagHandler owner;
        private string source;
        private string baseUrl;

        public AsyncImageLoader(ImageTagHandler owner, string source, string baseUrl) {
            this.owner = owner;
            this.source = source;
            this.baseUrl = baseUrl;
        }

        public void Start() {
            System.Threading.Thread thread = new System.Threading.Thread(Run);
            thread.Start();
        }

        /// <summary>
        /// Exceptions are swallowed, so a failed download leaves the placeholder in place.
        /// </summary>
        private void Run() {
            try {
                this.owner.SetImage(ContentLoader.GetImage(this.baseUrl, this.source, true));
            } catch (System.Exception) {
            }
        }
    }
}

internal class ListElement : C1.Framework.Html.HtmlDiv {
    private const int MarkerGap = 8;
    private const int RomanIndent = 60;
    /// <summary>
    /// Replaced by both constructors; the parameterless one uses Textbox.
    /// </summary>
    private ToolbarItemKind markerType = ToolbarItemKind.Progress;
    private int startNumber = 1;

    public ListElement(ToolbarItemKind markerType) {
        this.markerType = markerType;
    }

    public ListElement() : this(ToolbarItemKind.Textbox) {
    }

    /// <summary>
    /// Marks the list dirty only when the value changes.
    /// </summary>
    public ToolbarItemKind MarkerType {
        get => markerType;
        set {
            if (markerType != value) {
                markerType = value;
                SetDirty();
            }
        }
    }

    /// <summary>
    /// EnsureMarkers runs first so there is one marker per list item before layout. Lists of 18 or
    /// more items with Dropdown or Checkbox markers get a left margin of at least RomanIndent (60)
    /// to fit wider numerals.
    /// </summary>
    public override void Layout(System.Drawing.Graphics graphics) {
        int count = EnsureMarkers();
        if (Style != null && Style.Margins.Left < ListElement.RomanIndent && count >= 18
            && (markerType == ToolbarItemKind.Dropdown || markerType == ToolbarItemKind.Checkbox)) {
            C1.Framework.Thickness margins = Style.Margins;
            margins.Left = ListElement.RomanIndent;
            Style.Margins = margins;
        }

        // Markers are laid out after the items, because each marker is placed from its item's
        // final position.
        base.Layout(graphics);
        for (var index = 0; index < count; ++index) {
            C1.Framework.Html.HtmlDiv item = GetItem(index);
            ListMarker marker = GetMarker(index);
            marker.Layout(graphics);
            // In right-to-left lists the marker starts 8 pixels past the item's right edge.
            // Otherwise its width grows to end 8 pixels before the item's left edge, and the
            // far-aligned text sits against that gap. Example: an item at Left 40 gives a marker
            // at least 32 wide.
            if (RightToLeft) {
                marker.Left = item.Left + item.Width + 8;
            } else {
                marker.Width = System.Math.Max(marker.Width, item.Left - 8);
            }

            marker.Top = item.Top;
            // EnsureMarkers hid every marker, so only markers paired with an item are made visible
            // again here.
            marker.SetFlags(C1.Framework.Element.ElementFlags.Visible, true);
            marker.Visible = true;
            marker.SetDirty(false);
        }

        SetDirty(false);
    }

    /// <summary>
    /// The existing clip is saved and restored around drawing. Children are drawn only if visible
    /// and if their bounds, offset by the list origin, intersect the visible clip region.
    /// </summary>
    public override void RenderChildren(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds) {
        if (!HasChildren) {
            return;
        }

        System.Drawing.Region clip = graphics.Clip;
        graphics.IntersectClip(bounds);
        foreach (C1.Framework.Element element in Children) {
            if (element.Visible) {
                System.Drawing.Rectangle childBounds = element.Bounds;
                childBounds.Offset(bounds.Location);
                if (graphics.IsVisible(childBounds)) {
                    element.Render(graphics, childBounds);
                }
            }
        }

        graphics.Clip = clip;
    }

    protected override void ParseOpenTag(C1.Framework.Html.HtmlParser parser) {
        base.ParseOpenTag(parser);
        if (Style != null && Style.EnforceRtl) {
            RightToLeft = Style.RightToLeft;
        }

        // "ol" defaults to Button (decimal numbers) and any other tag to Textbox. The circle,
        // square and disc names are compared case-insensitively. "1", "A", "a", "I" and "i" are
        // compared exactly, because case selects upper or lower letters and numerals. Unknown
        // types keep the default.
        markerType = parser.Tag == "ol" ? ToolbarItemKind.Button : ToolbarItemKind.Textbox;
        if (parser.Attributes["type"] is string type) {
            var lowerType = type.ToLower();
            if (lowerType == "circle") {
                markerType = ToolbarItemKind.Image;
            } else if (lowerType == "square") {
                markerType = ToolbarItemKind.Progress;
            } else if (lowerType == "disc") {
                markerType = ToolbarItemKind.Textbox;
            } else if (type == "1") {
                markerType = ToolbarItemKind.Button;
            } else if (type == "A") {
                markerType = ToolbarItemKind.Label;
            } else if (type == "a") {
                markerType = ToolbarItemKind.Separator;
            } else if (type == "I") {
                markerType = ToolbarItemKind.Dropdown;
            } else if (type == "i") {
                markerType = ToolbarItemKind.Checkbox;
            }
        }

        // start is parsed only when it begins with a digit. A parse failure such as "12x" or an
        // overflow is ignored, and the previous start number is kept.
        if (parser.Attributes["start"] is string start && start.Length > 0 && char.IsDigit(start, 0)) {
            try {
                startNumber = int.Parse(start);
            } catch {
            }
        }
    }

    /// <summary>
    /// Hides every existing marker and counts markers and list items. If the counts differ, all
    /// markers are removed and one new hidden marker per item is appended, numbered from
    /// startNumber. Example: 3 items and 2 markers with start 5 give new markers 5, 6 and 7.
    /// Returns the item count.
    /// </summary>
    private int EnsureMarkers() {
        var itemCount = 0;
        var markerCount = 0;
        foreach (C1.Framework.Element element in Children) {
            if (element is ListMarker) {
                element.SetFlags(C1.Framework.Element.ElementFlags.Visible, false);
                ++markerCount;
            } else if (element is ListItemElement) {
                ++itemCount;
            }
        }

        if (markerCount != itemCount) {
            // The index steps back after each removal so the child that shifted into this slot is
            // not skipped.
            for (var index = 0; index < Children.Count && markerCount > 0; ++index) {
                if (Children[index] is ListMarker) {
                    Children.RemoveAt(index);
                    --index;
                    --markerCount;
                }
            }

            for (var index = 0; index < itemCount; ++index) {
                var marker = new ListMarker(this, startNumber + index);
                marker.SetFlags(C1.Framework.Element.ElementFlags.Visible, false);
                Children.Add(marker);
            }
        }

        return itemCount;
    }

    /// <summary>
    /// Returns the index-th list item in child order, or null if there are fewer items.
    /// </summary>
    private ListItemElement GetItem(int index) {
        foreach (var element in Children) {
            if (element is ListItemElement item) {
                if (index == 0) {
                    return item;
                }

                --index;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the index-th marker in child order, or null if there are fewer markers.
    /// </summary>
    private ListMarker GetMarker(int index) {
        foreach (var element in Children) {
            if (element is ListMarker marker) {
                if (index == 0) {
                    return marker;
                }

                --index;
            }
        }

        return null;
    }

    /// <summary>
    /// Numbers outside 1..5999 are returned as decimal text. Each decimal digit, from thousands to
    /// ones, selects a row by digit value and a column by position. Example: 1994 gives "M", "CM",
    /// "XC", "IV", which makes "MCMXCIV".
    /// </summary>
    private static string ToRoman(int number) {
        if (number < 1 || number >= 6000) {
            return number.ToString();
        }

        var stringBuilder = new System.Text.StringBuilder(15);
        for (var position = 0; position < 4; ++position) {
            var divisor = (int) System.Math.Pow(10.0, 3 - position);
            var digit = number / divisor;
            number -= digit * divisor;
            if (digit > 0) {
                stringBuilder.Append(RomanDigits[digit - 1, position]);
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Rows are digit 1..9 and columns are thousands, hundreds, tens and ones. The null thousands
    /// entries for digits 6..9 are never reached, because ToRoman rejects 6000 and above.
    /// </summary>
    private static string[,] RomanDigits = new string[9, 4] {
        {"M", "C", "X", "I"}, {"MM", "CC", "XX", "II"}, {"MMM", "CCC", "XXX", "III"},
        {"MMMM", "CD", "XL", "IV"}, {"MMMMM", "D", "L", "V"}, {null, "DC", "LX", "VI"},
        {null, "DCC", "LXX", "VII"}, {null, "DCCC", "LXXX", "VIII"}, {null, "CM", "XC", "IX"}
    };

    private class ListMarker : C1.Framework.TextElement {
        private const string DiscGlyph = "l";
        private const string SquareGlyph = "n";
        private const string CircleGlyph = "¡";
        private static C1.Framework.Style bulletStyle;
        private static C1.Framework.Style numberStyle;

        /// <summary>
        /// Both styles align text to the far edge; bullets additionally use a 6-point Wingdings
        /// font aligned to the bottom.
        /// </summary>
        static ListMarker() {
            numberStyle = HtmlStyleConverter.CreateDefaultStyle();
            numberStyle.HorizontalAlignment = C1.Framework.Alignment.Far;
            bulletStyle = numberStyle.Clone();
            bulletStyle.Font = new System.Drawing.Font("Wingdings", 6f);
            bulletStyle.VerticalAlignment = C1.Framework.Alignment.Far;
        }

        /// <summary>
        /// Bullet kinds use the same characters as DiscGlyph, SquareGlyph and CircleGlyph, drawn in
        /// the Wingdings bullet style, with height 4 less than the list font height. Numbered kinds
        /// end with a period: 3 gives "3.", "c." or "C.", and "iii." or "III." for the Roman kinds.
        /// None leaves the text null.
        /// </summary>
        public ListMarker(ListElement list, int number) {
            var isBullet = false;
            switch (list.MarkerType) {
            case ToolbarItemKind.None:
                Text = null;
                break;
            case ToolbarItemKind.Progress:
                isBullet = true;
                Text = "n";
                break;
            case ToolbarItemKind.Image:
                isBullet = true;
                Text = "¡";
                break;

            case ToolbarItemKind.Textbox:
                isBullet = true;
                Text = "l";
                break;

            case ToolbarItemKind.Button:
                Text = string.Format("{0}.", number);
                break;

            case ToolbarItemKind.Separator:
                // Letters are computed from character codes: number 1 maps to 'a' (97) here and to
                // 'A' (65) below.
                Text = string.Format("{0}.", (char) (number + 97 - 1));
                break;

            case ToolbarItemKind.Label:
                Text = string.Format("{0}.", (char) (number + 65 - 1));
                break;

            case ToolbarItemKind.Checkbox:
                Text = string.Format("{0}.", ListElement.ToRoman(number).ToLower());
                break;

            case ToolbarItemKind.Dropdown:
                Text = string.Format("{0}.", ListElement.ToRoman(number));
                break;
            }

            if (isBullet) {
                Height = C1.Framework.Element.GetFont(list).Height - 4;
                Style = bulletStyle;
            } else {
                Style = numberStyle;
            }
        }
    }
}

internal class ListItemElement : C1.Framework.Html.HtmlDiv {
    /// <summary>
    /// An li refuses table rows, cells and headers, and another li, so a new li closes the current
    /// one instead of nesting inside it.
    /// </summary>
    public override bool CanNestDiv(string tag) {
        if ((tag == "tr" || tag == "td") || tag == "th") {
            return false;
        }

        return tag != Tag;
    }

    public override string Tag => "li";

    /// <summary>
    /// Inside a ListElement the default nesting applies. Elsewhere the parent's last child is
    /// reused if it is a ListElement; otherwise a new "ul" div is created. Either div is added to
    /// the parent and returned as the item's container.
    /// </summary>
    public override C1.Framework.Html.HtmlDiv Nesting(C1.Framework.Html.HtmlDiv parent) {
        if (parent is ListElement) {
            return base.Nesting(parent);
        }

        C1.Framework.Html.HtmlDiv htmlDiv = null;
        var index = parent.Children.Count - 1;
        if (index >= 0) {
            htmlDiv = parent.Children[index] as ListElement;
        }

        if (htmlDiv == null) {
            htmlDiv = C1.Framework.Html.HtmlDiv.CreateForTag("ul", GeneratePdfTags);
        }

        parent.Children.Add(htmlDiv);
        return htmlDiv;
    }
}

/// <summary>
/// All methods share the static cache. Text and images are stored in the same case-insensitive key
/// space, and each read checks the value's type.
/// </summary>
internal class ContentLoader {
    public static string LoadText(string url, bool connected) => ReadText(url, connected);

    public static string LoadTextRelative(string baseUrl, string relUrl, bool connected) => ReadText(ResolveUrl(baseUrl, relUrl), connected);

    public static System.Drawing.Image GetImage(string url, bool connected) => ReadImage(url, connected);

    public static System.Drawing.Image GetImage(string baseUrl, string relUrl, bool connected) => ReadImage(ResolveUrl(baseUrl, relUrl), connected);

    public static bool IsCachedOrLocal(string baseUrl, string relUrl) {
        var resolved = ResolveUrl(baseUrl, relUrl);
        return !resolved.StartsWith("http://") || cache[resolved] != null;
    }

    public static void ClearCache() => cache.Clear();

    /// <summary>
    /// Resource text and local files are read on every call. Only successful http downloads are
    /// cached. A failed http request returns an empty string, and an unmatched URL returns null.
    /// </summary>
    public static string ReadText(string url, bool connected) {
        if (cache[url] is string text) {
            return text;
        }

        var lowerUrl = url.ToLower();
        if (lowerUrl.StartsWith("res://")) {
            using var stream = C1.Framework.ResourceLoader.GetStream(url.Substring(6));
            using System.IO.StreamReader streamReader = new System.IO.StreamReader(stream, System.Text.Encoding.Default);
            return streamReader.ReadToEnd();
        }

        if (lowerUrl.StartsWith("www.")) {
            url = "http://" + url;
        }

        // The request blocks on Result, so the caller's thread waits for the download.
        if (connected && url.ToLower().StartsWith("http://")) {
            using var httpClient = new System.Net.Http.HttpClient();
            var result = httpClient.GetAsync(url).Result;
            if (result.IsSuccessStatusCode) {
                using var stream2 = result.Content.ReadAsStreamAsync().Result;
                using System.IO.StreamReader streamReader2 = new System.IO.StreamReader(stream2, System.Text.Encoding.Default);
                text = streamReader2.ReadToEnd();
                cache[url] = text;
                return text;
            }
            return string.Empty;
        }

        if (System.IO.File.Exists(url)) {
            using System.IO.StreamReader streamReader3 = new System.IO.StreamReader(url, System.Text.Encoding.Default);
            return streamReader3.ReadToEnd();
        }

        return null;
    }

    /// <summary>
    /// Images come from a data URI, an embedded resource, an http download or a file. Only
    /// downloaded and file images are cached.
    /// </summary>
    private static System.Drawing.Image ReadImage(string url, bool connected) {
        if (cache[url] is System.Drawing.Image cached) {
            return cached;
        }

        if (url.StartsWith("data:image/")) {
            // The ";base64," marker must start between index 12 and 16. Example:
            // "data:image/png;base64," puts it at 14 and "data:image/jpeg;base64," at 15. The
            // payload begins 8 characters after the marker.
            var index = url.IndexOf(";base64,");
            if (index > 11 && index < 17) {
                using var memoryStream = new System.IO.MemoryStream(System.Convert.FromBase64String(url.Substring(index + 8)));
                using var decoded = System.Drawing.Image.FromStream(memoryStream);
                // The decoded image is copied into a new Bitmap so the memory stream can be
                // disposed; GDI+ images loaded from a stream need that stream to stay open.
                return new System.Drawing.Bitmap(decoded);
            }
        }

        if (url.StartsWith("res://")) {
            return C1.Framework.ResourceLoader.GetImage(url.Substring(6));
        }

        if (connected && url.StartsWith("http://")) {
            using var httpClient = new System.Net.Http.HttpClient();
            var result = httpClient.GetAsync(url).Result;
            if (result.IsSuccessStatusCode) {
                using var stream = result.Content.ReadAsStreamAsync().Result;
                // Copied into a Bitmap for the same reason before the response stream is disposed.
                // The cache write is locked because this path also runs on AsyncImageLoader
                // threads.
                using var downloaded = System.Drawing.Image.FromStream(stream);
                var image = new System.Drawing.Bitmap(downloaded);
                lock (cache) {
                    cache[url] = image;
                }
                return image;
            }

            return null;
        }

        if (System.IO.File.Exists(url)) {
            // FromFile keeps the file open while the image lives, so the image is copied to a
            // Bitmap and the original is disposed.
            using var image2 = System.Drawing.Image.FromFile(url);
            var bitmap = new System.Drawing.Bitmap(image2);
            cache[url] = bitmap;
            return bitmap;
        }

        return null;
    }

    private static string ResolveUrl(string baseUrl, string relUrl) {
        if (baseUrl == null) {
            baseUrl = string.Empty;
        }

        if (baseUrl.StartsWith("www.")) {
            baseUrl = "http://" + baseUrl;
        }

        if (relUrl.StartsWith("www.")) {
            relUrl = "http://" + relUrl;
        }

        if (relUrl.StartsWith("data:image/")) {
            return relUrl;
        }

        if (relUrl.StartsWith("res://")) {
            return relUrl;
        }

        if (relUrl.StartsWith("http://")) {
            return relUrl;
        }

        if (baseUrl.StartsWith("http://")) {
            var index = relUrl.StartsWith("/") ? baseUrl.IndexOf('/', 8) : baseUrl.LastIndexOf('/');
            if (index > 7) {
                baseUrl = baseUrl.Substring(0, index);
            }

            if (!relUrl.StartsWith("/")) {
                relUrl = "/" + relUrl;
            }

            return baseUrl + relUrl;
        }

        if (relUrl.StartsWith("file:///")) {
            relUrl = relUrl.Substring(8);
            relUrl = LabelTextFormatter.c(relUrl);
            if (relUrl.Length > 2 && relUrl[1] == ':') {
                return relUrl;
            }
        }

        // Other paths are combined with the base's directory, and forward slashes become
        // backslashes.
        if (baseUrl.Length > 0) {
            relUrl = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(baseUrl), relUrl);
        }

        return LabelTextFormatter.c(relUrl.Replace('/', '\\'));
    }

    /// <summary>
    /// Keys compare case-insensitively with the invariant culture, so URLs differing only in case
    /// share an entry.
    /// </summary>
    private static System.Collections.Hashtable cache = new(System.StringComparer.InvariantCultureIgnoreCase);
}

internal class ParagraphElement2 : C1.Framework.Html.HtmlDiv {
    /// <summary>
    /// Only a paragraph whose original tag was center or pre accepts nested divs; a plain p accepts
    /// none.
    /// </summary>
    public override bool CanNestDiv(string tag) {
        if (OriginalTag == "center" || OriginalTag == "pre") {
            return true;
        }

        return false;
    }

    public override string Tag => "p";
}

internal class PreformattedElement : ParagraphElement2 {
    public override string Tag => "pre";
}

internal class FormElement : C1.Framework.Html.HtmlDiv {
    public override string Tag => "form";

    /// <summary>
    /// Returns a new 13-point Courier New font on each call; the caller owns and must dispose it.
    /// </summary>
    public static System.Drawing.Font CreateMonospaceFont() => new System.Drawing.Font("Courier New", 13f);
}
