/*
 * Draws an arrow annotation as a closed seven-point polygon pointing up, down, left or right, with
 * the annotation text laid out in the arrow's shaft. BuildPath computes the points from the
 * annotation's size and stores them in _path, together with the shaft rectangle in _textRect. The
 * constructor and every PropertyChanged event rebuild both at the default DPI through UpdatePath.
 * Paint rebuilds them for its Graphics when no path exists, when the Graphics DPI differs from
 * Scale, or when the scaled flag differs from the last one used. It then fills, outlines and
 * writes the text at the annotation's location plus the offset.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Section.Annotations;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    internal class ArrowAnnotationRenderer: TextAnnotationRenderer<AnnotationArrow> 
    {
        /// <summary>
        /// Arrow outline in coordinates relative to the annotation's top-left corner; each rebuild
        /// disposes the old one and replaces it.
        /// </summary>
        private GraphicsPath _path;
        /// <summary>
        /// Scaled flag the current path was built with; Paint compares it with the requested flag
        /// to decide on a rebuild.
        /// </summary>
        private bool _lastScaled;
        /// <summary>
        /// Shaft rectangle in the same relative coordinates as _path; BuildPath sets it together
        /// with the path, and Paint shifts it before drawing text.
        /// </summary>
        private RectangleF _textRect = RectangleF.Empty;

        /// <summary>
        /// Builds a path at once at the default DPI, so _path is set from construction on, and
        /// rebuilds it the same way on every property change of the annotation.
        /// </summary>
        public ArrowAnnotationRenderer(AnnotationArrow annotation) : base(annotation)
        {
            annotation.PropertyChanged += new PropertyChangedEventHandler(OnAnnotationPropertyChanged);
            UpdatePath(null);
        }

        private void OnAnnotationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdatePath(null);
        }

        /// <summary>
        /// Sets Scale to the DPI used and writes the seven points starting at one end of the tail,
        /// so the shape depends only on the bounds' size and ArrowDirection; a direction outside
        /// the four cases leaves every point at the origin and keeps the previous _textRect.
        /// </summary>
        private void BuildPath(Graphics graphics, bool scaled)
        {
            SizeF size;
            // Fractions of width or height: the shaft spans 0.25 to 0.75 across, the tip sits at
            // 0.5, and the head takes 30% of the length, ending at 0.3 for Top and Left and
            // starting at 0.7 for Bottom and Right.
            const float headDepth = 0.3f, quarter = 0.25f, half = 0.5f, threeQuarters = 0.75f, headStart = 0.7f;
            // With a Graphics the size comes from the scaled device rectangle and Scale records
            // that Graphics' DPI, which Paint later checks.
            if (graphics != null)
            {
                Scale.X = graphics.DpiX;
                Scale.Y = graphics.DpiY;
                size = UnitConverter.ToScaledRect(graphics, Annotation.Bounds, scaled).Size;
            }
            else
            {
                // Without a Graphics the size is in page units and Scale takes the default DPI.
                Scale.X = AnnotationDefaults.DefaultDpiX;
                Scale.Y = AnnotationDefaults.DefaultDpiY;
                size = UnitConverter.ToPageRect(Annotation.Bounds).Size;
            }
            PointF[] points = new PointF[7];
            switch (Annotation.ArrowDirection)
            {
                // Example: a 100 by 200 box gives tail ends (25,200) and (75,200), a head base at
                // y=60 from x=0 to 100, the tip at (50,0), and _textRect (25,60,50,140).
                case ArrowDirection.Top:
                    //  /\  
                    // /  \ 
                    //    | 
                    //    | 
                    points[0].X = size.Width * quarter;
                    points[0].Y = size.Height;

                    points[1].X = points[0].X;
                    points[1].Y = size.Height * headDepth;

                    points[2].X = 0;
                    points[2].Y = points[1].Y;

                    points[3].X = size.Width * half;
                    points[3].Y = 0;

                    points[4].X = size.Width;
                    points[4].Y = points[1].Y;

                    points[5].X = size.Width * threeQuarters;
                    points[5].Y = points[1].Y;

                    points[6].X = points[5].X;
                    points[6].Y = size.Height;


                    _textRect.X = points[1].X;
                    _textRect.Y = points[1].Y;
                    _textRect.Width = points[5].X - points[1].X;
                    _textRect.Height = points[0].Y - points[1].Y;
                    break;

                // Example: a 200 by 100 box gives the tip at (0,50), a head base at x=60 from y=0
                // to 100, a shaft from y=25 to 75, and _textRect (60,25,140,50).
                case ArrowDirection.Left:
                    //  ___ 
                    // / 
                    // \___ 
                    points[0].X = size.Width;
                    points[0].Y = size.Height * quarter;

                    points[1].X = size.Width * headDepth;
                    points[1].Y = points[0].Y;

                    points[2].X = points[1].X;
                    points[2].Y = 0;

                    points[3].X = 0;
                    points[3].Y = size.Height * half;

                    points[4].X = points[1].X;
                    points[4].Y = size.Height;

                    points[5].X = points[1].X;
                    points[5].Y = size.Height * threeQuarters;

                    points[6].X = size.Width;
                    points[6].Y = points[5].Y;


                    _textRect.X = points[1].X;
                    _textRect.Y = points[1].Y;
                    _textRect.Width = points[0].X - points[1].X;
                    _textRect.Height = points[6].Y - points[1].Y;
                    break;

                // Mirror of Top: with a 100 by 200 box the head base is at y=140, the tip at
                // (50,200), and _textRect is (25,0,50,140).
                case ArrowDirection.Bottom:
                    //    | 
                    //    | 
                    //  ` \ ' 
                    //   ` '
                    points[0].X = size.Width * quarter;
                    points[0].Y = 0;

                    points[1].X = points[0].X;
                    points[1].Y = size.Height * headStart;

                    points[2].X = 0;
                    points[2].Y = points[1].Y;

                    points[3].X = size.Width * half;
                    points[3].Y = size.Height;

                    points[4].X = size.Width;
                    points[4].Y = points[1].Y;

                    points[5].X = size.Width * threeQuarters;
                    points[5].Y = points[1].Y;

                    points[6].X = points[5].X;
                    points[6].Y = 0;


                    _textRect.X = points[0].X;
                    _textRect.Y = points[0].Y;
                    _textRect.Width = points[6].X - points[0].X;
                    _textRect.Height = points[1].Y - points[0].Y;
                    break;

                // Mirror of Left: with a 200 by 100 box the head base is at x=140, the tip at
                // (200,50), and _textRect is (0,25,140,50).
                case ArrowDirection.Right:

                    //  ` 
                    //   `-.__ 
                    //   .-'' 
                    //  . 

                    points[0].X = 0;
                    points[0].Y = size.Height * quarter;

                    points[1].X = size.Width * headStart;
                    points[1].Y = points[0].Y;

                    points[2].X = points[1].X;
                    points[2].Y = 0;

                    points[3].X = size.Width;
                    points[3].Y = size.Height * half;

                    points[4].X = points[1].X;
                    points[4].Y = size.Height;

                    points[5].X = points[1].X;
                    points[5].Y = size.Height * threeQuarters;

                    points[6].X = 0;
                    points[6].Y = points[5].Y;


                    _textRect.X = points[0].X;
                    _textRect.Y = points[0].Y;
                    _textRect.Width = points[1].X - points[0].X;
                    _textRect.Height = points[6].Y - points[0].Y;

                    break;
            }

            // The old path holds native GDI+ resources, so it is disposed before the field is
            // overwritten.
            if (_path != null)
                _path.Dispose();

            _path = new GraphicsPath(FillMode.Alternate);
            _path.StartFigure();
            // AddLines joins the seven points in order, and CloseFigure adds the final edge back
            // to the first point, closing the tail.
            _path.AddLines(points);
            _path.CloseFigure();
        }

        /// <summary>
        /// Resets _lastScaled to false to match this unscaled default-DPI build, so a scaled Paint
        /// will rebuild.
        /// </summary>
        private void UpdatePath(Graphics graphics)
        {
            _lastScaled = false;
            BuildPath(graphics, false);
        }

        public override void Paint(Graphics graphics, PointF offset, bool scaled, bool selected)
        {
            Color color;
            float penWidth;
            GraphicsPath path = _path;
            // When the Graphics DPI equals the default DPI and scaled is false, Paint uses the
            // path UpdatePath built at page size unchanged.
            if (path == null
                || !(Scale.X == graphics.DpiX && Scale.Y == graphics.DpiY)
                || _lastScaled != scaled)
            {
                _lastScaled = scaled;
                BuildPath(graphics, scaled);
            }

            color = Annotation.Color;
            PointF offsetDev = UnitConverter.ToDevicePoint(graphics, offset, scaled);
            PointF locationDev = UnitConverter.ToDevicePoint(graphics, Annotation.Bounds.Location, scaled);
            // The path is relative to the annotation, so moving the origin to its device location
            // plus the device offset places it; the negated translate below undoes this.
            graphics.TranslateTransform(locationDev.X + offsetDev.X, locationDev.Y + offsetDev.Y);
            using (Brush brush = new SolidBrush(color))
            {
                graphics.FillPath(brush, _path);
            }
            // Outline width is a fixed constant converted to device units, so it follows the same
            // scaling as the shape.
            penWidth = UnitConverter.ToDeviceWidth(graphics, 0.0069444445f, scaled);
            using (Pen pen = new Pen(Annotation.Border.Color, penWidth))
            {
                // Bevel joins cut off the sharp tip and head corners instead of extending mitres
                // past them.
                pen.LineJoin = LineJoin.Bevel;
                graphics.DrawPath(pen, _path);
            }
            graphics.TranslateTransform(-(locationDev.X + offsetDev.X), -(locationDev.Y + offsetDev.Y));

            RectangleF textRect = _textRect;
            // The text rectangle gets the same shift explicitly because the transform has already
            // been undone.
            textRect.Offset(locationDev.X + offsetDev.X, locationDev.Y + offsetDev.Y);
            using (Brush brush = new SolidBrush(Annotation.TextColor))
            {
                graphics.DrawString(Annotation.Text, Annotation.Font, brush, textRect, Annotation.Format);
            }
        }
    }
}
