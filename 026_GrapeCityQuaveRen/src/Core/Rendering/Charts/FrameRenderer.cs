/*
 * Paints one layout area of a report page: its background (a solid colour, a gradient or a tiled
 * image), its border sides with their drawing styles and rounded corners, and the text of text
 * items, including alignment, rotation, horizontal scaling and check-box insets. RenderFrame is
 * the entry point. It measures the area, fills the background through
 * FillLayoutAreaBackgroundAndUpdateClip, then hands the borders to RenderAreaLines. The border
 * helpers form a chain: PrepareForPainting builds a BorderEdge2 per side,
 * RenderSpecifiedSidesForStyle decides whether to clip, RenderSpecifiedSides works out the line
 * endpoints for the style, and RenderSpecifiedSide strokes the straight part and the corner arcs.
 * DrawTextArea builds a StringFormatEx through GetAlignments and PrepareStringFormat, and for
 * rotated text it also uses MeasureStringSize and CreateTextTransform. Every PushState on the
 * shared canvas is matched by a PopState on the same path, so clips and transforms never leak to
 * the next area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Text;
using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;
using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;
using ISortingController = GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity.ISortingController;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System.Diagnostics;

    using GrapeCity.QuaveRen.Extensibility.Layout;
    using GrapeCity.QuaveRen.Extensibility.Rendering;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
    using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
    using GrapeCity.QuaveRen.Rendering.Tools;
    using GraphicsRenderContext = GrapeCity.QuaveRen.Drawing.GraphicsRenderContext;

    internal static partial class FrameRenderer
    {
        private const int GradientModeCount = 5;

        public static readonly Color DefaultBackgroundColor = Color.Transparent;

        public static readonly float ToggleImageWidth = 135f;
        public static readonly float ToggleImageHeight = 135f;
        public static readonly float ToggleImageTopOffset = 60f;
        public static readonly float ToggleImageLeftOffset = -30f;
        /// <summary>
        /// The sorting image size and spacing are used by GetSortingTextLocation and
        /// GetAlignedTextLocation. There the spacing is the gap left between the end of the text
        /// and the image, and the width is how much room the image needs before the area's right
        /// padding.
        /// </summary>
        public static readonly float SortingImageWidth = 240f;
        public static readonly float SortingImageHeight = 240f;
        public static readonly float SortingImageTextSpacing = 40f;

        /// <summary>
        /// GetCheckBoxPadding adds PointSize, MediumBorder and the actual border width of one side
        /// to get the inset beside the check mark. For example, with a left border 20 wide, a
        /// left-aligned check gives 180 + 36 + 20 = 236.
        /// </summary>
        internal const float PointSize = 180f;
        private const float MediumBorder = 36f;

        /// <summary>
        /// Builds the edge record for one side. Width is assigned only when the area is the first
        /// or last fragment in that side's direction, so an inner edge where a split area continues
        /// keeps BorderEdge2's default width. For style None it returns early with just position
        /// and style set, so colour and radius stay at their defaults as well.
        /// </summary>
        private static BorderEdge2 PrepareForPainting(BorderType position, BorderDrawingStyle borderStyle,
                                                      IStyle style, ILayoutArea area)
        {
            var result = new BorderEdge2();
            result.Position = position;
            result.Style = borderStyle;
            if (borderStyle == BorderDrawingStyle.None)
                return result;

            // Example: a fragment with IsFirstVertically false gets no Top width, while its Left
            // width is still read if IsFirstHorizontally is true.
            switch (position)
            {
                case BorderType.Top:
                    if (area.IsFirstVertically) result.Width = StyleExtensions.GetBorderWidthTwips(style, position);
                    break;
                case BorderType.Left:
                    if (area.IsFirstHorizontally) result.Width = StyleExtensions.GetBorderWidthTwips(style, position);
                    break;
                case BorderType.Right:
                    if (area.IsLastHorizontally) result.Width = StyleExtensions.GetBorderWidthTwips(style, position);
                    break;
                case BorderType.Bottom:
                    if (area.IsLastVertically) result.Width = StyleExtensions.GetBorderWidthTwips(style, position);
                    break;
            }

            // The colour falls back to the area's default border colour when the style sets none.
            // The radius pair comes from the area's corner roundings for this side, with the area
            // default as fallback.
            result.Color = StyleExtensions.GetBorderColor(style, position, LayoutAreaExtensions.GetDefaultBorderColorForArea(area));
            result.Radius = LayoutAreaExtensions.GetCornerRoundingsForArea(area, position, LayoutAreaExtensions.GetDefaultRoundingForArea(area));

            return result;

        }

        /// <summary>
        /// Works out where one side's line runs, then strokes it with RenderSpecifiedSide, in one
        /// to four passes depending on style. dir1 and dir2 are the signs of the outward direction
        /// on the X and Y axes; Double uses them to split the line. fromAngle is where this side's
        /// first corner arc starts. The two deriver lambdas turn the side's endpoints into arc box
        /// origins and into a shortened straight segment. roundings.Width is the radius at the from
        /// end and roundings.Height the radius at the to end.
        /// </summary>
        private static void RenderSpecifiedSides(IDrawingCanvas canvas, BorderType border, float borderWidth,
                                                 BorderDrawingStyle borderStyle, Color borderColor,
                                                 RectangleF controlBounds, RectangleF clientRect,
                                                 RectangleF displayRect, SizeF roundings)
        {
            // An Undefined style draws nothing and creates no pen.
            if (borderStyle == BorderDrawingStyles.Undefined) return;

            // If border is none of the four sides, the derivers stay null and RenderSpecifiedSide
            // returns without drawing.
            PointF from = new PointF(), to = new PointF();
            var fromRadius = roundings.Width;
            var toRadius = roundings.Height;
            int dir1 = 0, dir2 = 0, fromAngle = 0;
            EndpointDeriver arcDeriveMethod = null, sideDeriveMethod = null;
            switch (border)
            {
                case BorderType.Top:
                    dir2 = 1;
                    // Dashed styles extend the line past the control bounds by AvailableLength on
                    // each end. Example: clientRect.Left 100, controlBounds.Left 80 and width 10
                    // give |80 - 100| - 5 = 15, so from.X = 80 - 15 = 65.
                    if (IsDashedStyle(borderStyle))
                    {
                        from = new PointF(controlBounds.Left - AvailableLength(borderWidth, clientRect.Left, controlBounds.Left), controlBounds.Top);
                        to = new PointF(controlBounds.Right + AvailableLength(borderWidth, clientRect.Right, controlBounds.Right), controlBounds.Top);
                    }
                    else if (borderWidth > 5)
                    {
                        from = new PointF(clientRect.Left, controlBounds.Top);
                        to = new PointF(clientRect.Right, controlBounds.Top);
                    }
                    else
                    {
                        from = new PointF(controlBounds.Left, controlBounds.Top);
                        to = new PointF(controlBounds.Right, controlBounds.Top);
                    }

                    // Top arcs start at 225 degrees; the first covers 225–270 and the second
                    // 270–315, which are the halves of the two top corners on this side.
                    fromAngle = 225;
                    // For Top, the first arc box starts at from itself and the second is shifted
                    // left by toRadius so that its right edge sits on the to point.
                    arcDeriveMethod = (PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                    {
                        fromDerived = new PointF(fromArg.X, fromArg.Y);
                        toDerived = new PointF(toArg.X - toRadius, toArg.Y);
                    };
                    // Shortens the straight segment by half a radius at each end so it meets the
                    // arcs. Example: from.X 0, to.X 1000 and radii 100 and 200 give a segment from
                    // 50 to 900.
                    sideDeriveMethod = (PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                    {
                        fromDerived = new PointF(fromArg.X + fromRadius / 2, fromArg.Y);
                        toDerived = new PointF(toArg.X - toRadius / 2, toArg.Y);
                    };
                    break;
                // Left mirrors Top on the vertical axis. dir1 = 1 makes a Double line step out
                // toward smaller X first.
                case BorderType.Left:
                    dir1 = 1;
                    if (IsDashedStyle(borderStyle))
                    {
                        from = new PointF(controlBounds.Left, controlBounds.Top - AvailableLength(borderWidth, clientRect.Top, controlBounds.Top));
                        to = new PointF(controlBounds.Left, controlBounds.Bottom + AvailableLength(borderWidth, clientRect.Bottom, controlBounds.Bottom));
                    }
                    else if (borderWidth > 5)
                    {
                        from = new PointF(controlBounds.Left, clientRect.Top);
                        to = new PointF(controlBounds.Left, clientRect.Bottom);
                    }
                    else
                    {
                        from = new PointF(controlBounds.Left, controlBounds.Top);
                        to = new PointF(controlBounds.Left, controlBounds.Bottom);
                    }

                    // Left arcs cover 135–180 and 180–225, the left halves of the bottom-left and
                    // top-left corners.
                    fromAngle = 135;
                    arcDeriveMethod = (PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                    {
                        fromDerived = new PointF(toArg.X, toArg.Y - fromRadius);
                        toDerived = new PointF(fromArg.X, fromArg.Y);
                    };
                    sideDeriveMethod = (PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                    {
                        fromDerived = new PointF(fromArg.X, fromArg.Y + toRadius / 2);
                        toDerived = new PointF(toArg.X, toArg.Y - fromRadius / 2);
                    };
                    break;
                // Bottom uses dir2 = -1, so a Double line's first copy moves down, which is
                // outward, before the second moves up.
                case BorderType.Bottom:
                    dir2 = -1;
                    if (IsDashedStyle(borderStyle))
                    {
                        from = new PointF(controlBounds.Left - AvailableLength(borderWidth, clientRect.Left, controlBounds.Left), controlBounds.Bottom);
                        to = new PointF(controlBounds.Right + AvailableLength(borderWidth, clientRect.Right, controlBounds.Right), controlBounds.Bottom);
                    }
                    else if (borderWidth > 5)
                    {
                        from = new PointF(clientRect.Left, controlBounds.Bottom);
                        to = new PointF(clientRect.Right, controlBounds.Bottom);
                    }
                    else
                    {
                        from = new PointF(controlBounds.Left, controlBounds.Bottom);
                        to = new PointF(controlBounds.Right, controlBounds.Bottom);
                    }

                    // Bottom arcs cover 45–90 and 90–135, the lower halves of the bottom-right and
                    // bottom-left corners.
                    fromAngle = 45;
                    arcDeriveMethod = (PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                    {
                        fromDerived = new PointF(toArg.X - fromRadius, toArg.Y - fromRadius);
                        toDerived = new PointF(fromArg.X, fromArg.Y - toRadius);
                    };
                    sideDeriveMethod = (PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                    {
                        fromDerived = new PointF(fromArg.X + toRadius / 2, fromArg.Y);
                        toDerived = new PointF(toArg.X - fromRadius / 2, toArg.Y);
                    };
                    break;
                // Right uses dir1 = -1, so its outward step is toward larger X.
                case BorderType.Right:
                    dir1 = -1;
                    if (IsDashedStyle(borderStyle))
                    {
                        from = new PointF(controlBounds.Right, controlBounds.Top - AvailableLength(borderWidth, clientRect.Top, controlBounds.Top));
                        to = new PointF(controlBounds.Right, controlBounds.Bottom + AvailableLength(borderWidth, clientRect.Bottom, controlBounds.Bottom));
                    }
                    else if (borderWidth > 5)
                    {
                        from = new PointF(controlBounds.Right, clientRect.Top);
                        to = new PointF(controlBounds.Right, clientRect.Bottom);
                    }
                    else
                    {
                        from = new PointF(controlBounds.Right, controlBounds.Top);
                        to = new PointF(controlBounds.Right, controlBounds.Bottom);
                    }

                    // Right arcs cover 315–360 and 360–405, the right halves of the top-right and
                    // bottom-right corners.
                    fromAngle = 315;
                    arcDeriveMethod = (PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                    {
                        fromDerived = new PointF(from.X - fromRadius, from.Y);
                        toDerived = new PointF(toArg.X - toRadius, toArg.Y - toRadius);
                    };
                    sideDeriveMethod = (PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                    {
                        fromDerived = new PointF(fromArg.X, fromArg.Y + fromRadius / 2);
                        toDerived = new PointF(toArg.X, toArg.Y - toRadius / 2);
                    };
                    break;
            }

            // The pen is created with the style's dash pattern and width, then recoloured with the
            // primary colour from GetBorderColors. The using block disposes it after every pass.
            using (var pen = PenFromStyle(canvas, borderStyle, borderColor, borderWidth))
            {
                GetBorderColors(borderStyle, border, borderColor, out var pc, out var sc);
                pen.Color = pc;
                // PenFromStyle has already set a Double pen to a third of the width, so the two
                // strokes placed at ±width/3 cover the outer and inner thirds. Example: width 30
                // gives a pen of 10; the first stroke is centred 10 outward (spanning 5 to 15) and
                // the second is moved 20 back to 10 inward, leaving a 10-wide gap in the middle.
                if (borderWidth > 5 && borderStyle == BorderDrawingStyle.Double)
                {
                    var offset = borderWidth / 3;
                    from.X -= dir1 * offset;
                    from.Y -= dir2 * offset;
                    to.X -= dir1 * offset;
                    to.Y -= dir2 * offset;
                    RenderSpecifiedSide(canvas, pen, from, to, fromRadius, toRadius, fromAngle, arcDeriveMethod, sideDeriveMethod);
                    from.X += dir1 * offset * 2;
                    from.Y += dir2 * offset * 2;
                    to.X += dir1 * offset * 2;
                    to.Y += dir2 * offset * 2;
                    RenderSpecifiedSide(canvas, pen, from, to, fromRadius, toRadius, fromAngle, arcDeriveMethod, sideDeriveMethod);
                }
                else
                {
                    RenderSpecifiedSide(canvas, pen, @from, to, fromRadius, toRadius, fromAngle, arcDeriveMethod, sideDeriveMethod);
                }

                // A secondary colour is set only for Groove and Ridge. It adds a half-width stroke
                // whose centre lies a quarter-width outside the display rectangle. Example: width
                // 20 gives a pen of 10 centred 5 above displayRect.Top for the Top side. This step
                // moves from and to only on the axis across the side.
                if (borderWidth > 5 && sc != Color.Empty)
                {
                    var penOffset = borderWidth / 2;
                    var arrowOffset = penOffset / 2;

                    switch (border)
                    {
                        case BorderType.Top:
                            from.Y = to.Y = displayRect.Top - arrowOffset;
                            break;
                        case BorderType.Left:
                            from.X = to.X = displayRect.Left - arrowOffset;
                            break;
                        case BorderType.Bottom:
                            from.Y = to.Y = displayRect.Bottom + arrowOffset;
                            break;
                        case BorderType.Right:
                            from.X = to.X = displayRect.Right + arrowOffset;
                            break;
                    }

                    pen.Color = sc;
                    pen.Width = penOffset;
                    RenderSpecifiedSide(canvas, pen, from, to, fromRadius, toRadius, fromAngle, arcDeriveMethod, sideDeriveMethod);
                }

                // WindowInset adds a fixed 15-wide stroke, 5 inside the client rectangle. Its
                // colour is the border colour with its lightness scaled by 0.667.
                if (borderStyle == BorderDrawingStyle.WindowInset)
                {
                    switch (border)
                    {
                        case BorderType.Top:
                            from.Y = to.Y = clientRect.Top + 5;
                            break;
                        case BorderType.Left:
                            from.X = to.X = clientRect.Left + 5;
                            break;
                        case BorderType.Bottom:
                            from.Y = to.Y = clientRect.Bottom - 5;
                            break;
                        case BorderType.Right:
                            from.X = to.X = clientRect.Right - 5;
                            break;
                    }

                    pen.Color = ShadeColor(borderColor, 0);
                    pen.Width = 15;
                    RenderSpecifiedSide(canvas, pen, from, to, fromRadius, toRadius, fromAngle, arcDeriveMethod, sideDeriveMethod);
                }
            }
        }

        /// <summary>
        /// Builds a closed polygon that clips a single side's stroke. It runs from the client
        /// rectangle's edge inward to the display rectangle, with its inner corners pulled in by
        /// half of each radius, so the stroke ends on a mitre where it meets a neighbouring side.
        /// Example for Top with clientRect (0,0,1000,500), displayRect (20,20,960,460) and zero
        /// radii: (0,0), (1000,0), (980,20), (20,20).
        /// </summary>
        private static PathEx GetClipPoints(BorderType border, float fromRadius,float toRadius, RectangleF clientRect,RectangleF displayRect)
        {
            Vector2[] points;
            switch (border)
            {
                case BorderType.Left:
                    points = new Vector2[] {
                        new Vector2(clientRect.Left, clientRect.Top),
                        new Vector2(Math.Max(clientRect.Left + toRadius / 2, displayRect.Left), Math.Max(clientRect.Top + toRadius / 2, displayRect.Top)),
                        new Vector2(Math.Max(clientRect.Left + fromRadius / 2, displayRect.Left), Math.Min(clientRect.Bottom - fromRadius / 2, displayRect.Bottom)),
                        new Vector2(clientRect.Left, clientRect.Bottom),

                    };

                    // Only the Left case adds points 10 units outside the client edge when a
                    // radius is set, which widens the clip so the outward part of the arcs is not
                    // cut off.
                    if (fromRadius > 0 || toRadius > 0)
                    {
                        var pointList = new List<Vector2>(points);
                        pointList.Insert(0, new Vector2(clientRect.Left - 10, clientRect.Top));
                        pointList.Add(new Vector2(clientRect.Left - 10, clientRect.Bottom));
                        points = pointList.ToArray();
                    }

                    break;
                case BorderType.Top:
                    points = new Vector2[] {
                        new Vector2(clientRect.Left, clientRect.Top),
                        new Vector2(clientRect.Right, clientRect.Top),
                        new Vector2(Math.Min(clientRect.Right - toRadius / 2, displayRect.Right), Math.Max(clientRect.Top + toRadius / 2, displayRect.Top)),
                        new Vector2(Math.Max(clientRect.Left + fromRadius / 2, displayRect.Left), Math.Max(clientRect.Top + fromRadius / 2, displayRect.Top)),

                    };
                    break;
                case BorderType.Right:
                    points = new Vector2[] {
                        new Vector2(clientRect.Right, clientRect.Bottom),
                        new Vector2(Math.Min(clientRect.Right - toRadius / 2, displayRect.Right), Math.Min(clientRect.Bottom - toRadius / 2, displayRect.Bottom)),
                        new Vector2(Math.Min(clientRect.Right - fromRadius / 2, displayRect.Right), Math.Max(clientRect.Top + fromRadius / 2, displayRect.Top)),
                        new Vector2(clientRect.Right, clientRect.Top),

                    };
                    break;
                case BorderType.Bottom:
                    points = new Vector2[] {
                        new Vector2(clientRect.Left, clientRect.Bottom),  
                        new Vector2(Math.Max(clientRect.Left + toRadius / 2, displayRect.Left), Math.Min(clientRect.Bottom - toRadius / 2, displayRect.Bottom)),
                        new Vector2(Math.Min(clientRect.Right - fromRadius / 2, displayRect.Right), Math.Min(clientRect.Bottom - fromRadius / 2, displayRect.Bottom)),
                        new Vector2(clientRect.Right, clientRect.Bottom),
                    };
                    break;
                // Any other BorderType value throws ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(border), border, null);
            }

            PathEx path = new PathEx();
            path.AddLines(points);
            path.CloseAllFigures();
            return path;
        }

        /// <summary>
        /// Builds one polygon covering two adjacent sides, with the free ends mitred toward the
        /// display rectangle. Only four pairings are handled: Top with Left, Right with Top, Bottom
        /// with Left and Bottom with Right, in that order of arguments. For any other pairing
        /// points stays null.
        /// </summary>
        private static PathEx GetClipPoints(BorderEdge2 border1, BorderEdge2 border2,
                                            RectangleF clientRect, RectangleF displayRect)
        {
            Vector2[] points = null;
            switch (border1.Position)
            {
                case BorderType.Top:
                    switch (border2.Position)
                    {
                        case BorderType.Left:
                            points = new Vector2[] {
                                    new Vector2(Math.Max(clientRect.Left + border2.Radius.Width / 2, displayRect.Left), Math.Min(clientRect.Bottom - border2.Radius.Width / 2, displayRect.Bottom)),
                                    new Vector2(clientRect.Left, clientRect.Bottom),
                                    new Vector2(clientRect.Left, clientRect.Top),
                                    new Vector2(clientRect.Right, clientRect.Top),
                                    new Vector2(Math.Min(clientRect.Right - border1.Radius.Height/2, displayRect.Right), Math.Max(clientRect.Top + border1.Radius.Height / 2, displayRect.Top)),
                                };
                            break;
                    }

                    break;
                case BorderType.Right:
                    switch (border2.Position)
                    {
                        case BorderType.Top:
                            points = new Vector2[] {
                                        new Vector2(Math.Max(clientRect.Left + border2.Radius.Width / 2, displayRect.Left), Math.Max(clientRect.Top + border2.Radius.Width / 2, displayRect.Top)),
                                        new Vector2(clientRect.Left, clientRect.Top),
                                        new Vector2(clientRect.Right, clientRect.Top),
                                        new Vector2(clientRect.Right, clientRect.Bottom),
                                        new Vector2(Math.Min(clientRect.Right - border1.Radius.Height/2, displayRect.Right), Math.Min(clientRect.Bottom - border1.Radius.Height / 2, displayRect.Bottom)),
                            };
                            break;
                    }

                    break;
                case BorderType.Bottom:
                    switch (border2.Position)
                    {
                        case BorderType.Left:
                            points = new Vector2[] {
                                    new Vector2(Math.Max(clientRect.Left + border2.Radius.Height / 2, displayRect.Left), Math.Max(clientRect.Top + border2.Radius.Height / 2, displayRect.Top)),
                                    new Vector2(clientRect.Left, clientRect.Top),
                                    new Vector2(clientRect.Left, clientRect.Bottom),
                                    new Vector2(clientRect.Right, clientRect.Bottom),
                                    new Vector2(Math.Min(clientRect.Right - border1.Radius.Width/2, displayRect.Right), Math.Min(clientRect.Bottom - border1.Radius.Width / 2, displayRect.Bottom)),
                                };
                            break;
                        case BorderType.Right:
                            points = new Vector2[] {
                                    new Vector2(Math.Min(clientRect.Right - border2.Radius.Width / 2,displayRect.Right), Math.Max(clientRect.Top + border2.Radius.Width / 2, displayRect.Top)),
                                    new Vector2(clientRect.Right, clientRect.Top),
                                    new Vector2(clientRect.Right, clientRect.Bottom),
                                    new Vector2(clientRect.Left, clientRect.Bottom),
                                    new Vector2(Math.Max(clientRect.Left + border1.Radius.Height / 2, displayRect.Left), Math.Min(clientRect.Bottom - border1.Radius.Height / 2, displayRect.Bottom)),
                                };
                            break;
                    }

                    break;
            }

            PathEx path = new PathEx();
            path.AddLines(points);
            path.CloseAllFigures();
            return path;
        }

        /// <summary>
        /// Draws one side, clipping it to its mitred polygon when needed. Because &amp;&amp; binds
        /// tighter than ||, the test reads (width &gt; 5 and some other side needs a padding
        /// adjustment) or hasRoundedCorners. Rounded corners alone therefore always turn clipping
        /// on, whatever the width.
        /// </summary>
        private static void RenderSpecifiedSidesForStyle(IDrawingCanvas canvas, BorderEdge2 border, RectangleF areaRect,RectangleF clientRect, RectangleF displayRect,
                                                 IEnumerable<BorderEdge2> otherBorders, bool hasRoundedCorners)
        {
            if (border.Width > 5 && otherBorders.Any(b => IsNeedToAdaptPaddingZone(b, border)) || hasRoundedCorners)
            {
                PathEx path = GetClipPoints(border.Position, border.Radius.Width, border.Radius.Height, clientRect, displayRect);
                // WithClip applies the path only while the lambda runs, so the clip does not
                // affect later sides.
                canvas.WithClip(path, () => { RenderSpecifiedSides(canvas, border.Position, border.Width, border.Style, border.Color, areaRect, clientRect, displayRect, border.Radius); });
            }
            else
            {
                RenderSpecifiedSides(canvas, border.Position, border.Width, border.Style, border.Color, areaRect,clientRect, displayRect, border.Radius);
            }
        }

        /// <summary>
        /// Decides whether a joint between two sides needs the mitred clip. Parallel sides and any
        /// dashed side never need it; otherwise it is needed when the colours differ or either side
        /// is not a plain line. Examples: Top Solid black and Left Solid red give true; both Solid
        /// black give false; a Double Top next to a Solid Left gives true.
        /// </summary>
        private static bool IsNeedToAdaptPaddingZone(BorderEdge2 b1, BorderEdge2 b2)
        {
            bool parallelBorders = IsParallelBorders(b1.Position, b2.Position);
            if (parallelBorders || IsDashedStyle(b1.Style) || IsDashedStyle(b2.Style))
            {
                return false;
            }

            if (b1.Color != b2.Color
                || !IsLineStyle(b1.Style)
                || !IsLineStyle(b2.Style))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Detects opposite sides by adding the BorderType numeric values. The result depends on
        /// the enum's numbering: renumbering BorderType changes which pairs count as parallel. The
        /// same side passed twice is reported as not parallel.
        /// </summary>
        private static bool IsParallelBorders(BorderType b1, BorderType b2)
        {
            if (b1 == b2)
            {
                return false;
            }

            return (int)b1 + (int)b2 == (int)BorderType.Left + (int)BorderType.Right
                   || (int)b1 + (int)b2 == (int)BorderType.Top + (int)BorderType.Bottom;
        }

        /// <summary>
        /// After IsNeedToAdaptPaddingZone has already excluded dashed styles, this test passes only
        /// Solid there.
        /// </summary>
        private static bool IsLineStyle(BorderDrawingStyle style)
        {
            return style == BorderDrawingStyle.Solid || IsDashedStyle(style);
        }

        private static bool IsDashedStyle(BorderDrawingStyle style)
        {
            return style == BorderDrawingStyle.DashDot || style == BorderDrawingStyle.DashDotDot ||
                   style == BorderDrawingStyle.Dashed || style == BorderDrawingStyle.Dotted;
        }

        /// <summary>
        /// Returns the gap between the outer and inner coordinates less half the border width.
        /// Dashed sides use this distance to reach past the control bounds.
        /// </summary>
        private static float AvailableLength(float borderWidth, float outer, float inner)
        {
            return (float)(Math.Abs(inner - outer) - borderWidth / 2);
        }

        /// <summary>
        /// Draws two or three adjoining sides that share one style as a single polyline, so their
        /// corners join without gaps. The pen's width, style and colour come from borderGroup[0]
        /// alone, so the caller must group only matching sides. PrepareSideForDrawing stores the
        /// endpoints on the passed edge objects, and they are read back here.
        /// </summary>
        private static void RenderSpecifiedSidesAsGroup(IDrawingCanvas canvas, BorderEdge2[] borderGroup,
                                                        BorderEdge2 bottomBorder, BorderEdge2 rightBorder, BorderEdge2 topBorder, BorderEdge2 leftBorder,
                                                        RectangleF areaRect, RectangleF clientRect)
        {
            List<PointF> points = new List<PointF>();

            if (borderGroup.Length == 3)
            {
                var absenseBorders = new List<BorderType> { BorderType.Bottom, BorderType.Left, BorderType.Right, BorderType.Top };

                absenseBorders.RemoveAll(bt => borderGroup.Any(b => b.Position == bt));

                // With three sides, the missing side decides the shape. The side facing the gap is
                // prepared at full area length, and the two flanking sides at client-rectangle
                // length. Example for a missing Top: (Left, client.Top) → (Left, area.Bottom) →
                // (Right, area.Bottom) → (Right, client.Top), a U open at the top.
                var borderType = absenseBorders.First();
                switch (borderType)
                {
                    case BorderType.Top:
                        PrepareSideForDrawing(leftBorder, areaRect, clientRect);
                        PrepareSideForDrawing(bottomBorder, areaRect, areaRect);
                        PrepareSideForDrawing(rightBorder, areaRect, clientRect);
                        points.Add(leftBorder.From);
                        points.Add(bottomBorder.From);
                        points.Add(bottomBorder.To);
                        points.Add(rightBorder.From);
                        break;
                    case BorderType.Left:
                        PrepareSideForDrawing(topBorder, areaRect, clientRect);
                        PrepareSideForDrawing(rightBorder, areaRect, areaRect);
                        PrepareSideForDrawing(bottomBorder, areaRect, clientRect);
                        points.Add(topBorder.From);
                        points.Add(rightBorder.From);
                        points.Add(rightBorder.To);
                        points.Add(bottomBorder.From);
                        break;
                    case BorderType.Bottom:
                        PrepareSideForDrawing(leftBorder, areaRect, clientRect);
                        PrepareSideForDrawing(topBorder, areaRect, areaRect);
                        PrepareSideForDrawing(rightBorder, areaRect, clientRect);
                        points.Add(leftBorder.To);
                        points.Add(topBorder.From);
                        points.Add(topBorder.To);
                        points.Add(rightBorder.To);
                        break;
                    case BorderType.Right:
                        PrepareSideForDrawing(topBorder, areaRect, clientRect);
                        PrepareSideForDrawing(leftBorder, areaRect, areaRect);
                        PrepareSideForDrawing(bottomBorder, areaRect, clientRect);
                        points.Add(topBorder.To);
                        points.Add(leftBorder.From);
                        points.Add(leftBorder.To);
                        points.Add(bottomBorder.To);
                        break;
                }

                DrawBorderLines(canvas, borderGroup[0].Width, borderGroup[0].Style, borderGroup[0].Color, points.ToArray());
            }
            else if (borderGroup.Length == 2)
            {
                // With two sides, only the four listed orderings of borderGroup are drawn. Each
                // gives an L whose long leg is stretched to the client edge. Any other order
                // leaves points empty, and nothing is drawn.
                if (borderGroup[0].Position == BorderType.Top && borderGroup[1].Position == BorderType.Left)
                {
                    PrepareSideForDrawing(leftBorder, areaRect, areaRect);
                    PrepareSideForDrawing(topBorder, areaRect, clientRect);
                    // For Top then Left this gives (area.Left, client.Bottom) → (area.Left,
                    // area.Top) → (client.Right, area.Top).
                    leftBorder.To = new PointF(leftBorder.To.X, clientRect.Bottom);
                    points.Add(leftBorder.To);
                    points.Add(leftBorder.From);
                    points.Add(topBorder.To);
                }

                if (borderGroup[0].Position == BorderType.Bottom && borderGroup[1].Position == BorderType.Right)
                {
                    PrepareSideForDrawing(rightBorder, areaRect, areaRect);
                    PrepareSideForDrawing(bottomBorder, areaRect, clientRect);
                    rightBorder.From = new PointF(rightBorder.From.X, clientRect.Y);
                    points.Add(rightBorder.From);
                    points.Add(rightBorder.To);
                    points.Add(bottomBorder.From);
                }

                if (borderGroup[0].Position == BorderType.Bottom && borderGroup[1].Position == BorderType.Left)
                {
                    PrepareSideForDrawing(leftBorder, areaRect, areaRect);
                    PrepareSideForDrawing(bottomBorder, areaRect, clientRect);
                    leftBorder.From = new PointF(leftBorder.From.X, clientRect.Y);
                    points.Add(leftBorder.From);
                    points.Add(leftBorder.To);
                    points.Add(bottomBorder.To);
                }

                if (borderGroup[0].Position == BorderType.Right && borderGroup[1].Position == BorderType.Top)
                {
                    PrepareSideForDrawing(rightBorder, areaRect, areaRect);
                    PrepareSideForDrawing(topBorder, areaRect, clientRect);
                    rightBorder.To = new PointF(rightBorder.To.X, clientRect.Bottom);
                    points.Add(topBorder.From);
                    points.Add(rightBorder.From);
                    points.Add(rightBorder.To);
                }

                if (points.Count > 0)
                {
                    DrawBorderLines(canvas, borderGroup[0].Width, borderGroup[0].Style, borderGroup[0].Color, points.ToArray());
                }
            }
        }

        /// <summary>
        /// Strokes one side as a straight segment plus up to two 45-degree arcs in square boxes
        /// with the radius as their size. The first arc starts at fromAngle and the second at
        /// fromAngle + 45. With the four sides' angles (Top 225, Left 135, Bottom 45, Right 315),
        /// each rounded corner is split into two halves drawn by its two sides. For example, the
        /// top-left corner gets 225–270 from Top and 180–225 from Left.
        /// </summary>
        private static void RenderSpecifiedSide(IDrawingCanvas canvas, PenEx pen, PointF from, PointF to, float fromRadius,
                                                float toRadius, float fromAngle, EndpointDeriver arcDeriveMethod, EndpointDeriver sideDeriveMethod)
        {
            if (arcDeriveMethod == null) return;

            arcDeriveMethod(from, to, out var fromEdge, out var toEdge);
            sideDeriveMethod(from, to, out var fromSide, out var toSide);

            canvas.DrawLine(pen, fromSide, toSide);

            // A zero radius skips its arc, so square corners are drawn by the straight segment
            // alone. The arc paths are drawn with a null brush, so only their outline is stroked.
            if (fromRadius > 0)
            {
                PathEx arc1 = new PathEx();
                arc1.AddArc(fromEdge.X, fromEdge.Y, fromRadius, fromRadius, fromAngle, 45);
                canvas.DrawAndFillPath(pen, null, arc1);
            }

            if (toRadius > 0)
            {
                PathEx arc2 = new PathEx();
                arc2.AddArc(toEdge.X, toEdge.Y, toRadius, toRadius, fromAngle + 45, 45);
                canvas.DrawAndFillPath(pen, null, arc2);
            }
        }

        /// <summary>
        /// Writes a side's endpoints: the position across the side comes from controlBounds, and
        /// the extent along it from clientRect. Passing the same rectangle twice gives the
        /// full-length edge. An unknown position leaves From and To unchanged.
        /// </summary>
        private static void PrepareSideForDrawing(BorderEdge2 border, RectangleF controlBounds, RectangleF clientRect)
        {
            switch (border.Position)
            {
                case BorderType.Top:
                    border.From = new PointF(clientRect.Left, controlBounds.Top);
                    border.To = new PointF(clientRect.Right, controlBounds.Top);
                    break;
                case BorderType.Left:
                    border.From = new PointF(controlBounds.Left, clientRect.Top);
                    border.To = new PointF(controlBounds.Left, clientRect.Bottom);
                    break;
                case BorderType.Bottom:
                    border.From = new PointF(clientRect.Left, controlBounds.Bottom);
                    border.To = new PointF(clientRect.Right, controlBounds.Bottom);
                    break;
                case BorderType.Right:
                    border.From = new PointF(controlBounds.Right, clientRect.Top);
                    border.To = new PointF(controlBounds.Right, clientRect.Bottom);
                    break;
            }
        }

        private static void DrawBorderRectangle(IDrawingCanvas canvas, float borderWidth, BorderDrawingStyle borderStyle,
                                                Color borderColor, RectangleF areaRect)
        {
            if (borderStyle == BorderDrawingStyles.Undefined) return;

            using (var pen = PenFromStyle(canvas, borderStyle, borderColor, borderWidth))
            {
                canvas.DrawRectangle(pen, areaRect);
            }
        }

        /// <summary>
        /// For Double, the rectangle is first grown by width/3 for the outer ring, then shrunk by
        /// twice that, and the final DrawEllipse draws the inner ring. Example: width 30 gives
        /// rings 10 outside and 10 inside the edge with a 10-wide pen. RectangleF is a value type,
        /// so the caller's rectangle is not changed.
        /// </summary>
        private static void DrawBorderEllipse(IDrawingCanvas canvas, float borderWidth, BorderDrawingStyle borderStyle,
                                              Color borderColor, RectangleF clientRect)
        {
            if (borderStyle == BorderDrawingStyles.Undefined) return;

            using (var pen = PenFromStyle(canvas, borderStyle, borderColor, borderWidth))
            {
                if (borderStyle == BorderDrawingStyle.Double)
                {
                    clientRect.Inflate(borderWidth / 3, borderWidth / 3);
                    canvas.DrawEllipse(pen, clientRect);
                    clientRect.Inflate(-borderWidth / 3 * 2, -borderWidth / 3 * 2);
                }

                canvas.DrawEllipse(pen, clientRect);
            }
        }

        /// <summary>
        /// Draws a connected polyline with a single styled pen. RenderSpecifiedSidesAsGroup uses it
        /// so the corners of grouped sides are joined.
        /// </summary>
        internal static void DrawBorderLines(IDrawingCanvas canvas, float borderWidth, BorderDrawingStyle borderStyle,
                                             Color borderColor, PointF[] lines)
        {
            if (borderStyle == BorderDrawingStyles.Undefined) return;

            using (var pen = PenFromStyle(canvas, borderStyle, borderColor, borderWidth))
            {
                canvas.DrawLines(pen, lines);
            }
        }

        /// <summary>
        /// Builds the pen for a border style; the caller owns and disposes it. Dotted gets round
        /// caps so its dots are round, and the other dashed styles get square caps. Double becomes
        /// a third-width pen because callers stroke it twice. Any other style keeps a plain pen at
        /// the full width.
        /// </summary>
        private static PenEx PenFromStyle(IDrawingCanvas canvas, BorderDrawingStyle style, Color color, float width)
        {
            var pen = canvas.CreatePen(color, width);

            switch (style)
            {
                case BorderDrawingStyle.Dotted:
                    pen.DashStyle = PenStyleEx.Dot;
                    pen.DashCap = DashCap.Round;
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    break;
                case BorderDrawingStyle.Dashed:
                    pen.DashStyle = PenStyleEx.Dash;
                    pen.StartCap = LineCap.Square;
                    pen.EndCap = LineCap.Square;
                    break;
                case BorderDrawingStyle.DashDot:
                    pen.DashStyle = PenStyleEx.DashDot;
                    pen.StartCap = LineCap.Square;
                    pen.EndCap = LineCap.Square;
                    break;
                case BorderDrawingStyle.DashDotDot:
                    pen.DashStyle = PenStyleEx.DashDotDot;
                    pen.StartCap = LineCap.Square;
                    pen.EndCap = LineCap.Square;
                    break;
                case BorderDrawingStyle.Double:
                    pen.Width = width / 3;
                    break;
            }

            return pen;
        }

        /// <summary>
        /// Darkens a colour by scaling its HSL lightness by (1 - percOfDark) × 0.667. Examples: 0.2
        /// gives a factor of 0.5336 and -0.1 gives 0.7337, so even a negative value still darkens.
        /// Mid-grey (128,128,128) with 0.2 becomes about (68,68,68). The result is always opaque,
        /// because alpha is not carried through.
        /// </summary>
        internal static Color ShadeColor(Color baseColor, float percOfDark)
        {
            var hsl = new HslColor(baseColor);
            return hsl.DarkenColor((1 - percOfDark) * 0.667f);
        }

        /// <summary>
        /// RDL specification for 3D variants of border styles.
        /// Header: Borders -> Border Styles -> 3D borders and line styles.
        /// </summary>
        /// <param name="style">Border 3D style.</param>
        /// <param name="border">Border type.</param>
        /// <param name="borderColor">Original border color.</param>
        /// <param name="primaryColor">Primary color for border.</param>
        /// <param name="secondaryColor">Secondary (inner) color for border. If set, there must be Groove or Ridge style.</param>
        internal static void GetBorderColors(BorderDrawingStyle style, BorderType border, Color borderColor, out Color primaryColor,
                                             out Color secondaryColor)
        {
            // Styles with no case below keep the base colour as primary and Color.Empty as
            // secondary, which makes RenderSpecifiedSides skip its inner stroke.
            primaryColor = borderColor;
            secondaryColor = Color.Empty;

            switch (style)
            {
                case BorderDrawingStyle.None:
                    primaryColor = Color.Transparent;
                    break;
                // Groove puts the darker shade on the outside of Top and Left, with a lighter
                // inner line. Bottom and Right keep the base colour outside and the darker shade
                // inside. Ridge below does the reverse.
                case BorderDrawingStyle.Groove:
                    var innerColor = ShadeColor(borderColor, 0.2f);
                    secondaryColor = innerColor;
                    if (border == BorderType.Top || border == BorderType.Left)
                    {
                        primaryColor = secondaryColor;
                        secondaryColor = ShadeColor(borderColor, -0.1f);
                    }

                    break;
                case BorderDrawingStyle.Ridge:
                    secondaryColor = ShadeColor(borderColor, 0.2f);
                    if (border == BorderType.Bottom || border == BorderType.Right)
                    {
                        primaryColor = secondaryColor;
                        secondaryColor = ShadeColor(borderColor, -0.1f);
                    }
                    break;
                // Inset and WindowInset darken Top and Left, and Outset darkens Right and Bottom,
                // which gives a sunken or raised look.
                case BorderDrawingStyle.Inset:
                case BorderDrawingStyle.WindowInset:
                    if (border == BorderType.Top || border == BorderType.Left)
                    {
                        primaryColor = ShadeColor(borderColor, 0.2f);
                    }

                    break;
                case BorderDrawingStyle.Outset:

                    if (border == BorderType.Right || border == BorderType.Bottom)
                    {
                        primaryColor = ShadeColor(borderColor, 0.2f);
                    }

                    break;
            }
        }

        /// <summary>
        /// Parses the style's gradient name case-insensitively. An unknown name, or a null one
        /// (ArgumentNullException derives from ArgumentException), falls back to None. Enum.Parse
        /// also accepts numeric strings, so "3" yields Center.
        /// </summary>
        private static GradientType GetGradientType(IStyle style)
        {
            var typeName = style.BackgroundGradientType;
            try
            {
                return (GradientType)Enum.Parse(typeof(GradientType), typeName, true);
            }
            catch (ArgumentException)
            {
                // Ignore and don't apply a gradient fill
            }

            return GradientType.None;
        }

        /// <summary>
        /// Creates <c>IBrush</c> using style characteristics.
        /// </summary>
        /// <param name="canvas">Current <c>IDrawingCanvas</c> instance.</param>
        /// <param name="style"><c>IStyle</c> element that will be used to create a brush.</param>
        /// <param name="boundRectEx">Bounded rectangle.</param>
        /// <returns>Brush.</returns>
        public static BrushEx CreateBrush(this IDrawingCanvas canvas, IStyle style, RectangleF boundRectEx,
                                          out bool backgroundExist)
        {
            // Same as the full overload with transparency 0.
            return CreateBrush(canvas, style, boundRectEx, 0, out backgroundExist);
        }

        /// <summary>
        /// Creates <c>IBrush</c> using style characteristics.
        /// </summary>
        /// <param name="canvas">Current <c>IDrawingCanvas</c> instance.</param>
        /// <param name="style"><c>IStyle</c> element that will be used to create a brush.</param>
        /// <param name="boundRectEx">Bounded rectangle.</param>
        /// <param name="transparency">Transparent value.</param>
        /// <returns>Brush.</returns>
        public static BrushEx CreateBrush(this IDrawingCanvas canvas, IStyle style, RectangleF boundRectEx,
                                          double transparency)
        {
            // Same as the full overload but discards the background flag.
            return CreateBrush(canvas, style, boundRectEx, transparency, out var backgroundExist);
        }

        /// <summary>
        /// Creates <c>IBrush</c> using style characteristics.
        /// </summary>
        /// <param name="canvas">Current <c>IDrawingCanvas</c> instance.</param>
        /// <param name="style"><c>IStyle</c> element that will be used to create a brush.</param>
        /// <param name="boundRectEx">Bounded rectangle.</param>
        /// <param name="transparency">Transparent value.</param>
        /// <returns>Brush.</returns>
        public static BrushEx CreateBrush(this IDrawingCanvas canvas, IStyle style, RectangleF boundRectEx,
                                          double transparency, out bool backgroundExist)
        {
            // Maps the style's gradient type to a linear, radial or solid brush over the bounds.
            // Both colours have the transparency applied first. The caller disposes the returned
            // brush.
            var backgroundGradientType = GetGradientType(style);

            float x = boundRectEx.X;
            float y = boundRectEx.Y;
            float width = boundRectEx.Width;
            float height = boundRectEx.Height;

            var rect = new RectangleF(x, y, width, height);

            BlendEx blend = null;
            // The loop body runs once, and every branch of the switch returns.
            do
            {
                // The two centre gradients use a blend with factors 0, 1, 0 at positions 0, 0.5,
                // 1. The start colour sits at both edges and the end colour peaks in the middle.
                if (backgroundGradientType == GradientType.HorizontalCenter ||
                    backgroundGradientType == GradientType.VerticalCenter)
                {
                    blend = new BlendEx()
                    {
                        Positions = new float[] { 0.0f, 0.5f, 1.0f },
                        Factors = new float[] { 0.0f, 1.0f, 0.0f }
                    };
                }

                var start = ColorExtension.ApplyTransparency(style.BackgroundColor.ToColor(), transparency);
                var end = ColorExtension.ApplyTransparency(style.BackgroundGradientEndColor.ToColor(), transparency);
                // && binds tighter than ||: a background exists when the start colour is visible,
                // or when a gradient is set and its end colour is visible.
                backgroundExist = !start.IsTransparent() || backgroundGradientType != GradientType.None &&
                                  !end.IsTransparent();

                switch (backgroundGradientType)
                {
                    case GradientType.LeftRight:

                        return canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Top),
                                                                new PointF(rect.Right, rect.Top), start, end, null);
                    // VerticalCenter runs from left to right along the top edge with the centre
                    // blend. HorizontalCenter below runs from top to bottom with it.
                    case GradientType.VerticalCenter:

                        return canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Top),
                                                                new PointF(rect.Right, rect.Top), start, end, blend);

                    case GradientType.TopBottom:

                        return canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Top),
                                                                new PointF(rect.Left, rect.Bottom), start, end, null);

                    case GradientType.HorizontalCenter:

                        return canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Top),
                                                                new PointF(rect.Left, rect.Bottom), start, end, blend);

                    // DiagonalLeft runs from top-left to bottom-right, and DiagonalRight from
                    // top-right to bottom-left.
                    case GradientType.DiagonalLeft:

                        return canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Top),
                                                                new PointF(rect.Right, rect.Bottom), start, end, null);

                    case GradientType.DiagonalRight:

                        return canvas.CreateLinearGradientBrush(new PointF(rect.Right, rect.Top),
                                                                new PointF(rect.Left, rect.Bottom), start, end, null);

                    case GradientType.Center:

                        // The rectangle is grown by (√2 − 1) / 2 on each side, which is about 0.207.
                        // Example: a 100-wide rectangle becomes about 141 wide, so the ellipse's
                        // radius reaches the corners of the original rectangle.
                        float rad2 = ((float)Math.Sqrt(2) - 1) / 2;
                        var inflatedRect = RectangleF.Inflate(rect, rect.Width * rad2, rect.Height * rad2);

                        // Growing the rectangle equally on each side keeps its centre, so the
                        // radial brush stays centred on the area.
                        var center = new PointF(inflatedRect.X + inflatedRect.Width / 2,
                                                inflatedRect.Y + inflatedRect.Height / 2);

                        return canvas.CreateRadialGradientBrush(center, inflatedRect.Width / 2, inflatedRect.Height / 2,
                                                                start, end);
                    // None, and any numeric value outside the enum, gives a solid brush with the
                    // start colour. The brush is still created when that colour is transparent;
                    // backgroundExist tells the caller whether to paint.
                    default:
                        return canvas.CreateSolidBrush(start);
                }
            } while (false);
        }

        /// <summary>
        /// Toggle images are offered only when a target device exists, supports interactive sorting
        /// and toggling, and the area is the top-left fragment of its item, so a split item shows a
        /// single toggle. The item must also be a toggle controller with IsToggle set.
        /// </summary>
        internal static bool IsToggleSupported(GraphicsRenderContext context, ILayoutArea area)
        {
            if (context.TargetDevice == null)
                return false;

            var capability = context.TargetDevice[Extensibility.Layout.Features.FeatureInteractiveSortingToggling];
            if (!capability.Supported)
                return false;

            if (!area.IsFirstHorizontally || !area.IsFirstVertically)
                return false;

            var item = area.ReportItem as IToggleController;

            return item != null && item.IsToggle;
        }

        /// <summary>
        /// Uses the same device and first-fragment tests as IsToggleSupported, but asks the item
        /// whether it can sort.
        /// </summary>
        internal static bool IsSortingSupported(GraphicsRenderContext context, ILayoutArea area)
        {
            if (context.TargetDevice == null)
                return false;

            var capability = context.TargetDevice[Extensibility.Layout.Features.FeatureInteractiveSortingToggling];
            if (!capability.Supported)
                return false;

            if (!area.IsFirstHorizontally || !area.IsFirstVertically)
                return false;

            var item = area.ReportItem as ISortingController;

            return item != null && item.CanSort;
        }

        /// <summary>
        /// A null style gives Transparent here and in GetBackgroundEndColor. The foreground colour
        /// below falls back to Black, both for a null style and through ToColor's default.
        /// </summary>
        private static Color GetBackgroundColor(IStyle evaluator)
        {
            if (evaluator != null)
                return evaluator.BackgroundColor.ToColor();
            return Color.Transparent;
        }

        private static Color GetBackgroundEndColor(IStyle evaluator)
        {
            if (evaluator != null)
                return evaluator.BackgroundGradientEndColor.ToColor();
            return Color.Transparent;
        }

        private static Color GetForgroundColor(IStyle evaluator)
        {
            if (evaluator != null)
                return evaluator.Color.ToColor(Color.Black);
            return Color.Black;
        }

        public static PenStyleEx? DashStyleFromString(string style)
        {
            return StyleParsers.ParseDashStyle(style);
        }

        /// <summary>
        /// Paints the background inside the area's clip path, if it has one, and returns that path
        /// to the caller. The state is pushed only when a clip exists and popped under the same
        /// condition, so the pair always matches. The fill is skipped when CreateBrush reports no
        /// visible background, but the brush is still disposed.
        /// </summary>
        private static PathEx FillLayoutAreaBackgroundAndUpdateClip(IDrawingCanvas canvas, ILayoutArea area, IStyle style, RectangleF clientRect)
        {
            var clipPath = LayoutAreaExtensions.GetClipPath(area, clientRect);
            if (clipPath != null)
            {
                canvas.PushState();
                canvas.IntersectClip(clipPath);
            }

            using (BrushEx brush = CreateBrush(canvas, style, clientRect, out var backgroundExist))
                if (backgroundExist)
                    canvas.FillRectangle(brush, clientRect);

            // A background image is drawn over the whole area bounds, not over clientRect. The
            // repeat mode is NoRepeat when there is no style, and Repeat when the style's value
            // does not parse.
            if (StyleExtensions.HasBackgroundImage(LayoutAreaExtensionsPublic.GetStyle(area)))
            {
                BackgroundRepeatOption repeatOption = BackgroundRepeatOption.NoRepeat;
                IStyle evaluator = LayoutAreaExtensionsPublic.GetStyle(area);
                if (evaluator != null)
                    repeatOption = StyleParsers.ParseBackgroundRepeat(evaluator.BackgroundRepeat, BackgroundRepeatOption.Repeat);

                // Data visualizer backgrounds are drawn by DataVisualizerRenderer from the style's
                // image value. Other images are found through an image locator service.
                if (DataVisualizerRenderer.IsDataVisualizer(area))
                {
                    DataVisualizerRenderer.Render((DataVisualizerInfo)LayoutAreaExtensionsPublic.GetStyle(area).BackgroundImageValue, canvas, new RectangleF((float)area.Left, (float)area.Top, (float)area.Width, (float)area.Height), repeatOption);
                }
                else
                {
                    // The service is looked up first on the report item, then on the section's
                    // report when the area is a section. Without a service, or without image data,
                    // no image is drawn.
                    IImageLocatorService service = null;
                    if (area.ReportItem != null)
                    {
                        service = area.ReportItem.GetService(typeof(IImageLocatorService)) as IImageLocatorService;
                    }
                    if (service == null)
                    {
                        ILayoutSection section = area as ILayoutSection;
                        service = section != null ? section.Report.GetService(typeof(IImageLocatorService)) as IImageLocatorService : null;
                    }
                    if (service != null)
                    {
                        ImageInfo imageInfo = service.GetImageData(area, false);
                        if (imageInfo != null && imageInfo.Stream != null)
                        {
                            TryGetAreaSize(area, out var w, out var h);
                            var imageRect = new RectangleF((float)area.Left, (float)area.Top, w, h);
                            FillBackground(imageInfo, canvas, imageRect, repeatOption);
                        }
                    }
                }
            }

            if (clipPath != null)
                canvas.PopState();

            return clipPath;
        }

        /// <summary>
        /// Returns null when neither part is requested or the area is null. Otherwise it returns
        /// the background clip path, which is also null when doBackground is false. The background
        /// is painted before the borders so the borders lie on top.
        /// </summary>
        public static PathEx RenderFrame(IDrawingCanvas canvas, ILayoutArea area, bool doBackground, bool doBorders)
        {
            if (!doBackground && !doBorders)
                return null;

            if (area == null)
                return null;

            IStyle style = LayoutAreaExtensionsPublic.GetStyle(area);
            TryGetAreaSize(area, out var width, out var height);
            RectangleF borderRect = new RectangleF((float)area.Left, (float)area.Top, width, height);
            PathEx clipPath = null;

            if (doBackground)
                clipPath = FillLayoutAreaBackgroundAndUpdateClip(canvas, area, style, borderRect);
            if (doBorders)
                RenderAreaLines(canvas, area, style, borderRect);

            return clipPath;
        }

        /// <summary>
        /// Gives 0 × 0 and false for a null area.
        /// </summary>
        internal static bool TryGetAreaSize(ILayoutArea area, out float areaWidth, out float areaHeight)
        {
            if (area != null)
            {
                areaWidth = (float)area.Width;
                areaHeight = (float)area.Height;
                return true;
            }

            areaWidth = areaHeight = 0f;
            return false;
        }

        /// <summary>
        /// Tiles the image from the area's top-left corner, with as many rows and columns as the
        /// repeat mode asks for. Tiles that fit entirely are drawn directly. A tile that overhangs
        /// the right or bottom edge is drawn at full size inside a clip cut to what remains.
        /// Example: area width 250 with a 100-wide image and Repeat gives 3 columns; the third
        /// starts at x + 200, right = -50, so it is clipped to 50 wide.
        /// </summary>
        public static void FillBackground(ImageInfo drawImage, IDrawingCanvas canvas, RectangleF area, BackgroundRepeatOption repeatOption)
        {
            if (drawImage == null)
            {
                return;
            }
            if (drawImage.Stream == null)
            {
                return;
            }

            using (ImageEx image = canvas.CreateImage(drawImage))
            {
                SizeF imageSize = image.Size;
                float imageWidth = imageSize.Width;
                float imageHeight = imageSize.Height;

                float areaHeight = area.Height;
                float areaWidth = area.Width;
                float x = area.Left;
                float y = area.Top;

                // NoRepeat gives a single tile, so an image larger than the area is cropped by the
                // same overhang clip.
                int rows = GetNumberOfRows(repeatOption, areaHeight, imageHeight);
                int cols = GetNumberOfColumns(repeatOption, areaWidth, imageWidth);

                // tile the image
                for (int j = 0; j < rows; j++)
                {
                    for (int i = 0; i < cols; i++)
                    {
                        float xPos = x + i * imageWidth;
                        float yPos = y + j * imageHeight;

                        float right = areaWidth + x - (xPos + imageWidth);
                        float bottom = areaHeight + y - (yPos + imageHeight);

                        if (right >= 0 && bottom >= 0)
                        {
                            canvas.DrawImage(image, xPos, yPos, imageWidth, imageHeight, 100);
                        }
                        else
                        {
                            // A negative right or bottom shortens the clip by that overhang, while
                            // the image itself is still drawn at full size.
                            var width = right >= 0 ? imageWidth : imageWidth + right;
                            var height = bottom >= 0 ? imageHeight : imageHeight + bottom;
                            canvas.PushState();

                            canvas.IntersectClip(new RectangleF(xPos, yPos, width, height));
                            canvas.DrawImage(image, xPos, yPos, imageWidth, imageHeight, 100);
                            canvas.PopState();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For RepeatX and Repeat, returns the ceiling of areaWidth / imageWidth; any other option
        /// gives 1. Examples: 250 / 100 gives 2, then 200 &lt; 250 raises it to 3; 300 / 100 stays
        /// 3 because 300 is not less than 300.
        /// </summary>
        public static int GetNumberOfColumns(BackgroundRepeatOption repeatOption, float areaWidth, float imageWidth)
        {
            int ncols;
            switch (repeatOption)
            {
                case BackgroundRepeatOption.RepeatX:
                case BackgroundRepeatOption.Repeat:
                    ncols = (int)(areaWidth / imageWidth);
                    if (ncols * imageWidth < areaWidth)
                        ncols++;
                    break;
                default:
                    ncols = 1;
                    break;
            }

            return ncols;
        }

        /// <summary>
        /// Rows follow the same ceiling rule for RepeatY and Repeat; any other option gives 1.
        /// </summary>
        public static int GetNumberOfRows(BackgroundRepeatOption repeatOption, float areaHeight, float imageHeight)
        {
            int nrows;
            switch (repeatOption)
            {
                case BackgroundRepeatOption.RepeatY:
                case BackgroundRepeatOption.Repeat:
                    nrows = (int)(areaHeight / imageHeight);
                    if (nrows * imageHeight < areaHeight)
                        nrows++;
                    break;
                default:
                    nrows = 1;
                    break;
            }

            return nrows;
        }

        /// <summary>
        /// Convenience overload that draws with square start and end caps.
        /// </summary>
        public static void DrawLine(IDrawingCanvas canvas, float width, Color color, PenStyleEx styleEx, PenAlignment alignment, PointF from, PointF to)
        {
            DrawLine(canvas, width, color, styleEx, from, to, alignment, LineCap.Square, LineCap.Square);
        }

        public static void DrawLine(IDrawingCanvas canvas, float width, Color color, PenStyleEx styleEx, PointF from, PointF to, PenAlignment alignment, LineCap startCap, LineCap endCap)
        {
            using (var pen = canvas.CreatePen(color, width))
            {
                pen.DashStyle = styleEx;
                pen.Alignment = alignment;
                pen.StartCap = startCap;
                pen.EndCap = endCap;
                canvas.DrawLine(pen, from, to);
            }
        }

        /// <summary>
        /// Draws the text of one text item fragment into its area, after padding, borders and the
        /// extra insets a check box needs. A null area throws. A wrong item type, content range or
        /// style writes a trace error and returns. All clips and transforms are made inside one
        /// PushState that the finally block pops, and the brush is disposed there too.
        /// </summary>
        internal static void DrawTextArea(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, IBookmarkService bookmarkService, ILayoutArea textArea, float extraLeft, float extraTop, float extraRight, float extraBottom)
        {
            if (textArea == null)
            {
                throw new ArgumentNullException(nameof(textArea));
            }

            ITextItem textItem = textArea.ReportItem as ITextItem;
            if (textItem == null)
            {
                Trace.TraceError("Invalid ITextItem control was found.");
                return;
            }

            ITextContentRange textContent = textArea.ContentRange as ITextContentRange;
            if (textContent == null)
            {
                Trace.TraceError("Invalid content range for the ITextItem control was found.");
                return;
            }

            IStyle styleEvaluator = textItem.Style;
            if (styleEvaluator == null)
            {
                Trace.TraceError("Invalid style evauator of the ITextItem control was found.");
                return;
            }

            // An area with zero height draws nothing, before any state is pushed.
            if (textArea.Height == 0)
                return;

            // Left and right padding count only on the first and last horizontal fragments, while
            // top padding always applies.
            var leftMargin = textArea.IsFirstHorizontally ? styleEvaluator.PaddingLeft.ToTwips() : 0;
            var rightMargin = textArea.IsLastHorizontally ? styleEvaluator.PaddingRight.ToTwips() : 0;
            var topMargin = (styleEvaluator.PaddingTop).ToTwips();

            RectangleF textRect = new RectangleF(
                textArea.Left + leftMargin + extraLeft,
                textArea.Top + topMargin + extraTop,
                textContent.Width - StyleExtensions.HorzMarginsAndBorders(styleEvaluator) - extraLeft - extraRight,
                textArea.Height - StyleExtensions.VertMarginsAndBorders(styleEvaluator) - extraTop - extraBottom);

            // && binds tighter than ||: drawing stops when the rectangle's height is not positive,
            // or when there is content width but no room left for it. A zero content width with a
            // non-positive rectangle width still goes on.
            if (textContent.Width > 0 && textRect.Width <= 0 || textRect.Height <= 0)
                return;

            FontInfo fontInfo = null;
            BrushEx brush = null;
            canvas.PushState();

            try
            {
                // Prepare text characteristics for rendering.
                fontInfo = StyleExtensions.GetDrawingFont(styleEvaluator);
                var textLayout = textItem.GetService(typeof(ITextLayoutService)) as ITextLayoutService;
                // Text is laid out with vertical growth only for a can-grow text box in an area
                // that DoesAreaGrowHorizontally reports false for, and only when no check-box side
                // insets are applied.
                var isEmbed = NeedEmbedTextForGrow(textItem, textArea) && extraLeft == 0 && extraRight == 0;
                GetAlignments(textItem, styleEvaluator, out var hAlign, out var vAlign, out var isJustified, out var textJustify);
                var format = StringFormatEx.GetGenericTypographic;
                PrepareStringFormat(format, textItem, styleEvaluator, textLayout, hAlign, vAlign, isEmbed);

                // A positive horizontal offset turns into a leftward shift. Example: an offset of
                // 500 moves the text 500 to the left, so only the part from that offset onward
                // falls inside the clip.
                var skipChars = -textContent.HorizontalOffset;
                // C# % keeps the sign, so -90 % 360 is -90; adding 360 gives 270. Only text boxes
                // are rotated.
                var angle = textItem is ITextBox ? styleEvaluator.Angle % 360f : 0f;
                if (angle < 0)
                    angle += 360;
                // A clip is needed when the text is shifted, wider than its area, or rotated. The
                // clip then allows the full area width less the padding actually applied, and the
                // format trims by character instead of overflowing.
                var neegClip = skipChars != 0 || textContent.Width > textArea.Width || angle != 0;

                RectangleF clipRect = textRect;

                if (neegClip)
                {
                    format.FormatFlags &= ~StringFormatFlagsEx.NoClip;
                    format.Trimming = StringTrimmingEx.Character;
                    clipRect.Width = textArea.Width - (leftMargin + rightMargin);
                    canvas.IntersectClip(clipRect);
                }

                var exCanvas = canvas as IDrawingCanvasEx;
                // A hyperlink or other action region is registered over the whole area, but only
                // on canvases that support actions and only when the page is known.
                if (exCanvas != null && !ReportItemExtensions.IsActionEmpty(textItem.Action) && textArea.Page != null)
                {
                    exCanvas.RenderAction(textItem.Action, new RectangleF((float)textArea.Left, (float)textArea.Top, (float)textArea.Width, (float)textArea.Height), textArea.Page.PageNumber);
                }

                if (skipChars != 0)
                {
                    canvas.Transform = MatrixEx.Translate(canvas.Transform, skipChars, 0, MatrixOrderEx.Prepend);

                    if (neegClip)
                    {
                        // After the translation, clip rectangles are given in the shifted space.
                        // Subtracting skipChars keeps the clip at the same place on the page.
                        // Example: skipChars -500 and clip left 1000 give 1500 in shifted space,
                        // which is 1000 on the page.
                        canvas.IntersectClip(new RectangleF(clipRect.Left - skipChars, clipRect.Top, clipRect.Width, clipRect.Height));
                    }
                }


                brush = canvas.CreateSolidBrush(GetForgroundColor(LayoutAreaExtensionsPublic.GetStyle(textArea)));
                var tb = textItem as ITextBox;
                // These format settings are applied after PrepareStringFormat, so the WrapMode set
                // here replaces the one that method chose.
                format.LineSpacing = styleEvaluator.LineSpacing.ToTwips();
                format.CharacterSpacing = styleEvaluator.CharacterSpacing.ToTwips();
                format.IsJustified = isJustified;
                format.TextJustify = textJustify;
                format.WrapMode = Converters.WrapModeFromString(styleEvaluator.WrapMode);

                if (tb != null)
                {
                    format.ShrinkToFit = tb.Style.ShrinkToFit;
                    format.TabStops = tb.TabStops;
                }

                bool hasDelayedText = false;
                // Delayed content or visibility is passed to the canvas unrendered, and the method
                // returns early. The finally block still disposes the brush and pops the state.
                if (tb != null && exCanvas != null && exCanvas.IsDrawStringWithDelayedContentSupported)
                {
                    hasDelayedText = (tb.Characteristics & (Characteristics.HasDelayedContent | Characteristics.HasDelayedVisibility)) != 0;
                }

                string textToDraw = textContent.Text;
                if (hasDelayedText)
                {
                    exCanvas.DrawStringWithDelayedContent(fontInfo, brush, textRect, format, tb);
                    return;
                }

                if (!string.IsNullOrEmpty(textToDraw))
                {
                    // In table-of-contents entries, a trailing "???" is replaced by the resolved
                    // page number. This happens only when the level displays page numbers and a
                    // bookmark service can resolve the link. Example: "Intro???" with page 7
                    // becomes "Intro7".
                    if (tb is ITocItem tocItem)
                    {
                        if (tocItem.TocLevel.Style.DisplayPageNumber && (bookmarkService != null))
                        {
                            var pageNumber = bookmarkService.ResolvePageNumber(tocItem.Action.BookmarkLink);
                            if (pageNumber != null && textToDraw.EndsWith("???"))
                            {
                                textToDraw = textToDraw.Substring(0, textToDraw.Length - 3) + pageNumber;
                            }
                        }
                    }

                    // Rotated text is measured in its own frame, with width and height swapped for
                    // vertical angles, then drawn through the rotation matrix from
                    // CreateTextTransform. The nested PushState/PopState confines that transform
                    // to this draw.
                    if (tb != null && angle != 0.0f)
                    {

                        try
                        {
                            canvas.PushState();
                            var textBounds = ReportItemExtensions.IsVerticalAngled(angle) ?
                                new SizeF(textRect.Height, textRect.Width) :
                                new SizeF(textRect.Width, textRect.Height);


                            var measured = MeasureStringSize(metricsProvider, textArea, textBounds, isEmbed);

                            var mtrx = CreateTextTransform(-angle,
                                format.Alignment,
                                StyleExtensions.GetVerticalAlignment(styleEvaluator, tb.Value),
                                new RectangleF(textRect.X, textRect.Y, textRect.Width, textRect.Height),
                                measured);

                            // With System.Numerics' row-vector convention, the text matrix is
                            // applied first and the existing canvas transform after it.
                            canvas.Transform = mtrx * canvas.Transform;

                            textRect.Width = measured.Width;
                            textRect.Height = measured.Height;

                            canvas.DrawString(textToDraw, fontInfo, brush, textRect, format);
                        }
                        finally
                        {
                            canvas.PopState();
                        }
                    }
                    else
                    {
                        var originalTransform = canvas.Transform;
                        // Horizontal compression is applied as an X scale. The rectangle's width
                        // and left edge are divided by ScaleX so they land back in place after
                        // scaling. Example: ScaleX 0.5, left 1000 and width 2000 become left 2000
                        // and width 4000, which scale back to 1000 and 2000. The original
                        // transform is restored afterwards.
                        if (textContent.ScaleX != 1.0f)
                        {
                            var transform = canvas.Transform;
                            transform = MatrixEx.Scale(transform, textContent.ScaleX, 1, MatrixOrderEx.Prepend);
                            canvas.Transform = transform;

                            textRect.Width = textRect.Width / textContent.ScaleX;
                            textRect.Offset(textRect.Left / textContent.ScaleX - textRect.Left, 0);

                            canvas.DrawString(textToDraw, fontInfo, brush, textRect, format);

                            canvas.Transform = originalTransform;
                        }
                        else
                            canvas.DrawString(textToDraw, fontInfo, brush, textRect, format);
                    }
                }
            }
            finally
            {
                ((IDisposable)brush)?.Dispose();
                // Pops the state pushed before the try, undoing every clip and transform set above
                // on all return paths.
                canvas.PopState();
            }
        }

        /// <summary>
        /// Measures an area's text within the bound size with the same alignments and format rules
        /// as drawing. It uses the content range's text when there is one, and otherwise the item's
        /// content value. Invalid input raises a trace assertion and yields SizeF.Empty.
        /// </summary>
        static SizeF MeasureStringSize(ITextMetricsProvider metricsProvider, ILayoutArea area, SizeF boundSize, bool allowVerticalGrowth)
        {
            if (area == null)
            {
                Trace.Assert(false, "Invalid layout area for texbox item");
                return SizeF.Empty;
            }

            var textbox = area.ReportItem as ITextItem;

            if (textbox == null)
            {
                Trace.Assert(false, "Invalid ITextItem item");
                return SizeF.Empty;
            }

            var textLayout = textbox.GetService(typeof(ITextLayoutService)) as ITextLayoutService;
            var range = area.ContentRange as ITextContentRange;
            var str = range != null ? range.Text : textbox.ContentValue;
            var width = boundSize.Width;
            var height = boundSize.Height;

            var evaluator = textbox.Style;
            var fontFamily = evaluator.FontFamily;
            var fontSize = evaluator.FontSize.ToPoints();
            var fontWeight = evaluator.FontWeight;
            var fontDecoration = evaluator.TextDecoration;
            var fontStyle = evaluator.FontStyle;
            var teStyle = evaluator as IStyleExtended;
            // A style that also implements IStyleExtended supplies a ready FontInfo; otherwise one
            // is built from the family, size in points, style, weight and decoration.
            var fontInfo = teStyle != null ? teStyle.FontInfo : new FontInfo(fontFamily, fontSize, fontStyle, fontWeight, fontDecoration);

            GetAlignments(textbox, evaluator, out var hAlign, out var vAlign, out var isJustified, out var textJustify);
            var format = new StringFormatEx();
            PrepareStringFormat(format, textbox, evaluator, textLayout, hAlign, vAlign, allowVerticalGrowth);
            var measurement = metricsProvider.MeasureString(fontInfo, str, evaluator, format, width, height, textLayout?.CurrentCulture);
            width = measurement.Width;
            height = measurement.Height;

            // Justified text of more than one character takes the full bound width, except
            // Distribute text that fills exactly one line, which keeps its measured width.
            if (isJustified && str.Length > 1)
            {
                if (textJustify != TextJustify.Distribute || measurement.LinesFilled != 1)
                {
                    width = boundSize.Width;
                }
            }

            return new SizeF(width, height);
        }

        /// <summary>
        /// Sorting text reserves room for the sorting image.
        /// </summary>
        internal static PointF GetSortingTextLocation(ITextMetricsProvider metricsProvider, ILayoutArea textBoxArea)
        {
            return GetAlignedTextLocation(metricsProvider, textBoxArea, true, SortingImageWidth);
        }

        /// <summary>
        /// Returns the point just after the text, where an image can go, on the padded top line.
        /// The area's item must be an ITextBox, because its style is read without a check.
        /// reserveSpace widens the measuring bound by the spacing plus the image width. Any
        /// alignment other than the three listed leaves x at 0.
        /// </summary>
        internal static PointF GetAlignedTextLocation(ITextMetricsProvider metricsProvider, ILayoutArea textBoxArea, bool reserveSpace, float imageWidth)
        {
            var textBox = textBoxArea.ReportItem as ITextBox;

            var style = textBox.Style;

            var spacing = SortingImageTextSpacing + imageWidth;
            var totalWidth = textBoxArea.Width - (style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips());
            if (reserveSpace)
                totalWidth += spacing;

            var totalHeight = textBoxArea.Height - (style.PaddingTop.ToTwips() + style.PaddingBottom.ToTwips());

            var boundSize = new SizeF(totalWidth, totalHeight);

            var textWidth = MeasureStringSize(metricsProvider, textBoxArea, boundSize, false).Width;

            float x = 0f;

            var alignment = StyleExtensions.GetHorizontalAlignment(textBox.Style, textBox.Value);
            var top = textBoxArea.Top + style.PaddingTop.ToTwips();
            var left = style.PaddingLeft.ToTwips();
            var right = style.PaddingRight.ToTwips();

            // Example: area left 1000, width 1500, padding 100 on each side, image 240 and text
            // 800 wide. Near gives 1000 + 100 + 800 = 1900. Far gives 1000 + 1500 - 140 = 2360,
            // which the clamp below lowers to 1000 + 1500 - 100 - 240 = 2160.
            switch (alignment)
            {
                case StringAlignmentEx.Center:
                    var delta = (textBoxArea.Width - (left + right + textWidth + SortingImageTextSpacing)) / 2;
                    x = textBoxArea.Left + left + delta + textWidth;
                    break;
                case StringAlignmentEx.Far:
                    x = textBoxArea.Left + textBoxArea.Width - (right + SortingImageTextSpacing);
                    break;
                case StringAlignmentEx.Near:
                    x = textBoxArea.Left + left + textWidth;
                    break;
            }

            var max = textBoxArea.Left + textBoxArea.Width - right - imageWidth;

            x = Math.Min(x, max);

            return new PointF(x, top);
        }

        /// <summary>
        /// Gives the insets that keep text clear of a check box's mark. Left or right alignments
        /// set the side inset, and top or bottom alignments set the vertical one; centre and middle
        /// leave that axis at 0. Example: TopLeft with left and top borders of 20 gives extraLeft =
        /// extraTop = 236. Areas that are not check boxes get all zeros.
        /// </summary>
        internal static void GetCheckBoxPadding(ILayoutArea area, out float extraLeft, out float extraTop, out float extraRight, out float extraBottom)
        {
            extraLeft = 0;
            extraTop = 0;
            extraRight = 0;
            extraBottom = 0;

            ICheckBox checkBox = area.ReportItem as ICheckBox;
            if (checkBox == null)
                return;

            var evaluator = LayoutAreaExtensionsPublic.GetStyle(area);

            switch (checkBox.CheckAlignment)
            {
                case CheckAlignment.TopLeft:
                case CheckAlignment.MiddleLeft:
                case CheckAlignment.BottomLeft:
                    extraLeft = PointSize + MediumBorder + StyleExtensions.GetActualBorderWidth(evaluator, BorderType.Left);
                    break;
                case CheckAlignment.TopRight:
                case CheckAlignment.MiddleRight:
                case CheckAlignment.BottomRight:
                    extraRight = PointSize + MediumBorder + StyleExtensions.GetActualBorderWidth(evaluator, BorderType.Right);
                    break;
            }

            switch (checkBox.CheckAlignment)
            {
                case CheckAlignment.TopLeft:
                case CheckAlignment.TopCenter:
                case CheckAlignment.TopRight:
                    extraTop = PointSize + MediumBorder + StyleExtensions.GetActualBorderWidth(evaluator, BorderType.Top);
                    break;
                case CheckAlignment.BottomLeft:
                case CheckAlignment.BottomCenter:
                case CheckAlignment.BottomRight:
                    extraBottom = PointSize + MediumBorder + StyleExtensions.GetActualBorderWidth(evaluator, BorderType.Bottom);
                    break;
            }
        }

        /// <summary>
        /// Draws the line for CheckBox.
        /// </summary>
        /// <param name="canvas">IDrawingCanvas.</param>
        /// <param name="width">Line width.</param>
        /// <param name="color">Line color.</param>
        /// <param name="from">Start point for line to draw.</param>
        /// <param name="to">End point for line to draw.</param>
        public static void DrawDoubleLine(this IDrawingCanvas canvas, float width, Color color, PointF from,
                                          PointF to)
        {
            // Draws two strokes, each a third of the width, offset by one pen width on either side
            // of the line, perpendicular to it. Example: from (0,0) to (30,40) with width 15 gives
            // a pen of 5, a length of 50 and offsets (+4,-3) and (-4,+3). A zero-length line draws
            // nothing.
            float penWidth = width / 3;

            using (var pen = canvas.CreatePen(color, penWidth))
            {
                pen.DashStyle = PenStyleEx.Solid;

                float xDif = to.X - from.X;
                float yDif = to.Y - from.Y;

                float dx = 0, dy = 0;

                if (xDif == 0 && yDif == 0) return;

                if (xDif == 0)
                {
                    dx = penWidth;
                }
                else if (yDif == 0)
                {
                    dy = penWidth;
                }
                else
                {
                    float len = (float)Math.Sqrt(xDif * xDif + yDif * yDif);
                    dx = penWidth * yDif / len;
                    dy = penWidth * xDif / len;
                }

                canvas.DrawLine(pen, new PointF(from.X + dx, from.Y - dy), new PointF(to.X + dx, to.Y - dy));
                canvas.DrawLine(pen, new PointF(from.X - dx, from.Y + dy), new PointF(to.X - dx, to.Y + dy));
            }
        }

        /// <summary>
        /// Gets the horizontal/vertical text alignment depending on the text item type and text alignment enum.
        /// </summary>
        /// <param name="textItem">Text item.</param>
        /// <param name="styleEvaluator">Style evaluator.</param>
        /// <param name="horzAlign">Horizontal alignment.</param>
        /// <param name="vertAlign">Vertical alignment.</param>
        private static void GetAlignments(ITextItem textItem, IStyle styleEvaluator, out StringAlignmentEx horzAlign,
                                          out StringLineAlignmentEx vertAlign, out bool isJustified, out TextJustify textJustify)
        {
            // "justify" is matched case-insensitively. Check boxes take their alignment from the
            // check position, and every other text item from its style and value.
            isJustified = string.Equals(styleEvaluator.TextAlign, "justify", StringComparison.InvariantCultureIgnoreCase);
            textJustify = Converters.TextJustifyFromString(styleEvaluator.TextJustify);
            if (textItem is ICheckBox cb)
            {
                switch (cb.CheckAlignment)
                {
                    case CheckAlignment.TopRight:
                    case CheckAlignment.MiddleRight:
                    case CheckAlignment.BottomRight:
                        horzAlign = StringAlignmentEx.Far;
                        break;
                    case CheckAlignment.TopCenter:
                    case CheckAlignment.MiddleCenter:
                    case CheckAlignment.BottomCenter:
                        horzAlign = StringAlignmentEx.Center;
                        break;
                    case CheckAlignment.TopLeft:
                    case CheckAlignment.MiddleLeft:
                    case CheckAlignment.BottomLeft:
                    default:
                        horzAlign = StringAlignmentEx.Near;
                        break;
                }

                switch (cb.CheckAlignment)
                {
                    case CheckAlignment.BottomLeft:
                    case CheckAlignment.BottomCenter:
                    case CheckAlignment.BottomRight:
                        vertAlign = StringLineAlignmentEx.Far;
                        break;
                    case CheckAlignment.TopLeft:
                    case CheckAlignment.TopCenter:
                    case CheckAlignment.TopRight:
                        vertAlign = StringLineAlignmentEx.Near;
                        break;
                    default:
                        vertAlign = StringLineAlignmentEx.Center;
                        break;
                }
            }
            else
            {
                horzAlign = StyleExtensions.GetHorizontalAlignment(styleEvaluator, textItem.Value);
                vertAlign = StyleExtensions.GetVerticalAlignment(styleEvaluator, textItem.Value);
            }
        }

        /// <summary>
        /// Calculates transformation matrix to rotate 
        /// </summary>
        /// <param name="textAngle">Text rotation angle</param>
        /// <param name="horizontalAlignment">Horizontal text alignment</param>
        /// <param name="verticalAlignment">Vertical text alignment</param>
        /// <param name="reportItemBounds">Bounds of reportItem, containing text</param>
        /// <param name="forceSwapWidthHeight">Force to use text size as width, height on text box angle 0deg</param>
        /// <param name="textBounds">Actual size of measured text bounds</param>
        internal static Matrix3x2 CreateTextTransform(float textAngle,
            StringAlignmentEx horizontalAlignment, StringLineAlignmentEx verticalAlignment,
            RectangleF reportItemBounds, SizeF textBounds, bool forceSwapWidthHeight = false)
        {
            // The angle is normalised to [0, 360) before choosing the orientation.
            var angle = textAngle % 360;

            while (angle < 0)
            {
                angle += 360;
            }

            float width, height;

            // if rotated on 90 or 270 deg
            if (ReportItemExtensions.IsVerticalAngled(angle) || forceSwapWidthHeight)
            {
                // For 90 and 270 degrees, the text's width is clamped by the item's height and its
                // height by the item's width; otherwise each is clamped by the matching dimension.
                width = Math.Min(textBounds.Width, reportItemBounds.Height);
                height = Math.Min(textBounds.Height, reportItemBounds.Width);
            }
            else
            {
                width = Math.Min(textBounds.Width, reportItemBounds.Width);
                height = Math.Min(textBounds.Height, reportItemBounds.Height);
            }

            var rotatedRect = TextRangeExtensions.GetRotatedBounds(width, height, angle);
            var rotatedLocation = rotatedRect.Location;
            // Far places the rotated box against the right or bottom, Center centres it, and Near
            // leaves it at 0. Example: bounds 500 wide and a rotated box 300 wide give deltaX =
            // 100 for Center.
            var deltaX = horizontalAlignment == StringAlignmentEx.Far ? reportItemBounds.Width - rotatedRect.Width :
                horizontalAlignment == StringAlignmentEx.Center ? (reportItemBounds.Width - rotatedRect.Width) / 2 : 0;
            var deltaY = verticalAlignment == StringLineAlignmentEx.Far ? reportItemBounds.Height - rotatedRect.Height :
                    verticalAlignment == StringLineAlignmentEx.Center ? (reportItemBounds.Height - rotatedRect.Height) / 2 : 0;

            var boundRect = reportItemBounds.Location;

            // The matrix moves the item's corner to the origin, rotates, then moves back. It
            // shifts by minus the rotated box's location, so the box starts at the corner, and
            // then adds the alignment deltas.
            return MatrixEx.Translate(MatrixEx.RotateDeg(Matrix3x2.CreateTranslation(-boundRect.X, -boundRect.Y), angle, MatrixOrderEx.Append),
                boundRect.X - rotatedLocation.X + deltaX,
                boundRect.Y - rotatedLocation.Y + deltaY,
                MatrixOrderEx.Append);
        }

        /// <summary>
        /// Walks up to the first section ancestor. Under a section, it returns false only when the
        /// area is both the first and the last vertical fragment. With no section ancestor it
        /// returns false.
        /// </summary>
        private static bool DoesAreaGrowHorizontally(ILayoutArea textArea)
        {
            var parent = textArea.Parent;
            while (parent != null)
            {
                if (parent is ILayoutSection)
                {
                    if (!textArea.IsFirstVertically)
                        return true;

                    return !textArea.IsLastVertically;
                }

                parent = parent.Parent;
            }

            return false;
        }

        static bool NeedEmbedTextForGrow(ITextItem textItem, ILayoutArea textArea)
        {
            return textItem is ITextBox textBox && textBox.CanGrow && !DoesAreaGrowHorizontally(textArea);
        }

        /// <summary>
        /// Prepares <c>StringFormat</c> using values from <c>StyleEvaluatorBase</c> instance and alignment values.
        /// </summary>
        /// <param name="stringFormat"><c>StringFormat</c> that will be prepared.</param>
        /// <param name="textItem">Report Item.</param>
        /// <param name="styleEvaluator">Report item's style evaluator.</param>
        /// <param name="layoutService">Text layout service.</param>
        /// <param name="horizontal">Horizontal alignment.</param>
        /// <param name="vertical">Vertical alignment.</param>
        /// <param name="allowVerticalGrowth">Whether the text may grow vertically.</param>
        private static void PrepareStringFormat(StringFormatEx stringFormat, ITextItem textItem, IStyle styleEvaluator,
                                                ITextLayoutService layoutService,
                                                StringAlignmentEx horizontal, StringLineAlignmentEx vertical,
                                                bool allowVerticalGrowth)
        {
            // Sets flags, trimming, alignments and digit substitution on the format. New flags are
            // ORed into the format's existing ones. Trimming is chosen from the WrapMode the
            // format has on entry, because WrapMode is assigned only at the end of this method.
            StringFormatFlagsEx flags = 0;

            if (allowVerticalGrowth)
            {
                flags = flags | StringFormatFlagsEx.LineLimit;
                stringFormat.Trimming = stringFormat.WrapMode != WrapMode.WordWrap
                                            ? StringTrimmingEx.Character
                                            : StringTrimmingEx.Word;
            }
            else
            {
                // Without vertical growth, LineLimit and NoClip are cleared from the incoming
                // flags and trimming falls back to character.
                stringFormat.FormatFlags &= ~(StringFormatFlagsEx.LineLimit | StringFormatFlagsEx.NoClip);
                stringFormat.Trimming = StringTrimmingEx.Character;
            }

            if (StyleExtensions.IsVertical(styleEvaluator))
                flags |= StringFormatFlagsEx.DirectionVertical;

            if (StyleExtensions.IsRightToLeft(styleEvaluator))
                flags |= StringFormatFlagsEx.DirectionRightToLeft;

            // Line alignment is set only for unrotated text; rotated text boxes are placed
            // vertically by CreateTextTransform.
            if ((textItem is ITextBox ? textItem.Style.Angle : 0f) == 0)
                stringFormat.LineAlignment = vertical;

            stringFormat.Alignment = horizontal;

            if (layoutService != null)
            {
                if (layoutService.GetDigitSubstitution(styleEvaluator, out var language, out var dds))
                {
                    stringFormat.SetDigitSubstitution(language, dds);
                }
            }

            stringFormat.FormatFlags |= flags;

            stringFormat.WrapMode = GetWrapModeFromWrapMode(styleEvaluator.WrapMode);
        }

        /// <summary>
        /// Matches the three names exactly, case-sensitively. Null, empty or any other text gives
        /// NoWrap.
        /// </summary>
        private static WrapMode GetWrapModeFromWrapMode(string wrapMode)
        {
            if (string.IsNullOrEmpty(wrapMode))
                return WrapMode.NoWrap;

            switch (wrapMode)
            {
                case "NoWrap":
                    return WrapMode.NoWrap;
                case "WordWrap":
                    return WrapMode.WordWrap;
                case "CharWrap":
                    return WrapMode.CharWrap;
            }

            return WrapMode.NoWrap;
        }

        /// <summary>
        /// Converts a colour from RGB to HSL and back so ShadeColor can scale its lightness. Alpha
        /// is not kept.
        /// </summary>
        private sealed class HslColor
        {
            private byte _red;
            private byte _green;
            private byte _blue;
            private float _hue;
            private float _lightness;
            private float _saturation;

            public HslColor(Color color)
            {
                _red = color.R;
                _green = color.G;
                _blue = color.B;
                FromRgb();
            }

            /// <summary>
            /// Changes this instance's lightness in place, so each HslColor is meant for a single
            /// darkening.
            /// </summary>
            public Color DarkenColor(float darkenBy)
            {
                _lightness = _lightness * darkenBy;
                ToRgb();
                return Color.FromArgb(_red, _green, _blue);
            }

            /// <summary>
            /// Lightness is (max + min) / 510, the average of the extremes on a 0–1 scale. Example:
            /// (200,100,50) gives L = 250 / 510 ≈ 0.49 and S = 150 / 250 = 0.6. Red is the maximum,
            /// so the hue is 60 × (6 + 1 - 0.667) = 380, wrapped to 20.
            /// </summary>
            private void FromRgb()
            {
                byte min = Math.Min(_red, Math.Min(_green, _blue));
                byte max = Math.Max(_red, Math.Max(_green, _blue));
                float delta = max - min;
                float sum = max + min;

                _lightness = sum / 510f;
                if (max == min)
                {
                    _saturation = 0f;
                    _hue = 0f;
                    return;
                }

                float redDist = (max - _red) / delta;
                float greenDist = (max - _green) / delta;
                float blueDist = (max - _blue) / delta;

                _saturation = _lightness <= 0.5f ? delta / sum : delta / (510f - sum);

                // When channels tie for the maximum, the later test wins: green over red, and blue
                // over both.
                if (_red == max)
                    _hue = 60f * (6f + blueDist - greenDist);
                if (_green == max)
                    _hue = 60f * (2f + redDist - blueDist);
                if (_blue == max)
                    _hue = 60f * (4f + greenDist - redDist);

                if (_hue > 360f)
                    _hue -= 360f;
            }

            /// <summary>
            /// Grey colours copy the scaled lightness into all three channels. Otherwise m1 and m2
            /// bound the channel values, and each channel is read 120 degrees apart around the hue
            /// circle.
            /// </summary>
            private void ToRgb()
            {
                if (_saturation == 0)
                {
                    _red = (byte)(_lightness * 255f);
                    _green = _red;
                    _blue = _red;
                    return;
                }

                float m2;
                if (_lightness <= 0.5f)
                    m2 = _lightness + _lightness * _saturation;
                else
                    m2 = _lightness + _saturation - _lightness * _saturation;
                float m1 = 2f * _lightness - m2;

                _red = ToChannel(m1, m2, _hue + 120f);
                _green = ToChannel(m1, m2, _hue);
                _blue = ToChannel(m1, m2, _hue - 120f);
            }

            /// <summary>
            /// Wraps the hue once into range, then interpolates. Hues below 60 rise from m1 toward
            /// m2, 60–180 sit at m2, 180–240 fall back, and anything else stays at m1. The result
            /// is truncated to a byte.
            /// </summary>
            private static byte ToChannel(float rm1, float rm2, float rh)
            {
                if (rh > 360f)
                    rh -= 360f;
                else if (rh < 0f)
                    rh += 360f;

                if (rh < 60f)
                    rm1 += (rm2 - rm1) * rh / 60f;
                else if (rh < 180f)
                    rm1 = rm2;
                else if (rh < 240f)
                    rm1 += (rm2 - rm1) * (240f - rh) / 60f;

                return (byte)(rm1 * 255f);
            }
        }

        /// <summary>
        /// The gradient names CreateBrush recognises, parsed from the style's
        /// BackgroundGradientType.
        /// </summary>
        private enum GradientType
        {
            None = 0,
            LeftRight = 1,
            TopBottom = 2,
            Center = 3,
            DiagonalLeft = 4,
            DiagonalRight = 5,
            HorizontalCenter = 6,
            VerticalCenter = 7,
        }

        /// <summary>
        /// Maps a side's two endpoints to two derived points. RenderSpecifiedSides uses one
        /// instance for the corner arc box origins and another for the shortened straight segment.
        /// </summary>
        private delegate void EndpointDeriver(PointF from, PointF to, out PointF fromDerived, out PointF toDerived);
    }
}
