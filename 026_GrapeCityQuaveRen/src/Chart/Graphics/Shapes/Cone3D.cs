namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
    using System.Drawing;

    /// <summary>
    /// Represents the 3D-cone shape
    /// </summary>
    internal sealed class Cone3D : Shape
    {
        /// <summary>
        /// Parts of the cone that can receive separate fills.
        /// </summary>
        private enum ConeElements
        {
            Top,
            Bottom,
            Side
        }

        private Line lineStyle;
        private Backdrop fillStyle;
        private RectangleF bounds;
        /// <summary>
        /// The ratio of top radius to base radius; 1 draws a cylinder and 0 a point on that end.
        /// </summary>
        private float topRadiusFactor = 1.0f;
        private float depthFactor = 1.0f;
        private SpikeDirections spikeDirection;

        /// <summary>
        /// Gets or sets the line style of the shape
        /// </summary>
        public Line LineStyle
        {
            get => lineStyle;
            set => lineStyle = value;
        }

        /// <summary>
        /// Gets or sets the fill style of the shape
        /// </summary>
        public Backdrop FillStyle
        {
            get => fillStyle;
            set => fillStyle = value;
        }

        /// <summary>
        /// Gets or sets the bounding box of the shape
        /// </summary>
        public RectangleF Bounds
        {
            get => bounds;
            set => bounds = value;
        }

        /// <summary>
        /// Gets or sets the coefficient of the top radius relatively to the base radius
        /// </summary>
        public float TopRadiusFactor
        {
            get => topRadiusFactor;
            set
            {
                // The range 0 to 10 is inclusive at both ends.
                if (value < 0f || value > 10f)
                {
                    throw new System.ArgumentOutOfRangeException("Cone3D.TopRadiusFactor", value, "Should be positive and less than 10");
                }
                topRadiusFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets the depth factor (coefficient of the depth relatively to the model width)
        /// </summary>
        public float Depth
        {
            get => depthFactor;
            set
            {
                if (value < 0f)
                {
                    throw new System.ArgumentOutOfRangeException("Cone3D.Depth", value, "Should be positive");
                }
                depthFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets the spike direction
        /// </summary>
        public SpikeDirections SpikeDirection
        {
            get => spikeDirection;
            set => spikeDirection = value;
        }

        /// <summary>
        /// Initializes a new instance of the Cone3D class with the specified parameters
        /// </summary>
        /// <param name="lineStyle">The line style for outlining shape</param>
        /// <param name="fillStyle">The fill style of shape</param>
        /// <param name="bounds">The bounding box of shape</param>
        public Cone3D(Line lineStyle, Backdrop fillStyle, RectangleF bounds)
        {
            this.lineStyle = lineStyle;
            this.fillStyle = fillStyle;
            this.bounds = bounds;
        }

        /// <summary>
        /// Draws the cone shape on the specified device
        /// </summary>
        /// <param name="device">Target device</param>
        protected override void DrawInternal(Device device)
        {
            using (new Device.StateKeeper(device))
            {
                Vector3d ox = device.LastPlaneOx;
                Vector3d oy = device.LastPlaneOy;
                Vector3d oz = -device.LastPlaneOz;

                // Radius is half the bounds width; depth is the radius scaled by depthFactor,
                // giving the elliptical cross-section, e.g. width 40 and factor 0.5 give radius 20
                // and depth 10.
                float radius = bounds.Width / 2f;
                float depth = (bounds.Width / 2f) * depthFactor;
                float height = bounds.Height;
                Vector3d center = device.LastPlaneOrigin;
                center += ox * (bounds.X + radius);
                center += oy * bounds.Y;

                // Both factors are brought into 0..1 with the larger end at 1, e.g. factor 2 gives
                // bottom 1 and top 0.5, and factor 0.5 gives bottom 0.5 and top 1.
                bool topLessThanBottom = topRadiusFactor <= 1.0f;
                float koefBottom = topLessThanBottom ? topRadiusFactor : 1.0f;
                float koefTop = topLessThanBottom ? 1.0f : 1.0f / topRadiusFactor;
                // A downward spike swaps the ends so the narrower one is at the bottom.
                if (SpikeDirection == SpikeDirections.Down)
                {
                    float temp = koefBottom;
                    koefBottom = koefTop;
                    koefTop = temp;
                }

                // A cap facing the observer gets index 1 and is drawn in the second pass, after
                // the side drawn in pass 0; a hidden cap is drawn in pass 0, before the side
                // covers it.
                int bottomElementIndex = device.IsPlaneOrientedToObserver(center, ox, -oz) ? 1 : 0;
                int topElementIndex = device.IsPlaneOrientedToObserver(center + oy * height, ox, oz) ? 1 : 0;
                int sideElementIndex = 0;

                // rBottom uses koefTop and rTop uses koefBottom; the cap and side calls below
                // depend on this crossed pairing.
                var rBottom = new RectangleF(-radius * koefTop, -depth * koefTop, 2.0f * radius * koefTop, 2.0f * depth * koefTop);
                var rTop = new RectangleF(-radius * koefBottom, -depth * koefBottom, 2.0f * radius * koefBottom, 2.0f * depth * koefBottom);

                for (int i = 0; i < 2; i++)
                {
                    // A zero-radius cap is skipped because it would be a degenerate ellipse.
                    if (i == bottomElementIndex && koefTop != 0)
                    {
                        Backdrop fill = GetFillStyle(ConeElements.Bottom);
                        fill.FitToRectangle(rBottom);
                        device.SetPlane(center, ox, -oz);
                        device.DrawSector(lineStyle, fill, new PointF(0, 0), 0.0f, 0.0f, rBottom.Width / 2.0f, rBottom.Height / 2.0f, 0.0f, (float)(2.0 * System.Math.PI), false);
                    }

                    if (i == topElementIndex && koefBottom != 0)
                    {
                        Backdrop fill = GetFillStyle(ConeElements.Top);
                        fill.FitToRectangle(rTop);
                        device.SetPlane(center + oy * height, ox, oz);
                        device.DrawSector(lineStyle, fill, new PointF(0, 0), 0.0f, 0.0f, rTop.Width / 2.0f, rTop.Height / 2.0f, 0.0f, (float)(2.0 * System.Math.PI), false);
                    }
    
                    // The side is skipped for zero height.
                    if (i == sideElementIndex && height >= float.Epsilon)
                    {
                        Backdrop fill = GetFillStyle(ConeElements.Side);
                        fill.FitToRectangle(bounds);
                        // device, lineStyle, fillStyle, polygon bottom center,
                        // rBottom and rTop are relative rectangles to the bounds rectangle
                        // which represent elliptical arcs (with width depth and height bounds.Height and bounds.Width)
                        // lying in the base and top planes of cylinder correspondingly
                        // start angle, end angle, koef top
                        if (SpikeDirection == SpikeDirections.Up)
                        {
                            // The side is drawn from the base plane upward, tapering by
                            // koefBottom.
                            device.SetPlane(center, ox, oz);
                            device.DrawPolarPolygon(null, fill, new PointF(0, 0), rBottom, height,
                                0.0f, (float)(2.0 * System.Math.PI), koefBottom);
                        }
                        else
                        {
                            // Drawn from the top plane with the x axis reversed, so the taper runs
                            // downward.
                            device.SetPlane(center + oy * height, -ox, oz);
                            device.DrawPolarPolygon(null, fill, new PointF(0, 0), rTop, height,
                                0.0f, (float)(2.0 * System.Math.PI), koefTop);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the vertical position of the shape in data rect and its parts
        /// </summary>
        /// <returns>Vertical position</returns>
        public override float GetVerticalPosition()
        {
            // The cone reports the bottom of its bounds as its position, unlike the base shape's
            // 0.
            return bounds.Bottom;
        }

        private Backdrop GetFillStyle(ConeElements element)
        {
            // With a vertical gradient the caps take a solid end color, Color2 on top and Color on
            // the bottom; the side keeps the gradient.
            if (fillStyle.Style == BackdropStyle.Gradient)
            {
                if (element == ConeElements.Top && fillStyle.Gradient == GradientType.Vertical)
                {
                    return new Backdrop(fillStyle.Color2, fillStyle.Alpha);
                }
                if (element == ConeElements.Bottom && fillStyle.Gradient == GradientType.Vertical)
                {
                    return new Backdrop(fillStyle.Color, fillStyle.Alpha);
                }
            }
            return fillStyle;
        }
    }
}
