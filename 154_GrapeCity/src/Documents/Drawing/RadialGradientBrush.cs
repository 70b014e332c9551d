using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Radial gradient from the start circle (the focal point, or a circle around it) to the end
    /// circle. Centres are fractions of the painted bounds (0.5, 0.5 is the middle), radii
    /// fractions of the bounds' normalized diagonal. Without explicit circles the gradient fills
    /// the bounds: a circle (or, when allowed, an ellipse) around the bounds' centre, growing to
    /// the corners with <see cref="CoverRectangle"/>, with the start colour at the focal point.
    /// </summary>
    internal class RadialGradientBrush : Brush
    {
        private IList<GradientStop> gradientStops;

        public RadialGradientBrush(Color startColor, Color endColor)
        {
            StartColor = startColor;
            EndColor = endColor;
            ExtendStartCircle = true;
            ExtendEndCircle = true;
        }

        public RadialGradientBrush(Color startColor, Color endColor, PointF center, bool coverRectangle)
            : this(startColor, endColor)
        {
            CenterOfEndCircle = center;
            CoverRectangle = coverRectangle;
        }

        public RadialGradientBrush(RadialGradientBrush source)
        {
            if (source.gradientStops != null && source.gradientStops.Count > 0)
                gradientStops = new List<GradientStop>(source.gradientStops);
            StartColor = source.StartColor;
            EndColor = source.EndColor;
            CenterOfStartCircle = source.CenterOfStartCircle;
            CenterOfEndCircle = source.CenterOfEndCircle;
            RadiusOfStartCircle = source.RadiusOfStartCircle;
            RadiusOfEndCircle = source.RadiusOfEndCircle;
            AllowEllipticGradients = source.AllowEllipticGradients;
            CoverRectangle = source.CoverRectangle;
            ExtendStartCircle = source.ExtendStartCircle;
            ExtendEndCircle = source.ExtendEndCircle;
        }

        /// <summary>The colour at the start circle (the focal point).</summary>
        public Color StartColor { get; set; }

        /// <summary>The colour at the end circle (the edge).</summary>
        public Color EndColor { get; set; }

        public IList<GradientStop> GradientStops
        {
            get { return gradientStops; }
            set { gradientStops = value; }
        }

        /// <summary>Centre of the start circle; null puts it at the end circle's centre.</summary>
        public PointF? CenterOfStartCircle { get; set; }

        /// <summary>Centre of the end circle (default: the middle of the bounds).</summary>
        public PointF CenterOfEndCircle { get; set; } = new PointF(0.5f, 0.5f);

        /// <summary>Radius of the start circle; null is a point.</summary>
        public float? RadiusOfStartCircle { get; set; }

        /// <summary>Radius of the end circle; null lets the bounds decide it.</summary>
        public float? RadiusOfEndCircle { get; set; }

        /// <summary>Allows an ellipse when the bounds are not square (single-circle form).</summary>
        public bool AllowEllipticGradients { get; set; }

        /// <summary>The single-circle form grows to the bounds' corners instead of the longer side.</summary>
        public bool CoverRectangle { get; set; }

        /// <summary>Whether the start colour continues inside the start circle.</summary>
        public bool ExtendStartCircle { get; set; }

        /// <summary>Whether the end colour continues beyond the end circle.</summary>
        public bool ExtendEndCircle { get; set; }

        /// <summary>The focal point (start circle centre, or the end circle's), as a fraction of the bounds.</summary>
        public PointF GradientOrigin => CenterOfStartCircle ?? CenterOfEndCircle;

        /// <summary>True when the circles are given explicitly (the two-circle form).</summary>
        public bool AllowTwoCircleGradients => RadiusOfEndCircle.HasValue;

        /// <summary>The two-circle form, drawn by the focal shader.</summary>
        public bool IsCircular => AllowTwoCircleGradients;

        internal bool id_ => IsCircular;

        /// <summary>
        /// The circles in the bounds' space. The extend flags say which circle's side is extended:
        /// the brush's own, and always the start side when the start circle is a point.
        /// </summary>
        public void GetCircles(RectangleF bounds, out PointF point1, out PointF point2, out float radius1, out float radius2,
            out bool extendCircle1, out bool extendCircle2)
        {
            float diag = (float)Math.Sqrt((bounds.Width * bounds.Width + bounds.Height * bounds.Height) / 2);
            PointF c2 = CenterOfEndCircle;
            PointF c1 = CenterOfStartCircle ?? c2;
            point1 = new PointF(bounds.X + c1.X * bounds.Width, bounds.Y + c1.Y * bounds.Height);
            point2 = new PointF(bounds.X + c2.X * bounds.Width, bounds.Y + c2.Y * bounds.Height);
            radius1 = (RadiusOfStartCircle ?? 0f) * diag;
            radius2 = (RadiusOfEndCircle ?? 0.5f) * diag;
            extendCircle1 = ExtendStartCircle || radius1 == 0;
            extendCircle2 = ExtendEndCircle;
        }

        /// <summary>
        /// The focal form of the two circles: the focal centre, the end circle's centre and radius,
        /// the start radius as a ratio of the end radius, whether the circles were swapped (start
        /// larger than end; then t runs backwards) and whether the end circle is degenerate.
        /// </summary>
        public void GetFocalParameters(RectangleF bounds, out PointF focalCenter, out PointF center, out float radius,
            out float ratio, out bool isReversed, out bool isDegenerate)
        {
            GetCircles(bounds, out PointF p1, out PointF p2, out float r1, out float r2, out _, out _);
            isReversed = r1 > r2;
            if (isReversed)
            {
                var tp = p1; p1 = p2; p2 = tp;
                var tr = r1; r1 = r2; r2 = tr;
            }
            focalCenter = p1;
            center = p2;
            radius = r2;
            isDegenerate = r2 < 1e-6f;
            ratio = isDegenerate ? 0 : r1 / r2;
        }

        public bool AreSemitransparentColorsUsed()
        {
            if (StartColor.A != 0xFF || EndColor.A != 0xFF)
                return true;
            if (gradientStops != null)
                foreach (var item in gradientStops)
                    if (item.Color.A != 0xFF)
                        return true;
            return false;
        }

        public override bool Visible
        {
            get
            {
                if (ColorVisibilityExtensions.IsVisible(StartColor) || ColorVisibilityExtensions.IsVisible(EndColor))
                    return true;
                if (gradientStops != null)
                    foreach (var item in gradientStops)
                        if (ColorVisibilityExtensions.IsVisible(item.Color))
                            return true;
                return false;
            }
        }

        protected override bool SameBrush(Brush brush)
        {
            if (!(brush is RadialGradientBrush rgb))
                return false;
            if (rgb.StartColor != StartColor || rgb.EndColor != EndColor || rgb.CenterOfStartCircle != CenterOfStartCircle ||
                rgb.CenterOfEndCircle != CenterOfEndCircle || rgb.RadiusOfStartCircle != RadiusOfStartCircle ||
                rgb.RadiusOfEndCircle != RadiusOfEndCircle || rgb.AllowEllipticGradients != AllowEllipticGradients ||
                rgb.CoverRectangle != CoverRectangle || rgb.ExtendStartCircle != ExtendStartCircle || rgb.ExtendEndCircle != ExtendEndCircle)
                return false;
            int n1 = rgb.gradientStops == null ? 0 : rgb.gradientStops.Count;
            int n2 = gradientStops == null ? 0 : gradientStops.Count;
            if (n1 != n2)
                return false;
            for (int i = 0; i < n1; i++)
                if (!GradientStop.AreEquivalent(rgb.gradientStops[i], gradientStops[i]))
                    return false;
            return true;
        }

        internal override Brush Clone()
        {
            return new RadialGradientBrush(this);
        }
    }
}
