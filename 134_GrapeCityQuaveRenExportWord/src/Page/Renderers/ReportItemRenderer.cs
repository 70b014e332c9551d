/*
 * Base class for renderers that turn laid-out report areas into Word HTML with VML shapes. It also
 * holds the static helpers that subclasses call from Render. Positioning helpers convert twip
 * coordinates into absolute, page-relative CSS in inches. RenderContainer writes a VML rect, oval
 * or rounded path with fill, border and background image, then renders the non-empty, visible
 * children in ZIndex order through renderers taken from the context. When a container's sides
 * differ from the default border, the shape is left unstroked and each side is drawn afterwards as
 * its own v:line. The table, text and paragraph helpers return CSS strings with mso- properties,
 * and all markup goes through the context's WordHtmlWriter in call order.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Word.Page.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyleEx;
using ArFontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;
using FontWeight = GrapeCity.QuaveRen.Drawing.FontWeight;

namespace GrapeCity.QuaveRen.Export.Word.Page.Renderers
{
    /// <summary>
    /// Subclasses implement Render for one kind of layout area. The static helpers share the
    /// context's writer and image manager, so whatever they write lands in one stream in the order
    /// they are called.
    /// </summary>
    internal abstract class ReportItemRenderer
    {
        /// <summary>
        /// Element name used for rounded rectangles. RenderContainer compares the chosen type with
        /// this value to decide whether to add coordorigin, coordsize and a custom path.
        /// </summary>
        private const string ShapeTypeRoundRect = "shape";
        private const string ShapeTypeEllipse = "oval";
        private const string ShapeTypeRectangle = "rect";
        protected const string DefaultWrapperTag = "span";
        /// <summary>
        /// Size of the rounded-rectangle coordinate space on both axes, so a fraction of 0.25 of
        /// the width becomes 2500 in the path.
        /// </summary>
        private const int ShapeScaleFactor = 10000;

        /// <summary>
        /// Writes the markup for one layout area into context.WordHtmlWriter. RenderContainer calls
        /// this for each visible child, using the renderer returned by context.GetRenderer.
        /// </summary>
        public abstract void Render(ILayoutArea layoutArea, WordRendererContext context);

        /// <summary>
        /// Returns the report item that owns the area's content range, or null when no area is
        /// given.
        /// </summary>
        public static IReportItem GetReportItem(ILayoutArea area)
        {
            if (null == area)
            { return null; }
            return area.ContentRange.Owner;
        }

        /// <summary>
        /// Same as the offset overload with both offsets at zero.
        /// </summary>
        protected static string GetLocationStyle(ILayoutArea layoutArea, WordRendererContext context)
        {
            return GetLocationStyle(layoutArea, context, 0, 0);
        }

        /// <summary>
        /// Builds absolute, page-relative positioning from twips written as inches: a Left of 1440
        /// twips with offsetX 720 gives margin-left:1.5in. A null area is placed at the page origin
        /// plus the offsets. The z-index is added only when both the area and the context are
        /// present.
        /// </summary>
        internal static string GetLocationStyle(ILayoutArea layoutArea, WordRendererContext context, float offsetX, float offsetY)
        {
            var builder = new StringBuilder();
            builder.Append("mso-position-horizontal:absolute;mso-position-horizontal-relative:page;");
            builder.Append("mso-position-vertical:absolute;mso-position-vertical-relative:page;");
            builder.Append("position:absolute;");
            var left = layoutArea?.Left ?? 0;
            var top = layoutArea?.Top ?? 0;
            var inchesLeft =
                Length.FromTwips(left + offsetX).ToInches();
            // The invariant culture keeps the decimal separator a dot whatever the current culture
            // is.
            builder.AppendFormat(CultureInfo.InvariantCulture, "margin-left:{0}in;", inchesLeft);
            var inchesTop =
                Length.FromTwips(top + offsetY).ToInches();
            builder.AppendFormat(CultureInfo.InvariantCulture, "margin-top:{0}in;", inchesTop);

            // Without an area or a context no z-index can be looked up, so the style ends after
            // the margins.
            if (layoutArea == null || context == null)
                return builder.ToString();
            var zIndex = Utils.GetZIndex(layoutArea, context);
            builder.AppendFormat(CultureInfo.InvariantCulture, "z-index:{0};", zIndex);
            return builder.ToString();
        }

        /// <summary>
        /// Returns width and height in inches, each grown by twice the border width so a border on
        /// both sides fits. For example, 2880 twips wide with a 1pt border gives 2in plus 2/72in.
        /// layoutArea must not be null.
        /// </summary>
        protected static string GetSizeStyle(ILayoutArea layoutArea, float? borderWidthInPoints = null)
        {
            // With no border width given, the default of 0pt leaves the sizes as the bare area
            // size.
            var borderWidth = borderWidthInPoints.HasValue ?
                new Length($"{borderWidthInPoints}pt") :
                new Length("0pt");

            var builder = new StringBuilder();

            var length = Length.FromTwips(layoutArea.Width);
            builder.AppendFormat(CultureInfo.InvariantCulture, "width:{0}in;", length.ToInches() + 2f * borderWidth.ToInches());

            length = Length.FromTwips(layoutArea.Height);
            builder.AppendFormat(CultureInfo.InvariantCulture, "height:{0}in;", length.ToInches() + 2f * borderWidth.ToInches());

            return builder.ToString();
        }

        /// <summary>
        /// Takes the name, width and style from the item that owns the area's content.
        /// </summary>
        protected static void RenderBackgroundImage(string imgKey, ILayoutArea layoutArea, WordRendererContext context)
        {
            var item = layoutArea.ContentRange.Owner;
            RenderBackgroundImage(imgKey, layoutArea, context, item.Name, item.Width, item.Style);
        }

        /// <summary>
        /// Writes a v:fill element with the image source, title, tiling type and size. Nothing is
        /// written when the key is null or empty.
        /// </summary>
        internal static void RenderBackgroundImage(string imgKey, ILayoutArea layoutArea, WordRendererContext context,
            string name, Length width, IStyle style)
        {
            if (string.IsNullOrEmpty(imgKey))
                return;

            var htmlWriter = context.WordHtmlWriter;
            htmlWriter.WriteBeginTag("v:fill");

            // Both the source and the image size are resolved from the same key by the image
            // manager.
            var src = context.ImageManager.GetImageSrc(imgKey);
            htmlWriter.WriteAttribute("src", src);
            htmlWriter.WriteAttribute("o:title", name);

            var size = context.ImageManager.GetImageSize(imgKey);

            // The fill size is 5% of the reported image size on each axis, written in points: a
            // 400 by 200 image gives size 20pt, 10pt.
            var dx = size.Width * 0.05f;
            var dy = size.Height * 0.05f;
            // Horizontal position used only for frame fills: -0.5 times (1 minus fill width over
            // item width in points). A 20pt fill in a 100pt item gives -0.4.
            var half = -0.5 * (1 - dx / width.ToPoints());
            // Maps BackgroundRepeat to the VML fill type. Only a case-insensitive "frame" result
            // gets the position attribute.
            var type = Utils.GetBackGroundImageStyle(style.BackgroundRepeat);

            htmlWriter.WriteAttribute("type", type);
            if (string.Compare(type, "frame", true, CultureInfo.InvariantCulture) == 0)
            {
                var position = string.Format(CultureInfo.InvariantCulture, "{0}, 0", half);
                htmlWriter.WriteAttribute("position", position);
            }

            var imgSize = string.Format(CultureInfo.InvariantCulture, "{0}pt, {1}pt", dx, dy);
            htmlWriter.WriteAttribute("size", imgSize);
            htmlWriter.EndTag();
        }

        /// <summary>
        /// With renderStyle on, first writes a VML shape carrying position, size, fill, border,
        /// background image, bookmark and TOC bookmark. It then writes internalContent verbatim,
        /// then every visible, non-empty child through its own renderer. With renderStyle off, the
        /// children are wrapped in a span that carries the bookmarks instead. Sides that differ
        /// from the default border are drawn last as separate lines.
        /// </summary>
        protected static void RenderContainer(ILayoutArea layoutArea, WordRendererContext context, string internalContent, bool renderStyle)
        {
            var htmlWriter = context.WordHtmlWriter;
            // Starts true so that, when renderStyle is false, the per-side group border is never
            // drawn.
            var useDefaultBorder = true;
            var boundsStyle = "";
            var backgroundRendered = false;

            if (renderStyle)
            {
                // Rounded rectangles become a custom shape whose outline comes from GetPath in the
                // ShapeScaleFactor space. Ellipses and everything else use the built-in oval and
                // rect elements.
                var type = GetShapeType(layoutArea);
                htmlWriter.WriteBeginTag("v:" + type);
                if (type == ShapeTypeRoundRect)
                {
                    htmlWriter.WriteAttribute("coordorigin", "0 0");
                    htmlWriter.WriteAttribute("coordsize", string.Format("{0} {0}", ShapeScaleFactor));
                    htmlWriter.WriteAttribute("path", GetPath(layoutArea));
                }

                // Kept in a variable because RenderGroupBorder is passed the same bounds string
                // later.
                boundsStyle = GetLocationStyle(layoutArea, context) +
                    GetSizeStyle(layoutArea);

                htmlWriter.WriteStyle(boundsStyle);

                var backgroundColor = Utils.GetContainerBackcolor(layoutArea);
                var imgKey = context.ImageManager.GetBackgroundImageKey(layoutArea, context);
                // With no color set, fillcolor none is written when an image follows, instead of
                // turning the fill off with filled f.
                RenderBackgroundColor(htmlWriter, backgroundColor, !string.IsNullOrEmpty(imgKey));

                htmlWriter.WriteAttribute("name", layoutArea.Name);

                // Any IShape that is not an IRectangle forces the shape's own stroke. Per-side
                // line borders are therefore drawn only for rectangles and items that are not
                // shapes.
                var isNoneShape = layoutArea.ReportItem is IShape && !(layoutArea.ReportItem is IRectangle);
                useDefaultBorder = (UseDefaultBorder(layoutArea.GetStyle())) | isNoneShape;

                if (useDefaultBorder)
                {
                    RenderBorder(htmlWriter, layoutArea.GetStyle(), true);
                }
                else
                {
                    // The shape stroke is switched off here; the individual sides are drawn after
                    // the children by RenderGroupBorder.
                    htmlWriter.WriteAttribute("stroked", "f");
                }

                RenderBackgroundImage(imgKey, layoutArea, context);

                htmlWriter.CloseTag();
                // The bookmarks come after the shape's start tag is closed, so they sit inside the
                // shape element.
                htmlWriter.WriteBookmark(layoutArea.ReportItem.Bookmark);
                // forceFullTag makes the TOC span close as a full end element inside the shape.
                WriteTocBookmark(context, layoutArea, forceFullTag: true);

                // Records that the bookmarks are already written, so the children render directly
                // instead of inside the span wrapper that would repeat them.
                backgroundRendered = true;
                htmlWriter.WriteEndTag("v:" + type);
            }
             
            if (!string.IsNullOrEmpty(internalContent))
                htmlWriter.WriteLine(internalContent);

            // An area without a children collection stops here, but a non-default border is still
            // drawn first.
            if (layoutArea.Children == null)
            {
                if (renderStyle && !useDefaultBorder)
                {
                    RenderGroupBorder(layoutArea, htmlWriter, layoutArea.GetStyle(), boundsStyle);
                }
                return;
            }

            // Used by both paths below. It reads the given area's children, skips zero-size ones
            // and sorts them by ZIndex, placing children with no report item at 0. OrderBy is
            // stable, so equal ZIndex values keep layout order. A child for which the context
            // returns no renderer is skipped.
            var childRenderAction = new Action<WordRendererContext, ILayoutArea>((ctx, area) =>
            {
                var children = area.Children.Where(x => !x.IsZeroSize()).OrderBy(
                        x => x.ReportItem == null ? 0 : x.ReportItem.ZIndex);
                foreach (var childArea in children)
                {
                    if (!childArea.IsHidden())
                    {
                        var renderer = context.GetRenderer(childArea, ctx.Target);
                        renderer?.Render(childArea, ctx);
                    }
                }
            });

            if (backgroundRendered)
            {
                childRenderAction.Invoke(context, layoutArea);
            }
            else
            {
                // Without a shape the bookmarks still need an element to sit in, so they and the
                // children go inside a span.
                WrapAndExecuteAction(context, DefaultWrapperTag, ctx =>
                {
                    ctx.WordHtmlWriter.WriteBookmark(layoutArea.ReportItem.Bookmark);
                    WriteTocBookmark(ctx, layoutArea);
                    childRenderAction.Invoke(ctx, layoutArea);
                });
            }

            // The per-side lines are written after the children, so they come later in the output
            // than the content they frame.
            if (renderStyle && !useDefaultBorder)
            {
                RenderGroupBorder(layoutArea, htmlWriter, layoutArea.GetStyle(), boundsStyle);
            }
        }

        /// <summary>
        /// Writes fill attributes onto an open VML start tag. An explicit color becomes fillcolor.
        /// With null, empty or none, it writes fillcolor none when an image is present, otherwise
        /// filled f.
        /// </summary>
        internal static void RenderBackgroundColor(WordHtmlWriter htmlWriter, string backgroundColor, bool backgroundImagePresented)
        {
            if (string.IsNullOrEmpty(backgroundColor) || backgroundColor.IsNoneOrEmpty())
            {
                if (backgroundImagePresented)
                {
                    htmlWriter.WriteAttribute("fillcolor", "none");
                }
                else
                {
                    htmlWriter.WriteAttribute("filled", "f");
                }
            }
            else
            {
                htmlWriter.WriteAttribute("fillcolor", backgroundColor);
            }
        }

        /// <summary>
        /// Builds a VML outline for a rounded rectangle in the ShapeScaleFactor space, clockwise
        /// from the end of the top-left corner, closed with x and ended with e. Corner radii in
        /// twips are divided by the area's width or height to become fractions. Example: width
        /// 2000, height 1000 and all radii 200 start at 1000,0, run to 9000,0, then curve to
        /// 10000,2000. A null area or a non-shape item gives an empty string.
        /// </summary>
        private static string GetPath(ILayoutArea layoutArea)
        {
            if (null == layoutArea || !(layoutArea.ReportItem is IShape shape))
            { return string.Empty; }

            // The fractions use the area's size, while GetRadius clamps against the report item's
            // size.
            var width = layoutArea.Width;
            var height = layoutArea.Height;

            var tl = GetRadius(shape, shape.RoundingRadius.TopLeft, shape.RoundingRadius.Default);
            var tr = GetRadius(shape, shape.RoundingRadius.TopRight, shape.RoundingRadius.Default);
            var br = GetRadius(shape, shape.RoundingRadius.BottomRight, shape.RoundingRadius.Default);
            var bl = GetRadius(shape, shape.RoundingRadius.BottomLeft, shape.RoundingRadius.Default);
            var path = new StringBuilder();

            // qx segments start tangent to the x axis and qy segments tangent to the y axis, which
            // is why they alternate as the outline turns each corner.
            path.AppendFormat("m {0},{1} ", Scale(tl / width), 0);
            path.AppendFormat("l {0},{1} ", Scale(1 - tr / width), 0);
            path.AppendFormat("qx {0},{1} ", Scale(1f), Scale(tr / height));
            path.AppendFormat("l {0},{1} ", Scale(1f), Scale(1 - br / height));
            path.AppendFormat("qy {0},{1} ", Scale(1 - br / width), Scale(1f));
            path.AppendFormat("l {0},{1} ", Scale(bl / width), Scale(1f));
            path.AppendFormat("qx {0},{1} ", 0, Scale(1 - bl / height));
            path.AppendFormat("l {0},{1} ", 0, Scale(tl / height));
            path.AppendFormat("qy {0},{1} ", Scale(tl / width), 0);
            path.Append("x e");

            return path.ToString();
        }

        /// <summary>
        /// Maps a 0 to 1 fraction into the integer path space with rounding: 0.33333 becomes 3333.
        /// </summary>
        private static int Scale(float value)
        {
            return (int)Math.Round(value * ShapeScaleFactor);
        }

        /// <summary>
        /// Takes the corner radius, or the default when the corner is undefined, and converts it to
        /// twips. It then floors the value at zero and limits it to half the item's width and half
        /// its height where those are positive. Example: 900 twips on a 1440 by 1000 item becomes
        /// 720, then 500.
        /// </summary>
        private static float GetRadius(IReportItem rectangle, Length radius, Length defaultRadius)
        {
            var r = (radius.IsUndefined ? defaultRadius : radius).ToTwips();
            r = Math.Max(0, r);
            var w = rectangle.Width.ToTwips();
            if (w > 0)
            {
                r = Math.Min(w / 2f, r);
            }
            var h = rectangle.Height.ToTwips();
            if (h > 0)
            {
                r = Math.Min(h / 2f, r);
            }
            return r;
        }

        /// <summary>
        /// ShapeStyle RoundRect and Ellipse map to their element names; every other case, including
        /// a null area or a non-shape item, becomes a plain rect.
        /// </summary>
        private static string GetShapeType(ILayoutArea layoutArea)
        {
            if (layoutArea != null && layoutArea.ReportItem is IShape shape)
            {
                switch (shape.ShapeStyle)
                {
                    case ShapeStyle.RoundRect:
                        return ShapeTypeRoundRect;
                    case ShapeStyle.Ellipse:
                        return ShapeTypeEllipse;
                }
            }
            return ShapeTypeRectangle;
        }

        /// <summary>
        /// True only when every side's style, color and width is unset or equal to the default, so
        /// a single stroke on the shape can draw the whole border.
        /// </summary>
        internal static bool UseDefaultBorder(IStyle style)
        {
            return UseDefaultBorderStyle(style) && UseDefaultBorderColor(style) && UseDefaultBorderWidth(style);
        }

        /// <summary>
        /// A side counts as default when its style is none or empty, or equals DefaultBorderStyle.
        /// A none side therefore still counts as default when the default is visible, and the shape
        /// then gets the default stroke on all sides.
        /// </summary>
        private static bool UseDefaultBorderStyle(IStyle style)
        {
            if ((style.LeftBorderStyle.IsNoneOrEmpty() || style.LeftBorderStyle.Equals(style.DefaultBorderStyle)) &&
                (style.TopBorderStyle.IsNoneOrEmpty() || style.TopBorderStyle.Equals(style.DefaultBorderStyle)) &&
                (style.RightBorderStyle.IsNoneOrEmpty() || style.RightBorderStyle.Equals(style.DefaultBorderStyle)) &&
                (style.BottomBorderStyle.IsNoneOrEmpty() || style.BottomBorderStyle.Equals(style.DefaultBorderStyle)))
                return true;
            return false;
        }

        /// <summary>
        /// Colors are compared as exact ordinal strings, so two different spellings of one color do
        /// not match.
        /// </summary>
        private static bool UseDefaultBorderColor(IStyle style)
        {
            if ((string.IsNullOrEmpty(style.LeftBorderColor) || style.LeftBorderColor.Equals(style.DefaultBorderColor)) &&
                (string.IsNullOrEmpty(style.TopBorderColor) || style.TopBorderColor.Equals(style.DefaultBorderColor)) &&
                (string.IsNullOrEmpty(style.RightBorderColor) || style.RightBorderColor.Equals(style.DefaultBorderColor)) &&
                (string.IsNullOrEmpty(style.BottomBorderColor) || style.BottomBorderColor.Equals(style.DefaultBorderColor)))
                return true;
            return false;
        }

        /// <summary>
        /// Undefined widths count as default; otherwise Length.Equals decides.
        /// </summary>
        private static bool UseDefaultBorderWidth(IStyle style)
        {
            if ((style.LeftBorderWidth.IsUndefined || style.LeftBorderWidth.Equals(style.DefaultBorderWidth)) &&
                (style.TopBorderWidth.IsUndefined || style.TopBorderWidth.Equals(style.DefaultBorderWidth)) &&
                (style.RightBorderWidth.IsUndefined || style.RightBorderWidth.Equals(style.DefaultBorderWidth)) &&
                (style.BottomBorderWidth.IsUndefined || style.BottomBorderWidth.Equals(style.DefaultBorderWidth)))
                return true;
            return false;
        }

        /// <summary>
        /// Converts the area's twip position to point lengths, then draws the four sides.
        /// </summary>
        internal static void RenderGroupBorder(ILayoutArea layoutArea, WordHtmlWriter htmlWriter, IStyle style, string boundsStyle)
        {
            var leftLength = Length.FromTwips(layoutArea.Left, Length.Unit.Point);
            var topLength = Length.FromTwips(layoutArea.Top, Length.Unit.Point);
            RenderGroupBorder(leftLength, topLength, layoutArea, htmlWriter, style, boundsStyle);
        }

        /// <summary>
        /// Draws each side as its own line in page points: verticals at x and x + width,
        /// horizontals at y and y + height. Verticals are extended up by half the top width and
        /// down by half the bottom width; the top line is extended left and right by half the side
        /// widths. A side whose effective width is exactly 1pt gets no extension. Example: a 4pt
        /// top and 2pt bottom make the left line run from y - 2 to y + height + 1.
        /// </summary>
        internal static void RenderGroupBorder(Length left, Length top, ILayoutArea layoutArea, WordHtmlWriter htmlWriter, IStyle style, string boundsStyle)
        {
            var widthLength = Length.FromTwips(layoutArea.Width, Length.Unit.Point);
            var height = Length.FromTwips(layoutArea.Height, Length.Unit.Point);
            var x = left.ToPoints();
            var y = top.ToPoints();
            var left_width = left.ToPoints() + widthLength.ToPoints();
            var top_height = top.ToPoints() + height.ToPoints();

            float maxTopWidth, maxBottomWidth, maxLeftWidth, maxRightWidth;
            // A zero side width falls back to the default width before it is halved.
            var tempWidth = style.TopBorderWidth.ToPoints() == 0f ? style.DefaultBorderWidth.ToPoints() : style.TopBorderWidth.ToPoints();
            maxTopWidth = tempWidth == 1 ? 0 : tempWidth / 2;
            tempWidth = style.BottomBorderWidth.ToPoints() == 0f ? style.DefaultBorderWidth.ToPoints() : style.BottomBorderWidth.ToPoints();
            maxBottomWidth = tempWidth == 1 ? 0 : tempWidth / 2;
            tempWidth = style.LeftBorderWidth.ToPoints() == 0f ? style.DefaultBorderWidth.ToPoints() : style.LeftBorderWidth.ToPoints();
            maxLeftWidth = tempWidth == 1 ? 0 : tempWidth / 2;
            tempWidth = style.RightBorderWidth.ToPoints() == 0f ? style.DefaultBorderWidth.ToPoints() : style.RightBorderWidth.ToPoints();
            maxRightWidth = tempWidth == 1 ? 0 : tempWidth / 2;

            var fromCoordinate = string.Format(CultureInfo.InvariantCulture, "{0}pt,{1}pt", x, y - maxTopWidth);
            var toCoordinate = string.Format(CultureInfo.InvariantCulture, "{0}pt,{1}pt", x, top_height + maxBottomWidth);

            //左
            RenderGroupBorderOneSide(htmlWriter, style, style.LeftBorderStyle, style.LeftBorderColor,
                style.LeftBorderWidth, fromCoordinate, toCoordinate);

            fromCoordinate = string.Format(CultureInfo.InvariantCulture, "{0}pt,{1}pt", left_width, y - maxTopWidth);
            toCoordinate = string.Format(CultureInfo.InvariantCulture, "{0}pt,{1}pt", left_width, top_height + maxBottomWidth);
            //右
            RenderGroupBorderOneSide(htmlWriter, style, style.RightBorderStyle, style.RightBorderColor,
                style.RightBorderWidth, fromCoordinate, toCoordinate);

            fromCoordinate = string.Format(CultureInfo.InvariantCulture, "{0}pt,{1}pt", x - maxLeftWidth, y);
            toCoordinate = string.Format(CultureInfo.InvariantCulture, "{0}pt,{1}pt", left_width + maxRightWidth, y);
            //上
            RenderGroupBorderOneSide(htmlWriter, style, style.TopBorderStyle, style.TopBorderColor,
                style.TopBorderWidth, fromCoordinate, toCoordinate);

            fromCoordinate = string.Format(CultureInfo.InvariantCulture, "{0}pt,{1}pt", x - maxLeftWidth, top_height);
            toCoordinate = string.Format(CultureInfo.InvariantCulture, "{0}pt,{1}pt", left_width + maxRightWidth, top_height);
            //下
            RenderGroupBorderOneSide(htmlWriter, style, style.BottomBorderStyle, style.BottomBorderColor,
                style.BottomBorderWidth, fromCoordinate, toCoordinate);
        }

        /// <summary>
        /// Writes one side as a v:line with a v:stroke child. An empty side style takes the default
        /// style, and an empty default becomes None; invisible or none dash styles write nothing.
        /// An empty color falls back to the default color, then Black. An undefined or zero width
        /// falls back to the default width, then 1pt.
        /// </summary>
        private static void RenderGroupBorderOneSide(WordHtmlWriter htmlWriter, IStyle style, string borderStyle, string borderColor, Length borderWidth, string fromCoordinate, string toCoordinate)
        {
            var defaultDash = string.IsNullOrEmpty(style.DefaultBorderStyle) ? "None" : style.DefaultBorderStyle;
            borderStyle = string.IsNullOrEmpty(borderStyle) ? defaultDash : borderStyle;
            var dashStyle = Utils.GetDashStyle(borderStyle, out var visible, false);
            if (!visible)
                return;

            if (!dashStyle.IsNoneOrEmpty())
            {
                htmlWriter.WriteBeginTag("v:line");
                htmlWriter.WriteAttribute("from", fromCoordinate);
                htmlWriter.WriteAttribute("to", toCoordinate);

                var cssDefaultColor = string.IsNullOrEmpty(style.DefaultBorderColor) ? "Black" : style.DefaultBorderColor;
                borderColor = string.IsNullOrEmpty(borderColor) ? cssDefaultColor : borderColor;
                var cssColor = Utils.GetCSSColor(borderColor);
                htmlWriter.WriteAttribute("strokecolor", cssColor);

                var defaultWidth = style.DefaultBorderWidth.IsUndefined ? new Length("1pt") : style.DefaultBorderWidth;
                borderWidth = borderWidth.IsUndefined || borderWidth.ToTwips() == 0 ? defaultWidth : borderWidth;
                var width = string.Format(CultureInfo.InvariantCulture, "{0}pt", borderWidth.ToPoints());
                htmlWriter.WriteAttribute("strokeweight", width);

                // The line uses the same absolute, page-relative positioning that GetLocationStyle
                // gives the container shape.
                htmlWriter.WriteStyle("mso-position-horizontal:absolute;mso-position-horizontal-relative:page;mso-position-vertical:absolute;mso-position-vertical-relative:page;position:absolute;");

                htmlWriter.CloseTag();
                htmlWriter.WriteBeginTag("v:stroke");
                htmlWriter.WriteAttribute("dashstyle", dashStyle);
                htmlWriter.EndTag(); // v:stroke

                htmlWriter.WriteEndTag("v:line"); // v:line
            }
        }

        /// <summary>
        /// Writes stroke attributes from the default border only. With a visible dash style it sets
        /// stroked t, color and weight, closes the start tag and adds a v:stroke child. With a none
        /// style it writes stroked f only when explicitStrokedF is set, then closes the tag. An
        /// invisible style returns without closing the tag.
        /// </summary>
        internal static void RenderBorder(WordHtmlWriter htmlWriter, IStyle style, bool explicitStrokedF)
        {
            var dashStyle = Utils.GetDashStyle(style.DefaultBorderStyle, out var visible, false);
            if (!visible)
                return;

            if (!dashStyle.IsNoneOrEmpty())
            {
                htmlWriter.WriteAttribute("stroked", "t");

                var borderColor = Utils.GetCSSColor(style.DefaultBorderColor);
                htmlWriter.WriteAttribute("strokecolor", borderColor);

                var borderWidth = string.Format(CultureInfo.InvariantCulture, "{0}pt", style.DefaultBorderWidth.ToPoints());
                htmlWriter.WriteAttribute("strokeweight", borderWidth);

                htmlWriter.CloseTag();

                htmlWriter.WriteBeginTag("v:stroke");
                htmlWriter.WriteAttribute("dashstyle", dashStyle);
                htmlWriter.EndTag(); // v:stroke
            }
            else
            {
                if (explicitStrokedF)
                    htmlWriter.WriteAttribute("stroked", "f");
                htmlWriter.CloseTag();
            }
        }

        /// <summary>
        /// Overload for callers that do not need the resolved table border width.
        /// </summary>
        protected static string GetTableStyle(ILayoutArea area, TableItem tableItem)
        {
            var tableBorderWidth = 0f;
            return GetTableStyle(area, tableItem, ref tableBorderWidth);
        }
        /// <summary>
        /// Builds CSS for a table or cell area. Visible areas get a background, the default
        /// mso-border-alt clamped to 6pt, and per-side borders, and edges not at the first or last
        /// position of the area are set to none. Every area gets page anchoring. Tables add
        /// collapsed borders, z-index, position in inches and zero padding; cells add their width
        /// and zero padding. tableBorderWidth gets the clamped default width, or 1 with no default
        /// border, and is left unchanged for hidden areas.
        /// </summary>
        protected static string GetTableStyle(ILayoutArea area, TableItem tableItem, ref float tableBorderWidth)
        {
            var style = area.GetStyle();

            var builder = new StringBuilder();

            // Areas that are not collapsible are always treated as visible.
            if (!(area is ILayoutAreaCollapsible collapsibleArea) || collapsibleArea.Visible)
            {
                // background only for visible area
                builder.AppendFormat("background:{0};", Utils.GetCSSColor(style.BackgroundColor));

                var defaultStyleString = Utils.GetDashStyle(style.DefaultBorderStyle, out var visible, true);
                var hasBorder = !defaultStyleString.IsNoneOrEmpty();

                if (hasBorder)
                {
                    var borderWidth = style.DefaultBorderWidth.ToPoints();
                    // Clamp: a 10pt default border is written as 6pt.
                    if (borderWidth > 6)
                        borderWidth = 6;
                    tableBorderWidth = borderWidth;

                    //--Possible values are - "none", "single",
                    //--"dashd" = This border is composed of dashes,
                    //--"dot"  = This border is composed of dots,
                    //--"dashdotstroked","double","triple", "thinthickthinsmallgap", "thinthickthinmediumgap",
                    //--"thinthickthinlargegap", "thickthinsmallgap", "thickthinmediumgap", "thickthinlargegap"
                    var lineStyle = "solid";

                    builder.AppendFormat(CultureInfo.InvariantCulture, "mso-border-alt:{0} {1} {2}pt;",
                        lineStyle, Utils.GetCSSColor(style.DefaultBorderColor), borderWidth);
                }
                else
                {
                    tableBorderWidth = 1.0f;
                }

                // When the whole border is one default solid line, mso-border-alt already covers
                // it. A side is then written only when its style is none or empty, or the area is
                // not at that edge.
                var isSolidBorder = hasBorder && UseDefaultBorder(style) && defaultStyleString == "solid";

                if (!isSolidBorder || style.TopBorderStyle.IsNoneOrEmpty() || !area.IsFirstVertically) // otherwise the default border style will be applied
                    ApplyTableBorderStyle(builder, style, area.IsFirstVertically ? style.TopBorderStyle : "none", style.TopBorderColor, style.TopBorderWidth, "mso-border-top-alt:{0} {1} {2}pt;", hasBorder);

                if (!isSolidBorder || style.LeftBorderStyle.IsNoneOrEmpty() || !area.IsFirstHorizontally) // otherwise the default border style will be applied
                    ApplyTableBorderStyle(builder, style, area.IsFirstHorizontally ? style.LeftBorderStyle : "none", style.LeftBorderColor, style.LeftBorderWidth, "mso-border-left-alt:{0} {1} {2}pt;", hasBorder);

                if (!isSolidBorder || style.BottomBorderStyle.IsNoneOrEmpty() || !area.IsLastVertically) // otherwise the default border style will be applied
                    ApplyTableBorderStyle(builder, style, area.IsLastVertically ? style.BottomBorderStyle : "none", style.BottomBorderColor, style.BottomBorderWidth, "mso-border-bottom-alt:{0} {1} {2}pt;", hasBorder);

                if (!isSolidBorder || style.RightBorderStyle.IsNoneOrEmpty() || !area.IsLastHorizontally) // otherwise the default border style will be applied
                    ApplyTableBorderStyle(builder, style, area.IsLastHorizontally ? style.RightBorderStyle : "none", style.RightBorderColor, style.RightBorderWidth, "mso-border-right-alt:{0} {1} {2}pt;", hasBorder);
            }
            // Written for every area, visible or not, table or cell.
            builder.Append("mso-table-anchor-vertical:page;mso-table-anchor-horizontal:page;");

            if (tableItem == TableItem.Table)
            {
                // Open document via MSWord doesn't show border correctly if property insideH or insideV 
                // has value other than none when cells of the table have equal or different widths.
                builder.Append("mso-border-insideh:none;mso-border-insidev:none;");

                // Collapsable table style
                builder.Append("border-collapse:collapse;border:none;mso-table-layout-alt:fixed;");
                var zIndex = Utils.GetZIndex(area);
                builder.AppendFormat("z-index:{0};", zIndex);

                float offsetLeft = 0, offsetTop = 0;
                var left = area.Left;
                var top = area.Top;
                // With a parent offset the position becomes relative to the parent, and the top is
                // kept at least 14.4 twips, so a relative top of 0 is written as 0.01in.
                if (Utils.HasParentOffset(area, out offsetLeft, out offsetTop))
                {
                    left -= offsetLeft;
                    top -= offsetTop;
                    if (top < 14.4f)
                        top = 14.4f;
                }
                builder.AppendFormat(CultureInfo.InvariantCulture, "mso-table-left:{0}in;mso-table-top:{1}in;",
                    Length.FromTwips(left).ToInches(),
                    Length.FromTwips(top).ToInches());

                builder.Append("mso-padding-alt:0pt 0pt 0pt 0pt;");

            }
            else if (tableItem == TableItem.Cell)
            {
                // Cell width in points from twips: 2880 twips gives width:144pt.
                builder.AppendFormat(CultureInfo.InvariantCulture, "width:{0}pt;", Length.FromTwips(area.Width, Length.Unit.Point).ToPoints());
                builder.Append("padding:0pt 0pt 0pt 0pt;");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Appends one side's border through styleFormat. An empty style or color, or a zero width,
        /// falls back to the style's defaults, and the width is clamped to 6pt. An invisible dash
        /// style appends nothing; a none style is written only when outputBorder is set, so the
        /// side can be turned off against a visible default.
        /// </summary>
        private static void ApplyTableBorderStyle(StringBuilder builder, IStyle style, string borderStyle, string borderColor, Length borderWidth, string styleFormat, bool outputBorder)
        {
            var borderStyleString = string.IsNullOrEmpty(borderStyle) ? style.DefaultBorderStyle : borderStyle;
            borderStyleString = Utils.GetDashStyle(borderStyleString, out var visible, true);
            if (!visible)
                return;

            var borderColorString = string.IsNullOrEmpty(borderColor) ? style.DefaultBorderColor : borderColor;

            var borderWidthValue = borderWidth.ToTwips() == 0 ? style.DefaultBorderWidth.ToPoints() : borderWidth.ToPoints();
            if (borderWidthValue > 6)
                borderWidthValue = 6;

            var hasBorder = !borderStyleString.IsNoneOrEmpty();

            if (outputBorder || hasBorder)
                builder.AppendFormat(CultureInfo.InvariantCulture, styleFormat, borderStyleString, Utils.GetCSSColor(borderColorString), borderWidthValue);
        }

        /// <summary>
        /// Returns inline CSS for a text run. An empty text box gets only its color. Otherwise it
        /// adds the font family (CSS-encoded), size, style and weight when set, vertical-align and
        /// text-decoration always, and letter-spacing when non-zero.
        /// </summary>
        protected static string GetTextStyle(IReportItem item, bool isEmptyTextBox)
        {
            var style = item.Style;
            if (isEmptyTextBox)
            {
                return string.Format("color:{0};", Utils.GetCSSColor(style.Color));
            }

            var builder = new StringBuilder();
            //font
            builder.AppendFormat("color:{0};", Utils.GetCSSColor(style.Color));
            if (!string.IsNullOrEmpty(style.FontFamily))
                builder.AppendFormat("font-family:{0};", GrapeCity.QuaveRen.ReportsCore.Tools.StringExtensions.CssEncode(style.FontFamily));
            if (style.FontSize.ToPoints() != 0)
                builder.AppendFormat("font-size:{0};", style.FontSize);
            if (!string.IsNullOrEmpty(style.FontStyle))
                builder.AppendFormat("font-style:{0};", style.FontStyle);
            if (!string.IsNullOrEmpty(style.FontWeight))
                builder.AppendFormat("font-weight:{0};", style.FontWeight);

            // Written even when VerticalAlign is empty, giving a bare vertical-align: property.
            builder.AppendFormat("vertical-align:{0};", style.VerticalAlign);
            builder.AppendFormat("text-decoration:{0};", Utils.GetTextDecoration(style.TextDecoration));

            if (style.CharacterSpacing.ToPoints() != 0)
                builder.AppendFormat("letter-spacing:{0};", style.CharacterSpacing);
            return builder.ToString();
        }


        /// <summary>
        /// Returns paragraph CSS for line height, an exact line-height rule for unrotated text,
        /// justification and decoration. The font's own line spacing is asked for only when a font
        /// size is set. A positive LineSpacing, floored to whole points, is written as a percentage
        /// when a font spacing exists, else in points. With neither, the font spacing (which may be
        /// 0) is written in points.
        /// </summary>
        protected static string GetParagraphStyle(IStyle style, ITextMetricsProvider textMetrics)
        {
            var builder = new StringBuilder();

            int lineSpacing = 0;
            if (style.FontSize.ToPoints() != 0)
            {
                lineSpacing = GetFontLineSpacing(style, textMetrics);
            }

            var intPoints = (int)Math.Floor(style.LineSpacing.ToPoints());

            if (intPoints > 0 && lineSpacing > 0)
            {
                // Integer division: a 30pt LineSpacing over a 14pt font spacing gives 30/14 = 2,
                // so 300%. Any LineSpacing below the font spacing gives 100%.
                int percentage = 100 * (1 + intPoints / lineSpacing);
                builder.AppendFormat("mso-line-height-alt:{0}%;", percentage.ToString(CultureInfo.InvariantCulture));
            }
            else if (intPoints > 0)
            {
                builder.AppendFormat("mso-line-height-alt:{0}pt;", intPoints.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                builder.AppendFormat("mso-line-height-alt:{0}pt;", lineSpacing.ToString(CultureInfo.InvariantCulture));
            }

            // Rotated text keeps the default line-height rule.
            if (style.Angle == 0)
                builder.Append("mso-line-height-rule:exactly;");

            // Only justified text writes text-align and text-justify; other alignments produce
            // neither here.
            if (!string.IsNullOrEmpty(style.TextAlign) && String.Equals(style.TextAlign, "justify", StringComparison.InvariantCultureIgnoreCase))
            {
                builder.AppendFormat("text-align:{0};", style.TextAlign);

                if (style.TextJustify.Length > 0 && !(String.Compare(style.TextJustify, "auto", StringComparison.InvariantCultureIgnoreCase) == 0))
                    builder.AppendFormat("text-justify:{0};", GetTextJustifyValue(style.TextJustify));
            }

            builder.AppendFormat("text-decoration:{0};", Utils.GetTextDecoration(style.TextDecoration));

            return builder.ToString();
        }

        /// <summary>
        /// Lowercases the value and maps distributealllines to its hyphenated form; anything else
        /// passes through lowercased.
        /// </summary>
        private static string GetTextJustifyValue(string textJustify)
        {
            string justify = textJustify.ToLower(CultureInfo.InvariantCulture);
            if (justify == "distributealllines")
            {
                return "distribute-all-lines";
            }
            else
            {
                return justify;
            }
        }

        /// <summary>
        /// Returns the font's line spacing in whole points by dividing the provider's twip value by
        /// 20 and flooring: 275 twips gives 13. Decoration, bold and italic are gathered as flags,
        /// but only italic and bold reach the FontInfo, which always gets no decoration.
        /// </summary>
        private static int GetFontLineSpacing(IStyle style, ITextMetricsProvider textMetrics)
        {
            var size = style.FontSize.ToPoints();
            string fontFamilyName;
            // Microsoft Sans Serif(default) font is used in Word by default
            // If wrong font name given to the word, it uses Arial(it's its default font) instead.
            // In AR if wrong font name is given to the calculation, it is replaced by Tahoma.
            // If font has italic style it effects line spacing in Word and must be processed. 
            try
            {
                fontFamilyName = style.FontFamily;
            }
            catch (ArgumentException)
            {
                fontFamilyName = "Microsoft Sans Serif";
            }
            FontStyle fontStyle = FontStyle.Regular;
            if (!string.IsNullOrEmpty(style.TextDecoration))
            {
                var decoration = style.TextDecoration.ToLowerInvariant();
                if (decoration.Contains("linethrough"))
                    fontStyle |= FontStyle.Strikeout;
                if (decoration.Contains("underline"))
                    fontStyle |= FontStyle.Underline;
            }
            // Any FontWeight value above Normal counts as bold. Enum.Parse throws for a name that
            // is not a FontWeight, and that exception is not caught here.
            if (!string.IsNullOrEmpty(style.FontWeight) &&
                (FontWeight)Enum.Parse(typeof(FontWeight), style.FontWeight, true) > FontWeight.Normal)
            {
                fontStyle |= FontStyle.Bold;
            }
            if (!string.IsNullOrEmpty(style.FontStyle) && style.FontStyle.ToLowerInvariant() == "italic")
                fontStyle |= FontStyle.Italic;

            return (int)Math.Floor(textMetrics.GetFontMetrics(new FontInfo(fontFamilyName, size,
                (fontStyle & FontStyle.Italic) != 0 ? ArFontStyle.Italic : ArFontStyle.Normal,
                (fontStyle & FontStyle.Bold) != 0 ? FontWeight.Bold : FontWeight.Normal,
                FontDecoration.None)).LineSpacing
                / 20f); //Convert twips to points
        }

        /// <summary>
        /// Writes the TOC bookmark span with a separate end tag.
        /// </summary>
        internal static void WriteTocBookmark(WordRendererContext context, ILayoutArea layoutArea)
        {
            WriteTocBookmark(context, layoutArea, false);
        }

        /// <summary>
        /// Writes an empty span styled mso-bookmark with the name the context assigned to this
        /// area. With forceFullTag the writer closes it as a full end element; otherwise it writes
        /// the span end tag. Areas missing from TocBookmarks, or mapped to an empty name, write
        /// nothing.
        /// </summary>
        internal static void WriteTocBookmark(WordRendererContext context, ILayoutArea layoutArea, bool forceFullTag)
        {
            var htmlWriter = context.WordHtmlWriter;
            if (context.TocBookmarks.ContainsKey(layoutArea))
            {
                var tocBookmarkName = context.TocBookmarks[layoutArea];
                if (!string.IsNullOrEmpty(tocBookmarkName))
                {
                    htmlWriter.WriteBeginTag(DefaultWrapperTag);
                    htmlWriter.WriteAttribute("style", "mso-bookmark:" + tocBookmarkName);

                    if (forceFullTag)
                    {
                        htmlWriter.WriteFullEndElement();
                        return;
                    }

                    htmlWriter.WriteEndTag(DefaultWrapperTag);
                }
            }
        }

        /// <summary>
        /// Opens wrapperTag and closes its start tag, lets contentWriter write inside it, then
        /// writes the end tag. A null contentWriter yields an empty element.
        /// </summary>
        internal static void WrapAndExecuteAction(WordRendererContext context, string wrapperTag, Action<WordRendererContext> contentWriter)
        {
            var writer = context.WordHtmlWriter;

            writer.WriteBeginTag(wrapperTag);
            writer.CloseTag();

            contentWriter?.Invoke(context);

            writer.WriteEndTag(wrapperTag);
        }
    }
}
