/*
 * Draws one chart data label as text beside a point, offset by the marker size in the direction
 * chosen by Placement. Draw gets a text anchor and a unit offset from GetLabelSide. When
 * OutputAreaBounds is set, it clamps the position into those bounds, swapping axes while
 * IsRotated. It then either draws the text directly or, given a LabelLayout with an axis line,
 * asks that layout for a slot free of earlier labels. A label moved that way gets a rule under it
 * and a leader line back to the point. The layout accumulates placed rectangles across calls, so
 * the drawing order decides which labels get moved.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class ChartLabel : AntiAliasedObject
    {
        /// <summary>
        /// When true, Draw swaps X and Y before clamping and before asking the LabelLayout for
        /// space, then swaps back, so the label is laid out in the rotated frame.
        /// </summary>
        public bool IsRotated
        {
            get { return isRotated; }
            set { isRotated = value; }
        }

        public RectangleF OutputAreaBounds
        {
            get { return outputAreaBounds; }
            // Only the size is kept: the location is reset to the origin, so Draw clamps positions
            // into 0..Width and 0..Height measured from the output area's corner.
            set
            {
                outputAreaBounds = value;
                outputAreaBounds.Location = PointF.Empty;
            }
        }

        public StrokeStyle BorderLine
        {
            get { return borderLine; }
            set { borderLine = value; }
        }

        public BackdropElement Backdrop
        {
            get { return backdrop; }
            set { backdrop = value; }
        }

        public Alignment Placement
        {
            get { return placement; }
            set { placement = value; }
        }

        public TextStyle2 Font
        {
            get { return font; }
            set { font = value; }
        }

        public string Format
        {
            get { return format; }
            set { format = value; }
        }

        public void Draw(ProjectedDeviceBase device, PointF point, string label, float markerSize, LabelLayout context)
        {
            device.SetAntiAlias(AAMode);

            // не пытаемся рисовать лейбел, если текст не задан, т.е. не надо рисовать пустой лейбел и далее закрашивать его фон
            if (!string.IsNullOrEmpty(label) && this.font != null)
            {
                var font = this.font;
                int dx, dy;
                TextAnchor anchor = TextAnchor.Center;
                // anchor starts as Center, but GetLabelSide overwrites it for every valid
                // Placement and throws for any other value.
                GetLabelSide(Placement, ref anchor, out dx, out dy);

                // The anchor is assigned on the style handed to the TextShape, and the clamping
                // below tests its mask bits.
                font.Anchor = anchor;
                var label1 = new TextShape(font, point, label);

                // The label is offset by one marker size per unit of direction: Placement TopRight
                // with markerSize 6 at (40, 30) gives (46, 36).
                float posX = point.X + markerSize * dx;
                float posY = point.Y + markerSize * dy;

                // проверка допустимых границ для размещения
                if (!outputAreaBounds.IsEmpty)
                {
                    // w and h are the label's outer size, measured on the TextShape built at the
                    // raw point before it is moved.
                    float w = label1.Style.ExternalBounds.Width, h = label1.Style.ExternalBounds.Height;
                    var dest = OutputAreaBounds.Size;

                    if (IsRotated)
                    {
                        // In rotated mode the available width and height trade places and the
                        // position is swapped, so the same checks apply; the swap is undone after
                        // clamping.
                        dest = new SizeF(dest.Height, dest.Width);
                        //вообше для IsRotated это еще и reverse, ну да пока так проще
                        float t = posX; posX = posY; posY = t;
                    }
                    // проверка по x
                    if ((font.Anchor & TextAnchor.MaskLeft) != 0)
                    {
                        // Left-anchored text extends to the right of posX, so it is pulled back to
                        // end at the right edge: posX 95, w 20 and width 100 give 80.
                        if (posX + w > dest.Width)
                        {
                            posX = dest.Width - w;
                        }
                    }
                    else if ((font.Anchor & TextAnchor.MaskRight) != 0)
                    {
                        // Right-anchored text extends to the left, so its anchor must sit at least
                        // w from the left edge.
                        if (posX - w < 0)
                        {
                            posX = w;
                        }
                    }
                    else
                    {
                        // Centered text needs w/2 on each side; the left check runs last, so a
                        // label wider than the area sticks to the left edge: w 120 and width 100
                        // give 40, then 60.
                        if (posX + w / 2 > dest.Width)
                        {
                            posX = dest.Width - w / 2;
                        }

                        if (posX - w / 2 < 0)
                        {
                            posX = w / 2;
                        }
                    }

                    // проверка по y
                    if ((font.Anchor & TextAnchor.MaskBottom) != 0)
                    {
                        // Bottom-anchored text grows upward from posY, so its top edge is kept at
                        // or below Height.
                        if (posY + h > dest.Height)
                        {
                            posY = dest.Height - h;
                        }
                    }
                    else if ((font.Anchor & TextAnchor.MaskTop) != 0)
                    {
                        // Top-anchored text hangs below posY, so posY is raised to at least h.
                        if (posY - h < 0)
                        {
                            posY = h;
                        }
                    }
                    else
                    {
                        // As on x, the lower bound is applied last and wins when h exceeds the
                        // height.
                        if (posY + h / 2 > dest.Height)
                        {
                            posY = dest.Height - h / 2;
                        }

                        if (posY - h / 2 < 0)
                        {
                            posY = h / 2;
                        }
                    }

                    // обратная трансформация если это условие
                    if (IsRotated)
                    {
                        float t = posX; posX = posY; posY = t;
                    }
                }
                // Collision avoidance runs only with a layout that carries an axis line; otherwise
                // the label is drawn at the clamped position.
                if (context != null && context.AxisLine != null)
                {
                    RectangleF rect;
                    RectangleF frameRect;
                    if (!this.IsRotated)
                    {
                        var areaPoint = new PointF(posX, posY);
                        var size = new SizeF(label1.Style.ExternalBounds.Width, label1.Style.ExternalBounds.Height);
                        rect = this.OutputAreaBounds;
                        // FindFreeArea may move the rectangle vertically away from labels already
                        // placed and records it, or returns an empty rectangle when no slot fits
                        // inside the area.
                        frameRect = context.FindFreeArea(new RectangleF(areaPoint, size), rect, this.IsRotated);
                    }
                    else
                    {
                        // The point and the chart rectangle are passed with X and Y swapped so the
                        // layout's vertical search runs along the rotated axis. The found location
                        // is swapped back while its width and height stay as returned, and rect is
                        // restored to the unswapped bounds.
                        var areaPoint = new PointF(posY, posX);
                        var size = new SizeF(label1.Style.ExternalBounds.Width, label1.Style.ExternalBounds.Height);
                        rect = new RectangleF(
                            this.OutputAreaBounds.Y,
                            this.OutputAreaBounds.X,
                            this.OutputAreaBounds.Height,
                            this.OutputAreaBounds.Width);
                        frameRect = context.FindFreeArea(new RectangleF(areaPoint, size), rect, this.IsRotated);
                        frameRect = new RectangleF(
                           frameRect.Y,
                           frameRect.X,
                           frameRect.Width,
                           frameRect.Height);
                        rect = new RectangleF(rect.Y, rect.X, rect.Height, rect.Width);
                    }

                    // The clamped position, used below to tell whether the layout moved the label.
                    var pointTmp = new PointF(posX, posY);

                    // An empty result means the label did not fit, and it is not drawn at all.
                    if (!frameRect.IsEmpty)
                    {
                        label1.AnchorPoint = frameRect.Location;
                        device.Draw(label1);

                        var actualPosition = label1.AnchorPoint;
                        // A rule and a leader are drawn only when the anchor read back after
                        // drawing differs from the clamped position and the slot overlaps the
                        // output area.
                        if (!actualPosition.Equals(pointTmp) && rect.IntersectsWith(frameRect))
                        {
                            float posXTmp = !this.IsRotated ? frameRect.Location.X : frameRect.Location.Y;

                            float x1, x2;
                            // x1..x2 is the horizontal extent of the drawn text, worked out from
                            // the anchor as in the clamping: a left anchor spans anchor..anchor+w,
                            // a right anchor spans anchor-w..anchor, otherwise the span is
                            // centered.
                            if ((font.Anchor & TextAnchor.MaskLeft) != 0)
                            {
                                x1 = posXTmp;
                                x2 = posXTmp + label1.Style.ExternalBounds.Width;
                            }
                            else if ((font.Anchor & TextAnchor.MaskRight) != 0)
                            {
                                x1 = posXTmp - label1.Style.ExternalBounds.Width;
                                x2 = posXTmp;
                            }
                            else
                            {
                                x1 = posXTmp - label1.Style.ExternalBounds.Width / 2;
                                x2 = posXTmp + label1.Style.ExternalBounds.Width / 2;
                            }

                            float posYTmp = !this.IsRotated ? frameRect.Location.Y : frameRect.Location.X;
                            float y1;
                            // y1 is the lower edge of the text: a top anchor puts it h below the
                            // anchor, a bottom anchor at the anchor, a centered one h/2 below.
                            if ((font.Anchor & TextAnchor.MaskTop) != 0)
                            {
                                y1 = posYTmp - label1.Style.ExternalBounds.Height;
                            }
                            else if ((font.Anchor & TextAnchor.MaskBottom) != 0)
                            {
                                y1 = posYTmp;
                            }
                            else
                            {
                                y1 = posYTmp - label1.Style.ExternalBounds.Height / 2;
                            }

                            // pt1 to pt2 is a line along that lower edge, with coordinates swapped
                            // back when rotated, drawn in the layout's axis line style.
                            var pt1 = new PointF(!this.IsRotated ? x1 : y1, !this.IsRotated ? y1 : x1);
                            var pt2 = new PointF(!this.IsRotated ? x2 : y1, !this.IsRotated ? y1 : x2);
                            var frameBorderLine = new PolygonShape2(context.AxisLine, pt1, pt2);
                            device.Draw(frameBorderLine);

                            // The leader joins the data point to the rule; unrotated, it drops
                            // straight from the point's X to y1.
                            var p = new PointF(!this.IsRotated ? point.X : y1, !this.IsRotated ? y1 : x1);
                            device.Draw(new PolygonShape2(context.AxisLine, p, point));
                        }
                    }
                }
                else
                {
                    // Without a layout, the label goes at the clamped position with no overlap
                    // check, and nothing is recorded.
                    label1.AnchorPoint = new PointF(posX, posY);
                    device.Draw(label1);
                }
            }

            device.SetAntiAliasSmoothing(AAMode);
        }

        /// <summary>
        /// Maps a placement to the text anchor that keeps the text on that side of the point, and
        /// to unit offsets dx and dy in -1..1. Top gives BottomMiddle with dy 1, so y grows upward
        /// here. Center and Auto leave both offsets at 0, and any value outside the listed cases
        /// throws InvalidOperationException.
        /// </summary>
        private static void GetLabelSide(Alignment align, ref TextAnchor anchor, out int dx, out int dy)
        {
            dx = dy = 0;

            switch (align)
            {
                case Alignment.Top:
                    anchor = TextAnchor.BottomMiddle;
                    dy = 1;
                    break;
                case Alignment.TopRight:
                    anchor = TextAnchor.BottomLeft;
                    dx = 1; dy = 1;
                    break;
                case Alignment.TopLeft:
                    anchor = TextAnchor.BottomRight;
                    dx = -1; dy = 1;
                    break;
                case Alignment.Center:
                    anchor = TextAnchor.Center;
                    break;
                case Alignment.Right:
                    anchor = TextAnchor.MiddleLeft;
                    dx = 1;
                    break;
                case Alignment.Left:
                    anchor = TextAnchor.MiddleRight;
                    dx = -1;
                    break;
                case Alignment.Bottom:
                    anchor = TextAnchor.TopMiddle;
                    dy = -1;
                    break;
                case Alignment.BottomRight:
                    anchor = TextAnchor.TopLeft;
                    dx = 1; dy = -1;
                    break;
                case Alignment.BottomLeft:
                    anchor = TextAnchor.TopRight;
                    dx = -1; dy = -1;
                    break;
                case Alignment.Auto:
                    anchor = TextAnchor.BottomMiddle;
                    break;
                default:
                    throw new InvalidOperationException("invalid LabelPlacement value");
            }

        }

        private StrokeStyle borderLine;
        private BackdropElement backdrop;
        private Alignment placement;
        private bool isRotated;
        /// <summary>
        /// Non-null by default; if Font is set to null, Draw skips the text.
        /// </summary>
        private TextStyle2 font = new TextStyle2();
        private string format = string.Empty;
        /// <summary>
        /// Empty means Draw does no clamping.
        /// </summary>
        private RectangleF outputAreaBounds = RectangleF.Empty;
    }
}
