/*
 * Draws a balloon annotation: a rounded rectangle with a triangular pointer sticking into a strip
 * reserved along one side, or no pointer for BallonQuadrant.None, with the text inside the corner
 * arcs. BuildPath computes _path and _textRect relative to the annotation's top-left corner and
 * sets Scale to the DPI it used. Property changes rebuild at the default DPI and mark the path
 * stale. The constructor builds nothing, so the first Paint always builds for its own Graphics.
 * Paint then translates to the annotation's location, clips, fills, outlines and draws the text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using static GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationBalloon;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    internal class BalloonAnnotationRenderer: TextAnnotationRenderer<AnnotationBalloon> 
    {
        /// <summary>
        /// Margin in units: times unit it keeps the pointer away from the ends of its side, and
        /// times three it gives the corner radius.
        /// </summary>
        private static readonly int MarginUnits = 4;

        /// <summary>
        /// Times unit, the depth of the strip reserved for the pointer and the pointer's width.
        /// </summary>
        private static readonly int PointerUnits = 23;

        /// <summary>
        /// Outline relative to the annotation's top-left corner; BuildPath disposes the previous
        /// one when it rebuilds.
        /// </summary>
        private GraphicsPath _path;
        /// <summary>
        /// Scaled flag of the last build done by Paint.
        /// </summary>
        private bool _lastScaled;
        /// <summary>
        /// Set on property changes so the next Paint rebuilds even when the DPI and the scaled flag
        /// match.
        /// </summary>
        private bool _pathStale;
        /// <summary>
        /// Inner rectangle between the corner arcs, where Paint draws the text.
        /// </summary>
        private RectangleF _textRect = RectangleF.Empty;

        /// <summary>
        /// No path is built here; _path stays null until the first Paint or property change.
        /// </summary>
        public BalloonAnnotationRenderer(AnnotationBalloon annotation) : base(annotation)
        {
            annotation.PropertyChanged  += new PropertyChangedEventHandler(OnAnnotationPropertyChanged);
        }

        private void OnAnnotationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Rebuilds at default DPI. Paint rebuilds again for its graphics on the next call.
            BuildPath(null, false);
            _pathStale = true;
        }

        /// <summary>
        /// Works in three steps: place the pointer and shrink the body for the quadrant, clamp the
        /// pointer inside the margins, then trace the outline with the pointer inserted in its
        /// edge.
        /// </summary>
        private void BuildPath(Graphics graphics, bool scaled)
        {
            const int pixel = 1;
            RectangleF bounds;
            // unit stays 1 without a Graphics, so pointer, margin and radius are 23, 4 and 12 in
            // the bounds' units; with a Graphics it is the device width of a fixed constant.
            float unit = 1;
            float pointerSize, margin;

            if (graphics == null)
            {
                Scale.X = AnnotationDefaults.DefaultDpiX;
                Scale.Y = AnnotationDefaults.DefaultDpiY;
                bounds = UnitConverter.ToPageRect(Annotation.Bounds);
            }
            else
            {
                Scale.X = graphics.DpiX;
                Scale.Y = graphics.DpiY;
                bounds = UnitConverter.ToScaledRect(graphics, Annotation.Bounds, scaled);
                unit = UnitConverter.ToDeviceWidth(graphics, 0.0069444445f, scaled);
            }
            pointerSize = PointerUnits * unit;
            margin = MarginUnits * unit;
            SizeF size = bounds.Size;
            PointF[] pointer = new PointF[3];
            // topLeft and bottomRight start at the full box; each quadrant moves one of them
            // inward by pointerSize to free the pointer's strip.
            PointF topLeft = PointF.Empty;
            PointF bottomRight = (PointF)size;
            switch (Annotation.Quadrant)
            {
                // Example with unit 1 and a 200 by 100 box: the body starts at y=23, and the
                // pointer is (45.25,23), (45.25,1), (67.25,23), with its vertical edge rising to
                // one pixel below the top.
                case BallonQuadrant.TopLeft:
                    topLeft.Y = pointerSize;
                    pointer[2].X = (size.Width - pointerSize) / 4 + pointerSize;
                    pointer[2].Y = pointerSize;
                    pointer[0].X = (size.Width - pointerSize) / 4 + pixel;
                    pointer[0].Y = pointer[2].Y;
                    pointer[1].X = pointer[0].X;
                    pointer[1].Y = pixel;
                    break;
                // Same strip on top, three quarters along, with the vertical edge on the right at
                // pointer[2].X.
                case BallonQuadrant.TopRight:
                    topLeft.Y = pointerSize;
                    pointer[0].X = (size.Width - pointerSize) / 4 * 3;
                    pointer[0].Y = pointerSize;
                    pointer[2].X = (size.Width - pointerSize) / 4 * 3 + pointerSize - pixel;
                    pointer[2].Y = pointer[0].Y;
                    pointer[1].X = pointer[2].X;
                    pointer[1].Y = pixel;
                    break;
                // Bottom variants reserve the strip by raising bottomRight.Y; the pointer reaches
                // one pixel above the bottom edge.
                case BallonQuadrant.BottomLeft:
                    bottomRight.Y = size.Height - pointerSize;
                    pointer[0].X = (size.Width - pointerSize) / 4 + pointerSize - pixel;
                    pointer[0].Y = size.Height - pointerSize;
                    pointer[2].X = (size.Width - pointerSize) / 4;
                    pointer[2].Y = pointer[0].Y;
                    pointer[1].X = pointer[2].X;
                    pointer[1].Y = size.Height - pixel;
                    break;
                case BallonQuadrant.BottomRight:
                    bottomRight.Y = size.Height - pointerSize;
                    pointer[2].X = (size.Width - pointerSize) / 4 * 3;
                    pointer[2].Y = size.Height - pointerSize;
                    pointer[0].X = (size.Width - pointerSize) / 4 * 3 + pointerSize - pixel;
                    pointer[0].Y = pointer[2].Y;
                    pointer[1].X = pointer[0].X;
                    pointer[1].Y = size.Height - pixel;
                    break;
                // Side variants reserve the strip on the left or right and place the pointer a
                // quarter or three quarters down, its tip one pixel in from the edge.
                case BallonQuadrant.LeftTop:
                    topLeft.X = pointerSize;
                    pointer[2].X = pointerSize;
                    pointer[2].Y = (size.Height - pointerSize) / 4 - pixel;
                    pointer[0].X = pointerSize;
                    pointer[0].Y = (size.Height - pointerSize) / 4 + pointerSize;
                    pointer[1].X = pixel;
                    pointer[1].Y = pointer[2].Y;
                    break;
                case BallonQuadrant.LeftBottom:
                    topLeft.X = pointerSize;
                    pointer[2].X = pointerSize;
                    pointer[2].Y = (size.Height - pointerSize) / 4 * 3;
                    pointer[0].X = pointerSize;
                    pointer[0].Y = (size.Height - pointerSize) / 4 * 3 + pointerSize - pixel;
                    pointer[1].X = pixel;
                    pointer[1].Y = pointer[0].Y;
                    break;
                case BallonQuadrant.RightTop:
                    bottomRight.X = size.Width - pointerSize;
                    pointer[0].X = size.Width - pointerSize;
                    pointer[0].Y = (size.Height - pointerSize) / 4 - pixel;
                    pointer[2].X = size.Width - pointerSize;
                    pointer[2].Y = (size.Height - pointerSize) / 4 + pointerSize;
                    pointer[1].X = size.Width - pixel;
                    pointer[1].Y = pointer[0].Y;
                    break;
                case BallonQuadrant.RightBottom:
                    bottomRight.X = size.Width - pointerSize;
                    pointer[0].X = size.Width - pointerSize;
                    pointer[0].Y = (size.Height - pointerSize) / 4 * 3;
                    pointer[2].X = size.Width - pointerSize;
                    pointer[2].Y = (size.Height - pointerSize) / 4 * 3 + pointerSize - pixel;
                    pointer[1].X = size.Width - pixel;
                    pointer[1].Y = pointer[2].Y;
                    break;
                // No pointer: the array stays at the origin and the body keeps the full box.
                case BallonQuadrant.None:
                    break;
            }
            // Keeps every pointer point at least margin from the ends of its side; TopRight in a
            // box 20 wide gives X values -2.25 and 19.75, which become 4 and 16.
            switch (Annotation.Quadrant)
            {
                case BallonQuadrant.TopLeft:
                case BallonQuadrant.TopRight:
                case BallonQuadrant.BottomLeft:
                case BallonQuadrant.BottomRight:
                    if (pointer[0].X < margin)
                        pointer[0].X = margin;
                    if (pointer[0].X > size.Width - margin)
                        pointer[0].X = size.Width - margin;
                    if (pointer[1].X < margin)
                        pointer[1].X = margin;
                    if (pointer[1].X > size.Width - margin)
                        pointer[1].X = size.Width - margin;
                    if (pointer[2].X < margin)
                        pointer[2].X = margin;
                    if (pointer[2].X > size.Width - margin)
                        pointer[2].X = size.Width - margin;
                    break;
                case BallonQuadrant.LeftTop:
                case BallonQuadrant.LeftBottom:
                case BallonQuadrant.RightTop:
                case BallonQuadrant.RightBottom:
                    if (pointer[0].Y < margin)
                        pointer[0].Y = margin;
                    if (pointer[0].Y > size.Height - margin)
                        pointer[0].Y = size.Height - margin;
                    if (pointer[1].Y < margin)
                        pointer[1].Y = margin;
                    if (pointer[1].Y > size.Height - margin)
                        pointer[1].Y = size.Height - margin;
                    if (pointer[2].Y < margin)
                        pointer[2].Y = margin;
                    if (pointer[2].Y > size.Height - margin)
                        pointer[2].Y = size.Height - margin;
                    break;
            }
            // The old path holds native GDI+ resources and is disposed before being replaced.
            if (_path != null)
                _path.Dispose();
            _path = new GraphicsPath(FillMode.Alternate);
            // left, right, top and bottom are the body's edges moved in by the radius, where
            // straight edges meet arcs; in the TopLeft example they are 12, 188, 35 and 88.
            float radius = margin * 3;
            float diameter = radius * 2;
            float left = topLeft.X + radius;
            float right = bottomRight.X - radius;
            float top = topLeft.Y + radius;
            float bottom = bottomRight.Y - radius;
            // Within one figure GDI+ joins each added line or arc to the end of the previous one,
            // so the pointer fits between the segment ending at pointer[0] and the one starting at
            // pointer[2].
            _path.StartFigure();
            switch (Annotation.Quadrant)
            {
                // Starts at the bottom-left arc, goes up the left edge and across the top,
                // inserting the pointer in the top edge.
                case BallonQuadrant.TopLeft:
                case BallonQuadrant.TopRight:
                    _path.Transform(new Matrix(0, 0, 0, 0, bounds.X, bounds.Y));
                    _path.AddArc(topLeft.X, bottom - radius, diameter, diameter, 90, 90);
                    _path.AddLine(topLeft.X, bottom, topLeft.X, top);
                    _path.AddArc(topLeft.X, topLeft.Y, diameter, diameter, 180, 90);
                    _path.AddLine(left, topLeft.Y, pointer[0].X, topLeft.Y);
                    _path.AddLines(pointer);
                    _path.AddLine(pointer[2].X, topLeft.Y, right, topLeft.Y);
                    _path.AddArc(right - radius, topLeft.Y, diameter, diameter, 270, 90);
                    _path.AddLine(bottomRight.X, top, bottomRight.X, bottom);
                    _path.AddArc(right - radius, bottom - radius, diameter, diameter, 0, 90);
                    _path.AddLine(right, bottomRight.Y, left, bottomRight.Y);
                    break;
                // Goes clockwise from the top edge, so the bottom edge runs right to left and
                // pointer[0] is the pointer's right end.
                case BallonQuadrant.BottomLeft:
                case BallonQuadrant.BottomRight:
                    _path.AddLine(left, topLeft.Y, right, topLeft.Y);
                    _path.AddArc(right - radius, topLeft.Y, diameter, diameter, 270, 90);
                    _path.AddLine(bottomRight.X, top, bottomRight.X, bottom);
                    _path.AddArc(right - radius, bottom - radius, diameter, diameter, 0, 90);
                    _path.AddLine(right, bottomRight.Y, pointer[0].X, bottomRight.Y);
                    _path.AddLines(pointer);
                    _path.AddLine(pointer[2].X, bottomRight.Y, left, bottomRight.Y);
                    _path.AddArc(topLeft.X, bottom - radius, diameter, diameter, 90, 90);
                    _path.AddLine(topLeft.X, bottom, topLeft.X, top);
                    _path.AddArc(topLeft.X, topLeft.Y, diameter, diameter, 180, 90);
                    break;
                // The left edge is traced bottom to top, so pointer[0] is the pointer's lower end.
                case BallonQuadrant.LeftTop:
                case BallonQuadrant.LeftBottom:
                    _path.Transform(new Matrix(0, 0, 0, 0, bounds.X, bounds.Y));
                    _path.AddLine(left, topLeft.Y, right, topLeft.Y);
                    _path.AddArc(right - radius, topLeft.Y, diameter, diameter, 270, 90);
                    _path.AddLine(bottomRight.X, top, bottomRight.X, bottom);
                    _path.AddArc(right - radius, bottom - radius, diameter, diameter, 0, 90);
                    _path.AddLine(right, bottomRight.Y, left, bottomRight.Y);
                    _path.AddArc(topLeft.X, bottom - radius, diameter, diameter, 90, 90);
                    _path.AddLine(topLeft.X, bottom, pointer[0].X, pointer[0].Y);
                    _path.AddLines(pointer);
                    _path.AddLine(pointer[2].X, pointer[2].Y, topLeft.X, top);
                    _path.AddArc(topLeft.X, topLeft.Y, diameter, diameter, 180, 90);
                    break;
                // The right edge is traced top to bottom, so pointer[0] is the pointer's upper
                // end.
                case BallonQuadrant.RightTop:
                case BallonQuadrant.RightBottom:
                    _path.AddLine(left, topLeft.Y, right, topLeft.Y);
                    _path.AddArc(right - radius, topLeft.Y, diameter, diameter, 270, 90);
                    _path.AddLine(bottomRight.X, top, pointer[0].X, pointer[0].Y);
                    _path.AddLines(pointer);
                    _path.AddLine(pointer[2].X, pointer[2].Y, bottomRight.X, bottom);
                    _path.AddArc(right - radius, bottom - radius, diameter, diameter, 0, 90);
                    _path.AddLine(right, bottomRight.Y, left, bottomRight.Y);
                    _path.AddArc(topLeft.X, bottom - radius, diameter, diameter, 90, 90);
                    _path.AddLine(topLeft.X, bottom, topLeft.X, top);
                    _path.AddArc(topLeft.X, topLeft.Y, diameter, diameter, 180, 90);
                    break;
                // Plain rounded rectangle over the full box.
                case BallonQuadrant.None:
                    _path.AddLine(left, topLeft.Y, right, topLeft.Y);
                    _path.AddArc(right - radius, topLeft.Y, diameter, diameter, 270, 90);
                    _path.AddLine(bottomRight.X, top, bottomRight.X, bottom);
                    _path.AddArc(right - radius, bottom - radius, diameter, diameter, 0, 90);
                    _path.AddLine(right, bottomRight.Y, left, bottomRight.Y);
                    _path.AddArc(topLeft.X, bottom - radius, diameter, diameter, 90, 90);
                    _path.AddLine(topLeft.X, bottom, topLeft.X, top);
                    _path.AddArc(topLeft.X, topLeft.Y, diameter, diameter, 180, 90);
                    break;
            }
            // Text area inside the arcs; in the TopLeft example it is (12,35,176,53).
            _textRect = new RectangleF(left, top, right - left, bottom - top);
            _path.CloseFigure();
        }

        /// <summary>
        /// Builds the path for this Graphics if needed, then draws inside a saved graphics state so
        /// the caller's transform and clip come back unchanged.
        /// </summary>
        public override void Paint(Graphics graphics, PointF offset, bool scaled, bool selected)
        {
            // Rebuilds when the DPI differs from the cached one, when no path exists, when the
            // scaled flag has changed, or after a property change.
            if (!(Scale.X == graphics.DpiX && Scale.Y == graphics.DpiY)
                || _path == null
                || _lastScaled != scaled
                || _pathStale)
            {
                // Records the flag this build uses, so a later Paint with the same flag and DPI
                // skips the rebuild.
                _lastScaled = scaled;
                _pathStale = false;
                BuildPath(graphics, scaled);
            }

            // Pen width uses the same constant BuildPath turns into unit, so the outline is one
            // unit wide.
            using (Pen pen = new Pen(Annotation.Border.Color, UnitConverter.ToDeviceWidth(graphics, 0.0069444445f, scaled)))
            {
                using (Brush fillBrush = new SolidBrush(Annotation.Color))
                {
                    using (Brush textBrush = new SolidBrush(Annotation.TextColor))
                    {
                        GraphicsState state;
                        RectangleF clipRect;
                        PointF origin;
                        state = graphics.Save();
                        {
                            // Device offset plus device location; after this translate the
                            // relative _path and _textRect land in place.
                            origin = UnitConverter.ToDevicePoint(graphics, offset, scaled) + new SizeF(UnitConverter.ToDevicePoint(graphics, Annotation.Bounds.Location, scaled));
                            graphics.TranslateTransform(origin.X, origin.Y);
                            // The clip is the annotation's own size, scaled and grown by 2 on
                            // every side, so fill, outline and text stay near the bounds.
                            clipRect = UnitConverter.ToScaledRect(graphics, new RectangleF(PointF.Empty, Annotation.Bounds.Size), scaled);
                            graphics.SetClip(RectangleF.Inflate(clipRect, 2, 2));
                            graphics.FillPath(fillBrush, _path);
                            graphics.DrawPath(pen, _path);
                            graphics.DrawString(Annotation.Text, Annotation.Font, textBrush, _textRect, Annotation.Format);
                        }
                        // Restore undoes the translate and the clip together.
                        graphics.Restore(state);
                    }
                }
            }

        }
    }
}
