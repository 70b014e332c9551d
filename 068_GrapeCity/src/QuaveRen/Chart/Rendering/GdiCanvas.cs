/*
 * Draws chart primitives, text and clip changes onto a GDI+ Graphics given at construction, and
 * can also record the area it paints. ReleaseResources starts an empty painted region. While that
 * region exists, each polygon, path, polyline and text draw unions its covered shape into it.
 * GetClip hands out a copy of the region with its bounds and then drops it, which ends the
 * recording. Anti-alias modes nest: SetAntiAliasMode pushes the current mode before switching, and
 * Reset pops it back, so the calls must pair in last-in, first-out order.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Collections;
using Region = System.Drawing.Region;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class GdiCanvas : GraphicsRenderer
    {
        private System.Drawing.Graphics _graphics;

        private GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode _antiAliasMode;

        /// <summary>
        /// Area painted since the last ReleaseResources, or null when nothing is being recorded.
        /// Every draw method checks it before adding geometry.
        /// </summary>
        private Region _paintedRegion;

        /// <summary>
        /// Modes saved by SetAntiAliasMode, restored in reverse order by Reset.
        /// </summary>
        private Stack _antiAliasModes = new Stack();

        /// <summary>
        /// The constructor applies None directly without pushing. The stack starts empty, and the
        /// Graphics starts with no smoothing and single-bit grid-fit text.
        /// </summary>
        public GdiCanvas(System.Drawing.Graphics graphics)
        {
            _graphics = graphics;
            this.CurrentAntiAliasMode = GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode.None;
        }

        /// <summary>
        /// RectangleF.Empty removes clipping entirely; any other rectangle replaces the current
        /// clip.
        /// </summary>
        internal override void SetClipBounds(System.Drawing.RectangleF bounds) 
        {
            if (bounds.Equals(System.Drawing.RectangleF.Empty))
                _graphics.ResetClip();
            else _graphics.SetClip(bounds);
        }

        /// <summary>
        /// A null pen draws nothing and records nothing. A closed outline records the whole polygon
        /// area. An open line records only a band around each segment, so points enclosed by an
        /// open shape do not count as painted.
        /// </summary>
        public override void DrawPolyline(System.Drawing.Pen pen, System.Drawing.PointF[] points,
            bool closed, bool ignored)
        {
            if (pen == null) 
                    return;
            if (closed)
            {
                _graphics.DrawPolygon(pen, points);
                if (_paintedRegion != null)
                {
                    using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        path.AddPolygon(points);
                        _paintedRegion.Union(path);
                    }
                }
            }
            else
            {
                // Inputs longer than 8125 points are drawn through a GraphicsPath instead of
                // DrawLines.
                if (points.Length <= 8125) _graphics.DrawLines(pen, points);
                else
                {
                    using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        path.AddLines(points);
                        _graphics.DrawPath(pen, path);
                    }
                }
            
                if (_paintedRegion != null)
                {
                    using (System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        // Each segment adds a quadrilateral reaching 2 units to either side along
                        // its unit normal. Example: from (0, 0) to (10, 0) gives dx 10, dy 0,
                        // length 10, normal (0, 1), and corners (0, -2), (0, 2), (10, 2), (10,
                        // -2).
                        for (int i = 1; i < points.Length; i++)
                        {
                            System.Drawing.PointF start = points[i - 1];
                            System.Drawing.PointF end = points[i];
                            float dx = end.X - start.X;
                            float dy = end.Y - start.Y;
                            float length = (float) Math.Sqrt(dx * dx + dy * dy);
                            // Two equal consecutive points give a zero length and no direction,
                            // so they add no band.
                            if (length == 0)
                                continue;
                            float normalX = -dy / length;
                            float normalY = dx / length;
                            System.Drawing.PointF[] corners = new System.Drawing.PointF[4];
                            corners[0].X = start.X - 2 * normalX;
                            corners[0].Y = start.Y - 2 * normalY;
                            corners[1].X = start.X + 2 * normalX;
                            corners[1].Y = start.Y + 2 * normalY;
                            corners[2].X = end.X + 2 * normalX;
                            corners[2].Y = end.Y + 2 * normalY;
                            corners[3].X = end.X - 2 * normalX;
                            corners[3].Y = end.Y - 2 * normalY;
                            outline.AddPolygon(corners);
                        }

                        // All bands are unioned in one call after the loop. With fewer than two
                        // points the loop adds nothing, so the path unioned is empty.
                        _paintedRegion.Union(outline);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the points as a closed outline and records the enclosed polygon, as the closed
        /// branch of DrawPolyline does.
        /// </summary>
        public override void DrawLines(System.Drawing.Pen pen, System.Drawing.PointF[] points)
        {
            _graphics.DrawPolygon(pen, points);
            if (_paintedRegion != null)
            {
                using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                {
                    path.AddPolygon(points);
                    _paintedRegion.Union(path);
                }
            }
        }

        public override void FillPolygon(System.Drawing.Brush brush, System.Drawing.PointF[] points)
        {
            _graphics.FillPolygon(brush, points);
            if (_paintedRegion != null)
            {
                using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                {
                    path.AddPolygon(points);
                    _paintedRegion.Union(path);
                }
            }
        }

        /// <summary>
        /// The path's own area is unioned; the pen width is not added to the recorded area.
        /// </summary>
        public override void DrawPath(System.Drawing.Pen pen, System.Drawing.Drawing2D.GraphicsPath path)
        {
            _graphics.DrawPath(pen, path);
            if (_paintedRegion != null)
                _paintedRegion.Union(path);
        }

        public override void FillPath(System.Drawing.Brush brush, System.Drawing.Drawing2D.GraphicsPath path)
        {
            _graphics.FillPath(brush, path);
            if (_paintedRegion != null)
                _paintedRegion.Union(path);
        }

        /// <summary>
        /// Every call must be matched by exactly one Reset, because Reset pops a Stack, and
        /// Stack.Pop throws InvalidOperationException when empty.
        /// </summary>
        public override void SetAntiAliasMode(GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode mode)
        {
            _antiAliasModes.Push(CurrentAntiAliasMode);
            this.CurrentAntiAliasMode = mode;
        }

        public override void Reset()
        {
            CurrentAntiAliasMode = (GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode) _antiAliasModes.Pop();
        }

        /// <summary>
        /// Writing the mode immediately updates the Graphics. Graphics and Both turn on AntiAlias
        /// smoothing, and Text and Both switch text to ClearTypeGridFit. A value outside the four
        /// cases is stored but leaves the Graphics settings as they were.
        /// </summary>
        private GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode CurrentAntiAliasMode
        {
            get { return _antiAliasMode; }
            set
            {
                _antiAliasMode = value;
                switch (value)
                {
                    case GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode.None:
                        _graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                        _graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                        break;
                    case GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode.Graphics:
                        _graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        _graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                        break;
                    case GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode.Text:
                        _graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                        _graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                        break;
                    case GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode.Both:
                        _graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        _graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                        break;
                }
            }
        }

        public override TextBounds LayoutText(string text,
            System.Drawing.PointF position, Shape2 style)
        {
            return TextLayoutHelper.LayoutText(text, position, style, _graphics);
        }

        public override void DrawText(string text, Shape2 style,
            System.Drawing.PointF position)
        {
            if (text == null || text.Length == 0)
                return;

            // The transform is saved first because a rotated style replaces it; it is restored
            // after drawing and region recording.
            var savedTransform = _graphics.Transform;

            // A nonzero azew goes to Matrix.RotateAt, which takes degrees, and turns the text
            // about its position. The matrix becomes the whole world transform rather than being
            // combined with the existing one.
            if (style.azew != 0)
            {
                using (var rotation = new System.Drawing.Drawing2D.Matrix())
                {
                    float angle = style.azew;
                    var pivot = position;
                    rotation.RotateAt(angle, pivot);
                    _graphics.Transform = rotation;
                }
            }

            // Bounds are measured without rotation; the rotation is applied through the world
            // transform when the string is drawn.
            var bounds = TextLayoutHelper.MeasureTextBounds(text, position, style, _graphics);

            using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(style.azev))
            {
                var format = TextLayoutHelper.CreateStringFormat(style);
                _graphics.DrawString(text, style.azer, brush, bounds, format);
            }

            // The recorded area is the text's layout rectangle, not the glyph shapes. It is mapped
            // through the current transform, so a rotated label records a rotated rectangle.
            if (_paintedRegion != null)
            {
                System.Drawing.Drawing2D.GraphicsPath textPath = new System.Drawing.Drawing2D.GraphicsPath();
                textPath.AddRectangle(bounds);
                // get proper rotate
                textPath.Transform(_graphics.Transform);
                _paintedRegion.Union(textPath);
            }

            _graphics.Transform = savedTransform;
        }

        /// <summary>
        /// Starts painted-area recording. A new Region covers an unbounded area, so MakeEmpty is
        /// needed for the unions to collect only what is drawn.
        /// </summary>
        internal override void ReleaseResources()
        {
            _paintedRegion = new System.Drawing.Region();
            _paintedRegion.MakeEmpty();
        }

        /// <summary>
        /// With no recording active, this returns a null region and Empty bounds. Otherwise the
        /// caller receives a clone it owns, with bounds measured in the Graphics' coordinates. The
        /// internal region is then disposed and cleared, so nothing is recorded until
        /// ReleaseResources runs again.
        /// </summary>
        internal override void GetClip(out System.Drawing.Region region,
            out System.Drawing.RectangleF bounds)
        {
            region = null;
            bounds = System.Drawing.RectangleF.Empty;
            if (_paintedRegion == null)
                return;

            region = _paintedRegion.Clone();
            bounds = _paintedRegion.GetBounds(_graphics);
            _paintedRegion.Dispose();
            _paintedRegion = null;
        }
    }
}
