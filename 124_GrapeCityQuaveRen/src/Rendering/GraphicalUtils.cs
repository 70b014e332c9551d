/*
 * Draws the frame of a layout area (solid, gradient or tiled-image background, then per-side
 * borders) and renders, measures and positions the text of text items. RenderFrame is the entry:
 * RenderBackground clips to the area's path, fills with a brush from CreateBrush and tiles any
 * background image through FillBackground, and then the borders are drawn. A border side becomes a
 * line between computed endpoints. CreateBorderPen gives it a pen, CalculatePenColors its colours
 * (darkened through the nested HLS converter), and DrawBorderSide draws the straight part plus 45°
 * corner arcs. RenderTextItem builds a padded rectangle and a string format through
 * CalculateAlignments and ApplyStringFormat, then draws plain, scrolled, scaled or rotated text,
 * pushing and popping canvas state around each clip or transform change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers;
using ColorExtension = GrapeCity.QuaveRen.Rendering.Tools.ColorExtension;
using StyleExtensions = GrapeCity.QuaveRen.Rendering.Tools.StyleExtensions;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// A group of useful static methods.
    /// </summary>
	internal static partial class GraphicalUtils
	{
        
        #region Private constants
        /// <summary>
        /// Width threshold in twips. A side wider than this runs between the client rectangle's
        /// edges, splits into two strokes for Double, gets the Groove/Ridge secondary line, and may
        /// be clipped where it meets another side. A thinner side is drawn edge to edge along the
        /// outer bounds as one stroke.
        /// </summary>
        private const int SmallestPenWidth = 5; // twips
        #endregion

        #region Public constants
        /// <summary>
        /// A default background color when none is known or given.
        /// </summary>
        public static readonly Color DefaultBackgroundColor = Color.Transparent;
        /// <summary>
        /// The size of the checkbox image.
        /// </summary>
        internal const float CheckSizeTwips = 180.0f;
        /// <summary>
        /// The horizontal space between the actual checkbox and clipbox of the checkbox image.
        /// </summary>
        private const float CheckSpacingTwips = 36.0f;
        /// <summary>
        /// The size of the Toggle image.
        /// </summary>
        public static readonly float ToggleImageWidth = CheckSizeTwips * 0.75f;
        /// <summary>
        /// The toggle image is square: 180 × 0.75 = 135 twips high, the same as its width.
        /// </summary>
        public static readonly float ToggleImageHeight = CheckSizeTwips * 0.75f;
        /// <summary>
        /// Top offset of 180 / 3 = 60 twips.
        /// </summary>
        public static readonly float ToggleImageTopOffset = CheckSizeTwips * 0.333333333333333f;
        /// <summary>
        /// Negative offset of 180 / 6 = 30 twips, which shifts the image to the left.
        /// </summary>
        public static readonly float ToggleImageLeftOffset = -CheckSizeTwips * 0.1666666666666f;

        /// <summary>
        /// Sorting image width of 180 × 4/3 = 240 twips. The ratio is computed in double and then
        /// cast, so it is not integer division.
        /// </summary>
        public static readonly float SortingImageWidth = CheckSizeTwips * (float)(4.0 / 3);
        public static readonly float SortingImageHeight = CheckSizeTwips * (float)(4.0 / 3);
        /// <summary>
        /// Gap of 180 × 2/9 = 40 twips between text and sorting image. GetSortingImageLocation uses
        /// it both to widen the measuring bound and to place the image.
        /// </summary>
        public static readonly float SortingImageTextSpacing = CheckSizeTwips * (float)(2.0 / 9);
        #endregion


        /// <summary>
        /// Represents rgb color in hls color system.
        /// </summary>
        private sealed class HlsRgb
        {
            /// <summary>
            /// RGB channels in 0–255. ToRGB overwrites them after the luminance changes.
            /// </summary>
            private byte red;
            private byte green;
            private byte blue;
            /// <summary>
            /// Hue is in degrees, 0 up to 360 inclusive. ToHLS sets luminance and saturation in the
            /// 0–1 range.
            /// </summary>
            private float hue;
            private float luminance;
            private float saturation;

            /// <summary>
            /// Initializes a new instance of <see cref="HlsRgb" />.
            /// </summary>
            /// <param name="c">The c.</param>
            public HlsRgb(Color c)
            {
                // Only R, G and B are copied and alpha is dropped, so the color rebuilt in
                // DarkenColor is fully opaque even for a translucent input.
                red = c.R;
                green = c.G;
                blue = c.B;
                ToHLS();
            }

            /// <summary>
            /// Darkens color.
            /// </summary>
            /// <param name="darkenBy">The darken by.</param>
            /// <returns>Returns <see cref="Color" />.</returns>
            public Color DarkenColor(float darkenBy)
            {
                // Scales luminance in place, so calling this twice on one instance compounds: 0.5
                // and then 0.5 leaves a quarter of the original luminance.
                luminance *= darkenBy;
                ToRGB();

                // Color.FromArgb with three channels gives alpha 255.
                var resultant = Color.FromArgb(red, green, blue);

                return resultant;
            }

            /// <summary>
            /// Converts rgb to hls.
            /// </summary>
            private void ToHLS()
            {
                // Worked example for (200, 100, 50): max 200, min 50, dif 150, sum 250, luminance
                // 250 / 510 ≈ 0.490.
                var minV = Math.Min(red, Math.Min(green, blue));
                var maxV = Math.Max(red, Math.Max(green, blue));

                float dif = maxV - minV;
                float sum = maxV + minV;
                luminance = sum / 510.0f;

                // Equal channels are a grey with no hue. Returning here also keeps the divisions
                // by dif below from seeing zero.
                if (maxV == minV)
                {
                    saturation = 0.0f;
                    hue = 0.0f;
                    return;
                }

                // Each d value is how far that channel sits below the maximum, as a fraction of
                // the range. In the example, dr = 0, dg = 100/150 ≈ 0.667 and db = 150/150 = 1.
                var dr = (maxV - red) / dif;
                var dg = (maxV - green) / dif;
                var db = (maxV - blue) / dif;

                // With luminance at or below 0.5 the range is divided by the sum, otherwise by 510
                // − sum. The example gives 150 / 250 = 0.6.
                saturation = luminance <= 0.5f ? dif / sum : dif / (510.0f - sum);
                // The three ifs are not exclusive. When channels tie for the maximum, the later
                // branch wins: green over red, and blue over both. Red-max hues come out in
                // 300–420 before wrapping. The example gives 60 × (6 + 1 − 0.667) = 380.
                if (red == maxV)
                    hue = 60.0f * (6.0f + db - dg);
                if (green == maxV)
                    hue = 60.0f * (2.0f + dr - db);
                if (blue == maxV)
                    hue = 60.0f * (4.0f + dg - dr);

                // One subtraction is enough because no branch goes above 420. The example wraps to
                // 20°. A hue of exactly 360 (pure red, for example) is kept as it is.
                if (hue > 360.0f)
                    hue -= 360.0f;
            }

            /// <summary>
            /// Converts hls to rgb.
            /// </summary>
            private void ToRGB()
            {
                // Zero saturation is grey, so every channel becomes luminance × 255, truncated.
                if (saturation == 0.0)
                {
                    red = (byte)(luminance * 255.0f);
                    green = red;
                    blue = red;
                    return;
                }

                float m2;
                // m2 is the upper channel level in 0–1. In the example, after Dark's 0.667 factor
                // luminance is ≈ 0.327, so m2 = 0.327 + 0.327 × 0.6 ≈ 0.523.
                if (luminance <= 0.5f)
                {
                    m2 = luminance + luminance * saturation;
                }
                else
                {
                    m2 = luminance + saturation - luminance * saturation;
                }

                // m1 is the lower level, mirrored around luminance: 2 × 0.327 − 0.523 ≈ 0.131.
                var m1 = 2.0f * luminance - m2;
                // Red, green and blue sample the hue at +120°, 0° and −120°. In the example, red
                // at 140° gives 0.523 → 133, green at 20° gives 0.131 + 0.392 × 20/60 ≈ 0.262 →
                // 66, and blue at −100° → 260° gives 0.131 → 33. So (200, 100, 50) becomes (133,
                // 66, 33).
                red = ToRGB1(m1, m2, hue + 120.0f);
                green = ToRGB1(m1, m2, hue);
                blue = ToRGB1(m1, m2, hue - 120.0f);
            }
            /// <summary>
            /// Converts a hue component to an rgb component.
            /// </summary>
            /// <param name="rm1">The rm 1.</param>
            /// <param name="rm2">The rm 2.</param>
            /// <param name="rh">The rh.</param>
            /// <returns>Returns a <see cref="byte" /></returns>
            private static byte ToRGB1(float rm1, float rm2, float rh)
            {
                // A single step each way returns the shifted hue to 0–360, which covers the ±120°
                // offsets that ToRGB applies.
                if (rh > 360.0f)
                    rh -= 360.0f;
                else if (rh < 0.0f)
                    rh += 360.0f;

                // Piecewise ramp. Below 60° the value rises linearly from m1 to m2. From 60° up to
                // 180° (CheckSizeTwips is 180) it stays at m2. Up to 240° it falls back toward m1.
                // At 240° and above m1 is kept unchanged.
                if (rh < 60.0f)
                    rm1 = rm1 + (rm2 - rm1) * rh / 60.0f;
                else if (rh < CheckSizeTwips)
                    rm1 = rm2;
                else if (rh < 240.0f)
                    rm1 = rm1 + (rm2 - rm1) * (240.0f - rh) / 60.0f;

                // A truncating cast maps the 0–1 level to 0–255.
                return (byte)(rm1 * 255f);
            }
        }

        /// <summary>
        /// ParseGradientType matches these names case-insensitively against the style's gradient
        /// string. Unknown names become None, which CreateBrush draws with a solid brush.
        /// </summary>
        private enum GradientType
        {
            None,
            LeftRight,
            TopBottom,
            Center,
            DiagonalLeft,
            DiagonalRight,
            HorizontalCenter,
            VerticalCenter,
        }

        /// <summary>
        /// Maps a side's two endpoints to two derived points. RenderBorder builds one instance for
        /// the arc boxes and one for the shortened straight segment, and DrawBorderSide calls both
        /// with the same endpoints.
        /// </summary>
        private delegate void PointsDerive(PointF from, PointF to, out PointF fromDerived, out PointF toDerived);

        #region Public methods

        /// <summary>
        /// Collects the information about one border of the area.
        /// </summary>
        /// <param name="position">The border position.</param>
        /// <param name="borderStyle">The border style.</param>
        /// <param name="style">The style of the area.</param>
        /// <param name="area">The area the border belongs to.</param>
        /// <returns>Returns the border information.</returns>
        private static GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo GetBorder(
            BorderType position,
            PageReportModel.BorderDrawingStyle borderStyle,
            IStyle style,
            ILayoutArea area)
        {
            // Position and style are set for every side. Width, color and radius are assigned only
            // when the style is not None; otherwise they keep their initial values.
            var border = new GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo
            {
                Position = position,
                Style = borderStyle
            };

            if (borderStyle != PageReportModel.BorderDrawingStyle.None)
            {
                switch (position)
                {
                    // A split area gives a side a width only on the fragment that owns that outer
                    // edge. The top is set only on the first vertical piece and the bottom only on
                    // the last, and left and right work the same way horizontally. Edges shared by
                    // continued fragments therefore get no width here.
                    case BorderType.Top:
                        if (area.IsFirstVertically)
                        {
                            border.Width = style.GetBorderWidthTwips(position);
                        }
                        break;
                    case BorderType.Left:
                        if (area.IsFirstHorizontally)
                        {
                            border.Width = style.GetBorderWidthTwips(position);
                        }
                        break;
                    case BorderType.Right:
                        if (area.IsLastHorizontally)
                        {
                            border.Width = style.GetBorderWidthTwips(position);
                        }
                        break;
                    case BorderType.Bottom:
                        if (area.IsLastVertically)
                        {
                            border.Width = style.GetBorderWidthTwips(position);
                        }
                        break;
                }

                // Color and rounding are still set when the width was skipped, with the area's own
                // defaults passed as fallbacks.
                border.Color = style.GetBorderColor(position, area.GetDefaultBorderColorForArea());
                border.Radius = area.GetCornerRoundingsForArea(position, area.GetDefaultRoundingForArea());
            }

            return border;
        }

        /// <summary>
        /// Draws one side. The side is clipped to the polygon from GetBorderClipPath when corners
        /// are rounded, or when it is thicker than SmallestPenWidth and NeedIntersectionClip flags
        /// any other side. Otherwise it is drawn without an extra clip.
        /// </summary>
        private static void RenderBorder(
            IDrawingCanvas canvas,
            GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo border,
            RectangleF areaRect, RectangleF clientRect,
            RectangleF displayRect,
            IEnumerable<GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo> otherBorders,
            bool hasRoundedCorners)
        {
            // A local function lets the same drawing call run either inside WithClip or on its
            // own.
            void vRender() =>
                RenderBorder(canvas, border.Position, border.Width, border.Style, border.Color, areaRect, clientRect, displayRect, border.Radius);

            // The width test comes first, so a thin, square-cornered side never enumerates
            // otherBorders. Example: a 30-twip Groove top next to a Solid left makes
            // NeedIntersectionClip return true, so the top is clipped to its mitred polygon.
            if ((border.Width > SmallestPenWidth
                && otherBorders.Any(b => NeedIntersectionClip(b, border)))
                || hasRoundedCorners)
            {
                // Radius.Width and Radius.Height become the from and to radii of the clip polygon.
                var borderPath = GetBorderClipPath(border.Position, border.Radius.Width, border.Radius.Height, clientRect, displayRect);
                canvas.WithClip(borderPath, vRender);
            }
            else
            {
                vRender();
            }
        }

        /// <summary>
        /// Renders a border around the specified client rectangle.
        /// </summary>
        /// <param name="canvas">The canvas we're drawing to.</param>
        /// <param name="border">The border to render.</param>
        /// <param name="borderWidth">Width of the border in twips.</param>
        /// <param name="borderStyle">The border style.</param>
        /// <param name="borderColor">A color of the border.</param>
        /// <param name="controlBounds">Outermost rectangle the border will be drawn all around.</param>
        /// <param name="clientRect">Rectangle in which a certain border should be paint.</param>
        /// <param name="displayRect">Rectangle with info about nearest area with no background etc.</param>
        /// <param name="roundings">The roundings.</param>
        private static void RenderBorder(IDrawingCanvas canvas, BorderType border, float borderWidth,
            PageReportModel.BorderDrawingStyle borderStyle, Color borderColor,
            RectangleF controlBounds, RectangleF clientRect, RectangleF displayRect, SizeF roundings)
        {
            // NotSet draws nothing. None still goes on, but CalculatePenColors turns its pen
            // transparent.
            if (borderStyle == PageReportModel.BorderDrawingStyle.NotSet)
                return;

            // from and to are the side's endpoints, filled in by the switch below and shifted
            // later for Double, secondary and inset lines.
            var from = new PointF();
            var to = new PointF();

            //hMult - horizontal multiplyer
            //vMult - vertical multiplyer
            var hMult = 0;
            // hMult and vMult give the sign of the side's normal: +1 for Top and Left, −1 for
            // Bottom and Right, and 0 on the other axis. Only the Double branch uses them.
            var vMult = 0;

           // drawing arc functions
           var fromRadius = roundings.Width;
           // fromRadius is roundings.Width and toRadius is roundings.Height. The derive lambdas
           // below capture both.
           var toRadius = roundings.Height;
           int fromAngle;
           PointsDerive arcDeriveMethod = null;
           PointsDerive sideDeriveMethod = null;
           // Each case chooses the endpoints, the start angle of the first corner arc, and how the
           // arcs and straight part are derived. Dotted styles extend past controlBounds by
           // LineCapOffset. Other styles wider than SmallestPenWidth span the clientRect edges,
           // and thinner ones span controlBounds.
           switch (border)
           {
               case BorderType.Top:
                   vMult = 1;
                   if (IsDottedLine(borderStyle))
                   {
                       // Example: clientRect.Left 100, controlBounds.Left 110 and width 10 give an
                       // offset of 10 − 5 = 5, so the dotted line starts at x 105.
                       from = new PointF(controlBounds.Left - LineCapOffset(borderWidth, clientRect.Left, controlBounds.Left), controlBounds.Top);
                       to = new PointF(controlBounds.Right + LineCapOffset(borderWidth, clientRect.Right, controlBounds.Right), controlBounds.Top);
                   }
                   else
                   {
                       if (borderWidth > SmallestPenWidth)
                       {
                           from = new PointF(clientRect.Left, controlBounds.Top);
                           to = new PointF(clientRect.Right, controlBounds.Top);
                       }
                       else
                       {
                           from = new PointF(controlBounds.Left, controlBounds.Top);
                           to = new PointF(controlBounds.Right, controlBounds.Top);
                       }
                   }
                   // Top arcs sweep 225–270° and 270–315°. Together with Left's 180–225° piece and
                   // Right's 315–360° piece, they close the two top corners.
                   fromAngle = 225;
                   // The first arc box sits at the left endpoint. The second starts one radius
                   // left of the right endpoint.
                   arcDeriveMethod = (PointsDerive)((PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                   {
                       fromDerived = new PointF(fromArg.X, fromArg.Y);
                       toDerived = new PointF(toArg.X - toRadius, toArg.Y);
                   });
                   // The straight part is shortened by half a radius at each end so that it meets
                   // the arcs. Example: a side 200 long with both radii 40 draws from 20 to 180
                   // along its length.
                   sideDeriveMethod = (PointsDerive)((PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                   {
                       fromDerived = new PointF(fromArg.X + fromRadius / 2.0f, fromArg.Y);
                       toDerived = new PointF(toArg.X - toRadius / 2.0f, toArg.Y);
                   });
                   break;
               case BorderType.Left:
                   hMult = 1;
                   if (IsDottedLine(borderStyle))
                   {
                       from = new PointF(controlBounds.Left, controlBounds.Top - LineCapOffset(borderWidth, clientRect.Top, controlBounds.Top));
                       to = new PointF(controlBounds.Left, controlBounds.Bottom + LineCapOffset(borderWidth, clientRect.Bottom, controlBounds.Bottom));
                   }
                   else
                   {
                       if (borderWidth > SmallestPenWidth)
                       {
                           from = new PointF(controlBounds.Left, clientRect.Top);
                           to = new PointF(controlBounds.Left, clientRect.Bottom);
                       }
                       else
                       {
                           from = new PointF(controlBounds.Left, controlBounds.Top);
                           to = new PointF(controlBounds.Left, controlBounds.Bottom);
                       }
                   }
                   // Left arcs sweep 135–180° and 180–225°, meeting Bottom's 90–135° and Top's
                   // 225–270° pieces.
                   fromAngle = 135;
                   arcDeriveMethod = (PointsDerive)((PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                   {
                       // The first arc box sits one radius above the bottom end, and the second at
                       // the top endpoint.
                       fromDerived = new PointF(toArg.X, toArg.Y - fromRadius);
                       toDerived = new PointF(fromArg.X, fromArg.Y);
                   });
                   sideDeriveMethod = (PointsDerive)((PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                   {
                       // Unlike Top, the start is shortened by toRadius and the end by fromRadius,
                       // matching which arc sits at which end of this side.
                       fromDerived = new PointF(fromArg.X, fromArg.Y + toRadius / 2.0f);
                       toDerived = new PointF(toArg.X, toArg.Y - fromRadius / 2.0f);
                   });
                   break;
               case BorderType.Bottom:
                   vMult = -1;
                   if (IsDottedLine(borderStyle))
                   {
                       from = new PointF(controlBounds.Left - LineCapOffset(borderWidth, clientRect.Left, controlBounds.Left), controlBounds.Bottom);
                       to = new PointF(controlBounds.Right + LineCapOffset(borderWidth, clientRect.Right, controlBounds.Right), controlBounds.Bottom);
                   }
                   else
                   {
                       if (borderWidth > SmallestPenWidth)
                       {
                           from = new PointF(clientRect.Left, controlBounds.Bottom);
                           to = new PointF(clientRect.Right, controlBounds.Bottom);
                       }
                       else
                       {
                           from = new PointF(controlBounds.Left, controlBounds.Bottom);
                           to = new PointF(controlBounds.Right, controlBounds.Bottom);
                       }
                   }
                   // Bottom arcs sweep 45–90° and 90–135°. The first box is derived from the right
                   // end and the second from the left end, each one radius above the line.
                   fromAngle = 45;
                   arcDeriveMethod = (PointsDerive)((PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                   {
                       fromDerived = new PointF(toArg.X - fromRadius, toArg.Y - fromRadius);
                       toDerived = new PointF(fromArg.X, fromArg.Y - toRadius);
                   });
                   sideDeriveMethod = (PointsDerive)((PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                   {
                       fromDerived = new PointF(fromArg.X + toRadius / 2.0f, fromArg.Y);
                       toDerived = new PointF(toArg.X - fromRadius / 2.0f, toArg.Y);
                   });
                   break;
               case BorderType.Right:
                   hMult = -1;
                   if (IsDottedLine(borderStyle))
                   {
                       from = new PointF(controlBounds.Right, controlBounds.Top - LineCapOffset(borderWidth, clientRect.Top,
                           controlBounds.Top));
                       to = new PointF(controlBounds.Right,
                           controlBounds.Bottom + LineCapOffset(borderWidth, clientRect.Bottom, controlBounds.Bottom));
                   }
                   else
                   {
                       if (borderWidth > SmallestPenWidth)
                       {
                           from = new PointF(controlBounds.Right, clientRect.Top);
                           to = new PointF(controlBounds.Right, clientRect.Bottom);
                       }
                       else
                       {
                           from = new PointF(controlBounds.Right, controlBounds.Top);
                           to = new PointF(controlBounds.Right, controlBounds.Bottom);
                       }
                   }
                   // Right arcs sweep 315–360° and 0–45°, meeting Top's 270–315° and Bottom's
                   // 45–90° pieces.
                   fromAngle = 315;
                   arcDeriveMethod = (PointsDerive)((PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                   {
                       fromDerived = new PointF(from.X - fromRadius, from.Y);
                       toDerived = new PointF(toArg.X - toRadius, toArg.Y - toRadius);
                   });
                   sideDeriveMethod = (PointsDerive)((PointF fromArg, PointF toArg, out PointF fromDerived, out PointF toDerived) =>
                   {
                       fromDerived = new PointF(fromArg.X, fromArg.Y + fromRadius / 2.0f);
                       toDerived = new PointF(toArg.X, toArg.Y - toRadius / 2.0f);
                   });
                   break;
               default:
                   return;
           }

			// calculate pen and colors
           using (var borderPen = CreateBorderPen(canvas, borderStyle, borderColor, borderWidth))
           {
               // For Double the pen width is already a third. The color is replaced by
               // primaryColor, which is darker for some 3D styles and transparent for None.
               CalculatePenColors(borderStyle, border, borderColor,
                   out var primaryColor, out var secondaryColor);

               borderPen.Color = primaryColor;
               // Thick Double example with width 30: the pen is 10 wide and translation is 10. A
               // Top side first draws 10 above the edge, then moves 20 the other way and draws 10
               // below it, leaving a 10-twip gap. Thin Double falls through to the single stroke.
               if (borderWidth > SmallestPenWidth &&
                   borderStyle == PageReportModel.BorderDrawingStyle.Double)
               {
                   var translation = borderWidth / 3;

                   from.X -= hMult * translation;
                   from.Y -= vMult * translation;
                   to.X -= hMult * translation;
                   to.Y -= vMult * translation;

                   DrawBorderSide(canvas, borderPen, from, to,
                       fromRadius, toRadius,
                       fromAngle, arcDeriveMethod, sideDeriveMethod);

                   from.X += hMult * translation * 2;
                   from.Y += vMult * translation * 2;
                   to.X += hMult * translation * 2;
                   to.Y += vMult * translation * 2;

                   DrawBorderSide(canvas, borderPen, from, to,
                       fromRadius, toRadius,
                       fromAngle, arcDeriveMethod, sideDeriveMethod);
               }
               else
               {
                   DrawBorderSide(canvas, borderPen, from, to,
                       fromRadius, toRadius,
                       fromAngle, arcDeriveMethod, sideDeriveMethod);
               }

               // Only Groove and Ridge produce a secondary color. The extra line is half the
               // width, for example 10 for width 20, and is centred 5 beyond the displayRect edge:
               // above Top, left of Left, below Bottom, right of Right. Positions along the side
               // stay as computed above.
               if (borderWidth > SmallestPenWidth && secondaryColor != Color.Empty)
               {
                   var realBorderWidth = borderWidth / 2;
                   var extraBorderWidth = realBorderWidth / 2;
                   switch (border)
                   {
                       case BorderType.Top:
                           from.Y = to.Y = displayRect.Top - extraBorderWidth;
                           break;
                       case BorderType.Left:
                           from.X = to.X = displayRect.Left - extraBorderWidth;
                           break;
                       case BorderType.Bottom:
                           from.Y = to.Y = displayRect.Bottom + extraBorderWidth;
                           break;
                       case BorderType.Right:
                           from.X = to.X = displayRect.Right + extraBorderWidth;
                           break;
                   }

                   borderPen.Color = secondaryColor;
                   borderPen.Width = realBorderWidth;
                   DrawBorderSide(canvas, borderPen, from, to,
                       fromRadius, toRadius,
                       fromAngle, arcDeriveMethod, sideDeriveMethod);
               }

               // A window inset border gets an additional inner line
               // to imitate a "shadow".
               if (borderStyle == PageReportModel.BorderDrawingStyle.WindowInset)
               {
                   // The shadow line lies 5 twips inside clientRect and is 15 twips wide. Its
                   // color is the border color at Dark's base factor of 0.667. The pen's earlier
                   // width and color are overwritten.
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
                   borderPen.Color = Dark(borderColor, 0f);
                   borderPen.Width = 15f;
                   DrawBorderSide(canvas, borderPen, from, to,
                               fromRadius, toRadius,
                               fromAngle, arcDeriveMethod, sideDeriveMethod);
               }
           }
        }

        /// <summary>
        /// Builds a closed polygon over one side. The outer edge joins two clientRect corners. Each
        /// inner point moves inward by half the matching radius, or to the displayRect edge if that
        /// lies further in (Max toward left/top, Min toward right/bottom). Example: clientRect.Left
        /// 0, displayRect.Left 30, radius 0 gives an inner x of 30; radius 100 gives 50.
        /// </summary>
        private static PathEx GetBorderClipPath(
            BorderType border, float fromRadius, float toRadius,
            RectangleF clientRect,
            RectangleF displayRect)
        {
            Vector2[] contourPoints;

            switch (border)
            {
                case BorderType.Left:
                    contourPoints = new[]
                    {
                        new Vector2(clientRect.Left, clientRect.Top),
                        new Vector2(Math.Max(clientRect.Left + toRadius / 2.0f, displayRect.Left), Math.Max(clientRect.Top + toRadius / 2.0f, displayRect.Top)),
                        new Vector2(Math.Max(clientRect.Left + fromRadius / 2.0f, displayRect.Left), Math.Min(clientRect.Bottom - fromRadius / 2.0f, displayRect.Bottom)),
                        new Vector2(clientRect.Left, clientRect.Bottom),
                    };

                    // Only the Left case, when rounded, adds two points 10 twips outside
                    // clientRect, which widens the clip outward on that side.
                    if (fromRadius > 0.0f || toRadius > 0.0f)
                    {
                        var list = new List<Vector2>(contourPoints);
                        list.Insert(0, new Vector2(clientRect.Left - 10, clientRect.Top));
                        list.Add(new Vector2(clientRect.Left - 10, clientRect.Bottom));
                        contourPoints = list.ToArray();
                    }

                    break;

                case BorderType.Top:
                    contourPoints = new[]
                    {
                        new Vector2(clientRect.Left, clientRect.Top),
                        new Vector2(clientRect.Right, clientRect.Top),
                        new Vector2(Math.Min(clientRect.Right - toRadius / 2.0f, displayRect.Right),Math.Max(clientRect.Top + toRadius / 2.0f, displayRect.Top)),
                        new Vector2(Math.Max(clientRect.Left + fromRadius / 2.0f, displayRect.Left), Math.Max(clientRect.Top + fromRadius / 2.0f, displayRect.Top)),
                    };
                    break;

                case BorderType.Right:
                    contourPoints = new[]
                    {
                        new Vector2(clientRect.Right, clientRect.Bottom),
                        new Vector2(Math.Min(clientRect.Right - toRadius / 2.0f, displayRect.Right), Math.Min(clientRect.Bottom - toRadius / 2.0f, displayRect.Bottom)),
                        new Vector2(Math.Min(clientRect.Right - fromRadius / 2.0f, displayRect.Right), Math.Max(clientRect.Top + fromRadius / 2.0f, displayRect.Top)),
                        new Vector2(clientRect.Right, clientRect.Top),
                    };
                    break;

                case BorderType.Bottom:
                    contourPoints = new[]
                    {
                        new Vector2(clientRect.Left, clientRect.Bottom),
                        new Vector2(Math.Max(clientRect.Left + toRadius / 2.0f, displayRect.Left), Math.Min(clientRect.Bottom - toRadius / 2.0f, displayRect.Bottom)),
                        new Vector2(Math.Min(clientRect.Right - fromRadius / 2.0f, displayRect.Right), Math.Min(clientRect.Bottom - fromRadius / 2.0f, displayRect.Bottom)),
                        new Vector2(clientRect.Right, clientRect.Bottom),
                    };
                    break;

                // Only the four sides are accepted. Any other position throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(border), border, null);
            }

            var path = new PathEx();
            path.AddLines(contourPoints);
            path.CloseAllFigures();

            return path;
        }

        /// <summary>
        /// Builds a five-point polygon over two adjacent sides for the ordered pairs Top+Left,
        /// Bottom+Right, Bottom+Left and Right+Top. Inner points are limited by half radii and
        /// displayRect as in GetBorderClipPath. Reversed or other pairs leave contourPoints
        /// unassigned.
        /// </summary>
        private static PathEx GetBordersCornerClipPath(
            GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo border1, GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo border2,
            RectangleF clientRect,
            RectangleF displayRect)
        {
            Vector2[] contourPoints = null;

            if (border1.Position == BorderType.Top
                && border2.Position == BorderType.Left)
            {
                contourPoints = new[]
                {
                    new Vector2(Math.Max(clientRect.Left + border2.Radius.Width / 2.0f, displayRect.Left), Math.Min(clientRect.Bottom - border2.Radius.Width / 2.0f, displayRect.Bottom)),
                    new Vector2(clientRect.Left, clientRect.Bottom),
                    new Vector2(clientRect.Left, clientRect.Top),
                    new Vector2(clientRect.Right, clientRect.Top),
                    new Vector2(Math.Min(clientRect.Right - border1.Radius.Height / 2.0f, displayRect.Right), Math.Max(clientRect.Top + border1.Radius.Height / 2.0f, displayRect.Top)),
                };
            }

            if (border1.Position == BorderType.Bottom
                && border2.Position == BorderType.Right)
            {
                contourPoints = new[]
                {
                    new Vector2(Math.Min(clientRect.Right - border2.Radius.Width / 2.0f, displayRect.Right), Math.Max(clientRect.Top + border2.Radius.Width / 2.0f, displayRect.Top)),
                    new Vector2(clientRect.Right, clientRect.Top),
                    new Vector2(clientRect.Right, clientRect.Bottom),
                    new Vector2(clientRect.Left, clientRect.Bottom),
                    new Vector2(Math.Max(clientRect.Left + border1.Radius.Height / 2.0f, displayRect.Left), Math.Min(clientRect.Bottom - border1.Radius.Height / 2.0f, displayRect.Bottom)),
                };
            }

            if (border1.Position == BorderType.Bottom
                && border2.Position == BorderType.Left)
            {
                contourPoints = new[]
                {
                    new Vector2(Math.Max(clientRect.Left + border2.Radius.Height / 2.0f, displayRect.Left), Math.Max(clientRect.Top + border2.Radius.Height / 2.0f, displayRect.Top)),
                    new Vector2(clientRect.Left, clientRect.Top),
                    new Vector2(clientRect.Left, clientRect.Bottom),
                    new Vector2(clientRect.Right, clientRect.Bottom),
                    new Vector2(Math.Min(clientRect.Right - border1.Radius.Width / 2.0f, displayRect.Right), Math.Min(clientRect.Bottom - border1.Radius.Width / 2.0f, displayRect.Bottom)),
                };
            }

            if (border1.Position == BorderType.Right
                 && border2.Position == BorderType.Top)
            {
                contourPoints = new[]
                {
                    new Vector2(Math.Max(clientRect.Left + border2.Radius.Width / 2.0f, displayRect.Left), Math.Max(clientRect.Top + border2.Radius.Width / 2.0f, displayRect.Top)),
                    new Vector2(clientRect.Left, clientRect.Top),
                    new Vector2(clientRect.Right, clientRect.Top),
                    new Vector2(clientRect.Right, clientRect.Bottom),
                    new Vector2(Math.Min(clientRect.Right - border1.Radius.Height / 2.0f, displayRect.Right), Math.Min(clientRect.Bottom - border1.Radius.Height / 2.0f, displayRect.Bottom))
                };
            }

            var path = new PathEx();
            path.AddLines(contourPoints);
            path.CloseAllFigures();

            return path;
        }

        /// <summary>
        /// Two sides need a clip where they meet unless they are opposite, either one is dashed or
        /// dotted, or both are single-stroke styles of the same color. Examples: Solid red with
        /// Solid blue gives true, Solid red with Solid red gives false, and Double with any
        /// non-dotted style gives true.
        /// </summary>
        private static bool NeedIntersectionClip(GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo b1, GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo b2)
        {
            if (IsOpposite(b1.Position, b2.Position))
            {
                return false;
            }

            if (IsDottedLine(b1.Style) || IsDottedLine(b2.Style))
            {
                return false;
            }

            if (b1.Color == b2.Color
                && IsSingleLine(b1.Style)
                && IsSingleLine(b2.Style))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Two distinct positions count as opposite when their integer enum values add up to Top +
        /// Bottom or to Left + Right.
        /// </summary>
        private static bool IsOpposite(GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BorderType b1, GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BorderType b2)
        {
            return b1 != b2
                    && ((int)b1 + (int)b2 == (int)BorderType.Top + (int)BorderType.Bottom
                        || (int)b1 + (int)b2 == (int)BorderType.Right + (int)BorderType.Left);
        }

        /// <summary>
        /// Styles drawn with one stroke. Double, Groove, Ridge, Inset, Outset and WindowInset are
        /// not in this list.
        /// </summary>
        private static bool IsSingleLine(PageReportModel.BorderDrawingStyle style)
        {
            return style == PageReportModel.BorderDrawingStyle.Solid
                    || style == PageReportModel.BorderDrawingStyle.DashDot
                    || style == PageReportModel.BorderDrawingStyle.DashDotDot
                    || style == PageReportModel.BorderDrawingStyle.Dashed
                    || style == PageReportModel.BorderDrawingStyle.Dotted;
        }

        /// <summary>
        /// Dash and dot styles. These get end extensions from LineCapOffset and never need an
        /// intersection clip.
        /// </summary>
        private static bool IsDottedLine(BorderDrawingStyle style)
        {
            return style == BorderDrawingStyle.Dashed
                   || style == BorderDrawingStyle.DashDot
                   || style == BorderDrawingStyle.DashDotDot
                   || style == BorderDrawingStyle.Dotted;
        }

        /// <summary>
        /// How far a dotted line extends past controlBounds: the gap between the two rectangles
        /// less half the pen width. A negative result shortens the line instead.
        /// </summary>
        private static float LineCapOffset(float borderWidth, float outer, float inner)
        {
            return Math.Abs(inner - outer) - borderWidth / 2f;
        }

        /// <summary>
        /// Draws a group of sides that share one pen as a single open polyline, so the joins are
        /// continuous. GetBorderFromTo sets each side's endpoints. The first group member's width,
        /// style and color are used for the whole line.
        /// </summary>
        private static void RenderBorderPolyline(
            IDrawingCanvas canvas,
            GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo[] borderGroup,
            GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo bottomBorder,
            GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo rightBorder,
            GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo topBorder,
            GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo leftBorder,
            RectangleF areaRect,
            RectangleF clientRect)
        {
            var points = new List<PointF>();
            // With three sides, the missing one is found by removing every present position from
            // the four. With three distinct positions exactly one remains. Example: Left, Bottom
            // and Right leave Top, giving a U open at the top: left-top, bottom-left,
            // bottom-right, right-top.
            if (borderGroup.Length == 3)
            {
                var firstBorderType =
                    new List<BorderType> { BorderType.Bottom, BorderType.Left, BorderType.Right, BorderType.Top };
                firstBorderType.RemoveAll(bt => borderGroup.Any(b => b.Position == bt));
                switch (firstBorderType.First())
                {
                    case BorderType.Top:
                        GetBorderFromTo(leftBorder, areaRect, clientRect);
                        GetBorderFromTo(bottomBorder, areaRect, areaRect);
                        GetBorderFromTo(rightBorder, areaRect, clientRect);

                        points.Add(leftBorder.From);
                        points.Add(bottomBorder.From);
                        points.Add(bottomBorder.To);
                        points.Add(rightBorder.From);
                        break;

                    // Bottom missing gives an inverted U. The polyline runs from the left side's
                    // lower end over the top to the right side's lower end. The top spans
                    // areaRect.
                    case BorderType.Bottom:
                        GetBorderFromTo(leftBorder, areaRect, clientRect);
                        GetBorderFromTo(topBorder, areaRect, areaRect);
                        GetBorderFromTo(rightBorder, areaRect, clientRect);

                        points.Add(leftBorder.To);
                        points.Add(topBorder.From);
                        points.Add(topBorder.To);
                        points.Add(rightBorder.To);
                        break;

                    // Left missing gives a bracket open to the left. It runs from the top's left
                    // end, down the right side, to the bottom's left end.
                    case BorderType.Left:
                        GetBorderFromTo(topBorder, areaRect, clientRect);
                        GetBorderFromTo(rightBorder, areaRect, areaRect);
                        GetBorderFromTo(bottomBorder, areaRect, clientRect);

                        points.Add(topBorder.From);
                        points.Add(rightBorder.From);
                        points.Add(rightBorder.To);
                        points.Add(bottomBorder.From);
                        break;

                    // Right missing is the mirror: from the top's right end, down the left side,
                    // to the bottom's right end.
                    case BorderType.Right:
                        GetBorderFromTo(topBorder, areaRect, clientRect);
                        GetBorderFromTo(leftBorder, areaRect, areaRect);
                        GetBorderFromTo(bottomBorder, areaRect, clientRect);

                        points.Add(topBorder.To);
                        points.Add(leftBorder.From);
                        points.Add(leftBorder.To);
                        points.Add(bottomBorder.To);
                        break;

                }

                DrawLines(canvas, borderGroup[0].Width, borderGroup[0].Style, borderGroup[0].Color, points.ToArray());
            }

            // With two sides, only four ordered pairs build points. The upright side spans
            // areaRect, and then its far end is pulled back to clientRect, so the L stops where
            // the missing side would begin. Any other ordering leaves points empty and nothing is
            // drawn.
            if (borderGroup.Length == 2)
            {
                if (borderGroup[0].Position == BorderType.Top
                    && borderGroup[1].Position == BorderType.Left)
                {
                    GetBorderFromTo(leftBorder, areaRect, areaRect);
                    GetBorderFromTo(topBorder, areaRect, clientRect);
                    leftBorder.To = new PointF(leftBorder.To.X, clientRect.Bottom);

                    points.Add(leftBorder.To);
                    points.Add(leftBorder.From);
                    points.Add(topBorder.To);

                }

                if (borderGroup[0].Position == BorderType.Bottom
                    && borderGroup[1].Position == BorderType.Right)
                {
                    GetBorderFromTo(rightBorder, areaRect, areaRect);
                    GetBorderFromTo(bottomBorder, areaRect, clientRect);
                    rightBorder.From = new PointF(rightBorder.From.X, clientRect.Y);

                    points.Add(rightBorder.From);
                    points.Add(rightBorder.To);
                    points.Add(bottomBorder.From);
                }

                if (borderGroup[0].Position == BorderType.Bottom
                    && borderGroup[1].Position == BorderType.Left)
                {
                    GetBorderFromTo(leftBorder, areaRect, areaRect);
                    GetBorderFromTo(bottomBorder, areaRect, clientRect);
                    leftBorder.From = new PointF(leftBorder.From.X, clientRect.Y);

                    points.Add(leftBorder.From);
                    points.Add(leftBorder.To);
                    points.Add(bottomBorder.To);
                }

                if (borderGroup[0].Position == BorderType.Right
                    && borderGroup[1].Position == BorderType.Top)
                {
                    GetBorderFromTo(rightBorder, areaRect, areaRect);
                    GetBorderFromTo(topBorder, areaRect, clientRect);
                    rightBorder.To = new PointF(rightBorder.To.X, clientRect.Bottom);

                    points.Add(topBorder.From);
                    points.Add(rightBorder.From);
                    points.Add(rightBorder.To);
                }

                if (points.Count > 0)
                {
                    DrawLines(canvas, borderGroup[0].Width, borderGroup[0].Style, borderGroup[0].Color, points.ToArray());
                }
            }
        }

        /// <summary>
        /// Draws the shortened straight part, then each corner piece as a 45° arc in a radius-sized
        /// square at the derived point. A zero radius skips that arc. Arcs are stroked with a null
        /// brush through DrawAndFillPath.
        /// </summary>
        private static void DrawBorderSide(IDrawingCanvas canvas, PenEx pen,
            PointF from, PointF to, float fromRadius, float toRadius,
            float fromAngle,
            PointsDerive arcDeriveMethod,
            PointsDerive sideDeriveMethod)
        {
            // Without derive methods there is no geometry, so nothing is drawn.
            if (arcDeriveMethod == null)
            {
                return;
            }
            arcDeriveMethod(from, to, out var fromDerived, out var toDerived);
            sideDeriveMethod(from, to, out var actualFrom, out var actualTo);

            canvas.DrawLine(pen, actualFrom, actualTo);

            if (fromRadius > 0.0)
            {
                var fromPath = new PathEx();
                fromPath.AddArc(fromDerived.X, fromDerived.Y, fromRadius, fromRadius, fromAngle, 45f);
                canvas.DrawAndFillPath(pen, null, fromPath);
            }

            if (toRadius > 0.0)
            {
                var toPath = new PathEx();
                toPath.AddArc(toDerived.X, toDerived.Y, toRadius, toRadius, fromAngle + 45f, 45f);
                canvas.DrawAndFillPath(pen, null, toPath);
            }
        }

            /// <summary>
            /// Sets From and To on the given border. The fixed coordinate comes from controlBounds
            /// (the outer edge) and the running coordinate from clientRect. Passing areaRect for
            /// both makes the side span the whole area.
            /// </summary>
            private static void GetBorderFromTo(GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers.BorderInfo border, RectangleF controlBounds, RectangleF clientRect)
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

        /// <summary>
        /// Renders a rectangle border with chosen style and color.
        /// </summary>
        /// <param name="canvas">The canvas we're drawing to.</param>
        /// <param name="borderWidth">Width of the border in twips.</param>
        /// <param name="borderStyle">The border style.</param>
        /// <param name="borderColor">A color of the border.</param>
        /// <param name="areaRect">The area rectangle in twips.</param>
        private static void RenderRectangle(
            IDrawingCanvas canvas,
            float borderWidth,
            PageReportModel.BorderDrawingStyle borderStyle,
            Color borderColor,
            RectangleF areaRect)
        {
            if (borderStyle == PageReportModel.BorderDrawingStyle.NotSet)
                return;

            // One pen is used for all four edges, so the rectangle has a single style and color.
            // For Double this is only a third-width pen.
            using (var borderPen = CreateBorderPen(canvas, borderStyle, borderColor, borderWidth))
            {
                canvas.DrawRectangle(borderPen, areaRect);
            }
        }

        /// <summary>
        /// Renders an ellipse border inside the chosen rectangle.
        /// </summary>
        /// <param name="canvas">The canvas we're drawing to.</param>
        /// <param name="borderWidth">Width of the border in twips.</param>
        /// <param name="borderStyle">The border style.</param>
        /// <param name="borderColor">A color of the border.</param>
        /// <param name="clientRect">A rectangle inside the borders. It's size is a diameter of the ellipse.</param>
        private static void RenderEllipse(
            IDrawingCanvas canvas,
            float borderWidth,
            PageReportModel.BorderDrawingStyle borderStyle,
            Color borderColor,
            RectangleF clientRect)
        {
            if (borderStyle == PageReportModel.BorderDrawingStyle.NotSet)
                return;

            using (var borderPen = CreateBorderPen(canvas, borderStyle, borderColor, borderWidth))
            {
                // Double draws two ellipses with a third-width pen. The first is grown by a third
                // of the width on each side; the rect is then shrunk by two thirds, so the second
                // sits a third inside the original. Width 30 on a 1000-wide rect gives 1020 and
                // then 980.
                if (borderStyle == PageReportModel.BorderDrawingStyle.Double)
                {
                    clientRect.Inflate(borderWidth / 3.0f, borderWidth / 3.0f);
                    canvas.DrawEllipse(borderPen, clientRect);
                    clientRect.Inflate(-borderWidth / 3.0f * 2.0f, -borderWidth / 3.0f * 2.0f);
                }

                canvas.DrawEllipse(borderPen, clientRect);
            }
        }

        /// <summary>
        /// Helper method to draw connected lines.
        /// </summary>
        internal static void DrawLines(IDrawingCanvas canvas, float borderWidth,
            PageReportModel.BorderDrawingStyle borderStyle, Color borderColor, PointF[] lines)
        {
            // Joined lines share one pen, so corners join. NotSet draws nothing.
            if (borderStyle == PageReportModel.BorderDrawingStyle.NotSet)
                return;

            using (var borderPen = CreateBorderPen(canvas, borderStyle, borderColor, borderWidth))
            {
                canvas.DrawLines(borderPen, lines);
            }
        }

        /// <summary>
        /// Creates the border pen.
        /// </summary>
        /// <param name="canvas">The graphics context.</param>
        /// <param name="style">The style.</param>
        /// <param name="color">The color.</param>
        /// <param name="width">The width.</param>
        /// <returns>Returns a <see cref="PenEx" /></returns>
        private static PenEx CreateBorderPen(
            IDrawingCanvas canvas,
            PageReportModel.BorderDrawingStyle style,
            Color color, float width)
        {
            // Starts from a solid pen of the full width and color, then sets the dash pattern and
            // caps per style. Double only narrows the pen to a third because the callers draw two
            // strokes. Every caller in this class disposes the returned pen with using.
            var pen = canvas.CreatePen(color, width);

            switch (style)
            {
                case PageReportModel.BorderDrawingStyle.Dotted:
                    pen.DashStyle = PenStyleEx.Dot;
                    // Round dash and line caps make the dots round.
                    pen.DashCap = DashCap.Round;
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    break;

                case PageReportModel.BorderDrawingStyle.Dashed:
                    pen.DashStyle = PenStyleEx.Dash;
                    pen.StartCap = LineCap.Square;
                    pen.EndCap = LineCap.Square;
                    break;

                case PageReportModel.BorderDrawingStyle.DashDot:
                    pen.DashStyle = PenStyleEx.DashDot;
                    pen.StartCap = LineCap.Square;
                    pen.EndCap = LineCap.Square;
                    break;

                case PageReportModel.BorderDrawingStyle.DashDotDot:
                    pen.DashStyle = PenStyleEx.DashDotDot;
                    pen.StartCap = LineCap.Square;
                    pen.EndCap = LineCap.Square;
                    break;

                case PageReportModel.BorderDrawingStyle.Double:
                    pen.Width = width / 3;
                    break;
            }
            return pen;
        }

        /// <summary>
        /// Darks the specified base color.
        /// </summary>
        /// <param name="baseColor">The base color.</param>
        /// <param name="percOfDark">The perc of dark.</param>
        /// <returns>Returns a <see cref="Color" /></returns>
        internal static Color Dark(Color baseColor, float percOfDark)
        {
            // Converts to HLS and multiplies luminance by (1 − percOfDark) × 0.667. A value of 0
            // gives 0.667, 0.2 gives ≈ 0.534 and −0.1 gives ≈ 0.734, so even a negative percentage
            // darkens. The result is opaque.
            var rgb = new HlsRgb(baseColor);
            return rgb.DarkenColor((1.0f - percOfDark) * 0.667f);
        }

        /// <summary>
        /// Calculate colors of border. Sometines we need to combine 2 colors to create shaded effect
        /// </summary>
        /// <param name="style">The border style enum.</param>
        /// <param name="border">The border position enum.</param>
        /// <param name="borderColor">The border color.</param>
        /// <param name="primaryColor">The primary color of shaded effect.</param>
        /// <param name="secondaryColor">The secondary color of shared effect.</param>
        internal static void CalculatePenColors(PageReportModel.BorderDrawingStyle style, BorderType border, Color borderColor, out Color primaryColor, out Color secondaryColor)
        {
            // By default the primary color is the border color and the secondary is Color.Empty,
            // which RenderBorder reads as "no second line".
            primaryColor = borderColor;
            secondaryColor = Color.Empty;
            switch (style)
            {
                case BorderDrawingStyle.None:
                    primaryColor = Color.Transparent;
                    break;

                // Groove: top and left take the darker tone (factor ≈ 0.534) as primary and the
                // lighter one (≈ 0.734) as secondary. Bottom and right keep the border color with
                // the darker tone as secondary. Ridge swaps which sides get which.
                case BorderDrawingStyle.Groove:
                    secondaryColor = Dark(borderColor, .2f);
                    if (border == BorderType.Top || border == BorderType.Left)
                    {
                        primaryColor = secondaryColor;
                        secondaryColor = Dark(borderColor, -.1f);
                    }
                    break;

                case BorderDrawingStyle.Ridge:
                    secondaryColor = Dark(borderColor, .2f);
                    if (border == BorderType.Bottom || border == BorderType.Right)
                    {
                        primaryColor = secondaryColor;
                        secondaryColor = Dark(borderColor, -.1f);
                    }
                    break;

                // Inset and WindowInset darken top and left, and Outset darkens bottom and right.
                // None of these sets a secondary color.
                case BorderDrawingStyle.Inset:
                case BorderDrawingStyle.WindowInset:
                    if (border == BorderType.Top || border == BorderType.Left)
                        primaryColor = Dark(borderColor, .2f);
                    break;
                case BorderDrawingStyle.Outset:
                    if (border == BorderType.Bottom || border == BorderType.Right)
                    {
                        primaryColor = Dark(borderColor, 0.2f);
                    }

                    break;
            }
        }

        /// <summary>
        /// Enum.Parse ignores case here. An unknown or empty name throws ArgumentException, and a
        /// null one throws ArgumentNullException, which derives from it. The catch turns either
        /// into None, so CreateBrush falls back to a solid brush.
        /// </summary>
        private static GradientType ParseGradientType(IStyle style)
        {
            try {
                return (GradientType)Enum.Parse(typeof(GradientType), style.BackgroundGradientType, true);
            }
            catch (ArgumentException) {
            }
            return GradientType.None;
        }

        /// <summary>
        /// Variant with transparency 0 that still reports whether a background exists.
        /// </summary>
        public static BrushEx CreateBrush(this IDrawingCanvas canvas, IStyle style, RectangleF boundRectEx, out bool backgroundExist)
        {
            return CreateBrush(canvas, style, boundRectEx, 0.0, out backgroundExist);
        }

        /// <summary>
        /// Variant that discards the background flag.
        /// </summary>
        public static BrushEx CreateBrush(this IDrawingCanvas canvas, IStyle style, RectangleF boundRectEx, double transparency)
        {
            return CreateBrush(canvas, style, boundRectEx, transparency, out var _);
        }

        /// <summary>
        /// Creates the brush.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <param name="boundRectEx">The bound rect ex.</param>
        /// <param name="transparency">The transparency.</param>
        /// <param name="backgroundExist">Is any background exists.</param>
        /// <returns>Returns a <see cref="BrushEx" /></returns>
        public static BrushEx CreateBrush(
            this IDrawingCanvas canvas,
            IStyle style, RectangleF boundRectEx, double transparency, out bool backgroundExist)
        {
            // Picks the brush from the style's gradient type. backgroundExist is true when the
            // start color is not transparent, or when a gradient is set and its end color is not
            // transparent. The brush is returned either way.
            GradientType gradientType = ParseGradientType(style);
            var boundRect = new RectangleF(boundRectEx.X, boundRectEx.Y, boundRectEx.Width, boundRectEx.Height);
            BlendEx blend = null;
            // The two centre gradients blend 0 → 1 → 0 at positions 0, 0.5 and 1, so the end color
            // peaks in the middle and the start color shows at both edges.
            if (gradientType == GradientType.HorizontalCenter 
                || gradientType == GradientType.VerticalCenter)
            {
                blend = new BlendEx
                {
                    Positions = new[] { 0.0f, 0.5f, 1.0f },
                    Factors = new[] { 0.0f, 1.0f, 0.0f },
                };
            }
            // Transparency is applied to both colors before they are used or tested.
            Color backgroundColor = ColorExtension.ApplyTransparency(style.BackgroundColor.ToColor(), transparency);
            Color backgroundEndColor = ColorExtension.ApplyTransparency(style.BackgroundGradientEndColor.ToColor(), transparency);
            backgroundExist = !backgroundColor.IsTransparent() 
                              || (gradientType != GradientType.None
                              && !backgroundEndColor.IsTransparent());
            switch (gradientType)
            {
                default:
                    return canvas.CreateSolidBrush(backgroundColor);

                case GradientType.LeftRight:
                    return canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top), new PointF(boundRect.Right, boundRect.Top), backgroundColor, backgroundEndColor, null);

                // VerticalCenter uses the same left-to-right axis as LeftRight plus the blend.
                // HorizontalCenter uses the top-to-bottom axis plus the blend.
                case GradientType.VerticalCenter:
                    return canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top), new PointF(boundRect.Right, boundRect.Top), backgroundColor, backgroundEndColor, blend);

                case GradientType.TopBottom:
                    return canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top), new PointF(boundRect.Left, boundRect.Bottom), backgroundColor, backgroundEndColor, null);
                case GradientType.HorizontalCenter:
                    return canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top), new PointF(boundRect.Left, boundRect.Bottom), backgroundColor, backgroundEndColor, blend);
                // DiagonalLeft runs from top-left to bottom-right, and DiagonalRight from
                // top-right to bottom-left.
                case GradientType.DiagonalLeft:
                    return canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top), new PointF(boundRect.Right, boundRect.Bottom), backgroundColor, backgroundEndColor, null);

                case GradientType.DiagonalRight:
                    return canvas.CreateLinearGradientBrush(new PointF(boundRect.Right, boundRect.Top), new PointF(boundRect.Left, boundRect.Bottom), backgroundColor, backgroundEndColor, null);

                // Center grows each side by (√2 − 1)/2 ≈ 0.207 of the dimension, so the ellipse
                // passes through the original corners. A 1000 × 600 area becomes about 1414 × 849,
                // with radii 707 and 424.
                case GradientType.Center:
                    var widthMultiplier = (float)(Math.Sqrt(2) - 1) / 2f;
                    var gradientBounds = RectangleF.Inflate(boundRect, boundRect.Width * widthMultiplier, boundRect.Height * widthMultiplier);
                    var circleCenter = new PointF(gradientBounds.X + gradientBounds.Width / 2,
                        gradientBounds.Y + gradientBounds.Height / 2);
                    return canvas.CreateRadialGradientBrush(circleCenter, gradientBounds.Width / 2, gradientBounds.Height / 2, backgroundColor, backgroundEndColor);
            }
        }

        /// <summary>
        /// Determines if the specified rendering area is toggle item area.
        /// </summary>
        /// <param name="context">The graphics context.</param>
        /// <param name="area">The rendering area.</param>
        /// <returns>
        ///   <c>True</c> if the specified rendering area is a toggle item area; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsToggleItemArea(GraphicsRenderContext context, ILayoutArea area)
        {
            // True only if a target device exists and supports interactive sorting/toggling, the
            // area is the first fragment both horizontally and vertically, and its report item is
            // a toggle controller with IsToggle set. Continued fragments never qualify.
            if (context.TargetDevice == null)
            {
                return false;
            }

            var deviceSupportsToggle = context.TargetDevice[Features.FeatureInteractiveSortingToggling];
            if (!deviceSupportsToggle.Supported) 
            {
                return false; 
            }

            if (!area.IsFirstHorizontally || !area.IsFirstVertically)
            {
                return false;
            }
            return area.ReportItem is IToggleController controller && controller.IsToggle;
        }
        /// <summary>
        /// Same gates as IsToggleItemArea, but it ends with an ISortingController whose CanSort is
        /// true.
        /// </summary>
        internal static bool IsSortingControllerArea(GraphicsRenderContext context, ILayoutArea area)
        {
            if (context.TargetDevice == null)
            {
                return false;
            }

            var deviceSupportsToggle = context.TargetDevice[Features.FeatureInteractiveSortingToggling];
            if (!deviceSupportsToggle.Supported)
            {
                return false;
            }

            if (!area.IsFirstHorizontally || !area.IsFirstVertically)
            {
                return false;
            }
            return area.ReportItem is ISortingController controller && controller.CanSort;
        }
        /// <summary>
        /// A null style gives Transparent.
        /// </summary>
        private static Color GetBackgroundColor(IStyle evaluator)
        {
            return evaluator != null ? evaluator.BackgroundColor.ToColor() : Color.Transparent;
        }

        private static Color GetBackgroundGradientEndColor(IStyle evaluator)
        {
            return evaluator != null ? evaluator.BackgroundGradientEndColor.ToColor() : Color.Transparent;
        }

        /// <summary>
        /// A null style gives black, and black is also passed to ToColor as its fallback.
        /// </summary>
        private static Color GetForegroundColor(IStyle evaluator)
        {
            return evaluator != null ? evaluator.Color.ToColor(Color.Black) : Color.Black;
        }

        /// <summary>
        /// Parses the dash style.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <returns>Returns a <see cref="PenStyleEx" /></returns>
        public static PenStyleEx? DashStyleFromString(string style)
        {
            return ParseUtils.ParseDashStyle(style);
        }

        /// <summary>
        /// Renders the background
        /// </summary>
        /// <param name="canvas">The canvas we're drawing to.</param>
        /// <param name="textMetrics">Text metrics provider</param>
        /// <param name="area">The area with content range we're rendering.</param>
        /// <param name="style"><see cref="IStyle"/> for Background & BackgroundImage</param>
        /// <param name="clientRect">The client rectangle.</param>
        private static PathEx RenderBackground(IDrawingCanvas canvas, ITextMetricsProvider textMetrics, ILayoutArea area, IStyle style, RectangleF clientRect)
        {
            // Clips to the area's path if there is one, fills only when the style has a visible
            // background, then draws a data visualizer or a tiled image, and finally restores
            // state. The path is returned to the caller even though the clip is already removed.
            var path = area.GetClipPath(clientRect);
            if (path != null)
            {
                // PushState is paired with the PopState at the end only when a path exists.
                canvas.PushState();
                canvas.IntersectClip(path);
            }

            using (var brush = canvas.CreateBrush(style, clientRect, out bool backgroundExist))
            {
                if (backgroundExist)
                    canvas.FillRectangle(brush, clientRect);
            }

            if (area.GetStyle().HasBackgroundImage())
            {
                // Repeat is NoRepeat when the area has no style. Otherwise it is parsed from
                // BackgroundRepeat, with Repeat passed as the fallback.
                var repeat = BackgroundRepeatOption.NoRepeat;
                var areaStyle = area.GetStyle();
                if (areaStyle != null)
                {
                    repeat = ParseUtils.ParseBackgroundRepeat(areaStyle.BackgroundRepeat,
                        BackgroundRepeatOption.Repeat);
                }

                // The resource locator comes from the report item, else from the section's report,
                // else a new DefaultResourceLocator, so rl is never null.
                var rl = area.ReportItem?.GetService(typeof(ResourceLocator)) as ResourceLocator
                         ?? (area as ILayoutSection)?.Report.GetService(typeof(ResourceLocator)) as ResourceLocator
                         ?? new DefaultResourceLocator();

                // A data visualizer renders from BackgroundImageValue over the full area bounds.
                // Other images come from an IImageLocatorService found the same way as the
                // locator. Nothing is drawn when no service is found or the image has no stream.
                if (DataVisualizerRenderer.IsDataVisualizer(area))
                {
                    DataVisualizerRenderer.Render((DataVisualizerInfo)area.GetStyle().BackgroundImageValue, canvas,
                        new RectangleF(area.Left, area.Top, area.Width, area.Height), rl, repeat);
                }
                else
                {
                    var iProvider = area.ReportItem?.GetService(typeof(IImageLocatorService)) as IImageLocatorService
                                    ?? (area as ILayoutSection)?.Report.GetService(typeof(IImageLocatorService)) as IImageLocatorService;

                    if (iProvider != null)
                    {
                        var image = iProvider.GetImageData(area, false);
                        if (image != null && image.Stream != null)
                        {
                            GetAreaRenderingExtents(area, out float width, out float height);

                            var rect = new RectangleF(area.Left, area.Top, width, height);
                            FillBackground(image, canvas, rect, repeat, textMetrics, rl);
                        }
                    }
                }
            }

            if (path != null)
            {
                canvas.PopState();
            }

            return path;
        }

        /// <summary>
        /// Renders the frame, background and borders for the chosen area.<br/>
        /// NOTE: It may be called several times for the same area when content range is continued.
        /// </summary>
        /// <param name="context">The graphics context.</param>
        /// <param name="area">The area with content range we're rendering.</param>
        /// <param name="doBackground">if set to <c>true</c> [do background].</param>
        /// <param name="doBorders">if set to <c>true</c> [do borders].</param>
        /// <returns>Return area's clip path</returns>
        public static PathEx RenderFrame(GraphicsRenderContext context, ILayoutArea area, bool doBackground, bool doBorders)
        {
            // Returns null without drawing when neither part is requested or the area is null.
            // Otherwise the result is the background clip path, which is null when the background
            // is skipped.
            if (!doBackground && !doBorders)
            {
                return null;
            }

            if (area == null)
            {
                return null;
            }

            var style = area.GetStyle();

            // The area's full width and height form the rectangle used for both the background and
            // the borders.
            GetAreaRenderingExtents(area, out float width, out float height);
            var areaClientRect = new RectangleF(area.Left, area.Top, width, height);

            PathEx path = null;
            if (doBackground)
            {
                path = RenderBackground(context.Canvas, context.MetricsProvider, area, style, areaClientRect);
            }

            // Borders come after the background, so they paint over the fill.
            if (doBorders)
            {
                RenderBorders(context.Canvas, area, style, areaClientRect);
            }
            return path;
        }

        /// <summary>
        /// Calculate rendering extents of an area
        /// </summary>
        /// <param name="area">The area.</param>
        /// <param name="areaWidth">Within this, we will save the width value.</param>
        /// <param name="areaHeight">Within this, we will save the height value.</param>
        /// <returns>True if the area should be displayed</returns>
        internal static bool GetAreaRenderingExtents(ILayoutArea area, out float areaWidth, out float areaHeight)
        {
            // A null area gives false and zero sizes. Any other area gives its own Width and
            // Height and true.
            if (area == null)
            {
                areaWidth = areaHeight = 0;
                return false;
            }

            areaWidth = area.Width;
            areaHeight = area.Height;

            return true;
        }




        /// <summary>
        /// Fills <paramref name="area"/> with <paramref name="drawImage"/>.
        /// </summary>
        /// <param name="drawImage">The draw image.</param>
        /// <param name="canvas">The canvas we're drawing to.</param>
        /// <param name="area">The rectangle to fill.</param>
        /// <param name="repeatOption">The repeat option.</param>
        /// <param name="textMetrics">Text metrics provider</param>
        /// <param name="resourceLocator">The resource locator</param>
        public static void FillBackground(ImageInfo drawImage, IDrawingCanvas canvas, RectangleF area,
            BackgroundRepeatOption repeatOption,
            ITextMetricsProvider textMetrics = null,
            ResourceLocator resourceLocator = null)
        {
            // The image is decoded through the canvas and disposed after tiling. Drawing is
            // skipped when the stream is missing or decoding returns null. Each tile is drawn at
            // the image's own size.
            if (drawImage == null || drawImage.Stream == null)
            {
                return;
            }

            var rect = new RectangleF(area.Left, area.Top, area.Width, area.Height);
            using (var ddImage = canvas.CreateImage(drawImage))
            {
                if (ddImage == null)
                {
                    return;
                }

                SizeF imageSize = ddImage.Size;

                FillBackground(canvas, repeatOption, imageSize, rect, (x, y) => canvas.DrawImage(ddImage, x, y, imageSize.Width, imageSize.Height, 100f));
            }
        }

        /// <summary>
        /// Tiles row by row from the rectangle's top-left. A tile that fits wholly is drawn
        /// directly. One that overhangs the right or bottom edge is drawn full size under a clip
        /// cut to the inside part. Example: a rect 1000 wide with a 300-wide image and Repeat gives
        /// tiles at 0, 300, 600 and 900; the last has rightGap −200 and is clipped to 100 wide.
        /// </summary>
        private static void FillBackground(IDrawingCanvas canvas,
            BackgroundRepeatOption repeatOption,
            SizeF imageSize,
            RectangleF rect,
            Action<float, float> drawImage)
        {
            var imageHeight = imageSize.Height;
            var imageWidth = imageSize.Width;
            var numRows = GetNumberOfRows(repeatOption, rect.Height, imageHeight);
            var numColumns = GetNumberOfColumns(repeatOption, rect.Width, imageWidth);

            for (var i = 0; i < numRows; i++)
            {
                for (var j = 0; j < numColumns; j++)
                {
                    float x = rect.Left + j * imageWidth;
                    float y = rect.Top + i * imageHeight;
                    float rightGap = rect.Width + rect.Left - (x + imageWidth);
                    float bottomGap = rect.Height + rect.Top - (y + imageHeight);

                    if (rightGap >= 0 && bottomGap >= 0)
                    {
                        drawImage(x, y);
                        continue;
                    }

                    float width = rightGap >= 0 ? imageWidth : imageWidth + rightGap;
                    float height = bottomGap >= 0 ? imageHeight : imageHeight + bottomGap;

                    canvas.PushState();
                    canvas.IntersectClip(new RectangleF(x, y, width, height));
                    drawImage(x, y);
                    canvas.PopState();
                }
            }
        }

        /// <summary>
        /// Gets the number of necessary columns of image for filling chosen area
        /// </summary>
        /// <param name="repeatOption">The repeat option.</param>
        /// <param name="areaWidth">The width of area we want to cover in twips.</param>
        /// <param name="imageWidth">The width of image we cover with in twips.</param>
        /// <returns>Returns necessary columns ceiled to maximal whole number.</returns>
        public static int GetNumberOfColumns(BackgroundRepeatOption repeatOption, float areaWidth, float imageWidth)
        {
            // Ceiling of areaWidth / imageWidth for Repeat and RepeatX. Example: 1000 / 300
            // truncates to 3, and 900 < 1000 bumps it to 4, while 900 / 300 stays 3. Every other
            // option gives a single column.
            if (repeatOption == BackgroundRepeatOption.Repeat
                || repeatOption == BackgroundRepeatOption.RepeatX)
            {
                var numColumns = (int)(areaWidth / imageWidth);

                return (numColumns * imageWidth < areaWidth) ? ++numColumns : numColumns;
            }

            return 1;
        }

        /// <summary>
        /// Gets the number of necessary rows of image for filling chosen area
        /// </summary>
        /// <param name="repeatOption">The repeat option.</param>
        /// <param name="areaHeight">The height of area we want to cover in twips.</param>
        /// <param name="imageHeight">The height of image we cover with in twips.</param>
        /// <returns>Returns necessary rows ceiled to maximal whole number.</returns>
        public static int GetNumberOfRows(BackgroundRepeatOption repeatOption, float areaHeight, float imageHeight)
        {
            // Same ceiling on the vertical axis, for Repeat and RepeatY only.
            if (repeatOption == BackgroundRepeatOption.Repeat
                || repeatOption == BackgroundRepeatOption.RepeatY)
            {
                var numRows = (int)(areaHeight / imageHeight);

                return (numRows * imageHeight < areaHeight) ? ++numRows : numRows;
            }

            return 1;
        }

        /// <summary>
        /// Helper method to draw lines with custom parameters.
        /// </summary>
        public static void DrawLine(IDrawingCanvas canvas, float width, Color color, PenStyleEx styleEx, PenAlignment alignment, 
            PointF from, PointF to)
        {
            // Short form with square caps at both ends.
            DrawLine(canvas, width, color, styleEx, from, to, alignment, LineCap.Square, LineCap.Square);
        }

        public static void DrawLine(IDrawingCanvas canvas, float width, Color color, PenStyleEx styleEx, PointF from, PointF to, 
            PenAlignment alignment, 
            LineCap startCap,
            LineCap endCap)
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
        /// Renders the text of a text item area.
        /// </summary>
        internal static void RenderTextItem(
            IDrawingCanvas canvas,
            ITextMetricsProvider metricsProvider,
            IBookmarkService bookmarkService,
            ILayoutArea textArea, 
            float extraLeft,
            float extraTop,
            float extraRight,
            float extraBottom)
        {
            // A null area throws. A non-text item, a content range that is not a text range, a
            // missing style or a zero-height area returns before any state is pushed.
            if (textArea == null)
            {
                throw new ArgumentNullException(nameof(textArea));
            }

            var textItem = textArea.ReportItem as ITextItem;
            if (textItem == null)
            {
                return;
            }

            if (!(textArea.ContentRange is ITextContentRange textRange))
            {
                return;
            }

            var styleEvaluator = textItem.Style;
            if (styleEvaluator == null)
            {
                return;
            }
            if (textArea.Height == 0f)
            {
                return;
            }

            // Left and right padding apply only on the first and last horizontal fragments, so
            // inner edges of text split across columns are not indented. Top padding always
            // applies.
            var paddingLeft = textArea.IsFirstHorizontally ? styleEvaluator.PaddingLeft.ToTwips() : 0f;
            var paddingRight = textArea.IsLastHorizontally ? styleEvaluator.PaddingRight.ToTwips() : 0f;
            var paddingTop = styleEvaluator.PaddingTop.ToTwips();

            // The rect starts after the padding and the checkbox extra offsets. Its width is the
            // range width less horizontal margins, borders and extras; its height is the area
            // height less the vertical equivalents.
            var rect = new RectangleF(textArea.Left + paddingLeft + extraLeft, 
                textArea.Top + paddingTop + extraTop, 
                       textRange.Width - StyleExtensions.HorzMarginsAndBorders(styleEvaluator) - extraLeft - extraRight, 
                       textArea.Height - StyleExtensions.VertMarginsAndBorders(styleEvaluator) - extraTop - extraBottom);

            // A non-positive height always skips drawing. A non-positive width skips only when the
            // range itself has some width.
            if ((textRange.Width > 0 && rect.Width <= 0) || rect.Height <= 0)
            {
                return;
            }

            FontInfo font = null;
            BrushEx brush = null;

            // Past this point, the finally block always pops this state and disposes the brush.
            canvas.PushState();

            try
            {
                font = styleEvaluator.GetDrawingFont();

                var layoutManager = textItem.GetService(typeof(ITextLayoutService)) as ITextLayoutService;
                // Vertical growth is allowed only for an unsplit growable text box with no
                // checkbox offset on the left or right.
                bool shouldGrowVertically = AllowVerticalGrowth(textItem, textArea) && extraLeft == 0 && extraRight == 0;
                CalculateAlignments(textItem, styleEvaluator, out StringAlignmentEx horzAlign, out StringLineAlignmentEx vertAlign, out TextJustify textJustify);

                var sf = StringFormatEx.GetGenericTypographic;

                ApplyStringFormat(sf,
                    textItem,
                    styleEvaluator,
                    layoutManager,
                    horzAlign,
                    vertAlign,
                    shouldGrowVertically);

                float horizontalOffset = -textRange.HorizontalOffset;
                var textAngle = (textItem as ITextBox).GetAngle();
                // A clip is needed when the range is scrolled horizontally, wider than the area,
                // or rotated. The format then clips and trims by character, and the clip rectangle
                // is the area width minus paddings rather than the range width.
                bool clipNeeded = horizontalOffset != 0f
                                  || textRange.Width > textArea.Width
                                  || (textAngle != 0f);
                RectangleF rectToDraw = rect;
                if (clipNeeded)
                {
                    sf.NoClip = false;
                    sf.Trimming = StringTrimmingEx.Character;
                    rectToDraw.Width = textArea.Width - (paddingLeft + paddingRight);
                    canvas.IntersectClip(rectToDraw);
                }

                // Actions are registered only on canvases implementing IReportDrawingCanvas, for
                // areas placed on a page. The hot spot is the whole area, tagged with the page
                // number.
                IReportDrawingCanvas reportDrawingCanvasExtension = canvas as IReportDrawingCanvas;

                // Render action.
                if (reportDrawingCanvasExtension != null &&
                    (textArea.Page != null))
                {
                    var actionInfoWithChildsInfo = textArea.GetAction();
                    if (!actionInfoWithChildsInfo.IsActionEmpty())
                    {
                        reportDrawingCanvasExtension.RenderAction(actionInfoWithChildsInfo, new RectangleF(textArea.Left, 
                            textArea.Top, textArea.Width, textArea.Height), textArea.Page.PageNumber);
                    }
                }

                //Draw
                if (horizontalOffset != 0f)
                {
                    // The negated range offset is prepended as a translation. The second clip is
                    // shifted against that translation.
                    canvas.Transform = MatrixEx.Translate(canvas.Transform, horizontalOffset, 0f, MatrixOrderEx.Prepend);
                    if (clipNeeded)
                    {
                        canvas.IntersectClip(new RectangleF(rectToDraw.Left - horizontalOffset, 
                            rectToDraw.Top, rectToDraw.Width, rectToDraw.Height));
                    }
                }

                // Text color comes from the area's style, or black when unset.
                brush = canvas.CreateSolidBrush(GetForegroundColor(textArea.GetStyle()));
                
                var textBox = textItem as ITextBox;
                // These settings are applied after ApplyStringFormat. The WrapMode set here from
                // Converters.WrapModeFromString replaces the one it assigned.
                sf.LineSpacing = styleEvaluator.LineSpacing.ToTwips();
                sf.CharacterSpacing = styleEvaluator.CharacterSpacing.ToTwips();
                sf.TextJustify = textJustify;
                sf.WrapMode = Converters.WrapModeFromString(styleEvaluator.WrapMode);
                if (textBox != null)
                {
                    sf.ShrinkToFit = textBox.Style.ShrinkToFit;
                    sf.TabStops = textBox.TabStops;
                }

                // Delayed content is used only when the canvas supports it and the text box is
                // flagged for delayed content or visibility. The canvas then draws the box itself,
                // and drawingString is not used.
                var drawStringWithDelayedContent = false;
                if (textBox != null && reportDrawingCanvasExtension != null
                    && reportDrawingCanvasExtension.IsDrawStringWithDelayedContentSupported)
                {
                    drawStringWithDelayedContent = (textBox.Characteristics &
                        (Characteristics.HasDelayedContent | Characteristics.HasDelayedVisibility)) != 0;
                }

                string drawingString = textRange.Text;
                // Digits become the culture's native digits when the layout service requests
                // substitution.
                if (styleEvaluator != null && layoutManager != null && layoutManager.GetDigitSubstitution(styleEvaluator,
                        out var culture, out var digitSubstitute))
                {
                    drawingString = drawingString.SwitchToNativeDigits(culture);
                }

                if (drawStringWithDelayedContent)
                {
                    reportDrawingCanvasExtension.DrawStringWithDelayedContent(font, brush, rect, sf, textBox);
                }
                else if (!string.IsNullOrEmpty(drawingString))
                {
                    // A table-of-contents entry that shows page numbers ends in three question
                    // marks, which are replaced by the page its bookmark resolves to, e.g. "Intro
                    // ???" with page 12 becomes "Intro 12". When the page does not resolve, the
                    // marks stay.
                    if (textBox is ITocItem tocEntry && tocEntry.TocLevel.Style.DisplayPageNumber && bookmarkService != null)
                    {
                        var num = bookmarkService.ResolvePageNumber(tocEntry.Action.BookmarkLink);
                        if (num.HasValue && drawingString.EndsWith("???"))
                        {
                            drawingString =
                                drawingString.Substring(0, drawingString.Length - 3) + num;
                        }
                    }



                    // For rotated text, width and height are swapped for near-vertical angles
                    // before measuring, and the rect is resized to the measured bounds. The inner
                    // finally pops this extra state and the outer one pops the first, so the early
                    // return leaves the canvas balanced.
                    if (textBox != null && textAngle != 0)
                    {
                        try
                        {
                            canvas.PushState();

                            //for vertically angled text width and height are swapped
                            var boundsSwapped = textAngle.IsVerticalAngled() ?
                                new SizeF(rect.Height, rect.Width) 
                                :new SizeF(rect.Width, rect.Height);

                            //measure with changed bounds
                            var newBounds = MeasureText(metricsProvider, textArea, boundsSwapped, shouldGrowVertically);
                        
                            //get transform matrix where we rotate AND translate stuff around so it fits where expected
                           var transform = canvas.Transform;
                             // The angle is negated. Multiplying by the current transform on the
                             // right applies the angle transform first, then the existing one.
                             transform = GetTransformForAngledText(
                                 -textAngle,
                                 sf.Alignment,
                                 styleEvaluator.GetVerticalAlignment(textBox.Value),
                                 new RectangleF(
                                     rect.X, rect.Y, rect.Width, rect.Height
                                 ),
                                 newBounds
                             ) * transform;

                            canvas.Transform = transform;
                       
                            //resize rect after transforming canvas
                            rect.Width = newBounds.Width;
                            rect.Height = newBounds.Height;
                      
                            //draw string
                            canvas.DrawString(
                                drawingString,
                                font, brush,
                                rect,
                                sf);

                            return;
                        }
                        finally
                        {
                            canvas.PopState();
                        }
                    }

                    // The horizontal scale stretches x by ScaleX, and the rect is divided by it so
                    // that it lands back in place. Example: ScaleX 0.5, left 1000, width 2000
                    // draws at 2000 with width 4000, which maps to 1000 and 2000. The previous
                    // transform is restored afterwards.
                    var prevTransform = canvas.Transform;
                    if (textRange.ScaleX != 1f)
                    {
                        var transfrom = canvas.Transform;
                        transfrom = MatrixEx.Scale(transfrom, textRange.ScaleX, 1f, MatrixOrderEx.Prepend);
                        canvas.Transform = transfrom;

                        rect.Width = rect.Width / textRange.ScaleX;
                        rect.Offset(((rect.Left / textRange.ScaleX) - rect.Left), 0f);

                        canvas.DrawString(drawingString, font, brush, rect, sf);

                        canvas.Transform = prevTransform;
                    }
                    else
                    {
                        canvas.DrawString(drawingString, font, brush, rect, sf);
                    }
                }
            }
            finally
            {
                brush?.Dispose();
                canvas.PopState();
            }
        }


        /// <summary>
        /// Measure the required size for the text at a given area
        /// </summary>
        /// <param name="metricsProvider">The provider of text metrics</param>
        /// <param name="area">The text area to measure text size at.</param>
        /// <param name="boundSize">The bounding size of the measured text.</param>
        /// <param name="allowVerticalGrowth">Allow vertical growth.</param>
        /// <returns>Returns the size needed to draw the text.</returns>
        internal static SizeF MeasureText(ITextMetricsProvider metricsProvider, ILayoutArea area, SizeF boundSize, bool allowVerticalGrowth)
        {
            // Uses the range's text when the content range is a text range, otherwise the item's
            // ContentValue.
            if (area == null)
            {
                return SizeF.Empty;
            }
            var textItem = area.ReportItem as ITextItem;
            string textContent;

            var textRange = area.ContentRange as ITextContentRange;
            textContent = textRange != null ? textRange.Text : textItem.ContentValue;

            return MeasureText(metricsProvider, textItem, textContent, boundSize, allowVerticalGrowth);
        }

        /// <summary>
        /// Measure the required size for the text at a given area
        /// </summary>
        /// <param name="metricsProvider">The provider of text metrics</param>
        /// <param name="textItem">The text item to measure text size at.</param>
        /// <param name="textContent">The text to measure.</param>
        /// <param name="boundSize">The bounding size of the measured text.</param>
        /// <param name="allowVerticalGrowth">Allow vertical growth.</param>
        /// <returns>Returns the size needed to draw the text.</returns>
        internal static SizeF MeasureText(ITextMetricsProvider metricsProvider, ITextItem textItem, string textContent, SizeF boundSize, bool allowVerticalGrowth)
        {
            if (textItem == null)
            {
                return SizeF.Empty;
            }

            // The font comes from an extended style's FontInfo when available. Otherwise it is
            // built from family, size in points, style, weight and decoration.
            var textLayoutService = textItem.GetService(typeof(ITextLayoutService)) as ITextLayoutService;

            // bounds must be restricted in measurements to support text wrapping 
            float boundWidth = boundSize.Width;
            float boundHeight = boundSize.Height;

            IStyle styleEvaluator = textItem.Style;
            string fontFamily = styleEvaluator.FontFamily;
            float fontSize = styleEvaluator.FontSize.ToPoints();
            string fontWeight = styleEvaluator.FontWeight;
            string textDecoration = styleEvaluator.TextDecoration;
            string fontStyle = styleEvaluator.FontStyle;

            FontInfo fontInfo;
            if (styleEvaluator is IStyleExtended ex)
            {
                fontInfo = ex.FontInfo;
            }
            else
            {
                fontInfo = new FontInfo(fontFamily, fontSize, fontStyle, fontWeight, textDecoration);
            }

            // The format is set up as for drawing, but on a fresh StringFormatEx with the caller's
            // growth flag.
            CalculateAlignments(textItem, styleEvaluator, out StringAlignmentEx horzAlign, out StringLineAlignmentEx vertAlign, out TextJustify textJustify);

            var stringFormat = new StringFormatEx();
            ApplyStringFormat(stringFormat, textItem, styleEvaluator, textLayoutService, horzAlign, vertAlign, allowVerticalGrowth);

            var metrics = metricsProvider.MeasureString(fontInfo, textContent, styleEvaluator, stringFormat, boundWidth, boundHeight,
                textLayoutService?.CurrentCulture);
            boundWidth = metrics.Width;
            boundHeight = metrics.Height;

            // adjust width of justified text longer than one character
            if (stringFormat.Alignment == StringAlignmentEx.Justify && textContent.Length > 1)
            {
                // this has to be done because no width is needed if distrubute is applied
                // unless it's single line so then it's filled to the proper size
                if (textJustify != TextJustify.Distribute || metrics.LinesFilled != 1)
                    boundWidth = boundSize.Width;
            }

            return new SizeF(boundWidth, boundHeight);
        }

        internal static PointF GetSortingImageLocation(ITextMetricsProvider metricsProvider, ILayoutArea textBoxArea)
        {
            // Default form: reserves space and uses the 240-twip sorting image width.
            return GetSortingImageLocation(metricsProvider, textBoxArea, true, SortingImageWidth);
        }

        internal static PointF GetSortingImageLocation(ITextMetricsProvider metricsProvider, ILayoutArea textBoxArea, bool reserveSpace, float imageWidth)
        {
            var textBox = textBoxArea.ReportItem as ITextBox;
            var style = textBox.Style;
            // space is the spacing plus the image width, 280 twips by default. With reserveSpace,
            // the measuring width grows by that amount.
            var space = SortingImageTextSpacing + imageWidth;
            var width = textBoxArea.Width - (style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips());
            
            if (reserveSpace) //add the width of the image and the space between it and the text
            {
                width += space;
            }
            var height = textBoxArea.Height - (style.PaddingTop.ToTwips() + style.PaddingBottom.ToTwips());

            var textWidth = MeasureText(metricsProvider, textBoxArea, new SizeF(width, height), false).Width;

            var align = style.GetHorizontalAlignment(textBox.Value);
            float imageLeft = 0.0f;

            float imageTop = textBoxArea.Top + style.PaddingTop.ToTwips();
            var paddingLeft = style.PaddingLeft.ToTwips();
            var paddingRight = style.PaddingRight.ToTwips();
            // Near puts the image right after the text. Center centres text plus spacing in the
            // padded width and places the image after the text. Far starts at the right padding
            // less the spacing. Example Near: left 0, padding 50 and text 800 give 850; in a
            // 1000-wide area with right padding 50 the cap below is 710, so 710 is used.
            switch (align)
            {
                case StringAlignmentEx.Center:
                    var freeSpace = (textBoxArea.Width - (paddingLeft + paddingRight + textWidth + SortingImageTextSpacing)) / 2;
                    imageLeft = textBoxArea.Left + paddingLeft + freeSpace + textWidth;
                    break;

                case StringAlignmentEx.Far:
                    imageLeft = textBoxArea.Left + textBoxArea.Width - (paddingRight + SortingImageTextSpacing);
                    break;

                case StringAlignmentEx.Near:
                    imageLeft = textBoxArea.Left + paddingLeft + textWidth;
                    break;
            }

            // The cap keeps the image's right side inside the right padding. Far's result exceeds
            // the cap whenever the image is wider than the 40-twip spacing, so with the default
            // width Far always ends at the cap.
            var imageRightLimit = textBoxArea.Left + textBoxArea.Width - paddingRight - imageWidth;
            imageLeft = Math.Min(imageLeft, imageRightLimit);
            return new PointF(imageLeft, imageTop);
        }

        /// <summary>
        /// Gets the check box padding.
        /// </summary>
        /// <param name="area">The <see cref="ILayoutArea" />.</param>
        /// <param name="extraLeft">The extra left.</param>
        /// <param name="extraTop">The extra top.</param>
        /// <param name="extraRight">The extra right.</param>
        /// <param name="extraBottom">The extra bottom.</param>
        internal static void GetCheckBoxExtraPaddings(ILayoutArea area, out float extraLeft, out float extraTop, out float extraRight, out float extraBottom)
        {
            // All offsets start at zero and stay zero for non-checkbox items. Left or right
            // alignments reserve check size plus spacing plus that side's actual border width. Top
            // or bottom alignments do the same vertically, and Middle or Center adds nothing on
            // that axis. Example: TopLeft with 15-twip borders gives extraLeft = extraTop = 180 +
            // 36 + 15 = 231.
            extraLeft = 0f;
            extraTop = 0f;
            extraRight = 0f;
            extraBottom = 0f;

            var checkbox = area.ReportItem as ICheckBox;
            if (checkbox == null)
            {
                return;
            }

            var style = area.GetStyle();

            var alignment = checkbox.CheckAlignment;
            switch (alignment)
            {
                case PageReportModel.CheckAlignment.MiddleLeft:
                case PageReportModel.CheckAlignment.BottomLeft:
                case PageReportModel.CheckAlignment.TopLeft:
                    extraLeft = CheckSizeTwips + CheckSpacingTwips 
                        + style.GetActualBorderWidth(BorderType.Left);
                    break;

                case PageReportModel.CheckAlignment.MiddleRight:
                case PageReportModel.CheckAlignment.BottomRight:
                case PageReportModel.CheckAlignment.TopRight:
                    extraRight = CheckSizeTwips + CheckSpacingTwips 
                        + style.GetActualBorderWidth(BorderType.Right);
                    break;
            }

            switch (alignment)
            {
                case PageReportModel.CheckAlignment.BottomCenter:
                case PageReportModel.CheckAlignment.BottomLeft:
                case PageReportModel.CheckAlignment.BottomRight:
                    extraBottom = CheckSizeTwips + CheckSpacingTwips 
                                         + style.GetActualBorderWidth(BorderType.Bottom);
                    break;

                case PageReportModel.CheckAlignment.TopCenter:
                case PageReportModel.CheckAlignment.TopLeft:
                case PageReportModel.CheckAlignment.TopRight:    
                    extraTop = CheckSizeTwips + CheckSpacingTwips 
                                       + style.GetActualBorderWidth(BorderType.Top);
                    break;
            }
        }

        /// <summary>
        /// Draws two parallel lines, each a third of the specified width,
        /// simulating a double line.
        /// </summary>
        public static void DrawDoubleLine(this IDrawingCanvas canvas, float width, Color color, PointF from, PointF to)
        {
            // Draws two solid strokes, each a third of the width and offset by a third
            // perpendicular to the line, leaving a third as the gap. A zero-length line draws
            // nothing.
            float lineWidth = width / 3;

            using (var pen = canvas.CreatePen(color, lineWidth))
            {
                pen.DashStyle = PenStyleEx.Solid;

                var deltaX = to.X - from.X;
                var deltaY = to.Y - from.Y;

                var offsetX = 0.0f;
                var offsetY = 0.0f;

                // A vertical line shifts along x and a horizontal one along y; otherwise the
                // offset is the unit normal times lineWidth. Example: (0,0)–(30,40) with width 30
                // gives c = 50 and offsets 8 and 6, so the strokes are (8,−6)–(38,34) and
                // (−8,6)–(22,46).
                if (deltaX == 0)
                {
                    if (deltaY == 0)
                    {
                        return; // cancel, never would be rendered!
                    }
                    offsetX = lineWidth;
                }
                else if (deltaY == 0)
                {
                    offsetY = lineWidth;
                }
                else
                {
                    var c = (float)Math.Sqrt(deltaX * deltaX + deltaY * deltaY);

                    offsetX = lineWidth * deltaY / c;
                    offsetY = lineWidth * deltaX / c;
                }

                canvas.DrawLine(pen, new PointF(from.X + offsetX, from.Y - offsetY), new PointF(to.X + offsetX, to.Y - offsetY));
                canvas.DrawLine(pen, new PointF(from.X - offsetX, from.Y + offsetY), new PointF(to.X - offsetX, to.Y + offsetY));
            }
        }
        #endregion

        #region Private methods and delegates
        /// <summary>
        /// Calculates the alignments.
        /// </summary>
        /// <param name="textItem">The text item.</param>
        /// <param name="styleEvaluator">The style evaluator.</param>
        /// <param name="horzAlign">The horz align.</param>
        /// <param name="vertAlign">The vert align.</param>
        /// <param name="textJustify">The TextJustify.</param>
        private static void CalculateAlignments(ITextItem textItem, IStyle styleEvaluator, 
            out StringAlignmentEx horzAlign, out StringLineAlignmentEx vertAlign,
            out TextJustify textJustify)
        {
            // TextJustify always comes from the style. For checkboxes, Right alignments map to
            // Far, Center ones to Center and the rest to Near; Bottom ones map to Far, Top ones to
            // Near and the rest to Center. Other items use the style's alignment for their value.
            textJustify = Converters.TextJustifyFromString(styleEvaluator.TextJustify);
            if (textItem is ICheckBox checkbox)
            {
                switch (checkbox.CheckAlignment)
                {
                    case PageReportModel.CheckAlignment.MiddleRight:
                    case PageReportModel.CheckAlignment.BottomRight:
                    case PageReportModel.CheckAlignment.TopRight:
                        horzAlign = StringAlignmentEx.Far;
                        break;

                    case PageReportModel.CheckAlignment.MiddleCenter:
                    case PageReportModel.CheckAlignment.BottomCenter:
                    case PageReportModel.CheckAlignment.TopCenter:
                        horzAlign = StringAlignmentEx.Center;
                        break;

                    default:
                        horzAlign = StringAlignmentEx.Near;
                        break;
                }
                switch (checkbox.CheckAlignment)
                {
                    case PageReportModel.CheckAlignment.BottomLeft:
                    case PageReportModel.CheckAlignment.BottomCenter:
                    case PageReportModel.CheckAlignment.BottomRight:
                        vertAlign = StringLineAlignmentEx.Far;
                        break;
                    case PageReportModel.CheckAlignment.TopLeft:
                    case PageReportModel.CheckAlignment.TopCenter:
                    case PageReportModel.CheckAlignment.TopRight:
                        vertAlign = StringLineAlignmentEx.Near;
                        break;
                    default:
                        vertAlign = StringLineAlignmentEx.Center;
                        break;
                }
            }
            else
            {
                horzAlign = styleEvaluator.GetHorizontalAlignment(textItem.Value);
                vertAlign = styleEvaluator.GetVerticalAlignment(textItem.Value);
            }
        }

        /// <summary>
        /// Builds a matrix that rotates text about the bounds' top-left and shifts it so the
        /// rotated box sits aligned inside the item. The text size is first limited to the item's
        /// size, with width and height swapped for near-vertical angles or when forced.
        /// </summary>
        internal static Matrix3x2 GetTransformForAngledText(float textAngle, StringAlignmentEx horizontalAlignment,
    StringLineAlignmentEx verticalAlignment, RectangleF reportItemBounds, 
    SizeF textBounds, bool forceSwapWidthHeight = false)
        {
            float width;
            float height;
            if (textAngle.IsVerticalAngled() | forceSwapWidthHeight)
            {
                width = Math.Min(textBounds.Width, reportItemBounds.Height);
                height = Math.Min(textBounds.Height, reportItemBounds.Width);
            }
            else
            {
                width = Math.Min(textBounds.Width, reportItemBounds.Width);
                height = Math.Min(textBounds.Height, reportItemBounds.Height);
            }

            // rect comes from CalcRectRotation. Subtracting its location and adding the alignment
            // offset places it at the item's corner plus that offset: Far uses all of the leftover
            // space, Center half, Near none. Example: an item 1000 wide with a 400-wide rect and
            // Center gives xOffset 300.
            RectangleF rect = GrapeCity.QuaveRen.Layout.TextLayoutExtensions.CalcRectRotation(width, height, textAngle);

            PointF rectTargetLoc = rect.Location;
            float xOffset = horizontalAlignment == StringAlignmentEx.Far ? reportItemBounds.Width - rect.Width :
                            horizontalAlignment == StringAlignmentEx.Center ? (reportItemBounds.Width - rect.Width) / 2 :
                            0;
            float yOffset = verticalAlignment == StringLineAlignmentEx.Far ? reportItemBounds.Height - rect.Height :
                    verticalAlignment == StringLineAlignmentEx.Center ? (reportItemBounds.Height - rect.Height) / 2 :
                            0;

            // The pivot is the bounds' top-left location. The point is translated to the origin,
            // rotated by textAngle degrees, then translated back with the offsets.
            var textBoxCenter = reportItemBounds.Location;
            var textOffset = textBoxCenter;

            return MatrixEx.Translate(
                MatrixEx.RotateDeg(Matrix3x2.CreateTranslation(-textOffset.X, -textOffset.Y), textAngle, MatrixOrderEx.Append),
                textOffset.X - rectTargetLoc.X + xOffset, textOffset.Y - rectTargetLoc.Y + yOffset,
                MatrixOrderEx.Append
            );
        }
        /// <summary>
        /// Walks up the parents. Once any ILayoutSection ancestor is found, the area counts as
        /// clipped unless it is both the first and the last vertical fragment. Areas with no
        /// section ancestor are never treated as clipped.
        /// </summary>
        private static bool WasClipped(ILayoutArea textArea)
        {
            for (var parent = textArea.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is ILayoutSection)
                    return (!textArea.IsFirstVertically || !textArea.IsLastVertically); 
            }
            return false;
        }

        /// <summary>
        /// Growth is allowed only for text boxes with CanGrow whose area was not split vertically
        /// inside a section.
        /// </summary>
        private static bool AllowVerticalGrowth(ITextItem textItem, ILayoutArea textArea)
        {
            return textItem is ITextBox && ((ITextBox)textItem).CanGrow && !WasClipped(textArea);
        }

        /// <summary>
        /// Applies the string format.
        /// </summary>
        /// <param name="stringFormat">The string format.</param>
        /// <param name="textItem">The text item.</param>
        /// <param name="styleEvaluator">The style evaluator.</param>
        /// <param name="layoutService">Text layout service</param>
        /// <param name="horizontal">The horizontal.</param>
        /// <param name="vertical">The vertical.</param>
        /// <param name="allowVerticalGrowth">Allow vertical growth.</param>
        private static void ApplyStringFormat(StringFormatEx stringFormat, ITextItem textItem, IStyle styleEvaluator, ITextLayoutService layoutService,
            StringAlignmentEx horizontal, StringLineAlignmentEx vertical, bool allowVerticalGrowth)
        {
            // Growing text is limited to whole lines and trims by word only when the format's
            // WrapMode on entry is WordWrap. WrapMode is assigned later in this method, so the
            // choice reflects the value held before. Non-growing text clips and trims by
            // character.
            if (allowVerticalGrowth)
            {
                stringFormat.LineLimit = true;
                stringFormat.Trimming = stringFormat.WrapMode != WrapMode.WordWrap
                    ? StringTrimmingEx.Character
                    : StringTrimmingEx.Word;
            }
            else
            {
                stringFormat.LineLimit = false;
                stringFormat.NoClip = false;
                stringFormat.Trimming = StringTrimmingEx.Character;
            }

            stringFormat.IsVertical = styleEvaluator.IsVertical();
            stringFormat.IsRightToLeft = styleEvaluator.IsRightToLeft();
            // Line alignment is left untouched for rotated text, whose vertical placement comes
            // from GetTransformForAngledText.
            if ((textItem as ITextBox).GetAngle() == 0)
            {
                stringFormat.LineAlignment = vertical;
            }

            stringFormat.Alignment = horizontal;
            stringFormat.WrapMode = GetWrapMode(styleEvaluator.WrapMode);
            
            // Upright handling is applied only when the style implements IUprightTextStyle.
            if (styleEvaluator is IUprightTextStyle uprightTextStyle)
            {
                stringFormat.UprightInVerticalText = GetUprightTextMode(uprightTextStyle.UprightInVerticalText);
            }
        }

        /// <summary>
        /// Names must match exactly, including case. Null, empty or unknown values give NoWrap.
        /// </summary>
        private static WrapMode GetWrapMode(string wrapMode)
        {
            if (!string.IsNullOrEmpty(wrapMode))
            {
                switch (wrapMode)
                {
                    case "NoWrap":
                        return WrapMode.NoWrap;
                    case "WordWrap":
                        return WrapMode.WordWrap;
                    case "CharWrap":
                        return WrapMode.CharWrap;
                }
            }

            return WrapMode.NoWrap;
        }

        /// <summary>
        /// Same pattern as GetWrapMode: anything unrecognised gives None.
        /// </summary>
        private static UprightTextMode GetUprightTextMode(string uprightTextMode)
        {
            if (!string.IsNullOrEmpty(uprightTextMode))
            {
                switch (uprightTextMode)
                {
                    case "None":
                        return UprightTextMode.None;
                    case "Digits":
                        return UprightTextMode.Digits;
                    case "DigitsAndLatinLetters":
                        return UprightTextMode.DigitsAndLatinLetters;
                }
            }

            return UprightTextMode.None;
        }
        #endregion
    }
}
