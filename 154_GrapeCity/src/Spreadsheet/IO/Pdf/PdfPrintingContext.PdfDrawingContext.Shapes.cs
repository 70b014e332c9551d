/*
 * Renders spreadsheet drawing operations (cell borders, lines, rectangles, text and clip regions)
 * onto a PDF graphics surface through the GrapeCity document drawing API, and measures shapes and
 * text for layout. Spreadsheet-side pens, brushes, rich text and rectangles are converted into
 * document-side objects, mostly through the owning printing context, before each call on the
 * graphics object. Shape measurement walks a visual shape tree recursively: geometry bounds come
 * first, then flips and rotations, then children, then the text box, then glow, shadow and
 * reflection effects widen the result. Every clip pushed by IntersectClip must be popped by
 * RestoreClip with the object it returned, innermost first.
 */
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Printing;
using System;
using System.Linq;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;
using TextLayout = GrapeCity.Documents.Text.TextLayout;
using GrapeCity.Spreadsheet.UI;
using DashStyle = GrapeCity.Drawing.DashStyle;
using System.Numerics;
using Point = GrapeCity.Drawing.Point;
using XPen = GrapeCity.Drawing.Pen;
using XRectangle = GrapeCity.Drawing.Rectangle;
using XSize = GrapeCity.Drawing.Size;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    internal sealed partial class PdfPrintingContext
    {
        internal sealed partial class PdfDrawingContext : IDrawingContext
        {
            /// <summary>
            /// Builds a document pen for an ordinary border style, or returns null for any style
            /// with no case below. Each styled case only adjusts width, dash style or dash pattern
            /// and then jumps to the Thin case, which builds the pen. For example, MediumDashDot
            /// sets width 2, a custom dash style and MEDIUM_DASH_DOT, and then falls into the
            /// shared pen construction.
            /// </summary>
            private GrapeCity.Documents.Drawing.Pen GetPen(BorderLine borderLine, IWorkbook workbook)
            {
                // Starting values for a thin solid line; the cases that jump to Thin overwrite
                // only the parts that differ.
                float width = 1f;
                GrapeCity.Documents.Drawing.DashStyle style = GrapeCity.Documents.Drawing.DashStyle.Solid;
                float[] dashPattern = null;

                switch (borderLine.Style)
                {
                    case BorderLineStyle.Thin:
                        var c = borderLine.Color;
                        // An automatic border color has no concrete value of its own, so the
                        // default gridline color is used before the workbook color manager turns
                        // it into ARGB.
                        c = c.IsAutoColor() ? DEFAULT_GRIDLINE_COLOR : c;
                        var argb = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, c);
                        GrapeCity.Documents.Drawing.Pen xpen = new GrapeCity.Documents.Drawing.Pen(System.Drawing.Color.FromArgb(argb.ToArgb()), width);
                        // The dash settings are applied only when a case changed the style. Dashed
                        // sets the Dash style without a pattern, so only the custom styles also
                        // get a pattern.
                        if (style != GrapeCity.Documents.Drawing.DashStyle.Solid)
                        {
                            xpen.DashStyle = style;

                            if (dashPattern != null)
                            {
                                xpen.DashPattern = dashPattern;
                            }
                        }

                        return xpen;
                    case BorderLineStyle.Medium:
                        // Medium and Thick differ from Thin only in width (2 and 3), so they stay
                        // solid.
                        width = 2f;

                        goto case BorderLineStyle.Thin;
                    case BorderLineStyle.Hair:
                        style = GrapeCity.Documents.Drawing.DashStyle.Custom;
                        dashPattern = HAIR;

                        goto case BorderLineStyle.Thin;
                    case BorderLineStyle.Dashed:
                        style = GrapeCity.Documents.Drawing.DashStyle.Dash;

                        goto case BorderLineStyle.Thin;
                    case BorderLineStyle.Dotted:
                        style = GrapeCity.Documents.Drawing.DashStyle.Custom;
                        dashPattern = DASH_PATTERN_DOT;

                        goto case BorderLineStyle.Thin;
                    case BorderLineStyle.Thick:
                        width = 3f;

                        goto case BorderLineStyle.Thin;
                    case BorderLineStyle.MediumDashed:
                        width = 2f;
                        style = GrapeCity.Documents.Drawing.DashStyle.Custom;
                        dashPattern = MEDIUM_DASH;

                        goto case BorderLineStyle.Thin;
                    case BorderLineStyle.DashDot:
                        style = GrapeCity.Documents.Drawing.DashStyle.Custom;
                        dashPattern = DASH_PATTERN_DASH_DOT;

                        goto case BorderLineStyle.Thin;
                    case BorderLineStyle.MediumDashDot:
                        width = 2f;
                        style = GrapeCity.Documents.Drawing.DashStyle.Custom;
                        dashPattern = MEDIUM_DASH_DOT;

                        goto case BorderLineStyle.Thin;
                    case BorderLineStyle.DashDotDot:
                        style = GrapeCity.Documents.Drawing.DashStyle.Custom;
                        dashPattern = DASH_DOT_DOT;

                        goto case BorderLineStyle.Thin;
                    case BorderLineStyle.MediumDashDotDot:
                        width = 2f;
                        style = GrapeCity.Documents.Drawing.DashStyle.Custom;
                        dashPattern = MEDIUM_DASH_DOT_DOT;

                        goto case BorderLineStyle.Thin;
                    // Styles with no case, including the slanted style that DrawBorder handles on
                    // its own, get no pen, and the caller draws nothing for them.
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Draws one cell border edge between two points, in the graphics' current coordinates.
            /// </summary>
            public void DrawBorder(BorderLine borderLine, double x1, double y1, double x2, double y2)
            {
                // The slanted dash-dot style cannot be expressed as a single dashed pen. It is
                // drawn as two 1-unit lines set half a unit either side of the edge, each with its
                // own pattern.
                if (borderLine.Style == BorderLineStyle.SlantDashDot)
                {
                    var c = borderLine.Color;
                    c = c.IsAutoColor() ? DEFAULT_GRIDLINE_COLOR : c;
                    var workbook = (Workbook)Workbook;
                    var argb = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, c);
                    GrapeCity.Documents.Drawing.Pen xpen = new GrapeCity.Documents.Drawing.Pen(System.Drawing.Color.FromArgb(argb.ToArgb()), 1f);

                    // Equal x coordinates mean a vertical edge, so the pair of lines is offset
                    // along x. Otherwise the edge is treated as horizontal and the pair is offset
                    // along y.
                    if (x1 == x2)
                    {
                        // upper slant line
                        xpen.DashPattern = SLANT_DASH_DOT_UP;
                        xpen.DashOffset = 0;
                        _graphics.DrawLine((float)x1 - 0.5f, (float)y1, (float)x2 - 0.5f, (float)y2, xpen);

                        // lower slant line
                        xpen.DashPattern = SLANT_DASH_DOT_DOWN;
                        // The second line starts its pattern one unit later, so its dashes are
                        // staggered against the first line.
                        xpen.DashOffset = 1;
                        _graphics.DrawLine((float)x1 + 0.5f, (float)y1, (float)x2 + 0.5f, (float)y2, xpen);
                    }
                    else
                    {
                        xpen.DashPattern = SLANT_DASH_DOT_UP;
                        xpen.DashOffset = 0;
                        _graphics.DrawLine((float)x1, (float)y1 - 0.5f, (float)x2, (float)y2 - 0.5f, xpen);

                        xpen.DashPattern = SLANT_DASH_DOT_DOWN;
                        xpen.DashOffset = 1;
                        _graphics.DrawLine((float)x1, (float)y1 + 0.5f, (float)x2, (float)y2 + 0.5f, xpen);
                    }

                    return;
                }

                // GetPen returns null for any style it has no case for, and such a border is not
                // drawn.
                var pen = GetPen(borderLine, Workbook);

                if (pen != null)
                {
                    _graphics.DrawLine((float)x1, (float)y1, (float)x2, (float)y2, pen);
                }
            }

            /// <summary>
            /// Draws a plain line with a spreadsheet pen, converted by the printing context; double
            /// coordinates are narrowed to float.
            /// </summary>
            public void DrawLine(XPen pen, double x1, double y1, double x2, double y2)
            {
                _graphics.DrawLine((float)x1, (float)y1, (float)x2, (float)y2, _context.ConvertToPdf(pen));
            }

            public void DrawOptionButton(XRectangle rect, ControlState state, bool isChecked)
            {
            }

            /// <summary>
            /// Fills and then outlines a rectangle, so the outline is painted over the fill's edge.
            /// Either part is skipped when its brush or pen is null.
            /// </summary>
            public void DrawRectangle(GrapeCity.Drawing.Brush brush, XPen pen, XRectangle rect)
            {
                var xrect = ConvertToGdiPlus(rect);

                if (brush != null)
                {
                    var convertBrush = _context.ConvertToPdf(brush);

                    // An image brush is not used as a fill. Its image is drawn stretched over the
                    // whole rectangle, so it is not tiled or cropped.
                    if (convertBrush is GrapeCity.Documents.Drawing.ImageBrush imageBrush)
                    {
                        var image = imageBrush.Image;

                        // NOTE: image need stretch fill for xlsx type drawing 
                        _graphics.DrawImage(image, xrect, null, GrapeCity.Documents.Drawing.ImageAlign.StretchImage, 1);
                    }
                    else
                    {
                        _graphics.FillRectangle(xrect, convertBrush);
                    }
                }

                if (pen != null)
                {
                    var xpen = _context.ConvertToPdf(pen);
                    // A pen the context cannot convert comes back as null, and the outline is then
                    // left out.
                    if (xpen != null)
                    {
                        _graphics.DrawRectangle(xrect, xpen);
                    }
                }
            }

            /// <summary>
            /// Same order as DrawRectangle, fill first and then outline, with corner radii narrowed
            /// to float. Image brushes get no special case here and go straight to FillRoundRect.
            /// </summary>
            public void DrawRoundedRectangle(GrapeCity.Drawing.Brush brush, XPen pen, XRectangle rect, double radiusX, double radiusY)
            {
                var xRadiusX = (float)radiusX;
                var xRadiusY = (float)radiusY;
                var xrect = ConvertToGdiPlus(rect);

                if (brush != null)
                {
                    _graphics.FillRoundRect(
                        xrect,
                        xRadiusX,
                        xRadiusY,
                        _context.ConvertToPdf(brush));
                }

                if (pen != null)
                {
                    _graphics.DrawRoundRect(
                        xrect,
                        xRadiusX,
                        xRadiusY,
                        _context.ConvertToPdf(pen));
                }
            }

            public void DrawSparkline(ISparkline sparkline, int x, int y, int width, int height)
            {
            }

            /// <summary>
            /// Draws a plain string through the printing context after turning the alignment flags
            /// into alignment values. For example, HorizontalCenter|VerticalBottom gives Center and
            /// Bottom.
            /// </summary>
            public void DrawText(string value, Font font, XRectangle rect, DrawingTextFormat drawingTextFormat = DrawingTextFormat.None, double rotation = 0)
            {
                // The font size is scaled by the zoom before drawing, so a 10-point font at
                // ZoomScale 1.5 is passed on as 15.
                font.Size *= ZoomScale;

                // Only the center and right bits are kept. If both are set, the masked value
                // matches neither comparison and alignment falls back to Left; the vertical mask
                // below behaves the same way and falls back to Top.
                var horizontalFormat = drawingTextFormat & (DrawingTextFormat.HorizontalCenter | DrawingTextFormat.HorizontalRight);
                var horizontalAlign =
                    horizontalFormat == DrawingTextFormat.HorizontalCenter
                        ? HorizontalAlignment.Center
                        : horizontalFormat == DrawingTextFormat.HorizontalRight
                            ? HorizontalAlignment.Right
                            : HorizontalAlignment.Left;
                var verticalFormat = drawingTextFormat & (DrawingTextFormat.VerticalCenter | DrawingTextFormat.VerticalBottom);
                var verticalAlign =
                    verticalFormat == DrawingTextFormat.VerticalCenter
                        ? VerticalAlignment.Center
                        : verticalFormat == DrawingTextFormat.VerticalBottom
                            ? VerticalAlignment.Bottom
                            : VerticalAlignment.Top;

                // The wrap flag becomes a bool, and the rotation is truncated to whole degrees, so
                // 45.7 is passed as 45.
                _context.DrawText(
                    value,
                    font,
                    rect,
                    XRectangle.Empty,
                    horizontalAlign,
                    verticalAlign,
                    (drawingTextFormat & DrawingTextFormat.Wrap) != 0,
                    (int)rotation,
                    false);
            }
            /// <summary>
            /// Converts a text document to rich text against the workbook and draws it with no
            /// format flags, so there is no wrapping and no alignment flag is applied.
            /// </summary>
            public void DrawText(TextDocument text, XRectangle rect)
            {
                var richText = text.ToRichText(_workbook);

                DrawText(
                    richText,
                    rect,
                    DrawingTextFormat.None);
            }

            /// <summary>
            /// Lays out rich text within the rectangle's size and draws it at the rectangle's
            /// top-left corner. The base font is the workbook's normal style font.
            /// </summary>
            public void DrawText(RichText richText, XRectangle rect, DrawingTextFormat drawingTextFormat = DrawingTextFormat.None)
            {
                bool wrap = (drawingTextFormat & DrawingTextFormat.Wrap) != 0;
                bool vertical = (drawingTextFormat & DrawingTextFormat.VerticalText) != 0;
                var gv = _context.ConvertToPdf(
                    richText,
                    _workbook._styles.GetNormalStyleRef()._font,
                    1,
                    wrap,
                    vertical);

                // The layout is capped at the rectangle's size. Zoom is applied through
                // FontScaleFactor instead of through the font sizes, since the conversion above
                // was given a scale of 1.
                gv.MaxWidth = (float)rect.Width;
                gv.MaxHeight = (float)rect.Height;
                gv.WrapMode = wrap ? GrapeCity.Documents.Text.WrapMode.WordWrap : GrapeCity.Documents.Text.WrapMode.NoWrap;
                gv.FontScaleFactor = (float)ZoomScale;

                // In vertical text the axes swap. Horizontal flags set ParagraphAlignment (across
                // the columns) and vertical flags set TextAlignment (along each column). The flow
                // direction follows the RightToLeft setting.
                if (vertical)
                {
                    gv.FlowDirection = RightToLeft ? GrapeCity.Documents.Text.FlowDirection.VerticalRightToLeft : GrapeCity.Documents.Text.FlowDirection.VerticalLeftToRight;
                    // Each switch masks several bits together. A combination such as
                    // HorizontalCenter|HorizontalRight matches no case, and the layout keeps its
                    // existing alignment.
                    switch (drawingTextFormat & (DrawingTextFormat.HorizontalJustify | DrawingTextFormat.HorizontalDistributed | DrawingTextFormat.HorizontalRight | DrawingTextFormat.HorizontalCenter))
                    {
                        case DrawingTextFormat.HorizontalCenter:
                            gv.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Center;
                            break;

                        case DrawingTextFormat.HorizontalRight:
                            gv.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Far;
                            break;

                        case DrawingTextFormat.HorizontalJustify:
                            gv.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Justified;
                            break;

                        case DrawingTextFormat.HorizontalDistributed:
                            gv.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Distributed;
                            break;
                    }

                    switch (drawingTextFormat & (DrawingTextFormat.VerticalCenter | DrawingTextFormat.VerticalBottom | DrawingTextFormat.VerticalJustify | DrawingTextFormat.VerticalDistributed))
                    {
                        case DrawingTextFormat.VerticalCenter:
                            gv.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Center;
                            break;

                        case DrawingTextFormat.VerticalBottom:
                            gv.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Trailing;
                            break;

                        case DrawingTextFormat.VerticalJustify:
                            gv.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Justified;
                            break;

                        case DrawingTextFormat.VerticalDistributed:
                            gv.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Distributed;
                            break;
                    }
                }
                else
                {
                    // For horizontal text the mapping is the direct one: horizontal flags set
                    // TextAlignment and vertical flags set ParagraphAlignment, with Right and
                    // Bottom mapping to the trailing and far ends.
                    switch (drawingTextFormat & (DrawingTextFormat.HorizontalJustify | DrawingTextFormat.HorizontalDistributed | DrawingTextFormat.HorizontalRight | DrawingTextFormat.HorizontalCenter))
                    {
                        case DrawingTextFormat.HorizontalCenter:
                            gv.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Center;
                            break;

                        case DrawingTextFormat.HorizontalRight:
                            gv.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Trailing;
                            break;

                        case DrawingTextFormat.HorizontalJustify:
                            gv.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Justified;
                            break;

                        case DrawingTextFormat.HorizontalDistributed:
                            gv.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Distributed;
                            break;
                    }

                    switch (drawingTextFormat & (DrawingTextFormat.VerticalCenter | DrawingTextFormat.VerticalBottom | DrawingTextFormat.VerticalJustify | DrawingTextFormat.VerticalDistributed))
                    {
                        case DrawingTextFormat.VerticalCenter:
                            gv.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Center;
                            break;

                        case DrawingTextFormat.VerticalBottom:
                            gv.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Far;
                            break;

                        case DrawingTextFormat.VerticalJustify:
                            gv.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Justified;
                            break;

                        case DrawingTextFormat.VerticalDistributed:
                            gv.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Distributed;
                            break;
                    }
                }

                // Layout has to run after every property above is set, because the alignments,
                // wrap mode and size limits all affect the computed lines that DrawTextLayout then
                // renders.
                gv.PerformLayout(false);

                _graphics.DrawTextLayout(gv, ConvertToGdiPlus(rect.Location));
            }

            /// <summary>
            /// Pushes the given rectangle as a clip and returns the region object. The caller must
            /// keep it and pass it back to RestoreClip, with pushes and restores balanced in nested
            /// order.
            /// </summary>
            public object IntersectClip(XRectangle clipBounds)
            {
                var clipRegion = this._graphics.CreateClipRegion(ConvertToGdiPlus(clipBounds));
                this._graphics.PushClip(clipRegion);
                return clipRegion;
            }

            /// <summary>
            /// Pops the clip that IntersectClip pushed. The object must be the region that call
            /// returned.
            /// </summary>
            public void RestoreClip(object clipObj)
            {
                this._graphics.PopClip((GrapeCity.Documents.Drawing.IClipRegion)clipObj);
            }

            /// <summary>
            /// Computes the area a visual shape covers, including its children, its text box and,
            /// unless noEffects is set, glow, outer shadow and reflection. The method calls itself
            /// for every child, and each child's own children are measured the same way.
            /// </summary>
            private XRectangle GetActualBounds(PdfVisualShape pdfVisualShape, bool ignoreRotation = false, bool noEffects = false, bool includedChildrenEffects = true)
            {
                XRectangle result;

                // GetRelativeBounds adds parentRotation to the shape's own rotation, so passing
                // the negated rotation cancels it to zero and gives unrotated bounds.
                if (ignoreRotation)
                {
                    result = GetRelativeBounds(pdfVisualShape, -pdfVisualShape.Rotation);
                }
                else
                {
                    result = GetRelativeBounds(pdfVisualShape);
                }

                var childrenActualBounds = result;

                if (pdfVisualShape.ChildCount > 0)
                {
                    for (var i = 0; i < pdfVisualShape.ChildCount; i++)
                    {
                        var childOffset = pdfVisualShape[i].Bounds.Location;

                        // Children are measured recursively. Their effects are dropped when this
                        // call has noEffects set or when includedChildrenEffects is false, and
                        // deeper levels always pass includedChildrenEffects as true.
                        var transBounds = GetActualBounds((PdfVisualShape)pdfVisualShape[i], noEffects: noEffects || !includedChildrenEffects, includedChildrenEffects: true);
                        var shapeBounds = GetRelativeBounds((PdfVisualShape)pdfVisualShape[i], pdfVisualShape.Rotation);
                        shapeBounds.Offset(childOffset);
                        // An empty rectangle means nothing has been collected yet, so the first
                        // non-empty bounds replace it rather than being unioned with it.
                        if (childrenActualBounds.IsEmpty)
                        {
                            childrenActualBounds = transBounds;
                        }
                        else
                        {
                            childrenActualBounds.Union(transBounds);
                        }

                        if (result.IsEmpty)
                        {
                            result = shapeBounds;
                        }
                        else
                        {
                            result.Union(shapeBounds);
                        }
                    }
                }

                // From here the running area is built from the shape's own bounds joined with
                // every child's measured area.
                var actualBounds = childrenActualBounds;

                TextLayout textLayout = null;
                if (pdfVisualShape.PdfTextVisualElement != null)
                {
                    textLayout = pdfVisualShape.PdfTextVisualElement.TextLayout;
                }

                if (textLayout != null)
                {
                    var shapeBounds = pdfVisualShape.Bounds;
                    // The shape's text rectangle is evaluated against its bounds. Only its
                    // top-left corner is kept, and the size is replaced by the laid-out content
                    // size plus all four layout margins, so text that overflows the box is still
                    // counted.
                    var textRectBounds = pdfVisualShape.Shape.ShapeProperties._textRect.Evaluate(pdfVisualShape.Shape, ref shapeBounds);

                    var size = textLayout.ContentRectangle.Size;
                    textRectBounds = new XRectangle(
                        textRectBounds.Left,
                        textRectBounds.Top,
                        textRectBounds.Left + size.Width + textLayout.MarginLeft + textLayout.MarginRight,
                        textRectBounds.Top + size.Height + textLayout.MarginTop + textLayout.MarginBottom);

                    textRectBounds.Offset(pdfVisualShape.PdfTextVisualElement.Offset);

                    var centerX = shapeBounds.X + shapeBounds.Width / 2;
                    var centerY = shapeBounds.Y + shapeBounds.Height / 2;
                    // A vertical flip turns the text upside down, so it is modeled as an extra 180
                    // degrees. For example, a shape rotated 30 degrees with FlipV rotates its text
                    // box by 210 degrees.
                    var rotation = pdfVisualShape.FlipV ? pdfVisualShape.Rotation + 180 : pdfVisualShape.Rotation;
                    if (rotation != 0)
                    {
                        // The text box corners are rotated about the shape's center, and MinMax
                        // reduces the rotated points back to an axis-aligned box.
                        var points = GeometryHelper.Rotate(textRectBounds, GeometryHelper.ToRadians(rotation), centerX, centerY);
                        GeometryHelper.MinMax(points, out textRectBounds.left, out textRectBounds.right, out textRectBounds.top, out textRectBounds.bottom);
                    }

                    var xrect = ConvertToGdiPlus(textRectBounds);

                    var clipRect = XRectangle.Empty;
                    var shape = pdfVisualShape.Shape;
                    var textDoc = shape.TextDocument;
                    var bodyProps = textDoc.BodyProperties;

                    var clipX = bodyProps.HorizontalOverflow == GrapeCity.Drawing.TextOverflowType.Clip;
                    var clipY = bodyProps.VerticalOverflow == GrapeCity.Drawing.TextOverflowType.Clip;
                    // When overflow is clipped on either axis, the text box is cut down to the
                    // shape's own size, placed at the origin. An axis that is not clipped is
                    // stretched to the full int range, so the intersection trims only along the
                    // clipped axis.
                    if (clipX || clipY)
                    {
                        clipRect = new XRectangle(new Point(), pdfVisualShape.Bounds.Size);
                        if (!clipY)
                        {
                            clipRect.top = int.MinValue;
                            clipRect.bottom = int.MaxValue;
                        }
                        else if (!clipX)
                        {
                            clipRect.left = int.MinValue;
                            clipRect.right = int.MaxValue;
                        }

                        // Both rectangles go through ConvertToGdiPlus before intersecting, so the
                        // clip and the text box are compared in the same coordinate space.
                        xrect.Intersect(ConvertToGdiPlus(clipRect));
                    }

                    var textBounds = new XRectangle(xrect.X, xrect.Y, xrect.Right, xrect.Bottom);

                    if (actualBounds.IsEmpty)
                    {
                        actualBounds = textBounds;
                    }
                    else
                    {
                        actualBounds.Union(textBounds);
                    }
                }

                // With noEffects the result stops at geometry, children and text.
                if (noEffects)
                {
                    return actualBounds;
                }

                // Only glow, outer shadow and reflection change the area. The other effect kinds
                // that HasEffects reports are not used in this method.
                if (HasEffects(pdfVisualShape.Effects, out var glowEffect, out var reflectionEffect, out var outerShadowEffect, out var blurEffect, out var soft,
                out var inner, out var fill))
                {
                    if (glowEffect != null)
                    {
                        // Glow widens the area by three quarters of its radius, rounded up, on
                        // every side. For example, a radius of 10 gives 7.5, which rounds up to an
                        // inflation of 8.
                        var radius = (int)Math.Ceiling(glowEffect.Radius * 0.75);
                        actualBounds.Inflate(radius, radius);
                    }

                    if (outerShadowEffect != null)
                    {
                        // The current area is transformed as a rectangle by the shadow's matrix,
                        // which takes the zoom including DPI and the 3D rotation into account. The
                        // bounds of the transformed path are added, so a shadow that is offset,
                        // scaled or skewed is covered.
                        var matrix = OuterShadowTransform(outerShadowEffect, actualBounds, Utils.ZoomScaleIncludeDpi(this), pdfVisualShape.ThreeDRotation);
                        GraphicsPath gp = new GraphicsPath(new IFigure[] { new RectangularFigure(ConvertToGdiPlus(actualBounds)) });
                        gp = gp.TransformPath(matrix);
                        var rect = gp.GetBounds(Matrix3x2.Identity);
                        actualBounds.Union(new XRectangle(rect.X, rect.Y, rect.Right, rect.Bottom));
                    }

                    // The reflection mirrors the current area about the bottom of the
                    // shape-and-children bounds and shifts it down by the distance. For example,
                    // with that bottom at 100, an area from 20 to 110 and distance 5, the
                    // reflection spans 95 to 185 before being inflated by its radius.
                    if (reflectionEffect != null)
                    {
                        var reflectionRect = actualBounds;

                        reflectionRect.Y = childrenActualBounds.Bottom * 2 - actualBounds.Bottom + reflectionEffect.Distance;
                        reflectionRect.Bottom =
                            childrenActualBounds.Bottom * 2 - actualBounds.Top + reflectionEffect.Distance;

                        reflectionRect.Inflate(reflectionEffect.Radius, reflectionEffect.Radius);

                        actualBounds.Union(reflectionRect);
                    }
                }

                return actualBounds;
            }

            /// <summary>
            /// Returns a shape's geometry bounds after stroke width, flips and rotation, offset by
            /// the shape's location. A shape with no geometry list gets its plain size at the
            /// origin instead, without any offset.
            /// </summary>
            private XRectangle GetRelativeBounds(PdfVisualShape pdfVisualShape, double parentRotation = 0)
            {
                if (pdfVisualShape._geometries != null)
                {
                    var globalbounds = XRectangle.Empty;
                    var bounds = globalbounds;
                    var shapeBounds = pdfVisualShape.Bounds;
                    var x1 = shapeBounds.X;
                    var y1 = shapeBounds.Y;
                    // Each geometry's path bounds are in the shape's local space; all of them are
                    // transformed separately and then unioned. An empty geometry list leaves the
                    // result empty apart from the offset.
                    for (var i = 0; i < pdfVisualShape._geometries.Count; i++)
                    {
                        var geom = pdfVisualShape._geometries[i];
                        var gpBounds = geom._path.GetBounds();
                        bounds = new XRectangle(gpBounds.X, gpBounds.Y, gpBounds.Right, gpBounds.Bottom);

                        // A stroked geometry is widened by the widest pen width: half of it for a
                        // centered pen and all of it for an outset pen. Other alignments add
                        // nothing. For example, a centered 4-unit pen widens the box by 2 on each
                        // side.
                        if (geom.Stroke && pdfVisualShape.Stroke != null)
                        {
                            double maxPenWidth = 0;
                            UIHelper.GetMaxPenWidth(pdfVisualShape.Stroke, ref maxPenWidth);

                            switch (pdfVisualShape.Stroke.Alignment)
                            {
                                case GrapeCity.Drawing.PenAlignment.Center:
                                    bounds.Inflate(maxPenWidth / 2, maxPenWidth / 2);
                                    break;

                                case GrapeCity.Drawing.PenAlignment.Outset:
                                    bounds.Inflate(maxPenWidth, maxPenWidth);
                                    break;
                            }
                        }

                        // Half the width and height give the shape's center in local coordinates.
                        // Both the flip and the rotation below pivot around this point.
                        var x = shapeBounds.Width / 2;
                        var y = shapeBounds.Height / 2;

                        if (pdfVisualShape.FlipH || pdfVisualShape.FlipV)
                        {
                            // Flipping is skipped when the shape's bounds are empty, because there
                            // is then no meaningful center to mirror about.
                            if (!shapeBounds.IsEmpty)
                            {
                                bounds = GeometryHelper.Flip(bounds, x, y, pdfVisualShape.FlipH, pdfVisualShape.FlipV);
                            }
                        }

                        var rotation = pdfVisualShape.Rotation;
                        // The parent's rotation is added to the shape's own rotation, so a child
                        // in a rotated group is measured in its parent's orientation.
                        // GetActualBounds also uses this to cancel the shape's own rotation.
                        rotation += parentRotation;

                        if (rotation != 0)
                        {
                            var points = GeometryHelper.Rotate(
                                bounds,
                                GeometryHelper.ToRadians(rotation),
                                x,
                                y);
                            GeometryHelper.MinMax(points, out bounds.left, out bounds.right, out bounds.top, out bounds.bottom);
                        }

                        if (globalbounds.IsEmpty)
                        {
                            globalbounds = bounds;
                        }
                        else
                        {
                            globalbounds.Union(bounds);
                        }
                    }

                    bounds = globalbounds;
                    // The union is built in local coordinates and moved by the shape's position
                    // only once, at the end.
                    bounds.Offset(x1, y1);

                    return bounds;
                }
                else
                {
                    return new XRectangle(new Point(), pdfVisualShape.Bounds.Size);
                }
            }

            /// <summary>
            /// Measures a visual shape without cancelling its rotation. Effects are included only
            /// when containsEffects is true.
            /// </summary>
            private XRectangle MeasureVisualShapePrivate(IVisualShape visualShape, bool containsEffects)
            {
                var actualBounds = GetActualBounds((PdfVisualShape)visualShape, false, !containsEffects);

                return actualBounds;
            }

            /// <summary>
            /// Public measurement always includes effects, so the result covers glow, shadow and
            /// reflection as well as geometry and text.
            /// </summary>
            public XRectangle MeasureVisualShape(IVisualShape visualShape)
            {
                return MeasureVisualShapePrivate(visualShape, true);
            }

            /// <summary>
            /// Measures a text document's size, including its body insets, within the given
            /// available size. The insets are taken out of the available size for layout and added
            /// back to the result.
            /// </summary>
            public XSize MeasureText(TextDocument text, GrapeCity.Drawing.TextFormat baseFormat, XSize size, bool wrapByCharacter = true)
            {
                // Empty or null text is measured as a single space in the base font so that it
                // still has one line's height, but its width is forced to 0.
                if (text == null || string.IsNullOrEmpty(text.Text))
                {
                    var szNull = MeasureText(" ", baseFormat.ToFont(_workbook), size);
                    szNull.Width = 0;

                    return szNull;
                }

                var verticalMarginSize = 0.0;
                var horizontalMarginSize = 0.0;

                var bodyProps = text.BodyProperties;
                var isVertical = false;
                if (bodyProps != null)
                {
                    // Only the two rotated Far East orientations are laid out as vertical text;
                    // every other orientation is measured as horizontal.
                    isVertical =
                        bodyProps.VerticalText == TextOrientation.HorizontalRotatedFarEast
                        || bodyProps.VerticalText == TextOrientation.HorizontalRotatedFarEastRTL;

                    // Insets are rounded up and summed. For example, insets of 7.2 on both sides
                    // become 8 + 8 = 16, and an available width of 100 shrinks to 84. A
                    // non-negative size never drops below 0.
                    horizontalMarginSize = Math.Ceiling(bodyProps.InsetLeft) + Math.Ceiling(bodyProps.InsetRight);
                    if (size.Width >= 0)
                    {
                        size.Width = Math.Max(0, size.Width - horizontalMarginSize);
                    }
                    else
                    {
                        // A negative size is moved toward zero by the margins and capped at 0. For
                        // example, a width of -1 with margins of 10 gives min(0, 9), which is 0.
                        size.Width = Math.Min(0, size.Width + horizontalMarginSize);
                    }

                    verticalMarginSize = Math.Ceiling(bodyProps.InsetTop) + Math.Ceiling(bodyProps.InsetBottom);
                    if (size.Height >= 0)
                    {
                        size.Height = Math.Max(0, size.Height - verticalMarginSize);
                    }
                    else
                    {
                        size.Height = Math.Min(0, size.Height + verticalMarginSize);
                    }
                }

                // The first paragraph's default format, when there is any paragraph, is given to
                // the conversion as the default paragraph format.
                var defParaFormat = text.ParagraphCount > 0 ? text[0].DefaultFormat : null;
                var layout = ConvertToPdf(text, baseFormat, null, null, isVertical, defParaFormat);

                // Missing body properties count as wrapping enabled. When wrapping is on,
                // wrapByCharacter picks character wrapping, which is the default, over word
                // wrapping.
                bool wrapEnabled = text.BodyProperties == null || text.BodyProperties.IsWrapEnabled();
                XSize actualSize = MeasureText(layout, size, (!wrapEnabled ? GrapeCity.Documents.Text.WrapMode.NoWrap : (wrapByCharacter ? GrapeCity.Documents.Text.WrapMode.CharWrap : GrapeCity.Documents.Text.WrapMode.WordWrap)));

                // The inset totals removed above are added back, so the returned size covers the
                // text plus its margins.
                return new XSize(actualSize.Width + horizontalMarginSize, actualSize.Height + verticalMarginSize);
            }
        }
    }
}
